/*
 * Keeps the state of a Modbus communication state machine as an enum and runs a command handshake
 * with a device. The base-class overrides translate generic states into this enum, writing either
 * the current state or the requested state, and answer questions about which group of states the
 * machine is in. A command runs in a fixed order. PrepeareCommand stores the command and moves to
 * ReadCommandStatusPre. For each status word the caller reads, it passes the word to ManageCommand
 * and then sets ComState to the state that comes back: the command's own state, then
 * ReadCommandStatusPost, then the final state or CommandError. The pending command lives in a
 * single CommandManagement object, which is dropped on success or by ClearCommand.
 */
namespace XSpeedTool
{
    class CommunicationManagerModbus : BaseCommunicationManager
    {
        /// <summary>
        /// The values run without gaps from Invalid (-1) up to NumStates. The range checks in
        /// SetState, SetRequestState and SetNextState accept any value from -1 to NumStates - 1.
        /// </summary>
        public enum eComState : int
        {
            Invalid = -1,
            WaitStart = 0,
            GetHwSwData1 = 1,
            GetHwSwData2 = 2,
            GetHwSwData3 = 3,
            GetHwSwData4 = 4,
            GetOperativeMode = 5,
            GetStartupCalibStatus = 6,
            CancelCalibrationStartUp = 7,
            SelectPlatform = 8,
            GetMetrologic = 9,
            GetMetrologic2 = 10,
            GetMetrologic3 = 11,
            GetCalibration = 12,
            GetCalibrationEx = 13,
            GetFilters = 14,
            GetAppFilters = 15,
            GetCheckSettings = 16,
            GetCheckSettingsExt = 17,
            GetPeakFilter = 18,
            GetCellData = 19,
            GetCellDataOnly = 20,
            GetEqualization = 21,
            GetDisplacementConfig = 22,
            GetDigitalCells = 23,
            GetWeights = 24,
            PrepareGetFilters = 25,
            PrepareSetFilters = 26,
            GetRateAtFilters = 27,
            GetFiltersOnly = 28,
            GetCalibStatus = 29,
            GetCalibrationPoints = 30,
            GetCalibrationPointsEx = 31,
            ContRx = 32,
            StopContSend = 33,
            StoppingContSend = 34,
            SaveConfig = 35,
            SaveConfigOpMode = 36,
            SavedConfigOpMode = 37,
            ReadZero = 38,
            ZeroScale = 39,
            TareScale = 40,
            GetCheckWeight = 41,
            SwitchingProt = 42,
            MakeDefault = 43,
            RestoreBaudrate = 44,
            RestoreBaudRateCommand = 45,
            ReadCommandStatusPre = 46,
            ReadCommandStatusPost = 47,
            CommandError = 48,
            StartCapturePoint = 49,
            CapturingPoint = 50,
            StartZeroCalib = 51,
            ZeroCalibrating = 52,
            ChangeScale1 = 53,
            ChangeScale2 = 54,
            ChangeScale3 = 55,
            ChangeScale4 = 56,
            TheoreticalCalibration = 57,
            TheoreticalCalibrationUnderway = 58,
            PrepareSetCheckSettings = 59,
            ReadCheckWeighs = 60,
            ResetCheckWeighs = 61,
            ReadLoadCellsWeights = 62,
            ReadLoadCellsLoadings = 63,
            ReadLoadCellsStatus = 64,
            SetBaudRateConnection = 65,
            BaudRateSet = 66,
            StartStoreLoads = 67,
            StoringLoads = 68,
            SaveAfterStoreLoads = 69,
            SavedAfterStoreLoads = 70,
            StartEqualization = 71,
            Equalizing = 72,
            ChannelEqualization = 73,
            GetHwSwData1Test = 74,
            RebootIndicator = 75,
            ReadCheckBufferedWeighs = 76,
            ClearCheckBufferedWeighs = 77,
            ReceiveSetup = 78,
            SetOperativeMode = 79,
            SetOperativeModeOnly = 80,
            WaitAfterOpModeSetting = 81,
            WaitAfterOpModeSettingOnly = 82,
            SelectPlatformForWrite = 83,
            SelectPlatformForWriteCalib = 84,
            SelectPlatformForFilters = 85,
            SelectPlatformForFiltersWrite = 86,
            SelectPlatformForCancelCalib = 87,
            SetMetrologic = 88,
            SetMetrologic2 = 89,
            SetMetrologic3 = 90,
            SetMetrologicForCalib = 91,
            SetCalibration = 92,
            SetCalibrationEx = 93,
            SetCalibrationForCalib = 94,
            SetCalibrationForCalibEx = 95,
            SetEqualization = 96,
            SetFilters = 97,
            SetPeakFilter = 98,
            SetDisplacementConfig = 99,
            SetRateAtFilter = 100,
            SetFiltersOnly = 101,
            SetFiltersBeforeCheck = 102,
            SaveCalib = 103,
            WaitAfterSave = 104,
            WaitAfterSaveOpMode = 105,
            CalibSaved = 106,
            CheckCalib = 107,
            AbortCalib = 108,
            AbortedCalib = 109,
            SaveCalibForRateAtFilter = 110,
            WaitAfterSaveForRateAtFilter = 111,
            CalibSavedForRateAtFilter = 112,
            ChangeScale = 113,
            ChangedScale = 114,
            StartScaleCalib = 115,
            StartSingleScaleSetting = 116,
            SetRateAtFilterCheck = 117,
            SetCheckFilters = 118,
            SetCheckSettings = 119,
            SetCheckSettingsExt = 120,
            SaveCalibForCheck = 121,
            CalibSavedForCheck = 122,
            SendUnbalanceParameters = 123,
            SaveAfterSentUnbalance = 124,
            SavedAfterSentUnbalance = 125,
            SaveAfterEqualization = 126,
            SavedAfterEqualization = 127,
            AbortedEqualization = 128,
            ClearEqualization = 129,
            SendSetup = 130,
            SaveAfterRestore = 131,
            SavedAfterRestore = 132,
            WaitAfterRestore = 133,
            RebootAfterRestore = 134,
            SetBaudRateForContSend = 135,
            PrepareStartContSend = 136,
            StartContSend = 137,
            ContSend = 138,
            ContSendEnd = 139,
            UnmanageableIndicator = 140,
            UnmanageableFwRelease = 141,
            /// <summary>
            /// NumStates is a count marker, not a real state, and the range checks reject it. A new
            /// state must take a value below it, and NumStates must be raised to match.
            /// </summary>
            NumStates = 142
        }

