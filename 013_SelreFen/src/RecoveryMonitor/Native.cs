/*
 * Declares the Windows CE native calls the recovery monitor uses: walking the process list through
 * a toolhelp snapshot, reading a module's file name, and passing I/O control codes to the kernel,
 * which PlatformHelper does for reboot and OS flash. A process walk calls
 * CreateToolhelp32Snapshot, then Process32First, then Process32Next until it returns zero, and
 * ends with CloseToolhelp32Snapshot on the same handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RecoveryMonitor
{
    /// <summary>
    /// Windows CE calls: the process snapshot of toolhelp.dll, and coredll.dll.
    /// </summary>
    static class Native
    {
        /// <summary>
        /// PROCESSENTRY32 as Windows CE lays it out.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PROCESSENTRY
        {
            /// <summary>
            /// Sequential layout means the field order and types must match the native struct
            /// exactly, and the toolhelp calls expect dwSize to hold the struct's size before
            /// Process32First.
            /// </summary>
            public uint dwSize;
            public uint cntUsage;
            public uint th32ProcessID;
            public uint th32DefaultHeapID;
            public uint th32ModuleID;
            public uint cntThreads;
            public uint th32ParentProcessID;
            public int pcPriClassBase;
            public uint dwFlags;
            /// <summary>
            /// The name is an inline buffer of 260 UTF-16 characters; a different SizeConst shifts
            /// the two fields after it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String szExeFile;
            public uint th32MemoryBase;
            public uint th32AccessKey;
        }

        [DllImport("toolhelp.dll", SetLastError = true)]
        public static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

        [DllImport("toolhelp.dll", SetLastError = true)]
        public static extern int Process32First(IntPtr hSnapshot, ref PROCESSENTRY lppe);

        [DllImport("toolhelp.dll", SetLastError = true)]
        public static extern int Process32Next(IntPtr hSnapshot, ref PROCESSENTRY lppe);

        [DllImport("toolhelp.dll", SetLastError = true)]
        public static extern int CloseToolhelp32Snapshot(IntPtr hSnapshot);

        /// <summary>
        /// On Windows CE a process id also serves as the module handle of its executable.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int GetModuleFileName(IntPtr hModule, StringBuilder lpFilename, int nSize);

        /// <summary>
        /// lpInBuf is sent as a zero-terminated UTF-16 string, and nInBufSize counts its bytes
        /// including the terminator: a 10-character path gives 22, as PlatformHelper.UpdateSystem
        /// computes. Reboot passes null and 0.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int KernelIoControl(uint dwIoControlCode, [MarshalAs(UnmanagedType.LPWStr)] String lpInBuf, int nInBufSize,
            IntPtr lpOutBuf, int nOutBufSize, out int lpBytesReturned);
    }
}
