/*
 * Holds the settings that PressureTestPointsAutomatchEngine reads when it builds calibration
 * points: one flag for sharing the segment count between sides, and a SingleSideConfig each for
 * the negative and the positive side. The engine uses NegativeConfig for a range below zero and
 * PositiveConfig for a range above zero, and it runs both for a range split at zero. The object
 * changes during a run. When IsAutoCalculateSegments is true the engine writes each side's
 * Segments, and when a side's IsAutoCalculateResolution is true it writes that side's Resolution,
 * so a config passed in keeps these computed values afterwards.
 */
namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 压力稳定性测试校准点自动搜寻器配置。
    /// </summary>
    public class PressureTestPointsAutomatchConfig
    {
        /// <summary>
        /// When true, AutomatchEngine overwrites the side configs' Segments from the requested
        /// count; when false, each side's Segments is used as already set.
        /// </summary>
        private bool _isAutoCalculateSegments;
        /// <summary>
        /// Side configs are class instances held by reference, so the engine's writes to them are
        /// visible through every reference to this object.
        /// </summary>
        private PressureTestPointsAutomatchConfig.SingleSideConfig _negativeConfig;
        private PressureTestPointsAutomatchConfig.SingleSideConfig _positiveConfig;

        /// <summary>
        /// 压力稳定性测试校准点自动搜寻器配置类的构造函数。
        /// </summary>
        public PressureTestPointsAutomatchConfig()
        {
            // Default: segments are shared out automatically, and both sides start with
            // SingleSideConfig defaults (automatic resolution, bounds taken from the range and
            // rounded, Segments 0 until the engine fills it).
            this._isAutoCalculateSegments = true;
            this._negativeConfig = new PressureTestPointsAutomatchConfig.SingleSideConfig();
            this._positiveConfig = new PressureTestPointsAutomatchConfig.SingleSideConfig();
        }

        /// <summary>
        /// 压力稳定性测试校准点自动搜寻器配置类的构造函数。
        /// </summary>
        /// <param name="isAutoCalculateSegments">是否自动计算正负压搜寻数。</param>
        /// <param name="negativeConfig">负压端搜寻配置。</param>
        /// <param name="positiveConfig">正压端搜寻配置。</param>
        public PressureTestPointsAutomatchConfig(bool isAutoCalculateSegments,
            PressureTestPointsAutomatchConfig.SingleSideConfig negativeConfig,
            PressureTestPointsAutomatchConfig.SingleSideConfig positiveConfig)
        {
            // Stored as given; the engine reads NegativeConfig or PositiveConfig for each side a
            // range reaches, so every side the range needs must be supplied.
            this._isAutoCalculateSegments = isAutoCalculateSegments;
            this._negativeConfig = negativeConfig;
            this._positiveConfig = positiveConfig;
        }

        /// <summary>
        /// 获取压力稳定性测试校准点自动搜寻器配置类的是否自动计算正负压搜寻数布尔值。
        /// </summary>
        public bool IsAutoCalculateSegments
        {
            get { return _isAutoCalculateSegments; }
            // Setters are private, so after construction the side configs cannot be swapped, only
            // their own settable members changed.
            private set { _isAutoCalculateSegments = value; }
        }
        /// <summary>
        /// 获取压力稳定性测试校准点自动搜寻器配置类的负压端搜寻配置。
        /// </summary>
        public PressureTestPointsAutomatchConfig.SingleSideConfig NegativeConfig
        {
            get { return _negativeConfig; }
            private set { _negativeConfig = value; }
        }
        /// <summary>
        /// 获取压力稳定性测试校准点自动搜寻器配置类的正压端搜寻配置。
        /// </summary>
        public PressureTestPointsAutomatchConfig.SingleSideConfig PositiveConfig
        {
            get { return _positiveConfig; }
            private set { _positiveConfig = value; }
        }

        /// <summary>
        /// 压力稳定校准点自动搜寻器单侧压力搜寻配置类。
        /// </summary>
        public class SingleSideConfig
        {
            /// <summary>
            /// Number of steps wanted on this side, 0 by default; the engine divides the side's
            /// span by it, so it has to be set by the caller or by automatic segment sharing before
            /// a search.
            /// </summary>
            private int _segments;
            /// <summary>
            /// Step size in the searched range's unit; 0 until a constructor sets it or the engine
            /// computes it with IsAutoCalculateResolution true.
            /// </summary>
            private double _resolution = 0;

            private bool _isAutoCalculateResolution = true;
            /// <summary>
            /// Read only when IsAdjustEndPoint is false; the engine then searches between these two
            /// plain numbers, taken in the range's unit, instead of the range's own bounds.
            /// </summary>
            private double _effectiveRangeLower = 0;
            private double _effectiveRangeUpper = 0;
            /// <summary>
            /// True makes the engine take the bounds from the range and round them to readable
            /// values; false makes it use the effective range unrounded.
            /// </summary>
            private bool _isAdjustEndPoint = true;
            /// <summary>
            /// Lets the engine move a start below -89.9 kPa to a whole vacuum value and a small
            /// positive start to 0.
            /// </summary>
            private bool _isAdjustVacuumPressure = true;
            /// <summary>
            /// Lets the engine remove interior points beyond Segments - 1.
            /// </summary>
            private bool _isDeleteSuperfluousPoints = true;
            /// <summary>
            /// Lets the engine add points when fewer than Segments - 1 interior points were found.
            /// </summary>
            private bool _isAddAbsentPoints = true;

            /// <summary>
            /// 压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的构造函数。
            /// </summary>
            public SingleSideConfig()
            {
                // No bounds given, so IsAdjustEndPoint keeps its initializer value of true and the
                // bounds come from the searched range.
                this._isAdjustVacuumPressure = true;
                this._isDeleteSuperfluousPoints = true;
                this._isAddAbsentPoints = true;
                this._isAutoCalculateResolution = true;

                this._isAddAbsentPoints = true;
            }
            /// <summary>
            /// 压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的构造函数。
            /// </summary>
            /// <param name="resolution">压力搜寻分辨率。</param>
            public SingleSideConfig(double resolution)
            {
                this._isAdjustVacuumPressure = true;
                this._isDeleteSuperfluousPoints = true;
                this._isAddAbsentPoints = true;
                // A fixed step turns automatic resolution off, so the engine uses this value as
                // given.
                this._resolution = resolution;
                this._isAutoCalculateResolution = false;

                this._isAdjustEndPoint = true;
            }
            /// <summary>
            /// 压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的构造函数。
            /// </summary>
            /// <param name="effectiveRangeLower">压力搜寻范围的下界。</param>
            /// <param name="effectiveRangeUpper">压力搜寻范围的上界。</param>
            public SingleSideConfig(double effectiveRangeLower, double effectiveRangeUpper)
            {
                this._isAdjustVacuumPressure = true;
                this._isDeleteSuperfluousPoints = true;
                this._isAddAbsentPoints = true;
                this._isAutoCalculateResolution = true;
                this._effectiveRangeLower = effectiveRangeLower;
                this._effectiveRangeUpper = effectiveRangeUpper;

                // Needed for the bounds just stored to take effect, because the engine reads them
                // only when IsAdjustEndPoint is false.
                this._isAdjustEndPoint = false;
            }
            /// <summary>
            /// 压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的构造函数。
            /// </summary>
            /// <param name="resolution">压力搜寻分辨率。</param>
            /// <param name="effectiveRangeLower">压力搜寻范围的下界。</param>
            /// <param name="effectiveRangeUpper">压力搜寻范围的上界。</param>
            public SingleSideConfig(double resolution, double effectiveRangeLower, double effectiveRangeUpper)
            {
                this._isAdjustVacuumPressure = true;
                this._isDeleteSuperfluousPoints = true;
                this._isAddAbsentPoints = true;
                this._resolution = resolution;
                // Resolution and bounds are both fixed here, so the engine neither computes the
                // step nor rounds the bounds.
                this._isAutoCalculateResolution = false;
                this._effectiveRangeLower = effectiveRangeLower;
                this._effectiveRangeUpper = effectiveRangeUpper;

                this._isAdjustEndPoint = false;
            }

            /// <summary>
            /// 获取压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的搜寻分辨率双精度浮点数。
            /// </summary>
            public double Resolution
            {
                get { return _resolution; }
                // The internal setter lets the engine store the computed step here; the value
                // stays until the next search recomputes it.
                internal set { _resolution = value; }
            }
            /// <summary>
            /// 获取压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的是否自动计算搜寻分辨率布尔值。
            /// </summary>
            public bool IsAutoCalculateResolution
            {
                get { return _isAutoCalculateResolution; }
                // With this false the engine keeps Resolution as it is; a Resolution of 0 then
                // makes the step 0 too.
                internal set { _isAutoCalculateResolution = value; }
            }
            /// <summary>
            /// 获取压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的压力搜寻范围的下界双精度浮点数。
            /// </summary>
            public double EffectiveRangeLower
            {
                get { return _effectiveRangeLower; }
                internal set { _effectiveRangeLower = value; }
            }
            /// <summary>
            /// 获取压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的压力搜寻范围的上界双精度浮点数。
            /// </summary>
            public double EffectiveRangeUpper
            {
                get { return _effectiveRangeUpper; }
                internal set { _effectiveRangeUpper = value; }
            }
            /// <summary>
            /// 获取压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的是否将压力搜寻范围的上下界矫正为便于阅读的整数的布尔值。
            /// </summary>
            public bool IsAdjustEndPoint
            {
                get { return _isAdjustEndPoint; }
                internal set { _isAdjustEndPoint = value; }
            }

            /// <summary>
            /// 获取或设置压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的搜寻数。
            /// 返回单侧压力搜寻配置类的搜寻数。
            /// </summary>
            /// <param name="value">单侧压力搜寻配置类的搜寻数值。</param>
            public int Segments { get { return _segments; } set { _segments = value; } }
            /// <summary>
            /// 获取或设置压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的是否对真空压力进行加值补偿的布尔值。
            /// 返回真为补偿加值，否则不补偿加值。
            /// </summary>
            /// <param name="value">真为补偿加值，否则不补偿加值。</param>
            public bool IsAdjustVacuumPressure { get { return _isAdjustVacuumPressure; } set { _isAdjustVacuumPressure = value; } }
            /// <summary>
            /// 获取或设置压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的是否删除冗余压力搜寻点的布尔值。
            /// 返回真为删除多余点，否则不删除。
            /// </summary>
            /// <param name="value">真为删除多余点，否则不删除。</param>
            public bool IsDeleteSuperfluousPoints { get { return _isDeleteSuperfluousPoints; } set { _isDeleteSuperfluousPoints = value; } }
            /// <summary>
            /// 获取或设置压力稳定性测试校准点自动搜寻器单侧压力搜寻配置类的是否加上补充压力搜寻点的布尔值。
            /// 返回真为加上补充搜寻点，否则不加。
            /// </summary>
            /// <param name="value">真为加上补充搜寻点，否则不加。</param>
            public bool IsAddAbsentPoints { get { return _isAddAbsentPoints; } set { _isAddAbsentPoints = value; } }
        }
    }
}
