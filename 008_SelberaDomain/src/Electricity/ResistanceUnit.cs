/*
 * Provides resistance units as cached values and resolves names or numeric ids against the scale
 * held by ResistanceUnitCollection. The static constructor fills the cache once with the general
 * Unit.Parse. Both Parse overloads scan the collection's UnitsArray and return the first unit
 * whose Contains accepts the key, or Unit.unknown. TryParse and the IsUnit overloads are thin
 * layers over Parse, and IsUnit(Unit) makes the final membership test.
 */
using System;
using System.Linq;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 电阻计算模块
    /// </summary>
    [Serializable()]
    public static class ResistanceUnit
    {
        /// <summary>
        /// Fallback for both Parse overloads; it is readonly, so only the static constructor
        /// assigns it.
        /// </summary>
        private static readonly Unit _unknown;
        #region Units of resistance

        private static Unit _Ohm;
        private static Unit _GOhm;
        private static Unit _MOhm;
        private static Unit _kOhm;
        private static Unit _mOhm;
        private static Unit _uOhm;


        /// <summary>
        /// Runs once before any member is first used, so the properties return units that have
        /// already been parsed.
        /// </summary>
        static ResistanceUnit()
        {
            _Ohm = Unit.Parse("Ohm");
            _GOhm = Unit.Parse("GOhm");
            _MOhm = Unit.Parse("MOhm");
            _kOhm = Unit.Parse("kOhm");
            _mOhm = Unit.Parse("mOhm");
            // Parsed from text with the micro sign µ, although the field and the property use a
            // plain u.
            _uOhm = Unit.Parse("µOhm");
            _unknown = Unit.unknown;
        }
        #endregion

        /// <summary>
        /// 获取未知的电阻单位
        /// </summary>
        public static Unit unknown
        {
            get
            {
                return _unknown;
            }
        }

        /// <summary>
        /// 获取欧姆
        /// </summary>
        public static Unit Ohm
        {
            get
            {
                return _Ohm;
            }
        }
        /// <summary>
        /// 获取GΩ
        /// </summary>
        public static Unit GOhm
        {
            get
            {
                return _GOhm;
            }
        }
        /// <summary>
        /// 获取MΩ
        /// </summary>
        public static Unit MOhm
        {
            get
            {
                return _MOhm;
            }
        }
        /// <summary>
        /// 获取kΩ
        /// </summary>
        public static Unit kOhm
        {
            get
            {
                return _kOhm;
            }
        }
        /// <summary>
        /// 获取mΩ
        /// </summary>
        public static Unit mOhm
        {
            get
            {
                return _mOhm;
            }
        }
        /// <summary>
        /// 获取µΩ
        /// </summary>
        public static Unit uOhm
        {
            get
            {
                return _uOhm;
            }
        }

        /// <summary>
        /// 按照名称解析电阻单位
        /// </summary>
        /// <param name="name">解析目标</param>
        /// <returns>成功返回电阻单位，否则返回unknown</returns>
        public static Unit Parse(string name)
        {
            foreach (Unit unit in ResistanceUnitCollection.Units.UnitsArray)
            {
                if (unit.Contains(name))
                    return unit;
            }
            // When nothing matches, including when the array is empty, the result is Unit.unknown
            // rather than null.
            return _unknown;
        }
        /// <summary>
        /// 按照标识解析电阻单位
        /// </summary>
        /// <param name="id">标识</param>
        /// <returns>成功返回电阻单位，否则返回unknown</returns>
        public static Unit Parse(int id)
        {
            // Same first-match scan as Parse(string), but it matches on the numeric id through
            // Contains(int).
            foreach (Unit unit in ResistanceUnitCollection.Units.UnitsArray)
            {
                if (unit.Contains(id))
                    return unit;
            }
            return _unknown;
        }

        /// <summary>
        /// 尝试解析电阻单位
        /// </summary>
        /// <param name="name">要解析的电阻单位名称</param>
        /// <param name="result">返回一个电阻单位</param>
        /// <returns>解析成功返回true</returns>
        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            // result is assigned even when this fails; success means Parse returned something
            // other than Unit.unknown.
            return result != Unit.unknown;
        }
        /// <summary>
        /// 尝试解析电阻单位
        /// </summary>
        /// <param name="id">电阻单位标识</param>
        /// <param name="result">返回一个电阻单位</param>
        /// <returns>解析成功返回true</returns>
        public static bool TryParse(int id, out Unit result)
        {
            result = Parse(id);
            return result != Unit.unknown;
        }

        /// <summary>
        /// 判断是否是电阻单位
        /// </summary>
        /// <param name="unit">需要判断的目标文本</param>
        /// <returns>判断是则返回true</returns>
        public static bool IsUnit(string unit)
        {
            Unit u = ResistanceUnit.Parse(unit);

            return IsUnit(u);
        }
        /// <summary>
        /// 判断是否是电阻单位
        /// </summary>
        /// <param name="id">需要判断的目标标识</param>
        /// <returns>判断是则返回true</returns>
        public static bool IsUnit(int id)
        {
            Unit u = ResistanceUnit.Parse(id);
            // An id that does not match becomes Unit.unknown and then goes through IsUnit(Unit).
            return IsUnit(u);
        }
        /// <summary>
        /// 判断是否是电阻单位
        /// </summary>
        /// <param name="unit">需要判断的目标</param>
        /// <returns>判断是则返回true</returns>
        public static bool IsUnit(Unit unit)
        {
            // The unit must pass its own IsUnit check and also be contained in the resistance
            // collection.
            if (unit.IsUnit())
            {
                if (ResistanceUnitCollection.Units.Contains(unit))
                    return true;
                else
                    return false;
            }
            return false;
        }

    }
}
