using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Values run from 1 to 11 with no zero member, so default(FilteringValue) is 0 and matches no
    /// name.
    /// </summary>
    [Serializable]
    public enum FilteringValue
    {
        /// <summary>
        /// 1
        /// </summary>
        _1 = 1,
        /// <summary>
        /// 2
        /// </summary>
        _2 = 2,
        /// <summary>
        /// 3
        /// </summary>
        _3 = 3,
        /// <summary>
        /// 4
        /// </summary>
        _4 = 4,
        /// <summary>
        /// 5
        /// </summary>
        _5 = 5,
        /// <summary>
        /// 6
        /// </summary>
        _6 = 6,
        /// <summary>
        /// 7
        /// </summary>
        _7 = 7,
        /// <summary>
        /// 8
        /// </summary>
        _8 = 8,
        /// <summary>
        /// 9
        /// </summary>
        _9 = 9,
        /// <summary>
        /// 10
        /// </summary>
        _10 = 10,
        /// <summary>
        /// 11
        /// </summary>
        _11 = 11
    }
}
