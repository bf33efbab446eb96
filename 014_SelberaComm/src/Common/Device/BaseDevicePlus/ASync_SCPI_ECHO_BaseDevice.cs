/*
 * Sends SCPI commands over a comm client that reports delimited lines asynchronously, and routes
 * each incoming line either to a registered handler for unsolicited messages or to a waiting
 * caller. A caller adds an AsyncSCPIEchoCommand to a shared queue and sends it. It then polls
 * every 10 ms under queuelocker until the receive callback fills in the command's Result or
 * ErrorCode, or until the policy timeout passes. The callback parses "header,OK,value" and
 * "header,ERROR,code" replies with AnalyseCommand and completes the first queued command with that
 * header. When the comm client lacks IAsyncRecevied or asynchronous receiving is off, the execute
 * methods fall back to the synchronous base implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using Selbera.Comm.Core;
using System.Net;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices.ComTypes;
using Selbera.Comm.Devices;
using Selbera.Comm.Commander;
using Selbera.Comm.Core.Data;
using System.Text.RegularExpressions;

using DT = System.Diagnostics;
using Selbera.Comm.Common;

namespace Selbera.Comm.Common.Device.BaseDevicePlus
{
    public class ASync_SCPI_ECHO_BaseDevice : SCPI_ECHO_BaseDevice
    {
        /// <summary>
        /// Guards commandQueues and each queued command's Result and ErrorCode, which the receive
        /// callback writes and the executing thread polls.
        /// </summary>
        private object queuelocker = new object();
        /// <summary>
        /// Commands that were sent and still wait for a reply; each execute method removes its own
        /// entry on success, on error or on timeout.
        /// </summary>
        private List<AsyncSCPIEchoCommand> commandQueues = new List<AsyncSCPIEchoCommand>();
        /// <summary>
        /// Maps the first space-separated word of an incoming line to a handler for unsolicited
        /// messages. Derived classes fill it in InitializeCommandEventHandlers, and a line whose
        /// first word matches is never treated as a command reply.
        /// </summary>
        protected Dictionary<string, EventHandler<AsyncSCPIEventArgs>> commandEventHandlers = new Dictionary<string, EventHandler<AsyncSCPIEventArgs>>();

        #region Ctors

        /// <summary>
        /// Each constructor wires up asynchronous receiving after the base constructor has set up
        /// CommInstance; this does nothing when the client does not implement IAsyncRecevied.
        /// </summary>
        public ASync_SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { RegisterAsyncReceviedEvents(); }
        public ASync_SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { RegisterAsyncReceviedEvents(); }
        public ASync_SCPI_ECHO_BaseDevice(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { RegisterAsyncReceviedEvents(); }
        public ASync_SCPI_ECHO_BaseDevice(String serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting)
            : base(serialPortName, defaultDeviceCommSetting)
        { RegisterAsyncReceviedEvents(); }
        public ASync_SCPI_ECHO_BaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        { RegisterAsyncReceviedEvents(); }
        public ASync_SCPI_ECHO_BaseDevice(CommSettings settings)
            : base(settings)
        { RegisterAsyncReceviedEvents(); }
        public ASync_SCPI_ECHO_BaseDevice(ICommClient commInstance)
            : base(commInstance)
        { RegisterAsyncReceviedEvents(); }

        #endregion Ctors

        #region Public Property

        /// <summary>
        /// Reads false and ignores writes when CommInstance does not implement IAsyncRecevied;
        /// while false, every execute override defers to the synchronous base methods.
        /// </summary>
        public bool EnableAsyncRecevied
        {
            get
            {
                IAsyncRecevied commInstance = CommInstance as IAsyncRecevied;
                if (commInstance == null) return false;

                return commInstance.EnableAsyncRecevied;
            }
            set
            {
                IAsyncRecevied commInstance = CommInstance as IAsyncRecevied;
                if (commInstance != null)
                    commInstance.EnableAsyncRecevied = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces the default LF and CR delimiters set at registration; called with no arguments,
        /// it leaves the list empty.
        /// </summary>
        public virtual void SetDelimiters(params byte[] delimiters)
        {
            IAsyncRecevied commInstance = CommInstance as IAsyncRecevied;
            if (commInstance != null)
            {
                commInstance.Delimiters = new List<byte>(delimiters);
            }
        }

        #endregion

        #region Protected Methods

        protected virtual void RegisterAsyncReceviedEvents()
        {
            IAsyncRecevied commInstance = CommInstance as IAsyncRecevied;
            if (commInstance != null)
            {
                // LF (0x0a) and CR (0x0d) are the default line delimiters.
                commInstance.Delimiters = new List<byte> { 0x0a, 0x0d };
                commInstance.DelimiterDataReceived += AsyncRecevied_DelimiterDataReceived;
                commInstance.EnableAsyncRecevied = true;
                // This is reached from a constructor of this class, before any derived constructor
                // body runs, so overrides can rely on field initializers but not on assignments
                // made in derived constructor bodies.
                InitializeCommandEventHandlers();
            }
        }

        protected virtual void UnregisterAsyncReceviedEvents()
        {
            IAsyncRecevied commInstance = CommInstance as IAsyncRecevied;
            if (commInstance != null)
            {
                commInstance.DelimiterDataReceived -= AsyncRecevied_DelimiterDataReceived;
                ClearCommandEventHandlers();
            }
        }

        /// <summary>
        /// Counterpart of InitializeCommandEventHandlers for derived classes; the base version does
        /// nothing.
        /// </summary>
        protected virtual void ClearCommandEventHandlers()
        {
        }

        protected virtual void InitializeCommandEventHandlers()
        {
        }

        /// <summary>
        /// Runs for each delimited line the comm client reports. The line is decoded with the
        /// client's encoding and tried in order: a registered handler keyed by its first word, then
        /// a successful status reply, then an error reply.
        /// </summary>
        protected void AsyncRecevied_DelimiterDataReceived(object sender, AsyncReceivedEventArgs e)
        {
            string header;
            string returnValue;
            int errCode;

            string msg = CommInstance.Settings.Encoding.GetString(e.Data);
            string[] cmdSplitArray = msg.Split(' ');

            // For a line "TRIG:EVT 1,2" the key is "TRIG:EVT" and the handler's Data is "1,2".
            if (commandEventHandlers.ContainsKey(cmdSplitArray[0]))
            {
                // The handler runs on a thread-pool thread, so it must not assume it runs on the
                // receive thread. Data is the text after the header, or empty when the reply has
                // no space.
                EventHandler<AsyncSCPIEventArgs> handler = commandEventHandlers[cmdSplitArray[0]];
                AsyncSCPIEventArgs args = new AsyncSCPIEventArgs(cmdSplitArray.Length > 1 ? msg.Substring(cmdSplitArray[0].Length).Trim() : String.Empty, cmdSplitArray[0]);
                ThreadPool.QueueUserWorkItem(state => handler(null, args));
            }
            else if (AnalyseCommand(out returnValue, out errCode, msg, out header))
            {
                // A line with no status segment still parses as success, with a null header. The
                // first queued command with a matching header wins, so two pending commands with
                // the same header are completed in the order they were queued.
                lock (queuelocker)
                {
                    AsyncSCPIEchoCommand command = commandQueues.FirstOrDefault(t => t.CommandHeader == header);
                    if (command != null)
                    {
                        // A non-null Result is the completion signal the polling loop waits for;
                        // write commands get "OK" whatever value text followed the status.
                        if (command.IsWriteCommand)
                            command.Result = "OK";
                        else
                            command.Result = returnValue;
                    }
                }
            }
            else if (errCode != 0)
            {
                // An ERROR reply whose code field is "0" leaves errCode at 0, reaches neither
                // branch and is dropped, so its caller waits until timeout.
                lock (queuelocker)
                {
                    // An error reply ends the first waiting command with its header in the same
                    // way, carrying the device's code.
                    header = msg.Trim('\0', '\r', '\n').Split(',')[0];
                    AsyncSCPIEchoCommand command = commandQueues.FirstOrDefault(t => t.CommandHeader == header);
                    if (command != null)
                        command.ErrorCode = new iErrorCode(errCode.ToString());
                }
            }
        }

        #endregion

        #region override Methods

        public override void Close()
        {
            // The base connection is closed before the receive handler is detached.
            base.Close();
            UnregisterAsyncReceviedEvents();
        }

        /// <summary>
        /// Sends only commands[0], as a write command, and waits for its acknowledgement; no reply
        /// value is parsed.
        /// </summary>
        public override iResponse OnExecuteCheckError(params string[] commands)
        {
            if (!EnableAsyncRecevied)
                return base.OnExecuteCheckError(commands);

            List<iResult> tmpResults = new List<iResult>();
            iErrorCode tmpErrorCode = new iErrorCode();

            string cmd = commands[0];

            AsyncSCPIEchoCommand command = new AsyncSCPIEchoCommand(cmd, CmdPostfixs, CommInstance.Settings.Encoding);
            command.IsWriteCommand = true;

            lock (queuelocker)
            {
                commandQueues.Add(command);
            }
            // Completion is seen only through the queued command, which the receive callback
            // updates.
            ExetuteNonQuery(command, false);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Polls every 10 ms; with a RequestTimeOut of 1000 the loop runs about 100 times,
            // checking state under the same lock the callback writes with.
            do
            {
                Thread.Sleep(10);
                lock (queuelocker)
                {
                    if (command.Result != null)
                    {
                        commandQueues.Remove(command);
                        // The result string is turned back into bytes with the command's own
                        // encoding.
                        iResult tmpResult = new iResult(CommInstance, command, command.Encoding.GetBytes(command.Result));
                        tmpResults.Add(tmpResult);

                        return new iResponse(tmpResults);
                    }
                    if (command.ErrorCode != null)
                    {
                        commandQueues.Remove(command);
                        return new iResponse(tmpResults, command.ErrorCode);
                    }
                }
            }
            while (sw.Elapsed <= TimeSpan.FromMilliseconds(this.Policy.RequestTimeOut));

            lock (queuelocker)
            {
                // After a timeout the entry is removed, so a late reply no longer finds it; the
                // response carries no results and a newly constructed iErrorCode.
                commandQueues.Remove(command);
            }

            return new iResponse(tmpResults, tmpErrorCode);
        }

        public override iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, params string[] commands)
        {
            if (!EnableAsyncRecevied)
                return base.OnExecute<T>(analyseReturnValue, Policy, commands);

            // With asynchronous receiving on, the device's own Policy supplies the timeout.
            return OnExecute<T>(analyseReturnValue, Policy, commands);
        }

        /// <summary>
        /// Same send-and-poll flow as OnExecuteCheckError, but for a query: the reply text goes to
        /// analyseReturnValue, and its parsed value is returned.
        /// </summary>
        public override iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, iPolicy policy, params string[] commands)
        {
            if (!EnableAsyncRecevied)
                return base.OnExecute<T>(analyseReturnValue, policy, commands);

            List<iResult> tmpResults = new List<iResult>();
            iErrorCode tmpErrorCode = new iErrorCode();

            string cmd = commands[0];

            AsyncSCPIEchoCommand command = new AsyncSCPIEchoCommand(cmd, CmdPostfixs, CommInstance.Settings.Encoding);
            lock (queuelocker)
            {
                commandQueues.Add(command);
            }
            ExetuteNonQuery(command, false);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            do
            {
                Thread.Sleep(10);
                lock (queuelocker)
                {
                    if (command.Result != null)
                    {
                        commandQueues.Remove(command);
                        iResult tmpResult = new iResult(CommInstance, command, command.Encoding.GetBytes(command.Result));
                        tmpResults.Add(tmpResult);
                        T tmpReturnValue;
                        // If parsing fails, the command is already out of the queue but its Result
                        // stays set. Each later poll then adds another result and parses the same
                        // text again, until the timeout returns Fault3001.
                        if (analyseReturnValue(new string[] { command.Result }, out tmpReturnValue))
                        {
                            return new iResponse<T>(tmpResults, tmpReturnValue);
                        }
                        tmpErrorCode = iErrorCode.Fault3001;
                    }
                    if (command.ErrorCode != null)
                    {
                        commandQueues.Remove(command);
                        return new iResponse<T>(tmpResults, command.ErrorCode);
                    }
                }
            } while (sw.Elapsed <= TimeSpan.FromMilliseconds(policy.RequestTimeOut));

            lock (queuelocker)
            {
                commandQueues.Remove(command);
            }

            return new iResponse<T>(tmpResults, tmpErrorCode);
        }

        #endregion override Methods

        #region Privare Methods

        /// <summary>
        /// Keeps only the first value and the first header of the array form; the return value and
        /// errCode pass through unchanged.
        /// </summary>
        protected bool AnalyseCommand(out string returnValue, out int errCode, string result, out string commandHeader)
        {
            returnValue = null;
            commandHeader = null;
            string[] returnValueArray;
            string[] commandHeaderArray;
            if (AnalyseCommand(out returnValueArray, out errCode, result, out commandHeaderArray))
            {
                if (returnValueArray.Length > 0)
                    returnValue = returnValueArray[0];
                if (commandHeaderArray.Length > 0)
                    commandHeader = commandHeaderArray[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses a line that may hold several status segments joined by ';'. For "VOLT?,OK,12.5"
        /// the match is "VOLT?,OK,", the split gives ["", "12.5"], and the result is value "12.5"
        /// with header "VOLT?". A line with no status segment returns true with empty arrays.
        /// </summary>
        protected bool AnalyseCommand(out string[] returnValue, out int errCode, string result, out string[] commandsHeader)
        {
            returnValue = new string[] { };
            commandsHeader = new string[] { };
            errCode = 0;

            // NUL, CR and LF are removed anywhere in the line, not only at its ends.
            string msg = result.Replace("\0", "").Replace("\r", "").Replace("\n", "");

            // check ok, has result string
            Regex regEx = new Regex("(?:^|;)[\\w\\?:*]+,(?:OK|ERROR),", RegexOptions.IgnoreCase);
            MatchCollection mCollections = regEx.Matches(msg);
            // Split yields the text before the first match, then the text after each match.
            // Dropping index 0 makes result2[i] the payload of match i.
            List<string> result2 = new List<string>(regEx.Split(msg));
            result2.RemoveAt(0);
            List<string> cmdHeaderList = new List<string>();
            for (int i = 0; i < mCollections.Count; i++)
            {
                string[] statusArray = mCollections[i].Value.Split(',');
                if (statusArray.Length < 3)
                {
                    errCode = 2001;
                    return false;
                }
                // The first ERROR segment stops parsing and discards headers already collected;
                // its payload, such as "-113,Undefined", supplies the code.
                if (statusArray[1] != "OK")
                {
                    AnalyseErrorCode(out errCode, result2[i]);
                    return false;
                }
                cmdHeaderList.Add(statusArray[0]);
            }

            // Empty payloads are removed only after the loop, so result2[i] matches match i above.
            // After the removal, returned values need not line up with returned headers.
            result2.RemoveAll(t => string.IsNullOrEmpty(t));
            returnValue = result2.ToArray();
            commandsHeader = cmdHeaderList.ToArray();

            return true;
        }

        /// <summary>
        /// An error reply whose code is not a number gives 2021.
        /// </summary>
        /// <param name="errCode"></param>
        /// <param name="errorString"></param>
        public static void AnalyseErrorCode(out int errCode, string errorString)
        {
            // Only the first comma-separated field is parsed: "-113,Undefined" gives -113, and "0"
            // gives 0, which the receive callback does not report.
            errCode = 0;

            if (string.IsNullOrEmpty(errorString))
            {
                errCode = 2021;
            }
            else
            {
                string[] errorStrings = errorString.Split(',');
                if (errorStrings.Length < 1)
                {
                    errCode = 2021;
                }
                else if (errorStrings.Length < 2)
                {
                    string temp = errorStrings[0].Trim();
                    if (!temp.Equals("0") && !int.TryParse(temp, out errCode))
                    {
                        errCode = 2021;
                    }
                    else
                    {
                    }
                }
                else
                {
                    string temp = errorStrings[0].Trim();
                    if (!temp.Equals("0") && !int.TryParse(temp, out errCode))
                    {
                        errCode = 2021;
                    }
                    else
                    {
                    }
                }
            }
        }

        #endregion

    }
}
