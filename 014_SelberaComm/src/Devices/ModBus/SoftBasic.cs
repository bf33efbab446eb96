using System;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// 数组与位的基础转换
    /// </summary>
    public class SoftBasic
    {
        /// <summary>
        /// Bits are read low bit first within each byte, as Modbus packs coils; length drops the
        /// padding bits of the last byte.
        /// </summary>
        public static bool[] ByteToBoolArray(byte[] inBytes, int length)
        {
            bool[] values = new bool[Math.Min(length, inBytes.Length * 8)];
            for (int i = 0; i < values.Length; i++)
                values[i] = (inBytes[i / 8] & (1 << (i % 8))) != 0;
            return values;
        }

        /// <summary>
        /// The reverse of ByteToBoolArray: eight values a byte, low bit first, the last byte padded
        /// with zeros.
        /// </summary>
        public static byte[] BoolArrayToByte(bool[] array)
        {
            byte[] buffer = new byte[(array.Length + 7) / 8];
            for (int i = 0; i < array.Length; i++)
                if (array[i]) buffer[i / 8] |= (byte)(1 << (i % 8));
            return buffer;
        }

        /// <summary>
        /// 扩充或截取数组到指定长度，不够补默认值
        /// </summary>
        public static T[] ArrayExpandToLength<T>(T[] data, int length)
        {
            T[] buffer = new T[length];
            Array.Copy(data, buffer, Math.Min(data.Length, length));
            return buffer;
        }

        /// <summary>
        /// 扩充数组到偶数长度
        /// </summary>
        public static T[] ArrayExpandToLengthEven<T>(T[] data)
        {
            return data.Length % 2 == 0 ? data : ArrayExpandToLength(data, data.Length + 1);
        }

        /// <summary>
        /// Two upper-case hex digits a byte, separated by segment: { 0x01, 0xAB } gives "01 AB".
        /// </summary>
        public static string ByteToHexString(byte[] inBytes, char segment)
        {
            return BitConverter.ToString(inBytes).Replace('-', segment);
        }

        /// <summary>
        /// 拼接两个字节数组
        /// </summary>
        public static byte[] SpliceTwoByteArray(byte[] bytes1, byte[] bytes2)
        {
            byte[] buffer = new byte[bytes1.Length + bytes2.Length];
            bytes1.CopyTo(buffer, 0);
            bytes2.CopyTo(buffer, bytes1.Length);
            return buffer;
        }
    }
}
