/*
 * Reads and writes identity, clock, keyboard-lock, pressure-module, measurement and source
 * settings on the device by sending colon-separated text commands. Almost every method follows the
 * same sequence: it calls Execute with one or more command strings, collects every iResult in a
 * list, and passes the first result to AnalyseResult. When a reply needs parsing, AnalyseResult
 * gets a lambda that reads the reply array. The method then wraps either the parsed data or the
 * error code in an iResponse together with all collected results. Reads that need several queries
 * capture the later results in the lambda, but only the first result is checked by AnalyseResult.
 * The language, restart and shutdown members return a fixed error without contacting the device.
 */
using DPCEX = Selbera.Comm.Devices.DPCEX;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using System.Net;
using uDeviceLanguages = Selbera.Comm.Data.Common.Languages;
namespace Selbera.Comm.Devices
{
    [Serializable()]
    public partial class DPCEXBase : SCPI_ECHO_BaseDevice,
            IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable
            , IManufactureDateModifiable, ISystemDateTimeModifiable
            , IKeyboardLockable, ILanguageModifiable, IRestartable, IShutDownable
            , IPressureMeasurementReadable, IExternalPressureModuleSupportable
            , IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_mV, IMeasureItemChangable_Hz
            , IMeasureItemChangable_OHM, IMeasureItemChangable_kOHM, IMeasureItemChangable_Switch
            , ISourceItemChangable_mAByExternalPower, ISourceItemChangable_mAByInnerPower, ISourceItemChangable_mV, ISourceItemChangable_V
            , ISourceItemChangable_Hz, ISourceItemChangable_OHM, ISourceItemChangable_kOHM
            , IMeasureValueReadable
            , IMeasureValueReadable_mA, IMeasureValueReadable_mV, IMeasureValueReadable_V, IMeasureValueReadable_Hz, IMeasureValueReadable_OHM, IMeasureValueReadable_kOHM, IMeasureValueReadable_Switch
            , ISourceValueModifiable, ISourceValueModifiable_mA, ISourceValueModifiable_mV, ISourceValueModifiable_V, ISourceValueModifiable_Hz, ISourceValueModifiable_OHM, ISourceValueModifiable_kOHM
            , I24VStateChangable
    {
        #region ctor
        /// <summary>
        /// Each constructor only forwards its transport parameters to the base device: network
        /// address and port, USB vid/pid/location, serial port settings, a settings object, or an
        /// existing client.
        /// </summary>
        public DPCEXBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { }
        public DPCEXBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { }

        public DPCEXBase(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        { }

        public DPCEXBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { }

        public DPCEXBase(string serialPortName)
            : base(serialPortName)
        { }

        public DPCEXBase(CommSettings settings)
            : base(settings)
        { }

        public DPCEXBase(ICommClient commInstance)
            : base(commInstance)
        { }
        #endregion
        public iResponse<System.Tuple<string, iVersion>> GetDeviceIDN()
        {
            List<iResult> results = new List<iResult>();
            var result = Execute(new[] { ":SYSTem:DEVice:IDN?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            Tuple<string, iVersion> data = null;
            if (AnalyseResult(out data, out errorCode, result,
                returnValue =>
                {
                    // An empty first reply makes the parser return null instead of a tuple; this
                    // is the data AnalyseResult hands back.
                    if (!string.IsNullOrEmpty(returnValue[0]))
                    {
                        // Fields are taken by position (0 prefix, 1 type, 2 version), so the reply
                        // must have at least three comma-separated fields or indexing throws.
                        var values = returnValue[0].Split(',');
                        var prefixVersion = Version.Parse(values[2]).ToString(4);
                        return new Tuple<string, iVersion>(values[1], new iVersion(values[0], prefixVersion));
                    }
                    return null;
                }
            ))
            {
                return new iResponse<Tuple<string, iVersion>>(results, data);
            }
            else
            {
                return new iResponse<Tuple<string, iVersion>>(results, errorCode);
            }
        }
        /// <summary>
        /// 获取驱动版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceVersionNumberIDN()
        {
            // Sends the same identity query as GetDeviceIDN but keeps only the four-part version
            // from field 2. An empty reply gives an empty string as the data.
            List<iResult> results = new List<iResult>();
            var result = Execute(new[] { ":SYSTem:DEVice:IDN?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            string data = string.Empty;
            if (AnalyseResult(out data, out errorCode, result,
                returnValue =>
                {
                    if (!string.IsNullOrEmpty(returnValue[0]))
                    {
                        var values = returnValue[0].Split(',');
                        var prefixVersion = Version.Parse(values[2]).ToString(4);
                        return prefixVersion;
                    }
                    return string.Empty;
                }
            ))
            {
                return new iResponse<string>(results, data);
            }
            else
            {
                return new iResponse<string>(results, errorCode);
            }
        }

        /// <summary>
        /// 读出类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            List<iResult> results = new List<iResult>();
            var result = this.Execute(new string[] { ":SYSTem:DEVice:IDN?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            string returnValue = string.Empty;
            string data = string.Empty;
            // This AnalyseResult overload has no parser, so the raw first reply arrives in
            // returnValue and is split here instead.
            if (base.AnalyseResult(out returnValue, out errorCode, result))
            {
                string[] values = returnValue.Split(',');
                // Field 1 of the identity reply is the same value that GetDeviceIDN returns as
                // Item1.
                data = values[1];
                return new iResponse<string>(results, data);
            }
            else
            {
                return new iResponse<string>(results, errorCode);
            }
        }

        /// <summary>
        /// 设置类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetDevType(string type)
        {
            List<iResult> results = new List<iResult>();
            // The type is wrapped in double quotes as a string argument and inserted unescaped, so
            // a quote inside the value ends the argument early.
            var result = this.Execute(new string[] { ":SYSTem:DEVice:TYPE \"" + type + "\"" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (base.AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }

        /// <summary>
        /// 读出系列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            List<iResult> results = new List<iResult>();
            // The serial-number reply is returned unchanged, with no parsing or trimming.
            var result = this.Execute(new string[] { ":SYSTem:SYStem:SERIal?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            string returnValue = string.Empty;
            string data = string.Empty;
            if (base.AnalyseResult(out returnValue, out errorCode, result))
            {
                return new iResponse<string>(results, returnValue);
            }
            else
            {
                return new iResponse<string>(results, errorCode);
            }
        }

        public iResponse SetSerialNumber(string serialNumber)
        {
            List<iResult> results = new List<iResult>();
            iResult result = null;
            // When serialNumber is null, no command is sent, the result list stays empty, and
            // result remains null when passed to AnalyseResult.
            if (serialNumber != null)
            {
                result = this.Execute(new string[] { ":SYSTem:SYStem:SERIal \"" + serialNumber + "\"" });
                results.Add(result);
            }
            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }

        /// <summary>
        /// 读出ID
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevGUID()
        {
            List<iResult> results = new List<iResult>();
            var result = this.Execute(new string[] { ":SYSTem:PRODuct:ID?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            string returnValue = string.Empty;
            string data = string.Empty;
            if (base.AnalyseResult(out returnValue, out errorCode, result))
            {
                return new iResponse<string>(results, returnValue);
            }
            else
            {
                return new iResponse<string>(results, errorCode);
            }
        }

        public iResponse SetDevGUID(string id)
        {
            List<iResult> results = new List<iResult>();
            iResult result = null;
            // Same null handling as SetSerialNumber: no command is sent for a null id, and a null
            // result goes to AnalyseResult.
            if (id != null)
            {
                result = this.Execute(new string[] { ":SYSTem:PRODuct:ID \"" + id + "\"" });
                results.Add(result);
            }
            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }

        /// <summary>
        /// 获取生产日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            List<iResult> results = new List<iResult>();
            var result = this.Execute(new string[] { ":SYSTem:SYStem:MADate?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            string returnValue = string.Empty;
            string data = string.Empty;
            if (base.AnalyseResult(out returnValue, out errorCode, result))
            {
                // The raw date reply is converted by DataConverter.ICStringToDateTime; the
                // device's date format is handled there, not in this method.
                DateTime dt = DataConverter.ICStringToDateTime(returnValue);
                return new iResponse<DateTime>(results, dt);
            }
            else
            {
                return new iResponse<DateTime>(results, errorCode);
            }
        }

        public iResponse SetManufactureDate(DateTime dt)
        {
            List<iResult> results = new List<iResult>();
            // The date is written with the DateTimeFormats.yyyyMMdd pattern under the installed UI
            // culture, and the quoted result is sent.
            string value = dt.ToString(DateTimeFormats.yyyyMMdd, System.Globalization.CultureInfo.InstalledUICulture);
            var result = this.Execute(new string[] { ":SYSTem:SYStem:MADate \"" + value + "\"" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            string returnValue = string.Empty;
            bool data = false;
            // Success here depends only on AnalyseResult; the string it fills is not used.
            if (base.AnalyseResult(out returnValue, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }

        /// <summary>
        /// 获取日期时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDateTime()
        {
            List<iResult> results = new List<iResult>();
            // Date and time are read with two separate queries, in that order. The parser below
            // reads the time through the captured result1 because only the date result is passed
            // to AnalyseResult.
            var result = Execute(new string[] { ":SYSTem:SYStem:DATE?" });
            results.Add(result);
            iResult result1 = Execute(new string[] { ":SYSTem:SYStem:TIME?" });
            results.Add(result1);

            iErrorCode errorCode = new iErrorCode();
            DateTime? data = null;
            if (AnalyseResult(out data, out errorCode, result,
                returnValue =>
                {
                    if (!string.IsNullOrEmpty(returnValue[0]))
                    {
                        // A date is produced only when both replies are non-empty; if either is
                        // empty the parser returns null.
                        if (!string.IsNullOrEmpty(result1.ReturnValue[0]))
                        {
                            // The device separates date fields and time fields with commas. They
                            // are rewritten as slash-separated and colon-separated text so
                            // DateTime.Parse, which uses the current culture, can read them.
                            string temp = returnValue[0].Replace(",", "/");
                            DateTime dt1 = DateTime.Parse(temp);
                            string t = result1.ReturnValue[0].Replace(",", ":");
                            DateTime dt2 = DateTime.Parse(t);
                            // Year, month and day come from the date reply and hour, minute and
                            // second from the time reply. Any fractional seconds are dropped.
                            DateTime td = new DateTime(dt1.Year, dt1.Month, dt1.Day, dt2.Hour, dt2.Minute, dt2.Second);
                            return td;
                        }
                    }
                    return null;
                }
            ))
            {
                return new iResponse<DateTime>(results, (DateTime)data);
            }
            else
            {
                return new iResponse<DateTime>(results, errorCode);
            }
        }

        public iResponse SetSystemDateTime(DateTime dt)
        {
            List<iResult> results = new List<iResult>();
            // Date and time are sent in one Execute call, so a single iResult covers both
            // commands. The time uses the 24-hour "HH:mm:ss" pattern.
            var result = this.Execute(new string[]
                {
                    ":SYSTem:SYStem:DATE  \"" + dt.ToString(DateTimeFormats.yyyyMMdd,System.Globalization.CultureInfo.InstalledUICulture) + "\""
                    , ":SYSTem:SYStem:TIME  \"" + dt.ToString("HH:mm:ss") + "\""
                });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }

        /// <summary>
        /// 获取按键锁定状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetKeyboardLocked()
        {
            List<iResult> results = new List<iResult>();
            var result = this.Execute(new string[] { ":SYSTem:KEYboard:LOCK?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            OpenCloseState data = (OpenCloseState)(-1);
            if (AnalyseResult(out data, out errorCode, result,
                returnValue =>
                {
                    if (!string.IsNullOrEmpty(returnValue[0]))
                    {
                        // Only a reply exactly equal to OpenCloseStateStringValues.Open counts as
                        // Open; any other non-empty text maps to Close.
                        return returnValue[0] == OpenCloseStateStringValues.Open ? OpenCloseState.Open : OpenCloseState.Close;
                    }
                    // An empty reply is reported as Open rather than as a failure.
                    return OpenCloseState.Open;
                }
            ))
            {
                return new iResponse<OpenCloseState>(results, data);
            }
            else
            {
                return new iResponse<OpenCloseState>(results, errorCode);
            }
        }

        public iResponse SetKeyboardLocked(OpenCloseState state)
        {
            List<iResult> result = new List<iResult>();
            // Open is sent as 1 and Close as 0. The reply is only checked for success, not read.
            var result1 = Execute(new string[] { ":SYSTem:KEYboard:LOCK " + (state == OpenCloseState.Open ? 1 : 0) });
            result.Add(result1);

            iErrorCode errorCode = new iErrorCode();
            bool data;
            if (AnalyseResult(out data, out errorCode, result1))
            {
                return new iResponse(result);
            }
            else
            {
                return new iResponse(result, errorCode);
            }
        }

        /// <summary>
        /// 获取语言设置
        /// </summary>
        /// <returns></returns>
        public iResponse<uDeviceLanguages> GetLanguage()
        {
            // Fails immediately with a "not supported by this device" message and sends nothing.
            // Restart, ShutDown and SetLanguage behave the same way.
            return new iError(string.Format("此设备不支持该功能!"));
        }

        public iResponse SetLanguage(uDeviceLanguages language)
        {
            return new iError(string.Format("此设备不支持该功能！"));
        }

        public iResponse Restart()
        {
            return new iError(string.Format("此设备不支持该功能！"));
        }

        public iResponse ShutDown()
        {
            return new iError(string.Format("此设备不支持该功能！"));
        }
        /// <summary>
        /// 获取压力测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureMessure> GetPressureMessure()
        {
            List<iResult> results = new List<iResult>();
            // Eight separate queries are made, one per property, and all eight results go into the
            // response list in this order.
            var result = Execute(new string[] { ":SENSe:EXPM:PRESsure:MEASure:VALue?" });
            results.Add(result);
            var result1 = Execute(new string[] { ":SENSe:EXPM:PRESsure:MEASure:UNIT?" });
            results.Add(result1);
            var result2 = Execute(new string[] { ":SENSe:EXPM:PRESsure:MEASure:STATe?" });
            results.Add(result2);
            var result3 = Execute(new string[] { ":SENSe:EXPM:PRESsure:MEASure:TYPE?" });
            results.Add(result3);
            var result4 = Execute(new string[] { ":SENSe:EXPM:PRESsure:MEASure:MODule?" });
            results.Add(result4);
            var result5 = Execute(new string[] { ":SENSe:EXPM:PRESsure:MEASure:FREQuency?" });
            results.Add(result5);
            var result6 = Execute(new string[] { ":SENSe:EXPM:PRESsure:MEASure:LRANge?" });
            results.Add(result6);
            var result7 = Execute(new string[] { ":SENSe:EXPM:PRESsure:MEASure:HRANge?" });
            results.Add(result7);

            // The first reply of each query is gathered in a fixed order: value, unit, stability,
            // type, module, frequency, low range, high range. The parser reads them at indices 0
            // to 7, and indexing here throws if any result has no reply.
            string[] returns = new string[8] { result.ReturnValue[0], result1.ReturnValue[0], result2.ReturnValue[0], result3.ReturnValue[0], result4.ReturnValue[0], result5.ReturnValue[0], result6.ReturnValue[0], result7.ReturnValue[0] };
            iErrorCode errorCode = new iErrorCode();
            PressureMessure data = null;
            // The gathered replies are attached to the first result, because that is the only
            // result AnalyseResult and the parser see.
            result.AppendReturnValues(returns);
            if (AnalyseResult(out data, out errorCode, result,
                returnValue =>
                {
                    // The parser needs at least eight entries, and every one of indices 0 to 7
                    // must be non-empty; otherwise it returns null.
                    if (returnValue.Length > 0 && returnValue.Length > 7)
                    {
                        if (!string.IsNullOrEmpty(returnValue[0]) &&
                            !string.IsNullOrEmpty(returnValue[1]) &&
                            !string.IsNullOrEmpty(returnValue[2]) &&
                            !string.IsNullOrEmpty(returnValue[3]) &&
                            !string.IsNullOrEmpty(returnValue[4]) &&
                            !string.IsNullOrEmpty(returnValue[5]) &&
                            !string.IsNullOrEmpty(returnValue[6]) &&
                            !string.IsNullOrEmpty(returnValue[7]))
                        {
                            return new PressureMessure()
                            {
                                Value = DataConverter.ICStringToDouble(returnValue[0], true),
                                Unit = Unit.Parse(DataConverter.ICStringToInt32(returnValue[1])).Symbol,
                                IsStable = returnValue[2].Contains("1"),
                                PressureType = (PressureType)Enum.Parse(typeof(PressureType), returnValue[3], true),
                                IsHasModule = returnValue[4].Contains("1"),
                                Frequency = DataConverter.ICStringToDouble(returnValue[5]),
                                LowRangeValue = DataConverter.ICStringToDouble(returnValue[6]),
                                HighRangeValue = DataConverter.ICStringToDouble(returnValue[7]),
                            };
                        }
                    }
                    return null;
                }
            ))
            {
                return new iResponse<PressureMessure>(results, data);
            }
            else
            {
                return new iResponse<PressureMessure>(results, errorCode);
            }
        }
        public iResponse EraseStableData()
        {
            List<iResult> results = new List<iResult>();
            // Sends a single command with no argument. Success is reported with no data, and the
            // string filled by AnalyseResult is not used.
            var result = this.Execute(new[] { "SENSe:EXPM:PRESsure:ERASe" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            string returnValue = string.Empty;
            string data = string.Empty;
            if (base.AnalyseResult(out returnValue, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }

        public iResponse<mADriveMode> GetmADriveMode()
        {
            List<iResult> results = new List<iResult>();
            var result = this.Execute(new[] { "SOURce:CURRent:[70]:MODE?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            string returnValue = string.Empty;
            mADriveMode data = mADriveMode.ToProvideSource;
            if (base.AnalyseResult(out returnValue, out errorCode, result))
            {
                // The reply is compared with the two known mode strings. Any text other than
                // ToDriveExternalCurrent, including an unknown one, maps to ToProvideSource.
                switch (returnValue)
                {
                    case mADriveFunctionStringValues.ToDriveExternalCurrent:
                        {
                            data = mADriveMode.ToDriveExternalCurrent;
                            break;
                        }
                    case mADriveFunctionStringValues.ToProvideSource:
                    default:
                        {
                            data = mADriveMode.ToProvideSource;
                            break;
                        }
                }
                return new iResponse<mADriveMode>(results, data);
            }
            else
            {
                return new iResponse<mADriveMode>(results, errorCode);
            }
        }

        public iResponse SetmADriveMode(mADriveMode mode)
        {
            List<iResult> results = new List<iResult>();
            string s = "SOURce:CURRent:[70]:MODE ";
            // Only the two named modes append an argument. Any other enum value sends the command
            // text with just its trailing space.
            switch (mode)
            {
                case mADriveMode.ToDriveExternalCurrent:
                    {
                        s += mADriveFunctionStringValues.ToDriveExternalCurrent;
                        break;
                    }
                case mADriveMode.ToProvideSource:
                    {
                        s += mADriveFunctionStringValues.ToProvideSource;
                        break;
                    }
            }
            var result = this.Execute(new string[] { s });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (base.AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }
        /// <summary>
        /// 仅适用DPC-EX2061 DPC-EX2032 
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState?> GetPressureModuleState()
        {
            List<iResult> result = new List<iResult>();
            // Only this query is made, and its reply is parsed as an integer.
            var result1 = Execute(new string[] { ":FETCH:EXPM ?" });
            result.Add(result1);

            OpenCloseState? data = null;
            iErrorCode error = new iErrorCode("未知错误");
            if (AnalyseResult(out data, out error, result1,
                returnValue =>
                {
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        // Nonzero means Open and zero means Close, because Convert.ToBoolean(int)
                        // is true for any nonzero value. A non-numeric reply makes int.Parse throw
                        // FormatException.
                        return Convert.ToBoolean(int.Parse(returnValue[0])) ? OpenCloseState.Open : OpenCloseState.Close;
                    }
                    return null;
                }
            ))
            {
                return new iResponse<OpenCloseState?>(result, data);
            }
            else
            {
                // On failure the error code from AnalyseResult is returned. It starts as an
                // "unknown error" code if AnalyseResult leaves it unchanged.
                return new iErrorResponse<OpenCloseState?>(result, error);
            }
        }
        public iResponse<Current> GetmAValueByExternalPower()
        {
            List<iResult> result = new List<iResult>();
            //执行实际
            var result1 = this.Execute(new string[] { ":SOURce:CURRent:EPOWer:IMEasure?" });
            result.Add(result1);
            var result2 = this.Execute(new string[] { ":SOURce:CURRent:EPOWer:IMEasure:UNIT?" });
            result.Add(result2);

            Current data = new Current();
            iErrorCode error = new iErrorCode("未知错误");
            if (this.AnalyseResult(out data, out error, result1
                , returnValue =>
                {
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        // The value comes from the first query and the integer unit code from the
                        // second. For example, value "4.2" with a unit code gives Current(4.2,
                        // Unit.Parse(code)). A blank value makes the parser return null.
                        double value = DataConverter.ICStringToDouble(returnValue[0]);
                        int unit = DataConverter.ICStringToInt32(result2.ReturnValue[0]);
                        return new Current(value, Unit.Parse(unit));
                    }
                    return null;
                }
            ))
            {
                return new iResponse<Current>(result, data);
            }
            else
            {
                return new iErrorResponse<Current>(result, error);
            }
        }
        public iResponse<Current> GetmAValueByInnerPower()
        {
            List<iResult> result = new List<iResult>();
            //执行实际
            var result1 = this.Execute(new string[] { ":SOURce:CURRent:IPOWer:IMEasure?" });
            result.Add(result1);
            var result2 = this.Execute(new string[] { ":SOURce:CURRent:IPOWer:IMEasure:UNIT?" });
            result.Add(result2);

            Current data = new Current();
            iErrorCode error = new iErrorCode("未知错误");
            if (this.AnalyseResult(out data, out error, result1
                , returnValue =>
                {
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        double value = DataConverter.ICStringToDouble(returnValue[0]);
                        int unit = DataConverter.ICStringToInt32(result2.ReturnValue[0]);
                        return new Current(value, Unit.Parse(unit));
                    }
                    return null;
                }
            ))
            {
                return new iResponse<Current>(result, data);
            }
            else
            {
                return new iErrorResponse<Current>(result, error);
            }
        }
        public iResponse<Voltage> GetmVValue()
        {
            List<iResult> result = new List<iResult>();
            //执行实际
            var result1 = this.Execute(new string[] { ":SOURce:TCouple:VOLTage:MEASure?" });
            result.Add(result1);
            var result2 = this.Execute(new string[] { ":SOURce:TCouple:VOLTage:MEASure:UNIT?" });
            result.Add(result2);

            Voltage data = new Voltage();
            iErrorCode error = new iErrorCode("未知错误");
            if (this.AnalyseResult(out data, out error, result1
                , returnValue =>
                {
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        double value = DataConverter.ICStringToDouble(returnValue[0]);
                        int unit = DataConverter.ICStringToInt32(result2.ReturnValue[0]);
                        return new Voltage(value, Unit.Parse(unit));
                    }
                    return null;
                }
            ))
            {
                return new iResponse<Voltage>(result, data);
            }
            else
            {
                return new iErrorResponse<Voltage>(result, error);
            }
        }
        public iResponse<Voltage> GetVValue()
        {
            List<iResult> result = new List<iResult>();
            //执行实际
            var result1 = this.Execute(new string[] { ":MEASure:VOLTage?" });
            result.Add(result1);
            var result2 = this.Execute(new string[] { ":MEASure:VOLTage:UNIT?" });
            result.Add(result2);

            Voltage data = new Voltage();
            iErrorCode error = new iErrorCode("未知错误");
            if (this.AnalyseResult(out data, out error, result1
                , returnValue =>
                {
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        double value = DataConverter.ICStringToDouble(returnValue[0]);
                        int unit = DataConverter.ICStringToInt32(result2.ReturnValue[0]);
                        return new Voltage(value, Unit.Parse(unit));
                    }
                    return null;
                }
            ))
            {
                return new iResponse<Voltage>(result, data);
            }
            else
            {
                return new iErrorResponse<Voltage>(result, error);
            }
        }
        public iResponse<Frequency> GetHzValue()
        {
            List<iResult> result = new List<iResult>();
            //执行实际
            var result1 = this.Execute(new string[] { ":MEASure:[7E5F]:PULSe:FREQuency?" });
            result.Add(result1);
            var result2 = this.Execute(new string[] { ":MEASure:[7E5F]:PULSe:FREQuency:UNIT?" });
            result.Add(result2);

            Frequency data = new Frequency();
            iErrorCode error = new iErrorCode("未知错误");
            if (this.AnalyseResult(out data, out error, result1
                , returnValue =>
                {
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        double value = DataConverter.ICStringToDouble(returnValue[0]);
                        int unit = DataConverter.ICStringToInt32(result2.ReturnValue[0]);
                        return new Frequency(value, Unit.Parse(unit));
                    }
                    return null;
                }
            ))
            {
                return new iResponse<Frequency>(result, data);
            }
            else
            {
                return new iErrorResponse<Frequency>(result, error);
            }
        }
        public iResponse<Resistance> GetohmValue()
        {
            List<iResult> result = new List<iResult>();
            //执行实际
            var result1 = this.Execute(new string[] { ":MEASure:RESistance?" });
            result.Add(result1);
            var result2 = this.Execute(new string[] { ":MEASure:RESistance:UNIT?" });
            result.Add(result2);

            Resistance data = new Resistance();
            iErrorCode error = new iErrorCode("未知错误");
            if (this.AnalyseResult(out data, out error, result1
                , returnValue =>
                {
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        double value = DataConverter.ICStringToDouble(returnValue[0]);
                        int unit = DataConverter.ICStringToInt32(result2.ReturnValue[0]);
                        return new Resistance(value, Unit.Parse(unit));
                    }
                    return null;
                }
            ))
            {
                return new iResponse<Resistance>(result, data);
            }
            else
            {
                return new iErrorResponse<Resistance>(result, error);
            }
        }
        #region 新增
        /// <summary>
        /// Sets the inner-power current source. For example, a value of 12.5 sends
        /// ":SOURce:CURRent:IPOWer:VALue 12.5". The reply is only checked for success.
        /// </summary>
        public iResponse setmABySourceFunction(double value)
        {
            List<iResult> results = new List<iResult>();
            // The number is appended with the invariant culture, so the decimal separator is always
            // a period whatever the machine setting. The setters below
            // format the value the same way.
            var result = this.Execute(new string[] { ":SOURce:CURRent:IPOWer:VALue " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (base.AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }
        /// <summary>
        /// Writes the value to the same external-power command path that GetmAValueByExternalPower
        /// queries with a trailing "?".
        /// </summary>
        public iResponse setmABySimlationFunction(double value)
        {
            List<iResult> results = new List<iResult>();
            var result = this.Execute(new string[] { ":SOURce:CURRent:EPOWer:IMEasure " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (base.AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }
        public iResponse setmVBySourceFunction(double value)
        {
            List<iResult> results = new List<iResult>();
            // Writes the value to the command path that GetmVValue queries.
            var result = this.Execute(new string[] { ":SOURce:TCouple:VOLTage:MEASure " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (base.AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }
        public iResponse setVBySourceFunction(double value)
        {
            List<iResult> results = new List<iResult>();
            // Writes the value to the command path that GetVValue queries.
            var result = this.Execute(new string[] { ":MEASure:VOLTage " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (base.AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }
        public iResponse setHzBySourceFunction(double value)
        {
            List<iResult> results = new List<iResult>();
            // Sends the frequency value to the waveform-generator command. This path differs from
            // the pulse-frequency path that GetHzValue reads.
            var result = this.Execute(new string[] { ":MEASure:WGENerator:[7E5F] " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (base.AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }
        public iResponse setohmBySourceFunction(double value)
        {
            List<iResult> results = new List<iResult>();
            // Sends the resistance value. Its command path is not the one GetohmValue reads.
            var result = this.Execute(new string[] { ":MEASure:RENSistance:MEASure " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            bool data = false;
            if (base.AnalyseResult(out data, out errorCode, result))
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }
        #endregion

        #region ---- 获取校验信息 ----
        //获取校验记录表
        public iResponse<List<VerificationState>> ReadVerificationTableState()
        {
            List<iResult> results = new List<iResult>();
            // Reads one record-table status string and turns it into a list holding a single
            // VerificationState, or null if the reply cannot be parsed.
            var result = this.Execute(new string[] { ":XMAS:VERIFICAT:TABLEST?" });
            results.Add(result);

            iErrorCode errorCode = new iErrorCode();
            List<VerificationState> data = null;
            if (base.AnalyseResult(out data, out errorCode, result,
                returnValue =>
                {
                    // An empty reply array or an empty first reply gives null.
                    if (returnValue.Length > 0 && returnValue[0].Length > 0)
                    {
                        // The reply must split on '-' into exactly three parts: state name,
                        // calibration flag, certificate flag. For example, "SETUP-1-0" gives
                        // Setup, calibrate record true and certificate record false.
                        string[] temps = returnValue[0].Split('-');
                        if (temps != null && temps.Length == 3)
                        {
                            List<VerificationState> veriSts = new List<VerificationState>();
                            var f = VerificationState.Check;
                            // Only the four listed names are recognised; any other first part
                            // leaves the state as Check.
                            switch (temps[0])
                            {
                                case "CHECK":
                                    f = VerificationState.Check;
                                    break;
                                case "SETUP":
                                    f = VerificationState.Setup;
                                    break;
                                case "CERTIFY":
                                    f = VerificationState.Certify;
                                    break;
                                case "ADJUST":
                                    f = VerificationState.Adjust;
                                    break;
                            }
                            // If the calibration part contains "0", all three record flags are
                            // false and the certificate part is ignored.
                            if (temps[1].Contains("0"))
                            {
                                veriSts.Add(new VerificationState()
                                {
                                    VerificationState_State = f,
                                    IsHasCertificatRecord = false,
                                    IsHasCalibrateRecord = false,
                                    IsHasInitiativeRecord = false
                                });
                                return veriSts;
                            }
                            else
                            {
                                VerificationState state = new VerificationState();
                                state.VerificationState_State = f;
                                // The certificate flag comes from part 2 and the calibration flag
                                // from part 1, each true when the part contains "1". The
                                // initiative flag is always false.
                                state.IsHasCertificatRecord = temps[2].Contains("1") ? true : false;
                                state.IsHasCalibrateRecord = temps[1].Contains("1") ? true : false;
                                state.IsHasInitiativeRecord = false;
                                veriSts.Add(state);
                                return veriSts;
                            }
                        }
                    }
                    return null;
                }
            ))
            {
                return new iResponse<List<VerificationState>>(results, data);
            }
            else
            {
                return new iErrorResponse<List<VerificationState>>(results, errorCode);
            }
        }
        #endregion
    }
}
