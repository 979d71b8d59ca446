/*
 * Links the main form to the indicator over a serial port. It also handles resizing and maximising
 * the window by mouse. A periodic timer, tmrCom, opens the port, creates the protocol object and
 * communication manager, advances the manager on each tick, and maps device and manager states
 * onto the connection label, the weight readouts and the progress bar. Command handlers never talk
 * to the device: they check IsCommandAllowed, set a requested state on whichever manager is
 * current for the timer loop to act on, and report acceptance through the manager's Result flag.
 * Two progress routines, one per manager type, turn the current state into a percentage, sharing
 * _LastProgressState and _LastProgressStep between calls.
 */
using System;
using System.Linq;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Web.Script.Serialization;

using ObmeRex;
using TallaLin;
using TallaLin.Dictionary;

namespace XSpeedTool
{
    public partial class frmMain : Form
    {

        #region management of form size

        /// <summary>
        /// While a drag is active, resizes the form by the pointer's offset from where the drag
        /// began. Otherwise it hit-tests the panel's bottom-right 10 by 10 pixel square, sets the
        /// diagonal resize cursor, and records _InResizeRect for MouseDown to read. For a 300 by
        /// 200 panel that square spans x 290 to 299 and y 190 to 199.
        /// </summary>
        private void spcSidebar_Panel2_MouseMove(object sender, MouseEventArgs e)
        {
            if (_ResizeMouseDown)
            {
                // This point and _StartResizePoint go through the same PointToScreen conversion,
                // so any fixed offset between panel and form coordinates cancels out in dx and dy.
                Point p = PointToScreen(new Point(e.X, e.Y));
                int dx = p.X - _StartResizePoint.X;
                int dy = p.Y - _StartResizePoint.Y;
                // Example: start size 800x600, start point (1000, 700), current point (1050, 680)
                // gives dx 50, dy -20 and a new size of 850x580.
                Size = new Size(_StartResizeValue.Width + dx, _StartResizeValue.Height + dy);
                // Returning here skips the corner hit test, so the resize cursor stays set even if
                // the pointer leaves the corner square during the drag.
                return;
            }
            SplitterPanel panel = (SplitterPanel)sender;
            Point cursor_pos = new Point(e.X, e.Y);
            Rectangle rect = new Rectangle(panel.Width - 10, panel.Height - 10, 10, 10);
            if (rect.Contains(cursor_pos))
            { 
                Cursor = Cursors.SizeNWSE;
                _InResizeRect = true;
            }
            else
            {
                Cursor = Cursors.Default;
                _InResizeRect = false;
            }
        }

        /// <summary>
        /// Starts a drag only when the last MouseMove left the pointer inside the corner square. It
        /// snapshots the screen point and the form size that MouseMove measures against.
        /// </summary>
        private void spcSidebar_Panel2_MouseDown(object sender, MouseEventArgs e)
        {
            if (_InResizeRect)
            {
                _ResizeMouseDown = true;
                _StartResizePoint = PointToScreen(new Point(e.X, e.Y));
                _StartResizeValue = Size;
            }
        }

        /// <summary>
        /// Ends any drag and stores the current Size as _NormalWindowSize, the size restored when
        /// leaving the maximised state. It does this on every mouse release over the panel, whether
        /// or not a drag took place.
        /// </summary>
        private void spcSidebar_Panel2_MouseUp(object sender, MouseEventArgs e)
        {
            _ResizeMouseDown = false;
            Cursor = Cursors.Default;
            _NormalWindowSize = Size;
        }

        #endregion management of form size


        #region test

        private void tmrTest_Tick(object sender, EventArgs e)
        {
        }

        #endregion test


        #region management of maximize window

        /// <summary>
        /// Toggles between the saved normal bounds and a window filling the primary screen. Leaving
        /// the maximised state restores _NormalWindowSize and _NormalLocation; entering it does not
        /// save them first, so the values restored are whatever was stored last.
        /// </summary>
        private void spcMain_Panel1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            _Maximized = !_Maximized;
            if (!_Maximized)
            {
                Size = _NormalWindowSize;
                Location = _NormalLocation;
                return;
            }
            // The working area excludes the taskbar. The fixed (0, 0) location places the window
            // on the primary screen.
            Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
            Location = new Point(0, 0);
        }

        #endregion management of maximize window


        #region management of weight control

        /// <summary>
        /// Forwards the weight control's zero request to ManageZero, which queues it on the manager
        /// or sets Result to false.
        /// </summary>
        private void uctWeight_ZeroEvent()
        {
            ManageZero();
        }

        /// <summary>
        /// Forwards the weight control's tare request to ManageTare.
        /// </summary>
        private void uctWeight_TareEvent()
        {
            ManageTare();
        }

        #endregion management of weight control


        #region management of configuration control

