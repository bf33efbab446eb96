/*
 * HART temperature unit codes, each given as a scale and an offset to kelvin.
 */
namespace Selbera.Comm.HartProtocal.Common
{
    /// <summary>
    /// HART temperature unit codes; kelvin = value × scale + offset.
    /// </summary>
    public class HTemperatureUnit : HUnit, IHUnitConverter
    {
        private HTemperatureUnit(ushort code, string name, double scale, double offset) : base(code, name, scale, offset) { }

        /// <summary>
        /// Converting 25 ℃ to ℉ gives (25 + 273.15 − 255.372) / (5/9) = 77.
        /// </summary>
        public static readonly HTemperatureUnit[] UnitCollection = new HTemperatureUnit[] {
            new HTemperatureUnit(32, "℃", 1, 273.15),
            new HTemperatureUnit(33, "℉", 5.0 / 9, 459.67 * 5 / 9),
            new HTemperatureUnit(34, "°R", 5.0 / 9, 0),
            new HTemperatureUnit(35, "K", 1, 0)
        };
    }
}
