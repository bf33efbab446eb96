using System;
using System.Linq;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 电阻范围
    /// </summary>
    [Serializable()]
    public struct ResistanceRange : IPhysicalQuantityRange, IFormattable, IEquatable<ResistanceRange>
    {
        double _upperValue;
        double _lowerValue;
        
        Unit _unit;
        /// <summary>
        /// 电阻范围
        /// </summary>        
        public ResistanceRange(double down, double up, Unit unit)
        {
            // Stores the values as given. There is no check that down is below up, and the unit is
            // not checked against the resistance catalogue here.
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }
        /// <summary>
        /// 电阻范围
        /// </summary>
        /// <param name="down">下限</param>
        /// <param name="up">上限</param>
        public ResistanceRange(Resistance down, Resistance up)
        {
            // With equal units the bounds are copied. Otherwise the upper bound is converted into
            // the lower bound's unit, and units without a conversion path give NaN bounds with
            // Unit.unknown.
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
                    Resistance upResult = up.ToUnit(down.Unit);
                    _lowerValue = down.Value;
                    _upperValue = upResult.Value;
                    _unit = upResult.Unit;
                }
                else
                {
                    _lowerValue = double.NaN;
                    _upperValue = double.NaN;
                    _unit = Unit.unknown;
                }
            }
        }

        /// <summary>
        /// 获取或设置上限值
        /// </summary>
        public double UpperValue { get { return _upperValue; } set { _upperValue = value; } }
        /// <summary>
        /// 获取或设置下限值
        /// </summary>
        public double LowerValue { get { return _lowerValue; } set { _lowerValue = value; } }
        /// <summary>
        /// 获取或设置单位
        /// </summary>
        public Unit Unit { get { return _unit; } set { _unit = value; } }
        /// <summary>
        /// 获取上限
        /// </summary>
        public Resistance Upper
        {
            // Built on every read. The Resistance constructor turns a unit outside the resistance
            // catalogue into unknown.
            get { return new Resistance(_upperValue, _unit); }

        }
        /// <summary>
        /// 获取下限
        /// </summary>
        public Resistance Lower
        {
            get { return new Resistance(_lowerValue, _unit); }

        }

        /// <summary>
        /// 获取空实例
        /// </summary>
        public static ResistanceRange Empty
        {
            get { return new ResistanceRange(double.NaN, double.NaN, Unit.unknown); }

        }
        /// <summary>
        /// 判断量程范围是否相等
        /// </summary>
        /// <param name="r1">被比较的目标</param>
        /// <param name="r2">待比较的目标</param>
        /// <returns> 如果范围相同返回 true，否则返回 false </returns>
        public static bool operator ==(ResistanceRange r1, ResistanceRange r2)
        {
            // Compares each bound with Resistance ==, so the 0.000001 tolerance applies and an
            // empty bound throws CalculateException.
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }
        /// <summary>
        /// 判断量程范围是否不相等
        /// </summary>
        /// <param name="r1">被比较的目标</param>
        /// <param name="r2">待比较的目标</param>
        /// <returns>如果范围相同返回 false，否则返回 true</returns>
        public static bool operator !=(ResistanceRange r1, ResistanceRange r2)
        {
            return (r1.Lower != r2.Lower || r1.Upper != r2.Upper);
        }

        /// <summary>
        /// 判断是否包含目标范围
        /// </summary>
        /// <param name="r">待比较的范围</param>
        /// <returns> 如果包含返回 true，否则返回 false </returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public bool Contains(ResistanceRange r)
        {
            // Inclusive at both ends. Throws CalculateException if any bound is empty or the units
            // cannot be converted.
            return Lower <= r.Lower && Upper >= r.Upper;
        }

        /// <summary>
        /// 判断是否包含目标范点
        /// </summary>
        /// <param name="p">待比较的目标</param>
        /// <returns> 如果包含返回 true，否则返回 false </returns>
        /// <exception cref="Selbera.Exceptions.Domain.CalculateException">计算时不能有 NaN或单位无法比较</exception>
        public bool Contains(Resistance p)
        {

            return Lower <= p && Upper >= p;
        }

        /// <summary>
        /// 获取范围长度
        /// </summary>
        /// <returns>能够计算返回范围的长度，否则返回0</returns>
        public double GetSpan()
        {
            if (IsEmpty())
                return 0;
            // This is an absolute difference, so reversed bounds still give a positive span: (10,
            // -10) gives 20.
            return Math.Abs(Upper.Value - Lower.Value);
        }
        /// <summary>
        /// 判断是否是双相值（正负）
        /// </summary>
        /// <returns>如果上限大于0且下限小于0则返回true</returns>
        public bool IsDoubleRange()
        {
            // Strict on both sides. A range with a bound of exactly 0 is not double-sided, and NaN
            // bounds return false.
            return Upper.Value > 0 && Lower.Value < 0;
        }



        /// <summary>
        /// 比较两个对象是否相等
        /// </summary>
        /// <param name="obj">与对象比较的对象</param>
        /// <returns>相等则返回true</returns>
        public bool Equals(ResistanceRange obj)
        {
            return Equals((object)obj);
        }
        /// <summary>
        /// 比较两个对象是否相等
        /// </summary>
        /// <param name="obj">与对象比较的对象</param>
        /// <returns>相等则返回true</returns>
        public override bool Equals(object obj)
        {
            if (obj is ResistanceRange)
            {
                ResistanceRange value = (ResistanceRange)obj;
                try
                {
                    bool isEquals = value == this;
                    return isEquals;
                }
                catch (CalculateException)
                {
                    return _lowerValue.Equals(value._lowerValue) && _upperValue.Equals(value._upperValue) && _unit == value._unit;
                }
            }
            return false;
        }
        /// <summary>
        /// 获取哈希值
        /// </summary>
        /// <returns>返回哈希值</returns>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }
        /// <summary>
        /// 检查是否为空的实例
        /// </summary>
        /// <returns>如果为空返回true</returns>
        public bool IsEmpty()
        {
            // A range whose bounds are both 0 counts as empty, as does any NaN bound or empty
            // unit.
            return Lower.IsEmpty() || Upper.IsEmpty() || (_lowerValue == _upperValue && _lowerValue == 0);
        }
        /// <summary>
        /// 检查是否为空的实例
        /// </summary>
        /// <param name="range">目标</param>
        /// <returns>如果为空返回true</returns>
        public static bool IsEmpty(ResistanceRange range)
        {
            return range.IsEmpty();
        }

        /// <summary>
        /// 返回此范围的字符串表示形式
        /// </summary>
        /// <returns>此范围的字符串表示形式。 </returns>
        public override string ToString()
        {
            // Empty ranges, including (0, 0), print as an empty string. Otherwise the output looks
            // like (0～100) followed by the unit, using the current culture.
            if (IsEmpty())
                return String.Empty;

            return String.Format("({0}～{1}){2}",
                _lowerValue, _upperValue, _unit);
                
        }

        /// <summary>
        ///  根据提供的信息返回值对象的字符串表示形式
        /// </summary>
        /// <param name="provider">一个 IFormatProvider 接口实现，可为指定值提供特定区域格式设置信息。</param>
        /// <returns>以 provider 指定的特定区域格式设置的指定值的字符串表示形式。</returns>
        public string ToString(IFormatProvider provider)
        {
            if (IsEmpty())
                return String.Empty;

            return String.Format("({0}～{1}){2}",
                _lowerValue.ToString(provider), _upperValue.ToString(provider), _unit);
        }

        /// <summary>
        /// 返回该值的 System.String 表示形式。
        /// </summary>
        /// <param name="format">一个标准或自定义数值格式字符串</param>
        /// <returns>返回此范围的字符串表示形式。 </returns>
        public string ToString(string format)
        {
            if (IsEmpty())
                return String.Empty;

            return String.Format("({0}～{1}){2}",
                _lowerValue.ToString(format), _upperValue.ToString(format), _unit);
        }


        /// <summary>
        ///  返回该值的 System.String 表示形式。
        /// </summary>
        /// <param name="format">格式说明符</param>
        /// <param name="provider">格式器</param>
        /// <returns> 该值的 System.String 表示形式。 </returns>
        public string ToString(string format, IFormatProvider provider)
        {
            if (IsEmpty())
                return String.Empty;

            return String.Format("({0}～{1}){2}",
                _lowerValue.ToString(format, provider), _upperValue.ToString(format, provider), _unit);
        }

        /// <summary>
        /// 转换为目标单位
        /// </summary>
        /// <param name="unit">目标单位</param>
        /// <returns>返回新的实例</returns>
        public ResistanceRange ToUnit(Unit unit)
        {
            if (ResistanceUnitCollection.Units.Contains(unit))
            {
                if (this.IsEmpty())
                {
                    // An empty range is returned unchanged and keeps its original unit.
                    return this;
                }

                // Only the upper bound's unit is tested, because both bounds share the range unit.
                if (!UnitConverter.HasBridge(Upper.Unit, unit))
                    throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", Upper.Unit.ToString(), unit.ToString()));

                // Each bound is converted separately, so the new range goes through the equal-unit
                // branch of the constructor.
                return new ResistanceRange(Lower.ToUnit(unit), Upper.ToUnit(unit));
            }
            // A target outside the resistance catalogue gives Empty rather than an exception.
            return ResistanceRange.Empty;
        }

        /// <summary>
        /// 转换为目标单位
        /// </summary>
        /// <param name="range">原始值</param>
        /// <param name="unit">目标单位</param>
        /// <returns>返回新值</returns>
        public static ResistanceRange ConvertTo(ResistanceRange range, Unit unit)
        {
            return range.ToUnit(unit);
        }


    }
}
