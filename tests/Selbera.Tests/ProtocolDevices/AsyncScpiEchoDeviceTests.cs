/*
 * Tests the asynchronous SCPI echo device against a stub instrument served over TCP on loopback.
 * Each test fills the stub's Values and Handlers, starts the host and connects an AlarmedDevice to
 * its port. Lines queued in Unsolicited reach the device between replies. The first test checks
 * that replies still match their commands while ALARm lines go to the event handler. The second
 * checks the error codes and that the link keeps working afterwards.
 */
using System.Collections.Concurrent;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Common.Device.BaseDevicePlus;
using Selbera.Comm.Devices;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.ProtocolDevices
{
    public class AsyncScpiEchoDeviceTests
    {
        /// <summary>A device that handles the instrument's "ALARm" lines as events.</summary>
        private class AlarmedDevice : ASync_SCPI_ECHO_BaseDevice
        {
            public AlarmedDevice(int port) : base(IPAddress.Loopback, port) { }

            public BlockingCollection<AsyncSCPIEventArgs> Alarms { get; } = new BlockingCollection<AsyncSCPIEventArgs>();

            protected override void InitializeCommandEventHandlers()
            {
                // The handler keyed by the ALARm header gets the event. Storing it in a
                // BlockingCollection lets the test thread wait for it with a timeout.
                commandEventHandlers["ALARm"] = (sender, e) => Alarms.Add(e);
            }
        }

        /// <summary>
        /// Parses only the first value of a reply. A non-number makes it return false, and the
        /// second test expects that to surface as Fault3001.
        /// </summary>
        private static bool ToDouble(string[] values, out double value) => double.TryParse(values[0], out value);

        [Fact]
        public void AsyncDeviceMatchesRepliesAndRaisesUnsolicitedHeaders()
        {
            var meter = new AsyncScpiEchoInstrument();
            meter.Values["MEASure:PRESsure"] = "12.5";
            meter.Values["*IDN"] = "Maker,DPC2,SN01";
            using var host = new TcpInstrumentHost(meter);
            var device = new AlarmedDevice(host.Port);

            // An event line and a stray reply to a command nobody waits for come first.
            meter.Unsolicited.Enqueue("ALARm HIGH ALARm");
            meter.Unsolicited.Enqueue("MEASure:TEMPerature?,OK,99");
            Assert.Equal(12.5, device.OnExecute<double>(ToDouble, "MEASure:PRESsure?").Result);
            Assert.Equal("12.5", device.OnExecute("MEASure:PRESsure?").Result);
            // The forms that wait on the link itself get their reply while the reader runs.
            for (int i = 0; i < 5; i++)
                Assert.Equal(12.5, device.OnExecute<double>(ToDouble, 1, "MEASure:PRESsure?").Result);
            // Waits up to 2000 ms for the alarm. The asserts then expect the header split off and
            // the rest of the line, spaces included, as the data.
            Assert.True(device.Alarms.TryTake(out AsyncSCPIEventArgs alarm, 2000));
            Assert.Equal("ALARm", alarm.SCPICommand);
            Assert.Equal("HIGH ALARm", alarm.Data);

            Assert.True(device.OnExecuteCheckError("SOURce:PRESsure 3.5").IsCorrect);
            Assert.Equal("3.5", meter.Values["SOURce:PRESsure"]);
            // Queued just before the *IDN query, so an event line may arrive around that exchange
            // while the query must still get its own reply.
            meter.Unsolicited.Enqueue("ALARm LOW");
            Assert.Equal("Maker,DPC2,SN01", device.IDN().Result);
            device.Close();
        }

        [Fact]
        public void AsyncDeviceReportsErrorRepliesAndTimesOutOnUnreadableOnes()
        {
            var meter = new AsyncScpiEchoInstrument();
            meter.Values["MEASure:PRESsure"] = "abc";
            meter.Handlers["SOURce:PRESsure"] = _ => throw new InstrumentException("Busy");
            using var host = new TcpInstrumentHost(meter);
            var device = new AlarmedDevice(host.Port) { Policy = new iPolicy(300, 50, 1) };

            Assert.Equal(iErrorCode.Fault3001, device.OnExecute<double>(ToDouble, "MEASure:PRESsure?").ErrorCode);
            // The stub holds no value for this query, and the test expects SCPI error -113 as the
            // call's code.
            Assert.Equal(new iErrorCode("-113"), device.OnExecute<double>(ToDouble, "MEASure:FLOW?").ErrorCode);
            // A code that is no number still ends the call, and the link goes on.
            Assert.Equal(new iErrorCode("2021"), device.OnExecuteCheckError("SOURce:PRESsure 3.5").ErrorCode);
            // Once the value is readable again, the same query succeeds on the same connection.
            meter.Values["MEASure:PRESsure"] = "12.5";
            Assert.Equal(12.5, device.OnExecute<double>(ToDouble, "MEASure:PRESsure?").Result);
            device.Close();
        }
    }
}
