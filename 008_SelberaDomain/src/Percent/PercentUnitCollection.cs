/*
 * Holds the supported percent units as one shared instance, filled from the PercentUnit resource
 * XML through the base class's LoadXml when first requested.
 */
using System;

namespace Selbera.Domain.Percent
{
    [Serializable]
    public class PercentUnitCollection : DomainUnitCollectionBase 
    {
        static PercentUnitCollection _Units;

        PercentUnitCollection()
        {
            LoadXml(Properties.Resources.PercentUnit); 
        }

        #region 单位集合

        /// <summary>
        /// 所支持的单位集合
        /// </summary>
        public static PercentUnitCollection Units
        {
            get
            {
                // The private constructor makes this getter the only source of instances.
                if (_Units == null)
                {
                    _Units = new PercentUnitCollection();
                }
                return _Units;
            }
        }
        #endregion

    }
}
