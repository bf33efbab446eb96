/*
 * Converts numbers to and from byte arrays with a choice of byte order, on top of BitConverter.
 * Each GetBytes takes BitConverter's host-order bytes and reverses them with ByteReverse when
 * isLittleEndian is false. Each To method either reads in place or first copies the bytes at
 * startIndex reversed into a new array and reads that at index 0. BitConverter.IsLittleEndian is
 * never consulted, so the flag picks host order or its reverse. It matches its name only on a
 * little-endian host.
 */
using System;
using System.Text;

namespace Bots.TestBench.Device.PelveLin.Model
{
    /// <summary>
    /// 位字节转换
    /// </summary>
    /// <remarks>补充BitConverter的无法区分大端字节序问题</remarks>
    public class XBitConverter
    {
        /// <summary>
        /// Returns a new array holding size bytes from startIndex in reverse order, leaving value
        /// unchanged. For example, value {1, 2, 3, 4, 5} with startIndex 1 and size 3 gives {4, 3,
        /// 2}. The range must lie inside value, or the indexing throws.
        /// </summary>
        public static byte[] ByteReverse(byte[] value, int startIndex, int size)
        {
            byte[] buf = new byte[size];
            int i = 0;
            for (int j = startIndex + size - 1; j >= startIndex; j--)
            {
                buf[i] = value[j];
                i++;
            }
            return buf;
        }

        #region public method

        /// <summary>
        /// The size passed to ByteReverse matches BitConverter's output length for each type: 8 for
        /// double, long and ulong, 4 for float, int and uint, 2 for short and ushort.
        /// </summary>
        public static byte[] GetBytes(double value, bool isLittleEndian)
        {
            byte[] buf = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buf;
            }
            else
            {
                return ByteReverse(buf, 0, 8);
            }
        }

        public static byte[] GetBytes(float value, bool isLittleEndian)
        {
            byte[] buf = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buf;
            }
            else
            {
                return ByteReverse(buf, 0, 4);
            }
        }

        public static byte[] GetBytes(int value, bool isLittleEndian)
        {
            byte[] buf = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buf;
            }
            else
            {
                return ByteReverse(buf, 0, 4);
            }
        }

        public static byte[] GetBytes(long value, bool isLittleEndian)
        {
            byte[] buf = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buf;
            }
            else
            {
                return ByteReverse(buf, 0, 8);
            }
        }

        public static byte[] GetBytes(short value, bool isLittleEndian)
        {
            byte[] buf = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buf;
            }
            else
            {
                return ByteReverse(buf, 0, 2);
            }
        }

        public static byte[] GetBytes(uint value, bool isLittleEndian)
        {
            byte[] buf = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buf;
            }
            else
            {
                return ByteReverse(buf, 0, 4);
            }
        }

        public static byte[] GetBytes(ulong value, bool isLittleEndian)
        {
            byte[] buf = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buf;
            }
            else
            {
                return ByteReverse(buf, 0, 8);
            }
        }

        /// <summary>
        /// On a little-endian host, 0x1234 gives {0x34, 0x12} with the flag true and {0x12, 0x34}
        /// with it false. The CPPI-V3 code in these files always passes true.
        /// </summary>
        public static byte[] GetBytes(ushort value, bool isLittleEndian)
        {
            byte[] buf = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buf;
            }
            else
            {
                return ByteReverse(buf, 0, 2);
            }
        }

        /// <summary>
        /// The reversed path copies only the 4 bytes at startIndex into a fresh array, so
        /// startIndex + 4 must not exceed value.Length.
        /// </summary>
        public static float ToSingle(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToSingle(value, startIndex);
            }
            else
            {
                return BitConverter.ToSingle(ByteReverse(value, startIndex, 4), 0);
            }
        }

        /// <summary>
        /// Needs 8 bytes from startIndex. In the reversed path, an index too close to the end fails
        /// inside ByteReverse with an IndexOutOfRangeException rather than BitConverter's argument
        /// exception.
        /// </summary>
        public static double ToDouble(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToDouble(value, startIndex);
            }
            else
            {
                return BitConverter.ToDouble(ByteReverse(value, startIndex, 8), 0);
            }
        }

        /// <summary>
        /// The sign bit is kept: {0xFF, 0xFE} with the flag false is reversed to {0xFE, 0xFF} and
        /// reads as -2 on a little-endian host.
        /// </summary>
        public static short ToInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt16(value, startIndex);
            }
            else
            {
                return BitConverter.ToInt16(ByteReverse(value, startIndex, 2), 0);
            }
        }

        public static int ToInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt32(value, startIndex);
            }
            else
            {
                return BitConverter.ToInt32(ByteReverse(value, startIndex, 4), 0);
            }
        }

        public static long ToInt64(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt64(value, startIndex);
            }
            else
            {
                return BitConverter.ToInt64(ByteReverse(value, startIndex, 8), 0);
            }
        }

        /// <summary>
        /// Bytes {0x12, 0x34} at startIndex 0 with the flag false are reversed to {0x34, 0x12} and
        /// read as 0x1234 on a little-endian host. With the flag true they read as 0x3412.
        /// </summary>
        public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt16(value, startIndex);
            }
            else
            {
                return BitConverter.ToUInt16(ByteReverse(value, startIndex, 2), 0);
            }
        }

        /// <summary>
        /// Reads the same 4-byte width that GetBytes(uint) writes, so GetBytes and ToUInt32 with
        /// the same flag round-trip a value on any host.
        /// </summary>
        public static uint ToUInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt32(value, startIndex);
            }
            else
            {
                return BitConverter.ToUInt32(ByteReverse(value, startIndex, 4), 0);
            }
        }

        public static ulong ToUInt64(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt64(value, startIndex);
            }
            else
            {
                return BitConverter.ToUInt64(ByteReverse(value, startIndex, 8), 0);
            }
        }
        
        #endregion
    }
}
