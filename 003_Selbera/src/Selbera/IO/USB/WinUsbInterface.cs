using System;
using System.Collections.Generic;
using LibUsbDotNet.Main;
using LibUsbDotNet;
using Selbera.IO.USB;
using System.Windows.Forms;
using Core;
using LibUsbDotNet.Internal;
using Microsoft.Win32;

namespace Selbera.IO.USB
{
    /// <summary>
    /// Represents the VID and PID value of a device
    /// </summary>
    public struct USBVidPid
    {
        /// <summary>
        /// The VID value of a device 
        /// </summary>
        public uint VID;

        /// <summary>
        /// The PID value of a device
        /// </summary>
        public uint PID;

        /// <summary>
        /// Constructor of <see cref="USBVidPid"/>
        /// </summary>
        /// <param name="vid">VID value</param>
        /// <param name="pid">PID value</param>
        public USBVidPid(uint vid, uint pid)
        {
            VID = vid;
            PID = pid;
        }
    }

    /// <summary>
    /// Registered as a Windows Forms message filter. Returning true removes the message from
    /// dispatch, so only messages with this one number are swallowed and all others pass on.
    /// </summary>
    public class PreMessageFilter : IMessageFilter
    {
        /// <summary>
        /// 實作IMessageFilter界面，用於接收USB訊息。訊息編號先寫死
        /// </summary>
        /// <param name="m"><see cref="Message"/> represent windows message</param>
        /// <returns>Ture for message will be disgard just after message done</returns>
        public virtual bool PreFilterMessage(ref Message m)
        {
            return m.Msg == 0x219;
        }
    }

    static class RegistryAccess
    {
        internal static RegistryKey GetDeviceKey(string device)
        {
            // Drops the first four characters of the device path and needs at least three
            // '#'-separated parts after them, or the indexing below throws. Example: a path whose
            // tail is "USB#A#B#C" opens Enum\USB\A\B.
            var test = device.Substring(4).Split('#');
            string p1 = test[0], vid_pid = test[1], p3 = test[2];

            // OpenSubKey returns null when the key does not exist; callers must allow for that.
            return Registry.LocalMachine.OpenSubKey(string.Format(@"System\CurrentControlSet\Enum\{0}\{1}\{2}", p1, vid_pid, p3));
        }
    }

    /// <summary>
    /// Represents an connector used to connect a USB device
    /// </summary>
    /// <remarks>
    /// <para>Note: The .NET framework must be 3.5 or higher</para>
    /// </remarks>
    public class WinUSB:USBDevice
    {
        /// <summary>
        /// Guards InputDatas. Every read, write or clear of the queue must hold this lock.
        /// </summary>
        private object locker = new object();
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

        /// <summary>
        /// Set the size of the read buffer
        /// </summary>
        /// <remarks>
        /// <para>It is used to set the size of the underlying data buffer that LibUsb allocates for transfers. 
        /// A properly sized buffer will improve performance by allowing more data to be sent or received for each 
        /// time-costly system I/O call.
        /// </para>
        /// </remarks>
        public override int ReadBufferSize
        {
            get
            {
                return reader.ReadBufferSize;
            }
            set
            {
                reader.ReadBufferSize = value;
            }
        }

        /// <summary>
        /// Get the size of USB data buffer left to be read
        /// </summary>
        public override int Available
        {
            get
            {
                int dataSize = 0;
                lock (locker)
                {
                    // Sums Count, not Buffer.Length, because a packet may fill only part of its
                    // buffer. Example: queued packets of 8 and 3 bytes give 11.
                    USBDataReceivedEventArgs[] datas = InputDatas.ToArray();
                    foreach (USBDataReceivedEventArgs e in datas) 
                        dataSize += e.Count;
                }
                
                return dataSize;
            }
        }

