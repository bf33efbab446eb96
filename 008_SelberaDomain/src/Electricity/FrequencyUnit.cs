/*
 * Exposes a fixed set of frequency units and resolves unit names against the scale held by
 * FrequencyUnitCollection. The static constructor fills the cached fields once with the general
 * Unit.Parse, and each property just returns its field. Lookups by name go through Parse, which
 * walks the collection's UnitsArray and returns the first unit whose Contains accepts the name, or
 * Unit.unknown if none does. TryParse and both IsUnit overloads are built on Parse, and
 * IsUnit(Unit) makes the final membership test.
 */
using System;
using System.Linq;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 频率计算模块
    /// </summary>
    [Serializable()]
    public static class FrequencyUnit
    {
        /// <summary>
        /// Holds Unit.unknown, which Parse returns when no unit in the collection matches; it is
        /// readonly, so only the static constructor assigns it.
        /// </summary>
        private static readonly Unit _unknown;
        #region Units of Frequency

        /// <summary>
        /// Cached frequency units; the static constructor fills each one once from a fixed name,
        /// and after that it is only read through the matching property.
        /// </summary>
        private static Unit _Hz;
        private static Unit _THz;
        private static Unit _GHz;
        private static Unit _MHz;
        private static Unit _kHz;
        private static Unit _pers;
        private static Unit _permin;
        private static Unit _cpm;
        private static Unit _cph;
        private static Unit _perhz;
        private static Unit _perkhz;
        private static Unit _permhz;

        /// <summary>
        /// Runs once before any member of this class is first used, so every property returns a
        /// unit that has already been parsed.
        /// </summary>
        static FrequencyUnit()
        {
            _Hz = Unit.Parse("Hz");
            _THz = Unit.Parse("THz");
            _GHz = Unit.Parse("GHz");
            _MHz = Unit.Parse("MHz");
            _kHz = Unit.Parse("kHz");

            // The reciprocal forms are parsed from their full text, parentheses included.
            _pers = Unit.Parse("1/s");
            _permin = Unit.Parse("1/min");
            _cpm = Unit.Parse("cpm");
            _cph = Unit.Parse("cph");
            _perhz = Unit.Parse("1/Hz(s)");
            _perkhz = Unit.Parse("1/kHz(ms)");
            _permhz = Unit.Parse("1/MHz(us)");
            _unknown = Unit.unknown;
        }
        #endregion

        /// <summary>
        /// 获取未知的频率单位
        /// </summary>
        public static Unit unknown
        {
            get
            {
                return _unknown;
            }
        }

        /// <summary>
        /// 获取Hz
        /// </summary>
        public static Unit Hz
        {
            get
            {
                return _Hz;
            }
        }
        /// <summary>
        /// 获取THz
        /// </summary>
        public static Unit THz
        {
            get
            {
                return _THz;
            }
        }
        /// <summary>
        /// 获取GHz
        /// </summary>
        public static Unit GHz
        {
            get
            {
                return _GHz;
            }
        }
        /// <summary>
        /// 获取MHz
        /// </summary>
        public static Unit MHz
        {
            get
            {
                return _MHz;
            }
        }
        /// <summary>
        /// 获取kHz
        /// </summary>
        public static Unit kHz
        {
            get
            {
                return _kHz;
            }
        }
        /// <summary>
        /// 获取1/s
        /// </summary>
        public static Unit Pers
        {
            get
            {
                return _pers;
            }
        }

        /// <summary>
        /// 获取1/min
        /// </summary>
        public static Unit Permin
        {
            get
            {
                return _permin;
            }
        }
        /// <summary>
        /// 获取cpm
        /// </summary>
        public static Unit Cpm
        {
            get
            {
                return _cpm;
            }
        }
        /// <summary>
        /// 获取cph
        /// </summary>
        public static Unit Cph
        {
            get
            {
                return _cph;
            }
        }
        /// <summary>
        /// 获取1/Hz(s)
        /// </summary>
        public static Unit PerHz
        {
            get
            {
                return _perhz;
            }
        }
        /// <summary>
        /// 获取1/kHz(ms)
        /// </summary>
        public static Unit PerkHz
        {
            get
            {
                return _perkhz;
            }
        }
        /// <summary>
        /// 获取1/MHz(us)
        /// </summary>
        public static Unit PerMHz
        {
            get
            {
                return _permhz;
            }
        }

        /// <summary>
        /// 按照名称解析频率单位
        /// </summary>
        /// <param name="name">解析目标</param>
        /// <returns>成功返回频率单位，否则返回unknown</returns>
        public static Unit Parse(string name)
        {
            // Scans in array order and stops at the first unit whose Contains accepts the name, so
            // if more than one unit would match, the earlier one wins.
            foreach (Unit unit in FrequencyUnitCollection.Units.UnitsArray)
            {
                if (unit.Contains(name))
                    return unit;
            }
            // When nothing matches, including when the array is empty, the result is Unit.unknown
            // rather than null or an exception.
            return _unknown;
        }

        /// <summary>
        /// 尝试解析频率单位
        /// </summary>
        /// <param name="name">要解析的频率单位名称</param>
        /// <param name="result">返回一个频率单位</param>
        /// <returns>解析成功返回true</returns>
        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            // result is assigned either way; success means only that Parse returned something
            // other than Unit.unknown.
            return result != Unit.unknown;
        }

        /// <summary>
        /// 判断是否是频率单位
        /// </summary>
        /// <param name="unit">需要判断的目标文本</param>
        /// <returns>判断是则返回true</returns>
        public static bool IsUnit(string unit)
        {
            Unit u = FrequencyUnit.Parse(unit);

            // A name that does not match becomes Unit.unknown here and then faces the same checks
            // as any Unit.
            return IsUnit(u);
        }
        /// <summary>
        /// 判断是否是频率单位
        /// </summary>
        /// <param name="unit">需要判断的目标</param>
        /// <returns>判断是则返回true</returns>
        public static bool IsUnit(Unit unit)
        {
            // Both conditions must hold: the unit passes its own IsUnit check, and the frequency
            // collection contains it.
            if (unit.IsUnit())
            {
                if (FrequencyUnitCollection.Units.Contains(unit))
                    return true;
                else
                    return false;
            }
            return false;
        }

    }
}
