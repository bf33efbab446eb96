using System;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// A parsed Modbus address (see ModbusInfo.AnalysisReadAddress); builds the request core,
    /// station and function code first, that ModbusInfo packs for RTU or TCP.
    /// </summary>
    public class ModbusAddress
    {
        public ModbusAddress(ushort address, int station)
        {
            Address = address;
            Station = station;
        }

        /// <summary>
        /// 起始地址，从0开始
        /// </summary>
        public ushort Address { get; private set; }

        /// <summary>
        /// The station the address names ("x=3;100"), or -1 for the device's own.
        /// </summary>
        public int Station { get; private set; }

        public ModbusAddress AddressAdd(ushort value)
        {
            return new ModbusAddress((ushort)(Address + value), Station);
        }

        public byte[] CreateReadCoils(byte station, ushort length) { return Create(station, 0x01, length); }

        public byte[] CreateReadDiscrete(byte station, ushort length) { return Create(station, 0x02, length); }

        public byte[] CreateReadRegister(byte station, ushort length) { return Create(station, 0x03, length); }

        public byte[] CreateWriteOneCoil(byte station, bool value) { return Create(station, 0x05, (ushort)(value ? 0xFF00 : 0x0000)); }

        public byte[] CreateWriteOneRegister(byte station, byte[] data) { return Create(station, 0x06, (ushort)(data[0] << 8 | data[1])); }

        public byte[] CreateWriteCoil(byte station, bool[] values)
        {
            byte[] data = SoftBasic.BoolArrayToByte(values);
            return SoftBasic.SpliceTwoByteArray(Create(station, 0x0F, (ushort)values.Length), SoftBasic.SpliceTwoByteArray(new byte[] { (byte)data.Length }, data));
        }

        public byte[] CreateWriteRegister(byte station, byte[] values)
        {
            return SoftBasic.SpliceTwoByteArray(Create(station, 0x10, (ushort)(values.Length / 2)), SoftBasic.SpliceTwoByteArray(new byte[] { (byte)values.Length }, values));
        }

        /// <summary>
        /// Station, function code, address and a 16-bit count or value, high bytes first.
        /// </summary>
        private byte[] Create(byte station, byte function, ushort value)
        {
            return new byte[] { Station < 0 ? station : (byte)Station, function, (byte)(Address >> 8), (byte)Address, (byte)(value >> 8), (byte)value };
        }
    }
}
