/*
 * Each value equals its wire count, so a cast to int gives 2, 3 or 4; 0 names no member.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum WireType
    {
        Two   = 2,
        Three = 3,
        Four  = 4
    }
}
