namespace Selbera.Comm.Devices
{
    /// <summary>
    /// BLE信息项
    /// </summary>
    public enum BLEInfoItem : int
    {
        /// <summary>
        /// BLE设备名称
        /// </summary>
        Name = 0,

        /// <summary>
        /// BLE固件版本
        /// </summary>
        VERSION = 1,

        /// <summary>
        /// BLE MAC
        /// </summary>
        MAC = 2
    }
}
