/*
 * Checks how the command classes build their frames and what CRCEntity computes, with CDatagram
 * parsing the CPPI frames back.
 */
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Commander.CPPI;
using Xunit;

namespace Selbera.Tests.Comm
{
    public class FrameTests
    {
        /// <summary>
        /// The nine ASCII digits are the usual CRC check input.
        /// </summary>
        private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void TextFramesCarryTheirPostfix()
        {
            Assert.Equal("DVNO\r\n", new iTextCommand("DVNO", new[] { '\r', '\n' }, Encoding.ASCII).GetCommandString());
            // The commands are joined with ";:" and the postfix follows the last one.
            Assert.Equal("A;:B?\n", new iSCPICommand(new[] { '\n' }, Encoding.ASCII, "A", "B?").GetCommandString());
            Assert.Equal(new byte[] { 1, 2 }, new iBinaryCommand(new byte[] { 1, 2 }).GetCommandBytes());
        }

        [Fact]
        public void ConSTFrameWritesTheShortMarkWhateverNameTheCallerUses()
        {
            // new char[1] holds a single '\0', which becomes the postfix, and the address is
            // zero-padded to three digits.
            Assert.Equal("255:R:OVER\0", new iConSTCommand(255, RWMark.Read, "OVER", new char[1], Encoding.ASCII).GetCommandString());
            // RWMark.SET is written as W.
            Assert.Equal("005:W:OCODE:A1:2\0", new iConSTCommand(5, RWMark.SET, "OCODE", new char[1], Encoding.ASCII, "A1", "2").GetCommandString());
        }

        [Fact]
        public void CrcAlgorithmsGiveTheirCheckValues()
        {
            Assert.Equal(0xF4u, new CRCEntity(CRCCoding.CRC8).Sum(Check));
            Assert.Equal(0x29B1u, new CRCEntity(CRCCoding.CRC16CCITT).Sum(Check));
            Assert.Equal(0x4B37u, new CRCEntity(CRCCoding.CRC16).Sum(Check));
            Assert.Equal(0xCBF43926u, new CRCEntity(CRCCoding.CRC32).Sum(Check));
            // The checkers' names stand for the builders' algorithms.
            Assert.Equal(new CRCEntity(CRCCoding.CRC8).Sum(Check), new CRCEntity(CRCCoding.CCITT).Sum(Check));
            Assert.Equal(new CRCEntity(CRCCoding.CRC16CCITT).Sum(Check), new CRCEntity(CRCCoding.RESET).Sum(Check));
        }

        [Fact]
        public void CppiFrameAndItsReplyParse()
        {
            byte[] frame = iCPPICommand.CreateTelegram(0x01, 0x02, 0x0102, new byte[] { 9, 8, 7 });
            // The frame is header AA BB CC DD, then the two one-byte arguments, the code 0x0102
            // high byte first, the data length 3 as two bytes, and the data.
            Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC, 0xDD, 1, 2, 1, 2, 0, 3, 9, 8, 7 }, frame[..13]);
            ushort crc = (ushort)new CRCEntity(CRCCoding.CRC16CCITT).Sum(frame[4..13]);
            // A CRC16CCITT over bytes 4 to 12 follows, high byte first, then the header reversed,
            // for 19 bytes in all.
            Assert.Equal(new byte[] { (byte)(crc >> 8), (byte)crc, 0xDD, 0xCC, 0xBB, 0xAA }, frame[13..]);

            var reply = new CDatagram(frame);
            Assert.Equal(CResponse.OK, reply.Response);
            Assert.Equal(0x0102, reply.Code);
            Assert.Equal(new byte[] { 9, 8, 7 }, reply.Block);

            // A code of 0x8102 parses as a command error, and the data bytes 10 01 are read as
            // error code 0x1001.
            var error = new CDatagram(iCPPICommand.CreateTelegram(1, 2, 0x8102, new byte[] { 0x10, 0x01 }));
            Assert.Equal(CResponse.CError, error.Response);
            Assert.Equal(0x1001, error.ErrorCode);

            // Byte 11 is the data byte 8, and flipping it leaves the old CRC, so the reply parses
            // as a CRC error.
            frame[11] ^= 0xFF;
            Assert.Equal(CResponse.CRCError, new CDatagram(frame).Response);
        }

        [Fact]
        public void CppiV2FramesCAndD()
        {
            byte[] c = iCPPIV2Command.CreateTelegram(0x01, 0x00, 0x21, new byte[] { 5 });
            // With a second argument of 0, the code and length take one byte each, and a CRC8 over
            // bytes 2 to 6 ends the frame.
            Assert.Equal(new byte[] { 0xCC, 0xDD, 1, 0, 0x21, 1, 5, (byte)new CRCEntity(CRCCoding.CRC8).Sum(c[2..7]) }, c);
            var reply = new CDatagram(c);
            Assert.Equal(0x21, reply.Code);
            Assert.Equal(new byte[] { 5 }, reply.Block);

            byte[] d = iCPPIV2Command.CreateTelegram(0x01, 0x01, 0x0221, new byte[] { 5 });
            ushort crc = (ushort)new CRCEntity(CRCCoding.CRC16CCITT).Sum(d[2..9]);
            // With a second argument of 1, the code 0x0221 and the length take two bytes each,
            // high byte first, and a CRC16CCITT over bytes 2 to 8 follows.
            Assert.Equal(new byte[] { 0xCC, 0xDD, 1, 1, 2, 0x21, 0, 1, 5, (byte)(crc >> 8), (byte)crc }, d);
        }
    }
}
