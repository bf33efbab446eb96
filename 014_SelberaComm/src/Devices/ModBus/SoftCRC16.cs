/*
 * Computes and checks a 16-bit CRC over byte frames. CRC16 returns a copy of the input with two
 * checksum bytes appended, low byte first, and CheckCRC16 recomputes the CRC over all but the last
 * two bytes and compares. The polynomial arrives as a high and a low byte. The defaults 0xA0 and
 * 0x01 form the reflected value 0xA001 that Modbus RTU uses, with a start value of 0xFFFF.
 */
using System;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// CRC校验类，提供了CRC校验的静态方法
    /// </summary>
    public class SoftCRC16
    {
        /// <summary>
        /// 对机器人的指令进行校验
        /// </summary>
        /// <param name="value">机器人的反馈信息</param>
        /// <returns>对否</returns>
        public static bool CheckCRC16(byte[] value)
        {
            return SoftCRC16.CheckCRC16(value,0xA0, 0x01);
        }

        /// <summary>
        /// 对机器人的指令进行校验
        /// </summary>
        /// <param name="value">机器人的反馈信息</param>
        /// <param name="CH">效验码1</param>
        /// <param name="CL">效验码2</param>
        /// <returns>对否</returns>
        public static bool CheckCRC16(byte[] value, byte CH,byte CL)
        {
            if (value == null) return false;
            // A frame of exactly two bytes is checked against the CRC of no data, which is 0xFF
            // 0xFF.
            if (value.Length < 2) return false;

            int check_index = value.Length;
            byte[] newByte = new byte[check_index-2];
            Array.Copy(value, 0, newByte, 0, newByte.Length);

            byte[] check_array = SoftCRC16.CRC16(newByte, CH, CL);
            if (check_array[check_index - 2] == value[check_index - 2] && check_array[check_index - 1] == value[check_index - 1])
            { 
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据原有的报文计算生成CRC16的报文信息
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>字节数组</returns>
        public static byte[] CRC16(byte[] value)
        {
            return SoftCRC16.CRC16(value, 0xA0, 0x01);
        }

        /// <summary>
        /// 根据原有的报文计算生成CRC16的报文信息
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="CH">效验码1</param>
        /// <param name="CL">校验码2</param>
        /// <returns>字节数组</returns>
        public static byte[] CRC16(byte[] value, byte CH, byte CL)
        {
            byte[] array = new byte[value.Length + 2];
            value.CopyTo(array, 0);

            byte CRC16Lo, CRC16Hi;
            byte SaveHi, SaveLo;

            CRC16Lo = 0xFF;
            CRC16Hi = 0xFF;
            // The two bytes act as one 16-bit register shifted right. Each data byte is XORed into
            // the low half. Then eight steps move the high half's lowest bit into the low half's
            // top bit and, when the bit shifted out of the low half was 1, XOR in the polynomial.
            foreach (byte b in value)
            {
                CRC16Lo = (byte)(CRC16Lo ^ b);
                for (int j = 0; j <= 7; j++)
                {
                    SaveHi = CRC16Hi;
                    SaveLo = CRC16Lo;
                    CRC16Hi = (byte)(CRC16Hi >> 1);
                    CRC16Lo = (byte)(CRC16Lo >> 1);
                    if ((SaveHi & 0x01) == 0x01)
                    {
                        CRC16Lo = (byte)(CRC16Lo | 0x80);
                    }
                    if ((SaveLo & 0x01) == 0x01)
                    {
                        CRC16Hi = (byte)(CRC16Hi ^ CH);
                        CRC16Lo = (byte)(CRC16Lo ^ CL);
                    }
                }
            }
            array[array.Length-2] = (byte)CRC16Lo;
            array[array.Length-1] = (byte)CRC16Hi;
            return array;
        }
    }
}
