/*
 * Wraps a TcpClient as an ICommClient that sends command bytes and polls for a reply, and can also
 * run a background reader that splits incoming bytes into packets at delimiter bytes. Execute,
 * ExetuteNonQuery and ExecuteScalar each take _lock. When the socket is not connected they run
 * Close then Connect, and then use ClearInBuffer, Write and Read on the stream of the lazily built
 * Client. A reply ends when its decoded text contains the policy's Eof sequence, when the link
 * goes idle after data arrived, or when the request timeout passes with no data. SetCommSettings
 * must run before Connect or Close, since both read the stored settings. Subscribing to
 * DataReceived starts a polling thread, and EnableAsyncRecevied makes a successful Connect start
 * the delimiter reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core.Data;

namespace Selbera.Comm.Core
{
    [Serializable]
    public class iTcpClient : ICommClient, IAsyncRecevied
    {
        #region 客户端
        private TcpClient _Client;
        /// <summary>
        /// Built on first use, and again whenever the field is null or its underlying Socket
        /// reference is null. The second check inside lock(this) makes racing threads share one
        /// TcpClient. A new instance has none of the earlier buffer or timeout values; Close
        /// reapplies them through SetCommSettings.
        /// </summary>
        public TcpClient Client
        {
            get
            {
                if (_Client == null || _Client.Client == null)
                {
                    lock (this)
                    {
                        if (_Client == null || _Client.Client == null)
                            _Client = new TcpClient();
                    }
                }
                return _Client;
            }
        }
        #endregion

        /// <summary>
        /// 访问锁
        /// </summary>
        private object _lock = new object();
        #region 数据接收

        /// <summary>
        /// Started by the first DataReceived subscription; it runs _DataReceivedListen until
        /// _isKeepListening turns false.
        /// </summary>
        private Thread _DataReceivedThread;
        private bool _isKeepListening = false;
        private DataReceivedEventHandler _dataReceivedEventHandler;
        private object synclocker = new object();

        public iTcpClient()
        {
        }
        /// <summary>
        /// A TimeSpan of -1 ms is not greater than zero, so Connect uses a plain blocking
        /// Client.Connect rather than the timed connector.
        /// </summary>
        public iTcpClient(IPAddress address, int port)
            : this(address, port, TimeSpan.FromMilliseconds(-1))
        {
        }

        public iTcpClient(IPAddress address, int port, int connectTimeoutMilliseconds)
            : this(address, port, TimeSpan.FromMilliseconds(connectTimeoutMilliseconds))
        {
        }

        public iTcpClient(IPAddress address, int port, TimeSpan connectTimeout)
        {
            // Applies the buffer and timeout values to the client at once, and stores the
            // endpoint, retry count and connect timeout that Connect reads later.
            SetCommSettings(new SocketCommSettings(address, port, true, connectTimeout));
        }
        #endregion

        #region 命令执行
        /// <summary>
        /// 命令执行：命令发送后，接收并返回对应命令的数据，直到接收数据包失败（成功届或超时）
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>响应数据结果</returns>
        public iResult Execute(iCommand command)
        {
            // A default-constructed iPolicy supplies the try count, timeouts and Eof.
            return Execute(command,new iPolicy());
        }
        /// <summary>
        /// 执行并等待响应
        /// </summary>
        /// <param name="command"></param>
        /// <param name="policy"></param>
        /// <returns></returns>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            // Without data there is nothing to send, so an empty iResult is returned without
            // touching the connection.
            if (command.Data == null)
                return new iResult();

            // _lock is held for the whole exchange, so other callers and the background reader's
            // Read cannot take bytes belonging to this reply.
            lock (_lock)
            {
                //检验连接是否打开，否则尝试打开
                if (!IsOpen)
                {
                    // Close comes first so that Connect works on a fresh TcpClient with the saved
                    // settings. A false Connect returns an empty iResult, while an exception from
                    // the last connect attempt propagates to the caller.
                    Close();
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }

                int tryCount = policy.TryCount;
                // A TryCount of zero or less still gives one attempt. Each try resends the command
                // and restarts both timers.
                if (tryCount < 1) tryCount = 1;
                for (int tryIndex = 0; tryIndex < tryCount; tryIndex++)
                {
                    //清空缓存
                    ClearAllBuffer();
                    //写数据
                    Write(command.Data);
                    #region 打印发送数据
                    string req = string.Empty;
                    foreach (byte b in command.Data)
                    {
                        req += b.ToString() + " ";
                    }
                    #endregion

                    #region 开始接收数据
                    // Collects every chunk of this try and is thrown away if the try ends without
                    // a result.
                    List<byte> buffer = new List<byte>();
                    //变量
                    DateTime Prestart = DateTime.Now;
                    DateTime preEnd = DateTime.Now;
                    bool isBegin = false;
                    #region 读取循环
                    //读取循环
                    while (true)
                    {
                        // Polls every 10 ms, so timeouts are checked only at that step and can run
                        // over by about one interval plus the read time.
                        Thread.Sleep(10);


                        byte[] buf = null;
                        if (this.Available > 0)
                        {
                            int count = this.Read(out buf);
                            if (count > 0)
                            {
                                #region 1. 如果协议有EOF，1.1在开始接收响应后，跳过开头的EOF字符，取其后所有的数据
                                //  1.2 仅为开始接收响应时需要进行处理
                                if (policy.Eof != null && policy.Eof.Length > 0 && buffer.Count == 0)
                                {
                                    // Only for the first chunk of a reply, leading bytes that
                                    // match any Eof character are skipped. With Eof {'\r','\n'}
                                    // and a first chunk holding the bytes of "\r\nOK", j stops at
                                    // 2; the whole chunk is added and its first two bytes removed,
                                    // leaving "OK". Each byte is compared as a char, so only
                                    // single-byte characters can match.
                                    for (int j = 0; j < buf.Length; j++)
                                    {
                                        if (!policy.Eof.Contains((char)(buf[j])))
                                        {
                                            buffer.AddRange(buf);
                                            buffer.RemoveRange(0, j);
                                            break;
                                        }
                                    }
                                    //全部为EOF字符的情况下，不处理
                                    if (buffer.Count == 0)
                                        continue;
                                }
                                else
                                {
                                    buffer.AddRange(buf);
                                }
                                #endregion
                                // Reached only when bytes were kept, and marks the time of the
                                // last data for the idle timeout. A chunk made only of Eof
                                // characters goes to continue above and leaves both this value and
                                // isBegin unchanged.
                                preEnd = DateTime.Now;

                                #region 通知接收到数据
                                // Once this is set, the loop stops checking RequestTimeOut and
                                // uses the idle timeout instead.
                                if (!isBegin)
                                    isBegin = true;

                                #region  如果协议有EOF，检验是否接收一个完整的报文
                                // The whole buffer is checked each time, so an Eof sequence split
                                // across two chunks is still found once both have arrived.
                                byte[] vaildData = null;
                                //如果一个完整的报文到达
                                if (GetValidData(buffer.ToArray(), policy, out vaildData))
                                    //返回接收到的数据
                                    return new iResult(this, command, policy, vaildData);
                                #endregion
                                #endregion
                            }
                        }

                        #region 接收请求总体超时判断
                        // Before any data arrives, the try ends RequestTimeOut ms after the send.
                        // With 1000 ms and no reply, roughly a hundred polls pass and the loop
                        // breaks to the next try.
                        if (!isBegin)
                        {
                            if ((DateTime.Now - Prestart).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            #region 接收数据本身超时判断
                            // After data has arrived, a gap longer than ReceiveIdleTimeOut ms
                            // since the last chunk ends the reply, and whatever is buffered is
                            // returned even without Eof. When the policy has no Eof, this is the
                            // only way a reply completes.
                            TimeSpan span = DateTime.Now - preEnd;
                            if (span.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (buffer.Count > 0)
                                    return new iResult(this, command, policy, buffer.ToArray());
                                else
                                    break;
                            }
                            #endregion
                        }
                        #endregion

                    }
                    #endregion
                    #endregion
                }
            }
            // Reached when every try timed out with no data; this iResult carries the command and
            // policy but no data.
            return new iResult(this, command, policy);
        }

        /// <summary>
        /// 命令执行忽略响应结果(只发送)
        /// </summary>
        /// <param name="command">命令</param>
        public void ExetuteNonQuery(iCommand command)
        {
            // Send-only: no reply is read, and a false Connect returns quietly.
            if (command.Data == null) return;

            lock (_lock)
            {
                //检验连接是否打开，否则尝试打开
                if (!IsOpen)
                {
                    Close();
                    if (!Connect())
                    {
                        return;
                    }
                }

                //清空缓存
                ClearAllBuffer();
                //写数据
                Write(command.Data);
            }
        }

        /// <summary>
        /// 命令执行忽略响应结果(只发送)
        /// </summary>
        /// <param name="command"></param>
        public void ExetuteNonQuery(iCommand command, bool clearAllBuffer = true)
        {
            // A call that passes only a command binds to the one-parameter overload, since C#
            // prefers the candidate with no omitted optional arguments. This one runs only when
            // clearAllBuffer is passed. With false, only ClearOutBuffer runs, and its body is
            // empty here, so bytes already received stay available to a later Read or
            // ExecuteScalar.
            if (command.Data == null) return;

            lock (_lock)
            {
                //检验连接是否打开，否则尝试打开
                if (!IsOpen)
                {
                    Close();
                    if (!Connect())
                    {
                        return;
                    }
                }

                //清空缓存
                if (clearAllBuffer)
                    ClearAllBuffer();
                else
                    ClearOutBuffer();

                //写数据
                Write(command.Data);
            }
        }
        #endregion

        /// <summary>  
        /// 读取命令，读取如果串口中有超出通讯协议定义的包到达，则将其数据也一并返回
        /// </summary>  
        /// <returns>读取返回结果</returns>  
        public iResult ExecuteScalar() { return ExecuteScalar(new iPolicy(100, 50, 1)); }

        /// <summary>
        /// 根据协议读取响应结果
        /// </summary>
        /// <param name="policy">协议</param>
        /// <returns>读取返回结果</returns>
        public iResult ExecuteScalar(iPolicy policy)
        {
            // Reads without sending anything. Pending input is dropped once per try, then the same
            // polling, Eof trimming and two-stage timeout as Execute wait for data the peer sends
            // on its own.
            lock (_lock)
            {
                //检验连接是否打开，否则尝试打开
                if (!IsOpen)
                {
                    Close();
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }
                int tryCount = policy.TryCount;
                if (tryCount < 1) tryCount = 1;
                for (int tryIndex = 0; tryIndex < tryCount; tryIndex++)
                {
                    //清空缓存
                    ClearInBuffer();
                    #region 开始接收数据
                    List<byte> buffer = new List<byte>();
                    //变量
                    DateTime Prestart = DateTime.Now;
                    DateTime preEnd = DateTime.Now;
                    bool isBegin = false;
                    #region 读取循环
                    //读取循环
                    while (true)
                    {
                        Thread.Sleep(10);

                        byte[] buf = null;
                        if (this.Available > 0)
                        {
                            int count = this.Read(out buf);
                            if (count > 0)
                            {
                                #region 1. 如果协议有EOF，1.1在开始接收响应后，跳过开头的EOF字符，取其后所有的数据
                                //  1.2 仅为开始接收响应时需要进行处理
                                if (policy.Eof != null && policy.Eof.Length > 0 && buffer.Count == 0)
                                {
                                    for (int j = 0; j < buf.Length; j++)
                                    {
                                        if (!policy.Eof.Contains((char)(buf[j])))
                                        {
                                            buffer.AddRange(buf);
                                            buffer.RemoveRange(0, j);
                                            break;
                                        }
                                    }
                                    //全部为EOF字符的情况下，不处理
                                    if (buffer.Count == 0)
                                        continue;
                                }
                                else
                                {
                                    buffer.AddRange(buf);
                                }
                                #endregion
                                preEnd = DateTime.Now;

                                #region 通知接收到数据
                                if (!isBegin)
                                    isBegin = true;

                                #region  如果协议有EOF，检验是否接收一个完整的报文
                                byte[] vaildData = null;
                                //如果一个完整的报文到达
                                if (GetValidData(buffer.ToArray(), policy, out vaildData))
                                    //返回接收到的数据
                                    return new iResult(this, policy, vaildData);
                                #endregion                           
                                #endregion
                            }
                        }

                        #region  接收数据总体超时判断
                        if (!isBegin)
                        {
                            if ((DateTime.Now - Prestart).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            #region 接收数据本身超时判断
                            TimeSpan span = DateTime.Now - preEnd;
                            if (span.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (buffer.Count > 0)
                                    return new iResult(this, policy, buffer.ToArray());
                                break;
                            }
                            #endregion
                        }
                        #endregion
                    }
                    #endregion
                    #endregion
                }
            }



            // Unlike Execute, the no-data result here carries an empty byte array.
            return new iResult(this, policy, new byte[0]);
        }

        #region 通讯参数

        /// <summary>
        /// Null until SetCommSettings has been given a SocketCommSettings; the as-cast stores null
        /// for any other CommSettings type.
        /// </summary>
        public CommSettings Settings
        {
            get
            {
                return socketSettings;
            }
        }
        private SocketCommSettings socketSettings;
        /// <summary>
        /// 应用通讯参数
        /// </summary>
        /// <param name="value"></param>
        public void SetCommSettings(CommSettings value)
        {
            // The sizes and timeouts below are read from value itself, so they are applied even
            // when the cast gives null.
            socketSettings = value as SocketCommSettings;

            #region 1. 防呆
            //读
            int rbuffSize = value.ReadBufferSize;
            // Non-positive sizes fall back to defaults: 8192 bytes for the receive buffer here and
            // 4096 bytes for the send buffer below.
            if (rbuffSize < 1) rbuffSize = 8192;
            Client.ReceiveBufferSize = rbuffSize;
            // A read timeout of 0 or less is replaced by -1, which the socket treats as no
            // timeout. The write timeout gets the same treatment before it is assigned.
            Client.ReceiveTimeout = value.ReadTimeout;
            if (Client.ReceiveTimeout <= 0)
            {
                Client.ReceiveTimeout = -1;
            }
            //写
            int wbuffSize = value.WriteBufferSize;
            if (wbuffSize < 1) wbuffSize = 4096;
            Client.SendBufferSize = wbuffSize;
            int wTimeout = value.WriteTimeout;
            if (wTimeout < 1) wTimeout = -1;
            Client.SendTimeout = wTimeout;
            #endregion 
        }
        #endregion

        #region 通讯缓存

        /// <summary>
        /// 可以读取的数据流长度
        /// </summary>
        public int Available
        {
            get
            {
                try
                {
                    // A NullReferenceException is turned into 0, so the polling loops see "no
                    // data" instead of an exception.
                    return Client.Available;
                }
                catch (NullReferenceException)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 检查是否打开
        /// </summary>
        public bool IsOpen
        {
            get
            {
                try
                {
                    // Connected reports the socket state as of its last operation, so a peer that
                    // has gone away can still read as open until a read or write fails.
                    return Client.Connected;
                }
                catch (NullReferenceException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 读取缓冲区大小
        /// </summary>
        public int ReadBufferSize
        {
            set
            {
                Client.ReceiveBufferSize = value;
            }
            get
            {
                return Client.ReceiveBufferSize;
            }
        }
        /// <summary>
        /// 读取数据时的超时设定（毫秒）
        /// </summary>
        public int ReadTimeout
        {

            set
            {
                Client.ReceiveTimeout = value;
            }
            get
            {
                return Client.ReceiveTimeout;
            }
        }
        /// <summary>
        /// 写入缓冲大小
        /// </summary>
        public int WriteBufferSize
        {
            set
            {
                Client.SendBufferSize = value;
            }
            get
            {
                return Client.SendBufferSize;
            }
        }

        /// <summary>
        /// 写入数据时的超时设定（毫秒）
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return Client.SendTimeout;
            }
            set
            {
                Client.SendTimeout = value;
            }
        }

        /// <summary>
        /// 清空所有缓存
        /// </summary>
        public void ClearAllBuffer()
        {
            ClearInBuffer();
            ClearOutBuffer();
        }
        /// <summary>
        /// 清空读取缓冲区
        /// </summary>
        public void ClearInBuffer()
        {
            if (Available > 0)
            {
                // Runs only when data is pending, because NetworkStream.Read blocks when nothing
                // is available. It does one read of up to ReadBufferSize bytes and discards them;
                // anything beyond that, or arriving later, stays queued.
                byte[] bytes = new byte[ReadBufferSize];
                var stream = Client.GetStream();
                stream.Read(bytes, 0, ReadBufferSize);
            }
        }

        /// <summary>
        /// Empty: Write hands bytes straight to the stream, so this class keeps no output queue of
        /// its own.
        /// </summary>
        public void ClearOutBuffer()
        {
        }


        #endregion



        #region 读取写入操作

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="data">要读取的数据</param>
        /// <returns>读取的数据长度</returns>
        public int Read(out byte[] data)
        {
            data = null;
            // The array is sized from Available, then Array.Resize trims it to the count Read
            // actually returned, so data.Length always equals the return value.
            if (Available == 0) return 0;
            int count = Available;
            data = new byte[count];
            var stream = Client.GetStream();
            int realCount = stream.Read(data, 0, count);
            //防呆，有可能会进行接收到的数据和AVALIBALE数据长度不符合
            Array.Resize(ref data, realCount);
            return realCount;
        }

        /// <summary>
        /// 读取几个字节数据
        /// </summary>
        /// <param name="data">要读取的数据</param>
        /// <param name="count">几个字节</param>
        /// <returns>读取的数据长度</returns>
        public int Read(out byte[] data, int count)
        {
            data = null;
            if (Available == 0) return 0;
            int ava = Available;
            // Reads at most count bytes: with count 4 and 10 bytes pending, 4 are read and 6 stay
            // queued.
            if (count < ava)
                ava = count;
            data = new byte[ava];
            var stream = Client.GetStream();
            int realCount = stream.Read(data, 0, ava);
            //防呆，有可能会进行接收到的数据和AVALIBALE数据长度不符合
            Array.Resize(ref data, realCount);
            return realCount;
        }
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data">要写入的数据</param>
        public void Write(byte[] data)
        {
            // An empty array is skipped. Otherwise the write blocks until the socket accepts the
            // data or SendTimeout expires.
            if (data.Length == 0) return;
            var stream = Client.GetStream();
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data">要写入的数据</param>
        /// <param name="offset">几个字节</param>
        public void Write(byte[] data, int offset)
        {
            // Sends from offset to the end of the array. For a 10-byte array and offset 3, bytes 3
            // to 9 (7 bytes) are written; an offset at or past the length sends nothing.
            if (data.Length <= offset) return;
            var stream = Client.GetStream();
            stream.Write(data, offset, data.Length - offset);
        }

        /// <summary>
        /// 写入数据，从0索引开始向后写入几个数据
        /// </summary>
        /// <param name="data">要写入的数据</param>
        /// <param name="offset">几个字节</param>
        public void Write(byte[] data, int offset, int count)
        {
            // Sends count bytes starting at offset. A range that runs past the end of the array is
            // skipped whole, not sent in part: with 10 bytes and offset 6, count 4 passes (6+4=10)
            // and count 5 sends nothing.
            if (data.Length < offset + count) return;
            var stream = Client.GetStream();
            stream.Write(data, offset, count);
        }
        #endregion

        #region 连接关闭
        /// <summary>  
        /// 建立连接  
        /// </summary>  
        public bool Connect()
        {
            // Holds the outcome of the latest attempt; only its exception decides whether Connect
            // throws.
            Tuple<bool, Exception> Result = null;
            #region 容错方式尝试
            //返回异常
            Exception exp;
            // With MaxConnectRetryCount at 0, no attempt runs, Result stays null and Connect
            // returns the current IsOpen.
            for (int i = 0; i < socketSettings.MaxConnectRetryCount; i++)
            {
                try
                {
                    #region 容错链接

                    // A positive SocketConnectTimeout uses TcpConnectorWithTimeout. Zero or
                    // negative values fall back to a blocking Client.Connect.
                    if (socketSettings.SocketConnectTimeout > TimeSpan.Zero)
                    {
                        TcpConnectorWithTimeout.Connect(Client, socketSettings.IpEndPoint, socketSettings.SocketConnectTimeout);
                    }
                    else
                    {
                        Client.Connect(socketSettings.IpEndPoint);
                    }
                    #endregion

                    bool Success = IsOpen;
                    Result = new Tuple<bool, Exception>(Success, null);
                    if (Success)
                    {
                        //启动监听
                        if (EnableAsyncRecevied)
                        {
                            // Started only after a confirmed connection. StartRxThread returns
                            // early if a reader thread already exists, so a reconnect reuses it.
                            StartRxThread();
                        }

                        break;
                    }
                }
                catch (Exception ex)
                {
                    bool Success = IsOpen;
                    Result = new Tuple<bool, Exception>(Success, ex);
                }
                // Reached only after a failed or throwing attempt, because success breaks out
                // first. Close gives the next attempt a fresh TcpClient.
                Close();
            }
            #endregion
            
            exp = Result?.Item2;
            if (exp != null)
            {
                // Rethrown only when the final attempt threw. A later successful attempt
                // overwrites Result with a null exception, and so does an attempt that did not
                // throw but reported not connected.
                throw exp;
            }

            return IsOpen;
        }

        /// <summary>  
        /// 关闭连接  
        /// </summary>  
        public void Close()
        {
            //保存数据连接
            CommSettings connect = Settings;
            // Settings is captured first because SetCommSettings then runs against the new
            // TcpClient that the getter builds once _Client is null. Settings must be non-null
            // here, since SetCommSettings reads the sizes from value directly.
            Client.Close();
            _Client = null;
            //恢复数据连接
            SetCommSettings(connect);
        }
        #endregion



        #region DataReceived 事件

        /// <summary>
        /// Occurs when data is received through the port.
        /// </summary>
        public event DataReceivedEventHandler DataReceived
        {
            // Only a subscription that finds no handlers starts a listener thread, and that check
            // runs under synclocker. If every handler is removed and one is added again, a new
            // thread starts.
            add
            {
                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        _DataReceivedThread = new Thread(_DataReceivedListen);
                        _DataReceivedThread.IsBackground = true;
                        _DataReceivedThread.Start();
                    }
                }

                _isKeepListening = true;
                _dataReceivedEventHandler += value;
            }
            remove
            {
                _dataReceivedEventHandler -= value;
                if (_dataReceivedEventHandler == null)
                {
                    // Clearing the flag lets the listener thread exit after its current 5 ms
                    // sleep.
                    _isKeepListening = false;
                }
            }
        }

        /// <summary>
        /// 数据监听线程
        /// </summary>
        private void _DataReceivedListen()
        {
            // Calls the handlers about every 5 ms with no arguments, whether or not bytes have
            // arrived, and outside _lock. Handlers read Available or Read themselves to get any
            // data.
            while (_isKeepListening)
            {
                Thread.Sleep(5);
                if (_dataReceivedEventHandler != null)
                {
                    _dataReceivedEventHandler.Invoke();
                }
            }
        }
        #endregion
        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        public void Dispose()
        {
            if (!disposedValue)
            {
                // Abort is wrapped in try/catch so any exception it raises does not stop the rest
                // of Dispose.
                if (_DataReceivedThread != null && _DataReceivedThread.IsAlive)
                {
                    try
                    {
                        _DataReceivedThread.Abort();
                    }
                    catch
                    {

                    }
                }
                // Tells ReadLoop to leave its outer loop once its current step returns.
                QueueStop = true;
                // Closes the field directly instead of calling Close, so no new TcpClient is built
                // and the settings are not reapplied.
                if (_Client != null)
                {
                    try
                    {
                        _Client.Close();
                    }
                    catch
                    {
                    }
                    _Client = null;
                }

                // Later Dispose calls return at once.
                disposedValue = true;
            }
        }
        #endregion

        #region 接收数据
        /// <summary>
        /// 是否开启接收数据并使用事件
        /// </summary>
        public bool EnableAsyncRecevied { get; set; } = false;
        /// <summary>
        ///  用于定界的序列
        /// </summary>
        public List<byte> Delimiters { get; set; }
        /// <summary>
        ///  超过定界字符指示数据包接收的时间，默认10ms 
        /// </summary>
        public int ReadLoopIntervalMs { get; set; } = 10;
        /// <summary>
        /// 每次缓存接收数据的长度
        /// </summary>
        public int MaxDelimiterQueueMsgSize { get; set; } = 5242880;

        /// <summary>
        /// At most one reader thread runs at a time. ReadLoop clears this field on exit, so a later
        /// Connect can start another.
        /// </summary>
        Thread _rxThread = null;
        /// <summary>
        /// Bytes read by the background reader that have not yet formed a complete delimited
        /// packet. Only the reader thread's RunLoopStep and HasDelimiter use it.
        /// </summary>
        List<byte> _queuedMsg = new List<byte>();
        internal bool QueueStop { get; set; } = false;

        private void StartRxThread()
        {
            if (_rxThread != null)
                return;
            // ReadLoop takes an object parameter, so this binds to ParameterizedThreadStart, and
            // Start() passes null.
            _rxThread = new Thread(ReadLoop);
            _rxThread.IsBackground = true;
            _rxThread.Start();
        }
        void ReadLoop(object state)
        {
            // Exceptions from a step, such as a read on a closed stream, are swallowed, so the
            // loop keeps polling every ReadLoopIntervalMs ms until QueueStop is set.
            while (QueueStop == false)
            {
                try
                {
                    RunLoopStep();
                }
                catch { }
                Thread.Sleep(ReadLoopIntervalMs);
            }
            _rxThread = null;  // trick to allow the thread to be recreated after it was terminated using queueStop
        }
        void RunLoopStep()
        {
            // Reads the field, not the Client property, so a missing client is skipped rather than
            // rebuilt.
            if (_Client == null)
                return;
            if (!(_Client.Connected))
                return;

            #region 实时读取数据包
            // ** 实时读取数据包**
            var _delimiters = this.Delimiters;

            var client = this._Client;
            //检测数据是否可用
            int available = client.Available;
            if (available == 0)
                return;
            //将数据字节长度截取至最大
            if (_queuedMsg.Count >= MaxDelimiterQueueMsgSize)
                _queuedMsg.Clear();
            //将数据按行读取转换为字符
            List<byte> available_bytes = new List<byte>();
            var ns = client.GetStream();
            {
                // Keeps reading while the stream and connection last. Each pass reads under _lock,
                // so it waits while Execute or ExecuteScalar holds the lock; it then splits out
                // any complete packets and sleeps ReadLoopIntervalMs.
                while (ns.CanRead && client.Connected)
                {
                    //将新数据按字节拆分到缓存中
                    byte[] buffer;
                    int readNum;
                    lock (_lock)
                        readNum = Read(out buffer);
                    if (readNum > 0)
                    {
                        // Appended in arrival order, so a packet split across reads is joined back
                        // together before the delimiter search.
                        _queuedMsg.AddRange(buffer);
                    }

                    //使用数据定界符检测数据包
                    while (true)
                    {
                        //搜索队列中第一个数据定界符
                        if (!HasDelimiter(_queuedMsg, _delimiters, out int newLineIndex))
                        {
                            // No delimiter byte is queued, so the partial packet waits for more
                            // data.
                            break;
                        }
                        //获取到一个数据包
                        var data = _queuedMsg.Take(newLineIndex).ToArray();
                        //通知接收数据
                        NotifyDelimiterMessageRx(data);
                        //移除缓存中定界之前的数据(包含定界符长度)
                        _queuedMsg.RemoveRange(0, newLineIndex + 1);
                    }
                    Thread.Sleep(ReadLoopIntervalMs);
                }
            }

            //末尾遗留数据，若存在则通知剩余未拆分的数据
            if (available_bytes.Count > 0)
            {
                NotifyEndTransmissionRx(available_bytes.ToArray());
            }
            #endregion

        }

        /// <summary>
        /// 按定界符拆分出的完整数据包
        /// </summary>
        private EventHandler<AsyncReceivedEventArgs> _DelimiterDataReceived;
        /// <summary>
        /// Implemented explicitly, so subscribers must attach through an IAsyncRecevied reference.
        /// Each packet arrives without its delimiter byte.
        /// </summary>
        event EventHandler<AsyncReceivedEventArgs> IAsyncRecevied.DelimiterDataReceived
        {
            add
            {
                _DelimiterDataReceived += value;
            }
            remove
            {
                _DelimiterDataReceived -= value;
            }
        }
        /// <summary>
        /// 末尾遗留未拆分的数据
        /// </summary>
        private EventHandler<AsyncReceivedEventArgs> _AsycDataReceived;
        /// <summary>
        /// Also explicit; it is raised through NotifyEndTransmissionRx.
        /// </summary>
        event EventHandler<AsyncReceivedEventArgs> IAsyncRecevied.AsycDataReceived
        {
            add
            {
                _AsycDataReceived += value;
            }
            remove
            {
                _AsycDataReceived -= value;
            }
        }

        /// <summary>
        /// A slow handler delays the next Read and split, since the reader loop waits for it to
        /// return.
        /// </summary>
        void NotifyDelimiterMessageRx(Byte[] msg)
        {
            if (this._DelimiterDataReceived != null)
            {
                AsyncReceivedEventArgs e = new AsyncReceivedEventArgs(msg);
                // Runs on the reader thread, outside _lock.
                this._DelimiterDataReceived(this, e);
            }
        }
        void NotifyEndTransmissionRx(Byte[] msg)
        {
            if (_AsycDataReceived != null)
            {
                AsyncReceivedEventArgs e = new AsyncReceivedEventArgs(msg);
                _AsycDataReceived(this, e);
            }
        }

        /// <summary>
        /// Finds the first queued byte that equals any byte in delimiter, so each delimiter byte
        /// acts alone, not as a sequence. With {0x0D, 0x0A} and a queue holding "AB\r\nCD", the
        /// index is 2: "AB" is raised and three bytes are removed. The next search finds '\n' at 0
        /// and raises an empty packet, leaving "CD" queued. Delimiters must be non-null, or the
        /// search throws inside the reader step.
        /// </summary>
        bool HasDelimiter(List<Byte> bytes, List<Byte> delimiter, out int index)
        {
            index = this._queuedMsg.FindIndex(t => delimiter.Contains(t));
            // 若找不到数据定界符则返回-1，若找到则返回数据定界符所在索引。
            return index > -1;
        }
        /// <summary>
        /// Decodes the whole buffer with Settings.Encoding and looks for the Eof characters as one
        /// contiguous string; on a match the entire buffer is returned, including any bytes after
        /// the Eof. With Eof "\r\n", "OK\r" fails and "OK\r\nX" succeeds with all five bytes. A
        /// policy without Eof never matches here.
        /// </summary>
        private bool GetValidData(byte[] data, iPolicy policy, out byte[] validData)
        {
            validData = null;
            if (data == null || data.Length == 0)
                return false;
            if (policy == null || policy.Eof == null || policy.Eof.Length == 0)
                return false;
            string d = this.Settings.Encoding.GetString(data);
            string eof = new string(policy.Eof);
            if (d.Contains(eof))
            {
                validData = data;
                return true;
            }
            return false;
        }
        #endregion
    }
}
