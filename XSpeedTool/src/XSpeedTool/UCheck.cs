/*
 * Lets a user review and edit a checkweigher configuration (sample rate, a chain of filter editors
 * and the check parameters) and hands the result back through an event. The owner fills the editor
 * in order: ScaleObj first, because it builds the rate list and unit labels that SetRate searches;
 * then SetFilters and SetRate; then Settings followed by UpdateCheckSettings, which copies
 * Settings into the fields. Export reads the fields into a clone of Settings and collects the
 * enabled filters with their SampleRate set to the chosen real rate. It then converts times to
 * counters and raises ExportCheckConfiguration. Cancel only raises CancelConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TallaLin.BaseUserControls;
using TallaLin.Filters;

namespace XSpeedTool
{
    /// <summary>
    /// Editor of the checkweigher settings: rate, filter chain and check parameters. The owner
    /// sets ScaleObj, the filters, the rate and Settings, then calls UpdateCheckSettings to show
    /// them. Export raises ExportCheckConfiguration with a new settings object; the one given in
    /// Settings is never changed.
    /// </summary>
    public class UCheck : UTool
    {
        #region Delegates

        /// <summary>
        /// rate_ext is the external (nominal) rate code of the chosen rate. The settings carry
        /// both the times and the counters computed from them at the chosen real rate.
        /// </summary>
        public delegate void ExportCheckConfigurationDelegate(object sender, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> filter, TallaLin.Scale.CheckSettings check_settings);
        /// <summary>
        /// Raised by the Cancel button with no data; the fields are left as they are.
        /// </summary>
        public delegate void CancelConfigurationDelegate(object sender);

        #endregion


        #region Events

        /// <summary>
        /// While no handler is attached, Export does nothing at all: no field is checked and no
        /// message is shown.
        /// </summary>
        public event ExportCheckConfigurationDelegate ExportCheckConfiguration;
        public event CancelConfigurationDelegate CancelConfiguration;

        #endregion


        /// <summary>
        /// Null leaves the rate list empty and the unit labels blank, and makes UpdateCheckSettings
        /// format weights with 0 decimals.
        /// </summary>
        private TallaLin.Scale _ScaleObj;
        /// <summary>
        /// UpdateCheckSettings and export both use this without a null check, so it must be set
        /// before either runs.
        /// </summary>
        private TallaLin.Scale.CheckSettings _Settings;
        /// <summary>
        /// Holds the same editors as pnlFilters, in list order with any alfa-trim entry left out;
        /// export walks this list, not the panel.
        /// </summary>
        private List<UFilter> _FilterChain = new List<UFilter>();
        /// <summary>
        /// SetFilters indexes both arrays with kinds 0 to 2, so each needs at least three entries
        /// whenever filters are set.
        /// </summary>
        private Color[] _FltBackColor;
        private Color[] _FltForeColor;


        #region Constructors

        /// <summary>
        /// The colour arrays are indexed by filter kind as in the analysis tool: 0 coarse (LP),
        /// 1 fine (KL), 2 selective (NT).
        /// </summary>
        public UCheck(TallaLin.Dictionary.Dictionary dict, Color[] flt_back_color, Color[] flt_fore_color)
        {
            // Must come first, because the combo boxes filled below and the labels set by
            // LoadTexts are created here.
            InitializeComponent();

            _Dictionary = dict;
            _FltBackColor = flt_back_color;
            _FltForeColor = flt_fore_color;

            // The position of a name in the combo is used directly as the eCheckMode value by the
            // casts in UpdateCheckSettings and export, so the name order must follow the enum.
            for (int i = 0; i < TallaLin.Scale.CheckSettings.CHECK_MODE_NAME.Length; i++)
            {
                ucboMode.Items.Add(TallaLin.Scale.CheckSettings.CHECK_MODE_NAME[i]);
            }
            ucboMode.UpdateList();
            // Same index-to-enum rule as the mode list, here for eStartWeightRefMode.
            for (int i = 0; i < TallaLin.Scale.CheckSettings.CHECK_START_WEIGHT_REF_MODE_NAME.Length; i++)
            {
                ucboStartRefMode.Items.Add(TallaLin.Scale.CheckSettings.CHECK_START_WEIGHT_REF_MODE_NAME[i]);
            }
            ucboStartRefMode.UpdateList();
            LoadTexts();
        }

        #endregion


        #region Properties

        /// <summary>
        /// The rate list is the scale's list of real rates; the weight fields take its unit.
        /// </summary>
        public TallaLin.Scale ScaleObj
        {
            get { return _ScaleObj; }
            // The rate list is rebuilt on every set, so SetRate has to be called after this.
            set
            {
                _ScaleObj = value;
                ucboRate.Items.Clear();
                string unit = "";
                if (_ScaleObj != null)
                {
                    TallaLin.Scale.AdcRateMap[] rates = _ScaleObj.AvailableRealRates();
                    for (int i = 0; i < rates.Length; i++)
                    {
                        ucboRate.Items.Add(rates[i]);
                    }
                    unit = _ScaleObj.GetUnitString();
                }
                ucboRate.UpdateList();
                // All five weight labels show the scale unit, while the rate unit stays the fixed
                // "Hz" set in the layout.
                lblThresholdUnit.Text = unit;
                lblToleranceUnit.Text = unit;
                lblOffsetUnit.Text = unit;
                lblPackageWeightUnit.Text = unit;
                lblAutozeroRangeUnit.Text = unit;
            }
        }

        /// <summary>
        /// Setting this alone changes nothing on screen; the fields follow it only after
        /// UpdateCheckSettings.
        /// </summary>
        public TallaLin.Scale.CheckSettings Settings
        {
            get { return _Settings; }
            set { _Settings = value; }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Called from the constructor once _Dictionary is assigned; it also replaces the button
        /// captions that NewButton set.
        /// </summary>
        public override void LoadTexts()
        {
            lblTitle.Text = _Dictionary.Text("CHECK_SETTINGS", "Check settings");
            lblRate.Text = _Dictionary.Text("RATE", "Rate");
            lblFilters.Text = _Dictionary.Text("FILTERS", "Filters");
            lblMode.Text = _Dictionary.Text("CHECK_MODE", "Mode");
            lblThreshold.Text = _Dictionary.Text("THRESHOLD", "Threshold");
            lblSettingTime.Text = _Dictionary.Text("SETTING_TIME", "Setting time");
            lblMeasuringTime.Text = _Dictionary.Text("MEASURING_TIME", "Measuring time");
            lblTolerance.Text = _Dictionary.Text("TOLERANCE", "Tolerance");
            lblOffset.Text = _Dictionary.Text("OFFSET", "Offset");
            lblFactor.Text = _Dictionary.Text("CORRECTION_FACTOR", "Correction factor");
            lblPackageWeight.Text = _Dictionary.Text("PACKAGE_WEIGHT", "Package weight");
            lblAutozeroRange.Text = _Dictionary.Text("AUTOZERO_RANGE", "Autozero range");
            lblAutozeroTime.Text = _Dictionary.Text("AUTOZERO_TIME", "Autozero time");
            lblStartRefMode.Text = _Dictionary.Text("STARTREF_MODE", "Reference weight start");
            lblStartRefSettingTime.Text = _Dictionary.Text("STARTREF_SETTING_TIME", "Reference setting time");
            lblStartRefMeasuringTime.Text = _Dictionary.Text("STARTREF_MEASURING_TIME", "Reference measuring time");
            btnExport.Text = _Dictionary.Text("EXPORT", "Export");
            btnCancel.Text = _Dictionary.Text("CANCEL", "Cancel");
        }

        /// <summary>
        /// One editor per filter of the list, enabled and with its value; the alfa-trim filter is
        /// not part of the chain and is left out. Unchecking a filter drops it from the export.
        /// </summary>
        public void SetFilters(List<TFilter> filter_list)
        {
            // The panel and _FilterChain are cleared together so they stay aligned. A null list
            // leaves no editors, which export then rejects in any mode other than None.
            pnlFilters.Controls.Clear();
            _FilterChain.Clear();
            if (filter_list == null)
            {
                return;
            }
            for (int i = 0; i < filter_list.Count; i++)
            {
                TFilter filter = filter_list[i];
                int kind;
                string help;
                // The id chooses the colour index and help text: LP gives 0, KL gives 1, and any
                // other id gives 2.
                switch (filter.Id)
                {
                    case "AT":
                        continue;
                    case "LP":
                        kind = 0;
                        help = _Dictionary.Text("COARSE_HELP", "Filters vibrations");
                        break;
                    case "KL":
                        kind = 1;
                        help = _Dictionary.Text("FINE_HELP", "Flattens the wave");
                        break;
                    default:
                        kind = 2;
                        help = _Dictionary.Text("SELECTIVE_HELP", "Removes noise");
                        break;
                }
                UFilter ufilter = new UFilter();
                // The editor receives a clone, not the caller's filter object.
                ufilter.LinkedFilter = filter.Clone();
                ufilter.FilterType = filter.FilterName("");
                ufilter.FilterHelp = help;
                ufilter.SetTitleColors(_FltBackColor[kind], _FltForeColor[kind]);
                ufilter.DataType = UFilter.eDataType.FreeNum;
                // Only the first parameter is edited, so every filter passed in needs at least one
                // parameter.
                ufilter.FilterValue = filter.Parameters[0].Value;
                ufilter.FilterEnabled = true;
                // The x position uses the number of editors already placed, not i, so a skipped AT
                // entry leaves no gap. For an editor 120 pixels wide, the third one goes at 2 ×
                // 125 = 250.
                ufilter.Location = new Point(_FilterChain.Count * (ufilter.Width + 5), 0);
                pnlFilters.Controls.Add(ufilter);
                _FilterChain.Add(ufilter);
            }
        }

        /// <summary>
        /// Selects the rate by its external rate, or by its real rate when real_rate is true. A
        /// rate not in the list leaves no selection.
        /// </summary>
        public void SetRate(int rate, bool real_rate)
        {
            // Stays -1 when nothing matches. For example, SetRate(r, false) compares r with each
            // ExternalRate, and an unknown r clears the selection, so export then asks for a rate.
            int selection = -1;
            for (int i = 0; i < ucboRate.Items.Count; i++)
            {
                TallaLin.Scale.AdcRateMap map = (TallaLin.Scale.AdcRateMap)ucboRate.Items[i];
                if (rate == (real_rate ? map.RealRate : map.ExternalRate))
                {
                    selection = i;
                    break;
                }
            }
            ucboRate.SelectedIndex = selection;
        }

        /// <summary>
        /// Shows Settings in the fields. Weights use the scale decimals (the offset one more);
        /// times use 2 decimals in the photocell modes, whose counters are hundredths of a second,
        /// and 3 otherwise. The reference weight fields are enabled only when the indicator can
        /// compute it.
        /// </summary>
        public void UpdateCheckSettings()
        {
            // Without a scale, every weight is shown with 0 decimals.
            int dec = (_ScaleObj != null) ? _ScaleObj.Decimals : 0;
            // The time decimals follow the mode stored in Settings, not the mode currently chosen
            // in the combo.
            int tdec = TimeDecimals(_Settings.CheckMode);

            // This cast is the inverse of the one in export, relying on the index-to-enum rule set
            // up in the constructor.
            ucboMode.SelectedIndex = (int)_Settings.CheckMode;
            utxtThreshold.TextValue = _Settings.GetThresholdLevelStr(dec);
            utxtSettingTime.TextValue = _Settings.GetSettingTimeStr(tdec);
            utxtMeasuringTime.TextValue = _Settings.GetMeasuringTimeStr(tdec);
            utxtTolerance.TextValue = _Settings.GetToleranceBandStr(dec);
            utxtOffset.TextValue = _Settings.GetDynamicZeroStr(dec);
            utxtFactor.TextValue = _Settings.GetFactorStr(6);
            // Formatted here rather than by CheckSettings. With dec 2 the pattern is "0.00", so
            // 1.5 shows as "1.50"; with dec 0 it is "0", giving a whole number. The English
            // culture writes a dot, which ReadValue reads back.
            utxtPackageWeight.TextValue = _Settings.PackageWeight.ToString(dec > 0 ? "0." + new string('0', dec) : "0", new CultureInfo("en"));
            utxtAutozeroRange.TextValue = _Settings.GetAutoZeroRangeStr(dec);
            // Autozero time is a whole number, matching the integer parse in export.
            utxtAutozeroTime.TextValue = _Settings.AutoZeroTime.ToString();
            ucboStartRefMode.SelectedIndex = (int)_Settings.StartWeightRefMode;
            // The reference times always use 3 decimals, whatever the check mode.
            utxtStartRefSettingTime.TextValue = _Settings.GetStartWeightRefSettingTimeStr(3);
            utxtStartRefMeasuringTime.TextValue = _Settings.GetStartWeightRefMeasuringTimeStr(3);

            // Disabled fields still show their values. Export reads them only when the flag is
            // set, so otherwise the cloned values pass through unchanged.
            ucboStartRefMode.Enabled = _Settings.RefWeightComputationAllowed;
            utxtStartRefSettingTime.Enabled = _Settings.RefWeightComputationAllowed;
            utxtStartRefMeasuringTime.Enabled = _Settings.RefWeightComputationAllowed;
        }

        /// <summary>
        /// Both photocell modes give 2 decimals; every other mode, None included, gives 3.
        /// </summary>
        private static int TimeDecimals(TallaLin.Scale.CheckSettings.eCheckMode mode)
        {
            if (mode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh || mode == TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsLow)
            {
                return 2;
            }
            return 3;
        }

        /// <summary>
        /// Numbers are read with the English culture, so a dot is the decimal separator. On a
        /// failure the field gets a message and the focus.
        /// </summary>
        private bool ReadValue(UTextBox field, out double value)
        {
            // NumberStyles.Number accepts a sign, surrounding spaces and thousands separators, so
            // "1,250.5" reads as 1250.5.
            if (double.TryParse(field.TextValue, NumberStyles.Number, new CultureInfo("en"), out value))
            {
                return true;
            }
            return ShowError(_Dictionary.Text("WRONG_VALUE", "Wrong value"), field);
        }

        /// <summary>
        /// Always returns false, so ReadValue can return its result directly as the failure. A null
        /// field shows the message without moving the focus.
        /// </summary>
        private bool ShowError(string message, Control field)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            if (field != null)
            {
                if (field is UTextBox)
                {
                    ((UTextBox)field).Focus();
                }
                else
                {
                    field.Focus();
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the exported settings from a copy of Settings and the fields, checking each
        /// field in screen order and stopping at the first error. Any mode other than None needs
        /// at least one enabled filter, as when the editor is opened.
        /// </summary>
        private void OnExportCheckConfiguration()
        {
            // Checking the handler first means a missing handler costs nothing and shows no error.
            if (ExportCheckConfiguration == null)
            {
                return;
            }
            // The rate is checked before any field, since the real rate is needed for the filters
            // and counters.
            if (ucboRate.SelectedIndex < 0)
            {
                ShowError(_Dictionary.Text("MISSING_RATE", "Select rate"), ucboRate);
                return;
            }
            TallaLin.Scale.AdcRateMap rate = (TallaLin.Scale.AdcRateMap)ucboRate.Items[ucboRate.SelectedIndex];

            // Fields are written into this clone, and any failure returns before the event, so no
            // half-read settings reach the owner.
            TallaLin.Scale.CheckSettings cs = _Settings.Clone();
            // With no mode selected, the clone keeps the mode from Settings.
            if (ucboMode.SelectedIndex >= 0)
            {
                cs.CheckMode = (TallaLin.Scale.CheckSettings.eCheckMode)ucboMode.SelectedIndex;
            }
            // Each parse writes straight into a public field of the clone and returns at the first
            // failure, so the user fixes one field at a time in screen order.
            if (!ReadValue(utxtThreshold, out cs.ThresholdLevel)) return;
            if (!ReadValue(utxtSettingTime, out cs.SettingTime)) return;
            if (!ReadValue(utxtMeasuringTime, out cs.MeasuringTime)) return;
            if (!ReadValue(utxtTolerance, out cs.ToleranceBand)) return;
            if (!ReadValue(utxtOffset, out cs.DynamicZero)) return;
            if (!ReadValue(utxtFactor, out cs.Factor)) return;
            if (!ReadValue(utxtPackageWeight, out cs.PackageWeight)) return;
            if (!ReadValue(utxtAutozeroRange, out cs.AutoZeroRange)) return;
            // Parsed as an integer, so a value such as "2.5" is rejected with the same message.
            if (!int.TryParse(utxtAutozeroTime.TextValue, NumberStyles.Integer, new CultureInfo("en"), out cs.AutoZeroTime))
            {
                ShowError(_Dictionary.Text("WRONG_VALUE", "Wrong value"), utxtAutozeroTime);
                return;
            }
            // Tested on the clone, so the flag from Settings decides; the enabled state of the
            // controls is not consulted.
            if (cs.RefWeightComputationAllowed)
            {
                if (ucboStartRefMode.SelectedIndex >= 0)
                {
                    cs.StartWeightRefMode = (TallaLin.Scale.CheckSettings.eStartWeightRefMode)ucboStartRefMode.SelectedIndex;
                }
                if (!ReadValue(utxtStartRefSettingTime, out cs.StartWeightRefSettingTime)) return;
                if (!ReadValue(utxtStartRefMeasuringTime, out cs.StartWeightRefMeasuringTime)) return;
            }

            List<TFilter> filters = new List<TFilter>();
            // Disabled editors are skipped without validation, so an unchecked filter with a bad
            // value does not block export.
            for (int i = 0; i < _FilterChain.Count; i++)
            {
                if (_FilterChain[i].FilterEnabled)
                {
                    if (!_FilterChain[i].CheckData())
                    {
                        ShowError(_Dictionary.Text("WRONG_VALUE", "Wrong value"), _FilterChain[i]);
                        return;
                    }
                    TFilter filter = _FilterChain[i].GetFilter();
                    // Filters get the real rate, while the event passes the external rate code.
                    filter.SampleRate = rate.RealRate;
                    filters.Add(filter);
                }
            }
            // Only mode None may be exported with an empty filter list.
            if (cs.CheckMode != TallaLin.Scale.CheckSettings.eCheckMode.None && filters.Count == 0)
            {
                ShowError(_Dictionary.Text("NO_FILTERS", "No set filters"), null);
                return;
            }
            // Must follow every time field read above, otherwise the counters would be computed
            // from the old times.
            cs.SetCounterFromTime(rate.RealRate);

            // Same alfa-trim setting the analysis tool sends: moving-average window 1, no average
            // and no pit.
            FilterAlfaTrim alfatrim = new FilterAlfaTrim();
            alfatrim.MovingAverageWindow = 1;
            alfatrim.MovingAverageAverage = 0;
            alfatrim.MovinAveragePit = 0;

            // Raised only after every check has passed; the clone, the new filter list and the
            // alfa-trim object are all new objects.
            ExportCheckConfiguration(this, rate.ExternalRate, alfatrim, filters, cs);
        }

        #endregion


        #region Events managers

        private void btnExport_Click(object sender, EventArgs e)
        {
            OnExportCheckConfiguration();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (CancelConfiguration != null)
            {
                CancelConfiguration(this);
            }
        }

        #endregion


        #region Layout

        /// <summary>
        /// One row: caption at x, field 200 pixels right of it, optional unit after the field.
        /// </summary>
        private void AddRow(Label caption, Control field, Label unit, int x, int y)
        {
            // Captions sit 5 pixels lower than fields so their text lines up with the field text.
            caption.AutoSize = true;
            caption.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            caption.Location = new Point(x, y + 5);
            field.Location = new Point(x + 200, y);
            // Combo boxes get height 30 and text boxes 26. The unit placed at x + 356 lands 6
            // pixels after the 150-pixel field.
            field.Size = new Size(150, field is UComboBox ? 30 : 26);
            this.Controls.Add(caption);
            this.Controls.Add(field);
            if (unit != null)
            {
                unit.AutoSize = true;
                unit.Font = caption.Font;
                unit.Location = new Point(x + 356, y + 5);
                this.Controls.Add(unit);
            }
        }

        /// <summary>
        /// Creates, styles and adds one button and attaches the click handler; its text is replaced
        /// later by LoadTexts.
        /// </summary>
        private Button NewButton(string text, int x, EventHandler click)
        {
            Button btn = new Button();
            btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btn.BackColor = Color.FromArgb(92, 151, 193);
            btn.Cursor = Cursors.Hand;
            btn.FlatAppearance.BorderSize = 0;
            btn.FlatStyle = FlatStyle.Flat;
            btn.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btn.ForeColor = Color.White;
            // The fixed y of 517 and the bottom-right anchor keep both buttons in the lower right
            // corner when the control is resized.
            btn.Location = new Point(x, 517);
            btn.Size = new Size(123, 26);
            btn.Text = text;
            btn.UseVisualStyleBackColor = false;
            btn.Click += click;
            this.Controls.Add(btn);
            return btn;
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblRate = new Label(); this.ucboRate = new UComboBox(); this.lblRateUnit = new Label();
            this.lblMode = new Label(); this.ucboMode = new UComboBox();
            this.lblThreshold = new Label(); this.utxtThreshold = new UTextBox(); this.lblThresholdUnit = new Label();
            this.lblSettingTime = new Label(); this.utxtSettingTime = new UTextBox();
            this.lblMeasuringTime = new Label(); this.utxtMeasuringTime = new UTextBox();
            this.lblTolerance = new Label(); this.utxtTolerance = new UTextBox(); this.lblToleranceUnit = new Label();
            this.lblOffset = new Label(); this.utxtOffset = new UTextBox(); this.lblOffsetUnit = new Label();
            this.lblFactor = new Label(); this.utxtFactor = new UTextBox();
            this.lblPackageWeight = new Label(); this.utxtPackageWeight = new UTextBox(); this.lblPackageWeightUnit = new Label();
            this.lblAutozeroRange = new Label(); this.utxtAutozeroRange = new UTextBox(); this.lblAutozeroRangeUnit = new Label();
            this.lblAutozeroTime = new Label(); this.utxtAutozeroTime = new UTextBox();
            this.lblStartRefMode = new Label(); this.ucboStartRefMode = new UComboBox();
            this.lblStartRefSettingTime = new Label(); this.utxtStartRefSettingTime = new UTextBox();
            this.lblStartRefMeasuringTime = new Label(); this.utxtStartRefMeasuringTime = new UTextBox();
            this.lblFilters = new Label();
            this.pnlFilters = new Panel();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new Point(12, 7);
            this.Controls.Add(this.lblTitle);
            // 
            // left column: rate and check parameters
            // 
            this.lblRateUnit.Text = "Hz";
            this.AddRow(this.lblRate, this.ucboRate, this.lblRateUnit, 16, 45);
            this.AddRow(this.lblMode, this.ucboMode, null, 16, 95);
            this.AddRow(this.lblThreshold, this.utxtThreshold, this.lblThresholdUnit, 16, 135);
            this.AddRow(this.lblSettingTime, this.utxtSettingTime, new Label() { Text = "s" }, 16, 171);
            this.AddRow(this.lblMeasuringTime, this.utxtMeasuringTime, new Label() { Text = "s" }, 16, 207);
            this.AddRow(this.lblTolerance, this.utxtTolerance, this.lblToleranceUnit, 16, 243);
            this.AddRow(this.lblOffset, this.utxtOffset, this.lblOffsetUnit, 16, 279);
            this.AddRow(this.lblFactor, this.utxtFactor, null, 16, 315);
            this.AddRow(this.lblPackageWeight, this.utxtPackageWeight, this.lblPackageWeightUnit, 16, 351);
            // 
            // right column: autozero, reference weight, filters
            // 
            this.AddRow(this.lblAutozeroRange, this.utxtAutozeroRange, this.lblAutozeroRangeUnit, 440, 95);
            this.AddRow(this.lblAutozeroTime, this.utxtAutozeroTime, new Label() { Text = "s" }, 440, 135);
            this.AddRow(this.lblStartRefMode, this.ucboStartRefMode, null, 440, 171);
            this.AddRow(this.lblStartRefSettingTime, this.utxtStartRefSettingTime, new Label() { Text = "s" }, 440, 211);
            this.AddRow(this.lblStartRefMeasuringTime, this.utxtStartRefMeasuringTime, new Label() { Text = "s" }, 440, 247);
            this.lblFilters.AutoSize = true;
            this.lblFilters.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFilters.Location = new Point(440, 295);
            this.Controls.Add(this.lblFilters);
            this.pnlFilters.AutoScroll = true;
            this.pnlFilters.Location = new Point(440, 320);
            this.pnlFilters.Size = new Size(400, 110);
            this.Controls.Add(this.pnlFilters);
            // 
            // buttons
            // 
            this.btnExport = this.NewButton("Export", 567, new EventHandler(this.btnExport_Click));
            this.btnCancel = this.NewButton("Cancel", 714, new EventHandler(this.btnCancel_Click));
            // 
            // UCheck
            // 
            this.Name = "UCheck";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        Label lblTitle;
        Label lblRate;
        /// <summary>
        /// Items are AdcRateMap objects added by ScaleObj; SetRate and export cast them back.
        /// </summary>
        UComboBox ucboRate;
        Label lblRateUnit;
        Label lblMode;
        UComboBox ucboMode;
        Label lblThreshold;
        UTextBox utxtThreshold;
        Label lblThresholdUnit;
        Label lblSettingTime;
        UTextBox utxtSettingTime;
        Label lblMeasuringTime;
        UTextBox utxtMeasuringTime;
        Label lblTolerance;
        UTextBox utxtTolerance;
        Label lblToleranceUnit;
        Label lblOffset;
        UTextBox utxtOffset;
        Label lblOffsetUnit;
        Label lblFactor;
        UTextBox utxtFactor;
        Label lblPackageWeight;
        UTextBox utxtPackageWeight;
        Label lblPackageWeightUnit;
        Label lblAutozeroRange;
        UTextBox utxtAutozeroRange;
        Label lblAutozeroRangeUnit;
        Label lblAutozeroTime;
        UTextBox utxtAutozeroTime;
        Label lblStartRefMode;
        UComboBox ucboStartRefMode;
        Label lblStartRefSettingTime;
        UTextBox utxtStartRefSettingTime;
        Label lblStartRefMeasuringTime;
        UTextBox utxtStartRefMeasuringTime;
        Label lblFilters;
        /// <summary>
        /// Filter editors are placed side by side here; AutoScroll adds a scroll bar once they are
        /// wider than 400 pixels.
        /// </summary>
        Panel pnlFilters;
        /// <summary>
        /// Both buttons are created by NewButton.
        /// </summary>
        Button btnExport;
        Button btnCancel;
    }
}
