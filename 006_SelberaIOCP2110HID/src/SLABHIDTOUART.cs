/*
 * Declares the native entry points of the HID-to-UART library together with the status codes and
 * byte setting values passed to them. Each call returns an int status that callers compare with
 * NO_ERR, and results come back through ref parameters or a caller-supplied StringBuilder.
 * HidUart_Open writes the device handle into its ref argument, and every later per-device call
 * takes that IntPtr, so Open must succeed first and Close ends use of the handle. Open and
 * GetString pick a device by number together with the same vid and pid that HidUart_GetNumDevices
 * counts by.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Selbera.IO.CP2110HID
{
    /// <summary>
    /// The calls of the CP2110 HID-to-UART library, SLABHIDtoUART.dll (Windows only), with the
    /// status codes and settings values that Cp2110Device uses.
    /// </summary>
    public static class SLABHIDTOUART
    {
        /// <summary>
        /// The runtime resolves this name through its native library search at the first call, so a
        /// missing DLL shows up then as a DllNotFoundException and not when the class loads.
        /// </summary>
        private const string Dll = "SLABHIDtoUART.dll";

        /// <summary>
        /// Any status other than this one means the call failed, and its ref outputs should not be
        /// relied on.
        /// </summary>
        public const int NO_ERR = 0x00;
        /// <summary>
        /// A separate code, so a read that ended on its timeout can be told apart from the other
        /// nonzero statuses.
        /// </summary>
        public const int READ_TIMED_OUT = 0x12;

        /// <summary>
        /// These are setting codes, not bit counts: eight data bits is passed as DATA_BITS_8
        /// (0x03), not as 8.
        /// </summary>
        public const byte DATA_BITS_5 = 0x00;
        public const byte DATA_BITS_6 = 0x01;
        public const byte DATA_BITS_7 = 0x02;
        public const byte DATA_BITS_8 = 0x03;

        /// <summary>
        /// Passed as the parity argument of HidUart_SetUartConfig and returned by
        /// HidUart_GetUartConfig.
        /// </summary>
        public const byte PARITY_NONE = 0x00;
        public const byte PARITY_ODD = 0x01;
        public const byte PARITY_EVEN = 0x02;
        public const byte PARITY_MARK = 0x03;
        public const byte PARITY_SPACE = 0x04;

        public const byte STOP_BITS_SHORT = 0x00;
        public const byte STOP_BITS_LONG = 0x01;

        /// <summary>
        /// Disabled is the only flow-control value defined here.
        /// </summary>
        public const byte FLOW_CTL_DISABLED = 0x00;

        /// <summary>Which string HidUart_GetString returns.</summary>
        public enum EStringIds : byte
        {
            GET_DEVICEPATH_STRING = 0x03,
            GET_MANUFACTURER_STRING = 0x05,
            GET_PRODUCT_STRING = 0x06,
        }

        [DllImport(Dll)]
        public static extern int HidUart_GetNumDevices(ref uint numDevices, ushort vid, ushort pid);

        /// <summary>
        /// The marshaller passes the StringBuilder's capacity as the native buffer, so give it
        /// enough capacity before the call.
        /// </summary>
        [DllImport(Dll)]
        public static extern int HidUart_GetString(uint deviceNum, ushort vid, ushort pid, StringBuilder deviceString, uint options);

        /// <summary>
        /// The handle is written into device only on success, so pass a variable the caller can
        /// check afterwards.
        /// </summary>
        [DllImport(Dll)]
        public static extern int HidUart_Open(ref IntPtr device, uint deviceNum, ushort vid, ushort pid);

        [DllImport(Dll)]
        public static extern int HidUart_Close(IntPtr device);

        [DllImport(Dll)]
        public static extern int HidUart_IsOpened(IntPtr device, ref bool opened);

        /// <summary>
        /// By default a DllImport bool is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(Dll)]
        public static extern int HidUart_SetUartEnable(IntPtr device, bool enable);

        [DllImport(Dll)]
        public static extern int HidUart_GetUartEnable(IntPtr device, ref bool enable);

        /// <summary>
        /// numBytesToRead must not exceed buffer.Length, and only the first numBytesRead bytes of
        /// buffer hold data after the call.
        /// </summary>
        [DllImport(Dll)]
        public static extern int HidUart_Read(IntPtr device, byte[] buffer, uint numBytesToRead, ref uint numBytesRead);

        [DllImport(Dll)]
        public static extern int HidUart_Write(IntPtr device, byte[] buffer, uint numBytesToWrite, ref uint numBytesWritten);

        [DllImport(Dll)]
        public static extern int HidUart_SetTimeouts(IntPtr device, uint readTimeout, uint writeTimeout);

        [DllImport(Dll)]
        public static extern int HidUart_GetTimeouts(IntPtr device, ref uint readTimeout, ref uint writeTimeout);

        /// <summary>
        /// dataBits, parity, stopBits and flowControl take the codes defined above.
        /// </summary>
        [DllImport(Dll)]
        public static extern int HidUart_SetUartConfig(IntPtr device, uint baudRate, byte dataBits, byte parity, byte stopBits, byte flowControl);

        [DllImport(Dll)]
        public static extern int HidUart_GetUartConfig(IntPtr device, ref uint baudRate, ref byte dataBits, ref byte parity, ref byte stopBits, ref byte flowControl);

        [DllImport(Dll)]
        public static extern int HidUart_SetUsbConfig(IntPtr device, ushort vid, ushort pid, byte power, byte powerMode, ushort releaseVersion, byte flushBuffers, byte mask);

        [DllImport(Dll)]
        public static extern int HidUart_GetUsbConfig(IntPtr device, ref ushort vid, ref ushort pid, ref byte power, ref byte powerMode, ref ushort releaseVersion, ref byte flushBuffers);

        /// <summary>
        /// With the default ANSI marshalling, strlen is a byte, so it cannot pass a length above
        /// 255.
        /// </summary>
        [DllImport(Dll)]
        public static extern int HidUart_SetManufacturingString(IntPtr device, string manufacturingString, byte strlen);

        [DllImport(Dll)]
        public static extern int HidUart_GetManufacturingString(IntPtr device, StringBuilder manufacturingString, ref byte strlen);

        [DllImport(Dll)]
        public static extern int HidUart_SetProductString(IntPtr device, string productString, byte strlen);

        [DllImport(Dll)]
        public static extern int HidUart_GetProductString(IntPtr device, StringBuilder productString, ref byte strlen);

        [DllImport(Dll)]
        public static extern int HidUart_SetSerialString(IntPtr device, string serialString, byte strlen);

        [DllImport(Dll)]
        public static extern int HidUart_GetSerialString(IntPtr device, StringBuilder serialString, ref byte strlen);
    }
}
