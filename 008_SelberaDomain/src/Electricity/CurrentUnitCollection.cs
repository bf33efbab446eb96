/*
 * CurrentUnitCollection is one shared unit list filled by LoadXml from the CurrentUnit resource;
 * with a private constructor, the Units property is the only way to obtain it.
 */
#region

using System;
using Selbera.Domain.Properties;

#endregion

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 电流单位集合类
    /// </summary>
    [Serializable]
    public class CurrentUnitCollection : DomainUnitCollectionBase
    {
        private static CurrentUnitCollection _Units;

        private CurrentUnitCollection()
        {
            LoadXml(Resources.CurrentUnit);
        }

        /// <summary>
        /// 
        /// </summary>
        public static CurrentUnitCollection Units
        {
            get
            {
                // Built on first access and reused on every later access.
                if (_Units == null)
                {
                    _Units = new CurrentUnitCollection();
                }
                return _Units;
            }
        }
    }
}
