/*
 * Drives a USB device through the ICommClient contract with the same command, retry, timeout and
 * Eof rules as the HID client, but reads bytes from a USBDevice instead of a report queue.
 * SetCommSettings builds the device: it disposes any previous USBDevice and creates one from the
 * VID, PID and optional location. It then re-attaches the data-received forwarder if anyone is
 * subscribed, and watches device changes so that a device no longer present gets closed. Execute,
 * ExecuteScalar and ExetuteNonQuery open the device on demand under one private lock. The
 * DataReceived event forwards the device's own data notifications.
 */
using System;
using Selbera.Comm.Commander;
using System.Collections.Generic;
using System.Linq;
using Selbera.IO.USB;
using System.Threading;

namespace Selbera.Comm.Core
{
    [Serializable]
    public class iUsbClient : ICommClient
    {
        /// <summary>
        /// Replaced, with the old instance disposed, each time SetCommSettings runs. The lazy
        /// creation in Client builds one from the current settings.
        /// </summary>
        private USBDevice _Client;

        private UsbCommSettings _Settings;

        /// <summary>
        /// 连接对象;
        /// </summary>
        public USBDevice Client
        {
            get
            {
                if (_Client == null)
                {
                    lock (this)
                    {
                        // Built from the VID and PID only; a device bound to a location comes only
                        // from SetCommSettings.
                        if (_Client == null) _Client = new USBDevice(_Settings.Vid, _Settings.Pid);
                    }
                }
                return _Client;
            }
        }

        private object _lock = new object();

        /// <summary>
        /// 默认构造函数;
        /// </summary>
        public iUsbClient()
        {
        }

        /// <summary>
        /// Unlike the HID client, this constructor already creates the USBDevice through
        /// SetCommSettings. Connect is not called here, so the first command opens it.
        /// </summary>
        public iUsbClient(ushort vid, ushort pid, string location)
        {
            SetCommSettings(new UsbCommSettings(vid, pid, location));
        }

        public iResult Execute(iCommand command)
        {
            return Execute(command, new iPolicy());
        }

