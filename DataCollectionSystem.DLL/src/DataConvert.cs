/*
 * Static helpers convert numbers and byte arrays to uppercase hex text and back, rebuild
 * single-precision floats from four bytes or from two 16-bit words, and pad digit strings with
 * zeros. The float helpers reverse bytes around BitConverter's host order, so text and arrays hold
 * the most significant byte first. The device helper packs and unpacks I/O bits as binary digit
 * strings through AppendStr, PatingStr and ConvertString.
 */
using System;
using System.Text;

namespace DataCollectionSystem.DLL
{
    public class DataConvert
    {
        /// <summary>
        /// bytesToHexString
        /// </summary>
        /// <param name="bArray"></param>
        public static string bytesToHexString(byte[] bArray)//整體
        {
            StringBuilder sb = new StringBuilder(bArray.Length);
            string sTemp;            
            for (int i = 0; i < bArray.Length; i++)//單個
            {
                sTemp = bArray[i].ToString("X");
                // Format "X" drops leading zeros, so the appended 0 keeps each byte at two digits:
                // {0x0A, 0xFF} yields "0AFF".
                if (sTemp.Length < 2)
                {
                    sb.Append(0);
                }
                sb.Append(sTemp.ToUpper());
            }
            return sb.ToString();
        }
        
        public static string toHexString(int data, int length)
        {
            string rString = "";
            // Zero or negative data leaves the string empty, and the padding then makes it all
            // zeros: (0, 2) gives "00", and (255, 4) gives "FF" padded to "00FF". A result longer
            // than length is not cut.
            if (data > 0)
            {
                rString = Convert.ToString(data, 16).ToUpper();
            }
            if (rString.Length < length)
            {
                // 補字元
                StringBuilder sb = new StringBuilder(0);
                sb.Length = 0;
                sb.Append(rString);
                while (sb.Length < length)
                {
                    sb.Insert(0, "0");
                }
                rString = sb.ToString();
            }
            return rString;
        }

        /// <summary>
        /// FloatToIntString
        /// </summary>
        public static string FloatToIntString(float data)
        {
            #region
            byte[] bData;
            StringBuilder sb = new StringBuilder(0);
            bData = BitConverter.GetBytes(data);
            // Inserting each byte at the front reverses BitConverter's order. On a little-endian
            // host, 1.0f (bytes 00 00 80 3F) becomes "3F800000".
            for (int i = 0; i < bData.Length; i++)
            {
                sb.Insert(0, toHexString(bData[i] & 0xFF, 2));
            }
            return sb.ToString();
            #endregion
        }
        
        /// <summary>
        /// StringToFloat
        /// </summary>
        public static float StringToFloat(string data)
        {
            #region
            if (data.Length < 8 || data.Length > 8)
                return 0;
            byte[] bData = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Only exactly eight digits are decoded. The last digit pair goes to bData[0], so
                // "3F800000" becomes 00 00 80 3F, which is read as 1.0f.
                bData[i] = Convert.ToByte(data.Substring((3 - i) * 2, 2), 16);
            }
            return BitConverter.ToSingle(bData, 0);
            #endregion
        }
        
        /// <summary>
        /// ByteToFloat
        /// </summary>
        public static float ByteToFloat(byte[] bResponse)
        {
            #region
            // Expects exactly four bytes, most significant first, and any other length returns 0.
            // For example, {0x3F, 0x80, 0x00, 0x00} gives 1.0f after the reversal below.
            if (bResponse.Length < 4 || bResponse.Length > 4)
                return 0;
            byte[] data = new byte[4];
            data[0] = bResponse[3]; data[1] = bResponse[2];
            data[2] = bResponse[1]; data[3] = bResponse[0];
            return BitConverter.ToSingle(data, 0);
            #endregion
        }
        
