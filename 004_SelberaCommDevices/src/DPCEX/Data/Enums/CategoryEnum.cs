namespace Selbera.Comm.Devices.DPCEX.Data.Enums
{
    /// <summary>
    /// 表示仪器所需设备类型
    /// </summary>
    public enum CategoryEnum
    {
        /// <summary>
        /// 校验仪
        ///</summary>
        Calibrator = 0,

        /// <summary>
        /// 数据采集模块
        ///</summary>
        DataLogger = 1,

        /// <summary>
        /// 文档管理模块
        ///</summary>
        Documentor = 2
    }

}
