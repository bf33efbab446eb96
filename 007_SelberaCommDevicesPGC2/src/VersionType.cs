using System;
using System.ComponentModel;

namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// Members are numbered 0 to 5 explicitly. Description holds the readable label apart from the
    /// member name, so renaming a member leaves the label as it is, and editing the label leaves
    /// the numbers alone.
    /// </summary>
    [Serializable]
    public enum VersionType
    {
        /// <summary>
        /// 应用程序
        /// </summary>
        [Description("主程序版本")]
        APPLication = 0,

        /// <summary>
        /// 操作系统固件
        /// </summary>
        [Description("操作系统固件版本")]
        OS_FIRMware = 1,

        /// <summary>
        /// 操作系统硬件
        /// </summary>
        [Description("操作系统硬件版本")]
        OS_HARDware = 2,

        /// <summary>
        ///  WIFI 固件
        /// </summary>
        [Description("WIFI版本")]
        WIFI_FIRMware = 3,

        /// <summary>
        /// 蓝牙固件
        /// </summary>
        [Description("蓝牙版本")]
        BT_FIRMware = 4,

        /// <summary>
        /// HART DD文件
        /// </summary>
        [Description("HARTDD文件版本")]
        HART_DD = 5,

        /// <summary>
        /// 客户版本（测试台读取）
        /// </summary>
        [Description("客户版本")]
        Customer = 6


    }
}
