/*
 * Uses the same numbers as WireType, 2, 3 and 4, so the two convert by their int value.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum Wires
    {
        Two = 2,
        Three = 3,
        Four = 4
    }
}
