/*
 * Holds a lower and an upper accuracy value that share one Unit, stored as two doubles plus the
 * unit. Lower and Upper build new Accuracy values on every read, so equality, containment and
 * emptiness all use the Accuracy type's own operators, Equals and IsEmpty. The two-Accuracy
 * constructor converts the upper end into the lower end's unit. ToUnit checks the target against
 * AccuracyUnitCollection and UnitConverter, then converts both ends through that same constructor.
 * NaN values with Unit.unknown make up the Empty range.
 */
namespace Selbera.Domain.Mathematics
{
    using System;
    using Selbera.Exceptions.Domain;

    [Serializable]
    public struct AccuracyRange : IPhysicalQuantityRange, IFormattable, IEquatable<AccuracyRange>
    {
        private double _upperValue;
        private double _lowerValue;
        // 精度の範囲で、単位に関しては一致しなければならない。
        private Unit _unit;

        /// <summary>
        /// Stores the values and the unit as given, with no unit check and no ordering check, so a
        /// down value above the up value is kept as is.
        /// </summary>
        public AccuracyRange(double down, double up, Unit unit)
        {
            this._lowerValue = down;
            this._upperValue = up;
            this._unit = unit;
        }

        /// <summary>
        /// Ends in different units are brought to the lower end's unit: the upper end is converted
        /// with Accuracy.ToUnit and the range keeps the unit that conversion returns. When
        /// UnitConverter has no bridge between the two units, both values become NaN with
        /// Unit.unknown, the same fields that Empty has.
        /// </summary>
        public AccuracyRange(Accuracy down, Accuracy up)
        {
            if (down.Unit == up.Unit)
            {
                this._lowerValue = down.Value;
                this._upperValue = up.Value;
                this._unit = up.Unit;
            }
            else
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit))
                {
                    Accuracy temp = up.ToUnit(down.Unit);
                    this._lowerValue = down.Value;
                    this._upperValue = temp.Value;
                    this._unit = temp.Unit;
                }
                else
                {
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

        public Unit Unit
        {
            get { return this._unit; }
            set { this._unit = value; }
        }

        /// <summary>
        /// Builds a new Accuracy from the stored upper value and unit on every read, so changing
        /// the returned value never alters this range's fields.
        /// </summary>
        public Accuracy Upper
        {
            get { return new Accuracy(this._upperValue, this._unit); }
        }

        public Accuracy Lower
        {
            get { return new Accuracy(this._lowerValue, this._unit); }
        }

        /// <summary>
        /// 空の精度範囲値を生成する。静的プロパティ。
        /// </summary>
        public static AccuracyRange Empty
        {
            // Each read returns a new range of NaN values in Unit.unknown; IsEmpty and the early
            // return in ToUnit are meant to catch these ends.
            get { return new AccuracyRange(double.NaN, double.NaN, Unit.unknown); }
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
		public static bool operator ==(AccuracyRange r1, AccuracyRange r2)
		{
			// Uses the Accuracy == operator for each end, so any unit handling, tolerance or
			// exception in that operator applies here too.
			return (r1.Lower == r2.Lower && r1.Upper == r2.Upper);
		}

		/// <summary>
		/// Not Equal
		/// </summary>
		/// <param name="r1"></param>
		/// <param name="r2"></param>
		/// <returns></returns>
		public static bool operator !=( AccuracyRange r1, AccuracyRange r2)
		{
			// Negates each end's == separately, which by De Morgan gives the opposite of the ==
			// operator above.
			return (!(r1.Lower == r2.Lower) || !(r1.Upper == r2.Upper));
		}
        #endregion

        #region Members
        /// <summary>
        /// 自分自身の範囲内に指定した値が含まれているかどうか
        /// 
        /// [Equal]の扱いは、許容 0.0s～0.5s、測定値 0.0sの場合は成立するが、0.5の場合は不成立とする。
        /// 注意：AccuracyRange.Empty.Contents(0.0s)は成立しない
        /// 
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool Contains(AccuracyRange r)
        {
            // Both ends of r must fall within this range, judged by Accuracy's <= and >=; the
            // range's unit is not checked separately.
            return this.Lower <= r.Lower && this.Upper >= r.Upper;
        }

        /// <summary>
        /// 自分自身の範囲内に指定した値が含まれているかどうか
        /// 
        /// [Equal]の扱いは、許容 0.0s～0.5s、測定値 0.0sの場合は成立するが、0.5の場合は不成立とする。
        /// 注意：AccuracyRange.Empty.Contents(0.0s)は成立しない
        /// 
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Contains(Accuracy p)
        {
            // p must pass both Lower <= p and Upper >= p through Accuracy's operators; nothing
            // here checks for an empty range first.
            return this.Lower <= p && this.Upper >= p;
        }

        /// <summary>
        /// 空なら 0 を返す
        /// </summary>
        /// <returns></returns>
        public double GetSpan()
        {
            // Takes the absolute difference of the stored values, so reversed bounds still give a
            // positive span: (5, 2) gives 3. Any range that IsEmpty reports, including (0, 0),
            // gives 0.
            return this.IsEmpty() ? 0 : Math.Abs(this.Upper.Value - this.Lower.Value);
        }

        /// <summary>
        /// ダブル範囲ならtrue
        /// </summary>
        /// <returns></returns>
        public bool IsDoubleRange()
        {
            // True only when the range strictly straddles zero, e.g. (-1, 2); (0, 2) and (-1, 0)
            // are false, and so is a NaN end, because every comparison with NaN is false.
            return this.Upper.Value > 0 && this.Lower.Value < 0;
        }
        #endregion

        #region IEquatable<AccuracyRange>メンバ

        public bool Equals(AccuracyRange obj)
        {
            // Boxes the argument and reuses Equals(object), so both overloads follow one rule.
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is AccuracyRange)
            {
                AccuracyRange temp = (AccuracyRange)obj;
                // Compares end by end with Accuracy.Equals; the range's own unit field is not
                // compared on its own.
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
        /// AccuracyRange.Empty[空オブジェクト]と判定するときに使う。
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // A range is empty when either rebuilt end reports empty, or when both stored values
            // are exactly 0.0. So (0, 0) in a valid unit counts as empty, while (0, 1) does not.
            return (this.Lower.IsEmpty() || this.Upper.IsEmpty())
                        || (this._lowerValue == this._upperValue
                                    && this._lowerValue == 0.0);
        }

        /// <summary>
        /// AccuracyRangeのEmpty[空オブジェクト]の判定。
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static bool IsEmpty(AccuracyRange range)
        {
            return range.IsEmpty();
        }
        #endregion

        #region ToString
        public override string ToString()
        {
            // An empty range, (0, 0) included, prints as an empty string; any other range prints
            // as "(lower～upper)" followed by the unit's text, e.g. "(-1～2)" and the unit.
            return this.IsEmpty() ? string.Empty : string.Format("({0}～{1}){2}", 
                                                                           this._lowerValue, this._upperValue, 
                                                                           this._unit);
        }
        public string ToString(IFormatProvider provider)
        {
            return this.IsEmpty() ? string.Empty : string.Format("({0}～{1}){2}",
                                                                           this._lowerValue.ToString(provider), this._upperValue.ToString(provider), 
                                                                           this._unit);
        }

        public string ToString(string format)
        {
            return this.IsEmpty() ? string.Empty : string.Format("({0}～{1}){2}",
                                                                           this._lowerValue.ToString(format), this._upperValue.ToString(format), 
                                                                           this._unit);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return this.IsEmpty() ? string.Empty : string.Format("({0}～{1}){2}", 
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
        public AccuracyRange ToUnit(Unit unit)
        {
            // A target unit outside AccuracyUnitCollection gives Empty instead of an exception.
            if (!AccuracyUnitCollection.Units.Contains(unit))
            {
                return AccuracyRange.Empty;
            }
            else
            {
                // An empty range comes back unchanged and keeps its old unit, even though a valid
                // target unit was requested.
                if (this.IsEmpty())
                {
                    return this;
                }
                else
                {
                    // Both ends share _unit, so checking the upper end covers the whole range; a
                    // target with no bridge throws CalculateException.
                    if (!UnitConverter.HasBridge(this.Upper.Unit, unit))
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                                                                      this.Upper.Unit.ToString(), unit.ToString()));

                    // Converts each end on its own and passes both to the two-Accuracy
                    // constructor, which takes its first branch when both conversions report the
                    // same unit.
                    return new AccuracyRange(this.Lower.ToUnit(unit), this.Upper.ToUnit(unit));
                }
            }
        }

        /// <summary>
        /// 単位変換する
        /// </summary>
        /// <param name="range"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static AccuracyRange ConvertTo(AccuracyRange range, Unit unit)
        {
            // Static form of ToUnit, with the same results and exceptions.
            return range.ToUnit(unit);
        }

        #endregion

    }
}
