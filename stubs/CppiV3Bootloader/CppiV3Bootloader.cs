// Stand-in for the CPPI-V3 bootloader of the PelveLin main unit (020 LoaderUpgradeBase talks to it).
// It listens on 127.0.0.1 TCP with a free port (or is handed a link's bytes, as the PelveLin stand-in
// does once its controller enters the loader) and holds the application flash in memory:
// handshake, loader version, erase (to 0xFF), write (bits can only be cleared, as on flash),
// checksum (CRC16/CCITT-FALSE, little-endian, of what the flash holds), confirm and run.
// Frames are read and built with the loader's own CppiV3Telegram; a reply swaps the addresses,
// keeps the function code and serial number, and carries a response code (0 = success) then data.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Bots.TestBench.Device.PelveLin.Model;

namespace Selbera.Stubs
{
    public sealed class CppiV3Bootloader : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public uint FlashAddress { get; }
        public byte[] Flash { get; }
        public string LoaderVersion { get; set; } = "BOOT V1.0.0.0";
        public bool Confirmed { get; private set; }
        public bool Running { get; private set; }

        /// <summary>A flash cell that does not take what is written to it.</summary>
        public int? BrokenCell { get; set; }
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <param name="listen">false: no listener; the bytes a link received are handed to Receive.</param>
        public CppiV3Bootloader(uint flashAddress, int flashSize, bool listen = true)
        {
            FlashAddress = flashAddress;
            Flash = new byte[flashSize];
            Array.Fill(Flash, (byte)0xA5);   // an old application, not erased
            if (!listen) return;
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using TcpClient client = listener.AcceptTcpClient();
                    NetworkStream stream = client.GetStream();
                    received.Clear();
                    byte[] chunk = new byte[4096];
                    int n;
                    while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
                        foreach (byte[] reply in Receive(chunk, n))
                            stream.Write(reply);
                }
            }
            catch (Exception) { }   // the listener was stopped
        }

        private readonly List<byte> received = new List<byte>();

        /// <summary>Takes what the link received; returns the replies to the whole telegrams in it.</summary>
        public List<byte[]> Receive(byte[] chunk, int n)
        {
            var replies = new List<byte[]>();
            received.AddRange(new ArraySegment<byte>(chunk, 0, n));
            while (received.Count > 0)
            {
                CppiV3TelegramStatus status = CppiV3Telegram.Check(received.ToArray(), 0, out int begin, out int count);
                if (status == CppiV3TelegramStatus.NotEnoughLength_Head || status == CppiV3TelegramStatus.NotEnoughLength_Telegram)
                    break;
                if (status != CppiV3TelegramStatus.OK)
                {
                    received.RemoveRange(0, Math.Min(received.Count, begin + Math.Max(count, 1)));
                    continue;
                }
                CppiV3Telegram request = CppiV3Telegram.Parse(received.ToArray(), 0, out begin, out count);
                received.RemoveRange(0, begin + count);
                byte code = Handle(request.FunctionCode, request.Block, out byte[] data);
                replies.Add(new CppiV3Telegram(0x00, request.SourceAddress, request.TargetAddress, request.FunctionCode, request.SerialNumber, code, data).Telegram);
            }
            return replies;
        }

        private byte Handle(ushort functionCode, byte[] block, out byte[] data)
        {
            data = null;
            uint address = block.Length >= 4 ? BitConverter.ToUInt32(block, 0) : 0;
            long offset = (long)address - FlashAddress;
            long length = functionCode == 0xFD06 ? block.Length - 4 : block.Length >= 8 ? BitConverter.ToUInt32(block, 4) : 0;
            bool inFlash = offset >= 0 && offset + length <= Flash.Length;
            switch (functionCode)
            {
                case 0xFD00:
                    Running = false;   // entered again: the loader runs, not the application
                    return 0;
                case 0xFD02:
                    data = Encoding.ASCII.GetBytes(LoaderVersion);
                    return 0;
                case 0xFD05:
                    if (!inFlash) return 1;
                    Array.Fill(Flash, (byte)0xFF, (int)offset, (int)length);
                    Confirmed = false;
                    return 0;
                case 0xFD06:
                    if (!inFlash || length == 0) return 1;
                    for (int i = 0; i < length; i++)
                        if (address + i != BrokenCell) Flash[offset + i] &= block[4 + i];
                    return 0;
                case 0xFD03:
                    if (!inFlash) return 1;
                    data = BitConverter.GetBytes(Crc16CcittFalse(Flash, (int)offset, (int)length));
                    return 0;
                case 0xFD07:
                    Confirmed = true;
                    return 0;
                case 0xFD08:
                    if (!Confirmed) return 1;
                    Running = true;
                    return 0;
                default:
                    return 1;
            }
        }

        private static ushort Crc16CcittFalse(byte[] bytes, int offset, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= (ushort)(bytes[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        public void Dispose() => listener.Stop();
    }
}
