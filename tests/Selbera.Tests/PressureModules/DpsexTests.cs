/*
 * Holds the stub factory and the restore check that DpsTests also uses, plus tests of the DPSEX
 * client against the same stub in its EX mode. Module gives every test a stub reading 101.325 kPa
 * over -100 to 200 kPa, with the version stored under OVER. The backup tests seed calibration keys
 * and read them with GetAllPressureCalData. They then hand RestoreAndCompare a closure that
 * restores the backup and check that each key comes back. Whether a restore also has to rebuild
 * the range is decided by whether the backup holds ORKB.
 */
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain.Mechanics;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.PressureModules
{
    public class DpsexTests
    {
        internal static DpsModuleInstrument Module(bool dpsex, string version)
        {
            // The flag chooses the EX behaviour in the stub. The pressure and range values set
            // here are what every read test in both files expects.
            var module = new DpsModuleInstrument(dpsex) { PressureKPa = 101.325, RangeLowKPa = -100, RangeHighKPa = 200 };
            // The client reads OVER first (see the check on Requests below), so this string
            // decides which device variant it identifies.
            module.Values["OVER"] = version;
            return module;
        }

        /// <summary>
        /// Empties every calibration value the backup holds, restores the backup, and checks the
        /// module holds what it held before (numbers compared as numbers).
        /// </summary>
        internal static void RestoreAndCompare(DpsModuleInstrument module, string[] keys, Func<iResponse> restore)
        {
            // The values are snapshotted before removal because the restore is judged against what
            // the module held at the start.
            var before = keys.ToDictionary(k => k, k => module.Values[k]);
            // The range is captured too. When ORKB is among the keys, the helper sets it to "9:9"
            // and the range top to 1, so the restore must rebuild both.
            var range = (module.RangeLowKPa, module.RangeHighKPa);
            bool ranged = keys.Contains("ORKB");
            // A key the restore fails to write back stays missing, and the indexer read in the
            // loop below then throws and fails the test.
            foreach (string key in keys) module.Values.TryRemove(key, out _);
            if (ranged) (module.Values["ORKB"], module.RangeHighKPa) = ("9:9", 1);

            var restored = restore();
            Assert.True(restored.IsCorrect, restored.ErrorCode.Code);
            if (ranged) Assert.Equal(range, (module.RangeLowKPa, module.RangeHighKPa));
            foreach (string key in keys)
            {
                string[] want = before[key].Split(':'), got = module.Values[key].Split(':');
                Assert.Equal(want.Length, got.Length);
                // Fields are compared as numbers when the stored one parses, so "20.00" matches
                // "20" and "+1.00000" matches "1". A field that is not a number, such as "kPa",
                // must match as text. The message shows both whole values.
                for (int i = 0; i < want.Length; i++)
                    Assert.True(double.TryParse(want[i], out double w) ? double.Parse(got[i]) == w : got[i] == want[i], key + ": " + before[key] + " / " + module.Values[key]);
            }
        }

        [Fact]
        public void IdentifiesAndReadsPressureRangeAndTemperature()
        {
            var module = Module(true, "DPS-EX V4.1.0.0");
            using var host = new TcpInstrumentHost(module);
            var dpsex = new DPSEX(IPAddress.Loopback, host.Port);

            Assert.True(dpsex.IsExist());
            Assert.Equal(4, dpsex.GetiVersion().Result.MajorVersion);
            var pressure = dpsex.GetPressure();
            Assert.Equal((101.325, PressureUnit.kPa), (pressure.Result.Value, pressure.Result.Unit));
            var range = dpsex.GetPressureRange().Result;
            Assert.Equal((-100d, 200d, PressureUnit.kPa), (range.LowerValue, range.UpperValue, range.Unit));
            var info = dpsex.GetPressureRangeDetailedInfo().Result;
            // The stub's defaults are a gauge-type (G) sensor with an accuracy of 0.05.
            Assert.Equal((PressureType.G, 0.05), (info.Type, info.Accuracy.Value));
            // Code 6 is the grade SetPressureAccuracyGrade writes for 0.00008.
            module.AccuracyCode = "6";
            Assert.Equal(0.008, dpsex.GetPressureRangeDetailedInfo().Result.Accuracy.Value);
            Assert.Equal(23.5, dpsex.GetTemperature().Result.Value);
            Assert.True(dpsex.SetPressureType(PressureType.A).IsCorrect);
            // SetPressureType writes the letter of the type into the stub's OSENS value.
            Assert.Equal("A", module.Values["OSENS"]);
            // The OVER read is the first request recorded, which confirms the version is
            // identified before any other exchange.
            Assert.Equal("255:R:OVER", module.Requests.First());
            dpsex.Close();
        }

        [Fact]
        public void ChangesUnitAndZeroes()
        {
            var module = Module(true, "DPS-EX V4.1.0.0");
            using var host = new TcpInstrumentHost(module);
            var dpsex = new DPSEX(IPAddress.Loopback, host.Port);

            Assert.True(dpsex.SetPressureUnit(PressureUnit.MPa).IsCorrect);
            // The EX variant sends the unit as the number 11 for MPa, not as a name.
            Assert.Contains("255:W:OUNIT:11", module.Requests);
            Assert.Equal((0.101325, PressureUnit.MPa), (dpsex.GetPressure().Result.Value, dpsex.GetPressure().Result.Unit));
            // After the unit change the range converts as well: -100 and 200 kPa become -0.1 and
            // 0.2 MPa.
            Assert.Equal((-0.1, 0.2), (dpsex.GetPressureRange().Result.LowerValue, dpsex.GetPressureRange().Result.UpperValue));

            Assert.True(dpsex.PressureZero().IsCorrect);
            Assert.Equal(0, dpsex.GetPressure().Result.Value);
            dpsex.Close();
        }

        [Fact]
        public void ChangesToANewRange()
        {
            var module = Module(true, "DPS-EX V4.1.0.0");
            using var host = new TcpInstrumentHost(module);
            var dpsex = new DPSEX(IPAddress.Loopback, host.Port);

            // A fractional lower bound in bar must read back as the same range in the same unit.
            var range = new PressureRange(-0.8, 16, PressureUnit.bar);
            Assert.True(dpsex.ChangeToNewPressureRange(range).IsCorrect);
            Assert.Equal(range, dpsex.GetPressureRange().Result);
            dpsex.Close();
        }

        [Fact]
        public void CalibratesTheLowerPoint()
        {
            var module = Module(true, "DPS-EX V4.1.0.0");
            // With the stub at 0.25 kPa against a standard of 0, the lower-point write carries
            // Z:0. Readings then lose 0.25, so 50.25 reads as 50.
            module.PressureKPa = 0.25;
            using var host = new TcpInstrumentHost(module);
            var dpsex = new DPSEX(IPAddress.Loopback, host.Port);

            Assert.True(dpsex.PCal_CalLower(new Pressure(0, PressureUnit.kPa)).IsCorrect);
            Assert.Contains("255:W:OCF:Z:0", module.Requests);
            Assert.Equal(0, dpsex.GetPressure().Result.Value);
            module.PressureKPa = 50.25;
            Assert.Equal(50, dpsex.GetPressure().Result.Value, 6);
            dpsex.Close();
        }

        [Fact]
        public void BacksUpAndRestoresTraditionalCalibrationData()
        {
            var module = Module(true, "DPS-EX V4.1.0.0");
            var seed = new Dictionary<string, string>
            {
                ["OAV"] = "8", ["OIS"] = "2.5", ["ORKB"] = "0.5:1.25", ["OLSUM"] = "2", ["OLRAM:1"] = "0:0.01",
                ["OLRAM:2"] = "100:100.02", ["OTSR"] = "2:2", ["OTRAM:1"] = "20.00:200:0:100", ["OTRAM:2"] = "40.00:200.1:0.1:100.05",
            };
            foreach (var pair in seed) module.Values[pair.Key] = pair.Value;
            using var host = new TcpInstrumentHost(module);
            var dpsex = new DPSEX(IPAddress.Loopback, host.Port);

            var backup = dpsex.GetAllPressureCalData();
            Assert.True(backup.IsCorrect, backup.ErrorCode.Code);
            // With this seed on a V4.1 module the method is Simple.
            Assert.Equal(PressureCalMethodType.Simple, backup.Result.MethodType);
            var data = backup.Result.GetAllCalibrateData_AD_RS_LC_TC();
            Assert.Equal((ADTimes.x8, 2.5, 2), (data.AD.Times, data.AD.Input, data.Reference));
            Assert.Equal((0.5, 1.25), (data.RangeSetting.ERange.LowerValue, data.RangeSetting.ERange.UpperValue));
            Assert.Equal((100d, 100.02), (data.LinearCorrectionDataList[1].StandardValue, data.LinearCorrectionDataList[1].MeasureValue));
            Assert.Equal((40d, 200.1, 0.1, 100.05), (data.TemperatureCompensationDataList[1].Temperature, data.TemperatureCompensationDataList[1].UpperValue,
                data.TemperatureCompensationDataList[1].LowerValue, data.TemperatureCompensationDataList[1].MiddleValue));

            RestoreAndCompare(module, seed.Keys.ToArray(), () => dpsex.ResumeAllPressureCalData(backup.Result));
            Assert.Equal("0", module.Values["MWORK"]);
            dpsex.Close();
        }

        [Fact]
        public void BacksUpAndRestoresMultiTemperatureCalibrationData()
        {
            // A V5.0 version with OPOYPRA and OPOYCOE keys reads back as the Multiple method.
            var module = Module(true, "DPS-EX V5.0.0.0");
            var seed = new Dictionary<string, string> { ["OAV"] = "16", ["OIS"] = "2.5", ["ORKB"] = "0.25:-0.5", ["OPOYPRA"] = "1:2" };
            string[] coefficients = { "+1.00000", "-0.50000", "+0.25000", "+3.12500", "-1.00000", "+0.00100" };
            // The coefficients are stored under OPOYCOE:1 to OPOYCOE:6 as signed text, and
            // CoeArray returns those exact strings.
            for (int i = 0; i < coefficients.Length; i++) seed["OPOYCOE:" + (i + 1)] = coefficients[i];
            foreach (var pair in seed) module.Values[pair.Key] = pair.Value;
            using var host = new TcpInstrumentHost(module);
            var dpsex = new DPSEX(IPAddress.Loopback, host.Port);

            var backup = dpsex.GetAllPressureCalData();
            Assert.True(backup.IsCorrect, backup.ErrorCode.Code);
            Assert.Equal(PressureCalMethodType.Multiple, backup.Result.MethodType);
            var data = backup.Result.GetAllCalibrateData_AD_RS_MT();
            Assert.Equal((1, 2), (data.PressurePow, data.TemperaturePow));
            Assert.Equal(coefficients, data.CoeArray);
            // PRange comes from the stub's range of -100 to 200, and ERange from ORKB "0.25:-0.5".
            Assert.Equal((-100d, 200d, 0.25, -0.5), (data.RangeSetting.PRange.LowerValue, data.RangeSetting.PRange.UpperValue,
                data.RangeSetting.ERange.LowerValue, data.RangeSetting.ERange.UpperValue));

            RestoreAndCompare(module, seed.Keys.ToArray(), () => dpsex.ResumeAllPressureCalData(backup.Result));
            dpsex.Close();
        }

        [Fact]
        public void ErrorReplyWrongFieldCountAndNoReply()
        {
            var module = Module(true, "DPS-EX V4.1.0.0");
            using var host = new TcpInstrumentHost(module);
            // RetryCount 0 means a lost reply is never asked for again.
            var dpsex = new DPSEX(IPAddress.Loopback, host.Port) { RetryCount = 0, Policy = new iPolicy(300, 50, 1, new[] { '\0' }) };

            // The module knows no inHg: its fault code comes back with the ConST fault table's text.
            var unit = dpsex.SetPressureUnit(PressureUnit.inHg);
            Assert.Equal(("1005", "单位不合法"), (unit.ErrorCode.Code, unit.ErrorCode.Description));

            // The handler makes the pressure reply a single field, and the client rejects that
            // count as Fault2001.
            module.Handlers["MRMD"] = (mark, values) => "101.3";
            Assert.Equal(iErrorCode.Fault2001, dpsex.GetPressure().ErrorCode);

            // More requests are dropped than the client will send, so the read gets no reply and
            // ends as Fault0000.
            module.DropRequests = 10;
            var none = dpsex.GetPressure();
            Assert.Equal(iErrorCode.Fault0000, none.ErrorCode);
            dpsex.Close();
        }
    }
}
