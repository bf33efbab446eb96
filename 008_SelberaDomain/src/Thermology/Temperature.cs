/*
 * Models a temperature as a value-plus-unit struct, adds a lower/upper range built on it, and
 * defines the temperature units together with the collection that decides which units count as
 * temperatures. Temperature operators reject empty operands, check UnitConverter.HasBridge,
 * convert the right operand into the left operand's unit, and then compare or compute on doubles.
 * TemperatureRange stores two doubles and one unit and rebuilds Temperature values through Lower
 * and Upper, so its equality, containment and conversion all run through Temperature's operators
 * and ToUnit. TemperatureUnitCollection.Units is loaded from an XML resource on first access and
 * is read by the Temperature constructor, both ToUnit methods and the TemperatureUnit lookups.
 */
using System;
using System.Linq;
using System.Globalization;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Thermology
{
    # region Temperature

    /// <summary>
    /// 温度
    /// </summary>
    [Serializable]
    public struct Temperature : IPhysicalQuantity, IComparable, IFormattable, IComparable<Temperature>, IEquatable<Temperature>
    {
        /// <summary>
        /// Magnitude on the scale of _unit; NaN marks an empty temperature.
        /// </summary>
        private double _value;
        /// <summary>
        /// Holds a temperature unit or Unit.unknown when set through the constructor; the Unit
        /// setter bypasses that check.
        /// </summary>
        private Unit _unit;

        public Temperature(double value, [UnitType(typeof(TemperatureUnit))]Unit unit)
        {
            _value = value;

            // The first Temperature ever constructed reaches TemperatureUnitCollection.Units,
            // which loads the unit list from its XML resource on that call.
            if (TemperatureUnitCollection.Units.Contains(unit))
                _unit = unit;
            else
                _unit = Unit.unknown;
        }

        /// <summary>
        /// 温度值
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            // Setting NaN here makes the instance empty, and every ordering operator will then
            // throw for it.
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// 温度的单位
        /// </summary>
        [UnitType(typeof(TemperatureUnit))]
        public Unit Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }

        /// <summary>
        /// 返回一个空对象
        /// </summary>
        public static Temperature Empty
        {
            get
            {
                // A NaN value makes this empty regardless of how Unit.unknown reports itself.
                return new Temperature(double.NaN, Unit.unknown);
            }
        }

        #region Dyadic Comparison left!=right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator !=(Temperature left, Temperature right)
        {
            // Inherits the == rules: the result is true whenever either side is empty, and
            // CalculateException is thrown for unrelated units.
            return !(left == right);
        }

        #endregion

        #region Dyadic Comparison left<right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator <(Temperature left, Temperature right)
        {
            // The message embeds ToString of the offending operand, so the culture-dependent
            // number text appears in the exception.
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                // Only right is converted, into left's unit, so operands in different units are
                // never compared by their raw numbers.
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                return left.Value < value2;
            }
            else
            {
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            }
        }

        #endregion

        #region Dyadic Comparison left<=right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator <=(Temperature left, Temperature right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                return left.Value <= value2;
            }
            else
            {
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            }
        }

        #endregion

        #region Dyadic Comparison left==right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator ==(Temperature left, Temperature right)
        {
            if (left.IsEmpty()) return false;
            if (right.IsEmpty()) return false;

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                // The 0.000001 tolerance is measured in left's unit. When the two units differ in
                // size, the same pair of temperatures can be equal in one operand order and
                // unequal in the other.
                return Math.Abs(left._value - value2) < 0.000001;
            }
            else
            {
                // Equals(object) checks the bridge first, so callers that must not throw should
                // use Equals rather than ==.
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            }
        }

        #endregion

        #region Dyadic Comparison left>right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator >(Temperature left, Temperature right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                return left.Value > value2;
            }
            else
            {
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            }
        }

        #endregion

        #region Dyadic Comparison left>=right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator >=(Temperature left, Temperature right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                return left.Value >= value2;
            }
            else
            {
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            }
        }

        #endregion

        #region Dyadic Operations lef-right

        /// <summary>
        /// 相减
        /// </summary>
        public static Temperature operator -(Temperature left, Temperature right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                // The difference is expressed in left's unit, using the scale conversion of
                // Transfer on right rather than the span conversion offered by ToUnit_Span.
                return new Temperature(left.Value - value2, left.Unit);
            }
            else
            {
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));
            }
        }

        #endregion

        #region Dyadic Operations left+right

        /// <summary>
        /// 相加
        /// </summary>
        public static Temperature operator +(Temperature left, Temperature right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                // The sum lands in left's unit; a right operand in a different unit is first
                // converted with Transfer, the same conversion ToUnit uses.
                return new Temperature(left.Value + value2, left.Unit);
            }
            else
            {
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));
            }
        }

        #endregion

        #region Abs

        /// <summary>
        /// 计算绝对值
        /// </summary>
        public static Temperature Abs(Temperature value)
        {
            // Takes the absolute number in the current unit without any conversion, so -10 ℃
            // becomes 10 ℃. The result therefore depends on where the unit's scale puts zero.
            return new Temperature(Math.Abs(value.Value), value.Unit);
        }

        #endregion

        #region IComparable 成员

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public int CompareTo(Object value)
        {
            if (value is Temperature)
            {
                Temperature c = (Temperature)value;
                // Delegates to < and >, which throw on empty or unrelated temperatures, so
                // CompareTo throws for them rather than placing them in an order.
                if (this < c)
                    return -1;
                if (this > c)
                    return 1;
                return 0;
            }
            else
            {
                // Any argument that is not a Temperature, null included, makes this instance
                // report itself as the smaller one.
                return -1;
            }
        }

        #endregion

        #region IComparable<Temperature> 成员

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public int CompareTo(Temperature value)
        {
            // The comparison is exact after conversion: it returns 0 only when neither operator
            // finds a strict difference, so two values within the tolerance of == can still
            // compare as -1 or 1.
            if (this < value)
                return -1;
            if (this > value)
                return 1;
            return 0;
        }

        #endregion

        #region IEquatable<Temperature> 成员

        /// <summary>
        /// 检查两个对象是否相等
        /// </summary>
        public bool Equals(Temperature obj)
        {
            // Boxes the argument and routes through Equals(object), so both overloads agree.
            return Equals((object)obj);
        }

        #endregion

        #region Object equivalence

        /// <summary>
        /// 检查两个对象是否相等
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is Temperature)
            {
                Temperature c = (Temperature)obj;
                // The bridge is tested before == so that unrelated units give false instead of the
                // CalculateException that == would throw.
                if (c.IsEmpty() || this.IsEmpty() || !UnitConverter.HasBridge(c.Unit, this.Unit)) return false;
                return (c == this);
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Hash

        /// <summary>
        /// 获取哈希码
        /// </summary>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so all values share one hash code.
            return 0;
        }

        #endregion

        #region IsEmpty

        /// <summary>
        /// 检查对象是否是一个空对象
        /// </summary>
        public bool IsEmpty()
        {
            // Empty means a NaN number or a unit that reports itself empty; ToUnit, the operators
            // and TemperatureRange all branch on this.
            return (double.IsNaN(this.Value) || this.Unit.IsEmpty());
        }

        /// <summary>
        /// 检查对象是否是一个空对象
        /// </summary>
        public static bool IsEmpty(Temperature value)
        {
            return value.IsEmpty();
        }

        #endregion

        #region Parse

        #region Parse(string value)

        /// <summary>
        /// 把字符串转换成对象
        /// </summary>
        public static Temperature Parse(string value, string unit)
        {
            // Resolves the unit text first, then reuses the string-and-Unit overload.
            return Parse(value, Unit.Parse(unit));
        }

        /// <summary>
        /// 把浮点转换成对象
        /// </summary>
        public static Temperature Parse(double value, string unit)
        {
            return new Temperature(value, Unit.Parse(unit));
        }

        /// <summary>
        /// 把字符串转换成对象
        /// </summary>
        public static Temperature Parse(string value, Unit unit)
        {
            double _value = double.NaN;
            // Null or empty text yields NaN with the requested unit; the constructor still drops
            // that unit to Unit.unknown if it is not a temperature unit.
            if (string.IsNullOrEmpty(value)) return new Temperature(double.NaN, unit);

            // Uses the invariant culture and NumberStyles.Any, so '-12.5' gives -12.5 on any
            // machine. Text that fails to parse becomes NaN rather than an exception.
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out _value))
            {
                _value = double.NaN;
            }

            return new Temperature(_value, unit);
        }

        /// <summary>
        /// 把浮点转换成对象
        /// </summary>
        public static Temperature Parse(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }

        #endregion

        #endregion

        #region ToString

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public override string ToString()
        {
            // The number uses the current culture and is joined to the unit's text by one space.
            return _value.ToString() + " " + _unit.ToString();
        }

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            return _value.ToString(provider) + " " + _unit.ToString();
        }

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public string ToString(string format)
        {
            return _value.ToString(format) + " " + _unit.ToString();
        }

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider) + " " + _unit.ToString();
        }

        #endregion

        #region TryParse

        /// <summary>
        /// 尝试解析获得一个值
        /// </summary>
        public static bool TryParse(string value, string unit, out Temperature result)
        {
            // The out value is filled in both cases; false means Parse produced an empty
            // Temperature.
            result = Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 尝试解析获得一个值
        /// </summary>
        public static bool TryParse(double value, string unit, out Temperature result)
        {
            result = Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 尝试解析获得一个值
        /// </summary>
        public static bool TryParse(string value, Unit unit, out Temperature result)
        {
            result = Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 尝试解析获得一个值
        /// </summary>
        public static bool TryParse(double value, Unit unit, out Temperature result)
        {
            // For a numeric input, failure can only come from NaN or from a unit that ends up
            // empty.
            result = Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        #endregion

        #region ToUnit

        /// <summary>
        /// 转换单位
        /// </summary>
        public Temperature ToUnit(Unit unit)
        {
            // A target unit outside the temperature collection gives Empty rather than an
            // exception; only a temperature unit with no bridge throws below.
            if (TemperatureUnitCollection.Units.Contains(unit))
            {
                #region

                if (this.IsEmpty())
                {
                    // A NaN value is carried over to the target unit. An empty unit with a real
                    // number is returned unchanged, because there is nothing to convert from.
                    if (double.IsNaN(this.Value))
                        return new Temperature(double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    if (UnitConverter.HasBridge(this.Unit, unit))
                    {
                        // Scale conversion: the number is re-expressed as the same point on the
                        // target scale, which the remarks on ToUnit_Span contrast with span
                        // conversion.
                        return new Temperature(UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
                    }
                    else
                    {
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
                    }
                }
                #endregion
            }
            else
            {
                return Empty;
            }
        }

        /// <summary>
        /// 以跨度值的方式转换单位
        /// <remarks>有些物理量单位的起点刻度不相同，但在计算时是以跨度值来计算的，如温度</remarks>
        /// <remarks>当转换单位时，如用刻度值来转换时起点值不相同，瞬间会有变化，如0℃时换成华氏是32度，而零下是负数等，如果AB两种材料的参数以这样的方式转换单位，
        /// 将会在计算和判断时出现难以解决的错误，因此引入跨度值的方式转换单位，效果如下：
        /// 以跨度值换算单位时，在0℃转换为华氏32度后，继续使用跨度值换算单位，华氏33度就相当于为1摄氏度，此时单位为华氏的跨度值，而不是度。因此升摄氏度时对应的是华氏的度，而不是华氏度。
        /// 以刻度值换算单位时，在0℃转换为华氏32度后，继续使用刻度值换算单位，华氏33度就相当于为0℃，此时单位均为摄氏和华氏的刻度值。因此升摄氏度时，对应的华氏度也会升高。
        /// 此方式仅适合于那些单位的起点刻度不相同的物理量上。
        /// <remarks>
        public Temperature ToUnit_Span(Unit unit)
        {
            if (TemperatureUnitCollection.Units.Contains(unit))
            {
                #region

                if (this.IsEmpty())
                {
                    if (double.IsNaN(this.Value))
                        return new Temperature(double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    if (UnitConverter.HasBridge(this.Unit, unit))
                    {
                        // Span conversion through Transfer_Span, for values that are differences
                        // rather than points on a scale; the checks around it match ToUnit.
                        return new Temperature(UnitConverter.Transfer_Span(this.Value, this.Unit, unit), unit);
                    }
                    else
                    {
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
                    }
                }
                #endregion
            }
            else
            {
                return Empty;
            }
        }

        #endregion

        #region ConvertTo

        /// <summary>
        /// 转换单位，此方法用于支持internal XAML:ValueSerializerAttribute
        /// </summary>
        public static Temperature ConvertTo(Temperature oldValue, Unit unit)
        {
            // Same result and exceptions as calling ToUnit on oldValue.
            return oldValue.ToUnit(unit);
        }

        #endregion
    }

    # endregion

    # region Temperature Range

    /// <summary>
    /// 表示一个温度范围值
    /// </summary>
    [Serializable]
    public struct TemperatureRange : IPhysicalQuantityRange, IFormattable, IEquatable<TemperatureRange>
    {
        /// <summary>
        /// The range keeps raw doubles and one shared unit; Lower and Upper rebuild Temperature
        /// values from them on every access.
        /// </summary>
        private double _upperValue;
        private double _lowerValue;
        private Unit _unit;

        /// <summary>
        /// Stores all three arguments unchecked: neither the order of down and up nor the unit is
        /// validated here. Lower and Upper later pass the unit through the Temperature constructor,
        /// which replaces a non-temperature unit with Unit.unknown.
        /// </summary>
        public TemperatureRange(double down, double up, [UnitType(typeof(TemperatureUnit))]Unit unit)
        {
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }

        public TemperatureRange(Temperature down, Temperature up)
        {
            // Same unit on both ends: the numbers are copied directly with no conversion.
            if (down.Unit == up.Unit)
            {
                _lowerValue = down.Value;
                _upperValue = up.Value;
                _unit = up.Unit;
            }
            else
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit))
                {
                    // Related units: up is converted into down's unit, so the range takes down's
                    // unit, for example down in ℃ and up in K give a range stored in ℃.
                    Temperature p = up.ToUnit(down.Unit);
                    _lowerValue = down.Value;
                    _upperValue = p.Value;
                    _unit = p.Unit;
                }
                else
                {
                    // Unrelated units produce an empty range rather than an exception.
                    _lowerValue = double.NaN;
                    _upperValue = double.NaN;
                    _unit = Unit.unknown;
                }
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public double UpperValue
        {
            get
            {
                return _upperValue;
            }
            // The setters write the raw fields and enforce no ordering between the lower and upper
            // value.
            set
            {
                _upperValue = value;
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public double LowerValue
        {
            get
            {
                return _lowerValue;
            }
            set
            {
                _lowerValue = value;
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [UnitType(typeof(TemperatureUnit))]
        public Unit Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public Temperature Upper
        {
            // A new Temperature is built on each read, so Upper keeps _unit only if it is a
            // temperature unit; otherwise its unit becomes Unit.unknown.
            get
            {
                return new Temperature(_upperValue, _unit);
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public Temperature Lower
        {
            get
            {
                return new Temperature(_lowerValue, _unit);
            }
        }

        /// <summary>
        /// 返回一个空对象
        /// </summary>
        public static TemperatureRange Empty
        {
            get
            {
                return new TemperatureRange(double.NaN, double.NaN, Unit.unknown);
            }
        }

        #region Dyadic Comparison

        /// <summary>
        /// 比较两个范围是否相等
        /// </summary>
        public static bool operator ==(TemperatureRange r1, TemperatureRange r2)
        {
            // Uses Temperature ==, so a range with any empty end is never equal to another, and
            // unrelated units throw CalculateException. Each end is compared with the 0.000001
            // tolerance in the left range's unit.
            return ((r1.Lower == r2.Lower) && (r1.Upper == r2.Upper));
        }

        /// <summary>
        /// 比较两个范围是否不相等
        /// </summary>
        public static bool operator !=(TemperatureRange r1, TemperatureRange r2)
        {
            // Plain negation of the == expression, so any empty end makes two ranges unequal, and
            // unrelated units still throw.
            return !((r1.Lower == r2.Lower) && (r1.Upper == r2.Upper));
        }

        #endregion

        #region Contains

        /// <summary>
        /// 包含范围值
        /// </summary>
        public bool Contains(TemperatureRange r)
        {
            // Inclusive at both ends: (0～100) contains (0～100) and (10～20) but not (-5～20).
            // Temperature's <= and >= throw for empty ends or unrelated units.
            return (Lower <= r.Lower) && (Upper >= r.Upper);
        }

        /// <summary>
        /// 包含范围值
        /// </summary>
        public bool Contains(Temperature p)
        {
            // The point test is inclusive: for (-10～30), both -10 and 30 are contained but 30.5 is
            // not. If the lower value exceeds the upper, no point passes both tests.
            return (Lower <= p) && (Upper >= p);
        }

        #endregion

        #region Span

        public double GetSpan()
        {
            // Empty ranges, including (0～0), report a span of 0.
            if (this.IsEmpty()) return 0;

            // Uses the absolute difference, so the order of the ends does not matter: (-10～30) and
            // (30～-10) both give 40 in the range's own unit.
            return Math.Abs(Upper.Value - Lower.Value);
        }

        #endregion

        #region IsDoubleEdge

        public bool IsDoubleRange()
        {
            // True only when the range strictly straddles zero: (-5～5) qualifies, while (0～5) and
            // (-5～0) do not. The test uses the numbers in the current unit, so converting units
            // can change the answer, and NaN ends give false.
            return (Upper.Value > 0) && (Lower.Value < 0);
        }

        #endregion

        #region IEquatable<TemperatureRange> 成员

        /// <summary>
        /// 检查两个对象是否相等
        /// </summary>
        public bool Equals(TemperatureRange obj)
        {
            return Equals((object)obj);
        }

        #endregion

        #region Object equivalence

        /// <summary>
        /// 检查两个对象是否相等
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is TemperatureRange)
            {
                TemperatureRange c = (TemperatureRange)obj;
                // Temperature.Equals returns false instead of throwing, so unlike == this never
                // raises for empty ends or unrelated units.
                bool v = Lower.Equals(c.Lower) && Upper.Equals(c.Upper);
                return v;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Hash

        /// <summary>
        /// 获取哈希码
        /// </summary>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so all ranges share one hash code.
            return 0;
        }

        #endregion

        #region IsEmpty

        /// <summary>
        /// 检查对象是否是一个空对象
        /// </summary>
        public bool IsEmpty()
        {
            // Besides NaN ends or an empty unit, a range whose two ends are both exactly 0 also
            // counts as empty, so (0～0) ℃ behaves like Empty everywhere IsEmpty is consulted.
            return (Lower.IsEmpty() || Upper.IsEmpty())
                || (_lowerValue == _upperValue && _lowerValue == 0);
        }

        /// <summary>
        /// 检查对象是否是一个空对象
        /// </summary>
        public static bool IsEmpty(TemperatureRange range)
        {
            return range.IsEmpty();
        }

        #endregion

        #region ToString

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public override string ToString()
        {
            // Empty ranges, including any with a NaN end, return an empty string before
            // formatting. Otherwise the text is '(lower～upper)' immediately followed by the unit's
            // text, with no space between.
            if (this.IsEmpty()) return string.Empty;

            return string.Format("({0}～{1}){2}", _lowerValue == double.NaN ? "?" : _lowerValue.ToString(), _upperValue == double.NaN ? "?" : _upperValue.ToString(), _unit);
        }

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            if (this.IsEmpty()) return string.Empty;

            // The provider formats both ends; the unit text does not use it.
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(provider), _upperValue.ToString(provider), _unit);
        }

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public string ToString(string format)
        {
            if (this.IsEmpty()) return string.Empty;

            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format), _upperValue.ToString(format), _unit);
        }

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            if (this.IsEmpty()) return string.Empty;

            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format, provider), _upperValue.ToString(format, provider), _unit);
        }

        #endregion

        #region ToUnit

        /// <summary>
        /// 转换单位
        /// </summary>
        public TemperatureRange ToUnit(Unit unit)
        {
            if (TemperatureUnitCollection.Units.Contains(unit))
            {
                #region

                if (this.IsEmpty())
                {
                    // An empty range comes back as is and keeps its original unit, unlike
                    // Temperature.ToUnit, which relabels a NaN value with the target unit.
                    return this;
                }
                else
                {
                    // Only Upper's unit is tested, because both ends share _unit.
                    if (UnitConverter.HasBridge(this.Upper.Unit, unit))
                    {
                        // Each end is converted separately with scale conversion, and the pair is
                        // rebuilt through the Temperature constructor, which then takes its
                        // same-unit path.
                        return new TemperatureRange(this.Lower.ToUnit(unit), this.Upper.ToUnit(unit));
                    }
                    else
                    {
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Upper.Unit.ToString(), unit.ToString()));
                    }
                }
                #endregion
            }
            else
            {
                return Empty;
            }
        }

        #endregion

        #region ConvertTo

        /// <summary>
        /// 转换单位，此方法用于支持internal XAML:ValueSerializerAttribute
        /// </summary>
        public static TemperatureRange ConvertTo(TemperatureRange range, Unit unit)
        {
            // Wraps ToUnit with the same results and exceptions.
            return range.ToUnit(unit);
        }

        #endregion
    }

    #endregion

    # region TemperatureUnit

    /// <summary>
    /// 温度单位
    /// </summary>
    [Serializable]
    public static class TemperatureUnit
    {
        /// <summary>
        /// Cached Unit.unknown returned by every failed lookup; TryParse detects failure by
        /// comparing against it.
        /// </summary>
        private static readonly Unit _unknown;

        private static Unit _K;
        private static Unit _C;
        private static Unit _F;
        private static Unit _R;
        private static Unit _Re;
        private static Unit _mK;

        /// <summary>
        /// Builds each temperature unit once from its symbol text via Unit.Parse; these instances
        /// are what the K, C, F, R, Re and mK properties return.
        /// </summary>
        static TemperatureUnit()
        {
            _K = Unit.Parse("K");
            _C = Unit.Parse("℃");
            _F = Unit.Parse("℉");
            _R = Unit.Parse("°R");
            _Re = Unit.Parse("°Re");
            _mK = Unit.Parse("mK");
            _unknown = Unit.unknown;
        }

        /// <summary>
        /// 未知的
        /// </summary>
        public static Unit unknown
        {
            get
            {
                return _unknown;
            }
        }

        /// <summary>
        /// 温度单位(K)
        /// <para>绝对温度，国际单位制中的7个基本单位之一.</para>
        /// <para>1mK等于热力学温标中冰点的1/273.16</para>
        /// </summary>
        public static Unit K
        {
            get
            {
                return _K;
            }
        }

        /// <summary>
        /// 温度单位(℃)
        /// <para>摄氏度，1mK 等于某种物质（例如0.006 6 mol水）的水三相点与该物质的冰点在热力学温标中差的1/273.16</para>
        /// </summary>
        public static Unit C
        {
            get
            {
                return _C;
            }
        }

        /// <summary>
        /// 温度单位(℉)
        /// <para>华氏度，1mK 等于水银柱上水的沸点和冰点之间体积的1/180</para>
        /// </summary>
        public static Unit F
        {
            get
            {
                return _F;
            }
        }

        /// <summary>
        /// 温度单位(°R)
        /// <para>华氏热度</para>
        /// </summary>
        public static Unit R
        {
            get
            {
                return _R;
            }
        }

        /// <summary>
        /// 温度单位(°Re)
        /// <para>列氏温度</para>
        /// </summary>
        public static Unit Re
        {
            get
            {
                return _Re;
            }
        }

        /// <summary>
        /// 温度单位(mK)
        /// <para>1mK等于热力学温标中冰点的1/273.16</para>
        /// </summary>
        public static Unit mK
        {
            get
            {
                return _mK;
            }
        }

        /// <summary>
        /// 根据名称获得相应单位
        /// </summary>
        public static Unit Parse(string name)
        {
            // Returns the first unit in UnitsArray whose Contains accepts the name, so if two
            // units match the same text, the array order decides which one wins.
            foreach (Unit u in TemperatureUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name)) return u;
            }

            // No match gives Unit.unknown rather than null or an exception.
            return _unknown;
        }

        /// <summary>
        /// 根据ID获得相应单位
        /// </summary>
        public static Unit Parse(int id)
        {
            // ID lookup walks the same array in the same order as the name lookup.
            foreach (Unit u in TemperatureUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(id)) return u;
            }

            return _unknown;
        }

        /// <summary>
        /// 根据名称获得相应单位
        /// </summary>
        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);

            // Success means the lookup returned something other than the unknown unit, compared
            // with Unit's != operator.
            return (result != unknown);
        }

        /// <summary>
        /// 根据ID获得相应单位
        /// </summary>
        public static bool TryParse(int id, out Unit result)
        {
            result = Parse(id);

            return (result != unknown);
        }

        /// <summary>
        /// 检查字符串是否是单位
        /// </summary>
        public static bool IsUnit(string unit)
        {
            return IsUnit(Parse(unit));
        }

        /// <summary>
        /// 检查id是否是单位
        /// </summary>
        public static bool IsUnit(int id)
        {
            return IsUnit(Parse(id));
        }

        /// <summary>
        /// 检查对象是否是单位
        /// </summary>
        public static bool IsUnit(Unit unit)
        {
            // Requires both that the Unit reports itself valid and that the temperature collection
            // holds it, so a valid unit of another quantity returns false.
            if (unit.IsUnit())
            {
                if (TemperatureUnitCollection.Units.Contains(unit))
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }
    }

    #endregion

    # region TemperatureUnitCollection

    [Serializable]
    public class TemperatureUnitCollection : DomainUnitCollectionBase
    {
        /// <summary>
        /// Shared instance, created the first time Units is read.
        /// </summary>
        private static TemperatureUnitCollection _Units;

        /// <summary>
        /// Private, so Units is the only way to obtain an instance; the unit list comes from the
        /// TemperatureUnit XML resource through LoadXml.
        /// </summary>
        private TemperatureUnitCollection()
        {
            LoadXml(Properties.Resources.TemperatureUnit);
        }

        public static TemperatureUnitCollection Units
        {
            get
            {
                // Created on first access and reused afterwards; later Temperature constructions,
                // ToUnit calls and TemperatureUnit lookups all read this same instance.
                if (_Units == null)
                {
                    _Units = new TemperatureUnitCollection();
                }

                return _Units;
            }
        }
    }

    #endregion
}
