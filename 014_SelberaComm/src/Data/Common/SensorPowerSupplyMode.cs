namespace Selbera.Comm.Data.Common
{
    public enum SensorPowerSupplyMode
    {
        Unknown = -1,
        V = 1,
        I = 0,
        // DPG2 CTPI modules' sensor supply (read from ORIV), sent as its volts.
        PowerSupplyMode24V = 24,
        PowerSupplyMode50V = 50
    }
}