        /// <summary>
        /// Check whether current device is attached
        /// </summary>
        public override bool IsAttached
        {
            get 
            {
                // Checks only the list that Find last filled. It does not query the hardware, so
                // the result is only as fresh as the latest refresh.
                foreach (DeviceProperties t in _listOfDeviceProperties) 
                {
                    if (t.VID == DeviceProperties.VID && t.PID == DeviceProperties.PID && t.DeviceLocation == DeviceProperties.DeviceLocation) 
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Control the writing port's timeout in milliseconds.
        /// </summary>
        /// <remarks>
        /// <para>For more information, see <see cref="LibUsbDotNet.UsbEndpointWriter.SubmitTimeout(int)"/></para>
        /// </remarks>
        public override int WriteTimeout
        {
            get
            {
                return _writeTimeout;
            }
            set
            {
                _writeTimeout = value;
            }
        }

        /// <summary>
        /// Control the reading port's timeout in milliseconds.
        /// </summary>
        /// <remarks>
        /// <para>For more information, see <see cref="LibUsbDotNet.UsbEndpointReader.SubmitTimeout(int)"/></para>
        /// </remarks>
        public override int ReadTimeout
        {
            get
            {
                return _readTimeout;
            }
            set
            {
                _readTimeout = value;
            }
        }

        /// <summary>
        /// Event on Device Changed
        /// </summary>
        public override event EventHandler<EventArgs> OnDeviceChanged
        {
            add
            {
                // Each add also attaches OnUSBDeviceChanged once more, and each remove detaches
                // one copy. The internal handler therefore runs once per current subscriber for
                // every notification.
                _USBDeviceChanged += value;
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
            // The state must be captured before Find refreshes the list; otherwise there is
            // nothing to compare against.
            bool currentState = IsAttached;
            Find(VID, PID, ref _listOfDeviceProperties);
            // fire the change event 
            System.EventArgs t = new EventArgs();
            
            // The handle is closed before subscribers hear about a removal, so they never see an
            // open handle to a missing device.
            if (!IsAttached)
            {
                Close();
            }
            if (_USBDeviceChanged != null)
            {
                // is the new state different?
                if (currentState ^ IsAttached)
                {
                    // Raised only when the state flips (attached to detached or back), not on
                    // every notification.
                    _USBDeviceChanged(this, t);
                }
            }
        }

        /// <summary>
        /// Backs the public OnDataReceived event. It is separate from _onDataReveivedProcessing,
        /// which fills the read queue.
        /// </summary>
        event System.EventHandler<USBDataReceivedEventArgs> _onDataReceived;

        /// <summary>
        /// Occurs when USB device notifies that there is input data that can be read.
        /// </summary>
        /// <remarks>
        /// <para>Note: 
        /// When <see cref="LibUsbDotNet.UsbEndpointReader.DataReceivedEnabled"/> is true, any time the device notifies that there is input data for the endpoint that is can be read without blocking, 
        /// <see cref="LibUsbDotNet.UsbEndpointReader.DataReceived"/> event is raised and the <see cref="LibUsbDotNet.Main.EndpointDataEventArgs.Buffer"/> value is raised 
        /// with the data that was read.
        /// </para>
        /// </remarks>
        /// <seealso cref="LibUsbDotNet.UsbEndpointReader.DataReceivedEnabled"/>
        /// <seealso cref="LibUsbDotNet.UsbEndpointReader.DataReceived"/>
        /// <seealso cref="LibUsbDotNet.UsbEndpointReader.ReadBufferSize"/>
        public override event EventHandler<USBDataReceivedEventArgs> OnDataReceived
        {
            // The handler is only stored here; Open attaches the forwarding handler to the reader
            // once, so handlers added before or after Open all receive data.
            add { _onDataReceived += value; }
            remove { _onDataReceived -= value; }
        }

        private void OnRxEndPointData(object sender, EndpointDataEventArgs e)
        {
            USBDataReceivedEventArgs ret = new USBDataReceivedEventArgs(e.Buffer, e.Count);
            if (_onDataReceived != null)
            {
                _onDataReceived(this, ret);
            }
        }

        /// <summary>
        /// Attached to the reader in Open. It feeds the read queue, and passes DeviceProperties as
        /// the sender rather than this.
        /// </summary>
        private void OnEndPointDataReceived(object sender, EndpointDataEventArgs e)
        {
            USBDataReceivedEventArgs ret = new USBDataReceivedEventArgs(e.Buffer, e.Count);

            if (_onDataReveivedProcessing != null) 
            {
                
                    _onDataReveivedProcessing(this.DeviceProperties, ret); 
            }
        }

        event EventHandler<EventArgs> _USBDeviceChanged = null;
        /// <summary>
        /// One entry per received transfer, oldest first. Read removes entries from the front.
        /// </summary>
        private List<USBDataReceivedEventArgs> InputDatas = new List<USBDataReceivedEventArgs>();
        EventHandler<USBDataReceivedEventArgs> _onDataReveivedProcessing = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="VID"></param>
        /// <param name="PID"></param>
        /// <remarks>
        /// <para>At the first time you call this constructor, it will call to 
        /// find whether the device is existing. 
        /// If it does not exist, a Exception object will be thrown out</para>
        /// <para><see cref="WinUSB.Find(int, int, ref List{DeviceProperties})"/></para>
        /// </remarks>
        public WinUSB(int VID, int PID)
        {
            IsOpen = false;
            // The form exists only to obtain a window handle for USBClass. The handle value is
            // kept after the form is disposed.
            form = new Form();
            Handle = form.Handle;
            usbClass = new USBClass(Handle);
            form.Dispose();
            
            _vid = VID;
            _pid = PID;
            ListOfDeviceProperties = new List<DeviceProperties>();

            // Throws when no device matches, so a successfully constructed object always had a
            // match at that moment.
            if (!Find(VID, PID,ref _listOfDeviceProperties))
            {
                throw new Exception("Device not found");
            }

            // The first match wins. If none match, DeviceProperties and _deviceLocation are not
            // set here.
            List<DeviceProperties> windows = new List<DeviceProperties>();
            foreach (DeviceProperties properties in ListOfDeviceProperties)
            {
                if (properties.VID == VID && properties.PID == PID)
                {
                    windows.Add(properties);
                }
            }

            if (windows.Count != 0)
            {
                DeviceProperties = windows[0];
                _deviceLocation = DeviceProperties.DeviceLocation;
                CompatibleId = DeviceProperties.CompatibleIds;
            }

            _onDataReveivedProcessing = new EventHandler<USBDataReceivedEventArgs>(WinUSB_OnHidInputReportReceived);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="VID">VID value</param>
        /// <param name="PID">PID value</param>
        /// <param name="location">The location of a device</param>
        /// <remarks>
        /// <para>At the first time you call the constructor, it will call to find whether the device is existing. 
        /// If it doesn't exist, a Exception object will be thrown out</para>
        /// <para><see cref="WinUSB.Find(int, int, ref List{DeviceProperties})"/></para>
        /// </remarks>
        public WinUSB(int VID, int PID, string location)
        {
            IsOpen = false;
            form = new Form();
            Handle = form.Handle;
            usbClass = new USBClass(Handle);
            form.Dispose();
            _vid = VID;
            _pid = PID;
            _deviceLocation = location;
            ListOfDeviceProperties = new List<DeviceProperties>();

            if (!Find(VID, PID,ref _listOfDeviceProperties)) 
            {
                throw new Exception("Device not found");
            }

            // Picks the entry at the given location. If none matches, DeviceProperties is not
            // assigned by this loop.
            foreach (DeviceProperties properties in ListOfDeviceProperties)
            {
                if (properties.DeviceLocation == location && properties.VID == VID && properties.PID == PID) 
                {
                    DeviceProperties = properties;
                    break;
                }
            }

            if (DeviceProperties.VID > 0)
            {
                CompatibleId = DeviceProperties.CompatibleIds;
            }

            _onDataReveivedProcessing = new EventHandler<USBDataReceivedEventArgs>(WinUSB_OnHidInputReportReceived); 
        }

        /// <summary>
        /// Does not call Find. It trusts the caller's list, copies every entry into its own list,
        /// and when several entries match, the last one wins because there is no break.
        /// </summary>
        internal WinUSB(int VID, int PID, string location, List<DeviceProperties> ListOfDP)
        {
            form = new Form();
            Handle = form.Handle;

            usbClass = new USBClass(Handle);
            form.Dispose();
            _vid = VID;
            _pid = PID;
            _deviceLocation = location;
            ListOfDeviceProperties = new List<DeviceProperties>();

            foreach (DeviceProperties properties in ListOfDP) 
            {
                if (properties.DeviceLocation == location && properties.VID == VID && properties.PID == PID)
                {
                    DeviceProperties = properties;
                    CompatibleId = DeviceProperties.CompatibleIds;
                }

                ListOfDeviceProperties.Add(properties);
            }

            _onDataReveivedProcessing = new EventHandler<USBDataReceivedEventArgs>(WinUSB_OnHidInputReportReceived); 
        }

        /// <summary>
        /// One queue entry per transfer is added under the lock, so Read, Available and
        /// ClearInBuffer never see a partly updated list.
        /// </summary>
        void WinUSB_OnHidInputReportReceived(object sender, USBDataReceivedEventArgs report)
        {
            lock (locker)
            {
                USBDataReceivedEventArgs t = new USBDataReceivedEventArgs(report.Buffer,report.Count);
              
                InputDatas.Add(t);
            }
        }

        /// <summary>
        /// Clear the all buffer data which have been received
        /// </summary>
        /// <remarks>
        /// <para>It is useful when you don't need to read the input anymore.</para>
        /// </remarks>
        public override void ClearInBuffer()
        {
            lock (locker)
            {
                InputDatas.Clear();
            }
        }

        /// <summary>
        /// Obtain the buffer data which have been received
        /// </summary>
        /// <returns>A list object with type of <see cref="USBDataReceivedEventArgs"/></returns>
        internal override List<USBDataReceivedEventArgs> GetInputDatas()
        {
            // Returns the live list, not a copy. Callers must hold locker while using it.
            return InputDatas;
        }

        /// <summary>
        /// Find a device by VID and PID
        /// </summary>
        /// <param name="vid"></param>
        /// <param name="pid"></param>
        /// <returns>Return true,  if find the device by VID and PID. Otherwise, return false</returns>
        public static bool Find(int vid, int pid, ref List<DeviceProperties> ListOfDP)
        {
            // GetUSBDevice fills this list, and its return value becomes Find's result.
            List<USBClass.DeviceProperties> deviceProperties = new List<USBClass.DeviceProperties>();
            bool isDeviceOpen = USBClass.GetUSBDevice((uint)vid,(uint)pid,ref deviceProperties, false);
            // ListOfDP must not be null. It is cleared even when nothing is found, which leaves it
            // empty.
            ListOfDP.Clear();
            foreach (USBClass.DeviceProperties properties  in deviceProperties)
            {
                DeviceProperties p = new DeviceProperties();
                p.VID = vid;
                p.PID = pid;
                p.CompatibleIds = properties.CompatibleIds;
                p.ClassGuid = properties.ClassGuid;
                p.COMPort = properties.COMPort;
                p.DeviceClass = properties.DeviceClass;
                p.DeviceDescription = properties.DeviceDescription;
                p.DeviceLocation = properties.DeviceLocation;
                p.DeviceManufacturer = properties.DeviceManufacturer;
                p.DevicePath = properties.DevicePath;
                p.DevicePhysicalObjectName = properties.DevicePhysicalObjectName;
                p.DeviceType = properties.DeviceType;
                p.FriendlyName = properties.FriendlyName;
                // The keyboard test must come first, because a keyboard's IDs would also pass the
                // broader Class_03 test below and would then be classed as HIDDevice.
                if (properties.CompatibleIds.Contains(@"USB\Class_03&SubClass_01&Prot_01"))
                {
                    p.USBType = USBsType.HIDKeyboard;
                }
                else if (properties.CompatibleIds.Contains(@"USB\Class_03"))
                {
                    p.USBType = USBsType.HIDDevice;
                }
                else
                {
                    p.USBType = USBsType.WinUSB;
                }
                ListOfDP.Add(p);
            }

            return isDeviceOpen;
        }

        private Form form;
        private IntPtr Handle;

        /// <summary>
        /// Open a device
        /// </summary>
        /// <returns>Return true, if successfully open a device. Otherwise, return false.</returns>
        public override bool Open()
        {
            // The handle is never reopened while IsOpen is true. Close clears IsOpen but keeps
            // MyUsbDevice.
            if (MyUsbDevice != null && IsOpen)
            {
                return true;
            }

            // Find and open the usb device.
            MyUsbFinder = new UsbDeviceFinder(VID, PID);
            
            // The location selects one device among several with the same VID and PID.
            MyUsbDevice = UsbDeviceInterface.OpenUsbDevice(MyUsbFinder, _deviceLocation);
            // If the device could not be opened
            if (MyUsbDevice == null)
            {
                IsOpen = false;
                return false;

            }
            
            // If this is a "whole" USB device (libusb-win32, linux libusb)
            // it will have an IUsbDevice interface. If not (WinUSB) the 
            // variable will be null indicating this is an interface of a 
            // device.
            IUsbDevice wholeUsbDevice = MyUsbDevice as IUsbDevice;
            
            // Only whole devices need a configuration and an interface claimed before their
            // endpoints can be used.
            if (!ReferenceEquals(wholeUsbDevice, null))
            {
                // This is a "whole" USB device. Before it can be used, 
                // the desired configuration and interface must be selected.
                
                // Select config #1
                wholeUsbDevice.SetConfiguration(0x01);
                
                // Claim interface #0.
                wholeUsbDevice.ClaimInterface(0x00);
            }
            
            // open the first available read endpoint.
            Type readEndpointIDType = typeof(ReadEndpointID);
            // Endpoint IDs are tried in enum declaration order. Each one is opened once to probe
            // EndpointInfo and opened again to keep.
            foreach (string name in Enum.GetNames(readEndpointIDType))
            {
                if (MyUsbDevice.OpenEndpointReader((ReadEndpointID)Enum.Parse(readEndpointIDType, name))
                    .EndpointInfo != null)
                {
                    // The queue handler is attached here, so data is buffered only between Open
                    // and Close.
                    reader = MyUsbDevice.OpenEndpointReader((ReadEndpointID)Enum.Parse(readEndpointIDType, name));
                    reader.DataReceived += new System.EventHandler<LibUsbDotNet.Main.EndpointDataEventArgs>(OnEndPointDataReceived);
                    reader.DataReceived += new EventHandler<EndpointDataEventArgs>(OnRxEndPointData);
                    reader.DataReceivedEnabled = true;
                    break;
                }
            }

            // open the first available write endpoint.
            Type writeEndpointIDType = typeof(WriteEndpointID);
            foreach (string name in Enum.GetNames(writeEndpointIDType))
            {
                if (MyUsbDevice.OpenEndpointWriter((WriteEndpointID)Enum.Parse(writeEndpointIDType, name))
                    .EndpointInfo != null)
                {
                    writer = MyUsbDevice.OpenEndpointWriter((WriteEndpointID)Enum.Parse(writeEndpointIDType, name));
                    break;
                }
            }

            // Success depends only on the device opening, not on whether a read or write endpoint
            // was found.
            IsOpen = true;
            return true;
        }

        /// <summary>
        /// Close current USB device
        /// </summary>
        /// <returns>Return true, if successfully close current USB device. Otherwise, return false.</returns>
        public override bool Close()
        {
            if (MyUsbDevice != null)
            {
                if (MyUsbDevice.Close())
                {
                    // The queue handler is detached only when the device reports a successful
                    // close. If the close fails, buffering continues.
                    if (reader != null)
                    {
                        reader.DataReceived -= new System.EventHandler<LibUsbDotNet.Main.EndpointDataEventArgs>(OnEndPointDataReceived);
                        reader.DataReceived -= new EventHandler<EndpointDataEventArgs>(OnRxEndPointData);
                        reader.DataReceivedEnabled = false;
                    }
                    IsOpen = false;
                    return true;
                }
                else return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Send data to USB device
        /// </summary>
        /// <param name="buffer">The data buffer to be send</param>
        /// <param name="offset">The data offset from the head of buffer to start writing</param>
        /// <param name="timeout">The milliseconds to be timed out after call</param>
        /// <param name="transferLength">The data point to store the number of data sent</param>
        /// <returns>Return true, if successfully sends; otherwise, return false.</returns>
        public override bool Write(byte[] buffer, int offset, int timeout, out int transferLength)
        {
            if (MyUsbDevice == null || !MyUsbDevice.IsOpen)
            {
                transferLength = 0;
                return false;
            }

            if (string.IsNullOrEmpty(buffer.ToString()))
            {
                transferLength = 0;
                return false;
            }

            // Sends from offset to the end of the buffer. Example: a 64-byte buffer with offset 4
            // sends 60 bytes starting at index 4. errorCode keeps the library's result for the
            // caller.
            if (writer == null)
            {
                transferLength = 0;
                return false;
            }
            errorCode = writer.Write(buffer, offset, buffer.Length - offset, timeout, out transferLength);
  
            if (errorCode != ErrorCode.None)
                return false;
            return true;
        }
        
        /// <summary>
        /// Send data to USB device
        /// </summary>
        /// <param name="buffer">The data buffer to be send</param>
        /// <returns>Return true, if successfully sends; otherwise, return false.</returns>
        public override bool Write(byte[] buffer)
        {
            int bytesWrite;
            // Uses the WriteTimeout value, and the transferred byte count is discarded.
            return Write(buffer, 0, _writeTimeout, out bytesWrite);
        }

        /// <summary>
        /// Send data to USB device
        /// </summary>
        /// <param name="buffer">The data buffer to be send</param>
        /// <param name="timeout">The milliseconds to be timed out after call</param>
        /// <param name="transferLength">Use as a parameter to retrieve the amount of the data sent</param>
        /// <returns>Return true, if successfully sends; otherwise, return false.</returns>
        public override bool Write(byte[] buffer, int timeout, out int transferLength)
        {
            if (MyUsbDevice == null || !MyUsbDevice.IsOpen || writer == null)
            {
                transferLength = 0;
                return false;
            }

            if (string.IsNullOrEmpty(buffer.ToString()))
            {
                transferLength = 0;
                return false;
            }

            errorCode = writer.Write(buffer, timeout, out transferLength);

            if (errorCode != ErrorCode.None)
                return false;
            return true;
        }

        /// <summary>
        /// Read a fixed number of received data packets from USB device
        /// </summary>
        /// <param name="buffer">The data sequence read from USB device</param>
        /// <param name="count">The number of received data packets to be read</param>
        /// <returns>Return true, if success. Otherwise, return false.</returns>
        public override bool Read(out byte[] buffer, int count)
        {
            bool success = false;
            buffer = null;
            
            lock (locker)
            {
                List<USBDataReceivedEventArgs> inputDatas = GetInputDatas();
                if (inputDatas == null) return false;
                // count counts packets, not bytes. Asking for more packets than are queued returns
                // everything. The lock is re-entrant, so the nested call does not block.
                if (count > inputDatas.Count) return Read(out buffer);

                List<byte> temp = new List<byte>();
                // Only the first Count bytes of each packet are taken. Example: packets of 8, 8
                // and 3 bytes with count 2 give 16 bytes and leave the 3-byte packet queued.
                for(int i = 0; i < count; i++)
                {
                    byte[] data = new byte[inputDatas[i].Count];
                    Array.ConstrainedCopy(inputDatas[i].Buffer, 0, data, 0, inputDatas[i].Count);
                    
                    temp.AddRange(data);
                }
                buffer = temp.ToArray();

                // Consumed packets are removed while the lock is still held. A negative count
                // throws here.
                InputDatas.RemoveRange(0, count);
           }
           success = (buffer.Length != 0);
           return success;
        }

        /// <summary>
        /// Read all data from USB device (buffer in memory)
        /// </summary>
        /// <param name="buffer">The data sequence read from USB device.</param>
        /// <returns>Return true, if success. Otherwise, return false.</returns>
        public override bool Read(out byte[] buffer)
        {
            bool success = false;
            buffer = null;
            
            lock (locker)
            {
                List<USBDataReceivedEventArgs> inputDatas = GetInputDatas();
                if (inputDatas == null) return false;

                // Concatenates every queued packet, using Count bytes from each, in arrival order.
                List<byte> temp = new List<byte>();
                for (int i = 0; i < inputDatas.Count; i++)
                {
                    byte[] data = new byte[inputDatas[i].Count];
                    Array.ConstrainedCopy(inputDatas[i].Buffer, 0, data, 0, inputDatas[i].Count);
                    
                    temp.AddRange(data);
                }
                buffer = temp.ToArray();

                // The whole queue is emptied once it has been copied, so each packet is returned
                // only once.
                InputDatas.Clear();
               
             }
               // An empty queue yields an empty array (not null) and returns false.
               success = (buffer.Length != 0);
               return success;
        }

        internal override bool RegisterForDeviceChange(bool Register, IntPtr WindowsHandle)
        {
            return usbClass.RegisterForDeviceChange(Register, WindowsHandle);
        }

        internal override void DeviceChangingFromWinMessage(int Msg, IntPtr WParam,
                     IntPtr LParam, ref bool handled)
        {
            usbClass.ProcessWindowsMessage(Msg, WParam, LParam, ref handled);
            // The list is refreshed after the message is processed, so IsAttached reflects the new
            // state.
            Find(VID, PID, ref _listOfDeviceProperties);
        }

        /// <summary>
        /// Free up the resource occupied by the current object
        /// </summary>
        public override void Dispose()
        {
            // Closes the device before unregistering notifications. Any exception is swallowed, so
            // Dispose never throws.
            try
            {
                Close();
                RegisterForDeviceChange(false,IntPtr.Zero);
                _onDataReveivedProcessing = null;
            }
            catch { }
        }
    }
}