        /// <summary>
        /// Holds the one command in flight. It keeps the protocol object used to decode status
        /// words, the command code, the status words read before and after sending, the state that
        /// sends the command, the state to move to on success, and the attempt limit and counter.
        /// </summary>
        class CommandManagement
        {
            private ObmeRex.ProtocolModbus _Protocol;
            private int _Command;
            /// <summary>
            /// CmdStatusPre and CmdStatusPost are the status words read before and after sending.
            /// ManageCommand checks that the received-command counter in the later word equals the
            /// earlier word's counter plus one.
            /// </summary>
            private uint _CmdStatusPre;
            private uint _CmdStatusPost;
            private eComState _CmdState;
            private eComState _FinalState;
            /// <summary>
            /// MaxTx caps the number of send attempts. NumTx goes up by one each time ManageCommand
            /// handles a ReadCommandStatusPre step.
            /// </summary>
            private int _MaxTx;
            private int _NumTx;
            /// <summary>
            /// PrepeareCommand sets this to 5, SetCommandRegistersToSend overrides it, and
            /// SentCommandRegisters reports it.
            /// </summary>
            private int _NumRegisters;

            public CommandManagement(ObmeRex.ProtocolModbus prot)
            {
                _Protocol = prot;
            }

            public ObmeRex.ProtocolModbus Protocol
            {
                get { return _Protocol; }
            }

            public int Command
            {
                get { return _Command; }
                set { _Command = value; }
            }

            public uint CmdStatusPre
            {
                get { return _CmdStatusPre; }
                set { _CmdStatusPre = value; }
            }

            public uint CmdStatusPost
            {
                get { return _CmdStatusPost; }
                set { _CmdStatusPost = value; }
            }

