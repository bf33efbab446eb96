/*
 * Holds a humidity range as two raw doubles sharing one unit. Each read of Lower or Upper rebuilds
 * Humidity objects from them, so containment and equality go through Humidity's own operators. A
 * range is empty when either bound is empty or both bounds are exactly 0, and ToString, GetSpan,
 * == and ToUnit test that state first. ToUnit accepts only units listed in HumidityUnitCollection
 * and asks UnitConverter for a bridge before converting both bounds, throwing CalculateException
 * when there is none.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// 湿度上下限範囲
    /// </summary>
    [Serializable()]
    public class HumidityRange:IPhysicalQuantityRange,IFormattable,IEquatable<HumidityRange>
    {
        /// <summary>
        /// Bounds are kept as plain numbers in the unit held in _unit, not as Humidity objects;
        /// Upper and Lower pair each number with that unit on demand.
        /// </summary>
        private double _upperValue;
        private double _lowerValue;

        /// <summary>
        /// Single unit shared by both bounds, so changing it reinterprets both numbers at once.
        /// </summary>
        private Unit _unit;

        /// <summary>
        /// 湿度上下限範囲
        /// </summary>
        /// <param name="up">上限値</param>
        /// <param name="down">下限値</param>
        /// <param name="unit">単位</param>
        public HumidityRange(double down, double up, [UnitType(typeof(HumidityUnit))] Unit unit)
        {
            // Values and unit are stored as given: nothing checks that down is at most up or that
            // unit belongs to HumidityUnitCollection.
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }

        /// <summary>
        /// 湿度上下限範囲
        /// </summary>
        /// <param name="up">上限値</param>
        /// <param name="down">下限値</param>
        public HumidityRange(Humidity down, Humidity up)
        {
            // The stored unit comes from up alone and down.Value is kept without conversion, so
            // both arguments are expected in the same unit.
            _lowerValue = down.Value;
            _upperValue = up.Value;
            _unit = up.Unit;
        }

        /// <summary>
        /// 上限値
        /// </summary>
        public double UpperValue
        {
            get { return _upperValue; }
            set { _upperValue = value; }
        }

        /// <summary>
        /// 下限値
        /// </summary>
        public double LowerValue
        {
            get { return _lowerValue; }
            set { _lowerValue = value; }
        }

        /// <summary>
        /// 単位
        /// </summary>
        [UnitType(typeof(HumidityUnit))]
        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// 湿度上限
        /// </summary>
        public Humidity Upper
        {
            get
            {
                // A new Humidity is built on every read, so later changes through UpperValue or
                // Unit show up on the next read.
                return new Humidity(_upperValue, _unit);
            }
        }

        /// <summary>
        /// 湿度下限
        /// </summary>
        public Humidity Lower
        {
            get
            {
                return new Humidity(_lowerValue, _unit);
            }
        }

        /// <summary>
        /// 空の値
        /// </summary>
        public static HumidityRange Empty
        {
            get
            {
                // Each access builds a new instance, so altering one returned Empty through its
                // setters does not affect later ones.
                return new HumidityRange(double.NaN, double.NaN, Unit.unknown);
            }
        }


        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool operator ==(HumidityRange r1, HumidityRange r2)
        {
            // The same reference, including two nulls, is equal before any null or empty test
            // runs.
            if (ReferenceEquals(r1, r2))
                return true;
            // The cast to object makes this a reference null test instead of a recursive call into
            // this operator.
            if ((object)r1 == null || (object)r2 == null)
                return false;
            // Two empty ranges are equal whatever numbers or units they hold, so a 0..0 range
            // equals Empty (NaN..NaN); an empty range never equals a non-empty one.
            if (r1.IsEmpty() || r2.IsEmpty())
                return r1.IsEmpty() && r2.IsEmpty();
            // Both bounds are compared with Humidity's == operator, each in this range's own unit.
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }

        /// <summary>
        /// 非等号演算子のオーバーロード
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool operator !=(HumidityRange r1, HumidityRange r2)
        {
            // Defined as the negation of ==, so the null and empty rules carry over unchanged.
            return !(r1 == r2);
        }

        /// <summary>
        /// 引数の範囲を含んでいるかどうか
        /// </summary>
        /// <param name="r">湿度範囲</param>
        /// <returns>引数の範囲を含んでいればtrue</returns>
        public bool Contains(HumidityRange r)
        {
            // Inclusive at both ends: the test uses Humidity's <= and >= rather than strict
            // operators.
            return this.Lower <= r.Lower && this.Upper >= r.Upper;
        }

        /// <summary>
        /// 引数の湿度を含んでいるかどうか
        /// </summary>
        /// <param name="p">湿度</param>
        /// <returns>引数の湿度を含んでいればtrue</returns>
        public bool Contains(Humidity p)
        {
            // Same inclusive test for a single humidity, checked against each bound.
            return this.Lower <= p && this.Upper >= p;
        }

        /// <summary>
        /// 幅を求める
        /// </summary>
        /// <returns></returns>
        public double GetSpan()
        {
            // Empty ranges report zero width; otherwise the absolute difference ignores bound
            // order, so 40..60 and 60..40 both give 20.
            if (this.IsEmpty())
                return 0;
            else
                return Math.Abs(this.Upper.Value - this.Lower.Value);
        }

        /// <summary>
        /// +-の範囲ならtrue
        /// </summary>
        /// <returns></returns>
        public bool IsDoubleRange()
        {
            // Both tests are strict and use the stored numbers in this range's unit: -5..5 gives
            // true, while 0..5, which only touches zero, gives false.
            return this.Upper.Value > 0 && this.Lower.Value < 0;
        }


        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(HumidityRange obj)
        {
            // Delegates to == with the operands swapped, so a null argument gives false through
            // the operator's null test.
            HumidityRange r2 = obj;
            return r2 == this;
        }


        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Any argument that is not a HumidityRange, null included, gives false; otherwise the
            // == rules apply.
            if (obj is HumidityRange)
            {
                HumidityRange r2 = (HumidityRange)obj;
                return r2 == this;
            }

            return false;
        }


        /// <summary>
        /// 他のタイプがGetHashCodeメソッドをオーバーライドしているのに
        /// Equalsメソッドをオーバーライドしている場合,
        /// Equalsメソッドの指定の仕様から、
        /// GetHashCodeメソッドも再定義しなければならないので、
        /// GetHashCodeメソッドの結果が衝突してもかまわないので定数を返す
        /// （等号は許容誤差を用いるため、等しい値は同じハッシュ値となる必要がある）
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
            // Empty when Humidity reports either rebuilt bound as empty, or when both stored
            // values are exactly 0, so a 0..0 range is treated like Empty.
            return (this.Lower.IsEmpty() || this.Upper.IsEmpty() || (_lowerValue == _upperValue && _lowerValue == 0));
        }
        /// <summary>
        /// 空かどうか
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static bool IsEmpty(HumidityRange range)
        {
            // A null argument throws NullReferenceException because the call goes straight to the
            // instance method.
            return (range.IsEmpty());
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Empty ranges print as an empty string; otherwise the text is the two bounds in
            // parentheses joined by ～ and followed by the unit, e.g. 20 and 80 give (20～80) plus
            // the unit text.
            if (this.IsEmpty())
                return string.Empty;
            else
                return string.Format("({0}～{1}){2}",
                    (this._lowerValue == double.NaN ? "?" : _lowerValue.ToString()),
                    (this._upperValue == double.NaN ? "?" : _upperValue.ToString()),
                    _unit);
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public string ToString(IFormatProvider provider)
        {
            // Same layout; the provider shapes only the two numbers, while the unit uses its
            // default string form.
            if (this.IsEmpty())
                return string.Empty;
            else
                return string.Format("({0}～{1}){2}", this._lowerValue.ToString(provider), this._upperValue.ToString(provider), _unit);
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ToString(string format)
        {
            // The format string applies to both bounds alike, so "F1" renders 20 with one decimal
            // place.
            if (this.IsEmpty())
                return string.Empty;
            else
                return string.Format("({0}～{1}){2}", this._lowerValue.ToString(format), this._upperValue.ToString(format), _unit);
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public string ToString(string format, IFormatProvider provider)
        {
            // This overload satisfies IFormattable, so composite formatting such as
            // string.Format("{0:F1}", range) reaches it.
            if (this.IsEmpty())
                return string.Empty;
            else
                return string.Format("({0}～{1}){2}", this._lowerValue.ToString(format, provider), this._upperValue.ToString(format, provider), _unit);
        }

        /// <summary>
        /// 単位変換
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public HumidityRange ToUnit(Unit unit)
        {
            // A target unit outside HumidityUnitCollection gives a new Empty range instead of an
            // exception.
            if (HumidityUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // An empty range comes back as this same instance, keeping its original unit.
                    return this;
                }
                else
                {
                    // The bridge is checked from the current unit to the target; without one,
                    // CalculateException is thrown before any value is converted.
                    if (!UnitConverter.HasBridge(this.Upper.Unit, unit))
                        throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Upper.Unit.ToString(), unit.ToString()));

                    // Each bound goes through UnitConverter.Transfer separately into a new
                    // instance in the target unit; this instance is left unchanged.
                    return new HumidityRange(UnitConverter.Transfer(Lower.Value, Lower.Unit, unit), UnitConverter.Transfer(Upper.Value, Upper.Unit, unit), unit);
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
        /// <param name="unit"></param>
        /// <returns></returns>
        public static HumidityRange ConvertTo(HumidityRange range, Unit unit)
        {
            // A null range throws NullReferenceException here.
            return range.ToUnit(unit);
        }
    }
}
