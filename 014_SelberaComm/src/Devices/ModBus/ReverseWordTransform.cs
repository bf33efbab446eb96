/*
 * Turns arrays of numbers and strings into Modbus register bytes and back. Every numeric value
 * goes through two steps that each undo themselves: BigEndian moves between host order and
 * big-endian, and Arrange moves between big-endian and the wire order that DataFormat names.
 * Writing applies them in that order and reading applies them the other way round, so one
 * DataFormat reads back what it wrote. Strings skip both steps and only have each word's bytes
 * swapped when IsStringReverse is set.
 */
using System;
using System.Linq;
using System.Text;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// Values to and from Modbus register bytes. A register (word) is sent high byte first; for
    /// values of two words or more, DataFormat names the wire order of the big-endian bytes A B C D
    /// (ABCD as they are, BADC bytes swapped in each word, CDAB words reversed, DCBA all reversed).
    /// </summary>
    public class ReverseWordTransform
    {
        /// <summary>
        /// Only values of four bytes or more are rearranged by this; 16-bit values always go high
        /// byte first whatever it is set to.
        /// </summary>
        public DataFormat DataFormat { get; set; } = DataFormat.ABCD;

        /// <summary>
        /// 字符串是否按照字来反转：each word's two bytes are swapped.
        /// </summary>
        public bool IsStringReverse { get; set; }

        /// <summary>
        /// Each overload passes the value size in bytes and the BitConverter method that gives
        /// host-order bytes; the output holds values.Length times that size, so two ints give eight
        /// bytes.
        /// </summary>
        public byte[] TransByte(short[] values) { return TransByte(values, 2, BitConverter.GetBytes); }
        public byte[] TransByte(ushort[] values) { return TransByte(values, 2, BitConverter.GetBytes); }
        public byte[] TransByte(int[] values) { return TransByte(values, 4, BitConverter.GetBytes); }
        public byte[] TransByte(uint[] values) { return TransByte(values, 4, BitConverter.GetBytes); }
        public byte[] TransByte(float[] values) { return TransByte(values, 4, BitConverter.GetBytes); }
        public byte[] TransByte(long[] values) { return TransByte(values, 8, BitConverter.GetBytes); }
        public byte[] TransByte(ulong[] values) { return TransByte(values, 8, BitConverter.GetBytes); }
        public byte[] TransByte(double[] values) { return TransByte(values, 8, BitConverter.GetBytes); }

        public byte[] TransByte(string value, Encoding encoding)
        {
            byte[] buffer = encoding.GetBytes(value);
            // An odd byte count is first padded with one zero byte so the last character fills a
            // whole word: three bytes b0 b1 b2 become b1 b0 00 b2.
            return IsStringReverse ? SwapWordBytes(SoftBasic.ArrayExpandToLengthEven(buffer)) : buffer;
        }

        /// <summary>
        /// Here length counts values, not bytes, and index is a byte offset: TransInt32(buffer, 4,
        /// 2) reads bytes 4 to 11 as two values.
        /// </summary>
        public short[] TransInt16(byte[] buffer, int index, ushort length) { return Trans(buffer, index, length, 2, BitConverter.ToInt16); }
        public ushort[] TransUInt16(byte[] buffer, int index, ushort length) { return Trans(buffer, index, length, 2, BitConverter.ToUInt16); }
        public int[] TransInt32(byte[] buffer, int index, ushort length) { return Trans(buffer, index, length, 4, BitConverter.ToInt32); }
        public uint[] TransUInt32(byte[] buffer, int index, ushort length) { return Trans(buffer, index, length, 4, BitConverter.ToUInt32); }
        public float[] TransSingle(byte[] buffer, int index, ushort length) { return Trans(buffer, index, length, 4, BitConverter.ToSingle); }
        public long[] TransInt64(byte[] buffer, int index, ushort length) { return Trans(buffer, index, length, 8, BitConverter.ToInt64); }
        public ulong[] TransUInt64(byte[] buffer, int index, ushort length) { return Trans(buffer, index, length, 8, BitConverter.ToUInt64); }
        public double[] TransDouble(byte[] buffer, int index, ushort length) { return Trans(buffer, index, length, 8, BitConverter.ToDouble); }

        public string TransString(byte[] buffer, int index, int length, Encoding encoding)
        {
            // Unlike the numeric reads, length here counts bytes; with an odd count the last byte
            // stays where it is.
            byte[] bytes = buffer.Skip(index).Take(length).ToArray();
            return encoding.GetString(IsStringReverse ? SwapWordBytes(bytes) : bytes);
        }

        private byte[] TransByte<T>(T[] values, int size, Func<T, byte[]> getBytes)
        {
            byte[] buffer = new byte[values.Length * size];
            // Each value's bytes are made big-endian first, then put in wire order, and land at
            // offset i * size.
            for (int i = 0; i < values.Length; i++)
                Arrange(BigEndian(getBytes(values[i]))).CopyTo(buffer, i * size);
            return buffer;
        }

        private T[] Trans<T>(byte[] buffer, int index, int length, int size, Func<byte[], int, T> convert)
        {
            T[] values = new T[length];
            // Reading runs the steps backwards: Arrange turns the slice from wire order to
            // big-endian, BigEndian turns it to host order, and convert then reads it at offset 0.
            for (int i = 0; i < length; i++)
                values[i] = convert(BigEndian(Arrange(buffer.Skip(index + i * size).Take(size).ToArray())), 0);
            return values;
        }

        /// <summary>
        /// Host order to big-endian and back (the same step both ways).
        /// </summary>
        private static byte[] BigEndian(byte[] bytes)
        {
            // Reverses in place; the arrays passed here come fresh from BitConverter, Skip/Take or
            // Arrange, so the caller's buffer is not touched.
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// Big-endian to wire order and back: each DataFormat step undoes itself.
        /// </summary>
        private byte[] Arrange(byte[] bytes)
        {
            // Two-byte values and ABCD pass through unchanged.
            if (bytes.Length < 4 || DataFormat == DataFormat.ABCD) return bytes;
            int words = bytes.Length / 2;
            byte[] result = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                // BADC: i ^ 1 pairs index 0 with 1 and 2 with 3. CDAB keeps the bytes inside each
                // word but reverses the word order: for eight bytes (words = 4), ABCDEFGH becomes
                // GHEFCDAB. Any other format reverses all bytes.
                if (DataFormat == DataFormat.BADC) result[i] = bytes[i ^ 1];
                else if (DataFormat == DataFormat.CDAB) result[i] = bytes[(words - 1 - i / 2) * 2 + i % 2];
                else result[i] = bytes[bytes.Length - 1 - i];
            }
            return result;
        }

        private static byte[] SwapWordBytes(byte[] bytes)
        {
            // Cloning keeps a trailing odd byte in place, while the swaps read from the unchanged
            // input.
            byte[] result = (byte[])bytes.Clone();
            for (int i = 0; i + 1 < result.Length; i += 2)
            {
                result[i] = bytes[i + 1];
                result[i + 1] = bytes[i];
            }
            return result;
        }
    }
}
