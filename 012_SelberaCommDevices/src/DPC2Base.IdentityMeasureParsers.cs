/*
 * Static parsers that turn the device's comma-separated replies into typed values: a module
 * function list, a name and version pair, a device model, a boolean flag and measurement records.
 * Each parser reads only element 0 of the reply array. Each one sets its out value to a default
 * before any check, so a caller gets a defined value even when the method returns false. The
 * version and model parsers use the same layout: at least four fields, where a fourth field
 * holding "P15" and "&" carries a model and a version. The measurement parsers read the channel
 * type from the first field and then read value/unit-code pairs at positions that depend on that
 * channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;

namespace Selbera.Comm.Devices
{
    #region Device

    public partial class DPC2Base : SCPI_ECHO_BaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable,
        IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable, ILanguageModifiable, IRestartable, IShutDownable
    {
        #region Analyse Return Value

        /// <summary>
        /// A null or empty array returns false with an empty list. Otherwise each comma-separated
        /// piece of the first element is added in order, empty pieces included, so "A,,B" gives
        /// three entries.
        /// </summary>
        private static bool ParseModuleFunctionList(string[] returnValues, out List<string> result)
        {
            result = new List<string>();
            if (returnValues == null || returnValues.Length == 0) return false;

            string[] list = returnValues[0].Split(',');
            foreach (string t in list)
                result.Add(t);

            return true;
        }

        private static bool ParseVersionInfo(string[] returnValue, out Tuple<string, iVersion> result)
        {
            result = new Tuple<string, iVersion>(string.Empty, default(iVersion));
            // At least one comma is needed, and then at least 4 fields before any index is read.
            if (string.IsNullOrWhiteSpace(returnValue[0]) || returnValue[0].Split(',').Length <= 1) return false;

            List<string> items = returnValue[0].Split(',').ToList();
            if (items.Count < 4) return false;

            // When the fourth field contains both "P15" and "&", the name comes from field 2 and
            // the version from the text after the first '&'. For example "a,b,c,P15X&d" gives
            // ("c", version of "d"). In every other reply the name is field 0 and the version is
            // field 1.
            if (items[3].Contains("P15") && items[3].Contains("&"))
            {
                string[] parts = items[3].Split('&');
                if (parts.Length < 2) return false;
                result = new Tuple<string, iVersion>(items[2], iAnalyzer.CSTVersionToiVersion(parts[1]));
            }
            else
                result = new Tuple<string, iVersion>(items[0], iAnalyzer.CSTVersionToiVersion(items[1]));

            return true;
        }

        /// <summary>
        /// Only accepts the "P15...&amp;..." form of the fourth field; every other reply returns
        /// false and leaves the result as Unknow.
        /// </summary>
        private static bool ParseDeviceModel(string[] returnValue, out DeviceModel result)
        {
            result = DeviceModel.Unknow;
            if (string.IsNullOrWhiteSpace(returnValue[0]) || returnValue[0].Split(',').Length <= 1) return false;

            List<string> items = returnValue[0].Split(',').ToList();
            if (items.Count < 4) return false;
            if (!items[3].Contains("P15") || !items[3].Contains("&")) return false;

            string[] parts = items[3].Split('&');
            if (parts.Length < 2) return false;

            // The model part is upper-cased, so lowercase model text still matches. The checks run
            // in the order D, E, F, G, H and the first substring found wins. Any other model text
            // returns false.
            string model = parts[0].ToUpper();
            if (model.Contains("P15D")) result = DeviceModel.P15D;
            else if (model.Contains("P15E")) result = DeviceModel.P15E;
            else if (model.Contains("P15F")) result = DeviceModel.P15F;
            else if (model.Contains("P15G")) result = DeviceModel.P15G;
            else if (model.Contains("P15H")) result = DeviceModel.P15H;
            else return false;

            return true;
        }

        private static bool ParseBoolFlag(string[] returnValue, out bool result)
        {
            // Only the exact string "1" gives true; "01", " 1" or "true" give false. The method
            // returns true whatever the text is.
            result = returnValue[0] == "1";
            return true;
        }

        private static bool ParseMeasureValue(string[] returnValue, out MeasureStruct result)
        {
            result = default(MeasureStruct);
            if (string.IsNullOrEmpty(returnValue[0])) return false;

            string[] items = returnValue[0].Split(',');
            MeasureChannelType channel;
            // Enum.TryParse is case-sensitive on names and also accepts numeric text. A number
            // that matches no handled channel falls through to the default branch.
            if (!Enum.TryParse<MeasureChannelType>(items[0], out channel)) return false;

            result.MeasureChannelType = channel;
            // ValueAndUnit starts as Empty, so a value field that fails to parse leaves it Empty
            // while the method still returns true.
            result.ValueAndUnit = ValueAndUnit.Empty;
            double value;
            switch (channel)
            {
                case MeasureChannelType.EM_V:
                case MeasureChannelType.EM_mV:
                case MeasureChannelType.EM_mA:
                case MeasureChannelType.EM_Hz:
                case MeasureChannelType.EM_HART:
                case MeasureChannelType.PM_ExtA:
                case MeasureChannelType.PM_ExtB:
                case MeasureChannelType.PM_Diff:
                case MeasureChannelType.Ext_CC_A:
                case MeasureChannelType.Ext_CC_B:
                    // Field 1 is the number and field 2 is an integer unit code turned into
                    // display text. The code goes through int.Parse, so a non-integer code throws
                    // instead of returning false.
                    if (iAnalyzer.ICStringToDouble(items[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(int.Parse(items[2])).Display);
                    break;
                case MeasureChannelType.EM_Pulse:
                    if (iAnalyzer.ICStringToDouble(items[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, "PLUSE");
                    break;
                case MeasureChannelType.EM_Switch:
                    // "Open" in any letter case, or "0", maps to 0; every other text, such as
                    // "Closed", maps to 1.
                    value = (items[1].Equals("Open", StringComparison.OrdinalIgnoreCase) || items[1] == "0") ? 0 : 1;
                    result.ValueAndUnit = new ValueAndUnit(value, "SW");
                    break;
                default:
                    // Temperature channels such as TM_RTD and TM_TC are not handled here and
                    // return false; ParseMeasureFullValue reads them.
                    return false;
            }
            return true;
        }

        private static bool ParseMeasureFullValue(string[] returnValue, out MeasureStruct result)
        {
            // The nested TC and RTD objects are created up front, so the temperature branches can
            // assign their fields directly. They are present even when the method returns false.
            result = new MeasureStruct()
            {
                TCFullInfo = new TCFullInfo() { Value = new TCValue(), Config = new TCConfig() },
                RTDFullInfo = new RTDFullInfo() { Value = new RTDValue(), Config = new RTDConfig() }
            };
            if (string.IsNullOrEmpty(returnValue[0])) return false;

            string[] items = returnValue[0].Split(',');
            MeasureChannelType channel;
            if (!Enum.TryParse<MeasureChannelType>(items[0], out channel)) return false;

            result.MeasureChannelType = channel;
            result.ValueAndUnit = ValueAndUnit.Empty;
            double value;
            switch (channel)
            {
                // Ext_CC_A and Ext_CC_B are not in this list, so here they reach the default
                // branch and return false. The layout is value/unit at fields 1–2 and the original
                // value/unit at fields 3–4.
                case MeasureChannelType.EM_V:
                case MeasureChannelType.EM_mV:
                case MeasureChannelType.EM_mA:
                case MeasureChannelType.EM_Hz:
                case MeasureChannelType.EM_HART:
                case MeasureChannelType.PM_ExtA:
                case MeasureChannelType.PM_ExtB:
                case MeasureChannelType.PM_Diff:
                    if (iAnalyzer.ICStringToDouble(items[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(int.Parse(items[2])).Display);
                    if (iAnalyzer.ICStringToDouble(items[3], out value))
                        result.OriginalValue = new ValueAndUnit(value, Unit.Parse(int.Parse(items[4])).Display);
                    break;
                case MeasureChannelType.EM_Pulse:
                    if (iAnalyzer.ICStringToDouble(items[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, "PLUSE");
                    if (iAnalyzer.ICStringToDouble(items[3], out value))
                        result.OriginalValue = new ValueAndUnit(value, "PLUSE");
                    break;
                case MeasureChannelType.EM_Switch:
                    value = (items[1].Equals("Open", StringComparison.OrdinalIgnoreCase) || items[1] == "0") ? 0 : 1;
                    result.ValueAndUnit = new ValueAndUnit(value, "SW");
                    break;
                case MeasureChannelType.TM_RTD:
                    // A reply of seven or more fields carries the temperature at 1–2, the
                    // displayed value at 3–4 and the original value at 5–6. Shorter replies use
                    // the plain two-pair layout.
                    if (items.Length >= 7)
                    {
                        if (iAnalyzer.ICStringToDouble(items[1], out value))
                        {
                            result.RTDFullInfo.Value.Temperature = value;
                            result.RTDFullInfo.Value.Unit = Unit.Parse(int.Parse(items[2]));
                        }
                        if (iAnalyzer.ICStringToDouble(items[3], out value))
                            result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(int.Parse(items[4])).Display);
                        if (iAnalyzer.ICStringToDouble(items[5], out value))
                            result.OriginalValue = new ValueAndUnit(value, Unit.Parse(int.Parse(items[6])).Display);
                    }
                    else
                    {
                        if (iAnalyzer.ICStringToDouble(items[1], out value))
                            result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(int.Parse(items[2])).Display);
                        if (iAnalyzer.ICStringToDouble(items[3], out value))
                            result.OriginalValue = new ValueAndUnit(value, Unit.Parse(int.Parse(items[4])).Display);
                    }
                    break;
                case MeasureChannelType.TM_TC:
                    // With nine or more fields the layout is temperature 1–2, CJC 3–4, original
                    // 5–6 and electric 7–8. The displayed value at 9–10 is read only when there
                    // are at least eleven fields.
                    if (items.Length >= 9)
                    {
                        if (iAnalyzer.ICStringToDouble(items[1], out value))
                        {
                            result.TCFullInfo.Value.Temperature = value;
                            result.TCFullInfo.Value.Unit = Unit.Parse(int.Parse(items[2]));
                        }
                        if (iAnalyzer.ICStringToDouble(items[3], out value))
                        {
                            result.TCFullInfo.Value.CJCValue = value;
                            result.TCFullInfo.Value.CJCUnit = Unit.Parse(int.Parse(items[4]));
                        }
                        if (iAnalyzer.ICStringToDouble(items[5], out value))
                            result.OriginalValue = new ValueAndUnit(value, Unit.Parse(int.Parse(items[6])).Display);
                        if (iAnalyzer.ICStringToDouble(items[7], out value))
                        {
                            result.TCFullInfo.Value.ElectricValue = value;
                            result.TCFullInfo.Value.ElectricUnit = Unit.Parse(int.Parse(items[8]));
                        }
                        // For example, an 11-field reply sets ValueAndUnit from fields 9 and 10. A
                        // 10-field reply ignores field 9 and leaves ValueAndUnit Empty.
                        if (items.Length > 10 && iAnalyzer.ICStringToDouble(items[9], out value))
                            result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(int.Parse(items[10])).Display);
                    }
                    else
                    {
                        // Shorter TC replies fall back to value at fields 1–2 and original at 3–4,
                        // and TCFullInfo keeps its defaults.
                        if (iAnalyzer.ICStringToDouble(items[1], out value))
                            result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(int.Parse(items[2])).Display);
                        if (iAnalyzer.ICStringToDouble(items[3], out value))
                            result.OriginalValue = new ValueAndUnit(value, Unit.Parse(int.Parse(items[4])).Display);
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        #endregion
    }

    #endregion
}
