using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// AsFoundAsLeft is 3, which equals AsFound | AsLeft. In TestDataType the combined value is 2
    /// instead.
    /// </summary>
    [Serializable]
    public enum TaskDoingStatus
    {
        /// <summary>
        /// 未知状态  全测试
        /// </summary>
        UnKnown = -1,

        /// <summary>
        /// 空闲 全测试
        /// </summary>
        None = 0,

        /// <summary>
        /// 正检
        /// </summary>
        AsFound = 1,

        /// <summary>
        /// 复检
        /// </summary>
        AsLeft = 2,

        /// <summary>
        /// 正检复检全测试
        /// </summary>
        AsFoundAsLeft = 3
    }
}
