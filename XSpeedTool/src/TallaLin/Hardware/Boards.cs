/*
 * Defines the Board record, which holds a name, a hardware id, a shared ADConverter, a maximum
 * filter count, flags, two permission switches and a minimum firmware release. It also holds the
 * static AvailableBoards catalog and GetBoard, which finds a board by hardware id, optional flags
 * and whether the dummy converter is wanted. Boards draw their converters from
 * AdConverters.Converters by enum index, so several boards share the same ADConverter object.
 */
using System;

namespace TallaLin.Hardware
{
    [Serializable]
    public class Board
    {
        string _Name;
        Boards.eHwId _BoardId;
        ADConverter _Adc;
        int _MaxFilters;
        /// <summary>
        /// The flags value is 0 on most entries; GetBoard compares it for equality only when the
        /// caller passes nonzero flags.
        /// </summary>
        int _Flags;
        bool _AdcAcquisitionAllowed;
        bool _ManagementAllowed;
        int _MinFwRelease;

        /// <summary>
        /// Optional parameters let most catalog entries omit flags, while the entries below still
        /// spell out the permissions and firmware value.
        /// </summary>
        public Board(string name, Boards.eHwId hwid, ADConverter adc, int max_filters, int flags = 0, bool adc_acquisition_allowed = true, bool management_allowed = true, int min_fw_rel = 0)
        {
            _Name = name;
            _BoardId = hwid;
            _Adc = adc;
            _MaxFilters = max_filters;
            _Flags = flags;
            _AdcAcquisitionAllowed = adc_acquisition_allowed;
            _ManagementAllowed = management_allowed;
            _MinFwRelease = min_fw_rel;
	    }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public Boards.eHwId BoardId
        {
            get { return _BoardId; }
            set { _BoardId = value; }
        }

        public ADConverter Adc
        {
            get { return _Adc; }
            set { _Adc = value; }
        }

        public int MaxFilters
        {
            get { return _MaxFilters; }
            set { _MaxFilters = value; }
        }
        
        public int Flags
        {
            get { return _Flags; }
            set { _Flags = value; }
        }

        public bool AdcAcquisitionAllowed
        {
            get { return _AdcAcquisitionAllowed; }
            set { _AdcAcquisitionAllowed = value; }
        }

        public bool ManagementAllowed
        {
            get { return _ManagementAllowed; }
            set { _ManagementAllowed = value; }
        }

        /// <summary>
        /// The property name is spelled MinFwRelase while it exposes _MinFwRelease.
        /// </summary>
        public int MinFwRelase
        {
            get { return _MinFwRelease; }
            set { _MinFwRelease = value; }
        }
    }

    public class Boards
    {
        /// <summary>
        /// Values are implicit and sequential, so HW_DGT4X is 24. GetBoard compares raw integers,
        /// so inserting a member in the middle would shift every id after it.
        /// </summary>
        public enum eHwId
        {
            HW_UNDEF = 0,
            HW_KDM,
            HW_DFWM,
            HW_DGTQ,
            HW_GOLIAH,
            HW_TRM,
            HW_PRWMEX,
            HW_LCS,
            HW_DFWMEX,
            HW_DGT,
            HW_DFWL,
            HW_DGTH,
            HW_DGTP,
            HW_DGX,
            HW_DGTK,
            HW_DFWB,
            HW_DFWE,
            HW_DFWD,
            HW_DGT1,
            HW_DGTQLCD,
            HW_DGT1S,
            HW_DFWLL,
            HW_DGX1,
            HW_EGTCQ,
            HW_DGT4X,
            HW_DGX2BTH,
            HW_USBC,
            HW_DGT1P,
            HW_DGT1XS,
            HW_DFWLL_C,
            HW_DGT1P_BUS,
            HW_DGT1S_PLUS,
            HW_DGT4XX,
            HW_DFWIECEX,
	        HW_DFWLL_RGB,
	        HW_3590X,
	        HW_3590X_4ADC
        }

