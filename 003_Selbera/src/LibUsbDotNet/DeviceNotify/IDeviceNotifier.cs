#region

using System;

#endregion

namespace LibUsbDotNet.DeviceNotify
{
    /// <summary>
    ///<para>&#160;The IDeviceNotifier interface is used to using device notification services in the current environment.</para><para>&#160;The IDeviceNotifier interface is used to using device notification services in the current environment.</para> 
    /// When any enabled <see cref="IDeviceNotifier"/> receives a device notification from the current environment 
    /// it raises the <see cref="OnDeviceNotify"/> event.
    /// </summary>
    /// <example>Sample code:
    /// <code lang="cs" escaped="true">
    /// public void DeviceNotifierExamples()
    /// {
    ///     // Create a device notifier for devices with Vendor ID = 0xFFFF, and Product ID = 0x0001.
    ///     IDeviceNotifier usbDeviceNotifier = DeviceNotifier.OpenDeviceNotifier(0xFFFF, 0x0001);
    /// 
    ///     // Create a device notifier for all USB devices.
    ///     IDeviceNotifier allUsbDeviceNotifier = DeviceNotifier.OpenDeviceNotifier();
    /// 
    ///     // Hook into OnDeviceNotify event
    ///     usbDeviceNotifier.OnDeviceNotify += OnDeviceNotifyEvent;
    /// 
    ///     // Hook into OnDeviceNotify event
    ///     allUsbDeviceNotifier.OnDeviceNotify += OnDeviceNotifyEvent;
    ///     
    ///     // Begin monitoring USB devices. (usbDeviceNotifier will be the only device notifier enabled at this time) 
    ///     usbDeviceNotifier.Enabled = true;
    ///     
    ///     // Do stuff until the application terminates
    ///     while (Program.IsTerminating == false)
    ///     {
    ///         // Enable the all USB device notifier during a 30 second critical operation in the application.
    ///         allUsbDeviceNotifier.Enabled = true;
    /// 
    ///         DateTime StartDataCollectionTime = DateTime.Now;
    ///         while ((DateTime.Now - StartDataCollectionTime).TotalSeconds < 30)
    ///         {
    ///             // Do stuff...
    ///             System.Threading.Thread.Sleep(0);
    ///         }
    ///         // End the 30 second critical operation...
    ///         allUsbDeviceNotifier.Enabled = false;
    ///     } 
    /// }
    ///
    /// public void OnDeviceNotifyEvent(object sender, DeviceNotifyEventArgs e)
    /// {
    ///     // A Device Notification was received...
    ///     // Get the device's Vendor ID value
    ///     var deviceEvent = e.Device();
    /// }
    /// </code>
    /// </example>
    /// <seealso cref="DeviceNotifierMono"/>
    /// <seealso cref="DeviceNotifierWin"/>
    public interface IDeviceNotifier
    {
        /// <summary>
        ///<para>&#160;Switch either to enable or disable monitoring device notifications.</para><para>&#160;Switch either to enable or disable monitoring device notifications.</para> 
        /// True indicates Windows will monitor device notifications and
        /// will call the <see cref="OnDeviceNotify"/> during a device notification event. False indicates 
        /// Windows will stop monitoring device notifications and it will prevent any event 
        /// handlers from being called.
        /// </summary>
        /// <example>Sample code:
        /// <code lang="cs" escaped="true">
        /// public void DeviceNotifierExamples()
        /// {
        ///     // Create a device notifier to monitor all USB devices.
        ///     IDeviceNotifier usbDeviceNotifier = DeviceNotifier.OpenDeviceNotifier();
        ///
        ///     // Hook into OnDeviceNotify event
        ///     usbDeviceNotifier.OnDeviceNotify += OnDeviceNotifyEvent;
        ///
        ///     // Monitor USB device notifications.
        ///     usbDeviceNotifier.Enabled = true;
        ///
        ///     // ...Sometime later, stop monitoring USB device notifications.
        ///     usbDeviceNotifier.Enabled = false;
        /// }
        /// 
        /// public void OnDeviceNotifyEvent(object sender, DeviceNotifyEventArgs e)
        /// {
        ///     // A Device Notification was received...
        ///     // Get the device's Vendor ID value
        ///     var deviceEvent = e.Device();
        /// }
        /// </code>
        /// </example>
        bool Enabled { get; set; }

        /// <summary>
        ///<para>&#160;Raised when a device notification event occurs.</para><para>&#160;Raised when a device notification event occurs.</para> Typically device notification events occur when
        /// a device is attached or removed while the notifier is <see cref="Enabled"/>.
        /// </summary>
        /// <example>Sample code:
        /// <code lang="cs" escaped="true">
        /// public void OnDeviceNotifyEvent(object sender, DeviceNotifyEventArgs e)
        /// {
        ///     // A Device Notification was received...
        ///     Console.WriteLine(@"EventType={0}{1}Device={2}", e.EventType, System.Environment.NewLine, e.Device());
        /// }
        /// </code>
        /// </example>
        event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }
}
