using System;
using System.Linq;

namespace Selbera.IO.USB
{
    /// <summary>
    /// Represents the event arguments of <see cref="Selbera.IO.USB.USBDevice.OnDataReceived"/> event
    /// </summary>
    public class USBDataReceivedEventArgs :EventArgs
    {
        /// <summary>
        /// Input data received from device.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The length of the data is <see cref="Selbera.IO.USB.USBDataReceivedEventArgs.Count"/>.
        /// </para>
        /// </remarks>
        public byte[] Buffer { get; private set; }

        /// <summary>
        /// Input report size
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="buffer">Input report data</param>
        /// <param name="count">Input report size</param>
        public USBDataReceivedEventArgs(byte[] buffer, int count)
        {
            // Copies the whole source array, not just Count bytes, so Buffer.Length can exceed
            // Count and later changes to the source do not reach this copy. A null buffer throws
            // here.
            Buffer = new byte[buffer.Length];
            Array.Copy(buffer, Buffer,buffer.Length);
            Count = count;
        }

        /// <summary>
        /// Leaves Buffer null and Count zero.
        /// </summary>
        internal USBDataReceivedEventArgs() { }
    }
}
