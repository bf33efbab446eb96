/*
 * Registers a window for raw keyboard input, finds the raw input device that matches a given VID,
 * PID and location, and turns incoming raw input into KeyPressed events. EnumerateDevices lists
 * every raw input device, reads its name and HID attributes, resolves its location through the
 * setup API and HasNodeAtLocation, and then filters to the requested device. Matching handles go
 * into a static map shared by all instances. ProcessRawInput raises KeyPressed only for handles in
 * that map, so input from a device is accepted only once some instance's EnumerateDevices has
 * added its handle. Dispose removes the instance's handle from that map again.
 */
namespace Selbera.IO.USB
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Windows.Forms;
    using Selbera.Comm.Core.Hid;

    internal sealed class RawKeyboard : IDisposable
    {
        /// <summary>
        /// Static buffer reused by every ProcessRawInput call on any instance, so values read from
        /// it hold only until the next call.
        /// </summary>
        private static InputData _rawBuffer;

        internal const uint FILE_SHARE_READ = 0x00000001,
                                  FILE_SHARE_WRITE = 0x00000002,
                                  OPEN_EXISTING = 3,
                                  FILE_FLAG_OVERLAPPED = 0x40000000;

        /// <summary>
        /// The first device handle left after VID/PID filtering in EnumerateDevices. Dispose
        /// removes this handle from both device maps.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// Supplies the vendor and product IDs that EnumerateDevices stores in DeviceVIDPID and
        /// later filters on.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        internal static extern bool HidD_GetAttributes(IntPtr hFile, ref HIDD_ATTRIBUTES attributes);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr CreateFile(
            [MarshalAs(UnmanagedType.LPStr)] string strName,
            uint nAccess,
            uint nShareMode,
            IntPtr lpSecurity,
            uint nCreationFlags,
            uint nAttributes,
            IntPtr lpTemplate);

        /// <summary>
        /// Used by HasNodeAtLocation to find a device node from an instance ID and to walk up
        /// through its parents.
        /// </summary>
        [DllImport("cfgmgr32.dll", CharSet = CharSet.Auto)]
        private static extern int CM_Locate_DevNode(out uint pdnDevInst, string pDeviceID, int ulFlags);

        [DllImport("cfgmgr32.dll")]
        private static extern int CM_Get_Parent(out uint pdnDevInst, uint dnDevInst, int ulFlags);

        [DllImport("cfgmgr32.dll", CharSet = CharSet.Auto)]
        private static extern int CM_Get_DevNode_Registry_Property(uint dnDevInst, int ulProperty, out uint pulRegDataType, IntPtr Buffer, ref uint pulLength, int ulFlags);

        /// <summary>
        /// Number of keyboards.
        /// </summary>
        internal int NumberOfKeyboards { get; private set; }

        /// <summary>
        /// Raised by ProcessRawInput with a RawInputEventArg for each accepted key event, and
        /// cleared by Dispose.
        /// </summary>
        public event DeviceEventHandler KeyPressed;

        /// <summary>
        /// Opened keyboards.
        /// </summary>
        internal readonly Dictionary<IntPtr, KeyPressEvent> _deviceList =
            new Dictionary<IntPtr, KeyPressEvent>();
        /// <summary>
        /// Static, so it is shared by all instances: EnumerateDevices adds to it, Dispose removes
        /// one handle, and ProcessRawInput accepts input only from handles in it.
        /// </summary>
        private static Dictionary<IntPtr, KeyPressEvent> _deviceIsOpen =
           new Dictionary<IntPtr, KeyPressEvent>();

        private readonly object _padLock = new object();

        /// <summary>
        /// Registers hwnd for keyboard input from the generic usage page. INPUTSINK is always set;
        /// DEVNOTIFY is added only when captureOnlyInForeground is false. Throws
        /// ApplicationException if registration fails.
        /// </summary>
        internal RawKeyboard(IntPtr hwnd, bool captureOnlyInForeground)
        {
            var rid = new RawInputDevice[1];

            rid[0].UsagePage = HidUsagePage.GENERIC;
            rid[0].Usage = HidUsage.Keyboard;
            rid[0].Flags = (captureOnlyInForeground != true) ?
                                                RawInputDeviceFlags.INPUTSINK | RawInputDeviceFlags.DEVNOTIFY :
                                                RawInputDeviceFlags.INPUTSINK;
            rid[0].Target = hwnd;

            if (Win32.RegisterRawInputDevices(rid, (uint)rid.Length, (uint)Marshal.SizeOf(rid[0])) == false)
            {
                throw (new ApplicationException("Failed to register raw input device(s)."));
            }
        }

        /// <summary>
        /// Enumerates the raw input devices attached to the system.
        /// </summary>
        internal void EnumerateDevices(int vid, int pid, DeviceProperties dp)
        {
            // Rebuilds _deviceList from all raw input devices. When vid and pid are not negative,
            // it then keeps only entries matching vid, pid and dp.DeviceLocation.
            lock (_padLock)
            {
                _deviceList.Clear();

                uint deviceCount = 0;
                int dwSize = (Marshal.SizeOf(typeof(Rawinputdevicelist)));
                // Two-call pattern: this call, with a null buffer, only fills deviceCount. A
                // non-zero return skips straight to the Win32Exception at the end.
                if (Win32.GetRawInputDeviceList(IntPtr.Zero, ref deviceCount, (uint)dwSize) == 0)
                {
                    int numberOfKeyboards = 0;
                    // The buffer holds deviceCount entries of dwSize bytes each, and entry i is
                    // read at offset dwSize * i.
                    IntPtr pRawInputDeviceList = Marshal.AllocHGlobal((int)(dwSize * deviceCount));
                    Win32.GetRawInputDeviceList(pRawInputDeviceList, ref deviceCount, (uint)dwSize);

                    for (int i = 0; i < (long)deviceCount; ++i)
                    {
                        uint pcbSize = 0;

                        var rid = (Rawinputdevicelist)
                                   (Marshal.PtrToStructure(
                                                                    new IntPtr((pRawInputDeviceList.ToInt64() + (dwSize * i))),
                                                                    typeof(Rawinputdevicelist)));

                        // The name is sized first in the same way; a device that reports no name
                        // size is skipped.
                        Win32.GetRawInputDeviceInfo(rid.hDevice, RawInputDeviceInfo.RIDI_DEVICENAME, IntPtr.Zero, ref pcbSize);

                        if (pcbSize <= 0)
                        {
                            continue;
                        }

                        IntPtr pData = Marshal.AllocHGlobal((int)pcbSize);

                        Win32.GetRawInputDeviceInfo(rid.hDevice, RawInputDeviceInfo.RIDI_DEVICENAME, pData, ref pcbSize);

                        string deviceName = Marshal.PtrToStringAnsi(pData);
                        // A name starting with \??\ is rewritten to start with \\?\ before it is
                        // opened.
                        if (deviceName.Length > 1 && deviceName[1] == '?')
                        {
                            deviceName = ReplaceChar(deviceName, 1, '\\');
                        }

                        // Opened with no access rights only to query attributes. The handle is
                        // closed right afterwards, and a failure to close is ignored.
                        IntPtr devHandle = CreateFile(
                            deviceName,
                            0,
                            FILE_SHARE_READ,
                            IntPtr.Zero, OPEN_EXISTING,
                            FILE_FLAG_OVERLAPPED,
                            IntPtr.Zero);

                        HIDD_ATTRIBUTES hIDD_ATTRIBUTES = new HIDD_ATTRIBUTES();
                        hIDD_ATTRIBUTES.Size = Marshal.SizeOf(hIDD_ATTRIBUTES);

                        if (!HidD_GetAttributes(devHandle, ref hIDD_ATTRIBUTES))
                        {

                        }

                        try
                        {
                            Close(devHandle);
                        }
                        catch { }

                        // Only raw device types 1 and 2 get an entry; all others are dropped.
                        if (rid.dwType == 1 || rid.dwType == 2)
                        {
                            string name = Win32.GetDeviceDescription(deviceName);
                            string location = string.Empty;

                            string Enumerator = "USB";
                            // Example: vid 1234 and pid 10 give VID_04D2&PID_000A, which is
                            // lowercased to vid_04d2&pid_000a for the case-insensitive Contains
                            // below.
                            string searchVIDPID = "VID_" + vid.ToString("X4") + "&PID_" + pid.ToString("X4");
                            searchVIDPID = searchVIDPID.ToLowerInvariant();

                            // Walks every device the setup API lists under the USB enumerator. It
                            // looks for one whose property 0x00000001 contains the VID/PID text
                            // and whose property 0x0000000D yields the wanted location.
                            IntPtr hDevInfo = USBClass.Win32Wrapper.SetupDiGetClassDevs
                                (IntPtr.Zero, Enumerator, IntPtr.Zero, 0x00000006);

                            UInt32 dwRegType = 0;
                            IntPtr value = Marshal.AllocHGlobal(1024);

                            UInt32 RequiredSize = 0;
                            uint dwIndex = 0;
                            var bResult = true;
                            // Ends when SetupDiEnumDeviceInfo fails after the last device, or at
                            // the first location match.
                            while (bResult)
                            {
                                var devInfoData = new USBClass.Win32Wrapper.SP_DEVINFO_DATA();
                                devInfoData.cbSize = (UInt32)Marshal.SizeOf(devInfoData);

                                bResult = USBClass.Win32Wrapper.SetupDiEnumDeviceInfo(hDevInfo, dwIndex, ref devInfoData);
                                if (bResult)
                                {
                                    USBClass.Win32Wrapper.SetupDiGetDeviceRegistryProperty
                                    (hDevInfo, ref devInfoData, 0X00000001, ref dwRegType,
                                        IntPtr.Zero, 0, ref RequiredSize);//0x00000001

                                    // The first call only reports the required size; the value is
                                    // read only if it fits the 1024-byte buffer.
                                    if (RequiredSize <= 1024 && USBClass.Win32Wrapper.SetupDiGetDeviceRegistryProperty
                                        (hDevInfo, ref devInfoData, 0X00000001, ref dwRegType, value, 1024, ref RequiredSize))
                                    {
                                        string s = Marshal.PtrToStringAuto(value);

                                        s = s.ToLowerInvariant();

                                        if (s.Contains(searchVIDPID))
                                        {
                                            var v = string.Empty;

                                            if (USBClass.Win32Wrapper.SetupDiGetDeviceRegistryProperty
                                            (hDevInfo, ref devInfoData, 0x0000000D, ref dwRegType, value, 1024, ref RequiredSize))//0x0000000D
                                            {
                                                v = Marshal.PtrToStringAuto(value);
                                            }

                                            // Requires exact equality with dp.DeviceLocation, on a
                                            // node that this device sits under. With no match,
                                            // location stays empty and the filter below removes
                                            // the device.
                                            if (v == dp.DeviceLocation && HasNodeAtLocation(deviceName, v))
                                            {
                                                location = v;
                                                break;
                                            }
                                        }
                                    }
                                }
                                dwIndex++;
                            }
                            Marshal.FreeHGlobal(value);

                            // Source is a running index in text form ("0", "1", and so on) in
                            // enumeration order, counting every recorded device before filtering.
                            KeyPressEvent kpe = new KeyPressEvent
                            {
                                DeviceName = deviceName,
                                DeviceHandle = rid.hDevice,
                                DeviceType = Win32.GetDeviceType(rid.dwType),
                                Name = name,
                                Source = (numberOfKeyboards++).ToString(CultureInfo.InvariantCulture),
                                DeviceVIDPID = hIDD_ATTRIBUTES,
                                DeviceLocation = location,
                            };
                            // If the same handle appears twice, the first entry is kept.
                            if (!_deviceList.ContainsKey(rid.hDevice))
                            {
                                _deviceList.Add(rid.hDevice, kpe);
                            }

                        }
                        Marshal.FreeHGlobal(pData);
                    }
                    Marshal.FreeHGlobal(pRawInputDeviceList);

                    // With a negative vid or pid, no filtering takes place and NumberOfKeyboards
                    // and handle keep their earlier values. Otherwise, a device with matching VID
                    // and PID but a different location is still removed.
                    if (vid >= 0 && pid >= 0)
                    {
                        var key = new List<IntPtr>();
                        foreach (IntPtr l in _deviceList.Keys)
                        {
                            HIDD_ATTRIBUTES v = _deviceList[l].DeviceVIDPID;
                            if (!(v.VendorID == vid && v.ProductID == pid) || _deviceList[l].DeviceLocation != dp.DeviceLocation)//结合DeviceLocation作为唯一判断
                            {
                                key.Add(l);
                            }
                        }

                        foreach (IntPtr p in key)
                        {
                            _deviceList.Remove(p);
                        }

                        NumberOfKeyboards = _deviceList.Count;

                        // handle becomes the first remaining key, or keeps its earlier value if no
                        // entry is left.
                        foreach (IntPtr intptr in _deviceList.Keys)
                        {
                            handle = intptr;
                            break;
                        }
                    }
                    // New handles are added to the shared _deviceIsOpen; entries already there are
                    // not replaced.
                    if (_deviceList.Count > 0)
                    {
                        foreach (var intptr in _deviceList.Keys)
                        {
                            if (!_deviceIsOpen.ContainsKey(intptr))
                            {
                                _deviceIsOpen.Add(intptr, _deviceList[intptr]);
                            }
                        }
                    }

                    return;
                }

                throw (new Win32Exception(Marshal.GetLastWin32Error()));
            }
        }

        /// <summary>
        /// Throws Win32Exception with the last error if CloseHandle fails.
        /// </summary>
        private static void Close(IntPtr handle)
        {
            if (Native.CloseHandle(handle) == false)
            {
                throw (new Win32Exception());
            }
        }

        /// <summary>
        /// Reads the raw input behind hdevice, looks up the sending device in _deviceIsOpen, fills
        /// in its KeyPressEvent and raises KeyPressed. It returns without raising when nothing is
        /// open, the read size disagrees, VKey is 255, or the device is unknown.
        /// </summary>
        internal void ProcessRawInput(IntPtr hdevice)
        {
            if (_deviceIsOpen.Count == 0) return;
            int dwSize = 0;

            // The first call gets the needed size. The second must return exactly that many bytes,
            // otherwise the input is dropped.
            Win32.GetRawInputData(hdevice, DataCommand.RID_INPUT, IntPtr.Zero, ref dwSize, Marshal.SizeOf(typeof(Rawinputheader)));

            if (dwSize != Win32.GetRawInputData(hdevice, DataCommand.RID_INPUT, out _rawBuffer, ref dwSize, Marshal.SizeOf(typeof(Rawinputheader))))
            {
                Debug.WriteLine("Error getting the rawinput buffer");
                return;
            }

            int VKey = _rawBuffer.data.keyboard.VKey;
            int Flags = _rawBuffer.data.keyboard.Flags;

            if (VKey == 255)
            {
                //   discard "fake keys" which are part of an escaped sequence
                return;
            }

            KeyPressEvent kp;
            if (_deviceIsOpen.ContainsKey(_rawBuffer.header.hDevice))
            {
                lock (_padLock)
                {
                    kp = _deviceIsOpen[_rawBuffer.header.hDevice];
                }
            }
            else
            {
                Debug.WriteLine("Handle: {0} was not in the device list.", _rawBuffer.header.hDevice);
                return;
            }

            // With RI_KEY_BREAK set, the key was released and is reported as BREAK; otherwise it
            // was pressed and is reported as MAKE.
            bool isBreakKey = ((Flags & (int)RawKeyboardFlags.RI_KEY_BREAK) != 0);

            // The KeyPressEvent from _deviceIsOpen carries the device details found at
            // enumeration; these lines add this key's data before it is passed on.
            kp.DeviceHandle = _rawBuffer.header.hDevice;
            kp.KeyPressState = (isBreakKey) ? "BREAK" : "MAKE";
            kp.Message = _rawBuffer.data.keyboard.Message;
            kp.VKey = VKey;

            if (KeyPressed != null)
            {
                KeyPressed(this, new RawInputEventArg(kp));
            }
        }

        /// <summary>
        /// Returns str unchanged when index is out of range; otherwise returns a copy with that one
        /// character replaced.
        /// </summary>
        private static string ReplaceChar(string str, int index, char c)
        {
            if (index < 0 || index > str.Length - 1) return str;
            var aa = str.ToCharArray();
            aa[index] = c;
            return new string(aa);
        }

        /// <summary>
        /// Builds an instance ID by dropping the four-character prefix and everything from the last
        /// '#', then turning the remaining '#' into '\'. Example:
        /// \\?\HID#VID_04D2&amp;PID_000A#7&amp;1&amp;0&amp;0000#{...} gives
        /// HID\VID_04D2&amp;PID_000A\7&amp;1&amp;0&amp;0000.
        /// </summary>
        internal static bool HasNodeAtLocation(string deviceName, string location)
        {
            int end = deviceName.LastIndexOf('#');
            // A name whose last '#' is at index 4 or earlier has no ID to take, so it never
            // matches.
            if (end <= 4) return false;
            string instanceId = deviceName.Substring(4, end - 4).Replace('#', '\\');
            uint devInst;
            if (CM_Locate_DevNode(out devInst, instanceId, 0) != 0) return false;
            IntPtr buffer = Marshal.AllocHGlobal(1024);
            try
            {
                // Checks property 0x0000000E of the node against location, then of each parent in
                // turn. Returns true on the first match, and false once a parent lookup fails at
                // the top of the device tree.
                while (true)
                {
                    uint regType;
                    uint length = 1024;
                    if (CM_Get_DevNode_Registry_Property(devInst, 0x0000000E, out regType, buffer, ref length, 0) == 0
                        && Marshal.PtrToStringAuto(buffer) == location)
                    {
                        return true;
                    }
                    uint parent;
                    if (CM_Get_Parent(out parent, devInst, 0) != 0) return false;
                    devInst = parent;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Removes only this instance's handle from both maps, so ProcessRawInput on any instance
        /// then ignores that device. Errors here are swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                KeyPressed = null;
                _deviceList.Remove(handle);
                _deviceIsOpen.Remove(handle);
                handle = IntPtr.Zero;
            }
            catch { }
        }
    }
}
