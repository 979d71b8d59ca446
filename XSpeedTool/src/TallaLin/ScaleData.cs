/*
 * Holds one capture of scale samples as two time series: ADC counts and weights. From these it
 * derives filtered series, spectra, a resampled series, a time-shifted series and statistics over
 * chosen regions. A LoadData overload or CutExternData fills _AdcData and _WeightData, computes
 * the raw min, max, mean and deviation, and sets both dirty flags. ApplyFilters then runs the
 * filter chain stage by stage and may resample the result to TxRate, while ComputeSpectrums
 * transforms the raw and filtered series. The analysis methods read the raw weights for filter
 * index 0 and filter stage k-1 for index k, so ApplyFilters must run before any index above 0 is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using AForge.Math;
using TallaLin.Filters;
using TallaLin.Util;
using System.Text.RegularExpressions;
using System.Threading;
using TallaLin.Hardware;

namespace TallaLin
{
    /// <summary>
    /// Every series is an N-by-2 array with time in seconds in column 0 and the value in column 1.
    /// Times start at 0 and step by 1/Rate of the scale object.
    /// </summary>
    public class ScaleData
    {
        /// <summary>
        /// Scale whose settings turn ADC counts into weights. Each load and each SetScale call
        /// replaces it with a fresh or cloned instance, so the caller's object is never changed
        /// afterwards.
        /// </summary>
        private Scale _ScaleObj;
        private string _DataFile;
        /// <summary>
        /// Raw samples as returned by getAdcSample, on the same time axis as _WeightData.
        /// </summary>
        private double[,] _AdcData;
        /// <summary>
        /// Weights as returned by getDWeight, one per ADC sample. Filter index 0 in the analysis
        /// methods reads this array.
        /// </summary>
        private double[,] _WeightData;
        /// <summary>
        /// Written only by AppendZeroValues. ApplyFilters filters this array instead of _WeightData
        /// when called with extended set to true.
        /// </summary>
        private double[,] _WeightDataExt;
        /// <summary>
        /// One array per filter stage. Entry j holds the output of stage j, with the same length
        /// and time column as the filtered input.
        /// </summary>
        private List<double[,]> _FilteredData;
        private List<TFilter> _FilterChain;
        /// <summary>
        /// Output of RetriggerData: the chosen series shifted in time, with zeros filling the
        /// vacated samples.
        /// </summary>
        private double[,] _RetriggeredData;
        private double _RetriggeredPhCell1Time;
        private double _RetriggeredPhCell2Time;
        /// <summary>
        /// Set by every load, cut and filter-chain change. Cleared only when ApplyFilters completes
        /// a filter pass, so NeedRecalc stays true until then.
        /// </summary>
        private bool _AlteredDataOrFilters = true;

        private double _MinTime;
        private double _MaxTime;
        private double _MinRawWeight;
        private double _MaxRawWeight;
        /// <summary>
        /// A {min, max} pair for each filter stage, kept parallel to _FilteredData.
        /// </summary>
        private List<double[]> _FilteredDataMinMax;
        private double _AvgRawWeight;
        private double _StdDevRawWeight;
        /// <summary>
        /// Mean of each stage's output, in stage order.
        /// </summary>
        private List<double> _FilteredAvgData;
        /// <summary>
        /// Population standard deviation of each stage's output, in stage order.
        /// </summary>
        private List<double> _FilteredStdDevData;

        private double _MinSpectrumFreq;
        private double _MaxSpectrumFreq;
        private double _MinRawSpectrumData;
        private double _MaxRawSpectrumData;

        /// <summary>
        /// A {min, max} dB pair for each filtered spectrum, parallel to _SpectrumFilteredData.
        /// </summary>
        private List<double[]> _FilteredSpectrumDataMinMax;

        private double[,] _SpectrumData;
        /// <summary>
        /// Local maxima of the raw spectrum above 1 Hz, stored as (frequency, dB) pairs.
        /// </summary>
        private List<Tuple<double, double>> _SpectrumDataPeak;
        private List<double[,]> _SpectrumFilteredData;
        /// <summary>
        /// Cleared only at the end of ComputeSpectrums. Data and filter changes set it again.
        /// </summary>
        private bool _AlteredDataOrFiltersForSpectrum = true;
        /// <summary>
        /// Resampled copy of the last filter stage, or of the raw weights when no filters are set.
        /// ApplyFilters produces it when TxRate is positive and not 1.
        /// </summary>
        private double[,] _TxData;
        private double _TxRate;
        /// <summary>
        /// Set when TxRate accepts a new value, so the next ApplyFilters resamples even if no
        /// filter pass runs.
        /// </summary>
        private bool _AlteredTxRate = true;

        private string _Description = "";

        private Scale.CaptureSettings _CaptureSettings;
        /// <summary>
        /// Sample indexes where a ph1 edge marker was seen. After a file load it stays null if no
        /// marker appears.
        /// </summary>
        private List<int> _PhCell1Edge;
        private List<int> _PhCell2Edge;
        /// <summary>
        /// One stability flag per stage, taken from IsStableFilter during the last filter pass.
        /// </summary>
        private List<bool> _StableFilter = new List<bool>();

        /// <summary>
        /// Name of each filter in the order of the last computed pass, read back by
        /// GetLastComputedFiltername.
        /// </summary>
        private List<List<Dictionary.LanguagePair>> _LastComputedFilterChain = new List<List<Dictionary.LanguagePair>>();
        public delegate void ProgressValueEvent(int perc);
        public event ProgressValueEvent ProgressValue;
       

        public class CHistogram
        {
            public int NumValues;
            public int Value;
        }

        public ScaleData()
        {           
        }

        /// <summary>
        /// Reads a text capture. Header lines go to Scale.SetProperty until it reports a line
        /// holding only a value. That line and every line after it are samples, each optionally
        /// tagged "(ph1)" or "(ph2)". Returns true only if the number of sample lines equals the
        /// NumSamples declared by the header and the rate is non-zero.
        /// </summary>
        public bool LoadData(string filename)
        {
            bool st = false;
            if (File.Exists(filename))
            {
                
                System.IO.StreamReader file = new System.IO.StreamReader(filename);
                // A new Scale replaces any earlier one, and the edge lists are reset, so nothing
                // from a previous load survives except _Description and _CaptureSettings.
                _ScaleObj = new Scale(1);
                _ScaleObj.HwInfoData.ScaleBoard = Boards.GetBoard(24, false, 0);
                _PhCell1Edge = null;
                _PhCell2Edge = null;

                string line;
                while ((line = file.ReadLine()) != null)
                {
                    // Description lines are caught before SetProperty and never reach the scale.
                    // An empty value keeps the earlier description.
                    if (line.Trim().StartsWith("Description="))
                    {
                        if (line.Trim().Length > "Description=".Length)
                        {
                            _Description = line.Trim().Substring("Description=".Length);
                        }
                    }
                    else
                    {
                        // On the first value-only line the loop breaks without reading further, so
                        // `line` still holds that line. The sample loop below uses it as its first
                        // sample.
                        if (_ScaleObj.SetProperty(line) == Scale.PropertyType.ValueOnly)
                        {
                            break;
                        }
                        // Every line has already gone to SetProperty. This split only looks for
                        // CaptureType, and only when the scale's CheckApplication is true.
                        if (line.Length > 0)
                        {
                            int n = line.IndexOf("=");
                            if (n > 0)
                            {
                                string name = line.Substring(0, n);
                                if (line.Length > n + 1)
                                {
                                    string value = line.Substring(n + 1).Trim();
                                    string lower_name = name.ToLowerInvariant();
                                    if (lower_name == "capturetype" && _ScaleObj.CheckApplication)
                                    {
                                        string value_lower_case = value.ToLowerInvariant();
                                        // The name is matched against CAPTURE_DESCRIPTION ignoring
                                        // case, and the matching index is cast directly to
                                        // eCapturetype. The order of that array therefore decides
                                        // the enum value. A match at index 10 or above leaves
                                        // _CaptureSettings as it was.
                                        for (int i = 0; i < XSpeedTool.Capture.CAPTURE_DESCRIPTION.Length; ++i)
                                        {
                                            if (value_lower_case == XSpeedTool.Capture.CAPTURE_DESCRIPTION[i].ToLowerInvariant())
                                            {
                                                if (i >= 10)
                                                {
                                                    break;
                                                }
                                                _CaptureSettings = new Scale.CaptureSettings();
                                                _CaptureSettings.CaptureType = ((XSpeedTool.Capture.eCapturetype)i);
                                                break;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                }

                // Without a positive sample count from the header, no sample line is read and the
                // load reports false.
                if (_ScaleObj.NumSamples > 0)
                {
                    _ScaleObj.PrepareAdcData();
                    int ctr = 0;
                    // A do-while loop, so the first pass handles the line left over from the
                    // header loop before reading the next one.
                    do
                    {
                        // Markers are found ignoring case, and only at a position past column 0.
                        // The recorded edge is ctr, the index this sample will have, and the text
                        // before the marker is kept as the sample.
                        int phidx = line.ToLowerInvariant().IndexOf("(ph1)");
                        int dataidx = line.ToLowerInvariant().IndexOf("(ph2)");
                        if (phidx > 0)
                        {
                            if (_PhCell1Edge == null)
                            {
                                _PhCell1Edge = new List<int>();
                            }
                            _PhCell1Edge.Add(ctr);
                            line = line.Substring(0, phidx).Trim();
                        }
                        if (dataidx > 0)
                        {
                            if (_PhCell2Edge == null)
                            {
                                _PhCell2Edge = new List<int>();
                            }
                            _PhCell2Edge.Add(ctr);
                            line = line.Substring(0, dataidx).Trim();
                        }
                        _ScaleObj.AddAdcData(line);
                        ctr++;
                    }
                    while ((line = file.ReadLine()) != null);

                    // Every loader uses the same order with the scale: set NumSamples, call
                    // PrepareAdcData, call AddAdcData once per sample, then call EndAfcData.
                    _ScaleObj.EndAfcData();
                    
                    // A file with more or fewer sample lines than declared yields false, and
                    // DataFile keeps its old value.
                    if (ctr == _ScaleObj.NumSamples)
                    {
                        DataFile = filename;
                        st = true;
                    }
                }
                file.Close();
            }

            // A zero rate would make the time step 1/Rate infinite, so the load fails. The new
            // scale object stays in _ScaleObj even then.
            if (_ScaleObj == null || _ScaleObj.Rate == 0)
            {
                st = false;
            }

            if (st)
            {
                // Sample i gets time i/Rate, built by repeatedly adding the step. With Rate 100
                // the times run 0, 0.01, 0.02, and so on, and _MaxTime ends at (N-1)/100.
                double t_inc = 1.0 / _ScaleObj.Rate;
                double time = 0;
                _AdcData = new double[_ScaleObj.NumSamples, 2];
                _WeightData = new double[_ScaleObj.NumSamples, 2];
                _MinTime = 0;
                _MaxTime = 0;
                double sum = 0;
                double sum2;
                for (int i = 0; i < _ScaleObj.NumSamples; ++i)
                {
                    _AdcData[i, 0] = time;
                    _AdcData[i, 1] = _ScaleObj.getAdcSample(i);
                    _WeightData[i, 0] = time;
                    _WeightData[i, 1] = _ScaleObj.getDWeight(i);

                    _MaxTime = time;
                    // Min and max start from the first sample. After that a value cannot be both
                    // below min and above max, so the else-if misses nothing.
                    if (i == 0)
                    {
                        _MinRawWeight = _WeightData[i, 1];
                        _MaxRawWeight = _MinRawWeight;
                    }
                    else
                    {
                        if(_WeightData[i,1]<_MinRawWeight)
                        {
                            _MinRawWeight = _WeightData[i, 1];

                        }else if (_WeightData[i, 1] > _MaxRawWeight)
                        {
                            _MaxRawWeight = _WeightData[i, 1];
                        }
                    }
                    sum += _WeightData[i, 1];
                   
                    time += t_inc;
                }
                // Population deviation, dividing by N. For weights 1, 2 and 3 the mean is 2, the
                // squared deviations add up to 2, and the deviation is sqrt(2/3), about 0.816.
                _AvgRawWeight = sum / _ScaleObj.NumSamples;
                sum2 = 0;
                for (int i = 0; i < _ScaleObj.NumSamples; ++i)
                {
                    sum2 += Math.Pow(_WeightData[i, 1] - _AvgRawWeight, 2.0);
                }
                _StdDevRawWeight = Math.Sqrt(sum2 / _ScaleObj.NumSamples);

                // Both flags are set so the next ApplyFilters and ComputeSpectrums recompute even
                // when the filter chain has not changed.
                _AlteredDataOrFilters = true;
                _AlteredDataOrFiltersForSpectrum = true;
            }
            return st;
        }

        /// <summary>
        /// Loads samples held in memory. The scale is deep-cloned and the capture settings are
        /// cloned, so later changes to the caller's objects do not reach this data. Returns false
        /// if the clone runs out of memory or PrepareAdcData fails.
        /// </summary>
        public bool LoadData(Scale scale, List<int> datain, Scale.CaptureSettings capture_settings, List<int> phcell1_edge=null, List<int> phcell2_edge=null, bool pow2=false)
        {
            List<int> data = new List<int>();
            if (capture_settings != null)
            {
                _CaptureSettings = capture_settings.Clone();
            }
            else
            {
                _CaptureSettings = null;
            }
            bool st = false;
            try
            {
                _ScaleObj = CloneObject.Clone<Scale>(scale);
            }
            catch(OutOfMemoryException)
            {
                return false;
            }

            int num_samples_adjust = 0;
            _PhCell1Edge = new List<int>();
            _PhCell2Edge = new List<int>();
            // Without edge lists, edges are marked inside datain by the values -8388608 (ph1) and
            // -8388607 (ph2). The edge index is the number of samples kept so far. The entry right
            // after a marker is skipped as well. Example: [5, 7, -8388608, x, 9] keeps [5, 7, 9]
            // with a ph1 edge at 2.
            if (phcell1_edge == null && phcell2_edge == null)
            {
                for (int i = 0; i < datain.Count; ++i)
                {
                    if (datain[i] == -8388608)
                    {
                        _PhCell1Edge.Add(num_samples_adjust);
                        ++i;
                    }
                    else if (datain[i] == -8388607)
                    {
                        _PhCell2Edge.Add(num_samples_adjust);
                        ++i;
                    }
                    else
                    {
                        data.Add(datain[i]);
                        ++num_samples_adjust;
                    }
                }
            }
            else
            {
                // With explicit edge lists, datain is used as it is and both lists are copied
                // entry by entry.
                data = datain;
                for (int i = 0; i < phcell1_edge.Count; ++i)
                {
                    _PhCell1Edge.Add(phcell1_edge[i]);
                }
                for (int i = 0; i < phcell2_edge.Count; ++i)
                {
                    _PhCell2Edge.Add(phcell2_edge[i]);
                }
            }
            // Pads with zeros or truncates to the next power of two, at most 16384. For example,
            // 1000 samples give ceil(log2 1000) = 10, so 24 zeros are appended to reach 1024.
            // 20000 samples would need 32768, so the data is cut to its first 16384. Edge indexes
            // are not changed.
            if (pow2)
            {
                double log2 = Math.Log((double)data.Count, 2);
                int next = (int)Math.Pow(2, (int)Math.Ceiling(log2));
                if (next > Math.Pow(2, 14))
                {
                    next = (int)Math.Pow(2, 14);
                }
                if (next != data.Count)
                {
                    List<int> src = data;
                    data = new List<int>();
                    for (int i = 0; i < src.Count && i < next; ++i)
                    {
                        data.Add(src[i]);
                    }
                    for (; data.Count < next; )
                    {
                        data.Add(0);
                    }
                }
            }
        
            // If PrepareAdcData fails, the arrays and statistics from the previous load stay as
            // they were.
            _ScaleObj.NumSamples = data.Count;
            st = _ScaleObj.PrepareAdcData();
           
            if (st)
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    _ScaleObj.AddAdcData(data[i]);
                }
                _ScaleObj.EndAfcData();

                // Same time axis and population statistics as the file loader. The rate is not
                // checked for zero here.
                double t_inc = 1.0 / _ScaleObj.Rate;
                double time = 0;
                _AdcData = new double[_ScaleObj.NumSamples, 2];
                _WeightData = new double[_ScaleObj.NumSamples, 2];
                _MinTime = 0;
                _MaxTime = 0;
                double sum = 0;
                for (int i = 0; i < _ScaleObj.NumSamples; ++i)
                {
                    _AdcData[i, 0] = time;
                    _AdcData[i, 1] = _ScaleObj.getAdcSample(i);
                    _WeightData[i, 0] = time;
                    _WeightData[i, 1] = _ScaleObj.getDWeight(i);

                    _MaxTime = time;
                    if (i == 0)
                    {
                        _MinRawWeight = _WeightData[i, 1];
                        _MaxRawWeight = _MinRawWeight;
                    }
                    else
                    {
                        if (_WeightData[i, 1] < _MinRawWeight)
                        {
                            _MinRawWeight = _WeightData[i, 1];

                        }
                        else if (_WeightData[i, 1] > _MaxRawWeight)
                        {
                            _MaxRawWeight = _WeightData[i, 1];
                        }
                    }
                    sum += _WeightData[i, 1];

                    time += t_inc;
                }
                _AvgRawWeight = sum / _ScaleObj.NumSamples;

                double sum2 = 0;
                for (int i = 0; i < _ScaleObj.NumSamples; ++i)
                {
                    sum2 += Math.Pow(_WeightData[i, 1] - _AvgRawWeight, 2.0);
                }
                _StdDevRawWeight = Math.Sqrt(sum2 / _ScaleObj.NumSamples);

                _AlteredDataOrFilters = true;
                _AlteredDataOrFiltersForSpectrum = true;
            }
            return st;
        }


        /// <summary>
        /// Loads the first data_length entries of an array into a clone of the scale. The edge
        /// lists and _CaptureSettings are not touched, so they keep their values from earlier
        /// loads.
        /// </summary>
        public bool LoadData(Scale scale, int[] data, int data_length, Scale.CaptureSettings capture_settings)
        {
            bool st = false;
            _ScaleObj = scale.Clone();
            _ScaleObj.NumSamples = data_length;
            st = _ScaleObj.PrepareAdcData();

            if (st)
            {
                for (int i = 0; i < data_length; ++i)
                {
                    _ScaleObj.AddAdcData(data[i]);
                }
                _ScaleObj.EndAfcData();

                double t_inc = 1.0 / _ScaleObj.Rate;
                double time = 0;
                _AdcData = new double[_ScaleObj.NumSamples, 2];
                _WeightData = new double[_ScaleObj.NumSamples, 2];
                _MinTime = 0;
                _MaxTime = 0;
                double sum = 0;
                for (int i = 0; i < _ScaleObj.NumSamples; ++i)
                {
                    _AdcData[i, 0] = time;
                    _AdcData[i, 1] = _ScaleObj.getAdcSample(i);
                    _WeightData[i, 0] = time;
                    _WeightData[i, 1] = _ScaleObj.getDWeight(i);

                    _MaxTime = time;
                    if (i == 0)
                    {
                        _MinRawWeight = _WeightData[i, 1];
                        _MaxRawWeight = _MinRawWeight;
                    }
                    else
                    {
                        if (_WeightData[i, 1] < _MinRawWeight)
                        {
                            _MinRawWeight = _WeightData[i, 1];

                        }
                        else if (_WeightData[i, 1] > _MaxRawWeight)
                        {
                            _MaxRawWeight = _WeightData[i, 1];
                        }
                    }
                    sum += _WeightData[i, 1];

                    time += t_inc;
                }
                _AvgRawWeight = sum / _ScaleObj.NumSamples;

                double sum2 = 0;
                for (int i = 0; i < _ScaleObj.NumSamples; ++i)
                {
                    sum2 += Math.Pow(_WeightData[i, 1] - _AvgRawWeight, 2.0);
                }
                _StdDevRawWeight = Math.Sqrt(sum2 / _ScaleObj.NumSamples);

                _AlteredDataOrFilters = true;
                _AlteredDataOrFiltersForSpectrum = true;
            }
            return st;
        }
        /// <summary>
        /// Installs a calibrated clone of the scale but does not rebuild _WeightData or set the
        /// dirty flags. Existing weights keep the old calibration until the next load or cut.
        /// </summary>
        public void SetScale(Scale scale)
        {
            _ScaleObj = scale.Clone();
            _ScaleObj.SetCalib();
        }
        /// <summary>
        /// Keeps only samples start_index through end_index inclusive and rebuilds the series so
        /// time starts again at 0. For example, 100 and 199 keep 100 samples. The samples are
        /// copied to a local array before PrepareAdcData, and the edge lists are not shifted.
        /// </summary>
        public void CutExternData(int start_index, int end_index)
        {
            if (start_index >= 0 || end_index > 0)
            {
                // end_index must lie inside the current data and after start_index. Otherwise
                // nothing changes.
                if (end_index > start_index && end_index < _ScaleObj.NumSamples)
                {
                    int num_samples_adjust = end_index - start_index + 1;
                    int[] data = new int[num_samples_adjust];
                    for (int i = 0; i < num_samples_adjust; ++i)
                    {
                        data[i] = _ScaleObj.getAdcSample(start_index + i);
                    }
                    _ScaleObj.NumSamples = num_samples_adjust;
                    bool st = _ScaleObj.PrepareAdcData();

                    if (st)
                    {
                        for (int i = 0; i < num_samples_adjust; ++i)
                        {
                            _ScaleObj.AddAdcData(data[i]);
                        }
                        _ScaleObj.EndAfcData();

                        double t_inc = 1.0 / _ScaleObj.Rate;
                        double time = 0;
                        _AdcData = new double[_ScaleObj.NumSamples, 2];
                        _WeightData = new double[_ScaleObj.NumSamples, 2];
                        _MinTime = 0;
                        _MaxTime = 0;
                        double sum = 0;
                        for (int i = 0; i < _ScaleObj.NumSamples; ++i)
                        {
                            _AdcData[i, 0] = time;
                            _AdcData[i, 1] = _ScaleObj.getAdcSample(i);
                            _WeightData[i, 0] = time;
                            _WeightData[i, 1] = _ScaleObj.getDWeight(i);

                            _MaxTime = time;
                            if (i == 0)
                            {
                                _MinRawWeight = _WeightData[i, 1];
                                _MaxRawWeight = _MinRawWeight;
                            }
                            else
                            {
                                if (_WeightData[i, 1] < _MinRawWeight)
                                {
                                    _MinRawWeight = _WeightData[i, 1];

                                }
                                else if (_WeightData[i, 1] > _MaxRawWeight)
                                {
                                    _MaxRawWeight = _WeightData[i, 1];
                                }
                            }
                            sum += _WeightData[i, 1];

                            time += t_inc;
                        }
                        _AvgRawWeight = sum / _ScaleObj.NumSamples;

                        double sum2 = 0;
                        for (int i = 0; i < _ScaleObj.NumSamples; ++i)
                        {
                            sum2 += Math.Pow(_WeightData[i, 1] - _AvgRawWeight, 2.0);
                        }
                        _StdDevRawWeight = Math.Sqrt(sum2 / _ScaleObj.NumSamples);

                        _AlteredDataOrFilters = true;
                        _AlteredDataOrFiltersForSpectrum = true;
                    }
                }
            }
        }

        public Scale ScaleObj 
        {
            get
            {
                return _ScaleObj;
            }
            set
            {
                _ScaleObj = value;
            }
        }
        public string DataFile
        {
            get
            {
                return _DataFile;
            }
            set
            {
                _DataFile = value;
            }
        }
        public double[,] AdcData
        {
            get
            {
                return _AdcData;
            }
            set
            {
                _AdcData = value;
            }
        }
        public double[,] WeightData
        {
            get
            {
                return _WeightData;
            }
            set
            {
                _WeightData = value;
            }
        }
        /// <summary>
        /// Read-only. Only AppendZeroValues assigns the array behind it.
        /// </summary>
        public double[,] WeighDataExt
        {
            get
            {
                return _WeightDataExt;
            }
        }
        public double[,] SpectrumData
        {
            get
            {
                return _SpectrumData;
            }
            set
            {
                _SpectrumData = value;
            }
        }
        public List<Tuple<double, double>> SpectrumPeak
        {
            get
            {
                return _SpectrumDataPeak;
            }
        }
        /// <summary>
        /// fidx is a zero-based stage index, unlike the one-based filter_index used elsewhere. Any
        /// bad index, or no filter pass yet, gives 0, which looks the same as a real zero.
        /// </summary>
        public double FilteredValue(int fidx, int index)
        {
            if (_FilteredData != null && fidx >= 0 && fidx< _FilteredData.Count)
            {
                if (index >= 0 && index < _FilteredData[fidx].GetLength(0))
                {
                    return _FilteredData[fidx][index, 1];
                }
            }
            return 0;
        }

        /// <summary>
        /// Zero-based stage index, like FilteredValue. An out-of-range request, or no spectra yet,
        /// gives 0.
        /// </summary>
        public double FilteredSpectrumValue(int fidx, int index)
        {
            if (_SpectrumFilteredData != null && fidx >= 0 && fidx < _SpectrumFilteredData.Count)
            {
                if (index >= 0 && index < _SpectrumFilteredData[fidx].GetLength(0))
                {
                    return _SpectrumFilteredData[fidx][index, 1];
                }
            }
            return 0;
        }
        /// <summary>
        /// The filter is cloned and initialised, so the caller's instance is never run, and each
        /// stage starts from InitFilter's state.
        /// </summary>
        public void AddFilter(TFilter filter)
        {
            if (_FilterChain == null)
            {
                _FilterChain = new List<TFilter>();
            }
            TFilter new_filter = CloneObject.Clone<TFilter>(filter);
            new_filter.InitFilter();
            _FilterChain.Add(new_filter);
            _AlteredDataOrFilters = true;
            _AlteredDataOrFiltersForSpectrum = true;
        }
        /// <summary>
        /// Only the chain is emptied. The filtered arrays from the last pass stay, and NeedRecalc
        /// returns false while the chain is empty.
        /// </summary>
        public void RemoveFilters()
        {
            if (_FilterChain != null)
            {
                _FilterChain.Clear();
                _AlteredDataOrFilters = true;
                _AlteredDataOrFiltersForSpectrum = true;
            }
        }
        /// <summary>
        /// An out-of-range index is ignored and leaves the flags as they are.
        /// </summary>
        public void RemoveFilter(int index)
        {
            if (_FilterChain != null)
            {
                if (index >= 0 && index < _FilterChain.Count)
                {
                    _FilterChain.RemoveAt(index);
                    _AlteredDataOrFilters = true;
                    _AlteredDataOrFiltersForSpectrum = true;
                }
            }
        }
        /// <summary>
        /// Rebuilds the chain only if it differs in count, in the Id at any position, or in any
        /// parameter Value. When nothing differs, the current filters and flags stay. Passing null
        /// to an empty chain is no change; a changed parameter rebuilds every stage through
        /// RemoveFilters and AddFilter.
        /// </summary>
        public void SetFilterChain(List<TFilter> filter_chain)
        {
            int count = 0;
            int filter_count = 0;
            if (_FilterChain != null)
            {
                count = _FilterChain.Count;
            }
            if(filter_chain != null)
            {
                filter_count = filter_chain.Count;
            }
            bool modified = false;

            if (count != filter_count)
            {
                modified = true;
            }

            if (!modified && _FilterChain != null && filter_chain != null)
            {
               
                for (int i = 0; i < count && !modified; ++i)
                {
                    if (_FilterChain[i].Id != filter_chain[i].Id)
                    {
                        modified = true;
                    }
                    else
                    {
                        // Parameters are compared by position, up to the length of the stored
                        // filter's Parameters array.
                        for (int j = 0; j < _FilterChain[i].Parameters.Length && !modified; ++j)
                        {

                            if (_FilterChain[i].Parameters[j].Value != filter_chain[i].Parameters[j].Value)
                            {
                                modified = true;
                            }
                        }
                    }
                }
            }
            if(modified)
            {
                RemoveFilters();
                if(filter_chain != null)
                {
                    for(int i = 0; i < filter_chain.Count; ++i)
                    {
                        AddFilter(filter_chain[i]);
                    }
                }
            }
        }
        public List<TFilter> FilterChain 
        {
            get
            {
                return _FilterChain;
            }
        }
        /// <summary>
        /// A new rate is accepted only if SelectedRate divided by it is at most 10. With
        /// SelectedRate 1000, 100 is accepted but 50 (ratio 20) is silently ignored.
        /// </summary>
        public double TxRate 
        {
            get
            {
                return _TxRate;
            }
            set
            {
                if (value != _TxRate)
                {
                    double diff = _ScaleObj.SelectedRate / value;
                    if (diff <= 10)
                    {
                        _TxRate = value;
                        _AlteredTxRate = true;
                    }
                }
            }
        }
       
        public double[,] TxData
        {
            get
            {
                return _TxData;
            }
            set
            {
                _TxData = value;
            }
        }

        public double[,] RetriggeredData 
        {
            get
            {
                return _RetriggeredData;
            }
            set
            {
                _RetriggeredData = value;
            }
        }

        public double RetriggeredPhCell1Time
        {
            get
            {
                return _RetriggeredPhCell1Time;
            }
            set
            {
                _RetriggeredPhCell1Time = value;
            }
        }

        public double RetriggeredPhCell2Time
        {
            get
            {
                return _RetriggeredPhCell2Time;
            }
            set
            {
                _RetriggeredPhCell2Time = value;
            }
        }

        /// <summary>
        /// Repeats the first guard of ApplyFilters, apart from the extended-data check. Returns
        /// false whenever the chain is empty, even if a resample is pending.
        /// </summary>
        public bool NeedRecalc()
        {
            if (_FilterChain != null && _FilterChain.Count > 0)
            {
                if (_WeightData != null && _WeightData.GetLength(0) > 0 && _AlteredDataOrFilters)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs in two phases. First, if the data or filters changed, every stage is computed in
        /// chain order. Then, if filters were applied or TxRate changed, the final series is
        /// resampled into _TxData.
        /// </summary>
        public void ApplyFilters(bool extended)
        {
            bool filter_applied = false;

            if (_FilterChain != null && _FilterChain.Count > 0)
            {
                if (_WeightData != null && _WeightData.GetLength(0) > 0 && _AlteredDataOrFilters)
                {
                    // In extended mode a missing _WeightDataExt skips the whole pass, and
                    // _AlteredDataOrFilters stays set.
                    if (!extended || (_WeightDataExt != null && _WeightDataExt.GetLength(0) > 0))
                    {
                        // The result lists are cleared and refilled rather than replaced, so lists
                        // already handed out through the properties see the new values.
                        if (_FilteredData != null)
                        {
                            _FilteredData.Clear();
                        }
                        else
                        {
                            _FilteredData = new List<double[,]>();
                        }

                        if (_FilteredDataMinMax != null)
                        {
                            _FilteredDataMinMax.Clear();
                        }
                        else
                        {
                            _FilteredDataMinMax = new List<double[]>();
                        }


                        if (_FilteredAvgData != null)
                        {
                            _FilteredAvgData.Clear();
                        }
                        else
                        {
                            _FilteredAvgData = new List<double>();
                        }

                        if (_FilteredStdDevData != null)
                        {
                            _FilteredStdDevData.Clear();
                        }
                        else
                        {
                            _FilteredStdDevData = new List<double>();
                        }
                        double[,] data;
                        if (extended)
                        {
                            data = _WeightDataExt;
                        }
                        else
                        {
                            data = _WeightData;
                        }
                        _StableFilter.Clear();
                        _LastComputedFilterChain.Clear();
                        // Stage 0 filters the input series and stage j filters the output of stage
                        // j-1. Each call gets the whole series at once through FilterData.
                        for (int j = 0; j < _FilterChain.Count; ++j)
                        {
                            _FilteredData.Add(new double[data.GetLength(0), 2]);
                            TFilter filter = _FilterChain[j];
                            _StableFilter.Add(true);
                            _LastComputedFilterChain.Add(filter.Name);
                            double[] xin = new double[data.GetLength(0)];
                            double[] xout = new double[data.GetLength(0)];

                            if (j == 0)
                            {
                                for (int k = 0; k < data.GetLength(0); ++k)
                                {
                                    xin[k] = data[k, 1];
                                }
                            }
                            else
                            {
                                for (int k = 0; k < data.GetLength(0); ++k)
                                {
                                    xin[k] = _FilteredData[j - 1][k, 1];
                                }
                            }

                            filter.FilterData(xin, xout, xin.Length);
                            // Stability is asked of the filter after it has processed this data.
                            _StableFilter[j] = filter.IsStableFilter();
                            double min = 0;
                            double max = 0;
                            double sum = 0;
                            for (int k = 0; k < data.GetLength(0); ++k)
                            {
                                // The time column is copied from the input, so all stages share
                                // one time axis.
                                _FilteredData[j][k, 0] = data[k, 0];
                                _FilteredData[j][k, 1] = xout[k];
                                if (k == 0)
                                {
                                    min = xout[k];
                                    max = min;
                                }
                                else
                                {
                                    if (xout[k] < min)
                                    {
                                        min = xout[k];
                                    }
                                    else if (xout[k] > max)
                                    {
                                        max = xout[k];
                                    }
                                }
                                sum += xout[k];
                            }
                            _FilteredDataMinMax.Add(new double[] { min, max });
                            // Same population mean and deviation as for the raw data.
                            double avg = sum / data.GetLength(0);
                            _FilteredAvgData.Add(avg);

                            double stddev = 0;
                            for (int k = 0; k < data.GetLength(0); ++k)
                            {
                                stddev += Math.Pow(xout[k] - avg, 2.0);
                            }
                            _FilteredStdDevData.Add(Math.Sqrt(stddev / data.GetLength(0)));

                        }
                        filter_applied = true;
                        // Cleared only here, after every stage succeeds, which is what NeedRecalc
                        // tests.
                        _AlteredDataOrFilters = false;
                    }


                }
            }
            if (filter_applied || _AlteredTxRate)
            {
                // Resampling needs a rate above 0 and not 1, and either no filters or a filter
                // pass that is up to date.
                if (_TxRate > 0 && _TxRate != 1 && (_FilterChain == null || _FilterChain.Count == 0 || !_AlteredDataOrFilters))
                {
                    // Output capacity is TxRate/Rate times the input length, rounded. With Rate
                    // 100, 1000 samples and TxRate 50, that gives 500 slots. Only the k slots
                    // actually written are copied into _TxData.
                    int max = (int)(_TxRate / _ScaleObj.Rate * _WeightData.GetLength(0) + 0.5);
                    double[,] out_data = new double[max, 2];
                    int k = 0;

                    double t_tx_inc = 1.0 / _TxRate;
                    double[] data = new double[_WeightData.GetLength(0)];

                    // The last filter stage is resampled when filters exist; otherwise the raw
                    // weights are.
                    if (_FilterChain != null && _FilterChain.Count > 0)
                    {
                        for (int i = 0; i < _WeightData.GetLength(0); ++i)
                        {
                            data[i] = _FilteredData[_FilterChain.Count - 1][i, 1];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _WeightData.GetLength(0); ++i)
                        {
                            data[i] = _WeightData[i, 1];
                        }
                    }
                    double time_tx = 0;
                    double[] samples = new double[20];
                    int sample_index = 0;
                    for (int i = 0; i < _WeightData.GetLength(0); ++i)
                    {
                        double t = _WeightData[i, 0];
                        // Upsampling holds each value. Before input sample i, every output time up
                        // to its time receives sample i-1. With Rate 10 and TxRate 20, the input
                        // at 0.1 s emits outputs at 0 and 0.05 s, both holding sample 0. Nothing
                        // is emitted at i=0, since both times are 0.
                        if (_TxRate > _ScaleObj.Rate)  //Increase number of samples
                        {
                            while (time_tx < t && k < max)
                            {
                                out_data[k, 1] = data[i - 1];
                                out_data[k, 0] = time_tx;
                                ++k;
                                time_tx += t_tx_inc;
                            }
                        }
                        else //Decrease number of samples
                        {
                            // Downsampling averages windows of one output step, stamped at the
                            // window's end. With Rate 100 and TxRate 25, samples at 0 to 0.03 s
                            // collect, and the one at 0.04 s emits their mean stamped 0.04 s. The
                            // sample that closes a window joins neither window, and samples after
                            // the last closed window are not emitted. The buffer holds 20 samples.
                            if (t < time_tx + t_tx_inc)
                            {
                                samples[sample_index++] = data[i];
                            }
                            else
                            {
                                double avg = 0;
                                for (int s = 0; s < sample_index; ++s)
                                {
                                    avg += samples[s];
                                }
                                avg /= sample_index;
                                time_tx += t_tx_inc;
                                if (k < max)
                                {
                                    out_data[k, 1] = avg;
                                    out_data[k, 0] = time_tx;
                                    ++k;
                                }
                                sample_index = 0;
                            }
                        }
                    }

                    _TxData = new double[k, 2];
                    for (int i = 0; i < k; ++i)
                    {
                        _TxData[i, 0] = out_data[i, 0];
                        _TxData[i, 1] = out_data[i, 1];
                    }
                    _AlteredTxRate = false;
                }
            }
        }

        /// <summary>
        /// Looks only at the data and the spectrum flag. The filter chain does not matter here.
        /// </summary>
        public bool NeedSpectrumRecalc()
        {
            if (_WeightData != null && _WeightData.GetLength(0) > 0 && _AlteredDataOrFiltersForSpectrum)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes each percentage to the console and forwards it to the ProgressValue event.
        /// </summary>
        private void OnCompuation(int perc)
        {
            Console.WriteLine("Perc= " + perc.ToString());
            OnProgressValue(perc);
        }
        /// <summary>
        /// Computes the dB magnitude spectrum of the raw weights and of each filtered stage up to
        /// the Nyquist frequency, reporting progress as it goes. It runs only while the spectrum
        /// flag is set, and it blocks the calling thread for half a second at the end.
        /// </summary>
        public void ComputeSpectrums()
        {
            if (_WeightData != null && _WeightData.GetLength(0) > 0 && _AlteredDataOrFiltersForSpectrum)
            {
                // Progress counts 100 phases for the raw transform plus 100 for each filtered
                // stage.
                int num_phases = 100;
                if (_FilteredData != null && _FilteredData.Count > 0)
                {
                    num_phases += 100 * _FilteredData.Count;
                }
                ProgressValue progress = new ProgressValue(num_phases, 10);
                progress.UpdatePercentage += OnCompuation;

                int len = _WeightData.GetLength(0);
                AForge.Math.Complex[] y = new AForge.Math.Complex[len];

                for (int i = 0; i < len; ++i)
                {
                    y[i] = new AForge.Math.Complex(_WeightData[i, 1], 0);
                }

                // Transforms the whole series with the DFT, with no window. y holds the result
                // when the call returns.
                AForge.Math.FourierTransform.DFT(y, AForge.Math.FourierTransform.Direction.Forward, progress.AddToCurrentPhase, 10);

                // Bins are Rate/len apart and only bins below Nyquist are kept. With Rate 1000 and
                // 2000 samples, the spacing is 0.5 Hz and 1000 bins cover 0 to 499.5 Hz.
                double incr = _ScaleObj.Rate / (double)len;
                double freq = 0;

                double nyquist = _ScaleObj.Rate / 2.0;
                int max = (int)(nyquist / incr);
                if (max > len)
                {
                    max = len;
                }

                double mindata = double.MaxValue;
                double maxdata = double.MinValue;

                _SpectrumData = new double[max, 2];
                _SpectrumDataPeak = new List<Tuple<double,double>>();
                _MinSpectrumFreq = 0;
                _MaxSpectrumFreq = nyquist;
                double last_peak = 0.0;
                for (int i = 0; i < max; ++i)
                {
                    double magnitude = Math.Sqrt(y[i].Re * y[i].Re + y[i].Im * y[i].Im);
                    // Magnitude in dB is 20·log10|Y|. A bin of exactly zero gives negative
                    // infinity, which then becomes the minimum.
                    magnitude = 20.0 * Math.Log10(magnitude);
                    _SpectrumData[i, 0] = freq;
                    _SpectrumData[i, 1] = magnitude;

                    if (magnitude < mindata)
                    {
                        mindata = magnitude;
                    }
                    if (magnitude > maxdata)
                    {
                        maxdata = magnitude;
                    }

                    // Bin i-1 counts as a peak when it is at least as high as both neighbours,
                    // lies above 1 Hz, and its dB value differs from the last recorded peak. A
                    // flat top such as 3, 5, 5, 4 is therefore recorded once, at the first 5.
                    if (i > 1 && _SpectrumData[i - 2, 1] <= _SpectrumData[i - 1, 1] && _SpectrumData[i - 1, 1] >= _SpectrumData[i, 1]
                        && _SpectrumData[i - 1, 0] > 1 && _SpectrumData[i - 1, 1] != last_peak)
                    {
                        Tuple<double, double> t = new Tuple<double, double>(_SpectrumData[i - 1, 0],_SpectrumData[i - 1, 1]);
                        last_peak = _SpectrumData[i - 1, 1];
                        _SpectrumDataPeak.Add(t);
                    }
                    freq += incr;
                }
                _MinRawSpectrumData = mindata;
                _MaxRawSpectrumData = maxdata;
                if (_FilteredData != null && _FilteredData.Count > 0)
                {
                    // Filtered spectra reuse len, incr and max from the raw transform, so each
                    // stage is read over the raw series' length.
                    _SpectrumFilteredData = new List<double[,]>();
 
                    if (_FilteredSpectrumDataMinMax != null)
                    {
                        _FilteredSpectrumDataMinMax.Clear();
                    }
                    else
                    {
                        _FilteredSpectrumDataMinMax = new List<double[]>();
                    }

                    for (int nfi = 0; nfi < _FilteredData.Count; ++nfi)
                    {
                        y = new AForge.Math.Complex[len];
                        for (int i = 0; i < len; ++i)
                        {
                            y[i] = new AForge.Math.Complex(_FilteredData[nfi][i, 1], 0);
                        }
                        progress.LastPhaseValue = 0;
                        AForge.Math.FourierTransform.DFT(y, AForge.Math.FourierTransform.Direction.Forward, progress.AddToCurrentPhase, 10);
                        _SpectrumFilteredData.Add(new double[max, 2]);

                        mindata = double.MaxValue;
                        maxdata = double.MinValue;
                        freq = 0;

                        for (int i = 0; i < max; ++i)
                        {
                            double magnitude = Math.Sqrt(y[i].Re * y[i].Re + y[i].Im * y[i].Im);
                            magnitude = 20.0 * Math.Log10(magnitude);
                            _SpectrumFilteredData[nfi][i, 0] = freq;
                            _SpectrumFilteredData[nfi][i, 1] = magnitude;
                            if (magnitude < mindata)
                            {
                                mindata = magnitude;
                            }
                            if (magnitude > maxdata)
                            {
                                maxdata = magnitude;
                            }
                            freq += incr;
                        }
                        _FilteredSpectrumDataMinMax.Add(new double[] { mindata, maxdata });
                    }
                }
                // Progress is shown at 100 for half a second on the calling thread, then reset to
                // 0. The flag is cleared last.
                OnProgressValue(100);
                Thread.Sleep(500);
                OnProgressValue(0);
                _AlteredDataOrFiltersForSpectrum = false;
            }
        }

        /// <summary>
        /// Shifts a series by delta_time into _RetriggeredData, with a new time axis from 0 and
        /// zeros filling the gap. Index 0 means the raw weights and k means stage k-1. A positive
        /// shift delays the data and a negative one advances it. An invalid index leaves the
        /// previous result in place.
        /// </summary>
        public void RetriggerData(int filter_index, double delta_time)
        {
            if (filter_index == 0 || (_FilterChain != null && filter_index <= _FilterChain.Count))
            {
                double[,] data;
                if(filter_index == 0)
                {
                    data = _WeightData;
                }
                else
                {
                    data = _FilteredData[filter_index - 1];
                }

                // The shift is rounded to whole samples. With Rate 100, 0.05 s gives 5 samples.
                int delay_samples = (int)(_ScaleObj.Rate*Math.Abs(delta_time) + 0.5);

                int count = data.GetLength(0);
                _RetriggeredData = new double[count, 2];
                double time_inc = 1.0 / _ScaleObj.Rate;
                double time = 0;

                int i = 0;
                // Delay: the first delay_samples outputs are zero, and output[delay_samples] =
                // data[0].
                if (delta_time > 0)
                {
                    for (; i < delay_samples; ++i)
                    {
                        _RetriggeredData[i, 0] = time;
                        _RetriggeredData[i, 1] = 0;
                        time += time_inc;
                    }
                    int j = 0;
                    for (; i < count; ++i)
                    {
                        _RetriggeredData[i, 0] = time;
                        _RetriggeredData[i, 1] = data[j, 1];
                        time += time_inc;
                        ++j;
                    }
                }
                else
                {
                    // Advance: output[i] = data[i + delay_samples], and the last delay_samples
                    // outputs are zero.
                    for (; i < count - delay_samples; ++i)
                    {
                        _RetriggeredData[i, 0] = time;
                        _RetriggeredData[i, 1] = data[delay_samples + i, 1];
                        time += time_inc;
                    }
                    for (; i < count; ++i)
                    {
                        _RetriggeredData[i, 0] = time;
                        _RetriggeredData[i, 1] = 0;
                        time += time_inc;
                    }
                }

            }
        }

        /// <summary>
        /// Builds _WeightDataExt as a copy of the weights extended to uptosamples with zero values.
        /// The time axis continues in 1/Rate steps from the last sample. With 1000 samples at Rate
        /// 100 and uptosamples 1024, the 24 added samples run from 10.00 s to 10.23 s.
        /// </summary>
        public void AppendZeroValues(int uptosamples)
        {
            int num_samples = _WeightData.GetLength(0);
            double initime = _WeightData[_WeightData.GetLength(0) - 1, 0];
            double time = 1.0 / _ScaleObj.Rate;
            double[,] out_data = new double[uptosamples, 2];
            for (int i = 0; i < num_samples; ++i)
            {
                out_data[i, 0] = _WeightData[i, 0];
                out_data[i, 1] = _WeightData[i, 1];
            }
            for (; num_samples < uptosamples; num_samples++)
            {
                initime += time;
                out_data[num_samples, 0] = initime;
                out_data[num_samples, 1] = 0;
            }
            _WeightDataExt = out_data;
        }
        /// <summary>
        /// Returns (rise found, rise time, rise index, fall found, fall time, fall index). The rise
        /// is the first sample at or above the threshold. The fall is the last sample before the
        /// first later sample below it. For 0, 2, 3, 1 with threshold 2, the indexes are 1 and 2. A
        /// series that never drops back gives fall found = false.
        /// </summary>
        public Tuple<bool, double, int, bool, double, int> FindThresholdCrossingTimes(int filter_index, double threshold, bool retriggered)
        {
            Tuple<bool, double, int, bool, double, int> ret = new Tuple<bool, double, int, bool, double, int>(false, 0, 0, false, 0, 0);
            if (filter_index == 0 || (_FilterChain != null && filter_index <= _FilterChain.Count))
            {
                double[,] data;
                bool st = false;
                double t1 = 0;
                int index_t1 = 0;
                bool st2 = false;
                double t2 = 0;
                int index_t2 = 0;

                // With retriggered set, _RetriggeredData is scanned, but filter_index must still
                // pass the check above.
                if (retriggered)
                {
                    data = _RetriggeredData;
                }
                else
                {
                    if (filter_index == 0)
                    {
                        data = _WeightData;
                    }
                    else
                    {
                        data = _FilteredData[filter_index - 1];
                    }
                }
                for (int i = 0; i < data.GetLength(0); ++i)
                {
                    if (!st && data[i, 1] >= threshold)
                    {
                        st = true;
                        t1 = data[i, 0];
                        index_t1 = i;
                    }
                    if (st && !st2 && data[i, 1] < threshold)
                    {
                        st2 = true;
                        t2 = data[i - 1, 0];
                        index_t2 = i - 1;
                    }
                }
                ret = new Tuple<bool, double, int, bool, double, int>(st, t1, index_t1, st2, t2, index_t2);
            }

            return ret;
        }

        /// <summary>
        /// Same crossing search as the previous method, always on _RetriggeredData. Missing or
        /// empty data gives all false and zero values.
        /// </summary>
        public Tuple<bool, double, int, bool, double, int> FindThresholdCrossingTimeOnRetriggered(double threshold)
        {
            Tuple<bool, double, int, bool, double, int> ret = new Tuple<bool, double, int, bool, double, int>(false, 0, 0, false, 0, 0);
            bool st = false;
            double t1 = 0;
            int index_t1 = 0;
            bool st2 = false;
            double t2 = 0;
            int index_t2 = 0;

            if (_RetriggeredData != null && _RetriggeredData.Length > 0)
            {
                for (int i = 0; i < _RetriggeredData.GetLength(0); ++i)
                {
                    if (!st && _RetriggeredData[i, 1] >= threshold)
                    {
                        st = true;
                        t1 = _RetriggeredData[i, 0];
                        index_t1 = i;
                    }
                    else if (st && !st2 && _RetriggeredData[i, 1] < threshold)
                    {
                        st2 = true;
                        t2 = _RetriggeredData[i - 1, 0];
                        index_t2 = i - 1;
                    }
                }
                ret = new Tuple<bool, double, int, bool, double, int>(st, t1, index_t1, st2, t2, index_t2);
            }

            return ret;
        }
        /// <summary>
        /// Returns (first time, last time, first index, last index) of samples at or above the
        /// threshold. Samples below it in between are ignored, so 0, 5, 0, 5, 0 with threshold 5
        /// gives indexes 1 and 3. Fewer than two such samples gives null.
        /// </summary>
        public Tuple<double, double, int, int> FindOverThresholdRegion(int filter_index, double threshold)
        {
            Tuple<double, double, int, int> ret = null;
            if (filter_index == 0 || (_FilterChain != null && filter_index <= _FilterChain.Count))
            {
                double[,] data;
                if(filter_index == 0)
                {
                    data = _WeightData;
                }
                else
                {
                    data = _FilteredData[filter_index - 1];
                }
                double t1 = 0;
                double t2 = 0;
                int i1 = 0;
                int i2 = 0;

                bool st1 = false;
                bool st2 = false;
                for(int i = 0;i< data.GetLength(0);++i)
                {
                    if (data[i, 1] >= threshold)
                    {
                        if (!st1)
                        {
                            st1 = true;
                            t1 = data[i, 0];
                            i1 = i;
                        }
                        else
                        {
                            st2 = true;
                            t2 = data[i, 0];
                            i2 = i;
                        }
                    }
                }
                if (st1 & st2)
                {
                    ret = new Tuple<double, double, int, int>(t1, t2, i1, i2);
                }

            }
            return ret;
        }
        /// <summary>
        /// Looks inside the over-threshold span for the window whose mean is closest to target.
        /// Returns (start time, window length in seconds, mean), or null if no span exists. Window
        /// starts step by dt and lengths grow from min_time_win up to the span end. With Rate 100,
        /// dt 0.1 and min_time_win 0.5, starts are 10 samples apart and windows are at least 50
        /// samples. If no window fits, the result is (0, 0, 0).
        /// </summary>
        public Tuple<double, double, double> FindBestRegion(int filter_index,double target, double threshold, double dt, double min_time_win)
        {
            Tuple<double, double, double> ret = null;
            if (filter_index == 0 || (_FilterChain != null && filter_index <= _FilterChain.Count))
            {
                double[,] data;
                if (filter_index == 0)
                {
                    data = _WeightData;
                }
                else
                {
                    data = _FilteredData[filter_index - 1];
                }
                Tuple<double, double, int, int> overt = FindOverThresholdRegion(filter_index,threshold);
                double best_avg = 0;
                double best_diff = double.MaxValue;
                int best_index = 0;
                int best_num_samples = 0;
                if(overt != null)
                {
                    int int_dt = (int)(_ScaleObj.Rate * dt + 0.5);
                    int min_samples_search = (int)(_ScaleObj.Rate * min_time_win + 0.5);
                    int i = overt.Item3;
                    while (i+min_samples_search < overt.Item4)
                    {
                        // Every length is summed from scratch, so the cost grows roughly with the
                        // cube of the span length.
                        for (int ms = min_samples_search; i+ms < overt.Item4; ++ms)
                        {
                            double avg = 0;
                            int num = 0;
                            int n = i;
                            for (; num < ms; ++num)
                            {
                                avg += data[n, 1];
                                ++n;
                            }
                            avg /= num;
                            double diff = Math.Abs(avg - target);
                            if (diff < best_diff)
                            {
                                best_diff = diff;
                                best_avg = avg;
                                best_index = i;
                                best_num_samples = ms;
                            }
                        }
                        i += int_dt;
                    }
                    // Start time is computed as index/Rate, which equals the time column because
                    // every loader starts at time 0.
                    double t1 = (double)best_index / (double)_ScaleObj.Rate;
                    double t2 = (double)best_num_samples / (double)_ScaleObj.Rate;
                    ret = new Tuple<double, double, double>(t1, t2, best_avg);
                }
            }
            return ret;
        }

        /// <summary>
        /// Finds runs of consecutive samples within target ± tol and returns (start time, end time,
        /// min, max) of one run. A run counts only with at least two samples and only when an
        /// out-of-band sample ends it. The default picks the run with the most samples; otherwise
        /// the one with the smallest spread. Ties keep the earlier run.
        /// </summary>
        public Tuple<double, double, double, double> FindRegion(int filter_index, double target, double tol, bool max_points_search = true)
        {
            Tuple<double, double, double, double> ret = null;

            if (filter_index == 0 || (_FilterChain != null && filter_index <= _FilterChain.Count))
            {
                double min_limit = target - tol;
                double max_limit = target + tol;

                double[,] data;
                if (filter_index == 0)
                {
                    data = _WeightData;
                }
                else
                {
                    data = _FilteredData[filter_index - 1];
                }

                List< Tuple<double, double, double, double> > found_regions = new List< Tuple<double, double, double, double> >();

                bool res1 = false;
                bool res2 = false;
                double t1 = 0;
                double t2 = 0;
                int max_points = 0;
                int num_points = 0;
                int point_index = 0;

                
                double min_value = double.MaxValue;
                int min_value_index = 0;
                double min_region_value = double.MaxValue;
                double max_region_value = double.MinValue;

                for (int i = 0; i < data.GetLength(0); ++i) 
                {
                    double value = data[i, 1];
                    if (value >= min_limit && value <= max_limit)
                    {
                        if (!res1)
                        {
                            t1 = data[i, 0];
                            res1 = true;
                        }
                        else
                        {
                            t2 = data[i, 0];
                            res2 = true;
                        }
                        num_points++;

                        if (value < min_region_value)
                        {
                            min_region_value = value;
                        }
                        if (value > max_region_value)
                        {
                            max_region_value = value;
                        }
                    }
                    else
                    {
                        // With target 10 and tol 1, the values 5, 9.5, 10.2, 12, 10, 10.5, 10.8, 3
                        // give two runs: 2 points with spread 0.7, and 3 points with spread 0.8.
                        // The count search picks the second run and the spread search the first.
                        if (res2)
                        {
                            Tuple<double, double, double, double> info = new Tuple<double, double, double, double>(t1, t2, min_region_value, max_region_value);
                            if (num_points > max_points)
                            {
                                max_points = num_points;
                                point_index = found_regions.Count;
                            }
                            if (max_region_value - min_region_value < min_value)
                            {
                                min_value = max_region_value - min_region_value;
                                min_value_index = found_regions.Count;
                            }
                            found_regions.Add(info);
                        }
                        res1 = false;
                        res2 = false;
                        num_points = 0;
                        min_region_value = double.MaxValue;
                        max_region_value = double.MinValue;
                    }
                }
                if (found_regions.Count > 0)
                {
                    if (max_points_search)
                    {
                        ret = found_regions[point_index];
                    }
                    else
                    {
                        ret = found_regions[min_value_index];
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// filter1 and filter2 are zero-based stage indexes, and filter2 must come later. Returns
        /// (overlap start, overlap end, peak of stage 1, peak of stage 2, time stage 2 first
        /// exceeds the threshold), or null unless the end follows the start.
        /// </summary>
        public Tuple<double, double, double, double, double> ComputeFilteredDataOverlapRegionTime(double threshold, int filter1, int filter2, double tol)
        {
            Tuple<double, double, double, double, double> ret = null;

            if (_FilterChain != null && filter1 >= 0 && filter1 < _FilterChain.Count && filter2 > filter1 && filter2 < _FilterChain.Count)
            {
                double t1 = 0;
                double t2 = 0;
                double time_start = 0;
                bool ov_start = false;
                double max_f1 = Double.MinValue;
                double max_f2 = Double.MinValue;

                for (int i = 0; i < _FilteredData[filter1].GetLength(0); ++i)
                {

                    double f1 = _FilteredData[filter1][i, 1];
                    double f2 = _FilteredData[filter2][i, 1];


                    if (time_start == 0 && f2 > threshold)
                    {
                        time_start = _FilteredData[filter2][i, 0];
                    }

                    // Overlap starts at the first sample where both stages exceed the threshold
                    // and differ by at most tol. The end is the last later sample meeting the same
                    // test. The peaks cover every above-threshold sample from the start on.
                    if (f1 > threshold && f2 > threshold)
                    {
                        if (!ov_start)
                        {
                            if (Math.Abs(f1 - f2) <= tol)
                            {
                                ov_start = true;
                                t1 = _FilteredData[filter1][i, 0];
                                max_f1 = f1;
                                max_f2 = f2;
                            }
                        }
                        else
                        {
                            if (Math.Abs(f1 - f2) <= tol)
                            {
                                t2 = _FilteredData[filter1][i, 0];
                            }
                            if (f1 > max_f1)
                            {
                                max_f1 = f1;
                            }
                            if (f2 > max_f2)
                            {
                                max_f2 = f2;
                            }
                        }
                    }
                }
                if (t2 > t1)
                {
                    ret = new Tuple<double, double, double, double, double>(t1, t2, max_f1, max_f2, time_start);
                }
            }

            return ret;
        }
        /// <summary>
        /// Returns the mean, population deviation, min and max over an inclusive window of samples.
        /// c1 and c2 are offsets from a base index found by a threshold crossing, or absolute
        /// indexes when from_threshold_cross is false. Filter index 0 is raw data and k is stage
        /// k-1.
        /// </summary>
        public Tuple<double, double, double, double> ComputeAverageDev(
            int filter_index
            , bool from_threshold_cross
            , double threshold
            , int c1
            , int c2
            , bool reverse
            , bool under_threshold)
        {//Returns average, stddev, minvalue, maxvalue
            Tuple<double, double, double, double> ret = null;
            if (filter_index == 0 || (_FilterChain != null && filter_index > 0 && filter_index <= _FilterChain.Count))
            {
                int num_samples;
                double[,] data;

                if (filter_index == 0)
                {
                    num_samples = _WeightData.GetLength(0);
                    data = _WeightData;
                }
                else
                {
                    num_samples = _FilteredData[filter_index - 1].GetLength(0);
                    data = _FilteredData[filter_index - 1];
                }

                // dallaza is the base index added to c1 and c2. It stays -1, so the result is
                // null, when a requested crossing is never found.
                int dallaza = -1;
                if (from_threshold_cross)
                {
                    // Reverse searches back from the end for the last sample at or above the
                    // threshold, at index i. under_threshold takes i+c1 to i+c2, after that
                    // sample; otherwise i-c2 to i-c1, before it.
                    if (reverse)
                    {
                        for (int i = num_samples - 1; i >= 0; --i)
                        {
                            if (data[i, 1] >= threshold)
                            {
                                if (under_threshold)
                                {
                                    c1 = i + c1;
                                    c2 = i + c2;
                                    dallaza = 0;
                                }
                                else
                                {
                                    dallaza = i - c2;
                                    c2 = i - c1;
                                    c1 = dallaza;
                                    dallaza = 0;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Forward takes the first sample at or above the threshold, at index i.
                        // under_threshold takes i-c2 to i-c1, before the crossing: i=500, c1=10
                        // and c2=50 give 450 to 490. Otherwise it takes i+c1 to i+c2, after the
                        // crossing.
                        for (int i = 0; i < num_samples; ++i)
                        {
                            if (data[i, 1] >= threshold)
                            {
                                if (under_threshold)
                                {
                                    dallaza = i - c2;
                                    c2 = i - c1;
                                    c1 = dallaza;
                                    dallaza = 0;
                                }
                                else
                                {
                                    dallaza = i;
                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    dallaza = 0;
                }
                // The window must lie inside the data with c2 greater than c1. Otherwise the
                // result is null.
                if(dallaza >=0  && c1>= 0 && dallaza + c1 < num_samples && c2 > c1 && dallaza + c2 < num_samples)
                {
                    double avg = 0;
                    int ctr = 0;
                    int num = c2 - c1 + 1;
                    double minvalue = double.MaxValue;
                    double maxvalue = double.MinValue;

                    int data_index = dallaza + c1;
                    for (; ctr < num; ++ctr)
                    {
                        double value = data[data_index, 1];
                        avg += value;
                        if (value > maxvalue)
                        {
                            maxvalue = value;
                        }
                        if (value < minvalue)
                        {
                            minvalue = value;
                        }
                        ++data_index;
                    }

                    avg /= num;

                    double vsum1 = 0;
                    ctr = 0;
                    int data_index1 = dallaza + c1;
                    for (; ctr < num; ++ctr)
                    {
                        vsum1 += Math.Pow(avg - data[data_index1, 1], 2.0);
                        ++data_index1;
                    }
                    vsum1 /= (double)num;
                    vsum1 = Math.Sqrt(vsum1);
                    ret = new Tuple<double, double, double, double>(avg, vsum1, minvalue, maxvalue);
                }
            }
            return ret;
        }
        /// <summary>
        /// Same as the sample-offset overload, with t1 and t2 in seconds rounded to samples. At
        /// Rate 100, 0.1 and 0.5 become 10 and 50.
        /// </summary>
        public Tuple<double, double, double, double> ComputeAverageDev(
            int filter_index
            , bool from_threshold_cross
            , double threshold
            , double t1
            , double t2
            , bool reverse
            , bool under_threshold)
        {
            int c1 = (int)(t1 * _ScaleObj.Rate + 0.5);
            int c2 = (int)(t2 * _ScaleObj.Rate + 0.5);
            return ComputeAverageDev(filter_index, from_threshold_cross, threshold, c1, c2, reverse, under_threshold);

        }
        /// <summary>
        /// Mean, population deviation, min and max over a window placed relative to edge ph1 or
        /// ph2. c1 (displacement) and c2 (window size) are fractions out of 10000 of the ph2-ph1
        /// distance. With ph1=1000, ph2=3000, c1=500 and c2=2500, the window is shifted 100 samples
        /// and is 500 samples wide.
        /// </summary>
        public Tuple<double, double, double, double> ComputeAverageDev(
            int filter_index
            , int c1
            , int c2
            , int ph1
            , int ph2
            , bool reverse
            , bool from_ph1)
        {
            Tuple<double, double, double, double> ret = null;
            if (filter_index == 0 || (_FilterChain != null && filter_index > 0 && filter_index <= _FilterChain.Count))
            {
                int num_samples;
                double[,] data;
                int displacement_samples = (int)(((double)c1 / 10000.0) * (ph2 - ph1) + 0.5);
                int calculation_area = (int)(((double)c2 / 10000.0) * (ph2 - ph1) + 0.5);
                if (filter_index == 0)
                {
                    num_samples = _WeightData.GetLength(0);
                    data = _WeightData;
                }
                else
                {
                    num_samples = _FilteredData[filter_index - 1].GetLength(0);
                    data = _FilteredData[filter_index - 1];
                }

                int dallaza = -1;
                int c2_dallaza = -1;
                // Forward windows run from p+displacement to p+displacement+area, and reverse
                // windows from p-displacement-area to p-displacement, where p is the chosen edge.
                // Both ends are included, so area+1 samples are used.
                if (from_ph1)
                {
                    if (reverse)
                    {
                        dallaza = ph1 - displacement_samples - calculation_area;
                        c2_dallaza = ph1 - displacement_samples;
                    }
                    else
                    {
                        dallaza = ph1 + displacement_samples;
                        c2_dallaza = ph1 + displacement_samples + calculation_area;
                    }
                }
                else
                {
                    if (reverse)
                    {
                        dallaza = ph2 - displacement_samples - calculation_area;
                        c2_dallaza = ph2 - displacement_samples;
                    }
                    else
                    {
                        dallaza = ph2 + displacement_samples;
                        c2_dallaza = ph2 + displacement_samples + calculation_area;
                    }
                }
                // A window of zero size or one outside the data gives null.
                if (dallaza >= 0 && c2_dallaza > dallaza && dallaza < num_samples && c2_dallaza < num_samples)
                {
                    double avg = 0;
                    int ctr = 0;
                    int num = c2_dallaza - dallaza + 1;
                    double minvalue = double.MaxValue;
                    double maxvalue = double.MinValue;

                    int data_index = dallaza;
                    for (; ctr < num; ++ctr)
                    {
                        double value = data[data_index, 1];
                        avg += value;
                        if (value > maxvalue)
                        {
                            maxvalue = value;
                        }
                        if (value < minvalue)
                        {
                            minvalue = value;
                        }
                        ++data_index;
                    }

                    avg /= num;

                    double vsum1 = 0;
                    ctr = 0;
                    int data_index1 = dallaza;
                    for (; ctr < num; ++ctr)
                    {
                        vsum1 += Math.Pow(avg - data[data_index1, 1], 2.0);
                        ++data_index1;
                    }
                    vsum1 /= (double)num;
                    vsum1 = Math.Sqrt(vsum1);
                    ret = new Tuple<double, double, double, double>(avg, vsum1, minvalue, maxvalue);
                }
            }
            return ret;
        }
        /// <summary>
        /// Min and max dB over bins c1 to c2 inclusive, from the raw spectrum (index 0) or stage
        /// k-1's spectrum. ComputeSpectrums must have run first. Invalid bounds give null.
        /// </summary>
        public Tuple<double, double> GetMinMaxSpectrumRegion(int filter_index, int c1, int c2)
        {
            Tuple<double, double> ret = null;
            if (filter_index == 0 || (_FilterChain != null && filter_index > 0 && filter_index <= _FilterChain.Count))
            {
                int num_samples;
                double[,] data;

                if (filter_index == 0)
                {
                    num_samples = _SpectrumData.GetLength(0);
                    data = _SpectrumData;
                }
                else
                {
                    num_samples = _SpectrumFilteredData[filter_index - 1].GetLength(0);
                    data = _SpectrumFilteredData[filter_index - 1];
                }

                int dallaza = 0;
               
                if (dallaza >= 0 && c1 >= 0 && dallaza + c1 < num_samples && c2 > c1 && dallaza + c2 < num_samples)
                {                    
                    int ctr = 0;
                    int num = c2 - c1 + 1;
                    double minvalue = double.MaxValue;
                    double maxvalue = double.MinValue;

                    int data_index = dallaza + c1;
                    for (; ctr < num; ++ctr)
                    {
                        double value = data[data_index, 1];                       
                        if (value > maxvalue)
                        {
                            maxvalue = value;
                        }
                        if (value < minvalue)
                        {
                            minvalue = value;
                        }
                        ++data_index;
                    }
                    ret = new Tuple<double, double>( minvalue, maxvalue);
                }
            }
            return ret;
        }
        /// <summary>
        /// Writes the scale header and then one ADC value per line. The method returns true unless
        /// the writer throws. The sample lines carry no (ph1)/(ph2) markers, and the description is
        /// not written.
        /// </summary>
        public bool Save(string filename)
        {
            bool st = true;
            TextWriter writer = new StreamWriter(filename, false);
            Scale sc = _ScaleObj;
            writer.WriteLine("Unit= " + sc.GetUnitString());
            string val = "Capacity= " + sc.RangeValues[0].Capacity;
            // Capacity and division for ranges 1 and 2 are appended only when that range's
            // capacity is above 0.
            if (sc.RangeValues[1].Capacity > 0)
            {
                val += "/" + sc.RangeValues[1].Capacity;
            }
            if (sc.RangeValues[2].Capacity > 0)
            {
                val += "/" + sc.RangeValues[2].Capacity;
            }
            writer.WriteLine(val);

            val = "Division= " + sc.RangeValues[0].Division;
            if (sc.RangeValues[1].Capacity > 0)
            {
                val += "/" + sc.RangeValues[1].Division;
            }
            if (sc.RangeValues[2].Capacity > 0)
            {
                val += "/" + sc.RangeValues[2].Division;
            }
            writer.WriteLine(val);
            writer.WriteLine("Decimals= " + sc.Decimals);
            // Calibration weights are written from point 1 onward until a point with weight 0 or
            // less.
            val = "Calib. weight= " + sc.CalibPoints[1].Weight;
            int i = 2;
            while (sc.CalibPoints[i].Weight > 0)
            {
                val += "/" + sc.CalibPoints[i++].Weight;
            }
            writer.WriteLine(val);
            writer.WriteLine("ADC 0= " + sc.CalibPoints[0].Adc);
            writer.WriteLine("ADC 1= " + sc.CalibPoints[1].Adc);
            i = 2;
            while (sc.CalibPoints[i].Weight > 0)
            {
                writer.WriteLine("ADC " + i + "= " + sc.CalibPoints[i++].Adc);
            }
            writer.WriteLine();
            writer.WriteLine("ADC rate= " + sc.ExternRate);
            writer.WriteLine("Alphatrimmed length= " + sc.AlphaTrimmedFilter.MovingAverageWindow);
            writer.WriteLine("Alphatrimmed avg= " + sc.AlphaTrimmedFilter.MovingAverageAverage);
            writer.WriteLine("Alphatrimmed pit= " + sc.AlphaTrimmedFilter.MovinAveragePit);
            writer.WriteLine();

            // The count comes from _AdcData, which every load and cut sizes to NumSamples.
            writer.WriteLine("Values= " + _AdcData.GetLength(0));
            writer.WriteLine();
            writer.WriteLine("Zero= " + sc.AdcZero);
            for (int j = 0; j < _AdcData.GetLength(0); ++j)
            {
                writer.WriteLine(_AdcData[j, 1].ToString());
            }
            writer.Close();
            return st;
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }
        public double MinTime 
        {
            get
            {
                return _MinTime;
            }
            set
            {
                _MinTime = value;
            }
        }
        public double MaxTime
        {
            get
            {
                return _MaxTime;
            }
            set
            {
                _MaxTime = value;
            }
        }
        public double MinRawWeight
        {
            get
            {
                return _MinRawWeight;
            }
            set
            {
                _MinRawWeight = value;
            }
        }
        public double MaxRawWeight
        {
            get
            {
                return _MaxRawWeight;
            }
            set
            {
                _MaxRawWeight = value;
            }
        }
        public List<double[]> FilteredDataMinMax
        {
            get
            {
                return _FilteredDataMinMax;
            }
            set
            {
                _FilteredDataMinMax = value;
            }
        }
        public double AvgRawWeight 
        {
            get
            {
                return _AvgRawWeight;
            }
            set
            {
                _AvgRawWeight = value;
            }
        }
        public double StdDevRawWeight 
        {
            get
            {
                return _StdDevRawWeight;
            }
            set
            {
                _StdDevRawWeight = value;
            }
        }
        public List<double> FilteredAvgData
        {
            get
            {
                return _FilteredAvgData;
            }
            set
            {
                _FilteredAvgData = value;
            }
        }
        public List<double> FilteredStdDevData
        {
            get
            {
                return _FilteredStdDevData;
            }
            set
            {
                _FilteredStdDevData = value;
            }
        }

        public double MinSpectrumFreq
        {
            get
            {
                return _MinSpectrumFreq;
            }
            set
            {
                _MinSpectrumFreq = value;
            }
        }
        public double MaxSpectrumFreq
        {
            get
            {
                return _MaxSpectrumFreq;
            }
            set
            {
                _MaxSpectrumFreq = value;
            }
        }
        public double MinRawSpectrumData
        {
            get
            {
                return _MinRawSpectrumData;
            }
            set
            {
                _MinRawSpectrumData = value;
            }
        }
        public double MaxRawSpectrumData
        {
            get
            {
                return _MaxRawSpectrumData;
            }
            set
            {
                _MaxRawSpectrumData = value;
            }
        }
        public List<double[]> FilteredSpectrumDataMinMax
        {
            get
            {
                return _FilteredSpectrumDataMinMax;
            }
            set
            {
                _FilteredSpectrumDataMinMax = value;
            }
        }
        public Scale.CaptureSettings CaptureSettings
        {
            get
            {
                return _CaptureSettings;
            }
        }

        public List<int> PhCell1Edge
        {
            get
            {
                return _PhCell1Edge;
            }
        }

        public List<int> PhCell2Edge
        {
            get
            {
                return _PhCell2Edge;
            }
        }

        /// <summary>
        /// Raises the event on the computing thread, and only when it has subscribers.
        /// </summary>
        private void OnProgressValue(int perc)
        {
            if (this.ProgressValue != null)
            {
                this.ProgressValue(perc);
            }
        }
        /// <summary>
        /// Returns the one-based index of the first stage marked unstable in the last filter pass,
        /// matching the filter_index convention. Returns 0 when every stage is stable or no pass
        /// has run.
        /// </summary>
        public int GetFirstUnstableFilter()
        {
            if (_StableFilter.Count > 0)
            {
                for (int i = 0; i < _StableFilter.Count; ++i)
                {
                    if (!_StableFilter[i])
                    {
                        return (i + 1);
                    }
                }

            }
            return 0;
        }

        /// <summary>
        /// Zero-based index into the names recorded by the last filter pass. Returns null when no
        /// pass has run or the index is out of range.
        /// </summary>
        public List<Dictionary.LanguagePair> GetLastComputedFiltername(int index)
        {
            if (_LastComputedFilterChain.Count > 0)
            {
                if (index >= 0 && index < _LastComputedFilterChain.Count)
                {
                    return _LastComputedFilterChain[index];
                }
            }
            return null;
        }
    }
}
