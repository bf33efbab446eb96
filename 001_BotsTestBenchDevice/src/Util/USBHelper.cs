using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Selbera.IO.USB;

namespace Bots.TestBench.Util
{
    public static class USBHelper
    {
        /// <summary>The serial ports behind USB, by where they plug in (elsewhere than Windows).</summary>
        public static string SerialByPath { get; set; } = "/dev/serial/by-path";

        /// <summary>
        /// USB serial ports: location → port name. On Windows the location is the device's
        /// location information (e.g. Port_#0002.Hub_#0001) and the port COMn; elsewhere it is the
        /// device's name under /dev/serial/by-path and the port the device it links to.
        /// </summary>
        public static Dictionary<string, string> GatherUsbInformation()
        {
            Dictionary<string, string> ports = new Dictionary<string, string>();
            if (OperatingSystem.IsWindows())
            {
                List<USBClass.DeviceProperties> devices = new List<USBClass.DeviceProperties>();
                USBClass.GetAllUSBDevice(ref devices);
                foreach (USBClass.DeviceProperties device in devices)
                {
                    string port = Regex.Match(device.FriendlyName ?? string.Empty, @"\((COM\d+)\)").Groups[1].Value;
                    if (port.Length > 0 && !string.IsNullOrEmpty(device.DeviceLocation)) ports[device.DeviceLocation] = port;
                }
            }
            else if (Directory.Exists(SerialByPath))
            {
                foreach (string link in Directory.GetFiles(SerialByPath))
                {
                    string target = new FileInfo(link).LinkTarget;
                    if (target != null) ports[Path.GetFileName(link)] = Path.GetFullPath(Path.Combine(SerialByPath, target));
                }
            }
            return ports;
        }
    }
}
