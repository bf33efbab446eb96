/*
 * Stores a pressure range as raw lower and upper doubles that share one unit. Lower and Upper wrap
 * those doubles in new Pressure values, so comparison, containment and equality all go through
 * Pressure's unit-converting operators. The constructor that takes two Pressure values puts both
 * bounds into the lower bound's unit, or produces an Empty-like range when the units cannot be
 * converted. IsEmpty controls the fallbacks: empty ranges format as an empty string, have a span
 * of 0 and are returned unchanged by ToUnit. Test-point generation is handed to
 * PressureTestPointsAutomatchEngine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Electricity;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 压力的范围
    /// </summary>
    [Serializable]
    public struct PressureRange : IPhysicalQuantityRange, IFormattable, IEquatable<PressureRange>
    {
        #region 属性

        // 声明存储数据上限和下限的私有变量
        double _upperValue;
        /// <summary>
        /// Nothing keeps the lower value at or below the upper value; GetSpan uses Math.Abs so
        /// reversed bounds still give a positive span.
        /// </summary>
        double _lowerValue;

        // 声明存储数据单位的私有变量
        Unit _unit;

        /// <summary>
        /// 数据上限
        /// </summary>
        public double UpperValue
        {
            get { return _upperValue; }
            set { _upperValue = value; }
        }

        /// <summary>
        /// 数据下限
        /// </summary>
        public double LowerValue
        {
            get { return _lowerValue; }
            set { _lowerValue = value; }
        }

        /// <summary>
        /// 数据单位
        /// </summary>
        [UnitType(typeof(PressureUnit))]
        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// 数据上限
        /// </summary>
        public Pressure Upper
        {
            // Builds a new Pressure on each access; that constructor replaces a unit outside
            // PressureUnitCollection with unknown.
            get { return new Pressure(_upperValue, _unit); }
        }

        /// <summary>
        /// 数据下限
        /// </summary>
        public Pressure Lower
        {
            get { return new Pressure(_lowerValue, _unit); }
        }
        /// <summary>
        /// 返回一个无效的范围对象
        /// </summary>
        public static PressureRange Empty
        {
            get
            {
                return new PressureRange(double.NaN, double.NaN, Unit.unknown);
            }
        }
        #endregion

        #region 构造方法

        /// <summary>
        /// 初始化 <see cref="Selbera.Domain.Mechanics.PressureRange"/> 类的新实例
        /// </summary>
        /// <param name="down"></param>
        /// <param name="up"></param>
        /// <param name="unit"></param>
        public PressureRange(double down, double up, [UnitType(typeof(PressureUnit))]Unit unit)
        {
            _lowerValue = down;
            _upperValue = up;
            // The unit is stored without checking it against the pressure unit list; only
            // Lower/Upper apply that check when they build Pressure values.
            _unit = unit;
        }

        /// <summary>
        /// 初始化 <see cref="Selbera.Domain.Mechanics.PressureRange"/> 类的新实例
        /// </summary>
        /// <param name="down"></param>
        /// <param name="up"></param>
        public PressureRange(Pressure down, Pressure up)
        {
            // With equal units both values are copied as given, with no conversion.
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
                    // The upper bound is converted into the lower bound's unit, so the range is
                    // stored in the lower unit. For example, 0 kPa and 1 MPa give a range in kPa.
                    // If down's unit is not in the pressure list, ToUnit returns Pressure.Empty
                    // and the upper value becomes NaN with an unknown unit.
                    Pressure p = up.ToUnit(down.Unit);
                    _lowerValue = down.Value;
                    _upperValue = p.Value;
                    _unit = p.Unit;
                }
                else
                {
                    // With no conversion path, the range matches Empty: both bounds NaN and the
                    // unit unknown.
                    _lowerValue = double.NaN;
                    _upperValue = double.NaN;
                    _unit = Unit.unknown;
                }
            }
        }
        #endregion

        #region 运算符引重

        /// <summary>
        /// 判断两个压力范围对象是否相等
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool operator ==(PressureRange r1, PressureRange r2)
        {
            // Pressure's == returns false when either side is empty, so two Empty ranges are not
            // equal here. It throws CalculateException when the units have no bridge.
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }

        /// <summary>
        /// 判断两个压力范围对象是否不相等
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool operator !=(PressureRange r1, PressureRange r2)
        {
            // Pressure's != is the negation of its ==, so empty bounds make this true, and bounds
            // with unconvertible units still throw.
            return r1.Lower != r2.Lower || r1.Upper != r2.Upper;
        }
        #endregion

        #region 方法

        /// <summary>
        /// 判断该范围对象是否圆满的包含一项给定的范围
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool Contains(PressureRange r)
        {
            // Endpoints are inclusive: 0–10 bar contains 2–5 bar and 0–10 bar itself. Pressure's
            // <= and >= throw CalculateException on an empty bound or unconvertible units, so an
            // empty range makes Contains throw rather than return false.
            return Lower <= r.Lower && Upper >= r.Upper;
        }

        /// <summary>
        /// 判断某点是否在该压力范围对象内
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Contains(Pressure p)
        {
            // Inclusive at both ends. It throws instead of returning false when p or a bound is
            // empty, or when p's unit cannot be converted.
            return Lower <= p && Upper >= p;
        }

        /// <summary>
        /// 获取该范围的上限和下限的差值
        /// </summary>
        /// <returns></returns>
        public double GetSpan()
        {
            // Empty ranges, including the 0–0 range, report a span of 0.
            if (IsEmpty()) return 0.0;

            // Both values share the range's unit, so no conversion is needed. Reversed bounds
            // still give a positive span: lower 10 and upper -5 give 15.
            return Math.Abs(Upper.Value - Lower.Value);
        }

        /// <summary>
        /// 判断该压力范围是否一个能被分为正负两端的量程
        /// </summary>
        /// <returns></returns>
        public bool IsDoubleRange()
        {
            // Both comparisons are strict: -100 to 100 gives true, while 0 to 100 and -100 to 0
            // give false. A NaN bound gives false.
            return Upper.Value > 0 && Lower.Value < 0;
        }

        #region IEquatable接口成员
        /// <summary>
        /// 与另一个压力范围比较是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(PressureRange obj)
        {
            // Boxes the value and goes through Equals(object), so both overloads share one rule.
            return Equals((object)obj);
        }

        /// <summary>
        /// 与另一个压力范围比较是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is PressureRange)
            {
                PressureRange v = (PressureRange)obj;
                // Pressure.Equals returns false for empty bounds or unconvertible units instead of
                // throwing, so unlike == this never raises CalculateException.
                bool r = Lower.Equals(v.Lower) && Upper.Equals(v.Upper);
                return r;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取数据的HashCode。
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }
        #endregion

        /// <summary>
        /// 判定该Range是否有效。<para></para>
        /// 如果上下限任何一个为空，则该范围对象无效<para></para>
        /// 如果上限和下限都为零，则该范围对象无效。<para></para>
        /// </summary>
        /// <returns>是否是空对象Empty</returns>
        public bool IsEmpty()
        {
            // Empty if either bound is NaN or has an empty unit, or if both raw values are exactly
            // 0. So (0, 0) is empty, but (5, 5) and (0, 10) are not.
            return (Lower.IsEmpty() || Upper.IsEmpty()) ||
                (_lowerValue == _upperValue && (_lowerValue == 0.0));
        }

        /// <summary>
        /// 判断指定的压力范围是否为空。见IsEmpty()成员函数
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static bool IsEmpty(PressureRange range)
        {
            return range.IsEmpty();
        }

        /// <summary>
        /// 将此实例的范围转化为字符串
        /// </summary>
        /// <returns>值和单位的字符串形式</returns>
        public override string ToString()
        {
            // An empty range formats as an empty string. This includes a 0–0 range in a valid
            // unit.
            if (IsEmpty()) return string.Empty;

            // Produces the lower and upper values joined by "～" in parentheses, followed by the
            // unit's ToString. The doubles use default formatting for the current culture.
            return string.Format("({0}～{1}){2}", _lowerValue, _upperValue, _unit);
        }

        /// <summary>
        /// 将此实例的范围转化为字符串
        /// </summary>
        /// <param name="provider"></param>
        /// <returns>值和单位的字符串形式</returns>
        public string ToString(IFormatProvider provider)
        {
            if (IsEmpty()) return string.Empty;

            return string.Format("({0}～{1}){2}", _lowerValue.ToString(provider), _upperValue.ToString(provider), _unit);
        }

        /// <summary>
        /// 将此实例的范围转化为字符串
        /// </summary>
        /// <param name="format"></param>
        /// <returns>值和单位的字符串形式</returns>
        public string ToString(string format)
        {
            if (IsEmpty()) return string.Empty;

            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format), _upperValue.ToString(format), _unit);
        }

        /// <summary>
        /// 将此实例的范围转化为字符串
        /// </summary>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <returns>值和单位的字符串形式</returns>
        public string ToString(string format, IFormatProvider provider)
        {
            if (IsEmpty()) return string.Empty;

            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format, provider), _upperValue.ToString(format, provider), _unit);
        }
        #endregion

        #region 转换方法

        /// <summary>
        /// 获取指定单位的 <see cref="Selbera.Domain.Mechanics.PressureRange"/> 对象，此操作不会更改该实例内容。
        /// </summary>
        /// <param name="unit">指定需要转换的目标单位</param>
        /// <returns>经单位转换后的新实例</returns>
        public PressureRange ToUnit(Unit unit)
        {
            // A target outside the pressure unit list yields Empty rather than an exception.
            if (PressureUnitCollection.Units.Contains(unit))
            {
                if (IsEmpty())
                {
                    // An empty range comes back unchanged and keeps its original unit, not the
                    // requested one.
                    return this;
                }
                else
                {
                    // Checking only the upper bound's unit is enough, because both bounds share
                    // _unit.
                    if (!UnitConverter.HasBridge(Upper.Unit, unit))
                        throw new Exceptions.Domain.CalculateException(string.Format("Can't compare! {0} and {1} are different!", Upper.Unit.ToString(), unit.ToString()));
                    // Each bound is converted separately. Both then carry the target unit, so the
                    // constructor takes its equal-units branch and copies them directly.
                    return new PressureRange(Lower.ToUnit(unit), Upper.ToUnit(unit));
                }
            }
            else
            {
                return Empty;
            }
        }

        /// <summary>
        /// 把指定的压力范围转换到新单位，此操作不会更改该实例内容。
        /// </summary>
        /// <param name="range"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static PressureRange ConvertTo(PressureRange range, Unit unit)
        {
            return range.ToUnit(unit);
        }
        #endregion

        #region 测试点

        /// <summary>
        /// 获取一组基于该范围自动配置的压力测试点。
        /// </summary>
        /// <param name="segments"></param>
        /// <returns></returns>
        public List<Pressure> GetTestPoints(int segments)
        {
            // Point selection for each overload is defined entirely by
            // PressureTestPointsAutomatchEngine; this struct only passes itself along.
            return PressureTestPointsAutomatchEngine.Automatch(this, segments);
        }

        /// <summary>
        /// 根据一组排序的可用生成级换选项，自动匹配满足条件中最佳选择。
        /// </summary>
        /// <param name="segmentsBegin"></param>
        /// <param name="segmentsEnd"></param>
        /// <returns></returns>
        public List<Pressure> GetTestPoints(int segmentsBegin, int segmentsEnd)
        {
            return PressureTestPointsAutomatchEngine.Automatch(this, segmentsBegin, segmentsEnd);
        }

        /// <summary>
        /// 根据不同的级换等级获取测点
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public List<Pressure> GetTestPoints(PressureTestPointsAutomatchLevel level)
        {
            return PressureTestPointsAutomatchEngine.Automatch(this, level);
        }

        /// <summary>
        /// 根据一组排序的可用生成级换选项和配置，自动匹配满足条件中最佳选择。
        /// </summary>
        /// <param name="segments"></param>
        /// <returns></returns>
        public List<Pressure> GetTestPoints(int segments, PressureTestPointsAutomatchConfig config)
        {
            return PressureTestPointsAutomatchEngine.Automatch(this, segments, config);
        }
        #endregion
    }
}
