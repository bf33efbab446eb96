/*
 * Sends short text commands to a pressure device and turns its replies into typed values. The
 * commands cover range reset, temperature, pressure type, temperature compensation, a multi-range
 * setup group and a factory multi-range calibration group. Every method uses the same loop: it
 * sends with base Execute, checks the reply with AnalyseResult, and returns on the first
 * acceptable reply. Otherwise it sleeps RetryTimeSpan and tries again, for at most RetryCount+1
 * attempts. All raw iResult objects from every attempt go into a per-call list, which is returned
 * with success or with the last error code. The methods share no state beyond the inherited retry
 * settings, and no call checks that another was made before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.DPSEX;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using RWMark = Selbera.Comm.Commander.ConST.RWMark;

namespace Selbera.Comm.Devices
{
    public partial class DPSEXBase : ConSTBaseDevice, IPressureCalDataResumable, IVersionReadable, IVersionStringReadable, ISerialNumberModifiable, IManufactureDateModifiable, IContinuousUploadable, IResettable, IPressureMeasurementReadable, IPressureRangeReadable, IPressureRangeDetailedInfoReadable, IPressureUnitModifiable, IPressureZeroable, IPressureWorkModeChangable, IPressureCalibratable, IPressureRangeChangable, ITemperatureMeasureValueReadable, IPressureTypeModifiable
    {
        /// <summary>
        /// Writes OSRAN with the argument "0" and succeeds only when the parsed reply contains OK.
        /// tryCount runs from 0 through RetryCount inclusive, so a RetryCount of 2 allows three
        /// sends. resultList keeps every attempt's raw result on both success and failure.
        /// </summary>
        public iResponse ResetPressureRange()
        {
            string code = "OSRAN";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = Execute(RWMark.Write, code, "0");
                resultList.Add(result);
                // AnalyseResult sets resultStr and errorCode on each call. errorCode therefore
                // always reflects the latest attempt, unless the OK check below replaces it with
                // Fault3002.
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                // Breaking after the final attempt skips the sleep, so no RetryTimeSpan delay is
                // added once the attempts are used up.
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // Reached only when no attempt got an OK reply. The error code is the one set during
            // the last attempt.
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads OTEMP and returns the number in the reply as a Celsius Temperature rounded to two
        /// decimals. If every attempt fails, a default Temperature comes back with the error code.
        /// </summary>
        public iResponse<Temperature> GetTemperature()
        {
            string code = "OTEMP";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            Temperature data = new Temperature();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Read, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    // Every character other than digits, '.' and '-' is removed before parsing, so
                    // a reply such as "23.456C" becomes "23.456".
                    string pattern = @"[^0-9.-]";
                    resultStr = System.Text.RegularExpressions.Regex.Replace(resultStr, pattern, "");
                    double value = double.NaN;
                    if (iAnalyzer.ICStringToDouble(resultStr, out value))
                    {
                        // Math.Round with two digits uses the default to-even rule for midpoints;
                        // 23.456 gives 23.46.
                        data = new Temperature(Math.Round(value, 2), TemperatureUnit.C);
                        return new iResponse<Temperature>(resultList, data);
                    }
                    else
                    {
                        // Stripped text that does not parse as a number counts as a failed
                        // attempt, and the loop retries.
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Temperature>(resultList, errorCode, data);
        }

        /// <summary>
        /// Reads ORAN and maps the trimmed, upper-cased reply to PressureType G, D or A. Any other
        /// reply sets Fault2003 and retries. Unlike GetPressureTypeData, an AnalyseResult failure
        /// here keeps its own error code and does not pass through GetDeviceErrorCode.
        /// </summary>
        public iResponse<PressureType> GetPressureType()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string code = "ORAN";
            for (int tryCount = 0; tryCount <= RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Read, code);
                resultList.Add(result);
                string resultStr = string.Empty;
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 7, 5))
                {
                    PressureType data;
                    if (resultStr.Trim().ToUpper() == "G")
                    {
                        data = PressureType.G;
                        return new iResponse<PressureType>(resultList, data);
                    }
                    else if (resultStr.Trim().ToUpper() == "D")
                    {
                        data = PressureType.D;
                        return new iResponse<PressureType>(resultList, data);
                    }
                    else if (resultStr.Trim().ToUpper() == "A")
                    {
                        data = PressureType.A;
                        return new iResponse<PressureType>(resultList, data);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2003;
                    }

                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // When all attempts fail, the value is -1 cast to PressureType and comes back with the
            // error code. Callers must check the error code, not the value.
            return new iResponse<PressureType>(resultList, errorCode, (PressureType)(-1));
        }

        /// <summary>
        /// Writes WTSET with "1" for Valve and "0" for every other TemperatureCompensationType
        /// value, and succeeds on a reply containing OK.
        /// </summary>
        public iResponse SetTemperatureCompensationType(TemperatureCompensationType type)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string code = "WTSET";

            for (int tryCount = 0; tryCount <= RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code, type == TemperatureCompensationType.Valve ? "1" : "0");
                resultList.Add(result);
                string resultStr = string.Empty;
                if (AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    // When AnalyseResult rejects the reply, its error code number is translated
                    // through GetDeviceErrorCode. That translated code is what the next attempt
                    // starts from or what the final return carries.
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads WTSET and returns Valve for a reply of "1" and Normal for any other reply that
        /// AnalyseResult accepts. An unexpected reply is therefore neither an error nor retried.
        /// </summary>
        public iResponse<TemperatureCompensationType> GetTemperatureCompensationType()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string code = "WTSET";

            for (int tryCount = 0; tryCount <= RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Read, code);
                resultList.Add(result);
                string resultStr = string.Empty;
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Trim().ToUpper() == "1")
                        return new iResponse<TemperatureCompensationType>(resultList, TemperatureCompensationType.Valve);
                    else
                        return new iResponse<TemperatureCompensationType>(resultList, TemperatureCompensationType.Normal);
                }

                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // After all attempts fail, Normal is returned with the error code, so the value alone
            // cannot tell a failed read from a Normal setting.
            return new iResponse<TemperatureCompensationType>(resultList, errorCode, TemperatureCompensationType.Normal);
        }

        /// <summary>
        /// Writes OSENS with the enum name of the type. Like SetTemperatureCompensationType, it
        /// maps AnalyseResult failures through GetDeviceErrorCode and treats a reply without OK as
        /// Fault3002.
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string code = "OSENS";

            for (int tryCount = 0; tryCount <= RetryCount; tryCount++)
            {
                // The type is sent as the letter that the read side of OSENS expects.
                iResult result = base.Execute(RWMark.Write, code, type.ToString());
                resultList.Add(result);
                string resultStr = string.Empty;
                if (AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads OSENS, the command SetPressureType writes, and accepts only G, D or A after
        /// trimming and upper-casing. S and V, which GetManyRangeInfoByID accepts, give Fault2003
        /// here. On failure it returns the same -1 sentinel as GetPressureType.
        /// </summary>
        public iResponse<PressureType> GetPressureTypeData()
        {
            string code = "OSENS";
            List<iResult> resultList = new List<iResult>();


            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = Execute(RWMark.Read, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Trim().ToUpper() == "G")
                        return new iResponse<PressureType>(resultList, PressureType.G);
                    else if (resultStr.Trim().ToUpper() == "D")
                        return new iResponse<PressureType>(resultList, PressureType.D);
                    else if (resultStr.Trim().ToUpper() == "A")
                        return new iResponse<PressureType>(resultList, PressureType.A);
                    else
                        errorCode = iErrorCode.Fault2003;
                }
                else
                {
                    // Rejected replies go through GetDeviceErrorCode here, which GetPressureType
                    // does not do.
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureType>(resultList, errorCode, (PressureType)(-1));
        }

        /// <summary>
        /// Sends OMRS with no argument and succeeds when the reply contains OK. Nothing here checks
        /// that it runs before SetManyRangeCount, SetManyRangeInfo, SaveManyRangeInfo or
        /// StopManyRangeWirte.
        /// </summary>
        public iResponse StartManyRangeWirte()
        {
            string code = "OMRS";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Writes the number of ranges with OMRSUM and succeeds on a reply containing OK.
        /// </summary>
        public iResponse SetManyRangeCount(int count)
        {
            string code = "OMRSUM";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            // Counts above 5 fail with Fault4000 before anything is sent, so the response holds an
            // empty result list. Zero and negative counts are not rejected here.
            if (count > 5)
            {
                errorCode = iErrorCode.Fault4000;
                return new iResponse(resultList, errorCode);
            }
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                // The int is widened to double and formatted by DataConverter.DoubleToICString
                // before sending.
                iResult result = base.Execute(RWMark.Write, code, DataConverter.DoubleToICString(count));
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads OMRSUM and returns the range count, setting Fault3001 and retrying when the reply
        /// is not an integer.
        /// </summary>
        public iResponse<int> GetManyRangeCount()
        {
            string code = "OMRSUM";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            int data = -1;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Read, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    // The count is returned only when the reply parses as an integer. Otherwise
                    // Fault3001 is set and the loop retries.
                    if (int.TryParse(resultStr,out data))
                    {
                        return new iResponse<int>(resultList, data);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // data starts at -1, but int.TryParse writes 0 when a parse fails. After any attempt
            // whose reply failed to parse, the returned value is 0. -1 remains only if no attempt
            // got past AnalyseResult.
            return new iResponse<int>(resultList, errorCode, data);
        }

        /// <summary>
        /// Writes one range entry with RANGE as id:lower:upper:unit:type:accuracy. It succeeds when
        /// the first field of the split reply contains OK. The accuracy code is recomputed on each
        /// attempt and comes out the same every time.
        /// </summary>
        public iResponse SetManyRangeInfo(int id, PressureRangeDetailedInfo rangeInfo)
        {
            string code = "RANGE";
            List<iResult> resultList = new List<iResult>();
            string[] paraArry = new string[0];

            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                int accuracyEnum = 0;
                double accuracyValue = rangeInfo.Accuracy.Value;
                // Six accuracies have fixed codes, matched by exact double equality: 0.2→1, 0.1→2,
                // 0.05→3, 0.02→4, 0.025→5, 0.008→6. GetManyRangeInfoByID maps the same codes back.
                if (accuracyValue == 0.008)
                    accuracyEnum = 6;
                else if (accuracyValue == 0.02)
                    accuracyEnum = 4;
                else if (accuracyValue == 0.025)
                    accuracyEnum = 5;
                else if (accuracyValue == 0.05)
                    accuracyEnum = 3;
                else if (accuracyValue == 0.1)
                    accuracyEnum = 2;
                else if (accuracyValue == 0.2)
                    accuracyEnum = 1;
                else
                {
                    // Other accuracies become value×100+100, rounded by Convert.ToInt32 to the
                    // nearest integer with ties to even. For example, 0.3 gives 130 and 1.5 gives
                    // 250. Results from 101 to 255 are sent as is, and any other result sends 0.
                    // Convert.ToInt32 throws OverflowException for NaN or a result outside the int
                    // range.
                    int acuuracy2 = Convert.ToInt32(rangeInfo.Accuracy.Value * 100 + 100);
                    if (acuuracy2 > 100 && acuuracy2 <= 255)
                        accuracyEnum = acuuracy2;
                    else if (acuuracy2 > 6 && acuuracy2 <= 100)
                        accuracyEnum = 0;
                }
                // The invariant culture keeps '.' as the decimal mark whatever the machine locale.
                // The unit goes as its upper-cased Display text. For id 1, range 0 to 100, type G
                // and accuracy 0.1, the text starts 1:0:100: and, after the unit text, ends :G:2.
                string codeContent = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}:{2}:{3}:{4}:{5}",
                    id, rangeInfo.Range.LowerValue, rangeInfo.Range.UpperValue
                    , rangeInfo.Range.Unit.Display.ToUpper(), rangeInfo.Type, accuracyEnum);
                iResult result = base.Execute(RWMark.Write, code, codeContent);
                string strContent = Encoding.UTF8.GetString(result.Data);
                resultList.Add(result);
                // This AnalyseResult overload splits the reply into paraArry, and only paraArry[0]
                // is checked for OK.
                if (base.AnalyseResult(out paraArry, out errorCode, result, code, 5, 4, 1))
                {
                    if (paraArry[0].Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads RANGE for the given id and parses five fields: lower value, upper value, unit,
        /// type letter and accuracy code. Every field is checked before deciding, so one bad field
        /// does not stop the others from being parsed. If no attempt parses fully, the last parsed
        /// rangeInfo is returned with Fault3001.
        /// </summary>
        public iResponse<PressureRangeDetailedInfo> GetManyRangeInfoByID(int id)
        {
            string code = "RANGE";
            List<iResult> resultList = new List<iResult>();
            string[] paraArry = new string[0];

            iErrorCode errorCode = new iErrorCode();

            PressureRangeDetailedInfo rangeInfo = new PressureRangeDetailedInfo();
            PressureRange range = new PressureRange();
            PressureType type = (PressureType)(-1);
            Accuracy accuracy = new Accuracy() { Unit = AccuracyUnit.Percent };

            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = Execute(RWMark.Read, code, DataConverter.DoubleToICString(id));
                resultList.Add(result);
                if (AnalyseResult(out paraArry, out errorCode, result, code, 9, 4, 5))
                {
                    bool isGood = true;
                    // A reply with fewer than five fields skips the rest of the attempt through
                    // continue, which also skips the sleep and the break check. The loop condition
                    // still ends after RetryCount+1 attempts, and errorCode keeps what
                    // AnalyseResult set.
                    if (paraArry.Length < 5)
                        continue;

                    //上限下限 参数解析
                    string lowerVaStr = paraArry[0];
                    string upperVaStr = paraArry[1];
                    string unitStr = paraArry[2];
                    double lowerVa = double.NaN;
                    double upperVa = double.NaN;
                    // Both bounds must parse. A failure marks the reply bad, but the range is
                    // still built from whatever was parsed.
                    if (!iAnalyzer.ICStringToDouble(lowerVaStr, out lowerVa) || !iAnalyzer.ICStringToDouble(upperVaStr, out upperVa))
                        isGood = false;
                    Unit unit = PressureUnit.Parse(unitStr);
                    // Unit text that PressureUnit.Parse turns into PressureUnit.unknown marks the
                    // reply bad.
                    if (unit == PressureUnit.unknown)
                        isGood = false;
                    range = new PressureRange(lowerVa, upperVa, unit);

                    //量程类型参数解析
                    switch ((string)paraArry[3])
                    {
                        // Five letters are accepted here, compared without trimming or case
                        // change, unlike the two pressure type readers. Any other field sets the
                        // -1 sentinel and marks the reply bad.
                        case "G": type = PressureType.G; break;
                        case "A": type = PressureType.A; break;
                        case "D": type = PressureType.D; break;
                        case "S": type = PressureType.S; break;
                        case "V": type = PressureType.V; break;
                        default:
                            type = (PressureType)(-1);
                            isGood = false;
                            break;
                    }

                    //精度解析
                    int accuItem = iAnalyzer.GetIntValue(paraArry[4], -1);
                    // GetIntValue gives -1 for a field that does not parse. An unreadable code,
                    // zero or a negative code therefore marks the reply bad.
                    if (accuItem > 0)
                    {
                        switch (accuItem)
                        {
                            case 1: accuracy.Value = 0.2; break;
                            case 2: accuracy.Value = 0.1; break;
                            case 3: accuracy.Value = 0.05; break;
                            case 4: accuracy.Value = 0.02; break;
                            case 5: accuracy.Value = 0.025; break;
                            case 6: accuracy.Value = 0.008; break;
                            default:
                                // Codes 101 to 255 decode as (code-100)/100, so 130 gives 0.3,
                                // reversing SetManyRangeInfo. Codes 7 to 100 give 0, since 6 has
                                // its own case above. Codes above 255 give NaN and mark the reply
                                // bad.
                                if (accuItem > 100 && accuItem <= 255)
                                    accuracy.Value = (accuItem - 100) / 100.0;
                                else if (accuItem > 5 && accuItem <= 100)
                                    accuracy.Value = 0;
                                else
                                {
                                    accuracy.Value = double.NaN;
                                    isGood = false;
                                }
                                break;
                        }
                    }
                    else
                        isGood = false;

                    // rangeInfo is built even from a bad reply, so the return after failed
                    // attempts carries the fields from the last full-length reply.
                    rangeInfo = new PressureRangeDetailedInfo(range, type, accuracy);

                    if (isGood)
                        return new iResponse<PressureRangeDetailedInfo>(resultList, rangeInfo);
                    else
                        errorCode = iErrorCode.Fault3001;
                }

                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRangeDetailedInfo>(resultList, errorCode, rangeInfo);
        }

        /// <summary>
        /// Sends OMROK with no argument and succeeds when the reply contains OK, in the same retry
        /// pattern as ResetPressureRange.
        /// </summary>
        public iResponse SaveManyRangeInfo()
        {
            string code = "OMROK";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Sends OMRNO with no argument. Success needs OK in the reply; otherwise Fault3002 or the
        /// AnalyseResult error is returned after the last attempt.
        /// </summary>
        public iResponse StopManyRangeWirte()
        {
            string code = "OMRNO";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Sends OMRCL with no argument and succeeds when the reply contains OK. It does not check
        /// the range count or any entry written before.
        /// </summary>
        public iResponse ClearManyRangeInfo()
        {
            string code = "OMRCL";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Sends OMFCS with no argument and succeeds on a reply containing OK. This class does not
        /// check that it runs before the other factory calibration calls.
        /// </summary>
        public iResponse StartFactoryManyRangeCalibration()
        {
            string code = "OMFCS";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Writes the number of factory calibration points with OMFCSUM and succeeds on a reply
        /// containing OK.
        /// </summary>
        public iResponse SetFactoryManyRangeCalibrationPointCount(int count)
        {
            string code = "OMFCSUM";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            // Only 2 to 8 points are allowed. Outside that range the call returns Fault4000 with
            // an empty result list and sends nothing. The upper bound matches the 1 to 8 index
            // range of SetFactoryManyRangeCalibrationPointData.
            if (count < 2 || count>8)
            {
                errorCode = iErrorCode.Fault4000;
                return new iResponse(resultList, errorCode);
            }
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code, DataConverter.DoubleToICString(count));
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads OMFCSUM and returns the point count. Unlike GetManyRangeCount, a reply that is not
        /// an integer sets no Fault3001. The error code is then the one AnalyseResult gave, and the
        /// value is 0 from int.TryParse.
        /// </summary>
        public iResponse<int> GetFactoryManyRangeCalibrationPointCount()
        {
            string code = "OMFCSUM";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            int data = -1;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Read, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (int.TryParse(resultStr, out data))
                    {
                        return new iResponse<int>(resultList, data);
                    }
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<int>(resultList, errorCode, data);
        }

        /// <summary>
        /// Sends one factory calibration point with OMFCRAM, always in kPa, and succeeds on a reply
        /// containing OK.
        /// </summary>
        public iResponse SetFactoryManyRangeCalibrationPointData(LinearCorrectionData data)
        {
            string code = "OMFCRAM";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            // Indexes outside 1 to 8 fail with Fault4000 before anything is sent, returning an
            // empty result list.
            if (data.Index<1 || data.Index>8)
            {
                errorCode = iErrorCode.Fault4000;
                return new iResponse(resultList, errorCode);
            }
            double standardValue = double.NaN;
            double measureValue = double.NaN;
            // Points in another unit are converted from data.Standard and data.Measure with
            // Pressure.ConvertTo. kPa points use StandardValue and MeasureValue directly.
            // Conversion runs once before the loop, so every attempt sends the same numbers.
            if (data.Unit != PressureUnit.kPa)
            {
                standardValue = Pressure.ConvertTo(data.Standard, PressureUnit.kPa).Value;
                measureValue = Pressure.ConvertTo(data.Measure, PressureUnit.kPa).Value;
            }
            else
            {
                standardValue = data.StandardValue;
                measureValue = data.MeasureValue;
            }
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                // The point is sent as index:standard:measure. The doubles use the invariant
                // culture's format.
                string paraStr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}:{2}",
                    data.Index, standardValue, measureValue);
                // For index 3, standard 50 kPa and measure 50.02 kPa, the argument sent is
                // 3:50:50.02.
                iResult result = base.Execute(RWMark.Write, code, paraStr);
                string resultString = Encoding.UTF8.GetString(result.Data);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads OMFCRAM for the given index and expects index, standard and measure fields. It
        /// returns them as a LinearCorrectionData in kPa, setting Fault3001 and retrying if either
        /// number does not parse.
        /// </summary>
        public iResponse<LinearCorrectionData> GetFactoryManyRangeCalibrationPointData(int index)
        {
            string code = "OMFCRAM";
            List<iResult> resultList = new List<iResult>();
            string[] resultArry = new string[0];

            iErrorCode errorCode = new iErrorCode();
            LinearCorrectionData data = new LinearCorrectionData();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Read, code, DataConverter.DoubleToICString(index));
                resultList.Add(result);
                if (base.AnalyseResult(out resultArry, out errorCode, result, code, 7, 3, 4))
                {
                    bool isGood = true;
                    // Fewer than four fields sets Fault2001 and goes straight to the next attempt
                    // through continue, without the sleep or the break check.
                    if (resultArry.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        continue;
                    }
                    // The index comes from the reply, is -1 if it does not parse, and is not
                    // compared with the requested index.
                    int dataIndex = DataConverter.GetIntValue(resultArry[0], -1);
                    double standard = double.NaN;
                    double measure = double.NaN;
                    // Either number failing to parse marks the reply bad. The check below then
                    // sets the attempt's error code to Fault3001.
                    if (!DataConverter.ICStringToDouble(resultArry[1], out standard))
                    {
                        isGood = false;
                        errorCode = iErrorCode.Fault2005;
                    }
                    if (!DataConverter.ICStringToDouble(resultArry[2], out measure))
                    {
                        isGood = false;
                        errorCode = iErrorCode.Fault2005;
                    }
                    data.StandardValue = standard;
                    data.MeasureValue = measure;
                    // The new object always carries kPa, the unit
                    // SetFactoryManyRangeCalibrationPointData sends in.
                    data = new LinearCorrectionData(dataIndex, standard, measure, PressureUnit.kPa);
                    if (isGood)
                        return new iResponse<LinearCorrectionData>(resultList, data);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // data is the last point built from a full-length reply, or a default
            // LinearCorrectionData if no attempt got that far.
            return new iResponse<LinearCorrectionData>(resultList, errorCode, data);
        }

        /// <summary>
        /// Sends OMFCNO with no argument and succeeds on a reply containing OK, retrying otherwise.
        /// </summary>
        public iResponse StopFactoryManyRangeCalibration()
        {
            string code = "OMFCNO";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Sends OMFCOK with no argument and succeeds on a reply containing OK. Like the other
        /// writes, it returns the last error code and all attempt results when no OK arrives.
        /// </summary>
        public iResponse SaveFactoryManyRangeCalibration()
        {
            string code = "OMFCOK";
            List<iResult> resultList = new List<iResult>();

            string resultStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            for (int tryCount = 0; tryCount <= base.RetryCount; tryCount++)
            {
                iResult result = base.Execute(RWMark.Write, code);
                resultList.Add(result);
                if (base.AnalyseResult(out resultStr, out errorCode, result, code, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (tryCount >= RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }
    }
}
