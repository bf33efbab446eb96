/*
 * Tests the DPS client against a DpsModuleInstrument stub served on loopback by a
 * TcpInstrumentHost. Each test builds the stub with the Module helper imported from DpsexTests,
 * passing false for the plain DPS variant and a version string. It then opens DPS on the host's
 * port and checks the replies against the stub's Values and its recorded Requests. The backup
 * tests seed calibration keys, read them back with GetAllPressureCalData and pass the result to
 * RestoreAndCompare. Each test closes the client before the using declaration disposes the host.
 */
using System.Globalization;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain.Mechanics;
using Selbera.Stubs.Instruments;
using Xunit;
using static Selbera.Tests.PressureModules.DpsexTests;

namespace Selbera.Tests.PressureModules
{
    public class DpsTests
    {
        [Fact]
        public void IdentifiesReadsPressureChangesUnitAndZeroes()
        {
            var module = Module(false, "DPS V1.0.0.0");
            using var host = new TcpInstrumentHost(module);
            var dps = new DPS(IPAddress.Loopback, host.Port);

            Assert.True(dps.IsExist());
            // Module sets the stub to 101.325 kPa. Each GetPressure call here is a separate
            // exchange with the stub.
            Assert.Equal((101.325, PressureUnit.kPa), (dps.GetPressure().Result.Value, dps.GetPressure().Result.Unit));
            var range = dps.GetPressureRange().Result;
            // The range comes from the stub's RangeLowKPa and RangeHighKPa, which Module sets to
            // -100 and 200.
            Assert.Equal((-100d, 200d, PressureUnit.kPa), (range.LowerValue, range.UpperValue, range.Unit));
            Assert.Equal(23.5, dps.GetTemperature().Result.Value);
            Assert.True(dps.SetManufactureDate(new DateTime(2020, 3, 5)).IsCorrect);
            // The date is written and then read back, so this checks that the two calls agree on
            // the format.
            Assert.Equal(new DateTime(2020, 3, 5), dps.GetManufactureDate().Result);

            Assert.True(dps.SetPressureUnit(PressureUnit.bar).IsCorrect);
            // On this variant the unit goes out as a name in letters. The DPSEX test sends a
            // number for its unit instead.
            Assert.Contains("255:W:OUNIT:BAR", module.Requests);
            // The stub keeps its pressure in kPa and replies in the unit it was set to: 101.325
            // kPa is 1.01325 bar.
            Assert.Equal((1.01325, PressureUnit.bar), (dps.GetPressure().Result.Value, dps.GetPressure().Result.Unit));
            Assert.True(dps.PressureZero().IsCorrect);
            Assert.Equal(0, dps.GetPressure().Result.Value);
            dps.Close();
        }

