/*
 * Sends one caller-supplied command to a device and returns its raw reply text without parsing it.
 * The socket and serial overloads build CommSettings, and the settings overload creates an
 * ICommClient through CommBuilder. The client overload connects the client if needed, runs the
 * command once and closes the client in a finally block.
 */
using System;
using Selbera.Comm.Core; using Selbera.Comm.Scanister;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Scanister
{
    /// <summary>
    /// 设备探针，返回设备相对应的*GRP?
    /// </summary>
    [Serializable]
    public class DeviceScanister
    {
        /// <summary>
        /// 探查，返回设备相对应的*GRP?
        /// </summary>
        /// <param name="cmd">*GRP?</param>
        /// <param name="ipAddress">设备IP地址</param>
        /// <param name="port">设备监听端口</param>
        /// <param name="isConnectionOriented">是否面向连接的协议</param>        
        /// <returns>*GRP?返回结果</returns>
        public static string Scan(iCommand cmd, IPAddress ipAddress, int port, bool isConnectionOriented)
        {
            // isConnectionOriented is passed through; the overload without it uses true.
            return DeviceScanister.Scan(cmd, new SocketCommSettings(ipAddress, port, isConnectionOriented));
        }

        /// <summary>
        /// 探查，返回设备相对应的*GRP?
        /// </summary>
        /// <param name="cmd">*GRP?</param>
        /// <param name="ipAddress">设备IP地址</param>
        /// <param name="port">设备监听端口</param>
        /// <returns>*GRP?返回结果</returns>
        public static string Scan(iCommand cmd, IPAddress ipAddress, int port)
        {
            return DeviceScanister.Scan(cmd, new SocketCommSettings(ipAddress, port, true));
        }

        /// <summary>
        /// 探查，返回设备相对应的*GRP?
        /// </summary>
        /// <param name="cmd">*GRP?</param>
        /// <param name="serialPortName">串口通讯口名</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位数</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验方式</param>
        /// <returns>*GRP?返回结果</returns>
        public static string Scan(iCommand cmd, string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
        {
            return DeviceScanister.Scan(cmd, new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity));
        }
        /// <summary>
        /// 探查，返回设备相对应的*GRP?
        /// </summary>
        /// <param name="cmd">*GRP?</param>
        /// <param name="settings">通讯方式环境参数</param>
        /// <returns>*GRP?返回结果</returns>
        public static string Scan(iCommand cmd, CommSettings settings)
        {
            ICommClient commInstance = CommBuilder.CreateCommClient(settings);
            // A null client from CommBuilder throws ArgumentException, whereas the ICommClient
            // overload returns an empty string for a null client.
            if (commInstance == null) throw new ArgumentException("无法创建ICommClient通讯类实例");

            return DeviceScanister.Scan(cmd, commInstance);
        }
        /// <summary>
        /// 探查，返回设备相对应的*GRP?
        /// </summary>
        /// <param name="commInstance">通讯实例</param>
        /// <param name="cmd">*GRP?</param>
        /// <returns>*GRP?返回结果</returns>
        public static string Scan(iCommand cmd, ICommClient commInstance)
        {
            if (commInstance == null)
            {
                return string.Empty;
            }

            try
            {
                // An open client is reused and a closed one is connected. There is no catch, so an
                // exception from Connect or Execute reaches the caller, but the client is still
                // closed by the finally block.
                if (commInstance.IsOpen == false)
                    commInstance.Connect();

                // Runs with Execute's default handling, since no iPolicy argument is passed.
                iResult result = commInstance.Execute(cmd);

                if (result != null && result.IsCorrect)
                    return result.GetResultString();
                else
                    return string.Empty;
            }
            finally
            {
                commInstance.Close();
            }
        }
    }
}
