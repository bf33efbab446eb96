using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// CDP pressure modules (traditionally calibrated firmware: CDP V01-V04, V06-V08, PMK2005) on
    /// ConST frames: "aaa:R|W:CMD[:value...]" ended with NUL, answered "aaa:F:CMD:value[:value...]".
    /// V07/V08 read the fields with the ConST AnalyseResult. V03/V04 use the PMK forms below,
    /// which also check the end of the reply: its end mark, then CR LF where the firmware sends
    /// one. Each call tries RetryCount + 1 times, RetryTimeSpan apart.
    /// </summary>
    [Serializable]
    public class CDPTradCalBase : ConSTBaseDevice
    {
        public CDPTradCalBase(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) { ConstructDefaultInfo(); }
        public CDPTradCalBase(IPAddress ipAddress, int port) : base(ipAddress, port) { ConstructDefaultInfo(); }
        public CDPTradCalBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { ConstructDefaultInfo(); }
        public CDPTradCalBase(string serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None)) { ConstructDefaultInfo(); }
        public CDPTradCalBase(CommSettings settings) : base(settings) { ConstructDefaultInfo(); }
        public CDPTradCalBase(ICommClient commInstance) : base(commInstance) { ConstructDefaultInfo(); }

        private void ConstructDefaultInfo()
        {
            Name = "CDP";
            RetryCount = 2;
        }

        /// <summary>
        /// Whether a version text is this firmware's; each version driver names its own.
        /// </summary>
        public virtual bool isCDP(string versionPrefix)
        {
            return versionPrefix.ToUpper().Contains("CDP");
        }

        #region PMK forms (CDP V03/V04)

        public static class PMK
        {
            /// <summary>
            /// Whether CR LF follows the end mark of a reply.
            /// </summary>
            public enum ReceiveCrlf
            {
                NoCrlf,
                HasReceivedCrlf
            }
        }

        /// <summary>
        /// The mark that ends a one-value reply, and an array reply; both NUL on these firmware
        /// versions.
        /// </summary>
        protected char ReceiveEndMark { get; set; } = '\0';

        protected char ArrayReceiveEndMark { get; set; } = '\0';

        private delegate bool Analyse<T>(iResult result, out T value, out iErrorCode errCode);

        /// <summary>
        /// The whole value of the reply (the text after the command, ':' included).
        /// </summary>
        public bool AnalyseResult(out string returnValue, out iErrorCode errCode, iResult result, string command, char receiveEnd, PMK.ReceiveCrlf receiveCrlf)
        {
            string[] values;
            bool ok = AnalyseResult(out values, out errCode, result, command, receiveEnd, receiveCrlf, 1);
            returnValue = ok ? string.Join(":", values) : string.Empty;
            return ok;
        }

        /// <summary>
        /// The values after the command, at least count of them (Fault2001); Fault2011 when the
        /// reply does not end with its mark (and CR LF).
        /// </summary>
        public bool AnalyseResult(out string[] returnValue, out iErrorCode errCode, iResult result, string command, char receiveEnd, PMK.ReceiveCrlf receiveCrlf, int count)
        {
            bool ok = AnalyseResult(out returnValue, out errCode, result, command, 3 + count);
            string end = receiveEnd + (receiveCrlf == PMK.ReceiveCrlf.HasReceivedCrlf ? "\r\n" : string.Empty);
            if (ok && !result.GetResultString().EndsWith(end))
            {
                errCode = iErrorCode.Fault2011;
                returnValue = new string[0];
                return false;
            }
            return ok;
        }

        private iResponse<T> Retry<T>(RWMark mark, string command, Analyse<T> analyse, params string[] values)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errCode = iErrorCode.Empty;
            T value = default(T);
            for (int retry = 0; ; retry++)
            {
                iResult result = Execute(mark, command, values);
                results.Add(result);
                if (analyse(result, out value, out errCode)) return new iResponse<T>(results, value);
                if (retry >= RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<T>(results, errCode, value);
        }

        /// <summary>
        /// Reads COMMANDNAME and hands its value to the handler (Fault3001 when it refuses).
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, string COMMANDNAME, char receiveEnd, PMK.ReceiveCrlf receiveCrlf)
        {
            return Retry(RWMark.Read, COMMANDNAME, (iResult r, out T value, out iErrorCode err) =>
            {
                string text;
                value = default(T);
                if (!AnalyseResult(out text, out err, r, COMMANDNAME, receiveEnd, receiveCrlf)) return false;
                return Parse(new[] { text }, analyseReturnValue, out value, ref err);
            });
        }

        /// <summary>
        /// Reads COMMANDNAME; passes on a reply of at most maxRespnoseCount frames.
        /// </summary>
        public iResponse OnExecute(string COMMANDNAME, char receiveEnd, int maxRespnoseCount)
        {
            return Retry(RWMark.Read, COMMANDNAME, (iResult r, out string text, out iErrorCode err) =>
                AnalyseResult(out text, out err, r, COMMANDNAME, receiveEnd, PMK.ReceiveCrlf.NoCrlf)
                && r.GetResultString().Count(c => c == receiveEnd) <= maxRespnoseCount);
        }

        /// <summary>
        /// Reads command; the field at valueIndex goes to the handler (Fault3001 when it refuses).
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, string command, int fieldCount, int valueIndex)
        {
            return Retry(RWMark.Read, command, (iResult r, out T value, out iErrorCode err) =>
            {
                string text;
                value = default(T);
                if (!AnalyseResult(out text, out err, r, command, fieldCount, valueIndex)) return false;
                return Parse(new[] { text }, analyseReturnValue, out value, ref err);
            });
        }

        #endregion

        #region Reset and range

        /// <summary>
        /// A write answered "OK" (else Fault3002).
        /// </summary>
        private iResponse Write(string command, params string[] values)
        {
            return Retry(RWMark.Write, command, (iResult r, out string text, out iErrorCode err) =>
            {
                if (!AnalyseResult(out text, out err, r, command.Split(':')[0], 4, 3)) return false;
                if (text.Contains("OK")) return true;
                err = iErrorCode.Fault3002;
                return false;
            }, values);
        }

        /// <summary>
        /// Restarts the module (ORPP).
        /// </summary>
        public iResponse Reset()
        {
            return Write("ORPP");
        }

        /// <summary>
        /// Leaves the selected range (OSRAN:0), before a new one is written.
        /// </summary>
        public iResponse ResetPressureRange()
        {
            return Write("OSRAN:0");
        }

        private static readonly Regex LimitRegex = new Regex(@"^\s*(-?[\d.]+)\s*(\S+)$");

        /// <summary>
        /// The range in use (ORAN): "0kPa:100kPa:...", each limit with its unit, which must agree.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            return Retry(RWMark.Read, "ORAN", (iResult r, out PressureRange range, out iErrorCode err) =>
            {
                string[] fields;
                range = PressureRange.Empty;
                if (!AnalyseResult(out fields, out err, r, "ORAN", 5, 3, 2)) return false;
                Match lower = LimitRegex.Match(fields[0]), upper = LimitRegex.Match(fields[1]);
                double lowerValue, upperValue;
                if (lower.Success && upper.Success && lower.Groups[2].Value == upper.Groups[2].Value && PressureUnit.IsUnit(lower.Groups[2].Value)
                    && iAnalyzer.ICStringToDouble(lower.Groups[1].Value, out lowerValue) && iAnalyzer.ICStringToDouble(upper.Groups[1].Value, out upperValue))
                {
                    range = new PressureRange(lowerValue, upperValue, PressureUnit.Parse(lower.Groups[2].Value));
                    return true;
                }
                err = iErrorCode.Fault3001;
                return false;
            });
        }

        #endregion
    }

    /// <summary>
    /// CDP pressure modules calibrated over several temperatures (CDP V05): the same ConST link;
    /// the version driver adds its name and version check.
    /// </summary>
    [Serializable]
    public class CDPMulTCalBase : ConSTBaseDevice
    {
        public CDPMulTCalBase(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) { }
        public CDPMulTCalBase(IPAddress ipAddress, int port) : base(ipAddress, port) { }
        public CDPMulTCalBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { }
        public CDPMulTCalBase(string serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None)) { }
        public CDPMulTCalBase(CommSettings settings) : base(settings) { }
        public CDPMulTCalBase(ICommClient commInstance) : base(commInstance) { }

        public virtual bool isCDP(string versionPrefix)
        {
            return versionPrefix.ToUpper().Contains("CDP");
        }
    }
}
