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
    }
}
