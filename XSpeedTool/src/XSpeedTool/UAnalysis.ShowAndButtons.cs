/*
 * Shows and edits the selected interval on the analysis chart, and handles the refresh, clear-list
 * and open-file actions. DrawInterval first rebuilds the derived time selections from the current
 * check settings. It then redraws the chart strip lines for the spectrum, measuring, setting and
 * zero selections, and calls ShowIntervalData to fill the selection labels with cursor values and
 * statistics. CheckSettingsFromTimeSelection works the other way: it turns cursor indices picked
 * on a reference weigh into counters measured from threshold crossings or photocell edges.
 * RefreshShow either retriggers and overlaps every weigh or just reapplies the filters, and all of
 * these methods share _CheckSettings, _TimeSelection, _ZeroTimeSelection and _SelectedWeigh.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TallaLin;
using System.Windows.Forms.DataVisualization.Charting;
using System.Globalization;
using AForge.Math;
using System.IO;
using TallaLin.BaseUserControls;
using CheckSettings = TallaLin.Scale.CheckSettings;

namespace XSpeedTool
{
    #region UAnalysis
    public partial class UAnalysis : UTool
    {
        #region Show and Draw Events
        /// <summary>
        /// Fills the selection labels for the active mode: spectrum cursors in Hz with a dB range,
        /// the zero selection, or the main time selection in seconds with minimum, maximum, delta,
        /// average and deviation in scale units.
        /// </summary>
        void ShowIntervalData()
        {
            // A missing spectrum selection matters only in spectrum mode, and a missing time
            // selection only outside it; in either case the labels fall back to whole-set values.
            if (((this.uchkSpectrum.Checked) && (_SpectrumSelection == null)) ||
                ((!this.uchkSpectrum.Checked) && (_TimeSelection == null)))
            {
                ShowWholeSetData();
                return;
            }

            if (uchkSpectrum.Checked)
            {
                // Values are formatted with a fixed English culture, so the decimal separator is
                // always a point whatever the user's locale, e.g. 12.34 becomes "12.3 Hz".
                string s1 = _SpectrumSelection.Cursor1Value.ToString("0.0", new CultureInfo("en")) + " Hz";
                string s2 = _SpectrumSelection.Cursor2Value.ToString("0.0", new CultureInfo("en")) + " Hz";
                string s3 = (_SpectrumSelection.Cursor2Value - _SpectrumSelection.Cursor1Value).ToString("0.0", new CultureInfo("en")) + " Hz";

                lblSelection1X.Text = LABEL_F1 + " " + s1;
                lblSelection2X.Text = LABEL_F2 + " " + s2;
                lblSelectionDeltaX.Text = LABEL_DELTA_FREQ + " " + s3;

                // A chain result of 0 stays 0, and any positive result is shifted up by one before
                // being passed as the first argument of the data lookup, e.g. 2 becomes 3.
                int last_filter = LastFilterInChain();
                if (last_filter > 0)
                    last_filter = last_filter + 1;

                // Item1 is read as the minimum and Item2 as the maximum of the spectrum region
                // between the two cursor indices.
                Tuple<double, double> min_max = _SelectedWeigh.ScaleDataItem.GetMinMaxSpectrumRegion(last_filter, _SpectrumSelection.Cursor1Index, _SpectrumSelection.Cursor2Index);
                double d_min = min_max.Item1;
                double d_max = min_max.Item2;
                double d_delta = d_max - d_min;

                string s4 = d_min.ToString("0.0", new CultureInfo("en")) + " dB";
                string s5 = d_max.ToString("0.0", new CultureInfo("en")) + " dB";
                string s6 = d_delta.ToString("0.0", new CultureInfo("en")) + " dB";

                lblSelectionMinY.Text = LABEL_MIN + " " + s4;
                lblSelectionMaxY.Text = LABEL_MAX + " " + s5;
                lblSelectionDeltaY.Text = LABEL_DELTA_MAGNITUDE + " " + s6;

                // Average and deviation are not computed for the spectrum, so these two labels
                // show a dash.
                lblSelectionAvgValue.Text = LABEL_AVG + " -";
                lblSelectionStdDevValue.Text = LABEL_DELTA_MAGNITUDE + " -";
            }
            else if (uchkZeroSelection.Checked && (_ZeroTimeSelection != null))
            {
                // This zero-selection branch runs only when the zero-selection box is checked and
                // a zero selection exists; otherwise control goes to the main time-selection
                // branch. Times use three decimals, e.g. 1.23456 shows as "1.235 s".
                string s1 = _ZeroTimeSelection.Cursor1Value.ToString("0.000", new CultureInfo("en")) + " s";
                string s2 = _ZeroTimeSelection.Cursor2Value.ToString("0.000", new CultureInfo("en")) + " s";
                string s3 = (_ZeroTimeSelection.Cursor2Value - _ZeroTimeSelection.Cursor1Value).ToString("0.000", new CultureInfo("en")) + " s";

                lblSelection1X.Text = LABEL_T1 + " " + s1;
                lblSelection2X.Text = LABEL_T2 + " " + s2;
                lblSelectionDeltaX.Text = LABEL_DELTA_TIME + " " + s3;

                // Same filter index shift as in the spectrum branch: 0 stays 0, a positive result
                // gains one.
                int last_filter = LastFilterInChain();
                if (last_filter > 0)
                    last_filter = last_filter + 1;

                Tuple<double, double, double, double> d_min_max_avg_dev = null;
                // In overlap mode no statistics are computed, so the tuple stays null and every
                // value label below shows a dash.
                if (!uchkOverlap.Checked)
                    d_min_max_avg_dev = _SelectedWeigh.ScaleDataItem.ComputeAverageDev(last_filter, false, 0, _ZeroTimeSelection.Cursor1Index, _ZeroTimeSelection.Cursor2Index, false, false);

                string s4 = "-";
                string s5 = "-";
                string s6 = "-";
                string s7 = "-";
                string s8 = "-";

                if (d_min_max_avg_dev != null)
                {
                    // The tuple is read in the order average, deviation, minimum, maximum.
                    double d_avg = d_min_max_avg_dev.Item1;
                    double d_dev = d_min_max_avg_dev.Item2;
                    double d_min = d_min_max_avg_dev.Item3;
                    double d_max = d_min_max_avg_dev.Item4;
                    double d_delta = d_max - d_min;

                    int decs = (_SelectedWeigh.ScaleDataItem.ScaleObj as Scale).Decimals;
                    // The format carries one more decimal than the scale itself, e.g. with
                    // Decimals = 2 it becomes "0.000" and 1.23456 shows as 1.235.
                    string format = "0." + new string('0', decs + 1);
                    string unit = (_SelectedWeigh.ScaleDataItem.ScaleObj as Scale).GetUnitString();

                    s4 = d_min.ToString(format, new CultureInfo("en")) + " " + unit;
                    s5 = d_max.ToString(format, new CultureInfo("en")) + " " + unit;
                    s6 = d_delta.ToString(format, new CultureInfo("en")) + " " + unit;
                    s7 = d_avg.ToString(format, new CultureInfo("en")) + " " + unit;
                    s8 = d_dev.ToString(format, new CultureInfo("en")) + " " + unit;
                }

                lblSelectionMinY.Text = LABEL_MIN + " " + s4;
                lblSelectionMaxY.Text = LABEL_MAX + " " + s5;
                lblSelectionDeltaY.Text = LABEL_DELTA_WEIGHT + " " + s6;
                lblSelectionAvgValue.Text = LABEL_AVG + " " + s7;
                lblSelectionStdDevValue.Text = LABEL_STDDEV + " " + s8;
            }
            else
            {
                // Main time-selection branch, reached when neither spectrum mode nor a usable zero
                // selection applies.
                string s1 = _TimeSelection.Cursor1Value.ToString("0.000", new CultureInfo("en")) + " s";
                string s2 = _TimeSelection.Cursor2Value.ToString("0.000", new CultureInfo("en")) + " s";
                string s3 = (_TimeSelection.Cursor2Value - _TimeSelection.Cursor1Value).ToString("0.000", new CultureInfo("en")) + " s";

                lblSelection1X.Text = LABEL_T1 + " " + s1;
                lblSelection2X.Text = LABEL_T2 + " " + s2;
                lblSelectionDeltaX.Text = LABEL_DELTA_TIME + " " + s3;

                int last_filter = LastFilterInChain();
                if (last_filter > 0)
                    last_filter = last_filter + 1;

                Tuple<double, double, double, double> d_min_max_avg_dev = null;
                Tuple<double, double, double, double> d_min_max_avg_dev_ref = null;
                if (!uchkOverlap.Checked)
                {
                    d_min_max_avg_dev = _SelectedWeigh.ScaleDataItem.ComputeAverageDev(last_filter, false, 0, _TimeSelection.Cursor1Index, _TimeSelection.Cursor2Index, false, false);
                    // The zero selection's statistics are also computed over the same filter
                    // output, but only when reference-weight computation is allowed, a start
                    // reference mode is set and a zero selection exists.
                    if ((_CheckSettings != null) && (_CheckSettings.RefWeightComputationAllowed) && (_CheckSettings.StartWeightRefMode != CheckSettings.eStartWeightRefMode.None) && (_ZeroTimeSelection != null))
                        d_min_max_avg_dev_ref = _SelectedWeigh.ScaleDataItem.ComputeAverageDev(last_filter, false, 0, _ZeroTimeSelection.Cursor1Index, _ZeroTimeSelection.Cursor2Index, false, false);
                }

                string s4 = "-";
                string s5 = "-";
                string s6 = "-";
                string s7 = "-";
                string s8 = "-";

                if (d_min_max_avg_dev != null)
                {
                    double d_avg = d_min_max_avg_dev.Item1;
                    double d_dev = d_min_max_avg_dev.Item2;
                    double d_min = d_min_max_avg_dev.Item3;
                    double d_max = d_min_max_avg_dev.Item4;
                    double d_delta = d_max - d_min;

                    // Only the average is shifted by the reference average; minimum, maximum,
                    // delta and deviation stay absolute. E.g. an average of 102.5 with a reference
                    // average of 2.5 shows 100.0.
                    if (d_min_max_avg_dev_ref != null)
                        d_avg = d_avg - d_min_max_avg_dev_ref.Item1;

                    int decs = (_SelectedWeigh.ScaleDataItem.ScaleObj as Scale).Decimals;
                    string format = "0." + new string('0', decs + 1);
                    string unit = (_SelectedWeigh.ScaleDataItem.ScaleObj as Scale).GetUnitString();

                    s4 = d_min.ToString(format, new CultureInfo("en")) + " " + unit;
                    s5 = d_max.ToString(format, new CultureInfo("en")) + " " + unit;
                    s6 = d_delta.ToString(format, new CultureInfo("en")) + " " + unit;
                    s7 = d_avg.ToString(format, new CultureInfo("en")) + " " + unit;
                    s8 = d_dev.ToString(format, new CultureInfo("en")) + " " + unit;
                }

                lblSelectionMinY.Text = LABEL_MIN + " " + s4;
                lblSelectionMaxY.Text = LABEL_MAX + " " + s5;
                lblSelectionDeltaY.Text = LABEL_DELTA_WEIGHT + " " + s6;
                lblSelectionAvgValue.Text = LABEL_AVG + " " + s7;
                lblSelectionStdDevValue.Text = LABEL_STDDEV + " " + s8;
            }

            return;
        }

        /// <summary>
        /// When a check mode other than None is set, the selections are rebuilt from the check
        /// settings. Otherwise the setting, zero and zero-setting selections are cleared and
        /// _TimeSelection is left as it is.
        /// </summary>
        void TimeSelectionFromCheckSetting()
        {
            if ((_CheckSettings != null) && (_CheckSettings.CheckMode != CheckSettings.eCheckMode.None))
            {
                SetTimeSelection(_CheckSettings);
                return;
            }

            _SettingTimeSelection = null;
            _ZeroTimeSelection = null;
            _SettingZeroTimeSelection = null;
        }

        /// <summary>
        /// Converts cursors picked on refweight into counters in _CheckSettings, which must not be
        /// null because its mode is read first. With zero_selection, a non-zero mode and a start
        /// reference mode, it sets the start reference counters. Otherwise it sets the main setting
        /// and measuring counters for the current mode. SetTimeFromCounter then turns the counters
        /// into times using the scale rate.
        /// </summary>
        void CheckSettingsFromTimeSelection(UWeigh refweight, double c1_value, double c2_value, int c1_index, int c2_index, bool zero_selection)
        {
            CheckSettings.eCheckMode mode = _CheckSettings.CheckMode;
            // filter_ord is shifted the same way as in ShowIntervalData before each lookup: 0
            // stays 0, a positive value gains one.
            int filter_ord = LastFilterInChain();

            if (((int)mode != 0) && (zero_selection) && (_CheckSettings.StartWeightRefMode != CheckSettings.eStartWeightRefMode.None))
            {
                switch (_CheckSettings.StartWeightRefMode)
                {
                    case CheckSettings.eStartWeightRefMode.LevelPreStartTrigger:
                        // Level modes with a positive threshold measure against the threshold
                        // crossings. The two photocell modes measure against photocell edges
                        // instead.
                        if ((mode != CheckSettings.eCheckMode.Trigger2PhotocellsHigh) &&
                            (mode != CheckSettings.eCheckMode.Trigger2PhotocellsLow) &&
                             (_CheckSettings.ThresholdLevel > 0))
                        {
                            // Item1 flags whether a start crossing was found and Item3 is used as
                            // its sample index; Item4 and Item6 play the same roles for the end
                            // crossing. The overlap checkbox state is passed on as the last
                            // argument.
                            Tuple<bool, double, int, bool, double, int> triggerValues = refweight.ScaleDataItem.FindThresholdCrossingTimes(filter_ord == 0 ? 0 : filter_ord + 1, _CheckSettings.ThresholdLevel, uchkOverlap.Checked ? true : false);
                            // Both cursors must lie before the start crossing. Setting is the gap
                            // from the second cursor to the crossing and measuring is the
                            // selection width, e.g. cursors 100 and 300 with the crossing at 500
                            // give setting 200 and measuring 200.
                            if ((triggerValues.Item1) && (c1_index < triggerValues.Item3) && (c2_index < triggerValues.Item3))//pre
                            {
                                int setting = triggerValues.Item3 - c2_index;
                                int meas = c2_index - c1_index;

                                _CheckSettings.StartWeightRefSettingCounter = setting;
                                _CheckSettings.StartWeightRefMeasuringCounter = meas;
                                _CheckSettings.SetTimeFromCounter(refweight.ScaleDataItem.ScaleObj.Rate);
                                // If the cursors don't satisfy the rule, the case breaks instead
                                // and no counter changes.
                                return;
                            }
                        }
                        else if ((mode == CheckSettings.eCheckMode.Trigger2PhotocellsHigh) || (mode == CheckSettings.eCheckMode.Trigger2PhotocellsLow))
                        {
                            // -1 stands for no edge: no non-negative cursor is below it, so
                            // nothing is set.
                            int start_rise_index = -1;
                            if ((refweight.ScaleDataItem.PhCell1Edge != null) && (refweight.ScaleDataItem.PhCell1Edge.Count > 0))
                                start_rise_index = refweight.ScaleDataItem.PhCell1Edge[0];
                            // In overlap mode the retriggered time replaces the edge. It is turned
                            // into a sample index by multiplying by the rate and rounding, e.g.
                            // 1.2346 × 1000 = 1234.6, which gives 1235.
                            if(uchkOverlap.Checked)
                                start_rise_index = (int)((refweight.ScaleDataItem.RetriggeredPhCell1Time * refweight.ScaleDataItem.ScaleObj.Rate) + 0.5);
                            if ((c1_index < start_rise_index) && (c2_index < start_rise_index))//pre
                            {
                                int setting = start_rise_index - c2_index;
                                int meas = c2_index - c1_index;

                                _CheckSettings.StartWeightRefSettingCounter = setting;
                                _CheckSettings.StartWeightRefMeasuringCounter = meas;
                                _CheckSettings.SetTimeFromCounter(refweight.ScaleDataItem.ScaleObj.Rate);
                                return;
                            }
                        }
                        break;
                    case CheckSettings.eStartWeightRefMode.LevelPostEndTrigger:
                        if ((mode != CheckSettings.eCheckMode.Trigger2PhotocellsHigh) &&
                            (mode != CheckSettings.eCheckMode.Trigger2PhotocellsLow) &&
                             (_CheckSettings.ThresholdLevel > 0))
                        {
                            Tuple<bool, double, int, bool, double, int> triggerValues = refweight.ScaleDataItem.FindThresholdCrossingTimes(filter_ord == 0 ? 0 : filter_ord + 1, _CheckSettings.ThresholdLevel, uchkOverlap.Checked ? true : false);
                            // Both cursors must lie after the end crossing. Setting is the gap
                            // from the crossing to the first cursor, e.g. crossing 800 with
                            // cursors 900 and 1000 gives setting 100 and measuring 100.
                            if ((triggerValues.Item4) && (c1_index > triggerValues.Item6) && (c2_index > triggerValues.Item6))//post
                            {
                                int setting = c1_index - triggerValues.Item6;
                                int meas = c2_index - c1_index;

                                _CheckSettings.StartWeightRefSettingCounter = setting;
                                _CheckSettings.StartWeightRefMeasuringCounter = meas;
                                _CheckSettings.SetTimeFromCounter(refweight.ScaleDataItem.ScaleObj.Rate);
                                return;
                            }
                        }
                        else if ((mode == CheckSettings.eCheckMode.Trigger2PhotocellsHigh) || (mode == CheckSettings.eCheckMode.Trigger2PhotocellsLow))
                        {
                            // int.MaxValue stands for no edge, so no cursor can lie after it and
                            // nothing is set.
                            int end_rise_index = int.MaxValue;
                            if ((refweight.ScaleDataItem.PhCell2Edge != null) && (refweight.ScaleDataItem.PhCell2Edge.Count > 0))
                                end_rise_index = refweight.ScaleDataItem.PhCell2Edge[0];
                            if (uchkOverlap.Checked)
                                end_rise_index = (int)((refweight.ScaleDataItem.RetriggeredPhCell2Time * refweight.ScaleDataItem.ScaleObj.Rate) + 0.5);
                            if ((c1_index > end_rise_index) && (c2_index > end_rise_index))//post
                            {
                                int setting = c1_index - end_rise_index;
                                int meas = c2_index - c1_index;

                                _CheckSettings.StartWeightRefSettingCounter = setting;
                                _CheckSettings.StartWeightRefMeasuringCounter = meas;
                                _CheckSettings.SetTimeFromCounter(refweight.ScaleDataItem.ScaleObj.Rate);
                                return;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Main counters, used when the selection is not a start-reference zero selection.
                switch (mode)
                {
                    case CheckSettings.eCheckMode.None:
                        // None mode replaces the settings object with a new one, stores the
                        // cursors as a plain time selection and drops all derived selections.
                        _CheckSettings = new CheckSettings();
                        _CheckSettings.CheckMode = mode;
                        _TimeSelection = new SelectionCursor(c1_value, c2_value, c1_index, c2_index);
                        _SettingTimeSelection = null;
                        _ZeroTimeSelection = null;
                        _SettingZeroTimeSelection = null;
                        break;
                    case CheckSettings.eCheckMode.LevelPreTrigger:
                        {
                            double level;
                            // A zero threshold defines no crossing, so the time selection is
                            // dropped and the counters stay unchanged.
                            if (_CheckSettings.ThresholdLevel == 0)
                            {
                                level = 0;
                                _TimeSelection = null;
                                break;
                            }
                            else
                            {
                                level = _CheckSettings.ThresholdLevel;
                                Tuple<bool, double, int, bool, double, int> triggerValues = refweight.ScaleDataItem.FindThresholdCrossingTimes(filter_ord == 0 ? 0 : filter_ord + 1, _CheckSettings.ThresholdLevel, uchkOverlap.Checked ? true : false);
                                // Both crossings must be found; if either is missing, the time
                                // selection is dropped.
                                if ((triggerValues.Item1) && (triggerValues.Item4))
                                {
                                    // Pre-trigger mode counts forward from the start crossing, and
                                    // the first cursor must not come before it. E.g. crossing 500
                                    // with cursors 600 and 900 gives setting 100 and measuring
                                    // 300.
                                    if (c1_index >= triggerValues.Item3)
                                    {
                                        int setting = c1_index - triggerValues.Item3;
                                        int meas = c2_index - c1_index;

                                        _CheckSettings.CheckMode = mode;
                                        _CheckSettings.ThresholdLevel = level;
                                        _CheckSettings.SettingCounter = setting;
                                        _CheckSettings.MeasuringCounter = meas;
                                        _CheckSettings.SetTimeFromCounter(refweight.ScaleDataItem.ScaleObj.Rate);
                                    }
                                }
                                else
                                    _TimeSelection = null;
                            }
                        }
                        break;
                    case CheckSettings.eCheckMode.LevelPostTrigger:
                        {
                            double level;
                            if (_CheckSettings.ThresholdLevel == 0)
                            {
                                level = 0;
                                _TimeSelection = null;
                                break;
                            }
                            else
                            {
                                level = _CheckSettings.ThresholdLevel;
                                Tuple<bool, double, int, bool, double, int> triggerValues = refweight.ScaleDataItem.FindThresholdCrossingTimes(filter_ord == 0 ? 0 : filter_ord + 1, _CheckSettings.ThresholdLevel, uchkOverlap.Checked ? true : false);
                                if ((triggerValues.Item1) && (triggerValues.Item4))
                                {
                                    // Post-trigger mode counts back from the end crossing, and the
                                    // second cursor must not pass it. E.g. end crossing 1000 with
                                    // cursors 600 and 900 gives setting 100 and measuring 300.
                                    if (c2_index <= triggerValues.Item6)
                                    {
                                        int setting = triggerValues.Item6 - c2_index;
                                        int meas = c2_index - c1_index;

                                        _CheckSettings.CheckMode = mode;
                                        _CheckSettings.ThresholdLevel = level;
                                        _CheckSettings.SettingCounter = setting;
                                        _CheckSettings.MeasuringCounter = meas;
                                        _CheckSettings.SetTimeFromCounter(refweight.ScaleDataItem.ScaleObj.Rate);
                                    }
                                }
                                else
                                    _TimeSelection = null;
                            }
                        }
                        break;
                    case CheckSettings.eCheckMode.Trigger2PhotocellsHigh:
                    case CheckSettings.eCheckMode.Trigger2PhotocellsLow:
                        {
                            // Both photocell edge lists must hold at least one edge, otherwise
                            // nothing changes.
                            if ((refweight.ScaleDataItem.PhCell1Edge != null) && (refweight.ScaleDataItem.PhCell1Edge.Count > 0) &&
                                (refweight.ScaleDataItem.PhCell2Edge != null) && (refweight.ScaleDataItem.PhCell2Edge.Count > 0))
                            {
                                int c1_c = -1;
                                int c2_c = -1;

                                // c1_c becomes the photocell-1 reference at or before the first
                                // cursor: the rounded retriggered time in overlap mode, or
                                // otherwise the first such edge in list order.
                                if (uchkOverlap.Checked)
                                {
                                    int tmp_rise = (int)((refweight.ScaleDataItem.RetriggeredPhCell1Time * refweight.ScaleDataItem.ScaleObj.Rate) + 0.5);
                                    if (c1_index >= tmp_rise)
                                        c1_c = tmp_rise;
                                }
                                else
                                {
                                    for (int i = 0; i < refweight.ScaleDataItem.PhCell1Edge.Count; i++)
                                    {
                                        if (c1_index >= refweight.ScaleDataItem.PhCell1Edge[i])//unveiled
                                        {
                                            c1_c = refweight.ScaleDataItem.PhCell1Edge[i];
                                            break;
                                        }
                                    }
                                }

                                // c1_c stays -1 when no edge qualifies, and the counters are then
                                // left alone.
                                if (c1_c >= 0)
                                {
                                    // The photocell-2 reference must not come before c1_c and must
                                    // be at or after the second cursor. In overlap mode the
                                    // rounded retriggered time is used; otherwise the first edge
                                    // in list order strictly after c1_c is taken.
                                    if (uchkOverlap.Checked)
                                    {
                                        int tmp_rise = (int)((refweight.ScaleDataItem.RetriggeredPhCell2Time * refweight.ScaleDataItem.ScaleObj.Rate) + 0.5);
                                        if ((tmp_rise >= c1_c) && (c2_index <= tmp_rise))
                                            c2_c = tmp_rise;
                                    }
                                    else
                                    {
                                        for (int i = 0; i < refweight.ScaleDataItem.PhCell2Edge.Count; i++)
                                        {
                                            if ((refweight.ScaleDataItem.PhCell2Edge[i] > c1_c) && (c2_index <= refweight.ScaleDataItem.PhCell2Edge[i]))//unveiled
                                            {
                                                c2_c = refweight.ScaleDataItem.PhCell2Edge[i];
                                                break;
                                            }
                                        }
                                    }
                                    // c2_c > c1_c also rules out the -1 left when no photocell-2
                                    // reference qualified, since c1_c is non-negative here.
                                    if (c2_c > c1_c)
                                    {
                                        int check_total = (c2_c - c1_c);
                                        int setting = c2_c - c2_index;
                                        int meas = c2_index - c1_index;

                                        // Counters are stored as rounded parts of 10000 of the
                                        // span between the two references, e.g. a span of 2000
                                        // with setting 500 and measuring 1000 gives 2500 and 5000.
                                        // The threshold is reset to 0 for these modes.
                                        int setting_r = (int)(((double)setting / (double)check_total) * 10000 + 0.5);
                                        int meas_r = (int)(((double)meas / (double)check_total) * 10000 + 0.5);

                                        _CheckSettings.CheckMode = mode;
                                        _CheckSettings.ThresholdLevel = 0;
                                        _CheckSettings.SettingCounter = setting_r;
                                        _CheckSettings.MeasuringCounter = meas_r;
                                        _CheckSettings.SetTimeFromCounter(refweight.ScaleDataItem.ScaleObj.Rate);
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns whether the measuring strips (Item1) and the zero strips (Item2) may be drawn;
        /// both are true by default. In overlap mode, a pre-start reference with a post-trigger
        /// check, or a post-end reference with a pre-trigger check, hides one side. The measuring
        /// side is hidden while the zero-selection box is checked, and the zero side otherwise.
        /// </summary>
        Tuple<bool, bool> AllowedDrawingSections()
        {
            bool stop_allowed = true;//ferma
            bool start_allowed = true;//start

            if (uchkOverlap.Checked && (_CheckSettings != null))//le selezioni non si sovrappongono corrispondono sempre alle imposatzioni correnti => non disegnare la sezione invalida
            {
                if (((_CheckSettings.StartWeightRefMode == CheckSettings.eStartWeightRefMode.LevelPreStartTrigger)
                    && ((_CheckSettings.CheckMode == CheckSettings.eCheckMode.LevelPostTrigger))) ||
                    ((_CheckSettings.StartWeightRefMode == CheckSettings.eStartWeightRefMode.LevelPostEndTrigger)
                    && ((_CheckSettings.CheckMode == CheckSettings.eCheckMode.LevelPreTrigger))))
                {
                    if (uchkZeroSelection.Checked)
                        stop_allowed = false;
                    else
                        start_allowed = false;
                }
            }

            return new Tuple<bool, bool>(stop_allowed, start_allowed);
        }

        /// <summary>
        /// Rebuilds the selections from the check settings before drawing, so the strips match the
        /// current settings. It then clears old strips and the chart's own cursor selection, adds
        /// strips for the active mode, and finally updates the labels.
        /// </summary>
        void DrawInterval()
        {
            TimeSelectionFromCheckSetting();//_TimeSelection diventa valida solo in mdoalità Level o fototellule

            crtGraphic.ChartAreas[0].AxisX.StripLines.Clear();//Removes all Strip Lines
            crtGraphic.ChartAreas[0].CursorX.SelectionStart = double.NaN;//library cursors
            crtGraphic.ChartAreas[0].CursorX.SelectionEnd = double.NaN;

            // Without a selection for the active mode no strip is added, and only the labels are
            // refreshed.
            if ((uchkSpectrum.Checked) && (_SpectrumSelection == null))
            {
                ShowIntervalData();
                return;
            }
            else if ((!uchkSpectrum.Checked) && (_TimeSelection == null))
            {
                ShowIntervalData();
                return;
            }

            StripLine strip = new StripLine();
            // An interval of 0 draws each strip once, at IntervalOffset with width StripWidth,
            // instead of repeating it along the axis.
            strip.Interval = 0;
            StripLine strip_setting = new StripLine();
            strip_setting.Interval = 0;

            if (uchkSpectrum.Checked)
            {
                strip.IntervalOffset = _SpectrumSelection.Cursor1Value;
                strip.StripWidth = (_SpectrumSelection.Cursor2Value - _SpectrumSelection.Cursor1Value);
                strip.BackColor = Color.Aqua;
                crtGraphic.ChartAreas[0].AxisX.StripLines.Add(strip);
            }
            else
            {
                // The measuring and setting strips depend on Item1, and the zero strips on Item2
                // plus each zero selection existing.
                Tuple<bool, bool> enabled_strips = AllowedDrawingSections();
                if (enabled_strips.Item1)
                {
                    strip.IntervalOffset = _TimeSelection.Cursor1Value;
                    strip.StripWidth = (_TimeSelection.Cursor2Value - _TimeSelection.Cursor1Value);
                    strip.BackColor = Color.PaleTurquoise;
                    crtGraphic.ChartAreas[0].AxisX.StripLines.Add(strip);

                    if (_SettingTimeSelection != null)
                    {
                        strip_setting.IntervalOffset = _SettingTimeSelection.Cursor1Value;
                        // A setting strip is added only when its width is positive; a zero or
                        // negative width is skipped.
                        if ((_SettingTimeSelection.Cursor2Value - _SettingTimeSelection.Cursor1Value) > 0)
                        {
                            strip_setting.StripWidth = (_SettingTimeSelection.Cursor2Value - _SettingTimeSelection.Cursor1Value);
                            strip_setting.BackHatchStyle = ChartHatchStyle.LightUpwardDiagonal;
                            strip_setting.BackSecondaryColor = Color.LightGreen;
                            strip_setting.BackColor = Color.White;
                            crtGraphic.ChartAreas[0].AxisX.StripLines.Add(strip_setting);
                        }
                    }
                }
                if (enabled_strips.Item2)
                {
                    if (_ZeroTimeSelection != null)
                    {
                        StripLine strip_zero = new StripLine();
                        strip_zero.Interval = 0;
                        strip_zero.IntervalOffset = _ZeroTimeSelection.Cursor1Value;
                        strip_zero.StripWidth = (_ZeroTimeSelection.Cursor2Value - _ZeroTimeSelection.Cursor1Value);
                        strip_zero.BackColor = Color.DarkCyan;
                        crtGraphic.ChartAreas[0].AxisX.StripLines.Add(strip_zero);
                    }

                    if (_SettingZeroTimeSelection != null)
                    {
                        StripLine strip_setting_zero = new StripLine();
                        strip_setting_zero.Interval = 0;
                        strip_setting_zero.IntervalOffset = _SettingZeroTimeSelection.Cursor1Value;
                        strip_setting_zero.StripWidth = (_SettingZeroTimeSelection.Cursor2Value - _SettingZeroTimeSelection.Cursor1Value);
                        strip_setting_zero.BackHatchStyle = ChartHatchStyle.LightUpwardDiagonal;
                        strip_setting_zero.BackSecondaryColor = Color.DarkSeaGreen;
                        strip_setting_zero.BackColor = Color.White;
                        crtGraphic.ChartAreas[0].AxisX.StripLines.Add(strip_setting_zero);
                    }
                }
            }
            // Labels are updated last, after the strip lines for the same selections are in place.
            ShowIntervalData();
        }

        /// <summary>
        /// Redraws the graphic by reapplying the filters.
        /// </summary>
        void RefreshGraphic()
        {
            ApplyFilters();
        }

        /// <summary>
        /// Does nothing while _Waiting is set. In overlap mode it filters all data and retriggers:
        /// by threshold for the level modes, or by photocells for the photocell modes. After a
        /// retrigger it recomputes the per-weigh averages and shows the overlapped data. Outside
        /// overlap mode it only refreshes the graphic, and force_selection is used only by the
        /// retrigger calls.
        /// </summary>
        void RefreshShow(bool force_selection = false)
        {
            if (_Waiting)
                return;

            if (uchkOverlap.Checked)
            {
                ApplyFiltersToAllData();
                
                bool resolve_trigger_high = false;
                bool resolve_2phcells = false;
                
                if (_CheckSettings != null)
                {
                    if ((_CheckSettings.CheckMode == CheckSettings.eCheckMode.LevelPreTrigger) ||
                        (_CheckSettings.CheckMode == CheckSettings.eCheckMode.LevelPostTrigger))
                    {
                        resolve_trigger_high = true;
                    }
                    else if ((_CheckSettings.CheckMode == CheckSettings.eCheckMode.Trigger2PhotocellsHigh) ||
                        (_CheckSettings.CheckMode == CheckSettings.eCheckMode.Trigger2PhotocellsLow))
                    {
                        resolve_2phcells = true;
                    }
                }
                
                double level = 0;
                if (resolve_trigger_high)
                {
                    // A zero threshold skips retriggering and reports that no trigger was
                    // resolved.
                    if (_CheckSettings.ThresholdLevel == 0)
                    {
                        level = 0;
                        resolve_trigger_high = false;
                    }
                    else
                    {
                        level = _CheckSettings.ThresholdLevel;
                        Retrigger(level, force_selection);
                        CalcAvgDevWeighs();
                    }
                }
                else if (resolve_2phcells)
                {
                    // Photocell retriggering needs a non-negative setting counter and a positive
                    // measuring counter; otherwise it is skipped and reported as unresolved.
                    if ((_CheckSettings.SettingCounter >= 0) && (_CheckSettings.MeasuringCounter > 0))
                    {
                        RetriggerPhotoCells(force_selection);
                        CalcAvgDevWeighs();
                    }
                    else
                        resolve_2phcells = false;
                }
            
                // The second argument is true only if one of the two retriggers ran.
                ShowOverlappedData(true, (resolve_trigger_high | resolve_2phcells));
            }
            else
                RefreshGraphic();
        }
        #endregion
        #region Buttons Events
        /// <summary>
        /// Refreshes the display without forcing the selection.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshShow(false);
        }

        /// <summary>
        /// Clears whichever list is active, and is ignored while _Waiting is set. For weighs it
        /// also resets the overlap and spectrum boxes, reinitializes the chart, restarts id
        /// numbering and drops the selected weigh and selections. For filters it empties the panel
        /// and restarts filter id numbering.
        /// </summary>
        private void lblClearList_Click(object sender, EventArgs e)
        {
            if (_Waiting)
                return;

            switch (_WeighsFiltersActive)
            {
                case eWeighsFiltersActive.Weighs:
                    uchkOverlap.Enabled = true;
                    uchkOverlap.Checked = false;
                    uchkSpectrum.Checked = false;
                    uchkSpectrum.Enabled = true;
                    pnlWeighs.Controls.Clear();
                    InitGraphic();
                    _LastId = 0;
                    _SelectedWeigh = null;
                    ShowScaleData(null);
                    _TimeSelection = null;
                    _SpectrumSelection = null;
                    break;
                case eWeighsFiltersActive.Filters:
                    pnlFilters.Controls.Clear();
                    _LastFilterId = 0;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Blocked in overlap mode and while waiting. The active list picks the dialog: data files
        /// go to LoadDataFile and filter files to LoadFilterFile, and cancelling the dialog does
        /// nothing.
        /// </summary>
        private void lblOpenItem_Click(object sender, EventArgs e)
        {
            if (uchkOverlap.Checked || _Waiting)
                return;

            OpenFileDialog open_file = null;
            switch (_WeighsFiltersActive)
            {
                case eWeighsFiltersActive.Weighs:
                    open_file = new OpenFileDialog();
                    open_file.Title = _Dictionary.Text("DATA_FILE", "Data file");
                    // The localized text is a format string whose {0} receives
                    // Application.ProductName; the extension pattern is appended after it.
                    open_file.Filter = string.Format(_Dictionary.Text("DATA_FILE_TYPE", "{0} data file"), Application.ProductName) + "  (*.xsd)|*.xsd";
                    if (open_file.ShowDialog() == DialogResult.OK)
                    {
                        string filePath = open_file.FileName;
                        LoadDataFile(filePath);
                    }
                    break;
                case eWeighsFiltersActive.Filters:
                    open_file = new OpenFileDialog();
                    open_file.Title = _Dictionary.Text("FILTER_FILE", "Filters file");
                    open_file.Filter = string.Format(_Dictionary.Text("FILTER_FILE_TYPE", "{0} filters file"), Application.ProductName) + "  (*.xsf)|*.xsf";
                    if (open_file.ShowDialog() == DialogResult.OK)
                    {
                        string filePath = open_file.FileName;
                        LoadFilterFile(filePath);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
        /// <summary>
        /// Does nothing if the file is missing or LoadData returns false. Otherwise the data is
        /// wrapped in a new saved UWeigh with the next id, stacked below the existing items and
        /// wired to the select, delete and save handlers. The new item is then selected, its scale
        /// data shown and the filters applied.
        /// </summary>
        void LoadDataFile(string filename)
        {
            if (File.Exists(filename))
            {
                ScaleData data = new ScaleData();
                if (data.LoadData(filename))
                {
                    UWeigh Uitm = new UWeigh(UWeigh.eState.Saved);
                    _LastId++;
                    Uitm.DataType = DATA_TYPE_WEIGH;
                    Uitm.Id = _LastId.ToString();
                    Uitm.ScaleDataItem = data;
                    // An empty description gives a default name based on the count before adding,
                    // e.g. with 2 items already present the new one is W3.
                    if (data.Description != "")
                        Uitm.Value = data.Description;
                    else
                        Uitm.Value = "W" + (pnlWeighs.Controls.Count + 1).ToString();
                    Uitm.ScaleDataItem.DataFile = filename;
                    // Each item sits 4 pixels plus its height below the previous one, starting at
                    // 5. AutoScrollPosition.Y is zero or negative when scrolled, so the offset
                    // keeps new items aligned in the scrolled panel. E.g. with height 30, 2 items
                    // and no scrolling: 5 + 2 × 34 = 73.
                    Uitm.Location = new Point(3, 5 + pnlWeighs.Controls.Count * (4 + Uitm.Height) + pnlWeighs.AutoScrollPosition.Y);
                    Uitm.SelectEvent += new UWeigh.Selected(Uweigh_SelectEvent);
                    Uitm.DeleteEvent += new UWeigh.Delete(Uweigh_DeleteEvent);
                    Uitm.SaveEvent += new UWeigh.Save(Uitm_SaveEvent);
                    pnlWeighs.Controls.Add(Uitm);
                    pnlWeighs.ScrollControlIntoView(Uitm);
                    // The new item becomes the selected weigh before its scale data is shown and
                    // the filters are applied.
                    SelectDataItem(Uitm, false);
                    _SelectedWeigh = Uitm;

                    ShowScaleData(data.ScaleObj);
                    ApplyFilters();
                }
            }
        }
    }
    #endregion
}
