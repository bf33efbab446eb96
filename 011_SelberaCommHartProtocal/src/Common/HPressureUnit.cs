/*
 * HART pressure unit codes with their size in pascals, converted through HUnit with a zero offset.
 */
namespace Selbera.Comm.HartProtocal.Common
{
    /// <summary>
    /// HART pressure unit codes, each with its size in pascals.
    /// </summary>
    public class HPressureUnit : HUnit, IHUnitConverter
    {
        private HPressureUnit(ushort code, string name, double pascals) : base(code, name, pascals, 0) { }

        /// <summary>
        /// The codes are not consecutive, so look units up by Code (HUnit.GetUnitByCode) and not by
        /// index. Converting 1 bar to kPa gives (1 × 100000 + 0 − 0) / 1000 = 100.
        /// </summary>
        public static readonly HPressureUnit[] UnitCollection = new HPressureUnit[] {
            new HPressureUnit(1, "inH2O (68°F)", 248.64),
            new HPressureUnit(2, "inHg (0°C)", 3386.389),
            new HPressureUnit(3, "ftH2O (68°F)", 2983.68),
            new HPressureUnit(4, "mmH2O (68°F)", 9.78897),
            new HPressureUnit(5, "mmHg (0°C)", 133.322387),
            new HPressureUnit(6, "psi", 6894.757),
            new HPressureUnit(7, "bar", 100000),
            new HPressureUnit(8, "mbar", 100),
            new HPressureUnit(9, "g/cm²", 98.0665),
            new HPressureUnit(10, "kg/cm²", 98066.5),
            new HPressureUnit(11, "Pa", 1),
            new HPressureUnit(12, "kPa", 1000),
            new HPressureUnit(13, "torr", 133.322368),
            new HPressureUnit(14, "atm", 101325),
            new HPressureUnit(145, "inH2O (60°F)", 248.84),
            new HPressureUnit(237, "MPa", 1000000),
            new HPressureUnit(238, "inH2O (4°C)", 249.08891),
            new HPressureUnit(239, "mmH2O (4°C)", 9.80665)
        };
    }
}
