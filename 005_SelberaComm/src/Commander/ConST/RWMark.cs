namespace Selbera.Comm.Commander.ConST
{
    /// <summary>
    /// ConST commands write the member name, not its number. The long names are the callers'
    /// spellings of R and W, and print as R and W, so "255:R:OVER" stays the wire form.
    /// </summary>
    public enum RWMark
    {
        R = 0x00,
        W = 0x01,
        T = 0x02,
        Read = R,
        Write = W,
        READ = R,
        SET = W,
    }
}
