/*
 * Holds a list of Unit objects built from an XML unit table and looks units up by value or display
 * name, returning Unit.unknown when nothing matches. The shared Units instance is built on first
 * access from the Unit resource string, and the constructor can be given other tables too. The
 * internal Add, AddRange and Remove members change the list; Add rejects duplicate values or
 * display names and values outside the user-defined range.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Linq;
using Selbera.Domain.Properties;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain
{
    /// <summary>
    /// 单位的容器
    /// </summary>
    [Serializable]
    public class UnitCollection
    {
        [NonSerialized]
        private List<Unit> _units;

        #region Constructor.

        /// <summary>
        /// Builds the units from a unit table's XML (the Unit resource for Units; a quantity's own
        /// table for its DomainUnitCollectionBase). An entry is skipped without any report when
        /// Value or ReferenceID is not an integer, when K or B is not a number, or when the
        /// Equivalence or OtherNames node is absent. The Value, Display and Description attributes
        /// are required; only Symbol may be left out.
        /// </summary>
        internal UnitCollection(string xml)
        {
            _units = new List<Unit>();
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            // Entries are read from the children of the document's FirstChild, so the table must
            // not begin with an XML declaration or comment: that node would be taken as the root
            // and no units would be loaded.
            foreach (XmlNode xmlNode in xmlDoc.FirstChild.ChildNodes)
            {
                // An element with no child nodes cannot hold Equivalence or OtherNames, so it is
                // passed over before its attributes are read.
                if (!xmlNode.HasChildNodes) continue;
                var value = -1;
                var display = string.Empty;
                var description = string.Empty;
                var symbol = string.Empty;
                EquivalentAlgorithm equivalence;
                var paramNames = new List<string>();

                if (!int.TryParse(xmlNode.Attributes["Value"].Value, out value)) continue;
                display = xmlNode.Attributes["Display"].Value; //单位的显示名称
                description = xmlNode.Attributes["Description"].Value; //单位的描述
                var symbolAttribute = xmlNode.Attributes["Symbol"];//单位的符号
                if (symbolAttribute == null)
                {
                    // Without a Symbol attribute the display name doubles as the symbol.
                    symbol = display;
                }
                else
                {
                    symbol = symbolAttribute.Value;
                }

                var equivalenceNode = xmlNode.SelectSingleNode("Equivalence"); //等价换算节点
                if (equivalenceNode == null) continue;

                double K = double.NaN;
                double B = double.NaN;
                int referenceID = -1;
                // K and B are read with InvariantCulture, so "0.001" parses the same on any
                // machine.
                if (!double.TryParse(equivalenceNode.Attributes["K"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out K)) continue;
                if (!double.TryParse(equivalenceNode.Attributes["B"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out B)) continue;
                if (!int.TryParse(equivalenceNode.Attributes["ReferenceID"].Value, out referenceID)) continue;
                // The cast to decimal throws OverflowException, rather than skipping the entry,
                // for a K or B that double accepts but decimal cannot hold, such as "NaN",
                // "Infinity" or "1e30".
                equivalence = new EquivalentAlgorithm(referenceID, (decimal)K, (decimal)B);

                var otherNamesNode = xmlNode.SelectSingleNode("OtherNames"); //别名节点
                if (otherNamesNode == null) continue;
                // Aliases come from the name attribute of each param child; an OtherNames node
                // with no param children is allowed and gives an empty alias array.
                foreach (XmlNode paramNode in otherNamesNode.SelectNodes("param"))
                    paramNames.Add(paramNode.Attributes["name"].Value);

                // Unlike Add, this does not check for duplicates, so the XML alone decides whether
                // values or display names repeat.
                _units.Add(new Unit(value, display, description, symbol, equivalence, paramNames.ToArray()));
            }
        }

        /// <summary>
        /// UnitCollection的唯一实例
        /// </summary>
        private static UnitCollection _Units;

        /// <summary>
        /// 获取一个UnitCollection实例
        /// </summary>
        public static UnitCollection Units
        {
            get
            {
                // Built once from Resources.Unit and then reused for every later call.
                if (_Units == null)
                {
                    _Units = new UnitCollection(Resources.Unit);
                }
                return _Units;
            }
        }

        #endregion Constructor.

        #region Obtain.

        /// <summary>
        /// 获取单位数组
        /// </summary>
        public Unit[] UnitsArray
        {
            get
            {
                // A new array is returned on each call, so resizing it or replacing its entries
                // does not change the collection.
                return _units.ToArray();
            }
        }

        /// <summary>
        /// 获取单位的数量
        /// </summary>
        public int Count
        {
            get
            {
                return _units.Count;
            }
        }

        /// <summary>
        /// 检查单位容器中是否存在指定单位
        /// </summary>
        /// <param name="unit">指定单位</param>
        /// <returns>返回一个值，该值指示容器中是否存在指定单位</returns>
        public bool Contains(Unit unit)
        {
            foreach (var u in _units)
            {
                // Matching relies on Unit.Equals, not on comparing Value or Display directly.
                if (u.Equals(unit)) return true;
            }
            return false;
        }

        /// <summary>
        /// 获取单位为指定值的单位（如果不存在，返回Unit.unknown属性）
        /// </summary>
        /// <param name="value">指定的单位值</param>
        /// <returns>返回具有指定单位的值的单位（如果不存在，返回Unit.unknown属性）</returns>
        public Unit this[int value]
        {
            get
            {
                // OrderBy is stable, so when several units share a value the earliest added one is
                // returned.
                var queryResults = from unit in _units
                                   where unit.Value == value
                                   orderby unit.Value ascending
                                   select unit;
                var enquiryResult = queryResults.ToList();
                if (enquiryResult.Count == 0) return Unit.unknown;
                return enquiryResult[0];
            }
        }

        /// <summary>
        /// 获取单位为指定显示名称的单位（如果不存在，返回Unit.unknown属性）
        /// </summary>
        /// <param name="display">指定的显示名称</param>
        /// <returns>返回具有指定单位显示名称的单位（如果不存在，返回Unit.unknown属性）</returns>
        public Unit this[string display]
        {
            get
            {
                // The name comparison is exact and case-sensitive; if several units share a
                // display name, the one with the lowest Value wins, e.g. of matches valued 7 and 3
                // the one valued 3 is returned.
                var queryResults = from unit in _units
                                   where unit.Display == display
                                   orderby unit.Value ascending
                                   select unit;
                var enquiryResult = queryResults.ToList();
                if (enquiryResult.Count == 0) return Unit.unknown;
                return enquiryResult[0];
            }
        }

        #endregion Obtain.
        #region Add or remove.

        /// <summary>
        /// 向单位容器中添加一个单位，自定义的单位序号只能在[49152,65534]范围内
        /// </summary>
        /// <param name="unit">指定的单位</param>
        internal void Add(Unit unit)
        {
            foreach (var u in _units)
            {
                // Duplicates are checked before the range, so a value already taken is reported as
                // a duplicate even if it is also out of range.
                if (u.Value == unit.Value) throw new UnitException(string.Format("Can't add {0}, because {1} alread exists in UnitCollection!", unit.Display, unit.Value));
                if (u.Display == unit.Display) throw new UnitException(string.Format("Can't add {0}, because {1} alread exists in UnitCollection!", unit.Display, unit.Display));
            }
            // Values below 49152 and exactly 65535 are rejected, while 49152 and 65534 are
            // accepted; a rejected unit leaves the list unchanged.
            if (unit.Value < 49152 || unit.Value == 65535) throw new UnitException(string.Format("Can't add {0}, because {1} is illegal User-Defined Unit Value! Unit Value must between 49152 and 65534!", unit.Display, unit.Value));
            _units.Add(unit);
        }

        /// <summary>
        /// 向单位容器中添加单位，自定义的单位序号只能在[49152,65534]范围内
        /// </summary>
        /// <param name="units">指定的单位列表</param>
        internal void AddRange(List<Unit> units)
        {
            foreach (var unit in units)
            {
                // Units are added one at a time with no rollback, so if one is rejected, those
                // added before it stay in the collection.
                Add(unit);
            }
        }

        /// <summary>
        /// 从单位容器中移出指定的单位
        /// </summary>
        /// <param name="unit">指定的单位</param>
        internal void Remove(Unit unit)
        {
            // An empty unit is ignored silently rather than reported as missing.
            if (unit.IsEmpty()) return;
            if (Contains(unit))
            {
                _units.Remove(unit);
            }
            else
            {
                throw new UnitException(string.Format("Can't find {0} in UnitCollection!", unit.ToString()));
            }
        }

        /// <summary>
        /// 从单位容器中移出具有指定值的单位（不允许目标单位存在重复的单位数值）
        /// </summary>
        /// <param name="value">指定的单位值</param>
        internal void Remove(int value)
        {
            // The value is looked up through the static Units collection's indexer, and the unit
            // found there is then removed from this instance; an unmatched value yields
            // Unit.unknown.
            var target = Units[value];
            Remove(target);
        }

        #endregion Add or remove.
    }
}
