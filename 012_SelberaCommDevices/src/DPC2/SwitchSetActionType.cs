/*
 * Sets the state a switch should go to; Unknown is 2, and Open is the zero default.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum SwitchSetActionType
    {
        Open     = 0,
        Closed   = 1,
        Unknown  = 2,
    }
}
