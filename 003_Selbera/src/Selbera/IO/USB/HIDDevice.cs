/*
 * Finds, opens and reads a USB HID device identified by vendor id, product id and, optionally, hub
 * location. The constructors query device properties through USBClass and match a raw-input device
 * in EnumerateDevices to get a device path. A Form's window handle lets USBClass receive plug and
 * unplug notifications. Open creates an overlapped file handle and starts a background thread that
 * reads fixed-size input reports, queues them in InputReports and raises OnDataReceived on the
 * thread pool. Read, Available and ClearInBuffer share that queue under the locker object, and
 * Close or an unplug event tears the stream and handle down.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using System.Windows.Forms;
using System.Globalization;
using Selbera.Comm.Core.Hid;

namespace Selbera.IO.USB
{
    public class HIDDevice : USBDevice
    {
        #region Start init device
        /// <summary>
        /// Static, so it is shared by every instance: EnumerateDevices adds each matched raw-input
        /// handle here, and this class never removes one.
        /// </summary>
        private static Dictionary<IntPtr, KeyPressEvent> _deviceIsOpen = new Dictionary<IntPtr, KeyPressEvent>();
        #endregion

        #region DeviceID & Location
        /// <summary>
        /// Device properties last gathered by Find for this VID and PID; IsAttached scans it, so it
        /// reflects the state as of the last refresh.
        /// </summary>
        private List<DeviceProperties> _listOfDeviceProperties;
        internal override List<DeviceProperties> ListOfDeviceProperties
        {
            get
            {
                return _listOfDeviceProperties;
            }
            set
            {
                _listOfDeviceProperties = value;
            }
        }
        #endregion

        #region public properties

        /// <summary>
        /// Upper bound in milliseconds on how long the location-taking constructors keep polling
        /// EnumerateDevices; being static, a change affects every instance constructed afterwards.
        /// </summary>
        private static int deviceFindTimeout = 12000;  // unit by ms.
        public static int DeviceFindTimeout { get { return deviceFindTimeout; } set { deviceFindTimeout = value; } }

        private HidDeviceAttributes Attribute { get; set; }

        /// <summary>
        /// Filled by Open from the device's preparsed data; its input length sizes the read buffer
        /// and its output length sizes the reports built by Write.
        /// </summary>
        public HidDeviceCapabilities Capabilities { get; private set; }
        
        /// <summary>
        /// Lower-cased raw-input device name chosen by EnumerateDevices; it is empty when no match
        /// was found, and Open then refuses to run.
        /// </summary>
        public string DevicePath { get; private set; }

        public override int ReadBufferSize
        {
            get { return _readBufferSize; }
            // Values below 1 are dropped, so the previous size stays in effect.
            set
            {
                if (value < 1) return;
                _readBufferSize = value;
            }
        }

        #endregion

        #region input buffer

        /// <summary>
        /// Queue of received reports in arrival order, filled by the reader thread and drained by
        /// Read or ClearInBuffer; every access to it goes through locker.
        /// </summary>
        private List<HidReport> InputReports = new List<HidReport>();

        private int _readBufferSize = 4096;

        private object locker = new object();

        /// <summary>
        /// Returns null rather than an empty list when no bytes are queued, and copies each queued
        /// report into event args without removing it from the queue.
        /// </summary>
        internal override List<USBDataReceivedEventArgs> GetInputDatas()
        {
            if (Available < 1) return null;

            List<USBDataReceivedEventArgs> data = new List<USBDataReceivedEventArgs>();
            data.Clear();
            lock (locker)
            {
                HidReport[] hidReports = InputReports.ToArray();
                for (int i = 0; i < hidReports.Length; i++)
                {
                    data.Add(new USBDataReceivedEventArgs(hidReports[i].GetBytes(), hidReports[i].Size));
                }
            }

            return data;
        }

        /// <summary>
        /// Counts bytes, not reports: the Size of every queued report is summed, so two 64-byte
        /// reports give 128.
        /// </summary>
        public override int Available
        {
            get
            {
                int count = 0;
                lock (locker)
                {
                    HidReport[] hidReports = InputReports.ToArray();
                    for (int i = 0; i < hidReports.Length; i++)
                    {
                        count += hidReports[i].Size;
                    }
                }

                return count;
            }
        }

        #endregion

        /****** device changed ******/

        public override bool IsAttached
        {
            get
            {
                // VID, PID and location must all match, so the same model plugged into another
                // port does not count as this device.
                foreach (DeviceProperties i in _listOfDeviceProperties)
                {
                    if (i.VID == this.DeviceProperties.VID &&
                        i.PID == this.DeviceProperties.PID &&
                        i.DeviceLocation == this.DeviceProperties.DeviceLocation) 
                        return true;
                }
                return false;
            }
        }


        internal override bool RegisterForDeviceChange(bool Register, IntPtr WindowsHandle)
        {
            // Passes through to usbClass, which was built on the form's window handle; Dispose
            // calls this with false to stop notifications.
            return usbClass.RegisterForDeviceChange(Register, WindowsHandle);
        }

        // Windows message handling
        private void DeviceChangingFromWinMessage(int Msg, IntPtr WParam, IntPtr LParam, ref bool handled)
        {
            // The message goes to usbClass first and the property list is refreshed afterwards, so
            // IsAttached then answers from the new device state.
            usbClass.ProcessWindowsMessage(Msg, WParam, LParam, ref handled);
            Find(VID, PID, ref _listOfDeviceProperties);
        }


        /******  Event handling & proceeding incoming data from USB device ******/

        public override int WriteTimeout
        {
            // Once a stream that takes timeouts exists its timeout is the one reported, so a value
            // set before Open is not shown until it has been applied.
            get
            {
                if (Stream != null && Stream.CanTimeout) return Stream.WriteTimeout;
                return _writeTimeout;
            }
            set
            {
                _writeTimeout = value;
                // Before Open there is no stream, and a FileStream takes no timeout; the field
                // alone keeps the value then.
                if (Stream != null && Stream.CanTimeout) Stream.WriteTimeout = value;
            }
        }

        public override int ReadTimeout
        {
            get { return _readTimeout; }
            set { _readTimeout = value; }
        }

        /// <summary>
        /// Subscribers of OnDeviceChanged; raised from OnUSBDeviceChanged only when the attached
        /// state flips.
        /// </summary>
        private event EventHandler<EventArgs> _USBDeviceChanged;

        public override event EventHandler<EventArgs> OnDeviceChanged
        {
            add
            {
                _USBDeviceChanged += value;
                // Each added subscriber also hooks OnUSBDeviceChanged onto usbClass, and remove
                // unhooks one copy, keeping the two subscriptions paired.
                usbClass.OnDeviceChanged += new USBClass.USBDeviceEventHandler(OnUSBDeviceChanged);
            }
            remove
            {
                _USBDeviceChanged -= value;
                usbClass.OnDeviceChanged -= new USBClass.USBDeviceEventHandler(OnUSBDeviceChanged);
            }
        }

        private void OnUSBDeviceChanged(object sender, USBClass.USBDeviceEventArgs e)
        {
            // The attached state is captured before the refresh so that it can be compared with
            // the state after it.
            bool previous = IsAttached;
            Find(VID, PID, ref _listOfDeviceProperties);

            EventArgs t = new EventArgs();
            // A detached device is closed whether or not anyone has subscribed to OnDeviceChanged.
            if (!IsAttached) {
                this.Close();
            }
            if (_USBDeviceChanged != null)
            {
                // XOR is true only when the state changed. Going from attached to detached closes
                // the device and notifies subscribers. Going from detached to attached also calls
                // Close, which does nothing when the device is not open, then notifies so the
                // caller can call Open again.
                if (previous ^ IsAttached)
                {
                    this.Close();
                    _USBDeviceChanged(this, t);
                }
            }
        }


        private event EventHandler<USBDataReceivedEventArgs> _onDataReceived = null;
        public override event EventHandler<USBDataReceivedEventArgs> OnDataReceived
        {
            add { _onDataReceived += value; }
            remove { _onDataReceived -= value; }
        }

        private void HidDevice_OnHidInputReportReceived(object sender, HidReport report)
        {
            lock (locker)
            {
                // Queues a new HidReport built from the incoming report's id, data and size; the
                // lock keeps Read and Available from seeing the list mid-change.
                HidReport hidReport = new HidReport(report.Id, report.Data, report.Size);
                InputReports.Add(hidReport);
            }
        }

        private delegate void OnDataReveivedProceEventHandler(object sender, HidReport report);
        /// <summary>
        /// Set at the end of each constructor to HidDevice_OnHidInputReportReceived; both read
        /// paths call it to queue each report.
        /// </summary>
        private OnDataReveivedProceEventHandler _onDataReveivedProcessing = null;


        /****** Open & close USB device ******/
        internal readonly Dictionary<IntPtr, KeyPressEvent> _deviceList = new Dictionary<IntPtr, KeyPressEvent>();

        #region Constructors

        /// <summary>
        /// Picks the first properties entry whose compatible ids include the HID class. If Find
        /// succeeds but no entry qualifies, DeviceProperties is not assigned here and
        /// EnumerateDevices runs with whatever it holds.
        /// </summary>
        public HIDDevice(int vid, int pid)
        {
            // The form serves to give USBClass a window handle for device-change messages; reading
            // Handle forces the window handle to be created.
            form = new Form();
            fHandle = form.Handle;
            usbClass = new USBClass(fHandle);

            IsOpen = false;
            _vid = vid;
            _pid = pid;

            ListOfDeviceProperties = new List<DeviceProperties>();
            // Find fills the list and returns false when no device with this VID and PID is
            // present, which aborts construction.
            if (!Find(vid, pid, ref _listOfDeviceProperties))
            {
                throw (new System.Exception("Device not found"));
            }

            List<DeviceProperties> dpc= new List<DeviceProperties>();
            foreach (DeviceProperties d in ListOfDeviceProperties)
            {
                if (d.VID == vid && d.PID == pid)
                {
                    if (d.CompatibleIds.Contains("USB\\Class_03"))
                        dpc.Add(d);
                }
            }
            if(dpc.Count !=0)
            {
                this.DeviceProperties = dpc[0];
                _deviceLocation = this.DeviceProperties.DeviceLocation;
                CompatibleId = this.DeviceProperties.CompatibleIds;
            }
            // Any failure here, including a missing handle key when EnumerateDevices matched
            // nothing, leaves DevicePath empty. Open then returns false, and the constructor does
            // not throw.
            try
            {
                EnumerateDevices(_vid, _pid, this.DeviceProperties);
                DevicePath = _deviceList[handle].DeviceName.ToLower();
            }
            catch { DevicePath = string.Empty; }
            _onDataReveivedProcessing = new OnDataReveivedProceEventHandler(HidDevice_OnHidInputReportReceived);
        }

        /// <summary>
        /// Handle is the file handle that Open creates for I/O. The field handle is the raw-input
        /// device handle that EnumerateDevices picked as the key into _deviceList.
        /// </summary>
        private IntPtr Handle;
        private FileStream Stream;
        private IntPtr handle;
        /// <summary>
        /// Window handle of form, passed to USBClass.
        /// </summary>
        private IntPtr fHandle;
        private Form form;

        /// <summary>
        /// The public form of the location constructor always creates its own form and USBClass.
        /// </summary>
        public HIDDevice(int vid, int pid, string location) : this(vid, pid, location, true) { }


        internal HIDDevice(int vid, int pid, string location, bool isSingle)
        {
            // When isSingle is false, no form or USBClass is created, so this constructor leaves
            // usbClass unassigned.
            if (isSingle)
            {
                form = new Form();
                fHandle = form.Handle;
                usbClass = new USBClass(fHandle);
            }

            IsOpen = false;
            _vid = vid;
            _pid = pid;
            _deviceLocation = location;

            ListOfDeviceProperties = new List<DeviceProperties>();
            if (!Find(vid, pid, ref _listOfDeviceProperties))
            {
                throw (new System.Exception("Device not found"));
            }

            // Takes the first entry at the requested location with this VID and PID; CompatibleId
            // is set only if that entry is a HID-class device.
            foreach (DeviceProperties d in ListOfDeviceProperties)
            {
                if (_deviceLocation == d.DeviceLocation && _vid == d.VID && _pid == d.PID)
                {
                    this.DeviceProperties = d;
                    if (d.CompatibleIds.Contains("USB\\Class_03")) { CompatibleId = this.DeviceProperties.CompatibleIds; }
                    break;
                }
            }

            // Polls every 100 ms until EnumerateDevices finds a match; with the default 12000 ms
            // timeout that is roughly 120 attempts before throwing. Exceptions from
            // EnumerateDevices are not caught here and end construction.
            DateTime begin = DateTime.Now;
            while (_deviceList.Count == 0)
            {
                Thread.Sleep(100);
                EnumerateDevices(_vid, _pid, this.DeviceProperties);
                if ((DateTime.Now - begin).TotalMilliseconds > deviceFindTimeout)
                {
                    throw (new System.Exception("Device not found"));
                }
            }
            TimeSpan runTime = DateTime.Now - begin;

            try
            {
                // Only the lookup is guarded. After the loop _deviceList is non-empty, but handle
                // names one of its keys only when EnumerateDevices applied its VID and PID filter.
                DevicePath = _deviceList[handle].DeviceName.ToLower();
            }
            catch { DevicePath = string.Empty; }
            _onDataReveivedProcessing = new OnDataReveivedProceEventHandler(HidDevice_OnHidInputReportReceived);
        }

        /// <summary>
        /// Works like the previous constructor, except that isWaitForFindDevice false turns the
        /// poll into a single attempt.
        /// </summary>
        internal HIDDevice(int vid, int pid, string location, bool isSingle, bool isWaitForFindDevice)
        {
            if (isSingle)
            {
                form = new Form();
                fHandle = form.Handle;
                usbClass = new USBClass(fHandle);
            }

            IsOpen = false;
            _vid = vid;
            _pid = pid;
            _deviceLocation = location;

            ListOfDeviceProperties = new List<DeviceProperties>();
            if (!Find(vid, pid, ref _listOfDeviceProperties))
            {
                throw (new System.Exception("Device not found"));
            }

            foreach (DeviceProperties d in ListOfDeviceProperties)
            {
                if (_deviceLocation == d.DeviceLocation && _vid == d.VID && _pid == d.PID)
                {
                    this.DeviceProperties = d;
                    if (d.CompatibleIds.Contains("USB\\Class_03")) { CompatibleId = this.DeviceProperties.CompatibleIds; }
                    break;
                }
            }

            DateTime begin = DateTime.Now;
            while (_deviceList.Count == 0)
            {
                Thread.Sleep(100);
                EnumerateDevices(_vid, _pid, this.DeviceProperties);
                // When waiting is off, this throws after the first empty enumeration; otherwise it
                // throws once the timeout passes. The count check keeps a successful last attempt
                // from throwing.
                if (_deviceList.Count == 0 && ((DateTime.Now - begin).TotalMilliseconds > deviceFindTimeout || !isWaitForFindDevice))
                {
                    throw (new System.Exception("Device not found"));
                }
            }
            TimeSpan runTime = DateTime.Now - begin;

            try
            {
                DevicePath = _deviceList[handle].DeviceName.ToLower();
            }
            catch { DevicePath = string.Empty; }
            _onDataReveivedProcessing = new OnDataReveivedProceEventHandler(HidDevice_OnHidInputReportReceived);
        }

        /// <summary>
        /// Builds the instance from a property list the caller already gathered and skips Find, so
        /// no device-found check runs here.
        /// </summary>
        internal HIDDevice(int vid, int pid, string location, List<DeviceProperties> listOfDP)
        {
            form = new Form();
            fHandle = form.Handle;
            usbClass = new USBClass(fHandle);

            _vid = vid;
            _pid = pid;
            _deviceLocation = location;

            ListOfDeviceProperties = new List<DeviceProperties>();
            foreach (DeviceProperties d in listOfDP)
            {
                // There is no break, so when several entries share the location the last one wins;
                // every entry is copied into ListOfDeviceProperties either way.
                if (_deviceLocation == d.DeviceLocation)
                {
                    this.DeviceProperties = d;
                    CompatibleId = this.DeviceProperties.CompatibleIds;
                }
                ListOfDeviceProperties.Add(d);
            }
            try
            {
                EnumerateDevices(_vid, _pid, this.DeviceProperties);
                DevicePath = _deviceList[handle].DeviceName.ToLower();
            }
            catch { DevicePath = string.Empty; }
            _onDataReveivedProcessing = new OnDataReveivedProceEventHandler(HidDevice_OnHidInputReportReceived);
        }
        #endregion

        /// <summary>
        /// Rebuilds _deviceList from the raw-input device list. Each device's name is read and its
        /// HID attributes are fetched through a handle opened without read or write access.
        /// Non-keyboard devices are then matched to a SetupAPI USB node by VID/PID text and
        /// location. Entries whose attributes or location differ from the request are dropped,
        /// handle is set to the first remaining key, and the survivors are added to _deviceIsOpen.
        /// Throws Win32Exception when the first raw-input list query fails.
        /// </summary>
        internal void EnumerateDevices(int vid, int pid, DeviceProperties dp)
        {
            // _padLock serialises enumerations on this instance, because _deviceList is cleared
            // and rebuilt in place.
            lock (_padLock)
            {
                _deviceList.Clear();
                // slot numbers each added device in enumeration order and becomes its Source
                // string.
                Int32 slot = 0;
                UInt32 deviceCount = 0;
                int dwRawListSize = Marshal.SizeOf(typeof(Rawinputdevicelist));
                // With a null buffer the call only reports the device count; a zero return means
                // that query succeeded.
                if (Win32.GetRawInputDeviceList(IntPtr.Zero, ref deviceCount, (uint)dwRawListSize) == 0)
                {
                    // The block holds deviceCount entries of dwRawListSize bytes each; entry i is
                    // read at offset i times dwRawListSize.
                    IntPtr pRawInputDeviceList = Marshal.AllocHGlobal((int)(dwRawListSize * deviceCount));
                    Win32.GetRawInputDeviceList(pRawInputDeviceList, ref deviceCount, (uint)dwRawListSize);
                    for (int i = 0; i < deviceCount; i++)
                    {
                        UInt32 pcbSize = 0;
                        Rawinputdevicelist rid = (Rawinputdevicelist)
                            Marshal.PtrToStructure(new IntPtr(pRawInputDeviceList.ToInt64() + dwRawListSize * i),
                                                   typeof(Rawinputdevicelist));
                        // This first call, with a null buffer, only reports the name length in
                        // pcbSize; a zero length skips the device.
                        Win32.GetRawInputDeviceInfo(rid.hDevice, RawInputDeviceInfo.RIDI_DEVICENAME,
                                                   IntPtr.Zero, ref pcbSize);
                        if (pcbSize <= 0)
                        {
                            continue;
                        }
                        IntPtr pData = Marshal.AllocHGlobal((int)pcbSize);
                        Win32.GetRawInputDeviceInfo(rid.hDevice, RawInputDeviceInfo.RIDI_DEVICENAME,
                                                   pData, ref pcbSize);
                        string deviceName = Marshal.PtrToStringAnsi(pData);
                        // Raw-input names can begin with \??\; changing the second character gives
                        // the \\?\ form that CreateFile opens.
                        if (deviceName[1] == '?')
                        {
                            deviceName = ReplaceChar(deviceName, 1, '\\');
                        }

                        //Create a file from device
                        IntPtr handle2 = Native.CreateFile(deviceName, 0,
                               Native.FileShareRead | Native.FileShareWrite,
                               IntPtr.Zero,
                               Native.OpenExisting,
                               Native.FileFlagOverlapped,
                               IntPtr.Zero);

                        //Create a HIDDEVICEATTRIBUTES struct
                        HIDD_ATTRIBUTES device_attributes = new HIDD_ATTRIBUTES();
                        // HidD_GetAttributes requires the struct's own size to be set before the
                        // call.
                        device_attributes.Size = Marshal.SizeOf(device_attributes);
                        //Get the attributes from the device
                        if (!Native.HidD_GetAttributes(handle2, ref device_attributes))
                        {
                            // A device that does not answer HID attribute queries is skipped after
                            // its name buffer is freed.
                            Marshal.FreeHGlobal(pData);
                            continue;
                        }

                        // close the oppening device
                        try
                        {
                            // The static Close throws Win32Exception when CloseHandle fails; the
                            // exception is swallowed so one bad handle does not stop the
                            // enumeration.
                            Close(handle2);
                        }
                        catch { }

                        // Keyboards never enter _deviceList; their name buffer is still freed
                        // below.
                        if (rid.dwType != Rawinputdevicelist.RIM_TYPEKEYBOARD)
                        {
                            string name = Win32.GetDeviceDescription(deviceName);

                            // Stays empty unless a USB node below matches. An empty location then
                            // fails the later location filter, unless the requested location is
                            // empty too.
                            string deviceLocation = string.Empty;
                            string deviceBusType = "USB";
                            // Hardware ids are compared in lower case; for example, vid 0x12AB and
                            // pid 0x00C3 give "vid_12ab&pid_00c3".
                            string vidpid = "VID_" + vid.ToString("X4") + "&PID_" + pid.ToString("X4");
                            vidpid = vidpid.ToLowerInvariant();
                            IntPtr hInfoSet = USBClass.Win32Wrapper.SetupDiGetClassDevs(IntPtr.Zero, deviceBusType, IntPtr.Zero, 0x00000002 | 0x00000004);
                            UInt32 index = 0;
                            // One 1024-byte buffer is reused for every registry property read in
                            // the loop.
                            IntPtr ptrStr = Marshal.AllocHGlobal(1024);
                            UInt32 PropertyRegDataType = 0, dwSize = 0;
                            bool b = true;
                            // Walks the device set by index until SetupDiEnumDeviceInfo reports no
                            // more entries, or breaks early on the first location match.
                            while (b)
                            {
                                USBClass.Win32Wrapper.SP_DEVINFO_DATA _DeviceInfoData = new USBClass.Win32Wrapper.SP_DEVINFO_DATA();
                                _DeviceInfoData.cbSize = (UInt32)Marshal.SizeOf(_DeviceInfoData);
                                b = USBClass.Win32Wrapper.SetupDiEnumDeviceInfo(hInfoSet, index, ref _DeviceInfoData);
                                if (b)
                                {
                                    // This call only probes the size; the property is read into
                                    // ptrStr only when it fits in the 1024-byte buffer.
                                    USBClass.Win32Wrapper.SetupDiGetDeviceRegistryProperty(hInfoSet, ref _DeviceInfoData,
                                        (uint)USBClass.Win32Wrapper.SPDRP.SPDRP_HARDWAREID, ref PropertyRegDataType, IntPtr.Zero,
                                        0, ref dwSize);
                                    if (dwSize <= 1024)
                                    {
                                        if (USBClass.Win32Wrapper.SetupDiGetDeviceRegistryProperty(hInfoSet, ref _DeviceInfoData,
                                            (uint)USBClass.Win32Wrapper.SPDRP.SPDRP_HARDWAREID, ref PropertyRegDataType, ptrStr,
                                                1024, ref dwSize))
                                        {
                                            // PtrToStringAuto stops at the first null character,
                                            // so only the first hardware id of the multi-string is
                                            // compared.
                                            string strHwid = (string)Marshal.PtrToStringAuto(ptrStr);
                                            strHwid = strHwid.ToLowerInvariant();
                                            if (strHwid.Contains(vidpid))
                                            {
                                                string tem = string.Empty;
                                                if (USBClass.Win32Wrapper.SetupDiGetDeviceRegistryProperty(hInfoSet, ref _DeviceInfoData,
                                                    (uint)USBClass.Win32Wrapper.SPDRP.SPDRP_LOCATION_INFORMATION, ref PropertyRegDataType, ptrStr,
                                                        1024, ref dwSize))
                                                {
                                                    tem = (string)Marshal.PtrToStringAuto(ptrStr);
                                                }
                                                // The location must equal the requested one, and
                                                // RawKeyboard must confirm that this raw-input name
                                                // sits at that location, so a second device of the
                                                // same model elsewhere is not taken.
                                                if (tem == dp.DeviceLocation && RawKeyboard.HasNodeAtLocation(deviceName, tem))
                                                {
                                                    deviceLocation = tem;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                index++;
                            }
                            Marshal.FreeHGlobal(ptrStr);
                            
                            // DeviceVIDPID carries the attributes read above, and these later
                            // decide the VID and PID filter.
                            KeyPressEvent device = new KeyPressEvent
                            {
                                DeviceName = deviceName,
                                DeviceHandle = rid.hDevice,
                                DeviceType = Win32.GetDeviceType(rid.dwType),
                                Name = name,
                                Source = slot++.ToString(CultureInfo.InvariantCulture),
                                DeviceVIDPID = device_attributes,
                                DeviceLocation = deviceLocation
                            };
                            // avoid duplicate devices
                            if (!_deviceList.ContainsKey(rid.hDevice))
                            {
                                _deviceList.Add(rid.hDevice, device);
                            }
                            
                        }
                        Marshal.FreeHGlobal(pData);
                    }
                    Marshal.FreeHGlobal(pRawInputDeviceList);

                    // filter based on vid & pid
                    if (vid >= 0 && pid >= 0)
                    {
                        // A negative VID or PID skips this filter and leaves handle unchanged.
                        // Keys are collected first and removed afterwards, because a dictionary
                        // cannot be changed while it is being enumerated.
                        List<IntPtr> iptrlist = new List<IntPtr>();
                        foreach (IntPtr iptr in _deviceList.Keys)
                        {
                            HIDD_ATTRIBUTES att = _deviceList[iptr].DeviceVIDPID;
                            if (att.VendorID != vid || att.ProductID != pid
                                || _deviceList[iptr].DeviceLocation != dp.DeviceLocation)
                                    iptrlist.Add(iptr);
                        }
                        foreach (IntPtr iptr in iptrlist)
                        {
                            _deviceList.Remove(iptr);
                        }
                        // handle takes the first remaining key; with more than one survivor, which
                        // one comes first follows Dictionary enumeration order.
                        foreach (IntPtr iptr in _deviceList.Keys)
                        {
                            handle = iptr;
                            break;
                        }
                    }

                    // Records the matched devices in the static _deviceIsOpen table shared with
                    // other instances, skipping handles already there.
                    if (_deviceList.Count > 0)
                    {
                        foreach (IntPtr iptr in _deviceList.Keys)
                        {
                            if (!_deviceIsOpen.ContainsKey(iptr))
                            {
                                _deviceIsOpen.Add(iptr, _deviceList[iptr]);
                            }
                        }
                    }

                    return;
                }
            }

            // Reached only when the initial count query fails, after the lock has been released.
            throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        #region enumerate & get

        /// <summary>
        /// Lists every present HID-class interface whose path can be opened for reading and
        /// writing, with its strings, VID, PID and version; devices that refuse the open are
        /// skipped silently.
        /// </summary>
        public static List<HidDeviceAttributes> Enumerate()
        {
            Guid system_hid_guid;
            Native.HidD_GetHidGuid(out system_hid_guid);
            List<HidDeviceAttributes> retval = new List<HidDeviceAttributes>();

            // Get the list of all hid class devices
            IntPtr info = Native.SetupDiGetClassDevs(ref system_hid_guid, null, IntPtr.Zero,
                Native.DigcfPresent | Native.DigcfDeviceInterface);

            // Get device interface data
            var ifcdata = new Native.DeviceInterfaceData();
            ifcdata.Size = Marshal.SizeOf(ifcdata);

            uint idx = 0;
            // Iterates interfaces by index until SetupDiEnumDeviceInterfaces returns false.
            // GetPath throws on failure, which ends the whole enumeration.
            while (Native.SetupDiEnumDeviceInterfaces(info, 0, ref system_hid_guid, idx, ref ifcdata))
            {
                string path = GetPath(info, ref ifcdata);

                // open the device
                IntPtr handle = Native.CreateFile(path, Native.GenericRead | Native.GenericWrite,
                   Native.FileShareRead | Native.FileShareWrite, IntPtr.Zero, Native.OpenExisting,
                   Native.FileFlagOverlapped, IntPtr.Zero);

                if (handle != Native.INVALID_HANDLE_VALUE)
                {
                    string manufacturer = GetManufacturer(handle);
                    string product = GetProduct(handle);
                    string serial = GetSerialNumber(handle);

                    // get config info
                    HIDD_ATTRIBUTES attr = GetHidd_Attribute(handle);

                    HidDeviceAttributes att = new HidDeviceAttributes(product, serial,
                        manufacturer, path, attr.VendorID, attr.ProductID, attr.VersionNumber);

                    retval.Add(att);

                    // The static Close throws Win32Exception if CloseHandle fails, and that
                    // exception reaches the caller.
                    Close(handle);
                }
                idx++;
            }

            if (!Native.SetupDiDestroyDeviceInfoList(info))
            {
            }

            return retval;
        }

        /// <summary>
        /// Copies every USB device that USBClass reports for this VID and PID into ListOfDP,
        /// clearing the list first even if the lookup fails, and returns USBClass's result. VID and
        /// PID come from the arguments, not from the device.
        /// </summary>
        public static bool Find(Int32 vid, Int32 pid, ref List<DeviceProperties> ListOfDP)
        {
            List<USBClass.DeviceProperties> ListOfDPKeyboad = new List<USBClass.DeviceProperties>();
            bool r = USBClass.GetUSBDevice((UInt32)vid, (UInt32)pid, ref ListOfDPKeyboad, false, null);
            ListOfDP.Clear();
            foreach (USBClass.DeviceProperties v in ListOfDPKeyboad)
            {
                DeviceProperties DP = new DeviceProperties();
                DP.VID = vid; DP.PID = pid;
                DP.CompatibleIds = v.CompatibleIds;
                DP.ClassGuid = v.ClassGuid;
                DP.COMPort = v.COMPort;
                DP.DeviceClass = v.DeviceClass;
                DP.DeviceDescription = v.DeviceDescription;
                DP.DeviceLocation = v.DeviceLocation;
                DP.DeviceManufacturer = v.DeviceManufacturer;
                DP.DevicePath = v.DevicePath;
                DP.DevicePhysicalObjectName = v.DevicePhysicalObjectName;
                DP.DeviceType = v.DeviceType;
                DP.FriendlyName = v.FriendlyName;
                // The keyboard subclass-and-protocol id is tested first because a keyboard's ids
                // also satisfy the plain HID class test; anything else falls back to WinUSB.
                if (v.CompatibleIds.Contains("USB\\Class_03&SubClass_01&Prot_01"))
                    DP.USBType = USBsType.HIDKeyboard;
                else
                    if (v.CompatibleIds.Contains("USB\\Class_03"))
                        DP.USBType = USBsType.HIDDevice;
                    else
                        DP.USBType = USBsType.WinUSB;
                ListOfDP.Add(DP);
            }
            return r;
        }

        /// <summary>
        /// Groups every reported HID device except keyboard-class ones by VID and PID, and returns
        /// true when at least one group exists.
        /// </summary>
        public static bool FindHidDevice(out Dictionary<USBVidPid, List<DeviceProperties>> allHIDDevice)
        {
            allHIDDevice = new Dictionary<USBVidPid, List<DeviceProperties>>();
            List<USBClass.DeviceProperties> ListOfDPKeyboad = new List<USBClass.DeviceProperties>();
            bool r = USBClass.GetAllHIDDevice(ref ListOfDPKeyboad);

            foreach (USBClass.DeviceProperties v in ListOfDPKeyboad)
            {
                if (v.ClassGuid.ToLower() == DeviceClassGuid.Keyboard)
                    continue;

                DeviceProperties DP = new DeviceProperties();
                // Expects lower-case "vid" and "pid" in the hardware id. The +4 skips the label
                // and separator, then four hex digits are parsed; for example, "vid_12ab&pid_00c3"
                // gives 4779 and 195.
                Int32 vid = Convert.ToInt32(v.HardwareID.Substring(v.HardwareID.IndexOf("vid") + 4, 4), 16);
                Int32 pid = Convert.ToInt32(v.HardwareID.Substring(v.HardwareID.IndexOf("pid") + 4, 4), 16);
                DP.VID = vid;
                DP.PID = pid;
                DP.CompatibleIds = v.CompatibleIds;
                DP.ClassGuid = v.ClassGuid;
                DP.COMPort = v.COMPort;
                DP.DeviceClass = v.DeviceClass;
                DP.DeviceDescription = v.DeviceDescription;
                DP.DeviceLocation = v.DeviceLocation;
                DP.DeviceManufacturer = v.DeviceManufacturer;
                DP.DevicePath = v.DevicePath;
                DP.DevicePhysicalObjectName = v.DevicePhysicalObjectName;
                DP.DeviceType = v.DeviceType;
                DP.FriendlyName = v.FriendlyName;
                DP.USBType = USBsType.HIDDevice;
                USBVidPid TVidPid = new USBVidPid((uint)vid, (uint)pid);
                
                // Devices with the same VID and PID at different locations share one list.
                if (allHIDDevice.ContainsKey(TVidPid))
                {
                    allHIDDevice[TVidPid].Add(DP);
                }
                else
                {
                    List<DeviceProperties> LBerryList = new List<DeviceProperties>();
                    LBerryList.Add(DP);
                    allHIDDevice.Add(TVidPid, LBerryList);
                }

            }

            return allHIDDevice.Count > 0;
        }

        /// <summary>
        /// Open HID Device.
        /// </summary>
        /// <returns>True if successful, false if not.</returns>
        public override bool Open()
        {
            // Refuses when construction found no device path or the device is no longer in the
            // property list. A second call on an open device returns true without reopening.
            if (string.IsNullOrEmpty(DevicePath) || !IsAttached) return false;
            if (IsOpen) return true;

            // Opened overlapped, which the FileStream below, created with isAsync true, expects.
            Handle = Native.CreateFile(DevicePath, Native.GenericRead | Native.GenericWrite,
                Native.FileShareRead | Native.FileShareWrite, IntPtr.Zero, Native.OpenExisting,
                 Native.FileFlagOverlapped, IntPtr.Zero);

            if (Handle == Native.INVALID_HANDLE_VALUE)
            {
                return false;
            }

            Capabilities = GetDeviceCapabilities(Handle);
            // ownsHandle is false, so disposing the stream leaves the handle open, and Close calls
            // CloseHandle on it separately. The buffer size is the input report length, which must
            // be positive.
            Stream = new FileStream(new SafeFileHandle(Handle, false),
                FileAccess.ReadWrite, (int)Capabilities.InputReportByteLength, true);

            // IsOpen is set before the reader starts because Close checks it. The thread is a
            // background thread, so it does not keep the process alive.
            IsOpen = true;
            _onGoing = new Thread(new ThreadStart(Ongoing)); _onGoing.IsBackground = true;
            _onGoing.Priority = ThreadPriority.Highest;
            _onGoing.Start();
            return true;
        }

        private Thread _onGoing = null;
        private object _padLock = new object();

        /// <summary>
        /// Reader loop on its own thread; each Read returns one input report of
        /// InputReportByteLength bytes. Non-interrupt reports are queued and, when there are
        /// subscribers, passed to them on a thread-pool task, so handlers for consecutive reports
        /// may run concurrently or out of order. Any exception, such as the one the blocked read
        /// gets when Close runs from another thread, closes the device and ends the thread.
        /// </summary>
        private void Ongoing()
        {
            while (true)
            {
                // A new buffer is allocated on each iteration, so no two reports share an array.
                Byte[] Buffer = new Byte[Capabilities.InputReportByteLength];
                try
                {
                    if (Stream.Read(Buffer, 0, (Int32)Capabilities.InputReportByteLength) > 0)
                    {
                        HidReport report = new HidReport(Buffer);
                        if (!report.IsIrqReport)
                        {
                            // The report is queued before subscribers are notified, so a handler
                            // that calls Read can find it.
                            _onDataReveivedProcessing(this, report);
                            if (_onDataReceived != null)
                            {
                                USBDataReceivedEventArgs d = new USBDataReceivedEventArgs(report.GetBytes(), report.Size);
                                System.Threading.Tasks.Task.Run(() => _onDataReceived?.Invoke(this, d));
                            }
                        }
                    }
                }
                catch
                {
                    // wire pulled out
                    this.Close();
                    return;
                }
            }

        }
        /// <summary>
        /// Close an open HID device.
        /// </summary>
        public override bool Close()
        {
            // Calling Close on a closed device does nothing and still returns true.
            if (IsOpen)
            {
                if (Stream != null)
                {
                    // The stream is closed first, then pending overlapped I/O on the raw handle is
                    // cancelled, and only then is the handle closed.
                    Stream.Close();
                    Stream.Dispose();
                }

                if (Environment.OSVersion.Version.Major > 5)    // CancelIoEx is not available on XP
                {
                    Native.CancelIoEx(Handle, IntPtr.Zero);
                }
                Native.CloseHandle(Handle);

                IsOpen = false;
                return true;
            }
            return true;
        }

        #endregion

        #region read / write

        /// <summary> Start an asynchronous read. </summary>
        private void BeginRead()
        {
            // Starts one asynchronous report read whose buffer travels as the async state; any
            // failure to start is swallowed, which ends this read chain.
            try
            {
                byte[] buf = new byte[Capabilities.InputReportByteLength];
                Stream.BeginRead(buf, 0, buf.Length, new AsyncCallback(CompletedRead), buf);
            }
            catch
            {
            }
        }

        /// <summary> Called when an asynchronous read finishes. </summary>
        protected void CompletedRead(IAsyncResult iar)
        {
            // Recovers the buffer passed to BeginRead; EndRead fills it before it is wrapped in a
            // HidReport.
            byte[] buf = (byte[])iar.AsyncState;
            try
            {
                Stream.EndRead(iar);
                HidReport report = new HidReport(buf);

                if (!report.IsIrqReport)
                {
                    _onDataReveivedProcessing(this, report);
                    if (_onDataReceived != null)
                    {
                        USBDataReceivedEventArgs d = new USBDataReceivedEventArgs(report.GetBytes(), report.Size);
                        System.Threading.Tasks.Task.Run(() => _onDataReceived?.Invoke(this, d));
                    }
                }

                // The next read is started only after this report is handled, so at most one read
                // from this chain is pending.
                BeginRead();
            }
            catch (IOException)
            {
                // An IOException closes the device and sends subscribers an empty event args on
                // this thread rather than on a task; other exceptions are not caught here.
                this.Close();
                if (_onDataReceived != null)
                {
                    _onDataReceived(this, new USBDataReceivedEventArgs());
                }
            }
        }

        /// <summary> Write an output report. </summary>
        public override bool Write(Byte[] buffer)
        {
            if (IsOpen && Stream != null)
            {
                // The caller's bytes go out as report id 0, sized to the device's output report
                // length.
                return WriteReport(new HidReport((Byte)0, buffer, (Int32)Capabilities.OutputReportByteLength));
            }
            return false;
        }
        public override bool Write(Byte[] buffer, Int32 timeout, out Int32 transferLength)
        {
            // The timeout is applied through WriteTimeout, and transferLength is set to
            // buffer.Length whatever Write returns.
            WriteTimeout = timeout;
            bool b = Write(buffer);
            transferLength = buffer.Length;
            return b;
        }

        public bool WriteReport(HidReport report)
        {
            if (IsOpen && Stream != null)
            {
                try
                {
                    // Writes Size bytes of the report and flushes them to the device before
                    // returning; any exception is turned into false.
                    Stream.Write(report.GetBytes(), 0, report.Size);
                    Stream.Flush();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }


        /// <summary> Clears the input buffer. </summary>
        public override void ClearInBuffer()
        {
            lock (locker)
            {
                InputReports.Clear();
            }
        }

        /// <summary> Reads "count" reports from the input buffer. </summary>
        public override bool Read(out Byte[] buffer, Int32 count)
        {
            // count is a number of reports, not bytes. When fewer reports are queued than asked
            // for, the whole queue is returned instead. Otherwise the first count reports are
            // joined: three 64-byte reports with count 2 give 128 bytes and leave one report
            // queued.
            buffer = null;
            // GetInputDatas and Available enter locker again on the same thread, which Monitor
            // allows, so this does not deadlock.
            lock (locker)
            {
                List<USBDataReceivedEventArgs> inputDatas = GetInputDatas();
                // Null means no bytes are queued, so the method returns false with buffer still
                // null.
                if (inputDatas == null) return false;

                if (count > inputDatas.Count)
                {
                    return Read(out buffer);
                }

                List<Byte> bufTemp = new List<Byte>();
                for (int i = 0; i < count; i++)
                {
                    Byte[] dummy = new byte[inputDatas[i].Count];
                    // Only Count bytes of each report buffer are taken.
                    Array.ConstrainedCopy(inputDatas[i].Buffer, 0, dummy, 0, inputDatas[i].Count);
                    bufTemp.AddRange(dummy);
                }

                buffer = bufTemp.ToArray();

                // Removes exactly the reports that were copied; the lock keeps the reader thread
                // from adding any between the copy and the removal.
                InputReports.RemoveRange(0, count);
            }
            return buffer.Length != 0;
        }


        /// <summary> Reads the entire buffer. </summary>
        public override bool Read(out Byte[] buffer)
        {
            buffer = null;
            lock (locker)
            {
                List<USBDataReceivedEventArgs> inputDatas = GetInputDatas();
                if (inputDatas == null) return false;

                List<Byte> bufTemp = new List<Byte>();
                for (int i = 0; i < inputDatas.Count; i++)
                {
                    Byte[] dummy = new byte[inputDatas[i].Count];
                    Array.ConstrainedCopy(inputDatas[i].Buffer, 0, dummy, 0, inputDatas[i].Count);
                    bufTemp.AddRange(dummy);
                }

                buffer = bufTemp.ToArray();

                // Clears under the same lock as the copy, so a report arriving meanwhile waits and
                // is kept for the next read.
                InputReports.Clear();
            }

            return buffer.Length != 0;
        }
        #endregion

        #region == private ==

        /// <summary>
        /// When the preparsed data cannot be obtained, the capabilities come from a zeroed
        /// HIDP_CAPS, so every report length reads as 0.
        /// </summary>
        internal static HidDeviceCapabilities GetDeviceCapabilities(IntPtr hidHandle)
        {
            Native.HIDP_CAPS caps = new Native.HIDP_CAPS();
            IntPtr lpData = default(IntPtr);

            if (Native.HidD_GetPreparsedData(hidHandle, ref lpData))
            {
                Native.HidP_GetCaps(lpData, ref caps);
                // The preparsed data is freed right after HidP_GetCaps has read it.
                Native.HidD_FreePreparsedData(lpData);
            }

            return new HidDeviceCapabilities(caps);
        }

        private static string GetPath(IntPtr hInfoSet, ref Native.DeviceInterfaceData iface)
        {
            Native.DeviceInterfaceDetailData det_data = new Native.DeviceInterfaceDetailData();
            UInt32 size = (UInt32)Marshal.SizeOf(det_data);

            // This is here because the structure size defined is
            // wrong on 64 bit Windows installations.
            det_data.Size = (Marshal.SizeOf(typeof(IntPtr)) == 8) ? 8 : 5;

            // size is passed both as the buffer size and as the out required size, so the detail
            // struct must be large enough to hold the path.
            bool rc = Native.SetupDiGetDeviceInterfaceDetail(hInfoSet, ref iface, ref det_data, size, ref size, IntPtr.Zero);
            if (!rc)
            {
                // The parameterless Win32Exception constructor takes the last Win32 error.
                throw new Win32Exception();
            }
            return det_data.DevicePath;
        }

        private static string GetManufacturer(IntPtr handle)
        {
            // Holds up to 256 characters; an empty result means the device supplied no
            // manufacturer string, and the product and serial helpers below work the same way.
            StringBuilder sb = new StringBuilder(256);
            string result = string.Empty;
            if (Native.HidD_GetManufacturerString(handle, sb, sb.Capacity))
            {
                result = sb.ToString();
            }
            return result;
        }

        private static string GetProduct(IntPtr handle)
        {
            StringBuilder sb = new StringBuilder(256);
            string result = string.Empty;
            if (Native.HidD_GetProductString(handle, sb, sb.Capacity))
            {
                result = sb.ToString();
            }
            return result;
        }

        private static string GetSerialNumber(IntPtr handle)
        {
            StringBuilder sb = new StringBuilder(256);
            string result = string.Empty;
            if (Native.HidD_GetSerialNumberString(handle, sb, sb.Capacity))
            {
                result = sb.ToString();
            }
            return result;
        }

        private static HIDD_ATTRIBUTES GetHidd_Attribute(IntPtr handle)
        {
            // If HidD_GetAttributes fails, the struct is returned with only Size set and VID, PID
            // and version at zero.
            HIDD_ATTRIBUTES device_attributes = new HIDD_ATTRIBUTES();
            device_attributes.Size = Marshal.SizeOf(device_attributes);
            if (!Native.HidD_GetAttributes(handle, ref device_attributes))
            {
            }

            return device_attributes;
        }
        /// <summary>
        /// Unlike the instance Close, this throws Win32Exception when CloseHandle fails.
        /// </summary>
        private static void Close(IntPtr handle)
        {
            if (!Native.CloseHandle(handle))
            {
                throw new Win32Exception();
            }
        }
        #endregion
        
        private static string ReplaceChar(string str, int index, char c)
        {
            // An out-of-range index returns the string unchanged; for example, replacing index 1
            // of "a?b" with a backslash gives "a\b".
            if (index < 0 || index > str.Length - 1) return str;
            char[] buffer = str.ToCharArray();
            buffer[index] = c;
            return new string(buffer);
        }

        #region Implement IDisposable interface
        /// <summary>
        /// Each step is wrapped separately, so a failure while closing the device still lets the
        /// form and reader thread be cleaned up; the device-change registration is dropped last.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                this.Close();
            }
            catch
            {
            }
            try
            {
                if (form != null) disoposeForm(form);
                if (_onGoing != null)
                {
                    _onGoing.Abort();
                    _onGoing = null;
                }
            }
            catch
            {
            }
            RegisterForDeviceChange(false, IntPtr.Zero);
        }

        private void disoposeForm(object sender)
        {
            // A control may be disposed only on the thread that created its handle, so off that
            // thread the call is marshalled there with Invoke and re-enters this method.
            if (form.InvokeRequired)
            {
                formDis dis = disoposeForm;
                form.Invoke(dis, new object[] { sender });
            }
            else
            {
                form.Dispose();
            }
        }
        #endregion
    }
}
