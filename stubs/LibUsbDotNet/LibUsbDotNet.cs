// Stand-in for LibUsbDotNet, which no package registry serves: only the members that 003's WinUSB
// code calls. These machines have no WinUSB or libusb driver and no USB instrument, so
// UsbDevice.AllDevices lists nothing, and no device, endpoint reader or writer is ever opened.
using System;
using System.Collections.Generic;
using LibUsbDotNet.Main;

namespace LibUsbDotNet.Main
{
    /// <summary>
    /// Only None is defined in this stub, unlike LibUsbDotNet, whose ErrorCode also has values for
    /// failures.
    /// </summary>
    public enum ErrorCode
    {
        None = 0,
    }

    public enum ReadEndpointID : byte
    {
        Ep01 = 0x81, Ep02, Ep03, Ep04, Ep05, Ep06, Ep07, Ep08, Ep09, Ep10, Ep11, Ep12, Ep13, Ep14, Ep15,
    }

    public enum WriteEndpointID : byte
    {
        Ep01 = 0x01, Ep02, Ep03, Ep04, Ep05, Ep06, Ep07, Ep08, Ep09, Ep10, Ep11, Ep12, Ep13, Ep14, Ep15,
    }

    public class UsbDeviceFinder
    {
        public UsbDeviceFinder(int vid, int pid) { Vid = vid; Pid = pid; }
        public int Vid { get; private set; }
        public int Pid { get; private set; }
    }

    public class EndpointDataEventArgs : EventArgs
    {
        public byte[] Buffer { get; protected set; }
        public int Count { get; protected set; }
    }
}

namespace LibUsbDotNet
{
    public interface IUsbDevice
    {
        bool SetConfiguration(byte config);
        bool ClaimInterface(int interfaceID);
    }

    public abstract class UsbDevice
    {
        /// <summary>No USB driver here: the list is always empty.</summary>
        public static List<UsbRegistry> AllDevices { get { return new List<UsbRegistry>(); } }
        public abstract bool IsOpen { get; }
        public abstract bool Close();
        public abstract UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID);
        public abstract UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID);
    }

    public abstract class UsbRegistry
    {
        public abstract int Vid { get; }
        public abstract int Pid { get; }
        public abstract string SymbolicName { get; }
        public abstract bool Open(out UsbDevice usbDevice);
    }

    public abstract class UsbEndpointBase
    {
        public object EndpointInfo { get; protected set; }
    }

    public abstract class UsbEndpointReader : UsbEndpointBase
    {
        public int ReadBufferSize { get; set; }
        public bool DataReceivedEnabled { get; set; }
        /// <summary>
        /// Nothing in this stub raises DataReceived, unlike LibUsbDotNet, which raises it for data
        /// read once DataReceivedEnabled is set.
        /// </summary>
        public event EventHandler<EndpointDataEventArgs> DataReceived;
    }

    public abstract class UsbEndpointWriter : UsbEndpointBase
    {
        public abstract ErrorCode Write(byte[] buffer, int offset, int count, int timeout, out int transferLength);
        public ErrorCode Write(byte[] buffer, int timeout, out int transferLength)
        {
            return Write(buffer, 0, buffer.Length, timeout, out transferLength);
        }
    }
}

namespace LibUsbDotNet.WinUsb { }

namespace LibUsbDotNet.DeviceNotify
{
    public class DeviceNotifyEventArgs : EventArgs { }
}
