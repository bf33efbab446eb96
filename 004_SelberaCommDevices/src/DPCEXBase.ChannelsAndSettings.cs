/*
 * Drives a device over text commands. Each method builds a SCPI-style command or query string,
 * sends it with Execute, and returns an iResponse that holds that one iResult. Queries hand the
 * reply to AnalyseResult along with an inline parser. The parser splits the first reply string on
 * commas and spaces and converts fields with ICStringToDouble, ICStringToInt32, Unit.Parse or
 * Enum.Parse. Setters send enum integers or doubles formatted by DataConverter.DoubleToICString
 * and parse no reply. The methods here keep nothing between calls; GetChannelReading may add a
 * second query through GetChannelTCConfig or GetChannelRTDConfig, and ChannelTCRJRecheck repeats a
 * status query with sleeps until it reads 0.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.LogDataIntegration;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.DPCEX.Data.Common;
using Selbera.Comm.Devices.DPCEX.Data.Communication;
using Selbera.Comm.Devices.DPCEX.Data.Enums;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Newtonsoft.Json;
using Selbera.Utilities;
using CommKit = Selbera.Comm.Devices.DPCEX.CommunicationKit;

namespace Selbera.Comm.Devices {
    /// <summary>
    /// DPCEXSeries设备基类
    /// </summary>
    public partial class DPCEXBase : SCPI_ECHO_BaseDevice,
        IVersionReadable,
        IVersionStringReadable,
        IDevTypeModifiable,
        ISerialNumberModifiable,
        IDevGUIDModifiable,
        IManufactureDateModifiable,
        ISystemDateTimeModifiable,
        IKeyboardLockable,
        ILanguageModifiable,
        IRestartable,
        IShutDownable,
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
        I24VStateChangable {
        /// <summary>
        /// 获取自检状态
        /// </summary>
        /// <returns>iResponse</returns>
        public iResponse<OpenCloseState> GetSelfTestState() {
            var result = Execute("SYSTem:SELFtest?");
            OpenCloseState returnValue;
            iErrorCode errorCode;
            // The inline parser receives the reply as a string array, and this class reads only
            // its first element. It fills the out value and returns false to reject the reply.
            // When AnalyseResult returns true, the response carries the parsed value; otherwise it
            // carries the error code AnalyseResult produced. Both branches wrap the single iResult
            // from Execute, and most query methods below follow this shape.
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out OpenCloseState returnOut) => {
                returnOut = OpenCloseState.UnKnown;
                // A null or empty reply array is rejected before any indexing, which leaves
                // UnKnown in the out value.
                if(str == null || str.Length < 1) {
                    return false;
                }
                var new_result = str[0].Split(' ');
                if(new_result.Length < 2) {
                    return false;
                }
                // The reply needs at least two space-separated tokens, but only the first is read.
                // Exactly "1" maps to Close and any other token maps to Open. So "1 x" gives Close
                // and "0 x" gives Open, while a bare "1" fails the length check above.
                returnOut = new_result[0].Equals("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            })) {
                return new iResponse<OpenCloseState>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<OpenCloseState>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        /// 获得温度 电量 CJC温度
        /// </summary>
        /// <returns></returns>
        public iResponse<FullSourceValueInfo> GetFullSourceInfo() {
            var result = Execute("SOUR:VAL?");
            FullSourceValueInfo returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out FullSourceValueInfo returnOut) => {
                returnOut = new FullSourceValueInfo();
                if(str == null || str.Length < 1)
                    return false;
                // The reply holds three comma-separated "value unit" pairs, in the order
                // temperature, electric, CJC. Each pair is split on its space: the value goes
                // through ICStringToDouble, and the integer unit code goes through Unit.Parse, of
                // which only the Symbol is kept. Only the array length is checked, so fewer than
                // three pairs, or a pair without a space, makes the indexing throw.
                string[] _out = str[0].Split(',');
                returnOut.TemperatureValue = _out[0].Split(' ')[0].ICStringToDouble();
                returnOut.TemperatureUnit = Unit.Parse(_out[0].Split(' ')[1].ICStringToInt32()).Symbol;
                returnOut.ElectricValue = _out[1].Split(' ')[0].ICStringToDouble();
                returnOut.ElectricUnit = Unit.Parse(_out[1].Split(' ')[1].ICStringToInt32()).Symbol;
                returnOut.CJCValue = _out[2].Split(' ')[0].ICStringToDouble();
                returnOut.CJCUnit = Unit.Parse(_out[2].Split(' ')[1].ICStringToInt32()).Symbol;
                return true;
            })) {
                return new iResponse<FullSourceValueInfo>(new List<iResult> { result },returnValue);
            }
            return new iResponse<FullSourceValueInfo>(new List<iResult> { result },errorCode);
        }


        /// <summary>
        /// 获取内部电池温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetBatteryTemperatureValue() {
            var result = Execute("SOUR:VAL:TEMP?");
            Temperature returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Temperature returnOut) => {
                returnOut = new Temperature();
                if(str == null || str.Length < 1)
                    return false;
                // Takes the second comma field of the reply and splits it into a value and an
                // integer unit code; the first field is skipped. A reply with no comma makes [1]
                // throw instead of returning false.
                var res = str[0].Split(',')[1].Split(' ');
                returnOut = new Temperature(res[0].ICStringToDouble(),Unit.Parse(res[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Temperature>(new List<iResult> { result },returnValue);
            }
            return new iResponse<Temperature>(new List<iResult> { result },errorCode);
        }

        /// <summary>
        /// 获取内部电池电压
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetBatteryVoltageValue() {
            var result = Execute("SOUR:VAL:VOLT?");
            Voltage returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Voltage returnOut) => {
                returnOut = new Voltage();
                if(str == null || str.Length < 1)
                    return false;
                // Same layout as the battery temperature query: the second comma field is read as
                // a value followed by a unit code.
                var res = str[0].Split(',')[1].Split(' ');
                returnOut = new Voltage(res[0].ICStringToDouble(),Unit.Parse(res[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Voltage>(new List<iResult> { result },returnValue);
            }
            return new iResponse<Voltage>(new List<iResult> { result },errorCode);
        }

        /// <summary>
        /// 获取CJC温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetBatteryCJCTemperatureValue() {
            var result = Execute("SOUR:VAL:CJCT?");
            Temperature returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Temperature returnOut) => {
                returnOut = new Temperature();
                if(str == null || str.Length < 1)
                    return false;
                // Reads the second comma field just like the two battery queries above; only the
                // command differs.
                var res = str[0].Split(',')[1].Split(' ');
                returnOut = new Temperature(res[0].ICStringToDouble(),Unit.Parse(res[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Temperature>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<Temperature>(new List<iResult> { result },errorCode);
        }


        #region mA,mV,V,Hz,OHM,Switch 输入输出通道 公用的方法

        /// <summary>
        /// 获得电流 测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Current> GetCurrent_mA() {
            var result = Execute("MEAS:VAL:CURR?");
            Current returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Current returnOut) => {
                returnOut = new Current();
                if(str == null || str.Length == 0) {
                    return false;
                }
                // The reply is a single "value unit" pair. A reply with only a value and no space
                // makes _out[1] throw. Unit.Parse turns the integer code into the Unit passed to
                // the Current constructor.
                var _out = str[0].Split(' ');
                returnOut = new Current(_out[0].ICStringToDouble(),Unit.Parse(_out[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Current>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<Current>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        /// 获得电压 测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetVoltage_mV() {
            // Sends the same MEAS:VAL:VOLT? query as GetVoltage_V below and parses it the same
            // way. The unit in the result comes from the code in the device's reply, not from the
            // method name.
            var result = Execute("MEAS:VAL:VOLT?");
            Voltage returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Voltage returnOut) => {
                returnOut = new Voltage();
                if(str == null || str.Length == 0) {
                    return false;
                }
                var _out = str[0].Split(' ');
                returnOut = new Voltage(_out[0].ICStringToDouble(),Unit.Parse(_out[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Voltage>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<Voltage>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        /// 获得电压 测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetVoltage_V() {
            // Uses the same command and parse as GetVoltage_mV, so both return equal readings for
            // the same device state.
            var result = Execute("MEAS:VAL:VOLT?");
            Voltage returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Voltage returnOut) => {
                returnOut = new Voltage();
                if(str == null || str.Length == 0) {
                    return false;
                }
                var _out = str[0].Split(' ');
                returnOut = new Voltage(_out[0].ICStringToDouble(),Unit.Parse(_out[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Voltage>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<Voltage>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        /// 获得频率 测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Frequency> GetFrequency_Hz() {
            var result = Execute("MEAS:VAL:FREQ?");
            Frequency returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Frequency returnOut) => {
                returnOut = new Frequency();
                if(str == null || str.Length == 0) {
                    return false;
                }
                // Uses the same single "value unit" layout as the current reading; a missing unit
                // token throws.
                var _out = str[0].Split(' ');
                returnOut = new Frequency(_out[0].ICStringToDouble(),Unit.Parse(_out[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Frequency>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<Frequency>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        /// 获得电阻 测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Resistance> GetResistance_OHM() {
            // Sends the same MEAS:VAL:RES? query and parse as GetResistance_kOHM; the returned
            // unit is whatever code the device sends.
            var result = Execute("MEAS:VAL:RES?");
            Resistance returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Resistance returnOut) => {
                returnOut = new Resistance();
                if(str == null || str.Length == 0) {
                    return false;
                }
                var _out = str[0].Split(' ');
                returnOut = new Resistance(_out[0].ICStringToDouble(),Unit.Parse(_out[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Resistance>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<Resistance>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        /// 获得电阻 测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Resistance> GetResistance_kOHM() {
            // Same command and parse as GetResistance_OHM; nothing here converts the value to
            // kilo-ohms.
            var result = Execute("MEAS:VAL:RES?");
            Resistance returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out Resistance returnOut) => {
                returnOut = new Resistance();
                if(str == null || str.Length == 0) {
                    return false;
                }
                var _out = str[0].Split(' ');
                returnOut = new Resistance(_out[0].ICStringToDouble(),Unit.Parse(_out[1].ICStringToInt32()));
                return true;
            })) {
                return new iResponse<Resistance>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<Resistance>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        /// 获得开关信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSwitchReading_Switch() {
            var result = Execute("MEAS:VAL?");
            string returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out string returnOut) => {
                returnOut = string.Empty;
                // Unlike most readers here, there is no null check on the array itself. The first
                // element must be non-empty, and the result is the raw second comma field with no
                // trimming or parsing. A non-empty reply without a comma makes _out[1] throw.
                if(!string.IsNullOrEmpty(str[0])) {
                    string[] _out = str[0].Split(',');
                    returnOut = _out[1];
                    return true;
                }
                return false;
            })) {
                return new iResponse<string>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<string>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        ///  设置电流源的值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetCurrent_SOUR(double value) {
            // Setters in this region send the value as formatted by DataConverter.DoubleToICString
            // and wrap the single result without parsing a reply. Any success or failure is only
            // what that iResult carries, and no range is checked here.
            var result = Execute($"SOUR:VAL:CURR {DataConverter.DoubleToICString(value)}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 设置电压源的值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetVoltage_SOUR(double value) {
            var result = Execute($"SOUR:VAL:VOLT {DataConverter.DoubleToICString(value)}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 设置频率源的值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetFrequency_SOUR(double value) {
            var result = Execute($"SOUR:VAL:FREQ {DataConverter.DoubleToICString(value)}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 设置电阻源的值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetResistance_SOUR(double value) {
            var result = Execute($"SOUR:VAL:RES {DataConverter.DoubleToICString(value)}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// TC/RTD测量电阻值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetResistance_TC_RTD(double value) {
            // Uses the MEAS:VAL:RES prefix rather than SOUR:VAL:RES, which SetResistance_SOUR
            // sends.
            var result = Execute($"MEAS:VAL:RES {DataConverter.DoubleToICString(value)}");
            return new iResponse(new List<iResult>() { result });
        }


        #endregion

        #region 通道设置

        /// <summary>
        /// 通道死区设置
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse ChannelDeadZone(double value) {
            // The dead-zone value goes out with the same double formatting as the source setters,
            // with no range check.
            var result = Execute($"CHAN:DEADZONE {DataConverter.DoubleToICString(value)}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 设置通道单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse CHAN_UNIT(string unit) {
            // The unit string is inserted as given: it is unquoted and unchecked.
            var result = Execute($"CHAN:UNIT {unit}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获得通道单位
        /// </summary>
        /// <returns></returns>
        public iResponse<string> CHAN_UNIT() {
            var result = Execute("CHAN:UNIT?");
            string returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out string returnOut) => {
                // The parser always returns true and passes the first reply element through
                // unchanged, with no null or empty check.
                returnOut = str[0];
                return true;
            })) {
                return new iResponse<string>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<string>(new List<iResult>() { result },errorCode);
        }
        #endregion

        #region 热电偶测量方法

        /// <summary>
        /// 设置TC类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse ChannelTCType(TCSensorTypes type) {
            // Enum-valued settings are sent as their integer value, so the enum numbers must match
            // the codes the device expects.
            var result = Execute($"CHAN:TCTYPE {(int)type}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// TC单位修改
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse ChannelTCUnit(TC_UNIT unit) {
            // TC_UNIT goes out as its integer value under CHAN:TCU.
            var result = Execute($"CHAN:TCU {(int)unit}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 设置TC参考端
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse ChannelTCRJType(RJState state) {
            // The reference-junction state is sent as its integer value.
            var result = Execute($"CHAN:TCRJTYPE {(int)state}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获取参考端状态
        /// </summary>
        /// <returns></returns>
        public iResponse<string> ChannelTCRJTypeState() {
            var result = Execute("CHAN:TCSTATUS?");
            string returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out string returnOut) => {
                // Returns the second comma field of the status reply as a raw string;
                // ChannelTCRJRecheck parses the same field as an integer. A reply without a comma
                // makes [1] throw.
                returnOut = str[0].Split(',')[1];
                return true;
            })) {
                return new iResponse<string>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<string>(new List<iResult>() { result },errorCode);
        }

        /// <summary>
        /// 重新检测参考端状态
        /// </summary>
        /// <param name="ms"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public iResponse ChannelTCRJRecheck(int ms,int count) {
            // Integer division spreads ms across count polls. For example, ms=1000 and count=3
            // give 333 ms per wait, about 999 ms in total. A count of 0 throws
            // DivideByZeroException, and a negative count skips the loop.
            var time = ms / count;
            for(int i = 0;i < count;i++) {
                // The wait comes before each poll, including the first, so the earliest possible
                // success comes after one interval.
                Thread.Sleep(time);
                var result = Execute("CHAN:TCSTATUS?");
                int returnValue;
                iErrorCode errorCode;
                // Each poll is analysed on its own. A poll that fails analysis, or that reads
                // anything but 0, moves on to the next wait.
                if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out int returnOut) => {
                    returnOut = -1;
                    if(!string.IsNullOrEmpty(str[0])) {
                        // The state is the status reply's second field, as ChannelTCRJTypeState
                        // reads it.
                        returnOut = int.Parse(str[0].Split(',')[1]);
                        return true;
                    }
                    return false;
                })) {
                    // Returns on the first poll whose status field parses to 0, carrying only that
                    // poll's iResult; results from earlier polls are dropped.
                    if(returnValue == 0) {
                        return new iResponse(new List<iResult>() { result });

                    }
                }
            }
            // Reached when no poll reported 0 or no poll ran, so callers get null rather than an
            // iResponse and must check for it.
            return null;
        }

        /// <summary>
        /// 设置TC内阻
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse Channel_TC_Resist(double value) {
            // The resistance is sent as a formatted double, but GetChannelTCConfig reads it back
            // with ICStringToInt32.
            var result = Execute($"CHAN:TCRES {DataConverter.DoubleToICString(value)}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 当故障电压时
        /// </summary>
        /// <param name="stateFault"></param>
        /// <returns></returns>
        public iResponse Channel_TC_StateFault(StateFault stateFault) {
            // The fault behaviour is sent as the integer value of StateFault.
            var result = Execute($"CHAN:TCSF {(int)stateFault}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获取热电偶配置
        /// </summary>
        /// <returns></returns>
        public iResponse<TCConfigInfo> GetChannelTCConfig() {
            var result = Execute("CHAN:TCTYPE?");
            TCConfigInfo returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out TCConfigInfo returnOut) => {
                returnOut = new TCConfigInfo();
                if(!string.IsNullOrEmpty(str[0])) {
                    // The reply has five comma fields: sensor type, unit, reference-junction flag,
                    // resistance and fault behaviour. Enum.Parse accepts numeric text and returns
                    // that value even when no member has it; non-numeric text must match a member
                    // name. The reply is split again for each field, and fewer than five fields
                    // throws.
                    returnOut.TCSensorTypes = (TCSensorTypes)Enum.Parse(typeof(TCSensorTypes),
                        str[0].Split(',')[0]);
                    returnOut.TCUnit = (TC_UNIT)Enum.Parse(typeof(TC_UNIT),
                        str[0].Split(',')[1]);
                    // The junction counts as open whenever the field contains "1" anywhere, not
                    // only when it equals "1".
                    returnOut.IsTCRJOpen = str[0].Split(',')[2].Contains("1");
                    returnOut.Resistance = str[0].Split(',')[3].ICStringToInt32();
                    returnOut.StateFault = (StateFault)Enum.Parse(typeof(StateFault),
                        str[0].Split(',')[4]);
                    return true;
                }
                return false;
            })) {
                return new iResponse<TCConfigInfo>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<TCConfigInfo>(new List<iResult>() { result },errorCode);
        }
        #endregion

        #region RTD测量方法

        /// <summary>
        /// 设置RTD类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse ChannelRTDType(RTDSensorTypes type) {
            var result = Execute($"CHAN:RTDTYPE {(int)type}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// RTD单位修改
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse ChannelRTDUnit(TC_UNIT unit) {
            // RTD units reuse the TC_UNIT enum but are sent under CHAN:RTDU.
            var result = Execute($"CHAN:RTDU {(int)unit}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获取RTD配置
        /// </summary>
        /// <returns></returns>
        public iResponse<RTDConfigInfo> GetChannelRTDConfig() {
            var result = Execute("CHAN:RTDTYPE?");
            RTDConfigInfo returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out RTDConfigInfo returnOut) => {
                returnOut = new RTDConfigInfo();
                if(!string.IsNullOrEmpty(str[0])) {
                    // Only the first two comma fields, sensor type and unit, are read; any further
                    // fields are ignored. A reply with one field makes [1] throw.
                    returnOut.RTDSensorTypes = (RTDSensorTypes)Enum.Parse(typeof(RTDSensorTypes),str[0].Split(',')[0]);
                    returnOut.RTDUnit = (TC_UNIT)Enum.Parse(typeof(TC_UNIT),str[0].Split(',')[1]);
                    return true;
                }
                return false;
            })) {
                return new iResponse<RTDConfigInfo>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<RTDConfigInfo>(new List<iResult>() { result },errorCode);

        }

        #endregion

        #region  通道打开模式

        /// <summary>
        /// 打开/关闭通道测量
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse ChannelOpen(OpenCloseState state) {
            // The state goes out as its integer value under CHAN:OPEN.
            var result = Execute($"CHAN:OPEN {(int)state}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 通道开关设置
        /// </summary>
        /// <param name="control"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse ChannelSwitchControl(SwitchControlType control,OpenCloseState state) {
            // Both values go as integers in one command, separated by a comma and a space.
            var result = Execute($"CHAN:SWITCH {(int)control}, {(int) state}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获取功能是否打开
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> ChannelParam_FeatureState(FeatureEnum feature) {
            var result = Execute("CHAN:PARAM?");
            OpenCloseState returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out OpenCloseState returnOut) => {
                returnOut = OpenCloseState.Open;
                // CHAN:PARAM? returns flags for all features in one reply: field 0 is HART, 1 is
                // TASK, 2 is DataLogger and 3 is ATM. A field containing "1" maps to Close, and
                // anything else maps to Open. For example, "0,1,0,0" read for TASK gives Close. A
                // blank selected field, or a feature outside these four, returns false, and a
                // reply too short for the index throws.
                var _out = str[0].Split(',');
                if(feature == FeatureEnum.HART) {
                    if(!string.IsNullOrWhiteSpace(_out[0])) {
                        returnOut = _out[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                        return true;
                    }
                } else if(feature == FeatureEnum.TASK) {
                    if(!string.IsNullOrWhiteSpace(_out[1])) {
                        returnOut = _out[1].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                        return true;
                    }
                } else if(feature == FeatureEnum.DataLogger) {
                    if(!string.IsNullOrWhiteSpace(_out[2])) {
                        returnOut = _out[2].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                        return true;
                    }
                } else if(feature == FeatureEnum.ATM) {
                    if(!string.IsNullOrWhiteSpace(_out[3])) {
                        returnOut = _out[3].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                        return true;
                    }
                }
                return false;
            })) {
                return new iResponse<OpenCloseState>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<OpenCloseState>(new List<iResult>() { result },errorCode);
        }

        #endregion

        #region 常规设定
        /// <summary>
        /// 获取操作模式
        /// </summary>
        /// <returns></returns>
        public iResponse<List<ChannelType>> GetConfigChannel_MODE() {
            var result = Execute("CONF:MODE?");
            List<ChannelType> returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out List<ChannelType> returnOut) => {
                returnOut = new List<ChannelType>();
                if(!string.IsNullOrEmpty(str[0])) {
                    // Every comma field becomes one ChannelType, kept in reply order, so a reply
                    // of two fields gives a list of two entries. Any field that Enum.Parse cannot
                    // read throws, so one bad field loses the whole list.
                    string[] array = str[0].Split(',');
                    foreach(var item in array) {
                        returnOut.Add((ChannelType)Enum.Parse(typeof(ChannelType),item));
                    }
                    return true;
                }
                return false;
            })) {
                return new iResponse<List<ChannelType>>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<List<ChannelType>>(new List<iResult>() { result },errorCode);

        }
        #endregion

        #region 一键测量值
        /// <summary>
        /// 获得通道读数
        /// </summary>
        /// <param name="channelType"></param>
        /// <param name="sensorTypes"></param>
        /// <returns></returns>
        public iResponse<ChannelStruct> GetChannelReading(ChannelType channelType = ChannelType.Unknown,int sensorTypes = -1) {

            // Passing channelType and sensorTypes skips extra queries. With Unknown, the type
            // comes from GetChannelType. With -1, the sensor type comes from GetChannelTCConfig or
            // GetChannelRTDConfig, each of which sends its own query after MEAS?.
            var result = Execute("MEAS?");
            ChannelStruct returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out ChannelStruct returnOut) => {
                returnOut = new ChannelStruct() { ChannelValues = new List<ValueAndUnit>() };
                if(string.IsNullOrEmpty(str[0])) {
                    return false;
                }
                // Commas become spaces so that the pairs flatten into one token list. "v0 u0,v1
                // u1,v2 u2" becomes [v0,u0,v1,u1,v2,u2], with values at even indexes and unit
                // codes at odd ones.
                var ret = str[0].Replace(","," ").Split(' ');
                double value = double.NaN;
                // double.TryParse uses the current culture and sets 0 on failure, so an unreadable
                // value comes out as 0 and replaces the NaN start value. The unit code is still
                // read by ICStringToInt32.
                double.TryParse(ret[0],out value);
                // The first pair is stored twice: as ChannelValue and as the first item of
                // ChannelValues, which the TC and RTD branches extend.
                returnOut.ChannelValue = new ValueAndUnit { Unit = Unit.Parse(ret[1].ICStringToInt32()).Symbol,Value = value };
                returnOut.ChannelValues.Add(new ValueAndUnit { Unit = Unit.Parse(ret[1].ICStringToInt32()).Symbol,Value = value });
                returnOut.ChannelType = channelType == ChannelType.Unknown ? GetChannelType().Result : channelType;
                if(returnOut.ChannelType == ChannelType.TC) {
                    // -1 triggers the config lookup, and any other integer is cast straight to
                    // TCSensorTypes. A mV sensor reading keeps one pair. Other TC types read two
                    // more pairs at indexes 2 to 5, so ChannelValues ends with three entries.
                    TCSensorTypes tcType = (TCSensorTypes)(sensorTypes == -1 ? (int)GetChannelTCConfig().Result.TCSensorTypes : sensorTypes);
                    if(tcType == TCSensorTypes.mV) {
                        return true;
                    }
                    double value1 = double.NaN;
                    double.TryParse(ret[2],out value1);
                    returnOut.ChannelValues.Add(new ValueAndUnit { Unit = Unit.Parse(ret[3].ICStringToInt32()).Symbol,Value = value1 });
                    double value2 = double.NaN;
                    double.TryParse(ret[4],out value2);
                    returnOut.ChannelValues.Add(new ValueAndUnit { Unit = Unit.Parse(ret[5].ICStringToInt32()).Symbol,Value = value2 });
                    return true;
                } else if(returnOut.ChannelType == ChannelType.RTD) {
                    // For RTD, an ohm reading keeps one pair. Other sensor types add the pair at
                    // indexes 2 and 3, giving two entries.
                    RTDSensorTypes rtdType = (RTDSensorTypes)(sensorTypes == -1 ? (int)GetChannelRTDConfig().Result.RTDSensorTypes : sensorTypes);
                    if(rtdType == RTDSensorTypes.ohm) {
                        return true;
                    }
                    double value1 = double.NaN;
                    double.TryParse(ret[2],out value1);
                    returnOut.ChannelValues.Add(new ValueAndUnit { Unit = Unit.Parse(ret[3].ICStringToInt32()).Symbol,Value = value1 });
                    return true;
                }
                // Any other channel type keeps just the first pair.
                return true;
            })) {
                return new iResponse<ChannelStruct>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<ChannelStruct>(new List<iResult>() { result },errorCode);

        }



        #endregion

        #region 压力模块

        /// <summary>
        /// 删除所有量程
        /// </summary>
        /// <returns></returns>
        public iResponse PressureModelDelAllRanges() {
            // Sends the delete-all range command and parses no reply.
            var result = Execute("DIAG:PM:RANGE:DELALL");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获取压力模块量程
        /// </summary>
        /// <param name="pressureType"></param>
        /// <returns></returns>
        public iResponse<PressureModelParam> GetPressureModelRangeForPressure(PressureModelType pressureType) {
            // The integer value of pressureType follows the query as its argument.
            var result = Execute($"DIAG:PM:RANG? {(int)pressureType}");
            PressureModelParam returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out PressureModelParam returnOut) => {
                returnOut = new PressureModelParam();
                if(str == null || str.Length < 1) {
                    return false;
                }
                var array = str[0].Split(',');
                // 差压 replies use a four-field layout: unit code, stable flag, stable value, stable
                // time. Every other type uses nine fields: unit, pressure type, resolution,
                // frequency, peel flag, peel value, stable flag, stable value, stable time. Flags
                // are true only for exactly "1", and missing fields throw.
                if(pressureType == PressureModelType.差压) {
                    returnOut.PressureModelType = pressureType;
                    returnOut.PressureUnit = Unit.Parse(array[0].ICStringToInt32());
                    returnOut.IsStable = array[1].Equals("1");
                    returnOut.StableValue = array[2].ICStringToDouble();
                    returnOut.StableTime = array[3].ICStringToDouble();
                } else {
                    returnOut.PressureModelType = pressureType;
                    returnOut.PressureUnit = Unit.Parse(array[0].ICStringToInt32());
                    // PressureType is parsed from the field's text with Enum.Parse, so numeric
                    // codes map to enum values.
                    returnOut.PressureType = (PressureType)Enum.Parse(typeof(PressureType),array[1]);
                    returnOut.Resolution = array[2].ICStringToDouble();
                    returnOut.Frequency = array[3].ICStringToDouble();
                    returnOut.IsPeel = array[4].Equals("1");
                    returnOut.PeelValue = array[5].ICStringToDouble();
                    returnOut.IsStable = array[6].Equals("1");
                    returnOut.StableValue = array[7].ICStringToDouble();
                    returnOut.StableTime = array[8].ICStringToDouble();

                }
                return true;
            })) {
                return new iResponse<PressureModelParam>(new List<iResult>() { result },returnValue);
            }
            return new iResponse<PressureModelParam>(new List<iResult>() { result },errorCode);

        }

        /// <summary>
        /// 设置量程 单独
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public iResponse PressureModelSetRange(PressureModelParam param) {
            var result = new iResult();
            // Each supported model sends its own selector as the first argument: PM620 sends 1,
            // PM600 sends 2 and 压差模块 sends 3. The first two send eleven fields in order: selector,
            // unit, pressure type, resolution, frequency, peel flag, peel value, stable type,
            // stable flag, stable value, stable time. Booleans go as 1 or 0.
            switch(param.PressureModelType) {
                case PressureModelType.PM620:
                    result = Execute($"DIAG:PM:RANG 1,{(int)param.PressureUnit},{(int)param.PressureType},{DataConverter.DoubleToICString(param.Resolution)},{DataConverter.DoubleToICString(param.Frequency)},{(param.IsPeel ? 1 : 0)},{DataConverter.DoubleToICString(param.PeelValue)},{(int)param.StableType},{(param.IsStable ? 1 : 0)},{DataConverter.DoubleToICString(param.StableValue)},{DataConverter.DoubleToICString(param.StableTime)}");
                    break;
                case PressureModelType.PM600:
                    result = Execute($"DIAG:PM:RANG 2,{(int)param.PressureUnit},{(int)param.PressureType},{DataConverter.DoubleToICString(param.Resolution)},{DataConverter.DoubleToICString(param.Frequency)},{(param.IsPeel ? 1 : 0)},{DataConverter.DoubleToICString(param.PeelValue)},{(int)param.StableType},{(param.IsStable ? 1 : 0)},{DataConverter.DoubleToICString(param.StableValue)},{DataConverter.DoubleToICString(param.StableTime)}");
                    break;
                case PressureModelType.压差模块:
                    // 压差模块 sends only the unit and the three stability fields after its selector.
                    result = Execute($"DIAG:PM:RANG 3,{(int)param.PressureUnit},{(param.IsStable ? 1 : 0)},{DataConverter.DoubleToICString(param.StableValue)},{DataConverter.DoubleToICString(param.StableTime)}");
                    break;
                // Any other model type sends nothing, and the response wraps the empty iResult
                // created above.
                default:
                    break;
            }
            return new iResponse(new List<iResult>() { result });
        }
        #endregion

        #region 获取自动化测量电池状态

        /// <summary>
        /// 在自动化测量的时候获取电池状态
        /// </summary>
        /// <returns></returns>
        public iResponse<BatteryState> MEASUREBatteryState() {
            var result = Execute($"MEAS:BATT?");
            BatteryState returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out BatteryState returnOut) => {
                returnOut = BatteryState.Normal;
                // Commas become slashes before an exact comparison, so only the bare replies "0",
                // "1" and "2" are accepted. They map to Normal, LowPower and Charging, and
                // anything else returns false.
                string ret = str[0].Replace(",","/");
                if(ret.Equals("0")) {
                    returnOut = BatteryState.Normal;
                    return true;
                }
                if(ret.Equals("1")) {
                    returnOut = BatteryState.LowPower;
                    return true;
                }
                if(ret.Equals("2")) {
                    returnOut = BatteryState.Charging;
                    return true;
                }
                return false;
            })) {
                return new iResponse<BatteryState>(new List<iResult> { result },returnValue);
            }
            return new iResponse<BatteryState>(new List<iResult> { result },errorCode);
        }

        /// <summary>
        /// 在自动化测量的时候是否在充电状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> MEASUREBatteryChargins() {
            var result = Execute($"MEAS:BATT:CHAR?");
            OpenCloseState returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out OpenCloseState returnOut) => {
                returnOut = OpenCloseState.Open;
                // Uses the same exact-match scheme: "0" gives Open, "1" gives Close, and any other
                // reply fails.
                string ret = str[0].Replace(",","/");
                if(ret.Equals("0")) {
                    returnOut = OpenCloseState.Open;
                    return true;
                }
                if(ret.Equals("1")) {
                    returnOut = OpenCloseState.Close;
                    return true;
                }
                return false;
            })) {
                return new iResponse<OpenCloseState>(new List<iResult> { result },returnValue);
            }
            return new iResponse<OpenCloseState>(new List<iResult> { result },errorCode);
        }


        #endregion

        #region 系统设置

        /// <summary>
        /// 获取出厂日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDateOfManufactureTime() {
            var result = Execute("SYSTem:DOMT?");
            DateTime returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out DateTime returnOut) => {
                returnOut = new DateTime();
                if(!string.IsNullOrWhiteSpace(str[0])) {
                    // Commas become slashes before DateTime.TryParse, which uses the current
                    // culture, so "Y,M,D" is parsed as "Y/M/D". TryParse's result becomes the
                    // parser's result, so an unreadable date fails instead of throwing.
                    string ret = str[0].Replace(",","/");
                    return DateTime.TryParse(ret,out returnOut);

                }
                return false;
            })) {
                return new iResponse<DateTime>(new List<iResult> { result },returnValue);
            }
            return new iResponse<DateTime>(new List<iResult> { result },errorCode);
        }

        /// <summary>
        /// 获得当前语言
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSystemCurrentLanguage() {
            var result = Execute("SYSTem:LANG?");
            string returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out string returnOut) => {
                returnOut = string.Empty;
                if(string.IsNullOrWhiteSpace(str[0])) {
                    return false;
                }
                // Only "ch" and "en" are accepted. The comparison is exact and case-sensitive, so
                // any other reply fails.
                List<string> list = new List<string>() { "ch","en" };
                if(!list.Contains(str[0])) {
                    return false;
                }
                returnOut = str[0];
                return true;
            })) {
                return new iResponse<string>(new List<iResult> { result },returnValue);
            }
            return new iResponse<string>(new List<iResult> { result },errorCode);
        }

        /// <summary>
        /// 设置当前语言
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public iResponse SetSystemCurrentLanguage(string language) {
            // The language goes inside double quotes and is not checked against the "ch" and "en"
            // list that the getter enforces.
            var result = Execute($"SYSTem:LANG \"{language}\"");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 设置显示超时时间
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse DispalyTimeout(int value) {
            // The timeout integer is sent as given, with no range check.
            var result = Execute($"SYSTem:TIMEOUT {value}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 设置自动关机时间
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetAutoPowerOffTime(int value) {
            // The power-off time is sent as a plain integer; GetAutoTimeOff reads the same setting
            // back.
            var result = Execute($"SYSTem:POWeroff {value}");
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获得自动关机
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetAutoTimeOff() {
            var result = Execute("SYSTem:POWeroff?");
            int returnValue;
            iErrorCode errorCode;
            if(AnalyseResult(out returnValue,out errorCode,result,(string[] str,out int returnOut) => {
                returnOut = -1;
                if(!string.IsNullOrEmpty(str[0])) {
                    // int.Parse uses the current culture and throws on text that is not an
                    // integer. -1 remains only when the first element is null or empty and the
                    // parser returns false.
                    returnOut = int.Parse(str[0]);
                    return true;
                }
                return false;
            })) {
                return new iResponse<int>(new List<iResult> { result },returnValue);
            }
            return new iResponse<int>(new List<iResult> { result },errorCode);
        }

        #endregion
    }
}
