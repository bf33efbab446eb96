using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Charting is 1 and NotCharting is 0 even though they are declared in the other order.
    /// </summary>
    [Serializable]
    public enum BatteryChartingState
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 电池正在充电
        /// </summary>
        Charting = 1,
        /// <summary>
        /// “0” 电池已经充满，拔出充电头(电池没有充满，拔出充电头)
        /// </summary>
        NotCharting = 0
    }
}
