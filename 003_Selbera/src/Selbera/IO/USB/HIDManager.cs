/*
 * Merges the devices found by a HID device manager and a HID keyboard manager into one list, HIDs,
 * with the HID devices ahead of the keyboards when it is first built. Data-received subscriptions
 * go straight to both managers, while device-change subscriptions go through HidsChanged, which
 * rebuilds the changed manager's share of the list before raising the outer event. Open and Close
 * walk the current list. Dispose releases and nulls the two managers, so the event accessors must
 * not be used after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HIDDevConn;

namespace Selbera.IO.USB
{
    public class HIDManager : IDisposable
    {
        #region "Properties"
        public List<Selbera.IO.USB.USBDevice> HIDs { get { return hids; } private set { hids = value; } }

        private HIDDeviceManager hidDevies = null;
        private HIDKeyboardManager keyboards = null;
        private List<Selbera.IO.USB.USBDevice> hids = null;
        /// <summary>
        /// Reading gives the smaller of the two static timeouts (for example 3000 and 5000 give
        /// 3000); writing sets both, after which they are equal.
        /// </summary>
        public static int DeviceFindTimeout 
        {
            get 
            { 
                return Math.Min(Selbera.IO.USB.HIDDevice.DeviceFindTimeout, Selbera.IO.USB.HIDKeyboard.DeviceFindTimeout); 
            } 
            set 
            {
                Selbera.IO.USB.HIDKeyboard.DeviceFindTimeout = value;
                Selbera.IO.USB.HIDDevice.DeviceFindTimeout = value;
            } 
        }
        #endregion

        #region "Events"
        /// <summary>
        /// Subscribing adds the same handler to both managers, so one handler receives data from
        /// keyboards and other HID devices alike.
        /// </summary>
        public event EventHandler<USBDataReceivedEventArgs> OnDataReceived
        {
            add
            {
                keyboards.OnDataReceived += value;
                hidDevies.OnDataReceived += value;
            }
            remove
            {
                keyboards.OnDataReceived -= value;
                hidDevies.OnDataReceived -= value;
            }
        }
        private event EventHandler<EventArgs> _OnHidsChanged = null;
        public event EventHandler<EventArgs> OnDeviceChanged
        {
            add
            {
                bool first = this._OnHidsChanged == null;
                this._OnHidsChanged += value;
                // The HidsChanged hookup on both managers is made once, when the first
                // subscriber arrives.
                if (first && this._OnHidsChanged != null)
                {
                    keyboards.OnDeviceChanged += this.HidsChanged;
                    hidDevies.OnDeviceChanged += this.HidsChanged;
                }
            }
            // Once the last outer subscriber leaves, HidsChanged is detached from both managers;
            // the next add attaches it again.
            remove
            {
                this._OnHidsChanged -= value;
                if (this._OnHidsChanged == null)
                {
                    keyboards.OnDeviceChanged -= this.HidsChanged;
                    hidDevies.OnDeviceChanged -= this.HidsChanged;
                }
            }
        }
        /// <summary>
        /// Works out which manager changed from the sender's type, drops every list entry of that
        /// type and appends that manager's current list, so the refreshed group moves to the end of
        /// HIDs. A sender of neither type leaves the list as it is but still raises the outer
        /// event.
        /// </summary>
        private void HidsChanged(object sender, EventArgs e)
        {
            USBDevice u = sender as USBDevice;
            if (u is HIDDevice)
            {
                // Entries are collected first and removed in a second loop, because removing from
                // hids while enumerating it would make the enumerator throw.
                List<USBDevice> oldHid = new List<USBDevice>();
                foreach (USBDevice item in this.hids)
                {
                    if (item is HIDDevice)
                    {
                        oldHid.Add(item);
                    }
                }
                foreach (USBDevice item in oldHid)
                {
                    this.hids.Remove(item);
                }
                this.hids.AddRange(hidDevies.HIDDevices);
            }
            else if (u is HIDKeyboard)
            {
                List<USBDevice> oldKeyboard = new List<USBDevice>();
                foreach (USBDevice item in this.hids)
                {
                    if (item is HIDKeyboard)
                    {
                        oldKeyboard.Add(item);
                    }
                }
                foreach (USBDevice item in oldKeyboard)
                {
                    this.hids.Remove(item);
                }
                this.hids.AddRange(keyboards.Keyboards);
            }

            // The sender passed on is the device from the manager's event, not this manager.
            this._OnHidsChanged(u, e);
        }
        #endregion

        /// <summary>
        /// Builds both managers with their default search and seeds HIDs from them; with no devices
        /// found, the list is still an empty list rather than null.
        /// </summary>
        public HIDManager()
        {
            hidDevies = new HIDDeviceManager();
            keyboards = new HIDKeyboardManager();
            int count = keyboards.Keyboards.Count + hidDevies.HIDDevices.Count;
            if (count > 0)
            {
                List<USBDevice> hidsTmp = new List<USBDevice>();
                hidsTmp.AddRange(hidDevies.HIDDevices);
                hidsTmp.AddRange(keyboards.Keyboards);
                this.hids = hidsTmp;
            }
            else
            {
                this.hids = new List<USBDevice>();
            }
        }
        /// <summary>
        /// Same seeding as the default constructor; the wait flag is passed on to both managers.
        /// </summary>
        public HIDManager(bool isWaitForFindDevice)
        {
            this.hidDevies = new HIDDeviceManager(isWaitForFindDevice);
            this.keyboards = new HIDKeyboardManager(isWaitForFindDevice);
            var count = this.keyboards.Keyboards.Count + this.hidDevies.HIDDevices.Count;
            if (count > 0)
            {
                var hidsTmp = new List<USBDevice>();
                hidsTmp.AddRange(this.hidDevies.HIDDevices);
                hidsTmp.AddRange(this.keyboards.Keyboards);
                this.hids = hidsTmp;
            }
            else
            {
                this.hids = new List<USBDevice>();
            }
        }
        /// <summary>
        /// Same seeding, but each manager is created with the given vendor and product id.
        /// </summary>
        public HIDManager(int vid, int pid)
        {
            this.hidDevies = new HIDDeviceManager(vid, pid);
            this.keyboards = new HIDKeyboardManager(vid, pid);
            var count = this.keyboards.Keyboards.Count + this.hidDevies.HIDDevices.Count;
            if (count > 0)
            {
                List<USBDevice> hidsTmp = new List<USBDevice>();
                hidsTmp.AddRange(this.hidDevies.HIDDevices);
                hidsTmp.AddRange(this.keyboards.Keyboards);
                this.hids = hidsTmp;
            }
            else
            {
                this.hids = new List<USBDevice>();
            }
        }
        /// <summary>
        /// Opens each device currently in HIDs in list order; an exception from one device stops
        /// the rest.
        /// </summary>
        public void Open()
        {
            foreach (USBDevice item in hids)
            {
                item.Open();
            }
        }
        public void Close()
        {
            foreach (USBDevice item in hids)
            {
                item.Close();
            }
        }
        /// <summary>
        /// An exception from either manager's Dispose ends the block silently. Devices in HIDs are
        /// not closed here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.hidDevies != null)
                {
                    this.hidDevies.Dispose();
                    this.hidDevies = null;
                }
                if (this.keyboards != null)
                {
                    this.keyboards.Dispose();
                    this.keyboards = null;
                }
            }
            catch 
            {
            }
        }
    }
}
