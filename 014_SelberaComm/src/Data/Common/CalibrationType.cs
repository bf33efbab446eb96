using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Average is 0 and Offset is 1 by position, so reordering them changes the values.
    /// </summary>
    [Serializable]
    public enum CalibrationType
    {
        /// <summary>
        /// K1、K2均为平均值
        /// </summary>
        Average,
        /// <summary>
        /// K2为补偿值,K1为斜率
        /// </summary>
        Offset
    }
}
