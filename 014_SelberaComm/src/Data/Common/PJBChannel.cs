/*
 * Packs up to eight on/off channel states into one byte, where channel n is bit (n - 1) mod 8.
 * SetChannelValue rebuilds the byte from a list of channel numbers, GetChannelValue reads one bit
 * back, and IsEmpty tests channels 1 to 8.
 */
namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// 基于8位的开关量信息
    /// </summary>
    public struct PJBChannel
    {
        /// <summary>
        /// 数据信息
        /// </summary>
        private byte data;
        /// <summary>
        /// 字节信息
        /// </summary>
        public byte Data
        {
            get { return data; }
        }

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="value">值</param>
        public PJBChannel(byte value)
        {
            data = value;
        }

        /// <summary>
        /// 设置字节对应的开关量
        /// </summary>
        /// <param name="channelNums">声道编号</param>
        public void SetChannelValue(params byte[] channelNums)
        {
            // Clearing first makes each call replace the whole set rather than add to it: channels
            // 1 and 3 give 0x05. Channel 9 lands on bit 0 like channel 1, and channel 0 sets no
            // bit.
            data = 0x00;
            foreach (byte channel in channelNums)
            {
                int temp = channel-1;
                byte index = (byte)(temp % 8);
                data = (byte)(data | (0x01 << index));
            }
        }

        /// <summary>
        /// 获取指定的数据情况
        /// </summary>
        /// <param name="channel">声道情况</param>
        /// <returns>开关状态</returns>
        public bool GetChannelValue(int channel)
        {
            int temp = channel - 1;
            byte index = (byte)(temp % 8);
            return ((data >> index) & 0x01) == 0x01;
        }

        /// <summary>
        /// 是否为空的数据信息
        /// </summary>
        /// <returns>结果</returns>
        public bool IsEmpty()
        {
            for (int i = 1; i <= 8; i++)
                if (GetChannelValue(i))
                    return false;
            return true;
           
        }
    }
}
