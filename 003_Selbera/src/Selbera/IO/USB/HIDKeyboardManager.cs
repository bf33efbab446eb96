/*
 * Manages a set of USB keyboard-type HID devices, such as barcode scanners, each wrapped in its
 * own HIDKeyboard. A constructor finds the devices, wraps each one that has a location, and
 * subscribes to the static USBClass.OnHidsChanged event. Each change triggers a rescan that adds
 * newly seen devices, disposes vanished ones and raises OnDeviceChanged for each. Handlers added
 * to OnDataReceived are attached to every current keyboard and also stored, so devices found later
 * get them too. The keyboards list is the shared state and is read and changed under locker; Open,
 * Close and Dispose act on every listed keyboard.
 */
namespace Selbera.IO.USB
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a USB Human Interface Device consumer control (Barcode Reader) manager.
    /// Use it only when you have any USB scanners.
    /// If two or more scanners are attached, this manager can discover all device and use individual.
    /// </summary>
    public class HIDKeyboardManager : IDisposable
    {
        /// <summary>
        /// Replaced wholesale by the constructors, changed by the change handler, and set to null
        /// by Dispose.
        /// </summary>
        private List<HIDKeyboard> keyboards;
        /// <summary>
        /// Guards enumeration and changes of keyboards, because the change handler adds and removes
        /// entries while callers may open, close or subscribe.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// Its handle is passed to USBClass. Reading Handle makes WinForms create the window, which
        /// is never shown here, and Dispose releases it.
        /// </summary>
        private Form form;
        private IntPtr handle;
        private USBClass usbClass;
        /// <summary>
        /// Set only by the (vid, pid) constructor. When true, the change handler adds only devices
        /// whose VID and PID equal vpid.
        /// </summary>
        private bool isVIDPID = false;
        private USBVidPid vpid = new USBVidPid();

        /// <summary>
        /// USB Human Interface Device consumer control List
        /// </summary>
        public List<HIDKeyboard> Keyboards { get { return keyboards; } private set { keyboards = value; } }

        /// <summary>
        /// Device find timeout.
        /// </summary>
        public static int DeviceFindTimeout { get { return HIDKeyboard.DeviceFindTimeout; } set { HIDKeyboard.DeviceFindTimeout = value; } }

        /// <summary>
        /// Combined subscriber list, kept so that devices added later by the change handler can be
        /// given the same handlers.
        /// </summary>
        private EventHandler<USBDataReceivedEventArgs> _onDataReceived = null;

        /// <summary>
        /// Data Received Event.
        /// </summary>
        public event EventHandler<USBDataReceivedEventArgs> OnDataReceived
        {
            add
            {
                // Stored first so that future devices get this handler; current devices are
                // attached below under the lock.
                _onDataReceived += value;

                lock (locker)
                {
                    foreach (var item in keyboards)
                    {
                        item.OnDataReceived += value;
                    }
                }
            }
            remove
            {
                _onDataReceived -= value;
                lock (locker)
                {
                    foreach (var item in keyboards)
                    {
                        item.OnDataReceived -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the change handler with the added or removed HIDKeyboard as sender and an
        /// empty EventArgs.
        /// </summary>
        private event EventHandler<EventArgs> _onHidChanged = null;
        /// <summary>
        /// USB Scanner DeviceChanged Event.
        /// </summary>
        public event EventHandler<EventArgs> OnDeviceChanged
        {
            add
            {
                _onHidChanged += value;
            }
            remove
            {
                _onHidChanged -= value;
            }
        }

        private void _OnHIDKeyboardChaneged(object sender, EventArgs e)
        {
            // Runs on every change reported by USBClass. It first builds the current set of
            // keyboard-type devices in the same way as the parameterless constructor.
            var usbs = new Dictionary<USBVidPid, List<DeviceProperties>>();
            HIDKeyboard.Find(out usbs);
            CheckKeyboard(ref usbs);

            // Maps each held keyboard by its DeviceBriefInfo. When two keyboards give equal keys,
            // only the first is mapped, so only the first is checked for removal.
            var kybMap = new Dictionary<DeviceBriefInfo, HIDKeyboard>();
            lock (locker)
            {
                foreach (var item in keyboards)
                {
                    var di = new DeviceBriefInfo(item.DeviceProperties);

                    if (!kybMap.Keys.Contains(di))
                        kybMap.Add(di, item);
                }
            }
            var usbList = new List<DeviceBriefInfo>();
            foreach (USBVidPid key in usbs.Keys)
            {
                foreach (DeviceProperties d in usbs[key])
                {
                    usbList.Add(new DeviceBriefInfo(d));
                }
            }
            // Adds devices that are seen now but not held. In VID/PID mode, other devices are
            // skipped here, but removal below still compares against the full scan.
            foreach (DeviceBriefInfo hidi in usbList)
            {
                if (isVIDPID)
                {
                    if (hidi.VID == vpid.VID && hidi.PID == vpid.PID)
                    {
                        //filter
                    }
                    else
                        continue;
                }

                if (!kybMap.Keys.Contains(hidi))
                {
                    HIDKeyboard hidKeyboard = null;
                    try
                    {
                        // A device whose constructor throws is skipped and is tried again on the
                        // next change event.
                        hidKeyboard = new HIDKeyboard(hidi.VID, hidi.PID, hidi.DeviceLocation, false);
                    }
                    catch
                    {
                        continue;
                    }

                    // Opened and given the stored handlers before it is listed, then announced
                    // with the new keyboard as sender.
                    hidKeyboard.Open();
                    hidKeyboard.OnDataReceived += _onDataReceived;
                    lock (locker)
                    {
                        keyboards.Add(hidKeyboard);
                    }
                    if (_onHidChanged != null)
                        _onHidChanged(hidKeyboard, new EventArgs());
                }
            }

            bool istrue = false;
            // Any held keyboard that is no longer in the scan is unsubscribed, removed from the
            // list and announced before it is disposed, so OnDeviceChanged handlers receive it
            // undisposed.
            foreach (var hidi in kybMap.Keys)
            {
                if (!usbList.Contains(hidi))
                {
                    HIDKeyboard m = kybMap[hidi];
                    m.OnDataReceived -= _onDataReceived;
                    lock (locker)
                    {
                        keyboards.Remove(m);
                    }
                    istrue = true;
                    if (_onHidChanged != null)
                        _onHidChanged(m, new EventArgs());
                    m.Dispose();
                    m = null;
                    Application.DoEvents();
                }
            }

            // After any removal, every remaining keyboard is closed, given a fresh RawInput built
            // from its own DeviceProperties, subscribed again and reopened.
            if (istrue)
            {
                if (keyboards.Count > 0)
                {
                    foreach (var kboard in keyboards)
                    {
                        kboard.Close();
                        kboard._rawinput = new RawInput(kboard.DeviceProperties);
                        kboard.OnDataReceived += _onDataReceived;
                        kboard.Open();
                    }
                }
            }
        }

        /// <summary>
        /// Instansize a  USB HIDKeyboard Manager 
        /// </summary>
        public HIDKeyboardManager()
        {
            // The window handle for USBClass is created first. Discovery follows, then
            // CheckKeyboard filtering, then one wrapper for each device that has a DeviceLocation.
            form = new Form();
            handle = form.Handle;
            usbClass = new USBClass(handle);

            //find usbs 
            var usbs = new Dictionary<USBVidPid, List<DeviceProperties>>();
            HIDKeyboard.Find(out usbs);
            CheckKeyboard(ref usbs);

            List<HIDKeyboard> kbds = new List<HIDKeyboard>();
            foreach (USBVidPid usbVIDPID in usbs.Keys)
            {
                foreach (DeviceProperties ds in usbs[usbVIDPID])
                {
                    if (!string.IsNullOrEmpty(ds.DeviceLocation))
                    {
                        HIDKeyboard hidKeyboard = null;
                        try
                        {
                            hidKeyboard = new HIDKeyboard((int)usbVIDPID.VID, (int)usbVIDPID.PID, ds.DeviceLocation, false);
                        }
                        catch
                        {
                            // Devices whose HIDKeyboard constructor throws are left out without
                            // any report.
                            continue;
                        }
                        kbds.Add(hidKeyboard);
                    }
                }
            }

            // keyboards is never null after construction; with no devices it is an empty list.
            lock (locker)
            {
                if (kbds.Count > 0)
                {
                    keyboards = kbds;
                }
                else
                {
                    keyboards = new List<HIDKeyboard>();
                }
            }
            // Subscribed last, after keyboards is set, because the handler enumerates it. The
            // event is static, so this subscription stays attached until Dispose.
            USBClass.OnHidsChanged += _OnHIDKeyboardChaneged;

        }
        /// <summary>
        /// Instansize a  USB HIDKeyboard Manager with auto find device
        /// </summary>
        /// <param name="isWaitForFindDevice">whether to wait for connected to the device,if true will wait forever</param>
        public HIDKeyboardManager(bool isWaitForFindDevice)
        {
            // Same as the parameterless constructor, except that isWaitForFindDevice is passed on
            // to each HIDKeyboard.
            form = new Form();
            handle = form.Handle;
            usbClass = new USBClass(handle);

            //find usbs 
            var usbs = new Dictionary<USBVidPid, List<DeviceProperties>>();
            HIDKeyboard.Find(out usbs);
            CheckKeyboard(ref usbs);

            List<HIDKeyboard> kbds = new List<HIDKeyboard>();
            foreach (USBVidPid usbVIDPID in usbs.Keys)
            {
                foreach (DeviceProperties ds in usbs[usbVIDPID])
                {
                    if (!string.IsNullOrEmpty(ds.DeviceLocation))
                    {
                        HIDKeyboard hidKeyboard = null;
                        try
                        {
                            hidKeyboard = new HIDKeyboard
                                ((int)usbVIDPID.VID, (int)usbVIDPID.PID, ds.DeviceLocation, false, isWaitForFindDevice);
                        }
                        catch
                        {
                            continue;
                        }
                        kbds.Add(hidKeyboard);
                    }
                }
            }

            lock (locker)
            {
                if (kbds.Count > 0)
                {
                    keyboards = kbds;
                }
                else
                {
                    keyboards = new List<HIDKeyboard>();
                }
            }
            USBClass.OnHidsChanged += _OnHIDKeyboardChaneged;
        }
        /// <summary>
        /// Instansize a  USB HIDKeyboard Manager
        /// </summary>
        public HIDKeyboardManager(int vid, int pid)
        {
            // VID/PID mode: the pair is stored so that the change handler adds only matching
            // devices. Discovery uses the VID/PID overload of Find and keeps entries of type
            // HIDKeyboard that have a location. CheckKeyboard is not applied here.
            isVIDPID = true;
            vpid = new USBVidPid((uint)vid, (uint)pid);
            form = new Form();
            handle = form.Handle;
            usbClass = new USBClass(handle);

            //find usbs 
            var usbs = new List<DeviceProperties>();
            HIDKeyboard.Find(vid, pid, ref usbs);

            List<HIDKeyboard> kbds = new List<HIDKeyboard>();

            foreach (DeviceProperties dp in usbs)
            {
                if (!string.IsNullOrEmpty(dp.DeviceLocation) && dp.USBType == USBsType.HIDKeyboard)
                {
                    HIDKeyboard hidKeyboard = null;
                    try
                    {
                        hidKeyboard = new HIDKeyboard(dp.VID, dp.PID, dp.DeviceLocation, false);
                    }
                    catch
                    {
                        continue;
                    }
                    kbds.Add(hidKeyboard);
                }
            }

            lock (locker)
            {
                if (kbds.Count > 0)
                {
                    keyboards = kbds;
                }
                else
                {
                    keyboards = new List<HIDKeyboard>();
                }
            }
            USBClass.OnHidsChanged += _OnHIDKeyboardChaneged;
        }

        /// <summary>
        /// Keeps only the VID/PID keys that HIDKeyboard.FindKeyboard also reports; if FindKeyboard
        /// returns false, usbs is left unchanged. Example: usbs with keys A and B, with
        /// FindKeyboard reporting only A, ends with just A.
        /// </summary>
        private static void CheckKeyboard(ref Dictionary<USBVidPid, List<DeviceProperties>> usbs)
        {
            Dictionary<USBVidPid, List<DeviceProperties>> kybs;
            List<USBVidPid> rkeys = new List<USBVidPid>();
            if (HIDKeyboard.FindKeyboard(out kybs))
            {
                foreach (USBVidPid p in usbs.Keys)
                {
                    if (!kybs.Keys.Contains(p))
                    {
                        rkeys.Add(p);
                    }
                }
                // Removal happens in a second pass because removing from the dictionary while
                // enumerating its Keys would throw.
                foreach (USBVidPid p in rkeys)
                {
                    usbs.Remove(p);
                }
            }
        }

        /// <summary>
        /// Open the device.
        /// </summary>
        public void Open()
        {
            // Must not be called after Dispose, which sets keyboards to null.
            lock (locker)
            {
                foreach (var kb in keyboards)
                {
                    kb.Open();
                }
            }
        }

        /// <summary>
        /// Close the device.
        /// </summary>
        public void Close()
        {
            lock (locker)
            {
                // The null check lets Close run during and after Dispose.
                if (keyboards != null && keyboards.Count > 0)
                {
                    foreach (var kb in keyboards)
                    {
                        kb.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Dispose the device
        /// </summary>
        public void Dispose()
        {
            // Unhooked first, so that no rescan can touch keyboards while it is being torn down.
            USBClass.OnHidsChanged -= _OnHIDKeyboardChaneged;
            form.Dispose();
            usbClass = null;

            Close();
            lock (locker)
            {
                if (keyboards != null && keyboards.Count > 0)
                {
                    foreach (var kb in keyboards)
                    {
                        // An exception from one device's Dispose is swallowed, so the remaining
                        // devices are still disposed.
                        try
                        {
                            kb.Dispose();
                        }
                        catch { }
                    }
                    keyboards = null;
                }
            }

            // HIDKeyboard.deviceList is static and shared by every manager in the process; it is
            // cleared under its own listLock.
            if (HIDKeyboard.deviceList != null)
            {
                lock (HIDKeyboard.listLock)
                {
                    HIDKeyboard.deviceList.Clear();
                }
            }

        }
    }
}
