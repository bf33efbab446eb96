/*
 * Talks to an instrument over GPIB through a VISA message-based session and offers the same
 * request and reply methods as the serial client. Settings given to a constructor or to
 * SetCommSettings open the Session at once, and Connect reopens it from the stored settings after
 * Close or Dispose have cleared it. Execute writes a command and then polls for the reply,
 * ExecuteScalar only polls, and ExetuteNonQuery only writes. All three take _lock, so calls on one
 * instance run one at a time, and their polling relies on Available serial-polling the status byte
 * and on Read taking a whole message.
 */
using Selbera.Comm.Commander;
using NationalInstruments.VisaNS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Selbera.Comm.Core
{
    public class GPIBClient : ICommClient
    {
        #region 构造函数
        public GPIBClient()
        {

        }

        /// <summary>
        /// Opens the session right away, so an exception from opening it comes out of this
        /// constructor.
        /// </summary>
        public GPIBClient(int boardNumber, int primaryAddress)
        {
            SetCommSettings(new GPIBCommSettings(boardNumber, primaryAddress));
        }

        /// <summary>
        /// Takes a VISA resource name such as "GPIB0::22::INSTR", which the pattern splits into
        /// board 0 and primary address 22; the pattern is not anchored, so it also matches inside a
        /// longer string. A string that does not match leaves the client without settings. Any
        /// exception from parsing or opening is swallowed, so the failure only shows when a later
        /// call tries to connect.
        /// </summary>
        public GPIBClient(string resource)
        {
            try
            {
                Match regularExMatch = Regex.Match(resource, @"GPIB(\d+)::(\d+)::INSTR");
                if (regularExMatch.Success)
                {
                    int boardNumber = int.Parse(regularExMatch.Groups[1].Value);
                    int primaryAddress = int.Parse(regularExMatch.Groups[2].Value);
                    SetCommSettings(new GPIBCommSettings(boardNumber, primaryAddress));
                }
            }
            catch { }
        }

        #endregion

        #region properties

        public MessageBasedSession Session { get; set; }


        public iResult Execute(iCommand command)
        {
            return Execute(command, new iPolicy());
        }

        /// <summary>
        /// Shared by Execute, both ExetuteNonQuery overloads and ExecuteScalar, so one caller's
        /// write and the polling for its reply cannot interleave with another caller's.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Each attempt clears the session, writes command.Data and polls every 10 ms. It returns
        /// the buffer once it contains the whole policy.Eof sequence, or, once data has started,
        /// when no chunk has arrived for ReceiveIdleTimeOut ms. With nothing arriving within
        /// RequestTimeOut ms of the write, the next attempt resends the command. A TryCount below 1
        /// still gives one attempt.
        /// </summary>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            // A null payload or a failed connect gives an empty iResult that carries neither this
            // client nor the command.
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
                                    // Drops terminator bytes that come before any payload. Example
                                    // with Eof "\n": a first chunk 0A 4F 4B 0A has its first other
                                    // byte at i = 1, so the buffer becomes 4F 4B 0A. Only the
                                    // first stored chunk is trimmed, and later chunks are appended
                                    // whole.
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
                                        // Goes straight back to the sleep, so isFirstReceived
                                        // stays false and this pass skips the RequestTimeOut check
                                        // below.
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
                                // The whole buffer is decoded again after every chunk, so a
                                // terminator split across two reads is still found. The returned
                                // bytes include the terminator.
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

                            // Once data has started, a gap longer than ReceiveIdleTimeOut since
                            // the last chunk ends the reply. This is the only way to finish when
                            // policy.Eof is empty, because GetValidData then never succeeds.
                            if (walkTimeByms.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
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
        /// Unlike the one-argument overload, a client found closed goes through Close before
        /// reconnecting. With clearAllBuffer false, ClearOutBuffer runs, which on this session is
        /// the same Session.Clear as ClearAllBuffer.
        /// </summary>
        public void ExetuteNonQuery(iCommand command, bool clearAllBuffer = true)
        {

            if (command.Data == null)
                return;

            lock (_lock)
            {
                if (!IsOpen)
                {
                    ///这里关闭的目的是有可能连接自动断开了，如果不主动显式的关闭，自动打开是会失败的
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

        #endregion

        public iResult ExecuteScalar()
        {
            return ExecuteScalar(new iPolicy(100, 50, 1));
        }

        /// <summary>
        /// Uses the same polling, trimming and timeouts as Execute but sends nothing, so
        /// RequestTimeOut counts from the start of each attempt. When every attempt ends without
        /// data, the result holds an empty byte array.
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
                    // On GPIB this reads and drops a message that is already pending.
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

        private GPIBCommSettings _settings;
        public CommSettings Settings { get { return _settings; } }

        /// <summary>
        /// A value of any other CommSettings type is ignored and changes nothing. A GPIB value is
        /// stored before the session is opened, so if opening throws, the new settings stay stored
        /// and Session keeps its previous value.
        /// </summary>
        public void SetCommSettings(CommSettings value)
        {
            if (value is GPIBCommSettings setting)
            {
                _settings = setting;
                Session = (MessageBasedSession)ResourceManager.GetLocalManager().Open(setting.ToString());
            }
        }

        public bool IsOpen => Session != null;

        public int Available
        {
            get
            {
                // Serial-polls the device on every call. The equality test holds only when
                // MessageAvailable is the sole flag set, while CheckMessageAvailable tests bit
                // 0x10 of the numeric value even when other bits are set. Example: status 0x50
                // becomes "80", and 80 & 0x10 = 16, so 1 is returned. The result is a yes/no
                // marker, not a byte count.
                var statusByte = Session.ReadStatusByte();
                if (statusByte == StatusByteFlags.MessageAvailable || CheckMessageAvailable(((int)statusByte).ToString()))
                    return 1;

                return 0;
            }
        }
        /// <summary>
        /// Read and write sizes share Session.DefaultBufferSize, and both timeouts share
        /// Session.Timeout, so setting one of a pair also changes the other.
        /// </summary>
        public int ReadBufferSize { get => Session.DefaultBufferSize; set => Session.DefaultBufferSize = value; }
        public int ReadTimeout { get => Session.Timeout; set => Session.Timeout = value; }

        public int WriteBufferSize { get => Session.DefaultBufferSize; set => Session.DefaultBufferSize = value; }
        public int WriteTimeout { get => Session.Timeout; set => Session.Timeout = value; }

        public bool Connect()
        {
            if (!IsOpen)
                SetCommSettings(this.Settings);
            return IsOpen;
        }

        public void ClearAllBuffer()
        {
            Session.Clear();
        }

        public void ClearInBuffer()
        {
            // Reads only a message that is pending: with none, the read would wait for the
            // timeout and throw.
            if (Available > 0)
                Session.ReadByteArray();
        }

        public void ClearOutBuffer()
        {
            Session.Clear();
        }

        public int Read(out byte[] data)
        {
            data = Session.ReadByteArray();
            return data.Count();
        }

        public int Read(out byte[] data, int count)
        {
            data = Session.ReadByteArray(count);
            return data.Count();
        }

        public void Write(byte[] data)
        {
            if (data.Length == 0)
                return;
            Session.Write(data);
        }

        public void Write(byte[] data, int offset)
        {
            if (!(data.Length > offset))
                return;
            Session.Write(data.Skip(offset).ToArray());
        }

        /// <summary>
        /// Sends exactly count bytes from offset, or nothing when the range runs past the end.
        /// Example: with length 10 and offset 4, count 6 sends bytes 4 to 9, while count 7 sends
        /// nothing.
        /// </summary>
        public void Write(byte[] data, int offset, int count)
        {
            if (data.Length < offset + count)
                return;
            Session.Write(data.Skip(offset).Take(count).ToArray());
        }

        /// <summary>
        /// Clearing Session makes IsOpen false while _settings stays, so Connect can open a new
        /// session; with no GPIB settings stored, Connect just returns false.
        /// </summary>
        public void Close()
        {
            Session?.Dispose();
            Session = null;
        }

        public event DataReceivedEventHandler DataReceived
        {
            add
            {
                this._dataReceivedEventHandler += value;
            }
            remove
            {
                this._dataReceivedEventHandler -= value;
            }
        }

        private DataReceivedEventHandler _dataReceivedEventHandler;
        private void _Client_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            if (_dataReceivedEventHandler != null)
            {
                _dataReceivedEventHandler();
            }
        }

        public void Dispose()
        {
            Session?.Dispose();
            Session = null;
        }

        /// <summary>
        /// Decodes with Settings.Encoding and needs the whole Eof sequence, not just one of its
        /// characters. Example with Eof "\r\n": "1.23\r\n" passes and is returned whole, while
        /// "1.23\n" fails. Null or empty data, or an empty Eof, always gives false.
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

        /// <summary>
        /// 解析表示消息可用状态的数字字符串
        /// </summary>
        /// <param name="numberStr">包含消息可用状态的数字字符串</param>
        /// <returns>如果消息可用返回 true，否则返回 false</returns>
        public static bool CheckMessageAvailable(string numberStr)
        {
            // 检查输入是否为空或null
            if (string.IsNullOrWhiteSpace(numberStr))
            {
                return false;
            }

            // 尝试将字符串解析为整数
            if (!int.TryParse(numberStr, out int value))
            {
                return false;
            }

            // 检查第4位 (16的二进制表示位)
            bool isSet = (value & 0x10) != 0;

            // Example: "80" gives 80 & 0x10 = 16, so true, and "32" gives 0, so false.
            return isSet;
        }
    }
}