            public eComState CmdState
            {
                get { return _CmdState; }
                set { _CmdState = value; }
            }

            public eComState FinalState
            {
                get { return _FinalState; }
                set { _FinalState = value; }
            }

            public int MaxTx
            {
                get { return _MaxTx; }
                set { _MaxTx = value; }
            }

            public int NumTx
            {
                get { return _NumTx; }
                set { _NumTx = value; }
            }

            public int NumRegisters
            {
                get { return _NumRegisters; }
                set { _NumRegisters = value; }
            }
        };

        /// <summary>
        /// _ComState is the current state, _RequestComState is a requested state that is stored
        /// apart from the current one, and _NextState is a further state slot. All three can be set
        /// with a range check through the Set*State methods, or without one through the properties.
        /// </summary>
        private eComState _ComState;
        private eComState _RequestComState;
        private eComState _NextState;
        private CommandManagement _CommandManagement;
        /// <summary>
        /// Set to true only when the device confirms the command but reports a result other than
        /// Ok. _LastError is never reset, so read it only while IsCodedError is true.
        /// </summary>
        private bool _IsCodedError;
        private ObmeRex.ProtocolModbus.eCommandResult _LastError;

        /// <summary>
        /// All three state fields start at Invalid. No command is pending, so the command helpers
        /// return 0 or -1 until PrepeareCommand is called.
        /// </summary>
        public CommunicationManagerModbus()
        {
            _ComState = eComState.Invalid;
            _RequestComState = eComState.Invalid;
            _NextState = eComState.Invalid;
        }

        public override int GetState()
        {
            return (int)_ComState;
        }

        /// <summary>
        /// An out-of-range value is ignored without any error. For example, SetState(142), which is
        /// NumStates, or SetState(-2) leaves the current state as it was.
        /// </summary>
        public override void SetState(int state)
        {
            if (state >= (int)eComState.Invalid && state < (int)eComState.NumStates)
                _ComState = (eComState)state;
        }

        public override void SetRequestState(int state)
        {
            if (state >= (int)eComState.Invalid && state < (int)eComState.NumStates)
                _RequestComState = (eComState)state;
        }

        public override void SetNextState(int state)
        {
            if (state >= (int)eComState.Invalid && state < (int)eComState.NumStates)
                _NextState = (eComState)state;
        }

        /// <summary>
        /// Only ContRx counts here. The stopping and sending states around continuous transmission
        /// return false.
        /// </summary>
        public override bool IsContRxState()
        {
            if (_ComState == eComState.ContRx)
                return true;
            return false;
        }

        /// <summary>
        /// Most base states replace the current state directly. MakeDefault and ChangeScale1-4
        /// change nothing, and neither does any base value with no case, because the switch has no
        /// default.
        /// </summary>
        public override void SetBaseState(BaseCommunicationManager.eBaseComState state)
        {
            switch (state)
            {
                case BaseCommunicationManager.eBaseComState.Invalid:
                    _ComState = eComState.Invalid;
                    break;
                case BaseCommunicationManager.eBaseComState.WaitStart:
                    _ComState = eComState.WaitStart;
                    break;
                case BaseCommunicationManager.eBaseComState.ContRx:
                    _ComState = eComState.ContRx;
                    break;
                case BaseCommunicationManager.eBaseComState.StopContSend:
                    _ComState = eComState.StopContSend;
                    break;
                case BaseCommunicationManager.eBaseComState.SaveConfig:
                    _ComState = eComState.SaveConfig;
                    break;
                // ReadZero, ZeroScale and TareScale are the exceptions. They write the requested
                // state, so the current state is not replaced.
                case BaseCommunicationManager.eBaseComState.ReadZero:
                    _RequestComState = eComState.ReadZero;
                    break;
                case BaseCommunicationManager.eBaseComState.ZeroScale:
                    _RequestComState = eComState.ZeroScale;
                    break;
                case BaseCommunicationManager.eBaseComState.TareScale:
                    _RequestComState = eComState.TareScale;
                    break;
                case BaseCommunicationManager.eBaseComState.SwitchingProt:
                    _ComState = eComState.SwitchingProt;
                    break;
                case BaseCommunicationManager.eBaseComState.RestoreBaudrate:
                    _ComState = eComState.RestoreBaudrate;
                    break;
                case BaseCommunicationManager.eBaseComState.ContSendEnd:
                    _ComState = eComState.ContSendEnd;
                    break;
                case BaseCommunicationManager.eBaseComState.MakeDefault:
                case BaseCommunicationManager.eBaseComState.ChangeScale1:
                case BaseCommunicationManager.eBaseComState.ChangeScale2:
                case BaseCommunicationManager.eBaseComState.ChangeScale3:
                case BaseCommunicationManager.eBaseComState.ChangeScale4:
                    break;
            }
        }

