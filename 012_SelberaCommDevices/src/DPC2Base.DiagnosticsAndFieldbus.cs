/*
 * Wraps diagnostic, power, firmware-update, HART and PROFIBUS operations of the instrument as text
 * commands on this partial device class. Nearly every method builds one command string and hands
 * it to the base OnExecute family with a parser delegate, or to OnExecuteCheckError when no value
 * is expected. Some calls add an iPolicy, and multi-query calls pass several commands to one
 * OnExecute call. The HART and PROFIBUS methods rely on the instrument's own selection:
 * ConnectHartDevice or ConnectPADevice picks the device that the ONLDEVice queries then address.
 * The HART device list query is the one method that runs its own retry loop over RetryCount and
 * RetryTimeSpan.
 */
using Selbera.Comm.Commander;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using System;
using Selbera.Comm.Devices.DPC2;
using System.Collections.Generic;
using System.Threading;
using HartProcessItem = Selbera.Comm.Devices.DPC2.HartProcessItem;

namespace Selbera.Comm.Devices
{
    public partial class DPC2Base : SCPI_ECHO_BaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable, ILanguageModifiable, IRestartable, IShutDownable
    {
        /// <summary>
        /// 出厂日期
        /// </summary>
        public iResponse<DateTime> GetDiagnosticMFRDate()
        {
            var cmd = "DIAGnostic:MFRDate?";
            // The reply text goes to iAnalyzer.ICStringToDate, so the DateTime in the response is
            // whatever that parser makes of the instrument's date field.
            return OnExecute<DateTime>(iAnalyzer.ICStringToDate, cmd);
        }
        /// <summary>
        /// 设置出厂日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticMFRDate(DateTime date)
        {
            // The date is sent as 14 digits with no separators, year first down to seconds, so any
            // sub-second part of the value is dropped.
            var cmd = "DIAGnostic:MFRDate " + date.ToString("yyyyMMddHHmmss");
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 入厂日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetDiagnosticLFRDate()
        {
            var cmd = "DIAGnostic:LFRDate?";
            return OnExecute<DateTime>(iAnalyzer.ICStringToDate, cmd);
        }
        /// <summary>
        /// 设置入场日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticLFRDate(DateTime date)
        {
            // Uses the same 14-digit layout as the MFRDate setter, so both dates are written in a
            // matching form.
            var cmd = "DIAGnostic:LFRDate " + date.ToString("yyyyMMddHHmmss");
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 诊断软件支持数据清除
        /// </summary>
        /// <returns></returns>
        public iResponse DDiagnosticSystemRestore(PasswordType password)
        {
            // The enum's numeric value is sent, not its name, so the integers behind PasswordType
            // must match what the instrument expects.
            var cmd = string.Format("DIAGnostic:SYSTem:RESTore {0}", (int)password);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取软件信息
        /// </summary>
        /// <returns></returns>
        public iResponse GetDiagnosticSystemInfosScreen()
        {
            var cmd = "DIAGnostic:SYSTem:INFOs:SCREen?";
            // No parser is passed, so the caller gets the raw reply and must read the screen
            // information text itself.
            return OnExecute(cmd);
        }
        /// <summary>
        /// 重新启动
        /// </summary>
        /// <returns></returns>
        public iResponse DiagnosticSystemReboot()
        {
            var cmd = "DIAGnostic:SYSTem:REBoot";
            // Sent through plain OnExecute without an error check; the instrument may drop the
            // link while it restarts, so the reply may be missing.
            return OnExecute(cmd);
        }
        /// <summary>
        /// 查询大气压传感器型号序列号码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDiagnosticBarosensorSN()
        {
            // Module address 133 with R:OTYPE reads the same field that SetAtmosSensorSN writes
            // with W:OTYPE.
            var cmd = "DIAGnostic:MODule:COMMand 133:R:OTYPE";
            return OnExecute<string>(iAnalyzer.ICStringToSN, cmd);
        }
        /// <summary>
        /// 设置大气压传感器型号序列号码
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public bool SetAtmosSensorSN(string sn)
        {
            // The serial text is appended after the colon with no quoting. Only the IsCorrect flag
            // of the result is returned, so error details from the exchange are lost.
            var cmd = "DIAGnostic:MODule:COMMand 133:W:OTYPE:" + sn;
            return Execute(cmd).IsCorrect;
        }
        /// <summary>
        /// The range text is parsed by HartFastReadORAN on this class, not by iAnalyzer.
        /// </summary>
        public iResponse<PressureRange> GetDiagnosticBarosensorRange()
        {
            // This reads module 133, the same one queried for the serial number, and uses its ORAN
            // field instead.
            var cmd = "DIAGnostic:MODule:COMMand 133:R:ORAN";
            return OnExecute<PressureRange>(HartFastReadORAN, cmd);
        }
        /// <summary>
        /// Reads the barometric reading; the Pressure value comes from passing the reply through
        /// HartFastReadGénérateur.
        /// </summary>
        public iResponse<Pressure> GetDiagnosticBarosensor()
        {
            var cmd = "DIAGnostic:BARosensor?";
            return OnExecute<Pressure>(HartFastReadGénérateur, cmd);
        }

        public iResponse<Temperature> GetDiagnosticBarosensorTemperature()
        {
            // The reply goes through TryParseSYSTStr to build the Temperature.
            var cmd = "DIAGnostic:BARosensor:TEMPerature?";
            return OnExecute<Temperature>(TryParseSYSTStr, cmd);
        }

        /// <summary>
        /// The first checker argument picks the operation: 0 closes the check, 1 opens it, 2
        /// selects a function and 3 queries its state.
        /// </summary>
        public iResponse SetCheckerClose()
        {
            var cmd = "DIAGnostic:SCREen:CHECker 0";
            return OnExecuteCheckError(cmd);
        }

        public iResponse SetCheckerOpen(ProgramFunction function)
        {
            string cmd = string.Empty;
            // Only Brightness gets a third argument, the fixed 100; every other function sends
            // just the mode and its enum number, for example "DIAGnostic:SCREen:CHECker 1,n".
            if (function == ProgramFunction.Brightness)
            {
                cmd = string.Format("DIAGnostic:SCREen:CHECker 1,{0},100", Convert.ToInt32(function));
            }
            else
            {
                cmd = string.Format("DIAGnostic:SCREen:CHECker 1,{0}", Convert.ToInt32(function));
            }
            // Opening a check runs under an explicit iPolicy instead of the default one, as do the
            // select and state calls below.
            return OnExecuteCheckError(new iPolicy(3000, 3000, 3), cmd);
        }

        public iResponse SetCheckerSelect(ProgramFunction function)
        {
            // Sends mode 2 with the function's integer value, built the same way as the open
            // command but with no extra argument.
            var cmd = string.Format("DIAGnostic:SCREen:CHECker 2,{0}", Convert.ToInt32(function));
            return OnExecuteCheckError(new iPolicy(3000, 3000, 3), cmd);
        }

        public iResponse<ProgramFunctionCheckResult> GetCheckerState(ProgramFunction function)
        {
            // Inline parser that reads only the first reply field. Enum.TryParse accepts the
            // member name or a numeric string, and the name match is case-sensitive.
            AnalyseReturnValueHandler<ProgramFunctionCheckResult> func = (string[] items, out ProgramFunctionCheckResult desp) =>
            {
                var tmpResult = ProgramFunctionCheckResult.NotTest;
                if (!Enum.TryParse<ProgramFunctionCheckResult>(items[0], out tmpResult))
                {
                    // A field that will not parse throws iException with Fault1006 instead of
                    // returning false.
                    throw new iException(iErrorCode.Fault1006, "解析错误");
                }
                desp = tmpResult;
                return true;
            };

            // The function argument is not part of this command: mode 3 queries the check state
            // with no function number.
            var cmd = "DIAGnostic:SCREen:CHECker 3";
            return OnExecute<ProgramFunctionCheckResult>(func, new iPolicy(3000, 3000, 3), cmd);
        }

        public iResponse<List<string>> GetHostDeviceErrorCodes()
        {
            var cmd = "DIAGnostic:EXCeption?";
            // The exception list comes back as strings through ICStringToListString, one entry per
            // reported code.
            return OnExecute<List<string>>(iAnalyzer.ICStringToListString, cmd);
        }

        public iResponse<OnOFFLineState> GetBatteryState()
        {
            var cmd = "SYSTem:BATTery:ONLIne?";
            // Battery presence uses a SYSTem path, while the adapter query below uses a
            // TEST:MBoard path; both share the on/off-line parser.
            return OnExecute<OnOFFLineState>(iAnalyzer.ICStringToOnOFFLine, cmd);
        }

        public iResponse<OnOFFLineState> GetAdapterState()
        {
            var cmd = "TEST:MBoard:ADAPter?";
            return OnExecute<OnOFFLineState>(iAnalyzer.ICStringToOnOFFLine, cmd);
        }
        /// <summary>
        /// SD卡在线状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OnOFFLineState> GetSDCardOnlineState()
        {
            var cmd = "DIAGnostic:SDCard?";
            return OnExecute<OnOFFLineState>(iAnalyzer.ICStringToOnOFFLine, cmd);
        }

        /// <summary>
        /// A压力模块在线状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OnOFFLineState> GetPM_ExtAOnlineState()
        {
            // MODule1, MODule2 and MODule3 are the A, B and BMP pressure modules in this class.
            // Only the MODule3 query is virtual, so derived devices can change it.
            var cmd = "PRESsure:MODule1:ONLine?";
            return OnExecute<OnOFFLineState>(iAnalyzer.ICStringToOnOFFLine, cmd);
        }
        /// <summary>
        /// B压力模块在线状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OnOFFLineState> GetPM_ExtBOnlineState()
        {
            var cmd = "PRESsure:MODule2:ONLine?";
            return OnExecute<OnOFFLineState>(iAnalyzer.ICStringToOnOFFLine, cmd);
        }

        public virtual iResponse<OnOFFLineState> GetBMPOnlineState()
        {
            var cmd = "PRESsure:MODule3:ONLine?";
            return OnExecute<OnOFFLineState>(iAnalyzer.ICStringToOnOFFLine, cmd);
        }
        public iResponse<BatteryValue> GetBatteryCurrentVolt()
        {
            var cmd = "DIAGnostic:BAttery:CurrentVolt?";
            // The BatteryValue comes from TryParseHIOUT, not from an iAnalyzer parser.
            return OnExecute<BatteryValue>(TryParseHIOUT, cmd);
        }

        public iResponse<bool> UpdateInit()
        {
            // The first step of a firmware update. ICStringToBool turns the reply into a success
            // flag.
            var cmd = "UPDate:INIt";
            return OnExecute<bool>(iAnalyzer.ICStringToBool, cmd);
        }
        public iResponse<int> UpdateInfo(string fileName)
        {
            // The file name is wrapped in double quotes, so names with spaces stay one argument.
            var cmd = "UPDate:INFo? \"" + fileName + "\"";
            return OnExecute<int>(iAnalyzer.ICStringToInt, cmd);
        }

        public iResponse<bool> UpdateDataDownload(string fileName, string base64Str, string CRC16CCITT)
        {
            // The three fields are joined by commas without quoting. Standard Base64 has no
            // commas, so the payload stays one field. The CRC is taken as given and is not
            // computed here.
            var cmd = "3721UPDATE:UPDate:DATa:DOWNload " + fileName + "," + base64Str + "," + CRC16CCITT;
            return OnExecute<bool>(iAnalyzer.ICStringToBool, cmd);
        }

        public iResponse UpdateStart(string pageName, bool isConfirmVersion, bool isConfirmResult)
        {
            var cmd = "UPDate:STARt";

            // A null or empty page name sends the bare command. Otherwise the two flags become 1
            // or 0, so a page name, true and false give UPDate:STARt "name",1,0.
            if (!string.IsNullOrEmpty(pageName))
            {
                cmd = string.Format("UPDate:STARt \"{0}\",{1},{2}", pageName, Convert.ToInt32(isConfirmVersion), Convert.ToInt32(isConfirmResult));
            }
            return OnExecuteCheckError(cmd);
        }

        public iResponse<ResistancePowerSupplyMode> GetHartSupplyMode()
        {
            var cmd = "HART:SUPPLYMODE?";
            // ICStringToEnum maps the reply text onto ResistancePowerSupplyMode.
            return OnExecute<ResistancePowerSupplyMode>(iAnalyzer.ICStringToEnum<ResistancePowerSupplyMode>, cmd);
        }

        public iResponse SetHartSupplyMode(ResistancePowerSupplyMode mode)
        {
            // The mode is sent by enum name, unlike the fieldbus link mode, which is sent as an
            // integer.
            var cmd = "HART:SUPPLYMODE " + mode.ToString();
            return OnExecuteCheckError(cmd);
        }

        public iResponse<bool> GetHartConnectStatus()
        {
            var cmd = "HART:ONLDEVice:CONNected?";
            // Same query as IsHartDeviceConnected but under the default policy.
            return OnExecute<bool>(iAnalyzer.ICStringToBool, cmd);
        }

        public iResponse SearchHart(SearchState state)
        {
            var results = new List<iResult>();
            //开始搜索
            var result = ExetuteNonQuery("HART:SEARCH " + state.ToString());
            results.Add(result);
            return new iResponse(results);
        }

        public iResponse<string> GetHartMassage()
        {
            var cmd = "HART:DEVICES?";
            // Same query as GetHartDevices, but the raw reply is returned without parsing.
            return OnExecute(cmd);
        }

        public iResponse<List<int>> GetHartDevices()
        {
            // Collects every attempt's iResult so the returned response carries the whole exchange
            // history, not just the last attempt.
            var results = new List<iResult>();
            var error = new iErrorCode();
            var displays = new String[0];
            var cmd = "HART:DEVICES?";
            var tryTimes = 0;
            while (true)
            {
                var res = Execute(cmd);
                results.Add(res);
                // Nulls and line breaks are stripped before splitting on semicolons. The first
                // field is the device count and each later field is a comma-separated record whose
                // first part is an address.
                displays = res.GetResultString()
                        .Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(';');
                if (displays.Length < 1) error = iErrorCode.Fault2001;

                var devCount = Double.NaN;
                if (iAnalyzer.ICStringToDouble(displays[0], out devCount))
                {
                    // A count of zero returns an empty list at once, with no retry.
                    if (devCount.Equals(0.0)) return new iResponse<List<int>>(results, new List<int>());
                    // Fewer records than the count marks Fault2001 and falls through to a retry.
                    // For example, "2;5,a" has one record against a count of 2.
                    if (displays.Length - 1 < devCount) error = iErrorCode.Fault2001;
                    else
                    {
                        var RetVal = new List<int>();
                        var flag = true;
                        // Every record after the count is parsed, not just the first devCount of
                        // them. "2;5,a;7,b" yields [5, 7].
                        for (int i = 1; i < displays.Length; i++)
                        {
                            var mes = displays[i].Split(',');
                            // A record without a comma, including the empty last field left by a
                            // trailing semicolon, fails here and forces a retry.
                            if (mes.Length < 2)
                            {
                                flag = false;
                                error = iErrorCode.Fault2001;
                            }
                            else
                            {
                                var str = -1;
                                // A non-numeric address sets Fault3001. The loop keeps going, so
                                // the error kept is from the last bad record.
                                if (!int.TryParse(mes[0], out str))
                                {
                                    flag = false;
                                    error = iErrorCode.Fault3001;
                                }
                                else RetVal.Add(str);
                            }
                        }
                        if (flag) return new iResponse<List<int>>(results, RetVal);
                    }
                }
                else error = iErrorCode.Fault3001;

                // Attempts run until tryTimes exceeds RetryCount, so there are RetryCount + 1
                // tries in all, with RetryTimeSpan slept between them.
                tryTimes++;
                if (tryTimes > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            // Reached only after the retries run out. It returns the last error set together with
            // all collected results.
            return new iResponse<List<int>>(results, error);
        }

        public iResponse ConnectHartDevice(int address)
        {
            var results = new List<iResult>();
            var cmd = "HART:CONnect " + address.ToString();
            // Like SearchHart, this sends without parsing. Success of the connection must be
            // checked afterwards, for example with IsHartDeviceConnected.
            var result = ExetuteNonQuery(cmd);
            results.Add(result);
            return new iResponse(results);
        }

        public iResponse<bool> IsHartDeviceConnected()
        {
            // Uses a policy with Policy.Eof. The HART and PROFIBUS online-device queries below
            // share this shape and differ only in the first value.
            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            var cmd = "HART:ONLDEVice:CONNected?";
            return OnExecute<bool>(iAnalyzer.ICStringToBool, policy, cmd);
        }

        public iResponse<string> GetHartDeviceInfo()
        {
            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            var cmd = "HART:ONLDEVice:INFO?";
            return OnExecute(policy, cmd);
        }

        public iResponse<string> GetHartDeviceSensorInfo()
        {
            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            var cmd = "HART:ONLDEVice:SENSor?";
            return OnExecute(policy, cmd);
        }

        public iResponse<string> GetHartDeviceOutputInfo()
        {
            // The output query, and the combined query below, use 8000 as the first policy value
            // instead of 4000.
            var policy = new iPolicy(8000, 50, 1, Policy.Eof);
            var cmd = "HART:ONLDEVice:OUTput?";
            return OnExecute(policy, cmd);
        }

        public iResponse<string> GetHartDeviceAllInfo()
        {
            var policy = new iPolicy(8000, 50, 1, Policy.Eof);
            var cmd = "HART:ONLDEVice:INFO?";
            var cmd1 = "HART:ONLDEVice:SENSor?";
            var cmd2 = "HART:ONLDEVice:OUTput?";
            // Sends the INFO, SENSor and OUTput queries as one OnExecute call under a shared
            // policy. The text is the same three queries the separate getters issue.
            return OnExecute(policy, cmd, cmd1, cmd2);
        }

        public iResponse<HartProcessItem> GetHartDeviceProcess()
        {
            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            var cmd = "HART:ONLDEVice:PROCess?";
            // The reply goes through GetHartChannel to yield the HartProcessItem.
            return OnExecute<HartProcessItem>(GetHartChannel, policy, cmd);
        }

        public iResponse SetHartDeviceProcess(HartProcessItem item)
        {
            // UnKnown is rejected locally with Fault4000 and an empty result list, so no command
            // is sent.
            if (item == HartProcessItem.UnKnown) return new iResponse<HartProcessItem>(new List<iResult>(), iErrorCode.Fault4000);
            var address = "";
            //特殊处理%这个符号
            if (item == HartProcessItem.Percent) address = "%";
            else address = item.ToString();

            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            var cmd = "HART:ONLDEVice:PROCess " + address;
            return OnExecuteCheckError(policy, cmd);
        }

        public iResponse<ValueAndUnit> GetHartDeviceProcessInfo(HartProcessItem item)
        {
            // Uses the same UnKnown rejection and "%" mapping as SetHartDeviceProcess, so both
            // address items the same way.
            if (item == HartProcessItem.UnKnown) return new iResponse<ValueAndUnit>(new List<iResult>(), iErrorCode.Fault4000);
            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            var address = "";
            //特殊处理%这个符号
            if (item == HartProcessItem.Percent) address = "%";
            else address = item.ToString();
            var cmd = "HART:ONLDEVice:PROCess:VALue? " + address;
            return OnExecute<ValueAndUnit>(iAnalyzer.ICStringToValueAndUnit, policy, cmd);
        }

        public iResponse<ValueAndUnit> GetHartDeviceProcessInfo()
        {
            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            // Without an item argument the query is sent bare.
            var cmd = "HART:ONLDEVice:PROCess:VALue?";
            return OnExecute<ValueAndUnit>(iAnalyzer.ICStringToValueAndUnit, policy, cmd);
        }

        public iResponse<FieldBusConnectType> GetFieldBusConnectType()
        {
            var cmd = "FIELDBUS:LINKMODE?";
            // The link mode reply is parsed by GetMA1FieldStatus.
            return OnExecute<FieldBusConnectType>(GetMA1FieldStatus, cmd);
        }


        public iResponse SetFieldBusConnectType(FieldBusConnectType connectType)
        {
            // Sent as the enum's integer value, so FieldBusConnectType numbers must match the
            // instrument.
            var cmd = string.Format("FIELDBUS:LINKMODE {0}", (int)connectType);
            return OnExecuteCheckError(cmd);
        }

        public iResponse<bool> SearchPA()
        {
            var cmd = "PROFIBUS:SEARCH Start";
            // Bus searches run under an explicit iPolicy with a much larger first value than the
            // other calls.
            var policy = new iPolicy(20000, 3000, 3);
            return OnExecute<bool>(iAnalyzer.ICStringToBool, policy, cmd);

        }
        public iResponse<bool> SearchPA(int startIndex, int endIndex)
        {
            // The bounds are inserted as given, with no range check, so (3, 10) sends
            // "PROFIBUS:SEARCH Start,3,10".
            var cmd = string.Format("PROFIBUS:SEARCH Start,{0},{1}", startIndex, endIndex);
            var policy = new iPolicy(20000, 3000, 3);
            return OnExecute<bool>(iAnalyzer.ICStringToBool, policy, cmd);

        }
        public iResponse<List<PADeviceInfo>> GetPADeviceList()
        {
            var cmd = "PROFIBUS:DEVICES?";
            // The device list reply is turned into PADeviceInfo entries by GetPfidevicelist.
            return OnExecute<List<PADeviceInfo>>(GetPfidevicelist, cmd);

        }

        public iResponse<bool> ConnectPADevice(string address)
        {
            var cmd = string.Format("PROFIBUS:CONnect {0}", address);
            var policy = new iPolicy(10000, 3000, 3);
            return OnExecute<bool>(iAnalyzer.ICStringToBool, policy, cmd);
        }

        public iResponse<bool> DisconnectPADevice(string address = "")
        {
            // With the default empty address, string.Format still leaves a trailing space after
            // the command, whereas the other PROFIBUS methods skip blank addresses.
            var cmd = string.Format("PROFIBUS:DISconnect {0}", address);
            return OnExecute<bool>(iAnalyzer.ICStringToBool, cmd);
        }
        public iResponse<bool> IsPADeviceConnected(string address = "")
        {
            var cmd = "PROFIBUS:ONLDEVice:CONNected?";
            // When the address is the only argument it follows a space. When it comes after
            // another argument it follows a comma, as in the parameter query below.
            if (!string.IsNullOrWhiteSpace(address)) cmd += " " + address;
            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            return OnExecute<bool>(iAnalyzer.ICStringToBool, policy, cmd);
        }

        public iResponse<string> GetPADeviceParameter(string parameter, string address = "")
        {
            var cmd = string.Format("PROFIBUS:ONLDEVice:PARAmeter? {0}", parameter);
            // For example, parameter P with address 5 sends "PROFIBUS:ONLDEVice:PARAmeter? P,5".
            if (!string.IsNullOrWhiteSpace(address)) cmd += "," + address;
            return OnExecute(cmd);
        }

        public iResponse<string> GetPADeviceAllInfo(string address = "")
        {
            var cmd = "PROFIBUS:ONLDEVice:INFO?";
            if (!string.IsNullOrWhiteSpace(address)) cmd += " " + address;

            // Each of the four parameter queries gets the same optional address suffix as the INFO
            // query, so all five target one device.
            var cmd1 = "PROFIBUS:ONLDEVice:PARAmeter? PHYS_SERIAL_NUM";
            if (!string.IsNullOrWhiteSpace(address)) cmd1 += "," + address;

            var cmd2 = "PROFIBUS:ONLDEVice:PARAmeter? TRANS1_SENSOR_LO_LIM";
            if (!string.IsNullOrWhiteSpace(address)) cmd2 += "," + address;
            var cmd3 = "PROFIBUS:ONLDEVice:PARAmeter? TRANS1_SENSOR_HI_LIM";
            if (!string.IsNullOrWhiteSpace(address)) cmd3 += "," + address;
            var cmd4 = "PROFIBUS:ONLDEVice:PARAmeter? TRANS1_SENSOR_UNIT";
            if (!string.IsNullOrWhiteSpace(address)) cmd4 += "," + address;

            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            // All five queries go in one OnExecute call under a single policy.
            return OnExecute(policy, cmd, cmd1, cmd2, cmd3, cmd4);
        }

        public iResponse<PAProcessItem> GetPADeviceProcess(string address = "")
        {
            var cmd = "PROFIBUS:ONLDEVice:PROCess?";
            if (!string.IsNullOrWhiteSpace(address)) cmd += " " + address;

            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            // The process reply is parsed by GetPDM4100PICKITEM into a PAProcessItem.
            return OnExecute<PAProcessItem>(GetPDM4100PICKITEM, policy, cmd);
        }

        public iResponse<bool> SetPADeviceProcess(PAProcessItem item, string address = "")
        {
            // UnKnown is rejected locally with Fault4000, and no command is sent.
            if (item == PAProcessItem.UnKnown) return new iResponse<bool>(new List<iResult>(), iErrorCode.Fault4000);
            // PROFIBUS items are always sent by enum name, with no symbol mapping like the HART
            // "%" case.
            var cmd = "PROFIBUS:ONLDEVice:PROCess " + item.ToString();
            if (!string.IsNullOrWhiteSpace(address)) cmd += "," + address;

            var policy = new iPolicy(4000, 50, 1, Policy.Eof);
            return OnExecute<bool>(iAnalyzer.ICStringToBool, policy, cmd);
        }

        public iResponse<ValueAndUnit> GetPADeviceProcessInfo(string address = "")
        {
            var cmd = "PROFIBUS:ONLDEVice:PROCess:VALue?";
            if (!string.IsNullOrWhiteSpace(address)) cmd += " " + address;
            // Uses the default policy, unlike the HART value query.
            return OnExecute<ValueAndUnit>(iAnalyzer.ICStringToValueAndUnit, cmd);
        }

        public iResponse<ValueAndUnit> GetPADeviceProcessInfo(PAProcessItem item, string address = "")
        {
            var cmd = string.Format("PROFIBUS:ONLDEVice:PROCess:VALue? {0}", item.ToString());
            if (!string.IsNullOrWhiteSpace(address)) cmd += "," + address;
            // This overload passes false to OnExecute ahead of the command, unlike the
            // address-only overload above.
            return OnExecute<ValueAndUnit>(iAnalyzer.ICStringToValueAndUnit, false, cmd);
        }
    }
}
