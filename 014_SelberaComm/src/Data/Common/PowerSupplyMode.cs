using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Normal follows Inner implicitly, so its value is 2.
    /// </summary>
    [Serializable]
    public enum PowerSupplyMode
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 外置供电
        /// </summary>
        External = 0,
        /// <summary>
        /// 内置供电
        /// </summary>
        Inner = 1,
        /// <summary>
        /// 正常
        /// </summary>
        Normal
    }
}
