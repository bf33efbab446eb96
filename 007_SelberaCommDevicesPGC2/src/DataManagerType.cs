namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 类型
    /// </summary>
    public enum DataManagerType : int
    {
        /// <summary>
        /// 00
        /// </summary>
        LeakTest = 0x00,

        /// <summary>
        /// 01
        /// </summary>
        SnapShot = 0x01,

        /// <summary>
        /// 02
        /// </summary>
        DataLogger = 0x02,

        /// <summary>
        /// 03
        /// </summary>
        METHanedetector = 0x03,

        /// <summary>
        /// 04
        /// </summary>
        SPHYgmomanoter = 0x04,

        /// <summary>
        /// 05
        /// </summary>
        PSVTest = 0x05,

        /// <summary>
        /// 06
        /// </summary>
        HighSpeedRecorder = 0x06,

        /// <summary>
        /// 07
        /// </summary>
        QUICKtest = 0x07

    }
}