        /// <summary>
        /// math function
        /// </summary>
        public static float mathFloat(int x1,int x2)//32bit
        {
            #region
            // x1 is the high word of an IEEE 754 single: bit 15 is the sign, bits 7 to 14 the
            // biased exponent and bits 0 to 6 the top of the fraction. x2 holds the low 16
            // fraction bits. For example, x1 0x3F80 with x2 0 gives bexp 127 and 1.0, and x1
            // 0xC000 gives sign 1, bexp 128 and -2.0.
            int sign = (x1) / 0x8000;
            int bexp = (x1 % 0x8000) / 0x80;
            int hi1 = (x1 % 0x80);
            float x3 = (hi1 * 0x10000 + x2) / 8388608f; // 0x800000
            return (float)Math.Pow(-1, sign) * (float)Math.Pow(2, bexp - 127) * (x3 + 1);
            #endregion
        }

        /// <summary>
        /// strToToHexByte
        /// </summary>
        public static byte[] strToToHexByte(string hexString)
        {
            // Spaces are dropped first, so "0A FF" gives {0x0A, 0xFF}.
            hexString = hexString.Replace(" ", "");
            // An odd last digit stands alone, so "ABC" gives 0xAB, 0x0C.
            if ((hexString.Length % 2) != 0)
                hexString = hexString.Insert(hexString.Length - 1, "0");
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        /// <summary>
        /// Left-pads with '0' up to len, so ("101", 8) gives "00000101". Text that is already len
        /// long or longer is returned unchanged.
        /// </summary>
        public static string PatingStr(string txt, int len)
        {
            int lenStr = txt.Length;
            for (int i = 1; i <= len - lenStr; i++)
            {
                txt = txt.Insert(0, "0");
            }
            return txt;
        }

        /// <summary>
        /// Right-pads instead: ("101", 8) gives "10100000".
        /// </summary>
        public static string AppendStr(string txt, int len)
        {
            int lenStr = txt.Length;
            for (int i = 1; i <= len - lenStr; i++)
            {
                txt += "0";
            }
            return txt;
        }
        /// <summary>
        /// Both bases must be 2, 8, 10 or 16. For example, ("11111111", 2, 10) gives "255", and
        /// base-16 input may start with "0x".
        /// </summary>
        public static string ConvertString(string value, int fromBase, int toBase)
        {
            int result = Convert.ToInt32(value, fromBase);
            return Convert.ToString(result, toBase);
        }

        #region unused
        /// <summary>
        /// ByteArrayToHexString
        /// </summary>
        public static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            return sb.ToString().ToUpper();
        }
        /// <summary>
        /// GetAsciiBytes
        /// </summary>
        public static byte[] GetAsciiBytes(int number)
        {
            #region
            // Only the first two "X2" characters are kept, as their ASCII codes: 0xAB gives {0x41,
            // 0x42}.
            string s = number.ToString("X2");
            char[] chars = s.ToCharArray();
            byte[] bytes = new byte[2];
            bytes[0] = (byte)chars[0];
            bytes[1] = (byte)chars[1];
            return bytes;
            #endregion
        }

        /// <summary>
        /// GetByteByAsciiArray
        /// </summary>
        public static byte[] GetByteByAsciiArray(byte[] asciiByte)
        {
            byte[] byt = new byte[4];
            byte[] bytResult = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // asciiByte needs at least eight ASCII hex digits, two for each output byte.
                string str = asciiByte[i * 2].ToString();
                str = Chr(int.Parse(str));
                string str1 = asciiByte[i * 2 + 1].ToString();
                str1 = Chr(int.Parse(str1));
                str = "0X" + str + str1;
                byt[i] = (byte)int.Parse(ConvertString(str, 16, 10));
            }
            // The byte pairs swap places: ASCII "11223344" gives {0x33, 0x44, 0x11, 0x22}.
            bytResult[0] = byt[2];
            bytResult[1] = byt[3];
            bytResult[2] = byt[0];
            bytResult[3] = byt[1];
            return bytResult;
        }

        /// <summary>
        /// Chr
        /// </summary>
        public static string Chr(int asciiCode)
        {
            #region
            // Codes from 128 to 255 decode to '?' under ASCIIEncoding's default fallback, and
            // codes outside 0 to 255 throw.
            if (asciiCode >= 0 && asciiCode <= 255)
            {
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                byte[] byteArray = new byte[] { (byte)asciiCode };
                return asciiEncoding.GetString(byteArray);
            }
            else
            {
                throw new System.Exception("ASCII Code is not valid.");
            }
            #endregion
        }
        #endregion
    }
}
