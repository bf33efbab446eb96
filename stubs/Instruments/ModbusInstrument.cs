// Stand-in for a Modbus server on 127.0.0.1 (no PLC or Modbus instrument exists here), with TCP
// (MBAP header), RTU (CRC16 from the product's CRCEntity) or ASCII (':' hex LRC CR LF) framing.
// Coils, discrete inputs and holding registers are held in memory; it serves functions 01, 02, 03,
// 05, 06, 0F and 10, and answers an exception (function | 0x80) for another function (01), an
// address past its tables (02) or a single-coil value other than FF00/0000 (03). RTU and ASCII
// requests with a bad CRC or LRC, or for another station, get no reply, as on a bus.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.ModBus;

namespace Selbera.Stubs.Instruments
{
    public class ModbusInstrument : BinaryInstrument
    {
        public ModBusType Framing { get; set; } = ModBusType.ModbusTcp;

        public byte Station { get; set; } = 0x01;

        public bool[] Coils { get; } = new bool[1000];

        public bool[] Inputs { get; } = new bool[1000];

        public ushort[] Registers { get; } = new ushort[1000];

        protected override int FrameLength(List<byte> f)
        {
            switch (Framing)
            {
                case ModBusType.ModbusTcp:
                    return f.Count < 6 ? 0 : 6 + (f[4] << 8 | f[5]);
                case ModBusType.ModbusAscii:
                    return f[0] != ':' ? -1 : f.IndexOf((byte)'\n') + 1;
                default:
                    if (f.Count < 2) return 0;
                    if (f[1] == 0x0F || f[1] == 0x10) return f.Count < 7 ? 0 : 9 + f[6];
                    return f[1] >= 0x01 && f[1] <= 0x06 ? 8 : f.Count;
            }
        }

        protected override byte[] AnswerFrame(byte[] r)
        {
            if (Framing == ModBusType.ModbusTcp)
            {
                byte[] pdu = Process(r.Skip(7).ToArray());
                return Concat(r.Take(4), new byte[] { (byte)((pdu.Length + 1) >> 8), (byte)(pdu.Length + 1), r[6] }, pdu);
            }
            if (Framing == ModBusType.ModbusAscii)
            {
                byte[] frame = Convert.FromHexString(Encoding.ASCII.GetString(r).Trim(':', '\r', '\n'));
                if (frame.Sum(b => b) % 256 != 0 || frame[0] != Station) return null;
                byte[] reply = Concat(new[] { Station }, Process(frame.Skip(1).Take(frame.Length - 2).ToArray()));
                byte lrc = (byte)-reply.Sum(b => b);
                return Encoding.ASCII.GetBytes(":" + Convert.ToHexString(Concat(reply, new[] { lrc })) + "\r\n");
            }
            // Station 0 gets no reply here and nothing is written, whereas a Modbus serial slave
            // carries out a broadcast write to address 0 without answering.
            if (Crc(r, r.Length - 2) != (r[r.Length - 2] | r[r.Length - 1] << 8) || r[0] != Station) return null;
            byte[] body = Concat(new[] { Station }, Process(r.Skip(1).Take(r.Length - 3).ToArray()));
            ushort crc = Crc(body, body.Length);
            return Concat(body, new byte[] { (byte)crc, (byte)(crc >> 8) });
        }

        private static ushort Crc(byte[] data, int count) => (ushort)new CRCEntity(CRCCoding.CRC16).Sum(data, 0, count);

        /// <summary>One request's function code and data to the reply's.</summary>
        private byte[] Process(byte[] pdu)
        {
            byte function = pdu[0];
            int address = pdu[1] << 8 | pdu[2], value = pdu[3] << 8 | pdu[4];
            switch (function)
            {
                case 0x01:
                case 0x02:
                    bool[] bits = function == 0x01 ? Coils : Inputs;
                    // Counts are not range-checked here as Modbus does (exception 03 for a count
                    // of 0, above 2000 bits, or, in function 03 below, above 125 registers): a
                    // count of 0 gets a byte count of 0 and no data.
                    if (address + value > bits.Length) return Fault(function, 0x02);
                    byte[] packed = new byte[(value + 7) / 8];
                    for (int i = 0; i < value; i++)
                        if (bits[address + i]) packed[i / 8] |= (byte)(1 << (i % 8));
                    return Concat(new[] { function, (byte)packed.Length }, packed);
                case 0x03:
                    if (address + value > Registers.Length) return Fault(function, 0x02);
                    return Concat(new[] { function, (byte)(value * 2) }, Registers.Skip(address).Take(value).SelectMany(v => new[] { (byte)(v >> 8), (byte)v }));
                case 0x05:
                    if (value != 0xFF00 && value != 0x0000) return Fault(function, 0x03);
                    if (address >= Coils.Length) return Fault(function, 0x02);
                    Coils[address] = value == 0xFF00;
                    return pdu.Take(5).ToArray();
                case 0x06:
                    if (address >= Registers.Length) return Fault(function, 0x02);
                    Registers[address] = (ushort)value;
                    return pdu.Take(5).ToArray();
                case 0x0F:
                    if (address + value > Coils.Length) return Fault(function, 0x02);
                    for (int i = 0; i < value; i++)
                        Coils[address + i] = (pdu[6 + i / 8] & (1 << (i % 8))) != 0;
                    return pdu.Take(5).ToArray();
                case 0x10:
                    if (address + value > Registers.Length) return Fault(function, 0x02);
                    for (int i = 0; i < value; i++)
                        Registers[address + i] = (ushort)(pdu[6 + 2 * i] << 8 | pdu[7 + 2 * i]);
                    return pdu.Take(5).ToArray();
                default:
                    return Fault(function, 0x01);
            }
        }

        private static byte[] Fault(byte function, byte code) => new byte[] { (byte)(function | 0x80), code };
    }
}
