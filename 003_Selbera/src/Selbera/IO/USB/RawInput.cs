/*
 * Passes raw keyboard input from one hidden window to a RawKeyboard driver, and declares the
 * user32 raw-input calls and blittable structures that driver uses. RawInput subclasses its window
 * so each WM_INPUT handle reaches ProcessRawInput, and only then runs device enumeration for the
 * given VID, PID and properties. Win32 also names raw-input device types and reads device
 * descriptions from the registry.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Selbera.Comm.Core.Hid;

namespace INPUT { }
namespace Selbera.IO.Raw { }
namespace Selbera.IO.USB.HID { }

namespace Selbera.IO.USB
{
    /// <summary>
    /// Signature of KeyPressed; handlers are attached straight to the driver's event, so sender and
    /// argument come from RawKeyboard.
    /// </summary>
    public delegate void DeviceEventHandler(object sender, RawInputEventArg e);

    /// <summary>
    /// A hidden window registered for raw keyboard input: its WM_INPUT messages go to the
    /// RawKeyboard driver, which raises KeyPressed for the keyboards it has enumerated.
    /// </summary>
    internal sealed class RawInput : IDisposable
    {
        /// <summary>
        /// Message a window registered for raw input receives; its lParam is the HRAWINPUT handle
        /// given to ProcessRawInput.
        /// </summary>
        private const int WM_INPUT = 0x00FF;
        private readonly Form form = new Form();
        internal readonly RawKeyboard _keyboardDriver;

        public event DeviceEventHandler KeyPressed
        {
            add { _keyboardDriver.KeyPressed += value; }
            remove { _keyboardDriver.KeyPressed -= value; }
        }

        public RawInput(DeviceProperties dp)
        {
            _keyboardDriver = new RawKeyboard(form.Handle, false);
            // The hook is installed before EnumerateDevices runs, so the window already forwards
            // WM_INPUT when enumeration finishes.
            USBClass.Win32Wrapper.HookWindow(form.Handle, (msg, wParam, lParam) =>
            {
                if (msg == WM_INPUT) _keyboardDriver.ProcessRawInput(lParam);
            });
            _keyboardDriver.EnumerateDevices(dp.VID, dp.PID, dp);
        }

        public void Dispose()
        {
            // The driver is disposed before the window whose handle it was built on.
            _keyboardDriver.Dispose();
            form.Dispose();
        }
    }

    /// <summary>
    /// One raw-input device and the last key it sent.
    /// </summary>
    public class KeyPressEvent
    {
        public string DeviceName { get; set; }
        public IntPtr DeviceHandle { get; set; }
        public string DeviceType { get; set; }
        public string Name { get; set; }
        public string Source { get; set; }
        public HIDD_ATTRIBUTES DeviceVIDPID { get; set; }
        public string DeviceLocation { get; set; }
        public string KeyPressState { get; set; }
        public uint Message { get; set; }
        public int VKey { get; set; }
    }

    internal static class WinUser
    {
        /// <summary>
        /// Window messages a raw keyboard record carries in its Message field for a key press and a
        /// key release.
        /// </summary>
        internal const uint WM_KEYDOWN = 0x0100;
        internal const uint WM_KEYUP = 0x0101;
    }

    internal enum HidUsagePage : ushort
    {
        /// <summary>
        /// Generic desktop page; together with usage Keyboard (6) it selects keyboards in a
        /// RawInputDevice registration.
        /// </summary>
        GENERIC = 0x01,
    }

    internal enum HidUsage : ushort
    {
        Keyboard = 0x06,
    }

    [Flags]
    internal enum RawInputDeviceFlags
    {
        /// <summary>
        /// INPUTSINK delivers input even while the window is not in the foreground, which a hidden
        /// window never is; DEVNOTIFY adds arrival and removal notices.
        /// </summary>
        INPUTSINK = 0x00000100,
        DEVNOTIFY = 0x00002000,
    }

    internal enum RawInputDeviceInfo : uint
    {
        /// <summary>
        /// Asks GetRawInputDeviceInfo for the device name, returned as an ANSI string because of
        /// CharSet.Ansi.
        /// </summary>
        RIDI_DEVICENAME = 0x20000007,
    }

    internal enum DataCommand : uint
    {
        /// <summary>
        /// Asks GetRawInputData for the whole RAWINPUT record rather than its header alone.
        /// </summary>
        RID_INPUT = 0x10000003,
    }

    [Flags]
    internal enum RawKeyboardFlags : ushort
    {
        /// <summary>
        /// Set when the key is released, clear when it is pressed.
        /// </summary>
        RI_KEY_BREAK = 0x0001,
    }

    /// <summary>
    /// Field order and sizes follow RAWINPUTDEVICE: two 16-bit fields from the ushort enums, then
    /// the flags and the target window.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RawInputDevice
    {
        internal HidUsagePage UsagePage;
        internal HidUsage Usage;
        internal RawInputDeviceFlags Flags;
        internal IntPtr Target;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct Rawinputdevicelist
    {
        internal const uint RIM_TYPEKEYBOARD = 1;
        internal IntPtr hDevice;
        internal uint dwType;
    }

    /// <summary>
    /// Follows RAWINPUTHEADER; dwType tells mouse, keyboard or HID, and hDevice identifies the
    /// sending device.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Rawinputheader
    {
        internal uint dwType;
        internal uint dwSize;
        internal IntPtr hDevice;
        internal IntPtr wParam;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct Rawkeyboard
    {
        internal ushort MakeCode;
        internal ushort Flags;
        internal ushort Reserved;
        internal ushort VKey;
        internal uint Message;
        internal uint ExtraInformation;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct RawData
    {
        internal Rawkeyboard keyboard;
    }

    /// <summary>The RAWINPUT of a keyboard message.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct InputData
    {
        /// <summary>
        /// Only a keyboard record fits this layout, since RawData holds just the keyboard member.
        /// </summary>
        internal Rawinputheader header;
        internal RawData data;
    }

    /// <summary>
    /// user32 raw-input calls (Windows only) and what is read about a raw-input device.
    /// </summary>
    internal static class Win32
    {
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern uint GetRawInputDeviceList(IntPtr pRawInputDeviceList, ref uint uiNumDevices, uint cbSize);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern uint GetRawInputDeviceInfo(IntPtr hDevice, RawInputDeviceInfo command, IntPtr pData, ref uint pcbSize);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool RegisterRawInputDevices(RawInputDevice[] pRawInputDevice, uint uiNumDevices, uint cbSize);

        /// <summary>
        /// Sizing form: with pData zero, the call writes the needed byte count into pcbSize.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetRawInputData(IntPtr hRawInput, DataCommand command, IntPtr pData, ref int pcbSize, int cbSizeHeader);

        /// <summary>
        /// Copies the record straight into an InputData; pcbSize must hold the size of that
        /// structure.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetRawInputData(IntPtr hRawInput, DataCommand command, out InputData pData, ref int pcbSize, int cbSizeHeader);

        internal static string GetDeviceType(uint dwType)
        {
            // Raw-input type 0 gives "MOUSE", 1 gives "KEYBOARD", and any other value, such as 2,
            // gives "HID".
            return dwType == 0 ? "MOUSE" : dwType == Rawinputdevicelist.RIM_TYPEKEYBOARD ? "KEYBOARD" : "HID";
        }

        /// <summary>
        /// The device's description from its Enum registry key ("@keyboard.inf,...;HID Keyboard
        /// Device" gives "HID Keyboard Device"); empty when the key is missing.
        /// </summary>
        internal static string GetDeviceDescription(string device)
        {
            using (Microsoft.Win32.RegistryKey key = RegistryAccess.GetDeviceKey(device))
            {
                string description = key?.GetValue("DeviceDesc") as string ?? string.Empty;
                // Without a ';', IndexOf returns -1, so Substring(0) keeps the whole text; a
                // missing key gives an empty string.
                return description.Substring(description.IndexOf(';') + 1);
            }
        }
    }
}
