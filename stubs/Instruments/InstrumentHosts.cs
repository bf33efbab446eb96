// Stand-in links for the simulated instruments: a TCP server (on 127.0.0.1 or another loopback
// address) and a UDP responder on 127.0.0.1 (free ports), and a pseudo-terminal pair (openpty
// from libc) whose slave, /dev/pts/N, a serial client opens as its port while the instrument
// answers on the master.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Selbera.Stubs.Instruments
{
    /// <summary>
    /// Three hosts link a simulated Instrument to a transport; each runs a background thread that
    /// passes bytes read to instrument.Receive and writes each reply through instrument.Send, so
    /// ReplyGapMs splitting applies on every link. The TCP host listens on port 0, on loopback
    /// unless another address is given, and serves each accepted client on its own thread. The UDP
    /// host replies to the sender of each datagram, and the pty host answers on the master. Socket,
    /// I/O and disposed-object exceptions end a loop without being rethrown.
    /// </summary>
    public sealed class TcpInstrumentHost : IDisposable
    {
        private readonly TcpListener listener;

        public TcpInstrumentHost(Instrument instrument, IPAddress address = null)
        {
            listener = new TcpListener(address ?? IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(instrument, client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private static void Serve(Instrument instrument, TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var buffer = new byte[4096];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                        foreach (var reply in instrument.Receive(buffer, n))
                            instrument.Send(reply, b => stream.Write(b, 0, b.Length));
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }

        public void Dispose() => listener.Stop();
    }

    public sealed class UdpInstrumentHost : IDisposable
    {
        private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public UdpInstrumentHost(Instrument instrument)
        {
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        IPEndPoint from = null;
                        byte[] data = udp.Receive(ref from);
                        foreach (var reply in instrument.Receive(data, data.Length))
                            instrument.Send(reply, b => udp.Send(b, b.Length, from));
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)udp.Client.LocalEndPoint).Port;

        public void Dispose() => udp.Close();
    }

    public sealed class PtyInstrumentHost : IDisposable
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termios, IntPtr winsize);

        [DllImport("libc")]
        private static extern IntPtr ttyname(int fd);

        [DllImport("libc")]
        private static extern int close(int fd);

        private readonly int slave;
        private readonly FileStream master;

        public PtyInstrumentHost(Instrument instrument)
        {
            if (openpty(out int masterFd, out slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) != 0)
                throw new IOException("openpty failed: " + Marshal.GetLastWin32Error());
            SlaveName = Marshal.PtrToStringAnsi(ttyname(slave));
            master = new FileStream(new SafeFileHandle((IntPtr)masterFd, true), FileAccess.ReadWrite, 1);
            new Thread(() =>
            {
                try
                {
                    var buffer = new byte[4096];
                    int n;
                    while ((n = master.Read(buffer, 0, buffer.Length)) > 0)
                        foreach (var reply in instrument.Receive(buffer, n))
                            instrument.Send(reply, b => { master.Write(b, 0, b.Length); master.Flush(); });
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>The port name a serial client opens, e.g. /dev/pts/3.</summary>
        public string SlaveName { get; }

        public void Dispose()
        {
            close(slave);
            master.Dispose();
        }
    }
}
