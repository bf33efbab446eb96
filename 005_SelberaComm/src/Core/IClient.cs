/*
 * Transport-neutral contract for a connection: settings, open state, buffer sizes and timeouts,
 * connect and close, buffer clearing, raw reads and writes, and a DataReceived notification. It
 * extends IDisposable, so callers can release it with a using block.
 */
using System;
using Selbera.Comm.Core;

namespace Selbera.Comm.Core
{
    public interface IClient : IDisposable
    {
        CommSettings Settings { get; }

        void SetCommSettings(CommSettings value);        

        bool IsOpen { get; }

        int Available { get; }

        int ReadBufferSize { get; set; }

        int ReadTimeout { get; set; }

        int WriteBufferSize { get; set; }

        int WriteTimeout { get; set; }

        bool Connect();

        void ClearAllBuffer();

        void ClearInBuffer();

        void ClearOutBuffer(); 

        int Read(out byte[] data);

        int Read(out byte[] data, int count);

        void Write(byte[] data);

        void Write(byte[] data, int offset);

        void Write(byte[] data, int offset, int count);

        void Close();

        event DataReceivedEventHandler DataReceived;
    }
}
