/*
 * Builds HART slave replies by hand and feeds them to HartParser and HartFrame. It checks polling
 * and process-variable reads, finding frames after noise, expansion bytes, rejection of bad
 * checksums and mismatched commands, and status decoding. It also checks the HART unit tables,
 * packed ASCII and the response-code messages. The identity parsed from a polling reply is what
 * each HartParser for later long-frame requests is built from.
 */
using Selbera.Comm.HartProtocal;
using Selbera.Comm.HartProtocal.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Xunit;

namespace Selbera.Tests.Hart
{
    public class HartTests
    {
        /// <summary>
        /// This is the long address the polling reply below yields: 0x26 and 0x06 from the identity
        /// bytes, then the three device ID bytes.
        /// </summary>
        private static readonly byte[] Unique = { 0x26, 0x06, 0x01, 0x02, 0x03 };

        // A slave reply: preambles, delimiter (0x06 short / 0x86 long), address, command, byte
        // count, two status bytes, data, and the XOR of everything after the preambles.
        private static byte[] Reply(byte[] address, byte command, byte[] data, byte status0 = 0)
        {
            var frame = new List<byte> { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, (byte)(address.Length == 5 ? 0x86 : 0x06) };
            frame.AddRange(address);
            frame.AddRange(new byte[] { command, (byte)(data.Length + 2), status0, 0x00 });
            frame.AddRange(data);
            // The checksum XORs every byte from the delimiter onwards, skipping the five
            // preambles.
            frame.Add(frame.Skip(5).Aggregate((byte)0, (x, b) => (byte)(x ^ b)));
            return frame.ToArray();
        }

        /// <summary>
        /// BitConverter gives little-endian bytes on the usual hosts, and reversing them puts the
        /// most significant byte first, as the frames carry floats.
        /// </summary>
        private static byte[] Float(float f) => BitConverter.GetBytes(f).Reverse().ToArray();

        [Fact]
        public void PollsADeviceAndReadsItsProcessVariables()
        {
            // Polling address 0 uses a short frame: delimiter 0x02, address 0, command 0, byte
            // count 0, and checksum 0x02, the XOR of those four bytes.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x02, 0x00, 0x00, 0x00, 0x02 }, HartParser.CreateRequestBytesForPolling(0));
            byte[] identity = { 254, 0x26, 0x06, 5, 5, 3, 2, 0x2A, 0, 0x01, 0x02, 0x03 };
            HartIdentifier id = HartParser.ParseResponseFrameForPolling(Reply(new byte[] { 0x80 }, 0, identity), 0);
            Assert.Equal(("Rosemount", 0x010203u, HartRev.H5, 5), (id.ManufacturerName, id.Device_ID, id.Universal_Revision, id.Hardware_Revision));
            Assert.Equal(Unique, id.UniqueAddress);

            var parser = new HartParser(id);
            byte[] request = parser.CreateRequestBytesForReadingProcess();
            // A long-frame command 3 request with no data; its checksum 0xA1 is the XOR of 0x82,
            // the five address bytes, 3 and 0.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x82, 0x26, 0x06, 0x01, 0x02, 0x03, 3, 0, 0xA1 }, request);

            // The data is the current, then a unit code and a float for each of PV, SV, TV and QV;
            // 7 and 32 are the codes that parse to bar and °C.
            byte[] data = Float(12f).Concat(new byte[] { 7 }).Concat(Float(1.5f)).Concat(new byte[] { 32 }).Concat(Float(21.5f))
                .Concat(new byte[] { 250 }).Concat(Float(float.NaN)).Concat(new byte[] { 250 }).Concat(Float(float.NaN)).ToArray();
            Assert.True(parser.ParseResponseFrameForReadingProcess(Reply(Unique, 3, data), 0, out ProcessVar pv));
            Assert.Equal((12f, 1.5f, 21.5f), (pv.Current, pv.PV, pv.SV));
            Assert.Equal((PressureUnit.bar, TemperatureUnit.C, 0), (Unit.Parse(pv.PVUnitId), Unit.Parse(pv.SVUnitId), pv.TVUnitId));
        }

