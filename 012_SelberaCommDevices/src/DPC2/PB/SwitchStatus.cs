/*
 * Two contact states; Open, value 0, is the default.
 */
namespace Selbera.Comm.Devices.DPC2.PB
{
    public enum SwitchStatus
    {
        Open,
        Closed
    }
}
