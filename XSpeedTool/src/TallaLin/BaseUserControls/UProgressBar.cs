using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaLin.BaseUserControls
{
    /// <summary>
    /// Flat progress bar: the part of the width given by Percentage is filled with ForeColor over
    /// BackColor.
    /// </summary>
    public class UProgressBar : UserControl
    {
        private double _Percentage = 0;

        public UProgressBar()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            this.Size = new Size(100, 5);
        }

        /// <summary>
        /// 0 to 100; values outside are clamped. Example: 50 on a 95 pixel bar fills 47 pixels.
        /// </summary>
        public double Percentage
        {
            get { return _Percentage; }
            set
            {
                _Percentage = Math.Max(0, Math.Min(100, value));
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int width = (int)(ClientSize.Width * _Percentage / 100);
            if (width > 0)
            {
                using (SolidBrush brush = new SolidBrush(ForeColor))
                {
                    e.Graphics.FillRectangle(brush, 0, 0, width, ClientSize.Height);
                }
            }
        }
    }
}
