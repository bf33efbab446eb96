/*
 * Holds a lower and an upper time bound as two doubles that share one Unit. Lower and Upper
 * rebuild TimeU values on every read, so containment, equality and emptiness follow TimeU's rules,
 * including its exceptions for empty values or units with no bridge. The two-TimeU constructor
 * converts the upper bound into the lower bound's unit, and ToUnit converts both bounds through
 * it. NaN bounds in Unit.unknown make up Empty.
 */
using System;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.TimeU
{
	/// <summary>
	/// Summary description for TimeURange.
	/// </summary>
    [Serializable()]
    public struct TimeURange : IPhysicalQuantityRange, IFormattable, IEquatable<TimeURange>
    {
        private double _upperValue;
        private double _lowerValue;
        // 精度の範囲で、単位に関しては一致しなければならない。
        private Unit _unit;

        /// <summary>
        /// Stores the values and unit with no checks. A unit outside TimeUUnitCollection is kept in
        /// the field, but Lower and Upper carry Unit.unknown instead, because the TimeU constructor
        /// filters it out.
        /// </summary>
        public TimeURange(double down, double up,[UnitType(typeof(TimeUUnit))] Unit unit)
        {
            this._lowerValue = down;
            this._upperValue = up;
            this._unit = unit;
        }

        public TimeURange(TimeU down, TimeU up)
        {
            if (down.Unit == up.Unit)
            {
                this._lowerValue = down.Value;
                this._upperValue = up.Value;
                this._unit = up.Unit;
            }
            else
            {
                if(UnitConverter.HasBridge(down.Unit,up.Unit))
                {
                    // The upper bound is converted with TimeU.ToUnit, and the range keeps the unit
                    // that call returns; that unit is Unit.unknown when down's unit is outside
                    // TimeUUnitCollection.
                    TimeU temp = up.ToUnit(down.Unit);
                    this._lowerValue = down.Value;
                    this._upperValue = temp.Value;
                    this._unit = temp.Unit;
                }
                else
                {
                    // With no bridge, both bounds become NaN in Unit.unknown, the same fields that
                    // Empty has.
                    this._lowerValue = double.NaN;
                    this._upperValue = double.NaN;
                    this._unit = Unit.unknown;
                }
            }
        }

        #region Properties

        public double UpperValue 
		{
			get { return this._upperValue; }
			set { this._upperValue = value; }
		}

		public double LowerValue 
		{
			get { return this._lowerValue; }
			set { this._lowerValue = value; }
		}

     [UnitType(typeof(TimeUUnit))]
		public Unit Unit 
		{
			get { return this._unit; }
			set { this._unit = value; }
		}

		public TimeU Upper 
		{
			// Builds a new TimeU on every read, so the constructor's unit filter applies here, and
			// setting Unit later does not change values already handed out.
			get { return new TimeU(this._upperValue, this._unit); }
		}

		public TimeU Lower 
		{
			get { return new TimeU(this._lowerValue, this._unit); }
		}

        /// <summary>
        /// 空の時間範囲値を生成する。静的プロパティ。
        /// </summary>
        public static TimeURange Empty
        {
            // The bounds of this value have NaN values, so IsEmpty is true for it.
            get { return new TimeURange(Double.NaN, Double.NaN, Unit.unknown); }
        }

        #endregion

		#region Operators
		/// <summary>
		/// 同じ値と単位でとれるか確認する。
		/// </summary>
		/// <remarks>
		/// 単位が違う場合は、単位の変換が必要なため、比較出来ない。
		/// 標準値の係数と基準値が一致していない場合は異常となる。
		/// この場合、２つの値を比較する前に単位をどちらかの標準値の単位に変換する必要がある。
		/// </remarks>
		/// <param name="r1"></param>
		/// <param name="r2"></param>
		/// <returns>true : r1.Lower == r2.Lower かつ r1.Upper == r2.Upper は成立する。
		///          false: r1.Lower != r2.Lower または r1.Upper != r2.Upper が成立する。
		/// </returns>
		public static bool operator ==(TimeURange r1, TimeURange r2)
		{
			// Uses TimeU ==, which is false for empty bounds, so Empty == Empty is false. Bounds
			// in units with no bridge throw CalculateException.
			return (r1.Lower == r2.Lower && r1.Upper == r2.Upper);
		}

		/// <summary>
		/// Not Equal
		/// </summary>
		/// <param name="r1"></param>
		/// <param name="r2"></param>
		/// <returns></returns>
		public static bool operator !=( TimeURange r1, TimeURange r2)
		{
			// Negates each bound's ==, so Empty != Empty is true, and units with no bridge throw
			// here as well.
			return (!(r1.Lower == r2.Lower) || !(r1.Upper == r2.Upper));
		}
        #endregion

        #region Members
        /// <summary>
        /// 自分自身の範囲内に指定した値が含まれているかどうか
        /// 
        /// [Equal]の扱いは、許容 0.0s～0.5s、測定値 0.0sの場合は成立するが、0.5の場合は不成立とする。
        /// 注意：TimeURange.Empty.Contains(0.0s)は成立しない
        /// 
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool Contains(TimeURange r)
        {
            // TimeU's <= and >= convert r's bounds into this range's unit. They throw when either
            // range has an empty bound or the units have no bridge, so Empty.Contains(x) raises
            // CalculateException instead of returning false.
            return (this.Lower <= r.Lower && this.Upper >= r.Upper);
        }

        /// <summary>
        /// 自分自身の範囲内に指定した値が含まれているかどうか
        /// 
        /// [Equal]の扱いは、許容 0.0s～0.5s、測定値 0.0sの場合は成立するが、0.5の場合は不成立とする。
        /// 注意：TimeURange.Empty.Contains(0.0s)は成立しない
        /// 
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Contains(TimeU p)
        {
            // A (0, 0) range counts as empty for IsEmpty, yet its bounds are not empty TimeU
            // values, so the comparisons still run and it contains a zero value in a unit with a
            // bridge.
            return (this.Lower <= p && this.Upper >= p);
        }

		/// <summary>
		/// 空なら 0 を返す
		/// </summary>
		/// <returns></returns>
        public double GetSpan()
        {
            // Takes the absolute difference in the range's own unit, so (5, 2) gives 3; an empty
            // range, (0, 0) included, gives 0.
            return (this.IsEmpty()) ? 0 : Math.Abs(this.Upper.Value - this.Lower.Value);
        }

		/// <summary>
		/// ダブル範囲ならtrue
		/// </summary>
		/// <returns></returns>
        public bool IsDoubleRange()
        {
            // True only when lower < 0 < upper, e.g. (-30, 30); a bound of exactly 0, or a NaN
            // bound, makes it false.
            return (this.Upper.Value > 0 && this.Lower.Value < 0);
        }

        #endregion

        #region IEquatable<TimeURange>メンバ

        public bool Equals(TimeURange obj)
        {
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is TimeURange)
            {
                TimeURange temp = (TimeURange)obj;
                // TimeU.Equals returns false for empty bounds or units with no bridge instead of
                // throwing, so this is the non-throwing counterpart of ==; Empty.Equals(Empty) is
                // false.
                return Lower.Equals(temp.Lower) && Upper.Equals(temp.Upper);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }

        #endregion

        #region IPhysicalQuantity Members

        /// <summary>
        /// TimeURange.Empty[空オブジェクト]と判定するときに使う。
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Empty when either rebuilt bound is empty (a NaN value or an empty unit), or when
            // both stored values are exactly 0.0. So (0, 0) counts as empty while (0, 1) does not.
            return (this.Lower.IsEmpty() || this.Upper.IsEmpty())
                        || (this._lowerValue == this._upperValue
                                    && this._lowerValue == 0.0);
        }
        /// <summary>
        /// TimeURangeのEmpty[空オブジェクト]の判定。
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static bool IsEmpty(TimeURange range)
        {
            return range.IsEmpty();
        }
        #endregion

        #region ToString
        public override string ToString()
        {
            // Empty ranges, (0, 0) included, print as an empty string. Other ranges print as
            // "(lower～upper)" followed by the unit text, with numbers in the current culture, e.g.
            // "(-30～30)" and the unit.
            return this.IsEmpty() ? String.Empty : 
                                    String.Format("({0}～{1}){2}", 
                                                    (_lowerValue == Double.NaN) ? "?" : this._lowerValue.ToString(),
                                                    (_upperValue == Double.NaN) ? "?" : this._upperValue.ToString(),
                                                    this._unit);
        }

        /// <summary>
        /// Format strings
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public string ToString(IFormatProvider provider)
        {
            return this.IsEmpty() ? String.Empty :
										String.Format("({0}～{1}){2}",
                                                        this._lowerValue.ToString(provider), this._upperValue.ToString(provider),
                                                        this._unit);
        }

        public string ToString(string format)
        {
            return this.IsEmpty() ? String.Empty :
										String.Format("({0}～{1}){2}",
                                                        this._lowerValue.ToString(format), this._upperValue.ToString(format),
                                                        this._unit);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return this.IsEmpty() ? String.Empty :
										String.Format("({0}～{1}){2}",
                                                        this._lowerValue.ToString(format, provider), this._upperValue.ToString(format, provider),
                                                        this._unit);
        }
        #endregion

        #region ToUnit

        /// <summary>
        /// Unitへ単位変換する
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public TimeURange ToUnit(Unit unit)
        {
            // Target units outside TimeUUnitCollection give Empty rather than an exception.
            if (!TimeUUnitCollection.Units.Contains(unit))
            {
                return TimeURange.Empty;
            }
            else
            {
                if (this.IsEmpty())
                {
                    // Empty ranges, (0, 0) included, come back unchanged and keep their old unit.
                    return this;
                }
                else
                {
                    // Both bounds share _unit, so checking the upper bound covers both; a target
                    // with no bridge throws CalculateException.
                    if (!UnitConverter.HasBridge(this.Upper.Unit, unit))
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                                                                      this.Upper.Unit.ToString(), unit.ToString()));

                    // Each bound goes through TimeU.ToUnit, which uses UnitConverter.Transfer
                    // rather than Transfer_Span. The constructor then receives both bounds in the
                    // target unit and stores them directly.
                    return new TimeURange(this.Lower.ToUnit(unit), this.Upper.ToUnit(unit));
                }
            }
        }

        /// <summary>
        /// 単位変換する
        /// </summary>
        /// <param name="range"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static TimeURange ConvertTo(TimeURange range, Unit unit)
        {
            // Static form of ToUnit, with the same results and exceptions.
            return range.ToUnit(unit);
        }

        #endregion

    }
}
