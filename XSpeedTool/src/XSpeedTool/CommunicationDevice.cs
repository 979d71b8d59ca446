/*
 * Wraps a serial port so the rest of the program can open it from stored settings, send text or
 * bytes, and receive data through events as either strings or bytes. Settings go in first through
 * SetSerialParameters. OpenDevice then builds and opens the port and, when asked, starts a
 * per-session hex log that both the send and receive paths append to. Incoming data flows from the
 * port's DataReceived handler, or a polling thread on Mono, to the ReceivedDataAsString or
 * ReceivedDataAsByteArray event. Each Send first reopens a port that has dropped, and
 * PrepareForClosing starts a timer that mutes reception, closes the port a few ticks later and
 * raises ClosedDevice.
 */
using System;
using System.Text;

using System.IO.Ports;
using System.Net;
using System.Timers;
using System.IO;
using System.Xml.Serialization;

namespace XSpeedTool
{
    public class CommunicationDevice
    {
        /// <summary>
        /// Only Serial is acted on by OpenDevice, CloseDevice and the Send overloads. Every other
        /// value falls to their default branch, so opening returns false and sending returns false.
        /// </summary>
        public enum eDeviceType
        {
            Invalid,
            Serial,
            TcpClient,
            UdpClient,
            EthernetFieldbus,

        }

        /// <summary>
        /// Closed is set by the constructor and by CloseDevice, and Open only after a successful
        /// port open. Error follows any caught failure in opening, receiving or sending, and stays
        /// until CloseDevice or a successful OpenDevice replaces it.
        /// </summary>
        public enum eDeviceState
        {
            Closed,
            Error,
            Open,
        }

        /// <summary>
        /// Chooses which event the receive handler raises, and only ByteArray mode writes received
        /// data to the log. A new instance starts in String mode, the field's default value.
        /// </summary>
        public enum eReceivedDataType
        {
            String,
            ByteArray,
        }

        public delegate void ReceivedDataAsByteArrayDelegate( object sender, byte[] data );
        public delegate void ReceivedDataAsStringDelegate( object sender, string data );
        public delegate void ClosedDeviceDelegate( object sender );

        private eDeviceType _DeviceType;
        private eDeviceState _DeviceState;
        private eReceivedDataType _ReceivedDataType;
        /// <summary>
        /// Null until OpenDevice succeeds, and set back to null when opening fails or when
        /// CloseDevice closes an open port; the methods below test it before touching the port.
        /// </summary>
        private SerialPort _SerialPort;
        private string _PortName;
        private int _BaudRate;
        private Parity _Parity;
        private int _DataBits;
        private StopBits _StopBits;
        /// <summary>
        /// Used in milliseconds for both the ReadTimeout and the WriteTimeout of the port.
        /// </summary>
        private int _ReadWriteTimeout;
        /// <summary>
        /// Kept together with _LogPath so CheckSerialDevice can reopen the port with the same
        /// logging choice.
        /// </summary>
        private bool _LogEnabled;
        private string _LogPath;
        /// <summary>
        /// Empty when the log file could not be created, which StoreLog treats as logging off.
        /// </summary>
        private string _LogFile;
        private DateTime _LogStartTime;
        /// <summary>
        /// Time of the last logged transfer; a gap of more than a second starts a new block in the
        /// log.
        /// </summary>
        private DateTime _LogLastStoreTime;

        private IPEndPoint _ServerIP;
        private int _ServerPort;

        /// <summary>
        /// Holds the most recent caught exception. It is never cleared, so it may describe an
        /// earlier failure.
        /// </summary>
        private Exception _LastException;

        /// <summary>
        /// Zero while receiving normally. PrepareForClosing sets it to 1 and each 250 ms timer tick
        /// adds one, and any value above zero makes the receive handler drop incoming data.
        /// </summary>
        private int _Stopping;
        private System.Timers.Timer _TimerClose;

        public event ReceivedDataAsByteArrayDelegate ReceivedDataAsByteArray;
        public event ReceivedDataAsStringDelegate ReceivedDataAsString;
        public event ClosedDeviceDelegate ClosedDevice;

        /// <summary>
        /// Starts Closed with an Invalid type, so OpenDevice does nothing until DeviceType is set.
        /// </summary>
        public CommunicationDevice()
        {
            _DeviceState = eDeviceState.Closed;
            _DeviceType = eDeviceType.Invalid;
        }

        public eDeviceType DeviceType
        {
            get { return _DeviceType; }
            set { _DeviceType = value; }
        }

