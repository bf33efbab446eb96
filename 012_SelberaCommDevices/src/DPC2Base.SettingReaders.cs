/*
 * Parses device reply text into typed measurement, sensor, pressure, filter, scaling and
 * source-setting values. Each reader looks only at the first element of the reply array and splits
 * it on commas, and some also on semicolons. It checks a field count or a leading enum tag, fills
 * an out result that starts from a default, and returns true when the reply was understood.
 * Decimal fields go through the shared iAnalyzer or DataConverter. Unit fields usually arrive as
 * integer codes that Unit.Parse maps. Fields read with int.Parse or double.Parse throw on
 * non-numeric text instead of making the reader return false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Instruments;
using Selbera.Domain.Mechanics;
using Selbera.IO.USB;
using CJCType = Selbera.Comm.Devices.DPC2.CJCType;

namespace Selbera.Comm.Devices
{
    public partial class DPC2Base : SCPI_ECHO_BaseDevice, IVersionReadable,
                                                  IVersionStringReadable,
                                                  IDevTypeModifiable,
                                                  ISerialNumberModifiable,
                                                  IDevGUIDModifiable,
                                                  IManufactureDateModifiable,
                                                  ISystemDateTimeModifiable,
                                                  IKeyboardLockable,
                                                  ILanguageModifiable,
                                                  IRestartable,
                                                  IShutDownable
    {
        #region 第3级：属性读取执行实体
        /// <summary>
        /// Accepts only replies tagged ACDC_Volt. With 14 or more fields it reads six
        /// value-and-unit-code pairs, plus a type text at index 5: PV (1,2), SV (3,4), ACRaw (6,7),
        /// DCRaw (8,9), HzRaw (10,11) and ACFitted (12,13). A shorter reply still returns true, but
        /// only ChannelType is filled.
        /// </summary>
        private bool ReadMeasureACM(string[] returnValue, out MeasureACMStruct result)
        {
            result = new MeasureACMStruct();
            // A null or empty first element yields false, and result keeps its default-constructed
            // value.
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            MeasureChannelType type;
            if (!Enum.TryParse<MeasureChannelType>(s[0], out type)) return false;
            if (type != MeasureChannelType.ACDC_Volt) return false;
            result.ChannelType = type;

            if (s.Length >= 14)
            {
                double val;
                // When a value does not parse, its pair is skipped entirely. The unit code is then
                // not parsed either, and the property keeps its default.
                if (iAnalyzer.ICStringToDouble(s[1], out val))
                    result.PV = new ValueAndUnit(val, Unit.Parse(int.Parse(s[2])).Display);
                if (iAnalyzer.ICStringToDouble(s[3], out val))
                    result.SV = new ValueAndUnit(val, Unit.Parse(int.Parse(s[4])).Display);
                result.ACMType = s[5];
                if (iAnalyzer.ICStringToDouble(s[6], out val))
                    result.ACRaw = new ValueAndUnit(val, Unit.Parse(int.Parse(s[7])).Display);
                if (iAnalyzer.ICStringToDouble(s[8], out val))
                    result.DCRaw = new ValueAndUnit(val, Unit.Parse(int.Parse(s[9])).Display);
                if (iAnalyzer.ICStringToDouble(s[10], out val))
                    result.HzRaw = new ValueAndUnit(val, Unit.Parse(int.Parse(s[11])).Display);
                if (iAnalyzer.ICStringToDouble(s[12], out val))
                    result.ACFitted = new ValueAndUnit(val, Unit.Parse(int.Parse(s[13])).Display);
            }
            return true;
        }

        /// <summary>
        /// Two layouts are allowed. Three fields give tag, electric value and unit code, for
        /// example "TM_TC,1.25,7". Seven fields give tag, temperature, temperature unit, electric
        /// value, electric unit, CJC value and CJC unit. Any other field count, or a tag other than
        /// TM_TC, returns false.
        /// </summary>
        private bool ReadTCMeasure(string[] returnValue, out TCValue result)
        {
            result = new TCValue();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            if (s.Length != 3 && s.Length != 7) return false;
            MeasureChannelType type;
            if (!Enum.TryParse<MeasureChannelType>(s[0], out type)) return false;
            if (type != MeasureChannelType.TM_TC) return false;
            double val = double.NaN;
            if (s.Length == 3)
            {
                if (iAnalyzer.ICStringToDouble(s[1], out val))
                    result.ElectricValue = val;
                // The unit code is parsed even when the value did not parse. A non-numeric code
                // throws instead of returning false.
                result.ElectricUnit = Unit.Parse(int.Parse(s[2]));
            }
            else
            {
                // The seven-field layout puts the cold-junction pair last at indexes 5 and 6. The
                // temperature pair comes first at 1 and 2, and the electric pair follows at 3 and
                // 4.
                if (iAnalyzer.ICStringToDouble(s[5], out val))
                    result.CJCValue = val;
                result.CJCUnit = Unit.Parse(int.Parse(s[6]));
                if (iAnalyzer.ICStringToDouble(s[1], out val))
                    result.Temperature = val;
                result.Unit = Unit.Parse(int.Parse(s[2]));
                if (iAnalyzer.ICStringToDouble(s[3], out val))
                    result.ElectricValue = val;
                result.ElectricUnit = Unit.Parse(int.Parse(s[4]));
            }
            return true;
        }

        /// <summary>
        /// Works like the TC reader without a cold-junction pair. Three fields (tag, electric
        /// value, unit) fill only the electric part. Five fields (tag, temperature, unit, electric
        /// value, unit) fill both parts. The tag must be TM_RTD.
        /// </summary>
        private bool ReadRTDMeasure(string[] returnValue, out RTDValue result)
        {
            result = new RTDValue();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            if (s.Length != 3 && s.Length != 5) return false;
            MeasureChannelType type;
            if (!Enum.TryParse<MeasureChannelType>(s[0], out type)) return false;
            if (type != MeasureChannelType.TM_RTD) return false;
            double val;
            if (s.Length == 3)
            {
                if (iAnalyzer.ICStringToDouble(s[1], out val))
                    result.ElectricValue = val;
                result.ElectricUnit = Unit.Parse(int.Parse(s[2]));
            }
            else
            {
                if (iAnalyzer.ICStringToDouble(s[1], out val))
                    result.Temperature = val;
                result.Unit = Unit.Parse(int.Parse(s[2]));
                if (iAnalyzer.ICStringToDouble(s[3], out val))
                    result.ElectricValue = val;
                result.ElectricUnit = Unit.Parse(int.Parse(s[4]));
            }
            return true;
        }

        private bool ReadMeasureChannelType(string[] returnValue, out MeasureChannelType result)
        {
            result = MeasureChannelType.Unknown;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            MeasureChannelType channelType;
            // Enum.TryParse is case-sensitive here and also accepts numeric text. So "3" succeeds
            // even when no member has that value.
            if (!Enum.TryParse<MeasureChannelType>(returnValue[0], out channelType)) return false;
            result = channelType;
            return true;
        }

        /// <summary>
        /// Two reply formats are handled. With a "~", the first two numbers found by the regex
        /// become min and max. The unit text is the whole reply with its first parenthesised group
        /// and all spaces removed. Without "~", the comma fields are min, max and an integer unit
        /// code.
        /// </summary>
        private bool ReadPhysicalQuantityRange(string[] returnValue, out PhysicalQuantityRange result)
        {
            result = new PhysicalQuantityRange();
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                if (returnValue[0].Contains("~"))
                {
                    // The pattern allows leading minus signs and an optional dot. In "-0.5~10" it
                    // matches "-0.5" and then "10".
                    Regex reg = new Regex(@"-*\d*\.*\d+");
                    MatchCollection matches = reg.Matches(returnValue[0]);
                    Regex reg1 = new Regex(@"\(.*?\)");
                    string strUnit = returnValue[0].Replace(reg1.Match(returnValue[0]).ToString(), "").Replace(" ", "");
                    if (matches.Count >= 2)
                    {
                        result = new PhysicalQuantityRange(
                            DataConverter.ICStringToDouble(matches[0].Value),
                            DataConverter.ICStringToDouble(matches[1].Value),
                            Unit.Parse(strUnit));
                        return true;
                    }
                }
                else
                {
                    List<string> s = returnValue[0].Split(',').ToList<string>();
                    if (s.Count > 1)
                    {
                        result = new PhysicalQuantityRange(
                             DataConverter.ICStringToDouble(s[0]),
                             DataConverter.ICStringToDouble(s[1]),
                             Unit.Parse(DataConverter.ICStringToInt32(s[2])));
                        return true;
                    }
                }
            }
            // Reached for an empty reply, a "~" reply with fewer than two numbers, or a comma
            // reply with only one field.
            return false;
        }

        /// <summary>
        /// Fields are sensor type, unit code, resolution and CJC mode, followed by mode-specific
        /// fields. Fixed mode reads a fixed junction value from field 4. Ext and TCAdapter read an
        /// RTD sensor type from field 4 and a wire count from field 5. Only 4, 5 or 6 fields are
        /// accepted.
        /// </summary>
        private bool ReadTCSetting(string[] returnValue, out TCConfig result)
        {
            result = new TCConfig();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            if (s.Length != 5 && s.Length != 4 && s.Length != 6) return false;
            TCSensorType type;
            if (!Enum.TryParse<TCSensorType>(s[0], out type)) return false;
            result.TCSensorType = type;
            result.TCUnit = Unit.Parse(int.Parse(s[1]));
            result.Resolution = int.Parse(s[2]);
            CJCType cjcType;
            // Enum.TryParse is case-sensitive. The fallbacks map "Auto" to Inner and "Ext" to Ext
            // in any letter case. Any other unparsed text rejects the whole reply.
            if (!Enum.TryParse<CJCType>(s[3], out cjcType))
            {
                if (s[3].Equals("Auto", StringComparison.OrdinalIgnoreCase))
                {
                    cjcType = CJCType.Inner;
                }
                else if (s[3].Equals("Ext", StringComparison.OrdinalIgnoreCase))
                {
                    cjcType = CJCType.Ext;
                }
                else
                {
                    return false;
                }
            }
            result.CJCType = cjcType;
            // Inner mode needs no extra field. For Fixed mode, an unparsable value leaves CJCValue
            // at its default but still returns true.
            switch (cjcType)
            {
                case CJCType.Inner:
                    break;
                case CJCType.Fixed:
                    {
                        double val;
                        if (iAnalyzer.ICStringToDouble(s[4], out val))
                        {
                            result.CJCValue = val;
                        }
                        break;
                    }
                case CJCType.Ext:
                    result.ExaRTDType = RTDSensorTypeHelper.Converter(s[4]);
                    // The integer is cast straight to OhmWires, so a number that names no member
                    // is still stored.
                    result.WireType = (OhmWires)int.Parse(s[5]);
                    break;
                case CJCType.TCAdapter:
                    result.ExaRTDType = RTDSensorTypeHelper.Converter(s[4]);
                    result.WireType = (OhmWires)int.Parse(s[5]);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Field 0 is not used. Field 1 must name an ACMType and field 2 an ACMPV. If either fails,
        /// result stays a fresh default ACMConfig. There is no field-count check before indexing.
        /// </summary>
        private bool ReadACMSetting(string[] returnValue, out ACMConfig result)
        {
            result = new ACMConfig();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            ACMType acmType;
            if (!Enum.TryParse<ACMType>(s[1], out acmType)) return false;
            ACMPV acmPV;
            if (!Enum.TryParse<ACMPV>(s[2], out acmPV)) return false;
            result = new ACMConfig()
            {
                ACMPV = acmPV,
                ACMType = acmType
            };
            return true;
        }

        /// <summary>
        /// The reply must have exactly four fields: sensor text, unit code, resolution and wire
        /// count. A sensor text that the helper maps to Unknown returns false before any number is
        /// parsed.
        /// </summary>
        private bool ReadRTDSetting(string[] returnValue, out RTDConfig result)
        {
            result = new RTDConfig();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            if (s.Length != 4) return false;
            RTDSensorType type = RTDSensorTypeHelper.Converter(s[0]);
            if (type == RTDSensorType.Unknown) return false;
            result.RTDSensorType = type;
            result.RTDUnit = Unit.Parse(int.Parse(s[1]));
            result.Resolution = int.Parse(s[2]);
            result.WireType = (OhmWires)int.Parse(s[3]);
            return true;
        }

        private bool ReadPulseCountEdge(string[] returnValue, out PulseEdge result)
        {
            result = PulseEdge.Unknown;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            int val;
            // Any integer is cast to PulseEdge without a range check, while non-numeric text
            // returns false.
            if (!int.TryParse(returnValue[0], out val)) return false;
            result = (PulseEdge)val;
            return true;
        }

        /// <summary>
        /// Splitting on both ',' and ';' lets grouped replies such as "u,r,type;1,t,tol;1,v,u" be
        /// indexed flat. Positions are fixed: unit, resolution, pressure type, stable flag, stable
        /// time, tolerance, tare flag, tare value, tare unit. The reply therefore has to keep
        /// fields 4 and 5 even when stability is off, because the tare flag is read from index 6.
        /// </summary>
        private bool ReadPressureModuleSetting(string[] returnValue, out PressureModuleConfig result)
        {
            result = new PressureModuleConfig();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(new char[] { ',', ';' });
            result.Unit = Unit.Parse(int.Parse(s[0]));
            result.Resolution = int.Parse(s[1]);
            double val;
            PressureType type;
            // An unknown pressure type is not an error. PressureType simply keeps its default, and
            // parsing continues.
            if (Enum.TryParse<PressureType>(s[2], out type))
            {
                result.PressureType = type;
            }
            // Only the exact text "1" enables stability. Sub-settings are created and read only
            // when the flag is set.
            result.StableEnable = (s[3] == "1");
            if (result.StableEnable)
            {
                result.stableConfig = new StableConfig();
                result.stableConfig.Time = int.Parse(s[4]);
                if (iAnalyzer.ICStringToDouble(s[5], out val))
                {
                    result.stableConfig.Tolerance = val;
                }
            }
            result.TareEnable = (s[6] == "1");
            if (result.TareEnable)
            {
                result.tareConfig = new TareConfig();
                if (iAnalyzer.ICStringToDouble(s[7], out val))
                {
                    // The tare value is rounded with FixedLengthRound, using the resolution
                    // already read from field 1.
                    result.tareConfig.Value = iAnalyzer.FixedLengthRound(val, result.Resolution);
                }
                result.tareConfig.Unit = Unit.Parse(int.Parse(s[8]));
            }
            return true;
        }

        private bool ReadUnit(string[] returnValue, out Unit result)
        {
            result = Unit.unknown;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            // The text form of Unit.Parse is used here, not the integer-code form used by most
            // other readers.
            result = Unit.Parse(returnValue[0]);
            return true;
        }

        private bool ReadInt32(string[] returnValue, out int result)
        {
            result = 0;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            // On failure int.TryParse leaves result at 0, matching the value set above.
            if (!int.TryParse(returnValue[0], out result)) return false;
            return true;
        }

        private bool ReadPressureType(string[] returnValue, out PressureType result)
        {
            result = PressureType.UnKnown;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            if (!Enum.TryParse<PressureType>(returnValue[0], out result)) return false;
            return true;
        }

        private bool ReadZeroEnable(string[] returnValue, out bool? result)
        {
            // Null means no reply. Any non-empty text other than exactly "1" gives false.
            result = null;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            result = returnValue[0] == "1";
            return true;
        }

        private bool ReadRefEnable(string[] returnValue, out bool? result)
        {
            // Follows the same rule as the zero flag: "1" is true, other text is false, and an
            // empty reply stays null.
            result = null;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            result = returnValue[0] == "1";
            return true;
        }

        private bool ReadStable(string[] returnValue, out StableConfig result)
        {
            // The reply is the stability time in field 0 and the tolerance in field 1. A bad
            // tolerance keeps its default, but a bad time throws from int.Parse.
            result = new StableConfig();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            result.Time = int.Parse(s[0]);
            double val;
            if (iAnalyzer.ICStringToDouble(s[1], out val))
            {
                result.Tolerance = val;
            }
            return true;
        }

        private bool ReadTareEnable(string[] returnValue, out bool? result)
        {
            // Only the exact text "1" turns tare on.
            result = null;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            result = returnValue[0] == "1";
            return true;
        }

        /// <summary>
        /// Fields are value, unit code and resolution. Unlike most readers, a value that does not
        /// parse returns false here, leaving Pressure.Empty. The value is then rounded with
        /// FixedLengthRound to the resolution in field 2.
        /// </summary>
        private bool ReadPressure(string[] returnValue, out Pressure result)
        {
            result = Pressure.Empty;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(new char[] { ';', ',' });
            double val;
            Unit unit = Unit.unknown;
            if (!iAnalyzer.ICStringToDouble(s[0], out val)) return false;
            unit = Unit.Parse(int.Parse(s[1]));
            result = new Pressure(iAnalyzer.FixedLengthRound(val, int.Parse(s[2])), unit);
            return true;
        }

        /// <summary>
        /// At least three fields are needed. min, max and the unit code must all parse, and
        /// PressureUnit.TryParse must accept the code. Otherwise the result is PressureRange.Empty
        /// and the method returns false.
        /// </summary>
        private bool ReadRange(string[] returnValue, out PressureRange result)
        {
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                var s = returnValue[0].Split(',');
                if (s.Length > 2)
                {
                    double min = double.NaN;
                    double max = double.NaN;
                    Unit unit = Unit.unknown;
                    // Convert.ToInt32 runs before the checks below and throws on non-numeric text
                    // rather than failing softly.
                    int iUnit = Convert.ToInt32(s[2]);
                    if (iAnalyzer.ICStringToDouble(s[0], out min) && iAnalyzer.ICStringToDouble(s[1], out max) && PressureUnit.TryParse(iUnit, out unit))
                    {
                        result = new PressureRange(min, max, unit);
                        return true;
                    }
                }
            }
            result = PressureRange.Empty;
            return false;
        }

        /// <summary>
        /// Fields are an enable flag, an integer filter mode, then mode data. FIRST_ORDER reads a
        /// coefficient from field 2. AVERAGE reads a sample count from field 2 and an extremum
        /// count from field 3. Other modes read nothing further and still return true.
        /// </summary>
        private bool ReadTriggerFilter(string[] returnValue, out FilterConfig result)
        {
            result = new FilterConfig();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(new char[] { ';', ',' });
            result.Enable = s[0] == "1";
            // The integer is cast without a range check, so an undefined mode value passes through
            // and matches neither case below.
            result.FilterMode = (FilterMode)int.Parse(s[1]);
            switch (result.FilterMode)
            {
                case FilterMode.FIRST_ORDER:
                    {
                        double val;
                        if (iAnalyzer.ICStringToDouble(s[2], out val))
                        {
                            result.FirstFilterCoefficient = val;
                        }
                        break;
                    }
                case FilterMode.AVERAGE:
                    {
                        result.SampleQuantity = int.Parse(s[2]);
                        result.ExtremumQuantity = int.Parse(s[3]);
                        break;
                    }
            }
            return true;
        }

        /// <summary>
        /// Eight fields are read in a fixed order: enable flag, transfer function code, input low
        /// and high, output low and high, output unit text and decimal digits.
        /// </summary>
        private bool ReadTransSetting(string[] returnValue, out ScaleConfig result)
        {
            result = new ScaleConfig();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(new char[] { ';', ',' });
            result.Enable = s[0] == "1";
            result.TransferFunction = (TransferFunction)int.Parse(s[1]);
            // These use double.Parse with the invariant culture, while the other readers
            // use ICStringToDouble.
            result.InputDown = double.Parse(s[2], CultureInfo.InvariantCulture);
            result.InputUpper = double.Parse(s[3], CultureInfo.InvariantCulture);
            result.OutputDown = double.Parse(s[4], CultureInfo.InvariantCulture);
            result.OutputUpper = double.Parse(s[5], CultureInfo.InvariantCulture);
            // The output unit is kept as raw text and is not mapped through Unit.Parse.
            result.OutputUnit = s[6];
            result.DecimalDigits = int.Parse(s[7]);
            return true;
        }

        /// <summary>
        /// Any parsable channel tag is accepted. ValueAndUnit is reset to Empty first, so a value
        /// that fails to parse leaves Empty and the unit code is never read.
        /// </summary>
        private bool ReadMeasureValue(string[] returnValue, out MeasureStruct result)
        {
            result = new MeasureStruct();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            MeasureChannelType type;
            if (!Enum.TryParse<MeasureChannelType>(s[0], out type)) return false;
            result.MeasureChannelType = type;
            result.ValueAndUnit = ValueAndUnit.Empty;
            double val;
            if (iAnalyzer.ICStringToDouble(s[1], out val))
            {
                result.ValueAndUnit = new ValueAndUnit(val, Unit.Parse(int.Parse(s[2])).Display);
            }
            return true;
        }

        /// <summary>
        /// The alarm reply uses the same "1" means true rule as the other flag readers.
        /// </summary>
        private bool ReadAlarmStatus(string[] returnValue, out bool? result)
        {
            result = null;
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            result = returnValue[0] == "1";
            return true;
        }

        /// <summary>
        /// Only value and unit code are needed, each trimmed of spaces. Every step uses a TryParse
        /// form, so malformed text returns false with a default Pressure instead of throwing. The
        /// unit code must be one that PressureUnit.TryParse recognises.
        /// </summary>
        private bool ReadTriggerOutPressure(string[] returnValue, out Pressure pressure)
        {
            var s = returnValue[0].Split(',');
            if (s.Length > 1)
            {
                double va = double.NaN;
                Unit u = PressureUnit.unknown;
                int i = 0;
                if (DataConverter.ICStringToDouble(s[0].Trim(), out va) && int.TryParse(s[1].Trim(), out i) && PressureUnit.TryParse(i, out u))
                {
                    pressure = new Pressure(va, u);
                    return true;
                }
            }
            pressure = new Pressure();
            return false;
        }

        /// <summary>
        /// Expects trimmed min, max and unit-code fields. All four parse and lookup steps must
        /// succeed. Otherwise a default PressureRange is returned with false.
        /// </summary>
        private bool ReadPressureRangeByUnit(string[] returnValue, out PressureRange pressureRange)
        {
            var s = returnValue[0].Split(',');
            if (s.Length > 1)
            {
                double min = double.NaN;
                double max = double.NaN;
                Unit unit = PressureUnit.unknown;
                int iUnit = 0;
                if (DataConverter.ICStringToDouble(s[0].Trim(), out min) && DataConverter.ICStringToDouble(s[1].Trim(), out max) && int.TryParse(s[2].Trim(), out iUnit) && PressureUnit.TryParse(iUnit, out unit))
                {
                    pressureRange = new PressureRange(min, max, unit);
                    return true;
                }
            }
            pressureRange = new PressureRange();
            return false;
        }

        /// <summary>
        /// The nested TC and RTD objects are built up front so the branches below can write into
        /// them directly. The result is returned even on failure, so callers always receive these
        /// nested objects.
        /// </summary>
        private bool ReadSourceSetting(string[] returnValue, out MeasureStruct result)
        {
            result = new MeasureStruct()
            {
                TCFullInfo = new TCFullInfo()
                {
                    Value = new TCValue(),
                    Config = new TCConfig()
                },
                RTDFullInfo = new RTDFullInfo()
                {
                    Value = new RTDValue(),
                    Config = new RTDConfig()
                }
            };
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            var s = returnValue[0].Split(',');
            SourceChannelType type;
            if (!Enum.TryParse<SourceChannelType>(s[0], out type))
            {
                return false;
            }
            // The channel type is stored before the switch, so an Unknown or unlisted type returns
            // false with SourceChannelType already set.
            result.SourceChannelType = type;
            double val;
            switch (type)
            {
                // Electric and pressure source channels share one layout: value at field 1 and
                // unit code at field 2.
                case SourceChannelType.ES_V:
                case SourceChannelType.ES_mV:
                case SourceChannelType.ES_V_H:
                case SourceChannelType.ES_V_L:
                case SourceChannelType.ES_mA:
                case SourceChannelType.ES_Hz:
                case SourceChannelType.PM_ExtAS:
                case SourceChannelType.PM_ExtBS:
                case SourceChannelType.PM_DiffS:
                    {
                        if (iAnalyzer.ICStringToDouble(s[1], out val))
                        {
                            result.ValueAndUnit = new ValueAndUnit(val, Unit.Parse(int.Parse(s[2])).Display);
                        }
                        break;
                    }
                case SourceChannelType.ES_Pulse:
                    {
                        if (iAnalyzer.ICStringToDouble(s[1], out val))
                        {
                            // Pulse sources carry no unit code, so the fixed label "PULSE" is used
                            // as the unit.
                            result.ValueAndUnit = new ValueAndUnit(val, "PULSE");
                        }
                        break;
                    }
                case SourceChannelType.TS_TC:
                    {
                        // Three or fewer fields mean only the electric value and unit are present.
                        // Longer replies carry temperature, electric and CJC pairs in the same
                        // order as the TC measurement reader. In both forms ValueAndUnit mirrors
                        // the electric value, and its unit text comes from ElectricUnit.ToString.
                        if (s.Length <= 3)
                        {
                            if (iAnalyzer.ICStringToDouble(s[1], out val))
                            {
                                result.TCFullInfo.Value.ElectricValue = val;
                                result.ValueAndUnit.Value = val;
                            }
                            result.TCFullInfo.Value.ElectricUnit = Unit.Parse(int.Parse(s[2]));
                            result.ValueAndUnit.Unit = result.TCFullInfo.Value.ElectricUnit.ToString();
                        }
                        else
                        {
                            if (iAnalyzer.ICStringToDouble(s[1], out val))
                            {
                                result.TCFullInfo.Value.Temperature = val;
                            }
                            result.TCFullInfo.Value.Unit = Unit.Parse(int.Parse(s[2]));
                            if (iAnalyzer.ICStringToDouble(s[3], out val))
                            {
                                result.TCFullInfo.Value.ElectricValue = val;
                                result.ValueAndUnit.Value = val;
                            }
                            result.TCFullInfo.Value.ElectricUnit = Unit.Parse(s[4]);
                            result.ValueAndUnit.Unit = result.TCFullInfo.Value.ElectricUnit.ToString();
                            if (iAnalyzer.ICStringToDouble(s[5], out val))
                            {
                                result.TCFullInfo.Value.CJCValue = val;
                            }
                            result.TCFullInfo.Value.CJCUnit = Unit.Parse(int.Parse(s[6]));
                        }
                        break;
                    }
                case SourceChannelType.TS_RTD:
                    {
                        // Uses the same short and long split as the TC branch. In the long form no
                        // CJC pair is read.
                        if (s.Length <= 3)
                        {
                            if (iAnalyzer.ICStringToDouble(s[1], out val))
                            {
                                result.RTDFullInfo.Value.ElectricValue = val;
                                result.ValueAndUnit.Value = val;
                            }
                            result.RTDFullInfo.Value.ElectricUnit = Unit.Parse(int.Parse(s[2]));
                            result.ValueAndUnit.Unit = result.RTDFullInfo.Value.ElectricUnit.ToString();
                        }
                        else
                        {
                            if (iAnalyzer.ICStringToDouble(s[1], out val))
                            {
                                result.RTDFullInfo.Value.Temperature = val;
                            }
                            result.RTDFullInfo.Value.Unit = Unit.Parse(s[2]);
                            if (iAnalyzer.ICStringToDouble(s[3], out val))
                            {
                                result.RTDFullInfo.Value.ElectricValue = val;
                                result.ValueAndUnit.Value = val;
                            }
                            // The electric unit is set from a fixed code instead of a reply field,
                            // so field 4 is not read in this branch.
                            result.RTDFullInfo.Value.ElectricUnit = Unit.Parse(1281);
                            result.ValueAndUnit.Unit = result.RTDFullInfo.Value.ElectricUnit.ToString();
                        }
                        break;
                    }
                // Any type not listed above, including Unknown, is rejected.
                case SourceChannelType.Unknown:
                default:
                    return false;
            }
            return true;
        }
        #endregion
    }
}
