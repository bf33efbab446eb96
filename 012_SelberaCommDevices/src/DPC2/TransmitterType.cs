/*
 * Transmitter kinds Analog, HART, PA and FF, coded 0 to 3.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum TransmitterType
    {
        Analog = 0,
        HART = 1,
        PA = 2,
        FF = 3
    }
}
