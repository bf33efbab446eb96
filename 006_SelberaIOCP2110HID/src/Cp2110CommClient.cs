/*
 * Exchanges byte commands with a CP2110 HID-to-UART bridge through Cp2110Device and exposes it as
 * an ICommClient. Connect opens the device by VID, PID and index, applies timeouts and the UART
 * config, then starts a one-shot timer that re-arms itself after each device read and copies any
 * bytes into a shared DataBuffer. Execute and ExecuteScalar hold _lock for a whole exchange. They
 * clear that buffer, write the command if there is one, and poll the buffer every 10 ms until the
 * policy's EOF sequence appears, the line goes idle, or the request times out. A WMI USB-arrival
 * watcher and the system resume event both raise PlugInEvent so callers can reconnect.
 * SetCommSettings must run before Connect or any buffer access, since it creates the read buffer
 * and the default policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.Diagnostics;
using DataReceivedEventHandler = Selbera.Comm.Core.DataReceivedEventHandler;

namespace Selbera.IO.CP2110HID
{
    /// <summary>
    /// Holds one device handle, one read buffer and one polling timer per instance; exchanges on an
    /// instance are serialized through _lock.
    /// </summary>
    [Serializable]
    public class Cp2110CommClient : ICommClient
    {
        // 수신용 폴링 타이머
        private Timer receivingTimer;

        // Cp2110Device 의 인터페이스들을 wrapping 한 Client Type
        private Cp2110Device _Client;
        /// <summary>
        /// Creates the Cp2110Device lazily with double-checked locking on this instance, so
        /// concurrent first reads share one device object; the device is not opened here.
        /// </summary>
        public Cp2110Device Client
        {
            get
            {
                if (_Client == null)
                {
                    lock (this)
                    {
                        if (_Client == null)
                        {
                            Debug.WriteLine("CLIENT IS NULL. CREATING INSTANCE...");
                            _Client = new Cp2110Device();
                        }
                    }
                }
                return _Client;
            }
        }

        // Protocol Policy 입력
        private iPolicy policy;
        /// <summary>
        /// SetCommSettings replaces this with defaults, so a custom policy must be assigned after
        /// settings are applied; the Execute and ExecuteScalar overloads without a policy use this
        /// value.
        /// </summary>
        public iPolicy Policy { get { return policy; } set { policy = value; } }

        #region Settings member variables.

        /// <summary>
        /// Only a HidToUartCommSettings is kept here; VID, PID, device index, UART config and
        /// timeouts used by Connect and the polling timer all come from it.
        /// </summary>
        private HidToUartCommSettings _Settings;


        #endregion

        #region ICommClient 멤버


        public Cp2110CommClient()
        {
        }
        /// <summary>
        /// Unlike the VID/PID overload, this constructor also starts the USB plug watcher and
        /// subscribes to power-mode changes.
        /// </summary>
        public Cp2110CommClient(HidToUartCommSettings settings)
        {
            // Set Settings
            SetCommSettings(settings);
            InitializePlugWatcher();
            RegisterSystemPowerEvent();
        }
        /// <summary>
        /// Builds the settings from the given identifiers, and SetCommSettings replaces a null
        /// spSettings with 9600 baud 8N1; no plug watcher is created, so Connect has none to
        /// re-register.
        /// </summary>
        public Cp2110CommClient(ushort vid, ushort pid, ushort deviceNum = 0, int readBufferSize = 4096, SerialPortCommSettings spSettings = null)
        {
            HidToUartCommSettings settings = new HidToUartCommSettings(vid, pid, deviceNum, spSettings);
            settings.ReadBufferSize = readBufferSize;
            SetCommSettings(settings);
        }

        /// <summary>
        /// 파라메터 없는 Execute 는 모두 Policy 기본 동작 함수
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public iResult Execute(iCommand command)
        {
            return Execute(command, this.Policy);
        }
        /// <summary>
        /// 입력 파라메터 여부에 따라 동작을 달리하는 Execute 함수.
        /// 응답 없이, 짧은 명령을 처리할 때 유리.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="policy"></param>
        /// <returns></returns>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            // A command with null data yields an empty iResult without touching the device or the
            // lock.
            if (command.Data == null) return new iResult();

            // The lock spans connect, every retry and the whole receive loop, so a second caller
            // waits until this exchange ends; Write takes the same lock again, which Monitor
            // allows on the same thread.
            lock (_lock)
            {
                //Connect
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }
                // A TryCount below 1 is treated as one attempt; each attempt clears the receive
                // buffer and resends the command.
                int i = policy.TryCount;
                if (i < 1) i = 1;

                for (int tryCount = 0; tryCount < i; tryCount++)
                {
                    ClearAllBuffer();

                    //Send
                    Write(command.Data);

                    // startDt anchors RequestTimeOut for the first byte; finDt moves to each
                    // chunk's arrival and anchors ReceiveIdleTimeOut after that.
                    List<byte> rcv = new List<byte>();
                    DateTime startDt = DateTime.Now;
                    DateTime finDt = DateTime.Now;
                    bool responsed = false;
                    while (true)
                    {
                        // The polling timer fills the buffer on another thread, so this loop only
                        // samples it every 10 ms.
                        Thread.Sleep(10);

                        // 읽어들인 데이터가 있다면 Add.
                        if (_ReadBuffers.IsEmpty()==false)
                        {
                            byte[] data;
                            int readSize = Read(out data);
                            if (readSize > 0)
                            {
                                // Leading EOF characters are dropped from the first chunk only,
                                // and here Eof is treated as a set, not a sequence. For example,
                                // with {0x0D, 0x0A, 'O', 'K'} and the default Eof, j stops at 2
                                // and rcv holds "OK".
                                if (policy.Eof != null && policy.Eof.Length > 0 && rcv.Count == 0)
                                {
                                    //첫번째 수신에 대해서 EOF 체크
                                    for (int j = 0; j < data.Length; j++)
                                    {
                                        if (!policy.Eof.Contains((char)data[j]))
                                        {
                                            rcv.AddRange(data);
                                            rcv.RemoveRange(0, j);
                                            break;
                                        }
                                    }
                                    // A first chunk made only of EOF characters is discarded;
                                    // continue skips the timeout checks for this pass and leaves
                                    // responsed false, so the request timeout still counts from
                                    // startDt.
                                    if (rcv.Count == 0) continue;
                                }
                                else
                                {
                                    rcv.AddRange(data);
                                }
                                // Receiving anything restarts the idle window; from here on only
                                // ReceiveIdleTimeOut can end this attempt without a valid match.
                                finDt = DateTime.Now;
                                if (!responsed) responsed = true;

                                // RecieveIdleTimeOut time 동안 추가 수신이 없으면 리시브는 종료한다.
                                // 추가로 수신되는 도중이라고 판단했을 시 타이머가 리셋된다.
                                // 여기선 정확히 responsed 를 true 로 만들어 줌.

                                // 수신 완료체크 검증
                                byte[] validData;
                                // Returns as soon as the accumulated bytes contain the whole EOF
                                // sequence; the result carries everything received, not just the
                                // bytes up to the terminator.
                                if (GetValidData(rcv.ToArray(), out validData, policy))
                                    return new iResult(this, command, policy, validData);
                            }
                        }

                        if (!responsed)
                        {
                            //수신이 없으면,  readTimeOut 초과시 타임아웃
                            TimeSpan ts = (DateTime.Now - startDt);
                            // With the default policy, 1000 ms without any byte ends this attempt
                            // and moves on to the next retry, if any.
                            if (ts.TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            //수신이 있었다면, 리시버 타이머에 따라 수신 종료..
                            TimeSpan ts = (DateTime.Now - finDt);
                            // Data without the EOF sequence is still returned once no new chunk
                            // arrives for ReceiveIdleTimeOut. With the default 50 ms, a reply
                            // "OK\r\n" is returned about 50 ms after its last chunk, because it
                            // lacks the full "\0\r\n" sequence.
                            if (ts.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (rcv.Count > 0)
                                    return new iResult(this, command, policy, rcv.ToArray());
                                break;
                            }
                        }
                    }
                }
            }
            // Reached when every attempt timed out with no data; this iResult has the command and
            // policy but no response bytes.
            return new iResult(this, command, policy);
        }

        /// <summary>
        /// Sends without waiting for a reply; the polling timer still collects incoming bytes into
        /// the freshly cleared buffer.
        /// </summary>
        public void ExetuteNonQuery(iCommand command)
        {
            if (command.Data == null) return;
            lock (_lock)
            {
                //Connect
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        return;
                    }
                }
                ClearAllBuffer();
                Write(command.Data);
            }
        }

        /// <summary>
        /// When the device is not open, Close runs first so the timer and watchers are torn down
        /// before Connect rebuilds them; passing clearAllBuffer false keeps bytes already received.
        /// </summary>
        public void ExetuteNonQuery(iCommand command, bool clearAllBuffer = true)
        {
            if (command.Data == null) return;
            lock (_lock)
            {
                if (!IsOpen)
                {
                    Close();
                    if (!Connect())
                    {
                        return;
                    }
                }
                if (clearAllBuffer)
                    ClearAllBuffer();
                else
                    ClearOutBuffer();
                Write(command.Data);
            }
        }

        /// <summary>
        /// Listens for incoming data under the current Policy without writing anything.
        /// </summary>
        public iResult ExecuteScalar()
        {
            return ExecuteScalar(this.Policy);
        }
        /// <summary>
        /// Runs the same receive loop as Execute without a send; the buffer is cleared at the start
        /// of each try, so only bytes arriving after the call are returned.
        /// </summary>
        public iResult ExecuteScalar(iPolicy policy)
        {
            lock (_lock)
            {
                //Connect
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }
                int i = policy.TryCount;
                if (i < 1) i = 1;

                for (int tryCount = 0; tryCount < i; tryCount++)
                {
                    ClearAllBuffer();

                    List<byte> rcv = new List<byte>();
                    DateTime startDt = DateTime.Now;
                    DateTime finDt = DateTime.Now;
                    bool responsed = false;
                    while (true)
                    {
                        Thread.Sleep(10);

                        // 읽어들인 데이터가 있다면 Add.
                        if (Available > 0)
                        {

                            byte[] data;
                            int readSize = Read(out data);
                            if (readSize > 0)
                            {
                                if (policy.Eof != null && policy.Eof.Length > 0 && rcv.Count == 0)
                                {
                                    //첫번째 수신에 대해서 EOF 체크
                                    for (int j = 0; j < data.Length; j++)
                                    {
                                        if (!policy.Eof.Contains((char)data[j]))
                                        {
                                            rcv.AddRange(data);
                                            rcv.RemoveRange(0, j);
                                            break;
                                        }
                                    }
                                    if (rcv.Count == 0) continue;
                                }
                                else
                                {
                                    rcv.AddRange(data);
                                }
                                finDt = DateTime.Now;
                                if (!responsed) responsed = true;

                                // RecieveIdleTimeOut time 동안 추가 수신이 없으면 리시브는 종료한다.
                                // 추가로 수신되는 도중이라고 판단했을 시 타이머가 리셋된다.
                                // 여기선 정확히 responsed 를 true 로 만들어 줌.

                                // 수신 완료체크 검증
                                byte[] validData;
                                // The result holds the policy and bytes but no command, since
                                // nothing was sent.
                                if (GetValidData(rcv.ToArray(), out validData, policy))
                                    return new iResult(this, policy, validData);
                            }
                        }

                        if (!responsed)
                        {
                            //수신이 없으면,  readTimeOut 초과시 타임아웃
                            TimeSpan ts = (DateTime.Now - startDt);
                            if (ts.TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            //수신이 있었다면, 리시버 타이머에 따라 수신 종료..
                            TimeSpan ts = (DateTime.Now - finDt);
                            if (ts.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (rcv.Count > 0)
                                    return new iResult(this, policy, rcv.ToArray());
                                break;
                            }
                        }
                    }
                }
            }
            // On timeout the result carries an empty byte array rather than no data at all.
            return new iResult(this, policy, new byte[] { });
        }

        /// <summary>
        /// 수신된 데이터의 유효성을 검증하는 함수.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="validData"></param>
        /// <param name="policy"></param>
        /// <returns></returns>
        private bool GetValidData(byte[] data, out byte[] validData, iPolicy policy)
        {
            validData = null;
            // Empty input never counts as a complete response.
            if (data == null || data.Length == 0) return false;

            if (policy != null && policy.Eof != null && policy.Eof.Length > 0)
            {
                // The bytes are decoded with the settings' Encoding, so the EOF check depends on
                // that encoding mapping the terminator bytes to the same characters.
                string str = Settings.Encoding.GetString(data);
                // The Eof characters are joined into one string that must appear contiguously and
                // in order; with a null or empty Eof this never reports completion, leaving the
                // idle timeout to end the receive.
                string strEos = new string(policy.Eof);
                if (str.Contains(strEos))
                {
                    validData = data;
                    return true;
                }
            }
            return false;
        }
        public CommSettings Settings
        {
            get { return this._Settings; }
        }
        public void SetCommSettings(CommSettings value)
        {
            // value must be a HidToUartCommSettings; any other type leaves _Settings null and the
            // next line throws.
            this._Settings = value as HidToUartCommSettings;
            // A missing UART config defaults to 9600 baud, 8 data bits, one stop bit and no
            // parity.
            if (this._Settings.UartConfig == null)
                this._Settings.UartConfig = new SerialPortCommSettings("", 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None);

            // CP2110HID 인터페이스의 ReadTipemout 이 이 클래스의 threshold time 과 Read Timing 에 영향을 줌을 주의.
            this.ReadBufferSize = this._Settings.ReadBufferSize;
            // Each device read in the polling timer blocks up to this many milliseconds, which is
            // shorter than the 50 ms pause in Close.
            this.ReadTimeout = 20;          // 너무 크게 잡으면 포트닫을 때 오래걸림. 무조건 검색을 하니까.. 20ms 정도가 적당.
            this.WriteTimeout = 1000;       // 그래도 Write 는 제대로 해야되니. 조절 필요시 조절.
            // Overwrites any Policy assigned earlier: the first byte must arrive within 1000 ms,
            // and the reply completes after 50 ms of silence or on the "\0\r\n" sequence, with one
            // attempt.
            this.Policy = new iPolicy() // 하나의 Write 행동에 대한 응답의 Threshold time 대강만; 50ms
            {
                RequestTimeOut = 1000,
                ReceiveIdleTimeOut = 50,
                TryCount = 1,
                Eof = new char[] { '\0', '\r', '\n' } // std EOF 세팅
            };
            // A new buffer drops anything received so far; it is built from ReadBufferSize, which
            // also sets how many bytes each poll requests from the device.
            this._ReadBuffers = new DataBuffer<byte>(ReadBufferSize);
        }
        private DataBuffer<byte> _ReadBuffers = null;
        /// <summary>
        /// Counts received bytes waiting in the local buffer, not in the device.
        /// </summary>
        public int Available { get { return this._ReadBuffers.Available; } }

        /// <summary>
        /// Reflects the device object's state and creates that object on first access through
        /// Client.
        /// </summary>
        public bool IsOpen
        {
            get { return Client.IsOpen; }
        }

        /// <summary>
        /// These four properties read and write straight through to the current settings, so
        /// SetCommSettings must come first; ReadTimeout and WriteTimeout reach the device only on
        /// the next Connect.
        /// </summary>
        public int ReadBufferSize
        {
            get { return this.Settings.ReadBufferSize; }
            set { this.Settings.ReadBufferSize = value; }
        }

        public int ReadTimeout
        {
            get { return this.Settings.ReadTimeout; }
            set { this.Settings.ReadTimeout = value; }
        }

        public int WriteBufferSize
        {
            get { return this.Settings.WriteBufferSize; }
            set { this.Settings.WriteBufferSize = value; }
        }

        public int WriteTimeout
        {
            get { return this.Settings.WriteTimeout; }
            set { this.Settings.WriteTimeout = value; }
        }

        private DataReceivedEventHandler _dataReceivedEventHandler;
        /// <summary>
        /// Raised with no arguments from the polling timer thread after new bytes are buffered.
        /// </summary>
        public event DataReceivedEventHandler DataReceived
        { add { this._dataReceivedEventHandler += value; } remove { this._dataReceivedEventHandler -= value; } }
        #endregion

        #region Connect & Close

        /// <summary>
        /// Guards device writes and each full request/response exchange.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// When already open, this skips Open but still reapplies the timeouts, UART config and
        /// watcher, and restarts the timer.
        /// </summary>
        public bool Connect()
        {
            if (!IsOpen)
            {
                if (_Settings != null)
                {
                    Client.Open(_Settings.Vid, _Settings.Pid, _Settings.DeviceIndex);
                }
            }
            if (IsOpen)
            {
                // Timeouts are in milliseconds and can only be applied once the handle exists.
                Client.SetTimeouts((uint)Settings.ReadTimeout, (uint)Settings.WriteTimeout);

                // A rejected UART configuration closes the device again, so Connect reports
                // failure with nothing left running.
                if (!Client.SetUartConfig(_Settings.UartConfig))
                {
                    Close();
                    return false;
                }

                // Removing the handler before adding it keeps a single WMI handler across repeated
                // connects; the watcher is stopped while its handlers change.
                if (_plugWatcher != null)
                {
                    _plugWatcher.Stop();
                    _plugWatcher.EventArrived -= new EventArrivedEventHandler(WMIEventArrived);
                    _plugWatcher.EventArrived += new EventArrivedEventHandler(WMIEventArrived);
                    _plugWatcher.Start();
                    RegisterSystemPowerEvent();
                }

                //Start Receiving Timer : Slab 의 경우, 연결 후 오픈하면 수신 버퍼 초기화가 일어나며, 별도의 수신 처리 비동기 코드 또한 필요.
                if (receivingTimer == null) receivingTimer = new Timer(RecievePolling, null, -1, -1);
                // The timer is created disabled (-1, -1) and fired once here with no period; each
                // callback re-arms it, so polls never overlap.
                receivingTimer.Change(0, -1);
            }
            return IsOpen;
        }

        /// <summary>
        /// Order matters: the timer is stopped and dropped first, then a 50 ms pause lets a running
        /// poll return before the device handle closes. Any exception during teardown is swallowed.
        /// </summary>
        public void Close()
        {
            try
            {
                if (receivingTimer != null)
                {
                    // Change stops further firings before Dispose; clearing the field makes a
                    // running poll skip re-arming.
                    receivingTimer.Change(-1, -1);
                    receivingTimer.Dispose();
                    receivingTimer = null;
                }
                Debug.WriteLine("[Close()] Receiving Timer Disposed.");
                // wait receiving cb function ends;
                System.Threading.Thread.Sleep(50);
                Client.Close();
                // Close PlugWatcher
                _plugWatcher.Stop();
                _plugWatcher.EventArrived -= new EventArrivedEventHandler(WMIEventArrived);
                SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(SystemPowerStateChange);
                Debug.WriteLine("[Close()] Watchers Disposed.");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Delegates to Cp2110Device.Recover with the stored identifiers; it tries up to three
        /// times to open the device and up to three times to enable the UART.
        /// </summary>
        public bool Recorver()
        {
            return Client.Recover(_Settings.Vid, _Settings.Pid, _Settings.DeviceIndex);
        }

        #endregion

        #region Read & Write

        /// <summary>
        /// ClearInBuffer empties only the local received-byte buffer; the device's own buffers are
        /// untouched.
        /// </summary>
        public void ClearAllBuffer()
        {
            ClearInBuffer();
            ClearOutBuffer();
        }
        public void ClearInBuffer()
        {
            this._ReadBuffers.Clear();
        }
        public void ClearOutBuffer()
        {
        }
        /// <summary>
        /// Reads from the local buffer that the polling timer fills, never from the device
        /// directly, so nothing arrives unless Connect has started the timer.
        /// </summary>
        public int Read(out byte[] data)
        {
            return this._ReadBuffers.Read(out data);
        }
        public int Read(out byte[] data, int count)
        {
            return this._ReadBuffers.Read(out data, count);
        }
        /// <summary>
        /// Takes _lock so a write cannot interleave with an exchange in progress on another thread.
        /// </summary>
        public void Write(byte[] data)
        {
            lock(_lock)
            {
                Client.Write(data);
            }
        }
        /// <summary>
        /// Sends the tail starting at offset: data of length 5 with offset 2 sends 3 bytes, and an
        /// offset at or past the end sends nothing.
        /// </summary>
        public void Write(byte[] data, int offset)
        {
            if (data.Length <= offset) return;
            byte[] buf = new byte[data.Length - offset];
            Array.Copy(data, offset, buf, 0, buf.Length);
            Write(buf);
        }
        public void Write(byte[] data, int offset, int count)
        {
            // A range that runs past the end is silently ignored: length 4, offset 2 and count 3
            // need 5 bytes, so nothing is sent.
            if (data.Length < offset + count) return;
            byte[] buf = new byte[count];
            Array.Copy(data, offset, buf, 0, buf.Length);
            Write(buf);
        }

        #endregion


        #region Auto connect when device in / out
        /// <summary>
        /// Invoked with no arguments when a matching USB device appears while the client is open,
        /// or when the system resumes.
        /// </summary>
        public Action PlugInEvent { get; set; }
        private ManagementEventWatcher _plugWatcher = null;
        private void InitializePlugWatcher()
        {
            if (_plugWatcher != null) return;
            // Watches WMI creation events for Win32_USBControllerDevice in root\CIMV2; the
            // TimeSpan(100) polling interval is 100 ticks, that is 10 microseconds.
            ManagementScope manageScope = new ManagementScope(@"root\CIMV2");
            manageScope.Options.EnablePrivileges = true;        // Enable All privileges
            WqlEventQuery plugQuery = new WqlEventQuery("__InstanceCreationEvent",
                new TimeSpan(100),
                "TargetInstance isa 'Win32_USBControllerDevice'");
            // Instanciate Event Watcher Object

            _plugWatcher = new ManagementEventWatcher(manageScope, plugQuery);

            _plugWatcher.EventArrived += new System.Management.EventArrivedEventHandler(WMIEventArrived);
            _plugWatcher.Start();
        }
        /// <summary>
        /// Raises PlugInEvent when a USB device with the configured VID / PID is attached while the client is open.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WMIEventArrived(object sender, EventArrivedEventArgs e)
        {
            Debug.WriteLine("WMI EVENT ARRIVED");
            // Arrivals are ignored while the client is closed.
            if (IsOpen == true)
            {
                // The Dependent property is a device path string; the regex extracts its VID_xxxx
                // and PID_xxxx parts.
                string wmiStr = (e.NewEvent.Properties["TargetInstance"].Value as ManagementBaseObject).Properties["Dependent"].Value.ToString();
                MatchCollection mc = Regex.Matches(wmiStr, "[V|P]ID_[0-9|a-f|A-F]{4}");
                // Exactly two matches are required, the first taken as VID and the second as PID.
                // For example, a Vid of 0x1A2B formats with "x4" as "1a2b", which matches
                // "VID_1A2B" case-insensitively.
                if (mc.Count == 2)
                {
                    string vid = mc[0].Value.Replace("VID_", String.Empty);
                    string pid = mc[1].Value.Replace("PID_", String.Empty);
                    if (vid.Equals((_Settings.Vid.ToString("x4")), StringComparison.OrdinalIgnoreCase) &&
                        pid.Equals(_Settings.Pid.ToString("x4"), StringComparison.OrdinalIgnoreCase))
                    {
                        PlugInEvent?.Invoke(); //invocation list 를 호출.
                    }
                }
            }
        }

        /// <summary>
        /// Sleep / Awake handling function referenced to following site.
        /// http://msdn.microsoft.com/en-us/library/microsoft.win32.systemevents.powermodechanged.aspx
        /// </summary>
        private void RegisterSystemPowerEvent()
        {
            // Removing before adding keeps exactly one subscription for this instance across
            // repeated registrations.
            SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(SystemPowerStateChange);
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemPowerStateChange);
        }
        private void SystemPowerStateChange(object sender, PowerModeChangedEventArgs e)
        {
            // Only Resume is acted on; suspend and status changes are ignored.
            if (e.Mode == PowerModes.Resume)
            {
                PlugInEvent?.Invoke(); //invocation list 를 호출.
            }
        }
        #endregion



        #region Reading - Polling : Receiving operation -> 버퍼에 담기만 하면 된다!
        /// <summary>
        /// Runs on a thread-pool timer thread, one call at a time because the timer has no period.
        /// </summary>
        private void RecievePolling(object state)
        {
            byte[] buffer = null;
            try
            {
                // Client.Read blocks up to ReadTimeout, and a timed-out read still succeeds with
                // whatever arrived, possibly nothing. A failed read returns early, yet the finally
                // block still re-arms the timer.
                if (!Client.Read(this.ReadBufferSize, out buffer)) return;

                // Empty reads neither touch the buffer nor raise DataReceived.
                if (buffer.Length > 0)
                {
                    this._ReadBuffers.Write(buffer);
                    if (this._dataReceivedEventHandler != null)
                    {
                        // If reading is success and user subscribes an event,
                        // Receive will fave a notification and user handles it.
                        this._dataReceivedEventHandler();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            finally
            {
                // The local copy guards against Close clearing the field between the check and the
                // call; catching ObjectDisposedException covers Close disposing the timer in
                // between, which ends the poll chain.
                Timer timer = receivingTimer;
                if (timer != null)
                {
                    try { timer.Change(0, -1); }
                    catch (ObjectDisposedException) { }
                }
            }

        }
        #endregion

        #region IDisposable 멤버

        /// <summary>
        /// Performs the same teardown as Close, with any exception swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Close();
            }
            catch
            {
            }

        }

        #endregion
    }
}
