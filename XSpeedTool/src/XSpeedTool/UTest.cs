/*
 * Shows a running check-weighing table. Weigh records from a Scale are rounded to the scale's
 * division, tested against a package weight and tolerance the user types in, listed as UTestWeigh
 * rows in a scrolling panel, summarised as count, max, min, average and standard deviation, and
 * exported to a semicolon-separated file. SetCheckWeighs is the entry point for device data: in
 * buffered mode it replaces everything, otherwise it uses the device's weigh counter to pick only
 * the new entries. Rows and statistics live in shared fields that ClearWeighs resets, and rows
 * added while the control is hidden are drawn when it becomes visible again. The checkbox and
 * buttons raise events that the host handles to start or stop reading and to read or clear the
 * device buffer. ScaleObj must be set before any weigh arrives, because rounding, formatting and
 * units all read it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaLin;
using TallaLin.Util;
using System.Web.Script.Serialization;
using System.IO;
using System.Text;

using AForge.Math;

namespace XSpeedTool
{
    public partial class UTest : UTool
    {
        /// <summary>
        /// Raises ReadWeighsEnable with the checkbox's current state, so the host receives false
        /// after btnReadBufferedWeighs_Click unchecks it.
        /// </summary>
        private void OnReadWeighsEnable()
        {
            if(ReadWeighsEnable!=null) ReadWeighsEnable(this, uchkReadWeighs.Checked);
        }

        private void OnReadBufferedWeighs()
        {
            if (ReadBufferedWeighs != null) ReadBufferedWeighs(this);
        }

        private void OnClearBufferedWeighs()
        {
            if (ClearBufferedWeighs != null) ClearBufferedWeighs(this);
        }

        /// <summary>
        /// Target type for Style.ParseStyle. Field names must match the JSON keys in DefaultStyle
        /// exactly, titles_fon_size included. SetStyle treats an empty tool_image or
        /// titles_backcolor as not given.
        /// </summary>
        public class SettingsStyle
        {
            public string tool_font = "";
            public int tool_font_size = -1;
            public string tool_font_color = "";
            public string tool_image = "";
            public string texts_font = "";
            public float texts_font_size = -1;
            public string texts_font_color = "";
            public string titles_font = "";
            public float titles_fon_size = -1;
            public string titles_font_color = "";
            public string titles_backcolor = "";
            public string tool_buttons_font = "";
            public float tool_buttons_font_size = -1;
            public string tool_buttons_color = "";
            public string tool_buttons_backcolor = "";
        }

        public event ReadWeighsEnableDelegate ReadWeighsEnable;
        public delegate void ReadWeighsEnableDelegate(object sender, bool enable);

        public event ReadBufferedWeighsEvent ReadBufferedWeighs;
        public delegate void ReadBufferedWeighsEvent(object sender);

        public event ClearBufferedWeighsEvent ClearBufferedWeighs;
        public delegate void ClearBufferedWeighsEvent(object sender);

        /// <summary>
        /// Scale whose Division, Decimals and unit drive rounding, tolerance math and text
        /// formatting. Each new row also keeps the reference that is current when the row is made.
        /// </summary>
        private Scale _ScaleObj;
        /// <summary>
        /// Set by EnableReadWeighs while it changes the checkbox from code, so the handlers below
        /// do not forward that change to the host.
        /// </summary>
        private bool _IgnoreEvent;

        /// <summary>
        /// Last device state seen in counter mode. Its WeighsCounter is the baseline for spotting
        /// new weighs, and null means no baseline exists yet.
        /// </summary>
        private Scale.CheckWeighs _CheckWeighs;
        /// <summary>
        /// Running row number shown in the Nr. column. It counts error weighs too and is reset only
        /// by ClearWeighs.
        /// </summary>
        private int _InsertedWeighs;
        /// <summary>
        /// Count of non-error weighs that feed the statistics. When it is zero, the next good weigh
        /// seeds both min and max, which is why ClearWeighs does not need to reset them.
        /// </summary>
        private int _InsertedGoodWeighs;
        private double _WeighsSum;
        private double _WeighsAvg;
        private double _WeighsDev;
        private double _WeighsMax;
        private double _WeighsMin;
        /// <summary>
        /// Rounded values of good weighs only, kept so the standard deviation can be recomputed
        /// over all of them after each insert.
        /// </summary>
        private List<double> _WeighsValues = new List<double>();
        /// <summary>
        /// Every row, error rows included, in arrival order. It is the source for rebuilding the
        /// panel and for export.
        /// </summary>
        private List<UTestWeigh> _Weighs = new List<UTestWeigh>();

        public UTest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards a user toggle of the checkbox to the host unless EnableReadWeighs is currently
        /// setting it from code.
        /// </summary>
        private void uchkReadWeighs_Selected(object sender)
        {
            if (!_IgnoreEvent)
            {
                OnReadWeighsEnable();
            }
        }

        public Scale ScaleObj
        {
            get
            {
                return _ScaleObj;
            }
            set
            {
                // Stores the result of CloneObject.Clone, then refreshes every unit label from it.
                // Rows created earlier keep the Scale reference they were given.
                _ScaleObj = CloneObject.Clone<Scale>(value);
                SetUnit(_ScaleObj.GetUnitString());
            }
        }

        private void UTest_Load(object sender, EventArgs e)
        {
            LoadTexts();
            // Hooked here rather than in the constructor, so the panel rebuild below runs only
            // after the control has loaded.
            VisibleChanged += UTest_VisibleChanged;
        }

        private void UTest_VisibleChanged(object sender, EventArgs e)
        {
            // AddWeight and SetCheckWeighs skip the panel while the control is hidden. On showing
            // it again with reading on, the panel is emptied and refilled from _Weighs in order so
            // row positions start from zero again.
            if (Visible && uchkReadWeighs.Checked && _Weighs.Count > 0)
            {
                pnlWeighs.Controls.Clear();
                for (int i = 0; i < _Weighs.Count; i++)
                {
                    InsertWeigh(_Weighs[i]);
                }
                UpdateStat();
            }
        }

        public override void ReloadTexts()
        {
            base.ReloadTexts();
        }

        /// <summary>
        /// Only the fixed captions are translated here; σ and Δ are left as symbols, and SetUnit
        /// builds the Weight and Δ headers with the unit.
        /// </summary>
        public override void LoadTexts()
        {
            lblTitle.Text = _Dictionary.Text("CHECK", "Check");
            lblPackageWeight.Text = _Dictionary.Text("PACKAGE_WEIGHT", "Package weight");
            lblTolerance.Text = _Dictionary.Text("TOLERANCE", "Tolerance");
            uchkReadWeighs.TextValue = _Dictionary.Text("READ_WEIGHTS", "Read weights");
            btnClearWeighs.Text = _Dictionary.Text("CLEAR", "Clear");
            lblWeighs.Text = _Dictionary.Text("WEIGHS", "Weighs");
            lblWeighsNr.Text = _Dictionary.Text("WEIGHS_NR", "Nr.");
            lblWeighsMax.Text = _Dictionary.Text("MAX", "Max");
            lblWeighsMin.Text = _Dictionary.Text("MIN", "Min");
            lblWeighsAvg.Text = _Dictionary.Text("AVG", "Avg");
            lblHeadNr.Text = _Dictionary.Text("WEIGHS_NR", "Nr.");
            lblHeadWeight.Text = _Dictionary.Text("WEIGHT", "Weight");
            grpBufferedWeighs.Text = _Dictionary.Text("BUFFERED_WEIGHS", "Buffered weighs");
            btnReadBufferedWeighs.Text = _Dictionary.Text("READ", "Read");
            btnClearBufferedWeighs.Text = _Dictionary.Text("CLEAR", "Clear");
        }

        /// <summary>
        /// Built by hand as JSON whose keys match SettingsStyle. Keys left out, such as tool_image
        /// and titles_backcolor, stay at their unset defaults.
        /// </summary>
        public override string DefaultStyle()
        {
            string res = "";
            res += "{";
            res += "\"tool_font\": \"conthrax-sb\",";
            res += "\"tool_font_size\": 12,";
            res += "\"tool_font_color\": \"#000000\",";
            res += "\"texts_font\": \"NotoSans-Regular\",";
            res += "\"texts_font_color\": \"#000000\",";
            res += "\"texts_font_size\": 9.75,";
            res += "\"titles_font\": \"conthrax-sb\",";
            res += "\"titles_fon_size\": 10,";
            res += "\"titles_font_color\": \"#ffffff\",";
            res += "\"tool_buttons_font\": \"NotoSans-Regular\",";
            res += "\"tool_buttons_font_size\": 10";
            res += "}";
            return res;
        }

        /// <summary>
        /// All-or-nothing: each font is parsed only while every earlier step has succeeded. A
        /// failed font, unreadable image or bad backcolor leaves every control unchanged. An empty
        /// cssstyle applies only the base style.
        /// </summary>
        public override void SetStyle(string cssstyle = "", string style_directory = "", CustomFonts custom_fonts = null)
        {
            base.SetStyle(cssstyle, style_directory, custom_fonts);
            if (cssstyle != "")
            {
                bool bres;
                SettingsStyle s = Style.ParseStyle<SettingsStyle>(cssstyle, null, out bres);
                if (bres)
                {
                    Font tool_font=null;
                    bool tool_font_color_enable = false;
                    Color tool_font_color = Color.Black;
                    if (bres)
                    {
                        // The current title font size, truncated to int, is passed as the fallback
                        // size for when the style gives none.
                        bres = Style.GetFont(s.tool_font, s.tool_font_size, (int)lblTitle.Font.Size, s.tool_font_color, out tool_font, out tool_font_color_enable, out tool_font_color, custom_fonts);
                    }

                    Image tool_image = null;
                    if (s.tool_image != "")
                    {
                        // A missing image file is ignored and does not fail the style. Only a file
                        // that exists but cannot be loaded as a Bitmap sets bres to false.
                        string temp_file = style_directory + "\\" + s.tool_image;
                        if (File.Exists(temp_file))
                        {
                            try
                            {
                                Bitmap img = new Bitmap(temp_file);
                                tool_image = img;
                            }
                            catch (Exception)
                            {
                                bres = false;
                            }
                        }
                    }

                    Font texts_font = null;
                    bool texts_font_color_enable = false;
                    Color texts_font_color = Color.Black;
                    if (bres)
                    {
                        bres = Style.GetFont(s.texts_font, s.texts_font_size, (int)lblPackageWeight.Font.Size, s.texts_font_color, out texts_font, out texts_font_color_enable, out texts_font_color, custom_fonts);
                    }

                    Font titles_font = null;
                    bool titles_font_color_enable = false;
                    Color titles_font_color = Color.Black;
                    int titles_backcolor_value = -1;
                    if (bres)
                    {
                        bres = Style.GetFont(s.titles_font, s.titles_fon_size, (int)lblWeighs.Font.Size, s.titles_font_color, out titles_font, out titles_font_color_enable, out titles_font_color, custom_fonts);
                    }
                    // This check runs even after an earlier failure, but it can only turn bres
                    // false, never back to true. titles_backcolor_value stays -1 when no colour is
                    // given.
                    if (s.titles_backcolor != "")
                    {
                        if (!Style.GetInteger(s.titles_backcolor, out titles_backcolor_value))
                        {
                            bres = false;
                        }
                    }

                    Font tool_buttons_font = null;
                    bool tool_buttons_color_enable = false;
                    Color tool_buttons_color = Color.Black;
                    if (bres)
                    {
                        bres = Style.GetFont(s.tool_buttons_font, s.tool_buttons_font_size, (int)btnClearWeighs.Font.Size, s.tool_buttons_color, out tool_buttons_font, out tool_buttons_color_enable, out tool_buttons_color, custom_fonts);
                    }

                    // Nothing is assigned until every value above has been parsed, so a partly
                    // valid style never leaves the control half restyled.
                    if (bres)
                    {
                        if (tool_font != null) lblTitle.Font = tool_font;
                        if (tool_font_color_enable) lblTitle.ForeColor = tool_font_color;
                        if (tool_image != null) picTool.Image = tool_image;
                        if(texts_font!=null)
                        {
                            lblPackageWeight.Font = texts_font;
                            // The custom controls expose their inner TextBox and label, so the
                            // font goes on those rather than on the wrapper.
                            utxtPackageweight.TextBoxObj.Font = texts_font;
                            lblPackageWeightUnit.Font = texts_font;
                            lblTolerance.Font = texts_font;
                            uTxtTolerance.TextBoxObj.Font = texts_font;
                            lblToleranceUnit.Font = texts_font;
                            uchkReadWeighs.TextLabel.Font = texts_font;
                            lblWeighsNr.Font = texts_font;
                            lblWeighsNrValue.Font = texts_font;
                            lblWeighsMax.Font = texts_font;
                            lblWeighsMaxValue.Font = texts_font;
                            lblWeighsMin.Font = texts_font;
                            lblWeighsMinValue.Font = texts_font;
                            lblWeighsAvg.Font = texts_font;
                            lblWeighsAvgValue.Font = texts_font;
                            lblWeighsDev.Font = texts_font;
                            lblWeighsDevValue.Font = texts_font;
                        }
                        if (texts_font_color_enable)
                        {
                            lblPackageWeight.ForeColor = texts_font_color;
                            utxtPackageweight.TextBoxObj.ForeColor = texts_font_color;
                            lblPackageWeightUnit.ForeColor = texts_font_color;
                            lblTolerance.ForeColor = texts_font_color;
                            uTxtTolerance.TextBoxObj.ForeColor = texts_font_color;
                            lblToleranceUnit.ForeColor = texts_font_color;
                            uchkReadWeighs.TextLabel.ForeColor = texts_font_color;
                            lblWeighsNr.ForeColor = texts_font_color;
                            lblWeighsNrValue.ForeColor = texts_font_color;
                            lblWeighsMax.ForeColor = texts_font_color;
                            lblWeighsMaxValue.ForeColor = texts_font_color;
                            lblWeighsMin.ForeColor = texts_font_color;
                            lblWeighsMinValue.ForeColor = texts_font_color;
                            lblWeighsAvg.ForeColor = texts_font_color;
                            lblWeighsAvgValue.ForeColor = texts_font_color;
                            lblWeighsDev.ForeColor = texts_font_color;
                            lblWeighsDevValue.ForeColor = texts_font_color;
                        }

                        if (titles_font != null)
                        {
                            lblWeighs.Font = titles_font;
                            lblHeadNr.Font = titles_font;
                            lblHeadWeight.Font = titles_font;
                            lblHeadDelta.Font = titles_font;
                            if (titles_font_color_enable)
                            {
                                lblWeighs.ForeColor = titles_font_color;
                                lblHeadNr.ForeColor = titles_font_color;
                                lblHeadWeight.ForeColor = titles_font_color;
                                lblHeadDelta.ForeColor = titles_font_color;
                            }
                            if (titles_backcolor_value >= 0)
                            {
                                // Forces alpha to 255, so an integer colour such as 0x336699 gives
                                // an opaque background even though its top byte is zero.
                                lblWeighs.BackColor = Color.FromArgb(255, Color.FromArgb(titles_backcolor_value));
                                lblHeadNr.BackColor = Color.FromArgb(255, Color.FromArgb(titles_backcolor_value));
                                lblHeadWeight.BackColor = Color.FromArgb(255, Color.FromArgb(titles_backcolor_value));
                                lblHeadDelta.BackColor = Color.FromArgb(255, Color.FromArgb(titles_backcolor_value));
                            }

                            if (tool_buttons_font != null)
                            {
                                btnClearWeighs.Font = tool_buttons_font;
                                btnExport.Font = tool_buttons_font;
                                btnReadBufferedWeighs.Font = tool_buttons_font;
                                btnClearBufferedWeighs.Font = tool_buttons_font;
                            }
                            if (tool_buttons_color_enable)
                            {
                                btnClearWeighs.ForeColor = tool_buttons_color;
                                btnExport.ForeColor = tool_buttons_color;
                                btnReadBufferedWeighs.ForeColor = tool_buttons_color;
                                btnClearBufferedWeighs.ForeColor = tool_buttons_color;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the unit into the value suffixes and both column headers. The header becomes, for
        /// example, "Weight (g)" and "Δ (g)".
        /// </summary>
        public void SetUnit(string unit)
        {
            lblPackageWeightUnit.Text = unit;
            lblToleranceUnit.Text = unit;

            lblHeadWeight.Text = _Dictionary.Text("WEIGHT", "Weight") + " (" + unit + ")";
            lblHeadDelta.Text = "Δ (" + unit + ")";
        }

        /// <summary>
        /// Changes the checkbox on the host's behalf. _IgnoreEvent is set around the assignment so
        /// that, if the checkbox raises Selected, uchkReadWeighs_Selected does not echo it back as
        /// ReadWeighsEnable.
        /// </summary>
        public void EnableReadWeighs(bool enable)
        {
            _IgnoreEvent = true;
            uchkReadWeighs.Checked = enable;
            _IgnoreEvent = false;
        }

        /// <summary>
        /// Turns one device weigh into a row: it rounds to the scale division, updates the
        /// statistics for good weighs, judges it against the tolerance, and draws it if visible.
        /// The loop body in SetCheckWeighs repeats these steps, so a change to one must be mirrored
        /// in the other.
        /// </summary>
        private void AddWeight(Scale.CheckWeighs.CheckWeight w)
        {
            bool error = false;

            double weightVal = w.Value;
            if (w.Error) error = true;

            // Half a division in weight units. Adding it with the value's sign, then truncating,
            // rounds half away from zero. Example: Decimals 2 and Division 5 give xmm 0.025.
            double xmm = _ScaleObj.Division / (Math.Pow(10, (double)_ScaleObj.Decimals)) / 2;
            // Scale to integer counts. Continuing the example, 1.237 becomes (1.237+0.025)*100 =
            // 126.2, truncated to 126, and -1.237 becomes -126, because the int cast truncates
            // toward zero.
            int newWeigh = (int)(((weightVal + (weightVal >= 0 ? xmm : -xmm)) * Math.Pow(10, (double)_ScaleObj.Decimals)));
            // Integer divide then multiply snaps to a multiple of Division. 126/5 = 25, times 5 =
            // 125, so weighValue is 1.25. The negative case gives -125 and -1.25.
            newWeigh = newWeigh / _ScaleObj.Division;
            newWeigh = newWeigh * _ScaleObj.Division;
            double weighValue = newWeigh / Math.Pow(10, (double)_ScaleObj.Decimals);
            
            if(!error)
            {
                // The first good weigh seeds both extremes. After that, a value can only beat one
                // of them, so the else-if chain is enough.
                if (_InsertedGoodWeighs == 0)
                {
                    _WeighsMin = weighValue;
                    _WeighsMax = weighValue;
                }
                else if(weighValue > _WeighsMax)
                {
                    _WeighsMax = weighValue;
                }
                else if(weighValue < _WeighsMin)
                {
                    _WeighsMin = weighValue;
                }
                _InsertedGoodWeighs++;
                _WeighsSum += weighValue;
                _WeighsValues.Add(weighValue);
                _WeighsAvg = _WeighsSum / _InsertedGoodWeighs;
                // Population standard deviation (divide by N), recomputed over every stored value
                // on each insert. Example: 1.0 and 1.2 give average 1.1, squared sum 0.02, then
                // 0.01, so the result is 0.1.
                double sq_greesum = 0;
                for(int i=0; i<_InsertedGoodWeighs; i++)
                {
                    sq_greesum+= Math.Pow(_WeighsValues[i] - _WeighsAvg, 2);
                }
                _WeighsDev = Math.Sqrt(sq_greesum / _InsertedGoodWeighs);
            }

            // Default colours for a row with no tolerance verdict: light grey for a good weigh,
            // dark grey for an error weigh.
            Color color = Color.LightGray;
            Color color2 = Color.Black;
            string deltastr = "";
            bool ok = false;
            if(error)
            {
                color = Color.DarkGray;
            }

            double tolval;
            double tolperc;
            // The check runs only for a good weigh when both boxes parse. Parsing with the "en"
            // culture means the decimal separator is a dot whatever the system culture, and
            // NumberStyles.Number accepts a sign and thousands separators.
            if ((!error) && (utxtPackageweight.TextValue != "") && (uTxtTolerance.TextValue != "") && (double.TryParse(utxtPackageweight.TextValue, System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("en"), out tolval)) && (double.TryParse(uTxtTolerance.TextValue, System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("en"), out tolperc)))
            {
                // Package weight and tolerance are rounded to integer counts with +0.5, so the
                // comparison with newWeigh is exact in counts. Example: Decimals 2, package 1.20
                // and tolerance 0.05 give 120 and 5. A rounded 125 gives delta 5, which is within
                // tolerance, so the row is Lime.
                int value = (int)(tolval * Math.Pow(10, _ScaleObj.Decimals) + 0.5);
                int tol_val = (int)((double)tolperc * Math.Pow(10, _ScaleObj.Decimals) + 0.5);

                int delta = Math.Abs(value - newWeigh);
                if (delta <= tol_val)
                {
                    ok = true;
                    color = Color.Lime;
                    color2 = Color.Black;
                }
                else
                {
                    color = Color.Red;
                    color2 = Color.White;
                }

                // The shown difference uses the rounded weight against the typed package weight,
                // with an explicit plus sign when the weigh is heavy. It is 1.25-1.20 in the
                // example above, shown with a plus sign.
                double delta2 = weighValue - tolval;
                deltastr = _ScaleObj.GetWeightString(delta2, 0);
                if (delta2 > 0) deltastr = "+" + deltastr;
            }

            // Raw value format with one digit more than the scale. Decimals 2 gives "0.000", so
            // 1.237 appears as "(1.237)" next to the rounded "1.25".
            string maskstr = "0." + new string('0', _ScaleObj.Decimals + 1);
            string weighstr = weightVal.ToString(maskstr);
            string physical_weighstr = _ScaleObj.GetWeightString(weighValue, 0);
            string detail_weighstr = physical_weighstr + " (" + weighstr + ")";
            if (error)
            {
                detail_weighstr += " (error)";
            }
            UTestWeigh uw_new = new UTestWeigh(_InsertedWeighs.ToString(), detail_weighstr, deltastr, color, color2, _ScaleObj, physical_weighstr, _ScaleObj.GetUnitString(), ok, error);
            _Weighs.Add(uw_new);
            // Hidden controls only store the row; UTest_VisibleChanged draws the stored rows
            // later.
            if (Visible)
            {
                InsertWeigh(uw_new);
                UpdateStat();
            }
        }

        /// <summary>
        /// In buffered mode the whole device list replaces the table. Otherwise WeighsCounter is
        /// compared with the stored counter, and only the entries added since the last call are
        /// shown, capped at the auto-reset limit.
        /// </summary>
        public void SetCheckWeighs(Scale.CheckWeighs weighs)
        {
            if (weighs.BufferedWeighs)
            {
                // Buffered mode rebuilds from scratch. Stored rows and statistics are cleared, and
                // each device entry is copied and numbered from 1.
                if (_CheckWeighs == null)
                {
                    _CheckWeighs = new Scale.CheckWeighs();
                }
                else
                {
                    _CheckWeighs.WeighsList.Clear();
                }
                ClearWeighs();
                for (int i = 0; i < weighs.WeighsList.Count; i++)
                {
                    _CheckWeighs.WeighsList.Add(weighs.WeighsList[i]);
                    _InsertedWeighs++;
                    AddWeight(weighs.WeighsList[i]);
                }
                return;
            }
            // A counter lower than the stored one means the device count restarted, so the
            // baseline is dropped and matching begins again.
            if (_CheckWeighs == null || weighs.WeighsCounter < _CheckWeighs.WeighsCounter)
            {
                _CheckWeighs = new Scale.CheckWeighs();
            }
            // Limit on how many entries one call can take. It is AutoResetWeighsCounter, or 10
            // when that setting is zero.
            int celllimit = _ScaleObj.CheckSettingsValue.AutoResetWeighsCounter == 0 ? 10 : _ScaleObj.CheckSettingsValue.AutoResetWeighsCounter;
            // With no baseline yet, a device counter of zero, or one above the limit, is only
            // recorded as the baseline and nothing is added. A counter from 1 to the limit falls
            // through and all of those entries are shown.
            if (_CheckWeighs.WeighsCounter == 0)
            {
                if (weighs.WeighsCounter == 0 || weighs.WeighsCounter > celllimit)
                {
                    _CheckWeighs.WeighsCounter = weighs.WeighsCounter;
                    return;
                }
            }
            if (weighs.WeighsCounter > _CheckWeighs.WeighsCounter)
            {
                // Number of weighs since the last call. Example: stored 4, device 20 and limit 10
                // give 16, capped to 10, so only the newest 10 rows appear and the 6 older ones
                // are skipped.
                int remains = weighs.WeighsCounter - _CheckWeighs.WeighsCounter;
                if (remains > celllimit)
                {
                    remains = celllimit;
                }
                // The newest weighs sit at the end of the device list. Example: a list of 10 and
                // the counter rose by 3 gives start 7, so entries 7, 8 and 9 are copied.
                int start = weighs.WeighsList.Count - remains;
                for (int i = 0; i < remains; i++)
                {
                    // Slots are overwritten from index 0 and appended only when this batch is
                    // longer than any earlier one.
                    if(i < _CheckWeighs.WeighsList.Count)
                    {
                        _CheckWeighs.WeighsList[i] = weighs.WeighsList[start + i];
                    }
                    else
                    {
                        _CheckWeighs.WeighsList.Add(weighs.WeighsList[start + i]);
                    }                    
                    // The steps from here to the end of the loop match AddWeight, applied to the
                    // device entry at start + i.
                    _InsertedWeighs++;

                    bool error = false;

                    double weightVal = weighs.WeighsList[start + i].Value;
                    if (weighs.WeighsList[start + i].Error) error = true;

                    double xmm = _ScaleObj.Division / (Math.Pow(10, (double)_ScaleObj.Decimals)) / 2;
                    int newWeigh = (int)(((weightVal + (weightVal >= 0 ? xmm : -xmm)) * Math.Pow(10, (double)_ScaleObj.Decimals)));
                    newWeigh = newWeigh / _ScaleObj.Division;
                    newWeigh = newWeigh * _ScaleObj.Division;
                    double weighValue = newWeigh / Math.Pow(10, (double)_ScaleObj.Decimals);

                    if (!error)
                    {
                        if (_InsertedGoodWeighs == 0)
                        {
                            _WeighsMin = weighValue;
                            _WeighsMax = weighValue;
                        }
                        else if (weighValue > _WeighsMax)
                        {
                            _WeighsMax = weighValue;
                        }
                        else if (weighValue < _WeighsMin)
                        {
                            _WeighsMin = weighValue;
                        }
                        _InsertedGoodWeighs++;
                        _WeighsSum += weighValue;
                        _WeighsValues.Add(weighValue);
                        _WeighsAvg = _WeighsSum / _InsertedGoodWeighs;
                        double sq_greesum = 0;
                        for (int x = 0; x < _InsertedGoodWeighs; x++)
                        {
                            sq_greesum += Math.Pow(_WeighsValues[x] - _WeighsAvg, 2);
                        }
                        _WeighsDev = Math.Sqrt(sq_greesum / _InsertedGoodWeighs);
                    }

                    Color color = Color.LightGray;
                    Color color2 = Color.Black;
                    string deltastr = "";
                    bool ok = false;
                    if (error)
                    {
                        color = Color.DarkGray;
                    }

                    double tolval;
                    double tolperc;
                    if ((!error) && (utxtPackageweight.TextValue != "") && (uTxtTolerance.TextValue != "") && (double.TryParse(utxtPackageweight.TextValue, System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("en"), out tolval)) && (double.TryParse(uTxtTolerance.TextValue, System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("en"), out tolperc)))
                    {
                        int value = (int)(tolval * Math.Pow(10, _ScaleObj.Decimals) + 0.5);
                        int tol_val = (int)((double)tolperc * Math.Pow(10, _ScaleObj.Decimals) + 0.5);

                        int delta = Math.Abs(value - newWeigh);
                        if (delta <= tol_val)
                        {
                            ok = true;
                            color = Color.Lime;
                            color2 = Color.Black;
                        }
                        else
                        {
                            color = Color.Red;
                            color2 = Color.White;
                        }

                        double delta2 = weighValue - tolval;
                        deltastr = _ScaleObj.GetWeightString(delta2, 0);
                        if (delta2 > 0) deltastr = "+" + deltastr;
                    }

                    string maskstr = "0." + new string('0', _ScaleObj.Decimals + 1);
                    string weighstr = weightVal.ToString(maskstr);
                    string physical_weighstr = _ScaleObj.GetWeightString(weighValue, 0);
                    string detail_weighstr = physical_weighstr + " (" + weighstr + ")";
                    if (error)
                    {
                        detail_weighstr += " (error)";
                    }
                    UTestWeigh uw_new = new UTestWeigh(_InsertedWeighs.ToString(), detail_weighstr, deltastr, color, color2, _ScaleObj, physical_weighstr, _ScaleObj.GetUnitString(), ok, error);
                    _Weighs.Add(uw_new);
                    if (Visible)
                    {
                        InsertWeigh(uw_new);
                        UpdateStat();                        
                    }
                }
                // The counter is stored only after all new entries are added, so the next call
                // measures growth from this point. Queue and lost counts are copied as reported.
                _CheckWeighs.WeighsCounter = weighs.WeighsCounter;
                _CheckWeighs.WeighsQueue = weighs.WeighsQueue;
                _CheckWeighs.WeighsLost = weighs.WeighsLost;
            }
        }

        /// <summary>
        /// Runs through Invoke so it executes on the control's UI thread even when weighs arrive
        /// from another thread.
        /// </summary>
        private void InsertWeigh(UTestWeigh weigh)
        {
            Invoke((MethodInvoker)delegate
            {
                // Stacks rows with a 2-pixel gap. AutoScrollPosition.Y is zero or negative, which
                // keeps the position right when the panel is scrolled. Example: height 25, 4 rows
                // and scrolled 40 give 3+4*27-40 = 71.
                weigh.Location = new Point(3, 3 + (pnlWeighs.Controls.Count * (2 + weigh.Height)) + pnlWeighs.AutoScrollPosition.Y);
                pnlWeighs.Controls.Add(weigh);
                pnlWeighs.ScrollControlIntoView(weigh);
            });
        }

        /// <summary>
        /// Shows the count of good weighs only, not of all rows. Values are formatted by the Scale
        /// with its unit appended.
        /// </summary>
        private void UpdateStat()
        {
            Invoke((MethodInvoker)delegate
            {
                lblWeighsNrValue.Text = _InsertedGoodWeighs.ToString();
                lblWeighsMaxValue.Text = _ScaleObj.GetWeightString(_WeighsMax, 0) + _ScaleObj.GetUnitString();
                lblWeighsMinValue.Text = _ScaleObj.GetWeightString(_WeighsMin, 0) + _ScaleObj.GetUnitString();
                lblWeighsAvgValue.Text = _ScaleObj.GetWeightString(_WeighsAvg, 0) + _ScaleObj.GetUnitString();
                lblWeighsDevValue.Text = _ScaleObj.GetWeightString(_WeighsDev, 0) + _ScaleObj.GetUnitString();
            });
        }

        /// <summary>
        /// Zeroes the queue and lost counts but keeps WeighsCounter and the list, so the next
        /// SetCheckWeighs still measures growth from the last counter.
        /// </summary>
        public void ResetCheckWeighs()
        {
            if(_CheckWeighs == null)
            {
                _CheckWeighs = new Scale.CheckWeighs();
            }

            _CheckWeighs.WeighsQueue = 0;
            _CheckWeighs.WeighsLost = 0;
        }

        /// <summary>
        /// Empties the rows, panel and running totals. Min, max, average and deviation are not
        /// zeroed, because the next good weigh rebuilds them from _InsertedGoodWeighs being 0.
        /// </summary>
        public void ClearWeighs()
        {
            _InsertedWeighs = 0;
            _InsertedGoodWeighs = 0;
            _WeighsSum = 0;
            _WeighsValues.Clear();
            _Weighs.Clear();
            pnlWeighs.Controls.Clear();
            lblWeighsNrValue.Text = "-";
            lblWeighsMaxValue.Text = "-";
            lblWeighsMinValue.Text = "-";
            lblWeighsAvgValue.Text = "-";
            lblWeighsDevValue.Text = "-";
        }

        private void btnClearWeighs_Click(object sender, EventArgs e)
        {
            ClearWeighs();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Export does nothing while there are no rows. Error rows are exported too, marked in
            // their own column.
            if (_Weighs.Count > 0)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Title = _Dictionary.Text("EXPORT_WEIGHS", "Export weighs");
                sfd.Filter = "CSV file (*.csv)|*.csv";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string filename = sfd.FileName;

                    // An existing file is removed first. If it cannot be deleted, the error is
                    // shown and nothing is written.
                    if (File.Exists(filename))
                    {
                        try
                        {
                            File.Delete(filename);
                        }
                        catch (Exception Ex)
                        {
                            MessageBox.Show(Ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    
                    ExportWeighs(filename);
                }
            }
        }

        /// <summary>
        /// Writes one semicolon-separated header, then one line per row. The settings columns are
        /// read from the Scale each row kept, so they describe that row's scale settings. Any write
        /// error is shown in a message box and both streams are still closed.
        /// </summary>
        private void ExportWeighs(string filename)
        {
            Stream outFile = new FileStream(filename, System.IO.FileMode.Create);
            TextWriter writer = new StreamWriter(outFile, Encoding.UTF8);
            try
            {
                string csv_row = _Dictionary.Text("WEIGHT", "Weight");
                csv_row += ";";
                csv_row += _Dictionary.Text("DIFF", "Difference");
                csv_row += ";";
                csv_row += _Dictionary.Text("UNIT", "Unit");
                csv_row += ";";
                csv_row += _Dictionary.Text("WEIGH_IN_TOL", "Weigh in tolerance");
                csv_row += ";";
                csv_row += _Dictionary.Text("WEIGH_ERROR", "Acquisition error");
                csv_row += ";";
                csv_row += _Dictionary.Text("RATE", "Rate");
                csv_row += ";";
                csv_row += _Dictionary.Text("FILTER 1", "Filter 1");
                csv_row += ";";
                csv_row += _Dictionary.Text("FILTER 2", "Filter 2");
                csv_row += ";";
                csv_row += _Dictionary.Text("FILTER 3", "Filter 3");
                csv_row += ";";
                csv_row += _Dictionary.Text("CHECK_MODE", "Mode");
                csv_row += ";";
                csv_row += _Dictionary.Text("THRESHOLD", "Threshold");
                csv_row += ";";
                csv_row += _Dictionary.Text("SETTING_TIME", "Setting time") + " [s] / " + _Dictionary.Text("FINAL_SKIP_PERC", "Final skipped data") + " [%]";
                csv_row += ";";
                csv_row += _Dictionary.Text("MEASURING_TIME", "Measuring time") + " [s] / " + _Dictionary.Text("DATA_PERC", "Measured data") + " [%]";
                csv_row += ";";
                csv_row += _Dictionary.Text("CORRECTION", "Correction");
                csv_row += ";";
                csv_row += _Dictionary.Text("CORRECTION_FACTOR", "Correction factor");
                writer.WriteLine(csv_row);

                for (int i = 0; i < _Weighs.Count; i++)
                {
                    csv_row = _Weighs[i].WeighValue;
                    csv_row += ";";
                    csv_row += _Weighs[i].WeighDelta;
                    csv_row += ";";
                    csv_row += _Weighs[i].Weighunit;
                    csv_row += ";";
                    csv_row += _Weighs[i].WeighOk ? "OK" : "";
                    csv_row += ";";
                    csv_row += _Weighs[i].WeighError ? "ERROR" : "";
                    csv_row += ";";
                    csv_row += _Weighs[i].ScaleObj.Rate.ToString();
                    csv_row += ";";
                    int j;
                    // Writes every filter, then pads to three filter columns. With one filter j
                    // ends at 1, the while adds two separators, and the Filter 1 to 3 columns stay
                    // aligned.
                    for (j = 0; j < _Weighs[i].ScaleObj.Filter.Count; j++)
                    {
                        csv_row += _Weighs[i].ScaleObj.Filter[j].ValueStr();
                        csv_row += ";";
                    }
                    while (j++ < 3)
                    {
                        csv_row += ";";
                    }
                    // The mode name comes from CHECK_MODE_NAME indexed by the enum's integer
                    // value.
                    csv_row += TallaLin.Scale.CheckSettings.CHECK_MODE_NAME[(int)_Weighs[i].ScaleObj.CheckSettingsValue.CheckMode];
                    csv_row += ";";
                    csv_row += _Weighs[i].ScaleObj.CheckSettingsValue.GetThresholdLevelStr(_Weighs[i].ScaleObj.Decimals);
                    csv_row += ";";
                    // Setting and measuring time are written with 3 decimals for the two level
                    // modes and 2 for the two photocell modes; other modes write neither cell.
                    if((_Weighs[i].ScaleObj.CheckSettingsValue.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPreTrigger) || (_Weighs[i].ScaleObj.CheckSettingsValue.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger))
                    {
                        csv_row += _Weighs[i].ScaleObj.CheckSettingsValue.GetSettingTimeStr(3);
                        csv_row += ";";
                        csv_row += _Weighs[i].ScaleObj.CheckSettingsValue.GetMeasuringTimeStr(3);
                        csv_row += ";";
                    }
                    else if ((_Weighs[i].ScaleObj.CheckSettingsValue.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh) || (_Weighs[i].ScaleObj.CheckSettingsValue.CheckMode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow))
                    {
                        csv_row += _Weighs[i].ScaleObj.CheckSettingsValue.GetSettingTimeStr(2);
                        csv_row += ";";
                        csv_row += _Weighs[i].ScaleObj.CheckSettingsValue.GetMeasuringTimeStr(2);
                        csv_row += ";";
                    }
                    csv_row += _Weighs[i].ScaleObj.CheckSettingsValue.GetDynamicZeroStr(_Weighs[i].ScaleObj.Decimals);
                    csv_row += ";";
                    csv_row += _Weighs[i].ScaleObj.CheckSettingsValue.GetFactorStr(6);
                    writer.WriteLine(csv_row);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                if (outFile != null)
                {
                    outFile.Close();
                }
            }
        }

        /// <summary>
        /// Order matters: live reading is unchecked and reported as disabled before the host is
        /// asked to read the device buffer.
        /// </summary>
        private void btnReadBufferedWeighs_Click(object sender, EventArgs e)
        {
            if (!_IgnoreEvent)
            {
                uchkReadWeighs.Checked = false;
                OnReadWeighsEnable();
                OnReadBufferedWeighs();
            }
        }

        /// <summary>
        /// Only asks the host to clear the device buffer; rows already shown stay until
        /// ClearWeighs.
        /// </summary>
        private void btnClearBufferedWeighs_Click(object sender, EventArgs e)
        {
            if (!_IgnoreEvent)
            {
                OnClearBufferedWeighs();
            }
        }
    }
}
