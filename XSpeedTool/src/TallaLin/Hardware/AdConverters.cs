/*
 * A static catalog of the supported A/D converter models. The enum values double as indexes into
 * Converters, and Boards uses those indexes to pick the converter for each board, so both lists
 * must stay in the same order. Each entry pairs a single-channel rate table with an optional
 * multi-channel table that has one row per channel count from 2 upward.
 */
namespace TallaLin.Hardware
{
    /// <summary>
    /// Holds only the shared enum and table; it keeps no per-instance state.
    /// </summary>
    public class AdConverters
    {
        /// <summary>
        /// Values are implicit and sequential from 0; Converters is indexed by (int) value, so a
        /// new member must be added at the same position in both lists.
        /// </summary>
        public enum eAdConverter
        {
            /// <summary>
            /// Index 0 is the digital, no-ADC entry. Its clock of 0 makes ChRateInMultiChannelsMode
            /// return 0, its single rate is 1/1/1, and GetBoard uses this id to tell digital boards
            /// from analog ones.
            /// </summary>
            Dummy_ADC = 0,
            /// <summary>
            /// Index 1 has a 4 MHz clock and real rates below the nominal ones, such as 400 to 325.
            /// Its three multi-channel rows cover 2, 3 and 4 channels, and the 3 and 4 channel rows
            /// stop at 400 through a zero entry.
            /// </summary>
            Cirrus_CS5534,
            /// <summary>
            /// Index 2 has the same cycle counts as index 1, but real rates equal the nominal ones
            /// and its multi-channel rows list its own real rates.
            /// </summary>
            Cirrus_CS5534_ClkRatio1_Mulchannels,
            /// <summary>
            /// Index 3 has a 4.9152 MHz clock, rates up to 400 and no multi-channel table.
            /// </summary>
            Cirrus_CS5534_ClkRatio1,
            /// <summary>
            /// Index 4 is the same as index 3 but extends the rates up to 3200.
            /// </summary>
            Cirrus_CS5534_ClkRatio1_Fast,
            /// <summary>
            /// Index 5 goes up to 4800; for example 3072 cycles at 4.9152 MHz give 1600 conversions
            /// per second before ChRateInMultiChannelsMode divides by the channel count.
            /// </summary>
            AD_7190,
            /// <summary>
            /// Index 6 has the same cycle counts as index 5, limited to 400.
            /// </summary>
            AD_7190_Slow,
        }

