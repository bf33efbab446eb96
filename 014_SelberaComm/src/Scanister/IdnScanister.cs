/*
 * Sends *IDN? to a device over a socket or serial link and returns the raw reply text. The address
 * and serial overloads build CommSettings, and the settings overload turns them into an
 * ICommClient through CommBuilder. The client overload connects the client when it is closed, runs
 * the one query and closes the client in a finally block.
 */
using System;
using Selbera.Comm.Core; using Selbera.Comm.Scanister;
using System.Net;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Scanister
{
    /// <summary>
    /// 设备探针
    /// </summary>
    [Serializable]
    public class IDNScanister
    {
        /// <summary>
        /// 扫描
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        /// <returns></returns>
        public static string Scan(IPAddress ipAddress, int port, bool isConnectionOriented)
        {
            return IDNScanister.Scan(new SocketCommSettings(ipAddress, port, isConnectionOriented));
        }

        /// <summary>
        /// 扫描
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static string Scan(IPAddress ipAddress, int port)
        {
            // Same as the three-argument overload with isConnectionOriented set to true.
            return IDNScanister.Scan(new SocketCommSettings(ipAddress, port, true));
        }

        /// <summary>
        /// 扫描
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        /// <returns></returns>
        public static string Scan(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
        {
            return IDNScanister.Scan(new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity));
        }

        /// <summary>
        /// 扫描
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static string Scan(CommSettings settings)
        {
            ICommClient commInstance = CommBuilder.CreateCommClient(settings);
            // A null client from CommBuilder throws ArgumentException, whereas a null client
            // passed straight to Scan(ICommClient) yields an empty string.
            if (commInstance == null) throw new ArgumentException("无法创建ICommClient通讯类实例");

            return IDNScanister.Scan(commInstance);
        }

        /// <summary>
        /// 扫描
        /// </summary>
        /// <param name="commInstance"></param>
        /// <returns></returns>
        public static string Scan(ICommClient commInstance)
        {
            if (commInstance == null)
            {
                return string.Empty;
            }

            // There is no catch, so connect or execute exceptions reach the caller after the
            // finally block has closed the client.
            try
            {
                if (commInstance.IsOpen == false)
                    commInstance.Connect();

                // Built the same way as the *IDN? command in ConSTScanister, with a char array
                // holding a single '\0', and sent without an iPolicy.
                iCommand cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { "*IDN?" });
                
                iResult result = commInstance.Execute(cmd);
                
                if (result != null && result.IsCorrect)
                {
                    // Unlike ConSTScanister, this does not strip NUL, CR or LF; whatever
                    // GetResultString yields is returned as it is.
                    return result.GetResultString();
                }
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
