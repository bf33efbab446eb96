using System;
using System.Linq;
using System.Text;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// Modbus framing: address parsing, RTU (CRC16) and TCP (MBAP header) packing, ASCII
    /// conversion (':' hex LRC CR LF) and the exception texts.
    /// </summary>
    public class ModbusInfo
    {
        /// <summary>
        /// Parses "100", "x=3;100" (x: the station) or "s=2;100" (s: an offset added to the
        /// address). With isStartWithZero false the text counts from 1, so "1" is register 0.
        /// </summary>
        public static ModbusAddress AnalysisReadAddress(string address, bool isStartWithZero)
        {
            int station = -1, offset = 0, value = 0;
            foreach (string part in address.Split(new char[] { ';', ':' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string item = part.Trim();
                if (item.StartsWith("x=", StringComparison.OrdinalIgnoreCase)) station = byte.Parse(item.Substring(2));
                else if (item.StartsWith("s=", StringComparison.OrdinalIgnoreCase)) offset = int.Parse(item.Substring(2));
                else value = ushort.Parse(item);
            }
            if (!isStartWithZero) value--;
            return new ModbusAddress((ushort)(value + offset), station);
        }

        /// <summary>
        /// Appends the CRC16, low byte first.
        /// </summary>
        public static byte[] PackCommandToRtu(byte[] command)
        {
            return SoftCRC16.CRC16(command);
        }

        /// <summary>
        /// Puts the MBAP header before the core: transaction id, protocol 0 and the length of what
        /// follows, all high byte first.
        /// </summary>
        public static byte[] PackCommandToTcp(byte[] command, ushort id)
        {
            byte[] header = { (byte)(id >> 8), (byte)id, 0x00, 0x00, (byte)(command.Length >> 8), (byte)command.Length };
            return SoftBasic.SpliceTwoByteArray(header, command);
        }

        public static string GetDescriptionByErrorCode(byte code)
        {
            switch (code)
            {
                case 0x01: return "Illegal function";
                case 0x02: return "Illegal data address";
                case 0x03: return "Illegal data value";
                case 0x04: return "Server device failure";
                case 0x05: return "Acknowledge";
                case 0x06: return "Server device busy";
                case 0x0A: return "Gateway path unavailable";
                case 0x0B: return "Gateway target device failed to respond";
                default: return "Unknown exception " + code;
            }
        }

        /// <summary>
        /// An RTU frame (CRC last) to ASCII: ':' then station through data and the LRC as
        /// upper-case hex, then CR LF.
        /// </summary>
        public static byte[] TransRtuToAsciiPackCommand(byte[] value)
        {
            byte[] core = SoftLRC.LRC(value.Take(value.Length - 2).ToArray());
            return Encoding.ASCII.GetBytes(":" + BitConverter.ToString(core).Replace("-", "") + "\r\n");
        }

        /// <summary>
        /// An ASCII frame back to station, function code and data, without the LRC. A frame that
        /// is not ':' hex CR LF or fails its LRC gives an empty array.
        /// </summary>
        public static byte[] TransAsciiPackCommandToRtu(byte[] value)
        {
            string text = Encoding.ASCII.GetString(value).Trim('\0', '\r', '\n');
            if (!text.StartsWith(":") || text.Length < 3 || text.Length % 2 == 0) return new byte[0];
            byte[] core;
            try
            {
                core = Convert.FromHexString(text.Substring(1));
            }
            catch (FormatException)
            {
                return new byte[0];
            }
            return SoftLRC.CheckLRC(core) ? core.Take(core.Length - 1).ToArray() : new byte[0];
        }
    }
}
