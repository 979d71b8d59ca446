/*
 * Interprets each reply from the connected scale according to the communication manager's current
 * state. The method reads ComState, casts _Protocol to the WWS or WRJE protocol type that state
 * expects, and checks the reply either with CheckCommandAnswer or by testing for an ACK first
 * byte. Parsed values move from the protocol's ScaleData into the shared _Scale, which is created
 * on first use from the configured Id. It returns true when a reply is accepted. Some states
 * instead write a new ComState themselves, or replace _Protocol with a new WWS, WRJE or Modbus
 * instance, so every later state must match the protocol type then in place. _ChannelId and
 * _PointId carry indexed reads across successive calls, while _FilterId and _FilterPlatformId are
 * read but not changed here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;


using ObmeRex;
using TallaLin;
using TallaLin.Filters;
using XSpeedTool;

namespace XSpeedTool
{
	public partial class frmMain : Form
	{

		/// <summary>
		/// ans is compared only in the two switch-to-WRJE states; every other state reads
		/// _Protocol.LastAnswer. exception stays 0 except in the two filter-removal states, where
		/// it carries LastException, so an accepted exception 2 can be told apart from a plain
		/// confirmation.
		/// </summary>
		private bool ManageRxStateWwsWrje(string ans, out int exception)
  {
    bool retValue = false;
		exception = 0;
    // ComState is read once to pick the case. Cases that redirect the manager write ComState
    // directly and leave retValue false.
    CommunicationManager.eComState comState = ((CommunicationManager)_CommunicationManager).ComState;

    switch (comState)
		{
		case CommunicationManager.eComState.Connect:
			ProtocolWWS protWWS = (ProtocolWWS)_Protocol;
			// A VERS reply copies the firmware release into _Scale and shows it. If the device
			// instead reports exception 3, the state moves to ConnectVer so that RELF is tried
			// next, and false is returned.
			if (protWWS.CheckCommandAnswer("VERS", _Protocol.LastAnswer, 0))  //Check firmware Release
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.FwReleaseData = protWWS.ScaleData.FwReleaseData;
				ShowRelease(_Scale.FwReleaseData);
			  retValue = true;
			} 
      else if (protWWS.LastException > 0 && protWWS.LastException == 3) //Invalid Code
			{
				((CommunicationManager)_CommunicationManager).ComState = CommunicationManager.eComState.ConnectVer; //try WRJE protocol
			}
			break;

		case CommunicationManager.eComState.GetProtocols:
			bool foundWrje = false; 
			ProtocolWWS protGetPro = (ProtocolWWS)_Protocol;
			// PROT with argument H reports the supported protocols. A non-negative ModbusProtId
			// moves the state to SetModbusRtuProtocol; otherwise the state moves to ConnectVer.
			// This case never returns true.
			if (protGetPro.CheckCommandAnswer("PROT", _Protocol.LastAnswer, 0, "H") && protGetPro.ModbusProtId >= 0)  //Check modbus protocol
			{
				foundWrje = true;
				//Try switch to Modbus protocol (RTU mode)
				((CommunicationManager)_CommunicationManager).ComState = CommunicationManager.eComState.SetModbusRtuProtocol;
			}
			if (!foundWrje)
			{
				((CommunicationManager)_CommunicationManager).ComState = CommunicationManager.eComState.ConnectVer; //try WRJE protocol
			}
			break;

		case CommunicationManager.eComState.SetModbusRtuProtocol:
			ProtocolWWS protSetPro = (ProtocolWWS)_Protocol;
			// Once the device confirms the switch, _Protocol is replaced by a Modbus instance
			// addressed by the configured Id, or by 1 when the Id is 0 or negative. Every later
			// call therefore sees Modbus instead of WWS.
			if (protSetPro.CheckCommandAnswer("PROT", _Protocol.LastAnswer, 0))
			{
				_Protocol = new ProtocolModbus(_Configuration.Id > 0 ? _Configuration.Id : 1);
				((ProtocolModbus)_Protocol).IsTimeDelimited = true;
				((ProtocolModbus)_Protocol).DelimiterTime = 50;
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.ConnectVer:
			ProtocolWWS protVer = (ProtocolWWS)_Protocol;
			// This is the second identification attempt, reached after VERS failed with exception
			// 3; a valid RELF reply fills the same firmware fields as VERS.
			if (protVer.CheckCommandAnswer("RELF", _Protocol.LastAnswer, 0))  //Check firmware Release
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.FwReleaseData = protVer.ScaleData.FwReleaseData;
				ShowRelease(_Scale.FwReleaseData);
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetMultiOffset:
			ProtocolWWS protWWSMOffs = (ProtocolWWS)_Protocol;
			// _Scale is created before the check because this state returns true either way:
			// without a valid MOFFS reply, MultiOffset falls back to 0.
			if (_Scale == null)
			{
					_Scale = new Scale(_Configuration.Id);
			}
			if (protWWSMOffs.CheckCommandAnswer("MOFFS", _Protocol.LastAnswer, 0))
			{
				_Scale.MultiOffset = protWWSMOffs.MultiOffset;
			}
			else
			{
				_Scale.MultiOffset = 0;
			}
			retValue = true;
			break;

		case CommunicationManager.eComState.SwitchToWrjeProt:
		case CommunicationManager.eComState.SwitchToWrjeProtForWrite:
			// Only the exact text OK in ans is accepted. _Protocol then becomes a WRJE instance
			// with the configured Id (1 when the Id is 0 or less) and two single-byte marker
			// arrays, and every following WRJE case casts to that type.
			if (ans == "OK")
			{
				_Protocol = new ProtocolWRJE(_Configuration.Id > 0 ? _Configuration.Id : 1, new byte[] { 0x02 }, new byte[] { 0x03 });
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.ConnectWrjeProt:
		case CommunicationManager.eComState.GetHwInfo:
			// For both states, any reply starting with ACK returns true. Only GetHwInfo with a
			// matching HWINFO? answer marks the connection live, loads the hardware info and shows
			// the serial number and legal status.
			if (_Protocol.LastAnswer[0] == Protocol.ACK)
			{
				retValue = true;
				ProtocolWRJE protHwInfo = (ProtocolWRJE)_Protocol;
				if (protHwInfo.LastAnswer[0] == Protocol.ACK && protHwInfo.CheckCommandAnswer("HWINFO?", _Protocol.LastAnswer, 1))
				{
					if (((CommunicationManager)_CommunicationManager).ComState == CommunicationManager.eComState.GetHwInfo)
					{
						SetConnectionStatus(true);
						if (_Scale == null)
						{
							_Scale = new Scale(_Configuration.Id);
						}
						_Scale.HwInfoData = ((ProtocolWRJE)_Protocol).ScaleData.HwInfoData;
						// ParamsChanged works as a set of per-parameter flags: each successful
						// read clears its own slot, for example 0 here, 1 for version, 2 for
						// platform count and 3 for the maximum.
						_Scale.ParamsChanged[0] = false;
						ShowSerialNo(_Scale.HwInfoData.SerialNo);
						ShowLegalScale(_Scale.IsLegal());
					}
				}
			}
			break;

		case CommunicationManager.eComState.GetVersion:
			// GetVersion returns true on any ACK, but it stores VersionData only when the VERSION?
			// answer check also passes.
			if (_Protocol.LastAnswer[0] == Protocol.ACK)
			{
				retValue = true;
				ProtocolWRJE protVersion = (ProtocolWRJE)_Protocol;
				if (protVersion.LastAnswer[0] == Protocol.ACK && protVersion.CheckCommandAnswer("VERSION?", _Protocol.LastAnswer, 1))
				{
					if (_Scale == null)
					{
						_Scale = new Scale(_Configuration.Id);
					}
					_Scale.VersionData = ((ProtocolWRJE)_Protocol).ScaleData.VersionData;
					_Scale.ParamsChanged[1] = false;
				}
			}
			break;

		case CommunicationManager.eComState.GetPlatformsNum:
			// retValue is set before the check, so a missing ACK or a mismatched answer still
			// returns true, and _Scale and ParamsChanged[2] stay unchanged. The same holds for the
			// following getters through GetMulRange, except EquCoeff and calibration points, which
			// return true only on a valid reply.
			retValue = true;
			ProtocolWRJE protPlNum = (ProtocolWRJE)_Protocol;
			if (protPlNum.LastAnswer[0] == Protocol.ACK && protPlNum.CheckCommandAnswer("PLNUM?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.PlatformsNum = ((ProtocolWRJE)_Protocol).ScaleData.PlatformsNum;
				_Scale.ParamsChanged[2] = false;
			}
			break;

		case CommunicationManager.eComState.GetMaxPlatformsNum:
			retValue = true;
			ProtocolWRJE protMaxPlNum = (ProtocolWRJE)_Protocol;
			if (protMaxPlNum.LastAnswer[0] == Protocol.ACK && protMaxPlNum.CheckCommandAnswer("MAXPLNUM?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.MaxPlatformsNum = ((ProtocolWRJE)_Protocol).ScaleData.MaxPlatformsNum;
				_Scale.ParamsChanged[3] = false;
			}
			break;

		case CommunicationManager.eComState.SetCurrentPlatform:
		case CommunicationManager.eComState.SetCurrentPlatformForWeight:
		case CommunicationManager.eComState.SetCurrentPlatformForWrite:
			// On ACK, the platform already chosen in _Scale is copied into the protocol's
			// ScaleData so both agree on the current platform. This case expects _Scale to exist
			// already.
			ProtocolWRJE protSetPlid = (ProtocolWRJE)_Protocol;
			if (protSetPlid.LastAnswer[0] == Protocol.ACK)
			{
				retValue = true;
				protSetPlid.ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
			}
			break;

		case CommunicationManager.eComState.GetChannelsNum:
			retValue = true;
			ProtocolWRJE protChNum = (ProtocolWRJE)_Protocol;
			if (protChNum.LastAnswer[0] == Protocol.ACK && protChNum.CheckCommandAnswer("CHNUM?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.ChannelsNum = ((ProtocolWRJE)_Protocol).ScaleData.ChannelsNum;
				_Scale.ParamsChanged[4] = false;
			}
			break;

		case CommunicationManager.eComState.GetChannelsType:
			retValue = true;
			ProtocolWRJE protChType = (ProtocolWRJE)_Protocol;
			if (protChType.LastAnswer[0] == Protocol.ACK && protChType.CheckCommandAnswer("CHTYPE?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.ChannelsType = ((ProtocolWRJE)_Protocol).ScaleData.ChannelsType;
				_Scale.ParamsChanged[5] = false;
			}
			break;

		case CommunicationManager.eComState.GetDCBrand:
			retValue = true;
			ProtocolWRJE protDCBrand = (ProtocolWRJE)_Protocol;
			if (protDCBrand.LastAnswer[0] == Protocol.ACK && protDCBrand.CheckCommandAnswer("DCBRAND?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.DigitalCellsBrand = ((ProtocolWRJE)_Protocol).ScaleData.DigitalCellsBrand;
				_Scale.ParamsChanged[6] = false;
			}
			break;

		case CommunicationManager.eComState.GetAlphaTrimmedFilter:
			retValue = true;
			ProtocolWRJE protTrim = (ProtocolWRJE)_Protocol;
			if (protTrim.LastAnswer[0] == Protocol.ACK && protTrim.CheckCommandAnswer("TRIM?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.AlphaTrimmedFilter = ((ProtocolWRJE)_Protocol).ScaleData.AlphaTrimmedFilter;
				_Scale.ParamsChanged[7] = false;
			}
			break;

		case CommunicationManager.eComState.GetRate:
			retValue = true;
			ProtocolWRJE protRate = (ProtocolWRJE)_Protocol;
			if (protRate.LastAnswer[0] == Protocol.ACK && protRate.CheckCommandAnswer("RATE?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				// The rate is passed through setRate rather than assigned, using the ExternRate
				// value parsed from the RATE? reply.
				_Scale.setRate(((ProtocolWRJE)_Protocol).ScaleData.ExternRate);
				_Scale.ParamsChanged[8] = false;
			}
			break;

		case CommunicationManager.eComState.GetGain:
			retValue = true;
			ProtocolWRJE protGain = (ProtocolWRJE)_Protocol;
			if (protGain.LastAnswer[0] == Protocol.ACK && protGain.CheckCommandAnswer("GAIN?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.Gain = ((ProtocolWRJE)_Protocol).ScaleData.Gain;
				_Scale.ParamsChanged[9] = false;
			}
			break;

		case CommunicationManager.eComState.GetRange1:
		case CommunicationManager.eComState.GetRange2:
		case CommunicationManager.eComState.GetRange3:
			// The range index is the state's enum ordinal minus 17. Moving GetRange1 to GetRange3
			// within the enum therefore changes both the RANGE? argument and the RangeValues slot
			// that is filled.
			int id = (int)((CommunicationManager)_CommunicationManager).ComState - 17;
			retValue = true;
			// Resetting _ChannelId here prepares the per-channel EquCoeff loop, which asks for
			// channel _ChannelId on each call.
			_ChannelId = 0;
			ProtocolWRJE protRange = (ProtocolWRJE)_Protocol;
			if (protRange.LastAnswer[0] == Protocol.ACK && protRange.CheckCommandAnswer("RANGE?", _Protocol.LastAnswer, 1, id))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.RangeValues[id] = ((ProtocolWRJE)_Protocol).ScaleData.RangeValues[id];
				_Scale.ParamsChanged[8] = false;
			}
			break;

		case CommunicationManager.eComState.GetEquCoeff:
			ProtocolWRJE protEquCoeff = (ProtocolWRJE)_Protocol;
			// Each accepted EQUCOEFF? reply stores one channel and advances _ChannelId. With
			// ChannelsNum 4, replies for channels 0 to 3 bring the index to 4, which clears
			// ParamsChanged[11] and resets _PointId for the calibration-point loop. A rejected
			// reply returns false and leaves the index unchanged.
			if (protEquCoeff.LastAnswer[0] == Protocol.ACK && protEquCoeff.CheckCommandAnswer("EQUCOEFF?", _Protocol.LastAnswer, 1, _ChannelId))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.EquCoeff[_ChannelId] = ((ProtocolWRJE)_Protocol).ScaleData.EquCoeff[_ChannelId];
				retValue = true;
				_ChannelId++;
				if (_ChannelId >= _Scale.ChannelsNum)
				{
					_Scale.ParamsChanged[11] = false;
					_PointId = 0;
				}
			}
			break;

		case CommunicationManager.eComState.GetCalPoints:
			ProtocolWRJE protCalPoint = (ProtocolWRJE)_Protocol;
			// One calibration point is stored per reply. After point 8 is stored, _PointId becomes
			// 9, the first value above 8, and ParamsChanged[12] is cleared, so nine points (0 to
			// 8) complete the set. A rejected reply keeps _PointId as it is.
			if (protCalPoint.LastAnswer[0] == Protocol.ACK && protCalPoint.CheckCommandAnswer("CALPOINT?", _Protocol.LastAnswer, 1, _PointId))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.CalibPoints[_PointId] = ((ProtocolWRJE)_Protocol).ScaleData.CalibPoints[_PointId];
				_PointId++;
				if (_PointId > 8)
				{
					_Scale.ParamsChanged[12] = false;
				}
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetUnit:
			retValue = true;
			ProtocolWRJE protUm = (ProtocolWRJE)_Protocol;
			if (protUm.LastAnswer[0] == Protocol.ACK && protUm.CheckCommandAnswer("UM?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.Unit = ((ProtocolWRJE)_Protocol).ScaleData.Unit;
				_Scale.ParamsChanged[15] = false;
			}
			break;

		case CommunicationManager.eComState.GetDecimals:
			retValue = true;
			ProtocolWRJE protDecPos = (ProtocolWRJE)_Protocol;
			if (protDecPos.LastAnswer[0] == Protocol.ACK && protDecPos.CheckCommandAnswer("DECPOS?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.Decimals = ((ProtocolWRJE)_Protocol).ScaleData.Decimals;
				_Scale.ParamsChanged[16] = false;
				// SetCalib is called only after Decimals has been stored from the DECPOS? reply.
				_Scale.SetCalib();
			}
			break;

		case CommunicationManager.eComState.GetMulRange:
			retValue = true;
			ProtocolWRJE protMulR = (ProtocolWRJE)_Protocol;
			if (protMulR.LastAnswer[0] == Protocol.ACK && protMulR.CheckCommandAnswer("MULRANGE?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.MulRange = ((ProtocolWRJE)_Protocol).ScaleData.MulRange;
				_Scale.ParamsChanged[17] = false;
			}
			break;

		case CommunicationManager.eComState.CalibrationInit:
		case CommunicationManager.eComState.SetPlatformsNum:
		case CommunicationManager.eComState.SetChannelsNum:
		case CommunicationManager.eComState.SetChannelsType:
		case CommunicationManager.eComState.SetDCBrand:
		case CommunicationManager.eComState.SetRange1:
		case CommunicationManager.eComState.SetRange2:
		case CommunicationManager.eComState.SetRange3:
		case CommunicationManager.eComState.SetEquCoeff:
		case CommunicationManager.eComState.SetCalPoints:
		case CommunicationManager.eComState.SetUnit:
		case CommunicationManager.eComState.SetDecimals:
		case CommunicationManager.eComState.SetMulRange:
			ProtocolWRJE protSet = (ProtocolWRJE)_Protocol;
			// Every listed write and calibration state uses the same acceptance test: an ACK first
			// byte plus the PLNUM answer check. On failure with _ShowError set, the message is
			// either the missing-ACK text or the protocol's LasteError.
			if (protSet.LastAnswer[0] == Protocol.ACK && protSet.CheckCommandAnswer("PLNUM", _Protocol.LastAnswer, 1))
			{
				retValue = true;
			}
			else
			{
				if (_ShowError)
				{
					string eText = "";
					if (protSet.LastAnswer[0] != Protocol.ACK)
					{
						eText = "No ACK received";
					}
					else
					{
						eText = protSet.LasteError;
					}
					// The communication timer is paused around the modal MessageBox. A Windows
					// Forms timer keeps ticking while a modal dialog pumps messages, which would
					// re-enter the exchange. The timer is re-enabled once the dialog closes.
					tmrCom.Enabled = false;
					MessageBox.Show(eText, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
					tmrCom.Enabled = true;
				}
			}
			break;

		case CommunicationManager.eComState.CalibrationEnd:
			ProtocolWRJE protCalEnd = (ProtocolWRJE)_Protocol;
			// CalibrationEnd uses the same ACK and PLNUM test as the write states, but it shows no
			// error when the test fails.
			if (protCalEnd.LastAnswer[0] == Protocol.ACK && protCalEnd.CheckCommandAnswer("PLNUM", _Protocol.LastAnswer, 1))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetWeight:
			// On the WRJE path, weight polling always returns true; the status, gross and tare
			// values and the display change only on a valid WEIGHT? answer.
			retValue = true;
			ProtocolWRJE protWeight = (ProtocolWRJE)_Protocol;
			if (protWeight.LastAnswer[0] == Protocol.ACK && protWeight.CheckCommandAnswer("WEIGHT?", _Protocol.LastAnswer, 1))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				_Scale.Status = ((ProtocolWRJE)_Protocol).ScaleData.Status;
				_Scale.Gross = ((ProtocolWRJE)_Protocol).ScaleData.Gross;
				_Scale.Tare = ((ProtocolWRJE)_Protocol).ScaleData.Tare;
				ShowWeight(_Scale.GetNetString(), _Scale.ZeroStatus, _Scale.TareStatus, _Scale.Taremode, !_Scale.Motion);
				ShowTare(_Scale.GetTareString() + " " + _Scale.GetUnitString());
				// A manual tare mode is labelled as a preset tare; every other mode is labelled as
				// a plain tare.
				if (_Scale.Taremode == TallaLin.Scale.eTaremode.Manual)
				{
					ShowTareType(_Dictionary.Text("PRESET_TARE", "PT"));
				}
				else
				{
					ShowTareType(_Dictionary.Text("TARE", "TARE"));
				}
				ShowGross(_Scale.GetGrossString());
				ShowUnit(_Scale.GetUnitString());
			}
			break;

		case CommunicationManager.eComState.GetMaxFilters:
			ProtocolWWS protFilterNums = (ProtocolWWS)_Protocol;
			// The FILTERSM reply is only validated; nothing is copied into _Scale.
			if (protFilterNums.CheckCommandAnswer("FILTERSM", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.RestartWeight:
			ProtocolWWS protStwt = (ProtocolWWS)_Protocol;
			if (protStwt.CheckCommandAnswer("STWT", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetWeightWWSProt:
			// WEIGHTD is requested while an ADC point capture is pending, and WEIGHTA otherwise.
			// The reply is checked against the same command.
			string cmd = "WEIGHTA";
			if (_RequestAdcpoint > 0)
			{
				cmd = "WEIGHTD";
			}
			else
			{
				cmd = "WEIGHTA";
			}
			bool showUnit = true; bool updateConfig = true;
			ProtocolWWS protWeightA = (ProtocolWWS)_Protocol;
			if (protWeightA.CheckCommandAnswer(cmd, _Protocol.LastAnswer, 0))
			{
				retValue = true;
				if (_RequestAdcpoint > 0)
				{
					if (!protWeightA.ScaleData.Motion)
					{
						// A capture needs more than two seconds of stability, and every reply
						// showing motion restarts _StabilityCaptureTime. For example, if motion
						// was last seen at 10.0 s and stable replies arrive at 11.0 s and 12.1 s,
						// only the reply at 12.1 s stores the ADC value in the scale tool. That
						// reply also clears the request and updates the cover.
						if (DateTime.Now.Subtract(_StabilityCaptureTime).TotalSeconds > 2)
						{
							int adcp = ((ProtocolWWS)_Protocol).ScaleData.Adc;
							UScale scaleTool = (UScale)_ToolItems[(int)eTool.Scale].LinkedTool;
							scaleTool.SetPointAdc(_ReadingAdcPoint, adcp);
							_RequestAdcpoint = 0;
							_ReadingAdcPoint = -1;
							ShowCover(_SelectedTool, false, true, true);
						}
					}
					else
					{
						_StabilityCaptureTime = DateTime.Now;
					}
					// While a capture is pending, neither _Scale nor the weight display is
					// updated.
					updateConfig = false;
				}
				if (updateConfig)
				{
					if (_Scale == null)
					{
						_Scale = new Scale(_Configuration.Id);
					}
					// The WWS path always treats the reading as platform 0.
					_Scale.CurrentPlatform = 0;
					_Scale.Status = ((ProtocolWWS)_Protocol).ScaleData.Status;
					// The fields copied depend on the command; for WEIGHTA they are gross and
					// tare.
					if (cmd == "WEIGHTA" || cmd == "WEIGHTC")
					{
						_Scale.Gross = ((ProtocolWWS)_Protocol).ScaleData.Gross;
						_Scale.Tare = ((ProtocolWWS)_Protocol).ScaleData.Tare;
					}
					else if (cmd == "WEIGHTB")
					{
						_Scale.Netx10 = ((ProtocolWWS)_Protocol).ScaleData.Netx10;
						_Scale.Tare = ((ProtocolWWS)_Protocol).ScaleData.Tare;
					}
					else
					{
						_Scale.Adc = ((ProtocolWWS)_Protocol).ScaleData.Adc;
						_Scale.uVolt = ((ProtocolWWS)_Protocol).ScaleData.uVolt;
					}
					if (_Scale.Calibrated)
					{
						ShowWeight(_Scale.GetNetString(), _Scale.ZeroStatus, _Scale.TareStatus, _Scale.Taremode, !_Scale.Motion);
						ShowTare(_Scale.GetTareString() + " " + _Scale.GetUnitString());
						if (_Scale.Taremode == TallaLin.Scale.eTaremode.Manual)
						{
							ShowTareType(_Dictionary.Text("PRESET_TARE", "PT"));
						}
						else
						{
							ShowTareType(_Dictionary.Text("TARE", "TARE"));
						}
						ShowGross(_Scale.GetGrossString() + " " + _Scale.GetUnitString());
						ShowScaleStatus(_Scale);
					}
					// All three weight controls are enabled only when the scale is calibrated and
					// no zero or tare is requested or executing. During a zero or tare, only the
					// third flag stays on, and an uncalibrated scale disables all three.
					if (_Scale.Calibrated)
					{
						if (_Scale.ZeroStatus != TallaLin.Scale.eZeroStatus.ZERO_EXECUTING && _Scale.ZeroStatus != TallaLin.Scale.eZeroStatus.ZERO_REQUESTED &&
							_Scale.TareStatus != TallaLin.Scale.eTareStatus.TARE_EXECUTING && _Scale.TareStatus != TallaLin.Scale.eTareStatus.TARE_REQUESTED)
						{
							SetWeightControlsEnable(true, true, true);
						}
						else
						{
							SetWeightControlsEnable(false, false, true);
						}
					}
					else
					{
						SetWeightControlsEnable(false, false, false);
					}
				}
			}
			if (retValue)
			{
				if (updateConfig)
				{
					if (showUnit)
					{
						ShowUnit(_Scale.GetUnitString());
					}
					else
					{
						ShowUnit("");
					}
					// After every accepted display update, the refreshed _Scale is handed to the
					// communication manager.
					_CommunicationManager.ScaleObj = _Scale;
				}
			}
			else
			{
				// Exception 2 still counts as success so polling continues. The display shows NO
				// PLA with its other fields cleared, and any pending ADC capture is dropped.
				if (protWeightA.LastException == 2) //Platforms Inhibited
				{
					retValue = true;
					ShowWeight("NO PLA", TallaLin.Scale.eZeroStatus.ZERO_NOT_REQUESTED, TallaLin.Scale.eTareStatus.TARE_ABORTED, TallaLin.Scale.eTaremode.FirstMode, true);
					ShowTare("");
					ShowTareType(_Dictionary.Text("TARE", "TARE"));
					ShowGross("");
					ShowUnit("");
					ShowScaleStatus(null);
					_RequestAdcpoint = 0;
				}
			}
			break;

		case CommunicationManager.eComState.SwitchToWWSProt:
			if (_Protocol.LastAnswer[0] == Protocol.ACK)
			{
				// On ACK, the new WWS instance is built with null and a CR LF byte pair. Its
				// ScaleData starts as a clone of _Scale, so values already read carry over into
				// the WWS parsing.
				_Protocol = new ProtocolWWS(_Configuration.Id, null, new byte[] {(byte)('\r'),(byte)( '\n' )});
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				((ProtocolWWS)_Protocol).ScaleData = TallaLin.Scale.Clone(_Scale);
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.ZeroScale:
			ProtocolWWS protZero = (ProtocolWWS)_Protocol;
			if (protZero.CheckCommandAnswer("ZERO", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.TareScale:
			ProtocolWWS protTare = (ProtocolWWS)_Protocol;
			if (protTare.CheckCommandAnswer("TARE", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetNumStoredAdcFilters:
			ProtocolWWS protFilterN = (ProtocolWWS)_Protocol;
			if (protFilterN.CheckCommandAnswer("FILTERSNS", _Protocol.LastAnswer, 0))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				// For each platform below PlatformsNum, the stored-filter count is copied, and
				// both _Scale's and the protocol's ADC filter lists are emptied or created. The
				// FILTERSGS replies that follow then append to empty lists.
				for (int i = 0; i < _Scale.PlatformsNum; i++)
				{
					_Scale.GetPlatform(i).NumAdcFilters = protFilterN.ScaleData.GetPlatform(i).NumAdcFilters;
					if (_Scale.GetPlatform(i).AdcFilter == null)
						_Scale.GetPlatform(i).AdcFilter = new List<TFilter>();
					else
					{
						_Scale.GetPlatform(i).AdcFilter.Clear();
					}
					if (protFilterN.ScaleData.GetPlatform(i).AdcFilter != null)
					{
						protFilterN.ScaleData.GetPlatform(i).AdcFilter.Clear();
					}
					else
					{
						protFilterN.ScaleData.GetPlatform(i).AdcFilter = new List<TFilter>();
					}
				}
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetStoredAdcFilters:
			ProtocolWWS protFilterG = (ProtocolWWS)_Protocol;
			if (protFilterG.CheckCommandAnswer("FILTERSGS", _Protocol.LastAnswer, 0))
			{
				// _FilterId is one-based, so filter 1 is element 0 of the protocol's list. The
				// filter gets _Scale.Rate as its sample rate before InitFilter. If initialisation
				// throws, the filter is not added, but the reply is still accepted.
				TFilter f = ((ProtocolWWS)_Protocol).ScaleData.GetPlatform(_FilterPlatformId).AdcFilter[_FilterId - 1];
				f.SampleRate = _Scale.Rate;
				try
				{
					f.InitFilter();
					_Scale.GetPlatform(_FilterPlatformId).AdcFilter.Add(f);
				}
				catch (Exception)
				{
				}
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetRateWWSProt:
			ProtocolWWS protRateG = (ProtocolWWS)_Protocol;
			if (protRateG.CheckCommandAnswer("RATEG", _Protocol.LastAnswer, 0))
			{
				// The rate read with RATEG goes through setRate, as in the WRJE GetRate case.
				int r = protRateG.ScaleData.ExternRate;
				_Scale.setRate(r);
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.SetRateWWSProt:
			ProtocolWWS protRateS = (ProtocolWWS)_Protocol;
			if (protRateS.CheckCommandAnswer("RATES", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.RemoveAdcFilters:
			ProtocolWWS protFilterD = (ProtocolWWS)_Protocol;
			// Exception 2 is accepted as well and returned through exception, so the caller can
			// distinguish it from a confirmed removal.
			if (protFilterD.CheckCommandAnswer("FILTERSDS", _Protocol.LastAnswer, 0) || protFilterD.LastException == 2)
			{
				retValue = true;
				exception = protFilterD.LastException;
			}
			break;

		case CommunicationManager.eComState.GetAlphaTrimmedFilterWWSProt:
			ProtocolWWS protTrimG = (ProtocolWWS)_Protocol;
			if (protTrimG.CheckCommandAnswer("ALTRG", _Protocol.LastAnswer, 0))
			{
				retValue = true;
				// Only the platform selected by _FilterPlatformId receives the trim settings from
				// the ALTRG reply.
				_Scale.GetPlatform(_FilterPlatformId).AlphaTrimmedFilter = protTrimG.ScaleData.GetPlatform(_FilterPlatformId).AlphaTrimmedFilter;
			}
			break;

		case CommunicationManager.eComState.SetAlphaTrimmedFilterWWSProt:
			ProtocolWWS protTrimS = (ProtocolWWS)_Protocol;
			if (protTrimS.CheckCommandAnswer("ALTRS", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.SendStoredAdcFilters:
			ProtocolWWS protFilterSS = (ProtocolWWS)_Protocol;
			if (protFilterSS.CheckCommandAnswer("FILTERSSS", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.SendBuildFilters:
			ProtocolWWS protFilterB = (ProtocolWWS)_Protocol;
			if (protFilterB.CheckCommandAnswer("FILTERSB", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.ReadZero:
			ProtocolWWS protReadZero = (ProtocolWWS)_Protocol;
			if (protReadZero.CheckCommandAnswer("GZER", _Protocol.LastAnswer, 0))
			{
				// The zero ADC value is stored, and the updated _Scale is handed to the analysis
				// tool.
				_Scale.AdcZero = protReadZero.Zero;
				retValue = true;
				UAnalysis analysisTool = (UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool;
				analysisTool.ScaleObj = _Scale;
			}
			break;

		case CommunicationManager.eComState.SetBaudRateForContSend:
			ProtocolWWS protSendDataBR = (ProtocolWWS)_Protocol;
			if (protSendDataBR.CheckCommandAnswer("BAUD", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.RestoreBaudRate:
		case CommunicationManager.eComState.RestoreBaudRateAfterSendAdcData:
			ProtocolWWS protSendDataRestoreBR = (ProtocolWWS)_Protocol;
			if (protSendDataRestoreBR.CheckCommandAnswer("BAUD", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.StartContSend:
			ProtocolWWS protSendDataRS = (ProtocolWWS)_Protocol;
			if (protSendDataRS.CheckCommandAnswer("STRS", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			else if (protSendDataRS.LastException == 2)
			{
				// Exception 2 means the firmware rejects the selected trigger mode. After the
				// message, the state jumps to RestoreBaudRate with _Retry reset so the baud change
				// is undone, and false is returned.
				tmrCom.Enabled = false;
				MessageBox.Show(_Dictionary.Text("TRIGGER_NOT_ALLOWED", "Selected trigger mode not allowed with this firmware release. Check for a more recent firmware version."),
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				((CommunicationManager)_CommunicationManager).ComState = CommunicationManager.eComState.RestoreBaudRate;
				_Retry = 0;
				tmrCom.Enabled = true;
			}
			break;

		case CommunicationManager.eComState.StopContSend:
			// No reply is parsed here: the stop counts as done when the last transmission was at
			// most 1000 ms ago. For example, 800 ms gives true and 1200 ms gives false.
			if (DateTime.Now.Subtract(_LastTxTime).TotalMilliseconds <= 1000)
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetNumStoredCheckFilters:
			ProtocolWWS protCheckFilterN = (ProtocolWWS)_Protocol;
			if (protCheckFilterN.CheckCommandAnswer("FILTERSNS", _Protocol.LastAnswer, 0))
			{
				if (_Scale == null)
				{
					_Scale = new Scale(_Configuration.Id);
				}
				// This is the check-filter counterpart of the ADC filter setup, using the single
				// scale-wide Filter list instead of per-platform lists.
				_Scale.NumFilters = protCheckFilterN.ScaleData.NumFilters;
				if (_Scale.Filter == null)
					_Scale.Filter = new List<TFilter>();
				else
				{
					_Scale.Filter.Clear();
				}
				if (protCheckFilterN.ScaleData.Filter != null)
				{
					protCheckFilterN.ScaleData.Filter.Clear();
				}
				else
				{
					protCheckFilterN.ScaleData.Filter = new List<TFilter>();
				}
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetStoredCheckFilters:
			ProtocolWWS protCheckFilterG = (ProtocolWWS)_Protocol;
			if (protCheckFilterG.CheckCommandAnswer("FILTERSGS", _Protocol.LastAnswer, 0))
			{
				// The lookup is one-based, as for the ADC filters. Here an exception from
				// InitFilter is not caught and leaves this method.
				TFilter f = ((ProtocolWWS)_Protocol).ScaleData.Filter[_FilterId - 1];
				f.SampleRate = _Scale.Rate;
				f.InitFilter();
				_Scale.Filter.Add(f);
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.SendStoreCheckcFilters:
			ProtocolWWS protFilterSC = (ProtocolWWS)_Protocol;
			if (protFilterSC.CheckCommandAnswer("FILTERSSS", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.RemoveCheckFilters:
			ProtocolWWS protFilterRC = (ProtocolWWS)_Protocol;
			if (protFilterRC.CheckCommandAnswer("FILTERSDS", _Protocol.LastAnswer, 0) || protFilterRC.LastException == 2)
			{
				retValue = true;
				exception = protFilterRC.LastException;
			}
			break;

		case CommunicationManager.eComState.GetCheckSettings:
			ProtocolWWS protCheckSettingsG = (ProtocolWWS)_Protocol;
			if (protCheckSettingsG.CheckCommandAnswer("CHECKG", _Protocol.LastAnswer, 0))
			{
				// The CHECKG reply is applied to _Scale through SetCheckSettings; this case
				// expects _Scale to exist already.
				_Scale.SetCheckSettings(protCheckSettingsG.ScaleData.CheckSettingsValue);
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.SetCheckSettings:
			ProtocolWWS protCheckSettingsS = (ProtocolWWS)_Protocol;
			if (protCheckSettingsS.CheckCommandAnswer("CHECKS", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.GetCheckWeight:
			ProtocolWWS protCheckWeight = (ProtocolWWS)_Protocol;
			if (protCheckWeight.CheckCommandAnswer("CHECKW", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.SetBaudRateForSendAdcData:
			ProtocolWWS protSetBaudRateForSendAdcData = (ProtocolWWS)_Protocol;
			if (protSetBaudRateForSendAdcData.CheckCommandAnswer("BAUD", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.StartReadAdcData:
		case CommunicationManager.eComState.StoptReadAdcData:
			ProtocolWWS protSendAdcData = (ProtocolWWS)_Protocol;
			// Starting and stopping ADC data reading are both confirmed by the same CRUN answer
			// check.
			if (protSendAdcData.CheckCommandAnswer("CRUN", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.SaveConfig:
			ProtocolWWS protSaveConfig = (ProtocolWWS)_Protocol;
			if (protSaveConfig.CheckCommandAnswer("SAVE", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;

		case CommunicationManager.eComState.MakeDefault:
			ProtocolWWS protMakeDefault = (ProtocolWWS)_Protocol;
			if (protMakeDefault.CheckCommandAnswer("DFLT", _Protocol.LastAnswer, 0))
			{
				retValue = true;
			}
			break;
		}
    // false means the reply was not accepted, or that the state was redirected by one of the cases
    // above.
    return retValue;
	}
}

}
