using System;
using Selbera.Domain.Properties;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// Only one instance is used. It is created on the first access to Units, and its unit
    /// definitions are loaded from the PressureChangeRateUnit resource.
    /// </summary>
    [Serializable]
    public class PressureChangeRateUnitCollection : DomainUnitCollectionBase
    {
        /// <summary>
        /// 本类型是无状态的单例，使用无状态单例可以提高运行时效率
        /// </summary>
        static PressureChangeRateUnitCollection _Units;

        private PressureChangeRateUnitCollection()
        {
            LoadXml(Properties.Resources.PressureChangeRateUnit);
        }

        public static PressureChangeRateUnitCollection Units
        {
            get
            {
                if (_Units == null)
                {
                    _Units = new PressureChangeRateUnitCollection();
                }
                return _Units;
            }
        }

        /// <summary>
        /// 返回最小单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public Unit GetUnitMinByTempUnit(Unit unit)
        {
            // Only Pa/min maps to a result, itself. Every other unit, Pa/s included, yields
            // unknown.
            if (unit == PressureChangeRateUnit.Pamin)
            {
                return PressureChangeRateUnit.Pamin;
            }
            else
            {
                return PressureChangeRateUnit.unknown;
            }

        }
    }
}
