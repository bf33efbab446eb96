/*
 * Defines a pressure quantity that pairs a double value with a pressure unit and a pressure type,
 * plus the scaling and filter settings structs used alongside it. PressureIntegral's constructors
 * keep only units found in the pressure unit collection. Its ordering and arithmetic operators
 * first reject empty operands, then convert the right operand into the left operand's unit through
 * UnitConverter before comparing or combining. Equality instead returns false for empty operands
 * and accepts a 1e-6 gap. Parse and TryParse turn blank or unreadable text into NaN, which IsEmpty
 * then reports.
 */
using System;


namespace Selbera.Comm.Devices.PGC2
{
    [Serializable]
    public struct PressureIntegral : Domain.IPhysicalQuantity, IComparable, IFormattable, IComparable<PressureIntegral>, IEquatable<PressureIntegral>
    {
        /// <summary>
        /// Backing fields; a default(PressureIntegral) holds value 0, not the NaN that Empty uses,
        /// so IsEmpty on it depends only on the unit.
        /// </summary>
        double _value;
        Comm.Data.Common.PressureType _pressureType;
        Domain.Unit _unit;

        /// <summary>
        /// No check on set; assigning NaN makes IsEmpty true and makes the ordering and arithmetic
        /// operators throw.
        /// </summary>
        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public Comm.Data.Common.PressureType PressureType
        {
            get { return _pressureType; }
            set { _pressureType = value; }
        }
        /// <summary>
        /// Unlike the constructors, the setter stores any unit without checking the pressure unit
        /// collection.
        /// </summary>
        [Domain.UnitType(typeof(Domain.Mechanics.PressureUnit))]
        public Domain.Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        /// <summary>
        /// Value is NaN, so IsEmpty is true whatever the unit reports.
        /// </summary>
        public static PressureIntegral Empty
        {
            get { return new PressureIntegral(double.NaN, Domain.Unit.unknown); }
        }
        /// <summary>
        /// A unit outside the pressure unit collection is replaced by Unit.unknown rather than
        /// rejected, and the pressure type defaults to IndividualPress.
        /// </summary>
        public PressureIntegral(double value, [Domain.UnitType(typeof(Domain.Mechanics.PressureUnit))]Domain.Unit unit)
        {
            _value = value;

            if (Domain.Mechanics.PressureUnitCollection.Units.Contains(unit))
            {
                _unit = unit;
            }
            else
            {
                _unit = Domain.Unit.unknown;
            }
            _pressureType = Comm.Data.Common.PressureType.IndividualPress;
        }
        /// <summary>
        /// Same unit check as the two-argument constructor, but the caller chooses the pressure
        /// type.
        /// </summary>
        public PressureIntegral(double value, [Domain.UnitType(typeof(Domain.Mechanics.PressureUnit))]Domain.Unit unit, Comm.Data.Common.PressureType pressureType)
        {
            _value = value;
            if (Domain.Mechanics.PressureUnitCollection.Units.Contains(unit))
            {
                _unit = unit;
            }
            else
            {
                _unit = Domain.Unit.unknown;
            }
            _pressureType = pressureType;
        }
        #region Operator

