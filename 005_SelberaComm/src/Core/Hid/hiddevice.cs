/*
 * Delegates for HID report arrival, device removal and internal report processing, plus a struct
 * holding a HID device's size field and its vendor, product and version numbers.
 */
using System;

namespace Selbera.Comm.Core.Hid
{
    public delegate void HidReportReceivedEventHandler(object sender, HidReport report);
    public delegate void HidDeviceRemovedEventHandler(object sender, EventArgs e);

    internal delegate void HidInputReportsProcessingEventHandler(object sender, HidReport report);


    public struct HIDD_ATTRIBUTES
    {
        public int Size;
        public ushort VendorID;
        public ushort ProductID;
        public ushort VersionNumber;
    }
}
