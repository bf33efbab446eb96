/*
 * Lists the volume-flow units as static Unit values, created once by the static constructor
 * through Unit.Parse and exposed through get-only properties. Lookup by name takes another route.
 * Parse scans the units loaded into VolFlowUnitCollection and returns the first one whose Contains
 * accepts the name, otherwise Unit.unknown. TryParse and IsUnit are built on that lookup.
 */
using System;


namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 體積流量 单位集
    /// </summary>
    [Serializable]
    public static class VolFlowUnit
    {
        #region Fields ===========================
        /// <summary>
        /// The only readonly field; it holds Unit.unknown once the static constructor has run.
        /// </summary>
        private static readonly Unit _unknown;
        private static Unit _m3_s;
        private static Unit _m3_min;
        private static Unit _m3_h;
        private static Unit _m3_d;
        private static Unit _L_s;
        private static Unit _L_min;
        private static Unit _L_h;
        private static Unit _L_d;
        private static Unit _ML_d;
        private static Unit _CFS;
        private static Unit _CFM;
        private static Unit _CFH;
        private static Unit _ft3_d;
        private static Unit _SCFM;
        private static Unit _SCFH;
        private static Unit _gal_s;
        private static Unit _GPM;
        private static Unit _gal_h;
        private static Unit _gal_d;
        private static Unit _Mgal_d;
        private static Unit _ImpGal_s;
        private static Unit _ImpGal_min;
        private static Unit _ImpGal_h;
        private static Unit _ImpGal_d;
        private static Unit _bbl_s;
        private static Unit _bbl_min;
        private static Unit _bbl_h;
        private static Unit _bbl_d;
        private static Unit _kg_h;
        private static Unit _t_h;
        private static Unit _lb_h;
        private static Unit _Flow;
        #endregion


        #region ctor ============================
        /// <summary>
        /// Runs before the first access to any member, so the properties are filled by then. Each
        /// field comes from the general Unit.Parse, not from this class's Parse.
        /// </summary>
        static VolFlowUnit()
        {
            _m3_s = Unit.Parse("m³/s");
            _m3_min = Unit.Parse("m³/min");
            _m3_h = Unit.Parse("m³/h");
            _m3_d = Unit.Parse("m³/d");
            _L_s = Unit.Parse("L/s");
            _L_min = Unit.Parse("L/min");
            _L_h = Unit.Parse("L/h");
            _L_d = Unit.Parse("L/d");
            _ML_d = Unit.Parse("ML/d");
            _CFS = Unit.Parse("CFS");
            _CFM = Unit.Parse("CFM");
            _CFH = Unit.Parse("CFH");
            _ft3_d = Unit.Parse("ft³/d");
            _SCFM = Unit.Parse("SCFM");
            _SCFH = Unit.Parse("SCFH");
            _gal_s = Unit.Parse("gal/s");
            _GPM = Unit.Parse("GPM");
            _gal_h = Unit.Parse("gal/h");
            _gal_d = Unit.Parse("gal/d");
            _Mgal_d = Unit.Parse("Mgal/d");
            _ImpGal_s = Unit.Parse("ImpGal/s");
            _ImpGal_min = Unit.Parse("ImpGal/min");
            _ImpGal_h = Unit.Parse("ImpGal/h");
            _ImpGal_d = Unit.Parse("ImpGal/d");
            _bbl_s = Unit.Parse("bbl/s");
            _bbl_min = Unit.Parse("bbl/min");
            _bbl_h = Unit.Parse("bbl/h");
            _bbl_d = Unit.Parse("bbl/d");
            _kg_h = Unit.Parse("kg/h");
            _t_h = Unit.Parse("t/h");
            _lb_h = Unit.Parse("lb/h");
            _unknown = Unit.unknown;
        }
        #endregion


        #region Properties ================================
        public static Unit unknown { get { return _unknown; } }
        public static Unit m3_s { get { return _m3_s; } }
        public static Unit m3_min { get { return _m3_min; } }
        public static Unit m3_h { get { return _m3_h; } }
        public static Unit m3_d { get { return _m3_d; } }
        public static Unit L_s { get { return _L_s; } }
        public static Unit L_min { get { return _L_min; } }
        public static Unit L_h { get { return _L_h; } }
        public static Unit L_d { get { return _L_d; } }
        public static Unit ML_d { get { return _ML_d; } }
        public static Unit CFS { get { return _CFS; } }
        public static Unit CFM { get { return _CFM; } }
        public static Unit CFH { get { return _CFH; } }
        public static Unit ft3_d { get { return _ft3_d; } }
        public static Unit SCFM { get { return _SCFM; } }
        public static Unit SCFH { get { return _SCFH; } }
        public static Unit gal_s { get { return _gal_s; } }
        public static Unit GPM { get { return _GPM; } }
        public static Unit gal_h { get { return _gal_h; } }
        public static Unit gal_d { get { return _gal_d; } }
        public static Unit Mgal_d { get { return _Mgal_d; } }
        public static Unit ImpGal_s { get { return _ImpGal_s; } }
        public static Unit ImpGal_min { get { return _ImpGal_min; } }
        public static Unit ImpGal_h { get { return _ImpGal_h; } }
        public static Unit ImpGal_d { get { return _ImpGal_d; } }
        public static Unit bbl_s { get { return _bbl_s; } }
        public static Unit bbl_min { get { return _bbl_min; } }
        public static Unit bbl_h { get { return _bbl_h; } }
        public static Unit bbl_d { get { return _bbl_d; } }
        public static Unit kg_h { get { return _kg_h; } }
        public static Unit t_h { get { return _t_h; } }
        public static Unit lb_h { get { return _lb_h; } }

        public static Unit Flow { get { return _Flow; } }
        #endregion


        #region Methods ====================================
        /// <summary>
        /// 分析出相应的Unit值
        /// </summary>
        /// <param name="name">单位输入名称</param>
        /// <returns>Unit值：若无匹配，则返回unknown</returns>
        public static Unit Parse(string name)
        {
            // Scans in UnitsArray order and stops at the first unit whose Contains accepts the
            // name, so if several units accept one name, the earlier entry wins.
            foreach (Unit u in VolFlowUnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name)) return u;
            }
            // No match returns Unit.unknown rather than null or an exception.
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
            // Success means only that the result differs from Unit.unknown; result is set in both
            // cases.
            return result == Unit.unknown ? false : true;
        }
        /// <summary>
        /// 判断是否单位
        /// </summary>
        /// <param name="unit">指定单位</param>
        /// <returns>是否</returns>
        public static bool IsUnit(string unit)
        {
            // A name passes only when the collection lookup finds it and the resulting Unit then
            // passes the checks below. Unknown names arrive there as Unit.unknown.
            return IsUnit(Parse(unit));
        }
        /// <summary>
        /// 判断是否单位
        /// </summary>
        /// <param name="unit">指定单位</param>
        /// <returns>是否</returns>
        public static bool IsUnit(Unit unit)
        {
            // Requires both that the Unit reports itself as a unit and that the volume-flow
            // collection contains it. Units that pass the first test but are missing from this
            // collection are rejected.
            if (unit.IsUnit() && VolFlowUnitCollection.Units.Contains(unit))
                return true;
            else
                return false;
        }
        #endregion
    }
}