        /// <summary>
        /// Defined through ==, so it returns true when either side is empty and throws
        /// CalculateException when the units have no bridge.
        /// </summary>
        public static bool operator !=(PressureIntegral left, PressureIntegral right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Throws for an empty operand or for units without a bridge; otherwise it converts right
        /// into left's unit and compares there. Example: left 1 bar, right 50000 Pa; if Transfer
        /// gives 0.5, the test is 1 &lt; 0.5, so the result is false.
        /// </summary>
        public static bool operator <(PressureIntegral left, PressureIntegral right)
        {
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if ((Domain.UnitConverter.HasBridge(left.Unit, right.Unit)) == false)
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var k = Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return left.Value < k;
        }

        /// <summary>
        /// Same checks and conversion as &lt;; two values that == treats as equal within its
        /// tolerance may still fail this, because this comparison is exact.
        /// </summary>
        public static bool operator <=(PressureIntegral left, PressureIntegral right)
        {
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if ((Domain.UnitConverter.HasBridge(left.Unit, right.Unit)) == false)
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var k = Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return left.Value <= k;
        }

        /// <summary>
        /// Unlike the ordering operators, an empty side gives false instead of throwing, so an
        /// empty value is not equal even to itself; units without a bridge still throw.
        /// </summary>
        public static bool operator ==(PressureIntegral left, PressureIntegral right)
        {
            if (left.IsEmpty()) return false;
            if (right.IsEmpty()) return false;

            if ((Domain.UnitConverter.HasBridge(left.Unit, right.Unit)) == false)
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var k = Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // Absolute tolerance in left's unit: 1.0000004 and 1.0 compare equal, while 1.00001
            // and 1.0 do not.
            return Math.Abs(left._value - k) < 1e-6;
        }

        public static bool operator >(PressureIntegral left, PressureIntegral right)
        {
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if ((Domain.UnitConverter.HasBridge(left.Unit, right.Unit)) == false)
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var k = Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return left.Value > k;
        }

        public static bool operator >=(PressureIntegral left, PressureIntegral right)
        {
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if ((Domain.UnitConverter.HasBridge(left.Unit, right.Unit)) == false)
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var k = Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return left.Value >= k;
        }

        /// <summary>
        /// The result keeps left's unit, but the two-argument constructor resets the pressure type
        /// to IndividualPress whatever the operands carried. Example: 2 bar minus 50000 Pa gives
        /// 1.5 bar when Transfer yields 0.5.
        /// </summary>
        public static PressureIntegral operator -(PressureIntegral left, PressureIntegral right)
        {
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            if ((Domain.UnitConverter.HasBridge(left.Unit, right.Unit)) == false)
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            var k = Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return new PressureIntegral(left.Value - k, left.Unit);
        }

        /// <summary>
        /// Same checks and unit handling as subtraction, including the reset pressure type.
        /// </summary>
        public static PressureIntegral operator +(PressureIntegral left, PressureIntegral right)
        {
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            if ((Domain.UnitConverter.HasBridge(left.Unit, right.Unit)) == false)
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            var k = Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return new PressureIntegral(left.Value + k, left.Unit);
        }
        #endregion
        #region  Methods

        /// <summary>
        /// Also goes through the two-argument constructor, so the pressure type becomes
        /// IndividualPress; a NaN value stays NaN.
        /// </summary>
        public static PressureIntegral Abs(PressureIntegral value)
        {
            return new PressureIntegral(Math.Abs(value.Value), value.Unit);
        }
        /// <summary>
        /// Any argument that is not a PressureIntegral, null included, sorts as -1. For a
        /// PressureIntegral the &lt; and &gt; operators are used, so empty operands or unbridged
        /// units throw.
        /// </summary>
        public int CompareTo(object value)
        {
            if (value is PressureIntegral)
            {
                var k = (PressureIntegral)value;
                if (this < k)
                    return -1;
                if (this > k)
                    return 1;
                // Reached only when neither strict comparison holds, that is when the converted
                // values are exactly equal.
                return 0;
            }
            return -1;
        }
        public int CompareTo(PressureIntegral value)
        {
            if (this < value)
                return -1;
            if (this > value)
                return 1;
            return 0;
        }
        /// <summary>
        /// Delegates to ==, so it can throw CalculateException for units without a bridge.
        /// </summary>
        public bool Equals(PressureIntegral obj)
        {
            return obj == this;
        }
        public override bool Equals(object obj)
        {
            if (obj is PressureIntegral)
            {
                var k = (PressureIntegral)obj;
                return k == this;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so all values share one hash.
            return 0;
        }
        /// <summary>
        /// A value counts as empty when its number is NaN or its unit reports itself empty; the
        /// pressure type is not checked.
        /// </summary>
        public bool IsEmpty()
        {

            if (double.IsNaN(Value)) return true;
            if (Unit.IsEmpty()) return true;

            return false;
        }
        public static bool IsEmpty(PressureIntegral value)
        {
            return value.IsEmpty();
        }
        public static PressureIntegral Parse(string value, string unit)
        {
            return Parse(value, Domain.Unit.Parse(unit));
        }
        public static PressureIntegral Parse(double value, string unit)
        {
            return new PressureIntegral(value, Domain.Unit.Parse(unit));
        }
        /// <summary>
        /// Null or empty text gives NaN directly. Other text is read with the invariant culture and
        /// NumberStyles.Any, so "1,234.5" becomes 1234.5, and text that fails to parse also becomes
        /// NaN instead of throwing.
        /// </summary>
        public static PressureIntegral Parse(string value, Domain.Unit unit)
        {
            double temp = double.NaN;
            if (string.IsNullOrEmpty(value))
            {
                return new PressureIntegral(double.NaN, unit);
            }
            else
            {
                if (!(double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp)))
                    temp = double.NaN;
                return new PressureIntegral(temp, unit);
            }

        }

        public static PressureIntegral Parse(double value, Domain.Unit unit)
        {
            return new PressureIntegral(value, unit);
        }
        /// <summary>
        /// Formats as the value, a space and the unit. The parameterless form uses the current
        /// culture while Parse reads the invariant culture, so pass CultureInfo.InvariantCulture
        /// when the text will be parsed back.
        /// </summary>
        public override string ToString()
        {
            return this._value.ToString() + " " + this._unit.ToString();
        }
        public string ToString(IFormatProvider provider)
        {
            return this._value.ToString(provider) + " " + this._unit.ToString();
        }
        public string ToString(string format)
        {
            return this._value.ToString(format) + " " + this._unit.ToString();
        }
        public string ToString(string format, IFormatProvider provider)
        {
            return this._value.ToString(format, provider) + " " + this._unit.ToString();
        }
        /// <summary>
        /// Each TryParse overload calls the matching Parse and returns false when the result is
        /// empty; result is assigned either way, so a failed call still hands back the NaN value.
        /// </summary>
        public static bool TryParse(string value, string unit, out PressureIntegral result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;
        }
        public static bool TryParse(double value, string unit, out PressureIntegral result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;
        }
        public static bool TryParse(string value, Domain.Unit unit, out PressureIntegral result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;
        }
        public static bool TryParse(double value, Domain.Unit unit, out PressureIntegral result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;
        }

        /// <summary>
        /// A target outside the pressure unit collection yields Empty. An empty value whose number
        /// is NaN keeps NaN under the new unit, while one that is empty only through its unit is
        /// returned unchanged in its old unit. Otherwise the value is transferred, throwing when no
        /// bridge exists, and the result takes the IndividualPress pressure type.
        /// </summary>
        public PressureIntegral ToUnit(Domain.Unit unit)
        {
            if (Domain.Mechanics.PressureUnitCollection.Units.Contains(unit))
            {
                if (IsEmpty())
                {
                    if (double.IsNaN(Value)) return new PressureIntegral(double.NaN, unit);
                    else return this;
                }

                else
                {
                    if (Domain.UnitConverter.HasBridge(Unit, unit) == false)
                        throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", Unit.ToString(), unit.ToString()));
                    return new PressureIntegral(Domain.UnitConverter.Transfer(Value, Unit, unit), unit);
                }
            }
            else
            {
                return Empty;
            }
        }
        /// <summary>
        /// Static form of ToUnit with the same rules.
        /// </summary>
        public static PressureIntegral ConvertTo(PressureIntegral oldValue, Domain.Unit unit)
        {
            return oldValue.ToUnit(unit);
        }
        #endregion
    }
}
namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// Plain data: a ScaleFunction with input and output bounds, the output unit and the output
    /// digit count; nothing in this struct checks that lower is below upper.
    /// </summary>
    [Serializable]
    public struct ScaleStruct
    {
        public ScaleFunction ScaleFunction;

        public double InputLower;
        public double InputUpper;
        public double OutputLower;
        public double OutputUpper;
        public Domain.Unit OutputUnit;
        public int OutputDigits;
    }



}
namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 滤波模式
    /// </summary>
    [Serializable]
    public enum FilterMode
    {
        /// <summary>
        /// The filter reply gives 1 for first order (GetElectricityFilter); AVERAGE takes 2.
        /// </summary>
        FIRST_ORDER = 1,
        AVERAGE,
    }

    /// <summary>
    /// 滤波结构体
    /// </summary>
    [Serializable]
    public struct FilterStruct
    {


        public FilterMode FilterMode;
        public double FilterCoefficient;
        public double RemoveExtremumLogarithm;
        public double FilterWindowSize;
    }
}