        public eDeviceState DeviceState
        {
            get { return _DeviceState; }
        }

        public eReceivedDataType ReceivedDataType
        {
            get { return _ReceivedDataType; }
            set { _ReceivedDataType = value; }
        }

        public Exception LastException
        {
            get { return _LastException; }
        }

        /// <summary>
        /// Only stores the values. They reach the port when OpenDevice creates it, so calling this
        /// on an open device changes nothing until the next open.
        /// </summary>
        public void SetSerialParameters( string portname, int baudrate, Parity parity, int databits, StopBits stopbits, int readwrite_timeout )
        {
            _PortName = portname;
            _BaudRate = baudrate;
            _Parity = parity;
            _DataBits = databits;
            _StopBits = stopbits;
            _ReadWriteTimeout = readwrite_timeout;
        }

        /// <summary>
        /// Applies only to an existing port. With no port, or with a non-serial type, neither the
        /// port nor the stored rate changes, so a rate for the next open has to go through
        /// SetSerialParameters.
        /// </summary>
        public void SetSerialBaudRate( int baudrate )
        {
            if ( _DeviceType == eDeviceType.Serial && _SerialPort != null )
            {
                _SerialPort.BaudRate = baudrate;
                _BaudRate = baudrate;
            }
        }

        /// <summary>
        /// Reads the rate from the live port object rather than the stored setting, and returns 0
        /// when there is no port.
        /// </summary>
        public int GetSerialBaudrate()
        {
            if (_DeviceType == eDeviceType.Serial && _SerialPort != null)
            {
                return _SerialPort.BaudRate;
            }
            else
            {
                return 0;
            }
        }

        public void SetNetworkDevieParameters( IPEndPoint serverIP, int serverport )
        {
            _ServerIP = serverIP;
            _ServerPort = serverport;
        }

