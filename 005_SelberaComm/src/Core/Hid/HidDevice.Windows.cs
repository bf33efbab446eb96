using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Selbera.IO.USB;

namespace Selbera.Comm.Core.Hid
{
    /// <summary>
    /// The first HID interface with a VID and PID, opened for reading and writing reports. A
    /// background thread queues each input report that carries data (at most InputReportsMaxCount,
    /// the oldest dropped first) and raises OnHidInputReportReceived. Where hid.dll does not exist
    /// (any system but Windows), no device is found and Open returns false.
    /// </summary>
    public class HidDevice : IDisposable
    {
        private readonly object locker = new object();
        private readonly List<HidReport> inputReports = new List<HidReport>();
        private IntPtr handle;
        private FileStream stream;
        private HidDeviceCapabilities capabilities;

        public event HidReportReceivedEventHandler OnHidInputReportReceived;

        public bool IsOpen { get; private set; }
        public int InputReportsMaxCount { get; set; } = 1024;
        public int ReadTimeout { get; set; }
        public int WriteTimeout { get; set; }

        /// <summary>Bytes of data queued, report IDs not counted.</summary>
        public int Available
        {
            get { lock (locker) return inputReports.Sum(r => r.Data.Length); }
        }

        public bool Open(ushort vid, ushort pid)
        {
            if (IsOpen) return true;
            if (!OperatingSystem.IsWindows()) return false;
            foreach (HidDeviceAttributes device in HIDDevice.Enumerate())
            {
                if (device.Vid != vid || device.Pid != pid) continue;
                handle = Native.CreateFile(device.Path, Native.GenericRead | Native.GenericWrite, Native.FileShareRead | Native.FileShareWrite,
                    IntPtr.Zero, Native.OpenExisting, Native.FileFlagOverlapped, IntPtr.Zero);
                if (handle == Native.INVALID_HANDLE_VALUE) continue;
                capabilities = HIDDevice.GetDeviceCapabilities(handle);
                stream = new FileStream(new SafeFileHandle(handle, false), FileAccess.ReadWrite, Math.Max(1, (int)capabilities.InputReportByteLength), true);
                IsOpen = true;
                new Thread(ReadReports) { IsBackground = true }.Start();
                return true;
            }
            return false;
        }

        private void ReadReports()
        {
            byte[] buffer = new byte[capabilities.InputReportByteLength];
            try
            {
                while (IsOpen && stream.Read(buffer, 0, buffer.Length) > 0)
                {
                    HidReport report = new HidReport(buffer);
                    if (report.IsIrqReport) continue;
                    lock (locker)
                    {
                        inputReports.Add(report);
                        if (inputReports.Count > InputReportsMaxCount) inputReports.RemoveAt(0);
                    }
                    OnHidInputReportReceived?.Invoke(this, report);
                }
            }
            catch (Exception)
            {
                // unplugged, or closed under the read
            }
            Close();
        }

        public void ClearInputReports()
        {
            lock (locker) inputReports.Clear();
        }

        /// <summary>Takes every queued report, oldest first.</summary>
        public List<HidReport> ReadInputReports()
        {
            lock (locker)
            {
                List<HidReport> reports = new List<HidReport>(inputReports);
                inputReports.Clear();
                return reports;
            }
        }

        /// <summary>Sends the data in as many output reports (ID 0) as it fills; nothing when closed.</summary>
        public void Write(byte[] data)
        {
            int size = IsOpen ? capabilities.OutputReportByteLength : 0;
            if (size < 2) return;
            for (int offset = 0; offset < data.Length; offset += size - 1)
            {
                HidReport report = new HidReport(0, data.Skip(offset).Take(size - 1).ToArray(), size);
                stream.Write(report.GetBytes(), 0, report.Size);
            }
        }

        public void Close()
        {
            lock (locker)
            {
                if (!IsOpen) return;
                IsOpen = false;
            }
            stream.Dispose();
            Native.CancelIoEx(handle, IntPtr.Zero);
            Native.CloseHandle(handle);
        }

        public void Dispose()
        {
            Close();
        }
    }
}
