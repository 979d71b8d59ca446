/*
 * Builds and checks Modbus frames that end in a two-byte CRC, for one device address held by the
 * instance. As a master it makes read and write requests and parses the matching replies; as a
 * slave it decodes incoming requests with DecodeFrame and builds replies or exception replies.
 * Every builder and checker shares the same Id and CRC settings, so both ends must be built with
 * matching polynomial and initial values. Register numbers are passed in 3xxxx/4xxxx form and
 * turned into zero-based wire offsets on the way out, and back again on the way in.
 */
using System;

namespace ObmeRex {
    public class Modbus {
        /// <summary>
        /// Written into byte 0 of every built frame through a byte cast, so only its low 8 bits are
        /// sent; replies are matched by comparing byte 0 with the full int, so an Id above 255
        /// never matches a reply.
        /// </summary>
        private int _Id;
        /// <summary>
        /// Subtracted from register numbers to get the wire offset: input register 30001 and
        /// holding register 40001 both become offset 0.
        /// </summary>
        public static int INPUT_REGISTERS_BASE_ADDRESS = 30001;
        public static int HOLDING_REGISTERS_BASE_ADDRESS = 40001;
        /// <summary>
        /// Upper bound for the range checks in the query builders, so the last accepted register
        /// number is the base plus 65535.
        /// </summary>
        public static int MAX_REGISTERS = 65535;
        /// <summary>
        /// CRC parameters supplied by the caller and used unchanged by Crc for every frame built or
        /// checked.
        /// </summary>
        private ushort _CrcPolynomial;
        private ushort _CrcInitialReminder;

        public Modbus(int id, ushort crc_polynomial, ushort crc_initial_reminder) {
            _Id = id;
            _CrcPolynomial = crc_polynomial;
            _CrcInitialReminder = crc_initial_reminder;
        }

        public int Id { get { return _Id; } set { _Id = value; } }

        /// <summary>
        /// Exception codes as carried in byte 2 of an exception reply; Ok (0) is used by this class
        /// to mean that no exception was found.
        /// </summary>
        public enum ModbusException {
            Ok = 0x00,
            IllegalFunction = 0x01,
            IllegalDataAddress = 0x02,
            IllegalDataValue = 0x03,
            SlaveDeviceFailure = 0x04,
            Acknowledge = 0x05,
            SlaveDeviceBusy = 0x06,
            NegativeAcknowledge = 0x07,
            MemoryParityError = 0x08,
        };

        /// <summary>
        /// Function codes for byte 1 of a frame; DecodeFrame accepts 0x01 to 0x18 but fills in
        /// details only for ReadHoldingRegisters, PresetSingleRegister and PresetMultipleRegisters.
        /// </summary>
        public enum ModbusFunction : byte {
            ReadCoilStatus = 0x01,
            ReadInputStatus = 0x02,
            ReadHoldingRegisters = 0x03,
            ReadInputRegisters = 0x04,
            ForceSingleCoil = 0x05,
            PresetSingleRegister = 0x06,
            ReadExceptionStatus = 0x07,
            Diagnostics = 0x08,
            Program484 = 0x09,
            Poll484 = 0x0A,
            FetchCommEventCounter = 0x0B,
            FetchCommEventLog = 0x0C,
            ProgramController = 0x0D,
            PollController = 0x0E,
            ForceMultipleCoils = 0x0F,
            PresetMultipleRegisters = 0x10,
            ReportSlaveID = 0x11,
            Program884M84 = 0x12,
            ResetCommLink = 0x13,
            ReadGeneralReference = 0x14,
            WriteGeneralReference = 0x15,
            MaskWrite4xRegister = 0x16,
            ReadWrite4xRegisters = 0x17,
            ReadFIFOQueue = 0x18,

        };

        /// <summary>
        /// Result of DecodeFrame; StartPoint is in 4xxxx numbering, and Data holds raw big-endian
        /// register bytes for write requests and stays null for reads.
        /// </summary>
        public class DecodedFrame {

