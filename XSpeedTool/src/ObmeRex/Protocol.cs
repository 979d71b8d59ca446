/*
 * Gathers incoming bytes into a fixed buffer and extracts the last complete answer. An answer can
 * be delimited by a configured end-frame byte sequence (optionally checked against a start frame
 * and an ACK/NAK prefix), by a single ACK or NAK byte, or by a quiet period measured with a timer.
 * Subclasses turn named commands into outgoing bytes through Send and pair each with an answer
 * checker through the nested Command. Receive only appends, so the receive state must be reset
 * before each exchange. _LastAnswer is written by Receive, by the timer handler and by
 * CopyRxDataToAnswer.
 */
using System;
using System.Linq;
using System.Timers;



namespace ObmeRex
{
    public abstract class Protocol
    {
        /// <summary>
        /// Pairs a command name with the function that builds its request bytes and the function
        /// that validates its reply. Either function may be null.
        /// </summary>
        public class Command
        {
            public string Cmd;
            public FormatCommand FormatCommandFunction;
            public ManageAnswer ManageAnswerFunction;
            public delegate byte[] FormatCommand(Protocol prot, object[] parameters);
            public delegate bool ManageAnswer(Protocol prot, byte[] answer, int start_index = 0, object[] sent_params = null);
            public Command(string cmd, FormatCommand formcmd=null, ManageAnswer manans=null)
            {
                Cmd = cmd;
                FormatCommandFunction = formcmd;
                ManageAnswerFunction = manans;
            }
        }

        /// <summary>
        /// Receive stops storing bytes once _RxIndex reaches this value.
        /// </summary>
        public static int BUFFER_LENGTH = 1024;

        public static byte ACK = 0x06;
        public static byte NAK = 0x15;
        protected int _Address485;

        /// <summary>
        /// Both frames stay null when the constructor gets a null or empty array. A null end frame
        /// disables end-frame detection, and a null start frame skips the start check.
        /// </summary>
        protected byte[] _StartFrame;
        protected byte[] _EndFrame;
        protected int _RxIndex;

        protected byte[] _RXBuffer= new byte[BUFFER_LENGTH];
        /// <summary>
        /// Buffer index where the current candidate end frame begins, or -1 when there is none.
        /// </summary>
        protected int _LastEndFrameStartIndex = -1;

        protected byte[] _LastAnswer;
        protected bool _CheckAckNakAnswerOnly;
        protected bool _CheckAckNak;
        protected string _LastError;
        protected bool _IsTimeDelimited;
        protected Timer _TimeDelimitedTmr;
        protected int _DelimiterTime = 100;

        public Protocol(int add485, byte[] start_frame, byte[] end_frame)
        {
            _Address485 = add485;
            // The frames are copied, so later changes to the caller's arrays do not affect
            // matching.
            if ((start_frame != null) && (start_frame.Length > 0))
            {
                _StartFrame = new byte[start_frame.Length];
                Array.Copy(start_frame, _StartFrame, start_frame.Length);
            }
            if ((end_frame != null) && (end_frame.Length > 0))
            {
                _EndFrame = new byte[end_frame.Length];
                Array.Copy(end_frame, _EndFrame, end_frame.Length);
            }
        }
        public int Address485
        {
            get { return _Address485; }
            set { _Address485 = value; }
        }

        public byte[] Startframe {  get { return _StartFrame; } }
        public byte[] EndFrame { get { return _EndFrame; } }
        public byte[] LastAnswer { get { return _LastAnswer; } }
        public int RxIndex { get { return _RxIndex; } }
        public bool CheckAckNakAnswerOnly { get { return _CheckAckNakAnswerOnly; } set { _CheckAckNakAnswerOnly = value; } }
        public bool IsTimeDelimited
        { 
            get { return _IsTimeDelimited; } 
            set { _IsTimeDelimited = value;
                // Each set to true creates and subscribes a new timer using the current
                // _DelimiterTime. The timer starts disabled and is first enabled by a received
                // byte. Setting false keeps the timer, but its handler then does nothing.
                if (value) { _TimeDelimitedTmr = new Timer(_DelimiterTime); _TimeDelimitedTmr.Elapsed += _TimeDelimitedTmr_Elapsed; }
            } 
        }

