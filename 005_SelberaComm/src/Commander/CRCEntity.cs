namespace Selbera.Comm.Commander
{
    /// <summary>
    /// Checksums for the frames: CRC8 (poly 0x07, init 0), CRC16CCITT (poly 0x1021, init 0xFFFF),
    /// CRC16 (Modbus: reflected 0x8005, init 0xFFFF) and CRC32 (IEEE, reflected, init and final
    /// XOR 0xFFFFFFFF). None of the 8 and 16-bit ones reflect or XOR at the end unless stated.
    /// </summary>
    public class CRCEntity
    {
        private readonly CRCCoding coding;

        public CRCEntity(CRCCoding coding)
        {
            this.coding = coding;
        }

        public uint Sum(byte[] data)
        {
            return Sum(data, 0, data.Length);
        }

        public uint Sum(byte[] data, int offset, int count)
        {
            switch (coding)
            {
                case CRCCoding.CRC8:
                    return Normal(data, offset, count, 8, 0x07, 0);
                case CRCCoding.CRC16:
                    return Reflected(data, offset, count, 0xA001, 0xFFFF, 0);
                case CRCCoding.CRC32:
                    return Reflected(data, offset, count, 0xEDB88320, 0xFFFFFFFF, 0xFFFFFFFF);
                default:
                    return Normal(data, offset, count, 16, 0x1021, 0xFFFF);
            }
        }

        /// <summary>
        /// CRC16-CCITT whatever the coding chosen.
        /// </summary>
        public int SumCcitt(byte[] data)
        {
            return (int)Normal(data, 0, data.Length, 16, 0x1021, 0xFFFF);
        }

        private static uint Normal(byte[] data, int offset, int count, int width, uint poly, uint crc)
        {
            uint top = 1u << (width - 1), mask = (uint)((1L << width) - 1);
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (uint)data[i] << (width - 8);
                for (int b = 0; b < 8; b++)
                    crc = (crc & top) != 0 ? ((crc << 1) ^ poly) & mask : (crc << 1) & mask;
            }
            return crc;
        }

        private static uint Reflected(byte[] data, int offset, int count, uint poly, uint crc, uint xorOut)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ poly : crc >> 1;
            }
            return crc ^ xorOut;
        }
    }
}
