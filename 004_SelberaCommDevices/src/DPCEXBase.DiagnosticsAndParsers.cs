/*
 * Provides the diagnostic, setup and reply-parsing members of the DPCEXBase device class, which
 * talks to the instrument with SCPI-style text commands. Most public methods build a command
 * string, optionally pair it with an AnalyseReturnValueHandler lambda that turns the first reply
 * field into a typed result, and pass both to OnExecute or OnExecuteCheckError from the base
 * device. The private Analyse* methods share that handler shape (reply array in, typed out value,
 * bool success) and parse comma-separated replies for channel configuration, source values,
 * pressure and SD-card file listings. In those listings each entry is Base64-encoded UTF-8 JSON.
 * SetDiagnosticProfile reads all four feature flags through GetDiagnosticProfile before writing
 * one, and IsExistNew replaces the shared Policy before it queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.DPCEX.Data;
using Selbera.Comm.Devices.DPCEX.Data.Enums;
using Selbera.Comm.Devices.DPCEX.Data.Interface;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Devices.Response;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Common;
using Selbera.Comm.Devices.PGC2.QuickTest;

namespace Selbera.Comm.Devices
{
    public partial class DPCEXBase : SCPI_ECHO_BaseDevice
        , IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable
        , ILanguageModifiable
        , IRestartable, IShutDownable
        , IPressureMeasurementReadable
        , IExternalPressureModuleSupportable
        , IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_mV, IMeasureItemChangable_Hz, IMeasureItemChangable_OHM, IMeasureItemChangable_kOHM, IMeasureItemChangable_Switch,
          ISourceItemChangable_mAByExternalPower, ISourceItemChangable_mAByInnerPower, ISourceItemChangable_mV, ISourceItemChangable_V, ISourceItemChangable_Hz, ISourceItemChangable_OHM, ISourceItemChangable_kOHM
        , IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_mV, IMeasureValueReadable_V, IMeasureValueReadable_Hz, IMeasureValueReadable_OHM, IMeasureValueReadable_kOHM, IMeasureValueReadable_Switch
        , ISourceValueModifiable, ISourceValueModifiable_mA, ISourceValueModifiable_mV, ISourceValueModifiable_V, ISourceValueModifiable_Hz, ISourceValueModifiable_OHM, ISourceValueModifiable_kOHM
        , I24VStateChangable
    {
        #region 询问压力
        /// <summary>
        /// 获取诊断功能使用许可
        /// </summary>
        public iResponse<OpenCloseState> GetDiagnosticProfile(FeatureEnum feature)
        {
            // string.Format calls ToString on the enum, so the feature is sent by its name, not
            // its numeric value.
            string normalMessage = string.Format("DIAGnostic:FEATures:ENABle? {0}", feature);
            AnalyseReturnValueHandler<OpenCloseState> handler = (string[] returnValue, out OpenCloseState resultValue) =>
            {
                // Only the first reply field is read; int.Parse throws on non-numeric text, and
                // the integer is cast to OpenCloseState without a range check.
                resultValue = (OpenCloseState)int.Parse(returnValue[0]);
                return true;
            };
            return OnExecute(handler, normalMessage);
        }

        /// <summary>
        /// 设置诊断功能使用许可
        /// </summary>
        public iResponse SetDiagnosticProfile(FeatureEnum feature, bool isEnable)
        {
            // The write command takes all four flags at once in the order HART, TASK, DataLogger,
            // ATM. The current state of every flag is queried first so the three untouched flags
            // can be written back as they are. All four queries are sent even though one of them
            // is then replaced by isEnable.
            var HARTResponse = GetDiagnosticProfile(FeatureEnum.HART);
            var DataloggerResponse = GetDiagnosticProfile(FeatureEnum.TASK);
            var Datalogger2Response = GetDiagnosticProfile(FeatureEnum.DataLogger);
            var ATMResponse = GetDiagnosticProfile(FeatureEnum.ATM);

            // HART goes in the first slot. For example, enabling HART while TASK is open,
            // DataLogger is closed and ATM is open sends "DIAGnostic:FEATures:ENABle 1,1,0,1".
            if (feature == FeatureEnum.HART)
            {
                var str = string.Format("DIAGnostic:FEATures:ENABle {0},{1},{2},{3}"
                    , isEnable ? "1" : "0"
                    , DataloggerResponse.Result == OpenCloseState.Open ? "1" : "0"
                    , Datalogger2Response.Result== OpenCloseState.Open ? "1" : "0"
                    , ATMResponse.Result== OpenCloseState.Open ? "1" : "0");
                return OnExecuteCheckError(str);
            }
            // TASK goes in the second slot. Disabling it with the other three open sends
            // "1,0,1,1".
            if (feature == FeatureEnum.TASK)
            {
                var str = string.Format("DIAGnostic:FEATures:ENABle {0},{1},{2},{3}"
                    , HARTResponse.Result == OpenCloseState.Open ? "1" : "0"
                    , isEnable ? "1" : "0"
                    , Datalogger2Response.Result== OpenCloseState.Open ? "1" : "0"
                    , ATMResponse.Result == OpenCloseState.Open ? "1" : "0");
                return OnExecuteCheckError(str);
            }

            // ATM goes in the fourth slot.
            if (feature == FeatureEnum.ATM)
            {
                var str = string.Format("DIAGnostic:FEATures:ENABle {0},{1},{2},{3}"
                    , HARTResponse.Result == OpenCloseState.Open ? "1" : "0"
                    , DataloggerResponse.Result == OpenCloseState.Open ? "1" : "0"
                    , Datalogger2Response.Result== OpenCloseState.Open ? "1" : "0"
                    , isEnable ? "1" : "0");
                return OnExecuteCheckError(str);
            }
            else
            {
                // Every other feature value, DataLogger included, puts isEnable in the third slot.
                var str = string.Format("DIAGnostic:FEATures:ENABle {0},{1},{2},{3}"
                    , HARTResponse.Result == OpenCloseState.Open ? "1" : "0"
                    , DataloggerResponse.Result == OpenCloseState.Open ? "1" : "0"
                    , isEnable ? "1" : "0"
                    , ATMResponse.Result== OpenCloseState.Open ? "1" : "0");
                return OnExecuteCheckError(str);
            }

        }

        public iResponse<DateTime> GetDiagnosticMFRDate()
        {
            string normalMessage = "DIAGnostic:MFRDate?";
            AnalyseReturnValueHandler<DateTime> handler = (string[] returnValue, out DateTime resultValue) =>
            {
                var values = returnValue[0].Split(',');
                // This variant treats the reply's year field as an offset from 2000 and adds 2000
                // to it.
                var year = int.Parse(values[0]) + 2000;
                var month = int.Parse(values[1]);
                var day = int.Parse(values[2]);

                // The parts are joined as year-month-day text and parsed with DateTime.Parse under
                // the current culture. A missing field or an out-of-range month or day throws.
                resultValue = DateTime.Parse(string.Format("{0}-{1}-{2}", year, month, day));
                return true;
            };
            return OnExecute(handler, normalMessage);
        }

        /// <summary>
        /// Sends the same query as GetDiagnosticMFRDate but takes the year field as a full year,
        /// with no 2000 offset.
        /// </summary>
        public iResponse<DateTime> GetDiagnosticMFRDate2()
        {
            string normalMessage = "DIAGnostic:MFRDate?";
            AnalyseReturnValueHandler<DateTime> handler = (string[] returnValue, out DateTime resultValue) =>
            {
                var values = returnValue[0].Split(',');
                var year = int.Parse(values[0]);
                var month = int.Parse(values[1]);
                var day = int.Parse(values[2]);

                resultValue = DateTime.Parse(string.Format("{0}-{1}-{2}", year, month, day));
                return true;
            };
            return OnExecute(handler, normalMessage);
        }

        public iResponse SetDiagnosticMFRDate(DateTime dateTime)
        {
            // dateTime.Year is written as the full year, which matches how GetDiagnosticMFRDate2
            // reads it back.
            var str = string.Format("DIAGnostic:MFRDate {0},{1},{2}", dateTime.Year, dateTime.Month, dateTime.Day);
            return OnExecuteCheckError(str);
        }

        public iResponse<double> GetTemperatureValue()
        {
            string normalMessage = "DIAGnostic:ATM:TEMPerature?";
            AnalyseReturnValueHandler<double> handler = (string[] returnValue, out double resultValue) =>
            {
                // The TryParse result is ignored, so an unparsable reply yields 0 and the handler
                // still reports success.
                double.TryParse(returnValue[0], out resultValue);
                return true;
            };
            return OnExecute(handler, normalMessage);
        }

        /// <summary>
        /// 快速查询并返回器具自动调整时产生的自动调整值。
        /// 注）本指令暂不向用户公开使用。
        /// </summary>
        public iResponse<string> GetAutomDUALdata()
        {
            string normalMessage = "DIAGnostic:BARosensor:PRODuce?";

            // With no handler, OnExecute returns the reply as a raw string.
            return OnExecute(normalMessage);
        }

        public iResponse<string> GetAutomSingledata()
        {
            string normalMessage = "CALibration:BARosensor:OFFSet? 3721";

            return OnExecute(normalMessage);
        }

        public iResponse<string> GetAutomTwodata()
        {
            string normalMessage = "CALibration:BARosensor:DUALdata? 3721";

            return OnExecute(normalMessage);
        }

        /// <summary>
        /// 查询获得DPSEX的型号。
        /// </summary>
        public iResponse<string> GetDPSEXVersion()
        {
            // This command does not follow the SCPI keyword form, yet it is sent as-is through the
            // same OnExecute path.
            string normalMessage = "129:R:VERSION";

            return OnExecute(normalMessage);
        }

        /// <summary>
        /// 返回DPSEX读出值
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDPSEXPresure()
        {
            string normalMessage = "129:R:MRMD";

            return OnExecute(normalMessage);
        }

        /// <summary>
        /// 查询DPCEX器具种别
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceType()
        {
            string normalMessage = "DIAGnostic:CATEgory?";
            AnalyseReturnValueHandler<string> handler = (string[] returnValue, out string resultValue) =>
            {
                // The first reply field is returned unchanged; it is the same text that IsExistNew
                // matches against _ProductTags.
                resultValue = returnValue[0];
                return true;
            };
            return OnExecute(handler, normalMessage);
        }

        /// <summary>
        /// 设置老化测试
        /// </summary>
        public iResponse SetAgeing()
        {
            // The argument is always 0; the method takes no parameter.
            string normalMessage = "DIAGnostic:AGEing 0";
            return OnExecuteCheckError(normalMessage);
        }

        /// <summary>
        /// 设置老化测试衰减
        /// </summary>
        public iResponse SetAgeingATT(APPEnum AE, bool IsOpen)
        {
            // AE is sent by its enum name, followed by 1 when IsOpen and 0 otherwise.
            string normalMessage = IsOpen ? string.Format("DIAGnostic:APP {0},1", AE) : string.Format("DIAGnostic:APP {0},0", AE);
            return OnExecuteCheckError(normalMessage);
        }

        /// <summary>
        /// 获取老化测试衰减
        /// </summary>
        public iResponse<OpenCloseState> GetAgeingATT(APPEnum feature)
        {
            string normalMessage = string.Format("DIAGnostic:APP? {0}", feature);
            AnalyseReturnValueHandler<OpenCloseState> handler = (string[] returnValue, out OpenCloseState resultValue) =>
            {
                resultValue = (OpenCloseState)int.Parse(returnValue[0]);
                return true;
            };
            return OnExecute(handler, normalMessage);
        }

        public iResponse<string> GetBLEadress()
        {
            var cmd = "SYSTem:BT:MAC?";
            // Returns the raw reply text without parsing.
            return OnExecute(cmd);
        }
        #endregion

        public bool IsExistNew()
        {
            // Replaces the instance-wide Policy before querying. The new policy stays in place
            // after this method returns and applies to later calls that use Policy.
            Policy = new iPolicy(300, 300, 1);
            string normalMessage = "DIAGnostic:CATEgory?";
            AnalyseReturnValueHandler<bool> handler = (string[] returnValue, out bool resultValue) =>
            {
                // The device counts as present only when the first field is non-blank and contains
                // one of the _ProductTags substrings. The handler returns true in every branch, so
                // a reply that does not match is a successful false result, not a failed one.
                if (string.IsNullOrWhiteSpace(returnValue[0]))
                    resultValue = false;
                else if (_ProductTags.Any(typeStr => returnValue[0].Contains(typeStr)))
                    resultValue = true;
                else resultValue = false;
                return true;
            };
            var response = OnExecute(handler, normalMessage);
            // A failed exchange is also reported as false, so the caller cannot tell "no matching
            // device" apart from "no answer".
            return response.IsCorrect ? response.Result : false;
        }

        #region 通道类型设置
        /// <summary>
        /// 通道类型设置
        /// </summary>
        /// <param name="channelTypes"></param>
        public iResponse SetChannelList(List<ChannelType> channelTypes)
        {
            // More than six channel types are rejected with Fault3003 before anything is sent. An
            // empty list passes and sends an empty quoted list.
            if (channelTypes.Count > 6)
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault3003);
            }

            // Enum values are joined by name, so a list holding only Pulse produces CHANnel:LIST
            // "Pulse" with a trailing space.
            var par = string.Join(",", channelTypes.ToArray());
            var cmd = string.Format("CHANnel:LIST \"{0}\" ", par);
            // This calls Execute directly with its own policy instead of the Policy field, and
            // wraps the single result in an iResponse that carries no error code.
            var returnValue = Execute(new iPolicy(100, 10, 1), cmd);
            return new iResponse(new List<iResult> { returnValue });
        }

        public iResponse<List<ChannelType>> GetChannelList()
        {
            string normalMessage = "CHANnel:LIST?";
            AnalyseReturnValueHandler<List<ChannelType>> handler = (string[] returnValue, out List<ChannelType> resultValue) =>
            {
                resultValue = new List<ChannelType>();
                // Every comma-separated name must parse, or the whole handler returns false.
                // Enum.TryParse also accepts numeric strings, including values the enum does not
                // define.
                foreach (string str in returnValue[0].Split(','))
                {
                    ChannelType type;
                    if (Enum.TryParse(str, out type))
                    {
                        resultValue.Add(type);
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            };

            return OnExecute(handler, normalMessage);
        }

        /// <summary>
        /// Reply layout: sensor type, unit id, then, for sensors other than pv, decimal digits, a
        /// CJC flag and, when the flag marks a user-set CJC, the CJC value. An empty first field
        /// returns false, and a reply with too few fields throws on indexing.
        /// </summary>
        private bool AnalyseTCConfig(string[] returnValue, out TCConfigStruct result)
        {
            result = new TCConfigStruct();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',').ToArray();
            result.TCSensorTypes = ConverterTCSensorType(values[0]);
            result.TCUint = Domain.Unit.Parse(values[1].ICStringToInt32());
            // pv sensors carry only the type and unit fields.
            if (result.TCSensorTypes != TCSensorTypes.pv)
            {
                result.DecimalDigits = values[2].ICStringToInt32();
                // Only the literal "0" means internal CJC; any other text, such as "1", is treated
                // as user-set and requires a fifth field.
                result.CJCType = values[3].Equals("0") ? CJCType.Internal : CJCType.UserSet;
                if (result.CJCType == CJCType.UserSet)
                {
                    result.CJCValue = values[4].ICStringToDouble();
                }
            }
            return true;
        }

        private bool AnalyseRTDConfig(string[] returnValue, out RTDConfigStruct result)
        {
            Console.WriteLine("配置信息获得" + DateTime.Now.ToString("HH:mm:ss ffff"));
            result = new RTDConfigStruct();
            // This checks for a null or empty array, not an empty first field. An empty string
            // reply therefore continues into Split and sensor-type conversion.
            if (returnValue == null || returnValue.Length == 0)
                return false;
            var values = returnValue[0].Split(',').ToArray();
            result.RTDSensorTypes = ConverterRTDSensorType(values[0]);
            // The wire count is cast straight from the integer field without validation.
            result.OhmWires = (OhmWires)int.Parse(values[1]);
            // For ohm sensors the third field selects the range ("0" gives range 0, anything else
            // gives 1). Other sensors read a unit id from the third field and decimal digits from
            // the fourth.
            if (result.RTDSensorTypes == RTDSensorTypes.ohm)
            {
                result.OhmRanges = (OhmRanges)(values[2].Equals("0") ? 0 : 1);
            }
            else
            {
                result.RTDUnit = Domain.Unit.Parse(values[2].ICStringToInt32());
                result.DecimalDigits = values[3].ICStringToInt32();
            }
            return true;
        }

        private bool AnalyseSourceValue(string[] returnValue, out SourceStruct result)
        {
            result = new SourceStruct();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;

            // Reply layout: up to three comma-separated "value unitId" pairs. For example, "1.5
            // 3,2.0 4" fills OutputValue1 with 1.5 and unit id 3, and OutputValue2 with 2.0 and
            // unit id 4; a pair without a space throws on dataUnit[1].
            var values = returnValue[0].Split(',');
            var dataUnit = values[0].Split(' ');
            result.OutputValue1 = dataUnit[0].ICStringToDouble();
            result.OutputUnit1 = Domain.Unit.Parse(dataUnit[1].ICStringToInt32());
            // Parsing issues a second device query for the source channel, so each source reply
            // costs an extra round trip. A failed query leaves whatever Result holds.
            result.ChannelType = GetSourceChannel().Result;

            // Pairs beyond the third are ignored.
            if (values.Count() >= 2)
            {
                dataUnit = values[1].Split(' ');
                result.OutputValue2 = dataUnit[0].ICStringToDouble();
                result.OutputUnit2 = Domain.Unit.Parse(dataUnit[1].ICStringToInt32());
            }
            if (values.Count() >= 3)
            {
                dataUnit = values[2].Split(' ');
                result.OutputValue3 = dataUnit[0].ICStringToDouble();
                result.OutputUnit3 = Domain.Unit.Parse(dataUnit[1].ICStringToInt32());
            }
            // On a Pulse channel an unknown unit is swapped for one labelled PULSE that keeps the
            // same Value, so the display shows PULSE instead of an unknown unit.
            if (result.ChannelType == ChannelType.Pulse)
            {
                if (result.OutputUnit1 == Domain.Unit.unknown)
                    result.OutputUnit1 = new Selbera.Domain.Unit
                    {
                        Value = result.OutputUnit1.Value,
                        Symbol = "PULSE",
                        Display = "PULSE"
                    };
            }
            return true;
        }

        /// <summary>
        /// Parses the same field layout with the same steps as AnalyseTCConfig.
        /// </summary>
        private bool AnalyseTCValue(string[] returnValue, out TCConfigStruct result)
        {
            result = new TCConfigStruct();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',').ToArray();
            result.TCSensorTypes = ConverterTCSensorType(values[0]);
            result.TCUint = Domain.Unit.Parse(values[1].ICStringToInt32());
            if (result.TCSensorTypes != TCSensorTypes.pv)
            {
                result.DecimalDigits = values[2].ICStringToInt32();
                result.CJCType = values[3].Equals("0") ? CJCType.Internal : CJCType.UserSet;
                if (result.CJCType == CJCType.UserSet)
                {
                    result.CJCValue = values[4].ICStringToDouble();
                }
            }
            return true;
        }

        /// <summary>
        /// The RTD value reply differs from the config reply. It has no wire field: the second
        /// field is the unit id, and the third is either the ohm range or the decimal digits.
        /// </summary>
        private bool AnalyseRTDValue(string[] returnValue, out RTDConfigStruct result)
        {
            result = new RTDConfigStruct();
            if (string.IsNullOrEmpty(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',');
            result.RTDSensorTypes = ConverterRTDSensorType(values[0]);
            result.RTDUnit = Domain.Unit.Parse(values[1].ICStringToInt32());
            if (result.RTDSensorTypes == RTDSensorTypes.ohm)
            {
                result.OhmRanges = (OhmRanges)(values[2].Equals("0") ? 0 : 1);
            }
            else
            {
                result.DecimalDigits = values[2].ICStringToInt32();
            }
            return true;
        }
        #endregion 通道类型设置

        #region 基本功能
        /// <summary>
        /// 获取校验压力
        /// </summary>
        /// <returns></returns>
        private bool AnalysePressure(string[] returnValue, out PressureStruct result)
        {
            result = new PressureStruct();
            // Reply layout: value, unit id, pressure type name.
            if (string.IsNullOrWhiteSpace(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',');
            var unitID = values[1].ICStringToInt32();
            // Unit id 0 or -1 maps to CustomUnit; any other id goes through Unit.Parse. For
            // example, "12.5,-1,X" gives 12.5 in CustomUnit.
            var unit = unitID == -1 || unitID == 0 ? CustomUnit : Domain.Unit.Parse(unitID);
            result.Pressure = new Selbera.Domain.Mechanics.Pressure
            {
                Unit = unit,
                Value = values[0].ICStringToDouble()
            };
            // The TryParse result is ignored, so an unrecognised type name leaves PressureType at
            // its default value.
            Enum.TryParse(values[2], out result.PressureType);
            return true;
        }

        /// <summary>
        /// 获得SD卡上的-压力-快照文件信息
        /// </summary>
        private bool AnalyseSnapShotFilesInfo(string[] returnValue, out List<SnapShotFileInfo> result)
        {
            result = new List<SnapShotFileInfo>();
            if (string.IsNullOrWhiteSpace(returnValue[0]))
                return false;
            // Base64 text never contains commas, so splitting on commas separates the entries.
            // Each entry is decoded to UTF-8 JSON and deserialised.
            var values = returnValue[0].Split(',');
            var info = new SnapShotFileInfo();

            foreach (string val in values)
            {
                byte[] myByte = Convert.FromBase64String(val);
                var str = Encoding.UTF8.GetString(myByte);
                info = this.JsonStructToObject<SnapShotFileInfo>(str);
                // The name up to its first dot is split on underscores, and the second segment
                // must be exactly yyyyMMddHHmmss. There is no try block, so a name without that
                // segment throws and ends the whole parse.
                var list = info.Name.Split('.').FirstOrDefault().Split('_').ToList();
                // The parsed timestamp is stored back as text through DateTime.ToString, which
                // uses the current culture.
                info.Time = DateTime.ParseExact(list[1], "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture).ToString();
                result.Add(info);
            }
            return true;
        }

        /// <summary>
        /// 获得SD卡上的-数据记录-快照文件信息
        /// </summary>
        private bool AnalyseDataLoggerFilesInfo(string[] returnValue, out List<DataLoggerFileInfo> result)
        {
            result = new List<DataLoggerFileInfo>();

            if (string.IsNullOrWhiteSpace(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',');
            var info = new DataLoggerFileInfo();
            foreach (var val in values)
            {
                // Each entry is parsed inside its own try block. An entry that throws is dropped
                // and the loop continues, and the method returns true even if every entry was
                // dropped.
                try
                {
                    var myByte = Convert.FromBase64String(val);
                    var str = Encoding.UTF8.GetString(myByte);
                    info = this.JsonStructToObject<DataLoggerFileInfo>(str);
                    // The recorded date and time are combined, then moved back by TotalRecordNum ×
                    // DataRecordInterval seconds when both fields parse. For example, 120 records
                    // at 0.5 s moves the time back 60 s. The (int) cast truncates, so 3 records at
                    // 0.5 s moves it back only 1 s.
                    DateTime dtconverstartime = ConvertDateTime(info.UserConfig.Date, info.UserConfig.Time);
                    float interval;
                    long num;
                    if (DataConverter.ICStringToFloat(info.RecordConfig.DataRecordInterval, out interval) && long.TryParse(info.RecordConfig.TotalRecordNum, out num))  //若可转换成功
                    {
                        dtconverstartime -= new TimeSpan(0, 0, (int)(num * interval));
                    }
                    // The adjusted start is written back as a short-date string (current culture)
                    // and a time-of-day string, so callers see the shifted start, not the stored
                    // value.
                    info.UserConfig.Date = dtconverstartime.Date.ToShortDateString();
                    info.UserConfig.Time = dtconverstartime.TimeOfDay.ToString();
                    // The channel items are rewritten through CovertConfigItems before the entry
                    // is added.
                    info.ChannelConfig.ConfigItems = CovertConfigItems(info.ChannelConfig.ConfigItems);
                    result.Add(info);
                }
                catch
                {
                }
            }
            return true;
        }

        /// <summary>
        /// 获得SD卡上的-泄漏检查-快照文件信息
        /// </summary>
        private bool AnalyseLeakTestFilesInfo(string[] returnValue, out List<LeakTestFileInfo> result)
        {
            result = new List<LeakTestFileInfo>();
            if (string.IsNullOrWhiteSpace(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',');
            var info = new LeakTestFileInfo();
            foreach (var val in values)
            {
                // This uses the same Base64-to-JSON decoding as the other file lists, with no
                // post-processing and no try block, so one malformed entry throws out of the whole
                // parse.
                var myByte = Convert.FromBase64String(val);
                var str = Encoding.UTF8.GetString(myByte);
                info = this.JsonStructToObject<LeakTestFileInfo>(str);
                result.Add(info);
            }
            return true;
        }

        /// <summary>
        /// 获得SD卡上的-PSV-快照文件信息
        /// </summary>
        private bool AnalysePSVTestFilesInfo(string[] returnValue, out List<PSVTestFileInfo> result)
        {
            result = new List<PSVTestFileInfo>();

            if (string.IsNullOrWhiteSpace(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',');
            var info = new PSVTestFileInfo();
            foreach (var val in values)
            {
                // Uses the same decoding as the leak-test list; a malformed entry throws out of
                // the parse.
                var myByte = Convert.FromBase64String(val);
                var str = Encoding.UTF8.GetString(myByte);
                info = this.JsonStructToObject<PSVTestFileInfo>(str);
                result.Add(info);
            }
            return true;
        }

        /// <summary>
        /// 获得SD卡上的-衰减-快照文件信息
        /// </summary>
        private bool AnalyseATTTestFilesInfo(string[] returnValue, out List<ATTTestFileInfo> result)
        {
            result = new List<ATTTestFileInfo>();

            if (string.IsNullOrWhiteSpace(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',');
            var info = new ATTTestFileInfo();
            foreach (var val in values)
            {
                // Uses the same decoding as the leak-test list; a malformed entry throws out of
                // the parse.
                var myByte = Convert.FromBase64String(val);
                var str = Encoding.UTF8.GetString(myByte);
                info = this.JsonStructToObject<ATTTestFileInfo>(str);
                result.Add(info);
            }
            return true;
        }

        /// <summary>
        /// 获得SD卡上的-快检-快照文件信息
        /// </summary>
        private bool AnalyseQuickTestFilesInfo(string[] returnValue, out List<QuickTestFileInfo> result)
        {
            result = new List<QuickTestFileInfo>();

            if (string.IsNullOrWhiteSpace(returnValue[0]))
                return false;
            var values = returnValue[0].Split(',');
            var info = new QuickTestFileInfo();
            foreach (var val in values)
            {
                // Uses the same decoding as the leak-test list; a malformed entry throws out of
                // the parse.
                var myByte = Convert.FromBase64String(val);
                var str = Encoding.UTF8.GetString(myByte);
                info = this.JsonStructToObject<QuickTestFileInfo>(str);
                result.Add(info);
            }
            return true;
        }

        private bool AnalyseVersion(string[] returnValue, out iVersion result)
        {
            // result is set even when the prefix check fails. Returning false marks the version as
            // not belonging to a DPCEX device.
            result = iAnalyzer.CSTVersionToiVersion(returnValue[0]);
            if (isDPCEX(result.Prefix))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
