/*
 * Drives a CDPV08 device over the link set up by CDPTradCalBase. Each public method sends one or
 * more command strings, checks the reply with AnalyseResult, and wraps every raw result plus a
 * parsed value or error code in an iResponse. Most methods repeat an attempt until it succeeds or
 * RetryCount is exceeded, waiting RetryTimeSpan between attempts and keeping the results of all
 * attempts. SetPressureRange must send its commands in a fixed order with pauses between them.
 * GetSN stores the serial number in the base SN, and GetAtmosphere is built on
 * GetActuatorBoardData.
 */
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.Common;
using Selbera.Comm.Data.CDP;
using Selbera.Comm.Data.Common;
using Selbera.Comm.DataModels;
using Selbera.Comm.Protocols;
using Selbera.Comm.Core;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Net;
namespace Selbera.Comm.Devices
{
    [Serializable]
    public class CDPV08 : CDPTradCalBase
    {
        /// <summary>
        /// Every constructor lets the base class set up the transport (network address and port, a
        /// serial port, a settings object or an existing client) and then calls
        /// ConstructDefaultInfo, so Name is assigned only after the base constructor has run.
        /// </summary>
        public CDPV08(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public CDPV08(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public CDPV08(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        public CDPV08(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }
        public CDPV08(Selbera.Comm.Core.CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public CDPV08(Selbera.Comm.Core.ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs last in each constructor, so Name is CDPV08 whatever value may have been set before
        /// it.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.Name = "CDPV08";
        }

        /// <summary>
        /// The delegate passed to OnExecute turns the first reply line into a PressureRange and
        /// returns true only when both bounds parse as numbers; on false the range is
        /// PressureRange.Empty.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_Sensor()
        {
            return OnExecute<PressureRange>((string[] returnValue, out PressureRange result) =>
            {
                // Removes every "to" and splits on single spaces, then drops the empty pieces left
                // by double spaces; for example "0 to 100 kPa" becomes "0  100 kPa", then
                // ["0","","100","kPa"], then ["0","100","kPa"].
                var strNumbers = returnValue[0].Replace("to", "").Split(' ').ToList();
                strNumbers = strNumbers.Where(i => i != "").ToList();

                double lowerValue = double.NaN, upperValue = double.NaN;
                if (iAnalyzer.ICStringToDouble(strNumbers[0], out lowerValue) && iAnalyzer.ICStringToDouble(strNumbers[1], out upperValue))
                {
                    // A third token is parsed as the unit, so ["0","100","kPa"] gives 0–100 kPa,
                    // while a reply of only "0 to 100" gives 0–100 psi.
                    if (strNumbers.Count >= 3)
                        result = new PressureRange(lowerValue, upperValue, Domain.Unit.Parse(strNumbers[2]));
                    else
                        result = new PressureRange(lowerValue, upperValue, PressureUnit.psi);
                    return true;
                }
                else
                {
                    result = PressureRange.Empty;
                    return false;
                }
            }, "OSENSINFO", 4, 3);

        }
        /// <summary>
        /// Writes a new pressure range through four commands sent in order, with 300 ms between the
        /// checked steps. Within an attempt each checked step must parse and reply with text
        /// containing "OK", or the rest of that attempt is skipped and the whole sequence is
        /// repeated from the first command.
        /// </summary>
        public iResponse SetPressureRange(PressureRange range)
        {
            var stCmd = "ORNO";
            var ndCmd = "ORS";
            var rdCmd = "ORANA";
            var thCmd = "OROK";

            var results = new List<Commander.iResult>();
            var analyzeResult = string.Empty;
            var errorCode = new iErrorCode();

            // An empty range returns Fault4000 at once, before any command is sent.
            if (range.IsEmpty())
                return new iResponse(results, iErrorCode.Fault4000);

            // The loop has no exit condition of its own: it leaves on success or by the break
            // below, so RetryCount 2 gives at most three attempts (i = 0, 1, 2).
            for (var i = 0; ; i++)
            {
                var preResult1 = Execute(ConST.RWMark.Write, stCmd);
                var flag = true;
                if (flag)
                {
                    var result1 = Execute(ConST.RWMark.Write, ndCmd);
                    results.Add(result1);
                    // A parse failure and a reply without "OK" are handled the same way: both set
                    // Fault3002, replacing the code from AnalyseResult.
                    if (AnalyseResult(out analyzeResult, out errorCode, result1, ndCmd, 4, 3))
                    {
                        if (!analyzeResult.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            flag = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        flag = false;
                    }
                }

                if (flag)
                {
                    // Gives the device 300 ms after the previous step before the range values are
                    // sent.
                    Thread.Sleep(300);
                    // Arguments go out as lower, upper, unit in upper case, then the upper and
                    // lower bounds converted to kPa.
                    var result2 = Execute(ConST.RWMark.Write, rdCmd, new string[] 
                        { 
                            DataConverter.DoubleToICString(range.LowerValue), 
                            DataConverter.DoubleToICString(range.UpperValue), 
                            range.Unit.ToString().ToUpper(),
                            DataConverter.DoubleToICString(range.Upper.ToUnit(PressureUnit.kPa).Value),
                            DataConverter.DoubleToICString(range.Lower.ToUnit(PressureUnit.kPa).Value)
                        });
                    results.Add(result2);
                    if (AnalyseResult(out analyzeResult, out errorCode, result2, rdCmd, 4, 3))
                    {
                        if (!analyzeResult.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            flag = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        flag = false;
                    }
                }

                if (flag)
                {
                    Thread.Sleep(300);
                    var result3 = Execute(ConST.RWMark.Write, thCmd);
                    results.Add(result3);
                    if (AnalyseResult(out analyzeResult, out errorCode, result3, thCmd, 4, 3))
                    {
                        if (!analyzeResult.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            flag = false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        flag = false;
                    }
                }

                // Success needs all three checked steps to pass in the same attempt; results from
                // earlier failed attempts remain in the list.
                if (flag)
                    return new iResponse(results);
                if (i >= RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Only reached after a failed final attempt, and every failure path above sets
            // Fault3002, so this is the code returned.
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Reads the sensor serial number. Any reply that AnalyseResult accepts is returned as is,
        /// with no "OK" check; after the last failure the error code from AnalyseResult and the
        /// last parsed text are returned.
        /// </summary>
        public iResponse<string> GetSensorSN()
        {
            string cmd = "OSENSSN";

            var results = new List<Commander.iResult>();//CDP返回的命令结果集合
            string analyzeResult = string.Empty;//使用协议解析返回的结果
            iErrorCode errorCode = new iErrorCode();//可能的错误码

            //执行失败重试次数
            for (int i = 0; ; i++)
            {
                #region 组合pi命令，获取命令结果
                var result1 = Execute(ConST.RWMark.Read, cmd);
                results.Add(result1);
                #endregion

                #region 解析命令结果
                if (AnalyseResult(out analyzeResult, out errorCode, result1, cmd, 4, 3))
                {
                    return new iResponse<string>(results, analyzeResult);
                }
                //返回的结果不正确，重新获取
                #endregion

                //重试需要延时，等待CDP准备好
                if (i >= RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(results, errorCode, analyzeResult);
        }

        /// <summary>
        /// On success also stores the serial number in base SN; on failure returns an empty string
        /// and leaves SN unchanged.
        /// </summary>
        public override string GetSN()
        {
            var result = this.GetSensorSN();
            if (result.IsCorrect)
            {
                base.SN = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Writes the given text as the tag. The command is sent with a ":4" suffix but the reply
        /// is analysed under the bare name "TAG".
        /// </summary>
        public iResponse SetTAG(string type)
        {
            var cmd = "TAG";

            var results = new List<Commander.iResult>();//CDP返回的命令结果集合
            string analyzeResult = string.Empty;//使用协议解析返回的结果
            iErrorCode errorCode = new iErrorCode();//可能的错误码

            //执行失败重试次数
            for (int i = 0; ; i++)
            {
                #region 组合pi命令，获取命令结果
                var result1 = Execute(ConST.RWMark.Write, cmd + ":4", new string[] { type });
                results.Add(result1);
                #endregion

                #region 解析命令结果
                if (AnalyseResult(out analyzeResult, out errorCode, result1, cmd, 4, 3))
                {
                    // An accepted reply that does not contain "OK" still counts as a failure, with
                    // Fault3002, and is retried.
                    if (analyzeResult.Contains("OK"))
                        return new iResponse(results);
                    errorCode = iErrorCode.Fault3002;
                }
                #endregion

                //重试需要延时，等待CDP准备好
                if (i >= RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Reads the tag with the same ":4" suffix used by SetTAG and returns the parsed text
        /// without an "OK" check.
        /// </summary>
        public iResponse<string> GetTAG()
        {
            var cmd = "TAG";

            var results = new List<Commander.iResult>();//CDP返回的命令结果集合
            string analyzeResult = string.Empty;//使用协议解析返回的结果
            iErrorCode errorCode = new iErrorCode();//可能的错误码
            //执行失败重试次数
            for (int i = 0; ; i++)
            {
                #region 组合pi命令，获取命令结果
                var result1 = Execute(ConST.RWMark.Read, cmd + ":4");
                results.Add(result1);
                #endregion

                #region 解析命令结果
                if (AnalyseResult(out analyzeResult, out errorCode, result1, cmd, 4, 3))
                {
                    return new iResponse<string>(results, analyzeResult);
                }
                //返回的结果不正确，重新获取
                #endregion

                //重试需要延时，等待CDP准备好
                if (i >= RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(results, errorCode, analyzeResult);
        }

        /// <summary>
        /// Takes the pressure part of GetActuatorBoardData and turns it into a Pressure using the
        /// unit text the device reported.
        /// </summary>
        public iResponse<Pressure> GetAtmosphere()
        {
            var response = this.GetActuatorBoardData();
            // This list stays empty, so the response carries no raw command results, even though
            // GetActuatorBoardData collected them.
            var results = new List<iResult>();
            var result = new Pressure();
            var errorCode = new iErrorCode();

            if (response.IsCorrect)
            {
                result = new Pressure(response.Result.PressureValue, PressureUnit.Parse(response.Result.PressureUnit));
                return new iResponse<Pressure>(results, result);
            }
            else
            {
                // Any failure of the board read is reported as Fault3001, replacing that call's
                // own error code, and comes with a default Pressure.
                errorCode = iErrorCode.Fault3001;
                return new iResponse<Pressure>(results, errorCode, result);
            }
        }

        /// <summary>
        /// Reads one board record. The parsed tokens are used by position: [0] pressure value, [1]
        /// pressure unit, [2] temperature value, [3] temperature unit.
        /// </summary>
        public iResponse<ActuatorBoardData> GetActuatorBoardData()
        {
            var cmd = "BMP";

            var results = new List<Commander.iResult>();//CDP返回的命令结果集合

            string[] analyzeResult = new string[] { };//使用协议解析返回的结果
            iErrorCode errorCode = new iErrorCode();//可能的错误码
            var result = new ActuatorBoardData();

            for (int i = 0; ; i++)
            {
                var result1 = Execute(ConST.RWMark.Read, cmd);
                results.Add(result1);
                if (AnalyseResult(out analyzeResult, out errorCode, result1, cmd, 5, 3, 4))
                {
                    bool flag = true;

                    double TemperatureValue = double.NaN, PressureValue = double.NaN;

                    // If either number fails to parse, the attempt is marked bad, but the unit
                    // check below still runs.
                    if (!iAnalyzer.ICStringToDouble(analyzeResult[0], out PressureValue) || !iAnalyzer.ICStringToDouble(analyzeResult[2], out TemperatureValue))
                        flag = false;//返回结果不是正确的数字格式

                    // Both unit texts must be recognised before anything is stored; if they are
                    // not, the attempt fails with Fault3001 and result keeps its earlier contents.
                    if (PressureUnit.IsUnit(analyzeResult[1]) && TemperatureUnit.IsUnit(analyzeResult[3]))
                    {
                        //数据正确，则保存并退出
                        result.PressureValue = PressureValue;
                        result.PressureUnit = analyzeResult[1];
                        result.TemperatureValue = TemperatureValue;
                        result.TemperatureUnit = analyzeResult[3];
                        if (flag)
                            return new iResponse<ActuatorBoardData>(results, result);
                        // Reached when the units are valid but a number is not, so result already
                        // holds this attempt's fields while the call retries.
                        errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = iErrorCode.Fault3001;                    
                }
                //返回的结果不正确，重新获取
                //重试需要延时，等待CDP准备好
                if (i >= RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            // After the last failure the returned result may still hold values from an earlier
            // attempt, next to Fault3001 or the AnalyseResult code.
            return new iResponse<ActuatorBoardData>(results, errorCode, result);
        }

        /// <summary>
        /// Reads two frequency values from tokens [0] and [2] of the parsed reply; the other tokens
        /// are not used.
        /// </summary>
        public iResponse<FrequencyData> GetFrequency()
        {
            var cmd = "MFREQ";

            var results = new List<Commander.iResult>();//CDP返回的命令结果集合

            string[] analyzeResult = new string[] { };//使用协议解析返回的结果
            iErrorCode errorCode = new iErrorCode();//可能的错误码
            var result = new FrequencyData();

            for (int i = 0; ; i++)
            {
                var result1 = Execute(ConST.RWMark.Read, cmd);
                results.Add(result1);
                if (AnalyseResult(out analyzeResult, out errorCode, result1, cmd, 7, 3, 4))
                {
                    bool flag = true;

                    double FrequencyData1 = double.NaN, FrequencyData2 = double.NaN;

                    if (!iAnalyzer.ICStringToDouble(analyzeResult[0], out FrequencyData1))
                        flag = false;//返回结果不是正确的数字格式
                    if (!iAnalyzer.ICStringToDouble(analyzeResult[2], out FrequencyData2))
                        flag = false;//返回结果不是正确的数字格式

                    //数据正确，则保存并退出
                    result.FrequencyData1 = FrequencyData1;
                    result.FrequencyData2 = FrequencyData2;
                    // Both fields are stored before the check, so a failed attempt still leaves
                    // whatever the parser produced in result; only an attempt where both parse
                    // returns success.
                    if (flag)
                        return new iResponse<FrequencyData>(results, result);
                    errorCode = iErrorCode.Fault3001;
                }
                //返回的结果不正确，重新获取
                //重试需要延时，等待CDP准备好
                if (i >= RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<FrequencyData>(results, errorCode, result);
        }

        /// <summary>
        /// Marks the device as tested by writing the text "Test Done!" as the argument of the
        /// command in ndCmd; stCmd here is the argument text, not a command. The reply must contain
        /// "OK", or the call retries and finally reports Fault3002.
        /// </summary>
        public iResponse SetTestDoneFlag()
        {
            var stCmd = "Test Done!";
            var ndCmd = "OTYPE";
 
            var results = new List<Commander.iResult>();
            var analyzeResult = string.Empty;
            var errorCode = new iErrorCode();

            //执行失败重试次数
            for (var i = 0; ; i++)
            {
                var result = Execute(ConST.RWMark.Write, ndCmd, new string[] { stCmd });
                results.Add(result);
                if (AnalyseResult(out analyzeResult, out errorCode, result, ndCmd, 4, 3))
                {
                    if (analyzeResult.Contains("OK"))
                        return new iResponse(results);
                    errorCode = iErrorCode.Fault3002;
                }

                if (i >= RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Reads the stored code text back and returns it without an "OK" check; SetTestDoneFlag
        /// writes through a different command name.
        /// </summary>
        public iResponse<string> GetTestDoneFlag()
        {
            var cmd = "OCODE";

            var results = new List<Commander.iResult>();//CDP返回的命令结果集合
            string analyzeResult = string.Empty;//使用协议解析返回的结果
            iErrorCode errorCode = new iErrorCode();//可能的错误码
            //执行失败重试次数
            for (int i = 0; ; i++)
            {
                #region 组合pi命令，获取命令结果
                var result1 = Execute(ConST.RWMark.Read, cmd);
                results.Add(result1);
                #endregion

                #region 解析命令结果
                if (AnalyseResult(out analyzeResult, out errorCode, result1, cmd, 4, 3))
                {
                    return new iResponse<string>(results, analyzeResult);
                }
                //返回的结果不正确，重新获取
                #endregion

                //重试需要延时，等待CDP准备好
                if (i >= RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(results, errorCode, analyzeResult);
        }

        /// <summary>
        /// Upper-cases the prefix and looks for CDPV08 anywhere in it, so "cdpv08" and "XCDPV08.1"
        /// both match.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CDPV08"))
                return true;
            return false;
        }
    }
}
