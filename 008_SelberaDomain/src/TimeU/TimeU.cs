/*
 * Holds a time quantity as a double and a Unit. The constructor restricts the unit to
 * TimeUUnitCollection and replaces anything else with Unit.unknown. Each comparison and arithmetic
 * operator first rejects empty operands, then asks UnitConverter whether the two units have a
 * bridge, and re-expresses the right operand in the left operand's unit before working on plain
 * doubles. Equality differs: an empty operand makes == false instead of throwing, and Equals also
 * screens out units with no bridge. Parse reads strings in the invariant culture, and ToUnit and
 * ToUnit_Span convert a value into another unit of the collection.
 */
namespace Selbera.Domain.TimeU
{
    using System;
    using System.Globalization;

    using Selbera.Exceptions.Domain;

	/// <summary>
	/// TimeU構造体。
	/// </summary>
	[Serializable()]
	public struct TimeU : IPhysicalQuantity, IComparable, IFormattable, IComparable<TimeU>, IEquatable<TimeU>
	{
		private double _value;
		private Unit  _unit;

		#region コンストラクタ
		/// <summary>
		///
		/// </summary>
		/// <param name="value"></param>
		/// <param name="unit"></param>
		public TimeU(double value, [UnitType(typeof(TimeUUnit))] Unit unit)
		{
            // A NaN value is stored unchanged and makes the value empty; only the unit is
            // validated.
            this._value = value;
            // unit判定
            if (Selbera.Domain.TimeU.TimeUUnitCollection.Units.Contains(unit))
                this._unit = unit;
            else
                this._unit = Selbera.Domain.Unit.unknown;
		}


		#endregion

		#region Properties

		public double Value
		{
			get { return this._value; }
			set { this._value = value; }
		}

		 [UnitType(typeof(TimeUUnit))]
		public Unit Unit
		{
			get { return this._unit; }
			set { this._unit = value; }
		}

		/// <summary>
		/// 空のTimeUオブジェクトを生成する。
		/// </summary>
		public static TimeU Empty
		{
			// The NaN value alone makes IsEmpty true for this, whatever the unit.
			get { return new TimeU(Double.NaN, Selbera.Domain.Unit.unknown); }
		}
		#endregion

		#region Operators

		#region Overrides of ValueTypeOperators by Selbera.Domain
		/// <summary>
		/// Compares if thisValue is less than other. 
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator < ( TimeU left, TimeU right )
		{
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            // The emptiness checks run first, so an empty operand raises the "is illegal" message
            // rather than the unit mismatch message.
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
			// The right value is expressed in the left unit, e.g. 1 min < 90 s compares 1 with 90
			// s converted to minutes. The result, and any rounding, therefore lives in the left
			// operand's unit.
			double temp = UnitConverter.Transfer( right.Value, right.Unit, left.Unit );
			return left.Value < temp;
		}
		/// <summary>
		///  Compares if thisValue is less or same than other. 
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator <=( TimeU left, TimeU right )
		{
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
			double temp = UnitConverter.Transfer( right.Value, right.Unit, left.Unit );
			return left.Value <= temp;
		}
		
		/// <summary>
		/// Same or Not
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
        /// <exception cref="CalculateException">left、rightの単位が変換できない時発生</exception>
		public static bool operator == ( TimeU left, TimeU right )
		{
            // An empty side returns false before any unit check, so Empty == Empty is false and
            // Empty != Empty is true.
            if (left.IsEmpty()) return false;
            if (right.IsEmpty()) return false;
            // Non-empty values whose units have no bridge still throw, so == can raise
            // CalculateException.
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
			double temp = UnitConverter.Transfer( right.Value, right.Unit, left.Unit );
			// The 1E-6 tolerance is absolute and measured in the left operand's unit, so its real
			// size depends on which unit sits on the left.
			return Math.Abs(left._value - temp) < 1E-6 ;
		}
		/// <summary>
		/// Same or Not
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
        /// <exception cref="CalculateException">left、rightの単位が変換できない時発生</exception>
		public static bool operator != ( TimeU left, TimeU right )
		{
			// Follows the rules of ==: an empty operand gives true, and units with no bridge
			// throw.
			return !(left == right);
		}
		/// <summary>
		///  Compares if thisValue is greater than other. 
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator > ( TimeU left, TimeU right )
		{
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
			double temp = UnitConverter.Transfer( right.Value, right.Unit, left.Unit );
			return left.Value > temp;
		}
		/// <summary>
		/// Compares if thisValue is greater or same than other. 
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator >=( TimeU left, TimeU right )
		{
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
			double temp = UnitConverter.Transfer( right.Value, right.Unit, left.Unit );
			return left.Value >= temp;
		}
		
