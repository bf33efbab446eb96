/*
 * Exposes a fixed set of percent-style units, parsed once from their text forms when the class is
 * first used, and resolves unit names against the shared PercentUnitCollection. Parse returns the
 * first collection unit whose Contains accepts the name and falls back to the unknown unit, which
 * TryParse uses to report failure. IsUnit accepts only units that both pass their own IsUnit test
 * and belong to the collection, so a unit built elsewhere is rejected unless the collection holds
 * it.
 */
using System;

namespace Selbera.Domain.Percent
{
    [Serializable]
    public static class PercentUnit
    {
        private static readonly Unit _unknown;

        private static Unit _Percent;

        static PercentUnit()
        {
            _Percent=Unit.Parse("%");
            _SolWt = Unit.Parse("% sol/wt");
            _SolVol = Unit.Parse("% sol/vol");
            _StmQual = Unit.Parse("% stm qual");
            _Plato = Unit.Parse("% plato");
            _unknown=Unit.unknown;
        }

        public static Unit unknown
        {
            get
            {
                return PercentUnit._unknown;
            }
        }

        public static Unit Percent 
        {
            get
            {
                return _Percent;
            }
        }

        private static Unit _SolWt;
        public static Unit SolWt 
        {
            get
            {
                return _SolWt;
            }
        }

        private static Unit _SolVol;
        public static Unit SolVol 
        {
            get
            {
                return _SolVol;
            }
        }

        private static Unit _StmQual;
        public static Unit StmQual
        {
            get
            {
                return _StmQual;
            }
        }

        private static Unit _Plato;
        public static Unit Plato
        {
            get
            {
                return _Plato;
            }
        }

        #region 从一些字符串定义上来翻译数据
        /// <summary>
        /// Walks UnitsArray in order, so when several units accept the same name the earliest one
        /// wins; reading Units here loads the collection on first use.
        /// </summary>
        public static Unit Parse(string name)
        {
            PercentUnitCollection units = PercentUnitCollection.Units;
            foreach (Unit u in units.UnitsArray)
            {
                if (u.Contains(name))
                    return u;
            }
            return PercentUnit._unknown;
        }

        public static bool TryParse(string name, out Unit result)
        {
            // result is always assigned; on a miss it holds unknown and the method returns false.
            result = Parse(name);
            return result != unknown;
        }

        /// <summary>
        /// 判断 <paramref name="unit"/> 是否是一个合格的单位字符串。
        /// </summary>
        /// <param name="unit">将要被检验合格性的单位字符串</param>
        /// <returns>布尔值</returns>
        public static bool IsUnit(string unit)
        {
            // An unmatched string parses to unknown and is then judged by the Unit overload.
            return IsUnit(Parse(unit));
        }

        /// <summary>
        /// 判断 <paramref name="unit"/> 是否是一个合格的单位。
        /// </summary>
        /// <remarks>
        /// 合格是一个宽松的单位，还需同百分比单位集合中的单位进行匹配，否则该 Unit 依然不被承认为一个合格的 PercentUnit
        /// </remarks>
        /// <param name="unit">将要被检验合格性的单位实例</param>
        /// <returns>布尔值</returns>
        public static bool IsUnit(Unit unit)
        {
            if (unit.IsUnit())
            {
                if (PercentUnitCollection.Units.Contains(unit))
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
