using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaLin.BaseUserControls
{
    /// <summary>
    /// Radio button with a separate caption label. Each control stands alone: unchecking the
    /// others of a group is left to the owner's Selected handler.
    /// </summary>
    public class URadioButton : UserControl
    {
        public delegate void SelectedDelegate(object sender);

        /// <summary>
        /// Raised only when the user clicks the button or its caption, never when code sets
        /// Checked, so an owner can set the whole group from its handler.
        /// </summary>
        public event SelectedDelegate Selected;

        private RadioButton _radButton;
        private Label _RadioLabel;
        private string _Id;

        public URadioButton()
        {
            InitializeComponent();
        }

        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public bool Checked
        {
            get { return _radButton.Checked; }
            set { _radButton.Checked = value; }
        }

        public string TextValue
        {
            get { return _RadioLabel.Text; }
            set { _RadioLabel.Text = value; }
        }

        public Label RadioLabel
        {
            get { return _RadioLabel; }
        }

        private void Item_Click(object sender, EventArgs e)
        {
            _radButton.Checked = true;
            if (Selected != null)
            {
                Selected(this);
            }
        }

        private void InitializeComponent()
        {
            this._radButton = new RadioButton();
            this._RadioLabel = new Label();
            this.SuspendLayout();
            // 
            // _radButton
            // 
            this._radButton.AutoCheck = false;
            this._radButton.Dock = DockStyle.Left;
            this._radButton.Name = "_radButton";
            this._radButton.Size = new Size(20, 26);
            this._radButton.Click += new EventHandler(this.Item_Click);
            // 
            // _RadioLabel
            // 
            this._RadioLabel.Dock = DockStyle.Fill;
            this._RadioLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._RadioLabel.Name = "_RadioLabel";
            this._RadioLabel.TextAlign = ContentAlignment.MiddleLeft;
            this._RadioLabel.Click += new EventHandler(this.Item_Click);
            // 
            // URadioButton
            // 
            this.Controls.Add(this._RadioLabel);
            this.Controls.Add(this._radButton);
            this.Name = "URadioButton";
            this.Size = new Size(240, 26);
            this.ResumeLayout(false);
        }
    }
}
