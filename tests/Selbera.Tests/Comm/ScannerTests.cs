/*
 * Tests the scanners against stubs: an *IDN? query, a given ConST command, the ConST version read
 * over TCP, the model read over UDP, and a port with nothing listening on it.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Scanister;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.Comm
{
    public class ScannerTests
    {
        [Fact]
        public void IdnScannerReadsTheIdentity()
        {
            var meter = new ScpiEchoInstrument();
            // Without echo the reply is just the value, which Scan returns with its newline.
            meter.NoEcho.Add("*IDN?");
            meter.Values["*IDN"] = "Maker,DPC2 V1.2.3.4,SN01";
            using var host = new TcpInstrumentHost(meter);
            Assert.Equal("Maker,DPC2 V1.2.3.4,SN01\n", IDNScanister.Scan(IPAddress.Loopback, host.Port));
        }

        [Fact]
        public void DeviceScannerSendsTheCommandGiven()
        {
            var module = new ConSTInstrument();
            module.Values["OCODE"] = "SN77";
            using var host = new TcpInstrumentHost(module);
            var cmd = new iConSTCommand(255, Selbera.Comm.Commander.ConST.RWMark.Read, "OCODE", new char[1], Encoding.ASCII);
            // The raw reply comes back with the F mark, the '\0' postfix and CR LF.
            Assert.Equal("255:F:OCODE:SN77\0\r\n", DeviceScanister.Scan(cmd, IPAddress.Loopback, host.Port));
        }

        [Fact]
        public void ConSTScannerReadsTheVersion()
        {
            var module = new ConSTInstrument();
            module.Values["OVER"] = "DPS100V2.1.0.7";
            using var host = new TcpInstrumentHost(module);
            var version = ConSTScanister.Scan(IPAddress.Loopback, host.Port);
            Assert.Equal("DPS100", version.Prefix);
            Assert.Equal(2, version.MajorVersion);
            Assert.Equal(7, version.Revision);
        }

        [Fact]
        public void ConSTScannerReadsTheModelOverUdp()
        {
            var meter = new ScpiEchoInstrument();
            meter.NoEcho.Add("*IDN?");
            meter.Values["*IDN"] = "DPC2,Maker,SN01";
            using var host = new UdpInstrumentHost(meter);
            ICommClient client = CommBuilder.CreateCommClient(new SocketCommSettings(IPAddress.Loopback, host.Port, false));
            // The model is the first comma-separated field of the identity reply.
            Assert.Equal("DPC2", ConSTScanister.ScanDeviceByCode(client));
        }

        [Fact]
        public void ConSTScannerFailsCleanlyWithNothingBehindThePort()
        {
            // Starting and stopping a listener on port 0 yields a free port with nothing behind
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // A failed scan reports a MajorVersion of -1 instead of throwing.
            Assert.Equal(-1, ConSTScanister.Scan(IPAddress.Loopback, port).MajorVersion);
        }
    }
}