        /// <summary>
        /// Same mapping as SetBaseState, but into the requested state only. Unlike SetBaseState,
        /// ChangeScale1-4 are accepted here. MakeDefault, RestoreBaudrate and any base value with
        /// no case, such as ContSendEnd, leave the request unchanged.
        /// </summary>
        public override void SetRequestBaseState(BaseCommunicationManager.eBaseComState state)
        {
            switch (state)
            {
                case BaseCommunicationManager.eBaseComState.Invalid:
                    _RequestComState = eComState.Invalid;
                    break;
                case BaseCommunicationManager.eBaseComState.WaitStart:
                    _RequestComState = eComState.WaitStart;
                    break;
                case BaseCommunicationManager.eBaseComState.ContRx:
                    _RequestComState = eComState.ContRx;
                    break;
                case BaseCommunicationManager.eBaseComState.StopContSend:
                    _RequestComState = eComState.StopContSend;
                    break;
                case BaseCommunicationManager.eBaseComState.SaveConfig:
                    _RequestComState = eComState.SaveConfig;
                    break;
                case BaseCommunicationManager.eBaseComState.ReadZero:
                    _RequestComState = eComState.ReadZero;
                    break;
                case BaseCommunicationManager.eBaseComState.ZeroScale:
                    _RequestComState = eComState.ZeroScale;
                    break;
                case BaseCommunicationManager.eBaseComState.TareScale:
                    _RequestComState = eComState.TareScale;
                    break;
                case BaseCommunicationManager.eBaseComState.SwitchingProt:
                    _RequestComState = eComState.SwitchingProt;
                    break;
                case BaseCommunicationManager.eBaseComState.ChangeScale1:
                    _RequestComState = eComState.ChangeScale1;
                    break;
                case BaseCommunicationManager.eBaseComState.ChangeScale2:
                    _RequestComState = eComState.ChangeScale2;
                    break;
                case BaseCommunicationManager.eBaseComState.ChangeScale3:
                    _RequestComState = eComState.ChangeScale3;
                    break;
                case BaseCommunicationManager.eBaseComState.ChangeScale4:
                    _RequestComState = eComState.ChangeScale4;
                    break;
                case BaseCommunicationManager.eBaseComState.MakeDefault:
                case BaseCommunicationManager.eBaseComState.RestoreBaudrate:
                    break;
            }
        }

        /// <summary>
        /// Returns true only in the six reading states listed. Every other state, including ContRx
        /// and every step of a command, returns false.
        /// </summary>
        public override bool IsCommandAllowed()
        {
            if (_ComState == eComState.GetWeights
                || _ComState == eComState.GetCalibStatus
                || _ComState == eComState.GetCheckWeight
                || _ComState == eComState.ReadCheckWeighs
                || _ComState == eComState.ReadLoadCellsWeights
                || _ComState == eComState.ReadLoadCellsLoadings
                )
                return true;
            return false;
        }

