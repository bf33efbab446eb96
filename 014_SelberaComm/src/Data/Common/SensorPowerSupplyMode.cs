namespace Selbera.Comm.Data.Common
{
    public enum SensorPowerSupplyMode
    {
        Unknown = -1,
        V = 1,
        I = 0
    }
}
