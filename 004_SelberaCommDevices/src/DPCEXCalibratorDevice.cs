using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.LogDataIntegration;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.DPCEX.Data.Common;
using Selbera.Comm.Devices.DPCEX.Data.Communication;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Newtonsoft.Json;
using Selbera.Utilities;
using CommKit = Selbera.Comm.Devices.DPCEX.CommunicationKit;

namespace Selbera.Comm.Devices {
    /// <summary>
    /// 为DPCEX设备类自动生成<see cref="ICommClient" />
    /// </summary>
    [Serializable]
    public class DPCEXCalibratorDevice : DPCEXBase {
        /// <summary>
        /// 初始化支持<see cref="CommMethod.WiFi" />通讯方式的<see cref="DPCEXCalibratorDevice" />实例。
        /// </summary>
        /// <param name="ipAddress">WiFi适配器的<see cref="IPAddress" />。</param>
        /// <param name="port">WiFi的端口号。</param>
        /// <param name="isConnectionOriented">是否打开连接导向的连接模式。</param>
        /// <exception cref="ArgumentException"><paramref name="ipAddress" /> 是 <see cref="IPAddress.Any" />  或 <see cref="IPAddress.Broadcast" />。</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="port" /> 不是有效的ip端口。</exception>
        public DPCEXCalibratorDevice(IPAddress ipAddress,int port,bool isConnectionOriented) : base(ipAddress,port,isConnectionOriented) { }


        /// <summary>
        /// 初始化支持<see cref="CommMethod.WiFi" />通讯方式的<see cref="DPCEXCalibratorDevice" />实例。
        /// </summary>
        /// <param name="ipAddress">WiFi适配器的<see cref="IPAddress" />。</param>
        /// <param name="port">WiFi的端口号。</param>
        /// <exception cref="ArgumentException"><paramref name="ipAddress" /> 是 <see cref="IPAddress.Any" />  或 <see cref="IPAddress.Broadcast" />。</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="port" /> 不是有效的ip端口。</exception>
        public DPCEXCalibratorDevice(IPAddress ipAddress,int port) : base(ipAddress,port) { }


        /// <summary>
        /// 初始化支持<see cref="CommMethod.USB" />通讯方式的<see cref="DPCEXCalibratorDevice" />实例。
        /// </summary>
        /// <param name="vid">USB的vid。</param>
        /// <param name="pid">USB的pid。</param>
        /// <param name="location">USB的location。</param>
        public DPCEXCalibratorDevice(ushort vid,ushort pid,string location) : base(vid,pid,location) { }

        /// <exception cref="T:System.IO.IOException">
        /// <paramref name="serialPortName"/><see cref="P:System.IO.Ports.SerialPort.PortName"/> !=null 并且 
        ///     I/O error occurred or the specified file type is not supported.</exception>
        /// <exception cref="T:System.UnauthorizedAccessException">Access is denied to the port.</exception>
        /// 
        /// <filterpriority>1</filterpriority>
        public DPCEXCalibratorDevice(string serialPortName,int baudrate,int databits,StopBits stopBits,Parity parity) : base(serialPortName,baudrate,databits,stopBits,parity) { }

        /// <summary>
        /// 初始化支持<see cref="CommMethod.SerialPort" />通讯方式的<see cref="DPCEXCalibratorDevice" />实例。
        /// </summary>
        /// <param name="serialPortName">需要通讯的串口名称</param>
        /// <exception cref="ArgumentException"><paramref name="serialPortName" /> 是Null或空字符。</exception>
        public DPCEXCalibratorDevice(string serialPortName) : base(serialPortName) { }


        /// <summary>
        /// 初始化设备通讯类的实例，它可以连接任意一种支持的通讯方式的设备
        /// </summary>
        /// <param name="settings">通讯参数对象</param>
        public DPCEXCalibratorDevice(CommSettings settings) : base(settings) { }


        /// <summary>
        /// 初始化支持通讯方式的<see cref="DPCEXCalibratorDevice" />实例。
        /// </summary>
        /// <param name="commInstance">指定的<see cref="ICommClient" />的实例。它实现了对具体的通讯方式的通讯实例。</param>
        public DPCEXCalibratorDevice(ICommClient commInstance) : base(commInstance) { }

        /// <summary>
        /// 读取装置部件SN
        /// </summary>
        /// <returns>iResponse<string></returns>
        public iResponse<string> GetComponentSN() {
            var results = new List<iResult>();
            var errorCode = new iErrorCode();
            string dpcexCommand = "DIAGnostic:HostComponentSN?";
            var i = 0;
            // The command is sent up to RetryCount + 1 times, with RetryTimeSpan between tries.
            // Every attempt is kept in results, so callers can see each failed reply.
            while(true) {
                var result = Execute(dpcexCommand);
                results.Add(result);
                string returnValue;
                if(AnalyseResult(out returnValue,out errorCode,result)) {
                    return new iResponse<string>(results,returnValue);
                }
                i++;
                if(i > RetryCount) {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results,errorCode);
        }

        /// <summary>
        /// 设置装置部件SN
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetComponentSN(string code) {
            string dpcexCommand = $"DIAGnostic:HostComponentSN \"{code}\"";
            // This uses the same explicit policy as the other SN writes.
            var result = Execute(new iPolicy(100,10,1),dpcexCommand);
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// 获取SCPI通用协议数据
        /// </summary>
        /// <returns></returns>
        public LiveDataCalibrator GetLiveData() {
            try {
                iResponse<string> response = GetLiveDataCom();
                if(response.IsCorrect) {
                    // The reply string is decoded as a protobuf-net LiveDataCalibrator. A reply
                    // that is not correct yields null rather than an exception.
                    var data = ProtoBufExtension.DeserializeFromString_PB<LiveDataCalibrator>(response.Result);
                    return data;
                }
                return null;

            } catch(Exception ex) {
                // "throw ex" rethrows the exception with its stack trace reset to this frame.
                throw ex;
            }
        }

        /// <summary>
        /// 检查校验仪器的存在性
        /// </summary>
        /// <returns>bool</returns>
        public override bool IsExist() {
            // Both the identity and the category must read correctly. A device is accepted only if
            // it reports the Calibrator category and an IDN prefix that contains one of the two
            // model strings.
            var ret1 = GetDeviceIDN();
            var ret2 = GetCategory();
            if(ret1.IsCorrect && ret2.IsCorrect) {
                if(isDPCEXCal(ret1.Result.Item2.Prefix,ret2.Result)) {
                    return true;
                } else return false;
            } else return false;
        }

        /// <summary>
        /// 是否是该型号
        /// </summary>
        /// <param name="versionPrefix"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool isDPCEXCal(string versionPrefix,CategoryEnum model) {
            // The prefix match ignores case and looks for the text anywhere in the prefix, not
            // only at its start.
            if((versionPrefix.ToUpper().Contains("DPC-EX") || versionPrefix.ToUpper().Contains("PGC-EX")) && model == CategoryEnum.Calibrator) {
                return true;
            } else {
                return false;
            }
        }


    }
}
