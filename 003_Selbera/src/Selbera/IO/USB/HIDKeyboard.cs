/*
 * Turns keystrokes from a USB HID keyboard-class device into byte messages that callers read or
 * receive through an event. Each constructor finds the device through USBClass property lookups,
 * waits for the raw-input keyboard driver to list it, and records the raw device names this
 * instance owns in a static map shared by every instance. After Open, raw key events are collected
 * as virtual key codes until the terminator key is released or no key arrives for the read
 * timeout. The codes are then translated to ASCII using the Shift and Caps Lock state and queued
 * as one message. Read drains that queue under a lock, and device-change notices from USBClass
 * close the instance when its attached state flips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

using Selbera.IO.Raw;
using INPUT;

namespace Selbera.IO.USB
{
    /// <summary>
    /// Input-only device: the queue of completed messages is filled by the key-event callback and
    /// the timeout thread and drained by Read, all sharing the locker object.
    /// </summary>
    public class HIDKeyboard : USBDevice
    {
        /// <summary>
        /// Built from the hidden form's window handle and used as the source of device-change
        /// notices; it stays null when the internal constructor runs with isSingle false.
        /// </summary>
        private USBClass usbClass;
        internal static object listLock = new object();
        /// <summary>
        /// Maps each raw-input device name to the instance that claimed it, so key events can be
        /// routed to their owner; writes take listLock.
        /// </summary>
        internal static Dictionary<string, HIDKeyboard> deviceList = new Dictionary<string, HIDKeyboard>();
        /// <summary>
        /// Property entries for the devices matching this VID and PID, rebuilt by Find; IsAttached
        /// searches it for this device's own entry.
        /// </summary>
        internal List<DeviceProperties> _listOfDeviceProperties;
        internal override List<DeviceProperties> ListOfDeviceProperties
        {
            get { return _listOfDeviceProperties; }
            set { _listOfDeviceProperties = value; }
        }
        private event EventHandler<USBDataReceivedEventArgs> _onDataReceived = null;
        /// <summary>
        /// Milliseconds that AddToList keeps polling the raw-input driver before it throws a
        /// device-not-found exception.
        /// </summary>
        private static int deviceFindTimeout = 12000; // 12sec
        public static int DeviceFindTimeout
        {
            get { return HIDKeyboard.deviceFindTimeout; }
            set { HIDKeyboard.deviceFindTimeout = value; }
        }

        private int _readBufferSize = 4096;
        #region Properties
        /// <summary>
        /// Guards ReadDatas, uVKeys and bytean, which are touched by the key-event callback, the
        /// timeout thread and readers.
        /// </summary>
        private object locker = new object();
        
        /// <summary>
        /// ASCII bytes of the message being built; cleared at the start of each translation and
        /// after a message is queued.
        /// </summary>
        private List<byte> bytean = new List<byte>();
        /// <summary>
        /// Virtual key codes gathered since the last completed message: key-down codes, plus every
        /// code 16 event whether it is a press or a release.
        /// </summary>
        private List<uint> uVKeys = new List<uint>();
        /// <summary>
        /// Flipped by each code-16 entry during translation, so a press and its release cancel out.
        /// </summary>
        private bool IsShift = false;
        private  uint _readTerminator = 13;   // Enter Key
        /// <summary>
        /// Flipped on each Caps Lock key-up; letters are upper-cased when exactly one of this and
        /// IsShift is set.
        /// </summary>
        private bool IsCapsLocked = false;
        #endregion
        
        #region Variables

        internal RawInput _rawinput;
        /// <summary>
        /// Time of the latest key event from an owned device; TimeoutCheck measures idle time from
        /// here.
        /// </summary>
        private DateTime startTime;
        /// <summary>
        /// True when no message is pending; the first owned key event clears it and each flush sets
        /// it back.
        /// </summary>
        private bool IsStartRaw;
        /// <summary>
        /// TimeoutCheck keeps looping only while this field refers to its own thread; Close ends
        /// the loop by setting the field to null.
        /// </summary>
        Thread timeoutThread;
        /// <summary>
        /// Completed messages waiting for Read, one entry per message; created by ScanningGunStart.
        /// </summary>
        private List<USBDataReceivedEventArgs> ReadDatas;
        private IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// Hidden form created only to obtain a window handle for USBClass.
        /// </summary>
        private Form form;
        /// <summary>
        /// Raw-input device names this instance claimed in deviceList; only events from these names
        /// are collected here.
        /// </summary>
        private Dictionary<string, KeyPressEvent> _KeyPressDevices;
        private bool isTeminatorHold = false;
        /// <summary>
        /// Device name of the latest owned key event, used when TimeoutCheck flushes a message.
        /// </summary>
        private string iSenderName = string.Empty;
        private string iDeviceName = string.Empty;
        private bool _IsOpen = false;
        #endregion
        #region Native Methods

        /// <summary>
        /// Translates one virtual key into a character; StringProcessing passes scan code 0 and no
        /// flags.
        /// </summary>
        [DllImport("user32")]
        static extern bool ToAscii(int VirtualKey, int ScanCode, byte[] lpKeySate, ref uint
      lpChar, int uFlags);

        #endregion

        #region Public Properties

        public override int Available
        {
            // Sums bytes across all queued messages, not the number of messages: two queued
            // messages of 8 and 12 bytes give 20.
            get
            {
                int count = 0;
                USBDataReceivedEventArgs[] datas;
                lock (locker)
                {
                    datas = ReadDatas.ToArray();
                    for (int i = 0; i < datas.Length; i++)
                        count += datas[i].Count;
                }

                return count;
            }
        }

        public override int ReadBufferSize
        {
            get { return _readBufferSize; }
            set
            {
                _readBufferSize = value;
            }
        }

        public override bool IsOpen
        {
            get
            {
                return _IsOpen;
            }
        }

        public override bool IsAttached
        {
            // Matches VID, PID and DeviceLocation together, so an identical model at another
            // location does not count as this device.
            get
            {
                foreach (DeviceProperties item in this._listOfDeviceProperties)
                {
                    if (item.VID == this.DeviceProperties.VID && item.PID == this.DeviceProperties.PID && item.DeviceLocation == this.DeviceProperties.DeviceLocation)
                        return true;
                }
                return false;
            }
        }
        public Keys ReadTerminator
        {
            // Stored as a raw key code and compared against each event's virtual key code in
            // OnKeyPressing.
            get { return (Keys)_readTerminator; }
            set { _readTerminator = (uint)value; }
        }

        /// <summary>
        /// When true, the terminator's own key code is appended before translation, so its
        /// character becomes part of the message; when false the terminator only ends the message.
        /// </summary>
        public bool IsTerminatorHold
        {
            get
            {
                return this.isTeminatorHold;
            }
            set
            {
                this.isTeminatorHold = value;
            }
        }

        public override int ReadTimeout
        {
            get { return _readTimeout; }
            set { _readTimeout = value; }
        }

        public override int WriteTimeout
        {
            get { return _writeTimeout; }
            set { _writeTimeout = value; }
        }

        public override event EventHandler<EventArgs> OnDeviceChanged
        {
            // Each add attaches OnKeyboardDeviceChanged to usbClass once more, and each remove
            // detaches one, so the two subscriptions grow and shrink together.
            add
            {
                _USBDeviceChanged += value;
                this.usbClass.OnDeviceChanged += this.OnKeyboardDeviceChanged;
            }
            remove
            {
                _USBDeviceChanged -= value;
                this.usbClass.OnDeviceChanged -= this.OnKeyboardDeviceChanged;
            }
        }

        /// <summary>
        /// Compares the attached state before and after refreshing the property list; only a change
        /// in that state, such as this device being unplugged, closes the instance and raises the
        /// event. Another device arriving or leaving leaves the state unchanged, and nothing is
        /// raised.
        /// </summary>
        private void OnKeyboardDeviceChanged(object sender, USBClass.USBDeviceEventArgs eChange)
        {
            bool wasAttached = this.IsAttached;
            // Find rebuilds _listOfDeviceProperties in place, so IsAttached after this line
            // reflects the refreshed list.
            HIDKeyboard.Find(this.VID, this.PID, ref this._listOfDeviceProperties);
            EventArgs e = new EventArgs();
            if (this._USBDeviceChanged != null)
            {
                if ((wasAttached && !this.IsAttached) || (!wasAttached && this.IsAttached))
                {   
                    // Closing before raising lets handlers see IsOpen as false and call Open again
                    // once the device is back.
                    Close();

                    _USBDeviceChanged(this, e);
                }
            }
        }

        public override event EventHandler<USBDataReceivedEventArgs> OnDataReceived
        {
            // Raised from AddNewScanMessage by whichever path completed the message, the key-event
            // callback or the timeout thread, with the owning instance as sender.
            add
            {
                _onDataReceived += value;
                
            }
            remove
            {
                _onDataReceived -= value;
                
            }
        }
        #endregion
        #region Inits
        /// <summary>
        /// Picks the first entry with this VID and PID whose compatible ID is the HID boot keyboard
        /// ID, or starts with "USB" and ends with its class part. Throws when Find reports no
        /// device or when the raw-input driver does not list it within deviceFindTimeout.
        /// </summary>
        public HIDKeyboard(int vid, int pid)
        {
            _vid = vid;
            _pid = pid;
            // The form's handle must exist before USBClass is constructed from it.
            form = new Form();
            handle = form.Handle;

            this.usbClass = new USBClass(handle);

            this.ListOfDeviceProperties = new List<DeviceProperties>();

            if (HIDKeyboard.Find(vid, pid, ref this._listOfDeviceProperties) == false) // 取得与设备有关的USB设备属性信息
            {
                throw new Exception("Device not found");
            }

            List<DeviceProperties> dp = new List<DeviceProperties>();
            // Splitting on the backslash yields "USB" and "Class_03&SubClass_01&Prot_01", which
            // are matched against the start and end of each compatible ID.
            string[] arrayS = "USB\\Class_03&SubClass_01&Prot_01".Split('\\');

            foreach (DeviceProperties item in this.ListOfDeviceProperties)
            {
                if (vid == item.VID && pid == item.PID)
                {
                    if (item.CompatibleIds.Contains("USB\\Class_03&SubClass_01&Prot_01") || (item.CompatibleIds.StartsWith(arrayS[0]) && item.CompatibleIds.EndsWith(arrayS[1])))
                        dp.Add(item);
                }
            }

            // If no entry qualifies, DeviceProperties is not assigned here before RawInput is
            // built from it.
            if (dp.Count > 0)
            {
                this.DeviceProperties = dp[0];
                this._deviceLocation = dp[0].DeviceLocation;
                this.CompatibleId = dp[0].CompatibleIds;
            }

            // RawInput must exist before AddToList, which polls its keyboard driver.
            this._rawinput = new RawInput(this.DeviceProperties);

            this.AddToList(true);
            this.ScanningGunStart();
        }

        /// <summary>
        /// Same as the internal constructor with isSingle true, so a private form and USBClass are
        /// created.
        /// </summary>
        public HIDKeyboard(int vid, int pid, string location)
            :this(vid,pid,location,true)
        {
        }


        /// <summary>
        /// Selects the first entry whose VID, PID and DeviceLocation all match. CompatibleId is set
        /// here only for the HID boot keyboard ID, but ScanningGunStart later overwrites it from
        /// DeviceProperties in every case. With isSingle false, no form or USBClass is created, and
        /// usbClass stays null.
        /// </summary>
        internal HIDKeyboard(int vid, int pid, string location, bool isSingle)
        {
            VID = vid;
            PID = pid;
            _deviceLocation = location;

            if (isSingle)
            {
                form = new Form();
                handle = form.Handle;
                this.usbClass = new USBClass(handle);
            }

            this.ListOfDeviceProperties = new List<DeviceProperties>();

            if (HIDKeyboard.Find(vid, pid, ref this._listOfDeviceProperties) == false) // 取得与设备有关的USB设备属性信息
            {
                throw new Exception("Device not found");
            }

            foreach (DeviceProperties item in this.ListOfDeviceProperties)
            {
                if (vid == item.VID && pid == item.PID && location == item.DeviceLocation)
                {
                    this.DeviceProperties = item;
                    if(!string.IsNullOrEmpty(item.CompatibleIds))
                    {
                        if (item.CompatibleIds.Contains("USB\\Class_03&SubClass_01&Prot_01"))
                        {
                            this.CompatibleId = this.DeviceProperties.CompatibleIds;
                        }
                    }
                    break;
                }
            }

            this._rawinput = new RawInput(this.DeviceProperties);

            this.AddToList(true);
            this.ScanningGunStart();
        }
        /// <summary>
        /// Same as the previous constructor, except that isWaitForFindDevice false makes AddToList
        /// query the raw-input driver once and throw at once if that finds nothing.
        /// </summary>
        internal HIDKeyboard(int vid, int pid, string location, bool isSingle, bool isWaitForFindDevice)
        {
            VID = vid;
            PID = pid;
            _deviceLocation = location;

            if (isSingle)
            {
                form = new Form();
                handle = form.Handle;
                this.usbClass = new USBClass(handle);
            }

            this.ListOfDeviceProperties = new List<DeviceProperties>();

            if (HIDKeyboard.Find(vid, pid, ref this._listOfDeviceProperties) == false) // 取得与设备有关的USB设备属性信息
            {
                throw new Exception("Device not found");
            }

            foreach (DeviceProperties item in this.ListOfDeviceProperties)
            {
                if (vid == item.VID && pid == item.PID && location == item.DeviceLocation)
                {
                    this.DeviceProperties = item;
                    if (!string.IsNullOrEmpty(item.CompatibleIds))
                    {
                        if (item.CompatibleIds.Contains("USB\\Class_03&SubClass_01&Prot_01"))
                        {
                            this.CompatibleId = this.DeviceProperties.CompatibleIds;
                        }
                    }
                    break;
                }
            }

            this._rawinput = new RawInput(this.DeviceProperties);

            this.AddToList(isWaitForFindDevice);
            this.ScanningGunStart();
        }
        /// <summary>
        /// Uses the caller's property list instead of calling Find, copying every entry into
        /// ListOfDeviceProperties. There is no break, so the last matching entry wins: with two
        /// entries at the same location, the second is used.
        /// </summary>
        internal HIDKeyboard(int vid, int pid, string Location, List<DeviceProperties> ListOfDP)
        {
            VID = vid;
            PID = pid;
            _deviceLocation = Location;

            this.ListOfDeviceProperties = new List<DeviceProperties>();
            form = new Form();
            handle = form.Handle;
            this.usbClass = new USBClass(handle);
            
            foreach (DeviceProperties item in ListOfDP)
            {
                if (vid == item.VID && pid == item.PID && Location == item.DeviceLocation)
                {
                    this.DeviceProperties = item;
                    this.CompatibleId = this.DeviceProperties.CompatibleIds;

                }
                this.ListOfDeviceProperties.Add(item);
            }
            
            this._rawinput = new RawInput(this.DeviceProperties);

            this.AddToList(true);
            this.ScanningGunStart();
        }

        /// <summary>
        /// Polls every 100 ms, so the default 12000 ms timeout allows about 120 attempts before it
        /// throws. Each raw device name not yet in deviceList is claimed by this instance. Names
        /// another instance already holds are skipped, so their keys keep going to that owner.
        /// </summary>
        private void AddToList(bool isWaitForFindDevice)
        {
            DateTime t1 = DateTime.Now;
            while (_rawinput._keyboardDriver._deviceList.Count == 0)
            {
                Thread.Sleep(100);
                this._rawinput._keyboardDriver.EnumerateDevices(VID, PID, this.DeviceProperties);
                if (this._rawinput._keyboardDriver._deviceList.Count == 0 && ((DateTime.Now - t1).TotalMilliseconds > deviceFindTimeout || isWaitForFindDevice==false))
                {
                    throw new Exception("Device not found");
                }
            }

            
            // Only names claimed here enter _KeyPressDevices, which Dispose uses to release
            // exactly those entries from deviceList.
            this._KeyPressDevices = new Dictionary<string, KeyPressEvent>();
            foreach (KeyPressEvent item in this._rawinput._keyboardDriver._deviceList.Values)
            {
                // 重复，则不添加
                if (!deviceList.Keys.Contains(item.DeviceName))
                {
                    lock (listLock)
                    {
                        HIDKeyboard.deviceList.Add(item.DeviceName, this);
                    }

                    this._KeyPressDevices.Add(item.DeviceName, item);
                }
            }
        }

        /// <summary>
        /// Must run before Open or Read, since it creates the ReadDatas queue they use.
        /// </summary>
        private void ScanningGunStart()
        {
            List<IntPtr> hidKeyboardDevice = new List<IntPtr>();

            foreach (IntPtr item in this._rawinput._keyboardDriver._deviceList.Keys)
            {
                hidKeyboardDevice.Add(item);
            }

            // Overwrites CompatibleId from DeviceProperties regardless of what the constructor
            // chose.
            this.CompatibleId = this.DeviceProperties.CompatibleIds;
            this.ReadDatas = new List<USBDataReceivedEventArgs>();
        }
        #endregion
        #region Methods Public
        /// <summary>
        /// Drops every queued message; key codes already collected for an unfinished message stay
        /// in uVKeys.
        /// </summary>
        public override void ClearInBuffer()
        {
            lock (locker)
            {
                this.ReadDatas.Clear();
            }
        }
        /// <summary>
        /// Returns the live queue rather than a copy, so callers should hold locker while using it,
        /// as Read does.
        /// </summary>
        internal override List<USBDataReceivedEventArgs> GetInputDatas()
        {
            return this.ReadDatas;
        }
        /// <summary>
        /// Clears the caller's list and rebuilds it from whatever GetUSBDevice returned, passing
        /// that call's own result through unchanged.
        /// </summary>
        public static bool Find(int vid, int pid, ref List<DeviceProperties> ListOfDP)
        {
            List<USBClass.DeviceProperties> deviceProperties = new List<USBClass.DeviceProperties>();
            bool returnCode = USBClass.GetUSBDevice((uint)vid, (uint)pid, ref deviceProperties,false);

            ListOfDP.Clear();

            foreach (USBClass.DeviceProperties item in deviceProperties)
            {
                DeviceProperties prop = new DeviceProperties();
                prop.VID = vid;
                prop.PID = pid;
                prop.CompatibleIds = item.CompatibleIds;
                prop.ClassGuid = item.ClassGuid;
                prop.COMPort = item.COMPort;
                prop.DeviceClass = item.DeviceClass;
                prop.DeviceDescription = item.DeviceDescription;
                prop.DeviceLocation = item.DeviceLocation;
                prop.DeviceManufacturer = item.DeviceManufacturer;
                prop.DevicePath = item.DevicePath;
                prop.DevicePhysicalObjectName = item.DevicePhysicalObjectName;
                prop.DeviceType = item.DeviceType;
                prop.FriendlyName = item.FriendlyName;

                // Order matters: the HID boot keyboard ID also contains "USB\\Class_03", so
                // testing the broad case first would mark keyboards as HIDDevice.
                if (item.CompatibleIds.Contains("USB\\Class_03&SubClass_01&Prot_01"))
                {
                    prop.USBType = USBsType.HIDKeyboard;
                }
                else if (item.CompatibleIds.Contains("USB\\Class_03"))
                {
                    prop.USBType = USBsType.HIDDevice;
                }
                else
                {
                    prop.USBType = USBsType.WinUSB;
                }
                ListOfDP.Add(prop);
            }
            return returnCode;
        }

        /// <summary>
        /// Groups every USB device by its VID/PID pair and returns true when at least one group
        /// exists.
        /// </summary>
        public static bool Find(out Dictionary<USBVidPid, List<DeviceProperties>> allUSBs)
        {
            allUSBs = new Dictionary<USBVidPid, List<DeviceProperties>>();

            List<USBClass.DeviceProperties> deviceProperties = new List<USBClass.DeviceProperties>();
            bool returnCode = USBClass.GetAllUSBDevice(ref deviceProperties);

            foreach (USBClass.DeviceProperties item in deviceProperties)
            {
                DeviceProperties prop = new DeviceProperties();
                // HardwareID must hold lowercase "vid" and "pid" tags. The four characters after
                // each tag's separator are parsed as hex, so "vid_12ab" gives 0x12AB = 4779.
                int vid = Convert.ToInt32(item.HardwareID.Substring(item.HardwareID.IndexOf("vid") + 4, 4), 16);
                int pid = Convert.ToInt32(item.HardwareID.Substring(item.HardwareID.IndexOf("pid") + 4, 4), 16);
                prop.VID = vid;
                prop.PID = pid;
                prop.CompatibleIds = item.CompatibleIds;
                prop.ClassGuid = item.ClassGuid;
                prop.COMPort = item.COMPort;
                prop.DeviceClass = item.DeviceClass;
                prop.DeviceDescription = item.DeviceDescription;
                prop.DeviceLocation = item.DeviceLocation;
                prop.DeviceManufacturer = item.DeviceManufacturer;
                prop.DevicePath = item.DevicePath;
                prop.DevicePhysicalObjectName = item.DevicePhysicalObjectName;
                prop.DeviceType = item.DeviceType;
                prop.FriendlyName = item.FriendlyName;

                if (item.CompatibleIds.Contains("USB\\Class_03&SubClass_01&Prot_01"))
                {
                    prop.USBType = USBsType.HIDKeyboard;
                }
                else if (item.CompatibleIds.Contains("USB\\Class_03"))
                {
                    prop.USBType = USBsType.HIDDevice;
                }
                else
                {
                    prop.USBType = USBsType.WinUSB;
                }

                USBVidPid vidpid = new USBVidPid((uint)vid, (uint)pid);
                // Devices sharing a VID/PID pair, such as two identical units on different ports,
                // land in one list.
                if (allUSBs.ContainsKey(vidpid))
                {
                    allUSBs[vidpid].Add(prop);
                }
                else
                {
                    List<DeviceProperties> list = new List<DeviceProperties>();
                    list.Add(prop);
                    allUSBs.Add(vidpid, list);
                }
                
            }
            return allUSBs.Keys.Count > 0;
        }

        /// <summary>
        /// Keeps only HID devices whose lower-cased ClassGuid equals DeviceClassGuid.Keyboard, and
        /// marks each of them HIDKeyboard without checking its compatible ID.
        /// </summary>
        public static bool FindKeyboard(out Dictionary<USBVidPid, List<DeviceProperties>> allHIDKeyboard)
        {
            allHIDKeyboard = new Dictionary<USBVidPid, List<DeviceProperties>>();

            List<USBClass.DeviceProperties> deviceProperties = new List<USBClass.DeviceProperties>();
            bool returnCode = USBClass.GetAllHIDDevice(ref deviceProperties);

            foreach (USBClass.DeviceProperties item in deviceProperties)
            {
                if (item.ClassGuid.ToLower() != DeviceClassGuid.Keyboard)
                    continue;
                DeviceProperties prop = new DeviceProperties();
                int vid = Convert.ToInt32(item.HardwareID.Substring(item.HardwareID.IndexOf("vid") + 4, 4), 16);
                int pid = Convert.ToInt32(item.HardwareID.Substring(item.HardwareID.IndexOf("pid") + 4, 4), 16);
                prop.VID = vid;
                prop.PID = pid;
                prop.CompatibleIds = item.CompatibleIds;
                prop.ClassGuid = item.ClassGuid;
                prop.COMPort = item.COMPort;
                prop.DeviceClass = item.DeviceClass;
                prop.DeviceDescription = item.DeviceDescription;
                prop.DeviceLocation = item.DeviceLocation;
                prop.DeviceManufacturer = item.DeviceManufacturer;
                prop.DevicePath = item.DevicePath;
                prop.DevicePhysicalObjectName = item.DevicePhysicalObjectName;
                prop.DeviceType = item.DeviceType;
                prop.FriendlyName = item.FriendlyName;

                prop.USBType = USBsType.HIDKeyboard;

                USBVidPid vidpid = new USBVidPid((uint)vid, (uint)pid);
                if (allHIDKeyboard.ContainsKey(vidpid))
                {
                    allHIDKeyboard[vidpid].Add(prop);
                }
                else
                {
                    List<DeviceProperties> list = new List<DeviceProperties>();
                    list.Add(prop);
                    allHIDKeyboard.Add(vidpid, list);
                }

                
            }
            return allHIDKeyboard.Count > 0;
        }
        #endregion

        #region Open Close Read Write
        /// <summary>
        /// Fails while the device is detached. When the device is already open, it returns true
        /// without subscribing again, so OnKeyPressing is attached at most once per Open/Close
        /// cycle.
        /// </summary>
        public override bool Open()
        {
            if (this.IsAttached)
            {
                if (!_IsOpen)
                {
                    KeyPressed += OnKeyPressing;

                    this.timeoutThread = new Thread(TimeoutCheck);
                    // Set before the thread starts, so TimeoutCheck finds no message pending.
                    this.IsStartRaw = true;

                    this.timeoutThread.Start();

                    this._IsOpen = true;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clearing timeoutThread stops TimeoutCheck, whose loop runs only while the field refers
        /// to the running thread. Closing an instance that is not open still returns true.
        /// </summary>
        public override bool Close()
        {
            if (this._IsOpen)
            {
                KeyPressed -= OnKeyPressing;

                try
                {
                    if (this.timeoutThread != null)
                    {
                        this.timeoutThread = null;
                    }
                }
                catch { return false; }
            }
            this._IsOpen = false;
            return true;
        }

        #region Read code
        /// <summary>
        /// count counts queued messages, not bytes. With three messages queued, count 2 joins and
        /// removes the first two, while count 5 falls through to the other overload and returns all
        /// three. A count of 0 yields an empty buffer and false, and a negative count makes
        /// RemoveRange throw ArgumentOutOfRangeException.
        /// </summary>
        public override bool Read(out byte[] buffer, int count)
        {
            buffer = null;
            lock (locker)
            {
                
                List<USBDataReceivedEventArgs> datas = GetInputDatas();
                if (datas == null) return false;
                // The nested Read takes locker again, which works because Monitor locks are
                // reentrant on the same thread.
                if (count > datas.Count)  return Read(out buffer);
                List<byte> ret = new List<byte>();
                for ( int i=0;i< count;i++)
                {
                    byte[] temp = new byte[datas[i].Count];
                    // Copies only the first Count bytes of each entry's Buffer.
                    Array.ConstrainedCopy(datas[i].Buffer, 0, temp, 0, datas[i].Count);
                    ret.AddRange(temp);
                }
                buffer = ret.ToArray();
                ReadDatas.RemoveRange(0, count);
                
            }
            return buffer.Length > 0;
        }
        /// <summary>
        /// Joins every queued message in arrival order and empties the queue; returns false when
        /// nothing was queued.
        /// </summary>
        public override bool Read(out byte[] buffer)
        {
            
            buffer = null;
            lock (locker)
            {
                List<USBDataReceivedEventArgs> datas = GetInputDatas();
                if (datas == null) return false;
                List<byte> ret = new List<byte>();
                for (int i = 0; i < datas.Count; i++)
                {
                    byte[] temp = new byte[datas[i].Count];
                    Array.ConstrainedCopy(datas[i].Buffer, 0, temp, 0, datas[i].Count);
                    ret.AddRange(temp);
                }
                buffer = ret.ToArray();
                ReadDatas.Clear();
            }
            return buffer.Length > 0;
        }
        #endregion
        #region Write code
        /// <summary>
        /// This device only provides input; every Write overload returns false with nothing
        /// transferred.
        /// </summary>
        public override bool Write(byte[] buffer, int offset, int timeout, out int transferLength)
        {
            transferLength = 0;
            return false;
        }


        public override bool Write(byte[] buffer)
        {
            return false;
        }

        public override bool Write(byte[] buffer, int timeout, out int transferLength)
        {
            transferLength = 0;
            return false;
        }
        #endregion
        /// <summary>
        /// Flushes a partly typed message once no owned key has arrived for _readTimeout
        /// milliseconds, covering input that never sends the terminator. Pending key codes are
        /// translated and queued; otherwise any leftover bytes are queued as they are. IsStartRaw
        /// is then set, so one idle period flushes only once.
        /// </summary>
        private void TimeoutCheck(object source)
        {
            while (this.timeoutThread == Thread.CurrentThread)
            {
                if (!this.IsStartRaw)
                {
                    if ((DateTime.Now - this.startTime).TotalMilliseconds > this._readTimeout)
                    {
                        if (this.uVKeys.Count != 0)
                        {
                            this.StringProcessing(this.uVKeys, this.iSenderName);
                            lock (locker)
                            {
                                this.uVKeys.Clear();
                            }
                        }
                        else if (this.bytean.Count != 0)
                        {
                            this.AddNewScanMessage(this.bytean, this.iSenderName);
                        }
                        this.IsStartRaw = true;
                    }
                }
            }
        }
        #endregion
        #region Event
        // 事件
        private event EventHandler<EventArgs> _USBDeviceChanged = null;

        /// <summary>
        /// Forwards subscriptions to the RawInput instance, so Open and Close attach OnKeyPressing
        /// directly to its event.
        /// </summary>
        private event DeviceEventHandler KeyPressed
        {
            add
            {
                _rawinput.KeyPressed += value;
            }
            remove
            {
                _rawinput.KeyPressed -= value;
            }
        }

        /// <summary>
        /// Events from a device this instance owns are collected here. Any other device name is
        /// looked up in deviceList and handed to its owning instance, or dropped when no instance
        /// claims it. Every owned event restarts the idle timer, even one that stores no key.
        /// </summary>
        public void OnKeyPressing(object sender, RawInputEventArg e)
        {
            string senderName = e.KeyPressEvent.DeviceName;

            if (this._KeyPressDevices.ContainsKey(senderName))
            {
                this.iSenderName = senderName;
                uint keyCode = (uint)e.KeyPressEvent.VKey;
                uint message = (uint)e.KeyPressEvent.Message;

                if (this.IsStartRaw)
                {
                    this.IsStartRaw = false;
                }
                this.startTime = DateTime.Now;
                // Caps Lock toggles on key-up only; its key-down falls through to the last branch
                // and is stored like any other key.
                if (keyCode == (int)Keys.CapsLock && message == (int)WinUser.WM_KEYUP)
                {
                    IsCapsLocked = !IsCapsLocked;
                }
                else if (keyCode == _readTerminator) // Enter Key
                {
                    // The terminator ends a message on key-up; its key-down is ignored, so the
                    // terminator is never stored twice.
                    if (message == WinUser.WM_KEYUP)
                    {
                        if (this.isTeminatorHold)
                        {
                            lock (locker)
                            {
                                this.uVKeys.Add(keyCode);
                            }
                            
                        }
                        // Passes the event's device name, so the message is raised with this
                        // device's owner as sender.
                        this.StringProcessing(this.uVKeys, e.KeyPressEvent.DeviceName);
                        lock (locker)
                        {
                            this.uVKeys.Clear();
                        }
                        
                    }
                }
                else
                {
                    // Other keys are stored on key-down only, except code 16 (Keys.ShiftKey). It
                    // is stored on key-up too, so translation sees both the press and the release.
                    if (message == WinUser.WM_KEYDOWN || keyCode == 16)
                    {
                        lock (locker)
                        {
                            this.uVKeys.Add(keyCode);
                        }
                    }
                }        
            }
            else
            {
                HIDKeyboard hid = null;
                HIDKeyboard.deviceList.TryGetValue(senderName, out hid);

                if (hid != null)
                {
                    // The equality check stops an instance from forwarding an event to itself.
                    if (!hid.Equals(this))
                    {
                        hid.OnKeyPressing(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Replays the stored codes in order: each code 16 flips IsShift, and every other code
        /// becomes one byte through ToAscii and the shift rules. For example, codes 16, 65, 16 turn
        /// Shift on, turn 65 into 97 and then, with Caps Lock off, into 65, and turn Shift off
        /// again, giving the single byte 65. A message that yields no bytes only marks the state
        /// idle.
        /// </summary>
        private void StringProcessing(List<uint> dataResult, string senderName)
        {
            lock (locker)
            {
                this.bytean.Clear();
            }
            for (int e = 0; e < dataResult.Count; e++)
            {
                if (dataResult[e] == 16)
                {
                    this.IsShift = !this.IsShift;
                }
                else
                {
                    // A new array has no key marked as down, so ToAscii gives the unshifted
                    // character; case is applied afterwards from IsShift and IsCapsLocked.
                    byte[] keystate = new byte[256];
                    uint charLower = 0;
                    uint charHigher = 0;
                    if (ToAscii((int)dataResult[e], 0, keystate, ref charLower, 0))
                    {
                        // When ToAscii reports failure, charHigher stays 0, and a 0 byte is still
                        // added below.
                        charHigher = charLower;
                    }
                    // Letters follow Shift exclusive-or Caps Lock; other characters follow Shift
                    // alone, so Caps Lock leaves digits and punctuation unchanged.
                    if ((this.IsShift ^ this.IsCapsLocked) && (charHigher >= 97 && charHigher <= 122))
                    {
                        charHigher = KeyCodeOfShifted(charHigher);
                    }
                    else if (this.IsShift && (charHigher < 97 || charHigher > 122))
                    {
                        charHigher = KeyCodeOfShifted(charHigher);
                    }
                    lock (locker)
                    {
                        this.bytean.Add((byte)charHigher);
                    }
                }
            }
            if (this.bytean.Count > 0)
            {
                this.AddNewScanMessage(this.bytean, senderName);
            }
            else
            {
                this.IsStartRaw = true;
            }
        }
        /// <summary>
        /// Callers pass bytean itself, so the byte array is built before that list is cleared
        /// below. The ASCII decode and re-encode turns any byte above 127 into '?'. The message is
        /// queued before the event is raised, so a handler can already Read it.
        /// </summary>
        private void AddNewScanMessage(List<byte> data, string senderName)
        {
            // Marked idle first, so the timeout thread does not flush the same keys a second time.
            this.IsStartRaw = true;

            if (data.Count != 0)
            {
                byte[] buffer = new byte[data.Count];
                for (int index = 0; index < data.Count; index++)
                {
                    buffer[index] = data[index];
                }

                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                char[] chars = asciiEncoding.GetChars(buffer);
                string str = new string(chars);

                USBDataReceivedEventArgs e = new USBDataReceivedEventArgs(Encoding.ASCII.GetBytes(str), str.Length);

                lock (locker)
                {
                    this.bytean.Clear();
                    this.uVKeys.Clear();
                }

                lock (locker)
                {
                    USBDataReceivedEventArgs de = new USBDataReceivedEventArgs(e.Buffer, e.Count);

                    this.ReadDatas.Add(de);
                }
               

                if (this._onDataReceived != null)
                {
                    // The sender is the instance that owns the device name in the shared map.
                    this._onDataReceived(HIDKeyboard.deviceList[senderName], e);
                }
            }
        }
        /// <summary>
        /// Lowercase ASCII letters move down by 32, so 97 becomes 65. Other characters are looked
        /// up in the map of shifted symbols, and anything missing from it, such as a space, comes
        /// back as 0.
        /// </summary>
        private static uint KeyCodeOfShifted(uint keyToShift)
        {
            if (keyToShift >= 97 && keyToShift <= 122)
            {
                uint shiftedCode = keyToShift - 32;
                return shiftedCode;
            }
            Dictionary<uint, uint> CodeMap = new Dictionary<uint, uint> 
            { 
                {96, 126},//`
                {48, 41},//0
                {49, 33},//1
                {50, 64},//2
                {51, 35},//3
                {52, 36},//4
                {53, 37},//5
                {54, 94},//6
                {55, 38},//7
                {56, 42},//8
                {57, 40},//9
                {45, 95},//-
                {61, 43},//=
                {91, 123},//[
                {93, 125},//]
                {92, 124},//\
                {59, 58},//;
                {39, 34},//'
                {44, 60},//,
                {46, 62},//.
                {47, 63}//?
            };
            foreach (var item in CodeMap.Keys)
            {
                if (item == keyToShift)
                {
                    return CodeMap[item];
                }
            }
            return 0;

        }
        #endregion

        /// <summary>
        /// Device-change notices arrive through usbClass instead; this override only reports
        /// success.
        /// </summary>
        internal override bool RegisterForDeviceChange(bool Register, IntPtr WindowsHandle)
        {
            return true;
        }

        #region Dispose
        /// <summary>
        /// Closes first so OnKeyPressing is detached, then releases the form, the raw input and any
        /// remaining thread in separately guarded blocks, so one failure does not skip the rest.
        /// Last, it removes the device names this instance claimed from deviceList, letting a new
        /// instance claim them.
        /// </summary>
        public override void Dispose()
        {
            this.Close();

            try
            {
                this.usbClass = null;

                if (this.handle != IntPtr.Zero)
                {
                    this.form.Dispose();
                    this.handle = IntPtr.Zero;
                }

                if (this._rawinput != null)
                {
                    this._rawinput.Dispose();
                }
            }
            catch (Exception)
            {}

            try
            {
                if (this.timeoutThread != null)
                {
                    this.timeoutThread.Abort();
                    this.timeoutThread = null;
                }
            }
            catch (Exception)
            {}

            base.Dispose();

            lock (listLock)
            {
                foreach (string item in this._KeyPressDevices.Keys)
                {
                    HIDKeyboard.deviceList.Remove(item);
                }
            }
        }
        #endregion
    }
}
