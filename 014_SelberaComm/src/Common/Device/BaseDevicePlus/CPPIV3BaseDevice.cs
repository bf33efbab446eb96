/*
 * Runs numbered commands on a device using CPPI v3 frames, on top of BaseDevice's transports. Each
 * OnExecute overload splits a 16-bit command code into two bytes, wraps it with the data in an
 * iCPPIV3Command, sends it through Execute under ExecuteLock, and passes the reply to
 * AnalyseResult, which checks it against the sent frame and extracts the payload. Failed attempts
 * are retried with RetryTimeSpan pauses, and every exchange is kept in the returned response.
 * CPPIVersion selects the frame layout both when building commands and when checking replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Net;
using System.IO.Ports;
using Newtonsoft.Json;
using Selbera.Comm.Core.Commander.Commands;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;


namespace Selbera.Comm.Common.Device.BaseDevicePlus
{
    [Serializable]
    public class CPPIV3BaseDevice : BaseDevice 
    {
        /// <summary>
        /// Defaults to 1, which makes AnalyseResult look for the echoed fields at offset 8; any
        /// other value uses offset 6.
        /// </summary>
        private int _CPPIVersion = 1;
        public int CPPIVersion
        {
            get { return _CPPIVersion; }
            set { _CPPIVersion = value; }
        }
        /// <summary>
        /// Each constructor only forwards its transport settings to BaseDevice.
        /// </summary>
        public CPPIV3BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) { }
        public CPPIV3BaseDevice(IPAddress ipAddress, int port) : base(ipAddress, port) { }
        public CPPIV3BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { }
        public CPPIV3BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting)
            : base(serialPortName, defaultDeviceCommSetting)
        {
        }
        public CPPIV3BaseDevice(ushort vid, ushort pid, string location) : base(vid, pid, location) { }
        public CPPIV3BaseDevice(Comm.Core.CommSettings settings) : base(settings) { }
        public CPPIV3BaseDevice(ICommClient commInstance) : base(commInstance) { }

        /// <summary>
        /// Checks a reply against the command that produced it. On success it returns true with the
        /// payload; otherwise it returns false with an error code. returnValue starts empty, so it
        /// is never null on the failure paths.
        /// </summary>
        private bool AnalyseResult(out byte[] returnValue, out Comm.Devices.iErrorCode errCode, iResult result)
        {
            returnValue = new byte[0];
            errCode = new Comm.Devices.iErrorCode();
            try
            {
                //1: 老协议，2：新协议
                bool flag = CPPIVersion == 1;
                // The reply's first byte must equal the first byte of the sent frame.
                if (result.Data[0] == result.Command.Data[0])
                {
                    // The reply's byte 1 plus one must equal the sent byte 1; for example, a sent
                    // 0x05 accepts a reply of 0x04.
                    if (result.Data[1] + 1 == result.Command.Data[1])
                    {
                        // Offset of the three echoed bytes: 8 for version 1 and 6 otherwise. The
                        // length, status and payload positions below are all relative to it.
                        int index = (flag) ? (8) : (6);
                        if (result.Data[index] == result.Command.Data[index] && result.Data[index + 1] == result.Command.Data[index + 1] && result.Data[index + 2] == result.Command.Data[index + 2])
                        {
                            // Two-byte length at index+3, read in the machine's byte order. The
                            // status byte sits at index+6 and the payload follows it. Example for
                            // version 1: the length is at bytes 11-12, the status at 14 and the
                            // payload from 15, so a length of 5 gives a 4-byte payload at 15-18.
                            int length = BitConverter.ToUInt16(result.Data, index + 3);
                            if (length > 0)
                            {
                                // A nonzero status byte means the device refused the command,
                                // which gives Fault3002.
                                if (result.Data[index + 6] == 0)
                                {
                                    // A length of 1 is a status byte with no payload, so it
                                    // succeeds with an empty array.
                                    if (length > 1)
                                    {
                                        // Take stops at the end of the array, so a reply shorter
                                        // than its declared length gives a shorter payload, not an
                                        // error.
                                        returnValue = result.Data.Skip(index + 7).Take(length - 1).ToArray();
                                        return true;
                                    }
                                    else { return true; }
                                }
                                else
                                {
                                    errCode = Comm.Devices.iErrorCode.Fault3002;
                                    return false;
                                }
                            }
                        }
                    }
                }

                // A header mismatch or a length of 0 ends here.
                errCode = Comm.Devices.iErrorCode.Fault2002;
                return false;
            }
            catch
            {
                // A reply too short to index throws, and the exception is reported as Fault2005
                // instead of propagating.
                errCode = Comm.Devices.iErrorCode.Fault2005;
                return false;
            }
        }

        /// <summary>
        /// The payload is decoded with the connection's encoding and given to the caller's parser
        /// as a one-element string array. The parser's output becomes the response value.
        /// </summary>
        public Comm.Devices.iResponse<T> OnExecute<T>(Comm.Devices.AnalyseReturnValueHandler<T> analyseReturnValue, ushort command, params byte[] datas)
        {
            // The lock is held across all attempts and the sleeps between them, so other calls on
            // this device wait for the whole sequence.
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                Comm.Devices.iErrorCode errCode = new Comm.Devices.iErrorCode();

                int retryCount = 0;
                while (true)
                {
                    Byte[] command_cpv3 = new Byte[2];

                    // BitConverter uses the machine's byte order; on little-endian hardware 0x0100
                    // becomes the bytes 00 01.
                    command_cpv3[0] = BitConverter.GetBytes(command)[0];
                    command_cpv3[1] = BitConverter.GetBytes(command)[1];

                    iResult result = Execute(new iCPPIV3Command(command_cpv3, CPPIVersion, datas));

                    // Every attempt is kept, so the response lists all exchanges, including the
                    // failed ones.
                    results.Add(result);

                    byte[] returnValue = new byte[0];

                    if (AnalyseResult(out returnValue, out errCode, result))
                    {
                        T ret;
                        if (analyseReturnValue(new string[] { CommInstance.Settings.Encoding.GetString(returnValue) }, out ret))
                        {
                            return new Comm.Devices.iResponse<T>(results, ret);
                        }
                        // A valid frame whose payload the parser rejects counts as Fault3002 and
                        // is retried.
                        errCode = Comm.Devices.iErrorCode.Fault3002;
                    }

                    // There are RetryCount + 1 attempts in total. With RetryCount 2, the first two
                    // failures sleep and retry, and the third breaks out; the error returned is
                    // the one from that last attempt.
                    retryCount++;
                    if (retryCount > RetryCount)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(RetryTimeSpan);
                    }
                }

                return new Comm.Devices.iResponse<T>(results, errCode);
            }
        }

      
        /// <summary>
        /// Same flow as the string overload, except that the parser receives the raw payload bytes.
        /// </summary>
        public Comm.Devices.iResponse<T> OnExecute<T>(Comm.Devices.AnalyseReturnValueHandler_Byte<T> analyseReturnValue, ushort command, params byte[] datas)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                Comm.Devices.iErrorCode errCode = new Comm.Devices.iErrorCode();

                int retryCount = 0;
                while (true)
                {
                    Byte[] command_cpv3 = new Byte[2];

                    command_cpv3[0] = BitConverter.GetBytes(command)[0];
                    command_cpv3[1] = BitConverter.GetBytes(command)[1];

                    iResult result = Execute(new iCPPIV3Command(command_cpv3, CPPIVersion, datas));

                    results.Add(result);

                    byte[] returnValue = new byte[0];

                    if (AnalyseResult(out returnValue, out errCode, result))
                    {
                        T ret;
                        if (analyseReturnValue(returnValue, out ret))
                        {
                            return new Comm.Devices.iResponse<T>(results, ret);
                        }
                        errCode = Comm.Devices.iErrorCode.Fault3002;
                    }

                    retryCount++;
                    if (retryCount > RetryCount)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(RetryTimeSpan);
                    }
                }

                return new Comm.Devices.iResponse<T>(results, errCode);
            }
        }


        /// <summary>
        /// Any frame that passes AnalyseResult succeeds, and its value is the decoded payload; an
        /// empty payload gives an empty string.
        /// </summary>
        public Comm.Devices.iResponse<string> OnExecute(ushort command, params byte[] datas)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                Comm.Devices.iErrorCode errCode = new Comm.Devices.iErrorCode();

                int retryCount = 0;
                while (true)
                {
                    Byte[] command_cpv3 = new Byte[2];

                    command_cpv3[0] = BitConverter.GetBytes(command)[0];
                    command_cpv3[1] = BitConverter.GetBytes(command)[1];

                    iResult result = Execute(new iCPPIV3Command(command_cpv3, CPPIVersion, datas));

                    results.Add(result);

                    byte[] returnValue = new byte[0];

                    if (AnalyseResult(out returnValue, out errCode, result))
                    {
                        return new Comm.Devices.iResponse<string>(results, CommInstance.Settings.Encoding.GetString(returnValue));
                    }

                    retryCount++;
                    if (retryCount > RetryCount)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(RetryTimeSpan);
                    }
                }

                return new Comm.Devices.iResponse<string>(results, errCode);
            }
        }

        /// <summary>
        /// Same as the previous overload, except that the policy is passed to Execute on each
        /// attempt.
        /// </summary>
        public Comm.Devices.iResponse<string> OnExecute(ushort command, iPolicy policy, params byte[] datas)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                Comm.Devices.iErrorCode errCode = new Comm.Devices.iErrorCode();

                int retryCount = 0;
                while (true)
                {
                    Byte[] command_cpv3 = new Byte[2];

                    command_cpv3[0] = BitConverter.GetBytes(command)[0];
                    command_cpv3[1] = BitConverter.GetBytes(command)[1];

                    iResult result = Execute(new iCPPIV3Command(command_cpv3, CPPIVersion, datas), policy);

                    results.Add(result);

                    byte[] returnValue = new byte[0];

                    if (AnalyseResult(out returnValue, out errCode, result))
                    {
                        return new Comm.Devices.iResponse<string>(results, CommInstance.Settings.Encoding.GetString(returnValue));
                    }

                    retryCount++;
                    if (retryCount > RetryCount)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(RetryTimeSpan);
                    }
                }

                return new Comm.Devices.iResponse<string>(results, errCode);
            }
        }

        public Comm.Devices.iResponse<string> OnExecute(ushort command, string datas, int maxByteLength=16)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                Comm.Devices.iErrorCode errCode = new Comm.Devices.iErrorCode();

                byte[] lineBytes = CommInstance.Settings.Encoding.GetBytes(datas);
                // The limit applies to encoded bytes, not characters. Text over the limit is
                // rejected before anything is sent, so the response holds no results and
                // Fault4000.
                if (lineBytes.Length > maxByteLength)
                {
                    return new Comm.Devices.iResponse<string>(results, Comm.Devices.iErrorCode.Fault4000);
                }

                int retryCount = 0;
                while (true)
                {
                    Byte[] command_cpv3 = new Byte[2];

                    command_cpv3[0] = BitConverter.GetBytes(command)[0];
                    command_cpv3[1] = BitConverter.GetBytes(command)[1];

                    iResult result = Execute(new iCPPIV3Command(command_cpv3, CPPIVersion, lineBytes));                   
                    results.Add(result);

                    byte[] returnValue = new byte[0];

                    if (AnalyseResult(out returnValue, out errCode, result))
                    {
                        return new Comm.Devices.iResponse<string>(results, CommInstance.Settings.Encoding.GetString(returnValue));
                    }

                    retryCount++;
                    if (retryCount > RetryCount)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(RetryTimeSpan);
                    }
                }

                return new Comm.Devices.iResponse<string>(results, errCode);
            }
        }

        /// <summary>
        /// Sends command 0x100 with no data through ExetuteNonQuery, which analyses no reply, and
        /// then waits 100 ms. The response it returns holds no results.
        /// </summary>
        public virtual Comm.Devices.iResponse RST()
        {
            Byte[] command_cpv3 = new Byte[2];

            command_cpv3[0] = BitConverter.GetBytes(0x100)[0];
            command_cpv3[1] = BitConverter.GetBytes(0x100)[1];

            byte[] cmd = new byte[0];

            this.ExetuteNonQuery(new iCPPIV3Command(command_cpv3, CPPIVersion, cmd));

            System.Threading.Thread.Sleep(100);

            return new Comm.Devices.iResponse(new List<iResult>());
        }
    }
}
