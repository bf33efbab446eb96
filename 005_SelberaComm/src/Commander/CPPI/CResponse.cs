/*
 * Outcome of a CDatagram parse: success, device-flagged error, unrecognised framing, or checksum
 * mismatch.
 */
namespace Selbera.Comm.Commander.CPPI
{    
    public enum CResponse
    {
        OK = 0,
        CError = 1,
        InvalidTelegram = 2,
        CRCError = 3,
    }
}