        /// <summary>
        /// Some hardware ids appear more than once, and entry order decides which one matches. Id
        /// 24 has a dummy-converter entry, DGT4XD, and an analog entry, DGT4X. Id 27 has DGT1P with
        /// flags 0 before DGT1PFS with flags 256.
        /// </summary>
        public static Board[] AvailableBoards = new Board[]
        {
            new Board("DGT4XD", eHwId.HW_DGT4X,  AdConverters.Converters[(int)AdConverters.eAdConverter.Dummy_ADC],                       0,                                        0,   true, true, 0x00010800),
            new Board("DGT4X",  eHwId.HW_DGT4X,  AdConverters.Converters[(int)AdConverters.eAdConverter.Cirrus_CS5534],                       3,                                        0,   true, true, 0x00010800),
            new Board("DGT1P",  eHwId.HW_DGT1P,  AdConverters.Converters[(int)AdConverters.eAdConverter.Cirrus_CS5534_ClkRatio1],              1,                                        0,  false, false, 0),
            new Board("DGT1PFS",eHwId.HW_DGT1P,  AdConverters.Converters[(int)AdConverters.eAdConverter.Cirrus_CS5534_ClkRatio1_Fast],         3,                                      256,   true, true, 0x00011301),
            new Board("DGT1XS", eHwId.HW_DGT1XS, AdConverters.Converters[(int)AdConverters.eAdConverter.AD_7190],                             3,                                        0,   true, true, 0x00010800),
            new Board("DGT1SP", eHwId.HW_DGT1S_PLUS, AdConverters.Converters[(int)AdConverters.eAdConverter.AD_7190_Slow],                1,                                        0,  false, false, 0),
            new Board("DGT4XX", eHwId.HW_DGT4XX, AdConverters.Converters[(int)AdConverters.eAdConverter.Cirrus_CS5534_ClkRatio1_Mulchannels], 3,                                        0,   true, true, 0x00011500),
            new Board("DGT1PFB",eHwId.HW_DGT1P_BUS,  AdConverters.Converters[(int)AdConverters.eAdConverter.AD_7190],                     3,                                        0,   true, true, 0x00011700),
            new Board("DFWEX",  eHwId.HW_DFWIECEX,   AdConverters.Converters[(int)AdConverters.eAdConverter.Cirrus_CS5534],                   3,                                        0,   true, true, 0x00010000),
            new Board("DFWLX",  eHwId.HW_DFWLL,  AdConverters.Converters[(int)AdConverters.eAdConverter.Cirrus_CS5534],                       3,                                        0,   true, true, 0x00010000),
            new Board("DGX",    eHwId.HW_DGX,  AdConverters.Converters[(int)AdConverters.eAdConverter.Cirrus_CS5534],                         3,                                        0,   true, true, 0x00030600),
            new Board("3590X",  eHwId.HW_3590X,  AdConverters.Converters[(int)AdConverters.eAdConverter.Cirrus_CS5534_ClkRatio1_Mulchannels], 3,                                        0,   true, true, 0x00010000),
            new Board("3590X4", eHwId.HW_3590X_4ADC,  AdConverters.Converters[(int)AdConverters.eAdConverter.AD_7190],                    3,                                        0,   true, true, 0x00010000)
        };

        /// <summary>
        /// Returns null when nothing matches. Examples: GetBoard(27, false) returns DGT1P, because
        /// request flags of 0 accept any entry; GetBoard(27, false, 256) skips DGT1P and returns
        /// DGT1PFS; GetBoard(24, true) returns DGT4XD.
        /// </summary>
        public static Board GetBoard(int hwid, bool digital, int flags = 0)
        {
            for (int i = 0; i < AvailableBoards.Length; i++)
            {
                if (hwid == (int)AvailableBoards[i].BoardId)
                {
                    if (flags == 0 || flags == AvailableBoards[i].Flags)
                    {
                        // A digital request accepts only boards whose converter is the dummy
                        // entry, and an analog request accepts only boards with any other
                        // converter.
                        if ((!digital && AvailableBoards[i].Adc.Id != AdConverters.eAdConverter.Dummy_ADC) ||
                            ( digital && AvailableBoards[i].Adc.Id == AdConverters.eAdConverter.Dummy_ADC))
                        {
                            return AvailableBoards[i];
                        }
                    }
                }
            }
            return null;
        }
    }
}
