/*
 * Tests the DPC2 family of drivers and the ConST326 test bench against a DPC2Instrument served on
 * a local TCP port. The tests cover identity and versions, readings parsed into values and units,
 * settings written and read back, tasks, folders and data logger files, HART reads through the
 * host, and the firmware upgrade in CRC-checked blocks. Device builds a driver for a host through
 * the driver's (IPAddress, port) constructor. The instrument holds what was written in Values,
 * Tasks, Files and Firmware, so a test can seed state there or compare it with what the driver
 * returns. Handlers and DropRequests change or drop answers to reach the error paths.
 */
using System.Net;
using System.Text;
using Bots.TestBench.Device;
using Bots.TestBench.Device.Base.Comm;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.HartProtocal;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Stubs.Instruments;
using Selbera.Tests.BotsUpgrade;
using Xunit;
using CJCType = Selbera.Comm.Devices.DPC2.CJCType;
using HartProcessItem = Selbera.Comm.Devices.DPC2.HartProcessItem;

namespace Selbera.Tests.DPC2
{
    public class DPC2DriverTests
    {
        /// <summary>
        /// Activator looks for a public constructor that takes an IPAddress and an int; a T without
        /// one throws MissingMethodException. Every driver built here gets the same RetryTimeSpan.
        /// </summary>
        private static T Device<T>(TcpInstrumentHost host) where T : DPC2Base
        {
            var device = (T)Activator.CreateInstance(typeof(T), IPAddress.Loopback, host.Port);
            device.RetryTimeSpan = 10;
            return device;
        }

        [Fact]
        public void IdentifiesTheHostAndReadsTheVersionsTheTestBenchAsksFor()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            dpc.Values["VERSion:ES"] = "ES V2.0.1.0";
            dpc.Values["VERSion:ES:FIRMware"] = "V2.0.1.0";
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            Assert.True(device.IsExist());
            iVersion version = device.GetiVersion().Result;
            Assert.Equal(("DPC-HOST", 1, 2, 3, 4), (version.Prefix.Trim(), version.MajorVersion, version.MinorVersion, version.BuildNumber, version.Revision));
            Assert.Equal("ES V2.0.1.0", device.GetVersion(VersionType.ES).Result);
            // Underscores in the name go out as colons.
            Assert.Equal("V2.0.1.0", device.GetVersion(VersionType.ES_FIRMware).Result);
            // The request log holds the query as sent, with the version name quoted after
            // SYSTem:VERSion?.
            Assert.Contains("SYSTem:VERSion? \"ES:FIRMware\"", dpc.Requests);
            // A reply of "1" for the SD card is read as Online.
            dpc.Values["DIAGnostic:SDCard"] = "1";
            Assert.Equal(OnOFFLineState.Online, device.GetSDCardOnlineState().Result);

            var ddt = new DPC2Instrument("DDT-HOST V0.0.0.32");
            // The DDT reply is a channel name followed by three value and unit pairs: 25.5 °C from
            // the thermocouple, its 1.02 mV, and 23.1 °C at the cold junction. Each unit is sent
            // as its Value.
            ddt.Values["MEASure:VALUE"] = "TM_TC1,25.5," + TemperatureUnit.C.Value + ",1.02," + VoltageUnit.mV.Value + ",23.1," + TemperatureUnit.C.Value;
            using var ddtHost = new TcpInstrumentHost(ddt);
            var thermometer = Device<DDTDevice>(ddtHost);
            Assert.True(thermometer.IsExist());
            // The DPC2 driver finds no device on the DDT host, so IsExist tells the two hosts
            // apart by their replies.
            Assert.False(Device<DPC2Device>(ddtHost).IsExist());
            TCValue tc = thermometer.GetTCMeasureValue(DDTChannelName.CH1).Result;
            Assert.Equal((25.5, TemperatureUnit.C, 1.02, VoltageUnit.mV, 23.1), (tc.Temperature, tc.Unit, tc.ElectricValue, tc.ElectricUnit, tc.CJCValue));
        }

