/*
 * Runs the DPCEX driver family against a DpcexInstrument stub served over loopback TCP: the
 * calibrator, data logger, documentor and controller drivers, plus DPCEXBase. Replies are seeded
 * in dpc.Values under their command keys. Writes are checked through the matching driver getter,
 * or by reading the key directly. Device<T> builds any driver type on the same host, so drivers
 * made in one test share the stub's state. Pb turns protobuf messages into Base64 text, which can
 * be stored as live data or passed as documentor task parts.
 */
using System.Globalization;
using System.Net;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.Dpcex
{
    public class DpcexDriverTests
    {
        /// <summary>
        /// Serializes with protobuf-net into a MemoryStream and returns the bytes as Base64, so
        /// binary messages fit the string-valued Values map and the text parameters.
        /// </summary>
        private static string Pb<T>(T message)
        {
            var stream = new MemoryStream();
            ProtoBuf.Serializer.Serialize(stream, message);
            return Convert.ToBase64String(stream.ToArray());
        }

        private static T Device<T>(TcpInstrumentHost host) where T : DPCEXBase
        {
            // Activator finds the constructor by argument types, so each T used here needs an
            // (IPAddress, int) constructor, or the call throws at runtime.
            var device = (T)Activator.CreateInstance(typeof(T), IPAddress.Loopback, host.Port);
            // Each driver built through this helper gets RetryTimeSpan set to 10.
            device.RetryTimeSpan = 10;
            return device;
        }

        [Fact]
        public void IsExistNeedsTheModelAndTheCategory()
        {
            var dpc = new DpcexInstrument();
            using var host = new TcpInstrumentHost(dpc);
            var calibrator = Device<DPCEXCalibratorDevice>(host);
            var logger = Device<DPCEXDataLoggerDevice>(host);
            var documentor = Device<DPCEXDocumentorDevice>(host);

            // On an unseeded stub, only the calibrator passes IsExist.
            Assert.True(calibrator.IsExist());
            Assert.False(logger.IsExist());
            Assert.False(documentor.IsExist());

            // With this IDN and the DataLogger category, the logger passes and the calibrator
            // fails, so the answer depends on both values.
            dpc.Values["SYSTem:DEVice:IDN"] = "PTR-EX,PTR-EX100,2.1.0.5";
            dpc.Values["DIAGnostic:CATEgory"] = "DataLogger";
            Assert.True(logger.IsExist());
            Assert.False(calibrator.IsExist());
            dpc.Values["DIAGnostic:CATEgory"] = "Documentor";
            // Under this IDN, the Documentor category alone still fails the documentor.
            Assert.False(documentor.IsExist());

            // The test bench reads the product from the same enum.
            dpc.Values["DIAGnostic:CATEgory"] = "PGCEX";
            // Category text PGCEX maps to CategoryEnum.PGC.
            Assert.Equal(CategoryEnum.PGC, Device<DPCEXBase>(host).GetCategory().Result);
        }

        [Fact]
        public void LiveReadingsComeWithTheirUnits()
        {
            var dpc = new DpcexInstrument();
            // Both keys get the same reply: the value, a space, then the unit code.
            dpc.Values["MEAS:VAL:CURR"] = dpc.Values["MEAS"] = "4.0125 " + CurrentUnit.mA.Value;
            // Entries are separated by semicolons, and each holds channel, value and unit code;
            // the logger below picks out the EPMA entry.
            dpc.Values["MEASure:VALUe"] = "V,1.5," + VoltageUnit.V.Value + ";EPMA,101.3," + PressureUnit.kPa.Value;
            // Live data is a Base64 protobuf LiveDataCalibrator, which GetLiveData decodes back
            // into the message.
            dpc.Values["Data:Live"] = Pb(new LiveDataCalibrator { Electric = new ElectricChannel { baseInfo = new BaseChannel { mbIsOnline = true } } });
            using var host = new TcpInstrumentHost(dpc);
            var calibrator = Device<DPCEXCalibratorDevice>(host);

            var current = calibrator.GetMeasureValue_mA();
            Assert.Equal(new Current(4.0125, CurrentUnit.mA), current.Result);
            Assert.True(calibrator.GetLiveData().Electric.baseInfo.mbIsOnline);
            calibrator.ChangeToMeasure_mA();
            // After ChangeToMeasure_mA, the current reading reports the mA channel.
            Assert.Equal(ChannelType.mA, calibrator.GetChannelReading().Result.ChannelType);
            calibrator.SetChannelList(new List<ChannelType> { ChannelType.mA, ChannelType.Hz });
            Assert.Equal(new List<ChannelType> { ChannelType.mA, ChannelType.Hz }, calibrator.GetChannelList().Result);
            // Setting a new channel list keeps the list's order and leaves the reading on mA.
            Assert.Equal(ChannelType.mA, calibrator.GetChannelReading().Result.ChannelType);

            var logged = Device<DPCEXDataLoggerDevice>(host).GetMeasureValue(new List<ChannelType> { ChannelType.EPMA });
            Assert.Equal(101.3, logged.Result.PressureValueA.Value);
            Assert.Equal(PressureUnit.kPa, logged.Result.PressureValueA.Unit);
            Assert.Equal(ChannelType.EPMA, logged.Result.ChannelType);
            dpc.Values["DIAGnostic:MEASure"] = "V,---," + VoltageUnit.V.Value;
            // A reading of "---" comes back as NaN rather than as a failed result.
            Assert.True(double.IsNaN(Device<DPCEXDataLoggerDevice>(host).GetOrgMeasureValueAndUnit(ChannelType.V).Result.Value));

            // The older one-channel queries give their reading as a list of one.
            dpc.Values["MEASure:FUNCtion:EM"] = "mA,12.5," + CurrentUnit.mA.Value;
            dpc.Values["MEASure:VALUe:RTD1"] = "RTD,25.5," + TemperatureUnit.C.Value;
            dpc.Values["MEASure:VALUe:RTD2"] = "RTD,26.5," + TemperatureUnit.C.Value;
            dpc.Values["MEASure:VALUe:ATM"] = "ATM,101.3," + PressureUnit.kPa.Value;
            var logger = Device<DPCEXDataLoggerDevice>(host);
            // Single() throws unless each of these queries returns exactly one channel value.
            Assert.Equal(12.5, logger.GetMeasureValueAndUnit().Result.ChannelValues.Single().Value);
            Assert.Equal(25.5, logger.GetMeasureRTD1ValueAndUnit().Result.ChannelValues.Single().Value);
            Assert.Equal(26.5, logger.GetMeasureRTD2ValueAndUnit().Result.ChannelValues.Single().Value);
            Assert.Equal(101.3, logger.GetMeasureATMValueAndUnit().Result.ChannelValues.Single().Value);
        }

        [Fact]
        public void SourceOutputAndPressureModeAreWrittenAndReadBack()
        {
            var dpc = new DpcexInstrument();
            using var host = new TcpInstrumentHost(dpc);
            var calibrator = Device<DPCEXCalibratorDevice>(host);

            Assert.True(calibrator.SetSourceValue_mA(new Current(12.5, CurrentUnit.mA)).IsCorrect);
            // The set and the get pass through the stub's storage, so the value must survive
            // formatting and parsing.
            Assert.Equal(new Current(12.5, CurrentUnit.mA), calibrator.GetSourceValue_mA().Result);
            // A machine that writes decimal commas still sends the device a decimal point.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True(calibrator.SetSourceValue_mA(new Current(7.25, CurrentUnit.mA)).IsCorrect);
                Assert.Equal(new Current(7.25, CurrentUnit.mA), calibrator.GetSourceValue_mA().Result);
                var range = new PressureModelParam { PressureModelType = PressureModelType.PM620, PressureUnit = PressureUnit.kPa, PressureType = PressureType.G, Resolution = 0.5, Frequency = 2, PeelValue = 0.25, StableValue = 0.1, StableTime = 1.5 };
                Assert.True(calibrator.PressureModelSetRange(range).IsCorrect);
                // The unit and the pressure type are written as their integer values, and the
                // fractions keep decimal points even under de-DE.
                Assert.Equal($"1,{(int)PressureUnit.kPa},{(int)PressureType.G},0.5,2,0,0.25,0,0,0.1,1.5", dpc.Values["DIAG:PM:RANG"]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.True(calibrator.SetSourceValue_mV(new Voltage(1500, VoltageUnit.mV)).IsCorrect);
            // 1500 mV set through the mV setter reads back through the V getter as 1.5 V, the same
            // quantity in another unit.
            Assert.Equal(new Voltage(1.5, VoltageUnit.V), calibrator.GetSourceValue_V().Result);
            Assert.True(calibrator.SetmADriveMode(mADriveMode.ToDriveExternalCurrent).IsCorrect);
            Assert.Equal(mADriveMode.ToDriveExternalCurrent, calibrator.GetmADriveMode().Result);

            // The controller is a second driver on the same host and sees the same stub state.
            var controller = Device<DPCEXDevice>(host);
            Assert.True(controller.SetPressureControlMode(DevicePressureControlMode.VENT).IsCorrect);
            Assert.Equal(DevicePressureControlMode.VENT, controller.GetPressureControlMode().Result);
            Assert.True(controller.SetPressureModelPressureType(PressureModel.ControllerModule, PressureType.G).IsCorrect);
            // ControllerModule writes its type letter under the PRESsure:MODule1 key.
            Assert.Equal("G", dpc.Values["PRESsure:MODule1:PTYPe"]);
        }

        [Fact]
        public void TcChannelSettingIsReadBack()
        {
            var dpc = new DpcexInstrument();
            using var host = new TcpInstrumentHost(dpc);
            var calibrator = Device<DPCEXCalibratorDevice>(host);

            calibrator.ChannelTCType(TCSensorTypes.K);
            calibrator.ChannelTCUnit(TC_UNIT.F);
            calibrator.Channel_TC_StateFault(StateFault.High);
            // Three separate TC setters are read back together in one config.
            var config = calibrator.GetChannelTCConfig().Result;
            Assert.Equal(TCSensorTypes.K, config.TCSensorTypes);
            Assert.Equal(TC_UNIT.F, config.TCUnit);
            Assert.Equal(StateFault.High, config.StateFault);

            calibrator.ChannelRTDType(RTDSensorTypes.Pt100_385);
            calibrator.ChannelRTDUnit(TC_UNIT.F);
            var rtd = calibrator.GetChannelRTDConfig().Result;
            Assert.Equal((RTDSensorTypes.Pt100_385, TC_UNIT.F), (rtd.RTDSensorTypes, rtd.RTDUnit));

            // The reference junction state is the status reply's second field.
            dpc.Values["CHAN:TCSTATUS"] = "1,0";
            Assert.Equal("0", calibrator.ChannelTCRJTypeState().Result);
            // Only the success flag of the recheck is checked.
            Assert.True(calibrator.ChannelTCRJRecheck(30, 3).IsCorrect);

            var logger = Device<DPCEXDataLoggerDevice>(host);
            Assert.True(logger.SetRTD2Config(new RTDConfigStruct { RTDSensorTypes = RTDSensorTypes.ohm, OhmWires = OhmWires.W4, OhmRanges = OhmRanges.Range4000 }).IsCorrect);
            // The logger's RTD2 config round-trips, and the ohm range is the field checked.
            Assert.Equal(OhmRanges.Range4000, logger.GetRTD2Config().Result.OhmRanges);
        }

        [Fact]
        public void DocumentorTaskIsCreatedReadBackAndDeleted()
        {
            var dpc = new DpcexInstrument();
            using var host = new TcpInstrumentHost(dpc);
            var documentor = Device<DPCEXDocumentorDevice>(host);
            // The header's Id is the key later used for deletion, and its Category decides which
            // task count changes.
            var header = new TTask { Id = "a1b2", Category = (uint)InstrumentCategory.PressureTransmitter, Name = "PT-101" };
            var instrument = new PressureInstrument { basicInfor = new Selbera.Comm.Devices.DPCEX.Instrument { Model = "3051" } };
            // This one encoded Result is passed for both result arguments, and AsLeftResult is
            // checked below.
            var result = Pb(new Result { runInfo = new RunInfo { calibrationNum = 3 } });

            Assert.True(documentor.CreateTaskInstrument(header.Id, Pb(header), Pb(instrument), result, result).Result);
            Assert.Equal(1, documentor.GetTaskCount(InstrumentCategory.PressureTransmitter).Result);
            // Counts are kept per category, so the switch category stays at 0.
            Assert.Equal(0, documentor.GetTaskCount(InstrumentCategory.PressureSwitch).Result);
            // Assert.Single returns the one catalog entry, and GetTaskInstrumentAll then takes
            // that entry to load the task.
            var listed = Assert.Single(documentor.GetTaskCatalog(InstrumentCategory.PressureTransmitter, 0, 10).Result);
            Assert.Equal("PT-101", listed.Name);

            var all = documentor.GetTaskInstrumentAll(listed).Result;
            Assert.Equal("3051", all.PressureInstrument.basicInfor.Model);
            Assert.Equal(3u, all.AsLeftResult.runInfo.calibrationNum);

            Assert.True(documentor.DeleteTaskByGuid(1, new List<string> { "a1b2" }).Result);
            // Deleting by the header's Id brings the transmitter count back to 0.
            Assert.Equal(0, documentor.GetTaskCount(InstrumentCategory.PressureTransmitter).Result);
        }

        [Fact]
        public void VersionsSystemAndDdLibraryAsTheTestBenchCallsThem()
        {
            var dpc = new DpcexInstrument();
            dpc.Values["VERSion:ES:FIRMware"] = "ES-EX V1.2.0.3";
            using var host = new TcpInstrumentHost(dpc);
            var dpcex = Device<DPCEXBase>(host);

            Assert.Equal("ES-EX V1.2.0.3", dpcex.GetVersion_ES_FIRMware().Result);
            Assert.True(dpcex.SetVersion_TMS_HARDware("TMS V2.0").IsCorrect);
            Assert.Equal("TMS V2.0", dpcex.GetVersion_TMS_HARDware().Result);
            var when = new DateTime(2024, 3, 5, 14, 30, 15);
            // Date and time are set by separate calls from one DateTime, and each getter is
            // compared only on its own part.
            Assert.True(dpcex.SetSystemDate(when).IsCorrect && dpcex.SetSystemTime(when).IsCorrect);
            Assert.Equal(when.Date, dpcex.GetSystemDate().Result);
            Assert.Equal(when.TimeOfDay, dpcex.GetSystemTime().Result.TimeOfDay);
            Assert.True(dpcex.SetLanguage(1).IsCorrect);
            Assert.Equal(1, dpcex.GetLanguageID().Result);

            // The DD library: files go up in Base64 blocks and count only when whole.
            var file = Path.Combine(Path.GetTempPath(), "dd", "1151.json");
            // Clearing the library first makes the count of 1 below depend only on this test.
            dpcex.HardDDDeleteAll();
            Assert.True(dpcex.StartHardDDFile(file).Result);
            Assert.True(dpcex.HardDDDataDownload(Convert.ToBase64String(new byte[] { 1, 2, 3 })).Result);
            Assert.True(dpcex.HardDDDataDownload(Convert.ToBase64String(new byte[] { 4, 5 })).Result);
            // The two blocks of 3 and 2 bytes add up to the size of 5 given at finish, so the file
            // is accepted.
            Assert.True(dpcex.HardDDFinish(file, 5).Result);
            Assert.True(dpcex.StartHardDDFile("short.json").Result);
            // No data went up for this file, so finishing it with size 9 fails, and it is not
            // counted.
            Assert.False(dpcex.HardDDFinish("short.json", 9).Result);
            Assert.Equal(1, dpcex.GetHardDDCount().Result);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, dpc.DdFiles["1151.json"]);
            Assert.True(dpcex.HardDDSetDate("3.1", "2024-03-05").Result);
            // The two strings given to HardDDSetDate come back as a list in the same order.
            Assert.Equal(new List<string> { "3.1", "2024-03-05" }, dpcex.GetDDVersionInfo().Result);
            // Last: the reboot starts its loader.
            Assert.True(dpcex.SoftReboot().IsCorrect);
        }

        [Fact]
        public void ManufactureDateIsReadBack()
        {
            var dpc = new DpcexInstrument();
            using var host = new TcpInstrumentHost(dpc);
            var dpcex = Device<DPCEXBase>(host);

            Assert.True(dpcex.SetDiagnosticMFRDate(new DateTime(2023, 10, 17)).IsCorrect);
            // The date written by SetDiagnosticMFRDate is read back through GetDiagnosticMFRDate2.
            Assert.Equal(new DateTime(2023, 10, 17), dpcex.GetDiagnosticMFRDate2().Result);
            Assert.True(dpcex.SetManufactureDate(new DateTime(2022, 7, 19)).IsCorrect);
            Assert.Equal(new DateTime(2022, 7, 19), dpcex.GetManufactureDate().Result);
            Assert.True(dpcex.SetDevGUID("a1b2c3").IsCorrect);
            Assert.Equal("a1b2c3", dpcex.GetDevGUID().Result);
            // A device that reports a two-digit year.
            dpc.Values["DIAGnostic:MFRDate"] = "23,10,17";
            // GetDiagnosticMFRDate expands the two-digit year 23 to the four-digit year in the
            // expected value.
            Assert.Equal(new DateTime(2023, 10, 17), dpcex.GetDiagnosticMFRDate().Result);
        }

        [Fact]
        public void ErrorRepliesAndUnreadableRepliesFail()
        {
            var dpc = new DpcexInstrument();
            dpc.Values["MEAS:VAL:CURR"] = "4.0125"; // no unit code
            using var host = new TcpInstrumentHost(dpc);
            var calibrator = Device<DPCEXCalibratorDevice>(host);

            var missing = calibrator.GetVersion_DTM_FIRMware();
            Assert.False(missing.IsCorrect);
            // A key the stub holds no reply for comes back with IsCorrect false and error code
            // -113.
            Assert.Equal("-113", missing.ErrorCode.Code);
            // A reading without its unit code fails with Fault3001 instead of returning a bare
            // number.
            Assert.Equal(iErrorCode.Fault3001, calibrator.GetMeasureValue_mA().ErrorCode);
            dpc.Values["DIAGnostic:CATEgory"] = "Multimeter";
            Assert.False(calibrator.GetCategory().IsCorrect);
            // An unknown category text makes GetCategory fail, and IsExist fails with it.
            Assert.False(calibrator.IsExist());
        }
    }
}
