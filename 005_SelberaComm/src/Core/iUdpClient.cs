/*
 * Offers the same command API as the TCP client over a UdpClient, where each Read returns one
 * whole datagram. Connect only fixes the default remote endpoint from the stored settings, so
 * IsOpen reflects that association rather than a handshake. Execute and ExecuteScalar run under
 * _lock with the same polling, Eof trimming, Eof matching and two-stage timeout as the TCP client.
 * Close discards the UdpClient and reapplies the saved settings to a fresh one, and Dispose stops
 * the DataReceived polling thread before calling Close.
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
    public class iUdpClient : ICommClient
    {
        #region 客户端
        private UdpClient _Client;
        public UdpClient Client
        {
            get
            {
                // Replaced only when null. Close clears _Client, so the next access builds a
                // fresh one.
                if (_Client == null)
                {
                    // The second null check inside lock(this) makes racing callers share one
                    // UdpClient.
                    lock (this)
                    {
                        if (_Client == null)
                            _Client = new UdpClient();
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
        /// Started by the first DataReceived subscriber; it calls the handlers every 5 ms while
        /// _isKeepListening is set.
        /// </summary>
        private Thread _DataReceivedThread;
        private bool _isKeepListening = false;
        private DataReceivedEventHandler _dataReceivedEventHandler;
        private object synclocker = new object();

        public iUdpClient()
        {

        }

        public iUdpClient(IPAddress address, int port)
        {
            // The settings are applied to the socket at once, and Connect later reads the endpoint
            // from them.
            SetCommSettings(new SocketCommSettings(address, port, false));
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
            // A default iPolicy supplies the try count, timeouts and Eof.
            return Execute(command, new iPolicy());
        }
        /// <summary>
        /// 执行并等待响应
        /// </summary>
        /// <param name="command"></param>
        /// <param name="policy"></param>
        /// <returns></returns>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            if (command.Data == null)
                return new iResult();

            lock (_lock)
            {
                //检验连接是否打开，否则尝试打开
                if (!IsOpen)
                {
                    // Unlike the TCP client, Close is not called first: Connect runs on the
                    // current UdpClient. A false result returns an empty iResult, and any
                    // exception from UdpClient.Connect propagates.
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }

                int tryCount = policy.TryCount;
                if (tryCount < 1) tryCount = 1;
                // Each try drains queued datagrams, sends the whole command as one datagram and
                // restarts both timers. A TryCount below 1 still means one try.
                for (int tryIndex = 0; tryIndex < tryCount; tryIndex++)
                {
                    //清空缓存
                    ClearAllBuffer();
                    //写数据
                    Write(command.Data);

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
                        if(this.Available>0)
                        {
                            #region 实时读取数据包
                            // ** 实时读取数据包**
                            byte[] buf = null;
                            // One Receive returns one datagram, so a reply sent as several
                            // datagrams is gathered into buffer across polls.
                            int count = this.Read(out buf);
                            if (count > 0)
                            {
                                #region 1. 如果协议有EOF，1.1在开始接收响应后，跳过开头的EOF字符，取其后所有的数据
                                //  1.2 仅为开始接收响应时需要进行处理
                                if (policy.Eof != null && policy.Eof.Length > 0 && buffer.Count == 0)
                                {
                                    // On the first datagram only, leading bytes that match any Eof
                                    // character are dropped. A datagram made only of such bytes
                                    // leaves buffer empty, and continue waits for the next one
                                    // without starting the idle timer.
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
                                // Returns as soon as the joined datagrams decode to text
                                // containing the Eof sequence.
                                byte[] vaildData = null;
                                //如果一个完整的报文到达
                                if (GetValidData(buffer.ToArray(), policy, out vaildData))
                                    //返回接收到的数据
                                    return new iResult(this, command, policy, vaildData);
                                #endregion
                                #endregion
                            }
                            #endregion
                        }
                        

                        #region 接收请求总体超时判断
                        if (!isBegin)
                        {
                            // Before the first datagram, the try ends RequestTimeOut ms after the
                            // send and moves on to the next try.
                            if ((DateTime.Now - Prestart).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            #region 接收数据本身超时判断
                            TimeSpan span = DateTime.Now - preEnd;
                            // After data, a gap longer than ReceiveIdleTimeOut returns what has
                            // arrived, with or without Eof. With 50 ms idle and datagrams at 0 and
                            // 30 ms, the reply is returned on the first poll more than 50 ms after
                            // the second one.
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
            // Every try ended with no data; the result holds the command and policy but no data.
            return new iResult(this, command, policy);
        }

        /// <summary>
        /// 命令执行忽略响应结果(只发送)
        /// </summary>
        /// <param name="command">命令</param>
        public void ExetuteNonQuery(iCommand command)
        {
            // Send-only; a false Connect returns quietly.
            if (command.Data == null) return;

            lock (_lock)
            {
                //检验连接是否打开，否则尝试打开
                if (!IsOpen)
                {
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
            // Runs only when clearAllBuffer is passed explicitly, and this overload calls Close
            // before Connect. With false, only the empty ClearOutBuffer runs, so queued datagrams
            // are kept.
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
            // Waits for datagrams without sending anything; queued ones are drained once per try
            // before listening starts.
            lock (_lock)
            {
                //检验连接是否打开，否则尝试打开
                if (!IsOpen)
                {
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
            // When no try received data, the result carries an empty array.
            return new iResult(this, policy, new byte[0]);
        }

        #region 通讯参数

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
            // The as-cast stores null for settings that are not socket settings, but the sizes and
            // timeouts below still come from value. They are set on the Socket inside the
            // UdpClient: non-positive buffer sizes become 8192 and 4096 bytes, and non-positive
            // timeouts become -1.
            socketSettings = value as SocketCommSettings;

            #region 1. 防呆
            //读
            int rbuffSize = value.ReadBufferSize;
            if (rbuffSize < 1) rbuffSize = 8192;
            Client.Client.ReceiveBufferSize = rbuffSize;
            Client.Client.ReceiveTimeout = value.ReadTimeout;
            if (Client.Client.ReceiveTimeout <= 0)
            {
                Client.Client.ReceiveTimeout = -1;
            }
            //写
            int wbuffSize = value.WriteBufferSize;
            if (wbuffSize < 1) wbuffSize = 4096;
            Client.Client.SendBufferSize = wbuffSize;
            int wTimeout = value.WriteTimeout;
            if (wTimeout < 1) wTimeout = -1;
            Client.Client.SendTimeout = wTimeout;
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
                    // A NullReferenceException is turned into 0, so the polling loops see no data
                    // instead of an exception.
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
                    // On a UDP socket, Connected becomes true once Connect has set a default
                    // remote endpoint; no packets are exchanged for it.
                    return Client.Client.Connected;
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
                Client.Client.ReceiveBufferSize = value;
            }
            get
            {
                return Client.Client.ReceiveBufferSize;
            }
        }
        /// <summary>
        /// 读取数据时的超时设定（毫秒）
        /// </summary>
        public int ReadTimeout
        {

            set
            {
                Client.Client.ReceiveTimeout = value;
            }
            get
            {
                return Client.Client.ReceiveTimeout;
            }
        }
        /// <summary>
        /// 写入缓冲大小
        /// </summary>
        public int WriteBufferSize
        {
            set
            {
                Client.Client.SendBufferSize = value;
            }
            get
            {
                return Client.Client.SendBufferSize;
            }
        }

        /// <summary>
        /// 写入数据时的超时设定（毫秒）
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return Client.Client.SendTimeout;
            }
            set
            {
                Client.Client.SendTimeout = value;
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
            // Receives and discards whole datagrams until none are queued. Receive fills the
            // remote endpoint, and it is ignored.
            while (Available > 0)
            {
                IPEndPoint remote = null;
                Client.Receive(ref remote);
            }
        }

        /// <summary>
        /// Empty: Send hands each datagram to the socket at once, so nothing is held back here.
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
            // Checked first because UdpClient.Receive blocks until a datagram arrives. With data
            // present, it returns exactly one datagram, and its length is the count.
            if (Available == 0) return 0;
            IPEndPoint remote = null;
            data = Client.Receive(ref remote);
            return data.Length;
        }

        /// <summary>
        /// 读取几个字节数据
        /// </summary>
        /// <param name="data">要读取的数据</param>
        /// <param name="count">几个字节</param>
        /// <returns>读取的数据长度</returns>
        [Obsolete("未实现该方法")]
        public int Read(out byte[] data, int count)
        {
            data = null;
            return -1;
        }
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data">要写入的数据</param>
        public void Write(byte[] data)
        {
            if (data.Length == 0) return;
            // The whole array goes out as a single datagram to the endpoint fixed by Connect.
            Client.Send(data, data.Length);
        }

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data">要写入的数据</param>
        /// <param name="offset">几个字节</param>
        [Obsolete("未实现该方法")]
        public void Write(byte[] data, int offset)
        {
        }

        /// <summary>
        /// 写入数据，从0索引开始向后写入几个数据
        /// </summary>
        /// <param name="data">要写入的数据</param>
        /// <param name="offset">几个字节</param>
        [Obsolete("未实现该方法")]
        public void Write(byte[] data, int offset, int count)
        {
        }
        #endregion

        #region 连接关闭
        /// <summary>  
        /// 建立连接  
        /// </summary>  
        public bool Connect()
        {
            // Sets the default remote endpoint only, with no retry loop or timeout as in the TCP
            // client. socketSettings must be set, since its IpEndPoint is read directly.
            Client.Connect(socketSettings.IpEndPoint);
            return IsOpen;
        }

        /// <summary>  
        /// 关闭连接  
        /// </summary>  
        public void Close()
        {
            // The settings are saved first because SetCommSettings runs against the new UdpClient
            // that the getter builds once _Client is null. The association is not restored, so the
            // next Execute calls Connect again.
            CommSettings connect = Settings;
            Client.Close();
            _Client = null;
            SetCommSettings(connect);
        }
        #endregion



        #region DataReceived 事件

        /// <summary>
        /// Occurs when data is received through the port.
        /// </summary>
        public event DataReceivedEventHandler DataReceived
        {
            // The first subscriber starts the polling thread; removing every handler clears
            // _isKeepListening, so the thread exits after its sleep.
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
                    _isKeepListening = false;
                }
            }
        }

        /// <summary>
        /// 数据监听线程
        /// </summary>
        private void _DataReceivedListen()
        {
            // Invokes the handlers with no arguments every 5 ms, whether or not a datagram is
            // queued, and outside _lock.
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

        public void Dispose()
        {
            // Any exception from Abort is swallowed so that Close still runs.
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
            // Close leaves a newly built UdpClient, with the saved settings applied, in _Client.
            Close();
        }

        #region 本地方法

        /// <summary>
        /// Decodes the joined datagrams with Settings.Encoding and returns the whole buffer when
        /// the text contains the Eof characters in order. Without Eof it never matches, so only the
        /// idle timeout ends a reply.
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
