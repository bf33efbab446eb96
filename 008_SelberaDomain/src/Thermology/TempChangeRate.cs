/*
 * Represents a temperature change rate as a double paired with a unit that the constructor
 * restricts to TempChangeRateUnitCollection. The ordering and arithmetic operators throw
 * CalculateException on empty operands or on unit pairs with no UnitConverter bridge. They then
 * convert the right operand into the left operand's unit and work on raw doubles. Equality allows
 * a 1e-06 tolerance after conversion: == returns false on empty operands but throws on unbridged
 * units, while Equals returns false in both cases. Parse and TryParse mark failed input with NaN,
 * which IsEmpty reports.
 */
using System;



namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// 温度変化量
    /// </summary>
    [Serializable()]
    public struct TempChangeRate : IPhysicalQuantity, IComparable, IFormattable, IComparable<TempChangeRate>, IEquatable<TempChangeRate>
    {
        /// <summary>
        /// NaN here marks an empty or unparsed value, and IsEmpty tests for it.
        /// </summary>
        private double _value;
        /// <summary>
        /// Only the constructor filters this against TempChangeRateUnitCollection; the Unit setter
        /// writes it directly.
        /// </summary>
        private Unit _unit;

        /// <summary>
        /// 温度変化量
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="unit">単位</param>
        public TempChangeRate(double value, [UnitType(typeof(TempChangeRateUnit))] Unit unit)
        {
            // The value is stored unchecked, so NaN and infinities are accepted.
            _value = value;

            // A unit outside TempChangeRateUnitCollection is replaced by Unit.unknown rather than
            // rejected with an exception.
            if (TempChangeRateUnitCollection.Units.Contains(unit))
                _unit = unit;
            else
                _unit = Unit.unknown;
        }

        /// <summary>
        /// 値
        /// </summary>
        public double Value
        {
            get { return _value; }
            // Changes the number without touching the unit, so the quantity is reinterpreted, not
            // converted.
            set { _value = value; }
        }

        /// <summary>
        /// 単位
        /// </summary>
        [UnitType(typeof(TempChangeRateUnit))]
        public Unit Unit
        {
            get { return _unit; }
            // Unlike the constructor, this setter stores any unit without checking
            // TempChangeRateUnitCollection; ToUnit is the way to change unit and value together.
            set { _unit = value; }
        }

        /// <summary>
        /// 空の値
        /// </summary>
        public static TempChangeRate Empty
        {
            get
            {
                // The NaN value makes IsEmpty true whatever Unit.unknown reports, so == returns
                // false against Empty and the ordering and arithmetic operators throw on it.
                return new TempChangeRate(double.NaN, Unit.unknown);
            }
        }

        /// <summary>
        /// 非等号演算子のオーバーロード
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator !=(TempChangeRate left, TempChangeRate right)
        {
            // Plain negation of ==, so it is true whenever either side is empty and throws
            // CalculateException for unbridged units.
            return !(left == right);
        }

        /// <summary>
        /// 小なり演算子のオーバーロード
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator <(TempChangeRate left, TempChangeRate right)
        {
            // Empty operands throw instead of giving false, so CompareTo, and any sort that relies
            // on it, fails on Empty or NaN values.
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            // Checked before conversion so that Transfer is only asked to convert pairs that
            // UnitConverter can bridge.
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double dd2;

            // Right is expressed in left's unit; left is never converted, so the comparison
            // happens on left's scale.
            dd2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // Exact comparison with no tolerance, unlike ==.
            return left.Value < dd2;
        }

        /// <summary>
        /// 小なりイコール演算子のオーバーロード
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator <=(TempChangeRate left, TempChangeRate right)
        {
            // Same guards and conversion as <; only the final comparison differs.
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double dd2;

            dd2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return left.Value <= dd2;
        }

        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator ==(TempChangeRate left, TempChangeRate right)
        {
            // Empty on either side gives false rather than an exception, so Empty == Empty is
            // false and x != Empty is true.
            if (left.IsEmpty())
                return false;
            if (right.IsEmpty())
                return false;

            // Unlike the empty case, incompatible units throw here.
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double dd2;

            dd2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // The tolerance is measured in left's unit: if left is 2.0 and Transfer returns
            // 2.0000004 for right, the gap of 4e-07 is under 1e-06 and the result is true, while a
            // gap of 2e-06 gives false.
            return Math.Abs(left._value - dd2) < 1e-06;
        }

        /// <summary>
        /// 大なり演算子のオーバーロード
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator >(TempChangeRate left, TempChangeRate right)
        {
            // Same guards and conversion as <, with a strict greater-than at the end.
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double dd2;

            dd2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return left.Value > dd2;
        }

        /// <summary>
        /// 大なりイコール演算子のオーバーロード
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator >=(TempChangeRate left, TempChangeRate right)
        {
            // Same guards and conversion as <, with greater-or-equal at the end.
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));

            double dd2;

            dd2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return left.Value >= dd2;
        }

        /// <summary>
        /// 減算演算子のオーバーロード
        /// 単位は左辺に合わせる
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static TempChangeRate operator -(TempChangeRate left, TempChangeRate right)
        {
            // Subtraction rejects empty operands with CalculateException rather than returning
            // Empty.
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            double dd2;

            // The result is in left's unit: if left is 5 K/min and Transfer gives 2 for right in
            // K/min, the result is 3 K/min.
            dd2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            // The constructor filters left.Unit again, so a left whose Unit was set outside the
            // collection yields a result carrying Unit.unknown.
            return new TempChangeRate(left.Value - dd2, left.Unit);
        }

        /// <summary>
        /// 和演算子のオーバーロード
        /// 単位は左辺に合わせる
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static TempChangeRate operator +(TempChangeRate left, TempChangeRate right)
        {
            // Same guards and unit handling as subtraction; the sum is expressed in left's unit.
            if (left.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));

            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.Domain.CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

            double dd2;

            dd2 = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            return new TempChangeRate(left.Value + dd2, left.Unit);
        }

        /// <summary>
        /// 絶対値
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TempChangeRate Abs(TempChangeRate value)
        {
            // Drops the sign and keeps the unit; Math.Abs leaves NaN as NaN, so Abs(Empty) stays
            // empty and does not throw.
            return new TempChangeRate(Math.Abs(value.Value), value.Unit);
        }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int CompareTo(object value)
        {
            // Null and values of any other type take the else branch and give -1, which places
            // this value before them.
            if (value is TempChangeRate)
            {
                TempChangeRate tc = (TempChangeRate)value;
                // Ordering uses the throwing < and >, so empty values or unbridged units raise
                // CalculateException. The result is 0 when neither strict test holds, a check that
                // does not use the 1e-06 tolerance of ==.
                if (this < tc)
                    return -1;
                else if (this > tc)
                    return 1;
                else
                    return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int CompareTo(TempChangeRate value)
        {
            // Same logic as the object overload, without the type test.
            if (this < value)
                return -1;
            else if (this > value)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(TempChangeRate obj)
        {
            // Boxes the argument and reuses the object overload, so both share its non-throwing
            // rules.
            return Equals((object)obj);
        }

        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is TempChangeRate)
            {
                TempChangeRate p2 = (TempChangeRate)obj;
                // Empty values and unbridged units return false here before reaching ==, so Equals
                // gives false where == would throw for unbridged units.
                if (p2.IsEmpty() || this.IsEmpty() || !UnitConverter.HasBridge(p2.Unit, this.Unit)) return false;
                // The operands are reversed: p2 is the left side, so the 1e-06 tolerance is
                // measured in obj's unit.
                return p2 == this;
            }

            return false;
        }

        /// <summary>
        /// 他のタイプがGetHashCodeメソッドをオーバーライドしているのに
        /// Equalsメソッドをオーバーライドしている場合,
        /// Equalsメソッドの指定の仕様から、
        /// GetHashCodeメソッドも再定義しなければならないので、
        /// GetHashCodeメソッドの結果が衝突してもかまわないので定数を返す
        /// （等号は単位換算と許容誤差を用いるため、等しい値は同じハッシュ値となる必要がある）
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// 空かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Empty means a NaN value or a unit that Unit.IsEmpty reports as empty; a value of 0
            // on its own is not empty.
            return (double.IsNaN(this.Value) || this.Unit.IsEmpty());
        }

        /// <summary>
        /// 空かどうか
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsEmpty(TempChangeRate value)
        {
            // The argument is a struct, so there is no null case.
            return (value.IsEmpty());
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public static TempChangeRate Parse(string value, string unit)
        {
            // The unit string goes through the general Unit.Parse, and the constructor then
            // replaces any unit missing from TempChangeRateUnitCollection with Unit.unknown.
            return Parse(value, Unit.Parse(unit));
        }
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public static TempChangeRate Parse(double value, string unit)
        {
            return new TempChangeRate(value, Unit.Parse(unit));
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public static TempChangeRate Parse(string value, Unit unit)
        {
            double dd = double.NaN;

            // Null or "" gives NaN with the given unit, so the result is empty and TryParse
            // returns false.
            if (string.IsNullOrEmpty(value))
                return new TempChangeRate(double.NaN, unit);

            // NumberStyles.Any with InvariantCulture takes a dot as decimal point and a comma as
            // group separator, so "1.5" reads as 1.5 and "1,5" as 15; text that still fails
            // becomes NaN.
            if (!double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dd))
                dd = double.NaN;

            return new TempChangeRate(dd, unit);
        }
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public static TempChangeRate Parse(double value, Unit unit)
        {
            return new TempChangeRate(value, unit);
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public override string ToString()
        {
            // Value and unit are joined by one space with no empty check, so Empty prints its NaN
            // text followed by the unit's string.
            return _value.ToString() + " " + _unit.ToString();
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="output"></param>
        /// <param name="unit"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public string ToString(IFormatProvider provider)
        {
            // The provider shapes only the number; the unit uses its default string form.
            return _value.ToString(provider) + " " + _unit.ToString();
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="output"></param>
        /// <param name="unit"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ToString(string format)
        {
            return _value.ToString(format) + " " + _unit.ToString();
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="output"></param>
        /// <param name="unit"></param>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public string ToString(string format, IFormatProvider provider)
        {
            // IFormattable entry point, reached by composite formatting such as "{0:F2}".
            return _value.ToString(format, provider) + " " + _unit.ToString();
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public static bool TryParse(string value, string unit, out TempChangeRate result)
        {
            // Result is assigned before the check, so on false it holds the empty parsed value
            // rather than a default struct.
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public static bool TryParse(double value, string unit, out TempChangeRate result)
        {
            // A double input fails only when it is NaN or when the resulting value's unit reports
            // empty.
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public static bool TryParse(string value, Unit unit, out TempChangeRate result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            else
                return true;
        }
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public static bool TryParse(double value, Unit unit, out TempChangeRate result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 単位変換
        /// </summary>
        /// <param name="output"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public TempChangeRate ToUnit(Unit unit)
        {
            // A target unit outside the collection gives Empty regardless of this value.
            if (TempChangeRateUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // An empty value that is NaN stays NaN but takes the new unit; a non-NaN value
                    // that is empty only because of its unit is returned unchanged.
                    if (double.IsNaN(this.Value))
                        return new TempChangeRate(double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    // The bridge check throws CalculateException before any conversion is
                    // attempted.
                    if (!UnitConverter.HasBridge(this.Unit, unit))
                        throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
                    // UnitConverter.Transfer produces the number in the target unit, and a new
                    // value is returned, so this instance is not modified.
                    return new TempChangeRate(UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
                }
            }
            else
            {
                return Empty;
            }
        }

        /// <summary>
        /// 単位変換
        /// </summary>
        /// <param name="output"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public TempChangeRate ToUnit_Span(Unit unit)
        {
            // Follows ToUnit step for step; only the conversion call at the end differs.
            if (TempChangeRateUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    if (double.IsNaN(this.Value))
                        return new TempChangeRate(double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    if (!UnitConverter.HasBridge(this.Unit, unit))
                        throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
                    // Conversion uses UnitConverter.Transfer_Span instead of Transfer.
                    return new TempChangeRate(UnitConverter.Transfer_Span(this.Value, this.Unit, unit), unit);
                }

            }
            else
            {
                return Empty;
            }
        }


        /// <summary>
        /// 単位変換
        /// </summary>
        /// <param name="output"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static TempChangeRate ConvertTo(TempChangeRate oldValue, Unit unit)
        {
            // Static wrapper over ToUnit, not ToUnit_Span.
            return oldValue.ToUnit(unit);
        }
    }
}
