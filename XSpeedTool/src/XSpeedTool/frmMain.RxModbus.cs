/*
 * Decodes the reply to the last Modbus request. The communication manager's current state decides
 * how the reply is parsed, and the decoded values are copied from the protocol's own ScaleData
 * into the form's _Scale model. It then refreshes the form's display and the linked tool controls.
 * Each case first checks that the protocol holds a LastAnswer. Read requests are then decoded with
 * ProcessDataFrame and write acknowledgements with GetPresetRegsResult, each with the register
 * group of the request. The returned flag reports whether the reply was accepted. ComState must
 * still name the request whose answer sits in LastAnswer, and some groups depend on values an
 * earlier read stored in _Scale.
 */
using ObmeRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO.Ports;
using TallaLin;
using static ObmeRex.Modbus;

using System.Collections.Concurrent;

namespace XSpeedTool
{
    public partial class frmMain : System.Windows.Forms.Form
    {

        // In questa funzione ciamate da ManageRX vedo se lo stato di attesa risposta
        // ha generato un errore facendo aprire uina finestra
        // Se ritorna true la risposta era valida, se ritorna false no
        private bool ManageRxStateModbus(out int exception)
        {
            // Starting at false means that a null LastAnswer, the WaitStart state, or any state
            // with no case below all make the method report an invalid reply.
            bool resultOK = false;
            // The out parameter is set to zero here and is not changed anywhere else in this
            // method, so callers always receive 0 from it.
            exception = 0;

            // The cast requires the active communication manager to be the Modbus one; any other
            // type throws InvalidCastException before a state is examined.
            CommunicationManagerModbus commgr = (CommunicationManagerModbus)_CommunicationManager;

            // The state names the request that was sent, so it picks the register group used to
            // decode the reply and the _Scale fields that are refreshed.
            switch (commgr.ComState)
            {

                // Ricevuta risposta a comando query versioni HW e FW (per compatibilita tools)
                case CommunicationManagerModbus.eComState.GetHwSwData1:
                // Both version-query states decode the reply with the First register group and
                // copy nothing into _Scale; only the parse result is returned.
                case CommunicationManagerModbus.eComState.GetHwSwData1Test:
                    // A variable declared in one switch section is in scope for the whole switch
                    // block, so the later cases assign protModbus again instead of declaring it.
                    ProtocolModbus protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // The connection is marked active as soon as any answer exists, before the
                        // frame is parsed, so a reply that fails to decode still counts as
                        // connected.
                        SetConnectionStatus(true);
                        // The three trailing integers are zero here. Later cases pass a command
                        // register value in the first of them, a register count derived from the
                        // scale in the second, and an offset in the third, where the reply length
                        // depends on the device setup.
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.First, 0, 0, 0);
                    }
                    break;

