namespace Selbera.Comm.Devices.DPCEX.Data.Enums
{
    /// <summary>
    /// 电池类型
    /// </summary>
    public enum BatteryType
    {
        /// <summary>
        /// 干电池
        /// </summary>
        DryBattery,
        /// <summary>
        /// 锂电池(二次)
        /// </summary>
        LithiumBattery,
        /// <summary>
        /// 未知
        /// </summary>
        UnKnow
    }
    /// <summary>
    /// 电池充电状态
    /// </summary>
    public enum BatteryChargingType
    {

        /// <summary>
        /// 正常
        /// </summary>
        Normal,
        /// <summary>
        /// 需要充电（电量低）
        /// </summary>
        Lower,
        /// <summary>
        /// 正在充电
        /// </summary>
        Charging,
        /// <summary>
        /// 未知
        /// </summary>
        UnKnow
    }
}
