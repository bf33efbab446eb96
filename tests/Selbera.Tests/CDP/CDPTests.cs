/*
 * Exercises the CDP protocol versions V03, V07 and V08 against a pressure module stub on loopback
 * TCP. Start builds the stub as a CDPV03 device, hosts it and returns the V03 commander, and each
 * test disposes the host when it ends. Changing the stub's Version lets a second CDP on the same
 * port speak V08. Each request the stub records is a frame whose third colon-separated field is
 * the command name.
 */
using System;
using System.Linq;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.CDP;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.CDP
{
    public class CDPTests
    {
        private static (PressureModuleInstrument, TcpInstrumentHost, CDPV03) Start()
        {
            var module = new PressureModuleInstrument { IsCDP = true, Version = "CDPV03" };
            var host = new TcpInstrumentHost(module);
            var cdp = new Selbera.Comm.Devices.CDP(IPAddress.Loopback, host.Port);
            // RetryTimeSpan is set on V03 only, and the V07 and V08 instances made later keep
            // their own settings.
            cdp.V03.RetryTimeSpan = 10;
            return (module, host, cdp.V03);
        }

        [Fact]
        public void ReadsBarometerAndFrequency()
        {
            var (module, host, v03) = Start();
            using (host)
            {
                // The version check accepts the lower-case, suffixed identifier.
                Assert.True(v03.isCDP("cdpV03.1"));
                Assert.Equal(new Pressure(101.325, PressureUnit.kPa), v03.GetAtmosphere().Result);
                var frequency = v03.GetFrequency().Result;
                Assert.Equal(1234.5, frequency.FrequencyData1);
                Assert.Equal(2345.6, frequency.FrequencyData2);
                Assert.True(v03.TestPressure().IsCorrect);

                // V08 reads the barometer's temperature with its unit too.
                module.Version = "CDPV08";
                var v08 = new Selbera.Comm.Devices.CDP(IPAddress.Loopback, host.Port).V08;
                Assert.Equal(new Pressure(101.325, PressureUnit.kPa), v08.GetAtmosphere().Result);
                Assert.Equal(23.5, v08.GetActuatorBoardData().Result.TemperatureValue);
            }
        }

        [Fact]
        public void RangeChangeSequences()
        {
            var (module, host, v03) = Start();
            using (host)
            {
                var range = new PressureRange(0, 300, PressureUnit.psi);
                Assert.True(v03.SetPressureRange(range).IsCorrect);
                Assert.Equal(range, v03.GetPressureRange().Result);
                // SetPressureRange sends ORNO, ORS, ORANA and OROK, in that order, as its first
                // four requests.
                Assert.Equal(new[] { "ORNO", "ORS", "ORANA", "OROK" }, module.Requests.Select(r => r.Split(':')[2]).Take(4));

                range = new PressureRange(-10, 20, PressureUnit.bar);
                Assert.True(v03.ChangeToNewPressureRange(range).IsCorrect);
                Assert.Equal(range, v03.GetPressureRange().Result);
                // After ChangeToNewPressureRange the stub reports its range as open.
                Assert.True(module.RangeOpen);
            }
        }

        [Fact]
        public void ARangeRecordCarriesItsTypeLetter()
        {
            var (module, host, _) = Start();
            using (host)
            {
                var v07 = new Selbera.Comm.Devices.CDP(IPAddress.Loopback, host.Port).V07;
                var info = new PressureRangeDetailedInfo(new PressureRange(0, 300, PressureUnit.psi), PressureType.S, new Accuracy(0.05, AccuracyUnit.Percent));
                Assert.True(v07.SetManyRangeInfo(1, info).IsCorrect);
                var record = v07.GetManyRangeInfoByID(1).Result;
                // The record comes back with the same range, the type letter S and the accuracy
                // value 0.05.
                Assert.Equal((info.Range, PressureType.S, 0.05), (record.Range, record.Type, record.Accuracy.Value));
            }
        }

        [Fact]
        public void BarometerCalibration()
        {
            var (module, host, v03) = Start();
            using (host)
            {
                Assert.True(v03.CalibrateAtmophPressure(new Pressure(101.5, PressureUnit.kPa), BMPDataType.UserData).IsCorrect);
                // 101.5 − 101.325 = 0.175 kPa, compared to nine decimal places.
                Assert.Equal(0.175, v03.GetAtmophPressureDiffer(BMPDataType.UserData).Result.Value, 9);
                // A unit the module refuses leaves the earlier calibration as it was.
                Assert.False(v03.CalibrateAtmophPressure(new Pressure(30, PressureUnit.inHg), BMPDataType.UserData).IsCorrect);
                // The barometer still reads the calibrated 101.5 kPa, so the refused inHg call
                // changed nothing.
                Assert.Equal(101.5, v03.GetAtmosphere().Result.Value, 9);
                // Only user data was calibrated, so the manufacturer difference stays 0.
                Assert.Equal(0, v03.GetAtmophPressureDiffer(BMPDataType.ManufacturerData).Result.Value);
            }
        }

        [Fact]
        public void ErrorReplyAndNoReply()
        {
            var (module, host, v03) = Start();
            using (host)
            {
                // OROK with no range written is refused, and the whole sequence retried.
                module.Handlers["ORANA"] = (mark, values) => "OK";
                var refused = v03.SetPressureRange(new PressureRange(0, 1, PressureUnit.bar));
                Assert.False(refused.IsCorrect);
                // The refused sequence and its retries leave nine entries in Content.
                Assert.Equal(3 * 3, refused.Content.Count);

                // The stub drops the next three requests, and under the new Policy the read gets
                // no reply and reports error code 0000.
                module.DropRequests = 3;
                v03.Policy = new iPolicy(300, 50, 1);
                Assert.Equal("0000", v03.GetAtmosphere().ErrorCode.Code);
            }
        }
    }
}
