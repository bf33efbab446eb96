/*
 * Loads humidity unit definitions from an embedded XML resource into one shared collection, which
 * HumidityRange and HumidityUnit consult to accept or reject units.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// 湿度単位コレクション
    /// </summary>
    [Serializable()]
    public class HumidityUnitCollection : DomainUnitCollectionBase
    {
        private static HumidityUnitCollection _Units;

        private HumidityUnitCollection()
        {
            LoadXml(Properties.Resources.HumidityUnit);
        }

        /// <summary>
        /// 単位定義があつまったコレクション
        /// </summary>
        public static HumidityUnitCollection Units
        {
            get
            {
                // Built on the first access only.
                if (_Units == null)
                {
                    _Units = new HumidityUnitCollection();
                }
                return _Units;
            }
        }
    }
}
