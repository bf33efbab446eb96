namespace Selbera.Comm.Data.DPC2
{
    /// <summary>
    /// Members are implicitly numbered, so Range400 is 0 and Range4000 is 1.
    /// </summary>
    public enum OhmRanges
    {
        /// <summary>
        /// 可量程范围：0~400
        /// </summary>
        Range400,
        /// <summary>
        /// 可量程范围：0~4000
        /// </summary>
        Range4000,
    }

    /// <summary>
    /// The explicit values fix the numeric codes, so they stay the same even if members are
    /// reordered.
    /// </summary>
    public enum ACM_PVType
    {
        /// <summary>
        /// 交流 - RMS电压（RMS Voltage VAC）
        /// </summary>
        AC = 0,
        /// <summary>
        /// 直流电压
        /// </summary>
        DC = 1,
        /// <summary>
        /// 频率 - 交流（AC Frequency）
        /// </summary>
        Hz = 2
    }

    public enum ACM_SVType
    {
        /// <summary>
        /// 值 - 交流AC
        /// </summary>
        AC = 0,
        /// <summary>
        /// 值 - 直流 DC
        /// </summary>
        DC = 1
    }
}
