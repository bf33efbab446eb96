/*
 * Drives a device loader over the CPPI-V3 protocol: handshake, loader version, flash erase,
 * firmware block download, firmware CRC readback, download confirmation and application start.
 * Each public method builds a request telegram from a fixed control field, source address and
 * serial number plus the target address given to the constructor. It sends the telegram through a
 * CppiV3Dispatcher with a per-command timeout and reports success only when a valid response with
 * response code 0 comes back. Execute returns response payloads raw, and the calling method
 * decodes them.
 */
using System;
using System.Text;

namespace Bots.TestBench.Device.PelveLin.Model
{
    /// <summary>
    /// CPPI-V3规约实体
    /// </summary>
    public class CppiV3Entity
    {
        private CppiV3Dispatcher _Dispatcher;
        /// <summary>
        /// Base timeout added to every command; commands with no extra work use it alone.
        /// </summary>
        private const uint _TimeoutMilliseconds = 2000;
        /// <summary>
        /// Extra allowance for each started block of 0x100000 bytes the device must run a CRC over.
        /// </summary>
        private const uint _CalculateCRCTimeoutMillisecondsFor1M = 2000;
        private const byte _ControlField = 0x00;
        private const ushort _SourceAddress = 0x0000;
        private readonly ushort _TargetAddress = 0x0000;
        /// <summary>
        /// Never changed in this class, so every request carries the same serial number.
        /// </summary>
        private byte _SerialNumber = 0x00;

        private const ushort _FunctionCodeHandshake = 0xFD00;
        private const ushort _FunctionCodeGetLoaderVersion = 0xFD02;
        private const ushort _FunctionCodeGetFirmwareChecksum = 0xFD03;
        private const ushort _FunctionCodeErasureFlash = 0xFD05;
        private const ushort _FunctionCodeDownload = 0xFD06;
        private const ushort _FunctionCodeConfirm = 0xFD07;
        private const ushort _FunctionCodeRunApplication = 0xFD08;

        public CppiV3Entity(Interface.ICommClient client, ushort targetAddress)
        {
            // The dispatcher shares the client, so the client's Locker serializes these exchanges
            // with any other user of that client.
            this._Dispatcher = new CppiV3Dispatcher(client);
            this._TargetAddress = targetAddress;
        }

