/*
 * Represents a carbon dioxide concentration as a number with a unit, with percent as the default
 * unit, and gives it comparison, arithmetic, equality and formatting. A NaN value or an empty unit
 * marks the Empty state. Each comparison and arithmetic operator checks both operands with IsEmpty
 * first and throws CalculateException on an empty one, while Equals answers false instead. The
 * operators work on the raw Value only and never read either operand's unit. CompareTo and Equals
 * are built on these operators, so they share that behavior.
 */
using System;
using System.Linq;

using Selbera.Domain;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Concentration
{
    [Serializable]
    public struct CarbonDioxide : IPhysicalQuantity, IComparable, IFormattable, IComparable<CarbonDioxide>, IEquatable<CarbonDioxide>
    {
        /// <summary>
        /// Raw number, read against _unit; NaN here makes IsEmpty true.
        /// </summary>
        private Double _value;
        private Unit _unit;

        /// <summary>
        /// The one-argument form always uses percent as the unit.
        /// </summary>
        public CarbonDioxide(Double value)
            : this(value, CarbonDioxideUnit.Percent)
        { }

        public CarbonDioxide(Double value, [UnitType(typeof(CarbonDioxideUnit))] Unit unit)
        {
            _value = value;
            // A unit outside the carbon dioxide unit collection is replaced by Unit.unknown rather
            // than rejected, so construction does not throw over the unit.
            if (CarbonDioxideUnitCollection.Units.Contains(unit))
                _unit = unit;
            else
                _unit = Unit.unknown;
        }

        #region IPhysicalQuantity メンバ

        public Double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// Built fresh on each read with a NaN value, so IsEmpty is true for it; the operators
        /// throw on it, so test it with IsEmpty rather than ==.
        /// </summary>
        public static CarbonDioxide Empty
        {
            get { return new CarbonDioxide(Double.NaN); }
        }

        /// <summary>
        /// Delegates to ==, so it throws on the same empty operands.
        /// </summary>
        public static bool operator !=(CarbonDioxide left, CarbonDioxide right)
        {
            return !(left == right);
        }

        public static bool operator <(CarbonDioxide left, CarbonDioxide right)
        {
            // Both operands are checked before the comparison, and the message embeds the empty
            // operand's own text.
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));
            return left.Value < right.Value;
        }

        public static bool operator <=(CarbonDioxide left, CarbonDioxide right)
        {
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));
            return left.Value <= right.Value;
        }

        public static bool operator ==(CarbonDioxide left, CarbonDioxide right)
        {
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));
            // Values closer than 1e-06 count as equal, so 1.0000005 and 1.0 are equal while
            // 1.00001 and 1.0 are not; the units are not compared.
            return Math.Abs(left._value - right.Value) < 1e-06;
        }

        public static bool operator >(CarbonDioxide left, CarbonDioxide right)
        {
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));
            return left.Value > right.Value;
        }

        public static bool operator >=(CarbonDioxide left, CarbonDioxide right)
        {
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));
            return left.Value >= right.Value;
        }

        public static CarbonDioxide operator -(CarbonDioxide left, CarbonDioxide right)
        {
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", right.ToString()));
            // The result is built with the one-argument constructor, so it is in percent whatever
            // units the operands carry.
            return new CarbonDioxide(left.Value - right.Value);
        }

        public static CarbonDioxide operator +(CarbonDioxide left, CarbonDioxide right)
        {
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", right.ToString()));
            return new CarbonDioxide(left.Value + right.Value);
        }

        /// <summary>
        /// Unlike the operators, this does not check for Empty: a NaN value passes through as NaN,
        /// and the result is again in percent.
        /// </summary>
        public static CarbonDioxide Abs(CarbonDioxide value)
        {
            return new CarbonDioxide(Math.Abs(value.Value));
        }

        /// <summary>
        /// Any argument that is not a CarbonDioxide, including null, gets -1; an empty operand on
        /// either side makes the &lt; test throw CalculateException.
        /// </summary>
        public int CompareTo(object value)
        {
            if (value is CarbonDioxide)
            {
                var arg = (CarbonDioxide)value;
                // Only == uses the 1e-06 tolerance, so 1.0 compared with 1.0000005 returns -1 even
                // though the two are ==.
                if (this < arg) return -1;
                if (this > arg) return 1;
                return 0;
            }
            else
            {
                return -1;
            }
        }

        public int CompareTo(CarbonDioxide value)
        {
            if (this < value) return -1;
            if (this > value) return 1;
            return 0;
        }

        /// <summary>
        /// Boxes the argument and goes through Equals(object), so empty values give false here too.
        /// </summary>
        public bool Equals(CarbonDioxide obj)
        {
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is CarbonDioxide)
            {
                CarbonDioxide other = (CarbonDioxide)obj;
                // Emptiness is checked before ==, which would otherwise throw, so
                // Empty.Equals(Empty) is false.
                if (other.IsEmpty() || this.IsEmpty()) return false;
                return other == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Equality allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }

        #endregion

        /// <summary>
        /// Either a NaN value or the unit's own IsEmpty test makes the whole quantity empty.
        /// </summary>
        public bool IsEmpty()
        {
            return Double.IsNaN(Value) || Unit.IsEmpty();
        }

        public static bool IsEmpty(CarbonDioxide value)
        {
            return value.IsEmpty();
        }

        /// <summary>
        /// Value and unit are joined by one space; the overloads below format only the number and
        /// append the same unit text.
        /// </summary>
        public override string ToString()
        {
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
    }
}
