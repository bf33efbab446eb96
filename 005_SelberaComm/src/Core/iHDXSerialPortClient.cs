/*
 * Drives a serial port where every write is framed by two caller-supplied actions, one before
 * sending and one after the bytes have left. SetCommSettings takes HDXSerialPortSettings,
 * configures the lazily created SerialPort and keeps the two actions, and Connect opens the port
 * on first use. Execute discards both port buffers, writes, and polls BytesToRead every 10 ms
 * until the terminator or a timeout ends the reply. ExecuteScalar only polls and ExetuteNonQuery
 * only writes. Each write waits about as long as the bytes take on the line before running the
 * second action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using System.Diagnostics;

namespace Selbera.Comm.Core
{
    public class iHDXSerialPortClient : ICommClient
    {
        /// <summary>
        /// Copied from the HDX settings by SetCommSettings; when null, the write methods skip the
        /// call.
        /// </summary>
        private Action SetSendStateEvent;
        private Action SetRecvStateEvent;
        #region 构造函数
        /// <summary>
        /// Leaves Settings null until SetCommSettings runs; the port is still created on first
        /// access to Client.
        /// </summary>
        public iHDXSerialPortClient()
        {

        }

        /// <summary>
        /// The last two arguments are the actions that Write runs before and after sending. The
        /// port is configured but not opened here.
        /// </summary>
        public iHDXSerialPortClient(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity, Action setSendState, Action setRecvState)
        {
            SetCommSettings(new HDXSerialPortSettings(serialPortName, baudrate, databits, stopBits, parity, setSendState, setRecvState));
        }

        public iHDXSerialPortClient(HDXSerialPortSettings settings)
        {
            SetCommSettings(settings);
        }
        #endregion

        #region properties
        System.IO.Ports.SerialPort _Client;

        /// <summary>
        /// Created on first access under a lock on this instance, with a second null check inside,
        /// so concurrent first callers share one SerialPort.
        /// </summary>
        public System.IO.Ports.SerialPort Client
        {
            get
            {
                if (_Client == null)
                {
                    lock (this)
                    {
                        if (_Client == null)
                            _Client = new System.IO.Ports.SerialPort();
                    }
                }
                return _Client;
            }
        }

        #endregion

        public iResult Execute(iCommand command)
        {
            return Execute(command, new iPolicy());
        }

        /// <summary>
        /// Serializes Execute, ExetuteNonQuery, ExecuteScalar and SetCommSettings, so the settings
        /// cannot change during a running exchange.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Here Available is the real count of pending bytes and each Read drains exactly those, so
        /// a reply usually comes in several chunks that recvBuffer gathers. startTime is taken
        /// after Write returns, which includes Write's transmit wait, so RequestTimeOut counts from
        /// roughly when the bytes have left.
        /// </summary>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            if (command.Data == null)
                return new iResult();

            lock (_lock)
            {
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }
                int tryCount = policy.TryCount;
                if (tryCount < 1) tryCount = 1;
                for (int j = 0; j < tryCount; j++)
                {
                    //清空所有的缓冲区
                    ClearAllBuffer();
                    //发送指令
                    Write(command.Data);
                    //数据接收缓冲区
                    List<byte> recvBuffer = new List<byte>();
                    //计数完整请求时间
                    DateTime startTime = DateTime.Now;
                    //计数接收空闲时间
                    DateTime recvTime = DateTime.Now;
                    //标记是否已经完成了第一次的数据接收
                    bool isFirstReceived = false;

                    while (true)
                    {
                        ///延迟 10ms 让数据接收
                        Thread.Sleep(10);
                        ///如果可用
                        if (Available > 0)
                        {
                            byte[] data;
                            int count = Read(out data);
                            if (count > 0)
                            {
                                //如果停止符存在且不是用来响应完成的，即当第一次收到的数据如果不是以结束符开始的，需要判断
                                if (policy.Eof != null && policy.Eof.Length > 0 && recvBuffer.Count == 0)
                                {
                                    // Example with Eof "\r\n": a first chunk 0D 0A 31 0D 0A has
                                    // its first non-terminator byte at i = 2, so the buffer starts
                                    // at 31.
                                    for (int i = 0; i < data.Length; i++)
                                    {
                                        if (!policy.Eof.Contains((char)data[i]))
                                        {
                                            recvBuffer.AddRange(data);
                                            ///从0开始移除i个元素（开头的结束符）
                                            recvBuffer.RemoveRange(0, i);
                                            break;
                                        }
                                    }
                                    ///如果收到的数据全是结束符，那么继续循环直到接收到正确的数据
                                    if (recvBuffer.Count == 0)
                                    {
                                        // Goes back to the sleep: isFirstReceived stays false and
                                        // this pass skips the RequestTimeOut check.
                                        continue;
                                    }
                                }
                                else
                                {
                                    recvBuffer.AddRange(data);
                                }

                                recvTime = DateTime.Now; //重置接收空闲计时
                                if (!isFirstReceived) isFirstReceived = true;

                                //在命令成功的前提下，有数据的条件下，判断返回值，如果返回值有效则认为是一次完整的数据接收

                                byte[] validData;
                                // Decoding the whole buffer each time finds a terminator whose
                                // bytes arrived in two separate reads.
                                if (GetValidData(recvBuffer.ToArray(), policy, out validData))
                                {
                                    return new iResult(this, command, policy, validData);
                                }
                            }
                        }

                        //如果第一次数据接收未完成
                        if (!isFirstReceived)
                        {
                            if ((DateTime.Now - startTime).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else//第一次数据接收完成
                        {
                            var walkTimeByms = DateTime.Now - recvTime;

                            if (walkTimeByms.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                // On idle expiry the partial reply is returned without any
                                // terminator check.
                                if (recvBuffer.Count > 0)
                                    return new iResult(this, command, policy, recvBuffer.ToArray());
                                break;
                            }
                        }
                    }//while (true)
                }

            }
            return new iResult(this, command, policy);
        }


        /// <summary>
        /// 执行非查询命令
        /// </summary>
        /// <param name="command"></param>
        public void ExetuteNonQuery(iCommand command)
        {
            if (command.Data == null)
                return;

            lock (_lock)
            {
                if (!IsOpen)
                {
                    if (!Connect())//Open
                    {
                        return;
                    }
                }
                ClearAllBuffer();     //清空缓冲区
                Write(command.Data);   // 发送指令            
            }
        }
        /// <summary>
        /// With clearAllBuffer false, only DiscardOutBuffer runs, so bytes already received stay in
        /// the input buffer.
        /// </summary>
        public void ExetuteNonQuery(iCommand command, bool clearAllBuffer = true)
        {

            if (command.Data == null)
                return;

            lock (_lock)
            {
                if (!IsOpen)
                {
                    ///这里关闭的目的是有可能串口自动断开了，如果不主动显式的关闭，自动打开是会失败的
                    Close();
                    if (!Connect())
                    {
                        return;
                    }
                }

                //清空接收和发送数据的缓冲区
                if (clearAllBuffer)
                    ClearAllBuffer();
                else
                    ClearOutBuffer();
                // 发送指令
                Write(command.Data);
            }
        }

        /// <summary>
        /// Uses the fixed iPolicy(100, 50, 1) arguments.
        /// </summary>
        public iResult ExecuteScalar()
        {
            return ExecuteScalar(new iPolicy(100, 50, 1));
        }

        /// <summary>
        /// Sends nothing and discards received input at the start of each attempt, so only bytes
        /// arriving afterwards count. It then polls like Execute, and failure yields a result with
        /// an empty byte array.
        /// </summary>
        public iResult ExecuteScalar(iPolicy policy)
        {
            lock (_lock)
            {
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }
                int tryCount = policy.TryCount;
                if (tryCount < 1) tryCount = 1;
                for (int j = 0; j < tryCount; j++)
                {
                    ClearInBuffer();
                    List<byte> recvBuffer = new List<byte>();
                    DateTime startTime = DateTime.Now;
                    DateTime recvTime = DateTime.Now;
                    bool isFirstReceived = false;

                    while (true)
                    {
                        Thread.Sleep(10);
                        if (Available > 0)
                        {
                            byte[] data;
                            int count = Read(out data);
                            if (count > 0)
                            {
                                if (policy.Eof != null && policy.Eof.Length > 0 && recvBuffer.Count == 0)
                                {
                                    for (int i = 0; i < data.Length; i++)
                                    {
                                        if (!policy.Eof.Contains((char)data[i]))
                                        {
                                            recvBuffer.AddRange(data);
                                            ///从0开始移除i个元素（开头的结束符）
                                            recvBuffer.RemoveRange(0, i);
                                            break;
                                        }
                                    }
                                    ///如果收到的数据全是结束符，那么继续循环直到接收到正确的数据
                                    if (recvBuffer.Count == 0)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    recvBuffer.AddRange(data);
                                }

                                recvTime = DateTime.Now;
                                if (!isFirstReceived) isFirstReceived = true;

                                byte[] validData;
                                if (GetValidData(recvBuffer.ToArray(), policy, out validData))
                                    return new iResult(this, policy, validData);

                            }
                        }
                        if (!isFirstReceived)
                        {
                            if ((DateTime.Now - startTime).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            var walkTimeByms = DateTime.Now - recvTime;

                            if (walkTimeByms.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (recvBuffer.Count > 0)
                                    return new iResult(this, policy, recvBuffer.ToArray());
                                break;
                            }
                        }
                    }//while (true)
                }

            }

            return new iResult(this, policy, new byte[0]);
        }

        /// <summary>
        /// spSettings holds the line parameters and is what Settings returns. hdxSettings is the
        /// wrapper that also carries the two direction actions.
        /// </summary>
        private SerialPortCommSettings spSettings;
        private HDXSerialPortSettings hdxSettings;
        public CommSettings Settings { get { return spSettings; } }

        /// <summary>
        /// Closes the port first, since SerialPort refuses a new PortName while open, and leaves it
        /// closed; the next Connect or Execute reopens it with the new values. value has to be an
        /// HDXSerialPortSettings, because the result of the as cast is used without a null check.
        /// </summary>
        public void SetCommSettings(CommSettings value)
        {
            lock (_lock)
            {
                Client.Close();

                hdxSettings = value as HDXSerialPortSettings;
                spSettings = hdxSettings.SeralPortSetting;

                Client.PortName = spSettings.PortName;
                Client.BaudRate = spSettings.Baudrate;
                Client.DataBits = spSettings.DataBits;
                Client.StopBits = spSettings.StopBits;
                Client.Parity = spSettings.Parity;
                Client.DtrEnable = spSettings.DtrEnable;
                Client.RtsEnable = spSettings.RtsEnable;
                Client.Handshake = spSettings.Handshake;

                ///处理推荐的缓冲区为4K
                int readbufsiz = value.ReadBufferSize;
                if (readbufsiz < 1) readbufsiz = 4096;
                Client.ReadBufferSize = readbufsiz;
                // Sizes and timeouts come from value itself rather than from SeralPortSetting. A
                // read or write timeout of zero or less becomes -1, SerialPort.InfiniteTimeout;
                // reads here only happen when bytes are already pending.
                Client.ReadTimeout = value.ReadTimeout;
                if (Client.ReadTimeout <= 0)
                {
                    Client.ReadTimeout = -1;
                }
                ///处理推荐的缓冲区为2K
                int writebufsiz = value.WriteBufferSize;
                if (writebufsiz < 1) writebufsiz = 2048;
                Client.WriteBufferSize = writebufsiz;
                int writetimeout = value.WriteTimeout;
                if (writetimeout < 1) writetimeout = -1;
                Client.WriteTimeout = writetimeout;

                Client.Encoding = spSettings.Encoding;

                SetSendStateEvent = hdxSettings.SetSendMode;
                SetRecvStateEvent = hdxSettings.SetRecvMode;
            }
        }

        public bool IsOpen => Client.IsOpen;

        /// <summary>
        /// This is the number of bytes the driver has received and not yet read, not a yes/no flag.
        /// </summary>
        public int Available => Client.BytesToRead;
        public int ReadBufferSize { get => Client.ReadBufferSize; set => Client.ReadBufferSize = value; }
        public int ReadTimeout { get => Client.ReadTimeout; set => Client.ReadTimeout = value; }

        public int WriteBufferSize { get => Client.WriteBufferSize; set => Client.WriteBufferSize = value; }
        public int WriteTimeout { get => Client.WriteTimeout; set => Client.WriteTimeout = value; }

        /// <summary>
        /// Exceptions from SerialPort.Open, such as for a missing or busy port, are not caught and
        /// reach the caller of Execute or ExetuteNonQuery.
        /// </summary>
        public bool Connect()
        {
            if (!IsOpen)
                Client.Open();
            return IsOpen;
        }

        /// <summary>
        /// Discarding both directions keeps bytes left over from an earlier exchange from being
        /// taken as the new reply.
        /// </summary>
        public void ClearAllBuffer()
        {
            Client.DiscardInBuffer();
            Client.DiscardOutBuffer();
        }

        public void ClearInBuffer()
        {
            Client.DiscardInBuffer();
        }

        public void ClearOutBuffer()
        {
            Client.DiscardOutBuffer();
        }

        /// <summary>
        /// Reads only what is already pending, so it does not wait on ReadTimeout; data is null
        /// when nothing is pending. The array is cut to the count that Client.Read actually
        /// returned.
        /// </summary>
        public int Read(out byte[] data)
        {
            data = null;
            if (Available == 0)
                return 0;

            int available = Available;
            data = new byte[available];
            int count = Client.Read(data, 0, available);
            Array.Resize(ref data, count);
            return count;
        }

        /// <summary>
        /// Caps the read at count. Example: with 10 bytes pending and count 4, at most 4 are read
        /// and the rest wait for the next call.
        /// </summary>
        public int Read(out byte[] data, int count)
        {
            data = null;
            if (Available == 0)
                return 0;

            int available = Available;
            if (count < available)
                available = count;
            data = new byte[available];
            int count2 = Client.Read(data, 0, available);
            Array.Resize(ref data, count2);
            return count2;
        }

        /// <summary>
        /// Runs the send action, writes, waits until the bytes should have left, then runs the
        /// receive action. t is the transmit time in whole milliseconds: at 9600 baud 8N1 a byte
        /// takes 10 bits, so 20 bytes give ceil(20 / 960 × 1000) = 21 ms, and the sleep below is 25
        /// ms.
        /// </summary>
        public void Write(byte[] data)
        {
            if (data.Length == 0)
                return;

            if(SetSendStateEvent != null)
                SetSendStateEvent();

            Client.Write(data, 0, data.Length);

            double p = CalPerByteForSerialPort(Client);

            int t = (int)Math.Ceiling(data.Length / (Client.BaudRate / p) * 1000);
            // For longer frames, such as 200 bytes at 9600 8N1 (209 ms), it sleeps 100 ms and then
            // yields with Sleep(0) until BytesToWrite reaches zero. It gives up 1500 ms after the
            // stopwatch started, and those 1500 ms include the first 100.
            if(t > 100)
            {
                Stopwatch sw = new Stopwatch();
                sw.Reset();
                sw.Start();
                Thread.Sleep(100);
                while (Client.BytesToWrite > 0)
                {
                    if(sw.ElapsedMilliseconds > 1500)
                    {
                        break;
                    }
                    Thread.Sleep(0);
                }
            }
            else
            {
                t += 4;
                Thread.Sleep(t);
            }
            if (SetRecvStateEvent != null)
                SetRecvStateEvent();
        }

        /// <summary>
        /// Counts bits per character frame: one start bit, the data bits, the stop bits, and one
        /// parity bit unless parity is None. Example: 8 data bits, One stop bit and Even parity
        /// give 1 + 8 + 1 + 1 = 11. StopBits.None adds nothing.
        /// </summary>
        private double CalPerByteForSerialPort(System.IO.Ports.SerialPort serialPort)
        {
            double p = 1;
            p += serialPort.DataBits;
            switch (serialPort.StopBits)
            {
                case System.IO.Ports.StopBits.One:
                    p++;
                    break;
                case System.IO.Ports.StopBits.Two:
                    p += 2;
                    break;
                case System.IO.Ports.StopBits.OnePointFive:
                    p += 1.5;
                    break;
                default:
                    break;
            }

            if (serialPort.Parity != System.IO.Ports.Parity.None) ++p;

            return p;
        }

        /// <summary>
        /// Nothing is sent, and neither action runs, unless offset lies inside the array.
        /// </summary>
        public void Write(byte[] data, int offset)
        {
            if (!(data.Length > offset))
                return;
            // Partial writes wait the baud-based transmit time plus 4 ms before switching
            // back to receive.
            if (SetSendStateEvent != null)
                SetSendStateEvent();

            Client.Write(data, offset, data.Length - offset);
            Thread.Sleep((int)Math.Ceiling((data.Length - offset) / (Client.BaudRate / CalPerByteForSerialPort(Client)) * 1000) + 4);
            if (SetRecvStateEvent != null)
                SetRecvStateEvent();
        }

        /// <summary>
        /// Nothing is sent, and neither action runs, when offset + count passes the end of data.
        /// Example: with length 10 and offset 4, count 6 sends bytes 4 to 9.
        /// </summary>
        public void Write(byte[] data, int offset, int count)
        {
            if (data.Length < offset + count)
                return;
            if (SetSendStateEvent != null)
                SetSendStateEvent();
            Client.Write(data, offset, count);
            Thread.Sleep((int)Math.Ceiling(count / (Client.BaudRate / CalPerByteForSerialPort(Client)) * 1000) + 4);
            if (SetRecvStateEvent != null)
                SetRecvStateEvent();
        }

        /// <summary>
        /// Keeps the settings, so Connect can reopen the same port.
        /// </summary>
        public void Close()
        {
            Client.Close();
        }

        /// <summary>
        /// Guards only hooking and unhooking the port handler, not the subscriber list.
        /// </summary>
        private object synclocker = new object();

        private DataReceivedEventHandler _dataReceivedEventHandler;
        /// <summary>
        /// The first subscriber hooks _Client_DataReceived onto the port, and removing the last one
        /// unhooks it, so the port handler is attached only while someone listens. SerialPort
        /// raises DataReceived on a secondary thread, so subscribers run off the caller's thread.
        /// </summary>
        public event DataReceivedEventHandler DataReceived
        {
            add
            {
                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        Client.DataReceived += _Client_DataReceived;
                    }
                }
                this._dataReceivedEventHandler += value;
            }
            remove
            {
                this._dataReceivedEventHandler -= value;
                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        Client.DataReceived -= _Client_DataReceived;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards no arguments, so subscribers have to fetch the bytes themselves, for example
        /// through Read.
        /// </summary>
        private void _Client_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            if (_dataReceivedEventHandler != null)
            {
                _dataReceivedEventHandler();
            }
        }

        /// <summary>
        /// Unhooks the port handler even if subscribers remain, then closes the port and ignores
        /// any error from closing.
        /// </summary>
        public void Dispose()
        {
            Client.DataReceived -= _Client_DataReceived;
            try
            {
                Close();
            }
            catch { }
        }

        /// <summary>
        /// Uses spSettings' Encoding, and Eof has to appear as one contiguous sequence. Example
        /// with Eof "\r\n": "OK\r" fails until the next chunk adds "\n".
        /// </summary>
        private bool GetValidData(byte[] data, iPolicy policy, out byte[] validData)
        {
            validData = null;
            if (data == null || data.Length == 0)
                return false;
            if (policy == null || policy.Eof == null || policy.Eof.Length == 0)
                return false;

            var eofStr = Settings.Encoding.GetString(data);
            var eof = new string(policy.Eof);
            if (eofStr.Contains(eof))
            {
                validData = data;
                return true;
            }
            return false;
        }
    }
}
