using TallaLin.Dictionary;
using TallaLin.Util;
using System;
using System.Collections.Generic;
namespace TallaLin.Filters
{
    /// <summary>
    /// Notch biquad: zeros on the unit circle at w0 remove Fcut, and Q sets the width of the stop
    /// band.
    /// </summary>
    [Serializable]
    public class FilterIIRNotch : TFilter
    {
        // ID FILTER
        public const int NOTCH_FILTER_ID_NUM = 4;
        public const string NOTCH_FILTER_ID = "NT";

        /// <summary>
        /// Shares the low-pass default; for a notch a lower Q gives a wider rejected band.
        /// </summary>
        double _Q = 0.707; // butterworth

        #region Filter coefficient

        //: filter coefficients
        private double _a0;
        private double _a1;
        private double _a2;
        private double _b0;
        private double _b1;
        private double _b2;

        //: mutable filter parameters
        private double _B0;
        private double _B1;
        private double _B2;
        private double _A1;
        private double _A2;

        //: mutable filter state
        private double[] _DataBufferIn = new double[2];
        private double[] _DataBufferOut = new double[2];

        #endregion
        #region Properties
        /// <summary>
        /// cut frequency of filter
        /// </summary>
        public double Fcut
        {
            get { return Parameters[0].Value; }
            set { Parameters[0].Value = value; }
        }
        /// <summary>
        /// Q factor of filter
        /// </summary>
        public double Q
        {
            get { return _Q; }
            set { _Q = value; }
        }
        #endregion

        #region Inner job

        /// <summary>
        /// Check filter parameters coherence
        /// </summary>
        private void CheckParameters()
        {
            // A zero sample rate would divide by zero in w0, and Fcut = 0 puts the notch at DC.
            if (this.SampleRate == 0)
            {
                throw new InvalidFilterParametersException("sample rate");
            }
            if (Fcut == 0)
            {
                throw new InvalidFilterParametersException("cut frequency");
            }
            if (_Q <= 0)
            {
                throw new InvalidFilterParametersException("Q");
            }
        }

        /// <summary>
        /// Compute notch filter Coefficients
        /// </summary>
        private void ComputeCoefficients()
        {
            // coefficient check
            CheckParameters();
            // Example: Fcut=50 Hz at 1000 Hz gives w0 = pi/10. The notch stays usable only while
            // Fcut is below SampleRate/2.
            double normalizedFrequency = 2.0 * Math.PI * Fcut / (double)SampleRate;
            // calcolo coefficienti per filtro elimina banda
            //alpha = sin(w0)/(2*Q)                       (case: Q)
            // b0 =   1
            // b1 =  -2*cos(w0)
            //b2 =   1
            //a0 =   1 + alpha
            //a1 =  -2*cos(w0)
            //a2 =   1 - alpha

            // filter coefficients computation.
            double sin_w0 = Math.Sin(normalizedFrequency);
            double cos_w0 = Math.Cos(normalizedFrequency);
            double alpha = sin_w0 / (2 * _Q);

            _b0 = 1;
            _b1 = -2 * cos_w0;
            _b2 = 1;
            _a0 = 1 + alpha;
            _a1 = -2 * cos_w0;
            _a2 = 1 - alpha;

            // compute final coefficients
            _B0 = _b0 / _a0;
            _B1 = _b1 / _a0;
            _B2 = _b2 / _a0;
            _A1 = _a1 / _a0;
            _A2 = _a2 / _a0;
            // check stability
            if (Math.Abs(_a2) >= 1)
            {
                _Status = TStatus.SetUnstable;
            }
            else
            {
                _Status = TStatus.SetStable;
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public FilterIIRNotch() : base(NOTCH_FILTER_ID, new List<LanguagePair>() { new LanguagePair("", "Notch") })
        {
            FilterParameter FLPF = new FilterParameter
            {
                Id = "FCUT",
                Name = new List<LanguagePair>() { new LanguagePair("", "fc") },
                Unit = "Hz",
                Decimals = 1,
                MinValue = 0.1,
                MaxValue = 100,
                Value = 50
            };
            Parameters = new FilterParameter[1];
            Parameters[0] = FLPF;
        }

        /// <summary>
        /// Inits the filter at the beginning of the elaborated time signal
        /// Used at the start of filtering for a reltive given signal
        /// Fixes coefficients and data bufferss
        /// </summary>
        public override void InitFilter()
        {
            // Call this before NextFilteredData so the coefficients and history match the current
            // Fcut and Q.
            ComputeCoefficients();
            Array.Clear(_DataBufferIn, 0, _DataBufferIn.Length);
            Array.Clear(_DataBufferOut, 0, _DataBufferOut.Length);
        }

        /// <summary>
        /// Apply filter to specified data
        /// Using the actual state of the filter : Yn=f(Xn,Xn-1,Xn-2,Yn-1,Yn-2)
        /// Xn is the current input
        /// </summary>
        /// <param name="datain">input data</param>
        /// <returns></returns>
        public override double NextFilteredData(double datain)
        {
            // Same difference equation as the low-pass, with notch coefficients.
            double dataout =
                (_B0 * datain)
                + (_B1 * _DataBufferIn[0])
                + (_B2 * _DataBufferIn[1])
                - (_A1 * _DataBufferOut[0])
                - (_A2 * _DataBufferOut[1]);
            // update of data buffer
            _DataBufferIn[1] = _DataBufferIn[0];
            _DataBufferIn[0] = datain;
            _DataBufferOut[1] = _DataBufferOut[0];
            _DataBufferOut[0] = dataout;

            // return data
            return dataout;
        }

        /// <summary>
        /// Apply filter over an array
        /// </summary>
        /// <param name="datain"></param>
        /// <param name="dataout"></param>
        /// <param name="length"></param>
        public override void FilterData(double[] datain, double[] dataout, int length)
        {
            // compute coefficients
            ComputeCoefficients();
            // init buffers
            dataout[0] = 0;
            dataout[1] = 0;

            for (int i = 2; i < length; i++)
            {
                dataout[i] = _B0 * datain[i]
                                + _B1 * datain[i - 1]
                                + _B2 * datain[i - 2]
                                - _A1 * dataout[i - 1]
                                - _A2 * dataout[i - 2];
            }
        }

        public override string ValueStr()
        {
            return Fcut.ToString("0.0") + "Hz";
        }

        public override string ToString()
        {
            return "IIR NT (fc= " + Fcut.ToString("0.0") + "Hz)";
        }
    }
}
