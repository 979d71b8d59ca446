using System;
using System.Drawing;
using System.Windows.Forms;

namespace XSpeedTool
{
    /// <summary>
    /// Borderless modal window laid over the main window, with one tool panel centred on it. The
    /// owner sets Size and Location to its own before ShowDialog, and calls CloseForm from the
    /// tool's Ok or Cancel handlers.
    /// </summary>
    public class frmOverlap : Form
    {
        protected UTool _Tool;

        public frmOverlap(UTool tool)
        {
            InitializeComponent();
            _Tool = tool;
            this.Controls.Add(_Tool);
        }

        public void CloseForm()
        {
            this.Close();
        }

        /// <summary>
        /// Keeps the tool centred; a window smaller than the tool shows it from the top left.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_Tool != null)
            {
                _Tool.Location = new Point(Math.Max(0, (ClientSize.Width - _Tool.Width) / 2),
                                           Math.Max(0, (ClientSize.Height - _Tool.Height) / 2));
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmOverlap
            // 
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmOverlap";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = Application.ProductName;
            this.ResumeLayout(false);
        }
    }
}
