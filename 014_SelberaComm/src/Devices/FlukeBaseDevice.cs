/*
 * Sends line-based text commands to an instrument over the transport chosen in the base class, and
 * turns the echoed replies into values. Each command is wrapped with the terminator characters
 * from CmdPostfixs, which default to CR LF, and with the connection's encoding, then passed to the
 * base class for execution. The OnExecute overloads hold ExecuteLock for a whole exchange. They
 * send the command, parse the reply with AnalyseResult, hand the text to a caller-supplied
 * handler, and retry up to RetryCount more times with RetryTimeSpan between attempts. Initialize
 * runs the base setup first and then sends three configuration commands.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
namespace Selbera.Comm.Devices
{
    [Serializable]
    public class FlukeBaseDevice : BaseDevice
    {
        /// <summary>
        /// Appended after a space to the last command that Initialize sends, so it must be set
        /// before Initialize is called.
        /// </summary>
        public string Password = "1234";
        private char[] _cmdPostfixs = { '\r', '\n' };
        /// <summary>
        /// Number of extra attempts after the first one: the default of 0 gives exactly one attempt
        /// in each OnExecute loop.
        /// </summary>
        private int _retryCount = 0;
        /// <summary>
        /// Passed to Thread.Sleep between attempts, so it is in milliseconds.
        /// </summary>
        private int _retryTimeSpan = 300;
        public FlukeBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { }
        public FlukeBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { }
        public FlukeBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { }
        public FlukeBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting)
            : base(serialPortName, defaultDeviceCommSetting)
        { }
        public FlukeBaseDevice(ushort vid, ushort pid,string location)
            : base(vid, pid, location)
        { }
        public FlukeBaseDevice(CommSettings settings)
            : base(settings)
        { }
        public FlukeBaseDevice(ICommClient commInstance)
            : base(commInstance)
        { }
        /// <summary>
        /// Terminators used by every Execute and ExetuteNonQuery overload that takes no explicit
        /// postfix array.
        /// </summary>
        public char[] CmdPostfixs
        {
            get
            {
                return _cmdPostfixs;
            }

            set
            {
                _cmdPostfixs = value;
            }
        }
        public override int RetryCount
        {
            get
            {
                return _retryCount;
            }

            set
            {
                _retryCount = value;
            }
        }
        public override int RetryTimeSpan
        {
            get
            {
                return _retryTimeSpan;
            }

            set
            {
                _retryTimeSpan = value;
            }
        }
        protected iResult Execute(string cmd, char[] cmdPostfixs)
        {
            return base.Execute(new iTextCommand(cmd, cmdPostfixs, CommInstance.Settings.Encoding));
        }
        protected iResult Execute(string cmd)
        {
            return base.Execute(new iTextCommand(cmd, this.CmdPostfixs, CommInstance.Settings.Encoding));
        }
        protected iResult Execute(string cmd, char[] cmdPostfixs, iPolicy iPolicy)
        {
            return base.Execute(new iTextCommand(cmd, cmdPostfixs, CommInstance.Settings.Encoding), iPolicy);
        }
        protected iResult Execute(string cmd, iPolicy iPolicy)
        {
            return base.Execute(new iTextCommand(cmd, this.CmdPostfixs, CommInstance.Settings.Encoding),iPolicy);
        }
        protected iResult Execute(params byte[] cmd)
        {
            return base.Execute(new iBinaryCommand(cmd));
        }
        /// <summary>
        /// Unlike the text Execute overloads, this builds the command without the connection's
        /// encoding. The returned iResult is constructed here from CommInstance, a new command with
        /// the same text and postfixes, and Policy, not taken from the base call.
        /// </summary>
        protected iResult ExetuteNonQuery(string cmd)
        {
            base.ExetuteNonQuery(new iTextCommand(cmd, this.CmdPostfixs));
            return new iResult(this.CommInstance, new iTextCommand(cmd, this.CmdPostfixs), Policy);
        }
        protected iResult ExetuteNonQuery(params byte[] cmd)
        {
            base.ExetuteNonQuery(new iBinaryCommand(cmd));
            return new iResult(this.CommInstance, new iBinaryCommand(cmd), Policy);
        }

        /// <summary>
        /// Expects a reply that echoes the command, then one or more value lines, then a prompt
        /// line. For example, "CMD\r\n1.2\r\n3.4\r\n&gt;" becomes "CMD|1.2|3.4|&gt;", which splits
        /// into 4 parts, and the output is "1.2,3.4". A reply without that framing, such as "5.0",
        /// is used whole from the first part.
        /// </summary>
        protected bool AnalyseResult(out string returnValue, out iErrorCode errCode, iResult result, string command)
        {
            returnValue = string.Empty;
            errCode = new iErrorCode();
            if (result != null && result.IsCorrect)
            {
                string[] results = result.GetResultString().Replace("\r\n", "|").Split('|');
                // The echo check needs at least three parts and a last part containing '>'; a
                // shorter or unprompted reply falls to the single-value branch without any echo
                // check.
                if (results.Length > 2&&results[results.Length - 1].Contains(">"))
                {
                    // A first line that does not contain the sent command means the reply belongs
                    // to something else, so it is rejected with Fault2002.
                    if (!results[0].Contains(command))
                    {
                        errCode = iErrorCode.Fault2002;
                        return false;
                    }
                    returnValue = results[1].Replace("\r", "").Replace("\n", "").Replace("\0", "").Trim();
                    // Joins every middle part, skipping the echo and the prompt, into one
                    // comma-separated string.
                    for (int i = 2; i < results.Length - 1; i++)
                        returnValue += "," + results[i].Replace("\r", "").Replace("\n", "").Replace("\0", "").Trim();
                }
                else
                {
                    returnValue = results[0].Replace("\r", "").Replace("\n", "").Replace("\0", "").Trim();
                }
                // A successful read that yields only blanks or null characters still counts as a
                // failure.
                if (string.IsNullOrEmpty(returnValue))
                {
                    errCode = iErrorCode.Fault0000;
                    return false;
                }
                return true;
            }
            else
            {
                errCode = iErrorCode.Fault0000;
                return false;
            }
        }
        public virtual iResponse CLS()
        {
            var clsResult = ExetuteNonQuery("*CLS");
            return new iResponse(new List<iResult> { clsResult });
        }
        public virtual iResponse<string> IDN()
        {
            // Sent as an SCPI query and read raw: it bypasses AnalyseResult, so no echo or prompt
            // is checked and the trimmed reply text is returned as is.
            iResult idnResult = base.Execute(new iSCPICommand(CmdPostfixs, CommInstance.Settings.Encoding, "*IDN?"));
            if (idnResult.IsCorrect)
                return new iResponse<string>(new List<iResult> { idnResult }, idnResult.GetResultString().Replace("\0", "").Trim());
            else
                return new iResponse<string>(new List<iResult> { idnResult }, iErrorCode.Fault0000);
        }
        public virtual iResponse RST()
        {
            iResult rstResult = ExetuteNonQuery("*RST");
            return new iResponse(new List<iResult> { rstResult });
        }
        public iResponse OnExecute(AnalyseReturnValueHandler_Fluke analyseReturnValue, string command)
        {
            return OnExecute(analyseReturnValue, command, Policy);
        }
        /// <summary>
        /// The lock is held across all attempts and sleeps, so other callers sharing ExecuteLock
        /// cannot slip commands between retries. With RetryCount 2 there are up to three sends and
        /// two sleeps.
        /// </summary>
        public iResponse OnExecute(AnalyseReturnValueHandler_Fluke analyseReturnValue,string command,iPolicy policy)
        {
            lock (ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errCode = new iErrorCode();
                int cycle = 0;
                while (true)
                {
                    // Every attempt's result is kept, so the returned response carries the full
                    // history, not only the last try.
                    iResult result = Execute(command, policy);
                    resultList.Add(result);
                    string returnValue = string.Empty;
                    if (AnalyseResult(out returnValue, out errCode, result, command))
                    {
                        if (analyseReturnValue(returnValue, out errCode))
                            return new iResponse(resultList);
                    }
                    cycle++;
                    // The check comes after the increment. With RetryCount 0, cycle becomes 1
                    // after the first try and the loop ends without sleeping.
                    if (cycle > RetryCount)
                    {
                        break;
                    }
                    Thread.Sleep(RetryTimeSpan);
                }
                // errCode holds whatever the last failed attempt set, either from AnalyseResult or
                // from the handler.
                return new iResponse(resultList, errCode);
            }
        }
        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Fluke_Check<T> analyseReturnValue, string command,T parameter)
        {
            return OnExecute(analyseReturnValue, command, parameter, Policy);
        }
        /// <summary>
        /// Same retry loop as the non-generic overload, but the handler also receives the caller's
        /// parameter, such as an expected value to compare against.
        /// </summary>
        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Fluke_Check<T> analyseReturnValue, string command, T parameter,iPolicy policy)
        {
            lock (ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errCode = new iErrorCode();
                int cycle = 0;
                while (true)
                {
                    iResult result = Execute(command, policy);
                    resultList.Add(result);
                    string returnValue = string.Empty;
                    if (AnalyseResult(out returnValue, out errCode, result, command))
                    {
                        if (analyseReturnValue(returnValue,parameter, out errCode))
                            return new iResponse(resultList);
                    }
                    cycle++;
                    if (cycle > RetryCount)
                    {
                        break;
                    }
                    Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse(resultList, errCode);
            }
        }
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Fluke<T> analyseReturnValue, string command)
        {
            return OnExecute(analyseReturnValue, command, Policy);
        }
        /// <summary>
        /// Same retry loop; on success the handler's parsed value becomes the payload of the typed
        /// response. On failure the response carries only the last error code.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Fluke<T> analyseReturnValue, string command,iPolicy policy)
        {
            lock (ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errCode = new iErrorCode();
                int cycle = 0;
                while (true)
                {
                    iResult result = Execute(command, policy);
                    resultList.Add(result);
                    string returnValue = string.Empty;
                    if (AnalyseResult(out returnValue, out errCode, result, command))
                    {
                        T value;
                        if (analyseReturnValue(returnValue, out value,out errCode))
                            return new iResponse<T>(resultList, value);
                    }
                    cycle++;
                    if (cycle > RetryCount)
                    {
                        break;
                    }
                    Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse<T>(resultList, errCode);
            }
        }
        /// <summary>
        /// The base initialization runs first so the connection exists before the three setup
        /// commands are sent. Their results are discarded, so a failure here is not reported to the
        /// caller.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ExetuteNonQuery("du=h");
            ExetuteNonQuery("sa=0");
            ExetuteNonQuery("SYSTem:PASS:CEN " + Password);
        }
    }
}
