/*
 * Translates between a shared TallaLin.Scale model and Modbus register traffic with an indicator.
 * Each eGroupRegisters value is looked up in the static DGT4XGroupRegisters table to get its start
 * address and register count. On HW_3590X and HW_3590X_4ADC boards many groups are first swapped
 * for their _3590X layouts. GetDataFrame, GetWriteDataFrame and GetCommandFrame build request
 * bytes through the Modbus helper. ProcessDataFrame checks the answer and passes its registers to
 * SetData, which decodes them into the scale, while GetData encodes scale fields into bytes for
 * writes. The swapping depends on the board stored in the scale, so it applies only once
 * HwInfoData.ScaleBoard is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using TallaLin;
using Hardware = TallaLin.Hardware;

namespace ObmeRex
{

    /// <summary>
    /// The Modbus protocol
    /// </summary>
    internal class ProtocolModbus : Protocol
    {
        /// <summary>
        /// List of modbus command
        /// </summary>
        public enum eCommand
        {
            /// <summary>
            /// No command requested
            /// </summary>
            None,
            /// <summary>
            /// Zero push btn
            /// </summary>
			Zero,	   
            /// <summary>
            /// Tare push btn
            /// </summary>
			Tare,	   
            /// <summary>
            /// Preset tare push btn
            /// </summary>
			PresetTare,
			/// <summary>
			/// Free4 and Free5 only reserve codes 4 and 5, so the four SwitchScale members that
			/// follow get codes 6 to 9. On boards outside the 3590X family GetCommandValue sends
			/// eCommand values unchanged, so removing or reordering members here would change the
			/// codes put on the wire.
			/// </summary>
			Free4,   
			Free5,
            /// <summary>
            /// This command select the scale linked to the platform 1 as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
            SwitchScale1,
            /// <summary>
            /// This command select the scale linked to the platform 2 as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
            SwitchScale2,
            /// <summary>
            /// This command select the scale linked to the platform 3 as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
            SwitchScale3,
            /// <summary>
            /// This command select the scale linked to the platform 4 as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
            SwitchScale4,
			/// <summary>
			/// Setpoint1 to Setpoint6 take codes 10 to 15 by counting on from SwitchScale4 (9). The
			/// next member jumps to an explicit 25.
			/// </summary>
			Setpoint1,
			Setpoint2,
			Setpoint3,
			Setpoint4,
			Setpoint5,
			Setpoint6,
			/// <summary>
			/// The explicit 25 pins SetOutput, and the members after it count up from there:
			/// ReadSetup 26, WriteSetup 27, StoreConfiguration 28, ChangePage 29, ReadAlibiMemory
			/// 30 and StoreAlibiMemory 31.
			/// </summary>
			SetOutput = 25,//Add On DGTVX
			ReadSetup,
			WriteSetup,
			StoreConfiguration,
			ChangePage,
			ReadAlibiMemory,
			StoreAlibiMemory,
			/// <summary>
			/// RestartIndicator is pinned at 34, so ReadCalibration to ZeroCalibration become 35 to
			/// 39, the same codes eCommand_3590X gives them. Because of that match, GetCommandValue
			/// and TranslateCommand pass these five through unchanged. EnableKeyboard follows at
			/// 40.
			/// </summary>
			RestartIndicator = 34,//Add On DGTVX
			ReadCalibration,
			WriteCalibration,
			PointAcquisition,
			AbortCalibration,
			ZeroCalibration,
			EnableKeyboard,

			/// <summary>
			/// The per-scale commands run from 45 to 52 (ZeroScale1 to ZeroScale4, then TareScale1
			/// to TareScale4), with ZeroScalesMask at 53 and TareScalesMask at 54.
			/// </summary>
			ZeroScale1 = 45,
			ZeroScale2,
			ZeroScale3,
			ZeroScale4,
			TareScale1,
			TareScale2,
			TareScale3,
			TareScale4,
			ZeroScalesMask,
			TareScalesMask,

			/// <summary>
			/// DisablePeripheral is pinned at 55 and StorePageData follows at 56.
			/// </summary>
			DisablePeripheral = 55,
			StorePageData,

			/// <summary>
			/// Numbering restarts at 59. Counting on, Discovery is 61, the four
			/// TheoreticalCalibScale members are 66 to 69, StartContSend is 70, StopContSend 71,
			/// ClearCheckWeighs 73 and EqualizationChannel 78.
			/// </summary>
			SetDataEndian = 59,
			SetModbusId,
			Discovery,
			SetProtocol,
			SetDataFormat,
			DisplacementAcquisiton,
			SetBaudRate,
			TheoreticalCalibScale1,
			TheoreticalCalibScale2,
			TheoreticalCalibScale3,
			TheoreticalCalibScale4,
			StartContSend,
			StopContSend,
            FieldbusMode,
            ClearCheckWeighs,
            ClearCheckCounter,
            SkipWarmup,
            SkipRestoreWwwPage,
            EqualizationZero,
            EqualizationChannel,
            /// <summary>
            /// NumCommands ends up at 79, one past EqualizationChannel. Because of the gaps above,
            /// it is the highest code plus one, not the number of members.
            /// </summary>
            NumCommands,
        };

        /// <summary>
        /// List of command (DGT_4X)
        /// </summary>
        public enum eCommand_3590X
        {
 			/// <summary>
            /// No command requested
            /// </summary>
            None,
            /// <summary>
            /// Zero push btn
            /// </summary>
			Zero,	   
            /// <summary>
            /// Tare push btn
            /// </summary>
			Tare,	   
            /// <summary>
            /// Preset tare push btn
            /// </summary>
			PresetTare,
            /// <summary>
            /// This command select the remote scale as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
			SwitchRemoteScale,
            /// <summary>
            /// This command select the scale linked to the channel 1 as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
            SwitchScale1,
            /// <summary>
            /// This command select the scale linked to the channel 2 as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
            SwitchScale2,
            /// <summary>
            /// This command select the scale linked to the channel 3 as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
            SwitchScale3,
            /// <summary>
            /// This command select the scale linked to the channel 4 as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
            /// </summary>
            SwitchScale4,
			/// <summary>
			/// This command select the sum of weights as the current scale. It can be used of the client PC to change the current scale from the primary indicator keyboard.
			/// </summary>
			ShowSum,
			/// <summary>
			/// After ShowSum (9) the alibi commands take codes 10 and 11 instead of the 30 and 31
			/// they have in eCommand. That difference is why GetCommandValue and TranslateCommand
			/// convert them on 3590X boards.
			/// </summary>
			ReadAlibiMemory,
			StoreAlibiMemory,            

			/// <summary>
			/// Pinned at 35 so that ReadCalibration to ZeroCalibration (35 to 39) equal their
			/// eCommand codes and need no conversion in either direction.
			/// </summary>
			ReadCalibration = 35,
            WriteCalibration,
            PointAcquisition,
            AbortCalibration,
            ZeroCalibration,

			/// <summary>
			/// NumCommands is 40, one past ZeroCalibration.
			/// </summary>
			NumCommands,
		};

        /// <summary>
        /// Command result of DGT_4X
        /// </summary>
        public enum eCommandResult
        {
            /// <summary>
            /// Ok
            /// </summary>
            Ok,

            /// <summary>
            /// Exception Command Wrong
            /// </summary>
            ExceptionCommandWrong,

            /// <summary>
            /// Exception Command Data
            /// </summary>
            ExceptionCommandData,

            /// <summary>
            /// Exception Command Not Allowed
            /// </summary>
            ExceptionCommandNotAllowed,

            /// <summary>
            /// Exception No Command
            /// </summary>
            ExceptionNoCommand,
        };

        /// <summary>
        /// Register for whole groups of registers
        /// </summary>
        public class GroupRegisters
        {
            /// <summary>
            /// Every lookup loop in the class compares this with (int)eGroupRegisters and stops at
            /// the first match, so a second table entry with the same Id would never be found.
            /// </summary>
            int _Id; //Identifier of this group of registers
            /// <summary>
            /// This is a full address that includes its range digit. The frame builders divide it
            /// by 10000 to choose between the input and holding register functions, so it must
            /// carry that digit, as in 30101 or 40901.
            /// </summary>
            int _StartRegister; //Register with least significant address
            /// <summary>
            /// A count of 16-bit registers, so the group spans NumRegisters * 2 data bytes. GetData
            /// sizes its buffers from it, and GetWriteDataFrame rejects data longer than that.
            /// </summary>
            int _NumRegisters; //Number of registers in this group of registers


            /// <summary>
            /// Group register Id
            /// </summary>
            public int Id
            {
                get { return _Id; }
                set { _Id = value; }
            }

            /// <summary>
            /// Register with least significant address
            /// </summary>
            public int StartRegister
            {
                get { return _StartRegister; }
                set { _StartRegister = value; }
            }

            /// <summary>
            /// Number of registers in this group of registers
            /// </summary>
            public int NumRegisters
            {
                get { return _NumRegisters; }
                set { _NumRegisters = value; }
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="id">the group id</param>
            /// <param name="start_register">the address of the first register</param>
            /// <param name="num_registers">the number of registers</param>
            public GroupRegisters(int id, int start_register, int num_registers)
            {
              _Id = id;
              _StartRegister = start_register;
              _NumRegisters = num_registers;
            }
        };

        // group of registers
        public enum eGroupRegisters
        {
            /// <summary>
            /// First aliases HwSwData1 at 0 so range checks can be written as First &lt;= group
            /// &lt; NumGroups. The member order also matches the order of entries in
            /// DGT4XGroupRegisters, and GetData and GetCommandFrame index that array directly with
            /// an enum value or a literal position. A member added here therefore needs a table
            /// entry at the same position.
            /// </summary>
            First,
            HwSwData1 = First, //0
            HwSwData2, //1
            HwSwData3, //2
            HwSwData4, //3
            /// <summary>
            /// Operativemode and OperativemodeDigital share start address 40971. The digital
            /// variant covers one more register (3 instead of 2), which matches the third word
            /// GetData writes when channels are digital.
            /// </summary>
            Operativemode, //4
            OperativemodeDigital, //5
            /// <summary>
            /// On 3590X boards GetDataFrame, GetWriteDataFrame, ProcessDataFrame and
            /// GetPresetRegsResult redirect Operativemode requests to this group. GetData keeps
            /// Operativemode and picks the 3590X byte layout through its own flag.
            /// </summary>
            ScalesConfig_3590X, //6
            Metrologic, //7
            Metrologic_3590X, //8
            Metrologic2, //9
            Metrologic3, //10
            RateAtFilter, //11
            RateAtFilter_3590X, //12
            Calibration, //13
            CalibrationEx, //14
            Calibration_3590X, //15
            Equalization, //16
            Equalization_3590X, //17
            Filters, //18
            Filters_3590X, //19
            AppFilters, //20
            PeakFilter, //21
            PeakFilter_3590X, //22
            UnbalanceConfig, //23
            UnbalanceConfig_3590X, //24
            /// <summary>
            /// Weights covers 30 registers: seven per platform for four platforms (0 to 27), then
            /// the input status word at 28 and the output status word at 29, as SetData decodes
            /// them.
            /// </summary>
            Weights, //25
            /// <summary>
            /// The 3590X weight block is 24 registers: a four-word header whose third word is the
            /// output status, then five words per platform for four platforms.
            /// </summary>
            Weights_3590X, //26
            WeightsDepCh, //27
            WeightsDepCh_3590X, //28
            /// <summary>
            /// Command and Command_3590X sit at table positions 29 and 31. GetCommandFrame uses
            /// those literal indexes to find the address it writes commands to.
            /// </summary>
            Command, //29
            CommandStatus, //30
            Command_3590X, //31
            CommandStatus_3590X, //32
            CalibrationStatus, //33
            ZeroAdcCh, //34
            DigitalCells, //35
            CellData, //36
            CheckSettings, //37
            CheckSettingsExt, //38
            /// <summary>
            /// 24 registers in all. SetData reads a four-word header (a two-word counter, the queue
            /// length and the lost count), then two words per queued weigh, which leaves room for
            /// ten weighs.
            /// </summary>
            CheckWeighs, //39
            ResetCheckWeighs, //40
            EstimatedCellsWeights, //41
            EstimatedCellsWeights_3590X, //42
            LoadDistribution, //43
            LoadDistribution_3590X, //44
            EstimatedCellsWeightsDigitalCells, //45
            LoadDistributionDigitalCells, //46
            StatusDigitalCells, //47
            /// <summary>
            /// At 402 registers this group, like Configuration with 2048, is far larger than
            /// MAX_READ_WRITE_REGS. It has to be fetched in slices using the max_regs and offset
            /// arguments of GetDataFrame and the matching read_regs and read_offset of
            /// ProcessDataFrame.
            /// </summary>
            CheckBufferedWeighs, //48
            ClearCheckBufferedWeighs, //49
            /// <summary>
            /// Configuration is read in slices. SetData places each slice into the scale's setup
            /// byte map at twice its register offset from 43001.
            /// </summary>
            Configuration, //50
            /// <summary>
            /// NumGroups (51) is only the upper bound for range checks and has no table entry.
            /// </summary>
            NumGroups, //51
        };

        // modbus registers for whole groups of registers (for DGT_4X)
        public static GroupRegisters[] DGT4XGroupRegisters ={
          new GroupRegisters((int)eGroupRegisters.HwSwData1, 30101,18),
          new GroupRegisters((int)eGroupRegisters.HwSwData2, 30119,17),
          new GroupRegisters((int)eGroupRegisters.HwSwData3, 30145,2),
          new GroupRegisters((int)eGroupRegisters.HwSwData4, 30147,1),
          new GroupRegisters((int)eGroupRegisters.Operativemode, 40971,2),
          new GroupRegisters((int)eGroupRegisters.OperativemodeDigital, 40971,3),
          new GroupRegisters((int)eGroupRegisters.ScalesConfig_3590X, 41201,6),
          new GroupRegisters((int)eGroupRegisters.Metrologic, 40951,20),
          new GroupRegisters((int)eGroupRegisters.Metrologic_3590X, 40951,23),
          new GroupRegisters((int)eGroupRegisters.Metrologic2, 40974,3),
          new GroupRegisters((int)eGroupRegisters.Metrologic3, 40977,1),
          new GroupRegisters((int)eGroupRegisters.RateAtFilter, 40959,5),
          new GroupRegisters((int)eGroupRegisters.RateAtFilter_3590X, 40962,5),
          new GroupRegisters((int)eGroupRegisters.Calibration, 40901,15),
          new GroupRegisters((int)eGroupRegisters.CalibrationEx, 40916,20),
          new GroupRegisters((int)eGroupRegisters.Calibration_3590X, 40901,35),
          new GroupRegisters((int)eGroupRegisters.Equalization, 40501,32),
          new GroupRegisters((int)eGroupRegisters.Equalization_3590X, 40501,48),
          new GroupRegisters((int)eGroupRegisters.Filters, 41001,6),
          new GroupRegisters((int)eGroupRegisters.Filters_3590X, 41101,6),
          new GroupRegisters((int)eGroupRegisters.AppFilters, 41011,6),
          new GroupRegisters((int)eGroupRegisters.PeakFilter, 41021,5),
          new GroupRegisters((int)eGroupRegisters.PeakFilter_3590X, 41121,5),
          new GroupRegisters((int)eGroupRegisters.UnbalanceConfig, 41042,19),
          new GroupRegisters((int)eGroupRegisters.UnbalanceConfig_3590X, 41251,27),
          new GroupRegisters((int)eGroupRegisters.Weights, 41401,30),
          new GroupRegisters((int)eGroupRegisters.Weights_3590X, 41401,24),
          new GroupRegisters((int)eGroupRegisters.WeightsDepCh, 30001,7),
          new GroupRegisters((int)eGroupRegisters.WeightsDepCh_3590X, 30101,7),
          new GroupRegisters((int)eGroupRegisters.Command, 40232,5),
          new GroupRegisters((int)eGroupRegisters.CommandStatus,40231,1),
          new GroupRegisters((int)eGroupRegisters.Command_3590X, 40001,5),
          new GroupRegisters((int)eGroupRegisters.CommandStatus_3590X,30106,1),
          new GroupRegisters((int)eGroupRegisters.CalibrationStatus,30116,1),
          new GroupRegisters((int)eGroupRegisters.ZeroAdcCh, 30136,8),
          new GroupRegisters((int)eGroupRegisters.DigitalCells, 42401,22),

          new GroupRegisters((int)eGroupRegisters.CellData, 40801,24),
          new GroupRegisters((int)eGroupRegisters.CheckSettings, 42801,12),
          new GroupRegisters((int)eGroupRegisters.CheckSettingsExt, 42801,18),
          new GroupRegisters((int)eGroupRegisters.CheckWeighs, 42901,3+21),
          new GroupRegisters((int)eGroupRegisters.ResetCheckWeighs, 42823,1),
          new GroupRegisters((int)eGroupRegisters.EstimatedCellsWeights, 40202,12),
          new GroupRegisters((int)eGroupRegisters.EstimatedCellsWeights_3590X, 41302,12),
          new GroupRegisters((int)eGroupRegisters.LoadDistribution, 41218,8),
          new GroupRegisters((int)eGroupRegisters.LoadDistribution_3590X, 41401,4),
          new GroupRegisters((int)eGroupRegisters.EstimatedCellsWeightsDigitalCells, 42501,32),
          new GroupRegisters((int)eGroupRegisters.LoadDistributionDigitalCells, 42551,16),
          new GroupRegisters((int)eGroupRegisters.StatusDigitalCells, 42601,16),
          new GroupRegisters((int)eGroupRegisters.CheckBufferedWeighs, 46001,402),
          new GroupRegisters((int)eGroupRegisters.ClearCheckBufferedWeighs, 46002,1),
          new GroupRegisters((int)eGroupRegisters.Configuration, 43001,2048),
        };

        /// <summary>
        /// These bits belong to the single status word (regs[4]) that the WeightsDepCh groups
        /// decode. The two polarity bits turn the transmitted gross and net magnitudes negative.
        /// </summary>
        private const int MASK_NET_POLARITY = 0x0001;
        private const int MASK_GROSS_POLARITY = 0x0002;
        private const int MASK_STABILITY = 0x0004;
        private const int MASK_UNDERLOAD = 0x0008;
        private const int MASK_OVERLOAD = 0x0010;
        private const int MASK_TARE_ACTIVE = 0x0020;
        private const int MASK_PRESET_TARE = 0x0040;
        private const int MASK_ZERO_ZONE = 0x0080;

        /// <summary>
        /// These per-channel status bits are used by the Weights and Weights_3590X layouts. Their
        /// order differs from the MASK_ set above: stability is 0x0002 here but 0x0004 there, and
        /// net polarity is 0x0020 here but 0x0001 there.
        /// </summary>
        private const int CH_MASK_GROSS_POLARITY = 0x0001;
        private const int CH_MASK_STABILITY = 0x0002;
        private const int CH_MASK_UNDERLOAD = 0x0004;
        private const int CH_MASK_OVERLOAD = 0x0008;
        private const int CH_MASK_ZERO_ZONE = 0x0010;
        private const int CH_MASK_NET_POLARITY = 0x0020;
        private const int CH_MASK_TARE_ACTIVE = 0x0040;
        private const int CH_MASK_PRESET_TARE = 0x0080;

        /// <summary>
        /// The top two bits of the Weights input status word select the displayed channel. Masking
        /// with 0xC000 and shifting by 14 gives 0 to 3, so 0x8000 yields 2 and 0x4000 yields 1.
        /// </summary>
        private const int INPUT_STATUS_CH_VIS_MASK = 0xC000;
        private const int INPUT_STATUS_CH_VIS_SHIFT = 14;

        /// <summary>
        /// Relay bits 1 to 6 are shared by every weight layout: bit n-1 of the output status word
        /// is passed to SetDigitalOutputStatus(n, ...).
        /// </summary>
        private const int OUTPUT_STATUS_RELAY1_MASK = 0x0001;
        private const int OUTPUT_STATUS_RELAY2_MASK = 0x0002;
        private const int OUTPUT_STATUS_RELAY3_MASK = 0x0004;
        private const int OUTPUT_STATUS_RELAY4_MASK = 0x0008;
        private const int OUTPUT_STATUS_RELAY5_MASK = 0x0010;
        private const int OUTPUT_STATUS_RELAY6_MASK = 0x0020;

        private const int OUTPUT_STATUS_UNIT_MASK = 0x00C0;
        private const int OUTPUT_STATUS_UNIT_SHIFT = 6;

        /// <summary>
        /// Relays 7 to 16 are decoded only for Weights_3590X, whose output word carries no
        /// cell-error bits. In the other layouts bits 8 to 12 carry channel and global cell errors
        /// instead.
        /// </summary>
        private const int OUTPUT_STATUS_RELAY7_MASK = 0x0040;
        private const int OUTPUT_STATUS_RELAY8_MASK = 0x0080;
        private const int OUTPUT_STATUS_RELAY9_MASK = 0x0100;
        private const int OUTPUT_STATUS_RELAY10_MASK = 0x0200;
        private const int OUTPUT_STATUS_RELAY11_MASK = 0x0400;
        private const int OUTPUT_STATUS_RELAY12_MASK = 0x0800;
        private const int OUTPUT_STATUS_RELAY13_MASK = 0x1000;
        private const int OUTPUT_STATUS_RELAY14_MASK = 0x2000;
        private const int OUTPUT_STATUS_RELAY15_MASK = 0x4000;
        private const int OUTPUT_STATUS_RELAY16_MASK = 0x8000;

        /// <summary>
        /// In the Weights and WeightsDepCh output status word, bits 8 to 11 flag errors on channels
        /// 1 to 4, one bit per channel.
        /// </summary>
        private const int OUTPUT_STATUS_CH1_ERROR_MASK = 0x0100;
        private const int OUTPUT_STATUS_CH2_ERROR_MASK = 0x0200;
        private const int OUTPUT_STATUS_CH3_ERROR_MASK = 0x0400;
        private const int OUTPUT_STATUS_CH4_ERROR_MASK = 0x0800;

        /// <summary>
        /// The same four bits read as a number. Shifted down by 8 they give the index of the
        /// digital cell in error; the index is used only when channels are digital and the global
        /// bit 0x1000 is set.
        /// </summary>
        private const int OUTPUT_STATUS_CELL_ERROR_MASK = 0x0100 | 0x0200 | 0x0400 | 0x0800;
        private const int OUTPUT_STATUS_CELL_ERROR_SHIFT = 8;
        private const int OUTPUT_STATUS_CHGLOBAL_ERROR_MASK = 0x1000;

        private const int OUTPUT_STATUS_DECIMALS_MASK = 0x2000 | 0x4000;
        private const int OUTPUT_STATUS_DECIMALS_SHIFT = 13;

        // the number of registers that cam be read or written using preset function (0x10 register)
        public const int MAX_READ_WRITE_REGS = 16;

        /// <summary>
        /// Every decode in SetData writes into this object and every encode in GetData reads from
        /// it. Many of its setters act on its CurrentPlatform, which SetData switches temporarily
        /// and then restores.
        /// </summary>
        TallaLin.Scale _ScaleData; // Data of the scale linked to the channel 1 of the indicator
        /// <summary>
        /// Built with the indicator address and the CRC parameters. All frame building and answer
        /// checking go through it.
        /// </summary>
        Modbus _Modbus; // The Modbus protocol object
        /// <summary>
        /// Assigned for every answer ProcessDataFrame reaches once the group is known, including
        /// Ok, so it reflects only the most recent answer.
        /// </summary>
        Modbus.ModbusException _LastException; // Modbus exception code

        /// <summary>
        /// This is the raw status word. ReceivedCommands, CommandResult and LastReceivedCommand
        /// split it into a command count, a result and a command code.
        /// </summary>
        ushort _CommandStatus; // Status and number of command accepted by the indicator
        ushort _CalibrationStatus; // Status of calibration process

        /// <summary>
        /// Stays null until the first CheckBufferedWeighs answer is decoded, so the property also
        /// returns null before then.
        /// </summary>
        List<ushort> _BufferedWeighsValues; // Used to read buffered weighs values

        // CRC parameters
        ushort CRC_POLYNOMIAL = 0xA001;
        /// <summary>
        /// Both CRC values are instance field initialisers. They run before the constructor bodies,
        /// so they already hold their values when passed to the Modbus constructor.
        /// </summary>
        ushort CRC_REMINDER = 0xFFFF;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="add485">Modbus ID of the indicator</param>
        /// <param name="start_frame">Start frame</param>
        /// <param name="end_frame">End frame</param>
        public ProtocolModbus(int add485, byte[] start_frame, byte[] end_frame) : base(add485, start_frame, end_frame)
        {
            // Both constructors create the scale model with argument 1 and the Modbus helper with
            // the same address. The start and end frames only reach the base class.
            _ScaleData = new TallaLin.Scale(1);
            _Modbus = new Modbus(add485, CRC_POLYNOMIAL, CRC_REMINDER);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="add485">Modbus ID of the indicator</param>
        public ProtocolModbus(int add485) : base(add485, null, null)
        {
            _ScaleData = new TallaLin.Scale(1);
            _Modbus = new Modbus(add485, CRC_POLYNOMIAL, CRC_REMINDER);
        }

        /// <summary>
        /// Scale data
        /// </summary>
        public TallaLin.Scale ScaleData
        {
            get { return _ScaleData; }
            // Replacing the scale object drops everything SetData decoded into the previous one,
            // including the board identity that decides the 3590X remapping.
            set { _ScaleData = value; }
        }

        /// <summary>
        /// Command status read by using modbus register/registers
        /// </summary>
        public ushort CommandStatus
        {
            get
            {
                return _CommandStatus;
            }

            set
            {
                _CommandStatus = value;
            }
        }

        /// <summary>
        /// Calibration status read by using modbus register/registers
        /// </summary>
        public ushort CalibrationStatus
        {
            get
            {
                return _CalibrationStatus;
            }

            set
            {
                _CalibrationStatus = value;
            }
        }

        /// <summary>
        /// Buffered wights values read by using modbus register/registers
        /// </summary>
        public List<ushort> BufferredWeighsValue
        {
            get
            {
                return _BufferedWeighsValues;
            }
        }

        /// <summary>
        /// Last error
        /// </summary>
        public Modbus.ModbusException LastException
        {
            get
            {
                return _LastException;
            }
        }

        /// <summary>
        /// Return a byte array containing a valid modbus frame to request a group of register
        /// </summary>
        /// <param name="group_registers">Group of register to request</param>
        /// <param name="max_regs">Maximum number of register</param>
        /// <param name="offset">Offset from the start register</param>
        /// <returns>byte array containing a valid modbus frame to request a group of register</returns>
        public byte[] GetDataFrame(eGroupRegisters group_registers, int max_regs = 0, int offset = 0)
	    {
            // Resets the receive state inherited from Protocol (timer disabled, index zero, no
            // last answer) before a new request is built. GetWriteDataFrame and GetCommandFrame do
            // the same.
            _TimeDelimitedTmr.Enabled = false;
		    _RxIndex = 0;
		    _LastAnswer = null;

            // Board-specific remapping: only when the scale's board is known and is one of the two
            // 3590X identifiers are fourteen logical groups replaced by their alternative layouts.
            // GetWriteDataFrame and ProcessDataFrame repeat the same fourteen mappings. A request
            // and its answer must be remapped alike, or the answer is checked against a different
            // address and decoded with the wrong layout.
            if (_ScaleData.HwInfoData.ScaleBoard != null)
            {
                if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                {
                    if (group_registers == eGroupRegisters.Command)
                    {
                        group_registers = eGroupRegisters.Command_3590X;
                    }
                    else if (group_registers == eGroupRegisters.CommandStatus)
                    {
                        group_registers = eGroupRegisters.CommandStatus_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Operativemode)
                    {
                        group_registers = eGroupRegisters.ScalesConfig_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Metrologic)
                    {
                        group_registers = eGroupRegisters.Metrologic_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Calibration)
                    {
                        group_registers = eGroupRegisters.Calibration_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Filters)
                    {
                        group_registers = eGroupRegisters.Filters_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Weights)
                    {
                        group_registers = eGroupRegisters.Weights_3590X;
                    }
                    else if (group_registers == eGroupRegisters.WeightsDepCh)
                    {
                        group_registers = eGroupRegisters.WeightsDepCh_3590X;
                    }
                    else if (group_registers == eGroupRegisters.PeakFilter)
                    {
                        group_registers = eGroupRegisters.PeakFilter_3590X;
                    }
                    else if (group_registers == eGroupRegisters.RateAtFilter)
                    {
                        group_registers = eGroupRegisters.RateAtFilter_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Equalization)
                    {
                        group_registers = eGroupRegisters.Equalization_3590X;
                    }
                    else if (group_registers == eGroupRegisters.EstimatedCellsWeights)
                    {
                        group_registers = eGroupRegisters.EstimatedCellsWeights_3590X;
                    }
                    else if (group_registers == eGroupRegisters.LoadDistribution)
                    {
                        group_registers = eGroupRegisters.LoadDistribution_3590X;
                    }
                    else if (group_registers == eGroupRegisters.UnbalanceConfig)
                    {
                        group_registers = eGroupRegisters.UnbalanceConfig_3590X;
                    }
                }
            }

            // An enum range check comes first, then a linear search of the table by Id. A value
            // outside the enum or without a table entry falls through and returns null.
            if (group_registers >= eGroupRegisters.First && group_registers < eGroupRegisters.NumGroups)
            {
                GroupRegisters g = null;
                for (int i=0; i<DGT4XGroupRegisters.Length; i++)
                {
                    if (DGT4XGroupRegisters[i].Id == (int)group_registers)
                    {
                        g = DGT4XGroupRegisters[i];
                        break;
                    }
                }

                if(g != null)
                {
                    int start_reg = g.StartRegister;
                    int num_regs = g.NumRegisters;
                    // The offset is applied only when it falls strictly inside the group; zero,
                    // negative or too large offsets read from the group start. Example:
                    // Configuration (43001, 2048 registers) with offset 16 and max_regs 16 asks
                    // for 16 registers starting at 43017.
                    if (offset > 0 && offset < num_regs)
                    {
                        start_reg = g.StartRegister + offset;
                    }

                    // max_regs can only shrink the count. Zero means the whole group, and a cap
                    // larger than the group has no effect.
                    if (max_regs > 0 && num_regs > max_regs)
                    {
                        num_regs = max_regs;
                    }

                    // The function is chosen from the ten-thousands digit of the start address. It
                    // must equal that of Modbus.INPUT_REGISTERS_BASE_ADDRESS for an input register
                    // read, or that of HOLDING_REGISTERS_BASE_ADDRESS for a holding register read.
                    // An address matching neither returns null.
                    if (start_reg / 10000 == Modbus.INPUT_REGISTERS_BASE_ADDRESS / 10000)
                    {
                        return _Modbus.ReadInputRegistersQuery(start_reg, num_regs);
                    }
                    else if (start_reg / 10000 == Modbus.HOLDING_REGISTERS_BASE_ADDRESS / 10000)
                    {
                        return _Modbus.ReadHoldingRegistersQuery(start_reg, num_regs);
                    }
                }
            }
            
            return null;
	    }

        /// <summary>
        /// Return a byte array containing a valid modbus frame to write a group of register
        /// </summary>
        /// <param name="group_registers">Group of register tow write</param>
        /// <param name="data">Data to be written</param>
        /// <param name="offset">Offset from the start register</param>
        /// <returns>byte array containing a valid modbus frame to write a group of register</returns>
        public byte[] GetWriteDataFrame(eGroupRegisters group_registers, byte[] data, int offset = 0)
        {
            _TimeDelimitedTmr.Enabled = false;
            _RxIndex = 0;
            _LastAnswer = null;

            // This remapping has to agree with the group GetData encoded the bytes for, otherwise
            // data laid out for one group would be written at another group's address.
            if (_ScaleData.HwInfoData.ScaleBoard != null)
            {
                if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                {
                    if (group_registers == eGroupRegisters.Command)
                    {
                        group_registers = eGroupRegisters.Command_3590X;
                    }
                    else if (group_registers == eGroupRegisters.CommandStatus)
                    {
                        group_registers = eGroupRegisters.CommandStatus_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Operativemode)
                    {
                        group_registers = eGroupRegisters.ScalesConfig_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Metrologic)
                    {
                        group_registers = eGroupRegisters.Metrologic_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Calibration)
                    {
                        group_registers = eGroupRegisters.Calibration_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Filters)
                    {
                        group_registers = eGroupRegisters.Filters_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Weights)
                    {
                        group_registers = eGroupRegisters.Weights_3590X;
                    }
                    else if (group_registers == eGroupRegisters.WeightsDepCh)
                    {
                        group_registers = eGroupRegisters.WeightsDepCh_3590X;
                    }
                    else if (group_registers == eGroupRegisters.PeakFilter)
                    {
                        group_registers = eGroupRegisters.PeakFilter_3590X;
                    }
                    else if (group_registers == eGroupRegisters.RateAtFilter)
                    {
                        group_registers = eGroupRegisters.RateAtFilter_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Equalization)
                    {
                        group_registers = eGroupRegisters.Equalization_3590X;
                    }
                    else if (group_registers == eGroupRegisters.EstimatedCellsWeights)
                    {
                        group_registers = eGroupRegisters.EstimatedCellsWeights_3590X;
                    }
                    else if (group_registers == eGroupRegisters.LoadDistribution)
                    {
                        group_registers = eGroupRegisters.LoadDistribution_3590X;
                    }
                    else if (group_registers == eGroupRegisters.UnbalanceConfig)
                    {
                        group_registers = eGroupRegisters.UnbalanceConfig_3590X;
                    }
                }
            }

            // The group is looked up as in GetDataFrame, and unknown groups return null.
            if (group_registers >= eGroupRegisters.First && group_registers < eGroupRegisters.NumGroups)
            {
                GroupRegisters g = null;
                for (int i = 0; i < DGT4XGroupRegisters.Length; i++)
                {
                    if (DGT4XGroupRegisters[i].Id == (int)group_registers)
                    {
                        g = DGT4XGroupRegisters[i];
                        break;
                    }
                }

                if (g != null)
                {
                    int start_reg = g.StartRegister;
                    int num_regs = g.NumRegisters;
 
                    // Data may be shorter than the group but not longer. The frame writes
                    // data.Length / 2 registers, starting offset registers after the group start.
                    // Example: 40 bytes for Metrologic (20 registers at 40951) write all of them,
                    // and a 16-byte slice with offset 16 writes registers 40967 to 40974.
                    if (data.Length <= num_regs * 2)
                    {
                        return _Modbus.PresetMultipleRegistersFrame(start_reg + offset, data.Length / 2, data);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Process data of the indicator answer and update reltevant data
        /// </summary>
        /// <param name="data">Data received in the answer</param>
        /// <param name="len">Length of the answer</param>
        /// <param name="group_registers">Group of registers processed</param>
        /// <param name="sent_command_registers">Number of register sent bu preset command registers</param>
        /// <param name="read_regs">Number of registers in the answer</param>
        /// <param name="read_offset">Offset of the start register from the start regoster of the requested group</param>
        /// <returns>true on success, false otherwise</returns>
        public bool ProcessDataFrame(byte[] data, int len, eGroupRegisters group_registers, int sent_command_registers = 0, int read_regs = 0, int read_offset = 0)
        {
            // Remaps the group exactly as GetDataFrame does, so the answer is checked and decoded
            // with the same address and layout as the request that produced it.
            if (_ScaleData.HwInfoData.ScaleBoard != null)
            {
                if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                {
                    if (group_registers == eGroupRegisters.Command)
                    {
                        group_registers = eGroupRegisters.Command_3590X;
                    }
                    else if (group_registers == eGroupRegisters.CommandStatus)
                    {
                        group_registers = eGroupRegisters.CommandStatus_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Operativemode)
                    {
                        group_registers = eGroupRegisters.ScalesConfig_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Metrologic)
                    {
                        group_registers = eGroupRegisters.Metrologic_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Calibration)
                    {
                        group_registers = eGroupRegisters.Calibration_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Filters)
                    {
                        group_registers = eGroupRegisters.Filters_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Weights)
                    {
                        group_registers = eGroupRegisters.Weights_3590X;
                    }
                    else if (group_registers == eGroupRegisters.WeightsDepCh)
                    {
                        group_registers = eGroupRegisters.WeightsDepCh_3590X;
                    }
                    else if (group_registers == eGroupRegisters.PeakFilter)
                    {
                        group_registers = eGroupRegisters.PeakFilter_3590X;
                    }
                    else if (group_registers == eGroupRegisters.RateAtFilter)
                    {
                        group_registers = eGroupRegisters.RateAtFilter_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Equalization)
                    {
                        group_registers = eGroupRegisters.Equalization_3590X;
                    }
                    else if (group_registers == eGroupRegisters.EstimatedCellsWeights)
                    {
                        group_registers = eGroupRegisters.EstimatedCellsWeights_3590X;
                    }
                    else if (group_registers == eGroupRegisters.LoadDistribution)
                    {
                        group_registers = eGroupRegisters.LoadDistribution_3590X;
                    }
                    else if (group_registers == eGroupRegisters.UnbalanceConfig)
                    {
                        group_registers = eGroupRegisters.UnbalanceConfig_3590X;
                    }
                }
            }

            // Same table lookup as the frame builders. An unknown group makes the method return
            // false without looking at the answer.
            if (group_registers >= eGroupRegisters.First && group_registers < eGroupRegisters.NumGroups)
            {
                GroupRegisters g = null;
                for (int i = 0; i < DGT4XGroupRegisters.Length; i++)
                {
                    if (DGT4XGroupRegisters[i].Id == (int)group_registers)
                    {
                        g = DGT4XGroupRegisters[i];
                        break;
                    }
                }

                if(g != null)
                {
                    int start_reg = g.StartRegister;
                    int num_regs = g.NumRegisters;

                    // read_regs and read_offset describe the slice that was actually requested.
                    // They should carry the max_regs and offset values given to GetDataFrame,
                    // because the answer is validated against this start address and count.
                    if (read_regs > 0)
                    {
                        num_regs = read_regs;
                    }

                    start_reg += read_offset;
                    // The exception check runs before any decoding, and its result is kept in
                    // _LastException whatever it is.
                    Modbus.ModbusException exception = _Modbus.CheckModbusException(data, len);
                    _LastException = exception;
                    if (exception == Modbus.ModbusException.Ok)
                    {
                        // A command write is answered with a preset-multiple-registers echo, not
                        // with register data, so it is only validated. sent_command_registers
                        // should be the register count of the command frame (one register plus two
                        // per parameter from GetCommandFrame); otherwise the full group size of 5
                        // is expected.
                        if (group_registers == eGroupRegisters.Command || group_registers == eGroupRegisters.Command_3590X)
                        {
                            if (sent_command_registers > 0)
                            {
                                num_regs = sent_command_registers;
                            }

                            return _Modbus.CheckPresetMultipleRegistersAnswer(data, len, start_reg, num_regs);
                        }
                        else if (start_reg / 10000 == Modbus.INPUT_REGISTERS_BASE_ADDRESS / 10000)
                        {
                            ushort[] regs = _Modbus.ReadInputRegistersAnswerRegs(data, len, start_reg, num_regs);
                            if (regs != null)
                            {
                                return SetData(regs, g.Id);
                            }
                        }
                        else if (start_reg / 10000 == Modbus.HOLDING_REGISTERS_BASE_ADDRESS / 10000)
                        {
                            ushort[] regs = _Modbus.ReadHoldingRegistersAnswerRegs(data, len, start_reg, num_regs);
                            if (regs != null)
                            {
                                // Only Configuration passes its offset from the group start, which
                                // SetData needs to place the slice in the setup map. Every other
                                // group is decoded as if its registers began at the first one.
                                if (group_registers == eGroupRegisters.Configuration)
                                {
                                    return SetData(regs, g.Id, start_reg - g.StartRegister);
                                }

                                return SetData(regs, g.Id);
                            }
                        }
                    }
                    else
                    {
                        // An exception reply still yields true for the groups SetDataFromException
                        // accepts, after it has applied any defaults.
                        return SetDataFromException(g.Id, exception);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Update data when the response of request contains an exception code
        /// </summary>
        /// <param name="group_id">Id of the requested group of registers</param>
        /// <param name="mb_exeption">Modbus exception code</param>
        /// <returns>ture on success, fale otherwise</returns>
        bool SetDataFromException(int group_id, Modbus.ModbusException mb_exeption)
        {
            // Returns true for groups whose rejection is tolerated and false for all others. With
            // false, ProcessDataFrame reports failure for an exception on groups such as Weights
            // or Calibration.
            bool retVal = false;

            switch ((eGroupRegisters)group_id)
            {
                // These groups keep whatever scale data they had; the exception is only recorded
                // in LastException.
                case eGroupRegisters.Metrologic2:
                case eGroupRegisters.Metrologic3:
                case eGroupRegisters.PeakFilter:
                case eGroupRegisters.PeakFilter_3590X:
                case eGroupRegisters.UnbalanceConfig:
                case eGroupRegisters.UnbalanceConfig_3590X:
                case eGroupRegisters.DigitalCells:
                case eGroupRegisters.CellData:
                    retVal = true;
                    break;

                case eGroupRegisters.HwSwData3:
                    // A rejected HwSwData3 read sets the ADC points per mV/V to 0 instead of
                    // leaving an earlier value.
                    _ScaleData.AdcPointsPermVV = 0;
                    retVal = true;
                    break;

                case eGroupRegisters.HwSwData4:
                    // When HwSwData4 is rejected, the default calibration point count is 8 for
                    // HW_3590X and 3 for every other board, including HW_3590X_4ADC. This requires
                    // HwInfoData.ScaleBoard to be set, because its BoardId is read directly.
                    if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X)
                    {
                        _ScaleData.MaxCalibrationPoints = 8;
                    }
                    else
                    {
                        _ScaleData.MaxCalibrationPoints = 3;
                    }
                    retVal = true;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Update data from response to requests
        /// </summary>
        /// <param name="regs">Registers read</param>
        /// <param name="group_id">Id of the requested group of registers</param>
        /// <param name="read_offset">Offset of the first register read</param>
        /// <returns>true on success, false otherwise</returns>
        bool SetData(ushort[] regs, int group_id, int read_offset = 0)
        {
            // Decodes a register array into _ScaleData by group. A 32-bit value spans two
            // registers, high word first, as hi * 65536 + lo. That product is int arithmetic, so
            // in C#'s default unchecked context a high word of 0x8000 or more wraps into a
            // negative value. Groups without a case return false.
            bool retVal = false;
            TallaLin.Scale.eOperativeMode oper_mode;
            int num_platfotms;

            switch (group_id)
            {
                case (int)eGroupRegisters.HwSwData1: // DGT
                    // regs[0] is the major release, and regs[1] holds four BCD digits: two for
                    // minor, two for bug. Example: regs[1] = 0x1234 gives Minor 12 and Bug 34, and
                    // with regs[0] = 2 the raw BcdRelease is 0x00021234.
                    TallaLin.Scale.FwRelease fw_release = new TallaLin.Scale.FwRelease();
                    fw_release.Major = regs[0];
                    fw_release.Minor = (regs[1] >> 12) * 10 + ((regs[1] >> 8) & 0xF);
                    fw_release.Bug = (regs[1] >> 4 & 0xF) * 10 + ((regs[1] & 0xF));

                    fw_release.Build = 0;
                    fw_release.BcdRelease = (regs[0] << 16) + regs[1];
                    _ScaleData.FwReleaseData = fw_release;
                    retVal = true;
                    break;

                case (int)eGroupRegisters.HwSwData2: // All
                    // The release record is created here if HwSwData1 has not been decoded yet,
                    // because the device name and, on 3590X boards, the release numbers are
                    // written into it further down.
                    if (_ScaleData.FwReleaseData == null)
                    {
                        _ScaleData.FwReleaseData = new TallaLin.Scale.FwRelease();
                    }
                    // regs[9] is a flag word. Bit 0 means pre-calibrated, bit 1 digital channels,
                    // bit 6 (64) the check application and bit 7 (128) check reference weight
                    // computation. From bit 2 upward there is one calibrated flag per platform.
                    _ScaleData.ChannelsType = ((regs[9] & 0x0002) == 0) ? TallaLin.Scale.eChannelsType.Analog : TallaLin.Scale.eChannelsType.Digital;
                    _ScaleData.HwInfoData.DigitaLCells = _ScaleData.ChannelsType == TallaLin.Scale.eChannelsType.Digital;
                    _ScaleData.CheckApplication = (regs[9] & 64) != 0;
                    _ScaleData.CheckRefWeightComputation = (regs[9] & 128) != 0;
                    int hw_id = regs[0];
                    _ScaleData.HwInfoData.HwId = hw_id;
                    _ScaleData.AvailableChannels = regs[1];
                    bool legal = (regs[2] != 0);
                    _ScaleData.SetLegal(legal);
                    // The serial number joins two registers in a uint, high first, and is stored
                    // as decimal text. Example: regs[3] = 1 and regs[4] = 2 give 65538.
                    uint ser_no = (uint)regs[3];
                    ser_no = ser_no * 65536;
                    ser_no += regs[4];
                    _ScaleData.HwInfoData.SerialNo = ser_no.ToString();

                    _ScaleData.IsPrecalibrated = (regs[9] & 0x0001) != 0;

                    // Digital channels always mean a single platform. Analog ones take the
                    // platform count from the available channel count in regs[1].
                    if(_ScaleData.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                    {
                        _ScaleData.MaxPlatformsNum = 1;
                    }
                    else
                    {
                        _ScaleData.MaxPlatformsNum = regs[1];
                    }
                    // Walks the calibrated bits from bit 2 (mask 4) upward. For each platform it
                    // switches CurrentPlatform so the Calibrated setter reaches the right
                    // platform, then restores the caller's platform. Example: regs[9] = 0x000C
                    // with two platforms marks both calibrated, and 0x0004 marks only platform 0.
                    int mask = (1 << 2);
                    int prev_platforms = _ScaleData.CurrentPlatform;
                    for (int i = 0; i < _ScaleData.MaxPlatformsNum; i++)
                    {
                        _ScaleData.CurrentPlatform = i;
                        if ((regs[9] & mask) == 0)
                        {
                            _ScaleData.Calibrated = false;
                        }
                        else
                        {
                            _ScaleData.Calibrated = true;
                        }
                        mask <<= 1;
                    }
                    _ScaleData.CurrentPlatform = prev_platforms;

                    // Registers 13 to 16 hold eight ASCII characters, high byte first in each
                    // register. The whole eight-byte string, including any padding bytes, becomes
                    // the device name.
                    byte[] ba_sw_version = new byte[8];
                    int j = 13; //Byte di Sw-version
                    int k = 0;
                    while (j < 17)
                    {
                        ba_sw_version[k] = (byte)(regs[j] / 256);
                        ba_sw_version[k + 1] = (byte)(regs[j] % 256);
                        j++;
                        k += 2;
                    }
                    string device_name = System.Text.Encoding.ASCII.GetString(ba_sw_version);
                    _ScaleData.FwReleaseData.Device = device_name;

                    _ScaleData.SetupSize = regs[10];

                    // On 3590X boards the firmware release is taken from regs[5] and regs[6] with
                    // the same BCD split as HwSwData1, overwriting anything read from that group.
                    // This needs HwInfoData.ScaleBoard to be set, because its BoardId is read
                    // directly.
                    if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                    {
                        _ScaleData.FwReleaseData.Major = regs[5];
                        _ScaleData.FwReleaseData.Minor = (regs[6] >> 12) * 10 + ((regs[6] >> 8) & 0xF);
                        _ScaleData.FwReleaseData.Bug = (regs[6] >> 4 & 0xF) * 10 + ((regs[6] & 0xF));
                        _ScaleData.FwReleaseData.Build = 0;
                        _ScaleData.FwReleaseData.BcdRelease = (regs[5] << 16) + regs[6];
                    }

                    retVal = true;
                    break;

                case (int)eGroupRegisters.HwSwData3: //MSW of ADC points per mV/V
                    // Two registers, high first. Example: regs[0] = 1 and regs[1] = 0 give 65536
                    // ADC points.
                    int adc_pts = (int)regs[0] * 65536 + regs[1];
                    _ScaleData.AdcPointsPermVV = adc_pts;
                    retVal = true;
                    break;

                case (int)eGroupRegisters.HwSwData4: //Max number of calibration points in this instrument
                    int max_cal_pts = (int)regs[0];
                    _ScaleData.MaxCalibrationPoints = max_cal_pts;
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Operativemode: //Operative mode
                    // regs[0] is cast straight to the mode enum, and regs[1] is a platform or
                    // channel count. Dependent channels mean one platform with that many channels.
                    // Independent channels or scale mode mean that many platforms. Any other mode
                    // leaves both counts as they were.
                    oper_mode = (TallaLin.Scale.eOperativeMode)regs[0];
                    num_platfotms = regs[1];
                    _ScaleData.Operativemode = oper_mode;
                    if (oper_mode == TallaLin.Scale.eOperativeMode.DependentChannels)
                    {
                        _ScaleData.PlatformsNum = 1;
                        _ScaleData.ChannelsNum = num_platfotms;
                    }
                    else if (oper_mode == TallaLin.Scale.eOperativeMode.IndependentChannels || 
                        oper_mode == TallaLin.Scale.eOperativeMode.Scale)
                    {
                        _ScaleData.PlatformsNum = num_platfotms;
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.ScalesConfig_3590X: //Scales configuration
                    // The 3590X configuration always sets mixed mode. regs[0] is the platform
                    // count, regs[1] is zero for analog channels, and regs[2 + i] is the channel
                    // count of platform i. The group has six registers, so at most four platforms
                    // can be described.
                    _ScaleData.Operativemode = TallaLin.Scale.eOperativeMode.Mixed;
                    _ScaleData.PlatformsNum = regs[0];
                    _ScaleData.ChannelsType = (regs[1] == 0) ? TallaLin.Scale.eChannelsType.Analog : TallaLin.Scale.eChannelsType.Digital;
                    for (int i = 0; i < _ScaleData.PlatformsNum; i++)
                    {
                        _ScaleData.GetPlatform(i).ChannelsNum = regs[2 + i];
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.RateAtFilter:
                case (int)eGroupRegisters.RateAtFilter_3590X:
                    // Five registers: the filter index, the rate (passed to setRate with false),
                    // then the window, average and pit of the alpha-trimmed filter. The same five
                    // fields start at regs[8] inside Metrologic and at regs[11] inside
                    // Metrologic_3590X.
                    _ScaleData.AlphaTrimmedFilterIndex = regs[0];                   
                    _ScaleData.setRate(regs[1], false);
                    _ScaleData.AlphaTrimmedFilter.MovingAverageWindow = regs[2];
                    _ScaleData.AlphaTrimmedFilter.MovingAverageAverage = regs[3];
                    _ScaleData.AlphaTrimmedFilter.MovinAveragePit = regs[4];
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Metrologic: //Metrologic
                    // Metrologic layout (20 registers): unit, range 1 division, range 2 division,
                    // decimals, two 32-bit capacities, the five rate and filter words, auto-zero
                    // mode and percentage, zero percentage, zero-tracking and stability divisions,
                    // then two gravity words. regs[1] feeds both Division and the range 1
                    // division.
                    _ScaleData.Unit = (TallaLin.Scale.eUnit)regs[0];
                    _ScaleData.Division = regs[1];
                    _ScaleData.Decimals = regs[3];
                    _ScaleData.RangeValues[0].Capacity = (int)((int)regs[4] * 65536 + regs[5]);
                    _ScaleData.RangeValues[0].Division = regs[1];
                    _ScaleData.RangeValues[1].Capacity = (int)((int)regs[6] * 65536 + regs[7]);
                    _ScaleData.RangeValues[1].Division = regs[2];
                    _ScaleData.AlphaTrimmedFilterIndex = (int)regs[8];                   
                    _ScaleData.setRate(regs[9], false);
                    _ScaleData.AlphaTrimmedFilter.MovingAverageWindow = regs[10];
                    _ScaleData.AlphaTrimmedFilter.MovingAverageAverage = regs[11];
                    _ScaleData.AlphaTrimmedFilter.MovinAveragePit = regs[12];
                    _ScaleData.AutoZeromode = (TallaLin.Scale.eAutoZeroMode)regs[13];
                    _ScaleData.AutoZeroPerc = regs[14];
                    _ScaleData.ZeroPerc = regs[15];
                    _ScaleData.ZeroTrackingDivisions = regs[16];
                    _ScaleData.StabilityDivisions = regs[17];
                    // The gravity registers hold the value minus GRAVITY_OFFSET. Adding it back
                    // here pairs with the subtraction in GetData, so a value read and then written
                    // back stays unchanged.
                    int calibration_gravity = regs[18];
                    calibration_gravity += TallaLin.Scale.Platform.GRAVITY_OFFSET;
                    _ScaleData.CalibrationGravity = calibration_gravity;
                    calibration_gravity = regs[19];
                    calibration_gravity += TallaLin.Scale.Platform.GRAVITY_OFFSET;
                    _ScaleData.UseGravity = calibration_gravity;
                    retVal = true;
                    break;
                
                case (int)eGroupRegisters.Metrologic_3590X: //Metrologic
                    // The 3590X layout adds a third range: three divisions, decimals at regs[4]
                    // and three 32-bit capacities. Every later field therefore sits three
                    // registers further on than in Metrologic (the filter index moves from 8 to
                    // 11), for 23 registers in all.
                    _ScaleData.Unit = (TallaLin.Scale.eUnit)regs[0];
                    _ScaleData.Division = regs[1];
                    _ScaleData.Decimals = regs[4];
                    _ScaleData.RangeValues[0].Capacity = (int)((int)regs[5] * 65536 + regs[6]);
                    _ScaleData.RangeValues[0].Division = regs[1];
                    _ScaleData.RangeValues[1].Capacity = (int)((int)regs[7] * 65536 + regs[8]);
                    _ScaleData.RangeValues[1].Division = regs[2];
                    _ScaleData.RangeValues[2].Capacity = (int)((int)regs[9] * 65536 + regs[10]);
                    _ScaleData.RangeValues[2].Division = regs[3];
                    _ScaleData.AlphaTrimmedFilterIndex = (int)regs[11];                   
                    _ScaleData.setRate(regs[12], false);
                    _ScaleData.AlphaTrimmedFilter.MovingAverageWindow = regs[13];
                    _ScaleData.AlphaTrimmedFilter.MovingAverageAverage = regs[14];
                    _ScaleData.AlphaTrimmedFilter.MovinAveragePit = regs[15];
                    _ScaleData.AutoZeromode = (TallaLin.Scale.eAutoZeroMode)regs[16];
                    _ScaleData.AutoZeroPerc = regs[17];
                    _ScaleData.ZeroPerc = regs[18];
                    _ScaleData.ZeroTrackingDivisions = regs[19];
                    _ScaleData.StabilityDivisions = regs[20];
                    int calibration_gravity_3590x = regs[21];
                    calibration_gravity_3590x += TallaLin.Scale.Platform.GRAVITY_OFFSET;
                    _ScaleData.CalibrationGravity = calibration_gravity_3590x;
                    calibration_gravity_3590x = regs[22];
                    calibration_gravity_3590x += TallaLin.Scale.Platform.GRAVITY_OFFSET;
                    _ScaleData.UseGravity = calibration_gravity_3590x;
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Metrologic2: //Metrologic par. 2
                    // Three plain registers: zero-tracking speed, stability detection time and
                    // stability filter time. GetData writes them back in the same order.
                    _ScaleData.ZeroTrackingSpeed = regs[0];
                    _ScaleData.StabilityDetectionTime = regs[1];
                    _ScaleData.StabilityFilterTime = regs[2];
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Metrologic3: //Metrologic par. 3            
                    _ScaleData.StabilityFilterUnlockDivisions = regs[0];
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Calibration: //Calibration
                    // Calibration layout (15 registers): the point count, the weights of points 1
                    // to 3 in regs 1 to 6, then the ADC counts of points 0 to 3 in regs 7 to 14.
                    // Point 0's weight is not transmitted and is forced to 0.
                    _ScaleData.NumCalibrationPoints = (int)regs[0];
                    _ScaleData.CalibPoints[0].Weight = 0;
                    _ScaleData.CalibPoints[1].Weight = (int)((int)regs[1] * 65536 + regs[2]);
                    _ScaleData.CalibPoints[2].Weight = (int)((int)regs[3] * 65536 + regs[4]);
                    _ScaleData.CalibPoints[3].Weight = (int)((int)regs[5] * 65536 + regs[6]);
                    _ScaleData.CalibPoints[0].Adc = (int)((int)regs[7] * 65536 + regs[8]);
                    _ScaleData.CalibPoints[1].Adc = (int)((int)regs[9] * 65536 + regs[10]);
                    _ScaleData.CalibPoints[2].Adc = (int)((int)regs[11] * 65536 + regs[12]);
                    _ScaleData.CalibPoints[3].Adc = (int)((int)regs[13] * 65536 + regs[14]);
                    retVal = true;
                    break;

                case (int)eGroupRegisters.CalibrationEx: //Calibration extended
                    // CalibrationEx extends the table to points 4 to 8: five 32-bit weights in
                    // regs 0 to 9, followed by their five ADC counts in regs 10 to 19. It reuses
                    // the j and k locals declared in the HwSwData2 case; C# allows this because
                    // all switch sections share one scope, and both are assigned before use.
                    j = 0;
                    k = 0;
                    int weight;
                    while (j < 10)
                    {
                        weight = (int)((int)regs[j] * 65536 + regs[j + 1]);
                        _ScaleData.CalibPoints[4 + k].Weight = weight;
                        j += 2;
                        k++;
                    }

                    int l = 10;
                    k = 0;
                    while (l < 20)
                    {
                        int adc = (int)((int)regs[l] * 65536 + regs[l + 1]);
                        _ScaleData.CalibPoints[4 + k].Adc = adc;
                        l += 2;
                        k++;
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Calibration_3590X: //Calibration for DGT4X
                    // 3590X calibration layout (35 registers): the point count, the weights of
                    // points 1 to 8 in regs 1 to 16, point 0's ADC in regs 17 and 18, and the ADC
                    // counts of points 1 to 8 in regs 19 to 34. For i = 7 the weight comes from
                    // regs 15 and 16 and the ADC from regs 33 and 34.
                    _ScaleData.NumCalibrationPoints = (int)regs[0];
                    _ScaleData.CalibPoints[0].Weight = 0;
                    _ScaleData.CalibPoints[0].Adc = (int)((int)regs[17] * 65536 + regs[18]);
                    for (int i = 0; i < 8; i++)
                    {
                        _ScaleData.CalibPoints[i + 1].Weight = (int)((int)regs[1 + 2 * i] * 65536 + regs[1 + 2 * i + 1]);
                        _ScaleData.CalibPoints[i + 1].Adc = (int)((int)regs[19 + 2 * i] * 65536 + regs[19 + 2 * i + 1]);
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Equalization: //Equalization
                case (int)eGroupRegisters.Equalization_3590X:
                    // Each coefficient is a float split over two registers, high word first. Its
                    // four bytes are placed into ba in reverse because BitConverter.ToSingle reads
                    // in host byte order, which on little-endian machines expects the least
                    // significant byte first. Equalization yields 16 coefficients and
                    // Equalization_3590X yields 24.
                    j = 0;
                    k = 0;
                    while (j < regs.Length)
                    {
                        byte[] ba = new byte[4];
                        ba[3] = (byte)(regs[j] / 256);
                        ba[2] = (byte)(regs[j] % 256);
                        ba[1] = (byte)(regs[j + 1] / 256);
                        ba[0] = (byte)(regs[j + 1] % 256);
                        _ScaleData.EquCoeff[k] = BitConverter.ToSingle(ba,0);
                        j += 2;
                        k++;
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Filters: //Filters
                case (int)eGroupRegisters.Filters_3590X:
                    // There are up to three filter slots of two registers each (code, value). The
                    // nonzero codes in slots 0, 2 and 4 are counted, and that count is then used
                    // as the number of leading slots to decode, so active filters are expected to
                    // occupy the first slots.
                    int n_filter = 0;
                    if (regs[0] != 0)
                    {
                        n_filter++;
                    }
                    if (regs[2] != 0)
                    {
                        n_filter++;
                    }
                    if (regs[4] != 0)
                    {
                        n_filter++;
                    }
                    _ScaleData.NumAdcFilters = n_filter;
                    if (n_filter > 0)
                    {
                        // The list is created on first use and emptied otherwise, so it holds only
                        // this answer's filters. When no slot is active, NumAdcFilters becomes 0
                        // and the list is left untouched.
                        if(_ScaleData.AdcFilter == null)
                        {
                            _ScaleData.AdcFilter = new List<TallaLin.Filters.TFilter>();
                        }
                        else
                        {
                            _ScaleData.AdcFilter.Clear();
                        }
                        for(int i=0; i<n_filter; i++)
                        {
                            ushort f_code = regs[2 * i];
                            TallaLin.Filters.FilterIIRLowPass f1;
                            TallaLin.Filters.FilterIIRNotch f2;
                            TallaLin.Filters.FilterKalman f3;
                            switch (f_code)
                            {
                                // Code 1 is a low-pass filter and code 4 a notch filter, both with
                                // the cut-off in tenths (125 gives 12.5). Code 5 is a Kalman
                                // filter whose R is in hundredths (25 gives 0.25), with P fixed at
                                // 0 and Q at 0.005. Any other code is skipped without adding a
                                // filter.
                                case 1:
                                    f1 = new TallaLin.Filters.FilterIIRLowPass();
                                    f1.Fcut = regs[2 * i + 1] / 10.0;
                                    _ScaleData.AdcFilter.Add(f1);
                                    break;
                                case 4:
                                    f2 = new TallaLin.Filters.FilterIIRNotch();
                                    f2.Fcut = regs[2 * i + 1] / 10.0;
                                    _ScaleData.AdcFilter.Add(f2);
                                    break;
                                case 5:
                                    f3 = new TallaLin.Filters.FilterKalman();
                                    f3.Kalman_P = 0.0;
                                    f3.Kalman_Q = 0.005;
                                    f3.Kalman_R = regs[2 * i + 1] / 100.0;
                                    _ScaleData.AdcFilter.Add(f3);
                                    break;
                            }
                        }
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.AppFilters: //AppFilters
                    // AppFilters uses the same slot layout and codes as Filters, but fills the
                    // Filter list and NumFilters instead of the ADC filter fields.
                    n_filter = 0;
                    if (regs[0] != 0)
                    {
                        n_filter++;
                    }
                    if (regs[2] != 0)
                    {
                        n_filter++;
                    }
                    if (regs[4] != 0)
                    {
                        n_filter++;
                    }
                    _ScaleData.NumFilters = n_filter;
                    if (n_filter > 0)
                    {
                        if(_ScaleData.Filter == null)
                        {
                            _ScaleData.Filter = new List<TallaLin.Filters.TFilter>();
                        }
                        else
                        {
                            _ScaleData.Filter.Clear();
                        }
                        for(int i=0; i<n_filter; i++)
                        {
                            ushort f_code = regs[2 * i];
                            TallaLin.Filters.FilterIIRLowPass f1;
                            TallaLin.Filters.FilterIIRNotch f2;
                            TallaLin.Filters.FilterKalman f3;
                            switch (f_code)
                            {
                                case 1:
                                    f1 = new TallaLin.Filters.FilterIIRLowPass();
                                    f1.Fcut = regs[2 * i + 1] / 10.0;
                                    _ScaleData.Filter.Add(f1);
                                    break;
                                case 4:
                                    f2 = new TallaLin.Filters.FilterIIRNotch();
                                    f2.Fcut = regs[2 * i + 1] / 10.0;
                                    _ScaleData.Filter.Add(f2);
                                    break;
                                case 5:
                                    f3 = new TallaLin.Filters.FilterKalman();
                                    f3.Kalman_P = 0.0;
                                    f3.Kalman_Q = 0.005;
                                    f3.Kalman_R = regs[2 * i + 1] / 100.0;
                                    _ScaleData.Filter.Add(f3);
                                    break;
                            }
                        }
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.CheckSettings: //CheckSettings
                case (int)eGroupRegisters.CheckSettingsExt: //CheckSettings Extended
                    // Check settings layout: mode, threshold (32-bit), dynamic zero (32-bit),
                    // setting and measuring counters, tolerance band (32-bit), factor (32-bit) and
                    // the auto-reset counter; the extended group adds five more fields. A fresh
                    // CheckSettings object replaces the old one, and a mode of 5 or more leaves
                    // its default mode.
                    uint icm = regs[0];
                    _ScaleData.CheckSettingsValue = new TallaLin.Scale.CheckSettings();
                    if (icm < 5)
                    {
                        _ScaleData.CheckSettingsValue.CheckMode = (TallaLin.Scale.CheckSettings.eCheckMode)icm;
                    }
                    int itl = regs[1];
                    itl *= 65536;
                    itl += regs[2];
                    // Weights are scaled by platform 0's decimals. With 2 decimals, regs[1] = 0
                    // and regs[2] = 1500 give a threshold of 15.00. Dynamic zero carries one extra
                    // decimal, and the factor is in millionths, so 1000000 gives 1.0.
                    _ScaleData.CheckSettingsValue.ThresholdLevel = (double)itl / Math.Pow(10, _ScaleData.GetPlatform(0).Decimals);
                    int idz = regs[3];
                    idz *= 65536;
                    idz += regs[4];
                    _ScaleData.CheckSettingsValue.DynamicZero = (double)idz / Math.Pow(10, _ScaleData.GetPlatform(0).Decimals + 1);
                    int isc = regs[5];
                    _ScaleData.CheckSettingsValue.SettingCounter = isc;
                    int imc = regs[6];
                    _ScaleData.CheckSettingsValue.MeasuringCounter = imc;
                    int itb = regs[7];
                    itb *= 65536;
                    itb += regs[8];
                    _ScaleData.CheckSettingsValue.ToleranceBand = (double)itb / Math.Pow(10, _ScaleData.GetPlatform(0).Decimals);
                    int ifc = regs[9];
                    ifc *= 65536;
                    ifc += regs[10];
                    _ScaleData.CheckSettingsValue.Factor = (double)ifc / 1000000.0;
                    int iach = regs[11];
                    _ScaleData.CheckSettingsValue.AutoResetWeighsCounter = iach;

                    // The extended fields are: start weight reference mode (kept only below 5),
                    // its setting and measuring counters, an auto-zero range scaled like the
                    // threshold, and the auto-zero time.
                    if (group_id == (int)eGroupRegisters.CheckSettingsExt)
                    {
                        uint iswrm = regs[12];
                        if (iswrm < 5)
                        {
                            _ScaleData.CheckSettingsValue.StartWeightRefMode = (TallaLin.Scale.CheckSettings.eStartWeightRefMode)iswrm;
                        }
                        int iswsa = regs[13];
                        _ScaleData.CheckSettingsValue.StartWeightRefSettingCounter = iswsa;
                        int iswma = regs[14];
                        _ScaleData.CheckSettingsValue.StartWeightRefMeasuringCounter = iswma;
                        int iazr = regs[15];
                        iazr *= 65536;
                        iazr += regs[16];
                        _ScaleData.CheckSettingsValue.AutoZeroRange = (double)iazr / Math.Pow(10, _ScaleData.GetPlatform(0).Decimals);
                        int iaz = regs[17];
                        _ScaleData.CheckSettingsValue.AutoZeroTime = iaz;
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.CheckBufferedWeighs: //Buffered weighs
                    // Buffered weigh registers are kept as raw words. When read_offset is zero,
                    // any values from an earlier read are discarded before this answer's registers
                    // are appended.
                    if (_BufferedWeighsValues == null)
                    {
                        _BufferedWeighsValues = new List<ushort>();
                    }
                    else if (read_offset == 0)
                    {
                        _BufferedWeighsValues.Clear();
                    }
                    for (int i = 0; i < regs.Length; i++)
                    {
                        _BufferedWeighsValues.Add(regs[i]);
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.CheckWeighs: //CheckWeighs
                    // Header: the weigh counter (two registers), the number of queued weighs and
                    // the number of lost weighs. After it come two registers per queued weigh,
                    // starting at regs[4].
                    int icw = regs[0];
                    icw *= 65536;
                    icw += regs[1];
                    int iqw = regs[2];
                    int ilw = regs[3];
                    if (_ScaleData.CheckWeighsValue == null)
                    {
                        _ScaleData.CheckWeighsValue = new TallaLin.Scale.CheckWeighs();
                    }
                    _ScaleData.CheckWeighsValue.WeighsCounter = icw;
                    _ScaleData.CheckWeighsValue.WeighsQueue = iqw;
                    _ScaleData.CheckWeighsValue.WeighsLost = ilw;

                    // The existing list is reused. It is cleared only when it holds more entries
                    // than the queue; otherwise entries are overwritten in place and missing ones
                    // appended. Either way it ends with exactly iqw entries.
                    if (_ScaleData.CheckWeighsValue.WeighsList.Count > iqw)
                    {
                        _ScaleData.CheckWeighsValue.WeighsList.Clear();
                    }

                    for (int i = 0; i < iqw; i++)
                    {
                        int ws_val = regs[4 + 2 * i];
                        ws_val *= 65536;
                        ws_val += regs[4 + 2 * i + 1];
                        bool rw = false;
                        // Bit 31 of a weigh sets the rw flag. If bit 30 is clear, bit 31 is
                        // removed and the value reads as positive; if bit 30 is also set, both
                        // bits stay and the int is a negative 32-bit value. Example: registers
                        // 0x8000 and 0x0064 give rw true and 100.
                        if ((ws_val & 0x80000000) != 0)
                        {
                            rw = true;
                            if ((ws_val & 0x40000000) == 0)
                            {
                                ws_val &= 0x7FFFFFFF;
                            }
                        }
                        // Check weighs carry one more decimal than the scale. With Decimals 2, the
                        // value 100 becomes 100 / 10^3 = 0.1.
                        double w = ws_val / Math.Pow(10, _ScaleData.Decimals + 1);
                        if (i < _ScaleData.CheckWeighsValue.WeighsList.Count)
                        {
                            _ScaleData.CheckWeighsValue.WeighsList[i] = new TallaLin.Scale.CheckWeighs.CheckWeight(rw, w);
                        }
                        else
                        {
                            _ScaleData.CheckWeighsValue.WeighsList.Add(new TallaLin.Scale.CheckWeighs.CheckWeight(rw, w));
                        }
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.PeakFilter: //Advanced Weighing
                case (int)eGroupRegisters.PeakFilter_3590X:
                    // Five registers in order: lock divisions, lock time, peak divisions, locked
                    // divisions and peak time. A new PeakFilter object replaces the old one each
                    // time.
                    _ScaleData.PeakFilterValue = new TallaLin.Scale.PeakFilter();
                    _ScaleData.PeakFilterValue.LockDivisions = regs[0];
                    _ScaleData.PeakFilterValue.LockTime = regs[1];
                    _ScaleData.PeakFilterValue.PeakDivisions = regs[2];
                    _ScaleData.PeakFilterValue.LockedDivisions = regs[3];
                    _ScaleData.PeakFilterValue.PeakTime = regs[4];
                    retVal = true;
                    break;

                case (int)eGroupRegisters.UnbalanceConfig: //Unbalance
                    {
                        // Unbalance values are signed hundredths: 250 gives 2.5, and 0xFFF6 (-10
                        // as a short) gives -0.1. Everything goes to platform 0, and the 16
                        // registers after the first three fill StoredCellUnbalance[0] to [15].
                        short max_unb = (short)regs[0];
                        double max_cell_unbalance = max_unb / 100.0;
                        short max_zero_unb = (short)regs[1];
                        double max_zero_cell_unbalance = max_zero_unb / 100.0;
                        int alarm_time = regs[2];
                        _ScaleData.GetPlatform(0).MaxCellUnbalance = max_cell_unbalance;
                        _ScaleData.GetPlatform(0).MaxZeroCellUnbalance = max_zero_cell_unbalance;
                        _ScaleData.GetPlatform(0).UnbalanceAlarmTime = alarm_time;
                        for (int i = 0; i < regs.Length - 3; i++)
                        {
                            short stored_unb = (short)regs[3 + i];
                            double stored_cell_unbalance = stored_unb / 100.0;
                            _ScaleData.GetPlatform(0).StoredCellUnbalance[i] = stored_cell_unbalance;
                        }
                        retVal = true;
                        break;
                    }

                case (int)eGroupRegisters.UnbalanceConfig_3590X: //Unbalance
                    {
                        // The three limits are copied to every platform. The stored values after
                        // them are spread over the platforms in order, ChannelsNum cells each.
                        // Example: platforms with 4 and 2 channels take regs 3 to 6 and regs 7 to
                        // 8, and the loop stops once the platform index reaches PlatformsNum.
                        short max_unb = (short)regs[0];
                        double max_cell_unbalance = max_unb / 100.0;
                        short max_zero_unb = (short)regs[1];
                        double max_zero_cell_unbalance = max_zero_unb / 100.0;
                        int alarm_time = regs[2];
                        int platform;
                        for (platform = 0; platform < _ScaleData.PlatformsNum; platform++)
                        {
                            _ScaleData.GetPlatform(platform).MaxCellUnbalance = max_cell_unbalance;
                            _ScaleData.GetPlatform(platform).MaxZeroCellUnbalance = max_zero_cell_unbalance;
                            _ScaleData.GetPlatform(platform).UnbalanceAlarmTime = alarm_time;
                        }
                        int cell = 0;
                        platform = 0;
                        for (int i = 0; platform < _ScaleData.PlatformsNum && i < regs.Length - 3; i++)
                        {
                            short stored_unb = (short)regs[3 + i];
                            double stored_cell_unbalance = stored_unb / 100.0;
                            _ScaleData.GetPlatform(platform).StoredCellUnbalance[cell] = stored_cell_unbalance;
                            cell++;
                            if (cell >= _ScaleData.GetPlatform(platform).ChannelsNum)
                            {
                                cell = 0;
                                platform++;
                            }
                        }
                        retVal = true;
                        break;
                    }

                case (int)eGroupRegisters.Weights: //Weights & Cell error
                    {
                        // Seven registers per platform: status, net (two words, a magnitude whose
                        // sign is CH_MASK_NET_POLARITY) and tare (two words); the last two
                        // registers of each block are not read. Gross is rebuilt as net + tare, so
                        // net 200 with the polarity bit and tare 500 give gross 300.
                        int prev_platform = _ScaleData.CurrentPlatform;
                        for (int i = 0; i < _ScaleData.PlatformsNum; i++)
                        {
                            // The gross, tare, motion and load setters act on CurrentPlatform, so
                            // it is switched for each platform and restored after the loop.
                            _ScaleData.CurrentPlatform = i;
                            int status_ch = regs[i * 7];
                            int net_ch = regs[i * 7 + 1] * 65536 + regs[i * 7 + 2];
                            if ((status_ch & CH_MASK_NET_POLARITY) != 0)
                            {
                                net_ch = -net_ch;
                            }
                            int tare_ch = regs[i * 7 + 3] * 65536 + regs[i * 7 + 4];
                            int gross_ch = net_ch + tare_ch;
                            _ScaleData.Gross = gross_ch;
                            _ScaleData.Tare = tare_ch;
                            if ((status_ch & CH_MASK_STABILITY) != 0)
                            {
                                _ScaleData.Motion = false;
                            }
                            else
                            {
                                _ScaleData.Motion = true;
                            }

                            if ((status_ch & CH_MASK_UNDERLOAD) != 0)
                            {
                                _ScaleData.UnderLoad = true;
                            }
                            else
                            {
                                _ScaleData.UnderLoad = false;
                            }

                            if ((status_ch & CH_MASK_OVERLOAD) != 0)
                            {
                                _ScaleData.OverLoad = true;
                            }
                            else
                            {
                                _ScaleData.OverLoad = false;
                            }

                            // The preset-tare bit takes precedence over the tare-active bit, and
                            // with neither bit set the mode is FirstMode.
                            if ((status_ch & CH_MASK_PRESET_TARE) != 0)
                            {
                                _ScaleData.Taremode = TallaLin.Scale.eTaremode.Manual;
                            }
                            else if ((status_ch & CH_MASK_TARE_ACTIVE) != 0)
                            {
                                _ScaleData.Taremode = TallaLin.Scale.eTaremode.Auto;
                            }
                            else
                            {
                                _ScaleData.Taremode = TallaLin.Scale.eTaremode.FirstMode;
                            }
                            // Each platform's cell error is cleared first. After the loop,
                            // channels 1 to 4 are set again from the output status word, so that
                            // word decides the final state.
                            _ScaleData.SetCellError(i + 1, false);
                        }
                        _ScaleData.CurrentPlatform = prev_platform;

                        // Input status bits 14 and 15 give the selected channel: 0x4000 gives 1
                        // and 0xC000 gives 3.
                        ushort input_status = regs[28];
                        int switch_scale = input_status & INPUT_STATUS_CH_VIS_MASK;
                        switch_scale >>= INPUT_STATUS_CH_VIS_SHIFT;
                        _ScaleData.SwitchScale = switch_scale;

                        // In this output status word, bits 0 to 5 drive relays 1 to 6, bits 8 to
                        // 11 flag the channel 1 to 4 errors, and bit 12 flags the global cell
                        // error.
                        ushort output_status_word = regs[29];
                        if ((output_status_word & OUTPUT_STATUS_RELAY1_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(1, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(1, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY2_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(2, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(2, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY3_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(3, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(3, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY4_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(4, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(4, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY5_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(5, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(5, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY6_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(6, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(6, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_CH1_ERROR_MASK) != 0)
                        {
                            _ScaleData.SetCellError(1, true);
                        }
                        else
                        {
                            _ScaleData.SetCellError(1, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_CH2_ERROR_MASK) != 0)
                        {
                            _ScaleData.SetCellError(2, true);
                        }
                        else
                        {
                            _ScaleData.SetCellError(2, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_CH3_ERROR_MASK) != 0)
                        {
                            _ScaleData.SetCellError(3, true);
                        }
                        else
                        {
                            _ScaleData.SetCellError(3, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_CH4_ERROR_MASK) != 0)
                        {
                            _ScaleData.SetCellError(4, true);
                        }
                        else
                        {
                            _ScaleData.SetCellError(4, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_CHGLOBAL_ERROR_MASK) != 0)
                        {
                            _ScaleData.GlobalCellsError = true;
                        }
                        else
                        {
                            _ScaleData.GlobalCellsError = false;
                        }
                        retVal = true;
                        break;
                    }

                case (int)eGroupRegisters.Weights_3590X: //Weights
                    {
                        // 3590X layout: four header registers, then five registers per platform
                        // starting at regs[4] (status, net in two words, tare in two words). For
                        // platform 1 the status is regs[9].
                        int prev_platform = _ScaleData.CurrentPlatform;
                        for (int i = 0; i < _ScaleData.PlatformsNum; i++)
                        {
                            _ScaleData.CurrentPlatform = i;
                            int status_ch = regs[4 + i * 5];
                            int net_ch = regs[4 + i * 5 + 1] * 65536 + regs[4 + i * 5 + 2];
                            if ((status_ch & CH_MASK_NET_POLARITY) != 0)
                            {
                                net_ch = -net_ch;
                            }
                            int tare_ch = regs[4 + i * 5 + 3] * 65536 + regs[4 + i * 5 + 4];
                            int gross_ch = net_ch + tare_ch;
                            _ScaleData.Gross = gross_ch;
                            _ScaleData.Tare = tare_ch;
                            if ((status_ch & CH_MASK_STABILITY) != 0)
                            {
                                _ScaleData.Motion = false;
                            }
                            else
                            {
                                _ScaleData.Motion = true;
                            }

                            if ((status_ch & CH_MASK_UNDERLOAD) != 0)
                            {
                                _ScaleData.UnderLoad = true;
                            }
                            else
                            {
                                _ScaleData.UnderLoad = false;
                            }

                            if ((status_ch & CH_MASK_OVERLOAD) != 0)
                            {
                                _ScaleData.OverLoad = true;
                            }
                            else
                            {
                                _ScaleData.OverLoad = false;
                            }

                            if ((status_ch & CH_MASK_PRESET_TARE) != 0)
                            {
                                _ScaleData.Taremode = TallaLin.Scale.eTaremode.Manual;
                            }
                            else if ((status_ch & CH_MASK_TARE_ACTIVE) != 0)
                            {
                                _ScaleData.Taremode = TallaLin.Scale.eTaremode.Auto;
                            }
                            else
                            {
                                _ScaleData.Taremode = TallaLin.Scale.eTaremode.FirstMode;
                            }
                            _ScaleData.SetCellError(i + 1, false);
                        }
                        _ScaleData.CurrentPlatform = prev_platform;

                        // The output status is the third header word. Here all 16 bits are relays
                        // 1 to 16, and no cell-error bits are decoded.
                        ushort output_status_word = regs[2];
                        if ((output_status_word & OUTPUT_STATUS_RELAY1_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(1, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(1, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY2_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(2, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(2, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY3_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(3, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(3, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY4_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(4, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(4, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY5_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(5, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(5, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY6_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(6, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(6, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY7_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(7, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(7, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY8_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(8, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(8, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY9_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(9, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(9, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY10_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(10, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(10, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY11_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(11, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(11, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY12_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(12, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(12, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY13_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(13, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(13, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY14_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(14, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(14, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY15_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(15, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(15, false);
                        }
                        if ((output_status_word & OUTPUT_STATUS_RELAY16_MASK) != 0)
                        {
                            _ScaleData.SetDigitalOutputStatus(16, true);
                        }
                        else
                        {
                            _ScaleData.SetDigitalOutputStatus(16, false);
                        }
                        retVal = true;
                        break;
                    }

                case (int)eGroupRegisters.WeightsDepCh: //Weights
                case (int)eGroupRegisters.WeightsDepCh_3590X:
                    // Dependent-channel weights describe a single scale, so CurrentPlatform is
                    // forced to 0 and is not restored afterwards.
                    _ScaleData.CurrentPlatform = 0;

                    // Gross and net are 32-bit magnitudes whose signs come from separate polarity
                    // bits, and tare is derived as gross minus net. Example: gross 1000 and net
                    // 200, both positive, give tare 800. regs[5] is not read.
                    int brut_dep = (int)regs[0] * 65536 + regs[1];
                    int netto_dep = (int)regs[2] * 65536 + regs[3];
                    int status_dep = (int)regs[4];
                    int output_status = (int)regs[6];
                    if ((status_dep & MASK_GROSS_POLARITY) != 0)
                    {
                        brut_dep = -brut_dep;
                    }
                    if ((status_dep & MASK_NET_POLARITY) != 0)
                    {
                        netto_dep = -netto_dep;
                    }


                    int tara_dep = brut_dep - netto_dep;
                    _ScaleData.Gross = brut_dep;
                    _ScaleData.Tare = tara_dep;
                    if ((status_dep & MASK_STABILITY) != 0)
                    {
                        _ScaleData.Motion = false;
                    }
                    else
                    {
                        _ScaleData.Motion = true;
                    }

                    if ((status_dep & MASK_UNDERLOAD) != 0)
                    {
                        _ScaleData.UnderLoad = true;
                    }
                    else
                    {
                        _ScaleData.UnderLoad = false;
                    }

                    if ((status_dep & MASK_OVERLOAD) != 0)
                    {
                        _ScaleData.OverLoad = true;
                    }
                    else
                    {
                        _ScaleData.OverLoad = false;
                    }

                    if ((status_dep & MASK_PRESET_TARE) != 0)
                    {
                        _ScaleData.Taremode = TallaLin.Scale.eTaremode.Manual;
                    }
                    else if ((status_dep & MASK_TARE_ACTIVE) != 0)
                    {
                        _ScaleData.Taremode = TallaLin.Scale.eTaremode.Auto;
                    }
                    else
                    {
                        _ScaleData.Taremode = TallaLin.Scale.eTaremode.FirstMode;
                    }

                    if ((output_status & OUTPUT_STATUS_RELAY1_MASK) != 0)
                    {
                        _ScaleData.SetDigitalOutputStatus(1, true);
                    }
                    else
                    {
                        _ScaleData.SetDigitalOutputStatus(1, false);
                    }
                    if ((output_status & OUTPUT_STATUS_RELAY2_MASK) != 0)
                    {
                        _ScaleData.SetDigitalOutputStatus(2, true);
                    }
                    else
                    {
                        _ScaleData.SetDigitalOutputStatus(2, false);
                    }
                    if ((output_status & OUTPUT_STATUS_RELAY3_MASK) != 0)
                    {
                        _ScaleData.SetDigitalOutputStatus(3, true);
                    }
                    else
                    {
                        _ScaleData.SetDigitalOutputStatus(3, false);
                    }
                    if ((output_status & OUTPUT_STATUS_RELAY4_MASK) != 0)
                    {
                        _ScaleData.SetDigitalOutputStatus(4, true);
                    }
                    else
                    {
                        _ScaleData.SetDigitalOutputStatus(4, false);
                    }
                    if ((output_status & OUTPUT_STATUS_RELAY5_MASK) != 0)
                    {
                        _ScaleData.SetDigitalOutputStatus(5, true);
                    }
                    else
                    {
                        _ScaleData.SetDigitalOutputStatus(5, false);
                    }
                    if ((output_status & OUTPUT_STATUS_RELAY6_MASK) != 0)
                    {
                        _ScaleData.SetDigitalOutputStatus(6, true);
                    }
                    else
                    {
                        _ScaleData.SetDigitalOutputStatus(6, false);
                    }
                    if ((output_status & OUTPUT_STATUS_CH1_ERROR_MASK) != 0)
                    {
                        _ScaleData.SetCellError(1, true);
                    }
                    else
                    {
                        _ScaleData.SetCellError(1, false);
                    }
                    if ((output_status & OUTPUT_STATUS_CH2_ERROR_MASK) != 0)
                    {
                        _ScaleData.SetCellError(2, true);
                    }
                    else
                    {
                        _ScaleData.SetCellError(2, false);
                    }
                    if ((output_status & OUTPUT_STATUS_CH3_ERROR_MASK) != 0)
                    {
                        _ScaleData.SetCellError(3, true);
                    }
                    else
                    {
                        _ScaleData.SetCellError(3, false);
                    }
                    if ((output_status & OUTPUT_STATUS_CH4_ERROR_MASK) != 0)
                    {
                        _ScaleData.SetCellError(4, true);
                    }
                    else
                    {
                        _ScaleData.SetCellError(4, false);
                    }
                    if ((output_status & OUTPUT_STATUS_CHGLOBAL_ERROR_MASK) != 0)
                    {
                        _ScaleData.GlobalCellsError = true;
                    }
                    else
                    {
                        _ScaleData.GlobalCellsError = false;
                    }
                    // For digital channels the four error bits are also read as one number, the
                    // index of the failing cell, reported 1-based only when the global bit is set.
                    // Example: output status 0x1300 gives field 3 and DigitalCellInError 4;
                    // without 0x1000 the result is 0.
                    if (_ScaleData.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                    {
                        int cell_in_error = (output_status & OUTPUT_STATUS_CELL_ERROR_MASK) >> OUTPUT_STATUS_CELL_ERROR_SHIFT;
                        int global_error = output_status & OUTPUT_STATUS_CHGLOBAL_ERROR_MASK;
                        if (global_error != 0)
                        {
                            _ScaleData.DigitalCellInError = cell_in_error + 1;
                        }
                        else
                        {
                            _ScaleData.DigitalCellInError = 0;
                        }
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.CommandStatus: //Command status
                case (int)eGroupRegisters.CommandStatus_3590X:
                    // Stored raw. The status helpers at the end of the class split it into its
                    // parts.
                    _CommandStatus = regs[0];
                    retVal = true;
                    break;

                case (int)eGroupRegisters.CalibrationStatus: //Calibration status
                    _CalibrationStatus = regs[0];
                    retVal = true;
                    break;

                case (int)eGroupRegisters.ZeroAdcCh: //Zero ADC counts
                    // Two registers per platform, stopping at whichever ends first: the group's
                    // registers or PlatformsNum. Each value goes to its own platform through
                    // GetPlatform, regardless of CurrentPlatform.
                    for (int i = 0; i < regs.Length / 2 && i < _ScaleData.PlatformsNum; i++)
                    {
                        int zero_adc = regs[2 * i] * 65536 + regs[2 * i + 1];
                        _ScaleData.GetPlatform(i).AdcZero = zero_adc;
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.DigitalCells: //Digital cells
                    // regs[0] is the number of available cell types and regs[1] the selected type.
                    // Each type then takes four registers: certified and uncertified, each a
                    // 32-bit value. The group's 22 registers hold the header plus five types, and
                    // the available list is cleared first so it matches this answer.
                    int ac = regs[0];
                    int sc = regs[1];
                    _ScaleData.DigitalCellsType = sc;
                    _ScaleData.ClearAvailableDigitalCellsTypes();
                    for (int i = 0; i < ac; i++)
                    {
                        int certified = regs[2 + 4 * i] * 65536 + regs[2 + 4 * i + 1];
                        int uncertified = regs[2 + 4 * i + 2] * 65536 + regs[2 + 4 * i + 3];
                        TallaLin.Scale.DigitalCellData dd = new TallaLin.Scale.DigitalCellData(i, certified, uncertified);
                        _ScaleData.AddDigitalCellType(dd);
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.CellData: //Cell Data
                    // Six registers per entry (zero, e and full values, 32-bit each). All entries
                    // are walked, but only the one whose position equals CurrentPlatform is
                    // stored. The 24-register group gives four entries.
                    int start_index = 0;
                    int index = 0;
                    while(start_index < regs.Length)
                    {
                        int zero_value = regs[start_index] * 65536 + regs[start_index + 1];
                        int e_value = regs[start_index + 2] * 65536 + regs[start_index + 3];
                        int full_value = regs[start_index + 4] * 65536 + regs[start_index + 5];
                        if (_ScaleData.CurrentPlatform == index)
                        {
                            _ScaleData.CellDataValue = new TallaLin.Scale.CellData(zero_value, e_value, full_value);
                        }
                        start_index += 6;
                        index++;
                    }
                    retVal = true;
                    break;

                case (int)eGroupRegisters.EstimatedCellsWeights: //Estimated Cells Weights
                    // Three registers per cell: a flag word whose bit 0 is the sign, then a 32-bit
                    // magnitude. 12 registers give four cells, and flag 1 with magnitude 500 gives
                    // -500.
                    int[] wv = new int[regs.Length / 3];
                    for (int i = 0; i < regs.Length / 3; i++)
                    {
                        int byte_dep = regs[3 * i];
                        int num_dep = regs[3 * i + 1] * 65536 + regs[3 * i + 2];
                        if ((byte_dep & 0x0001) != 0)
                        {
                            num_dep *= -1;
                        }
                        wv[i] = num_dep;
                    }
                    _ScaleData.SetCellsWeights(wv);
                    retVal = true;
                    break;

                case (int)eGroupRegisters.EstimatedCellsWeights_3590X: //M052 - ?STRWData
                    int[] wv_ex = new int[regs.Length / 3];
                    int[] sv = new int[regs.Length / 3];
                    for (int i = 0; i < regs.Length / 3; i++)
                    {
                        // The 3590X variant also takes bits 4 to 7 of the flag word as the cell
                        // status. Example: flag 0x0031 gives a negative weight and status 3.
                        int byte_dep = regs[3 * i];
                        int num_dep = regs[3 * i + 1] * 65536 + regs[3 * i + 2];
                        if ((byte_dep & 0x0001) != 0)
                        {
                            num_dep *= -1;
                        }
                        wv_ex[i] = num_dep;
                        byte_dep >>= 4;
                        byte_dep &= 0xF;
                        sv[i] = byte_dep;
                    }
                    _ScaleData.SetCellsWeights(wv_ex);
                    _ScaleData.SetCellsStatus(sv);
                    retVal = true;
                    break;

                case (int)eGroupRegisters.LoadDistribution: //Load Cells Loads
                    // Uses fixed arrays of four. Regs 0 to 3 are signed loads in hundredths and
                    // regs 4 to 7 are the statuses; a shorter answer leaves the remaining entries
                    // at 0.
                    double[] lv = new double[4];
                    int[] ls = new int[4];
                    int i1;
                    for (i1 = 0; i1 < regs.Length && i1 < 4; i1++)
                    {
                        short ss = (short)regs[i1];
                        double tt = ss;
                        tt /= 100.0;
                        lv[i1] = tt;
                    }

                    int i2 = 4;
                    int i3 = 0;
                    while (i2 < 8 && i2 < regs.Length)
                    {
                        ls[i3] = regs[i2];
                        i2++;
                        i3++;
                    }
                    _ScaleData.SetCellsLoads(lv);
                    _ScaleData.SetCellsStatus(ls);
                    retVal = true;
                    break;

                case (int)eGroupRegisters.LoadDistribution_3590X: //M052 - STRLoad
                    // The array is sized from the answer (4 registers for this group) and filled
                    // with signed hundredths for at most four entries.
                    double[] lv_ex = new double[regs.Length];
                    for (int i = 0; i < regs.Length && i < 4; i++)
                    {                      
                        short ss = (short)regs[i];
                        double tt = ss;
                        tt /= 100.0;
                        lv_ex[i] = tt;
                    }
                    _ScaleData.SetCellsLoads(lv_ex);
                    retVal = true;
                    break;

                case (int)eGroupRegisters.EstimatedCellsWeightsDigitalCells: //Estimated Weights
                    // Two registers per digital cell with no sign flag, so 32 registers give 16
                    // weights.
                    int[] lv_Dcell = new int[regs.Length / 2];
                    for (int i = 0; i < regs.Length / 2; i++)
                    {
                        int num_dep = regs[2 * i] * 65536 + regs[2 * i + 1];
                        lv_Dcell[i] = num_dep;
                    }
                    _ScaleData.SetCellsWeights(lv_Dcell);
                    retVal = true;
                    break;

                case (int)eGroupRegisters.LoadDistributionDigitalCells: //Cell loads
                    // Every register is a signed load in hundredths: 0x0064 gives 1.0 and 0xFF9C
                    // gives -1.0.
                    double[] ls_ex = new double[regs.Length]; ;
                    for (int i = 0; i < regs.Length; i++)
                    {
                        short ss = (short)regs[i];
                        double tt = ss;
                        tt /= 100.0;
                        ls_ex[i] = tt;
                    }
                    _ScaleData.SetCellsLoads(ls_ex);
                    retVal = true;
                    break;

                case (int)eGroupRegisters.StatusDigitalCells:
                    // Statuses are copied as they are, at most 16, and the array length follows
                    // the answer.
                    int[] statusd = new int[regs.Length];
                    for (int i = 0; i < regs.Length && i < 16; i++)
                    {
                        statusd[i] = regs[i];
                    }
                    _ScaleData.SetCellsStatus(statusd);
                    retVal = true;
                    break;

                case (int)eGroupRegisters.Configuration:
                    // The setup map is reinitialised only for the first slice (offset 0), and
                    // later slices are copied on top of it. Each register is split low byte first,
                    // the reverse of the big-endian order GetData uses, and lands at byte
                    // read_offset * 2. Example: a slice read at register offset 16 starts at byte
                    // 32.
                    if (read_offset == 0)
                    {
                        _ScaleData.InitSetupBytesMap();
                    }
                    byte[] ba_regs = new byte[regs.Length * 2];
                    for (int i = 0; i < regs.Length; i++)
                    {
                        ba_regs[2 * i] = (byte)(regs[i] & 0xFF);
                        ba_regs[2 * i + 1] = (byte)(regs[i] >> 8);
                    }
                    _ScaleData.CopyInSetupBytesMap(ba_regs, read_offset * 2);
                    retVal = true;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Calculate index after storing a data in an array (big endian)
        /// </summary>
        /// <param name="array">Array</param>
        /// <param name="index">Current index</param>
        /// <param name="value">Value to be stored in the array</param>
        /// <param name="size">Data size (bytes)</param>
        /// <returns>new index</returns>
        int StoreDataInArray(byte[] array, int index, int value, int size)
        {
            // Writes value big-endian into size bytes starting at index, filling from the last
            // byte backwards. The uint cast keeps negative values in two's complement, and bytes
            // beyond size are dropped. Example: 0x01020304 with size 2 stores 03 04, and -1 with
            // size 2 stores FF FF. The returned index lets calls be chained.
            int i = index + size - 1;

            uint u_value = (uint)value;
            for (int j = size; j > 0; j--)
            {
                array[i--] = (byte)(u_value % 256);
                u_value /= 256;
            }

            return index + size;
        }

        /// <summary>
        /// Calculate index after storing a data in an array (big endian)
        /// </summary>
        /// <param name="array">Array</param>
        /// <param name="index">Current index</param>
        /// <param name="value">Value to be stored in the array</param>
        /// <returns>new index</returns>
        int StoreWordInArray(byte[] array, int index, int value)
        {
            // One register: two bytes, high first.
            return StoreDataInArray(array, index, value, 2);
        }

        /// <summary>
        /// Calculate index after storing a data in an array (big endian)
        /// </summary>
        /// <param name="array">Array</param>
        /// <param name="index">Current index</param>
        /// <param name="value">Value to be stored in the array</param>
        /// <returns>new index</returns>
        int StoreDWordInArray(byte[] array, int index, int value)
        {
            // Two registers: four bytes, most significant first, the order SetData reassembles
            // with hi * 65536 + lo.
            return StoreDataInArray(array, index, value, 4);
        }

        /// <summary>
        /// Build up the data to be written in a group of registers
        /// </summary>
        /// <param name="group_id">Id of the register to be read</param>
        /// <param name="param">Parameters</param>
        /// <param name="max_regs">Maximum registers to be read</param>
        /// <returns>the data bytes, null if the group can't be written</returns>
        public byte[] GetData(eGroupRegisters group_id, object param = null, int max_regs = 0)
        {
            // Encodes scale fields into the byte layout SetData decodes, big-endian per register,
            // for GetWriteDataFrame. Groups without a case return null. Buffers sized from the
            // table start zeroed, so fields not written stay 0.
            byte[] regs = null;

            bool b_conv = false;
            // b_conv records that the board belongs to the 3590X family. Unlike the frame
            // builders, this list renames neither Operativemode, which keeps its case and picks
            // the 3590X layout through b_conv, nor Weights.
            if (_ScaleData.HwInfoData.ScaleBoard != null)
            {
                if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                {
                    b_conv = true;
                    if (group_id == eGroupRegisters.Command)
                    {
                        group_id = eGroupRegisters.Command_3590X;
                    }
                    else if (group_id == eGroupRegisters.CommandStatus)
                    {
                        group_id = eGroupRegisters.CommandStatus_3590X;
                    }
                    else if (group_id == eGroupRegisters.Metrologic)
                    {
                        group_id = eGroupRegisters.Metrologic_3590X;
                    }
                    else if (group_id == eGroupRegisters.Calibration)
                    {
                        group_id = eGroupRegisters.Calibration_3590X;
                    }
                    else if (group_id == eGroupRegisters.Filters)
                    {
                        group_id = eGroupRegisters.Filters_3590X;
                    }
                    else if (group_id == eGroupRegisters.WeightsDepCh)
                    {
                        group_id = eGroupRegisters.WeightsDepCh_3590X;
                    }
                    else if (group_id == eGroupRegisters.PeakFilter)
                    {
                        group_id = eGroupRegisters.PeakFilter_3590X;
                    }
                    else if (group_id == eGroupRegisters.RateAtFilter)
                    {
                        group_id = eGroupRegisters.RateAtFilter_3590X;
                    }
                    else if (group_id == eGroupRegisters.Equalization)
                    {
                        group_id = eGroupRegisters.Equalization_3590X;
                    }
                    else if (group_id == eGroupRegisters.EstimatedCellsWeights)
                    {
                        group_id = eGroupRegisters.EstimatedCellsWeights_3590X;
                    }
                    else if (group_id == eGroupRegisters.LoadDistribution)
                    {
                        group_id = eGroupRegisters.LoadDistribution_3590X;
                    }
                    else if (group_id == eGroupRegisters.UnbalanceConfig)
                    {
                        group_id = eGroupRegisters.UnbalanceConfig_3590X;
                    }
                }
            }

            switch (group_id)
            {

                case eGroupRegisters.OperativemodeDigital:
                case eGroupRegisters.Operativemode: //Operative mode
                    if (b_conv)
                    {
                        // 3590X operative mode layout: word 0 is the platform count, word 1 holds
                        // flags (0x8000 when param is a true bool), then one channel count per
                        // platform. The buffer is sized from MaxPlatformsNum, so the words of
                        // unused platforms stay 0; four possible platforms give 12 bytes.
                        regs = new byte[4 + 2 * _ScaleData.MaxPlatformsNum];

                        int index = 0;
                        int num = _ScaleData.PlatformsNum;
                        index = StoreWordInArray(regs, index, num);

                        num = 0;
                        // param counts only when it is a boxed bool; any other type, or null,
                        // leaves the flag clear.
                        if (param != null && param.GetType() == typeof(bool))
                        {
                            bool tare_emu = (bool)param;
                            if (tare_emu)
                            {
                                num |= OUTPUT_STATUS_RELAY16_MASK;
                            }
                        }
                        index = StoreWordInArray(regs, index, num);

                        for (int i = 0; i < _ScaleData.PlatformsNum; i++)
                        {
                            num = _ScaleData.GetPlatform(i).ChannelsNum;
                            index = StoreWordInArray(regs, index, num);
                        }
                    }
                    else
                    {
                        // Other boards use two words, or three when channels are digital so that
                        // the digital cell type can follow.
                        if (_ScaleData.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                        {
                            regs = new byte[6];
                        }
                        else
                        {
                            regs = new byte[4];
                        }

                        // With several platforms or a single channel, the first word is 2 (0 in
                        // Scale mode), followed by the platform count. Otherwise it is 1, followed
                        // by the channel count and, for digital channels, the cell type. Example:
                        // one platform with four analog channels gives 00 01 00 04.
                        if (_ScaleData.PlatformsNum > 1 || _ScaleData.ChannelsNum == 1)
                        {
                            int num = 2;
                            if (_ScaleData.Operativemode == TallaLin.Scale.eOperativeMode.Scale)
                            {
                                num = 0;
                            }
                            int index = 0;
                            index = StoreWordInArray(regs, index, num);
                            num = _ScaleData.PlatformsNum;
                            index = StoreWordInArray(regs, index, num);
                        }
                        else
                        {
                            int num = 1;
                            int index = 0;
                            index = StoreWordInArray(regs, index, num);
                            num = _ScaleData.ChannelsNum;
                            index = StoreWordInArray(regs, index, num);

                            if (_ScaleData.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                            {
                                num = _ScaleData.DigitalCellsType;
                                StoreWordInArray(regs, index, num);
                            }
                        }
                        // A true bool param sets the byte 0x80 at position 2 (two-word layout) or
                        // 4 (three-word layout), which adds 0x8000 to the second or third
                        // big-endian word. Example: 00 01 00 04 becomes 00 01 80 04.
                        if (param != null && param.GetType() == typeof(bool))
                        {
                            bool tare_emu = (bool)param;
                            if (tare_emu)
                            {
                                if (_ScaleData.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                                {
                                    regs[4] |= Convert.ToByte(0x00000080);
                                }
                                else
                                {
                                    regs[2] |= Convert.ToByte(0x00000080);
                                }
                            }
                        }
                    }
                    break;

                case eGroupRegisters.Metrologic: //Metrologic
                    // The buffer is sized from the table entry at the enum's index, which relies
                    // on the table being in enum order. Fields are written in the order SetData's
                    // Metrologic case reads them: unit, two divisions, decimals, then the
                    // capacities as double words.
                    int len = DGT4XGroupRegisters[(int)eGroupRegisters.Metrologic].NumRegisters; //value required 4X
                    regs = new byte[len * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i1 = 0;
                    int num1 = (int)_ScaleData.Unit;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.RangeValues[0].Division;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.RangeValues[1].Division;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.Decimals;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.RangeValues[0].Capacity;
                    i1 = StoreDWordInArray(regs, i1, num1);
                    num1 = _ScaleData.RangeValues[1].Capacity;
                    i1 = StoreDWordInArray(regs, i1, num1);
                    num1 = _ScaleData.AlphaTrimmedFilterIndex;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.SelectedRate;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.AlphaTrimmedFilter.MovingAverageWindow;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.AlphaTrimmedFilter.MovingAverageAverage;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.AlphaTrimmedFilter.MovinAveragePit;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = (int)_ScaleData.AutoZeromode;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = (int)_ScaleData.AutoZeroPerc;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = (int)_ScaleData.ZeroPerc;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.ZeroTrackingDivisions;
                    i1 = StoreWordInArray(regs, i1, num1);
                    num1 = _ScaleData.StabilityDivisions;
                    i1 = StoreWordInArray(regs, i1, num1);
                    // The gravity words are written minus GRAVITY_OFFSET, the inverse of the
                    // decode, so a value read and written back is unchanged.
                    int calibration_gravity = _ScaleData.CalibrationGravity;
                    calibration_gravity -= TallaLin.Scale.Platform.GRAVITY_OFFSET;
                    num1 = calibration_gravity;
                    i1 = StoreWordInArray(regs, i1, num1);
                    calibration_gravity = _ScaleData.UseGravity;
                    calibration_gravity -= TallaLin.Scale.Platform.GRAVITY_OFFSET;
                    num1 = calibration_gravity;
                    i1 = StoreWordInArray(regs, i1, num1);
                    break;

                case eGroupRegisters.Metrologic_3590X: //Metrologic
                    // Same sequence with a third division and a third capacity, giving 46 bytes
                    // for the 23-register group.
                    int len_1_3590x = DGT4XGroupRegisters[(int)eGroupRegisters.Metrologic_3590X].NumRegisters; //value required 4X
                    regs = new byte[len_1_3590x * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i1_3590x = 0;
                    int num1_3590x = (int)_ScaleData.Unit;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.RangeValues[0].Division;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.RangeValues[1].Division;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.RangeValues[2].Division;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.Decimals;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.RangeValues[0].Capacity;
                    i1_3590x = StoreDWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.RangeValues[1].Capacity;
                    i1_3590x = StoreDWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.RangeValues[2].Capacity;
                    i1_3590x = StoreDWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.AlphaTrimmedFilterIndex;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.SelectedRate;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.AlphaTrimmedFilter.MovingAverageWindow;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.AlphaTrimmedFilter.MovingAverageAverage;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.AlphaTrimmedFilter.MovinAveragePit;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = (int)_ScaleData.AutoZeromode;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = (int)_ScaleData.AutoZeroPerc;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = (int)_ScaleData.ZeroPerc;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.ZeroTrackingDivisions;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    num1_3590x = _ScaleData.StabilityDivisions;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    int calibration_gravity_3590x = _ScaleData.CalibrationGravity;
                    calibration_gravity_3590x -= TallaLin.Scale.Platform.GRAVITY_OFFSET;
                    num1_3590x = calibration_gravity_3590x;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    calibration_gravity_3590x = _ScaleData.UseGravity;
                    calibration_gravity_3590x -= TallaLin.Scale.Platform.GRAVITY_OFFSET;
                    num1_3590x = calibration_gravity_3590x;
                    i1_3590x = StoreWordInArray(regs, i1_3590x, num1_3590x);
                    break;

                case eGroupRegisters.Metrologic2: //Metrologic par 2
                    // Metrologic2 and Metrologic3 write their fields in the order SetData reads
                    // them: three words for Metrologic2 and one for Metrologic3.
                    int len2 = DGT4XGroupRegisters[(int)eGroupRegisters.Metrologic2].NumRegisters; //value required 4X
                    regs = new byte[len2 * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i2 = 0;
                    int num2 = _ScaleData.ZeroTrackingSpeed;
                    i2 = StoreWordInArray(regs, i2, num2);
                    num2 = _ScaleData.StabilityDetectionTime;
                    i2 = StoreWordInArray(regs, i2, num2);
                    num2 = _ScaleData.StabilityFilterTime;
                    i2 = StoreWordInArray(regs, i2, num2);
                    break;

                case eGroupRegisters.Metrologic3: //Metrologic par 3            
                    int len3 = DGT4XGroupRegisters[(int)eGroupRegisters.Metrologic3].NumRegisters; //value required 4X
                    regs = new byte[len3 * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i3 = 0;
                    int num3 = _ScaleData.StabilityFilterUnlockDivisions;
                    i3 = StoreWordInArray(regs, i3, num3);
                    break;

                case eGroupRegisters.PeakFilter: //Advanced Weighing
                case eGroupRegisters.PeakFilter_3590X:
                    // The length comes from the actual group id, so the plain and 3590X peak
                    // filter groups (5 registers each) each use their own table entry.
                    int lenPeak = DGT4XGroupRegisters[(int)group_id].NumRegisters; //value required 4X
                    regs = new byte[lenPeak * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int ipeak = 0;
                    int numpeak = _ScaleData.PeakFilterValue.LockDivisions;
                    ipeak = StoreWordInArray(regs, ipeak, numpeak);
                    numpeak = _ScaleData.PeakFilterValue.LockTime;
                    ipeak = StoreWordInArray(regs, ipeak, numpeak);
                    numpeak = _ScaleData.PeakFilterValue.PeakDivisions;
                    ipeak = StoreWordInArray(regs, ipeak, numpeak);
                    numpeak = _ScaleData.PeakFilterValue.LockedDivisions;
                    ipeak = StoreWordInArray(regs, ipeak, numpeak);
                    numpeak = _ScaleData.PeakFilterValue.PeakTime;
                    ipeak = StoreWordInArray(regs, ipeak, numpeak);
                    break;

                case eGroupRegisters.Calibration: //Calibration                   
                    int len_1 = DGT4XGroupRegisters[(int)eGroupRegisters.Calibration].NumRegisters; //value required 4X
                    regs = new byte[len_1 * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i_c = 0;
                    // Calibration bytes: the point count, the weights of points 1 to 3, then the
                    // ADC counts of points 0 to 3, each 32-bit; point 0's weight is never sent. 2
                    // + 12 + 16 = 30 bytes, the group's 15 registers.
                    int num_c = _ScaleData.NumCalibrationPoints;
                    i_c = StoreWordInArray(regs, i_c, num_c);

                    for (int j = 1; j <= 3; j++)
                    {
                        num_c = _ScaleData.CalibPoints[j].Weight;
                        i_c = StoreDWordInArray(regs, i_c, num_c);
                    }
                    for (int k = 0; k <= 3; k++)
                    {
                        num_c = _ScaleData.CalibPoints[k].Adc;
                        i_c = StoreDWordInArray(regs, i_c, num_c);
                    }
                    break;

                case eGroupRegisters.CalibrationEx: //Calibration extended
                    int len_2 = DGT4XGroupRegisters[(int)eGroupRegisters.CalibrationEx].NumRegisters; //value required 4X
                    regs = new byte[len_2 * 2];
                    Array.Clear(regs, 0, regs.Length);
                    // Points 4 to 8: five weights, then five ADC counts, 40 bytes for the 20
                    // registers.
                    int j_1 = 0;

                    for (int i_1 = 4; i_1 <= 8; i_1++)
                    {
                        int num_1 = _ScaleData.CalibPoints[i_1].Weight;
                        j_1 = StoreDWordInArray(regs, j_1, num_1);
                    }
                    for (int k = 4; k <= 8; k++)
                    {
                        int num_1 = _ScaleData.CalibPoints[k].Adc;
                        j_1 = StoreDWordInArray(regs, j_1, num_1);
                    }
                    break;

                case eGroupRegisters.Calibration_3590X: //Calibration
                    int len_1_3590x_1 = DGT4XGroupRegisters[(int)eGroupRegisters.Calibration_3590X].NumRegisters; //value required 4X
                    regs = new byte[len_1_3590x_1 * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i_3590x = 0;
                    // 3590X calibration: the count, the weights of points 1 to 8, then the ADC
                    // counts of points 0 to 8. This puts point 0's ADC right after the weights, as
                    // SetData expects. 2 + 32 + 36 = 70 bytes.
                    int num_3590x = _ScaleData.NumCalibrationPoints;
                    i_3590x = StoreWordInArray(regs, i_3590x, num_3590x);

                    for (int j = 1; j <= 8; j++)
                    {
                        num_3590x = _ScaleData.CalibPoints[j].Weight;
                        i_3590x = StoreDWordInArray(regs, i_3590x, num_3590x);
                    }
                    for (int k = 0; k <= 8; k++)
                    {
                        num_3590x = _ScaleData.CalibPoints[k].Adc;
                        i_3590x = StoreDWordInArray(regs, i_3590x, num_3590x);
                    }
                    break;

                case eGroupRegisters.Equalization: //Equalization
                case eGroupRegisters.Equalization_3590X:
                    // Both equalization groups size the buffer from the Equalization entry (32
                    // registers, 64 bytes) and write len4 / 2 = 16 coefficients. The bytes of each
                    // float from BitConverter.GetBytes, in host order, are written in reverse into
                    // its four bytes, giving the high-word-first layout SetData decodes.
                    int len4 = DGT4XGroupRegisters[(int)eGroupRegisters.Equalization].NumRegisters; //value required 4X
                    regs = new byte[len4 * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i4 = 0;

                    int num_data = len4 / 2;
                    for (int j = 0; j < num_data; j++)
                    {
                        float coeff = _ScaleData.EquCoeff[j];
                        byte[] ba_value = BitConverter.GetBytes(coeff);
                        int i5 = i4 + 3;
                        for (int k = 0; k < 4; k++)
                        {
                            regs[i5] = ba_value[k];
                            i5--;
                        }
                        i4 += 4;
                    }
                    break;

                case eGroupRegisters.RateAtFilter: //Rate and alpha trimmed filter
                case eGroupRegisters.RateAtFilter_3590X:
                    // Both rate groups take their length from the RateAtFilter entry, and both
                    // have 5 registers. The rate word written here comes from ExternRate.
                    int len4_1 = DGT4XGroupRegisters[(int)eGroupRegisters.RateAtFilter].NumRegisters; //value required 4X
                    regs = new byte[len4_1 * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i4_1 = 0;
                    int num4_1 = _ScaleData.AlphaTrimmedFilterIndex;
                    i4_1 = StoreWordInArray(regs, i4_1, num4_1);
                    num4_1 = _ScaleData.ExternRate;
                    i4_1 = StoreWordInArray(regs, i4_1, num4_1);
                    num4_1 = _ScaleData.AlphaTrimmedFilter.MovingAverageWindow;
                    i4_1 = StoreWordInArray(regs, i4_1, num4_1);
                    num4_1 = _ScaleData.AlphaTrimmedFilter.MovingAverageAverage;
                    i4_1 = StoreWordInArray(regs, i4_1, num4_1);
                    num4_1 = _ScaleData.AlphaTrimmedFilter.MovinAveragePit;
                    i4_1 = StoreWordInArray(regs, i4_1, num4_1);
                    break;

                case eGroupRegisters.Filters: //Filters
                case eGroupRegisters.Filters_3590X:
                    // Each ADC filter becomes a code/value pair chosen by its Id: LP gives code 1
                    // and the cut-off times 10, NT gives code 4 and the cut-off times 10, KL gives
                    // code 5 and R times 100, all rounded by adding 0.5. Example: a 12.5 low-pass
                    // becomes 00 01 00 7D. An unrecognised Id writes a 0/0 pair.
                    int lenFilters = DGT4XGroupRegisters[(int)group_id].NumRegisters; //value required 4X
                    regs = new byte[lenFilters * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i5_1 = 0;

                    if (_ScaleData.AdcFilter != null && _ScaleData.AdcFilter.Count > 0)
                    {
                        for (int k = 0; k < _ScaleData.AdcFilter.Count; k++)
                        {
                            int f_code = 0;
                            int f_value = 0;
                            string f_name = _ScaleData.AdcFilter[k].Id;
                            switch (f_name)
                            {
                                case "LP":
                                    f_code = 1;
                                    double fcut = ((TallaLin.Filters.FilterIIRLowPass)_ScaleData.AdcFilter[k]).Fcut;
                                    f_value = (int)(fcut * 10 + 0.5);
                                    break;

                                case "NT":
                                    f_code = 4;
                                    double notch_fcut = ((TallaLin.Filters.FilterIIRNotch)_ScaleData.AdcFilter[k]).Fcut;
                                    f_value = (int)(notch_fcut * 10 + 0.5);
                                    break;

                                case "KL":
                                    f_code = 5;
                                    double kalman_r = ((TallaLin.Filters.FilterKalman)_ScaleData.AdcFilter[k]).Kalman_R;
                                    f_value = (int)(kalman_r * 100 + 0.5);
                                    break;
                            }
                            i5_1 = StoreWordInArray(regs, i5_1, f_code);
                            i5_1 = StoreWordInArray(regs, i5_1, f_value);
                        }
                    }
                    break;

                case eGroupRegisters.AppFilters: //AppFilters
                    // AppFilters encodes the Filter list with the same Ids and codes as the ADC
                    // filters above.
                    int len5 = DGT4XGroupRegisters[(int)eGroupRegisters.AppFilters].NumRegisters; //value required 4X
                    regs = new byte[len5 * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i6 = 0;

                    if (_ScaleData.Filter != null && _ScaleData.Filter.Count > 0)
                    {
                        for (int j = 0; j < _ScaleData.Filter.Count; j++)
                        {
                            int f_code = 0;
                            int f_value = 0;
                            string f_name = _ScaleData.Filter[j].Id;
                            switch (f_name)
                            {
                                case "LP":
                                    f_code = 1;
                                    double fcut = ((TallaLin.Filters.FilterIIRLowPass)_ScaleData.Filter[j]).Fcut;
                                    f_value = (int)(fcut * 10 + 0.5);
                                    break;

                                case "NT":
                                    f_code = 4;
                                    double notch_fcut = ((TallaLin.Filters.FilterIIRNotch)_ScaleData.Filter[j]).Fcut;
                                    f_value = (int)(notch_fcut * 10 + 0.5);
                                    break;

                                case "KL":
                                    f_code = 5;
                                    double kalman_r = ((TallaLin.Filters.FilterKalman)_ScaleData.Filter[j]).Kalman_R;
                                    f_value = (int)(kalman_r * 100 + 0.5);
                                    break;
                            }
                            i6 = StoreWordInArray(regs, i6, f_code);
                            i6 = StoreWordInArray(regs, i6, f_value);
                        }
                    }
                    break;

                case eGroupRegisters.CheckSettings: //Check settings
                case eGroupRegisters.CheckSettingsExt:
                    // Values are scaled back to integers with platform 0's decimals and rounded by
                    // adding 0.5. Dynamic zero uses one more decimal and rounds away from zero, so
                    // negative values also round to the nearest integer. Example: threshold 15.00
                    // at 2 decimals is stored as 1500, and dynamic zero -0.125 as -125.
                    int lenCk = DGT4XGroupRegisters[(int)group_id].NumRegisters; //value required 4X
                    regs = new byte[lenCk * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int ick = 0;
                    int ickn = (int)_ScaleData.CheckSettingsValue.CheckMode;
                    ick = StoreWordInArray(regs, ick, ickn);
                    int iz = (int)(_ScaleData.CheckSettingsValue.ThresholdLevel * Math.Pow(10, _ScaleData.GetPlatform(0).Decimals) + 0.5);
                    ick = StoreDWordInArray(regs, ick, iz);
                    iz = (int)(_ScaleData.CheckSettingsValue.DynamicZero * Math.Pow(10, _ScaleData.GetPlatform(0).Decimals + 1) + (_ScaleData.CheckSettingsValue.DynamicZero >= 0 ? 0.5 : -0.5));
                    ick = StoreDWordInArray(regs, ick, iz);
                    int sc = _ScaleData.CheckSettingsValue.SettingCounter;
                    ick = StoreWordInArray(regs, ick, sc);
                    int mc = _ScaleData.CheckSettingsValue.MeasuringCounter;
                    ick = StoreWordInArray(regs, ick, mc);
                    iz = (int)(_ScaleData.CheckSettingsValue.ToleranceBand * Math.Pow(10, _ScaleData.GetPlatform(0).Decimals) + 0.5);
                    ick = StoreDWordInArray(regs, ick, iz);
                    iz = (int)(_ScaleData.CheckSettingsValue.Factor * 1000000 + 0.5);
                    ick = StoreDWordInArray(regs, ick, iz);
                    int achc = _ScaleData.CheckSettingsValue.AutoResetWeighsCounter;
                    ick = StoreWordInArray(regs, ick, achc);

                    // The extended fields follow in SetData's order. The buffer already has room
                    // for them because its length comes from the CheckSettingsExt entry.
                    if (group_id == eGroupRegisters.CheckSettingsExt)
                    {
                        int iswrm = (int)_ScaleData.CheckSettingsValue.StartWeightRefMode;
                        ick = StoreWordInArray(regs, ick, iswrm);
                        int iswsa = _ScaleData.CheckSettingsValue.StartWeightRefSettingCounter;
                        ick = StoreWordInArray(regs, ick, iswsa);
                        int iswma = _ScaleData.CheckSettingsValue.StartWeightRefMeasuringCounter;
                        ick = StoreWordInArray(regs, ick, iswma);
                        iz = (int)(_ScaleData.CheckSettingsValue.AutoZeroRange * Math.Pow(10, _ScaleData.GetPlatform(0).Decimals) + 0.5);
                        ick = StoreDWordInArray(regs, ick, iz);
                        int iaz = _ScaleData.CheckSettingsValue.AutoZeroTime;
                        ick = StoreWordInArray(regs, ick, iaz);
                    }
                    break;

                case eGroupRegisters.UnbalanceConfig:
                case eGroupRegisters.UnbalanceConfig_3590X: //Unbalance
                    // Only the three shared limits are written, taken from platform 0 as
                    // hundredths rounded by adding 0.5 (2.5 becomes 250). The per-cell stored
                    // unbalance registers in the rest of the buffer stay zero.
                    int len_3590x_unb = DGT4XGroupRegisters[(int)group_id].NumRegisters; //value required 4X
                    regs = new byte[len_3590x_unb * 2];
                    Array.Clear(regs, 0, regs.Length);
                    int i_3590x_unb = 0;
                    int num_3590x_unb = (int)(_ScaleData.GetPlatform(0).MaxCellUnbalance * 100 + 0.5);
                    i_3590x_unb = StoreWordInArray(regs, i_3590x_unb, num_3590x_unb);
                    num_3590x_unb = (int)(_ScaleData.GetPlatform(0).MaxZeroCellUnbalance * 100 + 0.5);
                    i_3590x_unb = StoreWordInArray(regs, i_3590x_unb, num_3590x_unb);
                    num_3590x_unb = _ScaleData.GetPlatform(0).UnbalanceAlarmTime;
                    i_3590x_unb = StoreWordInArray(regs, i_3590x_unb, num_3590x_unb);
                    break;
            }

            // A positive max_regs cuts the encoded bytes to that many registers, for writing a
            // long group in slices. Example: Calibration_3590X's 70 bytes with max_regs 16 keep
            // the first 32.
            if (max_regs > 0 && regs != null)
            {
                if(regs.Length > (2 * max_regs))
                {
                    regs = regs.Take(2 * max_regs).ToArray();
                }
            }
            return regs;
        }

        /// <summary>
        /// Convert the enum value in modbus command value
        /// </summary>
        /// <param name="command">Command to be converted</param>
        /// <returns>the modbus command value</returns>
        int GetCommandValue(eCommand command)
        {
            // Converts eCommand codes to the codes 3590X boards use. On other boards, or before
            // the board is known, the eCommand value is sent unchanged. Example: SwitchScale1 is 6
            // in eCommand but 5 on 3590X, and ReadAlibiMemory 30 becomes 10.
            if (_ScaleData.HwInfoData.ScaleBoard != null)
            {
                if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                {
                    switch (command)
                    {
                        case eCommand.SwitchScale1:
                            return (int)eCommand_3590X.SwitchScale1;

                        case eCommand.SwitchScale2:
                            return (int)eCommand_3590X.SwitchScale2;

                        case eCommand.SwitchScale3:
                            return (int)eCommand_3590X.SwitchScale3;

                        case eCommand.SwitchScale4:
                            return (int)eCommand_3590X.SwitchScale4;

                        case eCommand.ReadAlibiMemory:
                            return (int)eCommand_3590X.ReadAlibiMemory;

                        case eCommand.StoreAlibiMemory:
                            return (int)eCommand_3590X.StoreAlibiMemory;

                        // These commands have the same code in both enums: Zero to PresetTare are
                        // 1 to 3, and ReadCalibration to ZeroCalibration are 35 to 39.
                        case eCommand.Zero:
                        case eCommand.Tare:
                        case eCommand.PresetTare:
                        case eCommand.ReadCalibration:
                        case eCommand.WriteCalibration:
                        case eCommand.PointAcquisition:
                        case eCommand.AbortCalibration:
                        case eCommand.ZeroCalibration:
                            return (int)command;

                        // These, and any command not listed, leave the switch and are sent with
                        // their eCommand value.
                        case eCommand.Free4:
                        case eCommand.Free5:
                        case eCommand.None:
                        case eCommand.RestartIndicator:
                            break;
                    }
                }
            }

            return (int)command;
        }

        /// <summary>
        /// Convert the command code in the enum value of the command
        /// </summary>
        /// <param name="cmd">Command code to be converted</param>
        /// <returns>the enum value of the command</returns>
        eCommand TranslateCommand(int cmd)
        {
            // Inverse of GetCommandValue for codes read back from the indicator: on 3590X boards,
            // code 5 becomes SwitchScale1 and code 10 becomes ReadAlibiMemory. Codes that are the
            // same in both enums, and any unlisted code, are cast directly, giving the eCommand
            // member with that number.
            if (_ScaleData.HwInfoData.ScaleBoard != null)
            {
                if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                {
                    switch (cmd)
                    {
                        case (int)eCommand_3590X.SwitchScale1:
                            return eCommand.SwitchScale1;

                        case (int)eCommand_3590X.SwitchScale2:
                            return eCommand.SwitchScale2;

                        case (int)eCommand_3590X.SwitchScale3:
                            return eCommand.SwitchScale3;

                        case (int)eCommand_3590X.SwitchScale4:
                            return eCommand.SwitchScale4;

                        case (int)eCommand_3590X.ReadAlibiMemory:
                            return eCommand.ReadAlibiMemory;

                        case (int)eCommand_3590X.StoreAlibiMemory:
                            return eCommand.StoreAlibiMemory;

                        case (int)eCommand_3590X.None:
                        case (int)eCommand_3590X.Zero:
                        case (int)eCommand_3590X.Tare:
                        case (int)eCommand_3590X.PresetTare:
                        case (int)eCommand_3590X.ReadCalibration:
                        case (int)eCommand_3590X.WriteCalibration:
                        case (int)eCommand_3590X.PointAcquisition:
                        case (int)eCommand_3590X.AbortCalibration:
                        case (int)eCommand_3590X.SwitchRemoteScale:
                        case (int)eCommand_3590X.ZeroCalibration:
                            return (eCommand)cmd;
                    }
                }
            }

            return (eCommand)cmd;
        }

        public override byte[] Send(string cmd)
        {
            // Delegates to the two-argument overload with no parameters.
            return Send(cmd, null);
        }
        /// <summary>
        /// Modbus has no text commands (frames come from GetDataFrame/GetCommandFrame): every name is
        /// unknown, so like the other protocols this clears the receive state and returns null.
        /// </summary>
        public override byte[] Send(string cmd, object[] parameters)
        {
            _RxIndex = 0;
            _LastAnswer = null;
            return null;
        }

        /// <summary>
        /// Built up a command frame
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="param">Parameters required. Not all commands need the parameters</param>
        /// <returns>the modbus frame of the command</returns>
        public byte[] GetCommandFrame(eCommand command, int[] param = null)
	    {
            _TimeDelimitedTmr.Enabled = false;
		    _RxIndex = 0;
		    _LastAnswer = null;

		    // num_regs counts bytes, not registers: two for the command word plus four per
		    // parameter, halved when the frame is built. Example: Tare with one parameter 1000
		    // gives the 6 bytes 00 02 00 00 03 E8, written as 3 registers.
		    int num_regs = 2;
		    if(param != null && param.Length != 0)
		    {
			    num_regs += param.Length * 4;
		    }
		    byte[] regs = new byte[num_regs];
		    int i = 0;	
		    // The code is converted for the board first, then written as one register, high byte
		    // first.
		    int cmd = GetCommandValue(command);
		    regs[i++] = (byte)(cmd/256);
		    regs[i++] = (byte)(cmd%256);

		    if(param != null && param.Length != 0)
		    {
			    for(int j=0;j<param.Length;j++)
			    {
				    // Each parameter is a 32-bit value written big-endian across two registers, so
				    // negative values go out in two's complement.
				    regs[i++] = (byte)((param[j]>>24)&0xFF);
				    regs[i++] = (byte)((param[j]>>16)&0xFF);
				    regs[i++] = (byte)((param[j]>>8)&0xFF);
				    regs[i++] = (byte)(param[j]&0xFF);
			    }
		    }

            // Positions 29 and 31 of DGT4XGroupRegisters are the Command and Command_3590X
            // entries, so 3590X boards receive commands at 40001 instead of 40232. The answer is
            // checked by ProcessDataFrame or GetPresetRegsResult given the same register count, 1
            // + 2 per parameter.
            int pos = 29;
            if (_ScaleData.HwInfoData.ScaleBoard != null)
            {
                if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                {
                    pos = 31;
                }
            }

            return _Modbus.PresetMultipleRegistersFrame(DGT4XGroupRegisters[pos].StartRegister, num_regs / 2, regs);
	    }

        public bool GetPresetRegsResult(eGroupRegisters group_registers, byte[] frame, int frame_len, int sent_regs = 0, int offset = 0)
	    {
            // Checks a preset-multiple-registers answer for any group. The remapping matches
            // ProcessDataFrame's, except that Weights is not renamed.
            if (_ScaleData.HwInfoData.ScaleBoard != null)
            {
                if (_ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X || _ScaleData.HwInfoData.ScaleBoard.BoardId == Hardware.Boards.eHwId.HW_3590X_4ADC)
                {
                    if (group_registers == eGroupRegisters.Command)
                    {
                        group_registers = eGroupRegisters.Command_3590X;
                    }
                    else if (group_registers == eGroupRegisters.CommandStatus)
                    {
                        group_registers = eGroupRegisters.CommandStatus_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Operativemode)
                    {
                        group_registers = eGroupRegisters.ScalesConfig_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Metrologic)
                    {
                        group_registers = eGroupRegisters.Metrologic_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Calibration)
                    {
                        group_registers = eGroupRegisters.Calibration_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Filters)
                    {
                        group_registers = eGroupRegisters.Filters_3590X;
                    }
                    else if (group_registers == eGroupRegisters.WeightsDepCh)
                    {
                        group_registers = eGroupRegisters.WeightsDepCh_3590X;
                    }
                    else if (group_registers == eGroupRegisters.PeakFilter)
                    {
                        group_registers = eGroupRegisters.PeakFilter_3590X;
                    }
                    else if (group_registers == eGroupRegisters.RateAtFilter)
                    {
                        group_registers = eGroupRegisters.RateAtFilter_3590X;
                    }
                    else if (group_registers == eGroupRegisters.Equalization)
                    {
                        group_registers = eGroupRegisters.Equalization_3590X;
                    }
                    else if (group_registers == eGroupRegisters.EstimatedCellsWeights)
                    {
                        group_registers = eGroupRegisters.EstimatedCellsWeights_3590X;
                    }
                    else if (group_registers == eGroupRegisters.LoadDistribution)
                    {
                        group_registers = eGroupRegisters.LoadDistribution_3590X;
                    }
                    else if (group_registers == eGroupRegisters.UnbalanceConfig)
                    {
                        group_registers = eGroupRegisters.UnbalanceConfig_3590X;
                    }
                }
            }
		
		    if(group_registers >= eGroupRegisters.First && group_registers < eGroupRegisters.NumGroups)
		    {
			    GroupRegisters g = null;
			    for (int i=0; i<DGT4XGroupRegisters.Length; i++)
			    {
				    if (DGT4XGroupRegisters[i].Id == (int)group_registers)
				    {
					    g = DGT4XGroupRegisters[i];
					    break;
				    }
			    }

			    if(g != null)
			    {
				    int start_reg = g.StartRegister;
				    int num_regs = g.NumRegisters;
				    // sent_regs replaces the group size and offset shifts the start, so a sliced
				    // write is checked with the same values that built it. For command frames,
				    // sent_regs should be the command's register count.
				    if(sent_regs != 0)
				    {
					    num_regs = sent_regs;
				    }
				    return _Modbus.CheckPresetMultipleRegistersAnswer(frame, frame_len, start_reg+offset, num_regs);
			    }
		    }
            
            return false;
	    }

	    public int ReceivedCommands(uint cmd_status)
	    {
		    // The low four bits of the status word count accepted commands modulo 16. Example:
		    // 0x0515 gives 5.
		    return (int)(cmd_status&0x000F);
	    }

	    public int ReceivedCommandsPlus1(uint cmd_status)
	    {
		    // The count expected after one more accepted command, wrapping after 15: 5 gives 6,
		    // and 15 gives 0.
		    int n_cmd = (int)(cmd_status&0x000F);
		    n_cmd++;
		    if(n_cmd > 15)
		    {
			    n_cmd = 0;
		    }
		    return n_cmd;
	    }

	    public eCommandResult CommandResult(uint cmd_status)
	    {
		    // Bits 4 to 7 hold the result of the last command, cast to eCommandResult: 0x0515
		    // gives 1, ExceptionCommandWrong. Values above 4 have no named member.
		    int n_res = (int)((cmd_status>>4)&0x000F);
            return (eCommandResult)n_res;
	    }

	    public int LastReceivedCommand(uint cmd_status)
	    {
		    // Bits 8 and up are the last command code, passed through TranslateCommand. Example:
		    // 0x0515 gives code 5, which on a 3590X board becomes SwitchScale1 (6); on other
		    // boards it stays 5.
		    int cmd = (int)(cmd_status>>8);
		    int rcmd = (int)TranslateCommand(cmd);
		    return rcmd;
	    }
    }
}
