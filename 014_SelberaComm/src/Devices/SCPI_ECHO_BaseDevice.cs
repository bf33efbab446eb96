using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// SCPI with echo. A request is one or more SCPI commands joined by ";:" and ended with
    /// CmdPostfixs ('\n'). The device answers each command with "HEADER,OK,value" or
    /// "HEADER,ERROR,code[,text]", where HEADER echoes the command without its arguments; the
    /// answers are joined by ';' and end with '\n'. A device or command without echo
    /// (IsSupportECHO false) answers with the bare value. The OnExecute forms send, parse, hand the
    /// values to a parser and retry RetryCount times, RetryTimeSpan apart, under ExecuteLock.
    /// </summary>
    [Serializable]
    public class SCPI_ECHO_BaseDevice : BaseDevice
    {
        private static readonly Regex EchoRegex = new Regex("(?:^|;)([\\w\\?:*\\[\\].+\\-]+),(OK|ERROR),", RegexOptions.IgnoreCase);

        public SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) { ConstructDefaultInfo(); }
        public SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port) : base(ipAddress, port) { ConstructDefaultInfo(); }
        public SCPI_ECHO_BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { ConstructDefaultInfo(); }
        public SCPI_ECHO_BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting) : base(serialPortName, defaultDeviceCommSetting) { ConstructDefaultInfo(); }
        public SCPI_ECHO_BaseDevice(string serialPortName) : this(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None)) { }
        public SCPI_ECHO_BaseDevice(ushort vid, ushort pid, string location) : base(vid, pid, location) { ConstructDefaultInfo(); }
        public SCPI_ECHO_BaseDevice(CommSettings settings) : base(settings) { ConstructDefaultInfo(); }
        public SCPI_ECHO_BaseDevice(ICommClient commInstance) : base(commInstance) { ConstructDefaultInfo(); }

        private void ConstructDefaultInfo()
        {
            CmdPostfixs = new char[] { '\n' };
            Policy = new iPolicy(1000, 100, 1, CmdPostfixs);
        }

        /// <summary>
        /// Whether replies echo the command header. Off, the whole reply is the value.
        /// </summary>
        public bool IsSupportECHO { get; set; } = true;

        #region Execute: one exchange, no retry

        public iResult Execute(params string[] commands)
        {
            return Execute(Policy, commands);
        }

        /// <summary>
        /// The values of a good reply are set on the result (ReturnValue).
        /// </summary>
        public iResult Execute(iPolicy policy, params string[] commands)
        {
            iResult result = Execute(new iSCPICommand(CmdPostfixs, CommInstance.Settings.Encoding, commands), policy);
            string[] values;
            iErrorCode errCode;
            if (AnalyseResult(out values, out errCode, result))
                result.AppendReturnValues(values);
            return result;
        }

        /// <summary>
        /// Sends without waiting; the result carries the command and no reply.
        /// </summary>
        public iResult ExetuteNonQuery(string command)
        {
            iCommand cmd = new iSCPICommand(CmdPostfixs, CommInstance.Settings.Encoding, command);
            ExetuteNonQuery(cmd);
            return new iResult(CommInstance, cmd, Policy);
        }

        public virtual iResponse<string> IDN()
        {
            return OnExecute<string>(Joined, "*IDN?");
        }

        #endregion

        #region AnalyseResult: parse one reply

        /// <summary>
        /// Reads the values out of a reply: the text after each "HEADER,OK," up to the next answer.
        /// Fails with Fault0000 for no reply, Fault2011 for a reply in no echo form, Fault2002 when
        /// the first header is not the first command's, and the device's code and text for an
        /// ERROR answer.
        /// </summary>
        public bool AnalyseResult(out string[] returnValue, out iErrorCode errCode, iResult result)
        {
            return AnalyseResult(out returnValue, out errCode, result, IsSupportECHO);
        }

        private bool AnalyseResult(out string[] returnValue, out iErrorCode errCode, iResult result, bool isSupportEcho)
        {
            returnValue = new string[0];
            errCode = iErrorCode.Empty;
            if (result == null || !result.IsCorrect || result.Data.Length == 0)
            {
                errCode = iErrorCode.Fault0000;
                return false;
            }
            string msg = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
            if (!isSupportEcho)
            {
                returnValue = new string[] { msg };
                return true;
            }
            MatchCollection matches = EchoRegex.Matches(msg);
            if (matches.Count == 0)
            {
                errCode = iErrorCode.Fault2011;
                return false;
            }
            string sent = result.GetCommandString().TrimEnd(CmdPostfixs).Split(new string[] { ";:" }, StringSplitOptions.None)[0];
            if (!string.Equals(HeaderOf(sent), HeaderOf(matches[0].Groups[1].Value), StringComparison.OrdinalIgnoreCase))
            {
                errCode = iErrorCode.Fault2002;
                return false;
            }
            List<string> values = new List<string>();
            for (int i = 0; i < matches.Count; i++)
            {
                int start = matches[i].Index + matches[i].Length;
                int end = i + 1 < matches.Count ? matches[i + 1].Index : msg.Length;
                string value = msg.Substring(start, end - start);
                if (!string.Equals(matches[i].Groups[2].Value, "OK", StringComparison.OrdinalIgnoreCase))
                {
                    string[] parts = value.Split(new char[] { ',' }, 2);
                    errCode = new iErrorCode(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : string.Empty);
                    return false;
                }
                values.Add(value);
            }
            returnValue = values.ToArray();
            return true;
        }

        private static string HeaderOf(string command)
        {
            return command.Trim().Split(' ')[0].TrimStart(':');
        }

        /// <summary>
        /// The values joined by ';' (one command gives its value).
        /// </summary>
        public bool AnalyseResult(out string returnValue, out iErrorCode errCode, iResult result)
        {
            string[] values;
            bool ok = AnalyseResult(out values, out errCode, result);
            returnValue = string.Join(";", values);
            return ok;
        }

        /// <summary>
        /// For writes: true when the reply holds no ERROR answer.
        /// </summary>
        public bool AnalyseResult(out bool returnValue, out iErrorCode errCode, iResult result)
        {
            string[] values;
            return returnValue = AnalyseResult(out values, out errCode, result);
        }

        /// <summary>
        /// Parses the reply, then the values with the handler; a handler that refuses or throws
        /// gives Fault3001.
        /// </summary>
        public bool AnalyseResult<T>(out T returnValue, out iErrorCode errCode, iResult result, AnalyseReturnValueHandler<T> analyseReturnValue)
        {
            returnValue = default(T);
            string[] values;
            if (!AnalyseResult(out values, out errCode, result)) return false;
            return Parse(values, analyseReturnValue, out returnValue, ref errCode);
        }

        /// <summary>
        /// As the handler form; a parser that returns null or throws gives Fault3001. Values are
        /// those of the reply, or those a caller set on the result with AppendReturnValues.
        /// </summary>
        public bool AnalyseResult<T>(out T returnValue, out iErrorCode errCode, iResult result, Func<string[], T> analyseReturnValue)
        {
            returnValue = default(T);
            string[] values;
            if (!AnalyseResult(out values, out errCode, result)) return false;
            if (result.ReturnValue.Length > 0) values = result.ReturnValue;
            return Parse(values, (string[] v, out T r) => (r = analyseReturnValue(v)) != null, out returnValue, ref errCode);
        }

        #endregion

        #region OnExecute: exchange, parse and retry

        /// <summary>
        /// Runs the exchange until the check passes or the retries are spent; the response keeps
        /// every attempt and, on failure, the last error.
        /// </summary>
        private iResponse<T> Retry<T>(iPolicy policy, string[] commands, bool isSupportEcho, int valueCount, AnalyseReturnValueHandler<T> analyse)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errCode = iErrorCode.Empty;
                for (int attempt = 0; ; attempt++)
                {
                    iResult result = Execute(policy, commands);
                    results.Add(result);
                    string[] values;
                    T value;
                    if (AnalyseResult(out values, out errCode, result, isSupportEcho))
                    {
                        if (values.Length < valueCount)
                            errCode = iErrorCode.Fault2001;
                        else if (Parse(values, analyse, out value, ref errCode))
                            return new iResponse<T>(results, value);
                    }
                    if (attempt >= RetryCount) break;
                    Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse<T>(results, errCode);
            }
        }

        private static bool Joined(string[] values, out string result)
        {
            result = string.Join(";", values);
            return true;
        }

        public iResponse<string> OnExecute(params string[] commands)
        {
            return OnExecute(Policy, commands);
        }

        public iResponse<string> OnExecute(iPolicy policy, params string[] commands)
        {
            return OnExecute<string>(Joined, policy, commands);
        }

        public virtual iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, params string[] commands)
        {
            return OnExecute(analyseReturnValue, Policy, commands);
        }

        public virtual iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, iPolicy policy, params string[] commands)
        {
            return Retry(policy, commands, IsSupportECHO, 0, analyseReturnValue);
        }

        /// <summary>
        /// isSupportEcho for this exchange only, e.g. false for a ConST command passed through
        /// ("255:R:PMMODE"), which is answered without echo.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, bool isSupportEcho, params string[] commands)
        {
            return Retry(Policy, commands, isSupportEcho, 0, analyseReturnValue);
        }

        /// <summary>
        /// The reply must hold at least valueCount values (Fault2001).
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, int valueCount, params string[] commands)
        {
            return Retry(Policy, commands, IsSupportECHO, valueCount, analyseReturnValue);
        }

        /// <summary>
        /// The handler checks the values against the parameter written.
        /// </summary>
        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Check<T> analyseReturnValue, T parameter, params string[] commands)
        {
            return Retry(Policy, commands, IsSupportECHO, 0, (string[] v, out bool r) => r = analyseReturnValue(v, parameter));
        }

        public iResponse OnExecute(AnalyseReturnValueHandler analyseReturnValue, params string[] commands)
        {
            return Retry(Policy, commands, IsSupportECHO, 0, (string[] v, out bool r) => r = analyseReturnValue(v));
        }

        /// <summary>
        /// For writes: passes when no command is answered with ERROR.
        /// </summary>
        public virtual iResponse OnExecuteCheckError(params string[] commands)
        {
            return OnExecuteCheckError(Policy, commands);
        }

        public iResponse OnExecuteCheckError(iPolicy policy, params string[] commands)
        {
            return Retry(policy, commands, IsSupportECHO, 0, (string[] v, out bool r) => r = true);
        }

        #endregion
    }
}
