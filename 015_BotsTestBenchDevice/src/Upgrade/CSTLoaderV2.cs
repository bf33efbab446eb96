using System;
using System.Collections.Generic;
using System.Linq;
using Bots.TestBench.Util;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// A frame of the CST loader V2 (the bootloader the ConST320EX host and its modules, and the
    /// DPS-EX module, are flashed through):
    /// head (0xC0), address, function code, data length (u16), data, CRC16/CCITT of all before it
    /// (u16); multi-byte values big-endian. A reply carries the request's function code and, first
    /// in its data, a status (0: done). A request for a slave device (a module behind the host) is
    /// retransmitted by the host: function 0xF3, data 0x02, the slave's function code and data; its
    /// reply's data is the host's status, 0x02, the slave's function code, status and data.
    /// </summary>
    public class CSTLoaderV2Frame
    {
        public const byte SlaveDeviceFunction = 0xF3;
        public const byte Retransmit = 0x02;
        protected const int HeadLength = 5;

        public byte Head { get; protected set; }
        public byte Address { get; protected set; }
        public byte FunctionCode { get; protected set; }
        public byte[] Data { get; protected set; } = new byte[0];

        public byte GetFunctionCode() => FunctionCode;

        public List<byte> ToBytes()
        {
            List<byte> bytes = new List<byte> { Head, Address, FunctionCode };
            bytes.AddRange(IBitConverter.GetBytes((ushort)Data.Length, false));
            bytes.AddRange(Data);
            bytes.AddRange(IBitConverter.GetBytes(Crc(bytes.ToArray(), bytes.Count), false));
            return bytes;
        }

        public static ushort Crc(byte[] bytes, int count) => (ushort)new CRCEntity(CRCCoding.Standard).Sum(bytes, 0, count);
    }

    public class CSTLoaderV2Request : CSTLoaderV2Frame
    {
        public CSTLoaderV2Request(byte head, byte address, byte functionCode) : this(head, address, functionCode, new byte[0], false) { }

        public CSTLoaderV2Request(byte head, byte address, byte functionCode, byte[] data) : this(head, address, functionCode, data, false) { }

        public CSTLoaderV2Request(byte head, byte address, byte functionCode, bool isRetransmission) : this(head, address, functionCode, new byte[0], isRetransmission) { }

        public CSTLoaderV2Request(byte head, byte address, byte functionCode, byte[] data, bool isRetransmission)
        {
            Head = head;
            Address = address;
            IsRetransmission = isRetransmission;
            SlaveDeviceFunctionCode = functionCode;
            FunctionCode = isRetransmission ? SlaveDeviceFunction : functionCode;
            Data = isRetransmission ? new[] { Retransmit, functionCode }.Concat(data).ToArray() : data;
        }

        public bool IsRetransmission { get; }

        /// <summary>The slave device's function code (the function code itself when not retransmitted).</summary>
        public byte SlaveDeviceFunctionCode { get; }
    }

    public class CSTLoaderV2Response : CSTLoaderV2Frame
    {
        /// <summary>A retransmission reply: the host's status, 0x02, the slave's function code and status.</summary>
        private bool IsRetransmission => FunctionCode == SlaveDeviceFunction && Data.Length >= 4 && Data[1] == Retransmit;

        public byte SlaveDeviceFunctionCode => IsRetransmission ? Data[2] : FunctionCode;

        public bool IsSuccessful() => Data.Length > 0 && Data[0] == 0 && (!IsRetransmission || Data[3] == 0);

        /// <summary>The reply's data after its status.</summary>
        public byte[] GetData() => Data.Skip(1).ToArray();

        /// <summary>The slave device's data after its status.</summary>
        public byte[] GetRetransmissionData() => IsRetransmission ? Data.Skip(4).ToArray() : new byte[0];

        /// <summary>The first whole frame with a right CRC in what was received; null while there is none.</summary>
        public static CSTLoaderV2Response Parse(List<byte> received)
        {
            byte[] bytes = received.ToArray();
            for (int start = 0; start + HeadLength + 2 <= bytes.Length; start++)
            {
                int length = IBitConverter.ToUInt16(bytes, start + 3, false);
                int end = start + HeadLength + length;
                if (end + 2 > bytes.Length) continue;
                byte[] frame = bytes.Skip(start).Take(end - start).ToArray();
                if (Crc(frame, frame.Length) != IBitConverter.ToUInt16(bytes, end, false)) continue;
                return new CSTLoaderV2Response { Head = frame[0], Address = frame[1], FunctionCode = frame[2], Data = frame.Skip(HeadLength).ToArray() };
            }
            return null;
        }
    }

    /// <summary>内部闪存参数: what the loader reports of its internal flash (function 0x01, 0x00).</summary>
    public class CSTLoaderV2InternalFlash
    {
        public int PackageMaxLength { get; set; }
        public int PackageMaxTimeout { get; set; }
        public int ErasureFlashTimeout { get; set; }
        public int VectorTableAddress { get; set; }
        public int VectorTableUsableLength { get; set; }
        /// <summary>Where the vector table starts in the upgrade file.</summary>
        public int VectorTableOffset { get; set; }
        public int CodeAddress { get; set; }
        public int CodeUsableLength { get; set; }
        /// <summary>Where the program starts in the upgrade file.</summary>
        public int CodeOffset { get; set; }
    }

    /// <summary>外部闪存参数: what the loader reports of its external flash (function 0x01, 0x01).</summary>
    public class CSTLoaderV2ExternalFlash
    {
        public int PackageMaxLength { get; set; }
        public int PackageMaxTimeout { get; set; }
        public int ErasureFlashTimeoutFor1M { get; set; }
        public int FlashAddress { get; set; }
        public int FlashUsableLength { get; set; }
        public int FlashOffset { get; set; }
    }
}
