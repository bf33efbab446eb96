/*
 * Sends SCPI-style text commands to the instrument and parses the text replies into typed values.
 * The public methods each build one command string and pass it to OnExecute (for queries) or
 * OnExecuteCheckError (for settings), handing the reply parsing either to CommonAnalyze.Data or to
 * a private Analyse method. The private Analyse methods share one shape: they read only the first
 * element of the reply array, split it on commas, fill an out structure, and return false with a
 * default result when that element is empty. The file-list parsers treat each comma-separated item
 * as Base64-encoded UTF-8 JSON and deserialize it with JsonStructToObject. AnalyseSourceConfig and
 * AnalysePressureFromBase also read instance state while parsing: one issues a further device
 * query, the other uses CustomUnit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.DPCEX.Data.Enums;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Devices.PGC2.QuickTest;

namespace Selbera.Comm.Devices
{
    
    /// <summary>
    /// 仪器基类
    /// </summary>
    public partial class DPCEXBase : SCPI_ECHO_BaseDevice,
        // 版本
        IVersionReadable,
        IVersionStringReadable,
        // 仪器型号
        IDevTypeModifiable,
        // 序列号
        ISerialNumberModifiable,
        // 仪器GUID
        IDevGUIDModifiable,
        // 出厂日期
        IManufactureDateModifiable,
        // 系统时间
        ISystemDateTimeModifiable,
        // 键盘
        IKeyboardLockable,
        // 语言
        ILanguageModifiable,
        IRestartable,
        IShutDownable,
       
        // 测量阶段接口
        IPressureMeasurementReadable,
        IExternalPressureModuleSupportable,
        IMeasureItemChangable_mA,
        IMeasureItemChangable_V,
        IMeasureItemChangable_mV,
        IMeasureItemChangable_Hz,
        IMeasureItemChangable_OHM,
        IMeasureItemChangable_kOHM,
        IMeasureItemChangable_Switch,
        ISourceItemChangable_mAByExternalPower,
        ISourceItemChangable_mAByInnerPower,
        ISourceItemChangable_mV,
        ISourceItemChangable_V,
        ISourceItemChangable_Hz,
        ISourceItemChangable_OHM,
        ISourceItemChangable_kOHM,
        IMeasureValueReadable,
        IMeasureValueReadable_mA,
        IMeasureValueReadable_mV,
        IMeasureValueReadable_V,
        IMeasureValueReadable_Hz,
        IMeasureValueReadable_OHM,
        IMeasureValueReadable_kOHM,
        IMeasureValueReadable_Switch,
        ISourceValueModifiable,
        ISourceValueModifiable_mA,
        ISourceValueModifiable_mV,
        ISourceValueModifiable_V,
        ISourceValueModifiable_Hz,
        ISourceValueModifiable_OHM,
        ISourceValueModifiable_kOHM,

        // 控制接口
        I24VStateChangable
    {
        /// <summary>
        /// 获取气压板序列号
        /// </summary>
        /// <returns></returns>
        public string GetAtmosphSN()
        {
            // On a correct reply the board serial is also written into the SN property, replacing
            // whatever SN held before. A failed query returns an empty string, so callers cannot
            // tell a failure from an empty serial.
            string cmd = "DIAGnostic:ATM:SN?";
            var response = this.OnExecute(cmd);
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// 蓝牙连接状态 
        /// </summary>
        /// <returns>
        /// 0-->蓝牙未连接
        /// 1-->蓝牙已连接
        /// </returns>
        public iResponse<OpenCloseState> GetConnectStatus_BlueTooth()
        {
            string cmd = "SYSTem:BT:STAT?";
            // Parsing into OpenCloseState is left entirely to
            // CommonAnalyze.Data.GetBluetoothState, and the response is returned unchanged.
            var response = this.OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(Common.CommonAnalyze.Data.GetBluetoothState), cmd);
            return response;
        }

        /// <summary>
        /// 设置蓝牙开关状态
        /// </summary>
        /// <param name="state">蓝牙状态：开、关</param>
        /// <returns></returns>
        public iResponse SetBluetoothState(OpenCloseState state)
        {
            string cmd;
            // Only OpenCloseState.Open sends 1; every other enum value sends 0.
            if (state == OpenCloseState.Open)
                cmd = string.Format("SYSTem:BT:STAT {0}", 1);
            else
                cmd = string.Format("SYSTem:BT:STAT {0}", 0); 
            var response = this.OnExecuteCheckError(cmd);
            return response;
        }

        /// <summary>
        /// 设置蓝牙名称
        /// </summary>
        /// <returns></returns>
        public iResponse SetBluetoothName(string name)
        {
            // The name goes into the command verbatim, with no quoting or escaping, so any spaces
            // or commas in it become part of the command text.
            string cmd = string.Format("SYSTem:COMMunicate:BLUEtooth:NAMe {0}", name);
            var response = this.OnExecuteCheckError(cmd);
            return response;
        }

        /// <summary>
        /// 电源状态检查
        /// </summary>
        public iResponse<BatteryState> GetPowerStatus()
        {
            string cmd = "SYSTem:BATTery:CHARging?";
            // Converting the charging reply into a BatteryState is done by
            // CommonAnalyze.Data.GetPowerStatus.
            var response = this.OnExecute(new AnalyseReturnValueHandler<BatteryState>(Common.CommonAnalyze.Data.GetPowerStatus), cmd);
            return response;
        }

        /// <summary>
        /// 获取背光状态
        /// 0-->背光已关闭
        /// 1-->背光已打开
        /// </summary>
        public iResponse<OpenCloseState> GetBackLightState()
        {
            // The backlight query lives under the BATTery subsystem of the command tree, and the
            // set command below uses the same path.
            string cmd = "SYSTem:BATTery:Backlight?";
            var response = this.OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(Common.CommonAnalyze.Data.GetBackLightState), cmd);
            return response;
        }


        /// <summary>
        /// 设置背光状态
        ///  0-->关闭背光
        ///  1-->打开
        /// </summary>
        /// <returns></returns>
        public iResponse SetBackLightState(OpenCloseState state)
        {
            string cmd;
            // Open sends 1 and every other value sends 0, the same mapping as the Bluetooth
            // setter.
            if (state == OpenCloseState.Open)
                cmd = string.Format("SYSTem:BATTery:Backlight {0}", 1);
            else
                cmd = string.Format("SYSTem:BATTery:Backlight {0}", 0); 
            var response = this.OnExecuteCheckError(cmd);
            return response;
        }




        #region 分析接收到的消息

        #region 源

        /// <summary>
        /// Expects up to three comma-separated "value unitcode" pairs, e.g. "12.5 7,1000 9" gives
        /// OutputValue1 12.5 with Unit.Parse(7), OutputValue2 1000 with Unit.Parse(9), and leaves
        /// the third pair at its defaults.
        /// </summary>
        private bool AnalyseSourceConfig(string[] returnValue, out SourceStruct result)
        {
            result = new SourceStruct();
            // An empty first element returns false with a default SourceStruct; any later array
            // elements are never read.
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                var arr = returnValue[0].Split(',');
                // Each pair must contain a space, because temp[1] is read without a length check.
                var temp = arr[0].Split(' ');
                result.OutputValue1 = DataConverter.ICStringToDouble(temp[0], true);
                result.OutputUnit1 = Unit.Parse(DataConverter.ICStringToInt32(temp[1]));

                // Issues a further device query while parsing, and uses its Result without
                // checking whether that query succeeded.
                result.ChannelType = GetSourceChannel().Result;

                // The second and third pairs are optional, so a reply with only one pair still
                // parses.
                if (arr.Count() >= 2)
                {
                    temp = arr[1].Split(' ');
                    result.OutputValue2 = DataConverter.ICStringToDouble(temp[0], true);
                    result.OutputUnit2 = Unit.Parse(DataConverter.ICStringToInt32(temp[1]));
                }
                if (arr.Count() >= 3)
                {
                    temp = arr[2].Split(' ');
                    result.OutputValue3 = DataConverter.ICStringToDouble(temp[0], true);
                    result.OutputUnit3 = Unit.Parse(DataConverter.ICStringToInt32(temp[1]));
                }
                // For a pulse channel, an unknown first unit is replaced by a unit displaying
                // "PULSE" that keeps the original numeric Value.
                if (result.ChannelType == ChannelType.Pulse)
                {
                    if (result.OutputUnit1 == Unit.unknown)
                        result.OutputUnit1 = new Unit { Value = result.OutputUnit1.Value, Symbol = "PULSE", Display = "PULSE" };
                }
                return true;
            }
            return false;
        }

        #endregion

        #region TC

        /// <summary>
        /// 解析热电偶配置
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseTCConfigFromBase(string[] returnValue, out TCConfigStruct result)
        {
            // The reply is sensor type, unit code, then for thermocouple types decimal digits, a
            // CJC flag and, when the flag is high, a CJC value.
            result = new TCConfigStruct();
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                var values = returnValue[0].Split(',');
                result.TCSensorTypes = ConverterTCSensorType(values[0]);
                result.TCUint = Unit.Parse(DataConverter.ICStringToInt32(values[1]));
                // A non-thermocouple type stops after two fields, so a two-field reply is enough
                // in that case.
                if (result.TCSensorTypes != TCSensorTypes.非热电偶类型)
                {
                    result.DecimalDigits = DataConverter.ICStringToInt32(values[2]);
                    // Only the exact text "0" gives CJCType.Low; any other text gives High, and
                    // High requires a fifth field.
                    result.CJCType = values[3].Equals("0") ? CJCType.Low : CJCType.High;
                    if (result.CJCType == CJCType.High)
                    {
                        result.CJCValue = DataConverter.ICStringToDouble(values[4], true);
                    }
                }
                return true;
            }
            return false;
        }

        #endregion

        #region RTD

        /// <summary>
        /// 解析RTD配置
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseRTDConfigFromBase(string[] returnValue, out RTDConfigStruct result)
        {
            // The reply is sensor type, unit code, then one field whose meaning depends on the
            // type.
            result = new RTDConfigStruct();
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                var values = returnValue[0].Split(',');
                result.RTDSensorTypes = ConverterRTDSensorType(values[0]);
                result.RTDUnit = Unit.Parse(DataConverter.ICStringToInt32(values[1]));
                // For the ohm type the third field is a range flag: "0" casts to OhmRanges 0 and
                // any other text to 1.
                if (result.RTDSensorTypes == RTDSensorTypes.ohm)
                {
                    result.OhmRanges = (OhmRanges)(values[2].Equals("0") ? 0 : 1);
                }
                else
                {
                    // For every other RTD type the third field is the number of decimal digits.
                    result.DecimalDigits = DataConverter.ICStringToInt32(values[2]);
                }
                return true;
            }
            return false;
        }

        #endregion

        private bool AnalysePressureFromBase(string[] returnValue, out PressureStruct result)
        {
            result = new PressureStruct();
            // Uses IsNullOrWhiteSpace, so a blank reply also returns false, unlike the TC and RTD
            // parsers.
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                var values = returnValue[0].Split(',');
                var unitValue = DataConverter.ICStringToInt32(values[1]);
                // Unit codes -1 and 0 both select the instance's CustomUnit, e.g. "101.3,0,x"
                // yields 101.3 in CustomUnit. Any other code goes through Unit.Parse.
                var unit = (unitValue == -1 || unitValue == 0) ? this.CustomUnit : Unit.Parse(unitValue);
                result.Pressure = new Pressure()
                {
                    Unit = unit,
                    Value = DataConverter.ICStringToDouble(values[0], true)
                };
                // The TryParse result is ignored; on failure Enum.TryParse sets PressureType to
                // its default value and the method still returns true.
                Enum.TryParse(values[2], out result.PressureType);
                return true;
            }
            return false;
        }
        #region 文件接口
        // 快照文件
        private bool AnalyseSnapShotfile(string[] returnValue, out List<SnapShotFileInfo> result)
        {
            // Each comma-separated item is one Base64 string. An item that is not valid Base64
            // makes Convert.FromBase64String throw, which ends the whole parse.
            result = new List<SnapShotFileInfo>();
            if (!(string.IsNullOrWhiteSpace(returnValue[0])))
            {
                var files = returnValue[0].Split(',');
                SnapShotFileInfo info = new SnapShotFileInfo();
                foreach (var item in files)
                {
                    var file_bytes = Convert.FromBase64String(item);
                    var file_Json = Encoding.UTF8.GetString(file_bytes);
                    // info is replaced on each pass, so the instance created before the loop is
                    // never added.
                    info = this.JsonStructToObject<SnapShotFileInfo>(file_Json);
                    // The name is read up to its first dot and split on underscores. The second
                    // piece must be a 14-digit timestamp, as in "X_<14 digits>.ext", or ParseExact
                    // throws.
                    var parts = info.Name.Split('.').FirstOrDefault().Split('_').ToList();
                    // Time is stored as DateTime.ToString(), so its text format follows the
                    // current culture.
                    info.Time = DateTime.ParseExact(parts[1], "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture).ToString();
                    result.Add(info);
                }
                return true;
            }
            return false;
        }
        // 数据记录文件
        private bool AnalyseDataLoggerfile(string[] returnValue, out List<DataLoggerFileInfo> result)
        {
            // Same Base64 JSON decoding as snapshots, followed by rewriting the event date, event
            // time and channel items of each entry.
            result = new List<DataLoggerFileInfo>();
            if (!(string.IsNullOrWhiteSpace(returnValue[0])))
            {
                var files = returnValue[0].Split(',');
                DataLoggerFileInfo info = new DataLoggerFileInfo();
                foreach (var item in files)
                {
                    var file_bytes = Convert.FromBase64String(item);
                    var file_Json = Encoding.UTF8.GetString(file_bytes);
                    info = this.JsonStructToObject<DataLoggerFileInfo>(file_Json);
                    // ConvertDateTime merges the stored Date and Time strings into one value,
                    // which is then split again into separate date and time strings.
                    var eventdatetime = ConvertDateTime(info.UserConfig.Date, info.UserConfig.Time);
                    // ToShortDateString follows the current culture, while TimeOfDay.ToString()
                    // gives an hh:mm:ss style text.
                    info.UserConfig.Date = eventdatetime.Date.ToShortDateString();
                    info.UserConfig.Time = eventdatetime.TimeOfDay.ToString();
                    // The channel config items are replaced by the list CovertConfigItems returns.
                    info.ChannelConfig.ConfigItems = CovertConfigItems(info.ChannelConfig.ConfigItems);
                    result.Add(info);
                }
                return true;
            }
            return false;
        }

        // 渗漏测试文件
        private bool AnalyseLeakTestfile(string[] returnValue, out List<LeakTestFileInfo> result)
        {
            // Leak test entries are decoded and deserialized as-is, with no field post-processing.
            result = new List<LeakTestFileInfo>();
            if (!(string.IsNullOrWhiteSpace(returnValue[0])))
            {
                var files = returnValue[0].Split(',');
                LeakTestFileInfo info = new LeakTestFileInfo();
                foreach (var item in files)
                {
                    var file_bytes = Convert.FromBase64String(item);
                    var file_Json = Encoding.UTF8.GetString(file_bytes);
                    info = this.JsonStructToObject<LeakTestFileInfo>(file_Json);
                    result.Add(info);
                }
                return true;
            }
            return false;
        }

        // PSV测试文件
        private bool AnalysePSVTestfile(string[] returnValue, out List<PSVTestFileInfo> result)
        {
            // PSV test entries are decoded the same way as leak tests, with no field
            // post-processing.
            result = new List<PSVTestFileInfo>();
            if (!(string.IsNullOrWhiteSpace(returnValue[0])))
            {
                var files = returnValue[0].Split(',');
                PSVTestFileInfo info = new PSVTestFileInfo();
                foreach (var item in files)
                {
                    var file_bytes = Convert.FromBase64String(item);
                    var file_Json = Encoding.UTF8.GetString(file_bytes);
                    info = this.JsonStructToObject<PSVTestFileInfo>(file_Json);
                    result.Add(info);
                }
                return true;
            }
            return false;
        }

        // ATT测试文件
        private bool AnalyseATTTestfile(string[] returnValue, out List<ATTTestFileInfo> result)
        {
            // ATT test entries are decoded and deserialized without any field post-processing.
            result = new List<ATTTestFileInfo>();
            if (!(string.IsNullOrWhiteSpace(returnValue[0])))
            {
                var files = returnValue[0].Split(',');
                ATTTestFileInfo info = new ATTTestFileInfo();
                foreach (var item in files)
                {
                    var file_bytes = Convert.FromBase64String(item);
                    var file_Json = Encoding.UTF8.GetString(file_bytes);
                    info = this.JsonStructToObject<ATTTestFileInfo>(file_Json);
                    result.Add(info);
                }
                return true;
            }
            return false;
        }

        // 快速测试文件
        private bool AnalyseQuickTestfile(string[] returnValue, out List<QuickTestFileInfo> result)
        {
            // Quick test entries are decoded and deserialized without any field post-processing.
            result = new List<QuickTestFileInfo>();
            if (!(string.IsNullOrWhiteSpace(returnValue[0])))
            {
                var files = returnValue[0].Split(',');
                QuickTestFileInfo info = new QuickTestFileInfo();
                foreach (var item in files)
                {
                    var file_bytes = Convert.FromBase64String(item);
                    var file_Json = Encoding.UTF8.GetString(file_bytes);
                    info = this.JsonStructToObject<QuickTestFileInfo>(file_Json);
                    result.Add(info);
                }
                return true;
            }
            return false;
        }
        #endregion

        #region 新设备存在检查
        /// <summary>
        /// 分析新仪器检查返回的值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseIsExistNew(string[] returnValue, out bool result)
        {

            // `return result = false` assigns the out parameter and returns the same value,
            // keeping the two in step on every path.
            if (string.IsNullOrWhiteSpace(returnValue[0]))
                return result = false;
            // Gives true when the first reply element contains any entry of _ProductTags as a
            // substring, so a tag matches anywhere within a longer identification string.
            if (_ProductTags.Any(typeStr => returnValue[0].Contains(typeStr)))
            {
                return result = true;
            }
            return result = false;
        }
        #endregion
        #endregion
    }
}
