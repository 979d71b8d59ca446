/*
 * A WinForms user control edits one scale's configuration and drives its calibration, but it
 * performs no device work itself: every action is raised as an event for the host to carry out.
 * SetScaleParams clones an incoming Scale, fills the form fields from it and builds the
 * calibration rows. CheckConfig validates the fields and writes them back into that clone before
 * Send, Store or Start calibration raise their events. The host reports results back through
 * SetPointAdc, ConfigurationSaved, SetScaleStatus and SetSaveButton. The status, together with the
 * scale's legality, decides which controls are enabled. Calibration rows are UCalPoint controls
 * kept in _UCalPoints, with _NumCalPoints holding their count.
 */
namespace XSpeedTool
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using TallaLin;
    using TallaLin.BaseUserControls;
    using static TallaLin.Hardware.Boards;
    using TallaLin.Util;

    /// <summary>
    /// Derives from UTool and overrides its text, style, command-enable and preload hooks.
    /// Everything else it exposes is the set of events below and the public setters the host calls
    /// back with results.
    /// </summary>
    public class UScale : UTool
    {
        /// <summary>
        /// Vertical gap in pixels between stacked calibration rows, and between the last row and
        /// the add-point row. With the designer sizes, the first row at Y 40 and 38 pixels high
        /// puts the add row at 40 + 38 + 5 = 83, which is where the designer places it.
        /// </summary>
        private const int CALPOINTS_GAP = 5;
        /// <summary>
        /// Class key for this tool, in the same form as UCalPoint.CLASS_ITEM, which UScale_Load
        /// passes to Style.GetStyleCss to find a style sheet.
        /// </summary>
        public static String CLASS_ITEM = "tool_scale";
        /// <summary>
        /// Becomes true only at the very end of UScale_Load. SetScaleParams reads it to decide
        /// whether the calibration rows can be rebuilt right away.
        /// </summary>
        private Boolean _Loaded;
        /// <summary>
        /// Rows in display order. Index 0 is always the designer's uCalPoint1, which is never
        /// removed, and list index i shows calibration point i + 1.
        /// </summary>
        private List<UCalPoint> _UCalPoints = new List<UCalPoint>();
        /// <summary>
        /// Upper limit on the number of rows, the first row included. AddCalPoint stops adding at
        /// this count, and the add row is hidden once it is reached.
        /// </summary>
        private Int32 _MaxCalPoints = 8;
        /// <summary>
        /// Number of rows currently shown. It starts at 1 for uCalPoint1, and AddCalPoint and
        /// RemoveCalPoint keep it equal to _UCalPoints.Count.
        /// </summary>
        private Int32 _NumCalPoints = 1;
        /// <summary>
        /// Location of the first row, captured in UScale_Load. RemoveCalPoint re-lays out all
        /// remaining rows from it.
        /// </summary>
        private Point _FirstCalPoint;
        /// <summary>
        /// Private clone of the scale being edited. It stays null until SetScaleParams assigns it
        /// or a successful CheckConfig creates one. SetPointAdc, btnSetThCalib_Click, SetDeadLoad,
        /// OnSetOperativemode and SetAdvancedPaarameters read it directly, so they expect a scale
        /// to have been set first.
        /// </summary>
        private Scale _Scale;
        /// <summary>
        /// True from the moment OnStore starts a store until ConfigurationSaved(true) or the error
        /// timer clears it. While it is set, EnableCommands leaves the Store button's colours
        /// alone.
        /// </summary>
        private Boolean _Saving;
        /// <summary>
        /// Normal colours of the Store button, restored after a store succeeds and when the error
        /// timer fires.
        /// </summary>
        private static Color NORMAL_BACK_COLOR = Color.Black;
        private static Color NORMAL_FORE_COLOR = Color.White;
        /// <summary>
        /// Colours shown on the Store button while a store is pending.
        /// </summary>
        private static Color START_STORE_BACK_COLOR = Color.Yellow;
        private static Color START_STORE_FORE_COLOR = Color.Black;
        /// <summary>
        /// Colours shown on the Store button for the 1500 ms after a failed store.
        /// </summary>
        private static Color STORE_ERROR_BACK_COLOR = Color.Red;
        private static Color STORE_ERROR_FORE_COLOR = Color.White;

        /// <summary>
        /// Selects what the shared Store button does. SetSaveButton sets it, and btnStore_Click
        /// branches on it.
        /// </summary>
        public enum eSaveStartCalib
        {
            Save,
            StartCalib
        }

        /// <summary>
        /// Host-driven state set through SetScaleStatus. Idle allows editing. WaitingCalibration
        /// allows zero, dead load and theoretical capture. Calibrating enables the capture of one
        /// row. Capturing disables the end and cancel buttons.
        /// </summary>
        public enum eScaleStatus
        {
            Idle,
            WaitingCalibration,
            Capturing,
            Calibrating
        }
        private eSaveStartCalib _SaveStartCalibStatus;
        private eScaleStatus _ScaleStatus;
        /// <summary>
        /// The row number given with the status in SetScaleStatus. It is read only while the status
        /// is Calibrating.
        /// </summary>
        private int _CalibratingPoint;

        /// <summary>
        /// Each delegate below types one event. The control raises these events and leaves the
        /// matching device action to the host.
        /// </summary>
        public delegate void AdvancedSettingsDelegate(object sender, Scale scale);

        public delegate void EndCalibrationDelegate(object sender);

        public delegate void CancelCalibrationDelegate(object sender);

        public delegate void ReceiveScaleConfigurationDelegate(object sender);

        public delegate void SendScaleConfigurationDelegate(object sender, Scale scale);

        public delegate void SendSingleScaleConfigurationDelegate(object sender, Scale scale);

        public delegate void StartScaleCalibrationDelegate(object sender, Scale scale);

        /// <summary>
        /// junction_box is the opposite of the independent-mode radio's tag, channels is the
        /// channel combo index plus one, and digital_cells_type is the 1-based cell type selection,
        /// or 0 for analog scales.
        /// </summary>
        public delegate void SetOperativeModeDelegate(object sender, Boolean junction_box, Int32 channels, Int32 digital_cells_type);

        public delegate void SaveScaleConfigurationDelegate(object sender, eSaveStartCalib status);

        /// <summary>
        /// point_index is -1 for the dead load, 0 for the zero point and 1..n for the rows. The
        /// host answers with SetPointAdc, using the same numbering.
        /// </summary>
        public delegate void CapturePointDelegate(object sender, Int32 point_index);

        /// <summary>
        /// All three values are integers already scaled by btnSetThCalib_Click: capacity by
        /// 10^decimals, sensitivity by 10^5 and dead load by 10^(decimals + 1).
        /// </summary>
        public delegate void TheoreticalCalibrationDelegate(object sender, Int32 capacity, Int32 cell_sens, Int32 dead_load);

        /// <summary>
        /// The scale number passed here is 0-based.
        /// </summary>
        public delegate void ScaleSelectionDelegate(object sender, Int32 scale);

        public delegate void SendScaleSetupDelegate(object sender, Scale scale);

        public delegate void ReceiveScaleSetupDelegate(object sender);

        /// <summary>
        /// Every event in this group is raised through a matching On method that checks for a
        /// subscriber first, so raising one with no handler attached does nothing.
        /// </summary>
        public event ReceiveScaleConfigurationDelegate ReceiveScaleConfiguration;

        /// <summary>
        /// Receives the _Scale clone itself, after CheckConfig has written the form into it.
        /// </summary>
        public event SendScaleConfigurationDelegate SendScaleConfiguration;

        /// <summary>
        /// Raised instead of SendScaleConfiguration when there is more than one platform and the
        /// send-current-scale checkbox is ticked.
        /// </summary>
        public event SendSingleScaleConfigurationDelegate SendSingleScaleConfiguration;

        /// <summary>
        /// Raised from the Store button in StartCalib mode, after CheckConfig(true) has passed.
        /// </summary>
        public event StartScaleCalibrationDelegate StartScaleCalibration;

        public event SetOperativeModeDelegate SetOperativeMode;

        /// <summary>
        /// Carries the current save or start-calibration mode. The host reports the outcome through
        /// ConfigurationSaved.
        /// </summary>
        public event SaveScaleConfigurationDelegate SaveScaleConfiguration;

        /// <summary>
        /// The host is expected to report the captured value back through SetPointAdc, with the
        /// same point index.
        /// </summary>
        public event CapturePointDelegate CapturePoint;

        public event TheoreticalCalibrationDelegate TheoreticalCalibration;

        public event ScaleSelectionDelegate ScaleSelection;

        public event EndCalibrationDelegate EndCalibration;

        public event CancelCalibrationDelegate CancelCalibration;

        /// <summary>
        /// Hands the _Scale clone to the host. SetAdvancedPaarameters is the way back for the
        /// edited values.
        /// </summary>
        public event AdvancedSettingsDelegate AdvancedSettings;

        /// <summary>
        /// Raised by the backup button, with no scale attached.
        /// </summary>
        public event ReceiveScaleSetupDelegate ReceiveScaleSetup;

        /// <summary>
        /// Raised by the restore button, carrying the current _Scale.
        /// </summary>
        public event SendScaleSetupDelegate SendScaleSetup;

        /// <summary>
        /// Target type for Style.ParseStyle in SetStyle. Its field names match the keys written by
        /// DefaultStyle. SetStyle treats an empty image or back-colour string as not given. Fonts,
        /// sizes and colours go to Style.GetFont unchanged, together with the current control's
        /// font size truncated to an integer.
        /// </summary>
        public class ScaleStyle
        {
            /// <summary>
            /// Font, size and colour of the title label. tool_image replaces the small picture next
            /// to the title.
            /// </summary>
            public String tool_font = "";
            public Int32 tool_font_size = -1;
            public String tool_font_color = "";
            public String tool_image = "";

            /// <summary>
            /// Plain labels and the text parts of the input fields in the settings and theoretical
            /// sections.
            /// </summary>
            public String texts_font = "";
            public Single texts_font_size = -1;
            public String texts_font_color = "";

            /// <summary>
            /// Section title labels. The back colour is parsed as an integer and applied opaque.
            /// </summary>
            public String titles_font = "";
            /// <summary>
            /// This field name matches the "titles_fon_size" key written in DefaultStyle, so the
            /// two must change together.
            /// </summary>
            public Single titles_fon_size = -1;
            public String titles_font_color = "";
            public String titles_backcolor = "";

            /// <summary>
            /// Zero capture, dead load capture and theoretical set buttons.
            /// </summary>
            public String capture_buttons_font = "";
            public Single capture_buttons_font_size = -1;
            public String capture_buttons_color = "";
            public String capture_buttons_backcolor = "";

            /// <summary>
            /// Image file for the add-point button, relative to the style directory.
            /// </summary>
            public String add_image = "";

            /// <summary>
            /// Zero row index and weight labels and the add-point label.
            /// </summary>
            public String calw_font = "";
            public Single calw_size = -1;
            public String calw_color = "";

            /// <summary>
            /// Send, receive, backup, restore and advanced settings buttons.
            /// </summary>
            public String manage_buttons_font = "";
            public Single manage_buttons_font_size = -1;
            public String manage_buttons_color = "";
            public String manage_buttons_backcolor = "";

            /// <summary>
            /// Store, set mode, end calibration and cancel calibration buttons.
            /// </summary>
            public String calib_buttons_font = "";
            public Single calib_buttons_font_size = -1;
            public String calib_buttons_color = "";
            public String calib_buttons_backcolor = "";
        }

        /// <summary>
        /// Builds only the designer controls. Lists, tags, the first row and the handlers for the
        /// mode controls are set up later in UScale_Load.
        /// </summary>
        public UScale()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once on the Load event, wired in InitializeComponent. It fills the combos, prepares
        /// the first calibration row, places the backup and restore buttons and loads texts. If a
        /// scale is already set, it also loads that scale's points.
        /// </summary>
        private void UScale_Load(object sender, EventArgs e)
        {
            // The add button's current image is wrapped in a GuiUtils.ButtonState and kept in its
            // Tag. The button's mouse handlers pass the button to GuiUtils.
            GuiUtils.ButtonState state = new GuiUtils.ButtonState();
            state.Img = this.btnNewCalPoint.Image;
            this.btnNewCalPoint.Tag = state;

            // With no scale assigned yet, the mode tags default to independent channels, which
            // CheckConfig and OnSetOperativeMode read.
            if (this._Scale == null)
            {
                picRadJBoxMode.Tag = false;
                picRadIndChsMode.Tag = true;
            }
            // events
            picRadJBoxMode.Click += picRadJBoxMode_Click;
            // The six mode controls are hooked up here rather than in the designer. The junction
            // box handlers check their control's Enabled before calling SetJBox(true), while the
            // independent handlers call SetJBox(false) directly.
            lblJBoxMode.Click += lblJBoxMode_Click;
            picJBoxMode.Click += picJBoxMode_Click;
            picRadIndChsMode.Click += picRadIndChsMode_Click;
            lblIndChsMode.Click += lblIndChsMode_Click;
            picIndChsmode.Click += picIndChsmode_Click;

            // CheckConfig casts the selected index to Scale.eUnit, so this list must stay in the
            // enum's order.
            for (int i = 0; i < TallaLin.Scale.ALLOWED_UNITS.Length; i++) ucbUnit.Items.Add(TallaLin.Scale.ALLOWED_UNITS[i]);
            ucbUnit.UpdateList();
            if (ucbUnit.SelectedIndex < 0) ucbUnit.SelectedIndex = 0;

            // Standard resolution list for now. LoadResolutions replaces it with the
            // board-specific list once a scale is known.
            for (int i = 0; i < TallaLin.Scale.ALLOWED_RESOLUTIONS.Length; i++) ucbResolution.Items.Add(TallaLin.Scale.ALLOWED_RESOLUTIONS[i]);
            ucbResolution.UpdateList();
            if (ucbResolution.SelectedIndex < 0) ucbResolution.SelectedIndex = 0;

            // Entries 1 to 4, so the selected index plus one is the count. SetScaleParams rebuilds
            // the list when the scale reports a different number of available channels.
            for (int i = 1; i <= 4; i++) ucbChannels.Items.Add(i.ToString());
            ucbChannels.UpdateList();
            if (ucbChannels.SelectedIndex < 0) ucbChannels.SelectedIndex = 0;

            // The first row gets the dictionary and its texts, has its capture command disabled,
            // and takes the style sheet registered for UCalPoint.
            uCalPoint1.DictionaryObj = this._Dictionary;
            uCalPoint1.LoadTexts();
            uCalPoint1.EnableCommands(false);
            // An empty result skips styling, and the row keeps its designer look.
            String css = Style.GetStyleCss(Application.StartupPath, UCalPoint.CLASS_ITEM);
            if (css != "")
            {
                uCalPoint1.SetStyle(css, Style.GetStyleDirectory(Application.StartupPath));
            }
            // The row's index text is parsed back by CapturePoint_Click and RemoveCalPoint, so it
            // must stay a plain number.
            uCalPoint1.Index = "1";
            // A lone row cannot be removed, since RemoveCalPoint needs at least two, so its delete
            // control starts hidden.
            uCalPoint1.SetDeleteVisible(false);
            // These placeholders replace the sample values the designer shows in the row.
            uCalPoint1.mVV = "0.00000 mV/V";
            uCalPoint1.ADC = "0 ADC";

            // The designer row becomes list entry 0 and is never removed afterwards.
            this._UCalPoints.Add(this.uCalPoint1);

            this._FirstCalPoint = new Point(this.uCalPoint1.Location.X, this.uCalPoint1.Location.Y);
            // Every row, including those AddCalPoint creates, shares these two handlers, which
            // identify the row from the sender.
            uCalPoint1.CapturePoint += CapturePoint_Click;
            uCalPoint1.DeletePoint += DeletePoint_Click;

            // Points are loaded here only if a scale arrived before Load. Otherwise SetScaleParams
            // loads them once _Loaded is true.
            if (_Scale != null) LoadCalibPoints(_Scale.IsLegal());

            btnBackupConfig.Visible = true;
            // Backup and restore are placed where the calibration buttons would be.
            // SetCancelCalibrationVisibility switches between the two sets.
            btnBackupConfig.Location = this.btnEndCalib.Location;
            btnRestoreConfig.Visible = true;
            btnRestoreConfig.Location = this.btnCancelCalib.Location;

            this.LoadTexts();
            this.AdjustFontSize(typeof(Button));

            // _Loaded is set only after the first row and its position are recorded. From then on
            // SetScaleParams rebuilds the rows itself.
            this.DoubleBuffered = true;
            _Loaded = true;
        }

        /// <summary>
        /// Called from SetScaleParams, which selects the resolution by text right afterwards. That
        /// text must therefore be present in whichever list is loaded here.
        /// </summary>
        private void LoadResolutions()
        {
            this.ucbResolution.Items.Clear();
            // Boards of the 3590X family use their own resolution list. For any other board, or
            // with no scale, the standard list is used.
            if (_Scale != null && (this._Scale.HwInfoData.ScaleBoard.BoardId == eHwId.HW_3590X || this._Scale.HwInfoData.ScaleBoard.BoardId == eHwId.HW_3590X_4ADC))
            {
                for (int i = 0; i < TallaLin.Scale.ALLOWED_RESOLUTIONS_3590X.Length; i++) this.ucbResolution.Items.Add(TallaLin.Scale.ALLOWED_RESOLUTIONS_3590X[i]);
            }
            else
            {
                for (int i = 0; i < TallaLin.Scale.ALLOWED_RESOLUTIONS.Length; i++) this.ucbResolution.Items.Add(TallaLin.Scale.ALLOWED_RESOLUTIONS[i]);
            }
            this.ucbResolution.UpdateList();
            if (this.ucbResolution.SelectedIndex < 0) this.ucbResolution.SelectedIndex = 0;
        }

        /// <summary>
        /// Only exact PictureBox or Label senders count; subclasses fail the type comparison.
        /// </summary>
        private void PicRadScale_Click(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(PictureBox) || sender.GetType() == typeof(Label))
            {
                Control c = (Control)sender;
                // The tag holds a 1-based scale number. The event receives it as 0-based, and 0 or
                // a missing tag is ignored.
                if (c.Tag != null && c.Tag.GetType() == typeof(Int32))
                {
                    Int32 scale = (Int32)c.Tag;
                    if (scale > 0)
                    {
                        this.OnScaleSelection(scale - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the 0-based scale number to ScaleSelection when a handler is attached.
        /// </summary>
        private void OnScaleSelection(Int32 scale)
        {
            if (this.ScaleSelection != null)
            {
                ScaleSelection(this, scale);
            }
        }

        public void SetSelectedScale(Int32 scale)
        {
        }

        /// <summary>
        /// Every text comes from _Dictionary with an English fallback. Without a dictionary,
        /// nothing changes.
        /// </summary>
        public override void LoadTexts()
        {
            if (this._Dictionary != null)
            {
                lblTitle.Text = _Dictionary.Text("SCALE", "Scale");
                lblJBoxMode.Text = _Dictionary.Text("JUNCTIONBOX_MODE", "Junction box mode");
                lblIndChsMode.Text = _Dictionary.Text("NOJUNCTIONBOX_MODE", "Independent channels mode");
                lblDigitalCells.Text = _Dictionary.Text("DIGITAL_CELLS", "Digital cells");
                lblScaleSettings.Text = _Dictionary.Text("SCALE_SETTINGS", "Scale settings");
                lblAdjustment.Text = _Dictionary.Text("ADJUSTMENT", "Adjustment");
                lblTheoreticalAdjustment.Text = _Dictionary.Text("THEORETICAL_CALIBRATION", "Theoretical adjustment");
                lblUnit.Text = _Dictionary.Text("UNIT", "Unit");
                lblMax.Text = _Dictionary.Text("MAX", "Max");
                lblResolution.Text = _Dictionary.Text("RESOLUTION", "Resolution");
                lblChannels.Text = _Dictionary.Text("NUM_CHANNELS", "Number of channels");
                btnCaptureZero.Text = _Dictionary.Text("CAPTURE", "Capture");
                lblLCCapacity.Text = _Dictionary.Text("LCS_CAPACITY", "Load cells capacity");
                // With no scale yet, the analog wording is used. SetScaleParams sets the same pair
                // again once the channel type is known.
                if (this._Scale == null || this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                {
                    lblLCOutput.Text = _Dictionary.Text("LCS_OUTPUT", "Load cells output");
                    lblThCalSensUnit.Text = "mV/V";
                }
                else
                {
                    lblLCOutput.Text = _Dictionary.Text("DIGICELLS_POINTS", "Points cell");
                    lblThCalSensUnit.Text = "";
                }
                lblDeadLoad.Text = _Dictionary.Text("INPUT_DEADLOAD", "Input dwad load");
                lblCaptureDL.Text = _Dictionary.Text("CAPTURE_DEADLOAD", "Capture dead load");
                btnCaptureDL.Text = _Dictionary.Text("ZERO_ADJ", "Zero adjustment");
                btnSetThCalib.Text = _Dictionary.Text("SET_TC_DATA", "Imposta");
                btnSend.Text = _Dictionary.Text("SEND", "Send");
                btnReceive.Text = _Dictionary.Text("RECEIVE", "Receive");
                btnStore.Text = _Dictionary.Text("STORE", "Store");
                this.lblNewCalPoint.Text = _Dictionary.Text("NEW_CALPOINT", "Add point");
                // The \n in the fallback splits the button caption over two lines.
                btnEndCalib.Text = _Dictionary.Text("END_CALIB", "End\ncalibration");
                btnCancelCalib.Text = _Dictionary.Text("CANCEL_CALIB", "Cancel\ncalibration");
                btnOpmode.Text = _Dictionary.Text("SET_MODE", "Set mode");
                btnAdvancedSettings.Text = _Dictionary.Text("ADVANCED_SETTINGS", "Advanced settings");

                // The checkbox text is set through its TextLabel rather than a Text property.
                uchkSendCurrentScale.TextLabel.Text = _Dictionary.Text("SEND_CURRENT_SCALE", "Send current scale only");

                btnBackupConfig.Text = _Dictionary.Text("BACKUP_CONFIG", "Backup configuration");
                btnRestoreConfig.Text = _Dictionary.Text("RESTORE_CONFIG", "Restore configuration");
            }
        }

        /// <summary>
        /// Rows are not covered by this control's LoadTexts, so each row gets the current
        /// dictionary and reloads its own texts here.
        /// </summary>
        public override void ReloadTexts()
        {
            base.ReloadTexts();

            if (this._UCalPoints != null && this._UCalPoints.Count > 0)
            {
                // tutti i calpoint
                foreach (UCalPoint itm in this._UCalPoints)
                {
                    itm.DictionaryObj = this._Dictionary;
                    itm.LoadTexts();
                }
            }
        }

        /// <summary>
        /// Builds a JSON-shaped style string piece by piece. Its keys match ScaleStyle fields. It
        /// gives fonts, sizes and some colours, but no images, no back colours and no colours for
        /// the manage or calibration buttons, so those keep their designer values.
        /// </summary>
        public override String DefaultStyle()
        {
            String r = "";
            r += "{";
            r += "\"tool_font\": \"conthrax-sb\",";
            r += "\"tool_font_size\": 12,";
            r += "\"tool_font_color\": \"#000000\",";
            r += "\"texts_font\": \"NotoSans-Regular\",";
            r += "\"texts_font_color\": \"#000000\",";
            r += "\"texts_font_size\": 9.75,";
            r += "\"titles_font\": \"conthrax-sb\",";
            r += "\"titles_fon_size\": 10,";
            r += "\"titles_font_color\": \"#ffffff\",";
            r += "\"capture_buttons_font\": \"NotoSans-Regular\",";
            r += "\"capture_buttons_font_size\": 10,";
            r += "\"capture_buttons_color\": \"#ffffff\",";
            r += "\"calw_font\": \"NotoSans-Regular\",";
            r += "\"calw_size\": 10,";
            r += "\"manage_buttons_font\": \"conthrax-sb\",";
            r += "\"manage_buttons_font_size\": 10,";
            r += "\"calib_buttons_font\": \"conthrax-sb\",";
            r += "\"calib_buttons_font_size\": 9";
            r += "}";

            return r;
        }

        /// <summary>
        /// The base class handles the common part first. The rest only runs for a non-empty style
        /// and applies this control's groups.
        /// </summary>
        public override void SetStyle(string cssstyle = "", String style_directory = "", CustomFonts custom_fonts = null)
        {
            base.SetStyle(cssstyle, style_directory, custom_fonts);
            if (cssstyle != "")
            {
                Boolean ok;
                // The fonts, images and colours are applied only if every item parsed, so a single
                // bad entry leaves the whole previous style in place.
                ScaleStyle s = Style.ParseStyle<ScaleStyle>(cssstyle, null, out ok);
                if (ok)
                {
                    Font tool_font = null; Boolean tool_font_modify = false; Color tool_font_color = Color.Black;
                    if (ok)
                    {
                        // Once ok turns false, every later GetFont call is skipped by its if (ok)
                        // guard. The modify flag it returns decides whether the colour is applied.
                        ok = Style.GetFont(s.tool_font, s.tool_font_size, (Int32)this.lblTitle.Font.Size,
                            s.tool_font_color, out tool_font, out tool_font_modify, out tool_font_color, custom_fonts);
                    }

                    Image background_img = null;
                    // Paths are built as the style directory plus a backslash plus the file name.
                    // A file that does not exist is skipped quietly, while one that exists but
                    // fails to load sets ok to false.
                    if (s.tool_image != "" && File.Exists(style_directory + "\\" + s.tool_image))
                    {
                        try { Bitmap img = new Bitmap(style_directory + "\\" + s.tool_image); background_img = img; }
                        catch (Exception) { ok = false; }
                    }

                    Image add_img = null;
                    if (s.add_image != "" && File.Exists(style_directory + "\\" + s.add_image))
                    {
                        try { Bitmap img = new Bitmap(style_directory + "\\" + s.add_image); add_img = img; }
                        catch (Exception) { ok = false; }
                    }

                    Font texts_font = null; Boolean texts_font_modify = false; Color texts_font_color = Color.Black;
                    if (ok)
                    {
                        ok = Style.GetFont(s.texts_font, s.texts_font_size, (Int32)this.lblJBoxMode.Font.Size,
                            s.texts_font_color, out texts_font, out texts_font_modify, out texts_font_color, custom_fonts);
                    }

                    Font titles_font = null; Boolean titles_font_modify = false; Color titles_font_color = Color.Black; Int32 titles_backcolor = -1;
                    if (ok)
                    {
                        ok = Style.GetFont(s.titles_font, s.titles_fon_size, (Int32)this.lblScaleSettings.Font.Size,
                            s.titles_font_color, out titles_font, out titles_font_modify, out titles_font_color, custom_fonts);
                    }
                    // A back colour that is given but does not parse as an integer fails the whole
                    // style. A value of -1 means none was given.
                    if (s.titles_backcolor != "" && !Style.GetInteger(s.titles_backcolor, out titles_backcolor)) ok = false;

                    Font tbuttons_font = null; Boolean tbuttons_font_modify = false; Color tbuttons_font_color = Color.Black; Int32 tbuttons_backcolor = -1;
                    if (ok)
                    {
                        ok = Style.GetFont(s.capture_buttons_font, s.capture_buttons_font_size, (Int32)this.btnCaptureZero.Font.Size,
                            s.capture_buttons_color, out tbuttons_font, out tbuttons_font_modify, out tbuttons_font_color, custom_fonts);
                    }
                    if (s.capture_buttons_backcolor != "" && !Style.GetInteger(s.capture_buttons_backcolor, out tbuttons_backcolor)) ok = false;

                    Font calw_font = null;
                    Boolean calw_font_modify = false;
                    Color calw_font_color = Color.Black;
                    if (ok)
                    {
                        ok = Style.GetFont(s.calw_font, s.calw_size, (Int32)this.lblIndexZero.Font.Size,
                            s.calw_color, out calw_font, out calw_font_modify, out calw_font_color,
                            custom_fonts);
                    }

                    Font button_font = null;
                    Boolean button_font_to_modify = false;
                    Color button_font_color = Color.Black;
                    if (ok)
                    {
                        ok = Style.GetFont(s.manage_buttons_font, s.manage_buttons_font_size, (Int32)this.btnSend.Font.Size,
                            s.manage_buttons_color, out button_font, out button_font_to_modify, out button_font_color,
                            custom_fonts);
                    }

                    Font calib_button_font = null;
                    Boolean calib_button_font_to_modify = false;
                    Color calib_button_font_color = Color.Black;
                    if (ok)
                    {
                        ok = Style.GetFont(s.calib_buttons_font, s.calib_buttons_font_size, (Int32)this.btnStore.Font.Size,
                            s.calib_buttons_color, out calib_button_font, out calib_button_font_to_modify, out calib_button_font_color,
                             custom_fonts);
                    }

                    if (ok)
                    {
                        // Each font is applied only when GetFont produced one, and each colour
                        // only when its modify flag is set, so a partial style changes only the
                        // groups it names.
                        if (tool_font != null) this.lblTitle.Font = tool_font;
                        if (tool_font_modify) this.lblTitle.ForeColor = tool_font_color;

                        if (background_img != null) this.picTool.Image = background_img;

                        if (texts_font != null)
                        {
                            this.lblJBoxMode.Font = texts_font;
                            this.lblIndChsMode.Font = texts_font;
                            this.lblUnit.Font = texts_font;
                            this.lblMax.Font = texts_font;
                            this.lblResolution.Font = texts_font;
                            this.lblChannels.Font = texts_font;
                            this.lblLCCapacity.Font = texts_font;
                            this.lblLCOutput.Font = texts_font;
                            this.lblDeadLoad.Font = texts_font;
                            this.lblCaptureDL.Font = texts_font;
                            this.ucbUnit.TextLabel.Font = texts_font;
                            this.utxtMax.TextBoxObj.Font = texts_font;
                            this.ucbResolution.TextLabel.Font = texts_font;
                            this.ucbChannels.TextLabel.Font = texts_font;
                            this.utxtLCCapacity.TextBoxObj.Font = texts_font;
                            this.utxtLCOutput.TextBoxObj.Font = texts_font;
                            this.utxtDaedLoad.TextBoxObj.Font = texts_font;
                        }
                        if (texts_font_modify)
                        {
                            this.lblJBoxMode.ForeColor = texts_font_color;
                            this.lblIndChsMode.ForeColor = texts_font_color;
                            this.lblUnit.ForeColor = texts_font_color;
                            this.lblMax.ForeColor = texts_font_color;
                            this.lblResolution.ForeColor = texts_font_color;
                            this.lblChannels.ForeColor = texts_font_color;
                            this.lblLCCapacity.ForeColor = texts_font_color;
                            this.lblLCOutput.ForeColor = texts_font_color;
                            this.lblDeadLoad.ForeColor = texts_font_color;
                            this.lblCaptureDL.ForeColor = texts_font_color;
                            this.ucbUnit.TextLabel.ForeColor = texts_font_color;
                            this.utxtMax.TextBoxObj.ForeColor = texts_font_color;
                            this.ucbResolution.TextLabel.ForeColor = texts_font_color;
                            this.ucbChannels.TextLabel.ForeColor = texts_font_color;
                            this.utxtLCCapacity.TextBoxObj.ForeColor = texts_font_color;
                            this.utxtLCOutput.TextBoxObj.ForeColor = texts_font_color;
                            this.utxtDaedLoad.TextBoxObj.ForeColor = texts_font_color;
                        }

                        if (titles_font != null)
                        {
                            this.lblScaleSettings.Font = titles_font;
                            this.lblAdjustment.Font = titles_font;
                            this.lblTheoreticalAdjustment.Font = titles_font;
                            // The title colour and back colour are applied only inside the font
                            // block. A style that gives a title colour without a title font leaves
                            // the titles unchanged.
                            if (titles_font_modify)
                            {
                                this.lblScaleSettings.ForeColor = titles_font_color;
                                this.lblAdjustment.ForeColor = titles_font_color;
                                this.lblTheoreticalAdjustment.ForeColor = titles_font_color;
                            }
                            if (titles_backcolor >= 0)
                            {
                                // The alpha is forced to opaque because the integer colour carries
                                // no alpha.
                                this.lblScaleSettings.BackColor = Color.FromArgb(0xFF, Color.FromArgb(titles_backcolor));
                                this.lblAdjustment.BackColor = Color.FromArgb(0xFF, Color.FromArgb(titles_backcolor));
                                this.lblTheoreticalAdjustment.BackColor = Color.FromArgb(0xFF, Color.FromArgb(titles_backcolor));
                            }
                        }

                        if (tbuttons_font != null)
                        {
                            this.btnCaptureZero.Font = tbuttons_font;
                            this.btnCaptureDL.Font = tbuttons_font;
                            this.btnSetThCalib.Font = tbuttons_font;
                        }
                        if (tbuttons_font_modify)
                        {
                            this.btnCaptureZero.ForeColor = tbuttons_font_color;
                            this.btnCaptureDL.ForeColor = tbuttons_font_color;
                            this.btnSetThCalib.ForeColor = tbuttons_font_color;
                        }
                        if (tbuttons_backcolor >= 0)
                        {
                            this.btnCaptureZero.BackColor = Color.FromArgb(0xFF, Color.FromArgb(tbuttons_backcolor));
                            this.btnCaptureDL.BackColor = Color.FromArgb(0xFF, Color.FromArgb(tbuttons_backcolor));
                            this.btnSetThCalib.BackColor = Color.FromArgb(0xFF, Color.FromArgb(tbuttons_backcolor));
                        }

                        // The add image replaces the one UScale_Load stored in the button's
                        // ButtonState, so the GuiUtils helpers keep using the earlier image.
                        if (add_img != null) this.btnNewCalPoint.Image = add_img;

                        if (calw_font != null)
                        {
                            this.lblIndexZero.Font = calw_font;
                            this.lblZeroWeight.Font = calw_font;
                            this.lblNewCalPoint.Font = calw_font;
                        }
                        if (calw_font_modify)
                        {
                            this.lblIndexZero.ForeColor = calw_font_color;
                            this.lblZeroWeight.ForeColor = calw_font_color;
                            this.lblNewCalPoint.ForeColor = calw_font_color;
                        }

                        if (button_font != null)
                        {
                            this.btnSend.Font = button_font;
                            this.btnReceive.Font = button_font;
                            this.btnBackupConfig.Font = button_font;
                            this.btnRestoreConfig.Font = button_font;
                            this.btnAdvancedSettings.Font = button_font;
                        }
                        if (button_font_to_modify)
                        {
                            this.btnSend.ForeColor = button_font_color;
                            this.btnReceive.ForeColor = button_font_color;
                            this.btnBackupConfig.ForeColor = button_font_color;
                            this.btnRestoreConfig.ForeColor = button_font_color;
                            this.btnAdvancedSettings.ForeColor = button_font_color;
                        }

                        if (calib_button_font != null)
                        {
                            this.btnStore.Font = calib_button_font;
                            this.btnOpmode.Font = calib_button_font;
                            this.btnEndCalib.Font = calib_button_font;
                            this.btnCancelCalib.Font = calib_button_font;
                        }
                        if (calib_button_font_to_modify)
                        {
                            this.btnStore.ForeColor = calib_button_font_color;
                            this.btnOpmode.ForeColor = calib_button_font_color;
                            this.btnEndCalib.ForeColor = calib_button_font_color;
                            this.btnCancelCalib.ForeColor = calib_button_font_color;
                        }
                    }
                }
            }

            // The first row is restyled on every call, even with an empty style. It uses the
            // stored _CssStyleDirectory and _CustomFonts rather than this call's arguments.
            this.uCalPoint1.ApplyStyle(_CssStyleDirectory, _CustomFonts);
        }

        /// <summary>
        /// Send, Store, set mode, backup and restore need a non-legal scale and the Idle state.
        /// Receive and advanced settings need only Idle.
        /// </summary>
        public override void EnableCommands(Boolean enable, Boolean islegal)
        {
            this.btnSend.Enabled = enable && !islegal && this._ScaleStatus == eScaleStatus.Idle;
            this.btnReceive.Enabled = enable && this._ScaleStatus == eScaleStatus.Idle;
            this.btnStore.Enabled = enable && !islegal && this._ScaleStatus == eScaleStatus.Idle;
            this.btnOpmode.Enabled = enable && !islegal && this._ScaleStatus == eScaleStatus.Idle;

            this.btnBackupConfig.Enabled = enable && !islegal && this._ScaleStatus == eScaleStatus.Idle;
            this.btnRestoreConfig.Enabled = enable && !islegal && this._ScaleStatus == eScaleStatus.Idle;

            this.btnAdvancedSettings.Enabled = enable && this._ScaleStatus == eScaleStatus.Idle;

            Color fcol = Color.Black;
            Color fcol_dis = Color.DarkGray;
            // The back colours follow the same conditions as Enabled: black for active and dark
            // grey for inactive.
            if (enable && !islegal && this._ScaleStatus == eScaleStatus.Idle)
            {
                this.btnSend.BackColor = fcol;
                this.btnOpmode.BackColor = fcol;
                // While a store is pending, the button keeps its progress or error colour.
                if (!_Saving) this.btnStore.BackColor = fcol;

                this.btnBackupConfig.BackColor = fcol;
                this.btnRestoreConfig.BackColor = fcol;
            }
            else
            {
                this.btnSend.BackColor = fcol_dis;
                this.btnOpmode.BackColor = fcol_dis;
                if (!_Saving) this.btnStore.BackColor = fcol_dis;

                this.btnBackupConfig.BackColor = fcol_dis;
                this.btnRestoreConfig.BackColor = fcol_dis;
            }

            if (enable && this._ScaleStatus == eScaleStatus.Idle)
            {
                this.btnReceive.BackColor = fcol;
                this.btnAdvancedSettings.BackColor = fcol;
            }
            else
            {
                this.btnReceive.BackColor = fcol_dis;
                this.btnAdvancedSettings.BackColor = fcol_dis;
            }

            // Runs last and sets the status-driven controls, which are not touched above.
            this.EnableButtonsFromScaleStatus();
        }

        /// <summary>
        /// The digital cells combo is made visible before the base preload and hidden again by
        /// PostLoadControls. SetScaleParams shows it later only for digital scales.
        /// </summary>
        public override void PreLoadControls()
        {
            base.PreLoadControls();
            ucbDigitalCells.Visible = true;
        }

        public override void PostLoadControls()
        {
            base.PostLoadControls();
            ucbDigitalCells.Visible = false;
        }

        /// <summary>
        /// Pairs Enabled with black or dark grey back colours, the same pair EnableCommands and
        /// CalibAndRxAllowed use.
        /// </summary>
        private void EnableButton(Button btn, Boolean enable)
        {
            Color fcol = Color.Black;
            Color fcol_dis = Color.DarkGray;

            btn.Enabled = enable;
            if (enable) btn.BackColor = fcol;
            else btn.BackColor = fcol_dis;
        }

        /// <summary>
        /// The setter does not change the rows already shown. A new value takes effect at the next
        /// AddCalPoint or LoadCalibPoints.
        /// </summary>
        public Int32 MaxCalPoints
        {
            get { return this._MaxCalPoints; }
            set { this._MaxCalPoints = value; }
        }

        /// <summary>
        /// Clicks on the independent mode picture, label or radio all lead to SetJBox(false).
        /// </summary>
        private void picIndChsmode_Click(object sender, EventArgs e)
        {
            this.SetJBox(false);
        }

        private void picJBoxMode_Click(object sender, EventArgs e)
        {
            if (this.picJBoxMode.Enabled)
                this.SetJBox(true);
        }

        private void lblIndChsMode_Click(object sender, EventArgs e)
        {
            this.SetJBox(false);
        }

        private void picRadIndChsMode_Click(object sender, EventArgs e)
        {
            this.SetJBox(false);
        }

        private void lblJBoxMode_Click(object sender, EventArgs e)
        {
            if (this.lblJBoxMode.Enabled)
                this.SetJBox(true);
        }

        private void picRadJBoxMode_Click(object sender, EventArgs e)
        {
            if (this.picRadJBoxMode.Enabled)
                this.SetJBox(true);
        }

        /// <summary>
        /// The chosen mode is stored in the Tag of each radio picture as a Boolean, and the channel
        /// label changes with it.
        /// </summary>
        private void SetJBox(Boolean isjbox)
        {
            // Both images are read from the entry assembly's manifest resources on each call,
            // under names built from Application.ProductName. That product name must therefore
            // match the resource namespace. A name that is not found gives a null stream, and the
            // Bitmap constructor then throws.
            Bitmap bmp_ok = new Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.Round_active_checkbox.png"));
            Bitmap bmp_ko = new Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.Round_Checkbox.png"));
            if (isjbox)
            {
                picRadJBoxMode.Image = bmp_ok;
                picRadJBoxMode.Tag = true;

                picRadIndChsMode.Image = bmp_ko;
                picRadIndChsMode.Tag = false;

                // The junction box mode counts channels, and the independent mode counts scales.
                // SetScaleParams later replaces this text for digital scales.
                lblChannels.Text = _Dictionary.Text("NUM_CHANNELS", "Number of channels");
            }
            else
            {
                picRadJBoxMode.Image = bmp_ko;
                picRadJBoxMode.Tag = false;

                picRadIndChsMode.Image = bmp_ok;
                picRadIndChsMode.Tag = true;

                lblChannels.Text = _Dictionary.Text("NUM_SCALES", "Number of scales");
            }
        }

        /// <summary>
        /// Does nothing once _MaxCalPoints is reached. New points are disabled for a legal scale.
        /// </summary>
        private void AddCalPoint(Boolean legal)
        {
            if (this._NumCalPoints < this._MaxCalPoints)
            {
                this._NumCalPoints++;
                // The new row gets the dictionary, its 1-based index text and the current style,
                // and then the same capture and delete handlers as the first row.
                UCalPoint n = new UCalPoint();
                n.DictionaryObj = this._Dictionary;
                n.Index = this._NumCalPoints.ToString();
                n.ApplyStyle(this._CssStyleDirectory, _CustomFonts);
                // The new point is placed below the previous last point, CALPOINTS_GAP pixels
                // after it, at the X of the first point.
                n.Location = new Point(this._UCalPoints[0].Location.X, this._UCalPoints[this._NumCalPoints - 2].Location.Y + this._UCalPoints[0].Height + CALPOINTS_GAP);
                n.CapturePoint += CapturePoint_Click;
                n.DeletePoint += DeletePoint_Click;
                // New rows are disabled for a legal scale. LoadCalibPoints sets the first row's
                // state separately.
                n.Enabled = !legal;

                // ScrollControlIntoView only scrolls a visible control, so the control is shown
                // for a moment and then its earlier visibility is restored.
                Boolean actualvisibility = this.Visible;
                if (!actualvisibility) this.Visible = true; // hack: per operazione corretta con ScrollIntoView
                this.pnlCapPoints.Controls.Add(n);
                this.pnlCapPoints.ScrollControlIntoView(n);
                if (!actualvisibility) this.Visible = actualvisibility;

                // The row is added to the list only after it is on the panel, so the loop below
                // sees it.
                this._UCalPoints.Add(n);

                // When the maximum is reached, the add row is hidden instead of being moved below
                // the last point.
                if (this._NumCalPoints < this._MaxCalPoints)
                {
                    this.pnlNewCalPoint.Location = new Point(this.pnlNewCalPoint.Location.X, n.Location.Y + n.Height + CALPOINTS_GAP);
                    this.pnlCapPoints.ScrollControlIntoView(this.pnlNewCalPoint);
                }
                else this.pnlNewCalPoint.Visible = false;

                // Delete buttons are shown only when the scale is not legal. This runs only after
                // a point has been added, so with two or more points it is safe to offer deletion.
                for (Int32 i = 0; i < this._NumCalPoints; i++) this._UCalPoints[i].SetDeleteVisible(!legal);
            }
        }

        private void RemoveCalPoint(String index)
        {
            if (this._NumCalPoints > 1)
            {
                // The index is the 1-based text shown on the point, so it must parse and be within
                // the list. After a removal every point is renumbered, which keeps Index in step
                // with the list position.
                Int32 n = int.Parse(index) - 1;
                // n must be within the list. Because rows are renumbered after each removal, the
                // index text always equals the list position plus one.
                this.pnlCapPoints.Controls.Remove(this._UCalPoints[n]);
                this._UCalPoints.RemoveAt(n);
                this._NumCalPoints--;
                for (Int32 i = 0; i < this._NumCalPoints; i++)
                {
                    // Points are placed again from the stored first position using the template
                    // height plus the gap. Example: with height 38 and gap 5, the third point sits
                    // 86 pixels below the first.
                    Point p = new Point(this._FirstCalPoint.X, this._FirstCalPoint.Y + (this.uCalPoint1.Height + CALPOINTS_GAP) * i);
                    this._UCalPoints[i].Location = p;
                    this._UCalPoints[i].Index = (i + 1).ToString();
                    if (this._NumCalPoints > 1) this._UCalPoints[i].SetDeleteVisible(true);
                    else this._UCalPoints[i].SetDeleteVisible(false);
                }
                // After a removal the count is below the maximum again, so the add row is shown
                // and moved under the new last row.
                this.pnlNewCalPoint.Visible = true;
                this.pnlNewCalPoint.Location = new Point(this.pnlNewCalPoint.Location.X, this._UCalPoints[this._NumCalPoints - 1].Location.Y + this._UCalPoints[this._NumCalPoints - 1].Height + CALPOINTS_GAP);
            }
        }

        private void ClearCalPoints()
        {
            if (this._NumCalPoints > 1)
            {
                // Removal goes from the last point back to the second, so the indexes still to
                // remove stay valid. The first point is never removed.
                for (Int32 i = this._NumCalPoints; i > 1; i--) this.RemoveCalPoint(i.ToString());
            }
        }

        /// <summary>
        /// Needs a non-null _Scale. It is called from UScale_Load and SetScaleParams only after one
        /// has been assigned.
        /// </summary>
        private void LoadCalibPoints(Boolean legal)
        {
            // The existing rows are cleared and rebuilt from the scale. Row i shows
            // CalibPoints[i], since index 0 is the zero point shown in its own labels.
            ClearCalPoints();
            // With NumCalibrationPoints at 0 the loop does not run, and the first row keeps
            // whatever it showed before.
            for (Int32 i = 1; i <= this._Scale.NumCalibrationPoints; i++)
            {
                // Row 1 always exists, so rows are added only from the second point on.
                if (i > 1) this.AddCalPoint(legal);
                String weight = this._Scale.getStringCalibWeight(i);
                Int32 adc = this._Scale.CalibPoints[i].Adc;
                this._UCalPoints[i - 1].CalWeight = weight;
                if (this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                    this._UCalPoints[i - 1].mVV = TallaLin.Scale.AdcTomVV(this._Scale.HwInfoData.ScaleBoard.Adc, adc, this._Scale.IsPrecalibrated, this._Scale.AdcPointsPermVV).ToString("0.00000", new CultureInfo("en")) + " mV/V";
                else
                    this._UCalPoints[i - 1].mVV = "";
                this._UCalPoints[i - 1].ADC = adc.ToString() + " ADC";
            }
            // The add row stays hidden for legal scales and when the maximum number of points is
            // already shown.
            this.pnlNewCalPoint.Visible = !legal && this._NumCalPoints < this._MaxCalPoints;
            // AddCalPoint sets the legal state only on the rows it adds, so the first row, which
            // stays from the previous scale, gets it here.
            this._UCalPoints[0].Enabled = !legal;
        }

        /// <summary>
        /// Press, release, move and leave on the add button are handed to GuiUtils with the button
        /// itself.
        /// </summary>
        private void btnNewCalPoint_MouseDown(object sender, MouseEventArgs e)
        {
            GuiUtils.ButtonMouseDown((Button)sender, e);
        }

        private void btnNewCalPoint_MouseUp(object sender, MouseEventArgs e)
        {
            GuiUtils.ButtonMouseUp((Button)sender, e);
        }

        private void UScale_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void btnNewCalPoint_MouseMove(object sender, MouseEventArgs e)
        {
            GuiUtils.ManageMouseMove((Button)sender, e);
        }

        /// <summary>
        /// A click always adds an editable row. For legal scales LoadCalibPoints hides the add row,
        /// so this path is not reachable there.
        /// </summary>
        private void btnNewCalPoint_MouseClick(object sender, MouseEventArgs e)
        {
            AddCalPoint(false);
        }

        /// <summary>
        /// The row's index text is parsed and raised with this control as sender, so handlers get
        /// the 1-based point number rather than the row.
        /// </summary>
        private void CapturePoint_Click(object sender)
        {
            if (sender.GetType() == typeof(UCalPoint))
            {
                UCalPoint cp = (UCalPoint)sender;
                Int32 pi = Int32.Parse(cp.Index);
                this.OnCapturePoint(this, pi);
            }
        }

        private void DeletePoint_Click(object sender)
        {
            if (sender.GetType() == typeof(UCalPoint))
            {
                UCalPoint cp = (UCalPoint)sender;
                this.RemoveCalPoint(cp.Index);
                // Calibration slots beyond the remaining count, up to index 8, are zeroed so stale
                // points do not survive a later send. Before any scale is assigned there are no
                // slots to zero.
                if (_Scale != null)
                {
                    for (Int32 i = _NumCalPoints + 1; i <= 8; i++)
                    {
                        _Scale.CalibPoints[i].Adc = 0;
                        _Scale.CalibPoints[i].Weight = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Mouse movement over the add row is treated as movement over the add button.
        /// </summary>
        private void pnlNewCalPoint_MouseMove(object sender, MouseEventArgs e)
        {
            GuiUtils.ManageMouseMove(this.btnNewCalPoint, e);
        }

        private void btnNewCalPoint_MouseLeave(object sender, EventArgs e)
        {
            GuiUtils.ManageMouseLeave((Button)sender, e);
        }

        /// <summary>
        /// Works on a clone, so edits on this screen do not change the caller's object until it is
        /// sent. Nothing is applied unless RangeValues has exactly three entries.
        /// </summary>
        public void SetScaleParams(Scale scale, Boolean settoolvalues)
        {
            if (scale != null)
            {
                // Later edits affect only this clone. The caller's scale sees them only through
                // the events that carry _Scale.
                this._Scale = scale.Clone();
                if (this._Scale.RangeValues != null && this._Scale.RangeValues.Length == 3)
                {
                    // A single platform with several channels is shown as junction box mode. Every
                    // other case is shown as independent channels.
                    if (this._Scale.PlatformsNum == 1 && this._Scale.ChannelsNum > 1)
                    {
                        this.SetJBox(true);
                    }
                    else this.SetJBox(false);

                    // The send-current-scale checkbox only makes sense with several platforms, so
                    // it is hidden for one.
                    if (this._Scale.PlatformsNum == 1) this.uchkSendCurrentScale.Visible = false;
                    else this.uchkSendCurrentScale.Visible = true;

                    // age and ang end up as the enabled state of the junction box controls and the
                    // independent controls, with c and n as their cursors.
                    Boolean age = true;
                    Boolean ang = true;

                    Cursor c = Cursors.Hand;
                    Cursor n = Cursors.Hand;
                    // Analog operating mode disables the junction box choice, and digital channels
                    // disable the independent choice. Further down, legality also disables both.
                    if (this._Scale.Operativemode == TallaLin.Scale.eOperativeMode.Scale)
                    {
                        age = false;
                        c = Cursors.Default;
                    }
                    else if (this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                    {
                        ang = false;
                        n = Cursors.Default;
                    }

                    if (this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                    {
                        this.lblDigitalCells.Visible = false;
                        this.ucbDigitalCells.Visible = false;
                    }
                    else
                    {
                        if (this._Scale.AvailableDigitalCellsTypes != null && this._Scale.AvailableDigitalCellsTypes.Count > 0)
                        {
                            this.lblDigitalCells.Visible = true;
                            this.ucbDigitalCells.Visible = true;
                            this.ucbDigitalCells.Items.Clear();
                            // The entries are named Type 1, Type 2 and so on. Their index plus one
                            // is the DigitalCellsType that OnSetOperativemode sends.
                            for (Int32 i = 1; i <= this._Scale.AvailableDigitalCellsTypes.Count; i++)
                            {
                                this.ucbDigitalCells.Items.Add("Type " + i.ToString());
                            }
                            this.ucbDigitalCells.UpdateList();

                            // DigitalCellsType is 1-based. A value outside 1..Count leaves the
                            // combo with no selection.
                            if (this._Scale.DigitalCellsType > 0 && this._Scale.DigitalCellsType <= this._Scale.AvailableDigitalCellsTypes.Count)
                            {
                                this.ucbDigitalCells.SelectedIndex = this._Scale.DigitalCellsType - 1;
                            }
                            else this.ucbDigitalCells.SelectedIndex = -1;
                        }
                    }

                    // The channel list is rebuilt only when its size changes, and then the
                    // selection goes back to the first entry.
                    if (this._Scale.AvailableChannels != this.ucbChannels.Items.Count)
                    {
                        this.ucbChannels.Items.Clear();
                        for (Int32 i = 1; i <= this._Scale.AvailableChannels; i++)
                        {
                            this.ucbChannels.Items.Add(i.ToString());
                        }
                        this.ucbChannels.UpdateList();
                        this.ucbChannels.SelectedIndex = 0;
                    }

                    this.picRadJBoxMode.Enabled = age;
                    this.lblJBoxMode.Enabled = age;
                    this.picJBoxMode.Enabled = age;
                    this.picRadJBoxMode.Cursor = c;
                    this.lblJBoxMode.Cursor = c;
                    this.picJBoxMode.Cursor = c;

                    this.picRadIndChsMode.Enabled = ang;
                    this.lblIndChsMode.Enabled = ang;
                    this.picIndChsmode.Enabled = ang;
                    this.picRadIndChsMode.Cursor = n;
                    this.lblIndChsMode.Cursor = n;
                    this.picIndChsmode.Cursor = n;

                    Int32 dec = this._Scale.Decimals;
                    // This clamped value is not used later in the method.
                    if (dec < 0 || dec > TallaLin.Scale.ALLOWED_DECIMALS.Length) dec = 0;

                    // The unit is selected before LoadResolutions and again afterwards. The second
                    // assignment runs even when the unit is outside 0..3.
                    if (this._Scale.Unit >= 0 && (Int32)scale.Unit < 4) this.ucbUnit.SelectedIndex = (Int32)scale.Unit;
                    this.LoadResolutions();
                    this.ucbUnit.SelectedIndex = (Int32)this._Scale.Unit;
                    // Max and resolution are shown as text produced by the scale. SelectedText
                    // must match one of the entries LoadResolutions just added.
                    this.utxtMax.TextValue = this._Scale.getStringCapacity();
                    this.ucbResolution.SelectedText = this._Scale.GetResolution();

                    // When settoolvalues is false, the channel combo keeps its current selection.
                    if (settoolvalues)
                    {
                        // The combo shows channels for a single platform and platforms otherwise,
                        // so the index is the count minus one.
                        if (this._Scale.PlatformsNum == 1) this.ucbChannels.SelectedIndex = this._Scale.ChannelsNum - 1;
                        else this.ucbChannels.SelectedIndex = this._Scale.PlatformsNum - 1;
                    }

                    // The zero row shows calibration point 0, whose weight CheckConfig always
                    // treats as 0.
                    this.lblZeroWeight.Text = this._Scale.getStringCalibWeight(0);

                    if (this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                    {
                        this.lblCalmVV0.Text = TallaLin.Scale.AdcTomVV(this._Scale.HwInfoData.ScaleBoard.Adc, this._Scale.CalibPoints[0].Adc, this._Scale.IsPrecalibrated, this._Scale.AdcPointsPermVV).ToString("0.00000", new CultureInfo("en")) + " mV/V";
                    }
                    else
                    {
                        this.lblCalmVV0.Text = "";
                    }
                    // This "N ADC" text is the only place the zero ADC is kept. CheckConfig parses
                    // it back.
                    this.lblCalADC0.Text = this._Scale.CalibPoints[0].Adc.ToString() + " ADC";

                    // A capacity of 0 leaves the field empty rather than showing 0.
                    if (this._Scale.CellDataValue.Capacity > 0) this.utxtLCCapacity.TextValue = this._Scale.getStringCellCapacity();
                    else this.utxtLCCapacity.TextValue = "";

                    this.utxtDaedLoad.TextValue = this._Scale.getStringCellDeadload();

                    if (this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                    {
                        this.lblLCOutput.Text = _Dictionary.Text("LCS_OUTPUT", "Load cells output");
                        this.lblThCalSensUnit.Text = "mV/V";
                        if (this._Scale.CellDataValue.Sensitivity > 0) this.utxtLCOutput.TextValue = this._Scale.getStringCellSensitivity();
                        else this.utxtLCOutput.TextValue = "";
                    }
                    else
                    {
                        this.lblLCOutput.Text = _Dictionary.Text("DIGICELLS_POINTS", "Points cell");
                        this.lblThCalSensUnit.Text = "";
                        // For digital scales the channel combo counts load cells, overriding the
                        // text SetJBox set above.
                        this.lblChannels.Text = _Dictionary.Text("NUM_CELLS", "Number of load cells");
                        if (this._Scale.AvailableDigitalCellsTypes != null && this._Scale.AvailableDigitalCellsTypes.Count > 0 &&
                            this._Scale.DigitalCellsType > 0 && this._Scale.DigitalCellsType <= this._Scale.AvailableDigitalCellsTypes.Count)
                        {
                            Int32 zp = this._Scale.AvailableDigitalCellsTypes[this._Scale.DigitalCellsType - 1].ZeroPoints;
                            Int32 mp = this._Scale.AvailableDigitalCellsTypes[this._Scale.DigitalCellsType - 1].MaxPoints;
                            // For digital cells the output field shows the span in points,
                            // MaxPoints minus ZeroPoints. Example: zero 10000 and max 510000 give
                            // 500000.
                            Int32 cp = mp - zp;
                            this.utxtLCOutput.TextValue = cp.ToString();
                        }
                        else this.utxtLCOutput.TextValue = "";
                    }

                    // Before Load has run, the point rows are not built yet. UScale_Load loads
                    // them once _Loaded is set.
                    if (this._Loaded)
                    {
                        // Rows are rebuilt with the clone's legality, which also decides whether
                        // they and the add row can be edited.
                        this.LoadCalibPoints(this._Scale.IsLegal());
                    }

                    // Legal scales lock the unit, Max and resolution fields.
                    this.ucbUnit.Enabled = !_Scale.IsLegal();
                    this.utxtMax.Enabled = !_Scale.IsLegal();
                    this.ucbResolution.Enabled = !_Scale.IsLegal();
                    // These rules repeat the ones in EnableButtonsFromScaleStatus and also add
                    // legality. Whichever of the two runs last decides the final state.
                    this.picRadJBoxMode.Enabled = !this._Scale.IsLegal() && (this._Scale == null || this._Scale.Operativemode != TallaLin.Scale.eOperativeMode.Scale);
                    this.lblJBoxMode.Enabled = !this._Scale.IsLegal() && (this._Scale == null || this._Scale.Operativemode != TallaLin.Scale.eOperativeMode.Scale);
                    this.picJBoxMode.Enabled = !this._Scale.IsLegal() && (this._Scale == null || this._Scale.Operativemode != TallaLin.Scale.eOperativeMode.Scale);

                    this.picRadIndChsMode.Enabled = !this._Scale.IsLegal() && (this._Scale == null || this._Scale.ChannelsType != TallaLin.Scale.eChannelsType.Digital);
                    this.lblIndChsMode.Enabled = !this._Scale.IsLegal() && (this._Scale == null || this._Scale.ChannelsType != TallaLin.Scale.eChannelsType.Digital);
                    this.picIndChsmode.Enabled = !this._Scale.IsLegal() && (this._Scale == null || this._Scale.ChannelsType != TallaLin.Scale.eChannelsType.Digital);
                }
            }
        }

        /// <summary>
        /// Checks the form fields in order and stops at the first error, showing a message and
        /// focusing the field. Only if everything passes is the result written into _Scale, so on
        /// failure _Scale is left unchanged.
        /// </summary>
        private Boolean CheckConfig(Boolean ignore_adc_values = false)
        {
            Boolean ok = true;
            Scale.eUnit unit = TallaLin.Scale.eUnit.kg;
            Double capacity = 0;
            Int32 capacity_c = 0;
            Int32 div_c = 0;
            Int32 decimals = 0;

            Boolean jbox = false;
            Int32 p = 1;
            List<Scale.CalPoint> antipoints = new List<Scale.CalPoint>();

            if (this.ucbUnit.SelectedIndex < 0)
            {
                ok = false;
                MessageBox.Show(this._Dictionary.Text("MISSING_UNIT", "Select unit"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.ucbUnit.Focus();
            }
            else
            {
                // The index maps straight onto Scale.eUnit, relying on the order set up in
                // UScale_Load.
                unit = (Scale.eUnit)this.ucbUnit.SelectedIndex;
            }
            if (ok && this.utxtMax.TextValue == "")
            {
                ok = false;
                MessageBox.Show(this._Dictionary.Text("MISSING_MAX", "Missing Max value"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.utxtMax.Focus();
            }
            if (ok)
            {
                // A capacity of 0 passes here, while CheckMaxValue rejects it for theoretical
                // calibration. Numbers are always parsed with the English culture, so a dot is the
                // decimal separator and commas group thousands.
                if (!Double.TryParse(this.utxtMax.TextValue, NumberStyles.Number, new CultureInfo("en"), out capacity) || capacity < 0)
                {
                    ok = false;
                    MessageBox.Show(this._Dictionary.Text("WRONG_MAX", "Wrong max value"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.utxtMax.Focus();
                    this.utxtMax.TextBoxObj.SelectionStart = 0;
                    this.utxtMax.TextBoxObj.SelectionLength = this.utxtMax.TextValue.Length;
                }
            }
            if (ok && this.ucbResolution.SelectedIndex < 0)
            {
                ok = false;
                MessageBox.Show(this._Dictionary.Text("MISSING_RESOLUTION", "Select resolution"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.ucbResolution.Focus();
            }
            if (ok)
            {
                // Decimals and division both come from the selected resolution text, and these
                // decimals scale the Max and every weight below.
                decimals = TallaLin.Scale.GetDecimalsFromResolution(this.ucbResolution.SelectedText);
                div_c = TallaLin.Scale.GetDivisionFromResolution(this.ucbResolution.SelectedText);
                // The channel count is read only when the mode radio holds a Boolean tag.
                // Otherwise p stays 1 and jbox stays false.
                if (this.picRadIndChsMode.Tag != null && this.picRadIndChsMode.Tag.GetType() == typeof(Boolean))
                {
                    Boolean indch = (Boolean)this.picRadIndChsMode.Tag;
                    jbox = !indch;
                    if (this.ucbChannels.SelectedIndex < 0)
                    {
                        ok = false;
                        MessageBox.Show(this._Dictionary.Text("MISSING_CHANNELS", "Select channels"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this.ucbChannels.Focus();
                    }
                    else p = this.ucbChannels.SelectedIndex + 1;
                }
            }
            if (ok)
            {
                // Index 0 of the list is the zero point, so the list ends up with one more entry
                // than the number of user points. NumCalibrationPoints below subtracts that entry
                // again.
                Scale.CalPoint capoint = new Scale.CalPoint();
                capoint.Weight = 0;
                // The zero ADC is read back from the label text, so the label must always hold a
                // number followed by a space, as the "N ADC" format that SetPointAdc and
                // SetScaleParams write. Any other text makes Substring or Parse throw.
                Int32 i = this.lblCalADC0.Text.IndexOf(" ");
                String a = this.lblCalADC0.Text.Substring(0, i);
                capoint.Adc = Int32.Parse(a);
                antipoints.Add(capoint);
                // The ok test in the loop condition stops it at the first bad row, so only one
                // message is shown.
                for (Int32 i1 = 0; ok && i1 < this._NumCalPoints; i1++)
                {
                    if (this._UCalPoints[i1].CalWeight == "")
                    {
                        ok = false;
                        String m = this._Dictionary.Text("MISSING_CALWEIGHT", "Missing calibration weight {0}");
                        String msg = String.Format(m, (i1 + 1).ToString());
                        MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this._UCalPoints[i1].CalWeightTextBoxObj.Focus();
                    }
                    if (ok)
                    {
                        Double w;
                        if (!Double.TryParse(this._UCalPoints[i1].CalWeight, NumberStyles.Number, new CultureInfo("en"), out w))
                        {
                            ok = false;
                            String m = this._Dictionary.Text("WRONG_CALIB_WEIGHT_VALUE", "Wrong calibration weight {0}");
                            String msg = String.Format(m, (i1 + 1).ToString());
                            MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            this._UCalPoints[i1].CalWeightTextBoxObj.Focus();
                            this._UCalPoints[i1].CalWeightTextBoxObj.SelectionStart = 0;
                            this._UCalPoints[i1].CalWeightTextBoxObj.SelectionLength = this._UCalPoints[i1].CalWeight.Length;
                        }
                        else
                        {
                            Int32 a1 = 0;
                            // The row's ADC comes from the row itself, read through GetADC.
                            a1 = this._UCalPoints[i1].GetADC();
                            if (decimals > 0)
                            {
                                // Weights are scaled by 10^decimals so they are stored in the same
                                // integer units as the capacity.
                                w *= Math.Pow(10, decimals);
                            }
                            // The cast truncates toward zero, so a weight with more digits than
                            // the resolution loses them. Example: "10.0005" with 3 decimals
                            // becomes 10000.5 and is stored as 10000, not rounded.
                            Int32 w1 = (Int32)w;
                            Scale.CalPoint cp = new Scale.CalPoint();
                            cp.Weight = w1;
                            cp.Adc = a1;
                            antipoints.Add(cp);

                            // The first comparison is between point 1 and the zero point, whose
                            // weight is always 0, so every weight must be strictly positive and
                            // strictly increasing. The message numbers the points from 0, so
                            // weight {0} is the earlier point and {1} the later one.
                            if (antipoints[i1 + 1].Weight <= antipoints[i1].Weight)
                            {
                                ok = false;
                                String m = this._Dictionary.Text("ERROR_CALIB_WEIGHT_VALUE", "Calibration weight {0} must be less than calibration weight {1}");
                                String msg = String.Format(m, i1.ToString(), (i1 + 1).ToString());
                                MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                this._UCalPoints[i1].Focus();
                            }
                            else if (!ignore_adc_values && antipoints[i1 + 1].Adc <= antipoints[i1].Adc)
                            {
                                ok = false;
                                String m =
                                        this._Dictionary.Text("ERROR_CALIB_ADC_VALUE",
                                                "Calibration ADC points {0} must be less than calibration ADC points {1}");
                                String msg = String.Format(m, i1.ToString(), (i1 + 1).ToString());
                                MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                                this._UCalPoints[i1].Focus();
                            }
                        }
                    }
                }
            }

            if (ok)
            {
                // Capacity is stored as an integer count in the smallest displayed step. Example:
                // Max "30.5" with 3 decimals gives 30500. The cast truncates, so a value too large
                // for Int32 does not raise an error here.
                capacity_c = (Int32)(capacity * Math.Pow(10, decimals));
                // When no scale has been assigned yet, a new Scale(1) receives the values, so
                // CheckConfig can succeed before SetScaleParams has been called.
                if (this._Scale == null) this._Scale = new Scale(1);
                // In junction box mode there is one platform whose channel count is the combo
                // selection, and the current platform is reset to the first one.
                if (jbox)
                {
                    this._Scale.PlatformsNum = 1;
                    this._Scale.ChannelsNum = p;
                    this._Scale.CurrentPlatform = 0;
                }
                else
                {
                    this._Scale.PlatformsNum = p;
                    // In independent channels mode each of the p platforms gets exactly one
                    // channel. GetPlatform must accept indexes up to p - 1.
                    for (Int32 i1 = 0; i1 < p; i1++)
                    {
                        this._Scale.GetPlatform(i1).ChannelsNum = 1;
                    }
                }

                this._Scale.RangeValues[0].Capacity = capacity_c;
                this._Scale.RangeValues[0].Division = div_c;
                // Only the first range is configured from this screen. Ranges 1 and 2 are zeroed,
                // which assumes RangeValues holds three entries, as SetScaleParams requires.
                for (Int32 i1 = 1; i1 < 3; i1++)
                {
                    this._Scale.RangeValues[i1].Capacity = 0;
                    this._Scale.RangeValues[i1].Division = 0;
                }
                this._Scale.Decimals = decimals;
                this._Scale.Unit = unit;
                // Example: three rows give four list entries, the zero point plus three.
                // NumCalibrationPoints becomes 3 and CalibPoints 0 to 3 are written.
                this._Scale.NumCalibrationPoints = antipoints.Count - 1;
                for (Int32 i1 = 0; i1 < antipoints.Count; i1++)
                {
                    this._Scale.CalibPoints[i1].Weight = antipoints[i1].Weight;
                    this._Scale.CalibPoints[i1].Adc = antipoints[i1].Adc;
                }

                // A zero equalisation coefficient is replaced by 1.0 for each of the first p
                // channels. Coefficients that are already set are left as they are.
                for (Int32 i1 = 0; i1 < p; i1++)
                {
                    if (this._Scale.EquCoeff[i1] == 0) this._Scale.EquCoeff[i1] = 1.0f;
                }
            }

            return ok;
        }

        /// <summary>
        /// Nothing is sent unless CheckConfig passes and has updated _Scale.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            if (this.CheckConfig())
            {
                // The single-scale send is offered only with several platforms and the checkbox
                // set.
                if (this._Scale.PlatformsNum > 1 && this.uchkSendCurrentScale.Checked)
                {
                    this.OnSendSingleScaleConfiguration(this._Scale);
                }
                else
                {
                    this.OnSendScaleConfiguration(this._Scale);
                }
            }
        }

        /// <summary>
        /// Receive needs no validation, since the host supplies the data and is expected to answer
        /// through SetScaleParams.
        /// </summary>
        private void btnReceive_Click(object sender, EventArgs e)
        {
            this.OnReceiveScaleConfiguration();
        }

        private void OnSendScaleConfiguration(Scale scale)
        {
            if (this.SendScaleConfiguration != null)
            {
                this.SendScaleConfiguration(this, scale);
            }
        }

        private void OnSendSingleScaleConfiguration(Scale scale)
        {
            if (this.SendSingleScaleConfiguration != null)
            {
                this.SendSingleScaleConfiguration(this, scale);
            }
        }

        private void OnStartScaleCalibration(Scale scale)
        {
            if (this.StartScaleCalibration != null)
            {
                this.StartScaleCalibration(this, scale);
            }
        }

        private void OnReceiveScaleConfiguration()
        {
            if (this.ReceiveScaleConfiguration != null)
            {
                this.ReceiveScaleConfiguration(this);
            }
        }

        private void OnCapturePoint(object sender, Int32 point_index)
        {
            if (this.CapturePoint != null)
            {
                this.CapturePoint(sender, point_index);
            }
        }

        /// <summary>
        /// Point 0 is the zero capture. The host answers with SetPointAdc(0, adc), which updates
        /// the zero labels.
        /// </summary>
        private void btnCaptureZero_Click(object sender, EventArgs e)
        {
            this.OnCapturePoint(this, 0);
        }

        /// <summary>
        /// Point -1 is the dead load, 0 is the zero point and 1..n are the rows. A point beyond the
        /// shown rows is ignored. The zero and row paths always compute mV/V, even for digital
        /// channels.
        /// </summary>
        public void SetPointAdc(Int32 point, Int32 adc)
        {
            if (point == -1)
            {
                this.SetDeadLoad(adc);
            }
            else
            {
                if (point == 0)
                {
                    this.lblCalADC0.Text = adc.ToString() + " ADC";
                    this.lblCalmVV0.Text = TallaLin.Scale.AdcTomVV(this._Scale.HwInfoData.ScaleBoard.Adc,
                        adc, this._Scale.IsPrecalibrated,
                        this._Scale.AdcPointsPermVV).ToString("0.00000", new CultureInfo("en")) +
                                           " mV/V";
                }
                else
                {
                    // A point number beyond the rows shown is ignored.
                    if (point - 1 < this._UCalPoints.Count)
                    {
                        this._UCalPoints[point - 1].ADC = adc.ToString() + " ADC";
                        this._UCalPoints[point - 1].mVV = TallaLin.Scale.AdcTomVV(
                                                              this._Scale.HwInfoData.ScaleBoard.Adc, adc,
                                                              this._Scale.IsPrecalibrated,
                                                              this._Scale.AdcPointsPermVV).ToString("0.00000",
                                                                  new CultureInfo("en")) + " mV/V";
                    }
                }
            }
        }

        /// <summary>
        /// The same button either starts calibration or stores the configuration, depending on the
        /// last SetSaveButton call.
        /// </summary>
        private void btnStore_Click(object sender, EventArgs e)
        {
            if (_SaveStartCalibStatus == eSaveStartCalib.StartCalib)
            {
                // In start calibration mode no confirmation is asked, and ADC ordering is not
                // checked.
                if (this.CheckConfig(true))
                {
                    this.OnStartScaleCalibration(this._Scale);
                }
            }
            else
            {
                if (_SaveStartCalibStatus == eSaveStartCalib.Save)
                {
                    // Storing asks the user for confirmation first.
                    if (MessageBox.Show(this._Dictionary.Text("ASK_STORE", "Store indicator's configuration?"),
                            Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                        DialogResult.Yes)
                    {
                        this.OnStore();
                    }
                }
            }
        }

        /// <summary>
        /// The yellow "storing" colour stays until ConfigurationSaved reports the result, and
        /// _Saving stops EnableCommands from repainting the button in the meantime.
        /// </summary>
        private void OnStore()
        {
            if (this.SaveScaleConfiguration != null)
            {
                // The yellow colour and _Saving apply only to the Save mode.
                if (this._SaveStartCalibStatus == eSaveStartCalib.Save)
                {
                    this._Saving = true;
                    this.btnStore.BackColor = START_STORE_BACK_COLOR;
                    this.btnStore.ForeColor = START_STORE_FORE_COLOR;
                }
                this.SaveScaleConfiguration(this, this._SaveStartCalibStatus);
            }
        }

        /// <summary>
        /// On failure the button turns red and the timer restores normal colours after its 1500 ms
        /// interval. _Saving is cleared only then.
        /// </summary>
        public void ConfigurationSaved(Boolean ok)
        {
            if (ok)
            {
                this.btnStore.BackColor = NORMAL_BACK_COLOR;
                this.btnStore.ForeColor = NORMAL_FORE_COLOR;
                this._Saving = false;
            }
            else
            {
                this.btnStore.BackColor = STORE_ERROR_BACK_COLOR;
                this.btnStore.ForeColor = STORE_ERROR_FORE_COLOR;
                // tmrColor was built with a 1500 ms interval, and its tick restores the normal
                // colours.
                this.tmrColor.Enabled = true;
            }
        }

        /// <summary>
        /// Works as a one-shot timer: it disables itself on the first tick, restores the normal
        /// colours and ends the pending store.
        /// </summary>
        private void tmrColor_Tick(object sender, EventArgs e)
        {
            this.tmrColor.Enabled = false;
            this.btnStore.BackColor = NORMAL_BACK_COLOR;
            this.btnStore.ForeColor = NORMAL_FORE_COLOR;
            this._Saving = false;
        }

        /// <summary>
        /// Validates the theoretical calibration inputs and normalises their text to fixed
        /// decimals. Dead load must be at least 0 and below the cell capacity, and an empty field
        /// counts as 0. Sensitivity is checked only for analog cells.
        /// </summary>
        private Boolean CheckThCalibData(out Double lcs_capacity, out Double lcs_sens, out Double deadload, Boolean check_sens)
        {
            Boolean ok = true;
            String msg = "";
            Control toget_focus = null;
            lcs_capacity = 0;
            lcs_sens = 0;
            deadload = 0;
            // The decimals of the selected resolution set the display format written back into the
            // fields when all checks pass.
            Int32 d = TallaLin.Scale.GetDecimalsFromResolution(this.ucbResolution.SelectedText);

            if (this.utxtLCCapacity.TextValue == "")
            {
                msg = this._Dictionary.Text("MISSING_LCS_CAPACITY", "Missing load cells capacity");
                toget_focus = this.utxtLCCapacity;
                ok = false;
            }
            if (ok)
            {
                Double c;
                // A cell capacity must be strictly positive, while a dead load may be 0.
                if (!Double.TryParse(this.utxtLCCapacity.TextValue, NumberStyles.Number, new CultureInfo("en"),
                        out c) || c <= 0)
                {
                    msg = this._Dictionary.Text("WRONG_LCS_CAPACITY", "Wrong load cells capacity value");
                    toget_focus = this.utxtLCCapacity;
                    ok = false;
                }
                else lcs_capacity = c;
            }

            /* serie analogica */
            if (ok && check_sens && this.utxtLCOutput.TextValue == "")
            {
                msg = this._Dictionary.Text("MISSING_LCS_OUTPUT", "Missing load cells output");
                toget_focus = this.utxtLCOutput;
                ok = false;
            }
            if (ok && check_sens)
            {
                Double s;
                if (!Double.TryParse(this.utxtLCOutput.TextValue, NumberStyles.Number, new CultureInfo("en"), out s) || s <= 0)
                {
                    msg = this._Dictionary.Text("WRONG_LCS_OUTPUT", "Wrong load cells output value");
                    toget_focus = this.utxtLCOutput;
                    ok = false;
                }
                else lcs_sens = s;
            }

            // An empty dead load is written into the field as "0" before parsing, so the user sees
            // the value that was used.
            if (ok && this.utxtDaedLoad.TextValue == "") this.utxtDaedLoad.TextValue = "0";
            if (ok)
            {
                Double dl;
                if (!Double.TryParse(this.utxtDaedLoad.TextValue, NumberStyles.Number, new CultureInfo("en"),
                        out dl) || dl < 0 || dl >= lcs_capacity)
                {
                    msg = this._Dictionary.Text("WRONG_DEADLOAD", "Wrong dead load value");
                    toget_focus = this.utxtDaedLoad;
                    ok = false;
                }
                else deadload = dl;
            }

            if (ok)
            {
                String s = "0";
                // Example: with 2 decimals the format is "0.00", so a capacity of 50 is shown as
                // 50.00.
                if (d > 0) s += "." + (new String('0', d));
                this.utxtLCCapacity.TextValue = lcs_capacity.ToString(s, new CultureInfo("en"));
                if (check_sens)
                    this.utxtLCOutput.TextValue = lcs_sens.ToString("0.00000", new CultureInfo("en"));
                // Example: with 2 resolution decimals the dead load format is "0.000".
                s = "0." + (new String('0', d + 1));
                this.utxtDaedLoad.TextValue = deadload.ToString(s, new CultureInfo("en"));
            }
            else
            {
                MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                if (toget_focus != null) toget_focus.Focus();
            }

            return ok;
        }

        /// <summary>
        /// Unlike CheckConfig, this rejects a Max of 0 and reformats the field to the resolution's
        /// decimals.
        /// </summary>
        private Boolean CheckMaxValue(out Double capacity)
        {
            Boolean ok = true;
            String msg = "";
            capacity = 0;

            if (this.utxtMax.TextValue == "")
            {
                msg = this._Dictionary.Text("MISSING_MAX", "Missing Max value");
                ok = false;
            }
            if (ok)
            {
                Double c;
                if (!Double.TryParse(this.utxtMax.TextValue, NumberStyles.Number, new CultureInfo("en"),
                        out c) || c <= 0)
                {
                    msg = this._Dictionary.Text("WRONG_MAX", "Wrong max value");
                    ok = false;
                }
                else capacity = c;
            }

            if (ok)
            {
                Int32 d = TallaLin.Scale.GetDecimalsFromResolution(this.ucbResolution.SelectedText);
                String s = "0";
                // Example: with 3 decimals and a Max of 30.5, the field becomes 30.500.
                if (d > 0) s += "." + (new String('0', d));
                this.utxtMax.TextValue = capacity.ToString(s, new CultureInfo("en"));
            }
            else
            {
                MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.utxtMax.Focus();
            }

            return ok;
        }

        /// <summary>
        /// For digital channels the capacity check multiplies by the selected cell count. Analog
        /// counts as one cell.
        /// </summary>
        private void btnSetThCalib_Click(object sender, EventArgs e)
        {
            Boolean chk_sens = this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog;
            Int32 channels = 1;
            // For digital scales the channel combo counts load cells, so the index plus one is the
            // number of cells.
            if (this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Digital) channels = this.ucbChannels.SelectedIndex + 1;
            Double lcs_capacity; Double lcs_sens; Double deadload;
            if (this.CheckThCalibData(out lcs_capacity, out lcs_sens, out deadload, chk_sens))
            {
                Double max_value;
                if (this.CheckMaxValue(out max_value))
                {
                    // Max above the total cell capacity is allowed only after the user confirms
                    // it.
                    if (max_value > (lcs_capacity * channels))
                    {
                        DialogResult dlgres = MessageBox.Show(this._Dictionary.Text("MAX_GT_LCS_CAPACITY",
                                "Max greater than load cells capacity. Continue?"), Application.ProductName,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (dlgres != DialogResult.Yes)
                            return;
                    }
                    // The decimals are read again from the same resolution that CheckThCalibData
                    // and CheckMaxValue used.
                    Int32 d = TallaLin.Scale.GetDecimalsFromResolution(this.ucbResolution.SelectedText);
                    // Cell capacity uses the same decimals as Max and is truncated. Example: 50.0
                    // kg at 2 decimals gives 5000.
                    Int32 c = (Int32)(lcs_capacity * Math.Pow(10, d));
                    // Sensitivity is sent as an integer with five implied decimals and is rounded
                    // half up. Example: 2.00003 mV/V gives 200003.
                    Int32 s = (Int32)((lcs_sens) * (Math.Pow(10, 5)) + 0.5);
                    // Dead load is scaled with one decimal more than the resolution, matching its
                    // display format in CheckThCalibData. Example: 12.3456 kg at 3 decimals gives
                    // 123456.
                    Int32 dl = (Int32)(deadload * Math.Pow(10, d + 1));
                    this.OnTheoreticalCalibration(c, s, dl);
                }
            }
        }

        /// <summary>
        /// Point -1 stands for the dead load. The host's SetPointAdc(-1, adc) ends in SetDeadLoad.
        /// </summary>
        private void btnCaptureDL_Click(object sender, EventArgs e)
        {
            this.OnCapturePoint(this, -1);
        }

        /// <summary>
        /// Converts a captured ADC value into a dead load using the cell output and capacity typed
        /// by the user. When either field does not hold a number, the dead load is left as it is.
        /// Example: an ADC of half the full-scale value with a 500 kg capacity gives 250.
        /// </summary>
        private void SetDeadLoad(Int32 adc)
        {
            Double sens;
            if (!Double.TryParse(this.utxtLCOutput.TextValue, NumberStyles.Number, new CultureInfo("en"), out sens)) return;
            // Converts the typed cell output in mV/V into the ADC count for a fully loaded cell,
            // with the third argument false. The captured ADC divided by that count is the
            // fraction of capacity.
            Int32 adc1000mV = (TallaLin.Scale.mVVToAdc(this._Scale.HwInfoData.ScaleBoard.Adc, sens, false));
            Double w = ((Double)adc / (Double)(adc1000mV));
            Double max;
            if (!Double.TryParse(this.utxtLCCapacity.TextValue, NumberStyles.Number, new CultureInfo("en"), out max)) return;
            Double plmax = w * max;
            // Dead load is shown with one decimal more than the resolution, to match
            // CheckThCalibData.
            Int32 d = TallaLin.Scale.GetDecimalsFromResolution(this.ucbResolution.SelectedText) + 1;
            String s = "0";
            if (d > 0) s += "." + (new String('0', d));
            this.utxtDaedLoad.TextValue = plmax.ToString(s, new CultureInfo("en"));
        }

        /// <summary>
        /// The picture follows the selection, from 1 to 4 scales, only while the independent mode
        /// picture is enabled.
        /// </summary>
        private void ucbChannels_SelectionChanged(object sender, int selected_index)
        {
            if (this.picIndChsmode.Enabled)
            {
                String im = "1_scale";
                switch (this.ucbChannels.SelectedIndex)
                {
                    case 0: im = "1_scale"; break;
                    case 1: im = "2_scales"; break;
                    case 2: im = "3_scales"; break;
                    case 3: im = "4_scales"; break;
                }

                // An index outside 0 to 3 keeps the 1_scale picture. The picture is loaded from
                // the entry assembly's resources, as in SetJBox.
                Bitmap bmp = new Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources." + im + ".png"));
                picIndChsmode.Image = bmp;
            }
        }

        private void OnEndCalibration()
        {
            if (this.EndCalibration != null) this.EndCalibration(this);
        }

        private void OnCancelCalibration()
        {
            if (this.CancelCalibration != null) this.CancelCalibration(this);
        }

        private void btnEndCalib_Click(object sender, EventArgs e)
        {
            this.OnEndCalibration();
        }

        private void btnCancelCalib_Click(object sender, EventArgs e)
        {
            this.OnCancelCalibration();
        }

        /// <summary>
        /// The end button is shown or hidden only by the host. Its enabled state comes from
        /// EnableButtonsFromScaleStatus.
        /// </summary>
        public void SetEndCalibrationVisibility(Boolean visible)
        {
            this.btnEndCalib.Visible = visible;
        }

        /// <summary>
        /// The cancel button and the backup/restore pair share the same place, so they are always
        /// shown alternately.
        /// </summary>
        public void SetCancelCalibrationVisibility(Boolean visible)
        {
            this.btnCancelCalib.Visible = visible;
            this.btnRestoreConfig.Visible = !visible;
            this.btnBackupConfig.Visible = !visible;
        }

        /// <summary>
        /// Sets the caption and shows the button for either mode. The mode is stored last and
        /// decides what btnStore_Click and OnStore do.
        /// </summary>
        public void SetSaveButton(eSaveStartCalib status)
        {
            switch (status)
            {
                case eSaveStartCalib.Save:
                    this.btnStore.Text = this._Dictionary.Text("STORE", "Store");
                    this.btnStore.Visible = true;
                    break;
                case eSaveStartCalib.StartCalib:
                    this.btnStore.Text = this._Dictionary.Text("START_CALIB", "Start\ncalibration");
                    this.btnStore.Visible = true;
                    break;
            }

            this._SaveStartCalibStatus = status;
        }

        private void OnSetOperativemode()
        {
            // The junction box flag comes from the independent-mode radio's tag. Without a Boolean
            // tag nothing is raised.
            if (this.SetOperativeMode != null && this.picRadIndChsMode.Tag != null && this.picRadIndChsMode.Tag.GetType() == typeof(Boolean))
            {
                Boolean jbox = !(Boolean)this.picRadIndChsMode.Tag;
                // The channel combo index plus one is sent as the count in both modes.
                Int32 ch = this.ucbChannels.SelectedIndex + 1;
                Int32 digc = 0;
                if (this._Scale.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                {
                    // The digital cell type sent is 1-based, so 0 means no selection.
                    digc = this.ucbDigitalCells.SelectedIndex + 1;
                }
                else
                {
                    // Analog junction box mode needs at least two channels.
                    if (jbox && ch < 2)
                    {
                        MessageBox.Show(this._Dictionary.Text("ANALOG_DEP_CH_MIN_CELLS", "Set at least 2 channels"),
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                }
                this.SetOperativeMode(this, jbox, ch, digc);
            }
        }

        private void btnOpmode_Click(object sender, EventArgs e)
        {
            this.OnSetOperativemode();
        }

        /// <summary>
        /// Only Idle allows editing. Capture and theoretical data are allowed only while waiting
        /// for calibration. A point's capture is enabled only when it is the point being
        /// calibrated, and _CalibratingPoint is 1-based.
        /// </summary>
        private void EnableButtonsFromScaleStatus()
        {
            // menable is true only in Idle. It gates every edit control and the mode choice below.
            Boolean menable = this._ScaleStatus == eScaleStatus.Idle;
            this.btnCaptureZero.Enabled = this._ScaleStatus == eScaleStatus.WaitingCalibration;
            this.btnCaptureDL.Enabled = this._ScaleStatus == eScaleStatus.WaitingCalibration;
            this.btnSetThCalib.Enabled = this._ScaleStatus == eScaleStatus.WaitingCalibration;
            if (this._UCalPoints != null && this._UCalPoints.Count > 0)
            {
                for (Int32 i = 0; i < this._UCalPoints.Count; i++)
                {
                    this._UCalPoints[i].EnableCommands(this._ScaleStatus == eScaleStatus.Calibrating && this._CalibratingPoint == i + 1);
                    this._UCalPoints[i].EnableEdit(menable);
                    this._UCalPoints[i].EnableRemove(menable);
                }
            }

            // A single-entry channel list stays disabled.
            this.ucbChannels.Enabled = this.ucbChannels.Items.Count > 1 & menable;
            this.ucbUnit.Enabled = menable;
            this.utxtMax.Enabled = menable;
            this.ucbResolution.Enabled = menable;
            // Unlike the other fields, the cell output box depends only on the channel type, not
            // on the status.
            this.utxtLCOutput.Enabled = this._Scale == null || this._Scale.ChannelsType != TallaLin.Scale.eChannelsType.Digital;

            this.btnNewCalPoint.Enabled = menable;

            this.picRadJBoxMode.Enabled = menable && (this._Scale == null || this._Scale.Operativemode != TallaLin.Scale.eOperativeMode.Scale);
            this.lblJBoxMode.Enabled = menable && (this._Scale == null || this._Scale.Operativemode != TallaLin.Scale.eOperativeMode.Scale);
            this.picJBoxMode.Enabled = menable && (this._Scale == null || this._Scale.Operativemode != TallaLin.Scale.eOperativeMode.Scale);

            this.picRadIndChsMode.Enabled = menable && (this._Scale == null || this._Scale.ChannelsType != TallaLin.Scale.eChannelsType.Digital);
            this.lblIndChsMode.Enabled = menable && (this._Scale == null || this._Scale.ChannelsType != TallaLin.Scale.eChannelsType.Digital);
            this.picIndChsmode.Enabled = menable && (this._Scale == null || this._Scale.ChannelsType != TallaLin.Scale.eChannelsType.Digital);

            // Idle touches neither end nor cancel. WaitingCalibration enables only cancel. The
            // buttons keep whatever state they had before.
            if (this._ScaleStatus == eScaleStatus.Capturing)
            {
                this.EnableButton(this.btnCancelCalib, false);
                this.EnableButton(this.btnEndCalib, false);
            }
            else
            {
                if (this._ScaleStatus == eScaleStatus.Calibrating)
                {
                    this.EnableButton(this.btnCancelCalib, true);
                    this.EnableButton(this.btnEndCalib, true);
                }
                else
                {
                    if (this._ScaleStatus == eScaleStatus.WaitingCalibration)
                        this.EnableButton(this.btnCancelCalib, true);
                }
            }
        }

        public eScaleStatus ScaleStatus
        {
            get { return this._ScaleStatus; }
        }

        /// <summary>
        /// The point is stored before the controls are refreshed, so the row comparison uses the
        /// new value.
        /// </summary>
        public void SetScaleStatus(eScaleStatus status, Int32 calib_point)
        {
            this._ScaleStatus = status;
            this._CalibratingPoint = calib_point;
            this.EnableButtonsFromScaleStatus();
        }

        private void OnTheoreticalCalibration(Int32 capacity, Int32 cell_sens, Int32 dead_load)
        {
            if (this.TheoreticalCalibration != null)
            {
                this.TheoreticalCalibration(this, capacity, cell_sens, dead_load);
            }
        }

        /// <summary>
        /// Sets Store and Receive directly, with the same colours as EnableCommands. Whichever of
        /// the two runs later decides their state.
        /// </summary>
        public void CalibAndRxAllowed(bool allowed)
        {
            Color fcol = Color.Black;
            Color fcol_dis = Color.DarkGray;

            this.btnStore.Enabled = allowed;
            this.btnReceive.Enabled = allowed;
            if (allowed)
            {
                this.btnStore.BackColor = fcol;
                this.btnReceive.BackColor = fcol;
            }
            else
            {
                this.btnStore.BackColor = fcol_dis;
                this.btnReceive.BackColor = fcol_dis;
            }
        }

        /// <summary>
        /// The theoretical section's unit labels follow the selected unit text.
        /// </summary>
        private void ucbUnit_SelectionChanged(object sender, int selected_index)
        {
            this.lblThCalUnit.Text = this.ucbUnit.SelectedText;
            this.lblThCalDLUnit.Text = this.ucbUnit.SelectedText;
        }

        /// <summary>
        /// The handler receives the clone itself, so changes it makes to that object show up in
        /// later sends.
        /// </summary>
        private void OnAdvancedSettings()
        {
            if (this.AdvancedSettings != null)
            {
                this.AdvancedSettings(this, this._Scale);
            }
        }

        private void btnAdvancedSettings_Click(object sender, EventArgs e)
        {
            this.OnAdvancedSettings();
        }

        /// <summary>
        /// The speed and time fields are copied only when the current value is not negative. The
        /// peak filter is copied only when both sides have one.
        /// </summary>
        public void SetAdvancedPaarameters(Scale scale)
        {
            // Copies the advanced fields from the given scale into the clone. Each copy is guarded
            // by the clone's own current value, as described in the summary.
            this._Scale.AutoZeromode = scale.AutoZeromode;
            this._Scale.AutoZeroPerc = scale.AutoZeroPerc;
            this._Scale.ZeroPerc = scale.ZeroPerc;
            this._Scale.ZeroTrackingDivisions = scale.ZeroTrackingDivisions;
            if (this._Scale.ZeroTrackingSpeed >= 0) this._Scale.ZeroTrackingSpeed = scale.ZeroTrackingSpeed;

            this._Scale.StabilityDivisions = scale.StabilityDivisions;
            if (this._Scale.StabilityDetectionTime >= 0) this._Scale.StabilityDetectionTime = scale.StabilityDetectionTime;
            if (this._Scale.StabilityFilterTime >= 0) this._Scale.StabilityFilterTime = scale.StabilityFilterTime;

            // The peak filter is cloned rather than shared, so later edits to the argument do not
            // reach _Scale.
            if (this._Scale.PeakFilterValue != null && scale.PeakFilterValue != null) this._Scale.PeakFilterValue = scale.PeakFilterValue.Clone();
        }

        /// <summary>
        /// Backup asks the host to receive the setup from the device, while restore sends the
        /// current _Scale.
        /// </summary>
        private void btnBackupConfig_Click(object sender, EventArgs e)
        {
            this.OnReceiveSetup();
        }

        private void btnRestoreConfig_Click(object sender, EventArgs e)
        {
            this.OnSendSetup();
        }

        private void OnSendSetup()
        {
            if (this.SendScaleSetup != null)
            {
                this.SendScaleSetup(this, _Scale);
            }
        }

        private void OnReceiveSetup()
        {
            if (this.ReceiveScaleSetup != null)
            {
                this.ReceiveScaleSetup(this);
            }
        }

        /// <summary>
        /// Disposing components also disposes tmrColor, which was created inside that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the fixed layout and wires most handlers. The designer row sits at Y 40 with
        /// height 38, the values RemoveCalPoint uses for spacing. Store, end and cancel start
        /// hidden until the host shows them. Backup and restore start hidden until UScale_Load, and
        /// the send-current-scale checkbox until SetScaleParams. tmrColor gets its 1500 ms interval
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UScale));
            this.tmrColor = new System.Windows.Forms.Timer(this.components);
            this.lblDigitalCells = new System.Windows.Forms.Label();
            this.ucbDigitalCells = new TallaLin.BaseUserControls.UComboBox();
            this.btnOpmode = new System.Windows.Forms.Button();
            this.btnCancelCalib = new System.Windows.Forms.Button();
            this.btnEndCalib = new System.Windows.Forms.Button();
            this.btnSetThCalib = new System.Windows.Forms.Button();
            this.btnStore = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnReceive = new System.Windows.Forms.Button();
            this.pnlCapPoints = new System.Windows.Forms.Panel();
            this.pnlNewCalPoint = new System.Windows.Forms.Panel();
            this.lblNewCalPoint = new System.Windows.Forms.Label();
            this.btnNewCalPoint = new System.Windows.Forms.Button();
            this.uCalPoint1 = new XSpeedTool.UCalPoint();
            this.lblCalADC0 = new System.Windows.Forms.Label();
            this.lblCalmVV0 = new System.Windows.Forms.Label();
            this.btnCaptureZero = new System.Windows.Forms.Button();
            this.lblZeroWeight = new System.Windows.Forms.Label();
            this.lblIndexZero = new System.Windows.Forms.Label();
            this.btnCaptureDL = new System.Windows.Forms.Button();
            this.lblCaptureDL = new System.Windows.Forms.Label();
            this.lblThCalDLUnit = new System.Windows.Forms.Label();
            this.utxtDaedLoad = new TallaLin.BaseUserControls.UTextBox();
            this.lblDeadLoad = new System.Windows.Forms.Label();
            this.lblThCalSensUnit = new System.Windows.Forms.Label();
            this.utxtLCOutput = new TallaLin.BaseUserControls.UTextBox();
            this.lblLCOutput = new System.Windows.Forms.Label();
            this.lblThCalUnit = new System.Windows.Forms.Label();
            this.utxtLCCapacity = new TallaLin.BaseUserControls.UTextBox();
            this.lblLCCapacity = new System.Windows.Forms.Label();
            this.lblChannels = new System.Windows.Forms.Label();
            this.ucbChannels = new TallaLin.BaseUserControls.UComboBox();
            this.utxtMax = new TallaLin.BaseUserControls.UTextBox();
            this.lblMax = new System.Windows.Forms.Label();
            this.lblResolution = new System.Windows.Forms.Label();
            this.ucbResolution = new TallaLin.BaseUserControls.UComboBox();
            this.lblUnit = new System.Windows.Forms.Label();
            this.ucbUnit = new TallaLin.BaseUserControls.UComboBox();
            this.lblTheoreticalAdjustment = new System.Windows.Forms.Label();
            this.lblAdjustment = new System.Windows.Forms.Label();
            this.lblScaleSettings = new System.Windows.Forms.Label();
            this.lblIndChsMode = new System.Windows.Forms.Label();
            this.lblJBoxMode = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picIndChsmode = new System.Windows.Forms.PictureBox();
            this.picJBoxMode = new System.Windows.Forms.PictureBox();
            this.picRadIndChsMode = new System.Windows.Forms.PictureBox();
            this.picRadJBoxMode = new System.Windows.Forms.PictureBox();
            this.picTool = new System.Windows.Forms.PictureBox();
            this.btnAdvancedSettings = new System.Windows.Forms.Button();
            this.uchkSendCurrentScale = new TallaLin.BaseUserControls.UCheckBox();
            this.btnRestoreConfig = new System.Windows.Forms.Button();
            this.btnBackupConfig = new System.Windows.Forms.Button();
            this.pnlCapPoints.SuspendLayout();
            this.pnlNewCalPoint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIndChsmode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJBoxMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRadIndChsMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRadJBoxMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrColor
            // 
            this.tmrColor.Interval = 1500;
            this.tmrColor.Tick += new System.EventHandler(this.tmrColor_Tick);
            // 
            // lblDigitalCells
            // 
            this.lblDigitalCells.AutoSize = true;
            this.lblDigitalCells.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDigitalCells.Location = new System.Drawing.Point(9, 153);
            this.lblDigitalCells.Name = "lblDigitalCells";
            this.lblDigitalCells.Size = new System.Drawing.Size(76, 16);
            this.lblDigitalCells.TabIndex = 52;
            this.lblDigitalCells.Text = "Digital cells";
            this.lblDigitalCells.Visible = false;
            // 
            // ucbDigitalCells
            // 
            this.ucbDigitalCells.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.ucbDigitalCells.EventDisabled = false;
            this.ucbDigitalCells.Id = null;
            this.ucbDigitalCells.Location = new System.Drawing.Point(162, 147);
            this.ucbDigitalCells.Name = "ucbDigitalCells";
            this.ucbDigitalCells.SelectedIndex = 0;
            this.ucbDigitalCells.SelectedText = "Value";
            this.ucbDigitalCells.Size = new System.Drawing.Size(102, 30);
            this.ucbDigitalCells.TabIndex = 51;
            this.ucbDigitalCells.Visible = false;
            // 
            // btnOpmode
            // 
            this.btnOpmode.BackColor = System.Drawing.Color.Black;
            this.btnOpmode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOpmode.FlatAppearance.BorderSize = 0;
            this.btnOpmode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpmode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOpmode.ForeColor = System.Drawing.Color.White;
            this.btnOpmode.Location = new System.Drawing.Point(644, 151);
            this.btnOpmode.Name = "btnOpmode";
            this.btnOpmode.Size = new System.Drawing.Size(125, 25);
            this.btnOpmode.TabIndex = 50;
            this.btnOpmode.Text = "Set mode";
            this.btnOpmode.UseVisualStyleBackColor = false;
            this.btnOpmode.Click += new System.EventHandler(this.btnOpmode_Click);
            // 
            // btnCancelCalib
            // 
            this.btnCancelCalib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancelCalib.BackColor = System.Drawing.Color.Black;
            this.btnCancelCalib.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelCalib.FlatAppearance.BorderSize = 0;
            this.btnCancelCalib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelCalib.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelCalib.ForeColor = System.Drawing.Color.White;
            this.btnCancelCalib.Location = new System.Drawing.Point(431, 523);
            this.btnCancelCalib.Name = "btnCancelCalib";
            this.btnCancelCalib.Size = new System.Drawing.Size(181, 25);
            this.btnCancelCalib.TabIndex = 49;
            this.btnCancelCalib.Text = "Cancel calibration";
            this.btnCancelCalib.UseVisualStyleBackColor = false;
            this.btnCancelCalib.Visible = false;
            this.btnCancelCalib.Click += new System.EventHandler(this.btnCancelCalib_Click);
            // 
            // btnEndCalib
            // 
            this.btnEndCalib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEndCalib.BackColor = System.Drawing.Color.Black;
            this.btnEndCalib.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEndCalib.FlatAppearance.BorderSize = 0;
            this.btnEndCalib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEndCalib.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEndCalib.ForeColor = System.Drawing.Color.White;
            this.btnEndCalib.Location = new System.Drawing.Point(240, 523);
            this.btnEndCalib.Name = "btnEndCalib";
            this.btnEndCalib.Size = new System.Drawing.Size(181, 25);
            this.btnEndCalib.TabIndex = 48;
            this.btnEndCalib.Text = "End calibration";
            this.btnEndCalib.UseVisualStyleBackColor = false;
            this.btnEndCalib.Visible = false;
            this.btnEndCalib.Click += new System.EventHandler(this.btnEndCalib_Click);
            // 
            // btnSetThCalib
            // 
            this.btnSetThCalib.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnSetThCalib.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSetThCalib.FlatAppearance.BorderSize = 0;
            this.btnSetThCalib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetThCalib.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSetThCalib.ForeColor = System.Drawing.Color.White;
            this.btnSetThCalib.Location = new System.Drawing.Point(670, 413);
            this.btnSetThCalib.Name = "btnSetThCalib";
            this.btnSetThCalib.Size = new System.Drawing.Size(87, 31);
            this.btnSetThCalib.TabIndex = 45;
            this.btnSetThCalib.Text = "Set data";
            this.btnSetThCalib.UseVisualStyleBackColor = false;
            this.btnSetThCalib.Click += new System.EventHandler(this.btnSetThCalib_Click);
            // 
            // btnStore
            // 
            this.btnStore.BackColor = System.Drawing.Color.Black;
            this.btnStore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnStore.FlatAppearance.BorderSize = 0;
            this.btnStore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStore.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStore.ForeColor = System.Drawing.Color.White;
            this.btnStore.Location = new System.Drawing.Point(335, 151);
            this.btnStore.Name = "btnStore";
            this.btnStore.Size = new System.Drawing.Size(181, 25);
            this.btnStore.TabIndex = 44;
            this.btnStore.Text = "Start calibration";
            this.btnStore.UseVisualStyleBackColor = false;
            this.btnStore.Visible = false;
            this.btnStore.Click += new System.EventHandler(this.btnStore_Click);
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.BackColor = System.Drawing.Color.Black;
            this.btnSend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSend.FlatAppearance.BorderSize = 0;
            this.btnSend.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSend.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSend.ForeColor = System.Drawing.Color.White;
            this.btnSend.Location = new System.Drawing.Point(644, 523);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(95, 25);
            this.btnSend.TabIndex = 43;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = false;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnReceive
            // 
            this.btnReceive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReceive.BackColor = System.Drawing.Color.Black;
            this.btnReceive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReceive.FlatAppearance.BorderSize = 0;
            this.btnReceive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReceive.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReceive.ForeColor = System.Drawing.Color.White;
            this.btnReceive.Location = new System.Drawing.Point(745, 523);
            this.btnReceive.Name = "btnReceive";
            this.btnReceive.Size = new System.Drawing.Size(95, 25);
            this.btnReceive.TabIndex = 42;
            this.btnReceive.Text = "Receive";
            this.btnReceive.UseVisualStyleBackColor = false;
            this.btnReceive.Click += new System.EventHandler(this.btnReceive_Click);
            // 
            // pnlCapPoints
            // 
            this.pnlCapPoints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlCapPoints.AutoScroll = true;
            this.pnlCapPoints.Controls.Add(this.pnlNewCalPoint);
            this.pnlCapPoints.Controls.Add(this.uCalPoint1);
            this.pnlCapPoints.Controls.Add(this.lblCalADC0);
            this.pnlCapPoints.Controls.Add(this.lblCalmVV0);
            this.pnlCapPoints.Controls.Add(this.btnCaptureZero);
            this.pnlCapPoints.Controls.Add(this.lblZeroWeight);
            this.pnlCapPoints.Controls.Add(this.lblIndexZero);
            this.pnlCapPoints.Location = new System.Drawing.Point(278, 230);
            this.pnlCapPoints.Name = "pnlCapPoints";
            this.pnlCapPoints.Size = new System.Drawing.Size(299, 270);
            this.pnlCapPoints.TabIndex = 41;
            // 
            // pnlNewCalPoint
            // 
            this.pnlNewCalPoint.Controls.Add(this.lblNewCalPoint);
            this.pnlNewCalPoint.Controls.Add(this.btnNewCalPoint);
            this.pnlNewCalPoint.Location = new System.Drawing.Point(3, 83);
            this.pnlNewCalPoint.Name = "pnlNewCalPoint";
            this.pnlNewCalPoint.Size = new System.Drawing.Size(292, 22);
            this.pnlNewCalPoint.TabIndex = 52;
            this.pnlNewCalPoint.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlNewCalPoint_MouseMove);
            // 
            // lblNewCalPoint
            // 
            this.lblNewCalPoint.AutoSize = true;
            this.lblNewCalPoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNewCalPoint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblNewCalPoint.Location = new System.Drawing.Point(29, 3);
            this.lblNewCalPoint.Name = "lblNewCalPoint";
            this.lblNewCalPoint.Size = new System.Drawing.Size(75, 16);
            this.lblNewCalPoint.TabIndex = 54;
            this.lblNewCalPoint.Text = "Add a point";
            // 
            // btnNewCalPoint
            // 
            this.btnNewCalPoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnNewCalPoint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNewCalPoint.FlatAppearance.BorderSize = 0;
            this.btnNewCalPoint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNewCalPoint.Image = ((System.Drawing.Image)(resources.GetObject("btnNewCalPoint.Image")));
            this.btnNewCalPoint.Location = new System.Drawing.Point(1, 1);
            this.btnNewCalPoint.Name = "btnNewCalPoint";
            this.btnNewCalPoint.Size = new System.Drawing.Size(18, 18);
            this.btnNewCalPoint.TabIndex = 53;
            this.btnNewCalPoint.UseVisualStyleBackColor = true;
            this.btnNewCalPoint.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnNewCalPoint_MouseClick);
            this.btnNewCalPoint.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnNewCalPoint_MouseDown);
            this.btnNewCalPoint.MouseLeave += new System.EventHandler(this.btnNewCalPoint_MouseLeave);
            this.btnNewCalPoint.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnNewCalPoint_MouseMove);
            this.btnNewCalPoint.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnNewCalPoint_MouseUp);
            // 
            // uCalPoint1
            // 
            this.uCalPoint1.ADC = "2045792 ADC";
            this.uCalPoint1.CalWeight = "";
            this.uCalPoint1.DictionaryObj = null;
            this.uCalPoint1.Index = "1";
            this.uCalPoint1.Location = new System.Drawing.Point(3, 40);
            this.uCalPoint1.mVV = "2.01584 mV/V";
            this.uCalPoint1.Name = "uCalPoint1";
            this.uCalPoint1.Size = new System.Drawing.Size(292, 38);
            this.uCalPoint1.TabIndex = 51;
            // 
            // lblCalADC0
            // 
            this.lblCalADC0.AutoSize = true;
            this.lblCalADC0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCalADC0.ForeColor = System.Drawing.Color.DimGray;
            this.lblCalADC0.Location = new System.Drawing.Point(188, 19);
            this.lblCalADC0.Name = "lblCalADC0";
            this.lblCalADC0.Size = new System.Drawing.Size(38, 13);
            this.lblCalADC0.TabIndex = 44;
            this.lblCalADC0.Text = "0 ADC";
            // 
            // lblCalmVV0
            // 
            this.lblCalmVV0.AutoSize = true;
            this.lblCalmVV0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCalmVV0.ForeColor = System.Drawing.Color.DimGray;
            this.lblCalmVV0.Location = new System.Drawing.Point(188, 2);
            this.lblCalmVV0.Name = "lblCalmVV0";
            this.lblCalmVV0.Size = new System.Drawing.Size(76, 13);
            this.lblCalmVV0.TabIndex = 43;
            this.lblCalmVV0.Text = "0.00000 mV/V";
            // 
            // btnCaptureZero
            // 
            this.btnCaptureZero.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnCaptureZero.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCaptureZero.FlatAppearance.BorderSize = 0;
            this.btnCaptureZero.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCaptureZero.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCaptureZero.ForeColor = System.Drawing.Color.White;
            this.btnCaptureZero.Location = new System.Drawing.Point(94, 3);
            this.btnCaptureZero.Name = "btnCaptureZero";
            this.btnCaptureZero.Size = new System.Drawing.Size(87, 31);
            this.btnCaptureZero.TabIndex = 42;
            this.btnCaptureZero.Text = "Capture";
            this.btnCaptureZero.UseVisualStyleBackColor = false;
            this.btnCaptureZero.Click += new System.EventHandler(this.btnCaptureZero_Click);
            // 
            // lblZeroWeight
            // 
            this.lblZeroWeight.AutoSize = true;
            this.lblZeroWeight.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblZeroWeight.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblZeroWeight.Location = new System.Drawing.Point(39, 9);
            this.lblZeroWeight.Name = "lblZeroWeight";
            this.lblZeroWeight.Size = new System.Drawing.Size(38, 16);
            this.lblZeroWeight.TabIndex = 41;
            this.lblZeroWeight.Text = "0.000";
            // 
            // lblIndexZero
            // 
            this.lblIndexZero.AutoSize = true;
            this.lblIndexZero.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIndexZero.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblIndexZero.Location = new System.Drawing.Point(8, 9);
            this.lblIndexZero.Name = "lblIndexZero";
            this.lblIndexZero.Size = new System.Drawing.Size(14, 16);
            this.lblIndexZero.TabIndex = 40;
            this.lblIndexZero.Text = "0";
            // 
            // btnCaptureDL
            // 
            this.btnCaptureDL.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnCaptureDL.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCaptureDL.FlatAppearance.BorderSize = 0;
            this.btnCaptureDL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCaptureDL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCaptureDL.ForeColor = System.Drawing.Color.White;
            this.btnCaptureDL.Location = new System.Drawing.Point(713, 365);
            this.btnCaptureDL.Name = "btnCaptureDL";
            this.btnCaptureDL.Size = new System.Drawing.Size(87, 31);
            this.btnCaptureDL.TabIndex = 29;
            this.btnCaptureDL.Text = "Zero adj";
            this.btnCaptureDL.UseVisualStyleBackColor = false;
            this.btnCaptureDL.Click += new System.EventHandler(this.btnCaptureDL_Click);
            // 
            // lblCaptureDL
            // 
            this.lblCaptureDL.AutoSize = true;
            this.lblCaptureDL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaptureDL.Location = new System.Drawing.Point(589, 371);
            this.lblCaptureDL.Name = "lblCaptureDL";
            this.lblCaptureDL.Size = new System.Drawing.Size(119, 16);
            this.lblCaptureDL.TabIndex = 28;
            this.lblCaptureDL.Text = "Capture dead load";
            // 
            // lblThCalDLUnit
            // 
            this.lblThCalDLUnit.AutoSize = true;
            this.lblThCalDLUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblThCalDLUnit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblThCalDLUnit.Location = new System.Drawing.Point(808, 326);
            this.lblThCalDLUnit.Name = "lblThCalDLUnit";
            this.lblThCalDLUnit.Size = new System.Drawing.Size(22, 16);
            this.lblThCalDLUnit.TabIndex = 27;
            this.lblThCalDLUnit.Text = "kg";
            // 
            // utxtDaedLoad
            // 
            this.utxtDaedLoad.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtDaedLoad.Id = null;
            this.utxtDaedLoad.Location = new System.Drawing.Point(713, 322);
            this.utxtDaedLoad.Name = "utxtDaedLoad";
            this.utxtDaedLoad.Size = new System.Drawing.Size(87, 26);
            this.utxtDaedLoad.TabIndex = 26;
            this.utxtDaedLoad.TextValue = "";
            // 
            // lblDeadLoad
            // 
            this.lblDeadLoad.AutoSize = true;
            this.lblDeadLoad.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeadLoad.Location = new System.Drawing.Point(589, 326);
            this.lblDeadLoad.Name = "lblDeadLoad";
            this.lblDeadLoad.Size = new System.Drawing.Size(100, 16);
            this.lblDeadLoad.TabIndex = 25;
            this.lblDeadLoad.Text = "Input dead load";
            // 
            // lblThCalSensUnit
            // 
            this.lblThCalSensUnit.AutoSize = true;
            this.lblThCalSensUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblThCalSensUnit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblThCalSensUnit.Location = new System.Drawing.Point(808, 283);
            this.lblThCalSensUnit.Name = "lblThCalSensUnit";
            this.lblThCalSensUnit.Size = new System.Drawing.Size(40, 16);
            this.lblThCalSensUnit.TabIndex = 24;
            this.lblThCalSensUnit.Text = "mV/V";
            // 
            // utxtLCOutput
            // 
            this.utxtLCOutput.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtLCOutput.Id = null;
            this.utxtLCOutput.Location = new System.Drawing.Point(713, 279);
            this.utxtLCOutput.Name = "utxtLCOutput";
            this.utxtLCOutput.Size = new System.Drawing.Size(87, 26);
            this.utxtLCOutput.TabIndex = 23;
            this.utxtLCOutput.TextValue = "";
            // 
            // lblLCOutput
            // 
            this.lblLCOutput.AutoSize = true;
            this.lblLCOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLCOutput.Location = new System.Drawing.Point(589, 283);
            this.lblLCOutput.Name = "lblLCOutput";
            this.lblLCOutput.Size = new System.Drawing.Size(108, 16);
            this.lblLCOutput.TabIndex = 22;
            this.lblLCOutput.Text = "Load cells output";
            // 
            // lblThCalUnit
            // 
            this.lblThCalUnit.AutoSize = true;
            this.lblThCalUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblThCalUnit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblThCalUnit.Location = new System.Drawing.Point(808, 236);
            this.lblThCalUnit.Name = "lblThCalUnit";
            this.lblThCalUnit.Size = new System.Drawing.Size(22, 16);
            this.lblThCalUnit.TabIndex = 21;
            this.lblThCalUnit.Text = "kg";
            // 
            // utxtLCCapacity
            // 
            this.utxtLCCapacity.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtLCCapacity.Id = null;
            this.utxtLCCapacity.Location = new System.Drawing.Point(713, 232);
            this.utxtLCCapacity.Name = "utxtLCCapacity";
            this.utxtLCCapacity.Size = new System.Drawing.Size(87, 26);
            this.utxtLCCapacity.TabIndex = 20;
            this.utxtLCCapacity.TextValue = "";
            // 
            // lblLCCapacity
            // 
            this.lblLCCapacity.AutoSize = true;
            this.lblLCCapacity.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLCCapacity.Location = new System.Drawing.Point(589, 236);
            this.lblLCCapacity.Name = "lblLCCapacity";
            this.lblLCCapacity.Size = new System.Drawing.Size(123, 16);
            this.lblLCCapacity.TabIndex = 19;
            this.lblLCCapacity.Text = "Load cells capacity";
            // 
            // lblChannels
            // 
            this.lblChannels.AutoSize = true;
            this.lblChannels.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblChannels.Location = new System.Drawing.Point(584, 87);
            this.lblChannels.Name = "lblChannels";
            this.lblChannels.Size = new System.Drawing.Size(126, 16);
            this.lblChannels.TabIndex = 18;
            this.lblChannels.Text = "Number of channels";
            // 
            // ucbChannels
            // 
            this.ucbChannels.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.ucbChannels.EventDisabled = false;
            this.ucbChannels.Id = null;
            this.ucbChannels.Location = new System.Drawing.Point(737, 81);
            this.ucbChannels.Name = "ucbChannels";
            this.ucbChannels.SelectedIndex = 0;
            this.ucbChannels.SelectedText = "Value";
            this.ucbChannels.Size = new System.Drawing.Size(102, 30);
            this.ucbChannels.TabIndex = 17;
            this.ucbChannels.SelectionChanged += new TallaLin.BaseUserControls.UComboBox.SelectionChangedDelegate(this.ucbChannels_SelectionChanged);
            // 
            // utxtMax
            // 
            this.utxtMax.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtMax.Id = null;
            this.utxtMax.Location = new System.Drawing.Point(160, 275);
            this.utxtMax.Name = "utxtMax";
            this.utxtMax.Size = new System.Drawing.Size(102, 26);
            this.utxtMax.TabIndex = 16;
            this.utxtMax.TextValue = "";
            // 
            // lblMax
            // 
            this.lblMax.AutoSize = true;
            this.lblMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMax.Location = new System.Drawing.Point(7, 279);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(32, 16);
            this.lblMax.TabIndex = 15;
            this.lblMax.Text = "Max";
            // 
            // lblResolution
            // 
            this.lblResolution.AutoSize = true;
            this.lblResolution.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblResolution.Location = new System.Drawing.Point(7, 322);
            this.lblResolution.Name = "lblResolution";
            this.lblResolution.Size = new System.Drawing.Size(71, 16);
            this.lblResolution.TabIndex = 14;
            this.lblResolution.Text = "Resolution";
            // 
            // ucbResolution
            // 
            this.ucbResolution.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.ucbResolution.EventDisabled = false;
            this.ucbResolution.Id = null;
            this.ucbResolution.Location = new System.Drawing.Point(160, 316);
            this.ucbResolution.Name = "ucbResolution";
            this.ucbResolution.SelectedIndex = 0;
            this.ucbResolution.SelectedText = "Value";
            this.ucbResolution.Size = new System.Drawing.Size(102, 30);
            this.ucbResolution.TabIndex = 13;
            // 
            // lblUnit
            // 
            this.lblUnit.AutoSize = true;
            this.lblUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnit.Location = new System.Drawing.Point(7, 236);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(30, 16);
            this.lblUnit.TabIndex = 12;
            this.lblUnit.Text = "Unit";
            // 
            // ucbUnit
            // 
            this.ucbUnit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.ucbUnit.EventDisabled = false;
            this.ucbUnit.Id = null;
            this.ucbUnit.Location = new System.Drawing.Point(160, 230);
            this.ucbUnit.Name = "ucbUnit";
            this.ucbUnit.SelectedIndex = 0;
            this.ucbUnit.SelectedText = "Value";
            this.ucbUnit.Size = new System.Drawing.Size(102, 30);
            this.ucbUnit.TabIndex = 11;
            this.ucbUnit.SelectionChanged += new TallaLin.BaseUserControls.UComboBox.SelectionChangedDelegate(this.ucbUnit_SelectionChanged);
            // 
            // lblTheoreticalAdjustment
            // 
            this.lblTheoreticalAdjustment.BackColor = System.Drawing.Color.Gray;
            this.lblTheoreticalAdjustment.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTheoreticalAdjustment.ForeColor = System.Drawing.Color.White;
            this.lblTheoreticalAdjustment.Location = new System.Drawing.Point(584, 188);
            this.lblTheoreticalAdjustment.Name = "lblTheoreticalAdjustment";
            this.lblTheoreticalAdjustment.Size = new System.Drawing.Size(260, 25);
            this.lblTheoreticalAdjustment.TabIndex = 10;
            this.lblTheoreticalAdjustment.Text = "Theoretical adjustment";
            this.lblTheoreticalAdjustment.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAdjustment
            // 
            this.lblAdjustment.BackColor = System.Drawing.Color.Gray;
            this.lblAdjustment.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAdjustment.ForeColor = System.Drawing.Color.White;
            this.lblAdjustment.Location = new System.Drawing.Point(278, 188);
            this.lblAdjustment.Name = "lblAdjustment";
            this.lblAdjustment.Size = new System.Drawing.Size(295, 25);
            this.lblAdjustment.TabIndex = 9;
            this.lblAdjustment.Text = "Adjustment";
            this.lblAdjustment.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblScaleSettings
            // 
            this.lblScaleSettings.BackColor = System.Drawing.Color.Gray;
            this.lblScaleSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScaleSettings.ForeColor = System.Drawing.Color.White;
            this.lblScaleSettings.Location = new System.Drawing.Point(4, 188);
            this.lblScaleSettings.Name = "lblScaleSettings";
            this.lblScaleSettings.Size = new System.Drawing.Size(260, 25);
            this.lblScaleSettings.TabIndex = 8;
            this.lblScaleSettings.Text = "Scale settings";
            this.lblScaleSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblIndChsMode
            // 
            this.lblIndChsMode.AutoSize = true;
            this.lblIndChsMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblIndChsMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIndChsMode.Location = new System.Drawing.Point(253, 34);
            this.lblIndChsMode.Name = "lblIndChsMode";
            this.lblIndChsMode.Size = new System.Drawing.Size(192, 18);
            this.lblIndChsMode.TabIndex = 5;
            this.lblIndChsMode.Text = "Independent channels mode";
            // 
            // lblJBoxMode
            // 
            this.lblJBoxMode.AutoSize = true;
            this.lblJBoxMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblJBoxMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblJBoxMode.Location = new System.Drawing.Point(31, 34);
            this.lblJBoxMode.Name = "lblJBoxMode";
            this.lblJBoxMode.Size = new System.Drawing.Size(134, 18);
            this.lblJBoxMode.TabIndex = 4;
            this.lblJBoxMode.Text = "Junction box mode";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(34, 7);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(54, 20);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Scale";
            // 
            // picIndChsmode
            // 
            this.picIndChsmode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picIndChsmode.Image = global::XSpeedTool.Properties.Resources._1_scale;
            this.picIndChsmode.Location = new System.Drawing.Point(306, 63);
            this.picIndChsmode.Name = "picIndChsmode";
            this.picIndChsmode.Size = new System.Drawing.Size(80, 80);
            this.picIndChsmode.TabIndex = 7;
            this.picIndChsmode.TabStop = false;
            // 
            // picJBoxMode
            // 
            this.picJBoxMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picJBoxMode.Image = global::XSpeedTool.Properties.Resources.junction_box_mode;
            this.picJBoxMode.Location = new System.Drawing.Point(44, 63);
            this.picJBoxMode.Name = "picJBoxMode";
            this.picJBoxMode.Size = new System.Drawing.Size(80, 76);
            this.picJBoxMode.TabIndex = 6;
            this.picJBoxMode.TabStop = false;
            // 
            // picRadIndChsMode
            // 
            this.picRadIndChsMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picRadIndChsMode.Image = global::XSpeedTool.Properties.Resources.Round_active_checkbox;
            this.picRadIndChsMode.Location = new System.Drawing.Point(234, 37);
            this.picRadIndChsMode.Name = "picRadIndChsMode";
            this.picRadIndChsMode.Size = new System.Drawing.Size(13, 13);
            this.picRadIndChsMode.TabIndex = 3;
            this.picRadIndChsMode.TabStop = false;
            // 
            // picRadJBoxMode
            // 
            this.picRadJBoxMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picRadJBoxMode.Image = global::XSpeedTool.Properties.Resources.Round_Checkbox;
            this.picRadJBoxMode.Location = new System.Drawing.Point(12, 37);
            this.picRadJBoxMode.Name = "picRadJBoxMode";
            this.picRadJBoxMode.Size = new System.Drawing.Size(13, 13);
            this.picRadJBoxMode.TabIndex = 2;
            this.picRadJBoxMode.TabStop = false;
            // 
            // picTool
            // 
            this.picTool.Image = global::XSpeedTool.Properties.Resources.scale_black;
            this.picTool.Location = new System.Drawing.Point(10, 11);
            this.picTool.Name = "picTool";
            this.picTool.Size = new System.Drawing.Size(15, 11);
            this.picTool.TabIndex = 0;
            this.picTool.TabStop = false;
            // 
            // btnAdvancedSettings
            // 
            this.btnAdvancedSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdvancedSettings.BackColor = System.Drawing.Color.Black;
            this.btnAdvancedSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAdvancedSettings.FlatAppearance.BorderSize = 0;
            this.btnAdvancedSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvancedSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAdvancedSettings.ForeColor = System.Drawing.Color.White;
            this.btnAdvancedSettings.Location = new System.Drawing.Point(7, 523);
            this.btnAdvancedSettings.Name = "btnAdvancedSettings";
            this.btnAdvancedSettings.Size = new System.Drawing.Size(181, 25);
            this.btnAdvancedSettings.TabIndex = 53;
            this.btnAdvancedSettings.Text = "Advanced settings";
            this.btnAdvancedSettings.UseVisualStyleBackColor = false;
            this.btnAdvancedSettings.Click += new System.EventHandler(this.btnAdvancedSettings_Click);
            // 
            // uchkSendCurrentScale
            // 
            this.uchkSendCurrentScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uchkSendCurrentScale.Checked = false;
            this.uchkSendCurrentScale.Id = null;
            this.uchkSendCurrentScale.Location = new System.Drawing.Point(640, 491);
            this.uchkSendCurrentScale.Name = "uchkSendCurrentScale";
            this.uchkSendCurrentScale.Size = new System.Drawing.Size(200, 26);
            this.uchkSendCurrentScale.TabIndex = 119;
            this.uchkSendCurrentScale.TextValue = "Send current scale only";
            this.uchkSendCurrentScale.Visible = false;
            // 
            // btnRestoreConfig
            // 
            this.btnRestoreConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRestoreConfig.BackColor = System.Drawing.Color.Black;
            this.btnRestoreConfig.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRestoreConfig.FlatAppearance.BorderSize = 0;
            this.btnRestoreConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRestoreConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRestoreConfig.ForeColor = System.Drawing.Color.White;
            this.btnRestoreConfig.Location = new System.Drawing.Point(431, 491);
            this.btnRestoreConfig.Name = "btnRestoreConfig";
            this.btnRestoreConfig.Size = new System.Drawing.Size(181, 25);
            this.btnRestoreConfig.TabIndex = 121;
            this.btnRestoreConfig.Text = "Restore configuration";
            this.btnRestoreConfig.UseVisualStyleBackColor = false;
            this.btnRestoreConfig.Visible = false;
            this.btnRestoreConfig.Click += new System.EventHandler(this.btnRestoreConfig_Click);
            // 
            // btnBackupConfig
            // 
            this.btnBackupConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBackupConfig.BackColor = System.Drawing.Color.Black;
            this.btnBackupConfig.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBackupConfig.FlatAppearance.BorderSize = 0;
            this.btnBackupConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBackupConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBackupConfig.ForeColor = System.Drawing.Color.White;
            this.btnBackupConfig.Location = new System.Drawing.Point(240, 491);
            this.btnBackupConfig.Name = "btnBackupConfig";
            this.btnBackupConfig.Size = new System.Drawing.Size(181, 25);
            this.btnBackupConfig.TabIndex = 120;
            this.btnBackupConfig.Text = "Backup configuration";
            this.btnBackupConfig.UseVisualStyleBackColor = false;
            this.btnBackupConfig.Visible = false;
            this.btnBackupConfig.Click += new System.EventHandler(this.btnBackupConfig_Click);
            // 
            // UScale
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnRestoreConfig);
            this.Controls.Add(this.btnBackupConfig);
            this.Controls.Add(this.uchkSendCurrentScale);
            this.Controls.Add(this.btnAdvancedSettings);
            this.Controls.Add(this.lblDigitalCells);
            this.Controls.Add(this.ucbDigitalCells);
            this.Controls.Add(this.btnOpmode);
            this.Controls.Add(this.btnCancelCalib);
            this.Controls.Add(this.btnEndCalib);
            this.Controls.Add(this.btnSetThCalib);
            this.Controls.Add(this.btnStore);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnReceive);
            this.Controls.Add(this.pnlCapPoints);
            this.Controls.Add(this.btnCaptureDL);
            this.Controls.Add(this.lblCaptureDL);
            this.Controls.Add(this.lblThCalDLUnit);
            this.Controls.Add(this.utxtDaedLoad);
            this.Controls.Add(this.lblDeadLoad);
            this.Controls.Add(this.lblThCalSensUnit);
            this.Controls.Add(this.utxtLCOutput);
            this.Controls.Add(this.lblLCOutput);
            this.Controls.Add(this.lblThCalUnit);
            this.Controls.Add(this.utxtLCCapacity);
            this.Controls.Add(this.lblLCCapacity);
            this.Controls.Add(this.lblChannels);
            this.Controls.Add(this.ucbChannels);
            this.Controls.Add(this.utxtMax);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.lblResolution);
            this.Controls.Add(this.ucbResolution);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.ucbUnit);
            this.Controls.Add(this.lblTheoreticalAdjustment);
            this.Controls.Add(this.lblAdjustment);
            this.Controls.Add(this.lblScaleSettings);
            this.Controls.Add(this.picIndChsmode);
            this.Controls.Add(this.picJBoxMode);
            this.Controls.Add(this.lblIndChsMode);
            this.Controls.Add(this.lblJBoxMode);
            this.Controls.Add(this.picRadIndChsMode);
            this.Controls.Add(this.picRadJBoxMode);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTool);
            this.DoubleBuffered = true;
            this.Name = "UScale";
            this.Load += new System.EventHandler(this.UScale_Load);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UScale_MouseMove);
            this.pnlCapPoints.ResumeLayout(false);
            this.pnlCapPoints.PerformLayout();
            this.pnlNewCalPoint.ResumeLayout(false);
            this.pnlNewCalPoint.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIndChsmode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJBoxMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRadIndChsMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRadJBoxMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Container whose only member in this control is tmrColor. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox picTool;
        private System.Windows.Forms.Label lblTitle;
        /// <summary>
        /// The mode radios keep the chosen mode as a Boolean in their Tag, set by UScale_Load and
        /// SetJBox. CheckConfig and OnSetOperativemode read the independent radio's tag.
        /// </summary>
        private System.Windows.Forms.PictureBox picRadJBoxMode;
        private System.Windows.Forms.PictureBox picRadIndChsMode;
        private System.Windows.Forms.Label lblJBoxMode;
        private System.Windows.Forms.Label lblIndChsMode;
        private System.Windows.Forms.PictureBox picJBoxMode;
        private System.Windows.Forms.PictureBox picIndChsmode;
        private System.Windows.Forms.Label lblScaleSettings;
        private System.Windows.Forms.Label lblAdjustment;
        private System.Windows.Forms.Label lblTheoreticalAdjustment;
        private TallaLin.BaseUserControls.UComboBox ucbUnit;
        private System.Windows.Forms.Label lblUnit;
        private System.Windows.Forms.Label lblResolution;
        private TallaLin.BaseUserControls.UComboBox ucbResolution;
        private System.Windows.Forms.Label lblMax;
        /// <summary>
        /// Max is typed in scale units with a dot for decimals. CheckConfig and CheckMaxValue parse
        /// it with the English culture.
        /// </summary>
        private TallaLin.BaseUserControls.UTextBox utxtMax;
        private System.Windows.Forms.Label lblChannels;
        private TallaLin.BaseUserControls.UComboBox ucbChannels;
        private TallaLin.BaseUserControls.UTextBox utxtLCCapacity;
        private System.Windows.Forms.Label lblLCCapacity;
        private System.Windows.Forms.Label lblThCalUnit;
        private System.Windows.Forms.Label lblThCalSensUnit;
        private TallaLin.BaseUserControls.UTextBox utxtLCOutput;
        private System.Windows.Forms.Label lblLCOutput;
        private System.Windows.Forms.Label lblThCalDLUnit;
        /// <summary>
        /// Dead load field, filled by the user or by SetDeadLoad after a capture. It is shown with
        /// one decimal more than the resolution.
        /// </summary>
        private TallaLin.BaseUserControls.UTextBox utxtDaedLoad;
        private System.Windows.Forms.Label lblDeadLoad;
        private System.Windows.Forms.Label lblCaptureDL;
        private System.Windows.Forms.Button btnCaptureDL;
        private System.Windows.Forms.Panel pnlCapPoints;
        /// <summary>
        /// Holds the zero ADC as "N ADC". CheckConfig parses this text, so only that format may be
        /// written to it.
        /// </summary>
        private System.Windows.Forms.Label lblCalADC0;
        private System.Windows.Forms.Label lblCalmVV0;
        private System.Windows.Forms.Button btnCaptureZero;
        private System.Windows.Forms.Label lblZeroWeight;
        private System.Windows.Forms.Label lblIndexZero;
        /// <summary>
        /// The first calibration row, kept as list entry 0 and as the height template for the row
        /// layout.
        /// </summary>
        private UCalPoint uCalPoint1;
        /// <summary>
        /// Add-point row. AddCalPoint and RemoveCalPoint move it under the last row or hide it at
        /// the maximum.
        /// </summary>
        private System.Windows.Forms.Panel pnlNewCalPoint;
        private System.Windows.Forms.Label lblNewCalPoint;
        private System.Windows.Forms.Button btnNewCalPoint;
        private System.Windows.Forms.Button btnReceive;
        private System.Windows.Forms.Button btnSend;
        /// <summary>
        /// One button for two actions, chosen by _SaveStartCalibStatus. Its caption comes from
        /// SetSaveButton.
        /// </summary>
        private System.Windows.Forms.Button btnStore;
        /// <summary>
        /// Timer that clears the red error colour on the Store button after a failed store.
        /// </summary>
        private System.Windows.Forms.Timer tmrColor;
        private System.Windows.Forms.Button btnSetThCalib;
        /// <summary>
        /// End and cancel share the bottom row with backup and restore.
        /// SetCancelCalibrationVisibility swaps cancel with the backup and restore pair.
        /// </summary>
        private System.Windows.Forms.Button btnEndCalib;
        private System.Windows.Forms.Button btnCancelCalib;
        private System.Windows.Forms.Button btnOpmode;
        private System.Windows.Forms.Label lblDigitalCells;
        /// <summary>
        /// Shown only for digital scales with cell types available. Its index plus one is the cell
        /// type sent by OnSetOperativemode.
        /// </summary>
        private TallaLin.BaseUserControls.UComboBox ucbDigitalCells;
        private System.Windows.Forms.Button btnAdvancedSettings;
        /// <summary>
        /// Visible only with several platforms. When ticked, Send raises the single-scale event
        /// instead of the full one.
        /// </summary>
        private TallaLin.BaseUserControls.UCheckBox uchkSendCurrentScale;
        private System.Windows.Forms.Button btnRestoreConfig;
        private System.Windows.Forms.Button btnBackupConfig;
    }
}
