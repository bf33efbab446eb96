using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// UnKnown is -1, which makes yyyyMMdd 0, MMddyyyy 1 and ddMMyyyy 2.
    /// </summary>
    [Serializable]
    public enum DateFormat
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 年月日
        /// </summary>
        yyyyMMdd,
        /// <summary>
        /// 月日年
        /// </summary>
        MMddyyyy,
        /// <summary>
        /// 日月年
        /// </summary>
        ddMMyyyy
    }
}
