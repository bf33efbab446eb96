/*
 * Builds the long frame that CDatagram parses. The frame is the head AA BB CC DD, then address,
 * control, a big-endian code and a big-endian data length, then the data. A big-endian CRC16-CCITT
 * over everything between head and CRC follows, then the tail DD CC BB AA. The constructors pass
 * the finished frame to the base class as the command bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.Commander
{
    public class iCPPICommand : iBinaryCommand
    {
        public static byte[] CreateTelegram(byte address, byte control, ushort code, byte[] data)
        {
            byte[] head = new byte[] { 0xAA, 0xBB, 0xCC, 0xDD };
            byte[] tail = new byte[] { 0xDD, 0xCC, 0xBB, 0xAA };

            List<byte> lstBytes = new List<byte>();
            lstBytes.AddRange(head);
            lstBytes.Add(address);
            lstBytes.Add(control);
            lstBytes.Add((byte)(code >> 8));
            lstBytes.Add((byte)(code));

            int nBlockLen = data == null ? 0 : data.Length;
            lstBytes.Add((byte)(nBlockLen >> 8));
            lstBytes.Add((byte)(nBlockLen));

            if (data != null)
            {
                lstBytes.AddRange(data);
            }

            // 计算CRC校验            
            byte[] crcSrc = new byte[nBlockLen + 6];
            // The CRC input starts after the 4-byte head and covers 6 header bytes plus the data;
            // with 2 data bytes, 8 bytes are checked.
            Array.Copy(lstBytes.ToArray(), 4, crcSrc, 0, crcSrc.Length);
            ushort crc = (ushort)new CRCEntity(CRCCoding.CRC16CCITT).Sum(crcSrc);

            lstBytes.Add((byte)(crc >> 8));
            lstBytes.Add((byte)crc);

            lstBytes.AddRange(tail);

            return lstBytes.ToArray();
        }

        public iCPPICommand(byte address, byte control, ushort code, params byte[] data)
            : base(CreateTelegram(address, control, code, data))
        {

        }

        /// <summary>
        /// Uses 0x02 as the control byte.
        /// </summary>
        public iCPPICommand(byte address, ushort code, params byte[] data)
            : this(address, 0x02, code, data)
        {

        }
    }
}
