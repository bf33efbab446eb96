/*
 * Holds serializable settings for a HID-to-UART device: the vendor and product IDs go to the
 * HidCommSettings base, and this class adds the device index and the serial line settings.
 */
using System;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.IO.CP2110HID
{
    [Serializable]
    public class HidToUartCommSettings : HidCommSettings
    {
        private SerialPortCommSettings _UartConfig;
        public SerialPortCommSettings UartConfig { get { return _UartConfig; } set { _UartConfig = value; } }
        private ushort _DeviceIndex;
        /// <summary>
        /// Set only through the constructor; UartConfig, by contrast, can be replaced later.
        /// </summary>
        public ushort DeviceIndex { get { return _DeviceIndex; } private set { _DeviceIndex = value; } }
        public HidToUartCommSettings(ushort vid, ushort pid,
                                            ushort deviceIndex,
                                            SerialPortCommSettings uartConfig) : base(vid, pid)
        {
            DeviceIndex = deviceIndex;
            UartConfig = uartConfig;
        }
    }
}
