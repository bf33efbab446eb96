using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Scanister;

namespace Bots.TestBench.Device.Base.Comm
{
    /// <summary>
    /// One port the terminal scans: it builds the Selbera comm settings of the port and names the
    /// port by a key that is the same for the same port.
    /// </summary>
    public abstract class CommConfig
    {
        public abstract CommSettings GetCommSettings();

        public abstract string ToCommConfigKey();

        /// <summary>The version the device on this port answers the scanner's probes with; empty when none.</summary>
        public string GetScanResult()
        {
            return ConSTScanister.ScanVersionStr(CommBuilder.CreateCommClient(GetCommSettings()));
        }
    }

    public class USBConfig : CommConfig
    {
        public ushort Vid { get; set; }

        public ushort Pid { get; set; }

        public override CommSettings GetCommSettings() => new UsbCommSettings(Vid, Pid);

        public override string ToCommConfigKey() => string.Format("USB:{0:X4}:{1:X4}", Vid, Pid);
    }

    public class SerialPortConfig : CommConfig
    {
        public string SPName { get; set; }

        public int Bauds { get; set; } = 9600;

        public override CommSettings GetCommSettings() => new SerialPortCommSettings(SPName, Bauds, 8, StopBits.One, Parity.None);

        public override string ToCommConfigKey() => SPName;
    }

    public class EthernetConfig : CommConfig
    {
        public string IP { get; set; }

        public int Port { get; set; }

        public override CommSettings GetCommSettings() => new SocketCommSettings(IPAddress.Parse(IP), Port, true);

        public override string ToCommConfigKey() => IP + ":" + Port;
    }
}
