using System;
using System.Text;

namespace ClassLicense
{
    /// <summary>
    /// Plain text encodings of the registration codes and files.
    /// </summary>
    public sealed class ModuleCrypto
    {
        private const string BASE32_ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public static string Base64Encode(string _text){
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(_text));
        }

        /// <summary>
        /// RFC 4648 Base32 of the UTF-8 bytes, padded with '=' to a multiple of 8 characters.
        /// </summary>
        public static string Base32Encode(string _text){
            byte[] data = Encoding.UTF8.GetBytes(_text);
            StringBuilder sb = new StringBuilder();
            int buffer = 0;
            int bits = 0;
            foreach (byte b in data){
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5){
                    sb.Append(BASE32_ALPHABET[(buffer >> (bits - 5)) & 31]);
                    bits -= 5;
                }
            }

            if (bits > 0) sb.Append(BASE32_ALPHABET[(buffer << (5 - bits)) & 31]);
            while (sb.Length % 8 != 0) sb.Append('=');
            return sb.ToString();
        }

        /// <summary>
        /// Puts a '-' after every group of the given length: ("ABCDEFG", 5) gives "ABCDE-FG".
        /// </summary>
        public static string FormatString(string _text, int _group){
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _text.Length; i += _group){
                if (i > 0) sb.Append('-');
                sb.Append(_text.Substring(i, Math.Min(_group, _text.Length - i)));
            }

            return sb.ToString();
        }
    }
}
