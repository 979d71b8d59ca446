/*
 * A WinForms settings panel, built on UTool, where the user picks the interface language, serial
 * port, device id and diagnostic logging, and which shows the software version. On Load it fills
 * labels from the dictionary, builds one radio button per language, scans the serial ports, fills
 * the port and id combos and formats the version. The host reads the choices through the public
 * properties and assigns ApplySettings, which is raised only when Ok is pressed. LoadComports must
 * run before LoadPorts, because LoadPorts builds its list from _AvailableCom, and the port given
 * to the Port setter is kept so that later rescans select it again. SetStyle parses a style text
 * into SettingsStyle and restyles the labels and buttons only if every parsing step succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using ObmeRex;
using TallaLin.BaseUserControls;
using TallaLin.Util;

namespace XSpeedTool
    {
    /// <summary>
    /// The panel holds no settings of its own beyond the remembered port and id: each public
    /// property reads or writes the matching control directly.
    /// </summary>
    public class USettings : UTool
        {
        /// <summary>
        /// ApplySettings is a plain public delegate field, so assigning it with = replaces any
        /// handler already set, while += adds one; it is invoked with this panel as sender.
        /// </summary>
        public delegate void ApplySettingsDelegate(object sender);
        public ApplySettingsDelegate ApplySettings;

        /// <summary>
        /// Each field name is a key read from the style text, so a key must be spelled exactly as
        /// the field, as titles_fon_size is in DefaultStyle.
        /// </summary>
        public class SettingsStyle
            {
            public string tool_font = "";
            public int    tool_font_size = -1;
            public string tool_font_color = "";
            public string tool_image = "";
            public string texts_font = "";
            public float    texts_font_size=-1;
            public string   texts_font_color = "";
            public string titles_font = "";
            public float    titles_fon_size = -1;
            public string   titles_font_color = "";
            public string   titles_backcolor = "";
            public string manage_buttons_font = "";
            public float    manage_buttons_font_size = -1;
            public string   manage_buttons_color = "";
            public string   manage_buttons_backcolor = "";
            }

        // ----------------------------------------------------------------

        public static string    CLASS_ITEM = "tool_settings";

        /// <summary>
        /// Vertical pixels left between two stacked language radio buttons.
        /// </summary>
        private const int LANGUAGES_GAP = 5;

        /// <summary>
        /// Sorted port list without duplicates; it is replaced only when a scan finds at least one
        /// port and stays null until then.
        /// </summary>
        private Comport[]   _AvailableCom;
        /// <summary>
        /// Starts at 1, so LoadIds preselects the entry "1" rather than "None" unless SelectedId is
        /// set first.
        /// </summary>
        private int         _SelectedId = 1;
        /// <summary>
        /// Port name to select again after each rebuild of the port combo; it is set through the
        /// Port setter.
        /// </summary>
        private string      _SelectedPort;
        private bool        _ValidLicense;
        private int         _LicenseVersion;
        private ushort      _LicenseKeyCode;
        private DateTime    _LicenseActivationDate;
        private DateTime    _LicenseExpiryDate;

//===========================================================================
//                                EVENTI
//===========================================================================

//---------------------------------------------------------------------------
private void USettings_Load(object sender, EventArgs e)
    {
    // LoadComports precedes LoadPorts because LoadPorts reads the _AvailableCom array that the
    // scan fills.
    LoadTexts();
	LoadLanguages();
	LoadComports();
	LoadPorts(_SelectedPort);
    LoadIds();
    ShowLicenseData();
    }

//===========================================================================
//                                 METODI
//===========================================================================

//---------------------------------------------------------------------------
public USettings()
    {
    // Creates the child controls and hooks USettings_Load, so the lists are filled only when the
    // control is loaded.
    InitializeComponent();
    }

//---------------------------------------------------------------------------
// ricarica i testi contenuti in Dictionary
public override void LoadTexts()
    {
    // Without a dictionary the designer texts stay; each Text call receives a key and the English
    // text to use when no translation is found.
    if (_Dictionary != null)
        {
        lblTitle.Text               = _Dictionary.Text("SETTINGS", "Settings");
        lblLanguage.Text            = _Dictionary.Text("LANGUAGE", "Language");
        lblUserMode.Text            = _Dictionary.Text("USER_MODE", "User mode");
        lblCommunication.Text       = _Dictionary.Text("COMMUNICATION_SETTINGS", "Communication settings");
        uradExpertMode.TextValue    = _Dictionary.Text("EXPERT", "Expert");
        uradAdvancedMode.TextValue  = _Dictionary.Text("ADVANCED", "Advanced");
        lblPort.Text                = _Dictionary.Text("PORT", "Port");
        // The translated ABOUT text must hold a {0} placeholder, which is replaced with the
        // product name.
        lblAbout.Text = string.Format(_Dictionary.Text("ABOUT", "About {0}"), Application.ProductName);
        lblSwRelease.Text = _Dictionary.Text("SW_RELEASE", "Software release");
        // The author row is hidden every time texts load, whatever its designer setting.
        lblAuthor.Visible = false;
        lblAuthorValue.Visible = false;
        uchkLogEnable.TextValue     = _Dictionary.Text("LOG_ENABLE", "Log enable");
        }
    }

/// <summary>
/// There is nothing to add to the base reload, so it only calls the base.
/// </summary>
public override void ReloadTexts()
    {
    base.ReloadTexts();
    }

//---------------------------------------------------------------------------
/// <summary>
/// Carica la lista delle lingue disponibili, predisponendo dei radiobutton per ogni lingua
/// </summary>
private void LoadLanguages()
	{
	// Radio buttons are appended to pnlLanguages without clearing it, so this runs once, from
	// Load; a second call would stack duplicate buttons.
	if ((_Dictionary!=null) && (_Dictionary.AvailableLanguage!=null) && (_Dictionary.AvailableLanguage.Count>0))
		{
		// The first button sits 3 px from the top left of the panel.
		int gap = 3;	// top left del pannello
		int loc_y=gap;
		int loc_x=gap;

		for (int i=0; i<_Dictionary.AvailableLanguage.Count; i++)
			{
			URadioButton urad = new URadioButton();
			urad.Id = "language_" + _Dictionary.AvailableLanguage[i].LanguageName;
			urad.TextValue = _Dictionary.AvailableLanguage[i].LanguageName;
			urad.Location = new Point(loc_x, loc_y);
			// The radio of the language now in use starts checked and all the others start
			// unchecked.
			if (_Dictionary.AvailableLanguage[i].LanguageName == _Dictionary.Language)
				{
				urad.Checked = true;
				}
			else
				{
				urad.Checked = false;
				}
			// Urad_Selected unchecks the other language radios, because these buttons are not
			// grouped automatically.
			urad.Selected+=new URadioButton.SelectedDelegate(Urad_Selected);
			// Buttons stack downwards: with buttons 26 px high the tops are at 3, 34, 65 and so
			// on.
			loc_y+=urad.Size.Height+LANGUAGES_GAP;

			pnlLanguages.Controls.Add(urad);
			pnlLanguages.ScrollControlIntoView(urad);
			}
		// Scrolling each new button into view moves the panel down, so it is scrolled back to the
		// first button; Controls[0] exists because the count was checked to be above zero.
		pnlLanguages.ScrollControlIntoView(pnlLanguages.Controls[0]);
		}
	}

/// <summary>
/// Carica la lista delle porte disponibili
/// </summary>
private void LoadPorts(string selected_port="")
    {
	// A value of -1 leaves the combo with no selection when the remembered port is not among those
	// found.
	int selection = -1;
    int pos=0;

    ucboPort.Items.Clear();
    if ((_AvailableCom!=null) && (_AvailableCom.Length>0))
        {
        for (int i=0; i<_AvailableCom.Length; i++)
            {
            ucboPort.Items.Add(_AvailableCom[i].PortName);
            pos++;
            // The match ignores case, so a remembered "com3" selects "COM3".
            if (_AvailableCom[i].PortName.ToUpperInvariant()==selected_port.ToUpperInvariant())
                {
                selection=i;
                }
            }
        }
    ucboPort.UpdateList();
	ucboPort.SelectedIndex = selection;
    }

/// <summary>
/// Carica la lista delle Com disponibili
/// </summary>
private void LoadComports()
    {
    // GetPortNames can list the same name more than once, so duplicates are dropped here by exact
    // string match.
    string[]    ports = SerialPort.GetPortNames();
                
    // When no port is found, _AvailableCom keeps the result of the previous scan.
    if ((ports!=null) && (ports.Length>0))
        {
        int     j=0;

        _AvailableCom = new Comport[ports.Length];
        for (int i=0; i<ports.Length; i++)
            {
            bool already_inserted = false;

            // Only the slots written so far hold names; later slots are still null, hence the null
            // check. For {COM1, COM3, COM1}, the third entry matches slot 0, j ends at 2 and the
            // array is shrunk to two entries.
            for (int k=0; k<i; k++)
                {
                if ((_AvailableCom[k]!=null) && (ports[i] == _AvailableCom[k].PortName))
                    {
                    already_inserted = true;
                    break;
                    }
                }
            if (!already_inserted)
                {
                _AvailableCom[j] = new Comport(ports[i]);
                j++;
                }
            }
        if (j<ports.Length)
            {
            Array.Resize(ref _AvailableCom, j);
            }
        // Sorting relies on the ordering defined by Comport; Array.Sort throws if its elements are
        // not comparable.
        Array.Sort(_AvailableCom);
        }
    }

    /// <summary>
    /// Carica la lista degli Id
    /// </summary>
    private void LoadIds()
	{
	// Items run from 0 to Config.MAX_ID, with "None" at 0, so an item's index equals its id; a
	// _SelectedId outside that range leaves no selection.
	int selection = -1;

	ucboId.Items.Clear();
	for (int i=0; i<=Config.MAX_ID; i++)
		{
		if (i==0)
			{
			ucboId.Items.Add("None");
			}
		else
			{
			ucboId.Items.Add(i.ToString());
			}
		if (i == _SelectedId)
			{
			selection = i;
			}
		}
	ucboId.UpdateList();
    ucboId.SelectedIndex = selection;
	}

//---------------------------------------------------------------------------
/// <summary>
/// Se abilitato, corregge il pulsante che prevede lo stato di "selected" per più radiobutton
/// </summary>
/// <param name="sender"></param>
private void Urad_Selected(object sender)
    {
    // The exact type is compared, so only URadioButton itself is handled and derived types are
    // ignored.
    if (sender.GetType() == typeof(URadioButton))
        {
        URadioButton    urad = (URadioButton)sender;

        for (int i = 0; i < pnlLanguages.Controls.Count; i++)
            {
            if (pnlLanguages.Controls[i].GetType() == typeof(URadioButton))
                {
                URadioButton    u = (URadioButton)pnlLanguages.Controls[i];

                // Buttons are matched by Id, built as "language_" plus the name, so two languages
                // with the same name would both end up checked.
                if (u.Id == urad.Id)
                    {
                    u.Checked = true;
                    }
                else
                    {
                    u.Checked = false;
                    }
                }
            }
        }
    }

/// <summary>
/// Mostra la release di XSpeedTool in uso
/// </summary>
private void ShowLicenseData()
    {
    string   tool_version = Application.ProductVersion;
    string[]    vers = tool_version.Split('.');
    string  formatted_tool_version = "";

    for (int i = 0; i < vers.Length && i<3; i++)
        {
        if (i==0)
            {
            formatted_tool_version += vers[i];
            }
        else
            {
            formatted_tool_version += "." + Int32.Parse(vers[i]).ToString("D2");
            }
        }
    lblSwReleaseValue.Text = formatted_tool_version;
    }

//---------------------------------------------------------------------------
/// <summary>
/// Lingua selezionata
/// </summary>
public string SelectedLanguage
    {
    get
        {
        // Returns the text of the first checked language radio, or an empty string when none is
        // checked.
        for (int i = 0; i < pnlLanguages.Controls.Count; i++)
            {
            if (pnlLanguages.Controls[i].GetType() == typeof(URadioButton))
                {
                URadioButton   urad = (URadioButton)pnlLanguages.Controls[i];

                if (urad.Checked)
                    {
                    return urad.TextValue;
                    }
                }
            }
        return "";
        }
    set
        {
        // A value that matches no radio's text leaves every language radio unchecked.
        for (int i = 0; i < pnlLanguages.Controls.Count; i++)
            {
            if (pnlLanguages.Controls[i].GetType() == typeof(URadioButton))
                {
                URadioButton    urad = (URadioButton)pnlLanguages.Controls[i];

                if (urad.TextValue==value)
                    {
                    urad.Checked = true;
                    }
                else
                    {
                    urad.Checked = false;
                    }
                }
            }
        }
    }

/// <summary>
/// Modo utente
/// </summary>
public Config.eUsermode UserMode
    {
    get
        {
        // Any state other than Expert checked, including none checked, is reported as Advanced.
        if (uradExpertMode.Checked)
            return Config.eUsermode.Expert;
        return Config.eUsermode.Advanced;
        }
    set
        {
        if (value == Config.eUsermode.Expert)
            {
            uradExpertMode.Checked = true;
            uradAdvancedMode.Checked = false;
            }
        else
            {
            uradExpertMode.Checked = false;
            uradAdvancedMode.Checked = true;
            }
        }
    }

/// <summary>
/// Porta seriale
/// </summary>
public string Port
    {
    get
        {
        // Reads the text the combo shows; the setter also stores the name so that rebuilds of the
        // list after a rescan reselect it.
        return ucboPort.SelectedText;
        }
    set
        {
        _SelectedPort = value;
        ucboPort.SelectedText = value;
        }
    }

/// <summary>
/// Because LoadIds puts "None" at index 0, the selected index is the id itself.
/// </summary>
public int SelectedId
    {
    get
        {
        return ucboId.SelectedIndex;
        }
    set
        {
        // Values from 0 to Config.MAX_ID are used as they are, and any other value falls back to 0
        // ("None"); for example -1 or MAX_ID + 1 both select "None".
        if ((value >= 0) && (value<=Config.MAX_ID))
            {
            _SelectedId = value;
            ucboId.SelectedIndex=value;
            }
        else
            {
            _SelectedId = 0;
            ucboId.SelectedIndex = 0;
			}
		}
    }

/// <summary>
/// Restituisce o imposta se è abilitato il log su file di diagnostica
/// </summary>
public bool LogEnable
    {
    get
        {
        return uchkLogEnable.Checked;
        }
    set
        {
        uchkLogEnable.Checked = value;
        }
    }

/// <summary>
/// The license details are write-only: each setter only stores its value in the backing field.
/// </summary>
public bool ValidLicense
    {
    set
        {
        _ValidLicense = value;
        }
    }

public int LicenseVersion
    {
    set
        {
        _LicenseVersion = value;
        }
    }

public ushort LicenseKeyCode
    {
    set
        {
        _LicenseKeyCode = value;
        }
    }

public DateTime LicenseActivationDate
    {
    set
        {
        _LicenseActivationDate = value;    
        }
    }

public DateTime LicenseExpiryDate
    {
    set 
        {
        _LicenseExpiryDate = value;
        }
    }

//===========================================================================
//                          EVENTI
//===========================================================================
private void OnApplySettings()
    {
    // The null check lets Ok be pressed with no handler assigned.
    if (ApplySettings != null)
        {
        ApplySettings(this);
        }
    }

    /// <summary>
    /// Ok only notifies the host, which then reads the chosen values through the properties.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
	{
	OnApplySettings();
	}

    //---------------------------------------------------------------------------
    private void uradExpertMode_Selected(object sender)
        {
        // Going through UserMode checks the chosen radio and unchecks the other, keeping the two
        // mutually exclusive.
        UserMode = Config.eUsermode.Expert;
        }

    //---------------------------------------------------------------------------
    private void uradAdvancedMode_Selected(object sender)
        {
        UserMode = Config.eUsermode.Advanced;
        }

//---------------------------------------------------------------------------
private void btnSearchPort_Click(object sender, EventArgs e)
    {
    // A rescan rebuilds the port list and selects the remembered port again if it is still
    // present.
    LoadComports();
    LoadPorts(_SelectedPort);
    }

/// <summary>
/// Returns the built-in style as JSON text whose keys are SettingsStyle fields; it sets no tool
/// image, title back color or button colors.
/// </summary>
public override string DefaultStyle()
    {
    string   cssstyle = "";

    cssstyle += "{";
    cssstyle += "\"tool_font\": \"conthrax-sb\",";
    cssstyle += "\"tool_font_size\": 12,";
    cssstyle += "\"tool_font_color\": \"#000000\",";
    cssstyle += "\"texts_font\": \"NotoSans-Regular\",";
    cssstyle += "\"texts_font_color\": \"#000000\",";
    cssstyle += "\"texts_font_size\": 9.75,";
    cssstyle += "\"titles_font\": \"conthrax-sb\",";
    cssstyle += "\"titles_fon_size\": 10,";
    cssstyle += "\"titles_font_color\": \"#ffffff\",";
    cssstyle += "\"manage_buttons_font\": \"conthrax-sb\",";
    cssstyle += "\"manage_buttons_font_size\": 10";
    cssstyle += "}";
    return cssstyle;
    }

/// <summary>
/// The base style is applied first. The method then works in two stages: every font, image and
/// color is parsed into locals, and controls change only if all of them succeeded, so one bad entry
/// leaves this panel's look untouched.
/// </summary>
public override void SetStyle(string cssstyle = "", string style_directory = "", CustomFonts custom_fonts = null)
    {
    bool        ok;
    Font        titles_font = null;
    bool        bChangedTitlesFont = false;
    Color       titles_font_color = Color.Black;
    Image       tool_image = null;
    Font        texts_font = null;
    bool        bChangedTextsFont = false;
    Color       texts_font_color = Color.Black;
    Font        titles_font_label = null;
    bool        bChangedTitlesFontLabel = false;
    Color       titles_font_color_label = Color.Black;
    int         titles_backcolor = -1;
    Font        manage_buttons_font = null;
    bool        bChangedManageButtonsFont = false;
    Color       manage_buttons_font_color = Color.Black;

    base.SetStyle(cssstyle, style_directory, custom_fonts);
    if (cssstyle != "")
        {
        // ParseStyle reports through ok whether the text could be read into a SettingsStyle.
        SettingsStyle style = Style.ParseStyle<SettingsStyle>(cssstyle, null, out ok);

        if (ok)
            {
            if (ok)
                {
                // The label's current size, cut to an integer, is passed alongside the requested
                // size and color for GetFont to use.
                ok = Style.GetFont(style.tool_font, (float)style.tool_font_size, (int)lblTitle.Font.Size,
                                        style.tool_font_color, out titles_font, out bChangedTitlesFont, out titles_font_color, custom_fonts);
                }
            // The image path is the style directory joined with a backslash, and the file must
            // exist for an image to be loaded.
            if (style.tool_image != "" && File.Exists(style_directory + "\\" + style.tool_image))
                {
                try
                    {
                    Bitmap newimage = new Bitmap(style_directory + "\\" + style.tool_image);

                    tool_image = newimage;
                    }
                catch (Exception)
                    {
                    // An image that exists but cannot be read as a bitmap fails the whole style,
                    // so no later font is parsed and nothing is applied.
                    ok = false;
                    }
                }
            if (ok)
                {
                ok = Style.GetFont(style.texts_font, (float)style.texts_font_size, (int)lblPort.Font.Size,
                                        style.texts_font_color, out texts_font, out bChangedTextsFont, out texts_font_color, custom_fonts);
                }
            if (ok)
                {
                ok = Style.GetFont(style.titles_font, (float)style.titles_fon_size, (int)lblLanguage.Font.Size,
                                        style.titles_font_color, out titles_font_label, out bChangedTitlesFontLabel, out titles_font_color_label, custom_fonts);
                }
            // The title back color is parsed as an integer; -1 stays to mean none was given, and a
            // value that fails to parse fails the whole style.
            if (style.titles_backcolor != "")
                {
                if (!Style.GetInteger(style.titles_backcolor, out titles_backcolor))
                    {
                    ok = false;
                    }
                }
            if (ok)
                {
                ok = Style.GetFont(style.manage_buttons_font, (float)style.manage_buttons_font_size, (int)btnOk.Font.Size,
                                        style.manage_buttons_color, out manage_buttons_font, out bChangedManageButtonsFont, out manage_buttons_font_color, custom_fonts);
                }
            // Second stage: a null font or an unchanged color leaves the matching control with its
            // current look.
            if (ok)
                {
                if (titles_font != null)
                    {
                    lblTitle.Font = titles_font;
                    }
                if (bChangedTitlesFont)
                    {
                    lblTitle.ForeColor = titles_font_color;
                    }
                if (tool_image != null)
                    {
                    picTool.Image=tool_image;
                    }
                if ((texts_font!=null))
                    {
                    uradExpertMode.RadioLabel.Font = texts_font;
                    uradAdvancedMode.RadioLabel.Font = texts_font;
                    lblPort.Font = texts_font;
                    lblId.Font = texts_font;
                    ucboPort.TextLabel.Font = texts_font;
                    ucboId.TextLabel.Font = texts_font;
                    uchkLogEnable.TextLabel.Font = texts_font;
                    }
                if (bChangedTextsFont)
                    {
                    uradExpertMode.RadioLabel.ForeColor = texts_font_color;
                    uradAdvancedMode.RadioLabel.ForeColor = texts_font_color;
                    lblPort.ForeColor = texts_font_color;
                    lblId.ForeColor = texts_font_color;
                    ucboPort.TextLabel.ForeColor = texts_font_color;
                    ucboId.TextLabel.ForeColor = texts_font_color;
                    uchkLogEnable.TextLabel.ForeColor = texts_font_color;
                    }
                // The language radios are created at run time rather than in the designer, so they
                // are restyled in a loop.
                if ((texts_font!=null) || (bChangedTextsFont))
                    {
                    for (int i = 0; i < pnlLanguages.Controls.Count; i++)
                        {
                        if (pnlLanguages.Controls[i].GetType() == typeof(URadioButton))
                            {
                            URadioButton u = (URadioButton)pnlLanguages.Controls[i];

                            if (texts_font!=null)
                                {
                                u.RadioLabel.Font = texts_font;
                                }
                            if (bChangedTextsFont)
                                {
                                u.RadioLabel.ForeColor = texts_font_color;
                                }
                            }
                        }
                    }
                // Title colors, the title back color and the Ok button font are applied only
                // inside this branch, that is only when a titles font was produced.
                if (titles_font_label != null)
                    {
                    lblLanguage.Font = titles_font_label;
                    lblUserMode.Font = titles_font_label;
                    lblCommunication.Font = titles_font_label;
                    lblAbout.Font = titles_font_label;
                    if (bChangedTitlesFontLabel)
                        {
                        lblLanguage.ForeColor = titles_font_color_label;
                        lblUserMode.ForeColor = titles_font_color_label;
                        lblCommunication.ForeColor = titles_font_color_label;
                        lblAbout.ForeColor = titles_font_color_label;
                        }
                    if (titles_backcolor >= 0)
                        {
                        // The alpha is forced to 255, so a value such as 0x336699, whose top byte
                        // is zero, still gives an opaque color.
                        lblLanguage.BackColor = Color.FromArgb(255, Color.FromArgb(titles_backcolor));
                        lblUserMode.BackColor = Color.FromArgb(255, Color.FromArgb(titles_backcolor));
                        lblCommunication.BackColor = Color.FromArgb(255, Color.FromArgb(titles_backcolor));
                        lblAbout.BackColor = Color.FromArgb(255, Color.FromArgb(titles_backcolor));
                        }
                    if (manage_buttons_font != null)
                        {
                        btnOk.Font = manage_buttons_font;
                        }
                    if (bChangedManageButtonsFont)
                        {
                        btnOk.ForeColor = manage_buttons_font_color;
                        }
                    }
                }
            }    
        }
    }

/// <summary>
/// An empty message hides the status label; a missing fore color becomes SystemColors.ControlText
/// and a missing back color becomes this control's own background.
/// </summary>
public void ShowStatus(string msg, Color? fore_color = null, Color? back_color = null)
    {
    if (msg == "")
        {
        lblStatus.Visible = false;
        }
    else
        {
        lblStatus.Visible = true;
        lblStatus.Text = msg;
        lblStatus.ForeColor = fore_color ?? SystemColors.ControlText;
        lblStatus.BackColor = back_color ?? base.BackColor;
        }
    }

    // =================================================================
    protected override void Dispose(bool disposing)
        {
        // Releases the designer component container, when there is one, before the base disposes
        // the control and its children.
        if (disposing && components != null)
            {
            components.Dispose();
            }
        base.Dispose(disposing);
        }


    /// <summary>
    /// Designer layout: the user mode radios and their title start hidden, as does the status label
    /// until ShowStatus shows it.
    /// </summary>
    private void InitializeComponent()
        {
        this.uchkLogEnable = new TallaLin.BaseUserControls.UCheckBox();
        this.lblAuthorValue = new System.Windows.Forms.Label();
        this.lblAuthor = new System.Windows.Forms.Label();
        this.lblSwReleaseValue = new System.Windows.Forms.Label();
        this.lblSwRelease = new System.Windows.Forms.Label();
        this.lblAbout = new System.Windows.Forms.Label();
        this.ucboId = new TallaLin.BaseUserControls.UComboBox();
        this.lblId = new System.Windows.Forms.Label();
        this.btnSearchPort = new System.Windows.Forms.Button();
        this.ucboPort = new TallaLin.BaseUserControls.UComboBox();
        this.lblPort = new System.Windows.Forms.Label();
        this.uradAdvancedMode = new TallaLin.BaseUserControls.URadioButton();
        this.uradExpertMode = new TallaLin.BaseUserControls.URadioButton();
        this.btnOk = new System.Windows.Forms.Button();
        this.pnlLanguages = new System.Windows.Forms.Panel();
        this.lblCommunication = new System.Windows.Forms.Label();
        this.lblUserMode = new System.Windows.Forms.Label();
        this.lblLanguage = new System.Windows.Forms.Label();
        this.lblTitle = new System.Windows.Forms.Label();
        this.picTool = new System.Windows.Forms.PictureBox();
        this.lblStatus = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.picTool)).BeginInit();
        this.SuspendLayout();
        // 
        // uchkLogEnable
        // 
        this.uchkLogEnable.Checked = false;
        this.uchkLogEnable.Id = null;
        this.uchkLogEnable.Location = new System.Drawing.Point(564, 201);
        this.uchkLogEnable.Name = "uchkLogEnable";
        this.uchkLogEnable.Size = new System.Drawing.Size(161, 26);
        this.uchkLogEnable.TabIndex = 104;
        this.uchkLogEnable.TextValue = "Log";
        // 
        // lblAuthorValue
        // 
        this.lblAuthorValue.AutoSize = true;
        this.lblAuthorValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblAuthorValue.Location = new System.Drawing.Point(177, 408);
        this.lblAuthorValue.Name = "lblAuthorValue";
        this.lblAuthorValue.Size = new System.Drawing.Size(98, 16);
        this.lblAuthorValue.TabIndex = 30;
        this.lblAuthorValue.Text = "Example Vendor S.r.l.";
        // 
        // lblAuthor
        // 
        this.lblAuthor.AutoSize = true;
        this.lblAuthor.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblAuthor.Location = new System.Drawing.Point(11, 408);
        this.lblAuthor.Name = "lblAuthor";
        this.lblAuthor.Size = new System.Drawing.Size(45, 16);
        this.lblAuthor.TabIndex = 29;
        this.lblAuthor.Text = "Author";
        // 
        // lblSwReleaseValue
        // 
        this.lblSwReleaseValue.AutoSize = true;
        this.lblSwReleaseValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblSwReleaseValue.Location = new System.Drawing.Point(177, 381);
        this.lblSwReleaseValue.Name = "lblSwReleaseValue";
        this.lblSwReleaseValue.Size = new System.Drawing.Size(55, 16);
        this.lblSwReleaseValue.TabIndex = 24;
        this.lblSwReleaseValue.Text = "00.00.00";
        // 
        // lblSwRelease
        // 
        this.lblSwRelease.AutoSize = true;
        this.lblSwRelease.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblSwRelease.Location = new System.Drawing.Point(11, 381);
        this.lblSwRelease.Name = "lblSwRelease";
        this.lblSwRelease.Size = new System.Drawing.Size(108, 16);
        this.lblSwRelease.TabIndex = 23;
        this.lblSwRelease.Text = "Software release";
        // 
        // lblAbout
        // 
        this.lblAbout.BackColor = System.Drawing.Color.Gray;
        this.lblAbout.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblAbout.ForeColor = System.Drawing.Color.White;
        this.lblAbout.Location = new System.Drawing.Point(7, 346);
        this.lblAbout.Name = "lblAbout";
        this.lblAbout.Size = new System.Drawing.Size(320, 25);
        this.lblAbout.TabIndex = 22;
        this.lblAbout.Text = "About XSpeedTool";
        this.lblAbout.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // ucboId
        // 
        this.ucboId.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
        this.ucboId.EventDisabled = false;
        this.ucboId.Id = null;
        this.ucboId.Location = new System.Drawing.Point(645, 155);
        this.ucboId.Name = "ucboId";
        this.ucboId.SelectedIndex = 0;
        this.ucboId.SelectedText = "Value";
        this.ucboId.Size = new System.Drawing.Size(125, 30);
        this.ucboId.TabIndex = 20;
        // 
        // lblId
        // 
        this.lblId.AutoSize = true;
        this.lblId.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblId.Location = new System.Drawing.Point(566, 159);
        this.lblId.Name = "lblId";
        this.lblId.Size = new System.Drawing.Size(18, 16);
        this.lblId.TabIndex = 19;
        this.lblId.Text = "Id";
        // 
        // btnSearchPort
        // 
        this.btnSearchPort.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
        this.btnSearchPort.Cursor = System.Windows.Forms.Cursors.Hand;
        this.btnSearchPort.FlatAppearance.BorderSize = 0;
        this.btnSearchPort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnSearchPort.Image = global::XSpeedTool.Properties.Resources.search;
        this.btnSearchPort.Location = new System.Drawing.Point(772, 112);
        this.btnSearchPort.Name = "btnSearchPort";
        this.btnSearchPort.Size = new System.Drawing.Size(40, 31);
        this.btnSearchPort.TabIndex = 18;
        this.btnSearchPort.UseVisualStyleBackColor = false;
        this.btnSearchPort.Click += new System.EventHandler(this.btnSearchPort_Click);
        // 
        // ucboPort
        // 
        this.ucboPort.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
        this.ucboPort.EventDisabled = false;
        this.ucboPort.Id = null;
        this.ucboPort.Location = new System.Drawing.Point(645, 113);
        this.ucboPort.Name = "ucboPort";
        this.ucboPort.SelectedIndex = 0;
        this.ucboPort.SelectedText = "Value";
        this.ucboPort.Size = new System.Drawing.Size(125, 30);
        this.ucboPort.TabIndex = 17;
        // 
        // lblPort
        // 
        this.lblPort.AutoSize = true;
        this.lblPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblPort.Location = new System.Drawing.Point(566, 117);
        this.lblPort.Name = "lblPort";
        this.lblPort.Size = new System.Drawing.Size(31, 16);
        this.lblPort.TabIndex = 16;
        this.lblPort.Text = "Port";
        // 
        // uradAdvancedMode
        // 
        this.uradAdvancedMode.Checked = false;
        this.uradAdvancedMode.Id = null;
        this.uradAdvancedMode.Location = new System.Drawing.Point(589, 415);
        this.uradAdvancedMode.Name = "uradAdvancedMode";
        this.uradAdvancedMode.Size = new System.Drawing.Size(240, 26);
        this.uradAdvancedMode.TabIndex = 15;
        this.uradAdvancedMode.TextValue = "Advanced";
        this.uradAdvancedMode.Visible = false;
        this.uradAdvancedMode.Selected += new TallaLin.BaseUserControls.URadioButton.SelectedDelegate(this.uradAdvancedMode_Selected);
        // 
        // uradExpertMode
        // 
        this.uradExpertMode.Checked = false;
        this.uradExpertMode.Id = null;
        this.uradExpertMode.Location = new System.Drawing.Point(589, 373);
        this.uradExpertMode.Name = "uradExpertMode";
        this.uradExpertMode.Size = new System.Drawing.Size(240, 26);
        this.uradExpertMode.TabIndex = 14;
        this.uradExpertMode.TextValue = "Expert";
        this.uradExpertMode.Visible = false;
        this.uradExpertMode.Selected += new TallaLin.BaseUserControls.URadioButton.SelectedDelegate(this.uradExpertMode_Selected);
        // 
        // btnOk
        // 
        this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)
            | System.Windows.Forms.AnchorStyles.None)));
        this.btnOk.BackColor = System.Drawing.Color.Black;
        this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
        this.btnOk.FlatAppearance.BorderSize = 0;
        this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnOk.ForeColor = System.Drawing.Color.White;
        this.btnOk.Location = new System.Drawing.Point(743, 523);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(95, 25);
        this.btnOk.TabIndex = 13;
        this.btnOk.Text = "Ok";
        this.btnOk.UseVisualStyleBackColor = false;
        this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
        // 
        // pnlLanguages
        // 
        this.pnlLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
        this.pnlLanguages.AutoScroll = true;
        this.pnlLanguages.Location = new System.Drawing.Point(10, 98);
        this.pnlLanguages.Name = "pnlLanguages";
        this.pnlLanguages.Size = new System.Drawing.Size(317, 207);
        this.pnlLanguages.TabIndex = 12;
        // 
        // lblCommunication
        // 
        this.lblCommunication.BackColor = System.Drawing.Color.Gray;
        this.lblCommunication.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblCommunication.ForeColor = System.Drawing.Color.White;
        this.lblCommunication.Location = new System.Drawing.Point(526, 59);
        this.lblCommunication.Name = "lblCommunication";
        this.lblCommunication.Size = new System.Drawing.Size(320, 25);
        this.lblCommunication.TabIndex = 11;
        this.lblCommunication.Text = "Communication settings";
        this.lblCommunication.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lblUserMode
        // 
        this.lblUserMode.BackColor = System.Drawing.Color.Gray;
        this.lblUserMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblUserMode.ForeColor = System.Drawing.Color.White;
        this.lblUserMode.Location = new System.Drawing.Point(578, 319);
        this.lblUserMode.Name = "lblUserMode";
        this.lblUserMode.Size = new System.Drawing.Size(260, 25);
        this.lblUserMode.TabIndex = 10;
        this.lblUserMode.Text = "User mode";
        this.lblUserMode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.lblUserMode.Visible = false;
        // 
        // lblLanguage
        // 
        this.lblLanguage.BackColor = System.Drawing.Color.Gray;
        this.lblLanguage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblLanguage.ForeColor = System.Drawing.Color.White;
        this.lblLanguage.Location = new System.Drawing.Point(7, 59);
        this.lblLanguage.Name = "lblLanguage";
        this.lblLanguage.Size = new System.Drawing.Size(320, 25);
        this.lblLanguage.TabIndex = 9;
        this.lblLanguage.Text = "Language";
        this.lblLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lblTitle
        // 
        this.lblTitle.AutoSize = true;
        this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblTitle.Location = new System.Drawing.Point(34, 7);
        this.lblTitle.Name = "lblTitle";
        this.lblTitle.Size = new System.Drawing.Size(76, 20);
        this.lblTitle.TabIndex = 2;
        this.lblTitle.Text = "Settings";
        // 
        // picTool
        // 
        this.picTool.Image = global::XSpeedTool.Properties.Resources.settings_black;
        this.picTool.Location = new System.Drawing.Point(10, 8);
        this.picTool.Name = "picTool";
        this.picTool.Size = new System.Drawing.Size(18, 18);
        this.picTool.TabIndex = 0;
        this.picTool.TabStop = false;
        // 
        // lblStatus
        // 
        this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblStatus.Location = new System.Drawing.Point(214, 5);
        this.lblStatus.Name = "lblStatus";
        this.lblStatus.Size = new System.Drawing.Size(632, 46);
        this.lblStatus.TabIndex = 105;
        this.lblStatus.Text = "Wrong indicator";
        this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblStatus.Visible = false;
        // 
        // USettings
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.Controls.Add(this.lblStatus);
        this.Controls.Add(this.uchkLogEnable);
        this.Controls.Add(this.lblAuthorValue);
        this.Controls.Add(this.lblAuthor);
        this.Controls.Add(this.lblSwReleaseValue);
        this.Controls.Add(this.lblSwRelease);
        this.Controls.Add(this.lblAbout);
        this.Controls.Add(this.ucboId);
        this.Controls.Add(this.lblId);
        this.Controls.Add(this.btnSearchPort);
        this.Controls.Add(this.ucboPort);
        this.Controls.Add(this.lblPort);
        this.Controls.Add(this.uradAdvancedMode);
        this.Controls.Add(this.uradExpertMode);
        this.Controls.Add(this.btnOk);
        this.Controls.Add(this.pnlLanguages);
        this.Controls.Add(this.lblCommunication);
        this.Controls.Add(this.lblUserMode);
        this.Controls.Add(this.lblLanguage);
        this.Controls.Add(this.lblTitle);
        this.Controls.Add(this.picTool);
        this.Name = "USettings";
        this.Load += new System.EventHandler(this.USettings_Load);
        ((System.ComponentModel.ISupportInitialize)(this.picTool)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
        }

    private IContainer components;
        private System.Windows.Forms.PictureBox picTool;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.Label lblUserMode;
        private System.Windows.Forms.Label lblCommunication;
        private System.Windows.Forms.Panel pnlLanguages;
        private System.Windows.Forms.Button btnOk;
        private URadioButton uradExpertMode;
        private URadioButton uradAdvancedMode;
        private System.Windows.Forms.Label lblPort;
        private UComboBox ucboPort;
        private System.Windows.Forms.Button btnSearchPort;
        private UComboBox ucboId;
        private System.Windows.Forms.Label lblId;
        private System.Windows.Forms.Label lblAbout;
        private System.Windows.Forms.Label lblSwRelease;
        private System.Windows.Forms.Label lblSwReleaseValue;
        private System.Windows.Forms.Label lblAuthorValue;
        private System.Windows.Forms.Label lblAuthor;
        private UCheckBox uchkLogEnable;
        private System.Windows.Forms.Label lblStatus;
    }
}
