/*
 * Edits one scale's zeroing, zero tracking, stability and peak-lock parameters in a panel, working
 * directly on the Scale object the host puts in ScaleObj. On Load, the autozero and zero-tracking
 * lists are filled from the Scale tables, captions are replaced through _Dictionary, and
 * ShowValues copies the scale into the fields. Ok runs CheckValues, which validates field by field
 * and writes accepted values into that same object before SetValues is raised; Cancel raises
 * CancelSetting instead. Negative stored values and a null peak filter decide which fields are
 * shown and which are skipped. ScaleObj must be set before the control loads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaLin.Dictionary;

namespace XSpeedTool
{
    /// <summary>
    /// Panel for editing the advanced zero, stability and peak-lock parameters of one scale. The
    /// host assigns the scale through ScaleObj, listens for SetValues and CancelSetting, and
    /// receives the same scale object back with the accepted values written into it.
    /// </summary>
    public class UAdvancedScaleSettings : UTool
    {
        #region Delegates

        /// <summary>
        /// Raised after every field has passed CheckValues. The scale passed here is the one held
        /// by the panel, already updated with the accepted values.
        /// </summary>
        public delegate void SetValuesDelegate (object sender, TallaLin.Scale scale);
        /// <summary>
        /// Raised when the operator leaves without applying. No value on the scale is touched on
        /// this path.
        /// </summary>
        public delegate void CancelSettingDelegate (object sender);

        #endregion


        #region Events

        /// <summary>
        /// Handlers receive the panel as sender and _Scale as the scale. Because _Scale is the same
        /// reference the host assigned, the host already sees the new values on its own object by
        /// the time the handler runs.
        /// </summary>
        public event SetValuesDelegate SetValues;
        /// <summary>
        /// Raised through OnCancel from btnCancel. Handlers get only the panel as sender, so a
        /// handler that needs the scale must read ScaleObj or keep its own reference.
        /// </summary>
        public event CancelSettingDelegate CancelSetting;
        #endregion


        #region Properties

        /// <summary>
        /// Must be assigned before the control loads. The Load handler and ShowValues read it
        /// directly without a null check.
        /// </summary>
        TallaLin.Scale _Scale;
        /// <summary>
        /// A plain pass-through to _Scale with no refresh. Assigning another scale after Load
        /// leaves the fields showing the old one until ShowValues is called again. The autozero
        /// list also keeps the entries chosen from the platform count of the scale present at Load.
        /// </summary>
        public TallaLin.Scale ScaleObj
        {
            get { return _Scale; }
            set { _Scale = value; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// The dictionary supplies every caption and error message. Each lookup carries an English
        /// fallback, which matches the designer text.
        /// </summary>
        public UAdvancedScaleSettings (TallaLin.Dictionary.Dictionary dict)
        {
            // Creates the controls and wires the Load, Ok and Cancel handlers. _Dictionary is
            // still unset at this point, which is fine because no caption or message lookup
            // happens until the control loads.
            InitializeComponent ();

            // Kept for the panel's lifetime. LoadTexts reads it for every caption, and each
            // message box in CheckValues reads it for its error text.
            _Dictionary = dict;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Copies the scale's current values into the controls. A negative value on the scale marks
        /// a parameter this scale does not use. Its field is then disabled and blanked, and
        /// CheckValues skips it both when validating and when writing back.
        /// </summary>
        public void ShowValues ()
        {
            // Read into a local so the fallback below changes only the displayed selection and not
            // the mode stored on the scale.
            TallaLin.Scale.eAutoZeroMode mode = _Scale.AutoZeromode;
            // A stored mode may have no matching entry, because GlobalMetrics is left out of the
            // list for single-platform scales. In that case SingleScale is shown so that
            // SelectedIndex stays inside the list.
            if ((int)mode >= ucbAutozero.Items.Count)
            {
                // Ok later writes the selected index back as the mode. Opening the panel and
                // confirming without changes therefore replaces an unlisted stored mode with
                // SingleScale.
                mode = TallaLin.Scale.eAutoZeroMode.SingleScale;
            }
            // The enum value is used directly as the list position, the same mapping CheckValues
            // uses in reverse when it casts SelectedIndex back to eAutoZeroMode.
            ucbAutozero.SelectedIndex = (int)mode;
            // The cast to int truncates toward zero. If the stored band held 12.7 it would be
            // shown as 12, and Ok would write back the parsed integer 12.
            utxtAutozeroBand.TextValue = ((int)_Scale.AutoZeroPerc).ToString ();
            // Same truncation as the autozero band. Both bands are later checked against a maximum
            // that depends on whether the scale is legal for trade.
            utxtZeroBand.TextValue = ((int)_Scale.ZeroPerc).ToString ();

            // The search below compares this count with each entry's InternalValue in the same
            // order the Load handler added the entries, so the index found is also the combo
            // index.
            int trackingDivisions = _Scale.ZeroTrackingDivisions;
            // Stays -1 when the stored division count matches none of the ZERO_TRACKING_VALUES
            // entries, which leaves the combo with no selection.
            int selectedTrackingIndex = -1;
            for (int i = 0; i < TallaLin.Scale.ZERO_TRACKING_VALUES.Length; i++)
            {
                // The break keeps the first match. If two entries shared an InternalValue, only
                // the earlier one could be selected from a stored count.
                if (trackingDivisions == TallaLin.Scale.ZERO_TRACKING_VALUES[i].InternalValue)
                {
                    selectedTrackingIndex = i;
                    break;
                }
            }
            // This pairs with the SelectedIndex test in CheckValues: an unmatched stored count
            // shows no selection and survives an Ok untouched.
            ucbZeroTrackingDivs.SelectedIndex = selectedTrackingIndex;

            // Only a strictly negative value marks the speed as unused, so 0 counts as a real
            // value. CheckValues then demands 100 to 5000, so a stored 0 is displayed but must be
            // changed before Ok succeeds.
            if (_Scale.ZeroTrackingSpeed >= 0)
            {
                utxtZeroTrackingSpeed.Enabled = true;
                // Shown as the raw stored integer with no unit conversion, unlike the two peak
                // times further down. The ms caption beside it is label3.
                utxtZeroTrackingSpeed.TextValue = _Scale.ZeroTrackingSpeed.ToString ();
            }
            else
            {
                // Disabling only blocks editing. CheckValues decides whether to skip this field
                // from the stored sign, not from Enabled, and the two agree because both come from
                // the same test.
                utxtZeroTrackingSpeed.Enabled = false;
                utxtZeroTrackingSpeed.TextValue = "";
            }

            // Always enabled and shown, with no unused state. A negative stored value appears as
            // is and is then rejected at Ok by the non-negative and 0 to 99 checks.
            utxtStabilityDivisions.TextValue = _Scale.StabilityDivisions.ToString ();

            // Same sign convention as the zero tracking speed: negative means the scale does not
            // use the detection time, and CheckValues skips the field for the same reason.
            if (_Scale.StabilityDetectionTime >= 0)
            {
                utxtStabilityTime.Enabled = true;
                utxtStabilityTime.TextValue = _Scale.StabilityDetectionTime.ToString ();
            }
            else
            {
                utxtStabilityTime.Enabled = false;
                utxtStabilityTime.TextValue = "";
            }

            // The filter time matters beyond its own field. CheckValues only reads the unlock
            // divisions when the time entered here is above 0.
            if (_Scale.StabilityFilterTime >= 0)
            {
                utxtStabilityFilterTime.Enabled = true;
                utxtStabilityFilterTime.TextValue = _Scale.StabilityFilterTime.ToString ();
            }
            else
            {
                utxtStabilityFilterTime.Enabled = false;
                utxtStabilityFilterTime.TextValue = "";
            }

            // This stays enabled whenever the scale uses unlock divisions, even if the filter time
            // shown is 0. In that case CheckValues ignores whatever is typed here, blanks the
            // field and stores 0.
            if (_Scale.StabilityFilterUnlockDivisions >= 0)
            {
                utxtStabilityFilterDivisions.Enabled = true;
                utxtStabilityFilterDivisions.TextValue = _Scale.StabilityFilterUnlockDivisions.ToString ();
            }
            else
            {
                utxtStabilityFilterDivisions.Enabled = false;
                utxtStabilityFilterDivisions.TextValue = "";
            }

            // A null peak filter means the scale has no peak-lock feature. All five peak fields
            // are then disabled, and CheckValues skips the peak section.
            if (_Scale.PeakFilterValue != null)
            {
                // All five fields are enabled together because the peak section of CheckValues
                // validates and writes the five as a group.
                utxtPeakLockDivs.Enabled = true;
                utxtPeakLockTime.Enabled = true;
                utxtPeakLockedBand.Enabled = true;
                utxtPeakDivs.Enabled = true;
                utxtPeakTime.Enabled = true;

                // Zero lock divisions is shown as all zeros, whatever the other stored peak values
                // are.
                if (_Scale.PeakFilterValue.LockDivisions > 0)
                {
                    // LockDivisions is shown unconverted; only the two times are multiplied by 10.
                    utxtPeakLockDivs.TextValue = _Scale.PeakFilterValue.LockDivisions.ToString ();
                    // The lock time is stored in tens of milliseconds and shown in milliseconds.
                    // For example, a stored value of 123 is shown as 1230.
                    utxtPeakLockTime.TextValue = (_Scale.PeakFilterValue.LockTime * 10).ToString ();
                    // The locked divisions value is parsed in CheckValues into peakLockDecrement
                    // and limited by LOCK_PEAK_LOCKED_DECREMENT_MAX.
                    utxtPeakLockedBand.TextValue = _Scale.PeakFilterValue.LockedDivisions.ToString ();
                    utxtPeakDivs.TextValue = _Scale.PeakFilterValue.PeakDivisions.ToString ();
                    // Uses the same tens-of-milliseconds to milliseconds conversion as the lock
                    // time.
                    utxtPeakTime.TextValue = (_Scale.PeakFilterValue.PeakTime * 10).ToString ();
                }
                else
                {
                    // The fields stay enabled with 0 in each one. Confirming without changes
                    // writes 0 to all five, including both times, because (0 + 5) / 10 is 0.
                    utxtPeakLockDivs.TextValue = "0";
                    utxtPeakLockTime.TextValue = "0";
                    utxtPeakLockedBand.TextValue = "0";
                    utxtPeakDivs.TextValue = "0";
                    utxtPeakTime.TextValue = "0";
                }
            }
            else
            {
                // Disabling is for the user only. The peak section in CheckValues is skipped by
                // its own null test on PeakFilterValue, not by these flags.
                utxtPeakLockDivs.Enabled = false;
                utxtPeakLockTime.Enabled = false;
                utxtPeakLockedBand.Enabled = false;
                utxtPeakDivs.Enabled = false;
                utxtPeakTime.Enabled = false;

                // Clearing the fields keeps text shown for a previous scale from staying visible
                // when ShowValues runs again for a scale without a peak filter.
                utxtPeakLockDivs.TextValue = "";
                utxtPeakLockTime.TextValue = "";
                utxtPeakLockedBand.TextValue = "";
                utxtPeakDivs.TextValue = "";
                utxtPeakTime.TextValue = "";
            }
        }

        /// <summary>
        /// The lists are filled here rather than in the constructor because the GlobalMetrics
        /// choice depends on the scale's platform count, and ScaleObj is only assigned after
        /// construction.
        /// </summary>
        private void UAdvancedScaleSettings_Load (object sender, EventArgs e)
        {
            // MaxValue serves as the upper bound of the loop, so every eAutoZeroMode value below
            // it is visited. AUTOZERO_MODE[i] supplies the item for that value by the same index.
            for (int i = 0; i < (int)TallaLin.Scale.eAutoZeroMode.MaxValue; i++)
            {
                // GlobalMetrics is offered only when the scale has more than one platform.
                if (i != (int)TallaLin.Scale.eAutoZeroMode.Cycle || _Scale.PlatformsNum > 1)
                {
                    // The value skipped when PlatformsNum is 1 or less is the one cast from
                    // eAutoZeroMode.Cycle. Every other value is added in ascending enum order.
                    ucbAutozero.Items.Add (TallaLin.Scale.AUTOZERO_MODE[i]);
                }
            }
            ucbAutozero.UpdateList ();

            for (int i = 0; i < TallaLin.Scale.ZERO_TRACKING_VALUES.Length; i++)
            {
                // Each item is the ZeroTracking entry itself. CheckValues casts Items back to
                // ZeroTracking to read InternalValue, so only that type may be put in this list.
                ucbZeroTrackingDivs.Items.Add (TallaLin.Scale.ZERO_TRACKING_VALUES[i]);
            }
            ucbZeroTrackingDivs.UpdateList ();

            // Runs after both lists are filled. ShowValues sets SelectedIndex, which needs the
            // items to be present already.
            LoadTexts ();
            ShowValues ();
        }

        /// <summary>
        /// Replaces the designer captions with dictionary texts. The peak-lock captions use the
        /// PEAK_* keys but read as stability lock settings.
        /// </summary>
        void LoadTexts ()
        {
            // Each call passes a key and the text to use if the dictionary has no entry. The
            // result replaces the designer text outright.
            lblTitle.Text = _Dictionary.Text ("SCALE_ADVANCED_SETTINGS", "Scale advanced settings");

            lblAutozero.Text = _Dictionary.Text ("AUTOZERO", "Autozero");
            // The keys for the two bands say range while the designer captions say band. After
            // Load the caption shows the dictionary text or this fallback, never the designer
            // text.
            lblAutozeroBand.Text = _Dictionary.Text ("AUTOZERO_RANGE", "Autozero range");
            lblZeroBand.Text = _Dictionary.Text ("ZERO_RANGE", "Zero range");
            lblZeroTrackingDivs.Text = _Dictionary.Text ("ZERO_TRACKING_DIVS", "Zero tracking divisions");
            lblZeroTrackingSpeed.Text = _Dictionary.Text ("ZERO_TRACKING_SPEED", "Zero tracking speed");
            lblStabilityDivs.Text = _Dictionary.Text ("STABILITY_DIVS", "Stability divisions");
            lblStabilityTime.Text = _Dictionary.Text ("STABILITY_TIME", "Stability detection time");
            lblStabilityFilterTime.Text = _Dictionary.Text ("STABILITY_FILTER_TIME", "Stability filter time");
            lblStabilityFilterDivisions.Text = _Dictionary.Text ("STABILITY_FILTER_DIVISIONS", "Stability filter unlock divisions");

            lblPeakLockDivs.Text = _Dictionary.Text ("PEAK_LOCK_DIVS", "Stability lock divisions");
            lblPeakLockTime.Text = _Dictionary.Text ("PEAK_LOCK_TIME", "Stability lock time");
            lblPeakLockedBand.Text = _Dictionary.Text ("PEAK_LOCKED_DIVS", "Stability locked divisions");
            lblPeakDivs.Text = _Dictionary.Text ("PEAK_DIVS", "Peak divisions");
            lblPeakTime.Text = _Dictionary.Text ("PEAK_TIME", "peak time");

            // The buttons are translated here as well, so their designer texts are seen only if
            // the control never loads.
            btnOk.Text = _Dictionary.Text ("OK", "Ok");
            btnCancel.Text = _Dictionary.Text ("CANCEL", "Cancel");
        }

        /// <summary>
        /// Validates the fields in screen order and stops at the first failure: it shows one error,
        /// moves focus to that field, and returns false. Every later check is guarded by ok, so
        /// only one message appears per click.
        /// </summary>
        bool CheckValues ()
        {
            // Upper limits for the peak-lock section. The division limits are counts; the time
            // limits are in milliseconds, the unit entered on screen.
            const int LOCK_PEAK_DIVISIONS_MAX = 1000;

            // Limit for the locked divisions field. It has the same value as
            // LOCK_PEAK_DIVISIONS_MAX but is a separate constant, so the two limits can be changed
            // independently.
            const int LOCK_PEAK_LOCKED_DECREMENT_MAX = 1000;

            // Compared with the millisecond value before the division by 10, so the largest
            // LockTime that can be stored is (30000 + 5) / 10 = 3000.
            const int LOCK_PEAK_LOCK_TIME_MAX = 30000;

            // Applies only to the peak time field. Both division fields share
            // LOCK_PEAK_DIVISIONS_MAX instead.
            const int LOCK_PEAK_TIME_MAX = 30000;

            // Once this is false, each later block is skipped by its ok guard. The method still
            // runs to its single return at the end and returns false.
            bool ok = true;

            int autozeroPerc;
            // int.TryParse with default settings accepts surrounding white space and a leading
            // sign. It fails on empty text, any other characters, or values outside the int range.
            // For example, " 7 " parses as 7, while "7%" and "" fail.
            if (!int.TryParse (utxtAutozeroBand.TextValue, out autozeroPerc) || autozeroPerc < 0)
            {
                MessageBox.Show (_Dictionary.Text ("WRONG_AUTOZERO_BAND_VALUE", "Wrong autozero band value"),
                                 Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                utxtAutozeroBand.Focus ();
                ok = false;
            }
            if (ok)
            {
                // Legal-for-trade scales allow an autozero band of at most 10%; other scales allow
                // up to 50%.
                int maxAutozeroBand = _Scale.IsLegal () ? 10 : 50;
                if (autozeroPerc > maxAutozeroBand)
                {
                    // The limit is formatted into the {0} placeholder of the dictionary text. A
                    // translation without the placeholder still shows, only without the number.
                    MessageBox.Show (string.Format (_Dictionary.Text ("AUTOZERO_BAND_VALUE_OUT_RANGE", "Max allowed autozero band is {0}%"), maxAutozeroBand),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtAutozeroBand.Focus ();
                    ok = false;
                }
            }


            // Starts at 0 so the variable is definitely assigned when an earlier failure keeps
            // TryParse from running on this line.
            int zeroPerc = 0;
            if (ok && !int.TryParse (utxtZeroBand.TextValue, out zeroPerc) || zeroPerc < 0)
            {
                MessageBox.Show (_Dictionary.Text ("WRONG_ZERO_BAND_VALUE", "Wrong zero band value"),
                                 Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                utxtZeroBand.Focus ();
                ok = false;
            }
            if (ok)
            {
                // The zero band is much tighter on legal-for-trade scales, at 2%, against 50% on
                // other scales.
                int maxZeroBand = _Scale.IsLegal () ? 2 : 50;
                if (zeroPerc > maxZeroBand)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("ZERO_VALUE_BAND_OUT_RANGE", "Max allowed zero band is {0}%"), maxZeroBand),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtZeroBand.Focus ();
                    ok = false;
                }
            }

            // Starts at 0 so it is assigned when the scale does not use the speed. In that case
            // the value is neither range-checked nor written back.
            int zeroTrackingSpeed = 0;
            // Checked only when the scale uses zero tracking speed, that is, when its stored value
            // is not negative. Otherwise the field is disabled and blank.
            if (ok && _Scale.ZeroTrackingSpeed >= 0 && !int.TryParse (utxtZeroTrackingSpeed.TextValue, out zeroTrackingSpeed))
            {
                MessageBox.Show (_Dictionary.Text ("WRONG_ZERO_TRACKING_SPEED_VALUE", "Wrong zero_trackin speed value"),
                                 Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                utxtZeroTrackingSpeed.Focus ();
                ok = false;
            }
            // The guard tests the stored sign again, not the field's Enabled state, matching the
            // parse guard just above.
            if (ok && _Scale.ZeroTrackingSpeed >= 0)
            {
                // The range is 100 to 5000 ms, inclusive at both ends.
                int zeroTrackingSpeedMin = 100;
                int zeroTrackingSpeedMax = 5000;
                if (zeroTrackingSpeed < zeroTrackingSpeedMin || zeroTrackingSpeed > zeroTrackingSpeedMax)
                {
                    // Both limits are passed as format arguments, so the message shows the same
                    // numbers the comparison uses. Example: 99 and 5001 fail, while 100 and 5000
                    // pass.
                    MessageBox.Show (string.Format (_Dictionary.Text ("ZERO_TRACKING_SPEED_OUT_RANGE", "Zero tracking speed must be in the range {0}-{1}ms"),
                                                    zeroTrackingSpeedMin, zeroTrackingSpeedMax),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtZeroTrackingSpeed.Focus ();
                    ok = false;
                }
            }

            // Starts at 0 for the same reason as zeroPerc: the variable is read by the condition
            // even when TryParse has not run.
            int stabilityDiv = 0;
            if (ok && !int.TryParse (utxtStabilityDivisions.TextValue, out stabilityDiv) || stabilityDiv < 0)
            {
                MessageBox.Show (_Dictionary.Text ("WRONG_STABILITY_DIVISIONS_VALUE", "Wrong stability divisions value"),
                                 Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                utxtStabilityDivisions.Focus ();
                ok = false;
            }
            if (ok)
            {
                // Stability divisions accept 0 to 99 inclusive.
                int stabilityMaxDiv = 99;
                if (stabilityDiv > stabilityMaxDiv)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("STABILITY_DIVISIONS_OUT_RANGE", "Max allowed stability divisions value is {0}"), stabilityMaxDiv),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtStabilityDivisions.Focus ();
                    ok = false;
                }
            }

            int stabilityTime = 0;
            // Only parsed when the scale uses detection time. Otherwise stabilityTime stays 0 and
            // is neither checked nor written.
            if (ok && _Scale.StabilityDetectionTime >= 0 && !int.TryParse (utxtStabilityTime.TextValue, out stabilityTime))
            {
                MessageBox.Show (_Dictionary.Text ("WRONG_STABILITY_TIME_VALUE", "Wrong stability detection time value"),
                                 Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                utxtStabilityTime.Focus ();
                ok = false;
            }
            if (ok && _Scale.StabilityDetectionTime >= 0)
            {
                // Stability detection time accepts 10 to 10000 ms inclusive, when the scale uses
                // it.
                int stabilityTimeMin = 10;
                int stabilityTimeMax = 10000;
                // Example: 9 fails and 10 passes at the low end; 10000 passes and 10001 fails at
                // the high end.
                if (stabilityTime < stabilityTimeMin || stabilityTime > stabilityTimeMax)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("STABILITY_TIME_OUT_RANGE", "Stability detection time must be in the range {0}-{1}ms"),
                                                    stabilityTimeMin, stabilityTimeMax),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtStabilityTime.Focus ();
                    ok = false;
                }
            }

            int stabilityFilterTime = 0;
            // The parsed time also decides whether the unlock divisions are checked below, so this
            // block must stay ahead of them.
            if (ok && _Scale.StabilityFilterTime >= 0 && !int.TryParse (utxtStabilityFilterTime.TextValue, out stabilityFilterTime))
            {
                MessageBox.Show (_Dictionary.Text ("WRONG_STABILITY_FILTER_TIME_VALUE", "Wrong stability filter time value"),
                                 Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                utxtStabilityFilterTime.Focus ();
                ok = false;
            }
            if (ok && _Scale.StabilityFilterTime >= 0)
            {
                // A filter time of 0 is allowed. Zero also turns off the unlock-divisions check
                // below.
                int stabilityFilterTimeMin = 0;
                int stabilityFilterTimeMax = 2000;
                // Example: 0 and 2000 pass, while 2001 fails. A negative entry also fails here
                // because the minimum is 0.
                if (stabilityFilterTime < stabilityFilterTimeMin || stabilityFilterTime > stabilityFilterTimeMax)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("STABILITY_FILTER_TIME_OUT_RANGE", "Stability filter time must be in the range {0}-{1}ms"),
                                                    stabilityFilterTimeMin, stabilityFilterTimeMax),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtStabilityFilterTime.Focus ();
                    ok = false;
                }
            }

            // Stays 0 whenever the unlock check is skipped. That 0 is what gets stored as the
            // unlock divisions in that case.
            int stabilityFilterDivisions = 0;
            // Unlock divisions matter only while the stability filter is active, meaning a filter
            // time above 0. The field is parsed only in that case.
            if (ok && stabilityFilterTime > 0 && _Scale.StabilityFilterUnlockDivisions >= 0 && !int.TryParse (utxtStabilityFilterDivisions.TextValue, out stabilityFilterDivisions))
            {
                MessageBox.Show (_Dictionary.Text ("WRONG_STABILITY_FILTER_DIVISIONS_VALUE", "Wrong stability filter unlock divisions value"),
                                 Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                utxtStabilityFilterDivisions.Focus ();
                ok = false;
            }
            if (ok && stabilityFilterTime > 0 && _Scale.StabilityFilterUnlockDivisions >= 0)
            {
                // When the filter is active, unlock divisions must be 1 to 100. Zero is not
                // accepted here.
                int stabilityFilterDivsMin = 1;
                int stabilityFilterDivsMax = 100;
                // Example: with a filter time of 200, an unlock value of 0 fails, 1 and 100 pass,
                // and 101 fails.
                if (stabilityFilterDivisions < stabilityFilterDivsMin || stabilityFilterDivisions > stabilityFilterDivsMax)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("STABILITY_FILTER_DIVISIONS_OUT_RANGE", "Stability filter unlock divisions must be in the range {0}-{1}"),
                                                    stabilityFilterDivsMin, stabilityFilterDivsMax),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtStabilityFilterDivisions.Focus ();
                    ok = false;
                }
            }
            else if (ok && _Scale.StabilityFilterUnlockDivisions >= 0 && stabilityFilterTime == 0)
            {
                // Blanking shows that the typed value was discarded. The 0 stored below is what
                // ShowValues will display next time.
                utxtStabilityFilterDivisions.TextValue = "";
            }

            // The non-peak values are written to the scale as soon as they all pass. That happens
            // before the peak fields are checked, so a peak-field error returns false with these
            // values already applied to the scale object.
            if (ok)
            {
                // Stores the combo index as the mode, so each list position is taken to equal the
                // numeric value of its enum member.
                _Scale.AutoZeromode = (TallaLin.Scale.eAutoZeroMode)ucbAutozero.SelectedIndex;
                // autozeroPerc needs no initial value because its TryParse is the first test in
                // the method and always runs.
                _Scale.AutoZeroPerc = autozeroPerc;
                _Scale.ZeroPerc = zeroPerc;
                // With no selection, the stored division count is kept as it is.
                if (ucbZeroTrackingDivs.SelectedIndex >= 0)
                {
                    // The cast relies on the Load handler having filled this list with
                    // ZERO_TRACKING_VALUES entries. Another item type would make the cast throw
                    // here.
                    _Scale.ZeroTrackingDivisions = ((TallaLin.Scale.ZeroTracking)ucbZeroTrackingDivs.Items[ucbZeroTrackingDivs.SelectedIndex]).InternalValue;
                }
                // Parameters the scale does not use, marked by a negative value, keep that marker
                // instead of being overwritten.
                if (_Scale.ZeroTrackingSpeed >= 0)
                {
                    // A scale that does not use the speed keeps its negative marker. That marker
                    // is what makes ShowValues disable the field on the next display.
                    _Scale.ZeroTrackingSpeed = zeroTrackingSpeed;
                }
                // Written without a sign test, unlike its neighbours, because stability divisions
                // have no unused state.
                _Scale.StabilityDivisions = stabilityDiv;

                if (_Scale.StabilityDetectionTime >= 0)
                {
                    // Negative detection times are preserved the same way as the zero tracking
                    // speed.
                    _Scale.StabilityDetectionTime = stabilityTime;
                }

                if (_Scale.StabilityFilterTime >= 0)
                {
                    _Scale.StabilityFilterTime = stabilityFilterTime;
                }

                if (_Scale.StabilityFilterUnlockDivisions >= 0)
                {
                    // When the filter time was 0, or the filter time is unused, this stores 0 and
                    // replaces any previous unlock value.
                    _Scale.StabilityFilterUnlockDivisions = stabilityFilterDivisions;
                }

            }

            // Runs only for scales with a peak filter. Each of the five fields must be a
            // non-negative integer within its maximum.
            if (ok && _Scale.PeakFilterValue != null)
            {
                int peakLockDivisions;
                // peakLockDivisions needs no initial value because this parse is the first,
                // unguarded step of the block and always runs.
                if (!int.TryParse (utxtPeakLockDivs.TextValue, out peakLockDivisions) || peakLockDivisions < 0)
                {
                    MessageBox.Show (_Dictionary.Text ("WRONG_PEAK_LOCK_DIVS_VALUE", "Wrong stability lock divisions value"),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakLockDivs.Focus ();
                    ok = false;
                }
                // Kept apart from the parse test so that unreadable or negative input and input
                // that is merely too large get different messages.
                if (ok && peakLockDivisions > LOCK_PEAK_DIVISIONS_MAX)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("PEAK_LOCK_DIVS_OUT_RANGE", "Max allowed stability lock divisions is {0}"), LOCK_PEAK_DIVISIONS_MAX),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakLockDivs.Focus ();
                    ok = false;
                }

                // Starts at 0 for the same definite-assignment reason as zeroPerc.
                int peakLockTime = 0;
                if (ok && !int.TryParse (utxtPeakLockTime.TextValue, out peakLockTime) || peakLockTime < 0)
                {
                    MessageBox.Show (_Dictionary.Text ("WRONG_PEAK_LOCK_TIME_VALUE", "Wrong stability lock time value"),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakLockTime.Focus ();
                    ok = false;
                }
                // The maximum applies to the milliseconds as typed, before conversion to the
                // stored unit of tens of milliseconds.
                if (ok && peakLockTime > LOCK_PEAK_LOCK_TIME_MAX)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("PEAK_LOCK_TIME_OUT_RANGE", "Max allowed stability lock time is {0}ms"), LOCK_PEAK_LOCK_TIME_MAX),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakLockTime.Focus ();
                    ok = false;
                }

                int peakLockDecrement = 0;
                if (ok && !int.TryParse (utxtPeakLockedBand.TextValue, out peakLockDecrement) || peakLockDecrement < 0)
                {
                    MessageBox.Show (_Dictionary.Text ("WRONG_PEAK_LOCKED_DIVS_VALUE", "Wrong stability locked divisions value"),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakLockedBand.Focus ();
                    ok = false;
                }
                // The locked value has its own constant, even though it currently equals the
                // divisions maximum.
                if (ok && peakLockDecrement > LOCK_PEAK_LOCKED_DECREMENT_MAX)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("PEAK_LOCKED_DIVS_OUT_RANGE", "Max allowed stability locked divisions is {0}"), LOCK_PEAK_LOCKED_DECREMENT_MAX),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakLockedBand.Focus ();
                    ok = false;
                }

                int peakDivisions = 0;
                if (ok && !int.TryParse (utxtPeakDivs.TextValue, out peakDivisions) || peakDivisions < 0)
                {
                    MessageBox.Show (_Dictionary.Text ("WRONG_PEAK_DIVS_VALUE", "Wrong peak divisions value"),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakDivs.Focus ();
                    ok = false;
                }
                // Peak divisions share the 1000 maximum with the lock divisions.
                if (ok && peakDivisions > LOCK_PEAK_DIVISIONS_MAX)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("PEAK_DIVS_OUT_RANGE", "Max allowed peak divisions is {0}"), LOCK_PEAK_DIVISIONS_MAX),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakDivs.Focus ();
                    ok = false;
                }

                int peakTime = 0;
                if (ok && !int.TryParse (utxtPeakTime.TextValue, out peakTime) || peakTime < 0)
                {
                    MessageBox.Show (_Dictionary.Text ("WRONG_PEAK_TIME_VALUE", "Wrong peak time value"),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakTime.Focus ();
                    ok = false;
                }
                // Example: 30000 passes and is stored as 3000, while 30001 fails here with the
                // maximum shown in the message.
                if (ok && peakTime > LOCK_PEAK_TIME_MAX)
                {
                    MessageBox.Show (string.Format (_Dictionary.Text ("PEAK_TIME_OUT_RANGE", "Max allowed peak time is {0}ms"), LOCK_PEAK_TIME_MAX),
                                     Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    utxtPeakTime.Focus ();
                    ok = false;
                }

                // The five peak values are written together, so a failure in any of them leaves
                // the scale's peak filter exactly as it was.
                if (ok)
                {
                    if (_Scale.PeakFilterValue == null)
                    {
                        _Scale.PeakFilterValue = new TallaLin.Scale.PeakFilter ();
                    }
                    // Stored as entered. A value of 0 makes the next ShowValues display 0 in all
                    // five fields whatever the other four hold.
                    _Scale.PeakFilterValue.LockDivisions = peakLockDivisions;
                    // Converts milliseconds back to tens of milliseconds, rounding to the nearest
                    // value. For example, 1234 becomes 123 and 1235 becomes 124, so a value that
                    // is not a multiple of 10 is shown slightly different next time.
                    _Scale.PeakFilterValue.LockTime = (peakLockTime + 5) / 10;
                    _Scale.PeakFilterValue.LockedDivisions = peakLockDecrement;
                    // Stored as entered, with no unit conversion.
                    _Scale.PeakFilterValue.PeakDivisions = peakDivisions;
                    // Uses the same rounding as the lock time. The 30000 ms maximum is stored as
                    // 3000.
                    _Scale.PeakFilterValue.PeakTime = (peakTime + 5) / 10;
                }

            }
            // True only when every check that applies to this scale passed and every value, the
            // peak ones included, has been written to _Scale.
            return ok;
        }

        #endregion


        #region Events managers

        /// <summary>
        /// CheckValues writes into the scale, but it runs only when a SetValues handler is
        /// attached. With no subscriber, pressing Ok neither validates nor changes anything.
        /// </summary>
        void OnSetValues ()
        {
            // On failure no event is raised. The message has already been shown and focus has
            // moved to the rejected field, so the user can correct it and press Ok again.
            if (SetValues != null && CheckValues ())
            {
                // Passes _Scale itself, so the handler gets the object the host assigned, now
                // holding the new values.
                SetValues (this, _Scale);
            }
        }

        /// <summary>
        /// Nothing is rolled back here. If an earlier Ok failed in the peak section, values it had
        /// already written to the scale stay on the scale object.
        /// </summary>
        void OnCancel ()
        {
            // With no subscriber, Cancel has no effect at all.
            if (CancelSetting != null)
            {
                CancelSetting (this);
            }
        }

        /// <summary>
        /// Wired in InitializeComponent. It only forwards to OnSetValues, where the subscriber test
        /// and validation live.
        /// </summary>
        private void btnOk_Click (object sender, EventArgs e)
        {
            OnSetValues ();
        }

        /// <summary>
        /// Wired in InitializeComponent. It only forwards to OnCancel.
        /// </summary>
        private void btnCancel_Click (object sender, EventArgs e)
        {
            OnCancel ();
        }

        #endregion


        #region Dispose method

        /// <summary>
        /// Disposes the designer container when called from Dispose(). The child controls are
        /// released by base.Dispose through the Controls collection.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent ()
        {
            // Every control is created before any property is set, so later property blocks and
            // the Controls.Add calls can refer to any of them.
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblAutozero = new System.Windows.Forms.Label();
            this.ucbAutozero = new TallaLin.BaseUserControls.UComboBox();
            this.utxtAutozeroBand = new TallaLin.BaseUserControls.UTextBox();
            this.lblAutozeroBand = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.utxtZeroBand = new TallaLin.BaseUserControls.UTextBox();
            this.lblZeroBand = new System.Windows.Forms.Label();
            this.lblZeroTrackingDivs = new System.Windows.Forms.Label();
            this.ucbZeroTrackingDivs = new TallaLin.BaseUserControls.UComboBox();
            this.utxtZeroTrackingSpeed = new TallaLin.BaseUserControls.UTextBox();
            this.lblZeroTrackingSpeed = new System.Windows.Forms.Label();
            this.utxtStabilityDivisions = new TallaLin.BaseUserControls.UTextBox();
            this.lblStabilityDivs = new System.Windows.Forms.Label();
            this.utxtStabilityTime = new TallaLin.BaseUserControls.UTextBox();
            this.lblStabilityTime = new System.Windows.Forms.Label();
            this.utxtStabilityFilterTime = new TallaLin.BaseUserControls.UTextBox();
            this.lblStabilityFilterTime = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.utxtPeakLockDivs = new TallaLin.BaseUserControls.UTextBox();
            this.lblPeakLockDivs = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.utxtPeakLockTime = new TallaLin.BaseUserControls.UTextBox();
            this.lblPeakLockTime = new System.Windows.Forms.Label();
            this.utxtPeakDivs = new TallaLin.BaseUserControls.UTextBox();
            this.lblPeakDivs = new System.Windows.Forms.Label();
            this.utxtPeakLockedBand = new TallaLin.BaseUserControls.UTextBox();
            this.lblPeakLockedBand = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.utxtPeakTime = new TallaLin.BaseUserControls.UTextBox();
            this.lblPeakTime = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.picTool = new System.Windows.Forms.PictureBox();
            this.utxtStabilityFilterDivisions = new TallaLin.BaseUserControls.UTextBox();
            this.lblStabilityFilterDivisions = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).BeginInit();
            // SuspendLayout defers layout while the properties below are set. ResumeLayout and
            // PerformLayout near the end apply it once.
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(35, 7);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(205, 20);
            this.lblTitle.TabIndex = 3;
            // Replaced at Load by the SCALE_ADVANCED_SETTINGS text or its fallback.
            this.lblTitle.Text = "Scale advanced settings";
            // 
            // lblAutozero
            // 
            this.lblAutozero.AutoSize = true;
            this.lblAutozero.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAutozero.Location = new System.Drawing.Point(16, 53);
            this.lblAutozero.Name = "lblAutozero";
            this.lblAutozero.Size = new System.Drawing.Size(61, 16);
            this.lblAutozero.TabIndex = 92;
            this.lblAutozero.Text = "Autozero";
            // 
            // ucbAutozero
            // 
            this.ucbAutozero.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.ucbAutozero.EventDisabled = false;
            this.ucbAutozero.Id = null;
            this.ucbAutozero.Location = new System.Drawing.Point(203, 48);
            this.ucbAutozero.Name = "ucbAutozero";
            // Only a starting value. The list is empty until Load fills it, and ShowValues then
            // sets the real index.
            this.ucbAutozero.SelectedIndex = 0;
            this.ucbAutozero.SelectedText = "Value";
            this.ucbAutozero.Size = new System.Drawing.Size(175, 30);
            this.ucbAutozero.TabIndex = 91;
            // 
            // utxtAutozeroBand
            // 
            this.utxtAutozeroBand.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtAutozeroBand.Id = null;
            this.utxtAutozeroBand.Location = new System.Drawing.Point(203, 89);
            this.utxtAutozeroBand.Name = "utxtAutozeroBand";
            this.utxtAutozeroBand.Size = new System.Drawing.Size(175, 26);
            this.utxtAutozeroBand.TabIndex = 112;
            // Starts empty. ShowValues fills it, and empty text would fail TryParse if CheckValues
            // ever saw it.
            this.utxtAutozeroBand.TextValue = "";
            // 
            // lblAutozeroBand
            // 
            this.lblAutozeroBand.AutoSize = true;
            this.lblAutozeroBand.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAutozeroBand.Location = new System.Drawing.Point(16, 93);
            this.lblAutozeroBand.Name = "lblAutozeroBand";
            this.lblAutozeroBand.Size = new System.Drawing.Size(95, 16);
            this.lblAutozeroBand.TabIndex = 111;
            this.lblAutozeroBand.Text = "Autozero band";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // Unit caption for the autozero band, placed to the right of its text box. LoadTexts
            // does not translate it.
            this.label1.Location = new System.Drawing.Point(385, 93);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 16);
            this.label1.TabIndex = 113;
            this.label1.Text = "%";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // Unit caption for the zero band, also left untranslated by LoadTexts.
            this.label2.Location = new System.Drawing.Point(385, 133);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.TabIndex = 116;
            this.label2.Text = "%";
            // 
            // utxtZeroBand
            // 
            this.utxtZeroBand.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtZeroBand.Id = null;
            this.utxtZeroBand.Location = new System.Drawing.Point(203, 129);
            this.utxtZeroBand.Name = "utxtZeroBand";
            this.utxtZeroBand.Size = new System.Drawing.Size(175, 26);
            this.utxtZeroBand.TabIndex = 115;
            this.utxtZeroBand.TextValue = "";
            // 
            // lblZeroBand
            // 
            this.lblZeroBand.AutoSize = true;
            this.lblZeroBand.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblZeroBand.Location = new System.Drawing.Point(16, 133);
            this.lblZeroBand.Name = "lblZeroBand";
            this.lblZeroBand.Size = new System.Drawing.Size(70, 16);
            this.lblZeroBand.TabIndex = 114;
            this.lblZeroBand.Text = "Zero band";
            // 
            // lblZeroTrackingDivs
            // 
            this.lblZeroTrackingDivs.AutoSize = true;
            this.lblZeroTrackingDivs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblZeroTrackingDivs.Location = new System.Drawing.Point(16, 174);
            this.lblZeroTrackingDivs.Name = "lblZeroTrackingDivs";
            this.lblZeroTrackingDivs.Size = new System.Drawing.Size(142, 16);
            this.lblZeroTrackingDivs.TabIndex = 118;
            this.lblZeroTrackingDivs.Text = "Zero tracking divisions";
            // 
            // ucbZeroTrackingDivs
            // 
            this.ucbZeroTrackingDivs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.ucbZeroTrackingDivs.EventDisabled = false;
            this.ucbZeroTrackingDivs.Id = null;
            this.ucbZeroTrackingDivs.Location = new System.Drawing.Point(203, 169);
            this.ucbZeroTrackingDivs.Name = "ucbZeroTrackingDivs";
            // ShowValues may replace this with -1 when the stored tracking count matches no list
            // entry.
            this.ucbZeroTrackingDivs.SelectedIndex = 0;
            this.ucbZeroTrackingDivs.SelectedText = "Value";
            this.ucbZeroTrackingDivs.Size = new System.Drawing.Size(175, 30);
            this.ucbZeroTrackingDivs.TabIndex = 117;
            // 
            // utxtZeroTrackingSpeed
            // 
            this.utxtZeroTrackingSpeed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtZeroTrackingSpeed.Id = null;
            this.utxtZeroTrackingSpeed.Location = new System.Drawing.Point(203, 210);
            this.utxtZeroTrackingSpeed.Name = "utxtZeroTrackingSpeed";
            this.utxtZeroTrackingSpeed.Size = new System.Drawing.Size(175, 26);
            this.utxtZeroTrackingSpeed.TabIndex = 120;
            // Left empty here; ShowValues fills it or leaves it blank and disabled for scales that
            // do not use the speed.
            this.utxtZeroTrackingSpeed.TextValue = "";
            // 
            // lblZeroTrackingSpeed
            // 
            this.lblZeroTrackingSpeed.AutoSize = true;
            this.lblZeroTrackingSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblZeroTrackingSpeed.Location = new System.Drawing.Point(16, 214);
            this.lblZeroTrackingSpeed.Name = "lblZeroTrackingSpeed";
            this.lblZeroTrackingSpeed.Size = new System.Drawing.Size(128, 16);
            this.lblZeroTrackingSpeed.TabIndex = 119;
            this.lblZeroTrackingSpeed.Text = "Zero tracking speed";
            // 
            // utxtStabilityDivisions
            // 
            this.utxtStabilityDivisions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtStabilityDivisions.Id = null;
            this.utxtStabilityDivisions.Location = new System.Drawing.Point(203, 250);
            this.utxtStabilityDivisions.Name = "utxtStabilityDivisions";
            this.utxtStabilityDivisions.Size = new System.Drawing.Size(175, 26);
            this.utxtStabilityDivisions.TabIndex = 122;
            // Filled by ShowValues in every case, since this field has no unused state.
            this.utxtStabilityDivisions.TextValue = "";
            // 
            // lblStabilityDivs
            // 
            this.lblStabilityDivs.AutoSize = true;
            this.lblStabilityDivs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStabilityDivs.Location = new System.Drawing.Point(16, 254);
            this.lblStabilityDivs.Name = "lblStabilityDivs";
            this.lblStabilityDivs.Size = new System.Drawing.Size(111, 16);
            this.lblStabilityDivs.TabIndex = 121;
            this.lblStabilityDivs.Text = "Stability divisions";
            // 
            // utxtStabilityTime
            // 
            this.utxtStabilityTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtStabilityTime.Id = null;
            this.utxtStabilityTime.Location = new System.Drawing.Point(203, 290);
            this.utxtStabilityTime.Name = "utxtStabilityTime";
            this.utxtStabilityTime.Size = new System.Drawing.Size(175, 26);
            this.utxtStabilityTime.TabIndex = 124;
            this.utxtStabilityTime.TextValue = "";
            // 
            // lblStabilityTime
            // 
            this.lblStabilityTime.AutoSize = true;
            this.lblStabilityTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStabilityTime.Location = new System.Drawing.Point(16, 294);
            this.lblStabilityTime.Name = "lblStabilityTime";
            this.lblStabilityTime.Size = new System.Drawing.Size(141, 16);
            this.lblStabilityTime.TabIndex = 123;
            this.lblStabilityTime.Text = "Stability detection time";
            // 
            // utxtStabilityFilterTime
            // 
            this.utxtStabilityFilterTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtStabilityFilterTime.Id = null;
            this.utxtStabilityFilterTime.Location = new System.Drawing.Point(203, 330);
            this.utxtStabilityFilterTime.Name = "utxtStabilityFilterTime";
            this.utxtStabilityFilterTime.Size = new System.Drawing.Size(175, 26);
            this.utxtStabilityFilterTime.TabIndex = 126;
            this.utxtStabilityFilterTime.TextValue = "";
            // 
            // lblStabilityFilterTime
            // 
            this.lblStabilityFilterTime.AutoSize = true;
            this.lblStabilityFilterTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStabilityFilterTime.Location = new System.Drawing.Point(16, 334);
            this.lblStabilityFilterTime.Name = "lblStabilityFilterTime";
            this.lblStabilityFilterTime.Size = new System.Drawing.Size(110, 16);
            this.lblStabilityFilterTime.TabIndex = 125;
            this.lblStabilityFilterTime.Text = "Stability filter time";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // ms unit for the zero tracking speed. It stays visible even when the speed field is
            // disabled.
            this.label3.Location = new System.Drawing.Point(385, 214);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 16);
            this.label3.TabIndex = 127;
            this.label3.Text = "ms";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // ms unit for the stability detection time.
            this.label4.Location = new System.Drawing.Point(385, 294);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(26, 16);
            this.label4.TabIndex = 128;
            this.label4.Text = "ms";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // ms unit for the stability filter time.
            this.label5.Location = new System.Drawing.Point(385, 334);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(26, 16);
            this.label5.TabIndex = 129;
            this.label5.Text = "ms";
            // 
            // utxtPeakLockDivs
            // 
            this.utxtPeakLockDivs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtPeakLockDivs.Id = null;
            // The peak fields form a second column, with text boxes at x 629 and captions at x
            // 442, beside the left column at 203 and 16.
            this.utxtPeakLockDivs.Location = new System.Drawing.Point(629, 49);
            this.utxtPeakLockDivs.Name = "utxtPeakLockDivs";
            this.utxtPeakLockDivs.Size = new System.Drawing.Size(175, 26);
            this.utxtPeakLockDivs.TabIndex = 131;
            this.utxtPeakLockDivs.TextValue = "";
            // 
            // lblPeakLockDivs
            // 
            this.lblPeakLockDivs.AutoSize = true;
            this.lblPeakLockDivs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPeakLockDivs.Location = new System.Drawing.Point(442, 53);
            this.lblPeakLockDivs.Name = "lblPeakLockDivs";
            this.lblPeakLockDivs.Size = new System.Drawing.Size(139, 16);
            this.lblPeakLockDivs.TabIndex = 130;
            this.lblPeakLockDivs.Text = "Stability lock divisions";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // ms unit for the peak lock time. This is the value shown after multiplying the stored
            // time by 10.
            this.label6.Location = new System.Drawing.Point(811, 93);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(26, 16);
            this.label6.TabIndex = 134;
            this.label6.Text = "ms";
            // 
            // utxtPeakLockTime
            // 
            this.utxtPeakLockTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtPeakLockTime.Id = null;
            this.utxtPeakLockTime.Location = new System.Drawing.Point(629, 89);
            this.utxtPeakLockTime.Name = "utxtPeakLockTime";
            this.utxtPeakLockTime.Size = new System.Drawing.Size(175, 26);
            this.utxtPeakLockTime.TabIndex = 133;
            this.utxtPeakLockTime.TextValue = "";
            // 
            // lblPeakLockTime
            // 
            this.lblPeakLockTime.AutoSize = true;
            this.lblPeakLockTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPeakLockTime.Location = new System.Drawing.Point(442, 93);
            this.lblPeakLockTime.Name = "lblPeakLockTime";
            this.lblPeakLockTime.Size = new System.Drawing.Size(111, 16);
            this.lblPeakLockTime.TabIndex = 132;
            this.lblPeakLockTime.Text = "Stability lock time";
            // 
            // utxtPeakDivs
            // 
            this.utxtPeakDivs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtPeakDivs.Id = null;
            this.utxtPeakDivs.Location = new System.Drawing.Point(629, 169);
            this.utxtPeakDivs.Name = "utxtPeakDivs";
            this.utxtPeakDivs.Size = new System.Drawing.Size(175, 26);
            this.utxtPeakDivs.TabIndex = 136;
            this.utxtPeakDivs.TextValue = "";
            // 
            // lblPeakDivs
            // 
            this.lblPeakDivs.AutoSize = true;
            this.lblPeakDivs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPeakDivs.Location = new System.Drawing.Point(442, 173);
            this.lblPeakDivs.Name = "lblPeakDivs";
            this.lblPeakDivs.Size = new System.Drawing.Size(96, 16);
            this.lblPeakDivs.TabIndex = 135;
            this.lblPeakDivs.Text = "Peak divisions";
            // 
            // utxtPeakLockedBand
            // 
            this.utxtPeakLockedBand.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtPeakLockedBand.Id = null;
            this.utxtPeakLockedBand.Location = new System.Drawing.Point(629, 129);
            this.utxtPeakLockedBand.Name = "utxtPeakLockedBand";
            this.utxtPeakLockedBand.Size = new System.Drawing.Size(175, 26);
            this.utxtPeakLockedBand.TabIndex = 138;
            this.utxtPeakLockedBand.TextValue = "";
            // 
            // lblPeakLockedBand
            // 
            this.lblPeakLockedBand.AutoSize = true;
            this.lblPeakLockedBand.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPeakLockedBand.Location = new System.Drawing.Point(442, 133);
            this.lblPeakLockedBand.Name = "lblPeakLockedBand";
            this.lblPeakLockedBand.Size = new System.Drawing.Size(155, 16);
            this.lblPeakLockedBand.TabIndex = 137;
            this.lblPeakLockedBand.Text = "Stability locked divisions";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // ms unit for the peak time, shown after the same multiplication by 10.
            this.label7.Location = new System.Drawing.Point(811, 214);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(26, 16);
            this.label7.TabIndex = 141;
            this.label7.Text = "ms";
            // 
            // utxtPeakTime
            // 
            this.utxtPeakTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtPeakTime.Id = null;
            this.utxtPeakTime.Location = new System.Drawing.Point(629, 210);
            this.utxtPeakTime.Name = "utxtPeakTime";
            this.utxtPeakTime.Size = new System.Drawing.Size(175, 26);
            this.utxtPeakTime.TabIndex = 140;
            this.utxtPeakTime.TextValue = "";
            // 
            // lblPeakTime
            // 
            this.lblPeakTime.AutoSize = true;
            this.lblPeakTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPeakTime.Location = new System.Drawing.Point(442, 214);
            this.lblPeakTime.Name = "lblPeakTime";
            this.lblPeakTime.Size = new System.Drawing.Size(68, 16);
            this.lblPeakTime.TabIndex = 139;
            this.lblPeakTime.Text = "Peak time";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(714, 517);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(123, 26);
            this.btnCancel.TabIndex = 143;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // One of the two Click handlers in the panel; Cancel and Ok are the only user actions
            // that raise its events.
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.ForeColor = System.Drawing.Color.White;
            this.btnOk.Location = new System.Drawing.Point(567, 517);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(123, 26);
            this.btnOk.TabIndex = 142;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = false;
            // Ok is the only route to CheckValues, and so the only way values reach the scale.
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // picTool
            // 
            this.picTool.Image = global::XSpeedTool.Properties.Resources.scale_black;
            this.picTool.Location = new System.Drawing.Point(11, 11);
            this.picTool.Name = "picTool";
            this.picTool.Size = new System.Drawing.Size(15, 11);
            this.picTool.TabIndex = 2;
            this.picTool.TabStop = false;
            // 
            // utxtStabilityFilterDivisions
            // 
            this.utxtStabilityFilterDivisions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtStabilityFilterDivisions.Id = null;
            // Placed below the stability filter time in the left column, the field whose value
            // decides whether this one is checked.
            this.utxtStabilityFilterDivisions.Location = new System.Drawing.Point(203, 370);
            this.utxtStabilityFilterDivisions.Name = "utxtStabilityFilterDivisions";
            this.utxtStabilityFilterDivisions.Size = new System.Drawing.Size(175, 26);
            this.utxtStabilityFilterDivisions.TabIndex = 145;
            this.utxtStabilityFilterDivisions.TextValue = "";
            // 
            // lblStabilityFilterDivisions
            // 
            this.lblStabilityFilterDivisions.AutoSize = true;
            this.lblStabilityFilterDivisions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStabilityFilterDivisions.Location = new System.Drawing.Point(16, 374);
            this.lblStabilityFilterDivisions.Name = "lblStabilityFilterDivisions";
            this.lblStabilityFilterDivisions.Size = new System.Drawing.Size(180, 16);
            this.lblStabilityFilterDivisions.TabIndex = 144;
            this.lblStabilityFilterDivisions.Text = "Stability filter unlock divisions";
            // 
            // UAdvancedScaleSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            // Controls.Add appends each control, and the first one added is drawn on top. This
            // only matters where controls overlap.
            this.Controls.Add(this.utxtStabilityFilterDivisions);
            this.Controls.Add(this.lblStabilityFilterDivisions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.utxtPeakTime);
            this.Controls.Add(this.lblPeakTime);
            this.Controls.Add(this.utxtPeakLockedBand);
            this.Controls.Add(this.lblPeakLockedBand);
            this.Controls.Add(this.utxtPeakDivs);
            this.Controls.Add(this.lblPeakDivs);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.utxtPeakLockTime);
            this.Controls.Add(this.lblPeakLockTime);
            this.Controls.Add(this.utxtPeakLockDivs);
            this.Controls.Add(this.lblPeakLockDivs);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.utxtStabilityFilterTime);
            this.Controls.Add(this.lblStabilityFilterTime);
            this.Controls.Add(this.utxtStabilityTime);
            this.Controls.Add(this.lblStabilityTime);
            this.Controls.Add(this.utxtStabilityDivisions);
            this.Controls.Add(this.lblStabilityDivs);
            this.Controls.Add(this.utxtZeroTrackingSpeed);
            this.Controls.Add(this.lblZeroTrackingSpeed);
            this.Controls.Add(this.lblZeroTrackingDivs);
            this.Controls.Add(this.ucbZeroTrackingDivs);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.utxtZeroBand);
            this.Controls.Add(this.lblZeroBand);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.utxtAutozeroBand);
            this.Controls.Add(this.lblAutozeroBand);
            this.Controls.Add(this.lblAutozero);
            this.Controls.Add(this.ucbAutozero);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTool);
            this.Name = "UAdvancedScaleSettings";
            // Load is wired here, so filling the lists, LoadTexts and ShowValues all wait until
            // the control loads, after the host has had the chance to set ScaleObj.
            this.Load += new System.EventHandler(this.UAdvancedScaleSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).EndInit();
            // ResumeLayout(false) skips the immediate layout pass, and PerformLayout then lays the
            // panel out once with every control in place.
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        /// <summary>
        /// InitializeComponent never assigns it, so it stays null unless set elsewhere. Dispose
        /// tests for null before disposing it.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Title caption, replaced at Load, and the icon beside it.
        /// </summary>
        System.Windows.Forms.Label lblTitle;
        System.Windows.Forms.PictureBox picTool;

        System.Windows.Forms.Label lblAutozero;
        /// <summary>
        /// Filled at Load from AUTOZERO_MODE. Its item count is what ShowValues checks before
        /// selecting a stored mode.
        /// </summary>
        TallaLin.BaseUserControls.UComboBox ucbAutozero;
        TallaLin.BaseUserControls.UTextBox utxtAutozeroBand;
        System.Windows.Forms.Label lblAutozeroBand;
        /// <summary>
        /// label1 to label7 are unit captions, % or ms, beside their text boxes. Nothing in the
        /// code changes them at run time.
        /// </summary>
        System.Windows.Forms.Label label1;
        System.Windows.Forms.Label label2;
        TallaLin.BaseUserControls.UTextBox utxtZeroBand;
        System.Windows.Forms.Label lblZeroBand;
        System.Windows.Forms.Label lblZeroTrackingDivs;
        /// <summary>
        /// Holds ZeroTracking objects, which CheckValues casts back to read InternalValue.
        /// </summary>
        TallaLin.BaseUserControls.UComboBox ucbZeroTrackingDivs;
        TallaLin.BaseUserControls.UTextBox utxtZeroTrackingSpeed;
        System.Windows.Forms.Label lblZeroTrackingSpeed;
        TallaLin.BaseUserControls.UTextBox utxtStabilityDivisions;
        System.Windows.Forms.Label lblStabilityDivs;
        TallaLin.BaseUserControls.UTextBox utxtStabilityTime;
        System.Windows.Forms.Label lblStabilityTime;
        TallaLin.BaseUserControls.UTextBox utxtStabilityFilterTime;
        System.Windows.Forms.Label lblStabilityFilterTime;
        System.Windows.Forms.Label label3;
        System.Windows.Forms.Label label4;
        System.Windows.Forms.Label label5;
        /// <summary>
        /// The five peak text boxes are enabled, filled and validated as one group, depending on
        /// PeakFilterValue.
        /// </summary>
        TallaLin.BaseUserControls.UTextBox utxtPeakLockDivs;
        System.Windows.Forms.Label lblPeakLockDivs;
        System.Windows.Forms.Label label6;
        TallaLin.BaseUserControls.UTextBox utxtPeakLockTime;
        System.Windows.Forms.Label lblPeakLockTime;
        TallaLin.BaseUserControls.UTextBox utxtPeakDivs;
        System.Windows.Forms.Label lblPeakDivs;
        TallaLin.BaseUserControls.UTextBox utxtPeakLockedBand;
        System.Windows.Forms.Label lblPeakLockedBand;
        System.Windows.Forms.Label label7;
        TallaLin.BaseUserControls.UTextBox utxtPeakTime;
        System.Windows.Forms.Label lblPeakTime;
        /// <summary>
        /// The two buttons whose Click handlers are the panel's only exits.
        /// </summary>
        System.Windows.Forms.Button btnCancel;
        System.Windows.Forms.Button btnOk;
        TallaLin.BaseUserControls.UTextBox utxtStabilityFilterDivisions;
        System.Windows.Forms.Label lblStabilityFilterDivisions;
    }
}
