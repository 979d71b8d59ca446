/*
 * Turns command names into ASCII frames for a device addressed by a two-digit bus number, and
 * turns its answers into values on the Scale held in ScaleData. Send looks the name up in Commands
 * and builds a frame from a start byte, two address digits, a rolling packet digit, the command
 * text, optional comma-led parameters, a two-character XOR checksum and the end byte.
 * CheckCommandAnswer hands an answer to the parser listed for that command, or to CheckAnswer
 * alone when the entry has none. Every parser first runs CheckAnswer, which checks length,
 * checksum, address and a zero result code, then reads the comma-separated fields with
 * GetNextParameter. PacketId advances on each frame built, Send clears the receive state, and
 * CheckAnswer reports length, checksum and address failures in _LastError.
 */
using System;
using System.Runtime.InteropServices;
using TallaLin;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ObmeRex
{
    /// <summary>
    /// Protocol variant whose answer handlers are static methods that take the Protocol as their
    /// first argument and cast it back to ProtocolWRJE, so they only work when called with an
    /// instance of this class.
    /// </summary>
    public class ProtocolWRJE : Protocol
    {
        /// <summary>
        /// Packet digit for the next command header. Both frame builders send it as one ASCII digit
        /// and then advance it through 1..9, wrapping from 9 back to 1. It starts at 1.
        /// </summary>
        public int PacketId { get { return _PacketId; } set { _PacketId = value; } }

        int _PacketId = 1;

        /// <summary>
        /// Byte size of the marshaled answer header, set by the constructor. Parsers add it to
        /// start_index to reach the first field.
        /// </summary>
        public int AnswerHeaderLength { get { return _AnswerHeaderLength; } set { _AnswerHeaderLength = value; } }

        int _AnswerHeaderLength;

        /// <summary>
        /// Scale object that every answer parser writes its decoded fields into. The constructor
        /// creates it, and it can be replaced from outside.
        /// </summary>
        public Scale ScaleData
        {
            get
            {
                return _ScaleData;
            }
            set
            {
                _ScaleData = value;
            }
        }

        Scale _ScaleData;

        /// <summary>
        /// Answer header layout: start byte, two ASCII address digits, packet digit and two ASCII
        /// result digits. Pack = 1 gives 6 bytes in wire order with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TAnswerFrameHeader
        {
            public byte StartFrame;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Address;
            public byte PacketId;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Result;
        }

        /// <summary>
        /// Command header layout: start byte, two ASCII address digits and the packet digit, packed
        /// to 4 bytes. The builders assign Address a two-byte array before marshaling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TCommandFrameHeader
        {
            public byte StartFrame;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Address;
            public byte PacketId;
        }

        /// <summary>
        /// Send and CheckCommandAnswer search this table by Cmd with an exact, case-sensitive
        /// match, and the first match wins, so a duplicate text would hide later entries. Names
        /// ending in '?' read values; the others write or act. Where an entry has no
        /// ManageAnswerFunction, CheckCommandAnswer only runs CheckAnswer. Where it has no
        /// FormatCommandFunction, Send uses GenericCommandFormatter.
        /// </summary>
        public Command[] Commands =
        {
            // READ commands ***************************************************************************************************
            new Command("HWINFO?", null, CommanHwInfMmanager),
              new Command("VERSION?", null, CommandVersionManager),
              new Command("PLNUM?", null, CommandPlatformsNumManager),
              new Command("MAXPLNUM?", null, CommandMaxPlatformsNumManager),
              new Command("CHNUM?", null, CommandChannelsNumManager),
              new Command("CHTYPE?", null, CommandChannelTypeManager),
              new Command("DCBRAND?", null, CommandDCBrandManager),
              new Command("TRIM?", null, CommandTrimManager),
              new Command("RATE?", null, CommandRateManager),
              new Command("GAIN?", null, CommandGainManager),
              new Command("RANGE?", null, CommandRangeManager),
              new Command("EQUCOEFF?", null, CommandEqucoeffManager),
              new Command("CALPOINT?", null, CommandCalPointManager),
              new Command("CALZONE?", null),
              new Command("USEZONE?", null),
              new Command("UM?", null, CommandUnitManager),
              new Command("DECPOS?", null, CommandDecPosManager),
              new Command("MULRANGE?", null, CommandMulRangeManager),
              new Command("TARE?", null),
              new Command("REFER?", null),
              new Command("FILTERED?", null),
              new Command("CHFILTERED?", null),
              new Command("WEIGHT?", null, CommandWeightManager),
             // WRITE commands
              new Command("PL"),
              new Command("PLNUM"),
              new Command("CHNUM"),
              new Command("CHTYPE"),
              new Command("DCBRAND"),
              new Command("RATE"),
              new Command("TRIM"),
              new Command("RANGE"),
              new Command("UM"),
              new Command("DECPOS"),
              new Command("MULRANGE"),
              new Command("EQUCOEFF"),
              new Command("CALINIT"),
              new Command("CALEND"),
              new Command("CALPOINT"),
              new Command("ZERO"),
             // ACTION commands
              new Command("SAVE"),
              new Command("QUIT"),
        };

        /// <summary>
        /// Sets up the header size and a fresh Scale. This class's frame builders only ever use the
        /// first byte of Startframe and of EndFrame.
        /// </summary>
        public ProtocolWRJE(int add485, byte[] start_frame, byte[] end_frame) : base(add485, start_frame, end_frame)
        {
            _CheckAckNak = true;

            // Taken from the struct rather than written as a literal, so the parsers' field offset
            // follows the header layout: 1 + 2 + 1 + 2 = 6 bytes.
            _AnswerHeaderLength = Marshal.SizeOf(new TAnswerFrameHeader());

            _ScaleData = new Scale(1);
        }

        /// <summary>
        /// Computes the XOR of len bytes from start_index and returns it as two uppercase hex ASCII
        /// characters, high nibble first. Example: bytes 0x31 and 0x6B XOR to 0x5A, giving '5' (5 +
        /// 0x30) and 'A' (10 + 0x37 = 0x41). With len 0 the result is "00".
        /// </summary>
        static public byte[] CalcCRC(byte[] data, int start_index, int len)
        {
            byte crc = 0;
            for (int k = 0; k < len; k++)
            {
                crc = (byte)(crc ^ data[start_index + k]);
            }

            byte[] crc_asc = new byte[2];

            // Split into high and low nibble, each in 0..15.
            crc_asc[0] = (byte)(crc / 16);
            crc_asc[1] = (byte)(crc % 16);

            // Nibbles 10..15 get 0x37 so they land on 'A'..'F'; nibbles 0..9 get 0x30 for
            // '0'..'9'.
            if (crc_asc[0] > 9)
            {
                crc_asc[0] += 0x37;
            }
            else
            {
                crc_asc[0] += 0x30;
            }

            if (crc_asc[1] > 9)
            {
                crc_asc[1] += 0x37;
            }
            else
            {
                crc_asc[1] += 0x30;
            }

            return crc_asc;
        }

        /// <summary>
        /// Builds the 4-byte command header for prot and advances its PacketId, so each call uses
        /// up one packet digit. The struct goes through a temporary unmanaged buffer to get its
        /// packed bytes. prot must be a ProtocolWRJE, or the cast throws.
        /// </summary>
        static byte[] FormatCommandHeader(Protocol prot)
        {
            TCommandFrameHeader header = new TCommandFrameHeader();

            header.Address = new byte[2];

            header.StartFrame = prot.Startframe[0];

            // Address485 is written as two decimal ASCII digits: 7 becomes '0','7' and 23 becomes
            // '2','3'. Only 0..99 fit this form.
            header.Address[0] = (byte)(prot.Address485 / 10 + 0x30);
            header.Address[1] = (byte)(prot.Address485 % 10 + 0x30);

            // The current digit goes out now and the stored one moves on. With PacketId 9, this
            // header carries '9' and PacketId becomes 1.
            int cur_packet_id = ((ProtocolWRJE)(prot)).PacketId;
            header.PacketId = (byte)(cur_packet_id + 0x30);
            cur_packet_id++;

            // The wrap keeps the stored digit in 1..9, so these builders never produce 0
            // themselves.
            if (cur_packet_id > 9)
            {
                cur_packet_id = 1;
            }

            ((ProtocolWRJE)(prot)).PacketId = cur_packet_id;

            byte[] byteArray = new byte[Marshal.SizeOf(header)];

            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(header));

            Marshal.StructureToPtr(header, ptr, false);

            Marshal.Copy(ptr, byteArray, 0, Marshal.SizeOf(header));

            Marshal.FreeHGlobal(ptr);

            return byteArray;
        }

        /// <summary>
        /// Builds a full command frame in this order: the header (built inline), the ASCII command
        /// text, each parameter preceded by a comma, the two-character checksum over all earlier
        /// bytes, and the end byte. Example: Send("RATE", new object[] { 3 }) gives header + "RATE"
        /// + ",3" + 2 checksum bytes + end byte, which is 4 + 4 + 2 + 2 + 1 = 13 bytes.
        /// </summary>
        static byte[] GenericCommandFormatter(Protocol prot, Command cmd, object[] parameters = null)
        {
            TCommandFrameHeader header = new TCommandFrameHeader();
            header.Address = new byte[2];
            header.StartFrame = prot.Startframe[0];
            header.Address[0] = (byte)(prot.Address485 / 10 + 0x30);
            header.Address[1] = (byte)(prot.Address485 % 10 + 0x30);

            // Same packet-digit step as FormatCommandHeader, so either builder advances the shared
            // counter.
            int cur_packet_id = ((ProtocolWRJE)(prot)).PacketId;
            header.PacketId = (byte)(cur_packet_id + 0x30);
            cur_packet_id++;

            if (cur_packet_id > 9)
            {
                cur_packet_id = 1;
            }

            ((ProtocolWRJE)(prot)).PacketId = cur_packet_id;

            // Stays empty when parameters is null or holds no int or double, and the frame then
            // has no parameter part.
            byte[] cmd_params = new byte[0];
            if (parameters != null)
            {
                List<string> str_parameters = new List<string>();
                int cmd_params_len = 0;
                for (int k = 0; k < parameters.Length; k++)
                {
                    // Only boxed int and double are encoded; any other type is skipped without
                    // error, and a null element throws because GetType is called on it. Each kept
                    // value adds its text length plus one for the leading comma.
                    if (parameters[k].GetType() == typeof(int))
                    {
                        int val = (int)parameters[k];
                        string str = val.ToString();
                        str_parameters.Add(str);
                        cmd_params_len += (str.Length + 1);
                    }
                    else if (parameters[k].GetType() == typeof(double))
                    {
                        double val = (double)parameters[k];
                        // Six fixed decimals in an English culture, so the separator is always '.'
                        // and never clashes with the comma field separator. For example, 2.5
                        // becomes "2.500000".
                        string str = val.ToString("0.000000", new CultureInfo("en"));
                        str_parameters.Add(str);
                        cmd_params_len += (str.Length + 1);
                    }
                }

                // The second pass writes ",p1,p2..." into the buffer sized by the first pass. For
                // example, ints 3 and 250 give ",3,250", which is 6 bytes.
                if (str_parameters.Count > 0)
                {
                    cmd_params = new byte[cmd_params_len];
                    int dest_index = 0;
                    for (int k = 0; k < str_parameters.Count; k++)
                    {
                        // Each value gets a leading comma. The copy length uses the string length,
                        // which equals the byte count because number text is plain ASCII.
                        cmd_params[dest_index] = 0x2C;
                        dest_index++;
                        Array.Copy(System.Text.Encoding.ASCII.GetBytes(str_parameters[k]), 0, cmd_params, dest_index, str_parameters[k].Length);
                        dest_index += str_parameters[k].Length;
                    }
                }
            }

            // Size is header + command text + parameters + 2 checksum characters + 1 end byte; the
            // checksum and end byte fill the tail below.
            byte[] cmdArray = new byte[Marshal.SizeOf(header) + cmd.Cmd.Length + cmd_params.Length + 2 + 1];
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(header));

            Marshal.StructureToPtr(header, ptr, false);
            Marshal.Copy(ptr, cmdArray, 0, Marshal.SizeOf(header));
            Marshal.FreeHGlobal(ptr);

            Array.Copy(System.Text.Encoding.ASCII.GetBytes(cmd.Cmd), 0, cmdArray, Marshal.SizeOf(header), cmd.Cmd.Length);
            int tmp_index = Marshal.SizeOf(header) + cmd.Cmd.Length;
            if (cmd_params.Length != 0)
            {
                Array.Copy(cmd_params, 0, cmdArray, tmp_index, cmd_params.Length);
                tmp_index += cmd_params.Length;
            }

            // The checksum covers everything from the start byte through the last parameter byte,
            // that is, every byte before itself.
            Array.Copy(CalcCRC(cmdArray, 0, tmp_index), 0, cmdArray, tmp_index, 2);
            tmp_index += 2;

            cmdArray[tmp_index] = prot.EndFrame[0];

            return cmdArray;
        }

        /// <summary>
        /// Builds a RANGE? frame carrying one range number, e.g. "RANGE?,2" for 2, with the header
        /// from FormatCommandHeader (which advances PacketId), the checksum and the end byte. The
        /// layout matches what GenericCommandFormatter gives for that text and one int.
        /// parameters[0] must be a boxed int, or the cast throws.
        /// </summary>
        static byte[] CommandRangeFormat(Protocol prot, object[] parameters)
        {
            int range_number = (int)(parameters[0]);
            // Text is "," followed by the decimal number, e.g. ",12" for 12.
            byte[] cmd_params = System.Text.Encoding.ASCII.GetBytes("," + range_number.ToString());

            byte[] header = FormatCommandHeader(prot);

            byte[] cmd_text = System.Text.Encoding.ASCII.GetBytes("RANGE?");

            byte[] cmdArray = new byte[header.Length + cmd_text.Length + cmd_params.Length + 2 + 1];

            Array.Copy(header, cmdArray, header.Length);

            Array.Copy(cmd_text, 0, cmdArray, header.Length, cmd_text.Length);
            Array.Copy(cmd_params, 0, cmdArray, header.Length + cmd_text.Length, cmd_params.Length);

            // Checksum over header, text and parameter, written into the two bytes just before the
            // final end byte.
            Array.Copy(CalcCRC(cmdArray, 0, header.Length + cmd_text.Length + cmd_params.Length), 0, cmdArray, header.Length + cmd_text.Length + cmd_params.Length, 2);

            cmdArray[cmdArray.Length - 1] = prot.EndFrame[0];

            return cmdArray;
        }

        /// <summary>
        /// Returns the bytes of the next comma-separated field from start_index, or null when none
        /// is found. len is an exclusive end index into data, not a length; the parsers pass
        /// answer.Length - 2 so the checksum is never read. A comma at start_index is skipped, so
        /// the cursor may sit on a separator or on the field's first byte, and the scan runs to the
        /// next comma or to len.
        /// </summary>
        static byte[] GetNextParameter(byte[] data, int start_index, int len)
        {
            int new_start_index = start_index;
            if (data[new_start_index] == 0x2C)
            {
                new_start_index++;
            }

            // The end scan starts one past start_index whether or not a comma was skipped. So with
            // len 10 and start_index 9, nothing is read and null is returned.
            int new_end_index = start_index + 1;
            if (new_end_index < len)
            {
                for (; new_end_index < len && data[new_end_index] != 0x2C; new_end_index++) { }
                // An empty field, as between two adjacent commas, has zero length and falls
                // through to null.
                if (new_end_index - new_start_index > 0)
                {
                    byte[] str = new byte[new_end_index - new_start_index];
                    Array.Copy(data, new_start_index, str, 0, new_end_index - new_start_index);
                    return str;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses the HWINFO? answer: a two-digit decimal hardware id, a non-empty serial text and
        /// an eight-character hex status, in that order. ScaleData.HwInfoData is updated only when
        /// all three parse; otherwise it is left as it was. The return value follows CheckAnswer
        /// alone, because a valid frame with bad fields still reaches the final assignment of true.
        /// </summary>
        static bool CommanHwInfMmanager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                // Fields stop two bytes before the end of answer, where the checksum sits, which
                // matches the layout CheckAnswer verifies.
                int parameters_stop_index = answer.Length - 2;

                int hw_id = 0;
                string serial_number = "";
                int instr_status = 0;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length == 2)
                {
                    // Two ASCII digits become a number: "42" gives (0x34 - 0x30) * 10 + (0x32 -
                    // 0x30) = 42.
                    hw_id = (param[0] - 0x30) * 10 + (param[1] - 0x30);
                    // Advancing by the field length plus one steps past the comma onto the next
                    // field's first byte.
                    cur_start_index += (param.Length + 1);

                    ret = true;
                }

                // Each later field is read only if the earlier ones succeeded, so the first
                // failure ends the chain.
                if (ret == true)
                {
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length > 0)
                    {
                        serial_number = System.Text.Encoding.ASCII.GetString(param);
                        cur_start_index += (param.Length + 1);
                    }
                    else
                    {
                        ret = false;
                    }
                }

                if (ret == true)
                {
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    // Exactly eight characters are required, so "1F" alone fails even though it is
                    // valid hex.
                    if (param != null && param.Length == 8)
                    {
                        string str = System.Text.Encoding.ASCII.GetString(param);
                        // Hex without a prefix, so "0000001F" gives 31, and "FFFFFFFF" fits Int32
                        // as -1.
                        if (!Int32.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out instr_status))
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                }

                if (ret == true)
                {
                    ((ProtocolWRJE)prot).ScaleData.HwInfoData.HwId = hw_id;
                    ((ProtocolWRJE)prot).ScaleData.HwInfoData.SerialNo = serial_number;
                    ((ProtocolWRJE)prot).ScaleData.HwInfoData.InstrumentStatus = instr_status;
                }

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Parses the VERSION? answer: application text, library text and a two-character hex setup
        /// value ("1A" gives 26). The values go into a new Scale.Version and reach
        /// ScaleData.VersionData only when all three parse. Any failure, including a failed
        /// CheckAnswer, returns false.
        /// </summary>
        static bool CommandVersionManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                Scale.Version version_data = new Scale.Version();

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    version_data.Application = System.Text.Encoding.ASCII.GetString(param);
                    cur_start_index += (param.Length + 1);
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                if (ret == true)
                {
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length > 0)
                    {
                        version_data.Lib = System.Text.Encoding.ASCII.GetString(param);
                        cur_start_index += (param.Length + 1);
                    }
                    else
                    {
                        ret = false;
                    }
                }

                if (ret == true)
                {
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length == 2)
                    {
                        string str = System.Text.Encoding.ASCII.GetString(param);
                        if (!Int32.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out version_data.Setup))
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                }

                // Stored in one assignment after every field has passed, unlike the parsers that
                // write field by field.
                if (ret == true)
                {
                    ((ProtocolWRJE)prot).ScaleData.VersionData = version_data;
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads one decimal field into ScaleData.PlatformsNum. Returns true only when CheckAnswer
        /// passes and the first field parses as Int32; otherwise ScaleData is unchanged. The
        /// single-field parsers below follow the same steps with other targets.
        /// </summary>
        static bool CommandPlatformsNumManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    // Int32.TryParse with default styles uses the current culture and accepts a
                    // leading sign and surrounding white space.
                    if (Int32.TryParse(param_text, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.PlatformsNum = val;

                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Same single-field steps as CommandPlatformsNumManager, storing into MaxPlatformsNum.
        /// </summary>
        static bool CommandMaxPlatformsNumManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.MaxPlatformsNum = val;

                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Single decimal field stored as ChannelsNum.
        /// </summary>
        static bool CommandChannelsNumManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.ChannelsNum = val;

                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Single decimal field cast to Scale.eChannelsType. The cast accepts any integer, whether
        /// or not the enum names it.
        /// </summary>
        static bool CommandChannelTypeManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.ChannelsType = (Scale.eChannelsType)(val);

                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Single decimal field cast to Scale.eDigitalCellsbrand, with no check that the value is a
        /// named member.
        /// </summary>
        static bool CommandDCBrandManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.DigitalCellsBrand = (Scale.eDigitalCellsbrand)(val);

                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Parses the TRIM? answer: three decimal fields stored in order into AlphaTrimmedFilter's
        /// MovingAverageWindow, MovingAverageAverage and MovinAveragePit. Each value is written as
        /// soon as it parses, so a failure on a later field returns false after the earlier ones
        /// have already changed.
        /// </summary>
        static bool CommandTrimManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        // Advanced only on success; on failure ret stays false and the later
                        // blocks are skipped.
                        cur_start_index += (param.Length + 1);

                        ((ProtocolWRJE)prot).ScaleData.AlphaTrimmedFilter.MovingAverageWindow = val;

                        ret = true;
                    }
                }

                // ret is cleared before each later field, so the method returns true only when
                // this field parses too.
                if (ret == true)
                {
                    ret = false;
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length > 0)
                    {
                        string param_text = System.Text.Encoding.ASCII.GetString(param);
                        int val;
                        if (Int32.TryParse(param_text, out val))
                        {
                            cur_start_index += (param.Length + 1);

                            ((ProtocolWRJE)prot).ScaleData.AlphaTrimmedFilter.MovingAverageAverage = val;

                            ret = true;
                        }
                    }
                }

                if (ret == true)
                {
                    ret = false;
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length > 0)
                    {
                        string param_text = System.Text.Encoding.ASCII.GetString(param);
                        int val;
                        if (Int32.TryParse(param_text, out val))
                        {
                            cur_start_index += (param.Length + 1);

                            ((ProtocolWRJE)prot).ScaleData.AlphaTrimmedFilter.MovinAveragePit = val;

                            ret = true;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Single decimal field passed to ScaleData.setRate, with false as the second argument.
        /// </summary>
        static bool CommandRateManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.setRate(val, false);

                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Single decimal field stored as ScaleData.Gain.
        /// </summary>
        static bool CommandGainManager(Protocol prot, byte[] answer, int start_index, object[] sent_params = null)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.Gain = val;

                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Parses the RANGE? answer for the range whose number the caller passed as sent_params[0]:
        /// capacity, then division, both decimal, written into RangeValues at that index.
        /// sent_params must hold a boxed int first. A null array, a missing element or an index
        /// outside RangeValues throws instead of returning false. Capacity stays written even if
        /// division then fails.
        /// </summary>
        static bool CommandRangeManager(Protocol prot, byte[] answer, int start_index, object[] sent_params)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                // Read only after CheckAnswer passes, so a bad frame returns false without
                // touching sent_params.
                int range_number = (int)(sent_params[0]);

                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        cur_start_index += (param.Length + 1);

                        ((ProtocolWRJE)prot).ScaleData.RangeValues[range_number].Capacity = val;

                        ret = true;
                    }
                }

                if (ret == true)
                {
                    ret = false;
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length > 0)
                    {
                        string param_text = System.Text.Encoding.ASCII.GetString(param);
                        int val;
                        if (Int32.TryParse(param_text, out val))
                        {
                            cur_start_index += (param.Length + 1);

                            ((ProtocolWRJE)prot).ScaleData.RangeValues[range_number].Division = val;

                            ret = true;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Parses the EQUCOEFF? answer into EquCoeff at the index given by sent_params[0]. The
        /// field must be digits, a dot and more digits: "1.002500" becomes 1.0025f, while "-1.5",
        /// "2" or "1e3" are rejected and return false.
        /// </summary>
        static bool CommandEqucoeffManager(Protocol prot, byte[] answer, int start_index, object[] sent_params)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int range_number = (int)(sent_params[0]);

                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    float val;
                    Regex re = new Regex(@"^(?<coeff>\d+\.\d+)$");
                    Match m = re.Match(param_text);
                    if (m.Success)
                    {
                        // Parsed in an English culture so the '.' is read as the decimal separator
                        // whatever the current culture is.
                        val = float.Parse(m.Groups["coeff"].Value, new CultureInfo("en"));
                        ((ProtocolWRJE)prot).ScaleData.EquCoeff[range_number] = val;

                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Parses the CALPOINT? answer: weight, then ADC reading, both decimal, into CalibPoints at
        /// the index from sent_params[0]. The weight stays written if the ADC field then fails.
        /// </summary>
        static bool CommandCalPointManager(Protocol prot, byte[] answer, int start_index, object[] sent_params)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int range_number = (int)(sent_params[0]);

                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.CalibPoints[range_number].Weight = val;

                        ret = true;
                        // Advanced only after a successful parse, so the second read starts past
                        // the weight's comma.
                        cur_start_index += (param.Length + 1);
                    }
                }


                if (ret == true)
                {
                    ret = false;
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length > 0)
                    {
                        string param_text = System.Text.Encoding.ASCII.GetString(param);
                        int val;
                        if (Int32.TryParse(param_text, out val))
                        {
                            ((ProtocolWRJE)prot).ScaleData.CalibPoints[range_number].Adc = val;

                            ret = true;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Single decimal field stored as Scale.eUnit and accepted only in 0..3. Values such as 4
        /// or -1 return false and leave Unit as it was.
        /// </summary>
        static bool CommandUnitManager(Protocol prot, byte[] answer, int start_index, object[] sent_params)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        if ((val >= 0) && (val < 4))
                        {
                            ((ProtocolWRJE)prot).ScaleData.Unit = (Scale.eUnit)val;
                            ret = true;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Single decimal field stored in Decimals when it is in 0..3; anything else returns false.
        /// </summary>
        static bool CommandDecPosManager(Protocol prot, byte[] answer, int start_index, object[] sent_params)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {

                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        if (val >= 0 && val < 4)
                        {
                            ((ProtocolWRJE)prot).ScaleData.Decimals = val;
                            ret = true;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Single decimal field cast to Scale.eMulRange when it is in 0..2; other values return
        /// false.
        /// </summary>
        static bool CommandMulRangeManager(Protocol prot, byte[] answer, int start_index, object[] sent_params)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    int val;
                    if (Int32.TryParse(param_text, out val))
                    {
                        if (val >= 0 && val < 3)
                        {
                            ((ProtocolWRJE)prot).ScaleData.MulRange = (Scale.eMulRange)val;

                            ret = true;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Parses the WEIGHT? answer: a hex status word, then gross and tare as decimals. For
        /// example, "0000A001,-150,20" gives Status 40961, Gross -150 and Tare 20. Fields are
        /// written as they parse, so a later failure leaves the earlier ones updated.
        /// </summary>
        static bool CommandWeightManager(Protocol prot, byte[] answer, int start_index, object[] sent_params)
        {
            bool ret = false;

            if (((ProtocolWRJE)(prot)).CheckAnswer(answer, start_index))
            {
                int parameters_start_index = ((ProtocolWRJE)(prot)).AnswerHeaderLength;
                int parameters_stop_index = answer.Length - 2;

                int cur_start_index = start_index + parameters_start_index;

                byte[] param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                if (param != null && param.Length > 0)
                {
                    string param_text = System.Text.Encoding.ASCII.GetString(param);
                    uint val;
                    // UInt32 with HexNumber takes hex digits with no sign and no 0x prefix, across
                    // the full unsigned range.
                    if (UInt32.TryParse(param_text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out val))
                    {
                        ((ProtocolWRJE)prot).ScaleData.Status = val;

                        cur_start_index += (param.Length + 1);
                        ret = true;
                    }
                }

                if (ret == true)
                {
                    ret = false;
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length > 0)
                    {
                        string param_text = System.Text.Encoding.ASCII.GetString(param);
                        int val;
                        // Gross and tare use the Int32.TryParse defaults, so a leading '-' is
                        // accepted.
                        if (Int32.TryParse(param_text, out val))
                        {
                            ((ProtocolWRJE)prot).ScaleData.Gross = val;

                            ret = true;
                            cur_start_index += (param.Length + 1);
                        }
                    }
                }

                if (ret == true)
                {
                    ret = false;
                    param = GetNextParameter(answer, cur_start_index, parameters_stop_index);
                    if (param != null && param.Length > 0)
                    {
                        string param_text = System.Text.Encoding.ASCII.GetString(param);
                        int val;
                        if (Int32.TryParse(param_text, out val))
                        {
                            ((ProtocolWRJE)prot).ScaleData.Tare = val;

                            ret = true;
                        }
                    }
                }
            }

            return ret;
        }

        #region public functions
        /// <summary>
        /// Looks the command text up in Commands and returns its frame, using the entry's own
        /// formatter when it has one and GenericCommandFormatter otherwise. Returns null for an
        /// unknown text. parameters may be null for commands without arguments.
        /// </summary>
        public override byte[] Send(string cmd, object[] parameters)
        {
            Command search_command = null;

            for (int k = 0; k < Commands.Length; k++)
            {
                if (cmd == Commands[k].Cmd)
                {
                    search_command = Commands[k];
                    break;
                }
            }

            // The receive fields are reset before the result of the lookup is checked, so even an
            // unknown command clears the last answer and the end-frame position.
            _RxIndex = 0;
            _LastEndFrameStartIndex = -1;
            _LastAnswer = null;

            if (search_command != null)
            {
                if (search_command.FormatCommandFunction != null)
                {
                    return search_command.FormatCommandFunction(this, parameters);
                }
                else
                {
                    return GenericCommandFormatter(this, search_command, parameters);
                }
            }

            return null;
        }

        /// <summary>
        /// Shorthand for commands without parameters.
        /// </summary>
        public override byte[] Send(string cmd)
        {
            return Send(cmd, null);
        }

        /// <summary>
        /// Runs the base receive on a chunk and keeps a non-empty result only if its checksum
        /// matches; otherwise it returns null. The check treats the frame as len bytes ending in
        /// two checksum characters and the end byte.
        /// </summary>
        public byte[] Receive(byte[] chunk, int len)
        {
            byte[] ret = base.Receive(chunk, len);

            if (ret != null)
            {
                if (ret.Length > 0)
                {
                    // len - 3 is the index of the first checksum character. With len 13, bytes
                    // 0..9 are hashed and compared with bytes 10 and 11.
                    byte[] crc = CalcCRC(ret, 0, len - 3);
                    if (crc[0] == ret[len - 3] && crc[1] == ret[len - 2])
                    {
                        return ret;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks an answer for the named command. It clears _LastError, finds the entry and runs
        /// its answer parser, or CheckAnswer when the entry has none. Unknown command text returns
        /// false with _LastError left empty. sent_params must repeat the range number for RANGE?,
        /// EQUCOEFF? and CALPOINT?, whose parsers index by it.
        /// </summary>
        public bool CheckCommandAnswer(string cmd, byte[] answer, int start_index, params object[] sent_params)
        {
            _LastError = "";

            Command search_command = null;

            for (int k = 0; k < Commands.Length; k++)
            {
                if (cmd == Commands[k].Cmd)
                {
                    search_command = Commands[k];
                    break;
                }
            }

            if (search_command != null)
            {
                if (search_command.ManageAnswerFunction != null)
                {
                    return search_command.ManageAnswerFunction(this, answer, start_index, sent_params);
                }
                else
                {
                    return CheckAnswer(answer, start_index);
                }
            }

            return false;
        }

        /// <summary>
        /// Validates an answer that starts at start_index and ends with its two checksum
        /// characters, with no end byte after them. It needs at least the 6-byte header plus 2
        /// checksum bytes, a checksum match, a matching two-digit address and a result code of
        /// "00". Only length, checksum and address failures set _LastError; a nonzero result
        /// returns false quietly. The start byte and packet digit are not compared.
        /// </summary>
        public bool CheckAnswer(byte[] answer, int start_index)
        {
            bool ret = false;
            TAnswerFrameHeader header = new TAnswerFrameHeader();
            int header_len = Marshal.SizeOf(header);
            if (answer.Length - start_index >= header_len + 2)
            {
                // The checksum spans from start_index up to, but not including, the last two
                // bytes, which must hold the expected characters.
                byte[] crc = CalcCRC(answer, start_index, answer.Length - 2 - start_index);
                if ((crc[0] == answer[answer.Length - 2]) && (crc[1] == answer[answer.Length - 1]))
                {
                    header.Address = new byte[2];
                    header.Result = new byte[2];

                    IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(header));

                    // Copies just the header bytes into unmanaged memory so that PtrToStructure
                    // can rebuild the packed struct, including its two-byte arrays.
                    Marshal.Copy(answer, start_index, ptr, header_len);

                    header = (TAnswerFrameHeader)Marshal.PtrToStructure(ptr, typeof(TAnswerFrameHeader));

                    // Address digits are decoded the same way they are encoded: '0','7' gives 7.
                    int recv_add485 = (header.Address[0] - 0x30) * 10 + header.Address[1] - 0x30;

                    if (recv_add485 == _Address485)
                    {
                        // Result digits "00" mean success; "03", for example, gives 3 and fails.
                        int result = (header.Result[0] - 0x30) * 10 + (header.Result[1] - 0x30);
                        if (result == 0)
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        _LastError = "ID error";
                    }

                    Marshal.FreeHGlobal(ptr);
                }
                else
                {
                    _LastError = "CRC error";
                }
            }
            else
            {
                // Reached when fewer than 8 bytes lie between start_index and the end. The message
                // carries answer.Length, _LastEndFrameStartIndex and the header size.
                _LastError = "Error answer length (" + answer.Length.ToString() + " - " + _LastEndFrameStartIndex.ToString() + " < " + header_len.ToString() + " + 2)";
            }

            return ret;
        }
        #endregion
    }
}
