/*
 * Appends and verifies a one-byte longitudinal check. LRC joins the two's complement of the byte
 * sum to the input, and CheckLRC recomputes it over all but the last byte and compares.
 */
using System;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// LRC校验类，提供了LRC校验的静态方法
    /// </summary>
    public class  SoftLRC
    {
        /// <summary>
        /// 对机器人的指令进行LRC校验
        /// </summary>
        /// <param name="value">机器人的反馈信息</param>
        /// <returns>返回对否</returns>
        public static byte[] LRC( byte[] value)
        {
            if (value == null) return null;

            int sum = 0;
            for (int i = 0; i < value.Length; i++)
            {
                sum += value[i];
            }
            sum %= 256;
            // Subtracting from 256 makes the sum of all bytes, check byte included, equal 0 mod
            // 256. Bytes 0x01 and 0x03 give 0xFC, and a sum of 0 gives 256, which the byte cast
            // turns into 0.
            sum = 256 - sum;

            byte[] array = new byte[] { (byte)sum };
            return SoftBasic.SpliceTwoByteArray(value, array);
        }

        /// <summary>
        /// 校验缓存着的字符串是否满足LRC校验
        /// </summary>
        /// <param name="value">字节内容</param>
        /// <returns>是否满足校验</returns>
        public static bool CheckLRC(byte[] value)
        {
            if (value == null) return false;

            int check_index = value.Length;
            byte[] newByte = new byte[check_index - 1];
            Array.Copy(value, 0, newByte, 0, newByte.Length);
            byte[] check_array = SoftLRC.LRC(newByte);

            if ( check_array[check_index - 1] == value[check_index - 1])
            {
                return true;
            }
            
            return false;
        }
    }
}