		//演算

        /// <summary>
        /// 減算
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static TimeU operator -(TimeU left, TimeU right)
		{
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));
			double temp = UnitConverter.Transfer( right.Value, right.Unit, left.Unit );
			// The difference is in the left operand's unit: 2 min - 30 s becomes 2 minus the
			// minute value of 30 s, stored in minutes.
			return new TimeU(left.Value - temp, left.Unit);
		}

        /// <summary>
        /// 加算
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception> 
        public static TimeU operator +(TimeU left, TimeU right)
		{
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit)) throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));
			double temp = UnitConverter.Transfer( right.Value, right.Unit, left.Unit );
			// Converts the same way as subtraction, and the sum keeps the left operand's unit.
			return new TimeU(left.Value + temp, left.Unit);
		}

		//Math
		public static TimeU Abs(TimeU value)
		{
			// Keeps the unit; NaN stays NaN, so Abs of an empty value does not throw.
			return new TimeU(Math.Abs(value.Value), value.Unit);
		}
		#endregion

		#endregion

		#region IComparable Members

		public int CompareTo(object value)
		{
			if (value is TimeU)
			{
				TimeU temp = (TimeU)value;
				if (this < temp) return -1;
				else if (this > temp) return 1;
				else return 0;
			}
			else
			{
				// Non-TimeU arguments, null included, return -1. A TimeU argument goes through <
				// and >, which throw for empty values or units with no bridge.
				return -1;
			}
		}

        public int CompareTo(TimeU value)
        {
            // Exact < and > decide the order, so values that == accepts as equal within 1E-6 can
            // still return -1 or 1.
            if (this < value) return -1;
            else if (this > value) return 1;
            else return 0;
        }

        #endregion

        #region IEquatable<TimeU>メンバ

        public bool Equals(TimeU obj)
        {
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is TimeU)
            {
                TimeU temp = (TimeU)obj;
                // These guards run before == so that Equals returns false instead of throwing when
                // the units have no bridge. The argument is on the left of ==, so the tolerance is
                // measured in obj's unit.
                if (temp.IsEmpty() || this.IsEmpty() || !UnitConverter.HasBridge(temp.Unit, this.Unit)) return false;
                return temp == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Equality converts between units and allows a tolerance, so values that compare
            // equal can differ in every field; a constant keeps their hash codes the same.
            return 0;
        }

        #endregion

        #region  IPhysicalQuantity Members
        /// <summary>
        /// TimeU.Empty[空オブジェクト]と判定するときに使う。
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Empty when the value is NaN or the unit reports empty, so a Parse result with
            // unreadable number text is empty.
            return (Double.IsNaN(this.Value) || this.Unit.IsEmpty());
        }
        /// <summary>
        /// TimeU.Empty[空オブジェクト]の判定。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsEmpty(TimeU value)
        {
            return value.IsEmpty();
        }
        #endregion

        #region Parse Method
		/// <summary>
		/// Unitを変換して解析する。
		/// </summary>
		/// <param name="value"></param>
		/// <param name="unit"></param>
		/// <returns></returns>
		public static TimeU Parse(string value, string unit)
		{
            // The unit text goes through the general Unit.Parse, and the constructor then replaces
            // any unit outside TimeUUnitCollection with Unit.unknown.
            return Parse(value, Selbera.Domain.Unit.Parse(unit));
		}

		public static TimeU Parse(double value, string unit)
		{
            // The number gets no NaN check; only the unit is filtered, by the constructor.
            return new TimeU(value, Selbera.Domain.Unit.Parse(unit));
		}


        /// <summary>
        /// Unitを変換して解析する。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static TimeU Parse(string value, Unit unit)
        {
            // The text is read with NumberStyles.Any and the invariant culture, so "1,500.5"
            // becomes 1500.5 in any current culture. Text that fails to parse leaves NaN rather
            // than throwing.
            double item_value = default(double);

            // Null or empty text gives NaN with the given unit, which IsEmpty reports as empty.
            if (String.IsNullOrEmpty(value)) return new TimeU(Double.NaN, unit);

            // Parse(Valueを、double型に変換する)
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out item_value))
                item_value = double.NaN;

            return new TimeU(item_value, unit);
        }

		public static TimeU Parse(double value, Unit unit)
		{
			return new TimeU(value, unit);
		}

		/// <summary>
		/// Formats the value in the current culture, unlike Parse, which reads the invariant
		/// culture; in cultures with a comma decimal separator the output may not parse back to the
		/// same number.
		/// </summary>
		public override string ToString()
		{
            return this._value.ToString() + " " + this._unit.ToString();
		}

		public string ToString(IFormatProvider provider)
		{
            return this._value.ToString(provider) + " " + this._unit.ToString();
		}

		public string ToString(string format)
		{
            return this._value.ToString(format) + " " + this._unit.ToString();
		}

		public string ToString(string format, IFormatProvider provider)
		{
            return this._value.ToString(format, provider) + " " + this._unit.ToString();
		}

		public static bool TryParse(string value, string unit, out TimeU result)
		{
			result =TimeU.Parse(value, unit);
			// result is still assigned when false is returned, and holds the empty value that
			// Parse produced.
			if (result.IsEmpty()) return false;
            return true;
		}

		public static bool TryParse(double value, string unit, out TimeU result)
		{
			result =TimeU.Parse(value, unit);
			if (result.IsEmpty()) return false;
            return true;

		}

        public static bool TryParse(string value, Unit unit, out TimeU result)
        {
            result = TimeU.Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;

        }

        public static bool TryParse(double value, Unit unit, out TimeU result)
        {
            result = TimeU.Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;

        }
        #endregion

        #region ToUnit

        /// <summary>
        /// Unitへ単位変換する
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public TimeU ToUnit(Unit unit)
        {
            if (TimeUUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // Handles two kinds of empty: a NaN value is relabelled in the target unit,
                    // while a number with an empty unit comes back unchanged.
                    if (Double.IsNaN(this.Value))
                        return new TimeU(Double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    // A unit that belongs to the collection may still have no bridge from the
                    // current unit; that case throws rather than returning Empty.
                    if (!UnitConverter.HasBridge(this.Unit, unit))
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                                                                      this.Unit.ToString(), unit.ToString()));


                    return new TimeU(UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
                }
            }
            else
            {
                // A target unit outside TimeUUnitCollection gives Empty, not an exception.
                return TimeU.Empty;
            }
        }

        /// <summary>
        /// Unitへ単位変換する(時間間隔用)
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public TimeU ToUnit_Span(Unit unit)
        {
            if (TimeUUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    if (Double.IsNaN(this.Value))
                        return new TimeU(Double.NaN, unit);
                    else
                        return this;
                }
                else
                {
                    if (!UnitConverter.HasBridge(this.Unit, unit))
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                                                                      this.Unit.ToString(), unit.ToString()));


                    // Works exactly like ToUnit, except that the conversion goes through
                    // UnitConverter.Transfer_Span.
                    return new TimeU(UnitConverter.Transfer_Span(this.Value, this.Unit, unit), unit);
                }
            }
            else
            {
                return TimeU.Empty;
            }
        }


        /// <summary>
        /// Unitを変換する側
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        /// <exception cref="CalculateException"></exception>
        public static TimeU ConvertTo(TimeU oldValue, Unit unit)
        {
            // Static form of ToUnit, with the same results and exceptions.
            return oldValue.ToUnit(unit);
        }

        #endregion
    }
}
