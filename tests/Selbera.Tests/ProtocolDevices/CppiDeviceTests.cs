/*
 * Tests the three CPPI clients (the V1 base device, V2 and V3) against a CppiInstrument stub on
 * loopback. The stub keeps a map from command code to byte payload. Reads fetch from this map and
 * writes replace entries in it, so each test can check both sides. Setting CorruptReplies and
 * CorruptAt spoils a byte of a reply, and DropRequests swallows requests. This lets the tests map
 * each framing fault to its error code and show that RetryCount 1 recovers one lost reply. A
 * response's Content.Count is 2 when the exchange was tried twice.
 */
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Common.Device.BaseDevicePlus;
using Selbera.Comm.Devices;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.ProtocolDevices
{
    public class CppiDeviceTests
    {
        /// <summary>
        /// Reads a big-endian 16-bit value, so { 0x12, 0x34 } gives 0x1234. Any payload other than
        /// two bytes yields false and 0.
        /// </summary>
        private static bool ToUInt16(byte[] data, out ushort value)
        {
            value = data.Length == 2 ? (ushort)(data[0] << 8 | data[1]) : (ushort)0;
            return data.Length == 2;
        }

        /// <summary>
        /// Passes the raw payload through unchanged, for tests that compare bytes.
        /// </summary>
        private static bool Bytes(byte[] data, out byte[] value)
        {
            value = data;
            return true;
        }

        [Fact]
        public void CppiV1ReadsWritesAndReportsDeviceErrors()
        {
            // The stub and the client share address 5.
            var instrument = new CppiInstrument { Address = 5 };
            instrument.Codes[0x0102] = new byte[] { 0x12, 0x34 };
            using var host = new TcpInstrumentHost(instrument);
            var device = new CPPIBaseDevice(IPAddress.Loopback, host.Port) { Address = 5, RetryCount = 1, RetryTimeSpan = 10 };

            var read = device.OnExecute<ushort>(ToUInt16, 0x0102);
            Assert.True(read.IsCorrect);
            Assert.Equal(0x1234, read.Result);
            // The write sends 0xAB 0xCD to code 0x0102, replacing the 0x12 0x34 stored there.
            Assert.True(device.OnExecute(0x0102, 0xAB, 0xCD).IsCorrect);
            Assert.Equal(new byte[] { 0xAB, 0xCD }, instrument.Codes[0x0102]);

            // A code the device does not hold: its error number, after every attempt.
            var error = device.OnExecute(0x0200);
            Assert.Equal("1", error.ErrorCode.Code);
            // With RetryCount 1 the device error is met on both attempts, so Content holds two
            // entries.
            Assert.Equal(2, error.Content.Count);
            device.Close();
        }

        [Fact]
        public void CppiV1BadFramesFailAndLostRepliesAreRetried()
        {
            var instrument = new CppiInstrument();
            instrument.Codes[0x0001] = new byte[] { 0x07 };
            using var host = new TcpInstrumentHost(instrument);
            var device = new CPPIBaseDevice(IPAddress.Loopback, host.Port) { RetryTimeSpan = 10, Policy = new iPolicy(300, 50, 1) };

            instrument.CorruptReplies = 1;
            instrument.CorruptAt = -5; // the CRC's low byte
            // Spoiling the CRC byte ends as Fault2012.
            Assert.Equal(iErrorCode.Fault2012, device.OnExecute(0x0001).ErrorCode);
            instrument.CorruptReplies = 1;
            instrument.CorruptAt = 0; // the first start marker
            // Spoiling the start marker ends as Fault2011.
            Assert.Equal(iErrorCode.Fault2011, device.OnExecute(0x0001).ErrorCode);

            // With one retry, the one dropped request is answered on the second attempt, so the
            // result is correct and Content holds two entries.
            device.RetryCount = 1;
            instrument.DropRequests = 1;
            var retried = device.OnExecute(0x0001);
            Assert.True(retried.IsCorrect);
            Assert.Equal(2, retried.Content.Count);
            device.Close();
        }

        [Fact]
        public void CppiV2StandardAndExtendedFramesReadAndWrite()
        {
            var instrument = new CppiInstrument();
            // Code 0x21 fits a standard frame. 0x1234 needs the extended command.
            instrument.Codes[0x21] = new byte[] { 0x05 };
            instrument.Codes[0x1234] = new byte[] { 0x01, 0x02, 0x03 };
            using var host = new TcpInstrumentHost(instrument);
            var device = new CPPIV2BaseDevice(IPAddress.Loopback, host.Port) { RetryTimeSpan = 10 };

            Assert.Equal(new byte[] { 0x05 }, device.OnExecute<byte[]>(Bytes, (byte)0x21).Result);
            // A standard write replaces the single byte stored under 0x21.
            Assert.True(device.OnExecute((byte)0x21, 0x06).IsCorrect);
            Assert.Equal(new byte[] { 0x06 }, instrument.Codes[0x21]);

            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, device.OnExecuteExpandedCommand<byte[]>(Bytes, (ushort)0x1234).Result);
            // The extended write stores one byte, 0x09, under 0x1234, replacing the three bytes
            // held there.
            Assert.True(device.OnExecuteExpandedCommand(0x1234, 0x09).IsCorrect);
            Assert.Equal(new byte[] { 0x09 }, instrument.Codes[0x1234]);
            device.Close();
        }

        [Fact]
        public void CppiV2DeviceErrorsBadCrcAndLostReplies()
        {
            var instrument = new CppiInstrument();
            instrument.Codes[0x21] = new byte[] { 0x05 };
            using var host = new TcpInstrumentHost(instrument);
            var device = new CPPIV2BaseDevice(IPAddress.Loopback, host.Port) { RetryTimeSpan = 10, Policy = new iPolicy(300, 50, 1) };

            // A code the stub does not hold gives Fault6000 on both the standard and the extended
            // path.
            Assert.Equal(iErrorCode.Fault6000, device.OnExecute((byte)0x22).ErrorCode);
            Assert.Equal(iErrorCode.Fault6000, device.OnExecuteExpandedCommand(0x2222).ErrorCode);
            // CorruptAt is left at its starting value here, and the spoilt standard reply ends as
            // Fault2011.
            instrument.CorruptReplies = 1; // the CRC8 of a standard frame
            Assert.Equal(iErrorCode.Fault2011, device.OnExecute((byte)0x21).ErrorCode);
            instrument.CorruptReplies = 1;
            instrument.CorruptAt = -2; // the CRC16 of an extended frame
            // An extended read of code 0x21 with its CRC16 spoilt also ends as Fault2011.
            Assert.Equal(iErrorCode.Fault2011, device.OnExecuteExpandedCommand(0x21).ErrorCode);

            device.RetryCount = 1;
            instrument.DropRequests = 1;
            var retried = device.OnExecute((byte)0x21);
            Assert.True(retried.IsCorrect);
            Assert.Equal(2, retried.Content.Count);
            device.Close();
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void CppiV3ReadsWritesAndResets(int version)
        {
            var instrument = new CppiInstrument { V3Version = version };
            instrument.Codes[0x0203] = Encoding.ASCII.GetBytes("DPS 1.0");
            using var host = new TcpInstrumentHost(instrument);
            var device = new CPPIV3BaseDevice(IPAddress.Loopback, host.Port) { CPPIVersion = version, RetryTimeSpan = 10 };

            // This OnExecute overload returns the payload as a string.
            Assert.Equal("DPS 1.0", device.OnExecute(0x0203).Result);
            Assert.True(device.OnExecute(0x0204, "SN123").IsCorrect);
            Assert.Equal("SN123", Encoding.ASCII.GetString(instrument.Codes[0x0204]));
            // "SN123" is accepted, while a 17-character value is refused as Fault4000.
            Assert.Equal(iErrorCode.Fault4000, device.OnExecute(0x0204, new string('X', 17)).ErrorCode);

            // RST empties the stub's code table.
            device.RST();
            Assert.Empty(instrument.Codes);
            device.Close();
        }

        [Fact]
        public void CppiV3DeviceStatusBadHeaderAndLostReplies()
        {
            var instrument = new CppiInstrument();
            instrument.Codes[0x0203] = new byte[] { 0x01 };
            using var host = new TcpInstrumentHost(instrument);
            var device = new CPPIV3BaseDevice(IPAddress.Loopback, host.Port) { RetryTimeSpan = 10, Policy = new iPolicy(300, 50, 1) };

            // A code the stub does not hold comes back as Fault3002 on V3.
            Assert.Equal(iErrorCode.Fault3002, device.OnExecute(0x0300).ErrorCode);
            instrument.CorruptReplies = 1;
            instrument.CorruptAt = 0;
            // Spoiling the first reply byte ends as Fault2002.
            Assert.Equal(iErrorCode.Fault2002, device.OnExecute(0x0203).ErrorCode);

            device.RetryCount = 1;
            instrument.DropRequests = 1;
            // The generic overload with Bytes returns the raw payload after the retried exchange.
            var retried = device.OnExecute<byte[]>(Bytes, 0x0203);
            Assert.Equal(new byte[] { 0x01 }, retried.Result);
            Assert.Equal(2, retried.Content.Count);
            device.Close();
        }
    }
}
