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

        public override string ToString() => ToCommConfigKey();
    }

    public class USBConfig : CommConfig
    {
        public ushort Vid { get; set; }

        public ushort Pid { get; set; }

        /// <summary>USB location; empty for the first device with this VID and PID.</summary>
        public string Location { get; set; }

        public override CommSettings GetCommSettings() => new UsbCommSettings(Vid, Pid, Location);

        public override string ToCommConfigKey() => string.Format("USB:{0:X4}:{1:X4}:{2}", Vid, Pid, Location);
    }

    public class SerialPortConfig : CommConfig
    {
        public string SPName { get; set; }

        public int Bauds { get; set; } = 9600;

        public int DataBits { get; set; } = 8;

        public StopBits StopBits { get; set; } = StopBits.One;

        public Parity Parity { get; set; } = Parity.None;

        public override CommSettings GetCommSettings() => new SerialPortCommSettings(SPName, Bauds, DataBits, StopBits, Parity);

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
