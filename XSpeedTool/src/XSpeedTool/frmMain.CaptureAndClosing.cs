/*
 * Turns captured ADC data into sample lists and live weight readings, and handles the form's
 * window buttons, platform switching, setup export and shutdown. While the communication manager
 * is in continuous-receive state, tmrCapture_Tick reads only the new part of _AdcDataStr and sends
 * the samples to either the Analysis tool or the communication manager. When the stop conditions
 * are met, it hands control back to tmrCom. ManageContData parses the whole buffer again once the
 * capture ends. GetCapturedData decodes either protocol text lines or framed binary blocks,
 * depending on _BinaryContRx. tmrSave_Tick and SaveSetupFile write the scale's setup bytes as S2
 * records to a .mot file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ObmeRex;
using TallaLin;
using TallaLin.BaseUserControls;

namespace XSpeedTool
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Moves the communication state machine forward one step. It uses the WWS/WRJE handler
        /// only when the manager's runtime type is exactly CommunicationManager, and the Modbus
        /// handler for any other type, subclasses included. If a state sequence is active, its next
        /// state then replaces whatever state the handler set. The sequence is dropped once it
        /// reports Finished, so later calls go back to the handlers alone.
        /// </summary>
        private void ManageNextState(int exception = 0)
        {
            int prev_state = _CommunicationManager.GetState();
            
            if (_CommunicationManager.GetType() == typeof(CommunicationManager))
            {
                ManageNextStateWwsWrje(exception);
            }
            else
            {
                ManageNextStateModbus(exception);
            }
            
            if (_StatesSequence != null)
            {
                _CommunicationManager.SetState(_StatesSequence.GetNextState( _CommunicationManager.GetState()));
                if (_StatesSequence.Finished())
                {
                    _StatesSequence = null;
                }
            }
        }

        /// <summary>
        /// Polls the growing _AdcDataStr. _ContRxIndex marks how much of it has been processed, so
        /// each tick handles only the text that arrived since the last tick. When no new data has
        /// arrived, it checks the two stop conditions instead.
        /// </summary>
        private void tmrCapture_Tick(object sender, EventArgs e)
        {
            if (_CommunicationManager.IsContRxState())
            {
                int len = _AdcDataStr.Length;
                if (len > _ContRxIndex)
                {
                    _CaptureSettings.CaptureStarted = true;
                    _CaptureSettings.LastRxDataTime = DateTime.Now;

                    // The index moves to the current length before parsing, so a block split
                    // across two ticks is parsed without its earlier half. GetCapturedData gets
                    // capture_finished=false, so it filters the reserved sample range.
                    string datastr = _AdcDataStr.Substring(_ContRxIndex, len - _ContRxIndex);
                    _ContRxIndex = len;
                    List<int> capturedpoints = GetCapturedData(datastr, false);
                    if (_CaptureSettings.CaptureRequestObj == _ToolItems[(int)eTool.Analysis].LinkedTool)
                    {
                        ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).AddCapturingdData(capturedpoints);
                    }
                    else
                    {
                        _CommunicationManager.OnCapturingData(capturedpoints);
                    }

                    // Shows the average of up to the last 10 samples as the gross weight. The
                    // average is scaled by 10^Decimals and rounded half away from zero, because
                    // the int cast truncates toward zero. For example, 1.2345 with 2 decimals
                    // gives 123.45 + 0.5 = 123.95, which becomes 123. For -1.2345 it gives
                    // -123.95, which becomes -123. If the tick yields no samples, Gross is left
                    // unchanged.
                    int num = 0;
                    double w = 0;
                    for (int ind = capturedpoints.Count - 1; ind >= 0 && num < 10; ind--, num++)
                    {
                        w += _Scale.CalcWeightByAdc(capturedpoints[ind]);
                    }
                    if (num > 0)
                    {
                        w /= num;
                        w *= (Math.Pow(10, _Scale.Decimals));
                        w += (w >= 0.0) ? 0.5 : -0.5;
                        _Scale.Gross = (int)w;
                    }

                    ShowWeight(_Scale.GetGrossString(), TallaLin.Scale.eZeroStatus.ZERO_ABORTED, TallaLin.Scale.eTareStatus.TARE_ABORTED, TallaLin.Scale.eTaremode.FirstMode, !_Scale.Motion, Color.Orange, UWeight.eStatus.Ok);
                    ShowTare("");
                    ShowTareType(_Dictionary.Text("TARE", "TARE"));
                    ShowGross("");
                    ShowScaleStatus(null);
                    
                }
                else if ((_CaptureSettings.CaptureType == XSpeedTool.Capture.eCapturetype.Time) && (_CaptureSettings.CaptureData1 > 0) && (DateTime.Now.Subtract(_CaptureSettings.StartCaptureTime).TotalSeconds > (_CaptureSettings.CaptureData1 + 2)) )
                {
                    // The stop sequence runs in this order: turn off this timer, tell the Analysis
                    // tool if it asked for the capture, request ContSendEnd, switch the device
                    // back to byte-array reception, reset the read index, and restart the command
                    // timer.
                    tmrCapture.Enabled = false;
                    if (_CaptureSettings.CaptureRequestObj == _ToolItems[(int)eTool.Analysis].LinkedTool)
                    {
                        ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CaptureStopping();
                    }
                    _CommunicationManager.SetBaseState(BaseCommunicationManager.eBaseComState.ContSendEnd);
                    _CommunicationDevice.ReceivedDataType = CommunicationDevice.eReceivedDataType.ByteArray;
                    _ContRxIndex = 0;
                    tmrCom.Enabled = true;
                }
                else if ( (_CaptureSettings.CaptureType >= XSpeedTool.Capture.eCapturetype.StartStop) && (_CaptureSettings.CaptureStarted) && 
                          ( ((_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Analog) && (DateTime.Now.Subtract(_CaptureSettings.LastRxDataTime).TotalSeconds > 1)) || 
                            ((_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Digital) && (DateTime.Now.Subtract(_CaptureSettings.LastRxDataTime).TotalSeconds > 3)) ) )
                {
                    tmrCapture.Enabled = false;
                    if (_CaptureSettings.CaptureRequestObj == _ToolItems[(int)eTool.Analysis].LinkedTool)
                    {
                        ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CaptureStopping();
                    }
                    _CommunicationManager.SetBaseState(BaseCommunicationManager.eBaseComState.ContSendEnd);
                    _CommunicationDevice.ReceivedDataType = CommunicationDevice.eReceivedDataType.ByteArray;
                    _ContRxIndex = 0;
                    tmrCom.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Returns the samples found in datastr, in the order they appear. Text lines that
        /// ProtocolWWS does not accept as RXCONT answers, and binary blocks that fail the framing
        /// or checksum test, add nothing. An empty input gives an empty list.
        /// </summary>
        private List<int> GetCapturedData( string datastr , bool capture_finished)
        {
            List<int> ret = new List<int>();

            if (!_BinaryContRx)
            {
                System.IO.StringReader rdr = new System.IO.StringReader(datastr);
                string line;
                ProtocolWWS prot = (ProtocolWWS)_Protocol;
                while ((line = rdr.ReadLine()) != null)
                {
                    // CheckCommandAnswer fills prot.CapturedPoints as a side effect, so the points
                    // are copied out right after each accepted line.
                    if (prot.CheckCommandAnswer("RXCONT", System.Text.Encoding.ASCII.GetBytes(line), 0, null))
                    {
                        for (int ind = 0; ind < prot.CapturedPoints.Count; ind++)
                        {
                            ret.Add(prot.CapturedPoints[ind]);
                        }
                    }
                }
            }
            else
            {
                //data are stored as binary blocks:
                // '0x02' + 30 bytes of data + 2 bytes CheckSum + '0x03'
                //Each 3 bytes of data is a sample (LSB byte first, SIGN bit==MSB bit i.e. 0x80 of MSB byte)
                // CheckSum is a 2 bytes sum of the 30 bytes data.
                byte[] buffer = System.Text.Encoding.GetEncoding(850).GetBytes(datastr);
                byte[] data_buf = new byte[50];
                int indice=0;
                int i=0;
                esearchdata state = esearchdata.search_start;
                while (i < buffer.Length)
                {
                    switch(state)
                    {
                        // A two-state scanner. It skips bytes until it finds 0x02, then stores the
                        // next 32 bytes (30 data bytes and a 2-byte checksum), then expects 0x03.
                        // A block cut off at the end of the buffer is dropped without being
                        // reported.
                        case esearchdata.search_start:
                            if (buffer[i] == 0x02)
                            {
                                state = esearchdata.store_data;
                                indice = 0;
                            }
                            i++;
                            break;
                        case esearchdata.store_data:
                            if (indice < 32)
                            {
                                data_buf[indice] = buffer[i++];
                                indice++;
                            }
                            else
                            {
                                bool block_ok = false;

                                if (buffer[i] == 0x03)
                                {
                                    int sum = 0;
                                    // The checksum is the plain sum of the 30 data bytes, compared
                                    // with the little-endian 16-bit value in bytes 30 and 31. The
                                    // largest possible sum, 30 × 255 = 7650, always fits.
                                    for (int j = 0; j < 30; j++)
                                    {
                                        sum += data_buf[j];
                                    }
                                    int chk = data_buf[30] + data_buf[31] * 256;
                                    if (sum == chk)
                                        block_ok = true;
                                }
                                if (block_ok)
                                {
                                    for (int j = 0; j < 30; j += 3)
                                    {
                                        // Builds each 24-bit sample with the least significant
                                        // byte first. Values at or above 0x800000 are then shifted
                                        // down by 0x1000000 to give the signed result. For
                                        // example, the bytes FF FF FF give 0xFFFFFF, which becomes
                                        // -1, and 10 27 00 gives 10000.
                                        int x = data_buf[j + 2];
                                        x *= 256;
                                        x += data_buf[j + 1];
                                        x *= 256;
                                        x += data_buf[j];

                                        // While a capture is still running, values from 0x800000
                                        // to 0x800009 are skipped. Once the capture has finished,
                                        // every value is kept.
                                        if ((capture_finished) || ((x < 0x800000) || (x >= 0x800000 + 10)))
                                        {
                                            if (x >= 0x800000)
                                                x -= 0x1000000;
                                            ret.Add(x);
                                        }
                                    }
                                }
                                // On a good block, this steps past the 0x03. On a bad one, it
                                // backs up 32 bytes to just after the 0x02 that was taken as the
                                // start, so a real start marker inside the rejected bytes can
                                // still be found.
                                if (block_ok)
                                    i++;
                                else
                                    i -= 32;
                                indice = 0;
                                state = esearchdata.search_start;
                            }

                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Called at the end of a capture. It parses the full buffer with capture_finished=true, so
        /// values in the range that live ticks skip are kept here.
        /// </summary>
        private void ManageContData()
        {
            if ( (_AdcDataStr != null) && (_AdcDataStr != ""))
            {
                List<int> capturedpoints = GetCapturedData(_AdcDataStr , true);

                if ((capturedpoints.Count > 1) && (_CaptureSettings.CaptureRequestObj == _ToolItems[(int)eTool.Analysis].LinkedTool))
                {
                    // For an Analysis capture, the last sample is removed from the list. The
                    // communication manager then receives this same shortened list. In every other
                    // case it receives all the samples.
                    capturedpoints.RemoveAt(capturedpoints.Count - 1);
                    ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).AddCapturedData(capturedpoints, _CaptureSettings);
                }
                _CommunicationManager.OnCapturedData(capturedpoints);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Switches between maximized and normal window state and swaps the button image. The
        /// images are loaded from manifest resources named after Application.ProductName, so that
        /// prefix has to match the resource names embedded in the entry assembly.
        /// </summary>
        private void btnResize_Click(object sender, EventArgs e)
        {
            Bitmap btnImg;
            if (this.WindowState == System.Windows.Forms.FormWindowState.Normal)
            {
                WindowState = System.Windows.Forms.FormWindowState.Maximized;
                btnImg = new Bitmap(System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.window.png"));
            }
            else
            {
                WindowState = System.Windows.Forms.FormWindowState.Normal;
                btnImg = new Bitmap(System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(Application.ProductName + ".Resources.Maximize.png"));
            }
            _BtnResize.BackgroundImage = btnImg;
            _BtnResize.BackgroundImageLayout = ImageLayout.Stretch;

        }

        private void btnIconize_Click(object sender, EventArgs e)
        {
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
        }

        /// <summary>
        /// Moves to the next platform and wraps to 0 after the last one. For example, with 3
        /// platforms, platform 2 goes to 0. This does nothing with a single platform. In Scale
        /// mode, the change is sent to the device through the communication manager, and Result
        /// records whether the command was accepted. In any other mode, only the local current
        /// platform changes and the parameters are shown again.
        /// </summary>
        void uctWeight_ScaleSwitchEvent()
        {
            if (_Scale.PlatformsNum > 1)
            {
                if (_Scale.Operativemode == TallaLin.Scale.eOperativeMode.Scale)
                {
                    if (IsCommandAllowed())
                    {
                        int next_platform = _Scale.CurrentPlatform + 1;
                        if (next_platform >= _Scale.PlatformsNum)
                        {
                            next_platform = 0;
                        }
                        // The target platform is requested by adding its index to ChangeScale1.
                        // Platforms wrap from the last one back to 0.
                        _CommunicationManager.SetRequestBaseState((BaseCommunicationManager.eBaseComState.ChangeScale1 + next_platform));
                        _CommunicationManager.Result = true;
                    }
                    else
                    {
                        _CommunicationManager.Result = false;
                    }
                }
                else
                {
                    int next_platform = _Scale.CurrentPlatform + 1;
                    if (next_platform >= _Scale.PlatformsNum)
                    {
                        next_platform = 0;
                    }
                    _Scale.CurrentPlatform = next_platform;
                    ShowScaleParams(_Scale, false);
                }
            }
        }

        private bool Calibrating()
        {
            UScale UScale = (UScale)_ToolItems[(int)eTool.Scale].LinkedTool;
            // Any scale-tool status other than Idle counts as calibration in progress.
            return (UScale.ScaleStatus != UScale.eScaleStatus.Idle);
        }

        /// <summary>
        /// Locks the UI to the Settings tool and shows why in red. The cast means this may only be
        /// called while the Modbus communication manager is in use. If the state is neither of the
        /// two unmanageable states, the cause shown is an empty string.
        /// </summary>
        private void DisableToolsForUnmanageableIndicator()
        {
            if ((_SelectedTool == null) || (_SelectedTool.Id != _ToolItems[(int)eTool.Settings].Id))
            {
                SelectTool(_ToolItems[(int)eTool.Settings]);
            }
            // Covers every tool from First up to but not including Last, so each tool's selectable
            // flag is set on every call.
            for (eTool ind = eTool.First; ind < eTool.Last; ind++)
            {
                UToolItem tool_item = _ToolItems[(int)ind];
                if (ind != eTool.Settings)
                {
                    tool_item.SelectionAllowed(false);
                }
                else
                {
                    tool_item.SelectionAllowed(true);
                    CommunicationManagerModbus commanager = (CommunicationManagerModbus)_CommunicationManager;
                    string cause = "";
                    if (commanager.ComState == CommunicationManagerModbus.eComState.UnmanageableIndicator)
                    {
                        string message = _Dictionary.Text("UNMANAGEABLE_INDICATOR", "The connected indicator cannot be managed by {0}");
                        cause = string.Format(message, Application.ProductName);
                    }
                    else
                    {
                        if (commanager.ComState == CommunicationManagerModbus.eComState.UnmanageableFwRelease)
                        {
                            string message = _Dictionary.Text("UNMANAGEABLE_FW_RELEASE", "The minimum indicator release allowed to communicate with the current {0} application is {1}");
                            cause = string.Format(message, Application.ProductName, _MinFwRelease.FormattedRelease());
                        }
                    }
                    ((USettings)tool_item.LinkedTool).ShowStatus(cause, Color.White, Color.Red);
                }
            }
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_DebugConsole)
            {
                _DebuConsoleFrm.CloseConsole();
            }
        }

        /// <summary>
        /// Works as a one-shot timer: it turns itself off before opening the dialog, so the dialog
        /// does not open again on later ticks. The suggested name is the device, the formatted
        /// release, YYYYMMDD and HHMM, joined by underscores.
        /// </summary>
        private void tmrSave_Tick(object sender, EventArgs e)
        {
            tmrSave.Enabled = false;
            DateTime now = DateTime.Now;
            SaveFileDialog SaveFile1 = new SaveFileDialog();
            SaveFile1.Filter = "mot file (*.mot)|*.mot";
            SaveFile1.FileName = _Scale.FwReleaseData.Device + "_" + _Scale.FwReleaseData.FormattedRelease() + "_" + now.Year.ToString() + String.Format("{0:D2}{1:D2}", now.Month, now.Day) + "_" + String.Format("{0:D2}{1:D2}", now.Hour, now.Minute);
            if (SaveFile1.ShowDialog() == DialogResult.OK)
            {
                string filename = SaveFile1.FileName;
                // The existing file is deleted first. If deletion fails, the error is shown and
                // nothing is written.
                if (System.IO.File.Exists(filename))
                {
                    try
                    {
                        System.IO.File.Delete(filename);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                SaveSetupFile(filename);
            }
        }

        /// <summary>
        /// Writes SetupBytesMap as S2 records with 24-bit addresses. Each line holds 32 bytes,
        /// because 64 hex characters is the limit. The count field is the data length plus 4 (3
        /// address bytes and 1 checksum byte), so a full line has 0x24 and starts at 0, 0x20, 0x40
        /// and so on. Any bytes left over are written as one shorter final line.
        /// </summary>
        private void SaveSetupFile(string filename)
        {
            System.IO.TextWriter wrt = new System.IO.StreamWriter(filename);
            int addr = 0;
            int maxlen = 64;
            string line = "";
            int linesum = 0;

            for (int ind = 0; ind < _Scale.SetupBytesMap.Length; ind++)
            {
		        line += _Scale.SetupBytesMap[ind].ToString("X2");
		        linesum += _Scale.SetupBytesMap[ind];
		        if(line.Length >= maxlen)
		        {
                    int len = (line.Length / 2) + 4;
			        linesum += len;
			        linesum += (byte)(addr >> 16);
			        linesum += (byte)(addr >> 8);
			        linesum += (byte)(addr);
			        // The checksum is 0xFF minus the low byte of the sum of the count, address and
			        // data bytes, which is the ones' complement of that sum, as S-records require.
			        byte cks = (byte)(0xff);
			        cks -= (byte)linesum;
			        string formattedline = "S2" + len.ToString("X2") + addr.ToString("X6") + line + cks.ToString("X2");
			        wrt.WriteLine(formattedline);

			        addr += (line.Length / 2);
			        line = "";
			        linesum = 0;
		        }
	        }
	        if(line.Length > 0)
	        {
                int len = (line.Length / 2) + 4;
		        linesum += len;
		        linesum += (byte)(addr >> 16);
		        linesum += (byte)(addr >> 8);
		        linesum += (byte)(addr);
		        byte cks = (byte)(0xff);
		        cks -= (byte)linesum;
		        string formattedline = "S2" + len.ToString("X2") + addr.ToString("X6") + line + cks.ToString("X2");
		        wrt.WriteLine(formattedline);
	        }
	        wrt.Close();
        }

        /// <summary>
        /// Standard WinForms disposal: frees the designer's components container before the base
        /// Form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
