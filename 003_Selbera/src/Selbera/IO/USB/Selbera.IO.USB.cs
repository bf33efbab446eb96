/*
 * Wraps a USB device found by vendor id, product id and optional location, forwarding reads,
 * writes, buffer, timeout and event members to an inner device chosen from its compatible ids:
 * HIDKeyboard, HIDDevice or WinUSB. The static Find overloads query USBClass and convert each
 * result into a DeviceProperties entry tagged with a USBsType. The public constructor runs Find,
 * picks one entry and builds the inner device from it; Open and Close keep IsOpen and the finder
 * and interface fields in step with that device, and device-change handling refreshes the property
 * list and closes a detached device.
 */
using LibUsbDotNet;
using LibUsbDotNet.WinUsb;
using LibUsbDotNet.Main;
using System;
using System.Collections.Generic;
using System.Linq;
using HIDDevConn;
using System.Windows.Forms;

namespace Selbera.IO.USB
{
    public class USBDevice
    {

        #region "Definitions"

        /// <summary>
        /// Helper built in the public constructor from a window handle; used for device-change
        /// registration and message processing.
        /// </summary>
        internal USBClass usbClass;

        internal UsbEndpointReader reader = null;       //读取端口
        internal UsbEndpointWriter writer = null;         //写端口

        internal UsbDeviceInterface MyUsbDevice = null;               //usb设备
        internal UsbDeviceFinder MyUsbFinder = null;       //usb设备查找状态

        internal ErrorCode errorCode = ErrorCode.None;	 //库返回的状态

        internal int _vid;
        public int VID { get { return _vid; } internal set { _vid = value; } }
        internal int _pid;
        public int PID { get { return _pid; } internal set { _pid = value; } }
        internal string _deviceLocation = "";
        public string DeviceLocation { get { return _deviceLocation; } internal set { _deviceLocation = value; } }

        internal int _writeTimeout = 100; 
        internal int _readTimeout = 50;

        public string CompatibleId { get; internal set; }

        /// <summary>
        /// Virtual property over _listOfDeviceProperties; the constructor and
        /// DeviceChangingFromWinMessage fill the backing field through Find by ref, which bypasses
        /// this setter.
        /// </summary>
        internal virtual List<DeviceProperties> ListOfDeviceProperties
        { get { return _listOfDeviceProperties; } 
            set 
            { 
                _listOfDeviceProperties = value; 
            }
        }
        private List<DeviceProperties> _listOfDeviceProperties;

        /// <summary>
        /// Entry chosen by the constructor; it stays unset when no entry matches.
        /// </summary>
        public DeviceProperties DeviceProperties { get; internal set; }

        #endregion

        #region "Properties"

        /// <summary>
        /// These members forward to the inner device chosen by the public constructor.
        /// </summary>
        public virtual int Available { get { return usbDevice.Available; } }

