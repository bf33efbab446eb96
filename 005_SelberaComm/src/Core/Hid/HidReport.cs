using System;

namespace Selbera.Comm.Core.Hid
{
    /// <summary>
    /// One HID report as it goes over the wire: the report ID byte, then the data, Size bytes in all.
    /// </summary>
    public class HidReport
    {
        /// <summary>
        /// Splits a report as read from the device: byte 0 is the ID, the rest is data.
        /// </summary>
        public HidReport(byte[] buffer)
        {
            Id = buffer[0];
            Data = new byte[buffer.Length - 1];
            Array.Copy(buffer, 1, Data, 0, Data.Length);
            Size = buffer.Length;
        }

        /// <summary>
        /// A report of Size bytes with this ID and data; GetBytes pads the data with zeros, or cuts
        /// it, to fill Size.
        /// </summary>
        public HidReport(byte id, byte[] data, int size)
        {
            Id = id;
            Data = (byte[])data.Clone();
            Size = size;
        }

        public byte Id { get; private set; }
        public byte[] Data { get; private set; }
        public int Size { get; private set; }

        /// <summary>
        /// True when the data holds nothing but zeros: the empty reports a device sends on its
        /// interrupt polls, which carry no data for the reader.
        /// </summary>
        public bool IsIrqReport { get { return Array.TrueForAll(Data, b => b == 0); } }

        public byte[] GetBytes()
        {
            byte[] bytes = new byte[Size];
            bytes[0] = Id;
            Array.Copy(Data, 0, bytes, 1, Math.Min(Data.Length, Size - 1));
            return bytes;
        }
    }
}
