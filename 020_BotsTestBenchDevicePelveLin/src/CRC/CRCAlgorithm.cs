/*
 * Computes table-driven CRCs for any width from 8 to 32 bits. The constructor builds a 256-entry
 * lookup table once from the parameter set. CheckSum then processes one byte per table lookup,
 * using a left-shifting loop when input reflection is off and a right-shifting loop when it is on.
 * It then reflects the register if the input and output flags differ, applies the final XOR and
 * masks the result to the width.
 */
using System;
using System.Collections.Generic;

namespace Bots.TestBench.Device.PelveLin.CRC
{
    /// <summary>
    /// To calculate CRC for any width between 8-32.
    /// </summary>
    public class CRCAlgorithm
    {
        /// <summary>
        /// Kept for CheckSum, which reads width, init, reflect flags, final XOR and mask from it on
        /// every call.
        /// </summary>
        private CRCAlgorithmParameter Param { get; set; }
        /// <summary>
        /// 256 entries, one per byte value, already masked to the width and reflected if ReflectIn
        /// is set.
        /// </summary>
        private uint[] CrcTable { get; set; }

        /// <summary>
        /// A null parameter is stored first and then rejected by InitializeTable with
        /// ArgumentNullException.
        /// </summary>
        public CRCAlgorithm(CRCAlgorithmParameter param)
        {
            Param = param;
            CrcTable = InitializeTable(Param);
        }

        /// <summary> Create CRC Table according to given parameter.</summary>
        private uint[] InitializeTable(CRCAlgorithmParameter param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            if (param.Width < 8 || param.Width > 32)
            {
                throw new ArgumentOutOfRangeException("CRC width must between 8-32!");
            }

            int num = param.Width;
            ulong polynomial = param.Polynom;
            int reflectin = param.ReflectIn;
            ulong mask = param.CrcMask;
            ulong highbit = param.CrcHighbit;
            uint[] table = new uint[256];

            for (int i = 0; i < table.Length; i++)
            {
                // For reflected algorithms the byte is mirrored first, processed most significant
                // bit first and then mirrored across the full width, which gives the table the
                // right-shifting loop needs.
                uint entry = (uint)i;
                if (reflectin != 0)
                {
                    entry = Reflect(entry, 8);
                }

                // Moves the byte to the top of the register: for width 16, byte 0x01 becomes
                // 0x0100.
                entry = entry << (num - 8);
                for (int j = 0; j < 8; j++)
                {
                    // The top bit is captured before the shift, because at width 32 the shift
                    // pushes it out of the uint.
                    uint flag = entry & (uint)highbit;
                    entry = (entry << 1);
                    if (flag != 0)
                    {
                        entry = entry ^ (uint)polynomial;
                    }
                }
                if (reflectin != 0)
                {
                    entry = Reflect(entry, num);
                }
                // Masking drops the bits that the shifts pushed above the width when the width is
                // less than 32.
                table[i] = entry & (uint)mask;
            }

            return table;
        }

        /// <summary>  Reflect the input with given bits. </summary>
        public static uint Reflect(uint crc, int bitnum)
        {
            // Walks the input from bit bitnum-1 down to bit 0 while result moves from bit 0
            // upward, mirroring the low bitnum bits and dropping any above them: Reflect(0x03, 8)
            // gives 0xC0.
            uint result = 1;
            uint value = 0;
            for (uint i = (uint)1 << (bitnum - 1); i != 0; i >>= 1)
            {
                if ((crc & i) != 0)
                {
                    value = value | result;
                }
                result = result << 1;
            }
            return value;
        }

        /// <summary>  Calculate CRC of given buffer. </summary>
        public uint CheckSum(IList<byte> buffer, int offset, int size)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            // Processes length = min(buffer.Count, size) bytes starting at offset, so offset 2
            // with size 3 on a 10-byte buffer covers indices 2 to 4.
            int length = buffer != null ? buffer.Count : 0;
            if (length > size)
            {
                length = size;
            }
            int sup = offset + length - 1;
            int width = Param.Width;
            uint crc = (uint)Param.Init;
            if (Param.ReflectIn == 0)
            {
                for (int i = offset; i <= sup; i++)
                {
                    // Unreflected: the top byte of the register, crc >> (width - 8), is XORed with
                    // the input to pick a table entry; bits that crc << 8 moves above the width
                    // are cleared by the final mask.
                    crc = (crc << 8) ^ CrcTable[(buffer[i] ^ (crc >> (width - 8))) & 0xff];
                }
            }
            else
            {
                for (int i = offset; i <= sup; i++)
                {
                    // Reflected: the low byte of the register picks the entry, and the register
                    // moves right by 8.
                    crc = (crc >> 8) ^ CrcTable[(buffer[i] ^ crc) & 0xff];
                }
            }

            // The register is mirrored only when ReflectIn and ReflectOut differ; every preset in
            // the CRC8, CRC16 and CRC32 classes sets them equal.
            if ((Param.ReflectOut ^ Param.ReflectIn) != 0)
            {
                crc = Reflect(crc, width);
            }

            // The final XOR comes before the mask, so the mask also trims any XOR bits above the
            // width.
            crc = crc ^ (uint)Param.Xorout;
            return crc & (uint)Param.CrcMask;
        }

        /// <summary> Calculate CRC of given buffer. </summary>
        public uint CheckSum(byte[] data)
        {
            // Covers the whole array from index 0.
            return CheckSum(data, 0, data.Length);
        }

    }
}
