using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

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
        /// 从单位表 XML 中读入单位；缺少 Equivalence 或 OtherNames 节点、数值无法解析的单位被跳过
        /// </summary>
        protected void LoadXml(string xml)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            foreach (XmlNode xmlNode in xmlDoc.FirstChild.ChildNodes)
            {
                var equivalenceNode = xmlNode.SelectSingleNode("Equivalence");
                var otherNamesNode = xmlNode.SelectSingleNode("OtherNames");
                int value, referenceID;
                double K, B;
                if (equivalenceNode == null || otherNamesNode == null
                    || !int.TryParse(xmlNode.Attributes["Value"].Value, out value)
                    || !double.TryParse(equivalenceNode.Attributes["K"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out K)
                    || !double.TryParse(equivalenceNode.Attributes["B"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out B)
                    || !int.TryParse(equivalenceNode.Attributes["ReferenceID"].Value, out referenceID)) continue;

                var display = xmlNode.Attributes["Display"].Value;
                var symbolAttribute = xmlNode.Attributes["Symbol"];
                var otherNames = otherNamesNode.SelectNodes("param").Cast<XmlNode>().Select(n => n.Attributes["name"].Value).ToArray();
                _units.Add(new Unit(value, display, xmlNode.Attributes["Description"].Value, symbolAttribute == null ? display : symbolAttribute.Value,
                    new EquivalentAlgorithm(referenceID, (decimal)K, (decimal)B), otherNames));
            }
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
