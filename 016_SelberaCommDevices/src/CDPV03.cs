/*
 * Command-set class for the CDPV03 protocol version: besides the Name and version test, it adds
 * commands for the OPFILT setting, sensor information and ranges, BMP calibration values and
 * dates, and MFREQ readout. Most commands run one retry loop. Each attempt sends a read or write
 * through base.Execute, appends the raw iResult to a list kept across attempts and checks it with
 * base.AnalyseResult. On failure it sleeps RetryTimeSpan and tries again until retryCnt exceeds
 * RetryCount, returning every collected result with the last error code. The write commands it
 * analyses succeed only when the reply contains OK.
 */
using Selbera.Comm.Data;
using Selbera.Comm.Commander;
using System;
using System.Net.Sockets;
using Selbera.Comm.Core;
using Selbera.Comm.Data.OnlineCal;
using Selbera.Comm.Data.CDP;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Data.PMKTestUnit;
using System.Collections.Generic;
using Selbera.Comm.Commander.V2;
using System.Net;
using System.IO.Ports;
using Selbera.Domain;
using Selbera.Comm.Commander.ConST;
using System.Threading;
using System.Linq;

namespace Selbera.Comm.Devices
{
    [global::System.Serializable]
    public class CDPV03 : CDPTradCalBase
    {
        #region Constructor and Destructor
        public CDPV03(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public CDPV03(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CDPV03(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public CDPV03(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public CDPV03(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public CDPV03(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        /// <summary>
        /// Every constructor calls this after the base constructor, so the Name is CDPV03 whichever
        /// transport built the object.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            base.Name = "CDPV03";
        }

        #region *CDP specific methods

        /// <summary>
        /// Writes OPFILT:1:0.01; a reply containing OK is success. A reply that passes
        /// AnalyseResult without OK becomes Fault3002, and an AnalyseResult failure keeps the code
        /// AnalyseResult produced. With RetryCount 2 the command is sent at most three times, and
        /// all sent results are returned.
        /// </summary>
        public iResponse SetFilteringOpen()
        {
            const string COMMANDNAME = "OPFILT";
            List<iResult> results = new List<iResult>();
            string returnValue = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Write, COMMANDNAME + ":1:0.01");
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                {
                    if (returnValue.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }

                retryCnt++;
                // retryCnt is incremented after each failed attempt and tested before sleeping, so
                // the last failure returns without a trailing sleep.
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Same sequence as SetFilteringOpen but with 0 as the first argument; success still
        /// depends only on OK appearing in the reply.
        /// </summary>
        public iResponse SetFilteringClose()
        {
            const string COMMANDNAME = "OPFILT";
            List<iResult> results = new List<iResult>();
            string returnValue = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Write, COMMANDNAME + ":0:0.01");
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                {
                    if (returnValue.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Reads OSENSINFO through base.OnExecute, passing a parser lambda that turns the first
        /// content string into a PressureRange and returns whether that worked.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_Sensor()
        {
            return base.OnExecute<PressureRange>((string[] content, out PressureRange result) =>
            {
                // Every "to" is removed and the text is split on spaces with empty pieces dropped:
                // "0 to 100 kPa" becomes "0", "100", "kPa", and the first two are taken as lower
                // and upper bounds.
                List<string> contentList = content[0].Replace("to", "").Split(' ').ToList();
                contentList = contentList.Where(i => i != "").ToList();
                double lower = double.NaN;
                double upper = double.NaN;
                if (iAnalyzer.ICStringToDouble(contentList[0], out lower) &&
                    iAnalyzer.ICStringToDouble(contentList[1], out upper))
                {
                    // A third token is parsed as the unit; a reply with only two numbers is read
                    // as psi. If either bound fails to parse, the lambda reports
                    // PressureRange.Empty and false.
                    if (contentList.Count >= 3)
                        result = new PressureRange(lower, upper, Unit.Parse(contentList[2]));
                    else
                        result = new PressureRange(lower, upper, PressureUnit.psi);
                    return true;
                }
                else
                {
                    result = PressureRange.Empty;
                    return false;
                }
            }, COMMANDNAME: "OSENSINFO", receiveEnd: ReceiveEndMark, receiveCrlf: PMK.ReceiveCrlf.HasReceivedCrlf);
        }

        /// <summary>
        /// Reads BMP and uses two fields: a number and a pressure unit. The unit check decides
        /// whether a Pressure is built at all. If the unit is valid but the number did not parse,
        /// the Pressure is still built, the attempt is marked Fault3001, and that Pressure is what
        /// a final failure returns.
        /// </summary>
        public iResponse<Pressure> GetAtmosphere()
        {
            const string COMMANDNAME = "BMP";
            List<iResult> results = new List<iResult>();
            string[] returnValue = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            Pressure result = new Pressure();

            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Read, COMMANDNAME);
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ArrayReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf, 2))
                {
                    bool allOK = true;

                    double pressDouble = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValue[0], out pressDouble))
                        allOK = false;

                    if (PressureUnit.IsUnit(returnValue[1]))
                    {
                        result = new Pressure(pressDouble, PressureUnit.Parse(returnValue[1]));
                        if (allOK) return new iResponse<Pressure>(results, result);
                        else errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            // After the last attempt the response carries the last error code and the last
            // Pressure built, or the default Pressure if no attempt reached a valid unit.
            return new iResponse<Pressure>(results, errorCode, result);
        }

        /// <summary>
        /// Reads MFREQ and needs both of its two fields to parse as numbers; the fields are parsed
        /// as they arrive, with no suffix stripped, and any parse failure gives Fault3001 for that
        /// attempt.
        /// </summary>
        public iResponse<FrequencyData> GetFrequency()
        {
            const string COMMANDNAME = "MFREQ";
            List<iResult> results = new List<iResult>();
            string[] returnValue = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            FrequencyData data = new FrequencyData();

            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Read, COMMANDNAME);
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ArrayReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf, 2))
                {
                    bool allOK = true;

                    double dou1 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValue[0], out dou1))
                        allOK = false;

                    double dou2 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValue[1], out dou2))
                        allOK = false;

