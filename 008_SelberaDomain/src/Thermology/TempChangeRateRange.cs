/*
 * Holds a lower and an upper temperature change rate as two doubles with one shared unit. Each
 * read of Lower or Upper rebuilds TempChangeRate values from them, so comparisons use
 * TempChangeRate's operators and their unit checks. When given two TempChangeRate values in
 * different units, the constructor converts the upper into the lower's unit, or falls back to NaN
 * bounds with Unit.unknown when UnitConverter has no bridge. A range is empty when either bound is
 * empty or both are exactly 0. ToString, GetSpan and ToUnit test this first, while == and Contains
 * rely on the bound operators, which return false or throw on empty bounds.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// 上下限付き温度変化率
    /// </summary>
    [Serializable()]
    public struct TempChangeRateRange : IPhysicalQuantityRange, IFormattable, IEquatable<TempChangeRateRange>
    {
        /// <summary>
        /// Stored without an ordering check; the unit is only filtered against
        /// TempChangeRateUnitCollection when Upper or Lower wraps these numbers in a
        /// TempChangeRate.
        /// </summary>
        private double _upperValue;
        private double _lowerValue;

        private Unit _unit;

        /// <summary>
        /// 上下限付き温度変化率
        /// </summary>
        /// <param name="up"></param>
        /// <param name="down"></param>
        public TempChangeRateRange(double down, double up, [UnitType(typeof(TempChangeRateUnit))] Unit unit)
        {
            // Nothing is validated here: unit may be any Unit, and down may exceed up.
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }

        /// <summary>
        /// 上下限付き温度変化率
        /// </summary>
        /// <param name="up"></param>
        /// <param name="down"></param>
        public TempChangeRateRange(TempChangeRate down, TempChangeRate up)
        {
            // With the same unit on both sides, the values are copied as they stand.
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
                    // With differing but bridged units, up is converted into down's unit, e.g.
                    // down in K/min and up in K/h give a range in K/min; down itself is not
                    // converted.
                    var t = up.ToUnit(down.Unit);
                    _lowerValue = down.Value;
                    _upperValue = t.Value;
                    _unit = t.Unit;
                }
                else
                {
                    // With no bridge, both bounds become NaN with Unit.unknown, the same content
                    // as Empty, instead of throwing.
                    _lowerValue = double.NaN;
                    _upperValue = double.NaN;
                    _unit = Unit.unknown;
                }


            }
        }

        /// <summary>
        /// 上限値
        /// </summary>
        public double UpperValue
        {
            get { return _upperValue; }
            // The setters change the stored numbers without any conversion.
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
        [UnitType(typeof(TempChangeRateUnit))]
        public Unit Unit
        {
            get { return _unit; }
            // Setting Unit reinterprets both stored numbers in the new unit rather than converting
            // them.
            set { _unit = value; }
        }

        /// <summary>
        /// 温度変化率上限
        /// </summary>
        public TempChangeRate Upper
        {
            get
            {
                // Built fresh on each read, and the TempChangeRate constructor replaces a unit
                // outside TempChangeRateUnitCollection with Unit.unknown.
                return new TempChangeRate(_upperValue, _unit);
            }
        }

        /// <summary>
        /// 温度変化率下限
        /// </summary>
        public TempChangeRate Lower
        {
            get
            {
                return new TempChangeRate(_lowerValue, _unit);
            }
        }

        /// <summary>
        /// 空の値
        /// </summary>
        public static TempChangeRateRange Empty
        {
            get
            {
                // Both bounds are NaN, so Empty.IsEmpty() is true.
                return new TempChangeRateRange(double.NaN, double.NaN, Unit.unknown);
            }
        }



        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool operator ==(TempChangeRateRange r1, TempChangeRateRange r2)
        {
            // Delegates to TempChangeRate ==, so a range with any empty bound is unequal to
            // everything, itself and Empty included, and bounds in unbridged units throw
            // CalculateException.
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }

        /// <summary>
        /// 非等号演算子のオーバーロード
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool operator !=(TempChangeRateRange r1, TempChangeRateRange r2)
        {
            // Written bound by bound, this is the negation of == and throws in the same cases.
            return r1.Lower != r2.Lower || r1.Upper != r2.Upper;
        }



        /// <summary>
        /// 引数の範囲を含んでいるかどうか
        /// </summary>
        /// <param name="r">温度範囲</param>
        /// <returns>引数の範囲を含んでいればtrue</returns>
        public bool Contains(TempChangeRateRange r)
        {
            // Inclusive containment via TempChangeRate <= and >=, which throw CalculateException
            // for empty bounds or unbridged units instead of giving false; e.g. -2..3 K/min
            // contains -1..3 K/min.
            return this.Lower <= r.Lower && this.Upper >= r.Upper;
        }

        /// <summary>
        /// 引数の温度変化率を含んでいるかどうか
        /// </summary>
        /// <param name="p">温度変化率</param>
        /// <returns>引数の温度変化率を含んでいればtrue</returns>
        public bool Contains(TempChangeRate p)
        {
            // A single value is tested inclusively: for -2..3, both -2 and 3 are contained, while
            // 3.5 is not.
            return this.Lower <= p && this.Upper >= p;
        }

        /// <summary>
        /// 幅を求める
        /// </summary>
        /// <returns></returns>
        public double GetSpan()
        {
            // Empty ranges report 0; otherwise the absolute difference ignores bound order.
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
            // True only when zero lies strictly inside, e.g. -1..2, comparing the stored numbers
            // in the range's unit.
            return this.Upper.Value > 0 && this.Lower.Value < 0;
        }


        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(TempChangeRateRange obj)
        {
            // Boxes the argument and reuses the object overload.
            return Equals((object)obj);
        }

        /// <summary>
        /// 等号演算子のオーバーロード
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is TempChangeRateRange)
            {
                TempChangeRateRange r2 = (TempChangeRateRange)obj;
                // Uses TempChangeRate.Equals on each bound, which gives false instead of throwing
                // for empty bounds or unbridged units, so Equals can be false where == would
                // throw.
                return Lower.Equals(r2.Lower) && Upper.Equals(r2.Upper);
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
            // Either rebuilt bound being empty, or both stored values exactly 0, makes the range
            // empty: 0..0 is empty, while 0..1 is not.
            return (this.Lower.IsEmpty() || this.Upper.IsEmpty() || (_lowerValue == _upperValue && _lowerValue == 0));
        }
        /// <summary>
        /// 空かどうか
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static bool IsEmpty(TempChangeRateRange range)
        {
            // The argument is a struct, so there is no null case.
            return (range.IsEmpty());
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Empty ranges print as an empty string; otherwise the output is (lower～upper)
            // followed by the unit's default string.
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
            // IFormattable implementation: format and provider apply to both numbers but not to
            // the unit.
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
        public TempChangeRateRange ToUnit(Unit unit)
        {
            // Units outside TempChangeRateUnitCollection give Empty rather than an exception.
            if (TempChangeRateUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // Empty ranges come back unchanged, in their original unit.
                    return this;
                }
                else
                {
                    // The bridge is checked from Upper's unit, the one the TempChangeRate
                    // constructor filtered, before anything is converted.
                    if (!UnitConverter.HasBridge(this.Upper.Unit, unit))
                        throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Upper.Unit.ToString(), unit.ToString()));

                    // Both bounds are converted through TempChangeRate.ToUnit into the same unit,
                    // so the two-value constructor takes its same-unit branch and copies them.
                    return new TempChangeRateRange(this.Lower.ToUnit(unit), this.Upper.ToUnit(unit));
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
        public static TempChangeRateRange ConvertTo(TempChangeRateRange range, Unit unit)
        {
            return range.ToUnit(unit);
        }

    }
}
