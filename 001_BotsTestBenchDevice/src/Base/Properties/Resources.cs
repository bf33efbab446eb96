/*
 * Holds the fixed English texts of the upgrade messages as static properties whose getters each
 * return the same literal, so nothing is looked up at run time. The devices build UpgradeMsg lines
 * from them, pairing a name such as UpgradeModule with a content such as UpgradeModuleConnectFail,
 * as UpgradeCheck in UpgradeDevice does. Changing a text changes what is shown and logged. The
 * three-placeholder entries must keep {0} to {2} for a string.Format given them.
 */
namespace Bots.TestBench.Device.Base.Properties
{
    /// <summary>
    /// The messages the upgrade devices show and log. NotNeedUpgrade also marks a version that
    /// needs no upgrade, and is compared by its text.
    /// </summary>
    public static class Resources
    {
        public static string BeginUpgrade => "Begin upgrade";
        public static string Bootloader => "Bootloader";
        /// <summary>
        /// The leading space makes it read as a suffix after a name: Bootloader + ConfirmOk gives
        /// "Bootloader confirmed", and Finish below works the same way.
        /// </summary>
        public static string ConfirmOk => " confirmed";
        public static string DownloadExternalFlash => "Downloading external flash";
        public static string DownloadInternalFlash1 => "Downloading vector table";
        public static string DownloadInternalFlash2 => "Downloading program";
        public static string EraseExternallFlashFailed => "Erasing external flash failed";
        public static string EraseExternallFlashOk => "External flash erased";
        public static string EraseInternalFlashFailed => "Erasing internal flash failed";
        public static string EraseInternalFlashOk => "Internal flash erased";
        public static string Finish => " finished";
        public static string FirmwareVersion => "Firmware version";
        public static string GetFailed => "Read failed";
        public static string Host => "Host";
        public static string Model => "Model";
        public static string NotNeedUpgrade => "No upgrade needed";
        public static string SerialNumber => "Serial number";
        public static string SubModule => "Sub-module";
        public static string UpgradeComplete => "Upgrade complete";
        public static string UpgradeCompleteWait => "Upgrade complete, waiting for the device to restart";
        public static string UpgradeDownloadError => "Download failed";
        /// <summary>
        /// A composite format with three placeholders: string.Format with 1024, 500 and 3000 gives
        /// "Package length 1024, package timeout 500 ms, erase timeout 3000 ms", and fewer than
        /// three arguments throws FormatException. The next entry differs only in giving the erase
        /// timeout per megabyte.
        /// </summary>
        public static string UpgradeDownloadParameters1 => "Package length {0}, package timeout {1} ms, erase timeout {2} ms";
        public static string UpgradeDownloadParameters2 => "Package length {0}, package timeout {1} ms, erase timeout per MB {2} ms";
        public static string UpgradeError => "Upgrade error";
        public static string UpgradeFile => "Upgrade file";
        public static string UpgradeFileConfigError => "Upgrade file missing from the package";
        public static string UpgradeFileEXT => "External flash file";
        public static string UpgradeFileError1 => "Upgrade file too short";
        public static string UpgradeFileError2 => "Program larger than the internal flash";
        public static string UpgradeFileError3 => "Data larger than the external flash";
        public static string UpgradeFileGetFailed => "Upgrade file not found";
        public static string UpgradeFileINT => "Internal flash file";
        public static string UpgradeFileReadFailed => "Reading the upgrade file failed";
        public static string UpgradeFileUpload => "Uploading";
        public static string UpgradeFileUploadComplete => "Upload complete";
        public static string UpgradeFileUploadError => "Upload error";
        public static string UpgradeFileUploadFail => "Upload failed";
        public static string UpgradeGetDownloadParameters => "Reading download parameters";
        public static string UpgradeGetDownloadParametersFail1 => "Reading download parameters failed";
        public static string UpgradeModule => "Upgrade module";
        /// <summary>
        /// UpgradeCheck adds this under UpgradeModule and returns 2 when opening the device fails;
        /// the next entry is its message when no CommConfig is set, and then it returns 1.
        /// </summary>
        public static string UpgradeModuleConnectFail => "The module is not connected";
        public static string UpgradeModuleConnectFail_Msg3 => "This link cannot upgrade the module";
        public static string UpgradePackage => "Upgrade package";
        public static string UpgradeUpdateCRCFail => "Package check failed";
        public static string UpgradeUpdateCRCSuccess => "Package checked";
        public static string Version => "version";
    }
}
