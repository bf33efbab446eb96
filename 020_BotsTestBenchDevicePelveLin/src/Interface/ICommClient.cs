/*
 * Declares the byte transport that the loader talks through, implemented here by a serial client
 * and a TCP client, plus an optional event for received data.
 */
namespace Bots.TestBench.Device.PelveLin.Interface {
    /// <summary>
    /// The handler receives the client that raised the event, so one handler can serve several
    /// clients.
    /// </summary>
    public delegate void DataReceivedEventHandler(ICommClient client);

    public interface ICommClient {
        /// <summary>
        /// Exposed as an object to lock on, so several callers can serialize access to the same
        /// client.
        /// </summary>
        object Locker { get; }
        string Name { get; }
        bool IsOpen { get; }
        int Available { get; }
        bool Connect();
        void Disconnect();
        void DiscardInputBuffer();
        void DiscardOutputBuffer();
        int Receive(byte[] buffer);
        int ReceiveByte();
        int Receive(byte[] buffer, int size);
        int Receive(byte[] buffer, int offset, int size);
        void Send(byte[] buffer);
        void Send(byte[] buffer, int offset);
        void Send(byte[] buffer, int offset, int size);
        void Send(string str);
    }

    public interface IDataReceivedEventSupport {
        event DataReceivedEventHandler OnDataReceived;
    }
}
