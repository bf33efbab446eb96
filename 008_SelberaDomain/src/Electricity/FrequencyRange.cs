/*
 * FrequencyRange stores a lower and an upper double that share one unit, and builds Frequency
 * values from them on demand through Lower and Upper. Every comparison, containment test and
 * conversion therefore goes through Frequency's operators and the CalculateException they throw on
 * empty or unbridged values. A range counts as empty when either bound is empty or both bounds are
 * exactly 0; ToString then returns an empty string and GetSpan returns 0. Nothing orders the
 * bounds, so a range whose lower value is above its upper value is kept as given.
 */
#region

using System;
using Selbera.Exceptions.Domain;

#endregion

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 频率值域
    /// </summary>
    [Serializable]
    public struct FrequencyRange : IPhysicalQuantityRange, IFormattable, IEquatable<FrequencyRange>
    {
        private Double _upperValue;
        private Double _lowerValue;
        private Unit _unit;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="down">小值</param>
        /// <param name="up">大值</param>
        public FrequencyRange(Double down, Double up, Unit unit)
        {
            // Nothing is checked here: the bounds keep the given order and the unit is stored
            // unfiltered, although Lower and Upper later pass it through Frequency's constructor.
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="down">小值</param>
        /// <param name="up">大值</param>
        public FrequencyRange(Frequency down, Frequency up)
        {
            // Same unit: both numbers are copied as they are.
            if (down.Unit == up.Unit)
            {
                _lowerValue = down.Value;
                _upperValue = up.Value;
                _unit = up.Unit;
            }
            else if (UnitConverter.HasBridge(down.Unit, up.Unit))
            {
                // Different but bridged units: the upper bound is converted into the lower bound's
                // unit. If that unit is not in FrequencyUnitCollection.Units, ToUnit returns
                // Frequency.Empty, and the range gets a NaN upper value and Unit.unknown.
                Frequency cnvs_setting = up.ToUnit(down.Unit);
                _lowerValue = down.Value;
                _upperValue = cnvs_setting.Value;
                _unit = cnvs_setting.Unit;
            }
            else
            {
                // No bridge: the range gets NaN bounds and Unit.unknown, so it counts as empty
                // instead of throwing.
                _lowerValue = Double.NaN;
                _upperValue = Double.NaN;
                _unit = Unit.unknown;
            }
        }


        /// <summary>
        /// 大值
        /// </summary>
        public Double UpperValue
        {
            get { return _upperValue; }
            set { _upperValue = value; }
        }

        /// <summary>
        /// 小值
        /// </summary>
        public Double LowerValue
        {
            get { return _lowerValue; }
            set { _lowerValue = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// Returns a new Frequency on each read, so Frequency's constructor filters the unit again
        /// each time.
        /// </summary>
        public Frequency Upper
        {
            get { return new Frequency(_upperValue, _unit); }
        }

        ///<summary>
        ///表示不可变的值，它表示不存在的 FrequencyRange 对象。此字段为只读。
        ///</summary>
        ///<returns>一个不可变的值，它表示不存在的 FrequencyRange 对象。</returns>
        public static FrequencyRange Empty
        {
            get { return new FrequencyRange(Double.NaN, Double.NaN, Unit.unknown); }
        }

        public Frequency Lower
        {
            get { return new Frequency(_lowerValue, _unit); }
        }

        #region 比较

        ///<summary>
        /// 判断相等
        ///</summary>
        ///<param name="r1">第一个参与比较的对象</param>
        ///<param name="r2">第二个参与比较的对象</param>
        ///<returns>如果相等则返回true，否则返回false</returns>
        public static bool operator ==(FrequencyRange r1, FrequencyRange r2)
        {
            // Compares the bounds with Frequency's ==, so the 0.000001 tolerance applies to each
            // bound. A NaN bound or an empty unit on either side throws CalculateException.
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }

        ///<summary>
        /// 判断不等
        ///</summary>
        ///<param name="r1">第一个参与比较的对象</param>
        ///<param name="r2">第二个参与比较的对象</param>
        ///<returns>如果不等则返回true，否则返回false</returns>
        public static bool operator !=(FrequencyRange r1, FrequencyRange r2)
        {
            // Uses Frequency's != on each bound, which throws in the same cases as ==.
            return r1.Lower != r2.Lower || r1.Upper != r2.Upper;
        }

        #endregion

        ///<summary>
        ///判断是否包含另一个频率值域对象
        ///</summary>
        /// <param name="r">另一个频率值域对象</param>
        ///<returns>如果包含则返回true，否则返回false</returns>
        public bool Contains(FrequencyRange r)
        {
            // Inclusive at both ends, with each comparison converting r's bound into this range's
            // unit; the test expects the lower value not to be above the upper one.
            return Lower <= r.Lower && Upper >= r.Upper;
        }

        /// <summary>
        /// 判断是否包含某一频率值
        /// </summary>
        /// <param name="p">频率值</param>
        /// <returns>如果包含则返回true，否则返回false</returns>
        public bool Contains(Frequency p)
        {
            // Example: a range of 10 to 50 in one unit contains 10, 30 and 50 but not 50.5; an
            // empty p throws from Frequency's operators.
            return Lower <= p && Upper >= p;
        }

        /// <summary>
        /// 得到宽度
        /// </summary>
        /// <returns></returns>
        public Double GetSpan()
        {
            // Empty ranges, including a range of 0 to 0, report a span of 0.
            if (IsEmpty())
                return 0;
            // Takes the absolute difference, so reversed bounds still give a positive width: 50 to
            // 10 gives 40.
            return Math.Abs(Upper.Value - Lower.Value);
        }

        ///<summary>
        /// 是否是双值域，数值范围是正负范围
        ///</summary>
        ///<returns></returns>
        public Boolean IsDoubleRange()
        {
            // True only when the range strictly straddles zero: -5 to 5 qualifies, 0 to 5 does
            // not, and a NaN bound makes it false.
            return Upper.Value > 0 && Lower.Value < 0;
        }

        ///<summary>
        /// 相等
        ///</summary>
        ///<param name="obj"></param>
        ///<returns></returns>
        public bool Equals(FrequencyRange obj)
        {
            return Equals((object)obj);
        }

        ///<summary>
        /// 相等
        ///</summary>
        ///<param name="obj"></param>
        ///<returns></returns>
        public override bool Equals(Object obj)
        {
            if (obj is FrequencyRange)
            {
                FrequencyRange right = (FrequencyRange) obj;
                // Uses Frequency.Equals on each bound, which returns false instead of throwing, so
                // a range with a NaN bound is unequal to every range, itself included.
                return Lower.Equals(right.Lower) && Upper.Equals(right.Upper);
            }
            else
                return false;
        }

        ///<summary>
        /// 哈希
        ///</summary>
        ///<returns></returns>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }

        public bool IsEmpty()
        {
            // A range of 0 to 0 is treated as empty even though both bounds are valid values.
            return Lower.IsEmpty() || Upper.IsEmpty() || (_lowerValue == _upperValue && _lowerValue == 0);
        }

        public static bool IsEmpty(FrequencyRange range)
        {
            return range.IsEmpty();
        }

        public override string ToString()
        {
            if (IsEmpty())
                return string.Empty;
            // Otherwise the text is the two numbers in parentheses joined by ～, followed directly
            // by the unit's text, for example (10～50) and then the unit.
            return string.Format("({0}～{1}){2}", _lowerValue, _upperValue, _unit);
        }

        public string ToString(IFormatProvider provider)
        {
            if (IsEmpty())
                return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(provider), _upperValue.ToString(provider), _unit);
        }

        public string ToString(string format)
        {
            if (IsEmpty())
                return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format), _upperValue.ToString(format), _unit);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            if (IsEmpty())
                return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format, provider),
                                 _upperValue.ToString(format, provider), _unit);
        }

        /// <summary>
        /// 转换值
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public FrequencyRange ToUnit(Unit unit)
        {
            if (FrequencyUnitCollection.Units.Contains(unit))
            {
                if (IsEmpty())
                {
                    // An empty range is returned unchanged and keeps its old unit.
                    return this;
                }
                // Only Upper's unit is checked, since both bounds share one unit.
                if (!UnitConverter.HasBridge(Upper.Unit, unit))
                    throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", Upper.Unit,
                                                               unit));

                // Each bound is converted separately and then recombined; both now carry the
                // target unit, so the constructor takes its same-unit branch.
                return new FrequencyRange(Lower.ToUnit(unit), Upper.ToUnit(unit));
            }
            return Empty;
        }

        /// <summary>
        /// 转换值
        /// </summary>
        /// <param name="range"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static FrequencyRange ConvertTo(FrequencyRange range, Unit unit)
        {
            // Static form of ToUnit, with the same results and exceptions.
            return range.ToUnit(unit);
        }
    }
}
