/*
 * Tracks the progress of a conversation with a device as three eComState values: the current
 * state, a requested state and the state to go to next. The overrides expose these to the base
 * class either as plain integers, which are range-checked, or as members of the shared
 * eBaseComState, which are translated one by one into the matching local state. Query methods
 * answer whether the current state is one of a few special ones, so code that works only with the
 * base type can recognise continuous reception, waiting and command permission. Nothing here moves
 * between states on its own; callers set them.
 */
namespace XSpeedTool
{
    public class CommunicationManager : BaseCommunicationManager
    {
        /// <summary>
        /// Values run in sequence from Connect = 0, so an int given to SetState maps by position;
        /// for example, 1 is ConnectVer and 3 is WaitStart.
        /// </summary>
        public enum eComState
        {
            /// <summary>
            /// Set at -1 so it lies outside the zero-based run of real states, yet the setters'
            /// range checks still accept it.
            /// </summary>
            Invalid = -1,
            //CONNECTION
            Connect = 0,
            ConnectVer,
            ConnectWrjeProt,
            WaitStart,

            //BASE PROTOCOL
            SwitchToWrjeProt,
            GetHwInfo,
            GetVersion,
            GetPlatformsNum,
            GetMaxPlatformsNum,
            SetCurrentPlatform,
            SetCurrentPlatformForWeight,
            GetChannelsNum,
            GetChannelsType,
            GetDCBrand,
            GetAlphaTrimmedFilter,
            GetRate,
            GetGain,
            GetRange1,
            GetRange2,
            GetRange3,
            GetEquCoeff,
            GetCalPoints,
            GetUnit,
            GetDecimals,
            GetMulRange,
            SwitchToWrjeProtForWrite,
            CalibrationInit,

            //BASE PROTOCOL - WRITE DATA
            SetPlatformsNum,
            SetCurrentPlatformForWrite,
            SetChannelsNum,
            SetChannelsType,
            SetDCBrand,
            SetRange1,
            SetRange2,
            SetRange3,
            SetEquCoeff,
            SetCalPoints,
            SetUnit,
            SetDecimals,
            SetMulRange,
            CalibrationEnd,
            GetWeight,

            //WWS PROTOCOL
            SwitchToWWSProt,
            SwitchingProt,
            RestartWeight,
            GetWeightWWSProt,
            GetMaxFilters,   
            ZeroScale,
            TareScale,
            GetNumStoredAdcFilters,
            GetStoredAdcFilters,
            GetRateWWSProt,
            SetRateWWSProt,
            RemoveAdcFilters,
            GetAlphaTrimmedFilterWWSProt, 
            SetAlphaTrimmedFilterWWSProt,
            SendStoredAdcFilters,
            SendBuildFilters,
            ReadZero,

            //WWS PROTOCOL CONTINUOUS RX
            SetBaudRateForContSend,
            RestoreBaudRate,
            StartContSend,
            StopContSend,
            ContRx,
            GetNumStoredCheckFilters,
            GetStoredCheckFilters,
            SendStoreCheckcFilters,
            RemoveCheckFilters,
            GetCheckSettings,
            SetCheckSettings,
            GetCheckWeight,

            //WWS PROTOCOL READ ADC DATA
            SetBaudRateForSendAdcData,
            SendAdcData0,
            SendAdcData0End,
            SendAdcData1,
            SendAdcData1End,
            SendAdcBuffer0Ready,
            SendAdcBuffer1Ready,
            StartReadAdcData,
            StoptReadAdcData,
            RestoreBaudRateAfterSendAdcData,

            //WRJE PROTOCOL
            SaveConfig,

            MakeDefault,
            GetMultiOffset,
            SetMultiOffset,

            GetProtocols,
            SetModbusRtuProtocol,

            /// <summary>
            /// Not a real state. Being one past the last member, it is the exclusive upper limit in
            /// the range checks, so states inserted before it widen the accepted range
            /// automatically.
            /// </summary>
            NumStates,
        }

        /// <summary>
        /// The current state, which every query method reads.
        /// </summary>
        private eComState _ComState;
        /// <summary>
        /// Set by SetRequestState, SetRequestBaseState or the property; nothing in this class acts
        /// on it.
        /// </summary>
        private eComState _RequestComState;
        /// <summary>
        /// Settable as an int or through the property, and only held here for callers.
        /// </summary>
        private eComState _NextState;

