/*
 * Enums and a struct for device settings: AC/DC modes, the calibration kind, atmospheric pressure
 * and temperature ranges, the backlight timeout and the brightness mode.
 */
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPC2
{
    public enum ACMType
    {
        AC,
        DC,
    }

    public enum ATMCalType
    {
        Two,
        One,
        Cal,
    }

    [System.Serializable]
    public struct ATMConfig
    {
        public PressureRange ATMPConfig;
        public TemperatureRange ATMTConfig;
    }

    public enum BackLightOFFTime
    {
        /// <summary>
        /// UnKnown uses -1 so that the timeout options keep the values 0 to 5.
        /// </summary>
        UnKnown = -1,
        Never = 0,
        _30Second = 1,
        _1Minutes = 2,
        _5Minutes = 3,
        _15Minutes = 4,
        _30Minutes = 5,
    }

    public enum Brightness
    {
        Percentage,
        Value,
    }
}
