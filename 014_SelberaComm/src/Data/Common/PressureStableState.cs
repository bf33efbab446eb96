using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Stable follows UnStable implicitly, so its value is 1.
    /// </summary>
    [Serializable]
    public enum PressureStableState
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 不稳定
        /// </summary>
        UnStable = 0,
        /// <summary>
        /// 稳定
        /// </summary>
        Stable
    }
}
