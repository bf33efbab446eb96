/*
 * Wraps a System.IO.Ports.SerialPort behind the ICommClient interface so the CPPI-V3 dispatcher
 * can talk to a device over a serial line. The constructor only sets port name, baud rate, parity,
 * data bits and stop bits on a port that is created lazily. Connect opens the port, and the Send
 * and Receive overloads pass straight through to the port's Write, Read and ReadByte. Locker lets
 * callers serialize a whole request/response exchange on one port. String sends are encoded as
 * UTF-8.
 */
using System.IO.Ports;
using System.Text;

namespace Bots.TestBench.Device.PelveLin.Impl
{
    /// <summary>
    /// 串口客户端
    /// </summary>
    public class XSerialClient : Interface.ICommClient
    {
        /// <summary>
        /// 串口对象
        /// </summary>
        public System.IO.Ports.SerialPort Client
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the port exists, and
                // the inner test keeps two threads that both saw null from creating two ports.
                if (this._Client == null)
                {
                    lock (this.Locker)
                    {
                        if (this._Client == null)
                        {
                            this._Client = new System.IO.Ports.SerialPort();
                            // This setting only affects SerialPort's own text methods; the byte
                            // overloads used here ignore it, and Send(string) encodes explicitly.
                            this._Client.Encoding = Encoding.UTF8;
                        }
                    }
                }
                return this._Client;
            }
        }

        /// <summary>
        /// 内部锁
        /// </summary>
        public object Locker => this._Locker;

        /// <summary>
        /// 端口名称
        /// </summary>
        /// <remarks>COM1、COM2...</remarks>
        public string Name => this.Client.PortName;

        /// <summary>
        /// 是否连接打开状态
        /// </summary>
        public bool IsOpen => this.Client.IsOpen;

        /// <summary>
        /// 有效的被接收字节数
        /// </summary>
        public int Available => this.Client.BytesToRead;

        private SerialPort _Client = null;
        private object _Locker = new object();
        private Interface.DataReceivedEventHandler _dataReceivedEventHandler = null;

        /// <summary>
        /// Only configures the port and opens nothing until Connect is called. Timeouts, handshake
        /// and buffer sizes keep SerialPort's defaults.
        /// </summary>
        public XSerialClient(string portName, int baudRate, System.IO.Ports.Parity parity, int dataBits, StopBits stopBits)
        {
            this.Client.PortName = portName;
            this.Client.BaudRate = baudRate;
            this.Client.Parity = parity;
            this.Client.DataBits = dataBits;
            this.Client.StopBits = stopBits;
        }

        /// <summary>
        /// 连接
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            try
            {
                // Open throws if the port does not exist, is already open or is in use. Every such
                // exception becomes false, so the caller only learns that opening failed.
                this.Client.Open();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            // Close also drops anything still waiting in the receive and transmit buffers.
            this.Client.Close();
        }

        /// <summary>
        /// 清空输入缓存
        /// </summary>
        public void DiscardInputBuffer()
        {
            // Drops bytes already received but not yet read, so stale data is not taken as part of
            // the next reply.
            this.Client.DiscardInBuffer();
        }

        /// <summary>
        /// 清空输出缓存
        /// </summary>
        public void DiscardOutputBuffer()
        {
            this.Client.DiscardOutBuffer();
        }

        /// <summary>
        /// 同步接收
        /// </summary>
        /// <param name="buffer">接收缓存</param>
        /// <returns></returns>
        public int Receive(byte[] buffer)
        {
            // Reads as many bytes as are waiting at this moment, whatever the buffer's size, so
            // buffer must hold at least Available bytes.
            return this.Client.Read(buffer, 0, this.Client.BytesToRead);
        }

        /// <summary>
        /// 同步接收1个字节
        /// </summary>
        /// <returns>接收到的一个字节</returns>
        public int ReceiveByte()
        {
            // Blocks until a byte arrives or the read timeout expires, and returns it as 0 to 255.
            // The dispatcher only calls it while Available is above zero, so there it does not
            // wait.
            return this.Client.ReadByte();
        }

        /// <summary>
        /// 同步接收
        /// </summary>
        /// <param name="buffer">接收缓存</param>
        /// <param name="size">接收长度</param>
        /// <returns></returns>
        public int Receive(byte[] buffer, int size)
        {
            // Returns the number of bytes actually read, which can be fewer than size.
            return this.Client.Read(buffer, 0, size);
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
            return this.Client.Read(buffer, offset, size);
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        /// <param name="buffer"></param>
        public void Send(byte[] buffer)
        {
            // Blocks until the bytes are handed to the port's output buffer or the write timeout
            // expires.
            this.Client.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="size"></param>
        public void Send(byte[] buffer, int size)
        {
            this.Client.Write(buffer, 0, size);
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        public void Send(byte[] buffer, int offset, int size)
        {
            this.Client.Write(buffer, offset, size);
        }

        /// <summary>
        /// 同步发送
        /// </summary>
        /// <param name="str"></param>
        public void Send(string str)
        {
            // A null or empty string sends nothing. Otherwise the text goes out as UTF-8, so each
            // non-ASCII character takes more than one byte.
            if (!string.IsNullOrEmpty(str))
            {
                byte[] buffer = Encoding.UTF8.GetBytes(str);
                this.Send(buffer);
            }
        }

        public override string ToString()
        {
            // Gives the SerialPort's own text rather than the port name that Name returns.
            return this.Client.ToString();
        }

        /// <summary>
        /// 数据被接收后的回调方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Client_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            this._dataReceivedEventHandler?.Invoke(this);
        }
    }
}
