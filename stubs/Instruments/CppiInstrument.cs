// Stand-in for a CPPI device on 127.0.0.1 (no such device exists here). It speaks the three frame
// versions: v1 (AA BB CC DD ... DD CC BB AA, CRC16-CCITT), v2 (CC DD, format C with CRC8 or format
// D with CRC16-CCITT) and v3 (0x55 telegram, head CRC8 and frame CRC16-CCITT), all computed with
// the product's CRCEntity. It checks each request's CRC and answers only good requests to its
// Address or the broadcast FF. It holds a value per code: a request with data stores it, one
// without reads it back; reading a code it does not hold gets the version's error form (v1 code
// bit 15 with error number 1, v2 control bit 0x02, v3 status 1). v3 code 0x0100 is a reset: the
// values are cleared and nothing is answered.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;

namespace Selbera.Stubs.Instruments
{
    public class CppiInstrument : BinaryInstrument
    {
        public const byte UnknownCode = 0x01;

        public byte Address { get; set; } = 0x01;

        /// <summary>The v3 layout the device speaks: 1 (old, three-byte addresses) or 2.</summary>
        public int V3Version { get; set; } = 1;

        /// <summary>The device's values by code.</summary>
        public ConcurrentDictionary<int, byte[]> Codes { get; } = new ConcurrentDictionary<int, byte[]>();

        private int V3Index => V3Version == 1 ? 8 : 6;

        protected override int FrameLength(List<byte> f)
        {
            if (f[0] == 0xAA)
                return f.Count < 4 ? 0 : f[1] != 0xBB || f[2] != 0xCC || f[3] != 0xDD ? -1 : f.Count < 10 ? 0 : 16 + (f[8] << 8 | f[9]);
            if (f[0] == 0xCC)
            {
                if (f.Count < 4) return 0;
                if (f[1] != 0xDD) return -1;
                if ((f[3] & 0x01) == 0) return f.Count < 6 ? 0 : 7 + f[5];
                return f.Count < 8 ? 0 : 10 + (f[6] << 8 | f[7]);
            }
            if (f[0] == 0x55)
                return f.Count < V3Index + 5 ? 0 : V3Index + 8 + (f[V3Index + 3] | f[V3Index + 4] << 8);
            return -1;
        }

        protected override byte[] AnswerFrame(byte[] r)
        {
            if (r[0] == 0xAA) return AnswerV1(r);
            if (r[0] == 0xCC) return AnswerV2(r);
            return AnswerV3(r);
        }

        private static ushort Crc16(byte[] data, int offset, int count) => (ushort)new CRCEntity(CRCCoding.CRC16CCITT).Sum(data, offset, count);

        private static byte Crc8(byte[] data, int offset, int count) => (byte)new CRCEntity(CRCCoding.CRC8).Sum(data, offset, count);

        private bool ForMe(byte address) => address == Address || address == 0xFF;

        /// <summary>Stores data under code, or reads code back; false for a code not held.</summary>
        private bool Process(int code, byte[] data, out byte[] value)
        {
            value = new byte[0];
            if (data.Length > 0) { Codes[code] = data; return true; }
            if (Codes.TryGetValue(code, out value)) return true;
            value = new byte[0];
            return false;
        }

        private byte[] AnswerV1(byte[] r)
        {
            int len = r.Length - 16;
            if (Crc16(r, 4, len + 6) != (r[len + 10] << 8 | r[len + 11]) || !r.Skip(len + 12).SequenceEqual(new byte[] { 0xDD, 0xCC, 0xBB, 0xAA }) || !ForMe(r[4]))
                return null;
            int code = r[6] << 8 | r[7];
            bool ok = Process(code, r.Skip(10).Take(len).ToArray(), out byte[] value);
            byte[] payload = ok ? value : new byte[] { 0x00, UnknownCode };
            byte[] body = Concat(new byte[] { Address, r[5], (byte)(r[6] | (ok ? 0 : 0x80)), r[7], (byte)(payload.Length >> 8), (byte)payload.Length }, payload);
            ushort crc = Crc16(body, 0, body.Length);
            return Concat(new byte[] { 0xAA, 0xBB, 0xCC, 0xDD }, body, new byte[] { (byte)(crc >> 8), (byte)crc, 0xDD, 0xCC, 0xBB, 0xAA });
        }

        private byte[] AnswerV2(byte[] r)
        {
            byte control = r[3];
            bool formatC = (control & 0x01) == 0;
            int head = formatC ? 6 : 8;
            int len = r.Length - head - (formatC ? 1 : 2);
            bool crcOk = formatC ? Crc8(r, 2, head - 2 + len) == r[head + len] : Crc16(r, 2, head - 2 + len) == (r[head + len] << 8 | r[head + len + 1]);
            if (!crcOk || !ForMe(r[2])) return null;
            int code = formatC ? r[4] : r[4] << 8 | r[5];
            bool ok = Process(code, r.Skip(head).Take(len).ToArray(), out byte[] value);
            byte[] payload = ok ? value : new byte[] { UnknownCode };
            byte replyControl = (byte)(control | (ok ? 0 : 0x02));
            byte[] body = formatC
                ? Concat(new byte[] { Address, replyControl, (byte)code, (byte)payload.Length }, payload)
                : Concat(new byte[] { Address, replyControl, (byte)(code >> 8), (byte)code, (byte)(payload.Length >> 8), (byte)payload.Length }, payload);
            if (formatC) return Concat(new byte[] { 0xCC, 0xDD }, body, new[] { Crc8(body, 0, body.Length) });
            ushort crc = Crc16(body, 0, body.Length);
            return Concat(new byte[] { 0xCC, 0xDD }, body, new byte[] { (byte)(crc >> 8), (byte)crc });
        }

        private byte[] AnswerV3(byte[] r)
        {
            int i = V3Index;
            int len = r[i + 3] | r[i + 4] << 8;
            if (Crc8(r, 0, i + 5) != r[i + 5] || Crc16(r, 0, r.Length - 2) != (r[r.Length - 2] | r[r.Length - 1] << 8))
                return null;
            int code = r[i] | r[i + 1] << 8;
            byte[] data = r.Skip(i + 6).Take(len).ToArray();
            if (code == 0x0100 && data.Length == 0) { Codes.Clear(); return null; }
            bool ok = Process(code, data, out byte[] value);
            byte[] block = Concat(new[] { ok ? (byte)0 : UnknownCode }, value);
            // The reply swaps target and source, clears the request bit and echoes code and serial.
            int half = (i - 2) / 2;
            List<byte> reply = Concat(new byte[] { 0x55, (byte)(r[1] & 0xFE) }, r.Skip(2 + half).Take(half), r.Skip(2).Take(half),
                r.Skip(i).Take(3), new byte[] { (byte)block.Length, (byte)(block.Length >> 8) }).ToList();
            reply.Add(Crc8(reply.ToArray(), 0, reply.Count));
            reply.AddRange(block);
            ushort crc = Crc16(reply.ToArray(), 0, reply.Count);
            reply.Add((byte)crc);
            reply.Add((byte)(crc >> 8));
            return reply.ToArray();
        }
    }
}
