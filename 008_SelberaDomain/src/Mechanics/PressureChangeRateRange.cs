/*
 * Holds a range of pressure change rates as two doubles sharing one unit, and exposes each bound
 * as a PressureChangeRate through Lower and Upper. Most operations go through those bound objects
 * and inherit PressureChangeRate's rules. The unit is checked against
 * PressureChangeRateUnitCollection when a bound is built, ordering comparisons throw on empty
 * bounds or unlinked units, == returns false for empty bounds, and Equals returns false where ==
 * would throw. Nothing keeps LowerValue at or below UpperValue.
 */
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Mechanics
{
    using System;

    [Serializable]
    public struct PressureChangeRateRange : IPhysicalQuantityRange, IFormattable, IEquatable<PressureChangeRateRange>
    {
		#region 成员字段
        /// <summary>
        ///     量测值上限
        /// </summary>
        private double _upperValue;

        /// <summary>
        ///     量测值下限
        /// </summary>
        private double _lowerValue;

        /// <summary>
        ///     成员字段：单位
        /// </summary>
        private Unit _unit;
        #endregion
		#region 构造方法
        /// <summary>
        ///     Constructor for PressureChangeRateRange
        /// </summary>
        public PressureChangeRateRange(double down, double up, [UnitType(typeof(PressureChangeRateUnit))] Unit unit)
        {
            // This constructor stores the unit as given, without the collection check or any
            // ordering of the bounds. The check happens only when Lower or Upper builds a
            // PressureChangeRate.
            this._lowerValue = down;
            this._upperValue = up;
            this._unit = unit;
        }

        /// <summary>
        ///     构造方法
        /// </summary>
        /// <param name="down">量测最小值</param>
        /// <param name="up">量测最大值</param>
        public PressureChangeRateRange(PressureChangeRate down, PressureChangeRate up)
        {
            // When both bounds share a unit, they are copied as they are, NaN included.
            if (down.Unit == up.Unit)
            {
                this._lowerValue = down.Value;
                this._upperValue = up.Value;
                this._unit = up.Unit;
            }
            else
            {

                // With linked units, the upper bound is converted into the lower bound's unit and
                // the range takes that unit; down in Pa/s and up in Pa/min give a range in Pa/s.
                if (UnitConverter.HasBridge(down.Unit, up.Unit))
                {
                    PressureChangeRate temp = up.ToUnit(down.Unit);
                    this._lowerValue = down.Value;
                    this._upperValue = temp.Value;
                    this._unit = temp.Unit;
                }
                else
                {
                    // Unlinked units produce NaN bounds with Unit.unknown, which IsEmpty reports
                    // as empty because of the NaN bounds.
                    this._lowerValue = Double.NaN;
                    this._upperValue = Double.NaN;
                    this._unit = Unit.unknown;
                }
            }

        }
		#endregion
		#region 公共属性
        public double UpperValue { get { return _upperValue; } set { _upperValue = value; } }
        public double LowerValue { get { return _lowerValue; } set { _lowerValue = value; } }

        [UnitType(typeof(PressureChangeRateUnit))]
        public Unit Unit { get { return _unit; } set { _unit = value; } }
        /// <summary>
        /// Returns a new value on each read; a bound is changed through UpperValue or LowerValue.
        /// </summary>
        public PressureChangeRate Upper { get { return new PressureChangeRate(_upperValue, _unit); } }
        public PressureChangeRate Lower { get { return new PressureChangeRate(_lowerValue, _unit); } }

        public static PressureChangeRateRange Empty { get { return new PressureChangeRateRange(double.NaN, double.NaN, Unit.unknown); } }
        #endregion
		#region 运算符重载
        public static bool operator ==(PressureChangeRateRange r1, PressureChangeRateRange r2)
        {
            // Each side uses PressureChangeRate ==, so any empty bound makes the ranges unequal,
            // and two Empty ranges are not == each other. Unlinked units throw.
            return (r1.Lower == r2.Lower && r1.Upper == r2.Upper);
        }

        public static bool operator !=(PressureChangeRateRange r1, PressureChangeRateRange r2)
        {
            // Equivalent to !(r1 == r2) by De Morgan, including short-circuiting on the lower
            // bound first.
            return (r1.Lower != r2.Lower || r1.Upper != r2.Upper);
        }

        #endregion
        #region function
        public bool Contains(PressureChangeRateRange r)
        {
            // Relies on Lower <= Upper in both ranges: (-10, 10) Pa/s contains (-5, 5) Pa/s.
            // Throws CalculateException when any bound is empty or the units cannot be linked.
            return (Lower <= r.Lower && Upper >= r.Upper);
        }

        public bool Contains(PressureChangeRate p)
        {
            // Both ends are inclusive, so a value equal to either bound is contained; an empty p
            // throws.
            return (Lower <= p && Upper >= p);
        }

        public double GetSpan()
        {
            // The span is in the range's own unit and does not depend on bound order: bounds -3
            // and 5 give 8. An empty range, including (0, 0), gives 0.
            if (this.IsEmpty())
                return 0.0d;
            else
                return Math.Abs(Upper.Value - Lower.Value);
        }

        /// <summary>
        ///     是否为双轨道：上限大于0、下限小于零
        /// </summary>
        /// <returns></returns>
        public bool IsDoubleRange()
        {
            // (-5, 5) is a double range. (0, 5) is not, because the lower bound must be strictly
            // negative. NaN bounds make both tests false.
            return (((Upper.Value > 0.0d) && (Lower.Value < 0.0d)));
        }

        public bool Equals(PressureChangeRateRange obj)
        {
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is PressureChangeRateRange)
            {
                PressureChangeRateRange tmp = (PressureChangeRateRange)obj;
                // Uses PressureChangeRate.Equals per bound, so it gives the same answer as ==
                // except that it returns false where == would throw for unlinked units.
                bool result = Lower.Equals(tmp.Lower) && Upper.Equals(tmp.Upper);
                return result;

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
            // Besides NaN or empty-unit bounds, a range whose bounds are both exactly 0 counts as
            // empty, so (0, 0) is treated as missing while (0, 1) is not.
            return (Lower.IsEmpty() || Upper.IsEmpty()) ||
                (((_lowerValue == _upperValue)) && (_lowerValue == 0.0d));
        }

        public static bool IsEmpty(PressureChangeRateRange range)
        {
            return range.IsEmpty();
        }


        public override string ToString()
        {
            // An empty range prints as an empty string; otherwise the output is (lower～upper)
            // followed by the unit, for example (-5～5)Pa/s.
            if (this.IsEmpty())
                return string.Empty;
            else
                return String.Format("({0}～{1}){2}",
                                                _lowerValue == Double.NaN ? "?" : _lowerValue.ToString(),
                                                _upperValue == Double.NaN ? "?" : _upperValue.ToString(),
                                                _unit);
        }

        public string ToString(IFormatProvider provider)
        {
            if (this.IsEmpty())
                return string.Empty;
            else
                return String.Format("({0}～{1}){2}", _lowerValue.ToString(provider), _upperValue.ToString(provider), _unit);
        }

        public string ToString(string format)
        {
            if (this.IsEmpty())
                return string.Empty;
            else
                return String.Format("({0}～{1}){2}", _lowerValue.ToString(format), _upperValue.ToString(format), _unit);
        }
        public string ToString(string format, IFormatProvider provider)
        {
            if (this.IsEmpty())
                return string.Empty;
            else
                return String.Format("({0}～{1}){2}", _lowerValue.ToString(format, provider), _upperValue.ToString(format, provider), _unit);
        }
        #endregion
        #region 新增for SD3.0
        /// <summary>
        /// SD3系统标记
        /// 转换单位。
        /// </summary>
        /// <param name="unit">目标单位</param>
        /// <returns>转换结果</returns>
        public PressureChangeRateRange ToUnit(Unit unit)
        {
            // A target unit outside the collection returns Empty. An empty range is returned
            // unchanged in its old unit, unlike PressureChangeRate.ToUnit, which retags NaN
            // values.
            if (PressureChangeRateUnitCollection.Units.Contains(unit))
            {
                // 若自身为空。
                if (this.IsEmpty())
                {                    
                    // 直接返回自身
                    return this;
                }// 若自身不为空			
                else
                {
                    // 允许单位换算
                    if (!UnitConverter.HasBridge(this.Upper.Unit, unit))
                        throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!",
                            this.Upper.Unit.ToString(), unit.ToString()));

                    // Each bound is converted separately, so both arrive in the target unit and
                    // the two-rate constructor takes its same-unit branch.
                    return (new PressureChangeRateRange(this.Lower.ToUnit(unit), this.Upper.ToUnit(unit)));
                }
            }
            else
            {
                return Empty;
            }
        }

        public static PressureChangeRateRange ConvertTo(PressureChangeRateRange range,Unit unit)
        {
            return range.ToUnit(unit);
        }
        #endregion
    }
}
