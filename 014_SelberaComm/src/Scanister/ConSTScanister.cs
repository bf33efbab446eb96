/*
 * Probes a device over a socket or serial link for its version or model, sending one query after
 * another until a reply parses. The address and serial overloads build CommSettings. The settings
 * overloads turn these into an ICommClient through CommBuilder. The client overloads connect the
 * client if it is not open, send their queries in a fixed order and close it on the way out. Scan
 * and ScanVersionStr share one ConST-then-SCPI query chain: Scan converts the text it finds with
 * iAnalyzer.CSTVersionToiVersion, while ScanVersionStr returns it raw. The MPC, ATCU and DPC
 * methods send one SCPI query each and map the reply to an iVersion, and no method keeps state
 * between calls.
 */
using System;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain.Comm;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Commander.ConST;
using Selbera.Domain.Comm;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core; using Selbera.Comm.Scanister;
namespace Selbera.Comm.Scanister
{
    /// <summary>
    /// 设备探针
    /// </summary>
    [Serializable]
    public class ConSTScanister
    {
        /// <summary>
        /// 扫描是否是ACC
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        /// <returns></returns>
        public static iVersion Scan(IPAddress ipAddress, int port, bool isConnectionOriented)
        {
            // The connection-oriented flag is passed through unchanged; the two-argument overload
            // is the one that fixes it to true.
            return ConSTScanister.Scan(new SocketCommSettings(ipAddress, port, isConnectionOriented));
        }

        /// <summary>
        /// 扫描是否是ACC
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static iVersion Scan(IPAddress ipAddress, int port)
        {
            // Same as the three-argument overload called with isConnectionOriented set to true.
            return ConSTScanister.Scan(new SocketCommSettings(ipAddress, port, true));
        }

        /// <summary>
        /// 扫描是否是ACC
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        /// <returns></returns>
        public static iVersion Scan(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
        {
            // Wraps the serial parameters in SerialPortCommSettings and then follows the same
            // settings path as the socket overloads.
            return ConSTScanister.Scan(new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity));
        }

        /// <summary>
        /// 扫描是否是ACC
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static iVersion Scan(CommSettings settings)
        {
            ICommClient commInstance = CommBuilder.CreateCommClient(settings);
            // If CommBuilder returns a null client, this overload throws ArgumentException, while
            // the ICommClient overload answers a null client with iVersion.Empty.
            if (commInstance == null) throw new ArgumentException("无法创建ICommClient通讯类实例");

            return ConSTScanister.Scan(commInstance);
        }

        /// <summary>
        /// 扫描是否是ACC
        /// </summary>
        /// <param name="commInstance"></param>
        /// <returns></returns>
        public static iVersion Scan(ICommClient commInstance)
        {
            // A null client gives iVersion.Empty without touching any connection.
            if (commInstance == null)
            {
                return iVersion.Empty;
            }

            try
            {
                // An open client is reused as it is and only a closed one is connected here;
                // either way the finally block closes it.
                if (commInstance.IsOpen == false)
                    commInstance.Connect();
                
                #region Query Execute
                
                // The first three queries are ConST reads addressed to 0xff, each asking for one
                // key: OVER, then VERSION, then OSOFTVER. The first one that returns a usable
                // field wins, and the rest are not sent.
                iCommand cmd = new iConSTCommand(0xff, RWMark.Read, "OVER", new char[1], System.Text.Encoding.ASCII, new string[0]);
                // Each query passes its own iPolicy. The first argument is 2000 for OVER, 500 for
                // VERSION and 200 for every later query.
                iResult result = commInstance.Execute(cmd, new iPolicy(2000, 50, 1));
                if (result != null && result.IsCorrect)
                {
                    // NUL, CR and LF are stripped before splitting on ':', so a trailing
                    // terminator does not end up in a field. Example: the cleaned reply
                    // "01:F:OVER:V1.2" splits into four fields; field 1 is "F", field 2 echoes the
                    // key, and field 3, "V1.2", is parsed.
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                    // The reply needs at least four fields, field 1 must be "F" and field 2 must
                    // echo the key that was sent. A version that contains its own ':' would be cut
                    // off at field 3.
                    if (rs.Length > 3 && rs[1] == "F" && rs[2] == "OVER" && !string.IsNullOrEmpty(rs[3]))
                    {
                        return iAnalyzer.CSTVersionToiVersion(rs[3]);
                    }
                }

                // Reached only when OVER gave no matching reply; the same parse runs with the key
                // VERSION.
                cmd = new iConSTCommand(0xff, RWMark.Read, "VERSION", new char[1], System.Text.Encoding.ASCII, new string[0]);
                result = commInstance.Execute(cmd, new iPolicy(500, 50, 1));
                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                    if (rs.Length > 3 && rs[1] == "F" && rs[2] == "VERSION" && !string.IsNullOrEmpty(rs[3]))
                    {
                        return iAnalyzer.CSTVersionToiVersion(rs[3]);
                    }
                }

                // Third ConST try, with key OSOFTVER and the same field checks.
                cmd = new iConSTCommand(0xff, RWMark.Read, "OSOFTVER", new char[1], System.Text.Encoding.ASCII, new string[0]);
                result = commInstance.Execute(cmd, new iPolicy(200, 50, 1));
                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                    if (rs.Length > 3 && rs[1] == "F" && rs[2] == "OSOFTVER" && !string.IsNullOrEmpty(rs[3]))
                    {
                        return iAnalyzer.CSTVersionToiVersion(rs[3]);
                    }
                }
                
