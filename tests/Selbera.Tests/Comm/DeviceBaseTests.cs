/*
 * Tests the two base device kinds, SCPI_ECHO_BaseDevice and ConSTBaseDevice, against instrument
 * stubs over loopback TCP. Each test sets the stub's values or handlers, then sends queries and
 * writes. The assertions check how replies, stub exceptions, mismatched commands, unparsable
 * values and wrong addresses turn into results and iErrorCode values.
 */
using System.Net;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Devices;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.Comm
{
    public class DeviceBaseTests
    {
        /// <summary>
        /// Parses the first reply field, and a failed parse makes OnExecute&lt;double&gt; report
        /// Fault3001.
        /// </summary>
        private static bool ToDouble(string[] values, out double value) => double.TryParse(values[0], out value);

        [Fact]
        public void ScpiEchoDeviceQueriesWritesAndChecks()
        {
            var meter = new ScpiEchoInstrument();
            meter.Values["SOURce:VOLTage"] = "1.25";
            using var host = new TcpInstrumentHost(meter);
            var device = new SCPI_ECHO_BaseDevice(IPAddress.Loopback, host.Port);

            var read = device.OnExecute<double>(ToDouble, "SOURce:VOLTage?");
            Assert.True(read.IsCorrect);
            Assert.Equal(1.25, read.Result);

            Assert.True(device.OnExecuteCheckError("SOURce:VOLTage 2.5").IsCorrect);
            Assert.Equal("2.5", meter.Values["SOURce:VOLTage"]);
            // Two queries sent in one call come back joined by a semicolon.
            Assert.Equal("2.5;2.5", device.OnExecute("SOURce:VOLTage?", "SOURce:VOLTage?").Result);
            device.Close();
        }

        [Fact]
        public void ScpiEchoErrorsComeBackAsErrorCodes()
        {
            var meter = new ScpiEchoInstrument();
            // The stub throws with a code and a description, and the checked write returns both as
            // its ErrorCode.
            meter.Handlers["SOURce:VOLTage"] = args => throw new InstrumentException("-222", "Data out of range");
            meter.NoEcho.Add("OTHER?");
            // OTHER? is not echoed, and its reply names MEAS?, a different command, which
            // AnalyseResult maps to Fault2002.
            meter.Handlers["OTHER?"] = args => "MEAS?,OK,1";
            using var host = new TcpInstrumentHost(meter);
            var device = new SCPI_ECHO_BaseDevice(IPAddress.Loopback, host.Port) { RetryCount = 1, RetryTimeSpan = 10 };

            var write = device.OnExecuteCheckError("SOURce:VOLTage 99");
            Assert.False(write.IsCorrect);
            Assert.Equal("-222", write.ErrorCode.Code);
            Assert.Equal("Data out of range", write.ErrorCode.Description);
            // With RetryCount 1 the failed write holds two entries in Content.
            Assert.Equal(2, write.Content.Count);

            // A reply to another command, and a value the parser refuses.
            Assert.Equal(iErrorCode.Fault2002, device.AnalyseResult(out string _, out iErrorCode code, device.Execute("OTHER?")) ? null : code);
            meter.Values["SOURce:VOLTage"] = "abc";
            // Clearing the handlers makes the stub answer from Values, which here holds the
            // unparsable abc.
            meter.Handlers.Clear();
            Assert.Equal(iErrorCode.Fault3001, device.OnExecute<double>(ToDouble, "SOURce:VOLTage?").ErrorCode);
            device.Close();
        }

        [Fact]
        public void ConSTDeviceQueriesWritesAndChecks()
        {
            var module = new ConSTInstrument { Address = 3 };
            module.Values["OVER"] = "DPS100V2.1";
            using var host = new TcpInstrumentHost(module);
            var device = new ConSTBaseDevice(IPAddress.Loopback, host.Port) { Address = 3 };

            Assert.True(device.AnalyseResult(out string version, out iErrorCode error, device.Execute(RWMark.Read, "OVER"), "OVER", 4, 3));
            Assert.Equal("DPS100V2.1", version);
            // The address is written zero-padded to three digits.
            Assert.Equal("003:R:OVER", module.Requests.ToArray()[0]);

            Assert.True(device.AnalyseResult(out string ok, out error, device.Execute(RWMark.Write, "OCODE", "SN9"), "OCODE", 4, 3));
            Assert.Equal("OK", ok);
            // The string[] overload returns the reply's fields.
            Assert.True(device.AnalyseResult(out string[] fields, out error, device.Execute(RWMark.Read, "OCODE"), "OCODE", 4));
            Assert.Equal(new[] { "SN9" }, fields);
            device.Close();
        }

        [Fact]
        public void ConSTErrorsAndStrayRepliesComeBackAsErrorCodes()
        {
            var module = new ConSTInstrument();
            module.Handlers["OZERO"] = (mark, values) => throw new InstrumentException("1014");
            module.Values["OVER"] = "V1.0";
            using var host = new TcpInstrumentHost(module);
            var device = new ConSTBaseDevice(IPAddress.Loopback, host.Port) { Address = 1 };

            Assert.False(device.AnalyseResult(out string _, out iErrorCode error, device.Execute(RWMark.Write, "OZERO", "1"), "OZERO", 4, 3));
            // The stub's exception code reaches the caller as an iErrorCode of 1014.
            Assert.Equal(new iErrorCode("1014"), error);
            // Expecting OTYPE for an OVER reply gives Fault2002, the same mismatch code as in the
            // SCPI test.
            Assert.False(device.AnalyseResult(out string _, out error, device.Execute(RWMark.Read, "OVER"), "OTYPE", 4, 3));
            Assert.Equal(iErrorCode.Fault2002, error);
            // Changing the two numeric arguments from 4, 3 to 5, 4 makes the check fail with
            // Fault2001.
            Assert.False(device.AnalyseResult(out string _, out error, device.Execute(RWMark.Read, "OVER"), "OVER", 5, 4));
            Assert.Equal(iErrorCode.Fault2001, error);

            // The stub keeps its default address while the device now targets 9, and the result is
            // Fault0000.
            device.Address = 9;
            Assert.False(device.AnalyseResult(out string _, out error, device.Execute(RWMark.Read, "OVER"), "OVER", 4, 3));
            Assert.Equal(iErrorCode.Fault0000, error);
            device.Close();
        }
    }
}
