using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Low follows High implicitly, so its value is 1.
    /// </summary>
    [Serializable]
    public enum PressureSwitchTripType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 高压动作型
        /// </summary>
        High = 0,
        /// <summary>
        /// 低压动作型
        /// </summary>
        Low
    }
}