        /// <summary>
        /// Runs once no byte has arrived for DelimiterTime milliseconds. It disables itself so it
        /// fires once per quiet period, then takes every buffered byte as the answer, without any
        /// framing.
        /// </summary>
        private void _TimeDelimitedTmr_Elapsed(object sender, ElapsedEventArgs e)
        {
            _TimeDelimitedTmr.Enabled = false;
            if ( _IsTimeDelimited && (_RxIndex > 0))
            {
                _LastAnswer = new byte[_RxIndex];
                Array.Copy(_RXBuffer, _LastAnswer, _RxIndex);
            }
        }

        public int DelimiterTime
        {
            // The interval changes only on an existing timer. A value set before IsTimeDelimited
            // is turned on is picked up when the timer is created.
            get { return _DelimiterTime; } set{ _DelimiterTime = value; if (_IsTimeDelimited && (_TimeDelimitedTmr != null)) _TimeDelimitedTmr.Interval = value; }
        }

        public string LasteError { get { return _LastError; } }
        /// <summary>
        /// Only the index is cleared, and old buffer contents are overwritten by later bytes.
        /// </summary>
        public void ResetRxIndex() { _RxIndex = 0; _LastAnswer = null; _LastEndFrameStartIndex = -1; }

        public byte[] Receive(byte[] chunk,int len)
        {
            bool check_answer = false;
            // _RxIndex is the slot the current byte will occupy, because it is stored after the
            // checks. When a byte completes the end frame, the loop stops right after storing it
            // and drops the rest of the chunk.
            for (int i=0; (i<len) && !check_answer; i++)
            {
                if (_RxIndex<BUFFER_LENGTH)
                {
                    // In ACK/NAK-only mode the loop never stops early, so the last ACK or NAK seen
                    // becomes the answer.
                    if (_CheckAckNakAnswerOnly)
                    {
                        if ((chunk[i] == ACK) || (chunk[i] == NAK))
                            _LastEndFrameStartIndex = _RxIndex;
                    }
                    else if( (_EndFrame!=null) && (_EndFrame.Length>0))
                    {
                        // A byte equal to the first end-frame byte starts a candidate. A later
                        // byte that differs from the expected end-frame byte cancels it. Example
                        // with end frame 0D 0A: 0D at slot 5 sets the candidate to 5, then 0A at
                        // slot 6 matches, and 6-5+1 = 2 completes the frame.
                        if (chunk[i] == _EndFrame[0])
                            _LastEndFrameStartIndex = _RxIndex;
                        else if ((_LastEndFrameStartIndex >= 0) &&
                            ((_RxIndex - _LastEndFrameStartIndex) < _EndFrame.Length) &&
                            (chunk[i] != _EndFrame[_RxIndex - _LastEndFrameStartIndex]))
                            _LastEndFrameStartIndex = -1;
                        if ((_LastEndFrameStartIndex >= 0) &&
                            ((_RxIndex - _LastEndFrameStartIndex + 1) >= _EndFrame.Length))
                            check_answer = true;
                    }

                    // Restarting the timer for every stored byte makes it measure silence since
                    // the last byte rather than time since the first.
                    if (_IsTimeDelimited)
                    {
                        _TimeDelimitedTmr.Enabled = false;  // blocco e riavvio il timer
                        _TimeDelimitedTmr.Enabled = true;
                    }

                    _RXBuffer[_RxIndex] = chunk[i];
                    _RxIndex++;
                }
            }
            

            // The candidate may come from an earlier chunk, so a frame split across calls is still
            // found.
            if (_LastEndFrameStartIndex >= 0)
            {
                if (_CheckAckNakAnswerOnly)
                {
                    _LastAnswer = new byte[1];
                    byte []risp = new byte[] { _RXBuffer[_LastEndFrameStartIndex] };
                    Array.Copy(risp, _LastAnswer, 1);
                    return risp;
                }
                else
                {
                    // Confirms that the whole end frame sits in the buffer. A candidate with only
                    // its first bytes received yields null, so a later call can finish it. A frame
                    // at slot 0 has no body and is also rejected.
                    bool RispOk = (_LastEndFrameStartIndex + _EndFrame.Length <= _RxIndex) && EndFrameEndsAt(_LastEndFrameStartIndex + _EndFrame.Length - 1);
                    

                    if (RispOk && (_LastEndFrameStartIndex > 0))
                    {
                        int init;
                        // Walks back to the byte after the previous whole end frame, so only the
                        // last frame body is taken. Example: for end frame {0x03}, buffer 01 'x'
                        // 03 01 'y' 03 yields 01 'y'.
                        for( init = (_LastEndFrameStartIndex - 1); init >= 0; init--)
                        {
                            if (EndFrameEndsAt(init))
                                break;
                        }
                        // Moves from the last byte of the previous end frame to the first body
                        // byte. When no earlier frame is found the loop ends at -1, so the body
                        // starts at 0.
                        init++;

                        // Equality means another end frame ends just before this one, which leaves
                        // an empty body that is rejected.
                        if(init < _LastEndFrameStartIndex)
                        {
                            if (_CheckAckNak)
                            {
                                // Collapses a run of leading ACKs to one. Example: ACK ACK ACK 'x'
                                // starts at the third ACK, leaving ACK 'x'.
                                while (init < _LastEndFrameStartIndex - 1)
                                {
                                    if ((_RXBuffer[init] == ACK) && (_RXBuffer[init + 1] == ACK))
                                        init++;
                                    else
                                        break;
                                }
                            }

                            // The body excludes the end frame itself.
                            int tot_len = (_LastEndFrameStartIndex - init );
                            byte[] risp = new byte[tot_len];
                            Array.Copy(_RXBuffer, init, risp, 0, tot_len);

                            bool check_start = false;
                            int start_i = 0;
                            // With ACK/NAK checking, the body must start with ACK or NAK and hold
                            // at least one more byte. The start-frame check then begins after that
                            // byte. Any other body is not returned.
                            if (_CheckAckNak)
                            {
                                if ((tot_len>1) &&
                                    ((risp[0] == ACK) || (risp[0] == NAK)))
                                {
                                    check_start = true;
                                    start_i = 1;
                                }
                            }
                            else
                                check_start = true;
                            if (check_start)
                            {
                                if ((_StartFrame == null) || (_StartFrame.Length <= 0))
                                {
                                    _LastAnswer = new byte[tot_len];
                                    Array.Copy(risp, _LastAnswer, tot_len);
                                    return risp;
                                }

                                // The body must be longer than the start frame plus its offset.
                                // Example with start frame 02 and no ACK check: 02 'a' is
                                // accepted, but a lone 02 is not.
                                if (tot_len > _StartFrame.Length+ start_i)
                                {
                                    bool check_answer_ok = true;
                                    for (int i = 0; (i < _StartFrame.Length) && check_answer_ok; i++)
                                    {
                                        if (risp[i+start_i] != _StartFrame[i])
                                            check_answer_ok = false;
                                    }

                                    if (check_answer_ok)
                                    {
                                        _LastAnswer = new byte[tot_len];
                                        Array.Copy(risp, _LastAnswer, tot_len);
                                        return (risp);
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // Null means no accepted frame yet. Stored bytes stay in the buffer for the next call.
            return null;
        }
        /// <summary>
        /// Takes every buffered byte as the answer, regardless of framing. With nothing received it
        /// leaves _LastAnswer unchanged.
        /// </summary>
        public void CopyRxDataToAnswer()
        {
            if( _RxIndex > 0)
            {
                _LastAnswer = new byte[_RxIndex];
                Array.Copy(_RXBuffer, _LastAnswer, _RxIndex);
            }
        }
        /// <summary>
        /// True when the end-frame bytes occupy the buffer positions ending at index. Returns false
        /// when the frame would start before slot 0. Needs _EndFrame to be non-null.
        /// </summary>
        private bool EndFrameEndsAt(int index)
        {
            int first = index - _EndFrame.Length + 1;
            if (first < 0)
                return false;
            for (int k = 0; k < _EndFrame.Length; k++)
            {
                if (_RXBuffer[first + k] != _EndFrame[k])
                    return false;
            }
            return true;
        }
        public abstract byte[] Send(string cmd);
        public abstract byte[] Send(string cmd, params object[] parameters);
    }
}
