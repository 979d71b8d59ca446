using TallaLin.Dictionary;
using TallaLin.Util;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace TallaLin.Filters
{
    /// <summary>
    /// Scalar Kalman filter with a constant-state model. Q is process noise, R (the editable
    /// parameter) is measurement noise, and P is the starting error covariance.
    /// </summary>
    [Serializable]
    public class FilterKalman : TFilter
    {
        // ID FILTER
        public const int KALMAN_FILTER_ID_NUM = 5;
        public const string KALMAN_FILTER_ID = "KL";

        double _Kalman_P; // corretor Kalman - covarianza del errore della stima
        double _Kalman_Q; // Q corretor Kalman - rumore di stima

        // misure correnti
        double _K_P;      // covarianza dell'errore di misura
        double _KalmanKw; // stima corrente

        #region Properties
        /// <summary>
        /// filtro di Kalman P initial value
        /// </summary>
        public double Kalman_P
        {
            set { _Kalman_P = value; }
            get { return _Kalman_P; }
        }
        /// <summary>
        /// filtro di Kalman Q
        /// </summary>
        public double Kalman_Q
        {
            set { _Kalman_Q = value; }
            get { return _Kalman_Q; }
        }
        /// <summary>
        /// filtro di Kalman R
        /// </summary>
        [XmlIgnore]
        public double Kalman_R
        {
            get { return Parameters[0].Value; }
            set { Parameters[0].Value = value; }
        }
        #endregion
        /// <summary>
        /// Filtro di Kalman di partenza: P=0, Q=0.005
        /// </summary>
        public FilterKalman() : base(KALMAN_FILTER_ID, new List<LanguagePair>() { new LanguagePair("", "Kalman") })
        {
            FilterParameter FKL = new FilterParameter
            {
                Id = "R",
                Name = new List<LanguagePair>() { new LanguagePair("", "R") },
                Unit = "",
                Decimals = 2,
                MinValue = .1,
                MaxValue = 100,
                Value = 10
            };
            // initial value
            _Kalman_P = 0;
            _Kalman_Q = 0.005;
            Parameters = new FilterParameter[1];
            Parameters[0] = FKL;
        }

        #region  Override TFilter Members

        /// <summary>
        /// Inits the filter at the beginning of the elaborated time signal
        /// Used at the start of filtering for a relative given signal
        /// Fixes coefficients and data buffers
        /// </summary>
        public override void InitFilter()
        {
            // filtro
            _KalmanKw = double.NaN;  // stima corrente (presa dal primo campione)
            _K_P = _Kalman_P;    // covarianza dell'errore di misura
        }

        /// <summary>
        /// Apply filter to specified data
        /// Using the actual state of the filter
        /// Xn is the current input
        /// </summary>
        /// <param name="datain">input data</param>
        /// <returns></returns>
        public override double NextFilteredData(double datain)
        {
            double Kalman_Qx = _Kalman_Q;
            double Kalman_Rx = Kalman_R;

            // stima corrente
            if (double.IsNaN(_KalmanKw))
                _KalmanKw = datain;
            double Xkm = _KalmanKw;

            // covarianza dell'errore di predizione
            double Kalman_Pdk = _K_P + Kalman_Qx;

            // computing The Kalman Gain
            double K = Kalman_Pdk / (Kalman_Pdk + Kalman_Rx);

            // misura corrente
            // compute the estimated measurements
            double Zk = datain;

            // Correct
            _KalmanKw = Xkm + K * (Zk - Xkm);
            // Covariance shrinks after each correction. With a constant Q and R it converges, so
            // the gain becomes fixed.
            _K_P = (1 - K) * Kalman_Pdk;

            return _KalmanKw;
        }

        /// <summary>
        /// Apply filter to input signal
        /// </summary>
        /// <param name="datain">input signal data</param>
        /// <param name="dataout">output signal data</param>
        /// <param name="length">length idata to filter</param>
        public override void FilterData(double[] datain, double[] dataout, int length)
        {
            // filtro
            double K_P = _Kalman_P;    // covarianza dell'errore di misura
            double Kalman_Qx = _Kalman_Q;
            double Kalman_Rx = Kalman_R;

            // stima corrente
            double Xkm = datain[0];
            {
                double Pdk, K, Zk;
                for (int i = 0; i < length; i++)
                {
                    // stima precedente
                    double Xkmp = Xkm;

                    // covarianza dell'errore di predizione
                    Pdk = K_P + Kalman_Qx;

                    // computing The Kalman Gain
                    K = Pdk / (Pdk + Kalman_Rx);

                    // misura corrente
                    // compute the estimated measurements
                    Zk = datain[i];

                    // Correct
                    Xkm = (Xkmp + K * (Zk - Xkmp));
                    K_P = (1 - K) * Pdk;

                    // stima corrente
                    dataout[i] = Xkm;
                }
            }
        }

        public override string ValueStr()
        {
            return Kalman_R.ToString("0.000");
        }

        public override string ToString()
        {
            return "Kalman (P= " + _Kalman_P.ToString("0.000") + " Q= " + _Kalman_Q.ToString("0.000") + " R= " + Kalman_R.ToString("0.000") + ")";
        }
        #endregion
    }
}
