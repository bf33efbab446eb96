/*
 * The hex values 0xA, 0x14 and 0x1e are 10, 20 and 30 in decimal.
 */
namespace Selbera.Comm.Devices.DPCEX
{
    public enum TransmitterTypes
    {
        Analog = 0,
        HART = 0xA,
        PA = 0x14,
        FF = 0x1e
    }
}
