/*
 * Builds the one "ADDR" request, a framed message carrying a ten-digit number and a one-character
 * value, and validates its 11-byte reply. Send looks the name up in Commands, formats the bytes
 * and resets the inherited receive state so Receive frames the reply from the buffer start.
 * CheckCommandAnswer then checks the collected answer against the same parameters, a numeric
 * string and an int.
 */
using System.Timers;

namespace ObmeRex
{
    class ProtocolDGX : Protocol
    {
        private object[] _Parameters;

        /// <summary>
        /// Accepts the reply only if all of these hold: it is exactly 11 bytes long, byte 9 equals
        /// the checksum of bytes 0–8, and byte 1 decodes ('0'–'9', or 'A' upward as 10 and up) to
        /// sent_params[1]. Bytes 3–8, read as decimal digits, must also equal the last six digits
        /// of sent_params[0], so "1234567890" needs 567890. start_index is not used.
        /// </summary>
        private static bool ChangeAddressManager(Protocol prot, byte[] answer, int start_index = 0, object[] sent_params = null) 
        {
            bool check = false;
            if (answer.Length == 11)
                check = true;
            if (check)
            {
                // il cheking va fatto solo quando una risposta è stata completamente ricevuta, pertanto la lunghezza di 11 è garantita
                byte chk = Checksum(answer, 9);
                if (chk != answer[9])
                    check = false;
            }
            if (check)
            {
                int add = (int)sent_params[1];
                byte rcv = answer[1];
                int add_rcv;
                
                if((rcv>='0')&&(rcv<='9'))
                    add_rcv = rcv - '0';
                else
                    add_rcv = (rcv - 'A') + 10;
                if (add_rcv != add)
                    check = false;
            }
            if (check)
            {
                string sn = (string)sent_params[0];
                int sernum=0;
                long orig;
                for(int i = 3; i<9; i++)
                {
                    sernum *= 10;
                    sernum += (answer[i]-'0');
                }
                orig = long.Parse(sn);

                if (((orig % 1000000) != sernum))
                    check = false;
            }
            return check;
        }
        
        /// <summary>
        /// Sums the low seven bits of the first len bytes modulo 128, then negates modulo 128.
        /// Results below 33 are raised by 33, so the output is always within 33–127. Example: bytes
        /// 01 and 31 sum to 50, and 128-50 gives 78.
        /// </summary>
        public static byte Checksum(byte[] data, int len)
        {
            int i;
            byte chk=0;

            for (i=0; i < len; i++)
            {
                chk += (byte)(data[i] & (0x7F));
                chk &= (0x7F);
            }
            chk = (byte)((-chk) & 0x7F);
            if (chk < 33)
                chk = (byte)(chk + 33);
            return chk;
        }

        /// <summary>
        /// Builds 18 bytes: 01, ten ASCII digits of the number, 1B, "ADR", a value character, a
        /// checksum of bytes 0–15, then 03. Returns null when parameters[0] does not parse as a
        /// long.
        /// </summary>
        private static byte[] ChangeAddressCmd(Protocol prot, object[] parameters)
        {
            byte[] buff = new byte[18];
            int indx = 0;
            buff[indx++] = 0x01;

            string cards_num = (string)parameters[0];
            long cards;
                  
            if (!long.TryParse(cards_num, out cards))
                return null;
            

            // Writes digits from slot 10 back to slot 1, so "42" becomes "0000000042" and digits
            // above the tenth are dropped.
            int i=0, n0=10;
            while (i < 10)
            {
                int resto = (int)(cards % 10);
                cards /= 10;
                
                buff[n0--] = (byte)(resto + '0');
                i++;
            }
            indx += 10;
            buff[indx++] = 0x1B;
            buff[indx++] = (byte)'A';
            buff[indx++] = (byte)'D';
            buff[indx++] = (byte)'R';
            int tg = (int)parameters[1];
            // Values of 10 and up map to letters, so 10 gives 'A' and 15 gives 'F'.
            if (tg < 10)
                buff[indx++] = (byte)(tg + '0');
            else
                buff[indx++] = (byte)((tg - 10) + 'A');
            buff[indx] = Checksum(buff, indx); 
            indx++;
            buff[indx++] = 0x03;
            return buff;
        }
        
       
        /// <summary>
        /// Send and CheckCommandAnswer pick an entry by exact, case-sensitive name match.
        /// </summary>
        public Command[] Commands = new Command[] {
            new Command("ADDR", ChangeAddressCmd, ChangeAddressManager )
        };
        public ProtocolDGX( int add485, byte[] start_frame, byte[] end_frame): base( add485, start_frame, end_frame)
        {
        }

        public override byte[] Send(string cmd)
        {
            return Send(cmd, null);
        }
        /// <summary>
        /// An unknown name returns null but still resets the receive state.
        /// </summary>
        public override byte[] Send(string cmd, object[] parameters)
        {
            byte[] comando = null;
            for (int i=0; i<Commands.Length; i++)
            {
                if (cmd == Commands[i].Cmd)
                {
                    _Parameters = parameters;
                    comando = Commands[i].FormatCommandFunction(this, parameters);
                    break;
                }
            }
            // These are the same three fields that ResetRxIndex clears.
            _RxIndex = 0;
            _LastEndFrameStartIndex = -1;
            _LastAnswer = null;
            return comando;
        }
        
        /// <summary>
        /// Returns false when the name is unknown or the command has no answer checker.
        /// </summary>
        public bool CheckCommandAnswer(string cmd, byte[] answer, int start_index = 0, object[] sent_params=null)
        {

            Command command = null;
            for (int i = 0; i < Commands.Length; i++)
            {
                if (cmd == Commands[i].Cmd)
                {
                    command = Commands[i];
                    break;
                }
            }
            return ((command != null)&&(command.ManageAnswerFunction != null) && command.ManageAnswerFunction(this, answer, start_index, sent_params));
        }
    }
}