        [Fact]
        public void ChangesToAFractionalRangeUnderACommaCulture()
        {
            // The de-DE culture uses a comma as its decimal mark. This makes sure -0.5 and 2.5
            // survive being formatted and parsed. The finally block puts the old culture back so
            // that later tests are unaffected.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var module = Module(false, "DPS V1.0.0.0");
                using var host = new TcpInstrumentHost(module);
                var dps = new DPS(IPAddress.Loopback, host.Port);
                var range = new PressureRange(-0.5, 2.5, PressureUnit.kPa);
                Assert.True(dps.ChangeToNewPressureRange(range).IsCorrect);
                // The whole PressureRange must compare equal after the round trip, unit included.
                Assert.Equal(range, dps.GetPressureRange().Result);
                dps.Close();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CalibratesTheUpperPoint()
        {
            var module = Module(false, "DPS V1.0.0.0");
            // The lower point is taken while the stub reads 1 kPa against a standard of 0, and the
            // upper point while it reads 199 against 200. Afterwards a raw 100 maps to (100 - 1) *
            // 200 / 198 = 100.
            module.PressureKPa = 1;
            using var host = new TcpInstrumentHost(module);
            var dps = new DPS(IPAddress.Loopback, host.Port);

            Assert.True(dps.PCal_CalLower(new Pressure(0, PressureUnit.kPa)).IsCorrect);
            module.PressureKPa = 199;
            Assert.True(dps.PCal_CalUpper(new Pressure(200, PressureUnit.kPa)).IsCorrect);
            // Only the start and the end of the upper-point write are checked. The fields in
            // between are left free.
            Assert.Contains(module.Requests, r => r.StartsWith("255:W:OCF:F:200") && r.EndsWith(":KPA"));
            Assert.Equal(200, dps.GetPressure().Result.Value, 6);
            module.PressureKPa = 100;
            Assert.Equal(100, dps.GetPressure().Result.Value, 6);
            dps.Close();
        }

        [Fact]
        public void Dps100BacksUpAndRestoresCalibrationData()
        {
            // The DPSV01 prefix in the version is what makes the DPSV01 sub-device report that it
            // exists.
            var module = Module(false, "DPSV01 V1.2.0.0");
            // OAV 4 becomes ADTimes.x4. OPSTD lists a count of 5, then five points and the unit,
            // so Point4Value is the fourth point, 150. In each OPD row the fourth field is -i, so
            // row 3 gives -3.
            var seed = new Dictionary<string, string> { ["OAV"] = "4", ["OPSTD"] = "5:0:50:100:150:200:kPa" };
            for (int i = 1; i <= 3; i++)
            {
                seed["OPD:" + i] = $"{i}.5:{i}.25:0:-{i}:12.5";
                seed["ORD:" + i] = $"100{i}:1002:1003:1004:1005";
            }
            // The seed goes straight into the stub before the host starts, so the client sees it
            // as stored calibration.
            foreach (var pair in seed) module.Values[pair.Key] = pair.Value;
            using var host = new TcpInstrumentHost(module);
            var dps = new DPS(IPAddress.Loopback, host.Port);
            Assert.True(dps.DPSV01.IsExist());

            var backup = dps.GetAllPressureCalData();
            Assert.True(backup.IsCorrect, backup.ErrorCode.Code);
            Assert.Equal(PressureCalMethodType.PureHeadINRef, backup.Result.MethodType);
            var data = backup.Result.GetAllCalibrateData_AD_MT();
            Assert.Equal((ADTimes.x4, 5d, 150d, PressureUnit.kPa), (data.AD.Times, data.CalData.Count, data.CalData.Point4Value, data.CalData.Unit));
            Assert.Equal((3, -3d), (data.mVDataList[2].Index, data.mVDataList[2].Point4Value));

            // The restore must write back every seeded key, and RestoreAndCompare checks them
            // field by field.
            RestoreAndCompare(module, seed.Keys.ToArray(), () => dps.ResumeAllPressureCalData(backup.Result));
            dps.Close();
        }

        [Fact]
        public void DpshpBacksUpAndRestoresCalibrationData()
        {
            // A DPSHPV01 version selects the DPSHPV01 sub-device.
            var module = Module(false, "DPSHPV01 V1.0.0.0");
            var seed = new Dictionary<string, string>
            {
                ["OAV"] = "32", ["ORKB"] = "0.5:2.5", ["OLSUM"] = "2", ["OLRAM:1"] = "0:0.02", ["OLRAM:2"] = "200:199.5",
                ["OTSR"] = "2:1", ["OTRAM:1"] = "20:200:0:100", ["OTRAM:2"] = "45.5:200.5:-0.5:100",
            };
            foreach (var pair in seed) module.Values[pair.Key] = pair.Value;
            using var host = new TcpInstrumentHost(module);
            var dps = new DPS(IPAddress.Loopback, host.Port);
            Assert.True(dps.DPSHPV01.IsExist());

            var backup = dps.GetAllPressureCalData();
            Assert.True(backup.IsCorrect, backup.ErrorCode.Code);
            // With this seed the stub reports PressureCalMethodType.HeadppureHeight8.
            Assert.Equal(PressureCalMethodType.HeadppureHeight8, backup.Result.MethodType);
            var data = backup.Result.GetAllCalibrateData_AD_RS_LC_TC();
            Assert.Equal((ADTimes.x32, 1), (data.AD.Times, data.Reference));
            // The OLRAM:2 value "200:199.5" gives a standard value of 200 and a measured value of
            // 199.5. In OTRAM:2 the temperature is 45.5 and the lower value -0.5.
            Assert.Equal((200d, 199.5), (data.LinearCorrectionDataList[1].StandardValue, data.LinearCorrectionDataList[1].MeasureValue));
            Assert.Equal((45.5, -0.5), (data.TemperatureCompensationDataList[1].Temperature, data.TemperatureCompensationDataList[1].LowerValue));

            RestoreAndCompare(module, seed.Keys.ToArray(), () => dps.ResumeAllPressureCalData(backup.Result));
            // After a restore the stub holds "0" under MWORK.
            Assert.Equal("0", module.Values["MWORK"]);

            // The second OTSR field is the reference, which may be any of the points.
            module.Values["OTSR"] = "2:2";
            backup = dps.GetAllPressureCalData();
            Assert.True(backup.IsCorrect, backup.ErrorCode.Code);
            Assert.Equal(2, backup.Result.GetAllCalibrateData_AD_RS_LC_TC().Reference);
            dps.Close();
        }

        [Fact]
        public void ErrorReplyWrongFieldCountAndNoReply()
        {
            var module = Module(false, "DPS V1.0.0.0");
            using var host = new TcpInstrumentHost(module);
            // No RetryCount is set on this client, so the dropped request below is not recovered.
            var dps = new DPS(IPAddress.Loopback, host.Port) { Policy = new iPolicy(300, 50, 1) };

            // The sensor knows no mbar: its fault code comes back with the ConST fault table's text.
            var unit = dps.SetPressureUnit(PressureUnit.mbar);
            Assert.Equal(("1005", "单位不合法"), (unit.ErrorCode.Code, unit.ErrorCode.Description));

            // The handler replaces the stub's range reply with only two fields, and the client
            // rejects that count as Fault2001.
            module.Handlers["ORAN"] = (mark, values) => "0:100";
            Assert.Equal(iErrorCode.Fault2001, dps.GetPressureRange().ErrorCode);

            // The stub drops one request without replying, and a read that gets no reply ends as
            // Fault0000.
            module.DropRequests = 1;
            Assert.Equal(iErrorCode.Fault0000, dps.GetPressure().ErrorCode);
            dps.Close();
        }
    }
}
