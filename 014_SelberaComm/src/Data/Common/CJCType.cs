namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// 冷端补偿选择
    /// </summary>
    public enum CJCType
    {
        /// <summary>
        /// 自动
        /// </summary>
        Auto,
        /// <summary>
        /// 固定
        /// </summary>
        Fixed,
        /// <summary>
        /// 外部
        /// </summary>
        External,
        Internal = Auto, UserSet = Fixed, Low = Auto, High = Fixed
    }
}
