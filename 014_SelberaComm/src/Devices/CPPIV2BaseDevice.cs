/*
 * Sends commands over a second framed protocol that has a standard form (one-byte length, 8-bit
 * CRC) and an extended form (two-byte length, 16-bit CRC). Bit 0 of the control byte selects the
 * form. The Execute overloads wrap address, control, code and data in an iCPPIV2Command.
 * AnalyseResult searches the raw reply for a CC DD marker and hands each candidate frame to
 * AnalyseResultData, which checks length, CRC and the echoed address and code bytes. The OnExecute
 * overloads keep the same retry loop as the earlier device, under ExecuteLock. The OnExecute
 * overloads that take a byte code use the standard form, and OnExecuteExpandedCommand uses the
 * extended form, both with address 0xFF.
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
    /// Unlike the earlier device, this type keeps no address or control properties. Callers pass
    /// both explicitly, or use the convenience overloads, which supply fixed constants. The
    /// constructors only forward transport settings to BaseDevice.
    /// </summary>
    [Serializable()]
    public class CPPIV2BaseDevice : BaseDevice
    {
        public CPPIV2BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public CPPIV2BaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public CPPIV2BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public CPPIV2BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting)
            : base(serialPortName, defaultDeviceCommSetting)
        {

        }

        public CPPIV2BaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {

        }

        public CPPIV2BaseDevice(CommSettings settings)
            : base(settings)
        {

        }

        public CPPIV2BaseDevice(HidToUartCommSettings settings)
            : base(settings)
        {

        }

        public CPPIV2BaseDevice(HDXSerialPortSettings settings)
            : base(settings)
        {

        }

        public CPPIV2BaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
            
        }

        /// <summary>
        /// When the command's address byte is 0xFF, AnalyseResultData accepts a reply from any
        /// address.
        /// </summary>
        private const byte DEFAULT_ADDRESS = 0xFF;
        /// <summary>
        /// AnalyseResultData compares bit 0 of the reply's control byte with this value. A match
        /// means the standard frame form; otherwise the extended form is used.
        /// </summary>
        private const byte DEFAULT_STRANDARD_CONTROL = 0x00;
        /// <summary>
        /// Control byte used by OnExecuteExpandedCommand to request the extended, two-byte-length
        /// frame form.
        /// </summary>
        private const byte DEFAULT_EXTEND_CONTROL = 0x01;

        /// <summary>
        /// Default of 0 means one attempt per OnExecute call. The time span is in milliseconds, as
        /// passed to Thread.Sleep.
        /// </summary>
        private int _retryCount = 0;
        private int _retryTimeSpan = 300;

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

        public iResult Execute(byte address, byte control, ushort code, params byte[] data)
        {
            return Execute(new iCPPIV2Command(address, control, code, data));
        }

        /// <summary>
        /// This is the only overload that forwards a policy. The policy-taking generic OnExecute
        /// relies on it.
        /// </summary>
        public iResult Execute(iPolicy policy, byte address, byte control, ushort code, params byte[] data)
        {
            return Execute(new iCPPIV2Command(address, control, code, data), policy);
        }

        /// <summary>
        /// The returned iResult is constructed from a fresh command and the current Policy rather
        /// than from the base call.
        /// </summary>
        public iResult ExetuteNonQuery(byte address, byte control, ushort code, params byte[] data)
        {
            ExetuteNonQuery(new iCPPIV2Command(address, control, code, data));
            return new iResult(CommInstance, new iCPPIV2Command(address, control, code, data), this.Policy);
        }

        /// <summary>
        /// The default gives the code with an empty message. Derived devices can override it to add
        /// their own text.
        /// </summary>
        protected virtual iErrorCode GetDeviceErrorCode(string code)
        {
            return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// Calls the full analysis and discards the extracted data block.
        /// </summary>
        protected bool AnalyseResult(out iErrorCode errCode, iResult result)
        {
            byte[] returnValue = new byte[0];
            errCode = new iErrorCode();
            return AnalyseResult(out returnValue, out errCode, result);
        }

        /// <summary>
        /// The raw reply may have leading bytes before the frame. Each CC DD pair becomes a
        /// candidate frame start, and the first candidate that AnalyseResultData accepts decides
        /// the result. If no candidate passes, the result is Fault2011.
        /// </summary>
        protected bool AnalyseResult(out byte[] returnValue, out iErrorCode errCode, iResult result)
        {
            returnValue = new byte[0];
            errCode = new iErrorCode();

            if (result == null || !result.IsCorrect)
            {
                errCode = iErrorCode.Fault0000;

                return false;
            }

            // Seven bytes is the smallest possible standard frame: marker, address, control, code,
            // size and CRC with no payload.
            if (result.Data.Length < 7)
            {
                errCode = iErrorCode.Fault2011;

                return false;
            }

            // The bound makes i + 6 a valid index, so a candidate always has at least 7 bytes. If
            // a candidate fails its checks, the scan moves on to the next CC DD pair instead of
            // giving up.
            for (int i = 0; i < result.Data.Length - 6; i++)
            {
                if (result.Data[i] == 0xCC && result.Data[i + 1] == 0xDD)
                {
                    // The candidate runs from the marker to the end of the reply. Any trailing
                    // bytes past the frame are ignored by the length checks, which only require a
                    // minimum.
                    byte[] resultData = new byte[result.Data.Length - i];

                    Array.Copy(result.Data, i, resultData, 0, resultData.Length);

                    byte control;

                    byte[] dataBlock;

                    if (AnalyseResultData(resultData, result.Command.Data, out control, out dataBlock))
                    {
                        // Bit 1 of the reply's control byte flags a device-side error. In that
                        // case the call fails with Fault6000, but returnValue still holds the data
                        // block so callers can inspect what the device sent.
                        if ((control & 0x02) == 0)
                        {
                            returnValue = dataBlock;

                            return true;
                        }
                        else
                        {
                            errCode = iErrorCode.Fault6000;

                            returnValue = dataBlock;

                            return false;
                        }
                    }
                }
            }

            errCode = iErrorCode.Fault2011;

            return false;
        }

        /// <summary>
        /// Checks one candidate that starts with CC DD. Index 2 holds the address, 3 the control
        /// byte and 4 a byte that must echo the command's byte 4. The method returns false without
        /// throwing on any short, corrupt or mismatched frame, leaving control as read (or 0) and
        /// dataBlock empty.
        /// </summary>
        private bool AnalyseResultData(byte[] resultData, byte[] commandData, out byte control, out byte[] dataBlock)
        {
            control = 0x00;

            dataBlock = new byte[0];

            if (resultData.Length < 7)
            {
                return false;
            }

            control = resultData[3];

            if ((control & 0x01) == DEFAULT_STRANDARD_CONTROL)
            {
                // Standard form: byte 5 is the payload size (0..255). The payload sits at
                // 6..size+5, followed by a one-byte CRC at size+6.
                byte size = resultData[5];

                // For size 3 the frame needs at least 10 bytes: CC DD addr ctrl b4 03 p0 p1 p2
                // crc.
                if (resultData.Length < size + 7)
                {
                    return false;
                }

                // The CRC covers size+4 bytes, from the address through the last payload byte. For
                // size 3 that is indices 2..8, and the CRC sits at index 9.
                byte[] temp = new byte[size + 4];

                Array.Copy(resultData, 2, temp, 0, temp.Length);

                // Only the low byte of the CCITT sum is kept, to match the single CRC byte in the
                // frame.
                byte sumCRC = (byte)(new CRCEntity(CRCCoding.CCITT).Sum(temp));

                if (sumCRC != resultData[temp.Length + 2])
                {
                    return false; 
                }

                // The address check passes for a 0xFF command or an equal reply address. Byte 4
                // must always be echoed exactly.
                if (!(commandData[2] == DEFAULT_ADDRESS || commandData[2] == resultData[2]) || commandData[4] != resultData[4])
                {
                    return false;

                }

                dataBlock = new byte[size];

                Array.Copy(resultData, 6, dataBlock, 0, dataBlock.Length);
            }
            else
            {
                // The extended form needs at least 10 bytes: marker, address, control, bytes 4 and
                // 5, a two-byte size and a two-byte CRC.
                if (resultData.Length < 10)
                {
                    return false;
                }

                // Bytes 6..7 hold a big-endian payload size up to 65535. The payload starts at
                // index 8.
                ushort dataSize = (ushort)(resultData[6] << 8 | resultData[7]);

                // For dataSize 2 the frame needs at least 12 bytes, with the payload at 8..9 and
                // the CRC at 10..11.
                if (resultData.Length < dataSize + 10)
                {
                    return false;
                }

                // The CRC covers dataSize+6 bytes, from the address at index 2 through the last
                // payload byte. It is checked against the big-endian 16-bit value that follows.
                byte[] temp = new byte[dataSize + 6];

                Array.Copy(resultData, 2, temp, 0, temp.Length);

                ushort sumCRC = (ushort)(new CRCEntity(CRCCoding.RESET).Sum(temp));

                if (sumCRC != (ushort)(resultData[temp.Length + 2] << 8 | resultData[temp.Length + 3]))
                {
                    return false; 
                }

                // The extended form checks byte 5 as well as byte 4, so both bytes of the echoed
                // command code must match.
                if (!(commandData[2] == DEFAULT_ADDRESS || commandData[2] == resultData[2]) || commandData[4] != resultData[4] || commandData[5] != resultData[5])
                {
                    return false;
                }

                dataBlock = new byte[dataSize];

                Array.Copy(resultData, 8, dataBlock, 0, dataBlock.Length);
            }

            return true;
        }

        /// <summary>
        /// This is the retry loop. It sends, validates through AnalyseResult, and repeats up to
        /// RetryCount more times with RetryTimeSpan ms between attempts. ExecuteLock is held
        /// throughout, sleeps included. Every attempt's iResult is returned, with the last error
        /// code if none succeeded.
        /// </summary>
        public iResponse OnExecute(byte address, byte control, ushort code, params byte[] data)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                iErrorCode currentErrorCode = new iErrorCode();

                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(address, control, code, data);

                    results.Add(result);

                    byte[] returnData = new byte[0];

                    if (AnalyseResult(out returnData, out currentErrorCode, result))
                        return new iResponse(results);

                    retryCount++;

                    // Counting after each failure makes RetryCount the number of extra tries.
                    // RetryCount 2 gives three sends and two sleeps.
                    if (retryCount > this.RetryCount)
                        break;

                    Thread.Sleep(this.RetryTimeSpan);
                }

                // A Fault6000 device-error reply is retried like any other failure. If it is the
                // last attempt, Fault6000 is the code reported.
                return new iResponse(results, currentErrorCode);
            }
        }

        /// <summary>
        /// Valid frames whose data the handler rejects are recorded as Fault3002 and retried.
        /// </summary>
        public iResponse OnExecute(AnalyseReturnValueHandler_Byte analyseReturnValue, byte address, byte control, ushort code, params byte[] data)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                iErrorCode currentErrorCode = new iErrorCode();

                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(address, control, code, data);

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
        /// check with every data block.
        /// </summary>
        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Byte_Check<T> analyseReturnValue, T parameter, byte address, byte control, ushort code, params byte[] data)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                iErrorCode currentErrorCode = new iErrorCode();

                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(address, control, code, data);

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

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte address, byte control, ushort code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, this.Policy, address, control, code, data);
        }

        /// <summary>
        /// If the handler cannot convert the data block into a T, the attempt counts as Fault3001.
        /// On success the parsed value goes into the iResponse&lt;T&gt;.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, iPolicy policy, byte address, byte control, ushort code, params byte[] data)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                iErrorCode currentErrorCode = new iErrorCode();

                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(policy, address, control, code, data);

                    results.Add(result);

                    byte[] returnData = new byte[0];

                    if (AnalyseResult(out returnData, out currentErrorCode, result))
                    {
                        T value;

                        // Only frames that pass AnalyseResult reach the parser, so device-error
                        // replies flagged with Fault6000 are never parsed.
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

        /// <summary>
        /// The byte code widens to the ushort parameter. The command goes to address 0xFF in
        /// standard form, so a reply from any address is accepted.
        /// </summary>
        public iResponse OnExecute(byte code, params byte[] data)
        {
            return OnExecute(DEFAULT_ADDRESS, DEFAULT_STRANDARD_CONTROL, code, data);
        }

        public iResponse OnExecute(AnalyseReturnValueHandler_Byte analyseReturnValue, byte code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, DEFAULT_ADDRESS, DEFAULT_STRANDARD_CONTROL, code, data);
        }

        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Byte_Check<T> analyseReturnValue, T parameter, byte code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, parameter, DEFAULT_ADDRESS, DEFAULT_STRANDARD_CONTROL, code, data);
        }

        /// <summary>
        /// Uses the device's current Policy for every attempt.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, this.Policy, DEFAULT_ADDRESS, DEFAULT_STRANDARD_CONTROL, code, data);
        }

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, iPolicy policy, byte code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, policy, DEFAULT_ADDRESS, DEFAULT_STRANDARD_CONTROL, code, data);
        }

        /// <summary>
        /// Extended-form counterparts of the overloads above. They take a full 16-bit code, use
        /// address 0xFF and control 0x01, and rely on AnalyseResultData's extended branch, where
        /// both code bytes are echoed.
        /// </summary>
        public iResponse OnExecuteExpandedCommand(ushort code, params byte[] data)
        {
            return OnExecute(DEFAULT_ADDRESS, DEFAULT_EXTEND_CONTROL, code, data);
        }

        public iResponse OnExecuteExpandedCommand(AnalyseReturnValueHandler_Byte analyseReturnValue, ushort code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, DEFAULT_ADDRESS, DEFAULT_EXTEND_CONTROL, code, data);
        }

        public iResponse OnExecuteExpandedCommand<T>(AnalyseReturnValueHandler_Byte_Check<T> analyseReturnValue, T parameter, ushort code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, parameter, DEFAULT_ADDRESS, DEFAULT_EXTEND_CONTROL, code, data);
        }

        /// <summary>
        /// Uses the device's current Policy for every attempt.
        /// </summary>
        public iResponse<T> OnExecuteExpandedCommand<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, ushort code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, this.Policy, DEFAULT_ADDRESS, DEFAULT_EXTEND_CONTROL, code, data);
        }

        public iResponse<T> OnExecuteExpandedCommand<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, iPolicy policy, ushort code, params byte[] data)
        {
            return OnExecute(analyseReturnValue, policy, DEFAULT_ADDRESS, DEFAULT_EXTEND_CONTROL, code, data);
        }
    }
}
