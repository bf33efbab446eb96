/*
 * None is -1, so default(TransferFunction) is Linear, not None.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum TransferFunction
    {
        None      = -1,
        Linear    = 0,
        SquareRoot = 1,
        Square     = 2
    }
}
