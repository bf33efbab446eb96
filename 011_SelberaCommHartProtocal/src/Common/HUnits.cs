/*
 * Keeps one lookup table of all pressure and temperature units, then looks units up by code or
 * name. The table is built on first access by merging the HPressureUnit and HTemperatureUnit
 * collections and sorting them by ascending code. After that it is cached. Both lookups scan it
 * linearly and return the first match, or null when none matches.
 */
namespace Selbera.Comm.HartProtocal.Common
{
    public static class HUnits
    {
        /// <summary>
        /// Null until the UnitCollection getter first runs; after that the same array is returned
        /// on every read.
        /// </summary>
        private static HUnit[] _UnitCollection;

        public static HUnit GetUnitByCode(ushort code)
        {
            // If two units share a code, the one found first is not fixed, because List.Sort is
            // not stable for equal keys.
            foreach (var u in UnitCollection)
            {
                if (u.Code == code)
                {
                    return u;
                }
            }
            return null;
        }

        public static HUnit GetUnitByName(string name)
        {
            foreach (var u in UnitCollection)
            {
                // String == is an ordinal, case-sensitive comparison, so a name differing only in
                // case finds nothing.
                if (u.Name == name)
                {
                    return u;
                }
            }
            return null;
        }

        public static HUnit[] UnitCollection
        {
            get
            {
                if (_UnitCollection == null)
                {
                    var tmp = new System.Collections.Generic.List<HUnit>();

                    tmp.AddRange(HPressureUnit.UnitCollection);
                    tmp.AddRange(HTemperatureUnit.UnitCollection);

                    // Sorting by code ascending means codes 32 and 6 come out as 6, 32.
                    tmp.Sort(SortByCodeAsc);
                    _UnitCollection = tmp.ToArray();
                }
                return _UnitCollection;
            }
        }

        /// <summary>
        /// Null entries sort before any unit; otherwise Code decides. With x.Code 32 and y.Code 6
        /// this returns 1, so x goes after y.
        /// </summary>
        private static int SortByCodeAsc(HUnit x, HUnit y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    if (x.Code > y.Code)
                        return 1;
                    else if (x.Code < y.Code)
                        return -1;
                    else
                        return 0;
                }
            }
        }

    }
}
