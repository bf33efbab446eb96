/*
 * Holds the resistance unit scale, loaded with LoadXml from the ResistanceUnit resource. The
 * private constructor runs only on the first read of Units, which afterwards keeps returning the
 * same instance from its static field.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 定义电阻度量单位的离散标尺及标尺上各值的转换关系
    /// </summary>
    [Serializable()]
    public class ResistanceUnitCollection : DomainUnitCollectionBase
    {
        private static ResistanceUnitCollection _Units;

        private ResistanceUnitCollection()
        {
            LoadXml(Selbera.Domain.Properties.Resources.ResistanceUnit);
        }

        /// <summary>
        /// 获取电阻度量单位集合
        /// </summary>
        public static ResistanceUnitCollection Units
        {
            get
            {
                if (_Units == null)
                {
                    _Units = new ResistanceUnitCollection();
                }
                return _Units;
            }
        }
    }
}
