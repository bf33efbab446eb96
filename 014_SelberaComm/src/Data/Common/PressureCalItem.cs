using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The values are Z 0, M 1 and F 2 by position: the lower, middle and upper range points.
    /// </summary>
    [Serializable]
    public enum PressureCalItem
    {
        /// <summary>
        /// 量程下限
        /// </summary>
        Z,
        /// <summary>
        /// 量程中点
        /// </summary>
        M,
        /// <summary>
        /// 量程上限
        /// </summary>
        F
    }
}
