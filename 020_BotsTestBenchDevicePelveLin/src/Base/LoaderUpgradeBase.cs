/*
 * Runs a firmware upgrade against a device bootloader over a serial port or a TCP connection. The
 * constructor picks the transport, and Open connects it and creates _CppiV3Entity, which every
 * later step calls. So Open must return true before Handshake, GetLoaderVersion, ErasureFlash,
 * Download, Verify, Confirm or RunApplication are used; until then the field is null. Each step
 * returns false as soon as a protocol call fails, and the DownloadParameter overloads only unpack
 * the parameter into the lower-level overloads.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Threading;
using Bots.TestBench.Device.PelveLin.Impl;
using Bots.TestBench.Device.PelveLin.Interface;
using Bots.TestBench.Device.PelveLin.Model;

namespace Bots.TestBench.Device.PelveLin.Base
{
    /// <summary>
    /// 串口转换、升级基类.
    /// </summary>
    public class LoaderUpgradeBase
    {
        /// <summary>
        /// 客户端.
        /// </summary>
        private ICommClient _Client;

        /// <summary>
        /// Null until Open succeeds, and replaced with a new entity on each successful Open.
        /// </summary>
        public CppiV3Entity _CppiV3Entity;

        // 握手超时时间，单位：s
        private int _HandshakeTimeoutSeconds = 10;


        /// <summary>
        /// 初始化串口通讯.
        /// </summary>
        /// <param name="serialPortName">串口端口名.</param>
        /// <param name="baudrate">波特率.</param>
        /// <param name="databits">数据位.</param>
        /// <param name="stopBits">停止位.</param>
        /// <param name="parity">校验位.</param>
        public LoaderUpgradeBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
        {
            // Sets the serial write buffer to 5 * 1024 = 5120 bytes, through a cast that works
            // only because this constructor just assigned an XSerialClient.
            _Client = new XSerialClient(serialPortName, baudrate, parity, databits, stopBits);
            ((XSerialClient)_Client).Client.WriteBufferSize = 5 * 1024;
        }

        /// <summary>
        /// 初始化 Tcp 通讯.
        /// </summary>
        /// <param name="ipAddress">ip 地址.</param>
        /// <param name="port">端口.</param>
        public LoaderUpgradeBase(string ipAddress, int port)
        {
            // IPAddress.Parse accepts only literal IP text and throws FormatException for anything
            // else, so host names are not resolved here.
            _Client = new XTcpClient(IPAddress.Parse(ipAddress), port);
        }

        /// <summary>
        /// 连接设备.
        /// </summary>
        /// <returns>成功返回true，反之false</returns>
        public bool Open()
        {
            // The protocol entity is created only on a successful connect, so a failed Open leaves
            // the previous entity, or null, in place.
            if (_Client.Connect())
            {
                _CppiV3Entity = new CppiV3Entity(_Client, 1);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 关闭客户端.
        /// </summary>
        public void Close()
        {
            _Client.Disconnect();
        }

        /// <summary>
        /// 与设备握手建立连接.
        /// </summary>
        public bool Handshake()
        {
            // Polls the handshake every 100 ms until it succeeds or more than 10 s have passed;
            // the deadline is checked after each attempt, so at least one attempt is always made.
            DateTime begin = DateTime.Now;

            while (true)
            {
                if (_CppiV3Entity.Handshake())
                {
                    return true;
                }

                // _HandshakeTimeoutSeconds is in seconds, so the default 10 gives a 10000 ms limit
                // on wall-clock time.
                if ((DateTime.Now - begin).TotalMilliseconds > this._HandshakeTimeoutSeconds * 1000)
                {
                    break;
                }

                Thread.Sleep(100);
            }

            return false;
        }

        /// <summary>
        /// 获取loader 版本.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetLoaderVersion(ref string version)
        {
            string ver;

            // version is assigned only on success, so on failure the caller's value is left
            // unchanged.
            if (!_CppiV3Entity.GetLoaderVersion(out ver))
                return false;

            version = ver;

            return true;
        }

        /// <summary>
        /// 擦除Flash
        /// </summary>
        /// <param name="DownloadParameter"></param>
        /// <returns></returns>
        public bool ErasureFlash(DownloadParameter DownloadParameter)
        {
            // 接收擦除Flash 
            if (!_CppiV3Entity.ErasureFlash(DownloadParameter.FlashStartAddress, (uint)DownloadParameter.FirmwareData.LongLength, DownloadParameter.FlashEraseResponseTimeMilliSecond))
            {
                // The erase covers FirmwareData.LongLength bytes from FlashStartAddress, cast to
                // uint, and waits as long as FlashEraseResponseTimeMilliSecond for the reply.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 下载固件.
        /// </summary>
        /// <returns></returns>
        public bool Download(DownloadParameter DownloadParameter)
        {
            // 下载固件程序
            if (!this.Download(DownloadParameter.FirmwareData, DownloadParameter.FlashStartAddress, DownloadParameter.MaxPackageLength, DownloadParameter.MaxPackageResponseTimeMilliSecond))
            {
                // The chunked overload below does the packet splitting.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 下载固件.
        /// </summary>
        /// <param name="data">固件段.</param>
        /// <param name="address">Flash偏移地址.</param>
        /// <param name="maxPackageLength">最大包长度.</param>
        /// <param name="maxPackageResponseTimeMilliSecond">最大包响应时间.</param>
        public bool Download(byte[] data, uint address, ushort maxPackageLength, ushort maxPackageResponseTimeMilliSecond)
        {
            // destAddress is an offset into data, not a flash address; each packet is written to
            // address + destAddress.
            uint destAddress = 0;         // 目的地址

            // Empty data sends no packets and returns true.
            while (destAddress < data.LongLength)
            {
                ushort segmentSize = maxPackageLength;

                // Only the last packet can be shorter: 2500 bytes with a 1024 maximum give packets
                // of 1024, 1024 and 452 at offsets 0, 1024 and 2048.
                if (((long)(data.LongLength - destAddress) < maxPackageLength))
                {
                    segmentSize = (ushort)(data.LongLength - destAddress);
                }

                // Stops at the first rejected packet, so packets already sent stay written in
                // flash.
                if (!_CppiV3Entity.Download(address + destAddress, data, destAddress, segmentSize, maxPackageResponseTimeMilliSecond))
                {
                    return false;
                }

                destAddress += segmentSize;
            }

            return true;
        }

        /// <summary>
        /// 校验下载的固件.
        /// </summary>
        public bool Verify(DownloadParameter DownloadParameter)
        {
            // The checksum is requested over the full firmware length, starting at the flash start
            // address.
            if (!this.Verify(DownloadParameter.FlashStartAddress, (uint)DownloadParameter.FirmwareData.LongLength, DownloadParameter.FrimwareCRC))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 校验下载的固件.
        /// </summary>
        public bool Verify(uint address, uint length, ushort crc)
        {
            ushort checksum;

            if (!_CppiV3Entity.GetFirmwareChecksum(address, length, out checksum))
            {
                return false;
            }

            // A checksum mismatch returns the same false as a failed request, so callers cannot
            // tell the two apart.
            if (checksum != crc)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 确认.
        /// </summary>
        public bool Confirm()
        {
            if (!_CppiV3Entity.Confirm())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 运行下载的固件.
        /// </summary>
        public bool RunApplication()
        {
            if (!_CppiV3Entity.RunApplication())
            {
                return false;
            }

            return true;
        }
    }
}