                // Dati da unmanageable in risposta a comando request last indicator e fw release
                // (o se comando request last indicator e fw release non sono supportati)
                case CommunicationManagerModbus.eComState.UnmanageableIndicator:
                // These states decode with the HwSwData2 group, but this case copies nothing from
                // ScaleData; the release and serial number shown come from what _Scale already
                // holds.
                case CommunicationManagerModbus.eComState.UnmanageableFwRelease:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.HwSwData2, 0, 0, 0);
                        if (resultOK)
                        {
                            ShowRelease(_Scale.FwReleaseData);
                            ShowSerialNo(_Scale.HwInfoData.SerialNo);
                        }
                    }
                    break;

                // Dati da comando GetHwSwData2
                case CommunicationManagerModbus.eComState.GetHwSwData2:
                    // This full hardware/software read fills _Scale from ScaleData. It must come
                    // before reads that use ChannelsType, HwInfoData or FwReleaseData, such as the
                    // calibration and load cell cases.
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.HwSwData2, 0, 0, 0);
                        if (resultOK)
                        {
                            // _Scale is created on demand with the configured Id, so the first
                            // successful read can populate the model even if no scale object
                            // existed yet.
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            _Scale.FwReleaseData = protModbus.ScaleData.FwReleaseData;
                            _Scale.AvailableChannels = protModbus.ScaleData.AvailableChannels;
                            _Scale.HwInfoData = protModbus.ScaleData.HwInfoData;
                            // The change flag is cleared right after the value it follows has been
                            // replaced by device data. Clearing it first and then overwriting
                            // would make no difference, but clearing it before a failed parse
                            // would be wrong, so it stays inside the success branch.
                            _Scale.ParamsChanged[0] = false;
                            _Scale.VersionData = protModbus.ScaleData.VersionData;
                            _Scale.ParamsChanged[1] = false;
                            _Scale.ChannelsType = protModbus.ScaleData.ChannelsType;
                            _Scale.IsPrecalibrated = protModbus.ScaleData.IsPrecalibrated;

                            // The loop bound is the protocol's MaxPlatformsNum, and a platform is
                            // copied only when both sides return a non-null object. A platform
                            // that exists in only one model is skipped instead of throwing.
                            for (int p = 0; p < protModbus.ScaleData.MaxPlatformsNum; p++)
                            {
                                Scale.Platform pl = _Scale.GetPlatform(p);
                                Scale.Platform pl2 = protModbus.ScaleData.GetPlatform(p);

                                if (pl != null && pl2 != null)
                                {
                                    pl.Status = pl2.Status;
                                    pl.CalibStatusSet = pl2.CalibStatusSet;
                                }
                            }
                            _Scale.CheckApplication = protModbus.ScaleData.CheckApplication;
                            _Scale.CheckRefWeightComputation = protModbus.ScaleData.CheckRefWeightComputation;
                            _Scale.SetupSize = protModbus.ScaleData.SetupSize;
                            ShowRelease(_Scale.FwReleaseData);
                            ShowSerialNo(_Scale.HwInfoData.SerialNo);
                            // The legal-scale indicator is evaluated only after every field above
                            // is copied, because IsLegal reads the model as it stands at this
                            // point.
                            ShowLegalScale(_Scale.IsLegal());
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetHwSwData3:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.HwSwData3, 0, 0, 0);
                        if (resultOK)
                        {
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            // Only the ADC points value is taken from this group; every other
                            // _Scale field is left as earlier reads set it.
                            _Scale.AdcPointsPermVV = protModbus.ScaleData.AdcPointsPermVV;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetHwSwData4:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.HwSwData4, 0, 0, 0);
                        if (resultOK)
                        {
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            _Scale.MaxCalibrationPoints = protModbus.ScaleData.MaxCalibrationPoints;
                            // The Scale tool's maximum calibration points are kept in step with
                            // the device. The cast assumes the control linked to eTool.Scale is a
                            // UScale.
                            UScale uscale = (UScale)_ToolItems[(int)eTool.Scale].LinkedTool;  // Configuration Tool
                            uscale.MaxCalPoints = _Scale.MaxCalibrationPoints;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetOperativeMode:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Operativemode, 0, 0, 0);
                        if (resultOK)
                        {
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            // Operative mode and platform counts come from this read. Later cases
                            // rely on PlatformsNum, such as GetWeights choosing its register group
                            // and ReadZero looping over platforms, so this read has to come before
                            // them.
                            _Scale.Operativemode = protModbus.ScaleData.Operativemode;
                            _Scale.PlatformsNum = protModbus.ScaleData.PlatformsNum;
                            _Scale.ParamsChanged[2] = false;
                            _Scale.MaxPlatformsNum = protModbus.ScaleData.MaxPlatformsNum;
                            _Scale.ParamsChanged[3] = false;
                            _Scale.CurrentPlatform = 0; // Always read start platform
                            // The protocol's copy is reset too, so both models agree. GetWeights
                            // later compares _Scale.CurrentPlatform with the device's switch
                            // value.
                            protModbus.ScaleData.CurrentPlatform = 0;
                            // Channel counts are copied only for the configured platforms.
                            // GetPlatform(i) must return an object on both sides for every i below
                            // PlatformsNum, since there is no null check here.
                            for (int i = 0; i < _Scale.PlatformsNum; i++)
                            {
                                _Scale.GetPlatform(i).ChannelsNum = protModbus.ScaleData.GetPlatform(i).ChannelsNum;
                            }
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetMetrologic:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Metrologic, 0, 0, 0);
                        if (resultOK)
                        {
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            // Ranges are stored first because the multi-range decision below reads
                            // _Scale.RangeValues[1].
                            _Scale.SetRanges(protModbus.ScaleData.RangeValues);
                            _Scale.Division = protModbus.ScaleData.Division;
                            _Scale.Unit = protModbus.ScaleData.Unit;
                            _Scale.Decimals = protModbus.ScaleData.Decimals;
                            _Scale.AlphaTrimmedFilterIndex = protModbus.ScaleData.AlphaTrimmedFilterIndex;
                            _Scale.AlphaTrimmedFilter.MovingAverageWindow = protModbus.ScaleData.AlphaTrimmedFilter.MovingAverageWindow;
                            _Scale.AlphaTrimmedFilter.MovingAverageAverage = protModbus.ScaleData.AlphaTrimmedFilter.MovingAverageAverage;
                            _Scale.AlphaTrimmedFilter.MovinAveragePit = protModbus.ScaleData.AlphaTrimmedFilter.MovinAveragePit;
                            // The rate is applied with false as its second argument.
                            // GetCheckSettings later converts times using _Scale.Rate, so that
                            // conversion sees whatever rate was last stored here or by
                            // GetRateAtFilters.
                            _Scale.setRate(protModbus.ScaleData.ExternRate, false);
                            // A nonzero second-range capacity turns on multi-range. For example,
                            // capacities 3000 and 6000 give MultiRange, while 3000 and 0 give
                            // FirstMulRange.
                            if (_Scale.RangeValues[1].Capacity != 0)
                            {
                                _Scale.MulRange = TallaLin.Scale.eMulRange.MultiRange;
                            }
                            else
                            {
                                _Scale.MulRange = TallaLin.Scale.eMulRange.FirstMulRange;
                            }
                            _Scale.AutoZeromode = protModbus.ScaleData.AutoZeromode;
                            _Scale.AutoZeroPerc = protModbus.ScaleData.AutoZeroPerc;
                            _Scale.ZeroPerc = protModbus.ScaleData.ZeroPerc;
                            _Scale.ZeroTrackingDivisions = protModbus.ScaleData.ZeroTrackingDivisions;
                            _Scale.StabilityDivisions = protModbus.ScaleData.StabilityDivisions;
                            _Scale.CalibrationGravity = protModbus.ScaleData.CalibrationGravity;
                            _Scale.UseGravity = protModbus.ScaleData.UseGravity;
                            // The three change flags for this group are cleared only after all the
                            // metrologic values above have been copied.
                            _Scale.ParamsChanged[15] = false;
                            _Scale.ParamsChanged[16] = false;
                            _Scale.ParamsChanged[17] = false;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetMetrologic2:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Metrologic2, 0, 0, 0);
                        if (resultOK)
                        {
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            // The second metrologic block holds zero-tracking speed and the
                            // stability timings. It also writes StabilityFilterUnlockDivisions,
                            // which GetMetrologic3 overwrites when that read runs.
                            _Scale.ZeroTrackingSpeed = protModbus.ScaleData.ZeroTrackingSpeed;
                            _Scale.StabilityDetectionTime = protModbus.ScaleData.StabilityDetectionTime;
                            _Scale.StabilityFilterTime = protModbus.ScaleData.StabilityFilterTime;
                            _Scale.StabilityFilterUnlockDivisions = protModbus.ScaleData.StabilityFilterUnlockDivisions;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetMetrologic3:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Metrologic3, 0, 0, 0);
                        if (resultOK)
                        {
                            // A reply that parses but carries the illegal-data-address exception
                            // stores -1 in place of a device value. This branch uses _Scale
                            // without creating it, so it relies on an earlier read having set it.
                            if (protModbus.LastException == ModbusException.IllegalDataAddress)
                            {
                                _Scale.StabilityFilterUnlockDivisions = -1;
                            }
                            else
                            {
                                if (_Scale == null)
                                {
                                    _Scale = new Scale(_Configuration.Id);
                                }
                                _Scale.StabilityFilterUnlockDivisions = protModbus.ScaleData.StabilityFilterUnlockDivisions;
                            }
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetCalibration:
                case CommunicationManagerModbus.eComState.GetCalibrationPoints:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Calibration, 0, 0, 0);
                        if (resultOK)
                        {
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            _Scale.NumCalibrationPoints = protModbus.ScaleData.NumCalibrationPoints;
                            // Exactly nine points, indices 0 through 8, are copied whatever
                            // NumCalibrationPoints says. Both CalibPoints arrays must hold at
                            // least nine entries.
                            for (int i = 0; i <= 8; i++)
                            {
                                _Scale.CalibPoints[i].Weight = protModbus.ScaleData.CalibPoints[i].Weight;
                                _Scale.CalibPoints[i].Adc = protModbus.ScaleData.CalibPoints[i].Adc;
                            }
                            // SetCalib runs only after the point count and every weight/ADC pair
                            // are in place, so it works on the complete table.
                            _Scale.SetCalib();
                            _Scale.ParamsChanged[12] = false;
                            if (commgr.ComState == CommunicationManagerModbus.eComState.GetCalibrationPoints)
                            {
                                // For the points state, parameters are redrawn here only when the
                                // scale allows at most three points or the board is an HW_3590X.
                                // For example, a MaxCalibrationPoints of 8 on another board skips
                                // the redraw in this case.
                                if (_Scale.MaxCalibrationPoints <= 3 || _Scale.HwInfoData.ScaleBoard.BoardId == TallaLin.Hardware.Boards.eHwId.HW_3590X)
                                {
                                    ShowScaleParams(_Scale, true);
                                }
                            }
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetCalibrationEx:
                case CommunicationManagerModbus.eComState.GetCalibrationPointsEx:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CalibrationEx, 0, 0, 0);
                        if (resultOK)
                        {
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            _Scale.NumCalibrationPoints = protModbus.ScaleData.NumCalibrationPoints;
                            // The extended group fills the same nine-entry table as the plain
                            // calibration case; only the register group differs.
                            for (int i = 0; i <= 8; i++)
                            {
                                _Scale.CalibPoints[i].Weight = protModbus.ScaleData.CalibPoints[i].Weight;
                                _Scale.CalibPoints[i].Adc = protModbus.ScaleData.CalibPoints[i].Adc;
                            }
                            _Scale.SetCalib();
                            _Scale.ParamsChanged[12] = false;
                            // Unlike the plain calibration case, the extended points state always
                            // redraws the parameters, with no limit on point count or board type.
                            if (commgr.ComState == CommunicationManagerModbus.eComState.GetCalibrationPointsEx)
                            {
                                ShowScaleParams(_Scale, true);
                            }
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetEqualization:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Each equalization coefficient takes two registers, so four channels ask
                        // the parser for 8 registers. _Scale.ChannelsNum is read here, so _Scale
                        // must already exist.
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Equalization, 0, _Scale.ChannelsNum * 2, 0);
                        if (resultOK)
                        {
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }
                            // Coefficients are copied only for the channels in use; entries past
                            // ChannelsNum keep their previous values.
                            for (int i = 0; i < _Scale.ChannelsNum; i++)
                            {
                                _Scale.EquCoeff[i] = protModbus.ScaleData.EquCoeff[i];
                            }
                            _Scale.ParamsChanged[11] = false;
                        }
                        else if (protModbus.LastException == ModbusException.IllegalDataAddress)
                        {
                            // 3590 does not have equalization coefficients
                            resultOK = true;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetRateAtFilters:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.RateAtFilter, 0, 0, 0);
                        if (resultOK)
                        {
                            // This read refreshes the same filter index, moving-average fields and
                            // external rate that GetMetrologic sets, without touching the other
                            // metrologic values.
                            _Scale.AlphaTrimmedFilterIndex = protModbus.ScaleData.AlphaTrimmedFilterIndex;
                            _Scale.AlphaTrimmedFilter.MovingAverageWindow = protModbus.ScaleData.AlphaTrimmedFilter.MovingAverageWindow;
                            _Scale.AlphaTrimmedFilter.MovingAverageAverage = protModbus.ScaleData.AlphaTrimmedFilter.MovingAverageAverage;
                            _Scale.AlphaTrimmedFilter.MovinAveragePit = protModbus.ScaleData.AlphaTrimmedFilter.MovinAveragePit;
                            _Scale.setRate(protModbus.ScaleData.ExternRate, false);
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetFilters:
                case CommunicationManagerModbus.eComState.GetFiltersOnly:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Filters, 0, 0, 0);
                        if (resultOK)
                        {
                            // The ADC filter count and filter object are taken over from
                            // ScaleData. Both states share this case, so they decode the same
                            // group.
                            _Scale.NumAdcFilters = protModbus.ScaleData.NumAdcFilters;
                            _Scale.AdcFilter = protModbus.ScaleData.AdcFilter;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetPeakFilter:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.PeakFilter, 0, 0, 0);
                        // A successful parse that leaves PeakFilterValue null keeps the value
                        // already in _Scale. Otherwise _Scale takes the object returned by Clone
                        // rather than sharing ScaleData's field reference.
                        if (resultOK && protModbus.ScaleData.PeakFilterValue != null)
                        {
                            _Scale.PeakFilterValue = protModbus.ScaleData.PeakFilterValue.Clone();
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetDisplacementConfig:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.UnbalanceConfig, 0, 0, 0);
                        if (resultOK)
                        {
                            // Unbalance limits, the alarm time and the stored per-cell unbalance
                            // are read for platform 0 only; the loop covers _Scale.ChannelsNum
                            // cells.
                            _Scale.GetPlatform(0).MaxCellUnbalance = protModbus.ScaleData.GetPlatform(0).MaxCellUnbalance;
                            _Scale.GetPlatform(0).MaxZeroCellUnbalance = protModbus.ScaleData.GetPlatform(0).MaxZeroCellUnbalance;
                            _Scale.GetPlatform(0).UnbalanceAlarmTime = protModbus.ScaleData.GetPlatform(0).UnbalanceAlarmTime;
                            for (int i = 0; i < _Scale.ChannelsNum; i++)
                            {
                                _Scale.GetPlatform(0).StoredCellUnbalance[i] = protModbus.ScaleData.GetPlatform(0).StoredCellUnbalance[i];
                            }
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetDigitalCells:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {

                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.DigitalCells, 0, 0, 0);
                        if (resultOK)
                        {
                            // The list of digital cell types the device offers and the selected
                            // type are copied together, so the model never holds one without the
                            // other.
                            _Scale.AvailableDigitalCellsTypes = protModbus.ScaleData.AvailableDigitalCellsTypes;
                            _Scale.DigitalCellsType = protModbus.ScaleData.DigitalCellsType;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetAppFilters:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.AppFilters, 0, 0, 0);
                        if (resultOK)
                        {
                            // Application filters use their own count and filter fields, separate
                            // from the ADC filters set in the GetFilters case.
                            _Scale.NumFilters = protModbus.ScaleData.NumFilters;
                            _Scale.Filter = protModbus.ScaleData.Filter;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetCheckSettings:
                case CommunicationManagerModbus.eComState.GetCheckSettingsExt:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // The two check-settings states share this case but decode different
                        // register groups, so the state is tested again inside it.
                        if (commgr.ComState == CommunicationManagerModbus.eComState.GetCheckSettings)
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CheckSettings, 0, 0, 0);
                        }
                        else
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CheckSettingsExt, 0, 0, 0);
                        }
                        if (resultOK)
                        {
                            // SetTimeFromCounter, on the next line, uses the rate already stored
                            // in _Scale, so the converted times depend on a metrologic or
                            // rate-at-filter read having set it.
                            _Scale.SetCheckSettings(protModbus.ScaleData.CheckSettingsValue);
                            // Ricalcolo tempi PU come in 350
                            _Scale.CheckSettingsValue.SetTimeFromCounter(_Scale.Rate);
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.GetCellData:
                case CommunicationManagerModbus.eComState.GetCellDataOnly:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CellData, 0, 0, 0);
                        if (resultOK)
                        {
                            // Cell data is stored as the object Clone returns, not as the
                            // protocol's reference.
                            _Scale.CellDataValue = protModbus.ScaleData.CellDataValue.Clone();
                        }
                    }
                    break;

                // Gestione dati di monitoraggio visualizzati
                case CommunicationManagerModbus.eComState.GetWeights:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Se serie SPX, use MonitoringProcess come 350CX
                        if (_Scale.PlatformsNum > 1)
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Weights, 0, 0, 0);
                        }
                        else // Se serie classica, use MonitoringProcessDepCh come 350CN
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.WeightsDepCh, 0, 0, 0);
                        }

                        if (resultOK)
                        {
                            // This null check comes after _Scale.PlatformsNum was already read a
                            // few lines above, so in practice _Scale must exist before weights are
                            // polled.
                            if (_Scale == null)
                            {
                                _Scale = new Scale(_Configuration.Id);
                            }

                            // Gestione seconda piattaforma in switch (solo in modalita singola)
                            protModbus.ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
                            // Only in single-scale operative mode does the device's switch value
                            // move the current platform. When it differs, both models adopt it and
                            // the parameters are redrawn with false as the second argument.
                            if (_Scale.Operativemode == TallaLin.Scale.eOperativeMode.Scale)
                            {
                                if (_Scale.CurrentPlatform != protModbus.ScaleData.SwitchScale)
                                {
                                    _Scale.CurrentPlatform = protModbus.ScaleData.SwitchScale;
                                    protModbus.ScaleData.CurrentPlatform = _Scale.CurrentPlatform;
                                    ShowScaleParams(_Scale, false);
                                }
                            }

                            // Status, under-load, gross, tare and the cell error fields are copied
                            // before the error checks below, which read them from _Scale.
                            _Scale.Status = protModbus.ScaleData.Status;
                            _Scale.UnderLoad = protModbus.ScaleData.UnderLoad;
                            _Scale.Gross = protModbus.ScaleData.Gross;
                            _Scale.Tare = protModbus.ScaleData.Tare;
                            _Scale.GlobalCellsError = protModbus.ScaleData.GlobalCellsError;
                            _Scale.CellError = protModbus.ScaleData.CellError;
                            _Scale.DigitalCellInError = protModbus.ScaleData.DigitalCellInError;
                            bool resultOK2 = true;
                            string errorText = "";
                            // A cell error blocks the weight display. With several platforms, only
                            // the current platform's flag is tested: current platform 1 with
                            // CellError[1] set gives "Cell 2 error".
                            if (_Scale.PlatformsNum > 1)
                            {
                                if (_Scale.CellError[_Scale.CurrentPlatform])
                                {
                                    resultOK2 = false;
                                    errorText = string.Format("Cell {0} error", (_Scale.CurrentPlatform + 1).ToString());
                                }
                            }
                            else if (_Scale.PlatformsNum == 1)  // Single
                            {
                                // On a single platform with digital cells, any positive
                                // DigitalCellInError is reported with its number as is. For
                                // example, 3 gives "Cell 3 error".
                                if (_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                                {
                                    if (_Scale.DigitalCellInError > 0)
                                    {
                                        resultOK2 = false;
                                        errorText = string.Format("Cell {0} error", _Scale.DigitalCellInError.ToString());
                                    }
                                }
                                else if (_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                                {
                                    // For analog cells, only a first failing cell between 1 and
                                    // ChannelsNum counts. With four channels, a result of 5 or 0
                                    // leaves the display enabled.
                                    if (_Scale.FirstCellInSerror() > 0 && _Scale.FirstCellInSerror() <= _Scale.ChannelsNum)
                                    {
                                        resultOK2 = false;
                                        errorText = string.Format("Cell {0} error", _Scale.FirstCellInSerror().ToString());
                                    }
                                }
                            }
                            if (resultOK2)
                            {
                                if (_Scale.Calibrated)
                                {
                                    // The weight status passed is UnderLoad if the scale is under
                                    // load, otherwise OverLoad if it is overloaded, otherwise Ok.
                                    // The stable flag is the inverse of Motion.
                                    ShowWeight(_Scale.GetNetString(false), _Scale.ZeroStatus, _Scale.TareStatus, _Scale.Taremode,  !_Scale.Motion, null, _Scale.UnderLoad ? UWeight.eStatus.UnderLoad : _Scale.OverLoad ? UWeight.eStatus.OverLoad : UWeight.eStatus.Ok);
                                    ShowTare(_Scale.GetTareString() + " " + _Scale.GetUnitString());
                                    // Manual tare mode is labelled as a preset tare, and every
                                    // other mode uses the plain tare label. Both labels come from
                                    // the dictionary with a fallback text.
                                    if (_Scale.Taremode == TallaLin.Scale.eTaremode.Manual)
                                    {
                                        ShowTareType(_Dictionary.Text("PRESET_TARE", "PT"));
                                    }
                                    else
                                    {
                                        ShowTareType(_Dictionary.Text("TARE", "TARE"));
                                    }
                                    ShowGross(_Scale.GetGrossString() + " " + _Scale.GetUnitString());
                                    ShowUnit(_Scale.GetUnitString());
                                }
                                else
                                {
                                    // An uncalibrated scale shows blank values, with neutral zero
                                    // and tare states and an Ok status, so no weight is presented
                                    // from an uncalibrated reading.
                                    ShowWeight("", TallaLin.Scale.eZeroStatus.ZERO_NOT_REQUESTED, TallaLin.Scale.eTareStatus.TARE_EXECUTED, TallaLin.Scale.eTaremode.FirstMode, true, null, UWeight.eStatus.Ok);
                                    ShowTare("");
                                    ShowTareType(_Dictionary.Text("TARE", "TARE"));
                                    ShowGross("");
                                    ShowUnit("");
                                }
                                ShowScaleStatus(_Scale);
                                // The platform indicator appears, numbered from 1, only when more
                                // than one platform is configured.
                                if (_Scale.PlatformsNum > 1)
                                {
                                    ShowPlatform(true, _Scale.CurrentPlatform + 1);
                                }
                                else
                                {
                                    ShowPlatform(false, 0);
                                }

                                if (_Scale.Calibrated)
                                {
                                    // Weight controls are fully enabled only when no zero or tare
                                    // is requested or running and no calibration is in progress.
                                    // Otherwise the second flag stays true only while calibrating.
                                    if (_Scale.ZeroStatus != TallaLin.Scale.eZeroStatus.ZERO_EXECUTING &&
                                        _Scale.ZeroStatus != TallaLin.Scale.eZeroStatus.ZERO_REQUESTED &&
                                        _Scale.TareStatus != TallaLin.Scale.eTareStatus.TARE_EXECUTING &&
                                        _Scale.TareStatus != TallaLin.Scale.eTareStatus.TARE_REQUESTED &&
                                        !Calibrating())
                                    {
										SetWeightControlsEnable(true, true, true);
                                    }
                                    else
                                    {
                                        SetWeightControlsEnable(false, Calibrating() ? true : false, true);
                                    }
                                }
                                else
                                {
                                    // Without calibration, the weight controls are disabled, but
                                    // calibration and receiving stay allowed, so the user can
                                    // still calibrate the scale.
                                    SetWeightControlsEnable(false, false, false);
                                    SetCalibAndRxAllowed(true);
                                }
                            }
                            else
                            {
                                // When a cell error is found, weight controls are disabled but
                                // scale controls stay enabled, the values are blanked, and the
                                // error text built above is shown.
                                SetWeightControlsEnable(false, false, false);
                                SetScaleControlsEnable(true);
                                ShowTare("");
                                ShowTareType(_Dictionary.Text("TARE", "TARE"));
                                ShowGross("");
                                ShowUnit("");
                                ShowScaleStatus(null);
                                ShowError(errorText);
                                if (_Scale.PlatformsNum > 1)
                                {
                                    ShowPlatform(true, _Scale.CurrentPlatform + 1);
                                }
                                else
                                {
                                    ShowPlatform(false, 0);
                                }
                            }
                            // The communication manager receives the refreshed model after every
                            // successful weights reply, including replies that reported a cell
                            // error.
                            _CommunicationManager.ScaleObj = _Scale;
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.ReadCheckWeighs:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // With an auto-reset counter of zero, the default register count is used.
                        // Otherwise the count is 4 plus two registers per weigh, so a counter of
                        // 10 requests 24 registers.
                        if (_Scale.CheckSettingsValue.AutoResetWeighsCounter == 0)
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CheckWeighs, 0, 0, 0);
                        }
                        else
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CheckWeighs, 0, 4 + _Scale.CheckSettingsValue.AutoResetWeighsCounter * 2, 0);
                        }
                        if (resultOK)
                        {
                            // The decoded check weighs are stored as the cloned object and then
                            // handed to the Test tool, whose linked control must be a UTest.
                            _Scale.CheckWeighsValue = protModbus.ScaleData.CheckWeighsValue.Clone();
                            ((UTest)_ToolItems[(int)eTool.Test].LinkedTool).SetCheckWeighs(_Scale.CheckWeighsValue);
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.ReadCheckBufferedWeighs:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Buffered weighs are read in steps. An illegal-data-address reply ends
                        // the reading but still counts as a valid answer. A negative read counter
                        // means the two-register header has not been parsed yet. Any other counter
                        // means a block of stored weighs is being fetched.
                        if (protModbus.LastException == ModbusException.IllegalDataAddress)
                        {
                            _ReadBufferedWeighs = false;
                            resultOK = true;
                        }
                        else if (_BufferedWeighsNumRead < 0) // Dati disponibili e non gia letti
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CheckBufferedWeighs, 0, 2, 0);
                            if (resultOK)
                            {
                                // Setting the counter to 0 leaves the header step, and the list is
                                // created or emptied so weighs from an earlier run never mix with
                                // this one.
                                _BufferedWeighsNumRead = 0;
                                if (_BufferedWeighs == null)
                                {
                                    _BufferedWeighs = new List<int>();
                                }
                                else
                                {
                                    _BufferedWeighs.Clear();
                                }
                                // The available count is the smaller of the two header values,
                                // provided the second is positive. Header 50/80 gives 50, 50/30
                                // gives 30, and a second value of 0 stops buffered reading.
                                if (protModbus.BufferredWeighsValue[1] > 0)
                                {
                                    if (protModbus.BufferredWeighsValue[1] > protModbus.BufferredWeighsValue[0])
                                    {
                                        _BufferedWeighsNumAvailable = protModbus.BufferredWeighsValue[0];
                                    }
                                    else
                                    {
                                        _BufferedWeighsNumAvailable = protModbus.BufferredWeighsValue[1];
                                    }
                                }
                                else
                                {
                                    _ReadBufferedWeighs = false;
                                }
                            }
                        }
                        else    // Dati già a disposizione da parsare, leggo altri dati (o ripeto lettura ultimi dati in caso di error di comunicazione)
                        {
                            // A block is decoded with the register count and offset held in
                            // _BufferedWeighsLastNumRegs and _BufferedWeighsLastOffset, so those
                            // fields must describe the request this reply answers.
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CheckBufferedWeighs, 0, _BufferedWeighsLastNumRegs, _BufferedWeighsLastOffset);
                            if (resultOK)
                            {
                                // Each weigh spans two registers, high word first. For example,
                                // registers 0x0001 and 0x86A0 give 65536 + 34464 = 100000. The
                                // read counter counts weighs, not registers.
                                for (int i = 0; i < _BufferedWeighsLastNumRegs; i += 2)
                                {
                                    Int64 value = protModbus.BufferredWeighsValue[i];
                                    value *= 0x10000;
                                    value += protModbus.BufferredWeighsValue[i + 1];
                                    // The cast to int keeps the low 32 bits, so a high word of
                                    // 0x8000 or more becomes a negative int. The flag test below
                                    // checks bit 31 of that pattern.
                                    _BufferedWeighs.Add((int)value);
                                    _BufferedWeighsNumRead++;
                                }
                                // Reading ends once the count reaches or passes the available
                                // number. A final block longer than needed can therefore add more
                                // weighs than the header announced.
                                if (_BufferedWeighsNumRead >= _BufferedWeighsNumAvailable)  // Terminato lettura dati pesatori memorizzati, ora li visualizzo
                                {
                                    _ReadBufferedWeighs = false;
                                    // A fresh CheckWeighs object, marked as buffered, replaces the
                                    // previous one, so the list shown holds only this read.
                                    _Scale.CheckWeighsValue = new Scale.CheckWeighs();
                                    _Scale.CheckWeighsValue.BufferedWeighs = true;

                                    for (int i = 0; i < _BufferedWeighs.Count; i++)
                                    {
                                        bool bCheckError = false;
                                        // Converting back to Int64 sign-extends a negative int, so
                                        // bit 31 stays set and marks the weigh as in error.
                                        Int64 val = (Int64)_BufferedWeighs[i];
                                        // Verifico se peso in errore
                                        if ((val & 0x80000000) != 0)
                                        {
                                            bCheckError = true;
                                            // When bit 31 is set and bit 30 is clear, the mask
                                            // keeps the magnitude: 0x800003E8 becomes 1000. When
                                            // bit 30 is also set, the sign-extended negative value
                                            // is kept as is.
                                            if ((val & 0x40000000) == 0)
                                            {
                                                val &= 0x7FFFFFFF;
                                            }
                                        }
                                        // The raw value is scaled with one decimal more than the
                                        // scale's setting. With Decimals 2, a raw 12345 becomes
                                        // 12345 / 1000 = 12.345.
                                        double weight = val / Math.Pow(10, _Scale.Decimals + 1);
                                        Scale.CheckWeighs.CheckWeight checkWeigh = new Scale.CheckWeighs.CheckWeight(bCheckError, weight);
                                        _Scale.CheckWeighsValue.WeighsList.Add(checkWeigh);
                                    }
                                    ((UTest)_ToolItems[(int)eTool.Test].LinkedTool).SetCheckWeighs(_Scale.CheckWeighsValue);
                                }
                            }
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.ClearCheckBufferedWeighs:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Clearing the buffer is a write, so only the acknowledgement is checked.
                        // On success, the Test tool's check weigh counters are reset and its weigh
                        // list is cleared.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.ClearCheckBufferedWeighs, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                        if (resultOK)
                        {
                            ((UTest)_ToolItems[(int)eTool.Test].LinkedTool).ResetCheckWeighs();
                            ((UTest)_ToolItems[(int)eTool.Test].LinkedTool).ClearWeighs();
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.ResetCheckWeighs:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Resetting check weighs is also a write acknowledgement. Unlike the clear
                        // case, only the Test tool's counters are reset and its weigh list is
                        // kept.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.ResetCheckWeighs, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                        if (resultOK)
                        {
                            ((UTest)_ToolItems[(int)eTool.Test].LinkedTool).ResetCheckWeighs();
                        }
                    }
                    break;

                // Load cell weights
                case CommunicationManagerModbus.eComState.ReadLoadCellsWeights:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Analog cells take three registers each and digital cells two, so four
                        // channels ask for 12 or 8 registers.
                        if (_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.EstimatedCellsWeights, 0, _Scale.ChannelsNum * 3, 0);
                        }
                        else
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.EstimatedCellsWeightsDigitalCells, 0, _Scale.ChannelsNum * 2, 0);
                        }
                        if (resultOK)
                        {
                            _Scale.SetCellsWeights(protModbus.ScaleData.GetPlatform(0).CellWeight);
                        }
                    }
                    break;

                // Load cell loadings
                case CommunicationManagerModbus.eComState.ReadLoadCellsLoadings:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Analog load distribution uses the group's default size, while digital
                        // cells pass one register per channel.
                        if (_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.LoadDistribution, 0, 0, 0);
                        }
                        else
                        {
                            resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.LoadDistributionDigitalCells, 0, _Scale.ChannelsNum, 0);
                        }
                        if (resultOK)
                        {
                            // Loads and statuses are stored for platform 0 whatever the cell type.
                            // The Loadcells tool is refreshed only for analog cells.
                            _Scale.SetCellsLoads(protModbus.ScaleData.GetPlatform(0).CellLoad);
                            _Scale.SetCellsStatus(protModbus.ScaleData.GetPlatform(0).CellStatus);
                            // The exact type comparison with GetType means that only a control
                            // whose runtime type is exactly ULoadcells is updated.
                            if (_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog && _ToolItems[(int)eTool.Loadcells].LinkedTool != null && _ToolItems[(int)eTool.Loadcells].LinkedTool.GetType() == typeof(ULoadcells))
                            {
                                ULoadcells uLoadCells = (ULoadcells)_ToolItems[(int)eTool.Loadcells].LinkedTool;
                                uLoadCells.UpdataCellsData(_Scale.GetPlatform(0).CellWeight, _Scale.GetPlatform(0).CellLoad);
                                uLoadCells.UpdateCellsStatus(_Scale.GetPlatform(0).CellStatus);
                            }
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.ReadLoadCellsStatus:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // The digital cell status group is read with one register per channel.
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.StatusDigitalCells, 0, _Scale.ChannelsNum, 0);
                        if (resultOK)
                        {
                            _Scale.SetCellsStatus(protModbus.ScaleData.GetPlatform(0).CellStatus);
                            // Unlike the loadings case, this refresh does not check the channel
                            // type. It passes the stored cell weights and loads along with the new
                            // statuses.
                            if (_ToolItems[(int)eTool.Loadcells].LinkedTool != null && _ToolItems[(int)eTool.Loadcells].LinkedTool.GetType() == typeof(ULoadcells))
                            {
                                ULoadcells uLoadCells = (ULoadcells)_ToolItems[(int)eTool.Loadcells].LinkedTool;
                                uLoadCells.UpdataCellsData(_Scale.GetPlatform(0).CellWeight, _Scale.GetPlatform(0).CellLoad);
                                uLoadCells.UpdateCellsStatus(_Scale.GetPlatform(0).CellStatus);
                            }
                        }
                    }
                    break;

                // Verifico attesa dopo comando stop continous messages per evitare che la bilancia
                // si blocchi nel caso in cui le schede collegate si scollghino (tipo remote display)
                case CommunicationManagerModbus.eComState.StoppingContSend:
                    // No frame is parsed in this state. The step counts as done only while less
                    // than one second has passed since the last transmission, so 400 ms returns
                    // true and 1200 ms returns false.
                    if (DateTime.Now.Subtract(_LastTxTime).TotalMilliseconds < 1000)
                    {
                        resultOK = true;
                    }
                    break;

                case CommunicationManagerModbus.eComState.ReadZero:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.ZeroAdcCh, 0, 0, 0);
                        if (resultOK)
                        {
                            // The ADC zero is copied for each configured platform, and the
                            // Analysis tool is then given the model. Its linked control must be a
                            // UAnalysis.
                            for (int i = 0; i < _Scale.PlatformsNum; i++)
                            {
                                _Scale.GetPlatform(i).AdcZero = protModbus.ScaleData.GetPlatform(i).AdcZero;
                            }
                            UAnalysis uanalysis = (UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool;
                            uanalysis.ScaleObj = _Scale;
                        }
                    }
                    break;

                // Nessun dato da aggiornare per questi comandi
                case CommunicationManagerModbus.eComState.CancelCalibrationStartUp:
                case CommunicationManagerModbus.eComState.SelectPlatform:
                case CommunicationManagerModbus.eComState.SaveConfig:
                case CommunicationManagerModbus.eComState.SaveConfigOpMode:
                case CommunicationManagerModbus.eComState.ZeroScale:
                case CommunicationManagerModbus.eComState.TareScale:
                case CommunicationManagerModbus.eComState.RestoreBaudRateCommand:
                case CommunicationManagerModbus.eComState.StartCapturePoint:
                case CommunicationManagerModbus.eComState.StartZeroCalib:
                case CommunicationManagerModbus.eComState.ChangeScale1:
                case CommunicationManagerModbus.eComState.ChangeScale2:
                case CommunicationManagerModbus.eComState.ChangeScale3:
                case CommunicationManagerModbus.eComState.ChangeScale4:
                case CommunicationManagerModbus.eComState.TheoreticalCalibration:
                case CommunicationManagerModbus.eComState.SetBaudRateConnection:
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
				case CommunicationManagerModbus.eComState.SetBaudRateForContSend:
				case CommunicationManagerModbus.eComState.StartContSend:
                    // All these commands are decoded with the Command group, passing the registers
                    // the manager reports as sent as the fourth argument. Nothing is copied into
                    // _Scale.
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Command, commgr.SentCommandRegisters(), 0, 0);
                    }
                    break;

                // Nessun dato da aggiornare ma da controllare il dato ricevuto
                case CommunicationManagerModbus.eComState.GetStartupCalibStatus:
                case CommunicationManagerModbus.eComState.GetCalibStatus:
                case CommunicationManagerModbus.eComState.CapturingPoint:
                case CommunicationManagerModbus.eComState.ZeroCalibrating:
                case CommunicationManagerModbus.eComState.TheoreticalCalibrationUnderway:
                case CommunicationManagerModbus.eComState.StoringLoads:
                case CommunicationManagerModbus.eComState.Equalizing:
                case CommunicationManagerModbus.eComState.CheckCalib:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Polling states only validate the calibration status reply. Any decoded
                        // status stays in the protocol object for other code to read.
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CalibrationStatus, 0, 0, 0);
                    }
                    break;

                // Nessun dato da aggiornare ma da controllare il dato ricevuto
                case CommunicationManagerModbus.eComState.ReadCommandStatusPre:
                case CommunicationManagerModbus.eComState.ReadCommandStatusPost:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // The command status is checked both before and after a command with the
                        // same group; the two states share this single case.
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.CommandStatus, 0, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetOperativeMode:
                case CommunicationManagerModbus.eComState.SetOperativeModeOnly:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // The acknowledgement for setting the operative mode is checked against
                        // the analog or digital register group, chosen from the channel type
                        // stored in _Scale.
                        if (_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog)
                        {
                            resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.Operativemode, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                        }
                        else
                        {
                            resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.OperativemodeDigital, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                        }
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetMetrologic:
                case CommunicationManagerModbus.eComState.SetMetrologicForCalib:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Write acknowledgements like this one only confirm the device accepted
                        // the registers; _Scale already holds the values that were sent.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.Metrologic, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetMetrologic2:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.Metrologic2, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetMetrologic3:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // The third metrologic block has its own acknowledgement group, separate
                        // from the first two.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.Metrologic3, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetPeakFilter:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.PeakFilter, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetCalibration:
                case CommunicationManagerModbus.eComState.SetCalibrationForCalib:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Both plain calibration writes share the Calibration group; the extended
                        // writes below use CalibrationEx.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.Calibration, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetCalibrationEx:
                case CommunicationManagerModbus.eComState.SetCalibrationForCalibEx:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.CalibrationEx, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetRateAtFilter:
                case CommunicationManagerModbus.eComState.SetRateAtFilterCheck:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Both rate-at-filter write states share the RateAtFilter group.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.RateAtFilter, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetFilters:
                case CommunicationManagerModbus.eComState.SetFiltersOnly:
                case CommunicationManagerModbus.eComState.SetFiltersBeforeCheck:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // All three filter write states, including the one sent before a check,
                        // are confirmed against the same Filters group.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.Filters, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetCheckFilters:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.AppFilters, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetCheckSettings:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // The plain and extended check-settings writes are handled in separate
                        // cases, each with its own register group.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.CheckSettings, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SetCheckSettingsExt:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.CheckSettingsExt, protModbus.LastAnswer, protModbus.LastAnswer.Length, 0, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.SendUnbalanceParameters:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // The unbalance write acknowledgement passes 3 as its first count
                        // argument, where the other writes here pass 0.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.UnbalanceConfig, protModbus.LastAnswer, protModbus.LastAnswer.Length, 3, 0);
                    }
                    break;

                // Totue le coefficianti a 0.0
                case CommunicationManagerModbus.eComState.ClearEqualization:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Clearing equalization is acknowledged against two registers per channel,
                        // the same size the GetEqualization read uses.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.Equalization, protModbus.LastAnswer, protModbus.LastAnswer.Length, _Scale.ChannelsNum * 2, 0);
                    }
                    break;

                case CommunicationManagerModbus.eComState.ReceiveSetup:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Setup is received in blocks. _LastFramNRegs sets the block's register
                        // count and _SetupReadWrittenSize is halved before use as the offset, so
                        // 256 gives an offset of 128.
                        resultOK = protModbus.ProcessDataFrame(protModbus.LastAnswer, protModbus.LastAnswer.Length, ProtocolModbus.eGroupRegisters.Configuration, 0, _LastFramNRegs, _SetupReadWrittenSize / 2);
					}
                    break;

                case CommunicationManagerModbus.eComState.SendSetup:
                    protModbus = (ProtocolModbus)_Protocol;
                    if (protModbus.LastAnswer != null)
                    {
                        // Sending setup checks each block's acknowledgement with the same count
                        // and halved offset as receiving, so both fields must match the block just
                        // written.
                        resultOK = protModbus.GetPresetRegsResult(ProtocolModbus.eGroupRegisters.Configuration, protModbus.LastAnswer, protModbus.LastAnswer.Length, _LastFramNRegs, _SetupReadWrittenSize / 2);
                    }
                    break;

                // WaitStart has no reply to check, so it keeps the initial false result.
                case CommunicationManagerModbus.eComState.WaitStart:
                    break;
            }
            // The result reaches the caller unchanged. Any state with no matching case also
            // returns false.
            return resultOK;
        }
    }
}