        /// <summary>
        /// Base StopContSend matches both StopContSend and StoppingContSend. Base values with no
        /// case, such as RestoreBaudrate, ContSendEnd and ChangeScale1-4, always return false.
        /// </summary>
        public override bool IsBaseState(BaseCommunicationManager.eBaseComState state)
        {
            switch (state)
            {
                case BaseCommunicationManager.eBaseComState.Invalid:
                    return _ComState == eComState.Invalid;
                case BaseCommunicationManager.eBaseComState.WaitStart:
                    return _ComState == eComState.WaitStart;
                case BaseCommunicationManager.eBaseComState.ContRx:
                    return _ComState == eComState.ContRx;
                case BaseCommunicationManager.eBaseComState.StopContSend:
                    if (_ComState == eComState.StopContSend || _ComState == eComState.StoppingContSend)
                        return true;
                    // Reached when neither stop state is current, so control falls to the final
                    // return false.
                    break;
                case BaseCommunicationManager.eBaseComState.SaveConfig:
                    return _ComState == eComState.SaveConfig;
                case BaseCommunicationManager.eBaseComState.ReadZero:
                    return _ComState == eComState.ReadZero;
                case BaseCommunicationManager.eBaseComState.ZeroScale:
                    return _ComState == eComState.ZeroScale;
                case BaseCommunicationManager.eBaseComState.TareScale:
                    return _ComState == eComState.TareScale;
                case BaseCommunicationManager.eBaseComState.SwitchingProt:
                    return _ComState == eComState.SwitchingProt;
                case BaseCommunicationManager.eBaseComState.MakeDefault:
                    return _ComState == eComState.MakeDefault;
            }
            return false;
        }

        /// <summary>
        /// Returns true for the eight states listed. Every other state, including the Save and
        /// WaitAfterSave states that lead into them, returns false.
        /// </summary>
        public override bool IsWaitingState()
        {
            bool ret_val = false;
            switch (_ComState)
            {
                case eComState.SavedConfigOpMode:
                case eComState.WaitAfterOpModeSetting:
                case eComState.WaitAfterOpModeSettingOnly:
                case eComState.WaitAfterSaveOpMode:
                case eComState.CalibSaved:
                case eComState.CalibSavedForRateAtFilter:
                case eComState.ChangedScale:
                case eComState.CalibSavedForCheck:
                    ret_val = true;
                    break;
            }
            return ret_val;
        }

        /// <summary>
        /// Unlike SetState, this setter has no range check, so any eComState value, NumStates
        /// included, can be stored. The RequestComState and NextState setters below behave the same
        /// way.
        /// </summary>
        public eComState ComState
        {
            get { return _ComState; }
            set { _ComState = value; }
        }

        public eComState RequestComState
        {
            get { return _RequestComState; }
            set { _RequestComState = value; }
        }

        public eComState NextState
        {
            get { return _NextState; }
            set { _NextState = value; }
        }

        /// <summary>
        /// Reflects only the most recent ManageCommand call, which clears it at the start.
        /// </summary>
        public bool IsCodedError
        {
            get { return _IsCodedError; }
        }

        public ObmeRex.ProtocolModbus.eCommandResult LastError
        {
            get { return _LastError; }
        }

        /// <summary>
        /// Replaces any pending command and zeroes both status words and the attempt counter. It
        /// also sets the current state to ReadCommandStatusPre, so the device status is read before
        /// the first send. For example, max_tx = 3 allows three sends before ManageCommand gives
        /// up.
        /// </summary>
        public void PrepeareCommand(ObmeRex.ProtocolModbus prot, int command, 
                                    eComState cmd_state, eComState final_state, int max_tx)
        {
            _CommandManagement = new CommandManagement(prot);
            _CommandManagement.Command = command;
            _CommandManagement.CmdState = cmd_state;
            _CommandManagement.FinalState = final_state;
            _CommandManagement.CmdStatusPre = 0;
            _CommandManagement.CmdStatusPost = 0;
            _CommandManagement.MaxTx = max_tx;
            _CommandManagement.NumTx = 0;
            _CommandManagement.NumRegisters = 5;

            _ComState = eComState.ReadCommandStatusPre;
        }

