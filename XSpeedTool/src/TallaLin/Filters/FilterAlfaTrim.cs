/*
 * Implements an alpha-trimmed moving average: each input sample enters a circular window, the
 * window is sorted, and the output is the mean of a centered slice of the sorted values,
 * optionally with a smaller centered block removed. Three integer settings (window, averaged
 * count, excluded count) live in the base class Parameters array, indexed by eParam. InitFilter
 * validates them and allocates the buffers, so it must run before NextFilteredData. FilterData
 * calls InitFilter itself and so restarts the window at zeros.
 */
using TallaLin.Dictionary;
using TallaLin.Util;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TallaLin.Filters
{
    [Serializable]
    public class FilterAlfaTrim : TFilter
    {
        // ID FILTER
        public const string AT_FILTER_ID = "AT";

        /// <summary>
        /// index in data array
        /// </summary>
        public enum eParam : int
        {
            /// <summary>
            /// Window in samples
            /// </summary>
            Window = 0,
            /// <summary>
            /// Average in samples
            /// </summary>
            Average = 1,
            /// <summary>
            /// pit in samples
            /// </summary>
            Pit = 2,
            /// <summary>
            /// Count of entries, used to size the Parameters array in the constructor; keep it last
            /// when adding an index.
            /// </summary>
            Parameters = 3
        };

        //: mutable filter state
        private double[] _ATData;
        /// <summary>
        /// Scratch copy of _ATData that is sorted on each sample; _ATData itself stays in arrival
        /// order so the oldest slot can be overwritten.
        /// </summary>
        private double[] _ATOrderedData;
        /// <summary>
        /// Next slot of _ATData to overwrite, wrapping at the window size, so it always points at
        /// the oldest sample.
        /// </summary>
        private int _ATindex;

        #region Properties
        /// <summary>
        /// Moaving average Window
        /// </summary>
        [XmlIgnore]
        public int MovingAverageWindow
        {
            get
            {
                // The stored Value is a double; the cast truncates, so 4.7 reads as 4.
                return ((int)Parameters[(int)eParam.Window].Value);
            }
            set
            {
                Parameters[(int)eParam.Window].Value = value;
            }
        }
        /// <summary>
        /// Moaving average average
        /// </summary>
        [XmlIgnore]
        public int MovingAverageAverage
        {
            get { return ((int)Parameters[(int)eParam.Average].Value); }
            set { Parameters[(int)eParam.Average].Value = value; }
        }
        /// <summary>
        /// Moaving average pit
        /// </summary>
        [XmlIgnore]
        public int MovinAveragePit
        {
            get { return ((int)Parameters[(int)eParam.Pit].Value); }
            set { Parameters[(int)eParam.Pit].Value = value; }
        }
        #endregion

        /// <summary>
        /// The defaults are window 1, average 0 and pit 0, for which NextFilteredData and
        /// FilterData pass the input through unchanged.
        /// </summary>
        public FilterAlfaTrim() : base(AT_FILTER_ID, new List<LanguagePair>() { new LanguagePair("", "Moving average") })
        {
            FilterParameter FW = new FilterParameter
            {
                Id = "WIN",
                Name = new List<LanguagePair>() { new LanguagePair("", "Win") },
                Unit = "",
                Decimals = 0,
                MinValue = 1,
                MaxValue = 32,
                Value = 1
            };
            FilterParameter FA = new FilterParameter
            {
                Id = "AVG",
                Name = new List<LanguagePair>() { new LanguagePair("", "Avg") },
                Unit = "",
                Decimals = 0,
                MinValue = 0,
                MaxValue = 32,
                Value = 0
            };

            FilterParameter FP = new FilterParameter
            {
                Id = "PIT",
                Name = new List<LanguagePair>() { new LanguagePair("", "Pit") },
                Unit = "",
                Decimals = 0,
                MinValue = 0,
                MaxValue = 30,
                Value = 0
            };

            Parameters = new FilterParameter[(int)eParam.Parameters];
            Parameters[(int)eParam.Window] = FW;
            Parameters[(int)eParam.Average] = FA;
            Parameters[(int)eParam.Pit] = FP;
        }

        /// <summary>
        /// A window of 1 passes with any average and pit, since the further checks run only for
        /// larger windows. For example, window 8 accepts even averages from 2 to 8 and an even pit
        /// no greater than average minus 2, so average 6 allows pit 0, 2 or 4.
        /// </summary>
        private void CheckParameters()
        {
            if (MovingAverageWindow == 0)
            {
                throw new InvalidFilterParametersException("window equal to zero");
            }
            else if (MovingAverageWindow > 1 && (MovingAverageWindow % 2 != 0))
            {
                throw new InvalidFilterParametersException("window must be even");
            }
            else if (MovingAverageWindow > 1)
            {
                if (MovingAverageAverage == 0)
                {
                    throw new InvalidFilterParametersException("avergae equal to zero");
                }

                if (MovingAverageAverage > MovingAverageWindow)
                {
                    throw new InvalidFilterParametersException("avergae must be <= window");
                }

                if (MovingAverageAverage % 2 != 0)
                {
                    throw new InvalidFilterParametersException("average must be even");
                }

                if (MovinAveragePit > MovingAverageAverage - 2)
                {
                    throw new InvalidFilterParametersException("excluded items > average - 2");
                }

                if ((MovinAveragePit % 2) != 0)
                {
                    throw new InvalidFilterParametersException("excluded items value must be even");
                }
            }
        }

        public override void InitFilter()
        {
            // controllo parametri
            CheckParameters();

            // Buffers are sized from the window at init time, so a window change takes effect only
            // after InitFilter runs again.
            _ATData = new double[MovingAverageWindow];
            _ATOrderedData = new double[MovingAverageWindow];

            _ATindex = 0;

            // Zeroed slots take part in the sort until the window fills, so the first window minus
            // one outputs include these zeros.
            Array.Clear(_ATData, 0, MovingAverageWindow);
            Array.Clear(_ATOrderedData, 0, MovingAverageWindow);
        }

        public override double NextFilteredData(double datain)
        {
            double dataout = 0;
            int window = MovingAverageWindow;
            int average = MovingAverageAverage;
            int pit = MovinAveragePit;

            // Outside this guard, for example with window 1 or average 0, the sample is returned
            // as is and the buffer is not touched.
            if ((window > 1) && (average > 0) && (average <= window)
                && ((pit == 0) || (pit < average)))
            {
                _ATData[_ATindex] = datain; // valore in ingresso
                _ATindex++;
                _ATindex %= window;

                // calcolo media di average campioni
                Array.Copy(_ATData, _ATOrderedData, window);
                // Sorting the copy ranks the current window so the trimmed slice can be taken by
                // index.
                Array.Sort(_ATOrderedData);

                // calcoliamo indici di partenza e fine dati da usare
                int st = (window - average) / 2;
                int end = st + average;
                int sp = (window - pit) / 2;
                int ep = sp + pit - 1;
                for (int i = st; i < end; i++)
                {
                    // For pit 0 or 1 no value is excluded from the slice.
                    if (pit <= 1 // none pit
                        || (i < sp || i > ep))
                    {
                        dataout += _ATOrderedData[i];
                    }
                }

                // With the even values CheckParameters enforces, the excluded block lies inside
                // the slice, so this divisor equals the number of values summed.
                dataout /= (average - pit);
            }
            else
            {
                dataout = datain;
            }

            return dataout;
        }

        /// <summary>
        /// Runs the same trimmed-mean computation as NextFilteredData over the first length
        /// samples, using a local write index.
        /// </summary>
        public override void FilterData(double[] datain, double[] dataout, int length)
        {
            // inizializzazione
            InitFilter();

            int window = MovingAverageWindow;
            int average = MovingAverageAverage;
            int pit = MovinAveragePit;
            // A window of 1 has nothing to trim, so the samples are copied straight to the output.
            if (window > 1)
            {
                int indice = 0;
                for (int i = 0; i < length; i++)
                {
                    _ATData[indice] = datain[i]; // valore in ingresso
                    indice++;
                    indice %= window;

                    // calcolo media di average campioni
                    Array.Copy(_ATData, _ATOrderedData, window);
                    Array.Sort(_ATOrderedData);

                    // calcoliamo indici di partenza e fine dati da usare
                    int st = (window - average) / 2;
                    int end = st + average;
                    int sp = (window - pit) / 2;
                    int ep = sp + pit - 1;
                    double val = 0;
                    for (int j = st; j < end; j++)
                    {
                        if ((pit <= 1) // pit inutile
                            || (j < sp || j > ep))
                        {
                            val += _ATOrderedData[j];
                        }
                    }
                    val /= (average - pit);

                    dataout[i] = val;
                }
            }
            else
            {
                // fai copia
                Array.Copy(datain, dataout, length);
            }
        }

        /// <summary>
        /// Short form window / average / pit, for example 8 / 6 / 2.
        /// </summary>
        public override string ValueStr()
        {
            return MovingAverageWindow.ToString() + " / " + MovingAverageAverage.ToString()
                + " / " + MovinAveragePit.ToString();
        }

        public override string ToString()
        {
            return "MovAvg (W= " + MovingAverageWindow.ToString()
                + " A= " + MovingAverageAverage.ToString()
                + " P= " + MovinAveragePit.ToString() + ")";
        }
    }
}
