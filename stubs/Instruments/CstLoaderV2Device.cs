// Stand-in for a device flashed through the CST loader V2 (the ConST320EX host, the PelveLin's
// DPS-EX module). While its application runs, App answers; once something sets InLoader (the
// application's reboot or boot command), the loader reads frames as Bots.TestBench.Device.Upgrade's
// CSTLoaderV2 classes build them and answers with status 0 and data, or a non-zero status:
// 0x00 handshake, 0x02 loader version, 0x01 flash parameters (0: internal, 1: external), 0x0A
// erase (the internal flash, or address+length), 0x0B write (address+data; bits can only be
// cleared, as on flash), 0x04 CRC16/CCITT of address+length of what the flash holds, 0x0C
// confirm, 0x0F run (back to the application, then Run; its modules still in their loaders run
// too). Its slave devices (Slaves: the modules behind a host, each a loader with its own internal
// flash): 0xF3 with 0x01 and a module's id starts that module's loader, and 0xF3 with 0x02, a
// function code and data (a retransmission) is answered by it: the host's status, 0x02, the
// function code, its status and data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Util;

namespace Selbera.Stubs.Instruments
{
    public class CstLoaderV2Device : Instrument
    {
        private readonly List<byte> received = new List<byte>();

        public CstLoaderV2Device(Instrument app) { App = app; }

        /// <summary>Answers while the application runs.</summary>
        public Instrument App { get; }

        public bool InLoader { get; set; }

        public string LoaderVersion { get; set; } = "CST-LOADER V2.0.0.1";

        public CSTLoaderV2InternalFlash Internal { get; set; } = new CSTLoaderV2InternalFlash
        {
            PackageMaxLength = 512, PackageMaxTimeout = 500, ErasureFlashTimeout = 2000,
            VectorTableAddress = 0x08000000, VectorTableUsableLength = 0x200, VectorTableOffset = 0,
            CodeAddress = 0x08004000, CodeUsableLength = 0x10000, CodeOffset = 0x200,
        };

        /// <summary>Null when the device has no external flash.</summary>
        public CSTLoaderV2ExternalFlash External { get; set; }

        /// <summary>The flash by address; a missing cell reads 0xFF.</summary>
        public Dictionary<int, byte> Flash { get; } = new Dictionary<int, byte>();

        /// <summary>A flash cell that does not take what is written to it.</summary>
        public int? BrokenCell { get; set; }

        public bool Confirmed { get; private set; }

        /// <summary>The modules behind the host, by their id on its bus.</summary>
        public Dictionary<int, CstLoaderV2Device> Slaves { get; } = new Dictionary<int, CstLoaderV2Device>();

        /// <summary>The module whose loader 0xF3 started.</summary>
        private CstLoaderV2Device slave;

        /// <summary>Called when the loader starts the application.</summary>
        public event Action Run;

        protected override char[] Terminators => new char[0];

        protected override string Answer(string request) => null;

        public override List<byte[]> Receive(byte[] data, int count)
        {
            if (!InLoader) return App?.Receive(data, count) ?? new List<byte[]>();
            var replies = new List<byte[]>();
            lock (received)
            {
                received.AddRange(data.Take(count));
                while (received.Count >= 7)
                {
                    int length = IBitConverter.ToUInt16(received.ToArray(), 3, false);
                    if (received[0] != 0xC0) { received.RemoveAt(0); continue; }
                    if (received.Count < 7 + length) break;
                    byte[] frame = received.Take(5 + length).ToArray();
                    bool whole = CSTLoaderV2Frame.Crc(frame, frame.Length) == IBitConverter.ToUInt16(received.ToArray(), 5 + length, false);
                    received.RemoveRange(0, whole ? 7 + length : 1);
                    if (!whole) continue;
                    byte status = Handle(frame[2], frame.Skip(5).ToArray(), out byte[] reply);
                    replies.Add(new CSTLoaderV2Request(frame[0], frame[1], frame[2], new[] { status }.Concat(reply).ToArray()).ToBytes().ToArray());
                    if (frame[2] == 0x0F) Start();
                }
            }
            return replies;
        }

