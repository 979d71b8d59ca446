/*
 * Builds the next Modbus frame to transmit, chosen by the current state of the Modbus
 * communication manager. ManageTxStateModbus reads ComState and, for each state, either asks
 * ProtocolModbus for a read, write or command frame, or only moves the manager to another state
 * and returns null so nothing goes out on that call. Command frames are followed by
 * SetCommandRegistersToSend. Several branches also change form fields used elsewhere in the form:
 * request flags, capture settings, timers, setup progress counters and buffered-weigh offsets. The
 * timed states compare DateTime.Now with stored timestamps and return null until their wait has
 * passed, so the state only advances over repeated calls.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO.Ports;
using System.Net.Sockets;

using ObmeRex;
using TallaLin;
using System.Resources;
using System.Security.Cryptography;

using System.Text.RegularExpressions;
using System.Windows.Forms.DataVisualization.Charting;

using XSpeedTool.Properties;
using System.Drawing.Imaging;

namespace XSpeedTool {
	public partial class frmMain : Form {
		#region Communication

		/// <summary>
		/// Returns the bytes to send for the manager's current ComState, or null when the state
		/// only needs a transition, a wait, or has no frame. The branches are an if/else chain over
		/// comState, read once at the top, so a state change made inside a branch takes effect on
		/// the next call, not this one.
		/// </summary>
		private byte[] ManageTxStateModbus() {
			// Stays null unless a branch builds a frame; null is also the result when the manager
			// or protocol is not the Modbus kind.
			byte[] Data = null;

			// Exact type comparison rather than a cast check, so a subclass of either Modbus type
			// also returns null here.
			if( _CommunicationManager.GetType() != typeof( CommunicationManagerModbus ) ||
				_Protocol.GetType() != typeof( ProtocolModbus ) )
				return Data;

			ProtocolModbus protocolModbus = (ProtocolModbus)_Protocol;
			CommunicationManagerModbus.eComState comState =
				( (CommunicationManagerModbus)_CommunicationManager ).ComState;

			// Recovery from a failed command: restarts the state machine at GetHwSwData1 and drops
			// every pending user request, so no half-finished calibration or equalization request
			// survives the error; nothing is sent on this call.
			if( comState == CommunicationManagerModbus.eComState.CommandError ) {
				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.GetHwSwData1;

				// Resets the requested ADC point to zero and marks no point as being read (-1),
				// the same value that StartCapturePoint would otherwise send as the point index.
				_RequestAdcpoint = 0;
				_ReadingAdcPoint = -1;
				_RequestCancelCalib = false;
				_RequestEndCalib = false;
				_RequestTheoreticalCalib = false;
				_RequestChannelEqualization = false;
				_RequestStartEqualization = false;
				_RequestStoreLoads = false;
				_RequestEqualizationCancel = false;
				_RequestClearEqualization = false;
			} else

			if( comState == CommunicationManagerModbus.eComState.GetHwSwData1 ||
				comState == CommunicationManagerModbus.eComState.GetHwSwData1Test ) {

				// The first identification read; the cover shown over the selected tool stays
				// until other code removes it.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.First );

				ShowCover( _SelectedTool, true );
			} else

			if( comState == CommunicationManagerModbus.eComState.RebootIndicator ) {

				// Restart command with two zero parameters, since new int[2] holds only zeros.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.RestartIndicator, new int[ 2 ] );
			} else

			if( comState == CommunicationManagerModbus.eComState.BaudRateSet ) {

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.GetHwSwData3;
			} else

			if( comState == CommunicationManagerModbus.eComState.SavedAfterStoreLoads ) {

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.GetDisplacementConfig;
			} else

			if( comState == CommunicationManagerModbus.eComState.SavedAfterEqualization ) {

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.GetEqualization;
			} else

			if( comState == CommunicationManagerModbus.eComState.GetHwSwData2 ||
				comState == CommunicationManagerModbus.eComState.UnmanageableIndicator ||
				comState == CommunicationManagerModbus.eComState.UnmanageableFwRelease ) {

				// GetHwSwData2 and both Unmanageable states send the same HwSwData2 read.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.HwSwData2 );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetHwSwData3 ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.HwSwData3 );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetHwSwData4 ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.HwSwData4 );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetOperativeMode ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.Operativemode );
			} else

			if( comState == CommunicationManagerModbus.eComState.SelectPlatformForWrite ||
				comState == CommunicationManagerModbus.eComState.SelectPlatformForWriteCalib ||
				comState == CommunicationManagerModbus.eComState.SelectPlatformForCancelCalib ) {

				// Copies the form's platform index into the protocol's scale data before building
				// the frame, so both agree on which platform is selected; the index is sent
				// zero-based here, unlike the Zero and Tare commands below.
				protocolModbus.ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
				// Two-parameter command frames in this method are paired with 5 registers to send
				// and three-parameter ones with 7, a pairing to keep when adding commands.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.ReadCalibration,
					new int[ 2 ] { _Scale.CurrentPlatform, 0 } );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.SelectPlatform ||
				comState == CommunicationManagerModbus.eComState.SelectPlatformForFilters ||
				comState == CommunicationManagerModbus.eComState.SelectPlatformForFiltersWrite ) {

				// Same frame as the branch above; the three filter-related selection states share
				// it.
				protocolModbus.ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.ReadCalibration,
					new int[ 2 ] { _Scale.CurrentPlatform, 0 } );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetMetrologic ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.Metrologic );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetMetrologic2 ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.Metrologic2 );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetMetrologic3 ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.Metrologic3 );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetCalibration ||
				comState == CommunicationManagerModbus.eComState.GetCalibrationPoints ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.Calibration );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetCalibrationEx ||
				comState == CommunicationManagerModbus.eComState.GetCalibrationPointsEx ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.CalibrationEx );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetEqualization ) {

				// Reads two registers per channel, for example 4 channels give 8 registers.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.Equalization,
					_Scale.ChannelsNum * 2 );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetRateAtFilters ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.RateAtFilter );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetFilters ||
				comState == CommunicationManagerModbus.eComState.GetFiltersOnly ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.Filters );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetPeakFilter ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.PeakFilter );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetDisplacementConfig ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.UnbalanceConfig );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetDigitalCells ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.DigitalCells );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetAppFilters ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.AppFilters );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetCheckSettings ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.CheckSettings );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetCheckSettingsExt ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.CheckSettingsExt );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetCellData ||
				comState == CommunicationManagerModbus.eComState.GetCellDataOnly ) {

				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.CellData );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetWeights ) {

				// A pending RequestComState takes priority over weight polling: it becomes the new
				// state and is cleared to Invalid, so it runs once, and nothing is sent on this
				// call.
				if( ( (CommunicationManagerModbus)_CommunicationManager ).RequestComState !=
					CommunicationManagerModbus.eComState.Invalid ) {
					( (CommunicationManagerModbus)_CommunicationManager ).ComState =
						( (CommunicationManagerModbus)_CommunicationManager ).RequestComState;
					( (CommunicationManagerModbus)_CommunicationManager ).RequestComState =
						CommunicationManagerModbus.eComState.Invalid;
				} else {
					// More than one platform reads the Weights group; a single platform reads
					// WeightsDepCh instead.
					if( _Scale.PlatformsNum > 1 ) {
						Data = protocolModbus.GetDataFrame(
							ProtocolModbus.eGroupRegisters.Weights );
					} else {
						Data = protocolModbus.GetDataFrame(
							ProtocolModbus.eGroupRegisters.WeightsDepCh );
					}
				}
			} else

			if( comState == CommunicationManagerModbus.eComState.ReadCheckWeighs ) {

				// Register count is 0 when AutoResetWeighsCounter is 0, otherwise 4 plus two per
				// counted weigh; a counter of 3 gives 4 + 6 = 10 registers.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.CheckWeighs,
					_Scale.CheckSettingsValue.AutoResetWeighsCounter == 0 ? 0 :
					4 + 2 * _Scale.CheckSettingsValue.AutoResetWeighsCounter );
			} else

			if( comState == CommunicationManagerModbus.eComState.ReadCheckBufferedWeighs ) {

				// A negative read count means the buffer header has not been read yet, so only its
				// first 2 registers are requested.
				if( _BufferedWeighsNumRead < 0 ) {
					Data = protocolModbus.GetDataFrame( ProtocolModbus.eGroupRegisters.CheckBufferedWeighs, 2 );
				} else {
					// Each buffered weigh takes 2 registers after a 2-register header, so the
					// offset skips the header plus the weighs already read.
					int ofset = 2 + 2 * _BufferedWeighsNumRead;
					int numRegs = 20;

					// Reads at most 20 registers (10 weighs) per frame; with 13 available and 10
					// read, 3 remain, giving 6 registers at offset 22.
					if( _BufferedWeighsNumAvailable - _BufferedWeighsNumRead < 20 )
						numRegs = 2 * ( _BufferedWeighsNumAvailable - _BufferedWeighsNumRead );

					// The offset and count of this request are kept in form fields for use
					// elsewhere in the form.
					_BufferedWeighsLastOffset = ofset;
					_BufferedWeighsLastNumRegs = numRegs;

					Data = protocolModbus.GetDataFrame( ProtocolModbus.eGroupRegisters.CheckBufferedWeighs, numRegs, ofset );
				}
			} else

			if( comState == CommunicationManagerModbus.eComState.ClearCheckBufferedWeighs ) {

				// Write frame with a 2-byte payload of zeros, one register.
				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.ClearCheckBufferedWeighs,
					new byte[ 2 ] );
			} else

			if( comState == CommunicationManagerModbus.eComState.ResetCheckWeighs ) {

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.ResetCheckWeighs,
					new byte[ 2 ] );
			} else

			if( comState == CommunicationManagerModbus.eComState.ReadLoadCellsWeights ) {

				// Analog channels take 3 registers each and digital cells 2, so 4 channels read 12
				// or 8 registers.
				if( _Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog ) {
					Data = protocolModbus.GetDataFrame(
						ProtocolModbus.eGroupRegisters.EstimatedCellsWeights,
						_Scale.ChannelsNum * 3 );
				} else {
					Data = protocolModbus.GetDataFrame(
						ProtocolModbus.eGroupRegisters.EstimatedCellsWeightsDigitalCells,
						_Scale.ChannelsNum * 2 );
				}
			} else

			if( comState == CommunicationManagerModbus.eComState.ReadLoadCellsLoadings ) {

				// Analog scales read the fixed LoadDistribution group; digital cells pass one
				// register per channel.
				if( _Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog ) {
					Data = protocolModbus.GetDataFrame(
						ProtocolModbus.eGroupRegisters.LoadDistribution );
				} else {
					Data = protocolModbus.GetDataFrame(
						ProtocolModbus.eGroupRegisters.LoadDistributionDigitalCells,
						_Scale.ChannelsNum );
				}
			} else

			if( comState == CommunicationManagerModbus.eComState.ReadLoadCellsStatus ) {

				// One status register per channel.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.StatusDigitalCells,
					_Scale.ChannelsNum );
			} else

			if( comState == CommunicationManagerModbus.eComState.PrepareGetFilters ) {

				( (CommunicationManagerModbus)_CommunicationManager ).
					PrepeareCommand( (ProtocolModbus)_Protocol,
					(int)ProtocolModbus.eCommand.ReadCalibration,
					CommunicationManagerModbus.eComState.SelectPlatformForFilters,
					CommunicationManagerModbus.eComState.GetRateAtFilters,
					3 );
			} else

			if( comState == CommunicationManagerModbus.eComState.PrepareSetFilters ) {

				( (ProtocolModbus)_Protocol ).ScaleData = (Scale)_Scale.Clone();
				( (CommunicationManagerModbus)_CommunicationManager ).
					PrepeareCommand( (ProtocolModbus)_Protocol,
					(int)ProtocolModbus.eCommand.ReadCalibration,
					CommunicationManagerModbus.eComState.SelectPlatformForFiltersWrite,
					CommunicationManagerModbus.eComState.SetFiltersOnly,
					3 );

				ShowCover( _SelectedTool, true );
			} else

			if( comState == CommunicationManagerModbus.eComState.StopContSend ) {
				// Sends the stop command once, moves straight to StoppingContSend and stamps the
				// time, so the resend below waits a full 3 seconds.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.StopContSend,
					new int[ 2 ] );

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.StoppingContSend;

				_StopSendTime = DateTime.Now;
				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.StoppingContSend ) {
				// While stopping, the stop command is repeated only after more than 3000 ms since
				// the last send, restarting the timer each time; between resends nothing is
				// transmitted.
				if( DateTime.Now.Subtract( _StopSendTime ).TotalMilliseconds > 3000 ) {

					_StopSendTime = DateTime.Now;
					Data = protocolModbus.GetCommandFrame(
						ProtocolModbus.eCommand.StopContSend,
						new int[ 2 ] );

					( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
				} else {
					// Explicit null so no frame goes out until the next resend interval.
					Data = null;
				}
			} else

			if( comState == CommunicationManagerModbus.eComState.SaveConfig ||
				comState == CommunicationManagerModbus.eComState.SaveConfigOpMode ) {

				// SaveConfig and SaveConfigOpMode both send the store command; which state follows
				// is left to the manager.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.StoreConfiguration,
					new int[ 2 ] );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.ReadZero ) {

				// Read of the zero ADC channel group, no parameters.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.ZeroAdcCh );
			} else

			if( comState == CommunicationManagerModbus.eComState.ZeroScale ) {

				// Zero and Tare send the platform index one-based (platform 0 is sent as 1).
				Data = protocolModbus.GetCommandFrame( ProtocolModbus.eCommand.Zero,
					new int[ 2 ] { _Scale.CurrentPlatform + 1, 0 } );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.TareScale ) {

				Data = protocolModbus.GetCommandFrame( ProtocolModbus.eCommand.Tare,
					new int[ 2 ] { _Scale.CurrentPlatform + 1, 0 } );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.ChangeScale1 ) {

				// The four ChangeScale states send their own switch command with zero parameters.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.SwitchScale1, new int[ 2 ] );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.ChangeScale2 ) {

				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.SwitchScale2, new int[ 2 ] );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.ChangeScale3 ) {

				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.SwitchScale3, new int[ 2 ] );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.ChangeScale4 ) {

				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.SwitchScale4, new int[ 2 ] );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.StartCapturePoint ) {

				// With several platforms the one-based platform index is sent beside the point
				// index; with one platform the second parameter is 0.
				if( _Scale.PlatformsNum > 1 ) {
					Data = protocolModbus.GetCommandFrame(
						ProtocolModbus.eCommand.PointAcquisition,
						new int[ 2 ] { _ReadingAdcPoint, _Scale.CurrentPlatform + 1 } );
				} else {
					Data = protocolModbus.GetCommandFrame(
						ProtocolModbus.eCommand.PointAcquisition,
						new int[ 2 ] { _ReadingAdcPoint, 0 } );
				}

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
				// Tool slot 1 is cast to UScale and set to Capturing as soon as the frame is
				// built, before any reply arrives; the cast throws if another tool sits in that
				// slot.
				UScale tmpToolScale = (UScale)_ToolItems[ 1 ].LinkedTool;
				tmpToolScale.SetScaleStatus( UScale.eScaleStatus.Capturing, 0 );
			} else

			if( comState == CommunicationManagerModbus.eComState.StartZeroCalib ) {

				// Same platform rule as point capture, with point index 0 for multi-platform and
				// two zeros for a single platform.
				if( _Scale.PlatformsNum > 1 ) {
					Data = protocolModbus.GetCommandFrame(
						ProtocolModbus.eCommand.ZeroCalibration,
						new int[ 2 ] { 0, _Scale.CurrentPlatform + 1 } );
				} else {
					Data = protocolModbus.GetCommandFrame(
						ProtocolModbus.eCommand.ZeroCalibration,
						new int[ 2 ] );
				}

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
				// Marks the scale tool as capturing at the same moment, so the UI reflects the
				// zero calibration as started.
				UScale tmpToolScale = (UScale)_ToolItems[ 1 ].LinkedTool;
				tmpToolScale.SetScaleStatus( UScale.eScaleStatus.Capturing, 0 );
			} else

			if( comState == CommunicationManagerModbus.eComState.ReadCommandStatusPre ||
				comState == CommunicationManagerModbus.eComState.ReadCommandStatusPost ) {

				// Pre and Post command-status states send the same read.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.CommandStatus );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetOperativeMode ||
				comState == CommunicationManagerModbus.eComState.SetOperativeModeOnly ) {
				// Data first holds the payload from GetData and is then replaced by the full write
				// frame.
				Data = protocolModbus.GetData( ProtocolModbus.eGroupRegisters.Operativemode, true );

				// The same payload goes to a different register group depending on whether the
				// channels are analog or digital.
				if( _Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog ) {
					Data = protocolModbus.GetWriteDataFrame(
						ProtocolModbus.eGroupRegisters.Operativemode, Data );
				} else {
					Data = protocolModbus.GetWriteDataFrame(
						ProtocolModbus.eGroupRegisters.OperativemodeDigital, Data );
				}

				// Covers the tool with the extra false argument, unlike the read branches above.
				ShowCover( _SelectedTool, true, false );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetMetrologic ||
				comState == CommunicationManagerModbus.eComState.SetMetrologicForCalib ) {

				// Each Set branch below follows one pattern: take the group's payload from the
				// protocol, then wrap it in a write frame for the same group.
				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.Metrologic );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.Metrologic, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetMetrologic2 ) {

				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.Metrologic2 );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.Metrologic2, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetMetrologic3 ) {

				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.Metrologic3 );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.Metrologic3, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetPeakFilter ) {

				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.PeakFilter );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.PeakFilter, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetCalibration ||
				comState == CommunicationManagerModbus.eComState.SetCalibrationForCalib ) {

				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.Calibration );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.Calibration, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetCalibrationEx ||
				comState == CommunicationManagerModbus.eComState.SetCalibrationForCalibEx ) {

				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.CalibrationEx );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.CalibrationEx, buffer );
			} else

			if( comState== CommunicationManagerModbus.eComState.ChangeScale ) {

				// Platform index copied to the protocol before the switch command is chosen.
				protocolModbus.ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
				// The command value is computed as 6 plus the zero-based platform, so platform 2
				// gives command value 8; reordering the command enum changes which command is
				// sent.
				Data = protocolModbus.GetCommandFrame(
					(ProtocolModbus.eCommand)( 6 + _Scale.CurrentPlatform ),
					new int[ 2 ] );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetFilters ||
				comState == CommunicationManagerModbus.eComState.SetFiltersOnly ||
				comState == CommunicationManagerModbus.eComState.SetFiltersBeforeCheck ) {

				// Three filter-writing states share this write.
				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.Filters );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.Filters, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetRateAtFilter ||
				comState == CommunicationManagerModbus.eComState.SetRateAtFilterCheck ) {

				// Rate-at-filter write, also used as the first step of the check-settings sequence
				// started by PrepareSetCheckSettings.
				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.RateAtFilter );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.RateAtFilter, buffer );
			} else

			if(comState== CommunicationManagerModbus.eComState.SetCheckFilters ) {

				// SetCheckFilters writes the AppFilters group.
				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.AppFilters );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.AppFilters, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetCheckSettings ) {

				// Check settings and their extension are written as two separate groups.
				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.CheckSettings );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.CheckSettings, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetCheckSettingsExt ) {

				byte[] buffer = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.CheckSettingsExt );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.CheckSettingsExt, buffer );
			} else

			if( comState == CommunicationManagerModbus.eComState.SaveCalib ||
				comState == CommunicationManagerModbus.eComState.SaveCalibForRateAtFilter ||
				comState == CommunicationManagerModbus.eComState.SaveCalibForCheck ) {

				// Three save states share the write-calibration command.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.WriteCalibration,
					new int[ 2 ] );

				// Stamps the save time in _WaitingTime for code that checks it later.
				_WaitingTime = DateTime.Now;
				( (CommunicationManagerModbus)_CommunicationManager ).
					SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.CancelCalibrationStartUp ||
				comState == CommunicationManagerModbus.eComState.AbortCalib ) {

				// Startup cancel and user abort send the same abort command.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.AbortCalibration,
					new int[ 2 ] );

				( (CommunicationManagerModbus)_CommunicationManager ).
					SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.AbortedCalib ) {

				( (CommunicationManagerModbus)_CommunicationManager ).
					 ComState = CommunicationManagerModbus.eComState.GetCalibStatus;

			} else

			if( comState == CommunicationManagerModbus.eComState.TheoreticalCalibration ) {

				// Local cast so the manager can be asked which command it has queued.
				CommunicationManagerModbus communicationManagerModbus = (CommunicationManagerModbus)_CommunicationManager;

				// The command value comes from the manager's queued command, not a fixed one, with
				// capacity, cell sensitivity and dead load as three parameters.
				Data = protocolModbus.GetCommandFrame(
					(ProtocolModbus.eCommand)(
					communicationManagerModbus.GetCommandToSend() ),
					new int[ 3 ] {
						_ThCalib_Capacity,
						_ThCalib_CellSens,
						_ThCalib_DeadLoad
					} );

				// Three parameters, so 7 registers, matching the pairing used elsewhere.
				communicationManagerModbus.SetCommandRegistersToSend( 7 );

				// Scale tool set to Capturing as with point and zero calibration.
				UScale tmpToolScale = (UScale)_ToolItems[ 1 ].LinkedTool;
				tmpToolScale.SetScaleStatus( UScale.eScaleStatus.Capturing, 0 );
			} else

			if( comState == CommunicationManagerModbus.eComState.GetStartupCalibStatus ||
				comState == CommunicationManagerModbus.eComState.GetCalibStatus ||
				comState == CommunicationManagerModbus.eComState.CapturingPoint ||
				comState == CommunicationManagerModbus.eComState.ZeroCalibrating ||
				comState== CommunicationManagerModbus.eComState.TheoreticalCalibrationUnderway ||
				comState ==CommunicationManagerModbus.eComState.StoringLoads ||
				comState == CommunicationManagerModbus.eComState.Equalizing ||
				comState == CommunicationManagerModbus.eComState.CheckCalib ) {

				// Every in-progress calibration, storing and equalization state polls the same
				// status group until other code changes the state.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.CalibrationStatus );
			} else

			if( comState== CommunicationManagerModbus.eComState.StartScaleCalib ||
				comState== CommunicationManagerModbus.eComState.StartSingleScaleSetting ) {

				// Platform synced first, then a prepared command runs SelectPlatformForWriteCalib
				// and continues at SetMetrologicForCalib; this call sends nothing itself.
				protocolModbus.ScaleData.CurrentPlatform = _Scale.CurrentPlatform;

				( (CommunicationManagerModbus)_CommunicationManager ).
					PrepeareCommand( (ProtocolModbus)_Protocol,
					(int)ProtocolModbus.eCommand.ReadCalibration,
					CommunicationManagerModbus.eComState.SelectPlatformForWriteCalib,
					CommunicationManagerModbus.eComState.SetMetrologicForCalib,
					3 );

				ShowCover( _SelectedTool, true, false );
			} else

			if( comState == CommunicationManagerModbus.eComState.SetBaudRateConnection ||
				comState == CommunicationManagerModbus.eComState.SetBaudRateForContSend) {

				// Connection and continuous-send setup send baud-rate code 7; the restore state
				// below sends code 3.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.SetBaudRate,
					new int[ 2 ] { 7, 0 } );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.RestoreBaudRateCommand ) {

				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.SetBaudRate,
					new int[ 2 ] { 3, 0 } );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 5 );
			} else

			if( comState == CommunicationManagerModbus.eComState.PrepareStartContSend) {

				// Prepares StartContSend as a queued command that moves to ContSend afterwards; no
				// frame is returned on this call.
				CommunicationManagerModbus communicationManagerModbus =
					(CommunicationManagerModbus)_CommunicationManager;
				communicationManagerModbus.
					 PrepeareCommand( (ProtocolModbus)_Protocol,
					(int)ProtocolModbus.eCommand.StartContSend,
					CommunicationManagerModbus.eComState.StartContSend,
					CommunicationManagerModbus.eComState.ContSend,
					3 );

				// Sets 7 registers because the start command carries three parameters.
				communicationManagerModbus.SetCommandRegistersToSend( 7 );
			} else

			if( comState == CommunicationManagerModbus.eComState.StartContSend ) {

				// Capture thresholds below are scaled by this many decimals.
				int scaleDecimals = _Scale.Decimals;

				// Marks the coming continuous reception as binary and clears the text buffer that
				// collects captured data.
				_BinaryContRx = true;
				_AdcDataStr = "";

				// The first parameter is one packed word built by adding separate bit fields, so
				// each field must stay inside its own bits.
				int customization = 0;
				int trigerCh = 0;
				int motiveValue = (int)_CaptureSettings.CaptureType;
				int anguloCaptura = 1;
				int tmpDivTime = 0;
				int datoMenosSignificativo = 0;
				int datoMasSignificativo = 0;
				int trigeredTimeMs = 0;
				int currentPlatformIndex = _Scale.CurrentPlatform;
				// One bit per platform from bit 28 up: platform 0 gives 0x10000000, platform 1
				// gives 0x20000000.
				customization = 1 << currentPlatformIndex << 28;
				// Addition binds tighter than shift, so this is (platform + 1) << 24; platform 0
				// gives 0x01000000.
				trigerCh = currentPlatformIndex + 1 << 24;

				// Capture angle is kept to 4 bits and placed at bit 16, giving 0x00010000 for the
				// value 1.
				anguloCaptura &= 15;
				anguloCaptura <<= 16;

				// Time capture sends motive 0 and puts CaptureData1 in bits 8 and up.
				if( _CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Time ) {

					motiveValue = 0;
					trigeredTimeMs = (int)( (int)_CaptureSettings.CaptureData1 << 8 );
				} else

				if( _CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Time_2Photocells_High ||
					_CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Time_2Photocells_Low) {

					// The photocell time types send the capture type value minus one and the same
					// time field.
					motiveValue--;
					trigeredTimeMs = (int)( (int)_CaptureSettings.CaptureData1 << 8 );
				} else if( _CaptureSettings.CaptureType != XSpeedTool.Capture.eCapturetype.StartStop ) {
					// Remaining types except StartStop send the value minus one and two thresholds
					// as scaled integers; 12.5 with 2 decimals becomes 1250.
					motiveValue--;
					datoMenosSignificativo = (int)( _CaptureSettings.CaptureData1 * Math.Pow( 10, scaleDecimals ) );
					datoMasSignificativo = (int)( _CaptureSettings.CaptureData2 * Math.Pow( 10, scaleDecimals ) );

					// Divider is half the scale rate, rounded and held between 2 and 1000; a rate
					// of 600 gives 300.
					tmpDivTime = (int)( 0.5 * _Scale.Rate + 0.5 );

					if( tmpDivTime < 2 ) tmpDivTime = 2;
					if( tmpDivTime > 1000 ) tmpDivTime = 1000;

					// The divider is split across the low 16 bits: 300 is 0x12C, so 0x100 goes
					// into the time field and 0x2C stays as the low byte, and their sum restores
					// 0x12C in the packed word.
					trigeredTimeMs = tmpDivTime & (int)0xFF00;
					tmpDivTime &= (int)0xFF;
				}

				// Motive value sits from bit 20; StartStop keeps the raw type value with zero
				// time, divider and thresholds.
				motiveValue <<= 20;

				// Sent as three parameters: packed word, then the two scaled thresholds.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.StartContSend,
					new int[ 3 ] {
						customization + trigerCh + motiveValue + anguloCaptura + trigeredTimeMs + tmpDivTime,
						datoMenosSignificativo,
						datoMasSignificativo
					} );

				( (CommunicationManagerModbus)_CommunicationManager ).SetCommandRegistersToSend( 7, protocolModbus );
			} else

			if( comState == CommunicationManagerModbus.eComState.ContSend ) {
				// Clears captured text again at the start of reception.
				_AdcDataStr = "";

				// Only the analysis tool in slot 0 is told capture started, and only if it was the
				// one that asked for it.
				if( _CaptureSettings.CaptureRequestObj == _ToolItems[ 0 ].LinkedTool ) {
					UAnalysis tmpToolAnlysis = (UAnalysis)_ToolItems[ 0 ].LinkedTool;
					tmpToolAnlysis.CaptureStarted();
				}
				// Capture start time taken here, when reception begins, not when the start command
				// was sent.
				_CaptureSettings.StartCaptureTime = DateTime.Now;

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.ContRx;
				// Hands the link from the polling timer to the capture timer; the method returns
				// null so no frame is sent while receiving.
				tmrCom.Enabled = false;
				tmrCapture.Enabled = true;


				// Incoming data is now read as a string.
				_CommunicationDevice.ReceivedDataType = CommunicationDevice.eReceivedDataType.String;
			} else

			if( comState == CommunicationManagerModbus.eComState.RestoreBaudrate ) {

				( (CommunicationManagerModbus)_CommunicationManager ).PrepeareCommand(
					(ProtocolModbus)_Protocol,
					(int)ProtocolModbus.eCommand.SetBaudRate,
					CommunicationManagerModbus.eComState.RestoreBaudRateCommand,
					CommunicationManagerModbus.eComState.ContSendEnd,
					3 );
			} else

			if( comState == CommunicationManagerModbus.eComState.ContSendEnd ) {

				// Mirrors the start notification: only the requesting analysis tool hears that
				// capture stopped.
				if( _CaptureSettings.CaptureRequestObj == _ToolItems[ 0 ].LinkedTool ) {
					UAnalysis tmpToolAnlysis = (UAnalysis)_ToolItems[ 0 ].LinkedTool;
					tmpToolAnlysis.CaptureStopped();
				}
				// Processes the collected capture data before polling resumes.
				ManageContData();

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.GetWeights;

				// Resets the calibration-status timer so its interval counts from the end of
				// capture.
				_RequestCalibStatusTime = DateTime.Now;
			} else

			if( comState == CommunicationManagerModbus.eComState.PrepareSetCheckSettings ) {

				( (ProtocolModbus)_Protocol ).ScaleData = (Scale)_Scale.Clone();

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.SetRateAtFilterCheck;

				// This branch only refreshes ScaleData from _Scale, sets the next state and shows
				// the cover; SetRateAtFilterCheck sends the first write on the next call.
				ShowCover( _SelectedTool, true );
			} else

			if( comState == CommunicationManagerModbus.eComState.StartStoreLoads) {
				// Displacement acquisition with zero parameters; unlike most commands no register
				// count is set here.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.DisplacementAcquisiton,
					new int[ 2 ] );
			} else

			if( comState == CommunicationManagerModbus.eComState.SaveAfterStoreLoads ||
				comState == CommunicationManagerModbus.eComState.SaveAfterSentUnbalance ||
				comState == CommunicationManagerModbus.eComState.SaveAfterEqualization ||
				comState == CommunicationManagerModbus.eComState.SaveAfterRestore ) {
				// Four save states send the store command; their Saved counterparts above and
				// below decide what follows.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.StoreConfiguration,
					new int[ 2 ] );
			} else

			if( comState == CommunicationManagerModbus.eComState.SavedAfterRestore ) {

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.WaitAfterRestore;

				// Starts the 3-second pause before restarting the indicator.
				_WaitingTime = DateTime.Now;
			} else

			if( comState == CommunicationManagerModbus.eComState.WaitAfterRestore ) {

				// After more than 3 seconds the restart command is sent once and the state moves
				// to WaitStart, where nothing more is sent; until then the result is null.
				if( DateTime.Now.Subtract( _WaitingTime ).TotalSeconds > 3 ) {
					Data = protocolModbus.GetCommandFrame(
						ProtocolModbus.eCommand.RestartIndicator,
						new int[ 2 ] );
					( (CommunicationManagerModbus)_CommunicationManager ).ComState =
						CommunicationManagerModbus.eComState.WaitStart;
				}
			} else

			if( comState == CommunicationManagerModbus.eComState.SendUnbalanceParameters ) {
				// ScaleData is refreshed from _Scale before building the payload, with 3 passed as
				// the register count to GetData.
				protocolModbus.ScaleData = (Scale)_Scale.Clone();
				byte[] array = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.UnbalanceConfig,
					null, 3 );

				// The built payload is written to the same UnbalanceConfig group.
				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.UnbalanceConfig, array);
			} else

			if( comState == CommunicationManagerModbus.eComState.SavedAfterSentUnbalance ) {

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.GetWeights;
		    } else

			if( comState == CommunicationManagerModbus.eComState.StartEqualization ) {

				// Both equalization steps send commands with zero parameters.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.EqualizationZero,
					new int[ 2 ] );
			} else

			if( comState == CommunicationManagerModbus.eComState.ChannelEqualization ) {

				// Channel equalization command, also with no parameters.
				Data = protocolModbus.GetCommandFrame(
					ProtocolModbus.eCommand.EqualizationChannel,
					new int[ 2 ] );
			} else

			if( comState == CommunicationManagerModbus.eComState.AbortedEqualization ) {

				// Resets the load-cell tool in slot 2, clears the cancel request and returns to
				// weight polling without sending anything.
				ULoadcells tmpToolLoadCell = (ULoadcells)_ToolItems[ 2 ].LinkedTool;
				tmpToolLoadCell.ResetEqualization();
				_RequestEqualizationCancel = false;

				( (CommunicationManagerModbus)_CommunicationManager ).ComState =
					CommunicationManagerModbus.eComState.GetWeights;

			} else

			if( comState == CommunicationManagerModbus.eComState.ClearEqualization ) {
				// Every channel's coefficient is set to 1.0 in both _Scale and the protocol's
				// ScaleData, so the two stay equal for the write below.
				for( int i = 0; i < _Scale.ChannelsNum; i++ ) {
					_Scale.EquCoeff[ i ] = 1.0f;
					protocolModbus.ScaleData.EquCoeff[ i ] = 1.0f;
				}

				// Two registers per channel, as in the equalization read.
				byte[] array = protocolModbus.GetData(
					ProtocolModbus.eGroupRegisters.Equalization,
					null, _Scale.ChannelsNum * 2 );

				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.Equalization, array );
			} else

			if( comState == CommunicationManagerModbus.eComState.ReceiveSetup ) {

				// _SetupReadWrittenSize counts bytes, so remaining bytes are halved into registers
				// and capped at 16 per frame; with 100 bytes and 96 done, 2 registers are read at
				// register offset 48.
				if( ( _Scale.SetupSize - _SetupReadWrittenSize ) / 2 <= 16 ) {
					_LastFramNRegs = ( _Scale.SetupSize - _SetupReadWrittenSize ) / 2;
				} else {
					_LastFramNRegs = 16;
				}

				// The register offset is the byte progress halved; the count is kept in
				// _LastFramNRegs for use after the frame is sent.
				Data = protocolModbus.GetDataFrame(
					ProtocolModbus.eGroupRegisters.Configuration,
						_LastFramNRegs, _SetupReadWrittenSize / 2 );

				ShowCover( _SelectedTool, true );
			} else

			if( comState == CommunicationManagerModbus.eComState.SendSetup ) {

				// Same chunking rule as reading: at most 16 registers per frame from the current
				// byte progress.
				if( ( _Scale.SetupSize - _SetupReadWrittenSize ) / 2 <= 16 ) {
					_LastFramNRegs = ( _Scale.SetupSize - _SetupReadWrittenSize ) / 2;
				} else {
					_LastFramNRegs = 16;
				}

				// Two bytes per register in the payload.
				byte[] buffer = new byte[ _LastFramNRegs * 2 ];
				for( int i = 0; i < _LastFramNRegs; i++ ) {
					// Each setup register is packed high byte first, so 0x1234 becomes 0x12 then
					// 0x34, indexed from the same register offset used for the frame.
					buffer[ 2 * i + 0 ] = (byte)( _Scale.SetupRegsMap[ _SetupReadWrittenSize / 2 + i ] >> 8 );
					buffer[ 2 * i + 1 ] = (byte)( _Scale.SetupRegsMap[ _SetupReadWrittenSize / 2 + i ] & 0xff );
				}

				// Written at the same register offset the chunk was taken from.
				Data = protocolModbus.GetWriteDataFrame(
					ProtocolModbus.eGroupRegisters.Configuration, buffer,
					 _SetupReadWrittenSize / 2 );

				ShowCover( _SelectedTool, true );
			} else

			if( comState == CommunicationManagerModbus.eComState.Invalid ||
				comState == CommunicationManagerModbus.eComState.WaitStart) {
			}

			// Null here means nothing is transmitted on this call.
			return Data;
		}
		#endregion
	}
}
