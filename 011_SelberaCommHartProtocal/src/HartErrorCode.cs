namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// Why a HART exchange failed; GetErrorMessage writes the number into the message key.
    /// </summary>
    public enum HartErrorCode
    {
        None,
        DatalinkNotReady,
        NoResponse,
        FrameParse,
        FrameLength,
        NotRequestCommand,
        UnexpectedDevice,
        NoBurst,
        CommandParse,
        Communication,
        Command
    }
}
