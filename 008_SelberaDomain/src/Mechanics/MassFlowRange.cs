/*
 * Represents a mass-flow interval as two raw doubles that share one Unit. The Lower and Upper
 * properties turn them into MassFlow values on demand, so comparison, containment and equality all
 * reuse MassFlow's own operators and Equals. A range can be built from raw numbers, which are
 * stored unchecked, or from two MassFlow values, which are first put into the lower bound's unit.
 * Unit conversion goes through MassFlowUnitCollection, UnitConverter and MassFlow.ToUnit. A range
 * with NaN bounds and Unit.unknown serves as the empty value, and ToUnit passes it through.
 */
using System;
using System.Linq;
using Selbera.Exceptions.Domain;


namespace Selbera.Domain.Mechanics
{
    [Serializable]
    public struct MassFlowRange : IPhysicalQuantityRange, IFormattable, IEquatable<MassFlowRange>
    {
        #region 字段 ================================================
        private double _upperValue;
        private double _lowerValue;
        private Unit _unit;
        #endregion


        #region 构造函数 ============================================
        /// <summary>
        /// Stores the three arguments as given: the bounds are neither ordered nor checked, so (10,
        /// 2) keeps 10 as the lower value.
        /// </summary>
        public MassFlowRange(double down, double up, Unit unit)
        {
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }


