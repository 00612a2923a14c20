/*
 * Converts strings to and from Base64 by mapping each character to a single byte, and scrambles a
 * password into a fixed 18-character form before encoding it. EncryptPassword runs the private
 * PadPassword transform and then the string overload of base64Encode, so a successful call always
 * produces 24 Base64 characters. base64Decode undoes only the byte-to-text step, not the password
 * transform.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ThirdPartyCommands.Infrastructure
{
    public class Encrypt64
    {
        public static string base64Encode(string s)
        {
            // Each char is narrowed to its low 8 bits, so characters above U+00FF do not survive a
            // round trip; an empty string gives an empty result.
            byte[] barr = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                barr[i] = (byte)s[i];
            }
            return Convert.ToBase64String(barr);
        }
        public static string base64Encode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }
        public static string base64Decode(string s)
        {
            byte[] bytes = Convert.FromBase64String(s);
            StringBuilder sb = new StringBuilder();
            // Presizing the builder lets the loop assign by index, and each byte becomes the char
            // with the same code, 0 to 255.
            sb.Length = bytes.Length;
            for (int i = 0; i < bytes.Length; i++)
            {
                sb[i] = (char)bytes[i];
            }
            return sb.ToString();
        }

        private static string PadPassword(string password)
        {
            int[] padding = { 204, 170, 153, 238, 221, 187, 255 };
            string newPassword = password.ToUpper();
            //truncate if too long
            if (newPassword.Length > 18)
                newPassword = newPassword.Remove(18, (newPassword.Length - 18));
            //padding
            else if (newPassword.Length < 18)
            {
                // Padding starts at index 1 and wraps modulo 7, so a 2-character password receives
                // entries 1 to 6, 0, 1 to 6, 0, 1 and 2, which is 16 characters.
                int j = 1;
                while (newPassword.Length < 18)
                {
                    newPassword += ((char)padding[j % padding.Length]).ToString();
                    ++j;
                }
            }
            char[] Char = newPassword.ToCharArray();
            for (int i = 1; i <= 18; ++i)
            {
                // add rotation
                if (i % 2 != 0)
                {
                    // For example, at i = 1 'A' (0x41) gives (0x208 | 0x02) & 0xFF = 0x0A, and the
                    // i % 5 == 1 case then XORs it with 0x23 to give 0x29.
                    Char[i - 1] = (char)(0xFF & ((Char[i - 1] << 3) | (Char[i - 1] >> 5)));
                }
                else
                {
                    Char[i - 1] = (char)(0xFF & ((Char[i - 1] << 5) | (Char[i - 1] >> 3)));
                }

                // add xor
                switch (i % 5)
                {
                    case 0:
                        {
                            Char[i - 1] = (char)(Char[i - 1] ^ 0x1);
                            break;
                        }
                    case 1:
                        {
                            Char[i - 1] = (char)(Char[i - 1] ^ 0x23);
                            break;
                        }
                    case 2:
                        {
                            Char[i - 1] = (char)(Char[i - 1] ^ 0x45);
                            break;
                        }
                    case 3:
                        {
                            Char[i - 1] = (char)(Char[i - 1] ^ 0x67);
                            break;
                        }
                    case 4:
                        {
                            Char[i - 1] = (char)(Char[i - 1] ^ 0x89);
                            break;
                        }
                }

            }
            return new string(Char);

        }

        public static string EncryptPassword(string Pwd)
        {
            // Every transformed character is at most 0xFF, so the byte cast loses nothing and 18
            // bytes encode to exactly 24 characters with no '=' padding; a null Pwd throws at
            // ToUpper.
            Pwd = PadPassword(Pwd);
            return base64Encode(Pwd);
        }
    }
}
