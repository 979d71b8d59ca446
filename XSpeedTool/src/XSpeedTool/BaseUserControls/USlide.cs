using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace XSpeedTool.BaseUserControls
{
    /// <summary>
    /// Two-state slide switch. A click first asks ChangeStatusAllowed; only if the owner allows it
    /// (or nobody is listening) the state flips and ChangeStatus reports the new state. Setting
    /// Status from code raises nothing.
    /// </summary>
    public class USlide : UserControl
    {
        public enum eStats
        {
            Off,
            On
        }

        public delegate void ChangeStatusDelegate(object sender, eStats new_status);
        public delegate bool ChangeStatusAllowedDelegate(object sender);

        public event ChangeStatusDelegate ChangeStatus;
        public event ChangeStatusAllowedDelegate ChangeStatusAllowed;

        private static Color ON_COLOR = Color.FromArgb(92, 151, 193);
        private static Color OFF_COLOR = Color.DimGray;

        private eStats _Status = eStats.Off;

        public USlide()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            this.Size = new Size(44, 22);
        }

        public eStats Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (ChangeStatusAllowed == null || ChangeStatusAllowed(this))
            {
                Status = (_Status == eStats.On) ? eStats.Off : eStats.On;
                if (ChangeStatus != null)
                {
                    ChangeStatus(this, _Status);
                }
            }
        }

        /// <summary>
        /// A rounded track with a white knob: knob on the left and grey track for Off, knob on the
        /// right and coloured track for On.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int h = ClientSize.Height - 1;
            int w = ClientSize.Width - 1;
            if (h <= 0 || w <= h)
            {
                return;
            }
            using (GraphicsPath track = new GraphicsPath())
            using (SolidBrush brush = new SolidBrush(_Status == eStats.On ? ON_COLOR : OFF_COLOR))
            {
                track.AddArc(0, 0, h, h, 90, 180);
                track.AddArc(w - h, 0, h, h, 270, 180);
                track.CloseFigure();
                e.Graphics.FillPath(brush, track);
            }
            int knob_x = (_Status == eStats.On) ? w - h + 2 : 2;
            e.Graphics.FillEllipse(Brushes.White, knob_x, 2, h - 4, h - 4);
        }
    }
}