        /// <summary>
        /// In the multi-channel rows the cycle counts are 0; they are never used for the period,
        /// because ChRateInMultiChannelsMode reads cycles only from the single-channel table
        /// through GetCRate. An entry with nominal rate 0 ends a row for AvailableRatesMultiChmode,
        /// so it must come after all real entries. The Converters entries are shared objects, and
        /// every Board pointing at an index holds the same instance.
        /// </summary>
        public static ADConverter[] Converters = new ADConverter[]
        {
            new ADConverter(eAdConverter.Dummy_ADC, "DIGICELLS", 0, 0,
                new ADConverter.CAdcRate[] 
                { 
                    new ADConverter.CAdcRate(1, 1, 1), 
                }, null),
            new ADConverter(eAdConverter.Cirrus_CS5534, "CS5534", 4e6, 9.258316282600846e-07,
                new ADConverter.CAdcRate[] 
                { 
                    new ADConverter.CAdcRate(6,    5,    3154858), 
                    new ADConverter.CAdcRate(12,   10,   1581994),
                    new ADConverter.CAdcRate(25,   20,   795562), 
                    new ADConverter.CAdcRate(50,   40,   402346), 
                    new ADConverter.CAdcRate(100,  80,   205738),
                    new ADConverter.CAdcRate(200,  160,  107434),
                    new ADConverter.CAdcRate(400,  325,  58282), 
                    new ADConverter.CAdcRate(800,  650,  33706), 
                    new ADConverter.CAdcRate(1600, 1300, 21418), 
                    new ADConverter.CAdcRate(3200, 2600, 9110) 
                },
                new ADConverter.CAdcRate[,]
                {
                    {
                        new ADConverter.CAdcRate(6, 3, 0),
                        new ADConverter.CAdcRate(12, 5, 0),
                        new ADConverter.CAdcRate(25, 10, 0),
                        new ADConverter.CAdcRate(50, 20, 0),
                        new ADConverter.CAdcRate(100, 35, 0),
                        new ADConverter.CAdcRate(200, 60, 0),
                        new ADConverter.CAdcRate(400, 90, 0),
                        new ADConverter.CAdcRate(800, 205, 0),
                    },
                    {
                        new ADConverter.CAdcRate(6, 3, 0),
                        new ADConverter.CAdcRate(12, 5, 0),
                        new ADConverter.CAdcRate(25, 10, 0),
                        new ADConverter.CAdcRate(50, 15, 0),
                        new ADConverter.CAdcRate(100, 30, 0),
                        new ADConverter.CAdcRate(200, 45, 0),
                        new ADConverter.CAdcRate(400, 100, 0),
                        new ADConverter.CAdcRate(0, 0, 0),
                    },
                    {
                        new ADConverter.CAdcRate(6, 3, 0),
                        new ADConverter.CAdcRate(12, 5, 0),
                        new ADConverter.CAdcRate(25, 10, 0),
                        new ADConverter.CAdcRate(50, 15, 0),
                        new ADConverter.CAdcRate(100, 30, 0),
                        new ADConverter.CAdcRate(200, 45, 0),
                        new ADConverter.CAdcRate(400, 100, 0),
                        new ADConverter.CAdcRate(0, 0, 0),
                    }
                }),
            new ADConverter(eAdConverter.Cirrus_CS5534_ClkRatio1_Mulchannels, "CS5534_CR1_MC", 4e6, 9.229600621336714e-07,
                new ADConverter.CAdcRate[] 
                { 
                    new ADConverter.CAdcRate(6,    6,    3154858), 
                    new ADConverter.CAdcRate(12,   12,   1581994),
                    new ADConverter.CAdcRate(25,   25,   795562), 
                    new ADConverter.CAdcRate(50,   50,   402346), 
                    new ADConverter.CAdcRate(100,  100,  205738),
                    new ADConverter.CAdcRate(200,  200,  107434),
                    new ADConverter.CAdcRate(400,  400,  58282), 
                    new ADConverter.CAdcRate(800,  800,  33706), 
                    new ADConverter.CAdcRate(1600, 1600, 21418), 
                    new ADConverter.CAdcRate(3200, 3200, 9110) 
                },
                new ADConverter.CAdcRate[,]
                {
                    {
                        new ADConverter.CAdcRate(6, 3, 0),
                        new ADConverter.CAdcRate(12, 6, 0),
                        new ADConverter.CAdcRate(25, 12, 0),
                        new ADConverter.CAdcRate(50, 20, 0),
                        new ADConverter.CAdcRate(100, 40, 0),
                        new ADConverter.CAdcRate(200, 70, 0),
                        new ADConverter.CAdcRate(400, 110, 0),
                        new ADConverter.CAdcRate(800, 245, 0),
                    },
                    {
                        new ADConverter.CAdcRate(6, 3, 0),
                        new ADConverter.CAdcRate(12, 6, 0),
                        new ADConverter.CAdcRate(25, 12, 0),
                        new ADConverter.CAdcRate(50, 20, 0),
                        new ADConverter.CAdcRate(100, 35, 0),
                        new ADConverter.CAdcRate(200, 55, 0),
                        new ADConverter.CAdcRate(400, 120, 0),
                        new ADConverter.CAdcRate(0, 0, 0),
                    },
                    {
                        new ADConverter.CAdcRate(6, 3, 0),
                        new ADConverter.CAdcRate(12, 6, 0),
                        new ADConverter.CAdcRate(25, 12, 0),
                        new ADConverter.CAdcRate(50, 20, 0),
                        new ADConverter.CAdcRate(100, 35, 0),
                        new ADConverter.CAdcRate(200, 55, 0),
                        new ADConverter.CAdcRate(400, 120, 0),
                        new ADConverter.CAdcRate(0, 0, 0),
                    }
                }),
            new ADConverter(eAdConverter.Cirrus_CS5534_ClkRatio1, "CS5534_CR1", 4.9152e6, 9.214997408281979e-07,
                new ADConverter.CAdcRate[] 
                { 
                    new ADConverter.CAdcRate(6,    6,    3154858), 
                    new ADConverter.CAdcRate(12,   12,   1581994),
                    new ADConverter.CAdcRate(25,   25,   795562), 
                    new ADConverter.CAdcRate(50,   50,   402346), 
                    new ADConverter.CAdcRate(100,  100,  205738),
                    new ADConverter.CAdcRate(200,  200,  107434),
                    new ADConverter.CAdcRate(400,  400,  58282), 
                }, null),
            new ADConverter(eAdConverter.Cirrus_CS5534_ClkRatio1_Fast, "CS5534_CR1_FAST", 4.9152e6, 9.214997408281979e-07,
                new ADConverter.CAdcRate[] 
                { 
                    new ADConverter.CAdcRate(6,    6,    3154858), 
                    new ADConverter.CAdcRate(12,   12,   1581994),
                    new ADConverter.CAdcRate(25,   25,   795562), 
                    new ADConverter.CAdcRate(50,   50,   402346), 
                    new ADConverter.CAdcRate(100,  100,  205738),
                    new ADConverter.CAdcRate(200,  200,  107434),
                    new ADConverter.CAdcRate(400,  400,  58282),
                    new ADConverter.CAdcRate(800,  800,  33706), 
                    new ADConverter.CAdcRate(1600, 1600, 21418), 
                    new ADConverter.CAdcRate(3200, 3200, 9110) 
                }, null),
            new ADConverter(eAdConverter.AD_7190, "AD7190", 4.9152e6, 9.352104878244947e-07,
                new ADConverter.CAdcRate[] 
                { 
                    new ADConverter.CAdcRate(6,    6,    2267136), 
                    new ADConverter.CAdcRate(12,   12,   1228800),
                    new ADConverter.CAdcRate(25,   25,   589824), 
                    new ADConverter.CAdcRate(50,   50,   294912), 
                    new ADConverter.CAdcRate(100,  100,  147456),
                    new ADConverter.CAdcRate(200,  200,  73728),
                    new ADConverter.CAdcRate(400,  400,  36864), 
                    new ADConverter.CAdcRate(800,  800,  18432), 
                    new ADConverter.CAdcRate(1600, 1600, 9216), 
                    new ADConverter.CAdcRate(2400, 2400, 6144), 
                    new ADConverter.CAdcRate(4800, 4800, 3072) 
                }, null),
            new ADConverter(eAdConverter.AD_7190_Slow, "AD7190_SLOW", 4.9152e6, 9.352104878244947e-07,
                new ADConverter.CAdcRate[] 
                { 
                    new ADConverter.CAdcRate(6,    6,    2267136), 
                    new ADConverter.CAdcRate(12,   12,   1228800),
                    new ADConverter.CAdcRate(25,   25,   589824), 
                    new ADConverter.CAdcRate(50,   50,   294912), 
                    new ADConverter.CAdcRate(100,  100,  147456),
                    new ADConverter.CAdcRate(200,  200,  73728),
                    new ADConverter.CAdcRate(400,  400,  36864), 
                }, null)
        };
    }
}
