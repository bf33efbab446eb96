using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Core.Commander.Commands
{
    /// <summary>
    /// A CPPI V3 request, laid out as the CPPI-V3 telegram of the PelveLin loader (020
    /// Model/CppiV3Telegram.cs): 0x55, control (bit 0 set: a request), target and source addresses,
    /// the two code bytes as given, serial number, length (little-endian), a CRC8 over the bytes
    /// before it, the data, and a CRC16-CCITT over everything before it (little-endian).
    /// Version 1, the old protocol, has three-byte addresses, so its code sits at byte 8 instead of
    /// 6 (CPPIV3BaseDevice.AnalyseResult). The length counts the data block only, as
    /// CPPIV3BaseDevice reads it back from the reply (status byte plus payload); the loader's
    /// telegram counts the whole frame.
    /// </summary>
    public class iCPPIV3Command : iBinaryCommand
    {
        public const byte HEADER = 0x55;
        public const byte REQUEST_CONTROL = 0x01;

        public static byte[] CreateTelegram(byte[] code, int version, byte[] data)
        {
            int blockLength = data == null ? 0 : data.Length;

            List<byte> lstBytes = new List<byte>();
            lstBytes.Add(HEADER);
            lstBytes.Add(REQUEST_CONTROL);
            // Target and source addresses, all zero.
            lstBytes.AddRange(new byte[version == 1 ? 6 : 4]);
            lstBytes.Add(code[0]);
            lstBytes.Add(code[1]);
            // Serial number.
            lstBytes.Add(0x00);
            lstBytes.Add((byte)blockLength);
            lstBytes.Add((byte)(blockLength >> 8));
            lstBytes.Add((byte)new CRCEntity(CRCCoding.CRC8).Sum(lstBytes.ToArray()));

            if (data != null)
            {
                lstBytes.AddRange(data);
            }

            ushort crc = (ushort)new CRCEntity(CRCCoding.CRC16CCITT).Sum(lstBytes.ToArray());
            lstBytes.Add((byte)crc);
            lstBytes.Add((byte)(crc >> 8));

            return lstBytes.ToArray();
        }

        public iCPPIV3Command(byte[] code, int version, byte[] data)
            : base(CreateTelegram(code, version, data))
        {

        }
    }
}
