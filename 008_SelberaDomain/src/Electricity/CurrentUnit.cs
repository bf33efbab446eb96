/*
 * CurrentUnit exposes six fixed current units, built once in the static constructor from their
 * symbols with Unit.Parse, and Unit.unknown as the failure value. Its Parse overloads look up a
 * unit by name or id in CurrentUnitCollection.Units. TryParse reports whether that lookup found
 * something other than unknown, and IsUnit requires both Unit.IsUnit and membership in the
 * collection.
 */
#region

using System;

#endregion

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 电流单位
    /// </summary>
    [Serializable]
    public static class CurrentUnit
    {
        private static readonly Unit _unknown;
        private static Unit _A;
        private static Unit _kA;
        private static Unit _mA;
        private static Unit _uA;
        private static Unit _nA;
        private static Unit _pA;

        static CurrentUnit()
        {
            // These fields come from Unit.Parse on the symbol text, not from
            // CurrentUnitCollection, so each holds whatever Unit.Parse returns for that text.
            _A = Unit.Parse("A");
            _kA = Unit.Parse("kA");
            _mA = Unit.Parse("mA");
            _uA = Unit.Parse("µA");
            _nA = Unit.Parse("nA");
            _pA = Unit.Parse("pA");

            _unknown = Unit.unknown;
        }

        /// <summary>
        /// 未知
        /// </summary>
        public static Unit unknown
        {
            get { return _unknown; }
        }

        /// <summary>
        /// A
        /// </summary>
        public static Unit A
        {
            get { return _A; }
        }

        /// <summary>
        /// kA
        /// </summary>
        public static Unit kA
        {
            get { return _kA; }
        }

        /// <summary>
        /// mA
        /// </summary>
        public static Unit mA
        {
            get { return _mA; }
        }

        /// <summary>
        /// uA
        /// </summary>
        public static Unit uA
        {
            get { return _uA; }
        }

        /// <summary>
        /// nA
        /// </summary>
        public static Unit nA
        {
            get { return _nA; }
        }

        /// <summary>
        /// pA
        /// </summary>
        public static Unit pA
        {
            get { return _pA; }
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Unit Parse(String name)
        {
            // A linear scan of UnitsArray in which the first unit whose Contains(name) is true
            // wins, so when several units accept the same name the array order decides the result.
            Unit[] units = CurrentUnitCollection.Units.UnitsArray;

            foreach (Unit item in units)
            {
                if (item.Contains(name))
                    return item;
            }

            // No match gives unknown rather than an exception.
            return _unknown;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Unit Parse(Int32 id)
        {
            // The same first-match scan as the name overload, but testing ids.
            Unit[] units = CurrentUnitCollection.Units.UnitsArray;
            foreach (Unit item in units)
            {
                if (item.Contains(id))
                    return item;
            }

            return _unknown;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="name"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static Boolean TryParse(String name, out Unit result)
        {
            result = Parse(name);
            // Success means the result differs from unknown according to Unit's != operator.
            return result != unknown;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="id"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static Boolean TryParse(Int32 id, out Unit result)
        {
            result = Parse(id);
            return result != unknown;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static Boolean IsUnit(String unit)
        {
            // The name is first resolved with Parse, so an unrecognised name is judged as the
            // unknown unit.
            return IsUnit(Parse(unit));
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Boolean IsUnit(Int32 id)
        {
            return IsUnit(Parse(id));
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static Boolean IsUnit(Unit unit)
        {
            // Both tests must pass: the unit must satisfy Unit.IsUnit and be present in
            // CurrentUnitCollection.Units.
            if (unit.IsUnit())
            {
                if (CurrentUnitCollection.Units.Contains(unit))
                    return true;
                return false;
            }
            return false;
        }
    }
}
