namespace Selbera.Comm.Commander
{
    /// <summary>
    /// Chooses the CRCEntity algorithm; the frames here use CRC8 and CRC16CCITT.
    /// </summary>
    public enum CRCCoding
    {
        CRC8 = 0,
        CRC16CCITT = 1,
        CRC16 = 2,
        CRC32 = 3,
        // Names the callers use for the algorithms above.
        CCITT = CRC8,
        RESET = CRC16CCITT,
        Standard = CRC16CCITT,
        Little_Endian = CRC16CCITT,
        GBK32897 = CRC16CCITT,
        加密与非加密模式 = CRC16CCITT,
    }
}
