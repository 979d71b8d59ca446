using TallaLin.Dictionary;
using TallaLin.Util;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace TallaLin.Filters
{
    /// <summary>
    /// Define the class parents of the various filter that can be used with the decoder
    /// </summary>
    [Serializable]
    public abstract class TFilter
    {
        /// <summary>
        /// Status of coefficient
        /// </summary>
        protected enum TStatus
        {
            //: status undefined
            NotSet = 0,
            //: status stable
            SetStable = 1,
            //: status unstable
            SetUnstable = 2
        };

        #region Fields
        private int _Index;
        private string _Id;
        private List<LanguagePair> _Name;
        private FilterParameter[] _Parameters;
        private int _SampleRate;
        /// <summary>
        /// Rows are points; column 0 is passed through to the output and column 1 is the filtered
        /// value.
        /// </summary>
        private double[,] _InValues; // InValues[0,x] and Invalues[1,x] input values for filter
        private double[,] _OutValues; // OutValues[0,x] and OutValues[1,x] output values for filter
        private double _FilterId;
        /// <summary>
        /// Last status of coefficient
        /// </summary>
        protected TStatus _Status;
        #endregion
        #region Properties
        public int Index
        {
            get { return _Index; }
            set { this._Index = value; }
        }
        public double FilterId
        {
            get { return _FilterId; }
            set { _FilterId = value; }
        }
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        [XmlIgnore]
        public List<LanguagePair> Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public FilterParameter[] Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; }
        }
        public int SampleRate
        {
            get { return _SampleRate; }
            set { _SampleRate = value; }
        }
        #region Non-serializable
        public Type TypeOfFilter
        {
            get { return GetType(); }
        }
        #endregion
        #endregion

        /// <summary>
        /// Initialize the filter with the given parameters
        /// </summary>    
        public abstract void InitFilter();
        /// <summary>
        /// Execute high-performance filtering 
        /// </summary>
        /// <param name="datain"></param>
        /// <param name="dataout"></param>
        /// <param name="length"></param>
        public abstract void FilterData(double[] datain, double[] dataout, int length);
        /// <summary>
        /// Applies the filter only to the next input received in activation
        /// </summary>
        /// <param name="datain"></param>
        /// <returns></returns>
        public abstract double NextFilteredData(double datain);
        /// <summary>
        /// Return the approximated filter parameter used for info
        /// </summary>
        /// <returns></returns>
        public abstract string ValueStr();

        public TFilter()
        {
            // change filterid every time is instatiate
            DateTime curtime = DateTime.Now;

            // Seeded from the clock time, so two filters created within the same millisecond get
            // the same FilterId.
            Random rnd = new Random(curtime.Second * 1000 + curtime.Millisecond);
            // Skips Second values so the draw also depends on the current second.
            for (int i = 0; i < curtime.Second; i++)
            {
                rnd.NextDouble();
            }
            _FilterId = rnd.NextDouble();
        }
        public TFilter(string id, List<LanguagePair> name) : this()
        {
            _Id = id;
            _Name = name;
        }
        /// <summary>
        /// Name of single filter
        /// </summary>
        /// <returns></returns>
        public string FilterName(string language)
        {
            // An empty language string takes the first entry; no match returns an empty string.
            string FilterName = "";

            if (_Name != null && (_Name.Count > 0))
            {
                foreach (LanguagePair entry in _Name)
                {
                    if ((entry.LanguageId == language) || (language == ""))
                    {
                        FilterName = entry.LanguageText;
                        break;
                    }
                }
            }

            return FilterName;
        }

        /// <summary>
        /// Set input data
        /// </summary>
        /// <param name="data"></param>
        public void SetInValues(double[,] data)
        {
            // Copies only the first two columns; the source must have at least two.
            _InValues = new double[data.GetLength(0), 2];
            for (int i = 0; i < data.GetLength(0); i++)
            {
                _InValues[i, 0] = data[i, 0];
                _InValues[i, 1] = data[i, 1];
            }
        }

        /// <summary>
        /// Compute filter output
        /// </summary>
        public void ComputeDataIn()
        {
            // Resets state each time, so repeated calls give the same output. SetInValues must be
            // called first.
            InitFilter();
            _OutValues = new double[_InValues.GetLength(0), 2];
            for (int i = 0; i < _InValues.GetLength(0); i++)
            {
                _OutValues[i, 0] = _InValues[i, 0];
                _OutValues[i, 1] = NextFilteredData(_InValues[i, 1]);
            }
        }

        /// <summary>
        /// Clone this object
        /// </summary>
        /// <returns></returns>
        public TFilter Clone()
        {
            // A deep copy includes the filter state and parameters. Only FilterId is regenerated,
            // so a clone is not equal to its source by id.
            TFilter myclone = (TFilter)CloneObject.Clone(this);

            // change filterid
            DateTime curtime = DateTime.Now;

            Random rnd = new Random(curtime.Second * 1000 + curtime.Millisecond);
            for (int i = 0; i < curtime.Second; i++)
            {
                rnd.NextDouble();
            }
            myclone.FilterId = rnd.NextDouble();

            return myclone;
        }

        /// <summary>
        /// Check if the filter is in stable condition
        /// </summary>
        /// <returns></returns>
        public bool IsStableFilter()
        {
            // NotSet counts as stable, so a filter that never computes coefficients always reports
            // stable.
            return _Status != TStatus.SetUnstable;
        }

        /// <summary>
        /// MaxValue defaults to double.MaxValue, so a parameter with no bound set is unbounded
        /// above.
        /// </summary>
        [Serializable]
        public class FilterParameter
        {
            /// <summary>
            /// Name of the parameter to be manipulated
            /// </summary>
            [XmlIgnore]
            public List<LanguagePair> Name;
            /// <summary>
            /// ID of the parameter to be manipulated
            /// </summary>
            public string Id = "";
            /// <summary>
            /// Unit of measurement of the parameter to be manipulated
            /// </summary>
            public string Unit = "";
            /// <summary>
            /// Number of decimals of the parameter to be manipulated
            /// </summary>
            public int Decimals;
            /// <summary>
            /// Min value of the parameter
            /// </summary>
            public double MinValue;
            /// <summary>
            /// Max value of the parameter
            /// </summary>
            public double MaxValue = double.MaxValue;
            /// <summary>
            /// Value of parameter
            /// </summary>
            public double Value;
            /// <summary>
            /// Parameter name
            /// </summary>
            /// <returns></returns>
            public string ParameterName(string language)
            {
                string ParamName = "";

                if (Name != null && (Name.Count > 0))
                {
                    foreach (LanguagePair entry in Name)
                    {
                        if ((entry.LanguageId == language) || (language == ""))
                        {
                            ParamName = entry.LanguageText;
                            break;
                        }
                    }
                }

                return ParamName;
            }
        }
    }

    /// <summary>
    /// InvalidFilterParametersException : parameters of the filter are not compatible
    /// </summary>
    [Serializable]
    class InvalidFilterParametersException : Exception
    {
        public InvalidFilterParametersException() : base("Invalid filter parameters") { }
        public InvalidFilterParametersException(string parameter)
            : base(String.Format("Invalid filter parameter: {0}", parameter)) { }
    }
}