        [Fact]
        public void FramesAreFoundAfterNoiseAndRejectedWhenDamagedOrForAnotherCommand()
        {
            var parser = new HartParser(HartParser.ParseResponseFrameForPolling(Reply(new byte[] { 0x80 }, 0, new byte[] { 254, 0x26, 0x06, 5, 5, 3, 2, 0x2A, 0, 1, 2, 3 }), 0));
            // Two noise bytes come before the frame, and the parser still finds it.
            byte[] reply = new byte[] { 0x00, 0x12 }.Concat(Reply(Unique, 1, new byte[] { 12 }.Concat(Float(2.5f)).ToArray())).ToArray();
            Assert.True(parser.ParseResponseFrameForReadingPV(reply, 0, out float value, out _));
            Assert.Equal(2.5f, value);

            // A delimiter may declare expansion bytes (bits 5 and 6), which follow the address.
            var expanded = new List<byte> { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xA6 };
            // The 0x00 after the address is the expansion byte declared by 0xA6, and the byte
            // count 7 covers two status bytes and five data bytes.
            expanded.AddRange(Unique.Concat(new byte[] { 0x00, 1, 7, 0, 0, 12 }).Concat(Float(3.5f)));
            expanded.Add(expanded.Skip(5).Aggregate((byte)0, (x, b) => (byte)(x ^ b)));
            Assert.True(parser.ParseResponseFrameForReadingPV(expanded.ToArray(), 0, out value, out _));
            Assert.Equal(3.5f, value);

            // Flipping the last data byte breaks the checksum.
            reply[^2] ^= 0x01;
            Assert.False(parser.ParseResponseFrameForReadingPV(reply, 0, out value, out _));
            // A valid command 1 reply is refused by the parser for a different command.
            Assert.False(parser.ParseResponseFrameForReadingOutputInfo(Reply(Unique, 1, new byte[16]), 0, out _));

            // The first status byte is a response code, or, with its top bit set, communication flags.
            HartFrame busy = HartFrame.Parse(Reply(Unique, 1, new byte[0], 32), 0);
            HartFrame parity = HartFrame.Parse(Reply(Unique, 1, new byte[0], 0xC0), 0);
            // 32 has no top bit set, so it is a response code; 0xC0 sets the top bit, giving
            // communication flags and a response code of 0.
            Assert.Equal((false, (byte)32, true, (byte)0), (busy.IsCommStatus, busy.ResponseCode, parity.IsCommStatus, parity.ResponseCode));
        }

        [Fact]
        public void HartUnitsConvertWithinTheirKind()
        {
            HPressureUnit bar = HGenericUnit<HPressureUnit>.GetUnitByCode(7);
            Assert.Equal(150, HGenericUnit<HPressureUnit>.Convert(1.5, bar, HGenericUnit<HPressureUnit>.GetUnitByName("kPa")), 9);
            HTemperatureUnit celsius = HGenericUnit<HTemperatureUnit>.GetUnitByCode(32);
            Assert.Equal(212, HGenericUnit<HTemperatureUnit>.Convert(100, celsius, HGenericUnit<HTemperatureUnit>.GetUnitByCode(33)), 9);
            Assert.True(double.IsNaN(bar.Convert(1, celsius)));
            // Code 32 is a temperature unit, so the pressure table has no entry for it.
            Assert.Null(HGenericUnit<HPressureUnit>.GetUnitByCode(32));
        }

        [Fact]
        public void PackedAsciiHoldsFourCharactersInThreeBytes()
        {
            // Lowercase letters are upper-cased and the tag is padded with spaces to 8 characters,
            // and 8 six-bit characters fill the 6 bytes.
            byte[] tag = PackedASCII.Encode("pt-101", 8);
            Assert.Equal(new byte[] { 0x41, 0x4B, 0x71, 0xC3, 0x18, 0x20 }, tag);
            Assert.Equal("PT-101  ", System.Text.Encoding.ASCII.GetString(PackedASCII.Decode(tag, 0, 6)));
            // A short tail is decoded character by character as the full groups are.
            Assert.StartsWith("AB", System.Text.Encoding.ASCII.GetString(PackedASCII.Decode(PackedASCII.Encode("AB", 4), 0, 2)));
            Assert.Null(PackedASCII.Decode(new byte[25], 0, 25));
        }

        [Fact]
        public void ResponseCodesAreClassifiedAndExplainedPerCommand()
        {
            Assert.Equal(new KeyValuePair<string, string>("RC_9_1", "Applied Process Too High"), HCommandResponseCodes.GetCommandResponseCodeMessage(36, 9));
            Assert.Equal("RC_Undefined", HCommandResponseCodes.GetCommandResponseCodeMessage(1, 9).Key);
            Assert.Equal("RC_Undefined", HCommandResponseCodes.GetCommandResponseCodeMessage(1, 200).Key);

            Assert.True(new HartCommandError(35, 14).IsWarning);
            // Whether a code counts as a warning depends on the command: 14 is a warning for
            // command 35, but 9 is not.
            Assert.False(new HartCommandError(35, 9).IsWarning);
            Assert.Equal("Span Too Small", HartError.GetErrorMessage(new HartCommandError(35, 14)).Value);
            Assert.Equal("Error_Communication", HartError.GetErrorMessage(new HartCommunicationError(1, 0x82)).Key);
            Assert.Equal(string.Empty, HartError.GetErrorMessage(HartError.NoError).Key);
        }
    }
}