        public iResult Execute(iCommand command, iPolicy policy)
        {
            // A command without data returns an empty iResult before the lock is taken or the
            // device opened.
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

                // A TryCount of 0 or less still gives one attempt. A request timeout breaks only
                // the while loop, so the next attempt clears, writes and waits again.
                int tryCount = policy.TryCount;
                if (tryCount < 1)
                    tryCount = 1;

                for (int index = 0; index < tryCount; index++)
                {
                    // 发送前先清空输出缓存
                    ClearAllBuffer();

                    // ClearAllBuffer has just emptied the device's input buffer, so bytes left
                    // from a previous exchange cannot be matched against this command; output
                    // clearing does nothing here.
                    Write(command.Data);

                    List<byte> completeBuffer = new List<byte>();

                    DateTime dtTimeOutWhenRequest = DateTime.Now;

                    DateTime dtTimeOutWhenReceive = DateTime.Now;

                    bool started = false;

                    while (true)
                    {
                        // Polling at 10 ms steps means both timeouts are checked only between
                        // polls and can overrun by up to one step.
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
                                    // With Eof {'\n'}, a first chunk 0A 0A 31 has its first
                                    // non-Eof byte at i = 2, so only the byte 31 is kept. Later
                                    // chunks are appended whole, Eof bytes included.
                                    for (int i = 0; i < buffer.Length; i++)
                                    {
                                        if (!policy.Eof.Contains((char)buffer[i]))
                                        {
                                            completeBuffer.AddRange(buffer);
                                            completeBuffer.RemoveRange(0, i);
                                            break;
                                        }
                                    }

                                    // A chunk made only of Eof characters is discarded and the
                                    // loop polls again without starting the idle clock.
                                    if (completeBuffer.Count == 0)    // 全部都是Eof字符;
                                        continue;
                                }
                                else
                                    completeBuffer.AddRange(buffer);


                                // 最后检查的时间定格在接收到数据之后的那个时间；
                                dtTimeOutWhenReceive = DateTime.Now;

                                // From here on, only the gap since the last kept chunk can end the
                                // wait; the request timeout is no longer checked.
                                if (!started)
                                    started = true;

                                byte[] validData;
                                // The full buffer is re-decoded after each chunk, so an Eof split
                                // across two reads still matches once both halves are in.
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
                            // If nothing new arrives for longer than ReceiveIdleTimeOut, the bytes
                            // gathered so far are returned without an Eof.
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
            // Writes only, with no read, after the same null-data and connect checks as Execute.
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
            // Closes before reconnecting when the device is not open. With clearAllBuffer false,
            // pending input is kept, because ClearOutBuffer is empty.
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
            // Listens without writing, using the same loop as Execute. The input buffer is cleared
            // at the start of each attempt, so data that arrived before the call is discarded.
            lock (_lock)
            {
                // 尝试打开
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        // Failing to connect gives a bare iResult, while a timeout with no data
                        // returns one holding an empty array.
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
            _Settings = value as UsbCommSettings;
            var hidCommSettings = _Settings as UsbCommSettings;
            // An empty location opens by VID and PID alone; otherwise the location selects one
            // particular device with that VID and PID. In both branches the previous device object
            // is disposed before the new one replaces it.
            if (string.IsNullOrEmpty(hidCommSettings.Location))
            {
                if (_Client != null)
                    _Client.Dispose();
                _Client = new Selbera.IO.USB.USBDevice(hidCommSettings.Vid, hidCommSettings.Pid);
            }
            else
            {
                if (_Client != null)
                    _Client.Dispose();
                _Client = new Selbera.IO.USB.USBDevice(hidCommSettings.Vid, hidCommSettings.Pid, hidCommSettings.Location);
            }
            // Handlers on the old device do not carry over to the new object. The forwarder is
            // attached again when there are subscribers, so existing DataReceived handlers keep
            // hearing from the device.
            lock (synclocker)
            {
                if (_dataReceivedEventHandler != null)
                    _Client.OnDataReceived += Client_OnDataReceived;
            }
            // Only a device with a known location gets the change watcher, which closes it once no
            // device at that location remains.
            if (_Client.DeviceLocation != null)
            {
                _Client.OnDeviceChanged += Client_OnDeviceChange;
            }
        }

        /// <summary>
        /// 可读取的数据量;
        /// </summary>
        public int Available
        {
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
            // Reads and sets the device's own buffer size, not the ReadBufferSize stored in the
            // settings.
            get { return Client.ReadBufferSize; }
            set { Client.ReadBufferSize = value; }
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
            // Clears the device's input buffer only; this client does no output clearing.
            Client.ClearInBuffer();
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
            // A null array from the device counts as 0 bytes, so the receive loops skip that poll.
            Client.Read(out data);
            if (data != null)
                return data.Length;
            else
                return 0;
        }

        /// <summary>
        /// 读取对应长度缓存数据;
        /// </summary>
        public int Read(out byte[] data, int count)
        {
            // Returns the length of the array the device gave back, not the requested count.
            Client.Read(out data, count);
            if (data != null)
                return data.Length;
            else
                return 0;
        }

        /// <summary>
        /// 写入数据;
        /// </summary>
        public void Write(byte[] data)
        {
            Client.Write(data);
        }

        /// <summary>
        ///写入数据;
        /// </summary>
        public void Write(byte[] data, int offset)
        {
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
            // Open takes no arguments because the VID, PID and location were fixed when the device
            // object was built.
            if (!IsOpen)
            {
                if (_Settings != null)
                    Client.Open();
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
        /// synclocker guards the attach and detach decisions here and in SetCommSettings, so a
        /// settings change and a subscription do not both attach or both skip the forwarder.
        /// </summary>
        private object synclocker = new object();
        private DataReceivedEventHandler _dataReceivedEventHandler;
        public event DataReceivedEventHandler DataReceived
        {
            add
            {
                // Only the first subscriber hooks the device's OnDataReceived; later ones join the
                // delegate chain.
                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        Client.OnDataReceived += Client_OnDataReceived;
                    }
                }

                _dataReceivedEventHandler += value;
            }
            remove
            {
                // When removal empties the chain, the forwarder is detached from the current
                // device.
                _dataReceivedEventHandler -= value;
                lock (synclocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        Client.OnDataReceived -= Client_OnDataReceived;
                    }
                }
            }
        }

        void Client_OnDataReceived(object sender, USBDataReceivedEventArgs e)
        {
            // 向外部转发事件;
            if (_dataReceivedEventHandler != null)
            {
                // The device's event arguments are dropped; subscribers only learn that data
                // arrived.
                _dataReceivedEventHandler();
            }
        }

        /// <summary>
        /// Runs on device-change notifications. It lists the devices with this VID and PID and
        /// closes the client when none of them is at the same DeviceLocation, or when Find reports
        /// no devices. A device still present is left open, and after a close the next command's
        /// Connect tries to open it again.
        /// </summary>
        void Client_OnDeviceChange(object sender, EventArgs e)
        {
            List<DeviceProperties> list = new List<DeviceProperties>();
            if (USBDevice.Find(Client.VID, Client.PID, ref list))
            {
                bool find = false;
                foreach (var device in list)
                {
                    if (Client.DeviceLocation == device.DeviceLocation)
                    {
                        find = true;
                        break;
                    }
                }
                if (!find)
                {
                    Client.Close();
                }
            }
            else
            {
                Client.Close();
            }
        }

        public void Dispose()
        {
            // Detaches both handlers, then closes and disposes the device, swallowing exceptions
            // from either step.
            Client.OnDataReceived -= Client_OnDataReceived;
            Client.OnDeviceChanged -= Client_OnDeviceChange;
            try
            {
                Close();
                Client.Dispose();
            }
            catch { }
        }

        bool GetValidData(byte[] data, iPolicy policy, out byte[] validData)
        {
            validData = null;
            if (data == null || data.Length == 0) return false;
            if (policy == null || policy.Eof == null || policy.Eof.Length == 0) return false;
            // Decodes the whole buffer with the settings' encoding and looks for the Eof
            // characters as one contiguous string, in order. A match returns the whole buffer, Eof
            // included.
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
