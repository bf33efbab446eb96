/*
 * Exercises the SCPI-style gauge clients (DPG2, DPG3, DPG4 and the two Telveria types) against a
 * stubbed gauge served on loopback TCP. Each test sets up the stub and points a client at its
 * port. It then checks both the client's results and what the stub recorded or stored: Requests,
 * Values, Unit and the internal Module. The tests cover identification, unit and range handling,
 * chunked logger reads, calibration routed to the internal module, and error and no-reply results.
 */
using System.Linq;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPG2;
using Selbera.Comm.Devices.DPG2.Data.Enums;
using Selbera.Comm.Devices.DPG2.DPG4;
using Selbera.Domain.Mechanics;
using Selbera.Stubs.Instruments;
using Xunit;
using PressureCalItem = Selbera.Comm.Data.Common.PressureCalItem;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Tests.DPG2
{
    public class DPG2GaugeTests
    {
        [Fact]
        public void GaugesIdentifyByVersionAndIdn()
        {
            // Whether each client type accepts the gauge depends on this version and Idn: DPG2,
            // DPG3 and Telveria680A accept it, while DPG4 and Telveria601 do not.
            var gauge = new DPG2GaugeInstrument { AppVersion = "DPG V3.1.0.0", Idn = "ConST,DPG,P26c,V1.0" };
            using var host = new TcpInstrumentHost(gauge);
            var dpg2 = new DPG2SCPI(IPAddress.Loopback, host.Port);

            Assert.True(dpg2.IsExist());
            var version = dpg2.GetiVersion();
            Assert.Equal(3, version.Result.MajorVersion);
            Assert.Equal(1, version.Result.MinorVersion);
            // The DPSEX version is not set in this test; it comes from the stub's own default.
            Assert.Equal("DPSEX V2.2.0.0", dpg2.GetDPSEXVersion().Result);
            Assert.True(new DPG3SCPI(IPAddress.Loopback, host.Port).IsExist());
            Assert.False(new DPG4SCPI(IPAddress.Loopback, host.Port).IsExist());
            Assert.True(new Telveria680A(IPAddress.Loopback, host.Port).IsExist());
            Assert.False(new Telveria601(IPAddress.Loopback, host.Port).IsExist());

            // PelveLin's loader entry is sent without waiting for a reply.
            dpg2.EnterBootloader();
            // Polls for up to 50 times 20 ms, about one second, because the call returns before
            // the gauge acts.
            for (int i = 0; i < 50 && !gauge.InLoader; i++) Thread.Sleep(20);
            Assert.True(gauge.InLoader);
        }

        [Fact]
        public void PressureFollowsUnitRangeAndZero()
        {
            var gauge = new DPG2GaugeInstrument();
            // 12345 Pa reads as 12.345 kPa in the gauge's starting unit and as 0.12345 bar after
            // the unit change.
            gauge.Module.PressurePa = 12345;
            using var host = new TcpInstrumentHost(gauge);
            var dpg4 = new DPG4SCPI(IPAddress.Loopback, host.Port);

            Assert.Equal(new Pressure(12.345, PressureUnit.kPa), dpg4.GetPressure().Result);
            Assert.True(dpg4.SetPressureUnit(PressureUnit.bar).IsCorrect);
            Assert.Equal(PressureUnit.bar, dpg4.GetPressureUnit().Result);
            // The range comes back in the newly set unit.
            Assert.Equal(new PressureRange(0, 1, PressureUnit.bar), dpg4.GetPressureRange().Result);
            var withTemperature = dpg4.GetPressureStruct(DPG4PressureStructType.PressureAndID).Result;
            Assert.Equal(0.12345, withTemperature.Pressure.Value, 9);
            Assert.Equal(PressureUnit.bar, withTemperature.Pressure.Unit);
            Assert.True(dpg4.SetPressureType(PressureType.A).IsCorrect);
            Assert.Equal("A", gauge.Values["DIAGnostic:PTYPe"]);

            Assert.True(dpg4.PressureZero().IsCorrect);
            Assert.Equal(0, dpg4.GetPressure().Result.Value);
        }

        [Fact]
        public void LoggerFileIsReadInChunks()
        {
            var gauge = new DPG2GaugeInstrument();
            // The six floats alternate pressure and temperature, so the file holds three records,
            // and the two names in the header give the Logger_P_T content type.
            gauge.LoggerFiles[2] = ("Pressure|Temperature", 0.5, new float[] { 1.5f, 20, 2.5f, 21, 3.5f, 22 });
            using var host = new TcpInstrumentHost(gauge);
            var dpg3 = new DPG3SCPI(IPAddress.Loopback, host.Port);

            var info = dpg3.GetDataLoggerFileInfo(2);
            Assert.Equal(DataLoggerType.Logger_P_T, info.ContentType);
            Assert.Equal(3, info.DataCounts);
            // With 12-byte chunks, the six four-byte floats take two data requests, which the last
            // assertion counts.
            var data = dpg3.GetDataLoggerFileData(2, info.ContentType, info.FileSize, 12);
            Assert.Equal(new float[] { 1.5f, 2.5f, 3.5f }, data.PressureDatas);
            Assert.Equal(new float[] { 20, 21, 22 }, data.TemperatureDatas);
            Assert.Equal(2, gauge.Requests.Count(r => r.StartsWith("DATalogger:DATa? 2,")));
        }

        [Fact]
        public void CalibrationPointGoesToTheInternalModule()
        {
            var gauge = new DPG2GaugeInstrument();
            // 99800 Pa becomes the measured value stored with the point: 99.8 kPa against the 100
            // kPa standard.
            gauge.Module.PressurePa = 99800;
            using var host = new TcpInstrumentHost(gauge);
            var telveria = new Telveria601(IPAddress.Loopback, host.Port);

            Assert.True(telveria.PCal_Start().IsCorrect);
            Assert.True(telveria.PCal_Cal(PressureCalItem.F, new Pressure(100, PressureUnit.kPa)).IsCorrect);
            Assert.True(telveria.PCal_Stop(true).IsCorrect);
            Assert.False(gauge.Module.InCalibration);
            var point = telveria.PCal_GetOneData(PressureCalItem.F).Result;
            Assert.Equal(100, point.StandardValue);
            Assert.Equal(99.8, point.MeasureValue, 9);
            Assert.Equal(PressureUnit.kPa, point.Unit);
        }

        [Fact]
        public void ErrorReplyAndNoReply()
        {
            var gauge = new DPG2GaugeInstrument();
            using var host = new TcpInstrumentHost(gauge);
            var dpg2 = new DPG2SCPI(IPAddress.Loopback, host.Port) { RetryTimeSpan = 10, Policy = new iPolicy(300, 50, 1, new[] { '\n' }) };

            var refused = dpg2.SetPressureUnit("furlong");
            Assert.Equal("-224", refused.ErrorCode.Code);
            Assert.Equal("kPa", gauge.Unit);

            // With three requests dropped the read fails with Fault0000, and its Content carries
            // three entries.
            gauge.DropRequests = 3;
            var lost = dpg2.GetPressure();
            Assert.False(lost.IsCorrect);
            Assert.Equal(iErrorCode.Fault0000, lost.ErrorCode);
            Assert.Equal(3, lost.Content.Count);
        }
    }
}
