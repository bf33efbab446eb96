using System;
using System.Globalization;
using Selbera.Domain.Properties;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 为压力定义带有测量单位的数值
    /// </summary>
    [Serializable]
    public struct Pressure : IPhysicalQuantity, IComparable, IFormattable, IComparable<Pressure>,IEquatable<Pressure>
    {
        #region 属性

        // 声明存储该值的私有变量
        double _value;

        // 声明存储数值单位的私有变量
        Unit _unit;

        /// <summary>
        /// 数值
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            // Any double is accepted. Setting NaN makes this instance count as empty in IsEmpty.
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// 数值单位
        /// </summary>
        [UnitType(typeof(PressureUnit))]
        public Unit Unit
        {
            get
            {
                return _unit;
            }
            // Unlike the constructor, this setter does not check the unit against
            // PressureUnitCollection, so any Unit can be stored here.
            set
            {
                _unit = value;
            }
        }

        /// <summary>
        /// 空
        /// </summary>
        public static Pressure Empty
        {
            get
            {
                // A new NaN value with the unknown unit is built on every access. IsEmpty is true
                // when either the value or the unit is empty.
                return new Pressure(double.NaN, Domain.Unit.unknown);
            }
        }
        #endregion

        #region 构造方法

        /// <summary>
        /// Units outside PressureUnitCollection are stored as Domain.Unit.unknown, the same unit
        /// Empty uses. The first call here loads the collection from the resource.
        /// </summary>
        public Pressure(double value, [UnitType(typeof(PressureUnit))]Unit unit)
        {
            _value = value;

            if (PressureUnitCollection.Units.Contains(unit)) _unit = unit;
            else _unit = Domain.Unit.unknown;
        }
        #endregion

        #region 运算符引重

        /// <summary>
        /// 判断两个给定的 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象是否不相等
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator !=(Pressure left, Pressure right)
        {
            // Defined as the negation of ==. So an empty operand makes != true, and two units with
            // no bridge throw here just as they do in ==.
            return !(left == right);
        }

        /// <summary>
        /// 判断第一个 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象是否小于第二个 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator <(Pressure left, Pressure right)
        {
            // 检查左操作数是否是合法数值
            if (left.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));

            // 检查右操作数是否是合法数值
            if (right.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            // 检查两个数值是否可以转换
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // 计算。该转换一定不会失败，因为先前已经判断过是否有连接
            double temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // 计算结果
            return left.Value < temp;
        }

        /// <summary>
        /// 判断第一个 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象是否小于或等于第二个 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator <=(Pressure left, Pressure right)
        {
            // 检查左操作数是否是合法数值
            if (left.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));

            // 检查右操作数是否是合法数值
            if (right.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            // 检查两个数值是否可以转换
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // 计算。该转换一定不会失败，因为先前已经判断过是否有连接
            double temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // 计算结果
            return left.Value <= temp;
        }

        /// <summary>
        /// 判断两个给定的 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象是否相等
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator ==(Pressure left, Pressure right)
        {
            // Empty operands give false here instead of throwing, unlike <, <=, > and >=. So Empty
            // == Empty is false. The values are compared after converting right into left's unit,
            // with an absolute tolerance of 0.000001 in left's unit. For example, 1.0000004 bar ==
            // 1 bar is true.
            if (left.IsEmpty()) return false;
            if (right.IsEmpty()) return false;

            // 检查两个数值是否可以转换
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // 计算。该转换一定不会失败，因为先前已经判断过是否有连接
            double temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // 计算结果
            return Math.Abs(left._value - temp) < 0.000001;
        }

        /// <summary>
        /// 判断第一个 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象是否大于第二个 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator >(Pressure left, Pressure right)
        {
            // 检查左操作数是否是合法数值
            if (left.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));

            // 检查右操作数是否是合法数值
            if (right.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            // 检查两个数值是否可以转换
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // 计算。该转换一定不会失败，因为先前已经判断过是否有连接
            double temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // 计算结果
            return left.Value > temp;
        }

        /// <summary>
        /// 判断第一个 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象是否大于或等于第二个 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator >=(Pressure left, Pressure right)
        {
            // 检查左操作数是否是合法数值
            if (left.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));

            // 检查右操作数是否是合法数值
            if (right.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            // 检查两个数值是否可以转换
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // 计算。该转换一定不会失败，因为先前已经判断过是否有连接
            double temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // 计算结果
            return left.Value >= temp;
        }

        /// <summary>
        /// 求不同压力值的差值
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static Pressure operator -(Pressure left, Pressure right)
        {
            // 检查左操作数是否是合法数值
            if (left.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));

            // 检查右操作数是否是合法数值
            if (right.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            // 检查两个数值是否可以转换
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            // 计算。该转换一定不会失败，因为先前已经判断过是否有连接
            double temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // 计算结果
            return new Pressure(left.Value - temp, left.Unit);
        }

        /// <summary>
        /// 求不同压力值的和
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static Pressure operator +(Pressure left, Pressure right)
        {
            // 检查左操作数是否是合法数值
            if (left.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));

            // 检查右操作数是否是合法数值
            if (right.IsEmpty()) throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            // 检查两个数值是否可以转换
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            // 计算。该转换一定不会失败，因为先前已经判断过是否有连接
            double temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // The result always takes the left operand's unit. For example, 1 bar + 50 kPa gives
            // 1.5 bar, and 50 kPa + 1 bar gives 150 kPa.
            return new Pressure(left.Value + temp, left.Unit);
        }
        #endregion

        #region 方法

        /// <summary>
        /// 获取指定压力数值的绝对值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Pressure Abs(Pressure value)
        {
            // The unit is kept. A NaN value stays NaN, so an empty input gives an empty result.
            return new Pressure(Math.Abs(value.Value), value.Unit);
        }

        #region ICompare,IEquatable 成员
        /// <summary>
        /// 与另一个压力值比较
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int CompareTo(object value)
        {
            // Anything that is not a Pressure, null included, returns -1. For a Pressure, < and >
            // throw CalculateException on empty operands or units with no bridge. 0 means neither
            // strict comparison held after conversion, with no tolerance applied.
            if (value is Pressure)
            {
                Pressure b = (Pressure)value;

                if (this < b) return -1;
                else if (this > b) return 1;
                else return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 与另一个压力值比较
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int CompareTo(Pressure value)
        {
            // Throws CalculateException through < and > if either side is empty or the units have
            // no bridge.
            if (this < value) return -1;
            else if (this > value) return 1;
            else return 0;
        }

        /// <summary>
        /// 与另一个压力值比较是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(Pressure obj)
        {
            return Equals((object)obj);
        }

        /// <summary>
        /// 与另一个压力值比较是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is Pressure)
            {
                Pressure v = (Pressure)obj;
                if (v.IsEmpty() || this.IsEmpty() || !UnitConverter.HasBridge(v.Unit, this.Unit)) return false;

                return v == this;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取数据的HashCode。
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so no field-based hash can stay
            // consistent with Equals; a constant keeps equal values in the same bucket.
            return 0;
        }
        #endregion

        /// <summary>
        /// 判定该压力值是否有效。<para></para>
        /// 如果压力值为空或者压力单位为空，该对象是无效的。
        /// </summary>
        /// <returns>是否是空对象Empty</returns>
        public bool IsEmpty()
        {
            // Infinity is not empty. Only NaN or an empty unit makes the value invalid.
            return double.IsNaN(Value) || Unit.IsEmpty();
        }

        /// <summary>
        /// 判断指定的压力数据是否为空。见IsEmpty()成员函数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsEmpty(Pressure value)
        {
            return value.IsEmpty();
        }

        /// <summary>
        /// 将指定的压力数据字符串和单位转化为 Pressure 对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static Pressure Parse(string value, string unit)
        {
            // The unit text goes through Domain.Unit.Parse, not PressureUnit.Parse. The
            // constructor then maps units outside the collection to unknown.
            return Parse(value, Domain.Unit.Parse(unit));
        }

        /// <summary>
        /// 将指定的压力数据转化为 Pressure 对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static Pressure Parse(double value, string unit)
        {
            return new Pressure(value, Domain.Unit.Parse(unit));
        }

        /// <summary>
        /// 将指定的压力数据字符串和单位转化为 Pressure 对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static Pressure Parse(string value, Unit unit)
        {
            double d = double.NaN;

            // A null or empty string gives a NaN value and keeps the unit, so the result is empty
            // rather than an exception.
            if (string.IsNullOrEmpty(value))
                return new Pressure(double.NaN, unit);

            // InvariantCulture with NumberStyles.Any allows thousands separators. For example,
            // "1,000.5" parses as 1000.5, and "1,5" parses as 15, not 1.5. Text that fails to
            // parse gives NaN.
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                d = double.NaN;

            return new Pressure(d, unit);
        }

        /// <summary>
        /// 将指定的压力数据转化为 Pressure 对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static Pressure Parse(double value, Unit unit)
        {
            return new Pressure(value, unit);
        }

        /// <summary>
        /// 将此实例的数值和单位转化为字符串
        /// </summary>
        /// <returns>值和单位的字符串形式</returns>
        public override string ToString()
        {
            // The value uses the current culture. The unit is always written by its own ToString,
            // and the same holds in every overload below.
            return _value.ToString() + " " + _unit.ToString();
        }

        /// <summary>
        /// 将此实例的数值和单位转化为字符串
        /// </summary>
        /// <param name="digits">数值的保留小数位数</param>
        /// <returns>值和单位的字符串形式</returns>
        public string ToString(int digits)
        {
            // digits sets the fixed-point precision. For example, 1.5 with digits 3 gives "1.500"
            // followed by the unit.
            return _value.ToString("F" + digits.ToString()) + " " + _unit.ToString();
        }

        /// <summary>
        /// 将此实例的数值和单位转化为字符串
        /// </summary>
        /// <param name="provider"></param>
        /// <returns>值和单位的字符串形式</returns>
        public string ToString(IFormatProvider provider)
        {
            return _value.ToString(provider) + " " + _unit.ToString();
        }

        /// <summary>
        /// 将此实例的数值和单位转化为字符串
        /// </summary>
        /// <param name="format"></param>
        /// <returns>值和单位的字符串形式</returns>
        public string ToString(string format)
        {
            return _value.ToString(format) + " " + _unit.ToString();
        }

        /// <summary>
        /// 将此实例的数值和单位转化为字符串
        /// </summary>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <returns>值和单位的字符串形式</returns>
        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider) + " " + _unit.ToString();
        }

        /// <summary>
        /// 试图把指定的压力数据字符串和单位转化为 Pressure 对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string value, string unit, out Pressure result)
        {
            // result is always assigned, even when false is returned. false means the parsed value
            // is NaN or its unit is empty.
            result = Parse(value, unit);

            if (result.IsEmpty()) return false;
            else return true;
        }

        /// <summary>
        /// 试图把指定的压力数据转化为 Pressure 对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(double value, string unit, out Pressure result)
        {
            // A NaN input always returns false.
            result = Parse(value, unit);

            if (result.IsEmpty()) return false;
            else return true;
        }

        /// <summary>
        /// 试图把指定的压力数据字符串和单位转化为 Pressure 对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string value, Unit unit, out Pressure result)
        {
            result = Parse(value, unit);

            if (result.IsEmpty()) return false;
            else return true;
        }

        /// <summary>
        /// 试图把指定的压力数据转化为 Pressure 对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(double value, Unit unit, out Pressure result)
        {
            result = Parse(value, unit);

            if (result.IsEmpty()) return false;
            else return true;
        }
        #endregion

        #region 转换方法

        /// <summary>
        /// 获取指定单位的 <see cref="Selbera.Domain.Mechanics.Pressure"/> 对象，此操作不会更改该实例内容。
        /// </summary>
        /// <param name="unit">指定需要转换的目标单位</param>
        /// <returns>经单位转换后的新实例</returns>
        public Pressure ToUnit(Unit unit)
        {
            // A target unit outside PressureUnitCollection returns Empty instead of throwing.
            if (PressureUnitCollection.Units.Contains(unit))
            {
                // An empty source does not throw. A NaN value is moved to the target unit still as
                // NaN. A non-NaN value with an empty unit is returned unchanged, in its old unit.
                if (IsEmpty())
                {
                    if (double.IsNaN(Value))
                        return new Pressure(double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    // Only reached with a valid value and unit, so a missing bridge is reported as
                    // an exception, not as Empty.
                    if (!UnitConverter.HasBridge(Unit, unit))
                        throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", Unit.ToString(), unit.ToString()));

                    // For example, 1 bar converted to kPa gives 100 kPa.
                    return new Pressure(UnitConverter.Transfer(Value, Unit, unit), unit);
                }
            }
            else
            {
                return Empty;
            }
        }

        /// <summary>
        /// 把指定的压力数据转换到新单位，此操作不会更改该实例内容。
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static Pressure ConvertTo(Pressure oldValue, Unit unit)
        {
            return oldValue.ToUnit(unit);
        }

        #endregion
    }
}
