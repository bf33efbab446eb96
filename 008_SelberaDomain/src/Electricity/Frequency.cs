#region

using System;
using Selbera.Exceptions.Domain;

#endregion

namespace Selbera.Domain.Electricity
{
    ///<summary>
    ///频率值
    ///</summary>
    [Serializable]
    public struct Frequency : IPhysicalQuantity, IComparable, IFormattable, IComparable<Frequency>, IEquatable<Frequency>
    {
        /// <summary>
        /// A value counts as empty when Value is NaN or Unit is empty. Every comparison and
        /// arithmetic operator below throws CalculateException on an empty operand instead of
        /// returning false.
        /// </summary>
        private Double _value;
        private Unit _unit;


        /// <summary>
        /// Units outside FrequencyUnitCollection are replaced by Unit.unknown, so a current unit
        /// never survives construction. The Unit setter below stores whatever it is given without
        /// this check.
        /// </summary>
        public Frequency(Double value, Unit unit)
        {
            _value = value;
            if (FrequencyUnitCollection.Units.Contains(unit))
                _unit = unit;
            else
                _unit = Unit.unknown;
        }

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

        ///<summary>
        ///表示不可变的值，它表示不存在的 Frequency 对象。此字段为只读。
        ///</summary>
        ///<returns>一个不可变的值，它表示不存在的 Frequency 对象。</returns>
        public static Frequency Empty
        {
            // The NaN value makes this empty whatever the unit, so comparing or adding it throws.
            get { return new Frequency(Double.NaN, Unit.unknown); }
        }

        ///<summary>
        /// 判断不等。的时候抛出异常
        ///</summary>
        ///<param name="left">要比较的第一个值</param>
        ///<param name="right">要比较的第二个值</param>
        ///<returns>如果 left 不等于 right，则为 true；否则为 false。</returns>
        public static bool operator !=(Frequency left, Frequency right)
        {
            // Goes through ==, so it throws on the same empty or unbridged operands and uses the
            // same tolerance.
            return !(left == right);
        }

