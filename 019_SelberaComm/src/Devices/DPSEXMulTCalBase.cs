/*
 * Drives a pressure device's calibration commands over the connection the base class was built
 * with. It covers AD averaging times and input current, pressure and voltage range setting, linear
 * correction points and a multi-temperature coefficient matrix. Each leaf method sends one command
 * per attempt through Execute and judges the reply with AnalyseResult. It makes up to RetryCount +
 * 1 attempts, with a RetryTimeSpan sleep between them, and gathers every raw iResult into the
 * iResponse it returns. Composite methods chain leaves in a fixed order inside their own retry
 * loop and end a pass at the first failed step; the resume methods write stored data and read part
 * of it back, while GetAllPressureCalData_AD_RS_MT reads the same three groups into one object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.IO.Ports;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    using Common = Selbera.Comm.Data.Common;

    /// <summary>
    /// Adds public calibration operations on top of the inherited Execute, AnalyseResult,
    /// GetDeviceErrorCode, RetryCount and RetryTimeSpan; the code here declares no fields, so every
    /// call stands alone. Calls are not guarded against overlapping sessions, so the caller must
    /// order start, write and stop calls as the device needs, or use the Resume and SafeStopAndSave
    /// methods, which fix that order themselves.
    /// </summary>
    [Serializable]
    public class DPSEXMulTCalBase : DPSEXBase, Interface.IPressureCalDataResumable_AD_RS_MT
    {
        #region 构造函数

        /// <summary>
        /// 构造函数(网络)
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口</param>
        /// <param name="isConnectionOriented">是否面向连接</param>
        public DPSEXMulTCalBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// 构造函数(网络)
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口</param>
        public DPSEXMulTCalBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// 构造函数(串口)
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public DPSEXMulTCalBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// 构造函数(串口)
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public DPSEXMulTCalBase(string serialPortName)
            : base(serialPortName)
        {
        }

        /// <summary>
        /// 构造函数(通讯设置)
        /// </summary>
        /// <param name="settings">通讯设置</param>
        public DPSEXMulTCalBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// 构造函数(通讯实例)
        /// </summary>
        /// <param name="commInstance">通讯实例</param>
        public DPSEXMulTCalBase(ICommClient commInstance)
            : base(commInstance)
        {
        }

        #endregion

        #region 恢复量程校准数据接口实现

        /// <summary>
        /// 恢复AD校准数据
        /// </summary>
        /// <param name="data">AD校准数据</param>
        /// <returns>恢复响应</returns>
        public iResponse AD_ResumeAD(Common.ADData data)
        {
            // Unpacks the stored pair into the overload below; when Input is NaN that overload
            // writes no OIS value and skips both the OIS read-back and its tolerance check.
            return AD_ResumeAD(data.Times, data.Input);
        }

        /// <summary>
        /// 恢复量程校准数据
        /// </summary>
        /// <param name="rsData">量程校准数据</param>
        /// <returns>恢复响应</returns>
        public iResponse RS_ResumeRangeSettingData(Common.RangeSettingData rsData)
        {
            // results collects the raw exchanges of every attempt of every sub-call, so the caller
            // sees the full trace even when the method fails, and its length grows with each
            // retry.
            List<iResult> results = new List<iResult>();
            // error holds the code of the most recent failed step and is what gets reported if
            // every pass fails; a fresh iErrorCode is only the starting value.
            iErrorCode error = new iErrorCode();

            #region 验证参数

            // An empty pressure range cannot be written, so the method returns Fault4000 with an
            // empty result list and sends nothing to the device.
            if (rsData.PRange.IsEmpty())
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            // With no voltage range there is nothing for the ORKB write, so the work goes to the
            // inherited ChangeToNewPressureRange, whose response is returned unchanged and is not
            // wrapped in this method's retry loop.
            if (rsData.ERange.IsEmpty())
            {
                return ChangeToNewPressureRange(rsData.PRange);
            }

            #endregion

            // Each of the RetryCount + 1 passes restarts the whole start, write, save sequence
            // from the beginning rather than resuming at the step that failed. Because the called
            // methods retry too, with RetryCount 2 a command that keeps failing inside RS_Start
            // can be sent 3 × 3 = 9 times from here.
            for (int i = 0; i <= this.RetryCount; i++)
            {
                // result gates the later steps, so the first failure in a pass skips the rest of
                // that pass and drops through to the retry sleep.
                bool result = true;
                iResponse response;

                #region 设置压力量程

                if (result)
                {
                    // Range adjustment must be entered first; the write below runs only if this
                    // start succeeded in the same pass.
                    response = RS_Start();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        // Fault0000 is never retried: it ends the whole method at once with the
                        // results gathered so far. Any other code is kept in error and the pass is
                        // abandoned for another try.
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                
                if (result)
                {
                    // Writes the upper and lower pressure in kPa and then the voltage range; see
                    // RS_SetRangeSettingData for its internal order and fixed pause.
                    response = RS_SetRangeSettingData(rsData);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result)
                {
                    // Closes with the save-stop, start, discard-stop sequence; a pass counts as
                    // done only if that whole sequence also succeeds.
                    response = RS_SafeStopAndSave();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                #endregion

                // Success returns at once with all accumulated results; unlike the AD and
                // multi-temperature resumes, nothing is read back here for comparison.
                if (result) return new iResponse(results);

                // The sleep runs only between passes, so a final failure returns without a
                // trailing delay.
                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // Reached only when every pass failed with a code other than Fault0000; the last such
            // code is reported.
            return new iResponse(results, error);
        }

        /// <summary>
        /// 恢复多温校准数据
        /// </summary>
        /// <param name="pPow">压力阶数</param>
        /// <param name="tPow">温度阶数</param>
        /// <param name="coeArray">系数矩阵</param>
        /// <returns>恢复响应</returns>
        public iResponse MT_ResumeMultiTemperatureCalData(int pPow, int tPow, string[] coeArray)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            #region 验证数据

            // Orders below 1 are refused with Fault4000 before MT_SafeStart is called, so an
            // invalid request never opens a multi-temperature session.
            if ((pPow < 1) || (tPow < 1))
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }
            // A null or empty matrix is refused the same way; the array length is not checked
            // against the orders here, and MT_SetMatrixData sends whatever elements it gets.
            if ((coeArray == null) || (coeArray.Length == 0))
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            #endregion

            // Each pass reopens the session, rewrites orders and matrix, saves and then reads the
            // orders back; a failure anywhere restarts from MT_SafeStart.
            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;
                iResponse response;

                #region 设置阶数

                // MT_SafeStart stops without saving before it starts, so a pass that failed midway
                // is followed by a stop before the next session begins.
                response = MT_SafeStart();
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }

                if (result)
                {
                    // The orders go out before the matrix, within the session that MT_SafeStart
                    // just opened.
                    response = MT_SetMTOrder(pPow, tPow);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                #endregion

                #region 设置系数矩阵

                if (result)
                {
                    // The matrix is sent in chunks of up to six coefficients; MT_SetMatrixData has
                    // its own failure budget shared across all chunks.
                    response = MT_SetMatrixData(coeArray);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result)
                {
                    // Save-stop, start, discard-stop; the read-back below runs only after this has
                    // succeeded.
                    response = MT_SafeStopAndSave();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                #endregion

                #region 检查

                // -1 can never equal a validated order, which is at least 1, so a read that did
                // not happen cannot pass the comparison.
                int readPPow = -1, readTPow = -1;
                if (result)
                {
                    // The pressure and temperature orders come from two separate OPOYPRA reads,
                    // taking field 0 and field 1 of the reply respectively.
                    iResponse<int> pPowResponse = MT_GetPressurePow();
                    results.AddRange(pPowResponse.Content);
                    if (!pPowResponse.IsCorrect)
                    {
                        if (pPowResponse.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, pPowResponse.ErrorCode);
                        error = pPowResponse.ErrorCode;
                        result = false;
                    }
                    else readPPow = pPowResponse.Result;
                }

                if (result)
                {
                    iResponse<int> tPowResponse = MT_GetTemperaturePow();
                    results.AddRange(tPowResponse.Content);
                    if (!tPowResponse.IsCorrect)
                    {
                        if (tPowResponse.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, tPowResponse.ErrorCode);
                        error = tPowResponse.ErrorCode;
                        result = false;
                    }
                    else readTPow = tPowResponse.Result;
                }

                if (result)
                {
                    // Only the orders are compared; the coefficient matrix itself is not read
                    // back. Writing pPow 3 and tPow 2 and reading back 3 and 1 sets Fault5000 and
                    // starts another full pass.
                    if ((readPPow != pPow) || (readTPow != tPow))
                    {
                        result = false;
                        error = iErrorCode.Fault5000;
                    }
                }

                #endregion

                if (result) return new iResponse(results);

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 恢复所有压力传感器2376机器的数据
        /// </summary>
        /// <param name="allData">所有压力传感器校准数据</param>
        /// <returns>恢复响应</returns>
        public iResponse ResumeAllPressureCalData_AD_RS_MT(Common.AllPressureCalData_AD_RS_MT allData)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            #region 检测数据

            // Only the container is checked here; its parts are validated by the three resume
            // methods, which return Fault4000 for empty data.
            if (allData == null)
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            #endregion

            // Each pass replays AD, range and multi-temperature data in that order, and the
            // retries nest. With RetryCount 2, a failing AD_SetAD can run 3 here × 3 in
            // AD_ResumeAD × 3 in its own loop = 27 times before this method gives up.
            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;

                #region 恢复数据


                // AD comes first; if it fails, the range and multi-temperature steps are skipped
                // for this pass.
                iResponse response = AD_ResumeAD(allData.AD);
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }

                if (result)
                {
                    // A stored object with an empty ERange takes RS_ResumeRangeSettingData's
                    // ChangeToNewPressureRange path instead of the full range write.
                    response = RS_ResumeRangeSettingData(allData.RangeSetting);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result)
                {
                    // Orders below 1 or an empty CoeArray make the callee return Fault4000. That
                    // is not Fault0000, so this loop retries it like any other error and finally
                    // reports Fault4000.
                    response = MT_ResumeMultiTemperatureCalData(allData.PressurePow, allData.TemperaturePow, allData.CoeArray);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                #endregion

                if (result) return new iResponse(results);

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取所有压力校准数据(AD,RS,MT)
        /// </summary>
        /// <returns>获取所有压力校准数据响应</returns>
        public iResponse<Common.AllPressureCalData_AD_RS_MT> GetAllPressureCalData_AD_RS_MT()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            // These are declared outside the loop but only reach the result when one pass has
            // assigned all of them, so values left over from a failed pass are never returned.
            Common.ADData adData = Common.ADData.Empty;
            Common.RangeSettingData rsData = Common.RangeSettingData.Empty;
            int pPow = -1, tPow = -1;
            string[] coeArray = new string[0];
            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;

                #region 检索所有数据

                // (ADTimes)0 is the same value AD_GetADTimes reports on failure and AD_SetAD
                // refuses to send.
                Common.ADTimes times = (Common.ADTimes)0;
                double input = double.NaN;
                {
                    // The AD read starts the pass; if it fails, every later read in the pass is
                    // skipped.
                    iResponse<Common.ADTimes> response = AD_GetADTimes();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse<Common.AllPressureCalData_AD_RS_MT>(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                    else times = response.Result;
                }

                if (result)
                {
                    // The current is always read here, whereas AD_ResumeAD skips it when given
                    // NaN.
                    iResponse<double> response = AD_GetADInputCurrent();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse<Common.AllPressureCalData_AD_RS_MT>(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                    else input = response.Result;
                }

                if (result)
                {
                    // ADData is built only once both times and current have been read in this
                    // pass.
                    adData = new Common.ADData(times, input);
                }

                if (result)
                {
                    // The reply combines the pressure range from GetPressureRange with the voltage
                    // range from ORANA; a failure fails the pass instead of storing
                    // RangeSettingData.Empty.
                    iResponse<Common.RangeSettingData> response = RS_GetRangeSettingData();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse<Common.AllPressureCalData_AD_RS_MT>(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                    else rsData = response.Result;
                }

                if (result)
                {
                    // The orders are needed before the matrix because they set how many
                    // coefficients to fetch.
                    iResponse<int> pPowResponse = MT_GetPressurePow();
                    results.AddRange(pPowResponse.Content);
                    if (!pPowResponse.IsCorrect)
                    {
                        if (pPowResponse.ErrorCode == iErrorCode.Fault0000) return new iResponse<Common.AllPressureCalData_AD_RS_MT>(results, pPowResponse.ErrorCode);
                        error = pPowResponse.ErrorCode;
                        result = false;
                    }
                    else pPow = pPowResponse.Result;
                }

                if (result)
                {
                    iResponse<int> tPowResponse = MT_GetTemperaturePow();
                    results.AddRange(tPowResponse.Content);
                    if (!tPowResponse.IsCorrect)
                    {
                        if (tPowResponse.ErrorCode == iErrorCode.Fault0000) return new iResponse<Common.AllPressureCalData_AD_RS_MT>(results, tPowResponse.ErrorCode);
                        error = tPowResponse.ErrorCode;
                        result = false;
                    }
                    else tPow = tPowResponse.Result;
                }

                if (result)
                {
                    // The matrix size follows from the orders just read: (pPow + 1) × (tPow + 1).
                    // For example, pPow 3 and tPow 2 give 4 × 3 = 12 coefficients, which
                    // MT_GetMatrixData fetches in two chunks of six.
                    iResponse<string[]> mResponse = MT_GetMatrixData((pPow + 1) * (tPow + 1));
                    results.AddRange(mResponse.Content);
                    if (!mResponse.IsCorrect)
                    {
                        if (mResponse.ErrorCode == iErrorCode.Fault0000) return new iResponse<Common.AllPressureCalData_AD_RS_MT>(results, mResponse.ErrorCode);
                        error = mResponse.ErrorCode;
                        result = false;
                    }
                    else coeArray = mResponse.Result;
                }

                #endregion

                // Every group in the object comes from the same successful pass, and the object
                // has the shape that ResumeAllPressureCalData_AD_RS_MT takes back.
                if (result) return new iResponse<Common.AllPressureCalData_AD_RS_MT>(results, new Common.AllPressureCalData_AD_RS_MT(adData, rsData, pPow, tPow, coeArray));

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Common.AllPressureCalData_AD_RS_MT>(results, error);
        }

        #endregion

        #region AD调整动作

        /// <summary>
        /// 设置迭代次数
        /// </summary>
        /// <param name="times">迭代次数</param>
        /// <returns>设置响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse AD_SetAD(Common.ADTimes times)
        {
            string text = "OAV";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            #region 验证异常

            // (ADTimes)0 is treated as no setting and refused with Fault4000 without contacting
            // the device.
            if (times == (Common.ADTimes)0)
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            #endregion

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // The enum's integer value is sent as decimal text; AD_GetADTimes maps the replies
                // 1, 2, 4 … 128 back to members, so a write and read round-trip only when the
                // members carry those numbers.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { ((int)times).ToString() });
                results.Add(result);

                #region 分析结果

                // When AnalyseResult accepts the reply, only a payload containing OK counts as
                // success and anything else becomes Fault3002. When it rejects the reply, the
                // error it set is kept for this attempt.
                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取迭代次数
        /// </summary>
        /// <returns>获取响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<Common.ADTimes> AD_GetADTimes()
        {
            string text = "OAV";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    int times = -1;
                    // Only the eight powers of two from 1 to 128 are mapped. A reply such as 3, or
                    // text that is not an integer, falls through to Fault3001 and another attempt.
                    if (int.TryParse(value, out times))
                    {
                        switch (times)
                        {
                            case 1:
                                return new iResponse<Common.ADTimes>(results, Common.ADTimes.Once);
                            case 2:
                                return new iResponse<Common.ADTimes>(results, Common.ADTimes.Twice);
                            case 4:
                                return new iResponse<Common.ADTimes>(results, Common.ADTimes.Four);
                            case 8:
                                return new iResponse<Common.ADTimes>(results, Common.ADTimes.Eight);
                            case 16:
                                return new iResponse<Common.ADTimes>(results, Common.ADTimes.Sixteen);
                            case 32:
                                return new iResponse<Common.ADTimes>(results, Common.ADTimes.Thirty_two);
                            case 64:
                                return new iResponse<Common.ADTimes>(results, Common.ADTimes.Sixty_four);
                            case 128:
                                return new iResponse<Common.ADTimes>(results, Common.ADTimes.Hundred_twenty_eight);
                        }
                    }
                    error = iErrorCode.Fault3001;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // (ADTimes)0 is the failure value, matching what AD_SetAD and AD_ResumeAD reject.
            return new iResponse<Common.ADTimes>(results, error, (Common.ADTimes)0);
        }

        /// <summary>
        /// 设置电流输入值(A)
        /// </summary>
        /// <param name="inputCurrent">电流输入值(A)</param>
        /// <returns>设置响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse AD_SetADInputCurrent(double inputCurrent)
        {
            string text = "OIS";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // The current in amperes is formatted by DataConverter.DoubleToICString, the same
                // converter AD_Start uses, so both commands receive the same text form of a value.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { DataConverter.DoubleToICString(inputCurrent) });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取迭代输入值
        /// </summary>
        /// <returns>获取响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<double> AD_GetADInputCurrent()
        {
            string text = "OIS";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    double input = double.NaN;
                    // iAnalyzer.ICStringToDouble parses the payload; text it cannot parse gives
                    // Fault3001, and after the last attempt the reported value is NaN.
                    if (Common.iAnalyzer.ICStringToDouble(value, out input)) return new iResponse<double>(results, input);
                    error = iErrorCode.Fault3001;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<double>(results, error, double.NaN);
        }

        /// <summary>
        /// 开始设备AD调整动作
        /// </summary>
        /// <param name="inputCurrent">电流输入值(A)</param>
        /// <returns>开始响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse AD_Start(double inputCurrent)
        {
            string text = "OIA";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // OIA carries the current as its argument; the reply is judged like the other
                // setters, where only a payload containing OK succeeds.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { DataConverter.DoubleToICString(inputCurrent) });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 停止设备AD调整动作
        /// </summary>
        /// <param name="isSave">是否保存数据</param>
        /// <returns>停止响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse AD_Stop(bool isSave)
        {
            string text = "OIAS";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();
            
            for (int i = 0; i <= this.RetryCount; i++)
            {
                // The save flag is appended to the command as :1 or :0, but the reply is checked
                // against the bare OIAS text.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text + (isSave ? ":1" : ":0"), new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 恢复AD校准数据
        /// </summary>
        /// <param name="times">迭代次数</param>
        /// <param name="inputCurrent">电流输入值(NaN 代表忽略此选项)</param>
        /// <returns>恢复响应</returns>
        public iResponse AD_ResumeAD(Common.ADTimes times, double inputCurrent)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            #region 验证参数

            // The same (ADTimes)0 guard as AD_SetAD, applied before the loop so nothing is
            // written.
            if (times == (Common.ADTimes)0)
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            #endregion

            // Each pass writes, then reads back and compares; a mismatch or failure restarts the
            // pass from the OAV write.
            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;
                iResponse response;

                #region 设置数据

                response = AD_SetAD(times);
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }

                // NaN means leave the device's current alone: no OIS write here, and below no OIS
                // read or comparison.
                if (result && (!double.IsNaN(inputCurrent)))
                {
                    response = AD_SetADInputCurrent(inputCurrent);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }
                #endregion

                #region 检查
                Common.ADTimes readTimes = (Common.ADTimes)0;
                double readInput = double.NaN;

                if (result)
                {
                    // AD_GetADTimes returns an iResponse<ADTimes>, so the cast used to take Result
                    // matches the object actually returned.
                    response = AD_GetADTimes();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                    else readTimes = ((iResponse<Common.ADTimes>)response).Result;
                }

                if (result && (!double.IsNaN(inputCurrent)))
                {
                    // This read is skipped for a NaN input, so readInput then stays NaN and is
                    // never compared.
                    response = AD_GetADInputCurrent();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                    else readInput = ((iResponse<double>)response).Result;
                }

                if (result)
                {
                    // Times must match exactly, and the current must agree within 1e-6 plus 0.01 %
                    // of the value read. Writing 0.02 and reading 0.020001 gives a difference of
                    // 1e-6 against a limit of about 3.0e-6, which passes; reading 0.0201 gives
                    // 1e-4 and sets Fault5000. Because the test is a negated <, a NaN read also
                    // fails.
                    if ((readTimes != times) || ((!double.IsNaN(inputCurrent)) && (!(Math.Abs(readInput - inputCurrent) < (1E-6 + Math.Abs(readInput) * 1E-4)))))
                    {
                        result = false;
                        error = iErrorCode.Fault5000;
                    }
                }

                #endregion

                if (result) return new iResponse(results);

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        #endregion

        #region 量程调整

        /// <summary>
        /// 开始设备量程调整
        /// </summary>
        /// <returns>开始响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse RS_Start()
        {
            string text = "ORS";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // ORS takes no arguments, and only a payload containing OK succeeds.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 设置压力量程校准上限(表征实测值)
        /// </summary>
        /// <param name="pressure">压力(表征实测值)</param>
        /// <returns>设置响应</returns>
        public iResponse<Data.DPSEX.SetPressureData> RS_SetPressureRangeUpper(double pressure)
        {
            string text = "ORANF";
            List<iResult> results = new List<iResult>();
            string[] contents = new string[] { }; ;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                #region 设置数据并分析结果

                // The pressure is sent as text produced by DoubleToICString; callers such as
                // RS_SetRangeSettingData convert to kPa first.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { DataConverter.DoubleToICString(pressure) });
                results.Add(result);

                // The reply carries two numbers: contents[0] is stored as the pressure value and
                // contents[1] as the AD value. If either fails to parse, the attempt ends with
                // Fault3002.
                if (this.AnalyseResult(out contents, out error, result, text, 5, 3, 2))
                {
                    double value = double.NaN;
                    double adValue = double.NaN;
                    if (DataConverter.ICStringToDouble(contents[0], out value) && DataConverter.ICStringToDouble(contents[1], out adValue))
                    {
                        Data.DPSEX.SetPressureData data = new Data.DPSEX.SetPressureData();
                        data.ADValue = adValue;
                        data.PressureValue = value;

                        return new iResponse<Data.DPSEX.SetPressureData>(results, data);
                    }
                    error = iErrorCode.Fault3002;
                }
                else
                {
                    // A rejected reply has its code passed through the inherited
                    // GetDeviceErrorCode, and that mapped code is what gets reported if every
                    // attempt fails.
                    error = this.GetDeviceErrorCode(error.Code);
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Data.DPSEX.SetPressureData>(results, error);
        }

        /// <summary>
        /// 设置压力量程校准下限(表征实测值)
        /// </summary>
        /// <param name="pressure">压力(表征实测值)</param>
        /// <returns>设置响应</returns>
        public iResponse<Data.DPSEX.SetPressureData> RS_SetPressureRangeLower(double pressure)
        {
            string text = "ORANZ";
            List<iResult> results = new List<iResult>();
            string[] contents = new string[] { }; ;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                #region 设置数据并分析结果

                // The exchange is the same as RS_SetPressureRangeUpper, using ORANZ.
                // RS_SetRangeSettingData only checks IsCorrect and does not use the returned
                // SetPressureData.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { DataConverter.DoubleToICString(pressure) });
                results.Add(result);

                if (this.AnalyseResult(out contents, out error, result, text, 5, 3, 2))
                {
                    double value = double.NaN;
                    double adValue = double.NaN;
                    if (DataConverter.ICStringToDouble(contents[0], out value) && DataConverter.ICStringToDouble(contents[1], out adValue))
                    {
                        Data.DPSEX.SetPressureData data = new Data.DPSEX.SetPressureData();
                        data.ADValue = adValue;
                        data.PressureValue = value;

                        return new iResponse<Data.DPSEX.SetPressureData>(results, data);
                    }
                    error = iErrorCode.Fault3002;
                }
                else
                {
                    error = this.GetDeviceErrorCode(error.Code);
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Data.DPSEX.SetPressureData>(results, error);
        }

        /// <summary>
        /// 设置压力量程调整数据
        /// </summary>
        /// <param name="kb">压力量程调整数据</param>
        /// <returns>设置响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse RS_SetRangeSettingData(Common.RangeSettingData kb)
        {
            string text = "ORKB";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;
                iResponse response;

                #region 设置值

                // The pressures are converted with ToUnit(PressureUnit.kPa) before sending, so the
                // device always gets kPa whatever unit PRange holds.
                response = RS_SetPressureRangeUpper(kb.PRange.Upper.ToUnit(PressureUnit.kPa).Value);
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }

                if (result)
                {
                    // A fixed 300 ms pause separates the upper and lower writes in every pass, on
                    // top of any retry sleeps.
                    System.Threading.Thread.Sleep(300);

                    response = RS_SetPressureRangeLower(kb.PRange.Lower.ToUnit(PressureUnit.kPa).Value);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result)
                {
                    // A round trip through decimal turns double.ToString's exponent notation into
                    // plain digits, so 1E-05 is sent as 0.00001. Values that decimal cannot hold,
                    // such as NaN or anything beyond about 7.9E28, make decimal.Parse throw
                    // instead of producing an error response.
                    string lowerText = decimal.Parse(kb.ERange.LowerValue.ToString(), NumberStyles.Float).ToString();
                    string upperText = decimal.Parse(kb.ERange.UpperValue.ToString(), NumberStyles.Float).ToString();

                    // ORKB carries the lower voltage first and then the upper one, and its reply
                    // is judged like the other setters.
                    iResult iresult = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { lowerText, upperText });
                    results.Add(iresult);

                    #region 分析结果

                    if (this.AnalyseResult(out value, out error, iresult, text, 4, 3))
                    {
                        if (value.Contains("OK")) return new iResponse(results);
                        error = iErrorCode.Fault3002;
                    }

                    #endregion
                }

                #endregion

                // Any failure, including the final ORKB write, restarts the next pass at the
                // upper-pressure write.
                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// The value is formatted with DoubleToICString, and only when the text contains E is it
        /// parsed again as decimal to print plain digits. For example, 2.5E-06 becomes 0.0000025,
        /// while 12.5 passes through unchanged.
        /// </summary>
        private string ConvertDoubleToString(double value)
        {
            string text = DataConverter.DoubleToICString(value);
            decimal d = new decimal(0, 0, 0, false, 1);
            if (text.Contains("E"))
            {
                //存在科学计数
                d = decimal.Parse(text, NumberStyles.Float);
                return d.ToString();
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// 获取量程设置数据
        /// </summary>
        /// <returns>获取响应</returns>
        public iResponse<Data.DPSEX.RangeSetData> RS_GetKB()
        {
            string text = "ORKB";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out values, out error, result, text, 5, 3, 2))
                {
                    // Each field is expected as mantissa, then E, then exponent, and is split on
                    // that letter. A field written without E splits into one part and the attempt
                    // fails with Fault3001.
                    string[] lower = values[0].Split('E');
                    string[] upper = values[1].Split('E');

                    double lv = double.NaN, uv = double.NaN;
                    double lev = double.NaN, uev = double.NaN;

                    if ((lower.Length == 2) &&
                        Common.iAnalyzer.ICStringToDouble(lower[0], out lv) &&
                        Common.iAnalyzer.ICStringToDouble(lower[1], out lev) &&
                        (upper.Length == 2) &&
                        Common.iAnalyzer.ICStringToDouble(upper[0], out uv) &&
                        Common.iAnalyzer.ICStringToDouble(upper[1], out uev))
                    {
                        Data.DPSEX.RangeSetData item = new Data.DPSEX.RangeSetData();
                        // Each value is rebuilt as mantissa × 10^exponent, so 1.25E-3 gives 1.25 ×
                        // 10^-3 = 0.00125. The first field becomes KValue and the second BValue.
                        item.KValue = lv * Math.Pow(10, lev);
                        item.BValue = uv * Math.Pow(10, uev);

                        return new iResponse<Data.DPSEX.RangeSetData>(results, item);
                    }
                    error = iErrorCode.Fault3001;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Data.DPSEX.RangeSetData>(results, error);
        }

        /// <summary>
        /// 设置量程设置数据
        /// </summary>
        /// <param name="item">量程设置数据</param>
        /// <returns>设置响应</returns>
        public iResponse RS_SetKB(Data.DPSEX.RangeSetData item)
        {
            string text = "ORKB";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // The same decimal round trip as RS_SetRangeSettingData sends plain digits,
                // whereas RS_GetKB parses replies only in mantissa-E-exponent form.
                string kValue = decimal.Parse(item.KValue.ToString(), NumberStyles.Float).ToString();
                string bValue = decimal.Parse(item.BValue.ToString(), NumberStyles.Float).ToString();

                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { kValue, bValue });
                results.Add(result);

                #region 分析结果

                // The reply is read as a single field, and values[0] must contain OK.
                if (this.AnalyseResult(out values, out error, result, text, 4, 3, 1))
                {
                    if (values[0].Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取压力量程调整数据(处理后的数据，非双字节二进制数据)
        /// </summary>
        /// <returns>获取响应</returns>
        public iResponse<Common.RangeSettingData> RS_GetRangeSettingData()
        {
            string text = "ORANA";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;
                iResponse response;

                #region 压力

                PressureRange pRange = default(PressureRange);
                // The pressure part comes from the inherited GetPressureRange, and its response is
                // cast to iResponse<PressureRange> to take Result.
                response = GetPressureRange();
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse<Common.RangeSettingData>(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }
                else pRange = ((iResponse<PressureRange>)response).Result;

                #endregion

                if (result)
                {
                    iResult iresult = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                    results.Add(iresult);

                    #region 分析结果

                    // Two fields follow, the lower and then the upper voltage, built into a
                    // VoltageRange in volts. If either fails to parse, result is cleared and the
                    // attempt ends with Fault3001.
                    if (this.AnalyseResult(out values, out error, iresult, text, 5, 3, 2))
                    {
                        double lower= double.NaN;
                        if (!Common.iAnalyzer.ICStringToDouble(values[0], out lower)) result = false;
                        double upper= double.NaN;
                        if (!Common.iAnalyzer.ICStringToDouble(values[1], out upper)) result = false;

                        if (result) return new iResponse<Common.RangeSettingData>(results, new Common.RangeSettingData(pRange, new VoltageRange(lower, upper, VoltageUnit.V)));
                        error = iErrorCode.Fault3001;
                    }

                    #endregion
                }

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // A failure returns RangeSettingData.Empty as the value, alongside the last error.
            return new iResponse<Common.RangeSettingData>(results, error, Common.RangeSettingData.Empty);
        }

        /// <summary>
        /// 停止设备量程调整
        /// </summary>
        /// <param name="isSave">是否保存数据</param>
        /// <returns>停止响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse RS_Stop(bool isSave)
        {
            string valueYES = "OROK";
            string valueNO = "ORNO";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // A save sends OROK and a discard sends ORNO, neither with arguments.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, isSave ? valueYES : valueNO, new string[] { });
                results.Add(result);

                #region 分析结果

                // The reply is tested against OROK first and then against ORNO, so either form is
                // accepted whichever was sent. When both tests reject it, the error from the ORNO
                // test is the one kept.
                if (this.AnalyseResult(out value, out error, result, valueYES, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }
                else if (this.AnalyseResult(out value, out error, result, valueNO, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 停止设备量程调整并保存(先停止、再开始、最后退出保存)
        /// </summary>
        /// <returns>停止响应</returns>
        public iResponse RS_SafeStopAndSave()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;
                iResponse response;

                // The order is save-stop, start, discard-stop; a failure at any step sends the
                // next pass back to the save-stop.
                response = RS_Stop(true);
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }

                if (result)
                {
                    response = RS_Start();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result)
                {
                    response = RS_Stop(false);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result) return new iResponse(results);

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }


        #endregion

        #region 线性校正

        /// <summary>
        /// 是否有线性校正数据
        /// </summary>
        /// <returns>线性校正响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse LC_IsContainsLCData()
        {
            string text = "OLSUM";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                // OLSUM is read here as two fields, and only field 1 is examined; LC_GetAllData
                // takes field 0 as the point count.
                if (this.AnalyseResult(out values, out error, result, text, 5, 3, 2))
                {
                    // Any value other than 1 returns Fault3003 immediately, with no further
                    // attempts; only rejected replies are retried.
                    if (values[1] == "1") return new iResponse(results);
                    return new iResponse(results, iErrorCode.Fault3003);
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 开始设备线性校正动作
        /// </summary>
        /// <returns>开始响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse LC_Start()
        {
            string text = "OLS";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // OLS takes no arguments, and only a payload containing OK succeeds.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 设置线性校正点个数
        /// </summary>
        /// <param name="count">个数</param>
        /// <returns>设置响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse LC_SetCount(int count)
        {
            string text = "OLSUM";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            #region 验证参数

            // A count below 1 is refused with Fault4000 before anything is sent.
            if (count < 1) return new iResponse(results, iErrorCode.Fault4000);

            #endregion

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { count.ToString() });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取线性校正点个数
        /// </summary>
        /// <returns>获取响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<int> LC_GetCount()
        {
            string text = "OLSUM";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                // OLSUM is read here as a single field, unlike the two-field reads in
                // LC_IsContainsLCData and LC_GetAllData.
                if (this.AnalyseResult(out values, out error, result, text, 4, 3, 1))
                {
                    // GetIntValue gives -1 for text it cannot parse, so only a positive count
                    // succeeds and anything else yields Fault3001.
                    int count = Common.iAnalyzer.GetIntValue(values[0], -1);

                    if (count > 0) return new iResponse<int>(results, count);
                    error = iErrorCode.Fault3001;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<int>(results, error);
        }

        /// <summary>
        /// 设置线性校正点数据
        /// </summary>
        /// <param name="lcData">线性校正数据</param>
        /// <returns>设置响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse LC_SetOneData(Common.LinearCorrectionData lcData)
        {
            string text = "OLRAM";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            #region 验证参数

            // An empty LinearCorrectionData is refused with Fault4000 before anything is sent.
            if (lcData.IsEmpty()) return new iResponse(results, iErrorCode.Fault4000);

            #endregion

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // The command carries the index and both values passed through
                // FixedLengthRoundToString with 6. The unit held in LinearCorrectionData is not
                // sent.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[]{
                    lcData.Index.ToString(), 
                    Common.iAnalyzer.FixedLengthRoundToString(lcData.StandardValue,6),
                    Common.iAnalyzer.FixedLengthRoundToString(lcData.MeasureValue,6)
                });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取线性校正点数据
        /// </summary>
        /// <param name="index">序号</param>
        /// <returns>获取响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<Common.LinearCorrectionData> LC_GetOneData(int index)
        {
            string text = "OLRAM";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            #region 验证参数

            // Indices start at 1, so 0 or a negative index is refused.
            if (index < 1) return new iResponse<Common.LinearCorrectionData>(results, iErrorCode.Fault4000);

            #endregion

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { index.ToString() });
                results.Add(result);

                #region 分析结果

                // The four-field reply form is tried first: index, standard value, measured value
                // and unit. The echoed index must equal the requested one, or the attempt ends
                // with Fault3001.
                if (this.AnalyseResult(out values, out error, result, text, 7, 3, 4))
                {
                    int getIndex = Common.iAnalyzer.GetIntValue(values[0], -1);
                    if (getIndex == index)
                    {
                        double sd = double.NaN;
                        double md = double.NaN;
                        Unit ut = Unit.unknown;

                        // All three conversions must succeed, and the unit text is parsed with
                        // PressureUnit.TryParse.
                        if (Common.iAnalyzer.ICStringToDouble(values[1], out sd) &&
                            Common.iAnalyzer.ICStringToDouble(values[2], out md) &&
                            PressureUnit.TryParse(values[3], out ut))
                            return new iResponse<Common.LinearCorrectionData>(results, new Common.LinearCorrectionData(index, sd, md, ut));
                    }
                    error = iErrorCode.Fault3001;
                }
                else
                {
                    // When the four-field form is rejected, the two-field form is tried: each
                    // field is a number with its unit glued on. This second check overwrites
                    // error.
                    if (this.AnalyseResult(out values, out error, result, text, 5, 3, 2))
                    {
                        double sd = double.NaN;
                        double md = double.NaN;
                        Unit ut = Unit.unknown;
                        int lastR = 0;
                        // The scan runs backwards to the last digit. For 100.5kPa it stops at
                        // index 4, so the number is 100.5 and the suffix is kPa. A field with no
                        // digits leaves -1, which gives an empty number and a parse failure.
                        lastR = values[0].Length - 1;
                        for (; lastR >= 0; lastR--)
                        {
                            if (values[0][lastR] >= '0' && values[0][lastR] <= '9') break;
                        }
                        int endL = 0;
                        endL = values[1].Length - 1;
                        for (; endL >= 0; endL--)
                        {
                            if (values[1][endL] >= '0' && values[1][endL] <= '9') break;
                        }
                        string str1 = values[0].Substring(0, lastR + 1);
                        string str2 = values[0].Substring(lastR + 1);
                        string str3 = values[1].Substring(0, endL + 1);
                        string str4 = values[1].Substring(endL + 1);
                        // Both suffixes must agree because the result stores one unit for the
                        // pair. This form carries no index, so the requested index is used.
                        if (str2 == str4)
                        {
                            if (Common.iAnalyzer.ICStringToDouble(str1, out sd) &&
                                Common.iAnalyzer.ICStringToDouble(str3, out md) &&
                                PressureUnit.TryParse(str2, out ut))
                                return new iResponse<Common.LinearCorrectionData>(results, new Common.LinearCorrectionData(index, sd, md, ut));
                        }
                        error = iErrorCode.Fault3001;
                    }
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Common.LinearCorrectionData>(results, error);
        }

        /// <summary>
        /// 设置所有线性校正点数据
        /// </summary>
        /// <param name="lcDataList">所有线性校正点数据</param>
        /// <returns>设置响应</returns>
        public iResponse LC_SetAllData(List<Common.LinearCorrectionData> lcDataList)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            #region 检测数据

            // A null or empty list is refused with Fault4000, so LC_SetCount is never asked to
            // write zero.
            if ((lcDataList == null) || (lcDataList.Count == 0))
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            #endregion

            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;

                // A 300 ms pause comes before the count write and before each point write in every
                // pass.
                System.Threading.Thread.Sleep(300);
                // The count written is the list length, and the points then go out in list order.
                // Each point carries its own Index, which is not checked here against its position
                // in the list.
                iResponse response = LC_SetCount(lcDataList.Count);
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }

                #region 设置线性校正数据

                for (int j = 0; j < lcDataList.Count; j++)
                {
                    if (result)
                    {
                        System.Threading.Thread.Sleep(300);
                        response = LC_SetOneData(lcDataList[j]);
                        results.AddRange(response.Content);
                        if (!response.IsCorrect)
                        {
                            if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                            error = response.ErrorCode;
                            result = false;
                        }
                    }
                    else break;
                }

                #endregion

                // A failed point restarts the next pass from the count write, so all earlier
                // points are sent again. With 10 points and RetryCount 2 that is at most 3 passes
                // of 11 writes each, not counting the inner retries.
                if (result) return new iResponse(results);

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取所有线性校正点数据
        /// </summary>
        /// <returns>获取响应</returns>
        public iResponse<List<Common.LinearCorrectionData>> LC_GetAllData()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            List<Common.LinearCorrectionData> lcDataList = new List<Selbera.Comm.Data.Common.LinearCorrectionData>();

            #region 检索所有线性校正数据

            int count = 0;
            string text = "OLSUM";
            string[] values = new string[] { };
            // The count is accepted only when field 1 equals 1 and field 0 parses to a positive
            // number; the break then leaves the loop with count set.
            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out values, out error, result, text, 5, 3, 2))
                {
                    if (values[1] == "1")
                    {
                        count = Common.iAnalyzer.GetIntValue(values[0], -1);

                        if (count > 0) break;
                    }
                }

                #endregion

                // If the last attempt yields no count, the method returns Fault3003 with the empty
                // list, whatever error AnalyseResult set.
                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
                else return new iResponse<List<Common.LinearCorrectionData>>(results, iErrorCode.Fault3003, lcDataList);
            }

            // Points 1 to count are read once each. LC_GetOneData retries on its own, but a point
            // that still fails ends the method with its error, and the points already read are not
            // returned.
            for (int i = 1; i <= count; i++)
            {
                iResponse<Common.LinearCorrectionData> response = LC_GetOneData(i);
                results.AddRange(response.Content);

                if (response.IsCorrect)
                {
                    lcDataList.Add(((iResponse<Common.LinearCorrectionData>)response).Result);
                }
                else
                {
                    return new iResponse<List<Common.LinearCorrectionData>>(results, response.ErrorCode);
                }
            }

            #endregion

            return new iResponse<List<Common.LinearCorrectionData>>(results, lcDataList);
        }

        /// <summary>
        /// 停止设备线性校正动作
        /// </summary>
        /// <param name="isSave">是否保存数据</param>
        /// <returns>停止响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse LC_Stop(bool isSave)
        {
            string text = "OLE";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();
            
            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;
                #region 保存数据

                if (result)
                {
                    // OLE is sent with no arguments.
                    iResult iresult = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { });
                    results.Add(iresult);

                    #region 分析结果

                    if (this.AnalyseResult(out value, out error, iresult, text, 4, 3))
                    {
                        // A payload containing OK succeeds, and a rejected reply whose error code
                        // is 1001 is also treated as success.
                        if (value.Contains("OK")) return new iResponse(results);
                        error = iErrorCode.Fault3002;
                    }
                    else if (error.Code == "1001")
                    {
                        return new iResponse(results);
                    }
                    #endregion
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 停止设备线性校正并保存(先停止、再开始、最后退出保存)
        /// </summary>
        /// <returns>停止响应</returns>
        public iResponse LC_SafeStopAndSave()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;
                iResponse response;

                // The order is save-stop, start, discard-stop, the same sequence
                // RS_SafeStopAndSave uses for range adjustment.
                response = LC_Stop(true);
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }

                if (result)
                {
                    response = LC_Start();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result)
                {
                    response = LC_Stop(false);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result) return new iResponse(results);

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }
        

        /// <summary>
        /// 停止设备线性校正
        /// </summary>
        /// <returns>停止响应</returns>
        public iResponse LC_Stop()
        {
            string text = "OLE";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // Same exchange as LC_Stop(bool): OLE with no arguments, where an OK payload or
                // error code 1001 counts as success.
                iResult iresult = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { });
                results.Add(iresult);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, iresult, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }
                else if (error.Code == "1001")
                {
                    return new iResponse(results);
                }
                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        #endregion

        #region 退出线性校准模式

        /// <summary>
        /// 退出线性校准模式
        /// </summary>
        /// <returns>退出线性校准模式响应</returns>
        public iResponse ExitCorrectLinear()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string text = "OLSAV";
            for (int i = 0; i <= this.RetryCount; i++)
            {
                // OLSAV is sent with the single argument 0.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { "0" });
                results.Add(result);

                string value = string.Empty;
                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    // This check is stricter than the other setters: the trimmed payload must
                    // equal OK exactly, not merely contain it.
                    if (value.Trim() == "OK") return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        #endregion

        #region 多温校准

        /// <summary>
        /// 开始设备多温校准动作
        /// </summary>
        /// <returns>开始响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse MT_Start()
        {
            string text = "OPOYS";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // OPOYS takes no arguments, and only a payload containing OK succeeds.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 安全开始设备多温校准动作
        /// </summary>
        /// <returns>开始响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse MT_SafeStart()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // A discard-stop is tried first, and its failure is ignored unless it is
                // Fault0000. Only MT_Start decides success, and its error is the one reported.
                iResponse response = this.MT_Stop(false);
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                }

                response = this.MT_Start();
                results.AddRange(response.Content);
                if (response.IsCorrect) return new iResponse(results);
                error = response.ErrorCode;

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 设置压力阶数、温度阶数
        /// </summary>
        /// <param name="pPow">压力阶数</param>
        /// <param name="tPow">温度阶数</param>
        /// <returns>设置响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse MT_SetMTOrder(int pPow, int tPow)
        {
            string text = "OPOYPRA";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            #region 验证参数

            // Orders below 1 are refused with Fault4000, the same rule
            // MT_ResumeMultiTemperatureCalData applies.
            if ((pPow < 1) || (tPow < 1)) return new iResponse(results, iErrorCode.Fault4000);

            #endregion
            for (int i = 0; i <= this.RetryCount; i++)
            {
                // Both orders go in one OPOYPRA write, pressure first, matching the fields that
                // MT_GetPressurePow (0) and MT_GetTemperaturePow (1) read back.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { pPow.ToString(), tPow.ToString() });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取压力阶数
        /// </summary>
        /// <returns>获取响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<int> MT_GetPressurePow()
        {
            string text = "OPOYPRA";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out values, out error, result, text, 5, 3, 2))
                {
                    int pow = -1;
                    // The value comes from int.TryParse of field 0 and is not range-checked, so 0
                    // or a negative order would be returned as it is.
                    if (int.TryParse(values[0], out pow)) return new iResponse<int>(results, pow);
                    error = iErrorCode.Fault3001;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<int>(results, error);
        }

        /// <summary>
        /// 获取温度阶数
        /// </summary>
        /// <returns>获取响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<int> MT_GetTemperaturePow()
        {
            string text = "OPOYPRA";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out values, out error, result, text, 5, 3, 2))
                {
                    int pow = -1;
                    // The same OPOYPRA read as MT_GetPressurePow, but taking field 1.
                    if (int.TryParse(values[1], out pow)) return new iResponse<int>(results, pow);
                    error = iErrorCode.Fault3001;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<int>(results, error);
        }

        /// <summary>
        /// 设置某一部分系数系数
        /// </summary>
        /// <param name="firstIndex">系数矩阵起始序号(序号从包含序号开始)</param>
        /// <param name="count">个数(最大支持6个)</param>
        /// <param name="coe1">系数矩阵(16字节)</param>
        /// <param name="coe2">系数矩阵(16字节)</param>
        /// <param name="coe3">系数矩阵(16字节)</param>
        /// <returns>设置响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse MT_SetMTOneMatrixData(int firstIndex, int count,
            string coe1, string coe2, string coe3)
        {
            string text = "OPOYCOE";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            #region 验证参数

            // firstIndex is 1-based, and count must be at least 1.
            if ((firstIndex < 1) || (count < 1)) return new iResponse(results, iErrorCode.Fault4000);
            // coe1 is required and must be 8 or 16 characters long (1 + 7 or 1 × 2 + 14), which is
            // one or two 8-character coefficients joined together.
            if ((string.IsNullOrEmpty(coe1) == true) || ((coe1.Length != 1 + 7) && (coe1.Length != 1 * 2 + 14))) return new iResponse(results, iErrorCode.Fault4000);
            // coe2 and coe3 may be null or empty; when present they follow the same 8-or-16 rule.
            // count is not checked against how many coefficients the strings hold.
            if (((string.IsNullOrEmpty(coe2) == false) && (coe2.Length != 1 + 7) && (coe2.Length != 1 * 2 + 14)) ||
                ((string.IsNullOrEmpty(coe3) == false) && (coe3.Length != 1 + 7) && (coe3.Length != 1 * 2 + 14))) return new iResponse(results, iErrorCode.Fault4000);

            #endregion

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // Empty strings are still passed as arguments, so the command always carries five
                // arguments.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text, new string[] { firstIndex.ToString(), count.ToString(), coe1, coe2, coe3 });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取某一部分系数系数
        /// </summary>
        /// <param name="firstIndex">系数矩阵起始序号(序号从包含序号开始)</param>
        /// <param name="count">个数(最大支持6个)</param>
        /// <returns>获取响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<string[]> MT_GetMTOneMatrixData(int firstIndex, int count)
        {
            string text = "OPOYCOE";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            #region 验证参数

            if ((firstIndex < 1) || (count < 1)) return new iResponse<string[]>(results, iErrorCode.Fault4000);

            #endregion

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { firstIndex.ToString(), count.ToString() });
                results.Add(result);
                List<String> cons = new List<string>();
                #region 分析结果

                // Fields 2 to 4 hold the coefficient text, and fields 0 and 1 are not checked
                // against firstIndex or count.
                if (this.AnalyseResult(out values, out error, result, text, 8, 3, 5))
                {
                    // A field longer than 8 characters is split into its first 8 and the rest, so
                    // a 16-character field yields two coefficients. A field of 2 to 8 characters
                    // is kept whole, and one of 0 or 1 characters is skipped.
                    if (values[2].Length > 8)
                    {
                        cons.Add(values[2].Substring(0, 8));
                        cons.Add(values[2].Substring(8));
                    }
                    else if (values[2].Length > 1)
                    {
                        cons.Add(values[2]);
                    }

                    if (values[3].Length > 8)
                    {
                        cons.Add(values[3].Substring(0, 8));
                        cons.Add(values[3].Substring(8));
                    }
                    else if (values[3].Length > 1)
                    {
                        cons.Add(values[3]);
                    }

                    if (values[4].Length > 8)
                    {
                        cons.Add(values[4].Substring(0, 8));
                        cons.Add(values[4].Substring(8));
                    }
                    else if (values[4].Length > 1)
                    {
                        cons.Add(values[4]);
                    }

                    // The number of strings returned depends on the reply, not on count.
                    return new iResponse<string[]>(results, cons.ToArray());
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string[]>(results, error);
        }

        /// <summary>
        /// 设置多温校准系数矩阵
        /// </summary>
        /// <param name="coeArray">系数矩阵数据</param>
        /// <returns>设置响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse MT_SetMatrixData(string[] coeArray)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            #region 验证参数

            if ((coeArray == null) || (coeArray.Length == 0)) return new iResponse(results, iErrorCode.Fault4000);

            #endregion

            // count is a failure counter shared by the whole matrix, not one per chunk, so after
            // RetryCount + 1 failed chunk writes in total the loop gives up.
            int count = 0;
            bool result = true;
            for (int i = 0; i < coeArray.Length; )
            {
                iResponse response;
                #region 分析处理
                // Each command carries up to six coefficients, packed two per argument. With 8
                // coefficients, i = 0 sends indices 1–6 as c0+c1, c2+c3 and c4+c5. At i = 6 only i
                // + 1 < 8 holds, so index 7 goes out with count 2 as c6+c7 and two empty
                // arguments. Each element must be 8 characters long to pass
                // MT_SetMTOneMatrixData's length check.
                if (i + 5 < coeArray.Length)
                    response = MT_SetMTOneMatrixData(i + 1, 6,
                        coeArray[i] + coeArray[i + 1],
                        coeArray[i + 2] + coeArray[i + 3],
                        coeArray[i + 4] + coeArray[i + 5]);
                else if (i + 4 < coeArray.Length)
                    response = MT_SetMTOneMatrixData(i + 1, 5,
                        coeArray[i] + coeArray[i + 1],
                        coeArray[i + 2] + coeArray[i + 3],
                        coeArray[i + 4]);
                else if (i + 3 < coeArray.Length)
                    response = MT_SetMTOneMatrixData(i + 1, 4,
                        coeArray[i] + coeArray[i + 1],
                        coeArray[i + 2] + coeArray[i + 3],
                        "");
                else if (i + 2 < coeArray.Length)
                    response = MT_SetMTOneMatrixData(i + 1, 3,
                        coeArray[i] + coeArray[i + 1],
                        coeArray[i + 2],
                        "");
                else if (i + 1 < coeArray.Length)
                    response = MT_SetMTOneMatrixData(i + 1, 2,
                        coeArray[i] + coeArray[i + 1],
                        "",
                        "");
                else response = MT_SetMTOneMatrixData(i + 1, 1,
                    coeArray[i],
                    "",
                    "");
                results.AddRange(response.Content);

                if (response.IsCorrect)
                {
                    result = true;
                    // i moves on by 6 even after a shorter final chunk, which simply ends the
                    // loop.
                    i += 6;
                }
                else
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    // After a failure i stays where it is, so the same chunk is sent again after
                    // the sleep.
                    result = false;

                    count++;
                    if (count > this.RetryCount) break;
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
                #endregion
            }

            // A normal exit means every chunk succeeded. A break leaves result false, and the last
            // chunk error is reported.
            if (result) return new iResponse(results);

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取校准系数矩阵
        /// </summary>
        /// <param name="count">元素个数</param>
        /// <returns>获取响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<string[]> MT_GetMatrixData(int count)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            #region 验证参数

            // A count of 0 skips the loop and returns an empty array as success; only negative
            // counts are refused.
            if (count < 0) return new iResponse<string[]>(results, iErrorCode.Fault4000);

            #endregion
            List<String> cons = new List<string>();
            // retryCount is shared by all chunks, as in MT_SetMatrixData, so earlier failures use
            // up the budget for later chunks.
            int retryCount = 0;
            bool result = true;
            for (int i = 0; i < count; )
            {
                while (true)
                {
                    iResponse<string[]> response;
                    #region 分析处理
                    // The reads use the same six-per-command chunking; a count of 12 reads indices
                    // 1–6 and then 7–12.
                    if (i + 5 < count)
                        response = MT_GetMTOneMatrixData(i + 1, 6);
                    else if (i + 4 < count)
                        response = MT_GetMTOneMatrixData(i + 1, 5);
                    else if (i + 3 < count)
                        response = MT_GetMTOneMatrixData(i + 1, 4);
                    else if (i + 2 < count)
                        response = MT_GetMTOneMatrixData(i + 1, 3);
                    else if (i + 1 < count)
                        response = MT_GetMTOneMatrixData(i + 1, 2);
                    else response = MT_GetMTOneMatrixData(i + 1, 1);

                    results.AddRange(response.Content);

                    if (response.IsCorrect)
                    {
                        // The strings are appended in reply order. Because MT_GetMTOneMatrixData
                        // may return more or fewer than requested, the total length can differ
                        // from count.
                        cons.AddRange(response.Result);
                        result = true;
                        i += 6;
                        break;
                    }
                    else
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse<string[]>(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                        retryCount++;
                        // Once the shared budget is used up, the inner loop exits with result
                        // false and the outer loop breaks as well.
                        if (retryCount > this.RetryCount) break;
                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                    #endregion
                }

                if (!result) break;
            }

            if (result) return new iResponse<string[]>(results, cons.ToArray());

            // On failure the coefficients gathered so far are still returned together with the
            // error.
            return new iResponse<string[]>(results, error, cons.ToArray());
        }

        /// <summary>
        /// 停止设备多温校准动作
        /// </summary>
        /// <param name="isSave">是否保存数据</param>
        /// <returns>停止响应</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse MT_Stop(bool isSave)
        {
            string text = "OPOYOK";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // The save flag is appended as :1 or :0, but the reply is checked against the bare
                // OPOYOK text.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text + (isSave ? ":1" : ":0"), new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 停止设备多温校准并保存(先停止、再开始、最后退出保存)
        /// </summary>
        /// <returns>停止响应</returns>
        public iResponse MT_SafeStopAndSave()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                bool result = true;
                iResponse response;

                // The order is save-stop, start, discard-stop; a failure at any step sends the
                // next pass back to the save-stop.
                response = MT_Stop(true);
                results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                    error = response.ErrorCode;
                    result = false;
                }

                if (result)
                {
                    response = MT_Start();
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result)
                {
                    response = MT_Stop(false);
                    results.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, response.ErrorCode);
                        error = response.ErrorCode;
                        result = false;
                    }
                }

                if (result)
                {
                    return new iResponse(results);
                }

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 取消设备多温校准动作
        /// </summary>
        /// <returns>取消响应</returns>
        public iResponse MT_Cancel()
        {
            string text = "OPOYCL";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // :0 is always appended, and the reply is checked against the bare OPOYCL text.
                iResult result = this.Execute(ProtocolConst.RWMark.SET, text + ":0", new string[] { });
                results.Add(result);

                #region 分析结果

                if (this.AnalyseResult(out value, out error, result, text, 4, 3))
                {
                    if (value.Contains("OK")) return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, error);
        }

        /// <summary>
        /// 获取多温校准系数矩阵是否有效
        /// </summary>
        /// <returns>获取响应(0、1)</returns>
        /// <exception cref="Selbera.Comm.Commander.Ex.ExecuteException"></exception>
        public iResponse<int> MT_GetFitCoefficientIsEfficient()
        {
            string text = "OPOYSAT";
            List<iResult> results = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode error = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                iResult result = this.Execute(ProtocolConst.RWMark.READ, text, new string[] { });
                results.Add(result);

                #region 分析结果

                // The reply is read as one field. GetIntValue gives -1 for text it cannot parse,
                // so only 0 or 1 is returned and anything else is Fault3001.
                if (this.AnalyseResult(out values, out error, result, text, 4, 3, 1))
                {
                    int pow = Common.iAnalyzer.GetIntValue(values[0], -1);

                    if ((pow == 0)|| (pow == 1)) return new iResponse<int>(results, pow);
                    error = iErrorCode.Fault3001;
                }
                else
                {
                    // A rejected reply's code is mapped through GetDeviceErrorCode, the same
                    // handling as the range pressure setters.
                    error = GetDeviceErrorCode(error.Code);
                }

                #endregion

                if (i < this.RetryCount) System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<int>(results, error);
        }

        #endregion
    }
}