        /// <summary>
        /// Starts writing one scale's settings, and only with the Modbus manager. Any other
        /// manager, or a refused command, sets Result to false. The scale's Clone results go to
        /// both _Scale and the protocol's ScaleData. _SingleScaleSetting switches
        /// ManageProgressBarModbus to its six-step count for the calibration write states.
        /// </summary>
        private void SendSingleScaleConfiguration(object sender, Scale scale)
        {
            if (IsCommandAllowed() && _CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
            {
                _Scale = scale.Clone();
                _SingleScaleSetting = true;
                CommunicationManagerModbus manager = (CommunicationManagerModbus)_CommunicationManager;
                ((ProtocolModbus)_Protocol).ScaleData = scale.Clone();
                // Only a request is set here; the manager moves into StartSingleScaleSetting when
                // the timer loop next runs it.
                manager.RequestComState = CommunicationManagerModbus.eComState.StartSingleScaleSetting;
                _CommunicationManager.Result = true;
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Starts writing the whole configuration. The WWS manager first switches protocol for
        /// writing, with NextState set to SetPlatformsNum so it resumes there after the switch. The
        /// Modbus manager starts at SetOperativeMode, which the progress bar counts as step 1 of 2
        /// + 6 * PlatformsNum.
        /// </summary>
        private void SendScaleConfiguration(object sender, Scale scale)
        {
            if (IsCommandAllowed())
            {
                _Scale = scale.Clone();
                // The exact-type test means any manager that is not exactly CommunicationManager
                // takes the else branch and is cast to CommunicationManagerModbus.
                if (_CommunicationManager.GetType() == typeof(CommunicationManager))
                {
                    CommunicationManager manager = (CommunicationManager)_CommunicationManager;
                    manager.RequestComState = CommunicationManager.eComState.SwitchToWrjeProtForWrite;
                    manager.NextState = CommunicationManager.eComState.SetPlatformsNum;
                    _CommunicationManager.Result = true;
                }
                else
                {
                    CommunicationManagerModbus manager = (CommunicationManagerModbus)_CommunicationManager;
                    manager.RequestComState = CommunicationManagerModbus.eComState.SetOperativeMode;
                    ((ProtocolModbus)_Protocol).ScaleData = scale.Clone();
                    _CommunicationManager.Result = true;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Requests a fresh read of the indicator configuration. The WWS manager restarts from
        /// Connect and the Modbus manager from GetHwSwData1, the same state tmrCom_Tick uses after
        /// the reboot question.
        /// </summary>
        private void ReceiveScaleConfiguration(object sender)
        {
            if (IsCommandAllowed())
            {
                if (_CommunicationManager.GetType() == typeof(CommunicationManager))
                {
                    CommunicationManager manager = (CommunicationManager)_CommunicationManager;
                    manager.RequestComState = CommunicationManager.eComState.Connect;
                    _CommunicationManager.Result = true;
                }
                else
                {
                    CommunicationManagerModbus manager = (CommunicationManagerModbus)_CommunicationManager;
                    manager.RequestComState = CommunicationManagerModbus.eComState.GetHwSwData1;
                }
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }
        
        #endregion management of configuration control


        #region management of indicator commands

        /// <summary>
        /// Queues a zero through the base-state request shared by both manager types. Result tells
        /// the caller whether the request was accepted.
        /// </summary>
        private void ManageZero()
        {
            if (IsCommandAllowed())
            {
                _CommunicationManager.SetRequestBaseState(BaseCommunicationManager.eBaseComState.ZeroScale);
                _CommunicationManager.Result = true;
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        /// <summary>
        /// Queues a tare the same way ManageZero queues a zero, through the shared base-state
        /// request.
        /// </summary>
        private void ManageTare()
        {
            if (IsCommandAllowed())
            {
                _CommunicationManager.SetRequestBaseState(BaseCommunicationManager.eBaseComState.TareScale);
                _CommunicationManager.Result = true;
            }
            else
            {
                _CommunicationManager.Result = false;
            }
        }

        #endregion management of indicator commands


        #region management of communication

        /// <summary>
        /// Can be called from outside the UI thread, so it marshals through _SetConnectionState.
        /// Invoke blocks the caller until the UI update has run, so label and displays are current
        /// when it returns.
        /// </summary>
        private void SetConnectionState(BaseCommunicationManager.eConnectionState state, bool as_disconnected = false)
        {
            if (InvokeRequired)
            {
                Invoke((Delegate)_SetConnectionState, new object[] { state, as_disconnected });
                return;
            }
            SetConnectionStateExe(state, as_disconnected);
        }

        /// <summary>
        /// Colours the connection label for the state and disables the weight controls for each
        /// non-connected state. For any non-connected state, or when as_disconnected is set, it
        /// then blanks every readout and clears the pending calibration and equalization requests.
        /// </summary>
        private void SetConnectionStateExe(BaseCommunicationManager.eConnectionState state, bool as_disconnected = false)
        {
            switch (state)
            {
            case BaseCommunicationManager.eConnectionState.Disconnected:
                lblConnectionState.BackColor = Color.DarkGray;
                SetWeightControlsEnable(false, true, true);
                break;
            case BaseCommunicationManager.eConnectionState.PortError:
                lblConnectionState.BackColor = Color.Red;
                SetWeightControlsEnable(false, true, true);
                break;
            case BaseCommunicationManager.eConnectionState.NoDevice:
                lblConnectionState.BackColor = Color.Yellow;
                SetWeightControlsEnable(false, true, true);
                break;
            case BaseCommunicationManager.eConnectionState.Connected:
                // Connected only changes the label colour here; this method does not re-enable the
                // weight controls.
                lblConnectionState.BackColor = Color.FromArgb(255, Color.FromArgb(38986));
                break;
            }
            // as_disconnected lets tmrCom_Tick show a connected label for an indicator in an
            // unmanageable Modbus state while still blanking its readings.
            if (state != BaseCommunicationManager.eConnectionState.Connected || as_disconnected)
            {
                ShowWeight("", TallaLin.Scale.eZeroStatus.ZERO_NOT_REQUESTED, TallaLin.Scale.eTareStatus.TARE_ABORTED, TallaLin.Scale.eTaremode.FirstMode, true, null, UWeight.eStatus.Ok);
                ShowTare("");
                ShowGross("");
                ShowUnit("");

                ShowScaleStatus(null);

                // Covers the tools linked in the first five slots. The last ShowCover argument is
                // !as_disconnected, so a truly disconnected state and an unmanageable connected
                // one differ only in that flag.
                for (eTool i = eTool.First; (int)i < 5; i++)
                {
                    if (_ToolItems[(int)i].LinkedTool != null)
                    {
                        UTool tool = (UTool)_ToolItems[(int)i].LinkedTool;
                        ShowCover(tool, false, false, !as_disconnected);
                    }
                }

                SwhoCalibrationStatus(TallaLin.Scale.eCalibStatus.Idle);
                // A locked progress bar keeps its value so a connection change does not reset it.
                if (!_ProgressBarLocked)
                {
                    ProgressValue(0);
                }
                // Resets every pending calibration and equalization request so none is carried
                // into the next connection.
                _RequestAdcpoint = 0;
                _ReadingAdcPoint = -1;
                _RequestCancelCalib = false;
                _RequestEndCalib = false;
                _RequestTheoreticalCalib = false;
                _RequestStoreLoads = false;
                _RequestStartEqualization = false;
                _RequestChannelEqualization = false;
                _RequestEqualizationCancel = false;
                _RequestClearEqualization = false;

                // If the analysis tool had requested a capture, it is told the capture stopped.
                // Each level is null-checked because a capture may never have been configured.
                if (_CaptureSettings != null)
                {
                    if (_CaptureSettings.CaptureRequestObj != null)
                    {
                        if (_CaptureSettings.CaptureRequestObj == _ToolItems[(int)eTool.Analysis].LinkedTool)
                        {
                            ((UAnalysis)_ToolItems[(int)eTool.Analysis].LinkedTool).CaptureStopped();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to whichever manager is current, so the answer follows the manager last
        /// created.
        /// </summary>
        private bool IsCommandAllowed()
        {
            return _CommunicationManager.IsCommandAllowed();
        }

        /// <summary>
        /// Drives the link. A port change or offline mode stops the timer and prepares the device
        /// for closing. WaitStart closes the device and invalidates both device and manager so the
        /// next tick reopens. Otherwise the timer is paused, the reboot question is handled, and
        /// the port is either opened or the manager advanced, before the timer is re-enabled.
        /// </summary>
        private void tmrCom_Tick(object sender, EventArgs e)
        {
            if (_ChangePort)
            {
                // Returning with tmrCom disabled stops polling until something enables the timer
                // again.
                _ChangePort = false;
                tmrCom.Enabled = false;
                _CommunicationDevice.PrepareForClosing();
                return;
            }
            if (_WorkOffLine)
            {
                tmrCom.Enabled = false;
                _CommunicationDevice.PrepareForClosing();
                return;
            }
            // The timer stays enabled here and slows to 1000 ms. The next tick sees an Invalid
            // device type and tries to reopen the port.
            if (_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.WaitStart))
            {
                _CommunicationDevice.CloseDevice();
                _CommunicationDevice.DeviceType = CommunicationDevice.eDeviceType.Invalid;
                _CommunicationManager.SetBaseState(BaseCommunicationManager.eBaseComState.Invalid);
                tmrCom.Interval = 1000;
                return;
            }

            // Disabling first stops the timer re-entering this handler while the modal MessageBox
            // pumps messages or while the two-second sleep below blocks.
            tmrCom.Enabled = false;
            // Ask requires the Modbus manager. Yes moves it to RebootIndicator and sets Reset. No
            // sets Skip and goes straight to GetHwSwData1.
            if (_AskReset == eAskReset.Ask)
            {
                CommunicationManagerModbus manager = (CommunicationManagerModbus)_CommunicationManager;
                if (MessageBox.Show(_Dictionary.Text("ASK_REBOOT_INDICATOR", "To properly work the indicator should be reboothed. Reboot it?|(If the communication port is not the USB one be sure to have USB protocol set different from Modbus)"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _AskReset = eAskReset.Reset;
                    manager.ComState = CommunicationManagerModbus.eComState.RebootIndicator;
                }
                else
                {
                    _AskReset = eAskReset.Skip;
                    manager.ComState = CommunicationManagerModbus.eComState.GetHwSwData1;
                }
            }
            else if (_AskReset == eAskReset.Reset)
            {
                // On the tick after a reboot request, the manager restarts at GetHwSwData1. The
                // sleep blocks the UI thread for two seconds first, giving the indicator time
                // before the first request.
                _AskReset = eAskReset.No;
                CommunicationManagerModbus manager = (CommunicationManagerModbus)_CommunicationManager;
                manager.ComState = CommunicationManagerModbus.eComState.GetHwSwData1;
                Thread.Sleep(2000);
            }
            // With no device open, a serial port is opened only when a port name is configured. An
            // empty or null name does nothing, and the timer is re-enabled to check again on the
            // next tick.
            if (_CommunicationDevice.DeviceType == CommunicationDevice.eDeviceType.Invalid)
            {
                if (_Configuration.PortName != null && _Configuration.PortName != "")
                {
                    _CommunicationDevice.DeviceType = CommunicationDevice.eDeviceType.Serial;
                    // The serial line is fixed at 9600 baud, no parity, 8 data bits and one stop
                    // bit.
                    _CommunicationDevice.SetSerialParameters(_Configuration.PortName, 9600, Parity.None, 8, StopBits.One, 1000);
                    _CommunicationDevice.OpenDevice(_LogEnable, Application.StartupPath + @"\Log");
                    CommunicationDevice.eDeviceState device_state = _CommunicationDevice.DeviceState;
                    switch (device_state)
                    {
                    // The label shows NoDevice until ManageCom reports the indicator connected.
                    // Each successful open starts over with a new WWS protocol and a
                    // CommunicationManager at Connect, with no queued request.
                    case CommunicationDevice.eDeviceState.Open:
                        SetConnectionState(BaseCommunicationManager.eConnectionState.NoDevice);
                        _CommunicationDevice.ReceivedDataType = CommunicationDevice.eReceivedDataType.ByteArray;
                        // Removing each handler before adding it keeps exactly one subscription
                        // per event, however many times the port is reopened on the same device
                        // object.
                        _CommunicationDevice.ReceivedDataAsString -= new CommunicationDevice.ReceivedDataAsStringDelegate(_CommunicationDevice_ReceivedDataAsString);
                        _CommunicationDevice.ReceivedDataAsString += new CommunicationDevice.ReceivedDataAsStringDelegate(_CommunicationDevice_ReceivedDataAsString);
                        _CommunicationDevice.ReceivedDataAsByteArray -= new CommunicationDevice.ReceivedDataAsByteArrayDelegate(_CommunicationDevice_ReceivedDataAsByteArray);
                        _CommunicationDevice.ReceivedDataAsByteArray += new CommunicationDevice.ReceivedDataAsByteArrayDelegate(_CommunicationDevice_ReceivedDataAsByteArray);
                        _Protocol = new ProtocolWWS(_Configuration.Id, null, new byte[] { 13, 10 });
                        _CommunicationManager = new CommunicationManager();
                        CommunicationManager manager = (CommunicationManager)_CommunicationManager;
                        manager.ComState = CommunicationManager.eComState.Connect;
                        manager.NextState = CommunicationManager.eComState.Invalid;
                        manager.RequestComState = CommunicationManager.eComState.Invalid;
                        // _TxPhase and _Retry are reset so the first exchange on the new port
                        // starts from a clean state.
                        _TxPhase = true;
                        _Retry = 0;
                        // Once the port is open, polling runs every 100 ms.
                        tmrCom.Interval = 100;
                        break;
                    // DeviceType stays Serial after a failed open. The next tick takes the else
                    // branch, sees Error, sets Invalid and 500 ms, and the tick after that retries
                    // the open.
                    case CommunicationDevice.eDeviceState.Error:
                        SetConnectionState(BaseCommunicationManager.eConnectionState.PortError);
                        break;
                    case CommunicationDevice.eDeviceState.Closed:
                        SetConnectionState(BaseCommunicationManager.eConnectionState.Disconnected);
                        break;
                    }
                }
            }
            else
            {
                // With a device in use, only an open port is advanced. A closed port shows
                // Disconnected but keeps its device type. An error also resets the type to Invalid
                // so the port is reopened.
                bool cont_rx = false;
                switch (_CommunicationDevice.DeviceState)
                {
                case CommunicationDevice.eDeviceState.Open:
                    cont_rx = true;
                    break;
                case CommunicationDevice.eDeviceState.Closed:
                    tmrCom.Interval = 500;
                    SetConnectionState(BaseCommunicationManager.eConnectionState.Disconnected);
                    break;
                case CommunicationDevice.eDeviceState.Error:
                    tmrCom.Interval = 500;
                    SetConnectionState(BaseCommunicationManager.eConnectionState.PortError);
                    _CommunicationDevice.DeviceType = CommunicationDevice.eDeviceType.Invalid;
                    break;
                }
                if (cont_rx)
                {
                    // After ManageCom, _DeviceConnected selects the label state for this tick.
                    ManageCom();
                    if (_DeviceConnected)
                    {
                        bool as_disconnected = false;
                        // A Modbus indicator in an unmanageable hardware or firmware state is
                        // shown as connected but with its readings blanked.
                        if (_CommunicationManager.GetType() == typeof(CommunicationManagerModbus))
                        {
                            CommunicationManagerModbus manager = (CommunicationManagerModbus)_CommunicationManager;
                            if (manager.ComState == CommunicationManagerModbus.eComState.UnmanageableIndicator || manager.ComState == CommunicationManagerModbus.eComState.UnmanageableFwRelease)
                            {
                                as_disconnected = true;
                            }
                        }
                        SetConnectionState(BaseCommunicationManager.eConnectionState.Connected, as_disconnected);
                    }
                    else
                    {
                        SetConnectionState(BaseCommunicationManager.eConnectionState.Disconnected);
                    }
                }
            }
            // Every path that reaches this point re-enables the timer, including the
            // empty-port-name case.
            tmrCom.Enabled = true;
        }

        /// <summary>
        /// For byte data, the receive time is recorded whenever a protocol exists. The bytes reach
        /// the protocol only outside continuous reception, so in ContRx only the timestamp moves.
        /// </summary>
        private void _CommunicationDevice_ReceivedDataAsByteArray(object sender, byte[] data)
        {
            if (_Protocol != null)
            {
                _LastRxTime = DateTime.Now;
                if (!_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.ContRx))
                {
                    _Protocol.Receive(data, data.Length);
                }
            }
        }

        /// <summary>
        /// String data is kept only in continuous reception, appended to _AdcDataStr; in every
        /// other state it is dropped.
        /// </summary>
        private void _CommunicationDevice_ReceivedDataAsString(object sender, string data)
        {
            if (_CommunicationManager.IsBaseState(BaseCommunicationManager.eBaseComState.ContRx))
            {
                _AdcDataStr += data;
            }
        }

        #endregion management of communication


        #region management of progress bar

        /// <summary>
        /// Marshals to the UI thread when needed. Callers pass a percentage, normally 0 to 100.
        /// </summary>
        private void ProgressValue(double value)
        {
            if (InvokeRequired)
            {
                Invoke(new ProgressValueDelegate(ProgressValue), value);
                return;
            }
            pgbProgress.Percentage = value;
        }

        /// <summary>
        /// Sets the progress bar for the Modbus manager and does nothing for other managers. Setup
        /// transfers show bytes done over the setup size. Ordinals 0 to 23 form the configuration
        /// read, counted by position. Other states use a table keyed on the active flow. After
        /// reaching 100 %, updates pause for just over one second so the full bar stays visible.
        /// </summary>
        private void ManageProgressBarModbus()
        {
            if (_CommunicationManager.GetType() != typeof(CommunicationManagerModbus))
            {
                return;
            }
            if (_ProgressBarWait)
            {
                // The hold ends on the first call more than one second after the bar reached 100.
                if (DateTime.Now.Subtract(_ProgressBarWaitTime).TotalSeconds > 1)
                {
                    _ProgressBarWait = false;
                }
                else
                {
                    return;
                }
            }

            CommunicationManagerModbus manager = (CommunicationManagerModbus)_CommunicationManager;
            if (manager.ComState == CommunicationManagerModbus.eComState.ReceiveSetup || manager.ComState == CommunicationManagerModbus.eComState.SendSetup)
            {
                // Example: 512 of 2048 bytes gives 0.25, and adding 0.5 rounds 25.0 to 25. A
                // written size beyond SetupSize is capped at 100.
                double ratio = (double)_SetupReadWrittenSize / (double)_Scale.SetupSize;
                int percentage = (int)(ratio * 100 + 0.5);
                if (percentage > 100)
                {
                    percentage = 100;
                }
                ProgressValue(percentage);
            }
            else if ((int)manager.ComState >= 0 && (int)manager.ComState < 24)
            {
                // States 0 to 5 are counted against 30. Past state 5 a multi-platform scale uses 6
                // + 6 * PlatformsNum, so 2 platforms give 18. A single platform uses 11, plus 2
                // with several channels and 1 more for digital channels.
                int number = 2 * 15;
                int count = 0;
                if ((int)manager.ComState > 5)
                {
                    if (_Scale.PlatformsNum > 1)
                    {
                        number = 2*3 + 6 * _Scale.PlatformsNum;
                    }
                    else
                    {
                        number = 11;
                        if (_Scale.ChannelsNum > 1)
                        {
                            number += 2;    // 2 geographical
                        }
                        if(_Scale.ChannelsType == TallaLin.Scale.eChannelsType.Digital)
                        {
                            number += 1;    // 1 geographical
                        }
                    }
                }

                // Ordinals up to 7 count as themselves. Ordinals 8 to 20 count 6 + (ordinal - 8) +
                // 6 * CurrentPlatform, so ordinal 10 on platform 1 gives 14 of 18, about 77.8 %.
                // Other ordinals up to 23 that are neither named state keep count 0.
                if ((int)manager.ComState <= 7)
                {
                    count = (int)manager.ComState;
                }
                else if ((int)manager.ComState < 21)
                {
                    count = 6 + ((int)manager.ComState - 8) + 6 * _Scale.CurrentPlatform;
                }
                else if (manager.ComState == CommunicationManagerModbus.eComState.GetEqualization)
                {
                    count = 9;
                }
                else if (manager.ComState == CommunicationManagerModbus.eComState.GetDisplacementConfig)
                {
                    count = 13;
                }
                double ratio = (double)count/ (double)number;
                ratio *= 100;
                // _LastProgressStep is cleared here as in the WWS routine, though only that
                // routine reads it.
                _LastProgressStep = 0;
                ProgressValue(ratio);
                // Hitting 100 starts the hold tested at the top of this method.
                if (ratio >= 100)
                {
                    _ProgressBarWait = true;
                    _ProgressBarWaitTime = DateTime.Now;
                }
            }
            else
            {
                // States that compute a fraction set found. Those that set the bar directly do
                // not, and any state not listed leaves the bar unchanged.
                double ratio = 0;
                int number = 0;
                int count = 0;
                bool found = false;
                switch(manager.ComState)
                {
                case CommunicationManagerModbus.eComState.SelectPlatformForFilters:
                    ProgressValue(50);
                    break;
                case CommunicationManagerModbus.eComState.GetFiltersOnly:
                    ProgressValue(100);
                    _ProgressBarWait = true;
                    _ProgressBarWaitTime = DateTime.Now;
                    break;
                case CommunicationManagerModbus.eComState.SelectPlatformForFiltersWrite:
                    number = 5;
                    count = 1;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SetFiltersOnly:
                    number = 5;
                    count = 2;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SetRateAtFilter:
                    number = 5;
                    count = 3;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SaveCalibForRateAtFilter:
                    number = 5;
                    count = 4;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.CalibSavedForRateAtFilter:
                    number = 5;
                    count = 5;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.GetCalibration:
                case CommunicationManagerModbus.eComState.GetWeights:
                case CommunicationManagerModbus.eComState.UnmanageableIndicator:
                case CommunicationManagerModbus.eComState.UnmanageableFwRelease:
                    ProgressValue(0);
                    break;
                case CommunicationManagerModbus.eComState.SetOperativeMode:
                    // A full configuration write has two fixed steps plus six per platform, offset
                    // by CurrentPlatform * 6. For 2 platforms with CurrentPlatform 1,
                    // SetCalibration gives 2 + 6 + 3 = 11 of 14, about 78.6 %.
                    number = 2 + 6*_Scale.PlatformsNum;
                    count = 1;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.WaitAfterOpModeSetting:
                    number = 2 + 6 * _Scale.PlatformsNum;
                    count = 2;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SelectPlatformForWrite:
                    number = 2 + 6 * _Scale.PlatformsNum;
                    count = 2 + _Scale.CurrentPlatform * 6 + 1;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SetMetrologic:
                    number = 2 + 6 * _Scale.PlatformsNum;
                    count = 2 + _Scale.CurrentPlatform * 6 + 2;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SetCalibration:
                    number = 2 + 6 * _Scale.PlatformsNum;
                    count = 2 + _Scale.CurrentPlatform * 6 + 3;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SaveCalib:
                    // The save steps serve three flows, tested in this order: single-scale setting
                    // (6 steps), end of calibration (3 steps), and the full per-platform write.
                    if(_SingleScaleSetting)
                    {
                        number = 6;
                        count = 4;
                    }
                    else if (_RequestEndCalib)
                    {
                        number = 3;
                        count = 1;
                    }
                    else
                    {
                        number = 2 + 6 * _Scale.PlatformsNum;
                        count = 2 + _Scale.CurrentPlatform * 6 + 4;
                    }
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.CalibSaved:
                    if (_SingleScaleSetting)
                    {
                        number = 6;
                        count = 5;
                    }
                    else if (_RequestEndCalib)
                    {
                        number = 3;
                        count = 2;
                    }
                    else
                    {
                        number = 2 + 6 * _Scale.PlatformsNum;
                        count = 2 + _Scale.CurrentPlatform * 6 + 5;
                    }
                    found = true;
                    break;
                // GetCalibStatus counts only while ending a calibration, where it is the last of 3
                // steps. Otherwise found stays false and the bar is left alone.
                case CommunicationManagerModbus.eComState.GetCalibStatus:
                    if (_RequestEndCalib)
                    {
                        number = 3;
                        count = 3;
                        found = true;
                    }
                    break;
                case CommunicationManagerModbus.eComState.CheckCalib:
                    if (_SingleScaleSetting)
                    {
                        number = 6;
                        count = 6;
                    }
                    else
                    {
                        number = 2 + 6 * _Scale.PlatformsNum;
                        count = 2 + _Scale.CurrentPlatform * 6 + 6;
                    }
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SetOperativeModeOnly:
                    number = 2;
                    count = 1;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.WaitAfterOpModeSettingOnly:
                    number = 2;
                    count = 2;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.StartScaleCalib:
                    number = 6;
                    count = 1;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SelectPlatformForWriteCalib:
                    if (_SingleScaleSetting)
                    {
                        number = 6;
                        count = 1;
                    }
                    else
                    {
                        number = 6;
                        count = 2;
                    }
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SetMetrologicForCalib:
                    if (_SingleScaleSetting)
                    {
                        number = 6;
                        count = 2;
                    }
                    else
                    {
                        number = 6;
                        count = 3;
                    }
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.SetCalibrationForCalib:
                    if (_SingleScaleSetting)
                    {
                        number = 6;
                        count = 3;
                    }
                    else
                    {
                        number = 6;
                        count = 4;
                    }
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.ChangeScale:
                    number = 6;
                    count = 5;
                    found = true;
                    break;
                case CommunicationManagerModbus.eComState.ChangedScale:
                    number = 6;
                    count = 6;
                    found = true;
                    break;
                }

                if (found)
                {
                    ratio = (double)count / (double)number;
                    ratio *= 100;
                    ProgressValue(ratio);
                }
            }
            // Every call stores the state ordinal in _LastProgressState, whichever branch ran.
            _LastProgressState = (int)manager.ComState;

        }

        /// <summary>
        /// Sets the progress bar for the WWS manager and does nothing for other managers. Outside
        /// the linear command range, each filter-related state is placed by hand as sub_step over
        /// total. Totals are three fixed commands plus Config.MAX_FILTERS filter steps and one more
        /// for reading, or three plus twice MAX_FILTERS for sending. Check-settings sequences add
        /// one step.
        /// </summary>
        private void ManageProgressBarWwsWrje()
        {
            if (_CommunicationManager.GetType() != typeof(CommunicationManager))
            {
                return;
            }
            CommunicationManager manager = (CommunicationManager)_CommunicationManager;
            // Commands in this ordinal range are a linear sequence, so the percentage is the
            // state's ordinal over the ordinal of GetMulRange. A state halfway along shows 50, and
            // any step past GetMulRange is held at 100.
            if (manager.ComState >= CommunicationManager.eComState.Connect && manager.ComState <= CommunicationManager.eComState.GetMulRange)
            {
                int current_step = (int)manager.ComState;
                // A protocol switch has no place of its own in the sequence, so the bar shows the
                // state the switch will resume with.
                if (manager.ComState == CommunicationManager.eComState.SwitchingProt)
                {
                    current_step = (int)manager.NextState;
                }
                int number_of_steps = (int)CommunicationManager.eComState.GetMulRange;
                double dratio = 0;
                if (current_step <= number_of_steps)
                {
                    dratio = (double)current_step / (double)number_of_steps;
                }
                else
                {
                    dratio = 1.0;
                }
                dratio *= 100;
                // Clearing _LastProgressStep makes a later filter send start counting from one.
                _LastProgressStep = 0;
                ProgressValue(dratio);
            }
            else
            {
                // If sub_step or total stays 0, as for any unlisted state, ratio stays 0 and the
                // bar drops to 0.
                double ratio = 0;
                int sub_step = 0;
                int total = 0;

                switch (manager.ComState)
                {
                // GetRate is step 1 of 3 + MAX_FILTERS + 1 when reading filters, and one more step
                // in the total when reading check settings.
                case CommunicationManager.eComState.GetRateWWSProt:
                    sub_step = 0+1;
                    total = 3               // GetRate, GetAlpha, SetScalePlatform
                             + Config.MAX_FILTERS
                             + 1;           // SetScalePlatform
                    if(_StatesSequence!=null && _StatesSequence.Id == SEQUENCE_GET_CHECKSETTINGS)
                    {
                        total += 1;
                    }
                    break;
                case CommunicationManager.eComState.GetAlphaTrimmedFilterWWSProt:
                    sub_step = 1+1;
                    total = 3               // GetRate, GetAlpha, SetScalePlatform
                             + Config.MAX_FILTERS
                             + 1;           // SetScalePlatform
                    if (_StatesSequence != null && _StatesSequence.Id == SEQUENCE_GET_CHECKSETTINGS)
                    {
                        total += 1;
                    }
                    break;
                // At the start of the check-settings read, this is the only step, so it shows 1 of
                // 1, that is 100 %.
                case CommunicationManager.eComState.GetNumStoredAdcFilters:
                case CommunicationManager.eComState.GetNumStoredCheckFilters:
                    if (_StatesSequence != null && _StatesSequence.Id == SEQUENCE_GET_STARTING_CHECKSETTINGS)
                    {
                        sub_step = 0 + 1;
                        total = 1;
                    }
                    else
                    {
                        sub_step = 2 + 1;
                        total = 3                   // GetRate, GetAlpha, SetScalePlatform
                             + Config.MAX_FILTERS // GetStoredAdcFilters or GetStoredCheckFilters
                             + 1;                   // SetScalePlatform
                    }
                    break;
                case CommunicationManager.eComState.GetStoredAdcFilters:
                case CommunicationManager.eComState.GetStoredCheckFilters:
                    if (_StatesSequence != null && _StatesSequence.Id == SEQUENCE_GET_STARTING_CHECKSETTINGS)
                    {
                        sub_step = 0 + 1;
                        total = 1 + Config.MAX_FILTERS;
                    }
                    else
                    {
                        // The step sits after the three fixed reads and the filters already read,
                        // plus one.
                        sub_step = _Scale.NumAdcFilters + 3 + 1;
                        total = 3 // GetRate, GetAlpha, SetScalePlatform
                             + Config.MAX_FILTERS // GetStoredAdcFilters or GetStoredCheckFilters
                             + 1;                   // SetScalePlatform
                        if (_StatesSequence != null && _StatesSequence.Id == SEQUENCE_GET_CHECKSETTINGS)
                        {
                            total += 1;
                        }
                    }
                    break;
                case CommunicationManager.eComState.GetCheckSettings:
                    if (_StatesSequence != null && _StatesSequence.Id == SEQUENCE_GET_STARTING_CHECKSETTINGS)
                    {
                        sub_step = 1 + 1;
                        total = 1
                                + Config.MAX_FILTERS;
                    }
                    else
                    {
                        sub_step = 7 + 1;
                        total = 3           // GetRate, GetAlpha, SetScalePlatform
                                 + Config.MAX_FILTERS
                                 + 1            // Announcement
                                 + 1;           // SetScalePlatform
                    }
                    break;
                case CommunicationManager.eComState.GetWeightWWSProt:
                    // Reaching the weight read straight after a filter or check read marks that
                    // read complete: sub_step equals total, giving 100 %. After any other state
                    // both stay 0 and the bar shows 0.
                    CommunicationManager.eComState last_state = (CommunicationManager.eComState)_LastProgressState;
                    if (last_state == CommunicationManager.eComState.GetNumStoredAdcFilters ||
                        last_state == CommunicationManager.eComState.GetStoredAdcFilters ||
                        last_state == CommunicationManager.eComState.GetCheckSettings)
                    {
                        total = 3
                                + Config.MAX_FILTERS
                                + 1;
                        if(last_state == CommunicationManager.eComState.GetCheckSettings)
                        {
                            total += 1;             // Announcement for check filters
                        }
                        sub_step = total;
                    }
                    break;
                case CommunicationManager.eComState.SetRateWWSProt:
                    sub_step = 0+1;
                    total = 3 + 2 * Config.MAX_FILTERS;
                    if(_StatesSequence!=null && _StatesSequence.Id == SEQUENCE_SEND_CHECKSETTINGS)
                    {
                        total += 1;
                    }
                    break;
                case CommunicationManager.eComState.RemoveAdcFilters:
                case CommunicationManager.eComState.RemoveCheckFilters:
                    // Each call while removing advances one step past the value stored at the end
                    // of the previous call. After SetRateWWSProt stores 1, the first call gives 2
                    // and the next 3.
                    sub_step = _LastProgressStep + 1;
                    total = 3 + 2 * Config.MAX_FILTERS;
                    if (_StatesSequence != null && _StatesSequence.Id == SEQUENCE_SEND_CHECKSETTINGS)
                    {
                        total += 1;
                    }
                    break;
                case CommunicationManager.eComState.SetAlphaTrimmedFilterWWSProt:
                    if(_StatesSequence!=null && _StatesSequence.Id == SEQUENCE_SEND_CHECKSETTINGS)
                    {
                        // In the check-settings send, the alpha filter is step 9 on a total one
                        // larger than the plain filter send.
                        sub_step = 0 + 1 + 8;
                        total = 4 + 2 * Config.MAX_FILTERS;
                    }
                    else
                    {
                        sub_step= 4 + 1;
                        total = 3 + 2 * Config.MAX_FILTERS;
                    }
                    break;
                case CommunicationManager.eComState.SendStoredAdcFilters:
                    // Sending stored filters keeps advancing one step per call from the last
                    // stored step.
                    sub_step = _LastProgressStep + 1;
                    total = 3 + 2 * Config.MAX_FILTERS;
                    break;
                case CommunicationManager.eComState.SendStoreCheckcFilters:
                    sub_step = _LastProgressStep + 1;
                    total = 4 + 2 * Config.MAX_FILTERS;
                    break;
                // In a plain send, building the filters is the final step and shows 100 %. In a
                // check-settings send it is step 8 and SetCheckSettings completes the bar.
                case CommunicationManager.eComState.SendBuildFilters:
                    if(_StatesSequence!=null && _StatesSequence.Id == SEQUENCE_SEND_CHECKSETTINGS)
                    {
                        total = 4 + 2 * Config.MAX_FILTERS;
                        sub_step = 8;
                    }
                    else
                    {
                        total = 3 + 2 * Config.MAX_FILTERS;
                        sub_step = total;
                    }
                    break;
                case CommunicationManager.eComState.SetCheckSettings:
                    total = 4 + 2 * Config.MAX_FILTERS;
                    sub_step = total;
                    break;
                }
                if(sub_step > 0 && total>0)
                {
                    ratio = (double)sub_step / (double)total;
                    ratio *= 100;
                    if (ratio > 100)
                    {
                        ratio = 100;
                    }
                }
                // An unlisted state stores 0, so the next remove or send count starts again from
                // 1.
                _LastProgressStep = sub_step;
                ProgressValue(ratio);
            }
            _LastProgressState = (int)manager.ComState;
        }

        #endregion management of progress bar

        #region management of scale

        /// <summary>
        /// Fills the release and device labels on the UI thread, or "-" when the argument is null.
        /// Otherwise the text comes from _Scale.FwReleaseData, and the argument is used only for
        /// the null test.
        /// </summary>
        private void ShowRelease(Scale.FwRelease fwrelease)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowReleaseDelegate(ShowRelease), new object[] { fwrelease });
                return;
            }

            string dev_text = "-";
            string rel_text = "-";
            if (fwrelease != null)
            {
                rel_text = _Scale.FwReleaseData.FormattedRelease();
                dev_text = _Scale.FwReleaseData.Device;
            }
            lblReleaseValue.Text = rel_text;
            lblDeviceValue.Text = dev_text;
        }

        /// <summary>
        /// Writes the serial number label, marshalling to the UI thread when needed.
        /// </summary>
        private void ShowSerialNo(string serialno)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowSerialNoDelegate(ShowSerialNo), new object[] { serialno });
                return;
            }
            lblSNValue.Text = serialno;
        }

        /// <summary>
        /// Calls the weight control directly without Invoke, so it must be called on the UI thread.
        /// </summary>
        private void ShowLegalScale(bool value)
        {
            uctWeight.SetLegal(value);
        }

        #endregion management of scale
    }
}
