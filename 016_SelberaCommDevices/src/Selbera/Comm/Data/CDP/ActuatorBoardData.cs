using System;

namespace Selbera.Comm.Data.CDP
{
    /// <summary>
    /// The actuator board's barometer reading (BMP on CDP V08): pressure and temperature, each with
    /// the unit text the module sent.
    /// </summary>
    [Serializable]
    public class ActuatorBoardData
    {
        public double PressureValue { get; set; } = double.NaN;

        public string PressureUnit { get; set; } = string.Empty;

        public double TemperatureValue { get; set; } = double.NaN;

        public string TemperatureUnit { get; set; } = string.Empty;
    }
}
