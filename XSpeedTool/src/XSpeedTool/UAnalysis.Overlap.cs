/*
 * Overlays several weigh recordings from pnlWeighs on one chart and aligns them in time by their
 * photocell edges. It also writes each weigh's average and standard deviation text, moves the
 * time-selection cursors, and checks that weighs can be overlapped. RetriggerPhotoCells stores
 * shifted data and shared photocell times in each ScaleDataItem. ShowOverlappedData reads those
 * values back when asked to show retriggered data, and CalcAvgDevWeighs writes its result into
 * each UWeigh.Data. The methods share the weigh controls, _CheckSettings, the zero-selection
 * checkbox and the filter-chain index. The selection buttons start a timer-backed action through
 * ManageSelectionAction, which edits _TimeSelection and then redraws the interval.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Globalization;
using TallaLin;
using TallaLin.Dictionary;
using AForge.Math;
using static TallaLin.Scale;
using TallaLin.Filters;

namespace XSpeedTool
{
    public partial class UAnalysis: UTool
    {
        /// <summary>
        /// Aligns every selected weigh, or every UWeigh when force_selection is true, so that all
        /// their first photocell edges line up with the earliest one. PhCell1 or PhCell2 is used as
        /// the reference depending on the zero-selection mode. Nothing is shifted when no filter
        /// index is available, or when any processed weigh lacks an edge on the chosen photocell.
        /// </summary>
        private void RetriggerPhotoCells(bool force_selection = false)
        {
            // This index is remapped further down: 0 stays 0 and any other value n becomes n + 1.
            // For example, 2 is passed to RetriggerData as 3, the same mapping CalcAvgDevWeighs
            // uses.
            int last_filter = this.LastFilterInChain();
            if (last_filter >= 0)
            {
                // allHighRetriggered becomes false as soon as one processed weigh has no PhCell1
                // edge, and allLowRetriggered does the same for PhCell2. Once a flag is false, no
                // further times are collected for that photocell.
                bool allHighRetriggered = true;
                bool allLowRetriggered = true;
                // Starting at MaxValue makes the first edge time found the current minimum.
                double minLowTime = double.MaxValue;
                double minHighTime = double.MaxValue;
                double minLowTime2 = 0;
                double minHighTime2 = 0;
                // These lists keep one edge time in seconds per processed weigh, in panel order.
                // The later loops index them with j under the same selection test, so entry j
                // belongs to the j-th weigh they visit.
                List<double> minLowTimes = new List<double>();
                List<double> minHighTimes = new List<double>();

                for (int i = 0; i < this.pnlWeighs.Controls.Count; i++)
                {
                    Control c = this.pnlWeighs.Controls[i];
                    // The exact-type test skips any other control type in the panel, and also any
                    // type derived from UWeigh.
                    if (c.GetType() == typeof(UWeigh) && (((UWeigh)c).IsSelected || force_selection))
                    {
                        UWeigh weigh = (UWeigh)c;
                        if (weigh.ScaleDataItem.PhCell1Edge != null && weigh.ScaleDataItem.PhCell1Edge.Count > 0)
                        {
                            if (allHighRetriggered)
                            {
                                // Converts the first edge's sample index to seconds. For example,
                                // edge 500 at Rate 1000 gives 0.5 s.
                                double t1 = (double)weigh.ScaleDataItem.PhCell1Edge[0] / (double)weigh.ScaleDataItem.ScaleObj.Rate;
                                if (t1 < minLowTime)
                                {
                                    minLowTime = t1;
                                    // This reads PhCell2Edge[0] only when the weigh also has a
                                    // second photocell edge, and uses 0 otherwise.
                                    minLowTime2 = (weigh.ScaleDataItem.PhCell2Edge != null && weigh.ScaleDataItem.PhCell2Edge.Count > 0) ? (double)weigh.ScaleDataItem.PhCell2Edge[0] / (double)weigh.ScaleDataItem.ScaleObj.Rate : 0;
                                }
                                minLowTimes.Add(t1);
                            }
                        }
                        else
                        {
                            // One weigh without a PhCell1 edge rules out PhCell1 alignment for the
                            // whole set.
                            allHighRetriggered = false;
                        }
                        if (weigh.ScaleDataItem.PhCell2Edge != null && weigh.ScaleDataItem.PhCell2Edge.Count > 0)
                        {
                            if (allLowRetriggered)
                            {
                                // Same conversion for the PhCell2 edge. For example, sample 1200
                                // at Rate 1000 gives 1.2 s.
                                double t2 = (double)weigh.ScaleDataItem.PhCell2Edge[0] / (double)weigh.ScaleDataItem.ScaleObj.Rate;
                                if (t2 < minHighTime)
                                {
                                    minHighTime = t2;
                                    // This reads PhCell1Edge[0] only when the weigh also has a
                                    // first photocell edge, and uses 0 otherwise.
                                    minHighTime2 = (weigh.ScaleDataItem.PhCell1Edge != null && weigh.ScaleDataItem.PhCell1Edge.Count > 0) ? (double)weigh.ScaleDataItem.PhCell1Edge[0] / (double)weigh.ScaleDataItem.ScaleObj.Rate : 0;
                                }
                                minHighTimes.Add(t2);
                            }
                        }
                        else
                        {
                            // One weigh without a PhCell2 edge rules out PhCell2 alignment for the
                            // whole set.
                            allLowRetriggered = false;
                        }

                    }
                }

                
                // do_above_retrigger selects the PhCell1 branch and its absence selects the
                // PhCell2 branch. If the zero selection is checked and the mode is neither
                // LevelPreStartTrigger nor LevelPostEndTrigger, both flags stay false and no weigh
                // is changed.
                bool do_low_retrigger = false;
                bool do_above_retrigger = false;
                // CASO A: IN SELEZIONE ZERO E LATO THRESHOLD BASSO
                if (this.uchkZeroSelection.Checked && this._CheckSettings.StartWeightRefMode == CheckSettings.eStartWeightRefMode.LevelPreStartTrigger)
                {
                    do_low_retrigger = true;
                    do_above_retrigger = true;
                }
                // CASO B: FUORI SELEZIONE ZERO OPPURE IN SELEZIONE ZERO E LATO THRESHOLD ALTO
                if (!this.uchkZeroSelection.Checked || 
                   (this.uchkZeroSelection.Checked && this._CheckSettings.StartWeightRefMode == CheckSettings.eStartWeightRefMode.LevelPostEndTrigger))
                {
                    do_low_retrigger = true;
                    do_above_retrigger = false;
                }


                if (do_low_retrigger)
                {
                    // Aligns on PhCell1, but only if every processed weigh had a PhCell1 edge, so
                    // that minLowTimes holds one entry per weigh.
                    if (do_above_retrigger && allHighRetriggered)
                    {
                        int j = 0;
                        for (int i = 0; i < this.pnlWeighs.Controls.Count; i++)
                        {
                            Control c = this.pnlWeighs.Controls[i];
                            if (c.GetType() == typeof(UWeigh) && (((UWeigh)c).IsSelected || force_selection))
                            {
                                UWeigh weigh = (UWeigh)c;
                                // The shift is the earliest edge time minus this weigh's own, so
                                // it is zero or negative. For PhCell1 times of 0.50 s and 0.52 s,
                                // the shifts are 0 and -0.02 s.
                                weigh.ScaleDataItem.RetriggerData(last_filter == 0 ? 0 : last_filter + 1, minLowTime - minLowTimes[j]);
                                // Every weigh receives the same reference times, so the photocell
                                // markers drawn from whichever weigh is plotted first fit all of
                                // them.
                                weigh.ScaleDataItem.RetriggeredPhCell1Time = minLowTime;
                                weigh.ScaleDataItem.RetriggeredPhCell2Time = minLowTime2;
                                j++;
                            }
                        }
                    }
                    else if (!do_above_retrigger && allLowRetriggered)
                    {
                        // Aligns on PhCell2 instead, with the roles of the two photocells swapped.
                        int j = 0;
                        for (int i = 0; i < this.pnlWeighs.Controls.Count; i++)
                        {
                            Control c = this.pnlWeighs.Controls[i];
                            if (c.GetType() == typeof(UWeigh) && (((UWeigh)c).IsSelected || force_selection))
                            {
                                UWeigh weigh = (UWeigh)c;
                                // The shift is the earliest PhCell2 time minus this weigh's own.
                                // For PhCell2 times of 1.20 s and 1.25 s, the shifts are 0 and
                                // -0.05 s.
                                weigh.ScaleDataItem.RetriggerData(last_filter == 0 ? 0 : last_filter + 1, minHighTime - minHighTimes[j]);
                                weigh.ScaleDataItem.RetriggeredPhCell2Time = minHighTime;
                                weigh.ScaleDataItem.RetriggeredPhCell1Time = minHighTime2;
                                j++;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Computes an average weight and a deviation for every UWeigh in the panel, selected or
        /// not, and writes them as text into its Data. The measuring window comes from
        /// _CheckSettings: level modes use a threshold with counters, and photocell modes use
        /// windows placed around the photocell edges.
        /// </summary>
        private void CalcAvgDevWeighs()
        {
            if (this._CheckSettings != null)
            {
                int first_filter = this.LastFilterInChain();
                // Nothing is computed when the chain's index is negative.
                if (first_filter >= 0)
                {
                    // Same remapping as in RetriggerPhotoCells: 0 stays 0 and n becomes n + 1.
                    if (first_filter > 0) first_filter++;

                    // The number format and unit come from the selected weigh and are applied to
                    // all weighs, so _SelectedWeigh must be set here.
                    int decimals = this._SelectedWeigh.ScaleDataItem.ScaleObj.Decimals;
                    // Shows one digit more than the scale's decimals. For example, 2 decimals
                    // gives "0.000".
                    string DecimalsFormat = "0." + new string('0', decimals + 1);
                    string UnitString = this._SelectedWeigh.ScaleDataItem.ScaleObj.GetUnitString();

                    if (this._CheckSettings.CheckMode == CheckSettings.eCheckMode.LevelPreTrigger ||
                        this._CheckSettings.CheckMode == CheckSettings.eCheckMode.LevelPostTrigger)
                    {
                        // In the level modes, check_mode is false for LevelPreTrigger and true for
                        // LevelPostTrigger.
                        bool check_mode = (this._CheckSettings.CheckMode != CheckSettings.eCheckMode.LevelPreTrigger);
                        bool skip_weight_result = false;
                        // When the zero selection is on with a start-reference mode, the
                        // start-reference counters replace the normal ones. check_mode then
                        // follows that mode instead of CheckMode.
                        if (this.uchkZeroSelection.Checked && this._CheckSettings.StartWeightRefMode != CheckSettings.eStartWeightRefMode.None)
                        {
                            skip_weight_result = true;
                            if (this._CheckSettings.StartWeightRefMode ==
                                CheckSettings.eStartWeightRefMode.LevelPostEndTrigger)
                                check_mode = true;
                            else
                                check_mode = false;
                        }

                        for (int i = 0; i < this.pnlWeighs.Controls.Count; i++)
                        {
                            if (this.pnlWeighs.Controls[i].GetType() == typeof(UWeigh))
                            {
                                Tuple<double, double, double, double> result = null;
                                UWeigh w = (UWeigh) this.pnlWeighs.Controls[i];
                                if (skip_weight_result)
                                {
                                    // The window runs from the start-reference setting counter to
                                    // setting plus measuring counter. The final true marks this as
                                    // the start-reference computation.
                                    result = w.ScaleDataItem.ComputeAverageDev(first_filter, true,
                                        this._CheckSettings.ThresholdLevel,
                                        this._CheckSettings.StartWeightRefSettingCounter,
                                        this._CheckSettings.StartWeightRefSettingCounter +
                                        this._CheckSettings.StartWeightRefMeasuringCounter,
                                        check_mode, true);
                                }
                                else
                                {
                                    // The normal counters give the window SettingCounter to
                                    // SettingCounter + MeasuringCounter.
                                    result = w.ScaleDataItem.ComputeAverageDev(first_filter, true,
                                        this._CheckSettings.ThresholdLevel,
                                        this._CheckSettings.SettingCounter,
                                        this._CheckSettings.SettingCounter + this._CheckSettings.MeasuringCounter,
                                        check_mode, false);
                                }

                                if (result != null)
                                {
                                    // The "en" culture gives a dot as the decimal separator
                                    // regardless of system locale, for example "W 12.345" + unit +
                                    // " / σ 0.012" + unit.
                                    w.Data = "W " + result.Item1.ToString(DecimalsFormat, new CultureInfo("en")) +
                                             UnitString + " / σ " +
                                             result.Item2.ToString(DecimalsFormat, new CultureInfo("en")) + UnitString;
                                }
                                else
                                {
                                    // A null result clears any earlier text so stale values are
                                    // not left on the weigh.
                                    w.Data = "";
                                }
                            }
                        }
                    }
                    else if (this._CheckSettings.CheckMode == CheckSettings.eCheckMode.Trigger2PhotocellsHigh ||
                             this._CheckSettings.CheckMode == CheckSettings.eCheckMode.Trigger2PhotocellsLow)
                    {
                        // Photocell modes measure between or near the photocell edges. check_mode
                        // starts as true and is changed only by the zero-selection override below.
                        bool check_mode = true;
                        bool skip_weight_result = false;
                        bool check_start_that_point = false;
                        if (this.uchkZeroSelection.Checked && this._CheckSettings.StartWeightRefMode != CheckSettings.eStartWeightRefMode.None)
                        {
                            skip_weight_result = true;
                            // With LevelPostEndTrigger the window lies after PhCell2; with any
                            // other start-reference mode it lies before PhCell1.
                            if (this._CheckSettings.StartWeightRefMode == CheckSettings.eStartWeightRefMode.LevelPostEndTrigger)
                                check_mode = false;
                            else
                            {
                                check_start_that_point = true;
                                check_mode = true;
                            }
                                
                        }

                        for (int i = 0; i < this.pnlWeighs.Controls.Count; i++)
                        {
                            if (this.pnlWeighs.Controls[i].GetType() == typeof(UWeigh))
                            {
                                Tuple<double, double, double, double> result = null;
                                UWeigh w = (UWeigh)this.pnlWeighs.Controls[i];
                                // A weigh without both photocell edges has no window to measure,
                                // so it gets no result.
                                if (w.ScaleDataItem.PhCell1Edge == null || w.ScaleDataItem.PhCell1Edge.Count == 0 ||
                                    w.ScaleDataItem.PhCell2Edge == null || w.ScaleDataItem.PhCell2Edge.Count == 0)
                                {
                                    w.Data = "";
                                    continue;
                                }
                                // Both edges are sample indices here, not seconds, so the window
                                // arithmetic below is in samples.
                                int t1 = w.ScaleDataItem.PhCell1Edge[0];
                                int t2 = w.ScaleDataItem.PhCell2Edge[0];
                                if (skip_weight_result)
                                {
                                    int analize_start;
                                    int analize_end;
                                    if (check_mode)
                                    {
                                        // The window ends a setting counter before PhCell1. For t1
                                        // = 1000, setting 50 and measuring 100, it covers samples
                                        // 850 to 950.
                                        analize_start = t1 -
                                                        this._CheckSettings.StartWeightRefSettingCounter -
                                                        this._CheckSettings.StartWeightRefMeasuringCounter;
                                        analize_end = t1 -
                                                      this._CheckSettings.StartWeightRefSettingCounter;
                                    }
                                    else
                                    {
                                        // The window starts a setting counter after PhCell2. For
                                        // t2 = 2000, setting 50 and measuring 100, it covers
                                        // samples 2050 to 2150.
                                        analize_start = t2 + this._CheckSettings.StartWeightRefSettingCounter;
                                        analize_end = analize_start +
                                                      this._CheckSettings.StartWeightRefMeasuringCounter;
                                    }
                                    // The explicit sample window is passed with threshold use off
                                    // and a threshold of 0.
                                    result = w.ScaleDataItem.ComputeAverageDev(first_filter,
                                        false, 0,
                                        analize_start,
                                        analize_end,
                                        false, false);
                                }
                                else
                                {
                                    // This overload receives the counters and both edges instead
                                    // of a precomputed window.
                                    result = w.ScaleDataItem.ComputeAverageDev(first_filter,
                                        this._CheckSettings.SettingCounter,
                                        this._CheckSettings.MeasuringCounter,
                                        t1, t2, check_mode, check_start_that_point);
                                }

                                if (result != null)
                                {
                                    w.Data = "W " + result.Item1.ToString(DecimalsFormat, new CultureInfo("en")) +
                                             UnitString + " / σ " +
                                             result.Item2.ToString(DecimalsFormat, new CultureInfo("en")) + UnitString;
                                }
                                else
                                {
                                    w.Data = "";
                                }
                            }
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Redraws the chart with one line per selected weigh, or per weigh when init is true,
        /// which also selects them all. It adds the threshold, any horizontal lines and the
        /// photocell markers, then styles the axes and stores the view limits. With no weigh
        /// controls, or no visible filter, the chart is simply cleared.
        /// </summary>
        private void ShowOverlappedData(bool init, bool show_retriggered = false)
        {
            bool empty = true;

            // The cursor is hidden before the series are rebuilt.
            this.HideCursor();

            if (this.pnlWeighs.Controls.Count > 0)
            {
                // LastVisibleFilter decides whether anything is drawn and whether raw data is
                // used. LastFilterInChain gives the index passed to FilteredValue.
                int last_filter = this.LastVisibleFilter();
                if (last_filter >= 0)
                {
                    this.InitGraphic();
                    empty = false;
                    int first_filter = this.LastFilterInChain();
                    double xStep = 0;
                    Series series = null;
                    bool canShowThreshold = false;
                    bool canShowPhotocells = false;
                    double TLevel = 0;
                    double xData = -1;
                    // A time of -1 means no retriggered photocell time has been read yet.
                    double t1 = -1;
                    double t2 = -1;
                    // P1y1 and P1y2 become the lowest and highest retriggered values plotted, and
                    // give the vertical extent of the photocell markers.
                    double P1y1 = 0;
                    double P1y2 = 0;
                    bool P1Draw = false;
                    Color bgcolor = SystemColors.Control;
                    Color fgcolor = SystemColors.ControlText;
                    int numSamples = 0;
                    UWeigh fw = null;
                    // len becomes the longest AdcData among selected weighs and sets how many
                    // points the threshold and horizontal lines get.
                    int len = 0;

                    // The threshold is shown only with settings present, a nonzero ThresholdLevel
                    // and a level-trigger check mode.
                    if (this._CheckSettings == null || this._CheckSettings.ThresholdLevel == 0 ||
                        (this._CheckSettings.CheckMode != CheckSettings.eCheckMode.LevelPreTrigger &&
                         this._CheckSettings.CheckMode != CheckSettings.eCheckMode.LevelPostTrigger))
                        TLevel = 0;
                    else
                    {
                        canShowThreshold = true;
                        TLevel = this._CheckSettings.ThresholdLevel;
                    }



                    if (this._CheckSettings != null)
                    {
                        if (this._CheckSettings.CheckMode == CheckSettings.eCheckMode.Trigger2PhotocellsHigh ||
                            this._CheckSettings.CheckMode == CheckSettings.eCheckMode.Trigger2PhotocellsLow)
                        {
                            // Photocell markers need a photocell check mode, a non-negative
                            // setting counter and a positive measuring counter.
                            if (this._CheckSettings.SettingCounter >= 0 &&
                                this._CheckSettings.MeasuringCounter > 0) canShowPhotocells = true;
                        }
                    }

                    int cc = 0;
                    // Eighteen colours are cycled by position, so the nineteenth weigh reuses the
                    // first colour. cc advances for every UWeigh, plotted or not, so each weigh
                    // keeps the colour of its slot.
                    Color[] colors = new Color[]
                    {
                        Color.FromArgb(250, 0, 0), Color.FromArgb(0, 250, 0), Color.FromArgb(0, 0, 250),
                        Color.FromArgb(250, 250, 0), Color.FromArgb(250, 0, 250), Color.FromArgb(0, 250, 250),
                        Color.FromArgb(180, 0, 0), Color.FromArgb(0, 180, 0), Color.FromArgb(0, 0, 180),
                        Color.FromArgb(180, 180, 0), Color.FromArgb(180, 0, 180), Color.FromArgb(0, 180, 180),
                        Color.FromArgb(110, 0, 0), Color.FromArgb(0, 110, 0), Color.FromArgb(0, 0, 110),
                        Color.FromArgb(110, 110, 0), Color.FromArgb(110, 0, 110), Color.FromArgb(0, 110, 110)
                    };
                    string format = "";
                    string unitstring = "";
                    int rate = 0;
                    for (int i = 0; i < this.pnlWeighs.Controls.Count; i++)
                    {
                        if (this.pnlWeighs.Controls[i].GetType() == typeof(UWeigh))
                        {
                            UWeigh uweigh = (UWeigh) this.pnlWeighs.Controls[i];
                            // The label takes the same colour as the weigh's series, which ties
                            // the legend to the panel.
                            uweigh.SetLabelColor(true, colors[cc]);
                            ScaleData sd = uweigh.ScaleDataItem;
                            if (init)
                            {
                                uweigh.SetSelected(true);
                            }

                            // The control at index 0 clears the chart and provides the rate,
                            // format, unit and sample count used for every weigh. This assumes the
                            // first control is a UWeigh and that all weighs share these settings,
                            // which WeighsOverlapAllowed checks.
                            if (i == 0)
                            {
                                fw = uweigh;
                                this.crtGraphic.Series.Clear();
                                this.crtGraphic.Legends.Clear();
                                rate = sd.ScaleObj.Rate;
                                xStep = 1.0 / sd.ScaleObj.Rate;
                                format = sd.ScaleObj.GetWeightFormat(false);
                                unitstring = sd.ScaleObj.GetUnitString();
                                numSamples = sd.ScaleObj.NumSamples;
                            }

                            if (init || uweigh.IsSelected)
                            {

                                // Series names follow the control's panel position, so "Weight 3"
                                // is the third control even if earlier ones are not plotted.
                                series = this.crtGraphic.Series.Add("Weight " + (i + 1).ToString());
                                series.LegendText = "Weight " + (i + 1).ToString();
                                series.ChartType = SeriesChartType.Line;
                                series.Color = colors[cc];

                                double xr = 0;
                                // Only selected weighs extend len, so unselected ones plotted
                                // during init do not lengthen the reference lines.
                                if (uweigh.IsSelected && sd.AdcData.GetLength(0) > len)
                                    len = sd.AdcData.GetLength(0);

                                // X advances by 1/rate of the first weigh. At 1000 Hz, sample 250
                                // is drawn at 0.25 s.
                                for (int j = 0; j < sd.AdcData.GetLength(0); j++)
                                {
                                    double value = 0;

                                    // Retriggered data is used only when it was asked for and
                                    // either threshold or photocell display is active. Otherwise
                                    // the raw or filtered data is plotted.
                                    if ((canShowThreshold || canShowPhotocells) && show_retriggered)
                                    {
                                        value = sd.RetriggeredData[j, 1];
                                        // The photocell times come from the first weigh plotted,
                                        // since RetriggerPhotoCells gives all weighs the same
                                        // values.
                                        if (t1 < 0)
                                        {
                                            t1 = sd.RetriggeredPhCell1Time;
                                            t2 = sd.RetriggeredPhCell2Time;
                                        }

                                        // The first retriggered sample seeds both bounds, and
                                        // later samples widen them.
                                        if (!P1Draw)
                                        {
                                            P1Draw = true;
                                            P1y1 = sd.RetriggeredData[j, 1];
                                            P1y2 = sd.RetriggeredData[j, 1];
                                        }
                                        else if (sd.RetriggeredData[j, 1] < P1y1) P1y1 = sd.RetriggeredData[j, 1];
                                        else if (sd.RetriggeredData[j, 1] > P1y2) P1y2 = sd.RetriggeredData[j, 1];

                                    }
                                    else
                                    {
                                        // A last visible filter of 0 plots the raw weight; any
                                        // other value plots the filter output.
                                        if (last_filter == 0)
                                            value = sd.WeightData[j, 1];
                                        else
                                            value = sd.FilteredValue(first_filter, j);
                                    }

                                    series.Points.AddXY(xr, value);

                                    xr += xStep;
                                }
                            }

                            cc++;
                            cc %= colors.Length;
                        }
                    }

                    // Series with the threshold
                    if (canShowThreshold)
                    {
                        // The threshold is a flat line at TLevel across len samples.
                        Series thseries = this.crtGraphic.Series.Add("Threshold");
                        thseries.ChartType = SeriesChartType.Line;
                        thseries.Color = Color.Orange;
                        thseries.BorderWidth = 2;
                        xData = 0;
                        for (int j = 0; j < len; j++)
                        {
                            thseries.Points.AddXY(xData, TLevel);
                            xData += xStep;
                        }
                    }

                    // The null-conditional makes a null _HorizontalLine compare as false, so no
                    // lines are drawn.
                    if (this._HorizontalLine?.Count > 0)
                    {
                        for (int j = 0; j < this._HorizontalLine.Count; j++)
                        {
                            Series hlseries = this.crtGraphic.Series.Add("HLine_" + (j + 1).ToString());
                            hlseries.ChartType = SeriesChartType.Line;
                            hlseries.Color = Color.DarkGray;
                            hlseries.BorderWidth = 2;
                            xData = 0;
                            for (int jj = 0; jj < len; jj++)
                            {
                                hlseries.Points.AddXY(xData, this._HorizontalLine[j]);
                                xData += xStep;
                            }
                        }
                    }

                    // Series with the photocells threshold
                    if (canShowPhotocells && P1Draw)
                    {
                        Series p1series = this.crtGraphic.Series.Add("Photocell 1");
                        p1series.ChartType = SeriesChartType.Line;
                        p1series.Color = Color.Orange;
                        p1series.BorderWidth = 2;
                        p1series.Points.AddXY(t1, P1y1);
                        p1series.Points.AddXY(t1, P1y2);

                        Series p2series = this.crtGraphic.Series.Add("Photocell 2");
                        p2series.ChartType = SeriesChartType.Line;
                        p2series.Color = Color.Brown;
                        p2series.BorderWidth = 2;
                        p2series.Points.AddXY(t2, P1y1);
                        p2series.Points.AddXY(t2, P1y2);
                    }


                    this.EnableZoom(true);
                    this.EnableSelection(false);
                    this.DrawInterval();
                    // Above 1000 Hz a sample step is below a millisecond, so four decimals are
                    // used. At 2000 Hz the step is 0.0005 s.
                    this.crtGraphic.ChartAreas[0].AxisX.LabelStyle.Format = (rate > 1000) ? "0.0000" : "0.000";
                    this.crtGraphic.ChartAreas[0].AxisX.Title = "t [s]";
                    this.crtGraphic.ChartAreas[0].AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
                    this.crtGraphic.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.LightGray;
                    this.crtGraphic.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
                    this.crtGraphic.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = 0.05;
                    // Cursor movement snaps to a tenth of the axis interval.
                    this.crtGraphic.ChartAreas[0].CursorX.Interval = (this.crtGraphic.ChartAreas[0].AxisX.Interval / 10);
                    this.crtGraphic.ChartAreas[0].CursorX.LineColor = Color.Gold;
                    this.crtGraphic.ChartAreas[0].CursorX.LineWidth = 2;
                    this.crtGraphic.ChartAreas[0].AxisY.LabelStyle.Format = format;
                    this.crtGraphic.ChartAreas[0].AxisY.Title = String.Format("Weight [{0}]", unitstring);
                    this.crtGraphic.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.LightGray;
                    this.crtGraphic.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
                    this.crtGraphic.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
                    this.crtGraphic.ChartAreas[0].CursorY.Interval = (this.crtGraphic.ChartAreas[0].AxisY.Interval / 10);
                    this.crtGraphic.ChartAreas[0].CursorY.LineColor = Color.Gold;
                    this.crtGraphic.ChartAreas[0].CursorY.LineWidth = 2;
                    // Pending window messages are processed before the current view limits are
                    // copied into the _Graphic fields.
                    Application.DoEvents();
                    this._GraphicMinX = this.crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                    this._GraphicMaxX = this.crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMaximum;
                    this._GraphicMinY = this.crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMinimum;
                    this._GraphicMaxY = this.crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMaximum;
                }
            }

            // Without drawable data the chart is cleared instead of showing old series.
            if (empty)
            {
                this.crtGraphic.Series.Clear();
                this.crtGraphic.Legends.Clear();
            }
        }

        #region selection actions
        /// <summary>
        /// Moves, widens or narrows the time selection by multiplier samples, keeping it inside the
        /// recording and more than 2 samples wide. On a change it updates the check settings from
        /// the new cursors and redraws the interval. An action that would break a limit leaves both
        /// cursors untouched.
        /// </summary>
        private void ManageSelectionAction(eSelectionAction action, int multiplier)
        {
            // The condition holds only with the spectrum view unchecked and a time selection
            // present, so spectrum selections are never changed here.
            if ((!uchkSpectrum.Checked || this._SpectrumSelection == null) &&
                (!uchkSpectrum.Checked && this._TimeSelection != null))
            {
                UWeigh w = null;
                int nSamples = 0;
                // In overlap mode the length comes from the first panel control's WeighDataExt;
                // otherwise it comes from the selected weigh's WeightData.
                if (this.uchkOverlap.Checked)
                {
                    w = (UWeigh) this.pnlWeighs.Controls[0];
                    nSamples = w.ScaleDataItem.WeighDataExt.GetLength(0);
                }
                else
                {
                    w = this._SelectedWeigh;
                    nSamples = w.ScaleDataItem.WeightData.GetLength(0);
                }

                bool changed = false;
                // Cursor times are index × step. At Rate 1000, index 250 gives 0.25 s.
                double step = 1.0 / w.ScaleDataItem.ScaleObj.Rate;
                int mov = multiplier;
                int cursor1_index = 0;
                int cursor2_index = 0;
                double cursor1_value = 0;
                double cursor2_value = 0;
                switch (action)
                {
                    // Shifts both cursors left; only the left cursor is tested against 0.
                    case eSelectionAction.MoveLeft:
                        cursor1_index = this._TimeSelection.Cursor1Index - mov;
                        cursor1_value = cursor1_index * step;
                        // Each break before changed is set leaves the stored selection as it was,
                        // even though the new values were already computed.
                        if (cursor1_index < 0) break;
                        cursor2_index = this._TimeSelection.Cursor2Index - mov;
                        cursor2_value = cursor2_index * step;
                        changed = true;
                        this._TimeSelection.Cursor1Value = cursor1_value;
                        this._TimeSelection.Cursor1Index = cursor1_index;
                        this._TimeSelection.Cursor2Value = cursor2_value;
                        this._TimeSelection.Cursor2Index = cursor2_index;
                        break;
                    // Moves only the left cursor outwards, stopping at index 0.
                    case eSelectionAction.ExpandLeft:
                        cursor1_index = this._TimeSelection.Cursor1Index - mov;
                        cursor1_value = cursor1_index * step;
                        if (cursor1_index < 0) break;
                        changed = true;
                        this._TimeSelection.Cursor1Value = cursor1_value;
                        this._TimeSelection.Cursor1Index = cursor1_index;
                        break;
                    // Moves the left cursor inwards. For cursors 10 and 13 with a step of 1, the
                    // new gap is |13 - 11| = 2, so the action is refused.
                    case eSelectionAction.NarrowLeft:
                        cursor1_index = this._TimeSelection.Cursor1Index + mov;
                        cursor1_value = cursor1_index * step;
                        if (Math.Abs(this._TimeSelection.Cursor2Index - cursor1_index) <= 2) break;
                        changed = true;
                        this._TimeSelection.Cursor1Value = cursor1_value;
                        this._TimeSelection.Cursor1Index = cursor1_index;
                        break;
                    // Shifts both cursors right; only the right cursor is tested against nSamples.
                    case eSelectionAction.MoveRight:
                        cursor2_index = this._TimeSelection.Cursor2Index + mov;
                        cursor2_value = cursor2_index * step;
                        if (cursor2_index >= nSamples) break;
                        cursor1_index = this._TimeSelection.Cursor1Index + mov;
                        cursor1_value = cursor1_index * step;
                        changed = true;
                        this._TimeSelection.Cursor1Value = cursor1_value;
                        this._TimeSelection.Cursor1Index = cursor1_index;
                        this._TimeSelection.Cursor2Value = cursor2_value;
                        this._TimeSelection.Cursor2Index = cursor2_index;
                        break;
                    // Moves only the right cursor outwards, staying below nSamples.
                    case eSelectionAction.ExpandRight:
                        cursor2_index = this._TimeSelection.Cursor2Index + mov;
                        cursor2_value = cursor2_index * step;
                        if (cursor2_index >= nSamples) break;
                        changed = true;
                        this._TimeSelection.Cursor2Value = cursor2_value;
                        this._TimeSelection.Cursor2Index = cursor2_index;
                        break;
                    // Moves the right cursor inwards, refused once the gap would be 2 or less.
                    case eSelectionAction.NarrowRight:
                        cursor2_index = this._TimeSelection.Cursor2Index - mov;
                        cursor2_value = cursor2_index * step;
                        if (Math.Abs(this._TimeSelection.Cursor1Index - cursor2_index) <= 2) break;
                        changed = true;
                        this._TimeSelection.Cursor2Value = cursor2_value;
                        this._TimeSelection.Cursor2Index = cursor2_index;
                        break;
                    // Moves both cursors inwards. For cursors 10 and 16 with a step of 2, they
                    // become 12 and 14 with a gap of 2, so the action is refused.
                    case eSelectionAction.NarrowIn:
                        cursor1_index = this._TimeSelection.Cursor1Index + mov;
                        cursor1_value = cursor1_index * step;
                        cursor2_index = this._TimeSelection.Cursor2Index - mov;
                        cursor2_value = cursor2_index * step;
                        if (Math.Abs(cursor2_index - cursor1_index) <= 2) break;
                        changed = true;
                        this._TimeSelection.Cursor1Value = cursor1_value;
                        this._TimeSelection.Cursor1Index = cursor1_index;
                        this._TimeSelection.Cursor2Value = cursor2_value;
                        this._TimeSelection.Cursor2Index = cursor2_index;
                        break;
                    // Moves both cursors outwards; the whole action is refused if either would
                    // leave the recording.
                    case eSelectionAction.ExpandOut:
                        cursor1_index = this._TimeSelection.Cursor1Index - mov;
                        cursor1_value = cursor1_index * step;
                        cursor2_index = this._TimeSelection.Cursor2Index + mov;
                        cursor2_value = cursor2_index * step;
                        if (cursor1_index < 0 || cursor2_index >= nSamples) break;
                        changed = true;
                        this._TimeSelection.Cursor1Value = cursor1_value;
                        this._TimeSelection.Cursor1Index = cursor1_index;
                        this._TimeSelection.Cursor2Value = cursor2_value;
                        this._TimeSelection.Cursor2Index = cursor2_index;
                        break;
                }

                if (changed)
                {
                    // The check settings follow the selection only when a check mode is active.
                    if (this._CheckSettings != null && this._CheckSettings.CheckMode != CheckSettings.eCheckMode.None)
                    {
                        UWeigh CheckWeigh = null;
                        // In overlap mode the first selected weigh is used; CheckWeigh stays null
                        // if none is selected.
                        if (this.uchkOverlap.Checked)
                        {
                            for (int i = 0; i < this.pnlWeighs.Controls.Count; i++)
                            {
                                if (this.pnlWeighs.Controls[i].GetType() == typeof(UWeigh))
                                {
                                    UWeigh uw = (UWeigh) this.pnlWeighs.Controls[i];
                                    if (uw.IsSelected)
                                    {
                                        CheckWeigh = (UWeigh) this.pnlWeighs.Controls[i];
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            CheckWeigh = this._SelectedWeigh;
                        }

                        // Inside this branch the conditional always yields
                        // uchkZeroSelection.Checked, because its test repeats the enclosing one.
                        this.CheckSettingsFromTimeSelection(CheckWeigh, this._TimeSelection.Cursor1Value,
                            this._TimeSelection.Cursor2Value,
                            this._TimeSelection.Cursor1Index, this._TimeSelection.Cursor2Index,
                            (this._CheckSettings != null && this._CheckSettings.CheckMode != CheckSettings.eCheckMode.None)
                                ? this.uchkZeroSelection.Checked
                                : false);
                    }

                    this.DrawInterval();
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when the panel holds 2 to MAX_OVERLAPPED_WEIGHS controls and every
        /// UWeigh matches the first one in rate, unit and decimals. With show_error true, the first
        /// mismatch found is reported in a message box.
        /// </summary>
        private bool WeighsOverlapAllowed(bool show_error = true)
        {
            bool allowed = false;
            bool first = true;
            int rate = 0;
            eUnit unit = eUnit.kg;
            int decimals = 0;
            // The count covers every control in the panel, not only UWeigh instances.
            if (this.pnlWeighs.Controls.Count > 1 && this.pnlWeighs.Controls.Count <= this.MAX_OVERLAPPED_WEIGHS)
            {
                allowed = true;
                foreach (Control c in this.pnlWeighs.Controls)
                {
                    if (c.GetType() == typeof(UWeigh))
                    {
                        UWeigh uweigh = (UWeigh) c;
                        if (first)
                        {
                            first = false;
                            rate = uweigh.ScaleDataItem.ScaleObj.Rate;
                            unit = uweigh.ScaleDataItem.ScaleObj.Unit;
                            decimals = uweigh.ScaleDataItem.ScaleObj.Decimals;
                        }
                        else
                        {
                            // Rate is checked first, then unit, then decimals. The first mismatch
                            // ends the loop, so at most one message is shown.
                            if (rate != uweigh.ScaleDataItem.ScaleObj.Rate)
                            {
                                allowed = false;
                                if (!show_error) break;
                                // The dictionary text is looked up by key, with the English string
                                // given as the fallback text.
                                MessageBox.Show(this._Dictionary.Text("NO_OVERLAP_RATE_ERROR", "Weighs have diferent rates"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }

                            if (unit != uweigh.ScaleDataItem.ScaleObj.Unit)
                            {
                                allowed = false;
                                if (!show_error) break;
                                MessageBox.Show(this._Dictionary.Text("NO_OVERLAP_UNIT_ERROR", "Weighs have diferent unit"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }

                            if (decimals != uweigh.ScaleDataItem.ScaleObj.Decimals)
                            {
                                allowed = false;
                                if (!show_error) break;
                                MessageBox.Show(this._Dictionary.Text("NO_OVERLAP_DEC_ERROR", "Weighs have diferent decimals"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }
                        }
                    }
                }
            }

            return allowed;
        }

        /// <summary>
        /// Returns the filters of the enabled chain entries in chain order, built by each entry's
        /// GetFilter. A null or empty chain gives an empty list.
        /// </summary>
        public List<TFilter> GetFilters()
        {
            List<TFilter> fltrs = new List<TFilter>();
            if (this._FilterChain != null && this._FilterChain.Count > 0)
            {
                for (int i = 0; i < this._FilterChain.Count; i++)
                {
                    if (this._FilterChain[i].FilterEnabled)
                    {
                        TFilter c = this._FilterChain[i].GetFilter();
                        fltrs.Add(c);
                    }
                }
            }

            return fltrs;
        }

        public int GetFirstUnstableFilter()
        {
            // Returns the stored _FirstUnstableFilter value unchanged.
            return this._FirstUnstableFilter;
        }

        public List<LanguagePair> GetLastUnstableFiltername()
        {
            // Returns the language pairs held in _FirstUnstableFilterName.
            return this._FirstUnstableFilterName;
        }

        private void utxtThreshold_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter arrives as a carriage return; it triggers RefreshShow(false) so a typed
            // threshold is applied.
            if (e.KeyChar == '\r')
            {
                this.RefreshShow(false);
            }
        }

        /// <summary>
        /// Begins a repeating selection action. The action, a step of 1 and the start time are kept
        /// in fields, one step is applied at once, and then tmrSelectionAction is enabled.
        /// </summary>
        private void StartSelectionAction(eSelectionAction action)
        {
            // A spectrum selection also passes this test, but ManageSelectionAction then changes
            // nothing, because it handles only the time selection.
            if ((uchkSpectrum.Checked && this._SpectrumSelection != null) ||
                (!uchkSpectrum.Checked && this._TimeSelection != null))
            {
                _SelectionAction = action;
                _SelectionActionStep = 1;
                // The first step runs immediately so a short click still moves the selection once.
                this.ManageSelectionAction(_SelectionAction, _SelectionActionStep);
                _SelectionActionStartTime = DateTime.Now;
                this.tmrSelectionAction.Enabled = true;
            }
        }

        /// <summary>
        /// Disabling the timer ends the repetition; the action fields keep their last values.
        /// </summary>
        private void StopSelectionAction()
        {
            this.tmrSelectionAction.Enabled = false;
        }

        #region interface events

        private void btnExpandSx_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing the button starts widening the selection to the left.
            this.StartSelectionAction(eSelectionAction.ExpandLeft);
        }

        private void btnExpandSx_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the button stops the repeating action.
            this.StopSelectionAction();
        }

        #endregion
    }
}
