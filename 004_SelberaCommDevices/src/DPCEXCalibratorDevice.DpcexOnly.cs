/*
 * Specialises the base device as a calibrator. It adds reading and writing of a host component
 * code, decoding of live data, and a presence check. The read retries failed attempts, sleeping
 * between them, and gathers every attempt into the response. IsExist identifies the device by
 * combining the identity prefix from GetDeviceIDN with the category from GetCategory, and it needs
 * both queries to succeed.
 */
using CDP = Selbera.Comm.Devices.CalDoc;
using DPCEX = Selbera.Comm.Devices.DPCEX;
using DPSEX = Selbera.Comm.Devices.DPSEX;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using System.Net;
namespace Selbera.Comm.Devices
{
    [Serializable()]
    public class DPCEXCalibratorDevice : DPCEXBase
    {
        public DPCEXCalibratorDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { }
        public DPCEXCalibratorDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { }

        public DPCEXCalibratorDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        { }

        public DPCEXCalibratorDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { }

        public DPCEXCalibratorDevice(string serialPortName)
            : base(serialPortName)
        { }

        public DPCEXCalibratorDevice(CommSettings settings)
            : base(settings)
        { }

        public DPCEXCalibratorDevice(ICommClient commInstance)
            : base(commInstance)
        { }
        #region 宿主机器

        /// <summary>
        /// 返回校验仪的编码信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetComponentSN()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string str = "DIAGnostic:HostComponentSN?";

            // Counts failed attempts: with RetryCount set to N there are at most N+1 tries, with a
            // sleep of RetryTimeSpan between them. The error code returned is the one from the
            // last attempt.
            int errorCount = 0;
            while (true)
            {
                var result = Execute(new[] { str });
                results.Add(result);

                string data = string.Empty;
                if (AnalyseResult(out data, out errorCode, result))
                {
                    return new iResponse<string>(results, data);
                }
                errorCount++;
                if (errorCount > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, errorCode);
        }


        /// <summary>
        /// 设置校验仪编码信息
        /// </summary>
        /// <param name="code">如果小于LenAllowed设置无效,大于LenAllowed截断</param>
        /// <returns></returns>
        public iResponse SetComponentSN(string code)
        {
            string str = "DIAGnostic:HostComponentSN \"" + code + "\"";
            // The code is sent quoted with a specific iPolicy. The reply is not analysed, so the
            // response only carries the single result.
            var result = this.Execute(new iPolicy(100, 10, 1), new[] { str });
            return new iResponse(new List<iResult>() { result });
        }
        #endregion


        /// <summary>
        /// 返回仪器的实时数据
        /// </summary>
        /// <returns></returns>
        public LiveDataCalibrator GetLiveData()
        {
            try
            {
                iResponse<string> re = GetLiveDataCom();
                // When the live-data response is not correct, null is returned. Otherwise the
                // string result is decoded as a protobuf LiveDataCalibrator.
                if (re.IsCorrect)
                {
                    LiveDataCalibrator result = re.Result.DeserializeFromString_PB<LiveDataCalibrator>();
                    return result;
                }
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public override bool IsExist()
        {
            var re1 = GetDeviceIDN();
            var re2 = GetCategory();
            // Both the identity query and the category query must succeed; a failure in either one
            // means the device is treated as absent.
            if (re1.IsCorrect && re2.IsCorrect)
            {
                if (this.isDPCEXCal(re1.Result.Item2.Prefix, re2.Result))
                    return true;
                else return false;
            }
            else return false;
        }

        public bool isDPCEXCal(string versionPrefix, CategoryEnum model)
        {
            // Matching is case-insensitive through ToUpper and looks for "DPC-EX" anywhere in the
            // prefix. The category must also be Calibrator.
            if (versionPrefix.ToUpper().Contains("DPC-EX") && model == CategoryEnum.Calibrator)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
