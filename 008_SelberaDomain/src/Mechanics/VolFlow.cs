/*
 * Models a volume-flow quantity as a number plus a Unit limited to those in VolFlowUnitCollection.
 * The comparison and arithmetic operators first throw CalculateException for empty operands or
 * unit pairs with no UnitConverter bridge. They then convert the right operand into the left
 * operand's unit and work on plain doubles. Equals, CompareTo, ToUnit and VolFlowRange are layered
 * on these operators. Parse and TryParse turn text or numbers into values, using NaN and
 * Unit.unknown to mark what could not be read.
 */
using System;
using System.Globalization;

using Selbera.Exceptions.Domain;


namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 體積流量
    /// </summary>
    [Serializable]
    public struct VolFlow : IPhysicalQuantity, IComparable, IFormattable, IComparable<VolFlow>, IEquatable<VolFlow>
    {
        #region 字段 ===========================================
        private double _value;
        private Unit _unit;
        #endregion


        #region 构造函数 =============================
        /// <summary>
        /// A unit that VolFlowUnitCollection does not contain is replaced by Unit.unknown. The
        /// stored unit is therefore either a collection member or Unit.unknown, unless the Unit
        /// setter is used later.
        /// </summary>
        public VolFlow(double value, [UnitType(typeof(VolFlowUnit))] Unit unit)
        {
            _value = value;
            if (VolFlowUnitCollection.Units.Contains(unit))  _unit = unit;
            else   _unit = Unit.unknown;
        }
        #endregion


        #region 属性 =========================
        /// <summary>
        /// 单位值
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            get
            {
                return _unit;
            }
            // Assigns the unit directly, skipping the collection check that the constructor
            // applies.
            set
            {
                _unit = value;
            }
        }
        /// <summary>
        /// 未设置空内容，并一定表现为：————，NaN  <seealso cref="Selbera.Domain.Unit"/>
        /// </summary>
        public static VolFlow Empty
        {
            get
            {
                // NaN with Unit.unknown. IsEmpty is true for it because the value is NaN, so every
                // comparison and arithmetic operator below throws when given it.
                return new VolFlow(double.NaN, Unit.unknown);
            }
        }
        #endregion


        #region 重载方法 =========================================

        /// <summary>
        /// 判断不等
        /// </summary>
        /// <param name="left">左侧对象</param>
        /// <param name="right">右侧对象</param>
        /// <returns>两个<see cref="VolFlow"/>型是否不相等</returns>
        public static bool operator !=(VolFlow left, VolFlow right)
        {
            // Negates ==, so it throws in the same cases as == instead of returning true.
            return !(left == right);
        }

        /// <summary>
        /// 判断是否左侧对象比右侧小
        /// </summary>
        /// <param name="left">左侧对象</param>
        /// <param name="right">右侧对象</param>
        /// <returns>左侧对象小于右侧对象</returns>
        public static bool operator <(VolFlow left, VolFlow right)
        {
            // Both operands are validated before any conversion, so a NaN value or an empty unit
            // never reaches UnitConverter.
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // The right value is moved into the left operand's unit, so the comparison happens on
            // the left operand's scale.
            double value2 = UnitConverter.Transfer(right._value, right.Unit, left.Unit);
            return left.Value < value2;
        }

        /// <summary>
        /// 判断是否左侧对象不比右侧大
        /// </summary>
        /// <param name="left">左侧对象</param>
        /// <param name="right">右侧对象</param>
        /// <returns>左侧小于或等于右侧对象（大较器）</returns>
        public static bool operator <=(VolFlow left, VolFlow right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            double value2 = UnitConverter.Transfer(right._value, right.Unit, left.Unit);
            return left.Value <= value2;
        }

        /// <summary>
        /// 判断是否相等
        /// </summary>
        /// <param name="left">左侧对象</param>
        /// <param name="right">右侧对象</param>
        /// <returns>左侧对象等于右侧对象</returns>
        public static bool operator ==(VolFlow left, VolFlow right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            double value2 = UnitConverter.Transfer(right._value, right.Unit, left.Unit);
            // Equality allows an absolute tolerance of 0.000001 in the left unit: 2 and 2.0000005
            // are equal, while 2 and 2.000002 are not. Because of the tolerance the relation is
            // not transitive: 0 equals 0.0000006 and 0.0000006 equals 0.0000012, but 0 does not
            // equal 0.0000012.
            return Math.Abs(left._value - value2) < 0.000001 ? true : false;
        }

        /// <summary>
        /// 判断左侧对象是否比右侧大
        /// </summary>
        /// <param name="left">左侧对象</param>
        /// <param name="right">右侧对象</param>
        /// <returns>左侧大于右侧对象</returns>
        public static bool operator >(VolFlow left, VolFlow right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // Reads the public Value where < and <= read _value; both return the same field.
            double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value > value2;
        }

        /// <summary>
        /// 判断是否左侧对象不比右侧小
        /// </summary>
        /// <param name="left">左侧对象</param>
        /// <param name="right">右侧对象</param>
        /// <returns>左侧大于或等于右侧对象（小较器）</returns>
        public static bool operator >=(VolFlow left, VolFlow right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value >= value2;
        }

        /// <summary>
        /// 减
        /// </summary>
        /// <param name="left">被减</param>
        /// <param name="right">减</param>
        /// <returns>被减-减</returns>
        public static VolFlow operator -(VolFlow left, VolFlow right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // The result keeps the left operand's unit, so a - b and b - a come out in different
            // units when the operands' units differ.
            return new VolFlow(left.Value - value2, left.Unit);
        }

        /// <summary>
        /// 加
        /// </summary>
        /// <param name="left">被加</param>
        /// <param name="right">加</param>
        /// <returns>被加+加</returns>
        public static VolFlow operator +(VolFlow left, VolFlow right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // As with subtraction, the sum is expressed in the left operand's unit; a + b and b +
            // a differ only in unit.
            return new VolFlow(left.Value + value2, left.Unit);
        }

        /// <summary>
        /// 绝对值
        /// </summary>
        public static VolFlow Abs(VolFlow value)
        {
            // No empty check here: a NaN value stays NaN, and the unit goes through the
            // constructor's collection check again.
            return new VolFlow(System.Math.Abs(value.Value), value.Unit);
        }
        #endregion


        #region IComparable<VolFlow> 成员

        public int CompareTo(object value)
        {
            if (value is VolFlow)
            {
                VolFlow p = (VolFlow)value;
                // Uses the strict < and > operators, which have no tolerance, so 1 and 1.0000005
                // compare as -1 even though == treats them as equal. Empty or unbridged operands
                // make those operators throw.
                return this < p ? -1 : (this > p ? 1 : 0);
            }
            else
            {
                // Any object that is not a VolFlow, null included, sorts before this one.
                return -1;
            }
        }

        public int CompareTo(VolFlow value)
        {
            // Same ordering as the object overload, and it throws in the same cases.
            return this < value ? -1 : (this > value ? 1 : 0);
        }

        #endregion


        #region IEquatable<VolFlow> 成员

        public bool Equals(VolFlow obj)
        {
            // Boxes the argument and defers to Equals(object), so both overloads follow one rule.
            return Equals((object)obj);
        }
        public override bool Equals(object obj)
        {
            if (obj is VolFlow)
            {
                VolFlow p = (VolFlow)obj;
                // These guards run before ==, which would throw on such values. As a result,
                // Equals returns false for two Empty values instead of throwing.
                if (p.IsEmpty() || this.IsEmpty() || !UnitConverter.HasBridge(p.Unit, this.Unit)) return false;
                return p == this ? true : false;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            // Equal values may differ in unit and within the tolerance, so all values share one hash code.
            return 0;
        }
        #endregion


        #region IPhysicalQuantity 成员

        public bool IsEmpty()
        {
            // A value is empty when its number is NaN or its Unit reports itself empty, whatever
            // the other part holds.
            return double.IsNaN(this.Value) || this.Unit.IsEmpty();
        }
        public static bool IsEmpty(VolFlow value)
        {
            return value.IsEmpty();
        }
        public static VolFlow Parse(string value, string unit)
        {
            // The unit text goes through the general Unit.Parse; the constructor then drops any
            // unit that is not in the volume-flow collection.
            return Parse(value, Unit.Parse(unit));
        }
        public static VolFlow Parse(double value, string unit)
        {
            return new VolFlow(value, Unit.Parse(unit));
        }
        public static VolFlow Parse(string value, Unit unit)
        {
            double v = double.NaN;
            // Null or empty text gives NaN rather than an exception.
            if (string.IsNullOrEmpty(value)) return new VolFlow(double.NaN, unit);
            // Reads with NumberStyles.Any under the invariant culture, so "1,234.5" gives 1234.5
            // and "1.5e3" gives 1500. Text that still fails to parse becomes NaN.
            if(!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out v)) v = double.NaN;
            return new VolFlow(v, unit);
        }
        public static VolFlow Parse(double value, Unit unit)
        {
            return new VolFlow(value, unit);
        }
        public override string ToString()
        {
            // No empty check: Empty prints the NaN symbol, a space and the unit text, and the
            // number is formatted with the current culture.
            return _value.ToString() + " " + _unit.ToString();
        }
        public string ToString(IFormatProvider provider)
        {
            return _value.ToString(provider) + " " + _unit.ToString();
        }
        public string ToString(string format)
        {
            return _value.ToString(format) + " " + _unit.ToString();
        }
        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider) + " " + _unit.ToString();
        }
        public static bool TryParse(string value, string unit, out VolFlow result)
        {
            // result is assigned even when false is returned, holding the NaN or unknown-unit
            // value that Parse produced.
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            else return true;
        }
        public static bool TryParse(double value, string unit, out VolFlow result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            else return true;
        }
        public static bool TryParse(string value, Unit unit, out VolFlow result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            else return true;
        }
        public static bool TryParse(double value, Unit unit, out VolFlow result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            else return true;
        }
        #endregion


        #region 自定义方法.ES6 ======================================
        /// <summary>
        /// 更换为目标单位
        /// </summary>
        /// <param name="unit">目标单位</param>
        /// <returns>目标单位的新VolFlow值</returns>
        public VolFlow ToUnit(Unit unit)
        {
            // A target unit outside the volume-flow collection gives Empty instead of throwing.
            if (VolFlowUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // An empty value with a NaN number moves to the target unit and stays NaN. A
                    // value that is empty only through its unit is returned unchanged.
                    if (double.IsNaN(this.Value)) return new VolFlow(double.NaN, unit);
                    else return this;
                }
                else
                {
                    // Unit pairs with no converter bridge throw CalculateException.
                    if (!UnitConverter.HasBridge(this.Unit, unit)) throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
                    // The number is converted from the current unit into the target by
                    // UnitConverter.Transfer, and the target unit is stored with it.
                    return new VolFlow(UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
                }
            }
            else
            {
                return Empty;
            }
        }
        /// <summary>
        /// 换单位
        /// </summary>
        /// <param name="oldValue">需要换单位的原始值.<see cref="VolFlow"/></param>
        /// <param name="unit">目标单位.<see cref="Unit"/></param>
        /// <returns>换了单位的值</returns>
        public static VolFlow ConvertTo(VolFlow oldValue, Unit unit)
        {
            return oldValue.ToUnit(unit);
        }
        #endregion
    }
}
