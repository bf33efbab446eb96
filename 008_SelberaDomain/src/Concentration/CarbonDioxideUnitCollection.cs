/*
 * Provides one shared carbon dioxide unit collection, built from the CarbonDioxideUnit resource on
 * the first read of Units and returned as the same instance on later reads.
 */
using System;
using System.Resources;

using Selbera.Domain.Properties;
namespace Selbera.Domain.Concentration
{
    [Serializable]
    public class CarbonDioxideUnitCollection : DomainUnitCollectionBase
    {
        /// <summary>
        /// Null until the first read of Units.
        /// </summary>
        private static CarbonDioxideUnitCollection _Units;

        private CarbonDioxideUnitCollection()
        {
            // LoadXml comes from DomainUnitCollectionBase, so the unit list is whatever this
            // resource defines.
            LoadXml(Resources.CarbonDioxideUnit);
        }

        public static CarbonDioxideUnitCollection Units
        {
            get
            {
                if (_Units == null){_Units = new CarbonDioxideUnitCollection();}
                return _Units;
            }
        }
    }
}
