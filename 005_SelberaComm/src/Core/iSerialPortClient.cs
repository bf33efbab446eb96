/*
 * Wraps System.IO.Ports.SerialPort as an ICommClient that sends a command and then polls the port
 * until a complete reply arrives. Execute writes the command and collects bytes. ExecuteScalar
 * only listens. Both share one receive loop: poll every 10 ms, strip leading terminator
 * characters, and stop when the decoded text contains the policy's Eof sequence or a timeout
 * passes. A private lock makes sure only one call at a time uses the port. A DataReceived event
 * forwards the port's own event to subscribers.
 */
using Selbera.Comm.Commander;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Port setup lives in SetCommSettings. The parameterless constructor leaves the port
    /// unconfigured until that method is called, as CommBuilder does.
    /// </summary>
    [Serializable]
    public class iSerialPortClient : ICommClient
	{
        private SerialPort _Client;
        private SerialPortCommSettings spSettings;
        private DataReceivedEventHandler _dataReceivedEventHandler;

        /// <summary>
        /// Creates the SerialPort the first time it is read, using double-checked locking on this.
        /// Later reads return the same instance.
        /// </summary>
        public SerialPort Client
        {
            get
            {
                if( _Client == null )
                {
                    lock( this )
                    {
                        if( _Client == null )
                            _Client = new SerialPort();
                    }
                }
                return _Client;
            }
        }

        /// <summary>
        /// _lock serialises request/reply calls so replies from different commands are not mixed.
        /// synclocker guards the attach and detach of the SerialPort event handler.
        /// </summary>
        private object _lock = new object();
        private object synclocker = new object();

        public iSerialPortClient()
        {

        }

        /// <summary>
        /// Defaults to 9600 baud, 8 data bits, one stop bit and no parity.
        /// </summary>
        public iSerialPortClient( string port )
			: this( port, 9600, 8, StopBits.One, Parity.None )
		{

		}

		public iSerialPortClient( string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity )
		{
            SetCommSettings(new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity));
		}




        public iResult Execute(iCommand command)
        {
            return Execute(command, new iPolicy());
        }

        /// <summary>
        /// Returns an empty iResult when the command has no data or the port cannot be opened. It
        /// returns a result holding only command and policy when every try times out with no bytes.
        /// </summary>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            if (command.Data == null)
                return new iResult();
            lock (_lock)
            {
                if(!IsOpen)
                {
                    if(!Connect())
                    {
                        return new iResult();
                    }
                }


                // A TryCount below 1 still gives one attempt. Each attempt clears both buffers and
                // writes the command again.
                int tryCount = policy.TryCount;
                if (tryCount < 1)
                    tryCount = 1;

                for (int tryt = 0; tryt < tryCount; tryt++)
                {
                    // Clearing before the write drops stale input, so the collected bytes come
                    // only after this request.
                    ClearAllBuffer();
                    Write(command.Data);

                    List<byte> receivedData = new List<byte>();


                    DateTime reqTime = DateTime.Now;
                    DateTime firstReceivedTime = DateTime.Now;

                    bool recvfirstData = false;

                    while (true)
                    {
                        // Polling every 10 ms means timeouts are checked with about 10 ms
                        // granularity.
                        System.Threading.Thread.Sleep(10);

                        if (Available > 0)
                        {
                            byte[] receivedbuffer = null;
                            int nread = Read(out receivedbuffer);
                            if (nread > 0)
                            {
                                #region Auto FilterHead
                                // Strips leading terminator characters left over from a previous
                                // reply, only while nothing has been collected yet. With Eof
                                // "\r\n" and a buffer of "\r\nOK\r\n", the first non-terminator is
                                // at index 2, so the whole 6 bytes are added and 2 removed,
                                // leaving "OK\r\n".
                                if (policy.Eof != null && policy.Eof.Length != 0 && receivedData.Count == 0)
                                {
                                    for (int i = 0; i < receivedbuffer.Length; i++)
                                    {
                                        if (!policy.Eof.Contains((char)receivedbuffer[i]))
                                        {
                                            receivedData.AddRange(receivedbuffer);
                                            receivedData.RemoveRange(0, i);
                                            break;
                                        }
                                    }

                                    // If the whole chunk was terminator characters, the chunk is
                                    // discarded. Polling resumes without marking data as received.
                                    if (receivedData.Count == 0)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    receivedData.AddRange(receivedbuffer);
                                }
                                #endregion

                                // Each non-empty chunk resets the idle timer, so the idle timeout
                                // counts from the last byte, not the first.
                                firstReceivedTime = DateTime.Now;

                                if (!recvfirstData)
                                    recvfirstData = true;

                                byte[] validBuffer = null;
                                if (GetValidData(receivedData.ToArray(), policy, out validBuffer))
                                    return new iResult(this, command, policy, validBuffer);
                            }
                        }

                        // Before any byte arrives, RequestTimeOut applies, measured from the
                        // write. After that, ReceiveIdleTimeOut applies, measured from the latest
                        // chunk.
                        if (!recvfirstData)
                        {
                            if ((DateTime.Now - reqTime).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            var idleTime = DateTime.Now - firstReceivedTime;
                            if (idleTime.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                // A reply that never showed the Eof sequence is still returned
                                // once the line goes idle. Only an attempt with no bytes at all
                                // moves on to the next try.
                                if (receivedData.Count > 0)
                                    return new iResult(this, command, policy, receivedData.ToArray());
                                break;
                            }
                        }
                    }
                }
            }
            return new iResult(this, command, policy);
        }

        /// <summary>
        /// A call with just a command binds to this overload rather than the one with the optional
        /// flag, so it always clears both buffers before writing.
        /// </summary>
        public void ExetuteNonQuery(iCommand command)
        {
            if (command.Data == null)
                return;
            lock (_lock)
            {
                if(!IsOpen)
                {
                    if(!Connect())
                    {
                        return ;
                    }
                }

                ClearAllBuffer();
				Write(command.Data);

			}
        }

        /// <summary>
        /// clearAllBuffer = false 不会清除寄存器中收到的数据
        /// </summary>
        /// <param name="command"></param>
        /// <param name="clearAllBuffer"></param>
        public void ExetuteNonQuery(iCommand command, bool clearAllBuffer = true)
        {
            if (command.Data == null)
                return;
            lock (_lock)
            {
                // Unlike the other overload, this one closes the port before reopening when it is
                // not open.
                if (!IsOpen)
                {
                    Close();
                    if (!Connect())
                    {
                        return;
                    }
                }

                // With clearAllBuffer false only the output buffer is discarded, so bytes already
                // received stay available for a later read.
                if (clearAllBuffer)
                    ClearAllBuffer();
                else
                    ClearOutBuffer();
                Write(command.Data);

            }
        }

        /// <summary>
        /// Uses a policy built from the fixed values 100, 50 and 1.
        /// </summary>
        public iResult ExecuteScalar()
        {
            return ExecuteScalar(new iPolicy(100, 50, 1));
        }

        public iResult ExecuteScalar(iPolicy policy)
		{
			lock( _lock )
			{
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }

                int tryCount = policy.TryCount;
                if (tryCount < 1)
                    tryCount = 1;

                for (int tryt = 0; tryt < tryCount; tryt++)
                {
                    // Only the input buffer is cleared and nothing is written. The loop waits for
                    // data the device sends unprompted, with the same Eof and timeout rules as
                    // Execute.
                    ClearInBuffer();

                    List<byte> receivedData = new List<byte>();


                    DateTime reqTime = DateTime.Now;
                    DateTime firstReceivedTime = DateTime.Now;

                    bool recvfirstData = false;

                    while (true)
                    {
                        System.Threading.Thread.Sleep(10);

                        if (Available > 0)
                        {
                            byte[] receivedbuffer = null;
                            int nread = Read(out receivedbuffer);
                            if (nread > 0)
                            {
                                #region Auto FilterHead
                                if (policy.Eof != null && policy.Eof.Length != 0 && receivedData.Count == 0)
                                {
                                    for (int i = 0; i < receivedbuffer.Length; i++)
                                    {
                                        if (!policy.Eof.Contains((char)receivedbuffer[i]))
                                        {
                                            receivedData.AddRange(receivedbuffer);
                                            receivedData.RemoveRange(0, i);
                                            break;
                                        }
                                    }

                                    if (receivedData.Count == 0)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    receivedData.AddRange(receivedbuffer);
                                }
                                #endregion

                                firstReceivedTime = DateTime.Now;

                                if (!recvfirstData)
                                    recvfirstData = true;

                                byte[] validBuffer = null;
                                if (GetValidData(receivedData.ToArray(), policy, out validBuffer))
                                    return new iResult(this, policy, validBuffer);
                            }
                        }

                        if (!recvfirstData)
                        {
                            if ((DateTime.Now - reqTime).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            var idleTime = DateTime.Now - firstReceivedTime;
                            if (idleTime.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (receivedData.Count > 0)
                                    return new iResult(this, policy, receivedData.ToArray());
                                break;
                            }
                        }
                    }
                }
            }

            // When nothing arrives, the result carries an empty byte array rather than none.
            return new iResult(this, policy, new byte[0]);
        }

		#region Text

		public CommSettings Settings
		{
			get
			{
				return spSettings;
			}
		}

		/// <summary>
		/// 初始化串口
		/// </summary>
		/// <param name="value"></param>
		public void SetCommSettings( CommSettings value )
		{
			// Expects a SerialPortCommSettings, and keeps it as the object Settings returns.
			spSettings = value as SerialPortCommSettings;

			Client.PortName = spSettings.PortName;
			Client.BaudRate = spSettings.Baudrate;
			Client.DataBits = spSettings.DataBits;
			Client.StopBits = spSettings.StopBits;
			Client.Parity = spSettings.Parity;
			Client.DtrEnable = spSettings.DtrEnable;
			Client.RtsEnable = spSettings.RtsEnable;
            Client.Handshake = spSettings.Handshake;
            // Buffer sizes below 1 fall back to 4096 for reading and 2048 for writing. Read and
            // write timeouts of zero or less become SerialPort.InfiniteTimeout.
            int readBufSize = value.ReadBufferSize;
            if (readBufSize < 1)
                readBufSize = 4096;
            Client.ReadBufferSize = readBufSize;

		    Client.ReadTimeout = value.ReadTimeout;
            if (Client.ReadTimeout <= 0)
            {
                Client.ReadTimeout = SerialPort.InfiniteTimeout;
            }

            int writeBufSize = value.WriteBufferSize;
            if (writeBufSize < 1)
                writeBufSize = 2048;
            Client.WriteBufferSize = writeBufSize;


            int writeTimeout = value.WriteTimeout;
            if (writeTimeout < 1)
                writeTimeout = SerialPort.InfiniteTimeout;
            Client.WriteTimeout = writeTimeout;
			Client.Encoding = spSettings.Encoding;
		}


		#endregion Save
		#region Operation

		public bool IsOpen
		{
			get
			{
				return Client.IsOpen;
			}
		}


		/// <summary>
		/// 获取串口中接收缓冲区中数据字节数
		/// </summary>
		public int Available
		{
			get
			{
				return Client.BytesToRead;
			}

		}

        /// <summary>
        /// These properties go to the backing field directly, not through Client, so the port
        /// object must already exist when they are used.
        /// </summary>
        public int ReadBufferSize
        {
            get
            {
                return _Client.ReadBufferSize;
            }
            set
            {
                _Client.ReadBufferSize = value;
            }
        }

        public int ReadTimeout
        {
            get
            {
                return _Client.ReadTimeout;
            }
            set
            {
                _Client.ReadTimeout = value;
            }
        }

        public int WriteBufferSize
        {
            get
            {
                return _Client.WriteBufferSize;
            }
            set
            {
                _Client.WriteBufferSize = value;
            }
        }

        public int WriteTimeout
        {
            get
            {
                return _Client.WriteTimeout;
            }
            set
            {
                _Client.WriteTimeout = value;
            }
        }


		/// <summary>
		/// Opens the port only if it is closed, and reports the open state afterwards. Errors from
		/// Open propagate to the caller.
		/// </summary>
		public bool Connect()
		{
			if (!IsOpen) Client.Open();
			return IsOpen;
		}

		/// <summary>
		/// 清空读写缓冲区的数据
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
		/// 把串口缓冲区中数据读到此字节数组中。
		/// </summary>
		public int Read( out byte[] data )
		{
			data = null;
			if ( Available == 0 )
				return 0;

			// The array is sized to the bytes waiting at that moment. It is then shrunk to what
			// Read actually returned, so the length always equals the return value.
			int n = Available;
			data =new byte[n];
			int nret = Client.Read(data, 0, n);
            Array.Resize(ref data, nret);
            return nret;
		}


		public int Read( out byte[] data, int count )
		{
			data = null;
            if ( Available == 0 )
                return 0;
            // Reads at most count bytes. With 10 bytes waiting and count 4, only 4 are requested
            // and the rest stay in the buffer.
            int availableCount = Available;
            if ( count < availableCount )
                availableCount = count;

            data = new byte[availableCount];
			int nret = Client.Read(data, 0, availableCount);
            Array.Resize(ref data, nret);
            return nret;
		}

		/// <summary>
		/// 写字节数据信息
		/// </summary>
		/// <param name="data"></param>
		public void Write( byte[] data )
		{
			if( data.Length == 0 )
				return;

			Client.Write(data, 0, data.Length);
		}

		/// <summary>
		/// 写字节数据信息
		/// </summary>
		/// <param name="data"></param>
		/// <param name="offset"></param>
		public void Write( byte[] data, int offset )
		{
			// Writes everything from offset to the end. An offset at or past the array length
			// writes nothing.
			if( !( data.Length > offset ) )
				return;

			Client.Write(data, offset, data.Length - offset);
		}
        public void Write(byte[] data, int offset, int count)
        {
            // The request is skipped without error when offset plus count runs past the end of the
            // array.
            if (!(data.Length >= offset+ count))
                return;

            Client.Write(data, offset, count);
        }
        public void Close()
		{
			Client.Close();
		}

		#endregion Operation


        /// <summary>
        /// Attaches to the SerialPort event only when the first subscriber arrives, and detaches
        /// when the last one leaves. This keeps one port handler however many subscribers there
        /// are.
        /// </summary>
        public event DataReceivedEventHandler DataReceived
        {
            add
            {

                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        _Client.DataReceived += new SerialDataReceivedEventHandler(_Client_DataReceived);
                    }
                }
                
                _dataReceivedEventHandler += value;
            }
            remove
            {
                _dataReceivedEventHandler -= value;
                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        _Client.DataReceived -= new SerialDataReceivedEventHandler(_Client_DataReceived);
                    }
                }
            }
        }
        /// <summary>
        /// Forwards the port event to subscribers with no arguments, so they must read the data
        /// themselves.
        /// </summary>
        void _Client_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if(_dataReceivedEventHandler != null)
            {
                _dataReceivedEventHandler();
            }
        }

        /// <summary>
        /// Detaches the port handler and closes the port. Any exception from Close is swallowed.
        /// </summary>
        public void Dispose()
        {            
            _Client.DataReceived -= new SerialDataReceivedEventHandler(_Client_DataReceived);
            try
            {
                Close();
            }
            catch { }
        }

        private bool GetValidData(byte[] data,iPolicy policy,out byte[] validData)
        {
            validData = null;

            if (data == null || data.Length == 0)
                return false;

            if (policy == null || policy.Eof == null || policy.Eof.Length == 0)
                return false;

            // Decodes the bytes with the configured encoding and checks whether the Eof characters
            // appear as one sequence anywhere in the text. On a match the whole buffer is
            // returned, including the terminator and anything after it. Without an Eof, this never
            // reports a match, so replies end only by idle timeout.
            string recvStr = Settings.Encoding.GetString(data);
            string eofStr=new string(policy.Eof);
            if (!recvStr.Contains(eofStr))
                return false;
            else
            {
                validData = data;
                return true;
            }
        }
	}
}