        [Fact]
        public void ReadingsAreParsedToValuesAndUnits()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            // Channels are separated by ';', and each has a name, a value and a unit; PM_ATM adds
            // a second pair after its pressure, which is the atmospheric temperature.
            dpc.Values["MEASure:CHANnel:VALUE"] = "EM_mA,12.0003," + CurrentUnit.mA.Value + ";PM_ExtA,100.01," + PressureUnit.kPa.Value
                + ";PM_ATM,101.3," + PressureUnit.kPa.Value + ",23.5," + TemperatureUnit.C.Value;
            dpc.Values["CALibrator:MEASure:VALUE"] = "EM_mA,4.0125," + CurrentUnit.mA.Value;
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            MeasureStruct channels = device.GetMeasureValue().Result;
            // Each channel fills its own field: EM_mA goes to Electricity, PM_ExtA to
            // PressureValueA, and the temperature from PM_ATM to AtmTemperature.
            Assert.Equal((12.0003, CurrentUnit.mA), (channels.Electricity.Value, channels.Electricity.Unit));
            Assert.Equal(new Pressure(100.01, PressureUnit.kPa), channels.PressureValueA);
            Assert.Equal(new Temperature(23.5, TemperatureUnit.C), channels.AtmTemperature);

            MeasureStruct single = device.GetCalibratorMeasureValue().Result;
            Assert.Equal(MeasureChannelType.EM_mA, single.MeasureChannelType);
            // A single reading comes back as a ValueAndUnit that holds the unit's Display text,
            // not the Value sent on the wire.
            Assert.Equal(new ValueAndUnit(4.0125, CurrentUnit.mA.Display), single.ValueAndUnit);
        }

        [Fact]
        public void SourceOutputAndMeasureChannelSettingsAreWrittenAndReadBack()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            // The instrument answers for the output value in the unit listed for the function in
            // SourceUnits, so ES_mA reports in mA.
            dpc.SourceUnits["ES_mA"] = CurrentUnit.mA.Value;
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            // The function is set before the value, and the read-back returns both: ES_mA and 12.5
            // mA.
            Assert.True(device.SetCalibratorOutputFunction(SourceChannelType.ES_mA).IsCorrect);
            Assert.True(device.SetCalibratorOutputValue(12.5).IsCorrect);
            MeasureStruct output = device.GetCalibratorOutputValue().Result;
            Assert.Equal(SourceChannelType.ES_mA, output.SourceChannelType);
            Assert.Equal(new ValueAndUnit(12.5, CurrentUnit.mA.Display), output.ValueAndUnit);

            var tc = new TCConfig { TCSensorType = TCSensorType.K, TCUnit = TemperatureUnit.C, Resolution = 2, CJCType = CJCType.Fixed, CJCValue = 20.5 };
            // Each TCConfig field set here is compared after the read, so a field lost in either
            // the write or the parse fails the test.
            Assert.True(device.SetCalibrationMeasureTCConfig(tc).IsCorrect);
            TCConfig read = device.GetCalibrationMeasureTCConfig().Result;
            Assert.Equal((TCSensorType.K, TemperatureUnit.C, 2, CJCType.Fixed, 20.5), (read.TCSensorType, read.TCUnit, read.Resolution, read.CJCType, read.CJCValue));

            // Seven queries in one request; the parser reads their answers in the order sent.
            var module = new PressureModuleConfig
            {
                Unit = PressureUnit.kPa, Resolution = 3, PressureType = PressureType.A, StableEnable = true,
                stableConfig = new StableConfig { Time = 5, Tolerance = 0.02 }, TareEnable = true, tareConfig = new TareConfig { Value = 1.5, Unit = PressureUnit.kPa }
            };
            Assert.True(device.SetCalibrationMeasurePressureModuleConfig(module).IsCorrect);
            PressureModuleConfig back = device.GetCalibrationMeasurePressureModuleConfig().Result;
            Assert.Equal((PressureUnit.kPa, 3, PressureType.A, 5, 0.02, 1.5, PressureUnit.kPa),
                (back.Unit, back.Resolution, back.PressureType, back.stableConfig.Time, back.stableConfig.Tolerance, back.tareConfig.Value, back.tareConfig.Unit));
            // The type goes out by its name.
            Assert.Equal("A", dpc.Values["CALibrator:MEASure:PRESsure:PTYPe"]);
            // The tare is written and read on its own as a Pressure of 2.5 kPa.
            Assert.True(device.SetCalibrationMeasurePressureTareConfigure(new Pressure(2.5, PressureUnit.kPa)).IsCorrect);
            Assert.Equal(new Pressure(2.5, PressureUnit.kPa), device.GetCalibrationMeasurePressureTareConfigure().Result);
        }

        [Fact]
        public void ManufactureDateIsWrittenAndReadBack()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            var made = new DateTime(2024, 3, 5, 14, 30, 15);
            Assert.True(device.SetDiagnosticMFRDate(made).IsCorrect);
            Assert.Equal(made, device.GetDiagnosticMFRDate().Result);
            // The entry date is kept apart: writing it leaves the manufacture date as it was.
            var entered = new DateTime(2024, 6, 1, 9, 0, 0);
            Assert.True(device.SetDiagnosticLFRDate(entered).IsCorrect);
            Assert.Equal(entered, device.GetDiagnosticLFRDate().Result);
            Assert.Equal(made, device.GetDiagnosticMFRDate().Result);
        }

        private static DIPressureDigitalGauge Gauge()
        {
            // The gauge reads 0 to 700 kPa in and 4 to 20 mA out through a linear transfer. It has
            // one error segment with a 0.25 % of span tolerance, judged on the output, and two
            // repeats. Each call gets a new Id, so two gauges never share a task key.
            var input = new DITRange { LRV = 0, URV = 700, Unit = "kPa", Digits = 2 };
            var output = new DITRange { LRV = 4, URV = 20, Unit = "mA", Digits = 3 };
            return new DIPressureDigitalGauge
            {
                Id = Guid.NewGuid(), Name = "PT-101", Manufacturer = "ACME", Category = InstrumentCategory.PressureDigitalGauge,
                InputRange = input, OutputRange = output, XferFunction = new DIStandardXferFunction(XferFunType.Linear, input, output),
                TError = new DITError
                {
                    CalType = ErrorCalType.Output,
                    Errors = new[] { new DISegmentError { SegmentInfo = new DITSegment { Lower = 0, Upper = 100 }, Tolerace = new DISpanErrorTolerance { Accuracy = 0.25 }, ErrorType = ErrorType.RELATIVETOSPAN } }
                },
                TestInfo = new DITTestInfo { ProcessSetting = new DITProcessSetting { Repeats = 2 } },
                PType = DIPressureType.G
            };
        }

        [Fact]
        public void TasksAndFoldersTravelAsProtobufWithTheirCrc()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            // A new instrument has no folders.
            Assert.Empty(device.GetFolderList(0, 10).Result);
            // A folder added with a null parent is listed under the empty Guid.
            Assert.True(device.AddFolder("Plant A", null).IsCorrect);
            Assert.Equal("Plant A", Assert.Single(device.GetFolderList(0, 10, Guid.Empty.ToString()).Result).Name);

            DIPressureDigitalGauge gauge = Gauge();
            Assert.True(device.AddTaskInstrument(gauge).IsCorrect);
            // The instrument stores the task under its Id, with the concrete type's name as its
            // category.
            Assert.Equal("DIPressureDigitalGauge", dpc.Tasks[gauge.Id].Category);

            // The read-back must be the same concrete type, with its ranges, transfer function and
            // tolerance kept; OutputRange.Span is 20 − 4 = 16.
            var back = Assert.IsType<DIPressureDigitalGauge>(device.GetTaskInstrument(gauge.Id.ToString()).Result);
            Assert.Equal(("PT-101", "ACME", 700.0, 16.0, 2, DIPressureType.G), (back.Name, back.Manufacturer, back.InputRange.URV, back.OutputRange.Span, back.TestInfo.ProcessSetting.Repeats, back.PType));
            var xfer = Assert.IsType<DIStandardXferFunction>(back.XferFunction);
            Assert.Equal(20.0, xfer.OutputInfo.URV);
            Assert.Equal(0.25, Assert.IsType<DISpanErrorTolerance>(back.TError.Errors[0].Tolerace).Accuracy);

            // The error the task's limits give for a reading: 12.02 mA at 50% is 0.02 mA off on a
            // 16 mA span, 0.125 %, half the 0.25 % allowed.
            ErrorResult result = TErrorCalculation.CalculateError(back, 350, 12.02);
            Assert.Equal(0.125, result.RealError.Value, 3);
            Assert.Equal(0.5, result.ErrorDeviation, 3);

            // At the 100 % point (700 kPa) the last segment's 0.5 % holds: 0.125 % is a quarter of it.
            DIPressureDigitalGauge twoSegments = Gauge();
            var upper = new DISegmentError { SegmentInfo = new DITSegment { Lower = 350, Upper = 700 }, Tolerace = new DISpanErrorTolerance { Accuracy = 0.5 }, ErrorType = ErrorType.RELATIVETOSPAN };
            // The first segment stays and the upper one follows it, so the calculation has both to
            // choose from.
            twoSegments.TError.Errors = new[] { twoSegments.TError.Errors[0], upper };
            Assert.Equal(0.25, TErrorCalculation.CalculateError(twoSegments, 700, 20.02).ErrorDeviation, 3);
        }

        [Fact]
        public void ADataLoggerFileIsListedAndRead()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            // Every field in the JSON info is a string, counts and numbers included;
            // ChannelMinMaxs ends with the channel's unit.
            string json = "{\"Guid\":\"g1\",\"Name\":\"run\",\"ActualCount\":\"2\",\"DecimalSymbolIndex\":\"46\",\"Channels\":\"P\",\"ChannelColors\":\"red\",\"ChannelMinMaxs\":\"0,1,0.5,1,0.1,kPa\"}";
            // The file body separates lines with '\r': a header row first, then one row per sample
            // with its time first.
            dpc.Files["DataLogger"] = new List<(string, string, byte[])> { ("g1", json, Encoding.UTF8.GetBytes("Time,P (0~100)kPa\r10:00,1.5\r10:01,1.6")) };
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            DataLoggerFileInfo info = Assert.Single(device.GetDataLoggerInfos(0, 10).Result);
            Assert.Equal(("g1", "run"), (info.JsonLoggerInfo.Guid, info.JsonLoggerInfo.Name));
            Assert.Equal(("P", "red", 1.0, "kPa"), (info.Channels[0], info.ChannelColors[0], info.ChannelMinMaxs[0].MaxValue, info.ChannelMinMaxs[0].ChannelUnit));
            DataLoggerStruct file = device.GetDataLoggerDatas(info);
            // The header "P (0~100)kPa" is split into the text P, the range (0~100) and the unit
            // kPa; column 0 is Time.
            Assert.Equal(("P", "(0~100)", "kPa"), (file.DataLoggerHeader[1].HeaderText, file.DataLoggerHeader[1].HeaderRange, file.DataLoggerHeader[1].HeaderUnit));
            // Row values leave out the time column, so ChnnelDatas[0] is the P column.
            Assert.Equal(new[] { 1.5, 1.6 }, file.DataLoggerFileData.Select(r => r.ChnnelDatas[0]));
            Assert.Equal("10:01", file.DataLoggerFileData[1].ChannelTime);
        }

        [Fact]
        public void CalibrationDataAreWrittenAndReadBack()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            // The point and standard lists go out as comma-separated text and come back parsed,
            // paired point by point: 4 with 4.001 and 20 with 19.998.
            var data = new CalibrationData { CalibrationItem = CalibrationItem._mA_M, Count = 2, PointListStr = "4,20", STDListStr = "4.001,19.998", CalDate = new DateTime(2024, 5, 17) };
            Assert.True(device.SetCalibrationData(data).IsCorrect);
            Assert.True(device.QueryCalibrationData(1000, CalibrationItem._mA_M, out CalibrationData read));
            Assert.Equal(new[] { 4.0, 20.0 }, read.PointList);
            Assert.Equal(new[] { 4.001, 19.998 }, read.STDList);
            Assert.Equal(new DateTime(2024, 5, 17), read.CalDate);
        }

        [Fact]
        public void HartFramesAreForwardedToTheTransmitterOnTheLoop()
        {
            // HartPVUnit 7 is read back as bar, which is HART unit code 7; HartCurrent and
            // HartPercent give the loop current and the percent of range.
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4") { HartPV = 2.5f, HartPVUnit = 7, HartCurrent = 12f, HartPercent = 50f };
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            // Polling returns the transmitter's identifier, and each later HART read is addressed
            // with it.
            HartIdentifier id = device.Polling();
            Assert.Equal(0x010203u, id.Device_ID);
            Assert.Equal(new PhysicalQuantity(2.5, PressureUnit.bar), device.GetHARTProcessValue(id, HartProcessItem.PV));
            PhysicalQuantity current = device.GetHARTProcessValue(id, HartProcessItem.PV_Current);
            Assert.Equal((12.0, "mA"), (current.Value, current.Unit.Symbol));
        }

        /// <summary>
        /// The host upgrade through the test bench's own calls (ConST326): init, the data lines
        /// written raw with the CRC of each block, the size check, then the start.
        /// </summary>
        [Fact]
        public void FirmwareGoesDownInBlocksThatTheDeviceChecks()
        {
            // The instrument opens the package with this password to read the version of the
            // program inside it.
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4") { PackagePassword = "<zip-password>" };
            dpc.Values["VERSion:Host"] = "DPC-HOST V1.2.3.4";
            using var host = new TcpInstrumentHost(dpc);
            var bench = new ConST326 { CommConfig = new EthernetConfig { IP = "127.0.0.1", Port = host.Port } };
            Assert.True(bench.Open());
            // Program supplies a real managed assembly, so its file version can be read back once
            // the host has started.
            var program = Packages.Program();
            string path = Path.GetTempFileName();
            Packages.Zip(path, "<zip-password>", ("Application/DPC.exe", program.Content));
            byte[] package = File.ReadAllBytes(path);
            File.Delete(path);
            // Each block's check value is the CRCEntity sum cut to 16 bits and sent as decimal
            // text.
            var crc = new CRCEntity(CRCCoding.加密与非加密模式);

            Assert.True(bench.UpdateInit());
            // Blocks of 20480 bytes, each base64-encoded, are added to DPC.dpcupdate; UpdateInfo
            // then reports the stored size, which must equal the whole package.
            foreach (var block in package.Chunk(20480))
                Assert.True(bench.DownloadFile("DPC.dpcupdate", Convert.ToBase64String(block), ((ushort)crc.Sum(block)).ToString()));
            Assert.True(bench.UpdateInfo("DPC.dpcupdate", out int length));
            Assert.Equal(package.Length, length);

            // A block whose CRC does not match is refused and not kept. (ConST326 takes any "1" in
            // the reply as accepted, and the echoed header 3721UPDATE holds one: only the size tells.)
            bench.DownloadFile("DPC.dpcupdate", Convert.ToBase64String(new byte[] { 1, 2, 3 }), "0");
            Assert.True(bench.UpdateInfo("DPC.dpcupdate", out length));
            Assert.Equal(package.Length, length);

            // After the start, the instrument holds exactly the bytes sent, in order, and names
            // the file it started.
            Assert.True(bench.UpdateStart("DPC.dpcupdate", true, true));
            Assert.Equal(package, dpc.Firmware["DPC.dpcupdate"].ToArray());
            Assert.Equal("DPC.dpcupdate", dpc.Started);
            // The bench leaves its marker; the host started reports the package's version.
            bench.DPC.CreateFile();
            Assert.True(bench.DPC.IsExistsFile().Result);
            Assert.True(bench.GetVersion(out string version));
            Assert.Equal("DPC-HOST " + program.Version, version);
        }

        /// <summary>
        /// The host upgrade through the driver: each data line's echoed verdict, the size, the start.
        /// </summary>
        [Fact]
        public void FirmwareGoesDownThroughTheDriver()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);
            // 30000 bytes in 10240-byte blocks give three writes of 10240, 10240 and 9520 bytes,
            // the last one short.
            byte[] package = Enumerable.Range(0, 30000).Select(i => (byte)(i * 7)).ToArray();
            var crc = new CRCEntity(CRCCoding.加密与非加密模式);

            Assert.True(device.UpdateInit().Result);
            foreach (var block in package.Chunk(10240))
                Assert.True(device.UpdateDataDownload("DPC.dpcupdate", Convert.ToBase64String(block), ((ushort)crc.Sum(block)).ToString()).Result);
            // The driver checks each line's verdict itself, so the bad block returns false and the
            // stored size stays at 30000.
            Assert.False(device.UpdateDataDownload("DPC.dpcupdate", Convert.ToBase64String(new byte[] { 1, 2, 3 }), "0").Result);
            Assert.Equal(package.Length, device.UpdateInfo("DPC.dpcupdate").Result);
            Assert.True(device.UpdateStart("DPC.dpcupdate", true, true).IsCorrect);
            Assert.Equal(package, dpc.Firmware["DPC.dpcupdate"].ToArray());
        }

        [Fact]
        public void ErrorRepliesBadCrcAndSilenceFailTheCall()
        {
            var dpc = new DPC2Instrument("DPC-HOST V1.2.3.4");
            using var host = new TcpInstrumentHost(dpc);
            var device = Device<DPC2Device>(host);

            // Starting a file that was never downloaded returns an error reply, and the response
            // carries its code, -256.
            iResponse start = device.UpdateStart("missing.dpcupdate", true, true);
            Assert.False(start.IsCorrect);
            Assert.Equal("-256", start.ErrorCode.Code);

            DIPressureDigitalGauge gauge = Gauge();
            device.AddTaskInstrument(gauge);
            // The wrapped handler adds "1" to each task reply, which breaks the reply's CRC, so
            // the driver rejects it.
            var answer = dpc.Handlers["TASK:INSTrument?"];
            dpc.Handlers["TASK:INSTrument?"] = id => answer(id) + "1";
            Assert.False(device.GetTaskInstrument(gauge.Id.ToString()).IsCorrect);

            // With no retries, one dropped request means one failed call, reported as Fault0000;
            // once the drop is used up, the next request is answered.
            device.RetryCount = 0;
            dpc.DropRequests = 1;
            iResponse<string> version = device.GetVersion();
            Assert.False(version.IsCorrect);
            Assert.Equal(iErrorCode.Fault0000, version.ErrorCode);
            Assert.True(device.IsExist());
        }
    }
}
