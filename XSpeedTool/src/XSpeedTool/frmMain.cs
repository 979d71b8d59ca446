/*
 * Runs the main window: at load it reads the configuration and language, checks the license,
 * applies optional style definitions to the bars, progress bar and weight display, and builds a
 * sidebar of tool items, each linked to a hidden tool panel. The tool panels raise events that
 * this form handles by setting request flags or the communication manager's state, and the
 * communication timer, enabled at the end of load, acts on them. A slide control switches between
 * on-line and off-line work; going on-line rebuilds the protocol and communication manager and
 * restarts the timer. Load order matters: the dictionary and license manager must exist before
 * LoadTools, because the tools take their texts and license data from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Reflection;
using System.IO.Ports;
using System.Windows.Forms;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using ObmeRex;
using TallaLin;
using TallaLin.BaseUserControls;
using TallaLin.Filters;
using TallaLin.Util;
using TallaLin.Dictionary;
using AForge.Math;
using XSpeedTool.BaseUserControls;

namespace XSpeedTool
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Starts at -1, which this form uses as "no point" for its ADC point indexes, as with
        /// _RequestAdcpoint below.
        /// </summary>
        private int _ReadingAdcPoint = -1;

        /// <summary>
        /// Drag state for moving the window by its top bar: the mouse-down flag plus the point
        /// where the drag began.
        /// </summary>
        private bool _TopBarMouseDown = false;
        private Point _StartMovePoint = new Point(0, 0);

        /// <summary>
        /// Resize state: whether the pointer is in the resize area, whether the button is held, and
        /// the pointer position and window size when the resize began.
        /// </summary>
        private bool _InResizeRect = false;
        private bool _ResizeMouseDown = false;
        private Point _StartResizePoint = new Point(0, 0);
        private Size _StartResizeValue = new Size(0, 0);

        /// <summary>
        /// Size and position recorded at the end of frmMain_Load, so the window can be put back
        /// after being maximized.
        /// </summary>
        private Size _NormalWindowSize = new Size(0, 0);
        private Point _NormalLocation = new Point(0, 0);

        private bool _Maximized = false;

        /// <summary>
        /// Replacements for the designer's btnClose, btnIconize and btnResize; frmMain_Load copies
        /// the designer buttons' looks into them and swaps them into the top panel.
        /// </summary>
        private NsButton _BtnClose = null;
        private NsButton _BtnIconize = null;
        private NsButton _BtnResize = null;
        
        /// <summary>
        /// Sidebar entries built by LoadTools in eTool order; the first one is selected when
        /// loading ends.
        /// </summary>
        private List<UToolItem> _ToolItems = null;
        /// <summary>
        /// Sidebar labels that receive the side bar font when the style defines one.
        /// </summary>
        private List<Label> _SideBarLabels = null;

        /// <summary>
        /// The device is created once at load and its ClosedDevice event is handled below; the
        /// manager is replaced by a new CommunicationManager whenever the form goes back on-line.
        /// </summary>
        CommunicationDevice _CommunicationDevice;
        BaseCommunicationManager _CommunicationManager;
        
        bool _SingleScaleSetting = false;
        bool _LogEnable = false;
        
        Scale _Scale;
        int _ChannelId = 1;
        int _PointId = 0;
        int _RequestAdcpoint = -1;

        DateTime _StabilityCaptureTime;

        DateTime _SwitchMessageTime;
        
        int _FilterPlatformId = 0;
        int _FilterId = 0;

        bool _BinaryContRx = false;        
        DateTime _LastTxTime;
        DateTime _StopSendTime;
        int _LastRxIndex;
        DateTime _LastRxTime;

        /// <summary>
        /// Protocol object, rebuilt with the configured Id each time the slide returns to on-line.
        /// </summary>
        Protocol _Protocol;

        bool _TxPhase = true;
        int _Retry = 0;
        DateTime _SwitchTime;
        DateTime _WaitingTime;
        
        bool _ReadScale = false;
        int _CheckRequest = 0;
        
        CommandSequence _StatesSequence;

        /// <summary>
        /// While true, UsldOffline_ChangeStatusAllowed refuses any on-line/off-line switch.
        /// </summary>
        bool _ChangePort = false;

        /// <summary>
        /// Set by the slide: true when the user chose off-line work; it decides whether a closed
        /// device is retried or shown as disconnected.
        /// </summary>
        bool _WorkOffLine = false;
        bool _DeviceConnected = false;

        int _LastProgressStep = -1;
        int _LastProgressState = -1;
        DateTime _ProgressBarWaitTime;
        bool _ProgressBarWait = false;
        bool _ProgressBarLocked = false;        

        bool _SendingAdcData = false;

        Scale.CaptureSettings _CaptureSettings;

        int _ContRxIndex;

        string _AdcDataStr = "";

        DateTime _RequestCalibStatusTime;
        DateTime _ClearCalibStatusTime;

        bool _ClearCalibStatus = false;

        bool _RequestEndCalib = false;
        bool _RequestCancelCalib = false;
        
        bool _RequestTheoreticalCalib = false;

        bool _RequestStoreLoads = false;

        UTool _SelectedTool;

        bool _CoverLocked = false;
        bool _CoverShown = false;

        bool _ReadWeighs = false;
        bool _ReadCells = false;

        bool _RequestStartEqualization = false;
        bool _RequestChannelEqualization = false;
        int _EqualizationChannel = 0;
        bool _RequestEqualizationCancel = false;
        bool _RequestClearEqualization = false;

        bool _ReadBufferedWeighs = false;
        int _BufferedWeighsNumRead = 0;
        int _BufferedWeighsNumAvailable = 0;
        int _BufferedWeighsLastOffset = 0;
        int _BufferedWeighsLastNumRegs = 0;
        List<int> _BufferedWeighs;
        bool _ClearBufferedWeighs = false;

        /// <summary>
        /// Reset to zero each time a scale setup receive is accepted, so every setup read starts
        /// from the beginning.
        /// </summary>
        int _SetupReadWrittenSize = 0;
        int _LastFramNRegs = 0;
        
        /// <summary>
        /// Secondary forms, kept so this form can reach them after they are created.
        /// </summary>
        frmCheckSettings _FormCheckSettings = null;

        frmOverlap _FormOverlap = null;

        int _ThCalib_Capacity = -1;
        int _ThCalib_CellSens = -1;
        int _ThCalib_DeadLoad = -1;

        /// <summary>
        /// Command line flags set in the constructor: SHOWERROR is passed to the license check,
        /// ISADMIN switches to the admin texts, and -c opens the debug console form.
        /// </summary>
        bool _ShowError = false;
        bool _IsAdmin = false;
        bool _DebugConsole = false;
        frmDebugConsole _DebuConsoleFrm = null;
        TallaLin.Util.LicenseManager _LicenseManager = null;

        /// <summary>
        /// Fonts loaded from the Fonts folder next to the executable and passed to every style that
        /// is applied.
        /// </summary>
        CustomFonts _CustomFonts = null;
        
        string _ErrMessage = "";
        DateTime _ErrMessageTime;

        eAskReset _AskReset = eAskReset.No;

        private Scale.FwRelease _MinFwRelease;

        System.Windows.Forms.Timer _TmrSplit = null;
        eSplitPhase _SplitPhase;
        double _StartSplitTh;
        double _StopSplitTh;
        int _StartSplitItem;
        int _SplitNumItems;


        /// <summary>
        /// Loaded from CONFIGURATION_FILE at load time; its Language, Id, PortName and Usermode
        /// feed the dictionary, the protocol and the settings tool.
        /// </summary>
        private Config _Configuration;
        private Dictionary _Dictionary;

        /// <summary>
        /// Bound to SetConnectionStateExe during load.
        /// </summary>
        private SetConnectionStateDelegate _SetConnectionState;

        private double _DbgPercValue;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer spcMain;
        private System.Windows.Forms.SplitContainer spcSidebar;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.Label lblRelease;
        private System.Windows.Forms.Label lblSN;
        private System.Windows.Forms.Label lblReleaseValue;
        private System.Windows.Forms.Label lblSNValue;
        private System.Windows.Forms.Label lblDeviceValue;
        private TallaLin.BaseUserControls.UProgressBar pgbProgress;
        private System.Windows.Forms.Timer tmrTest;
        private UWeight uctWeight;
        private System.Windows.Forms.Label lblConnectionState;
        private System.Windows.Forms.Timer tmrCom;
        private System.Windows.Forms.Timer tmrCapture;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnResize;
        private System.Windows.Forms.Button btnIconize;
        private System.Windows.Forms.Label lblSwRelease;
        private XSpeedTool.BaseUserControls.USlide usldOffline;
        private System.Windows.Forms.Label lblOnline;
        private System.Windows.Forms.Timer tmrSave;

        /// <summary>
        /// Scans every argument for exact, case-sensitive matches of the three flags; unknown
        /// arguments are ignored, and a repeated flag only sets the same field again. The debug
        /// console is created and shown only after the whole list has been read, and only when -c
        /// was present.
        /// </summary>
        public frmMain(string[] args)
        {
            InitializeComponent();

            if ((args != null) && (args.Length > 0))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i] == "SHOWERROR")
                    {
                        _ShowError = true;
                    }
                    else if (args[i] == "ISADMIN")
                    {
                        _IsAdmin = true;
                    }
                    else if (args[i] == "-c")
                    {
                        _DebugConsole = true;
                    }
                }
                if (_DebugConsole)
                {
                    _DebuConsoleFrm = new frmDebugConsole();
                    _DebuConsoleFrm.Show();
                }
            }
        }

        /// <summary>
        /// Creates or overwrites the file xst.tl in the startup folder and writes a fixed-layout
        /// binary record through BinaryWriter, which writes little-endian: a 4-byte magic value,
        /// 1-byte day, 1-byte month, 2-byte year, a 4-byte day count of 30 and a 4-byte checksum,
        /// 16 bytes in all. The checksum is the int sum of the five earlier fields, so the day,
        /// month and year are widened to int before adding and any overflow wraps around.
        /// </summary>
        private void CreateTempLicenseFile()
        {
            FileStream fs = File.Open(Application.StartupPath + @"\xst.tl", FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);

            DateTime CurrentTime = DateTime.Now;
            int Magic = 0x5A1097F3;
            byte Day = (byte)CurrentTime.Day;
            byte Month = (byte)CurrentTime.Month;
            short Year = (short)CurrentTime.Year;
            int NDays = 30;
            int Crc = Magic + Day + Month + Year + NDays;

            bw.Write(Magic); //Magic
            bw.Write(Day);   //Day
            bw.Write(Month); //Month
            bw.Write(Year);  //Year
            bw.Write(NDays); //Days
            bw.Write(Crc);   //Crc

            // The writer is closed before the stream, so any buffered bytes reach the file before
            // the stream itself is closed.
            bw.Close();

            fs.Close();
        }
        
        /// <summary>
        /// Lets the slide change state only while no port change is under way.
        /// </summary>
        bool UsldOffline_ChangeStatusAllowed(object sender)
        {
            return (_ChangePort == false);
        }

        /// <summary>
        /// In the slide's On state the form works off-line: it only sets the flag and the label
        /// text, with no change to the communication objects.
        /// </summary>
        void UsldOffline_ChangeStatus(object sender, USlide.eStats new_status)
        {
            if (new_status == USlide.eStats.On)
            {
                _WorkOffLine = true;

                lblOnline.Text = lblOnline.Text = _Dictionary.Text("OFF_LINE", "Off-line");
            }
            else
            {
                _WorkOffLine = false;

                // Going on-line discards the previous protocol and manager. The new protocol uses
                // the configured device Id and two frame terminator bytes, carriage return and
                // line feed.
                _Protocol = new ProtocolWWS(_Configuration.Id, null, new byte[] { 0x0D, 0x0A });
                _CommunicationManager = new CommunicationManager();

                ((CommunicationManager)_CommunicationManager).ComState = CommunicationManager.eComState.WaitStart;

                // The manager starts in WaitStart and the communication timer is restarted at 500
                // ms, so connection attempts begin on its next tick.
                tmrCom.Interval = 500;
                tmrCom.Enabled = true;

                lblOnline.Text = lblOnline.Text = _Dictionary.Text("ON_LINE", "On-line");
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The logo is read from a resource named after the product, so a change to ProductName
            // also changes the resource name that is looked up. The same bitmap is later handed to
            // the license manager.
            Image Logo = new System.Drawing.Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.RL_Logo.png"));
            picLogo.Image = Logo;
            picLogo.SizeMode = PictureBoxSizeMode.StretchImage;

            _CustomFonts = new CustomFonts(Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "Fonts");

            // Each caption button is rebuilt as an NsButton with the designer button's size,
            // position, image, style, cursor and anchor, and is given the same click handler; the
            // designer button is then removed from the top panel, so only the copy is shown.
            _BtnClose = new NsButton();
            _BtnClose.Size = btnClose.Size;
            _BtnClose.Location = btnClose.Location;
            _BtnClose.BackgroundImage = btnClose.BackgroundImage;
            _BtnClose.BackgroundImageLayout = ImageLayout.Stretch;
            _BtnClose.FlatStyle = btnClose.FlatStyle;
            _BtnClose.Cursor = btnClose.Cursor;
            _BtnClose.Anchor = btnClose.Anchor;
            _BtnClose.Click += btnClose_Click;

            this.spcMain.Panel1.Controls.Remove(btnClose);
            this.spcMain.Panel1.Controls.Add(_BtnClose);

            _BtnIconize = new NsButton();
            _BtnIconize.Size = btnIconize.Size;
            _BtnIconize.Location = btnIconize.Location;
            _BtnIconize.FlatStyle = btnIconize.FlatStyle;
            _BtnIconize.BackgroundImage = btnIconize.BackgroundImage;
            _BtnIconize.BackgroundImageLayout = ImageLayout.Stretch;
            _BtnIconize.Cursor = btnIconize.Cursor;
            _BtnIconize.Anchor = btnIconize.Anchor;
            _BtnIconize.Click += btnIconize_Click;

            this.spcMain.Panel1.Controls.Remove(btnIconize);
            this.spcMain.Panel1.Controls.Add(_BtnIconize);

            _BtnResize = new NsButton();
            _BtnResize.Size = btnResize.Size;
            _BtnResize.Location = btnResize.Location;
            _BtnResize.FlatStyle = btnResize.FlatStyle;
            _BtnResize.BackgroundImage = btnResize.BackgroundImage;
            _BtnResize.BackgroundImageLayout = ImageLayout.Stretch;
            _BtnResize.Cursor = btnResize.Cursor;
            _BtnResize.Anchor = btnResize.Anchor;
            _BtnResize.Click += btnResize_Click;

            this.spcMain.Panel1.Controls.Remove(btnResize);
            this.spcMain.Panel1.Controls.Add(_BtnResize);

            String Version = "";
            String FullVersion = Application.ProductVersion;
            String[] VersionDigits = FullVersion.Split('.');

            for (int i = 0; (i < VersionDigits.Length) && (i < 3); i++)
            {
                if (i == 0)
                {
                    Version = VersionDigits[i];
                }
                else
                {
                    Version = Version + "." + Int32.Parse(VersionDigits[i]).ToString("D2");
                }
            }

            _Configuration = Config.LoadConfig(Application.StartupPath +  System.IO.Path.DirectorySeparatorChar + CONFIGURATION_FILE);
            // With no language set, it is taken from the register through LanguageIds.xml, falls
            // back to English, and is saved to the configuration file, so later runs skip this
            // lookup.
            if (_Configuration.Language == "")
            {
                string AppLanguage = _Configuration.GetLanguageFromRegister(Application.StartupPath + System.IO.Path.DirectorySeparatorChar + LANGUAGE_FOLDER + System.IO.Path.DirectorySeparatorChar + "LanguageIds.xml");
                if (AppLanguage == "")
                {
                    AppLanguage = "English";
                }
                _Configuration.Language = AppLanguage;

                _Configuration.SaveConfig(Application.StartupPath + System.IO.Path.DirectorySeparatorChar + CONFIGURATION_FILE);
            }

            _Dictionary = new Dictionary(Application.StartupPath + System.IO.Path.DirectorySeparatorChar + LANGUAGE_FOLDER, _Configuration.Language);

            // The admin texts are swapped in right after the dictionary is created, before
            // LoadTexts and LoadTools read any text.
            if (_IsAdmin)
            {
                ReplaceAdminTexts();
            }

            _LicenseManager = new TallaLin.Util.LicenseManager(this, Application.ProductName, Version, PRODUCT_CODE, (Bitmap)Logo, _Dictionary.Text("DEMO_EXPIRED", DefaultTexts.TXT_DEMO_EXPIRED), _Configuration.Language);
            // When the license is neither valid nor a demo, Close is posted with BeginInvoke so it
            // runs after this Load handler returns. The return skips the rest of setup, so the
            // communication timer is never enabled.
            _LicenseManager.CheckLicense(_ShowError);
            if (!_LicenseManager.ValidLicense && !_LicenseManager.IsDemo)
            {
                BeginInvoke(new MethodInvoker(Close));
                return;
            }

            lblSwRelease.Text = "";

            _SetConnectionState = new SetConnectionStateDelegate(SetConnectionStateExe);

            _CommunicationDevice = new CommunicationDevice();
            _CommunicationDevice.ClosedDevice += _CommunicationDevice_ClosedDevice;

            _CommunicationManager = new CommunicationManager();

            // The filter list must be filled before LoadTools, because the tools are created after
            // this point.
            LoadAvailableFilters();

            LoadTexts();

            uctWeight.DictionaryObj = _Dictionary;
            uctWeight.ReloadTexts();

            _SideBarLabels = new List<Label>();

            _SideBarLabels.Add(lblDevice);
            _SideBarLabels.Add(lblDeviceValue);
            _SideBarLabels.Add(lblSN);
            _SideBarLabels.Add(lblSNValue);
            _SideBarLabels.Add(lblRelease);
            _SideBarLabels.Add(lblReleaseValue);

            // -1 means no color was given; the value stays -1 unless the style defines the color
            // and it parses.
            int ProgressBarBgColor = -1;
            int ProgressBarFColor = -1;

            String AppStyle = Style.GetStyleCss(Application.StartupPath, CLASS_ITEM);

            // Each color key is checked only while every earlier key was valid; an empty key is
            // skipped and leaves its color at -1. One key that fails to parse makes Valid false,
            // and then no top bar, side bar or font change is applied.
            if (AppStyle != "")
            {
                bool Valid = false;
                ApplicationStyle LoadedAppStyle = Style.ParseStyle<ApplicationStyle>(AppStyle, null, out Valid);

                if (Valid)
                {
                    int TopBarColor = -1;
                    if ((LoadedAppStyle.top_bar_color != "") && (Style.GetInteger(LoadedAppStyle.top_bar_color, out TopBarColor) == false))
                    {
                        Valid = false;
                    }

                    int SideBarColor = -1;
                    if ((LoadedAppStyle.side_bar_color != "") && (Valid) && (Style.GetInteger(LoadedAppStyle.side_bar_color, out SideBarColor) == false))
                    {
                        Valid = false;
                    }

                    if ((LoadedAppStyle.progress_bar_backcolor != "") && (Valid) && (Style.GetInteger(LoadedAppStyle.progress_bar_backcolor, out ProgressBarBgColor) == false))
                    {
                        Valid = false;
                    }

                    if ((LoadedAppStyle.progress_bar_forecolor != "") && (Valid) && (Style.GetInteger(LoadedAppStyle.progress_bar_forecolor, out ProgressBarFColor) == false))
                    {
                        Valid = false;
                    }

                    if (Valid)
                    {
                        if (TopBarColor >= 0)
                        {
                            // The inner FromArgb reads the integer as ARGB, so a color written as
                            // six hex digits would have alpha 0; the outer call forces alpha to
                            // 255. For example, 0x00984A becomes opaque green instead of fully
                            // transparent.
                            this.spcMain.Panel1.BackColor = Color.FromArgb(255, Color.FromArgb(TopBarColor));
                        }

                        if (SideBarColor >= 0)
                        {
                            this.spcSidebar.Panel1.BackColor = Color.FromArgb(255, Color.FromArgb(SideBarColor));
                        }

                        // The font is applied only when the style gives both a name and a positive
                        // size; if creating the font throws, the labels keep their current font.
                        if ((LoadedAppStyle.side_bar_font != "") && (LoadedAppStyle.side_bar_font_size > 0))
                        {
                            try
                            {
                                Font SidebarFont = new System.Drawing.Font(LoadedAppStyle.side_bar_font, LoadedAppStyle.side_bar_font_size);

                                foreach (Label Lbl in _SideBarLabels)
                                {
                                    Lbl.Font = SidebarFont;
                                }
                            }
                            catch (System.Exception)
                            {
                                //Cannot apply font style
                            }
                        }
                    }
                    else
                    {
                        // Only the background value is reset here; a progress bar forecolor that
                        // parsed before the failure is still used below.
                        ProgressBarBgColor = -1;
                    }
                }
            }

            //Progress Bar Color (first, look at graphic definition, otherwise use default)
            if (ProgressBarBgColor < 0)
            {
                this.pgbProgress.BackColor = Color.Black;
            }
            else
            {
                this.pgbProgress.BackColor = Color.FromArgb(255, Color.FromArgb(ProgressBarBgColor));
            }
            if (ProgressBarFColor < 0)
            {
                this.pgbProgress.ForeColor = Color.FromArgb(255, Color.FromArgb(0x00984A));
            }
            else
            {
                this.pgbProgress.ForeColor = Color.FromArgb(255, Color.FromArgb(ProgressBarFColor));
            }

            // The weight display takes its style from the style folder, or else from its built-in
            // default; it is styled only if one of the two is not empty.
            String WeightStyle = Style.GetStyleCss(Application.StartupPath, UWeight.CLASS_ITEM);

            if (WeightStyle == "")
            {
                WeightStyle = uctWeight.DefaultStyle();
            }

            if (WeightStyle != "")
            {
                uctWeight.SetStyle(WeightStyle, Style.GetStyleDirectory(Application.StartupPath), _CustomFonts);
            }

            // Records the size and position the window has at this point as its normal,
            // non-maximized state.
            this._NormalWindowSize = this.Size;
            this._NormalLocation = this.Location;

            LoadTools();

            lblDeviceValue.Text = "-";
            lblSNValue.Text = "-";
            lblReleaseValue.Text = "-";
            
            // The slide handlers are attached after the tools exist, so a slide change cannot act
            // before the tools are ready.
            usldOffline.ChangeStatus += UsldOffline_ChangeStatus;
            usldOffline.ChangeStatusAllowed += UsldOffline_ChangeStatusAllowed;
                        
            // Enabling the timer is the last step of loading.
            tmrCom.Enabled = true;
        }

        

        /// <summary>
        /// May be raised from a thread other than the UI thread. In that case it calls itself again
        /// through Invoke, which waits for the UI thread, and only the UI-thread call does the
        /// work.
        /// </summary>
        void _CommunicationDevice_ClosedDevice(object sender)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.InvokeRequired)
            {   
                this.Invoke(new CommunicationCloseDelegate(_CommunicationDevice_ClosedDevice), new object[] { sender });
            }
            else
            {
                // The device is marked Invalid so its type must be found again. When on-line, the
                // communication timer is restarted at 500 ms to retry; when off-line, the UI shows
                // the disconnected state, covers the selected tool and resets the device, serial
                // number and release fields to "-".
                _CommunicationDevice.DeviceType = CommunicationDevice.eDeviceType.Invalid;

                if (_WorkOffLine == false)
                {
                    tmrCom.Interval = 500;
                    tmrCom.Enabled = true;
                }
                else
                {
                    SetConnectionState(BaseCommunicationManager.eConnectionState.Disconnected, false);

                    ShowCover(_SelectedTool, false, true, true);

                    lblDeviceValue.Text = "-";
                    lblSNValue.Text = "-";
                    lblReleaseValue.Text = "-";
                }
            }            
        }

        /// <summary>
        /// Replaces the shared filter list with a new one on every call, in a fixed order:
        /// alfa-trim, IIR low-pass, IIR notch, then Kalman. Code that refers to filters by position
        /// depends on this order.
        /// </summary>
        private void LoadAvailableFilters()
        {
            AvailableFilters.Filters = new List<TFilter>();
            AvailableFilters.Filters.Add(new FilterAlfaTrim());
            AvailableFilters.Filters.Add(new FilterIIRLowPass());
            AvailableFilters.Filters.Add(new FilterIIRNotch());
            AvailableFilters.Filters.Add(new FilterKalman());
        }

        /// <summary>
        /// Sets every text through the dictionary, passing each key with its default text. The
        /// on-line label follows the slide's current state rather than _WorkOffLine.
        /// </summary>
        private void LoadTexts()
        {
            lblDevice.Text = _Dictionary.Text("DEVICE", "Device");
            lblSN.Text = _Dictionary.Text("SN", "Serial No.");
            lblRelease.Text = _Dictionary.Text("RELEASE", "Release");

            if (usldOffline.Status == USlide.eStats.On)
            {
                lblOnline.Text = _Dictionary.Text("OFF_LINE", "Off-line");
            }
            else
            {
                lblOnline.Text = _Dictionary.Text("ON_LINE", "On-line");
            }
        }

        /// <summary>
        /// Builds one sidebar item per eTool value from First up to, but not including, Last. Each
        /// case picks an id, an embedded image, a text and a tool control, wires the tool's events
        /// to this form's handlers, and takes the tool's style from the style folder or else its
        /// default. Values that no case handles leave the id empty and produce no item.
        /// </summary>
        private void LoadTools()
        {
            String ToolId;
            Bitmap ToolImage;
            String ToolText;
            int LocationX = 0, LocationY = 0;

            _ToolItems = new List<UToolItem>();

            // One item style is shared by all sidebar items; each tool's own style is looked up in
            // its own case.
            String AppItemStyle = Style.GetStyleCss(Application.StartupPath, UToolItem.CLASS_ITEM);

            for (eTool i = eTool.First; i < eTool.Last; i++)
            {
                ToolId = "";
                ToolImage = null;
                ToolText = "";

                UTool ToolObj = null;
                String ToolStyle = "";

                switch (i)
                {
                    // eTool.First is itself the analysis tool, so the first item in the sidebar is
                    // Analysis.
                    case eTool.First:
                        ToolId = "tool_analysis";
                        ToolImage = new System.Drawing.Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.analysis.png"));
                        ToolText = _Dictionary.Text("ANALYSIS", "Analysis");

                        // An exception from the analysis control's constructor is caught, which
                        // leaves ToolObj null.
                        try
                        {
                            ToolObj = new UAnalysis();
                        }
                        catch (Exception)
                        { 
                            //Init problem (probably)
                        }

                        // The analysis tool's events cover capture, ADC filters, computation and
                        // split, progress, the check settings and split threshold dialogs, and the
                        // check configuration.
                        ToolObj.Id = ToolId;

                        ((UAnalysis)ToolObj).IsDemo = false;
                        ((UAnalysis)ToolObj).StartCapture += FrmMain_StartCapture;
                        ((UAnalysis)ToolObj).StopCapture += FrmMain_StopCapture;

                        ((UAnalysis)ToolObj).SendAdcFilters += FrmMain_SendAdcFilters;
                        ((UAnalysis)ToolObj).ReceiveAdcFilters += FrmMain_ReceiveAdcFilter;

                        ((UAnalysis)ToolObj).StartComputation += FrmMain_StartComputation;
                        ((UAnalysis)ToolObj).EndComputation += FrmMain_EndComputation;
                        ((UAnalysis)ToolObj).EndSplit += FrmMain_EndSplit;

                        ((UAnalysis)ToolObj).ProgressValueChange += FrmMain_ProgressValueChange;

                        ((UAnalysis)ToolObj).ShowCheckSettings += FrmMain_ShowCheckSettings;
                        ((UAnalysis)ToolObj).ShowSplitThresholds += FrmMain_ShowSplitThresholds;

                        ((UAnalysis)ToolObj).SendCheckConfiguration += FrmMain_SendCheckConfiguration;
                        ((UAnalysis)ToolObj).ReceiveCheckConfiguration += FrmMain_ReceiveCheckConfiguration; 

                        ToolStyle = Style.GetStyleCss(Application.StartupPath, UAnalysis.CLASS_ITEM);

                        if (ToolStyle == "")
                        {
                            ToolStyle = ToolObj.DefaultStyle();
                        }

                        break;
                    case eTool.Scale:
                        ToolId = "tool_scale";
                        ToolImage = new System.Drawing.Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.scale.png"));
                        ToolText = _Dictionary.Text("SCALE", "Scale");

                        // The scale tool's events cover sending, receiving and saving the
                        // configuration, calibration steps, operative mode, scale selection,
                        // advanced settings and the scale setup.
                        ToolObj = new UScale();
                        ToolObj.Id = ToolId;

                        ((UScale)ToolObj).ReceiveScaleConfiguration += ReceiveScaleConfiguration;
                        ((UScale)ToolObj).SendScaleConfiguration += SendScaleConfiguration;
                        ((UScale)ToolObj).SendSingleScaleConfiguration += SendSingleScaleConfiguration;

                        ((UScale)ToolObj).SaveScaleConfiguration += SaveScaleConfiguration;
                        ((UScale)ToolObj).StartScaleCalibration += FrmMain_StartScaleCalibration;

                        ((UScale)ToolObj).SetOperativeMode += FrmMain_SetOperativeMode;
                        
                        ((UScale)ToolObj).CapturePoint += FrmMain_CapturePoint;
                        ((UScale)ToolObj).TheoreticalCalibration += FrmMain_TheoreticalCalibration;

                        ((UScale)ToolObj).ScaleSelection += FrmMain_ScaleSelection;

                        ((UScale)ToolObj).EndCalibration += FrmMain_EndCalibration;
                        ((UScale)ToolObj).CancelCalibration += FrmMain_CancelCalibration;

                        ((UScale)ToolObj).AdvancedSettings += FrmMain_AdvancedSettings;

                        ((UScale)ToolObj).SendScaleSetup += FrmMain_SendScaleSetup;
                        ((UScale)ToolObj).ReceiveScaleSetup += FrmMain_ReceiveScaleSetup;

                        ToolStyle = Style.GetStyleCss(Application.StartupPath, UScale.CLASS_ITEM);

                        if (ToolStyle == "")
                        {
                            ToolStyle = ToolObj.DefaultStyle();
                        }

                        break;
                    case eTool.Loadcells:
                        ToolId = "tool_loadcells";
                        ToolImage = new System.Drawing.Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.icone_celle_white.png"));
                        ToolText = _Dictionary.Text("LOADCELLS", "Loadcells");

                        // The loadcells tool requests cell reading, storing loads, sending
                        // unbalance parameters and the equalization commands.
                        ToolObj = new ULoadcells();
                        ToolObj.Id = ToolId;

                        ((ULoadcells)ToolObj).ReadCellsEnable += FrmMain_ReadCellsEnable;
                        ((ULoadcells)ToolObj).StoreLoads += FrmMain_StoreLoads;

                        ((ULoadcells)ToolObj).SendUnbalanceParameters += FrmMain_SendUnbalanceParameters;

                        ((ULoadcells)ToolObj).EqualizationChannel += FrmMain_EqualizationChannel;
                        ((ULoadcells)ToolObj).EqualizationCancel += FrmMain_EqualizationCancel;
                        ((ULoadcells)ToolObj).ClearEqualization += FrmMain_ClearEqualization;

                        ToolStyle = Style.GetStyleCss(Application.StartupPath, ULoadcells.CLASS_ITEM);

                        if (ToolStyle == "")
                        {
                            ToolStyle = ToolObj.DefaultStyle();
                        }

                        break;
                    case eTool.Test:
                        ToolId = "tool_test";
                        ToolImage = new System.Drawing.Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.check.png"));
                        ToolText = _Dictionary.Text("CHECK", "Check");

                        // The check tool requests live weight reading and reading or clearing the
                        // buffered weights. Its style is looked up under the UTool class rather
                        // than a class of its own.
                        ToolObj = new UTest();
                        ToolObj.Id = ToolId;

                        ((UTest)ToolObj).ReadWeighsEnable += FrmMain_ReadWeighsEnable;
                        ((UTest)ToolObj).ReadBufferedWeighs += FrmMain_ReadBufferedWeighs;
                        ((UTest)ToolObj).ClearBufferedWeighs += FrmMain_ClearBufferedWeighs;

                        ToolStyle = Style.GetStyleCss(Application.StartupPath, UTool.CLASS_ITEM);

                        if (ToolStyle == "")
                        {
                            ToolStyle = ToolObj.DefaultStyle();
                        }

                        break;
                    case eTool.Settings:
                        ToolId = "tool_settings";
                        ToolImage = new System.Drawing.Bitmap(Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.settings.png"));
                        ToolText = _Dictionary.Text("SETTINGS", "Settings");

                        // The settings tool gets the configured user mode, port and Id plus the
                        // license data, so _LicenseManager must be created before this method
                        // runs.
                        ToolObj = new USettings();
                        ToolObj.Id = ToolId;

                        ((USettings)ToolObj).UserMode = _Configuration.Usermode;
                        ((USettings)ToolObj).Port = _Configuration.PortName;
                        ((USettings)ToolObj).SelectedId = _Configuration.Id;
                        ((USettings)ToolObj).ApplySettings += ApplySettings_Click;
                        ((USettings)ToolObj).ValidLicense = _LicenseManager.ValidLicense;
                        ((USettings)ToolObj).LicenseVersion = _LicenseManager.LicenseVersion;
                        ((USettings)ToolObj).LicenseKeyCode = _LicenseManager.LicenseKeyCode;
                        ((USettings)ToolObj).LicenseActivationDate = _LicenseManager.LicenseActivationDate;
                        ((USettings)ToolObj).LicenseExpiryDate = _LicenseManager.LicenseExpiryDate;

                        ToolStyle = Style.GetStyleCss(Application.StartupPath, USettings.CLASS_ITEM);

                        if (ToolStyle == "")
                        {
                            ToolStyle = ToolObj.DefaultStyle();
                        }

                        break;
                    default:
                        break;
                }

                // An item is added only when its case filled id, image and text.
                if ((ToolId != "") && (ToolImage != null) && (ToolText != ""))
                {
                    // Items are stacked downward from the top left, each placed at the running Y
                    // plus the height of the item before it.
                    UToolItem ToolItm = new UToolItem(ToolId, AppItemStyle, Style.GetStyleDirectory(Application.StartupPath), _CustomFonts);
                    ToolItm.Location = new Point(LocationX, LocationY);
                    LocationY = LocationY + ToolItm.Height;

                    // An image set by the item's style takes priority over the embedded resource
                    // image.
                    if (ToolItm.ToolImage == null)
                    {
                        ToolItm.ToolImage = ToolImage;
                    }

                    ToolItm.ToolText = ToolText;

                    if (ToolObj != null)
                    {
                        ToolObj.DictionaryObj = _Dictionary;
                        ToolObj.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        ToolItm.LinkedTool = ToolObj;

                        // Every tool panel is placed 10 pixels below the weight display and
                        // anchored on all four sides, so it resizes with the sidebar panel.
                        ToolObj.Location = new System.Drawing.Point(uctWeight.Location.X, uctWeight.Location.Y + uctWeight.Size.Height + 10);

                        ToolObj.SetStyle(ToolStyle, Style.GetStyleDirectory(Application.StartupPath), _CustomFonts);

                        // The tool is added to the panel before its load steps run.
                        // PreLoadControls, Show and PostLoadControls are called in that order,
                        // then the tool is hidden and its commands are disabled until it is
                        // selected and a device allows them.
                        this.spcSidebar.Panel2.Controls.Add(ToolObj);

                        ToolObj.PreLoadControls();
                        ToolObj.Show();
                        ToolObj.PostLoadControls();

                        ToolObj.Visible = false;

                        ToolObj.EnableCommands(false, false);
                    }

                    ToolItm.Selected += Toolitm_Selected;

                    _ToolItems.Add(ToolItm);

                    this.spcSidebar.Panel1.Controls.Add(ToolItm);
                }
            }
            
            // Selects the first item, which needs at least one item in the list; an empty list
            // would throw here.
            Toolitm_Selected(_ToolItems[0]);
        }

        /// <summary>
        /// Accepted only when IsCommandAllowed passes and the manager's type is exactly
        /// CommunicationManagerModbus; a subclass would not match the typeof comparison. When
        /// accepted, it resets the setup byte counter and asks the manager for the ReceiveSetup
        /// state, which the communication timer then carries out. Result tells the calling tool
        /// whether the request was accepted: true when queued, false otherwise.
        /// </summary>
        void FrmMain_ReceiveScaleSetup(object sender)
        {
            if (IsCommandAllowed())
            {
                if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                {
                    _SetupReadWrittenSize = 0;
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.ReceiveSetup;
                    _CommunicationManager.Result = true;
                }
                else
                {
                    _CommunicationManager.Result = false;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }
    }
}
