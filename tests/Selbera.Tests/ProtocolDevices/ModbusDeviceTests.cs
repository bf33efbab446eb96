/*
 * Tests ModbusBaseDevice against a ModbusInstrument stub over loopback, using TCP framing and then
 * RTU and ASCII through FramedModbusDevice. The stub keeps registers, coils and inputs, so writes
 * can be checked in its tables and read back through the device. Setting CorruptReplies makes the
 * stub spoil a reply, which lets the tests check the CRC and LRC failures.
 */
using System.Linq;
using System.Net;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ModBus;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.ProtocolDevices
{
    public class ModbusDeviceTests
    {
        /// <summary>RTU or ASCII framing over a TCP link, as a subclass sets it.</summary>
        private class FramedModbusDevice : ModbusBaseDevice
        {
            public FramedModbusDevice(int port, ModBusType framing) : base(IPAddress.Loopback, port)
            {
                // The framing is set after the base constructor has run.
                ModBusType = framing;
            }
        }

        [Fact]
        public void ModbusTcpReadsAndWritesCoilsAndRegisters()
        {
            var server = new ModbusInstrument();
            server.Inputs[3] = true;
            using var host = new TcpInstrumentHost(server);
            var device = new ModbusBaseDevice(IPAddress.Loopback, host.Port);

            Assert.True(device.Write("10", 12.5f).IsCorrect);
            // 12.5f is 0x41480000, stored high word first in registers 10 and 11.
            Assert.Equal(new ushort[] { 0x4148, 0x0000 }, server.Registers.Skip(10).Take(2));
            Assert.Equal(12.5f, device.ReadFloat("10").Result);
            device.DataFormat = DataFormat.CDAB;
            Assert.True(device.Write("12", 0x00010002).IsCorrect);
            // CDAB swaps the two words, so 0x00010002 lands as 0x0002 then 0x0001.
            Assert.Equal(new ushort[] { 0x0002, 0x0001 }, server.Registers.Skip(12).Take(2));
            Assert.Equal(0x00010002, device.ReadInt32("12").Result);

            Assert.True(device.Write("20", new short[] { -2, 300 }).IsCorrect);
            Assert.Equal(new short[] { -2, 300 }, device.ReadInt16("20", 2).Result);
            Assert.True(device.WriteCoil("5", new[] { true, false, true }).IsCorrect);
            Assert.True(device.WriteCoil("6", true).IsCorrect);
            Assert.True(device.Write("8", new[] { true, false, true }).IsCorrect);
            // Coils 5 to 7 get true, false, true. Coil 6 is then set true, and coils 8 to 10 get
            // true, false, true. Reading 6 coils from 5 therefore gives true, true, true, true,
            // false, true.
            Assert.Equal(new[] { true, true, true, true, false, true }, device.ReadCoil("5", 6).Result);
            Assert.True(device.ReadDiscrete("3").Result);

            // A read of more than 120 registers goes out in parts.
            server.Registers[130] = 7;
            int before = server.Requests.Count;
            // 131 registers take two requests, and register 130 still reads 7.
            Assert.Equal(7, device.ReadUInt16("0", 131).Result[130]);
            Assert.Equal(before + 2, server.Requests.Count);
            device.Close();
        }

        [Fact]
        public void ModbusRtuFramesStationsExceptionsAndBadCrc()
        {
            var server = new ModbusInstrument { Framing = ModBusType.ModbusRTU, Station = 2 };
            using var host = new TcpInstrumentHost(server);
            var device = new FramedModbusDevice(host.Port, ModBusType.ModbusRTU) { Station = 2 };

            Assert.True(device.Write("1", (ushort)513).IsCorrect);
            Assert.True(device.WriteOneRegister("2", (short)-1).IsCorrect);
            // The write of -1 reads back unsigned as 0xFFFF.
            Assert.Equal(new ushort[] { 513, 0xFFFF }, device.ReadUInt16("1", 2).Result);
            device.Station = 9;
            // The x=2 prefix in the address reaches station 2 even though Station is 9.
            Assert.Equal(513, device.ReadUInt16("x=2;1").Result);
            device.Station = 2;
            device.AddressStartWithZero = false;
            // With AddressStartWithZero off, address "2" names register 1, which holds 513.
            Assert.Equal(513, device.ReadUInt16("2").Result);

            // An address past the server's table: its exception code and text.
            var fault = device.ReadUInt16("1000", 2);
            Assert.Equal("2", fault.ErrorCode.Code);
            Assert.Equal(ModbusInfo.GetDescriptionByErrorCode(2), fault.ErrorCode.Description);

            // A reply spoilt on the line fails its CRC; the code is the reply's byte count.
            server.CorruptReplies = 1;
            var crc = device.ReadUInt16("2");
            // The error code here comes from the reply, not a Modbus exception.
            Assert.Equal("2", crc.ErrorCode.Code);
            Assert.StartsWith("Modbus的CRC校验检查失败", crc.ErrorCode.Description);
            device.Close();
        }

        [Fact]
        public void ModbusAsciiFramesExceptionsAndBadLrc()
        {
            var server = new ModbusInstrument { Framing = ModBusType.ModbusAscii };
            using var host = new TcpInstrumentHost(server);
            var device = new FramedModbusDevice(host.Port, ModBusType.ModbusAscii);

            Assert.True(device.WriteCoil("7", true).IsCorrect);
            Assert.True(server.Coils[7]);
            // 70000 does not fit 16 bits, so it is written and read as a 32-bit value.
            Assert.True(device.Write("4", 70000).IsCorrect);
            Assert.Equal(70000, device.ReadInt32("4").Result);

            // Register 999 lies past the stub's table, and the read fails with exception code 2.
            Assert.Equal("2", device.ReadInt32("999").ErrorCode.Code);
            server.CorruptReplies = 1;
            server.CorruptAt = -3; // a digit of the LRC
            Assert.False(device.ReadInt32("4").IsCorrect);
            device.Close();
        }
    }
}
