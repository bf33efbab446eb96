/*
 * Parses a raw reply buffer into address, control, code, data block and checksum, and records in
 * Response how the parse went. Two framings are recognised. The long frame starts with AA BB CC
 * DD, ends with DD CC BB AA, carries a two-byte code and is checked with CRC16-CCITT. The short
 * frame starts with CC DD, carries a one-byte code and a one-byte length, and is checked with
 * CRC8. The fields are set only by the byte-array constructor and are read-only afterwards.
 */
using System;
using System.Linq;

namespace Selbera.Comm.Commander.CPPI
{
    public class CDatagram
    {
        private byte address = 0x00;
        public byte Address
        {
            get
            {
                return address;
            }
        }

        private byte control = 0x00;
        public byte Control
        {
            get
            {
                return control;
            }
        }

        private ushort code = 0x00;
        public ushort Code
        {
            get
            {
                // The top bit of the raw code is the error flag, so it is masked off here; for
                // example, a raw 0x8012 reads as 0x0012.
                return (ushort)(code & 0x7FFF);
            }
        }

        public ushort DataLength
        {
            get
            {
                return block == null ? (ushort)0 : (ushort)block.Length;
            }
        }

        private byte[] block = new byte[0];
        public byte[] Block
        {
            get
            {
                return block;
            }
        }

        private ushort crc = 0;
        public ushort CRC
        {
            get
            {
                return crc;
            }
        }

        /// <summary>
        /// The parameterless constructor and a null buffer both leave this at InvalidTelegram.
        /// </summary>
        private CResponse response = CResponse.InvalidTelegram;
        public CResponse Response
        {
            get
            {
                return response;
            }
        }

        /// <summary>
        /// Holds the caller's buffer array itself, because the constructor assigns the reference.
        /// </summary>
        private byte[] metaData = new byte[0];
        public byte[] MetaData
        {
            get
            {
                return metaData;
            }
        }

        public int ErrorCode
        {
            get
            {
                // For an error reply, the first two data bytes form a big-endian error number; for
                // example, a block starting 0x01 0x02 gives 0x0102 = 258. Any other case gives 0.
                if (Response == CResponse.CError && DataLength >= 2)
                {
                    return (Block[0] << 8) | (Block[1]);
                }

                return 0;
            }
        }

        public CDatagram()
        {

        }

        public CDatagram(byte[] buffer)
        {
            if (buffer != null)
            {
                metaData = buffer;

                // 格式4
                if (buffer.Length >= 16 &&
                    buffer[0] == 0xAA &&
                    buffer[1] == 0xBB &&
                    buffer[2] == 0xCC &&
                    buffer[3] == 0xDD &&
                    buffer[buffer.Length - 1] == 0xAA &&
                    buffer[buffer.Length - 2] == 0xBB &&
                    buffer[buffer.Length - 3] == 0xCC &&
                    buffer[buffer.Length - 4] == 0xDD)
                {
                    // The checked span runs from just after the 4-byte head up to the two CRC
                    // bytes and the 4-byte tail, so its length is buffer length minus 10. A
                    // 16-byte frame with no data gives 6 bytes here: address, control, two code
                    // bytes and two length bytes.
                    byte[] dd = new byte[buffer.Length - 10];
                    Array.Copy(buffer, 4, dd, 0, dd.Length);

                    ushort sum = (ushort)new CRCEntity(CRCCoding.CRC16CCITT).Sum(dd);
                    // The received CRC is stored big-endian just before the tail, at length-6 and
                    // length-5.
                    if (sum == (buffer[buffer.Length - 6] << 8 | buffer[buffer.Length - 5]))
                    {
                        this.address = buffer[4];
                        this.control = buffer[5];
                        this.code = (ushort)(buffer[6] << 8 | buffer[7]);

                        // The block size is total length minus 16 (10 header bytes, 2 CRC bytes, 4
                        // tail bytes), not the length field in bytes 8 and 9.
                        this.block = new byte[buffer.Length - 16];
                        Array.Copy(buffer, 10, this.block, 0, this.block.Length);

                        this.crc = sum;

                        // Bit 7 of the code's high byte decides between an OK reply and an error
                        // reply.
                        if ((buffer[6] >> 7) == 0)
                        {
                            this.response = CResponse.OK;
                        }
                        else
                        {
                            this.response = CResponse.CError;
                        }
                    }
                    else
                    {
                        this.response = CResponse.CRCError;
                    }
                }
                else if (buffer.Length >= 7 &&
                    buffer[0] == 0xCC &&
                    buffer[1] == 0xDD &&
                    buffer[5] <= buffer.Length - 7)
                {
                    // Byte 5 is the data length, and the match condition only requires it to fit
                    // before the final CRC byte; a 10-byte buffer allows up to 3 data bytes. The
                    // checked span runs from offset 2 up to, but not including, that last byte.
                    byte[] dd = new byte[buffer.Length - 3];
                    Array.Copy(buffer, 2, dd, 0, dd.Length);

                    ushort sum = (ushort)new CRCEntity(CRCCoding.CRC8).Sum(dd);
                    if (sum == buffer[buffer.Length - 1])
                    {
                        this.address = buffer[2];                        
                        this.control = buffer[3];
                        this.code = buffer[4];

                        // Only buffer[5] bytes become the block; any bytes between the block and
                        // the CRC are dropped but were still included in the checksum.
                        this.block = new byte[buffer[5]];
                        Array.Copy(buffer, 6, this.block, 0, this.block.Length);

                        this.crc = sum;
                    }
                    else
                    {
                        this.response = CResponse.CRCError;
                    }
                }
                else
                {
                    // Reached when neither the long-frame markers nor the short-frame header
                    // match.
                    this.response = CResponse.InvalidTelegram;
                }
            }
        }
    }
}