            public ModbusException Exception;
            public int DestId;
            public ModbusFunction Function;

            public int StartPoint;
            public int NumPoints;
            public byte[] Data;

            public DecodedFrame(ModbusException exception, int dest_id, ModbusFunction function, int start_point, int num_points, byte[] data) {
                Exception = exception;
                DestId = dest_id;
                Function = function;
                StartPoint = start_point;
                NumPoints = num_points;
                Data = data;
            }

            public DecodedFrame() {
            }
        }
        /// <summary>
        /// Bitwise reflected CRC-16: each byte is XORed into the low end of the remainder, then
        /// eight right shifts XOR in the polynomial whenever the bit shifted out was 1.
        /// </summary>
        private ushort Crc(byte[] data, int length) {
            ushort uCrcReminder = _CrcInitialReminder;
            for (int n = 0; n < length; n++) {
                uCrcReminder ^= data[n];
                for (int i = 0; i < 8; i++) {
                    if ((uCrcReminder & 1) != 0) {
                        uCrcReminder >>= 1;
                        uCrcReminder ^= _CrcPolynomial;
                    }
                    else
                        uCrcReminder >>= 1;
                }
            }

            // The swap makes the remainder's low byte the high byte of the result, so callers
            // writing crc >> 8 first send the low byte first, and receivers reading
            // frame[len-2]*256 + frame[len-1] get a value comparable with this return.
            ushort swp = Swap(uCrcReminder);
            return swp;
        }

        /// <summary>
        /// Exchanges the two bytes, for example 0x1234 becomes 0x3412.
        /// </summary>
        private ushort Swap(ushort data) {
            byte high = (byte) (data >> 8);
            byte low = (byte) (data & 0xff);

            ushort result = (ushort) ((low << 8) + high);
            return result;
        }

        /// <summary>
        /// Builds the 8-byte request id, 0x04, offset (hi, lo), count (hi, lo), CRC, or returns
        /// null when the range check fails.
        /// </summary>
        public byte[] ReadInputRegistersQuery(int start_reg, int num_regs) {
            byte[] req = new byte[8];
            int ind = 0;

            // Both the first register and first plus count must lie within 30001..95536; for
            // example start 30010 with 3 registers passes and gives offset 9, sent as 00 09 00 03.
            if (start_reg >= INPUT_REGISTERS_BASE_ADDRESS && start_reg <= (INPUT_REGISTERS_BASE_ADDRESS + MAX_REGISTERS) && (start_reg + num_regs) >= INPUT_REGISTERS_BASE_ADDRESS && (start_reg + num_regs) <= (INPUT_REGISTERS_BASE_ADDRESS + MAX_REGISTERS)) {
                int actual_reg = start_reg - INPUT_REGISTERS_BASE_ADDRESS;
                req[ind++] = (byte) _Id;
                req[ind++] = 0x04;
                req[ind++] = (byte) (actual_reg >> 8);
                req[ind++] = (byte) (actual_reg & 0xff);
                req[ind++] = (byte) (num_regs >> 8);
                req[ind++] = (byte) (num_regs & 0xff);
                // The CRC covers the six bytes written so far and fills the last two slots.
                ushort crc = Crc(req, ind);
                req[ind++] = (byte) (crc >> 8);
                req[ind++] = (byte) (crc & 0xff);

                return req;
            }

            return null;
        }

