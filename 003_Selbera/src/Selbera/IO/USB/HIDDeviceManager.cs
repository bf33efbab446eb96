/*
 * Keeps a live list of HID devices in step with what is plugged in. Start fills the list once from
 * FindHids and then subscribes to the static USBClass.OnHidsChanged. Each notice re-runs FindHids
 * and compares the result with the held devices through DeviceBriefInfo, under locker. Data
 * handlers are also kept in _onDataReceived so that devices arriving later get them. Dispose
 * unhooks the static event before releasing the window and the devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Selbera.IO.USB
{
    /// <summary>
    /// Holds one HIDDevice for each HID device present that is not a keyboard (or each one with a
    /// VID and PID), and follows plugging through USBClass.OnHidsChanged: a new device is opened
    /// and added, a removed one is disposed, and OnDeviceChanged is raised with that device as sender.
    /// </summary>
    public class HIDDeviceManager : IDisposable
    {
        /// <summary>
        /// Guards HIDDevices between the plug handler, the OnDataReceived accessors and Dispose.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Hidden window whose handle usbClass hooks for device-change messages; reading Handle
        /// creates it.
        /// </summary>
        private readonly Form form = new Form();
        private USBClass usbClass;
        /// <summary>
        /// Stays true when built from a VID and PID, since that constructor leaves this initializer
        /// in place.
        /// </summary>
        private readonly bool isWaitForFindDevice = true;
        /// <summary>
        /// Null means any VID and PID; otherwise FindHids keeps only this pair.
        /// </summary>
        private readonly USBVidPid? vidPid;
        private EventHandler<USBDataReceivedEventArgs> _onDataReceived;
        private event EventHandler<EventArgs> _onDeviceChanged;

        public List<HIDDevice> HIDDevices { get; private set; }

        public event EventHandler<USBDataReceivedEventArgs> OnDataReceived
        {
            add
            {
                // Stored so OnHidsChanged can attach it to devices that arrive later, then
                // attached to every device held now.
                _onDataReceived += value;
                lock (locker) foreach (HIDDevice device in HIDDevices) device.OnDataReceived += value;
            }
            remove
            {
                _onDataReceived -= value;
                lock (locker) foreach (HIDDevice device in HIDDevices) device.OnDataReceived -= value;
            }
        }

        public event EventHandler<EventArgs> OnDeviceChanged
        {
            add { _onDeviceChanged += value; }
            remove { _onDeviceChanged -= value; }
        }

        public HIDDeviceManager() : this(true) { }

        /// <param name="isWaitForFindDevice">Whether each device may take until DeviceFindTimeout to show up in raw input.</param>
        public HIDDeviceManager(bool isWaitForFindDevice)
        {
            this.isWaitForFindDevice = isWaitForFindDevice;
            Start();
        }

        public HIDDeviceManager(int vid, int pid)
        {
            vidPid = new USBVidPid((uint)vid, (uint)pid);
            Start();
        }

        private void Start()
        {
            usbClass = new USBClass(form.Handle);
            HIDDevices = new List<HIDDevice>();
            foreach (DeviceProperties dp in FindHids())
            {
                HIDDevice device = Create(dp);
                if (device != null) HIDDevices.Add(device);
            }
            // Subscribed only after the first list is built; the event is static, so plug notices
            // from any USBClass window reach this manager.
            USBClass.OnHidsChanged += OnHidsChanged;
        }

        /// <summary>The USB interfaces of the HID devices present, with their locations.</summary>
        private List<DeviceProperties> FindHids()
        {
            Dictionary<USBVidPid, List<DeviceProperties>> usbs, hids;
            USBDevice.Find(out usbs);
            HIDDevice.FindHidDevice(out hids);
            // Keeps the USB entries whose VID and PID key also appears among the HID devices (and
            // equals vidPid when set), flattens their interfaces, and keeps HID-typed ones with a
            // location, since Create passes that location to HIDDevice.
            return usbs.Where(p => hids.ContainsKey(p.Key) && (vidPid == null || p.Key.Equals(vidPid.Value)))
                .SelectMany(p => p.Value)
                .Where(dp => dp.USBType == USBsType.HIDDevice && !string.IsNullOrEmpty(dp.DeviceLocation))
                .ToList();
        }

        private HIDDevice Create(DeviceProperties dp)
        {
            // A device that fails to construct yields null and is left out; since it is not held,
            // the next plug notice tries it again.
            try
            {
                return new HIDDevice(dp.VID, dp.PID, dp.DeviceLocation, false, isWaitForFindDevice);
            }
            catch
            {
                return null;
            }
        }

        private void OnHidsChanged(object sender, EventArgs e)
        {
            List<DeviceProperties> present = FindHids();
            List<DeviceBriefInfo> presentInfo = present.Select(dp => new DeviceBriefInfo(dp)).ToList();
            List<HIDDevice> added = new List<HIDDevice>(), removed;
            lock (locker)
            {
                removed = HIDDevices.Where(d => !presentInfo.Contains(new DeviceBriefInfo(d.DeviceProperties))).ToList();
                foreach (DeviceProperties dp in present)
                {
                    // Interfaces already held are skipped, so a repeated notice for an unchanged
                    // set adds nothing.
                    if (HIDDevices.Any(d => new DeviceBriefInfo(d.DeviceProperties).Equals(new DeviceBriefInfo(dp)))) continue;
                    HIDDevice device = Create(dp);
                    if (device != null) added.Add(device);
                }
                HIDDevices.RemoveAll(removed.Contains);
                HIDDevices.AddRange(added);
            }
            // Opening and raising events happen after the lock is released; by then HIDDevices
            // already reflects the change.
            foreach (HIDDevice device in added)
            {
                device.Open();
                device.OnDataReceived += _onDataReceived;
                _onDeviceChanged?.Invoke(device, EventArgs.Empty);
            }
            foreach (HIDDevice device in removed)
            {
                // The handler is detached and the event raised before disposal, so handlers still
                // get a live device as sender.
                device.OnDataReceived -= _onDataReceived;
                _onDeviceChanged?.Invoke(device, EventArgs.Empty);
                Dispose(device);
            }
        }

        /// <summary>
        /// Failures are swallowed so one bad device does not stop the rest of a removal or of
        /// Dispose.
        /// </summary>
        private static void Dispose(HIDDevice device)
        {
            try
            {
                device.Dispose();
            }
            catch { }
        }

        public void Dispose()
        {
            // Unhooked first so no plug notice runs against the disposed window or the cleared
            // list.
            USBClass.OnHidsChanged -= OnHidsChanged;
            form.Dispose();
            usbClass = null;
            lock (locker)
            {
                foreach (HIDDevice device in HIDDevices) Dispose(device);
                HIDDevices.Clear();
            }
        }
    }
}
