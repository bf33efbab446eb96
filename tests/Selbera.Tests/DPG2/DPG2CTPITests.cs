/*
 * Drives the DPG2CTPI client over loopback TCP against a stubbed pressure module. It checks
 * identification, pressure reads across unit changes, range setting, zeroing, memory logging,
 * single-point calibration, calibration backup and restore between two modules, and error
 * handling. Each test gets its own module and host from Start. It then reads the module's recorded
 * Requests and properties to see what the client actually sent. Each host is disposed at the end
 * of its test through using.
 */
using System.Linq;
using System.Net;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain.Mechanics;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.DPG2
{
    public class DPG2CTPITests
    {
        /// <summary>
        /// The module is returned too so tests can inspect its state; 50000 Pa is the reading that
        /// later shows as 50 kPa and as 0.5 bar.
        /// </summary>
        private static (PressureModuleInstrument, TcpInstrumentHost, DPG2CTPI) Start()
        {
            var module = new PressureModuleInstrument { SwapMarks = true, PressurePa = 50000 };
            var host = new TcpInstrumentHost(module);
            return (module, host, new DPG2CTPI(IPAddress.Loopback, host.Port) { RetryTimeSpan = 10 });
        }

        [Fact]
        public void IdentifiesReadsAndChangesUnitAndRange()
        {
            var (module, host, ctpi) = Start();
            using (host)
            {
                var version = ctpi.GetiVersion();
                Assert.Equal((true, 1), (version.IsCorrect, version.Result.MajorVersion));
                Assert.Equal("255:W:OVER", module.Requests.First());
                module.Version = "DPS V1.2";
                // An unrecognised version string makes the same query fail with Fault3001 instead
                // of returning a version.
                Assert.Equal(iErrorCode.Fault3001, ctpi.GetiVersion().ErrorCode);

                Assert.Equal(new Pressure(50, PressureUnit.kPa), ctpi.GetPressure().Result);
                Assert.True(ctpi.SetPressureUnit(PressureUnit.bar).IsCorrect);
                // After the unit change the same 50000 Pa reads as 0.5 bar.
                Assert.Equal(new Pressure(0.5, PressureUnit.bar), ctpi.GetPressure().Result);

                var range = new PressureRange(-50, 250, PressureUnit.kPa);
                Assert.True(ctpi.ChangeToNewPressureRange(range).IsCorrect);
                Assert.Equal(range, ctpi.GetPressureRange().Result);
                Assert.True(module.RangeOpen);

                Assert.True(ctpi.PressureZero().IsCorrect);
                // Zeroing makes the module's current reading the new zero, so the next read
                // returns 0.
                Assert.Equal(0, ctpi.GetPressure().Result.Value);
            }
        }

        [Fact]
        public void MemoryStateFollowsItsSettings()
        {
            var (module, host, ctpi) = Start();
            using (host)
            {
                module.MemoryItems = 120;
                Assert.True(ctpi.SetMemoryTimeSpan(60).IsCorrect);
                Assert.True(ctpi.SetMemoryRun(true).IsCorrect);
                var state = ctpi.GetMemoryState().Result;
                Assert.Equal(60, state.TimeSpan);
                Assert.Equal(120, state.ItemCount);
                Assert.Equal("1", state.LogIsOpen);
                Assert.Equal("12%", state.StorgePercentage);
                Assert.True(ctpi.GetMemoryModuInfo().Result.IsMemoryModuOpen);
                var info = ctpi.GetMemoryDataInfo().Result;
                // 120 items take 960 bytes, which is eight bytes per item.
                Assert.Equal((960, 2, 120), (info.ByteCount, info.PackageCount, info.ItemCount));

                Assert.True(ctpi.SetMemoryModuleState(OpenCloseState.Close).IsCorrect);
                Assert.False(ctpi.GetMemoryModuInfo().Result.IsMemoryModuOpen);
                Assert.True(ctpi.ClearMemory().IsCorrect);
                Assert.Equal(0, ctpi.GetMemoryState().Result.ItemCount);
            }
        }

        [Fact]
        public void CalibrationStepStoresThePoint()
        {
            var (module, host, ctpi) = Start();
            using (host)
            {
                // The first stop, outside calibration, is answered 1001 and passed over.
                Assert.True(ctpi.PCal_CalLower(new Pressure(0.25, PressureUnit.kPa)).IsCorrect);
                Assert.Equal("255:R:OCFOK:0", module.Requests.First());
                Assert.False(module.InCalibration);
                // The stored point pairs the standard value that was sent with the module's own
                // reading of 50 kPa.
                var point = ctpi.PCal_GetOneData(PressureCalItem.Z).Result;
                Assert.Equal(0.25, point.StandardValue);
                Assert.Equal(50, point.MeasureValue);
            }
        }

        [Theory]
        [InlineData("DPG V2.1", "OLSUM=2 OLRAM:1=0:0.01 OLRAM:2=100:100.02 OTSR=2:2 OTRAM:1=20.00:200:0:100 OTRAM:2=40.00:200.1:0.1:100.05")]
        [InlineData("DPG V4.0", "OPOYPRA=1:2 OPOYCOE:1=+1.00000 OPOYCOE:2=-0.50000 OPOYCOE:3=+0.25000 OPOYCOE:4=+3.12500 OPOYCOE:5=-1.00000 OPOYCOE:6=+0.00100")]
        public void CalibrationBackedUpFromOneModuleRestoresAnother(string version, string calibration)
        {
            var (source, sourceHost, fromCtpi) = Start();
            var (target, targetHost, toCtpi) = Start();
            using (sourceHost)
            using (targetHost)
            {
                // The version selects which calibration keys are read and written: the V2.1 row's
                // keys go through the traditional restore and the other row's do not.
                source.Version = target.Version = version;
                (source.RangeLower, source.RangeUpper, source.RangeUnit) = ("-0.8", "16", "bar");
                // Splits the space-separated key=value pairs into a dictionary; the OAV, OIS and
                // ORKB entries are shared by both rows.
                var seed = ("OAV=8 OIS=2.5 ORKB=0.5:1.25 " + calibration).Split(' ').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
                foreach (var pair in seed) source.Values[pair.Key] = pair.Value;

                var backup = fromCtpi.GetAllPressureCalData();
                Assert.True(backup.IsCorrect, backup.ErrorCode.Code);
                var restored = toCtpi.ResumeAllPressureCalData(backup.Result);
                Assert.True(restored.IsCorrect, restored.ErrorCode.Code);

                // The traditional restore first resets the range with OSRAN:0, a write, so R.
                Assert.Equal(version == "DPG V2.1", target.Requests.Contains("255:R:OSRAN:0"));
                // The source range is given in bar and the target shows it in kPa, so -0.8 and 16
                // bar become -80 and 1600.
                Assert.Equal(("-80", "1600", "kPa"), (target.RangeLower, target.RangeUpper, target.RangeUnit));
                // Values are compared number by number after splitting on colons, so formatting
                // such as a leading plus sign or trailing zeros does not fail the test.
                foreach (var pair in seed)
                    Assert.Equal(pair.Value.Split(':').Select(double.Parse), target.Values[pair.Key].Split(':').Select(double.Parse));
            }
        }

        [Fact]
        public void ErrorReplyAndNoReply()
        {
            var (module, host, ctpi) = Start();
            using (host)
            {
                // A point never taken is refused; the code's text comes from the module's fault table.
                var refused = ctpi.PCal_GetOneData(PressureCalItem.M);
                Assert.Equal("1012", refused.ErrorCode.Code);
                Assert.Equal("线性点号超范围", refused.ErrorCode.Description);
                Assert.Equal(iErrorCode.Fault4000, ctpi.ChangeToNewPressureRange(new PressureRange(0, 1, PressureUnit.atm)).ErrorCode);

                // With one request dropped the read ends in Fault0000 instead of a value, and its
                // Content holds one entry.
                module.DropRequests = 1;
                var lost = ctpi.GetPressure();
                Assert.Equal(iErrorCode.Fault0000, lost.ErrorCode);
                Assert.Single(lost.Content);
            }
        }
    }
}
