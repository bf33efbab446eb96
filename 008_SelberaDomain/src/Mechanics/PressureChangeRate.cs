/*
 * Holds a pressure change rate as a double with a unit limited to
 * PressureChangeRateUnitCollection; any other unit falls back to Unit.unknown. The ordering and
 * arithmetic operators throw CalculateException on an empty operand (NaN value or empty unit) or
 * on units that UnitConverter.HasBridge cannot link. They then convert the right operand into the
 * left unit and work on plain doubles. Equality differs: == returns false for empty operands
 * instead of throwing, still throws for unlinked units, and compares within an absolute tolerance.
 * ToUnit and ToUnit_Span convert between collection units through UnitConverter.Transfer and
 * Transfer_Span. PressureChangeRateRange builds its bounds from this type.
 */
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Mechanics
{
    using System;
    /// <summary>
    /// Value and Unit are settable, so the struct is mutable; each copy changes independently.
    /// </summary>
    [Serializable]
    public struct PressureChangeRate : IPhysicalQuantity, IComparable, IFormattable, IComparable<PressureChangeRate>, IEquatable<PressureChangeRate>
	{		
		#region 成员字段

        /// <summary>
        ///     测量值
        /// </summary>
        private double _value;

        /// <summary>
        ///     单位
        /// </summary>
        private Unit _unit; 
		#endregion

		#region 构造方法
        /// <summary>
        /// Besides the UnitType marker on the parameter, the body checks membership itself. Any
        /// unit not in the pressure-change-rate collection, for example a mass-flow unit, is stored
        /// as Unit.unknown.
        /// </summary>
        public PressureChangeRate(double value, [UnitType(typeof(PressureChangeRateUnit))] Unit unit)
        {
            // The number is stored unchanged, NaN included; emptiness is judged later by IsEmpty.
            this._value = value;
            if (PressureChangeRateUnitCollection.Units.Contains(unit))
                this._unit = unit;
            else
                this._unit = Unit.unknown;
		}
		#endregion

		#region 公共属性

        public double Value { get { return _value; } set { _value = value; } }

        /// <summary>
        /// The setter skips the collection check that the constructor performs, so any unit can be
        /// assigned here.
        /// </summary>
        [UnitType(typeof(PressureChangeRateUnit))]
        public Unit Unit { get { return _unit; } set { _unit = value; } }

        /// <summary>
        /// Builds a new NaN value with Unit.unknown on each read; test for it with IsEmpty.
        /// </summary>
        public static PressureChangeRate Empty { get { return new PressureChangeRate(double.NaN, Unit.unknown); } }
        #endregion

        #region 运算符重载
        public static bool operator !=(PressureChangeRate left, PressureChangeRate right)
        {
            // Because == returns false for empty operands, != returns true when either side is
            // empty, so Empty != Empty is true. Unlinked units still throw.
            return !(left == right);
        }

        public static bool operator <(PressureChangeRate left, PressureChangeRate right)
        {
            #region 逻辑验证
            // Unlike ==, ordering throws on an empty operand, because NaN cannot be placed before
            // or after anything.
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
                    left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
                    right.ToString()));
            #endregion

            #region 统一单位
            // The right operand is converted into the left operand's unit; the left value is used
            // as is.
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                    left.ToString(), right.ToString()));

            //统一单位
            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            #endregion

            #region 比较

            // A strict comparison with no tolerance: left 1.0000005 and converted right 1.0 give >
            // true, even though == calls them equal.
            return (left.Value < newValue);

            #endregion

        }

        public static bool operator <=(PressureChangeRate left, PressureChangeRate right)
        {
            #region 逻辑验证
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
                    left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
                    right.ToString()));
            #endregion

            #region 统一单位
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                    left.ToString(), right.ToString()));

            //统一单位
            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            #endregion

            #region 比较

            // Also without tolerance, so 1.0 <= 0.9999995 is false.
            return (left.Value <= newValue);

            #endregion
        }

        public static bool operator ==(PressureChangeRate left, PressureChangeRate right)
        {
            // Empty operands short-circuit to false before the unit check. Comparing Empty with a
            // value in any unit therefore returns false, while two non-empty values in unlinked
            // units throw.
            if (left.IsEmpty())
                return false;
            if (right.IsEmpty())
                return false;

            #region 统一单位
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                    left.ToString(), right.ToString()));

            //统一单位
            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            #endregion

            #region 比较

            // Absolute tolerance of 0.000001 in the left unit: left 3.0000009 and converted right
            // 3.0 differ by 9e-7 and are equal; with a difference of 2e-6 they are not.
            return (Math.Abs(left._value - newValue) < 0.000001d);

            #endregion
        }

        public static bool operator >(PressureChangeRate left, PressureChangeRate right)
        {
            #region 逻辑验证
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
                    left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
                    right.ToString()));
            #endregion

            #region 统一单位
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                    left.ToString(), right.ToString()));

            //统一单位
            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            #endregion

            #region 比较

            // Strict, and done in the left operand's unit, like <.
            return (left.Value > newValue);

            #endregion

        }

        public static bool operator >=(PressureChangeRate left, PressureChangeRate right)
        {
            #region 逻辑验证
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
                    left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
                    right.ToString()));
            #endregion

            #region 统一单位
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                    left.ToString(), right.ToString()));

            //统一单位
            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            #endregion

            #region 比较

            // Inclusive form of >, again without tolerance.
            return (left.Value >= newValue);

            #endregion
        }

        public static PressureChangeRate operator -(PressureChangeRate left, PressureChangeRate right)
        {
            #region 逻辑验证
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is illegal!",
                    left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is illegal!",
                    right.ToString()));
            #endregion

            #region 统一单位
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!",
                    left.ToString(), right.ToString()));

            //统一单位
            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            #endregion

            #region 计算

            // The result keeps the left operand's unit: left 10 and right converted to 4 give 6 in
            // left's unit. The constructor re-checks that unit against the collection.
            return new PressureChangeRate(left.Value - newValue, left.Unit);

            #endregion

        }

        public static PressureChangeRate operator +(PressureChangeRate left, PressureChangeRate right)
        {
            #region 逻辑验证
            if (left.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is illegal!",
                    left.ToString()));
            if (right.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is illegal!",
                    right.ToString()));
            #endregion

            #region 统一单位
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!",
                    left.ToString(), right.ToString()));

            //统一单位
            double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

            #endregion

            #region 计算

            // a + b is expressed in a's unit and b + a in b's unit.
            return new PressureChangeRate(left.Value + newValue, left.Unit);

            #endregion
        }
        #endregion

        #region 公共方法

        public static PressureChangeRate Abs(PressureChangeRate value)
        {
            // No empty check: a NaN input gives a NaN result.
            return new PressureChangeRate(Math.Abs(value.Value), value.Unit);
        }

        public int CompareTo(object value)
        {
            // Any other type, including null, makes this instance report as smaller (-1) instead
            // of throwing.
            if (value is PressureChangeRate)
            {
                PressureChangeRate d = (PressureChangeRate)value;

                // Throws through < for empty operands even though == would not. The result is 0
                // only when the converted doubles are exactly equal, so tolerance-equal values can
                // still be ordered.
                if (this < d)
                    return -1;
                if (this > d)
                    return 1;
                else
                    return 0;
            }
            return -1;
        }

        public int CompareTo(PressureChangeRate value)
        {
            // The typed form of the same three-way logic; CalculateException propagates.
            if (this < value)
                return -1;
            if (this > value)
                return 1;
            else
                return 0;
        }

        public bool Equals(PressureChangeRate obj)
        {
            // Boxes and defers to Equals(object), so both overloads agree.
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is PressureChangeRate)
            {
                PressureChangeRate pre = (PressureChangeRate)obj;
                // Returns false for unlinked units before == can throw, so Equals never raises
                // CalculateException. Two Empty values are unequal.
                if (pre.IsEmpty() || this.IsEmpty() || !UnitConverter.HasBridge(pre.Unit, this.Unit)) return false;
                return pre == this;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }

        public bool IsEmpty()
        {
            // Empty means the number is NaN or the unit reports empty; infinities are not empty.
            return Double.IsNaN(Value) || Unit.IsEmpty();
        }

        public static bool IsEmpty(PressureChangeRate value)
        {
            return value.IsEmpty();
        }

        public static PressureChangeRate Parse(string value, string unit)
        {
            // The unit text is read with the general Unit.Parse; the constructor then maps units
            // outside this collection to Unit.unknown.
            return Parse(value, Unit.Parse(unit));
        }

        public static PressureChangeRate Parse(double value, string unit)
        {
            return new PressureChangeRate(value, Unit.Parse(unit));
        }

        public static PressureChangeRate Parse(string value, Unit unit)
        {
            double v = Double.NaN;
            
            // Null or empty text yields NaN and an empty result instead of an exception.
            if (String.IsNullOrEmpty(value))
                return new PressureChangeRate(Double.NaN, unit);

            // Uses the invariant culture with NumberStyles.Any, so '.' is the decimal separator
            // whatever the current culture; a parse failure gives NaN.
            if (!Double.TryParse(value, System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture, out v))
                v = Double.NaN;

            return new PressureChangeRate(v, unit);
        }

        public static PressureChangeRate Parse(double value, Unit unit)
        {
            return new PressureChangeRate(value, unit);
        }

        public override string ToString()
        {
            // Formats the number with the current culture, unlike Parse.
            return _value.ToString() + " " + _unit.ToString();
        }

        public string ToString(IFormatProvider provider)
        {
            return _value.ToString(provider) + " " + _unit.ToString();
        }

        public string ToString(string format)
        {
            return _value.ToString(format) + " " + _unit.ToString();
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider) + " " + _unit.ToString();
        }

        public static bool TryParse(string value, string unit, out PressureChangeRate result)
        {
            // Returns true only when the result is neither NaN nor in an empty unit; result holds
            // the empty value on failure.
            result = PressureChangeRate.Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        public static bool TryParse(double value, string unit, out PressureChangeRate result)
        {
            // No text is parsed, so failure comes only from a NaN input or an empty unit.
            result = PressureChangeRate.Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        public static bool TryParse(string value, Unit unit, out PressureChangeRate result)
        {
            result = PressureChangeRate.Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

        public static bool TryParse(double value, Unit unit, out PressureChangeRate result)
        {
            result = PressureChangeRate.Parse(value, unit);

            if (result.IsEmpty())
                return false;
            else
                return true;
        }

		/// <summary>
		/// 转换单位。
		/// </summary>
		/// <param name="unit">目标单位</param>
		/// <returns>转换结果</returns>
		public PressureChangeRate ToUnit(Unit unit)
		{
			// A target unit outside PressureChangeRateUnitCollection returns Empty without looking
			// at this value.
			if (PressureChangeRateUnitCollection.Units.Contains(unit))
			{
				// 若自身为空。

				if (this.IsEmpty())
				{
					// 设置自身值为空。
					if (Double.IsNaN(this.Value))
					{
						return new PressureChangeRate(Double.NaN, unit);
					}

					// 直接返回自身
					return this;

				}// 若自身不为空			
				else
				{
                    // Unlinked units throw instead of yielding Empty.
                    if (!UnitConverter.HasBridge(this.Unit, unit))
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                            this.Unit.ToString(), unit.ToString()));

					// 计算结果
					return new PressureChangeRate(UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
				}
			}
			else
			{
				return Empty;
			}
		}

		// SD3系统标记 Start
		public PressureChangeRate ToUnit_Span(Unit unit)
		{
			// Follows the same steps as ToUnit, including the Empty return for units outside the
			// collection and the handling of empty values. Only the non-empty conversion differs,
			// going through UnitConverter.Transfer_Span.
			if (PressureChangeRateUnitCollection.Units.Contains(unit))
			{
				// 若自身为空。

				if (this.IsEmpty())
				{
					// 设置自身值为空。
					if (Double.IsNaN(this.Value))
					{
						return new PressureChangeRate(Double.NaN, unit);
					}

					// 直接返回自身
					return this;

				}// 若自身不为空			
				else
				{
                    // Unlinked units throw, as in ToUnit.
                    if (!UnitConverter.HasBridge(this.Unit, unit))
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                            this.Unit.ToString(), unit.ToString()));

					// 计算结果
					return new PressureChangeRate(UnitConverter.Transfer_Span(this.Value, this.Unit, unit), unit);
				}
			}
			else
			{
				return Empty;
			}
		}
		// SD3系统标记 End

		public static PressureChangeRate ConvertTo(PressureChangeRate oldValue, Unit unit)
		{
			// Delegates to ToUnit, not ToUnit_Span.
			return oldValue.ToUnit(unit);
		}
        #endregion
    }
}
