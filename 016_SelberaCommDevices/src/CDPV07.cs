/*
 * Sends text commands through the base class's Execute to read range details, barometric pressure,
 * calibration dates and a model code, and to write barometric calibrations, numbered ranges and
 * the model code. Each command method runs the same loop: send one command, append the raw result
 * to a list, check it with AnalyseResult, then parse fields or look for "OK". A failed attempt
 * records an error code, sleeps RetryTimeSpan and tries again until retry passes RetryCount. The
 * response carries every raw result plus the parsed value or the last error. The methods share no
 * state, so no order among the multi-range commands is enforced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Net;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Mathematics;
using Selbera.Domain;
using Selbera.Comm.Data;
using Selbera.Comm.Data.CDP;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public class CDPV07 : CDPTradCalBase
    {

        #region Constructors
        /// <summary>
        /// Every constructor hands its transport arguments to the base and then sets Name, so the
        /// name does not depend on how the connection is made.
        /// </summary>
        public CDPV07(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public CDPV07(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public CDPV07(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        public CDPV07(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }
        //不进行详细构造设定,直接由原始信息进行设定
        public CDPV07(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public CDPV07(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        private void ConstructDefaultInfo()
        {
            this.Name = "CDPV07";
        }
        #endregion
        /// <summary>
        /// The test upper-cases the prefix and checks for a substring, so "cdpv07" and "XCDPV07B"
        /// both return true.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CDPV07")) return true;
            else return false;
        }



        /// <summary>
        /// Reads ORAN and splits the reply into four fields: lower bound with unit, upper bound
        /// with unit, a pressure type letter and an accuracy code. Any parse failure becomes
        /// Fault3001 and a retry. Once retries run out, the last partly parsed info is returned
        /// with the error.
        /// </summary>
        public iResponse<PressureRangeDetailedInfo> GetPressureRangeDetailedInfo()
        {
            string order = "ORAN";
            List<iResult> results = new List<iResult>();
            string[] requestInfo = new string[0];
            iErrorCode returnErrorCode = new iErrorCode();
            PressureRangeDetailedInfo info = new PressureRangeDetailedInfo();
            PressureRange range = new PressureRange();
            PressureType type = PressureType.UnKnown;
            Accuracy accuracy = new Accuracy();
            // Attempts continue while retry has not passed RetryCount. With RetryCount 2, the
            // command is sent three times with two sleeps in between, and every method below
            // counts the same way.
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Read, order);
                results.Add(result);

                // When AnalyseResult rejects the reply, its own error code stays in
                // returnErrorCode for this attempt and nothing is parsed.
                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 7, 3, 4))
                {
                    //量程
                    bool success = true;
                    string rangeLower=string.Empty;
                    string rangeUpper = string.Empty;
                    string stuff1 = string.Empty;
                    // The lower bound may be negative, so '-' is treated as part of the number
                    // here. The first other character starts the unit suffix: "-100kPa" splits
                    // into "-100" and "kPa". If no such character occurs, both strings stay empty.
                    for (int i = 0; i < requestInfo[0].Length; i++)
                    {
                        if ((requestInfo[0][i] < '0' || requestInfo[0][i] > '9') && requestInfo[0][i] != ' ' && requestInfo[0][i] != '.' && requestInfo[0][i] != '-')
                        {
                            rangeLower = requestInfo[0].Substring(0, i);
                            stuff1 = requestInfo[0].Substring(i, requestInfo[0].Length - i);
                            break;
                        }
                    }

                    // Here '-' is not allowed, and the suffix must equal the lower bound's
                    // exactly, case included. "200kPa" passes after "-100kPa", but "200KPA" fails,
                    // and "-5kPa" splits at index 0 and fails the suffix test. With no suffix at
                    // all, rangeUpper stays empty and the suffix check never runs.
                    for (int i = 0; i < requestInfo[1].Length; i++)
                    {
                        if ((requestInfo[1][i] < '0' || requestInfo[1][i] > '9') && requestInfo[1][i] != ' ' && requestInfo[1][i] != '.')
                        {
                            rangeUpper = requestInfo[1].Substring(0, i);
                            if (!stuff1.Equals(requestInfo[1].Substring(i, requestInfo[1].Length - i))) success = false;
                            break;
                        }
                    }

                    double rL = double.NaN;
                    double rU = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(rangeLower, out rL) || !iAnalyzer.ICStringToDouble(rangeUpper, out rU)) success = false;
                    // Only the lower bound's suffix chooses the unit. An unrecognised unit fails
                    // the read, but the range is still built from whatever parsed.
                    Unit rUnit = PressureUnit.Parse(stuff1);
                    if (rUnit == PressureUnit.unknown) success = false;
                    range = new PressureRange(rL, rU, rUnit);

                    // "S" maps to PressureType.S; any letter outside G, A, D, S, V fails the
                    // read.
                    switch (requestInfo[2])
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
                            success = false;
                            break;
                    }

                    // Codes 1 to 6 select fixed accuracy values. A code of zero or below fails the
                    // read.
                    int accInt = iAnalyzer.GetIntValue(requestInfo[3], -1);
                    if (accInt > 0)
                    {
                        switch (accInt)
                        {
                            case 1:
                                accuracy.Value = 0.2;
                                break;
                            case 2:
                                accuracy.Value = 0.1;
                                break;
                            case 3:
                                accuracy.Value = 0.05;
                                break;
                            case 4:
                                accuracy.Value = 0.02;
                                break;
                            case 5:
                                accuracy.Value = 0.025;
                                break;
                            case 6:
                                accuracy.Value = 0.008;
                                break;
                            default:
                                // Codes 101 to 255 hold the accuracy directly as (code - 100) /
                                // 100, e.g. 105 gives 0.05 and 250 gives 1.5. Codes 7 to 100 read
                                // as 0 but still count as success. Code 6 means 0.008, as in
                                // GetManyRangeInfoByID.
                                if (accInt>100&&accInt<=255) accuracy.Value = (accInt-100)/100.0;
                                else if (accInt>6&&accInt<=100)accuracy.Value = 0;
                                else 
                                { success = false;
                                 // Only codes above 255 reach this branch, because 1 to 6 have
                                 // their own cases and 7 to 255 are handled above.
                                 accuracy.Value=double.NaN;
                                }
                                break;
                        }
                    }
                    else
                        success = false;
                    // The info is rebuilt on every attempt that passed AnalyseResult, including
                    // failed ones, so the final response holds what the last such reply yielded.
                    info =new PressureRangeDetailedInfo(range, type, accuracy);                 
                    if (success) return new iResponse<PressureRangeDetailedInfo>(results,info);
                    else returnErrorCode = iErrorCode.Fault3001;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRangeDetailedInfo>(results, returnErrorCode,info);
        }
        /// <summary>
        /// Reads BMP and expects a value field and a unit field. If PressureUnit.IsUnit rejects the
        /// unit, no Pressure is built, so the final response holds the Pressure from an earlier
        /// attempt or the default one.
        /// </summary>
        public iResponse<Pressure> GetAtmosphere()
        {
            string order = "BMP";
            List<iResult> results = new List<iResult>();
            string[] requestInfo = new string[0];
            iErrorCode returnErrorCode = new iErrorCode();
            Pressure press = new Pressure();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Read, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 5, 3, 2))
                {
                    bool success = true;
                    double p = double.NaN;
                    // A bad number on its own still lets the Pressure be built from a valid unit.
                    // Only the success flag keeps it from being returned.
                    if (!iAnalyzer.ICStringToDouble(requestInfo[0], out p)) success = false;
                    if (PressureUnit.IsUnit(requestInfo[1]))
                    {
                        press = new Pressure(p, PressureUnit.Parse(requestInfo[1]));
                        if (success) return new iResponse<Pressure>(results, press);
                        else returnErrorCode = iErrorCode.Fault3001;
                    }
                    else returnErrorCode = iErrorCode.Fault3001;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(results, returnErrorCode,press);
        }
        /// <summary>
        /// Sends the given pressure as a calibration to BMPFCAL, or to BMPUCAL when UserData is
        /// selected. Any reply text containing "OK" counts as success; anything else is Fault3002
        /// and is retried.
        /// </summary>
        public iResponse CalibrateAtmophPressure(Pressure atmospherePressure, BMPDataType bmpDataType)
        {
            string order = "BMPFCAL";
            if (bmpDataType == BMPDataType.UserData) order = "BMPUCAL";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                // The arguments are a leading "1", the value converted by
                // DataConverter.DoubleToICString, and the unit's display text upper-cased.
                var result = Execute(ConST.RWMark.Write, order, 
                    new string[] { "1", DataConverter.DoubleToICString(atmospherePressure.Value),atmospherePressure.Unit.Display.ToUpper()});
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    if (requestInfo.Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);
        }

        /// <summary>
        /// Reads the same BMPFCAL or BMPUCAL command that CalibrateAtmophPressure writes, and
        /// parses the value and unit exactly as GetAtmosphere does.
        /// </summary>
        public iResponse<Pressure> GetAtmophPressureDiffer(BMPDataType bmpDataType)
        {
            string order ="BMPFCAL";
            if (bmpDataType == BMPDataType.UserData) order = "BMPUCAL";
            List<iResult> results = new List<iResult>();
            string[] requestInfo = new string[0];
            iErrorCode returnErrorCode = new iErrorCode();
            Pressure press = new Pressure();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Read, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 5, 3, 2))
                {
                    bool success = true;
                    double p = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(requestInfo[0], out p)) success = false;
                    if (PressureUnit.IsUnit(requestInfo[1]))
                    {
                        press = new Pressure(p, PressureUnit.Parse(requestInfo[1]));
                        if (success) return new iResponse<Pressure>(results, press);
                        else returnErrorCode = iErrorCode.Fault3001;
                    }
                    else returnErrorCode = iErrorCode.Fault3001;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(results, returnErrorCode, press);
        }
        /// <summary>
        /// Writes a calibration date to BMPFCALDATE, or to BMPUCALDATE for user data. Only year,
        /// month and day are sent, joined by '-' without zero padding, so month 3 and day 7 end as
        /// "-3-7". The time of day is dropped.
        /// </summary>
        public iResponse SetBMPCalDate(DateTime dt, BMPDataType dataType)
        {
            string order = "BMPFCALDATE";
            if(dataType==BMPDataType.UserData)order = "BMPUCALDATE";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Write, order,
                    new string[] { dt.Year.ToString() + "-" + dt.Month.ToString() + "-" + dt.Day.ToString() });
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    if (requestInfo.Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);

        }

        /// <summary>
        /// Reads the date from the same command SetBMPCalDate writes and parses it with
        /// DateTime.TryParse, which follows the current culture.
        /// </summary>
        public iResponse<DateTime> GetBMPCalDate(BMPDataType dataType)
        {
            string order = "BMPFCALDATE";
            if (dataType == BMPDataType.UserData) order = "BMPUCALDATE";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            DateTime dt = DateTime.MinValue; ;
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Read, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    // A failed TryParse sets dt to DateTime.MinValue, which is also its starting
                    // value. Every failed call therefore returns MinValue with the error.
                    if(DateTime.TryParse(requestInfo,out dt))return new iResponse<DateTime>(results, dt);
                    else returnErrorCode = iErrorCode.Fault3001;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<DateTime>(results, returnErrorCode,dt);
        }
        /// <summary>
        /// Sends OMRS as a write with no arguments. "OK" in the reply means success; anything else
        /// is Fault3002.
        /// </summary>
        public iResponse StartManyRangeWirte()
        {
            string order = "OMRS";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Write, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    if (requestInfo.Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);
        }
        /// <summary>
        /// Writes the range count to OMRSUM as text produced by DataConverter.DoubleToICString.
        /// </summary>
        public iResponse SetManyRangeCount(int count)
        {
            string order = "OMRSUM";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            // Counts above 5 are rejected with Fault4000 before anything is sent, so the result
            // list comes back empty. Zero and negative counts are not checked here and go to the
            // device.
            if (count > 5)
            {
                returnErrorCode =iErrorCode.Fault4000;
                return new iResponse(results, returnErrorCode);
            }
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Write, order,new string[]{DataConverter.DoubleToICString(count)});
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    if (requestInfo.Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);
        }
        public iResponse<int> GetManyRangeCount()
        {
            string order = "OMRSUM";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            // The final response carries -1 when no attempt got past AnalyseResult.
            Int32 count=-1;
            iErrorCode returnErrorCode = new iErrorCode();

            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Read, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    // A reply that is not an integer sets Fault3001 and is retried, and count
                    // may be 0 from the failed TryParse.
                    if (Int32.TryParse(requestInfo,out count))
                    {
                        return new iResponse<int>(results, count);
                    }
                    else returnErrorCode = iErrorCode.Fault3001;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<int>(results, returnErrorCode,count);
        }
        /// <summary>
        /// Writes one numbered range as a single RANGE argument. The accuracy is turned back into
        /// the device code that GetManyRangeInfoByID decodes: the six fixed values map to codes 1
        /// to 6, and any other value goes through value * 100 + 100.
        /// </summary>
        public iResponse SetManyRangeInfo(int id,PressureRangeDetailedInfo rangeInfo)
        {
            string order = "RANGE";
            List<iResult> results = new List<iResult>();
            string[] requestInfo = new string[0];
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                int acc = 0;
                double accValue = rangeInfo.Accuracy.Value;
                // These are exact double comparisons. A value that differs from the literal only
                // by rounding falls through to the formula below.
                if (accValue == 0.2)
                    acc = 1;
                else if (accValue == 0.1)
                    acc = 2;
                else if (accValue == 0.05)
                    acc = 3;
                else if (accValue == 0.02)
                    acc = 4;
                else if (accValue == 0.025)
                    acc = 5;
                else if (accValue == 0.008)
                    acc = 6;
                else
                {
                    // Convert.ToInt32 rounds to the nearest integer: 1.5 gives 250 and 0.5 gives
                    // 150, and both are sent as is. 0 gives 100, which lands in the 7-to-100
                    // branch and is sent as 0. Results below 7 or above 255 also leave acc at 0. A
                    // NaN accuracy makes Convert.ToInt32 throw OverflowException.
                    int temp=Convert.ToInt32(rangeInfo.Accuracy.Value*100+100);
                    if (temp>100&&temp<256)acc= temp;
                    else if (temp > 6 && temp < 101) acc = 0;
                }

                // The fields are joined with colons as id:lower:upper:UNIT:type:acc. The bounds
                // use the invariant number format, and the type uses the enum's name.
                string input = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}:{2}:{3}:{4}:{5}",id, rangeInfo.Range.LowerValue, rangeInfo.Range.UpperValue,
                    rangeInfo.Range.Unit.Display.ToUpper(), rangeInfo.Type, acc);
                var result = Execute(ConST.RWMark.Write, order, new string[]{input});
                string returnstr = System.Text.Encoding.UTF8.GetString(result.Data);
                
                results.Add(result);

                // This write checks its reply with its own field layout, and "OK" is looked for in
                // the first field only.
                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 5, 4, 1))
                {
                    if (requestInfo[0].Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);
        }
        /// <summary>
        /// Reads RANGE for one id and expects five separate fields: lower, upper, unit, type letter
        /// and accuracy code. Unlike ORAN, the bounds and unit arrive already split, and the
        /// accuracy is tagged as a percent. Decoding otherwise matches
        /// GetPressureRangeDetailedInfo.
        /// </summary>
        public iResponse<PressureRangeDetailedInfo> GetManyRangeInfoByID(int id)
        {
            string order = "RANGE";
            List<iResult> results = new List<iResult>();
            string[] requestInfo = new string[0];
            iErrorCode returnErrorCode = new iErrorCode();
            PressureRangeDetailedInfo info = new PressureRangeDetailedInfo();
            PressureRange range = new PressureRange();
            PressureType type = PressureType.UnKnown;
            Accuracy accuracy = new Accuracy() { Unit=AccuracyUnit.Percent};
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Read, order,new string[]{DataConverter.DoubleToICString(id)});
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 9, 4,5))
                {
                    //量程
                    bool success = true;
                    // A reply with fewer than five fields jumps back to the loop start and skips
                    // retry++ and the sleep. It is resent at once and does not use up RetryCount.
                    if (requestInfo.Length < 5) continue;
                    string rangeLower =requestInfo[0];
                    string rangeUpper =requestInfo[1];
                    string stuff1 = requestInfo[2];
                    
                    double rL = double.NaN;
                    double rU = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(rangeLower, out rL) || !iAnalyzer.ICStringToDouble(rangeUpper, out rU)) success = false;
                    Unit rUnit = PressureUnit.Parse(stuff1);
                    if (rUnit == PressureUnit.unknown) success = false;
                    range = new PressureRange(rL, rU, rUnit);

                    switch (requestInfo[3])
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
                            success = false;
                            break;
                    }

                    // Code 6 means 0.008, and 7 to 100 read as 0.
                    int accInt = iAnalyzer.GetIntValue(requestInfo[4], -1);
                    if (accInt > 0)
                    {
                        switch (accInt)
                        {
                            case 1:
                                accuracy.Value = 0.2;
                                break;
                            case 2:
                                accuracy.Value = 0.1;
                                break;
                            case 3:
                                accuracy.Value = 0.05;
                                break;
                            case 4:
                                accuracy.Value = 0.02;
                                break;
                            case 5:
                                accuracy.Value = 0.025;
                                break;
                            case 6:
                                accuracy.Value = 0.008;
                                break;
                            default:
                                if (accInt > 100 && accInt <= 255) accuracy.Value = (accInt-100) / 100.0;
                                else if (accInt > 5 && accInt <= 100) accuracy.Value = 0;
                                else
                                {
                                    success = false;
                                    // Only codes above 255 reach this branch, because 1 to 6 have
                                    // their own cases.
                                    accuracy.Value = double.NaN;
                                }
                                break;
                        }
                    }
                    else
                        success = false;
                    info = new PressureRangeDetailedInfo(range, type, accuracy);
                    if (success) return new iResponse<PressureRangeDetailedInfo>(results, info);
                    else returnErrorCode = iErrorCode.Fault3001;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRangeDetailedInfo>(results, returnErrorCode, info);
        }
        /// <summary>
        /// Sends OMROK with no arguments. "OK" in the reply means success; anything else is
        /// Fault3002 and is retried.
        /// </summary>
        public iResponse SaveManyRangeInfo()
        {
            string order = "OMROK";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Write, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    if (requestInfo.Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);
        }
        /// <summary>
        /// Sends OMRNO with no arguments and uses the same "OK" test and retry loop as the other
        /// multi-range writes.
        /// </summary>
        public iResponse StopManyRangeWirte()
        {
            string order = "OMRNO";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Write, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    if (requestInfo.Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);

        }
        /// <summary>
        /// Sends OMRCL with no arguments. "OK" in the reply means success; anything else is
        /// Fault3002.
        /// </summary>
        public iResponse ClearManyRangeInfo()
        {
            string order = "OMRCL";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Write, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    if (requestInfo.Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);
        }
        /// <summary>
        /// Writes the model code after a fixed "3721:" prefix, so code "ABC" goes out as
        /// "3721:ABC". The code itself is not checked before sending.
        /// </summary>
        public iResponse SetDevType(string code)
        {
            string order = "OMODEL";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Write, order,new string[]{"3721:"+code});
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                {
                    if (requestInfo.Contains("OK")) return new iResponse(results);
                    else returnErrorCode = iErrorCode.Fault3002;
                }
                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, returnErrorCode);

        }
        /// <summary>
        /// Returns the reply text as the model as soon as AnalyseResult accepts it, with no further
        /// parsing or "OK" test.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            string order = "OMODEL";
            List<iResult> results = new List<iResult>();
            string requestInfo = string.Empty;
            iErrorCode returnErrorCode = new iErrorCode();
            int retry = 0;
            while (true)
            {
                var result = Execute(ConST.RWMark.Read, order);
                results.Add(result);

                if (AnalyseResult(out requestInfo, out returnErrorCode, result,
                    order, 4, 3))
                    return new iResponse<string>(results, requestInfo);

                // On a rejected reply, the error is replaced by GetDeviceErrorCode applied to
                // AnalyseResult's code. No other method in this class does this.
                returnErrorCode = GetDeviceErrorCode(returnErrorCode.Code);

                retry++;
                if (retry > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            // After the last retry, the response carries the final requestInfo together with the
            // error.
            return new iResponse<string>(results, returnErrorCode,requestInfo);
        }
    }
}
