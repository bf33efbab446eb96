/*
 * Exposes the named pressure change rate units and lookups limited to
 * PressureChangeRateUnitCollection. The static constructor parses the four unit names once with
 * Unit.Parse and caches them. Parse walks the collection's units and returns Unit.unknown when
 * none matches; TryParse and IsUnit build on that result.
 */
using System;
namespace Selbera.Domain.Mechanics
{
    [Serializable]
    public static class PressureChangeRateUnit
    {

        private static readonly Unit _unknown;
        private static Unit _Pah;
        private static Unit _Pamin;
        private static Unit _Pas;
        private static Unit _Pams;

        static PressureChangeRateUnit()
        {
            _Pah = Unit.Parse("Pa/h");
            _Pamin = Unit.Parse("Pa/min");
            _Pas = Unit.Parse("Pa/s");
            _Pams = Unit.Parse("Pa/ms");
			
            _unknown = Unit.unknown;
        }

        public static Unit unknown { get { return _unknown; } }

        public static Unit PaPerHour { get { return _Pah; } }

        public static Unit Pamin { get { return _Pamin; } }

        public static Unit Pas { get { return _Pas; } }

        public static Unit Pams { get { return _Pams; } }

        public static Unit Parse(string name)
        {
            // Returns the first unit in collection order whose Contains accepts the name, so if
            // two units accept the same name, the earlier one wins.
            foreach (Unit unit in PressureChangeRateUnitCollection.Units.UnitsArray)
            {
                if (unit.Contains(name))
                    return unit;
            }
            return _unknown;
        }

        public static Unit Parse(int id)
        {
            foreach (Unit unit in PressureChangeRateUnitCollection.Units.UnitsArray)
            {
                if (unit.Contains(id))
                    return unit;
            }
            return _unknown;
        }

        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            // Success means the lookup returned something other than Unit.unknown.
            return result != unknown;
        }

        public static bool TryParse(int id, out Unit result)
        {
            result = Parse(id);
            return result != unknown;
        }

        public static bool IsUnit(string unit)
        {
            return IsUnit(Parse(unit));
        }

        public static bool IsUnit(int id)
        {
            return IsUnit(Parse(id));
        }

        public static bool IsUnit(Unit unit)
        {
            // A unit counts only if it reports itself as a unit and is also listed in the
            // pressure-change-rate collection.
            if (unit.IsUnit())
            {
                if (PressureChangeRateUnitCollection.Units.Contains(unit))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
    }
}
