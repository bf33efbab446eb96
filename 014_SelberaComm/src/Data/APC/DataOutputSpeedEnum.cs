using System;


namespace Selbera.Comm.Data.APC
{
    //发送数据频率枚举
    [Serializable]
    public enum DataOutputSpeedEnum
    {
        /// <summary>
        /// 慢速
        /// </summary>
        Low,
        /// <summary>
        /// 快速
        /// </summary>
        High,
        slow = Low,
        fast = High,
    }
}
