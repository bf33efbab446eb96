using System;
using System.Runtime.InteropServices;

namespace RecoveryMonitor
{
    /// <summary>
    /// Windows CE process calls (coredll.dll).
    /// </summary>
    static class CEProcess
    {
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int TerminateProcess(IntPtr hProcess, uint uExitCode);

        /// <summary>
        /// Ends the process; on Windows CE its id serves as its handle.
        /// </summary>
        public static void Kill(IntPtr hProcess)
        {
            TerminateProcess(hProcess, 0);
        }
    }
}
