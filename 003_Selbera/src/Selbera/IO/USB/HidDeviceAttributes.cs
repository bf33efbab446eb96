/*
 * Read-only record of one HID interface's path, VID, PID, version and descriptor strings, as
 * Enumerate builds it.
 */
using System;

namespace Selbera.IO.USB
{
    public class HidDeviceAttributes
    {
        public string Path { get; private set; }
        public UInt16 Vid { get; private set; }
        public UInt16 Pid { get; private set; }
        public UInt16 VersionNumber { get; private set; }
        public string Product { get; private set; }
        public string Manufacturer { get; private set; }
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Properties are set only here, so an instance does not change after construction.
        /// </summary>
        public HidDeviceAttributes(string product, string serial, string manufacturer,
            string path, UInt16 vid, UInt16 pid, UInt16 versionNumber)
        {
            Product = product;
            SerialNumber = serial;
            Manufacturer = manufacturer;
            Path = path;
            Vid = vid;
            Pid = pid;
            VersionNumber = versionNumber;
        }

        public override string ToString()
        {
            // VID and PID print as four hex digits, so 4779 becomes 12AB. Product and SerialNumber
            // are trimmed, so neither may be null.
            return string.Format("Product={0}, VID={1:X4}, PID={2:X4}, Version={3}, SerialNumber={4}, Path={5}",
                Product.Trim(), Vid, Pid, VersionNumber, SerialNumber.Trim(), Path);
        }
    }
}
