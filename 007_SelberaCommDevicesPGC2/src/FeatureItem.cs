/*
 * Feature identifiers sent as ints; ALL is 0 and the others run from 1 to 5.
 */
using System;


namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 特性项
    /// </summary>
    [Serializable]
	public enum FeatureItem : int
	{
        ALL = 0x00,

        HART = 0x01,

        TASK = 0x02,

        Electric = 0x03,

        /// <summary>
        /// 蓝牙特性
        /// </summary>
        BLE = 0x04,

        DataLogger = 0x05
    }
}
