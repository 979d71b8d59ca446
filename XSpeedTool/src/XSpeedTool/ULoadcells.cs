/*
 * Shows one ULoadcell panel per load cell, lets the user edit three unbalance limits, and drives a
 * step-by-step equalization sequence, talking to its host only through method calls in and events
 * out. The host builds the cell grid with SetLoadcells, then feeds readings and statuses through
 * UpdataCellsData and UpdateCellsStatus, which only act while the read checkbox is checked.
 * Equalization is a small state machine held in _EqualizationStatus and _NextEqualizationChannel:
 * each press of the equalization button raises EqualizationChannel and disables the buttons until
 * the host answers with EqualizationResult. ResetEqualization is the only way back to Idle, and
 * EnableUnbalance(false) tears down the cells and shows a status message instead.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using TallaLin;
using TallaLin.Util;
using TallaLin.BaseUserControls;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;
using static TallaLin.Scale;

namespace XSpeedTool
{
    public partial class ULoadcells : UTool
    {
        public static string CLASS_ITEM="tool_loadcells";

        /// <summary>
        /// Target of Style.ParseStyle in SetStyle; field names must match the JSON keys exactly,
        /// including titles_fon_size as spelled in DefaultStyle. Fields keep their -1 or empty
        /// defaults when a key is absent.
        /// </summary>
        public class LoadCellsStyle
        {
            public string tool_font = "";
            public float tool_font_size = -1;
            public string tool_font_color = "";
            public string tool_image = "";
            public string texts_font = "";
            public float texts_font_size = -1;
            public string texts_font_color = "";
            public string titles_font = "";
            public float titles_fon_size = -1;
            public string titles_font_color = "";
            public string titles_backcolor = "";
            public string calw_font = "";
            public float calw_size = -1;
            public string calw_color = "";
            public string manage_buttons_font = "";
            public float manage_buttons_font_size = -1;
            public string manage_buttons_color = "";
            public string manage_buttons_backcolor = "";
        }

        /// <summary>
        /// Created on the first SetLoadcells call; index p is cell channel p + 1 in the
        /// equalization sequence, and each entry is also a child of pnlCells.
        /// </summary>
        private List<ULoadcell> _Loadcells;
        /// <summary>
        /// Set only around the programmatic Checked change in EnableReadCells so
        /// uchkEnableUnbalance_Selected does not reset cells or raise ReadCellsEnable.
        /// </summary>
        private bool _IgnoreEvent;
        /// <summary>
        /// Starts at Idle, the enum's first member; EnableCommands does nothing while it is
        /// anything else.
        /// </summary>
        private eEqualizationStatus _EqualizationStatus;
        /// <summary>
        /// 0 means the zero step; after it succeeds the value runs from 1 up to the number of
        /// cells.
        /// </summary>
        private int _NextEqualizationChannel;
        /// <summary>
        /// Lets ReloadTexts re-translate lblStatus only while EnableUnbalance(false) has it
        /// showing.
        /// </summary>
        private bool _StatusMessageDisplayed;
        /// <summary>
        /// Last enable_equalization passed to EnableUnbalance; EnableCommands and ResetEqualization
        /// AND it into the state of the equalization and cancel buttons.
        /// </summary>
        private bool _EqualizationAllowed = true;

        public delegate void ReadCellsEnableDelegate(object sender, bool enable);
        public event ReadCellsEnableDelegate ReadCellsEnable;

        public delegate void StoreLoadsDelegate(object sender);
        public event StoreLoadsDelegate StoreLoads;

        /// <summary>
        /// Raised only after CheckUnbalanceParameters accepts the values, so they arrive within
        /// 0-100, 0-100 and 0-200.
        /// </summary>
        public delegate void SendUnbalanceParametersDelegate(object sender, int max_unbalance, int max_unbalance_zero, int alarm_time);
        public event SendUnbalanceParametersDelegate SendUnbalanceParameters;

        /// <summary>
        /// Carries _NextEqualizationChannel: 0 for the zero step, then a 1-based cell number.
        /// </summary>
        public delegate void EqualizationChannelDelegate(object sender, int channel);
        public event EqualizationChannelDelegate EqualizationChannel;

        public delegate void EqualizationCancelDelegate(object sender);
        public event EqualizationCancelDelegate EqualizationCancel;

        public delegate void ClearEqualizationDelegate(object sender);
        public event ClearEqualizationDelegate ClearEqualization;

        public ULoadcells()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Texts are loaded here rather than in the constructor, once the control is being shown.
        /// </summary>
        private void ULoadcells_Load(object sender, EventArgs e)
        {
            LoadTexts();
        }

        /// <summary>
        /// Cell texts are refreshed only when the checkbox is enabled, which EnableUnbalance(true)
        /// sets; while disabled the cells have been removed anyway.
        /// </summary>
        public override void ReloadTexts()
        {
            base.ReloadTexts();

            if (_StatusMessageDisplayed)
            {
                lblStatus.Text = _Dictionary.Text("UNBALANCE_NOT_ALLOWED", "Allowed in dependent channels mode only");
            }
            
            if (_Loadcells == null) return;
            if (uchkEnableUnbalance.Enabled)
            {
                for (int p = 0; p < _Loadcells.Count; p++)
                {
                    _Loadcells[p].ReloadTexts(_Dictionary);
                }
            }

        }
        /// <summary>
        /// Each label uses _Dictionary.Text with an English fallback; the two equalization buttons
        /// go through ShowEqButtonsText because their captions depend on the sequence state.
        /// </summary>
        public override void LoadTexts()
        {
            lblTitle.Text = _Dictionary.Text("LOADCELLS", "Loadcells");
            lblMaxUnbalance.Text = _Dictionary.Text("MAX_IMBALANCE", "Max imbalance");
            lblMaxUnbalanceZero.Text = _Dictionary.Text("MAX_IMBALANCE_ZERO", "Max imbalance zero");
            lblUnbalanceAlarmTime.Text = _Dictionary.Text("IMBALANCE_ALARM_DELAY", "Alarm delay");
            uchkEnableUnbalance.TextLabel.Text = _Dictionary.Text("UNBALANCE_MANAGEMENT", "Read loadcells");
            btnStoreImbalance.Text = _Dictionary.Text("STORE_LOAD", "Stored load");
            btnSendUnbalance.Text = _Dictionary.Text("SEND_UNBALANCE", "Send unbalance");
            ShowEqButtonsText();
        }

        /// <summary>
        /// Maps the sequence state to button captions. For example, EqNextChWaiting with channel 2
        /// gives "Equaliz. cell 2" and "Cancel". In EqZero and EqCh the buttons show the idle
        /// captions but are disabled by btnEqualization_Click until a result arrives.
        /// </summary>
        private void ShowEqButtonsText()
        {
            string txt_button1 = "";
            string txt_button2 = "";

            switch (_EqualizationStatus)
            {
                case eEqualizationStatus.Idle:
                case eEqualizationStatus.EqZero:
                case eEqualizationStatus.EqCh:
                    txt_button1 = _Dictionary.Text("START_EQUALIZATION", "Start equalization");
                    txt_button2 = _Dictionary.Text("CLEAR_EQUALIZATION", "Clear equalization");
                    break;
                case eEqualizationStatus.EqZeroError:
                    txt_button1 = _Dictionary.Text("EQUALIZATION_ZERO", "Equalization zero");
                    txt_button2 = _Dictionary.Text("CANCEL", "Cancel");
                    break;
                case eEqualizationStatus.EqNextChWaiting:
                case eEqualizationStatus.EqChError:
                    txt_button1 = string.Format(_Dictionary.Text("EQUALIZATION_CH", "Equaliz. cell {0}"), _NextEqualizationChannel);
                    txt_button2 = _Dictionary.Text("CANCEL", "Cancel");
                    break;

            }

            btnEqualization.Text = txt_button1;
            btnCancel.Text = txt_button2;
        }
        /// <summary>
        /// Builds the default style as a JSON object whose keys match LoadCellsStyle; the last pair
        /// has no trailing comma so the result stays valid JSON. No tool_image is given, so picTool
        /// keeps its built-in image.
        /// </summary>
        public override string DefaultStyle()
        {
            string style = "";

            style += "{";
            style += "\"tool_font\": \"conthrax-sb\",";
            style += "\"tool_font_size\": 12,";
            style += "\"tool_font_color\": \"#000000\",";

            style += "\"texts_font\": \"NotoSans-Regular\",";
            style += "\"texts_font_color\": \"#000000\",";
            style += "\"texts_font_size\": 9.75,";

            style += "\"titles_font\": \"conthrax-sb\",";
            style += "\"titles_fon_size\": 10,";
            style += "\"titles_font_color\": \"#ffffff\",";

            style += "\"calw_font\": \"NotoSans-Regular\",";
            style += "\"calw_size\": 10,";

            style += "\"manage_buttons_font\": \"conthrax-sb\",";
            style += "\"manage_buttons_font_size\": 10";
            style += "}";

            return style;
        }

        /// <summary>
        /// Applies a style all-or-nothing: the title font, optional icon file, text font and button
        /// font are resolved in that order, each step running only while ok is still true, and no
        /// control changes unless every step succeeded. An empty cssstyle leaves everything to the
        /// base class.
        /// </summary>
        public override void SetStyle(string cssstyle = "", string style_directory = "", CustomFonts custom_fonts = null)
        {
            base.SetStyle(cssstyle, style_directory, custom_fonts);

            if (cssstyle != "")
            {
                bool ok;
                LoadCellsStyle c = Style.ParseStyle<LoadCellsStyle>(cssstyle, null, out ok);

                if (ok)
                {
                    Font f1 = null;
                    bool r1 = false;
                    System.Drawing.Color c1 = Color.Black;
                        
                    // The label's current size is passed as the fallback size, truncated to int,
                    // so a 12F font gives 12.
                    if (ok) ok = Style.GetFont(c.tool_font, c.tool_font_size, (int)lblTitle.Font.Size, c.tool_font_color, out f1, out r1, out c1, custom_fonts);

                    Image bg1 = null;
                    // A missing image file is simply skipped, but a file that exists and fails to
                    // load as a Bitmap cancels the whole style.
                    if (c.tool_image != "" && File.Exists(style_directory + "\\" + c.tool_image))
                    {
                        try
                        {
                            Bitmap b1 = new Bitmap(style_directory + "\\" + c.tool_image);
                            bg1 = (Image)b1;
                        }
                        catch (Exception)
                        {
                            ok = false;
                        }
                    }

                    Font f2 = null;
                    bool r2 = false;
                    System.Drawing.Color c2 = Color.Black;

                    if (ok) ok = Style.GetFont(c.texts_font, c.texts_font_size, (int)lblMaxUnbalance.Font.Size, c.texts_font_color, out f2, out r2, out c2, custom_fonts);


                    bool r6 = false;
                    System.Drawing.Color c6 = Color.Black;
                    Font f6 = null;

                    if (ok) ok = Style.GetFont(c.manage_buttons_font, c.manage_buttons_font_size, (int)btnStoreImbalance.Font.Size, c.manage_buttons_color, out f6, out r6, out c6, custom_fonts);

                    // Fonts are applied whenever resolved, while colors are applied only when
                    // GetFont's bool output (r1, r2, r6) is true.
                    if (ok)
                    {
                        if (f1 != null) lblTitle.Font = f1;
                        if (r1) lblTitle.ForeColor= c1;
                        if (bg1 != null) picTool.Image = bg1;

                        if (f2 != null) 
                        {
                            lblMaxUnbalance.Font = f2;
                            lblMaxUnbalanceZero.Font = f2;
                            lblUnbalanceAlarmTime.Font = f2;
                        }
                        if (r2)
                        {
                            lblMaxUnbalance.ForeColor = c2;
                            lblMaxUnbalanceZero.ForeColor = c2;
                            lblUnbalanceAlarmTime.ForeColor = c2;
                        }
                        if (f6 != null)
                        {
                            btnStoreImbalance.Font = f6;
                            btnSendUnbalance.Font = f6;
                            btnEqualization.Font = f6;
                            btnCancel.Font= f6;
                        }
                        if (r6)
                        {
                            btnStoreImbalance.ForeColor= c6;
                            btnSendUnbalance.ForeColor= c6;
                            btnEqualization.ForeColor= c6;
                            btnCancel.ForeColor= c6;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Shows the checkbox, which the designer hides, and replaces its caption with msg,
        /// overriding the text set in LoadTexts. Equalization and cancel buttons need both enable
        /// and enable_equalization. Disabling unchecks reading without raising ReadCellsEnable,
        /// blanks the three limits, removes every cell panel and shows the not-allowed message.
        /// </summary>
        public void EnableUnbalance(bool enable, string msg, bool enable_equalization)
        {
            uchkEnableUnbalance.Enabled = enable;
            uchkEnableUnbalance.TextLabel.Text = msg;
            uchkEnableUnbalance.Visible = true;
            utxtMaxUnbalance.Enabled = enable;
            utxtMaxUnbalanceZero.Enabled = enable;
            utxtUnbalanceAlarmTime.Enabled = enable;
            EnableButton(btnStoreImbalance, enable);
            EnableButton(btnSendUnbalance, enable);
            EnableButton(btnEqualization, (enable && enable_equalization));
            EnableButton(btnCancel, (enable && enable_equalization));
            _EqualizationAllowed = enable_equalization;

            if (enable == false)
            {
                EnableReadCells(false);

                utxtMaxUnbalance.TextValue = "";
                utxtMaxUnbalanceZero.TextValue = "";
                utxtUnbalanceAlarmTime.TextValue = "";

                if (_Loadcells != null)
                {
                    // Removes from the front until the list is empty, keeping pnlCells and
                    // _Loadcells in step.
                    while (_Loadcells.Count > 0)
                    {
                        pnlCells.Controls.Remove(_Loadcells[0]);
                        _Loadcells.RemoveAt(0);
                    }
                }

                lblStatus.Visible = true;
                _StatusMessageDisplayed = true;
                lblStatus.Text = _Dictionary.Text("UNBALANCE_NOT_ALLOWED", "Allowed in dependent channels mode only");
            }
            else
            {
                lblStatus.Visible = false;
                _StatusMessageDisplayed = false;
            }
        }

        /// <summary>
        /// Flat buttons do not grey themselves out, so the back color, black on and dark grey off,
        /// shows the state.
        /// </summary>
        private void EnableButton(Button btn, bool enable)
        {
            System.Drawing.Color color_on = System.Drawing.Color.Black;
            System.Drawing.Color color_off = System.Drawing.Color.DarkGray;

            btn.Enabled= enable;

            if (enable) btn.BackColor = color_on;
            else btn.BackColor = color_off;    
        }

        /// <summary>
        /// Ignored during an equalization sequence so host calls cannot re-enable buttons mid-step.
        /// islegal forces every button off whatever enable says; for example enable true with
        /// islegal true disables all four.
        /// </summary>
        public override void EnableCommands(bool enable, bool islegal)
        {
            if (_EqualizationStatus != eEqualizationStatus.Idle) return;

            bool enable_button = enable;

            if (islegal) enable_button = false;
            
            EnableButton(btnStoreImbalance, enable_button);
            EnableButton(btnSendUnbalance, enable_button);
            EnableButton(btnEqualization, enable_button && _EqualizationAllowed);
            EnableButton(btnCancel, enable_button && _EqualizationAllowed);
        }

        /// <summary>
        /// Reuses existing cell panels, creates missing ones and trims extra ones so exactly
        /// numcells remain, then fills each from the parallel lists. Every list must hold at least
        /// numcells entries. The throwaway ULoadcell c only supplies the cell size for the grid.
        /// </summary>
        public void SetLoadcells(int numcells, List<int> id, List<int> decimals, List<string> unit, List<int> cell_capacity, List<int> negperc, List<double> stored_load, List<double> equaliz_coeff)
        {
            int nr = 0;
            int nc = 0;

            ULoadcell c= new ULoadcell();

            int nci_w = c.Width;
            int nci_h = c.Height;
            
            if (_Loadcells == null) _Loadcells = new List<ULoadcell>();

            for (int p = 0; p < numcells; p++)
            {
                if (p >= _Loadcells.Count)
                {
                    // Four columns per row: with cell size W by H, index 5 is column 1, row 1, at
                    // (10 + (W + 10), 10 + (H + 10)). Reused cells keep the position they got for
                    // the same index earlier.
                    System.Drawing.Point pl = new System.Drawing.Point(10 + (nci_w + 10) * nc, 10 + (nci_h + 10) * nr);

                    ULoadcell nc1 = new ULoadcell();
                    nc1.Location = pl;
                    pnlCells.Controls.Add(nc1);
                    _Loadcells.Add(nc1);
                }
                nc++;
                if (nc >= 4)
                {
                    nc = 0;
                    nr++;
                }
            }

            // Removing at index numcells repeatedly drops the surplus from the end.
            while (_Loadcells.Count > numcells)
            {
                pnlCells.Controls.Remove(_Loadcells[numcells]);
                _Loadcells.RemoveAt(numcells);
            }

            for (int p = 0; p < numcells; p++)
            {
                _Loadcells[p].Dictionary = _Dictionary;
                _Loadcells[p].Id = id[p];
                _Loadcells[p].SetData(decimals[p], cell_capacity[p], negperc[p]);
                _Loadcells[p].Unit = unit[p];
                _Loadcells[p].StoredLoad = stored_load[p];
                _Loadcells[p].EqualizCoeff = equaliz_coeff[p];
                // Zeroes each cursor and sets status Ok, so old readings do not carry over into
                // the new configuration.
                _Loadcells[p].UpdateCursor(0, 0, true);
                _Loadcells[p].CellStatus = eCellStatus.Ok;
            }
        }

        /// <summary>
        /// A shorter list leaves the remaining cells' coefficients unchanged; extra entries are
        /// ignored.
        /// </summary>
        public void SetEqualizationCoeffs(List<double> equaliz_coeff)
        {
            for (int p = 0; p < _Loadcells.Count; p++)
            {
                if (p >= equaliz_coeff.Count) continue;

                _Loadcells[p].EqualizCoeff = equaliz_coeff[p ];
            }
        }

        private void OnReadCellsEnable()
        {
            if (ReadCellsEnable != null) ReadCellsEnable(this, uchkEnableUnbalance.Checked);
        }
        /// <summary>
        /// Runs on user toggles only. Unchecking zeroes every cursor and clears imbalance errors,
        /// since updates stop while unchecked; the host is then told the new state either way.
        /// </summary>
        private void uchkEnableUnbalance_Selected(object sender)
        {
            if (_IgnoreEvent == false)
            {
                if (uchkEnableUnbalance.Checked == false) 
                {
                    for (int p = 0; p < _Loadcells.Count; p++)
                    {
                        _Loadcells[p].UpdateCursor(0, 0, true);
                        _Loadcells[p].ClearImbalanceError();
                        _Loadcells[p].CellStatus = eCellStatus.Ok;
                    }
                }

                OnReadCellsEnable();
            }
        }

        /// <summary>
        /// Sets the checkbox without the side effects of a user toggle.
        /// </summary>
        public void EnableReadCells(bool enable)
        {
            _IgnoreEvent = true;
            uchkEnableUnbalance.Checked = enable;
            _IgnoreEvent = false;
        }

        /// <summary>
        /// Cells past the end of either array keep their previous cursor; a null array updates
        /// nothing.
        /// </summary>
        public void UpdataCellsData(int[] weight, double[] perc)
        {
            if (uchkEnableUnbalance.Checked)
            {
                for (int p = 0; p < _Loadcells.Count; p++)
                {
                    if (weight != null && p < weight.Length && perc != null && p < perc.Length) 
                    {
                        _Loadcells[p].UpdateCursor(weight[p], perc[p]);
                    }
                }
            }
        }

        /// <summary>
        /// Casts each raw int to eCellStatus. When no cell reports OverMaxImbalance, the imbalance
        /// error of every cell that received a status is cleared; for example statuses [Ok,
        /// OverMaxImbalance] count 1, so no error is cleared.
        /// </summary>
        public void UpdateCellsStatus(int[] status)
        {
            if (uchkEnableUnbalance.Checked)
            {
                if (status != null)
                {
                    int over_max_unbalance = 0;

                    for (int p = 0; p < _Loadcells.Count; p++)
                    {
                        if (p >= status.Length) continue;

                        eCellStatus st = (eCellStatus)status[p];
                        
                        _Loadcells[p].CellStatus = st;

                        if (st == eCellStatus.OverMaxImbalance) over_max_unbalance++;
                    }
                    
                    if (over_max_unbalance == 0)
                    {
                        for (int p = 0; p < _Loadcells.Count; p++)
                        {
                            if (p >= status.Length) continue;

                            _Loadcells[p].ClearImbalanceError();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Adding 0.5 before the int cast rounds non-negative percentages to nearest: 4.5 shows as
        /// 5, 4.4 as 4.
        /// </summary>
        public void SetUnbalanceParameters(double max_perc, double max_zero_oerc, int alarm_time)
        {
            utxtMaxUnbalance.TextValue = ((int)(max_perc + 0.5)).ToString();
            utxtMaxUnbalanceZero.TextValue = ((int)(max_zero_oerc + 0.5)).ToString();
            utxtUnbalanceAlarmTime.TextValue = (alarm_time).ToString();
        }

        private void OnStoreLoads()
        {
            if (StoreLoads != null) StoreLoads(this);
        }

        private void OnSendUnbalanceParameters(int max_unbalance, int max_unbalance_zero, int alarm_time)
        {
            if (SendUnbalanceParameters != null) SendUnbalanceParameters(this, max_unbalance, max_unbalance_zero, alarm_time);
        }

        private void btnStoreImbalance_Click(object sender, EventArgs e)
        {
            OnStoreLoads();
        }

        /// <summary>
        /// The host is notified only if all three fields pass validation.
        /// </summary>
        private void btnSendUnbalance_Click(object sender, EventArgs e)
        {
            int max_unbalance = 0;
            int max_unbalance_zero = 0;
            int alarm_time = 0;

            if (CheckUnbalanceParameters(true, out max_unbalance, out max_unbalance_zero, out alarm_time))
            {
                OnSendUnbalanceParameters(max_unbalance, max_unbalance_zero, alarm_time);
            }
        }

        /// <summary>
        /// Checks the three fields in order and stops at the first failure, focusing that field and
        /// showing a message only when show_error is true. On failure an out value may already hold
        /// a parsed number, so callers use the outputs only when it returns true. Accepted text is
        /// written back normalized, so "007" becomes "7".
        /// </summary>
        private bool CheckUnbalanceParameters(bool show_error, out int max_unbalance, out int max_unbalance_zero, out int alarm_time)
        {
            max_unbalance = 0;
            max_unbalance_zero = 0;
            alarm_time = 0;

            if (utxtMaxUnbalance.TextValue == "")
            {
                if (show_error)
                {
                    utxtMaxUnbalance.Focus();
                    MessageBox.Show(_Dictionary.Text("ERR_MISSING_UNBALANCE", "Missing max unbalance parameter"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            if (int.TryParse(utxtMaxUnbalance.TextValue, out max_unbalance) == false ||
                max_unbalance < 0 || max_unbalance > 100)
            {
                if (show_error)
                {
                    utxtMaxUnbalance.Focus();
                    MessageBox.Show(_Dictionary.Text("ERR_FORMAT_UNBALANCE", "Wrong max unbalance value"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            utxtMaxUnbalance.TextValue = max_unbalance.ToString();


            if (utxtMaxUnbalanceZero.TextValue == "")
            {
                if (show_error)
                {
                    utxtMaxUnbalanceZero.Focus();
                    MessageBox.Show(_Dictionary.Text("ERR_MISSING_UNBALANCE_ZERO", "Missing max unbalance zero parameter"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            if (int.TryParse(utxtMaxUnbalanceZero.TextValue, out max_unbalance_zero) == false ||
                max_unbalance_zero < 0 || max_unbalance_zero > 100)
            {
                if (show_error)
                {
                    utxtMaxUnbalanceZero.Focus();
                    MessageBox.Show(_Dictionary.Text("ERR_FORMAT_UNBALANCE_ZERO", "Wrong max unbalance zero value"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            utxtMaxUnbalanceZero.TextValue = max_unbalance_zero.ToString();

            if (utxtUnbalanceAlarmTime.TextValue == "")
            {
                if (show_error)
                {
                    utxtUnbalanceAlarmTime.Focus();
                    MessageBox.Show(_Dictionary.Text("ERR_MISSING_UNBALANCE_ALARM_TIME", "Missing alarm time parameter"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            // Unlike the two percentages, the alarm time allows up to 200.
            if (int.TryParse(utxtUnbalanceAlarmTime.TextValue, out alarm_time) == false ||
                alarm_time < 0 || alarm_time > 200)
            {
                if (show_error)
                {
                    utxtUnbalanceAlarmTime.Focus();
                    MessageBox.Show(_Dictionary.Text("ERR_FORMAT_UNBALANCE_ALARM_TIME", "Wrong unbalance alarm time value"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            utxtUnbalanceAlarmTime.TextValue = alarm_time.ToString();

            return true;
        }

        /// <summary>
        /// Idle, then the zero step (EqZero or EqZeroError on failure), then per-cell steps
        /// alternating EqNextChWaiting and EqCh, with EqChError on a failed cell.
        /// </summary>
        private enum eEqualizationStatus
        {
            Idle,
            EqZero,
            EqZeroError,
            EqNextChWaiting,
            EqCh,
            EqChError
        }

        private void OnEqualizationChannel()
        {
            if (EqualizationChannel != null) EqualizationChannel(this, _NextEqualizationChannel);
        }

        private void OnEqualizationCancel()
        {
            if (EqualizationCancel != null) EqualizationCancel(this);
        }

        /// <summary>
        /// Idle starts the zero step on channel 0 and disables all four buttons; the error states
        /// retry the same channel; EqNextChWaiting runs the current channel. In EqZero and EqCh the
        /// button is disabled, and the switch has no case for them.
        /// </summary>
        private void btnEqualization_Click(object sender, EventArgs e)
        {
            switch (_EqualizationStatus)
            {
                case eEqualizationStatus.Idle:
                    _EqualizationStatus = eEqualizationStatus.EqZero;
                    _NextEqualizationChannel = 0;
                    EnableButton(btnEqualization, false);
                    EnableButton(btnCancel, false);
                    EnableButton(btnSendUnbalance, false);
                    EnableButton(btnStoreImbalance, false);
                    OnEqualizationChannel();
                    break;
                case eEqualizationStatus.EqZeroError:
                    _EqualizationStatus = eEqualizationStatus.EqZero;
                    EnableButton(btnEqualization, false);
                    EnableButton(btnCancel, false);
                    OnEqualizationChannel();
                    break;
                case eEqualizationStatus.EqNextChWaiting:
                case eEqualizationStatus.EqChError:
                    _EqualizationStatus = eEqualizationStatus.EqCh;
                    EnableButton(btnEqualization, false);
                    EnableButton(btnCancel, false);
                    OnEqualizationChannel();
                    break;
            }
        }

        /// <summary>
        /// A successful zero step moves to channel 1; a successful cell step advances the channel
        /// only while it is below the cell count. With 4 cells, success on cell 4 leaves the
        /// channel at 4 and the state at EqNextChWaiting. Results arriving in any other state
        /// change nothing but the captions.
        /// </summary>
        public void EqualizationResult(bool ok)
        {
            switch (_EqualizationStatus)
            {
                case eEqualizationStatus.EqZero:
                    if (ok)
                    {
                        _EqualizationStatus = eEqualizationStatus.EqNextChWaiting;
                        _NextEqualizationChannel = 1;
                    }
                    else
                    {
                        _EqualizationStatus = eEqualizationStatus.EqZeroError;
                    }
                    EnableButton(btnEqualization, true);
                    EnableButton(btnCancel, true);
                    break;
                case eEqualizationStatus.EqCh:
                    if (ok)
                    {
                        _EqualizationStatus = eEqualizationStatus.EqNextChWaiting;

                        if (_NextEqualizationChannel < _Loadcells.Count)
                        {
                            _NextEqualizationChannel++;
                        }
                    }
                    else
                    {
                        _EqualizationStatus = eEqualizationStatus.EqChError;
                    }
                    EnableButton(btnEqualization, true);
                    EnableButton(btnCancel, true);
                    break;
            }

            ShowEqButtonsText();
        }

        /// <summary>
        /// Enables Send and Store regardless of the enable flag last given to EnableUnbalance, and
        /// equalization and cancel per _EqualizationAllowed.
        /// </summary>
        public void ResetEqualization()
        {
            _EqualizationStatus = eEqualizationStatus.Idle;
            EnableButton(btnSendUnbalance, true);
            EnableButton(btnStoreImbalance, true);
            EnableButton(btnEqualization, _EqualizationAllowed);
            EnableButton(btnCancel, _EqualizationAllowed);
            ShowEqButtonsText();
        }

        /// <summary>
        /// The confirmation dialog appears only when a handler is subscribed; answering No leaves
        /// everything unchanged.
        /// </summary>
        private void OnClearEqualization()
        {
            if (ClearEqualization != null && MessageBox.Show(_Dictionary.Text("CONFIRM_CLEAR_EQUALIZATION", "Are you sure you want to clear equalization?"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ClearEqualization(this);
            }
        }

        /// <summary>
        /// The same button clears stored equalization when idle and aborts the running sequence
        /// otherwise; leaving the sequence is left to the host calling ResetEqualization.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_EqualizationStatus == eEqualizationStatus.Idle) OnClearEqualization();
            else OnEqualizationCancel();
        }
    }
}
