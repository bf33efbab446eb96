/*
 * Sends maintenance, clock, MCU-parameter, calibration and range commands to the device and turns
 * each reply into an iResponse. Every public method here follows the same pattern: build a
 * command, send it with Execute as a read or a write, parse the reply with AnalyseResult, and
 * retry up to RetryCount extra times with a RetryTimeSpan pause between attempts. Each attempt's
 * iResult goes into a list that is returned whether the call succeeds or fails. Writes count as
 * successful only when the parsed reply contains "OK"; reads check field counts, echoed indexes,
 * numbers and units instead. PCal_SetAllCal and ChangeToNewPressureRange chain other calls into
 * ordered sequences and retry the whole sequence as a unit.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;
using RWMark = Selbera.Comm.Commander.ConST.RWMark;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.DPSEX;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;
using System.Threading;

namespace Selbera.Comm.Devices
{
    public partial class DPSEXBase : ConSTBaseDevice
        ,IPressureCalDataResumable
        ,IVersionReadable
        ,IVersionStringReadable
        ,ISerialNumberModifiable
        ,IManufactureDateModifiable
        ,IContinuousUploadable
        ,IResettable
        ,IPressureMeasurementReadable
        ,IPressureRangeReadable
        ,IPressureRangeDetailedInfoReadable, IPressureUnitModifiable, IPressureZeroable
        ,IPressureWorkModeChangable
        ,IPressureCalibratable
        ,IPressureRangeChangable
        ,ITemperatureMeasureValueReadable
        ,IPressureTypeModifiable
    {

        /// <summary>
        /// 删机密
        /// </summary>
        /// <returns></returns>
        public iResponse DeleteVerification()
        {
            // Collects the raw iResult of every attempt; both the success and the failure return
            // hand back the whole list, so a caller also sees the failed tries that came before a
            // success.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "ODELA";
            #region 校验发送

            // sendRetry counts failed attempts. With RetryCount = 2 the loop sends at most three
            // times: after the third failure sendRetry becomes 3, 3 > 2, and the loop breaks
            // without sleeping again.
            int sendRetry = 0;
            do
            {
                #region 发送指令
                // Each pass sends a fresh write with the single argument "1"; only the growing
                // result list carries over from earlier attempts.
                iResult result = Execute(RWMark.Write, command, "1");
                resultList.Add(result);

                #endregion

                #region 解析指令
                string[] retComposite = { };
                // AnalyseResult reports through its out parameters; when it returns false, the out
                // errorCode carries the code that GetDeviceErrorCode translates below.
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    // Contains is a substring test, so any first field that includes "OK" counts
                    // as success. A reply that parses but lacks it is treated as a rejected write
                    // (Fault3002) and retried.
                    if (retComposite[0].Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    // Maps the code AnalyseResult reported into the device-level error; whichever
                    // error the last attempt produced is the one returned after the loop.
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                // The pause happens only between attempts, never after the final failure, so the
                // added waiting is at most RetryCount × RetryTimeSpan.
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            // Reached only when every attempt failed; errorCode holds the error of the last
            // attempt.
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 删机密命令
        /// </summary>
        /// <returns></returns>
        public iResponse WipeCommand()
        {
            // Same send, parse and retry scheme as DeleteVerification, with command ERAS and a
            // fixed argument string that is passed unchanged on every attempt.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "ERAS";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                iResult result = Execute(RWMark.Write, command, "211273");
                resultList.Add(result);

                #endregion

                #region 解析指令
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite[0].Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 扩展删机密命令
        /// </summary>
        /// <returns></returns>
        public iResponse WipeExtCommand()
        {
            // Identical to WipeCommand except for the command name EXTERAS; both methods send the
            // same fixed argument literal.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "EXTERAS";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                iResult result = Execute(RWMark.Write, command, "211273");
                resultList.Add(result);

                #endregion

                #region 解析指令
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite[0].Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 获取RTC
        /// </summary>
        /// <returns></returns>
        public iResponse<RTCData> GetRTC()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "RTC";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                // Read with no argument; the two fields of the reply become the RTCData.
                iResult result = Execute(RWMark.Read, command);
                resultList.Add(result);

                #endregion

                #region 解析指令
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command,5,3,2))
                {
                    // Only a reply that splits into exactly two fields is accepted; AnalyseResult
                    // here gets a different set of numbers than the write commands pass it.
                    if (retComposite.Length == 2)
                    {
                        // The two fields are passed to RTCData as strings in reply order, first
                        // field then second, without any checking of their content here.
                        RTCData rtc = new RTCData(
                                   retComposite[0],
                                   retComposite[1]
                                    );
                        return new iResponse<RTCData>(resultList, rtc);
                    }
                    else
                    {
                        // A parsed reply with the wrong field count, such as three fields, becomes
                        // Fault2011 and is retried like any other failure.
                        errorCode = iErrorCode.Fault2011;
                    }
                    
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse<RTCData>(resultList, errorCode);
        }

        /// <summary>
        /// 设置RTC
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public  iResponse SetRTC(RTCData item)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "RTC";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                // Joins the two parts with a colon, so YTD "A" and HMS "B" are sent as the single
                // argument "A:B". Neither part is validated here, and a null item throws before
                // anything is sent.
                iResult result = Execute(RWMark.Write, command, string.Format("{0}:{1}", item.YTD,item.HMS ));
                resultList.Add(result);

                #endregion

                #region 解析指令
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite[0].Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 软复位
        /// </summary>
        /// <returns></returns>
        public iResponse SoftReset()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "ORPP";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                // Write with no argument. If the device acts on it but the OK reply is not
                // recognised, the retry sends the same command again.
                iResult result = Execute(RWMark.Write, command);
                resultList.Add(result);

                #endregion

                #region 解析指令
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite[0].Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion


            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 获取MCU参数
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetMCUParamter()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "MCULPM";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                // Unlike the write methods, this read does not look for OK: once AnalyseResult
                // succeeds, the first field is returned as-is, with no further parsing.
                iResult result = Execute(RWMark.Read, command);
                resultList.Add(result);

                #endregion

                #region 解析指令
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    return new iResponse<string>(resultList, retComposite[0]);
                }
                errorCode = GetDeviceErrorCode(errorCode.Code);

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse<string>(resultList, errorCode);
        }


        /// <summary>
        /// 设置MCU参数
        /// </summary>
        /// <returns></returns>
        public iResponse SetMCUParamter(bool isSet)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "MCULPM";
            // true is sent as "1" and false as "0"; the reply must still contain OK for the write
            // to count.
            string setPrramter = isSet ? "1" : "0";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                iResult result = Execute(RWMark.Write, command, setPrramter);
                resultList.Add(result);

                #endregion

                #region 解析指令
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite[0].Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion


            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 校准一个点
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse PCal_SetOneCal(PressureCalData calData)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "OFRAM";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                // Builds one argument "index:standard:measure". The index is the CalItem enum
                // value plus one, so value 0 is sent as 1, and both pressures are converted to kPa
                // first, so a 1 bar standard goes out as the IC-string form of 100.
                iResult result = Execute(RWMark.Write, command,
                                    new string[] { string.Format("{0}:{1}:{2}",
                                        (int)calData.CalItem + 1,
                                        DataConverter.DoubleToICString(calData.Standard.ToUnit(PressureUnit.kPa).Value), 
                                        DataConverter.DoubleToICString(calData.Measure.ToUnit(PressureUnit.kPa).Value)) });
                resultList.Add(result);

                #endregion

                #region 解析指令
                // This method uses the AnalyseResult overload with a single string out value, and
                // the OK check runs on that string instead of on a first array field.
                string retComposite = string.Empty;
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse(resultList, errorCode);
        }


        /// <summary>
        /// 批量发送校准点
        /// </summary>
        /// <param name="calDataList"></param>
        /// <returns></returns>
        public override iResponse PCal_SetAllCal(List<PressureCalData> calDataList)
        {
            // One list gathers the results of every sub-call across all passes, so a retried
            // sequence appends to the earlier results rather than replacing them.
            List<iResult> resultListAll = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            #region 校验发送

            // Retries apply to the whole sequence: a failure anywhere restarts from PCal_Start.
            // Because PCal_SetOneCal runs its own retry loop, a single point can be sent up to
            // (RetryCount + 1)² times, for example 9 times with RetryCount = 2.
            int sendRetry = 0;
            do
            {
                bool isSuccess = true;

                #region 校准模式

                // Each step of the sequence is preceded by a 300 ms pause.
                Thread.Sleep(300);
                iResponse response = PCal_Start();
                resultListAll.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    // A sub-call that fails with Fault0000 ends the method at once, without retry,
                    // and returns that code. Any other failure is mapped through
                    // GetDeviceErrorCode and marks the pass as failed.
                    if (response.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultListAll, response.ErrorCode);
                    errorCode = GetDeviceErrorCode(response.ErrorCode.Code);
                    isSuccess = false;
                }

                #endregion

                // If PCal_Start failed, no points are written and the stop step is skipped as
                // well; the pass goes straight to the retry counter.
                if (isSuccess)
                {
                    #region 写入校准点

                    // An empty list skips the writing step, so the pass still runs PCal_Start and
                    // PCal_Stop(true) and can return success.
                    if (calDataList.Count > 0)
                    {
                        // A failed point does not end the loop: the remaining points are still
                        // sent, and errorCode keeps the mapped error of the last point that
                        // failed.
                        foreach (PressureCalData item in calDataList)
                        {
                            Thread.Sleep(300);
                            // Each point is rebuilt from its CalItem, StandardValue, MeasureValue
                            // and Unit before it is sent, and PCal_SetOneCal then converts the
                            // pressures to kPa.
                            response = PCal_SetOneCal(new PressureCalData(item.CalItem, item.StandardValue, item.MeasureValue, item.Unit));
                            resultListAll.AddRange(response.Content);
                            if (!response.IsCorrect)
                            {
                                if (response.ErrorCode == iErrorCode.Fault0000)
                                    return new iResponse(resultListAll, response.ErrorCode);
                                errorCode = GetDeviceErrorCode(response.ErrorCode.Code);
                                isSuccess = false;
                            }
                        }
                    }

                    #endregion
                }
                // PCal_Stop(true) runs only when the start step and every point succeeded in this
                // pass.
                if (isSuccess)
                {
                    #region 退出校准模式

                    Thread.Sleep(300);
                    response = PCal_Stop(true);
                    resultListAll.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(resultListAll, response.ErrorCode);
                        errorCode = GetDeviceErrorCode(response.ErrorCode.Code);
                        isSuccess = false;
                    }

                    #endregion
                }
                if (isSuccess)
                {
                    // A 1000 ms pause follows a successful stop before the method returns.
                    Thread.Sleep(1000);
                    return new iResponse(resultListAll);
                }

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);

            #endregion
            // errorCode is the mapped error from the last failing step of the final pass.
            return new iResponse(resultListAll, errorCode);
        }


        /// <summary>
        /// 设置出厂日期
        /// </summary>
        /// <param name="dateStr"></param>
        /// <returns></returns>
        public  iResponse PCal_SetFactoryDate(string dateStr)
        {
            string command = "OFDCAL";
            List<iResult> resultListAll = new List<iResult>();
            string retComposite = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            DateTime dateTime = DateTime.Now;
            // dateStr must parse as a DateTime under the current culture. Otherwise Fault4000 is
            // returned with an empty result list and nothing is sent. The parsed value serves only
            // as this check: the text sent is dateStr exactly as given.
            if (!DateTime.TryParse(dateStr, out dateTime))
            {
                return new iResponse(resultListAll, iErrorCode.Fault4000);
            }
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送出厂校准结果

                iResult result = Execute(RWMark.Write, command, dateStr);
                resultListAll.Add(result);
                // When AnalyseResult fails, errorCode stays as AnalyseResult set it and is not
                // passed through GetDeviceErrorCode, unlike most methods in this class.
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite.Contains("OK"))
                    {
                        return new iResponse(resultListAll);
                    }
                    errorCode = iErrorCode.Fault3002;
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);

            #endregion
            return new iResponse(resultListAll, errorCode);
        }

        /// <summary>
        /// 用户进入校准模式
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_UserStart()
        {
            string command = "OCS";
            List<iResult> resultList = new List<iResult>();
            string retComposite = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                // Sends OCS with no argument; only a reply containing OK ends the loop early.
                iResult result = Execute(RWMark.Write, command);
                resultList.Add(result);

                #endregion

                #region 解析指令
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the device's measurement for one calibration item at a given standard pressure.
        /// The standard is sent in kPa. The reply must carry OK in its first field, a number in the
        /// second and a pressure unit in the third, and the result keeps the unit the device
        /// reported rather than converting it to kPa.
        /// </summary>
        public iResponse<DPS_EXPressureData> PCal_GetUserThreePoint(PressureCalItem type, Pressure standard)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // This initial value is replaced by the switch on every path, because the default
            // branch also assigns MCPAZ.
            string command = "MCPAZ";
            // M and F choose their own read commands. Every other calibration item, including
            // Z, uses the default command set above.
            switch (type)
            {
                case PressureCalItem.M:
                    command = "MCPAM";
                    break;
                case PressureCalItem.F:
                    command = "MCPAF";
                    break;
                default:
                    command = "MCPAZ";
                    break;

            }
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送读取指令

                // A read that still carries an argument: the standard converted to kPa, so 2 bar
                // is sent as the IC-string form of 200.
                iResult result = Execute(RWMark.Read, command, DataConverter.DoubleToICString(standard.ToUnit(PressureUnit.kPa).Value));
                resultList.Add(result);

                #endregion
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 6,3,3))
                {
                    // If the first field lacks OK, errorCode is left as AnalyseResult set it and
                    // the attempt is retried.
                    if (retComposite[0].Contains("OK"))
                    {
                        string measure=retComposite[1];
                        string unitString=retComposite[2];
                        double mVaule=double.NaN;
                        // An unrecognised unit string yields PressureUnit.unknown, and the check
                        // below treats that the same way as a number that cannot be parsed.
                        Unit unit = PressureUnit.Parse(unitString);
                        if ( iAnalyzer.ICStringToDouble(measure, out mVaule) && unit != PressureUnit.unknown)
                        {
                            DPS_EXPressureData zmeasure = new DPS_EXPressureData(mVaule, unit);
                            return new iResponse<DPS_EXPressureData>(resultList, zmeasure);
                        }
                        else
                        {
                            // A reply with OK but a bad number or an unknown unit gives Fault3001.
                            errorCode = iErrorCode.Fault3001;
                        }
                    }

                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse<DPS_EXPressureData>(resultList, errorCode);
        }


        /// <summary>
        /// 校准完成，保存校准点
        /// </summary>
        /// <returns></returns>
        public  iResponse PCal_UserSave()
        {
            string command = "OCOK";
            List<iResult> resultList = new List<iResult>();
            string retComposite = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            
            #region 校验发送

            int sendRetry = 0;
            do
            {
                

                #region 发送指令
                iResult result = Execute(RWMark.Write, command);
                resultList.Add(result);
                // Same OK check and error mapping as PCal_UserStart, with OCOK sent without an
                // argument.
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);

            #endregion
            return new iResponse(resultList, errorCode);
        }


        /// <summary>
        /// Sends OCNO with no argument, using the same OK check, error mapping and retry loop as
        /// PCal_UserSave.
        /// </summary>
        public iResponse PCal_UserCancel()
        {
            string command = "OCNO";
            List<iResult> resultList = new List<iResult>();
            string retComposite = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                iResult result = Execute(RWMark.Write, command);
                resultList.Add(result);
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);

            #endregion
            return new iResponse(resultList, errorCode);
        }


        /// <summary>
        /// 获取校准结果
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public iResponse<PressureCalData> PCal_GetUserPoint(PressureCalItem item)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "OCRAM";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送读取指令

                // Requests the item index plus one, the same numbering that PCal_SetUserPoint
                // writes, so enum value 2 is requested as "3".
                iResult result = Execute(RWMark.Read, command, string.Format("{0}", (int)item + 1 ));
                resultList.Add(result);

                #endregion
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 7,3,4))
                {
                    // The reply must echo the requested index in its first field. For item value
                    // 2, anything other than "3" is rejected as Fault3001, so a reply for a
                    // different point is not returned as this one.
                    if (retComposite[0] == string.Format("{0}", (int)item + 1))
                    {
                        double standard = double.NaN;
                        double measure = double.NaN;
                        Unit unit = Unit.unknown;
                        // All three fields must parse: standard and measure as numbers, and the
                        // fourth field as a pressure unit. The values keep the reported unit and
                        // are not converted to kPa.
                        if (iAnalyzer.ICStringToDouble(retComposite[1], out standard) &&
                            iAnalyzer.ICStringToDouble(retComposite[2], out measure) &&
                            PressureUnit.TryParse(retComposite[3], out unit))
                            return new iResponse<PressureCalData>(resultList, new PressureCalData(item, standard, measure, unit));
                            
                    }
                    // Reached on an index mismatch or any parse failure; a valid reply returns
                    // inside the if and never gets here.
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse<PressureCalData>(resultList, errorCode);
        }
        /// <summary>
        /// 写入校准点
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse PCal_SetUserPoint(PressureCalData calData)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "OCRAM";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                // Same argument format as PCal_SetOneCal (index plus one, then standard and
                // measure in kPa), but sent with OCRAM, the command PCal_GetUserPoint reads back.
                iResult result = Execute(RWMark.Write, command,
                                    new string[] { string.Format("{0}:{1}:{2}",
                                        (int)calData.CalItem + 1,
                                        DataConverter.DoubleToICString(calData.Standard.ToUnit(PressureUnit.kPa).Value), 
                                        DataConverter.DoubleToICString(calData.Measure.ToUnit(PressureUnit.kPa).Value)) });
                resultList.Add(result);

                #endregion

                #region 解析指令
                string retComposite = string.Empty;
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 获取用户校准日期
        /// </summary>
        /// <returns></returns>
        public iResponse<string> PCal_GetUserDate()
        {
            string command = "ODCAL";
            List<iResult> resultList = new List<iResult>();
            string[] retComposite = new string[] {};
            iErrorCode errorCode = new iErrorCode();

            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送指令
                iResult result = Execute(RWMark.Read, command);
                resultList.Add(result);

                #endregion

                #region 解析指令
                // The first parsed field is returned as the date string without any date parsing,
                // so its format is whatever the device sends.
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4,3,1))
                {
                    return new iResponse<string>(resultList, retComposite[0]);
                }
                errorCode = GetDeviceErrorCode(errorCode.Code);
                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse<string>(resultList, errorCode);
        }
        /// <summary>
        /// 设置用户校准日期
        /// </summary>
        /// <param name="dateStr"></param>
        /// <returns></returns>
        public iResponse PCal_SetUserDate(string dateStr)
        {
            string command = "ODCAL";
            List<iResult> resultListAll = new List<iResult>();
            string retComposite = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            DateTime dateTime = DateTime.Now;
            // Same pre-check as PCal_SetFactoryDate: a string that DateTime.TryParse rejects
            // returns Fault4000 before any send. Otherwise dateStr is sent unchanged with ODCAL,
            // the command PCal_GetUserDate reads.
            if (!DateTime.TryParse(dateStr, out dateTime))
            {
                return new iResponse(resultListAll, iErrorCode.Fault4000);
            }
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送校准日期

                iResult result = Execute(RWMark.Write, command, dateStr);
                resultListAll.Add(result);
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite.Contains("OK"))
                    {
                        return new iResponse(resultListAll);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    // Unlike PCal_SetFactoryDate, parse failures here are mapped through
                    // GetDeviceErrorCode.
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);

            #endregion
            return new iResponse(resultListAll, errorCode);
        }

       


        /// <summary>
        /// 恢复出厂校准
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_UserReset()
        {
            string command = "OFALT";
            List<iResult> resultList = new List<iResult>();
            string retComposite = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            #region 校验发送

            int sendRetry = 0;
            do
            {

                #region 发送指令
                // Write with no argument. If the OK reply is not recognised, the retry sends OFALT
                // again.
                iResult result = Execute(RWMark.Write, command);
                resultList.Add(result);

                #endregion

                #region 解析指令
                
                if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                {
                    if (retComposite.Contains("OK"))
                    {
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                #endregion

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);

            #endregion
            return new iResponse(resultList, errorCode);
        }


        /// <summary>
        /// 获取校准结果
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override iResponse<PressureCalData> PCal_GetOneData(PressureCalItem item)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string command = "OFRAM";
            #region 校验发送

            int sendRetry = 0;
            do
            {
                #region 发送读取指令

                // Reads with OFRAM, the command PCal_SetOneCal writes, using the same
                // index-plus-one numbering as the write.
                iResult result = Execute(RWMark.Read, command, string.Format("{0}", (int)item + 1));
                resultList.Add(result);

                #endregion
                string[] retComposite = { };
                if (AnalyseResult(out retComposite, out errorCode, result, command, 7, 3, 4))
                {
                    // The index echo and the parsing of the three fields match PCal_GetUserPoint,
                    // so a change to the reply layout affects both readers.
                    if (retComposite[0] == string.Format("{0}", (int)item + 1))
                    {
                        double standard = double.NaN;
                        double measure = double.NaN;
                        Unit unit = Unit.unknown;
                        if (iAnalyzer.ICStringToDouble(retComposite[1], out standard) &&
                            iAnalyzer.ICStringToDouble(retComposite[2], out measure) &&
                            PressureUnit.TryParse(retComposite[3], out unit))
                            return new iResponse<PressureCalData>(resultList, new PressureCalData(item, standard, measure, unit));

                    }
                    // An index mismatch or a parse failure gives Fault3001, and the attempt is
                    // then retried.
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            #endregion

            return new iResponse<PressureCalData>(resultList, errorCode);
        }

        /// <summary>
        /// 更改量程
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public override iResponse ChangeToNewPressureRange(PressureRange range)
        {
            ///OSRAN:1
            string command = "OSRAN";
            ///OCRAN:range.LowerRange:range.UpperRange:range.Unit;
            string command1 = "OCRAN";
            // One result list spans every step of every pass, including the Reset,
            // ResetPressureRange, GetPressureRange and SetPressureUnit sub-calls.
            List<iResult> resultList = new List<iResult>();
            string retComposite = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            #region 校验发送

            // The whole reset, range and read-back sequence is retried as a unit. When every step
            // runs, a pass spends at least 14.2 s in fixed pauses (300 + 10000 + 300 + 300 + 3000
            // + 300 ms), plus RetryTimeSpan between passes.
            int sendRetry = 0;
            do
            {
                bool isSetSuccess = true;
                #region 复位

                Thread.Sleep(300);
                // A Reset failure with a code other than Fault0000 records that code unmapped and
                // marks the pass failed, but ResetPressureRange below still runs in the same pass.
                iResponse response = Reset();
                resultList.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, response.ErrorCode);
                    errorCode = response.ErrorCode;
                    isSetSuccess = false;
                }

                #endregion

                #region 切换量程

                // A 10 s pause separates Reset from ResetPressureRange.
                Thread.Sleep(10000);
                response = ResetPressureRange();
                resultList.AddRange(response.Content);
                // A failure whose code is "1001" is tolerated and does not mark the pass failed;
                // any other failure marks it failed, and Fault0000 returns at once.
                if (!response.IsCorrect && response.ErrorCode.Code != "1001")
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, response.ErrorCode);
                    errorCode = response.ErrorCode;
                    isSetSuccess = false;
                }

                #endregion


                #region 设置范围

                if (isSetSuccess)
                {
                    Thread.Sleep(300);
                    // OCRAN takes three separate arguments: the lower and upper values as IC
                    // strings, in the range's own unit rather than kPa, and the unit's ToString()
                    // text upper-cased.
                    iResult result = Execute(RWMark.Write, command1,
                        DataConverter.DoubleToICString(range.LowerValue),
                        DataConverter.DoubleToICString(range.UpperValue),
                        range.Unit.ToString().ToUpper() 
                        );
                    resultList.Add(result);
                    // Any failure in this step, whether a parse failure or a missing OK, becomes
                    // Fault3002 and replaces the code AnalyseResult reported.
                    if (AnalyseResult(out retComposite, out errorCode, result, command1, 4))
                    {
                        if (!retComposite.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            isSetSuccess = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        isSetSuccess = false;
                    }
                }
                #endregion

                #region 切换范围

                if (isSetSuccess)
                {
                    Thread.Sleep(300);
                    // The argument is appended to the command text as ":1" rather than passed
                    // separately, while AnalyseResult is given the bare command name.
                    iResult result = Execute(RWMark.Write, command+":1");
                    resultList.Add(result);
                    if (AnalyseResult(out retComposite, out errorCode, result, command, 4))
                    {
                        if (!retComposite.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            isSetSuccess = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        isSetSuccess = false;
                    }
                }
                #endregion

                #region 回读并判断结果
                if (isSetSuccess)
                {
                    // A 3 s pause comes before the range is read back.
                    Thread.Sleep(3000);
                    iResponse<PressureRange> response1 = GetPressureRange();
                    resultList.AddRange(response1.Content);
                    // A read-back failure other than Fault0000 leaves isSetSuccess true, so the
                    // pass can still succeed without the range being confirmed. Only a successful
                    // read that differs from range fails the pass, with Fault5000.
                    if (!response1.IsCorrect)
                    {
                        if (response1.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(resultList, response1.ErrorCode);
                    }
                    else
                    {
                        // The comparison uses PressureRange's != operator; for example, reading
                        // back a different upper value fails the pass and leads to a retry of the
                        // whole sequence.
                        if (response1.Result != range)
                        {
                            errorCode = iErrorCode.Fault5000;
                            isSetSuccess = false;
                        }
                    }
                }

                #endregion

                #region 设压力单位(如果成功就设置单位，失败无所谓)
                if (isSetSuccess)
                {
                    Thread.Sleep(300);
                    // The unit change is best-effort: only Fault0000 stops the method, and other
                    // failures still let the pass return success.
                    iResponse response1 = SetPressureUnit(range.Unit);
                    resultList.AddRange(response1.Content);
                    if (!response1.IsCorrect)
                    {
                        if (response1.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(resultList, response1.ErrorCode);
                    }
                }

                #endregion

                // Success requires every checked step of this pass to have kept isSetSuccess true;
                // earlier failed passes do not count against it.
                if (isSetSuccess)
                    return new iResponse(resultList);

                sendRetry++;
                if (sendRetry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);

            #endregion
            // errorCode holds the last pass's error, which may come from Reset,
            // ResetPressureRange, a step's Fault3002 or the read-back's Fault5000.
            return new iResponse(resultList, errorCode);
        }


    }
}
