/*
 * Main runs in one of two modes. With at least three arguments and a first argument ending in
 * "OS", initSystemConfig records an update request in RecoveryMonitorConfig (bin file, current
 * kernel version, VID/PID, program to run afterwards, two attempts) and reboots. On any other
 * start, UpdateSystem runs first if that request is pending: it compares the stored version with
 * the current one, flashes again or clears the request, and reboots. Otherwise RunApp starts the
 * saved program once, and after CheckWaitTime the process list is checked; if neither AppName nor
 * BootName is found, RecoveryPath is started.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace RecoveryMonitor
{
    class Program
    {
        const int MAX_PATH = 260;
        /// <summary>
        /// Any exception ends Main silently, with no output or exit code.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                // The first test comes first so that when args is null or short, args[0] is never
                // read.
                if (args != null && args.Length >= 3 && args[0].EndsWith("OS"))
                {
                    initSystemConfig(args[1], args[2]);
                    // Returns at once because initSystemConfig ends by requesting a reboot.
                    return;
                }
                if (RecoveryMonitorConfig.IsSystemUpdate)
                {
                    UpdateSystem();
                }
                RunApp();

                Thread.Sleep(RecoveryMonitorConfig.CheckWaitTime);
                if (!CheckAppNormal(RecoveryMonitorConfig.AppName, RecoveryMonitorConfig.BootName))
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = RecoveryMonitorConfig.RecoveryPath;
                    Process.Start(startInfo);

                }
            }
            catch (Exception)
            {
            }
        }

        private static void initSystemConfig(string fileName, string autoPath)
        {
            // Set before the try, so the update request stays pending even if finding the file or
            // reading the version throws.
            RecoveryMonitorConfig.IsSystemUpdate = true;
            try
            {
                DirectoryInfo ZipDir = new DirectoryInfo("\\SD Card\\ZipPath");
                FileInfo[] FileInfos = null;
                // A name of one character or less after trimming, for example " " or "a", falls
                // back to the "*.bin" pattern.
                if (fileName.Trim().Length > 1)
                {
                    FileInfos = ZipDir.GetFiles(fileName);
                }
                else
                {
                    FileInfos = ZipDir.GetFiles("*.bin");
                }
                // Only the first match is used; with no match BinPath keeps whatever value it had.
                if (FileInfos != null && FileInfos.Length >= 1)
                {
                    RecoveryMonitorConfig.BinPath = FileInfos[0].FullName;
                }

                String strVer = Registry.GetValue("HKEY_LOCAL_MACHINE\\Ident", "KernelVersion", "").ToString();
                // Keeps the text between the first and second 'V', so "V1.2" gives "1.2"; with no
                // 'V' the index throws, the catch swallows it, and SystemVersion is left
                // unchanged.
                RecoveryMonitorConfig.SystemVersion = strVer.Split(new char[] { 'V' })[1];
            }
            catch { }

            // This runs outside the try, so a failure here reaches Main's catch and the reboot
            // below never happens.
            ushort vendId, prodId;
            PlatformHelper.GetVIDPID( out vendId, out prodId );
            RecoveryMonitorConfig.VendorId = vendId;
            RecoveryMonitorConfig.ProductId = prodId;

            RecoveryMonitorConfig.AutoRunPath = autoPath;
            PlatformHelper.ClearRegistry();
            // Allows two flash attempts before the update state is cleared.
            RecoveryMonitorConfig.RebootCount = 2;
            PlatformHelper.Reboot(5000);
        }

        private static void UpdateSystem()
        {
            Thread.Sleep(5000);
            try
            {
                String strVer = Registry.GetValue("HKEY_LOCAL_MACHINE\\Ident", "KernelVersion", "").ToString();
                String newVer = strVer.Split(new char[] { 'V' })[1];
                // Version needs at least major and minor parts; "6" alone throws and takes the
                // catch path.
                Version oldVer = new Version(RecoveryMonitorConfig.SystemVersion);
                Version thisVer = new Version(newVer);
                // An unchanged version means the flash has not taken effect yet, so another
                // attempt is made. Starting from 2, attempts run at counts 2 and 1; at 0 the
                // request is cleared.
                if (thisVer == oldVer &&
                    RecoveryMonitorConfig.RebootCount > 0)
                {
                    KillApp(RecoveryMonitorConfig.AppName, RecoveryMonitorConfig.BootName);
                    // Every flash attempt uses up a reboot.
                    RecoveryMonitorConfig.RebootCount--;
                    PlatformHelper.UpdateSystem(RecoveryMonitorConfig.BinPath);
                    // If this call returns, execution falls through to the cleanup below.
                    PlatformHelper.ReBoot();
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing 'V' or a bad version string, starts the saved
                // program, and the cleanup below still runs.
                RunApp();
            }
            // Reached when the version changed, the attempts ran out, or an exception occurred.
            PlatformHelper.ClearRegistry();

            RecoveryMonitorConfig.IsSystemUpdate = false;
            RecoveryMonitorConfig.BinPath = "";
            PlatformHelper.Reboot(500);
        }

        private static void RunApp()
        {
            if (!String.IsNullOrEmpty(RecoveryMonitorConfig.AutoRunPath))
            {
                PlatformHelper.SetVIDPID(RecoveryMonitorConfig.VendorId, RecoveryMonitorConfig.ProductId);

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = RecoveryMonitorConfig.AutoRunPath;
                // The path is cleared before Process.Start, so the program is launched at most
                // once per saved path, even if Start throws.
                RecoveryMonitorConfig.AutoRunPath = "";
                Process.Start(startInfo);
            }
        }

        /// <summary>
        /// 检查进程是否在运行
        /// </summary>
        public static bool CheckAppNormal(String appName, String bootName)
        {
            bool flag = false;

            IntPtr handle = Native.CreateToolhelp32Snapshot((uint)(TH32CS_SNAPPROCESS | TH32CS_SNAPNOHEAPS), 0);
            if (handle == new IntPtr(INVALID_HANDLE_VALUE))
                return flag;

            try
            {
                Native.PROCESSENTRY processEntry = new Native.PROCESSENTRY();
                // The Toolhelp API requires dwSize to be set before Process32First.
                processEntry.dwSize = (uint)Marshal.SizeOf(processEntry);
                StringBuilder sb = new StringBuilder(1024);
                int isSuccess = Native.Process32First(handle, ref processEntry);
                while (isSuccess == 1)
                {
                    IntPtr p = new IntPtr((int)processEntry.th32ProcessID);
                    Native.GetModuleFileName(p, sb, sb.Capacity);

                    // The match is a case-insensitive substring test, so "app" matches
                    // "\\Flash\\MyApp.exe". An empty name matches every path.
                    if (sb.ToString().ToLower().Contains(appName.ToLower()) || sb.ToString().ToLower().Contains(bootName.ToLower()))
                    {
                        flag = true;
                        break;
                    }
                    isSuccess = Native.Process32Next(handle, ref processEntry);
                }
            }
            finally
            {
                // The snapshot is released in finally, including when the walk throws.
                Native.CloseToolhelp32Snapshot(handle);
            }
            return flag;
        }

        /// <summary>
        /// 杀掉指定文件名的进程
        /// </summary>
        public static void KillApp(String appName, String bootName)
        {
            IntPtr handle = Native.CreateToolhelp32Snapshot((uint)(TH32CS_SNAPPROCESS | TH32CS_SNAPNOHEAPS), 0);
            if (handle == new IntPtr(INVALID_HANDLE_VALUE))
                return;

            try
            {
                Native.PROCESSENTRY processEntry = new Native.PROCESSENTRY();
                processEntry.dwSize = (uint)Marshal.SizeOf(processEntry);
                StringBuilder sb = new StringBuilder(1024);
                int isSuccess = Native.Process32First(handle, ref processEntry);
                while (isSuccess == 1)
                {
                    IntPtr p = new IntPtr((int)processEntry.th32ProcessID);
                    Native.GetModuleFileName(p, sb, sb.Capacity);

                    if (sb.ToString().ToLower().Contains(appName.ToLower()) || sb.ToString().ToLower().Contains(bootName.ToLower()))
                    {
                        // Only the first matching process is killed, then the walk stops.
                        CEProcess.Kill(p);
                        break;
                    }
                    isSuccess = Native.Process32Next(handle, ref processEntry);
                }
            }
            finally
            {
                Native.CloseToolhelp32Snapshot(handle);
            }
        }

        private const int TH32CS_SNAPPROCESS = 0x00000002;
        private const int TH32CS_SNAPNOHEAPS = 0x40000000;
        private const int INVALID_HANDLE_VALUE = (-1);
    }
}
