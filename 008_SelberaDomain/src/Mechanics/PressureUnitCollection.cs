/*
 * Holds every permitted pressure unit, loaded from the PressureUnit resource into the base
 * collection. A single shared instance is created on the first read of Units and reused
 * afterwards.
 */
using System;
using Microsoft.Win32;
using Selbera.Domain.Properties;
using Selbera.Exceptions.Domain;


namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 所有允许使用的压力单位
    /// </summary>
    [Serializable]
    public class PressureUnitCollection : DomainUnitCollectionBase
    {
        #region 变量声明

        /// <summary>
        /// 声明存储类实例的静态变量
        /// </summary>
        static PressureUnitCollection _Units;

        #endregion

        #region 构造方法

        /// <summary>
        /// 初始化 <see cref="Selbera.Domain.Mechanics.PressureUnitCollection"/> 类的新实例
        /// </summary>
        private PressureUnitCollection()
        {
            // Parsing is done by the base class's LoadXml.
            LoadXml(Properties.Resources.PressureUnit);
        }

        #endregion

        /// <summary>
        /// 所有允许的压力单位
        /// </summary>
        public static PressureUnitCollection Units
        {
            get
            {
                if (_Units == null)
                {
                    // Built only on first access; later reads reuse this instance.
                    _Units = new PressureUnitCollection();
                }
                return _Units;
            }
        }
    }
}
