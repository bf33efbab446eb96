/*
 * Supplies one shared collection of mass-flow units, loaded from the MassFlowUnit XML resource the
 * first time Units is read and reused afterwards.
 */
using System;

using Selbera.Domain.Properties;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 質量流量单位集
    /// </summary>
    [Serializable]
    public class MassFlowUnitCollection:DomainUnitCollectionBase
    {
        #region Fields ==========================
        private static MassFlowUnitCollection _Units;
        #endregion

        #region ctor ============================
        private MassFlowUnitCollection()
        {
            LoadXml(Resources.MassFlowUnit);
        }
        #endregion


        #region Properties =============================
        public static MassFlowUnitCollection Units
        {
            get
            {
                // Created lazily on first access; later reads return the same instance.
                if (_Units == null)
                {
                    _Units = new MassFlowUnitCollection();
                }
                return _Units;
            }
        }
        #endregion
    }
}
