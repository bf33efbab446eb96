/*
 * Drives a DPG2 pressure module over a serial port, a network endpoint or a supplied ICommClient,
 * and offers identity, display, memory-logging, pressure, temperature and calibration operations
 * as text commands with replies. Almost every public method runs the same loop: send a named
 * command through Execute, append the iResult to a list, let AnalyseResult check and split the
 * reply, then convert it. On failure the loop sleeps for RetryTimeSpan and resends until
 * RetryCount extra attempts are used, then returns every iResult with the last error code.
 * Compound operations such as point calibration, range change and calibration-data transfer chain
 * these single commands in a fixed order with short pauses between them. They stop the whole
 * sequence at once when a step reports Fault0000. Calibration-data restore and readout are handed
 * to DPG2CTPITradCalBase or DPG2CTPIMulTCalBase, built over the same communication instance.
 */
using System;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Data.Common;
using System.Collections.Generic;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Data.DPG2;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 内腔式压力模块
    /// </summary>
    [Serializable]
    public class DPG2CTPIBase : ConSTBaseDevice,
                                        IPressureCalDataResumable,
                                        IVersionReadable,
                                        IVersionStringReadable,
                                        IDevTypeModifiable,
                                        ISerialNumberModifiable,
                                        IManufactureDateModifiable,
                                        IContinuousUploadable,
                                        IKeyboardLockable,
                                        IBackLightingSettable,
                                        IResettable,
                                        IPressureMeasurementReadable,
                                        IPressureRangeReadable,
                                        IPressureUnitModifiable,
                                        IPressureZeroable,
                                        IPressureTypeModifiable,
                                        IPressureWorkModeChangable,
                                        IPressureCalibratable,
                                        IPressureRangeChangable,
                                        ITemperatureMeasureValueReadable
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public DPG2CTPIBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor finishes by calling ConstructDefaultInfo, so the default serial
            // settings and the "DPG2" name are in place whichever transport the base class set up.
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DPG2CTPIBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DPG2CTPIBase(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DPG2CTPIBase(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
            // This overload gives the base the same settings that ConstructDefaultInfo registers
            // again afterwards (9600 baud, 8 data bits, two stop bits, no parity), so only the
            // port name differs from the defaults.
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DPG2CTPIBase(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DPG2CTPIBase(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }
        //构造默认信息
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, two stop bits and no parity as the module's
            // default serial settings; the three leading Boolean flags are passed to
            // DefaultDeviceCommSettings unchanged.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            // Name starts as "DPG2" and is replaced by GetName once the device reports its model
            // through OTYPE.
            this.Name = "DPG2";
        }

        #endregion

        #region IVersionReadable 成员

        /// <summary>
        /// 获得版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion()
        {
            // resultList collects one iResult per attempt, so the caller sees every exchange and
            // not just the last one; with RetryCount 2 and a silent device it ends up holding
            // three entries.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OVER";
            // The loop has no condition: it ends only by returning on success or through the break
            // below once retryCount exceeds RetryCount, which gives RetryCount + 1 attempts in
            // total.
            for (int retryCount = 0; ; )
            {
                // Queries such as this one go out with RWMark.W, while the commands that change
                // device settings use RWMark.R; keep that pairing when adding commands of either
                // kind.
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                // AnalyseResult decides whether the reply answers OVER and, if so, hands back its
                // payload in revString; when it refuses the reply, errorCode carries its reason
                // into the next attempt or into the final response.
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    // The version is parsed before the identity check, so even a reply from a
                    // device that is not a DPG2 comes back with its parsed version attached to the
                    // error.
                    iVersion iversion = iAnalyzer.CSTVersionToiVersion(revString);

                    // isDPG2 needs the raw reply to start with "DPG V" followed by a parsable
                    // version.
                    if (this.isDPG2(revString))
                    {
                        return new iResponse<iVersion>(resultList, iversion);
                    }
                    else
                    {
                        // A foreign prefix returns at once with Fault3001 and is not retried,
                        // because the exchange itself worked and resending would give the same
                        // answer.
                        return new iResponse<iVersion>(resultList, iErrorCode.Fault3001, iversion);
                    }
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    // The pause between attempts blocks the calling thread for RetryTimeSpan; no
                    // pause follows the last attempt, since the break comes first.
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            // After every attempt has failed, the response carries iVersion.Empty rather than no
            // version, together with the last errorCode.
            return new iResponse<iVersion>(resultList, errorCode, iVersion.Empty);
        }

        /// <summary>
        /// 获得版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetVersion()
        {
            // Sends the same OVER query as GetiVersion but returns the raw reply text without the
            // prefix check; IsExist applies isDPG2 to this string itself.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OVER";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    // Any reply that AnalyseResult accepts counts as success here, including an
                    // empty payload, because no further parsing takes place.
                    return new iResponse<String>(resultList, revString);
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<String>(resultList, errorCode);
        }

        #endregion

        #region IDevTypeModifiable 成员

        /// <summary>
        /// 获得设备型号
        /// </summary>
        public iResponse<String> GetDevType()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // OTYPE without an argument reads the model string; GetName calls this method and
            // copies the result into Name.
            String cmdWithMark = "OTYPE";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    return new iResponse<string>(resultList, revString);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<string>(resultList, errorCode);
        }
        /// <summary>
        /// 设置设备型号
        /// </summary>
        public iResponse SetDevType(String type)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OTYPE";//命令
            for (int retryCount = 0; ; )
            {
                // The fixed "724" argument is sent ahead of the requested type exactly as written;
                // the type string itself is not checked here.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, "724", type);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    // A reply that AnalyseResult accepts but that lacks "OK" is turned into
                    // Fault3002 and retried, so a device that answers but refuses the value still
                    // uses up all RetryCount + 1 attempts.
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #endregion

        #region ISerialNumberModifiable 成员

        /// <summary>
        /// 获得设备序列号
        /// </summary>
        public iResponse<String> GetSerialNumber()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // OCODE without an argument reads the serial number; GetCode, and through it GetSN,
            // are built on this method.
            String cmdWithMark = "OCODE";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    return new iResponse<string>(resultList, revString);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<string>(resultList, errorCode);
        }
        /// <summary>
        /// 设置设备序列号
        /// </summary>
        public iResponse SetSerialNumber(String code)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OCODE";//命令
            for (int retryCount = 0; ; )
            {
                // The code goes out as a single argument with no length or character check; the
                // device's reply decides whether it is accepted.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, code);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #endregion

        #region IManufactureDateModifiable 成员

        /// <summary>
        /// 获得制造日期
        /// </summary>
        public iResponse<System.DateTime> GetManufactureDate()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OPRDA";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    DateTime ret = DateTime.MinValue;
                    // DateTime.TryParse follows the current thread culture; a reply it cannot read
                    // becomes Fault3001 and the query is resent like a failed exchange.
                    if (DateTime.TryParse(revString, out ret))
                    {
                        return new iResponse<DateTime>(resultList, ret);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<DateTime>(resultList, errorCode);
        }
        /// <summary>
        /// 设置制造日期
        /// </summary>
        public iResponse SetManufactureDate(System.DateTime date)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OPRDA";//命令
            for (int retryCount = 0; ; )
            {
                // The date is sent as yyyy-MM-dd and its time part is dropped, so for example
                // month 3, day 5 ends in "-03-05" however the caller's DateTime was built.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, date.ToString("yyyy-MM-dd"));
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #endregion

        #region IContinuousUploadable 成员

        /// <summary>
        /// 设置本机的连续上传状态
        /// </summary>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OCONT";
            for (int retryCount = 0; ; )
            {
                // The OpenCloseState is sent as its integer value, so the device receives whatever
                // numbers the enum assigns to Open and Close.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)state).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 启动本机的连续上传状态
        /// </summary>
        /// <returns></returns>
        public iResponse StartContinuousUpload()
        {
            // StartContinuousUpload and StopContinuousUpload only choose the state; all retries
            // and reply checks happen in SetContinuousUploadState.
            return this.SetContinuousUploadState(OpenCloseState.Open);
        }
        /// <summary>
        /// 停止本机的连续上传状态
        /// </summary>
        public iResponse StopContinuousUpload()
        {
            return this.SetContinuousUploadState(OpenCloseState.Close);
        }

        #endregion

        #region IKeyboardLockable 成员

        /// <summary>
        /// 设置本机的键盘的锁定状态
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OKEY";
            for (int retryCount = 0; ; )
            {
                // OKEY with an argument sets the keyboard state; GetKeyValue sends the same OKEY
                // command without an argument to read the last key pressed.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)state).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 锁定本机的键盘
        /// </summary>
        public iResponse LockKeyboard()
        {
            // LockKeyboard passes Close and UnlockKeyboard passes Open; keep this pairing if the
            // enum or the device command changes.
            return this.SetKeyboardState(OpenCloseState.Close);
        }
        /// <summary>
        /// 解锁本机的键盘
        /// </summary>
        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Open);
        }

        #endregion

        #region IBackLightSettable 成员

        /// <summary>
        /// 设置本机的键盘的背光状态
        /// </summary>
        public iResponse SetBackLightingState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OBLAC";
            for (int retryCount = 0; ; )
            {
                // OBLAC carries the backlight state as the enum's integer, in the same way as the
                // other OpenCloseState setters.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)state).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 打开本机的键盘背光
        /// </summary>
        public iResponse OpenBackLighting()
        {
            // Here Open switches the backlight on and Close switches it off, the reverse of the
            // pairing the keyboard lock methods use.
            return this.SetBackLightingState(OpenCloseState.Open);
        }
        /// <summary>
        /// 关闭本机的键盘背光
        /// </summary>
        public iResponse CloseBackLighting()
        {
            return this.SetBackLightingState(OpenCloseState.Close);
        }

        #endregion

        #region IResettable 成员

        /// <summary>
        /// 重置
        /// </summary>
        public iResponse Reset()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "ORPP";
            for (int retryCount = 0; ; )
            {
                // ORPP is sent with no arguments; the method only confirms that the device
                // acknowledged it with OK and does not wait for the device to settle afterwards.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #endregion

        #region IPressureMeasurementReadable 成员

        /// <summary>
        /// 获得压力测量值
        /// </summary>
        public iResponse<Pressure> GetOriginalPressure()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // MRMC is the query behind GetOriginalPressure and MRMD the one behind GetPressure;
            // both replies are parsed the same way into a value and a unit.
            String cmdWithMark = "MRMC";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String[] itemArray = new String[0];
                // This AnalyseResult overload splits the reply into itemArray, which replaces the
                // empty array through the out parameter; the code then reads item 0 as the number
                // and item 1 as the unit text.
                if (this.AnalyseResult(out itemArray, out errorCode, iresult, cmdWithMark, 5, 3, 2))
                {
                    Boolean isSuccess = true;
                    double valueDouble = double.NaN;
                    // A failed number conversion is only recorded in isSuccess rather than
                    // returned, so the unit is still checked before the attempt is judged.
                    if (!iAnalyzer.ICStringToDouble(itemArray[0], out valueDouble))
                    {
                        isSuccess = false;
                    }
                    // The value and the unit must both be valid; either one failing gives
                    // Fault3001 and the query is resent.
                    if (PressureUnit.IsUnit(itemArray[1]))
                    {
                        if (isSuccess)
                        {
                            // The Pressure keeps the unit the device reported; no conversion to a
                            // fixed unit happens here.
                            return new iResponse<Pressure>(resultList, new Pressure(valueDouble, PressureUnit.Parse(itemArray[1])));
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3001;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<Pressure>(resultList, errorCode);
        }
        /// <summary>
        /// 获得压力测量值
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // Parsed exactly like GetOriginalPressure; GetPressureUnit also uses MRMD but with
            // different AnalyseResult arguments.
            String cmdWithMark = "MRMD";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String[] itemArray = new String[0];
                if (this.AnalyseResult(out itemArray, out errorCode, iresult, cmdWithMark, 5, 3, 2))
                {
                    Boolean isSuccess = true;
                    double valueDouble = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(itemArray[0], out valueDouble))
                    {
                        isSuccess = false;
                    }
                    if (PressureUnit.IsUnit(itemArray[1]))
                    {
                        if (isSuccess)
                        {
                            return new iResponse<Pressure>(resultList, new Pressure(valueDouble, PressureUnit.Parse(itemArray[1])));
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3001;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<Pressure>(resultList, errorCode);
        }

        #endregion

        #region IPressureRangeReadable 成员

        /// <summary>
        /// 获得压力量程
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // ORAN returns the lower limit, the upper limit and the unit in that order;
            // GetPressureType reads another field of the same command.
            String cmdWithMark = "ORAN";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String[] itemArray = new String[0];
                if (this.AnalyseResult(out itemArray, out errorCode, iresult, cmdWithMark, 6, 3, 3))
                {
                    Boolean isSuccess = true;
                    double valueDouble1 = double.NaN;
                    double valueDouble2 = double.NaN;
                    // The || short-circuits, so when the lower limit fails to parse the upper one
                    // is never converted and stays NaN; isSuccess is false in both cases.
                    if (!iAnalyzer.ICStringToDouble(itemArray[0], out valueDouble1) || !iAnalyzer.ICStringToDouble(itemArray[1], out valueDouble2))
                    {
                        isSuccess = false;
                    }
                    // Unlike the pressure readers, the unit is parsed straight away and then
                    // compared with PressureUnit.unknown, so an unrecognised unit string fails
                    // through that comparison.
                    Unit u = PressureUnit.Parse(itemArray[2]);
                    if (u == PressureUnit.unknown)
                    {
                        isSuccess = false;
                    }
                    if (isSuccess)
                    {
                        // ChangeToNewPressureRange compares this result with the range it
                        // requested to confirm the change took effect.
                        return new iResponse<PressureRange>(resultList, new PressureRange(valueDouble1, valueDouble2, u));
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<PressureRange>(resultList, errorCode);
        }

        #endregion

        #region IPressureUnitModifiable 成员

        /// <summary>
        /// 设置压力的当前单位
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OUNIT";
            String unitId = String.Empty;
            // The Unit is mapped to the device's unit identifier through
            // UnitIDConverter.UnitStringDictionary; a unit with no entry returns Fault4000 at once
            // with an empty result list, and nothing is sent.
            if (Data.DPG2.UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
            {
                unitId = Data.DPG2.UnitIDConverter.UnitStringDictionary[unit];
            }
            else
            {
                return new iResponse(resultList, iErrorCode.Fault4000);
            }
            for (int retryCount = 0; ; )
            {
                // Only the mapped identifier goes to the device, never the Unit's own name, so
                // adding a unit means adding it to that dictionary.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, unitId);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #endregion

        #region IPressureUnitReadable 成员

        /// <summary>
        /// 获得压力的当前单位
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // Reuses the MRMD measurement query but passes (5, 4) to AnalyseResult and expects
            // revString to hold only a unit string.
            String cmdWithMark = "MRMD";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 5, 4))
                {
                    if (PressureUnit.IsUnit(revString))
                    {
                        return new iResponse<Unit>(resultList, PressureUnit.Parse(revString));
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            // When every attempt fails the result is PressureUnit.unknown, so callers can test the
            // value as well as IsCorrect.
            return new iResponse<Unit>(resultList, errorCode, PressureUnit.unknown);
        }

        #endregion
        /// <summary>
        /// 压力归零
        /// </summary>
        public iResponse PressureZero()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OZERO";
            for (int retryCount = 0; ; )
            {
                // OZERO takes no argument; success only means the device acknowledged the command
                // with OK, not that a later reading will show zero.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #region IPressureTypeModifiable 成员

        /// <summary>
        /// 获得压力类型
        /// </summary>
        public iResponse<PressureType> GetPressureType()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "ORAN";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                // The (7, 6) AnalyseResult arguments pick a single field out of the ORAN reply,
                // and that field must be "0" or "1" after trimming.
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 7, 6))
                {
                    // "0" maps to PressureType.G and "1" to PressureType.A; any other text gives
                    // Fault2003, a different code from the Fault3001 the other parsers use.
                    if ((revString.Trim() == "0"))
                    {
                        return new iResponse<PressureType>(resultList, PressureType.G);
                    }
                    else if ((revString.Trim() == "1"))
                    {
                        return new iResponse<PressureType>(resultList, PressureType.A);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2003;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            // Once all attempts are used up, PressureType.UnKnown is returned along with the last
            // errorCode.
            return new iResponse<PressureType>(resultList, errorCode, PressureType.UnKnown);
        }

        /// <summary>
        /// 设置压力类型
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "ABSET";
            // ABSET needs both the pressure type and the sensor supply mode, so the current mode
            // is read first and sent back unchanged; the iResults from that read are included in
            // resultList.
            iResponse<SensorPowerSupplyMode> spsMode = this.GetSensorPowerSupplyMode();
            resultList.AddRange(spsMode.Content);
            // If the supply mode cannot be read, ABSET is never sent and the read's own error code
            // is returned; the read has already done its own retries.
            if (spsMode.IsCorrect == true)
            {
                for (int retryCount = 0; ; )
                {
                    // Both enums are sent as their integer values, type first and supply mode
                    // second.
                    iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)type).ToString(), ((int)spsMode.Result).ToString());
                    resultList.Add(iresult);
                    String revString = String.Empty;
                    if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                    {
                        if (revString.Contains("OK"))
                        {
                            return new iResponse(resultList);
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3002;
                        }
                    }
                    retryCount++;
                    if (retryCount > this.RetryCount)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
            }
            else
            {
                errorCode = spsMode.ErrorCode;
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 设置压力类型与传感器供电
        /// </summary>
        /// <param name="type">压力类型</param>
        /// <param name="sensorPower">传感器供电值</param>
        /// <returns></returns>
        public iResponse SetPressureTypeAndSensorPowerType(PressureType type, SensorPowerSupplyMode sensorPower)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "ABSET";
            // Sends the same ABSET exchange as SetPressureType but with a supply mode from the
            // caller, so no ORIV read comes first and no supply-mode failure can block the write.
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)type).ToString(), ((int)sensorPower).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #endregion

        #region IPressureWorkModeChangable 成员

        /// <summary>
        /// 设置压力工作模式
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public iResponse SetPressureWorkMode(PressureWorkMode mode)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "MWORK";
            for (int retryCount = 0; ; )
            {
                // MWORK receives the PressureWorkMode as its integer value; only an OK reply
                // counts as success.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)mode).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #endregion

        #region IPressureCalibratable 成员 原方案

        /// <summary>
        /// 压力校准系数-启动校准模式
        /// </summary>
        public iResponse PCal_Start()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // OCFS opens calibration mode; PCal_SetAllCal, PCal_SafeStopAndSave and the three
            // single-point methods call this before writing points.
            String cmdWithMark = "OCFS";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.R, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 压力校准系数-设置校准点
        /// </summary>
        /// <param name="item">校准点</param>
        /// <param name="pressure">测量值</param>
        public iResponse PCal_Cal(PressureCalItem item, Pressure pressure)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OCF";
            for (int retryCount = 0; ; )
            {
                // The point is sent as item.ToString(), which is the enum member name such as Z, M
                // or F, followed by pressure.Value in DoubleToICString form; the pressure's unit
                // is neither sent nor converted, so the value goes out in whatever unit p carries.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, item.ToString(), DataConverter.DoubleToICString(pressure.Value));
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 压力校准系数-保存单点校准数据
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse PCal_SetOneCal(PressureCalData calData)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFRAM";
            for (int retryCount = 0; ; )
            {
                // Builds one "index:standard:measure" argument: the index is the CalItem's integer
                // plus one, and both pressures are converted to kPa first, so a point whose enum
                // value is 0 goes out as "1:" followed by the two kPa values.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, new String[] { 
                    string.Format("{0}:{1}:{2}",
                    ((int)calData.CalItem + 1).ToString(),
                    DataConverter.DoubleToICString(calData.Standard.ToUnit(PressureUnit.kPa).Value),
                    DataConverter.DoubleToICString(calData.Measure.ToUnit(PressureUnit.kPa).Value))});
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    // When AnalyseResult rejects the reply, its code is mapped through
                    // GetDeviceErrorCode, so the error carries the DPG2 fault text whenever that
                    // code is known.
                    errorCode = this.GetDeviceErrorCode(errorCode.Code);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 压力校准系数-保存全部校准数据
        /// </summary>
        public override iResponse PCal_SetAllCal(List<PressureCalData> calDataList)
        {
            // Runs the whole upload as one unit: open calibration mode, write every point, then
            // close while saving; any step failure other than Fault0000 restarts the sequence from
            // PCal_Start.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int retryCount = 0; ; )
            {
                bool result = true;
                // A 300 ms pause comes before each command in the sequence, so the module gets
                // time between calibration commands.
                System.Threading.Thread.Sleep(300);
                iResponse response = this.PCal_Start();
                resultList.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    // Fault0000 from a sub-step ends the method immediately without retry; every
                    // other code is mapped through GetDeviceErrorCode and leads to another round.
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(resultList, response.ErrorCode);
                    }
                    else
                    {
                        errorCode = this.GetDeviceErrorCode(response.ErrorCode.Code);
                        result = false;
                    }
                }
                if (result)
                {
                    // With an empty list the method goes straight from PCal_Start to
                    // PCal_Stop(true).
                    if (calDataList.Count > 0)
                    {
                        foreach (PressureCalData cald in calDataList)
                        {
                            System.Threading.Thread.Sleep(300);
                            // Each point is copied into a new PressureCalData built from CalItem,
                            // StandardValue, MeasureValue and Unit before PCal_SetOneCal converts
                            // it to kPa.
                            response = this.PCal_SetOneCal(new PressureCalData(cald.CalItem, cald.StandardValue, cald.MeasureValue, cald.Unit));
                            resultList.AddRange(response.Content);
                            // A failed point sets result to false, but the foreach keeps going, so
                            // the remaining points are still sent before the round is retried.
                            if (!response.IsCorrect)
                            {
                                if (response.ErrorCode == iErrorCode.Fault0000)
                                {
                                    return new iResponse(resultList, response.ErrorCode);
                                }
                                else
                                {
                                    errorCode = this.GetDeviceErrorCode(response.ErrorCode.Code);
                                    result = false;
                                }
                            }
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    // PCal_Stop(true) runs only when the start and every point succeeded in this
                    // round.
                    response = this.PCal_Stop(true);
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = this.GetDeviceErrorCode(response.ErrorCode.Code);
                            result = false;
                        }
                    }
                }

                if (result)
                {
                    System.Threading.Thread.Sleep(1000);//等待DPG2保存校准数据
                    return new iResponse(resultList);
                }
                // Each sub-method also retries on its own, so with RetryCount n a step that keeps
                // failing can be sent up to (n + 1) squared times; for n = 2 that is 9 attempts of
                // PCal_Start.
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 压力校准系数-获取单点校准数据
        /// </summary>
        /// <returns></returns>
        public override iResponse<PressureCalData> PCal_GetOneData(PressureCalItem item)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFRAM";
            for (int retryCount = 0; ; )
            {
                // The point is addressed by its enum integer plus one, the same index
                // PCal_SetOneCal writes.
                iResult iresult = this.Execute(RWMark.W, cmdWithMark, ((int)item + 1).ToString());
                resultList.Add(iresult);
                String[] itemArray = new String[0];
                // The reply is split into four items, used below as the echoed index, the standard
                // value, the measured value and the unit.
                if (this.AnalyseResult(out itemArray, out errorCode, iresult, cmdWithMark, 7, 3, 4))
                {
                    // The echoed index must match the requested one; a reply for another point
                    // falls through to Fault3001 and a retry.
                    if (itemArray[0] == ((int)item + 1).ToString())
                    {
                        double standard = double.NaN;
                        double measure = double.NaN;
                        Unit unit = Unit.unknown;
                        if (iAnalyzer.ICStringToDouble(itemArray[1], out standard)
                                && iAnalyzer.ICStringToDouble(itemArray[2], out measure)
                                && PressureUnit.TryParse(itemArray[3], out unit))
                        {
                            // The unit comes from the device's reply rather than an assumed kPa,
                            // even though PCal_SetOneCal always writes kPa.
                            return new iResponse<PressureCalData>(resultList, new PressureCalData(item, standard, measure, unit));
                        }
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    // A rejected reply has its code mapped through GetDeviceErrorCode, as
                    // PCal_SetOneCal does.
                    errorCode = this.GetDeviceErrorCode(errorCode.Code);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<PressureCalData>(resultList, errorCode);
        }

        /// <summary>
        /// 压力校准系数-结束校准模式
        /// </summary>
        /// <param name="isSave">是否保存</param>
        public iResponse PCal_Stop(Boolean isSave)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OCFOK";
            for (int retryCount = 0; ; )
            {
                // isSave is sent as "1" or "0" after OCFOK; PCal_SetAllCal uses true, and the
                // single-point methods start with false.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, isSave ? "1" : "0");
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 安全的结束校准模式并保存 三步走 保存-开启-结束 无关紧要的错误会被忽略
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_SafeStopAndSave()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // Each round runs Stop(true), then Start, then Stop(false); a failed step skips the
            // rest of the round and, unless its code is Fault0000, the round starts again from
            // Stop(true).
            for (int retryCount = 0; ; )
            {
                Boolean flag = true;
                iResponse response = this.PCal_Stop(true);
                resultList.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(resultList, response.ErrorCode);
                    }
                    else
                    {
                        // Unlike in PCal_SetAllCal, the sub-step codes are kept as returned and
                        // are not mapped through GetDeviceErrorCode.
                        errorCode = response.ErrorCode;
                        flag = false;
                    }
                }
                if (flag)
                {
                    response = this.PCal_Start();
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            flag = false;
                        }
                    }
                }
                if (flag)
                {
                    response = this.PCal_Stop(false);
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            flag = false;
                        }
                    }
                }
                if (flag)
                {
                    // A one-second wait follows a full round before success is reported;
                    // PCal_CalLower and its siblings then add their own 1000 ms wait.
                    System.Threading.Thread.Sleep(1000);
                    return new iResponse(resultList);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 校准第1点
        /// 压力校准系数-启动校准模式
        /// 压力校准系数-设置校准点 第1点
        /// 压力校准系数-三步走 保存-开启-结束
        /// </summary>
        /// <param name="p">标准压力值</param>
        public override iResponse PCal_CalLower(Pressure p)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int retryCount = 0; ; )
            {
                bool result = true;
                System.Threading.Thread.Sleep(300);//在开启校准前等待300 ms，以保证HCI的标准压力修改 项目201605
                // Every round opens with PCal_Stop(false) before PCal_Start, so a calibration
                // session still open on the device is closed first.
                iResponse response = this.PCal_Stop(false);
                resultList.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(resultList, response.ErrorCode);
                    }
                    else
                    {
                        // Device code "1001" from this first stop is accepted and the sequence
                        // goes on; any other code ends the round and leads to a retry.
                        if (response.ErrorCode.Code != "1001")
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_Start();
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    // PressureCalItem.Z is the point this method writes; PCal_CalMiddle writes M
                    // and PCal_CalUpper writes F, and otherwise the three methods match step for
                    // step.
                    response = this.PCal_Cal(PressureCalItem.Z, p);
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    // PCal_SafeStopAndSave runs up to RetryCount + 1 rounds of three commands
                    // before this method counts the step as failed.
                    response = this.PCal_SafeStopAndSave();
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(1000);//等待DPG2保存校准数据
                    return new iResponse(resultList);
                }
                // A failed round starts over from the 300 ms pause and the Stop(false) that
                // accepts "1001".
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 校准第2点
        /// 压力校准系数-启动校准模式
        /// 压力校准系数-设置校准点 第2点
        /// 压力校准系数-三步走 保存-开启-结束
        /// </summary>
        /// <param name="p">标准压力值</param>
        public override iResponse PCal_CalMiddle(Pressure p)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int retryCount = 0; ; )
            {
                Boolean result = true;
                System.Threading.Thread.Sleep(300);//在开启校准前等待300 ms，以保证HCI的标准压力修改 项目201605
                // Same first stop as PCal_CalLower, with the same acceptance of code "1001".
                iResponse response = this.PCal_Stop(false);
                resultList.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(resultList, response.ErrorCode);
                    }
                    else
                    {
                        if (response.ErrorCode.Code != "1001")
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_Start();
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    // Writes the middle point M with p.Value in p's own unit, as PCal_Cal does for
                    // every point.
                    response = this.PCal_Cal(PressureCalItem.M, p);
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_SafeStopAndSave();
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(1000);//等待DPG2保存校准数据
                    return new iResponse(resultList);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 校准第3点
        /// 压力校准系数-启动校准模式
        /// 压力校准系数-设置校准点 第3点
        /// 压力校准系数-三步走 保存-开启-结束
        /// </summary>
        /// <param name="p">标准压力值</param>
        public override iResponse PCal_CalUpper(Pressure p)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int retryCount = 0; ; )
            {
                Boolean result = true;
                System.Threading.Thread.Sleep(300);//在开启校准前等待300 ms，以保证HCI的标准压力修改 项目201605
                // Same first stop as the other single-point methods, again accepting code "1001".
                iResponse response = this.PCal_Stop(false);
                resultList.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(resultList, response.ErrorCode);
                    }
                    else
                    {
                        if (response.ErrorCode.Code != "1001")
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_Start();
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    // Writes the F point; apart from this item the sequence and its pauses match
                    // PCal_CalLower.
                    response = this.PCal_Cal(PressureCalItem.F, p);
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_SafeStopAndSave();
                    resultList.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                            result = false;
                        }
                    }
                }
                if (result)
                {
                    System.Threading.Thread.Sleep(1000);//等待DPG2保存校准数据
                    return new iResponse(resultList);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 压力校准系数-取消校准
        /// </summary>
        public iResponse PCal_CancelCal()
        {
            String cmdWithMark = "OCFCL";
            List<iResult> resultList = new List<iResult>();
            String revString = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int retryCount = 0; ; )
            {
                // OCFCL takes no argument and is a separate command from OCFOK; only an OK reply
                // counts as success.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark);
                resultList.Add(iresult);
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 压力校准系数测量-获取状态
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureCalState> PCAL_GetState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OCALI";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String[] itemArray = new String[0];
                // OCALI is expected to return three integer fields.
                if (this.AnalyseResult(out itemArray, out errorCode, iresult, cmdWithMark, 6, 3, 3))
                {
                    // The length test keeps the indexing below inside the array when the reply
                    // splits into fewer items.
                    if (itemArray.Length == 3)
                    {
                        int s0 = 0;
                        int s1 = 0;
                        int mode = 2;
                        if (int.TryParse(itemArray[0], out s0) && int.TryParse(itemArray[1], out s1) && int.TryParse(itemArray[2], out mode))
                        {
                            // The first four PressureCalState flags are always true here; the next
                            // two come from the reply and are true when their field is above 0,
                            // and the last argument is the third field as an integer. For fields
                            // 1, 0 and 2 this gives true, false and mode 2.
                            return new iResponse<PressureCalState>(resultList, new PressureCalState(true, true, true, true, s0 > 0 ? true : false, s1 > 0 ? true : false, mode));
                        }
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    // A rejected reply has its code mapped through GetDeviceErrorCode before the
                    // next attempt.
                    errorCode = this.GetDeviceErrorCode(errorCode.Code);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<PressureCalState>(resultList, errorCode);
        }

        #endregion

        #region IPressureRangeChangable 成员

        /// <summary>
        /// 修改到新压力量程
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public override iResponse ChangeToNewPressureRange(PressureRange range)
        {
            /*模块命令
            切换压力量程准备---RAM量程关闭---OSRAN:0
            减少48小时保存---OCRAN:上限:下限:激活单位
            切换压力量程--- RAM量程打开---OSRAN:1
             */
            List<iResult> resultList = new List<iResult>();
            // The range's unit needs a device identifier in UnitIDConverter.UnitStringDictionary;
            // otherwise Fault4000 is returned before any command is sent.
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark1 = "OSRAN";//命令
            String cmdWithMark2 = "OCRAN";//命令
            String unitId = String.Empty;
            if (Data.DPG2.UnitIDConverter.UnitStringDictionary.ContainsKey(range.Unit))
            {
                unitId = Data.DPG2.UnitIDConverter.UnitStringDictionary[range.Unit];
            }
            else
            {
                return new iResponse(resultList, iErrorCode.Fault4000);
            }
            for (int retryCount = 0; ; )
            {
                // Each round runs the steps in order, and a step that sets result to false skips
                // all later steps of that round.
                Boolean result = true;
                //1.关闭RAM
                if (result)
                {
                    System.Threading.Thread.Sleep(300); //项目201605 减少命令间的等待时间，以优化校准过程
                    // Step one sends OSRAN with "0"; step three sends the same command with "1"
                    // once the range has been written.
                    iResult iresult = this.Execute(RWMark.R, cmdWithMark1, "0");
                    resultList.Add(iresult);
                    String revString = String.Empty;
                    if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark1, 4, 3))
                    {
                        if (!revString.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            result = false;
                        }
                    }
                }
                //2.修改量程
                if (result)
                {
                    System.Threading.Thread.Sleep(300); //项目201605 减少命令间的等待时间，以优化校准过程
                    // The new range goes as "lower:upper:unitId". The numbers use their default
                    // invariant-culture ToString form.
                    iResult iresult = this.Execute(RWMark.R, cmdWithMark2, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}:{2}", range.LowerValue, range.UpperValue, unitId));
                    resultList.Add(iresult);
                    String revString = String.Empty;
                    if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark2, 4, 3))
                    {
                        if (!revString.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            result = false;
                        }
                    }
                }
                //3.打开RAM
                if (result)
                {
                    System.Threading.Thread.Sleep(300); //项目201605 减少命令间的等待时间，以优化校准过程
                    iResult iresult = this.Execute(RWMark.R, cmdWithMark1, "1");
                    resultList.Add(iresult);
                    String revString = String.Empty;
                    if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark1, 4, 3))
                    {
                        if (!revString.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            result = false;
                        }
                    }
                }
                //4.检查量程
                PressureRange newRange = new PressureRange();
                if (result)
                {
                    System.Threading.Thread.Sleep(300);
                    // The range is read back through GetPressureRange, which does its own retries
                    // and whose iResults are added to resultList.
                    iResponse<PressureRange> responsePressureRange = this.GetPressureRange();
                    resultList.AddRange(responsePressureRange.Content);
                    if (!responsePressureRange.IsCorrect)
                    {
                        if (responsePressureRange.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(resultList, responsePressureRange.ErrorCode);
                        }
                        else
                        {
                            errorCode = responsePressureRange.ErrorCode;
                            result = false;
                        }
                    }
                    newRange = responsePressureRange.Result;
                }
                //5.检查量程
                if (result)
                {
                    // Both limits are compared with exact double equality and the unit with !=, so
                    // the device must report exactly the requested numbers: asking for 0 to 100
                    // and reading back 0 to 100 passes, while 99.99 starts another round.
                    if (!((newRange.LowerValue == range.LowerValue) && (newRange.UpperValue == range.UpperValue)) || newRange.Unit != range.Unit)
                    {
                        result = false;
                    }
                }
                if (result)
                {
                    return new iResponse(resultList);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 重置压力量程
        /// </summary>
        public iResponse ResetPressureRange()
        {
            /*
            重置压力量程---OSRAN:1---重置指定模块的量程
            载入EE量程---RAM量程打开---OSRAN:0
             */
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OSRAN";//命令
            for (int retryCount = 0; ; )
            {
                // OSRAN "1" and then OSRAN "0" are sent back to back; the first iResult is stored
                // but only the second reply is analysed.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, "1");
                resultList.Add(iresult);
                iresult = this.Execute(RWMark.R, cmdWithMark, "0");
                resultList.Add(iresult);
                String revString = String.Empty;
                // Besides an OK reply to the second command, a rejected reply carrying code "1001"
                // also ends the method successfully.
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    if (errorCode.Code == "1001")//IC规范中规定，“无法进行OSRAN:1命令”时返回的错误代码 为1001 （间接实现）
                    {
                        return new iResponse(resultList);
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        #endregion

        #region ITemperatureMeasureValueReadable 成员 外腔式压力模块不支持温度

        /// <summary>
        /// 获得温度
        /// </summary>
        public iResponse<Temperature> GetTemperature()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OTEMP";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String[] itemArray = new String[0];
                // Only item 0 is used as the reading, and the value is always labelled Celsius
                // whatever the second field holds.
                if (this.AnalyseResult(out itemArray, out errorCode, iresult, cmdWithMark, 5, 3, 2))
                {
                    Boolean isSuccess = true;
                    double valueDouble = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(itemArray[0], out valueDouble))
                    {
                        isSuccess = false;
                    }
                    if (isSuccess)
                    {
                        return new iResponse<Temperature>(resultList, new Temperature(valueDouble, TemperatureUnit.C));
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<Temperature>(resultList, errorCode);
        }

        #endregion

        #region IELITEBase成员

        /// <summary>
        /// 获取代码
        /// </summary>
        public iResponse<String> GetCode()
        {
            // GetCode and SetCode are aliases for the serial-number methods, so the code and the
            // serial number are one and the same OCODE value.
            return this.GetSerialNumber();
        }
        /// <summary>
        /// 设置代码
        /// </summary>
        public iResponse SetCode(string code)
        {
            return this.SetSerialNumber(code);
        }
        /// <summary>
        /// 获取标签
        /// </summary>
        /// <param name="index">请指定一个整数，其包含标签名称的位置</param>
        public iResponse<String> GetTag(Int32 index)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OTAG";
            for (int retryCount = 0; ; )
            {
                // The tag index is sent as decimal text with no range check; the device decides
                // which positions exist.
                iResult iresult = this.Execute(RWMark.W, cmdWithMark, index.ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    return new iResponse<String>(resultList, revString);
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<String>(resultList, errorCode);
        }
        /// <summary>
        /// 获取电池通道电压值
        /// </summary>
        public iResponse<double> GetBatteryVoltage()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OBATV";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    double retDouble = double.NaN;
                    // Uses DataConverter.ICStringToDouble directly rather than iAnalyzer; a reply
                    // that fails to parse becomes Fault3001.
                    if (Domain.DataProcessing.DataConverter.ICStringToDouble(revString, out retDouble))
                    {
                        return new iResponse<double>(resultList, retDouble);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<double>(resultList, errorCode);
        }
        /// <summary>
        /// 获取内存模块基本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<MemoryModuInfo> GetMemoryModuInfo()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFEN";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                // The two-element array is replaced by AnalyseResult's out value; items 0 and 1
                // are then read as the presence flag and the open flag.
                String[] array = new String[2];
                if (this.AnalyseResult(out array, out errorCode, iresult, cmdWithMark, 5, 3, 2))
                {
                    // The try/catch turns a short or null item array into Fault3001 and another
                    // attempt instead of an exception reaching the caller.
                    try
                    {
                        MemoryModuInfo info = new MemoryModuInfo();
                        // A flag counts as set when its text contains "1" anywhere, so "1", "01"
                        // and "10" all read as true.
                        if (array[0].Contains("1"))
                        {
                            info.IsMemoryModuExist = true;
                        }
                        else
                        {
                            info.IsMemoryModuExist = false;
                        }
                        if (array[1].Contains("1"))
                        {
                            info.IsMemoryModuOpen = true;
                        }
                        else
                        {
                            info.IsMemoryModuOpen = false;
                        }
                        return new iResponse<MemoryModuInfo>(resultList, info);
                    }
                    catch
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    //休眠RetryTimeSpan毫秒
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<MemoryModuInfo>(resultList, errorCode);
        }
        /// <summary>
        /// 设置内存模块的打开与关闭
        /// </summary>
        /// <param name="state"></param>
        public iResponse SetMemoryModuleState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFEN";
            for (int retryCount = 0; ; )
            {
                // OFEN with the state integer switches the memory module; GetMemoryModuInfo reads
                // the same command without an argument.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)state).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 设置清零保护密码
        /// </summary>
        /// <param name="state"></param>
        public iResponse SetClearZeroPassword(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "KEYOZ";
            for (int retryCount = 0; ; )
            {
                // KEYOZ carries the OpenCloseState integer; GetClearZeroPasswordState reads the
                // same command back.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)state).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 获取清零保护密码
        /// </summary>
        public iResponse<OpenCloseState> GetClearZeroPasswordState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "KEYOZ";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String[] array = new String[2];
                // A single item is expected; Open is returned when it contains "1" and Close
                // otherwise, and a missing item is caught as Fault3001.
                if (this.AnalyseResult(out array, out errorCode, iresult, cmdWithMark, 4, 3, 1))
                {
                    try
                    {
                        OpenCloseState state = OpenCloseState.Close;
                        if (array[0].Contains("1"))
                        {
                            state = OpenCloseState.Open;
                        }
                        else
                        {
                            state = OpenCloseState.Close;
                        }
                        return new iResponse<OpenCloseState>(resultList, state);
                    }
                    catch
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    //休眠RetryTimeSpan毫秒
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<OpenCloseState>(resultList, errorCode);
        }

        /// <summary>
        /// 设置内存记录的时间间隔
        /// </summary>
        /// <param name="time"></param>
        public iResponse SetMemoryTimeSpan(int time)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFTIM";
            for (int retryCount = 0; ; )
            {
                // The interval goes out as a plain integer with no bounds check; GetMemoryState
                // reports the device's value back in its TimeSpan field.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, time.ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 设置是否开始记录
        /// </summary>
        public iResponse SetMemoryRun(Boolean Start)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFRUN";
            for (int retryCount = 0; ; )
            {
                // Start is sent as "1" to begin recording and "0" to stop it.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, Start ? "1" : "0");
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 查询内存模块状态
        /// </summary>
        /// <returns></returns>
        public iResponse<MemoryState> GetMemoryState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFSTA";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String[] array = new String[3];
                // Four items are read: items 0 and 2 are stored as text in LogIsOpen and
                // StorgePercentage, while items 1 and 3 must parse as integers for the interval
                // and the item count.
                if (this.AnalyseResult(out array, out errorCode, iresult, cmdWithMark, 7, 3, 4))
                {
                    Int32 sec = -1;
                    Int32 count = -1;
                    // Both integers must parse, or the attempt becomes Fault3001; the two text
                    // fields are taken as they are.
                    if (Int32.TryParse(array[1], out sec) && Int32.TryParse(array[3], out count))
                    {
                        MemoryState state = new MemoryState();
                        state.TimeSpan = sec;
                        state.ItemCount = count;
                        state.LogIsOpen = array[0];
                        state.StorgePercentage = array[2];
                        return new iResponse<MemoryState>(resultList, state);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<MemoryState>(resultList, errorCode);
        }
        /// <summary>
        /// 清除内存
        /// </summary>
        public iResponse ClearMemory()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFDEL";
            for (int retryCount = 0; ; )
            {
                // The fixed "211" argument is sent exactly as written; only an OK reply counts as
                // cleared.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, "211");
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        ///  停止本机的数据传输
        /// </summary>
        public iResponse SetStopUpload()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFSAP";
            for (int retryCount = 0; ; )
            {
                // The ":0" is attached to the command text instead of being passed as a separate
                // argument, while AnalyseResult still checks the reply against the bare OFSAP.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark + ":0");
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 获取需要提取的数据信息
        /// </summary>
        /// <returns></returns>
        public iResponse<MemoryDataInfo> GetMemoryDataInfo()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OFSPA";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String[] array = new String[3];
                // Three integers are expected, in this order: byte count, package count and item
                // count; all three must parse or the attempt becomes Fault3001.
                if (this.AnalyseResult(out array, out errorCode, iresult, cmdWithMark, 6, 3, 3))
                {
                    Int32 byteC = -1;
                    Int32 packageC = -1;
                    Int32 itemC = -1;
                    if (Int32.TryParse(array[0], out byteC) && Int32.TryParse(array[1], out packageC) && Int32.TryParse(array[2], out itemC))
                    {
                        MemoryDataInfo info = new MemoryDataInfo();
                        info.ByteCount = byteC;
                        info.PackageCount = packageC;
                        info.ItemCount = itemC;
                        return new iResponse<MemoryDataInfo>(resultList, info);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<MemoryDataInfo>(resultList, errorCode);
        }
        /// <summary>
        /// 获取二进制的内存数据
        /// </summary>
        /// <param name="cmdWithMark">命令</param>
        /// <param name="receiveIdleTimeOut">超时间隔：决定了接收完成的时间判定，这是一个需要开发者估算的时间值</param>
        public iResponse<List<Byte>> GetMemoryDataByte(String cmdWithMark, Int32 receiveIdleTimeOut)
        {
            List<Byte> byteData = new List<Byte>();
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int retry = 0; ; )
            {
                // A one-off iPolicy copies the request timeout, TryCount and Eof from the current
                // Policy and puts receiveIdleTimeOut in the second position, so only this exchange
                // waits differently for the end of the data.
                iResult iresult = this.Execute(new iPolicy(this.Policy.RequestTimeOut, receiveIdleTimeOut, this.Policy.TryCount, this.Policy.Eof), RWMark.R, cmdWithMark);
                // The reply does not go through AnalyseResult; the raw bytes of any correct
                // iResult are returned as received.
                if (iresult.IsCorrect)
                {
                    byteData.AddRange(iresult.GetResultBytes());
                    return new iResponse<List<Byte>>(resultList, byteData);
                }
                retry++;
                if (retry > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            // When every attempt fails the response carries iErrorCode.Empty, and its result list
            // stays empty because this method does not store the attempts' iResults.
            return new iResponse<List<Byte>>(resultList, iErrorCode.Empty);
        }
        /// <summary>
        /// 获得设备时间
        /// </summary>
        public iResponse<DateTime> GetRTCTime()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "ORTC";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    try
                    {
                        String rawStr = String.Empty;
                        // The device reports a two-digit year, so "20" is put in front: a
                        // 12-character reply in yyMMddHHmmss layout becomes 14 characters and is
                        // cut into a 4-character year and 2-character month, day, hour, minute and
                        // second.
                        rawStr = String.Format("20{0}", revString);
                        String year = rawStr.Substring(0, 4);
                        String month = rawStr.Substring(4, 2);
                        String day = rawStr.Substring(6, 2);
                        String hour = rawStr.Substring(8, 2);
                        String minute = rawStr.Substring(10, 2);
                        String second = rawStr.Substring(12, 2);
                        // A reply shorter than 12 characters, text that is not digits, or an
                        // impossible field such as month 13 throws inside the try and becomes
                        // Fault3001.
                        DateTime date = new DateTime(int.Parse(year), int.Parse(month), int.Parse(day), int.Parse(hour), int.Parse(minute), int.Parse(second));
                        return new iResponse<DateTime>(resultList, date);
                    }
                    catch
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<DateTime>(resultList, errorCode);
        }
        /// <summary>
        /// 设置设备时间
        /// </summary>
        public iResponse SetRTCTime(System.DateTime Date)
        {
            // Formats with yyMMddHHmmss, the layout GetRTCTime cuts apart; the century is dropped,
            // so only years 2000 to 2099 survive a round trip.
            String d = Date.ToString("yyMMddHHmmss");
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "ORTC";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, d);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 设置标签
        /// </summary>
        /// <param name="index">请指定一个整数，其包含标签名称的位置</param>
        /// <param name="tag">最多支持28个字符</param>
        public iResponse SetTag(Int32 index, String tag)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OTAG";
            for (int retryCount = 0; ; )
            {
                // Index and tag go out as two separate arguments; the 28-character limit in the
                // doc comment is not enforced here.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, index.ToString(), tag);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 获取传感器供电
        /// </summary>
        public iResponse<SensorPowerSupplyMode> GetSensorPowerSupplyMode()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // ORIV returns a numeric supply value, which this method turns into a
            // SensorPowerSupplyMode.
            String cmdWithMark = "ORIV";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    double doubleValue = double.NaN;
                    if (iAnalyzer.ICStringToDouble(revString, out doubleValue))
                    {
                        // The value is split at 2: anything below 2 gives PowerSupplyMode24V and 2
                        // or more gives PowerSupplyMode50V, so 1.5 maps to 24V and 2.0 to 50V.
                        if (doubleValue < 2)
                        {
                            return new iResponse<SensorPowerSupplyMode>(resultList, SensorPowerSupplyMode.PowerSupplyMode24V);
                        }
                        else
                        {
                            return new iResponse<SensorPowerSupplyMode>(resultList, SensorPowerSupplyMode.PowerSupplyMode50V);
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            // Failure returns SensorPowerSupplyMode.Unknown; SetPressureType then returns this
            // error and never sends ABSET.
            return new iResponse<SensorPowerSupplyMode>(resultList, errorCode, SensorPowerSupplyMode.Unknown);
        }
        /// <summary>
        /// 获取传感器供电数值
        /// </summary>
        public iResponse<double> GetSensorPowerSupplyValue()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "ORIV";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    double doubleValue = double.NaN;
                    // Returns the raw ORIV number that GetSensorPowerSupplyMode compares with 2;
                    // NaN is the result when every attempt fails.
                    if (iAnalyzer.ICStringToDouble(revString, out doubleValue))
                    {
                        return new iResponse<double>(resultList, doubleValue);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<double>(resultList, errorCode, double.NaN);
        }
        /// <summary>
        /// 获取设备CPU活动感興趣的电压决议按键最后一次读取的按键值
        /// </summary>
        public iResponse<KeyValues> GetKeyValue()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OKEY";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    // The reply is trimmed and matched as exact text: "0" and "255" both mean no
                    // key, and each other accepted code is one of the single values 1, 2, 4, 8, 16
                    // or 32 mapped to one key.
                    switch (revString.Trim())
                    {
                        case ("255"):
                            return new iResponse<KeyValues>(resultList, KeyValues.NULL);
                        case ("0"):
                            return new iResponse<KeyValues>(resultList, KeyValues.NULL);
                        case ("1"):
                            return new iResponse<KeyValues>(resultList, KeyValues.Zero);
                        case ("2"):
                            return new iResponse<KeyValues>(resultList, KeyValues.Units);
                        case ("4"):
                            return new iResponse<KeyValues>(resultList, KeyValues.BackLight);
                        case ("8"):
                            return new iResponse<KeyValues>(resultList, KeyValues.Peak);
                        case ("16"):
                            return new iResponse<KeyValues>(resultList, KeyValues.AnalogueDial);
                        case ("32"):
                            return new iResponse<KeyValues>(resultList, KeyValues.Power);
                        // Any other text, including a combined value such as "3", becomes
                        // Fault3001 and the query is resent.
                        default:
                            errorCode = iErrorCode.Fault3001;
                            break;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<KeyValues>(resultList, errorCode, KeyValues.UnKnown);
        }
        /// <summary>
        /// 重置最后一次读取的按键值
        /// </summary>
        public iResponse KeyValueZero()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OKEYC";
            for (int retryCount = 0; ; )
            {
                // OKEYC takes no argument and resets the last key value the device holds.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 获取设备CPU活动感興趣的电压决议按键最后一次读取的按键值 并且清零最后一次读取的按键值
        /// </summary>
        public iResponse<KeyValues> GetKeyValueAndClearLastValue()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // The key is read first and cleared only after a successful read, so a failed read
            // leaves the stored key on the device untouched.
            iResponse<KeyValues> respKey = this.GetKeyValue();
            resultList.AddRange(respKey.Content);
            if (respKey.IsCorrect)
            {
                iResponse respZero = this.KeyValueZero();
                resultList.AddRange(respZero.Content);
                if (respZero.IsCorrect)
                {
                    return new iResponse<KeyValues>(resultList, respKey.Result);
                }
                else
                {
                    // If the clear fails, the key already read is dropped and UnKnown is returned
                    // with the clear's error code.
                    errorCode = respZero.ErrorCode;
                }
            }
            else
            {
                errorCode = respKey.ErrorCode;
            }
            return new iResponse<KeyValues>(resultList, errorCode, KeyValues.UnKnown);
        }
        /// <summary>
        /// 设置压力测量速度
        /// </summary>
        /// <param name="rateValue">1000/5 或者 1000/10 或者1000/20 或者1000/50 或者1000/100</param>
        /// <returns></returns>
        public iResponse SetMeasureRate(int rateValue)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "MRATE";
            for (int retryCount = 0; ; )
            {
                // A fixed "1" comes before the rate, which goes out as a plain integer; from the
                // listed choices 1000/5 is 200 and 1000/100 is 10, and nothing checks that the
                // value is one of them.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, "1", rateValue.ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 设置有效数字位数
        /// </summary>
        /// <param name="digit"></param>
        public iResponse SetDisplayDigit(DisplayDigit digit)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OBIT";
            for (int retryCount = 0; ; )
            {
                // DisplayDigit is sent as its integer value; only an OK reply counts as success.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)digit).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 设置传感器供电方式
        /// </summary>
        /// <param name="supplyMode"></param>
        public iResponse SetSensorSupplyMode(SensorSupplyMode supplyMode)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "POWM";
            for (int retryCount = 0; ; )
            {
                // POWM takes the SensorSupplyMode integer; this enum is separate from the
                // SensorPowerSupplyMode that ABSET uses.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)supplyMode).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 设置丢包滤波是否开启
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetSlippageFilteringState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "MFILT";
            for (int retryCount = 0; ; )
            {
                // MFILT receives the OpenCloseState integer, in the same way as the other on/off
                // setters.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, ((int)state).ToString());
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 设置偏置
        /// </summary>
        /// <param name="value"></param>
        public override iResponse SetOffset(double value)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OHCEN";
            for (int retryCount = 0; ; )
            {
                // Sends "1", the value with four decimals in invariant culture, and a fixed "10";
                // so 1.23456 goes out as "1.2346" and -0.5 as "-0.5000", always with a dot
                // separator whatever the machine's culture.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, "1", value.ToString("F4", System.Globalization.CultureInfo.InvariantCulture), "10");
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 关闭偏置
        /// </summary>
        public override iResponse CloseOffset()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OHCEN";
            for (int retryCount = 0; ; )
            {
                // Uses the same three-argument OHCEN layout as SetOffset, with "0" in both of the
                // first two places.
                iResult iresult = this.Execute(RWMark.R, cmdWithMark, "0", "0", "10");
                resultList.Add(iresult);
                String revString = String.Empty;
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 4, 3))
                {
                    if (revString.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 获取偏置状态
        /// </summary>
        public override iResponse GetOffsetState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            String cmdWithMark = "OHCEN";
            for (int retryCount = 0; ; )
            {
                iResult iresult = this.Execute(RWMark.W, cmdWithMark);
                resultList.Add(iresult);
                String revString = String.Empty;
                // The response carries no value: IsCorrect is true only when the accepted field
                // contains "1", and any other accepted reply gives Fault3002, the same code the
                // setters use for a refused value.
                if (this.AnalyseResult(out revString, out errorCode, iresult, cmdWithMark, 6, 3))
                {
                    if (revString.Contains("1"))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }
        #endregion

        #region IPressureCalDataResumable 成员

        /// <summary>
        /// 复位全部压力完整校准项
        /// </summary>
        /// <param name="allData">校准数据</param>
        public iResponse ResumeAllPressureCalData(AllPressureCalData allData)
        {
            // A null argument returns Fault4000 with an empty result list before any helper is
            // created.
            if (allData == null)
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            if (allData.MethodType == PressureCalMethodType.LC_TC)
            {
                // The helper is built over this device's CommInstance, so it talks through the
                // same connection, and its RetryCount is fixed at 3 whatever this object's setting
                // is.
                DPG2CTPITradCalBase dpg2ctpitradcalbase = new DPG2CTPITradCalBase(base.CommInstance);
                dpg2ctpitradcalbase.RetryCount = 3;
                return dpg2ctpitradcalbase.ResumeAllPressureCalData_AD_RS_LC_TC(allData.GetAllCalibrateData_AD_RS_LC_TC());
            }
            else if (allData.MethodType == PressureCalMethodType.MT)
            {
                // MT data goes to DPG2CTPIMulTCalBase over the same shared connection and with the
                // same fixed retry count.
                DPG2CTPIMulTCalBase dpg2ctpimultcalbase = new DPG2CTPIMulTCalBase(base.CommInstance);
                dpg2ctpimultcalbase.RetryCount = 3;
                return dpg2ctpimultcalbase.ResumeAllPressureCalData_AD_RS_MT(allData.GetAllCalibrateData_AD_RS_MT());
            }
            else
            {
                // Any other MethodType is rejected with Fault4000 without contacting the device.
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }
        /// <summary>
        /// 获取全部压力校准数据
        /// </summary>
        public iResponse<AllPressureCalData> GetAllPressureCalData()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int retryCount = 0; ; )
            {
                // The firmware version decides which data layout to read, so it is queried again
                // at the start of every round.
                iResponse<iVersion> versionResponse = this.GetiVersion();
                resultList.AddRange(versionResponse.Content);
                if (versionResponse.IsCorrect)
                {
                    iResponse<AllPressureCalData> response;
                    // Major version 4 selects DPG2CTPIMulTCalBase and the _AD_RS_MT layout; every
                    // other major version uses DPG2CTPITradCalBase and the _AD_RS_LC_TC layout.
                    if (versionResponse.Result.MajorVersion == 4)
                    {
                        // RetryCount is not set on these helpers, unlike in
                        // ResumeAllPressureCalData, and their own retries run inside each round of
                        // this outer loop.
                        DPG2CTPIMulTCalBase dpg2ctpimultcalbase = new DPG2CTPIMulTCalBase(base.CommInstance);
                        iResponse<AllPressureCalData_AD_RS_MT> response2 = dpg2ctpimultcalbase.GetAllPressureCalData_AD_RS_MT();
                        if (response2.IsCorrect)
                        {
                            // The helper's typed result is wrapped in AllPressureCalData, which
                            // the other branch also builds from the LC_TC form, so callers receive
                            // one type for both layouts.
                            response = new iResponse<AllPressureCalData>(response2.Content, new AllPressureCalData(response2.Result));
                        }
                        else
                        {
                            response = new iResponse<AllPressureCalData>(response2.Content, response2.ErrorCode);
                        }
                        resultList.AddRange(response.Content);
                    }
                    else
                    {
                        DPG2CTPITradCalBase dpg2ctpitradcalbase = new DPG2CTPITradCalBase(base.CommInstance);
                        iResponse<AllPressureCalData_AD_RS_LC_TC> response3 = dpg2ctpitradcalbase.GetAllPressureCalData_AD_RS_LC_TC();
                        if (response3.IsCorrect)
                        {
                            response = new iResponse<AllPressureCalData>(response3.Content, new AllPressureCalData(response3.Result));
                        }
                        else
                        {
                            response = new iResponse<AllPressureCalData>(response3.Content, response3.ErrorCode);
                        }
                        resultList.AddRange(response.Content);
                    }
                    if (response.IsCorrect)
                    {
                        return new iResponse<AllPressureCalData>(resultList, response.Result);
                    }
                    else
                    {
                        // Fault0000 from the helper ends the method at once, as it does for the
                        // version query below; other codes are kept and the next round starts
                        // again with the version query.
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse<AllPressureCalData>(resultList, response.ErrorCode);
                        }
                        else
                        {
                            errorCode = response.ErrorCode;
                        }
                    }
                }
                else
                {
                    if (versionResponse.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse<AllPressureCalData>(resultList, versionResponse.ErrorCode);
                    }
                    else
                    {
                        errorCode = versionResponse.ErrorCode;
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            return new iResponse<AllPressureCalData>(resultList, errorCode);
        }
        #endregion

        #region 扩展方法

        /// <summary>
        /// 获得设备错误码
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(String code)
        {
            // Known DPG2 fault codes get their description from FaultIDConverter.FaultDictionary;
            // an unknown code is kept with an empty description, so the code itself always reaches
            // the caller.
            if (Data.DPG2.FaultIDConverter.FaultDictionary.ContainsKey(code))
            {
                return new iErrorCode(code, Data.DPG2.FaultIDConverter.FaultDictionary[code]);
            }
            else
            {
                return new iErrorCode(code, String.Empty);
            }
        }
        #endregion

        #region T 成员

        /// <summary>
        /// Returns true only when OVER is answered and the reply passes isDPG2; a failed exchange
        /// or another device's reply gives false.
        /// </summary>
        public override Boolean IsExist()
        {
            iResponse<String> response = this.GetVersion();
            if (response.IsCorrect)
            {
                if (this.isDPG2(response.Result))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always reports true without contacting the device.
        /// </summary>
        public override Boolean Test()
        {
            return true;
        }

        /// <summary>
        /// Queries OTYPE and, on success, stores the model in Name; on failure Name keeps its
        /// earlier value and an empty string is returned.
        /// </summary>
        public override String GetName()
        {
            iResponse<String> response = this.GetDevType();
            if (response.IsCorrect)
            {
                this.Name = response.Result;
                return response.Result;
            }
            return String.Empty;
        }

        /// <summary>
        /// Reads the serial number through GetCode and stores it in SN; an empty string signals
        /// failure, and SN is then left as it was.
        /// </summary>
        public override String GetSN()
        {
            iResponse<String> response = this.GetCode();
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            return String.Empty;
        }

        /// <summary>
        /// The prefix test ignores case but Replace does not, so "DPG V1.2" becomes "1.2" and
        /// passes while "dpg v1.2" keeps its prefix and fails Version.TryParse. The rest must hold
        /// at least major.minor: "DPG V4" fails and "DPG V4.01.2" passes.
        /// </summary>
        public virtual Boolean isDPG2(String versionPrefix)
        {
            if (versionPrefix.ToUpper().StartsWith("DPG V"))
            {
                String str = versionPrefix.Replace("DPG V", "");
                Version v;
                return Version.TryParse(str, out v);
            }
            return false;
        }
        #endregion
    }
}
