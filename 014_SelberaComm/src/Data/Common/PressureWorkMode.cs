using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The member names carry only numbers, so the meanings live in the summaries. Values are
    /// explicit from -1 to 3.
    /// </summary>
    [Serializable]
    public enum PressureWorkMode
    {
        /// <summary>
        /// 未知
        /// </summary>
        ModeUnknown = -1,
        /// <summary>
        /// 普通校准
        /// </summary>
        Mode0 = 0,
        /// <summary>
        /// 控压
        /// </summary>
        Mode1 = 1,
        /// <summary>
        /// 控压低速切换
        /// </summary>
        Mode2 = 2,
        /// <summary>
        /// 泄压
        /// </summary>
        Mode3 = 3,
        // The names the drivers use for the members above (DPS-EX MWORK 0 to 3).
        Measure = Mode0, Work = Mode0, TC = Mode0,
        Calibrate = Mode1,
        ZeroCalibrate = Mode2,
        SystemCalibrate = Mode3,
    }
}
