/*
 * Talks to a pressure device over a text command protocol to run multi-range calibration, read and
 * set sensor settings, and manage offsets. Each operation sends a command mark through Execute,
 * checks the reply with AnalyseResult, and retries up to RetryCount more times with a
 * RetryTimeSpan pause between attempts. The records of all attempts are collected into the
 * returned iResponse, so callers see the whole exchange and not just the last reply. The two
 * factory wrappers chain four device commands and restart the whole chain on a failure. The user
 * calibration steps are exposed one by one, so the caller has to put them in order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Selbera.Domain.Mechanics;
using Selbera.Domain.StateMachines;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Commander;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices
{
    public partial class DPSEXBase : ConSTBaseDevice,
        Interface.IPressureCalDataResumable,
        Interface.IVersionReadable,
        Interface.IVersionStringReadable,
        Interface.ISerialNumberModifiable,
        Interface.IManufactureDateModifiable,
        Interface.IContinuousUploadable,
        Interface.IResettable,
        Interface.IPressureMeasurementReadable,
        Interface.IPressureRangeReadable,
        Interface.IPressureRangeDetailedInfoReadable,
        Interface.IPressureUnitModifiable,
        Interface.IPressureZeroable,
        Interface.IPressureWorkModeChangable,
        Interface.IPressureCalibratable,
        Interface.IPressureRangeChangable,
        Interface.ITemperatureMeasureValueReadable,
        Interface.IPressureTypeModifiable
    {
        /// <summary>
        /// Runs the factory multi-range sequence for one calibration point: stop, start, write the
        /// point, then save, with a 300 ms pause before each command. Any step that fails skips the
        /// remaining steps and restarts the whole sequence after RetryTimeSpan, so there are at
        /// most RetryCount + 1 rounds. Fault0000 from any step returns at once with no further
        /// retries. On success it waits 1000 ms before returning. On final failure it returns the
        /// error from the last failed step.
        /// </summary>
        public override iResponse PCal_DoubleRange(LinearCorrectionData data)
        {
            // Collects the Content of every step's response across all rounds, so a failed round's
            // records stay in the result.
            List<iResult> results = new List<iResult>();
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                bool ok = true;

                System.Threading.Thread.Sleep(300);
                // Stopping comes first so that a sequence left open earlier does not block the new
                // start.
                iResponse res = StopFactoryManyRangeCalibration();
                results.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    if (res.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, res.ErrorCode);
                    // A stop that fails with code "1001" is not treated as a failure, and the
                    // sequence goes on to the start step. Any other stop error marks the round as
                    // failed.
                    if (res.ErrorCode.Code != "1001")
                    {
                        ecode = res.ErrorCode;
                        ok = false;
                    }
                }
                if (ok)
                {
                    System.Threading.Thread.Sleep(300);
                    res = StartFactoryManyRangeCalibration();
                    results.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, res.ErrorCode);
                        ecode = res.ErrorCode;
                        ok = false;
                    }
                }
                if (ok)
                {
                    System.Threading.Thread.Sleep(300);
                    res = SetFactoryManyRangeCalibrationPointData(data);
                    results.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, res.ErrorCode);
                        ecode = res.ErrorCode;
                        ok = false;
                    }
                }
                if (ok)
                {
                    System.Threading.Thread.Sleep(300);
                    res = SaveFactoryManyRangeCalibration();
                    results.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, res.ErrorCode);
                        ecode = res.ErrorCode;
                        ok = false;
                    }
                }

                if (ok)
                {
                    // Gives the device time after the save before the caller sends anything else.
                    System.Threading.Thread.Sleep(1000);
                    return new iResponse(results);
                }

                // retry counts failed rounds. With RetryCount = 2 the loop runs rounds 0, 1 and 2
                // and breaks when retry reaches 3.
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Same stop, start, write, save chain and retry rules as PCal_DoubleRange. The third step
        /// writes the number of factory calibration points instead of point data. The count is
        /// passed through unchecked here, unlike the user-level setter.
        /// </summary>
        public override iResponse SetManyRangeCalibrationPointCount(int count)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                bool ok = true;

                System.Threading.Thread.Sleep(300);
                iResponse res = StopFactoryManyRangeCalibration();
                results.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    if (res.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, res.ErrorCode);
                    // As in PCal_DoubleRange, a "1001" failure on stop lets the chain go on.
                    if (res.ErrorCode.Code != "1001")
                    {
                        ecode = res.ErrorCode;
                        ok = false;
                    }
                }
                if (ok)
                {
                    System.Threading.Thread.Sleep(300);
                    res = StartFactoryManyRangeCalibration();
                    results.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, res.ErrorCode);
                        ecode = res.ErrorCode;
                        ok = false;
                    }
                }
                if (ok)
                {
                    System.Threading.Thread.Sleep(300);
                    res = SetFactoryManyRangeCalibrationPointCount(count);
                    results.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, res.ErrorCode);
                        ecode = res.ErrorCode;
                        ok = false;
                    }
                }
                if (ok)
                {
                    System.Threading.Thread.Sleep(300);
                    res = SaveFactoryManyRangeCalibration();
                    results.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        if (res.ErrorCode == iErrorCode.Fault0000) return new iResponse(results, res.ErrorCode);
                        ecode = res.ErrorCode;
                        ok = false;
                    }
                }

                if (ok)
                {
                    System.Threading.Thread.Sleep(1000);
                    return new iResponse(results);
                }

                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Reads the factory calibration point count with mark OMFCSUM and returns it once the
        /// reply parses as an int. int.TryParse writes 0 into count when it fails, so after an
        /// unparsable reply the final failure result carries 0 and not the initial -1.
        /// </summary>
        public override iResponse<int> GetManyRangeCalibrationPointCount()
        {
            string MARK = "OMFCSUM";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            int count = -1;

            iErrorCode ecode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.R, MARK);
                results.Add(res);
                // When the reply is analysed as valid but the number does not parse, ecode stays
                // as AnalyseResult left it before the next attempt.
                if (AnalyseResult(out value,out ecode, res, MARK, 4, 3))
                {
                    if (int.TryParse(value, out count))
                    {
                        return new iResponse<int>(results, count);
                    }
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<int>(results, ecode, count);
        }

        /// <summary>
        /// Sends OMCCS to begin a user multi-range calibration. It counts as done only when the
        /// analysed reply contains "OK". Any other valid reply records Fault3002 and retries.
        /// </summary>
        public iResponse StartUserManyRangeCalibration()
        {
            string MARK = "OMCCS";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Writes the user calibration point count with mark OMCCSUM. Counts outside 2..8 return
        /// Fault4000 with an empty result list and send nothing to the device. For example, count =
        /// 1 is rejected and count = 8 is sent.
        /// </summary>
        public iResponse SetUserManyRangeCalibrationPointCount(int count)
        {
            string MARK = "OMCCSUM";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            if (count < 2 || count > 8)
            {
                ecode = iErrorCode.Fault4000;
                return new iResponse(results, ecode);
            }

            // The value is converted once, before the loop, and the same text is resent on every
            // retry.
            string value = Selbera.Domain.DataProcessing.DataConverter.DoubleToICString(count);

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK, value);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Reads back the count written by SetUserManyRangeCalibrationPointCount using the same
        /// OMCCSUM mark. As with the factory getter, a failed int.TryParse leaves count at 0 in the
        /// final result.
        /// </summary>
        public iResponse<int> GetUserManyRangeCalibrationPointCount()
        {
            string MARK = "OMCCSUM";
            List<iResult> results = new List<iResult>();
            string value = string.Empty;
            int count = -1;

            iErrorCode ecode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.R, MARK);
                results.Add(res);
                if (AnalyseResult(out value, out ecode, res, MARK, 4, 3))
                {
                    if (int.TryParse(value, out count))
                    {
                        return new iResponse<int>(results, count);
                    }
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<int>(results, ecode, count);
        }
        /// <summary>
        /// Writes one user calibration point with mark OMCCRAM. Indexes outside 1..8 return
        /// Fault4000 without contacting the device. The standard and measured values are always
        /// sent in kPa. Like the other writes, success needs "OK" in the reply.
        /// </summary>
        public iResponse SetUserManyRangeCalibrationPointData(LinearCorrectionData data)
        {
            string MARK = "OMCCRAM";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            if (data.Index < 1 || data.Index > 8)
            {
                ecode = iErrorCode.Fault4000;
                return new iResponse(results, ecode);
            }

            double stdvalue = double.NaN;
            double claiMvalue = double.NaN;
            // Points given in another unit are converted through their Pressure objects. Points
            // already in kPa use the raw values directly, which avoids a conversion round trip.
            if (data.Unit != PressureUnit.kPa)
            {
                stdvalue = Pressure.ConvertTo(data.Standard, PressureUnit.kPa).Value;
                claiMvalue = Pressure.ConvertTo(data.Measure, PressureUnit.kPa).Value;
            }
            else
            {
                stdvalue = data.StandardValue;
                claiMvalue = data.MeasureValue;
            }

            int retry = 0;
            while (true)
            {
                // The payload is sent as "index:standard:measure". The doubles are formatted with
                // the invariant culture by string.Format.
                string value = string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}", data.Index, stdvalue, claiMvalue);
                iResult res = Execute(ProtocolConst.RWMark.W, MARK, value);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Reads the user calibration point at index with mark OMCCRAM. The reply is split into at
        /// least four fields: field 0 is the index, fields 1 and 2 are the standard and measured
        /// values, and the point is rebuilt with unit kPa. The point is returned only when both
        /// values parse. Otherwise the last parsed point is returned together with the error.
        /// </summary>
        public iResponse<LinearCorrectionData> GetUserManyRangeCalibrationPointData(int index)
        {
            string MARK = "OMCCRAM";
            List<iResult> results = new List<iResult>();
            string[] responses = new string[0];
            iErrorCode ecode = new iErrorCode();


            LinearCorrectionData param = new LinearCorrectionData();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.R, MARK, Selbera.Domain.DataProcessing.DataConverter.DoubleToICString(index));
                results.Add(res);
                // This overload splits the reply into fields, and the length check below guards
                // the indexing that follows.
                if (AnalyseResult(out responses, out ecode, res, MARK, 7, 3, 4))
                {
                    bool lock_ok = true;
                    // Too few fields counts as a failed attempt with Fault2001. This branch does
                    // its own retry counting and pause, then uses continue to skip the shared
                    // retry block at the bottom of the loop.
                    if (responses.Length < 4)
                    {
                        ecode = iErrorCode.Fault2001;
                        retry++;
                        if (retry > RetryCount) break;
                        System.Threading.Thread.Sleep(RetryTimeSpan);
                        continue;
                    }

                    // An unreadable index field becomes -1 instead of failing the attempt. Only
                    // the two values decide success.
                    int no_index = Selbera.Domain.DataProcessing.DataConverter.GetIntValue(responses[0], -1);
                    double no_stdvalue = double.NaN;
                    double no_claiMvalue = double.NaN;

                    if (!Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(responses[1], out no_stdvalue))
                    {
                        lock_ok = false;
                        ecode = iErrorCode.Fault2005;
                    }
                    if (!Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(responses[2], out no_claiMvalue))
                    {
                        lock_ok = false;
                        ecode = iErrorCode.Fault2005;
                    }
                    param.StandardValue = no_stdvalue;
                    param.MeasureValue = no_claiMvalue;
                    param = new LinearCorrectionData(no_index, no_stdvalue, no_claiMvalue,PressureUnit.kPa);
                    if (lock_ok) return new iResponse<LinearCorrectionData>(results, param);
                    // Fault2005 set above for an unparsable value is replaced here, so a parse
                    // failure ends as Fault3001.
                    ecode = iErrorCode.Fault3001;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<LinearCorrectionData>(results, ecode, param);
        }

        /// <summary>
        /// Sends OMCCNO to stop a user multi-range calibration. It follows the same "OK" check and
        /// retry pattern as the start command.
        /// </summary>
        public iResponse StopUserManyRangeCalibration()
        {
            string MARK = "OMCCNO";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Sends OMCCOK to commit the user multi-range calibration. It is confirmed by "OK" in the
        /// reply and retried otherwise.
        /// </summary>
        public iResponse SaveUserManyRangeCalibration()
        {
            string MARK = "OMCCOK";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }
        /// <summary>
        /// Reads the multi-range calibration status with mark OMCALI. It expects exactly three
        /// integer fields and maps them into a PressureCalState. The first four flags are always
        /// true. The fifth and sixth flags are true when the first and second fields are positive,
        /// and the third field is passed through as an int. For example, the fields "1","0","3"
        /// give flags true,true,true,true,true,false and 3.
        /// </summary>
        public iResponse<PressureCalState> GetMultiRangeCalibrationState()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode ecode = new iErrorCode();

            string MARK = "OMCALI";

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.R, MARK);
                results.Add(res);
                string[] values = new string[0];
                if (AnalyseResult(out values, out ecode, res, MARK, 6, 3, 3))
                {
                    if (values.Length == 3)
                    {
                        int cal = 0;
                        int time = 0;
                        int uc = 2;
                        // && short-circuits, so once one field fails to parse, the fields after it
                        // are not parsed and the attempt falls through to Fault3001.
                        if (int.TryParse(values[0], out cal) &&
                        int.TryParse(values[1], out time) &&
                        int.TryParse(values[2], out uc))
                            return new iResponse<PressureCalState>(results, new PressureCalState(
                                true, true, true, true, cal > 0 ? true : false, time > 0 ? true : false, uc
                                ));
                    }
                    ecode = iErrorCode.Fault3001;
                }
                else
                {
                    // When the reply itself is rejected, its code is mapped through
                    // GetDeviceErrorCode so the caller gets the device-specific error instead of
                    // the raw one.
                    ecode = GetDeviceErrorCode(ecode.Code);
                }

                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureCalState>(results, ecode);
        }
        /// <summary>
        /// Alias that returns the device serial number through GetSerialNumber.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return GetSerialNumber();
        }
        /// <summary>
        /// Alias that writes the device serial number through SetSerialNumber.
        /// </summary>
        public iResponse SetCode(string code)
        {
            return SetSerialNumber(code);
        }

        /// <summary>
        /// Reads the OSINFO text and returns the analysed reply unchanged on the first valid
        /// attempt. After all retries fail, it returns the last response text with the error.
        /// </summary>
        public iResponse<string> GetOsInfo()
        {
            string MARK = "OSINFO";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.R, MARK);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                    return new iResponse<string>(results, response);
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(results, ecode, response);
        }
        /// <summary>
        /// Writes info under OSINFO exactly as given, with no validation or formatting, and needs
        /// "OK" in the reply.
        /// </summary>
        public iResponse SetOsInfo(string info)
        {
            string MARK = "OSINFO";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK, info);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }
        /// <summary>
        /// Reads MRMN, a two-field reply of a number and a unit, and builds a Pressure from them.
        /// The unit must pass PressureUnit.IsUnit, and the number must parse for the attempt to
        /// succeed. Either failure records Fault3001 and retries.
        /// </summary>
        public iResponse<Pressure> GetOriginalPressure()
        {
            string MARK = "MRMN";
            List<iResult> results = new List<iResult>();
            string[] responses = new string[0];
            iErrorCode ecode = new iErrorCode();
            Pressure pressure = new Pressure();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.R, MARK);
                results.Add(res);
                if (AnalyseResult(out responses, out ecode, res, MARK, 5, 3, 2))
                {
                    bool ok = true;
                    double value = double.NaN;

                    if (!iAnalyzer.ICStringToDouble(responses[0], out value)) ok = false;
                    if (PressureUnit.IsUnit(responses[1]))
                    {
                        // The pressure is built before the value check, so after retries run out
                        // the caller still gets the last pressure that had a valid unit.
                        pressure = new Pressure(value, PressureUnit.Parse(responses[1]));
                        if (ok) return new iResponse<Pressure>(results, pressure);
                        ecode = iErrorCode.Fault3001;
                    }
                    else
                        ecode = iErrorCode.Fault3001;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Pressure>(results, ecode, pressure);
        }
        /// <summary>
        /// Encodes an accuracy grade as an integer code and writes it with mark OACCY. Six fixed
        /// grades map to codes 1 through 6. Any other non-negative grade is encoded as grade ×
        /// 10000 + 100, truncated to an int, and is sent only when the result falls in 100..255,
        /// otherwise 0 is sent. A negative grade sends Int32.MinValue as text.
        /// </summary>
        public iResponse SetPressureAccuracyGrade(double accuracyGande)
        {
            string MARK = "OACCY";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                int valueToWrite = Int32.MinValue;
                if (accuracyGande >= 0)
                {
                    // Matching is done on text rounded to five decimals with the invariant
                    // culture, which avoids exact floating-point comparison. For example, 0.000081
                    // formats as "0.00008" and maps to code 6.
                    switch (accuracyGande.ToString("0.#####", CultureInfo.InvariantCulture))
                    {
                        case "0.002":
                            valueToWrite = 1; break;
                        case "0.001":
                            valueToWrite = 2; break;
                        case "0.0005":
                            valueToWrite = 3; break;
                        case "0.0002":
                            valueToWrite = 4; break;
                        case "0.00025":
                            valueToWrite = 5; break;
                        case "0.00008":
                            valueToWrite = 6; break;
                        default:
                            // Worked example: 0.01 gives 0.01 × 100 × 100 + 100 = 200, which is
                            // sent. 0.02 gives 300, which is above 255 and becomes 0.
                            valueToWrite = (int)(accuracyGande * 100 * 100 + 100);
                            if (valueToWrite < 100 || valueToWrite > 255) valueToWrite = 0;
                            break;
                    }
                }

                // The encoding runs inside the loop, but its inputs never change, so every retry
                // sends the same code.
                iResult res = Execute(ProtocolConst.RWMark.W, MARK, valueToWrite.ToString());
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Reads the sensor supply value with mark ORIV and parses it as a double. This read uses
        /// its own iPolicy instead of the default one. If no attempt parses, the result carries
        /// whatever the last parse left in current, which starts as NaN.
        /// </summary>
        public iResponse<double> GetSensorPowerSupplyValue()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode ecode = new iErrorCode();

            string MARK = "ORIV";

            int retry = 0;
            double current = double.NaN;
            while (true)
            {
                iResult res = Execute(new iPolicy(
                   2000, 100, 1, Policy.Eof),
                   ProtocolConst.RWMark.R, MARK);

                results.Add(res);

                string value = string.Empty;
                if (AnalyseResult(out value, out ecode, res, MARK, 4, 3))
                {
                    if (iAnalyzer.ICStringToDouble(value, out current))
                    {
                        return new iResponse<double>(results, current);
                    }
                    ecode = iErrorCode.Fault3001;
                }

                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<double>(results, ecode, current);
        }

        /// <summary>
        /// Sends ORS with no argument, the first of four BMP581 range commands. It is confirmed by
        /// "OK".
        /// </summary>
        public iResponse SetBMP581Range1()
        {
            string MARK = "ORS";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Writes the downvalue with ORANZ. Unlike the "OK" commands, success here means the reply
        /// contains the decimal text of downvalue. For example, sending 5 needs "5" somewhere in
        /// the analysed reply.
        /// </summary>
        public iResponse SetBMP581Range2(int downvalue)
        {
            string MARK = "ORANZ";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK, string.Format("{0}",downvalue));
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains(string.Format("{0}", downvalue))) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Writes the upvalue with ORANF, using the same echo check as SetBMP581Range2: the reply
        /// must contain the decimal text of upvalue.
        /// </summary>
        public iResponse SetBMP581Range3(int upvalue)
        {
            string MARK = "ORANF";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK, string.Format("{0}",upvalue));
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains(string.Format("{0}", upvalue))) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }
        /// <summary>
        /// Sends OROK, the last of the four BMP581 range commands, and needs "OK" in the reply.
        /// </summary>
        public iResponse SetBMP581Range4()
        {
            string MARK = "OROK";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK);
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Writes the BMP581 flag with mark BMPSET as "1" for true and "0" for false, and needs
        /// "OK" in the reply.
        /// </summary>
        public iResponse SetPressureBMP581(bool Isbmp581)
        {
            string MARK = "BMPSET";
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode ecode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK, Isbmp581 ? "1" : "0");
                results.Add(res);
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Reads the BMPSET flag with a custom iPolicy. The first valid reply ends the call: only
        /// the exact text "1" gives true, and any other analysed text, including "0", gives false.
        /// If every attempt fails, it returns false with the error.
        /// </summary>
        public iResponse<bool> GetPressureBMP581()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode ecode = new iErrorCode();

            string MARK = "BMPSET";

            int retry = 0;
            bool value = false;
            while (true)
            {
                iResult res = Execute(new iPolicy(
                   2000, 100, 1, Policy.Eof),
                   ProtocolConst.RWMark.R, MARK);

                results.Add(res);

                string str = string.Empty;
                if (AnalyseResult(out str, out ecode, res, MARK, 4, 3))
                {
                    if (str == "1")
                    {
                        value = true;
                        return new iResponse<bool>(results, value);
                    }
                    else
                    {
                        value = false;
                        return new iResponse<bool>(results, value);
                    }
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<bool>(results, ecode, value);
        }

        /// <summary>
        /// Turns the offset on with mark OHCEN and gives it the value. The same mark with
        /// "0","0","10" turns it off in CloseOffset. The write is confirmed by "OK" in the reply.
        /// </summary>
        public override iResponse SetOffset(double value)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode ecode = new iErrorCode();
            string MARK = "OHCEN";
            int retry = 0;
            while (true)
            {
                // The offset is sent with four decimals after an enable flag of "1" and a trailing
                // "10". Formatting uses the invariant culture.
                iResult res = Execute(ProtocolConst.RWMark.W, MARK,"1",value.ToString("F4", CultureInfo.InvariantCulture),"10");
                results.Add(res);
                string response = string.Empty;
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }

        /// <summary>
        /// Turns the offset off by writing OHCEN with an enable flag of "0", an offset of "0" and
        /// the same trailing "10" as SetOffset. It is confirmed by "OK" and retried otherwise.
        /// </summary>
        public override iResponse CloseOffset()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode ecode = new iErrorCode();
            string MARK = "OHCEN";
            int retry = 0;
            while (true)
            {
                iResult res = Execute(ProtocolConst.RWMark.W, MARK, "0","0","10");
                results.Add(res);
                string response = string.Empty;
                if (AnalyseResult(out response, out ecode, res, MARK, 4, 3))
                {
                    if (response.Contains("OK")) return new iResponse(results);
                    ecode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, ecode);
        }
    }
}
