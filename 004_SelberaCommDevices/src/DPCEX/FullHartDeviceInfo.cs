/*
 * Stores a HART device's number and function as two plain strings.
 */
namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// 一个DPC携带的HART设备信息
    /// </summary>
    public class FullHartDeviceInfo
    {
        public string DeviceNo { get; set; }
        public string Function { get; set; }

    }
}
