/*
 * Drives a HID device through the ICommClient contract. Commands are written as raw bytes, and
 * replies are gathered by polling the device's queued input reports. Execute writes and then
 * waits, ExecuteScalar only waits, and ExetuteNonQuery only writes. All three open the device on
 * demand with the VID and PID from HidCommSettings and hold one private lock, so calls through
 * them cannot overlap on one client. A reply is accepted as soon as its decoded text contains the
 * policy's Eof sequence, or else once the device stays quiet for the policy's idle time. The
 * DataReceived event is a separate path that forwards each incoming report notification to
 * subscribers.
 */
using System;
using Selbera.Comm.Commander;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Core.Hid;
using System.Threading;

namespace Selbera.Comm.Core
{
    [Serializable]
    public class iHidClient : ICommClient
    {
        /// <summary>
        /// Created on the first access of Client and kept for the life of this object. Connect,
        /// Close, reads, writes and the event wiring all go through that one instance.
        /// </summary>
        private HidDevice _Client;

        private HidCommSettings _Settings;

        /// <summary>
        /// 连接对象;
        /// </summary>
        public HidDevice Client
        {
            get
            {
                // Double-checked creation: the second null test inside the lock stops two threads
                // that both saw null from each creating a device. The parameterless device gets a
                // VID and PID only when Connect calls Open.
                if (_Client == null)
                {
                    lock (this)
                    {
                        if (_Client == null) _Client = new HidDevice();
                    }
                }
                return _Client;
            }
        }

        /// <summary>
        /// Held for the whole of each Execute, ExetuteNonQuery and ExecuteScalar call, including
        /// the polling wait, so a second caller blocks until the first call's reply or timeout. It
        /// is distinct from the lock on this used for lazy creation and from synclocker used for
        /// event wiring.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// 默认构造函数;
        /// </summary>
        public iHidClient()
        {
        }

        /// <summary>
        /// Stores the settings only; the device is opened by the first command.
        /// </summary>
        public iHidClient(ushort vid, ushort pid)
        {
            SetCommSettings(new HidCommSettings(vid, pid));
        }

        public iResult Execute(iCommand command)
        {
            // Uses a freshly constructed iPolicy, whose defaults decide the retries, the timeouts
            // and the Eof.
            return Execute(command, new iPolicy());
        }

