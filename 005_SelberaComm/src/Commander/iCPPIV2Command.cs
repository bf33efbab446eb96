/*
 * Builds the short frame starting CC DD, with no tail. Bit 0 of the control byte chooses the
 * layout. When the bit is clear (format C), code and length are single bytes and an 8-bit CRC
 * follows. When it is set (format D), code and length are big-endian two-byte fields and a
 * big-endian CRC16-CCITT follows. In both layouts the checksum covers address through data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.Commander
{
    public class iCPPIV2Command : iBinaryCommand
    {
        public static byte[] CreateTelegram(byte address, byte control, ushort code, byte[] data)
        {
            byte[] head = new byte[] { 0xCC, 0xDD };

            List<byte> lstBytes = new List<byte>();
            lstBytes.AddRange(head);
            lstBytes.Add(address);
            lstBytes.Add(control);

            // For example, control 0x02 selects format C and control 0x03 selects format D.
            bool typec = (control & 0x01) == 0 ? true : false;
            int nBlockLen = data == null ? 0 : data.Length;

            if (typec) // 命令格式C
            {
                // Only the low byte of code and length is sent; code 0x0105 goes out as 0x05.
                lstBytes.Add((byte)code);
                lstBytes.Add((byte)nBlockLen);
            }
            else // 命令格式D
            {
                lstBytes.Add((byte)(code >> 8));
                lstBytes.Add((byte)(code));

                lstBytes.Add((byte)(nBlockLen >> 8));
                lstBytes.Add((byte)(nBlockLen));
            }

            if (data != null)
            {
                lstBytes.AddRange(data);
            }

            // 计算CRC校验            
            if (typec)
            {
                // Covers address, control, code and length (4 bytes) plus the data, starting after
                // CC DD.
                byte[] crcSrc = new byte[nBlockLen + 4];
                Array.Copy(lstBytes.ToArray(), 2, crcSrc, 0, crcSrc.Length);
                byte crc = (byte)new CRCEntity(CRCCoding.CRC8).Sum(crcSrc);
                lstBytes.Add(crc);
            }
            else
            {
                // Here the header is 6 bytes, because code and length take two bytes each.
                byte[] crcSrc = new byte[nBlockLen + 6];
                Array.Copy(lstBytes.ToArray(), 2, crcSrc, 0, crcSrc.Length);
                ushort crc = (ushort)new CRCEntity(CRCCoding.CRC16CCITT).Sum(crcSrc);

                lstBytes.Add((byte)(crc >> 8));
                lstBytes.Add((byte)crc);
            }

            return lstBytes.ToArray();
        }

        public iCPPIV2Command(byte address, byte control, ushort code, params byte[] data)
            : base(CreateTelegram(address, control, code, data))
        {

        }
    }
}
