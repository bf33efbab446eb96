/*
 * Names the resistance power supply modes, with Unknow as a third member.
 */
namespace Selbera.Comm.Devices.DPCEX
{
    public enum ResistancePowerSupplyMode
    {
        EPER,
        IPIR,
        Unknow
    }
}
