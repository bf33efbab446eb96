/*
 * Implements the text-command operations of a pressure device: offset state, display digits, work
 * mode, linearity points, restart, device type, identity checks and the save and restore of
 * calibration data. Each operation sends one command through Execute, parses the reply with
 * AnalyseResult, and retries on failure up to RetryCount more times with RetryTimeSpan sleeps in
 * between. Every raw iResult from every attempt is collected into the returned response. Execute
 * works out once which command framing the device accepts and stores it in CommandVersion, so
 * every later command reuses that framing. Calibration data is read or restored by helper device
 * objects built on the same CommInstance and Address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.DPG2;
using Selbera.Comm.Data.DPSEX;

namespace Selbera.Comm.Devices
{
    public partial class DPSEXBase : ConSTBaseDevice, IPressureCalDataResumable, IVersionReadable, IVersionStringReadable, ISerialNumberModifiable,
        IManufactureDateModifiable, IContinuousUploadable, IResettable, IPressureMeasurementReadable, IPressureRangeReadable, IPressureRangeDetailedInfoReadable, IPressureUnitModifiable,
        IPressureZeroable, IPressureWorkModeChangable
        , IPressureCalibratable, IPressureRangeChangable, ITemperatureMeasureValueReadable, IPressureTypeModifiable
    {
        /// <summary>
        /// Succeeds when the OHCEN reply contains the character "1" anywhere; any other parsed
        /// reply becomes Fault3002 and is retried.
        /// </summary>
        public override iResponse GetOffsetState()
        {
            var results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string command = "OHCEN";

            // The loop makes RetryCount + 1 attempts and sleeps only between them, so with
            // RetryCount 2 there are three sends and two sleeps.
            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult result = Execute(ProtocolConst.RWMark.Read, command);
                results.Add(result);

                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, command, 6, 3))
                {
                    if (content.Contains("1"))
                        return new iResponse(results);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // error holds only the last attempt's failure, while results keeps the raw replies
            // from all attempts.
            return new iResponse(results, error);
        }

        /// <summary>
        /// Reads the same OHCEN command as GetOffsetState but parses the reply into fields: enable
        /// flag, coefficient, and two version parts. For example, fields "1", "0.998", "2", "5"
        /// give IsEffect true, Coefficient 0.998 and Version "2:5".
        /// </summary>
        public iResponse<OffsetData> GetOffsetData()
        {
            var results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string command = "OHCEN";

            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult result = Execute(ProtocolConst.RWMark.Read, command);
                results.Add(result);

                string[] content = new string[] { };
                if (AnalyseResult(out content, out error, result, command,7, 3,4))
                {
                    
                    // A field count other than four is Fault3001. A non-numeric coefficient sets
                    // no new error, so error keeps whatever AnalyseResult gave it, and the loop
                    // retries.
                    if (content.Length == 4)
                    {
                        double coefficient = double.NaN;
                        if (double.TryParse(content[1], out coefficient))
                        {
                            OffsetData data = new OffsetData();
                            // Only the exact string "1" counts as enabled; "01" or " 1" would read
                            // as false.
                            data.IsEffect = content[0] == "1" ? true : false;
                            data.Coefficient = coefficient;
                            data.Version = content[2] + ":" + content[3];
                            return new iResponse<OffsetData>(results, data);
                        }
                    }
                    else
                        error = iErrorCode.Fault3001;
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<OffsetData>(results, error);
        }

        /// <summary>
        /// Reads ODLEN as an integer. Int32.TryParse writes 0 into result when parsing fails, so
        /// the failure value is -1 only if no reply ever got as far as parsing.
        /// </summary>
        public iResponse<int> GetDisplayDigit()
        {
            string command = "ODLEN";
            var results = new List<iResult>();
            string content = string.Empty;
            int result = -1;
            iErrorCode error = new iErrorCode();
            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult rlt = Execute(ProtocolConst.RWMark.Read, command);
                results.Add(rlt);
                if (AnalyseResult(out content, out error, rlt, command, 4, 3))
                {
                    if (Int32.TryParse(content, out result))
                    {                    
                        return new iResponse<int>(results, result);
                    }
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<int>(results, error, result);
        }

        /// <summary>
        /// Writes the digit count as a decimal string; the reply only has to contain "OK" somewhere
        /// to count as success.
        /// </summary>
        public iResponse SetDisplayDigit(int digit)
        {
            string command = "ODLEN";
            var results = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult result = Execute(ProtocolConst.RWMark.Write, command, digit.ToString());
                results.Add(result);
                if (AnalyseResult(out content, out error, result, command, 4, 3))
                {
                    if(content.Contains("OK"))
                        return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }

        /// <summary>
        /// Maps the trimmed MWORK reply "0" to "3" onto the four work modes; any other parsed reply
        /// is Fault2003.
        /// </summary>
        public iResponse<PressureWorkMode> GetPressureWorkMode()
        {
            var results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string command = "MWORK";

            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult result = Execute(ProtocolConst.RWMark.Read, command);
                results.Add(result);

                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, command, 4, 3))
                {
                    if (content.Trim() == "0")
                        return new iResponse<PressureWorkMode>(results, PressureWorkMode.Measure);
                    else if (content.Trim() == "1")
                        return new iResponse<PressureWorkMode>(results, PressureWorkMode.Calibrate);
                    else if (content.Trim() == "2")
                        return new iResponse<PressureWorkMode>(results, PressureWorkMode.ZeroCalibrate);
                    else if(content.Trim() == "3")
                        return new iResponse<PressureWorkMode>(results, PressureWorkMode.SystemCalibrate);
                     error = iErrorCode.Fault2003;
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // After all retries fail, the value is the cast of -1, so callers must check the error
            // before using the mode.
            return new iResponse<PressureWorkMode>(results, error, (PressureWorkMode)(-1));
        }

        /// <summary>
        /// Sends the three strings as separate values. Under ForceTwoParameters framing, any of
        /// them that contains ':' is split further into extra parameters.
        /// </summary>
        public iResponse SetLinearPoint(string num, string setPoint, string value)
        {
            var results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string command = "OLRAM";

            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult result = Execute(ProtocolConst.RWMark.Write, command,num, setPoint,value);
                results.Add(result);

                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, command, 4, 3))
                {
                    if (content.Trim() == "OK")
                        return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }


        /// <summary>
        /// The setpoint and measuredValue refs are written only on success; after a failure they
        /// keep whatever the caller passed in.
        /// </summary>
        public iResponse GetDefaultLinearPointValue(int num, ref string setpoint, ref string measuredValue)
        {
            var results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string command = "OLRAM";

            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult result = Execute(ProtocolConst.RWMark.Read, command, num.ToString());
                results.Add(result);

                string[] content = new string[] { };
                if (AnalyseResult(out content, out error, result, command, 5, 3,2))
                {
                    // Takes the first two parsed fields in order: the setpoint, then the measured
                    // value.
                    setpoint = content[0];
                    measuredValue = content[1];
                    return new iResponse(results);
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }


        /// <summary>
        /// Unlike SetDisplayDigit, success here needs the trimmed reply to be exactly "OK", not
        /// just contain it.
        /// </summary>
        public iResponse Restart()
        {
            var results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string command = "ORESET";

            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult result = Execute(ProtocolConst.RWMark.Write, command);
                results.Add(result);

                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, command, 4, 3))
                {
                    if (content.Trim() == "OK")
                        return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }

        /// <summary>
        /// Has no retry loop of its own; the helper device does the sending. Its RetryCount is
        /// fixed at 3 whatever this instance uses. A null argument or a method type other than
        /// Simple or Multiple returns Fault4000 with no traffic.
        /// </summary>
        public iResponse ResumeAllPressureCalData(AllPressureCalData allData)
        {
            if (allData == null)
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            if (allData.MethodType == PressureCalMethodType.Simple)
            {
                // The helper shares this object's CommInstance and Address, so it talks to the
                // same physical device.
                var dev = new DPSEXTradCalBase(CommInstance);
                dev.Address = this.Address;
                dev.RetryCount = 3;

                return dev.ResumeAllPressureCalData_AD_RS_LC_TC(allData.GetAllCalibrateData_AD_RS_LC_TC());
            }
            else if (allData.MethodType == PressureCalMethodType.Multiple)
            {
                var dev = new DPSEXMulTCalBase(CommInstance);
                dev.Address = this.Address;
                dev.RetryCount = 3;

                return dev.ResumeAllPressureCalData_AD_RS_MT(allData.GetAllCalibrateData_AD_RS_MT());
            }
            return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
        }

        /// <summary>
        /// On each attempt, reads the version first and picks the reader from its major version: 5
        /// uses the multi-temperature helper, and anything else uses the traditional one. Replies
        /// from both the version read and the data read go into results. Unlike in the restore
        /// path, the helpers keep their own default RetryCount.
        /// </summary>
        public iResponse<AllPressureCalData> GetAllPressureCalData()
        {
            iErrorCode error = new iErrorCode();
            var results = new List<iResult>();

            for (int retry = 0; retry <= RetryCount; retry++)
            {
                var versionResponse = GetiVersion();
                results.AddRange(versionResponse.Content);
                if (versionResponse.IsCorrect)
                {
                    iResponse<AllPressureCalData> allDataResponse;

                    if (versionResponse.Result.MajorVersion == 5)
                    {
                        var dev = new DPSEXMulTCalBase(CommInstance);
                        dev.Address = this.Address;

                        var dataResponse = dev.GetAllPressureCalData_AD_RS_MT();
                        if (dataResponse.IsCorrect)
                            allDataResponse = new iResponse<AllPressureCalData>(dataResponse.Content, new AllPressureCalData(dataResponse.Result));
                        else
                            allDataResponse = new iResponse<AllPressureCalData>(dataResponse.Content, dataResponse.ErrorCode);
                        results.AddRange(allDataResponse.Content);

                    }
                    else
                    {
                        var dev = new DPSEXTradCalBase(CommInstance);
                        dev.Address = this.Address;

                        var dataResponse = dev.GetAllPressureCalData_AD_RS_LC_TC();
                        if (dataResponse.IsCorrect)
                            allDataResponse = new iResponse<AllPressureCalData>(dataResponse.Content, new AllPressureCalData(dataResponse.Result));
                        else
                            allDataResponse = new iResponse<AllPressureCalData>(dataResponse.Content, dataResponse.ErrorCode);

                        results.AddRange(allDataResponse.Content);
                    }


                    if (allDataResponse.IsCorrect)
                    {
                        return new iResponse<AllPressureCalData>(results, allDataResponse.Result);
                    }
                    else
                    {
                        // A failure whose code equals Fault0000 ends the loop at once and is not
                        // retried; any other error code leads to another attempt.
                        if (allDataResponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData>(results, allDataResponse.ErrorCode);
                        error = allDataResponse.ErrorCode;
                    }
                }
                else
                {
                    // The same rule as for the data read: a Fault0000 version failure returns at
                    // once, and any other failure is retried.
                    if (versionResponse.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse<AllPressureCalData>(results, versionResponse.ErrorCode);

                    error = versionResponse.ErrorCode;
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<AllPressureCalData>(results, error);
        }

        /// <summary>
        /// Turns a raw device code into an iErrorCode whose description comes from
        /// FaultIDConverter.FaultDictionary. A code not found there is kept with an empty
        /// description rather than rejected.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            return new iErrorCode(code, string.Empty);
        }



        /// <summary>
        /// Unknown means the framing has not been detected yet. Default passes commands to the base
        /// class unchanged. ForceTwoParameters splits the command and values on ':' and pads them
        /// to at least two parameters.
        /// </summary>
        public enum ConSTCommandVersion
        {
            Unknown = -1,
            Default,
            ForceTwoParameters,
            
        }

        /// <summary>
        /// Probes the framing while CommandVersion is Unknown. It sends with Default framing first
        /// and, if that fails with a non-empty error, sends again with ForceTwoParameters. The
        /// first framing that parses, judged with fixed AnalyseResult arguments, is stored. If
        /// neither parses, the state stays Unknown and the next call probes again, and the returned
        /// iResult is the last one sent.
        /// </summary>
        public override iResult Execute(ProtocolConst.RWMark mark, string command, params string[] values)
        {
            iResult rlt = new iResult();
            switch (CommandVersion)
            {
                case ConSTCommandVersion.Unknown:
                    string info = string.Empty;
                    iErrorCode error = new iErrorCode();

                    rlt = ExecuteDefault(mark, command, values);
                    if (AnalyseResult(out info, out error, rlt, command, 4, 3))
                    {
                        CommandVersion = ConSTCommandVersion.Default;
                    }
                    if (CommandVersion == ConSTCommandVersion.Unknown)
                    {
                        // A failed analysis that reports iErrorCode.Empty does not lead to the
                        // second framing being tried, so the state stays Unknown.
                        if (error != iErrorCode.Empty)
                        {
                            string info1 = string.Empty;
                            iErrorCode error1 = new iErrorCode();

                            rlt = ExecuteForceTwoParameters(mark, command, values);
                            if (AnalyseResult(out info1, out error1, rlt, command, 4, 3))
                            {
                                CommandVersion = ConSTCommandVersion.ForceTwoParameters;
                            }
                        }
                    }
                    break;
                case ConSTCommandVersion.Default:
                    rlt = ExecuteDefault(mark, command, values);
                    break;
                case ConSTCommandVersion.ForceTwoParameters:
                    rlt = ExecuteForceTwoParameters(mark,command,values);
                    break;

                default:
                    rlt = ExecuteDefault(mark, command, values);
                    break;
            }
            return rlt;
        }


        private iResult ExecuteDefault(ProtocolConst.RWMark mark, string command, params string[] values)
        {
            iResult rlt = base.Execute(mark, command, values);
            return rlt;
        }

        /// <summary>
        /// xxx:00
        /// xxx:1
        /// </summary>
        private iResult ExecuteForceTwoParameters(ProtocolConst.RWMark mark, string command, params string[] values)
        {
            // For example, command "OLRAM" with values "1" and "2:3" sends core "OLRAM" with
            // parameters "1", "2", "3". Command "MWORK" with no values sends "MWORK" with two
            // empty parameters.
            iResult rlt = new iResult();
            string coreCommand = string.Empty;
            List<string> parameters = new List<string>();
            string[] comands = command.Split(':');
            coreCommand = comands[0];
            if (comands.Length > 1)
            {
                // Text after the first ':' of the command becomes leading parameters, ahead of the
                // caller's values.
                parameters.AddRange(comands);
                parameters.RemoveAt(0);
            }
            foreach (var v in values)
            {
                string[] vs = v.Split(':');
                parameters.AddRange(vs);
            }
            // Pads with empty strings so the device always gets at least two parameters; longer
            // lists are passed through without trimming.
            while (parameters.Count < 2)
                parameters.Add(string.Empty);
            rlt = base.Execute(mark, coreCommand, parameters.ToArray());
            return rlt;
        }

        #region IVersionStringReadable Members

        /// <summary>
        /// The device counts as present only when the version read succeeds and isDPSEX accepts the
        /// returned string.
        /// </summary>
        public override bool IsExist()
        {
            var response = GetVersion();
            if (response.IsCorrect)
                if (isDPSEX(response.Result))
                    return true;
            return false;
        }

        #endregion

        #region ITestable Members

        public override bool Test()
        {
            return true;
        }

        #endregion

        #region INameAndSN Members

        public override string GetName()
        {
            return this.Name;
        }

        /// <summary>
        /// Stores a successfully read serial number in SN. A failed read returns an empty string
        /// and leaves any earlier SN in place.
        /// </summary>
        public override string GetSN()
        {
            var response = GetSerialNumber();
            if (response.IsCorrect)
            {
                SN = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Matches without regard to case on either substring "DPS-EX" or "DS", so "ds100" is
        /// accepted. versionPrefix must not be null, because ToUpper is called on it.
        /// </summary>
        public virtual bool isDPSEX(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("DPS-EX") || versionPrefix.ToUpper().Contains("DS"))
                return true;
            return false;
        }

        public iResponse SetDevType(string code)
        {
            string command = "OMODEL";
            var results = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int retry = 0; retry <= RetryCount; retry++)
            {
                // The value sent is "3721:" followed by code. Under ForceTwoParameters framing it
                // splits at the colons, so code "A1" becomes parameters "3721" and "A1".
                iResult result = Execute(ProtocolConst.RWMark.Write, command,"3721:" +code);
                results.Add(result);
                if (AnalyseResult(out content, out error, result, command, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(results);
                    error = iErrorCode.Fault3002;
                }
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }

        /// <summary>
        /// Returns the raw OMODEL reply text with no further parsing. On failure, the last parsed
        /// content is still returned next to the error.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            string command = "OMODEL";
            var results = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int retry = 0; retry <= RetryCount; retry++)
            {
                iResult response = Execute(ProtocolConst.RWMark.Read, command);
                results.Add(response);
                if (AnalyseResult(out content, out error, response, command, 4, 3))

                    return new iResponse<string>(results, content);
                // Runs on each failed attempt to replace the error's description using the fault
                // dictionary, keyed by the code AnalyseResult reported.
                error = GetDeviceErrorCode(error.Code);
                if (retry < RetryCount)
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, error, content);
        }
    }
}
