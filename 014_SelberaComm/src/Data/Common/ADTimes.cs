using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Each value is the multiplier itself, a power of two from 1 to 128. Unknown is 0, so
    /// default(ADTimes) reads as Unknown.
    /// </summary>
    [Serializable]
    public enum ADTimes
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 1倍
        /// </summary>
        x1 = 1,
        /// <summary>
        /// 2倍
        /// </summary>
        x2 = 2,
        /// <summary>
        /// 4倍
        /// </summary>
        x4 = 4,
        /// <summary>
        /// 8倍
        /// </summary>
        x8 = 8,
        /// <summary>
        /// 16倍
        /// </summary>
        x16 = 16,
        /// <summary>
        /// 32倍
        /// </summary>
        x32 = 32,
        /// <summary>
        /// 64倍
        /// </summary>
        x64 = 64,
        /// <summary>
        /// 128倍
        /// </summary>
        x128 = 128,
    }
}
