namespace Bots.TestBench.Device.PelveLin.Model
{
    /// <summary>
    /// CPPI-Ⅲ报文状态
    /// </summary>
    public enum CppiV3TelegramStatus
    {
        /// <summary>
        /// 报头错误
        /// </summary>
        NotFoundHeader,

        /// <summary>
        /// Head 阶段长度，BIN数据长度不足
        /// </summary>
        NotEnoughLength_Head,
        
        /// <summary>
        /// 报文长度不满足报文阶段要求
        /// </summary>
        NotEnoughLength_Telegram,

        /// <summary>
        /// 报文非法
        /// </summary>
        InvalidTelegram,

        /// <summary>
        /// 误码
        /// </summary>
        WrongTelegramVerification,

        /// <summary>
        /// 非设备响应报文
        /// </summary>
        NotADeviceRepsonse,

        /// <summary>
        /// 正确的报文
        /// </summary>
        OK
    }
}
