/*
 * Starts at 1, so a zero-initialised ValueStatus names no member.
 */
namespace Selbera.Comm.Devices.DPC2.PB
{
    //代表值范围
    public enum ValueStatus
    {
        Normal = 1,
        OverRange = 2,
        OverAndNaN = 3,
    }
}