        public virtual int ReadBufferSize { get { return usbDevice.ReadBufferSize; } set { usbDevice.ReadBufferSize = value; } }
        /// <summary>
        /// Reads and writes the inner device's timeout fields, which start at 100 for writes and 50
        /// for reads; this instance's own copies are not touched by these accessors.
        /// </summary>
        public virtual int WriteTimeout { get { return usbDevice._writeTimeout; } set { usbDevice._writeTimeout = value; } }
        public virtual int ReadTimeout { get { return usbDevice._readTimeout; } set { usbDevice._readTimeout = value; } }
        /// <summary>
        /// Set from the inner device at construction and by Open and Close here; the Close made
        /// inside OnUSBDeviceChanged does not update it.
        /// </summary>
        public virtual bool IsOpen { get; internal set; }
        public virtual bool IsAttached { get { return usbDevice.IsAttached; } }
        #endregion
        #region "Events"
        private event EventHandler<EventArgs> _onUSBDeviceChanged = null;
        /// <summary>
        /// Each add stores the handler and hooks OnUSBDeviceChanged on the inner device once more;
        /// each remove undoes one of each.
        /// </summary>
        public virtual event EventHandler<EventArgs> OnDeviceChanged { 
            add 
            {
                _onUSBDeviceChanged += value;
                usbDevice.OnDeviceChanged += this.OnUSBDeviceChanged;
            } 
            remove 
            {
                _onUSBDeviceChanged -= value;
                usbDevice.OnDeviceChanged -= this.OnUSBDeviceChanged;
            } 
        }
        /// <summary>
        /// Records the attached state first, copies the inner device's property list (the same in
        /// every branch), closes the inner device if it is detached, and raises the outer event
        /// only when IsAttached now differs from the recorded value. The XOR is true only for
        /// true/false or false/true. CompatibleId is non-null here because the public constructor
        /// throws otherwise.
        /// </summary>
        private void OnUSBDeviceChanged(object sender, EventArgs e)
        {
            bool oldStatus = this.IsAttached;
            if (CompatibleId.Contains(USBCompatibleIds.HIDKeyboard))
            {
                this.ListOfDeviceProperties = this.usbDevice.ListOfDeviceProperties;
            }
            else if (CompatibleId.Contains(USBCompatibleIds.HIDDevice))
            {
                this.ListOfDeviceProperties = this.usbDevice.ListOfDeviceProperties;
            }
            else
            {
                this.ListOfDeviceProperties = this.usbDevice.ListOfDeviceProperties;
            }
            if (!this.usbDevice.IsAttached)
            {
                this.usbDevice.Close();
            }
            if (this._onUSBDeviceChanged!=null)
            {
                if ((oldStatus) ^ (this.IsAttached))
                {
                    // The sender passed on is the inner device, not this wrapper.
                    _onUSBDeviceChanged(this.usbDevice, e);
                }
            }
        }

        public virtual event EventHandler<USBDataReceivedEventArgs> OnDataReceived
        { add { usbDevice.OnDataReceived += value; } remove { usbDevice.OnDataReceived -= value; } }
        #endregion

        #region "Methods"
        #region "Constructor and Destroctor"
        /// <summary>
        /// Delegates with an empty location, so the first matching entry is used.
        /// </summary>
        public USBDevice(int vid, int pid)
            : this(vid, pid, "")
        {
            
        }
        /// <summary>
        /// Creates an instance with no lookup, no USBClass and no inner device.
        /// </summary>
        internal USBDevice()
        {
        }
        /// <summary>
        /// Throws when Find returns nothing or when no compatible id can be taken from the chosen
        /// entry.
        /// </summary>
        public USBDevice(int vid, int pid, string location)
        {
            // The temporary Form exists only to supply a window handle for USBClass and is
            // disposed as soon as USBClass has been built.
            this.form = new Form();
            this.handle = this.form.Handle;
            this.usbClass = new USBClass(handle);
            this.form.Dispose();
            _vid = vid;
            _pid = pid;
            // The list must exist before Find, which clears and refills it through the backing
            // field passed by ref.
            this.ListOfDeviceProperties = new List<DeviceProperties>();
            if (!Find(vid, pid, ref _listOfDeviceProperties))
            {
                throw new Exception("Device not found");
            }

            // Without a location, the first entry whose ids match is used; since Find stamps every
            // entry with the requested ids, this is the first entry found.
            if (string.IsNullOrEmpty(location))
            {
                List<DeviceProperties> dps = new List<DeviceProperties>();
                foreach (DeviceProperties item in ListOfDeviceProperties)
                {
                    if (item.VID == this.VID && item.PID == this.PID)
                    {
                        dps.Add(item);
                    }
                }
                if (dps.Count != 0)
                {
                    this.DeviceProperties = dps[0];
                    _deviceLocation = this.DeviceProperties.DeviceLocation;
                    CompatibleId = this.DeviceProperties.CompatibleIds;
                }
            }
            else
            {
                // With a location, the stored location is the caller's text even if no entry
                // matches; entries are compared after upper-casing both sides.
                _deviceLocation = location;

                foreach (DeviceProperties item in ListOfDeviceProperties)
                {
                    if (item.DeviceLocation.ToUpper() == location.ToUpper())
                    {
                        if (item.VID == vid && item.PID == pid)
                        {
                            DeviceProperties = item;
                            break;
                        }
                    }
                }
                // A positive VID marks that an entry was matched; otherwise CompatibleId stays
                // null and the constructor throws below.
                if (this.DeviceProperties.VID > 0)
                {
                    CompatibleId = this.DeviceProperties.CompatibleIds;
                }
            }
            if (CompatibleId != null)
            {
                // The keyboard id is tested before the HID id because the keyboard string contains
                // the HID string; a keyboard entry would otherwise become a HIDDevice. Any other
                // id gets a WinUSB inner device.
                if (this.CompatibleId.Contains(USBCompatibleIds.HIDKeyboard))
                {
                    this.usbDevice = new HIDKeyboard(this.VID, this.PID, this._deviceLocation, this.ListOfDeviceProperties);
                }
                else if (this.CompatibleId.Contains(USBCompatibleIds.HIDDevice))
                {
                    this.usbDevice = new HIDDevice(this.VID, this.PID, this._deviceLocation, this.ListOfDeviceProperties);
                }
                else
                {
                    this.usbDevice = new WinUSB(this.VID, this.PID, this._deviceLocation, this.ListOfDeviceProperties);
                }
            }
            else
            {
                throw new Exception("Device not found");
            }
            this.IsOpen = this.usbDevice.IsOpen;
        }
        #endregion

