/*
 * Draws one load cell as a vertical bar gauge with a weight scale, a numeric weight, a percentage
 * arrow and status texts. SetData must come first: it stores decimals, full scale and negative
 * percentage, derives the pixel geometry shared by the drawing and cursor methods, repaints the
 * scale and zeroes the cursor. UpdateCursor then moves the bar and arrow for each new reading.
 * CellStatus sets the status banner and an error flag that makes UpdateCursor blank the display.
 * Texts come from the dictionary, so it must be set before any setter that builds a label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaLin;


namespace XSpeedTool
{
    public partial class ULoadcell : UserControl
    {
        private int _Id;
        private TallaLin.Dictionary.Dictionary _Dictionary;
        private int _Decimals;
        private int _Fullscale;
        private int _Negperc;
        private double _StoredLoad;
        private double _EqualCoeff;
        private TallaLin.Scale.eCellStatus _CellStatus;
        /// <summary>
        /// _ImbalanceError latches an OverMaxImbalance status, and _CellErrorTime records when that
        /// status was last received.
        /// </summary>
        private DateTime _CellErrorTime;
        private bool _ImbalanceError;
        /// <summary>
        /// Set only by the Error case of CellStatus; it makes UpdateCursor show an empty, zeroed
        /// gauge.
        /// </summary>
        private bool _CellInError;
        /// <summary>
        /// Stays false until SetData receives a positive full scale, and DrawScale draws nothing
        /// while it is false.
        /// </summary>
        private bool _ValidData;
        /// <summary>
        /// _ZeroPixel and _CapacityPixel are heights in pixels, measured up from the bottom of
        /// lblPercBack, for zero and for full scale; _TotScale is the whole weight span the bar
        /// covers.
        /// </summary>
        private int _ZeroPixel;
        private int _CapacityPixel;
        private double _TotScale;

        public ULoadcell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the Id, StoredLoad and EqualizCoeff setters again with their stored values, so
        /// their labels are rebuilt in the new dictionary's language.
        /// </summary>
        public void ReloadTexts(TallaLin.Dictionary.Dictionary dict)
        {
            _Dictionary = dict;
            this.Id = _Id;
            this.StoredLoad = _StoredLoad;
            this.EqualizCoeff = _EqualCoeff;
        }

        public TallaLin.Dictionary.Dictionary Dictionary
        {
            set
            {
                _Dictionary = value;
            }
        }

        public int Id
        {
            set
            {
                _Id = value;
                // The dictionary must already be set, because it is called here to look up the
                // label text.
                lblId.Text = string.Format("{0} {1}", _Dictionary.Text("LOADCELL", "Loadcell"), _Id);
            }
        }


        public string Unit
            {
                set
                {
                    lblUnit.Text = value;
                }
            }

            public double StoredLoad
            {
                set
                {
                    _StoredLoad = value;
                    // Zero hides the text entirely instead of showing a stored load of 0%.
                    if (value == 0)
                    {
                        lblStoredload.Visible = false;
                        return;
                    }
                    lblStoredload.Visible = true;                    
                    // Scaled to tenths and rounded half away from zero, then shown with one
                    // decimal: 12.34 becomes 123.
                    double rounded = value * 10;
                    string str = TallaLin.Scale.GetValueStr((int)(rounded >= 0 ? rounded + 0.5 : rounded - 0.5), 1);
                    lblStoredload.Text = _Dictionary.Text("STORED_LOAD", "Stored load") + " " + str + "%";
                }
            }

        public double EqualizCoeff
        {
            set
            {
                _EqualCoeff = value;
                // Scaled to millionths and shown with six decimals: 1.0 becomes 1000000.
                string str = TallaLin.Scale.GetValueStr((int)(_EqualCoeff * Math.Pow(10, 6) + 0.5), 6);
                lblEqualCoeff.Text = _Dictionary.Text("EQUALIZ_COEFF", "Eq. coeff.") + " " + str;
            }
        }


        public Scale.eCellStatus CellStatus
        {
            set
            {
                _CellStatus = value;
                bool inError = false;
                switch (_CellStatus)
                {
                    
                    case TallaLin.Scale.eCellStatus.NotUsed:
                    case TallaLin.Scale.eCellStatus.Ok:
                        // An imbalance message stays on screen through Ok reports until more than
                        // 10 s have passed since the last OverMaxImbalance. Clearing the flag does
                        // not hide the label; the next Ok or NotUsed report after that does.
                        if (_ImbalanceError)
                        {
                            if (DateTime.Now.Subtract(_CellErrorTime).TotalSeconds > 10)
                                _ImbalanceError = false;
                        }
                        else
                        {
                            lblStatus.Visible = false;
                        }
                        break;
                    case TallaLin.Scale.eCellStatus.Error:
                        lblStatus.Visible = true;
                        lblStatus.BackColor = System.Drawing.Color.Red;
                        lblStatus.ForeColor = System.Drawing.Color.White;
                        lblStatus.Text = _Dictionary.Text("CELL_ERROR", "Error");
                        _ImbalanceError = false;
                        inError = true;
                        break;
                    case TallaLin.Scale.eCellStatus.OverMaxImbalance:
                        lblStatus.Visible = true;
                        lblStatus.BackColor = System.Drawing.Color.Red;
                        lblStatus.ForeColor = System.Drawing.Color.White;
                        lblStatus.Text = _Dictionary.Text("CELL_IMBALANCED", "Over max imbalance");
                        _CellErrorTime = DateTime.Now;
                        _ImbalanceError = true;
                        break;
                    // Excluded blanks the weight but does not set the error flag, so UpdateCursor
                    // still writes weights afterwards.
                    case TallaLin.Scale.eCellStatus.Excluded:
                        lblStatus.Visible = true;
                        lblStatus.BackColor = System.Drawing.Color.Gold;
                        lblStatus.ForeColor = System.Drawing.Color.Black;
                        lblStatus.Text = _Dictionary.Text("CELL_EXCLUDED", "Ecluded");
                        lblWeight.Text = "";
                        _ImbalanceError = false;
                        break;
                }

                // Any status other than Error clears the flag.
                _CellInError = inError;
            }
        }

        /// <summary>
        /// After this, the next Ok or NotUsed report hides the banner at once, without waiting 10
        /// s.
        /// </summary>
        public void ClearImbalanceError()
        {
            _ImbalanceError = false;
        }

        public void SetData(int decimals, int fullscale, int negperc)
        {
            _Decimals = decimals;
            _Fullscale = fullscale;
            _Negperc = negperc;
            SetGuiData();
            // Invalidate triggers pnlCursor_Paint, so the scale is redrawn for the new full scale.
            pnlCursor.Invalidate();
            UpdateCursor(0, 0, false);

        }

        private void SetGuiData()
        {
            if (_Fullscale > 0)
            {
                int cursorbackHeiht = lblPercBack.Height;
                double fsc = _Fullscale;
                // Span is full scale plus the negative range plus 5% headroom. With full scale
                // 1000, 10% and a 194 px bar: total 1150, zero at 17 px, capacity at 169 + 17 =
                // 186 px.
                double totsca = fsc * (1 + (_Negperc / 100.0) + 0.05);
                _TotScale = totsca;
                double negativeCapacity = fsc * ((double)_Negperc) / 100D;
                _ZeroPixel = (int)((negativeCapacity / totsca) * cursorbackHeiht + 0.5);
                _CapacityPixel = (int)((fsc / totsca) * cursorbackHeiht + 0.5) + _ZeroPixel;
                _ValidData = true;
            }
        }

        private void DrawScale()
        {
            if (!_ValidData)
                return;

            // Draws straight onto the panel, so it relies on being called from Paint to survive
            // repaints.
            Graphics graph = pnlCursor.CreateGraphics();
            int fullScaleHeight = lblPercBack.Height;
            int xLine = 30;
            Pen pen = new Pen(System.Drawing.Color.Gray);
            Brush brush = System.Drawing.Brushes.Gray;

            graph.DrawLine(pen, new Point(lblPercBack.Location.X - xLine, lblPercBack.Location.Y),
                        new Point(lblPercBack.Location.X - xLine, lblPercBack.Location.Y + lblPercBack.Size.Height));

            graph.DrawLine(pen, new Point(lblPercBack.Location.X - xLine - 3, lblPercBack.Location.Y + lblPercBack.Height - _ZeroPixel),
                        new Point(lblPercBack.Location.X + lblPercBack.Width + xLine, lblPercBack.Location.Y + lblPercBack.Height - _ZeroPixel));


            // Tick spacing is a fifth of full scale rounded to a power of ten, halved when that
            // gives fewer than five steps. For 1000 this is 200, then 100. For 300 it is 60, then
            // 100, and 300/100 = 3, so 50.
            int distance = _Fullscale / 5;
            int distanceFactor = (int)(Math.Log10(distance) + 0.5);
            distance = (int)(Math.Pow(10, distanceFactor));
            if (_Fullscale / distance < 5)
                distance /= 2;

            int weightY = 0;
            int y = lblPercBack.Location.Y + lblPercBack.Height - _ZeroPixel - (int)((double)weightY / (double)_TotScale * fullScaleHeight + 0.5);

            // Despite their names, these hold the x ends of each tick mark.
            int yLine1 = lblPercBack.Location.X - xLine - 3;
            int yLine2 = lblPercBack.Location.X - xLine + 3;

            while(weightY <= _Fullscale)
            {
                // No tick at zero, where the zero line is already drawn, though the zero label is.
                if(weightY != 0)
                    graph.DrawLine(pen, new Point(yLine1, y), new Point(yLine2 , y));

                string weight = TallaLin.Scale.GetValueStr(weightY, _Decimals);
                Font font = lblPercCursor.Font;
                SizeF stringSize = graph.MeasureString(weight, font);
                graph.DrawString(weight, lblPercCursor.Font, brush, new PointF(yLine1 - stringSize.Width - 2, y - stringSize.Height / 2));

                weightY += distance;
                y = lblPercBack.Location.Y + lblPercBack.Height - _ZeroPixel - (int)((double)weightY / (double)_TotScale * fullScaleHeight + 0.5);
            }
        }

        private void pnlCursor_Paint(object sender, PaintEventArgs e)
        {
            DrawScale();
        }

        /// <summary>
        /// perc is a percentage of full scale. Zero is drawn as 1 px so the bar never vanishes.
        /// Example with zero 17 and capacity 186: 50% gives 85 px, top 101, and the colored bar
        /// starts at y 104 with height 84.
        /// </summary>
        public void UpdateCursor(double perc)
        {
            double currentCapacity = _CapacityPixel - _ZeroPixel;
            double heightFloat = perc * currentCapacity / 100.0;
            int height = (int)(heightFloat >= 0 ? heightFloat + 0.5 : heightFloat - 0.5);
            if (height == 0)
                height = 1;

            int yColor = 0;
            int hColor = 0;
            int yCursor = 0;
            // A positive value grows up from the zero line, clamped to the bar's top, and the
            // arrow sits at its top end.
            if (height > 0)
            {
                int top = _ZeroPixel + height - 1;
                if (top > lblPercBack.Height)
                    top = lblPercBack.Height;
                yColor = (lblPercBack.Location.Y + lblPercBack.Height - top);
                hColor = top - _ZeroPixel;
                if (hColor == 0)
                    hColor = 1;
                yCursor = yColor;
            }
            else
            {
                // A negative value grows down from the zero line, clamped at the bottom, and the
                // arrow sits at its bottom end.
                int bottom = _ZeroPixel + height;
                if (bottom < 0)
                    bottom = 0;
                yColor = lblPercBack.Location.Y + lblPercBack.Height - _ZeroPixel;
                hColor = _ZeroPixel - bottom;
                yCursor = yColor + hColor;
            }
            lblPerc.Location = new System.Drawing.Point(lblPerc.Location.X, yColor);
            lblPerc.Height = hColor;

            // Centers the arrow on the bar's end and puts the percentage text 4 px lower.
            int yPerc = yCursor - picPercCursor.Height / 2 + 1;
            picPercCursor.Location = new System.Drawing.Point(picPercCursor.Location.X, yPerc);
            lblPercCursor.Location = new System.Drawing.Point(lblPercCursor.Location.X, yPerc + 4);
        }

        /// <summary>
        /// The bar is driven by weight / full scale, not by perc; perc only sets the displayed
        /// text.
        /// </summary>
        public void UpdateCursor(int weight, double perc, bool empty_weight=false)
        {
            if (_CellInError)
            {
                UpdateCursor(0);
                lblWeight.Text = "";
                lblPercCursor.Text = "0%";
                return;
            }                        

            double percVal = (double)weight / (double)_Fullscale;
            UpdateCursor(percVal* 100);
            lblWeight.Text = TallaLin.Scale.GetValueStr(weight, _Decimals);
            if (empty_weight)
                lblWeight.Text = "";
            else
                lblWeight.Text = TallaLin.Scale.GetValueStr(weight, _Decimals);

            // Shown in tenths with one decimal, rounded half away from zero: 45.67 becomes 457.
            perc *= 10;
            string str = TallaLin.Scale.GetValueStr((int)(perc >= 0 ? perc + 0.5 : perc - 0.5), 1);
            lblPercCursor.Text = str + "%";
        }


    }
}
