namespace Selbera.Comm.Commander.ConST
{
    /// <summary>
    /// ConST commands write the member name, not its number.
    /// </summary>
    public enum RWMark
    {
        R = 0x00,
        W = 0x01,
        T = 0x02,
    }
}
