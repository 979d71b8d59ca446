/*
 * Runs serial communication with a scale as a repeated step that alternates between a transmit
 * phase and a receive phase, and moves a protocol state machine forward. ManageCom builds and
 * sends the request for the current state, then watches the protocol's received answer. An
 * accepted answer leads to ManageNextState, and a timeout leads to a retry of the same state. When
 * retries run out, it falls back between the CommunicationManager/ProtocolWWS pair and the
 * CommunicationManagerModbus/ProtocolModbus pair, and between serial baud rates.
 * ManageNextStateWwsWrje is the transition table for CommunicationManager, covering connection,
 * reading and writing platform configuration, filter and check-setting transfers, and continuous
 * sending; most paths return to the polling state GetWeightWWSProt. Progress between calls is kept
 * in shared fields such as _TxPhase, _Retry, _LastTxTime, _LastRxIndex, _ChannelId, _PointId,
 * _FilterId and _FilterPlatformId.
 */
using AForge.Math;
using ObmeRex;
using TallaLin;
using System;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace XSpeedTool
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Each call does at most one send or one answer check, so the exchange only advances when
        /// the method is called repeatedly. The transmit or receive half is chosen by _TxPhase, and
        /// the WwsWrje or Modbus handlers are chosen by the exact runtime type of
        /// _CommunicationManager.
        /// </summary>
        private void ManageCom()
        {

            // Lets pending window messages run before this step, so UI handlers can execute in the
            // middle of a communication step.
            Application.DoEvents();
            // The progress bar is refreshed only at the start of a transmit step and only while it
            // is not locked. The GetType() comparison is exact, so any manager whose type is not
            // exactly CommunicationManager takes the Modbus variant.
            if (!_ProgressBarLocked)
            {
                if (_TxPhase)
                {
                    if (_CommunicationManager.GetType() == typeof(CommunicationManager))
                    {
                        ManageProgressBarWwsWrje();
                    }
                    else
                    {
                        ManageProgressBarModbus();
                    }
                }
            }

            // While a protocol switch or another waiting state is active, no frame is exchanged
            // and only ManageNextState runs. SwitchingProt, for example, stays in place until
            // three seconds have passed since _SwitchTime.
            if (_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.SwitchingProt))
            {
                ManageNextState();
                return;
            }

            if (_CommunicationManager.IsWaitingState())
            {
                ManageNextState();
                return;
            }

            // An error message blocks communication for 2000 ms after _ErrMessageTime, and it is
            // repainted on every call during that window. Once the window has passed, the message
            // is cleared and the same call carries on with the exchange.
            if (_ErrMessage != "")
            {
                if (DateTime.Now.Subtract(_ErrMessageTime).TotalMilliseconds >= 2000.0)
                {
                    _ErrMessage = "";
                }
                else
                {
                    uctWeight.SetStatusMessage(_ErrMessage, Color.Red, Color.White);
                    return;
                }
            }

            // array holds the frame to send, text holds the last answer decoded as ASCII (it stays
            // empty when there is no answer), flag records whether the answer was accepted, and
            // exception carries a code from the Rx handler to ManageNextState.
            byte[] array = null;
            string text = "";
            bool flag = false;
            int exception = 0;
            // In the transmit phase, the handler for the current state returns the frame to send,
            // or null when there is nothing to send.
            if (_TxPhase)
            {
                if (_CommunicationManager.GetType() == typeof(CommunicationManager))
                {
                    array = ManageTxStateWwsWrje();
                }
                else
                {
                    array = ManageTxStateModbus();
                }

                // The timeout clock and _LastRxIndex = -1 are set before the send, so any receive
                // index of 0 or more counts as fresh progress. _TxPhase is also cleared first, so
                // the next call checks for an answer instead of sending again.
                if (array != null)
                {
                    _LastTxTime = DateTime.Now;
                    _LastRxIndex = -1;
                    _TxPhase = false;
                    _CommunicationDevice.Send(array, 0, array.Length);
                }
                else if (_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.StopContSend))
                {
                    // With nothing to send while continuous sending is being stopped, the method
                    // still switches to the receive phase with a reset protocol receive index. The
                    // receive branch can then wait for the data stream to go quiet. If there is no
                    // frame in any other state, _TxPhase stays true and the request is built again
                    // on the next call.
                    _LastTxTime = DateTime.Now;
                    _LastRxIndex = -1;
                    _Protocol.ResetRxIndex();
                    _TxPhase = false;
                }
            }
            else
            {
                // Every increase of the protocol's receive index restarts the timeout window. A
                // timeout is therefore measured from the last received progress, not from the
                // send. For example, with a ProtocolTimeout() of 500, an answer that keeps
                // arriving in parts is not cut off after 500.
                if (_Protocol.RxIndex > _LastRxIndex)
                {
                    _LastRxIndex = _Protocol.RxIndex;
                    _LastTxTime = DateTime.Now;
                }

                // The answer is checked when a complete answer exists, or during StopContSend
                // while _LastRxTime is less than 2000 ms old. In that second case text stays
                // empty.
                if (_Protocol.LastAnswer != null || (_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.StopContSend) && DateTime.Now.Subtract(_LastRxTime).TotalMilliseconds < 2000.0))
                {
                    if (_Protocol.LastAnswer != null)
                    {
                        text = Encoding.ASCII.GetString(_Protocol.LastAnswer);
                    }

                    // The Rx handler returns true when the answer fits the current state. It also
                    // sets exception, which only the RemoveAdcFilters and RemoveCheckFilters
                    // transitions look at.
                    if (_CommunicationManager.GetType() == typeof(CommunicationManager))
                    {
                        flag = ManageRxStateWwsWrje(text, out exception);
                    }
                    else
                    {
                        flag = ManageRxStateModbus(out exception);
                    }

                    // For an accepted answer, the method goes back to transmit, clears the retry
                    // count and advances the state. The next call then sends the request for the
                    // new state.
                    if (flag)
                    {
                        _TxPhase = true;
                        _Retry = 0;
                        ManageNextState(exception);
                    }
                    else if (DateTime.Now.Subtract(_LastTxTime).TotalMilliseconds > ProtocolTimeout())
                    {
                        // A rejected answer counts as a retry only once the timeout has passed;
                        // until then, later calls keep waiting for a better answer. A retry
                        // resends the same state. After more than MAX_RETRY retries, the exchange
                        // restarts from WaitStart with a new ProtocolWWS and CommunicationManager.
                        _Retry++;
                        _TxPhase = true;
                        if (_Retry > MAX_RETRY)
                        {
                            _Protocol = new ProtocolWWS(_Configuration.Id, null, new byte[] { 13, 10 });
                            _CommunicationManager = new CommunicationManager();
                            ((CommunicationManager)_CommunicationManager).ComState = CommunicationManager.eComState.WaitStart;
                            TimeoutCom();
                        }
                    }
                }
                else if ((!_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.MakeDefault) && !_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.SaveConfig) && DateTime.Now.Subtract(_LastTxTime).TotalMilliseconds > ProtocolTimeout()) || DateTime.Now.Subtract(_LastTxTime).TotalMilliseconds > 5 * ProtocolTimeout())
                {
                    // When nothing usable was received, the timeout is ProtocolTimeout(). During
                    // MakeDefault and SaveConfig it is five times that; for example, a timeout of
                    // 1000 becomes 5000 in those states. Either way, the next call transmits
                    // again.
                    _TxPhase = true;
                    // During StopContSend, silence means the continuous stream has ended. The
                    // state moves to ContSendEnd and no retry is counted.
                    if (_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.StopContSend))
                    {
                        _CommunicationManager.SetBaseState(BaseCommunicationManager.eBaseComState.ContSendEnd);
                    }
                    else
                    {
                        // tmrCom is switched off while DoEvents runs and the thread sleeps for 100
                        // ms, so the timer raises no tick during this pause. It is switched back
                        // on before the retry limit is checked.
                        _Retry++;
                        tmrCom.Enabled = false;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                        tmrCom.Enabled = true;
                        // Once MAX_RETRY is exceeded, the timer stays off during a 200 ms pause
                        // and the retry count restarts at zero before a fallback is chosen.
                        if (_Retry > MAX_RETRY)
                        {
                            tmrCom.Enabled = false;
                            System.Threading.Thread.Sleep(200);
                            _Retry = 0;
                            // A CommunicationManager that got no answer gives way to the Modbus
                            // pair at 9600 baud, starting from GetHwSwData1. Any analysis capture
                            // in progress is told that it stopped.
                            if (_CommunicationManager.GetType() == typeof(CommunicationManager))
                            {
                                _CommunicationManager = new CommunicationManagerModbus();
                                ((CommunicationManagerModbus)_CommunicationManager).ComState = CommunicationManagerModbus.eComState.GetHwSwData1;
                                // The Modbus address is the configured Id when it is positive,
                                // otherwise 1; for example, an Id of 0 gives address 1. Modbus
                                // frames are delimited by time, using a DelimiterTime of 50.
                                _Protocol = new ProtocolModbus((_Configuration.Id > 0) ? _Configuration.Id : 1)
                                {
                                    IsTimeDelimited = true
                                };
                                _Protocol.DelimiterTime = 50;
                                _CommunicationDevice.SetSerialBaudRate(9600);
                                ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CaptureStopped();
                            }
                            else if (_CommunicationDevice.GetSerialBaudrate() == 9600)
                            {
                                // A Modbus attempt at 9600 baud is repeated at 115200 baud from
                                // GetHwSwData1 before giving up on Modbus.
                                _CommunicationDevice.SetSerialBaudRate(115200);
                                ((CommunicationManagerModbus)_CommunicationManager).ComState = CommunicationManagerModbus.eComState.GetHwSwData1;
                            }
                            else
                            {
                                CommunicationManagerModbus communicationManagerModbus = (CommunicationManagerModbus)_CommunicationManager;
                                // Modbus at any rate other than 9600 has one special case: waiting
                                // in ReadCommandStatusPost with command 65 pending and _AskReset
                                // set to No. That case drops to 9600 baud, clears the command and
                                // starts again at GetHwSwData1Test.
                                if (communicationManagerModbus.ComState == CommunicationManagerModbus.eComState.ReadCommandStatusPost && communicationManagerModbus.GetCommandToSend() >= 0 && communicationManagerModbus.GetCommandToSend() == 65 && _AskReset == eAskReset.No)
                                {
                                    _CommunicationDevice.SetSerialBaudRate(9600);
                                    communicationManagerModbus.ClearCommand();
                                    communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetHwSwData1Test;
                                }
                                else
                                {
                                    // In every other case, communication goes back to the
                                    // CommunicationManager/ProtocolWWS pair at 9600 baud, starting
                                    // from Connect. The fallback order therefore cycles through
                                    // WWS, Modbus at 9600, Modbus at 115200 and WWS again.
                                    _Protocol = new ProtocolWWS(_Configuration.Id, null, new byte[] { 13, 10 });
                                    _CommunicationManager = new CommunicationManager();
                                    _CommunicationDevice.SetSerialBaudRate(9600);
                                    ((CommunicationManager)_CommunicationManager).ComState = CommunicationManager.eComState.Connect;
                                }
                            }

                            // TimeoutCom runs after every fallback, and tmrCom is switched back on
                            // only after the new manager, protocol and baud rate are in place.
                            TimeoutCom();
                            tmrCom.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the next CommunicationManager.ComState after an accepted answer, or on each step
        /// while switching or waiting. Each case sets the next state and returns. A state whose
        /// counter has not run out is left unchanged, so the same kind of request is sent again
        /// with the next index. States with no case leave ComState unchanged.
        /// </summary>
        private void ManageNextStateWwsWrje(int exception = 0)
        {
            CommunicationManager communicationManager = (CommunicationManager)_CommunicationManager;
            switch (communicationManager.ComState)
            {
                case CommunicationManager.eComState.Connect:
                case CommunicationManager.eComState.ConnectVer:
                    {
                        // A configured Protocol value of 0 (compared as int) starts the
                        // configuration read at GetMultiOffset; any other value goes to
                        // GetProtocols.
                        if ((int)_Configuration.Protocol == 0)
                        {
                            communicationManager.ComState = CommunicationManager.eComState.GetMultiOffset;
                            return;
                        }

                        communicationManager.ComState = CommunicationManager.eComState.GetProtocols;
                        return;
                    }


                // The configuration read switches to the Wrje protocol first. NextState keeps
                // GetHwInfo as the state to resume once the switch wait is over.
                case CommunicationManager.eComState.GetMultiOffset:
                    communicationManager.ComState = CommunicationManager.eComState.SwitchToWrjeProt;
                    communicationManager.NextState = CommunicationManager.eComState.GetHwInfo;
                    return;


                // After SetMultiOffset, the state returns straight to weight polling.
                case CommunicationManager.eComState.SetMultiOffset:
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    return;


                // Reaching ConnectWrjeProt switches back to the WWS protocol and then reconnects
                // from Connect.
                case CommunicationManager.eComState.ConnectWrjeProt:
                    communicationManager.ComState = CommunicationManager.eComState.SwitchToWWSProt;
                    communicationManager.NextState = CommunicationManager.eComState.Connect;
                    return;


                // Every protocol-switch request stamps _SwitchTime and enters SwitchingProt.
                // ManageCom then calls this method on each step without sending anything until the
                // wait ends.
                case CommunicationManager.eComState.SwitchToWrjeProt:
                case CommunicationManager.eComState.SwitchToWrjeProtForWrite:
                case CommunicationManager.eComState.SwitchToWWSProt:
                case CommunicationManager.eComState.SetModbusRtuProtocol:
                    _SwitchTime = DateTime.Now;
                    communicationManager.ComState = CommunicationManager.eComState.SwitchingProt;
                    return;


                case CommunicationManager.eComState.SwitchingProt:
                    {
                        // Waits more than three seconds after the switch request before anything
                        // else is done.
                        if (!(DateTime.Now.Subtract(_SwitchTime).TotalSeconds > 3.0))
                        {
                            return;
                        }

                        // If the protocol is now a ProtocolModbus, the WWS manager is replaced by
                        // a Modbus manager that starts at GetHwSwData1. This method never runs for
                        // that Modbus manager.
                        if (_Protocol.GetType() == typeof(ProtocolModbus))
                        {
                            _CommunicationManager = new CommunicationManagerModbus();
                            ((CommunicationManagerModbus)_CommunicationManager).ComState = CommunicationManagerModbus.eComState.GetHwSwData1;
                            return;
                        }

                        // A saved NextState is used once and then reset to Invalid, so a later
                        // switch with no saved target reconnects from Connect.
                        if (communicationManager.NextState != CommunicationManager.eComState.Invalid)
                        {
                            communicationManager.ComState = communicationManager.NextState;
                            communicationManager.NextState = CommunicationManager.eComState.Invalid;
                            return;
                        }

                        communicationManager.ComState = CommunicationManager.eComState.Connect;
                        return;
                    }

                // Hardware read chain, one request per answer: GetHwInfo, GetVersion,
                // GetPlatformsNum, GetMaxPlatformsNum. Then, for each platform:
                // SetCurrentPlatform, GetChannelsNum, GetChannelsType, GetDCBrand,
                // GetAlphaTrimmedFilter, GetRate, GetGain, GetRange1 to GetRange3 and GetEquCoeff.
                case CommunicationManager.eComState.GetHwInfo:
                    communicationManager.ComState = CommunicationManager.eComState.GetVersion;
                    return;


                case CommunicationManager.eComState.GetVersion:
                    communicationManager.ComState = CommunicationManager.eComState.GetPlatformsNum;
                    return;


                case CommunicationManager.eComState.GetPlatformsNum:
                    communicationManager.ComState = CommunicationManager.eComState.GetMaxPlatformsNum;
                    return;


                case CommunicationManager.eComState.GetMaxPlatformsNum:
                    // The per-platform read loop starts with platform 0.
                    _Scale.CurrentPlatform = 0;
                    communicationManager.ComState = CommunicationManager.eComState.SetCurrentPlatform;
                    return;


                case CommunicationManager.eComState.SetCurrentPlatform:
                    communicationManager.ComState = CommunicationManager.eComState.GetChannelsNum;
                    return;


                case CommunicationManager.eComState.GetChannelsNum:
                    communicationManager.ComState = CommunicationManager.eComState.GetChannelsType;
                    return;


                case CommunicationManager.eComState.GetChannelsType:
                    communicationManager.ComState = CommunicationManager.eComState.GetDCBrand;
                    return;


                case CommunicationManager.eComState.GetDCBrand:
                    communicationManager.ComState = CommunicationManager.eComState.GetAlphaTrimmedFilter;
                    return;

                case CommunicationManager.eComState.GetAlphaTrimmedFilter:
                    communicationManager.ComState = CommunicationManager.eComState.GetRate;
                    return;


                case CommunicationManager.eComState.GetRate:
                    communicationManager.ComState = CommunicationManager.eComState.GetGain;
                    return;



                case CommunicationManager.eComState.GetGain:
                    communicationManager.ComState = CommunicationManager.eComState.GetRange1;
                    return;


                case CommunicationManager.eComState.GetRange1:
                    communicationManager.ComState = CommunicationManager.eComState.GetRange2;
                    return;


                case CommunicationManager.eComState.GetRange2:
                    communicationManager.ComState = CommunicationManager.eComState.GetRange3;
                    return;


                case CommunicationManager.eComState.GetRange3:
                    communicationManager.ComState = CommunicationManager.eComState.GetEquCoeff;
                    return;


                case CommunicationManager.eComState.GetEquCoeff:
                    // Stays in GetEquCoeff until _ChannelId reaches ChannelsNum; this case does
                    // not change _ChannelId itself.
                    if (_ChannelId >= _Scale.ChannelsNum)
                    {
                        communicationManager.ComState = CommunicationManager.eComState.GetCalPoints;
                    }

                    return;


                case CommunicationManager.eComState.GetCalPoints:
                    // Stays in GetCalPoints until _PointId goes above 8, so it leaves once the
                    // index reaches 9. This case does not change _PointId.
                    if (_PointId > 8)
                    {
                        communicationManager.ComState = CommunicationManager.eComState.GetUnit;
                    }

                    return;


                case CommunicationManager.eComState.GetUnit:
                    communicationManager.ComState = CommunicationManager.eComState.GetDecimals;
                    return;


                case CommunicationManager.eComState.GetDecimals:
                    communicationManager.ComState = CommunicationManager.eComState.GetMulRange;
                    return;


                case CommunicationManager.eComState.GetMulRange:
                    {
                        // Moves on to the next platform, or finishes the read. For example, with
                        // PlatformsNum 3, platforms 0, 1 and 2 are read, and then the current
                        // platform is reset to 0 for weighing. A PlatformsNum of 0 or 1 finishes
                        // after the first pass.
                        if (_Scale.CurrentPlatform + 1 < _Scale.PlatformsNum)
                        {
                            _Scale.CurrentPlatform++;
                            communicationManager.ComState = CommunicationManager.eComState.SetCurrentPlatform;
                            return;
                        }

                        _Scale.CurrentPlatform = 0;
                        communicationManager.ComState = CommunicationManager.eComState.SetCurrentPlatformForWeight;
                        return;
                    }

                case CommunicationManager.eComState.SetCurrentPlatformForWeight:
                    // After reading, the protocol is switched back to WWS. If the scale was
                    // already read before, polling restarts through RestartWeight. Otherwise the
                    // process continues to GetRateWWSProt, which begins the filter read. Either
                    // way, the parameters read so far are shown.
                    communicationManager.ComState = CommunicationManager.eComState.SwitchToWWSProt;
                    if (_ReadScale)
                    {
                        communicationManager.NextState = CommunicationManager.eComState.RestartWeight;
                    }
                    else
                    {
                        communicationManager.NextState = CommunicationManager.eComState.GetRateWWSProt;
                    }

                    ShowScaleParams(_Scale, true);
                    return;


                case CommunicationManager.eComState.RestartWeight:
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    return;


                case CommunicationManager.eComState.CalibrationInit:
                    {
                        // In the write path, each platform with calibration points writes its
                        // equation coefficients. A platform without calibration points is skipped
                        // to the next one, or, if it is the last, the write ends by selecting
                        // platform 0 for weighing.
                        if (_Scale.NumCalibrationPoints > 0)
                        {
                            communicationManager.ComState = CommunicationManager.eComState.SetEquCoeff;
                            return;
                        }

                        if (_Scale.CurrentPlatform + 1 < _Scale.PlatformsNum)
                        {
                            _Scale.CurrentPlatform++;
                            communicationManager.ComState = CommunicationManager.eComState.SetCurrentPlatformForWrite;
                            return;
                        }

                        _Scale.CurrentPlatform = 0;
                        communicationManager.ComState = CommunicationManager.eComState.SetCurrentPlatformForWeight;
                        return;
                    }

                case CommunicationManager.eComState.SetPlatformsNum:
                    // The configuration write starts by selecting platform 0 after the platform
                    // count has been set.
                    _Scale.CurrentPlatform = 0;
                    communicationManager.ComState = CommunicationManager.eComState.SetCurrentPlatformForWrite;
                    return;


                case CommunicationManager.eComState.SetCurrentPlatformForWrite:
                    // Per-platform write chain, one request per answer: SetChannelsNum,
                    // SetChannelsType, SetDCBrand, then the ranges.
                    communicationManager.ComState = CommunicationManager.eComState.SetChannelsNum;
                    return;


                case CommunicationManager.eComState.SetChannelsNum:
                    communicationManager.ComState = CommunicationManager.eComState.SetChannelsType;
                    return;


                case CommunicationManager.eComState.SetChannelsType:
                    communicationManager.ComState = CommunicationManager.eComState.SetDCBrand;
                    return;


                case CommunicationManager.eComState.SetDCBrand:
                    communicationManager.ComState = CommunicationManager.eComState.SetRange1;
                    return;


                case CommunicationManager.eComState.SetRange1:
                    // SetRange2 is sent only when RangeValues[1] has a positive capacity, and
                    // SetRange3 only when RangeValues[2] does. Every way out of the range writes
                    // resets _ChannelId to 0 for the coefficient loop.
                    if (_Scale.RangeValues[1].Capacity > 0.0)
                    {
                        communicationManager.ComState = CommunicationManager.eComState.SetRange2;
                        return;
                    }

                    _ChannelId = 0;
                    communicationManager.ComState = CommunicationManager.eComState.CalibrationInit;
                    return;


                case CommunicationManager.eComState.SetRange2:
                    if (_Scale.RangeValues[2].Capacity > 0.0)
                    {
                        communicationManager.ComState = CommunicationManager.eComState.SetRange3;
                        return;
                    }

                    _ChannelId = 0;
                    communicationManager.ComState = CommunicationManager.eComState.CalibrationInit;
                    return;


                case CommunicationManager.eComState.SetRange3:
                    _ChannelId = 0;
                    communicationManager.ComState = CommunicationManager.eComState.CalibrationInit;
                    return;


                case CommunicationManager.eComState.SetEquCoeff:
                    // Writes one coefficient set per channel. For example, with ChannelsNum 4,
                    // answers are accepted for _ChannelId 0 to 3; the fourth answer raises it to 4
                    // and moves on to calibration points from _PointId 0.
                    _ChannelId++;
                    if (_ChannelId < _Scale.ChannelsNum)
                    {
                        return;
                    }
                    _PointId = 0;
                    communicationManager.ComState = CommunicationManager.eComState.SetCalPoints;
                    return;


                case CommunicationManager.eComState.SetCalPoints:
                    {
                        // Writes points until _PointId goes above NumCalibrationPoints or above 8.
                        // For example, with 3 calibration points, answers for indices 0 to 3 are
                        // accepted, and then the state becomes SetUnit.
                        _PointId++;
                        if (_PointId > _Scale.NumCalibrationPoints || _PointId > 8)
                        {
                            communicationManager.ComState = CommunicationManager.eComState.SetUnit;
                        }

                        return;
                    }

                // Remaining per-platform write chain: SetUnit, SetDecimals, SetMulRange and
                // CalibrationEnd.
                case CommunicationManager.eComState.SetUnit:
                    communicationManager.ComState = CommunicationManager.eComState.SetDecimals;
                    return;


                case CommunicationManager.eComState.SetDecimals:
                    communicationManager.ComState = CommunicationManager.eComState.SetMulRange;
                    return;


                case CommunicationManager.eComState.SetMulRange:
                    communicationManager.ComState = CommunicationManager.eComState.CalibrationEnd;
                    return;


                case CommunicationManager.eComState.CalibrationEnd:
                    {
                        // Same platform loop as the read path, but it goes back to
                        // SetCurrentPlatformForWrite; after the last platform, platform 0 is
                        // selected for weighing.
                        if (_Scale.CurrentPlatform + 1 < _Scale.PlatformsNum)
                        {
                            _Scale.CurrentPlatform++;
                            communicationManager.ComState = CommunicationManager.eComState.SetCurrentPlatformForWrite;
                            return;
                        }

                        _Scale.CurrentPlatform = 0;
                        communicationManager.ComState = CommunicationManager.eComState.SetCurrentPlatformForWeight;
                        return;
                    }

                case CommunicationManager.eComState.GetWeight:
                case CommunicationManager.eComState.GetWeightWWSProt:
                    {
                        // Weight polling stays in place. When check settings exist with a nonzero
                        // CheckMode, every CHEK_REQUEST_INTERVAL-th accepted weight answer is
                        // followed by one GetCheckWeight request. For example, with an interval of
                        // 10, that happens on every tenth answer.
                        if (_Scale.CheckSettingsValue != null && (int)_Scale.CheckSettingsValue.CheckMode != 0)
                        {
                            _CheckRequest++;
                            if (_CheckRequest >= CHEK_REQUEST_INTERVAL)
                            {
                                communicationManager.ComState = CommunicationManager.eComState.GetCheckWeight;
                                _CheckRequest = 0;
                            }
                        }

                        return;
                    }

                case CommunicationManager.eComState.ZeroScale:
                case CommunicationManager.eComState.TareScale:
                    // Zero and tare are single commands that go back to weight polling.
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    return;

                case CommunicationManager.eComState.GetMaxFilters:
                    ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).MaxFilters = ((ProtocolWWS)_Protocol).ScaleData.MaxFilters;
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    ShowCover(_SelectedTool, false, true, true);
                    return;


                case CommunicationManager.eComState.GetNumStoredAdcFilters:
                    {
                        bool flag = false;
                        // Looks for the first platform with stored ADC filters; the loop stops as
                        // soon as one is found.
                        for (int i = 0; i < _Scale.PlatformsNum && !flag; i++)
                        {
                            if (_Scale.GetPlatform(i).NumAdcFilters > 0)
                            {
                                flag = true;
                                _FilterPlatformId = i;
                            }
                        }

                        if (flag)
                        {
                            // Filter indices start at 1 on the platform that was found.
                            _FilterId = 1;
                            communicationManager.ComState = CommunicationManager.eComState.GetStoredAdcFilters;
                        }
                        else
                        {
                            // With no stored ADC filters, the read is finished. The first
                            // completed read goes on to the check filters, and later reads go
                            // straight to GetMaxFilters. In both cases _ReadScale becomes true and
                            // the analysis tool gets the scale and is enabled for capture.
                            if (!_ReadScale)
                            {
                                MakeStartingReadCheckSequence();
                                communicationManager.ComState = CommunicationManager.eComState.GetNumStoredCheckFilters;
                            }
                            else
                            {
                                communicationManager.ComState = CommunicationManager.eComState.GetMaxFilters;
                            }
                            _ReadScale = true;
                            ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
                            ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
                        }

                        return;
                    }

                case CommunicationManager.eComState.GetStoredAdcFilters:
                    {
                        // Reads filters 1 to NumAdcFilters of the current platform one at a time.
                        // For example, with 2 filters, the second answer raises _FilterId to 3,
                        // and the search continues with the next platform that has filters,
                        // starting again at index 1.
                        _FilterId++;
                        if (_FilterId > _Scale.GetPlatform(_FilterPlatformId).NumAdcFilters)
                        {
                            bool flag2 = false;
                            for (int j = _FilterPlatformId + 1; j < _Scale.PlatformsNum && !flag2; j++)
                            {
                                if (_Scale.GetPlatform(j).NumAdcFilters > 0)
                                {
                                    _FilterPlatformId = j;
                                    flag2 = true;
                                }
                            }

                            if (flag2)
                            {
                                _FilterId = 1;
                            }
                            else
                            {
                                // Once no later platform has filters, the read finishes exactly as
                                // in GetNumStoredAdcFilters.
                                if (!_ReadScale)
                                {
                                    MakeStartingReadCheckSequence();
                                    communicationManager.ComState = CommunicationManager.eComState.GetNumStoredCheckFilters;
                                }
                                else
                                {
                                    communicationManager.ComState = CommunicationManager.eComState.GetMaxFilters;
                                }
                                _ReadScale = true;
                                ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
                                ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
                            }
                        }

                        return;
                    }

                case CommunicationManager.eComState.GetRateWWSProt:
                    // Reads the alpha-trimmed filter once per platform from index 0. For example,
                    // with 2 platforms, the second answer raises _FilterPlatformId to 2 and moves
                    // on to the stored ADC filters.
                    _FilterPlatformId = 0;
                    communicationManager.ComState = CommunicationManager.eComState.GetAlphaTrimmedFilterWWSProt;
                    return;


                case CommunicationManager.eComState.GetAlphaTrimmedFilterWWSProt:
                    {
                        _FilterPlatformId++;
                        if (_FilterPlatformId >= _Scale.PlatformsNum)
                        {
                            communicationManager.ComState = CommunicationManager.eComState.GetNumStoredAdcFilters;
                        }

                        return;
                    }

                case CommunicationManager.eComState.SetRateWWSProt:
                    // Filter write path: after the rate, the ADC filters are removed, starting
                    // with platform 0.
                    _FilterPlatformId = 0;
                    communicationManager.ComState = CommunicationManager.eComState.RemoveAdcFilters;
                    return;

                case CommunicationManager.eComState.RemoveAdcFilters:
                    {
                        // Stays in RemoveAdcFilters, and so repeats it, until the Rx handler
                        // reports exception 2.
                        if (exception == 2)
                        {
                            communicationManager.ComState = CommunicationManager.eComState.SetAlphaTrimmedFilterWWSProt;
                            return;
                        }

                        return;
                    }

                case CommunicationManager.eComState.SetAlphaTrimmedFilterWWSProt:
                    {
                        // Sends stored ADC filters 1 to NumAdcFilters for the platform in
                        // _FilterPlatformId. If that platform has none, it goes straight to
                        // SendBuildFilters.
                        if (_Scale.GetPlatform(_FilterPlatformId).NumAdcFilters > 0)
                        {
                            _FilterId = 1;
                            communicationManager.ComState = CommunicationManager.eComState.SendStoredAdcFilters;
                            return;
                        }

                        communicationManager.ComState = CommunicationManager.eComState.SendBuildFilters;
                        return;
                    }

                case CommunicationManager.eComState.SendStoredAdcFilters:
                    // Moves to SendBuildFilters once the index goes above the platform's filter
                    // count.
                    _FilterId++;
                    if (_FilterId > _Scale.GetPlatform(_FilterPlatformId).NumAdcFilters)
                    {
                        communicationManager.ComState = CommunicationManager.eComState.SendBuildFilters;
                    }

                    return;


                case CommunicationManager.eComState.SendBuildFilters:
                    // Ends a filter write: polling resumes and the analysis tool is given the
                    // scale again and enabled for capture.
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
                    ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
                    return;


                case CommunicationManager.eComState.ReadZero:
                    // Starts continuous sending: after ReadZero comes the baud-rate request. Once
                    // that request is answered, the port itself is switched to 115200 before
                    // StartContSend is sent.
                    communicationManager.ComState = CommunicationManager.eComState.SetBaudRateForContSend;
                    return;


                case CommunicationManager.eComState.SetBaudRateForContSend:
                    communicationManager.ComState = CommunicationManager.eComState.StartContSend;
                    _CommunicationDevice.SetSerialBaudRate(115200);
                    return;


                case CommunicationManager.eComState.RestoreBaudRate:
                    {
                        // Ends continuous sending at 9600 baud. The analysis tool is told the
                        // capture stopped only if it was the one that requested it, and
                        // ManageContData then handles the collected data.
                        communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                        _CommunicationDevice.SetSerialBaudRate(9600);
                        if (_CaptureSettings.CaptureRequestObj == _ToolItems[(int)eTool.Analysis].LinkedTool)
                        {
                            ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CaptureStopped();
                        }

                        ManageContData();
                        return;
                    }

                case CommunicationManager.eComState.RestoreBaudRateAfterSendAdcData:
                    // Returns to 9600 baud and polling after the ADC data transfer.
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    _CommunicationDevice.SetSerialBaudRate(9600);
                    return;


                case CommunicationManager.eComState.StartContSend:
                    {
                        // Clears the text buffer for the stream and notes the capture start for
                        // the analysis tool if it was the requester. The start time is recorded
                        // either way.
                        _AdcDataStr = "";
                        if (_CaptureSettings.CaptureRequestObj == _ToolItems[(int)eTool.Analysis].LinkedTool)
                        {
                            ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CaptureStarted();
                        }

                        _CaptureSettings.StartCaptureTime = DateTime.Now;
                        // Continuous data is received in ContRx. tmrCom is stopped and tmrCapture
                        // started, and the device is set to deliver received data as strings.
                        communicationManager.ComState = CommunicationManager.eComState.ContRx;
                        tmrCom.Enabled = false;
                        tmrCapture.Enabled = true;
                        _CommunicationDevice.ReceivedDataType = CommunicationDevice.eReceivedDataType.String;
                        return;
                    }

                case CommunicationManager.eComState.GetNumStoredCheckFilters:
                    {
                        // Reads check filters 1 to NumFilters when there are any, then
                        // GetMaxFilters.
                        if (_Scale.NumFilters > 0)
                        {
                            _FilterId = 1;
                            communicationManager.ComState = CommunicationManager.eComState.GetStoredCheckFilters;
                        }
                        else
                        {
                            communicationManager.ComState = CommunicationManager.eComState.GetMaxFilters;
                        }

                        return;
                    }

                case CommunicationManager.eComState.GetStoredCheckFilters:
                    {
                        // One check filter per answer. For example, with 2 filters, the second
                        // answer raises _FilterId to 3 and moves on to GetMaxFilters.
                        _FilterId++;
                        if (_FilterId > _Scale.NumFilters)
                        {
                            communicationManager.ComState = CommunicationManager.eComState.GetMaxFilters;
                        }

                        return;
                    }

                case CommunicationManager.eComState.SendStoreCheckcFilters:
                    {
                        // Writes check filters 1 to NumFilters, then finishes with
                        // SendBuildFilters.
                        _FilterId++;
                        if (_FilterId > _Scale.NumFilters)
                        {
                            communicationManager.ComState = CommunicationManager.eComState.SendBuildFilters;
                        }

                        return;
                    }

                case CommunicationManager.eComState.RemoveCheckFilters:
                    {
                        // Stays in RemoveCheckFilters until exception 2 is reported. Check filters
                        // are sent only when there are some and CheckMode is nonzero;
                        // CheckSettingsValue is read here without a null test whenever NumFilters
                        // is positive.
                        if (exception == 2)
                        {
                            if (_Scale.NumFilters > 0 && (int)_Scale.CheckSettingsValue.CheckMode != 0)
                            {
                                _FilterId = 1;
                                communicationManager.ComState = CommunicationManager.eComState.SendStoreCheckcFilters;
                            }
                            else
                            {
                                communicationManager.ComState = CommunicationManager.eComState.SendBuildFilters;
                            }
                        }

                        return;
                    }

                case CommunicationManager.eComState.GetCheckSettings:
                    {
                        // Passes the check settings that were read to the analysis tool, along
                        // with the scale, and enables capture before polling resumes.
                        communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                        ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
                        ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
                        ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CheckSettings = _Scale.CheckSettingsValue;
                        return;
                    }

                case CommunicationManager.eComState.SetCheckSettings:
                    // A check-settings write returns directly to polling.
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    return;


                case CommunicationManager.eComState.GetCheckWeight:
                    {
                        // The single check request goes back to polling; the protocol's check
                        // weight is read only when GotWeightPresent is set.
                        communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                        ProtocolWWS protocolWWS = (ProtocolWWS)_Protocol;
                        if (protocolWWS.GotWeightPresent)
                        {
                            double gotWeight = protocolWWS.GotWeight;
                            bool validWeight = protocolWWS.ValidWeight;
                        }

                        return;
                    }

                case CommunicationManager.eComState.SetBaudRateForSendAdcData:
                    // Switches the port to 460800 baud for the ADC data transfer; ComState is not
                    // changed in this case.
                    _CommunicationDevice.SetSerialBaudRate(460800);
                    return;


                case CommunicationManager.eComState.StartReadAdcData:
                    // Starting or stopping the ADC data read goes back to weight polling.
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    return;


                case CommunicationManager.eComState.StoptReadAdcData:
                    communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                    return;


                case CommunicationManager.eComState.SaveConfig:
                    {
                        communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;
                        // After saving, polling resumes, and the scale tool is told the save
                        // finished when a UScale requested it.
                        if (_CommunicationManager.RequesterObj.GetType() == typeof(UScale))
                        {
                            ((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).ConfigurationSaved(true);
                        }

                        return;
                    }

                // MakeDefault is the only case that breaks out of the switch instead of returning.
                case CommunicationManager.eComState.MakeDefault:
                    break;

                // States without a case, including GetProtocols, keep their ComState.
                default:
                    return;
            }

            // Reached only from MakeDefault, which goes back to weight polling.
            communicationManager.ComState = CommunicationManager.eComState.GetWeightWWSProt;



        }
    }
}
