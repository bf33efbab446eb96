/*
 * Sends calibration, zeroing, sampling-mode, output-speed, measurement-type and baud-rate commands
 * to the device and turns its text replies into iResponse results. Each single-command method
 * builds its arguments, calls Execute, checks the reply through AnalyseResult and retries up to
 * RetryCount more times, pausing RetryTimeSpan between attempts, and collects every attempt's
 * iResult in the response it returns. The three calibration-point methods chain single commands in
 * a fixed order: stop, start, send the point, then PCal_SafeStopAndSave, which itself chains a
 * stop with save, a start and a stop without save. Read methods split the reply into fields and
 * parse them into typed values, reporting Fault3001 or Fault2003 when the content cannot be
 * parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.DPSEX;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Common.Data;
using Selbera.Comm.Common.Data.DataEnumeration;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// DPSEX基类
    /// </summary>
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
        #region 校准扩展接口

        /// <summary>
        /// Writes ABSZ with the pressure as a single argument and succeeds only when the accepted
        /// reply contains "OK". A reply that AnalyseResult accepts but that lacks OK becomes
        /// Fault3002. A reply that AnalyseResult rejects has its code passed through
        /// GetDeviceErrorCode. With RetryCount 2 the loop sends at most three commands, and the
        /// returned iResponse holds all three iResults.
        /// </summary>
        public iResponse AbsolutePressureZero(DPS_EXPressureData item)
        {
            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();
            string cmd = "ABSZ";

            // i runs from 0 to RetryCount inclusive, so RetryCount 0 still makes exactly one
            // attempt.
            for (int i = 0; i <= RetryCount; i++)
            {
                // The value is always converted to kPa before sending. The unit label is fixed to
                // "KPA" to match. The number uses double.ToString with the invariant culture, so
                // it does not follow the current culture. PCal_Cal uses DataConverter.DoubleToICString instead.
                string amarg = UnitConverter.Transfer(item.MeasureValue, item.Unit,
                    PressureUnit.kPa).ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Number and unit are joined by a colon into one argument, so a value equal to
                // 101.325 kPa is sent as "101.325:KPA". A value in another unit is converted first
                // and still carries the KPA label.
                string[] args = new string[] { string.Format("{0}:{1}",amarg,"KPA") };

                iResult rlt = this.Execute(RWMark.Write, cmd, args);
                // Every attempt's result is kept, so callers can inspect the failed exchanges as
                // well as the final one.
                commandResult.Add(rlt);

                // AnalyseResult fills tmp with the reply text and code with its error. Every write
                // method in this file passes it the same two numeric arguments.
                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    // String.Contains is an ordinal, case-sensitive substring test, so "ok" fails
                    // and any reply text containing OK anywhere passes.
                    if (tmp.Contains("OK"))
                    {
                        return new iResponse( commandResult);
                    }
                    else
                    {
                        // Marks a reply that was read but did not confirm, keeping it apart from
                        // the codes AnalyseResult itself produces.
                        code = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    // Re-maps the Code string set by AnalyseResult before the next attempt or the
                    // final return.
                    code = GetDeviceErrorCode(code.Code);
                }

                // Breaking here skips the pause after the last attempt. A call that fails every
                // time therefore waits RetryTimeSpan exactly RetryCount times.
                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // Reached only when every attempt fails. code holds the error from the last attempt
            // only.
            return new iResponse(commandResult, code);
        }

        /// <summary>
        /// Writes ABSZD with the date built from the integer Year, Month and Day joined by hyphens,
        /// with no zero padding, so month 3 and day 5 end in "-3-5". The time of day is dropped.
        /// Success, retry and error mapping match AbsolutePressureZero.
        /// </summary>
        public iResponse SetSingleCalibrationDate(DateTime time)
        {
            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();
            string cmd = "ABSZD";

            for (int i = 0; i <= RetryCount; i++)
            {
                string time_string = string.Format("{0}-{1}-{2}", time.Year, time.Month, time.Day);
                string[] args = new string[] { time_string };
                iResult rlt = this.Execute(RWMark.Write, cmd, args);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new iResponse( commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new  iResponse( commandResult, code);
        }

        /// <summary>
        /// 设置压力采样模式
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public iResponse SetPressureWorkMode(PressureWorkMode mode)
        {
            // MWORK takes the mode's integer value as its only argument. Unlike the zeroing
            // methods, a reply that AnalyseResult rejects keeps AnalyseResult's code with no
            // GetDeviceErrorCode mapping. A parsed reply without "OK" becomes Fault3002.
            string cmd = "MWORK";

            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                // The cast sends the enum's underlying number, so renumbering PressureWorkMode
                // changes what the device receives.
                string[] args = new string[] { ((int)mode).ToString() };
                iResult rlt = this.Execute(RWMark.Write, cmd, args);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new iResponse(commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }
                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new  iResponse( commandResult, code);
        }

        /// <summary>
        /// 启动校准过程
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_Start()
        {
            // OCFS is sent with no arguments under the same retry loop and OK check. As in
            // SetPressureWorkMode, a rejected reply's code is returned unmapped. The calibration
            // sequences below call this after a stop, so its retries run inside theirs.
            string cmd = "OCFS";
            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Write, cmd, new string[0]);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new iResponse( commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }
                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(commandResult, code);
        }

        /// <summary>
        /// 设置校准压力值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public iResponse PCal_Cal(PressureCalItem item,Pressure pressure)
        {
            // OCF takes two arguments: the calibration item's ToString text and pressure.Value
            // formatted by DataConverter.DoubleToICString. No unit label or conversion is applied
            // here, unlike AbsolutePressureZero, so whatever unit pressure holds is not sent.
            string cmd = "OCF";

            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                string[] args = new string[] { item.ToString(),
                        DataConverter.DoubleToICString(pressure.Value)
                };

                iResult rlt = this.Execute(RWMark.Write, cmd, args);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new iResponse( commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse( commandResult, code);
        }

        /// <summary>
        /// 停止校准
        /// </summary>
        /// <param name="isSave">是否保存数据</param>
        /// <returns></returns>
        public iResponse PCal_Stop(bool isSave)
        {
            // The save flag is appended to the command name itself, so the device receives OCFOK:1
            // or OCFOK:0 with an empty argument list. AnalyseResult is still given the bare
            // "OCFOK". As in PCal_Start, a rejected reply's code is returned without
            // GetDeviceErrorCode.
            string cmd = "OCFOK";

            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Write, cmd + (isSave?":1":":0"), new string[0]);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new iResponse( commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse( commandResult, code);
        }

        /// <summary>
        /// 用于安全停止最新校准
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_SafeStopAndSave()
        {
            // Sends a stop with save, then a start, then a stop without save, each through its own
            // retrying method, and waits one second once all three succeed. A failing step skips
            // the rest, and the whole chain restarts from the first stop after RetryTimeSpan.
            // Because the inner methods also retry, RetryCount 2 can send OCFOK:1 up to nine
            // times: three outer passes of three attempts each.
            List<iResult> commandResult = new List<iResult>();

            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                // isOK gates the later steps within one pass. It is reset on every pass, so a
                // retry always begins again with the saving stop.
                bool isOK = true;

                iResponse response = this.PCal_Stop(true);
                // Content from each inner call, including its failed attempts, is appended in
                // order, so the returned list records every exchange of the whole chain.
                commandResult.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    // Fault0000 from any step ends the chain at once and is returned without
                    // further outer retries.
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new  iResponse( commandResult, response.ErrorCode);
                    }
                    code = response.ErrorCode;
                    isOK = false;
                }

                if (isOK)
                {
                    response = this.PCal_Start();
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse(commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    response = this.PCal_Stop(false);
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse( commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    // This pause runs only after all three steps succeed, and it delays whatever
                    // command the caller sends next.
                    System.Threading.Thread.Sleep(1000);
                    return new  iResponse( commandResult);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // code is the error of the step that failed on the final pass.
            return new  iResponse( commandResult, code);
        }

        /// <summary>
        /// 用于校准下限压力点
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public override iResponse PCal_CalLower(Pressure p)
        {
            // Calibrates one point in four steps, each preceded by 300 ms. First it stops any
            // running calibration without saving, then starts a new one. Next it sends OCF with
            // PressureCalItem.Z and the given pressure, and finally it runs PCal_SafeStopAndSave.
            // On failure the full sequence restarts from the stop. A successful first pass spends
            // 1.2 s in these pauses plus one second after success, on top of the second inside
            // PCal_SafeStopAndSave.
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                bool isOK = true;

                System.Threading.Thread.Sleep(300);
                iResponse response = this.PCal_Stop(false);
                commandResult.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(commandResult, response.ErrorCode);
                    }
                    // A failed opening stop with device code "1001" is tolerated, and the pass
                    // goes on to start. Any other code except Fault0000 fails this pass.
                    if (response.ErrorCode.Code != "1001")
                    {
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_Start();
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    // The calibration item is the only difference from PCal_CalMiddle and
                    // PCal_CalUpper, which send M and F in this step.
                    response = this.PCal_Cal(PressureCalItem.Z, p);
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse( commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    // The nested chain brings its own retries and one-second wait. If it fails,
                    // the outer pass restarts, so the stop, start and point are all sent again.
                    response = this.PCal_SafeStopAndSave();
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse( commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    // This wait follows the one inside PCal_SafeStopAndSave, so a first-pass
                    // success pauses two seconds after the last command before returning.
                    System.Threading.Thread.Sleep(1000);
                    return new  iResponse( commandResult);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // After RetryCount + 1 failed passes, the code of the last failing step is returned
            // along with every collected result.
            return new  iResponse( commandResult, code);
        }

        /// <summary>
        /// 用于校准中限压力点
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public override iResponse PCal_CalMiddle(Pressure p)
        {
            // Follows the same sequence and error rules as PCal_CalLower, including tolerance of
            // code "1001" from the opening stop. The only difference is that PCal_Cal is called
            // with PressureCalItem.M.
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                bool isOK = true;

                System.Threading.Thread.Sleep(300);
                iResponse response = this.PCal_Stop(false);
                commandResult.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new  iResponse( commandResult, response.ErrorCode);
                    }
                    // Only this opening stop filters by code. Failures in the later steps are
                    // never excused.
                    if (response.ErrorCode.Code != "1001")
                    {
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_Start();
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse(commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_Cal(PressureCalItem.M, p);
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse( commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_SafeStopAndSave();
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse( commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(1000);
                    return new  iResponse( commandResult);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new  iResponse( commandResult, code);
        }

        /// <summary>
        /// 用于校准上限压力点
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public override iResponse PCal_CalUpper(Pressure p)
        {
            // Mirrors PCal_CalLower step for step but sends PressureCalItem.F. A change to the
            // sequence or its pauses has to be repeated in all three point methods to keep them
            // consistent.
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                bool isOK = true;

                System.Threading.Thread.Sleep(300);
                iResponse response = this.PCal_Stop(false);
                commandResult.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new  iResponse( commandResult, response.ErrorCode);
                    }
                    // As in the other point methods, "1001" from the initial stop lets the pass
                    // continue to the start.
                    if (response.ErrorCode.Code != "1001")
                    {
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_Start();
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse( commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_Cal(PressureCalItem.F, p);
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse( commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(300);
                    response = this.PCal_SafeStopAndSave();
                    commandResult.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new  iResponse( commandResult, response.ErrorCode);
                        }
                        code = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    System.Threading.Thread.Sleep(1000);
                    return new  iResponse( commandResult);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new  iResponse( commandResult, code);
        }

        /// <summary>
        /// 取消校准
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_CancelCal()
        {
            // OCFCL is sent without arguments. Like PCal_Start, it returns AnalyseResult's own
            // code unmapped when the reply is rejected. None of the sequences above call it.
            string cmd = "OCFCL";

            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Write, cmd, new string[0]);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new  iResponse( commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(commandResult, code);
        }

        /// <summary>
        /// Reads OCALI and expects exactly three integer fields. The first two become booleans,
        /// true when greater than zero, and the third is passed through unchanged. The first four
        /// state flags are always true. For a reply of 1, 0 and 2 the state gets true, false and 2
        /// in those positions. A wrong field count or a non-integer field gives Fault3001, and the
        /// read is retried.
        /// </summary>
        public iResponse<PressureCalState> PCAL_GetState()
        {
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            string cmd = "OCALI";

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Read, cmd, new string[0]);
                commandResult.Add(rlt);

                string[] temp;

                // This overload returns the reply split into fields. The count of three is checked
                // again below rather than trusted.
                if (this.AnalyseResult(out temp,out code, rlt, cmd, 6, 3, 3))
                {
                    if (temp.Length == 3)
                    {
                        int x = 0;
                        int y = 0;
                        // z's starting value does not survive a failed parse, because TryParse
                        // sets its out argument to 0. The values are only used when all three
                        // parses succeed.
                        int z = 2;
                        bool flag = (int.TryParse(temp[0], out x) && int.TryParse(temp[1], out y)) && int.TryParse(temp[2], out z);

                        if (flag)
                        {
                            return new iResponse<PressureCalState>(commandResult,
                                new PressureCalState(
                                    true, true, true, true,
                                    x > 0 ? true : false,
                                    y > 0 ? true : false,
                                    z));
                        }
                    }

                    // A reply that passed AnalyseResult but had unusable content is retried too,
                    // not returned at once.
                    code = iErrorCode.Fault3001;
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<PressureCalState>(commandResult, code);
        }

        /// <summary>
        /// Reads OSTAT and decodes the first character of its single field as a bit mask by
        /// subtracting the code of '0'. Bits 1, 2 and 4 fill the second to fourth flags, bit 16
        /// fills the fifth and bit 8 the sixth, and the final argument is fixed at 3. For "5" the
        /// mask is 5, so the second and fourth flags are true and the rest false.
        /// </summary>
        public iResponse<PressureCalState> PCAL_GetState2()
        {
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            string cmd = "OSTAT";

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Read, cmd, new string[0]);
                commandResult.Add(rlt);

                string[] temp;

                if (this.AnalyseResult(out temp, out code, rlt, cmd, 4, 3, 1))
                {
                    if (temp.Length == 1)
                    {
                        // Only the first byte is used, so any characters after it are ignored.
                        byte[] buffer_string = System.Text.Encoding.ASCII.GetBytes(temp[0]);
                        // An empty field yields no bytes and falls through to Fault3001.
                        if (buffer_string.Length > 0)
                        {
                            // A digit gives 0 to 9, so bit 16 can only be set by a character from
                            // '@' upward. '@' gives 16, while 'P' gives 32, which sets none of the
                            // tested bits.
                            byte buffer = (byte)((byte)buffer_string[0] - (byte)'0');
                            return new iResponse<PressureCalState>(
                                commandResult,
                                new PressureCalState(
                                    true,
                                    (buffer & 1) > 0,
                                    (buffer & 2) > 0,
                                    (buffer & 4) > 0,
                                    (buffer & 16) > 0,
                                    (buffer & 8) > 0
                                    ,3
                                    )
                                );
                        }
                    }

                    code = iErrorCode.Fault3001;
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<PressureCalState>(commandResult, code);
        }

        /// <summary>
        /// Reads OFDCAL and returns the first reply field as plain text without parsing it. Success
        /// depends only on AnalyseResult accepting the reply with the expected single field.
        /// </summary>
        public iResponse<String> PCal_GetFactoryDate()
        {
            string cmd = "OFDCAL";

            List<iResult> commandResult = new List<iResult>();
            string[] temp = new string[] { };
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Read, cmd, new string[0]);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out temp, out code, rlt,
                    cmd, 4, 3, 1))
                {
                    // The text is handed back as it arrives, so a date in any format the device
                    // sends reaches the caller unchanged.
                    return new iResponse<string>(commandResult, temp[0]);
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }
                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<String>(commandResult, code);
        }

        /// <summary>
        /// Reads MRMC and expects two fields: a number and a unit name. The number goes through
        /// iAnalyzer.ICStringToDouble and the unit through PressureUnit.Parse. The pair is returned
        /// only when the number parses and the unit is not PressureUnit.unknown. A value "100.5"
        /// with a recognised unit becomes a DPS_EXPressureData of 100.5 in that unit, while an
        /// unrecognised unit name gives Fault3001 and a retry.
        /// </summary>
        public iResponse<DPS_EXPressureData> PCal_GetValidateBeforeData()
        {
            string cmd = "MRMC";

            List<iResult> commandResult = new List<iResult>();
            string[] temp = new string[] { };
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Read, cmd, new string[0]);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out temp, out code, rlt,
                    cmd, 5, 3, 2))
                {
                    if (temp.Length == 2)
                    {
                        string value_src = temp[0];
                        string unit_src = temp[1];

                        // NaN is only a starting value. It is never returned, because the data is
                        // built only after a successful parse.
                        double value = double.NaN;
                        Unit unit = PressureUnit.Parse(unit_src);

                        if (iAnalyzer.ICStringToDouble(value_src, out value)
                            && unit != PressureUnit.unknown)
                        {
                            DPS_EXPressureData p_value = new DPS_EXPressureData(value, unit);

                            return new iResponse<DPS_EXPressureData>(commandResult,p_value);
                        }
                    }

                    code = iErrorCode.Fault3001;
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<DPS_EXPressureData>(commandResult, code);
        }

        /// <summary>
        /// Reads SPEED and trims the reply before comparing, so surrounding whitespace is accepted.
        /// Anything other than exactly 0 or 1 gives Fault2003 rather than the Fault3001 used by the
        /// other readers, and the read is retried.
        /// </summary>
        public iResponse<DataOutputSpeedEnum> GetSPEED()
        {
            //返回字符串格式固定：0(Slow)或者1(Fast)

            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();

            string cmd = "SPEED";

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Read, cmd, new string[0]);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Trim() == "0")
                    {
                        return new iResponse<DataOutputSpeedEnum>(commandResult, DataOutputSpeedEnum.slow);
                    }
                    if (tmp.Trim() == "1")
                    {
                        return new iResponse<DataOutputSpeedEnum>(commandResult, DataOutputSpeedEnum.fast);
                    }

                    code = iErrorCode.Fault2003;
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<DataOutputSpeedEnum>(commandResult, code);
        }

        /// <summary>
        /// Writes SPEED with the enum's integer value, while GetSPEED maps "0" and "1" back to slow
        /// and fast by hand. Renumbering DataOutputSpeedEnum would make the written and read values
        /// disagree.
        /// </summary>
        public iResponse SetSPEED(DataOutputSpeedEnum type)
        {
            string cmd = "SPEED";

            List<iResult> commandResult = new List<iResult>();
            string tmp = string.Empty;
            iErrorCode code = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                string[] args = new string[] { ((int)type).ToString() };
                iResult rlt = this.Execute(RWMark.Write, cmd, args);
                commandResult.Add(rlt);

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new iResponse(commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new  iResponse( commandResult, code);
        }

        /// <summary>
        /// 获取测量模型与测量速度
        /// </summary>
        /// <returns></returns>
        public iResponse<WorkModeMeasure> GetWorkModeTestType()
        {
            // Reads MTYPE and expects three fields: a mode code and two numbers. The codes "0",
            // "1" and "2" map to ADTModeAndSpeed1 to ADTModeAndSpeed3. Any other text, including "
            // 1" with a space since nothing is trimmed, counts as invalid. The numbers are parsed
            // with iAnalyzer.ICStringToDouble. An invalid mode or an unparsable number gives
            // Fault3001 and a retry.
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            string cmd = "MTYPE";

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult rlt = this.Execute(RWMark.Read, cmd, new string[0]);
                commandResult.Add(rlt);

                string[] temp;

                if (this.AnalyseResult(out temp,
                    out code, rlt, cmd, 6, 3, 3))
                {
                    if (temp.Length == 3)
                    {
                        string tmp1 = temp[0];
                        string tmp2 = temp[1];
                        string tmp3 = temp[2];

                        var type = WorkModeTestTypeEnum.invalid;
                        
                        switch (tmp1)
                        {
                            case "0":
                                type = WorkModeTestTypeEnum.ADTModeAndSpeed1;
                                break;
                            case "1":
                                type = WorkModeTestTypeEnum.ADTModeAndSpeed2;
                                break;
                            case "2":
                                type = WorkModeTestTypeEnum.ADTModeAndSpeed3;
                                break;
                            default:
                                type = WorkModeTestTypeEnum.invalid;
                                break;
                        }

                        double v2,v3;
                        // All three conditions must hold, so a valid mode with a bad number is
                        // rejected just like an invalid mode.
                        if (iAnalyzer.ICStringToDouble(tmp2, out v2)
                            && iAnalyzer.ICStringToDouble(tmp3, out v3)
                            && type != WorkModeTestTypeEnum.invalid)
                        {
                            WorkModeMeasure item = new WorkModeMeasure(type, v2, v3);
                            return new iResponse<WorkModeMeasure>(commandResult, item);
                        }
                    }

                    code = iErrorCode.Fault3001;
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }
                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<WorkModeMeasure>(commandResult, code);
        }

        /// <summary>
        /// Writes MTYPE as one colon-joined argument: the mode's integer value, then SecNum, then
        /// SeveralNum. These use plain ToString, not DataConverter.DoubleToICString. The mode is
        /// sent as its enum number, while GetWorkModeTestType maps "0" to "2" by hand, so the two
        /// only agree while the enum keeps matching numbers. The reply must contain "OK".
        /// </summary>
        public iResponse SetWorkModeTestType(WorkModeMeasure item)
        {
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            string cmd = "MTYPE";

            for (int i = 0; i <= RetryCount; i++)
            {
                 var msg = string.Format("{0}:{1}:{2}",
                    ((int)item.Type).ToString(),
                    item.SecNum.ToString(),
                    item.SeveralNum.ToString());

                string[] args = new string[] { msg };
                iResult rlt = this.Execute(RWMark.Write, cmd, args);
                commandResult.Add(rlt);

                string tmp = string.Empty;
                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new iResponse(commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<WorkModeMeasure>(commandResult, code);
        }

        /// <summary>
        /// 设置波特率
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetBaudRate(BaudRateEnum type)
        {
            // Sends OBAUQ with BaudRateEnum's integer value as the only argument. It succeeds when
            // the reply contains "OK". A rejected reply is mapped through GetDeviceErrorCode and
            // retried after RetryTimeSpan.
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            string cmd = "OBAUQ";

            for (int i = 0; i <= RetryCount; i++)
            {
                string[] args = new string[] { ((int)type).ToString() };

                iResult rlt = this.Execute(RWMark.Write, cmd, args);
                commandResult.Add(rlt);

                string tmp = string.Empty;

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new  iResponse( commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<WorkModeMeasure>(commandResult, code);
        }

        /// <summary>
        /// Performs the same exchange as SetBaudRate with the command OBAUDR. Both send the enum's
        /// integer value, so the number written depends on BaudRateEnum's numbering.
        /// </summary>
        public iResponse UpdateBaudRate(BaudRateEnum type)
        {
            List<iResult> commandResult = new List<iResult>();
            iErrorCode code = new iErrorCode();

            string cmd = "OBAUDR";

            for (int i = 0; i <= RetryCount; i++)
            {
                string[] args = new string[] { ((int)type).ToString() };

                iResult rlt = this.Execute(RWMark.Write, cmd, args);
                commandResult.Add(rlt);

                string tmp = string.Empty;

                if (this.AnalyseResult(out tmp, out code, rlt, cmd, 4, 3))
                {
                    if (tmp.Contains("OK"))
                    {
                        return new  iResponse( commandResult);
                    }
                    else
                    {
                        code = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    code = GetDeviceErrorCode(code.Code);
                }

                if (i >= RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<WorkModeMeasure>(commandResult, code);
        }

        #endregion 校准扩展接口
    }
}
