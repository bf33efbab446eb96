using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// UnKnown is -1, so default(PressureControlMode) is Standby_Measure, 0. The other values are
    /// explicit up to Test, 4.
    /// </summary>
    [Serializable]
    public enum PressureControlMode
    {
        UnKnown = -1,
        /// <summary>
        /// 测量模式
        /// </summary>
        Standby_Measure = 0,
        /// <summary>
        /// 控压模式
        /// </summary>
        Control = 1,
        /// <summary>
        /// 排气模式
        /// </summary>
        Vent = 2,
        /// <summary>
        /// 自动零点校正模式
        /// </summary>
        Zero = 3,
        /// <summary>
        /// 校准模式
        /// </summary>
        Test = 4,
    }
}
