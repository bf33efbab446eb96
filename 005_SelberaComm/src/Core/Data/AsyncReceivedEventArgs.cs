using System;

namespace Selbera.Comm.Core.Data
{
    /// <summary>
    /// One message cut at a delimiter (delimiter not included), or the bytes left at the end of a
    /// read.
    /// </summary>
    public class AsyncReceivedEventArgs : EventArgs
    {
        public AsyncReceivedEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}
