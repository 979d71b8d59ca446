/*
 * Holds the settings and live readings of a weighing instrument with up to four platforms, and
 * turns raw ADC samples into weights. Most instance properties forward to the Platform chosen by
 * CurrentPlatform, so that index must be set before they are read or written. The flag properties
 * decode each platform's packed Status word bit by bit. Setup text lines go through SetProperty,
 * which fills ranges, calibration points, rate and sample count. PrepareAdcData and AddAdcData
 * then collect samples, and EndAfcData counts the calibration points, calls CalcDiv to build the
 * per-division constants and converts each sample. The formatting helpers use a dot as decimal
 * separator, either through the en culture or by inserting it themselves.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using TallaLin.Filters;
using TallaLin.Hardware;
using System.Globalization;


namespace TallaLin
{
	/// <summary>
	/// Scale and its nested types carry the Serializable attribute, which lets the generic
	/// Clone&lt;T&gt; below copy a whole instance through BinaryFormatter.
	/// </summary>
	[Serializable]
	public class Scale
	{
		/// <summary>
		/// GetmVVString divides the uVolt reading by this value, and mVVToAdc multiplies by it,
		/// before the factor of 1000 is applied.
		/// </summary>
		public const double	CELLS_POWER = 5;

		/// <summary>
		/// Used only when the instrument is precalibrated: AdcTomVV multiplies ADC points by it,
		/// and mVVToAdc divides by it.
		/// </summary>
		public const double MILLICONST_PRECAL			=	0.000001D;			//	1uV/V

		/// <summary>
		/// SetProperty returns Invalid for an empty line or a name with nothing after '='. It
		/// returns ValueOnly when the line has no '=' or starts with one, and Valid for any
		/// name=value pair, including names it does not recognise.
		/// </summary>
		public enum PropertyType
		{
			Invalid = 0,
			Empty = 1,
			ValueOnly = 2,
			Valid = 3

		}

		/// <summary>
		/// ParamsNum is the member count and sizes the ParamsChanged array in the constructor, so
		/// each earlier member indexes one change flag.
		/// </summary>
		public enum eParam
		{
			HwInfo			= 0,
			Version,
			PlatformNum,
			MaxPlatformNum,			
			ChannelsNum,
			Channeltype,
			DcBrand,
			Trim,
			Rate,
			Gain,
			Range,
			EquCoeff,
			CalPoints,
			CalZone,
			UseZone,
			Um,
			Decpos,
			MulRage,
			ParamsNum
		}
		// Unit Of Weight Measure
		public enum eUnit
		{
			g,  // IMPORTANTE : per motivi di ordinamento non cambiare ordine degli elementi enumerati
			kg,
			t,
			lb,
			/// <summary>
			/// Lastunit comes right after lb, so a loop from FirstUnit up to but not including
			/// Lastunit visits the four units in the same order as ALLOWED_UNITS and UnitString.
			/// </summary>
			Lastunit,
			FirstUnit = g
		}

		/// <summary>
		/// Masks over the 32-bit Status word of a platform: bits 24-27 hold the zero status, bits
		/// 28-31 the tare status, and the lower masks are single flags or small fields that the
		/// properties further down shift down to bit 0.
		/// </summary>
		public const uint ZERO_STATUS_FLAG				=	0x0F000000;
		public const uint TARE_STATUS_FLAG				=	0xF0000000;
		public const uint FILTER_FULL_FLAG			=	0x00010000;
		public const uint SUPERFILTER_FULL_FLAG		=	0x00020000;
		public const uint CALIBRATED_FLAG				=	0x00000100;
		public const uint MOTION_FLAG					=	0x00000200;
		public const uint ZERO_FLAG						=	0x00000400;
		/// <summary>
		/// Covers bits 11 and 12, the same position TARE_MODE_START_BIT gives, so the two-bit field
		/// holds 0 to 3.
		/// </summary>
		public const uint TARE_MODE_FLAG				=	0x00001800;
		public const uint TARE_MODE_START_BIT			=	11;
		/// <summary>
		/// FirstMode and None share the value 0, and LastMode (3) is the count of real modes;
		/// Taremode maps a stored 3 back to FirstMode.
		/// </summary>
		public enum eTaremode
		{
			FirstMode	= 0,
			None		= 0,
			Auto		= 1,
			Manual		= 2,
			LastMode
		}
		public const uint TARE_LOCK_FLAG				=	0x00002000;
		/// <summary>
		/// Bits 14 and 15; CurrentRange returns them as 0 to 3.
		/// </summary>
		public const uint RANGE_FLAG					=	0x0000C000;
		public const uint PEAK_FLAG						=	0x00000001;
		public const uint DUAL_FLAG						=	0x00000002;
		public const uint OVERLOAD_FLAG				=	0x00000004;
		public const uint ERROR_FLAG					=	0x00000008;
		/// <summary>
		/// Bits 4 to 7; ChannelInError returns them as a number from 0 to 15.
		/// </summary>
		public const uint CHERROR_FLAG					=	0x000000F0;			

		/// <summary>
		/// ZeroStatus casts the four bits at 24-27 straight to this type, so stored values 5 to 15
		/// come back as unnamed enum values.
		/// </summary>
		public enum eZeroStatus
		{
			ZERO_NOT_REQUESTED				=	0,
			ZERO_ABORTED					=   1,
			ZERO_EXECUTED					=	2,
			ZERO_REQUESTED					=	3,
			ZERO_EXECUTING					=	4
		}
		
		/// <summary>
		/// Read from bits 28-31 by TareStatus, with the same unchecked cast as the zero status.
		/// </summary>
		public enum eTareStatus
		{
			TARE_ABORTED				=	0,
			TARE_EXECUTED				=   1,
			TARE_REQUESTED				=	2,
			TARE_EXECUTING				=	3
		}

		public enum eCalibStatus
		{
			Idle						= 0,	// Stato quiete
			PointAcquisition			= 1,
			PointAcquisitionOk			= 2,
			PointAcquisitionError		= 3,
			CalibrationOk				= 4,
			CalibrationError			= 5,
			ZeroCalibration				= 6,
			DisplacementAcquisition			= 7,
			TheoreticalCalibration			= 8,
			EqualizingZero				= 9,
			EqualizingChannel			= 10
		}

		public enum eCellStatus
		{
			NotUsed			= 0,
			Ok				= 1,
			Error			= 2,
			OverMaxImbalance		= 3,
			Excluded		= 4
		}

		public enum eChannelsType
		{
			Analog		= 0,
			Digital		= 1
		}

		public enum eDigitalCellsbrand
		{
			Dgx			= 0,
			Scaime		= 1
			,Ascell,Flintec, HBM
		}

		/// <summary>
		/// The three names line up with eAutoZeroMode by index; MaxValue equals the number of
		/// names.
		/// </summary>
		public static readonly string[] AUTOZERO_MODE = new string[] {"None", "Single scale", "Cycle"};
		public enum eAutoZeroMode
		{
			None			= 0,
			SingleScale		= 1,
			Cycle			= 2,
			MaxValue		= 3
		}
		/// <summary>
		/// Pairs the value kept internally with the label shown to the user; ToString returns the
		/// label, so list controls display ShowValue.
		/// </summary>
		[Serializable]
		public class ZeroTracking
		{
			public int InternalValue;
			public string ShowValue;
			public ZeroTracking(int internal_value, string show_value)
			{
				this.InternalValue = internal_value;
				this.ShowValue = show_value;
			}
			public override string ToString()
			{
				return this.ShowValue;
			}
		}
		/// <summary>
		/// From "1/4" upward each InternalValue is four times the shown value, for example "1/2" is
		/// 2 and "10" is 40; "None" is 0.
		/// </summary>
		public static readonly ZeroTracking[] ZERO_TRACKING_VALUES = new ZeroTracking[] {new ZeroTracking(0, "None"), new ZeroTracking(1, "1/4"), new ZeroTracking(2, "1/2"), new ZeroTracking(4, "1"), new ZeroTracking(8, "2"), new ZeroTracking(16, "4"), new ZeroTracking(24, "6"), new ZeroTracking(32, "8"), new ZeroTracking(40, "10")};

		public static int[] ALLOWED_DIVISIONS = new int[] {1, 2, 5, 10, 20, 50, 100,   200};
		public static int[] ALLOWED_DECIMALS = new int[] {0, 1, 2, 3};
		public static string[] ALLOWED_UNITS = new string[] {"g", "kg","t","lb"};
		/// <summary>
		/// Strings of this list feed GetDecimalsFromResolution and GetDivisionFromResolution:
		/// "0.05" gives 2 decimals and division 5.
		/// </summary>
		public static string[] ALLOWED_RESOLUTIONS = new string[] {"1", "2", "5", "0.1", "0.2", "0.5", "0.01", "0.02", "0.05",
							"0.001", "0.002", "0.005"};
		/// <summary>
		/// Adds forms with trailing zeros, which change the split: "0.050" gives 3 decimals and
		/// division 50, while "0.05" gives 2 and 5.
		/// </summary>
		public static string[] ALLOWED_RESOLUTIONS_3590X = new string[] {"1", "2", "5", "10", "20", "50", "100",   "200",
							"0.1", "0.2", "0.5", "0.01", "0.02", "0.05", "0.10", "0.20", "0.50",
							"0.001", "0.002", "0.005", "0.010", "0.020", "0.050", "0.100", "0.200"};

		// PARAMETRI REFERIBILI AL SINGOLO CANALE		
		[Serializable]
		public class HwInfo
		{
			/// <summary>
			/// Bit 24 of InstrumentStatus; IsLegal tests it and SetLegal sets or clears it without
			/// touching the other bits.
			/// </summary>
			private const int LEGAL_FLAG_STATUS		=	0x01000000;
			public int _HwId;
			public string SerialNo;
			public int InstrumentStatus;
			public bool DigitaLCells;

			/// <summary>
			/// Stays null until HwId is assigned; AvailableRealRates, setRate and SetCustomatFilter
			/// read its Adc member and need it set first.
			/// </summary>
			public TallaLin.Hardware.Board ScaleBoard;

			public bool IsLegal()
			{
				if((InstrumentStatus & LEGAL_FLAG_STATUS) != 0)
				{
					return true;
				}
				return false;
			}
			public void SetLegal(bool value)
			{
				if(value)
				{
					InstrumentStatus |= (int)LEGAL_FLAG_STATUS;
				}
				else
				{
					InstrumentStatus &= ~(int)LEGAL_FLAG_STATUS;
				}

			}

			/// <summary>
			/// Only the low byte is stored as the id, and the next byte is passed masked but not
			/// shifted: 0x0312 stores 0x12 and looks up the board with nominal id 0x0300.
			/// DigitaLCells is read here, so it must be set before HwId.
			/// </summary>
			public int HwId
			{
				get { return _HwId; }
				set 
				{ 
					_HwId = value & 0xFF;
					int nominal_id = value & 0xFF00;
					ScaleBoard = Boards.GetBoard(_HwId, DigitaLCells, nominal_id);
				}
			}
		}

		[Serializable]
		public class Version
		{
			public string Application;
		    public string Lib;
			public int Setup;
		}

		[Serializable]
		public class FwRelease
		{
			public string Device;
			public int Major;
			public int Minor;
			public int Bug;
			public int Build;
			public int BcdRelease;

			public override string ToString()
			{
				return Device + " " + String.Format( "{0}.{1}.{2}.{3}", Major.ToString(), Minor.ToString(), Bug.ToString(), Build.ToString());
			}

			/// <summary>
			/// Pads each part to two digits and leaves out Build: Major 1, Minor 23, Bug 45 give
			/// "01.23.45".
			/// </summary>
			public string FormattedRelease()
			{
				return Major.ToString("D2") + "." + Minor.ToString("D2") + "." + Bug.ToString("D2");
			}

			public FwRelease()
			{
			}
			/// <summary>
			/// Each byte holds two BCD digits, high nibble as tens: 0x012345 gives Major 1, Minor
			/// 23 and Bug 45, with Build set to 0.
			/// </summary>
			public FwRelease(int BCD_release)
			{
				this.BcdRelease = BCD_release;
				this.Major	= ((BCD_release >> 20) & 0xF) * 10 + ((BCD_release >> 16) & 0xF);
				this.Minor	= ((BCD_release >> 12) & 0xF) * 10 + ((BCD_release >> 8) & 0xF);
				this.Bug	= ((BCD_release >>  4) & 0xF) * 10 + (BCD_release & 0xF);
				this.Build	= 0;
			}
		}

		[Serializable]
		public class AlphaTrimmed
		{
			public int Window;
			public int Average;
			public int Pit;
		}

		/// <summary>
		/// CalcDiv rejects a range whose Division is 0 or does not divide its Capacity exactly, and
		/// a Capacity of 0 ends the list of ranges it processes.
		/// </summary>
		[Serializable]
		public class Range
		{
			public int Capacity;
			public int Division;
			public Range()
			{
			}
			public Range(int capacity, int division)
			{
				this.Capacity = capacity;
				this.Division = division;
			}

		}

		/// <summary>
		/// Index 0 of CalibPoints is the zero point; points from index 1 count as used until the
		/// first one whose Weight is 0.
		/// </summary>
		[Serializable]
		public class CalPoint
		{
			public int Weight;
			public int Adc;

			public CalPoint()
			{
			}

		}

		[Serializable]
		public class CellData
		{
			public int Capacity;
			public int Sensitivity;
			public int DeadLoad;
			public CellData(int capacity, int sensitivity, int deadload)
			{
				this.Capacity = capacity;
				this.Sensitivity = sensitivity;
				this.DeadLoad = deadload;
			}

			/// <summary>
			/// All fields are ints, so the member-wise copy is fully independent of the source.
			/// </summary>
			public CellData Clone()
			{
				return (CellData)this.MemberwiseClone();
			}
		}

		[Serializable]
		public class DigitalCellData
		{
			public int Id;
			public int ZeroPoints;
			public int MaxPoints;
			public DigitalCellData(int id, int zero_points, int max_points)
			{
				this.Id = id;
				this.ZeroPoints = zero_points;
				this.MaxPoints = max_points;
			}
		}

		[Serializable]
		public class PeakFilter
		{
			// Numero di divisioni richieste per bloccare il display
			public int LockDivisions;

			// Tempo di permanenza dell'indicazione del peso bloccata
			public int LockTime;

			// Numero di divisioni di cui si deve spostare il peso
			// dall'istante del blocco per sbloccare il display
			public int LockedDivisions;

			// Numero di divisioni massime confrontate con i picchi
			public int PeakDivisions;

			// Tempo massimo per mantenere la lettura del picco
			public int PeakTime;
			
			public const int MAX_PEAK_DIVISIONS		=	1000;
			public const int MAX_PEAK_TIMES_MS		=	30000;

			/// <summary>
			/// Like CellData.Clone, every field is a value type, so the copy shares nothing with
			/// the source.
			/// </summary>
			public PeakFilter Clone()
			{
				return (PeakFilter)this.MemberwiseClone();
			}
		}

		public enum eOperativeMode
		{
			Scale,
			DependentChannels,
			IndependentChannels,
			Mixed
		}

		public const int MAX_ALLOWED_PLATFORMS			=	4;
		public const int MAX_ALLOWED_CHANNELS			=	4;
		public const int MAX_RANGE						=	3;
		private int _Id;
		private int _MultiOffset;

		private HwInfo _HwInfoData;
		private Version _VersionData;
		private FwRelease _FwReleaseData;

		private int _PlatformsNum				= 1;
		private int _MaxPlatformsNum;
		
		private eChannelsType _ChannelsType			= eChannelsType.Analog;
		private eDigitalCellsbrand _DigitalCellsBrand	= eDigitalCellsbrand.Dgx;
		private List<DigitalCellData> _AvailableDigitalCellsTypes;
		private int _DigitalCellsType			= 0;
		private int _AvailableChannels = MAX_ALLOWED_CHANNELS;
		
		private int _CurrentPlatform;

		private bool[] _ParamsChanged;
		
		public const int MAX_ANALOG_CHANNELS	=	4;
		public const int MAX_CHANNELS				=	16;
		/// <summary>
		/// The calibration arrays are sized MAX_CALPOINTS + 1 because index 0 holds the zero point
		/// and indexes 1 to MAX_CALPOINTS hold the weighed points.
		/// </summary>
		public const int MAX_CALPOINTS				=	8;
		public const int MAX_CALIBPOINTS_NO_REG		=	3;
		public const string MV_FORMAT					=	"0.00000";
		
		// PARAMETRI REFERIBIILI ALLA SOLA PIATTAFORMA
		[Serializable]
		public class Platform
		{
			/// <summary>
			/// This Division is separate from RangeValues[0].Division; CalcDiv and the weight
			/// conversions use only the RangeValues divisions.
			/// </summary>
			public int Division;
			public int Decimals;
			public int ExternRate;
			public int Rate;			
			public int SelectedRate;
			public int NumSamples;
			/// <summary>
			/// Subtracted after the ADC value has been mapped through Divisions and Coeff, so it is
			/// in the same internal units as UnaDivInt, not raw ADC points.
			/// </summary>
			public int AdcZero;
			/// <summary>
			/// AdcData is allocated by PrepareAdcData or CopyAdcData, while Weight and DWeight are
			/// allocated by EndAfcData; until then all three are null.
			/// </summary>
			public int[] AdcData;
			public int[] Weight;
			public double[] DWeight;
			/// <summary>
			/// PrepareAdcData resets both to the opposite extremes so the first sample stored by
			/// AddAdcData becomes both minimum and maximum.
			/// </summary>
			public int MinAdc;
			public int MaxAdc;
			public int AdcIndex;
			
			public int ChannelsNum;
			public int AlphaTrimmedFilterIndex;
			public FilterAlfaTrim AlphaTrimmedFilter;

			public int Gain;
			public Range[] RangeValues;
			public float[] EquCoeff;
			public int MaxCalibPoints = MAX_CALPOINTS;
			public CalPoint[] CalibPoints;
			/// <summary>
			/// CalcDiv uses Divisions twice: first for the weight of each point counted in range-0
			/// divisions, then, overwritten, for the point's position in internal units. Coeff
			/// holds the internal units per ADC point of the segment ending at that index.
			/// </summary>
			public int[] Divisions;
			public double[] Coeff;
			/// <summary>
			/// EndAfcData and SetCalib recount this from CalibPoints, so the constructor value of 1
			/// lasts only until one of them runs.
			/// </summary>
			public int NumCalibPoints;
			public CellData CellDataValue;
			
			public int[] CellWeight;
			public double[] CellLoad;
			public int[] CellStatus;
			public double MaxCellUnbalance;
			public double MaxZeroCellUnbalance;						// Fondoscala autozero per ogni cella
			public int UnbalanceAlarmTime;		// Tempo da unbalance prima che diventi cella in errore
			public double[] StoredCellUnbalance;

			public const int MAX_AUTOZERO_PERC_LEGAL= 10;
			public const int MAX_AUTOZERO_PERC_NON_LEGAL = 50;
			public double AutoZeroPerc;

			public const int MAX_ZERO_PERC_LEGAL = 2;
			public const int MAX_ZERO_PERC_NON_LEGAL = 50;
			public double ZeroPerc;

			public int ZeroTrackingDivisions;
			public const int MIN_ZERO_TRACKING_SPEED = 100;
			public const int MAX_ZERO_TRACKING_SPEED = 5000;
			/// <summary>
			/// These settings start at -1, which lies below every MIN constant next to them,
			/// instead of a value inside the allowed range.
			/// </summary>
			public int ZeroTrackingSpeed = -1;

			public const int MAX_STABILITY_DIVISIONS = 99;
			public int StabilityDivisions;

			public const int MIN_STABILITY_DETECTION_TIME = 10;
			public const int MAX_STABILITY_DETECTION_TIME = 10000;
			public int StabilityDetectionTime = -1;

			public const int MIN_STABILITY_FILTER_TIME = 0;
			public const int MAX_STABILITY_FILTER_TIME = 2000;
			public int StabilityFilterTime = -1;

			public const int MIN_STABILITY_FILTER_DIVISIONS = 1;
			public const int MAX_STABILITY_FILTER_DIVISIONS = 100;
			public int StabilityFilterUnlockDivisions = -1;

			public int CalibrationGravity;

			/// <summary>
			/// Filled per range by CalcDiv: internal units for one, half, a quarter and a tenth of
			/// that range's division, and for its whole capacity. The three fractions never go
			/// below 1.
			/// </summary>
			public int[] UnaDivInt;
			public int[] MezzaDivInt;
			public int[] QuartoDivInt;
			public int[] DecimoDivInt;
			public int[] RangeDivInt;

			/// <summary>
			/// getStringCellSensitivity formats the cell sensitivity with this many decimals.
			/// </summary>
			public static int GRAVITY_DECIMALS = 5;
			public static int GRAVITY_OFFSET = 970000;

			public eUnit Unit;
			public eMulRange MulRange;
			/// <summary>
			/// Packed flags decoded by the Scale properties through the masks declared above.
			/// </summary>
			public uint Status;
			public bool IsUnderLoad;
			public int Gross;
			public int Tare;
			/// <summary>
			/// Net weight with one extra decimal; GetNetWeight and GetNetString use it when valx10
			/// is true.
			/// </summary>
			public int Netx10;
			public int Adc;
			public int uVolt;
			/// <summary>
			/// Set by the Calibrated setter whichever value is written, so it records that the flag
			/// has been written at least once for this platform.
			/// </summary>
			public bool CalibStatusSet;

			public PeakFilter PeakFilter;

			/// <summary>
			/// Filter, AdcFilter and PeakFilter are not created by the Scale constructor and stay
			/// null until assigned.
			/// </summary>
			public int NumFilters;
			public List<TFilter> Filter;
			
			public int NumAdcFilters;
			public List<TFilter> AdcFilter;
		}

		public Scale(int id)
		{
			this._Id = id;
			this._HwInfoData = new HwInfo();
			this._VersionData = new Version();
			this._FwReleaseData = new FwRelease();
			this._AvailableChannels = MAX_ALLOWED_CHANNELS;
			for (int index_platf = 0; index_platf < MAX_ALLOWED_PLATFORMS; index_platf++)
			{
				// _Platforms already exists here because its field initializer runs before the
				// constructor body, even though it is declared further down.
				this._Platforms[index_platf] = new Platform();
				this._Platforms[index_platf].AlphaTrimmedFilterIndex = 0;
				this._Platforms[index_platf].AlphaTrimmedFilter = new FilterAlfaTrim();
				this._Platforms[index_platf].RangeValues = new Range[MAX_RANGE];
				for (int index_range = 0; index_range < MAX_RANGE; index_range++)
				{
					this._Platforms[index_platf].RangeValues[index_range] = new Range();
					// Only range 0 gets a capacity of 10000 by default; ranges 1 and 2 start at 0,
					// which CalcDiv treats as the end of the range list.
					if (index_range == 0)
					{
						this._Platforms[index_platf].RangeValues[index_range].Capacity = 10000;
						this._Platforms[index_platf].RangeValues[index_range].Division = 1;
					}
					else
					{
						this._Platforms[index_platf].RangeValues[index_range].Capacity = 0;
						this._Platforms[index_platf].RangeValues[index_range].Division = 1;
					}
				}
				this._Platforms[index_platf].EquCoeff = new float[MAX_CHANNELS];
				this._Platforms[index_platf].CellWeight = new int[MAX_CHANNELS];
				this._Platforms[index_platf].CellLoad = new double[MAX_CHANNELS];
				this._Platforms[index_platf].CellStatus = new int[MAX_CHANNELS];
				this._Platforms[index_platf].StoredCellUnbalance = new double[MAX_CHANNELS];
				// Each calibration array gets MAX_CALPOINTS + 1 slots, so point indexes 0 to 8
				// fit.
				this._Platforms[index_platf].CalibPoints = new CalPoint[MAX_CALPOINTS + 1];
				this._Platforms[index_platf].Divisions = new int[MAX_CALPOINTS + 1];
				this._Platforms[index_platf].Coeff = new double[MAX_CALPOINTS + 1];
				this._Platforms[index_platf].NumCalibPoints = 1;
				this._Platforms[index_platf].MaxCalibPoints = MAX_CALPOINTS;
				for (int index_point = 0; index_point < MAX_CALPOINTS + 1; index_point++)
				{
					this._Platforms[index_platf].CalibPoints[index_point] = new CalPoint();
					this._Platforms[index_platf].CalibPoints[index_point].Weight = 0;
					this._Platforms[index_platf].CalibPoints[index_point].Adc = 0;
					// Point 1 gets a default weight and ADC value; every other point starts at
					// weight 0 and ADC 0.
					if (index_point == 1)
					{
						this._Platforms[index_platf].CalibPoints[index_point].Weight = 10000;
						this._Platforms[index_platf].CalibPoints[index_point].Adc = 2147483;
					}
				}
				this._Platforms[index_platf].UnaDivInt = new int[MAX_RANGE];
				this._Platforms[index_platf].MezzaDivInt = new int[MAX_RANGE];
				this._Platforms[index_platf].QuartoDivInt = new int[MAX_RANGE];
				this._Platforms[index_platf].DecimoDivInt = new int[MAX_RANGE];
				this._Platforms[index_platf].RangeDivInt = new int[MAX_RANGE];
				this._Platforms[index_platf].Unit = eUnit.kg;
				this._Platforms[index_platf].Decimals = 0;
				this._Platforms[index_platf].ChannelsNum = 1;
				this._Platforms[index_platf].CellDataValue = new CellData(0, 0, 0);
			}
			this._PlatformsNum = 1;
			this._CurrentPlatform = 0;
			// One change flag per eParam member before ParamsNum.
			this.ParamsChanged = new bool[(int)eParam.ParamsNum];
		}

		/// <summary>
		/// Pads with leading zeros so there is at least one digit before the point: value -5 with
		/// dec 2 becomes "005", then "0.05", then "-0.05". Math.Abs throws OverflowException for
		/// int.MinValue.
		/// </summary>
		public static string GetValueStr(int value, int dec)
		{
			string str_value = Math.Abs(value).ToString();
			if (dec > 0)
			{
				while (str_value.Length < dec + 1)
				{
					str_value = "0" + str_value;
				}
				str_value = str_value.Substring(0, str_value.Length - dec) + "." + str_value.Substring(str_value.Length - dec);
			}
			if (value < 0)
			{
				str_value = "-" + str_value;
			}
			return str_value;
		}

		public int Id
		{
			get { return _Id; }
			set { _Id = value; }
		}
		/// <summary>
		/// No range check: any value other than 0 to 3 makes every forwarding property throw
		/// IndexOutOfRangeException.
		/// </summary>
		public int CurrentPlatform
		{
			get { return _CurrentPlatform; }
			set { _CurrentPlatform = value; }
		}
		private Platform[] _Platforms = new Platform[MAX_ALLOWED_PLATFORMS];

		/// <summary>
		/// Gives null for an index of 4 or more; platf must not be negative.
		/// </summary>
		public Platform GetPlatform( int platf )
		{
			if( this._Platforms != null && platf < this._Platforms.Length )
			{
				return this._Platforms[platf];
			}
			return null;
		}

		public int Division
		{
			get {return _Platforms[_CurrentPlatform].Division;}
			set {_Platforms[_CurrentPlatform].Division = value;}	
		}
		public int Decimals
		{
			get {return _Platforms[_CurrentPlatform].Decimals;}
			set {_Platforms[_CurrentPlatform].Decimals = value;}	
		}
		public enum eMulRange
		{
			FirstMulRange	= 0,
			Disabled		= 0,
			MultiRange		= 1,
			MultiInterval	= 2,
			MaxMulRange		= 3
		}
		public eMulRange MulRange
		{
			get {return _Platforms[_CurrentPlatform].MulRange;}
			set {_Platforms[_CurrentPlatform].MulRange = value;}	
		}
		public int ExternRate
		{
			get {return _Platforms[_CurrentPlatform].ExternRate;}
			set {_Platforms[_CurrentPlatform].ExternRate = value;}	
		}
		public int Rate
		{
			get {return _Platforms[_CurrentPlatform].Rate;}
			set {_Platforms[_CurrentPlatform].Rate = value;}	
		}
		/// <summary>
		/// Backed by the public field _MaxFilters further down, so both reach the same value.
		/// </summary>
		public int MaxFilters
		{
			get { return _MaxFilters; }
			set { _MaxFilters = value; }
		}
		/// <summary>
		/// Only setRate writes this, on its non-real path, as the nominal rate of the chosen ADC
		/// setting.
		/// </summary>
		public int SelectedRate
		{
			get { return _Platforms[_CurrentPlatform].SelectedRate; }
		}

		public bool IsLegal()
		{
			return _HwInfoData.IsLegal();
		}

		public void SetLegal(bool value)
		{
			_HwInfoData.SetLegal(value);
		}

		/// <summary>
		/// Sums ChannelsNum over the first PlatformsNum platforms only; platforms above that count
		/// are ignored.
		/// </summary>
		public int TotalChannels()
		{
			int total = 0;
			for (int index_platf = 0; index_platf < _PlatformsNum; index_platf++)
			{
				total += _Platforms[index_platf].ChannelsNum;
			}
			return total;
		}
		/// <summary>
		/// With a single channel every nominal rate is listed with its real rate as given by the
		/// board. With more channels the per-channel rate is computed for the total channel count
		/// and operative mode, and rates below 5 are left out, so the result can be empty.
		/// </summary>
		public AdcRateMap[] AvailableRealRates()
		{
			AdcRateMap[] real_rates;
			int total_channels = 0;
			for (int index_platf = 0; index_platf < _PlatformsNum; index_platf++)
			{
				total_channels += _Platforms[index_platf].ChannelsNum;
			}
			int nominal_rates = this._HwInfoData.ScaleBoard.Adc.AvailableRates.Length;
			if (total_channels == 1)
			{
				real_rates = new AdcRateMap[nominal_rates];
				for (int index_rate = 0; index_rate < nominal_rates; index_rate++)
				{
					real_rates[index_rate] = new AdcRateMap(this._HwInfoData.ScaleBoard.Adc.AvailableRates[index_rate].NominalRate, this._HwInfoData.ScaleBoard.Adc.AvailableRates[index_rate].RealRate);
				}
			}
			else
			{
				List<AdcRateMap> group_rates = new List<AdcRateMap>();
				for (int index_rate = 0; index_rate < nominal_rates; index_rate++)
				{
					int channel_rate = this._HwInfoData.ScaleBoard.Adc.CalcChRateInMultiChannelsMode(this._HwInfoData.ScaleBoard.Adc.AvailableRates[index_rate].NominalRate,
									total_channels, true, this._OperativeMode == eOperativeMode.Scale);
					if (channel_rate >= 5)
					{
						group_rates.Add(new AdcRateMap(this._HwInfoData.ScaleBoard.Adc.AvailableRates[index_rate].NominalRate, channel_rate));
					}
				}
				real_rates = new AdcRateMap[group_rates.Count];
				for (int index_rate = 0; index_rate < group_rates.Count; index_rate++)
				{
					real_rates[index_rate] = group_rates[index_rate];
				}
			}
			return real_rates;
		}
		/// <summary>
		/// With real_rate true the value goes straight into Rate, and ExternRate and SelectedRate
		/// keep their old values. Otherwise the board turns the rate into its nominal setting and a
		/// per-channel rate for all channels.
		/// </summary>
		public void setRate(int rate, bool real_rate = false)
		{
			if (real_rate)
			{
				this._Platforms[this._CurrentPlatform].Rate = rate;
				return;
			}
			// With digital cells the requested rate is always replaced by 1 before the lookup.
			if (this._HwInfoData.DigitaLCells)
				rate = 1;
			TallaLin.Hardware.ADConverter.CAdcRate adc_rate =
				this._HwInfoData.ScaleBoard.Adc.GetCRate(rate);
			int total_channels = 0;
			for (int index_platf = 0; index_platf < this._PlatformsNum; index_platf++)
			{
				total_channels += this._Platforms[index_platf].ChannelsNum;
			}
			this._Platforms[this._CurrentPlatform].ExternRate = adc_rate.NominalRate;
			bool scale_mode = this._OperativeMode == eOperativeMode.Scale;
			// The argument rate, not adc_rate.NominalRate, is passed here, together with the total
			// channel count over all active platforms.
			this._Platforms[this._CurrentPlatform].Rate = this._HwInfoData.ScaleBoard.Adc.CalcChRateInMultiChannelsMode(rate, total_channels, true, scale_mode);
			this._Platforms[this._CurrentPlatform].SelectedRate = adc_rate.NominalRate;
		}
		// ------------------------------------ NON LEGALE  ----------------------------------------------
		public int SetCustomatFilter()
		{
			// The index stored is the number of ADC rates, one past the last rate index, and it is
			// also returned to the caller.
			int index = this._HwInfoData.ScaleBoard.Adc.AvailableRates.Length;
			int index_filter = index;
			this._Platforms[this._CurrentPlatform].AlphaTrimmedFilterIndex = index_filter;
			return index_filter;
		}
		// ----------------------------------------------------------------------------------------------
		public int NumSamples
		{
			get {return _Platforms[_CurrentPlatform].NumSamples;}
			set {_Platforms[_CurrentPlatform].NumSamples = value;}	
		}
		
		internal HwInfo HwInfoData
		{
			get {return _HwInfoData;}
			set {_HwInfoData = value;}	
		}

		public Version VersionData
		{
			get {return _VersionData;}
			set {_VersionData = value;}	
		}

		public int PlatformsNum
		{
			get { return _PlatformsNum; }
			set { _PlatformsNum = value; }
		}
		public int MaxPlatformsNum
		{
			get { return _MaxPlatformsNum; }
			set { _MaxPlatformsNum = value; }
		}

		public int ChannelsNum
		{
			get { return _Platforms[_CurrentPlatform].ChannelsNum; }
			set { _Platforms[_CurrentPlatform].ChannelsNum = value; }
		}

		public eChannelsType ChannelsType
		{
			get { return _ChannelsType; }
			set { _ChannelsType = value; }
		}

		public eDigitalCellsbrand DigitalCellsBrand
		{
			get { return _DigitalCellsBrand; }
			set { _DigitalCellsBrand = value; }
		}

		public List<DigitalCellData> AvailableDigitalCellsTypes
		{
			get { return _AvailableDigitalCellsTypes; }
			set { _AvailableDigitalCellsTypes = value; }
		}
		public int DigitalCellsType
		{
			get { return _DigitalCellsType; }
			set { _DigitalCellsType = value; }
		}
		/// <summary>
		/// Empties the list in place if it exists, so any caller holding the same list instance
		/// sees it empty too.
		/// </summary>
		public void ClearAvailableDigitalCellsTypes()
		{
			if (_AvailableDigitalCellsTypes != null)
			{
				_AvailableDigitalCellsTypes.Clear();
			}
			else
			{
				_AvailableDigitalCellsTypes = new List<DigitalCellData>();
			}
		}
		/// <summary>
		/// Creates the list on first use, so callers may add without clearing first.
		/// </summary>
		public void AddDigitalCellType(DigitalCellData digital_cell)
		{
			if (_AvailableDigitalCellsTypes == null)
			{
				_AvailableDigitalCellsTypes = new List<DigitalCellData>();
			}
			_AvailableDigitalCellsTypes.Add(digital_cell);
		}

		public int AlphaTrimmedFilterIndex
		{
			get { return _Platforms[_CurrentPlatform].AlphaTrimmedFilterIndex; }
			set { _Platforms[_CurrentPlatform].AlphaTrimmedFilterIndex = value; }
		}
		public FilterAlfaTrim AlphaTrimmedFilter
		{
			get	{	return _Platforms[_CurrentPlatform].AlphaTrimmedFilter;	}
			set	{	_Platforms[_CurrentPlatform].AlphaTrimmedFilter = value;	}
		}
		/// <summary>
		/// Stores a clone of the filter, so later changes to the caller's object do not reach the
		/// platform; null removes the filter.
		/// </summary>
		public void SetAlphaTrimFilter(FilterAlfaTrim at_filt)
		{
			if (at_filt != null)
			{
				this._Platforms[this._CurrentPlatform].AlphaTrimmedFilter =
					(FilterAlfaTrim)at_filt.Clone();
			}
			else
			{
				this._Platforms[this._CurrentPlatform].AlphaTrimmedFilter = null;
			}
		}

		public int Gain
		{
			get { return _Platforms[_CurrentPlatform].Gain; }
			set { _Platforms[_CurrentPlatform].Gain = value; }
		}
		
		public Range[] RangeValues
		{
			get {return _Platforms[_CurrentPlatform].RangeValues;}
			set {_Platforms[_CurrentPlatform].RangeValues = value;}
		}
		
		/// <summary>
		/// Copies values into the existing Range objects instead of storing the array, and needs at
		/// least MAX_RANGE elements in range.
		/// </summary>
		public void SetRanges(Range[] range)
		{
			for(int i=0;i<MAX_RANGE;i++)
			{
				_Platforms[_CurrentPlatform].RangeValues[i].Capacity = range[i].Capacity;
				_Platforms[_CurrentPlatform].RangeValues[i].Division = range[i].Division;
			}			
		}

		public float[] EquCoeff
		{
			get { return _Platforms[_CurrentPlatform].EquCoeff; }
			set { _Platforms[_CurrentPlatform].EquCoeff = value; }
		}
		/// <summary>
		/// Copies at most MAX_CHANNELS entries; a shorter array leaves the remaining coefficients
		/// unchanged. SetCellsWeights, SetCellsLoads and SetCellsStatus below work the same way.
		/// </summary>
		public void SetEquCoeff(float[] equcoeff)
		{
			for (int i = 0; i < equcoeff.Length && i < Scale.MAX_CHANNELS; i++)
			{
				_Platforms[this.CurrentPlatform].EquCoeff[i] = equcoeff[i];
			}
		}
		public void SetCellsWeights(int[] weights)
		{
			for (int i = 0; i < weights.Length && i < Scale.MAX_CHANNELS; i++)
			{
				_Platforms[this.CurrentPlatform].CellWeight[i] = weights[i];
			}
		}
        public void SetCellsLoads(double[] loads)
		{
			for (int i = 0; i < loads.Length && i < Scale.MAX_CHANNELS; i++)
			{
				_Platforms[this.CurrentPlatform].CellLoad[i] = loads[i];
			}
		}
		public void SetCellsStatus(int[] status)
		{
			for (int i = 0; i < status.Length && i < Scale.MAX_CHANNELS; i++)
			{
				_Platforms[this.CurrentPlatform].CellStatus[i] = status[i];
			}
		}


		public int NumCalibrationPoints
		{
			get { return _Platforms[_CurrentPlatform].NumCalibPoints; }
			set { _Platforms[_CurrentPlatform].NumCalibPoints = value; }
		}
		/// <summary>
		/// The getter reads the current platform, but the setter writes the same value into all
		/// four platforms.
		/// </summary>
		public int MaxCalibrationPoints
		{
			get { return _Platforms[_CurrentPlatform].MaxCalibPoints; }
			set 
			{ 
				for (int index_platf = 0; index_platf < Scale.MAX_ALLOWED_PLATFORMS; index_platf++)
				{
					this._Platforms[index_platf].MaxCalibPoints = value;
				}
			}
		}

		public CellData CellDataValue
		{
			get { return _Platforms[_CurrentPlatform].CellDataValue; }
			set { _Platforms[_CurrentPlatform].CellDataValue = value; }
		}

		public double AutoZeroPerc
		{
			get { return _Platforms[_CurrentPlatform].AutoZeroPerc; }
			set { _Platforms[_CurrentPlatform].AutoZeroPerc = value; }
		}
		public int ZeroTrackingDivisions
		{
			get { return _Platforms[_CurrentPlatform].ZeroTrackingDivisions; }
			set { _Platforms[_CurrentPlatform].ZeroTrackingDivisions = value; }
		}
		public int ZeroTrackingSpeed
		{
			get { return _Platforms[_CurrentPlatform].ZeroTrackingSpeed; }
			set { _Platforms[_CurrentPlatform].ZeroTrackingSpeed = value; }
		}
		public int StabilityDivisions
		{
			get { return _Platforms[_CurrentPlatform].StabilityDivisions; }
			set { _Platforms[_CurrentPlatform].StabilityDivisions = value; }
		}
		public int StabilityDetectionTime
		{
			get { return _Platforms[_CurrentPlatform].StabilityDetectionTime; }
			set { _Platforms[_CurrentPlatform].StabilityDetectionTime = value; }
		}
		public int StabilityFilterTime
		{
			get { return _Platforms[_CurrentPlatform].StabilityFilterTime; }
			set { _Platforms[_CurrentPlatform].StabilityFilterTime = value; }
		}
		public int StabilityFilterUnlockDivisions
		{
			get { return _Platforms[_CurrentPlatform].StabilityFilterUnlockDivisions; }
			set { _Platforms[_CurrentPlatform].StabilityFilterUnlockDivisions = value; }
		}

		public double ZeroPerc
		{
			get { return _Platforms[_CurrentPlatform].ZeroPerc; }
			set { _Platforms[_CurrentPlatform].ZeroPerc = value; }
		}
		public CalPoint[] CalibPoints
		{
			get {return _Platforms[_CurrentPlatform].CalibPoints;}
			set {_Platforms[_CurrentPlatform].CalibPoints = value;}
		}
		/// <summary>
		/// Copies weight and ADC for all MAX_CALPOINTS + 1 points, so points must have at least
		/// nine elements.
		/// </summary>
		public void SetCalPoints(CalPoint[] points)
		{
			for(int i=0;i<MAX_CALPOINTS + 1; i++)
			{
				_Platforms[_CurrentPlatform].CalibPoints[i].Weight = points[i].Weight;
				_Platforms[_CurrentPlatform].CalibPoints[i].Adc = points[i].Adc;				
			}
		}
		public eUnit Unit
		{
			get {return _Platforms[_CurrentPlatform].Unit;}
			set {_Platforms[_CurrentPlatform].Unit = value;}
		}
		public uint Status
		{
			get {return _Platforms[_CurrentPlatform].Status;}
			set {_Platforms[_CurrentPlatform].Status = value;}
		}
		public int Gross
		{
			get {return _Platforms[_CurrentPlatform].Gross;}
			set {_Platforms[_CurrentPlatform].Gross = value;}
		}
		public int Tare
		{
			get {return _Platforms[_CurrentPlatform].Tare;}
			set {_Platforms[_CurrentPlatform].Tare = value;}
		}
		/// <summary>
		/// Computed on every read from Gross minus Tare; there is no stored net.
		/// </summary>
		public int Net
		{
			get {return _Platforms[_CurrentPlatform].Gross - _Platforms[_CurrentPlatform].Tare;}
		}
		public int Adc
		{
			get {return _Platforms[_CurrentPlatform].Adc;}
			set {_Platforms[_CurrentPlatform].Adc = value;}
		}
		public int uVolt
		{
			get {return _Platforms[_CurrentPlatform].uVolt;}
			set {_Platforms[_CurrentPlatform].uVolt = value;}
		}
		private eAutoZeroMode _AutoZeroMode;
		public eAutoZeroMode AutoZeromode
		{
			get { return _AutoZeroMode; }
			set { _AutoZeroMode = value; }
		}
		private int _UseGravity;
		public int UseGravity
		{
			get { return _UseGravity; }
			set { _UseGravity = value; }
		}
		public int CalibrationGravity
		{
			get { return _Platforms[_CurrentPlatform].CalibrationGravity; }
			set { _Platforms[_CurrentPlatform].CalibrationGravity = value; }
		}

		/// <summary>
		/// The top nibble is masked and shifted by 24: Status 0x02000000 reads as ZERO_EXECUTED.
		/// </summary>
		public eZeroStatus ZeroStatus
		{
			get
			{
				uint zeroStatus = _Platforms[_CurrentPlatform].Status & ZERO_STATUS_FLAG;
				zeroStatus = zeroStatus >> 24;
				return (eZeroStatus)zeroStatus;
			}
		}

		/// <summary>
		/// The two shifts total 28: Status 0x10000000 reads as TARE_EXECUTED.
		/// </summary>
		public eTareStatus TareStatus
		{
			get 
			{
				uint zeroStatus = _Platforms[_CurrentPlatform].Status & TARE_STATUS_FLAG;
				zeroStatus = zeroStatus >> 4;
				zeroStatus = zeroStatus >> 24;
				return (eTareStatus)zeroStatus;
			}
		}

		private eCalibStatus _CalibrationStatus;

		public eCalibStatus CalibrationStatus
		{
			get { return _CalibrationStatus; }
			set { _CalibrationStatus = value; }
		}

		private eOperativeMode _OperativeMode;

		public eOperativeMode Operativemode
		{
			get { return _OperativeMode; }
			set { _OperativeMode = value; }
		}
		public int AvailableChannels
		{
			get { return _AvailableChannels; }
			set { _AvailableChannels = value; }
		}
		private int _SwitchScale;

		public int SwitchScale
		{
			get { return _SwitchScale; }
			set { _SwitchScale = value; }
		}
		public bool FilterFull
		{
			get
			{
				if ((_Platforms[_CurrentPlatform].Status & FILTER_FULL_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
		}
		public bool SuperFilterFull
		{
			get
			{
				if ((_Platforms[_CurrentPlatform].Status & SUPERFILTER_FULL_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
		}
		public bool Calibrated
		{
			get
			{
				if((_Platforms[_CurrentPlatform].Status & CALIBRATED_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
			// Writing the flag, true or false, also sets CalibStatusSet for the current platform.
			set
			{
				if (value)
				{
					_Platforms[_CurrentPlatform].Status |= CALIBRATED_FLAG;
				}
				else
				{
					_Platforms[_CurrentPlatform].Status &= ~CALIBRATED_FLAG;
				}
				_Platforms[_CurrentPlatform].CalibStatusSet = true;
			}
		}
		public bool CalibStatusSet()
		{
			return _Platforms[_CurrentPlatform].CalibStatusSet;
		}
		public bool Motion
		{
			get
			{
				if((_Platforms[_CurrentPlatform].Status & MOTION_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
			set
			{	
				if(value)
				{
					_Platforms[_CurrentPlatform].Status |= MOTION_FLAG;
				}
				else
				{
					_Platforms[_CurrentPlatform].Status &= ~MOTION_FLAG;
				}
			}
		}

        public bool Zero
        {
            get
            {
                if ((_Platforms[_CurrentPlatform].Status & ZERO_FLAG) != 0)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    _Platforms[_CurrentPlatform].Status |= ZERO_FLAG;
                }
                else
                {
                    _Platforms[_CurrentPlatform].Status &= ~ZERO_FLAG;
                }
            }
        }

        /// <summary>
        /// The getter shifts the masked value right once per trailing zero bit of the mask, 11
        /// times, so Status 0x00001000 gives 2 (Manual). A stored 3 is returned as FirstMode.
        /// </summary>
        public eTaremode Taremode
		{
			get
			{
				uint tare = _Platforms[_CurrentPlatform].Status & TARE_MODE_FLAG;
				// Calcolo della posizione del primo bit a 1 della maschera TARE_MODE_FLAG
				uint TARE_MODE_FLAG_temp = TARE_MODE_FLAG;
				while ((TARE_MODE_FLAG_temp & 0x00000001) == 0)
				{
					TARE_MODE_FLAG_temp = TARE_MODE_FLAG_temp >> 1;
					tare = tare >> 1;
				}
				if(tare >= 0 && tare < 3)
				{
					return (eTaremode)tare;
				}
				return eTaremode.FirstMode;
			}
			// Clears both tare-mode bits first, then writes 1 for Auto, 2 for Manual and 0 for
			// anything else at bit 11.
			set
			{
				_Platforms[_CurrentPlatform].Status &= ~TARE_MODE_FLAG;
				uint tare = 0;
				switch(value)
				{
					case eTaremode.Auto:
						tare = (int)eTaremode.Auto;
						break;

					case eTaremode.Manual:
						tare = (int)eTaremode.Manual;
						break;
				
					case eTaremode.FirstMode:
						break;
				}
				tare = tare << (int)TARE_MODE_START_BIT;
				_Platforms[_CurrentPlatform].Status |= tare;
			}
		}

		public bool TareLock
		{
			get
			{
				if((_Platforms[_CurrentPlatform].Status & TARE_LOCK_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
		}		

		/// <summary>
		/// Same shifting as Taremode with 14 shifts: Status 0x00008000 gives range 2.
		/// </summary>
		public int CurrentRange
		{
			get
			{
				uint range = _Platforms[_CurrentPlatform].Status & RANGE_FLAG;
				// Calcolo della posizione del primo bit a 1 della maschera RANGE_FLAG
				uint RANGE_FLAG_temp = RANGE_FLAG;
				while ((RANGE_FLAG_temp & 0x00000001) == 0)
				{
					RANGE_FLAG_temp = RANGE_FLAG_temp >> 1;
					range = range >> 1;
				}
				return (int)range;
			}
		}		

		public bool Peak
		{
			get
			{
				if((_Platforms[_CurrentPlatform].Status & PEAK_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
		}

		public bool Dual
		{
			get
			{
				if((_Platforms[_CurrentPlatform].Status & DUAL_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
		}

		public bool OverLoad
		{
			get
			{
				if((_Platforms[_CurrentPlatform].Status & OVERLOAD_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
			set
			{
				if(value)
				{
					_Platforms[_CurrentPlatform].Status |= OVERLOAD_FLAG;
				}
				else
				{
					_Platforms[_CurrentPlatform].Status &= ~OVERLOAD_FLAG;
				}
			}
		}
		public bool UnderLoad
		{
			get { return _Platforms[_CurrentPlatform].IsUnderLoad; }
			set { _Platforms[_CurrentPlatform].IsUnderLoad = value; }
		}

		public bool InError
		{
			get
			{
				if((_Platforms[_CurrentPlatform].Status & ERROR_FLAG) != 0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Status 0x00000030 gives channel 3; 0 means the field is clear.
		/// </summary>
		public int ChannelInError
		{
			get
			{
				uint error_ch = _Platforms[_CurrentPlatform].Status & CHERROR_FLAG;
				// Calcolo della posizione del primo bit a 1 della maschera CHERROR_FLAG
				uint CHERROR_FLAG_temp = CHERROR_FLAG;
				while ((CHERROR_FLAG_temp & 0x00000001) == 0)
				{
					CHERROR_FLAG_temp = CHERROR_FLAG_temp >> 1;
					error_ch = error_ch >> 1;
				}
				return (int)error_ch;
			}
		}

		public int NumFilters
		{
			get { return _Platforms[_CurrentPlatform].NumFilters; }
			set { _Platforms[_CurrentPlatform].NumFilters = value; }
		}
		public List<TFilter> Filter
		{
			get { return _Platforms[_CurrentPlatform].Filter; }
			set { _Platforms[_CurrentPlatform].Filter = value; }
		}

		public bool[] ParamsChanged
		{
			get { return _ParamsChanged; }
			set { _ParamsChanged = value; }
		}

		public int AdcZero
		{
			get { return _Platforms[_CurrentPlatform].AdcZero; }
			set { _Platforms[_CurrentPlatform].AdcZero = value; }
		}

		public int NumAdcFilters
		{
			get { return _Platforms[_CurrentPlatform].NumAdcFilters; }
			set { _Platforms[_CurrentPlatform].NumAdcFilters = value; }
		}
		public List<TFilter> AdcFilter
		{
			get { return _Platforms[_CurrentPlatform].AdcFilter; }
			set { _Platforms[_CurrentPlatform].AdcFilter = value; }
		}
		/// <summary>
		/// When the counts match, the existing list is refilled in place; otherwise a new list is
		/// built. Each filter is cloned, so the caller's list and elements are never shared, and
		/// null removes the filters.
		/// </summary>
		public void SetAdcFilters(List<TFilter> adc_filters)
		{
			if (adc_filters != null)
			{
				if (_Platforms[_CurrentPlatform].AdcFilter == null || _Platforms[_CurrentPlatform].AdcFilter.Count != adc_filters.Count)
				{
					_Platforms[_CurrentPlatform].AdcFilter = new List<TFilter>();
				}
				for (int index_filter = 0; index_filter < adc_filters.Count; index_filter++)
				{
					if (_Platforms[_CurrentPlatform].AdcFilter.Count < (index_filter + 1))
					{
						_Platforms[_CurrentPlatform].AdcFilter.Add(adc_filters[index_filter].Clone());
					}
					else
					{
						_Platforms[_CurrentPlatform].AdcFilter[index_filter] = adc_filters[index_filter].Clone();
					}
				}
			}
			else
			{
				_Platforms[_CurrentPlatform].AdcFilter = null;
			}
		}
		/// <summary>
		/// Same copying rules as SetAdcFilters, applied to the main filter list.
		/// </summary>
		public void SetFilters(List<TFilter> filters)
		{
			if (filters != null)
			{
				if (_Platforms[_CurrentPlatform].Filter == null || _Platforms[_CurrentPlatform].Filter.Count != filters.Count)
				{
					_Platforms[_CurrentPlatform].Filter = new List<TFilter>();
				}
				for (int index_filter = 0; index_filter < filters.Count; index_filter++)
				{
					if (_Platforms[_CurrentPlatform].Filter.Count < (index_filter + 1))
					{
						_Platforms[_CurrentPlatform].Filter.Add(filters[index_filter].Clone());
					}
					else
					{
						_Platforms[_CurrentPlatform].Filter[index_filter] = filters[index_filter].Clone();
					}
				}
			}
			else
			{
				_Platforms[_CurrentPlatform].Filter = null;
			}
		}

		public PeakFilter PeakFilterValue
		{
			get { return _Platforms[_CurrentPlatform].PeakFilter; }
			set { _Platforms[_CurrentPlatform].PeakFilter = value; }
		}

		public int Netx10
		{
			get { return _Platforms[_CurrentPlatform].Netx10; }
			set { _Platforms[_CurrentPlatform].Netx10 = value; }
		}

		public FwRelease FwReleaseData
		{
			get { return _FwReleaseData; }
			set { _FwReleaseData = value; }
		}

        /// <summary>
        /// Settings of the check application; SetProperty creates a fresh instance when it reads
        /// checkapp=true.
        /// </summary>
        [Serializable]
		public class CheckSettings
		{
            public enum eCheckMode
            {
                None = 0,
                LevelPreTrigger = 1,
                LevelPostTrigger = 2,
                Trigger2PhotocellsHigh = 3,
                Trigger2PhotocellsLow = 4,
                MaxValue = 5

            };
            public enum eStartWeightRefMode
            {
                None = 0,
                LevelPostEndTrigger = 1,
                LevelPreStartTrigger = 2,
                MaxValue = 3
            }

            /// <summary>
            /// Labels indexed by eCheckMode and eStartWeightRefMode; each MaxValue equals the
            /// number of labels.
            /// </summary>
            public static string[] CHECK_MODE_NAME = new string[]{
                        "None", "Pre trigger", "Post trigger", "2 Photocells High", "2 Photocells Low"};
            public static string[] CHECK_START_WEIGHT_REF_MODE_NAME = new string[]{
                        "None", "Post end trigger", "Pre start trigger"};

            public eCheckMode CheckMode;
            public double ThresholdLevel;
            public double DynamicZero;
            public double SettingTime;
            public double ToleranceBand;
            public double MeasuringTime;
            public int SettingCounter;
            public int MeasuringCounter;
            public double Factor;
            public int AutoResetWeighsCounter;
            public bool RefWeightComputationAllowed;
            public eStartWeightRefMode StartWeightRefMode;
            public double StartWeightRefSettingTime;
            public double StartWeightRefMeasuringTime;
            public int StartWeightRefSettingCounter;
            public int StartWeightRefMeasuringCounter;
			public double AutoZeroRange;
			public int AutoZeroTime;
			public double PackageWeight;

			public CheckSettings Clone()
			{
				return (CheckSettings)this.MemberwiseClone();
			}
			/// <summary>
			/// Gives the numeric value of the mode, for example "3" for Trigger2PhotocellsHigh, not
			/// the label.
			/// </summary>
			public string GetModeStr()
			{
                return ((int)this.CheckMode).ToString();
			}
			/// <summary>
			/// Builds a fixed format with dec zeros after the point and formats with the en
			/// culture, so the separator is always a dot: 1.5 with dec 2 gives "1.50".
			/// </summary>
			private string GetValueStr( double value, int dec )
			{
				string format = "0";
				if (dec > 0)
				{
					format += "." + (new string('0', dec));
				}
				return value.ToString(format, new CultureInfo("en"));
			}
			public string GetThresholdLevelStr( int dec )
			{
				return GetValueStr(this.ThresholdLevel, dec);
			}
			/// <summary>
			/// Prints one more decimal than the weight decimals passed in.
			/// </summary>
			public string GetDynamicZeroStr( int dec )
			{
				return GetValueStr(this.DynamicZero, dec + 1);
			}
			public string GetSettingTimeStr( int dec )
			{
				return GetValueStr(this.SettingTime, dec);
			}
			public string GetToleranceBandStr( int dec )
			{
				return GetValueStr(this.ToleranceBand, dec);
			}
			public string GetMeasuringTimeStr( int dec )
			{
				return GetValueStr(this.MeasuringTime, dec);
			}
            public string GetFactorStr( int dec )
            {
                return GetValueStr(this.Factor, dec);
            }
            public string GetStartWeightRefSettingTimeStr( int dec )
            {
                return GetValueStr(this.StartWeightRefSettingTime, dec);
            }
            public string GetStartWeightRefMeasuringTimeStr( int dec )
            {
                return GetValueStr(this.StartWeightRefMeasuringTime, dec);
            }
			public string GetAutoZeroRangeStr(int dec)
			{
				return GetValueStr(this.AutoZeroRange, dec);
			}
			/// <summary>
			/// The int time is widened to double before formatting, so with dec 1 a value of 5
			/// prints "5.0".
			/// </summary>
			public string GetAutoZeroTimeStr(int dec)
			{
				return GetValueStr(this.AutoZeroTime, dec);
			}

			/// <summary>
			/// In the photocell modes the counters are hundredths of a second, 250 giving 2.5.
			/// Otherwise they are ADC samples divided by the rate, 50 at 100 giving 0.5; a rate of
			/// 0 gives an infinite sample time, not an exception.
			/// </summary>
			public void SetTimeFromCounter(int adcrate)
			{
				double adc_time = 1.0 / adcrate;
                if (this.CheckMode == eCheckMode.Trigger2PhotocellsLow || this.CheckMode == eCheckMode.Trigger2PhotocellsHigh)
                {
                    this.SettingTime = this.SettingCounter / 100.0;
                    this.MeasuringTime = this.MeasuringCounter / 100.0;
                }
                else
                {
                    this.SettingTime = this.SettingCounter * adc_time;
                    this.MeasuringTime = this.MeasuringCounter * adc_time;
                }
                this.StartWeightRefSettingTime = this.StartWeightRefSettingCounter * adc_time;
                this.StartWeightRefMeasuringTime = this.StartWeightRefMeasuringCounter * adc_time;
            }
			/// <summary>
			/// Rounds by adding 0.5 before truncating: 2.345 s in a photocell mode gives 235,
			/// capped at 10000. In other modes, and for the start-reference counters, time is
			/// multiplied by adcrate.
			/// </summary>
			public void SetCounterFromTime(int adcrate)
			{
                if (this.CheckMode == eCheckMode.Trigger2PhotocellsLow || this.CheckMode == eCheckMode.Trigger2PhotocellsHigh)
                {
                    this.SettingCounter = (int)(this.SettingTime * 100 + 0.5);
                    if (this.SettingCounter > 10000)
                    {
                        this.SettingCounter = 10000;
                    }
                    this.MeasuringCounter = (int)(this.MeasuringTime * 100 + 0.5);
                    if (this.MeasuringCounter > 10000)
                    {
                        this.MeasuringCounter = 10000;
                    }
                }
                else
                {
                    this.SettingCounter = (int)(this.SettingTime * adcrate + 0.5);
                    this.MeasuringCounter = (int)(this.MeasuringTime * adcrate + 0.5);
                }
                this.StartWeightRefSettingCounter = (int)(this.StartWeightRefSettingTime * adcrate + 0.5);
                this.StartWeightRefMeasuringCounter = (int)(this.StartWeightRefMeasuringTime * adcrate + 0.5);
			}

			/// <summary>
			/// Appends sep after every field, including the last; weights use dec_weight (the
			/// offset one more), times dec_time and the factor dec_factor.
			/// </summary>
			public string ConfigStr(string unit_weight, string unit_time, int dec_weight, int dec_time, int dec_factor, string sep)
			{
				string config = "";
				config = config + "Mode= " + GetModeStr() + sep;
				config = config + "Threshold= " + GetThresholdLevelStr(dec_weight) + unit_weight + sep;
				config = config + "Setting time= " + GetSettingTimeStr(dec_time) + unit_time + sep;
				config = config + "Measure time= " + GetMeasuringTimeStr(dec_time) + unit_time + sep;
				config = config + "Tolerance band= " + GetToleranceBandStr(dec_weight) + unit_weight + sep;
				config = config + "Offset= " + GetDynamicZeroStr(dec_weight) + unit_weight + sep;
				config = config + "Factor= " + GetFactorStr(dec_factor) + sep;
				config = config + "Autozero range= " + GetAutoZeroRangeStr(dec_weight) + unit_weight + sep;
				config = config + "Autozero time= " + GetAutoZeroTimeStr(dec_time) + unit_time + sep;
				return config;
			}
			
		}
        /// <summary>
        /// Stores a member-wise copy, so replacing fields on the caller's object afterwards does
        /// not change these settings.
        /// </summary>
        public void SetCheckSettings( CheckSettings settings )
        {
			this._CheckSettingsValue = settings.Clone();
        }

		private CheckSettings _CheckSettingsValue;
		public CheckSettings CheckSettingsValue
		{
			get { return _CheckSettingsValue; }
			set { _CheckSettingsValue = value; }
		}

		// Lista dei pesi misurati
		[Serializable]
		public class CheckWeighs
		{
            [Serializable]
            public class CheckWeight
            {
                public CheckWeight( bool err, double value )
                {
                    this.Error = err;
                    this.Value = value;
                }
                public bool Error;
                public double Value;
			}
			/// <summary>
			/// The list starts empty; Clone below is member-wise, so a clone shares this same
			/// WeighsList instance.
			/// </summary>
			public CheckWeighs()
			{
				this.WeighsList = new List<CheckWeight>();
			}
			public int WeighsCounter;
			public int WeighsQueue;
			public int WeighsLost;
			public bool BufferedWeighs;
			public List<CheckWeight> WeighsList;

			public CheckWeighs Clone()
			{
				return (CheckWeighs)this.MemberwiseClone();
			}
		}
		private CheckWeighs _CheckWeighsValue;
		public CheckWeighs CheckWeighsValue
		{
			get { return _CheckWeighsValue; }
			set { _CheckWeighsValue = value; }
		}
		public int _MaxFilters;

		public int MultiOffset
		{
			get { return _MultiOffset; }
			set { _MultiOffset = value; }
		}

		private bool _IsPrecalibrated;
		public bool IsPrecalibrated
		{
			get { return _IsPrecalibrated; }
			set { _IsPrecalibrated = value; }
		}
		private int _AdcPointsPermVV;
		public int AdcPointsPermVV
		{
			get { return _AdcPointsPermVV; }
			set { _AdcPointsPermVV = value; }
		}

		/// <summary>
		/// ToString shows the real rate, so a list of these displays RealRate while ExternalRate
		/// keeps the nominal setting.
		/// </summary>
		[Serializable]
		public class AdcRateMap
		{
			public int ExternalRate;
			public int RealRate;
			public AdcRateMap(int extrate, int realrate)
			{
				this.ExternalRate = extrate;
				this.RealRate = realrate;
			}
			public override string ToString()
			{
				return this.RealRate.ToString();
			}
		}

        [Serializable]
        public class ConversionTime
        {
            public int ExternalRate;
            public int ClockCycles;
            public ConversionTime(int extrate, int cycles)
            {
                this.ExternalRate = extrate;
                this.ClockCycles = cycles;
            }
            /// <summary>
            /// Sample time is cycles over the clock, times the channel count, and the rate is its
            /// rounded inverse: clock 1000000, 10000 cycles, 4 channels give 0.04 s and 25.
            /// </summary>
            public static int ChannelRate(int adc_clock, int cycles, int channels)
            {
                double sample_time = 1.0 / adc_clock * cycles;
                sample_time *= channels;
                int rate = (int)(1 / sample_time + 0.5);
                return rate;
            }
        }
		/// <summary>
		/// SetupSize must be set before InitSetupBytesMap or InitSetupRegsMap, which size their
		/// arrays from it.
		/// </summary>
		private int _SetupSize;
		private byte[] _SetupBytesMap;
		private ushort[] _SetupRegsMap;

		public int SetupSize
		{
			get { return _SetupSize; }
			set { _SetupSize = value; }
		}

		public byte[] SetupBytesMap
		{
			get { return _SetupBytesMap; }
		}
		public void InitSetupBytesMap()
		{
			this._SetupBytesMap = new byte[this._SetupSize];
		}
		/// <summary>
		/// Copies from offset and stops at the end of the map, so data running past SetupSize is
		/// dropped.
		/// </summary>
		public void CopyInSetupBytesMap(byte[] data, int offset)
		{
			for (int i = 0; i < data.Length && (offset + i) < this._SetupSize; i++)
			{
				this._SetupBytesMap[offset + i] = data[i];
			}
		}

		public ushort[] SetupRegsMap
		{
			get { return _SetupRegsMap; }
		}
		/// <summary>
		/// The register map has half as many entries as bytes, one per 16-bit register, and the
		/// copy below takes its offset in registers.
		/// </summary>
		public void InitSetupRegsMap()
		{
			this._SetupRegsMap = new ushort[this._SetupSize/2];
        }
		public void CopyInSetupRegsMap(ushort[] data, int offset = 0)
        {
			for (int i = 0; i < data.Length && (offset + i) < (this._SetupSize / 2); i++)
			{
				this._SetupRegsMap[offset + i] = data[i];
			}
        }

		private bool _CheckApplication;
		private bool _CheckRefWeightComputation;
		public bool CheckApplication
		{
			get { return _CheckApplication; }
			set { _CheckApplication = value; }
		}
		public bool CheckRefWeightComputation
		{
			get { return _CheckRefWeightComputation; }
			set { _CheckRefWeightComputation = value; }
		}

		private uint _DigitalInputsStatus;
		private uint _DigitalOutputsStatus;
		/// <summary>
		/// Inputs are numbered from 1, so input 1 is bit 0; numbers outside 1 to 32 report off.
		/// </summary>
		public bool GetDigitalInputStatus(int input)
		{
			bool input_on = false;
			if (input > 0 && input <= 32)
			{
				if ((this._DigitalInputsStatus & (1 << (input - 1))) != 0)
				{
					input_on = true;
				}
			}
			return input_on;
        }
		/// <summary>
		/// Changes only the bit of that input; numbers outside 1 to 32 are ignored.
		/// </summary>
		public void SetDigitalInputStatus(int input, bool value)
		{
			if (input > 0 && input <= 32)
			{
				uint digital_input_mask = (uint)(1 << (input - 1));
				if (value)
				{
					this._DigitalInputsStatus |= digital_input_mask;
				}
				else
				{
					this._DigitalInputsStatus &= ~digital_input_mask;
				}
			}
		}
		public uint DigitalnputsStatus
		{
			get { return _DigitalInputsStatus; }
			set { _DigitalInputsStatus = value; }
		}
		/// <summary>
		/// Outputs are numbered from 1 like inputs; numbers outside 1 to 32 report off.
		/// </summary>
		public bool GetDigitalOutputStatus(int output)
		{
			bool output_on = false;
			if (output > 0 && output <= 32)
			{
				if ((this._DigitalOutputsStatus & (1 << (output - 1))) != 0)
				{
					output_on = true;
				}
			}
			return output_on;
        }
		public void SetDigitalOutputStatus(int output, bool value)
		{
			if (output > 0 && output <= 128)
			{
				uint digital_output_mask = (uint)(1 << (output - 1));
				if (value)
				{
					this._DigitalOutputsStatus |= digital_output_mask;
				}
				else
				{
					this._DigitalOutputsStatus &= ~digital_output_mask;
				}
			}
		}
		public uint DigitaOutputsStatus
		{
			get { return _DigitalOutputsStatus; }
			set { _DigitalOutputsStatus = value; }
		}

		private bool _GlobalCellsError = false;
		public bool GlobalCellsError
		{
			get { return _GlobalCellsError; }
			set { _GlobalCellsError = value; }
		}

		private List<bool> _CellError = new List<bool>();
        /// <summary>
        /// Cells are numbered from 1; a cell beyond the list, or 0, reports no error.
        /// </summary>
        public bool CellIsInError(int cell)
		{
			bool error = false;
			if (cell > 0 && cell <= this._CellError.Count)
			{
				error = this._CellError[cell - 1];
			}
			return error;
        }
		/// <summary>
		/// Grows the list with false entries up to the cell number before storing, so setting cell
		/// 5 on an empty list also creates cells 1 to 4.
		/// </summary>
		public void SetCellError(int cell, bool err)
		{
			if (cell > 0)
			{
				if (this._CellError.Count < cell)
				{
					while (this._CellError.Count < cell)
					{
						this._CellError.Add(false);
					}
				}
				this._CellError[cell - 1] = err;
			}
		}
		/**
		 * Restituisce il numero della prima cella che risulta in errore o 0 in caso le celle siano tutte ok.
		 */
		public int FirstCellInSerror()
		{
			int cell_in_error = 0;
			for (int index_cell = 0; index_cell < this._CellError.Count; index_cell++)
			{
				if (this._CellError[index_cell] == true)
				{
					cell_in_error = index_cell + 1;
					break;
				}
			}
			return cell_in_error;
		}
		public List<bool> CellError
		{
			get { return _CellError; }
			set { _CellError = value; }
		}

		private int _DigitalCellInError;
		public int DigitalCellInError
		{
			get { return _DigitalCellInError; }
			set { _DigitalCellInError = value; }
		}

		/// <summary>
		/// Scales the integer by 10 to the minus Decimals: Net 12345 with 2 decimals gives 123.45.
		/// With valx10, Netx10 and one more decimal are used.
		/// </summary>
		public double GetNetWeight(bool valx10 = false)
		{
			int net = this.Net;
			int decimals = this._Platforms[this._CurrentPlatform].Decimals;
			if (valx10)
			{
				net = this._Platforms[this._CurrentPlatform].Netx10;
				decimals++;
			}
			double dw = net * Math.Pow(10, -decimals);
			return dw;
		}
		public double GetTareWeight()
		{
			double dw = this._Platforms[this._CurrentPlatform].Tare * Math.Pow(10, -this._Platforms[this._CurrentPlatform].Decimals);
			return dw;
		}
		public double GetGrossWeight()
		{
			double dw = this._Platforms[this._CurrentPlatform].Gross * Math.Pow(10, -this._Platforms[this._CurrentPlatform].Decimals);
			return dw;
		}

        /// <summary>
        /// Splits the absolute value into integer and fraction and pads the fraction: -1205 with
        /// dec 2 gives "12" and "05", then "-12.05".
        /// </summary>
        public string GetWeightString(int weight, int dec)
        {
			int tmp_weight = weight;
			string str_weight = "";
            if (dec > 0)
            {
				bool neg = (tmp_weight < 0);
				tmp_weight = Math.Abs(tmp_weight);
				str_weight = ((int)(tmp_weight / Math.Pow(10, dec))).ToString();
                string sdec = (int)(tmp_weight % Math.Pow(10, dec)) + "";
                while (sdec.Length < dec)
                {
                    sdec = "0" + sdec;
                }
                str_weight = str_weight + "." + sdec;
				if (neg)
				{
					str_weight = "-" + str_weight;
				}
            }
            else
            {
				str_weight = tmp_weight.ToString();
            }
            return str_weight;
        }

		/// <summary>
		/// Same splitting as GetWeightString, on Net or, with valx10, on Netx10 with one more
		/// decimal: Netx10 12345 and 1 decimal give "123.45".
		/// </summary>
		public string GetNetString(bool valx10 = false)
		{
			int net = this.Net;
			int decimals = this._Platforms[this._CurrentPlatform].Decimals;
			if (valx10)
			{
				net = this._Platforms[this._CurrentPlatform].Netx10;
				decimals++;
			}
			string wstr = "";
			if (decimals > 0)
			{
				bool neg = (net < 0);
				net = Math.Abs(net);	
				wstr = ((int)(net / Math.Pow(10, decimals))).ToString();
				string sdec = (int)(net % Math.Pow(10, decimals)) + "";
				while (sdec.Length < decimals)
				{
					sdec = "0" + sdec;
				}
				wstr = wstr + "." + sdec;
				if (neg)
				{
					wstr = "-" + wstr;
				}
			}
			else
			{
				wstr = net.ToString();
			}
			return wstr;
		}
		/// <summary>
		/// With decimals the tare is divided by a power of ten and formatted with a fixed number of
		/// zeros in the en culture: 1234 with 2 decimals gives "12.34".
		/// </summary>
		public string GetTareString()
		{
			string wstr = "";
			if (this._Platforms[this._CurrentPlatform].Decimals > 0)
			{
				string format = "0." + (new string('0', this._Platforms[this._CurrentPlatform].Decimals));
				double dw = this._Platforms[this._CurrentPlatform].Tare;
				dw = dw / Math.Pow(10, this._Platforms[this._CurrentPlatform].Decimals);
				wstr = dw.ToString(format, new CultureInfo("en"));
			}
			else
			{
				wstr = this._Platforms[this._CurrentPlatform].Tare.ToString();
			}
			return wstr;
		}
		public string GetGrossString()
		{
			string wstr = "";
			if (this._Platforms[this._CurrentPlatform].Decimals > 0)
			{
				string format = "0." + (new string('0', this._Platforms[this._CurrentPlatform].Decimals));
				double dw = this._Platforms[this._CurrentPlatform].Gross;
				dw = dw / Math.Pow(10, this._Platforms[this._CurrentPlatform].Decimals);
				wstr = dw.ToString(format, new CultureInfo("en"));
			}
			else
			{
				wstr = this._Platforms[this._CurrentPlatform].Gross.ToString();
			}
			return wstr;
		}
		/// <summary>
		/// uVolt divided by 1000 with three decimals: 12345 gives "12.345".
		/// </summary>
		public string GetmVString()
		{
			string wstr = "";
			int v = this._Platforms[this._CurrentPlatform].uVolt;
			double dw = v;
			dw = dw / 1000;
			wstr = dw.ToString("0.000", new CultureInfo("en"));
			return wstr;
		}
		/// <summary>
		/// uVolt divided by CELLS_POWER and then by 1000: 10000 gives "2.000".
		/// </summary>
		public string GetmVVString()
		{
			string wstr = "";
			int v = this._Platforms[this._CurrentPlatform].uVolt;
			double dw = v;
			dw = dw / CELLS_POWER;
			dw = dw / 1000;
			wstr = dw.ToString("0.000", new CultureInfo("en"));
			return wstr;
		}

		/// <summary>
		/// Turns a weight into a string on the grid of the chosen range; an out-of-range index
		/// falls back to range 0, and that range's Division must not be 0.
		/// </summary>
		public string GetWeightString(double weight, int range)
		{
			// in grammi
			double weight_value = weight;
			string fmt = "0";
			if ((range < 0) ||
				(range >= this._Platforms[this._CurrentPlatform].RangeValues.Length))
			{
				range = 0;
			}
			if (this._Platforms[this._CurrentPlatform].Decimals > 0)
			{
				weight_value = weight * Math.Pow( 10, this._Platforms[this._CurrentPlatform].Decimals );
				fmt = "0." + (new string('0', this._Platforms[this._CurrentPlatform].Decimals));
			}
			// Rounds half away from zero before truncating: 12.347 with 2 decimals gives 1235.
			weight_value += weight_value >= 0 ? 0.5 : -0.5;
			int d = (int)weight_value;
			int range_division = this._Platforms[this._CurrentPlatform].RangeValues[range].Division;
			// Integer division drops to the multiple of the division toward zero: with division 5,
			// 1235 stays 1235 (12.35) but 1234 becomes 1230 (12.30).
			d = d / range_division;
			d = d * range_division;
			weight_value = d / Math.Pow(10,this._Platforms[this._CurrentPlatform].Decimals);
			string wstr = weight_value.ToString(fmt, new CultureInfo("en"));
			return  wstr;
		}
		public string GetUnitString()
		{
			return Scale.UnitString(this._Platforms[this._CurrentPlatform].Unit);
		}
		/// <summary>
		/// Any value outside the four units, such as Lastunit, gives an empty string.
		/// </summary>
		public static string UnitString(eUnit unit)
		{
			switch (unit)
			{
				case eUnit.g:
					{
						return "g";
					}

				case eUnit.kg:
					{
						return "kg";
					}
				case eUnit.t:
					{
						return "t";
					}
				case eUnit.lb:
					{
						return "lb";
					}
			}
			return "";
		}
		/// <summary>
		/// Trims and lowercases first, so " KG " works; anything not recognised falls to the
		/// default branch and sets kg.
		/// </summary>
		public void SetUnitFromString(string unit)
		{
			switch(unit.Trim().ToLowerInvariant())
			{
				case "g":
					{
						this._Platforms[this._CurrentPlatform].Unit = eUnit.g;
						break;
					}

				case "kg":
				default:
					{
						this._Platforms[this._CurrentPlatform].Unit = eUnit.kg;
						break;
					}
				case "t":
					{
						this._Platforms[this._CurrentPlatform].Unit = eUnit.t;
						break;
					}
				case "lb":
					{
						this._Platforms[this._CurrentPlatform].Unit = eUnit.lb;
						break;
					}
			}
		}

		/// <summary>
		/// Returns the capacity of the last range with a positive capacity: 3000/6000/0 gives 6000,
		/// and only range 0 counts if the others are 0.
		/// </summary>
		public int getCapacity()
		{
			int capacity = this._Platforms[this._CurrentPlatform].RangeValues[0].Capacity;
			for (int i = 1;
				i < this._Platforms[this._CurrentPlatform].RangeValues.Length; i++)
			{
				if (this._Platforms[this._CurrentPlatform].RangeValues[i].Capacity > 0)
				{
					capacity = this._Platforms[this._CurrentPlatform].RangeValues[i].Capacity;
				}
			}
			return capacity;
		}
		public string getStringCapacity()
		{
			int cap = this.getCapacity();
			int dec = this._Platforms[this._CurrentPlatform].Decimals;
			double dw = cap * Math.Pow( 10, (-dec) );
			string format = "0";
			if (dec > 0)
			{

				format = format + "." + (new string('0', dec));
			}
			string wstr = dw.ToString(format, new CultureInfo("en"));
			return wstr;
		}
		/// <summary>
		/// Index 0 to NumCalibPoints inclusive is accepted, so the zero point can be printed; other
		/// indexes give an empty string.
		/// </summary>
		public string getStringCalibWeight(int index)
		{
			string weight = "";
			if ((index >= 0) &&
				(index <= this._Platforms[this._CurrentPlatform].NumCalibPoints))
			{
				int dec = this._Platforms[this._CurrentPlatform].Decimals;
				double dw = this._Platforms[this._CurrentPlatform].CalibPoints[index].Weight;
				dw = dw * Math.Pow(10, -dec);
				string format = "0";
				if (dec > 0)
				{
					format = "0." + new string('0', dec);
				}
				weight = dw.ToString(format, new CultureInfo("en"));
			}
			return weight;
		}

		public string getStringCellCapacity()
		{
			int cap = this.CellDataValue.Capacity;
			int dec = this._Platforms[this._CurrentPlatform].Decimals;
			double dw = cap * Math.Pow(10, (-dec));
			string format = "0";
			if (dec > 0)
			{
				format = format + "." + (new string('0', dec));
			}
			string wstr = dw.ToString(format, new CultureInfo("en"));
			return wstr;
		}
        /// <summary>
        /// Always prints GRAVITY_DECIMALS (5) decimals: 200000 gives "2.00000".
        /// </summary>
        public string getStringCellSensitivity()
        {
            int sens = this.CellDataValue.Sensitivity;
            int dec = Platform.GRAVITY_DECIMALS;
            double dw = sens * Math.Pow(10, (-dec));
            string format = "0";
            format = format + "." + (new string('0', dec));
            string wstr = dw.ToString(format, new CultureInfo("en"));
            return wstr;
        }

        /// <summary>
        /// Uses one more decimal than the platform: 1234 with 1 decimal gives "12.34".
        /// </summary>
        public string getStringCellDeadload()
        {
            int load = this.CellDataValue.DeadLoad;
            int dec = this._Platforms[this._CurrentPlatform].Decimals + 1;
            double dw = load * Math.Pow(10, (-dec));
            string format = "0";
            if (dec > 0)
            {
                format = format + "." + (new string('0', dec));
            }
            string wstr = dw.ToString(format, new CultureInfo("en"));
            return wstr;
        }

        /// <summary>
        /// Indexes outside 0 to NumSamples - 1 give 0; inside, AdcData must already exist.
        /// getWeight and getDWeight need the arrays built by EndAfcData.
        /// </summary>
        public int getAdcSample(int index)
		{
			if ((index >= 0) &&
				(index < this._Platforms[this._CurrentPlatform].NumSamples))
			{
				return this._Platforms[this._CurrentPlatform].AdcData[index];
			}
			else
			{
				return 0;
			}
		}																						   
		public int getWeight(int index)
		{
			if ((index >= 0) &&
				(index < this._Platforms[this._CurrentPlatform].NumSamples))
			{
				return this._Platforms[this._CurrentPlatform].Weight[index];
			}
			else
			{
				return 0;
			}
		}																							   
		public double getDWeight(int index)
		{
			if ((index >= 0) &&
				(index < this._Platforms[this._CurrentPlatform].NumSamples))
			{
				return this._Platforms[this._CurrentPlatform].DWeight[index];
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// Adds one extra digit when subdiv is true: 2 decimals give "0.00" or "0.000", and 0
		/// decimals give "0" or "0.0".
		/// </summary>
		public string GetWeightFormat(bool subdiv = false)
		{
			string format = "0";
			if (subdiv)
			{
				format = "0.0";
			}
			if (_Platforms[_CurrentPlatform].Decimals > 0)
			{
				if (!subdiv)
				{
					format += ".";
				}
				format += new string('0', _Platforms[_CurrentPlatform].Decimals);
			}
			return format;
		}
		/// <summary>
		/// Splits a setup line at its first '=' and stores the value in the current platform or the
		/// hardware info. The name is matched lowercase but not trimmed, while the value is
		/// trimmed.
		/// </summary>
		public PropertyType SetProperty( string line )
		{
			PropertyType ret = PropertyType.Invalid;
			if( line.Length > 0 )
			{
				int pos = line.IndexOf("=");
				// A line without '=' or starting with it is reported as ValueOnly and changes
				// nothing.
				if( pos > 0 )
				{
					string property_name = line.Substring(0, pos);
					// A name followed by nothing after '=' leaves the result Invalid.
					if( line.Length > (pos + 1) )
					{
						string property_value = line.Substring(pos + 1);
						property_value = property_value.Trim();
						// Valid is set before the name is matched, so unknown names and values
						// that fail to parse also report Valid.
						ret = PropertyType.Valid;

						switch (property_name.ToLowerInvariant())
						{
							// Only the exact value "1" turns digital cells on; anything else turns
							// them off. It should come before hwid, which reads this flag.
							case "digital":
								{
									if (property_value == "1")
									{
										this._HwInfoData.DigitaLCells = true;
									}
									else
									{
										this._HwInfoData.DigitaLCells = false;
									}
									break;
								}
							case "hwid":
								{
									int id;
									if (int.TryParse(property_value, out id))
									{
										// The HwId setter already looks up a board with the
										// nominal id from the second byte; the next line replaces
										// it with the board found for the full id and nominal id
										// 0.
										this.HwInfoData.HwId = id;
										this._HwInfoData.ScaleBoard = Boards.GetBoard(id, this._HwInfoData.DigitaLCells, 0);
									}
									break;
								}
							// Only "true", in any case, has an effect; it also replaces any
							// earlier check settings with a fresh instance.
							case "checkapp":
								{
									if (property_value.ToLowerInvariant() == "true")
									{
										this._CheckApplication = true;
										this._CheckSettingsValue = new CheckSettings();
									}
									break;
								}
							// Needs checkapp=true on an earlier line, because it writes into the
							// CheckSettings created there.
							case "refweightcomputation":
								{
									if (this._CheckApplication && property_value.ToLowerInvariant() == "true")
									{
										this._CheckRefWeightComputation = true;
										this._CheckSettingsValue.RefWeightComputationAllowed = true;
									}
									break;
								}
							case "unit":
								{
									this.SetUnitFromString(property_value);
									break;
								}
							// "3000/6000" sets range 0 to 3000 and range 1 to 6000 and leaves
							// range 2 as it was; a value that does not match changes nothing.
							case "capacity":
								{
									Regex cap = new Regex(@"^(?<cap1>\d+)(/(?<cap2>\d+))?(/(?<cap3>\d+))?$");
									Match m = cap.Match(property_value);
									if (m.Success)
									{
										this._Platforms[this._CurrentPlatform].RangeValues[0].Capacity = int.Parse(m.Groups["cap1"].Value);
										if (m.Groups["cap2"].Value != "")
                                        {
											this._Platforms[this._CurrentPlatform].RangeValues[1].Capacity = int.Parse(m.Groups["cap2"].Value);
										}
										if (m.Groups["cap3"].Value != "")
										{
											this._Platforms[this._CurrentPlatform].RangeValues[2].Capacity = int.Parse(m.Groups["cap3"].Value);
										}
									}
									break;
								}
							case "division":
								{
									Regex cap = new Regex(@"^(?<div1>\d+)(/(?<div2>\d+))?(/(?<div3>\d+))?$");
									Match m = cap.Match(property_value);
									if (m.Success)
									{
										this._Platforms[this._CurrentPlatform].RangeValues[0].Division = int.Parse(m.Groups["div1"].Value);
										if (m.Groups["div2"].Value != "")
										{
											this._Platforms[this._CurrentPlatform].RangeValues[1].Division = int.Parse(m.Groups["div2"].Value);
										}
										if (m.Groups["div3"].Value != "")
										{
											this._Platforms[this._CurrentPlatform].RangeValues[2].Division = int.Parse(m.Groups["div3"].Value);
										}
									}
									break;
								}
							case "decimals":
								{
									int decimals = 0;
									if (int.TryParse(property_value, out decimals))
									{
										this._Platforms[this._CurrentPlatform].Decimals = decimals;
									}
									break;
								}
							case "calib. weight":
								{
									// Captures each number with its optional slash: "5000/10000"
									// sets point 1 to 5000 and point 2 to 10000, clears point 0
									// and keeps later points. At most MAX_CALPOINTS weights are
									// read.
									Regex cw = new Regex(@"^(?<wdata>(\d+)/?)+$");
									Match m = cw.Match(property_value);
									if (m.Success)
									{
										int n_weight = m.Groups["wdata"].Captures.Count;
										for (int index_weight = 0; index_weight < n_weight && index_weight < MAX_CALPOINTS; index_weight++)
										{
											string weight = m.Groups["wdata"].Captures[index_weight].Value;
											if (weight.EndsWith("/"))
											{
												weight = weight.Substring(0, weight.Length - 1);
											}
											int ww = int.Parse(weight);
											this._Platforms[this._CurrentPlatform].CalibPoints[0].Weight = 0;
											this._Platforms[this._CurrentPlatform].CalibPoints[index_weight + 1].Weight = ww;
										}
									}
									break;
								}
							case "adc rate":
								{
									int rate = 0;
									if (int.TryParse(property_value, out rate))
                                    {
										// Goes through the real-rate path of setRate, so the value
										// is stored directly as Rate.
										this.setRate(rate, true);
									}
									break;
								}
							case "values":
								{
									int values = 0;
									if (int.TryParse(property_value, out values))
									{
										this._Platforms[this._CurrentPlatform].NumSamples = values;
									}
									break;
								}
							case "zero":
								{
									int zero = 0;
									if (int.TryParse(property_value, out zero))
									{
										this._Platforms[this._CurrentPlatform].AdcZero = zero;
									}
									break;
								}
							case "alphatrimmed length":
								{
									int window = 0;
									if (int.TryParse(property_value, out window))
                                    {
										this._Platforms[this._CurrentPlatform].AlphaTrimmedFilter.MovingAverageWindow = window;
									}
									break;
								}
							case "alphatrimmed avg":
								{
									int avg = 0;
									if (int.TryParse(property_value, out avg))
                                    {
										this._Platforms[this._CurrentPlatform].AlphaTrimmedFilter.MovingAverageAverage = avg;
									}
									break;
								}
							case "alphatrimmed pit":
								{
									int pit = 0;
									if (int.TryParse(property_value, out pit))
									{
										this._Platforms[this._CurrentPlatform].AlphaTrimmedFilter.MovinAveragePit = pit;
									}
									break;
								}
							default:
								{
									// Names of the form "adc N" set the ADC of point N, which
									// indexes CalibPoints directly, so only 0 to MAX_CALPOINTS
									// fit.
									Regex calpoint = new Regex(@"^adc (?<pnt>\d+)$");
									Match m = calpoint.Match(property_name.ToLowerInvariant());
									if (m.Success)
									{
										int point = int.Parse(m.Groups["pnt"].Value);
										int adcpoint = 0;
										if (int.TryParse(property_value, out adcpoint))
										{
											this._Platforms[this._CurrentPlatform].CalibPoints[point].Adc = adcpoint;
										}
									}
									break;
								}


						}



					}
				}
				else
				{
					// Solo il valore, non la property!
					ret = PropertyType.ValueOnly;
				}
			}
			return ret;
		}
		/// <summary>
		/// Sizes the sample buffer from NumSamples, so the values line must come first; with no
		/// samples it returns false and changes nothing.
		/// </summary>
		public bool PrepareAdcData()
		{
			bool fRet = false;
			
			// Operazioni per la preparazione dei dati
			if (this._Platforms[this._CurrentPlatform].NumSamples > 0)
			{
				this._Platforms[this._CurrentPlatform].AdcData = new int[this._Platforms[this._CurrentPlatform].NumSamples];
				this._Platforms[this._CurrentPlatform].AdcIndex = 0;
				this._Platforms[this._CurrentPlatform].MinAdc = int.MaxValue;
				this._Platforms[this._CurrentPlatform].MaxAdc = int.MinValue;
				fRet = true;
			}
			return fRet;
		}
		/// <summary>
		/// Samples beyond NumSamples are dropped. PrepareAdcData resets MinAdc and MaxAdc, and
		/// each sample is checked against both the maximum and the minimum.
		/// </summary>
		public void AddAdcData( int value )
        {
			// AdcIndex advances only when a sample is stored, so it counts the samples received.
			if (this._Platforms[this._CurrentPlatform].AdcIndex >= 0 && 
                this._Platforms[this._CurrentPlatform].AdcIndex < this._Platforms[this._CurrentPlatform].NumSamples)
			{
				this._Platforms[this._CurrentPlatform].AdcData[this._Platforms[this._CurrentPlatform].AdcIndex++] = value;
				if (value > this._Platforms[this._CurrentPlatform].MaxAdc)
				{
					this._Platforms[this._CurrentPlatform].MaxAdc = value;
				}
				if (value < this._Platforms[this._CurrentPlatform].MinAdc)
				{
					this._Platforms[this._CurrentPlatform].MinAdc = value;
				}
			}
        }
		/// <summary>
		/// Both convert through CalcWeightByAdc and so need CalcDiv to have run; before any sample
		/// the extremes still hold int.MaxValue and int.MinValue.
		/// </summary>
		public double MinRawWeight()
		{
			return this.CalcWeightByAdc(this._Platforms[this._CurrentPlatform].MinAdc);
		}
		public double MaxRawWeight()
		{
			return this.CalcWeightByAdc(this._Platforms[this._CurrentPlatform].MaxAdc);
		}
		/// <summary>
		/// Text that is not an integer is ignored without error.
		/// </summary>
		public void AddAdcData( string value )
		{
			int a;
			if( int.TryParse( value, out a ) == true )
			{
				AddAdcData( a );
			}
		}

		/// <summary>
		/// Replaces NumSamples and the buffer, but leaves AdcIndex, MinAdc and MaxAdc unchanged;
		/// source must hold at least len values.
		/// </summary>
		public void CopyAdcData(int[] source, int len)
		{
			this._Platforms[this._CurrentPlatform].NumSamples = len;
			this._Platforms[this._CurrentPlatform].AdcData = new int[this._Platforms[this._CurrentPlatform].NumSamples];
			Array.Copy(source, this._Platforms[this._CurrentPlatform].AdcData, len);
		}

		public void SetCalibFromRxData()
		{
			if (_Platforms[_CurrentPlatform].RangeValues != null && _Platforms[_CurrentPlatform].RangeValues.Length > 0)
			{
				int capacity = 0;
				for (int i = 0; i < _Platforms[_CurrentPlatform].RangeValues.Length &&
					_Platforms[_CurrentPlatform].RangeValues[i].Capacity > 0; i++)
				{
					if (_Platforms[_CurrentPlatform].RangeValues[i].Capacity > capacity)
						capacity = _Platforms[_CurrentPlatform].RangeValues[i].Capacity;
				}
			}
		}

		/// <summary>
		/// Builds the conversion constants of the current platform from the calibration points and
		/// ranges. It returns false if a range fails its checks, and entries written for earlier
		/// ranges stay.
		/// </summary>
		public bool CalcDiv()
		{
			int temp = 0;
			int temp_div;
			
			int temp_min = 0x7FFF;

			// A range-0 division of 0 is replaced with 1 in the stored settings, because every
			// later step divides by it.
			if (_Platforms[_CurrentPlatform].RangeValues[0].Division == 0)
				_Platforms[_CurrentPlatform].RangeValues[0].Division = 1;
				
			// For each segment the ADC points per division are computed, and the smallest one is
			// kept as temp_min: points at ADC 100000 and 1100000 with weights 0 and 5000 and
			// division 5 give 1000000 / 1000 = 1000.
			for (int index_point = 1; index_point <= _Platforms[_CurrentPlatform].NumCalibPoints; index_point++)
			{
				_Platforms[_CurrentPlatform].Divisions[index_point] =
					_Platforms[_CurrentPlatform].CalibPoints[index_point].Weight /
					_Platforms[_CurrentPlatform].RangeValues[0].Division;
				if (_Platforms[_CurrentPlatform].Divisions[index_point] < 1) _Platforms[_CurrentPlatform].Divisions[index_point] = 1;
				// Two points with the same division count give 0, which then becomes the minimum
				// if all others are positive.
				if ((_Platforms[_CurrentPlatform].Divisions[index_point] - _Platforms[_CurrentPlatform].Divisions[index_point - 1]) != 0)
					temp = (_Platforms[_CurrentPlatform].CalibPoints[index_point].Adc - _Platforms[_CurrentPlatform].CalibPoints[index_point - 1].Adc) / (_Platforms[_CurrentPlatform].Divisions[index_point] -
							_Platforms[_CurrentPlatform].Divisions[index_point - 1]);
				else
					temp = 0;
				if (temp < temp_min) temp_min = temp;
			}
			// Clamped to the 16-bit signed range; for a positive value the mask then clears the
			// lowest bit, so 1001 becomes 1000.
			temp_min = Math.Min(temp_min, 0x7FFF);
			temp_min = Math.Max(temp_min, -0x8000);
			temp_min &= 0xFFFE;

			// Stops at the first range with capacity 0, so later ranges are never computed or
			// checked.
			for (int i = 0; (i < MAX_RANGE) && (
				_Platforms[_CurrentPlatform].RangeValues[i].Capacity > 0); i++)
			{
				temp_div = (int)_Platforms[_CurrentPlatform].RangeValues[i].Division;
				// Scales the minimum by the ratio of this range's division to range 0's: division
				// 10 against 5 with temp_min 1000 gives 2000.
				temp = (temp_div * temp_min) / _Platforms[_CurrentPlatform].RangeValues[0].Division;
				if (temp >= 0x8000)
				{
					return false;
				}
				_Platforms[_CurrentPlatform].UnaDivInt[i] = temp;
				
				// Half, quarter and tenth of one division, each kept at least 1: 1000 gives 500,
				// 250 and 100.
				if ((_Platforms[_CurrentPlatform].MezzaDivInt[i] = temp / 2) == 0)
					_Platforms[_CurrentPlatform].MezzaDivInt[i] = 1;
				if ((_Platforms[_CurrentPlatform].QuartoDivInt[i] = temp / 4) == 0)
					_Platforms[_CurrentPlatform].QuartoDivInt[i] = 1;
				if ((_Platforms[_CurrentPlatform].DecimoDivInt[i] = temp / 10) == 0)
					_Platforms[_CurrentPlatform].DecimoDivInt[i] = 1;
				// Capacity in internal units: 10000 with temp_min 1000 and division 5 gives
				// 2000000.
				_Platforms[_CurrentPlatform].RangeDivInt[i] = (int)((int)_Platforms[_CurrentPlatform].RangeValues[i].Capacity * temp_min) / 
							(int)_Platforms[_CurrentPlatform].RangeValues[0].Division;
				if((_Platforms[_CurrentPlatform].RangeValues[i].Division == 0)
							||(_Platforms[_CurrentPlatform].RangeValues[i].Capacity % _Platforms[_CurrentPlatform].RangeValues[i].Division != 0))
				{
					return false;
				}
			}

			// Now places each point at its weight converted to internal units: 5000 with temp_min
			// 1000 and division 5 gives 1000000, so temp_min internal units equal one division.
			for(int i=0;i<=_Platforms[_CurrentPlatform].NumCalibPoints;i++)
			{
				_Platforms[_CurrentPlatform].Divisions[i] = (_Platforms[_CurrentPlatform].CalibPoints[i].Weight * temp_min) / 
                	(int)_Platforms[_CurrentPlatform].RangeValues[0].Division;			
				// Internal units per ADC point over the segment ending at point i: 1000000 over
				// 1000000 ADC points gives 1.0.
				if(i != 0)
					_Platforms[_CurrentPlatform].Coeff[i] = ((_Platforms[_CurrentPlatform].Divisions[i]-_Platforms[_CurrentPlatform].Divisions[i-1]) /
											((_Platforms[_CurrentPlatform].CalibPoints[i].Adc-_Platforms[_CurrentPlatform].CalibPoints[i-1].Adc)* 1.0));
			}

			return true;
		}

		/// <summary>
		/// Runs only when the buffer length matches NumSamples. It recounts the calibration points,
		/// builds the constants, and fills Weight and DWeight; if CalcDiv fails, both arrays stay
		/// allocated with zeros.
		/// </summary>
		public void EndAfcData()
		{
			if ((_Platforms[_CurrentPlatform].NumSamples > 0) &&
				(_Platforms[_CurrentPlatform].AdcData.Length == NumSamples))
			{
				_Platforms[_CurrentPlatform].Weight = new int[_Platforms[_CurrentPlatform].NumSamples];
				_Platforms[_CurrentPlatform].DWeight = new double[_Platforms[_CurrentPlatform].NumSamples];
				
				// Counts points from index 1 until the first zero weight, at most MAX_CALPOINTS.
				_Platforms[_CurrentPlatform].NumCalibPoints = 0;
				while ((_Platforms[_CurrentPlatform].NumCalibPoints < MAX_CALPOINTS) &&
					(_Platforms[_CurrentPlatform].CalibPoints[_Platforms[_CurrentPlatform].NumCalibPoints + 1].Weight != 0))
					_Platforms[_CurrentPlatform].NumCalibPoints++;

				if (CalcDiv() == true)
				{
					for (int j = 0; j < _Platforms[_CurrentPlatform].NumSamples; j++)
					{
						// converte il dato 32 bit (adcdata[j]) in peso
						int t;
						int adcvalue = _Platforms[_CurrentPlatform].AdcData[j];
						// Finds the first point above the sample, falling back to the last point;
						// the value is then placed relative to that upper point of its segment.
						for (t = 1; t < _Platforms[_CurrentPlatform].NumCalibPoints; t++)
						{
							if (adcvalue < _Platforms[_CurrentPlatform].CalibPoints[t].Adc)
								break;
						}
						// Interpolates linearly: internal value = Divisions[t] + (adc -
						// CalibPoints[t].Adc) * Coeff[t], then AdcZero is subtracted.
						adcvalue -= _Platforms[_CurrentPlatform].CalibPoints[t].Adc;
						adcvalue = (int)(((double)adcvalue) * _Platforms[_CurrentPlatform].Coeff[t]);
						adcvalue = _Platforms[_CurrentPlatform].Divisions[t] + adcvalue;
						adcvalue -= _Platforms[_CurrentPlatform].AdcZero;

						int calc_range = 0;
						int weight_calc;
						// Multiplied by 10, so dividing by UnaDivInt yields tenths of a division
						// and Weight holds one more decimal than the platform.
						int w = (int)((adcvalue) * 10);
						// Only range 0 is used. For positive values, adding UnaDivInt -
						// MezzaDivInt - 1 rounds to the nearest step with an exact half going
						// down: 1000000 with 1000 and 500 gives 10000499, then 10000 tenths.
						if (w >= 0)
						{
							weight_calc = w + _Platforms[_CurrentPlatform].UnaDivInt[calc_range] - _Platforms[_CurrentPlatform].MezzaDivInt[calc_range] - 1;
						}
						else
						{
							weight_calc = w - _Platforms[_CurrentPlatform].MezzaDivInt[calc_range];
						}
						// Multiplying by the range division gives the weight in tenths of the last
						// digit: 10000 times 5 is 50000, and DWeight divides by 10^(Decimals + 1).
						weight_calc = weight_calc / _Platforms[_CurrentPlatform].UnaDivInt[calc_range] * _Platforms[_CurrentPlatform].RangeValues[calc_range].Division;

						_Platforms[_CurrentPlatform].Weight[j] = weight_calc;
						_Platforms[_CurrentPlatform].DWeight[j] = (double)_Platforms[_CurrentPlatform].Weight[j] 
							/ (Math.Pow( 10, _Platforms[_CurrentPlatform].Decimals + 1));
					} //end for
				}
			}
		}

		/// <summary>
		/// Same mapping as EndAfcData for one value but without the factor of 10, so it rounds to a
		/// whole division and divides by 10^Decimals: 1000000 internal gives 5000. CalcDiv must
		/// have run first, or UnaDivInt is 0 and the division throws.
		/// </summary>
		public double CalcWeightByAdc( int adcvalue )
		{
			int adcvalueloc = adcvalue;
			int t;
			for (t = 1; t < _Platforms[_CurrentPlatform].NumCalibPoints; t++)
			{
				if (adcvalueloc < _Platforms[_CurrentPlatform].CalibPoints[t].Adc)
					break;
			}
			adcvalueloc -= _Platforms[_CurrentPlatform].CalibPoints[t].Adc;
			adcvalueloc = (int)(((double)adcvalueloc) * _Platforms[_CurrentPlatform].Coeff[t]);
			adcvalueloc = _Platforms[_CurrentPlatform].Divisions[t] + adcvalueloc;
			adcvalueloc -= _Platforms[_CurrentPlatform].AdcZero;

			// QUI E' SPECIFICO PER IL FATTORE SCALA
			int calc_range = 0;
			int weight_calc;
			int w = (int)(adcvalueloc);
			if (w >= 0)
			{
				weight_calc = w + _Platforms[_CurrentPlatform].UnaDivInt[calc_range] - _Platforms[_CurrentPlatform].MezzaDivInt[calc_range] - 1;
			}
			else
			{
				weight_calc = w - _Platforms[_CurrentPlatform].MezzaDivInt[calc_range];
			}
			weight_calc = weight_calc / _Platforms[_CurrentPlatform].UnaDivInt[calc_range] * _Platforms[_CurrentPlatform].RangeValues[calc_range].Division;
			return weight_calc/Math.Pow(10,this._Platforms[this._CurrentPlatform].Decimals);
		}
		/// <summary>
		/// Picks the first range whose capacity is at least the value, or range 0 if none is. The
		/// result is in internal units, before AdcZero, not raw ADC points.
		/// </summary>
		public int CalcAdcByWeight( int value )
		{
			// QUI E' SPECIFICO PER IL FATTORE SCALA
			int range = 0;
			for (int i = 0; i < MAX_RANGE; i++)
			{
				if (value <= _Platforms[_CurrentPlatform].RangeValues[i].Capacity)
				{
					range = i;
					break;
				}
			}

			// Delta delle divisioni precedenti
			int div_shift = 0;
			int cap_shift = 0;
			// Adds up the internal units and capacity of all lower ranges: with ranges 3000/1 and
			// 6000/2 and UnaDivInt 1000 and 2000, a value of 4000 uses range 1 with 3000000 units
			// and 3000 capacity below it.
			for (int i = 0; i < range; i++)
			{
				div_shift += 
					_Platforms[_CurrentPlatform].UnaDivInt[i] *
					(int)_Platforms[_CurrentPlatform].RangeValues[i].Capacity / 
					(int)_Platforms[_CurrentPlatform].RangeValues[i].Division;
				cap_shift += (int)_Platforms[_CurrentPlatform].RangeValues[i].Capacity;
			}
			// La parte di peso nella divisione corrente
			int delta_cap = value - cap_shift;

			// Valore in adc
			int v;
			// Continuing that example: 3000000 + 1000 * 2000 / 2 gives 4000000.
			v = div_shift + (int)(delta_cap) * 
				_Platforms[_CurrentPlatform].UnaDivInt[range] / 
				(int)_Platforms[_CurrentPlatform].RangeValues[range].Division;
			return v;
		}

		/// <summary>
		/// Counts the points the same way EndAfcData does and rebuilds the constants; the result of
		/// CalcDiv is not passed back.
		/// </summary>
		public void SetCalib()
		{
			_Platforms[_CurrentPlatform].NumCalibPoints = 0;
            while ((_Platforms[_CurrentPlatform].NumCalibPoints < MAX_CALPOINTS) &&
                (_Platforms[_CurrentPlatform].CalibPoints[_Platforms[_CurrentPlatform].NumCalibPoints + 1].Weight != 0))
			{
                _Platforms[_CurrentPlatform].NumCalibPoints++;
            }
			CalcDiv();							
		}
		/// <summary>
		/// Pads the division with zeros to the decimal count and puts "0." in front: division 5
		/// with 2 decimals gives "0.05".
		/// </summary>
		public string GetResolution()
		{
			int div = this.RangeValues[0].Division;
			int dec = this.Decimals;
			string s_res = div.ToString();
			if (dec > 0)
			{
				while (s_res.Length < dec)
				{
					s_res = "0" + s_res;
				}
				s_res = "0." + s_res;
			}
			return s_res;
		}
        [Serializable]
        public class CaptureSettings
        {
			public object CaptureRequestObj;
			public XSpeedTool.Capture.eCapturetype CaptureType;
            public double CaptureData1;
            public double CaptureData2;
			public DateTime StartCaptureTime;
			public bool CaptureStarted;
			public DateTime LastRxDataTime;

			/// <summary>
			/// Copies only the capture type and its two values; the request object, times and
			/// started flag get their default values.
			/// </summary>
			public CaptureSettings Clone()
			{
				CaptureSettings cap = new CaptureSettings();
				cap.CaptureType = this.CaptureType;
				cap.CaptureData1 = this.CaptureData1;
				cap.CaptureData2 = this.CaptureData2;
				return cap;
			}
        }
		/// <summary>
		/// Counts the characters after the point: "0.050" gives 3, and a string without a point, or
		/// starting with one, gives 0.
		/// </summary>
		public static int GetDecimalsFromResolution(string resolution)
		{
			int dec = 0;
			int pos = resolution.IndexOf(".");
			if (pos > 0)
			{
				dec = resolution.Length - pos - 1;
			}
			return dec;
		}
		/// <summary>
		/// Drops leading zeros after the point before parsing: "0.050" gives 50 and "0.10" gives
		/// 10; without a point the whole string is parsed, "20" giving 20.
		/// </summary>
		public static int GetDivisionFromResolution(string resolution)
		{
			int div = 1;
			int pos = resolution.IndexOf(".");
			if (pos > 0)
			{
				string temp_s = resolution.Substring(pos + 1);
				while (temp_s[0] == '0')
				{
					temp_s = temp_s.Substring(1);
				}
				div = int.Parse(temp_s);
			}
			else
			{
				div = int.Parse(resolution);
			}
			return div;
		}
		/// <summary>
		/// The member-wise copy shares the platforms array and every other reference with the
		/// source, so changes through the clone reach this instance.
		/// </summary>
		public Scale Clone()
		{
			Scale scale = (Scale)this.MemberwiseClone();
			return scale;
		}
		/// <summary>
		/// Deep-copies by writing the object to a memory stream with BinaryFormatter and reading it
		/// back; a type without the Serializable attribute, or a null source, gives default(T).
		/// </summary>
		public static T Clone<T>(T source)
		{
			if (!typeof(T).IsSerializable)
			{
				return default(T);
			}

			// Don't serialize a null object, simply return the default for that object
			if (Object.ReferenceEquals(source, null))
			{
				return default(T);
			}

			IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			using (Stream stream = new MemoryStream())
			{
				formatter.Serialize(stream, source);
				stream.Seek(0, SeekOrigin.Begin);
				return (T)formatter.Deserialize(stream);
			}
		}

		/// <summary>
		/// Precalibrated values use MILLICONST_PRECAL per point: 2000000 gives 2.0. Otherwise a
		/// nonzero points_mvv divides the value, and 0 falls back to the converter's MvvPnt factor.
		/// </summary>
		public static double AdcTomVV(ADConverter adc, int adc_value, bool precalibrated, int points_mvv)
		{
			double mvv;
			if (precalibrated)
			{
				mvv = adc_value * MILLICONST_PRECAL;
			}
			else
			{
				if (points_mvv == 0)
				{
					mvv = adc_value * adc.MvvPnt;
				}
				else
				{
					mvv = (double)adc_value / points_mvv;
				}
			}
			return mvv;
		}
		/// <summary>
		/// Multiplies by 1000 and CELLS_POWER, divides by the point factor, and rounds half away
		/// from zero; it has no points_mvv input, so non-precalibrated values always use MvvPnt.
		/// </summary>
		public static int mVVToAdc(ADConverter adc, double mvv_value, bool precalibrated)
		{
			double temp = mvv_value * 1000 * CELLS_POWER;
			double adc_points;
			if (precalibrated)
			{
				adc_points = temp / Scale.MILLICONST_PRECAL;
			}
			else
			{
				adc_points = temp / adc.MvvPnt;
			}
			adc_points += adc_points >= 0 ? 0.5 : -0.5;
			int adcvalue = (int)adc_points;
			return adcvalue;
		}
	}
}