        /// <summary>Runs the application, and each module still in its loader.</summary>
        private void Start()
        {
            InLoader = false;
            foreach (CstLoaderV2Device module in Slaves.Values.Where(m => m.InLoader)) module.Start();
            Run?.Invoke();
        }

        public byte Read(int address) => Flash.TryGetValue(address, out byte b) ? b : (byte)0xFF;

        /// <summary>The last "name Va.b.c.d" in the flash; null when there is none.</summary>
        public string FlashedVersion(string name)
        {
            string text = Encoding.ASCII.GetString(Flash.OrderBy(c => c.Key).Select(c => c.Value).ToArray());
            MatchCollection found = Regex.Matches(text, Regex.Escape(name) + @" V\d+\.\d+\.\d+\.\d+");
            return found.Count > 0 ? found[found.Count - 1].Value : null;
        }

        private byte Handle(byte function, byte[] data, out byte[] reply)
        {
            reply = new byte[0];
            int address = data.Length >= 4 ? IBitConverter.ToInt32(data, 0, false) : 0;
            int length = data.Length >= 8 ? IBitConverter.ToInt32(data, 4, false) : 0;
            switch (function)
            {
                case 0x00:
                    return 0;
                case 0x02:
                    reply = Encoding.ASCII.GetBytes(LoaderVersion);
                    return 0;
                case 0x01:
                    if (data.Length == 1 && data[0] == 0)
                        reply = Shorts(Internal.PackageMaxLength, Internal.PackageMaxTimeout, Internal.ErasureFlashTimeout)
                            .Concat(Ints(Internal.VectorTableAddress, Internal.VectorTableUsableLength, Internal.VectorTableOffset, Internal.CodeAddress, Internal.CodeUsableLength, Internal.CodeOffset)).ToArray();
                    else if (data.Length == 1 && data[0] == 1 && External != null)
                        reply = Shorts(External.PackageMaxLength, External.PackageMaxTimeout, External.ErasureFlashTimeoutFor1M)
                            .Concat(Ints(External.FlashAddress, External.FlashUsableLength, External.FlashOffset)).ToArray();
                    else return 1;
                    return 0;
                case 0x0A:
                    if (data.Length == 0)
                    {
                        Erase(Internal.VectorTableAddress, Internal.VectorTableUsableLength);
                        Erase(Internal.CodeAddress, Internal.CodeUsableLength);
                    }
                    else Erase(address, length);
                    Confirmed = false;
                    return 0;
                case 0x0B:
                    for (int i = 4; i < data.Length; i++)
                        if (address + i - 4 != BrokenCell) Flash[address + i - 4] = (byte)(Read(address + i - 4) & data[i]);
                    return data.Length > 4 ? (byte)0 : (byte)1;
                case 0x04:
                    byte[] bytes = Enumerable.Range(address, length).Select(Read).ToArray();
                    reply = IBitConverter.GetBytes(CSTLoaderV2Frame.Crc(bytes, bytes.Length), false);
                    return 0;
                case 0x0C:
                    Confirmed = true;
                    return 0;
                case 0x0F:
                    return 0;
                case CSTLoaderV2Frame.SlaveDeviceFunction:
                    if (data.Length == 2 && data[0] == 0x01 && Slaves.TryGetValue(data[1], out slave)) { slave.InLoader = true; return 0; }
                    if (data.Length < 2 || data[0] != CSTLoaderV2Frame.Retransmit || slave == null || !slave.InLoader) return 1;
                    byte status = slave.Handle(data[1], data.Skip(2).ToArray(), out byte[] slaveReply);
                    reply = new[] { CSTLoaderV2Frame.Retransmit, data[1], status }.Concat(slaveReply).ToArray();
                    if (data[1] == 0x0F) slave.Start();
                    return 0;
                default:
                    return 1;
            }
        }

        private void Erase(int address, int length)
        {
            foreach (int cell in Flash.Keys.Where(a => a >= address && a < address + length).ToList()) Flash.Remove(cell);
        }

        private static IEnumerable<byte> Shorts(params int[] values) => values.SelectMany(v => IBitConverter.GetBytes((short)v, false));

        private static IEnumerable<byte> Ints(params int[] values) => values.SelectMany(v => IBitConverter.GetBytes(v, false));
    }
}
