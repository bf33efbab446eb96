using System;
using System.IO.Ports;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The serial settings a device family uses when it is opened by port name alone.
    /// </summary>
    [Serializable]
    public class DefaultDeviceCommSettings
    {
        public DefaultDeviceCommSettings(bool dtrEnable, bool rtsEnable, bool enabled, int baudrate, int dataBits, StopBits stopBits, Parity parity)
        {
            DtrEnable = dtrEnable;
            RtsEnable = rtsEnable;
            Enabled = enabled;
            Baudrate = baudrate;
            DataBits = dataBits;
            StopBits = stopBits;
            Parity = parity;
        }

        public bool DtrEnable { get; set; }

        public bool RtsEnable { get; set; }

        /// <summary>
        /// When false, SetDefaultDeviceCommSettings only stores the settings.
        /// </summary>
        public bool Enabled { get; set; }

        public int Baudrate { get; set; }

        public int DataBits { get; set; }

        public StopBits StopBits { get; set; }

        public Parity Parity { get; set; }
    }
}
