/*
 * Shows scale state on the main form and builds the outgoing command for each communication state.
 * The Show*, Set* and ShowScaleParams methods may be called from non-UI threads, so most of them
 * re-invoke themselves on the UI thread before writing to uctWeight or to the tool controls held
 * in _ToolItems. While _SendingAdcData is true, the marshalled display updates are dropped instead
 * of invoked. ManageTxStateWwsWrje reads the CommunicationManager's ComState together with
 * _ChannelId, _PointId, _FilterId and _FilterPlatformId, which must be set before the matching
 * state is reached. It also stamps _SwitchMessageTime, which ShowWeight uses to blink ZERO or
 * TARE.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ObmeRex;
using TallaLin;
using System.Globalization;

namespace XSpeedTool
{
    public partial class frmMain : Form
    {
        #region Private delegates
        /// <summary>
        /// Maps a calibration status to a status message and colours on uctWeight, then sets the
        /// scale tool's end, cancel and save buttons. It writes to controls without an
        /// InvokeRequired check, so it has to be called on the UI thread.
        /// </summary>
        private void SwhoCalibrationStatus(Scale.eCalibStatus calibstatus)
        {
            // Both buttons start hidden. PointAcquisitionOk shows both of them,
            // PointAcquisitionError shows only cancel, and every other status leaves both hidden
            // unless the later UScale status check applies.
            bool endCalibVisible = false;
            bool cancelCalibVisible = false;
            switch (calibstatus)
            {
                case TallaLin.Scale.eCalibStatus.Idle:
                    // The null test comes first so that CalibStatusSet and Calibrated are never
                    // read on a missing scale. With no scale, the Idle message is simply cleared.
                    if (_Scale != null && _Scale.CalibStatusSet() && !_Scale.Calibrated)
                    {
                        uctWeight.SetStatusMessage(_Dictionary.Text("NOT_CALIBRATED_SCALE", "NOT CALIBRATED"), Color.Red, Color.White);
                    }
                    else
                    {
                        uctWeight.SetStatusMessage("", Color.Black, Color.White);
                    }
                    break;
                case TallaLin.Scale.eCalibStatus.PointAcquisition:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WT_ACQUISITION", "ACQUISITION"), Color.Yellow, Color.Black);
                    break;
                case TallaLin.Scale.eCalibStatus.PointAcquisitionOk:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WT_ACQUISITION_OK", "ACQUISITION OK"), Color.Lime, Color.Black);
                    endCalibVisible = true;
                    cancelCalibVisible = true;
                    break;
                case TallaLin.Scale.eCalibStatus.PointAcquisitionError:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WT_ACQUISITION_ERROR", "ACQUISITION ERROR"), Color.Red, Color.White);
                    cancelCalibVisible = true;
                    break;
                case TallaLin.Scale.eCalibStatus.CalibrationOk:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WT_CALIBRATION_OK", "CALIBRATION OK"), Color.Lime, Color.Black);
                    break;
                case TallaLin.Scale.eCalibStatus.CalibrationError:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WT_CALIBRATION_ERROR", "CALIBRATION ERROR"), Color.Red, Color.White);
                    break;
                case TallaLin.Scale.eCalibStatus.ZeroCalibration:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WT_ZERO_CALIBRATION", "ZERO CALIBRATION"), Color.Yellow, Color.Black);
                    break;
                case TallaLin.Scale.eCalibStatus.DisplacementAcquisition:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WT_UNBAL_ACQUISITION", "UNBALANCE ACQUISITION"), Color.Yellow, Color.Black);
                    break;
                case TallaLin.Scale.eCalibStatus.TheoreticalCalibration:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WAIT_UC", "WAIT ..."), Color.Yellow, Color.Black);
                    break;
                case TallaLin.Scale.eCalibStatus.EqualizingZero:
                    uctWeight.SetStatusMessage(_Dictionary.Text("WT_EQUALIZATION_ZERO", "EQUALIZATION ZERO"), Color.Yellow, Color.Black);
                    break;
                case TallaLin.Scale.eCalibStatus.EqualizingChannel:
                    // The localized text is used as a format string, and its {0} is filled with
                    // _EqualizationChannel.
                    uctWeight.SetStatusMessage(string.Format(_Dictionary.Text("WT_EQUALIZATION_CHANNEL", "EQUALIZATION {0}"), _EqualizationChannel), Color.Yellow, Color.Black);
                    break;
            }

            // The Scale slot's LinkedTool is cast straight to UScale, so this throws if that slot
            // is empty or holds another control type.
            UScale uscale = (UScale)_ToolItems[(int)eTool.Scale].LinkedTool;
            uscale.SetEndCalibrationVisibility(endCalibVisible);
            // Cancel also stays visible whenever the UScale itself is not Idle. A calibration that
            // the tool is still running can therefore be cancelled even in states that cleared the
            // flag above.
            uscale.SetCancelCalibrationVisibility(cancelCalibVisible || (uscale.ScaleStatus != UScale.eScaleStatus.Idle));
            // The save button is reset to its StartCalib role on every status change, whatever the
            // status is.
            uscale.SetSaveButton(UScale.eSaveStartCalib.StartCalib);

        }

        /// <summary>
        /// The signature mirrors ShowWeight, including its optional parameters, so that Invoke can
        /// call ShowWeight again with the same argument array.
        /// </summary>
        delegate void ShowWeightDelegate(string weight, Scale.eZeroStatus zero_status, Scale.eTareStatus tare_status, Scale.eTaremode tare_mode, bool stable_weight, Color? wcolor = null, UWeight.eStatus wstatus = UWeight.eStatus.Ok);
        private void ShowWeight(string weight, Scale.eZeroStatus zero_status, Scale.eTareStatus tare_status, Scale.eTaremode tare_mode, bool stable_weight, Color? wcolor = null, UWeight.eStatus wstatus = UWeight.eStatus.Ok)
        {
            // From a worker thread the call is re-run synchronously on the UI thread. If
            // _SendingAdcData is set, it is discarded, and the method returns either way so the
            // off-thread call never writes to controls.
            if (InvokeRequired)
            {
                if (!_SendingAdcData)
                {
                    Invoke(new ShowWeightDelegate(ShowWeight), new object[] { weight, zero_status, tare_status, tare_mode, stable_weight, wcolor, wstatus});
                }
                return;
            }

            string txt_weight = weight;
            // A pending or running zero takes precedence over a tare; the tare branch is only
            // checked when no zero is in progress.
            if (zero_status == TallaLin.Scale.eZeroStatus.ZERO_EXECUTING || zero_status == TallaLin.Scale.eZeroStatus.ZERO_REQUESTED)
            {
                // The elapsed time since the ZERO or TARE command was sent picks the text. Whole
                // seconds 0, 2, 4 show the label and odd seconds show the weight. For example,
                // 2300 ms gives 2 s, which is even, so "ZERO" is shown; 1500 ms gives 1 s, so the
                // weight is shown.
                int ms = (int)(DateTime.Now.Subtract(_SwitchMessageTime)).TotalMilliseconds;
                if ((ms / 1000) % 2 == 0)
                {
                    txt_weight = "ZERO";
                }
            }
            else if (tare_status == TallaLin.Scale.eTareStatus.TARE_EXECUTING || tare_status == TallaLin.Scale.eTareStatus.TARE_REQUESTED)
            {
                int ms = (int)(DateTime.Now.Subtract(_SwitchMessageTime)).TotalMilliseconds;
                if ((ms / 1000) % 2 == 0)
                {
                    txt_weight = "TARE";
                }
            }

            // At this point txt_weight holds either the weight passed in or the blinking ZERO/TARE
            // label.
            uctWeight.Weight = txt_weight;
            uctWeight.StableWeight = stable_weight;
            uctWeight.WeightStatus = wstatus;
        }


        /// <summary>
        /// Forwards directly to uctWeight without marshalling, so callers must already be on the UI
        /// thread.
        /// </summary>
        private void ShowPlatform(bool show, int platform)
        {
            uctWeight.ShowPlatform(show, platform);

        }

        /// <summary>
        /// Single-string delegate shared by ShowTare, ShowGross, ShowError and ShowUnit for their
        /// re-invocation.
        /// </summary>
        delegate void ShowValueDelegate(string value);
        /// <summary>
        /// Uses the same marshal-or-drop pattern as ShowWeight: re-invoke on the UI thread unless
        /// ADC data is being sent.
        /// </summary>
        private void ShowTare(string value)
        {
            if (InvokeRequired)
            {
                if (!_SendingAdcData)
                {
                    Invoke(new ShowValueDelegate(ShowTare), new object[] { value });
                }
                return;
            }

            uctWeight.Tare = value;
        }

        /// <summary>
        /// Same marshalling as ShowTare, but writes the gross value field.
        /// </summary>
        private void ShowGross(string value)
        {
            if (InvokeRequired)
            {
                if (!_SendingAdcData)
                {
                    Invoke(new ShowValueDelegate(ShowGross), new object[] { value });
                }
                return;
            }

            uctWeight.Gross = value;
        }

        /// <summary>
        /// Puts an error text in the main weight field instead of a number.
        /// </summary>
        private void ShowError(string msg)
        {
            if (InvokeRequired)
            {
                if (!_SendingAdcData)
                {
                    Invoke(new ShowValueDelegate(ShowError), new object[] { msg });
                }
                return;
            }

            uctWeight.Weight = msg;
            // Forcing stable and Ok means the message is drawn in the control's normal styling
            // rather than with an unstable or error status left from the last weight.
            uctWeight.StableWeight = true;
            uctWeight.WeightStatus = UWeight.eStatus.Ok;

        }

        private void ShowTareType(string value)
        {
        }



        /// <summary>
        /// Same marshalling as ShowTare, but sets the unit label.
        /// </summary>
        private void ShowUnit(string unit)
        {
            if (InvokeRequired)
            {
                if (!_SendingAdcData)
                {
                    Invoke(new ShowValueDelegate(ShowUnit), new object[] { unit });
                }
                return;
            }

            uctWeight.Unit = unit;
        }


        private void ShowScaleStatus(Scale scale)
        {
        }


        private delegate void SetConnectionStatusDelegate(bool connected);
        /// <summary>
        /// Only records the flag. No control is touched, so the delegate is not needed to reach the
        /// UI thread here.
        /// </summary>
        private void SetConnectionStatus(bool connected)
        {
            _DeviceConnected = connected;
        }



        private void TimeoutCom()
        {
        }

        /// <summary>
        /// Walks every tool but acts only on the Scale slot, passing the flag to the UScale there.
        /// The cast throws if that slot is not a UScale.
        /// </summary>
        private void SetCalibAndRxAllowed(bool allowed)
        {
            for (eTool e = eTool.First; e < eTool.Last; e++)
            {
                if (e == eTool.Scale)
                {
                    UScale uscale = (UScale)_ToolItems[(int)e].LinkedTool;
                    uscale.CalibAndRxAllowed(allowed);
                }
            }
        }

        private delegate void SetWeightControlsEnableDelegate(bool enable, bool scale_also = true, bool also_panel_platforms = true);
        /// <summary>
        /// Enables or disables the weight commands and each tool panel's commands. scale_also set
        /// to false leaves the Scale tool as it is; also_panel_platforms is not read in the body.
        /// </summary>
        private void SetWeightControlsEnable(bool enable, bool scale_also = true, bool also_panel_platforms = true)
        {
            // Off the UI thread the call is re-invoked with all three arguments, unless ADC data
            // is being sent, in which case it is dropped.
            if (InvokeRequired)
            {
                if (!_SendingAdcData)
                {
                    Invoke(new SetWeightControlsEnableDelegate(SetWeightControlsEnable), new object[] { enable, scale_also, also_panel_platforms });
                }
                return;
            }

            uctWeight.EnableCommands(enable);
            // The loop covers eTool.First up to, but not including, eTool.Last; empty tool slots
            // are skipped below.
            for (eTool e = eTool.First; e < eTool.Last; e++)
            {
                if (scale_also || e != eTool.Scale)
                {
                    if (_ToolItems[(int)e].LinkedTool != null)
                    {
                        UTool utool = (UTool)_ToolItems[(int)e].LinkedTool;

                        bool ena = enable;
                        // The Loadcells panel is only enabled when the scale works in
                        // DependentChannels mode, or in Mixed mode with more than one channel. For
                        // example, Mixed with ChannelsNum 1 stays disabled even when enable is
                        // true.
                        if (e == eTool.Loadcells)
                        {
                            ena = enable && ((_Scale.Operativemode == TallaLin.Scale.eOperativeMode.DependentChannels) || (_Scale.Operativemode == TallaLin.Scale.eOperativeMode.Mixed &&  _Scale.ChannelsNum > 1));
                        }
                        // The second argument is the scale's legal flag, taken as false when no
                        // scale is connected.
                        utool.EnableCommands(ena, _Scale != null ? _Scale.IsLegal() : false);
                    }
                }
            }


        }

        /// <summary>
        /// Marshals through a MethodInvoker lambda. Unlike the methods above, it does not check
        /// _SendingAdcData, so it runs even while ADC data is being sent.
        /// </summary>
        private void SetScaleControlsEnable(bool enable)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => { SetScaleControlsEnable(enable); }));
                return;
            }

            UTool utool = (UTool)_ToolItems[(int)eTool.Scale].LinkedTool;
            utool.EnableCommands(enable, _Scale != null ? _Scale.IsLegal() : false);
        }



        private delegate void ShowScaleParamsDelegate(Scale scale, bool settoolvalues);
        /// <summary>
        /// Pushes a scale's configuration into the Scale, Loadcells, Analysis and Test tools and
        /// into the capacity and resolution labels. It is always invoked on the UI thread
        /// regardless of _SendingAdcData, and a null scale changes nothing.
        /// </summary>
        private void ShowScaleParams(Scale scale, bool settoolvalues)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowScaleParamsDelegate(ShowScaleParams), new object[] { scale, settoolvalues });
                return;
            }

            if (scale != null)
            {
                // The exact GetType comparison matches only a UScale itself, not a subclass; the
                // same holds for the other three tool checks.
                if (_ToolItems[(int)eTool.Scale].LinkedTool != null && _ToolItems[(int)eTool.Scale].LinkedTool.GetType() == typeof(UScale))
                {
                    UScale uscale = (UScale)_ToolItems[(int)eTool.Scale].LinkedTool;
                    uscale.SetScaleParams(scale, settoolvalues);

                }

                if (_ToolItems[(int)eTool.Loadcells].LinkedTool != null && _ToolItems[(int)eTool.Loadcells].LinkedTool.GetType() == typeof(ULoadcells))
                {
                    ULoadcells uloadcells = (ULoadcells)_ToolItems[(int)eTool.Loadcells].LinkedTool;

                    int chnum;
                    List<int> chaddr = new List<int>();
                    List<int> chdec = new List<int>();
                    List<int> chvalue = new List<int>();
                    List<int> chres = new List<int>();
                    List<string> chunit = new List<string>();
                    List<double> reading = new List<double>();
                    List<double> chcoeff = new List<double>();

                    // Unbalance handling is offered in DependentChannels mode, or in Mixed mode
                    // with exactly one platform that has more than one channel. This test looks at
                    // platform 0's channel count, whereas SetWeightControlsEnable looks at the
                    // scale-wide count.
                    if (scale.Operativemode == TallaLin.Scale.eOperativeMode.DependentChannels || (scale.Operativemode == TallaLin.Scale.eOperativeMode.Mixed && scale.PlatformsNum == 1 && scale.GetPlatform(0).ChannelsNum > 1))
                    {
                        // The third argument is true only for analog channels.
                        uloadcells.EnableUnbalance(true, _Dictionary.Text("UNBALANCE_MANAGEMENT", "Read loadcells"), scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog);
                        chnum = scale.ChannelsNum;
                        // Builds one entry per channel: a 1-based address, the scale's decimals,
                        // the cell capacity, a fixed value of 10, the unit string, and platform
                        // 0's stored unbalance and equalization coefficient. With 4 channels the
                        // addresses are 1 to 4, and StoredCellUnbalance and EquCoeff must hold at
                        // least 4 entries.
                        for (int i = 0; i < chnum; i++)
                        {
                            chaddr.Add(i + 1);
                            chdec.Add(scale.Decimals);
                            chvalue.Add(scale.CellDataValue.Capacity);
                            chres.Add(10);
                            chunit.Add(scale.GetUnitString());
                            reading.Add(scale.GetPlatform(0).StoredCellUnbalance[i]);
                            chcoeff.Add(scale.GetPlatform(0).EquCoeff[i]);

                        }
                        uloadcells.SetLoadcells(chnum, chaddr, chdec, chunit, chvalue, chres, reading, chcoeff);
                        // The unbalance limits and alarm time also come from platform 0.
                        uloadcells.SetUnbalanceParameters(scale.GetPlatform(0).MaxCellUnbalance, scale.GetPlatform(0).MaxZeroCellUnbalance, scale.GetPlatform(0).UnbalanceAlarmTime);
                    }
                    else
                    {
                        // When unbalance is not applicable, the panel is disabled with the same
                        // label and the channel lists are not sent.
                        uloadcells.EnableUnbalance(false, _Dictionary.Text("UNBALANCE_MANAGEMENT", "Read loadcells"), false);
                    }
                }

                if (_ToolItems[(int)eTool.Analysis].LinkedTool != null && _ToolItems[(int)eTool.Analysis].LinkedTool.GetType() == typeof(UAnalysis))
                {
                    UAnalysis uanalysis = (UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool;
                    // Analysis and Test keep a reference to the scale object itself.
                    uanalysis.ScaleObj = scale;
                }

                if (_ToolItems[(int)eTool.Test].LinkedTool != null && _ToolItems[(int)eTool.Test].LinkedTool.GetType() == typeof(UTest))
                {
                    UTest utest = (UTest)_ToolItems[(int)eTool.Test].LinkedTool;
                    utest.ScaleObj = scale;
                }

                // Composes the labels from the scale's strings; for example, capacity "15.000" and
                // unit "kg" give "MAX 15.000 kg".
                uctWeight.MaxValue = "MAX " + scale.getStringCapacity() + " " + scale.GetUnitString();
                uctWeight.Resolution = "e " + scale.GetResolution() + " " + scale.GetUnitString();

            }

        }


        /// <summary>
        /// Returns WRJE_TIMEOUT only when _Protocol is exactly a ProtocolWRJE, and TIMEOUT for any
        /// other protocol type.
        /// </summary>
        private int ProtocolTimeout()
        {
            if (_Protocol.GetType() == typeof(ProtocolWRJE))
            {
                return WRJE_TIMEOUT;
            }
            else
            {
                return TIMEOUT;
            }
        }


        #endregion

        #region Public delegates


        #endregion

        #region Protected Methods
        #endregion

        #region Private methods

        /// <summary>
        /// Replaces _StatesSequence with a new sequence holding one item that pairs the
        /// GetCheckSettings and GetChannelsNum states.
        /// </summary>
        private void MakeStartingReadCheckSequence()
        {
            _StatesSequence = new CommandSequence(SEQUENCE_GET_STARTING_CHECKSETTINGS);
            _StatesSequence.Add(new SequenceItem((int)CommunicationManager.eComState.GetCheckSettings, (int)CommunicationManager.eComState.GetChannelsNum));
        }


        /// <summary>
        /// Returns the encoded command for the manager's current ComState, built by _Protocol.Send.
        /// It returns null when the manager is not exactly a CommunicationManager, when the state
        /// has no case, when a filter Id is not LP, KL or NT, or when GetWeightWWSProt switches to
        /// a pending request, so callers must handle null.
        /// </summary>
        private byte[] ManageTxStateWwsWrje()
        {
            byte[] msg = null;

            if (_CommunicationManager.GetType() != typeof(CommunicationManager))
            {
                return msg;
            }

            CommunicationManager.eComState comstate = ((CommunicationManager)_CommunicationManager).ComState;
            switch (comstate)
            {
                case CommunicationManager.eComState.Connect:
                    msg = _Protocol.Send("VERS");
                    break;
                case CommunicationManager.eComState.GetProtocols:
                    msg = _Protocol.Send("PROT", "H");
                    break;
                case CommunicationManager.eComState.SetModbusRtuProtocol:
                    // Casting to ProtocolWWS assumes the WWS protocol is active. The Modbus RTU id
                    // is only added when it is zero or more, and an Address485 of zero or less is
                    // sent as "1".
                    if (((ProtocolWWS)_Protocol).MbRtuId >= 0)
                    {
                        msg = _Protocol.Send("PROT", ((ProtocolWWS)_Protocol).ModbusProtId.ToString(), _Protocol.Address485 > 0 ? _Protocol.Address485.ToString() : "1", ((ProtocolWWS)_Protocol).MbRtuId.ToString(), "100", "0");
                    }
                    else
                    {
                        msg = _Protocol.Send("PROT", ((ProtocolWWS)_Protocol).ModbusProtId.ToString(), _Protocol.Address485 > 0 ? _Protocol.Address485.ToString() : "1",  "100", "0");
                    }
                    break;
                case CommunicationManager.eComState.ConnectVer:
                    msg = _Protocol.Send("RELF");
                    break;
                case CommunicationManager.eComState.SwitchToWrjeProt:
                // Both switch states send the same WRJE command; they differ only in what the
                // manager does next.
                case CommunicationManager.eComState.SwitchToWrjeProtForWrite:
                    msg = _Protocol.Send("WRJE");
                    break;
                case CommunicationManager.eComState.ConnectWrjeProt:
                // Both the WRJE connect step and the hardware-info query send HWINFO?.
                case CommunicationManager.eComState.GetHwInfo:
                    msg = _Protocol.Send("HWINFO?");
                    break;
                case CommunicationManager.eComState.GetVersion:
                    msg = _Protocol.Send("VERSION?");
                    break;
                case CommunicationManager.eComState.GetPlatformsNum:
                    msg = _Protocol.Send("PLNUM?");
                    break;
                case CommunicationManager.eComState.GetMaxPlatformsNum:
                    msg = _Protocol.Send("MAXPLNUM?");
                    break;
                case CommunicationManager.eComState.SetCurrentPlatform:
                case CommunicationManager.eComState.SetCurrentPlatformForWeight:
                case CommunicationManager.eComState.SetCurrentPlatformForWrite:
                    // All three platform-selection states send the current platform number, so
                    // _Scale.CurrentPlatform must already hold the wanted platform.
                    msg = _Protocol.Send("PL", _Scale.CurrentPlatform);
                    break;
                case CommunicationManager.eComState.GetChannelsNum:
                    msg = _Protocol.Send("CHNUM?");
                    break;
                case CommunicationManager.eComState.GetChannelsType:
                    msg = _Protocol.Send("CHTYPE?");
                    break;
                case CommunicationManager.eComState.GetDCBrand:
                    msg = _Protocol.Send("DCBRAND?");
                    break;
                case CommunicationManager.eComState.GetAlphaTrimmedFilter:
                    msg = _Protocol.Send("TRIM?");
                    break;
                case CommunicationManager.eComState.GetRate:
                    msg = _Protocol.Send("RATE?");
                    break;
                case CommunicationManager.eComState.GetGain:
                    msg = _Protocol.Send("GAIN?");
                    break;
                case CommunicationManager.eComState.GetRange1:
                case CommunicationManager.eComState.GetRange2:
                case CommunicationManager.eComState.GetRange3:
                    // The range number is the state's offset from GetRange1 plus one. Assuming the
                    // three states are consecutive, GetRange2 gives 1 + 1 = 2.
                    msg = _Protocol.Send("RANGE?", _CommunicationManager.GetState() - (int)CommunicationManager.eComState.GetRange1 + 1);
                    break;
                case CommunicationManager.eComState.GetEquCoeff:
                    // _ChannelId and _PointId select which coefficient or point is read; they are
                    // set outside this method before the state is entered.
                    msg = _Protocol.Send("EQUCOEFF?", _ChannelId);
                    break;
                case CommunicationManager.eComState.GetCalPoints:
                    msg = _Protocol.Send("CALPOINT?", _PointId);
                    break;
                case CommunicationManager.eComState.GetUnit:
                    msg = _Protocol.Send("UM?");
                    break;
                case CommunicationManager.eComState.GetDecimals:
                    msg = _Protocol.Send("DECPOS?");
                    break;
                case CommunicationManager.eComState.GetMulRange:
                    msg = _Protocol.Send("MULRANGE?");
                    break;
                // WRITE PARAMETERS
                case CommunicationManager.eComState.CalibrationInit:
                    msg = _Protocol.Send("CALINIT");
                    break;
                case CommunicationManager.eComState.SetPlatformsNum:
                    msg = _Protocol.Send("PLNUM", _Scale.PlatformsNum);
                    break;
                case CommunicationManager.eComState.SetChannelsNum:
                    msg = _Protocol.Send("CHNUM", _Scale.ChannelsNum);
                    break;
                case CommunicationManager.eComState.SetChannelsType:
                    msg = _Protocol.Send("CHTYPE", (int)_Scale.ChannelsType);
                    break;
                case CommunicationManager.eComState.SetDCBrand:
                    msg = _Protocol.Send("DCBRAND", (int)_Scale.DigitalCellsBrand);
                    break;
                case CommunicationManager.eComState.SetRange1:
                    // Range numbers 1 to 3 are mapped to RangeValues indices 0 to 2, so
                    // RangeValues needs at least three entries.
                    msg = _Protocol.Send("RANGE", 1, _Scale.RangeValues[0].Capacity, _Scale.RangeValues[0].Division);
                    break;
                case CommunicationManager.eComState.SetRange2:
                    msg = _Protocol.Send("RANGE", 2, _Scale.RangeValues[1].Capacity, _Scale.RangeValues[1].Division);
                    break;
                case CommunicationManager.eComState.SetRange3:
                    msg = _Protocol.Send("RANGE", 3, _Scale.RangeValues[2].Capacity, _Scale.RangeValues[2].Division);
                    break;
                case CommunicationManager.eComState.SetEquCoeff:
                    // _ChannelId indexes EquCoeff directly, so it must be a valid 0-based index
                    // into that list.
                    msg = _Protocol.Send("EQUCOEFF", _ChannelId, (double)_Scale.EquCoeff[_ChannelId]);
                    break;
                case CommunicationManager.eComState.SetCalPoints:
                    // The same _PointId is both sent as the point number and used as the
                    // CalibPoints index.
                    msg = _Protocol.Send("CALPOINT", _PointId, _Scale.CalibPoints[_PointId].Weight, _Scale.CalibPoints[_PointId].Adc);
                    break;
                case CommunicationManager.eComState.SetUnit:
                    msg = _Protocol.Send("UM", (int)_Scale.Unit);
                    break;
                case CommunicationManager.eComState.SetDecimals:
                    msg = _Protocol.Send("DECPOS", _Scale.Decimals);
                    break;
                case CommunicationManager.eComState.SetMulRange:
                    msg = _Protocol.Send("MULRANGE", (int)_Scale.MulRange);
                    break;
                case CommunicationManager.eComState.CalibrationEnd:
                    msg = _Protocol.Send("CALEND");
                    break;
                case CommunicationManager.eComState.GetWeight:
                    msg = _Protocol.Send("WEIGHT?");
                    break;
                case CommunicationManager.eComState.SwitchToWWSProt:
                    msg = _Protocol.Send("QUIT");
                    break;
                case CommunicationManager.eComState.GetMaxFilters:
                    msg = _Protocol.Send("FILTERSM");
                    break;
                case CommunicationManager.eComState.RestartWeight:
                    msg = _Protocol.Send("STWT");
                    break;
                case CommunicationManager.eComState.GetWeightWWSProt:
                    // If another state has been requested, the manager switches to it and the
                    // request is cleared, and nothing is sent on this turn (msg stays null).
                    // Otherwise a weight is requested for channel 0: WEIGHTD when _RequestAdcpoint
                    // is positive, WEIGHTA otherwise.
                    if ((((CommunicationManager)_CommunicationManager).RequestComState != CommunicationManager.eComState.Invalid))
                    {
                        ((CommunicationManager)_CommunicationManager).ComState = ((CommunicationManager)_CommunicationManager).RequestComState;
                        ((CommunicationManager)_CommunicationManager).RequestComState = CommunicationManager.eComState.Invalid;
                    }
                    else
                    {
                        int ch = 0;
                        if (_RequestAdcpoint > 0)
                        {
                            msg = _Protocol.Send("WEIGHTD", ch.ToString());
                        }
                        else
                        {
                            msg = _Protocol.Send("WEIGHTA", ch.ToString());
                        }
                    }
                    break;
                case CommunicationManager.eComState.ZeroScale:
                    {
                        int nZ = 0;
                        msg = _Protocol.Send("ZERO", nZ.ToString());
                        // Stamping the send time starts ShowWeight's one-second ZERO/TARE blinking
                        // from this moment.
                        _SwitchMessageTime = DateTime.Now;
                        break;
                    }
                case CommunicationManager.eComState.TareScale:
                    {
                        int nT = 0;
                        msg = _Protocol.Send("TARE", nT.ToString());
                        _SwitchMessageTime = DateTime.Now;
                        break;
                    }
                case CommunicationManager.eComState.GetNumStoredAdcFilters:
                    msg = _Protocol.Send("FILTERSNS", "1");
                    break;
                case CommunicationManager.eComState.GetStoredAdcFilters:
                    msg = _Protocol.Send("FILTERSGS", "1", _FilterId.ToString(), _FilterPlatformId.ToString());
                    break;
                case CommunicationManager.eComState.GetRateWWSProt:
                    msg = _Protocol.Send("RATEG");
                    break;
                case CommunicationManager.eComState.SetRateWWSProt:
                    msg = _Protocol.Send("RATES", _Scale.ExternRate.ToString());
                    break;
                case CommunicationManager.eComState.RemoveAdcFilters:
                    msg = _Protocol.Send("FILTERSDS", "1", "1", _FilterPlatformId.ToString());
                    break;
                case CommunicationManager.eComState.GetAlphaTrimmedFilterWWSProt:
                    msg = _Protocol.Send("ALTRG", _FilterPlatformId.ToString());
                    break;
                case CommunicationManager.eComState.SetAlphaTrimmedFilterWWSProt:
                    msg = _Protocol.Send("ALTRS", _FilterPlatformId.ToString(), _Scale.AlphaTrimmedFilter.MovingAverageWindow.ToString(), _Scale.AlphaTrimmedFilter.MovingAverageAverage.ToString(), _Scale.AlphaTrimmedFilter.MovinAveragePit.ToString());
                    break;
                // _FilterId is 1-based, so it is reduced by one to index the platform's AdcFilter
                // list. An Id other than LP, KL or NT leaves msg null.
                case CommunicationManager.eComState.SendStoredAdcFilters:
                    {
                        switch (_Scale.GetPlatform(_FilterPlatformId).AdcFilter[_FilterId - 1].Id)
                        {
                            case "LP":
                                {
                                    double s = _Scale.GetPlatform(_FilterPlatformId).AdcFilter[_FilterId - 1].Parameters[0].Value;
                                    // The "en" culture keeps the decimal separator a dot, as in
                                    // the KL and NT branches.
                                    string f = s.ToString("N1", new CultureInfo("en"));
                                    msg = _Protocol.Send("FILTERSSS", "1", _FilterId.ToString(), _FilterPlatformId.ToString(), "LP", f);
                                    break;
                                }
                            case "KL":
                                {
                                    // The filter is cast to FilterKalman, so any filter with Id
                                    // "KL" must be of that type. Its P, Q and R values are sent
                                    // with six decimals, for example 0.0001 becomes "0.000100".
                                    TallaLin.Filters.FilterKalman fLt = (TallaLin.Filters.FilterKalman)_Scale.GetPlatform(_FilterPlatformId).AdcFilter[_FilterId - 1];
                                    double k1 = fLt.Kalman_P;
                                    double k2 = fLt.Kalman_Q;
                                    double k3 = fLt.Kalman_R;
                                    msg = _Protocol.Send("FILTERSSS", "1", _FilterId.ToString(), _FilterPlatformId.ToString(), "KL", k1.ToString("N6", new CultureInfo("en")), k2.ToString("N6", new CultureInfo("en")), k3.ToString("N6", new CultureInfo("en")));
                                    break;
                                }
                            case "NT":
                                {
                                    // NT is formatted like LP, with its first parameter rounded to
                                    // one decimal, for example 2.25 becomes "2.3".
                                    double s = _Scale.GetPlatform(_FilterPlatformId).AdcFilter[_FilterId - 1].Parameters[0].Value;
                                    string f = s.ToString("N1", new CultureInfo("en"));
                                    msg = _Protocol.Send("FILTERSSS", "1", _FilterId.ToString(), _FilterPlatformId.ToString(), "NT", f);
                                    break;
                                }
                        }
                        break;
                    }
                case CommunicationManager.eComState.SendBuildFilters:
                    msg = _Protocol.Send("FILTERSB");
                    break;
                case CommunicationManager.eComState.ReadZero:
                    msg = _Protocol.Send("GZER");
                    break;
                case CommunicationManager.eComState.SetBaudRateForContSend:
                    msg = _Protocol.Send("BAUD", "4");
                    break;
                case CommunicationManager.eComState.RestoreBaudRate:
                case CommunicationManager.eComState.RestoreBaudRateAfterSendAdcData:
                    // Both restore states send the same BAUD argument.
                    msg = _Protocol.Send("BAUD", "0");
                    break;
                case CommunicationManager.eComState.StartContSend:
                    {
                        // Switches reception to the binary continuous mode and empties _AdcDataStr
                        // before the start command is built.
                        _BinaryContRx = true;
                        _AdcDataStr = "";
                        int dec = _Scale.Decimals;
                        string param1 = "0";
                        string param2 = "0";

                        // StartStop and Time captures send short commands; every other capture
                        // type sends the full trigger form in the else branch.
                        if (_CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.StartStop)
                        {
                            msg = _Protocol.Send("STRS", "2");
                        }
                        else if (_CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Time)
                        {
                            // The Time capture's value is truncated toward zero to an integer
                            // before sending.
                            param1 = ((int)_CaptureSettings.CaptureData1).ToString();
                            msg = _Protocol.Send("STRS", "2", param1);
                        }
                        else
                        {
                            // The number format follows the scale decimals; for example, decimals
                            // 2 gives "0.00", so a value of 12.5 is sent as "12.50".
                            string f = "0";
                            if (dec > 0)
                            {
                                f = f + "." + new string('0', dec);
                            }
                            param1 = _CaptureSettings.CaptureData1.ToString(f, new CultureInfo("en"));
                            param2 = _CaptureSettings.CaptureData2.ToString(f, new CultureInfo("en"));

                            // The stream rate is half the scale rate, rounded, then clamped to 2
                            // through 1000. For example, Rate 25 gives 13, Rate 2 gives 1, which
                            // is raised to 2, and Rate 3000 gives 1500, which is capped at 1000.
                            int cont_rate = (int)(0.5 * _Scale.Rate + 0.5);
                            if (cont_rate < 2) cont_rate = 2;
                            if (cont_rate > 1000) cont_rate = 1000;

                            if (_CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Triggers_Loading_Pulse)
                            {
                                msg = _Protocol.Send("STRS", "2", "0", param1, param2, cont_rate.ToString());
                            }
                            else
                            {
                                // The last argument is the capture type's numeric value minus one;
                                // for example, a type value of 3 is sent as "2".
                                msg = _Protocol.Send("STRS", "2", "0", param1, param2, cont_rate.ToString(), ((int)_CaptureSettings.CaptureType - 2 + 1).ToString());
                            }

                        }
                        break;
                    }
                case CommunicationManager.eComState.StopContSend:
                    msg = _Protocol.Send("STPS", "1");
                    break;

                case CommunicationManager.eComState.GetNumStoredCheckFilters:
                    msg = _Protocol.Send("FILTERSNS", "0");
                    break;
                case CommunicationManager.eComState.GetStoredCheckFilters:
                    msg = _Protocol.Send("FILTERSGS", "0", _FilterId.ToString());
                    break;
                // Handles check filters the way SendStoredAdcFilters handles ADC filters, but uses
                // the scale-wide Filter list, the "0" group and no platform id. An unmatched Id
                // leaves msg null.
                case CommunicationManager.eComState.SendStoreCheckcFilters:
                    {
                        switch (_Scale.Filter[_FilterId - 1].Id)
                        {
                            case "LP":
                                {
                                    double s = _Scale.Filter[_FilterId - 1].Parameters[0].Value;
                                    string f = s.ToString("N1", new CultureInfo("en"));
                                    msg = _Protocol.Send("FILTERSSS", "0", _FilterId.ToString(), "LP", f);
                                    break;
                                }
                            case "KL":
                                {
                                    TallaLin.Filters.FilterKalman fLt = (TallaLin.Filters.FilterKalman)_Scale.Filter[_FilterId - 1];
                                    double k1 = fLt.Kalman_P;
                                    double k2 = fLt.Kalman_Q;
                                    double k3 = fLt.Kalman_R;
                                    msg = _Protocol.Send("FILTERSSS", "0", _FilterId.ToString(), "KL", k1.ToString("N6", new CultureInfo("en")), k2.ToString("N6", new CultureInfo("en")), k3.ToString("N6", new CultureInfo("en")));
                                    break;
                                }
                            case "NT":
                                {
                                    double s = _Scale.Filter[_FilterId - 1].Parameters[0].Value;
                                    string f = s.ToString("N1", new CultureInfo("en"));
                                    msg = _Protocol.Send("FILTERSSS", "0", _FilterId.ToString(), "NT", f);
                                    break;
                                }
                        }
                        break;
                    }
                case CommunicationManager.eComState.RemoveCheckFilters:
                    msg = _Protocol.Send("FILTERSDS", "0", "1");
                    break;

                case CommunicationManager.eComState.GetCheckSettings:
                    msg = _Protocol.Send("CHECKG");
                    break;

                case CommunicationManager.eComState.SetCheckSettings:
                    // Sends the seven check settings in order. Threshold, dynamic zero and
                    // tolerance band are formatted with the scale decimals, and the factor with
                    // six decimals.
                    msg = _Protocol.Send("CHECKS", _Scale.CheckSettingsValue.GetModeStr(), _Scale.CheckSettingsValue.GetThresholdLevelStr(_Scale.Decimals),
                        _Scale.CheckSettingsValue.GetDynamicZeroStr(_Scale.Decimals), _Scale.CheckSettingsValue.SettingCounter.ToString(), _Scale.CheckSettingsValue.MeasuringCounter.ToString(),
                        _Scale.CheckSettingsValue.GetToleranceBandStr(_Scale.Decimals), _Scale.CheckSettingsValue.GetFactorStr(6));
                    break;

                case CommunicationManager.eComState.GetCheckWeight:
                    msg = _Protocol.Send("CHECKW");
                    break;
                case CommunicationManager.eComState.SetBaudRateForSendAdcData:
                    msg = _Protocol.Send("BAUD", "9");
                    break;
                case CommunicationManager.eComState.SendAdcBuffer0Ready:
                    // The first argument selects ADC buffer 0 or 1.
                    msg = _Protocol.Send("CSTO", "0", "1");
                    break;
                case CommunicationManager.eComState.SendAdcBuffer1Ready:
                    msg = _Protocol.Send("CSTO", "1", "1");
                    break;
                case CommunicationManager.eComState.StartReadAdcData:
                    msg = _Protocol.Send("CRUN", "1");
                    break;
                case CommunicationManager.eComState.StoptReadAdcData:
                    msg = _Protocol.Send("CRUN", "0");
                    break;
                case CommunicationManager.eComState.SaveConfig:
                    msg = _Protocol.Send("SAVE");
                    break;
                case CommunicationManager.eComState.MakeDefault:
                    msg = _Protocol.Send("DFLT");
                    break;
                case CommunicationManager.eComState.GetMultiOffset:
                    msg = _Protocol.Send("MOFFS");
                    break;
                case CommunicationManager.eComState.SetMultiOffset:
                    msg = _Protocol.Send("MOFFS", _Scale.MultiOffset.ToString());
                    break;

            }

            // Null here means there is nothing to transmit for the current state.
            return msg;
        }


        #endregion

    }
}