        public iResult Execute(iCommand command, iPolicy policy)
        {
            // A command without data returns an empty result without taking the lock or opening
            // the device.
            if (command.Data == null)
                return new iResult();

            lock (_lock)
            {
                // 尝试打开
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }

                // A TryCount of 0 or less still gives one attempt. Each attempt clears the input,
                // writes the command again and restarts both clocks. The break on request timeout
                // leaves only the while loop, so the for loop goes on to the next attempt until
                // the count is used up.
                int tryCount = policy.TryCount;
                if (tryCount < 1)
                    tryCount = 1;

                for (int index = 0; index < tryCount; index++)
                {
                    // 发送前先清空输出缓存
                    ClearAllBuffer();

                    // Input reports still queued from earlier traffic are discarded before this
                    // write, so a late reply to a previous command is not taken as this one's.
                    // ClearOutBuffer does nothing for HID.
                    Write(command.Data);

                    List<byte> completeBuffer = new List<byte>();

                    // This clock runs from the write until the first kept byte. The next one runs
                    // from the latest kept chunk; both start at the same moment.
                    DateTime dtTimeOutWhenRequest = DateTime.Now;

                    DateTime dtTimeOutWhenReceive = DateTime.Now;

                    bool started = false;

                    while (true)
                    {
                        // Polls every 10 ms instead of blocking on a read, so timeouts are checked
                        // only between polls. With a RequestTimeOut of 100, an attempt gives up
                        // after roughly ten empty polls, a little over 100 ms.
                        Thread.Sleep(10);
                        if (Available > 0)
                        {
                            byte[] buffer = null;
                            var count = Read(out buffer);
                            if (count > 0)
                            {
                                // 抛弃未加入任何数据前的eof反馈结果; 防止第2帧串行反馈验证成功;
                                if (policy.Eof != null && policy.Eof.Length > 0 && completeBuffer.Count == 0)
                                {
                                    // Leading Eof bytes left over from an earlier reply are
                                    // dropped only while nothing has been kept yet. With Eof
                                    // "\r\n", a chunk 0D 0A 4F 4B has its first non-Eof byte at i
                                    // = 2, so the chunk is added and its first two bytes removed,
                                    // keeping "OK". Each byte is compared as the char with the
                                    // same code, so only Eof characters below 256 can match.
                                    for (int i = 0; i < buffer.Length; i++)
                                    {
                                        if (!policy.Eof.Contains((char)buffer[i]))
                                        {
                                            completeBuffer.AddRange(buffer);
                                            completeBuffer.RemoveRange(0, i);
                                            break;
                                        }
                                    }

                                    // When every byte of the chunk is an Eof character, nothing is
                                    // kept. The continue then returns to the poll without setting
                                    // started or the receive clock, so such a chunk neither ends
                                    // the request wait nor starts the idle wait.
                                    if (completeBuffer.Count == 0)    // 全部都是Eof字符;
                                        continue;
                                }
                                else
                                    completeBuffer.AddRange(buffer);


                                // 最后检查的时间定格在接收到数据之后的那个时间；
                                dtTimeOutWhenReceive = DateTime.Now;

                                // Once started is set, the request timeout no longer applies; only
                                // the idle gap since the last chunk can end the wait.
                                if (!started)
                                    started = true;

                                byte[] validData;
                                // The whole buffer so far is tested after every chunk, so a reply
                                // split across several reports is recognised once the chunk
                                // completing the Eof arrives. The returned data still holds the
                                // Eof and anything received after it.
                                if (GetValidData(completeBuffer.ToArray(), policy, out validData))
                                    return new iResult(this, command, policy, validData);
                            }
                        }

                        // 如果还没有开始接收就请求超时了; 则退出循环;
                        if (!started)
                        {
                            if ((DateTime.Now - dtTimeOutWhenRequest).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                // 请求超时; 不再继续尝试; 返回默认结果; 
                                break;
                            }
                        }
                        else
                        {
                            // 如果上次接收到数据后超时，而且有数据; 返回数据结果
                            TimeSpan offset = DateTime.Now - dtTimeOutWhenReceive;
                            // With a ReceiveIdleTimeOut of 50, if bytes arrive and then nothing
                            // comes for more than 50 ms, the data collected so far is returned
                            // even though no Eof was seen. With no Eof in the policy, this is the
                            // only way data comes back.
                            if (offset.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (completeBuffer.Count > 0)
                                    return new iResult(this, command, policy, completeBuffer.ToArray());
                                else
                                    break;
                            }
                        }
                    }
                }
            }

            // 默认返回结果; 也是Buffer为空的情况;
            return new iResult(this, command, policy);
        }

