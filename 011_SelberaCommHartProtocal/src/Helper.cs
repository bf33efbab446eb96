using System;
using System.Text;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// Help methods.
    /// </summary>
    class Helper
    {
        /// <summary>
        /// Get XOR value of pData.
        /// </summary>
        /// <param name="data">Input byte data.</param>
        /// <returns>The XOR value.</returns>
        public static byte GetXor(byte[] data)
        {
            int i = 0;
            byte xorvalue = 0;

            // An empty array gives 0, and a null array throws.
            while (i < data.Length)
                xorvalue ^= data[i++];
            return xorvalue;
        }

        /// <summary>
        /// Convert a 4 bytes IEEE 754h (single precision) format to a float number.
        /// </summary>
        /// <param name="bigEndianBytes"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public static float BytesToFloat(byte[] bigEndianBytes, int startIndex)
        {
            // HART floats are big-endian, and the bytes are reversed for BitConverter's
            // little-endian read. For example, 40 49 0F DB gives about 3.14159. A range past the
            // end gives NaN.
            if (bigEndianBytes != null && (startIndex + 4 <= bigEndianBytes.Length))
                return BitConverter.ToSingle(new byte[] { bigEndianBytes[startIndex+3], bigEndianBytes[startIndex+2], bigEndianBytes[startIndex+1], bigEndianBytes[startIndex+0] }, 0);
            return float.NaN;
        }

        /// <summary>
        /// Convert a float number to 4byte IEEE 745 bytes (big endian).
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static byte[] FloatToBytes(float f)
        {
            byte[] ret = BitConverter.GetBytes(f);
            // The byte order is reversed so the result is big-endian, the inverse of BytesToFloat.
            return new byte[] { ret[3], ret[2], ret[1], ret[0] };
        }

        /// <summary>
        /// Get the mask value of a byte.
        /// </summary>
        /// <param name="rawData">source data.</param>
        /// <param name="mask">mask data.</param>
        /// <returns></returns>
        public static byte GetMaskByte(byte rawData, byte mask)
        {
            // A zero mask returns 0 directly.
            if (mask == 0)
            {
                return 0;
            }
            byte b = (byte)(rawData & mask);

            int i = 0;
            // The masked bits are shifted down to bit 0. For example, raw 0xB4 with mask 0x30
            // gives 0x03.
            while ((mask & 1) == 0 && i < 8)
            {
                b >>= 1;
                mask >>= 1;
                i++;
            }
            return b;
        }
    }
}
