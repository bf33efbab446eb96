namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// The HART universal revision, byte 4 of the command 0 reply.
    /// </summary>
    public enum HartRev : byte
    {
        H5 = 5,
        HModel = 7
    }
}
