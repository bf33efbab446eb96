/*
 * Supplies one shared collection of volume-flow units, read from the VolFlowUnit XML resource on
 * first access to Units and then reused by VolFlow, VolFlowRange and VolFlowUnit.
 */
using System;

using Selbera.Domain.Properties;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 體積流量单位集
    /// </summary>
    [Serializable]
    public class VolFlowUnitCollection:DomainUnitCollectionBase
    {
        #region Fields ==========================
        private static VolFlowUnitCollection _Units;
        #endregion

        #region ctor ============================
        private VolFlowUnitCollection()
        {
            LoadXml(Resources.VolFlowUnit);
        }
        #endregion


        #region Properties =============================
        public static VolFlowUnitCollection Units
        {
            get
            {
                // Built on first read; later reads get the same instance.
                if (_Units == null)
                {
                    _Units = new VolFlowUnitCollection();
                }
                return _Units;
            }
        }
        #endregion
    }
}
