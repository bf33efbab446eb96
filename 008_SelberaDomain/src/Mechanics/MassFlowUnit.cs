/*
 * Holds the mass-flow units as static Unit values, created once by the static constructor through
 * Unit.Parse and exposed through get-only properties. Lookup by name takes a different route.
 * Parse walks the units loaded into MassFlowUnitCollection and returns the first one whose
 * Contains accepts the name, falling back to Unit.unknown. TryParse and IsUnit are built on that
 * lookup.
 */
using System;


namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 質量流量 单位集
    /// </summary>
    [Serializable]
    public static class MassFlowUnit
    {
        #region Fields ===========================
        /// <summary>
        /// The only readonly field; it holds Unit.unknown once the static constructor has run.
        /// </summary>
        private static readonly Unit _unknown;
        private static Unit _g_s;
        private static Unit _g_min;
        private static Unit _g_h;
        private static Unit _g_d;
        private static Unit _kg_s;
        private static Unit _kg_min;
        private static Unit _kg_h;
        private static Unit _kg_d;
        private static Unit _t_s;
        private static Unit _t_min;
        private static Unit _t_h;
        private static Unit _t_d;
        private static Unit _lb_s;
        private static Unit _lb_min;
        private static Unit _lb_h;
        private static Unit _lb_d;
        private static Unit _STon_s;
        private static Unit _STon_min;
        private static Unit _STon_h;
        private static Unit _STon_d;
        private static Unit _LTon_s;
        private static Unit _LTon_min;
        private static Unit _LTon_h;
        private static Unit _LTon_d;
        #endregion


        #region ctor ============================
        /// <summary>
        /// Runs before the first use of any member of the class, so every property is filled by the
        /// time it is read. Each field comes from the general Unit.Parse, not from this class's
        /// Parse.
        /// </summary>
        static MassFlowUnit()
        {
            _g_s = Unit.Parse("g/s");
            _g_min = Unit.Parse("g/min");
            _g_h = Unit.Parse("g/h");
            _g_d = Unit.Parse("g/d");

            _kg_s = Unit.Parse("kg/s");
            _kg_min = Unit.Parse("kg/min");
            _kg_h = Unit.Parse("kg/h");
            _kg_d = Unit.Parse("kg/d");

            _t_s = Unit.Parse("t/s");
            _t_min = Unit.Parse("t/min");
            _t_h = Unit.Parse("t/h");
            _t_d = Unit.Parse("t/d");

            _lb_s = Unit.Parse("lb/s");
            _lb_min = Unit.Parse("lb/min");
            _lb_h = Unit.Parse("lb/h");
            _lb_d = Unit.Parse("lb/d");

            _STon_s = Unit.Parse("STon/s");
            _STon_min = Unit.Parse("STon/min");
            _STon_h = Unit.Parse("STon/h");
            _STon_d = Unit.Parse("STon/d");

            _LTon_s = Unit.Parse("LTon/s");
            _LTon_min = Unit.Parse("LTon/min");
            _LTon_h = Unit.Parse("LTon/h");
            _LTon_d = Unit.Parse("LTon/d");

            _unknown = Unit.unknown;
            
        }
        #endregion


        #region Properties ================================
        public static Unit unknown { get { return _unknown; } }
        public static Unit g_s { get { return _g_s; } }
        public static Unit g_min { get { return _g_min; } }
        public static Unit g_h { get { return _g_h; } }
        public static Unit g_d { get { return _g_d; } }
        public static Unit kg_s { get { return _kg_s; } }
        public static Unit kg_min { get { return _kg_min; } }
        public static Unit kg_h { get { return _kg_h; } }
        public static Unit kg_d { get { return _kg_d; } }
        public static Unit t_s { get { return _t_s; } }
        public static Unit t_min { get { return _t_min; } }
        public static Unit t_h { get { return _t_h; } }
        public static Unit t_d { get { return _t_d; } }
        public static Unit lb_s { get { return _lb_s; } }
        public static Unit lb_min { get { return _lb_min; } }
        public static Unit lb_h { get { return _lb_h; } }
        public static Unit lb_d { get { return _lb_d; } }
        public static Unit STon_s { get { return _STon_s; } }
        public static Unit STon_min { get { return _STon_min; } }
        public static Unit STon_h { get { return _STon_h; } }
        public static Unit STon_d { get { return _STon_d; } }
        public static Unit LTon_s { get { return _LTon_s; } }
        public static Unit LTon_min { get { return _LTon_min; } }
        public static Unit LTon_h { get { return _LTon_h; } }
        public static Unit LTon_d { get { return _LTon_d; } }

        #endregion


        #region Methods ====================================
        /// <summary>
        /// 分析出相应的Unit值
        /// </summary>
        /// <param name="name">单位输入名称</param>
        /// <returns>Unit值：若无匹配，则返回unknown</returns>
        public static Unit Parse(string name)
        {
            // Checks the collection's units in UnitsArray order and returns at the first match, so
            // when several units accept one name, the earlier entry wins.
            foreach (Unit u in MassFlowUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name)) return u;
            }
            // No match gives Unit.unknown rather than null or an exception.
            return _unknown;
        }
        /// <summary>
        /// 分析成功时输出Unit值
        /// </summary>
        /// <param name="name">单位输入名称</param>
        /// <param name="result">传出的Unit</param>
        /// <returns>布尔值</returns>
        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            // Success is judged only by comparing with Unit.unknown; result is assigned either
            // way.
            return result == Unit.unknown ? false : true;
        }
        /// <summary>
        /// 判断是否单位
        /// </summary>
        /// <param name="unit">指定单位</param>
        /// <returns>是否</returns>
        public static bool IsUnit(string unit)
        {
            // A string counts only if the collection lookup resolves it and the resulting Unit
            // then passes the checks below.
            return IsUnit(Parse(unit));
        }
        /// <summary>
        /// 判断是否单位
        /// </summary>
        /// <param name="unit">指定单位</param>
        /// <returns>是否</returns>
        public static bool IsUnit(Unit unit)
        {
            // Both conditions are required: the Unit must report itself as a unit and must also be
            // one of the loaded mass-flow units. Units that pass the first test but are not in
            // this collection are rejected.
            if (unit.IsUnit() && MassFlowUnitCollection.Units.Contains(unit))
                return true;
            else
                return false;
        }
        #endregion
    }
}
