/*
 * Builds ASCII request frames for a weighing device reachable at an optional two-digit RS-485
 * address, and decodes the device's text replies into shared state. Send checks the command name
 * against the Commands table and assembles the address, start frame, name, comma-separated
 * parameters and end frame into one byte array, resetting the receive state inherited from
 * Protocol. CheckCommandAnswer then takes the raw reply bytes, records any ERRnn code in
 * LastException and calls the static handler paired with the same name in Commands. Each handler
 * matches the reply text with a regular expression, usually compares its address prefix with
 * Address485, and writes what it parsed into ScaleData or into this object's own properties,
 * returning true only when it used the reply. Several handlers read values stored by earlier
 * replies, such as the rate and decimals in ScaleData or the code in LastException, so commands
 * must be answered in a suitable order.
 */
using TallaLin;
using TallaLin.Filters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace ObmeRex
{
    /// <summary>
    /// Protocol subclass whose handlers are static and receive the base Protocol, then cast it to
    /// ProtocolWWS. They must therefore only be called with an instance of this class, which
    /// CheckCommandAnswer guarantees by passing this.
    /// </summary>
    class ProtocolWWS : Protocol
    {
        /// <summary>
        /// Values match the two-digit code in an ERRnn reply, as stored by CheckCommandAnswer into
        /// LastException.
        /// </summary>
        public enum eException
        {
            /// <summary>
            /// CheckCommandAnswer resets LastException to this value before it scans each reply, so
            /// a reply with no ERRnn pattern leaves it at 0.
            /// </summary>
            Ok = 0,
            /// <summary>
            /// FiltersGetMaxManager is the one handler that reads LastException, and it tests only
            /// for this value.
            /// </summary>
            ExceptionCommandWrong = 1,
            ExceptionCommandData = 2,
            ExceptionCommandNotAllowed = 3,
            ExceptionNoCommand = 4,
            ExceptionSendWrong = 5,
            ExceptionCheckSum = 6,
            ExceptionInternalError = 7
        }

        /// <summary>
        /// Target object that most handlers write into. The constructor creates it, and handlers
        /// change its fields in place, so assigning a new Scale through the setter redirects every
        /// later reply to the new object.
        /// </summary>
        private TallaLin.Scale _ScaleData;
        public TallaLin.Scale ScaleData
        {
            get {return _ScaleData;}
            set {_ScaleData = value;}
        }
        /// <summary>
        /// Kept as a plain int, not as eException. The ERR pattern accepts any two digits, so
        /// values from 0 to 99 can appear, not only the eight enum members.
        /// </summary>
        private int _LastException;
        public int LastException
        {
            get { return _LastException; }
            set { _LastException = value; }
        }
        /// <summary>
        /// Written by GetCheckManager from the mode digit of a CHECKG reply. No other handler in
        /// this class touches it.
        /// </summary>
        private bool _CheckEnable;
        /// <summary>
        /// This field and the counters and factor below are set only through their properties. No
        /// reply handler here writes them, and GetCheckManager stores its threshold and factor in
        /// ScaleData.CheckSettingsValue instead.
        /// </summary>
        private double _Threshold;
        private int _PreAcgCounter;
        private int _AvgCounter;
        private double _Factor;
        public double Threshold
        {
            get { return _Threshold; }
            set { _Threshold = value; }
        }
        public bool CheckEnable
        {
            get { return _CheckEnable; }
            set { _CheckEnable = value; }
        }
        /// <summary>
        /// Set by GetCheckWeightManager. It becomes false on a "NO" reply, and in that case
        /// GotWeight and ValidWeight keep whatever an earlier reply left in them.
        /// </summary>
        private bool _GotWeightPresent;
        public bool GotWeightPresent
        {
            get { return _GotWeightPresent; }
            set { _GotWeightPresent = value; }
        }

        /// <summary>
        /// Parsed with the "en" culture, so a reply of "12.5" reads as twelve and a half on any
        /// machine locale.
        /// </summary>
        private double _GotWeight;
        public double GotWeight
        {
            get { return _GotWeight; }
            set { _GotWeight = value; }
        }

        /// <summary>
        /// True only for an "OK" marker in a CHECKW or CHECKD reply, and false for "KO". It is not
        /// changed by a "NO" reply.
        /// </summary>
        private bool _ValidWeight;
        public bool ValidWeight
        {
            get { return _ValidWeight; }
            set { _ValidWeight = value; }
        }

        /// <summary>
        /// Both triggers hold values already divided by 10 to the power of ScaleData.Decimals in
        /// GetTriggersManager, not the raw integers sent by the device.
        /// </summary>
        private double _CaptureTriggerOn;
        private double _CaptureTriggerOff;
        public double CaptureTriggerOn
        {
            get { return _CaptureTriggerOn; }
            set { _CaptureTriggerOn = value; }
        }
        public double CaptureTriggerOff
        {
            get { return _CaptureTriggerOff; }
            set { _CaptureTriggerOff = value; }
        }

        /// <summary>
        /// Count taken from a CPNW reply. The class does not compare it with the number of records
        /// a later CPWT reply returns.
        /// </summary>
        private int _NumWeighs;
        public int NumWeighs
        {
            get { return _NumWeighs; }
            set { _NumWeighs = value; }
        }

        /// <summary>
        /// One record from a CPWT reply. Every field except Index is copied as a raw integer from
        /// the four comma-separated numbers of that record, in the order flag, weight, start,
        /// count.
        /// </summary>
        public class CapturedWeigh
        {
            /// <summary>
            /// Not sent by the device. GetWeighsInfoManager derives it from the first index passed
            /// in sent_params plus the record's position in the reply.
            /// </summary>
            public int Index;
            public int flag;
            public int weight;
            public int start_index;
            public int num_points;

            /// <summary>
            /// Example: a flag of 5 (binary 101) has bit 0x04 set, so the weigh counts as read,
            /// while a flag of 3 (binary 011) does not.
            /// </summary>
            public bool IsRead()
            {
                // Bit 0x04 of the flag marks the weigh as read. Any other bits have no effect
                // here.
                if ((flag & 0x04) > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Null until the first CPWT reply is handled, so readers must check for null before
        /// iterating.
        /// </summary>
        private List<CapturedWeigh> _Weighs;
        public List<CapturedWeigh> Weighs
        {
            get { return _Weighs; }
            set { _Weighs = value; }
        }

        /// <summary>
        /// Filled by both GetWeighsPointsManager and AdcContRx. After the first reply the same list
        /// instance is cleared and refilled, so a reply to either command erases points left by the
        /// other, and any caller holding a reference sees the change.
        /// </summary>
        private List<int> _CapturedPoints;
        public List<int> CapturedPoints
        {
            get { return _CapturedPoints; }
            set { _CapturedPoints = value; }
        }
        public double Factor
        {
            get { return _Factor; }
            set { _Factor = value; }
        }
        public int PreAcgCounter
        {
            get { return _PreAcgCounter; }
            set { _PreAcgCounter = value; }
        }
        public int AvgCounter
        {
            get { return _AvgCounter; }
            set { _AvgCounter = value; }
        }

        /// <summary>
        /// Signed value from a GZER reply. GetZeroManager does not check the reply's address before
        /// storing it.
        /// </summary>
        private int _Zero;
        public int Zero
        {
            get { return _Zero; }
            set { _Zero = value; }
        }

        /// <summary>
        /// Number taken from the digits after "BUFF" in a BUFF reply. Any count of digits is
        /// accepted.
        /// </summary>
        private int _BufferId;
        public int BufferId
        {
            get { return _BufferId; }
            set { _BufferId = value; }
        }

        /// <summary>
        /// Each buffer state is a single digit, 0 to 9, taken from the last two fields of a WEIGHTC
        /// reply.
        /// </summary>
        private int _Buf0State;
        private int _Buf1State;
        public int Buf0State
        {
            get { return _Buf0State; }
            set { _Buf0State = value; }
        }

        public int Buf1State
        {
            get { return _Buf1State; }
            set { _Buf1State = value; }
        }

        /// <summary>
        /// Set by MultiOffsetManager. A single digit gives 0 to 9, and a bare "OK" reply stores 0.
        /// </summary>
        private int _MultiOffset;
        public int MultiOffset
        {
            get { return _MultiOffset; }
            set { _MultiOffset = value; }
        }

        /// <summary>
        /// Both Modbus ids are reset to -1 at the start of each parsed PROTS list and are set again
        /// only when an entry names modbus. Before any such reply they keep the default 0.
        /// </summary>
        private int _ModbusProtId;
        private int _MbRtuId;
        public int ModbusProtId
        {
            get { return _ModbusProtId; }
            set { _ModbusProtId = value; }
        }
        public int MbRtuId
        {
            get { return _MbRtuId; }
            set { _MbRtuId = value; }
        }

        /// <summary>
        /// Table of every supported command name with its reply handler. A null handler means the
        /// reply is never parsed as success. Names must be unique and match exactly what the device
        /// expects.
        /// </summary>
        public Protocol.Command[] Commands = new Protocol.Command[]{    new Protocol.Command("VERS",        null,   VersionManager              ),
                                                                        new Protocol.Command("VER",         null,   VersionManagerVer           ),
                                                                        new Protocol.Command("FILTERSNS",   null,   FiltersNumberManager        ),
                                                                        new Protocol.Command("FILTERSSS",   null,   FiltersSetManager           ),
                                                                        new Protocol.Command("FILTERSGS",   null,   FiltersGetManager           ),
                                                                        new Protocol.Command("FILTERSB",    null,   FiltersBuildManager         ),
                                                                        new Protocol.Command("FILTERSDS",   null,   FiltersRemoveManager        ),
                                                                        new Protocol.Command("FILTERSM",    null,   FiltersGetMaxManager        ),
                                                                        new Protocol.Command("WEIGHTA",     null,   GetWeightManager            ),
                                                                        new Protocol.Command("WEIGHTB",     null,   GetWeightx10Manager         ),
                                                                        new Protocol.Command("WEIGHTC",     null,   GetWeightAndBufsStatesManager),
                                                                        new Protocol.Command("WEIGHTD",     null,   GetAdCcuVManager            ),
                                                                        new Protocol.Command("ZERO",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("TARE",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("CHECKG",      null,   GetCheckManager             ),
                                                                        new Protocol.Command("CHECKS",      null,   OkAnswerManager             ),
                                                                        new Protocol.Command("CHECKW",      null,   GetCheckWeightManager       ),
                                                                        new Protocol.Command("CHECKD",      null,   GetCheckWeightManager       ),
                                                                        new Protocol.Command("CPTR",        null,   GetTriggersManager          ),
                                                                        new Protocol.Command("CPTRS",       null,   OkAnswerManager             ),
                                                                        new Protocol.Command("CPNW",        null,   GetWeighsNrManager          ),
                                                                        new Protocol.Command("CPWT",        null,   GetWeighsInfoManager        ),
                                                                        new Protocol.Command("CPDT",        null,   GetWeighsPointsManager      ),
                                                                        new Protocol.Command("CPCL",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("CPRD",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("CSTO",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("CSTOH",       null,   OkAnswerManager             ),
                                                                        new Protocol.Command("CRUN",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("CPFR",        null,   OkAnswerManager             ),         
                                                                        new Protocol.Command("CPST",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("BAUD",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("RELF",        null,   RelfManager                 ),
                                                                        new Protocol.Command("STRS",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("STPS",        null,   null                        ),
                                                                        new Protocol.Command("STWT",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("RXCONT",      null,   AdcContRx                   ),
                                                                        new Protocol.Command("GZER",        null,   GetZeroManager              ),
                                                                        new Protocol.Command("RATEG",       null,   GetRateManager              ),
                                                                        new Protocol.Command("RATES",       null,   OkAnswerManager             ),
                                                                        new Protocol.Command("ALTRG",       null,   GetAlphaTrimmedManager      ),
                                                                        new Protocol.Command("ALTRS",       null,   OkAnswerManager             ),
                                                                        new Protocol.Command("BUFF",        null,   BufferRequestManager        ),
                                                                        new Protocol.Command("SAVE",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("DFLT",        null,   OkAnswerManager             ),
                                                                        new Protocol.Command("MOFFS",       null,   MultiOffsetManager          ),
                                                                        new Protocol.Command("PROT",        null,   ProtocolAnswerManager       ),
                                                                        new Protocol.Command("WRJE",        null,   null                        )
                                                                     };                                              

        /// <summary>
        /// ScaleData starts as a Scale built with 1. Handlers overwrite its fields as replies
        /// arrive.
        /// </summary>
        public ProtocolWWS(int add485, byte[] start_frame, byte[] end_frame):base(add485, start_frame, end_frame)
        {
            // Every other field starts at its default: Weighs and CapturedPoints are null,
            // LastException is Ok, and ModbusProtId and MbRtuId are 0, not -1, until a PROTS reply
            // is handled.
            _ScaleData = new Scale(1);
        }
       
        /// <summary>
        /// Delegates with null parameters, so the frame carries no commas and no parameter text.
        /// </summary>
        public override byte[] Send(string cmd)
        {
            return this.Send(cmd, null);
        }
        /// <summary>
        /// Builds the outgoing frame in this order: two-digit address (if nonzero), start frame,
        /// command name, then ",param" for each parameter, then end frame. Example with address 3,
        /// no frame bytes, "RATES" and parameter "100": "03RATES,100". Returns null when the name
        /// is not in Commands.
        /// </summary>
        public override byte[] Send(string cmd, object[] parameters)
        {
            // Stays empty when no table entry matches, and the test further down then returns null
            // instead of building a frame.
            string command_name = "";
            // Linear scan with exact, case-sensitive comparison. The name copied out is always
            // equal to cmd, so the scan only checks that the command exists in the table.
            for (int i=0; i<Commands.Length; i++)
            {
                if (cmd == Commands[i].Cmd)
                {
                    command_name = Commands[i].Cmd;
                    break;
                }
            }
            // Receive-side state is cleared on every Send, including for unknown commands that
            // return null, so a stale answer is never matched against the new request.
            _RxIndex            = 0;
            _LastEndFrameStartIndex = -1;
            _LastAnswer         = null;

            // Only known commands are framed. An unknown one still has had the receive state
            // cleared above.
            if (command_name != "")
            {
                // Command names in the table are plain ASCII letters, so each character becomes
                // exactly one byte.
                Byte[] cmd_byte = Encoding.ASCII.GetBytes(command_name);
                // The length is summed first so the output array can be allocated once. Each term
                // added here must match the bytes copied in the same order below, or Array.Copy
                // overruns or leaves trailing zero bytes.
                int total_length = cmd_byte.Length;
                // The RS-485 address always takes exactly two bytes when set, and none when it is
                // 0 or negative.
                if (_Address485>0)
                    total_length += 2;
                if ((_StartFrame != null) && (_StartFrame.Length > 0))
                    total_length += _StartFrame.Length;
                if ((_EndFrame != null) && (_EndFrame.Length > 0))
                    total_length += _EndFrame.Length;
                // Worked size for address 3, no frame bytes, "RATES" and one parameter "100": 5
                // for the name, plus 2 for the address, plus 1 + 3 for ",100", giving 11, the
                // length of "03RATES,100".
                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        // Each parameter adds one byte for its leading comma plus its length.
                        // Parameters must be strings, because the cast throws on any other type.
                        // The length is counted in chars, which matches the ASCII byte count only
                        // for 7-bit text.
                        total_length += 1 + ((String)parameters[i]).Length;
                    }
                }
                // When there is no address, no frame bytes and no parameters, the bare command
                // bytes are returned with no framing.
                if (total_length > cmd_byte.Length)
                {
                    // Allocated at the exact size computed above, with index tracking the next
                    // free byte.
                    Byte[] final_cmd = new Byte[total_length];
                    int index = 0;
                    if (_Address485 > 0)
                    {
                        // The address is written as exactly two digits with a leading zero, for
                        // example 5 becomes "05". Only 1 to 99 fit the two bytes copied. A value
                        // of 100 or more formats to three digits, and only the first two are
                        // copied.
                        String adr485_string = String.Format("{0:D2}", _Address485);
                        // Copies only two bytes from the formatted string, which fixes the address
                        // field width regardless of what the format produced.
                        Array.Copy(Encoding.ASCII.GetBytes(adr485_string), final_cmd, 2);
                        index += 2;
                    }
                    // The start frame, if any, comes after the address and before the command
                    // name, so the address sits outside the framed part.
                    if ((_StartFrame != null) && (_StartFrame.Length > 0))
                    {
                        Array.Copy(_StartFrame, 0, final_cmd, index, _StartFrame.Length);
                        index += _StartFrame.Length;
                    }
                    // The command name always follows the address and start frame, and nothing
                    // separates them.
                    Array.Copy(cmd_byte, 0, final_cmd, index, cmd_byte.Length);
                    index += cmd_byte.Length;
                    if (parameters != null)
                    {
                        for (int i = 0; i < parameters.Length; i++)
                        {
                            // Each parameter is written with a leading comma, so the first one
                            // also gets a comma between it and the command name, as in
                            // "RATES,100".
                            String param_string = "," + (String)parameters[i];
                            Byte[] param_byte = Encoding.ASCII.GetBytes(param_string);
                            Array.Copy(param_byte, 0, final_cmd, index, param_byte.Length);
                            index += param_byte.Length;
                        }
                    }
                    // The end frame is appended last, after all parameters.
                    if ((_EndFrame != null) && (_EndFrame.Length > 0))
                    {
                        Array.Copy(_EndFrame, 0, final_cmd, index, _EndFrame.Length);
                        index += _EndFrame.Length;
                    }
                    // At this point index equals total_length when every parameter is 7-bit ASCII,
                    // because then the character count used for sizing matches the bytes copied.
                    return final_cmd;
                }
                else
                    return cmd_byte;
            }
            else
                return null;
        }

        /// <summary>
        /// Checks the reply to cmd starting at start_index. First it records any ERRnn code in
        /// LastException, then it hands the reply to that command's handler, which returns true
        /// when the reply was understood.
        /// </summary>
        public bool CheckCommandAnswer(string cmd, Byte[] answer, int start_index=0, params object[] sent_params)
        {
            // Remains null when cmd is not in the table, which makes the method return false after
            // the ERR scan.
            Protocol.Command command = null;
            // Reset on every call so an error code from an earlier reply cannot be seen by a
            // handler checking this reply, such as FiltersGetMaxManager.
            _LastException = (int)eException.Ok;

            // Only the bytes from start_index to the end are decoded. A start_index past the array
            // length makes GetString throw, and a null answer throws as well.
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            // The ERR pattern is not anchored, so it can match anywhere in the reply. The code is
            // recorded only when no RS-485 address is set, or when the reply's address equals
            // ours. Otherwise LastException stays Ok.
            Regex rgx = new Regex("(?<address>\\d{2})?ERR(?<exc>\\d{2})");
            // Example: with Address485 set to 5, the reply "05ERR03" stores 3
            // (ExceptionCommandNotAllowed), while "07ERR03" leaves LastException at Ok because the
            // address differs.
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                // This address rule is repeated in every handler. With Address485 at 0, any reply
                // is accepted, with or without a prefix. With a nonzero address, a reply without
                // the two-digit prefix is rejected.
                if ((_Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == this.Address485)))
                    _LastException = Int32.Parse(res.Groups["exc"].Value);
            }

            // The lookup is an exact, case-sensitive match on the command name. The first entry
            // wins, so "VER" and "VERS" stay distinct only because the comparison is ==, not a
            // prefix test.
            for (int i=0; i<Commands.Length; i++)
            {
                if (cmd == Commands[i].Cmd)
                {
                    command = Commands[i];
                    break;
                }
            }
            
            // A command whose table entry has no answer handler, such as STPS and WRJE, always
            // reports false here, even on a valid reply.
            if ((command != null) && (command.ManageAnswerFunction != null))
                return command.ManageAnswerFunction(this, answer, start_index, sent_params);
            else
                return false;
        }

        public static bool VersionManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            // The reply must be exactly VER,rr.rr.rr.rrrr,name with an 8-character name. The
            // anchors reject replies carrying anything extra, including a trailing frame byte left
            // in the buffer.
            Regex rgx = new Regex(  "^(?<address>\\d{2})?" +
                                    "VER," +
                                    "(?<r1>\\d{2})\\.(?<r2>\\d{2})\\.(?<r3>\\d{2})\\.(?<r4>\\d{4})," +
                                    "(?<name>[a-zA-Z0-9\\x20]{8})" +
                                    "$");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                // A well-formed reply from another address is ignored. The method returns false
                // and FwReleaseData keeps its previous value.
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    // A new FwRelease is built and assigned whole, so fields from a previous reply
                    // never mix with this one.
                    TallaLin.Scale.FwRelease release = new TallaLin.Scale.FwRelease();
                    release.Major   = Int32.Parse(res.Groups["r1"].Value);
                    release.Minor   = Int32.Parse(res.Groups["r2"].Value);
                    release.Bug     = Int32.Parse(res.Groups["r3"].Value);
                    release.Build   = Int32.Parse(res.Groups["r4"].Value);
                    release.Device  = res.Groups["name"].Value;
                    ((ProtocolWWS)prot).ScaleData.FwReleaseData = release;
                }
            }
            return ret;
        }
        /// <summary>
        /// Handles the shorter VER reply with one release number of any length. Its name class also
        /// allows a hyphen, which VersionManager rejects, and the name must still be exactly 8
        /// characters.
        /// </summary>
        public static bool VersionManagerVer(Protocol prot, Byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  "^(?<address>\\d{2})?" +
                                    "VER," +
                                    "(?<rel>\\d+)," +
                                    "(?<name>[a-zA-Z0-9\\x20\\-]{8})" +
                                    "$");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                // Same address rule as the other handlers. A mismatch returns false without
                // touching FwReleaseData.
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    TallaLin.Scale.FwRelease release = new TallaLin.Scale.FwRelease();
                    // The release number packs major and minor as major*100 + minor. For example,
                    // 215 gives major 2 and minor 15. Bug and build are not carried in this format
                    // and are set to 0.
                    int relbyte = Int32.Parse(res.Groups["rel"].Value);
                    release.Major = relbyte / 100;
                    release.Minor = relbyte % 100;
                    release.Bug = 0;
                    release.Build = 0;
                    release.Device = res.Groups["name"].Value;
                    ((ProtocolWWS)prot).ScaleData.FwReleaseData = release;
                }
            }
            return ret;
        }
        /// <summary>
        /// Example without an address: "0102030405" followed by an 8-character name, a 2-letter
        /// language and 8 more characters gives rel 3, subrel 4 and bugrel 5. That is 28
        /// characters, or 30 with the address prefix.
        /// </summary>
        public static bool RelfManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            // The fixed-width reply has ten digits as five two-digit fields, then an 8-character
            // name, a 2-letter language and 8 trailing characters that are ignored. The address
            // prefix is optional, and a reply whose length does not fit this layout fails the
            // anchored match.
            Regex rgx = new Regex(  "^(?<address>\\d{2})?" +
                                    "(?<hwid>\\d{2})" +
                                    "(?<legalid>\\d{2})" +
                                    "(?<rel>\\d{2})" +
                                    "(?<subrel>\\d{2})" +
                                    "(?<bugrel>\\d{2})" +
                                    "(?<name>[A-Z0-9\\-\\x20]{8})" +
                                    "(?<lang>[A-Z]{2})" +
                                    ".{8}" +
                                    "$");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                // The optional address group is tried first. With Address485 set, a reply that
                // lacks the prefix has no address value and is rejected here.
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    TallaLin.Scale.FwRelease release = new TallaLin.Scale.FwRelease();
                    // The hardware and legal id fields are matched but not stored. Only the
                    // release, subrelease and bug fields reach FwReleaseData.
                    int rel = Int32.Parse(res.Groups["rel"].Value);
                    int subrel = Int32.Parse(res.Groups["subrel"].Value);
                    int bugrel = Int32.Parse(res.Groups["bugrel"].Value);
                    release.Major = rel;
                    release.Minor = subrel;
                    release.Bug = bugrel;
                    release.Build = 0;
                    release.Device = res.Groups["name"].Value;
                    ((ProtocolWWS)prot).ScaleData.FwReleaseData = release;
                }
            }
            return ret;
        }

        /// <summary>
        /// Example: "NS,1:2,3" has a nonzero first digit, so the comma list is split and platform 0
        /// gets 2 ADC filters and platform 1 gets 3. With a first digit of 0, the value is parsed
        /// as the scale's overall filter count.
        /// </summary>
        public static bool FiltersNumberManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("(?<address>\\d{2})?" +
                                  "NS,(?<adcfilt>\\d):(?<numfilters>\\d+[,\\d+]*)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    // One digit selects the target. 0 means the scale-wide count, and any other
                    // digit means per-platform counts.
                    int adc_filt = Int32.Parse(res.Groups["adcfilt"].Value);
                    if (adc_filt == 0)
                    {
                        ((ProtocolWWS)prot).ScaleData.NumFilters = Int32.Parse(res.Groups["numfilters"].Value);
                    }
                    else
                    {
                        // Platform numbers come from list position: the n-th value in the reply
                        // goes to platform n - 1, counting from 0.
                        string num_filters_string = res.Groups["numfilters"].Value;
                        string[] numfilters_split = num_filters_string.Split(',');
                        for (int i=0; i<numfilters_split.Length; i++)
                        {
                            ((ProtocolWWS)prot).ScaleData.GetPlatform(i).NumAdcFilters = Int32.Parse(numfilters_split[i]);                           
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Accepts "OK" anywhere in the reply because the pattern is not anchored, exactly like
        /// OkAnswerManager.
        /// </summary>
        public static bool FiltersSetManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("(?<address>\\d{2})?OK");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Example: "SN,0:2,LP,1.5" adds a low-pass filter with Fcut 1.5 to the scale's filter list
        /// as its second entry. "SN,1,2:1,KL,1,0.5,2" adds a Kalman filter to the ADC filter list
        /// of platform 2.
        /// </summary>
        public static bool FiltersGetManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("^(?<address>\\d{2})?" +
                                  "SN,(?<adcfilt>\\d)(,(?<platf>\\d))*:" +
                                  "(?<fid>\\d)," +
                                  "(?<ftype>\\w\\w)" +
                                  "(?<params>,\\d+(\\.\\d+)?){1,3}$");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    // A first digit of 0 targets ScaleData.Filter, and any other digit targets the
                    // ADC filter list of the platform chosen next.
                    int adc_filt = Int32.Parse(res.Groups["adcfilt"].Value);
                    // The platform group can repeat, and Value holds only its last capture, so
                    // "SN,1,3,2:..." selects platform 2. With no platform digit, the string is
                    // empty and platform 0 is used.
                    string platf_id_string = res.Groups["platf"].Value;
                    int platf_id = 0;
                    if (platf_id_string != "")
                    {
                        platf_id = Int32.Parse(platf_id_string);
                    }
                    // A single digit, so filter ids range from 0 to 9. The padding rule below
                    // treats them as starting from 1.
                    int filt_id = Int32.Parse(res.Groups["fid"].Value);
                    string f_type = res.Groups["ftype"].Value;
                    // Left at 0 for a type not listed here, which cannot equal the one to three
                    // captures the pattern requires.
                    int param_num = 0;
                    switch (f_type)
                    {
                        case "LP":
                        case "NT":
                            param_num = 1;
                            break;
                        case "KL":
                        case "MA":
                            param_num = 3;
                            break;
                        default:
                            break;
                    }
                    // The parameters are used only when the reply carries exactly as many values
                    // as the filter type needs: one for LP and NT, three for KL and MA. An unknown
                    // type expects zero, and the pattern requires at least one value, so an
                    // unknown type always returns false. MA has a count here but no case below, so
                    // it returns true without adding a filter.
                    if (res.Groups["params"].Captures.Count == param_num)
                    {
                        // Sized to the expected count, so the parsing loop below never reads past
                        // the captures.
                        double[] param_num_double = new double[param_num];
                        int i;
                        for (i = 0; i < param_num; i++)
                        {
                            // Each capture includes its leading comma, so Substring(1) strips it.
                            // The "en" culture makes the dot the decimal separator regardless of
                            // the machine's locale.
                            param_num_double[i] = Double.Parse(res.Groups["params"].Captures[i].Value.Substring(1), new CultureInfo("en"));
                        }
                        // Each branch adds exactly one filter, possibly after padding, and nothing
                        // is removed, so repeated replies for the same id keep growing the list.
                        if (adc_filt == 0)
                        {

                            // Created on demand, so the first FILTERSGS reply works even when no
                            // filter list exists yet.
                            if (((ProtocolWWS)prot).ScaleData.Filter == null)
                                ((ProtocolWWS)prot).ScaleData.Filter = new List<TFilter>();

                            // Pads the list with placeholder low-pass filters until it holds
                            // filt_id - 1 entries, and then the parsed filter is appended. If the
                            // list already holds that many or more, no padding is added and the
                            // new filter is simply appended at the end.
                            while (((ProtocolWWS)prot).ScaleData.Filter.Count < (filt_id - 1))
                            {
                                // Placeholders are plain low-pass filters with their constructor
                                // defaults. Example: filt_id 3 on an empty list adds two
                                // placeholders, so the parsed filter lands at zero-based index 2.
                                // An id of 0 or 1 adds none.
                                FilterIIRLowPass filter = new FilterIIRLowPass();
                                ((ProtocolWWS)prot).ScaleData.Filter.Add(filter);
                            }
                            // Maps the two-letter code to a filter class. The single parameter of
                            // LP and NT becomes Fcut, and the three KL parameters become P, Q and
                            // R in reply order.
                            switch (f_type)
                            {
                                case "LP": FilterIIRLowPass filter = new FilterIIRLowPass();
                                           filter.Fcut = param_num_double[0];
                                           ((ProtocolWWS)prot).ScaleData.Filter.Add(filter);
                                           break;
                                case "NT": FilterIIRNotch filterIRNotch = new FilterIIRNotch();
                                           filterIRNotch.Fcut = param_num_double[0];
                                           ((ProtocolWWS)prot).ScaleData.Filter.Add(filterIRNotch);
                                           break;
                                case "KL": FilterKalman filterKalman = new FilterKalman();
                                           filterKalman.Kalman_P = param_num_double[0];
                                           filterKalman.Kalman_Q = param_num_double[1];
                                           filterKalman.Kalman_R = param_num_double[2];
                                           ((ProtocolWWS)prot).ScaleData.Filter.Add(filterKalman);
                                           break;
                                default: break;
                            }                        
                        }
                        else
                        {
                            // GetPlatform is called again for each access, so every step here
                            // works on whatever platform object Scale returns for that id.
                            if (((ProtocolWWS)prot).ScaleData.GetPlatform(platf_id).AdcFilter == null)
                                ((ProtocolWWS)prot).ScaleData.GetPlatform(platf_id).AdcFilter = new List<TFilter>();

                            // Same padding rule as the main filter list, applied to the
                            // per-platform ADC filter list of the selected platform.
                            while (((ProtocolWWS)prot).ScaleData.GetPlatform(platf_id).AdcFilter.Count < (filt_id - 1))
                            {
                                FilterIIRLowPass filter = new FilterIIRLowPass();
                                ((ProtocolWWS)prot).ScaleData.GetPlatform(platf_id).AdcFilter.Add(filter);
                            }
                            // Same mapping from type code to filter class as for the scale-wide
                            // list.
                            switch (f_type)
                            {
                                case "LP":
                                    FilterIIRLowPass filter = new FilterIIRLowPass();
                                    filter.Fcut = param_num_double[0];
                                    ((ProtocolWWS)prot).ScaleData.GetPlatform(platf_id).AdcFilter.Add(filter);
                                    break;
                                case "NT":
                                    FilterIIRNotch filterIRNotch = new FilterIIRNotch();
                                    filterIRNotch.Fcut = param_num_double[0];
                                    ((ProtocolWWS)prot).ScaleData.GetPlatform(platf_id).AdcFilter.Add(filterIRNotch);
                                    break;
                                case "KL":
                                    FilterKalman filterKalman = new FilterKalman();
                                    filterKalman.Kalman_P = param_num_double[0];
                                    filterKalman.Kalman_Q = param_num_double[1];
                                    filterKalman.Kalman_R = param_num_double[2];
                                    ((ProtocolWWS)prot).ScaleData.GetPlatform(platf_id).AdcFilter.Add(filterKalman);
                                    break;
                                default: break;
                            }
                        }
                        // Reached only when the parameter count matched. A reply from the right
                        // address with the wrong count adds nothing and returns false.
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Example: "N:4,2,3,1" stores 4 scale-wide filters and gives platform 0 two ADC filters,
        /// platform 1 three and platform 2 one, provided PlatformsNum exceeds 2.
        /// </summary>
        public static bool FiltersBuildManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            string answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                    "N:(?<numfilters>\\d+),(?<numadcfilters>\\d+)(?<numadcfilters2>(,\\d+)*)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    ((ProtocolWWS)prot).ScaleData.NumFilters = Int32.Parse(res.Groups["numfilters"].Value);
                    ((ProtocolWWS)prot).ScaleData.GetPlatform(0).NumAdcFilters = Int32.Parse(res.Groups["numadcfilters"].Value);

                    // This holds the counts after the first platform, each with a leading comma,
                    // such as ",3,1". It is empty when the reply names only platform 0.
                    string adcfilters_string = res.Groups["numadcfilters2"].Value;
                    if (adcfilters_string != "")
                    {
                        // The leading comma makes element 0 of the split empty, so the loop starts
                        // at 1, and each index i is also the platform number.
                        string[] adcfilters_nums = adcfilters_string.Split(',');
                        for (int i = 1; i < adcfilters_nums.Length; i++)
                        {
                            int idx = i;
                            // Counts for platforms beyond PlatformsNum are dropped silently.
                            if (idx < ((ProtocolWWS)prot).ScaleData.PlatformsNum)
                            {
                                ((ProtocolWWS)prot).ScaleData.GetPlatform(idx).NumAdcFilters = Int32.Parse(adcfilters_nums[i]);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        public static bool FiltersRemoveManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("(?<address>\\d{2})?OK");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                }
            }
            return ret;
        }

        public static bool FiltersGetMaxManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            // CheckCommandAnswer sets LastException before this handler runs. An ERR01 reply to
            // FILTERSM means the device does not know the command, so the fixed older maximum is
            // used and the reply counts as handled.
            if ((((ProtocolWWS)prot).LastException) == (int)eException.ExceptionCommandWrong)
            {
                ret = true;
                ProtocolWWS prot_spec = (ProtocolWWS)prot;
                // Config.MAX_FILTERS_OLD replaces any value a device reply would give, so the
                // ERR01 case never reads the reply body.
                prot_spec.ScaleData.MaxFilters = XSpeedTool.Config.MAX_FILTERS_OLD;
            }
            else
            {
                String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
                // Only one digit is captured, so the stored maximum ranges from 0 to 9. For "M:12"
                // the match takes just the 1.
                Regex rgx = new Regex("(?<address>\\d{2})?" +
                                  "M:(?<maxfilters>\\d)");
                Match res = rgx.Match(answer_string);
                if (res.Success == true)
                {
                    if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                    {
                        ret = true;
                        int max_filters = Int32.Parse(res.Groups["maxfilters"].Value);
                        ProtocolWWS prot_spec = (ProtocolWWS)prot;
                        prot_spec.ScaleData.MaxFilters = max_filters;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Example: "0000001A,-150,20" stores Status 26 (hex 1A), Gross -150 and Tare 20. Tare
        /// allows no minus sign, so a reply with a negative tare does not match.
        /// </summary>
        public static bool GetWeightManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("(?<address>\\d{2})?" +
                                  "(?<status>[0-9a-fA-F]{8})," +
                                  "(?<gross>[\\d\\-]+)," +
                                  "(?<tare>\\d+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                // Status, Gross and Tare are written together only after the address passes, so a
                // rejected reply changes none of them.
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    String status_string = res.Groups["status"].Value;
                    String gross_string = res.Groups["gross"].Value;
                    String tare_string = res.Groups["tare"].Value;
                    ((ProtocolWWS)prot).ScaleData.Status = UInt32.Parse(status_string, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    ((ProtocolWWS)prot).ScaleData.Gross  = Int32.Parse(gross_string);
                    ((ProtocolWWS)prot).ScaleData.Tare   = Int32.Parse(tare_string);
                }
            }
            return ret;
        }
        /// <summary>
        /// Same layout as the WEIGHTA reply, but the middle field is ten times the weight and is
        /// also kept unchanged in ScaleData.Netx10.
        /// </summary>
        public static bool GetWeightx10Manager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("(?<address>\\d{2})?" +
                                  "(?<status>[0-9a-fA-F]{8})," +
                                  "(?<netx10>[\\d\\-]+)," +
                                  "(?<tare>\\d+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    String status_string    = res.Groups["status"].Value;
                    String netx10_string    = res.Groups["netx10"].Value;
                    String tare_string      = res.Groups["tare"].Value;
                    ((ProtocolWWS)prot).ScaleData.Status = UInt32.Parse(status_string, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    Int32 netx10_int = Int32.Parse(netx10_string);
                    Int32 tare_int = Int32.Parse(tare_string);
                    // Integer division truncates toward zero, so the extra tenth digit is dropped
                    // rather than rounded: a reading of 1257 gives 125, and -1257 gives -125.
                    Int32 gross_int = netx10_int / 10;
                    // The sum of the truncated value and the tare is what gets stored in Gross,
                    // while Netx10 keeps the full reading. For example, 1257 with a tare of 30
                    // gives 125 + 30 = 155.
                    Int32 net_int = gross_int + tare_int;
                    ((ProtocolWWS)prot).ScaleData.Gross     = net_int;
                    ((ProtocolWWS)prot).ScaleData.Netx10    = netx10_int;
                    ((ProtocolWWS)prot).ScaleData.Tare      = tare_int;
                }
            }
            return ret;
        }
        /// <summary>
        /// Example: "0000000F,500,0,1,2" stores Status 15, Gross 500, Tare 0, Buf0State 1 and
        /// Buf1State 2. Each buffer state must be a single digit.
        /// </summary>
        public static bool GetWeightAndBufsStatesManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("(?<address>\\d{2})?" +
                                  "(?<status>[0-9a-fA-F]{8})," +
                                  "(?<gross>[\\d\\-]+)," +
                                  "(?<tare>\\d+)," +
                                  "(?<buf0>\\d)," +
                                  "(?<buf1>\\d)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    String status_string    = res.Groups["status"].Value;
                    String gross_string     = res.Groups["gross"].Value;
                    String tare_string      = res.Groups["tare"].Value;
                    String buf0_string      = res.Groups["buf0"].Value;
                    String buf1_string      = res.Groups["buf1"].Value;
                    ((ProtocolWWS)prot).ScaleData.Status    = UInt32.Parse(status_string, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    ((ProtocolWWS)prot).ScaleData.Gross     = Int32.Parse(gross_string);
                    ((ProtocolWWS)prot).ScaleData.Tare      = Int32.Parse(tare_string);
                    ((ProtocolWWS)prot).Buf0State           = Int32.Parse(buf0_string);
                    ((ProtocolWWS)prot).Buf1State           = Int32.Parse(buf1_string);
                }
            }
            return ret;
        }
        /// <summary>
        /// Example: "00000000,-1234,567" stores Status 0, Adc -1234 and uVolt 567. Gross and Tare
        /// in ScaleData are left untouched by this reply.
        /// </summary>
        public static bool GetAdCcuVManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("(?<address>\\d{2})?" +
                                  "(?<status>[0-9a-fA-F]{8})," +
                                  "(?<adc>[\\d\\-]+)," +
                                  "(?<uvolt>[\\d\\-]+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    String status_string = res.Groups["status"].Value;
                    String adc_string = res.Groups["adc"].Value;
                    String uvolt_string = res.Groups["uvolt"].Value;
                    ((ProtocolWWS)prot).ScaleData.Status    = UInt32.Parse(status_string, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    ((ProtocolWWS)prot).ScaleData.Adc       = Int32.Parse(adc_string);
                    ((ProtocolWWS)prot).ScaleData.uVolt     = Int32.Parse(uvolt_string);
                }
            }
            return ret;
        }

        /// <summary>
        /// Example: "MODE:1,2.5,-0.3,50,100,0.1,1.0" enables checking with threshold 2.5, dynamic
        /// zero -0.3, counters 50 and 100, tolerance band 0.1 and factor 1.0. Only the dynamic zero
        /// may be negative.
        /// </summary>
        public static bool GetCheckManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex("(?<address>\\d{2})?" +
                                  "MODE:(?<mode>\\d)," +
                                  "(?<threshold>\\d+(\\.\\d+)?)," +
                                  "(?<dynzero>\\-?\\d+(\\.\\d+)?)," +
                                  "(?<counter1>\\d+)," +
                                  "(?<counter2>\\d+)," +
                                  "(?<tolband>\\d+(\\.\\d+)?)," +
                                  "(?<factor>\\d+(\\.\\d+)?)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    String mode_string      = res.Groups["mode"].Value;
                    String threshold_string = res.Groups["threshold"].Value;
                    String dynzero_string   = res.Groups["dynzero"].Value;
                    String counter1_string  = res.Groups["counter1"].Value;
                    String counter2_string  = res.Groups["counter2"].Value;
                    String tolband_string   = res.Groups["tolband"].Value;
                    String factor_string    = res.Groups["factor"].Value;
                    // The Threshold and Factor properties of this class are not updated. The
                    // parsed values go only into ScaleData.CheckSettingsValue.
                    ProtocolWWS prot_spec = (ProtocolWWS)prot;
                    // Any nonzero mode enables checking. The mode digit is also cast to the
                    // CheckMode enum unchanged.
                    if (mode_string != "0")
                        prot_spec.CheckEnable = true;
                    else
                        prot_spec.CheckEnable = false;
                    // A fresh settings object replaces the old one, so no field from an earlier
                    // reply survives.
                    prot_spec.ScaleData.CheckSettingsValue = new TallaLin.Scale.CheckSettings();
                    prot_spec.ScaleData.CheckSettingsValue.CheckMode        = (TallaLin.Scale.CheckSettings.eCheckMode)Int32.Parse(mode_string);
                    // All decimal fields use the "en" culture so that a dot decimal separator is
                    // read the same on any machine locale.
                    prot_spec.ScaleData.CheckSettingsValue.ThresholdLevel   = Double.Parse(threshold_string, new CultureInfo("en"));
                    prot_spec.ScaleData.CheckSettingsValue.DynamicZero      = Double.Parse(dynzero_string, new CultureInfo("en"));
                    prot_spec.ScaleData.CheckSettingsValue.SettingCounter   = Int32.Parse(counter1_string);
                    prot_spec.ScaleData.CheckSettingsValue.MeasuringCounter = Int32.Parse(counter2_string);
                    prot_spec.ScaleData.CheckSettingsValue.ToleranceBand    = Double.Parse(tolband_string, new CultureInfo("en"));
                    prot_spec.ScaleData.CheckSettingsValue.Factor           = Double.Parse(factor_string, new CultureInfo("en"));
                    // Read from ScaleData, where GetRateManager's call to setRate is the place in
                    // this class that can change it.
                    int adc_rate = prot_spec.ScaleData.Rate;
                    // Counters are in samples, so dividing by the ADC rate gives seconds. For
                    // example, 50 samples at 100 Hz gives 0.5 s. The rate comes from ScaleData and
                    // is not read here, so RATEG should be answered first. With a rate of 0, the
                    // double division yields Infinity or NaN, not an exception.
                    prot_spec.ScaleData.CheckSettingsValue.SettingTime      = (double)prot_spec.ScaleData.CheckSettingsValue.SettingCounter / (double)adc_rate;
                    // Example: a MeasuringCounter of 100 at a rate of 50 gives a MeasuringTime of
                    // 2.0 s.
                    prot_spec.ScaleData.CheckSettingsValue.MeasuringTime    = (double)prot_spec.ScaleData.CheckSettingsValue.MeasuringCounter / (double)adc_rate;
                }
            }
            return ret;
        }
        /// <summary>
        /// Shared by CHECKW and CHECKD. Example: "WEIGHT: OK,12.5" sets the weight present, valid
        /// and equal to 12.5, while "WEIGHT: NO" only clears GotWeightPresent. The space after the
        /// colon is required.
        /// </summary>
        public static bool GetCheckWeightManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
           
            Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                    "WEIGHT: (?<weight>(((?<valid>(OK|KO)),(?<weightvalue>\\d+(\\.\\d+)?))|NO))");
            
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    ProtocolWWS prot_spec = (ProtocolWWS)prot;
                    String weight_present = res.Groups["weight"].Value;
                    // The outer group holds either "NO" or the whole "OK,12.5" text, so comparing
                    // it to "NO" separates the two forms.
                    if (weight_present == "NO")
                    {
                        prot_spec.GotWeightPresent = false;
                    }
                    else
                    {
                        prot_spec.GotWeightPresent = true;

                        String valid = res.Groups["valid"].Value;
                        if (valid == "OK")
                            prot_spec.ValidWeight = true;
                        else
                            prot_spec.ValidWeight = false;

                        String weight_value = res.Groups["weightvalue"].Value;
                        prot_spec.GotWeight = Double.Parse(weight_value, new CultureInfo("en"));
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// The address group is built into the pattern only when Address485 is set, so the first
        /// two digits of the reply are then always read as the address. Example with address 5:
        /// "051250,300" gives address 05, on 1250 and off 300.
        /// </summary>
        public static bool GetTriggersManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex((prot.Address485 > 0 ? "(?<address>\\d{2})" : "") +
                                    "(?<trigon>\\d+)," +
                                    "(?<trigoff>\\d+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                // With Address485 at 0 the pattern has no address group, and the check passes on
                // the first condition without reading it.
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    ProtocolWWS prot_spec = (ProtocolWWS)prot;
                    String trigon       = res.Groups["trigon"].Value;
                    String trigoff      = res.Groups["trigoff"].Value;
                    int decimals        = prot_spec.ScaleData.Decimals;
                    // The triggers arrive as integers scaled by the display decimals. For example,
                    // 1250 with 2 decimals gives 12.5. Decimals must already be set in ScaleData.
                    // Double.Parse here uses the current culture, which is harmless for digit-only
                    // input.
                    double temp         = Double.Parse(trigon);
                    temp                = temp / ((double)Math.Pow(10.0, decimals));
                    prot_spec.CaptureTriggerOn = temp;
                    temp                = Double.Parse(trigoff);
                    temp                = temp / ((double)Math.Pow(10.0, decimals));
                    prot_spec.CaptureTriggerOff = temp;
                }
            }
            return ret;
        }
        /// <summary>
        /// Example with Address485 5: "0512" gives NumWeighs 12. With an address set, at least
        /// three digits are needed, because the first two are always taken as the address.
        /// </summary>
        public static bool GetWeighsNrManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  (prot.Address485 > 0 ? "(?<address>\\d{2})" : "") +
                                    "(?<nw>\\d+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    ProtocolWWS prot_spec = (ProtocolWWS)prot;
                    String nw = res.Groups["nw"].Value;
                    prot_spec.NumWeighs = Int32.Parse(nw);
                }
            }
            return ret;
        }
        /// <summary>
        /// Example: "1,200,0,50;4,180,50,40" yields two records, each with flag, weight, start and
        /// count. Every repetition of the wdata group is kept as a separate capture, which is what
        /// the loop below walks.
        /// </summary>
        public static bool GetWeighsInfoManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                    "(?<wdata>\\d+,\\d+,\\d+,\\d+;?)+");
            // Second pattern that splits one captured record into its four numbers. The trailing
            // semicolon is optional so the last record also matches.
            Regex rgx_data = new Regex( "(?<flag>\\d+),(?<weight>\\d+),(?<start>\\d+),(?<num>\\d+);?");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    ProtocolWWS prot_spec = (ProtocolWWS)prot;
                    // One capture per record, in reply order, so record i gets index start_idx +
                    // i.
                    int num_captures = res.Groups["wdata"].Captures.Count;
                    // sent_params[0] must be the boxed int index of the first weigh requested.
                    // Records are numbered from it: a start of 10 with three records gives indexes
                    // 10, 11 and 12. A null or non-int parameter throws.
                    int start_idx = (int)sent_params[0];
                    // The list is replaced on every reply, so Weighs holds only the records from
                    // the latest CPWT answer.
                    prot_spec.Weighs = new List<CapturedWeigh>();
                    for (int i = 0; i < num_captures; i++)
                    {
                        CapturedWeigh weigh = new CapturedWeigh();
                        weigh.Index = start_idx + i;
                        String capture_string = res.Groups["wdata"].Captures[i].Value;
                        Match res_data = rgx_data.Match(capture_string);
                        // Each capture already has the four-number shape, so this match succeeds
                        // for every capture and each record is added.
                        if (res_data.Success == true)
                        {
                            weigh.flag          = Int32.Parse(res_data.Groups["flag"].Value);
                            weigh.weight        = Int32.Parse(res_data.Groups["weight"].Value);
                            weigh.start_index   = Int32.Parse(res_data.Groups["start"].Value);
                            weigh.num_points    = Int32.Parse(res_data.Groups["num"].Value);
                            prot_spec.Weighs.Add(weigh);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Example without an address: "-3,7,12" stores the points -3, 7 and 12. With an address
        /// set, the first two digits are taken as the address, as in "05-3,7".
        /// </summary>
        public static bool GetWeighsPointsManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  (prot.Address485 > 0 ? "(?<address>\\d{2})" : "") +
                                    "(?<wdata>(\\-?\\d+),?)+");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    ProtocolWWS prot_spec = (ProtocolWWS)prot;
                    int num_captures = res.Groups["wdata"].Captures.Count;
                    // The list is cleared, not recreated, so the points hold only this reply while
                    // the list instance stays the same.
                    if (prot_spec.CapturedPoints == null)
                        prot_spec.CapturedPoints = new List<int>();
                    else
                        prot_spec.CapturedPoints.Clear();
                    for (int i = 0; i < num_captures; i++)
                    {
                        String capture_string = res.Groups["wdata"].Captures[i].Value;
                        // Every capture except possibly the last carries its separating comma,
                        // which must be removed before Int32.Parse.
                        if (capture_string.EndsWith(",") == true)
                            capture_string = capture_string.Substring(0, capture_string.Length - 1);
                        int val = Int32.Parse(capture_string);
                        prot_spec.CapturedPoints.Add(val);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Example: "-120" stores Zero -120. With Address485 set, the reply must start with two
        /// address digits, such as "05-120", but their value is not compared.
        /// </summary>
        private static bool GetZeroManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            // Unlike most handlers, this one and the handlers that follow skip the RS-485 address
            // check, so a reply from any address is accepted.
            Regex rgx = new Regex(  (prot.Address485 > 0 ? "(?<address>\\d{2})" : "") +
                                    "(?<zdata>\\-?\\d+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                ret = true;
                ProtocolWWS prot_spec = (ProtocolWWS)prot;
                int val = Int32.Parse(res.Groups["zdata"].Value);
                prot_spec.Zero = val;
            }
            return ret;
        }
        /// <summary>
        /// Example: "RATE: 100" passes 100 to setRate. A reply without the space after the colon
        /// does not match.
        /// </summary>
        private static bool GetRateManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                    "RATE: (?<rate>\\d+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                ret = true;
                ProtocolWWS prot_spec = (ProtocolWWS)prot;
                int val = Int32.Parse(res.Groups["rate"].Value);
                // The second argument to setRate is passed as false. Its meaning is defined in
                // Scale.
                prot_spec.ScaleData.setRate(val, false);
            }
            return ret;
        }
        /// <summary>
        /// Example: "ALTR: 1,8,4,2" sets the filter of platform 1 to window 8, average 4 and pit 2.
        /// "ALTR: 8,4,2" has only three numbers, so the optional platform group backs off and
        /// platform 0 is used.
        /// </summary>
        private static bool GetAlphaTrimmedManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                    "ALTR: ((?<platform>\\d),)?(?<win>\\d+),(?<avg>\\d+),(?<pit>\\d+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                ret = true;
                ProtocolWWS prot_spec = (ProtocolWWS)prot;
                int platform = 0;
                string platform_str = res.Groups["platform"].Value;
                if (platform_str != "")
                {
                    platform = Int32.Parse(platform_str);
                }
                int win = Int32.Parse(res.Groups["win"].Value);
                int avg = Int32.Parse(res.Groups["avg"].Value);
                int pit = Int32.Parse(res.Groups["pit"].Value);
                // A new filter object replaces the platform's previous one, so no setting from an
                // earlier reply is kept.
                FilterAlfaTrim filt = new FilterAlfaTrim();
                filt.MovingAverageWindow = win;
                filt.MovingAverageAverage = avg;
                filt.MovinAveragePit = pit;
                prot_spec.ScaleData.GetPlatform(platform).AlphaTrimmedFilter = filt;
            }
            return ret;
        }
        /// <summary>
        /// Example: "BUFF2" stores BufferId 2. The reply must contain the letters "BUFF" followed
        /// directly by digits.
        /// </summary>
        private static bool BufferRequestManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                    "BUFF(?<buffid>\\d+)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                ret = true;
                int val = Int32.Parse(res.Groups["buffid"].Value);
                ProtocolWWS prot_spec = (ProtocolWWS)prot;
                prot_spec.BufferId = val;
            }
            return ret;
        }
        /// <summary>
        /// Example: "3" stores MultiOffset 3, and "OK" stores 0. Only one digit is taken, so a
        /// reply of "12" is read as offset 1.
        /// </summary>
        private static bool MultiOffsetManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                    "((?<offset>\\d)|OK)");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                ret = true;
                int val = 0;
                // An empty offset group means the "OK" branch matched, so the value stays 0.
                if (res.Groups["offset"].Value != "")
                {
                    val = Int32.Parse(res.Groups["offset"].Value);
                }
                ProtocolWWS prot_spec = (ProtocolWWS)prot;
                prot_spec.MultiOffset = val;
            }
            return ret;
        }
        /// <summary>
        /// sent_params[0] is cast to string, so a non-string first parameter throws
        /// InvalidCastException.
        /// </summary>
        private static bool ProtocolAnswerManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            // When the first parameter sent was "H", the reply is a list of protocols. Any other
            // request expects a reply of exactly "OK", with no address prefix and no framing.
            if ((sent_params != null) && (sent_params.Length > 0) && ((string)sent_params[0] == "H"))
            {
                //answer H con id x
                Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                        "PROTS:(?<groups>(\\d+,[A-Za-z0-9\\.\\x20]+(\\(\\d:ASCII, \\d:RTU\\))?;?)+)");
                Match res = rgx.Match(answer_string);
                if (res.Success == true)
                {
                    string group_string = res.Groups["groups"].Value;
                    Regex rgx_param = new Regex("(?<protid>\\d+),(?<protname>[A-Za-z0-9\\.\\x20]+)(\\((?<mbascii>\\d):ASCII, (?<mbrtu>\\d):RTU\\))?;?");
                    // The list is walked with NextMatch, one protocol entry per match. Example:
                    // "1,ASCII;2,Modbus(3:ASCII, 4:RTU)" sets ModbusProtId 2 and MbRtuId 4.
                    Match res_param = rgx_param.Match(group_string);
                    ((ProtocolWWS)prot).ModbusProtId = -1;
                    ((ProtocolWWS)prot).MbRtuId = -1;
                    if (res_param.Success == true)
                    {
                        // The loop runs until NextMatch fails, so every entry in the group is
                        // visited and the last modbus entry decides the stored ids.
                        for (; res_param.Success == true; res_param = res_param.NextMatch())
                        {
                            string prot_id_string               = res_param.Groups["protid"].Value;
                            string prot_name_string             = res_param.Groups["protname"].Value;
                            // A plain "modbus" entry reports ASCII and RTU sub-ids, and only the
                            // RTU one is kept. A "modbus rtu" entry has no sub-ids, so MbRtuId
                            // stays -1. A later matching entry overwrites an earlier one. A
                            // "modbus" entry without the ASCII/RTU suffix makes Int32.Parse throw
                            // on the empty RTU value.
                            if (prot_name_string.ToLowerInvariant().Trim() == "modbus")
                            {
                                string prot_modbus_ascii_string     = res_param.Groups["mbascii"].Value;
                                string prot_modbus_rtu_string       = res_param.Groups["mbrtu"].Value;

                                ((ProtocolWWS)prot).ModbusProtId = Int32.Parse(prot_id_string);
                                ((ProtocolWWS)prot).MbRtuId = Int32.Parse(prot_modbus_rtu_string);
                            }
                            else if (prot_name_string.ToLowerInvariant().Trim() == "modbus rtu")
                            {
                                ((ProtocolWWS)prot).ModbusProtId = Int32.Parse(prot_id_string);
                                ((ProtocolWWS)prot).MbRtuId = -1;
                            }

                        }
                        // True only when at least one protocol entry parsed. A PROTS reply whose
                        // group does not re-match gives false, even though the ids were reset.
                        ret = true;
                    }
                }
            }
            else
            {
                //answer OK
                if (answer_string == "OK")
                    ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Used by most setter commands in the table. The pattern is not anchored, so "OK" anywhere
        /// in the reply, after an optional two-digit address, counts as success.
        /// </summary>
        public static bool OkAnswerManager(Protocol prot, Byte[] answer, int start_index, object[] sent_params=null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex(  "(?<address>\\d{2})?" +
                                    "OK");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// Parses a comma-separated run of signed integers exactly as GetWeighsPointsManager does
        /// and writes them into the same CapturedPoints list. Example: "10,-4,22" stores 10, -4 and
        /// 22.
        /// </summary>
        public static bool AdcContRx(Protocol prot, Byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;
            String answer_string = Encoding.ASCII.GetString(answer, start_index, answer.Length - start_index);
            Regex rgx = new Regex((prot.Address485 > 0 ? "(?<address>\\d{2})" : "") +
                                  "(?<wdata>(\\-?\\d+),?)+");
            Match res = rgx.Match(answer_string);
            if (res.Success == true)
            {
                if ((prot.Address485 == 0) || ((res.Groups["address"].Value != "") && (Int32.Parse(res.Groups["address"].Value) == prot.Address485)))
                {
                    ret = true;
                    ProtocolWWS prot_spec = (ProtocolWWS)prot;
                    int num_captures = res.Groups["wdata"].Captures.Count;
                    // The list is reused and cleared here too, so each RXCONT reply replaces every
                    // point left by the previous RXCONT or CPDT reply.
                    if (prot_spec.CapturedPoints == null)
                        prot_spec.CapturedPoints = new List<int>();
                    else
                        prot_spec.CapturedPoints.Clear();
                    for (int i = 0; i < num_captures; i++)
                    {
                        String capture_string = res.Groups["wdata"].Captures[i].Value;
                        if (capture_string.EndsWith(",") == true)
                            capture_string = capture_string.Substring(0, capture_string.Length - 1);
                        int val = Int32.Parse(capture_string);
                        prot_spec.CapturedPoints.Add(val);
                    }
                }
            }
            return ret;
        }
    }
}
