using System;


namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public enum PressureGaugeType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 指针式
        /// </summary>
        Dial = 0,
        /// <summary>
        /// 数字型
        /// </summary>
        Digital = 1,
        /// <summary>
        /// 大信号
        /// </summary>
        Transmitter = 2,
        /// <summary>
        /// 开关式
        /// </summary>
        Switch = 3,
        /// <summary>
        /// Custom follows IP implicitly, so its value is 5. A member added between them would
        /// change Custom's value.
        /// </summary>
        IP = 4,
        /// <summary>
        /// Custom
        /// </summary>
        Custom
    }
}
