/*
 * Represents an instrument's accuracy as a double plus a Unit that the constructor checks against
 * AccuracyUnitCollection; a NaN number or an empty unit marks the value invalid. Every arithmetic
 * and comparison operator first rejects invalid operands, then rejects units that
 * UnitConverter.HasBridge cannot link. After those checks it converts the right operand into the
 * left operand's unit with UnitConverter.Transfer and only then works on the numbers. Equality
 * allows an absolute tolerance of 0.000001 in the left unit, and CompareTo and Equals are built on
 * these operators. A bad numeric string parses to NaN rather than throwing, TryParse reports that
 * through IsEmpty, and every ToString overload gives an empty string for an invalid value and
 * otherwise writes "±", the number and the unit text.
 */
using System;
using System.Globalization;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Mathematics
{
    /// <summary>
    /// 仪表准确度（相对误差）
    /// </summary>
    [Serializable]
    public struct Accuracy : IPhysicalQuantity, IComparable, IFormattable, IComparable<Accuracy>, IEquatable<Accuracy>
    {
        // Fields.
        private double _value;
        /// <summary>
        /// The number is kept in _unit's own scale; operators convert the other operand into this
        /// scale rather than normalising both to a base unit.
        /// </summary>
        private Unit _unit;

        /// <summary>
        /// ±0.001%
        /// </summary>
        public static Accuracy Per_0_001
        {
            get
            {
                // All presets use AccuracyUnit.Percent, so combining them needs no conversion
                // because Transfer returns the value untouched when both units match; e.g. Per_0_5
                // + Per_1_0 gives 1.5 in Percent.
                return new Accuracy(0.001, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±0.002%
        /// </summary>
        public static Accuracy Per_0_002
        {
            get
            {
                return new Accuracy(0.002, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±0.005%
        /// </summary>
        public static Accuracy Per_0_005
        {
            get
            {
                return new Accuracy(0.005, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±0.01%
        /// </summary>
        public static Accuracy Per_0_01
        {
            get
            {
                return new Accuracy(0.01, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±0.02%
        /// </summary>
        public static Accuracy Per_0_02
        {
            get
            {
                return new Accuracy(0.02, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±0.05%
        /// </summary>
        public static Accuracy Per_0_05
        {
            get
            {
                return new Accuracy(0.05, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±0.1%
        /// </summary>
        public static Accuracy Per_0_1
        {
            get
            {
                return new Accuracy(0.1, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±0.2%
        /// </summary>
        public static Accuracy Per_0_2
        {
            get
            {
                return new Accuracy(0.2, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±0.5%
        /// </summary>
        public static Accuracy Per_0_5
        {
            get
            {
                return new Accuracy(0.5, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±1.0%
        /// </summary>
        public static Accuracy Per_1_0
        {
            get
            {
                return new Accuracy(1.0, AccuracyUnit.Percent);
            }
        }
        /// <summary>
        /// ±1.6%
        /// </summary>
        public static Accuracy Per_1_6
        {
            get
            {
                return new Accuracy(1.6, AccuracyUnit.Percent);
            }
        }

        /// <summary>
        /// 初始化Accuracy结构的新实例
        /// </summary>
        /// <param name="value">仪表准确度（相对误差）的数值</param>
        /// <param name="unit">仪表准确度（相对误差）的单位</param>
        public Accuracy(double value, Unit unit)
        {
            _value = value;
            // The unit is validated only here: a unit that AccuracyUnitCollection does not hold is
            // replaced with Unit.unknown, the same unit Empty uses, while the number is kept as
            // given.
            if (AccuracyUnitCollection.Units.Contains(unit)) _unit = unit;
            else _unit = Unit.unknown;
        }

        /// <summary>
        /// 获取或设置仪表准确度（相对误差）的数值
        /// </summary>
        public double Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // No check is made here; assigning NaN makes the instance IsEmpty, after which
                // every operator throws for it.
                this._value = value;
            }
        }

        /// <summary>
        /// 获取或设置仪表准确度（相对误差）的单位
        /// </summary>
        public Unit Unit
        {
            get
            {
                return this._unit;
            }
            set
            {
                // Unlike the constructor, this setter stores any unit, including one outside
                // AccuracyUnitCollection.
                this._unit = value;
            }
        }

        /// <summary>
        /// 获取表示无效仪表准确度（相对误差）的常量
        /// </summary>
        public static Accuracy Empty
        {
            get
            {
                // NaN alone already makes IsEmpty true, so this instance is rejected by every
                // operator and prints as an empty string.
                return new Accuracy(double.NaN, Unit.unknown);
            }
        }

        #region Operators.
        /// <summary>
        /// 检查两个Accuracy结构的数量是否不等
        /// </summary>
        /// <param name="left">左边的Accuracy结构的数量</param>
        /// <param name="right">右边的Accuracy结构的数量</param>
        /// <returns>如果left的数量不等于right，则值为true；否则为false</returns>
        /// <exception cref="Exception">单位无效或越位</exception>
        public static bool operator !=(Accuracy left, Accuracy right)
        {
            // Built on ==, so invalid or unbridgeable operands throw the same CalculateException
            // here instead of giving true.
            return !(left == right);
        }

        /// <summary>
        /// 检查一个Accuracy结构是否小于另一个Accuracy结构
        /// </summary>
        /// <param name="left">左边的Accuracy结构</param>
        /// <param name="right">右边的Accuracy结构</param>
        /// <returns>如果left小于right，则值为true；否则为false</returns>
        /// <exception cref="Exception">单位无效或越位</exception>
        public static bool operator <(Accuracy left, Accuracy right)
        {
            //如果两个Accuracy结构都无效
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            // These checks also keep NaN away from Transfer, whose cast of the value to decimal
            // would throw OverflowException for it.
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));

            //如果两个Accuracy结构的单位不相互兼容
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            // The right value is restated in the left unit, so the test is made on the left scale;
            // e.g. if the right unit's base equivalence has K=1, B=0 and the left one has K=100,
            // B=0, a right value of 0.005 becomes 0.5.
            var _right = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // A plain double comparison with no tolerance, unlike ==; e.g. 0.5 < 0.5000005 is true
            // even though == reports the two as equal.
            return left.Value < _right;
        }

        /// <summary>
        /// 检查一个Accuracy结构是否小于或等于另一个Accuracy结构
        /// </summary>
        /// <param name="left">左边的Accuracy结构</param>
        /// <param name="right">右边的Accuracy结构</param>
        /// <returns>如果left不大于right，则值为true；否则为false</returns>
        /// <exception cref="Exception">单位无效或越位</exception>
        public static bool operator <=(Accuracy left, Accuracy right)
        {
            //如果两个Accuracy结构都无效
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));

            //如果两个Accuracy结构的单位不相互兼容
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var _right = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // Also strict on the raw numbers, so with left 0.5000005 and right 0.5 this gives
            // false while == gives true.
            return left.Value <= _right;
        }

        /// <summary>
        /// 检查两个Accuracy结构是否相等
        /// </summary>
        /// <param name="left">左边的Accuracy结构</param>
        /// <param name="right">右边的Accuracy结构</param>
        /// <returns>如果left等于right，则值为true；否则为false</returns>
        /// <exception cref="Exception">单位无效或越位</exception>
        public static bool operator ==(Accuracy left, Accuracy right)
        {
            //如果两个Accuracy结构都无效
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));

            //如果两个Accuracy结构的单位不相互兼容
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var _right = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // The tolerance is absolute and in the left operand's unit: 0.5 and 0.5000005 count as
            // equal, 0.5 and 0.500002 do not. When the two units differ in scale, the result can
            // therefore depend on which operand is on the left.
            return Math.Abs(left._value - _right) < 0.000001;
        }

        /// <summary>
        /// 检查一个Accuracy结构是否大于另一个Accuracy结构
        /// </summary>
        /// <param name="left">左边的Accuracy结构</param>
        /// <param name="right">右边的Accuracy结构</param>
        /// <returns>如果left大于right，则值为true；否则为false</returns>
        /// <exception cref="Exception">单位无效或越位</exception>
        public static bool operator >(Accuracy left, Accuracy right)
        {
            //如果两个Accuracy结构都无效
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));

            //如果两个Accuracy结构的单位不相互兼容
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var _right = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // Strict comparison with no tolerance, matching < rather than ==.
            return left.Value > _right;
        }

        /// <summary>
        /// 检查一个Accuracy结构是否大于或等于另一个Accuracy结构
        /// </summary>
        /// <param name="left">左边的Accuracy结构</param>
        /// <param name="right">右边的Accuracy结构</param>
        /// <returns>如果left不小于right，则值为true；否则为false</returns>
        /// <exception cref="Exception">单位无效或越位</exception>
        public static bool operator >=(Accuracy left, Accuracy right)
        {
            //如果两个Accuracy结构都无效
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't compare! {0} is illegal!", right.ToString()));

            //如果两个Accuracy结构的单位不相互兼容
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            var _right = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // Strict on the raw numbers, like <=; values that == treats as equal can still fail
            // this test by less than 0.000001.
            return left.Value >= _right;
        }

        /// <summary>
        /// 两个Accuracy结构相减
        /// </summary>
        /// <param name="left">左边的Accuracy结构</param>
        /// <param name="right">右边的Accuracy结构</param>
        /// <returns>两个Accuracy结构相减的结果</returns>
        /// <exception cref="Exception">单位无效或越位</exception>
        public static Accuracy operator -(Accuracy left, Accuracy right)
        {
            //如果两个Accuracy结构都无效
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", right.ToString()));

            //如果两个Accuracy结构的单位不相互兼容
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(String.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            var _right = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // The difference stays in the left unit and passes back through the constructor, so
            // its unit is checked again; the result may be negative, which Abs can remove.
            return new Accuracy(left.Value - _right, left.Unit);
        }

        /// <summary>
        /// 检查两个Accuracy结构相加
        /// </summary>
        /// <param name="left">左边的Accuracy结构</param>
        /// <param name="right">右边的Accuracy结构</param>
        /// <returns>两个Accuracy结构相加的结果</returns>
        /// <exception cref="Exception">单位无效或越位</exception>
        public static Accuracy operator +(Accuracy left, Accuracy right)
        {
            //如果两个Accuracy结构都无效
            if (left.IsEmpty()) throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(String.Format("Can't calculate! {0} is illegal!", right.ToString()));

            //如果两个Accuracy结构的单位不相互兼容
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(String.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            var _right = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            // The sum is expressed in the left operand's unit, so the operand order decides the
            // unit of the result.
            return new Accuracy(left.Value + _right, left.Unit);
        }
        #endregion Operators.

        #region Public methods.

        /// <summary>
        /// 获取Accuracy结构的绝对值
        /// </summary>
        /// <param name="value">想要取得绝对值的Accuracy结构</param>
        /// <returns>返回Accuracy结构的绝对值</returns>
        public static Accuracy Abs(Accuracy value)
        {
            // No validation is done: an invalid input comes back invalid rather than throwing, and
            // only the sign of the number changes.
            return new Accuracy(Math.Abs(value.Value), value.Unit);
        }

        /// <summary>
        /// 与一个Accuracy结构比较，以指示相对于另一个Accuracy结构处于前面位置还是后面位置，或者它们是否位于同一个位置上
        /// </summary>
        /// <param name="value">要与当前实例进行比较的Accuracy</param>
        /// <returns>一个带符号的数字，指示相对于另一个Accuracy结构处于前面位置还是后面位置，或者它们是否位于同一个位置上</returns>
        public int CompareTo(object value)
        {
            // Any argument that is not an Accuracy, null included, ranks before this instance (-1)
            // instead of causing an exception.
            if (value is Accuracy)
            {
                Accuracy arg = (Accuracy)value;
                // This uses the throwing operators, so an invalid operand raises
                // CalculateException. The result is 0 only when neither strict test holds, so
                // values within the tolerance of == still give 1 or -1.
                if (this < arg) return -1;
                else if (this > arg) return 1;
                else return 0;
            }
            return -1;
        }

        /// <summary>
        /// 与一个Accuracy结构比较，以指示相对于另一个Accuracy结构处于前面位置还是后面位置，或者它们是否位于同一个位置上
        /// </summary>
        /// <param name="value">要与当前实例进行比较的Accuracy</param>
        /// <returns>一个带符号的数字，指示相对于另一个Accuracy结构处于前面位置还是后面位置，或者它们是否位于同一个位置上</returns>
        public int CompareTo(Accuracy value)
        {
            // Same ordering as the object overload but without the type check; invalid or
            // unbridgeable operands throw.
            if (this < value) return -1;
            else if (this > value) return 1;
            else return 0;
        }

        /// <summary>
        /// 检查Accuracy结构是否等于另一个Accuracy结构
        /// </summary>
        /// <param name="obj">一个Accuracy结构</param>
        /// <returns>如果当前实例等于Accuracy结构，则值为true，否则为false</returns>
        public bool Equals(Accuracy obj)
        {
            // Boxing sends this through Equals(object), so both overloads share its non-throwing
            // checks.
            return Equals((object)obj);
        }

        /// <summary>
        /// 检查Accuracy结构是否等于一个对象
        /// </summary>
        /// <param name="obj">一个对象</param>
        /// <returns>如果当前实例等于该对象，则值为true，否则为false</returns>
        public override bool Equals(object obj)
        {
            // Non-Accuracy objects, null included, empty instances and incompatible units return
            // false.
            if (obj is Accuracy)
            {
                Accuracy accuracy = ((Accuracy)obj);
                // These guards come first so that Equals returns false in exactly the cases where
                // == would throw.
                if (accuracy.IsEmpty() || this.IsEmpty() || !UnitConverter.HasBridge(accuracy.Unit, this.Unit)) return false;
                // The argument is on the left of ==, so the tolerance is measured in the
                // argument's unit, not in this instance's unit.
                return accuracy == this;
            }
            return false;
        }

        /// <summary>
        /// 获取该Accuracy结构的哈希代码
        /// </summary>
        /// <returns>32位有符号整数哈希代码</returns>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }

        /// <summary>
        /// 指示当前Accuracy是否无效
        /// </summary>
        /// <returns>如果数值为NaN或单位无效，则值为true；否则为false</returns>
        public bool IsEmpty()
        {
            // Zero and negative numbers count as valid; only NaN or a unit whose own IsEmpty is
            // true make the value invalid.
            return (Double.IsNaN(this.Value)) || (this.Unit.IsEmpty());
        }

        /// <summary>
        /// 指示一个Accuracy是否无效
        /// </summary>
        /// <param name="value">要检查的Accuracy</param>
        /// <returns>如果数值为NaN或单位无效，则值为true；否则为false</returns>
        public static bool IsEmpty(Accuracy value)
        {
            return value.IsEmpty();
        }

        /// <summary>
        /// 将指定的数值和单位字符串转换成Accuracy结构
        /// </summary>
        /// <param name="value">Accuracy结构的数值</param>
        /// <param name="unit">Accuracy结构的单位字符串</param>
        /// <returns>与数值和单位等效的Accuracy结构</returns>
        public static Accuracy Parse(String value, String unit)
        {
            // Whatever unit Unit.Parse returns still passes through the constructor's
            // AccuracyUnitCollection check.
            return Parse(value, Unit.Parse(unit));
        }

        /// <summary>
        /// 将指定的数值和单位字符串转换成Accuracy结构
        /// </summary>
        /// <param name="value">Accuracy结构的数值</param>
        /// <param name="unit">Accuracy结构的单位字符串</param>
        /// <returns>与数值和单位等效的Accuracy结构</returns>
        public static Accuracy Parse(double value, String unit)
        {
            return new Accuracy(value, Unit.Parse(unit));
        }

        /// <summary>
        /// 将指定的数值和单位字符串转换成Accuracy结构
        /// </summary>
        /// <param name="value">Accuracy结构的数值</param>
        /// <param name="unit">Accuracy结构的单位</param>
        /// <returns>与数值和单位等效的Accuracy结构（数值为空或无法解析时，数值为NaN）</returns>
        public static Accuracy Parse(String value, Unit unit)
        {
            double dpv = Double.NaN;

            // Null or empty text yields NaN with the given unit, so the result IsEmpty and
            // TryParse reports false.
            if (String.IsNullOrEmpty(value))
                return new Accuracy(Double.NaN, unit);
            // Double.TryParse leaves dpv at 0 when it fails, so dpv is reset to NaN; without that
            // reset, text such as "abc" would become a valid 0. InvariantCulture makes "." the
            // decimal point whatever the thread culture, and NumberStyles.Any accepts forms such
            // as "1e-3", read as 0.001.
            if (!Double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dpv)) dpv = Double.NaN;
            return new Accuracy(dpv, unit);
        }

        /// <summary>
        /// 将指定的数值和单位字符串转换成Accuracy结构
        /// </summary>
        /// <param name="value">Accuracy结构的数值</param>
        /// <param name="unit">Accuracy结构的单位</param>
        /// <returns>与数值和单位等效的Accuracy结构</returns>
        public static Accuracy Parse(double value, Unit unit)
        {
            return new Accuracy(value, unit);
        }

        /// <summary>
        /// 将当前Accuracy结构转换为它的等效字符串表示
        /// </summary>
        /// <returns>Accuracy结构的字符串表示：±数值单位</returns>
        public override string ToString()
        {
            // An invalid instance prints as an empty string rather than as "±NaN".
            if (double.IsNaN(_value) || this._unit.IsEmpty()) return "";

            // Uses "G" with the current culture; e.g. Per_0_5 gives "±0.5" followed by the unit
            // text, or "±0,5" under a culture that uses a comma decimal separator.
            return this.ToString("G");
        }

        /// <summary>
        /// 将当前Accuracy结构转换为它的等效字符串表示
        /// </summary>
        /// <param name="provider">用于此字符串格式化的IFormatProvider</param>
        /// <returns>Accuracy结构的字符串表示：±数值单位</returns>
        public string ToString(IFormatProvider provider)
        {
            if (double.IsNaN(_value) || this._unit.IsEmpty()) return "";

            // The provider affects only the number; the unit text comes from Unit.ToString
            // unchanged.
            return this.ToString("G", provider);
        }

        /// <summary>
        /// 将当前Accuracy结构转换为它的等效字符串表示
        /// </summary>
        /// <param name="format">标准或自定义格式字符串</param>
        /// <returns>Accuracy结构的字符串表示：±数值单位</returns>
        public string ToString(string format)
        {
            if (double.IsNaN(_value) || this._unit.IsEmpty()) return "";

            // The number and unit are joined with no separator, and the number is written in the
            // current culture. Parse takes the number and unit separately in invariant culture, so
            // feeding this text back to Parse does not recover the value.
            return ("±" + this._value.ToString(format) + this._unit.ToString());
        }

        /// <summary>
        /// 将当前Accuracy结构转换为它的等效字符串表示
        /// </summary>
        /// <param name="format">标准或自定义格式字符串</param>
        /// <param name="provider">用于此字符串格式化的IFormatProvider</param>
        /// <returns>Accuracy结构的字符串表示：±数值单位</returns>
        public string ToString(string format, IFormatProvider provider)
        {
            if (double.IsNaN(_value) || this._unit.IsEmpty()) return "";

            // Same layout as the other overloads, with both the format and the provider applied
            // only to the number.
            return ("±" + this._value.ToString(format, provider) + this._unit.ToString());
        }

        /// <summary>
        /// 将指定的数值和单位字符串转换成Accuracy结构
        /// </summary>
        /// <param name="value">Accuracy结构的数值</param>
        /// <param name="unit">Accuracy结构的单位字符串</param>
        /// <param name="result">转换得到的Accuracy结构</param>
        /// <returns>如果数值的格式正确，则值为true；否则为false</returns>
        public static bool TryParse(String value, String unit, out Accuracy result)
        {
            result = Accuracy.Parse(value, unit);
            // result is always assigned, even on failure; false means it IsEmpty, which covers a
            // NaN number as well as an empty unit.
            return (!result.IsEmpty());
        }

        /// <summary>
        /// 将指定的数值和单位字符串转换成Accuracy结构
        /// </summary>
        /// <param name="value">Accuracy结构的数值</param>
        /// <param name="unit">Accuracy结构的单位字符串</param>
        /// <param name="result">转换得到的Accuracy结构</param>
        /// <returns>如果转换成功，则值为true；否则为false</returns>
        public static bool TryParse(double value, String unit, out Accuracy result)
        {
            result = Accuracy.Parse(value, unit);
            // A finite number with a unit that stays non-empty always succeeds; NaN or an empty
            // unit gives false.
            return (!result.IsEmpty());
        }

        /// <summary>
        /// 将指定的数值和单位转换成Accuracy结构
        /// </summary>
        /// <param name="value">Accuracy结构的数值</param>
        /// <param name="unit">Accuracy结构的单位</param>
        /// <param name="result">转换得到的Accuracy结构</param>
        /// <returns>如果数值的格式正确，则值为true；否则为false</returns>
        public static bool TryParse(String value, Unit unit, out Accuracy result)
        {
            result = Accuracy.Parse(value, unit);
            // Empty or unparsable text gives false, and result then holds NaN with the
            // constructor-checked unit.
            return (!result.IsEmpty());
        }

        /// <summary>
        /// 将指定的数值和单位转换成Accuracy结构
        /// </summary>
        /// <param name="value">Accuracy结构的数值</param>
        /// <param name="unit">Accuracy结构的单位</param>
        /// <param name="result">转换得到的Accuracy结构</param>
        /// <returns>如果转换成功，则值为true；否则为false</returns>
        public static bool TryParse(double value, Unit unit, out Accuracy result)
        {
            result = Accuracy.Parse(value, unit);
            // An explicit double.NaN input also gives false.
            return (!result.IsEmpty());
        }

        /// <summary>
        /// 将当前Accuracy结构转换到指定单位
        /// </summary>
        /// <param name="unit">指定的单位</param>
        /// <returns>要转换到制定单位的当前Accuracy结构（如果数据有误，返回Accuracy.Empty）</returns>
        public Accuracy ToUnit(Unit unit)
        {
            // Only a unit in AccuracyUnitCollection is accepted as a target; any other target
            // falls through to Accuracy.Empty without throwing.
            if (AccuracyUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // An invalid source is not converted: a NaN number is relabelled with the
                    // target unit and stays NaN, while a number whose unit is empty is returned
                    // unchanged in its old unit.
                    if (double.IsNaN(this.Value)) return new Accuracy(double.NaN, unit);
                    else return this;
                }

                // A valid source whose unit cannot be bridged to the target throws
                // CalculateException instead of returning Empty.
                if (!UnitConverter.HasBridge(this.Unit, unit)) throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
                // Transfer applies both units' base-equivalence scale and offset; e.g. from a unit
                // with K=1, B=0 to one with K=100, B=0, the value 0.5 becomes 50.
                return new Accuracy(UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
            }

            return Accuracy.Empty;
        }

        /// <summary>
        /// 将制定Accuracy结构转换到指定单位
        /// </summary>
        /// <param name="oldValue">指定的Accuracy结构</param>
        /// <param name="unit">指定的单位</param>
        /// <returns>要转换到制定单位的Accuracy结构（如果数据有误，返回Accuracy.Empty）</returns>
        public static Accuracy ConvertTo(Accuracy oldValue, Unit unit)
        {
            // Static form with the same results and exceptions as ToUnit.
            return oldValue.ToUnit(unit);
        }
        #endregion Public methods.
    }
}
