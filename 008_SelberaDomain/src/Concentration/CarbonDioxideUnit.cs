/*
 * Exposes the carbon dioxide units, percent and ppm, as static values, and maps names or numeric
 * ids to units by searching CarbonDioxideUnitCollection. A lookup that finds nothing returns the
 * unknown unit, which TryParse and IsUnit then report as false.
 */
using System;

namespace Selbera.Domain.Concentration
{
    [Serializable]
    public static class CarbonDioxideUnit
    {
        private static readonly Unit _unknown;
        private static Unit _Percent;
        private static Unit _ppm;
        /// <summary>
        /// Runs once before the first member is used; percent and ppm are parsed with the general
        /// Unit.Parse rather than with this class's collection search.
        /// </summary>
        static CarbonDioxideUnit()
        {
            _Percent = Unit.Parse("%");
            _ppm = Unit.Parse("ppm");
            _unknown = Unit.unknown;
        }

        /// <summary>
        /// 不明
        /// </summary>
        public static Unit unknown
        {
            get{ return _unknown;}
        }

        /// <summary>
        /// パーセント
        /// </summary>
        public static Unit Percent
        {
            get{ return _Percent;}
        }

        /// <summary>
        /// PPM
        /// </summary>
        public static Unit ppm
        {
            get{ return _ppm;}
        }

        /// <summary>
        /// 名称から単位を取得する
        /// </summary>
        /// <param name="name">単位名</param>
        /// <returns>対象の単位が見つかれば単位、みつからない場合不明を返す</returns>
        public static Unit Parse(string name)
        {
            // Returns the first unit, in array order, whose Contains accepts the name, so if two
            // units accept the same name the earlier one wins.
            foreach (Unit u in CarbonDioxideUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name)) return u;
            }
            return _unknown;
        }
        
        /// <summary>
        /// Same first-match search as the name overload, keyed on the numeric id.
        /// </summary>
        public static Unit Parse(int id)
        {
            foreach (Unit u in CarbonDioxideUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(id)) return u;
            }
            return _unknown;
        }

        /// <summary>
        /// 名称から単位を取得する
        /// </summary>
        /// <param name="name">単位名</param>
        /// <param name="result">対象の単位が見つかれば単位、みつからない場合不明を返す</param>
        /// <returns>対象の単位が見つかれば真、みつからない場合偽</returns>
        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            // Success means the result differs from unknown, as judged by Unit's != operator.
            return result != unknown;
        }

        public static bool TryParse(int id, out Unit result)
        {
            result = Parse(id);
            return result != unknown;
        }

        /// <summary>
        /// 指定した文字列が有効な単位かどうかを判断する
        /// </summary>
        /// <returns>有効な場合真、無効な場合偽</returns>
        public static bool IsUnit(string unit)
        {
            return IsUnit(Parse(unit));
        }

        public static bool IsUnit(int id)
        {
            return IsUnit(Parse(id));
        }

        /// <summary>
        /// 指定した単位が有効な単位かどうかを判断する
        /// </summary>
        /// <returns>有効な場合真、無効な場合偽</returns>
        public static bool IsUnit(Unit unit)
        {
            // A unit must pass its own IsUnit test and also belong to the carbon dioxide
            // collection, so a valid unit of another quantity gives false.
            if (unit.IsUnit())
            {
                if (CarbonDioxideUnitCollection.Units.Contains(unit)) return true;
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
