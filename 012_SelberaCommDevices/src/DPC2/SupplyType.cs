/*
 * Supply kinds; None is 0, so an unset value means no supply.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum SupplyType
    {
        None = 0,
        Current = 1,
        Voltage = 2,
        Power = 3,
    }

}
