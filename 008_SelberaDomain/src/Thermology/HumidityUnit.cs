using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// 湿度単位
    /// </summary>
    [Serializable()]
    public static class HumidityUnit
    {
        private static readonly Unit _unknown;
        private static Unit _RH;

        /// <summary>
        /// This runs once, when the class is first used. RH comes from the general Unit.Parse, not
        /// from the humidity lookup below.
        /// </summary>
        static HumidityUnit()
        {
            _RH = Unit.Parse("%RH");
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
        /// %RH
        /// </summary>
        public static Unit RH
        {
            get
            {
                return _RH;
            }
        }


        /// <summary>
        /// 単位名を指定して単位オブジェクトを返す
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Unit Parse(string name)
        {
            // The loaded humidity units are scanned in collection order, and the first whose
            // Contains accepts the name wins. No match gives the unknown unit, never null.
            foreach (Unit u in HumidityUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name)) return u;
            }
            return _unknown;
        }

        /// <summary>
        /// IDを指定して単位オブジェクトを返す
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Unit Parse(int id)
        {
            foreach (Unit u in HumidityUnitCollection.Units.UnitsArray)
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
            // Success means only that the lookup found something other than the unknown unit.
            // result is assigned either way.
            result = HumidityUnit.Parse(name);
            return (result != HumidityUnit.unknown);
        }

        /// <summary>
        /// IDを指定して単位オブジェクトを返す
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool TryParse(int id, out Unit result)
        {
            result = HumidityUnit.Parse(id);
            return (result != HumidityUnit.unknown);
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
            // A unit qualifies only if it reports itself as a unit and is also a member of the
            // humidity collection.
            if (unit.IsUnit())
            {
                if (HumidityUnitCollection.Units.Contains(unit)) return true;
                return false;
            }
            return false;
        }



    }
}
