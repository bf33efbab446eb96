/*
 * Switch output kinds, numbered Normal 0, NPN 1 and PNP 2.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum SwitchCategory
    {
        Normal,
        NPN,
        PNP,
    }
}
