namespace Selbera.Comm.Commander.ConST
{
    /// <summary>
    /// ConST commands write the member's letter, not its number. The long names are the callers'
    /// spellings of R and W; iConSTCommand writes the letter by value, so they send R and W too.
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