        ///<summary>
        /// 判断小于。的时候抛出异常
        ///</summary>
        ///<param name="left">要比较的第一个值</param>
        ///<param name="right">要比较的第二个值</param>
        ///<returns>如果 left 小于 right，则为 true；否则为 false。</returns>
        public static bool operator <(Frequency left, Frequency right)
        {
            // Both operands must be non-empty and bridged. right is converted into left's unit, so
            // the comparison is made on left's scale. No tolerance applies here: 1.0000001 is
            // greater than 1 in the same unit, yet the two are equal under ==.
            if (left.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left));
            if (right.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left, right));
            Double cnvs_value = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value < cnvs_value;
        }

        ///<summary>
        /// 判断小于等于。的时候抛出异常
        ///</summary>
        ///<param name="left">要比较的第一个值</param>
        ///<param name="right">要比较的第二个值</param>
        ///<returns>如果 left 小于或等于 right，则为 true；否则为 false。</returns>
        public static bool operator <=(Frequency left, Frequency right)
        {
            // Exact comparison after converting right into left's unit; unlike ==, no tolerance.
            if (left.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left));
            if (right.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left, right));
            Double cnvs_value = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value <= cnvs_value;
        }

        ///<summary>
        /// 判断相等。的时候抛出异常
        ///</summary>
        ///<param name="left">要比较的第一个值</param>
        ///<param name="right">要比较的第二个值</param>
        ///<returns>如果 left 等于 right，则为 true；否则为 false。</returns>
        public static bool operator ==(Frequency left, Frequency right)
        {
            // Throws rather than returning false when either side is empty, so != throws as well.
            if (left.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left));
            if (right.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left, right));
            Double cnvs_value = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // The tolerance is absolute and in left's unit, not relative: 1e-6 of whatever unit
            // left carries. With different units, a == b and b == a can therefore differ.
            return Math.Abs(left._value - cnvs_value) < 0.000001; //精度
        }

        ///<summary>
        /// 判断大于。的时候抛出异常
        ///</summary>
        ///<param name="left">要比较的第一个值</param>
        ///<param name="right">要比较的第二个值</param>
        ///<returns>如果 left 大于 right，则为 true；否则为 false。</returns>
        public static bool operator >(Frequency left, Frequency right)
        {
            if (left.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left));
            if (right.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left, right));
            Double cnvs_value = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value > cnvs_value;
        }

        ///<summary>
        /// 判断大于等于。的时候抛出异常
        ///</summary>
        ///<param name="left">要比较的第一个值</param>
        ///<param name="right">要比较的第二个值</param>
        ///<returns>如果 left 大于或等于 right，则为 true；否则为 false。</returns>
        public static bool operator >=(Frequency left, Frequency right)
        {
            if (left.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left));
            if (right.IsEmpty())
                throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left, right));
            Double cnvs_value = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value >= cnvs_value;
        }

        ///<summary>
        /// 减操作。计算不了的时候抛出异常
        ///</summary>
        ///<param name="left">被减数</param>
        ///<param name="right">减数</param>
        ///<returns>左右两个值的差值</returns>
        public static Frequency operator -(Frequency left, Frequency right)
        {
            // The result keeps left's unit, and right is converted into it first. By SI prefixes,
            // 1 kHz - 200 Hz gives 0.8 kHz.
            if (left.IsEmpty())
                throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", left));
            if (right.IsEmpty())
                throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", right));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(String.Format("Can't calculate! {0} and {1} are different!",
                                                           left, right));
            Double cnvs_value = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return new Frequency(left.Value - cnvs_value, left.Unit);
        }

        ///<summary>
        /// 加操作。计算不了的时候抛出异常
        ///</summary>
        ///<param name="left">加数</param>
        ///<param name="right">被加数</param>
        ///<returns>左右两个值的和</returns>
        public static Frequency operator +(Frequency left, Frequency right)
        {
            // Same rules as subtraction: right is converted and the sum is in left's unit.
            if (left.IsEmpty())
                throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", left));
            if (right.IsEmpty())
                throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", right));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(String.Format("Can't calculate! {0} and {1} are different!",
                                                           left, right));
            Double cnvs_value = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return new Frequency(left.Value + cnvs_value, left.Unit);
        }

        ///<summary>
        ///返回指定数字的绝对值。
        ///</summary>
        ///<param name="value">一个值。</param>
        ///<returns>一个大于或等于零的值。</returns>
        public static Frequency Abs(Frequency value)
        {
            // Keeps the unit. An empty value stays empty, since Math.Abs(NaN) is NaN.
            return new Frequency(Math.Abs(value.Value), value.Unit);
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int CompareTo(Object value)
        {
            // Returns -1 for null or any non-Frequency, and throws like < for empty or unbridged
            // operands.
            if (value is Frequency)
            {
                Frequency obj = (Frequency) value;
                // 0 only when neither strict test holds. That needs exact equality after
                // conversion, which is narrower than ==.
                if (this < obj)
                    return -1;
                else if (this > obj)
                    return 1;
                else
                    return 0;
            }
            else
                return -1;
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int CompareTo(Frequency value)
        {
            // Throws CalculateException through < and > when either side is empty or the units do
            // not bridge.
            if (this < value)
                return -1;
            else if (this > value)
                return 1;
            else
                return 0;
        }

        ///<summary>
        /// 相等
        ///</summary>
        ///<param name="obj"></param>
        ///<returns></returns>
        public bool Equals(Frequency obj)
        {
            return Equals((object)obj);
        }

        ///<summary>
        /// 相等
        ///</summary>
        ///<param name="obj"></param>
        ///<returns></returns>
        public override bool Equals(Object obj)
        {
            if (obj is Frequency)
            {
                Frequency right = (Frequency) obj;
                if (right.IsEmpty() || this.IsEmpty() || !UnitConverter.HasBridge(right.Unit, this.Unit)) return false;
                return right == this;
            }
            else
                return false;
        }

        ///<summary>
        /// 哈希
        ///</summary>
        ///<returns></returns>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so no hash of the fields can agree
            // with it; a constant keeps equal values on equal hashes.
            return 0;
        }

        public bool IsEmpty()
        {
            // Either test alone marks the value empty: a real number with an empty unit counts the
            // same as NaN.
            return Double.IsNaN(Value) || Unit.IsEmpty();
        }

        public static bool IsEmpty(Frequency value)
        {
            return value.IsEmpty();
        }

        ///<summary>
        ///将指定的字符串转换为等效数值。
        ///</summary>
        ///<param name="value">表示要转换的数字的字符串。</param>
        ///<param name="unit">表示单位的字符串。</param>
        ///<returns>与 value 和 unit 等效的数值。</returns>
        public static Frequency Parse(String value, String unit)
        {
            // The unit text goes through Unit.Parse, and the constructor then drops any unit that
            // is not a frequency unit.
            return Parse(value, Unit.Parse(unit));
        }

        ///<summary>
        ///将指定的数值和单位字符串转换为等效数值。
        ///</summary>
        ///<param name="value">数值。</param>
        ///<param name="unit">表示单位的字符串。</param>
        ///<returns>与 value 和 unit 等效的数值。</returns>
        public static Frequency Parse(Double value, String unit)
        {
            return new Frequency(value, Unit.Parse(unit));
        }

        ///<summary>
        /// 解析字符串
        ///</summary>
        ///<param name="value">浮点数的值</param>
        ///<param name="unit">单位</param>
        ///<returns></returns>
        public static Frequency Parse(String value, Unit unit)
        {
            Double a = Double.NaN;
            // Null or empty text gives NaN, so the result is empty and TryParse reports false.
            if (String.IsNullOrEmpty(value))
                return new Frequency(Double.NaN, unit);
            // Reads the invariant culture with NumberStyles.Any, so '.' is the decimal point and
            // ',' is a group separator whatever the machine culture: "1,5" parses as 15.
            // Unparsable text falls back to NaN rather than throwing.
            if (!Double.TryParse(value, System.Globalization.NumberStyles.Any,
                                System.Globalization.CultureInfo.InvariantCulture, out a))
                a = Double.NaN;
            return new Frequency(a, unit);
        }

        ///<summary>
        /// 解析字符串
        ///</summary>
        ///<param name="value">浮点数的值</param>
        ///<param name="unit">单位</param>
        ///<returns></returns>
        public static Frequency Parse(Double value, Unit unit)
        {
            return new Frequency(value, unit);
        }

        ///<summary>
        /// 得到字符串
        ///</summary>
        ///<returns></returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            // Formats the number in the current culture, while Parse reads invariant. Under a
            // comma-decimal culture "1,5" does not read back as 1.5.
            return _value.ToString() + " " + _unit.ToString();
        }

        /// <summary>
        /// 用指定的区域性特定格式信息形成的数值的字符串表示形式。
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public String ToString(IFormatProvider provider)
        {
            return _value.ToString(provider) + " " + _unit.ToString();
        }

        /// <summary>
        /// 用指定格式转换的值的字符串表现形式。
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ToString(String format)
        {
            return _value.ToString(format) + " " + _unit.ToString();
        }


        /// <summary>
        /// 字符串
        /// </summary>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public string ToString(String format, IFormatProvider provider)
        {
            return _value.ToString(format, provider) + " " + _unit.ToString();
        }

        /// <summary>
        /// 尝试解析
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(String value, String unit, out Frequency result)
        {
            // Reports false whenever the result is empty. result is still assigned, so callers get
            // the NaN value too.
            result = Parse(value, unit);
            return result.IsEmpty() ? false : true;
        }

        /// <summary>
        /// 尝试解析
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(Double value, String unit, out Frequency result)
        {
            result = Parse(value, unit);
            return result.IsEmpty() ? false : true;
        }

        /// <summary>
        /// 尝试解析
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(String value, Unit unit, out Frequency result)
        {
            result = Parse(value, unit);
            return result.IsEmpty() ? false : true;
        }

        /// <summary>
        /// 尝试解析
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(Double value, Unit unit, out Frequency result)
        {
            result = Parse(value, unit);
            return result.IsEmpty() ? false : true;
        }

        /// <summary>
        /// 转换成指定单位值
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public Frequency ToUnit(Unit unit)
        {
            // A unit that is not a frequency unit yields Empty, not an exception.
            if (FrequencyUnitCollection.Units.Contains(unit))
            {
                if (IsEmpty())
                {
                    // An empty value is not converted. A NaN value is relabelled with the target
                    // unit; a number with an empty unit is returned unchanged.
                    return Double.IsNaN(Value) ? new Frequency(Double.NaN, unit) : this;
                }
                if (!UnitConverter.HasBridge(Unit, unit))
                    throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", Unit, unit));
                // By SI prefixes, 1500 Hz converted to kHz gives 1.5 kHz.
                return new Frequency(UnitConverter.Transfer(Value, Unit, unit), unit);
            }
            else
                return Frequency.Empty;
        }

        /// <summary>
        /// 转换成指定单位的值
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static Frequency ConvertTo(Frequency oldValue, Unit unit)
        {
            return oldValue.ToUnit(unit);
        }
    }
}
