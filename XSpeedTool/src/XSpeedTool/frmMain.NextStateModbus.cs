/*
 * Chooses the next state of the Modbus communication manager after each step. It reads what the
 * last exchange left in the protocol object and in _Scale, then either sets ComState or queues a
 * command through PrepeareCommand. A connection walks from the hardware and firmware reads through
 * the operative mode and the calibration status, then reads metrology, calibration, filters and
 * cell data for each platform, and settles in GetWeights. GetWeights is the idle hub: it starts
 * pending user requests by priority and otherwise polls. Write sequences end back in GetWeights.
 * The steps share request flags, time stamps and the tool panels in _ToolItems.
 */
using AForge.Math;
using ObmeRex;
using TallaLin.Hardware;
using static TallaLin.Scale;
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using XSpeedTool.Properties;
namespace XSpeedTool
{
	public partial class frmMain : Form
	{
		/// <summary>
		/// Each call changes only the current state and the fields named in the matching case.
		/// States that need no follow-up reach an empty break at the end and keep their value.
		/// </summary>
		private void ManageNextStateModbus(int exception = 0)
		{
		// The cast throws InvalidCastException if the active manager is not the Modbus one, so
		// this method only works while a Modbus connection is in use.
		CommunicationManagerModbus communicationManagerModbus = (CommunicationManagerModbus)_CommunicationManager;
		switch (communicationManagerModbus.ComState)
		{
		// The first two hardware/software reads run back to back; the result of the second is
		// judged in the GetHwSwData2 case.
		case CommunicationManagerModbus.eComState.GetHwSwData1:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetHwSwData2;
			break;
		// In this test variant the state stays at GetHwSwData1Test; only _AskReset changes.
		case CommunicationManagerModbus.eComState.GetHwSwData1Test:
			_AskReset = eAskReset.Ask;
			break;
		case CommunicationManagerModbus.eComState.GetHwSwData2:
		// The two Unmanageable states run this same check again on every call. If a later read
		// brings board data that passes, the connection can leave them; while it still fails, the
		// state stays put and the tools stay disabled.
		case CommunicationManagerModbus.eComState.UnmanageableIndicator:
		case CommunicationManagerModbus.eComState.UnmanageableFwRelease:
			// A missing board description, or one that forbids management, blocks everything else.
			// The null test comes first, so the property access after || never runs on a null
			// board.
			if (_Scale.HwInfoData.ScaleBoard == null || !_Scale.HwInfoData.ScaleBoard.ManagementAllowed)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.UnmanageableIndicator;
				DisableToolsForUnmanageableIndicator();
			}
			else if (_Scale.HwInfoData.ScaleBoard.MinFwRelase > 0 && _Scale.HwInfoData.ScaleBoard.MinFwRelase > _Scale.FwReleaseData.BcdRelease)
			{
				// Reached only when the board sets a non-zero minimum firmware above the BCD
				// release read from the device. For example, a minimum of 0x0210 against a release
				// of 0x0205 lands here, while 0x0205 against 0x0210 does not.
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.UnmanageableFwRelease;
				// The required-release object is built once and kept while the indicator stays in
				// this state; the success branch below clears it.
				if (_MinFwRelease == null)
				{
					_MinFwRelease = new FwRelease(_Scale.HwInfoData.ScaleBoard.MinFwRelase);
				}
				DisableToolsForUnmanageableIndicator();
			}
			else
			{
				((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).MaxFilters = _Scale.HwInfoData.ScaleBoard.MaxFilters;
				((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CaptureEnabled = _Scale.HwInfoData.ScaleBoard.AdcAcquisitionAllowed;
				((USettings)_ToolItems[(int)eTool.Settings].LinkedTool).ShowStatus("");
				// At 9600 baud the indicator is first asked to change speed: the SetBaudRate
				// command runs in SetBaudRateConnection and continues to BaudRateSet. Any other
				// speed goes straight to the third hardware read.
				if (_CommunicationDevice.GetSerialBaudrate() == 9600)
				{
					communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.SetBaudRate, CommunicationManagerModbus.eComState.SetBaudRateConnection, CommunicationManagerModbus.eComState.BaudRateSet, 3);
				}
				else
				{
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetHwSwData3;
				}
				// Clearing the required release here means a later unmanageable-firmware pass
				// builds it again from the board connected at that time.
				_MinFwRelease = null;
			}
			break;
		// The third and fourth reads, the operative mode and then the startup calibration status
		// always follow in this fixed order.
		case CommunicationManagerModbus.eComState.GetHwSwData3:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetHwSwData4;
			break;
		case CommunicationManagerModbus.eComState.GetHwSwData4:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetOperativeMode;
			break;
		case CommunicationManagerModbus.eComState.GetOperativeMode:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetStartupCalibStatus;
			break;
		// This is the per-platform read chain, entered from GetStartupCalibStatus or from
		// GetCellData for the next platform: three metrology reads, then calibration.
		case CommunicationManagerModbus.eComState.GetMetrologic:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetMetrologic2;
			break;
		case CommunicationManagerModbus.eComState.GetMetrologic2:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetMetrologic3;
			break;
		case CommunicationManagerModbus.eComState.GetMetrologic3:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCalibration;
			break;
		case CommunicationManagerModbus.eComState.GetCalibration:
			// Boards other than HW_3590X that allow more than three calibration points need the
			// extended calibration read. For example, MaxCalibrationPoints 5 on another board goes
			// to GetCalibrationEx, while 3 moves on directly. A single platform with several
			// channels then reads equalization; every other layout goes to filters.
			if (_Scale.HwInfoData.ScaleBoard.BoardId != Boards.eHwId.HW_3590X && _Scale.MaxCalibrationPoints > 3)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCalibrationEx;
			}
			else if (_Scale.PlatformsNum == 1 && _Scale.ChannelsNum > 1)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetEqualization;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetFilters;
			}
			break;
		// This uses the same platform/channel test as the plain calibration branch, so both
		// calibration paths meet at equalization or filters.
		case CommunicationManagerModbus.eComState.GetCalibrationEx:
			if (_Scale.PlatformsNum == 1 && _Scale.ChannelsNum > 1)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetEqualization;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetFilters;
			}
			break;
		case CommunicationManagerModbus.eComState.GetEqualization:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetFilters;
			break;
		// After filters the read chain goes to the peak filter and then to cell data.
		// GetRateAtFilters and GetFiltersOnly form a separate, shorter chain that ends in polling.
		case CommunicationManagerModbus.eComState.GetFilters:
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetPeakFilter;
				break;
		case CommunicationManagerModbus.eComState.GetRateAtFilters:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetFiltersOnly;
			break;
		// This ends the filters-only re-read and returns to polling.
		case CommunicationManagerModbus.eComState.GetFiltersOnly:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			// Restarting the calibration-status timer stops GetWeights from branching at once to
			// GetCalibStatus. The analysis tool is given the scale object before capture is
			// enabled.
			_RequestCalibStatusTime = DateTime.Now;
			((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
			((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
			break;
		case CommunicationManagerModbus.eComState.GetPeakFilter:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCellData;
			break;
		// Cell data is the last read for a platform. A single platform with several channels also
		// reads the displacement configuration. With several platforms the index advances and the
		// whole chain repeats. For example, with PlatformsNum 3 and CurrentPlatform 1, the test
		// 1+1<3 holds, so platform 2 is read next; after it, 2+1<3 fails and the read ends.
		case CommunicationManagerModbus.eComState.GetCellData:
			if (_Scale.PlatformsNum == 1 && _Scale.ChannelsNum > 1)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetDisplacementConfig;
			}
			else if (_Scale.PlatformsNum > 1)
			{
				if (_Scale.CurrentPlatform + 1 < _Scale.PlatformsNum)
				{
					_Scale.CurrentPlatform++;
					// ReadCalibration is issued in SelectPlatform and continues to GetMetrologic,
					// which restarts the per-platform chain for the new CurrentPlatform.
					communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.ReadCalibration, CommunicationManagerModbus.eComState.SelectPlatform, CommunicationManagerModbus.eComState.GetMetrologic, 3);
				}
				else if (_Scale.CheckApplication)
				{
					// Check applications read their application filters and check settings before
					// the parameters are shown.
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetAppFilters;
				}
				else
				{
					// The platform index goes back to 0 before the parameters are shown, so the
					// display and later commands start from the first platform.
					_Scale.CurrentPlatform = 0;
					ShowScaleParams(_Scale, true);
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
					_RequestCalibStatusTime = DateTime.Now;
					((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
					((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
					// Hides the cover over the selected tool now that all reads are complete.
					ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
				}
			}
			else if (_Scale.CheckApplication)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetAppFilters;
			}
			else
			{
				// Reached with at most one platform and, when there is one, a single channel. It
				// finishes with the same steps as the multi-platform end.
				_Scale.CurrentPlatform = 0;
				ShowScaleParams(_Scale, true);
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				_RequestCalibStatusTime = DateTime.Now;
				((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
				((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			}
			break;
		// Re-reads cell data after a finished calibration, entered from GetCalibStatus. It shows
		// the new parameters and goes straight back to polling without restarting the
		// calibration-status timer.
		case CommunicationManagerModbus.eComState.GetCellDataOnly:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			ShowScaleParams(_Scale, true);
			ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			break;
		// After displacement, check applications go to the application filters and analog channels
		// finish here. Other channel types also read the digital cells.
		case CommunicationManagerModbus.eComState.GetDisplacementConfig:
			if (_Scale.CheckApplication)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetAppFilters;
			}
			else if (_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
			{
				ShowScaleParams(_Scale, true);
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				_RequestCalibStatusTime = DateTime.Now;
				((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
				((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetDigitalCells;
			}
			break;
		// The break inside the if skips the finishing steps below, so those steps run only for
		// scales without a check application.
		case CommunicationManagerModbus.eComState.GetDigitalCells:
			if (_Scale.CheckApplication)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetAppFilters;
				break;
			}
			ShowScaleParams(_Scale, true);
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			_RequestCalibStatusTime = DateTime.Now;
			((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
			((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
			ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			break;
		// When the reference weight is computed, the extended check settings are read instead of
		// the plain ones.
		case CommunicationManagerModbus.eComState.GetAppFilters:
			if (_Scale.CheckRefWeightComputation)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCheckSettingsExt;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCheckSettings;
			}
			break;
		case CommunicationManagerModbus.eComState.GetCheckSettings:
		// Both settings variants end the connection the same way. The Test tool is enabled only
		// for check applications, and in that case the analysis tool also gets the check settings.
		case CommunicationManagerModbus.eComState.GetCheckSettingsExt:
			ShowScaleParams(_Scale, true);
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			_RequestCalibStatusTime = DateTime.Now;
			((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).ScaleObj = _Scale;
			((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).EnableCapture();
			if (_Scale.CheckApplication)
			{
				_ToolItems[(int)eTool.Test].Enabled = true;
				((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CheckSettings = _Scale.CheckSettingsValue;
			}
			else
			{
				_ToolItems[(int)eTool.Test].Enabled = false;
			}
			ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			break;
		// This is the idle hub. Each branch starts at most one action and then breaks, so the
		// order of the if blocks sets the priority: calibration step, end, cancel, theoretical
		// calibration, stored loads, then equalization start, channel, cancel and clear, then the
		// periodic status read, then buffered, check and cell reads. If none applies, the state
		// stays GetWeights.
		case CommunicationManagerModbus.eComState.GetWeights:
		{
			// A positive _RequestAdcpoint asks for a calibration step. A _ReadingAdcPoint of 0 or
			// more acquires that point; a negative value runs zero calibration. CapturingPoint and
			// ZeroCalibrating reset the two fields to 0 and -1 when the step ends.
			if (_RequestAdcpoint > 0)
			{
				if (_ReadingAdcPoint >= 0)
				{
					communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.PointAcquisition, CommunicationManagerModbus.eComState.StartCapturePoint, CommunicationManagerModbus.eComState.CapturingPoint, 3);
				}
				else
				{
					communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.ZeroCalibration, CommunicationManagerModbus.eComState.StartZeroCalib, CommunicationManagerModbus.eComState.ZeroCalibrating, 3);
				}
				break;
			}
			if (_RequestEndCalib)
			{
				// The cover goes up before the calibration is written; a later ShowCover call,
				// such as the one in GetCalibStatus or GetCellDataOnly, hides it again.
				ShowCover(_SelectedTool, show: true, lock_cover: false, set_selection_allowed: true);
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.WriteCalibration, CommunicationManagerModbus.eComState.SaveCalib, CommunicationManagerModbus.eComState.CalibSaved, 3);
				break;
			}
			if (_RequestCancelCalib)
			{
				// Cancelling calibration continues to AbortedCalib. The equalization cancel below
				// sends the same AbortCalibration command but continues to AbortedEqualization.
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.AbortCalibration, CommunicationManagerModbus.eComState.AbortCalib, CommunicationManagerModbus.eComState.AbortedCalib, 3);
				break;
			}
			if (_RequestTheoreticalCalib)
			{
				ShowCover(_SelectedTool, show: true, lock_cover: true, set_selection_allowed: true);
				// The command is chosen per platform by adding CurrentPlatform to
				// TheoreticalCalibScale1, so platform 2 uses the third command counted from it.
				// SetCommandRegistersToSend is called right after the command is prepared.
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.TheoreticalCalibScale1 + _Scale.CurrentPlatform, CommunicationManagerModbus.eComState.TheoreticalCalibration, CommunicationManagerModbus.eComState.TheoreticalCalibrationUnderway, 3);
				communicationManagerModbus.SetCommandRegistersToSend(7, null);
				break;
			}
			if (_RequestStoreLoads)
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.DisplacementAcquisiton, CommunicationManagerModbus.eComState.StartStoreLoads, CommunicationManagerModbus.eComState.StoringLoads, 3);
				break;
			}
			if (_RequestStartEqualization)
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.EqualizationZero, CommunicationManagerModbus.eComState.StartEqualization, CommunicationManagerModbus.eComState.Equalizing, 3);
				break;
			}
			if (_RequestChannelEqualization)
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.EqualizationChannel, CommunicationManagerModbus.eComState.ChannelEqualization, CommunicationManagerModbus.eComState.Equalizing, 3);
				break;
			}
			if (_RequestEqualizationCancel)
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.AbortCalibration, CommunicationManagerModbus.eComState.AbortCalib, CommunicationManagerModbus.eComState.AbortedEqualization, 3);
				break;
			}
			if (_RequestClearEqualization)
			{
				// Clearing equalization sends no command here; on the next step the
				// ClearEqualization case issues the store-configuration command.
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ClearEqualization;
				ShowCover(_SelectedTool, show: true, lock_cover: true, set_selection_allowed: false);
				break;
			}
			// After more than three seconds of polling, the calibration status is read. Many paths
			// that return to GetWeights reset _RequestCalibStatusTime, which pushes this read
			// back.
			if (DateTime.Now.Subtract(_RequestCalibStatusTime).TotalSeconds > 3.0)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCalibStatus;
				break;
			}
			// _BufferedWeighsNumRead is set to -1 before reading buffered weighs starts.
			if (_ReadBufferedWeighs)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ReadCheckBufferedWeighs;
				_BufferedWeighsNumRead = -1;
				break;
			}
			if (_ClearBufferedWeighs)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ClearCheckBufferedWeighs;
				break;
			}
			if (_ReadWeighs)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ReadCheckWeighs;
				break;
			}
			if (_ReadCells)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ReadLoadCellsWeights;
				break;
			}
			break;
		}
		case CommunicationManagerModbus.eComState.ReadCheckWeighs:
			// With automatic reset of the weighs counter off (0) and ten or more weighs queued,
			// the counter is reset before polling resumes. For example, a queue of 9 goes straight
			// back to GetWeights, while 10 passes through ResetCheckWeighs.
			if (_Scale.CheckSettingsValue.AutoResetWeighsCounter == 0 && _Scale.CheckWeighsValue.WeighsQueue >= 10)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ResetCheckWeighs;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			}
			break;
		case CommunicationManagerModbus.eComState.ReadCheckBufferedWeighs:
			// The buffered read stays in this state until _ReadBufferedWeighs becomes false; this
			// case never clears the flag itself.
			if (!_ReadBufferedWeighs)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			}
			break;
		case CommunicationManagerModbus.eComState.ClearCheckBufferedWeighs:
			// The flag is cleared only after the clear step, so GetWeights does not start the
			// clear again.
			_ClearBufferedWeighs = false;
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			break;
		case CommunicationManagerModbus.eComState.ResetCheckWeighs:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			break;
		// Cell reads go from weights to loadings, and for non-analog channels also to status,
		// before polling resumes.
		case CommunicationManagerModbus.eComState.ReadLoadCellsWeights:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ReadLoadCellsLoadings;
			break;
		case CommunicationManagerModbus.eComState.ReadLoadCellsLoadings:
			if (_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ReadLoadCellsStatus;
			}
			break;
		case CommunicationManagerModbus.eComState.ReadLoadCellsStatus:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			break;
		// At startup, any calibration status other than 0 is aborted first. The abort continues
		// back into this same state, so the check repeats until the status reads 0.
		case CommunicationManagerModbus.eComState.GetStartupCalibStatus:
			{
				eCalibStatus calibStatus = (eCalibStatus)((ProtocolModbus)_Protocol).CalibrationStatus;
				if (calibStatus != 0)
				{
					communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.AbortCalibration, CommunicationManagerModbus.eComState.CancelCalibrationStartUp, CommunicationManagerModbus.eComState.GetStartupCalibStatus, 3);
					break;
				}
				// With no calibration in progress, the per-platform read chain starts at platform
				// 0 and the scale tool is set to Idle.
				_Scale.CurrentPlatform = 0;
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.ReadCalibration, CommunicationManagerModbus.eComState.SelectPlatform, CommunicationManagerModbus.eComState.GetMetrologic, 3);
				((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).SetScaleStatus(UScale.eScaleStatus.Idle, 0);
				break;
			}
		// This is the periodic status read. It returns to GetWeights and restarts the three-second
		// timer, unless a cancel or a finished calibration below queues a different step.
		case CommunicationManagerModbus.eComState.GetCalibStatus:
		{
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			_RequestCalibStatusTime = DateTime.Now;
			eCalibStatus calibStatus = (eCalibStatus)((ProtocolModbus)_Protocol).CalibrationStatus;
			// Any pending theoretical-calibration request is dropped on every status read.
			_RequestTheoreticalCalib = false;
			// A cancel clears both the cancel and end requests and sets the scale tool to Idle. It
			// copies the platform index into the protocol data, then re-reads that platform's
			// calibration points through SelectPlatformForCancelCalib and GetCalibrationPoints.
			if (_RequestCancelCalib)
			{
				_RequestCancelCalib = false;
				_RequestEndCalib = false;
				((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).SetScaleStatus(UScale.eScaleStatus.Idle, 0);
				((ProtocolModbus)_Protocol).ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.ReadCalibration, CommunicationManagerModbus.eComState.SelectPlatformForCancelCalib, CommunicationManagerModbus.eComState.GetCalibrationPoints, 3);
			}
			SwhoCalibrationStatus(calibStatus);
			// The cover stays up only when an end-of-calibration request meets an OK status,
			// because that case continues to GetCellDataOnly, which hides it.
			if (!_RequestEndCalib || calibStatus != eCalibStatus.CalibrationOk)
			{
				ShowCover(_SelectedTool, show: false, lock_cover: false, set_selection_allowed: true);
			}
			if (calibStatus == eCalibStatus.CalibrationOk)
			{
				_Scale.Calibrated = true;
				if (_RequestEndCalib)
				{
					// This replaces the GetWeights set at the start of this case. It cannot meet a
					// queued cancel, because a cancel already cleared _RequestEndCalib.
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCellDataOnly;
				}
			}
			_RequestEndCalib = false;
			// OK statuses are tracked across reads: the first OK read starts
			// _ClearCalibStatusTime, and an OK read more than three seconds later requests a
			// cancel, which the next GetWeights turns into AbortCalibration. Any other status
			// resets the tracking. For example, an OK read at t=0 starts the timer, and another OK
			// read at t=3.2 sets _RequestCancelCalib.
			if (calibStatus != eCalibStatus.CalibrationOk)
			{
				_ClearCalibStatus = false;
			}
			else if (!_ClearCalibStatus)
			{
				_ClearCalibStatus = true;
				_ClearCalibStatusTime = DateTime.Now;
			}
			else if (DateTime.Now.Subtract(_ClearCalibStatusTime).TotalSeconds > 3.0)
			{
				_RequestCancelCalib = true;
			}
			break;
		}
		// Zero and tare simply return to polling and restart the status timer.
		case CommunicationManagerModbus.eComState.ZeroScale:
		case CommunicationManagerModbus.eComState.TareScale:
			_RequestCalibStatusTime = DateTime.Now;
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			break;
		// Calibration points are re-read after an acquisition, a zero calibration or a cancel. The
		// extended variant follows under the same board rule as GetCalibration; both paths drop
		// the theoretical request and resume polling.
		case CommunicationManagerModbus.eComState.GetCalibrationPoints:
			if (_Scale.HwInfoData.ScaleBoard.BoardId != Boards.eHwId.HW_3590X && _Scale.MaxCalibrationPoints > 3)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCalibrationPointsEx;
			}
			else
			{
				_RequestTheoreticalCalib = false;
				_RequestCalibStatusTime = DateTime.Now;
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			}
			break;
		case CommunicationManagerModbus.eComState.GetCalibrationPointsEx:
			_RequestTheoreticalCalib = false;
			_RequestCalibStatusTime = DateTime.Now;
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			break;
		case CommunicationManagerModbus.eComState.ChangeScale1:
		case CommunicationManagerModbus.eComState.ChangeScale2:
		case CommunicationManagerModbus.eComState.ChangeScale3:
		case CommunicationManagerModbus.eComState.ChangeScale4:
			// The platform index is the enum value of the state minus 53, so this mapping depends
			// on the numeric values of ChangeScale1 to ChangeScale4 in eComState. Changing those
			// values would change which platform gets selected.
			_Scale.CurrentPlatform = (int)(communicationManagerModbus.ComState - 53);
			ShowScaleParams(_Scale, settoolvalues: false);
			_RequestCalibStatusTime = DateTime.Now;
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			break;
		// In these command phases, ManageCommand receives the current state and the CommandStatus
		// reported through the protocol, and its return value becomes the new state.
		case CommunicationManagerModbus.eComState.CancelCalibrationStartUp:
		case CommunicationManagerModbus.eComState.SelectPlatform:
		case CommunicationManagerModbus.eComState.SaveConfigOpMode:
		case CommunicationManagerModbus.eComState.ReadCommandStatusPre:
		case CommunicationManagerModbus.eComState.StartCapturePoint:
		case CommunicationManagerModbus.eComState.StartZeroCalib:
		case CommunicationManagerModbus.eComState.TheoreticalCalibration:
		case CommunicationManagerModbus.eComState.StartStoreLoads:
		case CommunicationManagerModbus.eComState.SaveAfterStoreLoads:
		case CommunicationManagerModbus.eComState.StartEqualization:
		case CommunicationManagerModbus.eComState.ChannelEqualization:
		case CommunicationManagerModbus.eComState.SelectPlatformForWrite:
		case CommunicationManagerModbus.eComState.SelectPlatformForWriteCalib:
		case CommunicationManagerModbus.eComState.SelectPlatformForFilters:
		case CommunicationManagerModbus.eComState.SelectPlatformForFiltersWrite:
		case CommunicationManagerModbus.eComState.SelectPlatformForCancelCalib:
		case CommunicationManagerModbus.eComState.SaveCalib:
		case CommunicationManagerModbus.eComState.AbortCalib:
		case CommunicationManagerModbus.eComState.SaveCalibForRateAtFilter:
		case CommunicationManagerModbus.eComState.ChangeScale:
		case CommunicationManagerModbus.eComState.SaveCalibForCheck:
		case CommunicationManagerModbus.eComState.SaveAfterSentUnbalance:
		case CommunicationManagerModbus.eComState.SaveAfterEqualization:
		case CommunicationManagerModbus.eComState.SaveAfterRestore:
			communicationManagerModbus.ComState = communicationManagerModbus.ManageCommand(communicationManagerModbus.ComState, ((ProtocolModbus)_Protocol).CommandStatus);
			break;
		// The command is handled the same way, but when it ends in CommandError with a coded
		// error, the last error is inspected and a function-not-available message may be set.
		case CommunicationManagerModbus.eComState.ReadCommandStatusPost:
		{
			communicationManagerModbus.ComState = communicationManagerModbus.ManageCommand(communicationManagerModbus.ComState, ((ProtocolModbus)_Protocol).CommandStatus);
			if (communicationManagerModbus.ComState != CommunicationManagerModbus.eComState.CommandError || !communicationManagerModbus.IsCodedError)
			{
				break;
			}
			ProtocolModbus.eCommandResult lastError = communicationManagerModbus.LastError;
			if ((uint)(lastError - 1) > 2u && lastError == ProtocolModbus.eCommandResult.ExceptionNoCommand)
			{
				// The text comes from the dictionary key with an English fallback, and
				// _ErrMessageTime records when it was set.
				_ErrMessage = _Dictionary.Text("NOT_AVAILABLE_FUNCTION", "FUNCTION NOT AVAILABLE");
				_ErrMessageTime = DateTime.Now;
			}
			break;
		}
		case CommunicationManagerModbus.eComState.StartContSend:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.ContSend;
			break;
		// The indicator's speed command is handled first, and only then does the local port move
		// to 115200, so the next exchange uses the new rate. RestoreBaudRateCommand does the same
		// in the other direction, back to 9600.
		case CommunicationManagerModbus.eComState.SetBaudRateConnection:
		case CommunicationManagerModbus.eComState.SetBaudRateForContSend:
			communicationManagerModbus.ComState = communicationManagerModbus.ManageCommand(communicationManagerModbus.ComState, ((ProtocolModbus)_Protocol).CommandStatus);
			_CommunicationDevice.SetSerialBaudRate(115200);
			break;
		case CommunicationManagerModbus.eComState.RestoreBaudRateCommand:
			communicationManagerModbus.ComState = communicationManagerModbus.ManageCommand(communicationManagerModbus.ComState, ((ProtocolModbus)_Protocol).CommandStatus);
			_CommunicationDevice.SetSerialBaudRate(9600);
			break;
		// This state keeps polling while the status still reads PointAcquisition. On success the
		// scale tool moves to the next point, so finishing point 2 shows 3. On error it stays on
		// the current point, or returns to waiting for calibration if point 0 failed. In every
		// ending case the calibration points are re-read.
		case CommunicationManagerModbus.eComState.CapturingPoint:
		{
			eCalibStatus calibStatus = (eCalibStatus)((ProtocolModbus)_Protocol).CalibrationStatus;
			SwhoCalibrationStatus(calibStatus);
			if (calibStatus != eCalibStatus.PointAcquisition)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCalibrationPoints;
				if (calibStatus == eCalibStatus.PointAcquisitionOk)
				{
					UScale uScale = (UScale)_ToolItems[(int)eTool.Scale].LinkedTool;
					uScale.SetScaleStatus(UScale.eScaleStatus.Calibrating, _ReadingAdcPoint + 1);
				}
				else if (calibStatus == eCalibStatus.PointAcquisitionError)
				{
					UScale uScale = (UScale)_ToolItems[(int)eTool.Scale].LinkedTool;
					if (_ReadingAdcPoint == 0)
					{
						uScale.SetScaleStatus(UScale.eScaleStatus.WaitingCalibration, 0);
					}
					else
					{
						uScale.SetScaleStatus(UScale.eScaleStatus.Calibrating, _ReadingAdcPoint);
					}
				}
				// GetWeights tests exactly these reset values, so no further calibration step
				// starts until a new request arrives.
				_RequestAdcpoint = 0;
				_ReadingAdcPoint = -1;
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			}
			break;
		}
		// On success, the capacity, sensitivity and dead load entered for the theoretical
		// calibration are copied into the cell data and the points are re-read. On any other final
		// status the request is dropped and polling resumes.
		case CommunicationManagerModbus.eComState.TheoreticalCalibrationUnderway:
		{
			eCalibStatus calibStatus = (eCalibStatus)((ProtocolModbus)_Protocol).CalibrationStatus;
			SwhoCalibrationStatus(calibStatus);
			if (calibStatus != eCalibStatus.TheoreticalCalibration)
			{
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
				if (calibStatus == eCalibStatus.CalibrationOk)
				{
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCalibrationPoints;
					_Scale.CellDataValue.Capacity = _ThCalib_Capacity;
					_Scale.CellDataValue.Sensitivity = _ThCalib_CellSens;
					_Scale.CellDataValue.DeadLoad = _ThCalib_DeadLoad;
				}
				else
				{
					_RequestTheoreticalCalib = false;
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				}
			}
			break;
		}
		// Zero calibration reports its result with the same PointAcquisitionOk and
		// PointAcquisitionError values as point acquisition. On success the scale tool moves to
		// point _ReadingAdcPoint + 1, which is 0 when _ReadingAdcPoint holds its reset value of
		// -1.
		case CommunicationManagerModbus.eComState.ZeroCalibrating:
		{
			eCalibStatus calibStatus = (eCalibStatus)((ProtocolModbus)_Protocol).CalibrationStatus;
			SwhoCalibrationStatus(calibStatus);
			if (calibStatus != eCalibStatus.ZeroCalibration)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCalibrationPoints;
				if (calibStatus == eCalibStatus.PointAcquisitionOk)
				{
					((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).SetScaleStatus(UScale.eScaleStatus.Calibrating, _ReadingAdcPoint + 1);
				}
				else if (calibStatus == eCalibStatus.PointAcquisitionError)
				{
					((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).SetScaleStatus(UScale.eScaleStatus.WaitingCalibration, 0);
				}
				_RequestAdcpoint = 0;
				_ReadingAdcPoint = -1;
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			}
			break;
		}
		// Equalization ends once the status leaves both equalizing values. A point result reports
		// success or failure to the load-cells tool. A calibration result resets its equalization
		// view, and only CalibrationOk stores the configuration. Any other status just returns to
		// polling.
		case CommunicationManagerModbus.eComState.Equalizing:
		{
			eCalibStatus calibStatus = (eCalibStatus)((ProtocolModbus)_Protocol).CalibrationStatus;
			SwhoCalibrationStatus(calibStatus);
			if (calibStatus != eCalibStatus.EqualizingZero && calibStatus != eCalibStatus.EqualizingChannel)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				if (calibStatus == eCalibStatus.PointAcquisitionOk)
				{
					((ULoadcells)_ToolItems[(int)eTool.Loadcells].LinkedTool).EqualizationResult(ok: true);
				}
				else if (calibStatus == eCalibStatus.PointAcquisitionError)
				{
					((ULoadcells)_ToolItems[(int)eTool.Loadcells].LinkedTool).EqualizationResult(ok: false);
				}
				else if (calibStatus == eCalibStatus.CalibrationOk || calibStatus == eCalibStatus.CalibrationError)
				{
					((ULoadcells)_ToolItems[(int)eTool.Loadcells].LinkedTool).ResetEqualization();
					// The store command prepared here replaces the GetWeights set at the start of
					// this branch.
					if (calibStatus == eCalibStatus.CalibrationOk)
					{
						communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.StoreConfiguration, CommunicationManagerModbus.eComState.SaveAfterEqualization, CommunicationManagerModbus.eComState.SavedAfterEqualization, 3);
					}
				}
				_RequestStartEqualization = false;
				_RequestChannelEqualization = false;
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			}
			break;
		}
		// After displacement acquisition ends, the configuration is stored whatever the result,
		// and the store continues to SavedAfterStoreLoads.
		case CommunicationManagerModbus.eComState.StoringLoads:
		{
			eCalibStatus calibStatus = (eCalibStatus)((ProtocolModbus)_Protocol).CalibrationStatus;
			SwhoCalibrationStatus(calibStatus);
			if (calibStatus != eCalibStatus.DisplacementAcquisition)
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.StoreConfiguration, CommunicationManagerModbus.eComState.SaveAfterStoreLoads, CommunicationManagerModbus.eComState.SavedAfterStoreLoads, 3);
				_RequestStoreLoads = false;
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			}
			break;
		}
		// Setting the operative mode starts a wait. The full variant waits two seconds before the
		// write chain; the mode-only variant waits four seconds before a full re-read from
		// GetHwSwData1.
		case CommunicationManagerModbus.eComState.SetOperativeMode:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.WaitAfterOpModeSetting;
			_WaitingTime = DateTime.Now;
			break;
		case CommunicationManagerModbus.eComState.SetOperativeModeOnly:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.WaitAfterOpModeSettingOnly;
			_WaitingTime = DateTime.Now;
			break;
		case CommunicationManagerModbus.eComState.WaitAfterOpModeSetting:
			// After two seconds the write chain begins at platform 0: ReadCalibration selects it
			// and then continues to SetMetrologic.
			if (DateTime.Now.Subtract(_WaitingTime).TotalSeconds > 2.0)
			{
				_Scale.CurrentPlatform = 0;
				((ProtocolModbus)_Protocol).ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.ReadCalibration, CommunicationManagerModbus.eComState.SelectPlatformForWrite, CommunicationManagerModbus.eComState.SetMetrologic, 3);
			}
			break;
		case CommunicationManagerModbus.eComState.WaitAfterOpModeSettingOnly:
			if (DateTime.Now.Subtract(_WaitingTime).TotalSeconds > 4.0)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetHwSwData1;
			}
			break;
		// In the write chain, a negative ZeroTrackingSpeed or StabilityFilterUnlockDivisions skips
		// that metrology block, a null PeakFilterValue skips the peak filter, and
		// _SingleScaleSetting picks the calibration variant. A negative ZeroTrackingSpeed goes
		// straight to SetCalibration, even in single-scale mode.
		case CommunicationManagerModbus.eComState.SetMetrologic:
			if (_Scale.ZeroTrackingSpeed >= 0)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetMetrologic2;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibration;
			}
			break;
		case CommunicationManagerModbus.eComState.SetMetrologic2:
			if (_Scale.StabilityFilterUnlockDivisions >= 0)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetMetrologic3;
			}
			else if (_Scale.PeakFilterValue != null)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetPeakFilter;
			}
			else if (_SingleScaleSetting)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibrationForCalib;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibration;
			}
			break;
		case CommunicationManagerModbus.eComState.SetMetrologic3:
			if (_Scale.PeakFilterValue != null)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetPeakFilter;
			}
			else if (_SingleScaleSetting)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibrationForCalib;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibration;
			}
			break;
		case CommunicationManagerModbus.eComState.SetPeakFilter:
			if (_SingleScaleSetting)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibrationForCalib;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibration;
			}
			break;
		// In the calibration-start variant, the further metrology blocks are written only in
		// single-scale mode; otherwise it goes straight to the calibration write for calibration.
		case CommunicationManagerModbus.eComState.SetMetrologicForCalib:
			if (_SingleScaleSetting)
			{
				if (_Scale.ZeroTrackingSpeed >= 0)
				{
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetMetrologic2;
				}
				else
				{
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibrationForCalib;
				}
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibrationForCalib;
			}
			break;
		// The same board rule as in the reads chooses the extended calibration write; both paths
		// then write the filters.
		case CommunicationManagerModbus.eComState.SetCalibration:
			if (_Scale.HwInfoData.ScaleBoard.BoardId != Boards.eHwId.HW_3590X && _Scale.MaxCalibrationPoints > 3)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibrationEx;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetFilters;
			}
			break;
		case CommunicationManagerModbus.eComState.SetCalibrationEx:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetFilters;
			break;
		// After the calibration write for a calibration run, several platforms (not in
		// single-scale mode) switch the indicator to CurrentPlatform using SwitchScale1 plus the
		// index. One platform resumes polling with the scale tool waiting for calibration.
		// Single-scale mode saves the calibration directly.
		case CommunicationManagerModbus.eComState.SetCalibrationForCalib:
			if (_Scale.HwInfoData.ScaleBoard.BoardId != Boards.eHwId.HW_3590X && _Scale.MaxCalibrationPoints > 3)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCalibrationForCalibEx;
			}
			else if (_Scale.PlatformsNum > 1 && !_SingleScaleSetting)
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.SwitchScale1 + _Scale.CurrentPlatform, CommunicationManagerModbus.eComState.ChangeScale, CommunicationManagerModbus.eComState.ChangedScale, 3);
			}
			else if (!_SingleScaleSetting)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				_RequestCalibStatusTime = DateTime.Now;
				((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).SetScaleStatus(UScale.eScaleStatus.WaitingCalibration, 0);
			}
			else
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.WriteCalibration, CommunicationManagerModbus.eComState.SaveCalib, CommunicationManagerModbus.eComState.CalibSaved, 3);
			}
			break;
		case CommunicationManagerModbus.eComState.SetCalibrationForCalibEx:
			if (_Scale.PlatformsNum > 1 && !_SingleScaleSetting)
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.SwitchScale1 + _Scale.CurrentPlatform, CommunicationManagerModbus.eComState.ChangeScale, CommunicationManagerModbus.eComState.ChangedScale, 3);
			}
			else if (!_SingleScaleSetting)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				_RequestCalibStatusTime = DateTime.Now;
				((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).SetScaleStatus(UScale.eScaleStatus.WaitingCalibration, 0);
			}
			else
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.WriteCalibration, CommunicationManagerModbus.eComState.SaveCalib, CommunicationManagerModbus.eComState.CalibSaved, 3);
			}
			break;
		// After the platform switch, the scale tool waits for the user to calibrate and the status
		// timer restarts.
		case CommunicationManagerModbus.eComState.ChangedScale:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			_RequestCalibStatusTime = DateTime.Now;
			{
				((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).SetScaleStatus(UScale.eScaleStatus.WaitingCalibration, 0);
				break;
			}
		// Filters are the last block of the write chain; the calibration is then saved and
		// continues to CalibSaved.
		case CommunicationManagerModbus.eComState.SetFilters:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SaveCalib;
			communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.WriteCalibration, CommunicationManagerModbus.eComState.SaveCalib, CommunicationManagerModbus.eComState.CalibSaved, 3);
			break;
		// The rate-at-filter write ends with WriteCalibration and continues to
		// CalibSavedForRateAtFilter. SetFiltersOnly leads into this step.
		case CommunicationManagerModbus.eComState.SetRateAtFilter:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SaveCalibForRateAtFilter;
			communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.WriteCalibration, CommunicationManagerModbus.eComState.SaveCalibForRateAtFilter, CommunicationManagerModbus.eComState.CalibSavedForRateAtFilter, 3);
			break;
		// The check write chain runs from SetRateAtFilterCheck to SetCheckFilters to
		// SetFiltersBeforeCheck, then to the plain or extended check settings, and ends with a
		// save that continues to CalibSavedForCheck.
		case CommunicationManagerModbus.eComState.SetRateAtFilterCheck:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCheckFilters;
			break;
		case CommunicationManagerModbus.eComState.SetFiltersOnly:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetRateAtFilter;
			break;
		case CommunicationManagerModbus.eComState.SetCheckFilters:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetFiltersBeforeCheck;
			break;
		case CommunicationManagerModbus.eComState.SetFiltersBeforeCheck:
			if (_Scale.CheckRefWeightComputation)
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCheckSettingsExt;
			}
			else
			{
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SetCheckSettings;
			}
			break;
		case CommunicationManagerModbus.eComState.SetCheckSettings:
		case CommunicationManagerModbus.eComState.SetCheckSettingsExt:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.SaveCalibForCheck;
			communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.WriteCalibration, CommunicationManagerModbus.eComState.SaveCalibForCheck, CommunicationManagerModbus.eComState.CalibSavedForCheck, 3);
			break;
		// Within this method, _WaitingTime is set only when the operative mode is set. Once more
		// than five seconds have passed, an end or theoretical-calibration request goes to the
		// status read, and any other save goes to CheckCalib.
		case CommunicationManagerModbus.eComState.CalibSaved:
			if (DateTime.Now.Subtract(_WaitingTime).TotalSeconds > 5.0)
			{
				if (_RequestEndCalib || _RequestTheoreticalCalib)
				{
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetCalibStatus;
				}
				else
				{
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.CheckCalib;
				}
			}
			break;
		// This uses the same five-second wait. The Test tool gets the updated scale object before
		// polling resumes and the cover is hidden.
		case CommunicationManagerModbus.eComState.CalibSavedForRateAtFilter:
		case CommunicationManagerModbus.eComState.CalibSavedForCheck:
			if (DateTime.Now.Subtract(_WaitingTime).TotalSeconds > 5.0)
			{
				((UTest)_ToolItems[(int)eTool.Test].LinkedTool).ScaleObj = _Scale;
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				_RequestCalibStatusTime = DateTime.Now;
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			}
			break;
		// Only a raw CalibrationStatus of 4 sets the flag. With the flag set, several platforms
		// and single-scale mode off, the write chain repeats for the next platform and then resets
		// to platform 0. For example, with 2 platforms, platform 0 leads on to platform 1, and
		// platform 1 ends the loop. Otherwise single-scale mode ends, and the index resets to 0
		// unless that mode was on.
		case CommunicationManagerModbus.eComState.CheckCalib:
		{
			bool flag = false;
			ProtocolModbus protocolModbus = (ProtocolModbus)_Protocol;
			ushort calibrationStatus = protocolModbus.CalibrationStatus;
			if (calibrationStatus == 4)
			{
				flag = true;
			}
			if (flag && _Scale.PlatformsNum > 1 && !_SingleScaleSetting)
			{
				if (_Scale.CurrentPlatform + 1 < _Scale.PlatformsNum)
				{
					_Scale.CurrentPlatform++;
					((ProtocolModbus)_Protocol).ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
					communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.ReadCalibration, CommunicationManagerModbus.eComState.SelectPlatformForWrite, CommunicationManagerModbus.eComState.SetMetrologic, 3);
				}
				else
				{
					_Scale.CurrentPlatform = 0;
					((ProtocolModbus)_Protocol).ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
					communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				}
			}
			else
			{
				if (!_SingleScaleSetting)
				{
					_Scale.CurrentPlatform = 0;
				}
				_SingleScaleSetting = false;
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
			}
			break;
		}
		// Reading zero leads to StartContSend, which the case above moves on to ContSend.
		case CommunicationManagerModbus.eComState.ReadZero:
			communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.StartContSend;
			break;
		case CommunicationManagerModbus.eComState.SendUnbalanceParameters:
			communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.StoreConfiguration, CommunicationManagerModbus.eComState.SaveAfterSentUnbalance, CommunicationManagerModbus.eComState.SavedAfterSentUnbalance, 3);
			ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			break;
		case CommunicationManagerModbus.eComState.ClearEqualization:
			_RequestClearEqualization = false;
			communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.StoreConfiguration, CommunicationManagerModbus.eComState.SaveAfterEqualization, CommunicationManagerModbus.eComState.SavedAfterEqualization, 3);
			ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
			break;
		// The setup transfer counts bytes, and each frame adds two bytes per 16-bit Modbus
		// register, so 60 registers add 120. The state stays here until the count reaches
		// SetupSize. The received map is then copied into the scale, polling resumes and tmrSave
		// is enabled.
		case CommunicationManagerModbus.eComState.ReceiveSetup:
			_SetupReadWrittenSize += _LastFramNRegs * 2;
			if (_SetupReadWrittenSize >= _Scale.SetupSize)
			{
				_Scale.InitSetupBytesMap();
				_Scale.CopyInSetupBytesMap(((ProtocolModbus)_Protocol).ScaleData.SetupBytesMap, 0);
				ShowCover(_SelectedTool, show: false, lock_cover: true, set_selection_allowed: true);
				communicationManagerModbus.ComState = CommunicationManagerModbus.eComState.GetWeights;
				tmrSave.Enabled = true;
			}
			break;
		// Sending the setup uses the same byte count. Once it is complete, the configuration is
		// stored and continues to SavedAfterRestore.
		case CommunicationManagerModbus.eComState.SendSetup:
			_SetupReadWrittenSize += _LastFramNRegs * 2;
			if (_SetupReadWrittenSize >= _Scale.SetupSize)
			{
				communicationManagerModbus.PrepeareCommand((ProtocolModbus)_Protocol, (int)ProtocolModbus.eCommand.StoreConfiguration, CommunicationManagerModbus.eComState.SaveAfterRestore, CommunicationManagerModbus.eComState.SavedAfterRestore, 3);
			}
			break;
		// These states need no follow-up in this method, so their ComState is left unchanged.
		case CommunicationManagerModbus.eComState.WaitAfterSave:
		case CommunicationManagerModbus.eComState.WaitAfterSaveOpMode:
		case CommunicationManagerModbus.eComState.WaitAfterSaveForRateAtFilter:
		case CommunicationManagerModbus.eComState.SavedConfigOpMode:
		case CommunicationManagerModbus.eComState.SaveConfig:
		case CommunicationManagerModbus.eComState.PrepareGetFilters:
		case CommunicationManagerModbus.eComState.PrepareSetFilters:
		case CommunicationManagerModbus.eComState.PrepareSetCheckSettings:
		case CommunicationManagerModbus.eComState.ContRx:
		case CommunicationManagerModbus.eComState.StopContSend:
		case CommunicationManagerModbus.eComState.StoppingContSend:
		case CommunicationManagerModbus.eComState.GetCheckWeight:
		case CommunicationManagerModbus.eComState.SwitchingProt:
		case CommunicationManagerModbus.eComState.MakeDefault:
		case CommunicationManagerModbus.eComState.RestoreBaudrate:
		case CommunicationManagerModbus.eComState.CommandError:
		case CommunicationManagerModbus.eComState.BaudRateSet:
		case CommunicationManagerModbus.eComState.AbortedCalib:
		case CommunicationManagerModbus.eComState.SetDisplacementConfig:
		case CommunicationManagerModbus.eComState.SavedAfterStoreLoads:
		case CommunicationManagerModbus.eComState.RebootIndicator:
		case CommunicationManagerModbus.eComState.SetEqualization:
		case CommunicationManagerModbus.eComState.StartScaleCalib:
		case CommunicationManagerModbus.eComState.StartSingleScaleSetting:
		case CommunicationManagerModbus.eComState.SavedAfterSentUnbalance:
		case CommunicationManagerModbus.eComState.SavedAfterEqualization:
		case CommunicationManagerModbus.eComState.SavedAfterRestore:
		case CommunicationManagerModbus.eComState.WaitAfterRestore:
		case CommunicationManagerModbus.eComState.RebootAfterRestore:
		case CommunicationManagerModbus.eComState.AbortedEqualization:
		case CommunicationManagerModbus.eComState.PrepareStartContSend:
		case CommunicationManagerModbus.eComState.ContSend:
		case CommunicationManagerModbus.eComState.ContSendEnd:
			break;
		}
	}
	}
}
