/*
 * Loads temperature change rate unit definitions from an embedded XML resource into one shared
 * collection, and maps a temperature unit to its per-minute rate unit.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// 温度変化量単位コレクション
    /// </summary>
    [Serializable()]
    public class TempChangeRateUnitCollection : DomainUnitCollectionBase
    {
        private static TempChangeRateUnitCollection _Units;

        private TempChangeRateUnitCollection()
        {
            LoadXml(Properties.Resources.TempChangeRateUnit);
        }

        /// <summary>
        /// 単位定義があつまったコレクション
        /// </summary>
        public static TempChangeRateUnitCollection Units
        {
            get
            {
                // Created and loaded on the first read of Units; later reads return the same
                // instance.
                if (_Units == null)
                {
                    _Units = new TempChangeRateUnitCollection();
                }
                return _Units;
            }
        }


        /// <summary>
        /// 温度単位に対応した単位/minの単位を返す
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public Unit GetUnitMinByTempUnit(Unit unit)
        {
            // Maps TemperatureUnit C, F and K to the matching per-minute unit; any other unit
            // gives TempChangeRateUnit.unknown.
            if(unit == TemperatureUnit.C)
            {
                return TempChangeRateUnit.Cmin;
            }
            else if(unit == TemperatureUnit.F)
            {
                return TempChangeRateUnit.Fmin;
            }
            else if (unit == TemperatureUnit.K)
            {
                return TempChangeRateUnit.Kmin;
            }
            return TempChangeRateUnit.unknown;
        }
    }
}
