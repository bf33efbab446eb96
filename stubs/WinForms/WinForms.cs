// Stand-in for System.Windows.Forms, which a net10.0 library (not net10.0-windows) cannot
// reference: only the members that 003's USB/HID classes call. A Form here is a hidden
// message-only window on Windows and has no window elsewhere; Invoke runs on the calling thread;
// DoEvents does nothing. Keys holds only the key the code names.
using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
    public class Form : IDisposable
    {
        private IntPtr handle;

        public IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero && OperatingSystem.IsWindows())
                    handle = CreateWindowEx(0, "Message", null, 0, 0, 0, 0, 0, new IntPtr(-3), IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                return handle;
            }
        }

        public bool InvokeRequired { get { return false; } }

        public object Invoke(Delegate method, params object[] args) { return method.DynamicInvoke(args); }

        public void Dispose()
        {
            if (handle != IntPtr.Zero) DestroyWindow(handle);
            handle = IntPtr.Zero;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr hWnd);
    }

    public interface IMessageFilter
    {
        bool PreFilterMessage(ref Message m);
    }

    public struct Message
    {
        public int Msg;
    }

    public static class Application
    {
        public static void DoEvents() { }
    }

    public enum Keys
    {
        CapsLock = 20,
    }
}
