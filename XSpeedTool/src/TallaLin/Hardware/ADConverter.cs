/*
 * Describes one A/D converter model: its clock frequency, the MvvPnt value, a table of
 * single-channel rates and an optional table of multi-channel rates. The lookups map nominal rates
 * to real rates by a linear search of AvailableRates. CalcChRateInMultiChannelsMode combines those
 * lookups with AvailableRatesMultiChmode and ChRateInMultiChannelsMode to produce a per-channel
 * rate. Instances are built once in AdConverters.Converters and shared by every Board that
 * references them, so changing one through a setter affects all of those boards.
 */
using System;
using System.Collections.Generic;

namespace TallaLin.Hardware
{
    [Serializable]
    public class ADConverter
    {
        /// <summary>
        /// NominalRate is the key that requests are matched against, RealRate is the value handed
        /// back, and SingleConversionCycles is the clock-cycle count that ChRateInMultiChannelsMode
        /// turns into a period.
        /// </summary>
        [Serializable]
        public class CAdcRate
        {
            int _NominalRate;
            int _RealRate;
            int _SingleConversionCycles;

            public CAdcRate(int nominal_rate, int real_rate, int single_conv_cycles)
            {
                _NominalRate = nominal_rate;
                _RealRate = real_rate;
                _SingleConversionCycles = single_conv_cycles;
            }

            public int NominalRate
            {
                get { return _NominalRate; }
                set { _NominalRate = value; }
            }

            public int RealRate
            {
                get { return _RealRate; }
                set { _RealRate = value; }
            }

            public int SingleConversionCycles
            {
                get { return _SingleConversionCycles; }
                set { _SingleConversionCycles = value; }
            }
        }

        AdConverters.eAdConverter _Id;
        string _Type;
        double _ClockFrequency;
        double _MvvPnt;
        /// <summary>
        /// Entries are searched in array order, and CalcChRateInMultiChannelsMode assumes nominal
        /// rates rise with the index.
        /// </summary>
        CAdcRate[] _AvailableRates;
        /// <summary>
        /// Row r holds the rates for r + 2 channels and ends at the first entry whose NominalRate
        /// is 0; the whole table may be null.
        /// </summary>
        CAdcRate[,] _MultiChannelRates;

        public ADConverter(AdConverters.eAdConverter id, string type, double clock_freq, double mvv_pnt, CAdcRate[] available_rates, CAdcRate[,] multich_rates)
        {
            _Id = id;
            _Type = type;
            _ClockFrequency = clock_freq;
            _MvvPnt = mvv_pnt;
            _AvailableRates = available_rates;
            _MultiChannelRates = multich_rates;
        }
         
        public AdConverters.eAdConverter Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public double ClockFrequency
        {
            get { return _ClockFrequency; }
            set { _ClockFrequency = value; }
        }

        public double MvvPnt
        {
            get { return _MvvPnt; }
            set { _MvvPnt = value; }
        }

        public CAdcRate[] AvailableRates
        {
            get { return _AvailableRates; }
            set { _AvailableRates = value; }
        }

        public CAdcRate[,] MultiChannelRates
        {
            get { return _MultiChannelRates; }
            set { _MultiChannelRates = value; }
        }

        /// <summary>
        /// Returns 0 when the rate is not listed or the table is null or empty; the first match
        /// wins.
        /// </summary>
        public int NominalRateToRealrate(int nominal_rate)
        {
            int real_rate = 0;
            if (_AvailableRates != null && _AvailableRates.Length > 0)
            {
                for (int i = 0; i < _AvailableRates.Length; i++)
                {
                    if (_AvailableRates[i].NominalRate == nominal_rate)
                    {
                        real_rate = _AvailableRates[i].RealRate;
                        break;
                    }
                }
            }
            return real_rate;
        }

        /// <summary>
        /// The reverse of NominalRateToRealrate, with the same rule of returning 0 when nothing
        /// matches.
        /// </summary>
        public int RealRateToNominalRate(int real_rate)
        {
            int nominal_rate = 0;
            if (_AvailableRates != null && _AvailableRates.Length > 0)
            {
                for (int i = 0; i < _AvailableRates.Length; i++)
                {
                    if (_AvailableRates[i].RealRate == real_rate)
                    {
                        nominal_rate = _AvailableRates[i].NominalRate;
                        break;
                    }
                }
            }
            return nominal_rate;
        }

