namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The explicit values keep Data at 0 and Image at 1 regardless of member order.
    /// </summary>
    public enum FileType
    {
        Data = 0,
        Image = 1
    }

    /// <summary>
    /// LeakTest is 0 and the rest follow implicitly, so PSVTest is 5.
    /// </summary>
    public enum DataManagerType
    {
        /// <summary>
        /// 保压
        /// </summary>
        LeakTest,
        /// <summary>
        /// 快照
        /// </summary>
        SnapShot,
        /// <summary>
        /// 数据记录
        /// </summary>
        DataLogger,
        /// <summary>
        /// 甲烷检测
        /// </summary>
        METHanedetector,
        /// <summary>
        /// 血压计
        /// </summary>
        SPHYgmomanoter,

        /// <summary>
        /// PSVtest
        /// </summary>
        PSVTest
    }
}