        /// <summary>
        /// All three states start as Invalid.
        /// </summary>
        public CommunicationManager()
        {
            _ComState = eComState.Invalid;
            _RequestComState = eComState.Invalid;
            _NextState = eComState.Invalid;
        }

        /// <summary>
        /// Returns the enum value as its integer, -1 for Invalid.
        /// </summary>
        public override int GetState()
        {
            return (int)_ComState;
        }

        /// <summary>
        /// Out-of-range values are ignored without error. SetState(-2) or
        /// SetState((int)eComState.NumStates) leaves the state unchanged, while SetState(0) sets
        /// Connect.
        /// </summary>
        public override void SetState(int state)
        {
            if (state >= (int)eComState.Invalid && state < (int)eComState.NumStates)
            {
                _ComState = (eComState)state;
            }
        }

        /// <summary>
        /// Same range rule as SetState, applied to the requested state.
        /// </summary>
        public override void SetRequestState(int state)
        {
            if (state >= (int)eComState.Invalid && state < (int)eComState.NumStates)
            {
                _RequestComState = (eComState)state;
            }
        }

        /// <summary>
        /// Same range rule as SetState, applied to the next state.
        /// </summary>
        public override void SetNextState(int state)
        {
            if (state >= (int)eComState.Invalid && state < (int)eComState.NumStates)
            {
                _NextState = (eComState)state;
            }
        }

        /// <summary>
        /// True only in ContRx, the continuous-receive state.
        /// </summary>
        public override bool IsContRxState()
        {
            return _ComState == eComState.ContRx;
        }

        /// <summary>
        /// Eleven base states have a match here, including RestoreBaudrate, which maps to
        /// RestoreBaudRate. Any other value leaves the current state as it was.
        /// </summary>
        public override void SetBaseState( BaseCommunicationManager.eBaseComState state )
        {
            switch( state )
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
                case BaseCommunicationManager.eBaseComState.ReadZero:
                    _ComState = eComState.ReadZero;
                    break;
                case BaseCommunicationManager.eBaseComState.ZeroScale:
                    _ComState = eComState.ZeroScale;
                    break;
                case BaseCommunicationManager.eBaseComState.TareScale:
                    _ComState = eComState.TareScale;
                    break;
                case BaseCommunicationManager.eBaseComState.SwitchingProt:
                    _ComState = eComState.SwitchingProt;
                    break;
                case BaseCommunicationManager.eBaseComState.RestoreBaudrate:
                    _ComState = eComState.RestoreBaudRate;
                    break;
                case BaseCommunicationManager.eBaseComState.MakeDefault:
                    _ComState = eComState.MakeDefault;
                    break;
                default:
                    break;                       
            }
        }

        /// <summary>
        /// Works like SetBaseState but sets the requested state and covers only nine base states.
        /// RestoreBaudrate and MakeDefault fall to the default branch here, so they leave the
        /// requested state unchanged.
        /// </summary>
        public override void SetRequestBaseState( BaseCommunicationManager.eBaseComState state )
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Allows commands only while the current state is GetWeightWWSProt or GetCheckWeight;
        /// every other state, including Invalid, gives false.
        /// </summary>
        public override bool IsCommandAllowed()
        {
            if( _ComState== eComState.GetWeightWWSProt  || _ComState == eComState.GetCheckWeight )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares against the current state using the same pairs as SetBaseState, except
        /// RestoreBaudrate, which is not listed and so, like any unlisted value, gives false.
        /// </summary>
        public override bool IsBaseState( BaseCommunicationManager.eBaseComState state )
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
                    return _ComState == eComState.StopContSend;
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
                default:
                    return false;
            }           
        }

        /// <summary>
        /// Only SwitchingProt counts as waiting; every other state gives false.
        /// </summary>
        public override bool IsWaitingState()
        {
            bool ret = false;

            switch (_ComState)
            {
                case eComState.SwitchingProt:
                    ret = true;
                    break;
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Unlike the int setters, these properties take an eComState directly and do no range
        /// check.
        /// </summary>
        public eComState ComState
        {
            get { return _ComState;  }
            set { _ComState = value;  }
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
    }
}
