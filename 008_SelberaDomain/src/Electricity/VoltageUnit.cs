/*
 * Exposes the voltage units volt, megavolt, kilovolt, millivolt and microvolt as static values,
 * and maps names or numeric ids to units by searching VoltageUnitCollection. A lookup that finds
 * nothing returns the unknown unit, and TryParse and IsUnit report that as false. IsUnit also
 * requires the unit to be in the voltage collection, so a valid unit of another quantity is
 * rejected.
 */
using System;

namespace Selbera.Domain.Electricity
{
    [Serializable]
    public static class VoltageUnit
    {
        private static readonly Unit _unknown;
        private static Unit _V;
        private static Unit _MV;
        private static Unit _kV;
        private static Unit _mV;
        private static Unit _uV;
        /// <summary>
        /// Runs once before the first member is used; the five named units come from the general
        /// Unit.Parse, not from this class's collection search.
        /// </summary>
        static VoltageUnit()
        {
            _V = Unit.Parse("V");
            // MV and mV differ only in letter case and are held in separate fields.
            _MV = Unit.Parse("MV");
            _kV = Unit.Parse("kV");
            _mV = Unit.Parse("mV");
            // The microvolt is parsed from the µ spelling, while its property is named uV.
            _uV = Unit.Parse("µV");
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
        /// ボルト
        /// </summary>
        public static Unit V
        {
            get{ return _V;}
        }

        /// <summary>
        /// メガボルト
        /// </summary>
        public static Unit MV
        {
            get{ return _MV;}
        }

        /// <summary>
        /// キロボルト
        /// </summary>
        public static Unit kV
        {
            get{ return _kV;}
        }

        /// <summary>
        /// ミリボルト
        /// </summary>
        public static Unit mV
        {
            get{ return _mV;}
        }

        /// <summary>
        /// マイクロボルト
        /// </summary>
        public static Unit uV
        {
            get{ return _uV;}
        }

        /// <summary>
        /// 名称から単位を取得する
        /// </summary>
        /// <param name="name">単位名</param>
        /// <returns>対象の単位が見つかれば単位、みつからない場合不明を返す</returns>
        public static Unit Parse(string name)
        {
            // The first match in UnitsArray order wins, so if more than one unit accepts a name,
            // the earlier one is returned.
            foreach (Unit u in VoltageUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name)) return u;
            }
            return _unknown;
        }
        
        public static Unit Parse(int id)
        {
            foreach (Unit u in VoltageUnitCollection.Units.UnitsArray)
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
            // Success is judged by comparing the result with unknown through Unit's != operator.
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
            // Requires both the unit's own IsUnit check and membership in the voltage collection.
            if (unit.IsUnit())
            {
                if (VoltageUnitCollection.Units.Contains(unit)) return true;
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
