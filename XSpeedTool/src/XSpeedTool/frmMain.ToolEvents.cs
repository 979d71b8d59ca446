/*
 * Event handlers that the tool controls of the main form raise, plus helpers for tool selection,
 * texts, the waiting cover and window dragging. Most command handlers first call IsCommandAllowed,
 * then store parameters on _Scale or raise a request flag, and, for Modbus, set RequestComState on
 * the communication manager. They report acceptance through _CommunicationManager.Result. LoadFile
 * turns a .mot file of S2 records into 16-bit words, which FrmMain_SendScaleSetup copies into the
 * scale's setup register map. ShowCover shows or hides the waiting cover and blocks or allows tool
 * selection, and it shares the _CoverLocked and _CoverShown state across all callers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObmeRex;
using TallaLin;
using TallaLin.Dictionary;
using TallaLin.Filters;
using XSpeedTool.Properties;
using static XSpeedTool.Capture;
using static TallaLin.Scale;
using static TallaLin.Scale.CheckSettings;
using static System.Windows.Forms.MessageBox;

namespace XSpeedTool
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Reads S2 records line by line and appends their data bytes, paired little-endian, to one
        /// word list in file order. The address field only enters the checksum; it does not place
        /// the words. Returns false, with regsmap left null, on a missing file or the first bad
        /// line.
        /// </summary>
        private bool LoadFile(string filename, out ushort[] regsmap)
        {
            // regsmap must be assigned on every path, so the failure paths return it as null.
            regsmap = null;
            if (File.Exists(filename) == false)
            {
                MessageBox.Show("File " + filename + " not found", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            TextReader sr = new StreamReader(filename);
            // Only uppercase hex matches. The data group is greedy and backtracks, so the last two
            // hex digits of the match become the checksum group.
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex("S2(?<len>[0-9A-F]{2})(?<add>[0-9A-F]{6})(?<data>[0-9A-F]+)(?<cs>[0-9A-F]{2})");
            string strline;
            var idx = 0;
            // line_num starts at 1 and only counts accepted lines, so when an error stops the loop
            // it holds the number of the failing line.
            var line_num = 1;
            var ferror = false;
            var words = new List<UInt16>();

            do
            {
                strline = sr.ReadLine();
                if (strline != null)
                {
                    // Any line without an S2 match, an empty line included, counts as a format
                    // error and ends loading.
                    var m = rx.Match(strline);
                    if (m.Success)
                    {
                        var len = Int32.Parse(m.Groups["len"].Value, System.Globalization.NumberStyles.HexNumber);
                        var add = Int32.Parse(m.Groups["add"].Value, System.Globalization.NumberStyles.HexNumber);
                        var data = m.Groups["data"].Value;
                        var cs_value = Int32.Parse(m.Groups["cs"].Value, System.Globalization.NumberStyles.HexNumber);
                        // The data must be a multiple of 4 hex digits, that is whole 16-bit words.
                        // For example, 6 hex digits (3 bytes) is rejected.
                        if (data.Length % 4 != 0)
                        {
                            ferror = true;
                        }
                        else if (len != (data.Length / 2) + 4)
                        {
                            // The length byte counts 3 address bytes, the data bytes and 1
                            // checksum byte. For example, 4 data bytes need len 0x08.
                            ferror = true;
                        }
                        else
                        {
                            // The checksum is a plain sum of the data, length and three address
                            // bytes. Only its low byte is kept by the (Byte) cast below.
                            var cs = 0;
                            var data_byte = new byte[data.Length / 2];
                            for (var i = 0; i < data_byte.Length; i++)
                            {
                                data_byte[i] = byte.Parse(data.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                                cs = cs + data_byte[i];
                            }
                            cs = cs + (byte)len;
                            cs = cs + (byte)(add >> 16);
                            cs = cs + (byte)(add >> 8);
                            cs = cs + (byte)(add);
                            // The expected checksum is 0xFF minus the low byte of the sum.
                            // Example: len 08, address 000000, data 01020304 gives a sum of 0x12,
                            // so the checksum must be ED.
                            var cs_inv = (Byte)0xFF;
                            cs_inv = (Byte)(cs_inv - (Byte)cs);
                            if (cs_inv != cs_value)
                            {
                                ferror = true;
                            }
                            else
                            {
                                // Each pair is stored little-endian. For example, data bytes 34 12
                                // become the word 0x1234.
                                for (var i = 0; i < data_byte.Length; i = i + 2)
                                {
                                    UInt16 word = (UInt16)data_byte[i + 1];
                                    word = (UInt16)((UInt16)word << 8);
                                    word = (UInt16)(word + data_byte[i]);
                                    words.Add(word);

                                }
                                line_num++;
                            }

                        }

                    }
                    else
                    {
                        ferror = true;
                    }
                }

            } while ((ferror == false) && (strline != null));
            sr.Close();
            // The error message shows line_num, which is the first line that failed.
            if (ferror == true)
            {
                MessageBox.Show("File format error (line " + line_num, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                regsmap = words.ToArray();
            }
            return (!ferror);
        }
        /// <summary>
        /// Asks for a .mot file, loads it, and for a Modbus link queues a SendSetup request with
        /// the words copied into the setup register map. A cancelled dialog or a failed load
        /// returns without setting Result.
        /// </summary>
        private void FrmMain_SendScaleSetup(object sender, Scale scale)
        {
            if (IsCommandAllowed())
            {
                OpenFileDialog fdlg = new OpenFileDialog();
                fdlg.Filter = "Mot file (*.mot)|*.mot";
                if (fdlg.ShowDialog() == DialogResult.OK)
                {
                    var filename = fdlg.FileName;
                    if (LoadFile(filename, out ushort[] regsmap) == false)
                    {
                        return;
                    }
                    else
                    {
                        // _Scale is replaced by a clone before the link type is checked, so a
                        // non-Modbus link also gets the new scale even though Result is set to
                        // false.
                        _Scale = scale.Clone();
                        if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                        {
                            // The setup transfer counter is reset, and the map is initialised
                            // before the words are copied in at offset 0.
                            _SetupReadWrittenSize = 0;
                            _Scale.InitSetupRegsMap();
                            _Scale.CopyInSetupRegsMap(regsmap, 0);
                            ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.SendSetup;
                            ((ProtocolModbus)_Protocol).ScaleData = scale.Clone();
                            // The protocol received its own clone above, so later edits to _Scale
                            // do not change the data being sent.
                            _CommunicationManager.Result = true;
                        }
                        else
                        {
                            _CommunicationManager.Result = false;
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }
        /// <summary>
        /// Only raises _ClearBufferedWeighs. Nothing is done when no scale is known, and an error
        /// is shown when the scale lacks the check application.
        /// </summary>
        private void FrmMain_ClearBufferedWeighs(object sender)
        {
            if (_Scale != null)
            {
                if (_Scale.CheckApplication)
                {
                    _ClearBufferedWeighs = true;
                }
                else
                {
                    MessageBox.Show(_Dictionary.Text("ERROR_NO_CHECK", "Connected indicator does not have check function"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Same checks as FrmMain_ClearBufferedWeighs, but raises _ReadBufferedWeighs instead; no
        /// communication is started here.
        /// </summary>
        private void FrmMain_ReadBufferedWeighs(object sender)
        {
            if (_Scale != null)
            {
                if (_Scale.CheckApplication)
                {
                    _ReadBufferedWeighs = true;
                }
                else
                {
                    MessageBox.Show(_Dictionary.Text("ERROR_NO_CHECK", "Connected indicator does not have check function"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Opens the advanced settings tool in a modal overlay that takes the main form's size and
        /// position. The tool edits a clone, so nothing reaches _Scale until Utool_SetValues copies
        /// the fields back.
        /// </summary>
        private void FrmMain_AdvancedSettings(object sender, Scale scale)
        {
            var sc = new UAdvancedScaleSettings(_Dictionary);
            sc.ScaleObj = scale.Clone();
            sc.SetValues += Utool_SetValues;
            sc.CancelSetting += Utool_CancelSetting;
            _FormOverlap = new frmOverlap(sc);
            _FormOverlap.Size = this.Size;
            _FormOverlap.Location = this.Location;
            _FormOverlap.ShowDialog();
        }

        /// <summary>
        /// Closes the shared overlay without copying any values.
        /// </summary>
        private void Utool_CancelSetting(object sender)
        {
            _FormOverlap.CloseForm();
        }

        /// <summary>
        /// Copies the edited advanced parameters into _Scale, which must not be null, pushes them
        /// to the scale tool, and closes the overlay.
        /// </summary>
        private void Utool_SetValues(object sender, Scale scale)
        {
            _Scale.AutoZeromode = scale.AutoZeromode;
            _Scale.AutoZeroPerc = scale.AutoZeroPerc;
            _Scale.ZeroPerc = scale.ZeroPerc;
            _Scale.ZeroTrackingDivisions = scale.ZeroTrackingDivisions;
            // The three time and speed fields are only copied when the current value on _Scale is
            // 0 or more. For example, if _Scale.StabilityFilterTime is -1, it stays -1 whatever
            // was entered.
            if (_Scale.ZeroTrackingSpeed >= 0)
            {
                _Scale.ZeroTrackingSpeed = scale.ZeroTrackingSpeed;
            }
            _Scale.StabilityDivisions = scale.StabilityDivisions;
            if (_Scale.StabilityDetectionTime >= 0)
            {
                _Scale.StabilityDetectionTime = scale.StabilityDetectionTime;
            }
            if (_Scale.StabilityFilterTime >= 0)
            {
                _Scale.StabilityFilterTime = scale.StabilityFilterTime;
            }
            // The peak filter is only replaced when both scales have one, and a clone is stored so
            // that _Scale does not share the dialog's object.
            if ((_Scale.PeakFilterValue != null) && (scale.PeakFilterValue != null))
            {
                _Scale.PeakFilterValue = (PeakFilter)scale.PeakFilterValue.Clone();
            }
            ((UScale)_ToolItems[(int)eTool.Scale].LinkedTool).SetAdvancedPaarameters(_Scale);
            _FormOverlap.CloseForm();
        }

        /// <summary>
        /// Only raises the _RequestClearEqualization flag when a command is allowed.
        /// </summary>
        private void FrmMain_ClearEqualization(object sender)
        {
            if (IsCommandAllowed())
            {
                _RequestClearEqualization = true;
            }
        }

        /// <summary>
        /// Only raises the _RequestEqualizationCancel flag when a command is allowed.
        /// </summary>
        private void FrmMain_EqualizationCancel(object sender)
        {
            if (IsCommandAllowed())
            {
                _RequestEqualizationCancel = true;
            }
        }

        /// <summary>
        /// Channel 0 raises the start-equalization request and any other value raises the
        /// per-channel request. The channel number is stored in both cases, and the cover is shown
        /// and locked.
        /// </summary>
        private void FrmMain_EqualizationChannel(object sender, int channel)
        {
            if (IsCommandAllowed())
            {
                if (channel == 0)
                {
                    _RequestStartEqualization = true;
                }
                else
                {
                    _RequestChannelEqualization = true;
                }
                _EqualizationChannel = channel;
                ShowCover(sender, true);
            }
        }

        /// <summary>
        /// Writes the three unbalance limits onto platform 0 only, then decides the cover and
        /// Result in a second IsCommandAllowed block. Both blocks request SendUnbalanceParameters
        /// on a Modbus link.
        /// </summary>
        private void FrmMain_SendUnbalanceParameters(object sender, int max_unbalance, int max_unbalance_zero, int alarm_time)
        {
            if (IsCommandAllowed())
            {
                _Scale.GetPlatform(0).MaxCellUnbalance = max_unbalance;
                _Scale.GetPlatform(0).MaxZeroCellUnbalance = max_unbalance_zero;
                _Scale.GetPlatform(0).UnbalanceAlarmTime = alarm_time;
                if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                {
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.SendUnbalanceParameters;
                }
            }
            // Result is false when the command is refused or the link is not Modbus; the cover is
            // shown only on the Modbus path.
            if (IsCommandAllowed())
            {
                if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                {
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.SendUnbalanceParameters;
                    ShowCover(sender, true);
                    _CommunicationManager.Result = true;
                }
                else
                {
                    _CommunicationManager.Result = false;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Raises the store-loads request and records the start time in _StabilityCaptureTime,
        /// which FrmMain_CapturePoint also sets for its own capture.
        /// </summary>
        private void FrmMain_StoreLoads(object sender)
        {
            if (IsCommandAllowed())
            {
                _RequestStoreLoads = true;
                _StabilityCaptureTime = DateTime.Now;
                ShowCover(sender, true);
            }
        }

        /// <summary>
        /// Only stores the flag; no command check or communication happens here.
        /// </summary>
        private void FrmMain_ReadCellsEnable(object sender, bool enable)
        {
            _ReadCells = enable;
        }

        /// <summary>
        /// Opens the threshold tool in the same modal overlay as the advanced settings. Confirming
        /// it starts the timed split in Utool_SetThValues.
        /// </summary>
        private void FrmMain_ShowSplitThresholds(object sender, Scale scale, TallaLin.Dictionary.Dictionary dict)
        {
            var sc = new UThresholds(scale, dict);
            sc.SetValues += Utool_SetThValues;
            sc.CancelSetting += Utool_CancelThSetting;
            _FormOverlap = new frmOverlap(sc);
            _FormOverlap.Size = this.Size;
            _FormOverlap.Location = this.Location;
            _FormOverlap.ShowDialog();
        }

        /// <summary>
        /// Closes the shared overlay without starting a split.
        /// </summary>
        private void Utool_CancelThSetting(object sender)
        {
            _FormOverlap.CloseForm();
        }

        /// <summary>
        /// Stores the split thresholds and item range, then starts a new 500 ms timer in phase
        /// StartWait. The overlay is closed first so that it is gone before the split begins.
        /// </summary>
        private void Utool_SetThValues(object sender, double start_th, double stop_th, int start_item, int num_items)
        {
            _FormOverlap.CloseForm();
            _StartSplitTh = start_th;
            _StopSplitTh = stop_th;
            _StartSplitItem = start_item;
            _SplitNumItems = num_items;
            _SplitPhase = eSplitPhase.StartWait;
            _TmrSplit = new System.Windows.Forms.Timer();
            _TmrSplit.Interval = 500;
            _TmrSplit.Tick += _TmrSplit_Tick;
            _TmrSplit.Enabled = true;
        }

        /// <summary>
        /// Moves through one phase per tick: the first tick only advances, the second shows the
        /// cover, and the third stops the timer and runs SplitData. The split therefore starts
        /// about 1.5 s after confirmation.
        /// </summary>
        private void _TmrSplit_Tick(object sender, EventArgs e)
        {
            switch (_SplitPhase)
            {
                case eSplitPhase.StartWait:
                    _SplitPhase = eSplitPhase.ShowCover;
                    break;

                case eSplitPhase.ShowCover:
                    ShowCover(_SelectedTool, true);
                    _SplitPhase = eSplitPhase.Split;
                    break;

                case eSplitPhase.Split:
                    // The timer is disabled before SplitData runs, so a long split cannot be
                    // re-entered by later ticks.
                    _TmrSplit.Enabled = false;
                    ((UAnalysis)_ToolItems[(int)eTool.First].LinkedTool).SplitData(_StartSplitTh, _StopSplitTh, _StartSplitItem, _SplitNumItems);
                    break;
            }
        }

        /// <summary>
        /// Hides the cover, and DoEvents lets it repaint away before any modal message appears.
        /// stopped true means the split ended early because of memory.
        /// </summary>
        private void FrmMain_EndSplit(object sender, bool stopped)
        {
            ShowCover(_SelectedTool, false);
            System.Windows.Forms.Application.DoEvents();
            if (stopped)
            {
                MessageBox.Show("Splitting stopped because of lack of memory", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the check settings form modally. It uses the connected _Scale when there is one,
        /// otherwise the scale passed in, and hooks export and cancel to close it.
        /// </summary>
        private void FrmMain_ShowCheckSettings(object sender, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> filter, Scale.CheckSettings check_settings, Color[] flt_back_color, Color[] flt_fore_color, Scale scaleobj)
        {
            _FormCheckSettings = new frmCheckSettings(_Dictionary, flt_back_color, flt_fore_color);
            if (_Scale != null)
            {
                _FormCheckSettings.CheckTool.ScaleObj = _Scale;
            }
            else
            {
                _FormCheckSettings.CheckTool.ScaleObj = scaleobj;
            }
            _FormCheckSettings.CheckTool.SetFilters(filter);
            _FormCheckSettings.CheckTool.SetRate(rate_ext, false);
            _FormCheckSettings.CheckTool.Settings = check_settings;
            _FormCheckSettings.CheckTool.UpdateCheckSettings();
            _FormCheckSettings.CheckTool.ExportCheckConfiguration += Fcheck_ExportCheckConfiguration;
            _FormCheckSettings.CheckTool.CancelConfiguration += Fcheck_CancelConfiguration;
            _FormCheckSettings.Size = this.Size;
            _FormCheckSettings.Location = this.Location;
            _FormCheckSettings.ShowDialog();
        }

        /// <summary>
        /// Closes the check settings form without applying anything.
        /// </summary>
        private void Fcheck_CancelConfiguration(object sender)
        {
            _FormCheckSettings.CloseForm();
        }

        /// <summary>
        /// Applies the exported rate, filters and check settings to the analysis tool, switches to
        /// that tool, then closes the settings form.
        /// </summary>
        private void Fcheck_ExportCheckConfiguration(object sender, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> filter, Scale.CheckSettings check_settings)
        {
            ((UAnalysis)_ToolItems[(int)eTool.First].LinkedTool).SetRate(rate_ext, false);
            ((UAnalysis)_ToolItems[(int)eTool.First].LinkedTool).SetFilters(filter);
            ((UAnalysis)_ToolItems[(int)eTool.First].LinkedTool).CheckSettings = check_settings;
            SelectTool(_ToolItems[(int)eTool.First]);
            _FormCheckSettings.CloseForm();
        }

        /// <summary>
        /// With the check application, reading weighs speeds the communication timer to 30 ms and
        /// stopping it returns to 100 ms. Without it, an attempt to enable is refused and the
        /// sender, which must be a UTest, is switched off again.
        /// </summary>
        private void FrmMain_ReadWeighsEnable(object sender, bool enable)
        {
            if (_Scale.CheckApplication)
            {
                _ReadWeighs = enable;
                if (_ReadWeighs)
                {
                    tmrCom.Interval = 30;
                }
                else
                {
                    tmrCom.Interval = 100;
                }
            }
            else
            {
                if (enable)
                {
                    MessageBox.Show(_Dictionary.Text("ERROR_NO_CHECK", "Connected indicator does not have check function"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ((UTest)sender).EnableReadWeighs(false);
                }
            }
        }

        /// <summary>
        /// On a Modbus link, requests reading the application filters and shows the locked cover;
        /// any other case reports false.
        /// </summary>
        private void FrmMain_ReceiveCheckConfiguration(object sender)
        {
            if (IsCommandAllowed())
            {
                if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                {
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.GetAppFilters;
                    ShowCover(sender, true);
                    _CommunicationManager.Result = true;
                }
                else
                {
                    _CommunicationManager.Result = false;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Stores the same filter list both as the check filters and as the ADC filters, with
        /// matching counts. Result is true whenever the command is allowed, but only a Modbus link
        /// gets a PrepareSetCheckSettings request.
        /// </summary>
        private void FrmMain_SendCheckConfiguration(object sender, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> filter, Scale.CheckSettings check_settings)
        {
            if (IsCommandAllowed())
            {
                _Scale.setRate(rate_ext, false);
                _Scale.SetCustomatFilter();
                _Scale.SetAlphaTrimFilter(at_filter);
                _Scale.SetFilters(filter);
                _Scale.NumFilters = filter.Count;
                _Scale.SetCheckSettings(check_settings);
                _Scale.SetAdcFilters(filter);
                _Scale.NumAdcFilters = filter.Count;
                if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                {
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.PrepareSetCheckSettings;
                }
                _CommunicationManager.Result = true;
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Passes tool progress straight on to ProgressValue.
        /// </summary>
        private void FrmMain_ProgressValueChange(object sender, int value)
        {
            ProgressValue(value);
        }

        /// <summary>
        /// Stores capacity, cell sensitivity and dead load for a theoretical calibration and raises
        /// its request flag; nothing is sent from here.
        /// </summary>
        private void FrmMain_TheoreticalCalibration(object sender, int capacity, int cell_sens, int dead_load)
        {
            if (IsCommandAllowed())
            {
                _ThCalib_Capacity = capacity;
                _ThCalib_CellSens = cell_sens;
                _ThCalib_DeadLoad = dead_load;
                _RequestTheoreticalCalib = true;
            }
        }

        /// <summary>
        /// Only a UScale sender on an allowed Modbus link is accepted, and it becomes the requester
        /// for the reply.
        /// </summary>
        private void FrmMain_SetOperativeMode(object sender, bool junction_box, int channels, int digital_cells_type)
        {
            if (IsCommandAllowed() && _CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
            {
                if (sender.GetType() == typeof(UScale))
                {
                    _CommunicationManager.RequesterObj = sender;
                    // A junction box gives one platform with all channels; otherwise each channel
                    // is its own platform. For example, with channels = 4 that is 1 platform of 4
                    // channels, or 4 platforms of 1 channel.
                    if (junction_box == true)
                    {
                        _Scale.PlatformsNum = 1;
                        _Scale.CurrentPlatform = 0;
                        _Scale.ChannelsNum = channels;
                    }
                    else
                    {
                        _Scale.PlatformsNum = channels;
                        for (var i = 0; i < channels; i++)
                        {
                            _Scale.GetPlatform(i).ChannelsNum = 1;
                        }
                    }
                    // The digital cell type is only applied when the scale's channels are digital.
                    if (_Scale.ChannelsType == eChannelsType.Digital)
                    {
                        _Scale.DigitalCellsType = digital_cells_type;
                    }
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.SetOperativeModeOnly;
                    ((ProtocolModbus)_Protocol).ScaleData = _Scale.Clone();
                    _CommunicationManager.Result = true;
                }
                else
                {
                    _CommunicationManager.Result = false;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Accepts only a UScale sender on an allowed Modbus link. _Scale and the protocol each get
        /// their own clone of the scale before StartScaleCalib is requested.
        /// </summary>
        private void FrmMain_StartScaleCalibration(object sender, Scale scale)
        {
            if (IsCommandAllowed() && _CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
            {
                if (sender.GetType() == typeof(UScale))
                {
                    _CommunicationManager.RequesterObj = sender;
                    _Scale = scale.Clone();
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.StartScaleCalib;
                    ((ProtocolModbus)_Protocol).ScaleData = scale.Clone();
                    _CommunicationManager.Result = true;
                }
                else
                {
                    _CommunicationManager.Result = false;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Only raises the cancel-calibration flag, with no command check.
        /// </summary>
        private void FrmMain_CancelCalibration(object sender)
        {
            _RequestCancelCalib = true;
        }

        /// <summary>
        /// Only raises the end-calibration flag, with no command check.
        /// </summary>
        private void FrmMain_EndCalibration(object sender)
        {
            _RequestEndCalib = true;
        }

        /// <summary>
        /// Switches the current platform and redisplays the scale parameters for it.
        /// </summary>
        private void FrmMain_ScaleSelection(object sender, int scale)
        {
            _Scale.CurrentPlatform = scale;
            ShowScaleParams(_Scale, false);
        }

        /// <summary>
        /// Hides the cover and unlocks the progress bar. For the analysis tool, a first unstable
        /// filter index above 0 triggers the warning, so an index of 0 gives no warning.
        /// </summary>
        private void FrmMain_EndComputation(object sender)
        {
            ShowCover(sender, false);
            _ProgressBarLocked = false;
            if (sender.GetType() == typeof(UAnalysis))
            {
                UAnalysis obj = (UAnalysis)sender;
                var findex = obj.GetFirstUnstableFilter();
                if (findex > 0)
                {
                    ShowUnstableFilterWarning(findex, obj); // not allowed in another thread task
                }
            }
        }

        /// <summary>
        /// Re-enters itself through Invoke when called off the UI thread, because the message box
        /// must run on the UI thread. The filter named is the first entry of the returned list.
        /// </summary>
        private void ShowUnstableFilterWarning(int findex, UAnalysis tool)
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => ShowUnstableFilterWarning(findex, tool)));
            }
            else
            {
                var proplist = tool.GetLastUnstableFiltername();
                if (proplist != null)
                {
                    var filtername = proplist[0].LanguageText;
                    var msg = string.Format(_Dictionary.Text("UNSTABLE_FILTER", "Warning: {0} filter could generate unstable or stuck weight, use a higher rate"), filtername);
                    MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Shows the locked cover for the sender and locks the progress bar until
        /// FrmMain_EndComputation releases it.
        /// </summary>
        private void FrmMain_StartComputation(object sender)
        {
            ShowCover(sender, true);
            _ProgressBarLocked = true;
        }

        /// <summary>
        /// Accepts only the scale, analysis and check tools. Only the Save status requests
        /// SaveConfig; any other status still reports true without a request.
        /// </summary>
        private void SaveScaleConfiguration(object sender, UScale.eSaveStartCalib status)
        {
            if (IsCommandAllowed())
            {
                if ((sender.GetType() == typeof(UScale)) || (sender.GetType() == typeof(UAnalysis)) || (sender.GetType() == typeof(UCheck)))
                {
                    _CommunicationManager.RequesterObj = sender;
                    if (status == UScale.eSaveStartCalib.Save)
                    {
                        _CommunicationManager.SetRequestBaseState(BaseCommunicationManager.eBaseComState.SaveConfig);
                    }
                    _CommunicationManager.Result = true;
                }
                else
                {
                    _CommunicationManager.Result = false;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Requests reading the rate and filters in the form of the active manager type. The cover
        /// uses lock_cover false, so it is skipped when a locked cover is already shown.
        /// </summary>
        private void FrmMain_ReceiveAdcFilter(object sender)
        {
            if (IsCommandAllowed())
            {
                if (_CommunicationManager.GetType() == typeof(CommunicationManager))
                {
                    ((CommunicationManager)_CommunicationManager).RequestComState = CommunicationManager.eComState.GetRateWWSProt;
                }
                else
                if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                {
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.PrepareGetFilters;
                }
                ShowCover(_SelectedTool, true, false);
            }
        }

        /// <summary>
        /// Stores the platform and the filter data on _Scale, then requests sending them in the
        /// form of the active manager type. Result is true whenever the command is allowed.
        /// </summary>
        private void FrmMain_SendAdcFilters(object sender, int platform, int rate_ext, FilterAlfaTrim at_filter, List<TFilter> adc_filter)
        {
            if (IsCommandAllowed())
            {
                _FilterPlatformId = platform;
                _Scale.CurrentPlatform = platform;
                _Scale.setRate(rate_ext, false);
                _Scale.SetCustomatFilter();
                _Scale.SetAlphaTrimFilter(at_filter);
                _Scale.SetAdcFilters(adc_filter);
                _Scale.NumAdcFilters = adc_filter.Count;
                if (_CommunicationManager.GetType() == typeof(CommunicationManager))
                {
                    ((CommunicationManager)_CommunicationManager).RequestComState = CommunicationManager.eComState.SetRateWWSProt;
                }
                if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                {
                    ((CommunicationManagerModbus)_CommunicationManager).RequestComState = CommunicationManagerModbus.eComState.PrepareSetFilters;
                }
                _CommunicationManager.Result = true;
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Acts only in continuous receive state. It stops the capture timer, tells the analysis
        /// tool when it asked for the capture, and returns the link to normal polling with
        /// byte-array reception and the receive index reset.
        /// </summary>
        private void FrmMain_StopCapture(object sender)
        {
            if (_CommunicationManager.IsContRxState())
            {
                tmrCapture.Enabled = false;
                if (_CaptureSettings.CaptureRequestObj == _ToolItems[(int)eTool.First].LinkedTool)
                { // read weighs and cells command
                    ((UAnalysis)_ToolItems[(int)eTool.First].LinkedTool).CaptureStopping();
                }
                _CommunicationManager.SetBaseState(BaseCommunicationManager.eBaseComState.StopContSend);
                _ContRxIndex = 0;
                tmrCom.Enabled = true;
                _CommunicationDevice.ReceivedDataType = CommunicationDevice.eReceivedDataType.ByteArray;
            }
        }

        /// <summary>
        /// Records who requested the capture, its type and two type-specific values. If the command
        /// is refused, an analysis sender is told the capture stopped so that its state is reset.
        /// </summary>
        private void FrmMain_StartCapture(object sender, eCapturetype capture_type, double capture_data1, double capture_data2)
        {
            if (IsCommandAllowed())
            {
                _CaptureSettings = new CaptureSettings();
                _CaptureSettings.CaptureRequestObj = sender;
                _CaptureSettings.CaptureType = capture_type;
                _CaptureSettings.CaptureData1 = capture_data1;
                _CaptureSettings.CaptureData2 = capture_data2;
                _CommunicationManager.SetRequestBaseState(BaseCommunicationManager.eBaseComState.ReadZero); // needed for unstable or stucked filter check
                _CommunicationManager.Result = true;
            }
            else
            {
                if (sender.GetType() == typeof(UAnalysis))
                { // read weighs and cells command
                    UAnalysis tst = (UAnalysis)sender;
                    tst.CaptureStopped();
                }
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Matches ShowCover so that calls from other threads can be marshalled with Invoke.
        /// </summary>
        private delegate void ShowCoverDelegate(object sender, bool show, bool lock_cover = true, bool set_selection_allowed = true);

        /// <summary>
        /// Invoke blocks until the UI thread has run the call. A null sender changes nothing, not
        /// even the cover state.
        /// </summary>
        private void ShowCover(object sender, bool show, bool lock_cover = true, bool set_selection_allowed = true)
        {
            if (InvokeRequired)
            {
                this.Invoke(new frmMain.ShowCoverDelegate(ShowCover), new object[] { sender, show, lock_cover, set_selection_allowed });
            }
            else
            {
                if (sender != null)
                {
                    UTool t = null;
                    // An unlocked request cannot override a locked cover. For example, after
                    // show(true, lock) a call with lock_cover false returns here; a call with
                    // lock_cover true still goes through.
                    if ((lock_cover == false) && (_CoverLocked == true))
                    {
                        return;
                    }

                    // Only the scale, analysis and load cell tools have a waiting object. For
                    // other senders, selection and cover state are still updated.
                    if (sender.GetType() == typeof(UScale))
                    {
                        t = (UTool)_ToolItems[(int)eTool.Scale].LinkedTool;
                    }
                    else
                    if (sender.GetType() == typeof(UAnalysis))
                    {
                        t = (UTool)_ToolItems[(int)eTool.First].LinkedTool;
                    }
                    else
                    if (sender.GetType() == typeof(ULoadcells))
                    {
                        t = (UTool)_ToolItems[(int)eTool.Loadcells].LinkedTool;
                    }
                    if (t != null)
                    {
                        if (show == true)
                        {
                            t.ShowWaitingObject(true);
                        }
                        else
                        {
                            t.ShowWaitingObject(false);
                        }
                    }
                    // While the cover is shown, every tool item is blocked from selection; hiding
                    // the cover allows selection again.
                    if (set_selection_allowed)
                    {
                        foreach (var toolitem in _ToolItems)
                        {
                            toolitem.SelectionAllowed(show == false);
                        }
                    }
                    // Hiding always clears the lock; showing sets it to lock_cover.
                    if (show == false)
                    {
                        _CoverLocked = false;
                    }
                    else
                    {
                        _CoverLocked = lock_cover;
                    }
                    _CoverShown = show;
                }
            }
        }

        /// <summary>
        /// Stores which ADC point to read, sets its request to 1, records the start time in
        /// _StabilityCaptureTime and shows the locked cover.
        /// </summary>
        private void FrmMain_CapturePoint(object sender, int point_index)
        {
            if (IsCommandAllowed())
            {
                _ReadingAdcPoint = point_index;
                _RequestAdcpoint = 1;
                _StabilityCaptureTime = DateTime.Now;
                ShowCover(sender, true);
            }
        }

        /// <summary>
        /// Saves the settings, then reloads the dictionary and all texts. The port is reopened only
        /// when the port, id or log setting changed: at once when on-line; off-line the port is
        /// already closed and going on-line opens it with the new settings.
        /// </summary>
        private void ApplySettings_Click(object sender)
        {
            if (sender.GetType() == typeof(USettings))
            {
                // The old port and id are saved before _Configuration is overwritten, so that the
                // comparison below can detect a change.
                var old_portname = _Configuration.PortName;
                var old_id = _Configuration.Id;
                var tsettings = (USettings)sender;
                var lang = tsettings.SelectedLanguage;
                _Configuration.Language = lang;
                _Configuration.Usermode = tsettings.UserMode;
                _Configuration.PortName = tsettings.Port;
                _Configuration.Id = tsettings.SelectedId;
                var logenable = tsettings.LogEnable;
                _Configuration.SaveConfig(Application.StartupPath + "\\" + CONFIGURATION_FILE);
                // A new dictionary instance is built for the selected language, so the admin texts
                // must be added again after it.
                _Dictionary = new TallaLin.Dictionary.Dictionary(Application.StartupPath + "\\" + LANGUAGE_FOLDER, _Configuration.Language);
                if (_IsAdmin == true)
                {
                    ReplaceAdminTexts();
                }
                LoadToolTexts();
                LoadTexts();
                // _LogEnable still holds the old value here, and it is updated only inside this
                // branch.
                if ((old_portname != _Configuration.PortName) || (old_id != _Configuration.Id) || (_LogEnable != logenable))
                {
                    _LogEnable = logenable;
                    _ChangePort = !_WorkOffLine;
                }
            }
        }

        /// <summary>
        /// Registers eight fixed texts under the capture trigger keys on the current dictionary. It
        /// has to run after each dictionary rebuild.
        /// </summary>
        private void ReplaceAdminTexts()
        {
            _Dictionary.AddSpecialText(new TallaLin.Dictionary.Dictionary.TextItem("CAPTURE_TRIGGERS_LOAD_PULSE", "Triggers impulso carico"));
            _Dictionary.AddSpecialText(new TallaLin.Dictionary.Dictionary.TextItem("CAPTURE_TRIGGERS_LOAD_STEP", "Triggers gradino carico"));
            _Dictionary.AddSpecialText(new TallaLin.Dictionary.Dictionary.TextItem("CAPTURE_TRIGGERS_UNLOAD_STEP", "Triggers gradino scarico"));
            _Dictionary.AddSpecialText(new TallaLin.Dictionary.Dictionary.TextItem("CAPTURE_TRIGGERS_UNLOAD_PULSE", "Triggers impulso scarico"));
            _Dictionary.AddSpecialText(new TallaLin.Dictionary.Dictionary.TextItem("CAPTURE_TRIGGERS_PHOTOCELLS_H", "Triggers 2 fotocellule H"));
            _Dictionary.AddSpecialText(new TallaLin.Dictionary.Dictionary.TextItem("CAPTURE_TRIGGERS_PHOTOCELLS_L", "Triggers 2 fotocellule L"));
            _Dictionary.AddSpecialText(new TallaLin.Dictionary.Dictionary.TextItem("CAPTURE_TIME_PHOTOCELLS_H", "Tempo fotocellule H"));
            _Dictionary.AddSpecialText(new TallaLin.Dictionary.Dictionary.TextItem("CAPTURE_TIME_PHOTOCELLS_L", "Tempo fotocellule L"));
        }

        /// <summary>
        /// Sets the caption of each tool item from the dictionary, then gives every linked tool and
        /// the weight display the new dictionary and reloads their texts.
        /// </summary>
        private void LoadToolTexts()
        {
            // eTool.First through Last - 1 must match the indexes of _ToolItems.
            for (eTool t = eTool.First; t < eTool.Last; t++)
            {
                UToolItem ctool = _ToolItems[(int)t];
                var tooltext = "";
                switch (t)
                {
                    case eTool.First:
                        tooltext = _Dictionary.Text("ANALYSIS", "Analysis");
                        break;
                    case eTool.Scale:
                        tooltext = _Dictionary.Text("SCALE", "Scale");
                        break;
                    case eTool.Loadcells:
                        tooltext = _Dictionary.Text("LOADCELLS", "Loadcells");
                        break;
                    case eTool.Test:
                        tooltext = _Dictionary.Text("CHECK", "Check");
                        break;
                    case eTool.Settings:
                        tooltext = _Dictionary.Text("SETTINGS", "Settings");
                        break;
                }
                // A tool value with no case keeps its current caption, because the empty text is
                // skipped.
                if (tooltext != "")
                {
                    ctool.SetText(tooltext);
                }
                if (ctool.LinkedTool != null)
                {
                    UTool cLinked = (UTool)ctool.LinkedTool;
                    cLinked.DictionaryObj = _Dictionary;
                    cLinked.ReloadTexts();
                }
            }
            uctWeight.DictionaryObj = _Dictionary;
            uctWeight.ReloadTexts();
        }

        /// <summary>
        /// Selects the item with a matching Id and deselects the rest. The selected tool becomes
        /// _SelectedTool, which ShowCover and the split timer use.
        /// </summary>
        private void SelectTool(UToolItem toolitem)
        {
            UToolItem item = (UToolItem)toolitem;
            for (eTool t = eTool.First; t < eTool.Last; t++)
            {
                if (_ToolItems[(int)t].Id == item.Id)
                {
                    _ToolItems[(int)t].SetSelected(true);
                    if (_ToolItems[(int)t].LinkedTool != null)
                    {
                        UTool ctool = (UTool)_ToolItems[(int)t].LinkedTool;
                        // A tool whose Loaded is false is placed 10 pixels below the weight
                        // display and added to the sidebar panel when it is first selected.
                        if (ctool.Loaded == true)
                        {
                            ctool.Visible = true;
                        }
                        else
                        {
                            ctool.Visible = true;
                            ctool.Location = new Point(uctWeight.Location.X, uctWeight.Location.Y + uctWeight.Size.Height + 10);
                            spcSidebar.Panel2.Controls.Add(ctool);
                        }
                        _SelectedTool = ctool;
                    }
                }
                else
                {
                    _ToolItems[(int)t].SetSelected(false);
                    if (_ToolItems[(int)t].LinkedTool != null)
                    {
                        UTool ctool = (UTool)_ToolItems[(int)t].LinkedTool;
                        // Tools that are not loaded are left alone, since they have not been added
                        // to the panel yet.
                        if (ctool.Loaded == true)
                        {
                            ctool.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignores any sender that is not a UToolItem.
        /// </summary>
        private void Toolitm_Selected(object sender)
        {
            if (sender.GetType() == typeof(UToolItem))
            {
                UToolItem item = (UToolItem)sender;
                SelectTool(item);
            }
        }

        /// <summary>
        /// Dragging starts only with the left button, and the start point is kept in screen
        /// coordinates.
        /// </summary>
        private void spcMain_Panel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _TopBarMouseDown = true;
                _StartMovePoint = this.PointToScreen(new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Releasing any button ends the drag.
        /// </summary>
        private void spcMain_Panel1_MouseUp(object sender, MouseEventArgs e)
        {
            _TopBarMouseDown = false;
        }

        /// <summary>
        /// Moves the form by the screen delta since the last move. For example, going from (100,50)
        /// to (110,45) shifts it by +10,-5. The new position is also saved as _NormalLocation.
        /// </summary>
        private void spcMain_Panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (_TopBarMouseDown)
            {
                Point mousepoint = this.PointToScreen(new Point(e.X, e.Y));
                Location = new Point(Location.X + mousepoint.X - _StartMovePoint.X, Location.Y + mousepoint.Y - _StartMovePoint.Y);
                _StartMovePoint = mousepoint;
                _NormalLocation = Location;
            }
        }
    }
}
