/*
 * Runs the PGC2 driver against a stub DPC2Instrument that a TcpInstrumentHost serves on a loopback
 * port. A PGC2Device, or the ConST283 bench class, is pointed at that port. Each test seeds
 * replies in the stub's Values dictionary before calling the driver, then reads what the driver
 * wrote back out of the same dictionary. Commands bound for the pressure module land on
 * pgc.Module, whose own Values and Requests record them. With Module set to null, those commands
 * come back as errors. The firmware test calls init, the block downloads, the size check and start
 * in that order.
 */
using System.Globalization;
using System.Net;
using Bots.TestBench.Device;
using Bots.TestBench.Device.Base.Comm;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.PGC2;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.DPC2
{
    public class PGC2DriverTests
    {
        [Fact]
        public void IdentifiesAndReadsPressureAndElectricalMeasurement()
        {
            // The module is attached so the DPS version query and the module commands below have a
            // target to answer them.
            var pgc = new DPC2Instrument("PGC V1.0.0.0") { Module = new DpsModuleInstrument(true) { Address = 129 } };
            pgc.Values["VERSion:Customer"] = "PGC 3.1.0";
            pgc.Module.Values["OVER"] = "DPS-EX V1.0.0.8";
            // The reply holds two comma-separated entries of colon-separated fields: channel,
            // value, unit code and, on the first entry, the pressure type letter. Entry 1 becomes
            // Pressure and PressureType A, and entry 2 becomes AtmPressure, as the asserts below
            // show. The unit is written through PressureUnit.kPa.Value so the reply carries the
            // code the driver decodes.
            pgc.Values["Measure"] = "1:101.325:" + PressureUnit.kPa.Value + ":A,2:100.9:" + PressureUnit.kPa.Value;
            // Fields are channel, value and unit symbol, and the channel here comes back as
            // MeasureItem.I.
            pgc.Values["ELECtricity:MEASure"] = "1,12.003,mA";
            // The using declaration disposes the host when the test ends, and that releases its
            // port.
            using var host = new TcpInstrumentHost(pgc);
            var device = new PGC2Device(IPAddress.Loopback, host.Port);

            Assert.True(device.IsExist());
            Assert.Equal("PGC 3.1.0", device.GetVersion(VersionType.Customer).Result);
            Assert.Equal("DPS-EX V1.0.0.8", device.GetDPSversion().Result);

            PressureStruct pressure = device.GetPressureStruct().Result;
            Assert.Equal(new Pressure(101.325, PressureUnit.kPa), pressure.Pressure);
            Assert.Equal(PressureType.A, pressure.PressureType);
            Assert.Equal(new Pressure(100.9, PressureUnit.kPa), pressure.AtmPressure);
            Assert.True(device.SetPressureType(PressureType.G).IsCorrect);
            // The write is checked straight from the stub's dictionary, where the type is stored
            // as its bare letter, and not through a driver getter.
            Assert.Equal("G", pgc.Values["DIAGnostic:PTYPe"]);

            MeasureStruct electrical = device.GetElectricityMeasure().Result;
            Assert.Equal((MeasureItem.I, 12.003, "mA"), (electrical.MeasureItem, electrical.MeasureValue, electrical.MeasureUnit.Symbol));
        }

        /// <summary>
        /// A ConST line passed through to the pressure module is echoed whole, values included;
        /// without its module the PGC2 refuses it.
        /// </summary>
        [Fact]
        public void PressureModuleTakesTheFixValueOnce()
        {
            var pgc = new DPC2Instrument("PGC V1.0.0.0") { Module = new DpsModuleInstrument(true) { Address = 129 } };
            using var host = new TcpInstrumentHost(pgc);
            var device = new PGC2Device(IPAddress.Loopback, host.Port);

            Assert.True(device.SetDPSFixValue(true, 1600.5, 0, -95).IsCorrect);
            // Exactly one request must reach the module for the call, and its OGTC entry holds the
            // flag and the three values joined by colons.
            Assert.Single(pgc.Module.Requests);
            Assert.Equal("1:1600.5:0:-95", pgc.Module.Values["OGTC"]);

            // Without a module, the same call returns error code -113 instead of success.
            pgc.Module = null;
            Assert.Equal("-113", device.SetDPSFixValue(true, 1600.5, 0, -95).ErrorCode.Code);
        }

        [Fact]
        public void FiltersAreWrittenAndReadBack()
        {
            var pgc = new DPC2Instrument("PGC V1.0.0.0");
            using var host = new TcpInstrumentHost(pgc);
            var device = new PGC2Device(IPAddress.Loopback, host.Port);

            // Each setter is followed by its getter, so one round trip through the stub checks
            // both the written format and the parsing of the reply.
            Assert.True(device.SetElectricityFilter(new FilterStruct { FilterMode = FilterMode.FIRST_ORDER, FilterCoefficient = 0.5 }).IsCorrect);
            FilterStruct filter = device.GetElectricityFilter().Result;
            Assert.Equal((FilterMode.FIRST_ORDER, 0.5), (filter.FilterMode, filter.FilterCoefficient));
            Assert.True(device.SetPressureModuleResolution(OpenCloseState.Open).IsCorrect);
            // The OpenCloseState overload of SetPressureModuleResolution is read back through
            // GetPressureFilterIsEnable, not GetPressureModuleResolution.
            Assert.Equal(OpenCloseState.Open, device.GetPressureFilterIsEnable().Result);
            Assert.True(device.SetPressureModuleResolution(PressureResolution.Four).IsCorrect);
            Assert.Equal(PressureResolution.Four, device.GetPressureModuleResolution().Result);
            // The volume reply has text after the number, and GetDevVoice must still return 100.
            pgc.Values["SYSTem:VOLume"] = "100percent";
            Assert.Equal(100, device.GetDevVoice().Result);
        }

        [Fact]
        public void BarometerCalibrationAndKeyboardLockAreWritten()
        {
            var pgc = new DPC2Instrument("PGC V1.0.0.0");
            using var host = new TcpInstrumentHost(pgc);
            var device = new PGC2Device(IPAddress.Loopback, host.Port);

            // The return value of LockKeyboard is not checked; only the stub's SYSTem:LOCK entry
            // is.
            device.LockKeyboard();
            Assert.Equal("1", pgc.Values["SYSTem:LOCK"]);
            // Nothing calibrated yet: the device's error comes back, not an empty success.
            Assert.Equal("-113", device.GetAtmosPCalDataInfo().ErrorCode.Code);
            Assert.Equal("-113", device.GetAtmosPCalData().ErrorCode.Code);
            Assert.Equal("-113", device.GetAtmosPCalDataSingle().ErrorCode.Code);
            // A machine that writes decimal commas still sends the points with decimal points.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                device.PCalAtmos_Cal(100.5, 100.25, 200, 199.5, 2026, 12, 17);
                // Under de-DE, 100.5 would format as "100,5", but the expected text keeps decimal
                // points. Arguments 1 and 3 form the first quoted pair and arguments 2 and 4 the
                // second. The field after the leading number is 0 for this two-point write.
                Assert.Equal("3721,0,\"100.5,200\",\"100.25,199.5\",2026,12,17", pgc.Values["CALibration:BARosensor:DATA"]);
                // The single point goes where GetAtmosPCalDataSingle reads it.
                device.PCalAtmos_CalSingle(101.5, 101.25, 2026, 12, 17);
                // The single-point write puts 1 in that same field and quotes each value on its
                // own.
                Assert.Equal("3721,1,\"101.5\",\"101.25\",2026,12,17", pgc.Values["CALibration:BARosensor:DATA"]);
            }
            finally
            {
                // Restoring in finally keeps a failing assert from leaving de-DE on the thread for
                // later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// The gauge upgrade through the test bench's own calls (ConST283): init, the data blocks
        /// with the CRC of each, the size check, then the start.
        /// </summary>
        [Fact]
        public void FirmwareGoesDownInBlocksThatTheDeviceChecks()
        {
            var pgc = new DPC2Instrument("PGC V1.0.0.0");
            pgc.Values["VERSion:Customer"] = "PGC-HOST 1.2.0.0";
            using var host = new TcpInstrumentHost(pgc);
            // The bench class reaches the same host through an EthernetConfig with a string IP and
            // the host's port.
            var bench = new ConST283 { CommConfig = new EthernetConfig { IP = "127.0.0.1", Port = host.Port } };
            Assert.True(bench.Open());
            // 30000 bytes split by Chunk(10240) give three blocks of 10240, 10240 and 9520 bytes.
            byte[] package = Enumerable.Range(0, 30000).Select(i => (byte)(i * 3)).ToArray();
            // Each block's CRC sum is cast to ushort and sent as decimal text next to the Base64
            // data.
            var crc = new CRCEntity(CRCCoding.Little_Endian);

            Assert.True(bench.UpdateInit());
            foreach (var block in package.Chunk(10240))
                Assert.True(bench.DownloadFile("PGC.pgcupdate", Convert.ToBase64String(block), ((ushort)crc.Sum(block)).ToString()));
            Assert.True(bench.UpdateInfo(out int length));
            // The reported length is the sum of the accepted blocks: 10240 + 10240 + 9520 = 30000.
            Assert.Equal(30000, length);

            // This block is refused, and the next check shows the length stays 30000, so a refused
            // block is not appended.
            Assert.False(bench.DownloadFile("PGC.pgcupdate", Convert.ToBase64String(new byte[] { 9 }), "1"));
            Assert.True(bench.UpdateInfo(out length));
            Assert.Equal(30000, length);

            Assert.True(bench.UpdateStart("PGC.pgcupdate", true, false));
            // Once started, the stub's firmware entry for the file must equal the original bytes,
            // block order included.
            Assert.Equal(package, pgc.Firmware["PGC.pgcupdate"].ToArray());
            // Starting a file name that was never downloaded fails.
            Assert.False(bench.UpdateStart("other.pgcupdate", true, false));
        }
    }
}
