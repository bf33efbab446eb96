using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Values are explicit from 0 to 5. GA is its own value, 5, not a combination of G (0) and A
    /// (1).
    /// </summary>
    [Serializable]
    public enum PressureType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 表压
        /// </summary>
        G = 0,
        /// <summary>
        /// 绝压
        /// </summary>
        A = 1,
        /// <summary>
        /// 差压
        /// </summary>
        D = 2,
        /// <summary>
        /// 密封表压
        /// </summary>
        S = 3,
        /// <summary>
        /// 负压
        /// </summary>
        V = 4,
        /// <summary>
        /// 表绝压
        /// </summary>
        GA = 5,
        // A pressure whose type is not given (PGC2's integral pressures).
        IndividualPress = 6,
    }
}
