/*
 * Finds present USB and HID devices through setupapi and watches plugging through one subclassed
 * window. Enumerate walks the device-information set of an enumerator ("USB" or "HID") and reads
 * string properties through Property; the Get* methods then filter that list by hardware ID text.
 * The constructor hooks the window and registers it for every device-interface class.
 * ProcessWindowsMessage then turns each arrival or removal into OnDeviceChanged, and into the
 * static OnHidsChanged for the HID interface class. Win32Wrapper holds the native declarations and
 * the window subclassing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace HIDDevConn { }

namespace Selbera.IO.USB
{
    /// <summary>
    /// Lists the present USB and HID devices through setupapi, and turns the WM_DEVICECHANGE
    /// messages of one window into OnDeviceChanged, and into OnHidsChanged when a HID interface
    /// comes or goes. Where setupapi does not exist (any system but Windows) nothing is found.
    /// </summary>
    public class USBClass
    {
        /// <summary>
        /// Its wParam names the event; only a completed arrival and a completed removal are acted
        /// on.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        /// <summary>
        /// Broadcast type of a device interface, used both in the registration filter and to
        /// recognise interface broadcasts.
        /// </summary>
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        /// <summary>
        /// Compared with the class GUID of each interface broadcast to decide whether OnHidsChanged
        /// fires.
        /// </summary>
        private static readonly Guid HidInterfaceGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");

        /// <summary>
        /// One device as setupapi describes it; HardwareID is lower case ("usb\vid_1234&amp;pid_5678...").
        /// </summary>
        public struct DeviceProperties
        {
            public string HardwareID;
            public string CompatibleIds;
            public string ClassGuid;
            public string COMPort;
            public string DeviceClass;
            public string DeviceDescription;
            public string DeviceLocation;
            public string DeviceManufacturer;
            public string DevicePath;
            public string DevicePhysicalObjectName;
            public string DeviceType;
            public string FriendlyName;
        }

        public class USBDeviceEventArgs : EventArgs { }

        public delegate void USBDeviceEventHandler(object sender, USBDeviceEventArgs e);

        /// <summary>
        /// Raised for every arrival or removal this window receives, of any device type.
        /// </summary>
        public event USBDeviceEventHandler OnDeviceChanged;

        /// <summary>
        /// Static, so one subscription hears from every USBClass window; with several instances,
        /// one plug can raise it once per instance.
        /// </summary>
        public static event EventHandler OnHidsChanged;

        /// <summary>
        /// Handle from RegisterDeviceNotification; zero while not registered.
        /// </summary>
        private IntPtr notification = IntPtr.Zero;

        /// <summary>
        /// Listens to the messages of the window hwnd and registers it for device notifications.
        /// </summary>
        public USBClass(IntPtr hwnd)
        {
            // A zero handle leaves the object unhooked and unregistered, so neither event ever
            // fires for it.
            if (hwnd == IntPtr.Zero) return;
            // The handled flag is dropped, and the hook passes every message on to the window's
            // own procedure regardless.
            Win32Wrapper.HookWindow(hwnd, (msg, wParam, lParam) =>
            {
                bool handled = false;
                ProcessWindowsMessage(msg, wParam, lParam, ref handled);
            });
            RegisterForDeviceChange(true, hwnd);
        }

        /// <summary>
        /// Register sends every device-interface arrival and removal to the window; false ends that.
        /// </summary>
        public bool RegisterForDeviceChange(bool Register, IntPtr WindowsHandle)
        {
            if (!Register)
            {
                // Unregistering while not registered does nothing and returns false.
                if (notification == IntPtr.Zero) return false;
                bool done = Win32Wrapper.UnregisterDeviceNotification(notification);
                // Cleared even when unregistering fails, so a second call returns false.
                notification = IntPtr.Zero;
                return done;
            }
            Win32Wrapper.DEV_BROADCAST_DEVICEINTERFACE filter = new Win32Wrapper.DEV_BROADCAST_DEVICEINTERFACE();
            // user32 needs Size to read the filter; because all interface classes are requested
            // below, ClassGuid stays empty and is ignored.
            filter.Size = Marshal.SizeOf(filter);
            filter.DeviceType = DBT_DEVTYP_DEVICEINTERFACE;
            notification = Win32Wrapper.RegisterDeviceNotification(WindowsHandle, ref filter, Win32Wrapper.DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);
            return notification != IntPtr.Zero;
        }

        public void ProcessWindowsMessage(int Msg, IntPtr WParam, IntPtr LParam, ref bool handled)
        {
            int change = WParam.ToInt32();
            // Queries, pending removals and other device-change events are ignored here.
            if (Msg != WM_DEVICECHANGE || (change != DBT_DEVICEARRIVAL && change != DBT_DEVICEREMOVECOMPLETE)) return;
            OnDeviceChanged?.Invoke(this, new USBDeviceEventArgs());
            // LParam points at a broadcast header: the int at offset 4 is the device type, and an
            // interface broadcast's class GUID starts at offset 12, after the size, type and
            // reserved ints (3 × 4 bytes).
            if (Marshal.ReadInt32(LParam, 4) == DBT_DEVTYP_DEVICEINTERFACE && Marshal.PtrToStructure<Guid>(LParam + 12) == HidInterfaceGuid)
                OnHidsChanged?.Invoke(this, EventArgs.Empty);
            handled = true;
        }

        /// <summary>
        /// The USB devices with this VID and PID (and interface number MI, when given); COMPort is
        /// read from the friendly name when asked for.
        /// </summary>
        public static bool GetUSBDevice(UInt32 VID, UInt32 PID, ref List<DeviceProperties> ListOfDP, bool GetCOMPort, Nullable<UInt32> MI = null)
        {
            // VID 0x1234 and PID 0xABCD give "vid_1234&pid_abcd"; lower-case hex matches the
            // lower-cased HardwareID.
            string vidpid = string.Format("vid_{0:x4}&pid_{1:x4}", VID, PID);
            // MI 2 gives "&mi_02"; without MI the text is empty, and Contains("") matches every
            // device.
            string mi = MI.HasValue ? string.Format("&mi_{0:x2}", MI.Value) : string.Empty;
            // The caller's list is cleared and refilled, so it must not be null, and anything it
            // held is lost.
            ListOfDP.Clear();
            foreach (DeviceProperties dp in Enumerate("USB"))
            {
                if (!dp.HardwareID.Contains(vidpid) || !dp.HardwareID.Contains(mi)) continue;
                DeviceProperties found = dp;
                // FriendlyName "USB Serial Device (COM5)" gives "COM5"; with no match the group is
                // empty and so is COMPort.
                if (GetCOMPort) found.COMPort = Regex.Match(dp.FriendlyName, @"\((COM\d+)\)").Groups[1].Value;
                ListOfDP.Add(found);
            }
            return ListOfDP.Count > 0;
        }

        /// <summary>Every USB device whose hardware ID carries a VID and a PID.</summary>
        public static bool GetAllUSBDevice(ref List<DeviceProperties> ListOfDP)
        {
            // Replaces the caller's list, so a null list works here; entries whose hardware ID
            // lacks either text are dropped.
            ListOfDP = Enumerate("USB").FindAll(dp => dp.HardwareID.Contains("vid_") && dp.HardwareID.Contains("pid_"));
            return ListOfDP.Count > 0;
        }

        /// <summary>Every HID device whose hardware ID carries a VID and a PID.</summary>
        public static bool GetAllHIDDevice(ref List<DeviceProperties> ListOfDP)
        {
            ListOfDP = Enumerate("HID").FindAll(dp => dp.HardwareID.Contains("vid_") && dp.HardwareID.Contains("pid_"));
            return ListOfDP.Count > 0;
        }

        private static List<DeviceProperties> Enumerate(string enumerator)
        {
            List<DeviceProperties> list = new List<DeviceProperties>();
            // Off Windows, setupapi is never called and every query finds nothing.
            if (!OperatingSystem.IsWindows()) return list;
            // Present devices of every setup class that the named enumerator reports.
            IntPtr set = Win32Wrapper.SetupDiGetClassDevs(IntPtr.Zero, enumerator, IntPtr.Zero, Win32Wrapper.DIGCF_PRESENT | Win32Wrapper.DIGCF_ALLCLASSES);
            Win32Wrapper.SP_DEVINFO_DATA data = new Win32Wrapper.SP_DEVINFO_DATA();
            // cbSize must be set before SetupDiEnumDeviceInfo fills the structure; the same
            // structure is reused for each index.
            data.cbSize = (UInt32)Marshal.SizeOf(data);
            // Indexes run from 0 until SetupDiEnumDeviceInfo fails past the last device.
            for (UInt32 index = 0; Win32Wrapper.SetupDiEnumDeviceInfo(set, index, ref data); index++)
            {
                DeviceProperties dp = new DeviceProperties();
                // The hardware ID is a multi-string, and only its first entry is read (see
                // Property); it is lower-cased for the Get* filters.
                dp.HardwareID = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_HARDWAREID).ToLowerInvariant();
                dp.CompatibleIds = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_COMPATIBLEIDS);
                dp.ClassGuid = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_CLASSGUID);
                dp.DeviceClass = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_CLASS);
                dp.DeviceDescription = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_DEVICEDESC);
                dp.DeviceLocation = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_LOCATION_INFORMATION);
                dp.DeviceManufacturer = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_MFG);
                dp.DevicePhysicalObjectName = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_PHYSICAL_DEVICE_OBJECT_NAME);
                dp.DeviceType = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_SERVICE);
                dp.FriendlyName = Property(set, ref data, Win32Wrapper.SPDRP.SPDRP_FRIENDLYNAME);
                StringBuilder id = new StringBuilder(512);
                UInt32 size = 0;
                // A failed call leaves DevicePath empty rather than holding part of an ID.
                dp.DevicePath = Win32Wrapper.SetupDiGetDeviceInstanceId(set, ref data, id, id.Capacity, ref size) ? id.ToString() : string.Empty;
                list.Add(dp);
            }
            // Released once every device is read; the collected entries hold only strings copied
            // out of the set.
            Win32Wrapper.SetupDiDestroyDeviceInfoList(set);
            return list;
        }

        /// <summary>A string property, the first one of a list; empty when the device has none.</summary>
        private static string Property(IntPtr set, ref Win32Wrapper.SP_DEVINFO_DATA data, Win32Wrapper.SPDRP property)
        {
            UInt32 type = 0, size = 0;
            // Fixed 1024-byte buffer: a property that does not fit makes the call fail, and the
            // property reads as empty.
            IntPtr buffer = Marshal.AllocHGlobal(1024);
            try
            {
                // PtrToStringAuto stops at the first null character, so a multi-string property
                // yields its first entry; the result is never null, since the buffer is always
                // allocated.
                return Win32Wrapper.SetupDiGetDeviceRegistryProperty(set, ref data, (UInt32)property, ref type, buffer, 1024, ref size)
                    ? Marshal.PtrToStringAuto(buffer) : string.Empty;
            }
            finally
            {
                // Freed on every path, including when the call throws.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// setupapi and user32 calls (Windows only).
        /// </summary>
        public static class Win32Wrapper
        {
            /// <summary>
            /// Flags for SetupDiGetClassDevs: present devices only, across all setup classes.
            /// </summary>
            public const UInt32 DIGCF_PRESENT = 0x00000002;
            public const UInt32 DIGCF_ALLCLASSES = 0x00000004;
            /// <summary>
            /// Registration flag for every interface class, which leaves the filter's class GUID
            /// unused.
            /// </summary>
            internal const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;

            /// <summary>
            /// Property codes for SetupDiGetDeviceRegistryProperty; each selects one field that
            /// Enumerate reads.
            /// </summary>
            public enum SPDRP : uint
            {
                SPDRP_DEVICEDESC = 0x00000000,
                SPDRP_HARDWAREID = 0x00000001,
                SPDRP_COMPATIBLEIDS = 0x00000002,
                SPDRP_SERVICE = 0x00000004,
                SPDRP_CLASS = 0x00000007,
                SPDRP_CLASSGUID = 0x00000008,
                SPDRP_MFG = 0x0000000B,
                SPDRP_FRIENDLYNAME = 0x0000000C,
                SPDRP_LOCATION_INFORMATION = 0x0000000D,
                SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = 0x0000000E,
            }

            /// <summary>
            /// Follows SP_DEVINFO_DATA; cbSize must equal its marshalled size before use.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct SP_DEVINFO_DATA
            {
                public UInt32 cbSize;
                public Guid ClassGuid;
                public UInt32 DevInst;
                public IntPtr Reserved;
            }

            /// <summary>
            /// Follows DEV_BROADCAST_DEVICEINTERFACE; its first three ints are the header fields
            /// that ProcessWindowsMessage reads at offsets 0, 4 and 8.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal struct DEV_BROADCAST_DEVICEINTERFACE
            {
                public int Size;
                public int DeviceType;
                public int Reserved;
                public Guid ClassGuid;
                public short Name;
            }

            [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern IntPtr SetupDiGetClassDevs(IntPtr ClassGuid, string Enumerator, IntPtr hwndParent, UInt32 Flags);

            [DllImport("setupapi.dll", SetLastError = true)]
            public static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, UInt32 MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

            [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern bool SetupDiGetDeviceRegistryProperty(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, UInt32 Property,
                ref UInt32 PropertyRegDataType, IntPtr PropertyBuffer, UInt32 PropertyBufferSize, ref UInt32 RequiredSize);

            [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
            internal static extern bool SetupDiGetDeviceInstanceId(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, StringBuilder DeviceInstanceId,
                int DeviceInstanceIdSize, ref UInt32 RequiredSize);

            [DllImport("setupapi.dll", SetLastError = true)]
            internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE NotificationFilter, int Flags);

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern bool UnregisterDeviceNotification(IntPtr Handle);

            /// <summary>
            /// Window procedure signature; instances are handed to native code as function
            /// pointers.
            /// </summary>
            private delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")]
            private static extern IntPtr SetWindowLongPtr(IntPtr hWnd, int index, WndProc newProc);

            [DllImport("user32.dll", EntryPoint = "CallWindowProcW")]
            private static extern IntPtr CallWindowProc(IntPtr previous, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            /// <summary>Keeps the window procedures alive for as long as their windows may call them.</summary>
            private static readonly List<WndProc> hooks = new List<WndProc>();

            /// <summary>
            /// Subclasses the window: each message goes to onMessage, then to the window's own procedure.
            /// </summary>
            internal static void HookWindow(IntPtr hWnd, Action<int, IntPtr, IntPtr> onMessage)
            {
                // Declared before the lambda, which captures the variable, so messages reach
                // whatever procedure SetWindowLongPtr returns when assigned below.
                IntPtr previous = IntPtr.Zero;
                WndProc proc = (h, msg, wParam, lParam) =>
                {
                    onMessage(msg, wParam, lParam);
                    // The onMessage callback never stops a message; the window's own processing
                    // always runs after it.
                    return CallWindowProc(previous, h, msg, wParam, lParam);
                };
                // Stored before installation, so the collector cannot reclaim the delegate while
                // the window can still call it.
                lock (hooks) hooks.Add(proc);
                // Index -4 is GWLP_WNDPROC; the call returns the window's previous procedure.
                previous = SetWindowLongPtr(hWnd, -4, proc);
            }
        }
    }
}
