/*
 * Provides one shared voltage unit collection, built from the VoltageUnit resource on the first
 * read of Units and reused on every later read.
 */
using System;
using System.Resources;

using Selbera.Domain.Properties;
namespace Selbera.Domain.Electricity
{
    [Serializable]
    public class VoltageUnitCollection : DomainUnitCollectionBase
    {
        /// <summary>
        /// Null until the first read of Units.
        /// </summary>
        private static VoltageUnitCollection _Units;

        private VoltageUnitCollection()
        {
            // Passes the VoltageUnit resource to the base class's LoadXml, so the listed units
            // come from that resource.
            LoadXml(Resources.VoltageUnit);
        }

        public static VoltageUnitCollection Units
        {
            get
            {
                if (_Units == null){_Units = new VoltageUnitCollection();}
                return _Units;
            }
        }
    }
}