        /// <summary>
        /// Returns null when no entry has the requested nominal rate.
        /// </summary>
        public CAdcRate GetCRate(int nominal_rate)
        {
            for (int i = 0; i < _AvailableRates.Length; i++)
            {
                if (_AvailableRates[i].NominalRate == nominal_rate)
                {
                    return _AvailableRates[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when no entry matches; the index lets the caller scan only entries at or
        /// after the requested rate.
        /// </summary>
        public int GetNominalRateindex(int nominal_rate)
        {
            for (int i = 0; i < _AvailableRates.Length; i++)
            {
                if (_AvailableRates[i].NominalRate == nominal_rate)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Calcola la frequenza quando gli adc lavorano in modalita multi canale,
        /// usando sempre le frequenze native previste per la modalita multi canale!
        /// </summary>
        public int ChRateInMultiChannelsMode(int nominal_rate, int channels)
        {
            // The period is cycles divided by clock times channels, rounded to the nearest
            // integer. For CS5534 at nominal 400 with 2 channels: 58282 / 4e6 * 2 = 0.029141 s,
            // giving 34.3, which becomes 34. A clock of 0, as on the dummy converter, makes the
            // period infinite, so the result is 0.
            CAdcRate c_rate = GetCRate(nominal_rate);
            if (!(c_rate is null))
            { 
                int conv_cycles = c_rate.SingleConversionCycles;
                double period = 1.0 / (double)_ClockFrequency * (double)conv_cycles;
                period *= (double)channels;
                int chfreq = (int)(1.0 / period + 0.5);
                return chfreq;
            }
            return 0;
        }

        /// <summary>
        /// Calcola la frequenza per modalita multi canale, a seconda del comando di velocita fornito!
        /// Usato dalla acquisizione e dalla elaborazione IIR.
        /// </summary>
        public int CalcChRateInMultiChannelsMode(int nominal_rate, int channels, bool round, bool zoomed)
        {
            // Returns 0 when the nominal rate is unknown or no rate can be derived.
            int ch_rate = 0;
            int nominal_rate_index = -1;
            int max_rate = -1;
            
            nominal_rate_index = GetNominalRateindex(nominal_rate);
            if (nominal_rate_index >= 0)
            {
                if (channels == 1 || zoomed)
                {
                    // Qua basta la real rate
                    ch_rate = _AvailableRates[nominal_rate_index].RealRate;
                }
                else
                {
                    // Qua va calcolata tenendo conto dei canali
                    CAdcRate[] mlt_rates = AvailableRatesMultiChmode(channels);

                    // Cerco la frequenza disponibile piu vicina a quella richiesta
                    for (int i = 0; i < mlt_rates.Length; i++)
                    {
                        // A match here returns immediately and so skips the rounding to a multiple
                        // of 5 at the end.
                        if (mlt_rates[i].NominalRate == nominal_rate)
                        {
                            return mlt_rates[i].RealRate;
                        }
                    }

                    // Se non la trova, deve provare con delle frequenze con cicli di conversioni piu lunghi
                    // In tal caso devo riferire tutti i rate agli effettivi cicli di conversione
                    for (int i = nominal_rate_index; i < _AvailableRates.Length; i++)
                    {
                        // Looks for the first entry, starting at the requested one, whose nominal
                        // rate covers nominal_rate times channels; the rate is then computed from
                        // the entry after it.
                        if (nominal_rate * channels <= _AvailableRates[i].NominalRate)
                        {
                            max_rate = i;
                            break;
                        }
                    }
                    // max_rate > 0 excludes a match at index 0, and the bound check leaves ch_rate
                    // at 0 when the covering entry is the last one in the table.
                    if (max_rate > 0 && max_rate + 1 < _AvailableRates.Length)
                    {
                        ch_rate = ChRateInMultiChannelsMode(_AvailableRates[max_rate + 1].NominalRate, channels);
                    }
                }
            }

            // Integer division truncates, so 34 becomes 30 and 37 becomes 35.
            if (round && (ch_rate % 5) != 0)
            {
                ch_rate /= 5;
                ch_rate *= 5;
            }
            return ch_rate;
        }

        /// <summary>
        /// For one channel or the dummy converter the single-channel table is returned whatever the
        /// channel count. For 2 to rows + 1 channels, row channels - 2 is returned up to its zero
        /// terminator; any other count returns null.
        /// </summary>
        public CAdcRate[] AvailableRatesMultiChmode(int channels)
        {
            if (channels == 1 || _Id == AdConverters.eAdConverter.Dummy_ADC)
            {
                return _AvailableRates;
            }
            else if (channels > 1 && channels - 2 < _MultiChannelRates.GetLength(0))
            {
                List<ADConverter.CAdcRate> rates = new List<ADConverter.CAdcRate>();
                // The column bound is checked before the entry is read, so a row without a
                // terminator is copied in full.
                for (int i = 0; i < _MultiChannelRates.GetLength(1) && _MultiChannelRates[channels - 2, i].NominalRate > 0; i++)
                {
                    rates.Add(_MultiChannelRates[channels - 2, i]);
                }
                return rates.ToArray();
            }
            return null;
        }
    }
}
