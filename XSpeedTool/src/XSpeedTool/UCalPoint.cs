/*
 * A single calibration-point row: an index label, an editable weight box, labels holding the mV/V
 * and ADC readings, and Capture and Delete buttons. The buttons do no work themselves; they call
 * the CapturePoint or DeletePoint delegate with this control, so the owner decides what to do and
 * writes readings back through mVV and ADC. GetADC and GetmVV parse those label texts back into
 * numbers. ApplyStyle fetches style text, or falls back to DefaultStyle, and hands it to SetStyle
 * to set fonts and colors. LoadTexts runs on Load, so DictionaryObj should be set before the
 * control is shown, or LoadTexts called again afterwards.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using TallaLin.Dictionary;
using System.Text.RegularExpressions;

namespace XSpeedTool
{
    public partial class UCalPoint : UserControl
    {

        /// <summary>
        /// Key passed to Style.GetStyleCss to find this control's style entry.
        /// </summary>
        public static string CLASS_ITEM = "calpoint";
        /// <summary>
        /// While null, LoadTexts leaves the designer text "Capture" on the button.
        /// </summary>
        private Dictionary _Dictionary = null;


        public UCalPoint()
        {
            InitializeComponent();
        }

        public Dictionary DictionaryObj
        {
            get { return _Dictionary; }
            set { _Dictionary = value; }
        }

        public string Index
        {
            set
            {
                this.lblIndex.Text = value;
            }
            get
            {
                return this.lblIndex.Text;
            }
        }

        public string CalWeight
        {
            set
            {
                this.utxtCalWt.TextValue = value;
            }
            get
            {
                return this.utxtCalWt.TextValue;
            }
        }

        public TextBox CalWeightTextBoxObj
        {
            get
            {
                return this.utxtCalWt.TextBoxObj;
            }
        }

        public string mVV
        {
            set
            {
                this.lblCalmVV.Text = value;
            }
            get
            {
                return this.lblCalmVV.Text;
            }
        }

        public string ADC
        {
            set
            {
                this.lblCalADC.Text = value;
            }
            get
            {
                return this.lblCalADC.Text;
            }
        }

        public Button CaptureButton
        {
            get { return btnCapture; }
        }

        /// <summary>
        /// Each delegate is a single public field: assigning replaces any earlier handler, and
        /// while it is null the matching click does nothing.
        /// </summary>
        public delegate void CaptureDelegate(object sender);
        public CaptureDelegate CapturePoint = null;

        public delegate void DeletePointDelegate(object sender);
        public DeletePointDelegate DeletePoint = null;





        /// <summary>
        /// Parses the text before the first space, so "1234 ADC" gives 1234. Returns 0 if the label
        /// is empty, has no space, starts with a space, or the part before the space is not an
        /// integer ("12.5 ADC" gives 0).
        /// </summary>
        public int GetADC()
        {
            int adc = 0;
            string str_adc = this.lblCalADC.Text;
            if (str_adc.Length > 0)
            {
                int p = str_adc.IndexOf(" ");
                // p > 0 rather than p >= 0: a leading space leaves nothing to parse, so the result
                // stays 0.
                if (p > 0)
                {
                    str_adc = str_adc.Substring(0, p);
                    if (!int.TryParse(str_adc, out adc))
                    {
                        adc = 0;
                    }
                }
            }
            return adc;
        }

        /// <summary>
        /// Same parsing as GetADC, but as a double. The "en" culture makes '.' the decimal point
        /// whatever the machine's culture, so "1.23456 mV/V" gives 1.23456. NumberStyles.Number
        /// also allows group separators, so "1,234.5 mV/V" gives 1234.5.
        /// </summary>
        public double GetmVV()
        {
            double mvv = 0;
            string str_mvv = this.lblCalmVV.Text;
            if (str_mvv.Length > 0)
            {
                int p = str_mvv.IndexOf(" ");
                if (p > 0)
                {
                    str_mvv = str_mvv.Substring(0, p);
                    if (!double.TryParse(str_mvv, NumberStyles.Number, new CultureInfo("en"), out mvv))
                    {
                        mvv = 0;
                    }
                }
            }
            return mvv;
        }


        /// <summary>
        /// Passes this row rather than the button, so one handler shared by many rows can tell
        /// which row was clicked.
        /// </summary>
        private void btnCapture_Click(object sender, EventArgs e)
        {
            if (CapturePoint != null)
            {
                CapturePoint(this);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (DeletePoint != null)
            {
                DeletePoint(this);
            }
        }

        /// <summary>
        /// Hides the button; EnableRemove below keeps it visible but disabled.
        /// </summary>
        public void SetDeleteVisible(bool visible)
        {
            this.btnDelete.Visible = visible;
        }



        /// <summary>
        /// Looks up the "CAPTURE" key, passing "Capture" as the second argument. Call again after
        /// changing DictionaryObj to refresh the button text.
        /// </summary>
        public void LoadTexts()
        {
            if (_Dictionary != null)
            {
                btnCapture.Text = _Dictionary.Text("CAPTURE", "Capture");
            }
        }

        private void UCalPoint_Load(object sender, EventArgs e)
        {
            LoadTexts();

        }

        /// <summary>
        /// Builds the built-in style by string concatenation. Every entry but the last ends with a
        /// comma, so a new key appended after the last one needs a comma added to the entry before
        /// it.
        /// </summary>
        public string DefaultStyle()
        {
            string style = "";

            style += "{";

            // button
            style += "\"font_button\": \"NotoSans-Regular\",";
            style += "\"font_button_size\": 10,";
            style += "\"font_button_color\": \"#ffffff\",";

            // index
            style += "\"font_index\": \"NotoSans-Regular\",";
            style += "\"font_index_size\": 10,";

            // weight
            style += "\"font_weight\": \"NotoSans-Regular\",";
            style += "\"font_weight_size\": 9,";

            // point of mvv/ADC
            style += "\"font_mvv_adc\": \"NotoSans-Regular\",";
            style += "\"fony_mvv_adc_size\": 8";
            style += "}";

            return style;
        }

        /// <summary>
        /// Receives the parsed style; field names match the keys in the style text. Fields start as
        /// empty strings and -1 sizes, and SetStyle applies the background color only when its
        /// parsed value is 0 or more.
        /// </summary>
        public class CalPointStyle
        {
            public string font_button = "";
            public float font_button_size = -1;
            public string font_button_color = "";
            public string backcolor_button = "";
            public string font_index = "";
            public float font_index_size = -1;
            public string font_index_color = "";
            public string font_weight = "";
            public float font_weight_size = -1;
            public string font_weight_color = "";
            public string font_mvv_adc = "";
            public float font_mvv_adc_size = -1;
            public string font_mvv_adc_color = "";

            public CalPointStyle()
            {
            }
        }

        /// <summary>
        /// The style text is looked up under Application.StartupPath; style_directory is only
        /// passed through to SetStyle.
        /// </summary>
        public void ApplyStyle(string style_directory, TallaLin.Util.CustomFonts custom_fonts)
        {
            string cssstyle = Style.GetStyleCss(Application.StartupPath, CLASS_ITEM);
            if (cssstyle == "")
            {
                cssstyle = DefaultStyle();
            }

            SetStyle(cssstyle, style_directory, custom_fonts);
        }

        /// <summary>
        /// All or nothing: each step runs only while done is still true, and no control is changed
        /// unless every step succeeded. A bad value in any section therefore leaves the whole row
        /// unchanged. An empty cssstyle does nothing.
        /// </summary>
        public void SetStyle(string cssstyle = "", string style_directory = "", TallaLin.Util.CustomFonts custom_fonts = null)
        {
            if (cssstyle != "")
            {
                bool done;
                UCalPoint.CalPointStyle cal_point_style = Style.ParseStyle<UCalPoint.CalPointStyle>(cssstyle, null, out done);

                if (done)
                {
                    // button
                    System.Drawing.Font font_button = null;
                    bool apply_button_color = false;
                    System.Drawing.Color default_button_color = System.Drawing.Color.Black;
                    // The current size is cast to int, so a designer size of 9.749999 is passed as
                    // 9.
                    if (done) done = Style.GetFont(cal_point_style.font_button, cal_point_style.font_button_size, (int)btnCapture.Font.Size, cal_point_style.font_button_color, out font_button, out apply_button_color, out default_button_color, custom_fonts);

                    // -1 means no background color was given; it stays -1 unless the style sets
                    // one and it parses.
                    int backcolor_button = -1;
                    if (done && cal_point_style.backcolor_button != "")
                    {
                        if (!Style.GetInteger(cal_point_style.backcolor_button, out backcolor_button))
                        {
                            done = false;
                        }
                    }

                    // index
                    System.Drawing.Font font_index = null;
                    bool apply_index_color = false;
                    System.Drawing.Color default_index_color = System.Drawing.Color.Black;
                    if (done) done = Style.GetFont(cal_point_style.font_index, cal_point_style.font_index_size, (int)lblIndex.Font.Size, cal_point_style.font_index_color, out font_index, out apply_index_color, out default_index_color, custom_fonts);

                    // weight
                    System.Drawing.Font font_weight = null;
                    bool apply_weight_color = false;
                    System.Drawing.Color default_weight_color = System.Drawing.Color.Black;
                    // The weight font and color go to the inner TextBox, not to the UTextBox
                    // wrapper.
                    if (done) done = Style.GetFont(cal_point_style.font_weight, cal_point_style.font_weight_size, (int)utxtCalWt.TextBoxObj.Font.Size, cal_point_style.font_weight_color, out font_weight, out apply_weight_color, out default_weight_color, custom_fonts);

                    // mvv/ADC
                    System.Drawing.Font font_mvv_adc = null;
                    bool apply_mvv_adc_color = false;
                    System.Drawing.Color default_mvv_adc_color = System.Drawing.Color.Black;
                    // Only lblCalmVV's size is passed, yet the resulting font is also given to
                    // lblCalADC.
                    if (done) done = Style.GetFont(cal_point_style.font_mvv_adc, cal_point_style.font_mvv_adc_size, (int)lblCalmVV.Font.Size, cal_point_style.font_mvv_adc_color, out font_mvv_adc, out apply_mvv_adc_color, out default_mvv_adc_color, custom_fonts);

                    if (done)
                    {
                        if (font_button != null)
                        {
                            btnCapture.Font = font_button;
                        }
                        if (apply_button_color)
                        {
                            btnCapture.ForeColor = default_button_color;
                        }

                        if (backcolor_button >= 0)
                        {
                            // Color.FromArgb(int) takes alpha from the top byte, and a value such
                            // as 0x5C97C1 has alpha 0, which would make the button transparent;
                            // the outer FromArgb forces alpha to 255.
                            this.btnCapture.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(backcolor_button));
                        }

                        if (font_index != null)
                        {
                            lblIndex.Font = font_index;
                        }
                        if (apply_index_color)
                        {
                            lblIndex.ForeColor = default_index_color;
                        }

                        if (font_weight != null)
                        {
                            utxtCalWt.TextBoxObj.Font = font_weight;
                        }
                        if (apply_weight_color)
                        {
                            utxtCalWt.TextBoxObj.ForeColor = default_weight_color;
                        }

                        if (font_mvv_adc != null)
                        {
                            // The two reading labels share one Font object, so they always change
                            // together.
                            lblCalmVV.Font = font_mvv_adc;
                            lblCalADC.Font = font_mvv_adc;
                        }
                        if (apply_mvv_adc_color)
                        {
                            lblCalmVV.ForeColor = default_mvv_adc_color;
                            lblCalADC.ForeColor = default_mvv_adc_color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the Capture button; the weight box and Delete button have their own switches below.
        /// </summary>
        public void EnableCommands(bool enable)
        {
            btnCapture.Enabled = enable;
        }

        public void EnableEdit(bool enable)
        {
            // Disables the whole UTextBox wrapper, not only its inner TextBox.
            utxtCalWt.Enabled = enable;
        }

        public void EnableRemove(bool enable)
        {
            btnDelete.Enabled = enable;
        }
    }
}
