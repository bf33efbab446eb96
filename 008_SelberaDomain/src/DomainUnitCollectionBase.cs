using System;
using System.Collections.Generic;

namespace Selbera.Domain
{
    /// <summary>
    /// 某一物理量允许使用的单位的容器，单位表的格式与 UnitCollection 相同
    /// </summary>
    [Serializable]
    public abstract class DomainUnitCollectionBase
    {
        private readonly List<Unit> _units = new List<Unit>();

        /// <summary>
        /// 从单位表 XML 中读入单位，按 UnitCollection 的规则解析
        /// </summary>
        protected void LoadXml(string xml)
        {
            _units.AddRange(new UnitCollection(xml).UnitsArray);
        }

        /// <summary>
        /// 获取单位数组
        /// </summary>
        public Unit[] UnitsArray
        {
            get { return _units.ToArray(); }
        }

        /// <summary>
        /// 容器中是否有指定单位
        /// </summary>
        public bool Contains(Unit unit)
        {
            return _units.Contains(unit);
        }
    }
}
