/*
 * Talks to a DPSEX pressure instrument by sending short text commands (such as OVER, OTYPE, ORAN,
 * MRMD, OUNIT and OZERO) through the inherited Execute, and turns the replies into version, serial
 * number, date, pressure, range and unit values. Almost every method runs the same loop: execute a
 * read or write, append the raw iResult to a list, pass it to AnalyseResult, and on failure sleep
 * RetryTimeSpan milliseconds before trying again, until the attempt count passes RetryCount. The
 * list holding every attempt's raw result goes back inside the iResponse, together with the parsed
 * value or the last error code. Write commands count as done only when the analysed reply contains
 * "OK". Reads fail with Fault3001 when the reply cannot be parsed. Each constructor calls
 * ConstructDefaultInfo after its base constructor, and that method fills in the name, policy,
 * retry settings and default serial settings.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.DPG2;
using Selbera.Comm.Data.DPSEX;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public partial class DPSEXBase : ConSTBaseDevice,
                            IPressureCalDataResumable,
                            IVersionReadable,
                            IVersionStringReadable,
                            ISerialNumberModifiable,
                            IManufactureDateModifiable,
                            IContinuousUploadable,
                            IResettable,
                            IPressureMeasurementReadable,
                            IPressureRangeReadable,
                            IPressureRangeDetailedInfoReadable,
                            IPressureUnitModifiable,
                            IPressureZeroable,
                            IPressureWorkModeChangable,
                            IPressureCalibratable,
                            IPressureRangeChangable,
                            ITemperatureMeasureValueReadable,
                            IPressureTypeModifiable
    {
        /// <summary>
        /// Separator character between a command and its fields. Its value ':' matches the prefix
        /// that SetPressureUnit puts in front of the unit code.
        /// </summary>
        public const char COMMAND_SEPARATOR = ':';

        /// <summary>
        /// Starts as Unknown, and none of the methods in this class read or change it.
        /// </summary>
        public ConSTCommandVersion CommandVersion { get; set; } = ConSTCommandVersion.Unknown;

        /// <summary>
        /// Network constructor. Like every constructor here, it leaves the link to the base class
        /// and then applies ConstructDefaultInfo, so name, policy and retry settings are the same
        /// whichever transport is chosen.
        /// </summary>
        public DPSEXBase(IPAddress ipAddress, int port, bool isConnectionOriented) : 
            base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DPSEXBase(IPAddress ipAddress, int port) :
            base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// The explicit serial settings go to the base class. ConstructDefaultInfo still registers
        /// the 4800-baud, 8-data-bit, two-stop-bit default through SetDefaultDeviceCommSettings
        /// after the base constructor has taken these values.
        /// </summary>
        public DPSEXBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : 
            base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Only the port name is given, so the link uses 4800 baud, 8 data bits, two stop bits and
        /// no parity, the same values ConstructDefaultInfo registers.
        /// </summary>
        public DPSEXBase(string serialPortName) : 
            base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DPSEXBase(CommSettings settings) :
            base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an existing ICommClient instead of describing a link by address or port.
        /// </summary>
        public DPSEXBase(ICommClient commInstance) :
            base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared by all six constructors and run after the base constructor, so these assignments
        /// come last and are the values a new instance starts with.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.Two, Parity.None));
            this.Name = "DPSEX";
            // This is the instance-wide policy. SendCMD does not use it and passes its own iPolicy
            // to base.Execute instead.
            this.Policy = new iPolicy(2000, 100, 1, new char[] { '\0' });
            // With RetryCount 3, each retry loop below makes at most 4 attempts (the first plus 3
            // retries) and sleeps 300 ms between attempts but not after the last one. A device
            // that never answers therefore costs 3 × 300 = 900 ms of sleeping, plus the time of
            // the four Execute calls.
            this.RetryCount = 3;
            this.RetryTimeSpan = 300;
        }

        #region IVersion成员

        /// <summary>
        /// 获取当前设备版本号
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion()
        {
            // Reads the version with OVER, parses it with iAnalyzer.CSTVersionToiVersion and
            // accepts it only when isDPSEX approves the prefix. A reply that parses but has a
            // prefix isDPSEX rejects returns at once with Fault3001 and the parsed version, with
            // no further retries. Only replies that AnalyseResult rejects are retried.
            string commandTxt = "OVER";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            // Counts failed attempts; the loop leaves once this exceeds RetryCount.
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                // err is an out parameter, so each attempt overwrites it, and the value returned
                // after the loop is the error of the last attempt.
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    // Parsing happens only after a successful analysis, and the parsed Prefix is
                    // what the isDPSEX check below examines.
                    iVersion iver = iAnalyzer.CSTVersionToiVersion(result);
                    if (isDPSEX(iver.Prefix))
                        return new iResponse<iVersion>(results, iver);

                    return new iResponse<iVersion>(results, iErrorCode.Fault3001, iver);
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                // Runs only between attempts: the break above skips the sleep after the final
                // failure.
                Thread.Sleep(this.RetryTimeSpan);
            }

            // Reached only when every attempt failed analysis; the version returned is
            // iVersion.Empty, not a partial parse.
            return new iResponse<iVersion>(results, err, iVersion.Empty);
        }

        /// <summary>
        /// Same flow as GetiVersion, including the prefix check and the early Fault3001 return, but
        /// it issues the OHVER query instead of OVER.
        /// </summary>
        public iResponse<iVersion> GethVersion()
        {
            string commandTxt = "OHVER";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    iVersion iver = iAnalyzer.CSTVersionToiVersion(result);
                    if (isDPSEX(iver.Prefix))
                        return new iResponse<iVersion>(results, iver);

                    return new iResponse<iVersion>(results, iErrorCode.Fault3001, iver);
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<iVersion>(results, err, iVersion.Empty);
        }

        /// <summary>
        /// Issues the same OVER query as GetiVersion but returns the analysed text as it is, with
        /// no parsing and no prefix check. It succeeds for any reply that passes AnalyseResult.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            string commandTxt = "OVER";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                    return new iResponse<string>(results, result);

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            // After all attempts fail, this returns whatever text the last failed analysis left in
            // result, together with that attempt's error.
            return new iResponse<string>(results, err, result);
        }

        #endregion

        #region ISerialNumber成员

        /// <summary>
        /// 获取当前机身号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            // Reads the OTYPE field; any reply that passes AnalyseResult is returned as text
            // without further checks.
            string commandTxt = "OTYPE";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                    return new iResponse<string>(results, result);

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(results, err, result);
        }

        /// <summary>
        /// 发送自定义指令
        /// </summary>
        /// <param name="cmd">需要发送的指令</param>
        /// <returns>返回指令</returns>
        public iResponse<string> SendCMD(string cmd)
        {
            // Skips the command framing, AnalyseResult and the retry loop the other methods use.
            // The text is encoded as ASCII, so any non-ASCII character is sent as '?', and it goes
            // through base.Execute with its own iPolicy rather than the instance Policy.
            iResult result = base.Execute(new iBinaryCommand(Encoding.ASCII.GetBytes(cmd)), new iPolicy(500, 100, 3));
            if (result.IsCorrect)
            {
                // A reply of 5 bytes or fewer is reported as Fault0000, the same as a failed
                // exchange, so 6 bytes is the shortest reply returned. The reply bytes are decoded
                // as UTF-8.
                if (result.Data.Length > 5)
                {
                    string strResult = Encoding.UTF8.GetString(result.Data);
                    return new iResponse<string>(new List<iResult>() { result }, strResult);
                }
                else
                    return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
            }
            else
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 设置当前机身号
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetSerialNumber(string code)
        {
            // Writes code with OTYPE, the command GetSerialNumber reads. Any analysed reply
            // without OK is recorded as Fault3002 and the write is sent again, so a device that
            // keeps refusing the value receives it up to RetryCount + 1 times.
            string commandTxt = "OTYPE";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt, code);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    // Contains is a substring test, so a reply with OK anywhere in it counts as
                    // success.
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        /// <summary>
        /// 获取当前的SIGFIGS跟EXP的数值
        /// </summary>
        /// <returns>
        /// Result为SIGFIGS跟EXP组合的字符串
        /// </returns>
        public iResponse<string> GetAccuracyInfo()
        {
            // Reads ONACCY as one text value and returns it unparsed; SetAccuracyInfo writes the
            // same kind of string back.
            string commandTxt = "ONACCY";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                    return new iResponse<string>(results, result);

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(results, err, result);
        }

        /// <summary>
        /// 设置ACCURACY INFORMATION精度信息
        /// </summary>
        /// <param name="accuacyInfo">SIGFIGS跟EXP的数值组合的字符串</param>
        /// <returns></returns>
        public iResponse SetAccuracyInfo(string accuacyInfo)
        {
            // Write counterpart of GetAccuracyInfo. accuacyInfo is passed unchecked as the command
            // parameter, and confirmation follows the same OK rule as the other setters.
            string commandTxt = "ONACCY";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt, accuacyInfo);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        /// <summary>
        /// 获取设备SerialNumber
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceSerialNumber()
        {
            // Reads the OCODE field. Unlike GetSerialNumber, every failed attempt passes its error
            // code through GetDeviceErrorCode, so the returned error is the mapped code of the
            // last attempt.
            string commandTxt = "OCODE";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                    return new iResponse<string>(results, result);

                // Reached only after a failed analysis, because a successful one has already
                // returned.
                err = this.GetDeviceErrorCode(err.Code);

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(results, err, result);
        }

        /// <summary>
        /// 设置设备SerialNumber
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetDeviceSerialNumber(string code)
        {
            // Write counterpart of GetDeviceSerialNumber using OCODE. Only a failed analysis is
            // mapped through GetDeviceErrorCode; an analysed reply without OK stays Fault3002 and
            // is not remapped.
            string commandTxt = "OCODE";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt, code);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }
                else
                {
                    err = this.GetDeviceErrorCode(err.Code);
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        #endregion

        #region IManufactureDate成员

        /// <summary>
        /// 获取当前出厂日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            // Reads ODATE and parses it with DateTime.TryParse. TryParse follows the current
            // culture's date rules, so the same reply can parse differently under other regional
            // settings.
            string commandTxt = "ODATE";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            DateTime date = DateTime.MinValue;
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                // Neither if has braces, and the else pairs with the inner TryParse. A reply that
                // analyses but is not a date becomes Fault3001 and is retried just like a
                // communication failure.
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                    if (DateTime.TryParse(result, out date))
                        return new iResponse<DateTime>(results, date);
                    else
                        err = iErrorCode.Fault3001;

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            // On failure, date is DateTime.MinValue: that is its initial value, and also what a
            // failed TryParse writes to its out argument.
            return new iResponse<DateTime>(results, err, date);
        }

        /// <summary>
        /// 设置出厂日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetManufactureDate(DateTime date)
        {
            // Sends only the calendar day, as a four-digit year, two-digit month and two-digit day
            // joined by hyphens. The time of day in date is dropped, and the hyphens are literal
            // characters rather than culture date separators.
            string commandTxt = "ODATE";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt, date.ToString("yyyy-MM-dd"));
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        #endregion

        #region IContinuousUploadable成员

        /// <summary>
        /// 设置设备为连续上传状态
        /// </summary>
        /// <returns></returns>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            // Sends the numeric value of state as the OCONT parameter, so the device sees the
            // enum's integer and not its name. StartContinuousUpload and StopContinuousUpload only
            // pass Open and Close to this method.
            string commandTxt = "OCONT";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt, ((int)state).ToString());
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        /// <summary>
        /// 启动设备的连续上传功能
        /// </summary>
        /// <returns></returns>
        public iResponse StartContinuousUpload()
        {
            return SetContinuousUploadState(OpenCloseState.Open);
        }

        /// <summary>
        /// 停止设备的连续上传功能
        /// </summary>
        /// <returns></returns>
        public iResponse StopContinuousUpload()
        {
            return SetContinuousUploadState(OpenCloseState.Close);
        }

        #endregion

        #region IResettable成员

        /// <summary>
        /// 重启设备
        /// </summary>
        /// <returns></returns>
        public iResponse Reset()
        {
            // ORPP is sent as a write with no parameter. Success needs an analysed reply
            // containing OK; a reply without it is retried with the same command, so the command
            // can reach the device more than once.
            string commandTxt = "ORPP";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        #endregion

        #region IPressureMeasurable成员

        /// <summary>
        /// 获取当前压力值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            // Reads MRMD and expects two fields: result[0] is the number and result[1] is the unit
            // text. Both must parse; a reply that fails either one becomes Fault3001 and is
            // retried.
            string commandTxt = "MRMD";
            List<iResult> results = new List<iResult>();
            string[] result = new string[]{};
            iErrorCode err = new iErrorCode();
            Pressure p = new Pressure();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                // The final argument is 2, and exactly result[0] and result[1] are read below.
                if (AnalyseResult(out result, out err, iresult, commandTxt, 5, 3, 2))
                {
                    bool b = true;
                    double value = double.NaN;
                    // A failed number parse only clears b, and the unit check still runs. So when
                    // the unit is valid, p can be built from whatever value the failed parse left.
                    if (!iAnalyzer.ICStringToDouble(result[0], out value)) b = false;

                    if (PressureUnit.IsUnit(result[1]))
                    {
                        // p keeps the last pressure built and is returned with the error once all
                        // retries fail. It is still a default Pressure only if no attempt produced
                        // a known unit.
                        p = new Pressure(value, PressureUnit.Parse(result[1]));
                        if (b)
                            return new iResponse<Pressure>(results, p);

                        err = iErrorCode.Fault3001;
                    }
                    else
                        err = iErrorCode.Fault3001;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Pressure>(results, err, p);
        }

        #endregion

        #region IADOriginalFlagReadable

        /// <summary>
        /// Sends the same MRMD command as GetPressure but uses the single-string AnalyseResult
        /// overload instead of the two-field one. It succeeds only when that string converts to a
        /// double with ICStringToDouble; otherwise the attempt is Fault3001.
        /// </summary>
        public iResponse<double> GetADOriginalFlagValue()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string commandTxt = "MRMD";
            int currentTryTimes = 0;
            double resultValue = double.NaN;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);
                string result = string.Empty;

                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (iAnalyzer.ICStringToDouble(result, out resultValue))
                    {
                        return new iResponse<double>(results, resultValue);
                    }

                    err = iErrorCode.Fault3001;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<double>(results, err, resultValue);
        }
        #endregion

        #region IPressureRangeReadable成员

        /// <summary>
        /// 获取当前量程范围
        /// </summary>
        /// <returns></returns>
        public virtual iResponse<PressureRange> GetPressureRange()
        {
            // Reads ORAN and expects two fields, the lower and upper limits, each written as a
            // number followed directly by its unit. The method is virtual, so a derived device can
            // parse the range differently.
            string commandTxt = "ORAN";
            List<iResult> results = new List<iResult>();
            string[] result = new string[] { };
            iErrorCode err = new iErrorCode();
            PressureRange range = new PressureRange();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);

                if (AnalyseResult(out result, out err, iresult, commandTxt, 5, 3, 2))
                {
                    bool b = true;
                    string minValue = string.Empty;
                    string maxValue = string.Empty;
                    string minUnit = string.Empty;
                    // Splits at the first character that is not a digit, space, '.' or '-':
                    // "-100kPa" gives minValue "-100" and minUnit "kPa". If no such character
                    // exists, both stay empty and the parses below fail. A '+' sign or an exponent
                    // letter ends the number early.
                    for (int i = 0; i < result[0].Length; i++)
                    {
                        if ((result[0][i] < '0' || result[0][i] > '9') && result[0][i] != ' ' && result[0][i] != '.' && result[0][i] != '-')
                        {
                            minValue = result[0].Substring(0, i);
                            minUnit = result[0].Substring(i, result[0].Length - i);
                            break;
                        }
                    }
                    // The upper limit is split the same way, and its unit text must equal the
                    // lower limit's exactly, including case, so "0kPa" with "100KPA" fails. If the
                    // upper field has no unit, maxValue stays empty and its parse fails.
                    for (int i = 0; i < result[1].Length; i++)
                    {
                        if ((result[1][i] < '0' || result[1][i] > '9') && result[1][i] != ' ' && result[1][i] != '.' && result[1][i] != '-')
                        {
                            maxValue = result[1].Substring(0, i);
                            if (!minUnit.Equals(result[1].Substring(i, result[1].Length - i)))
                                b = false;

                            break;
                        }
                    }

                    double min = double.NaN, max = double.NaN;
                    // The || short-circuits: if minValue fails to parse, maxValue is never parsed
                    // and max stays NaN.
                    if (!iAnalyzer.ICStringToDouble(minValue, out min) || !iAnalyzer.ICStringToDouble(maxValue, out max))
                        b = false;

                    // The unit comes from the lower limit's text alone, and an unknown unit fails
                    // the attempt.
                    Unit unit = PressureUnit.Parse(minUnit);
                    if (unit == PressureUnit.unknown)
                        b = false;

                    // range is built even when b is false, so after the last failed attempt the
                    // caller still receives this partial range with Fault3001.
                    range = new PressureRange(min, max, unit);

                    if (b)
                        return new iResponse<PressureRange>(results, range);

                    err = iErrorCode.Fault3001;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<PressureRange>(results, err, range);
        }

        /// <summary>
        /// 获取当前量程范围详细信息
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRangeDetailedInfo> GetPressureRangeDetailedInfo()
        {
            // Same ORAN query as GetPressureRange, but analysed as four fields: lower limit, upper
            // limit, a pressure type letter and a numeric accuracy code. If any part fails, the
            // attempt fails with Fault3001. info keeps the last built value for the final failed
            // response.
            string commandTxt = "ORAN";
            List<iResult> results = new List<iResult>();
            string[] result = new string[] { };
            iErrorCode err = new iErrorCode();
            PressureRangeDetailedInfo info = new PressureRangeDetailedInfo();
            PressureRange range = new PressureRange();
            PressureType type = PressureType.UnKnown;
            Accuracy precision = new Accuracy();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);

                // The final 4 matches the fields result[0] to result[3] that are read below.
                if (AnalyseResult(out result, out err, iresult, commandTxt, 7, 3, 4))
                {
                    bool b = true;
                    string minValue = string.Empty;
                    string maxValue = string.Empty;
                    string minUnit = string.Empty;

                    #region range

                    // Same number/unit split as in GetPressureRange: the first character outside
                    // digits, space, '.' and '-' starts the unit text.
                    for (int i = 0; i < result[0].Length; i++)
                    {
                        if ((result[0][i] < '0' || result[0][i] > '9') && result[0][i] != ' ' && result[0][i] != '.' && result[0][i] != '-')
                        {
                            minValue = result[0].Substring(0, i);
                            minUnit = result[0].Substring(i, result[0].Length - i);
                            break;
                        }
                    }
                    for (int i = 0; i < result[1].Length; i++)
                    {
                        if ((result[1][i] < '0' || result[1][i] > '9') && result[1][i] != ' ' && result[1][i] != '.' && result[1][i] != '-')
                        {
                            maxValue = result[1].Substring(0, i);
                            if (!minUnit.Equals(result[1].Substring(i, result[1].Length - i)))
                                b = false;

                            break;
                        }
                    }

                    double min = double.NaN, max = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(minValue, out min) || !iAnalyzer.ICStringToDouble(maxValue, out max))
                        b = false;

                    Unit unit = PressureUnit.Parse(minUnit);
                    if (unit == PressureUnit.unknown)
                        b = false;

                    range = new PressureRange(min, max, unit);

                    #endregion

                    #region pressure type

                    // The type field is compared case-sensitively with single letters. A lowercase
                    // letter, or a letter with surrounding spaces, falls to default and fails the
                    // attempt.
                    switch (result[2])
                    {
                        case "G":
                            type = PressureType.G;
                            break;
                        case "A":
                            type = PressureType.A;
                            break;
                        case "D":
                            type = PressureType.D;
                            break;
                        case "S":
                            type = PressureType.S;
                            break;
                        case "V":
                            type = PressureType.V;
                            break;
                        default:
                            type = PressureType.UnKnown;
                            b = false;
                            break;
                    }

                    #endregion

                    #region precision

                    // GetIntValue gets -1 as its second argument. Any code of 0 or below takes the
                    // else branch and gives accuracy 0 without failing the attempt.
                    int precisionValue = iAnalyzer.GetIntValue(result[3], -1);

                    if (precisionValue > 0)
                    {
                        // Codes 1 to 6 are fixed table entries, e.g. 3 gives 0.05. The values do
                        // not follow code order: 4 gives 0.02, 5 gives 0.025 and 6 gives 0.008.
                        switch (precisionValue)
                        {
                            case 1:
                                precision.Value = 0.2;
                                break;
                            case 2:
                                precision.Value = 0.1;
                                break;
                            case 3:
                                precision.Value = 0.05;
                                break;
                            case 4:
                                precision.Value = 0.02;
                                break;
                            case 5:
                                precision.Value = 0.025;
                                break;
                            case 6:
                                precision.Value = 0.008;
                                break;
                            default:
                                // Codes above 100 and up to 255 encode the value directly: 125
                                // gives (125 - 100) / 100 = 0.25, and 255 gives 1.55. The
                                // subtraction is integer and the division by 100d makes the result
                                // a double. Codes 7 to 100 give 0 and still pass; codes above 255
                                // give NaN and fail the attempt.
                                if (precisionValue > 100 && precisionValue <= 255)
                                    precision.Value = (precisionValue - 100) / 100d;
                                else if (precisionValue > 6 && precisionValue <= 100)
                                    precision.Value = 0d;
                                else
                                {
                                    precision.Value = double.NaN;
                                    b = false;
                                }
                                break;
                        }
                    }
                    else
                    {
                        precision.Value = 0d;
                    }

                    #endregion

                    // Built from all three parts even when one of them failed, so the error
                    // response after the last retry still carries it.
                    info = new PressureRangeDetailedInfo(range, type, precision);

                    if (b)
                        return new iResponse<PressureRangeDetailedInfo>(results, info);

                    err = iErrorCode.Fault3001;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<PressureRangeDetailedInfo>(results, err, info);
        }



        #endregion

        #region IPressureUnitModifiable成员

        /// <summary>
        /// 获取当前压力值及单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            // Takes the unit from a live pressure reading rather than from OUNIT, so it sends MRMD
            // through GetPressure's retry loop and fails whenever the reading fails. Content and
            // ErrorCode are read through the iResponse type. On success the unit is
            // pressure.Result.Unit; on failure no unit is set.
            iResponse<Pressure> pressure = this.GetPressure();
            if (((iResponse)pressure).IsCorrect)
                return new iResponse<Unit>(((iResponse)pressure).Content, ((iResponse)pressure).ErrorCode, pressure.Result.Unit);
            else
                return new iResponse<Unit>(((iResponse)pressure).Content, ((iResponse)pressure).ErrorCode);
        }

        /// <summary>
        /// 获取当前压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetPressureUnitData()
        {
            // Queries OUNIT and returns the first analysed field as raw text, not as a Unit.
            // Failed attempts pass their code through GetDeviceErrorCode, and the failure response
            // carries no string.
            string commandTxt = "OUNIT";
            List<iResult> results = new List<iResult>();
            string[] result = new string[] { };
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Read, commandTxt);
                results.Add(iresult);

                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3, 1))
                {
                    return new iResponse<string>(results, result[0]);
                }

                err = this.GetDeviceErrorCode(err.Code);

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(results, err);
        }

        /// <summary>
        /// 设置当前压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            // Turns unit into its numeric code with UnitIDConverter.UnitCodeDictionary_211H and
            // appends that code after ':', so a unit whose code were 3 would send "OUNIT:3". A
            // unit missing from the dictionary returns Fault4000 with an empty results list,
            // before anything is sent.
            string commandTxt = "OUNIT";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;
            string param= ":";

            if (UnitIDConverter.UnitCodeDictionary_211H.ContainsKey(unit))
                param += UnitIDConverter.UnitCodeDictionary_211H[unit].ToString();
            else
                return new iResponse(results, iErrorCode.Fault4000);

            while (true)
            {
                // Unlike the other setters, the parameter is part of the command text rather than
                // a separate Execute argument. AnalyseResult still receives the bare OUNIT name.
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt + param);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }
                else
                {
                    err = this.GetDeviceErrorCode(err.Code);
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        #endregion

        #region IPressureZeroable成员

        /// <summary>
        /// 发送调零信号
        /// </summary>
        /// <returns></returns>
        public iResponse PressureZero()
        {
            // Sends OZERO with no parameter, and success needs an OK reply. A failed analysis
            // keeps the error from AnalyseResult without GetDeviceErrorCode mapping, unlike
            // CanclePressureZero.
            string commandTxt = "OZERO";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }

                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        /// <summary>
        /// 发送取消调零信号
        /// </summary>
        /// <returns></returns>
        public iResponse CanclePressureZero()
        {
            // Sends MZERO, a different command from PressureZero's OZERO. A failed analysis is
            // mapped through GetDeviceErrorCode, while an analysed reply without OK stays
            // Fault3002.
            string commandTxt = "MZERO";
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode err = new iErrorCode();
            int currentTryTimes = 0;

            while (true)
            {
                iResult iresult = this.Execute(ProtocolConst.RWMark.Write, commandTxt);
                results.Add(iresult);
                if (AnalyseResult(out result, out err, iresult, commandTxt, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);

                    err = iErrorCode.Fault3002;
                }
                else
                {
                    err = this.GetDeviceErrorCode(err.Code);
                }


                currentTryTimes++;
                if (currentTryTimes > this.RetryCount)
                    break;

                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, err);
        }

        #endregion
    }
}