        /// <summary>
        /// Returns true only for the Serial type when the port opened; any other type returns false
        /// without touching state. A failed open leaves _SerialPort null, the state at Error and
        /// the exception in LastException.
        /// </summary>
        public bool OpenDevice( bool log_enable, string log_path )
        {
            bool ret = false;

            switch ( _DeviceType )
            {
                case eDeviceType.Serial:
                    {
                        try
                        {
                            // Re-enables reception after an earlier PrepareForClosing, since the
                            // receive handler ignores data while this is above zero.
                            _Stopping = 0;
                            _SerialPort = new SerialPort( _PortName );
                            // Attached before Open, so data that arrives as soon as the port opens
                            // already reaches the handler.
                            _SerialPort.DataReceived += new SerialDataReceivedEventHandler( _SerialPort_DataReceived );

                            _SerialPort.BaudRate = _BaudRate;
                            _SerialPort.Parity = _Parity;
                            _SerialPort.DataBits = _DataBits;
                            _SerialPort.StopBits = _StopBits;
                            _SerialPort.ReadTimeout = _ReadWriteTimeout;
                            _SerialPort.WriteTimeout = _ReadWriteTimeout;
                            // Code page 850 is a single-byte encoding, so the receive handler can
                            // re-encode each received character as one byte.
                            _SerialPort.Encoding = Encoding.GetEncoding(850);

                            _SerialPort.Open();
                            _DeviceState = eDeviceState.Open;
                            // Mono never raises DataReceived, so there the open port is polled and
                            // what arrives is handed to the same handler.
                            if (Type.GetType("Mono.Runtime") != null)
                            {
                                // Copied to a local so the loop keeps watching this port instance.
                                // The loop ends when that port closes, even if _SerialPort has
                                // since been set to null or replaced.
                                SerialPort sp = _SerialPort;
                                // Polls every 5 ms and swallows read errors, and as a background
                                // thread it does not keep the process alive. The handler is called
                                // with e null, which it does not use.
                                new System.Threading.Thread(() => { while (sp.IsOpen) { try { if (sp.BytesToRead > 0) _SerialPort_DataReceived(sp, null); } catch (Exception) { } System.Threading.Thread.Sleep(5); } }) { IsBackground = true }.Start();
                            }

                            // Set before SetLog because SetLog does nothing unless _LogEnabled is
                            // already true.
                            _LogEnabled = log_enable;
                            _LogPath = log_path;
                            if (log_enable)
                            {
                                SetLog(log_path);
                            }

                            ret = true;
                        }
                        catch (Exception ex)
                        {
                            _LastException = ex;
                            // Without a port object, CheckSerialDevice will not try to reopen on
                            // the next Send.
                            _SerialPort = null;
                            _DeviceState = eDeviceState.Error;
                        }
                        
                        break;
                    }               
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Closes and releases the port only if it is open, and in every case the state ends as
        /// Closed. A close error is kept in LastException but does not stop the state change.
        /// </summary>
        public void CloseDevice()
        {
            switch( _DeviceType )
            {
                case eDeviceType.Serial:
                    {
                        // A port object that exists but is no longer open stays in _SerialPort; a
                        // later OpenDevice replaces it.
                        if( _SerialPort != null && _SerialPort.IsOpen )
                        {
                            try
                            {
                                _SerialPort.Close();
                            }
                            catch( Exception ex )
                            {
                                _LastException = ex;
                            }
                            _SerialPort = null;
                        }
                        break;
                    }
                default:
                    break;
            }

            _DeviceState = eDeviceState.Closed;
        }

        /// <summary>
        /// Starts a delayed shutdown. From now on the receive handler drops data, and the timer
        /// closes the device once _Stopping reaches 4, which takes three ticks, about 750 ms.
        /// </summary>
        public void PrepareForClosing()
        {
            _Stopping = 1;            
            _TimerClose = new System.Timers.Timer( 250 );
            _TimerClose.AutoReset = true;
            _TimerClose.Elapsed += new ElapsedEventHandler( _TimerClose_Elapsed );
            _TimerClose.Enabled = true;
        }

        /// <summary>
        /// Runs on a timer thread. With _Stopping starting at 1, the ticks raise it to 2, 3 and
        /// then 4; on that third tick the timer is stopped, the port closed and ClosedDevice
        /// raised.
        /// </summary>
        private void _TimerClose_Elapsed(Object sender, ElapsedEventArgs e)
        {
            _Stopping++;
            if (_Stopping >= 4)
            {
                _TimerClose.Enabled = false;
                CloseDevice();
                _TimerClose = null;

                OnClosedDevice();
            } 
        }

        /// <summary>
        /// Reads whatever is buffered on _SerialPort; sender is only passed on to the event.
        /// Returns at once while a close is pending, and empty reads raise nothing. Read errors set
        /// the state to Error and are kept in LastException.
        /// </summary>
        private void _SerialPort_DataReceived( object sender, SerialDataReceivedEventArgs e )
        {
            if (_Stopping > 0)
            {
                return;
            }

            try
            {
                string str = _SerialPort.ReadExisting();

                if( str != null && str.Length > 0 )
                {
                    if( _ReceivedDataType == eReceivedDataType.ByteArray )
                    {
                        // Re-encoded with the port's code page to recover bytes for the event and
                        // the log; only this branch logs received data.
                        byte[] arr = Encoding.GetEncoding(850).GetBytes(str);
                        if (_LogEnabled)
                        {
                            StoreLog(false, arr, 0, arr.Length);
                        }

                        OnReceivedDataAsByteArray( sender, arr );
                    }
                    else
                    {
                        OnReceivedDataAsString( sender, str );
                    }
                }
            }
            catch( Exception ex )
            {
                _LastException = ex;
                _DeviceState = eDeviceState.Error;
            }
        }

        /// <summary>
        /// Reconnects a port that has dropped. A port object that exists but is closed is released
        /// and, after a 500 ms pause, reopened with the saved settings, which also starts a new log
        /// file when logging is on. A port that was never opened, or that failed to open, is left
        /// alone.
        /// </summary>
        private void CheckSerialDevice()
        {
            if ( _SerialPort != null && !_SerialPort.IsOpen)
            {
                CloseDevice();
                System.Threading.Thread.Sleep(500);
                OpenDevice(_LogEnabled, _LogPath);
            }
        }

        /// <summary>
        /// Drops unread input and unsent output, and does nothing unless the port is open.
        /// </summary>
        public void ClearData()
        {
            if (_SerialPort != null && _SerialPort.IsOpen)
            {
                _SerialPort.DiscardInBuffer();
                _SerialPort.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// Returns true once the text has been written to an open port. It returns false for
        /// non-serial types, when the port cannot be reopened, or when writing fails, which also
        /// sets the state to Error. Text sent here is not logged.
        /// </summary>
        public bool Send(string data )
        {
            bool ret = false;

            switch( _DeviceType )
            {
                case eDeviceType.Serial:
                    {
                        CheckSerialDevice();

                        if( _SerialPort != null && _SerialPort.IsOpen )
                        {
                            try
                            {
                                _SerialPort.Write( data );
                                ret = true;
                            }
                            catch( Exception ex )
                            {
                                _LastException = ex;
                                _DeviceState = eDeviceState.Error;
                            }
                        }
                        break;
                    }
                default:
                    break;
            }

            return ret;

        }

        /// <summary>
        /// Logs the slice before any check, so the log records it even when the type is not Serial
        /// or the write then fails. offset and length select the bytes; for example, offset 2 and
        /// length 3 write data[2] through data[4].
        /// </summary>
        public bool Send( byte[] data, int offset, int length )
        {
            bool ret = false;

            if (_LogEnabled)
            {
                StoreLog(true, data, offset, length);
            }

            switch( _DeviceType )
            {
                case eDeviceType.Serial:
                    {
                        CheckSerialDevice();

                        if( _SerialPort != null && _SerialPort.IsOpen )
                        {
                            try
                            {
                                
                                _SerialPort.Write( data, offset, length );
                                ret = true;
                            }
                            catch( Exception ex )
                            {
                                _LastException = ex;
                                _DeviceState = eDeviceState.Error;
                            }
                        }
                        break;
                    }
                default:
                    break;
            }

            return ret;
        }

        private void OnReceivedDataAsByteArray( object sender, byte[] data )
        {
            if( ReceivedDataAsByteArray != null )
            {
                ReceivedDataAsByteArray( sender, data );
            }
        }

        private void OnReceivedDataAsString( object sender, string data )
        {
            if (ReceivedDataAsString != null)
            {
                ReceivedDataAsString(sender, data);
            }
        }

        /// <summary>
        /// Passes this device, not the port, as the sender.
        /// </summary>
        private void OnClosedDevice()
        {
            if (ClosedDevice != null)
            {
                ClosedDevice(this);
            }
        }

        /// <summary>
        /// Creates the directory if needed, and turns logging off entirely if that fails. It then
        /// creates an empty timestamped file and closes it at once; StoreLog reopens it for each
        /// entry. If the file cannot be created, _LogFile is empty and StoreLog writes nothing.
        /// </summary>
        private void SetLog( string path )
        {
            if ( _LogEnabled )
            {
                if ( !Directory.Exists(path) )
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                    }
                    catch( Exception )
                    {
                        _LogEnabled = false;
                        return;
                    }
                }

                DateTime dt = DateTime.Now;
                // Date and time parts are not zero-padded and a backslash is written literally,
                // giving a name like path\Log_Y_M_D_h_m_s.log. Two opens within the same second
                // give the same name, and File.Create overwrites the earlier file.
                string str = path + "\\" + "Log_" + dt.Year.ToString() + "_" + dt.Month.ToString() + "_" + dt.Day.ToString()
                    + "_" + dt.Hour.ToString() + "_" + dt.Minute.ToString() + "_" + dt.Second.ToString() + ".log";
                Stream stream = null;
                try
                {
                    stream = File.Create(str);
                    _LogFile = str;
                    _LogStartTime = DateTime.Now;
                    _LogLastStoreTime = _LogStartTime;
                }
                catch( Exception )
                {
                    _LogFile = "";
                    stream = null;
                }
                finally
                {
                    if( stream != null )
                    {
                        stream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Appends one line per transfer: TX or RX, the milliseconds since the log was created,
        /// then each byte as two uppercase hex digits with no separators. For example, bytes 0x02
        /// and 0x3F sent 12.5 ms after the start give "TX (12.5): 023F". Write errors are ignored.
        /// </summary>
        private void StoreLog( bool tx, byte[] data, int offset, int len )
        {
            if( _LogEnabled && _LogFile != "" )
            {
                DateTime dtn = DateTime.Now;
                bool new_block = false;
                // A gap of more than 1000 ms since the previous entry writes an empty line first,
                // so bursts of traffic appear as separate blocks.
                if (dtn.Subtract(_LogLastStoreTime).TotalMilliseconds > 1000)
                {
                    new_block = true;
                }

                string str = tx ? "TX" : "RX";
                str = str + " (" + dtn.Subtract(_LogStartTime).TotalMilliseconds.ToString() + "): ";

                // Updated before the write, so the timing advances even if the file append fails.
                _LogLastStoreTime = dtn;

                for ( int i = 0; i < len; i++ )
                {
                    str += data[offset + i].ToString("X2");
                }

                StreamWriter sw = null;
                try
                {
                    sw = File.AppendText( _LogFile );
                    if (new_block)
                    {
                        sw.WriteLine("");
                    }
                    sw.WriteLine( str );
                }
                catch( Exception )
                {
                    
                }
                finally
                {
                    if( sw != null )
                    {
                        sw.Close();
                    }
                }
            }
        }
    }
}
