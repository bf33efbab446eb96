/*
 * Singleton holding the relative-humidity change-rate units parsed from an embedded XML resource;
 * the table is built on the first access to Units.
 */
using System;

namespace Selbera.Domain.Humidity
{
    /// <summary>
    /// 所有允许使用的相对湿度变化速率单位
    /// </summary>
    [Serializable]
    public class HumidityChangeRateUnitCollection : DomainUnitCollectionBase
    {
        private static HumidityChangeRateUnitCollection _Units;

        private HumidityChangeRateUnitCollection()
        {
            LoadXml(Properties.Resources.HumidityChangeRateUnit);
        }

        public static HumidityChangeRateUnitCollection Units
        {
            get
            {
                // Only the first access parses the XML; every later access returns the same
                // instance.
                if (_Units == null)
                {
                    _Units = new HumidityChangeRateUnitCollection();
                }
                return _Units;
            }
        }
    }
}
