/*
 * Drives a pressure calibrator through text commands. Each method builds a command, either
 * SCPI-style such as PRESsure:UNIT? or a colon-separated module command such as 129:R:OVER, sends
 * it through the base device's execute helpers and returns a typed iResponse. Most queries pass
 * OnExecute a handler that reads the reply lines in returnValue, fills the out result and returns
 * whether parsing worked. Module commands run their own Execute and AnalyseResult retry loop.
 * Data-manager readers call GetFileDataLength and then GetFileData, decode Base64 and split the
 * text into a header row and data rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using System.Net;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;

using Selbera.Comm.Devices.PGC2;
using Selbera.Comm.Devices.PGC2.QuickTest;
using Selbera.Comm.Devices.PGC2.PSVTest;
using Selbera.Comm.Devices.PGC2.Data.Structs;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.HartProtocal;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;
using Selbera.IO.USB;
using Selbera.IO.USB.HID;
using Newtonsoft.Json;
using System.Linq;
using System.Globalization;
using HartProcessItem = Selbera.Comm.Devices.PGC2.HartProcessItem;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The class is Serializable. Every command relies on the line-feed terminator, UTF-8 encoding
    /// and retry settings that ConstructDefaultInfo applies in each constructor, so those defaults
    /// are in place before the first call.
    /// </summary>
    [Serializable()]
    public class PGC2Base : SCPI_ECHO_BaseDevice, IVersionReadable, IVersionStringReadable, ISerialNumberModifiable,
         IDevTypeModifiable, IKeyboardLockable, IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable,
         IPressureZeroable, IPressureTypeModifiable, IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_Switch,
         IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_V, IMeasureValueReadable_Switch, I24VStateChangable
    {
        /// <summary>
        /// Created lazily by FW_IPM and then reused for every later access. It is built over this
        /// device's CommInstance, so its traffic goes over the same link as this device's own
        /// commands.
        /// </summary>
        private DPSEXTradCalBase _IPM;
        /// <summary>
        /// Serves only as the lock object for the first creation of _IPM.
        /// </summary>
        private object _IPMLock = new object();

        /// <summary>
        /// Double-checked lazy creation. The unlocked null test avoids taking the lock once the
        /// object exists, and the second test inside the lock stops two threads that both saw null
        /// from each building an instance. The new object gets address 0x81 before the getter
        /// returns it.
        /// </summary>
        public DPSEXTradCalBase FW_IPM
        {
            get
            {
                if (_IPM == null)
                {
                    lock (_IPMLock)
                    {
                        if (_IPM == null)
                        {
                            _IPM = new DPSEXTradCalBase(this.CommInstance);
                            _IPM.Address = 0x81;
                        }
                    }
                }
                return _IPM;
            }
        }

        /// <summary>
        /// Reads a serial string with module command 133:R:OTYPE. The analysed reply is split on
        /// ':' and index 3, the fourth field, is returned. A reply with fewer than four fields ends
        /// the call at once with the current ErrorCode and is not retried.
        /// </summary>
        public iResponse<string> GetAtmosSensorSN()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            string WriteCmd = string.Format("133:R:OTYPE");
            int RetryNum = 0;
            while (true)
            {
                // Every attempt's raw result is added to Results, so the returned response carries
                // the whole exchange, failed attempts included.
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sversion = string.Empty;
                if (AnalyseResult(out sversion, out ErrorCode, result))
                {
                    string[] temps = sversion.Split(':');
                    if (temps.Length < 4)
                        return new iResponse<string>(Results, ErrorCode);
                    string sn = temps[3];
                    return new iResponse<string>(Results, sn);
                }
                // Post-increment, so each check uses the count from before this failure, and
                // RetryCount + 2 attempts are made in all. With the RetryCount of 0 set in
                // ConstructDefaultInfo, the first failure tests 0 > 0, moves on to 1 and sleeps
                // RetryTimeSpan. The second failure tests 1 > 0 and breaks, so the command is sent
                // at most twice.
                if (RetryNum++ > this.RetryCount)
                    break;
                // The pause is in milliseconds, because Thread.Sleep takes an int count of
                // milliseconds; the default RetryTimeSpan of 300 waits 300 ms between tries.
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// Reads a pressure with module command 133:R:MRMD. In the ':'-split reply, field 3 is the
        /// number and field 4 the unit symbol. A reply whose number or unit does not convert goes
        /// back round the retry loop like a failed exchange.
        /// </summary>
        public iResponse<Pressure> GetAtmosSensor()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            string WriteCmd = string.Format("133:R:MRMD");
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sversion = string.Empty;
                if (AnalyseResult(out sversion, out ErrorCode, result))
                {
                    string[] temps = sversion.Split(':');
                    string ss = temps[3];
                    if (temps.Length > 1)
                    {
                        double num = double.NaN;
                        Unit res = PressureUnit.unknown;
                        // Both conversions must succeed. Otherwise control falls through to the
                        // retry check, and after the last try the response carries the last
                        // ErrorCode from AnalyseResult.
                        if (iAnalyzer.ICStringToDouble(temps[3], out num) && PressureUnit.TryParse(temps[4], out res))
                        {
                            return new iResponse<Pressure>(Results, new Pressure(num, res));
                        }
                    }
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Pressure>(Results, ErrorCode);
        }

        /// <summary>
        /// Turns the online query into a plain pass/fail response. ON gives a response with no
        /// error, OFF gives Fault3003, and a failed query passes on its own error code. The raw
        /// exchange is kept in all three cases.
        /// </summary>
        public iResponse IsOnLine_IPM()
        {
            iResponse<OnOFFLineState> online = GetPressureModuleIsOnline();
            if (online.IsCorrect)
            {
                if (online.Result == OnOFFLineState.ON)
                    return new iResponse(online.Content);
                else
                    return new iResponse(online.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(online.Content, online.ErrorCode);
            }
        }
        #region 构造函数
        /// <summary>
        /// Each constructor hands its transport arguments to the base class and then applies the
        /// same defaults through ConstructDefaultInfo.
        /// </summary>
        public PGC2Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public PGC2Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public PGC2Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Opens a serial port by name alone, fixed at 9600 baud, 8 data bits, two stop bits and no
        /// parity. The three leading flags go to DefaultDeviceCommSettings unchanged.
        /// </summary>
        public PGC2Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// USB constructor that finds the device by vendor id, product id and location text;
        /// GetAllOnlineUSBDevices lists candidates using the static VID and PID.
        /// </summary>
        public PGC2Base(UInt16 vid, UInt16 pid, string location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        public PGC2Base(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an existing comm client. ConstructDefaultInfo then sets that client's encoding to
        /// UTF-8 and applies it, so the change also affects any other code sharing the same client.
        /// </summary>
        public PGC2Base(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Sets the defaults that every constructor relies on. Commands end in a line feed, and the
        /// default policy receives that postfix as its end-of-reply marker; the HART queries later
        /// copy this.Policy.Eof into their own longer policies. RetryCount 0 and RetryTimeSpan 300
        /// give the hand-written retry loops two tries with one 300 ms pause between them.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.Name = "PGC_A";
            this.SN = string.Empty;
            this.Tag = new object();
            this.CmdPostfixs = new char[] { (char)iStandardASCII.LF };
            // Default policy used when a method passes none. The arguments 1000, 100 and 1 are in
            // the same order as SendCMD's total wait, single-reply wait and try count.
            this.Policy = new iPolicy(1000, 100, 1, this.CmdPostfixs);
            this.RetryCount = 0;
            this.RetryTimeSpan = 300;
            // The encoding is changed on the Settings object and then pushed back through
            // SetCommSettings, so keep these two lines together and in this order.
            CommInstance.Settings.Encoding = System.Text.Encoding.UTF8;
            CommInstance.SetCommSettings(CommInstance.Settings);

            // Echo support is switched on here and again in Initialize. UpdateDataDownload turns
            // it off for a single call and then sets it back to true.
            IsSupportECHO = true;
        }
        #endregion

        #region 协议转化
        #region 基本命令
        /// <summary>
        /// IEEE 488.2 common command that clears the status registers. Success is judged by
        /// OnExecuteCheckError.
        /// </summary>
        public iResponse ClearRegister()
        {
            string WriteCmd = "*CLS";
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// IEEE 488.2 reset command, checked only for an error reply.
        /// </summary>
        public iResponse Reset()
        {
            string WriteCmd = "*RST";
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// Sends *IDN? but returns only a pass/fail iResponse. The identification text is not
        /// extracted here; GetDiagnosticIDN returns the serial text.
        /// </summary>
        public iResponse GetDeviceLogo()
        {
            string WriteCmd = "*IDN?";
            return OnExecuteCheckError(WriteCmd);
        }
        #endregion

        #region 压力命令
        /// <summary>
        /// 获取实时压力信息
        /// </summary>
        /// <returns>
        /// nowValue[0]:当前测量压力+':'+压力值+':'+压力单位+':'+压力类型名称（A：表压、D：差压、G：绝对压、S：反向差压、V：真空）
        /// nowValue[1]:大气压力+':'+压力值+':'+压力单位
        /// nowValue[2]:温度+':'+值+':'+单位
        /// nowValue[3]:电量+':'+值+':'+单位
        /// </returns>
        public iResponse<PressureStruct> GetPressureStruct()
        {
            // Each comma-separated item is tag:value:unitcode, and tag 1 has a fourth field for
            // the pressure type. For example, the item 1:12.5:3:G sets Pressure to 12.5 in
            // Unit.Parse(3) and PressureType to G. Tags 2, 3 and 4 fill the atmospheric pressure,
            // the temperature and the electrical reading, and any other tag is ignored.
            string WriteCmd = "Measure?";
            AnalyseReturnValueHandler<PressureStruct> analyseHandle = (string[] returnValue, out PressureStruct result) =>
            {
                result = new PressureStruct();
                // An empty first line fails the parse. Items missing from a non-empty reply leave
                // their fields at the default struct values, and the parse still succeeds.
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] nowValue = returnValue[0].Split(',');
                    foreach (String str in nowValue)
                    {
                        String[] tempStr = str.Split(':');
                        if (tempStr[0] == "1")
                        {
                            // In this reply the unit field is always read as an integer code,
                            // never as a symbol.
                            result.Pressure = new Pressure() { Value = tempStr[1].ICStringToDouble(), Unit = Unit.Parse(tempStr[2].ICStringToInt32()) };
                            // Enum.Parse accepts either a member name or its number. A letter that
                            // is not a PressureType member throws instead of failing the parse.
                            result.PressureType = (PressureType)Enum.Parse(typeof(PressureType), tempStr[3]);
                        }
                        if (tempStr[0] == "2")
                        {
                            result.AtmPressure = new Pressure() { Value = tempStr[1].ICStringToDouble(), Unit = Unit.Parse(tempStr[2].ICStringToInt32()) };
                        }
                        if (tempStr[0] == "3")
                        {
                            result.Temperature = new Domain.Thermology.Temperature() { Value = tempStr[1].ICStringToDouble(), Unit = Unit.Parse(tempStr[2].ICStringToInt32()) };
                        }
                        if (tempStr[0] == "4")
                        {
                            result.Electricity = new PhysicalQuantity() { Value = tempStr[1].ICStringToDouble(), Unit = Unit.Parse(tempStr[2].ICStringToInt32()) };
                        }
                    }
                    return true;
                }
                return false;
            };
            return OnExecute<PressureStruct>(analyseHandle, WriteCmd);
        }

        public iResponse<PressureStruct> GetPressureAndAtm()
        {
            // The reply is value, unit, pressure type, atmospheric value and atmospheric unit, all
            // separated by commas.
            string WriteCmd = "PRESsure? All";
            AnalyseReturnValueHandler<PressureStruct> analyseHandle = (string[] returnValue, out PressureStruct result) =>
            {
                result = new PressureStruct();
                string[] nowValue = returnValue[0].Split(',');
                if (nowValue.Length > 1)
                {
                    // If the unit field contains any digit it is read as a numeric unit code
                    // through Unit.Parse(int); otherwise it is treated as a letter symbol through
                    // Unit.Parse(string).
                    Regex r = new Regex(@"\d");
                    if (r.IsMatch(nowValue[1]))
                    {
                        int iu = nowValue[1].ICStringToInt32();
                        result.Pressure = new Pressure(nowValue[0].ICStringToDouble(), Unit.Parse(iu));
                    }
                    else
                    {
                        result.Pressure = new Pressure(nowValue[0].ICStringToDouble(), Unit.Parse(nowValue[1]));
                    }
                    // The pressure type comes from field 2 by name or number, through Enum.Parse
                    // as in GetPressureStruct.
                    result.PressureType = (PressureType)Enum.Parse(typeof(PressureType), nowValue[2]);
                    // The atmospheric unit in field 4 is always parsed as a symbol, without the
                    // digit test used for field 1.
                    result.AtmPressure = new Pressure(nowValue[3].ICStringToDouble(), Unit.Parse(nowValue[4]));
                    return true;
                }
                return false;
            };
            return OnExecute<PressureStruct>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 获取压力单位
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            string WriteCmd = "PRESsure:UNIT?";     //返回值有单位的符号
            AnalyseReturnValueHandler<Unit> analyseHandle = (string[] returnValue, out Unit result) =>
                {
                    result = Unit.unknown;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        // Same digit test as GetPressureAndAtm. Any digit in the reply selects the
                        // numeric-code overload of Unit.Parse; otherwise the text is parsed as a
                        // symbol.
                        Regex r = new Regex(@"\d");
                        if (r.IsMatch(returnValue[0]))
                        {
                            int iu = returnValue[0].ICStringToInt32();
                            result = (Unit)Unit.Parse(iu);
                        }
                        else
                        {
                            result = Unit.Parse(returnValue[0]);
                        }
                        return true;
                    }
                    return false;
                };
            return OnExecute(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 设置单位
        /// </summary>
        /// <param name="unit">单位类型</param>
        public iResponse SetPressureUnit(Unit unit)
        {
            // Sends the unit's Symbol text, not the numeric code that some replies carry.
            string WriteCmd = string.Format("PRESsure:UNIT {0}", unit.Symbol);
            return OnExecuteCheckError(WriteCmd);
        }
        /// <summary>
        /// 查询当前测量模块的压力类型
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureType> GetPressureType()
        {
            string WriteCmd = "PRESsure:PTYPe?";
            AnalyseReturnValueHandler<PressureType> analyseHandle = (string[] returnValue, out PressureType result) =>
                {
                    // G is only a placeholder. It is returned together with a false parse result
                    // when the reply is empty.
                    result = PressureType.G;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = (PressureType)Enum.Parse(typeof(PressureType), returnValue[0]);
                        return true;
                    }
                    return false;
                };
            return OnExecute<PressureType>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 切换压力类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetPressureType(PressureType type)
        {
            // Writing goes through a DIAGnostic command while reading uses PRESsure:PTYPe?. The
            // type is sent by its enum name, for example G.
            string WriteCmd = string.Format("DIAGnostic:PTYPe {0}", type.ToString());
            return OnExecuteCheckError(WriteCmd);
        }
        /// <summary>
        /// 获取测量模块是否在线（在线返回1 离线返回0）
        /// </summary>
        /// <returns></returns>
        public iResponse<OnOFFLineState> GetPressureModuleIsOnline()
        {
            string WriteCmd = "PRESsure:ONLine?";
            AnalyseReturnValueHandler<OnOFFLineState> analyseHandle = (string[] returnValue, out OnOFFLineState result) =>
                {
                    // OFF is a placeholder; it is returned with a false parse result when the
                    // reply is blank.
                    result = OnOFFLineState.OFF;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        // Only the exact text 1 means online. Any other non-blank reply, such as 0
                        // or ON, reads as OFF and still counts as a successful parse.
                        result = returnValue[0].Equals("1") ? OnOFFLineState.ON : OnOFFLineState.OFF;
                        return true;
                    }
                    return false;
                };
            return OnExecute<OnOFFLineState>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 查询压力范围
        /// </summary>
        /// <param name="isSymbol">
        /// true 返回值包含符号
        /// false 返回值不包含符号
        /// </param>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange(bool isSymbol = true)
        {
            string WriteCmd = isSymbol ? "PRESsure:RANGe? 1" : "PRESsure:RANGe? 0";
            AnalyseReturnValueHandler<PressureRange> analyseHandle = (string[] returnValue, out PressureRange result) =>
                {
                    result = new PressureRange();
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        string[] nowValue = returnValue[0].Split(',');
                        // The reply is lower,upper,unit. Unlike the other parsers here, the whole
                        // unit field must be digits to count as a numeric code, so a symbol that
                        // happens to contain a digit still goes through Unit.Parse(string). For
                        // example 0,100,3 becomes a range of 0 to 100 in Unit.Parse(3).
                        Regex r = new Regex(@"^\d+$");
                        if (r.IsMatch(nowValue[2]))
                        {
                            int iu = nowValue[2].ICStringToInt32();
                            result = new PressureRange(nowValue[0].ICStringToDouble(), nowValue[1].ICStringToDouble(), Unit.Parse(iu));
                        }
                        else
                        {
                            result = new PressureRange(nowValue[0].ICStringToDouble(), nowValue[1].ICStringToDouble(), Unit.Parse(nowValue[2]));
                        }
                        return true;
                    }
                    return false;
                };
            return OnExecute<PressureRange>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 壓力清零
        /// </summary>
        /// <returns></returns>
        public iResponse PressureZero()
        {
            // Zeroes the pressure reading; success is judged only by OnExecuteCheckError.
            string WriteCmd = "PRESsure:ZERO";
            return OnExecuteCheckError(WriteCmd);
        }
        /// <summary>
        /// 压力模块分辨率
        /// </summary>
        /// <returns>返回的是压力模块的有效位数（3,4,5）</returns>
        public iResponse<PressureResolution> GetPressureModuleResolution()
        {
            // The reply is parsed as a PressureResolution name or number.
            string WriteCmd = "PRESsure:RESolution?";
            AnalyseReturnValueHandler<PressureResolution> analyseHandle = (string[] returnValue, out PressureResolution result) =>
                {
                    result = PressureResolution.Three;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        // Enum.Parse maps 3, 4 or 5 to the matching member. Another number still
                        // converts without error, to an unnamed value, while a word that is not a
                        // member name throws.
                        result = (PressureResolution)Enum.Parse(typeof(PressureResolution), returnValue[0]);
                        return true;
                    }
                    return false;
                };
            return OnExecute<PressureResolution>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 设置测量模块压力的有效位数
        /// </summary>
        /// <param name="resolution">3,4,5</param>
        public iResponse SetPressureModuleResolution(PressureResolution resolution)
        {
            // The number 3, 4 or 5 is sent, not the member name.
            string WriteCmd = string.Format("PRESsure:RESolution {0}", (int)resolution);
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// 查询压力滤波器开关状态
        /// </summary>
        /// <returns>返回０为关　反之为开</returns>
        public iResponse<OpenCloseState>  GetPressureFilterIsEnable()
        {
            string WriteCmd = "PRESsure:FILTer:ENABle?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (string[] returnValue, out OpenCloseState result) =>
                {
                    // (OpenCloseState)(-1) is a value outside the named states. It stays in place,
                    // with a false result, when the reply is blank; the other OpenCloseState
                    // readers below use the same marker.
                    result = (OpenCloseState)(-1);
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        // Only an exact 1 means Open; every other non-blank reply reads as Close.
                        result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;
                    }
                    return false;
                };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// This overload, which takes an OpenCloseState, writes the pressure filter switch. Open
        /// sends 1 and any other state sends 0.
        /// </summary>
        public iResponse SetPressureModuleResolution(OpenCloseState state)
        {
            int sw = state == OpenCloseState.Open ? 1 : 0;
            string WriteCmd = string.Format("PRESsure:FILTer:ENABle {0}", sw);
            return OnExecuteCheckError(WriteCmd);
        }
        #endregion

        #region 电模块功能实现
        public iResponse<MeasureStruct> GetElectricityMeasure(bool isCal = false)
        {
            // With isCal the device is asked for the CAL form, whose reply carries four
            // calibration fields after the item, value and unit.
            string WriteCmd = isCal ? "ELECtricity:MEASure? CAL" : "ELECtricity:MEASure?";
            AnalyseReturnValueHandler<MeasureStruct> analyseHandle = (string[] returnValue, out MeasureStruct result) =>
                {
                    result = new MeasureStruct();
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        var v = returnValue[0].Split(',').ToArray();
                        result.IsCal = isCal;
                        result.MeasureItem = (MeasureItem)v[0].ICStringToInt32();
                        result.MeasureValue = v[1].ICStringToDouble();
                        result.MeasureUnit = Unit.Parse(v[2]);
                        // The extra fields are read only when CAL was requested and the reply has
                        // more than three fields. A plain measurement leaves them at zero.
                        if (result.IsCal && v.Length > 3)
                        {
                            result.SingleCorrect = v[3].ICStringToDouble();
                            result.MultipleCorrect = v[4].ICStringToDouble();
                            result.LinearCorrect = v[5].ICStringToDouble();
                            result.OriginalValue = v[6].ICStringToDouble();
                        }
                        return true;
                    }
                    return false;
                };
            return OnExecute<MeasureStruct>(analyseHandle, WriteCmd);
        }

        public iResponse<MeasureStruct> GetElectricityFunction()
        {
            string WriteCmd = "ELECtricity:FUNCtion?";
            AnalyseReturnValueHandler<MeasureStruct> analyseHandle = (string[] returnValue, out MeasureStruct result) =>
                {
                    result = new MeasureStruct();
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        var v = returnValue[0].Split(',').ToArray();
                        // Field 0 is the MeasureItem number (0 for I, 1 for V, 2 for T). Field 1,
                        // when present, is the SwitchGear number (0 for mA, 1 for V).
                        result.MeasureItem = (MeasureItem)v[0].ICStringToInt32();
                        if (v.Length > 1)
                        {
                            result.SwitchGear = (SwitchGear)v[1].ICStringToInt32();
                        }
                        return true;
                    }
                    return false;
                };
            return OnExecute<MeasureStruct>(analyseHandle, WriteCmd);
        }

        public iResponse SetElectricityFunction(MeasureStruct measureStruct)
        {
            // Only the switch item T carries a gear. For example, T with gear V sends
            // ELECtricity:FUNCtion 2,1, while V alone sends ELECtricity:FUNCtion 1.
            string WriteCmd = measureStruct.MeasureItem == MeasureItem.T ? string.Format("ELECtricity:FUNCtion {0},{1}", (int)measureStruct.MeasureItem, (int)measureStruct.SwitchGear) : string.Format("ELECtricity:FUNCtion {0}", (int)measureStruct.MeasureItem);
            // Sent through SetCommand, which makes one short try and does not check the reply for
            // errors.
            return SetCommand(WriteCmd);
        }

        public iResponse<OpenCloseState> GetElectricity24VEnable()
        {
            string WriteCmd = "ELECtricity:24VENable?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (string[] returnValue, out OpenCloseState result) =>
                {
                    result = (OpenCloseState)(-1);
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;
                    }
                    return false;
                };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        public iResponse Set24VState(OpenCloseState state)
        {
            // Open sends 1 and any other state sends 0. Success is judged by OnExecuteCheckError.
            string WriteCmd = state == OpenCloseState.Open ? "ELECtricity:24VENable 1" : "ELECtricity:24VENable 0";
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// ELECtricity:ZERO and ELECtricity:CZERo are separate device commands. Both are checked
        /// only for an error reply.
        /// </summary>
        public iResponse SetElectricityZero()
        {
            string WriteCmd = "ELECtricity:ZERO";
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse SetElectricityCZero()
        {
            string WriteCmd = "ELECtricity:CZERo";
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse GetElectricitySwitchActions()
        {
            // Returns only pass/fail. The switch action data in the reply is not parsed here.
            string WriteCmd = "ELECtricity:SWITch:ACTIons?";
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse<OpenCloseState> GetElectricityFilterEnable()
        {
            string WriteCmd = "ELECtricity:FILTer:ENABle?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (string[] returnValue, out OpenCloseState result) =>
                {
                    result = (OpenCloseState)(-1);
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;
                    }
                    return false;
                };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        public iResponse SetElectricityFilterEnable(OpenCloseState state)
        {
            // Same 1/0 mapping as the other enable setters.
            int sw = state == OpenCloseState.Open ? 1 : 0;
            string WriteCmd = string.Format("ELECtricity:FILTer:ENABle {0}", sw);
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse<FilterStruct> GetElectricityFilter()
        {
            string WriteCmd = "ELECtricity:FILTer?";
            AnalyseReturnValueHandler<FilterStruct> analyseHandle = (string[] returnValue, out FilterStruct result) =>
                {
                    result = new FilterStruct();
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        var v = returnValue[0].Split(',').ToArray();
                        // A first field of 1 gives FIRST_ORDER. Any other value gives the number
                        // 0, which is neither enum member, and so takes the window branch below.
                        result.FilterMode = (FilterMode)(v[0].Equals("1") ? 1 : 0);
                        if (result.FilterMode == FilterMode.FIRST_ORDER)
                        {
                            // First-order mode carries one coefficient, in field 1.
                            result.FilterCoefficient = v[1].ICStringToDouble();
                        }
                        else
                        {
                            // Window mode carries the extremum count in field 1 and the window
                            // size in field 2.
                            result.RemoveExtremumLogarithm = v[1].ICStringToDouble();
                            result.FilterWindowSize = v[2].ICStringToDouble();
                        }
                        return true;
                    }
                    return false;
                };
            return OnExecute<FilterStruct>(analyseHandle, WriteCmd);
        }

        public iResponse SetElectricityFilter(FilterStruct filterStruct)
        {
            string WriteCmd;
            // First order sends 1, as GetElectricityFilter reads it, with one coefficient; the
            // window mode sends 0 with the extremum count and the window size.
            if (filterStruct.FilterMode == FilterMode.FIRST_ORDER)
            {
                WriteCmd = string.Format("ELECtricity:FILTer 1,{0}", filterStruct.FilterCoefficient);
                return OnExecuteCheckError(WriteCmd);
            }
            else
            {
                WriteCmd = string.Format("ELECtricity:FILTer 0,{0},{1}", filterStruct.RemoveExtremumLogarithm, filterStruct.FilterWindowSize);
                return OnExecuteCheckError(WriteCmd);
            }
        }

        public iResponse<OpenCloseState> GetElectricityScaleEnable()
        {
            string WriteCmd = "ELECtricity:SCALe:ENABle?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (string[] returnValue, out OpenCloseState result) =>
                {
                    result = (OpenCloseState)(-1);
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;
                    }
                    return false;
                };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        public iResponse SetElectricityScaleEnable(OpenCloseState state)
        {
            int sw = state == OpenCloseState.Open ? 1 : 0;
            string WriteCmd = string.Format("ELECtricity:SCALe:ENABle {0}", sw);
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse<ScaleStruct> GetElectricityScale()
        {
            string WriteCmd = "ELECtricity:SCALe?";
            AnalyseReturnValueHandler<ScaleStruct> analyseHandle = (string[] returnValue, out ScaleStruct result) =>
                {
                    result = new ScaleStruct();
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        var v = returnValue[0].Split(',').ToArray();
                        // The reply is function code, input lower, input upper, output lower,
                        // output upper and digits. OutputUnit is not read from the reply and keeps
                        // its default value.
                        result.ScaleFunction = (ScaleFunction)v[0].ICStringToInt32();
                        result.InputLower = v[1].ICStringToDouble();
                        result.InputUpper = v[2].ICStringToDouble();
                        result.OutputLower = v[3].ICStringToDouble();
                        result.OutputUpper = v[4].ICStringToDouble();
                        // The digit count is read with ICStringToInt32, so field 5 is expected to
                        // be a whole number.
                        result.OutputDigits = v[5].ICStringToInt32();
                        return true;
                    }
                    return false;
                };
            return OnExecute<ScaleStruct>(analyseHandle, WriteCmd);
        }

        public iResponse SetElectricityScale(ScaleStruct scaleStruct)
        {
            // The command is built in two halves. The full order is function number, input lower,
            // input upper, output lower, output upper, output unit symbol, output digits. For
            // example, LINEAR from 4 to 20 mapped onto 0 to 100 with 2 digits sends
            // ELECtricity:SCALe 1,4,20,0,100,<symbol>,2. The doubles are formatted by
            // string.Format in the current culture.
            string WriteCmd = string.Format("ELECtricity:SCALe {0},{1},{2},", (int)scaleStruct.ScaleFunction, scaleStruct.InputLower, scaleStruct.InputUpper) + string.Format("{0},{1},{2},{3}", scaleStruct.OutputLower, scaleStruct.OutputUpper, scaleStruct.OutputUnit.Symbol, scaleStruct.OutputDigits);
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// Parses the reply into an OpenCloseState but is declared as plain iResponse, so callers
        /// get only pass/fail.
        /// </summary>
        public iResponse GetElectricityMinMaxEnable()
        {
            string WriteCmd = "ELECtricity:MINMax:ENABle?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (string[] returnValue, out OpenCloseState result) =>
                {
                    result = (OpenCloseState)(-1);
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;
                    }
                    return false;
                };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        public iResponse SetElectricityMinMaxEnable(OpenCloseState state)
        {
            int sw = state == OpenCloseState.Open ? 1 : 0;
            // Same 1/0 mapping as the other enable setters.
            string WriteCmd = string.Format("ELECtricity:MINMax:ENABle {0}", sw);
            return OnExecuteCheckError(WriteCmd);
        }
        #endregion

        #region 系统命令 状态切换命令
        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <returns>
        /// versionValue[0]主版本
        /// versionValue[1]副版本
        /// versionValue[2]日期
        /// </returns>
        public iResponse<iVersion> GetiVersion(VersionType versionType)
        {
            // Underscores in the VersionType name become colons inside the quoted argument. For
            // example, OS_FIRMware is sent as "OS:FIRMware".
            string WriteCmd = string.Format("SYSTem:VERSion? \"{0}\"", versionType.ToString().Replace('_', ':'));
            AnalyseReturnValueHandler<iVersion> analyseHandle = (string[] returnValue, out iVersion result) =>
                {
                    // The whole first reply line goes to iAnalyzer.CSTVersionToiVersion, and the
                    // handler always reports success.
                    result = iAnalyzer.CSTVersionToiVersion(returnValue[0]);
                    return true;
                };
            return OnExecute<iVersion>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <returns>
        /// versionValue[0]主版本
        /// versionValue[1]副版本
        /// versionValue[2]日期
        /// </returns>
        public iResponse<string> GetVersion(VersionType versionType)
        {
            // Same command as GetiVersion, returning the reply text unparsed. IsExist uses this
            // form.
            string WriteCmd = String.Format("SYSTem:VERSion? \"{0}\"", versionType.ToString().Replace('_', ':'));
            return OnExecute(WriteCmd);
        }

        /// <summary>
        /// 获取系统日期及时间
        /// </summary>
        /// <returns>
        /// GetSystemDTValue1[0]系统日期
        /// GetSystemDTValue1[1]系统时间
        /// </returns>
        public iResponse<DateTime> GetSystemDateTime()
        {
            string WriteCmd = "SYSTem:DATE?";
            string WriteCmd1 = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> analyseHandle = (string[] returnValue, out DateTime result) =>
                {
                    // Two commands are sent, so returnValue holds the date reply and then the time
                    // reply. Y,M,D and h,m,s become Y/M/D h:m:s before DateTime.TryParse, which
                    // reads the text in the current culture.
                    string strDT = returnValue[0].Replace(",", "/") + " " + returnValue[1].Replace(",", ":");
                    result = DateTime.MinValue;
                    if (DateTime.TryParse(strDT, out result))
                        return true;
                    else
                        return false;
                };
            // The count argument matches the number of commands passed; GetHartDeviceOutputInfo
            // passes 5 with five commands.
            return OnExecute(analyseHandle, 2, WriteCmd, WriteCmd1);
        }

        /// <summary>
        /// 获取设备日期
        /// </summary>
        /// <returns>返回值例如:2019,04,02</returns>
        public iResponse<DateTime> GetSystemDate()
        {
            string WriteCmd = "SYSTem:DATE?";
            AnalyseReturnValueHandler<DateTime> analyseHandle = (string[] returnValue, out DateTime result) =>
            {
                // DateTime.TryParse writes result even when it fails, so UtcNow survives only for
                // an empty reply, where the handler returns false.
                result = DateTime.UtcNow;
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    string strDate = returnValue[0].Replace(",", "/");
                    return DateTime.TryParse(strDate, out result);
                }
                return false;
            };
            // The date and time calls use a longer policy, 3000, 300 and 3, in the same order as
            // SendCMD's total wait, single-reply wait and try count.
            return OnExecute<DateTime>(analyseHandle, new iPolicy(3000, 300, 3), WriteCmd);
        }

        /// <summary>
        /// 设置设备日期
        /// </summary>
        /// <param name="dateTime">日期</param>
        public iResponse SetSystemDate(DateTime dateTime)
        {
            // Year, month and day are sent as plain integers without padding, so day 9 of month 4
            // goes out as 4,9.
            string WriteCmd = string.Format("SYSTem:DATE {0},{1},{2}", dateTime.Year, dateTime.Month, dateTime.Day);
            return OnExecuteCheckError(new iPolicy(3000, 300, 3), WriteCmd);
        }

        /// <summary>
        /// 获取设备时间  GetSystemDateTimeValue
        /// </summary>
        /// <returns>返回信息格式:2019,04,02  10:21:33</returns>
        public iResponse<DateTime> GetSystemTime()
        {
            string WriteCmd = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> analyseHandle = (string[] returnValue, out DateTime result) =>
            {
                result = DateTime.UtcNow;
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    // Commas become colons, so h,m,s parses as a time of day. DateTime.TryParse
                    // attaches the current date to a time-only string.
                    string strDate = returnValue[0].Replace(",", ":");
                    return DateTime.TryParse(strDate, out result);
                }
                return false;
            };
            return OnExecute<DateTime>(analyseHandle, new iPolicy(3000, 300, 3), WriteCmd);
        }

        /// <summary>
        /// 设置设备时间
        /// </summary>
        /// <param name="dateTime">时间</param>
        public iResponse SetSystemTime(DateTime dateTime)
        {
            // The hour comes from DateTime.Hour, so it is always sent on the 24-hour scale,
            // whatever format the device displays.
            string WriteCmd = string.Format("SYSTem:TIME {0},{1},{2}", dateTime.Hour, dateTime.Minute, dateTime.Second);
            return OnExecuteCheckError(new iPolicy(3000, 300, 3), WriteCmd);
        }
        /// <summary>
        /// 设置系统时间的格式
        /// </summary>
        /// <param name="is24hour">24小时开关，＝１，２４小时，反之为１２小时</param>
        /// <param name="UTCnum">时区</param>
        /// <returns></returns>
        public iResponse SetSystemTimeFormat(bool is24hour, int UTCnum)
        {
            // Convert.ToInt32 turns the flag into 1 for the 24-hour format and 0 for 12-hour;
            // UTCnum is sent as the time-zone number.
            string WriteCmd = string.Format("SYSTem:TIME:FORMat {0},{1}", Convert.ToInt32(is24hour), UTCnum);
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// 获取锁屏状态
        /// </summary>
        /// <returns>
        /// Open:开机  Close:关机
        /// </returns>
        public iResponse<OpenCloseState> GetLockScreenState()
        {
            // Screen lock and keyboard lock share SYSTem:LOCK? and SYSTem:LOCK, so this method and
            // GetKeyboardState send the same query.
            string WriteCmd = "SYSTem:LOCK?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (string[] returnValue, out OpenCloseState result) =>
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    // Uses Contains rather than Equals, so any reply with a 1 in it, such as 10,
                    // counts as Open.
                    result = returnValue[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                else
                {
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 设置锁屏状态
        /// </summary>
        /// <param name="state">开机：(OpenCloseState)1 关闭：(OpenCloseState)0</param>
        /// <returns></returns>
        public iResponse SetLockScreenState(OpenCloseState state)
        {
            // The state is sent as its number. One short Execute is made and its result is wrapped
            // without an error check, so a failed write still returns a response built from that
            // one result.
            string WriteCmd = string.Format("SYSTem:LOCK {0}", (int)state);
            // Policy 100, 10, 1 is the short single-try form used by the unchecked setters
            // throughout this class.
            var result = Execute(new iPolicy(100, 10,1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获取按键状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetKeyboardState()
        {
            string WriteCmd = "SYSTem:LOCK?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (string[] returnValue, out OpenCloseState result) =>
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    result = returnValue[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                else
                {
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 设置锁定按键状态
        /// </summary>
        /// <param name="state">开机：(OpenCloseState)1 关闭：(OpenCloseState)0</param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Same command as SetLockScreenState. Locking the keyboard and locking the screen
            // change one device setting.
            string WriteCmd = string.Format("SYSTem:LOCK {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获取电池是否在线
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBatteryOnline()
        {
            string WriteCmd = "SYSTem:BATTery:ONLIne?";
            AnalyseReturnValueHandler<string> analyseHandle = (string[] returnValue, out string result) =>
            {
                // A null array fails the parse; otherwise a non-empty first line is returned as
                // raw text.
                if (returnValue != null && returnValue[0].Length > 0)
                {
                    result = returnValue[0];
                    return true;
                }
                else
                {
                    result = "";
                    return false;
                }
            };
            return OnExecute<string>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 电池是否正在充电
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBatteryStatus()
        {
            string WriteCmd = "SYSTem:BATTery:STATus?";
            AnalyseReturnValueHandler<string> analyseHandle = (string[] returnValue, out string result) =>
            {
                // Same raw-text rule as GetBatteryOnline.
                if (returnValue != null && returnValue[0].Length > 0)
                {
                    result = returnValue[0];
                    return true;
                }
                else
                {
                    result = "";
                    return false;
                }
            };
            return OnExecute(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 获取电池信息
        /// </summary>
        /// <returns>
        /// 当前电量
        /// 总电量
        /// 电压
        /// 电流
        /// </returns>
        public iResponse<BatteryInformation> GetBatteryInfo()
        {
            string WriteCmd = "SYSTem:BATTery:INFOmation?";
            AnalyseReturnValueHandler<BatteryInformation> analyseHandle = (string[] returnValue, out BatteryInformation result) =>
            {
                result = new BatteryInformation();
                if (returnValue != null && returnValue[0].Length > 0)
                {
                    // At least four comma fields are needed: current energy, total energy, voltage
                    // and current. A shorter reply fails the parse.
                    string[] info = returnValue[0].Split(',');
                    if (info.Length < 4)
                    {
                        return false;
                    }
                    string currentEnergy = info[0].Trim();
                    string totalEnergy = info[1].Trim();
                    // Takes the leading digits plus an optional dot and exactly two decimals,
                    // dropping any trailing unit text, so 12.34V yields 12.34.
                    Regex regex = new Regex("(^(\\d*(\\.\\d{2})?){1})");
                    result.CurrentEnergy = double.Parse(regex.Match(currentEnergy).Value);
                    result.TotalEnergy = double.Parse(regex.Match(totalEnergy).Value);
                    // The voltage is always given the unit V, whatever suffix the reply carried.
                    result.Voltage = new Domain.Electricity.Voltage() { Value = double.Parse(regex.Match(info[2].Trim()).Value), Unit = Unit.Parse("V") };
                    // The current drops its last two characters as a unit suffix, so 120mA becomes
                    // 120.
                    result.Current = double.Parse(info[3].Trim().Substring(0, info[3].Trim().Length - 2));
                    return true;
                }
                else
                {
                    return false;
                }
            };
            return OnExecute<BatteryInformation>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// PGC-2Plus 的数据
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public iResponse<int> GetFileCount(DataManagerType dataType)
        {
            // DataManagerType is formatted by member name, as in every DATamanager command below.
            string WriteCmd = string.Format("DATamanager:COUNt? {0}", dataType);
            AnalyseReturnValueHandler<int> analyseHandle = (string[] returnValue, out int result) =>
             {
                 result = 0;
                 if (!string.IsNullOrEmpty(returnValue[0]))
                 {
                     // The count is read with ICStringToInt32 from the first reply line.
                     result = returnValue[0].ICStringToInt32();
                     return true;
                 }
                 else
                 {
                     return false;
                 }
             };
            return OnExecute<int>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// PGC-2Plus 的数据
        /// </summary>
        /// <param name="readFileStart"> 读取起始索引 </param>
        /// <param name="readFileCount"> 读取文件数量</param>
        /// <returns></returns>
        public iResponse<string> GetFileInfo(DataManagerType managerType, int readFileStart, int readFileCount)
        {
            // Only the first comma-separated field of the reply is returned. GetDataLoggerInfos
            // and GetLeakTestInfos send the same command and decode every record.
            string WriteCmd = string.Format("DATamanager:INFo? {0},{1},{2}", managerType, readFileStart, readFileCount);
            AnalyseReturnValueHandler<string> analyseHandle = (string[] returnValue, out string result) =>
            {
                 result = string.Empty;
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    string[] temps = returnValue[0].Split(',');
                    result = temps[0];
                    return true;
                }
                else
                {
                    result = string.Empty;
                    return false;
                }
            };
            return OnExecute<string>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// PGC-2Plus 的数据
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="fileGuid"></param>
        /// <returns></returns>
        public iResponse DeleteFile(DataManagerType managerType, string fileGuid)
        {
            string WriteCmd = string.Format("DATamanager:DEL {0},{1}", managerType, fileGuid);
            // One short try with no reply check, like the other unchecked setters.
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// PGC-2Plus 的数据
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="fileType"></param>
        /// <param name="fileGuid"></param>
        /// <returns></returns>
        public iResponse<int> GetFileDataLength(DataManagerType managerType, FileType fileType, string fileGuid)
        {
            // The length returned here is what the data readers below pass as readDataLength to
            // fetch a whole file at once, and what the obsolete chunked readers loop up to.
            string WriteCmd = string.Format("DATamanager:LENGth? {0},{1},{2}", managerType, fileType, fileGuid);
            AnalyseReturnValueHandler<int> analyseHandle = (string[] returnValue, out int result) =>
            {
                result = 0;
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    result = returnValue[0].ICStringToInt32();
                    return true;
                }
                else
                {
                    return false;
                }
            };
            return OnExecute<int>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// PGC-2Plus 的数据
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="fileType"></param>
        /// <param name="fileGuid"></param>
        /// <param name="readDataStart"></param>
        /// <param name="readDataLength"></param>
        /// <returns></returns>
        public iResponse<string> GetFileData(DataManagerType managerType, FileType fileType, string fileGuid, int readDataStart, int readDataLength)
        {
            // Only field 0, the text before the first comma, is returned; the readers treat it as
            // Base64.
            string WriteCmd = string.Format("DATamanager:DATa? {0},{1},{2},{3},{4}", managerType, fileType, fileGuid, readDataStart, readDataLength);
            AnalyseReturnValueHandler<string> analyseHandle = (string[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    string[] temps = returnValue[0].Split(',');
                    result = temps[0];
                    return true;
                }
                else
                {
                    result = string.Empty;
                    return false;
                }
            };
            return OnExecute<string>(analyseHandle, WriteCmd);
        }

        public iResponse SetElectricalCalibrationData(ElectricalCalItem item, string points, string values, DateTime date)
        {
            // Sends the fixed first argument 3721 and selector 0, then the item's enum number, the
            // quoted point and value lists, and the date as year, month and day. For example,
            // ExZISGBase goes out as 81 because the enum gives it 0x51.
            string WriteCmd = string.Format("CALibration:ElECtricity:DATA {0},{1},{2},\"{3}\",\"{4}\",{5},{6},{7}", 3721, 0, (int)item, points, values, date.Year, date.Month, date.Day);
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse<string> GetElectricalCalibrationData(ElectricalCalItem item)
        {
            // Same 3721 prefix as the setter, followed by the item number. The reply text is
            // returned unparsed.
            string WriteCmd = string.Format("CALibration:ElECtricity:DATA? {0},{1}", 3721, (int)item);
            return OnExecute(WriteCmd);
        }

        public iResponse<string[]> GetAtmosPCalData()
        {
           // The reply list is rebuilt as empty, so callers lose the raw exchange.
           string WriteCmd = string.Format("CALibration:BARosensor:DATA? 3721,0");
           iResponse<string> iR = OnExecute(WriteCmd);
           // On failure the raw exchange and the error pass through. On success the reply is split
           // on commas.
           if (!iR.IsCorrect) return new iResponse<string[]>(iR.Content, iR.ErrorCode);
           return new iResponse<string[]>(new List<iResult>(), iR.Result.Split(','));
        }
        /// <summary>
        /// 校准气压计
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="p1"></param>
        /// <param name="point2"></param>
        /// <param name="p2"></param>
        /// <param name="yy"></param>
        /// <param name="mm"></param>
        /// <param name="dd"></param>
        /// <returns></returns>
        public iResponse PCalAtmos_Cal(double point1, double p1, double point2, double p2, int yy, int mm, int dd)
        {
            // The two calibration points and the two measured values form two separate quoted
            // lists, each number formatted by DataConverter.DoubleToICString.
            string points = string.Format("{0},{1}", DataConverter.DoubleToICString(point1), DataConverter.DoubleToICString(point2));
            string pys = string.Format("{0},{1}", DataConverter.DoubleToICString(p1), DataConverter.DoubleToICString(p2));

            string WriteCmd = string.Format("CALibration:BARosensor:DATA 3721,0,\"{0}\",\"{1}\",{2},{3},{4}", points, pys, yy, mm, dd);
            // Sent with OnExecute; the reply text is not inspected by this method.
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 气压计取消校准
        /// </summary>
        /// <returns></returns>
        public iResponse PCalAtmos_CancelCal()
        {
            // Preset with the 3721 prefix and selector 0. RestoreATMUserCalibrationData sends the
            // same command with 123456 in place of 3721.
            string WriteCmd = string.Format("CALibration:BARosensor:PRESet 3721,0");
            return OnExecute(WriteCmd);
        }


        /// <summary>
        /// 获取大气压单点校准数据
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetAtmosPCalDataSingle()
        {
            // Selector 1 reads the single-point record; the split and the empty Content work as in
            // GetAtmosPCalData.
            string WriteCmd = string.Format("CALibration:BARosensor:DATA? 3721,1");             
            iResponse<string> iR = OnExecute(WriteCmd);
            if (!iR.IsCorrect) return new iResponse<string[]>(iR.Content, iR.ErrorCode);
            return new iResponse<string[]>(new List<iResult>(), iR.Result.Split(','));
        }
        /// <summary>
        /// 校准大气压
        /// </summary>
        /// <param name="point1">校准点压力</param>
        /// <param name="p1">实测压力</param>
        /// <param name="yy">时间</param>
        /// <param name="mm"></param>
        /// <param name="dd"></param>
        /// <returns></returns>
        public iResponse PCalAtmos_CalSingle( double point1, double p1, int yy, int mm, int dd)
        {
            // Single-point form uses selector 1, which GetAtmosPCalDataSingle reads, with one value
            // in each quoted list.
            string WriteCmd = string.Format("CALibration:BARosensor:DATA 3721,1,\"{0}\",\"{1}\",{2},{3},{4}", DataConverter.DoubleToICString(point1), DataConverter.DoubleToICString(p1), yy, mm, dd);
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 恢复气压计出厂校准
        /// </summary>
        /// <returns></returns>
        public iResponse RestoreATMUserCalibrationData()
        {
            // Uses the 123456 prefix, the same one GetATMUserCalibrationData and
            // SetATMUserCalibrationData use.
            string WriteCmd = string.Format("CALibration:BARosensor:PRESet 123456,0");
            return OnExecute(WriteCmd);
        }

        public iResponse<UserCalibrationData> GetATMUserCalibrationData(ATMCalibrationType type)
        {
            // The enum number of type is sent as the selector.
            string WriteCmd = string.Format("CALibration:BARosensor:DATA? 123456,{0}", (int)type);
            AnalyseReturnValueHandler<UserCalibrationData> analyseHandle = (string[] returnValue, out UserCalibrationData result) =>
            {
                result = null;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] resArr = returnValue[0].Split(',');
                    // TwoPoint needs exactly seven fields: reference 1, actual 1, reference 2,
                    // actual 2, year, month, day, with all pressures in kPa. Excursion needs
                    // exactly five: reference, actual, year, month, day. Any other count, or a
                    // count that does not match the type, fails the parse with a null result.
                    if (type == ATMCalibrationType.TwoPoint && resArr.Length == 7)
                    {
                        int year = DateTime.Now.Year;
                        int.TryParse( resArr[4], out year);
                        int month = DateTime.Now.Month;
                        int.TryParse(resArr[5], out month);
                        int day = DateTime.Now.Day;
                        int.TryParse(resArr[6], out day);
                        DateTime dt = new DateTime(year, month, day);
                    
                        // Within each point the reference comes first and the actual value second,
                        // so index 0 fills ReferencePressure and index 1 fills ActualPressure.
                        List<UserCalibrationPoint> points = new List<UserCalibrationPoint>()
                        {
                            new UserCalibrationPoint(){Index = 1, ActualPressure = new Pressure(resArr[1].ICStringToDouble(), PressureUnit.kPa),
                                ReferencePressure = new Pressure(resArr[0].ICStringToDouble(), PressureUnit.kPa)},
                            new UserCalibrationPoint(){Index = 2, ActualPressure = new Pressure(resArr[3].ICStringToDouble(), PressureUnit.kPa),
                                ReferencePressure = new Pressure(resArr[2].ICStringToDouble(), PressureUnit.kPa)},
                        };

                        result = new UserCalibrationData()
                        {
                            CalDate = dt,
                            CalDatas = points
                        };

                        return true;
                    }
                    else if (type == ATMCalibrationType.Excursion && resArr.Length == 5)
                    {
                        int year = DateTime.Now.Year;
                        int.TryParse(resArr[2], out year);
                        int month = DateTime.Now.Month;
                        int.TryParse(resArr[3], out month);
                        int day = DateTime.Now.Day;
                        int.TryParse(resArr[4], out day);
                        DateTime dt = new DateTime(year, month, day);

                        List<UserCalibrationPoint> points = new List<UserCalibrationPoint>()
                        {
                            new UserCalibrationPoint(){Index = 1, ActualPressure = new Pressure(resArr[1].ICStringToDouble(), PressureUnit.kPa),
                                ReferencePressure = new Pressure(resArr[0].ICStringToDouble(), PressureUnit.kPa)},
                        };

                        result = new UserCalibrationData()
                        {
                            CalDate = dt,
                            CalDatas = points
                        };

                        return true;
                    }
                }

                return false;
            };
            return OnExecute<UserCalibrationData>(analyseHandle, WriteCmd);
        }

        public iResponse SetATMUserCalibrationData(UserCalibrationData calData)
        {
            List<iResult> res = new List<iResult>();
            // A null record, a null list or an empty list is rejected with Fault4000 before
            // anything is sent.
            if (calData == null || calData.CalDatas == null || calData.CalDatas.Count == 0)
                return new iResponse(res, iErrorCode.Fault4000);
            string WriteCmd = string.Empty;
            // Only one or two points are accepted. Three or more leave WriteCmd empty and end in
            // Fault4000 below.
            if (calData.CalDatas.Count == 2 || calData.CalDatas.Count == 1)
            {
                DateTime date = calData.CalDate;
                List<string> refs = new List<string>();
                List<string> acts = new List<string>();

                foreach (UserCalibrationPoint item in calData.CalDatas)
                {
                    // Each point is converted to kPa first, so points given in another pressure
                    // unit are written in the unit that GetATMUserCalibrationData assumes when it
                    // reads them back.
                    double ref_kpa = UnitConverter.Transfer(item.ReferencePressure.Value, item.ReferencePressure.Unit, PressureUnit.kPa);
                    double act_kpa = UnitConverter.Transfer(item.ActualPressure.Value, item.ActualPressure.Unit, PressureUnit.kPa);
                    refs.Add(DataConverter.DoubleToICString(ref_kpa));
                    acts.Add(DataConverter.DoubleToICString(act_kpa));
                }
                string points = string.Join(",", refs);
                string pys = string.Join(",", acts);
                ATMCalibrationType type = ATMCalibrationType.TwoPoint;
                // The point count picks the selector: two points are TwoPoint and one is
                // Excursion, matching the field counts the reader expects.
                if (calData.CalDatas.Count == 1)
                    type = ATMCalibrationType.Excursion;
                // The references and actual values go in two separate quoted lists, followed by
                // the calibration date as year, month and day.
                WriteCmd = string.Format("CALibration:BARosensor:DATA 123456,{0},\"{1}\",\"{2}\",{3},{4},{5}", (int)type, points, pys, date.Year, date.Month, date.Day);
            }
            if (string.IsNullOrEmpty(WriteCmd))
                return new iResponse(res, iErrorCode.Fault4000);
            return OnExecute(WriteCmd);
        }

        public iResponse<Pressure> GetATMUserPreCalibratedRawValue()
        {
            string WriteCmd = "ATM? ALL";
            AnalyseReturnValueHandler<Pressure> analyseHandle = (string[] returnValue, out Pressure result) =>
            {
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] iStr = returnValue[0].Split(',');
                    // The reply must have at least seven fields. Field 0 is the value and field 5
                    // the unit symbol.
                    if (iStr.Length > 6)
                    {
                        double iV = double.NaN;
                        Unit iUnit = PressureUnit.unknown;
                        if (DataConverter.ICStringToDouble(iStr[0].Trim(), out iV) && PressureUnit.TryParse(iStr[5].Trim(), out iUnit))
                        {
                            result = new Pressure(iV, iUnit);
                            return true;
                        }
                    }
                }
                // Both a short reply and a failed conversion end here, with an empty Pressure and
                // a false result.
                result = new Pressure();
                return false;
            };
            return OnExecute<Pressure>(analyseHandle, WriteCmd);
        }

        public iResponse<string> GetDiagnosticIDN()
        {
            // The serial number is stored under DIAGnostic:IDN. GetSerialNumber and
            // SetSerialNumber route here.
            string WriteCmd = "DIAGnostic:IDN?";
            return OnExecute(WriteCmd);
        }

        public iResponse SetDiagnosticIDN(string idn)
        {
            // The text is appended unquoted after a space, and sent as one short unchecked try.
            string WriteCmd = "DIAGnostic:IDN " + idn;
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<string> GetDiagnosticModel()
        {
            string WriteCmd = "DIAGnostic:MODel?";
            return OnExecute(WriteCmd);
        }

        public iResponse SetDiagnosticModel(string model)
        {
            // The model text is sent unquoted. GetDevType and SetDevType route to this pair.
            string WriteCmd = "DIAGnostic:MODel " + model;
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<string> GetDiagnosticTag()
        {
            string WriteCmd = "DIAGnostic:TAG?";
            return OnExecute(WriteCmd);
        }

        public iResponse SetDiagnosticTag(string tag)
        {
            string WriteCmd = "DIAGnostic:TAG " + tag;
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<string> GetDiagnosticName()
        {
            string WriteCmd = "DIAGnostic:NAME?";
            return OnExecute(WriteCmd);
        }

        public iResponse SetDiagnosticName(string name)
        {
            // The name is sent unquoted. GetName and GetDevName read it back through
            // GetDiagnosticName.
            string WriteCmd = "DIAGnostic:NAME " + name;
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<string> GetDiagnosticGuid()
        {
            string WriteCmd = "DIAGnostic:GUID?";
            return OnExecute(WriteCmd);
        }

        public iResponse SetDiagnosticGuid(string guid)
        {
            string WriteCmd = "DIAGnostic:GUID " + guid;
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetDiagnosticFeatures(FeatureItem feature)
        {
            // The feature is sent as its enum number.
            string WriteCmd = string.Format("DIAGnostic:FEATures:ENABle? {0}", (int)feature);
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (string[] returnValue, out OpenCloseState result) =>
            {
                result = (OpenCloseState)0;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Contains test, as in GetLockScreenState. A blank reply leaves
                    // (OpenCloseState)0 with a false result.
                    result = returnValue[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                else
                {
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        public iResponse SetDiagnosticFeatures(FeatureItem item, OpenCloseState state)
        {
            // The item and the state go out as numbers separated by a comma and a space.
            string WriteCmd = string.Format("DIAGnostic:FEATures:ENABle {0}, {1}", (int)item, (int)state);
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse SetManufactureDate(DateTime dateTime)
        {
            // Year, month and day are joined with hyphens and no padding. GetManufactureDate reads
            // the reply with DateTime.TryParse.
            string date = dateTime.Year.ToString() + "-" + dateTime.Month.ToString() + "-" + dateTime.Day.ToString();
            return OnExecuteCheckError("DIAGnostic:MFRDate " + date);
        }

        public iResponse<DateTime> GetManufactureDate()
        {
            string WriteCmd = "DIAGnostic:MFRDate?";
            AnalyseReturnValueHandler<DateTime> analyseHandle = (string[] returnValue, out DateTime result) =>
             {
                 // TryParse overwrites the MaxValue default, and sets MinValue when the text does
                 // not parse.
                 result = DateTime.MaxValue;
                 if (DateTime.TryParse(returnValue[0], out result))
                     return true;
                 else
                     return false;
             };
            return OnExecute<DateTime>(analyseHandle, WriteCmd);
        }

        public iResponse SetCheckerClose()
        {
            string WriteCmd = "DIAGnostic:SCREen:CHECker 0";
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse SetCheckerOpen(ProgramFunction function)
        {
            // Subcommand 1 opens the checker for a function code, and the brightness check also
            // gets a trailing 100. It uses the longer 3000/300/3 policy.
            string WriteCmd = string.Format("DIAGnostic:SCREen:CHECker 1,{0}", Convert.ToInt32(function));
            if (function == ProgramFunction.ScreenBrightness)
                WriteCmd += ",100";
            return OnExecuteCheckError(new iPolicy(3000, 300, 3), WriteCmd);
        }

        public iResponse SetCheckerSelect(ProgramFunction function)
        {
            // Subcommand 2 selects a function code.
            string WriteCmd = string.Format("DIAGnostic:SCREen:CHECker 2,{0}", Convert.ToInt32(function));
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse<List<String>> GetCheckerState()
        {
            // Subcommand 3 reads the checker state. GetCheckerResult sends the same query and
            // parses the fields as integers instead.
            string WriteCmd = "DIAGnostic:SCREen:CHECker 3";
            AnalyseReturnValueHandler<List<String>> analyseHandle = (string[] returnValue, out List<String> result) =>
            {
                List<String> sdic = new List<String>();
                String[] actions = returnValue[0].Split(',');
                // Fewer than three comma fields fail the parse with an empty list.
                if (actions.Length < 3)
                {
                    result = sdic;
                    return false;
                }
                result = actions.ToList();
                return true;
            };
            return OnExecute<List<String>>(analyseHandle, WriteCmd);
        }

        public iResponse<List<int>> GetCheckerResult()
        {
            string WriteCmd = "DIAGnostic:SCREen:CHECker 3";
            AnalyseReturnValueHandler<List<int>> analyseHandle = (string[] returnValue, out List<int> result) =>
                {
                    List<int> sdic = new List<int>();
                    String[] actions = returnValue[0].Split(',');
                    if (actions.Length < 3)
                    {
                        result = sdic;
                        return false;
                    }
                    foreach (string action in actions)
                    {
                        // Convert.ToInt32 throws on a non-numeric field; it does not fail the
                        // parse.
                        sdic.Add(Convert.ToInt32(action));
                    }
                    result = sdic;
                    return true;
                };
            return OnExecute<List<int>>(analyseHandle, WriteCmd);
        }
        /// <summary>
        /// 获取设备最近1次校准时间（不修改时间查询的依旧是一样的）
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetDIAGnosticLFRDate()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            string WriteCmd = "DIAGnostic:LFRDate?";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sValue = string.Empty;
                // The reply is taken as fourteen digits, yyyyMMddHHmmss, the layout
                // SetDIAGnosticLFRDate writes. The pieces build a DateTime, which is turned into
                // text and parsed back, both in the current culture.
                if (AnalyseResult(out sValue, out ErrorCode, result))
                {
                    DateTime date = DateTime.MinValue;
                    string dateTime = new DateTime(int.Parse(sValue.Substring(0, 4)), int.Parse(sValue.Substring(4, 2)), int.Parse(sValue.Substring(6, 2)), int.Parse(sValue.Substring(8, 2)), int.Parse(sValue.Substring(10, 2)), int.Parse(sValue.Substring(12, 2))).ToString();
                    if (DateTime.TryParse(dateTime, out date))
                        return new iResponse<DateTime>(Results, date);
                    // Fault3001 is recorded here, but the loop still retries before reporting it.
                    ErrorCode = iErrorCode.Fault3001;
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<DateTime>(Results, ErrorCode);
        }
        /// <summary>
        /// 修改新校准时间
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetDIAGnosticLFRDate(DateTime date)
        {
            // This format string defines the fourteen-digit layout that GetDIAGnosticLFRDate
            // slices.
            string WriteCmd = "DIAGnostic:LFRDate " + date.ToString("yyyyMMddHHmmss");
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<string> GetComponentSN()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            string WriteCmd = "DIAGnostic:HostComponentSN?";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sValue = string.Empty;
                if (AnalyseResult(out sValue, out ErrorCode, result))
                {
                    // Returns the analysed reply as is.
                    return new iResponse<string>(Results, sValue);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        public iResponse SetComponentSN(string code)
        {
            string WriteCmd = "DIAGnostic:HostComponentSN " + code;
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<string> GetBatteryVoltage()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            // Same command as GetBatteryInfo, parsed differently. The reply must split on spaces
            // into exactly two parts, and the second part is returned.
            string WriteCmd = "SYSTem:BATTery:INFOmation?";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sValue = string.Empty;
                if (AnalyseResult(out sValue, out ErrorCode, result))
                {
                    string[] sValues = sValue.Split(' ');
                    if (sValues.Length == 2)
                        return new iResponse<string>(Results, sValues[1]);
                    // A wrong part count becomes Fault3001 and the command is retried.
                    ErrorCode = iErrorCode.Fault3001;
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        public iResponse<ModuleCommand> GetDiagnosticModuleCommand(ModuleCommand command)
        {
            // The module number, command type and parameter are joined with colons; the module is
            // sent as its enum number.
            string WriteCmd = string.Format("DIAGnostic:MODule:COMMand {0}:{1}:{2}", (int)command.CommandModule, command.CommandType, command.CommandParam);
            AnalyseReturnValueHandler<ModuleCommand> analyseHandle = (string[] returnValue, out ModuleCommand result) =>
            {
                result = new ModuleCommand();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // The raw reply goes into ResponseStr of a new ModuleCommand. The fields of
                    // the command passed in are not copied into the result.
                    result.ResponseStr = returnValue[0];
                    return true;
                }
                return false;
            };
            return OnExecute(analyseHandle, WriteCmd);
        }

        public iResponse<Domain.Thermology.Temperature> GetDiagnosticModuleTemperature()
        {
            string WriteCmd = "DIAGnostic:MODule:TEMPerature?";
            AnalyseReturnValueHandler<Domain.Thermology.Temperature> analyseHandle = (string[] returnValue, out Domain.Thermology.Temperature result) =>
            {
                // Leading whitespace is trimmed before splitting into value and unit. A unit field
                // with any digit is parsed as a TemperatureUnit code, otherwise as a symbol; fewer
                // than two fields give Temperature.Empty and a false result.
                string[] nowValue = returnValue[0].TrimStart().Split(',');
                if (nowValue.Length > 1)
                {
                    Regex r = new Regex(@"\d");
                    if (r.IsMatch(nowValue[1]))
                    {
                        int iu = nowValue[1].ICStringToInt32();
                        result = new Domain.Thermology.Temperature(nowValue[0].ICStringToDouble(), Domain.Thermology.TemperatureUnit.Parse(iu));
                    }
                    else
                    {
                        result = new Domain.Thermology.Temperature(nowValue[0].ICStringToDouble(), Domain.Thermology.TemperatureUnit.Parse(nowValue[1]));
                    }
                    return true;
                }
                else
                {
                    result = Domain.Thermology.Temperature.Empty;
                    return false;
                }
            };
            return OnExecute<Domain.Thermology.Temperature>(analyseHandle, WriteCmd);
        }

        public iResponse<Pressure> GetDiagnosticBarosensor()
        {
            string WriteCmd = "DIAGnostic:BARosensor?";
            AnalyseReturnValueHandler<Pressure> analyseHandle = (string[] returnValue, out Pressure result) =>
            {
                result = new Pressure();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] nowValue = returnValue[0].Split(',');
                    Regex r = new Regex(@"\d");
                    // The digit test chooses between the numeric unit code and the symbol, as in
                    // GetPressure.
                    if (r.IsMatch(nowValue[1]))
                    {
                        result = new Pressure(nowValue[0].ICStringToDouble(), Unit.Parse(nowValue[1].ICStringToInt32()));
                    }
                    else
                    {
                        result = new Pressure(nowValue[0].ICStringToDouble(), Unit.Parse(nowValue[1]));
                    }
                    return true;
                }
                return false;
            };
            return OnExecute<Pressure>(analyseHandle, WriteCmd);
        }

        public iResponse<Domain.Thermology.Temperature> GetDiagnosticBarosensorTemperature()
        {
            string WriteCmd = "DIAGnostic:BARosensor:TEMPerature?";
            AnalyseReturnValueHandler<Domain.Thermology.Temperature> analyseHandle = (string[] returnValue, out Domain.Thermology.Temperature result) =>
           {
               string[] nowValue = returnValue[0].TrimStart().Split(',');
               if (nowValue.Length > 1)
               {
                   Regex r = new Regex(@"\d");
                   if (r.IsMatch(nowValue[1]))
                   {
                       // This reader uses the general Unit.Parse, where
                       // GetDiagnosticModuleTemperature uses TemperatureUnit.Parse.
                       result = new Domain.Thermology.Temperature(nowValue[0].ICStringToDouble(), Unit.Parse(nowValue[1].ICStringToInt32()));
                   }
                   else
                   {
                       result = new Domain.Thermology.Temperature(nowValue[0].ICStringToDouble(), Unit.Parse(nowValue[1]));
                   }
                   return true;
               }
               else
               {
                   result = Domain.Thermology.Temperature.Empty;
                   return false;
               }
           };
            return OnExecute<Domain.Thermology.Temperature>(analyseHandle, WriteCmd);
        }

        public iResponse SetExternalModule(ProgramFunction function)
        {
            // Subcommand 2 with the function's number. SetFeatureModule writes the same key with
            // an ExternalModuleType name instead.
            string WriteCmd = string.Format("DIAGnostic:FEATures:MODUle 2,{0}", Convert.ToInt32(function));
            return OnExecuteCheckError(WriteCmd);
        }

        public iResponse SetSystemReboot()
        {
            // Sent with OnExecute; the reply is passed back to the caller unparsed.
            string WriteCmd = string.Format("DIAGnostic:SYSTem:REBoot");
            return OnExecute(WriteCmd);
        }


        #endregion

        #region 电接点压力开关
        /// <summary>
        /// 获取hart芯的供电模式
        /// </summary>
        /// <returns></returns>
        public iResponse<SupplyMode> GetHartSupplyMode()
        {
            string WriteCmd = "HART:SUPPLYMODE?";

            AnalyseReturnValueHandler<SupplyMode> analyseHandle = (String[] retuanValue, out SupplyMode result) =>
            {
                // Accepts either the number or the name. Only IPIR and EPER count as a successful
                // parse. EPIR and IPER still set the result but return false, and any other reply
                // gives Unknow.
                if (retuanValue[0].Equals("0") || retuanValue[0].Equals("IPIR"))
                {
                    result = SupplyMode.IPIR;
                    return true;
                }
                else if (retuanValue[0].Equals("1") || retuanValue[0].Equals("EPER"))
                {
                    result = SupplyMode.EPER;
                    return true;
                }
                else if (retuanValue[0].Equals("2") || retuanValue[0].Equals("EPIR"))
                {
                    result = SupplyMode.EPIR;
                    return false;
                }
                else if (retuanValue[0].Equals("3") || retuanValue[0].Equals("IPER"))
                {
                    result = SupplyMode.IPER;
                    return false;
                }
                else
                {
                    result = SupplyMode.Unknow;
                    return false;
                }
            };

            return OnExecute<SupplyMode>(analyseHandle, WriteCmd);
        }

        public iResponse SetBRIGhtness(int value)
        {
            // The value is sent after the fixed Percentage keyword, with no range check here.
            string WriteCmd = string.Format("SYSTem:BRIGhtness Percentage,{0}", value);
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// 设置hart芯的供电模式
        /// </summary>
        /// <param name="mode">供电模式</param>
        /// <returns></returns>
        public iResponse SetHartSupplyMode(SupplyMode mode)
        {
            // The mode is sent by name, for example IPIR, which is one of the forms
            // GetHartSupplyMode accepts.
            string WriteCmd = "HART:SUPPLYMODE " + mode.ToString();

            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// 搜索Hart在线设备
        /// </summary>
        /// <param name="state">
        /// SearchState.START:开始搜索
        /// SearchState.STOP: 停止搜索
        /// </param>
        /// <returns></returns>
        public iResponse SearchHart(SearchState state)
        {
            List<iResult> results = new List<iResult>();
            // START or STOP is sent by name through ExetuteNonQuery, with no reply parsing; the
            // single result is wrapped as the response.
            iResult result_1 = this.ExetuteNonQuery("HART:SEARCH " + state.ToString());
            results.Add(result_1);

            return new iResponse(results);
        }

        public iResponse<String> GetHartMassage()
        {
            // Same query as GetHartDevices, returned as raw text.
            string WriteCmd = "HART:DEVICES?";
            return OnExecute(WriteCmd);
        }

        /// <summary>
        /// 获取Hart在线设备的地址
        /// </summary>
        /// <returns></returns>
        public iResponse<List<int>> GetHartDevices()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            string[] addr = new string[] { };
            string WriteCmd = "HART:DEVICES?";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                // Nulls, carriage returns and line feeds are stripped before the content check.
                // Entries are separated by ';' and each needs at least two ',' fields, the first
                // being an integer address, so 0,x;5,y gives [0, 5]. Empty entries, such as the
                // one after a trailing ';', are skipped.
                string addrStr = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                if (!string.IsNullOrEmpty(addrStr))
                {
                    addr = addrStr.Split(';');
                    if (addr.Length != 0)
                    {
                        List<int> addrs = new List<int>();
                        bool succ = true;
                        for (int i = 0; i < addr.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(addr[i]))
                            {
                                string[] temp = addr[i].Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(',');
                                if (temp.Length < 2)
                                {
                                    // One short entry marks the whole reply bad with Fault2001,
                                    // and the command is retried.
                                    succ = false;
                                    ErrorCode = iErrorCode.Fault2001;
                                }
                                else
                                {
                                    int add = -1;
                                    if (!int.TryParse(temp[0], out add))
                                    {
                                        succ = false;
                                        // A non-numeric address marks the reply bad with
                                        // Fault3001.
                                        ErrorCode = iErrorCode.Fault3001;
                                    }
                                    else
                                        addrs.Add(add);
                                }
                            }
                        }
                        if (succ)
                            return new iResponse<List<int>>(Results, addrs);
                    }
                }
                else
                {
                    // An empty reply means no devices. It returns an empty list as a success,
                    // without retrying.
                    return new iResponse<List<int>>(Results, new List<int>());
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<List<int>>(Results, ErrorCode);
        }
        /// <summary>
        /// 激活一个Hart在线设备
        /// </summary>
        /// <param name="address">
        /// 设备的Hart协议地址
        /// </param>
        /// <returns></returns>
        public iResponse ConnectHartDevice(int address)
        {
            List<iResult> results = new List<iResult>();
            // The address is sent as a decimal number through ExetuteNonQuery, without reading a
            // reply value.
            iResult result_1 = this.ExetuteNonQuery("HART:CONnect " + address.ToString());
            results.Add(result_1);

            return new iResponse(results);
        }
        /// <summary>
        /// 查询Hart设备是否已经激活
        /// </summary>
        /// <returns></returns>
        public iResponse<Boolean> IsHartDeviceConnected()
        {

            AnalyseReturnValueHandler<Boolean> analyseHandle = (String[] returnValue, out Boolean result) =>
            {
                if (returnValue[0].Length > 0)
                {
                    // Only the exact text 1 means connected.
                    result = returnValue[0].Equals("1");
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            // The HART queries use a longer policy, 4000 and 50 with one try, and keep the default
            // end-of-reply marker.
            iPolicy tempPolicy = new iPolicy(4000, 50, 1, this.Policy.Eof);

            return OnExecute<Boolean>(analyseHandle, tempPolicy, "HART:ONLDEVice:CONNected?");
        }
        /// <summary>
        /// 查询当前选中的过程量选项
        /// </summary>
        /// <returns></returns>
        public iResponse<HartProcessItem> GetHartDeviceProcess()
        {
            AnalyseReturnValueHandler<HartProcessItem> analyseHandle = (String[] returnValue, out HartProcessItem result) =>
            {
                // Maps the device token to HartProcessItem, with % mapped to Percent. Any other
                // token gives UnKnown and fails the parse.
                switch (returnValue[0])
                {
                    case "PV":
                        result = HartProcessItem.PV;
                        break;
                    case "AO":
                        result = HartProcessItem.AO;
                        break;
                    case "%":
                        result = HartProcessItem.Percent;
                        break;
                    case "SV":
                        result = HartProcessItem.SV;
                        break;
                    case "TV":
                        result = HartProcessItem.TV;
                        break;
                    case "FV":
                        result = HartProcessItem.FV;
                        break;
                    case "LoopCurrent":
                        result = HartProcessItem.LoopCurrent;
                        break;
                    default:
                        result = HartProcessItem.UnKnown;
                        return false;
                }
                return true;
            };
            iPolicy tempPolicy = new iPolicy(4000, 50, 1, this.Policy.Eof);

            return OnExecute<HartProcessItem>(analyseHandle, tempPolicy, "HART:ONLDEVice:PROCess?");
        }
        /// <summary>
        /// 查询过程量值
        /// </summary>
        /// <param name="item">过程量的名称</param>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetHartDeviceProcessInfo(HartProcessItem item)
        {
            // UnKnown has no device token, so it is rejected with Fault4000 before anything is
            // sent.
            if (item == HartProcessItem.UnKnown)
                return new iResponse<ValueAndUnit>(new List<iResult>(), iErrorCode.Fault4000);
            AnalyseReturnValueHandler<ValueAndUnit> analyseHandle = (String[] returnValue, out ValueAndUnit result) =>
            {
                if (returnValue.Length != 0)
                {
                    // The reply is value,unit. The value must convert through
                    // iAnalyzer.ICStringToDouble, and the unit text is kept as sent.
                    string[] tempStr = returnValue[0].Split(',');
                    if (tempStr.Length > 1)
                    {
                        double value = Double.NaN;
                        if (iAnalyzer.ICStringToDouble(tempStr[0], out value))
                        {
                            result = new ValueAndUnit(value, tempStr[1]);
                            return true;
                        }
                    }
                }
                result = ValueAndUnit.Empty;
                return false;
            };
            iPolicy tempPolicy = new iPolicy(4000, 50, 1, this.Policy.Eof);

            string WriteCmd = "";
            // Percent goes out as % and every other item by its enum name, the same tokens
            // GetHartDeviceProcess reads.
            if (item == HartProcessItem.Percent)
                WriteCmd = "%";
            else
                WriteCmd = item.ToString();
            WriteCmd = "HART:ONLDEVice:PROCess:VALue? " + WriteCmd;
            return OnExecute<ValueAndUnit>(analyseHandle, tempPolicy, WriteCmd);
        }

        public iResponse<ValueAndUnit> GetHartDeviceProcessInfo()
        {
            AnalyseReturnValueHandler<ValueAndUnit> analyseHandle = (String[] returnValue, out ValueAndUnit result) =>
            {
                if (returnValue.Length != 0)
                {
                    double VAL = Double.NaN;
                    string[] tempStr = returnValue[0].Split(',');
                    if (tempStr.Length > 1 && iAnalyzer.ICStringToDouble(tempStr[0], out VAL))
                    {
                        result = new ValueAndUnit(VAL, tempStr[1]);
                        return true;
                    }
                }
                result = ValueAndUnit.Empty;
                return false;
            };
            iPolicy tempPolicy = new iPolicy(4000, 50, 1, this.Policy.Eof);

            // Without an argument the device reports the value of the process item currently
            // selected.
            string WriteCmd = "HART:ONLDEVice:PROCess:VALue?";
            return OnExecute<ValueAndUnit>(analyseHandle, tempPolicy, WriteCmd);
        }

        public iResponse SetHartDeviceProcess(HartProcessItem item)
        {
            if (item == HartProcessItem.UnKnown)
                return new iResponse<HartProcessItem>(new List<iResult>(), iErrorCode.Fault4000);
            string tempStr = "";
            if (item == HartProcessItem.Percent)
                tempStr = "%";
            else
                tempStr = item.ToString();
            string WriteCmd = "HART:ONLDEVice:PROCess " + tempStr;
            iPolicy tempPolicy = new iPolicy(4000, 50, 1, this.Policy.Eof);
            // Checked with OnExecuteCheckError under the longer HART policy.
            return OnExecuteCheckError(tempPolicy, WriteCmd);
        }
        /// <summary>
        /// 获取过程量信息
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetHartDeviceInfo()
        {
            string WriteCmd = "HART:ONLDEVice:INFO?";
            iPolicy tempPolicy = new iPolicy(4000, 50, 1, this.Policy.Eof);
            // Returns the raw info text under the longer HART policy.
            return OnExecute(tempPolicy, WriteCmd);
        }
        /// <summary>
        /// 获取sensor信息
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetHartDeviceSensorInfo()
        {
            string WriteCmd = "HART:ONLDEVice:SENSor?";
            iPolicy tempPolicy = new iPolicy(4000, 50, 1, this.Policy.Eof);
            return OnExecute(tempPolicy, WriteCmd);
        }

        public iResponse<String> GetHartDeviceOutputInfo()
        {
            string WriteCmd = "HART:ONLDEVice:OUTput? unit";//单位
            string WriteCmd1 = "HART:ONLDEVice:OUTput? lrv";//下限
            string WriteCmd2 = "HART:ONLDEVice:OUTput? urv";//上限
            string WriteCmd3 = "HART:ONLDEVice:OUTput? damping";//积分时间
            string WriteCmd4 = "HART:ONLDEVice:OUTput? transferFunction";
            // The five queries ask for unit, lower range, upper range, damping and transfer
            // function, in that order. Only when exactly five replies come back are they joined
            // with ';', as u;l;h;d;t. Otherwise the parse fails.
            AnalyseReturnValueHandler<String> analyseHandle = (String[] returnValue, out String result) =>
            {
                result = string.Empty;
                if (returnValue.Length == 5)
                {
                    result = string.Join(";", returnValue);
                    return true;
                }
                return false;
            };
            return OnExecute(analyseHandle, 5, WriteCmd, WriteCmd1, WriteCmd2, WriteCmd3, WriteCmd4);
        }
        /// <summary>
        /// hart芯片升级成为远端模式
        /// </summary>
        /// <param name="supplyMode">升级成为远程的类型</param>
        /// <returns>
        /// true  是成功
        /// false 是失败
        /// </returns>
        public bool StartRemoteMode(PowerSupplyMode supplyMode)
        {
            // The supply mode goes out as its number. Only a reply of exactly 1 counts as success,
            // and a failed exchange also gives false.
            iResponse<string> itmp = this.OnExecute("DIAGnostic:HART:MODE" + " " + ((int)supplyMode).ToString());
            if (itmp.IsCorrect && itmp.Result == "1")
                return true;
            return false;
        }
        /// <summary>
        /// 关闭移动模式
        /// </summary>
        /// <returns></returns>
        public bool CloseRemoteMode()
        {
            // Mode 255 closes remote mode. The same exact-1 rule decides the result.
            iResponse<string> itmp = this.OnExecute("DIAGnostic:HART:MODE" + " " + "255");
            if (itmp.IsCorrect && itmp.Result == "1")
                return true;
            return false;
        }


        /// <summary>
        /// 激活在线的hart设备
        /// </summary>
        /// <returns>
        /// 在线hart设备的基本信息
        /// </returns>
        public HartIdentifier Polling()
        {
            HartIdentifier iflrTmp = null;

            // Builds a HART polling request for address 0. It is sent Base64-encoded inside quotes
            // through DIAGnostic:HART:FORWard.
            byte[] wirteBytes = HartParser.CreateRequestBytesForPolling(0x00);
            string writeTmp = Convert.ToBase64String(wirteBytes);

            iResponse<string> iItmp = OnExecute("DIAGnostic:HART:FORWard " + "\"" + writeTmp + "\"");

            if (iItmp != null && iItmp.IsCorrect && iItmp.Result != null)
            {
                // A good reply looks like 1,"frame". Splitting on the quote character gives 1,
                // then the Base64 frame, then an empty tail. Any other status prefix returns null.
                string[] resultStrTmp = iItmp.Result.Split('"');
                if (resultStrTmp[0] != "1,")
                { return iflrTmp; }
                byte[] resultBytes = Convert.FromBase64String(resultStrTmp[1]);


                // The decoded bytes are parsed from offset 0. The result stays null unless every
                // earlier step succeeded.
                iflrTmp = HartParser.ParseResponseFrameForPolling(resultBytes, 0);
            }
            return iflrTmp;
        }
        /// <summary>
        /// 查询hart 模拟量与数字量的变换关系
        /// </summary>
        /// <param name="identifier">激活的hart的信息</param>
        /// <returns>
        /// LRV        numvalue; // Lower Range Value
        /// URV        numvalue; // Upper Range Value
        /// MPV        numvalue; // Minimum Span Value
        /// PV_TF 		0x00 – Linear
        ///             0x01 – Square Root
        /// PV_AL		Alarm Select Code
        /// PV_Units  	1 – InchesWater@68F 50 – PSI
        /// </returns>
        public OutputInfo GetDeviceInfo(HartIdentifier identifier)
        {
            OutputInfo oiTmp = null;
            // The parser is built from the identifier, so its requests go to the polled device.
            HartParser hiTmp = new HartParser(identifier);
            byte[] wirteBytes = hiTmp.CreateRequestBytesForReadingOutputInfo();
            string writeTmp = Convert.ToBase64String(wirteBytes);

            iResponse<string> iItmp = OnExecute("DIAGnostic:HART:FORWard " + "\"" + writeTmp + "\"");
            if (iItmp.IsCorrect && iItmp.IsCorrect && iItmp.Result != null)
            {
                string[] resultStrTmp = iItmp.Result.Split('"');
                // Same 1,"frame" reply rule as Polling. Any other prefix leaves the result null.
                if (resultStrTmp[0] == "1,")
                {
                    byte[] resultBytes = Convert.FromBase64String(resultStrTmp[1]);
                    hiTmp.ParseResponseFrameForReadingOutputInfo(resultBytes, 0, out oiTmp);
                }
            }
            return oiTmp;
        }
        /// <summary>
        /// 从hart芯片里面查询需要的hart数据
        /// </summary>
        /// <param name="identifier">灵感姐的在线地址</param>
        /// <param name="item">需要读取的数据</param>
        /// <returns>
        ///     item                                                      返回值     
        ///      PV – the value of the Primary Variable, expressed in PV_Units              PhysicalQuantity
        ///      PCT – the value of the PV expressed in percentage of range between LRV and URV   PhysicalQuantity
        ///      CURRRENT – the value of the loop current expressed in amps                  PhysicalQuantity
        /// </returns>
        public Domain.PhysicalQuantity GetHARTProcessValue(HartIdentifier identifier, Selbera.Comm.Data.Common.HartProcessItem item)
        {
            // PhysicalQuantity.Empty is returned when the item is not handled or any step fails.
            Domain.PhysicalQuantity iflrTmp = Domain.PhysicalQuantity.Empty;
            if (item == Selbera.Comm.Data.Common.HartProcessItem.PV)
            {
                HartParser hiTmp = new HartParser(identifier);
                byte[] wirteBytes = hiTmp.CreateRequestBytesForReadingPV();
                string writeTmp = Convert.ToBase64String(wirteBytes);

                iResponse<string> iItmp = OnExecute("DIAGnostic:HART:FORWard " + "\"" + writeTmp + "\"");
                if (iItmp.IsCorrect && iItmp.IsCorrect && iItmp.Result != null)
                {
                    string[] resultStrTmp = iItmp.Result.Split('"');
                    if (resultStrTmp[0] == "1,")
                    {
                        byte[] resultBytes = Convert.FromBase64String(resultStrTmp[1]);
                        float valueTmp;
                        int unitSValueTmp;
                        if (hiTmp.ParseResponseFrameForReadingPV(resultBytes, 0, out valueTmp, out unitSValueTmp))
                        {
                            iflrTmp = new Domain.PhysicalQuantity((double)valueTmp, Unit.Parse(unitSValueTmp));
                        }
                    }
                }
            }
            else
                if (item == Selbera.Comm.Data.Common.HartProcessItem.CURRRENT || item == Selbera.Comm.Data.Common.HartProcessItem.Percent)
            {
                HartParser hiTmp = new HartParser(identifier);
                // Current and percent of range come from one request that returns both values. The
                // item decides which one is returned, labelled mA or %.
                byte[] wirteBytes = hiTmp.CreateRequestBytesForReadingCurrentPercentOfRange();
                string writeTmp = Convert.ToBase64String(wirteBytes);

                iResponse<string> iItmp = OnExecute("DIAGnostic:HART:FORWard " + "\"" + writeTmp + "\"");
                if (iItmp.IsCorrect && iItmp.IsCorrect && iItmp.Result != null)
                {
                    string[] resultStrTmp = iItmp.Result.Split('"');
                    if (resultStrTmp[0] == "1,")
                    {
                        byte[] resultBytes = Convert.FromBase64String(resultStrTmp[1]);
                        float valueCurrentPercentTmp, valueCurrentTmp;
                        if (hiTmp.ParseResponseFrameForReadingCurrentPercentOfRange(resultBytes, 0, out valueCurrentTmp, out valueCurrentPercentTmp))
                        {
                            if (item == Selbera.Comm.Data.Common.HartProcessItem.Percent)
                            {
                                iflrTmp = new Domain.PhysicalQuantity((double)valueCurrentPercentTmp, Unit.Parse("%"));

                            }
                            else if (item == Selbera.Comm.Data.Common.HartProcessItem.CURRRENT)
                            {
                                iflrTmp = new Domain.PhysicalQuantity((double)valueCurrentTmp, Unit.Parse("mA"));
                            }
                        }
                    }
                }
            }
            else if (item == Selbera.Comm.Data.Common.HartProcessItem.LoopCurrent)
            {
                //标准指令
                iResponse<String> iTmp = OnExecute("HART:LoopCurrent?");
                // LoopCurrent uses a plain query instead of a forwarded frame. Its reply is
                // value,unit, and Double.TryParse reads the value in the current culture.
                if (iTmp.IsCorrect)
                {
                    string[] sTmp = iTmp.Result.Split(',');
                    double dValue = Double.NaN;
                    if (Double.TryParse(sTmp[0], out dValue))
                    {
                        iflrTmp = new Domain.PhysicalQuantity(dValue, Unit.Parse(sTmp[1]));
                    }
                }
            }
            return iflrTmp;
        }
        #endregion

        #endregion
        #region 抽象
        public override void Initialize()
        {
            // Only re-enables echo. The other defaults come from ConstructDefaultInfo in the
            // constructors.
            this.IsSupportECHO = true;
        }


        public override bool IsExist()
        {
            // Treats the device as present when the application version text can be read and
            // contains the marker isPGC2 looks for, compared in upper case. A failed read returns
            // false.
            iResponse<string> itemp = GetVersion();

            if (itemp.IsCorrect)
            {
                if (this.isPGC2(itemp.Result))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override bool Test()
        {
            return IsExist();
        }

        public override string GetName()
        {
            // On success the name is also stored in Name. On failure Name keeps its old value and
            // an empty string is returned.
            iResponse<string> itemp = GetDevName();

            if (itemp.IsCorrect)
            {
                this.Name = itemp.Result;
                return itemp.Result;
            }
            else
            {
                return string.Empty;
            }
        }

        public override string GetSN()
        {
            // Same caching rule for SN, read through DIAGnostic:IDN.
            iResponse<string> itemp = this.GetSerialNumber();
            if (itemp.IsCorrect)
            {
                this.SN = itemp.Result;
                return itemp.Result;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion
        #region 接口实现

        public iResponse<iVersion> GetiVersion()
        {
            // The parameterless version queries use the APPLication version type.
            return GetiVersion(VersionType.APPLication);
        }

        public iResponse<String> GetVersion()
        {
            return GetVersion(VersionType.APPLication);
        }

        public iResponse<string> GetSerialNumber()
        {
            return GetDiagnosticIDN();
        }

        public iResponse SetSerialNumber(string code)
        {
            return this.SetDiagnosticIDN(code);
        }

        public iResponse<String> GetDevName()
        {
            return this.GetDiagnosticName();
        }

        public iResponse SetDevName(string name)
        {
            return this.SetDiagnosticName(name);
        }

        /// <summary>
        /// The device type is the DIAGnostic model setting.
        /// </summary>
        public iResponse<String> GetDevType()
        {
            return this.GetDiagnosticModel();
        }

        public iResponse SetDevType(string type)
        {
            return this.SetDiagnosticModel(type);
        }

        /// <summary>
        /// On the wire, keyboard lock sends Open (1) and unlock sends Close (0), as the screen
        /// calls below do on the same command.
        /// </summary>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse LockScreen()
        {
            return SetLockScreenState(OpenCloseState.Open);
        }

        public iResponse UnlockScreen()
        {
            return SetLockScreenState(OpenCloseState.Close);
        }

        public iResponse<Pressure> GetPressure()
        {
            string WriteCmd = "PRESsure?";
            AnalyseReturnValueHandler<Pressure> analyseHandle = (string[] returnValue, out Pressure result) =>
            {
                result = new Pressure();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // The reply is value,unit. The unit field is a numeric code when it contains
                    // any digit, and a symbol otherwise.
                    string[] nowValue = returnValue[0].Split(',');
                    Regex r = new Regex(@"\d");
                    if (r.IsMatch(nowValue[1]))
                    {
                        int iu = nowValue[1].ICStringToInt32();
                        result = new Pressure() { Value = nowValue[0].ICStringToDouble(), Unit = Unit.Parse(iu) };
                    }
                    else
                    {
                        result = new Pressure() { Value = nowValue[0].ICStringToDouble(), Unit = Unit.Parse(nowValue[1]) };
                    }
                    return true;
                }
                return false;
            };
            return OnExecute<Pressure>(analyseHandle, WriteCmd);
        }

        public iResponse<PressureRange> GetPressureRange()
        {
            return GetPressureRange(true);
        }

        /// <summary>
        /// 设置压力模块分辨率
        /// </summary>
        /// <param name="solution">3,4,5</param>
        /// <returns></returns>
        public iResponse SetRESolution(int solution)
        {
            string WriteCmd = string.Format("PRESsure:RESolution {0}", solution);
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// 获取压力模块分辨率
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetRESolution()
        {
            string WriteCmd = "PRESsure:RESolution?";
            AnalyseReturnValueHandler<int> analyseHandle = (string[] returnValue, out int result) =>
            {
                result = 0;
                int v;
                // Only a single-character integer passes. A reply of 10, or an empty reply, fails
                // the parse with result 0.
                if (returnValue[0].Length == 1 && int.TryParse(returnValue[0], out v))
                {
                    result = v;
                    return true;
                }
                return false;
            };
            return OnExecute<int>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 设置压力模块刷新频率
        /// </summary>
        /// <param name="rate">0 | 1 | 2 | 3 | 4 : 1 | 2 | 4 | 8 | 16</param>
        /// <returns></returns>
        public iResponse SetRERate(int rate)
        {
            string WriteCmd = string.Format("PRESsure:RATE {0}", rate);
            return OnExecuteCheckError(WriteCmd);
        }

        /// <summary>
        /// 查询压力模块刷新频率
        /// </summary>
        /// <returns>0 | 1 | 2 | 3 | 4 : 1 | 2 | 4 | 8 | 16</returns>        
        public iResponse<int> GetRERate()
        {
            string WriteCmd = "PRESsure:RATE?";
            AnalyseReturnValueHandler<int> analyseHandle = (string[] returnValue, out int result) =>
            {
                result = 0;
                int v;
                // Same single-character rule, so only the rate codes 0 to 4 can pass.
                if (returnValue[0].Length == 1 && int.TryParse(returnValue[0], out v))
                {
                    result = v;
                    return true;
                }
                return false;
            };
            return OnExecute<int>(analyseHandle, WriteCmd);
        }

        public iResponse<Domain.Electricity.Current> GetMeasureValue_mA()
        {
            // Reads the generic measurement and rejects it with Fault3001 unless its unit is a
            // current unit, then converts it to mA. A reading of 0.012 in amperes becomes 12 mA.
            iResponse<ValueAndUnit> iResValue = GetMeasureValue();
            if (!iResValue.IsCorrect)
            {
                return new iResponse<Domain.Electricity.Current>(iResValue.Content, iResValue.ErrorCode);
            }
            if (!CurrentUnit.IsUnit(iResValue.Result.Unit))
            {
                return new iResponse<Domain.Electricity.Current>(iResValue.Content, iErrorCode.Fault3001);
            }
            return new iResponse<Domain.Electricity.Current>(iResValue.Content, new Domain.Electricity.Current(iResValue.Result.Value, CurrentUnit.Parse(iResValue.Result.Unit)).ToUnit(CurrentUnit.mA));
        }

        public iResponse<Domain.Electricity.Voltage> GetMeasureValue_V()
        {
            // Same pattern for voltage, converted to V, so 500 mV becomes 0.5 V.
            iResponse<ValueAndUnit> iResValue = GetMeasureValue();
            if (!iResValue.IsCorrect)
            {
                return new iResponse<Domain.Electricity.Voltage>(iResValue.Content, iResValue.ErrorCode);
            }
            if (!VoltageUnit.IsUnit(iResValue.Result.Unit))
            {
                return new iResponse<Domain.Electricity.Voltage>(iResValue.Content, iErrorCode.Fault3001);
            }
            return new iResponse<Domain.Electricity.Voltage>(iResValue.Content, new Domain.Electricity.Voltage(iResValue.Result.Value, VoltageUnit.Parse(iResValue.Result.Unit)).ToUnit(VoltageUnit.V));
        }

        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Expects the SW pseudo-unit that GetMeasureValue creates. A value of 0 maps to Close
            // and 1 to Open; any other value or unit is Fault3001.
            iResponse<ValueAndUnit> iResValue = GetMeasureValue();
            if (!iResValue.IsCorrect)
            {
                return new iResponse<OpenCloseState>(iResValue.Content, iResValue.ErrorCode);
            }
            if (iResValue.Result.Unit != "SW")
            {
                return new iResponse<OpenCloseState>(iResValue.Content, iErrorCode.Fault3001);
            }
            else if (iResValue.Result.Value == 0)
            {
                return new iResponse<OpenCloseState>(iResValue.Content, OpenCloseState.Close);
            }
            else if (iResValue.Result.Value == 1)
            {
                return new iResponse<OpenCloseState>(iResValue.Content, OpenCloseState.Open);
            }
            else
            {
                return new iResponse<OpenCloseState>(iResValue.Content, iErrorCode.Fault3001);
            }
        }

        public iResponse ChangeToMeasure_mA()
        {
            MeasureStruct measureStruct = new MeasureStruct() { MeasureItem = MeasureItem.I };
            return this.SetElectricityFunction(measureStruct);
        }

        public iResponse ChangeToMeasure_V()
        {
            MeasureStruct measureStruct = new MeasureStruct() { MeasureItem = MeasureItem.V };
            return this.SetElectricityFunction(measureStruct);
        }

        public iResponse ChangeToMeasure_Switch()
        {
            MeasureStruct measureStruct = new MeasureStruct() { MeasureItem = MeasureItem.T };
            return this.SetElectricityFunction(measureStruct);
        }

        public iResponse ChangeToMeasure_Switch(int swichType)
        {
            // The integer is cast straight to SwitchGear, so 0 is mA and 1 is V. Other numbers are
            // not checked and are sent as given.
            MeasureStruct measureStruct = new MeasureStruct() { MeasureItem = MeasureItem.T, SwitchGear = (SwitchGear)swichType };
            return this.SetElectricityFunction(measureStruct);
        }

        public iResponse GetMeasureItem()
        {
            // Runs the function query but is declared as plain iResponse, so callers see only
            // pass/fail, not the parsed item.
            return this.GetElectricityFunction();
        }

        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            string WriteCmd = "ELECtricity:MEASure?";
            AnalyseReturnValueHandler<ValueAndUnit> analyseHandle = (string[] returnValue, out ValueAndUnit result) =>
            {
                result = new ValueAndUnit();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // With three or more fields, the value and unit are fields 1 and 2. With
                    // fewer, a first field of 3 marks a switch reply whose field 1 is Open or
                    // anything else, mapped to 1 or 0 with the pseudo-unit SW. A short reply with
                    // any other first field still succeeds with a default ValueAndUnit.
                    string[] v = returnValue[0].Split(',').ToArray();
                    if (v.Length >= 3)
                    {
                        result = new ValueAndUnit(v[1].ICStringToDouble(), v[2]);
                    }
                    else
                    {
                        if (v[0] == "3")
                        {
                            if (v[1] == "Open")
                            {
                                result = new ValueAndUnit(1, "SW");
                            }
                            else
                            {
                                result = new ValueAndUnit(0, "SW");
                            }
                        }
                    }
                    return true;
                }
                return false;
            };
            return OnExecute<ValueAndUnit>(analyseHandle, WriteCmd);
        }

        public iResponse<ValueAndUnit> GetMeasureOriginalValue()
        {
            string WriteCmd = "ELECtricity:MEASure? CAL";
            AnalyseReturnValueHandler<ValueAndUnit> analyseHandle = (string[] returnValue, out ValueAndUnit result) =>
            {
                result = ValueAndUnit.Empty;
                // The calibration reply needs at least seven fields. Field 6 is the value returned
                // and field 2 its unit.
                string[] str = returnValue[0].Split(',');
                if (str.Length >= 7)
                {
                    result = new ValueAndUnit(str[6].ICStringToDouble(), str[2]);
                    return true;
                }
                return false;
            };
            return OnExecute(analyseHandle, WriteCmd);
        }

        public iResponse Set24VState(Power24VState state)
        {
            // Maps the interface enum onto OpenCloseState and reuses the OpenCloseState overload.
            OpenCloseState tempstate = state == Power24VState.Open ? OpenCloseState.Open : OpenCloseState.Close;
            return this.Set24VState(tempstate);
        }

        public iResponse Open24V()
        {
            return this.Set24VState(Power24VState.Open);
        }

        public iResponse Close24V()
        {
            return this.Set24VState(Power24VState.Close);
        }
        #region 数据管理器
        /// <summary>
        /// PGC-2Plus 的数据
        /// </summary>
        /// <param name="dataManagerType"></param>
        /// <param name="index">开始的文件大小</param>
        /// <param name="count">总文件的个数</param>
        /// <returns></returns>
        public iResponse<List<T>> GetDataLoggerInfos<T>(DataManagerType dataManagerType, int index, int count)
        {
            // Generic form of GetFileInfo that deserializes every record instead of returning the
            // first field.
            string WriteCmd = string.Format("DATamanager:INFo? {0},{1},{2}", dataManagerType, index, count);
            AnalyseReturnValueHandler<List<T>> analyseHandle = (string[] returnValue, out List<T> result) =>
             {
                 result = new List<T>();
                 if (!string.IsNullOrEmpty(returnValue[0]))
                 {
                     // Records are separated by a comma followed by a no-break space (U+00A0).
                     // Each piece is one JSON object, read into T by the Newtonsoft serializer
                     // through its own JsonTextReader. One bad record fails the whole parse.
                     string[] temps = System.Text.RegularExpressions.Regex.Split(returnValue[0], string.Format(",{0}", '\u00A0'), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                     StringReader sr;
                     JsonSerializer serializer = JsonSerializer.Create();
                     foreach (string item in temps)
                     {

                         sr = new StringReader(item);
                         try
                         {
                             T itemStruct = serializer.Deserialize<T>(new JsonTextReader(sr));
                             result.Add(itemStruct);
                         }
                         catch
                         {
                             return false;
                         }
                     }
                     return true;
                 }
                 else
                 {
                     return false;
                 }
             };
            return OnExecute<List<T>>(analyseHandle, WriteCmd);
        }

        /// <summary>
        ///  //漏测数据
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public iResponse<List<LeakTestFileInfo>> GetLeakTestInfos(int index, int count)
        {
            string WriteCmd = string.Format("DATamanager:INFo? {0},{1},{2}", DataManagerType.LeakTest, index, count);
            AnalyseReturnValueHandler<List<LeakTestFileInfo>> analyseHandle = (string[] returnValue, out List<LeakTestFileInfo> result) =>
            {
                result = new List<LeakTestFileInfo>();
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    // Same split as GetDataLoggerInfos, but with no catch, so a bad record throws
                    // out of the handler instead of failing the parse.
                    string[] temps = System.Text.RegularExpressions.Regex.Split(returnValue[0], string.Format(",{0}", '\u00A0'), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    StringReader sr;
                    JsonSerializer serializer = JsonSerializer.Create();
                    foreach (string item in temps)
                    {
                        sr = new StringReader(item);
                        LeakTestFileInfo itemStruct = serializer.Deserialize<LeakTestFileInfo>(new JsonTextReader(sr));
                        result.Add(itemStruct);
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(analyseHandle, WriteCmd);
        }

        public DataLoggerStruct GetDataLoggerDatas(DataLoggerFileInfo fileInfo)
        {
            try
            {
                DataLoggerStruct item = new DataLoggerStruct();
                item.DataLoggerFileInfo = fileInfo;
                // Reads the file's full length and then asks for all of it in one GetFileData
                // call. Field 0 of the reply is decoded as Base64.
                int strLength = this.GetFileDataLength(DataManagerType.DataLogger, FileType.Data, fileInfo.Guid).Result;
                string rs = this.GetFileData(DataManagerType.DataLogger, FileType.Data, fileInfo.Guid, 0, strLength).Result;
                string[] frs2 = rs.Split(',');
                byte[] bs = Convert.FromBase64String(frs2[0]);

                // DecimalSymbolIndex holds an ASCII code, as ConvertDecimalSymbolToDot reads it.
                // 46 is '.', which means UTF-8 text with comma-separated columns; any other symbol
                // means UTF-16 (Encoding.Unicode) with tab-separated columns.
                bool isEng = fileInfo.DecimalSymbolIndex.Equals("46");

                string strEncoding = string.Empty;
                if (!isEng)
                    strEncoding = Encoding.Unicode.GetString(bs);
                else
                    strEncoding = Encoding.UTF8.GetString(bs);

                // Nulls and line feeds are removed and the text is split into rows on carriage
                // returns. Row 0 is the header and every later row is a data row.
                string[] strs = strEncoding.Replace("\0", "").Trim().Replace("\n", "").Split('\r');
                string[] preStr = strs[0].Split(isEng ? ',' : '\t');
                item.DataLoggerHeader.DataDate = preStr[0];
                item.DataLoggerHeader.PressureRange = preStr[1];
                item.DataLoggerHeader.Temperature = preStr[2];
                // A fourth header field means the file also has an electrical column; the same
                // test decides whether field 3 of each row is read.
                if (preStr.Count() > 3)
                {
                    item.DataLoggerHeader.ElectricRange = preStr[3];
                }
                item.DataLoggerData.DataDate = new List<string>();
                item.DataLoggerData.PressureValue = new List<double>();
                item.DataLoggerData.TempratureValue = new List<double>();
                item.DataLoggerData.ElectricValue = new List<double>();
                for (int i = 1; i < strs.Length; i++)
                {
                    string[] lastStr = strs[i].Split(isEng ? ',' : '\t');
                    item.DataLoggerData.DataDate.Add(lastStr[0]);

                    // Each number is changed to a dot decimal before ICStringToDouble. With symbol
                    // 44, a comma, 12,5 becomes 12.5.
                    item.DataLoggerData.PressureValue.Add(ConvertDecimalSymbolToDot(lastStr[1], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                    item.DataLoggerData.TempratureValue.Add(ConvertDecimalSymbolToDot(lastStr[2], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                    if (preStr.Count() > 3)
                    {
                        item.DataLoggerData.ElectricValue.Add(ConvertDecimalSymbolToDot(lastStr[3], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                    }
                }
                return item;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public LeakTestStruct GetLeakTestDatas(LeakTestFileInfo fileInfo)
        {
            try
            {
                LeakTestStruct item = new LeakTestStruct();
                // Same read, decode and split steps as GetDataLoggerDatas, with three header
                // fields and only pressure and temperature columns.
                int strLength = this.GetFileDataLength(DataManagerType.LeakTest, FileType.Data, fileInfo.Guid).Result;
                iResponse<string> iR = this.GetFileData(DataManagerType.LeakTest, FileType.Data, fileInfo.Guid, 0, strLength);
                string[] frs2 = iR.Result.Split(',');
                byte[] bs = Convert.FromBase64String(frs2[0]);

                bool isEng = fileInfo.DecimalSymbolIndex.Equals("46");

                string strEncoding = string.Empty;
                if (!isEng)
                    strEncoding = Encoding.Unicode.GetString(bs);
                else
                    strEncoding = Encoding.UTF8.GetString(bs);

                string[] strs = strEncoding.Replace("\0", "").Trim().Replace("\n", "").Split('\r');
                string[] preStr = strs[0].Split(isEng ? ',' : '\t');
                item.LeakTestHeader.DataDate = preStr[0];
                item.LeakTestHeader.PressureRange = preStr[1];
                item.LeakTestHeader.Temperature = preStr[2];

                item.LeakTestData.DataDate = new List<string>();
                item.LeakTestData.PressureValue = new List<double>();
                item.LeakTestData.TemperatureValue = new List<double>();
                for (int i = 1; i < strs.Length; i++)
                {
                    string[] lastStr = strs[i].Split(isEng ? ',' : '\t');
                    item.LeakTestData.DataDate.Add(lastStr[0]);
                    item.LeakTestData.PressureValue.Add(ConvertDecimalSymbolToDot(lastStr[1], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                    item.LeakTestData.TemperatureValue.Add(ConvertDecimalSymbolToDot(lastStr[2], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                }
                return item;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region psv
        public PSVTestStruct GetPSVTestStruct(PSVTestFileInfo fileInfo)
        {
            try
            {
                PSVTestStruct item = new PSVTestStruct();
                // Same steps again. The header holds a date and a pressure range, and each row a
                // timestamp and a pressure.
                int strLength = this.GetFileDataLength(DataManagerType.PSVTest, FileType.Data, fileInfo.Guid).Result;
                iResponse<string> iR = this.GetFileData(DataManagerType.PSVTest, FileType.Data, fileInfo.Guid, 0, strLength);
                string[] frs2 = iR.Result.Split(',');
                byte[] bs = Convert.FromBase64String(frs2[0]);

                bool isEng = fileInfo.DecimalSymbolIndex.Equals("46");

                string strEncoding = string.Empty;
                if (!isEng)
                    strEncoding = Encoding.Unicode.GetString(bs);
                else
                    strEncoding = Encoding.UTF8.GetString(bs);

                string[] strs = strEncoding.Replace("\0", "").Trim().Replace("\n", "").Split('\r');

                string[] preStr = strs[0].Split(isEng ? ',' : '\t');
                item.PSVTestHeader.DataDate = preStr[0];
                item.PSVTestHeader.PressureRange = preStr[1];
                item.PSVTestData.DataDate = new List<string>();
                item.PSVTestData.PressureValue = new List<double>();
                for (int i = 1; i < strs.Length; i++)
                {
                    string[] lastStr = strs[i].Split(isEng ? ',' : '\t');
                    // Timestamps are parsed with the file's DateFormat and TimeFormat joined by a
                    // space, under the invariant culture, then stored as text in the current
                    // culture.
                    item.PSVTestData.DataDate.Add(DateTime.ParseExact(lastStr[0].Trim(), fileInfo.DateFormat + " " + fileInfo.TimeFormat, CultureInfo.InvariantCulture).ToString());
                    item.PSVTestData.PressureValue.Add(ConvertDecimalSymbolToDot(lastStr[1], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                }
                return item;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 导出的文件里面的内容要转成“.”号
        /// </summary>
        /// <param name="str"></param>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public string ConvertDecimalSymbolToDot(string str, string symbol)
        {
            // Parses the symbol as a byte, maps it to its ASCII character and replaces that
            // character with '.'. Symbol 46 is already '.', so the text comes back unchanged.
            return str.Replace(System.Text.Encoding.ASCII.GetChars(new Byte[] { Byte.Parse(symbol) }).Last(), '.');
        }
        #endregion

        #region quicktest

        public QuickTestStruct GetQUICKtestDatas(QuickTestFileInfo fileInfo)
        {
            try
            {
                QuickTestStruct item = new QuickTestStruct();
                // Quick-test files are looked up by fileInfo.ID rather than by a Guid.
                int strLength = this.GetFileDataLength(DataManagerType.QUICKtest, FileType.Data, fileInfo.ID).Result;
                iResponse<string> iR = this.GetFileData(DataManagerType.QUICKtest, FileType.Data, fileInfo.ID, 0, strLength);
                string[] frs2 = iR.Result.Split(',');

                byte[] bs = Convert.FromBase64String(frs2[0]);
                bool isEng = fileInfo.DecimalSymbolIndex.Equals("46");

                string strEncoding = string.Empty;
                if (!isEng)
                    strEncoding = Encoding.Unicode.GetString(bs);
                else
                    strEncoding = Encoding.UTF8.GetString(bs);

                string[] strs = strEncoding.Replace("\0", "").Trim().Replace("\n", "").Split('\r');
                item.QuickTestFileInfo = fileInfo;
                string[] preStr = strs[0].Split(isEng ? ',' : '\t');
                // Rows 0 and 1 are the task header and the task data, each with name, serial,
                // operator, time, temperature and humidity.
                item.QuickTestTaskInfo.QuickTestTaskHeader.Name = preStr[0];
                item.QuickTestTaskInfo.QuickTestTaskHeader.SN = preStr[1];
                item.QuickTestTaskInfo.QuickTestTaskHeader.Operator = preStr[2];
                item.QuickTestTaskInfo.QuickTestTaskHeader.ExecuteDateTime = preStr[3];
                item.QuickTestTaskInfo.QuickTestTaskHeader.Temperature = preStr[4];
                item.QuickTestTaskInfo.QuickTestTaskHeader.Humidity = preStr[5];

                preStr = strs[1].Split(isEng ? ',' : '\t');
                item.QuickTestTaskInfo.QuickTestTaskData.Name = preStr[0];
                item.QuickTestTaskInfo.QuickTestTaskData.SN = preStr[1];
                item.QuickTestTaskInfo.QuickTestTaskData.Operator = preStr[2];
                item.QuickTestTaskInfo.QuickTestTaskData.ExecuteDateTime = preStr[3];
                item.QuickTestTaskInfo.QuickTestTaskData.Temperature = preStr[4];
                item.QuickTestTaskInfo.QuickTestTaskData.Humidity = preStr[5];

                // Rows 2 and 3 hold the header and data of the device under test. If row 2 has
                // more than three fields, the file uses the newer layout: these rows move to 4 and
                // 5, the table header is row 6 and data starts at row 7. Otherwise the table
                // header is row 4 and data starts at row 5.
                string[] preDUTHeaderStr = strs[2].Split(isEng ? ',' : '\t');
                string[] preDUTDataStr = strs[3].Split(isEng ? ',' : '\t');
                bool IsNewlyAdded = false;
                if (preDUTHeaderStr.Count() > 3)
                {
                    IsNewlyAdded = true;
                    preDUTHeaderStr = strs[4].Split(isEng ? ',' : '\t');
                    preDUTDataStr = strs[5].Split(isEng ? ',' : '\t');
                }
                QuickTestDUTType dUTType;
                // If Category does not name a QuickTestDUTType, TryParse leaves the enum's default
                // value.
                System.Enum.TryParse<QuickTestDUTType>(fileInfo.Category, out dUTType);

                item.QuickTestDUTInfo.QuickTestDUTHeader.Tolerance = preDUTHeaderStr[0];
                item.QuickTestDUTInfo.QuickTestDUTData.Tolerance = preDUTDataStr[0];
                // Pressure switches carry a setpoint deviation and a repeatability deviation;
                // every other category carries a single maximum error.
                if (dUTType == QuickTestDUTType.PressureSwitch)
                {
                    item.QuickTestDUTInfo.QuickTestDUTHeader.SetpointDeviation = preDUTHeaderStr[1];
                    item.QuickTestDUTInfo.QuickTestDUTHeader.RepeatabilityDeviation = preDUTHeaderStr[2];
                    item.QuickTestDUTInfo.QuickTestDUTHeader.Category = dUTType;

                    item.QuickTestDUTInfo.QuickTestDUTData.SetpointDeviation = preDUTDataStr[1];
                    item.QuickTestDUTInfo.QuickTestDUTData.RepeatabilityDeviation = preDUTDataStr[2];
                    item.QuickTestDUTInfo.QuickTestDUTData.Category = dUTType;
                }
                else
                {
                    item.QuickTestDUTInfo.QuickTestDUTHeader.MaxError = preDUTHeaderStr[1];

                    item.QuickTestDUTInfo.QuickTestDUTHeader.Category = dUTType;
                    item.QuickTestDUTInfo.QuickTestDUTData.MaxError = preDUTDataStr[1];

                    item.QuickTestDUTInfo.QuickTestDUTData.Category = dUTType;
                }

                // The table header row is 6 in the newer layout and 4 in the older one, as chosen
                // above.
                string[] preStr2Str = strs[IsNewlyAdded ? 6 : 4].Split(isEng ? ',' : '\t');
                item.QuickTestHeader.Input = preStr2Str[0];
                item.QuickTestHeader.Output = preStr2Str[1];
                item.QuickTestHeader.Error = preStr2Str[2];

                item.QuickTestData.Input = new List<double>();
                item.QuickTestData.Output = new List<double>();
                item.QuickTestData.Error = new List<double>();
                // Each data row is input, output and error, each converted with
                // ConvertDecimalSymbolToDot.
                for (int i = IsNewlyAdded ? 7 : 5; i < strs.Length; i++)
                {
                    string[] lastStr = strs[i].Split(isEng ? ',' : '\t');
                    item.QuickTestData.Input.Add(ConvertDecimalSymbolToDot(lastStr[0], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                    item.QuickTestData.Output.Add(ConvertDecimalSymbolToDot(lastStr[1], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                    item.QuickTestData.Error.Add(ConvertDecimalSymbolToDot(lastStr[2], fileInfo.DecimalSymbolIndex).ICStringToDouble());
                }
                return item;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        public System.Drawing.Image GetDataManagerImage(DataManagerType managerType, string fileGuid)
        {
            try
            {
                // The whole image is fetched in one request and decoded from Base64.
                int strLength = this.GetFileDataLength(managerType, FileType.Image, fileGuid).Result;
                iResponse<string> iR = this.GetFileData(managerType, FileType.Image, fileGuid, 0, strLength);
                string[] frs2 = iR.Result.Split(',');
                byte[] bs = Convert.FromBase64String(frs2[0]);
                // The stream is not disposed here. Image.FromStream needs its stream to stay open
                // for as long as the image is used.
                MemoryStream stream = new MemoryStream(bs, 0, bs.Length);
                return Image.FromStream(stream);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public Byte[] GetDataManagerImageBuffers(DataManagerType managerType, string fileGuid, int readDataStart, int readDataLength)
        {
            try
            {
                // Decodes one slice of an image file chosen by the caller. The caller keeps track
                // of offsets and length.
                iResponse<string> iR = this.GetFileData(managerType, FileType.Image, fileGuid, readDataStart, readDataLength);
                string[] frs2 = iR.Result.Split(',');
                byte[] bs = Convert.FromBase64String(frs2[0]);
                return bs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #region work
        /// <summary>
        /// PGC-2Plus 的数据 latest
        /// </summary>
        /// <param name="fileGuid"></param>
        /// <param name="readDataStart"></param>
        /// <param name="readDataLength"></param>
        /// <returns></returns>
        [Obsolete]
        public DataLoggerStruct GetDataLoggerDatas(string fileGuid, int readDataStart = 0, int readDataLength = 720)
        {
            try
            {
                DataLoggerStruct item = new DataLoggerStruct();
                // Reads the file in chunks of up to 720. For a length of 1500 the chunks are 720
                // from offset 0 and 720 from 720; then 1440 + 720 exceeds 1500, so 60 are read
                // from 1440, and the loop stops at 1500.
                int strLength = this.GetFileDataLength(DataManagerType.DataLogger, FileType.Data, fileGuid).Result;
                List<byte> byteAll = new List<byte>();
                do
                {
                    // The readDataLength passed in matters only on the first pass. After that each
                    // chunk is 720 or the remainder.
                    readDataLength = readDataStart + readDataLength > strLength ? strLength - readDataStart : 720;
                    iResponse<string> iR = this.GetFileData(DataManagerType.DataLogger, FileType.Data, fileGuid, readDataStart, readDataLength);
                    string[] frs2 = iR.Result.Split(',');
                    // Each chunk is cleaned and padded by GetFormatBase64String before decoding.
                    string strFormat = GetFormatBase64String(frs2[0]);
                    byte[] bs = Convert.FromBase64String(strFormat);
                    byteAll.AddRange(bs);
                    // The offset advances by the number of decoded bytes, so the file length and
                    // offsets are counted in bytes.
                    readDataStart += bs.Length;
                } while (readDataStart < strLength);
                // This older path always decodes UTF-8 and splits columns on commas, with no
                // decimal-symbol handling.
                string content = System.Text.Encoding.UTF8.GetString(byteAll.ToArray());
                string[] strs = content.Replace("\0", "").Trim().Replace("\n", "").Split('\r');
                string[] preStr = strs[0].Split(',');
                item.DataLoggerHeader.DataDate = preStr[0];
                item.DataLoggerHeader.PressureRange = preStr[1];
                item.DataLoggerHeader.Temperature = preStr[2];
                if (preStr.Count() > 3)
                {
                    item.DataLoggerHeader.ElectricRange = preStr[3];
                }
                item.DataLoggerData.DataDate = new List<string>();
                item.DataLoggerData.PressureValue = new List<double>();
                item.DataLoggerData.TempratureValue = new List<double>();
                item.DataLoggerData.ElectricValue = new List<double>();
                for (int i = 1; i < strs.Length; i++)
                {
                    string[] lastStr = strs[i].Split(',');
                    item.DataLoggerData.DataDate.Add(lastStr[0]);
                    item.DataLoggerData.PressureValue.Add(lastStr[1].ICStringToDouble());
                    item.DataLoggerData.TempratureValue.Add(lastStr[2].ICStringToDouble());
                    if (preStr.Count() > 3)
                    {
                        item.DataLoggerData.ElectricValue.Add(lastStr[3].ICStringToDouble());
                    }
                }
                return item;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        [Obsolete]
        public LeakTestStruct GetLeakTestDatas(string fileGuid, int readDataStart = 0, int readDataLength = 720)
        {
            try
            {
                LeakTestStruct item = new LeakTestStruct();
                int strLength = this.GetFileDataLength(DataManagerType.LeakTest, FileType.Data, fileGuid).Result;
                List<byte> byteAll = new List<byte>();
                do
                {
                    // Same chunk sizing as the obsolete GetDataLoggerDatas.
                    readDataLength = readDataStart + readDataLength > strLength ? strLength - readDataStart : 720;
                    iResponse<string> iR = this.GetFileData(DataManagerType.LeakTest, FileType.Data, fileGuid, readDataStart, readDataLength);
                    string[] frs2 = iR.Result.Split(',');
                    string strFormat = this.GetFormatBase64String(frs2[0]);
                    byte[] bs = System.Convert.FromBase64String(strFormat);
                    byteAll.AddRange(bs);
                    readDataStart += bs.Length;
                } while (readDataStart < strLength);
                string content = System.Text.Encoding.UTF8.GetString(byteAll.ToArray());
                string[] strs = content.Replace("\0", "").Trim().Replace("\n", "").Split('\r');
                string[] preStr = strs[0].Split(',');
                item.LeakTestHeader.DataDate = preStr[0];
                item.LeakTestHeader.PressureRange = preStr[1];
                item.LeakTestHeader.Temperature = preStr[2];

                item.LeakTestData.DataDate = new List<string>();
                item.LeakTestData.PressureValue = new List<double>();
                item.LeakTestData.TemperatureValue = new List<double>();
                for (int i = 1; i < strs.Length; i++)
                {
                    string[] lastStr = strs[i].Split(',');
                    item.LeakTestData.DataDate.Add(lastStr[0]);
                    item.LeakTestData.PressureValue.Add(lastStr[1].ICStringToDouble());
                    item.LeakTestData.TemperatureValue.Add(lastStr[2].ICStringToDouble());
                }
                return item;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        [Obsolete()]
        public System.Drawing.Image GetDataManagerImage(DataManagerType managerType, string fileGuid, int readDataStart = 0, int readDataLength = 720)
        {
            try
            {
                int strLength = this.GetFileDataLength(managerType, FileType.Image, fileGuid).Result;
                List<byte> byteAll = new List<byte>();
                do
                {
                    // Same chunk sizing. The collected bytes then form one image, whose stream is
                    // left open.
                    readDataLength = readDataStart + readDataLength > strLength ? strLength - readDataStart : 720;
                    iResponse<string> iR = this.GetFileData(managerType, FileType.Image, fileGuid, readDataStart, readDataLength);
                    string[] frs2 = iR.Result.Split(',');
                    string strFormat = this.GetFormatBase64String(frs2[0]);
                    byte[] bs = System.Convert.FromBase64String(strFormat);
                    byteAll.AddRange(bs);
                    readDataStart += bs.Length;
                } while (readDataStart < strLength);
                MemoryStream stream = new MemoryStream(byteAll.ToArray(), 0, byteAll.ToArray().Length);
                return Image.FromStream(stream);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #endregion

        #endregion

        #region 方法
        /// <summary>
        /// Shared by all instances. The VID and PID setters change which USB devices
        /// GetAllOnlineUSBDevices finds, for every caller.
        /// </summary>
        private static int _vid = 11801;
        private static int _pid = 673;

        public static int VID
        {
            get { return PGC2Base._vid; }
            set { PGC2Base._vid = value; }
        }

        public static int PID
        {
            get { return PGC2Base._pid; }
            set { PGC2Base._pid = value; }
        }

        public static List<DeviceProperties> GetAllOnlineUSBDevices()
        {
            List<DeviceProperties> tlist = new List<DeviceProperties>();
            // Fills a new list with every USB device that matches the current static VID and PID.
            USBDevice.Find(_vid, _pid, ref tlist);
            return tlist;
        }
        #endregion

        #region 私有方法
        private bool isPGC2(string versionPrefix)
        {
            // Case-insensitive substring test on the version text.
            if (versionPrefix.ToUpper().Contains("PGC"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 格式化base64字符串
        /// </summary>
        /// <param name="base64Str"></param>
        /// <returns></returns>
        private string GetFormatBase64String(string base64Str)
        {
            // Removes '%' and ',', turns spaces back into '+', then pads with '=' to a multiple of
            // four. A 10-character string gets two '=' to reach 12, and a 12-character string is
            // left unchanged.
            string strFormat = base64Str.Trim().Replace("%", "").Replace(",", "").Replace(" ", "+");
            if (strFormat.Length % 4 > 0) strFormat = strFormat.PadRight(strFormat.Length + 4 - strFormat.Length % 4, '=');
            return strFormat;
        }

        private PressureType GetPressureType(string param)
        {
            // Maps the single-letter type codes, plus UnKnown. Any other text falls back to G.
            switch (param)
            {
                case "A": return PressureType.A;
                case "D": return PressureType.D;
                case "G": return PressureType.G;
                case "S": return PressureType.S;
                case "UnKnown": return PressureType.UnKnown;
                case "V": return PressureType.V;
                default: return PressureType.G;
            }
        }

        public iResponse<PressureRange> GetPressureRangeOld(bool isSymbol = true)
        {
            string WriteCmd;
            if (isSymbol)
                WriteCmd = "PRESsure:RANGe? 1";
            else
                WriteCmd = "PRESsure:RANGe? 0";
            AnalyseReturnValueHandler<PressureRange> analyseHandle = (string[] returnValue, out PressureRange result) =>
            {
                result = new PressureRange();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Takes the first two number-like runs as the lower and upper limits; fewer
                    // than two numbers fail the parse. The unit text is the whole reply with its
                    // first parenthesised group and all spaces removed.
                    Regex r = new Regex(@"-*\d*\.*\d+");
                    MatchCollection mc = r.Matches(returnValue[0]);
                    Regex r1 = new Regex(@"\(.*?\)");
                    string s = returnValue[0].Replace(r1.Match(returnValue[0]).ToString(), "").Replace(" ", "");
                    if (mc.Count >= 2)
                    {
                        result = new PressureRange(mc[0].Value.ICStringToDouble(), mc[1].Value.ICStringToDouble(), Unit.Parse(s));
                        return true;
                    }
                }
                return false;
            };
            return OnExecute(analyseHandle, WriteCmd);
        }

        private iResponse<Pressure> InnerGetBarosensorPressure(string cmd)
        {
            // Shared pressure parser for a caller-supplied command. Value and unit must both
            // convert. A numeric unit goes through PressureUnit.TryParse(int), and a text unit
            // uses only the part before its first '.'.
            AnalyseReturnValueHandler<Pressure> analyseHandle = (string[] returnValue, out Pressure result) =>
            {
                string[] nowValue = returnValue[0].Trim().Split(',');
                if (nowValue.Length > 1)
                {
                    double iv = double.NaN;
                    Unit iUnit = PressureUnit.unknown;
                    Regex r = new Regex(@"\d");
                    if (r.IsMatch(nowValue[1]))
                    {
                        int iu = nowValue[1].ICStringToInt32();
                        if (iAnalyzer.ICStringToDouble(nowValue[0], out iv) &&
                            PressureUnit.TryParse(iu, out iUnit))
                        {
                            result = new Pressure(iv, iUnit);
                            return true;
                        }
                    }
                    else
                    {
                        if (iAnalyzer.ICStringToDouble(nowValue[0], out iv) &&
                           PressureUnit.TryParse(nowValue[1].Split('.')[0].Trim(), out iUnit))
                        {
                            result = new Pressure(iv, iUnit);
                            return true;
                        }
                    }
                }
                result = Pressure.Empty;
                return false;
            };
            return OnExecute<Pressure>(analyseHandle, cmd);
        }
        #endregion

        #region 数据转换方法
        public iResponse SetCommand(string cmd)
        {
            // One short try with no error check, for commands whose reply is not needed, such as
            // SetElectricityFunction.
            var result = Execute(new iPolicy(100, 10, 1), cmd);
            return new iResponse(new List<iResult>() { result });
        }
        public iResponse<string> GetAdapterType()
        {
            string WriteCmd = "DIAGnostic:CHARger:VBUS?";
            return OnExecute(WriteCmd);
        }
        public iResponse<string> GetRamTest()
        {
            string WriteCmd = "DIAGnostic:FRAM:TEST?";
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 获取U盘的目录是否存在
        /// </summary>
        /// <param name="path">目录名称</param>
        /// <returns></returns>
        public iResponse<string> UmemoryExistDirectory(string path)
        {
            // The path is wrapped in double quotes exactly as given.
            string WriteCmd = "MMEMory:EXISt:DIREctory? \"" + path + "\"";
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 从u盘写入文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="file">文件数据（可以是任何格式）</param>
        /// <returns></returns>
        public iResponse<string> WriteToUmemory(string path, string file)
        {
            // The bytes come from Encoding.Default, which depends on the platform's default
            // encoding. The CRC is taken over those same bytes, before Base64 encoding.
            byte[] bt = Encoding.Default.GetBytes(file);
            string value = Convert.ToBase64String(bt);


            CRCEntity tem = new CRCEntity(CRCCoding.GBK32897);
            uint crc = (uint)tem.Sum(bt);
            // Layout: quoted path, Base64 data, then the CRC as an unsigned decimal number.
            string WriteCmd = string.Format("MMEMory:FILE \"{0}\",{1},{2}", path, value, crc);
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 获取文件数据
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>返回文件内容  返回字符串</returns>
        public iResponse<string> GetUmemoryData(string path)
        {
            string WriteCmd = "MMEMory:DATA? \"" + path + "\"";
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 删除文件数据
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns></returns>
        public iResponse<string> DeleteUmemoryData(string path)
        {
            string WriteCmd = "MMEMory:DELete \"" + path + "\"";
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 开关量切换
        /// </summary>
        /// <param name="swNo">1和2分别代表第一个和第二个开关量</param>
        /// <returns></returns>
        public iResponse SwitchOutput(string swNo, string high)
        {
            // Switch number and level are joined with a comma and sent with the default policy,
            // unchecked.
            string WriteCmd = "DIAGnostic:SWITch:OUTPut " + swNo + "," + high;
            var result = Execute(WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse SetFeatureModule(ExternalModuleType module)
        {
            // The module is sent by its enum name, for example Gauge.
            string WriteCmd = string.Format("DIAGnostic:FEATures:MODUle {0}", module);
            var result = Execute(WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<ExternalModuleType> GetFeatureModule()
        {
            string WriteCmd = "DIAGnostic:FEATures:MODUle?";
            AnalyseReturnValueHandler<ExternalModuleType> analyseHandle = (string[] returnValue, out ExternalModuleType result) =>
            {
                if (returnValue == null || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = ExternalModuleType.NULL;
                    return false;
                }
                // Enum.Parse accepts either a name or a number, so a reply of 4 yields Gauge. Text
                // that is neither throws.
                result = (ExternalModuleType)Enum.Parse(typeof(ExternalModuleType), returnValue[0]);
                return true;
            };
            return OnExecute<ExternalModuleType>(analyseHandle, WriteCmd);
        }

        public iResponse<string> GetSwitchMeasureState()
        {
            String WriteCmd = "ELECtricity:MEASure?";
            AnalyseReturnValueHandler<String> analyseHandle = (String[] returnValue, out String result) =>
            {
                result = "";
                if (string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    // Returns field 1 of the measurement reply, which for a switch is the state
                    // text.
                    string[] temp = returnValue[0].Split(',').ToArray();
                    result = temp[1];
                    return true;
                }
            };
            return OnExecute<String>(analyseHandle, WriteCmd);
        }
        /// <summary>
        /// 获取语言
        /// </summary>
        /// <returns></returns>
        public iResponse<Selbera.Comm.Data.Common.Languages> GetLanguage()
        {
            string WriteCmd = "SYSTem:LANGuage?";
            AnalyseReturnValueHandler<Languages> analyseHandle = (string[] returnValue, out Languages result) =>
                {
                    // Only zh-CN and en-US are recognised. Any other reply fails with UnKnown.
                    if (returnValue[0].Equals("zh-CN"))
                    {
                        result = Languages.CN;
                        return true;
                    }
                    else if (returnValue[0].Equals("en-US"))
                    {
                        result = Languages.EN;
                        return true;
                    }
                    result = Languages.UnKnown;
                    return false;
                };
            return OnExecute<Languages>(analyseHandle, WriteCmd);
        }
        /// <summary>
        /// 设置语言 暂只开放中英文切换，其他语言后续增加
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public iResponse SetLanguage(Selbera.Comm.Data.Common.Languages language)
        {
            List<iResult> res = new List<iResult>();
            string tempStr = string.Empty;
            if (language == Languages.CN)
            {
                // Reads the current language first, and returns that read response without writing
                // when the device already uses the requested language.
                iResponse<Languages> iLan = GetLanguage();
                if (iLan.IsCorrect && iLan.Result == Languages.CN)
                    return iLan;
                // The write carries the locale name and a trailing 0.
                tempStr = "zh-CN,0";
                res.AddRange(iLan.Content);
            }
            else if (language == Languages.EN)
            {
                iResponse<Languages> iLan = GetLanguage();
                if (iLan.IsCorrect && iLan.Result == Languages.EN)
                    return iLan;
                tempStr = "en-US,0";
                res.AddRange(iLan.Content);
            }
            else
            {
                // Any language other than CN or EN fails with Fault4000 before any I/O.
                return new iResponse(res, iErrorCode.Fault4000);
            }
            string WriteCmd = "SYSTem:LANGuage " + tempStr;
            return OnExecuteCheckError(WriteCmd);
        }
        /// <summary>
        /// 设置设备开机logo
        /// </summary>
        /// <param name="Company"></param>
        /// <returns></returns>
        public iResponse SetDeviceBootLogo(CompanyName Company)
        {
            List<iResult> res = new List<iResult>();
            string name = string.Empty;
            // Only two CompanyName values map to a logo name. Any other value fails with Fault4000
            // before sending.
            if (Company == CompanyName.ConST)
                name = "ConST";
            else if (Company == CompanyName.Telveria)
                name = "Telveria";
            else
            {
                return new iResponse(res, iErrorCode.Fault4000);
            }
            string WriteCmd = string.Format("DIAGnostic:LOGO \"{0}\"", name);
            return OnExecuteCheckError(WriteCmd);
        }
        /// <summary>
        /// 设置蓝牙开关
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetBLEState(OpenCloseState state)
        {
            // The state is sent as its number, one short try, unchecked.
            string WriteCmd = string.Format("SYSTem:BLE {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }
        /// <summary>
        /// 打开蓝牙模块
        /// </summary>
        /// <returns></returns>
        public iResponse OpenBLE()
        {
            return SetBLEState(OpenCloseState.Open);
        }
        /// <summary>
        /// 关闭蓝牙模块
        /// </summary>
        /// <returns></returns>
        public iResponse CloseBLE()
        {
            return SetBLEState(OpenCloseState.Close);
        }
        /// <summary>
        /// 获取蓝牙信息
        /// </summary>
        /// <param name="bLEInfoItem"></param>
        /// <returns></returns>
        public iResponse<String> GetBleInfo(BLEInfoItem bLEInfoItem)
        {
            // The info item is sent by its enum name.
            string WriteCmd = string.Format("SYSTem:BLE:INFO? {0}", bLEInfoItem);
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 模块通讯
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public iResponse<string> GetModuleInfo(string command)
        {
            // The command text is appended as given. A blank reply fails the parse.
            string WriteCmd = "DIAGnostic:MODule:COMMand " + command;
            AnalyseReturnValueHandler<string> analyseHandle = (string[] returnValue, out string result) =>
            {
                result = "";
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0];
                    return true;
                }
                return false;
            };
            return OnExecute<string>(analyseHandle, WriteCmd);
        }

        public iResponse<String> GetAtmosPCalDataInfo(int Type = 0)
        {
            // Type selects the record under the 3721 prefix: 0 as in GetAtmosPCalData, 1 as in
            // GetAtmosPCalDataSingle. On success Content is replaced with an empty list.
            string WriteCmd = string.Format("CALibration:BARosensor:DATA? 3721,{0}", Type);
            iResponse<String> iRes = OnExecute(WriteCmd);
            if (!iRes.IsCorrect) return new iResponse<string>(iRes.Content, iRes.ErrorCode);
            return new iResponse<string>(new List<iResult>(), iRes.Result);
        }
        /// <summary>
        /// 执行恢复出厂设置
        /// </summary>
        /// <returns></returns>
        public iResponse SetRESTore()
        {
            // Fixed numeric argument, sent as one short try with no reply check.
            string WriteCmd = "DIAGnostic:SYSTem:RESTore 1212144";
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }
        /// <summary>
        /// 获取时区格式
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSystemTimeFormat()
        {
            string WriteCmd = string.Format("SYSTem:TIME:FORMat?");
            return OnExecute(WriteCmd);
        }
        /// <summary>
        /// 获取压力量程 新接口
        /// </summary>
        /// <param name="isSymbol">
        /// true 返回值包含符号
        /// false 返回值不包含符号
        /// </param>
        /// <returns></returns>
        public iResponse<PressureRange> GetPreRange(bool isSymbol = true)
        {
            return GetPressureRange(isSymbol);
        }
        #region 压变升级命令
        /// <summary>
        /// 查询主程序是否正进入升级请求
        /// </summary>
        /// <returns>返回1代表主程序正进入升级请求，0代表主程序没有进入升级请求</returns>
        public iResponse<bool> UpdateInit()
        {
            string WriteCmd = "UPDate:INIt";
            AnalyseReturnValueHandler<bool> analyseHandle = (String[] returnValue, out bool result) =>
            {
                // Any reply parses. The flag is true only for a trimmed 1.
                result = returnValue[0].Trim() == "1";
                return true;
            };
            return OnExecute(analyseHandle, WriteCmd);
        }
        /// <summary>
        /// 查询升级状态
        /// </summary>
        /// <returns>
        /// 0 Updater overtime waited for command after UPDate:STARt 
        /// 1 Invalid command for UPDater program 
        /// 2 RUNNING.
        /// 3 OK(全部程序都已经执行完) 
        /// 4 Fail while preparation 
        /// 5 Package CRC Error 
        /// 6 File download fail 
        /// 7 Other CRC error 
        /// 8 Each general fault during package update process 
        /// 9 Auto Check timeout 
        /// 10 Operator denied update
        /// </returns>
        public iResponse<int> UpdateInfo()
        {
            string WriteCmd = "UPDate:INFo?";
            AnalyseReturnValueHandler<Int32> analyseHandle = (String[] returnValue, out int result) =>
            {
                result = 0;
                int number = 0;
                // A non-numeric reply fails the parse with result 0.
                if (int.TryParse(returnValue[0].Trim(), out number))
                {
                    result = number;
                    return true;
                }
                else
                {
                    result = number;
                    return false;
                }
            };
            return OnExecute(analyseHandle, WriteCmd);
        }
        /// <summary>
        /// 下载升级包
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="base64Str">数据</param>
        /// <param name="CRC16CCITT">CRC校验</param>
        /// <returns>
        /// 需要1-4秒钟的响应时间
        /// </returns>
        public iResponse<bool> UpdateDataDownload(string fileName, string base64Str, string CRC16CCITT)
        {
            // The command starts with a 3721UPDATE: prefix before UPDate:DATa:DOWNload, followed
            // by the file name, Base64 data and CRC separated by commas.
            string WriteCmd = "3721UPDATE:UPDate:DATa:DOWNload " + fileName + "," + base64Str + "," + CRC16CCITT;
            AnalyseReturnValueHandler<bool> analyseHandle = (String[] returnValue, out bool result) =>
            {
                result = returnValue[0].Trim() == "1";
                return true;
            };
            //latest三代升级会不返回
            this.IsSupportECHO = false;
            // Echo is switched off for this one call and then set to true afterwards, not back to
            // whatever value it had before.
            var value = OnExecute(analyseHandle, WriteCmd);
            this.IsSupportECHO = true;
            return value;
        }
        /// <summary>
        /// 升级开始
        /// </summary>
        /// <param name="pageName">升级的页名。如果为空或者绝度路径不存在，则自动使用文件推荐的页。</param>
        /// <param name="isConfirmVersion">升级之前，校验页的版本，默认为1</param>
        /// <param name="isConfirmResult">升级之后，验证运行文件的MD5码，默认为0</param>
        /// <returns></returns>
        public iResponse UpdateStart(string pageName, bool isConfirmVersion, bool isConfirmResult)
        {
            string WriteCmd = "UPDate:STARt";
            // An empty page name sends the bare command and both flags are ignored. Otherwise the
            // quoted page name and the two flags, as 1 or 0, follow.
            if (!string.IsNullOrEmpty(pageName))
            {
                WriteCmd = string.Format("UPDate:STARt \"{0}\",{1},{2}", pageName, Convert.ToInt32(isConfirmVersion), Convert.ToInt32(isConfirmResult));
            }
            return OnExecuteCheckError(WriteCmd);
        }
        #endregion

        #region DPS
        /// <summary>
        /// 获取DPS 在线量程 基础值
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetDPSTValue()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            // Same retry loop as the other 129 module commands. The analysed reply is returned
            // whole.
            string WriteCmd = "129:R:ORGTC";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sValue = string.Empty;
                if (AnalyseResult(out sValue, out ErrorCode, result))
                {
                    return new iResponse<string>(Results, sValue);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetDPSsn()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            string WriteCmd = "129:R:OCODE";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    // Field 3 of the ':'-split reply is the serial. Fewer than four fields end the
                    // call without retrying.
                    string[] temps = sVer.Split(':');
                    if (temps.Length < 4)
                        return new iResponse<string>(Results, ErrorCode);
                    string sn = temps[3];
                    return new iResponse<string>(Results, sn);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 获取版本
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetDPSversion()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            string WriteCmd = "129:R:OVER";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    // Same field-3 rule, applied to the version.
                    string[] temps = sVer.Split(':');
                    if (temps.Length < 4)
                        return new iResponse<string>(Results, ErrorCode);
                    string sn = temps[3];
                    return new iResponse<string>(Results, sn);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 设置开关量状态 true打开 false关闭
        /// </summary>
        /// <returns></returns>
        public iResponse<String> SetDPSQYState(bool isopen = true)
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            // true writes 1 and false writes 0 to OSRAN.
            string WriteCmd = isopen ? "129:W:OSRAN:1" : "129:W:OSRAN:0";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    return new iResponse<string>(Results, sVer);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }


        public iResponse<String> GetDPSRange()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            string WriteCmd = "129:R:ORAN";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    return new iResponse<string>(Results, sVer);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 设置DPS显示的单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns>该命令无返回值，执行查询返回数据错误。</returns>
        public iResponse<String> SetDPSRangeUnit(RangeUnit unit)
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            // The unit is sent as its enum number.
            string WriteCmd = string.Format("129:W:OUNIT:{0}", (int)unit);
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    return new iResponse<string>(Results, sVer);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 设置满量程基础值密钥
        /// </summary>
        /// <param name="Open"></param>
        /// <returns></returns>
        public iResponse<String> SetDPSFixValue(bool Open, double Up, double Zero, double Low)
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            string s = Open ? "1" : "0";
            // Flag, upper, zero and lower values separated by colons. The doubles are formatted by
            // string.Format in the current culture.
            string WriteCmd = string.Format("129:W:OGTC:{0}:{1}:{2}:{3}", s, Up, Zero, Low);
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    return new iResponse<string>(Results, sVer);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 获取满量程密钥
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetDPSFixValue()
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            string WriteCmd = "129:R:OGTC";
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    return new iResponse<string>(Results, sVer);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 压力最大/最小值清除。清除电接点压力开关每次出现故障时停止时的最大／最小压力值记录。 
        /// </summary>
        public iResponse<String> SetPressureClearRecoder()
        {
            // Writing 1 to DANGP clears the stored minimum and maximum values;
            // GetPressureClearRecoder reads them.
            string WriteCmd = "129:W:DANGP:1";
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    return new iResponse<string>(Results, sVer);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 获取压力最大/最小值
        /// </summary>
        public iResponse<String> GetPressureClearRecoder()
        {
            string WriteCmd = "129:R:DANGP";
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    return new iResponse<string>(Results, sVer);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(Results, ErrorCode);
        }

        /// <summary>
        /// 获取DPS当前动作模式
        /// </summary>
        /// <returns>true表示当前模式为单点模式，false当前模式为压力开关模式。</returns>
        public iResponse<bool> GetDPSisDuodiannihe()
        {
            string WriteCmd = "129:R:OPOYSAT";
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    // A field 3 equal to 1 means true. Fewer than four fields end the call without
                    // retrying.
                    string[] temps = sVer.Split(':');
                    if (temps.Count() < 4)
                    {
                        return new iResponse<bool>(Results, ErrorCode);
                    }
                    return new iResponse<bool>(Results, temps[3].Trim() == "1");
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<bool>(Results, ErrorCode);
        }

        /// <summary>
        /// 获取DPS当前动作模式
        /// </summary>
        /// <returns>true表示当前模式为线性差值模式，false表示非线性插值模式。</returns>
        public iResponse<bool> GetDPSisxianxingchazhi()
        {
            string WriteCmd = "129:R:MWORK";
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    // Here the whole analysed reply is compared with 1, not one field of it.
                    if (string.IsNullOrWhiteSpace(sVer))
                    {
                        return new iResponse<bool>(Results, ErrorCode);
                    }
                    return new iResponse<bool>(Results, sVer == "1");
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<bool>(Results, ErrorCode);
        }

        /// <summary>
        /// 获取DPS当前动作点的点数
        /// </summary>
        public iResponse<PTJS> GetDPSPTjieshu()
        {
            string WriteCmd = "129:R:OPOYPRA";
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    if (string.IsNullOrWhiteSpace(sVer))
                    {
                        return new iResponse<PTJS>(Results, ErrorCode);
                    }
                    // Exactly five fields are needed. Fields 3 and 4 become PJS and TJS through
                    // int.Parse.
                    string[] tsr = sVer.Split(':');
                    if (tsr.Length == 5)
                    {
                        return new iResponse<PTJS>(Results, new PTJS() { PJS = int.Parse(tsr[3].Trim()), TJS = int.Parse(tsr[4].Trim()) });
                    }
                    return new iResponse<PTJS>(Results, ErrorCode);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PTJS>(Results, ErrorCode);
        }

        /// <summary>
        /// 获得非线性系数 线性系数
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetDPSJZStr(int Pint, int Tint)
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            PTJZ Resultptjz = new PTJZ();
            // Pint and Tint are sent as the two selectors, and the raw reply is returned.
            // GetDPSNHXS sends the same command and decodes the reply.
            string WriteCmd = string.Format("129:R:OPOYCOE:{0}:{1}", Pint, Tint);
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    if (string.IsNullOrWhiteSpace(sVer)) return new iResponse<String>(Results, ErrorCode);
                    return new iResponse<String>(Results, sVer);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<String>(Results, ErrorCode);
        }

        /// <summary>
        /// 获得非线性系数 线性系数
        /// </summary>
        /// <returns></returns>
        public iResponse<PTJZ> GetDPSNHXS(int Pint, int Tint)
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            PTJZ Resultptjz = new PTJZ();
            string WriteCmd = string.Format("129:R:OPOYCOE:{0}:{1}", Pint, Tint);
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sVer = string.Empty;
                if (AnalyseResult(out sVer, out ErrorCode, result))
                {
                    if (string.IsNullOrWhiteSpace(sVer))
                    {
                        return new iResponse<PTJZ>(Results, ErrorCode);
                    }
                    string[] tsrs = sVer.Split(':');
                    // Coefficients start at field 5. A field longer than eight characters gives
                    // two 8-digit hex floats, from characters 0 to 7 and 8 to 15; a shorter field
                    // gives one. The loop breaks once the count check finds more than five values.
                    if (tsrs.Length > 5)
                    {
                        for (int i = 5; i < tsrs.Length; i++)
                        {
                            if (tsrs[i].Length > 8)
                            {
                                string s1 = tsrs[i].Substring(0, 8);
                                string s2 = tsrs[i].Substring(8, 8);
                                Resultptjz.TJZ.Add(HexTofloat(s1));
                                if (Resultptjz.TJZ.Count > 5) break;
                                Resultptjz.TJZ.Add(HexTofloat(s2));
                                if (Resultptjz.TJZ.Count > 5) break;
                            }
                            else
                            {
                                if (Resultptjz.TJZ.Count > 5) break;
                                string s1 = tsrs[i].Substring(0, 8);
                                Resultptjz.TJZ.Add(HexTofloat(s1));
                            }
                        }
                        return new iResponse<PTJZ>(Results, Resultptjz);
                    }
                    else
                        return new iResponse<PTJZ>(Results, ErrorCode);
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PTJZ>(Results, ErrorCode);
        }

        /// <summary>
        /// hex字段转float
        /// </summary>
        /// <param name="HEXstr"></param>
        /// <returns></returns>
        private float HexTofloat(string HEXstr)
        {
            // Splits the hex text into byte pairs and reverses their order before
            // BitConverter.ToSingle. On a little-endian host, 3F800000 becomes the bytes 00 00 80
            // 3F and yields 1.0. Any conversion error returns 0.
            try
            {
                String[] ss;
                byte[] bbb;
                string aa = "";
                for (int i = 0; i < HEXstr.Length; i += 2)
                {
                    aa += HEXstr.Substring(i, 2);
                    aa += " ";
                }
                ss = aa.Trim().Split(' ');
                bbb = new byte[ss.Length];
                for (int i = 0; i < ss.Length; i++)
                {
                    bbb[i] = Convert.ToByte(ss[ss.Length - 1 - i], 16);

                }
                return BitConverter.ToSingle(bbb, 0);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取PCB版本
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetPCBSystemVer()
        {
            // Asks for the version of one fixed file path. Each run of four backslashes in the
            // literal puts two backslashes into the command text.
            string WriteCmd = "DIAGnostic:VERSion? \"FlashDisk\\\\PGC\\\\registry\\\\App.InitialRegistry.exe\"";
            return OnExecute(WriteCmd);
        }
        #endregion

        /// <summary>
        /// 设置蜂鸣器声音大小 0-100 0为mute
        /// </summary>
        public iResponse SetDevVoice(int percentage)
        {
            string WriteCmd = string.Format("SYSTem:VOLume {0}", percentage);
            var result = Execute(WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }
        /// <summary>
        /// 返回值例如:100percent
        /// </summary>
        public iResponse<int> GetDevVoice()
        {
            string WriteCmd = "SYSTem:VOLume?";
            AnalyseReturnValueHandler<Int32> analyseHandle = (String[] returnValue, out int result) =>
            {
                if (returnValue == null || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = Int32.MinValue;
                    return false;
                }
                // The reply carries a suffix, such as "100percent".
                return int.TryParse(returnValue[0].Replace("percent", string.Empty), out result);
            };
            return OnExecute<Int32>(analyseHandle, WriteCmd);
        }
        /// <summary>
        /// 执行自定义指令
        /// </summary>
        /// <param name="cmd">指令</param>
        /// <param name="ALL">总等待时间</param>
        /// <param name="wait">单条超时时间</param>
        /// <param name="trynum">重试次数</param>
        /// <returns></returns>
        public iResponse<string> SendCMD(String cmd, int ALL = 1000, int wait = 100, int trynum = 3)
        {
            // The text is sent as raw ASCII bytes under a policy chosen by the caller. A reply of
            // five bytes or fewer counts as a failure, as does a failed exchange; both report
            // Fault0000 with the raw result attached.
            var result = Execute(new iBinaryCommand(System.Text.Encoding.ASCII.GetBytes(cmd)), new iPolicy(ALL, wait, trynum));
            if (result.IsCorrect)
            {
                if (result.Data.Length > 5)
                {
                    // Longer replies are decoded as UTF-8 and returned whole, without trimming the
                    // terminator.
                    string resultString = Encoding.UTF8.GetString(result.Data);
                    return new iResponse<string>(new List<iResult>() { result }, resultString);
                }
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
            }
            return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }
        #region 压变

        public iResponse<PressureRange> GetATMRange()
        {
            String WriteCmd = "133:R:ORAN";
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();
            int RetryNum = 0;
            while (true)
            {
                iResult result = Execute(WriteCmd);
                Results.Add(result);
                string sValue = string.Empty;
                if (AnalyseResult(out sValue, out ErrorCode, result))
                {
                    // The echo prefix 133:F:ORAN: is removed. The rest must split on ':' into more
                    // than two fields.
                    string number = sValue.Replace("133:F:ORAN:", "");
                    if (number.Length > 1)
                    {
                        string[] temps = number.Split(':');
                        if (temps.Length > 2)
                        {
                            // Each limit is a number followed by letters, so -1.5kPa gives group 1
                            // as -1.5 and group 4 as kPa. The unit comes from the lower limit
                            // only.
                            string pattern = "(([-+]?\\d+)(\\.\\d+)?)([A-Za-z]+)";
                            Match result1 = Regex.Match(temps[0], pattern);
                            Match result2 = Regex.Match(temps[1], pattern);

                            if (result1.Success && result2.Success)
                            {
                                Double number1 = Double.NaN;
                                Double number2 = Double.NaN;
                                Unit res = PressureUnit.unknown;
                                if (DataConverter.ICStringToDouble(result1.Groups[1].Value, out number1) && DataConverter.ICStringToDouble(result2.Groups[1].Value, out number2) && PressureUnit.TryParse(result1.Groups[4].Value, out res))
                                {
                                    return new iResponse<PressureRange>(Results, new PressureRange(number1, number2, res));
                                }
                            }
                        }
                    }
                }
                if (RetryNum++ > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(Results, ErrorCode);
        }

        /// <summary>
        /// 同时切换大气压与压力的ptype
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetPTypeSwitch(OpenCloseState state)
        {
            string WriteCmd = string.Format("DIAGnostic:FEATures:PTYPe {0}", (int)state);
            // The state is sent as its number, one short try, unchecked.
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetPTypeSwitch()
        {
            string WriteCmd = "DIAGnostic:FEATures:PTYPe?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (String[] returnValue, out OpenCloseState result) =>
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Only an exact 1 means Open, as in the other OpenCloseState readers.
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        /// <summary>
        /// 查询大气压在线状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetATM()
        {
            string WriteCmd = "DIAGnostic:FEATures:ATM?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (String[] returnValue, out OpenCloseState result) =>
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }
        /// <summary>
        /// 设置大气压的开关：开启后如果用户没有进行操作，大气压模块会发送使能命令，exec指令需要先搭载使能指令
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetATM(OpenCloseState state)
        {
            string WriteCmd = string.Format("DIAGnostic:FEATures:ATM {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        #endregion

        #region wlan

        public iResponse SetWLANState(OpenCloseState state)
        {
            // The WLAN commands share one pattern: setters send the state number once without
            // checking, and getters map an exact 1 to Open.
            string WriteCmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetWLANState()
        {
            string WriteCmd = "SYSTem:COMMunicate:SOCKet:WLAN?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (String[] returnValue, out OpenCloseState result) =>
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        public iResponse SetWLANDHCP(OpenCloseState state)
        {
            // DHCP on or off as 1 or 0, one short unchecked try.
            string WriteCmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:DHCP {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetWLANDHCP()
        {
            string WriteCmd = "SYSTem:COMMunicate:SOCKet:WLAN:DHCP?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (String[] returnValue, out OpenCloseState result) =>
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        public iResponse SetWLANCONNect(string SSID, string PWD)
        {
            // The SSID and password are placed inside double quotes exactly as given.
            string WriteCmd = "SYSTem:COMMunicate:SOCKet:WLAN:CONNect \"" + SSID + "\",\"" + PWD + "\"";
            var result = Execute(new iPolicy(100, 10, 1), WriteCmd);
            return new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetWLANCONNect()
        {
            string WriteCmd = "SYSTem:COMMunicate:SOCKet:WLAN:CONNect?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandle = (String[] returnValue, out OpenCloseState result) =>
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // A reply of exactly 1 reads as Open, meaning connected; any other non-blank
                    // reply reads as Close.
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(analyseHandle, WriteCmd);
        }

        public iResponse<string> GetWLANADDRess()
        {
            string WriteCmd = "SYSTem:COMMunicate:SOCKet:WLAN:ADDRess?";
            AnalyseReturnValueHandler<string> analyseHandle = (String[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Returns the address text as the device sent it. A blank reply fails the
                    // parse.
                    result = returnValue[0];
                    return true;
                }
                return false;
            };
            return OnExecute<string>(analyseHandle, WriteCmd);
        }
        #endregion

        #endregion
    }
}
