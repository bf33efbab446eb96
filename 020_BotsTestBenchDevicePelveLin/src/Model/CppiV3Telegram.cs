/*
 * Models one CPPI-V3 frame, used both as the request the dispatcher sends and as the response it
 * parses. A frame starts with a 12-byte head: the 0x55 marker, control field, target and source
 * addresses, function code, serial number, total length, and a CRC-8 over the first 11 bytes. An
 * optional data block follows, then a CRC-16 CCITT-FALSE over everything before it. The public
 * constructors build a frame and compute both checksums. Check finds and validates a frame in a
 * buffer, and Parse wraps the result in an instance.
 */
using Bots.TestBench.Device.PelveLin.CRC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bots.TestBench.Device.PelveLin.Model
{
    /// <summary>
    /// CPPI-V3规约电文
    /// </summary>
    public class CppiV3Telegram : Interface.ICommand, Interface.IResponse
    {
        /// <summary>
        /// 电文头部长度
        /// </summary>
        private const byte TELEGRAM_HEADER_LENGTH = 1;
        /// <summary>
        /// 电文校验长度
        /// </summary>
        private const byte TELEGRAM_VERIFICATION_LENGTH = 2;
        /// <summary>
        /// 帧头长度，不含帧头校验
        /// </summary>
        private const byte TELEGRAM_HEAD_LENGTH_WITHOUT_VERIFICATION = 11;
        /// <summary>
        /// 帧头长度
        /// </summary>
        private const byte TELEGRAM_HEAD_LENGTH = 12;
        /// <summary>
        /// 不含数据区的电文长度
        /// </summary>
        private const byte TELEGRAM_LENGTH_WITHOUT_BLOCK = 14;

        #region 电文位置
        //电文位置为相对头部0x55的位置偏移
        /// <summary>
        /// 头部索引
        /// </summary>
        private const byte TELEGRAM_HEADER_INDEX = 0;
        /// <summary>
        /// 控制域索引
        /// </summary>
        private const byte TELEGRAM_CONTROL_FIELD_INDEX = 1;
        /// <summary>
        /// 目的地址索引
        /// </summary>
        private const byte TELEGRAM_TARGET_ADDRESS_INDEX = 2;
        /// <summary>
        /// 源地址索引
        /// </summary>
        private const byte TELEGRAM_SOURCE_ADDRESS_INDEX = 4;
        /// <summary>
        /// 功能码索引
        /// </summary>
        private const byte TELEGRAM_FUNCTION_CODE_INDEX = 6;
        /// <summary>
        /// 流水号索引
        /// </summary>
        private const byte TELEGRAM_SERIAL_NUMBER_INDEX = 8;
        /// <summary>
        /// 长度索引
        /// </summary>
        private const byte TELEGRAM_LENGTH_INDEX = 9;
        /// <summary>
        /// 帧头校验索引
        /// </summary>
        private const byte TELEGRAM_HEAD_VERIFICATION_INDEX = 11;
        /// <summary>
        /// 数据域索引
        /// </summary>
        private const byte TELEGRAM_BLOCK_INDEX = 12;
        #endregion

        /// <summary>
        /// 响应电文响应码响应成功码
        /// </summary>
        private const byte RESPONSE_SUCCESS_CODE = 0x00;
        /// <summary>
        /// 响应电文响应码无效电文响应码。无效电文，不具备通讯资格。
        /// </summary>
        private const byte RESPONSE_INVALID_CODE = 0xff;
        /// <summary>
        /// 校验起始码
        /// </summary>
        public const byte HEADER = 0x55;

        /// <summary>
        /// 控制域
        /// </summary>
        public byte ControlField { get; private set; }

        /// <summary>
        /// 目的地址
        /// </summary>
        public ushort TargetAddress { get; private set; }

        /// <summary>
        /// 源地址
        /// </summary>
        public ushort SourceAddress { get; private set; }

        /// <summary>
        /// 功能码
        /// </summary>
        public ushort FunctionCode { get; private set; }

        /// <summary>
        /// 流水号
        /// </summary>
        public byte SerialNumber { get; private set; }

        /// <summary>
        /// 电文长度。包括帧头校验通讯链路层整体电文
        /// </summary>
        public ushort TelegramLength { get; private set; }

        /// <summary>
        /// 帧头校验
        /// </summary>
        public byte HeadVerification { get; private set; }

        /// <summary>
        /// 电文数据块。包括请求数据和响应数据
        /// </summary>
        /// <remarks>
        /// 这里假设响应电文格式是在原数据块格式的基础上添加了1字节的响应码后有效数据
        /// </remarks>
        public byte[] Block { get; private set; }

        /// <summary>
        /// 电文校验
        /// </summary>
        public ushort TelegramVerification { get; private set; }

        /// <summary>
        /// Rebuilds the wire bytes from the stored fields on every read, in head, block, CRC order.
        /// It writes the stored checksums rather than recomputing them.
        /// </summary>
        public byte[] Telegram
        {
            get
            {
                List<byte> buf = new List<byte>();
                buf.Add(HEADER);
                buf.Add(this.ControlField);
                // Multi-byte fields use the order XBitConverter returns with isLittleEndian true,
                // the same order the parsing constructor reads them back in.
                buf.AddRange(XBitConverter.GetBytes(this.TargetAddress, true));
                buf.AddRange(XBitConverter.GetBytes(this.SourceAddress, true));
                buf.AddRange(XBitConverter.GetBytes(this.FunctionCode, true));
                buf.Add(this.SerialNumber);
                buf.AddRange(XBitConverter.GetBytes(this.TelegramLength, true));
                buf.Add(this.HeadVerification);
                if (this.Block != null && this.Block.Length > 0)
                {
                    buf.AddRange(this.Block);
                }
                buf.AddRange(XBitConverter.GetBytes(this.TelegramVerification, true));
                return buf.ToArray();
            }
        }

        /// <summary>
        /// 响应码
        /// </summary>
        public byte ResponseCode
        {
            get
            {
                // Only response frames, whose control field has bit 0 clear, carry a response
                // code. Request frames and empty blocks report 0xFF.
                if (IsResponseTelegram())
                {
                    if (Block != null && Block.Length > 0)
                    {
                        return Block[0];
                    }
                }
                return RESPONSE_INVALID_CODE;
            }
        }

        /// <summary>
        /// 响应数据
        /// </summary>
        public byte[] ResponseData
        {
            get
            {
                //1个字节表示响应状态
                if (IsResponseTelegram())
                {
                    if (Block != null && Block.Length > 1)
                    {
                        // Example: block {0x00, 0x41, 0x42} gives response data {0x41, 0x42}. A
                        // block holding just the code gives an empty array.
                        return Block.Skip(1).ToArray();
                    }
                }
                return new byte[0];
            }
        }

        /// <summary>
        /// Marked InvalidTelegram, with every field at its default and Block null; the dispatcher
        /// returns this for failures.
        /// </summary>
        public CppiV3Telegram() : this(CppiV3TelegramStatus.InvalidTelegram, null) { }

        /// <summary>
        /// Same as the full request constructor with an empty block, so the frame is 14 bytes long.
        /// </summary>
        public CppiV3Telegram(byte controlField, ushort targetAddress, ushort sourceAddress, ushort functionCode, byte serialNumber) : this(controlField, targetAddress, sourceAddress, functionCode, serialNumber, new byte[0]) { }

        /// <summary>
        /// 电文组包状态
        /// </summary>
        public CppiV3TelegramStatus TelegramStatus { get; private set; } = CppiV3TelegramStatus.OK;

        /// <summary>
        /// 创建请求电文
        /// </summary>
        /// <param name="controlField">控制域信息</param>
        /// <param name="targetAddress">目的地址</param>
        /// <param name="sourceAddress">源地址</param>
        /// <param name="functionCode">功能码</param>
        /// <param name="serialNumber">流水号</param>
        /// <param name="block">块数据</param>
        public CppiV3Telegram(byte controlField, ushort targetAddress, ushort sourceAddress, ushort functionCode, byte serialNumber, byte[] block)
        {
            this.ControlField = controlField;
            this.TargetAddress = targetAddress;
            this.SourceAddress = sourceAddress;
            this.FunctionCode = functionCode;
            this.SerialNumber = serialNumber;
            // TelegramLength counts the whole frame, 14 fixed bytes plus the block; for example,
            // an 8-byte block gives 22. A block over 65521 bytes does not fit the ushort, and the
            // cast wraps the length.
            if (block != null && block.Length > 0)
            {
                this.Block = block;
                this.TelegramLength = (ushort)(TELEGRAM_LENGTH_WITHOUT_BLOCK + this.Block.Length);
            }
            else
            {
                this.Block = new byte[0];
                this.TelegramLength = TELEGRAM_LENGTH_WITHOUT_BLOCK;
            }

            List<byte> totalBytes = new List<byte>();
            totalBytes.Add(HEADER);
            totalBytes.Add(this.ControlField);
            totalBytes.AddRange(XBitConverter.GetBytes(this.TargetAddress, true));
            totalBytes.AddRange(XBitConverter.GetBytes(this.SourceAddress, true));
            totalBytes.AddRange(XBitConverter.GetBytes(this.FunctionCode, true));
            totalBytes.Add(this.SerialNumber);
            totalBytes.AddRange(XBitConverter.GetBytes(this.TelegramLength, true));
            // The head CRC-8 covers bytes 0 to 10, everything before its own byte.
            this.HeadVerification = (byte)CRC8.DEFAULT.CheckSum(totalBytes, 0, totalBytes.Count);
            totalBytes.Add(this.HeadVerification);  //移到校验后，校验不包含帧头校验
            if (this.Block != null && this.Block.Length > 0)
            {
                totalBytes.AddRange(this.Block);
            }
            // The CRC-16 covers the head, the head CRC and the block, everything except its own
            // two bytes.
            this.TelegramVerification = (ushort)CRC16.CCITT_FALSE.CheckSum(totalBytes, 0, totalBytes.Count);
        }
        
        /// <summary>
        /// 创建响应电文
        /// </summary>
        /// <param name="controlField"></param>
        /// <param name="targetAddress"></param>
        /// <param name="sourceAddress"></param>
        /// <param name="functionCode"></param>
        /// <param name="serialNumber"></param>
        /// <param name="responseCode"></param>
        /// <param name="responseData"></param>
        public CppiV3Telegram(byte controlField, ushort targetAddress, ushort sourceAddress, ushort functionCode, byte serialNumber, byte responseCode, byte[] responseData) :
            this(controlField, targetAddress, sourceAddress, functionCode, serialNumber, GetResponseBlock(responseCode, responseData))
        { }

        /// <summary>
        /// Builds a frame from parsed bytes. For statuses counted as invalid it returns at once,
        /// leaving every field zero and Block null. Otherwise telegramArr must begin at the 0x55
        /// marker and hold the whole frame.
        /// </summary>
        private CppiV3Telegram(CppiV3TelegramStatus status, byte[] telegramArr)
        {
            this.TelegramStatus = status;
            if (this.IsInvalidTelegram())
            {
                return;
            }
            this.ControlField = telegramArr[TELEGRAM_CONTROL_FIELD_INDEX];    //+1
            this.TargetAddress = XBitConverter.ToUInt16(telegramArr, TELEGRAM_TARGET_ADDRESS_INDEX, true);  //+2
            this.SourceAddress = XBitConverter.ToUInt16(telegramArr, TELEGRAM_SOURCE_ADDRESS_INDEX, true);  //+2
            this.FunctionCode = XBitConverter.ToUInt16(telegramArr, TELEGRAM_FUNCTION_CODE_INDEX, true);   //+2
            this.SerialNumber = telegramArr[TELEGRAM_SERIAL_NUMBER_INDEX]; //+1
            this.TelegramLength = XBitConverter.ToUInt16(telegramArr, TELEGRAM_LENGTH_INDEX, true);          //+2
            this.HeadVerification = telegramArr[TELEGRAM_HEAD_VERIFICATION_INDEX];                           //+1
            // The block is whatever lies between the 12-byte head and the final CRC; a length of
            // 14 means there is no block.
            if (this.TelegramLength > TELEGRAM_LENGTH_WITHOUT_BLOCK)
            {
                int blockLength = this.TelegramLength - TELEGRAM_LENGTH_WITHOUT_BLOCK;
                this.Block = new byte[blockLength];
                Array.Copy(telegramArr, TELEGRAM_BLOCK_INDEX, this.Block, 0, blockLength);
            }
            else
            {
                this.Block = new byte[0];
            }
            // The CRC is read from the last two bytes of the frame, located by the length field.
            this.TelegramVerification = XBitConverter.ToUInt16(telegramArr, this.TelegramLength - TELEGRAM_VERIFICATION_LENGTH, true);  //+2
        }

        /// <summary>
        /// 获取响应电文块，提供外层使用
        /// </summary>
        /// <remarks>response Block = responseStatus + responseData</remarks>
        /// <param name="responseCode"></param>
        /// <param name="responseData"></param>
        /// <returns></returns>
        private static byte[] GetResponseBlock(byte responseCode, byte[] responseData)
        {
            // Response block layout is the response code, then the payload; for example, code 0x00
            // with {0x12, 0x34} gives {0x00, 0x12, 0x34}.
            List<byte> ret = new List<byte>();
            ret.Add(responseCode);
            if (responseData != null && responseData.Length > 0)
            {
                ret.AddRange(responseData);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Runs Check and copies out the frame it measured. When no full frame was measured,
        /// dataCount is 0 and the instance gets a null array. beginIndex and dataCount are passed
        /// back so the caller can resume scanning at their sum.
        /// </summary>
        public static CppiV3Telegram Parse(byte[] inBytes, int offset, out int beginIndex, out int dataCount)
        {
            CppiV3TelegramStatus status = Check(inBytes, offset, out beginIndex, out dataCount);
            byte[] bytes = null;
            if (dataCount > 0)
            {
                bytes = new byte[dataCount];
                Array.Copy(inBytes, beginIndex, bytes, 0, dataCount);
            }
            return new CppiV3Telegram(status, bytes);
        }

        /// <summary>
        /// Scans from offset for the 0x55 marker and validates the frame found there. beginIndex
        /// ends at that marker, or at inBytes.Length when there is none. dataCount is set to the
        /// frame length only once the whole frame has arrived, including when the final CRC then
        /// fails.
        /// </summary>
        public static CppiV3TelegramStatus Check(byte[] inBytes, int offset, out int beginIndex, out int dataCount)
        {
            beginIndex = offset;
            dataCount = 0;
            if (inBytes == null)
            {
                return CppiV3TelegramStatus.NotFoundHeader;
            }
            // An offset at or past the end leaves nothing to scan.
            if (inBytes.Length < offset + 1)
            {
                return CppiV3TelegramStatus.NotFoundHeader;
            }
            bool find = false;
            for (beginIndex = offset; beginIndex < inBytes.Length; beginIndex++)
            {
                if (inBytes[beginIndex] == HEADER)
                {
                    find = true;
                    break;
                }
            }

            if (!find)
            {
                return CppiV3TelegramStatus.NotFoundHeader;
            }
            // Fewer than 12 bytes follow the marker, so the head CRC cannot be checked yet and the
            // caller must wait for more data.
            if (inBytes.Length < beginIndex + TELEGRAM_HEAD_LENGTH)
            {
                return CppiV3TelegramStatus.NotEnoughLength_Head;  //长度不够，还不足以计算校验
            }
            byte actualVerification = inBytes[beginIndex + TELEGRAM_HEAD_VERIFICATION_INDEX];  //帧头校验
            byte computedVerification = (byte)CRC8.DEFAULT.CheckSum(inBytes, beginIndex, TELEGRAM_HEAD_LENGTH_WITHOUT_VERIFICATION);  //不要算帧头校验
            // A 0x55 whose head CRC fails is treated as an ordinary data byte, and the scan
            // restarts one byte later. With a stray 0x55 at index 3 and a real frame at index 7,
            // the check at 3 fails and the recursive call finds the frame at 7.
            if (computedVerification != actualVerification)
            {
                offset = beginIndex + 1;
                return Check(inBytes, offset, out beginIndex, out dataCount);
            }

            ushort telegramLength = XBitConverter.ToUInt16(inBytes, beginIndex + TELEGRAM_LENGTH_INDEX, true);  //电文总长度
            // A length below 14 cannot hold the head and the final CRC, so the frame is rejected;
            // beginIndex stays on this marker and dataCount stays 0.
            if (telegramLength < TELEGRAM_LENGTH_WITHOUT_BLOCK) //总长度也包括帧头+帧头校验 + 电文校验
            {
                return CppiV3TelegramStatus.InvalidTelegram;
            }
            // The head is valid, but the block and final CRC have not all arrived yet.
            if (inBytes.Length < beginIndex + telegramLength)
            {
                return CppiV3TelegramStatus.NotEnoughLength_Telegram;
            }

            dataCount = telegramLength;
            int actualTelegramVerification = XBitConverter.ToUInt16(inBytes, beginIndex + telegramLength - TELEGRAM_VERIFICATION_LENGTH, true);  //电文校验
            // The CRC-16 runs over telegramLength - 2 bytes from the marker; for a 14-byte frame
            // that is bytes 0 to 11.
            int computedTelegramVerification = (ushort)CRC16.CCITT_FALSE.CheckSum(inBytes, beginIndex, telegramLength - TELEGRAM_VERIFICATION_LENGTH);    //电文校验
            if (computedTelegramVerification != actualTelegramVerification)
            {
                return CppiV3TelegramStatus.WrongTelegramVerification;
            }
            return CppiV3TelegramStatus.OK;
        }

        public bool IsInvalidTelegram()
        {
            // Relies on the declaration order of CppiV3TelegramStatus: every status whose value is
            // at or below NotADeviceRepsonse counts as invalid, so reordering that enum changes
            // this test.
            return this.TelegramStatus <= CppiV3TelegramStatus.NotADeviceRepsonse;
        }

        public bool IsOK()
        {
            return this.TelegramStatus == CppiV3TelegramStatus.OK;
        }

        public bool IsResponseTelegram()
        {
            //BIT0为响应标志,0-响应帧,1-请求帧
            return ((this.ControlField & 0x01) == 0);
        }

        public bool IsResponseSuccess()
        {
            // True only for a response frame with a non-empty block whose first byte is 0x00.
            return (this.ResponseCode == RESPONSE_SUCCESS_CODE);
        }
    }

}
