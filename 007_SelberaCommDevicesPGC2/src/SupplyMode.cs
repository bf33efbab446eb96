/*
 * Supply mode codes 0 to 3, with Unknow set apart at 99.
 */
namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 供电模式
    /// </summary>
    public enum SupplyMode : int
    {
        IPIR = 0,

        EPER = 1,

        EPIR = 2,

        IPER = 3,

        Unknow = 99
    }
}
