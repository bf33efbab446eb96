/*
 * Provides twelve temperature change rate units, K, °C and °F each per hour, minute, second and
 * millisecond, as static properties created once by the static constructor through Unit.Parse.
 * Lookup by name or integer id walks TempChangeRateUnitCollection.Units in array order and returns
 * the first match, falling back to Unit.unknown. TryParse and IsUnit build on those lookups. The
 * first use of any member runs the static constructor, and a Parse call also triggers the
 * collection's one-time XML load.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// 温度変化量単位
    /// </summary>
    [Serializable()]
    public static class TempChangeRateUnit
    {
        /// <summary>
        /// Same object as Unit.unknown, captured once; TryParse compares its results against it.
        /// </summary>
        private static readonly Unit _unknown;

        /// <summary>
        /// Each field holds whatever the general Unit.Parse returned for its name; none is checked
        /// against TempChangeRateUnitCollection.
        /// </summary>
        private static Unit _Kh;
        private static Unit _Kmin;
        private static Unit _Ks;
        private static Unit _Kms;
        private static Unit _Ch;
        private static Unit _Cmin;
        private static Unit _Cs;
        private static Unit _Cms;
        private static Unit _Fh;
        private static Unit _Fmin;
        private static Unit _Fs;
        private static Unit _Fms;

        static TempChangeRateUnit()
        {
            _Kh = Unit.Parse("K/h");
            _Kmin = Unit.Parse("K/min");
            _Ks = Unit.Parse("K/s");
            _Kms = Unit.Parse("K/ms");
            _Ch = Unit.Parse("°C/h");
            _Cmin = Unit.Parse("°C/min");
            _Cs = Unit.Parse("°C/s");
            _Cms = Unit.Parse("°C/ms");
            _Fh = Unit.Parse("°F/h");
            _Fmin = Unit.Parse("°F/min");
            _Fs = Unit.Parse("°F/s");
            _Fms = Unit.Parse("°F/ms");

            _unknown = Unit.unknown;
        }

        /// <summary>
        /// 不明な単位
        /// </summary>
        public static Unit unknown
        {
            get
            {
                return _unknown;
            }
        }
        /// <summary>
        /// K/h
        /// </summary>
        public static Unit Kh
        {
            get
            {
                return _Kh;
            }
        }
        /// <summary>
        /// K/min
        /// </summary>
        public static Unit Kmin
        {
            get
            {
                return _Kmin;
            }
        }
        /// <summary>
        /// K/s
        /// </summary>
        public static Unit Ks
        {
            get
            {
                return _Ks;
            }
        }
        /// <summary>
        /// K/ms
        /// </summary>
        public static Unit Kms
        {
            get
            {
                return _Kms;
            }
        }
        /// <summary>
        /// °C/h
        /// </summary>
        public static Unit Ch
        {
            get
            {
                return _Ch;
            }
        }
        /// <summary>
        /// °C/min
        /// </summary>
        public static Unit Cmin
        {
            get
            {
                return _Cmin;
            }
        }
        /// <summary>
        /// °C/s
        /// </summary>
        public static Unit Cs
        {
            get
            {
                return _Cs;
            }
        }
        /// <summary>
        /// °C/ms
        /// </summary>
        public static Unit Cms
        {
            get
            {
                return _Cms;
            }
        }
        /// <summary>
        /// °F/h
        /// </summary>
        public static Unit Fh
        {
            get
            {
                return _Fh;
            }
        }
        /// <summary>
        /// °F/min
        /// </summary>
        public static Unit Fmin
        {
            get
            {
                return _Fmin;
            }
        }
        /// <summary>
        /// °F/s
        /// </summary>
        public static Unit Fs
        {
            get
            {
                return _Fs;
            }
        }
        /// <summary>
        /// °F/ms
        /// </summary>
        public static Unit Fms
        {
            get
            {
                return _Fms;
            }
        }


        /// <summary>
        /// 単位名を指定して単位オブジェクトを返す
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Unit Parse(string name)
        {
            // Returns the first unit in UnitsArray whose Contains accepts the name, so if two
            // entries match, array order decides.
            foreach (Unit u in TempChangeRateUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name)) return u;
            }
            // No match gives Unit.unknown rather than null or an exception.
            return _unknown;
        }

        /// <summary>
        /// IDを指定して単位オブジェクトを返す
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Unit Parse(int id)
        {
            // Same first-match scan, by id.
            foreach (Unit u in TempChangeRateUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(id)) return u;
            }
            return _unknown;
        }

        /// <summary>
        /// 単位名を指定して単位オブジェクトを返す
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            // Success means any result other than unknown; result is set either way.
            return (result != unknown);
        }

        /// <summary>
        /// IDを指定して単位オブジェクトを返す
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool TryParse(int id, out Unit result)
        {
            result = Parse(id);
            // Same success rule as the name overload, for ids.
            return (result != unknown);
        }

        /// <summary>
        /// 単位かどうか
        /// 条件：
        /// 指定された単位が単位名の文字列か単位IDの整数かnullであり,
        /// 単位名の文字列かnullである場合、単位名はnullかUnknownNameか
        /// 単位名の文字列の指定の単位が見つかれば単位である
        /// 単位IDの整数の指定の単位が見つかれば単位である
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsUnit(string unit)
        {
            // Parses the string first, so a name missing from the collection becomes unknown and
            // is then tested like any other unit.
            return IsUnit(Parse(unit));
        }

        /// <summary>
        /// 単位かどうか
        /// 条件：
        /// 指定された単位が単位名の文字列か単位IDの整数かnullであり,
        /// 単位名の文字列かnullである場合、単位名はnullかUnknownNameか
        /// 単位名の文字列の指定の単位が見つかれば単位である
        /// 単位IDの整数の指定の単位が見つかれば単位である
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsUnit(int id)
        {
            return IsUnit(Parse(id));
        }


        /// <summary>
        /// 単位かどうか
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool IsUnit(Unit unit)
        {
            // Requires both Unit.IsUnit and membership in TempChangeRateUnitCollection; a unit
            // that passes only the first test gives false.
            if (unit.IsUnit())
            {
                if (TempChangeRateUnitCollection.Units.Contains(unit)) return true;
                return false;
            }
            return false;
        }

    }
}
