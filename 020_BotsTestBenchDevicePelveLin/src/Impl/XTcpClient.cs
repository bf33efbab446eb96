/*
 * Adapts a TcpClient to ICommClient so the same dispatcher can drive a device over a TCP
 * connection. The endpoint is fixed at construction, and Connect opens it only when the client is
 * not already connected. Disconnect closes the socket and puts a fresh TcpClient in its place,
 * which is what lets Connect be called again after a failure. Sends and receives go directly to
 * the underlying Socket and block until done. Locker lets callers keep one exchange at a time on
 * the connection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Bots.TestBench.Device.PelveLin.Impl
{
    /// <summary>
    /// TCP客户端
    /// </summary>
    public class XTcpClient : Interface.ICommClient
    {
        /// <summary>
        /// 内部锁
        /// </summary>
        public object Locker => this._Locker;

        /// <summary>
        /// TCP客户端
        /// </summary>
        public TcpClient Client { get; private set; }

        /// <summary>
        /// 远程IP地址和端口
        /// </summary>
        public IPEndPoint RemoteEP { get; private set; }

        /// <summary>
        /// 客户端名称
        /// </summary>
        public String Name
        {
            get
            {
                // Gives the TcpClient's default text, or an empty string when no client is set.
                return this.Client?.ToString() ?? String.Empty;
            }
        }

        /// <summary>
        /// 是否连接打开状态
        /// </summary>
        public bool IsOpen => this.Client.Connected;

        /// <summary>
        /// 有效的被接收字节数
        /// </summary>
        public int Available => this.Client.Available;

        /// <summary>
        /// Convenience overload that only packs the address and port into an endpoint.
        /// </summary>
        public XTcpClient(IPAddress remoteIpAddress, int port) : this(new IPEndPoint(remoteIpAddress, port)) { }

        private object _Locker = new object();

        public XTcpClient(IPEndPoint remoteIpEndPoint)
        {
            this.RemoteEP = remoteIpEndPoint;
            // The client starts unconnected; Connect later uses the stored endpoint.
            this.Client = new TcpClient();
        }

        /// <summary>
        /// Wraps a client supplied from outside. If that client is already connected, Connect does
        /// nothing, and Disconnect will close it.
        /// </summary>
        public XTcpClient(TcpClient client, IPEndPoint remoteEP)
        {
            this.Client = client;
            this.RemoteEP = remoteEP;
        }

        /// <summary>
        /// 连接
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            try
            {
                // Skips the connect when already connected, so calling Connect twice still returns
                // true without reconnecting.
                if (!this.IsOpen)
                {
                    this.Client.Connect(this.RemoteEP);
                }
                return true;
            }
            catch (SocketException)
            {
                // A failed connect closes this client and puts a fresh one in its place, so the
                // next Connect starts clean; then false is returned.
                this.Disconnect();  //销毁之前的连接
            }
            catch (ObjectDisposedException)
            {
                // A client that was already closed elsewhere is replaced in the same way.
                this.Disconnect();  //销毁之前的连接
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            // After Close the old TcpClient is disposed and cannot connect again, so a new one is
            // created. Anyone still holding the old Client reference keeps the closed object.
            this.Client.Close();
            this.Client = new TcpClient();
        }

        /// <summary>
        /// 清空输入缓存
        /// </summary>
        public void DiscardInputBuffer()
        {
            // Reads whatever has already arrived into a throwaway array with one Receive call.
            // Bytes that arrive after this point stay queued.
            if (this.Available > 0)
            {
                byte[] bytes = new byte[this.Available];
                this.Receive(bytes);
            }
        }

        /// <summary>
        /// 清空输出缓存
        /// </summary>
        public void DiscardOutputBuffer()
        {
        }

        /// <summary>
        /// 同步接收1个字节
        /// </summary>
        /// <returns></returns>
        public int ReceiveByte()
        {
            // Blocks until at least one byte arrives. If the peer has closed the connection,
            // Receive gets nothing and the untouched buffer makes this return 0.
            byte[] buf = new byte[1];
            this.Client.Client.Receive(buf);
            return buf[0];
        }

        /// <summary>
        /// 同步接收
        /// </summary>
        /// <param name="buffer">接收缓存</param>
        /// <returns></returns>
        public int Receive(byte[] buffer)
        {
            // Fills up to buffer.Length bytes and returns how many were read, which may be fewer.
            return this.Client.Client.Receive(buffer);
        }

        /// <summary>
        /// 同步接收
        /// </summary>
        /// <param name="buffer">接收缓存</param>
        /// <param name="size">接收长度</param>
        /// <returns></returns>
        public int Receive(byte[] buffer, int size)
        {
            return this.Client.Client.Receive(buffer, size, SocketFlags.None);
        }

        /// <summary>
        /// 同步接收
        /// </summary>
        /// <param name="buffer">接收缓存</param>
        /// <param name="offset">接收偏移量</param>
        /// <param name="size">接收长度</param>
        /// <returns></returns>
        public int Receive(byte[] buffer, int offset, int size)
        {
            return this.Client.Client.Receive(buffer, offset, size, SocketFlags.None);
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        /// <param name="buffer"></param>
        public void Send(byte[] buffer)
        {
            // In blocking mode this returns once the bytes are handed to the socket; the byte
            // count it reports is discarded.
            this.Client.Client.Send(buffer);
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="size"></param>
        public void Send(byte[] buffer, int size)
        {
            this.Client.Client.Send(buffer, size, SocketFlags.None);
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        public void Send(byte[] buffer, int offset, int size)
        {
            this.Client.Client.Send(buffer, offset, size, SocketFlags.None);
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        /// <param name="str"></param>
        public void Send(string str)
        {
            // A null or empty string sends nothing; otherwise the text is encoded as UTF-8.
            if (!(String.IsNullOrEmpty(str)))
            {
                byte[] buffer = Encoding.UTF8.GetBytes(str);
                this.Send(buffer);
            }
        }
    }
}
