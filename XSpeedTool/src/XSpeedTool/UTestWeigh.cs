using System;
using System.Drawing;
using System.Windows.Forms;

namespace XSpeedTool
{
    /// <summary>
    /// One row of the check weighs list: number, weight and difference from the package weight,
    /// in the columns of UTest's header. The row keeps the values the export writes and the scale
    /// the weigh was read with.
    /// </summary>
    public class UTestWeigh : UserControl
    {
        private Label lblIndex;
        private Label lblWeigh;
        private Label lblDelta;

        private string _WeighValue;
        private string _WeighDelta;
        private string _Weighunit;
        private bool _WeighOk;
        private bool _WeighError;
        private TallaLin.Scale _ScaleObj;

        /// <summary>
        /// color is the row background and color2 its text colour. detail_weigh is the shown
        /// text; physical_weigh, delta and unit are kept for the export.
        /// </summary>
        public UTestWeigh(string index, string detail_weigh, string delta, Color color, Color color2, TallaLin.Scale scale, string physical_weigh, string unit, bool ok, bool error)
        {
            InitializeComponent();

            lblIndex.Text = index;
            lblWeigh.Text = detail_weigh;
            lblDelta.Text = delta;
            this.BackColor = color;
            this.ForeColor = color2;

            _WeighValue = physical_weigh;
            _WeighDelta = delta;
            _Weighunit = unit;
            _WeighOk = ok;
            _WeighError = error;
            _ScaleObj = scale;
        }

        public string WeighValue
        {
            get { return _WeighValue; }
        }

        public string WeighDelta
        {
            get { return _WeighDelta; }
        }

        public string Weighunit
        {
            get { return _Weighunit; }
        }

        public bool WeighOk
        {
            get { return _WeighOk; }
        }

        public bool WeighError
        {
            get { return _WeighError; }
        }

        public TallaLin.Scale ScaleObj
        {
            get { return _ScaleObj; }
        }

        private void InitializeComponent()
        {
            this.lblIndex = new Label();
            this.lblWeigh = new Label();
            this.lblDelta = new Label();
            this.SuspendLayout();
            // 
            // lblIndex
            // 
            this.lblIndex.Location = new Point(1, 0);
            this.lblIndex.Name = "lblIndex";
            this.lblIndex.Size = new Size(141, 25);
            this.lblIndex.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblWeigh
            // 
            this.lblWeigh.Location = new Point(145, 0);
            this.lblWeigh.Name = "lblWeigh";
            this.lblWeigh.Size = new Size(437, 25);
            this.lblWeigh.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblDelta
            // 
            this.lblDelta.Location = new Point(585, 0);
            this.lblDelta.Name = "lblDelta";
            this.lblDelta.Size = new Size(205, 25);
            this.lblDelta.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // UTestWeigh
            // 
            this.Controls.Add(this.lblIndex);
            this.Controls.Add(this.lblWeigh);
            this.Controls.Add(this.lblDelta);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "UTestWeigh";
            this.Size = new Size(790, 25);
            this.ResumeLayout(false);
        }
    }
}
