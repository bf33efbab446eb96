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
        // The names the drivers use for the members above.
        None = Unknown,
        One = x1, Once = x1, OneTime = x1, _1times = x1,
        Two = x2, Twice = x2, TwoTimes = x2, _2times = x2,
        Four = x4, FourTimes = x4, _4times = x4,
        Eight = x8, EightTimes = x8, _8times = x8,
        Sixteen = x16, SixteenTimes = x16, _16times = x16,
        ThirtyTwo = x32, Thirty_two = x32, ThirtyTwoTimes = x32, _32times = x32,
        SixtyFour = x64, Sixty_four = x64, SixtyFourTimes = x64, _64times = x64,
        OneHundredTwentyEight = x128, Hundred_twenty_eight = x128, OneHundredTwentyEightTimes = x128, _128times = x128,
    }
}