        /// <summary>
        /// Both bounds end up in down's unit. Matching units copy the values directly, and units
        /// with a UnitConverter bridge convert up into down's unit. Units with no bridge give NaN
        /// bounds with Unit.unknown, the same state as Empty.
        /// </summary>
        public MassFlowRange(MassFlow down, MassFlow up)
        {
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
                    MassFlow f = up.ToUnit(down.Unit);
                    _lowerValue = down.Value;
                    _upperValue = f.Value;
                    _unit = f.Unit;
                }
                else
                {
                    _lowerValue = double.NaN;
                    _upperValue = double.NaN;
                    _unit = Unit.unknown;
                }
            }
        }
        #endregion


        #region 属性 ==============================================
        public double UpperValue
        {
            get
            {
                return _upperValue;
            }
            set
            {
                _upperValue = value;
            }
        }
        public double LowerValue
        {
            get
            {
                return _lowerValue;
            }
            set
            {
                _lowerValue = value;
            }
        }
        public Unit Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }
        /// <summary>
        /// Built fresh on each read from the stored number and unit, so a change to UpperValue or
        /// Unit shows up on the next read.
        /// </summary>
        public MassFlow Upper
        {
            get
            {
                return new MassFlow(_upperValue, _unit);
            }
        }
        public MassFlow Lower
        {
            get
            {
                return new MassFlow(_lowerValue, _unit);
            }
        }
        /// <summary>
        /// NaN bounds with Unit.unknown, the same state the two-MassFlow constructor falls back to
        /// when the units cannot be bridged.
        /// </summary>
        public static MassFlowRange Empty
        {
            get
            {
                return new MassFlowRange(double.NaN, double.NaN, Unit.unknown);
            }
        }
        #endregion


        #region 重载运算符 ===================================
        public static bool operator ==(MassFlowRange r1, MassFlowRange r2)
        {
            // Each bound is compared with MassFlow's == operator, so any unit conversion,
            // tolerance or exception comes from that operator.
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }
        public static bool operator !=(MassFlowRange r1, MassFlowRange r2)
        {
            return !(r1.Lower == r2.Lower && r1.Upper == r2.Upper);
        }
        #endregion


        #region 公共方法 ==================================================
        /// <summary>
        /// 判断区间是否包含区间
        /// </summary>
        /// <param name="r">判断的区间</param>
        /// <returns>布尔值</returns>
        public bool Contains(MassFlowRange r)
        {
            // Inclusive on both ends: r fits when its lower bound is not below this lower bound
            // and its upper bound is not above this upper bound. Each test goes through MassFlow's
            // <= and >=.
            return this.Lower <= r.Lower && this.Upper >= r.Upper;
        }
        /// <summary>
        /// 判断区间是否包含值
        /// </summary>
        /// <param name="p">判断的值</param>
        /// <returns>布尔值</returns>
        public bool Contains(MassFlow p)
        {
            // Inclusive test of p against both bounds. With bounds stored reversed, such as (10,
            // 2), no number can be both at least 10 and at most 2.
            return this.Lower <= p && this.Upper >= p;
        }

        /// <summary>
        /// 计算跨度
        /// </summary>
        /// <returns>返回值恒为绝对值大，下限数值小</returns>
        public double GetSpan()
        {
            // An empty range has span 0 rather than NaN.
            if (this.IsEmpty()) return 0;
            // Absolute difference, so reversed bounds give the same width: (2, 5) and (5, 2) both
            // give 3.
            return Math.Abs(this.Upper.Value - this.Lower.Value);
        }
        /// <summary>
        /// 判断区间是否加减区间
        /// </summary>
        /// <returns>若区间数值都为负值或都为正值，则返回false</returns>
        public bool IsDoubleRange()
        {
            // Both strict comparisons must hold, so the range has to straddle zero: (-5, 10) gives
            // true, while (0, 10) and a reversed (10, -5) give false.
            return this.Upper.Value > 0 && this.Lower.Value < 0;
        }
        #endregion


        #region IEquatable<MassFlowRange> 成员

        public bool Equals(MassFlowRange obj)
        {
            // Boxes the argument and defers to Equals(object), so both overloads share one rule.
            return Equals((object)obj);
        }
        public override bool Equals(object obj)
        {
            if (obj is MassFlowRange)
            {
                MassFlowRange value = (MassFlowRange)obj;
                // Compares bound by bound through MassFlow.Equals rather than through the ==
                // operator.
                return Lower.Equals(value.Lower) && Upper.Equals(value.Upper);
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


        #region 重写方法 ==================================================
        #region IPhysicalQuantityRange 成员

        public bool IsEmpty()
        {
            // Reads as (either bound empty) ? true : (both values exactly zero). A (0, 0) range
            // therefore counts as empty, while (0, 5) and (3, 3) do not.
            return Lower.IsEmpty() || Upper.IsEmpty() ? true : _lowerValue == _upperValue && _lowerValue == 0;
        }
        public static bool IsEmpty(MassFlowRange range)
        {
            return range.IsEmpty();
        }
        #endregion


        #region IFormattable MassFlowRange
        public override string ToString()
        {
            // Empty ranges, including (0, 0), format as an empty string.
            if (this.IsEmpty()) return string.Empty;
            // Writes the lower and upper numbers inside parentheses, joined by a fullwidth tilde
            // and followed by the unit's text, for example (2～5) and then the unit.
            return string.Format("({0}～{1}){2}", _lowerValue, _upperValue, _unit);
        }
        public string ToString(IFormatProvider provider)
        {
            if (this.IsEmpty()) return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(provider), _upperValue.ToString(provider), _unit);
        }
        public string ToString(string format)
        {
            if (this.IsEmpty()) return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format), _upperValue.ToString(format), _unit);
        }
        public string ToString(string format, IFormatProvider provider)
        {
            if (this.IsEmpty()) return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format, provider), _upperValue.ToString(format, provider), _unit);
        }
        #endregion
        #endregion


        #region ES6 ==================================================
        /// <summary>
        /// 按指定单位返回区间
        /// </summary>
        /// <param name="unit">目标单位</param>
        /// <returns>返回统一在目标单位下的区间</returns>
        public MassFlowRange ToUnit(Unit unit)
        {
            // A target unit outside the mass-flow collection gives Empty instead of an exception.
            if (MassFlowUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // An empty range is returned as is, keeping its old unit rather than taking
                    // the requested one.
                    return this;
                }
                else
                {
                    // The stored unit needs a converter bridge to the target unit; without one,
                    // CalculateException is thrown.
                    if (!UnitConverter.HasBridge(this.Upper.Unit, unit)) throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Upper.Unit.ToString(), unit.ToString()));
                    // Each bound is converted by MassFlow.ToUnit, and the two-MassFlow constructor
                    // then joins the results and settles the shared unit.
                    return new MassFlowRange(this.Lower.ToUnit(unit), this.Upper.ToUnit(unit));
                }
            }
            else
            {
                return Empty;
            }
        }
        /// <summary>
        /// 区间转换
        /// </summary>
        /// <param name="range">MassFlowRange区间</param>
        /// <param name="unit">目标单位</param>
        /// <returns>转换单位后的区间</returns>
        public static MassFlowRange ConvertTo(MassFlowRange range, Unit unit)
        {
            return range.ToUnit(unit);
        }
        #endregion
    }
}