        /// <summary>
        /// 握手
        /// </summary>
        /// <returns></returns>
        public bool Handshake()
        {
            CppiV3Telegram cmd = this.CreateRequestTelegram(_FunctionCodeHandshake);
            byte[] responseData = null;
            // Only 50 ms of silence is allowed, so an absent device fails fast. The reply is
            // judged only by its status and response code.
            if (!this.Execute(cmd, 50, out responseData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取loader程序版本号
        /// </summary>
        /// <param name="loaderVersionStr"></param>
        /// <returns></returns>
        public bool GetLoaderVersion(out string loaderVersionStr)
        {
            loaderVersionStr = string.Empty;

            CppiV3Telegram cmd = this.CreateRequestTelegram(_FunctionCodeGetLoaderVersion);
            byte[] responseData = null;
            if (!this.Execute(cmd, _TimeoutMilliseconds, out responseData))
            {
                return false;
            }
            // A successful reply with no data after the response code still counts as a failure
            // here.
            if (responseData.Length < 1)
            {
                return false;
            }
            // Every payload byte is read as ASCII text; bytes above 0x7F become '?'.
            loaderVersionStr = Encoding.ASCII.GetString(responseData);
            return true;
        }

        /// <summary>
        /// 获取固件CRC校验码
        /// </summary>
        /// <param name="address"></param>
        /// <param name="length"></param>
        /// <param name="crc"></param>
        /// <returns></returns>
        public bool GetFirmwareChecksum(uint address, uint length, out ushort crc)
        {
            crc = 0;

            // Payload is 4 address bytes then 4 length bytes, each in the order XBitConverter
            // gives with isLittleEndian true.
            byte[] data = new byte[8];
            Array.Copy(XBitConverter.GetBytes(address, true), 0, data, 0, 4);
            Array.Copy(XBitConverter.GetBytes(length, true), 0, data, 4, 4);
            // One CRC allowance per started 0x100000 bytes. For example, length 0x60000 gives (0 +
            // 1) × 2000 = 2000 ms, and 0x180000 gives (1 + 1) × 2000 = 4000 ms. The base 2000 ms
            // is added on the call below.
            uint timeoutMilliseconds = (length / 0x100000u + 1) * _CalculateCRCTimeoutMillisecondsFor1M;

            CppiV3Telegram cmd = this.CreateRequestTelegram(_FunctionCodeGetFirmwareChecksum, data);
            byte[] responseData = null;
            if (!this.Execute(cmd, timeoutMilliseconds + _TimeoutMilliseconds, out responseData))
            {
                return false;
            }
            if (responseData.Length < 2)
            {
                return false;
            }
            // Only the first two payload bytes are read as the CRC; any further bytes are ignored.
            crc = XBitConverter.ToUInt16(responseData, 0, true);
            return true;
        }

        /// <summary>
        /// 擦除Flash
        /// </summary>
        /// <param name="address">地址（包含）</param>
        /// <param name="length">长度</param>
        /// <param name="timeoutMilliseconds">超时时间（毫秒数）</param>
        /// <returns></returns>
        public bool ErasureFlash(uint address, uint length, uint timeoutMilliseconds)
        {
            // Same 8-byte address and length payload as GetFirmwareChecksum. The caller's timeout
            // covers the erase, and the base timeout is added on top.
            byte[] data = new byte[8];
            Array.Copy(XBitConverter.GetBytes(address, true), 0, data, 0, 4);
            Array.Copy(XBitConverter.GetBytes(length, true), 0, data, 4, 4);

            CppiV3Telegram cmd = this.CreateRequestTelegram(_FunctionCodeErasureFlash, data);
            byte[] responseData = null;
            if (!this.Execute(cmd, timeoutMilliseconds + _TimeoutMilliseconds, out responseData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 下载固件
        /// </summary>
        /// <param name="address"></param>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <param name="timeoutMilliseconds"></param>
        /// <returns></returns>
        public bool Download(uint address, byte[] data, uint offset, ushort length, uint timeoutMilliseconds)
        {
            // Rejects a missing buffer, an empty block and a range that runs past the end of data.
            // For example, 100 bytes of data with offset 96 and length 8 fails because 96 + 8 >
            // 100.
            if (data == null || length == 0 || data.Length < offset + length)
            {
                return false;
            }

            // Payload is 4 address bytes followed by length bytes copied from data, starting at
            // offset.
            byte[] totalData = new byte[4 + length];
            Array.Copy(XBitConverter.GetBytes(address, true), 0, totalData, 0, 4);
            Array.Copy(data, offset, totalData, 4, length);

            CppiV3Telegram cmd = this.CreateRequestTelegram(_FunctionCodeDownload, totalData);
            byte[] responseData = null;
            if (!this.Execute(cmd, timeoutMilliseconds + _TimeoutMilliseconds, out responseData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 确认下载
        /// </summary>
        /// <returns></returns>
        public bool Confirm()
        {
            // No payload is sent; only the response status and code decide the result.
            CppiV3Telegram cmd = this.CreateRequestTelegram(_FunctionCodeConfirm);
            byte[] responseData = null;
            if (!this.Execute(cmd, _TimeoutMilliseconds, out responseData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// App运行(软重启)
        /// </summary>
        /// <returns></returns>
        public bool RunApplication()
        {
            CppiV3Telegram cmd = this.CreateRequestTelegram(_FunctionCodeRunApplication);
            byte[] responseData = null;
            if (!this.Execute(cmd, _TimeoutMilliseconds, out responseData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 创建请求电文
        /// </summary>
        /// <param name="functionCode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private CppiV3Telegram CreateRequestTelegram(ushort functionCode, byte[] data = null)
        {
            // The CppiV3Telegram constructor fills in the length field and both checksums. A null
            // data argument gives an empty block.
            CppiV3Telegram req = new CppiV3Telegram(_ControlField, this._TargetAddress, _SourceAddress, functionCode, _SerialNumber, data);
            return req;
        }

        /// <summary>
        /// IO执行（高阶）
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private bool Execute(CppiV3Telegram cmd, uint timeoutMilliseconds, out byte[] responseData)
        {
            responseData = new byte[0];
            // The uint timeout is cast to int for the policy. The dispatcher waits that long for
            // silence after the last received byte, not in total.
            CppiV3Telegram response = this._Dispatcher.Execute(cmd, new CppiV3Policy((int)timeoutMilliseconds)) as CppiV3Telegram;
            // Fails when the frame did not parse cleanly or the device answered with a non-zero
            // response code. A frame that is not a response also fails, because its ResponseCode
            // reads as 0xFF.
            if (!response.IsOK() || !response.IsResponseSuccess())
            {
                return false;
            }
            
            //先直接返回电文数据，外层来解析。
            responseData = response.ResponseData ?? new byte[0];
            return true;
        }
    }
}
