namespace Selbera.Comm.Commander
{
    /// <summary>
    /// ASCII control characters the text protocols end their lines with.
    /// </summary>
    public static class iStandardASCII
    {
        public const byte LF = 0x0A;
    }
}
