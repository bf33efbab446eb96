/*
 * Holds a rate of change of relative humidity as a double paired with a unit, and gives it
 * unit-aware comparison, arithmetic, parsing, formatting and conversion. Each binary operator
 * follows the same path. It first rejects empty operands (a NaN number or an empty unit). It then
 * asks UnitConverter.HasBridge whether the two units are related, converts the right operand into
 * the left operand's unit with UnitConverter.Transfer, and works on plain doubles. Unrelated units
 * raise CalculateException. The permitted units come from HumidityChangeRateUnitCollection.Units,
 * which the constructor and both ToUnit methods consult, so a foreign unit yields Unit.unknown or
 * Empty rather than an error.
 */
using System;
using System.Linq;
using System.Globalization;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Humidity
{
    /// <summary>
    /// 相对湿度速度
    /// </summary>
    [Serializable]
    public struct HumidityChangeRate : IPhysicalQuantity, IComparable, IFormattable, IComparable<HumidityChangeRate>, IEquatable<HumidityChangeRate>
    {
        /// <summary>
        /// Raw magnitude expressed in _unit; NaN marks the value as empty, which IsEmpty and every
        /// operator check before doing anything else.
        /// </summary>
        private double _value;
        /// <summary>
        /// When set through the constructor this is either a member of
        /// HumidityChangeRateUnitCollection.Units or Unit.unknown; the Unit setter can store
        /// anything.
        /// </summary>
        private Unit _unit;

        public HumidityChangeRate(double value, [UnitType(typeof(HumidityChangeRateUnit))]Unit unit)
        {
            _value = value;

            // The membership check keeps units of other quantities out: such a unit is swapped for
            // Unit.unknown instead of raising an exception, so a wrong unit is only noticed later
            // through IsEmpty or the operators.
            if (HumidityChangeRateUnitCollection.Units.Contains(unit))
                _unit = unit;
            else
                _unit = Unit.unknown;
        }

        /// <summary>
        /// 相对湿度速值
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            // Stores the number as given, including NaN, which makes IsEmpty return true for this
            // instance.
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// 相对湿度速的单位
        /// </summary>
        [UnitType(typeof(HumidityChangeRateUnit))]
        public Unit Unit
        {
            get
            {
                return _unit;
            }
            // Unlike the constructor, this setter does not check the unit against
            // HumidityChangeRateUnitCollection.Units.
            set
            {
                _unit = value;
            }
        }

        /// <summary>
        /// 返回一个空对象
        /// </summary>
        public static HumidityChangeRate Empty
        {
            get
            {
                // NaN alone is enough for IsEmpty to return true, whatever Unit.unknown reports
                // about itself.
                return new HumidityChangeRate(double.NaN, Unit.unknown);
            }
        }

        #region Dyadic Comparison left!=right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator !=(HumidityChangeRate left, HumidityChangeRate right)
        {
            // Because == returns false when either side is empty, != returns true for any empty
            // operand instead of throwing as the ordering operators do.
            return !(left == right);
        }

        #endregion

        #region Dyadic Comparison left<right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator <(HumidityChangeRate left, HumidityChangeRate right)
        {
            // Both emptiness checks run before the bridge test, so an empty operand is reported as
            // illegal rather than as a unit mismatch.
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                // Right is converted into left's unit, never the reverse, so the comparison
                // happens on left's scale.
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
        public static bool operator <=(HumidityChangeRate left, HumidityChangeRate right)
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
        public static bool operator ==(HumidityChangeRate left, HumidityChangeRate right)
        {
            // Empty operands give false here rather than the exception the ordering operators
            // raise.
            if (left.IsEmpty()) return false;
            if (right.IsEmpty()) return false;

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                // Equality allows an absolute tolerance of 0.000001 measured in left's unit: 1.0
                // and 1.0000005 compare equal, while 1.0 and 1.000002 do not.
                return Math.Abs(left._value - value2) < 0.000001;
            }
            else
            {
                // Unrelated units still throw here, so == itself can raise CalculateException;
                // Equals(object) tests the bridge first and returns false instead.
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            }
        }

        #endregion

        #region Dyadic Comparison left>right

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public static bool operator >(HumidityChangeRate left, HumidityChangeRate right)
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
        public static bool operator >=(HumidityChangeRate left, HumidityChangeRate right)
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
        public static HumidityChangeRate operator -(HumidityChangeRate left, HumidityChangeRate right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                // The result keeps left's unit and right contributes only its converted magnitude,
                // so swapping operands can change the unit of the result.
                return new HumidityChangeRate(left.Value - value2, left.Unit);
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
        public static HumidityChangeRate operator +(HumidityChangeRate left, HumidityChangeRate right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            if (UnitConverter.HasBridge(left.Unit, right.Unit))
            {
                double value2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

                // Addition follows the same rule as subtraction: the sum is expressed in left's
                // unit.
                return new HumidityChangeRate(left.Value + value2, left.Unit);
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
        public static HumidityChangeRate Abs(HumidityChangeRate value)
        {
            // Only the magnitude changes and no check is made. An empty input comes back still
            // empty, because Math.Abs(NaN) is NaN.
            return new HumidityChangeRate(Math.Abs(value.Value), value.Unit);
        }

        #endregion

        #region IComparable 成员

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public int CompareTo(Object value)
        {
            if (value is HumidityChangeRate)
            {
                HumidityChangeRate c = (HumidityChangeRate)value;
                // Relies on the strict < and > operators, so 0 means no exact difference after
                // conversion, unlike == which allows a tolerance. Empty or unrelated operands make
                // those operators throw CalculateException.
                if (this < c)
                    return -1;
                if (this > c)
                    return 1;
                return 0;
            }
            else
            {
                // Any argument that is not a HumidityChangeRate, null included, makes this
                // instance report itself as the smaller one.
                return -1;
            }
        }

        #endregion

        #region IComparable<HumidityChangeRate> 成员

        /// <summary>
        /// 比较值的大小
        /// </summary>
        public int CompareTo(HumidityChangeRate value)
        {
            if (this < value)
                return -1;
            if (this > value)
                return 1;
            return 0;
        }

        #endregion

        #region IEquatable<HumidityChangeRate> 成员

        /// <summary>
        /// 检查两个对象是否相等
        /// </summary>
        public bool Equals(HumidityChangeRate obj)
        {
            // Boxes the argument and defers to Equals(object), so both overloads share one set of
            // rules.
            return Equals((object)obj);
        }

        #endregion

        #region Object equivalence

        /// <summary>
        /// 检查两个对象是否相等
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is HumidityChangeRate)
            {
                HumidityChangeRate c = (HumidityChangeRate)obj;
                // Empty operands and unrelated units are screened out first, so Equals returns
                // false in every case where == would either return false or throw.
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
            // Equality converts between units and allows a tolerance, so only a constant hash
            // stays consistent with Equals for every pair of equal values.
            return 0;
        }

        #endregion

        #region IsEmpty

        /// <summary>
        /// 检查对象是否是一个空对象
        /// </summary>
        public bool IsEmpty()
        {
            // Either condition alone makes the value empty: a NaN number, or a unit that reports
            // itself empty.
            return (double.IsNaN(this.Value) || this.Unit.IsEmpty());
        }

        /// <summary>
        /// 检查对象是否是一个空对象
        /// </summary>
        public static bool IsEmpty(HumidityChangeRate value)
        {
            return value.IsEmpty();
        }

        #endregion

        #region Parse

        #region Parse(string value)

        /// <summary>
        /// 把字符串转换成对象
        /// </summary>
        public static HumidityChangeRate Parse(string value, string unit)
        {
            // Resolves the unit text with Unit.Parse, then reuses the string-and-Unit overload
            // below.
            return Parse(value, Unit.Parse(unit));
        }

        /// <summary>
        /// 把浮点转换成对象
        /// </summary>
        public static HumidityChangeRate Parse(double value, string unit)
        {
            return new HumidityChangeRate(value, Unit.Parse(unit));
        }

        /// <summary>
        /// 把字符串转换成对象
        /// </summary>
        public static HumidityChangeRate Parse(string value, Unit unit)
        {
            double _value = double.NaN;
            // Null or empty text gives an empty value with NaN but keeps the requested unit,
            // instead of throwing.
            if (string.IsNullOrEmpty(value)) return new HumidityChangeRate(double.NaN, unit);

            // Parsing uses the invariant culture with NumberStyles.Any, so '.' is the decimal
            // point and ',' a group separator: '1,234.5' reads as 1234.5 and '1,5' as 15.
            // Unparseable text becomes NaN instead of raising an exception.
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out _value))
            {
                _value = double.NaN;
            }

            return new HumidityChangeRate(_value, unit);
        }

        /// <summary>
        /// 把浮点转换成对象
        /// </summary>
        public static HumidityChangeRate Parse(double value, Unit unit)
        {
            return new HumidityChangeRate(value, unit);
        }

        #endregion

        #endregion

        #region ToString

        /// <summary>
        /// 转换成字符串
        /// </summary>
        public override string ToString()
        {
            // Formats the number with the current culture while Parse reads invariant-culture
            // text; the provider overloads let callers choose the culture explicitly.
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
        public static bool TryParse(string value, string unit, out HumidityChangeRate result)
        {
            // result is assigned even on failure, when it holds the empty value from Parse. False
            // covers null or unparseable text and a unit that ends up empty.
            result = Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 尝试解析获得一个值
        /// </summary>
        public static bool TryParse(double value, string unit, out HumidityChangeRate result)
        {
            // For a numeric input, false can come only from a NaN value or from a unit that ends
            // up empty.
            result = Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 尝试解析获得一个值
        /// </summary>
        public static bool TryParse(string value, Unit unit, out HumidityChangeRate result)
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
        public static bool TryParse(double value, Unit unit, out HumidityChangeRate result)
        {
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
        public HumidityChangeRate ToUnit(Unit unit)
        {
            // A target outside the humidity-change-rate units returns Empty without looking at the
            // current value.
            if (HumidityChangeRateUnitCollection.Units.Contains(unit))
            {
                #region

                // Empty values are not converted. A NaN value is relabelled with the target unit,
                // while a value whose emptiness comes from its unit is returned unchanged.
                if (this.IsEmpty())
                {
                    if (double.IsNaN(this.Value))
                        return new HumidityChangeRate(double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    if (UnitConverter.HasBridge(this.Unit, unit))
                    {
                        // Converts with UnitConverter.Transfer, the same conversion the operators
                        // apply to their right operand.
                        return new HumidityChangeRate(UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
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
        public HumidityChangeRate ToUnit_Span(Unit unit)
        {
            if (HumidityChangeRateUnitCollection.Units.Contains(unit))
            {
                #region

                if (this.IsEmpty())
                {
                    if (double.IsNaN(this.Value))
                        return new HumidityChangeRate(double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    if (UnitConverter.HasBridge(this.Unit, unit))
                    {
                        // Differs from ToUnit only in calling Transfer_Span instead of Transfer;
                        // every guard and exception is the same.
                        return new HumidityChangeRate(UnitConverter.Transfer_Span(this.Value, this.Unit, unit), unit);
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
        public static HumidityChangeRate ConvertTo(HumidityChangeRate oldValue, Unit unit)
        {
            // Static wrapper around ToUnit with identical results and exceptions.
            return oldValue.ToUnit(unit);
        }

        #endregion
    }
}
