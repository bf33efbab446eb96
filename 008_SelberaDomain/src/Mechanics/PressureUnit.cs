/*
 * A static catalogue of pressure units. Each private field is resolved once with Unit.Parse when
 * the type is first used, and a matching public property returns that cached Unit. Parse, TryParse
 * and IsUnit instead look names and ids up in PressureUnitCollection.Units, whose first access
 * loads the unit list from a resource. Lookups return the first match in UnitsArray order, or
 * unknown when nothing matches. The Try and Is variants are built on Parse.
 */
using System;
using System.Linq;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 压力的单位
    /// </summary>
    [Serializable]
    public static class PressureUnit
    {
        #region 单位定义

        // 未知
        private static readonly Unit _unknown = Domain.Unit.unknown;
        // 帕
        private static Unit _Pa = Unit.Parse("Pa");
        // 吉帕
        private static Unit _GPa = Unit.Parse("GPa");
        // 兆帕
        private static Unit _MPa = Unit.Parse("MPa");
        // 千帕
        private static Unit _kPa = Unit.Parse("kPa");
        // 毫帕
        private static Unit _mPa = Unit.Parse("mPa");
        // 磅力/平方英尺
        private static Unit _psf = Unit.Parse("psf");
        // 微帕
        private static Unit _uPa = Unit.Parse("µPa");
        // 百帕
        private static Unit _hPa = Unit.Parse("hPa");
        // 巴
        private static Unit _bar = Unit.Parse("bar");
        // 毫巴
        private static Unit _mbar = Unit.Parse("mbar");
        // 托
        private static Unit _torr = Unit.Parse("torr");
        // 大气压
        private static Unit _atm = Unit.Parse("atm");
        // 磅力/平方英寸
        private static Unit _psi = Unit.Parse("psi");
        // 磅力/平方英寸 绝压
        private static Unit _psia = Unit.Parse("psia");
        // 磅力/平方英寸 表压
        private static Unit _psig = Unit.Parse("psig");
        // 克力/平方厘米
        private static Unit _g_cm2 = Unit.Parse("g/cm²");
        // 公斤力/平方厘米
        private static Unit _kg_cm2 = Unit.Parse("kg/cm²");

        // 英寸水柱
        private static Unit _inH2O = Unit.Parse("inH2O");
        // 英寸水柱4度
        private static Unit _inH2O_4C = Unit.Parse("inH2O (4°C)");
        // 英寸水柱68华氏度
        private static Unit _inH2O_68F = Unit.Parse("inH2O (68°F)");
        // 英寸水柱20度
        private static Unit _inH2O_20C = Unit.Parse("inH2O (68°F)");
        // 毫米水柱
        private static Unit _mmH2O = Unit.Parse("mmH2O");
        // 毫米水柱4度
        private static Unit _mmH2O_4C = Unit.Parse("mmH2O (4°C)");
        // 毫米水柱68华氏度
        private static Unit _mmH2O_68F = Unit.Parse("mmH2O (68°F)");
        // 毫米水柱20度
        private static Unit _mmH2O_20C = Unit.Parse("mmH2O (68°F)");
        // 英尺水柱
        private static Unit _ftH2O = Unit.Parse("ftH2O");
        // 英尺水柱4度
        private static Unit _ftH2O_4C = Unit.Parse("ftH2O (4°C)");
        // 英尺水柱68华氏度
        private static Unit _ftH2O_68F = Unit.Parse("ftH2O (68°F)");
        // 英尺水柱20度
        private static Unit _ftH2O_20C = Unit.Parse("ftH2O (68°F)");
        // 英寸汞柱
        private static Unit _inHg = Unit.Parse("inHg");
        // 英寸汞柱0度
        private static Unit _inHg_0C = Unit.Parse("inHg (0°C)");
        // 毫米汞柱
        private static Unit _mmHg = Unit.Parse("mmHg");
        // 毫米汞柱0度
        private static Unit _mmHg_0C = Unit.Parse("mmHg (0°C)");
        // 亳托
        private static Unit _mTorr = Unit.Parse("mTorr");
        // 公斤力/平方米
        private static Unit _kg_m2 = Unit.Parse("kg/m²");
        // 吨力/平方英寸
        private static Unit _tsi = Unit.Parse("tsi");
        // 磅力/平方英尺
        private static Unit _lb_ft2 = Unit.Parse("lb/ft²");
        // 盎司力/平方英寸
        private static Unit _oz_in2 = Unit.Parse("oz/in²");

        // 厘米水柱4度
        private static Unit _cmH2O_4C = Unit.Parse("cmH2O (4°C)");
        // 厘米水柱68华氏度
        private static Unit _cmH2O_68F = Unit.Parse("cmH2O (68°F)");
        // 厘米水柱20度
        private static Unit _cmH2O_20C = Unit.Parse("cmH2O (68°F)");
        // 米水柱4度
        private static Unit _mH2O_4C = Unit.Parse("mH2O (4°C)");
        // 米水柱68华氏度
        private static Unit _mH2O_68F = Unit.Parse("mH2O (68°F)");
        // 米水柱20度
        private static Unit _mH2O_20C = Unit.Parse("mH2O (68°F)");
        // 厘米汞柱0度
        private static Unit _cmHg_0C = Unit.Parse("cmHg (0°C)");
        // 米汞柱0度
        private static Unit _mHg_0C = Unit.Parse("mHg (0°C)");

        // 英寸水柱60华氏度
        private static Unit _inH2O_60F = Unit.Parse("inH2O (60°F)");
        // 英尺水柱60华氏度
        private static Unit _ftH2O_60F = Unit.Parse("ftH2O (60°F)");
        // 毫米水柱15度
        private static Unit _mmH2O_15C = Unit.Parse("mmH2O (15°C)");
        #endregion

        #region 属性定义

        /// <summary>
        /// 未知单位
        /// </summary>
        public static Unit unknown
        {
            get
            {
                // This is the same Unit that Parse returns on failure and that TryParse compares
                // against. Changing it would alter how failure is detected.
                return _unknown;
            }
        }

        /// <summary>
        /// Pa
        /// </summary>
        public static Unit Pa
        {
            get
            {
                // Returns the Unit cached when the type was initialized; it is not re-parsed per
                // call. The getters below follow the same pattern.
                return _Pa;
            }
        }
        /// <summary>
        /// GPa
        /// </summary>
        public static Unit GPa
        {
            get
            {
                // Cached from the name "GPa"; like every property here, the result depends on how
                // Unit.Parse resolved that name.
                return _GPa;
            }
        }
        /// <summary>
        /// MPa
        /// </summary>
        public static Unit MPa
        {
            get
            {
                return _MPa;
            }
        }
        /// <summary>
        /// kPa
        /// </summary>
        public static Unit kPa
        {
            get
            {
                return _kPa;
            }
        }
        /// <summary>
        /// mPa
        /// </summary>
        public static Unit mPa
        {
            get
            {
                return _mPa;
            }
        }
        /// <summary>
        /// psf
        /// </summary>
        public static Unit psf
        {
            get
            {
                return _psf;
            }
        }
        /// <summary>
        /// µPa
        /// </summary>
        public static Unit uPa
        {
            get
            {
                return _uPa;
            }
        }
        /// <summary>
        /// hPa
        /// </summary>
        public static Unit hPa
        {
            get
            {
                return _hPa;
            }
        }
        /// <summary>
        /// bar
        /// </summary>
        public static Unit bar
        {
            get
            {
                return _bar;
            }
        }
        /// <summary>
        /// mbar
        /// </summary>
        public static Unit mbar
        {
            get
            {
                return _mbar;
            }
        }
        /// <summary>
        /// torr
        /// </summary>
        public static Unit torr
        {
            get
            {
                return _torr;
            }
        }
        /// <summary>
        /// atm
        /// </summary>
        public static Unit atm
        {
            get
            {
                return _atm;
            }
        }
        /// <summary>
        /// psi
        /// </summary>
        public static Unit psi
        {
            get
            {
                return _psi;
            }
        }
        /// <summary>
        /// psia
        /// </summary>
        public static Unit psia
        {
            get
            {
                // Absolute and gauge psi are separate Unit values, so any conversion between them
                // goes through UnitConverter, not this class.
                return _psia;
            }
        }
        /// <summary>
        /// psig
        /// </summary>
        public static Unit psig
        {
            get
            {
                return _psig;
            }
        }
        /// <summary>
        /// g_cm2
        /// </summary>
        public static Unit g_cm2
        {
            get
            {
                return _g_cm2;
            }
        }
        /// <summary>
        /// kg_cm2
        /// </summary>
        public static Unit kg_cm2
        {
            get
            {
                return _kg_cm2;
            }
        }
        /// <summary>
        /// inH2O
        /// </summary>
        public static Unit inH2O
        {
            get
            {
                // The plain inH2O unit and its temperature-qualified variants are distinct Unit
                // values parsed from different names.
                return _inH2O;
            }
        }
        /// <summary>
        /// inH2O_4C
        /// </summary>
        public static Unit inH2O_4C
        {
            get
            {
                return _inH2O_4C;
            }
        }
        /// <summary>
        /// inH2O_68F
        /// </summary>
        public static Unit inH2O_68F
        {
            get
            {
                return _inH2O_68F;
            }
        }
        /// <summary>
        /// inH2O_20C
        /// </summary>
        public static Unit inH2O_20C
        {
            get
            {
                return _inH2O_20C;
            }
        }
        /// <summary>
        /// mmH2O
        /// </summary>
        public static Unit mmH2O
        {
            get
            {
                return _mmH2O;
            }
        }
        /// <summary>
        /// mmH2O_4C
        /// </summary>
        public static Unit mmH2O_4C
        {
            get
            {
                return _mmH2O_4C;
            }
        }
        /// <summary>
        /// mmH2O_68F
        /// </summary>
        public static Unit mmH2O_68F
        {
            get
            {
                return _mmH2O_68F;
            }
        }
        /// <summary>
        /// mmH2O_20C
        /// </summary>
        public static Unit mmH2O_20C
        {
            get
            {
                return _mmH2O_20C;
            }
        }
        /// <summary>
        /// ftH2O
        /// </summary>
        public static Unit ftH2O
        {
            get
            {
                return _ftH2O;
            }
        }
        /// <summary>
        /// ftH2O_4C
        /// </summary>
        public static Unit ftH2O_4C
        {
            get
            {
                return _ftH2O_4C;
            }
        }
        /// <summary>
        /// ftH2O_68F
        /// </summary>
        public static Unit ftH2O_68F
        {
            get
            {
                return _ftH2O_68F;
            }
        }
        /// <summary>
        /// ftH2O_20C
        /// </summary>
        public static Unit ftH2O_20C
        {
            get
            {
                return _ftH2O_20C;
            }
        }
        /// <summary>
        /// inHg
        /// </summary>
        public static Unit inHg
        {
            get
            {
                // inHg and inHg_0C are separate units; code comparing units with == will not treat
                // them as the same.
                return _inHg;
            }
        }
        /// <summary>
        /// inHg_0C
        /// </summary>
        public static Unit inHg_0C
        {
            get
            {
                return _inHg_0C;
            }
        }
        /// <summary>
        /// mmHg
        /// </summary>
        public static Unit mmHg
        {
            get
            {
                return _mmHg;
            }
        }
        /// <summary>
        /// mmHg_0C
        /// </summary>
        public static Unit mmHg_0C
        {
            get
            {
                return _mmHg_0C;
            }
        }
        /// <summary>
        /// mTorr
        /// </summary>
        public static Unit mTorr
        {
            get
            {
                // The getter is named mTorr with a capital T, distinct from the mPa property.
                return _mTorr;
            }
        }
        /// <summary>
        /// kg_m2
        /// </summary>
        public static Unit kg_m2
        {
            get
            {
                return _kg_m2;
            }
        }
        /// <summary>
        /// tsi
        /// </summary>
        public static Unit tsi
        {
            get
            {
                return _tsi;
            }
        }
        /// <summary>
        /// lb_ft2
        /// </summary>
        public static Unit lb_ft2
        {
            get
            {
                return _lb_ft2;
            }
        }
        /// <summary>
        /// oz_in2
        /// </summary>
        public static Unit oz_in2
        {
            get
            {
                return _oz_in2;
            }
        }
        /// <summary>
        /// cmH2O_4C
        /// </summary>
        public static Unit cmH2O_4C
        {
            get
            {
                return _cmH2O_4C;
            }
        }
        /// <summary>
        /// cmH2O_68F
        /// </summary>
        public static Unit cmH2O_68F
        {
            get
            {
                return _cmH2O_68F;
            }
        }
        /// <summary>
        /// cmH2O_20C
        /// </summary>
        public static Unit cmH2O_20C
        {
            get
            {
                return _cmH2O_20C;
            }
        }
        /// <summary>
        /// mH2O_4C
        /// </summary>
        public static Unit mH2O_4C
        {
            get
            {
                return _mH2O_4C;
            }
        }
        /// <summary>
        /// mH2O_68F
        /// </summary>
        public static Unit mH2O_68F
        {
            get
            {
                return _mH2O_68F;
            }
        }
        /// <summary>
        /// mH2O_20C
        /// </summary>
        public static Unit mH2O_20C
        {
            get
            {
                return _mH2O_20C;
            }
        }
        /// <summary>
        /// cmHg_0C
        /// </summary>
        public static Unit cmHg_0C
        {
            get
            {
                return _cmHg_0C;
            }
        }
        /// <summary>
        /// mHg_0C
        /// </summary>
        public static Unit mHg_0C
        {
            get
            {
                return _mHg_0C;
            }
        }
        /// <summary>
        /// inH2O_60F
        /// </summary>
        public static Unit inH2O_60F
        {
            get
            {
                // The 60°F and 15°C water-column units below come from separate names and are not
                // aliases of the 4°C or 68°F entries.
                return _inH2O_60F;
            }
        }
        /// <summary>
        /// ftH2O_60F
        /// </summary>
        public static Unit ftH2O_60F
        {
            get
            {
                return _ftH2O_60F;
            }
        }
        /// <summary>
        /// mmH2O_15C
        /// </summary>
        public static Unit mmH2O_15C
        {
            get
            {
                return _mmH2O_15C;
            }
        }
        #endregion

        #region 静态方法

        /// <summary>
        /// 按名称匹配单位。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Unit Parse(string name)
        {
            // 压力的单位中带有符号".a"，需要移除
            if (name.EndsWith(".a")) name = name.Substring(0, name.Length - 2);

            // 在可接受的单位中匹配
            foreach (Unit u in PressureUnitCollection.Units.UnitsArray)
            {
                // Reached after any trailing ".a" has been cut, so "kPa.a" is matched as "kPa".
                // Matching uses Unit.Contains, and the first unit in UnitsArray order that matches
                // wins, so order matters if names overlap. A null name throws
                // NullReferenceException at EndsWith before this loop.
                if (u.Contains(name))
                    return u;
            }

            // 匹配失败
            return _unknown;
        }
        /// <summary>
        /// 按ID匹配单位。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Unit Parse(int id)
        {
            // 在可接受的单位中匹配
            foreach (Unit u in PressureUnitCollection.Units.UnitsArray)
            {
                // Ids are matched through Unit.Contains(int), again returning the first unit in
                // collection order.
                if (u.Contains(id))
                    return u;
            }

            // 匹配失败
            return _unknown;
        }

        /// <summary>
        /// 按名称匹配单位。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string name, out Unit result)
        {
            // result is always assigned, and holds unknown when the name did not match.
            result = Parse(name);
            // Success is defined as "not unknown", using Unit's != operator.
            return result != unknown;
        }
        /// <summary>
        /// 按ID匹配单位。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(int id, out Unit result)
        {
            // Same pattern as the name overload, so a failed id lookup leaves result set to
            // unknown.
            result = Parse(id);
            return result != unknown;
        }

        /// <summary>
        /// 按名称判断单位可用性。
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool IsUnit(string unit)
        {
            // A name that fails to parse becomes unknown and is then judged by the Unit overload.
            return IsUnit(Parse(unit));
        }

        /// <summary>
        /// 按ID判断单位可用性。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsUnit(int id)
        {
            // Delegates like the name overload; an unmatched id becomes unknown before the check.
            return IsUnit(Parse(id));
        }

        /// <summary>
        /// 判断某个单位是否我们所允许使用的。
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool IsUnit(Unit unit)
        {
            // The unit must pass its own IsUnit check and also belong to the pressure collection.
            // Both conditions are needed for true.
            if (unit.IsUnit())
            {
                // Membership is tested against the shared collection, which triggers the resource
                // load on first use.
                if (Domain.Mechanics.PressureUnitCollection.Units.Contains(unit))
                    return true;
            }
            // Reached both when IsUnit fails and when a valid unit is not a pressure unit.
            return false;
        }
        #endregion
    }
}
