using Selbera.Domain;

namespace Selbera.Comm.HartProtocal.Common
{
    /// <summary>
    /// Maps a HART unit code to the Value of the Selbera.Domain unit of the same name, which
    /// callers turn back into a unit with Unit.Parse(int).
    /// </summary>
    public static class HUnitMaps
    {
        /// <summary>
        /// False, with unitId 0, for a code that HUnits does not hold or a name the domain lacks.
        /// </summary>
        public static bool GetSystemUnitId(byte unitCode, out int unitId)
        {
            HUnit hunit = HUnits.GetUnitByCode(unitCode);
            Unit unit = Unit.unknown;
            bool found = hunit != null && Unit.TryParse(hunit.Name, out unit);
            unitId = found ? unit.Value : 0;
            return found;
        }
    }
}