                // From here on the queries are SCPI, starting with *IDN?. Its reply is split on
                // ',' instead of ':' and the second field (index 1) is taken as the version text.
                cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { "*IDN?" });
                result = commInstance.Execute(cmd, new iPolicy(200, 50, 1));

                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(',');
                    if (rs.Length > 1 && !string.IsNullOrEmpty(rs[1]))
                    {
                        // Example: "A,B,C,X&Y" first yields the version parsed from "B". If that
                        // result has an empty Prefix and the fourth field contains '&', the text
                        // after the first '&' ("Y") is parsed instead.
                        var deviceVersion = iAnalyzer.CSTVersionToiVersion(rs[1]);
                        //版本已经是第二个兼容性状态了;
                        if (string.IsNullOrEmpty(deviceVersion.Prefix) && rs.Length > 3 && rs[3].Contains("&"))
                        {
                            deviceVersion = iAnalyzer.CSTVersionToiVersion(rs[3].Split('&')[1]);
                        }
                        // This is returned whether or not the '&' fallback applied, so any
                        // non-empty second field ends the search here.
                        return deviceVersion;
                    }
                }

                // This query's char array holds a line feed (0x0A), where the *IDN? command's
                // holds a single '\0'. The whole cleaned reply, not one field, is handed to the
                // parser.
                cmd = new iSCPICommand(new char[] { (char)0x0A }, System.Text.Encoding.ASCII, new string[] { "DIAGnostic:VERSion?" });
                result = commInstance.Execute(cmd, new iPolicy(200, 50, 1));
                if (result != null && result.IsCorrect)
                {
                    string rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                    if (!string.IsNullOrEmpty(rs))
                    {
                        return iAnalyzer.CSTVersionToiVersion(rs);
                    }
                }

                //DPC
                cmd = new iTextCommand("1:*I", new char[] { '\r', '\n' }, System.Text.Encoding.ASCII);
                // The last try is the plain text command "1:*I" with CR LF. Its reply is read line
                // by line instead of as a single field.
                result = commInstance.Execute(cmd, new iPolicy(200, 50, 1));
                if (result != null && result.IsCorrect)
                {
                    string rs = result.GetResultString();
                    if (!string.IsNullOrEmpty(rs))
                    {
                        // Lines are split on '\r'. In each line, the text after the first ':' is
                        // split on '=' and the trimmed left side is compared with "Software
                        // Version". Example: "1:Software Version=2.0" gives vs = ["Software
                        // Version", "2.0"], and "2.0" is parsed.
                        string[] results = rs.Split('\r');
                        foreach (string item in results)
                        {
                            // IndexOf(':') > 0 skips lines with no colon as well as lines that
                            // begin with one.
                            if (item.IndexOf(':') > 0)
                            {
                                string[] vs = item.Substring(item.IndexOf(':') + 1).Split('=');;
                                if (vs[0].Trim() == "Software Version")
                                {
                                    // A matching line with no '=' leaves vs with one element, so
                                    // vs[1] throws, and the catch below turns that into
                                    // iVersion.Empty.
                                    return iAnalyzer.CSTVersionToiVersion(vs[1]);
                                }
                            }
                        }
                    }
                }
                #endregion

                // None of the six queries produced a usable reply.
                return iVersion.Empty;
            }
            catch
            {
                // Any exception, whether from Connect, Execute or parsing, is swallowed and
                // reported as iVersion.Empty, so the caller sees the same result as for a device
                // that did not answer.
                return iVersion.Empty;
            }
            finally
            {
                // The client is closed on every exit, including a client the caller handed in
                // already open.
                commInstance.Close();
            }
        }

        /// <summary>
        /// 扫描是否是ACC
        /// </summary>
        /// <param name="commInstance"></param>
        /// <returns></returns>
        public static string ScanVersionStr(ICommClient commInstance)
        {
            // Runs the same chain as Scan(ICommClient) without the final "1:*I" text query. It
            // returns the raw field text instead of an iVersion, and it sends each command without
            // an iPolicy argument.
            if (commInstance == null)
            {
                return string.Empty;
            }

            // There is no catch block here, so an exception from Connect or Execute reaches the
            // caller after the finally block has closed the client.
            try
            {
                if (commInstance.IsOpen == false)
                    commInstance.Connect();

                #region Query Execute

                iCommand cmd = new iConSTCommand(0xff, RWMark.Read, "OVER", new char[1], System.Text.Encoding.ASCII, new string[0]);
                iResult result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                    if (rs.Length > 3 && rs[1] == "F" && rs[2] == "OVER" && !string.IsNullOrEmpty(rs[3]))
                    {
                        return rs[3];
                    }
                }

                cmd = new iConSTCommand(0xff, RWMark.Read, "VERSION", new char[1], System.Text.Encoding.ASCII, new string[0]);
                result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                    if (rs.Length > 3 && rs[1] == "F" && rs[2] == "VERSION" && !string.IsNullOrEmpty(rs[3]))
                    {
                        return rs[3];
                    }
                }

                cmd = new iConSTCommand(0xff, RWMark.Read, "OSOFTVER", new char[1], System.Text.Encoding.ASCII, new string[0]);
                result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                    if (rs.Length > 3 && rs[1] == "F" && rs[2] == "OSOFTVER" && !string.IsNullOrEmpty(rs[3]))
                    {
                        return rs[3];
                    }
                }

                cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { "*IDN?" });
                result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(',');
                    if (rs.Length > 1 && !string.IsNullOrEmpty(rs[1]))
                    {
                        // Unlike Scan, this applies no '&' fallback and returns the second *IDN?
                        // field as it stands.
                        return rs[1];
                    }
                }

                cmd = new iSCPICommand(new char[] { (char)0x0A }, System.Text.Encoding.ASCII, new string[] { "DIAGnostic:VERSion?" });
                result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                    if (!string.IsNullOrEmpty(rs))
                    {
                        return rs;
                    }
                }
                #endregion

                return string.Empty;
            }
            finally
            {
                commInstance.Close();
            }
        }

        /// <summary>
        /// 扫描设备型号
        /// </summary>
        /// <param name="commInstance"></param>
        /// <returns></returns>
        public static string ScanDeviceByCode(ICommClient commInstance)
        {
            // Returns an empty string for a null client, and also for a device that answers none
            // of the four queries; as in ScanVersionStr, exceptions are not caught.
            if (commInstance == null)
            {
                return string.Empty;
            }
            try
            {

                if (commInstance.IsOpen == false)
                    commInstance.Connect();
                
                #region Query Execute
                // Reads OCODE and then ODEVSN through ConST, with the same four-field check used
                // for the version keys; field 3 is returned as the model text.
                iCommand cmd = new iConSTCommand(0xff, RWMark.Read, "OCODE", new char[1], System.Text.Encoding.ASCII, new string[0]);
                iResult result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                    if (rs.Length > 3 && rs[1] == "F" && rs[2] == "OCODE" && !string.IsNullOrEmpty(rs[3]))
                    {
                        return rs[3];
                    }
                }

                cmd = new iConSTCommand(0xff, RWMark.Read, "ODEVSN", new char[1], System.Text.Encoding.ASCII, new string[0]);
                result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                    if (rs.Length > 3 && rs[1] == "F" && rs[2] == "ODEVSN" && !string.IsNullOrEmpty(rs[3]))
                    {
                        return rs[3];
                    }
                }

                // The connection is closed and opened again before each SCPI query, so *IDN? and
                // DIAGnostic:IDN? each start on a fresh connection after the ConST attempts.
                commInstance.Close();
                commInstance.Connect();

                cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { "*IDN?" });
                result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    // Single quotes are also stripped here, and the first field (index 0) is
                    // returned instead of the second. At least two fields, meaning one comma, are
                    // still required. Example: "'M1',x" cleans to "M1,x" and yields "M1".
                    string[] rs = result.GetResultString().Replace("'", "").Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(',');
                    if (rs.Length > 1 && !string.IsNullOrEmpty(rs[0]))
                    {
                        return rs[0];
                    }
                }

                commInstance.Close();
                commInstance.Connect();

                // The last try returns the whole cleaned DIAGnostic:IDN? reply.
                cmd = new iSCPICommand(new char[] { (char)0x0A }, System.Text.Encoding.ASCII, new string[] { "DIAGnostic:IDN?" });
                result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                    if (!string.IsNullOrEmpty(rs))
                    {
                        return rs;
                    }
                }
                #endregion

                return string.Empty;
            }
            finally
            {
                commInstance.Close();
            }
        }

        /// <summary>
        /// 扫描是否MPC类型
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static iVersion ScanMPCTypeByController(IPAddress ipAddress, int port)
        {
            // Always builds a connection-oriented socket client. A null client throws
            // ArgumentException, and because there is no catch block, a failure in Connect or
            // Execute also reaches the caller.
            ICommClient commInstance = CommBuilder.CreateCommClient(new SocketCommSettings(ipAddress, port, true));
            if (commInstance == null) throw new ArgumentException("无法创建ICommClient通讯类实例");

            try
            {
                if (commInstance.IsOpen == false)
                    commInstance.Connect();

                // Sends SYSTem:VERSion? with the quoted argument "CONTroller:HARDware" and parses
                // the whole cleaned reply as the version.
                iCommand cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { "SYSTem:VERSion? \"CONTroller:HARDware\"" });
                iResult result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                    if (!string.IsNullOrEmpty(rs))
                    {
                        return iAnalyzer.CSTVersionToiVersion(rs);
                    }
                }
                return iVersion.Empty;
            }
            finally
            {
                commInstance.Close();
            }
        }

        /// <summary>
        /// 扫描是否MPC类型
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isHighRange"></param>
        /// <returns></returns>
        public static iVersion ScanMPCTypeByCode(IPAddress ipAddress, int port, bool isHighRange)
        {
            ICommClient commInstance = CommBuilder.CreateCommClient(new SocketCommSettings(ipAddress, port, true));
            if (commInstance == null) throw new ArgumentException("无法创建ICommClient通讯类实例");

            try
            {
                if (commInstance.IsOpen == false)
                    commInstance.Connect();

                // Starts from iVersion.Empty and sets only its Prefix below; the other fields keep
                // the values they had there.
                iVersion version = iVersion.Empty;

                iCommand cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { "DIAGnostic:IDN?" });
                iResult result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    // Keeps only the first four characters; a cleaned reply shorter than four
                    // is used as it is.
                    string rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                    if (rs.Length > 4) rs = rs.Remove(4);
                    // The checks run in order on the truncated reply: 820 or 822, then 821, then
                    // 836. Example: a reply beginning "8215" truncates to "8215", contains "821",
                    // and gets MPC-IPLL when isHighRange is true or MPC-IPLD otherwise. These are
                    // Contains checks, so the code may sit anywhere in the four characters.
                    if (rs.Contains("820") || rs.Contains("822")) 
                    {
                        if(isHighRange) version.Prefix = "MPC-SPMM"; else version.Prefix = "MPC-SPML";
                    }
                    else if (rs.Contains("821"))
                    { 
                        if(isHighRange) version.Prefix = "MPC-IPLL"; else version.Prefix = "MPC-IPLD";
                    }
                    else if (rs.Contains("836"))
                    { 
                        // The 836 case ignores isHighRange.
                        version.Prefix = "MPC-SBMH";
                    }

                    // A correct reply whose code matches no branch is still returned, with its
                    // Prefix left as it was when taken from iVersion.Empty.
                    return version;
                }
                // Only a null or incorrect result reaches this line.
                return iVersion.Empty;
            }
            finally
            {
                commInstance.Close();
            }
        }

        /// <summary>
        /// 扫描是什么型号的ATCU
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static iVersion ScanATCUTypeByCode(IPAddress ipAddress, int port)
        {
            ICommClient commInstance = CommBuilder.CreateCommClient(new SocketCommSettings(ipAddress, port, true));
            if (commInstance == null) throw new ArgumentException("无法创建ICommClient通讯类实例");

            try
            {
                if (commInstance.IsOpen == false)
                    commInstance.Connect();

                // Same connection handling as the MPC methods: a null client throws, other
                // failures propagate, and the finally block closes the client.
                iVersion version = iVersion.Empty;

                iCommand cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { "DIAGnostic:IDN?" });
                iResult result = commInstance.Execute(cmd);
                if (result != null && result.IsCorrect)
                {
                    string rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                    if (rs.Length > 4) rs = rs.Remove(4);
                    // Unlike the MPC method, these are StartsWith checks on the truncated reply.
                    // Example: "670U12" truncates to "670U" and gives UTC, "670L" or "670H" give
                    // RTC, and a bare "670" matches nothing and leaves Prefix unset.
                    if (rs.StartsWith("660"))
                    {
                        version.Prefix = "ATC";
                    }
                    else if (rs.StartsWith("670L") || rs.StartsWith("670H"))
                    {
                        version.Prefix = "RTC";
                    }
                    else if (rs.StartsWith("670U"))
                    {
                        version.Prefix = "UTC";
                    }

                    // Returned whenever the reply was correct, whether or not a prefix matched.
                    return version;
                }
                return iVersion.Empty;
            }
            finally
            {
                commInstance.Close();
            }
        }
        
        /// <summary>
        /// 扫描返回设备型号
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static iVersion ScanDPCEXActualType(CommSettings settings)
        {
            // Accepts any CommSettings. A null client throws ArgumentException, and other failures
            // reach the caller after the client is closed.
            ICommClient commInstance = CommBuilder.CreateCommClient(settings);
            if (commInstance == null) throw new ArgumentException("无法创建ICommClient通讯类实例");

            try
            {
                if (commInstance.IsOpen == false)
                    commInstance.Connect();
                iVersion version = iVersion.Empty;
                //DPC
                iCommand cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { "*IDN?" });
                iResult result = commInstance.Execute(cmd, new iPolicy(200,50,1));
                if (result != null && result.IsCorrect)
                {
                    // Example: the cleaned reply "A,B,C" gives a version parsed from "B", whose
                    // Prefix is then overwritten with "C". A reply of just "A" leaves the version
                    // as it was taken from iVersion.Empty, but it is still returned because the
                    // result was correct.
                    string[] rs = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(',');
                    if (rs.Length > 1 && !string.IsNullOrEmpty(rs[1]))
                    {
                        version = iAnalyzer.CSTVersionToiVersion(rs[1]);
                    }
                    if (rs.Length > 2 && !string.IsNullOrEmpty(rs[2]))
                    {
                        version.Prefix = rs[2];
                    }
                    return version;
                }
                
                return iVersion.Empty;
            }
            finally
            {
                commInstance.Close();
            }
        }
    }
}
