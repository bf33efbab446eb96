/*
 * Temperature switch output types: 0 is none, then come four types numbered 1 to 4.
 */
namespace Selbera.Comm.Data.Common
{
    public enum TemperatureSwitchType
    {
        None = 0,
        DryContact = 1,
        WetContact = 2,
        PNP = 3,
        NPN = 4
    }
}
