using System;
using System.IO;
using System.Reflection;
using SelreFen.IO.Profile;

namespace RecoveryMonitor
{
    /// <summary>
    /// Watchdog and OS-update settings, kept in RecoveryMonitor.ini beside the program. Each
    /// setter saves at once: a reboot follows, and the values are read back on the next boot.
    /// </summary>
    [iProfileBinding]
    static class RecoveryMonitorConfig
    {
        private static readonly iProfile profile = new iProfile(typeof(RecoveryMonitorConfig),
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "RecoveryMonitor.ini"));

        /// <summary>
        /// Part of the app's module path that shows it is running.
        /// </summary>
        [iProfileKey(Section = "Monitor", Key = "AppName")]
        public static String AppName { get { return profile.Read<String>(); } }

        /// <summary>
        /// Part of the boot program's module path that also counts as running.
        /// </summary>
        [iProfileKey(Section = "Monitor", Key = "BootName")]
        public static String BootName { get { return profile.Read<String>(); } }

        /// <summary>
        /// The recovery tool started when neither is running.
        /// </summary>
        [iProfileKey(Section = "Monitor", Key = "RecoveryPath")]
        public static String RecoveryPath { get { return profile.Read<String>(); } }

        /// <summary>
        /// Milliseconds the app gets to start before it is checked.
        /// </summary>
        [iProfileKey(Section = "Monitor", Key = "CheckWaitTime")]
        public static int CheckWaitTime { get { return profile.Read<int>(); } }

        [iProfileKey(Section = "Update", Key = "IsSystemUpdate")]
        public static bool IsSystemUpdate { get { return profile.Read<bool>(); } set { profile.Write(value); } }

        /// <summary>
        /// The OS image to flash.
        /// </summary>
        [iProfileKey(Section = "Update", Key = "BinPath")]
        public static String BinPath { get { return profile.Read<String>(); } set { profile.Write(value); } }

        /// <summary>
        /// Kernel version before the update.
        /// </summary>
        [iProfileKey(Section = "Update", Key = "SystemVersion")]
        public static String SystemVersion { get { return profile.Read<String>(); } set { profile.Write(value); } }

        /// <summary>
        /// Program started once on the next boot.
        /// </summary>
        [iProfileKey(Section = "Update", Key = "AutoRunPath")]
        public static String AutoRunPath { get { return profile.Read<String>(); } set { profile.Write(value); } }

        /// <summary>
        /// USB function vendor id, put back after the registry is cleared.
        /// </summary>
        [iProfileKey(Section = "Update", Key = "VendorId")]
        public static ushort VendorId { get { return profile.Read<ushort>(); } set { profile.Write(value); } }

        [iProfileKey(Section = "Update", Key = "ProductId")]
        public static ushort ProductId { get { return profile.Read<ushort>(); } set { profile.Write(value); } }

        /// <summary>
        /// Flashes left for the pending update.
        /// </summary>
        [iProfileKey(Section = "Update", Key = "RebootCount")]
        public static int RebootCount { get { return profile.Read<int>(); } set { profile.Write(value); } }
    }
}
