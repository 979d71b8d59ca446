using System;
using System.Drawing;

namespace XSpeedTool
{
    /// <summary>
    /// Overlay window holding the check settings editor. The owner fills the editor through
    /// CheckTool before ShowDialog and closes the window from the editor's events.
    /// </summary>
    public class frmCheckSettings : frmOverlap
    {
        /// <summary>
        /// The colour arrays give each filter's title colours, indexed as in the analysis tool.
        /// </summary>
        public frmCheckSettings(TallaLin.Dictionary.Dictionary dict, Color[] flt_back_color, Color[] flt_fore_color)
            : base(new UCheck(dict, flt_back_color, flt_fore_color))
        {
            this.Name = "frmCheckSettings";
        }

        public UCheck CheckTool
        {
            get { return (UCheck)_Tool; }
        }
    }
}