        /// <summary>
        /// Returns the raw data bytes of a function-4 reply, or null if the frame is under 11
        /// bytes, fails the CRC, has another id or function, or its byte count does not match.
        /// </summary>
        public byte[] ReadInputRegistersAnswer(byte[] frame, int length, int start_reg, int num_regs) {
            byte[] res = null;

            if (frame != null && length > 0 && frame.Length >= length && length >= 11) {
                int crc = Crc(frame, length - 2);
                int crc_rx = frame[length - 2] * 256 + frame[length - 1];
                if (crc == crc_rx) {
                    if (frame[0] == _Id && frame[1] == 0x04) {
                        int rx_num_bytes = frame[2];
                        // The count is checked against the whole array length minus five (id,
                        // function, count, CRC), so the array must hold exactly one reply with
                        // nothing after it.
                        if (rx_num_bytes == (frame.Length - (1 + 1 + 1 + 2))) {
                            res = new byte[rx_num_bytes];
                            Array.Copy(frame, 3, res, 0, rx_num_bytes);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Same checks as ReadInputRegistersAnswer with a 7-byte minimum, but returns the data as
        /// 16-bit register values.
        /// </summary>
        public ushort[] ReadInputRegistersAnswerRegs(byte[] frame, int length, int start_reg, int num_regs) {
            ushort[] regs = null;

            if (frame != null && length > 0 && frame.Length >= length && length >= 7) {
                int crc = Crc(frame, length - 2);
                int crc_rx = frame[length - 2] * 256 + frame[length - 1];
                if (crc == crc_rx) {
                    if (frame[0] == _Id && frame[1] == 0x04) {
                        int rx_num_bytes = frame[2];
                        if (rx_num_bytes == (frame.Length - (1 + 1 + 1 + 2))) {
                            // An odd byte count is rounded down, so the last byte is dropped.
                            regs = new ushort[rx_num_bytes / 2];
                            int n = 0; int i = 0;
                            // Reads every register carried after the byte count, big-endian per
                            // register. A reply carrying 4 bytes yields {b3*256+b4, b5*256+b6}.
                            while (n < 2 * regs.Length) {
                                regs[i] = (ushort) (frame[3 + n] * 256 + frame[3 + n + 1]);
                                n += 2;
                                i += 1;
                            }
                        }
                    }
                }
            }

            return regs;
        }

        /// <summary>
        /// Same layout and range rule as ReadInputRegistersQuery, using function 3 and the 40001
        /// base.
        /// </summary>
        public byte[] ReadHoldingRegistersQuery(int start_reg, int num_regs) {
            byte[] req = new byte[8];
            int ind = 0;

            if (start_reg >= HOLDING_REGISTERS_BASE_ADDRESS && start_reg <= (HOLDING_REGISTERS_BASE_ADDRESS + MAX_REGISTERS) && (start_reg + num_regs) >= HOLDING_REGISTERS_BASE_ADDRESS && (start_reg + num_regs) <= (HOLDING_REGISTERS_BASE_ADDRESS + MAX_REGISTERS)) {
                int actual_reg = start_reg - HOLDING_REGISTERS_BASE_ADDRESS;
                req[ind++] = (byte) _Id;
                req[ind++] = 0x03;
                req[ind++] = (byte) (actual_reg >> 8);
                req[ind++] = (byte) (actual_reg & 0xff);
                req[ind++] = (byte) (num_regs >> 8);
                req[ind++] = (byte) (num_regs & 0xff);
                ushort crc = Crc(req, ind);
                req[ind++] = (byte) (crc >> 8);
                req[ind++] = (byte) (crc & 0xff);

                return req;
            }

            return null;
        }

        /// <summary>
        /// Returns the raw data bytes of a function-3 reply, under the same length, CRC, id and
        /// whole-array byte-count rules as ReadInputRegistersAnswer.
        /// </summary>
        public byte[] ReadHoldingRegistersAnswer(byte[] frame, int length, int start_reg, int num_regs) {
            byte[] res = null;

            if (frame != null && length > 0 && frame.Length >= length && length >= 11) {
                int crc = Crc(frame, length - 2);
                int crc_rx = frame[length - 2] * 256 + frame[length - 1];

                if (crc == crc_rx) {
                    if (frame[0] == _Id && frame[1] == 0x03) {
                        int rx_num_bytes = frame[2];
                        if (rx_num_bytes == (frame.Length - (1 + 1 + 1 + 2))) {
                            res = new byte[rx_num_bytes];
                            Array.Copy(frame, 3, res, 0, rx_num_bytes);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Unlike the input-register version, the reply's byte count must equal twice the requested
        /// num_regs; for num_regs 2, frame[2] must be 4.
        /// </summary>
        public ushort[] ReadHoldingRegistersAnswerRegs(byte[] frame, int length, int start_reg, int num_regs) {
            ushort[] res = null;

            if (frame != null && length > 0 && frame.Length >= length && length >= 7) {
                int crc = Crc(frame, length - 2);
                int crc_rx = frame[length - 2] * 256 + frame[length - 1];

                if (crc == crc_rx) {
                    if (frame[0] == _Id && frame[1] == 0x03) {
                        int rx_num_bytes = frame[2];
                        if (rx_num_bytes == num_regs * 2) {
                            res = new ushort[rx_num_bytes / 2];
                            int n = 0; int i = 0;
                            while (n < 2 * num_regs) {
                                res[i] = (ushort) (frame[3 + n] * 256 + frame[3 + n + 1]);
                                n += 2;
                                i += 1;
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Builds the slave's function-3 reply of 5 + 2*num_regs bytes from the first 2*num_regs
        /// bytes of data, or returns null for null or too-short data.
        /// </summary>
        public byte[] MakeReadHoldingRegistersAnswer(byte[] data, int start_reg, int num_regs) {
            byte[] frame = null;
            if (data != null) {
                if (data.Length >= 2 * num_regs) {
                    frame = new byte[5 + 2 * num_regs];
                    int n = 0;
                    frame[n++] = (byte) _Id;
                    frame[n++] = 0x03;
                    frame[n++] = (byte) (2 * num_regs);

                    System.Array.Copy(data, 0, frame, n, 2 * num_regs);
                    n += 2 * num_regs;
                    int crc = Crc(frame, n);
                    // For a non-negative CRC, dividing by 256 and taking the remainder give the
                    // same high and low bytes as the shifts used elsewhere.
                    frame[n++] = (byte) (crc / 256);
                    frame[n++] = (byte) (crc % 256);
                }
            }

            return frame;
        }

        /// <summary>
        /// Builds a function-16 write request: id, 0x10, offset, register count, byte count, data,
        /// CRC; for example 40005 with 2 registers gives 00 04 00 02 04, then 4 data bytes, 13
        /// bytes in all.
        /// </summary>
        public byte[] PresetMultipleRegistersFrame(int start_reg, int num_regs, byte[] data) {
            byte[] frame = null;

            // Data must hold exactly two bytes per register or the result is null; a null data
            // array throws here because its Length is read.
            if((num_regs * 2) == data.Length) {
                int n = 0;
                frame = new byte[9 + num_regs * 2];
                frame[n++] = (byte) _Id;
                frame[n++] = 0x10;
                frame[n++] = (byte) ((start_reg - HOLDING_REGISTERS_BASE_ADDRESS) / 256);
                frame[n++] = (byte) ((start_reg - HOLDING_REGISTERS_BASE_ADDRESS) % 256);
                frame[n++] = (byte) ((num_regs) / 256);
                frame[n++] = (byte) ((num_regs) % 256);
                frame[n++] = (byte) ((num_regs * 2));

                for(int i = 0; i < num_regs; i++) {
                    frame[n++] = data[2 * i];
                    frame[n++] = data[2 * i + 1];
                }

                int crc = Crc(frame, n);

                frame[n++] = (byte) (crc / 256);
                frame[n++] = (byte) (crc % 256);
            }
            return frame;
        }

        /// <summary>
        /// True only for an exactly 8-byte reply with a valid CRC, matching id, function 0x10, and
        /// an echoed offset and count equal to the request.
        /// </summary>
        public bool CheckPresetMultipleRegistersAnswer(byte[] frame, int length, int start_reg, int num_regs) {
            bool res = false;

            if (frame != null && length > 0 && frame.Length >= length && length == 8) {
                int crc = Crc(frame, length - 2);
                int crc_rx = frame[length - 2] * 256 + frame[length - 1];
                if (crc == crc_rx) {
                    if (frame[0] == _Id && frame[1] == 0x10) {                        
                        int temp_start_reg = frame[2] * 256 + frame[3];
                        int temp_num_regs = frame[4] * 256 + frame[5];
                        // The echoed offset is converted back to 4xxxx numbering, so echoed offset
                        // 4 matches start_reg 40005.
                        return (temp_start_reg + HOLDING_REGISTERS_BASE_ADDRESS == start_reg && temp_num_regs == num_regs);
                    }
                }
            }            

            return res;
        }

        /// <summary>
        /// Builds the slave's 8-byte echo for a single-register write: id, 0x06, offset, value,
        /// CRC.
        /// </summary>
        public byte[] MakePresetSingleRegisterAnswer(byte data, int reg) {
            byte[] res = new byte[8];
            int n = 0;
            res[n++] = (byte) _Id;
            res[n++] = 0x06;
            res[n++] = (byte) ((reg - HOLDING_REGISTERS_BASE_ADDRESS) / 256);
            res[n++] = (byte) ((reg - HOLDING_REGISTERS_BASE_ADDRESS) % 256);
            // Since data is one byte, the value's high byte is always 0 and its low byte is data
            // itself.
            res[n++] = (byte) (data / 256);
            res[n++] = (byte) (data % 256);
            int crc = Crc(res, n);
            res[n++] = (byte) (crc / 256);
            res[n++] = (byte) (crc % 256);

            return res;
        }

        /// <summary>
        /// Returns the code from a 5-byte exception reply whose function byte has bit 0x80 set. Any
        /// other input, including a bad CRC, a wrong length or another id, returns Ok, so Ok only
        /// means no valid exception reply was seen.
        /// </summary>
        public ModbusException CheckModbusException(byte[] frame, int length) {
            ModbusException ret = ModbusException.Ok;

            if (frame != null && length == 5) {
                int crc = Crc(frame, length - 2);
                int crc_rx = frame[length - 2] * 256 + frame[length - 1];
                if (crc == crc_rx) {
                    if (frame[0] == _Id) {
                        if ((frame[1] & 0x80) == (0x80)) {
                            // The byte is cast without range checking, so codes above 8 give enum
                            // values with no name.
                            ret = (ModbusException) frame[2];
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds a 5-byte exception reply with the function's high bit set, so
        /// ReadHoldingRegisters (0x03) is sent as 0x83, followed by the code and CRC.
        /// </summary>
        public byte[] MakeExceptionAnswer(ModbusFunction func, ModbusException ex) {
            byte[] res = new byte[5];
            int n = 0;
            res[n++] = (byte) _Id;
            res[n++] = (byte) ((byte) func | 0x80);
            res[n++] = (byte) ex;
            int crc = Crc(res, n);
            res[n++] = (byte) (crc / 256);
            res[n++] = (byte) (crc % 256);

            return res;
        }

        /// <summary>
        /// Parses an incoming request. It returns null on a CRC failure, an unknown function code,
        /// or a length that does not fit the function. Otherwise it returns a frame whose Exception
        /// says whether the request can be served.
        /// </summary>
        public DecodedFrame DecodeFrame(byte[] frame, int length) {
            DecodedFrame ret_value = null;

            // At least four bytes are needed: id, function and two CRC bytes.
            if (frame != null && length > 3 && length <= frame.Length) {
                int crc = Crc(frame, length - 2);
                int crc_rx = frame[length - 2] * 256 + frame[length - 1];
                if (crc == crc_rx) {
                    int msg_length = length - 2; // remove crc                    
                    ret_value = new DecodedFrame();
                    // The destination id is recorded but not compared with this instance's Id; the
                    // caller decides whether the frame is addressed to it.
                    ret_value.DestId = frame[0];
                    bool ok = true;

                    if (msg_length > 1) {
                        byte func_id = frame[1];
                        // Codes outside 0x01..0x18 make the whole result null instead of an
                        // IllegalFunction frame.
                        if (func_id >= 0x01 && func_id <= 0x18) {
                            ret_value.Function = (ModbusFunction) func_id;
                        }
                        else ok = false;
                    } else ok = false;

                    if (ok)
                        switch (ret_value.Function) {
                            case ModbusFunction.ReadHoldingRegisters:
                                if (msg_length == 6) {
                                    int tmp_start_point = (frame[2] * 256 + frame[3]);
                                    int tmp_num_points = frame[4] * 256 + frame[5];
                                    // A range that runs past offset 65535 still returns a frame,
                                    // marked IllegalDataAddress; for example start 65535 with 2
                                    // registers ends at 65536.
                                    if ((tmp_start_point + tmp_num_points - 1) <= 65535) {
                                        ret_value.StartPoint = tmp_start_point + HOLDING_REGISTERS_BASE_ADDRESS;
                                        ret_value.NumPoints = tmp_num_points;
                                        ret_value.Exception = ModbusException.Ok;
                                    }
                                    else
                                        ret_value.Exception = ModbusException.IllegalDataAddress;
                                }
                                else ok = false;
                                break;

                            case ModbusFunction.PresetSingleRegister:
                                System.Console.WriteLine("Rx Preset single register");
                                if (msg_length == 6) {
                                    int tmp_start_point = (frame[2] * 256 + frame[3]);
                                    ret_value.StartPoint = tmp_start_point + HOLDING_REGISTERS_BASE_ADDRESS;
                                    ret_value.NumPoints = 1;
                                    ret_value.Data = new byte[2];
                                    ret_value.Data[0] = frame[4];
                                    ret_value.Data[1] = frame[5];
                                    ret_value.Exception = ModbusException.Ok;
                                }
                                else ok = false;
                                break;

                            case ModbusFunction.PresetMultipleRegisters:
                                // Nine bytes without the CRC is the smallest frame that can hold
                                // the 7-byte header and at least one register.
                                if (msg_length >= 9) {
                                    int tmp_start_point = (frame[2] * 256 + frame[3]);
                                    int tmp_num_points = frame[4] * 256 + frame[5];
                                    if ((tmp_start_point + tmp_num_points - 1) <= 65535) {
                                        int tmp_num_bytes = frame[6];
                                        if (tmp_num_bytes == 2 * tmp_num_points) {
                                            // The length must be exactly header plus data: 2
                                            // registers mean 4 data bytes, 11 bytes without the
                                            // CRC, 13 with it.
                                            if (msg_length == (tmp_num_bytes + 7)) {
                                                ret_value.StartPoint = tmp_start_point + HOLDING_REGISTERS_BASE_ADDRESS;
                                                ret_value.NumPoints = tmp_num_points;
                                                ret_value.Data = new byte[tmp_num_bytes];
                                                System.Array.Copy(frame, 7, ret_value.Data, 0, tmp_num_bytes);
                                                ret_value.Exception = ModbusException.Ok;
                                            }
                                            else
                                                ok = false;
                                        }
                                        else
                                            ret_value.Exception = ModbusException.IllegalDataValue;
                                    }
                                    else
                                        ret_value.Exception = ModbusException.IllegalDataAddress;
                                }
                                else ok = false;
                                break;

                            // Valid but unhandled function codes return a frame with
                            // IllegalFunction and default addresses, so its Function and Exception
                            // can be passed to MakeExceptionAnswer.
                            default:
                                ret_value.Exception = ModbusException.IllegalFunction;
                                break;
                        }

                    // Length mismatches cleared ok and discard the partly filled frame, while
                    // address and value errors keep it with the Exception set.
                    if (!ok)
                        ret_value = null;
                }
                else {
                    System.Console.WriteLine("CRC error");
                }
            }
            return ret_value;
        }
    }
}
