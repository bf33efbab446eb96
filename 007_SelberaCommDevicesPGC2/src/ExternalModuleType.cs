/*
 * Lists external module kinds: none, WLAN and serial port.
 */
namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 外部模块类型
    /// </summary>
    public enum ExternalModuleType : int
    {
        NULL = 0X00,

        WLAN = 0X01,

        SERIALPORT = 0X02
    }
}