        public virtual void ClearInBuffer()
        {
            usbDevice.ClearInBuffer();
        }

        internal virtual List<USBDataReceivedEventArgs> GetInputDatas()
        {
            return usbDevice.GetInputDatas();
        }

        private USBDevice usbDevice;

        #region "Methods"
        /// <summary>
        /// Queries USBClass for the pair and rebuilds ListOfDP from the results, so the list must
        /// not be null and its earlier contents are always discarded. Each entry takes the
        /// requested VID and PID rather than values read from the device. Returns whether at least
        /// one device was found.
        /// </summary>
        public static bool Find(int vid, int pid, ref List<DeviceProperties> ListOfDP)
        {
            List<USBClass.DeviceProperties> data = new List<USBClass.DeviceProperties>();
            USBClass.GetUSBDevice((UInt32)vid, (UInt32)pid, ref data, false, null);
            ListOfDP.Clear();
            foreach (USBClass.DeviceProperties dp in data)
            {
                DeviceProperties d = new DeviceProperties();
                d.VID = vid;
                d.PID = pid;
                d.CompatibleIds = dp.CompatibleIds;
                d.ClassGuid = dp.ClassGuid;
                d.COMPort = dp.COMPort;
                d.DeviceClass = dp.DeviceClass;
                d.DeviceDescription = dp.DeviceDescription;
                d.DeviceLocation = dp.DeviceLocation;
                d.DeviceManufacturer = dp.DeviceManufacturer;
                d.DevicePath = dp.DevicePath;
                d.DevicePhysicalObjectName = dp.DevicePhysicalObjectName;
                d.DeviceType = dp.DeviceType;
                d.FriendlyName = dp.FriendlyName;
                // Keyboard first, as in the constructor; a mouse id contains the HID id but not
                // the keyboard id, so it is tagged HIDDevice.
                if (dp.CompatibleIds.Contains(USBCompatibleIds.HIDKeyboard))
                {
                    d.USBType = USBsType.HIDKeyboard;
                }
                else if (dp.CompatibleIds.Contains(USBCompatibleIds.HIDDevice))
                {
                    d.USBType = USBsType.HIDDevice;
                }
                else
                {
                    d.USBType = USBsType.WinUSB;
                }
                ListOfDP.Add(d);
            }
            return ListOfDP.Count > 0;
        }

