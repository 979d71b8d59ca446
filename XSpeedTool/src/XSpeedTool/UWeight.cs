/*
 * A weighing-display user control that shows the current weight, its unit, capacity, resolution,
 * tare and gross values, status flags and a temporary status message inside a panel framed by the
 * control's own back colour. The host pushes values in through string and enum properties. It
 * receives zero, tare and platform-switch clicks back as parameterless events. SetStyle can
 * restyle fonts, colours and button images from a style string. LoadTexts fills the TARE/GROSS
 * captions from DictionaryObj, once on Load and again whenever ReloadTexts is called.
 */
namespace XSpeedTool
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using TallaLin.BaseUserControls;
    using TallaLin.Dictionary;
    using TallaLin.Util;

    public class UWeight : UserControl
    {
        public const int BACK_COLOR = 0;
        /// <summary>
        /// Packed RGB integer; UWeight_Load passes it through Color.FromArgb and then forces alpha
        /// to 255, because the packed value carries no alpha byte.
        /// </summary>
        public const int BORDER_COLOR = 6068161;
        /// <summary>
        /// The under/overload label stores the current status as its own text, so WeightStatus
        /// reads it back by comparing against these two flags.
        /// </summary>
        private const string UNDERLOAD_FLAG = "UL";
        private const string OVERLOAD_FLAG = "OL";
        private string _Id;
        /// <summary>
        /// Source of the TARE/GROSS caption texts; it may stay null, in which case LoadTexts keeps
        /// the designer captions.
        /// </summary>
        private Dictionary _Dictionary;
        private static string[] ReasourceNames = new string[]
        {
            "zero",
            "tara"
        };

        private IContainer components;
        private Panel pnlWeight;
        private Label lblTareGrossSeparator;
        private Label lblGrossValue;
        private Label lblGross;
        private Label lblTareValue;
        private Label lblTare;
        private Label lblUnit;
        private Label lblE;
        private Label lblMax;
        private Label lblWeight;
        private Button btnTare;
        private Button btnZero;
        private Label lblLegal;
        private Label lblStatus;
        private Timer tmrStatus;
        private Button btnPlatform;
        private Label lblStability;
        private Label lblUnderOverLoad;

        public static string CLASS_ITEM = "weight";

        /// <summary>
        /// Raised from the button click handlers with no arguments; the null checks in
        /// OnZero/OnTare/OnScaleSwitch make a missing subscriber a no-op.
        /// </summary>
        public event ClickFunctionDelegate ZeroEvent;
        public event ClickFunctionDelegate TareEvent;
        public event ClickFunctionDelegate ScaleSwitchEvent;
        public delegate void ClickFunctionDelegate();

        public UWeight()
        {
            InitializeComponent();
        }

        public string Id
        {
            get
            {
                return _Id;
            }

            set
            {
                _Id = value;
            }
        }

        public Dictionary DictionaryObj
        {
            get
            {
                return _Dictionary;
            }

            set
            {
                _Dictionary = value;
            }
        }

        /// <summary>
        /// Builds the default style as a JSON object string by concatenation. Its keys match
        /// WeightStyle field names. It sets only font names and sizes, so passing it to SetStyle
        /// leaves colours and button images untouched.
        /// </summary>
        public string DefaultStyle()
        {
            string res = "";

            res = res + "{";
            res = res + "\"weight_font\": \"NotoSans-Regular\",";
            res = res + "\"weight_font_size\": 44,";

            res = res + "\"unit_font\": \"NotoSans-Regular\",";
            res = res + "\"unit_font_size\": 24,";

            res = res + "\"max_font\": \"NotoSans-Regular\",";
            res = res + "\"max_font_size\": 9.75,";

            res = res + "\"e_font\": \"NotoSans-Regular\",";
            res = res + "\"e_font_size\": 9.75,";

            res = res + "\"tare_gross_font\": \"NotoSans-Regular\",";
            res = res + "\"tare_gross_font_size\": 12";

            res = res + "}";

            return res;
        }

        /// <summary>
        /// Target type for Style.ParseStyle in SetStyle. An empty string or a size of -1 marks a
        /// field as not given, and SetStyle then keeps the control's current value for it.
        /// </summary>
        public class WeightStyle
        {
            public string back_color = "";
            public string border_color = "";

            public string weight_font = "";
            public float weight_font_size = -1;
            public string weight_color = "";

            public string unit_font = "";
            public float unit_font_size = -1;
            public string unit_color = "";

            public string max_font = "";
            public float max_font_size = -1;
            public string max_color = "";

            public string e_font = "";
            public float e_font_size = -1;
            public string e_color = "";

            public string tare_gross_font = "";
            public float tare_gross_font_size = -1;
            public string tare_gross_color = "";

            public string zero_button_image = "";
            public string tare_button_image = "";
        }

        /// <summary>
        /// Applies a style in two phases. First every value is parsed and validated into locals,
        /// with each step running only while ok is still true. Then, only if all of them succeeded,
        /// the results are assigned to the controls, so a bad colour, font or image leaves the
        /// control fully unchanged rather than half-styled. An empty cssstyle does nothing, and any
        /// exception in either phase is swallowed by the outer catch.
        /// </summary>
        public void SetStyle(string cssstyle = "", string style_directory = "" , CustomFonts custom_fonts = null)
        {
            if (cssstyle != "")
            {
                bool ok;
                WeightStyle st = Style.ParseStyle<WeightStyle>(cssstyle, null, out ok);
                if (ok)
                {
                    try
                    {

                        // -1 stays as the "not given" marker; only values of 0 or more are applied
                        // later.
                        int back_color = -1;
                        if (st.back_color != "")
                        {
                            if (!Style.GetInteger(st.back_color, out back_color))
                            {
                                ok = false;
                            }
                        }
                        int border_color = -1;
                        if (ok)
                        {
                            if (st.border_color != "")
                            {
                                if (!Style.GetInteger(st.border_color, out border_color))
                                {
                                    ok = false;
                                }
                            }
                        }
                        Font weight_font = null;
                        bool weight_cont = false;
                        Color weight_fpre = Color.Black;
                        if (ok)
                        {
                            // The current label font size is passed as the fallback size,
                            // truncated by the int cast; for example a 44.25-point weight font
                            // passes 44.
                            ok = Style.GetFont(st.weight_font, st.weight_font_size, (int)lblWeight.Font.Size, st.weight_color, out weight_font, out weight_cont, out weight_fpre,custom_fonts);
                        }
                        Font unit_font = null;
                        bool unit_cont = false;
                        Color unit_colore = Color.Black;
                        if (ok)
                        {
                            ok = Style.GetFont(st.unit_font, st.unit_font_size, (int)lblUnit.Font.Size, st.unit_color, out unit_font, out unit_cont, out unit_colore, custom_fonts);
                        }
                        Font max_font = null;
                        bool max_cont = false;
                        Color max_color = Color.Black;
                        if (ok)
                        {
                            ok = Style.GetFont(st.max_font, st.max_font_size, (int)lblMax.Font.Size, st.max_color, out max_font, out max_cont, out max_color, custom_fonts);
                        }
                        Font e_font = null;
                        bool e_cont = false;
                        Color e_color = Color.Black;
                        if (ok)
                        {
                            ok = Style.GetFont(st.e_font, st.e_font_size, (int)lblE.Font.Size, st.e_color, out e_font, out e_cont, out e_color, custom_fonts);
                        }
                        Font tare_gross_font = null;
                        bool tare_gross_cont = false;
                        Color tare_gross_color = Color.Black;
                        if (ok)
                        {
                            ok = Style.GetFont(st.tare_gross_font, st.tare_gross_font_size, (int)lblGross.Font.Size, st.tare_gross_color, out tare_gross_font, out tare_gross_cont, out tare_gross_color, custom_fonts);
                        }
                        // The image path is style_directory, a backslash and the file name. A file
                        // that does not exist is not an error and simply leaves the button image
                        // unchanged, while a file that exists but fails to load as a Bitmap sets
                        // ok to false and cancels the whole style.
                        Bitmap zero_img = null;
                        if(ok)
                        {
                            if((st.zero_button_image != null)&&(st.zero_button_image != ""))
                            {
                                if (File.Exists(style_directory + "\\" + st.zero_button_image))
                                {
                                    try
                                    {
                                        zero_img = new Bitmap(style_directory + "\\" + st.zero_button_image);
                                    }
                                    catch (Exception)
                                    {
                                        ok = false;
                                    }
                                }
                            }
                        }
                        Bitmap tare_img = null;
                        if (ok)
                        {
                            if ((st.tare_button_image != null) && (st.tare_button_image != ""))
                            {
                                if (File.Exists(style_directory + "\\" + st.tare_button_image))
                                {
                                    try
                                    {
                                        tare_img = new Bitmap(style_directory + "\\" + st.tare_button_image);
                                    }
                                    catch(Exception)
                                    {
                                        ok = false;
                                    }
                                 }
                            }
                        }
                        if(ok)
                        {
                            // Color.FromArgb(int) keeps the alpha byte of the packed value, which
                            // a plain RGB integer leaves at zero; wrapping it in FromArgb(255,
                            // ...) makes the colour opaque.
                            if(back_color >= 0)
                            {
                                pnlWeight.BackColor = Color.FromArgb(255, Color.FromArgb(back_color));
                            }
                            // border_color goes to the UserControl's own BackColor, and the weight
                            // panel goes to pnlWeight. The panel sits one pixel inside the
                            // control, so the control's colour shows as a frame around it.
                            if (border_color >= 0)
                            {
                                BackColor = Color.FromArgb(255, Color.FromArgb(border_color));
                            }
                            if (weight_font != null)
                            {
                                lblWeight.Font = weight_font;
                            }
                            if (weight_cont)
                            {
                                lblWeight.ForeColor = weight_fpre;
                            }
                            if (unit_font != null)
                            {
                                lblUnit.Font = unit_font;
                            }
                            if (unit_cont)
                            {
                                lblUnit.ForeColor = unit_colore;
                            }
                            if (max_font != null)
                            {
                                lblMax.Font = max_font;
                            }
                            if (max_cont)
                            {
                                lblMax.ForeColor = max_color;
                            }
                            if (e_font != null)
                            {
                                lblE.Font = e_font;
                            }
                            if (e_cont)
                            {
                                lblE.ForeColor = e_color;
                            }
                            if (tare_gross_font != null)
                            {
                                lblGross.Font = tare_gross_font;
                                lblGrossValue.Font = tare_gross_font;
                                lblTare.Font = tare_gross_font;
                                lblTareValue.Font = tare_gross_font;

                                // The status line follows the tare/gross font family at 80% of its
                                // size; for example a 12-point tare font gives a 9.6-point status
                                // font.
                                lblStatus.Font = new Font(tare_gross_font.FontFamily, tare_gross_font.Size * 0.8f);
                             }
                            if (tare_gross_cont)
                            {
                                lblGross.ForeColor = tare_gross_color;
                                lblGrossValue.ForeColor = tare_gross_color;
                                lblTare.ForeColor = tare_gross_color;
                                lblTareValue.ForeColor = tare_gross_color;

                                // The separator is a 2-pixel-high label, so its BackColor is what
                                // draws the line; it takes the tare/gross text colour.
                                lblTareGrossSeparator.BackColor = tare_gross_color;
                            }
                            if (zero_img != null)
                            {
                                btnZero.Image = zero_img;
                            }
                            if (tare_img != null)
                            {
                                btnTare.Image = tare_img;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        
        
        private void OnZero()
        {
            if(ZeroEvent!=null)
            {
                ZeroEvent();
            }
        }

        private void OnTare()
        {
            if (TareEvent != null)
            {
                TareEvent();
            }
        }

        /// <summary>
        /// Public entry for refreshing the captions after the dictionary or its language changes.
        /// </summary>
        public void ReloadTexts()
        {
            LoadTexts();
        }

        private void LoadTexts()
        {
            if(_Dictionary!=null)
            {
                // Dictionary.Text is given the key itself as the second argument, so the English
                // caption is passed alongside each key.
                this.lblTare.Text = _Dictionary.Text("TARE", "TARE");
                this.lblGross.Text = _Dictionary.Text("GROSS", "GROSS");
            }
        }


        /// <summary>
        /// Runs when the control is first loaded, after InitializeComponent. It sets the frame
        /// colour from BORDER_COLOR, which overrides the designer back colour. It also replaces the
        /// designer placeholder texts with "-" or empty values and hides the stability and load
        /// flags.
        /// </summary>
        private void UWeight_Load(object sender, EventArgs e)
        {
            BackColor = Color.FromArgb(255, Color.FromArgb(BORDER_COLOR));


            // Each button's Tag receives a ButtonState holding the image the button has at this
            // moment. If SetStyle replaces a button image after Load, the stored state is not
            // updated, because SetStyle does not touch Tag.
            TallaLin.BaseUserControls.GuiUtils.ButtonState status1 = new TallaLin.BaseUserControls.GuiUtils.ButtonState();
            status1.Img = btnZero.Image;
            btnZero.Tag = status1;

            TallaLin.BaseUserControls.GuiUtils.ButtonState status2 = new TallaLin.BaseUserControls.GuiUtils.ButtonState();
            status2.Img = btnTare.Image;
            btnTare.Tag = status2;
           
            TallaLin.BaseUserControls.GuiUtils.ButtonState status3 = new TallaLin.BaseUserControls.GuiUtils.ButtonState();
            status3.Img = btnPlatform.Image;
            btnPlatform.Tag = status3;

            lblWeight.Text = "-";
            lblUnit.Text = "";
            lblMax.Text = "Max";
            lblE.Text = "e";
            
            lblGrossValue.Text = "-";
            lblTareValue.Text = "-";

            lblStatus.Text = "";

            lblStability.Visible = false;
            lblUnderOverLoad.Visible = false;

            LoadTexts();
        }

        /// <summary>
        /// The mouse handlers for all three buttons forward the sender, cast to Button, to the
        /// shared GuiUtils routines; only the Click handlers differ.
        /// </summary>
        private void btnZero_MouseDown(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ButtonMouseDown((Button)sender, e);
        }

        private void btnZero_MouseUp(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ButtonMouseUp((Button)sender, e);
        }


        private void btnZero_MouseMove(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ManageMouseMove((Button)sender, e);
        }

        private void btnZero_MouseLeave(object sender, EventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ManageMouseLeave((Button)sender, e);
        }

        private void btnZero_Click(object sender, EventArgs e)
        {
            OnZero();
        }

        private void btnTare_MouseDown(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ButtonMouseDown((Button)sender, e);
        }

        private void btnTare_MouseLeave(object sender, EventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ManageMouseLeave((Button)sender, e);
        }

        private void btnTare_MouseMove(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ManageMouseMove((Button)sender, e);
        }

        private void btnTare_MouseUp(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ButtonMouseUp((Button)sender, e);
        }

        private void btnTare_Click(object sender, EventArgs e)
        {
            OnTare();
        }

        /// <summary>
        /// These string properties read and write label text directly, so the host supplies fully
        /// formatted text, including any "Max" or "e" prefix and unit, and the control does no
        /// number formatting.
        /// </summary>
        public string MaxValue
        {
            get
            {
                return lblMax.Text;
            }
            set
            {
                lblMax.Text = value;
            }
        }

        public string Resolution
        {
            get
            {
                return lblE.Text;
            }
            set
            {
                lblE.Text = value;
            }
        }

        public string Weight
        {
            get
            {
                return lblWeight.Text;
            }
            set
            {
                lblWeight.Text = value;
            }
        }

        public string Gross
        {
            get
            {
                return lblGrossValue.Text;
            }
            set
            {
                lblGrossValue.Text = value;
            }
        }

        public string Tare
        {
            get
            {
                return lblTareValue.Text;
            }
            set
            {
                lblTareValue.Text = value;
            }
        }

        public string Unit
        {
            get
            {
                return lblUnit.Text;
            }
            set
            {
                lblUnit.Text = value;
            }
        }

        /// <summary>
        /// The inversion is deliberate: the "~" label is shown only while the weight is unstable,
        /// so stable means the label is hidden.
        /// </summary>
        public bool StableWeight
        {
            get
            {
                return (!lblStability.Visible);
            }
            set
            {
                lblStability.Visible = (!value);
            }
        }

        /// <summary>
        /// No separate field holds the status; the label's visibility and text are the state.
        /// </summary>
        public eStatus WeightStatus
        {
            get
            {
                // A hidden label reads as Ok whatever text it holds. A visible label whose text
                // matches neither flag also reads as Ok.
                if(lblUnderOverLoad.Visible == true && lblUnderOverLoad.Text == UNDERLOAD_FLAG)
                {
                    return eStatus.UnderLoad;
                }
                if (lblUnderOverLoad.Visible == true && lblUnderOverLoad.Text == OVERLOAD_FLAG)
                {
                    return eStatus.OverLoad;
                }
                return eStatus.Ok;
            }
            set
            {
                switch(value)
                {
                    case eStatus.UnderLoad:
                        lblUnderOverLoad.Visible = true;
                        lblUnderOverLoad.Text = UNDERLOAD_FLAG;
                        break;
                    case eStatus.OverLoad:
                        lblUnderOverLoad.Visible = true;
                        lblUnderOverLoad.Text = OVERLOAD_FLAG;
                        break;
                    // Ok and any other value only hide the label and leave its old text in place;
                    // this is harmless because the getter checks Visible first.
                    default:
                        lblUnderOverLoad.Visible = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Only zero and tare are switched; the platform button stays clickable.
        /// </summary>
        public void EnableCommands(bool enable)
        {
            btnZero.Enabled = enable;
            btnTare.Enabled = enable;
        }

        public void SetLegal(bool value)
        {
            lblLegal.Visible = value;
        }

        /// <summary>
        /// The number is written even when visible is false, so the button shows the latest value
        /// once it is made visible again.
        /// </summary>
        public void ShowPlatform(bool visible, int value)
        {
            btnPlatform.Visible = visible;
            btnPlatform.Text = value.ToString();
        }

        /// <summary>
        /// The text is assigned before the empty check, so an empty message both clears and hides
        /// the label and keeps the previous colours.
        /// </summary>
        public void SetStatusMessage(string msg, Color back_color, Color fore_color)
        {
            lblStatus.Text = msg;
            if (msg == "")
            {
                lblStatus.Visible = false;
                return;
            }
            lblStatus.Visible = true;
            lblStatus.BackColor = back_color;
            lblStatus.ForeColor = fore_color;
        }

        /// <summary>
        /// Starts the one-shot hide timer, whose 3000 ms interval is set in InitializeComponent. A
        /// message set later is still cleared by a tick that is already pending.
        /// </summary>
        public void AutoHideStatus()
        {
            tmrStatus.Enabled = true;
        }

        /// <summary>
        /// Stops the timer first so it fires only once per AutoHideStatus call. The empty message
        /// hides the label, and the colours passed are ignored on that path.
        /// </summary>
        private void tmrStatus_Tick(object sender, EventArgs e)
        {
            tmrStatus.Enabled = false;
            SetStatusMessage("", Color.Black, Color.Black);
        }
        private enum eClicked
        {
            Zero,
            Tare
        };
        public enum eStatus
        {
            Ok,
            UnderLoad,
            OverLoad
        };
        
        private void btnPlatform_Click(object sender, EventArgs e)
        {
            OnScaleSwitch();
        }

        private void OnScaleSwitch()
        {
            if (ScaleSwitchEvent != null)
            {
                ScaleSwitchEvent();
            }
        }

        private void btnPlatform_MouseDown(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ButtonMouseDown((Button)sender, e);

        }

        private void btnPlatform_MouseLeave(object sender, EventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ManageMouseLeave((Button)sender, e);

        }

        private void btnPlatform_MouseMove(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ManageMouseMove((Button)sender, e);

        }

        private void btnPlatform_MouseUp(object sender, MouseEventArgs e)
        {
            TallaLin.BaseUserControls.GuiUtils.ButtonMouseUp((Button)sender, e);

        }

        /// <summary>
        /// components owns tmrStatus because the timer was created with it as container, so
        /// disposing components also stops and releases the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. Every display element is a child of pnlWeight, which is placed
        /// at (1,1) and is 2 pixels smaller in each direction than the 850x105 control, leaving the
        /// one-pixel frame. The stability, legal, platform and under/overload elements start
        /// hidden. The placeholder texts set here are replaced in UWeight_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlWeight = new System.Windows.Forms.Panel();
            this.lblStability = new System.Windows.Forms.Label();
            this.btnPlatform = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblLegal = new System.Windows.Forms.Label();
            this.btnTare = new System.Windows.Forms.Button();
            this.btnZero = new System.Windows.Forms.Button();
            this.lblTareGrossSeparator = new System.Windows.Forms.Label();
            this.lblGrossValue = new System.Windows.Forms.Label();
            this.lblGross = new System.Windows.Forms.Label();
            this.lblTareValue = new System.Windows.Forms.Label();
            this.lblTare = new System.Windows.Forms.Label();
            this.lblUnit = new System.Windows.Forms.Label();
            this.lblE = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.lblWeight = new System.Windows.Forms.Label();
            this.tmrStatus = new System.Windows.Forms.Timer(this.components);
            this.lblUnderOverLoad = new System.Windows.Forms.Label();
            this.pnlWeight.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWeight
            // 
            this.pnlWeight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlWeight.BackColor = System.Drawing.Color.Black;
            this.pnlWeight.Controls.Add(this.lblUnderOverLoad);
            this.pnlWeight.Controls.Add(this.lblStability);
            this.pnlWeight.Controls.Add(this.btnPlatform);
            this.pnlWeight.Controls.Add(this.lblStatus);
            this.pnlWeight.Controls.Add(this.lblLegal);
            this.pnlWeight.Controls.Add(this.btnTare);
            this.pnlWeight.Controls.Add(this.btnZero);
            this.pnlWeight.Controls.Add(this.lblTareGrossSeparator);
            this.pnlWeight.Controls.Add(this.lblGrossValue);
            this.pnlWeight.Controls.Add(this.lblGross);
            this.pnlWeight.Controls.Add(this.lblTareValue);
            this.pnlWeight.Controls.Add(this.lblTare);
            this.pnlWeight.Controls.Add(this.lblUnit);
            this.pnlWeight.Controls.Add(this.lblE);
            this.pnlWeight.Controls.Add(this.lblMax);
            this.pnlWeight.Controls.Add(this.lblWeight);
            this.pnlWeight.Location = new System.Drawing.Point(1, 1);
            this.pnlWeight.Name = "pnlWeight";
            this.pnlWeight.Size = new System.Drawing.Size(848, 103);
            this.pnlWeight.TabIndex = 0;
            // 
            // lblStability
            // 
            this.lblStability.BackColor = System.Drawing.Color.Transparent;
            this.lblStability.Font = new System.Drawing.Font("Microsoft Sans Serif", 27.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStability.ForeColor = System.Drawing.Color.White;
            this.lblStability.Location = new System.Drawing.Point(64, 13);
            this.lblStability.Name = "lblStability";
            this.lblStability.Size = new System.Drawing.Size(42, 23);
            this.lblStability.TabIndex = 27;
            this.lblStability.Text = "~";
            this.lblStability.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblStability.Visible = false;
            // 
            // btnPlatform
            // 
            this.btnPlatform.BackColor = System.Drawing.Color.White;
            this.btnPlatform.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPlatform.FlatAppearance.BorderSize = 0;
            this.btnPlatform.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlatform.Image = global::XSpeedTool.Properties.Resources.white23;
            this.btnPlatform.Location = new System.Drawing.Point(5, 76);
            this.btnPlatform.Name = "btnPlatform";
            this.btnPlatform.Size = new System.Drawing.Size(23, 23);
            this.btnPlatform.TabIndex = 26;
            this.btnPlatform.Text = "1";
            this.btnPlatform.UseVisualStyleBackColor = false;
            this.btnPlatform.Visible = false;
            this.btnPlatform.Click += new System.EventHandler(this.btnPlatform_Click);
            this.btnPlatform.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPlatform_MouseDown);
            this.btnPlatform.MouseLeave += new System.EventHandler(this.btnPlatform_MouseLeave);
            this.btnPlatform.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnPlatform_MouseMove);
            this.btnPlatform.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnPlatform_MouseUp);
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Location = new System.Drawing.Point(585, 79);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(231, 23);
            this.lblStatus.TabIndex = 25;
            this.lblStatus.Text = "-";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblLegal
            // 
            this.lblLegal.BackColor = System.Drawing.Color.Lime;
            this.lblLegal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLegal.ForeColor = System.Drawing.Color.Black;
            this.lblLegal.Location = new System.Drawing.Point(34, 76);
            this.lblLegal.Name = "lblLegal";
            this.lblLegal.Size = new System.Drawing.Size(23, 23);
            this.lblLegal.TabIndex = 24;
            this.lblLegal.Text = "M";
            this.lblLegal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblLegal.Visible = false;
            // 
            // btnTare
            // 
            this.btnTare.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnTare.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTare.FlatAppearance.BorderSize = 0;
            this.btnTare.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTare.Image = global::XSpeedTool.Properties.Resources.tara;
            this.btnTare.Location = new System.Drawing.Point(24, 47);
            this.btnTare.Name = "btnTare";
            this.btnTare.Size = new System.Drawing.Size(34, 22);
            this.btnTare.TabIndex = 23;
            this.btnTare.UseVisualStyleBackColor = false;
            this.btnTare.Click += new System.EventHandler(this.btnTare_Click);
            this.btnTare.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnTare_MouseDown);
            this.btnTare.MouseLeave += new System.EventHandler(this.btnTare_MouseLeave);
            this.btnTare.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnTare_MouseMove);
            this.btnTare.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnTare_MouseUp);
            // 
            // btnZero
            // 
            this.btnZero.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnZero.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnZero.FlatAppearance.BorderSize = 0;
            this.btnZero.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZero.Image = global::XSpeedTool.Properties.Resources.zero;
            this.btnZero.Location = new System.Drawing.Point(24, 12);
            this.btnZero.Name = "btnZero";
            this.btnZero.Size = new System.Drawing.Size(34, 22);
            this.btnZero.TabIndex = 22;
            this.btnZero.UseVisualStyleBackColor = false;
            this.btnZero.Click += new System.EventHandler(this.btnZero_Click);
            this.btnZero.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnZero_MouseDown);
            this.btnZero.MouseLeave += new System.EventHandler(this.btnZero_MouseLeave);
            this.btnZero.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnZero_MouseMove);
            this.btnZero.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnZero_MouseUp);
            // 
            // lblTareGrossSeparator
            // 
            this.lblTareGrossSeparator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblTareGrossSeparator.Location = new System.Drawing.Point(582, 47);
            this.lblTareGrossSeparator.Name = "lblTareGrossSeparator";
            this.lblTareGrossSeparator.Size = new System.Drawing.Size(233, 2);
            this.lblTareGrossSeparator.TabIndex = 21;
            // 
            // lblGrossValue
            // 
            this.lblGrossValue.BackColor = System.Drawing.Color.Transparent;
            this.lblGrossValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGrossValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblGrossValue.Location = new System.Drawing.Point(686, 58);
            this.lblGrossValue.Name = "lblGrossValue";
            this.lblGrossValue.Size = new System.Drawing.Size(129, 23);
            this.lblGrossValue.TabIndex = 20;
            this.lblGrossValue.Text = "10.000 kg";
            this.lblGrossValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblGross
            // 
            this.lblGross.BackColor = System.Drawing.Color.Transparent;
            this.lblGross.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGross.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblGross.Location = new System.Drawing.Point(581, 58);
            this.lblGross.Name = "lblGross";
            this.lblGross.Size = new System.Drawing.Size(99, 23);
            this.lblGross.TabIndex = 19;
            this.lblGross.Text = "GROSS";
            this.lblGross.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTareValue
            // 
            this.lblTareValue.BackColor = System.Drawing.Color.Transparent;
            this.lblTareValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTareValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblTareValue.Location = new System.Drawing.Point(686, 12);
            this.lblTareValue.Name = "lblTareValue";
            this.lblTareValue.Size = new System.Drawing.Size(129, 23);
            this.lblTareValue.TabIndex = 18;
            this.lblTareValue.Text = "0.000 kg";
            this.lblTareValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTare
            // 
            this.lblTare.BackColor = System.Drawing.Color.Transparent;
            this.lblTare.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTare.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblTare.Location = new System.Drawing.Point(581, 12);
            this.lblTare.Name = "lblTare";
            this.lblTare.Size = new System.Drawing.Size(99, 23);
            this.lblTare.TabIndex = 17;
            this.lblTare.Text = "TARE";
            this.lblTare.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUnit
            // 
            this.lblUnit.BackColor = System.Drawing.Color.Transparent;
            this.lblUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnit.ForeColor = System.Drawing.Color.White;
            this.lblUnit.Location = new System.Drawing.Point(473, 10);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(100, 74);
            this.lblUnit.TabIndex = 14;
            this.lblUnit.Text = "kg";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblE
            // 
            this.lblE.BackColor = System.Drawing.Color.Transparent;
            this.lblE.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblE.ForeColor = System.Drawing.Color.White;
            this.lblE.Location = new System.Drawing.Point(231, 79);
            this.lblE.Name = "lblE";
            this.lblE.Size = new System.Drawing.Size(119, 23);
            this.lblE.TabIndex = 13;
            this.lblE.Text = "e  0.001 kg";
            this.lblE.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMax
            // 
            this.lblMax.BackColor = System.Drawing.Color.Transparent;
            this.lblMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMax.ForeColor = System.Drawing.Color.White;
            this.lblMax.Location = new System.Drawing.Point(81, 79);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(119, 23);
            this.lblMax.TabIndex = 12;
            this.lblMax.Text = "Max  10.000 kg";
            this.lblMax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblWeight
            // 
            this.lblWeight.BackColor = System.Drawing.Color.Transparent;
            this.lblWeight.Font = new System.Drawing.Font("Microsoft Sans Serif", 44.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeight.ForeColor = System.Drawing.Color.White;
            this.lblWeight.Location = new System.Drawing.Point(115, 0);
            this.lblWeight.Name = "lblWeight";
            this.lblWeight.Size = new System.Drawing.Size(352, 74);
            this.lblWeight.TabIndex = 11;
            this.lblWeight.Text = "000.000";
            this.lblWeight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tmrStatus
            // 
            this.tmrStatus.Interval = 3000;
            this.tmrStatus.Tick += new System.EventHandler(this.tmrStatus_Tick);
            // 
            // lblUnderOverLoad
            // 
            this.lblUnderOverLoad.BackColor = System.Drawing.Color.Transparent;
            this.lblUnderOverLoad.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnderOverLoad.ForeColor = System.Drawing.Color.Red;
            this.lblUnderOverLoad.Location = new System.Drawing.Point(404, 79);
            this.lblUnderOverLoad.Name = "lblUnderOverLoad";
            this.lblUnderOverLoad.Size = new System.Drawing.Size(63, 23);
            this.lblUnderOverLoad.TabIndex = 28;
            this.lblUnderOverLoad.Text = "OL UL";
            this.lblUnderOverLoad.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnderOverLoad.Visible = false;
            // 
            // UWeight
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.Controls.Add(this.pnlWeight);
            this.DoubleBuffered = true;
            this.Name = "UWeight";
            this.Size = new System.Drawing.Size(850, 105);
            this.Load += new System.EventHandler(this.UWeight_Load);
            this.pnlWeight.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
