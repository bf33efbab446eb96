/*
 * A measurement unit as a struct whose identity is its numeric Value alone; names are kept only
 * for matching and display. Parse looks units up in the global UnitCollection, and Equivalence
 * feeds EquivalentAlgorithm's chain to the base unit.
 */
using System;

namespace Selbera.Domain
{
    /// <summary>
    /// 测量单位。两个单位的 Value 相同即相等，与它们来自哪一个单位表无关
    /// </summary>
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        /// <summary>
        /// 未知单位（空单位）
        /// </summary>
        public static readonly Unit unknown = new Unit(65535, string.Empty, string.Empty, string.Empty, new EquivalentAlgorithm(65535, 1, 0), new string[0]);

        /// <summary>
        /// Null in a default Unit, which the Equivalence getter covers.
        /// </summary>
        private EquivalentAlgorithm _equivalence;
        private string[] _otherNames;

        public Unit(int value, string display, string description, string symbol, EquivalentAlgorithm equivalence, string[] otherNames)
            : this()
        {
            Value = value;
            Display = display;
            Description = description;
            Symbol = symbol;
            _equivalence = equivalence;
            _otherNames = otherNames;
        }

        /// <summary>
        /// 单位的编号
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 单位的显示名称
        /// </summary>
        public string Display { get; set; }

        /// <summary>
        /// 单位的符号
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// 单位的描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 到参考单位的换算（单位 = 参考单位 × K + B）；不在单位表中的单位以自身为基准
        /// </summary>
        public EquivalentAlgorithm Equivalence
        {
            // Without a stored conversion, the unit becomes its own reference with K=1, B=0, an
            // identity step.
            get { return _equivalence ?? new EquivalentAlgorithm(Value, 1, 0); }
        }

        /// <summary>
        /// 按名称（显示名称、符号或别名）匹配单位
        /// </summary>
        public static Unit Parse(string name)
        {
            // Checks the table in order, so a name that two units share resolves to the earlier
            // one.
            foreach (var u in UnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name)) return u;
            }
            return unknown;
        }

        /// <summary>
        /// 按编号匹配单位
        /// </summary>
        public static Unit Parse(int value)
        {
            return UnitCollection.Units[value];
        }

        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            // Fails exactly when Parse gave back a unit whose Value equals unknown's 65535.
            return result != unknown;
        }

        /// <summary>
        /// 名称是否是该单位的显示名称、符号或别名（区分大小写）
        /// </summary>
        public bool Contains(string name)
        {
            // The match is exact and case-sensitive, and a null name never matches.
            return name != null && (name == Display || name == Symbol || (_otherNames != null && Array.IndexOf(_otherNames, name) >= 0));
        }

        public bool Contains(int value)
        {
            return Value == value;
        }

        /// <summary>
        /// 没有显示名称的单位（如 unknown 或 new Unit()）是空单位
        /// </summary>
        public bool IsEmpty()
        {
            // new Unit() has a null Display and unknown has an empty one, so both count as empty.
            return string.IsNullOrEmpty(Display);
        }

        public bool IsUnit()
        {
            return !IsEmpty();
        }

        public bool Equals(Unit other)
        {
            // Names are ignored, so two units with the same Value but different symbols are equal.
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is Unit && Equals((Unit)obj);
        }

        public override int GetHashCode()
        {
            // Hashing on Value keeps hash codes consistent with Equals.
            return Value;
        }

        /// <summary>
        /// The unit's code, as devices take it.
        /// </summary>
        public static explicit operator int(Unit unit)
        {
            return unit.Value;
        }

        public static bool operator ==(Unit left, Unit right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Unit left, Unit right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            // A default Unit has a null Display, so this returns an empty string in that case.
            return Display ?? string.Empty;
        }
    }
}