        /// <summary>
        /// Runs one query per pair and adds a dictionary entry for every pair, even one with no
        /// devices, so the result is true whenever the input list is non-empty. A pair equal to an
        /// earlier one makes Dictionary.Add throw.
        /// </summary>
        public static bool Find(List<USBVidPid> usbVidPids, out Dictionary<USBVidPid, List<DeviceProperties>> allUSBs)
        {
            allUSBs = new Dictionary<USBVidPid, List<DeviceProperties>>();
            foreach (USBVidPid vidpid in usbVidPids)
            {
                    List<USBClass.DeviceProperties> data = new List<USBClass.DeviceProperties>();
                    List<DeviceProperties> oneUsbDevices = new List<DeviceProperties>();

                bool res = USBClass.GetUSBDevice((UInt32)vidpid.VID, vidpid.PID, ref data, false, null);
                foreach (USBClass.DeviceProperties dp in data)
                {
                    DeviceProperties d = new DeviceProperties();
                    d.VID = (int)vidpid.VID;
                    d.PID = (int)vidpid.PID;
                    d.CompatibleIds = dp.CompatibleIds;
                    d.ClassGuid = dp.ClassGuid;
                    d.COMPort = dp.COMPort;
                    d.DeviceClass = dp.DeviceClass;
                    d.DeviceDescription = dp.DeviceDescription;
                    d.DeviceLocation = dp.DeviceLocation;
                    d.DeviceManufacturer = dp.DeviceManufacturer;
                    d.DevicePath = dp.DevicePath;
                    d.DevicePhysicalObjectName = dp.DevicePhysicalObjectName;
                    d.DeviceType = dp.DeviceType;
                    d.FriendlyName = dp.FriendlyName;
                    if (dp.CompatibleIds.Contains(USBCompatibleIds.HIDKeyboard))
                    {
                        d.USBType = USBsType.HIDKeyboard;
                    }
                    else if (dp.CompatibleIds.Contains(USBCompatibleIds.HIDDevice))
                    {
                        d.USBType = USBsType.HIDDevice;
                    }
                    else
                    {
                        d.USBType = USBsType.WinUSB;
                    }
                    oneUsbDevices.Add(d);
                }
                allUSBs.Add(vidpid, oneUsbDevices);
            }
            return allUSBs.Count > 0;
        }

        /// <summary>
        /// Enumerates all USB devices in one query and groups the results by the VID and PID parsed
        /// from each hardware id, creating a list the first time a pair appears.
        /// </summary>
        public static bool Find(out Dictionary<USBVidPid, List<DeviceProperties>> allUSBs)
        {
            allUSBs = new Dictionary<USBVidPid, List<DeviceProperties>>();
            List<USBClass.DeviceProperties> data = new List<USBClass.DeviceProperties>();

            bool res = USBClass.GetAllUSBDevice(ref data);
            foreach (USBClass.DeviceProperties dp in data)
            {
                DeviceProperties d = new DeviceProperties();
                // Takes the four hex digits after "vid" and one separator: for "vid_1234&pid_5678"
                // the digits are "1234", giving 0x1234 = 4660, and the PID line gives 0x5678 =
                // 22136. The search is case-sensitive.
                int vid = Convert.ToInt32(dp.HardwareID.Substring(dp.HardwareID.IndexOf("vid") + 4, 4), 16);
                int pid = Convert.ToInt32(dp.HardwareID.Substring(dp.HardwareID.IndexOf("pid") + 4, 4), 16);
                d.VID = vid;
                d.PID = pid;
                d.CompatibleIds = dp.CompatibleIds;
                d.ClassGuid = dp.ClassGuid;
                d.COMPort = dp.COMPort;
                d.DeviceClass = dp.DeviceClass;
                d.DeviceDescription = dp.DeviceDescription;
                d.DeviceLocation = dp.DeviceLocation;
                d.DeviceManufacturer = dp.DeviceManufacturer;
                d.DevicePath = dp.DevicePath;
                d.DevicePhysicalObjectName = dp.DevicePhysicalObjectName;
                d.DeviceType = dp.DeviceType;
                d.FriendlyName = dp.FriendlyName;
                if (dp.CompatibleIds.Contains(USBCompatibleIds.HIDKeyboard))
                {
                    d.USBType = USBsType.HIDKeyboard;
                }
                else if (dp.CompatibleIds.Contains(USBCompatibleIds.HIDDevice))
                {
                    d.USBType = USBsType.HIDDevice;
                }
                else
                {
                    d.USBType = USBsType.WinUSB;
                }
                USBVidPid vidpid = new USBVidPid((UInt32)vid, (UInt32)pid);
                if (allUSBs.ContainsKey(vidpid))
                {
                    allUSBs[vidpid].Add(d);
                }
                else
                {
                    List<DeviceProperties> oneUsbDevices = new List<DeviceProperties>();
                    oneUsbDevices.Add(d);
                    allUSBs.Add(vidpid, oneUsbDevices);
                }
            }
            // Returns false only when no device was listed.
            return allUSBs.Keys.Count > 0;
        }
        /// <summary>
        /// After opening, the inner device's finder and interface are copied here, so these fields
        /// reflect the last Open.
        /// </summary>
        public virtual bool Open()
        {
            IsOpen = usbDevice.Open();
            MyUsbFinder = usbDevice.MyUsbFinder;
            MyUsbDevice = usbDevice.MyUsbDevice;
            return IsOpen;
        }
        /// <summary>
        /// IsOpen is cleared before the inner Close, so it reads false even when that Close returns
        /// false.
        /// </summary>
        public virtual bool Close()
        {
            IsOpen = false;
            return usbDevice.Close();
        }