                    // Both values are stored before the check, so data holds the latest attempt's
                    // values even when one failed to parse, and that data goes into a final
                    // failure response.
                    data.FrequencyData1 = dou1;
                    data.FrequencyData2 = dou2;

                    if (allOK) return new iResponse<FrequencyData>(results, data);
                    else errorCode = iErrorCode.Fault3001;
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<FrequencyData>(results, errorCode, data);
        }

        /// <summary>
        /// Reads OSENSSN and returns the reply text as the serial number as soon as AnalyseResult
        /// accepts it; the content itself is not checked further.
        /// </summary>
        public iResponse<string> GetSensorSN()
        {
            const string COMMANDNAME = "OSENSSN";
            List<iResult> results = new List<iResult>();
            string returnValue = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Read, COMMANDNAME);
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                {
                    return new iResponse<string>(results, returnValue);
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            // On final failure the response still carries the text from the last AnalyseResult
            // call, together with that call's error code.
            return new iResponse<string>(results, errorCode, returnValue);
        }

        /// <summary>
        /// Same read pattern as GetSensorSN, using OSENS; the accepted reply text is returned
        /// unchanged.
        /// </summary>
        public iResponse<string> GetSensorPressureType()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string returnValue = string.Empty;

            string COMMANDNAME = "OSENS";
            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Read, COMMANDNAME);
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                {
                    return new iResponse<string>(results, returnValue);
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<string>(results, errorCode, returnValue);
        }

        /// <summary>
        /// Sends MRMD through base.OnExecute with ReceiveEndMark and a maximum response count of 1;
        /// no reply content is parsed here.
        /// </summary>
        public iResponse TestPressure()
        {
            return base.OnExecute(COMMANDNAME: "MRMD", receiveEnd: ReceiveEndMark, maxRespnoseCount: 1);
        }

        /// <summary>
        /// Same as TestPressure but sends OTEMP.
        /// </summary>
        public iResponse TestTemperature()
        {
            return base.OnExecute(COMMANDNAME: "OTEMP", receiveEnd: ReceiveEndMark, maxRespnoseCount: 1);
        }

        /// <summary>
        /// Each attempt sends ORNO, then ORS, then ORANA with the range values, then OROK, with 300
        /// ms pauses before ORANA and OROK. Each step runs only if the earlier ones succeeded. Any
        /// step that fails ends the attempt with Fault3002, and the whole sequence repeats from
        /// ORNO. An empty range is refused with Fault4000 before anything is sent.
        /// </summary>
        public iResponse SetPressureRange(PressureRange range)
        {
            const string COMMANDNAME_SETRANGENO = "ORNO";
            const string COMMANDNAME_SETRANGEUNIT = "ORS";
            const string COMMANDNAME_SETRANGELIMIT = "ORANA";
            const string COMMANDNAME_RESET = "OROK";
            List<iResult> results = new List<iResult>();
            string returnValue = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            if (range.IsEmpty()) return new iResponse(results, iErrorCode.Fault4000);

            int retryCnt = 0;
            while (true)
            {
                iResult rest;
                bool hasError;

                #region Change to new index.
                // The ORNO reply is neither added to results nor analysed; the sequence moves
                // straight on to ORS.
                rest = base.Execute(RWMark.Write, COMMANDNAME_SETRANGENO);
                // hasError stays true while every step so far has succeeded and is set false on a
                // failure, so the later steps and the early return test it as a success flag.
                hasError = true;
                if (hasError)
                {
                    rest = base.Execute(RWMark.Write, COMMANDNAME_SETRANGEUNIT);
                    results.Add(rest);
                    if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME_SETRANGEUNIT, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                    {
                        if (!returnValue.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            hasError = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        hasError = false;
                    }
                }
                #endregion

                #region Change limit
                if (hasError)
                {
                    System.Threading.Thread.Sleep(300);
                    // Arguments go in this order: lower and upper in the range's own unit, the
                    // unit name in capitals, then the upper bound and the lower bound converted to
                    // kPa.
                    rest = base.Execute(RWMark.Write, COMMANDNAME_SETRANGELIMIT,
                        new string[] { DataConverter.DoubleToICString(range.LowerValue),
                                        DataConverter.DoubleToICString(range.UpperValue),
                                        range.Unit.ToString().ToUpper(),
                                        DataConverter.DoubleToICString(range.Upper.ToUnit(PressureUnit.kPa).Value),
                                        DataConverter.DoubleToICString(range.Lower.ToUnit(PressureUnit.kPa).Value)
                        });
                    results.Add(rest);
                    if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME_SETRANGELIMIT, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                    {
                        if (!returnValue.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            hasError = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        hasError = false;
                    }
                }
                #endregion

                #region Execute OROK
                if (hasError)
                {
                    System.Threading.Thread.Sleep(300);
                    rest = base.Execute(RWMark.Write, COMMANDNAME_RESET);
                    results.Add(rest);
                    if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME_RESET, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                    {
                        if (!returnValue.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            hasError = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        hasError = false;
                    }
                }
                #endregion

                // Success needs ORS, ORANA and OROK all to have replied with OK; ORNO's reply
                // plays no part.
                if (hasError)
                    return new iResponse(results);

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Each attempt runs Reset, waits 3 s, then runs ResetPressureRange. It then writes OCRAN
        /// with lower, upper and unit, sends OSRAN:1, and reads the range back with
        /// GetPressureRange to compare it with the requested one. The results of the nested calls
        /// are merged into this call's list. A Fault0000 from Reset, ResetPressureRange or the
        /// read-back ends the call at once, without retrying; other failures fail the attempt, and
        /// the whole sequence repeats.
        /// </summary>
        public override iResponse ChangeToNewPressureRange(PressureRange range)
        {
            const string COMMANDNAME_SETRANGE = "OSRAN";
            const string COMMANDNAME_SETUNIT = "OCRAN";
            List<iResult> results = new List<iResult>();
            string returnValue = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // The unit is sent in capitals and is computed once, before the loop.
            string unit = range.Unit.ToString().ToUpper();

            int retryCnt = 0;
            while (true)
            {
                bool hasError = true;

                #region Reset
                Thread.Sleep(300);
                iResponse errorCodeResponse = Reset();
                results.AddRange(errorCodeResponse.Content);
                if (!errorCodeResponse.IsCorrect)
                {
                    if (errorCodeResponse.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(results, errorCodeResponse.ErrorCode);
                    else
                    {
                        // A Reset failure other than Fault0000 marks the attempt failed, but the
                        // attempt still waits and calls ResetPressureRange before skipping the
                        // writes.
                        errorCode = errorCodeResponse.ErrorCode;
                        hasError = false;
                    }
                }
                #endregion

                #region Delay
                // This fixed 3 s wait runs on every attempt, whether or not Reset succeeded.
                Thread.Sleep(3000);
                #endregion

                #region Reset Range
                errorCodeResponse = ResetPressureRange();
                results.AddRange(errorCodeResponse.Content);
                // Only Fault0000 from ResetPressureRange is acted on; other failures here neither
                // stop the attempt nor change errorCode.
                if (!errorCodeResponse.IsCorrect)
                {
                    if (errorCodeResponse.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(results, errorCodeResponse.ErrorCode);
                }
                #endregion

                #region Change Unit.
                if (hasError)
                {
                    System.Threading.Thread.Sleep(300);
                    iResult rest = base.Execute(RWMark.Write,
                        COMMANDNAME_SETUNIT, new string[] { DataConverter.DoubleToICString(range.LowerValue), 
                                                            DataConverter.DoubleToICString(range.UpperValue), 
                                                            unit });
                    results.Add(rest);
                    if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME_SETUNIT, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                    {
                        if (!returnValue.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            hasError = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        hasError = false;
                    }
                }
                #endregion

                #region Change to new range
                if (hasError)
                {
                    System.Threading.Thread.Sleep(300);
                    // Sent only after OCRAN replied with OK.
                    iResult result = base.Execute(RWMark.Write, COMMANDNAME_SETRANGE + ":1");
                    results.Add(result);
                    if (base.AnalyseResult(out returnValue, out errorCode, result, COMMANDNAME_SETRANGE, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                    {
                        if (!returnValue.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            hasError = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        hasError = false;
                    }
                }
                #endregion

                #region Set new index pressure range
                if (hasError)
                {
                    System.Threading.Thread.Sleep(300);
                    // The range is read back after a 300 ms pause; a read that fails with a code
                    // other than Fault0000 is ignored, which leaves the attempt counted as
                    // successful.
                    iResponse<PressureRange> rangeResponse = GetPressureRange();
                    results.AddRange(rangeResponse.Content);
                    if (!rangeResponse.IsCorrect)
                    {
                        if (rangeResponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(results, rangeResponse.ErrorCode);
                    }
                    else
                    {
                        // A read-back that differs from the requested range, as judged by the !=
                        // operator on PressureRange, fails the attempt with Fault5000.
                        if (rangeResponse.Result != range)
                        {
                            errorCode = iErrorCode.Fault5000;
                            hasError = false;
                        }
                    }
                }
                #endregion

                if (hasError)
                    return new iResponse(results);

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Picks BMPUCAL for UserData and BMPFCAL for any other BMPDataType, then writes 1, the
        /// pressure value and its unit's Display text in capitals; success needs OK in the reply.
        /// </summary>
        public iResponse CalibrateAtmophPressure(Pressure atmospherePressure, BMPDataType bmpDataType)
        {
            string COMMANDNAME = @"BMPFCAL";
            if (bmpDataType == BMPDataType.UserData)
                COMMANDNAME = @"BMPUCAL";


            List<iResult> results = new List<iResult>();

            string returnValue = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int retryCnt = 0;
            while (true)
            {
                // The value is formatted culture-independently, so the decimal separator is a
                // point.
                iResult rest = base.Execute(RWMark.Write, COMMANDNAME, new string[] { "1", DataConverter.DoubleToICString(atmospherePressure.Value), atmospherePressure.Unit.Display.ToUpper() });
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                {
                    if (returnValue.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Reads the same BMPFCAL or BMPUCAL command that CalibrateAtmophPressure writes, and
        /// parses its two fields as a number and a unit by the same rules as GetAtmosphere.
        /// </summary>
        public iResponse<Pressure> GetAtmophPressureDiffer(BMPDataType bmpDataType)
        {
            string COMMANDNAME = @"BMPFCAL";
            if (bmpDataType == BMPDataType.UserData)
                COMMANDNAME = @"BMPUCAL";


            List<iResult> results = new List<iResult>();
            string[] returnValue = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            Pressure result = new Pressure();

            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Read, COMMANDNAME);
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ArrayReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf, 2))
                {
                    bool allOK = true;

                    double pressDouble = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValue[0], out pressDouble))
                        allOK = false;

                    if (PressureUnit.IsUnit(returnValue[1]))
                    {
                        result = new Pressure(pressDouble, PressureUnit.Parse(returnValue[1]));
                        if (allOK) return new iResponse<Pressure>(results, result);
                        else errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<Pressure>(results, errorCode, result);
        }

        /// <summary>
        /// Selects BMPUCALDATE for UserData and BMPFCALDATE otherwise. It writes the date as
        /// year-month-day without zero padding, so a single-digit month or day is sent as one
        /// digit; only the date part of dt is used.
        /// </summary>
        public iResponse SetBMPCalDate(DateTime dt, BMPDataType dataType)
        {
            string COMMANDNAME = @"BMPFCALDATE";
            if (dataType == BMPDataType.UserData) COMMANDNAME = @"BMPUCALDATE";


            List<iResult> results = new List<iResult>();

            string returnValue = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Write, COMMANDNAME, new string[] { dt.Year.ToString() + "-" + dt.Month.ToString() + "-" + dt.Day.ToString() });
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                {
                    if (returnValue.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Reads the date back and parses it with DateTime.TryParse under the current culture; a
        /// reply it cannot parse gives Fault3001 and leaves retVal at DateTime.MinValue, which is
        /// also what a final failure returns.
        /// </summary>
        public iResponse<DateTime> GetBMPCalDate(BMPDataType dataType)
        {
            string COMMANDNAME = @"BMPFCALDATE";
            if (dataType == BMPDataType.UserData) COMMANDNAME = @"BMPUCALDATE";

            List<iResult> results = new List<iResult>();

            string returnValue = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            DateTime retVal = DateTime.MinValue;

            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Read, COMMANDNAME);
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf))
                {
                    if (DateTime.TryParse(returnValue, out retVal)) return new iResponse<DateTime>(results, retVal);
                    else
                        errorCode = iErrorCode.Fault3001;
                }

                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<DateTime>(results, errorCode, retVal);
        }

        /// <summary>
        /// Uppercases the prefix and looks for CDPV03 anywhere in it, so "cdpv03" matches.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CDPV03")) return true;
            else return false;
        }

        #endregion
    }
}
