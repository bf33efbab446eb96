/*
 * Represents a mass flow as a double paired with a unit. The unit is kept only if
 * MassFlowUnitCollection lists it, and is replaced by Unit.unknown otherwise. Every comparison and
 * arithmetic operator follows the same path: it rejects an empty operand (NaN value or empty unit)
 * with CalculateException, then rejects units that UnitConverter.HasBridge cannot link. It then
 * converts the right operand into the left operand's unit with UnitConverter.Transfer and works on
 * the plain doubles. CompareTo and Equals are built on these operators, Parse and TryParse build
 * values from text or doubles, and ToUnit moves a value between units of the collection.
 */
using System;
using System.Linq;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Mechanics
{
	/// <summary>
	/// A mutable value type: Value and Unit have public setters, so changing a copy leaves the
	/// original untouched. Empty marks a missing reading with NaN, and IsEmpty is the check most
	/// operators run before anything else.
	/// </summary>
	[Serializable]
	public struct MassFlow : IPhysicalQuantity, IComparable, IFormattable, IComparable<MassFlow>, IEquatable<MassFlow>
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
		/// 初始化一个流量信息
		/// </summary>
		/// <param name="value">流量值</param>
		/// <param name="unit">流量值类型</param>
		public MassFlow(double value, Unit unit)
		{
			// The number is stored as given, including NaN or infinities; only the unit is
			// checked. A unit that the mass-flow collection does not list, such as a pressure
			// unit, leaves the new value carrying Unit.unknown.
			this._value = value;
			if (MassFlowUnitCollection.Units.Contains(unit))
				this._unit = unit;
			else
				this._unit = Unit.unknown;
		}

		#endregion

		#region 公共属性

		public double Value
		{
			get { return this._value; }
			set { this._value = value; }
		}

		/// <summary>
		/// Unlike the constructor, the setter stores any unit without checking it against
		/// MassFlowUnitCollection, so a value can end up with a unit of another quantity.
		/// </summary>
		public Unit Unit
		{
			get { return this._unit; }
			set { this._unit = value; }
		}

		/// <summary>
		/// Builds a new NaN value with Unit.unknown on each read. Because == throws on an empty
		/// operand, test for this value with IsEmpty rather than ==.
		/// </summary>
		public static MassFlow Empty
		{
			get { return new MassFlow(Double.NaN, Unit.unknown); }
		}

		#endregion

		#region 运算符重载

		/// <summary>
		/// 不等于运算符
		/// </summary>
		/// <param name="left">左操作数</param>
		/// <param name="right">右操作数</param>
		/// <returns>比较结果</returns>
		public static bool operator !=(MassFlow left, MassFlow right)
		{
			// Inherits every exception of ==, so an empty operand or unlinked units throw instead
			// of returning true.
			return !(left == right);
		}

		/// <summary>
		/// 比较运算符“小于”
		/// </summary>
		/// <param name="left">左操作数</param>
		/// <param name="right">右操作数</param>
		/// <returns>比较结果</returns>
		public static bool operator <(MassFlow left, MassFlow right)
		{
			#region 逻辑验证

			// Both operands are checked before any conversion, so a NaN never reaches Transfer;
			// the exception message embeds the offending operand's ToString text.
			if (left.IsEmpty())
				throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
					left.ToString()));
			if (right.IsEmpty())
				throw new CalculateException(string.Format("Can't compare! {0} is illegal!",
					right.ToString()));

			#endregion

			#region 统一单位

			// The comparison is done in the left operand's unit: right is converted and left is
			// used as is.
			if (!UnitConverter.HasBridge(left.Unit, right.Unit))
				throw new CalculateException(
					string.Format("Can't compare! {0} and {1} are different!",
						left.ToString(), right.ToString()));

			//统一单位
			double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

			#endregion

			#region 比较

			// A strict comparison on the raw doubles with no tolerance, unlike ==. With left
			// 1.0000005 and converted right 1.0, == reports equal while > also returns true.
			return (left.Value < newValue);

			#endregion
		}

		/// <summary>
		/// 比较运算符“小于等于”
		/// </summary>
		/// <param name="left">左操作数</param>
		/// <param name="right">右操作数</param>
		/// <returns>比较结果</returns>
		public static bool operator <=(MassFlow left, MassFlow right)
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

			// Also without tolerance: 1.0 <= 0.9999995 is false, even though == treats these two
			// values as equal.
			return (left.Value <= newValue);

			#endregion
		}

		/// <summary>
		/// 比较相等运算符
		/// </summary>
		/// <param name="left">左操作数</param>
		/// <param name="right">右操作数</param>
		/// <returns>比较结果</returns>
		public static bool operator ==(MassFlow left, MassFlow right)
		{
			#region 逻辑验证

			// Unlike PressureChangeRate, an empty operand throws here. So != and CompareTo also
			// throw when either side is NaN or has an empty unit.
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

			// Equality uses an absolute tolerance of 0.000001 in the left unit. For example, left
			// 2.0000004 and converted right 2.0 differ by 4e-7 and count as equal. Because the
			// tolerance is absolute, how much it allows depends on which unit the left operand
			// uses.
			return (Math.Abs(left._value - newValue) < 0.000001d);

			#endregion
		}

		/// <summary>
		/// 比较运算符“大于”
		/// </summary>
		/// <param name="left">左操作数</param>
		/// <param name="right">右操作数</param>
		/// <returns>比较结果</returns>
		public static bool operator >(MassFlow left, MassFlow right)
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

			// Strict, and in the left operand's unit, like <.
			return (left.Value > newValue);

			#endregion
		}

		/// <summary>
		/// 比较运算符“大于等于”
		/// </summary>
		/// <param name="left">左操作数</param>
		/// <param name="right">右操作数</param>
		/// <returns>比较结果</returns>
		public static bool operator >=(MassFlow left, MassFlow right)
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

			return (left.Value >= newValue);

			#endregion
		}

		/// <summary>
		/// 减法运算
		/// </summary>
		/// <param name="left">减数</param>
		/// <param name="right">被减数</param>
		/// <returns>减法运算的结果</returns>
		public static MassFlow operator -(MassFlow left, MassFlow right)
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
				throw new CalculateException(
					string.Format("Can't calculate! {0} and {1} are different!",
						left.ToString(), right.ToString()));

			//统一单位
			double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

			#endregion

			#region 计算

			// The result takes the left operand's unit: left 5 and right converted to 2 give 3 in
			// left's unit. The constructor runs again, so that unit is re-checked against the
			// collection.
			return new MassFlow(left.Value - newValue, left.Unit);

			#endregion
		}

		/// <summary>
		/// 加法运算
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
		public static MassFlow operator +(MassFlow left, MassFlow right)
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
				throw new CalculateException(
					string.Format("Can't calculate! {0} and {1} are different!",
						left.ToString(), right.ToString()));

			//统一单位
			double newValue = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);

			#endregion

			#region 计算

			// The result unit depends on operand order: a + b is in a's unit and b + a is in b's
			// unit.
			return new MassFlow(left.Value + newValue, left.Unit);

			#endregion
		}

		#endregion

		#region 公共方法

		public static MassFlow Abs(MassFlow value)
		{
			// Has no empty check: a NaN input gives a NaN result, and the unit is re-checked by
			// the constructor.
			return new MassFlow(Math.Abs(value.Value), value.Unit);
		}

		public int CompareTo(object value)
		{
			// For any other type, including null, this returns -1 (this instance is reported as
			// smaller) instead of throwing. A MassFlow argument that is empty or in an unlinked
			// unit still throws through <.
			if (value is MassFlow)
			{
				MassFlow d = (MassFlow)value;

				// Tests < first, then >. The result is 0 only when the converted doubles are
				// exactly equal, so CompareTo can be nonzero for values that == treats as equal.
				if (this < d)
					return -1;
				if (this > d)
					return 1;
				else
					return 0;
			}
			return -1;
		}

		/// <summary>
		/// The same three-way logic without the type test; CalculateException propagates for empty
		/// operands or unlinked units.
		/// </summary>
		public int CompareTo(MassFlow value)
		{
			if (this < value)
				return -1;
			if (this > value)
				return 1;
			else
				return 0;
		}

		public bool Equals(MassFlow obj)
		{
			// Boxes the argument and defers to Equals(object), so both overloads give the same
			// answer.
			return Equals((object)obj);
		}

		public override bool Equals(object obj)
		{
			if (obj is MassFlow)
			{
				MassFlow pre = (MassFlow)obj;
				// These checks catch the cases where == would throw, so Equals returns false for
				// empty values or unlinked units. Two Empty values are therefore unequal under
				// Equals.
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
			// A value is empty when its number is NaN or its unit reports empty; infinities count
			// as non-empty.
			return Double.IsNaN(this.Value) || this.Unit.IsEmpty();
		}

		public static bool IsEmpty(MassFlow value)
		{
			return value.IsEmpty();
		}

		public static MassFlow Parse(string value, string unit)
		{
			// The unit text goes through the general Unit.Parse, and the constructor then maps any
			// unit outside the mass-flow collection to Unit.unknown.
			return Parse(value, Unit.Parse(unit));
		}

		public static MassFlow Parse(double value, string unit)
		{
			return new MassFlow(value, Unit.Parse(unit));
		}

		public static MassFlow Parse(string value, Unit unit)
		{
			double v = Double.NaN;

			// Null or empty text gives NaN, so the result is empty and no exception is raised.
			if (String.IsNullOrEmpty(value))
				return new MassFlow(Double.NaN, unit);

			// Parsing uses the invariant culture with NumberStyles.Any, so '.' is the decimal
			// separator and "1,000.5" reads as 1000.5 whatever the current culture. Unparsable
			// text falls back to NaN.
			if (!Double.TryParse(value, System.Globalization.NumberStyles.Any,
				System.Globalization.CultureInfo.InvariantCulture, out v))
				v = Double.NaN;

			return new MassFlow(v, unit);
		}

		public static MassFlow Parse(double value, Unit unit)
		{
			return new MassFlow(value, unit);
		}

		public override string ToString()
		{
			// Unlike Parse, this formats the number with the current culture.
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

		public static bool TryParse(string value, string unit, out MassFlow result)
		{
			// Returns true only when the parsed value is neither NaN nor in an empty unit. result
			// is assigned even on failure and then holds the empty value.
			result = Parse(value, unit);

			if (result.IsEmpty())
				return false;
			else
				return true;
		}

		public static bool TryParse(double value, string unit, out MassFlow result)
		{
			// No text is parsed here, so failure comes only from a NaN input or an empty unit.
			result = Parse(value, unit);

			if (result.IsEmpty())
				return false;
			else
				return true;
		}

		public static bool TryParse(string value, Unit unit, out MassFlow result)
		{
			result = Parse(value, unit);

			if (result.IsEmpty())
				return false;
			else
				return true;
		}

		public static bool TryParse(double value, Unit unit, out MassFlow result)
		{
			result = Parse(value, unit);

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
		public MassFlow ToUnit(Unit unit)
		{
			// A target unit outside MassFlowUnitCollection returns Empty without looking at this
			// value.
			if (MassFlowUnitCollection.Units.Contains(unit))
			{
				// 若自身为空。

				if (this.IsEmpty())
				{
					// 设置自身值为空。
					if (Double.IsNaN(this.Value))
					{
						return new MassFlow(Double.NaN, unit);
					}

					// 直接返回自身
					return this;

				} // 若自身不为空			
				else
				{
					// Throws CalculateException instead of returning Empty when the two units
					// cannot be linked.
					if (!UnitConverter.HasBridge(this.Unit, unit))
						throw new CalculateException(
							string.Format("Can't compare! {0} and {1} are different!",
								this.Unit.ToString(), unit.ToString()));

					// 计算结果
					return new MassFlow(UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
				}
			}
			else
			{
				return Empty;
			}
		}

		public static MassFlow ConvertTo(MassFlow oldValue, Unit unit)
		{
			// The static form of ToUnit, with the same results and exceptions.
			return oldValue.ToUnit(unit);
		}

		#endregion
	}
}
