/*
 * User control pairing a check box docked left with a caption label filling the rest. Checked and
 * TextValue pass through to these two, and Id is only stored, for the owner's use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaLin.BaseUserControls
{
    /// <summary>
    /// Check box with a separate caption label. Clicking the box or the caption toggles it.
    /// </summary>
    public class UCheckBox : UserControl
    {
        public delegate void SelectedDelegate(object sender);

        /// <summary>
        /// Raised whenever Checked changes, also when code sets it; owners that set it from code
        /// guard their handler with their own flag.
        /// </summary>
        public event SelectedDelegate Selected;

        private CheckBox _chkBox;
        private Label _TextLabel;
        private string _Id;

        public UCheckBox()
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
            get { return _chkBox.Checked; }
            set { _chkBox.Checked = value; }
        }

        public string TextValue
        {
            get { return _TextLabel.Text; }
            set { _TextLabel.Text = value; }
        }

        public Label TextLabel
        {
            get { return _TextLabel; }
        }

        /// <summary>
        /// Every CheckedChanged of the inner box lands here, so a label click, a box click and a
        /// Checked set from code each raise Selected once per change. Setting the value it already
        /// has raises nothing.
        /// </summary>
        private void chkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Selected != null)
            {
                Selected(this);
            }
        }

        private void TextLabel_Click(object sender, EventArgs e)
        {
            // Flips the inner box, whose CheckedChanged then raises Selected.
            _chkBox.Checked = !_chkBox.Checked;
        }

        /// <summary>
        /// The label is added before the box, so the Left-docked box takes its strip first and the
        /// Fill label gets the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this._chkBox = new CheckBox();
            this._TextLabel = new Label();
            this.SuspendLayout();
            // 
            // _chkBox
            // 
            this._chkBox.Dock = DockStyle.Left;
            this._chkBox.Name = "_chkBox";
            this._chkBox.Size = new Size(20, 26);
            this._chkBox.CheckedChanged += new EventHandler(this.chkBox_CheckedChanged);
            // 
            // _TextLabel
            // 
            this._TextLabel.Dock = DockStyle.Fill;
            this._TextLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._TextLabel.Name = "_TextLabel";
            this._TextLabel.TextAlign = ContentAlignment.MiddleLeft;
            this._TextLabel.Click += new EventHandler(this.TextLabel_Click);
            // 
            // UCheckBox
            // 
            this.Controls.Add(this._TextLabel);
            this.Controls.Add(this._chkBox);
            this.Name = "UCheckBox";
            this.Size = new Size(150, 26);
            this.ResumeLayout(false);
        }
    }
}
