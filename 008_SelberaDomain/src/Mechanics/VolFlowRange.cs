/*
 * Represents a volume-flow interval as two raw doubles in one shared Unit. The Lower and Upper
 * properties turn them into VolFlow values on demand, so containment and equality reuse VolFlow's
 * operators and Equals. A range comes either from raw numbers, stored unchecked, or from two
 * VolFlow values put into the lower bound's unit. ToUnit converts each bound through
 * VolFlow.ToUnit. Ranges with an empty bound, or with both values at 0, count as empty, and
 * formatting and conversion pass them through.
 */
using System;
using System.Linq;
using Selbera.Exceptions.Domain;


namespace Selbera.Domain.Mechanics
{
    [Serializable]
    public struct VolFlowRange : IPhysicalQuantityRange, IFormattable, IEquatable<VolFlowRange>
    {
        #region 字段 ================================================
        private double _upperValue;
        private double _lowerValue;
        private Unit _unit;
        #endregion


        #region 构造函数 ============================================
        /// <summary>
        /// Stores the arguments as given. The bounds are not ordered and the unit is not checked
        /// here, though the Lower and Upper properties later pass it through VolFlow's constructor.
        /// </summary>
        public VolFlowRange(double down, double up, Unit unit)
        {
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }


        /// <summary>
        /// Both bounds end up in down's unit. Matching units copy the values, and bridged units
        /// convert up into down's unit. Units with no bridge give NaN bounds with Unit.unknown, the
        /// same state as Empty.
        /// </summary>
        public VolFlowRange(VolFlow down, VolFlow up)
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
                    VolFlow f = up.ToUnit(down.Unit);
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
        public VolFlow Upper
        {
            get
            {
                // Created on each read. The VolFlow constructor maps a unit outside
                // VolFlowUnitCollection to Unit.unknown, and the comparisons and IsEmpty then see
                // that unit.
                return new VolFlow(_upperValue, _unit);
            }
        }
        public VolFlow Lower
        {
            get
            {
                return new VolFlow(_lowerValue, _unit);
            }
        }
        public static VolFlowRange Empty
        {
            get
            {
                return new VolFlowRange(double.NaN, double.NaN, Unit.unknown);
            }
        }
        #endregion


        #region 重载运算符 ===================================
        /// <summary>
        /// Compares each bound with VolFlow ==, so bounds within 0.000001 count as equal, and
        /// ranges in different but convertible units can be equal. A range with a NaN bound throws
        /// CalculateException; != shares this behaviour.
        /// </summary>
        public static bool operator ==(VolFlowRange r1, VolFlowRange r2)
        {
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }
        public static bool operator !=(VolFlowRange r1, VolFlowRange r2)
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
        public bool Contains(VolFlowRange r)
        {
            // Inclusive check through VolFlow's <= and >=, which convert r's bounds into this
            // range's unit; for example (0, 10) contains both (2, 5) and (0, 10). Any empty bound
            // or unbridged unit makes those operators throw CalculateException.
            return this.Lower <= r.Lower && this.Upper >= r.Upper;
        }
        /// <summary>
        /// 判断区间是否包含值
        /// </summary>
        /// <param name="p">判断的值</param>
        /// <returns>布尔值</returns>
        public bool Contains(VolFlow p)
        {
            // Inclusive at both ends, with no tolerance. A range stored reversed, such as (10, 0),
            // contains no value.
            return this.Lower <= p && this.Upper >= p;
        }

        /// <summary>
        /// 计算跨度
        /// </summary>
        /// <returns>返回值恒为绝对值大，下限数值小</returns>
        public double GetSpan()
        {
            // Empty ranges report a span of 0.
            if (this.IsEmpty()) return 0;
            // Absolute difference, so the order of the bounds does not matter: (-3, 5) and (5, -3)
            // both give 8.
            return Math.Abs(this.Upper.Value - this.Lower.Value);
        }
        /// <summary>
        /// 判断区间是否加减区间
        /// </summary>
        /// <returns>若区间数值都为负值或都为正值，则返回false</returns>
        public bool IsDoubleRange()
        {
            // True only when the range straddles zero: (-3, 5) gives true, while (0, 5) and the
            // reversed (5, -3) give false.
            return this.Upper.Value > 0 && this.Lower.Value < 0;
        }
        #endregion


        #region IEquatable<VolFlowRange> 成员

        public bool Equals(VolFlowRange obj)
        {
            return Equals((object)obj);
        }
        public override bool Equals(object obj)
        {
            if (obj is VolFlowRange)
            {
                VolFlowRange value = (VolFlowRange)obj;
                // VolFlow.Equals returns false instead of throwing on empty bounds, so
                // Empty.Equals(Empty) is false while Empty == Empty throws.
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
            // Evaluated as (either bound empty) ? true : (both values exactly zero), so (0, 0) is
            // empty while (0, 5) and (3, 3) are not.
            return Lower.IsEmpty() || Upper.IsEmpty() ? true : _lowerValue == _upperValue && _lowerValue == 0;
        }
        public static bool IsEmpty(VolFlowRange range)
        {
            return range.IsEmpty();
        }
        #endregion


        #region IFormattable VolFlowRange
        public override string ToString()
        {
            // Empty ranges, including (0, 0), become an empty string.
            if (this.IsEmpty()) return string.Empty;
            // The format is the two numbers inside parentheses, joined by a fullwidth tilde,
            // followed by the unit text.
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
        public VolFlowRange ToUnit(Unit unit)
        {
            // A target unit outside the volume-flow collection yields Empty.
            if (VolFlowUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // Returned unchanged, so an empty range keeps its old unit.
                    return this;
                }
                else
                {
                    if (!UnitConverter.HasBridge(this.Upper.Unit, unit)) throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Upper.Unit.ToString(), unit.ToString()));
                    // Each bound is converted separately, so the constructor sees matching units
                    // and copies the values.
                    return new VolFlowRange(this.Lower.ToUnit(unit), this.Upper.ToUnit(unit));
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
        /// <param name="range">VolFlowRange区间</param>
        /// <param name="unit">目标单位</param>
        /// <returns>转换单位后的区间</returns>
        public static VolFlowRange ConvertTo(VolFlowRange range, Unit unit)
        {
            return range.ToUnit(unit);
        }
        #endregion
    }
}