        /// <summary>
        /// Works out the next state from the current state and the status word just read, and
        /// leaves the caller to store it. With no pending command, or with a current state other
        /// than the three handled here, it returns Invalid. Trace with MaxTx = 2: Pre (NumTx
        /// becomes 1), then CmdState, then Post with a mismatch (1 &lt; 2), then Pre (NumTx becomes
        /// 2), then CmdState, then Post with a mismatch (2 &lt; 2 is false), then CommandError.
        /// </summary>
        public eComState ManageCommand(eComState current_state, uint cmd_status)
        {
            eComState ret_val = eComState.Invalid;

            // Cleared on every call so that a coded error from an earlier call does not stay true
            // while another command is in progress.
            _IsCodedError = false;
            if (_CommandManagement != null)
            {
                // Checked before the switch because the sending state changes from command to
                // command. When it matches, the command has just been sent and the reply status
                // must be read next. The status word passed in is ignored.
                if (_ComState == _CommandManagement.CmdState)
                {
                    ret_val = eComState.ReadCommandStatusPost;
                }
                else
                {
                    switch(_ComState)
                    {
                        case eComState.ReadCommandStatusPre:
                            _CommandManagement.CmdStatusPre = cmd_status;
                            _CommandManagement.NumTx++;
                            ret_val = _CommandManagement.CmdState;
                            break;
                        case eComState.ReadCommandStatusPost:
                            _CommandManagement.CmdStatusPost = cmd_status;
                            // Success needs two things: exactly one more command received between
                            // the two reads, and the latest received command equal to this one. If
                            // either fails, the command is treated as not received and the retry
                            // branch below runs.
                            if (_CommandManagement.Protocol.ReceivedCommands(_CommandManagement.CmdStatusPost)
                                == _CommandManagement.Protocol.ReceivedCommandsPlus1(_CommandManagement.CmdStatusPre)
                                && _CommandManagement.Protocol.LastReceivedCommand(cmd_status) == _CommandManagement.Command)
                            {
                                if (_CommandManagement.Protocol.CommandResult(cmd_status) == ObmeRex.ProtocolModbus.eCommandResult.Ok)
                                {
                                    ret_val = _CommandManagement.FinalState;
                                    // The command is dropped only on success. Afterwards
                                    // SentCommandRegisters returns 0 and GetCommandToSend returns
                                    // -1. On both CommandError paths the command is kept until
                                    // ClearCommand or a new PrepeareCommand.
                                    _CommandManagement = null;
                                }
                                else
                                {
                                    ObmeRex.ProtocolModbus.eCommandResult last_error = _CommandManagement.Protocol.CommandResult(cmd_status);
                                    ret_val = eComState.CommandError;
                                    _IsCodedError = true;
                                    _LastError = last_error;
                                }
                            }
                            else
                            {
                                // NumTx counts the ReadCommandStatusPre steps handled so far, so
                                // MaxTx is the total number of sends. With MaxTx set to 0 or 1,
                                // the first mismatch already gives CommandError with IsCodedError
                                // false.
                                if (_CommandManagement.NumTx < _CommandManagement.MaxTx)
                                    ret_val = eComState.ReadCommandStatusPre;
                                else
                                    ret_val = eComState.CommandError;
                            }
                            break;
                    }
                }
            }
            return ret_val;
        }

        /// <summary>
        /// Returns 0 when no command is pending, including after a successful command.
        /// </summary>
        public int SentCommandRegisters()
        {
            if (_CommandManagement != null)
                return _CommandManagement.NumRegisters;
            return 0;
        }

        /// <summary>
        /// Creates a bare command holder when none exists, using the protocol given, which defaults
        /// to null. PrepeareCommand always builds a new holder with 5 registers, so call this after
        /// PrepeareCommand to change the count for that command.
        /// </summary>
        public void SetCommandRegistersToSend(int value, ObmeRex.ProtocolModbus prot = null)
        {
            if (_CommandManagement == null)
                _CommandManagement = new CommandManagement(prot);
            _CommandManagement.NumRegisters = value;
        }

        /// <summary>
        /// Returns -1 when no command is pending, which also covers the time after a successful
        /// command.
        /// </summary>
        public int GetCommandToSend()
        {
            if (_CommandManagement != null)
                return _CommandManagement.Command;
            return -1;
        }

        /// <summary>
        /// Needed after CommandError, because ManageCommand keeps the failed command and its data
        /// until this call or a new PrepeareCommand.
        /// </summary>
        public void ClearCommand()
        {
            _CommandManagement = null;
        }
    }
}
