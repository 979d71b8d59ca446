/*
 * Hosts the analysis page for recorded weighing data. Setting ScaleObj takes a private copy of a
 * scale configuration, loads the board's rates and maps its filter list onto a fixed chain of up
 * to four filter controls. One background worker re-applies filters and computes spectra for a
 * weigh. A second worker splits the selected weigh's recording into separate weighs using two
 * weight thresholds. The chart supports mouse-wheel zoom around the pointer and X-range selection.
 * The Load handler must run before ScaleObj or SetFilters is used, because it builds the filter
 * chain those members index into.
 */
using AForge.Math;
using TallaLin;
using TallaLin.Dictionary;
using TallaLin.Filters;
using TallaLin.Hardware;
using TallaLin.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XSpeedTool
{
    /// <summary>
    /// Pagina di acquisizione pesate libere
    /// </summary>
    public partial class UAnalysis : UTool
    {
        /// <summary>
        /// Bit flags that can be combined; ALL is RATE | FILTERS | FILTER_CHAIN (1 + 2 + 4 = 7).
        /// </summary>
        [Flags]
        public enum eShowData : uint
        {
            NONE = 0,
            RATE = 1,
            FILTERS = 2,
            FILTER_CHAIN = 4,
            ALL = 7
        }
        private const string DATA_TYPE_WEIGH = "DTWeigh";
        private const string DATA_TYPE_FILTER = "DTFilter";
        #region define delegates
        /// <summary>
        /// Notifications raised toward the hosting tool. Their raising code lies outside this part,
        /// except EndSplit, which OnEndSplit raises.
        /// </summary>
        public event StartCaptureEvent StartCapture;
        public event StopCaptureEvent StopCapture;
        public event SendAdcFiltersEvent SendAdcFilters;
        public event ReceiveAdcFiltersEvent ReceiveAdcFilters;
        public event SendCheckConfigurationEvent SendCheckConfiguration;
        public event ReceiveCheckConfigurationEvent ReceiveCheckConfiguration;
        /// <summary>
        /// These three are plain delegate fields, not events, so any holder of the control can
        /// assign or invoke them directly.
        /// </summary>
        public ShowCheckSettingsEvent ShowCheckSettings;
        public ShowSplitThresholdsEvent ShowSplitThresholds;
        public EndSplitEvent EndSplit;

        public event StartComputationEvent StartComputation;
        public event EndComputationEvent EndComputation;
        public event ProgressValueChangeEvent ProgressValueChange;
        #endregion

        #region variables
        int MAX_OVERLAPPED_WEIGHS = 18;

        /// <summary>
        /// The four filter controls in slot order, filled in the Load handler.
        /// </summary>
        List<TallaLin.Filters.UFilter> _UFilters;

        private eWeighsFiltersActive _WeighsFiltersActive;

        private eCaptureState _CaptureState;

        Capture.eCapturetype _CaptureType;
        double _CaptureData1;
        double _Capturedata2;
        double _CapturingTime;
        TallaLin.ScaleData _CapturingData;
        TallaLin.Scale _ScaleObj;
        System.Windows.Forms.DataVisualization.Charting.Series _CapturingSeries;
        int _LastId;
        int _LastFilterId;
        UWeigh _SelectedWeigh;

        int _CursorIndex = -1;
        /// <summary>
        /// Number of filter slots shown; LoadFilters builds only slots with index below this value.
        /// </summary>
        int _MaxFilters = Config.MAX_FILTERS;
        /// <summary>
        /// Filter objects linked to the visible slots, rebuilt together with _FilterChain by
        /// LoadFilters.
        /// </summary>
        List<TallaLin.Filters.TFilter> _Filters;
        /// <summary>
        /// Filter controls in slot order: index 0 is the low-pass, 1 the Kalman, and 2 and 3 the
        /// notches. A slot exists only if all lower slots exist, so a list index always equals the
        /// slot number.
        /// </summary>
        List<TallaLin.Filters.UFilter> _FilterChain;

        double _TimeInterval;
        double _WeightInterval;

        SelectionCursor _TimeSelection;
        SelectionCursor _SettingTimeSelection;
        SelectionCursor _ZeroTimeSelection;
        SelectionCursor _SettingZeroTimeSelection;
        SelectionCursor _SpectrumSelection;

        bool _CaptureEnabled;
        /// <summary>
        /// Set by the split worker when CreateData refuses a segment; passed to EndSplit when the
        /// worker completes.
        /// </summary>
        bool _SplitStopped;

        private System.ComponentModel.BackgroundWorker _BgdWorker = new BackgroundWorker();
        private System.ComponentModel.BackgroundWorker _SplitWorker = new BackgroundWorker();
        /// <summary>
        /// Default board used until SetBoard replaces it; LoadFilters reads its first available
        /// rate.
        /// </summary>
        private TallaLin.Hardware.Board _Board = TallaLin.Hardware.Boards.GetBoard(24, false, 0);

        UWeigh _WorkingItem;
        /// <summary>
        /// When false, completion of the computation worker raises no EndComputation notification.
        /// </summary>
        bool _NeedEndCompuation;
        bool _IsDemo;
        bool _ZoomEnabled;
        bool _SelectionEnabled;
        bool _GraphicMoving;
        bool _StartMoveGraphic;
        double _StartGraphicMinX;
        double _StartGraphicMaxX;
        double _CurrentGraphixMinX;
        double _StartGraphicMinY;
        double _StartGraphicMaxY;
        double _CurrentGraphixMinY;
        Point _GraphicMovePoint;

        /// <summary>
        /// True while the chart shows its full extent; the wheel handler and InitGraphic keep it up
        /// to date.
        /// </summary>
        bool _GraphicZoom1x;
        /// <summary>
        /// Full data bounds; wheel zoom that would reach past them resets the view instead.
        /// </summary>
        double _GraphicMinX;
        double _GraphicMaxX;
        double _GraphicMinY;
        double _GraphicMaxY;

        bool _EnSelGuiDisabled;

        TallaLin.Scale.CheckSettings _CheckSettings;
        /// <summary>
        /// One-shot flag: when true, the next ScaleObj assignment keeps the current check settings,
        /// then clears the flag.
        /// </summary>
        bool _IgnoreCheckSettings;

        eSelectionAction _SelectionAction;
        DateTime _SelectionActionStartTime;
        int _SelectionActionStep;

        Font _ToolButtonsFont;

        /// <summary>
        /// Reference lines for the chart; holds the package weight when CheckSettings has a
        /// positive one.
        /// </summary>
        List<double> _HorizontalLine;
        /// <summary>
        /// Index returned by GetFirstUnstableFilter in the computation worker; when positive,
        /// _FirstUnstableFilterName holds the name at that index minus one.
        /// </summary>
        int _FirstUnstableFilter;
        List<LanguagePair> _FirstUnstableFilterName;

        eShowData _ShowData;
        #endregion
        /// <summary>
        /// Configuration under analysis. The setter also drives board, rate, filter-chain and
        /// check-settings state of the page.
        /// </summary>
        public TallaLin.Scale ScaleObj
        {
            get
            {
                return _ScaleObj;
            }
            set
            {
                // The stored object is a clone, so later changes by the caller to the passed
                // instance do not reach this page.
                _ScaleObj = TallaLin.Util.CloneObject.Clone<TallaLin.Scale>(value); //clone cio per la post-analisi
                
                // Scale operative mode counts as one channel; any other mode uses the scale's
                // total channel count to select the rate list.
                int total_channels;
                if (_ScaleObj.Operativemode == TallaLin.Scale.eOperativeMode.Scale)
                    total_channels = 1;
                else
                    total_channels = _ScaleObj.TotalChannels();
                // Replaces the board and reloads the rate combo before SetRate searches it.
                SetBoard(_ScaleObj.HwInfoData.ScaleBoard,total_channels);

                //Rate
                int rate = _ScaleObj.SelectedRate;
                // Selects the combo entry whose ExternalRate equals the scale's rate, or clears
                // the selection if none matches.
                SetRate(rate);

                //Filters
                bool[] assigned = new bool[4] { false,false,false,false };
                // Check applications take their filters from Filter, others from AdcFilter; a null
                // list leaves every slot unassigned, so all present slots get disabled below.
                System.Collections.Generic.List<TFilter> lv;
                // The branch decides which of the two stored lists feeds the filter chain.
                if (_ScaleObj.CheckApplication)
                    lv = _ScaleObj.Filter;
                else
                    lv = _ScaleObj.AdcFilter;
                if (lv!=null)
                for (int i=0; i < lv.Count; i++)
                {
                    // Each recognised id enables one slot and copies the filter's first parameter
                    // into it. "AT" and unknown ids change nothing.
                    switch (lv[i].Id)
                    {
                        case "AT":
                            break;
                        // The low-pass goes to slot 0, matching the filter LoadFilters links
                        // there.
                        case "LP":
                            _FilterChain[0].FilterEnabled = true;
                            _FilterChain[0].FilterValue = lv[i].Parameters[0].Value;
                            assigned[0] = true;
                            break;
                        // The Kalman goes to slot 1, matching the filter LoadFilters links there.
                        case "KL":
                            _FilterChain[1].FilterEnabled = true;
                            _FilterChain[1].FilterValue = lv[i].Parameters[0].Value;
                            assigned[1] = true;
                            break;
                        // The first "NT" fills slot 2 and the second fills slot 3; a third would
                        // overwrite slot 3. Example: [LP 3, NT 50, NT 100] gives slot 0 = 3, slot
                        // 2 = 50, slot 3 = 100, and slot 1 is disabled below.
                        case "NT":
                            if (assigned[2])
                            {
                                _FilterChain[3].FilterEnabled = true;
                                _FilterChain[3].FilterValue = lv[i].Parameters[0].Value;
                                assigned[3] = true;
                            }
                            else
                            {
                                _FilterChain[2].FilterEnabled = true;
                                _FilterChain[2].FilterValue = lv[i].Parameters[0].Value;
                                assigned[2] = true;
                            }
                            break;
                    }
                }
                // Slots not named in the list are switched off. The i < _MaxFilters test keeps the
                // index inside _FilterChain, which holds only _MaxFilters entries.
                for (int i=0; i < 4; i++)
                    if (!assigned[i] && i < _MaxFilters)
                        _FilterChain[i].FilterEnabled = false;

                //Check settings
                if (!_IgnoreCheckSettings && _ScaleObj.CheckApplication && _ScaleObj.CheckSettingsValue!=null)
                {
                    // Assigns the field rather than the CheckSettings property, so _HorizontalLine
                    // is not rebuilt and no refresh runs here.
                    _CheckSettings = _ScaleObj.CheckSettingsValue;
                    // Both branches leave the zero-selection box enabled; it is forced unchecked
                    // only when the reference weight is not computed.
                    if (_ScaleObj.CheckRefWeightComputation)
                    {
                        uchkZeroSelection.Enabled = true;
                    }
                    else
                    {
                        uchkZeroSelection.Checked = false;
                        uchkZeroSelection.Enabled = true;
                    }
                }

                // Reset in every case, so the ignore request covers only this one assignment.
                _IgnoreCheckSettings = false;
            }
        }

        /// <summary>
        /// Applies a filter list to the chain with the same id-to-slot mapping as the ScaleObj
        /// setter, without touching board, rate or check settings. A null list disables every
        /// present slot.
        /// </summary>
        public void SetFilters(List<TallaLin.Filters.TFilter> filter_list)
        {
            bool[] assigned = new bool[4] { false, false, false, false };
            if (filter_list != null)
            for (int i = 0; i < filter_list.Count; i++)
            {
                // "LP" → slot 0, "KL" → slot 1, first "NT" → slot 2, later "NT" → slot 3; "AT" and
                // other ids are skipped.
                switch (filter_list[i].Id)
                {
                    case "AT":
                        break;
                    case "LP":
                        _FilterChain[0].FilterEnabled = true;
                        _FilterChain[0].FilterValue = filter_list[i].Parameters[0].Value;
                        assigned[0] = true;
                        break;
                    case "KL":
                        _FilterChain[1].FilterEnabled = true;
                        _FilterChain[1].FilterValue = filter_list[i].Parameters[0].Value;
                        assigned[1] = true;
                        break;
                    case "NT":
                        if (assigned[2])
                        {
                            _FilterChain[3].FilterEnabled = true;
                            _FilterChain[3].FilterValue = filter_list[i].Parameters[0].Value;
                            assigned[3] = true;
                        }
                        else
                        {
                            _FilterChain[2].FilterEnabled = true;
                            _FilterChain[2].FilterValue = filter_list[i].Parameters[0].Value;
                            assigned[2] = true;
                        }
                        break;
                }
            }
            // Disables every existing slot the list did not fill; the bound keeps the index within
            // _FilterChain.
            for (int i = 0; i < 4; i++)
                if (!assigned[i] && i < _MaxFilters)
                    _FilterChain[i].FilterEnabled = false;
        }

        /// <summary>
        /// Check settings used for the chart. Setting them rebuilds the horizontal reference line
        /// and redraws.
        /// </summary>
        public TallaLin.Scale.CheckSettings CheckSettings
        {
            get {
                return _CheckSettings; 
            } 
            set {
                _CheckSettings = value;

                // The old line is dropped first, so null settings or a non-positive package weight
                // leave no line. The list stays null if it was never created.
                if (_HorizontalLine != null)
                    _HorizontalLine.Clear();

                // Only a positive package weight produces a line. Example: PackageWeight 250 gives
                // _HorizontalLine = [250].
                if (_CheckSettings!=null && _CheckSettings.PackageWeight>0)
                {
                    if (_HorizontalLine == null)
                        _HorizontalLine = new List<double>();
                    _HorizontalLine.Add(_CheckSettings.PackageWeight);
                }

                // Redraws the chart so the new reference line takes effect.
                RefreshShow(false);
            }
        }

        /// <summary>
        /// Only builds the controls; workers, chart, rates and filters are set up later in the Load
        /// handler.
        /// </summary>
        public UAnalysis()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the control loads. It wires both workers, resets the chart, loads texts,
        /// rates and filter slots, and hooks wheel zoom.
        /// </summary>
        private void UAnalysis_Load(object sender, EventArgs e)
        {
            // Handlers are attached here, so RunWorkerAsync on either worker must not be called
            // before Load.
            _BgdWorker.DoWork += _BgdWorker_DoWork;
            _BgdWorker.RunWorkerCompleted += _BgdWorker_RunWorkerCompleted;

            _SplitWorker.DoWork += _SplitWorker_DoWork;
            _SplitWorker.RunWorkerCompleted += _SplitWorker_RunWorkerCompleted;

            InitGraphic();
            LoadTexts();

            // Fixed list of all four filter controls, independent of how many slots _MaxFilters
            // makes visible.
            _UFilters = new List<TallaLin.Filters.UFilter>();
            _UFilters.Add(uFilter1);
            _UFilters.Add(uFilter2);
            _UFilters.Add(uFilter3);
            _UFilters.Add(uFilter4);

            // Rates are loaded for the scale's total channels when a non-Scale configuration is
            // already set, otherwise for one channel.
            if (_ScaleObj!=null && _ScaleObj.Operativemode != TallaLin.Scale.eOperativeMode.Scale)
            {
                LoadRates(_ScaleObj.TotalChannels());
            }
            else
            {
                LoadRates(1);
            }
            // Builds _Filters and _FilterChain; the ScaleObj setter and SetFilters index into
            // _FilterChain, so they depend on this having run.
            LoadFilters();

            _CenteredOn = pnlGraphic;
            this.crtGraphic.MouseWheel += CrtGraphic_MouseWheel;
        }

        /// <summary>
        /// Raises EndSplit with whether the split ended early because CreateData refused a segment.
        /// </summary>
        private void OnEndSplit()
        {
            if (EndSplit != null)
                EndSplit(this, _SplitStopped);
        }

        /// <summary>
        /// Runs after the split worker finishes, so EndSplit is raised once per split run.
        /// </summary>
        private void _SplitWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OnEndSplit();
        }

        /// <summary>
        /// Walks the selected weigh's samples and cuts them into separate weighs. A weigh is a
        /// stretch that starts below threshold_down, rises above threshold_up and falls back below
        /// threshold_down. It ends when the weight rises above threshold_up again.
        /// </summary>
        private void _SplitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Expected argument: [threshold_up double, threshold_down double, max_weighs int,
            // stop_weighs int]. Any other shape makes the worker do nothing and report no stop.
            object[] array = (object[])e.Argument;
            if (array != null && array.Length >= 4 && 
                array[0].GetType() == typeof(double) && array[1].GetType() == typeof(double)
                && array[2].GetType() == typeof(int)
                && array[3].GetType() == typeof(int))
            {
                // stop_weighs 0 means no limit on the number of completed weighs.
                double threshold_up = (double)array[0];
                double threshold_down = (double)array[1];
                int max_weighs = (int)array[2];
                int stop_weighs = (int)array[3];

                // State machine cursor: idle waits for the first drop below threshold_down, then
                // the under_th_pre, over_th and under_th_post states follow one weigh.
                int sample_index = 0;
                eSplitState state = eSplitState.idle;

                // ADC values collected for the weigh being built; created on the first drop below
                // threshold_down.
                List<int> pre_list = null;
                int stop_sample_index = -1;
                // Counts segments found, starting at 1; it also forms the "WT n" name given to
                // created data.
                int weigh_index = 1;

                int completed_weighs = 0;

                System.Windows.Forms.Application.DoEvents();
                _SplitStopped = false;

                // With a non-empty filter chain the thresholds are compared against the output of
                // the chain's last filter; otherwise against raw weight data.
                bool use_raw = true;
                int last_funter_index = 0;
                if (_SelectedWeigh.ScaleDataItem.FilterChain != null && _SelectedWeigh.ScaleDataItem.FilterChain.Count > 0)
                {
                    last_funter_index = _SelectedWeigh.ScaleDataItem.FilterChain.Count - 1;
                    use_raw = false;
                }

                // Stops at the end of the recording, on a CreateData refusal, or once stop_weighs
                // weighs are completed.
                while (sample_index < this._SelectedWeigh.ScaleDataItem.ScaleObj.NumSamples 
                    && state != eSplitState.stop 
                    && (stop_weighs == 0 || completed_weighs < stop_weighs))
                {
                    // Column 1 of each data array is read; ADC values are truncated to int before
                    // being stored in pre_list.
                    int adc = (int)_SelectedWeigh.ScaleDataItem.AdcData[sample_index, 1];
                    double weight = _SelectedWeigh.ScaleDataItem.WeightData[sample_index, 1];
                    if (!use_raw)
                        weight = _SelectedWeigh.ScaleDataItem.FilteredValue(last_funter_index, sample_index);
                    switch (state)
                    {
                        // Samples before the first drop below threshold_down are ignored and never
                        // added to any weigh.
                        case eSplitState.idle:
                            if (weight < threshold_down)
                            {
                                state = eSplitState.under_th_pre;
                                pre_list = new List<int>();
                            }
                            break;
                        // Low samples before the rise are kept as the leading part of the weigh.
                        case eSplitState.under_th_pre:
                            pre_list.Add(adc);
                            if (weight > threshold_up)
                            {
                                state = eSplitState.over_th;
                            }
                            break;
                        // Remembers the sample where the weight drops again; the next weigh
                        // restarts from there.
                        case eSplitState.over_th:
                            pre_list.Add(adc);
                            if (weight < threshold_down)
                            {
                                state = eSplitState.under_th_post;
                                stop_sample_index = sample_index;
                            }
                            break;
                        // Low samples after the weigh are appended until the weight rises above
                        // threshold_up, which closes the segment.
                        case eSplitState.under_th_post:
                            if ((weight > threshold_up))
                            {
                                // While weigh_index is below max_weighs the || short-circuits, so
                                // CreateData is not called and the segment only advances the
                                // counter. Example: max_weighs 3 skips segments 1 and 2 and
                                // creates "WT 3". When CreateData runs and returns false, the
                                // split stops.
                                if (max_weighs > weigh_index ||
                                    CreateData(_SelectedWeigh.ScaleDataItem.ScaleObj, pre_list, _SelectedWeigh.ScaleDataItem.CaptureSettings,
                                    new List<int>(), new List<int>(), false, "WT " + weigh_index.ToString()))
                                {
                                    // Only segments that went through CreateData count toward
                                    // stop_weighs.
                                    if (max_weighs <= weigh_index)
                                        completed_weighs++;
                                    weigh_index++;
                                    if (stop_sample_index >= 0)
                                    {
                                        // Rewinds to the drop sample, and continue skips the
                                        // increment. The low stretch between two weighs therefore
                                        // becomes the tail of one weigh and the head of the next.
                                        sample_index = stop_sample_index;
                                        stop_sample_index = -1;
                                        state = eSplitState.under_th_pre;
                                        pre_list = new List<int>();
                                        continue;
                                    }
                                }
                                else
                                {
                                    // A refused segment ends the loop and marks the split as
                                    // stopped.
                                    state = eSplitState.stop;
                                }
                            }
                            else
                            {
                                // Still below threshold_up, so the sample belongs to the tail of
                                // the current weigh.
                                pre_list.Add(adc);
                            }
                            break;
                    }
                    sample_index++;
                }

                // A weigh still open when the recording ends is created as well, if the skip count
                // is reached and the stop limit allows. Its CreateData result is not checked.
                if (state == eSplitState.under_th_post && weigh_index >= max_weighs)
                {
                    if (stop_weighs == 0 || completed_weighs < stop_weighs)
                    {
                        CreateData(_SelectedWeigh.ScaleDataItem.ScaleObj, pre_list, _SelectedWeigh.ScaleDataItem.CaptureSettings,
                            new List<int>(), new List<int>(), false, "WT " + weigh_index.ToString());
                    }
                }

                // Only a CreateData refusal sets the stopped flag; running out of samples or
                // hitting stop_weighs does not.
                if (state == eSplitState.stop)
                {
                    _SplitStopped = true;
                }
            }
        }

        /// <summary>
        /// evento mouse wheel grafico
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CrtGraphic_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel zoom acts only with a selected weigh, or in overlap mode with at least one
            // selected weigh, and only when zoom is enabled. Any exception from the chart calls is
            // caught and ignored.
            if (_SelectedWeigh != null || (uchkOverlap.Checked && GetSelectedWeighs() > 0))
            {
                if (_ZoomEnabled)
                {
                    // Reads the visible axis ranges and converts the pointer position into axis
                    // values.
                    try
                    {
                        //Area
                        double wx1 = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                        double wx2 = crtGraphic.ChartAreas[0].AxisX.ScaleView.ViewMaximum;
                        double wy1 = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMinimum;
                        double wy2 = crtGraphic.ChartAreas[0].AxisY.ScaleView.ViewMaximum;
                        double mx = crtGraphic.ChartAreas[0].AxisX.PixelPositionToValue(e.X);
                        double my = crtGraphic.ChartAreas[0].AxisY.PixelPositionToValue(e.Y);
                        // A pointer outside the visible range leaves the zoom unchanged.
                        if (mx < wx1 || mx > wx2 || my < wy1 || my > wy2)
                        {
                            if (frmDebugConsole.DEBUG_CONSOLE)
                                frmDebugConsole.AddConsoleMessage("Mouse out of graphic area");
                            return;
                        }

                        // Each notch scales the view by 1.5; a positive delta uses 1/1.5 and zooms
                        // in.
                        double ratio = 1.5;
                        if (e.Delta > 0)
                            ratio = (double)1 / ratio;

                        // Scales each distance from the pointer so the value under the pointer
                        // stays fixed. Example: view 0..10, pointer 4, zoom in: 4 − 4·(2/3) ≈ 1.33
                        // and 4 + 6·(2/3) = 8.
                        double zx1 = mx - (mx - wx1) * ratio;
                        double zx2 = mx + (wx2 - mx) * ratio;
                        double zy1 = my - (my - wy1) * ratio;
                        double zy2 = my + (wy2 - my) * ratio;

                        // Only the X bounds are tested. If the new range would pass the full data
                        // extent, the view resets to the full extent on both axes; for example,
                        // zooming out from 0..10 at pointer 4 gives −2, below a minimum of 0.
                        if (zx1 < _GraphicMinX || zx2 > _GraphicMaxX)
                        {
                            _GraphicZoom1x = true;
                            crtGraphic.ChartAreas[0].AxisX.ScaleView.ZoomReset(int.MaxValue);
                            crtGraphic.ChartAreas[0].AxisY.ScaleView.ZoomReset(int.MaxValue);

                        }
                        else
                        {
                            // Both axes are zoomed to the new range.
                            _GraphicZoom1x = false;
                            crtGraphic.ChartAreas[0].AxisX.ScaleView.Zoom(zx1, zx2);
                            crtGraphic.ChartAreas[0].AxisY.ScaleView.Zoom(zy1, zy2);
                        }

                        if (frmDebugConsole.DEBUG_CONSOLE)
                            frmDebugConsole.AddConsoleMessage(e.Delta > 0 ? "Zoom in" : "Zoom out");
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Right end of the X axis for the selected weigh; _SelectedWeigh must not be null.
        /// </summary>
        private double CurrentGraphicSeriesMaxX()
        {
            // A spectrum ends at half the sample rate, the Nyquist limit of a sampled signal.
            if (uchkSpectrum.Checked)
                return _SelectedWeigh.ScaleDataItem.ScaleObj.Rate / 2.0;

            // Time series end at sample count divided by Rate; for example, 2000 samples at Rate
            // 500 give 4.
            int len = this._SelectedWeigh.ScaleDataItem.WeightData.GetLength(0);
            double ret =(double)len/(double)this._SelectedWeigh.ScaleDataItem.ScaleObj.Rate;
            return ret;
        }

        private void UAnalysis_MouseWheel(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Runs after the computation worker; EndComputation is raised only when _NeedEndCompuation
        /// is set.
        /// </summary>
        private void _BgdWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_NeedEndCompuation)
                OnEndComputation();
        }

        /// <summary>
        /// Re-applies the filters to a weigh's data, records the first unstable filter, optionally
        /// computes spectra, then passes the data to ShowDataOtherThread.
        /// </summary>
        private void _BgdWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] array = (object[])e.Argument;
            // Expected argument: [UWeigh, bool compute_spectrum, optional eShowData]; other shapes
            // make the worker do nothing.
            if (array.Length >= 2 && array[0].GetType() == typeof(UWeigh) && array[1].GetType() == typeof(bool))
            {
                UWeigh weigh = (UWeigh)array[0];
                bool compute_spectrum = (bool)array[1];
                // The weigh being processed is kept in _WorkingItem so other members can identify
                // it.
                _WorkingItem = weigh;
                
                // Filters run before the stability check, so GetFirstUnstableFilter sees freshly
                // computed results.
                weigh.ScaleDataItem.ApplyFilters(false);
                _FirstUnstableFilter = weigh.ScaleDataItem.GetFirstUnstableFilter();
                // A positive index n stores the name at index n − 1; 0 or less clears the name.
                if (_FirstUnstableFilter > 0)
                    _FirstUnstableFilterName = weigh.ScaleDataItem.GetLastComputedFiltername(_FirstUnstableFilter - 1);
                else
                    _FirstUnstableFilterName = null;

                // Spectra are computed only on request.
                if (compute_spectrum)
                {
                    weigh.ScaleDataItem.ComputeSpectrums();
                }

                // The optional third element, when present and of type eShowData, replaces the ALL
                // default.
                eShowData show_data = eShowData.ALL;
                if (array.Length >= 3)
                {
                    if(array[2].GetType() == typeof(eShowData))
                        show_data = (eShowData)array[2];
                }
                ShowDataOtherThread(_WorkingItem.ScaleDataItem);
            }
        }

        /// <summary>
        /// Selects the rate combo entry matching rate, compared against RealRate when real_rate is
        /// true, otherwise ExternalRate. Each item must be a Scale.AdcRateMap.
        /// </summary>
        public void SetRate(int rate, bool real_rate = false)
        {
            bool found = false;
            for (int i = 0; i < ucboRate.Items.Count && !found; i++)
            {
                int r = real_rate ? ((Scale.AdcRateMap)ucboRate.Items[i]).RealRate : ((Scale.AdcRateMap)ucboRate.Items[i]).ExternalRate;
                if (rate == r)
                {
                    ucboRate.SelectedIndex = i;
                    found = true;
                    break;
                }
            }
            // No match leaves the combo with no selection (index −1), and any earlier choice is
            // lost.
            if (!found)
            {
                ucboRate.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Rebuilds the filter slots from scratch, up to _MaxFilters of them, in fixed order. Slot
        /// 1 is a low-pass, slot 2 a Kalman, slots 3 and 4 are notches; each is linked to its
        /// control, and hidden slots get their panels hidden.
        /// </summary>
        private void LoadFilters()
        {
            // Both lists are created or cleared together, so they stay aligned slot by slot.
            if (_Filters == null)
            {
                _Filters = new List<TallaLin.Filters.TFilter>();
                _FilterChain = new List<TallaLin.Filters.UFilter>();
            }
            else
            {
                _Filters.Clear();
                _FilterChain.Clear();
            }

            const string ID_COARSE = "COARSE";
            const string ID_FINE = "FINE";
            const string ID_SELECTIVE = "SELECTIVE";
            const string ID_COARSE_HELP = "COARSE_HELP";
            const string ID_FINE_HELP = "FINE_HELP";
            const string ID_SELECTIVE_HELP = "SELECTIVE_HELP";

            // The low-pass object is built even when slot 1 is hidden, but it is added to the
            // lists only when shown.
            TallaLin.Filters.FilterIIRLowPass iir = new TallaLin.Filters.FilterIIRLowPass();
            iir.Index = 1;
            iir.Id = "LP";
            iir.Name = new List<LanguagePair>() { new LanguagePair("", _Dictionary.Text(ID_COARSE, "Coarse")) };

            // Every filter's sample rate comes from the current board's first available rate, so
            // the board must be set before this runs.
            TallaLin.Hardware.ADConverter conv = _Board.Adc;

            // Slot 1 defaults to Fcut 3, and the control shows that cut-off as its value.
            if (_MaxFilters > 0)
            {
                pnlFilter1.Visible = true;
                iir.SampleRate = conv.AvailableRates[0].RealRate;
                iir.Fcut = 3;
                _Filters.Add(iir);
                uFilter1.LinkedFilter = iir;
                uFilter1.FilterType = iir.FilterName("");
                uFilter1.SetTitleColors(BACK_COLOR[0], FORE_COLOR[0]);
                uFilter1.FilterHelp = _Dictionary.Text(ID_COARSE_HELP, "Filters vibrations");
                uFilter1.DataType = TallaLin.Filters.UFilter.eDataType.NumUpDown;
                uFilter1.FilterValue = iir.Fcut;
                _FilterChain.Add(uFilter1);
            }
            else
                pnlFilter1.Visible = false;

            // Slot 2 shows Kalman_R as its value; P starts at 0 and Q at 0.005.
            if (_MaxFilters > 1)
            {
                pnlFilter2.Visible = true;
                TallaLin.Filters.FilterKalman kal = new TallaLin.Filters.FilterKalman();
                kal.Index = 2;
                kal.Id = "KL";
                kal.Name = new List<LanguagePair>() { new LanguagePair("", _Dictionary.Text(ID_FINE, "Fine")) };
                kal.SampleRate = conv.AvailableRates[0].RealRate;
                kal.Kalman_P = 0;
                kal.Kalman_Q = 0.005;
                kal.Kalman_R = 10;
                _Filters.Add(kal);
                uFilter2.LinkedFilter = kal;
                uFilter2.FilterType = kal.FilterName("");
                uFilter2.SetTitleColors(BACK_COLOR[1], FORE_COLOR[1]);
                uFilter2.FilterHelp = _Dictionary.Text(ID_FINE_HELP, "Flattens the wave");
                uFilter2.DataType = TallaLin.Filters.UFilter.eDataType.NumUpDown;
                uFilter2.FilterValue = kal.Kalman_R;
                _FilterChain.Add(uFilter2);
            }
            else
                pnlFilter2.Visible = false;

            // The notch name is a format string: "{0}" becomes 1 or 2 for the two notch slots.
            string id_notch_name = _Dictionary.Text(ID_SELECTIVE, "Selective {0}");
            string id_notch_help = _Dictionary.Text(ID_SELECTIVE_HELP, "Removes noise");
            // Slot 3 notch defaults to Fcut 50.
            if (_MaxFilters > 2)
            {
                pnlFilter3.Visible = true;
                TallaLin.Filters.FilterIIRNotch notch = new TallaLin.Filters.FilterIIRNotch();
                notch.Index = 3;
                notch.Id = "NT";
                notch.Name = new List<LanguagePair>() { new LanguagePair("", string.Format(id_notch_name,"1")) };
                notch.SampleRate = conv.AvailableRates[0].RealRate;
                notch.Fcut = 50;
                _Filters.Add(notch);
                uFilter3.LinkedFilter = notch;
                uFilter3.FilterType = notch.FilterName("");
                uFilter3.SetTitleColors(BACK_COLOR[2], FORE_COLOR[2]);
                uFilter3.FilterHelp= id_notch_help;
                uFilter3.DataType = TallaLin.Filters.UFilter.eDataType.NumUpDown;
                uFilter3.FilterValue = notch.Fcut;
                _FilterChain.Add(uFilter3);
            }
            else
                pnlFilter3.Visible = false;

            // Slot 4 is a second notch with the same 50 default and the same "NT" id, so ScaleObj
            // maps a list's second "NT" to it.
            if (_MaxFilters > 3)
            {
                pnlFilter4.Visible = true;
                TallaLin.Filters.FilterIIRNotch notch = new TallaLin.Filters.FilterIIRNotch();
                notch.Index = 4;
                notch.Id = "NT";
                notch.Name = new List<LanguagePair>() { new LanguagePair("", string.Format(id_notch_name, "2")) };
                notch.SampleRate = conv.AvailableRates[0].RealRate;
                notch.Fcut = 50;
                _Filters.Add(notch);
                uFilter4.LinkedFilter = notch;
                uFilter4.FilterType = notch.FilterName("");
                // Both notch slots use title colour index 2.
                uFilter4.SetTitleColors(BACK_COLOR[2], FORE_COLOR[2]);
                uFilter4.FilterHelp = id_notch_help;
                // Unlike the other slots, the last notch accepts a free number instead of an
                // up-down control.
                uFilter4.DataType = TallaLin.Filters.UFilter.eDataType.FreeNum;
                uFilter4.FilterValue = notch.Fcut;
                _FilterChain.Add(uFilter4);
            }
            else
                pnlFilter4.Visible = false;
        }

        /// <summary>
        /// Replaces the board and reloads the rate combo for the given channel count.
        /// </summary>
        public void SetBoard(TallaLin.Hardware.Board board, int totalchannels)
        {
            _Board = board;
            LoadRates(totalchannels);
        }

        /// <summary>
        /// Changing the value rebuilds all filter slots; setting the same value does nothing.
        /// </summary>
        public int MaxFilters
        {
            get
            {
                return _MaxFilters;
            }
            set
            {
                bool reload = false;
                if (value != _MaxFilters)
                    reload = true;

                _MaxFilters = value;
                if (reload)
                    LoadFilters();
            }
        }

        public bool CaptureEnabled
        {
            get { return _CaptureEnabled; }
            set { _CaptureEnabled = value; }
        }

        public bool IsDemo { set { _IsDemo = value; } }

        /// <summary>
        /// Returns the chart to an empty, unzoomed state, with zoom and selection off and the
        /// cursor hidden.
        /// </summary>
        private void InitGraphic()
        {
            crtGraphic.Series.Clear();
            crtGraphic.Legends.Clear();
            EnableZoom(false);
            EnableSelection(false);
            HideCursor();
            _GraphicZoom1x = true;
            // ZoomReset(int.MaxValue) undoes every stacked zoom level at once.
            crtGraphic.ChartAreas[0].AxisX.ScaleView.ZoomReset(int.MaxValue);
            crtGraphic.ChartAreas[0].AxisY.ScaleView.ZoomReset(int.MaxValue);
        }

        private void EnableZoom(bool enable)
        {
            _ZoomEnabled = enable;
        }

        /// <summary>
        /// Turns X-range selection on or off. The chart's built-in axis zoom is always disabled,
        /// and the Y cursor never takes user input.
        /// </summary>
        private void EnableSelection(bool enable)
        {
            ((System.Collections.ObjectModel.Collection<System.Windows.Forms.DataVisualization.Charting.ChartArea>)crtGraphic.ChartAreas)[0].AxisX.ScaleView.Zoomable = false;
            ((System.Collections.ObjectModel.Collection<System.Windows.Forms.DataVisualization.Charting.ChartArea>)crtGraphic.ChartAreas)[0].AxisY.ScaleView.Zoomable = false;

            ((System.Collections.ObjectModel.Collection<System.Windows.Forms.DataVisualization.Charting.ChartArea>)crtGraphic.ChartAreas)[0].CursorX.IsUserEnabled = enable;
            ((System.Collections.ObjectModel.Collection<System.Windows.Forms.DataVisualization.Charting.ChartArea>)crtGraphic.ChartAreas)[0].CursorY.IsUserEnabled = false;
            ((System.Collections.ObjectModel.Collection<System.Windows.Forms.DataVisualization.Charting.ChartArea>)crtGraphic.ChartAreas)[0].CursorX.IsUserSelectionEnabled = enable;
            ((System.Collections.ObjectModel.Collection<System.Windows.Forms.DataVisualization.Charting.ChartArea>)crtGraphic.ChartAreas)[0].CursorY.IsUserSelectionEnabled = false;
            _SelectionEnabled = enable;
            // _EnSelGuiDisabled is true only while the checkbox is set from code here.
            _EnSelGuiDisabled = true;
            uchkSelection.Checked = enable;
            _EnSelGuiDisabled = false;
        }

        #region controls
        /// <summary>
        /// Child controls used by the members above.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TallaLin.BaseUserControls.UCheckBox uchkSpectrum;
        private TallaLin.BaseUserControls.UCheckBox uchkRawData;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTool;
        private System.Windows.Forms.Panel pnlGraphic;
        private System.Windows.Forms.DataVisualization.Charting.Chart crtGraphic;
        private System.Windows.Forms.Label lblOpenItem;
        private System.Windows.Forms.Label lblClearList;
        private System.Windows.Forms.Panel pnlFilters;
        private System.Windows.Forms.Button btnFilters;
        private System.Windows.Forms.Button btnWeighs;
        private System.Windows.Forms.Label lblRateUnit;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnSaveFilter;
        private System.Windows.Forms.Label lblRate;
        private TallaLin.BaseUserControls.UComboBox ucboRate;
        private System.Windows.Forms.Panel pnlFilter4;
        private TallaLin.Filters.UFilter uFilter4;
        private System.Windows.Forms.Panel pnlFilter3;
        private TallaLin.Filters.UFilter uFilter3;
        private System.Windows.Forms.Panel pnlFilter2;
        private TallaLin.Filters.UFilter uFilter2;
        private System.Windows.Forms.Panel pnlFilter1;
        private TallaLin.Filters.UFilter uFilter1;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnReceive;
        private System.Windows.Forms.Label lblFilters;
        private System.Windows.Forms.Button btnCapture;
        private System.Windows.Forms.Label lblStop;
        private System.Windows.Forms.Label lblStart;
        private TallaLin.BaseUserControls.UTextBox utxtStop;
        private TallaLin.BaseUserControls.UTextBox utxtStart;
        private TallaLin.BaseUserControls.UComboBox ucboCapture;
        private System.Windows.Forms.Label lblDataAcquisition;
        private System.Windows.Forms.Panel pnlWeighs;
        private System.Windows.Forms.Timer tmrRxStart;
        private System.Windows.Forms.Label lblMeasurement;
        private TallaLin.BaseUserControls.UCheckBox uchkSelection;
        private System.Windows.Forms.Label lblSelection1X;
        private System.Windows.Forms.Label lblSelection2X;
        private System.Windows.Forms.Label lblSelectionDeltaX;
        private System.Windows.Forms.Label lblSelectionDeltaY;
        private System.Windows.Forms.Label lblSelectionMaxY;
        private System.Windows.Forms.Label lblSelectionMinY;
        private System.Windows.Forms.Button btnClearSelection;
        private TallaLin.BaseUserControls.UCheckBox uchkOverlap;
        private System.Windows.Forms.Label lblSelectionStdDevValue;
        private System.Windows.Forms.Label lblSelectionAvgValue;
        private System.Windows.Forms.Panel pnlTools;
        private System.Windows.Forms.Button btnExpandOut;
        private System.Windows.Forms.Button btnExpandDx;
        private System.Windows.Forms.Button btnExpandSx;
        private System.Windows.Forms.Label lblExpand;
        private System.Windows.Forms.Label lblNarrow;
        private System.Windows.Forms.Button btnNarrowIn;
        private System.Windows.Forms.Button btnNarrowDx;
        private System.Windows.Forms.Button btnNarrowSx;
        private System.Windows.Forms.Label lblMove;
        private System.Windows.Forms.Button btnCheckSettings;
        private System.Windows.Forms.Button btnMoveRight;
        private System.Windows.Forms.Button btnMoveLeft;
        private System.Windows.Forms.Timer tmrSelectionAction;
        private TallaLin.BaseUserControls.UCheckBox uchkZeroSelection;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox picZoom;
        private System.Windows.Forms.Label lblCursorTime;
        private System.Windows.Forms.Label lblCursorValue;
        private System.Windows.Forms.Label lblWeighRate;
        private System.Windows.Forms.Label lblEWeigh;
        private System.Windows.Forms.Label lblMaxWeigh;
        private TallaLin.BaseUserControls.UCheckBox uchkLastFilterOnly;
        #endregion
    }
}
