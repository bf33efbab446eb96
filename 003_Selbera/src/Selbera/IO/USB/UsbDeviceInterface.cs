using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace Core { }

namespace Selbera.IO.USB
{
    /// <summary>
    /// An opened WinUSB device, picked by VID and PID and, when a location is given, by the port
    /// location that its Enum registry key records.
    /// </summary>
    public class UsbDeviceInterface
    {
        private readonly UsbDevice device;

        private UsbDeviceInterface(UsbDevice device)
        {
            this.device = device;
        }

        public bool IsOpen { get { return device.IsOpen; } }

        public bool Close() { return device.Close(); }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID) { return device.OpenEndpointReader(readEndpointID); }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID) { return device.OpenEndpointWriter(writeEndpointID); }

        /// <summary>
        /// Null when no such device is present or it cannot be opened.
        /// </summary>
        public static UsbDeviceInterface OpenUsbDevice(UsbDeviceFinder finder, string location)
        {
            foreach (UsbRegistry registry in UsbDevice.AllDevices)
            {
                if (registry.Vid != finder.Vid || registry.Pid != finder.Pid) continue;
                if (!string.IsNullOrEmpty(location))
                {
                    using (Microsoft.Win32.RegistryKey key = RegistryAccess.GetDeviceKey(registry.SymbolicName))
                    {
                        if (key == null || (key.GetValue("LocationInformation") as string) != location) continue;
                    }
                }
                UsbDevice device;
                if (registry.Open(out device)) return new UsbDeviceInterface(device);
            }
            return null;
        }
    }
}
