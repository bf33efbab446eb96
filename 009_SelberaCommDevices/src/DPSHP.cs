/*
 * Drives a pressure device through a text command protocol, where each method sends commands with
 * Execute, checks replies with AnalyseResult and returns an iResponse that holds every iResult
 * exchanged plus a result or an iErrorCode. The single-command methods resend on failure up to
 * RetryCount extra times, sleeping RetryTimeSpan between attempts. Composite methods chain those
 * calls in a fixed order, gate each step on the previous one and repeat the whole chain when a
 * step fails, so retries nest. Calibration, AD times, range setting, linear correction and
 * temperature compensation data are written, saved and read back for comparison, and a full
 * restore ends by switching the work mode to Work. The read-all path collects the same five values
 * in one pass, and all methods share the instance's retry settings and connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.DPG2;
using System.Threading;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Device.Interface;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using System.Net;
using System.IO.Ports;

namespace Selbera.Comm.Devices
{
    /// <summary>
    ///  Digital Pressure Standard for High pressure
    ///  For DPG017_HP/DPS076_HP
    /// </summary>
    [Serializable()]
    public class DPSHP : DPSBase,
        IPressureWorkModeChangable,
        IPressureCalibratable, IPressureCalDataResumable_AD_RS_LC_TC, IPressureCalDataResumable
    {
        /// <summary>
        /// Every constructor hands its connection arguments straight to DPSBase and then calls
        /// ConstructDefaultInfo. The base constructor runs first, so the defaults set there replace
        /// anything the base assigned to the same properties.
        /// </summary>
        public DPSHP(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Same as the form above but without isConnectionOriented; what the base assumes for it is
        /// left to DPSBase.
        /// </summary>
        public DPSHP(System.Net.IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial form with explicit line settings. ConstructDefaultInfo still runs afterwards and
        /// registers its own default serial settings through SetDefaultDeviceCommSettings; how the
        /// two interact is up to DPSBase.
        /// </summary>
        public DPSHP(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DPSHP(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Builds from a CommSettings object; the device defaults are applied afterwards exactly as
        /// in the other constructors.
        /// </summary>
        public DPSHP(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// Wraps an existing ICommClient; retry settings, name and address still come from
        /// ConstructDefaultInfo, not from the client.
        /// </summary>
        public DPSHP(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Sets the per-instance defaults that every command method below reads. RetryCount and
        /// RetryTimeSpan drive all the retry loops, and a caller that needs other values must set
        /// them after construction, because this runs at the end of each constructor.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers the default serial settings with two stop bits and no parity.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            this.Name = "DPSHP";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();
            this.Prefix = string.Empty;
            this.Address = 255;
            this.CmdPostfixs = new char[] { '\0' };
            // With 0, each retry loop makes exactly one attempt: the counter goes from 0 to 1, 1 >
            // 0 ends the loop, and no RetryTimeSpan sleep happens. Setting it to 2 gives three
            // attempts with two sleeps between them.
            this.RetryCount = 0;
            // Milliseconds, since every loop passes it to Thread.Sleep(int) between attempts. For
            // example, with RetryCount 2 a command that never succeeds adds 600 ms of waiting.
            this.RetryTimeSpan = 300;
        }

        #region 接口函数实现

        /// <summary>
        /// Sends MWORK with the mode's integer value as the only argument. The reply is accepted
        /// only when AnalyseResult passes and the feedback contains OK. Every single-command write
        /// in this class follows this same loop.
        /// </summary>
        public iResponse SetPressureWorkMode(PressureWorkMode mode)
        {
            string strHeader = "MWORK";

            // Collects the iResult of every attempt, failed ones included, so the caller gets the
            // whole exchange history in both the success and the failure response.
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            // Overwritten through the out parameter on each AnalyseResult call, so the code
            // returned after the loop is the one from the last attempt.
            iErrorCode errorCode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                // Each pass builds and sends the command afresh. Nothing from a failed attempt is
                // reused except the stored iResult.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader, ((int)mode).ToString());
                irStore.Add(ir);
                // The header lets the reply be matched to this command. The 4 and 3 are the same
                // pair used by every single-value write in this class.
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    // Contains, not equality, so any feedback holding OK anywhere is accepted.
                    // Well-formed feedback without OK is recorded as Fault3002 and goes through
                    // the same retry check as a failed reply.
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                // The pre-increment makes the total number of attempts RetryCount + 1. The sleep
                // sits after the break, so it runs only between attempts and never after the last
                // one.
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            // Reached only when every attempt failed. The response carries all attempts' iResults
            // and the last error seen.
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 压力设备校准-开始校准
        /// commander: OCFS
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_Start()
        {
            // OCFS takes no arguments. A reply without OK is retried just like a transport
            // failure, because both fall through to the counter check.
            string strHeader = "OCFS";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                // Called by the three point-calibration methods after the discarding stop, and
                // inside PCal_SafeStopAndSave after the saving stop.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// Writes one calibration point as OCF with two arguments: the item and the pressure value.
        /// Only pressure.Value is read here.
        /// </summary>
        public iResponse PCal_Cal(PressureCalItem item, Pressure pressure)
        {
            string strHeader = "OCF";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                // item.ToString() is sent as is. PCal_CalLower, PCal_CalMiddle and PCal_CalUpper
                // pass PressureCalItem.Z, M and F respectively. The value is formatted by
                // DataConverter.DoubleToICString with its default settings.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader, item.ToString(), DataConverter.DoubleToICString(pressure.Value));
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        public iResponse PCal_Stop(bool isSave)
        {
            // The save flag is appended to this header to form the command, not sent as a separate
            // argument.
            string strHeader = "OCFOK";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                // Sends OCFOK:1 to save or OCFOK:0 to discard, as a single token.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader + (isSave ? ":1" : ":0"));
                irStore.Add(ir);
                // The reply is still analysed against the bare OCFOK header, not the suffixed
                // string that was sent.
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 压力设备校准-保存停止校准并开始校准
        /// PCal_Stop(true)
        /// PCal_Start()
        /// PCal_Stop(false)
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_SafeStopAndSave()
        {
            // Runs the three steps in a fixed order within one pass, and each step runs only while
            // isSucceed is still true. The first failing step therefore skips the rest, and the
            // next pass starts again from the saving stop.
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int cnt = 0;
            // Every step has its own retry loop, so attempts multiply. With RetryCount 1, a step
            // can be sent twice per pass and the pass can run twice: four sends of that command in
            // all.
            while (true)
            {
                bool isSucceed = true;
                // Each sub-response's iResults are appended, so the returned history spans all
                // steps and all passes.
                iResponse ir = PCal_Stop(true);
                irStore.AddRange(ir.Content);
                if (!ir.IsCorrect)
                {
                    // A Fault0000 from any step returns at once with no outer retry. Every other
                    // code is kept in errorCode, and another pass follows if attempts remain.
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    // The restart runs only after the saving stop succeeded.
                    ir = PCal_Start();
                    irStore.AddRange(ir.Content);
                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    // The closing stop sends :0 immediately after the :1 save and the restart.
                    ir = PCal_Stop(false);
                    irStore.AddRange(ir.Content);
                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    // This one-second pause runs only after a full success, before returning. It
                    // comes on top of whatever the inner steps waited.
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            // Holds the error of the step that failed in the last pass, which need not be the same
            // step as in earlier passes.
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 压力设备校准-标定下限值
        /// PCal_Stop(false)
        /// Sleep(300)
        /// PCal_Start()
        /// Sleep(300)
        /// PCal_Cal(PressureCalItem.Z, pressure)
        /// Sleep(300)
        /// PCal_SafeStopAndSave()
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_CalLower(Pressure p)
        {
            // Each pass waits 300 ms before each of its four steps. Adding the 1000 ms pause
            // inside PCal_SafeStopAndSave and the 1000 ms here, a clean pass sleeps at least 4 ×
            // 300 + 1000 + 1000 = 3200 ms.
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                Thread.Sleep(300);
                // The pass opens with a discarding stop before starting, so each pass begins a
                // calibration session from a stop.
                iResponse ir = PCal_Stop(false);
                irStore.AddRange(ir.Content);
                if (!ir.IsCorrect)
                {
                    // Fault0000 ends everything at once. An error whose Code is "1001" matches
                    // neither branch and leaves isSucceed true, so PCal_Start still runs. Any
                    // other code fails this pass.
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else if (ir.ErrorCode.Code != "1001")
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    // Runs only when the stop succeeded or failed with the tolerated code.
                    ir = PCal_Start();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    // Z is the item written here. The middle and upper methods differ only in this
                    // argument.
                    ir = PCal_Cal(PressureCalItem.Z, p);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    // Closes the session through the saving stop, restart and discarding stop
                    // sequence, which has its own outer retry loop nested inside this one.
                    ir = PCal_SafeStopAndSave();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                // A failed pass starts again from the discarding stop, reopening the session from
                // scratch rather than resuming at the step that failed.
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 压力设备校准-标定中间值
        /// PCal_Stop(false)
        /// Sleep(300)
        /// PCal_Start()
        /// Sleep(300)
        /// PCal_Cal(PressureCalItem.M, pressure)
        /// Sleep(300)
        /// PCal_SafeStopAndSave()
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse PCal_CalMiddle(Pressure p)
        {
            // Same four-step sequence, tolerated stop code and timing as PCal_CalLower, with M as
            // the calibration item.
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                Thread.Sleep(300);
                iResponse ir = PCal_Stop(false);
                irStore.AddRange(ir.Content);
                if (!ir.IsCorrect)
                {
                    // As in PCal_CalLower, a stop error with Code "1001" is let through and the
                    // sequence continues to PCal_Start.
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else if (ir.ErrorCode.Code != "1001")
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    ir = PCal_Start();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    // M is the item written here. The pressure is passed to PCal_Cal unchanged,
                    // and only its value is sent.
                    ir = PCal_Cal(PressureCalItem.M, p);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    ir = PCal_SafeStopAndSave();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                // As with the other calibration sequences, attempts nest here: each step retries
                // internally, and this loop then repeats the whole pass.
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 压力设备校准-标定上限值
        /// PCal_Stop(false)
        /// Sleep(300)
        /// PCal_Start()
        /// Sleep(300)
        /// PCal_Cal(PressureCalItem.F, pressure)
        /// Sleep(300)
        /// PCal_SafeStopAndSave()
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse PCal_CalUpper(Pressure p)
        {
            // Same sequence and timing as the lower and middle methods, with F as the calibration
            // item.
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                Thread.Sleep(300);
                iResponse ir = PCal_Stop(false);
                irStore.AddRange(ir.Content);
                if (!ir.IsCorrect)
                {
                    // A stop error with Code "1001" again keeps isSucceed true. Only Fault0000
                    // returns early, and any other code fails the pass.
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else if (ir.ErrorCode.Code != "1001")
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    ir = PCal_Start();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    // F is the item written here; everything else in the pass matches the lower
                    // and middle methods.
                    ir = PCal_Cal(PressureCalItem.F, p);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(300);
                    ir = PCal_SafeStopAndSave();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 压力设备校准-取消校准
        /// commander: OCFCL
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_CancelCal()
        {
            // OCFCL is a plain write with no arguments. Unlike PCal_Stop, no suffix is appended to
            // it.
            string strHeader = "OCFCL";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.W, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// Only data.Times is used, so any other content of ADData plays no part in the restore.
        /// </summary>
        public iResponse AD_ResumeAD(ADData data)
        {
            return AD_ResumeAD(data.Times);
        }

        /// <summary>
        /// Writes a range setting inside a range session, saves it, reads it back and compares. A
        /// pass succeeds only when the device reports exactly what was written.
        /// </summary>
        public iResponse RS_ResumeRangeSettingData(RangeSettingData rsData)
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // Empty data is rejected with Fault4000 before any traffic, so the returned response
            // has no iResult entries.
            if (rsData.IsEmpty())
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                // Opens the range session. The write, the save sequence and the read-back each run
                // only if every earlier step in the pass succeeded.
                iResponse ir = RS_Start();
                irStore.AddRange(ir.Content);

                if (!ir.IsCorrect)
                {
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    ir = RS_SetRangeSettingData(rsData);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    // The save goes through RS_SafeStopAndSave, which has its own retries and its
                    // own one-second pause on success.
                    ir = RS_SafeStopAndSave();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                // Reset at the start of every pass, so the comparison never uses a value read in
                // an earlier pass.
                RangeSettingData scmRsData = RangeSettingData.Empty;
                if (isSucceed)
                {
                    iResponse<RangeSettingData> ir2 = RS_GetRangeSettingData();
                    irStore.AddRange(ir2.Content);

                    if (!ir2.IsCorrect)
                    {
                        if (ir2.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir2.ErrorCode);
                        else
                        {
                            errorCode = ir2.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmRsData = ir2.Result;
                    }
                }
                if (isSucceed)
                {
                    // The read-back must equal the written data under RangeSettingData's !=
                    // operator. A difference gives Fault5000 and, if attempts remain, the whole
                    // write and save sequence runs again.
                    if (scmRsData != rsData)
                    {
                        isSucceed = false;
                        errorCode = iErrorCode.Fault5000;
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        public iResponse LC_ResumeLinearCorrectionData(List<LinearCorrectionData> lcDataList)
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // A null or empty list gives Fault4000 with no traffic.
            if (lcDataList == null || lcDataList.Count == 0)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                // LC_SetAllData writes the count and every entry, and LC_Save then commits them.
                // Both must succeed before the read-back.
                iResponse ir = LC_SetAllData(lcDataList);
                irStore.AddRange(ir.Content);

                if (!ir.IsCorrect)
                {
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    ir = LC_Save();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                // A fresh list on each pass. If the read fails, the comparison below is skipped
                // because isSucceed is already false.
                List<LinearCorrectionData> scmDataList = new List<LinearCorrectionData>();
                if (isSucceed)
                {
                    iResponse<List<LinearCorrectionData>> ir2 = LC_GetAllData();
                    irStore.AddRange(ir2.Content);

                    if (!ir2.IsCorrect)
                    {
                        if (ir2.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir2.ErrorCode);
                        else
                        {
                            errorCode = ir2.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmDataList = ir2.Result;
                    }
                }
                if (isSucceed)
                {
                    // A different entry count fails at once with Fault5000; for example, 5 written
                    // but 4 read back.
                    if (scmDataList.Count == lcDataList.Count)
                    {
                        //保证次序相同
                        scmDataList.Sort();
                        // List.Sort works in place with the element type's default comparer, so
                        // the caller's lcDataList is reordered as a side effect. After a failed
                        // comparison, the next pass's LC_SetAllData sends the entries in this
                        // sorted order.
                        lcDataList.Sort();
                        for (int i = 0; i < lcDataList.Count; i++)
                        {
                            // Elements are compared position by position with
                            // LinearCorrectionData's != operator. The first mismatch sets
                            // Fault5000 and stops the scan.
                            if (scmDataList[i] != lcDataList[i])
                            {
                                isSucceed = false;
                                errorCode = iErrorCode.Fault5000;
                                break;
                            }
                        }
                    }
                    else
                    {
                        isSucceed = false;
                        errorCode = iErrorCode.Fault5000;
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        public iResponse TC_ResumeTemperatureCompensationData(List<TemperatureCompensationData> tcDataList, int reference)
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // The reference must lie in 1..Count. For example, 3 entries with a reference of 0 or
            // 4 give Fault4000 before any traffic.
            if (tcDataList == null || tcDataList.Count == 0)
                return new iResponse(irStore, iErrorCode.Fault4000);
            else if (reference < 1 || reference > tcDataList.Count)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                // Writes the count, reference and entries through TC_SetAllData. TC_Save then
                // commits them, and both the list and the reference are read back.
                iResponse ir = TC_SetAllData(tcDataList, reference);
                irStore.AddRange(ir.Content);

                if (!ir.IsCorrect)
                {
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    ir = TC_Save();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                List<TemperatureCompensationData> scmDataList = new List<TemperatureCompensationData>();
                if (isSucceed)
                {
                    iResponse<List<TemperatureCompensationData>> ir2 = TC_GetAllData();
                    irStore.AddRange(ir2.Content);

                    if (!ir2.IsCorrect)
                    {
                        if (ir2.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir2.ErrorCode);
                        else
                        {
                            errorCode = ir2.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmDataList = ir2.Result;
                    }
                }
                // Starts at 0. No valid reference is below 1, so an unread value can never match.
                int scmReference = 0;
                if (isSucceed)
                {
                    iResponse<int> ir2 = TC_GetReference();
                    irStore.AddRange(ir2.Content);

                    if (!ir2.IsCorrect)
                    {
                        if (ir2.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir2.ErrorCode);
                        else
                        {
                            errorCode = ir2.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmReference = ir2.Result;
                    }
                }
                if (isSucceed)
                {
                    // The entry count and the stored reference must both match before the entries
                    // are compared. Either mismatch gives Fault5000.
                    if (scmDataList.Count == tcDataList.Count && scmReference == reference)
                    {
                        //保证次序相同
                        scmDataList.Sort();
                        // Sorts the caller's list in place as well, so a later pass writes the
                        // entries in sorted order.
                        tcDataList.Sort();
                        for (int i = 0; i < tcDataList.Count; i++)
                        {
                            if (scmDataList[i] != tcDataList[i])
                            {
                                isSucceed = false;
                                errorCode = iErrorCode.Fault5000;
                                break;
                            }
                        }
                    }
                    else
                    {
                        isSucceed = false;
                        errorCode = iErrorCode.Fault5000;
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// Restores in a fixed order: AD times, range setting, linear correction, temperature
        /// compensation, then work mode Work. Each sub-restore retries and verifies by itself, and
        /// this loop repeats the whole chain, so with RetryCount above 0 the attempts nest several
        /// levels deep.
        /// </summary>
        public iResponse ResumeAllPressureCalData_AD_RS_LC_TC(AllPressureCalData_AD_RS_LC_TC allData)
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // Only a null allData is checked here. The parts inside it are validated by the
            // sub-restores.
            if (allData == null)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                // An input the sub-restores reject with Fault4000 is handled here like any error
                // other than Fault0000. The pass is therefore repeated and fails the same way
                // until the attempts run out.
                iResponse ir = AD_ResumeAD(allData.AD.Times);
                irStore.AddRange(ir.Content);

                if (!ir.IsCorrect)
                {
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    ir = RS_ResumeRangeSettingData(allData.RangeSetting);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    // The linear correction list is passed by reference, so its in-place sort
                    // during verification also reorders the list held in allData.
                    ir = LC_ResumeLinearCorrectionData(allData.LinearCorrectionDataList);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    ir = TC_ResumeTemperatureCompensationData(allData.TemperatureCompensationDataList, allData.Reference);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    // The switch to Work is the last step and runs only after all four data sets
                    // were written and verified in this pass.
                    ir = SetPressureWorkMode(PressureWorkMode.Work);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// Reads AD times, range setting, linear correction list, temperature compensation list and
        /// reference, in that order. A result is built only when all five reads succeed in the same
        /// pass; otherwise the chain is repeated from the first read.
        /// </summary>
        public iResponse<AllPressureCalData_AD_RS_LC_TC> GetAllPressureCalData_AD_RS_LC_TC()
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // Declared outside the loop, but on success each of these was assigned during the
            // final pass, so the result never mixes values from different passes.
            ADData scmADData = ADData.Empty;
            RangeSettingData scmRSData = RangeSettingData.Empty;
            List<LinearCorrectionData> scmLCDataList = new List<LinearCorrectionData>();
            List<TemperatureCompensationData> scmTCDataList = new List<TemperatureCompensationData>();
            int scmTCReference = 0;

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                if (isSucceed)
                {
                    iResponse<ADTimes> ir = AD_GetADTimes();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_RS_LC_TC>(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        // The ADData is built from the times alone.
                        scmADData = new ADData(ir.Result);
                    }
                }
                if (isSucceed)
                {
                    iResponse<RangeSettingData> ir = RS_GetRangeSettingData();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_RS_LC_TC>(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmRSData = ir.Result;
                    }
                }
                if (isSucceed)
                {
                    // LC_GetAllData has no outer retry of its own beyond the count read and each
                    // entry's read, so a single failed entry fails this pass.
                    iResponse<List<LinearCorrectionData>> ir = LC_GetAllData();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_RS_LC_TC>(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmLCDataList = ir.Result;
                    }
                }
                if (isSucceed)
                {
                    iResponse<List<TemperatureCompensationData>> ir = TC_GetAllData();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_RS_LC_TC>(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmTCDataList = ir.Result;
                    }
                }
                if (isSucceed)
                {
                    // TC_GetAllData checks the reference against the count but does not return it,
                    // so it is read again here with a separate OTSR command.
                    iResponse<int> ir = TC_GetReference();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_RS_LC_TC>(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmTCReference = ir.Result;
                    }
                }
                if (isSucceed)
                {
                    // The one-second pause runs before the combined result is returned, after the
                    // sub-reads' own pauses.
                    Thread.Sleep(1000);
                    return new iResponse<AllPressureCalData_AD_RS_LC_TC>(irStore, new AllPressureCalData_AD_RS_LC_TC(
                        scmADData, scmRSData, scmLCDataList, scmTCDataList, scmTCReference));
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<AllPressureCalData_AD_RS_LC_TC>(irStore, errorCode);
        }

        public iResponse ResumeAllPressureCalData(AllPressureCalData allData)
        {
            // Converts to the AD/RS/LC/TC form and delegates, so the restore order, the
            // verification and the final work-mode switch are the same.
            return ResumeAllPressureCalData_AD_RS_LC_TC(allData.GetAllCalibrateData_AD_RS_LC_TC());
        }

        public iResponse<AllPressureCalData> GetAllPressureCalData()
        {
            iResponse<AllPressureCalData_AD_RS_LC_TC> ir = GetAllPressureCalData_AD_RS_LC_TC();
            // On success the exchanges are reused and the result is converted. On failure the
            // inner error is passed through with the same exchanges.
            if (ir.IsCorrect)
                return new iResponse<AllPressureCalData>(ir.Content, new AllPressureCalData(ir.Result));
            else
                return new iResponse<AllPressureCalData>(ir.Content, ir.ErrorCode);
        }

        #endregion 接口函数实现

        #region Internal Functions

        /// <summary>
        /// 标定AD值-设置标定的AD值
        /// commander:OAV 枚举类型ADTimes的整型值
        /// </summary>
        /// <param name="times"></param>
        /// <returns></returns>
        public iResponse AD_SetAD(ADTimes times)
        {
            string strHeader = "OAV";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // ADTimes.None is rejected with Fault4000 before sending. It is also the value
            // AD_GetADTimes reports after failing.
            if (times == ADTimes.None)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                // Sends the enum's integer value as text as the only argument to OAV.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader, ((int)times).ToString());
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 标定AD值-获取标定的AD值
        /// commander:OAV
        /// </summary>
        /// <returns></returns>
        public iResponse<ADTimes> AD_GetADTimes()
        {
            string strHeader = "OAV";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                // OAV read: the whole feedback is expected to be one integer.
                iResult ir = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    int i = -1;
                    // The feedback must parse as an integer and be one of the eight powers of two
                    // from 1 to 128. For example, "16" gives ADTimes.Sixteen, while "3" or "16.0"
                    // falls through to Fault3001 and a retry.
                    if (int.TryParse(feedback, out i))
                    {
                        switch (i)
                        {
                            case 1:
                                return new iResponse<ADTimes>(irStore, ADTimes.One);
                            case 2:
                                return new iResponse<ADTimes>(irStore, ADTimes.Two);
                            case 4:
                                return new iResponse<ADTimes>(irStore, ADTimes.Four);
                            case 8:
                                return new iResponse<ADTimes>(irStore, ADTimes.Eight);
                            case 16:
                                return new iResponse<ADTimes>(irStore, ADTimes.Sixteen);
                            case 32:
                                return new iResponse<ADTimes>(irStore, ADTimes.ThirtyTwo);
                            case 64:
                                return new iResponse<ADTimes>(irStore, ADTimes.SixtyFour);
                            case 128:
                                return new iResponse<ADTimes>(irStore, ADTimes.OneHundredTwentyEight);
                        }
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            // After the last failed attempt, ADTimes.None is returned as the result along with the
            // error.
            return new iResponse<ADTimes>(irStore, errorCode, ADTimes.None);
        }

        /// <summary>
        /// Writes the times, reads them back, and succeeds only when the device reports the same
        /// ADTimes. A mismatch gives Fault5000 and a new pass.
        /// </summary>
        public iResponse AD_ResumeAD(ADTimes times)
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            if (times == ADTimes.None)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                iResponse ir = AD_SetAD(times);
                irStore.AddRange(ir.Content);

                if (!ir.IsCorrect)
                {
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                // Reset on each pass, so a comparison never uses a value read in an earlier pass.
                ADTimes scmTimes = ADTimes.None;
                if (isSucceed)
                {
                    iResponse<ADTimes> ir2 = AD_GetADTimes();
                    irStore.AddRange(ir2.Content);

                    if (!ir2.IsCorrect)
                    {
                        if (ir2.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir2.ErrorCode);
                        else
                        {
                            errorCode = ir2.ErrorCode;
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        scmTimes = ir2.Result;
                    }
                }
                if (isSucceed)
                {
                    // Compares the enum values directly. The read side only ever yields one of the
                    // eight mapped members or None.
                    if (scmTimes != times)
                    {
                        isSucceed = false;
                        errorCode = iErrorCode.Fault5000;
                    }
                }
                if (isSucceed)
                {
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 量程设置-开始设置
        /// commander:ORS
        /// </summary>
        /// <returns></returns>
        public iResponse RS_Start()
        {
            // ORS opens a range-setting session. RS_ResumeRangeSettingData and RS_SafeStopAndSave
            // both call it before their other steps.
            string strHeader = "ORS";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.W, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        public iResponse RS_SetRangeSettingData(RangeSettingData rsData)
        {
            string strHeader = "ORANA";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // Empty data is rejected before the unit lookup and before any traffic.
            if (rsData.IsEmpty())
                return new iResponse(irStore, iErrorCode.Fault4000);

            string value_SCMPUnit = string.Empty;
            // The pressure unit is translated through UnitIDConverter.UnitStringDictionary. A unit
            // missing from it is rejected with Fault4000 before sending.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(rsData.PRange.Unit))
                value_SCMPUnit = UnitIDConverter.UnitStringDictionary[rsData.PRange.Unit];
            else
                return new iResponse(irStore, iErrorCode.Fault4000);//单位错误

            int cnt = 0;
            while (true)
            {
                // Argument order is pressure lower, pressure upper, unit text, electrical lower,
                // electrical upper. RS_GetRangeSettingData reads the five fields back in the same
                // order, and only the pressure range's unit is sent.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader,
                    DataConverter.DoubleToICString( rsData.PRange.LowerValue),
                    DataConverter.DoubleToICString( rsData.PRange.UpperValue),
                    value_SCMPUnit,
                    DataConverter.DoubleToICString( rsData.ERange.LowerValue),
                    DataConverter.DoubleToICString( rsData.ERange.UpperValue));
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 量程设置-获取量程设
        /// commander:ORANA
        /// </summary>
        /// <returns></returns>
        public iResponse<RangeSettingData> RS_GetRangeSettingData()
        {
            string strHeader = "ORANA";
            List<iResult> irStore = new List<iResult>();
            // Array form of AnalyseResult. The code then reads feedback[0] through feedback[4],
            // matching the trailing 5.
            string[] feedback = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir);
                // Declared inside the loop, so each attempt starts with a clean flag.
                bool isSuccessful = true;
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 8, 3, 5))
                {
                    // Every field is parsed even after an earlier one fails. Any failure leaves
                    // isSuccessful false and ends in Fault3001 for this attempt.
                    double lPLow = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(feedback[0], out lPLow))
                        isSuccessful = false;
                    double lPHigh = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(feedback[1], out lPHigh))
                        isSuccessful = false;
                    Unit lPUnit = Unit.unknown;
                    // The unit field must parse through PressureUnit.TryParse. The electrical
                    // range is always built in volts, since no unit is read for it.
                    if (!PressureUnit.TryParse(feedback[2], out lPUnit))
                        isSuccessful = false;
                    double lELow = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(feedback[3], out lELow))
                        isSuccessful = false;
                    double lEHigh = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(feedback[4], out lEHigh))
                        isSuccessful = false;
                    if (isSuccessful)
                        return new iResponse<RangeSettingData>(irStore, new RangeSettingData(
                            new PressureRange(lPLow, lPHigh, lPUnit),
                            new VoltageRange(lELow, lEHigh, VoltageUnit.V)));
                    errorCode = iErrorCode.Fault3001;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            // After the last failed attempt, RangeSettingData.Empty is returned as the result, the
            // same value the write methods reject as input.
            return new iResponse<RangeSettingData>(irStore, errorCode, RangeSettingData.Empty);
        }

        /// <summary>
        /// 量程设置-停止设置
        /// commander:OROK：1为保存设置；0为取消设置
        /// </summary>
        /// <param name="isSave">1为保存设置；0为取消设置</param>
        /// <returns></returns>
        public iResponse RS_Stop(bool isSave)
        {
            string strHeader = "OROK";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                // Sends OROK:1 or OROK:0 as one token, while the reply is checked against the bare
                // OROK header.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader + (isSave ? ":1" : ":0"));
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// The range-session counterpart of PCal_SafeStopAndSave: a saving stop, a restart, then a
        /// discarding stop. It follows the same gating, the same early return on Fault0000 and the
        /// same whole-chain retry.
        /// </summary>
        public iResponse RS_SafeStopAndSave()
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                // The saving stop comes first. If it fails, the restart and the discarding stop
                // are skipped for this pass.
                iResponse ir = RS_Stop(true);
                irStore.AddRange(ir.Content);

                if (!ir.IsCorrect)
                {
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                if (isSucceed)
                {
                    ir = RS_Start();
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    ir = RS_Stop(false);
                    irStore.AddRange(ir.Content);

                    if (!ir.IsCorrect)
                    {
                        if (ir.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(irStore, ir.ErrorCode);
                        else
                        {
                            errorCode = ir.ErrorCode;
                            isSucceed = false;
                        }
                    }
                }
                if (isSucceed)
                {
                    // Pause after a full success. Callers such as RS_ResumeRangeSettingData add
                    // their own pause on top.
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 线性校正-是否包含线性校正数据
        /// commander:OLSUM
        /// </summary>
        /// <returns></returns>
        public iResponse LC_IsContainsLCData()
        {
            // Reads OLSUM and returns at once on any reply AnalyseResult accepts: flag "1" in the
            // second field means success, and anything else is Fault3003 with no retry. Only
            // rejected replies are retried.
            string strHeader = "OLSUM";
            List<iResult> irStore = new List<iResult>();
            string[] feedback = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 5, 3, 2))
                {
                    if (feedback[1] == "1")
                        return new iResponse(irStore);
                    else
                        return new iResponse(irStore, iErrorCode.Fault3003);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 线性校正-设置线性校正的次数
        /// commander:OLSUM
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public iResponse LC_SetCount(int count)
        {
            string strHeader = "OLSUM";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // A count below 1 is rejected with Fault4000 before sending.
            if (count < 1)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                // LC_SetAllData calls this with the list length, before the entries are written.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader, count.ToString());
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 线性校正-获取线性校正的次数
        /// commander:OLSUM
        /// </summary>
        /// <returns></returns>
        public iResponse<int> LC_GetCount()
        {
            string strHeader = "OLSUM";
            List<iResult> irStore = new List<iResult>();
            string[] feedback = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir);
                // Uses only the count in feedback[0]. The presence flag in feedback[1] is not
                // checked here, unlike in LC_GetAllData.
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 5, 3, 2))
                {
                    // A count of 0 or less gives Fault3001 and a retry, and so does the -1 passed
                    // as the fallback.
                    int i = iAnalyzer.GetIntValue(feedback[0], -1);
                    if (i > 0)
                        return new iResponse<int>(irStore, i);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<int>(irStore, errorCode);
        }

        /// <summary>
        /// 线性校正-设置线性校正的一个数据
        /// commander:OLRAM
        /// </summary>
        /// <param name="lcData"></param>
        /// <returns></returns>
        public iResponse LC_SetOneData(LinearCorrectionData lcData)
        {
            string strHeader = "OLRAM";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // Empty data is rejected with Fault4000 before sending.
            if (lcData.IsEmpty())
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                // Sends the entry's own Index, then the standard value, then the measured value.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader,
                    lcData.Index.ToString(),
                    DataConverter.DoubleToICString( lcData.StandardValue, 7),
                    DataConverter.DoubleToICString( lcData.MeasureValue, 7));
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 线性校正-读取线性校正的一个数据
        /// commander:OLRAM
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public iResponse<LinearCorrectionData> LC_GetOneData(int index)
        {
            string strHeader = "OLRAM";
            List<iResult> irStore = new List<iResult>();
            string[] feedback = new string[] { };
            iErrorCode errorCode = new iErrorCode();

            // Indexes are 1-based, so any index below 1 gives Fault4000 before sending.
            if (index < 1)
                return new iResponse<LinearCorrectionData>(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                // The read carries the requested index as its argument. The reply's first field
                // echoes an index back.
                iResult ir = this.Execute(ConST.RWMark.R, strHeader, index.ToString());
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 7, 3, 4))
                {
                    int i = iAnalyzer.GetIntValue(feedback[0], -1);
                    // The echoed index must equal the requested one. A reply for another entry, or
                    // one with a field that fails to parse, counts as Fault3001 and is retried.
                    if (i == index)
                    {
                        double pMeasureValue = double.NaN;
                        double pStandardValue = double.NaN;
                        Unit pUnit = Unit.unknown;
                        // The fields come back in LC_SetOneData's write order, standard value
                        // first, and the constructor takes them in that order.
                        if (iAnalyzer.ICStringToDouble(feedback[1], out pMeasureValue) &&
                            iAnalyzer.ICStringToDouble(feedback[2], out pStandardValue) &&
                            PressureUnit.TryParse(feedback[3], out pUnit))
                            return new iResponse<LinearCorrectionData>(irStore, new LinearCorrectionData(index, pMeasureValue, pStandardValue, pUnit));
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<LinearCorrectionData>(irStore, errorCode);
        }

        /// <summary>
        /// Writes the entry count with LC_SetCount and then each entry in list order, with 300 ms
        /// before every command. Any failure repeats the count write and all entries on the next
        /// pass.
        /// </summary>
        public iResponse LC_SetAllData(List<LinearCorrectionData> lcDataList)
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            if (lcDataList == null || lcDataList.Count == 0)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                Thread.Sleep(300);
                // The count written is the list length. Each entry is sent with whatever Index it
                // carries.
                iResponse ir = LC_SetCount(lcDataList.Count);
                irStore.AddRange(ir.Content);
                if (!ir.IsCorrect)
                {
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                // Once isSucceed is false, the loop breaks. After a failed count write no entry is
                // sent, and after a failed entry the remaining ones are skipped.
                for (int i = 0; i < lcDataList.Count; i++)
                {
                    if (isSucceed)
                    {
                        Thread.Sleep(300);
                        ir = LC_SetOneData(lcDataList[i]);
                        irStore.AddRange(ir.Content);
                        if (!ir.IsCorrect)
                        {
                            if (ir.ErrorCode == iErrorCode.Fault0000)
                                return new iResponse(irStore, ir.ErrorCode);
                            else
                            {
                                errorCode = ir.ErrorCode;
                                isSucceed = false;
                            }
                        }
                    }
                    else break;
                }
                if (isSucceed)
                {
                    // A clean pass with 3 entries sleeps 300 + 3 × 300 + 1000 = 2200 ms in all.
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        public iResponse<List<LinearCorrectionData>> LC_GetAllData()
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            List<LinearCorrectionData> result = new List<LinearCorrectionData>();
            //get total count
            int count = 0;

            string strHeader = "OLSUM";
            string[] feedback_GetCount = new string[] { };

            // The inline OLSUM read requires both the presence flag "1" and a count above 0 before
            // leaving this loop.
            int cnt_GetCount = 0;
            while (true)
            {
                //get count of calibration
                iResult ir_GetCount = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir_GetCount);
                if (this.AnalyseResult(out feedback_GetCount, out errorCode, ir_GetCount, strHeader, 5, 3, 2))
                {
                    if (feedback_GetCount[1] == "1")
                    {
                        count = iAnalyzer.GetIntValue(feedback_GetCount[0], -1);
                        if (count > 0) break;
                    }
                }
                // After RetryCount + 1 unaccepted replies, this returns Fault3003 with the empty
                // list, replacing whatever error AnalyseResult reported.
                if (++cnt_GetCount > this.RetryCount)
                    return new iResponse<List<LinearCorrectionData>>(irStore, iErrorCode.Fault3003, result);
                Thread.Sleep(this.RetryTimeSpan);
            }
            // Entries are fetched by 1-based index; for example, a count of 3 reads indexes 1, 2
            // and 3 in order.
            for (int i = 1; i <= count; i++)
            {
                iResponse<LinearCorrectionData> ir = LC_GetOneData(i);
                irStore.AddRange(ir.Content);
                if (ir.IsCorrect)
                {
                    result.Add(ir.Result);
                }
                else
                {
                    // The first entry that cannot be read ends the call with its error, and the
                    // entries already read are dropped. Beyond LC_GetOneData's own retries,
                    // nothing here retries.
                    return new iResponse<List<LinearCorrectionData>>(irStore, ir.ErrorCode);
                }
            }
            return new iResponse<List<LinearCorrectionData>>(irStore, result);
        }

        /// <summary>
        /// 保存线性校正
        /// commander:OLOK
        /// </summary>
        /// <returns></returns>
        public iResponse LC_Save()
        {
            // OLOK takes no arguments. LC_ResumeLinearCorrectionData calls it after LC_SetAllData
            // and before reading the data back.
            string strHeader = "OLOK";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.W, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 温度补偿-是否存在温度补偿数据
        /// commander:OTSR
        /// </summary>
        /// <returns></returns>
        public iResponse TC_IsContainsLCData()
        {
            // Same immediate-return rule as LC_IsContainsLCData, but on OTSR, with the flag in the
            // third field.
            string strHeader = "OTSR";
            List<iResult> irStore = new List<iResult>();
            string[] feedback = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir);
                // OTSR read: count, reference, then "1" when data is present.
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 6, 3, 3))
                {
                    // Only an exact "1" counts as present. Any other flag returns Fault3003
                    // without a retry.
                    if (feedback[2] == "1")
                        return new iResponse(irStore);
                    else
                        return new iResponse(irStore, iErrorCode.Fault3003);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 温度补偿-设置温度补偿个数及参考温度
        /// commander:OTSR
        /// </summary>
        /// <param name="count"></param>
        /// <param name="reference"></param>
        /// <returns></returns>
        public iResponse TC_SetCountAndReference(int count, int reference)
        {
            string strHeader = "OTSR";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // Requires count ≥ 1 and 1 ≤ reference ≤ count. For example, count 3 with reference 4
            // gives Fault4000 with no traffic.
            if (!(count >= 1 && reference >= 1) || reference > count)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                // Count first, then reference, as two separate arguments.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader,
                    count.ToString(),
                    reference.ToString());
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 温度补偿-获取温度补偿个数
        /// commander:OTSR
        /// </summary>
        /// <returns></returns>
        public iResponse<int> TC_GetCount()
        {
            string strHeader = "OTSR";
            List<iResult> irStore = new List<iResult>();
            string[] feedback = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 6, 3, 3))
                {
                    // Uses only the count in feedback[0], with no presence-flag check. A value of
                    // 0 or less gives Fault3001 and a retry.
                    int i = iAnalyzer.GetIntValue(feedback[0], -1);
                    if (i > 0)
                        return new iResponse<int>(irStore, i);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<int>(irStore, errorCode);
        }

        /// <summary>
        /// 温度补偿-获取参考温度
        /// commander:OTSR
        /// </summary>
        /// <returns></returns>
        public iResponse<int> TC_GetReference()
        {
            string strHeader = "OTSR";
            List<iResult> irStore = new List<iResult>();
            string[] feedback = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 6, 3, 3))
                {
                    // Reads the reference from the second field and only checks that it is above
                    // 0, not that it is at most the count.
                    int i = iAnalyzer.GetIntValue(feedback[1], -1);
                    if (i > 0)
                        return new iResponse<int>(irStore, i);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<int>(irStore, errorCode);
        }

        /// <summary>
        /// 温度补偿-设置一个温度补偿
        /// commander:OTRAM
        /// </summary>
        /// <param name="tcData"></param>
        /// <returns></returns>
        public iResponse TC_SetOneData(TemperatureCompensationData tcData)
        {
            string strHeader = "OTRAM";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // Empty data is rejected before the unit lookup and before any traffic.
            if (tcData.IsEmpty())
                return new iResponse(irStore, iErrorCode.Fault4000);

            string value_SCMPUnit = string.Empty;
            // The entry's unit goes through the same dictionary as the range setting. A unit not
            // found there gives Fault4000 before sending.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(tcData.Unit))
                value_SCMPUnit = UnitIDConverter.UnitStringDictionary[tcData.Unit];
            else
                return new iResponse(irStore, iErrorCode.Fault4000);//单位错误

            int cnt = 0;
            while (true)
            {
                // Field order is index, temperature, upper, lower, middle, unit. TC_GetOneData
                // parses the four values back in the same order.
                iResult ir = this.Execute(ConST.RWMark.W, strHeader,
                    tcData.Index.ToString(),
                    DataConverter.DoubleToICString( tcData.Temperature, 4),
                    DataConverter.DoubleToICString( tcData.UpperValue, 7),
                    DataConverter.DoubleToICString( tcData.LowerValue, 7),
                    DataConverter.DoubleToICString( tcData.MiddleValue, 7),
                    value_SCMPUnit);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        /// <summary>
        /// 温度补偿-获取一个温度补偿
        /// commander:OTRAM
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public iResponse<TemperatureCompensationData> TC_GetOneData(int index)
        {
            string strHeader = "OTRAM";
            List<iResult> irStore = new List<iResult>();
            string[] feedback = new string[] { };
            iErrorCode errorCode = new iErrorCode();

            // Indexes are 1-based; an index below 1 gives Fault4000 before any traffic.
            if (index < 1)
                return new iResponse<TemperatureCompensationData>(irStore, iErrorCode.Fault4000);

            // The entry's unit is taken from the device's current pressure range, not from the
            // OTRAM reply. This costs a full ORANA read, with its own retries, before the entry is
            // requested.
            Unit unit = Unit.unknown;
            iResponse<RangeSettingData> ir_RS = RS_GetRangeSettingData();
            irStore.AddRange(ir_RS.Content);
            // If the range read fails, its error is returned along with its exchanges, and no
            // OTRAM command is sent.
            if (ir_RS.IsCorrect)
                unit = ir_RS.Result.PRange.Unit;
            else
                return new iResponse<TemperatureCompensationData>(irStore, ir_RS.ErrorCode);

            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.R, strHeader, index.ToString());
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 8, 3, 5))
                {
                    int i = iAnalyzer.GetIntValue(feedback[0], -1);
                    // The echoed index must match the requested one. A mismatch or any unparseable
                    // value gives Fault3001 and a retry.
                    if (i == index)
                    {
                        double temperature = double.NaN;
                        double upper = double.NaN;
                        double lower = double.NaN;
                        double middle = double.NaN;
                        // The fields are parsed in TC_SetOneData's write order: temperature,
                        // upper, lower, middle.
                        if (iAnalyzer.ICStringToDouble(feedback[1], out temperature) &&
                            iAnalyzer.ICStringToDouble(feedback[2], out upper) &&
                            iAnalyzer.ICStringToDouble(feedback[3], out lower) &&
                            iAnalyzer.ICStringToDouble(feedback[4], out middle))
                            return new iResponse<TemperatureCompensationData>(irStore, new TemperatureCompensationData(
                                index, temperature, upper, lower, middle, unit));
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<TemperatureCompensationData>(irStore, errorCode);
        }

        /// <summary>
        /// Writes the count and reference, then each entry with 300 ms spacing. A failure of the
        /// count/reference write or of any entry write decides failure.
        /// </summary>
        public iResponse TC_SetAllData(List<TemperatureCompensationData> tcDataList, int reference)
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // Repeats TC_SetCountAndReference's range rule up front, so a bad reference fails with
            // no traffic rather than inside the loop.
            if (tcDataList == null || tcDataList.Count == 0)
                return new iResponse(irStore, iErrorCode.Fault4000);
            else if (reference < 1 || reference > tcDataList.Count)
                return new iResponse(irStore, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                bool isSucceed = true;
                Thread.Sleep(300);
                // The count written is the list length, so the reference is checked against it
                // before sending.
                iResponse ir = TC_SetCountAndReference(tcDataList.Count, reference);
                irStore.AddRange(ir.Content);
                if (!ir.IsCorrect)
                {
                    if (ir.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(irStore, ir.ErrorCode);
                    else
                    {
                        errorCode = ir.ErrorCode;
                        isSucceed = false;
                    }
                }
                // Entries go out in list order, each with its own Index. After any failure the
                // loop breaks, and the next pass rewrites the count and reference too.
                for (int i = 0; i < tcDataList.Count; i++)
                {
                    if (isSucceed)
                    {
                        Thread.Sleep(300);
                        ir = TC_SetOneData(tcDataList[i]);
                        irStore.AddRange(ir.Content);
                        if (!ir.IsCorrect)
                        {
                            if (ir.ErrorCode == iErrorCode.Fault0000)
                                return new iResponse(irStore, ir.ErrorCode);
                            else
                            {
                                errorCode = ir.ErrorCode;
                                isSucceed = false;
                            }
                        }
                    }
                    else break;
                }
                if (isSucceed)
                {
                    // A clean pass with 4 entries sleeps 300 + 4 × 300 + 1000 = 2500 ms in all.
                    Thread.Sleep(1000);
                    return new iResponse(irStore);
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        public iResponse<List<TemperatureCompensationData>> TC_GetAllData()
        {
            List<iResult> irStore = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            List<TemperatureCompensationData> result = new List<TemperatureCompensationData>();
            //get total count
            int count = 0;
            //get reference
            int reference = 0;

            string strHeader = "OTSR";
            string[] feedback_GetCount = new string[] { };

            int cnt_GetCount = 0;
            while (true)
            {
                //get count and reference of calibration
                iResult ir_GetCount = this.Execute(ConST.RWMark.R, strHeader);
                irStore.Add(ir_GetCount);
                // The OTSR reply is accepted only when the presence flag is "1", the count is
                // above 0 and 1 ≤ reference ≤ count. For example, count 5 with reference 6 is
                // rejected and retried.
                if (this.AnalyseResult(out feedback_GetCount, out errorCode, ir_GetCount, strHeader, 6, 3, 3))
                {
                    if (feedback_GetCount[2] == "1")
                    {
                        count = iAnalyzer.GetIntValue(feedback_GetCount[0], -1);
                        // The reference only gates acceptance of the reply. It is not part of the
                        // returned list; TC_GetReference reads it separately.
                        reference = iAnalyzer.GetIntValue(feedback_GetCount[1], -1);
                        if (count > 0 && reference > 0 && reference <= count)
                            break;
                    }
                }
                // After RetryCount + 1 unaccepted replies, this returns Fault3003 with the empty
                // list, replacing the last AnalyseResult error.
                if (++cnt_GetCount > this.RetryCount)
                    return new iResponse<List<TemperatureCompensationData>>(irStore, iErrorCode.Fault3003, result);
                Thread.Sleep(this.RetryTimeSpan);
            }
            // Each TC_GetOneData call also reads the range setting. When nothing fails, a count of
            // 5 costs one OTSR read, five ORANA reads and five OTRAM reads.
            for (int i = 1; i <= count; i++)
            {
                iResponse<TemperatureCompensationData> ir = TC_GetOneData(i);
                irStore.AddRange(ir.Content);
                if (ir.IsCorrect)
                {
                    result.Add(ir.Result);
                }
                else
                {
                    // The first failed entry ends the call with its error, and the entries read
                    // before it are dropped.
                    return new iResponse<List<TemperatureCompensationData>>(irStore, ir.ErrorCode);
                }
            }
            return new iResponse<List<TemperatureCompensationData>>(irStore, result);
        }

        /// <summary>
        /// 温度补偿-保存
        /// commander:OTOK
        /// </summary>
        /// <returns></returns>
        public iResponse TC_Save()
        {
            // OTOK takes no arguments. TC_ResumeTemperatureCompensationData calls it after
            // TC_SetAllData and before the read-back.
            string strHeader = "OTOK";
            List<iResult> irStore = new List<iResult>();
            string feedback = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult ir = this.Execute(ConST.RWMark.W, strHeader);
                irStore.Add(ir);
                if (this.AnalyseResult(out feedback, out errorCode, ir, strHeader, 4, 3))
                {
                    if (feedback.Contains("OK"))
                        return new iResponse(irStore);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (++cnt > this.RetryCount)
                    break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(irStore, errorCode);
        }

        #endregion
        /// <summary>
        /// A case-insensitive substring test: "xdpshpv01-2" matches, while "DPSHPV1" does not.
        /// versionPrefix must not be null, because ToUpper is called on it directly.
        /// </summary>
        public override bool isDPS(string versionPrefix)
        { 
            	if (versionPrefix.ToUpper().Contains("DPSHPV01"))
                    return true; 
            	else 
                    return false;
        }
    }
}
