/*
 * Converts the text replies of the DPC2 HART fast-read commands into typed values: thermocouple
 * and RTD readings and configs, source channel, temperature range, pressure module settings,
 * switch states, counts, dates, versions and output pressure. Each parser reads only element 0 of
 * the reply array and does not call any of the other parsers. Most of them return false with a
 * default or sentinel out value when that element is empty. Otherwise they split it on commas, and
 * sometimes on semicolons or range brackets, then read fields by fixed position. Numbers go
 * through iAnalyzer.ICStringToDouble and its rounding helpers, and units mostly come from integer
 * codes passed to Unit.Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.HartProtocal;
using Selbera.Domain;
using Selbera.Comm.Common;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using CJCType = Selbera.Comm.Devices.DPC2.CJCType;

namespace Selbera.Comm.Devices
{
    public partial class DPC2Base : SCPI_ECHO_BaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable, ILanguageModifiable, IRestartable, IShutDownable
    {
        #region 测量值温度
        /// <summary>
        /// Reads the fields in this order: sensor type, unit code, resolution and CJC mode. Zero to
        /// two fields that depend on the CJC mode come next, followed by the readings. The readings
        /// start at position 5 plus the number of mode fields, so a maintainer adding a CJC mode
        /// must also set how many fields it adds.
        /// </summary>
        internal bool HartFastReadTemperatureRead(string[] returnValue, out TCFullInfo result)
        {
            result = new TCFullInfo() { Value = new TCValue(), Config = new TCConfig() };
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            // Splitting on both separators lets fields joined by ',' and by ';' share one index
            // sequence, so the positions below count across both.
            var values = returnValue[0].Split(new[] { ',', ';' });
            TCSensorType tCSensorType;
            if (!Enum.TryParse(values[0], out tCSensorType) && tCSensorType != TCSensorType.T)
                return false;

            CJCType cJCType;
            // The texts "Auto" and "Ext" are checked before the enum parse, in any letter case.
            // "Auto" becomes Inner, because the enum parse would not match it by that name.
            if (values[3].Equals("Auto", StringComparison.OrdinalIgnoreCase))
                cJCType = CJCType.Inner;
            else if (values[3].Equals("Ext", StringComparison.OrdinalIgnoreCase))
                cJCType = CJCType.Ext;
            else if (!Enum.TryParse(values[3], out cJCType))
                return false;

            double value;
            var index = 0;
            // int.Parse throws a FormatException on a non-integer resolution or unit code instead
            // of making the method return false.
            var resolution = int.Parse(values[2]);
            result.Config.CJCType = cJCType;
            result.Config.Resolution = resolution;
            result.Config.TCSensorType = tCSensorType;
            result.Config.TCUnit = Unit.Parse(int.Parse(values[1]));

            // index counts the extra CJC fields after position 4. Fixed adds one field (the CJC
            // value), Ext and TCAdapter add two (the RTD type and the wire count), and other modes
            // add none.
            if (cJCType == CJCType.Fixed)
            {
                index = 1;
                result.Config.CJCValue = double.Parse(values[4]);
            }
            else if (cJCType == CJCType.Ext)
            {
                index = 2;
                result.Config.ExaRTDType = RTDSensorTypeHelper.Converter(values[4]);
                result.Config.WireType = (OhmWires)int.Parse(values[5]);
            }
            else if (cJCType == CJCType.TCAdapter)
            {
                index = 2;
                result.Config.ExaRTDType = RTDSensorTypeHelper.Converter(values[4]);
                result.Config.WireType = (OhmWires)int.Parse(values[5]);
            }

            // In MV mode only the electric value and its unit code are read. For example, with a
            // Fixed CJC they sit at positions 6 and 7.
            if (result.Config.TCSensorType == TCSensorType.MV)
            {
                index += 5;
                // A value that fails to parse leaves its field at the default and does not make
                // the method return false.
                if (iAnalyzer.ICStringToDouble(values[index], out value))
                    result.Value.ElectricValue = iAnalyzer.Round(value, resolution);

                result.Value.ElectricUnit = Unit.Parse(int.Parse(values[index + 1]));
            }
            else
            {
                // In temperature mode six fields follow: temperature, unit code, electric value,
                // electric unit text, CJC value and CJC unit code. With Inner CJC they occupy
                // positions 5 to 10, and with Ext CJC positions 7 to 12.
                index += 5;
                if (iAnalyzer.ICStringToDouble(values[index], out value))
                    result.Value.Temperature = iAnalyzer.Round(value, resolution);

                result.Value.Unit = Unit.Parse(int.Parse(values[index + 1]));
                // The electric value is rounded to 4 decimals whatever the configured resolution
                // is.
                if (iAnalyzer.ICStringToDouble(values[index + 2], out value))
                    result.Value.ElectricValue = iAnalyzer.Round(value, 4);

                // The electric unit is parsed from its text, unlike the other units in this reply,
                // which are integer codes.
                result.Value.ElectricUnit = Unit.Parse(values[index + 3]);
                if (iAnalyzer.ICStringToDouble(values[index + 4], out value))
                    result.Value.CJCValue = iAnalyzer.Round(value, resolution);

                result.Value.CJCUnit = Unit.Parse(int.Parse(values[index + 5]));
            }

            return true;
        }

        /// <summary>
        /// Reads the RTD type, unit code, resolution and wire count from positions 0 to 3. Position
        /// 4 is skipped and the readings start at position 5.
        /// </summary>
        internal bool HartFastReadInternalTemperatureRead(string[] returnValue, out RTDFullInfo result)
        {
            result = new RTDFullInfo() { Value = new RTDValue(), Config = new RTDConfig() };
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            var values = returnValue[0].Split(new[] { ',', ';' });
            result.Config.RTDSensorType = RTDSensorTypeHelper.Converter(values[0]);
            // The unit and resolution use ICStringToInt32, while the wire count uses int.Parse,
            // which throws on bad text.
            result.Config.RTDUnit = Unit.Parse(values[1].ICStringToInt32());
            result.Config.Resolution = values[2].ICStringToInt32();
            result.Config.WireType = (OhmWires)int.Parse(values[3]);

            double value;
            // For the Ω_40, Ω_400 and Ω_4000 types the reading at position 5 is stored as the
            // electric value with the unit code at position 6. No temperature is set for these
            // types.
            if (result.Config.RTDSensorType == RTDSensorType.Ω_40 || result.Config.RTDSensorType == RTDSensorType.Ω_400 || result.Config.RTDSensorType == RTDSensorType.Ω_4000)
            {
                if (iAnalyzer.ICStringToDouble(values[5], out value))
                    result.Value.ElectricValue = iAnalyzer.Round(value, result.Config.Resolution);
                result.Value.ElectricUnit = Unit.Parse(int.Parse(values[6]));
            }
            else
            {
                if (iAnalyzer.ICStringToDouble(values[5], out value))
                    result.Value.Temperature = iAnalyzer.Round(value, result.Config.Resolution);
                result.Value.Unit = Unit.Parse(int.Parse(values[6]));

                // The electric value here is stored unrounded, and its unit is a fixed code rather
                // than a field from the reply.
                if (iAnalyzer.ICStringToDouble(values[7], out value))
                    result.Value.ElectricValue = value;
                result.Value.ElectricUnit = Unit.Parse(1281);
            }

            return true;
        }

        /// <summary>
        /// Enum.TryParse also accepts numeric text. When parsing fails it overwrites result with
        /// the enum's default value, so the Unknown set above does not survive a failed parse.
        /// </summary>
        internal bool HartFastReadSourceChannelRead(string[] returnValue, out SourceChannelType result)
        {
            result = SourceChannelType.Unknown;
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            if (!Enum.TryParse(returnValue[0], out result))
                return false;
            return true;
        }

        /// <summary>
        /// Expects text such as "X(-200~1372)C". Splitting on '(', '~' and ')' gives four pieces:
        /// "X", "-200", "1372" and "C". The first piece is dropped, leaving the low value, the high
        /// value and the unit text.
        /// </summary>
        internal bool HartFastReadTemperatureRangeRead(string[] returnValue, out PhysicalQuantityRange result)
        {
            result = PhysicalQuantityRange.Empty;
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            var values = new List<string>();
            values.AddRange(returnValue[0].Split(new[] { '(', '~', ')' }));
            // Any other piece count means the brackets or the tilde are missing or repeated, so
            // the reply is rejected.
            if (values.Count != 4)
                return false;
            values.RemoveAt(0);
            double value1, value2;
            var typeStr = values[2].Trim();
            Unit unit;
            if (!(iAnalyzer.ICStringToDouble(values[0], out value1) && iAnalyzer.ICStringToDouble(values[1], out value2) && Unit.TryParse(typeStr, out unit)))
                return false;

            result = new PhysicalQuantityRange(value1, value2, unit);
            return true;
        }

        /// <summary>
        /// Reads only the thermocouple configuration part of the reply. Unlike the reading parser,
        /// it splits on commas alone, so a semicolon inside a field is not a separator here.
        /// </summary>
        internal bool HartFastReadTmeasurerAllInfoRead(string[] returnValue, out TCConfig result)
        {
            result = new TCConfig();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            var values = returnValue[0].Split(',');
            TCSensorType tCSensorType;
            if (!Enum.TryParse(values[0], out tCSensorType))
                return false;
            result.TCSensorType = tCSensorType;
            result.TCUnit = Unit.Parse(int.Parse(values[1]));
            result.Resolution = int.Parse(values[2]);

            CJCType cJCType;
            // The enum name is tried first, and the "Auto" and "Ext" texts only when it fails. The
            // reading parser checks them in the opposite order.
            if (!Enum.TryParse(values[3], out cJCType))
                if (values[3].Equals("Auto", StringComparison.OrdinalIgnoreCase))
                    cJCType = CJCType.Inner;
                else if (values[3].Equals("Ext", StringComparison.OrdinalIgnoreCase))
                    cJCType = CJCType.Ext;
                else
                    return false;
            result.CJCType = cJCType;

            switch (cJCType)
            {
                // A Fixed CJC value that fails to parse leaves CJCValue at its default, and the
                // method still returns true.
                case CJCType.Fixed:
                    double fixedValue;
                    if (iAnalyzer.ICStringToDouble(values[4], out fixedValue))
                        result.CJCValue = fixedValue;
                    break;
                case CJCType.Ext:
                    result.ExaRTDType = RTDSensorTypeHelper.Converter(values[4]);
                    result.WireType = (OhmWires)int.Parse(values[5]);
                    break;
                case CJCType.TCAdapter:
                    result.ExaRTDType = RTDSensorTypeHelper.Converter(values[4]);
                    result.WireType = (OhmWires)int.Parse(values[5]);
                    break;
                default:
                    break;
            }

            return true;
        }

        internal bool HartFastReadRTDConfigRead(string[] returnValue, out RTDConfig result)
        {
            result = new RTDConfig();
            if (string.IsNullOrEmpty(returnValue[0])) return false;

            var values = returnValue[0].Split(',');
            // Any sensor name containing the two characters "k?" is passed to the converter as
            // "4kΩ", whatever surrounds them.
            result.RTDSensorType = RTDSensorTypeHelper.Converter(values[0].Contains("k?") ? "4kΩ" : values[0]);
            result.RTDUnit = Unit.Parse(int.Parse(values[1]));
            result.Resolution = int.Parse(values[2]);
            result.WireType = (OhmWires)int.Parse(values[3]);
            return true;
        }

        /// <summary>
        /// Fields are amplitude, amplitude unit code, frequency and frequency unit code. Both
        /// numbers are rounded to one decimal.
        /// </summary>
        internal bool HartFastReadPluseRead(string[] returnValue, out PluseConfig result)
        {
            result = new PluseConfig();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            var values = returnValue[0].Split(',');

            double value;
            if (iAnalyzer.ICStringToDouble(values[0], out value))
                result.Amplitude = iAnalyzer.Round(value, 1);
            result.AmplitudeUnit = Unit.Parse(int.Parse(values[1]));

            if (iAnalyzer.ICStringToDouble(values[2], out value))
                result.Herz = iAnalyzer.Round(value, 1);
            result.HerzUnit = Unit.Parse(int.Parse(values[3]));
            return true;
        }

        /// <summary>
        /// No empty check is made and the method returns true even when the first field does not
        /// parse. Failure is signalled only by a NaN result, so callers must test for NaN.
        /// </summary>
        internal bool HartFastReadValueRead(string[] returnValue, out double result)
        {
            var values = returnValue[0].Split(',');

            double value;
            if (iAnalyzer.ICStringToDouble(values[0], out value))
                result = value;
            else
                result = double.NaN;

            return true;
        }

        /// <summary>
        /// The shape name is taken from the second field. Enum.Parse throws an ArgumentException if
        /// that text is neither a member name nor a number.
        /// </summary>
        internal bool HartFastReadWaveShapeSetRead(string[] returnValue, out DPC2.WaveShape result)
        {
            var values = returnValue[0].Split(',');
            if (values.Length < 2)
            {
                result = DPC2.WaveShape.Unknow;
                return false;
            }
            result = (DPC2.WaveShape)Enum.Parse(typeof(DPC2.WaveShape), values[1]);
            return true;
        }
        #endregion

        #region 测量值压力
        /// <summary>
        /// 获取加压模块通道的所有配置信息
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool HartFastReadoPressureModuleConfigRead(string[] returnValue, out PressureModuleConfig result)
        {
            // Fields are unit code, resolution, pressure type, stable flag, stable time,
            // tolerance, tare flag, tare value and tare unit code. Positions are fixed, so the
            // reply must keep the stable and tare fields in place even when their flags are off.
            result = new PressureModuleConfig();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            var values = returnValue[0].Split(new[] { ';', ',' });
            result.Unit = Unit.Parse(int.Parse(values[0]));
            result.Resolution = int.Parse(values[1]);

            PressureType hartCPressureType;
            // An unrecognised pressure type leaves PressureType at its default instead of failing
            // the parse.
            if (Enum.TryParse(values[2], out hartCPressureType))
            {
                result.PressureType = hartCPressureType;
            }
            // Only the exact text "1" enables stabilisation. stableConfig is created only in that
            // case and is otherwise left unset.
            result.StableEnable = values[3] == "1";
            if (result.StableEnable)
            {
                result.stableConfig = new StableConfig();
                result.stableConfig.Time = int.Parse(values[4]);
                double value;
                if (iAnalyzer.ICStringToDouble(values[5], out value))
                {
                    result.stableConfig.Tolerance = value;
                }
            }

            result.TareEnable = values[6] == "1";
            if (result.TareEnable)
            {
                result.tareConfig = new TareConfig();
                double value;
                if (iAnalyzer.ICStringToDouble(values[7], out value))
                {
                    // The tare value is rounded with FixedLengthRound to the resolution parsed at
                    // position 1.
                    result.tareConfig.Value = iAnalyzer.FixedLengthRound(value, result.Resolution);
                }
                result.tareConfig.Unit = Unit.Parse(int.Parse(values[8]));
            }

            return true;
        }

        /// <summary>
        /// The whole reply must be an integer unit code, because int.Parse throws on anything else.
        /// </summary>
        internal bool HartFastReadUnitRead(string[] returnValue, out Unit result)
        {
            result = Unit.unknown;
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            result = Unit.Parse(int.Parse(returnValue[0]));
            return true;
        }

        internal bool HartFastReadResolutionRead(string[] returnValue, out double result)
        {
            result = double.NaN;
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;
            // The integer resolution is widened to double so that NaN can stand for a failed read.
            result = int.Parse(returnValue[0]);
            return true;
        }

        internal bool HartFastReadPressureTypeModeRead(string[] returnValue, out PressureType result)
        {
            // -1 is used as the "no value" sentinel for the pressure type.
            result = (PressureType)(-1);
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            PressureType hartCPressureType;
            if (!Enum.TryParse(returnValue[0], out hartCPressureType))
                return false;
            result = hartCPressureType;
            return true;
        }

        /// <summary>
        /// Only the exact text "1" gives true, and every other non-empty reply gives false.
        /// </summary>
        internal bool HartFastReadStableEnableRead(string[] returnValue, out bool? result)
        {
            result = null;
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            result = returnValue[0] == "1";
            return true;
        }

        internal bool HartFastReadTareEnableRead(string[] returnValue, out bool? result)
        {
            result = null;
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            result = returnValue[0] == "1";
            return true;
        }

        /// <summary>
        /// Fields are the stable time as an integer, then the tolerance. A tolerance that does not
        /// parse stays at its default.
        /// </summary>
        internal bool HartFastReadStableRead(string[] returnValue, out StableConfig result)
        {
            result = new StableConfig();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            var values = returnValue[0].Split(',');
            result.Time = int.Parse(values[0]);
            double value;
            if (iAnalyzer.ICStringToDouble(values[1], out value))
            {
                result.Tolerance = value;
            }
            return true;
        }

        internal bool HartFastReadExternalDevice(string[] returnValue, out bool? result)
        {
            result = null;
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            result = returnValue[0] == "1";
            return true;
        }

        /// <summary>
        /// The tare value is stored unrounded here, unlike the module config parser, which applies
        /// FixedLengthRound.
        /// </summary>
        internal bool HartFastReadTareValuesRead(string[] returnValue, out TareConfig result)
        {
            result = new TareConfig();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',');
            double value;
            if (iAnalyzer.ICStringToDouble(values[0], out value))
            {
                result.Value = value;
            }
            result.Unit = Unit.Parse(int.Parse(values[1]));

            return true;
        }

        internal bool HartFastReadMeasureCurrentAll(string[] returnValue, out MeasureStruct result)
        {
            result = new MeasureStruct();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            return true;
        }

        internal bool HartFastReadMeasurePressureAll(string[] returnValue, out MeasureStruct result)
        {
            result = new MeasureStruct();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            return true;
        }

        internal bool HartFastReadMeasureInpAll(string[] returnValue, out MeasureStruct result)
        {
            result = new MeasureStruct();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            return true;
        }

        /// <summary>
        /// 读取真空泵开关状态
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool HartFastReadSetPumpOnOff(string[] returnValue, out OpenCloseState result)
        {
            // Accepts "1" or "ON" for open and "0" or "OFF" for closed, with the words matched in
            // any case. Any other text returns false and keeps the -1 sentinel.
            result = (OpenCloseState)(-1);
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;
            if (returnValue[0] == "1" || returnValue[0].ToUpper() == "ON")
                result = OpenCloseState.Open;
            else if (returnValue[0] == "0" || returnValue[0].ToUpper() == "OFF")
                result = OpenCloseState.Close;
            else
                return false;
            return true;
        }
        #endregion
        #region 测量值通用
        /// <summary>
        /// No empty check is made, and the result is whatever CSTVersionToiVersion produces from
        /// the raw text.
        /// </summary>
        internal bool HartFastReadProduceVersion(string[] returnValue, out iVersion result)
        {
            result = iAnalyzer.CSTVersionToiVersion(returnValue[0]);
            return true;
        }

        internal bool HartFastReadhardwareVersion(string[] returnValue, out string result)
        {
            result = string.Empty;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = returnValue[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Commas become slashes, so a reply shaped "y,m,d" is parsed as "y/m/d" using the current
        /// culture. When parsing fails, DateTime.TryParse sets result to DateTime.MinValue.
        /// </summary>
        internal bool HartFastReadManufactureTime(string[] returnValue, out DateTime result)
        {
            result = DateTime.UtcNow;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                var value = returnValue[0].Replace(",", "/");
                return DateTime.TryParse(value, out result);
            }
            return false;
        }

        internal bool HartFastReadSystemDateRead(string[] returnValue, out DateTime result)
        {
            result = DateTime.UtcNow;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                // Commas become colons, so a reply shaped "h,m,s" is parsed as a time of day
                // "h:m:s".
                var value = returnValue[0].Replace(",", ":");
                return DateTime.TryParse(value, out result);
            }
            return false;
        }

        /// <summary>
        /// Any '1' anywhere in the reply gives Close, and everything else gives Open. For example,
        /// "10" also maps to Close.
        /// </summary>
        internal bool HartFastReadKeyboardLockRead(string[] returnValue, out OpenCloseState result)
        {
            result = (OpenCloseState)(-1);
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            return false;
        }

        internal bool HartFastReadBeeperRead(string[] returnValue, out OpenCloseState result)
        {
            result = (OpenCloseState)(-1);
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            return false;
        }

        internal bool HartFastReadTouchScreenRead(string[] returnValue, out OpenCloseState result)
        {
            result = (OpenCloseState)(-1);
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            return false;
        }

        internal bool HartFastReadTemporaryDisplayRead(string[] returnValue, out OpenCloseState result)
        {
            result = (OpenCloseState)(-1);
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the exact text "zh-CN" selects 中文, and any other non-empty reply selects English.
        /// </summary>
        internal bool HartFastReadLanguageRead(string[] returnValue, out Languages result)
        {
            result = default(Languages);
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = returnValue[0] == "zh-CN" ? Languages.中文 : Languages.English;
                return true;
            }
            return false;
        }
        #endregion
        #region 校验值
        /// <summary>
        /// This uses the same mapping as the display switches: a reply containing '1' gives Close.
        /// </summary>
        internal bool CommondProLocalPumpSwitchRead(string[] returnValue, out OpenCloseState result)
        {
            result = (OpenCloseState)(-1);
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            return false;
        }

        /// <summary>
        /// This uses the same mapping as the local pump switch above.
        /// </summary>
        internal bool CommondProRemotePumpSwitchRead(string[] returnValue, out OpenCloseState result)
        {
            result = (OpenCloseState)(-1);
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 加压泵开关-需要广播改反相
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool CommondProPumpSwitchRead(string[] returnValue, out OpenCloseState result)
        {
            result = (OpenCloseState)(-1);
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                // A '1' maps to Close here as well, matching the other switch parsers.
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            return false;
        }
        #endregion

        #region ed2013后读取的数据
        /// <summary>
        /// 打角阻油个数
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool HartFastReadPumpNumality(string[] returnValue, out int result)
        {
            // A whitespace-only reply counts as empty here, while the valve count parser below
            // only rejects null or empty text.
            if (string.IsNullOrWhiteSpace(returnValue[0]))
            {

                result = 0;
                return false;
            }
            result = DataConverter.ICStringToInt32(returnValue[0]);
            return true;
        }


        internal bool HartFastReadValveNumality(string[] returnValue, out int result)
        {
            result = 0;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true for any non-empty reply, but the result is true only for the exact text
        /// "1".
        /// </summary>
        internal bool HartFastReadFilterOnOff(string[] returnValue, out bool result)
        {
            result = false;
            if (!string.IsNullOrEmpty(returnValue[0]) && returnValue[0].Equals("1"))
            {
                result = true;
            }

            return !string.IsNullOrEmpty(returnValue[0]);
        }

        /// <summary>
        /// This follows the same rule as the filter switch: any non-empty reply succeeds, and only
        /// "1" means on.
        /// </summary>
        internal bool HartFastReadAlarmOnOff(string[] returnValue, out bool result)
        {
            result = false;
            if (!string.IsNullOrEmpty(returnValue[0]) && returnValue[0].Equals("1"))
            {
                result = true;
            }

            return !string.IsNullOrEmpty(returnValue[0]);
        }

        /// <summary>
        /// Only the text before the first comma is kept as the model.
        /// </summary>
        internal bool HartFastReadModel(string[] returnValue, out string result)
        {
            result = string.Empty;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                var value = returnValue[0].Split(',');
                result = value[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the serial number is filled, from the first comma field, and the rest of DeviceGUID
        /// keeps its defaults.
        /// </summary>
        internal bool HartFastReadDevGUID(string[] returnValue, out DeviceGUID result)
        {
            result = new DeviceGUID();
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                var value = returnValue[0].Split(',');
                result.SN = value[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs at least three comma fields (file path, section and key), because indexing throws
        /// an IndexOutOfRangeException if fewer are present.
        /// </summary>
        internal bool HartFastReadProfileRead(string[] returnValue, out ProfileStruct result)
        {
            result = new ProfileStruct();
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                var value = returnValue[0].Split(',');
                result.FilePath = value[0];
                result.Section = value[1];
                result.Key = value[2];
                return true;
            }
            return false;
        }

        internal bool HartFastReadAgingPumpRead(string[] returnValue, out OpenCloseState result)
        {
            // The default enum value is used here as the no-result value, where the other switch
            // parsers use -1.
            result = default(OpenCloseState);
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            return false;
        }

        internal bool HartFastReadManual(string[] returnValue, out DateTime result)
        {
            result = new DateTime();
            if (!String.IsNullOrWhiteSpace(returnValue[0]))
            {
                // A digits-only reply must be exactly 14 digits in yyyyMMddHHmmss form for
                // ParseExact. Any other text goes to Convert.ToDateTime, and both throw a
                // FormatException on bad input.
                Regex regExpPositivePositVeInteger = new Regex(@"^[0-9]*$"); //正整数
                if (regExpPositivePositVeInteger.IsMatch(returnValue[0]))
                {
                    result = DateTime.ParseExact(returnValue[0], "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    result = Convert.ToDateTime(returnValue[0]);
                }
                return true;
            }
            return false;
        }

        internal bool HartFastAutoReadMeasureRead(string[] returnValue, out DateTime result)
        {
            result = new DateTime();
            if (!String.IsNullOrWhiteSpace(returnValue[0]))
            {
                // This uses the same two-way date parsing as HartFastReadManual.
                Regex regExpPositivePositVeInteger = new Regex(@"^[0-9]*$"); //正整数
                if (regExpPositivePositVeInteger.IsMatch(returnValue[0]))
                {
                    result = DateTime.ParseExact(returnValue[0], "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    result = Convert.ToDateTime(returnValue[0]);
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// 输出类型
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool HartFastReadOTYPE(string[] returnValue, out string result)
        {
            // The prefix is removed wherever it occurs in the reply. Any remaining text longer
            // than one character counts as a valid output type.
            var value = returnValue[0].Replace("133:F:OTYPE:" ,"");
            if (value.Length >1)
            {
                result = value;
                return true;
            }
            result = string.Empty;
            return false;
        }

        /// <summary>
        /// ED13后 压力输出量程
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool HartFastReadORAN(string[] returnValue, out PressureRange result)
        {
            result = new PressureRange(60,110, PressureUnit.kPa);  //ED13
            // Only the length of the text left after the prefix is checked, and result keeps the
            // range assigned above.
            var value = returnValue[0].Replace("133:F:ORAN:", "");
            if (value.Length > 1)
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// 输出压力
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool HartFastReadGénérateur(string[] returnValue, out Pressure result)
        {
            // Spaces are turned into commas, so "125.08 3" and "125.08,3" both split into a value
            // and a unit field.
            var values = returnValue[0].Trim().Replace(" ", ",").Split(',');
            //ED125.08-125.2070
            //ED 中的获取的值如上，和发送指令截取的值不一样,顾先截取
            if (values.Length > 1)
            {
                double value = Double.NaN;
                Unit unit = PressureUnit.unknown;
                Regex num = new Regex("\\d");
                // If the unit field contains any digit, it is read as an integer unit code.
                // Otherwise it is parsed as a unit name, so "3" takes the code path and "kPa"
                // takes the name path.
                if (num.IsMatch(values[1]))
                {
                    int values1 = values[1].ICStringToInt32();
                    if (iAnalyzer.ICStringToDouble(values[0], out value) && PressureUnit.TryParse(values1, out unit))
                    {
                        result = new Pressure(value, unit);
                        return true;
                    }
                }
                else
                {
                    if (iAnalyzer.ICStringToDouble(values[0], out value) && PressureUnit.TryParse(values[1], out unit))
                    {
                        result = new Pressure(value, unit);
                        return true;
                    }
                }
            }
            // Reached when there are fewer than two fields or when either the value or the unit
            // fails to parse.
            result = Pressure.Empty;
            return false;
        }

    }
}
