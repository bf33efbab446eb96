using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Selbera.IO.USB;

namespace Bots.TestBench.Util.USBInstall
{
    /// <summary>
    /// The USB driver of the devices (Windows): whether a device has its driver, and installing the
    /// driver from the folder the terminal extracts driver.install into.
    /// </summary>
    public static class USBInstallHelper
    {
        public const string DriverFolder = "C:/Temp/driver";

        /// <summary>True when a device with this VID and PID is bound to a driver; elsewhere than Windows there is none to install.</summary>
        public static Task<bool> CheckStateAsync(ushort vid, ushort pid)
        {
            return Task.Run(() =>
            {
                if (!OperatingSystem.IsWindows()) return true;
                List<USBClass.DeviceProperties> devices = new List<USBClass.DeviceProperties>();
                return USBClass.GetUSBDevice(vid, pid, ref devices, false) && devices.Exists(d => !string.IsNullOrEmpty(d.DeviceType));
            });
        }

        /// <summary>Adds and installs every driver (.inf) of DriverFolder.</summary>
        public static Task SetupAsync()
        {
            return Task.Run(() =>
            {
                if (!OperatingSystem.IsWindows()) return;
                using (Process process = Process.Start(new ProcessStartInfo("pnputil", "/add-driver \"" + DriverFolder.Replace('/', '\\') + "\\*.inf\" /subdirs /install") { UseShellExecute = false, CreateNoWindow = true }))
                    process.WaitForExit();
            });
        }
    }
}
