/*
 * Translates between device codes and domain values. A reflection-based helper maps enum members
 * to and from their Description attributes, and dictionaries built on first read map fault code
 * strings to messages and units to index numbers. Switch-based conversions link numeric unit
 * codes, unit names and Unit objects, and a small table turns pressure type letters or digits into
 * PressureType. Each dictionary is created under its class's shared lock on first access, and that
 * same instance is returned on later calls. Two plain holders carry module details and signal
 * source settings.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// 模块详细信息
    /// </summary>
    [Serializable]
    public struct ModuleDetails
    {
        public bool IsValid { get; set; }
        public float Up { get; set; }
        public float Down { get; set; }
        /// <summary>
        /// 单位.
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 条码值.
        /// </summary>
        public string SN { get; set; }
        public string ModuleVersion { get; set; }
    }

    /// <summary>
    /// 枚举辅助.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EnumHelper<T> where T : struct
    {
        //构造函数
        static EnumHelper()
        {
            // The struct constraint alone admits any value type, so the static constructor rejects
            // a non-enum T on first use of that closed type. The InvalidCastException reaches the
            // caller wrapped in a TypeInitializationException, and that closed type stays unusable
            // afterwards.
            if (typeof(System.Enum) != typeof(T).BaseType)
                throw new System.InvalidCastException();
        }
        /// <summary>
        /// 获取描述
        /// </summary>
        /// <param name="t">枚举项</param>
        /// <returns>如果指定枚举项有描述则返指定描述,否则例会枚举项名称</returns>
        public static string GetDescription(T t)
        {
            System.Array fieldsarr = System.Enum.GetNames(typeof(T));
            System.Type type = typeof(T);
            // Scans every member name and acts only on the one equal to t.ToString(). A value with
            // no named member, such as an out-of-range number, matches nothing.
            foreach (string v in fieldsarr)
            {
                if (v != t.ToString()) continue;
                System.Reflection.MemberInfo[] mi = type.GetMember(v);
                if (mi == null || mi.Length <= 0) continue;
                // Only the first DescriptionAttribute found on the member is used.
                object[] attrs = mi[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (attrs == null || attrs.Length <= 0) continue;
                return ((System.ComponentModel.DescriptionAttribute)attrs[0]).Description;
            }
            // Reached when the member has no DescriptionAttribute or t is not a named member, so
            // the caller gets an empty string rather than the member name.
            return "";
        }

        /// <summary>
        /// 根据描述获取枚举
        /// </summary>
        /// <param name="desc">描述(<see cref="GetDescription(T)"/>)</param>
        /// <returns></returns>
        public static T GetValue(string desc)
        {
            System.Array fieldsarr = System.Enum.GetNames(typeof(T));
            System.Type type = typeof(T);
            foreach (string v in fieldsarr)
            {
                System.Reflection.MemberInfo[] mi = type.GetMember(v);
                if (mi == null || mi.Length <= 0) continue;
                object[] attrs = mi[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (attrs == null || attrs.Length <= 0) continue;
                // Comparison is exact and case-sensitive. The first member in Enum.GetNames order
                // whose description matches wins, so duplicate descriptions resolve to that
                // earliest name.
                if (((System.ComponentModel.DescriptionAttribute)attrs[0]).Description != desc) continue;
                T t;
                // The matched name comes from GetNames, so parsing it back yields that member's
                // value.
                if (System.Enum.TryParse<T>(v, out t)) return t;
            }

            // No match yields default(T), the zero value, which may be a real member. For
            // DevicePressureControlMode it is VENT, not UnKnown, so a failed lookup cannot be told
            // apart from a genuine zero member.
            return default(T);
        }
    }

    /// <summary>
    /// 故障码转换工具类
    /// </summary>
    public static class FaultIDConverter
    {
        private static object _lock = new object();
        /// <summary>
        /// Keys are four-digit fault codes held as strings, so a lookup must pass the exact text,
        /// e.g. "1013". The Dictionary indexer throws KeyNotFoundException for codes not listed,
        /// such as "1007".
        /// </summary>
        private static Dictionary<string, string> _FaultDictionary;

        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                if (_FaultDictionary == null)
                {
                    lock (_lock)
                    {
                        // The null test is repeated inside the lock so a thread that waited on the
                        // lock does not rebuild a table another thread has just created.
                        if (_FaultDictionary == null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();
                            _FaultDictionary.Add("1001", "指令格式非法");
                            _FaultDictionary.Add("1002", "地址错误");
                            _FaultDictionary.Add("1003", "属性错误");
                            _FaultDictionary.Add("1004", "指令超长");
                            _FaultDictionary.Add("1005", "参数超长");
                            _FaultDictionary.Add("1006", "未在指令集中找到匹配指令");
                            _FaultDictionary.Add("1011", "当前状态不支持此指令");
                            _FaultDictionary.Add("1012", "参数格式非法");
                            _FaultDictionary.Add("1013", "参数超范围");
                            _FaultDictionary.Add("1014", "密码错误");
                            _FaultDictionary.Add("1015", "不支持此压力单位");
                            _FaultDictionary.Add("1016", "文件名已存在(指定的文件名与现有文件重名)");
                            _FaultDictionary.Add("1021", "已进入串口命令校准中.");
                            _FaultDictionary.Add("1022", "校准过程正在执行中");
                            _FaultDictionary.Add("1023", "校准过程没有完成");
                        }
                    }
                }
                // Callers receive the shared instance itself, so any change one caller makes to it
                // is seen by every later caller.
                return _FaultDictionary;
            }
        }
    }

    /// <summary>
    /// 完全信号源项信息
    /// </summary>
    [Serializable]
    public class FullSourceItemInfo
    {
        /// <summary>
        /// Starts as SourceItem.UnKnown, so an instance that was never configured carries that
        /// value.
        /// </summary>
        private SourceItem _Item = SourceItem.UnKnown;
        /// <summary>
        /// 信号源项
        /// </summary>
        public SourceItem Item
        {
            get { return _Item; }
            set { _Item = value; }
        }
        private string _SubType;
        /// <summary>
        /// SubType
        /// </summary>
        public string SubType
        {
            get { return _SubType; }
            set { _SubType = value; }
        }
        private string _CJCMode;
        /// <summary>
        /// CJCMode
        /// </summary>
        public string CJCMode
        {
            get { return _CJCMode; }
            set { _CJCMode = value; }
        }
        /// <summary>
        /// NaN marks CJCValue as not set. Test it with double.IsNaN, because NaN compared with ==
        /// is never equal, even to itself.
        /// </summary>
        private double _CJCValue = double.NaN;
        /// <summary>
        /// CJCValue
        /// </summary>
        public double CJCValue
        {
            get { return _CJCValue; }
            set { _CJCValue = value; }
        }
        private string _OutputUnit;
        /// <summary>
        /// OutputUnit
        /// </summary>
        public string OutputUnit
        {
            get { return _OutputUnit; }
            set { _OutputUnit = value; }
        }
    }

    /// <summary>
    /// 统一单位转换工具类
    /// </summary>
    public static class UnitIDConverter
    {
        private static object _lock = new object();
        /// <summary>
        /// Each table maps a domain unit to an index number. The pressure table gives several units
        /// the same index (inHg and inHg_0C both map to 6), so the mapping cannot be reversed to a
        /// single unit.
        /// </summary>
        private static Dictionary<Unit, int> _UnitCodeDictionary_Pressure;
        private static Dictionary<Unit, int> _UnitCodeDictionary_Temperature;
        private static Dictionary<Unit, int> _UnitCodeDictionary_Electricity;

        /// <summary>
        /// 为了获取压力测量功能和压力信号源功能压力单位的索引号
        /// </summary>
        public static Dictionary<Unit, int> UnitCodeDictionary_Pressure
        {
            get
            {
                if (_UnitCodeDictionary_Pressure == null)
                {
                    lock (_lock)
                    {
                        // Units not added here, such as any temperature unit, are absent, and the
                        // Dictionary indexer throws KeyNotFoundException for them.
                        _UnitCodeDictionary_Pressure = new Dictionary<Unit, int>();
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.Pa, 0);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.kPa, 1);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.MPa, 2);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.psi, 3);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.bar, 4);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.mbar, 5);

                        _UnitCodeDictionary_Pressure.Add(PressureUnit.inHg, 6);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.inHg_0C, 6);

                        _UnitCodeDictionary_Pressure.Add(PressureUnit.mmHg, 7);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.mmHg_0C, 7);

                        _UnitCodeDictionary_Pressure.Add(PressureUnit.inH2O, 8);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.inH2O_4C, 8);

                        _UnitCodeDictionary_Pressure.Add(PressureUnit.mmH2O, 9);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.mmH2O_4C, 9);
                        _UnitCodeDictionary_Pressure.Add(PressureUnit.kg_cm2, 10);
                    }
                }
                return _UnitCodeDictionary_Pressure;
            }
        }
        /// <summary>
        /// 为了获取温度测量功能和温度信号源功能温度单位的索引号
        /// </summary>
        public static Dictionary<Unit, int> UnitCodeDictionary_Temperature
        {
            get
            {
                if (_UnitCodeDictionary_Temperature == null)
                {
                    lock (_lock)
                    {
                        // Only C, F and K are present, indexed 0 to 2 in that order. Any other
                        // unit is missing from this table.
                        _UnitCodeDictionary_Temperature = new Dictionary<Unit, int>();
                        _UnitCodeDictionary_Temperature.Add(TemperatureUnit.C, 0);
                        _UnitCodeDictionary_Temperature.Add(TemperatureUnit.F, 1);
                        _UnitCodeDictionary_Temperature.Add(TemperatureUnit.K, 2);
                    }
                }
                return _UnitCodeDictionary_Temperature;
            }
        }

        /// <summary>
        /// 电长度单位的索引号
        /// </summary>
        public static Dictionary<Unit, int> UnitCodeDictionary_Electricity
        {
            get
            {
                if (_UnitCodeDictionary_Electricity == null)
                {
                    lock (_lock)
                    {
                        // Holds a single entry, so mV is the only unit with an index here, and V
                        // or any other electrical unit is absent.
                        _UnitCodeDictionary_Electricity = new Dictionary<Unit, int>();
                        _UnitCodeDictionary_Electricity.Add(VoltageUnit.mV, 0);
                    }
                }
                return _UnitCodeDictionary_Electricity;
            }
        }

        /// <summary>
        /// 根据配置文件中配置的单位索引号转换为单位名称
        /// </summary>
        /// <param name="strUnit"></param>
        /// <returns></returns>
        public static string ConvertStringToUnit(string strUnit)
        {
            // strUnit is parsed as decimal text, so the hexadecimal case labels must arrive in
            // decimal form: "1133" (0x046D) yields the text of PressureUnit.kPa. A null string
            // converts to 0 and, like any unlisted code, falls to default and returns an empty
            // string. Non-numeric text throws FormatException.
            int unit = System.Convert.ToInt32(strUnit);
            string resultedUnit = string.Empty;

            //压力单位
            switch (unit)
            {
                case 0x046A:
                    resultedUnit = PressureUnit.Pa.ToString();
                    break;
                case 0x046D:
                    resultedUnit = PressureUnit.kPa.ToString();
                    break;
                case 0x046C:
                    resultedUnit = PressureUnit.MPa.ToString();
                    break;
                case 0x0475:
                    resultedUnit = PressureUnit.psi.ToString();
                    break;
                case 0x0471:
                    resultedUnit = PressureUnit.bar.ToString();
                    break;
                case 0x0472:
                    resultedUnit = PressureUnit.mbar.ToString();
                    break;
                case 0x0484:
                    resultedUnit = PressureUnit.inHg.ToString();
                    break;
                case 0x0486:
                    resultedUnit = PressureUnit.mmHg.ToString();
                    break;
                case 0x047B:
                    resultedUnit = PressureUnit.inH2O.ToString();
                    break;
                case 0x047E:
                    resultedUnit = PressureUnit.mmH2O.ToString();
                    break;
                case 0x0479:
                    resultedUnit = PressureUnit.kg_cm2.ToString();
                    break;
                //温度单位
                case 0x03E8:
                    resultedUnit = TemperatureUnit.K.ToString();
                    break;
                case 0x03E9:
                    resultedUnit = TemperatureUnit.C.ToString();
                    break;
                case 0x03EA:
                    resultedUnit = TemperatureUnit.F.ToString();
                    break;
                //电性参数单位
                case 0x0435:
                    resultedUnit = FrequencyUnit.Hz.ToString();
                    break;
                case 0x0501:
                    resultedUnit = ResistanceUnit.Ohm.ToString();
                    break;
                case 0x04BB:
                    resultedUnit = CurrentUnit.mA.ToString();
                    break;
                case 0x04D8:
                    resultedUnit = VoltageUnit.V.ToString();
                    break;
                case 0x04DB:
                    resultedUnit = VoltageUnit.mV.ToString();
                    break;
                case 0x03E7:
                    // Unlike the other cases, this result is a literal string rather than the text
                    // of a unit object.
                    resultedUnit = "Flow";
                    break;
                default:
                    break;

            }
            return resultedUnit;
        }

        /// <summary>
        /// Uses the same code set and decimal parsing as ConvertStringToUnit but returns the Unit
        /// object itself, with Unit.unknown for unlisted codes. For example, "999" (0x03E7) gives
        /// VolFlowUnit.Flow. The _0C and _4C pressure variants are never returned.
        /// </summary>
        public static Unit ConverterToUnit(string strUnit)
        {
            int unit = System.Convert.ToInt32(strUnit);
            switch (unit)
            {
                //压力单位
                case 0x046A:
                    return PressureUnit.Pa;
                case 0x046D:
                    return PressureUnit.kPa;
                case 0x046C:
                    return PressureUnit.MPa;
                case 0x0475:
                    return PressureUnit.psi;
                case 0x0471:
                    return PressureUnit.bar;
                case 0x0472:
                    return PressureUnit.mbar;
                case 0x0484:
                    return PressureUnit.inHg;
                case 0x0486:
                    return PressureUnit.mmHg;
                case 0x047B:
                    return PressureUnit.inH2O;
                case 0x047E:
                    return PressureUnit.mmH2O;
                case 0x0479:
                    return PressureUnit.kg_cm2;
                //温度单位
                case 0x03E8:
                    return TemperatureUnit.K;
                case 0x03E9:
                    return TemperatureUnit.C;
                case 0x03EA:
                    return TemperatureUnit.F;
                //电性参数单位
                case 0x0435:
                    return FrequencyUnit.Hz;
                case 0x0501:
                    return ResistanceUnit.Ohm;
                case 0x04BB:
                    return CurrentUnit.mA;
                case 0x04D8:
                    return VoltageUnit.V;
                case 0x04DB:
                    return VoltageUnit.mV;
                case 0x03E7:
                    return VolFlowUnit.Flow;
                default:
                    return Unit.unknown;
            }             
        }

        public static int GetUnitIndex(string unitName)
        {
            // Starts at the Pa code, so any name not listed, including null or a differently cased
            // spelling, returns the Pa code without any error.
            int unit = 0x046A;
            switch (unitName)
            {
                //压力单位
                case "Pa":
                    unit = 0x046A;
                    break;
                // Both spellings map to the kPa code. Likewise "mPa" below maps to the same code
                // as "MPa".
                case "kPa":
                case "KPa":
                    unit = 0x046D;
                    break;
                case "MPa":
                case "mPa":
                    unit = 0x046C;
                    break;
                case "psi":
                    unit = 0x0475;
                    break;
                case "bar":
                    unit = 0x0471;
                    break;
                case "mbar":
                    unit = 0x0472;
                    break;
                case "inHg":
                    unit = 0x0484;
                    break; 
                case "mmHg":
                    unit = 0x0486;
                    break;
                case "inH2O":
                    unit = 0x047B;
                    break;
                case "mmH2O":
                    unit = 0x047E;
                    break;
                case "kgf/cm2":
                    unit = 0x0479;
                    break;
                case "K":
                    unit = 0x03E8;
                    break;
                // Temperature names are matched with the degree sign, so a bare "C" or "F" falls
                // through to the default Pa code.
                case "°C":
                    unit = 0x03E9;
                    break;
                case "°F":
                    unit = 0x03EA;
                    break;
                case "Hz":
                    unit = 0x0435;
                    break;
                case "Ohm":
                    unit = 0x0501;
                    break;
                case "mA":
                    unit = 0x04BB;
                    break;
                case "V":
                    unit = 0x04D8;
                    break;
                case "mV":
                    unit = 0x04DB;
                    break;
                case "Flow":
                    unit = 0x03E7;
                    break;
                default:
                    break;
            }
            // Returns the numeric code itself, the inverse of ConverterToUnit for the listed
            // names: GetUnitIndex("bar") gives 0x0471 (1137), and ConverterToUnit("1137") gives
            // PressureUnit.bar.
            return unit;
        }

    }

    /// <summary>
    /// 压力类型转换
    /// </summary>
    public class PressureTypeConverter
    {
        /// <summary>
        /// Each entry pairs a PressureType with its letter and its numeric text code, so Convert
        /// accepts either form.
        /// </summary>
        private static PressureTypeDict[] dicts = new PressureTypeDict[]
       {
        new PressureTypeDict(PressureType.G, "G", "0"),
        new PressureTypeDict(PressureType.A, "A", "1"),
        new PressureTypeDict(PressureType.D,"D", "2"),
        new PressureTypeDict(PressureType.S,"S", "3")
       };

        public static PressureType Convert(string value)
        {
            for (int i = 0; i < dicts.Length; i++)
            {
                // Matching is exact and case-sensitive. "A" or "1" give PressureType.A, while "a"
                // matches nothing and falls through to the default. A null value throws
                // NullReferenceException from the Equals call.
                if (value.Equals(dicts[i].Name) || value.Equals(dicts[i].Value))
                {
                    return dicts[i].Type;
                }
            }
            return PressureType.G; //不存在就返回表压
        }

    }

    /// <summary>
    /// 类值对应的类
    /// </summary>
    class PressureTypeDict
    {
        public PressureType Type;
        public string Name;
        public string Value; //SCPI代码中的数值

        public PressureTypeDict(PressureType type, string name,string value)
        {
            Type = type;
            Name = name;
            Value = value;
        }
    }


}
