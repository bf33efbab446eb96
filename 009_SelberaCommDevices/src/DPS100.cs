/*
 * Drives a pressure terminal over the serial or network transport chosen in its constructors. It
 * reads and writes the AD sample count, the calibration points, three mV and three R calibration
 * rows and the OHCEN offset, and it issues the calibration save command. Each single-command
 * method sends one command through Execute, checks the reply with AnalyseResult, and repeats up to
 * RetryCount extra times with RetryTimeSpan pauses between attempts. The resume methods chain
 * these steps: write, save, read back, compare, and rerun the whole chain when any step fails or
 * the read-back differs; the get methods gather the readings into one aggregate. Every method
 * appends each exchange from every attempt to the returned response content. In the composite
 * methods, a Fault0000 from an inner step is returned at once instead of being retried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Net;
using System.Threading;
using System.Globalization;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Commander.ConST;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electronics;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 集成压力校准的DPS终端
    /// </summary>
    [Serializable]
    public class DPS100 : DPSBase, IPressureCalDataResumable_AD_MT, IPressureCalDataResumable
    {
        /// <summary>
        /// Each constructor hands its transport arguments to the base class and then applies the
        /// same defaults through ConstructDefaultInfo, so a device built from any transport starts
        /// with the same name, address, postfix and retry settings.
        /// </summary>
        public DPS100(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DPS100(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DPS100(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DPS100(string serialPortName) : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public DPS100(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DPS100(ICommClient commInstance) : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数中调用的统一部分
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Serial defaults are 9600 baud, 8 data bits, two stop bits and no parity; the three
            // leading flags are passed to DefaultDeviceCommSettings as they stand.
            SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(
                    false, false, true, 9600, 8, StopBits.Two, Parity.None)
                );

            this.Name = "DPS100";
            this.SN = String.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();

            this.Prefix = String.Empty;
            this.Address = 0xff;
            this.CmdPostfixs = new char[1];

            // With RetryCount at 0 every retry loop below runs exactly once. Setting it to 2 gives
            // three attempts with two RetryTimeSpan pauses of 300 ms between them, and no pause
            // after the last attempt.
            this.RetryCount = 0;
            this.RetryTimeSpan = 300;//ms
        }

        #region IPressureCalDataResumable_AD_MT
        /// <summary>
        /// Writes the AD sample count and then reads it back to confirm the device took it. A
        /// failed write skips the read, and a read-back that differs from times is reported as
        /// Fault5000. AD_SetAD and AD_GetADTimes each retry internally, so attempts multiply: with
        /// RetryCount 1 this loop runs twice and each write may be tried twice, giving up to four
        /// OAV writes.
        /// </summary>
        public iResponse AD_ResumeAD(ADTimes times)
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            // Unknown is rejected with Fault4000 before anything is sent, so the returned response
            // carries no exchanges.
            if (times == ADTimes.Unknown)
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                bool flag = true;

                // Content is appended even when the step fails, so the caller sees every exchange
                // from every pass in order.
                iResponse res = this.AD_SetAD(times);
                iResults.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    // Fault0000 is treated as final: it is returned immediately and skips the
                    // remaining passes of this loop, while any other error code only marks the
                    // pass as failed.
                    if (res.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(iResults, res.ErrorCode);

                    ec = res.ErrorCode;
                    flag = false;
                }

                // times1 stays Unknown unless the read-back succeeds, and the comparison below
                // runs only while flag is still true.
                ADTimes times1 = ADTimes.Unknown;
                if (flag)
                {
                    iResponse<ADTimes> resADTimes = this.AD_GetADTimes();
                    iResults.AddRange(resADTimes.Content); 
                    if (!resADTimes.IsCorrect)
                    {
                        if (resADTimes.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, resADTimes.ErrorCode);
                        else
                        {
                            ec = resADTimes.ErrorCode;
                            flag = false;
                        }
                    }
                    else
                    {
                        times1 = resADTimes.Result;
                    }
                }

                if (flag)
                {
                    // The device must report exactly the requested count. For example, requesting
                    // _8times and reading back the value for _4times gives Fault5000, and the
                    // whole write and read pass starts again.
                    if (times1 != times)
                    {
                        flag = false;
                        ec = iErrorCode.Fault5000;
                    }
                }

                if (flag)
                    return new iResponse(iResults);

                // The loop counter starts at 0, so the number of passes is RetryCount + 1. The
                // pause below sits only between passes, never after the final one.
                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Runs the full calibration write sequence: points, three mV rows, three R rows, then
        /// save. It then reads all three back and compares them with the inputs. Any failed step or
        /// any mismatch reruns the whole sequence from MT_SetCalPoints, so rows that were already
        /// written are written again on the next pass.
        /// </summary>
        public iResponse MT_ResumeAllCalData(
            DPS100CalPoints caldata, List<DPS100CalValues> mVdataList, List<DPS100CalValues> rdataList)
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            // All inputs are checked before any traffic. Empty points, or lists that do not hold
            // exactly three rows, return Fault4000 with no exchanges.
            if (caldata.IsEmpty()) return new iResponse(iResults, iErrorCode.Fault4000);
            if (mVdataList == null || mVdataList.Count != 3)
                return new iResponse(iResults, iErrorCode.Fault4000);
            if (rdataList == null || rdataList.Count != 3)
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                bool flag = true;

                iResponse res = this.MT_SetCalPoints(caldata);
                iResults.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    if (res.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(iResults, res.ErrorCode);

                    ec = res.ErrorCode;
                    flag = false;
                }

                if (flag)
                {
                    // These fixed 300 ms pauses separate consecutive commands within one pass.
                    // They do not depend on RetryTimeSpan, which only spaces whole passes.
                    Thread.Sleep(300); 
                    res = this.MT_SetAllmVData(mVdataList);
                    iResults.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, res.ErrorCode);

                        ec = res.ErrorCode;
                        flag = false;
                    }
                }

                if (flag)
                {
                    Thread.Sleep(300); 
                    res = this.MT_SetAllRData(rdataList);
                    iResults.AddRange(res.Content); 
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, res.ErrorCode);

                        ec = res.ErrorCode;
                        flag = false;
                    }
                }

                if (flag)
                {
                    Thread.Sleep(300); 
                    // Save is issued only after the points and all six rows were written
                    // successfully, and the read-back below runs only after the save reply
                    // contained OK.
                    res = this.MT_Save(); 
                    iResults.AddRange(res.Content); 
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, res.ErrorCode);

                        ec = res.ErrorCode;
                        flag = false;
                    }
                }

                // The read-back holders are reset on each pass, so a comparison never uses values
                // left over from an earlier pass.
                DPS100CalPoints queryCaldata = DPS100CalPoints.Empty;
                List<DPS100CalValues> query_mVList = new List<DPS100CalValues>();
                List<DPS100CalValues> query_rList = new List<DPS100CalValues>();

                if (flag)
                {
                    Thread.Sleep(300);
                    iResponse<DPS100CalPoints> resCaldata = this.MT_GetCalPoints(); 
                    iResults.AddRange(resCaldata.Content); 
                    if (!resCaldata.IsCorrect)
                    {
                        if (resCaldata.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, resCaldata.ErrorCode);

                        ec = resCaldata.ErrorCode;
                        flag = false;
                    }
                    else
                    {
                        queryCaldata = resCaldata.Result;
                    }
                }

                if (flag)
                {
                    // No pause precedes this call here, because MT_GetAllmVData sleeps 300 ms
                    // before each row it reads, and MT_GetAllRData does the same.
                    iResponse<List<DPS100CalValues>> res_mVList = this.MT_GetAllmVData();
                    iResults.AddRange(res_mVList.Content);
                    if (!res_mVList.IsCorrect)
                    {
                        if (res_mVList.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, res_mVList.ErrorCode);

                        ec = res_mVList.ErrorCode;
                        flag = false;
                    }
                    else
                    {
                        query_mVList = res_mVList.Result;
                    }
                }

                if (flag)
                {
                    iResponse<List<DPS100CalValues>> res_rList = this.MT_GetAllRData();
                    iResults.AddRange(res_rList.Content); 
                    if (!res_rList.IsCorrect)
                    {
                        if (res_rList.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, res_rList.ErrorCode);

                        ec = res_rList.ErrorCode;
                        flag = false;
                    }
                    else
                    {
                        query_rList = res_rList.Result;
                    }
                }

                if (flag)
                {
                    // Verification relies on the equality operators of DPS100CalPoints and
                    // DPS100CalValues. Row j of each read-back list was fetched with index j+1, so
                    // the check passes only when the input lists are ordered by index 1, 2, 3. Any
                    // difference, or a read-back list that does not hold three rows, is reported
                    // as Fault5000.
                    if (queryCaldata == caldata
                        && query_mVList.Count == 3
                        && query_rList.Count == 3
                        )
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            if (query_mVList[j] != mVdataList[j]
                                || query_rList[j] != rdataList[j])
                            {
                                flag = false;
                                ec = iErrorCode.Fault5000;
                                break;
                            }
                        }
                    }
                    else
                    {
                        flag = false;
                        ec = iErrorCode.Fault5000;
                    }
                }

                // Success needs every write, the save, every read and both row comparisons to pass
                // within the same pass.
                if (flag)
                    return new iResponse(iResults);

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }
        #endregion

        #region IPressureCalDataResumable
        /// <summary>
        /// Restores a full set of calibration data: first the AD sample count through AD_ResumeAD,
        /// then the points and rows through MT_ResumeAllCalData, and each of those verifies its own
        /// writes. A failure in either one reruns both, starting from the AD step. Retries nest
        /// three levels deep here: with RetryCount 1 this loop, AD_ResumeAD and AD_SetAD each allow
        /// two passes, so there can be up to eight OAV writes.
        /// </summary>
        public iResponse ResumeAllPressureCalData_AD_MT(AllPressureCalData_AD_MT allData)
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            // Only allData itself is checked here. Its parts are checked by the methods it calls,
            // which return Fault4000 for an Unknown AD count, empty points, or row lists that do
            // not hold exactly three entries.
            if (allData == null)
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                bool flag = true;

                // AD_ResumeAD does its own read-back comparison, so a Fault5000 from it also
                // counts as a failed pass and reruns this loop.
                iResponse res = this.AD_ResumeAD(allData.AD.Times);
                iResults.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    if (res.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(iResults, res.ErrorCode);

                    ec = res.ErrorCode;
                    flag = false;
                }

                if (flag)
                {
                    // The calibration rows are written only after the AD count was confirmed. The
                    // internal passes of MT_ResumeAllCalData run inside each pass of this loop.
                    res = this.MT_ResumeAllCalData(allData.CalData, allData.mVDataList, allData.RDataList);
                    iResults.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, res.ErrorCode);

                        ec = res.ErrorCode;
                        flag = false;
                    }
                }

                if (flag)
                {
                    iResponse offsetFbk = GetOffsetState();
                    if (offsetFbk.IsCorrect)
                    {
                    }
                }

                if (flag)
                    return new iResponse(iResults);

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Writes the offset with the OHCEN command and accepts any analysed reply that contains
        /// OK. A reply that is analysed but lacks OK becomes Fault3002 and is retried. When
        /// AnalyseResult itself fails, the error code it set is kept and the loop retries as well.
        /// </summary>
        public override iResponse SetOffset(double value)
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            string cmdId = "OHCEN";
            for (int i = 0; ; i++)
            {
                // The offset is sent with four decimals, so 1.23456 goes out as "1.2346".
                // value.ToString uses the invariant culture, so the decimal separator is always a
                // point. The fields "1" and "10" are fixed for every call.
                iResult iResult = this.Execute(ConST.RWMark.Write, cmdId, "1", value.ToString("F4", CultureInfo.InvariantCulture), "10");
                iResults.Add(iResult);

                string result = string.Empty;
                if (AnalyseResult(out result, out ec, iResult, cmdId, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResults);
                    ec = iErrorCode.Fault3002;
                }

                // After the final failed attempt, the response holds the exchange of every attempt
                // in order, along with the last error code.
                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Reads the OHCEN state and counts it as set when the analysed text contains the character
        /// 1 anywhere; this is a substring test, not an exact match. Otherwise Fault3002 is
        /// recorded and the read is repeated. The response carries no value, only success or the
        /// last error code.
        /// </summary>
        public override iResponse GetOffsetState()
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            string cmdId = "OHCEN";
            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Read, cmdId);
                iResults.Add(iResult);

                string result = string.Empty;
                if (AnalyseResult(out result, out ec, iResult, cmdId, 6, 3))
                {
                    if (result.Contains("1"))
                        return new iResponse(iResults);
                    ec = iErrorCode.Fault3002;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Reads the AD sample count, the calibration points and the three mV and three R rows, in
        /// that order, and returns them together. A failure at any step skips the remaining steps
        /// and restarts the pass from the AD read. Every holder is overwritten within any pass that
        /// reaches the return, so the returned data always comes from a single pass. A Fault0000
        /// from any step returns at once.
        /// </summary>
        public iResponse<AllPressureCalData_AD_MT> GetAllPressureCalData_AD_MT()
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            ADData ad = ADData.Empty;
            DPS100CalPoints caldata = DPS100CalPoints.Empty;
            List<DPS100CalValues> mV_DataList = new List<DPS100CalValues>();
            List<DPS100CalValues> R_DataList = new List<DPS100CalValues>();

            for (int i = 0; ; i++)
            {
                bool flag = true;

                if (flag)
                {
                    iResponse<ADTimes> res = this.AD_GetADTimes();
                    iResults.AddRange(res.Content); 
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_MT>(iResults, res.ErrorCode);

                        ec = res.ErrorCode;
                        flag = false;
                    }
                    else
                    {
                        // The AD read-back is wrapped into ADData so it fits the aggregate built
                        // below.
                        ad = new ADData(res.Result);
                    }
                }

                if (flag)
                {
                    iResponse<DPS100CalPoints> res1 = this.MT_GetCalPoints();
                    iResults.AddRange(res1.Content); 
                    if (!res1.IsCorrect)
                    {
                        if (res1.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_MT>(iResults, res1.ErrorCode);

                        ec = res1.ErrorCode;
                        flag = false;
                    }
                    else
                    {
                        caldata = res1.Result;
                    }
                }

                if (flag)
                {
                    iResponse<List<DPS100CalValues>> res2 = this.MT_GetAllmVData();
                    iResults.AddRange(res2.Content); 
                    if (!res2.IsCorrect)
                    {
                        if (res2.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_MT>(iResults, res2.ErrorCode);

                        ec = res2.ErrorCode;
                        flag = false;
                    }
                    else
                    {
                        mV_DataList = res2.Result;
                    }
                }

                if (flag)
                {
                    iResponse<List<DPS100CalValues>> res3 = this.MT_GetAllRData();
                    iResults.AddRange(res3.Content);
                    if (!res3.IsCorrect)
                    {
                        if (res3.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData_AD_MT>(iResults, res3.ErrorCode);

                        ec = res3.ErrorCode;
                        flag = false;
                    }
                    else
                    {
                        R_DataList = res3.Result;
                    }
                }

                // This return is reached only when all four reads succeeded in this pass.
                if (flag)
                    return new iResponse<AllPressureCalData_AD_MT>(
                        iResults,
                        new AllPressureCalData_AD_MT(ad, caldata, mV_DataList, R_DataList)
                        );

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<AllPressureCalData_AD_MT>(iResults, ec);
        }

        /// <summary>
        /// Converts the general calibration aggregate with GetAllCalibrateData_AD_MT and delegates
        /// to the AD and MT restore. Both entry points therefore share the same write, save and
        /// verify sequence.
        /// </summary>
        public iResponse ResumeAllPressureCalData(AllPressureCalData allData)
        {
            return this.ResumeAllPressureCalData_AD_MT(allData.GetAllCalibrateData_AD_MT());
        }

        /// <summary>
        /// Wraps the AD and MT read. On failure the exchanges and the error code are passed through
        /// unchanged, and no AllPressureCalData is built.
        /// </summary>
        public iResponse<AllPressureCalData> GetAllPressureCalData()
        {
            iResponse<AllPressureCalData_AD_MT> iRes = this.GetAllPressureCalData_AD_MT();
            return (iRes.IsCorrect) ?
                new iResponse<AllPressureCalData>(
                    iRes.Content, new AllPressureCalData(iRes.Result))
                : new iResponse<AllPressureCalData>(
                    iRes.Content, iRes.ErrorCode);
        }
        #endregion

        #region AD
        /// <summary>
        /// 【置AD采样次数】
        /// </summary>
        /// <param name="times"></param>
        /// <returns></returns>
        public iResponse AD_SetAD(ADTimes times)
        {
            // Sends the enum's underlying integer as the OAV write argument. Success requires OK
            // in the analysed reply; otherwise Fault3002 is recorded and the write is repeated
            // after RetryTimeSpan.
            string cmdId = "OAV";
            List<iResult> iResults = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();

            // Unknown has no value to send, so it returns Fault4000 without any exchange.
            if (times == ADTimes.Unknown)
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Write, cmdId, ((int)times).ToString());
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResults);
                    ec = iErrorCode.Fault3002;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// 【返回AD采样次数】
        /// </summary>
        /// <returns></returns>
        public iResponse<ADTimes> AD_GetADTimes()
        {
            // Reads OAV and maps the reply onto ADTimes; only the powers of two from 1 to 128 are
            // accepted.
            string cmdId = "OAV";
            List<iResult> iResults = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Read, cmdId);
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 4, 3))
                {
                    // A reply of 16 parses to 16 and returns _16times. A non-numeric reply, or a
                    // number such as 3 or 256, falls through to Fault3001, and the read is
                    // retried.
                    int value = -1;
                    if (int.TryParse(result, out value))
                    {
                        switch (value)
                        {
                            case 1:
                                return new iResponse<ADTimes>(iResults, ADTimes._1times);
                            case 2:
                                return new iResponse<ADTimes>(iResults, ADTimes._2times);
                            case 4:
                                return new iResponse<ADTimes>(iResults, ADTimes._4times);
                            case 8:
                                return new iResponse<ADTimes>(iResults, ADTimes._8times);
                            case 16:
                                return new iResponse<ADTimes>(iResults, ADTimes._16times);
                            case 32:
                                return new iResponse<ADTimes>(iResults, ADTimes._32times);
                            case 64:
                                return new iResponse<ADTimes>(iResults, ADTimes._64times);
                            case 128:
                                return new iResponse<ADTimes>(iResults, ADTimes._128times);
                            default:
                                break;
                        }
                    }
                    ec = iErrorCode.Fault3001;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            // After the final failed pass the response carries ADTimes.Unknown together with the
            // last error code. Callers in this class check IsCorrect before they use the value.
            return new iResponse<ADTimes>(iResults, ec, ADTimes.Unknown);
        }
        #endregion

        #region MT
        /// <summary>
        /// 【置标定点数量及点的压力值】
        /// </summary>
        /// <param name="caldata"></param>
        /// <returns></returns>
        public iResponse MT_SetCalPoints(DPS100CalPoints caldata)
        {
            // Writes, in one OPSTD command, the point count, the five point values formatted with
            // DataConverter.DoubleToICString, and the unit name in upper case. All five values are
            // sent whatever the count is. Empty points return Fault4000 before anything is sent.
            string cmdId = "OPSTD";
            List<iResult> iResults = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();

            if (caldata.IsEmpty())
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Write, cmdId,
                    caldata.Count.ToString(),
                    DataConverter.DoubleToICString(caldata.Point1Value),
                    DataConverter.DoubleToICString(caldata.Point2Value),
                    DataConverter.DoubleToICString(caldata.Point3Value),
                    DataConverter.DoubleToICString(caldata.Point4Value),
                    DataConverter.DoubleToICString(caldata.Point5Value),
                    caldata.Unit.ToString().ToUpper()
                    );
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResults);
                    ec = iErrorCode.Fault3002;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// 【返回标定点数量及点的压力值】
        /// </summary>
        /// <returns></returns>
        public iResponse<DPS100CalPoints> MT_GetCalPoints()
        {
            // Reads OPSTD and expects seven fields: the point count first, then five values, then
            // the unit.
            string cmdId = "OPSTD";
            List<iResult> iResults = new List<iResult>();
            string[] result = new string[0];
            iErrorCode ec = new iErrorCode();

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Read, cmdId);
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 10, 3, 7))
                {
                    // The reply is accepted only when the count is 5. Any other count, including
                    // the -1 fallback passed to GetIntValue, records Fault3001, so only a
                    // five-point configuration can be read back successfully.
                    int method = iAnalyzer.GetIntValue(result[0], -1);
                    if (method == 5)
                    {
                        double double1 = double.NaN;
                        double double2 = double.NaN;
                        double double3 = double.NaN;
                        double double4 = double.NaN;
                        double double5 = double.NaN;
                        Unit unit = Unit.unknown;
                        // All six fields must parse, or the reply counts as malformed and is
                        // retried.
                        if (iAnalyzer.ICStringToDouble(result[1], out double1)
                            && iAnalyzer.ICStringToDouble(result[2], out double2)
                            && iAnalyzer.ICStringToDouble(result[3], out double3)
                            && iAnalyzer.ICStringToDouble(result[4], out double4)
                            && iAnalyzer.ICStringToDouble(result[5], out double5)
                            && PressureUnit.TryParse(result[6], out unit)
                            )
                            return new iResponse<DPS100CalPoints>(
                                iResults,
                                new DPS100CalPoints(double1, double2, double3, double4, double5, unit, method));
                    }
                    ec = iErrorCode.Fault3001;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<DPS100CalPoints>(iResults, ec);
        }

        /// <summary>
        /// 【置mV标定数据】
        /// </summary>
        /// <param name="caldata"></param>
        /// <returns></returns>
        public iResponse MT_SetOnemVData(DPS100CalValues caldata)
        {
            // Writes one mV calibration row with OPD: the row's own Index, then its five values,
            // each passed through FixedLengthRoundToString with argument 7. The index sent comes
            // from caldata.Index, not from a list position, so the same row object always targets
            // the same slot.
            string cmdId = "OPD";
            List<iResult> iResults = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();

            if (caldata.IsEmpty())
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Write, cmdId,
                    caldata.Index.ToString(),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point1Value, 7),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point2Value, 7),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point3Value, 7),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point4Value, 7),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point5Value, 7)
                    );
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResults);
                    ec = iErrorCode.Fault3002;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// 【返回mV标定数据】
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public iResponse<DPS100CalValues> MT_GetOnemVData(int index)
        {
            // Reads one mV row by index with OPD and expects five numeric fields. Any field that
            // does not parse makes the reply count as malformed with Fault3001, and the read is
            // retried.
            string cmdId = "OPD";
            List<iResult> iResults = new List<iResult>();
            string[] result = new string[0];
            iErrorCode ec = new iErrorCode();

            // Indexes below 1 return Fault4000 without any traffic. There is no upper bound here;
            // the All methods only use 1 to 3.
            if (index < 1)
                return new iResponse<DPS100CalValues>(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Read, cmdId, index.ToString());
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 8, 3, 5))
                {
                    double p1D = double.NaN;
                    double p2D = double.NaN;
                    double p3D = double.NaN;
                    double p4D = double.NaN;
                    double p5D = double.NaN;
                    if (iAnalyzer.ICStringToDouble(result[0], out p1D)
                        && iAnalyzer.ICStringToDouble(result[1], out p2D)
                        && iAnalyzer.ICStringToDouble(result[2], out p3D)
                        && iAnalyzer.ICStringToDouble(result[3], out p4D)
                        && iAnalyzer.ICStringToDouble(result[4], out p5D)
                        )
                        return new iResponse<DPS100CalValues>(
                            iResults,
                            new DPS100CalValues(index, p1D, p2D, p3D, p4D, p5D));
                    ec = iErrorCode.Fault3001;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<DPS100CalValues>(iResults, ec);
        }

        /// <summary>
        /// 【置mV标定数据】
        /// </summary>
        /// <param name="caldataList"></param>
        /// <returns></returns>
        public iResponse MT_SetAllmVData(List<DPS100CalValues> caldataList)
        {
            // Writes the three mV rows in list order with a 300 ms pause before each, so one pass
            // spends at least 900 ms sleeping. The first failing row ends the pass, and the next
            // pass restarts at row 0, rewriting rows that had already succeeded.
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            if (caldataList == null || caldataList.Count != 3)
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                bool flag = true;
                for (int j = 0; j < 3; j++)
                {
                    if (!flag) break;

                    Thread.Sleep(300); //偏时
                    iResponse iRes = this.MT_SetOnemVData(caldataList[j]);
                    iResults.AddRange(iRes.Content);
                    if (!iRes.IsCorrect)
                    {
                        if (iRes.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, iRes.ErrorCode);

                        ec = iRes.ErrorCode;
                        flag = false;
                        break;
                    }
                }
                if (flag)
                    return new iResponse(iResults);

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Reads mV rows 1, 2 and 3 into list positions 0, 1 and 2, with a 300 ms pause before each
        /// read. This method has no loop of its own: retries come only from MT_GetOnemVData. The
        /// first row that still fails returns its error, and the rows already read are not
        /// returned.
        /// </summary>
        public iResponse<List<DPS100CalValues>> MT_GetAllmVData()
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            List<DPS100CalValues> dataList = new List<DPS100CalValues>();
            for (int i = 1; i <= 3; i++)
            {
                Thread.Sleep(300); //偏时
                iResponse<DPS100CalValues> res = this.MT_GetOnemVData(i);
                iResults.AddRange(res.Content);
                if (res.IsCorrect)
                {
                    dataList.Add(res.Result);
                }
                else
                {
                    return new iResponse<List<DPS100CalValues>>(
                        iResults, res.ErrorCode);
                }
            }
            return new iResponse<List<DPS100CalValues>>(iResults, dataList);
        }

        /// <summary>
        /// 【置R标定数据】
        /// </summary>
        /// <param name="caldata"></param>
        /// <returns></returns>
        public iResponse MT_SetOneRData(DPS100CalValues caldata)
        {
            // Same layout as the mV write but with the ORD command: the row's Index, then five
            // values, each formatted by FixedLengthRoundToString with argument 7. The reply must
            // contain OK.
            string cmdId = "ORD";
            List<iResult> iResults = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();

            if (caldata.IsEmpty())
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Write, cmdId,
                    caldata.Index.ToString(),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point1Value, 7),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point2Value, 7),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point3Value, 7),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point4Value, 7),
                    iAnalyzer.FixedLengthRoundToString(caldata.Point5Value, 7)
                    );
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResults);
                    ec = iErrorCode.Fault3002;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// 【返回R标定数据】
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public iResponse<DPS100CalValues> MT_GetOneRData(int index)
        {
            // R counterpart of MT_GetOnemVData using ORD. The five parsed values and the requested
            // index form the returned row.
            string cmdId = "ORD";
            List<iResult> iResults = new List<iResult>();
            string[] result = new string[0];
            iErrorCode ec = new iErrorCode();

            if (index < 1)
                return new iResponse<DPS100CalValues>(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Read, cmdId, index.ToString());
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 8, 3, 5))
                {
                    double p1D = double.NaN;
                    double p2D = double.NaN;
                    double p3D = double.NaN;
                    double p4D = double.NaN;
                    double p5D = double.NaN;
                    if (iAnalyzer.ICStringToDouble(result[0], out p1D)
                        && iAnalyzer.ICStringToDouble(result[1], out p2D)
                        && iAnalyzer.ICStringToDouble(result[2], out p3D)
                        && iAnalyzer.ICStringToDouble(result[3], out p4D)
                        && iAnalyzer.ICStringToDouble(result[4], out p5D)
                        )
                        return new iResponse<DPS100CalValues>(
                            iResults,
                            new DPS100CalValues(index, p1D, p2D, p3D, p4D, p5D));
                    ec = iErrorCode.Fault3001;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<DPS100CalValues>(iResults, ec);
        }

        /// <summary>
        /// 【置R标定数据】
        /// </summary>
        /// <param name="caldataList"></param>
        /// <returns></returns>
        public iResponse MT_SetAllRData(List<DPS100CalValues> caldataList)
        {
            // R counterpart of MT_SetAllmVData: exactly three rows, a 300 ms pause before each
            // write, a restart from the first row after any failure, and an immediate return on
            // Fault0000.
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            if (caldataList == null || caldataList.Count != 3)
                return new iResponse(iResults, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                bool flag = true;
                for (int j = 0; j < 3; j++)
                {
                    if (!flag) break;

                    Thread.Sleep(300); //偏时
                    iResponse iRes = this.MT_SetOneRData(caldataList[j]);
                    iResults.AddRange(iRes.Content);
                    if (!iRes.IsCorrect)
                    {
                        if (iRes.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(iResults, iRes.ErrorCode);

                        ec = iRes.ErrorCode;
                        flag = false;
                        break;
                    }
                }
                if (flag)
                    return new iResponse(iResults);

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// R counterpart of MT_GetAllmVData: rows 1 to 3 in order, with 300 ms before each,
        /// stopping at the first row that still fails after its own retries.
        /// </summary>
        public iResponse<List<DPS100CalValues>> MT_GetAllRData()
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            List<DPS100CalValues> dataList = new List<DPS100CalValues>(); 
            for (int i = 1; i <= 3; i++)
            {
                Thread.Sleep(300); //偏时
                iResponse<DPS100CalValues> res = this.MT_GetOneRData(i);
                iResults.AddRange(res.Content);
                if (res.IsCorrect)
                {
                    dataList.Add(res.Result);
                }
                else
                {
                    return new iResponse<List<DPS100CalValues>>(
                        iResults, res.ErrorCode);
                }
            }
            return new iResponse<List<DPS100CalValues>>(iResults, dataList);
        }

        /// <summary>
        /// 【保存标定数据】
        /// </summary>
        /// <returns></returns>
        public iResponse MT_Save()
        {
            // OPCAL is written with no arguments. Only a reply containing OK counts as saved;
            // otherwise Fault3002 is recorded and the command is retried.
            string cmdId = "OPCAL";
            List<iResult> iResults = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();

            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.Write, cmdId);
                iResults.Add(iResult);
                if (AnalyseResult(out result, out ec, iResult, cmdId, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResults);
                    ec = iErrorCode.Fault3002;
                }

                if (i >= RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iResults, ec);
        }
        #endregion

        /// <summary>
        /// Matches regardless of case, because the prefix is upper-cased before the search. The
        /// marker may appear anywhere, so a prefix such as xdpsv01-b also matches.
        /// </summary>
        public override bool isDPS(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("DPSV01"))
                return true;
            return false;
        }
    }
}
