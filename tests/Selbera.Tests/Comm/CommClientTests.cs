/*
 * Runs CommBuilder's clients against in-process instrument hosts over TCP, UDP and a
 * pseudo-terminal, checking how the end of a reply is found and when a request is sent again. Ask
 * builds a client from settings, runs one SCPI command under an iPolicy and closes the client, so
 * each call uses its own connection. The echo instrument answers a query such as MEAS? with the
 * command, ",OK," and its stored value, so every expected reply starts with the command. Its
 * ReplyGapMs, DropRequests and Requests members set the reply timing, drop requests and let tests
 * count what arrived.
 */
using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.Comm
{
    public class CommClientTests
    {
        /// <summary>
        /// The line feed ends each command sent through iSCPICommand and, when given to iPolicy, is
        /// the Eof that ends a reply.
        /// </summary>
        private static readonly char[] LF = { '\n' };

        /// <summary>
        /// The finally closes the client whether Execute returns or throws, so no socket or port
        /// stays open for the next test.
        /// </summary>
        private static iResult Ask(CommSettings settings, iPolicy policy, string command = "MEAS?")
        {
            ICommClient client = CommBuilder.CreateCommClient(settings);
            try
            {
                return client.Execute(new iSCPICommand(LF, Encoding.ASCII, command), policy);
            }
            finally
            {
                client.Close();
            }
        }

        /// <summary>
        /// The key is the query's name without its question mark; the instrument answers MEAS? from
        /// it.
        /// </summary>
        private static ScpiEchoInstrument Meter()
        {
            var meter = new ScpiEchoInstrument();
            meter.Values["MEAS"] = "1.5";
            return meter;
        }

        [Fact]
        public void TcpReplyEndsOnTheEofBeforeTheIdleGap()
        {
            var meter = Meter();
            // ReplyGapMs splits the reply: "MEAS?," goes out first and the rest follows after the
            // pause.
            meter.ReplyGapMs = 30;
            using var host = new TcpInstrumentHost(meter);
            var watch = Stopwatch.StartNew();
            iResult result = Ask(new SocketCommSettings(IPAddress.Loopback, host.Port, true), new iPolicy(1000, 1500, 1, LF));
            Assert.Equal("MEAS?,OK,1.5\n", result.GetResultString());
            Assert.True(watch.ElapsedMilliseconds < 1000, "ended on the Eof, not on the 1500 ms idle gap");
        }

        [Fact]
        public void AClientIsMadeFromTheSettingsThatSaveAsWrote()
        {
            using var host = new TcpInstrumentHost(Meter());
            string file = Path.Combine(Directory.CreateTempSubdirectory("comm").FullName, "meter.xml");
            // SaveAs writes the settings, encoding included, to an XML file; the client below is
            // built from that file, so the ASCII check shows the encoding was read back.
            Assert.True(new SocketCommSettings(IPAddress.Loopback, host.Port, true) { Encoding = Encoding.ASCII }.SaveAs(file));

            ICommClient client = CommBuilder.CreateCommClient(file);
            try
            {
                Assert.Equal(Encoding.ASCII.WebName, client.Settings.Encoding.WebName);
                Assert.Equal("MEAS?,OK,1.5\n", client.Execute(new iSCPICommand(LF, Encoding.ASCII, "MEAS?"), new iPolicy(1000, 200, 1, LF)).GetResultString());
            }
            finally
            {
                client.Close();
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }

        [Fact]
        public void WithoutEofTheReplyEndsOnTheIdleGap()
        {
            var meter = Meter();
            meter.ReplyGapMs = 40;
            using var host = new TcpInstrumentHost(meter);
            var settings = new SocketCommSettings(IPAddress.Loopback, host.Port, true);
            // No Eof is given here: the 40 ms pause is shorter than the 200 ms idle gap, so the
            // whole reply arrives; with a 300 ms pause and a 100 ms gap, the read stops after
            // "MEAS?,".
            Assert.Equal("MEAS?,OK,1.5\n", Ask(settings, new iPolicy(1000, 200, 1)).GetResultString());

            meter.ReplyGapMs = 300;
            Assert.Equal("MEAS?,", Ask(settings, new iPolicy(1000, 100, 1)).GetResultString());
        }

        [Fact]
        public void NoReplyIsSentAgainUntilTheTriesAreSpent()
        {
            var meter = Meter();
            // The first request goes unanswered; with two tries the resend is answered, so the
            // instrument logs two requests.
            meter.DropRequests = 1;
            using var host = new TcpInstrumentHost(meter);
            var settings = new SocketCommSettings(IPAddress.Loopback, host.Port, true);
            iResult result = Ask(settings, new iPolicy(200, 50, 2, LF));
            Assert.True(result.IsCorrect);
            Assert.Equal(2, meter.Requests.Count);

            // One request is dropped again, but with a single try nothing is resent and the call
            // fails.
            meter.DropRequests = 1;
            Assert.False(Ask(settings, new iPolicy(200, 50, 1, LF)).IsCorrect);
        }

        [Fact]
        public void UdpRequestReply()
        {
            var meter = Meter();
            meter.Values["VOLT"] = "2.5";
            using var host = new UdpInstrumentHost(meter);
            var settings = new SocketCommSettings(IPAddress.Loopback, host.Port, false);
            // False in the settings selects UDP, so the builder returns an iUdpClient.
            Assert.IsType<iUdpClient>(CommBuilder.CreateCommClient(settings));
            Assert.Equal("MEAS?,OK,1.5\n", Ask(settings, new iPolicy(1000, 50, 1, LF)).GetResultString());

            // Replies that nobody read are dropped before the next command is sent.
            ICommClient client = CommBuilder.CreateCommClient(settings);
            try
            {
                client.ExetuteNonQuery(new iSCPICommand(LF, Encoding.ASCII, "MEAS?"), false);
                client.ExetuteNonQuery(new iSCPICommand(LF, Encoding.ASCII, "MEAS?"), false);
                // Three requests are the Ask above plus these two; the pause lets both MEAS
                // replies arrive unread, and VOLT? must still get its own answer.
                Assert.True(SpinWait.SpinUntil(() => meter.Requests.Count == 3, 2000));
                Thread.Sleep(100);
                Assert.Equal("VOLT?,OK,2.5\n", client.Execute(new iSCPICommand(LF, Encoding.ASCII, "VOLT?"), new iPolicy(1000, 50, 1, LF)).GetResultString());
            }
            finally
            {
                client.Close();
            }
        }

        [Fact]
        public void SerialRequestReplyOverAPseudoTerminal()
        {
            using var host = new PtyInstrumentHost(Meter());
            // The slave side of the pseudo-terminal is opened as a serial port at 9600 baud, 8
            // data bits, one stop bit and no parity.
            var settings = new SerialPortCommSettings(host.SlaveName, 9600, 8, StopBits.One, Parity.None);
            Assert.Equal("MEAS?,OK,1.5\n", Ask(settings, new iPolicy(1000, 50, 1, LF)).GetResultString());
        }
    }
}
