using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using Bots.TestBench.Device.Base.Comm;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// 通讯方式
    /// </summary>
    public enum CommType
    {
        USB,
        SerialPort,
        Ethernet,
    }

    /// <summary>
    /// 通讯设置: one entry of Settings/CommunicationSettings.xml, the ports the scan probes for it.
    /// </summary>
    public class CommunicationSetting
    {
        public CommType CommType { get; set; }

        /// <summary>USB: the devices' VID and PID.</summary>
        public ushort Vid { get; set; }

        public ushort Pid { get; set; }

        /// <summary>Serial: the port; empty for every serial port of the computer.</summary>
        public string SPName { get; set; }

        public int Bauds { get; set; } = 9600;

        /// <summary>Ethernet: the device's (or its serial-device server's) address.</summary>
        public string IP { get; set; }

        public int Port { get; set; }

        /// <summary>The entry's position in the file.</summary>
        public int Priority { get; set; }

        /// <summary>
        /// The ports of this entry: the USB device with the VID and PID, each serial port, or the
        /// one network address.
        /// </summary>
        public List<CommConfig> ToCommConfigs()
        {
            switch (CommType)
            {
                case CommType.USB:
                    return new List<CommConfig> { new USBConfig { Vid = Vid, Pid = Pid } };
                case CommType.SerialPort:
                    string[] names = string.IsNullOrEmpty(SPName) ? SerialPort.GetPortNames() : new string[] { SPName };
                    return names.Select(n => (CommConfig)new SerialPortConfig { SPName = n, Bauds = Bauds }).ToList();
                default:
                    return new List<CommConfig> { new EthernetConfig { IP = IP, Port = Port } };
            }
        }
    }
}
