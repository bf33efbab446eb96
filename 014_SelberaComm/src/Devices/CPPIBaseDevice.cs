/*
 * Sends commands over a framed request/response protocol and checks the replies. The Execute
 * overloads wrap an address byte, a control byte, a 16-bit code and data in an iCPPICommand;
 * overloads that take no address or control fill them from the Address and Control properties.
 * AnalyseResult checks a reply's fixed marker bytes, a 16-bit CRC, the reply address and an error
 * flag in the result code, then extracts the payload. The OnExecute overloads hold ExecuteLock
 * while they send, analyse and optionally pass the payload to a caller's handler. They retry up to
 * RetryCount more times and return every attempt's iResult in an iResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.Net;
using System.IO.Ports;
using Selbera.IO.CP2110HID;
using System.Threading;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The constructors only pass transport settings to BaseDevice: a network endpoint, a serial
    /// port, USB VID/PID and location, a settings object or a ready ICommClient. No protocol state
    /// is set up in them.
    /// </summary>
    [Serializable()]
	public class CPPIBaseDevice : BaseDevice
    {
        public CPPIBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public CPPIBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public CPPIBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public CPPIBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting)
            : base(serialPortName, defaultDeviceCommSetting)
        {
            
        }

        public CPPIBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
            
        }

        public CPPIBaseDevice(CommSettings settings)
            : base(settings)
        {
            
        }

        public CPPIBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
            
        }

        /// <summary>
        /// Used as the address by the Execute overloads that take no address argument. A command
        /// byte of 0xFF at index 4 makes AnalyseResult accept a reply from any address.
        /// </summary>
        private byte _address = 0xFF;
        /// <summary>
        /// Control byte used when an overload takes no control argument.
        /// </summary>
        private byte _control = 0x02;

        /// <summary>
        /// With the default of 0, OnExecute makes exactly one attempt.
        /// </summary>
        private int _retryCount = 0;
        /// <summary>
        /// Passed to Thread.Sleep between OnExecute attempts, so the value is in milliseconds.
        /// </summary>
        private int _retryTimeSpan = 300;

        public byte Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public byte Control
        {
            get { return _control; }
            set { _control = value; }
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

        /// <summary>
        /// This is the full form. The shorter overloads below differ only in taking address and
        /// control from the properties.
        /// </summary>
        public iResult Execute(byte address, byte control, ushort code, params byte[] data)
        {
            return base.Execute(new iCPPICommand(address, control, code, data));
        }

        public iResult Execute(byte address, ushort code, params byte[] data)
        {
            return base.Execute(new iCPPICommand(address, Control, code, data));
        }

        public iResult Execute(ushort code, params byte[] data)
        {
            return base.Execute(new iCPPICommand(Address, Control, code, data));
        }

        /// <summary>
        /// This is the only CPPI overload that forwards an explicit policy. The policy-taking
        /// generic OnExecute relies on it.
        /// </summary>
        public iResult Execute(iPolicy policy, ushort code, params byte[] data)
        {
            return base.Execute(new iCPPICommand(Address, Control, code, data), policy);
        }

        /// <summary>
        /// The iResult returned here is built from a second, newly constructed command and the
        /// current Policy, not from anything the base call returns.
        /// </summary>
        public iResult ExetuteNonQuery(byte address, byte control, ushort code, params byte[] data)
        {
            base.ExetuteNonQuery(new iCPPICommand(address, control, code, data));
            return new iResult(CommInstance, new iCPPICommand(address, control, code, data), this.Policy);
        }

        public iResult ExetuteNonQuery(byte address, ushort code, params byte[] data)
        {
            base.ExetuteNonQuery(new iCPPICommand(address, Control, code, data));
            return new iResult(CommInstance, new iCPPICommand(address, Control, code, data), this.Policy);
        }
         
        public iResult ExetuteNonQuery(ushort code, params byte[] data)
        {
            base.ExetuteNonQuery(new iCPPICommand(Address, Control, code, data));
            return new iResult(CommInstance, new iCPPICommand(Address, Control, code, data), this.Policy);
        }

        /// <summary>
        /// By default this puts the code into an iErrorCode with an empty message. Derived devices
        /// can override it to supply their own text.
        /// </summary>
        protected virtual iErrorCode GetDeviceErrorCode(string code)
        {
            return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// Runs the full analysis but throws the payload away, for callers that only need success
        /// and the error code.
        /// </summary>
        protected bool AnalyseResult(out iErrorCode errCode, iResult result)
        {
            byte[] returnValue = new byte[0];
            errCode = new iErrorCode();
            return AnalyseResult(out returnValue, out errCode, result);
        }

        /// <summary>
        /// Expected reply layout, with n bytes in total: AA BB CC DD at 0..3, address at 4, result
        /// code at 6..7, payload from 10 to n-7, a big-endian CRC at n-6..n-5, and DD CC BB AA at
        /// n-4..n-1. The checks run in this order: transport result, markers, CRC, address, error
        /// flag. The first check that fails sets the error code, and returnValue stays empty.
        /// </summary>
        protected bool AnalyseResult(out byte[] returnValue, out iErrorCode errCode, iResult result)
        {
            returnValue = new byte[0];
            errCode = new iErrorCode();

            if (result != null && result.IsCorrect)
            {
                // Sixteen bytes is the smallest frame with room for the markers, the header fields
                // and the CRC. A 16-byte reply that passes every check yields an empty payload.
                if (result.Data.Length >= 16 &&
                    result.Data[0] == 0xAA && result.Data[1] == 0xBB && result.Data[2] == 0xCC && result.Data[3] == 0xDD &&
                    result.Data[result.Data.Length - 1] == 0xAA && result.Data[result.Data.Length - 2] == 0xBB && result.Data[result.Data.Length - 3] == 0xCC && result.Data[result.Data.Length - 4] == 0xDD)
                {
                    // The CRC covers everything between the leading marker and the CRC field: n-10
                    // bytes starting at index 4. For a 20-byte frame that is bytes 4..13.
                    byte[] temp = new byte[result.Data.Length - 10];

                    Array.Copy(result.Data, 4, temp, 0, temp.Length);

                    ushort sumCRC = (ushort)(new CRCEntity(CRCCoding.RESET).Sum(temp));

                    if (sumCRC == (ushort)(result.Data[result.Data.Length - 6] << 8 | result.Data[result.Data.Length - 5]))
                    {
                        // The reply address must match the command's byte at index 4, unless the
                        // command used 0xFF there.
                        if (result.Command.Data[4] == 0xFF || result.Command.Data[4] == result.Data[4])
                        {
                            ushort resultCode = (ushort)((result.Data[6] << 8) | result.Data[7]);

                            // The payload is n-16 bytes long, from index 10 up to just before the
                            // CRC. A 20-byte frame gives 4 payload bytes, indices 10..13.
                            byte[] temp2 = new byte[result.Data.Length - 16];

                            Array.Copy(result.Data, 10, temp2, 0, temp2.Length);

                            // If the top bit of the result code's high byte is clear, the reply is
                            // a success. If it is set, the payload holds a device error instead of
                            // data.
                            if (result.Data[6] >> 7 == 0)
                            {
                                returnValue = temp2;

                                return true;
                            }
                            else
                            {
                                // An error reply must carry at least a two-byte error code.
                                // Otherwise it is reported as Fault2013.
                                if (temp2.Length < 2)
                                {
                                    errCode = iErrorCode.Fault2013;

                                    return false;
                                }

                                // The first two payload bytes form a big-endian code, and any
                                // remaining bytes become the message as space-separated decimals.
                                // Payload 01 02 05 0A gives code "258" and message " 5 10".
                                ushort code = (ushort)((temp2[0] << 8) | (temp2[1]));

                                string message = string.Empty;

                                for (int i = 2; i < temp2.Length; i++)
                                    message += " " + temp2[i].ToString();

                                errCode = new iErrorCode(code.ToString(), message);

                                return false;
                            }
                        }
                        else
                        {
                            // Reached when the reply address matches neither the command's address
                            // nor 0xFF.
                            errCode = iErrorCode.Fault2002;

                            return false;
                        }
                    }
                    else
                    {
                        // Reached when the computed CRC differs from the one stored in the frame.
                        errCode = iErrorCode.Fault2012;

                        return false;
                    }
                }
                else
                {
                    // Reached when the reply is shorter than 16 bytes or any marker byte is wrong.
                    errCode = iErrorCode.Fault2011;

                    return false;
                }
            }
            else
            {
                // Reached when the transport gave no result or did not mark it correct. The frame
                // is never inspected in this case.
                errCode = iErrorCode.Fault0000;

                return false;
            }
        }

        /// <summary>
        /// Repeats the command with default address and control until AnalyseResult succeeds.
        /// Attempts are capped at RetryCount + 1. ExecuteLock is held for the whole loop, sleeps
        /// included, so other users of the lock wait until every retry is done.
        /// </summary>
        public iResponse OnExecute(ushort code, params byte[] data)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                iErrorCode currentErrorCode = new iErrorCode();

                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(code, data);

                    // Every attempt is kept, failed ones included, so the iResponse carries the
                    // full history.
                    results.Add(result);

                    byte[] returnData = new byte[0];

                    if (AnalyseResult(out returnData, out currentErrorCode, result))
                        return new iResponse(results);

                    retryCount++;

                    // Counting after each failure makes RetryCount the number of extra tries.
                    // RetryCount 2 gives three sends, with two sleeps between them.
                    if (retryCount > this.RetryCount)
                        break;

                    // There is no sleep after the last failed attempt, because the loop has
                    // already exited.
                    Thread.Sleep(this.RetryTimeSpan);
                }

                // The error code returned is the one from the last failed attempt only.
                return new iResponse(results, currentErrorCode);
            }
        }

        /// <summary>
        /// A frame can be valid but rejected by the handler. That case is recorded as Fault3002 and
        /// retried like a transport or frame failure.
        /// </summary>
        public iResponse OnExecute(AnalyseReturnValueHandler_Byte analyseReturnValue, ushort code, params byte[] data)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                iErrorCode currentErrorCode = new iErrorCode();

                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(code, data);

                    results.Add(result);

                    byte[] returnData = new byte[0];

                    if (AnalyseResult(out returnData, out currentErrorCode, result))
                    {
                        if (analyseReturnValue.Invoke(returnData))
                            return new iResponse(results);

                        currentErrorCode = iErrorCode.Fault3002;
                    }

                    retryCount++;

                    if (retryCount > this.RetryCount)
                        break;

                    Thread.Sleep(this.RetryTimeSpan);
                }

                return new iResponse(results, currentErrorCode);
            }
        }

        /// <summary>
        /// Same as the handler form above, except that the caller's parameter is passed to the
        /// check with each payload.
        /// </summary>
        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Byte_Check<T> analyseReturnValue, T parameter, ushort code, params byte[] data)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                iErrorCode currentErrorCode = new iErrorCode();

                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(code, data);

                    results.Add(result);

                    byte[] returnData = new byte[0];

                    if (AnalyseResult(out returnData, out currentErrorCode, result))
                    {
                        if (analyseReturnValue(returnData, parameter))
                            return new iResponse(results);

                        currentErrorCode = iErrorCode.Fault3002;
                    }

                    retryCount++;

                    if (retryCount > this.RetryCount)
                        break;

                    Thread.Sleep(this.RetryTimeSpan);
                }

                return new iResponse(results, currentErrorCode);
            }
        }

        /// <summary>
        /// Uses the device's current Policy for every attempt.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, ushort code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, this.Policy, code, data);
        }

        /// <summary>
        /// If the handler cannot turn the payload into a T, the attempt counts as Fault3001 and is
        /// retried. On success the parsed value goes into the iResponse&lt;T&gt;.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, iPolicy policy, ushort code, params byte[] data)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                iErrorCode currentErrorCode = new iErrorCode();

                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(policy, code, data);

                    results.Add(result);

                    byte[] returnData = new byte[0];

                    if (AnalyseResult(out returnData, out currentErrorCode, result))
                    {
                        T value;

                        if (analyseReturnValue.Invoke(returnData, out value))
                            return new iResponse<T>(results, value);

                        currentErrorCode = iErrorCode.Fault3001;
                    }

                    retryCount++;

                    if (retryCount > this.RetryCount)
                        break;

                    Thread.Sleep(this.RetryTimeSpan);
                }

                return new iResponse<T>(results, currentErrorCode);
            }
        }
	}
}
