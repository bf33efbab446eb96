/*
 * Holds the frequency unit scale, built with LoadXml from the FrequencyUnit resource on the first
 * read of Units; that instance is then kept in a static field and returned on every later read,
 * and the private constructor leaves Units as the only way to get it.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 定义频率度量单位的离散标尺及标尺上各值的转换关系
    /// </summary>
    [Serializable()]
    public class FrequencyUnitCollection : DomainUnitCollectionBase
    {
        private static FrequencyUnitCollection _Units;

        private FrequencyUnitCollection()
        {
            LoadXml(Selbera.Domain.Properties.Resources.FrequencyUnit);
        }

        /// <summary>
        /// 获取频率度量单位集合
        /// </summary>
        public static FrequencyUnitCollection Units
        {
            get
            {
                if (_Units == null)
                {
                    _Units = new FrequencyUnitCollection();
                }
                return _Units;
            }
        }
    }
}
