/*
 * Represents a voltage as a double paired with a unit from VoltageUnitCollection, supporting
 * comparison, addition, subtraction, parsing, formatting and unit conversion. Each binary operator
 * first rejects empty operands and units that UnitConverter cannot bridge, then uses Transfer to
 * restate the right operand in the left operand's unit, so arithmetic results carry the left unit.
 * Equality allows an absolute tolerance of 0.000001 in that unit, while the ordering operators
 * compare exactly. Equals screens its operands so that it never reaches a throwing branch of ==.
 * Parsing yields a NaN value, and so an empty instance, whenever the number cannot be read.
 */
using System;
using System.Linq;
using Selbera.Exceptions.Domain;
using System.Globalization;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 电压值类型
    /// </summary>
    [Serializable()]
    public struct Voltage : IPhysicalQuantity, IComparable, IFormattable, IComparable<Voltage>, IEquatable<Voltage>
    {
        /// <summary>
        /// Magnitude in _unit; NaN marks an empty voltage.
        /// </summary>
        double _value;
        /// <summary>
        /// The constructor only accepts units found in VoltageUnitCollection, but the Unit setter
        /// stores any value it is given.
        /// </summary>
        Unit _unit;
        /// <summary>
        /// 电压值类型
        /// </summary>        
        public Voltage(double value, Unit unit)
        {
            _value = value;
            // The value is always kept, and any unit outside the voltage collection becomes
            // Unit.unknown, so Voltage(3, otherUnit) holds 3 with Unit.unknown.
            if (VoltageUnitCollection.Units.Contains(unit))
                _unit = unit;
            else
                _unit = Unit.unknown;
        }

        /// <summary>
        /// 获取或设置值
        /// </summary>
        public double Value { get { return _value; } set { _value = value; } }
        /// <summary>
        /// 获取或设置单位
        /// </summary>
        public Unit Unit { get { return _unit; } set { _unit = value; } }

        /// <summary>
        /// 获取空的实例
        /// </summary>
        public static Voltage Empty
        {
            // Built anew on each access; the NaN value is enough for IsEmpty to return true.
            get { return new Voltage(double.NaN, Unit.unknown); }
        }
        #region IComparable 成员

        /// <summary>
        /// 判断是否不等
        /// </summary>
        /// <param name="left">左边的操作数</param>
        /// <param name="right">右边的操作数</param>
        /// <returns>不等则返回true</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public static bool operator !=(Voltage left, Voltage right)
        {
            // Because this is defined through ==, comparing an empty or unbridged voltage with !=
            // throws instead of returning true.
            return !(left == right);
        }
        /// <summary>
        /// 判断是否小于
        /// </summary>
        /// <param name="left">左边的操作数</param>
        /// <param name="right">右边的操作数</param>
        /// <returns>小于则返回true</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public static bool operator <(Voltage left, Voltage right)
        {
            // Empty operands are rejected before conversion, so NaN never silently makes the
            // comparison false.
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            // Without a bridge there is no conversion factor, so the operator throws rather than
            // comparing numbers in different units.
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // If the scale defines 1 V as 1000 mV, left 0.2 V and right 150 mV become 0.2 < 0.15,
            // which is false.
            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value < newValue;
        }

        /// <summary>
        /// 判断是否小于等于
        /// </summary>
        /// <param name="left">左边的操作数</param>
        /// <param name="right">右边的操作数</param>
        /// <returns>小于等于则返回true</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public static bool operator <=(Voltage left, Voltage right)
        {
            // Same guards and conversion as <, with an exact <= at the end.
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value <= newValue;
        }
        /// <summary>
        /// 判断是否相等
        /// </summary>
        /// <param name="left">左边的操作数</param>
        /// <param name="right">右边的操作数</param>
        /// <returns>相等则返回true</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public static bool operator ==(Voltage left, Voltage right)
        {
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // The tolerance is absolute in the left unit: with 1 V = 1000 mV, left 1 V against
            // right 1000.0005 mV compares 1 with 1.0000005 and is equal, but left 1000 mV against
            // the same value differs by 0.0005 and is not, so operand order matters.
            return Math.Abs(left._value - newValue) < 0.000001;

        }
        /// <summary>
        /// 判断是否大于
        /// </summary>
        /// <param name="left">左边的操作数</param>
        /// <param name="right">右边的操作数</param>
        /// <returns>大于则返回true</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public static bool operator >(Voltage left, Voltage right)
        {
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // This comparison is exact, so values within the tolerance of == can still be strictly
            // greater.
            return left.Value > newValue;
        }
        /// <summary>
        /// 判断是否大于等于
        /// </summary>
        /// <param name="left">左边的操作数</param>
        /// <param name="right">右边的操作数</param>
        /// <returns>大于等于则返回true</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public static bool operator >=(Voltage left, Voltage right)
        {
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // An exact comparison of its own, not derived from > or ==.
            return left.Value >= newValue;
        }
        /// <summary>
        /// 负运算符重载
        /// </summary>
        /// <param name="left">被减数</param>
        /// <param name="right">减数</param>
        /// <returns>返回差值</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public static Voltage operator -(Voltage left, Voltage right)
        {
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // The result is rebuilt in the left unit; with 1 V = 1000 mV, 1 V minus 250 mV gives
            // 0.75 V.
            return new Voltage(left.Value - newValue, left.Unit);
        }
        /// <summary>
        /// 加运算符重载
        /// </summary>
        /// <param name="left">被加数</param>
        /// <param name="right">加数</param>
        /// <returns>返回和</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public static Voltage operator +(Voltage left, Voltage right)
        {
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // The sum is expressed in the left operand's unit, so swapping the operands changes
            // the unit of the result.
            return new Voltage(left.Value + newValue, left.Unit);
        }

        /// <summary>
        /// 绝对值
        /// </summary>
        public static Voltage Abs(Voltage value)
        {
            // Skips the emptiness check that the binary operators make; a NaN value comes back as
            // NaN.
            return new Voltage(Math.Abs(value.Value), value.Unit);
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="value">要比较的值</param>
        /// <returns>如果比较的值大则返回1，小返回-1， 相等返回0</returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public int CompareTo(object value)
        {
            // Anything that is not a Voltage, including null, returns -1 instead of raising an
            // exception.
            if (value is Voltage)
            {
                Voltage destValue = (Voltage)value;

                // The operators may throw CalculateException. The result is 0 only when neither
                // strict comparison holds, which is exact and does not use the tolerance of ==.
                if (this < destValue)
                    return -1;
                else if (this > destValue)
                    return 1;
                else
                    return 0;
            }
            return -1;
        }
        /// <summary>
        /// 与另一个电压值进行比较
        /// </summary>
        /// <param name="value">被比较的值</param>
        /// <returns> 如果比较的值大则返回1，小返回-1， 相等返回0 </returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public int CompareTo(Voltage value)
        {
            // Same ordering logic as CompareTo(object), without the type test.
            if (this < value)
                return -1;
            else if (this > value)
                return 1; ;

            return 0;
        }
        /// <summary>
        /// 比较两个对象是否相等
        /// </summary>
        /// <param name="obj">与对象比较的对象</param>
        /// <returns>相等则返回true</returns>
        public bool Equals(Voltage obj)
        {
            // Boxes the argument so that Equals(object) handles both overloads.
            return Equals((object)obj);
        }
        /// <summary>
        /// 比较两个对象是否相等
        /// </summary>
        /// <param name="obj">与对象比较的对象(是Voltage)</param>
        /// <returns>相等则返回true</returns>
        public override bool Equals(object obj)
        {
            if (obj is Voltage)
            {
                Voltage value = (Voltage)obj;
                // Empty operands or units without a conversion path are not equal.
                if (value.IsEmpty() || IsEmpty() || !UnitConverter.HasBridge(value.Unit, Unit))
                    return false;
                // The guard above rules out every case in which == throws, so this call only
                // applies the tolerance, measured in the argument's unit because the argument is
                // on the left. An empty voltage is therefore unequal even to itself.
                bool isEquals = value == this;
                return isEquals;
            }
            // Any other type, and null, is unequal.
            return false;
        }
        /// <summary>
        /// 获取哈希值
        /// </summary>
        /// <returns>返回哈希值</returns>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so equal values may differ in
            // unit and value; a constant keeps hash codes consistent with Equals.
            return 0;
        }
        /// <summary>
        /// 检查是否为空的实例
        /// </summary>
        /// <returns>如果为空返回true</returns>
        public bool IsEmpty()
        {
            // Empty when the value is NaN or the unit reports itself empty; infinities are not
            // empty.
            return double.IsNaN(Value) || Unit.IsEmpty();
        }
        /// <summary>
        /// 检查是否为空的实例
        /// </summary>
        /// <param name="value">目标</param>
        /// <returns>如果为空返回true</returns>
        public static bool IsEmpty(Voltage value)
        {
            return value.IsEmpty();
        }

        /// <summary>
        /// 解析类型
        /// </summary>
        /// <param name="value">值的文本</param>
        /// <param name="unit">单位的文本</param>
        /// <returns>成功返回值，不成功返回空值</returns>
        public static Voltage Parse(string value, string unit)
        {
            // The unit text is resolved by the general Unit.Parse, and the constructor keeps the
            // result only if VoltageUnitCollection contains it.
            return Parse(value, Unit.Parse(unit));
        }
        /// <summary>
        /// 解析类型
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="unit">单位的文本</param>
        /// <returns>成功返回值，不成功返回空值</returns>
        public static Voltage Parse(double value, string unit)
        {
            return new Voltage(value, Unit.Parse(unit));
        }
        /// <summary>
        /// 解析类型
        /// </summary>
        /// <param name="value">值的文本</param>
        /// <param name="unit">单位</param>
        /// <returns>成功返回值，不成功返回空值</returns>
        public static Voltage Parse(string value, Unit unit)
        {
            double resultValue = double.NaN;

            // Null or empty text gives NaN with the given unit, which counts as empty.
            if (String.IsNullOrEmpty(value))
                return new Voltage(double.NaN, unit);

            // Parsing uses the invariant culture with NumberStyles.Any, so "2,500" and "2.5e3"
            // both give 2500; unparseable text leaves NaN and does not throw.
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out resultValue))
                resultValue = double.NaN;

            return new Voltage(resultValue, unit);
        }
        /// <summary>
        /// 解析类型
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="unit">单位</param>
        /// <returns>成功返回值，不成功返回空值</returns>
        public static Voltage Parse(double value, Unit unit)
        {
            return new Voltage(value, unit);
        }
        /// <summary>
        /// 将该对象转换为 System.String 类型的表示形式，使用当前区域设置的格式。
        /// </summary>
        /// <returns>返回 System.String</returns>
        public override string ToString()
        {
            // The value uses the current culture, so this text, also embedded in exception
            // messages, changes with the locale; a space and the unit's text follow.
            return _value.ToString() + " " + _unit.ToString();
        }
        /// <summary>
        /// 根据指定的格式提供程序，将该对象转换为 System.String 类型的表示形式。
        /// </summary>
        /// <param name="provider">提供程序</param>
        /// <returns>返回 System.String</returns>
        public string ToString(IFormatProvider provider)
        {
            return _value.ToString(provider) + " " + _unit.ToString();
        }
        /// <summary>
        /// 根据指定的格式字符串，将该对象转换为 System.String 类型的表示形式，并使用当前区域设置的格式。
        /// </summary>
        /// <param name="format">格式字符串</param>
        /// <returns>返回 System.String</returns>
        public string ToString(string format)
        {
            return _value.ToString(format) + " " + _unit.ToString();
        }
        /// <summary>
        /// 根据指定的格式字符串和格式提供程序，将该对象转换为 System.String 类型的表示形式。
        /// </summary>
        /// <param name="format">格式字符串</param>
        /// <param name="provider">提供程序</param>
        /// <returns>返回 System.String</returns>
        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider) + " " + _unit.ToString();
        }

        /// <summary>
        /// 试图解析初始化对象，解析成功返回true
        /// </summary>
        /// <param name="value">要解析的文本内容</param>
        /// <param name="unit">要解析的单位文本内容</param>
        /// <param name="result">返回</param>
        /// <returns>解析成功返回true</returns>
        public static bool TryParse(string value, string unit, out Voltage result)
        {
            result = Parse(value, unit);
            // Reports failure for a NaN value or an empty unit, but result is still assigned.
            if (result.IsEmpty())
                return false;
            return true;
        }
        /// <summary>
        /// 试图解析初始化对象，解析成功返回true
        /// </summary>
        /// <param name="value">要解析的电压值</param>
        /// <param name="unit">要解析的单位文本内容</param>
        /// <param name="result">返回</param>
        /// <returns>解析成功返回true</returns>
        public static bool TryParse(double value, string unit, out Voltage result)
        {
            // With a numeric value, this fails only for NaN input or an empty unit.
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }
        /// <summary>
        /// 试图解析初始化对象，解析成功返回true
        /// </summary>
        /// <param name="value">要解析的文本内容</param>
        /// <param name="unit">要解析的单位</param>
        /// <param name="result">返回一个值</param>
        /// <returns>解析成功返回true</returns>
        public static bool TryParse(string value, Unit unit, out Voltage result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }
        /// <summary>
        /// 试图解析初始化对象，解析成功返回true
        /// </summary>
        /// <param name="value">要解析的电压值</param>
        /// <param name="unit">要解析的单位</param>
        /// <param name="result">返回一个值</param>
        /// <returns>解析成功返回true</returns>
        public static bool TryParse(double value, Unit unit, out Voltage result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }

        /// <summary>
        /// 转换为目标单位
        /// </summary>
        /// <param name="unit">目标单位</param>
        /// <returns>转换后的值</returns>
        public Voltage ToUnit(Unit unit)
        {
            // A target unit outside the voltage collection gives Voltage.Empty instead of an
            // exception.
            if (VoltageUnitCollection.Units.Contains(unit))
            {
                if (IsEmpty())
                {
                    // A NaN value is carried into the target unit, while a valid value with an
                    // empty unit comes back unchanged.
                    if (double.IsNaN(Value))
                        return new Voltage(double.NaN, unit);
                    else
                        return this;
                }

                // Throws CalculateException when the current unit cannot be bridged to the target.
                if (!UnitConverter.HasBridge(Unit, unit))
                    throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", Unit.ToString(), unit.ToString()));

                // With 1 V = 1000 mV, 0.25 V converted to mV becomes 250 mV.
                return new Voltage(UnitConverter.Transfer(Value, Unit, unit), unit);
            }
            return Voltage.Empty;
        }
        /// <summary>
        /// 转换为目标单位
        /// </summary>
        /// <param name="oldValue">原始值</param>
        /// <param name="unit">目标单位</param>
        /// <returns>返回新值</returns>
        public static Voltage ConvertTo(Voltage oldValue, Unit unit)
        {
            // Static form of ToUnit with identical results and exceptions.
            return oldValue.ToUnit(unit);
        }
        #endregion
    }
}
