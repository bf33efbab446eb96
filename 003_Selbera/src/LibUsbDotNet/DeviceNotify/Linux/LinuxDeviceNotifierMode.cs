namespace LibUsbDotNet.DeviceNotify.Linux
{
    /// <summary>
    /// Members have implicit values 0, 1 and 2 in declaration order, so reordering them changes
    /// their numbers.
    /// </summary>
    public enum LinuxDeviceNotifierMode
    {
        /// <summary>
        /// Do not monitor device notifications at all.
        /// </summary>
        None,
        /// <summary>
        /// Recursively iterate through the usb directories every 100-200ms. If a change is 
        /// detected it raises a device notification.
        /// </summary>
        PollDeviceList,

        /// <summary>
        /// Monitor device files for device notification events. 
        /// Uses /dev directory by default.
        /// </summary>
        MonitorDevDirectory,
    }
}
