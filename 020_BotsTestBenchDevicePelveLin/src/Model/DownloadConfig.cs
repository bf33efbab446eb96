using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bots.TestBench.Device.PelveLin.Model
{
    /// <summary>
    /// 下载配置
    /// </summary>
    public class DownloadConfig
    {
        /// <summary>
        /// 地址id.从上至下1开始.手动设置+1.如:1,20,30,40....
        /// </summary>
        public ushort Id { get; set; }

        /// <summary>
        /// 下载参数交互项
        /// </summary>
        public List<DownloadParameter> DownloadParameters { get; set; }
    }

    /// <summary>
    /// 下载参数
    /// </summary>
    public class DownloadParameter
    {
        /// <summary>
        /// 起始地址
        /// </summary>
        public uint FlashStartAddress { get; set; } = 0x08030000;

        /// <summary>
        /// 固件需要下载的范围起始地址
        /// </summary>
        public uint OffsetOfFile { get; set; } = 0;

        /// <summary>
        /// Flash可用的长度
        /// </summary>
        public uint FlashUsableLength { get; set; } = 0x60000;

        /// <summary>
        /// 最大包长度
        /// </summary>
        public ushort MaxPackageLength { get; set; } = 2048;

        /// <summary>
        /// 响应最大毫秒每包
        /// </summary>
        public ushort MaxPackageResponseTimeMilliSecond { get; set; } = 1000;

        /// <summary>
        /// 响应最大毫秒每擦除
        /// </summary>
        public ushort FlashEraseResponseTimeMilliSecond { get; set; } = 20000;

        /// <summary>
        /// FirmwareData and FrimwareCRC are filled at run time and left out of the saved JSON. The
        /// defaults above give a usable flash range from 0x08030000 to 0x08090000 (0x60000 = 393216
        /// bytes) and 2048-byte packets.
        /// </summary>
        [JsonIgnore]
        public byte[] FirmwareData { get; set; }

        [JsonIgnore]
        public ushort FrimwareCRC { get; set; }
    }
}