        /// <summary>
        /// 向USB发送数据。 
        /// </summary>
        /// <param name="buffer"><para>发送缓冲区（形参）。</para>传入：发送缓冲区（实参）。</param>
        /// <param name="offset">发送缓冲区的索引。</param>
        /// <param name="timeout">发送超时时间。</param>
        /// <param name="transferLength">输出真实发送数据的字节数。</param>
        /// <returns></returns>
        public virtual bool Write(byte[] buffer, int offset, int timeout, out int transferLength)
        {
            return usbDevice.Write(buffer, offset, timeout, out transferLength);
        }
        public virtual bool Write(byte[] buffer)
        {
            return usbDevice.Write(buffer);
        }
        public virtual bool Write(byte[] buffer, int timeout, out int transferLength)
        {
            return usbDevice.Write(buffer, timeout, out transferLength);
        }

        /// <summary>
        /// 读取USB数据。
        /// </summary>
        /// <param name="buffer">返回读取到的。</param>
        /// <param name="count">请求读取的最大字节数。</param>
        /// <returns>是否读取成功</returns>
        public virtual bool Read(out byte[] buffer, int count)
        {
            return usbDevice.Read(out buffer, count);
        }
        public virtual bool Read(out byte[] buffer)
        {
            return usbDevice.Read(out buffer);
        }

        private Form form;
        private IntPtr handle;
        internal delegate void formDis(object sender);
        /// <summary>
        /// Registers or unregisters the USBClass helper for device-change notices on the given
        /// window handle.
        /// </summary>
        internal virtual bool RegisterForDeviceChange(bool Register, IntPtr handle)
        {
            return this.usbClass.RegisterForDeviceChange(Register, handle);
        }
        /// <summary>
        /// Lets USBClass handle the message, then refreshes the property list in place through its
        /// backing field and closes this device whatever the message was.
        /// </summary>
        internal virtual void DeviceChangingFromWinMessage(int Msg, IntPtr WParam, IntPtr LParam, ref bool handled)
        {
            this.usbClass.ProcessWindowsMessage(Msg, WParam, LParam, ref handled);
            USBDevice.Find(VID, PID, ref this._listOfDeviceProperties);
            this.Close();
        }

        /// <summary>
        /// An exception from the inner Dispose is swallowed so that device-change notices are still
        /// unregistered, using a zero handle.
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                if (this.usbDevice!=null)
                    this.usbDevice.Dispose();
            }
            catch
            {
            }
            this.RegisterForDeviceChange(false, IntPtr.Zero);
        }
        #endregion
        #endregion
    }
}
