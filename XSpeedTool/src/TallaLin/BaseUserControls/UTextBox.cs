using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaLin.BaseUserControls
{
    /// <summary>
    /// Text field drawn on a coloured frame: the control's BackColor shows as a thin border around
    /// a flat TextBox. The inner TextBox is exposed through TextBoxObj for fonts and selection.
    /// </summary>
    public class UTextBox : UserControl
    {
        private const int FRAME = 2;

        private TextBox _TextBox;
        private string _Id;

        /// <summary>
        /// Raised when the text field is clicked.
        /// </summary>
        public event EventHandler Clicked;
        /// <summary>
        /// Raised on every change of the text, by the user or by code.
        /// </summary>
        public event EventHandler Changed;

        public UTextBox()
        {
            InitializeComponent();
        }

        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string TextValue
        {
            get { return _TextBox.Text; }
            set { _TextBox.Text = value; }
        }

        public TextBox TextBoxObj
        {
            get { return _TextBox; }
        }

        /// <summary>
        /// Focus goes to the inner TextBox, so the caret is in the field after a validation error.
        /// </summary>
        public new bool Focus()
        {
            return _TextBox.Focus();
        }

        /// <summary>
        /// The TextBox keeps its own height, set by its font; it is centred vertically inside the
        /// frame and fills the width.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (_TextBox != null)
            {
                _TextBox.Width = Math.Max(0, ClientSize.Width - 2 * FRAME);
                _TextBox.Location = new Point(FRAME, Math.Max(0, (ClientSize.Height - _TextBox.Height) / 2));
            }
        }

        private void TextBox_Click(object sender, EventArgs e)
        {
            if (Clicked != null)
            {
                Clicked(this, e);
            }
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        private void InitializeComponent()
        {
            this._TextBox = new TextBox();
            this.SuspendLayout();
            // 
            // _TextBox
            // 
            this._TextBox.BorderStyle = BorderStyle.None;
            this._TextBox.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._TextBox.Location = new Point(FRAME, FRAME);
            this._TextBox.Name = "_TextBox";
            this._TextBox.Click += new EventHandler(this.TextBox_Click);
            this._TextBox.TextChanged += new EventHandler(this.TextBox_TextChanged);
            // 
            // UTextBox
            // 
            this.BackColor = Color.FromArgb(92, 151, 193);
            this.Controls.Add(this._TextBox);
            this.Name = "UTextBox";
            this.Size = new Size(102, 26);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