        /// <summary>
        /// 执行非查询指令；
        /// </summary>
        public void ExetuteNonQuery(iCommand command)
        {
            // Has the same early exits as Execute but never reads; it returns as soon as Write
            // returns.
            if (command.Data == null)
                return;

            lock (_lock)
            {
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
        /// 执行非查询指令；
        /// </summary>
        /// <param name="command">命令对象</param>
        /// <param name="clearAllBuffer">发送前是否清除缓存;</param>
        public void ExetuteNonQuery(iCommand command, bool clearAllBuffer = true)
        {
            // Unlike the overload above, a device that is not open is closed again before
            // reconnecting. With clearAllBuffer false, only ClearOutBuffer runs, which does
            // nothing here, so queued input reports stay in place.
            if (command.Data == null)
                return;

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
        /// 执行查询任务;
        /// </summary>
        public iResult ExecuteScalar()
        {
            return ExecuteScalar(new iPolicy(100, 50, 1));
        }

        /// <summary>
        /// 执行查询任务; 返回反馈数据;
        /// </summary>
        public iResult ExecuteScalar(iPolicy policy)
        {
            // Runs the same receive loop as Execute but without a write: it listens for whatever
            // the device sends, on its own or after an earlier ExetuteNonQuery. Each attempt first
            // clears queued input, so reports that arrived before the call are discarded.
            lock (_lock)
            {
                // 尝试打开
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        // Failing to connect yields a bare iResult. A timeout with no data, at the
                        // end, yields one carrying an empty byte array instead.
                        return new iResult();
                    }
                }

                int tryCount = policy.TryCount;
                if (tryCount < 1)
                    tryCount = 1;

                for (int index = 0; index < tryCount; index++)
                {
                    // 接收前先清空输入缓存;
                    ClearInBuffer();

                    List<byte> completeBuffer = new List<byte>();

                    DateTime dtTimeOutWhenRequest = DateTime.Now;

                    DateTime dtTimeOutWhenReceive = DateTime.Now;

                    bool started = false;

                    while (true)
                    {
                        Thread.Sleep(10);
                        if (Available > 0)
                        {
                            byte[] buffer = null;
                            var count = Read(out buffer);
                            if (count > 0)
                            {
                                // 抛弃未加入任何数据前的eof反馈结果; 防止第2帧串行反馈验证成功;
                                if (policy.Eof != null && policy.Eof.Length > 0 && completeBuffer.Count == 0)
                                {
                                    for (int i = 0; i < buffer.Length; i++)
                                    {
                                        if (!policy.Eof.Contains((char)buffer[i]))
                                        {
                                            completeBuffer.AddRange(buffer);
                                            completeBuffer.RemoveRange(0, i);
                                            break;
                                        }
                                    }

                                    if (completeBuffer.Count == 0)    // 全部都是Eof字符;
                                        continue;
                                }
                                else
                                    completeBuffer.AddRange(buffer);


                                // 最后检查的时间定格在接收到数据之后的那个时间；
                                dtTimeOutWhenReceive = DateTime.Now;

                                if (!started)
                                    started = true;

                                byte[] validData;
                                if (GetValidData(completeBuffer.ToArray(), policy, out validData))
                                    return new iResult(this, policy, validData);
                            }
                        }

                        // 如果还没有开始接收就请求超时了; 则退出循环;
                        if (!started)
                        {
                            if ((DateTime.Now - dtTimeOutWhenRequest).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                // 请求超时; 不再继续尝试; 返回默认结果; 
                                break;
                            }
                        }
                        else
                        {
                            // 如果上次接收到数据后超时，而且有数据; 返回数据结果
                            TimeSpan offset = DateTime.Now - dtTimeOutWhenReceive;
                            if (offset.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (completeBuffer.Count > 0)
                                    return new iResult(this, policy, completeBuffer.ToArray());
                                else
                                    break;
                            }
                        }
                    }
                }
            }

            // 默认返回结果; 也是Buffer为空的情况;
            return new iResult(this, policy, new byte[] { });
        }

        /// <summary>
        /// 配置信息;
        /// </summary>
        public CommSettings Settings
        {
            get { return _Settings; }
        }

        /// <summary>
        /// 配置信息;
        /// </summary>
        public void SetCommSettings(CommSettings value)
        {
            // The `as` cast turns settings of any other type into null. Connect then opens nothing
            // and Settings returns null.
            _Settings = value as HidCommSettings;
        }

        /// <summary>
        /// 可读取的数据量;
        /// </summary>
        public int Available
        {
            // Reads through Client, so the first access creates the device object even when no
            // settings are set.
            get { return Client.Available; }
        }

        /// <summary>
        /// 是否连接上了端口;
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return Client.IsOpen;
            }
        }

        /// <summary>
        /// 端口读取缓冲;
        /// </summary>
        public int ReadBufferSize
        {
            // Maps to the device's InputReportsMaxCount rather than to the ReadBufferSize stored
            // in the settings.
            get { return Client.InputReportsMaxCount; }
            set {Client.InputReportsMaxCount = value; }
        }

        /// <summary>
        /// 读取数据超时时间; 单位ms;
        /// </summary>
        public int ReadTimeout
        {
            get { return Client.ReadTimeout; }
            set { Client.ReadTimeout = value; }
        }

        /// <summary>
        /// 端口写入缓冲;
        /// </summary>
        public int WriteBufferSize
        {
            // Both accessors throw NotSupportedException, as does Read with a count below.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 写入数据超时时间; 单位ms;
        /// </summary>
        public int WriteTimeout
        {
            get { return Client.WriteTimeout; }
            set { Client.WriteTimeout = value; }
        }

        /// <summary>
        /// 清除输入输出缓存;
        /// </summary>
        public void ClearAllBuffer()
        {
            ClearInBuffer();
            ClearOutBuffer();
        }

        /// <summary>
        /// 清除输入缓存;
        /// </summary>
        public void ClearInBuffer()
        {
           // Drops the queued input reports. This is the only clearing this client does, since
           // ClearOutBuffer is empty.
           Client.ClearInputReports();
        }

        /// <summary>
        /// 清除输出缓存;
        /// </summary>
        public void ClearOutBuffer()
        { }

        /// <summary>
        /// 读取全部缓存数据;
        /// </summary>
        public int Read(out byte[] data)
        {
            data = null;
            // Takes every queued report at once and joins their payloads in list order; reports of
            // 3 and 5 bytes give 8. With nothing queued, it returns 0 and leaves data null, which
            // the receive loops treat as no data.
            List<HidReport> inputReports = Client.ReadInputReports();
            if (inputReports.Count == 0)
                return 0;
            List<byte> datas = new List<byte>();
            for (int i = 0; i < inputReports.Count; i++)
            {
                datas.AddRange(inputReports[i].Data);
            }
            data = datas.ToArray();
            return data.Length;
        }

        /// <summary>
        /// 读取对应长度缓存数据;
        /// </summary>
        public int Read(out byte[] data, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 写入数据;
        /// </summary>
        public void Write(byte[] data)
        {
            // Passes the array to HidDevice as given; any report framing is up to the device
            // class.
            Client.Write(data);
        }

        /// <summary>
        ///写入数据;
        /// </summary>
        public void Write(byte[] data, int offset)
        {
            // Sends the tail starting at offset: data of length 5 with offset 2 writes 3 bytes. An
            // offset of 5 or more writes nothing and raises no error.
            if (data.Length <= offset)
                return;
            byte[] buffer = new byte[data.Length - offset];
            Array.Copy(data, offset, buffer, 0, buffer.Length);
            Write(buffer);
        }

        /// <summary>
        /// 写入数据;
        /// </summary>
        public void Write(byte[] data, int offset, int count)
        {
            // Sends count bytes from offset when they fit. With length 5, offset 1 and count 3,
            // bytes 1 to 3 are written; with offset 3 and count 3 the range passes the end and
            // nothing is written.
            if (data.Length < offset + count)
                return;
            byte[] buffer = new byte[count];
            Array.Copy(data, offset, buffer, 0, buffer.Length);
            Write(buffer);
        }

        /// <summary>
        /// 连接;
        /// </summary>
        public bool Connect()
        {
            // Open is attempted only while the device is closed and settings exist. The return
            // value is the device's IsOpen after the attempt, so it is false when no settings are
            // set.
            if (!IsOpen)
            {
                if (_Settings != null)
                    Client.Open(_Settings.Vid, _Settings.Pid);
            }
            return IsOpen;
        }

        /// <summary>
        /// 关闭;
        /// </summary>
        public void Close()
        {
            Client.Close();
        }

        /// <summary>
        /// synclocker guards attaching and detaching the single device-level handler. It is
        /// separate from _lock, so subscribing does not wait behind a running command.
        /// </summary>
        private object synclocker = new object();
        private DataReceivedEventHandler _dataReceivedEventHandler;
        public event DataReceivedEventHandler DataReceived
        {
            // Only the first subscriber hooks the device event, so each report produces one
            // forward however many handlers are added. Later subscribers just join the delegate
            // chain.
            add
            {
                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        Client.OnHidInputReportReceived += _DataReceivedListen;
                    }
                }

                _dataReceivedEventHandler += value;
            }
            // Once removal leaves the chain empty, the device handler is detached and the device
            // stops calling back into this object.
            remove
            {
                _dataReceivedEventHandler -= value;
                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        Client.OnHidInputReportReceived -= _DataReceivedListen;
                    }
                }
            }
        }

        void _DataReceivedListen(object sender, HidReport report)
        {
            // 向外部转发事件;
            if (_dataReceivedEventHandler != null)
            {
                // Forwards with no arguments; the report itself is not passed on, so subscribers
                // read the bytes through this client.
                _dataReceivedEventHandler();
            }
        }

        public void Dispose()
        {
            // Detaches the forwarder even if subscribers remain, then closes the device. An
            // exception from Close is swallowed.
            Client.OnHidInputReportReceived -= _DataReceivedListen;
            try
            {
                Close();
            }
            catch { }
        }

        bool GetValidData(byte[] data, iPolicy policy, out byte[] validData)
        {
            validData = null;
            if (data == null || data.Length == 0) return false;
            if (policy == null || policy.Eof == null || policy.Eof.Length == 0) return false;
            // Decodes the whole buffer with the settings' encoding and looks for the Eof
            // characters as one contiguous string. With Eof {'\r','\n'}, "OK\r\n" matches but
            // "OK\n\r" does not. A match returns the whole buffer, Eof included.
            string text = Settings.Encoding.GetString(data);
            string textEof = new string(policy.Eof);
            if (text.Contains(textEof))
            {
                validData = data;
                return true;
            }
            return false;
        } 
    }
}
