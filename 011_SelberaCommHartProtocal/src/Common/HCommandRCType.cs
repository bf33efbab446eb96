namespace Selbera.Comm.HartProtocal.Common
{
    /// <summary>
    /// The class of a command response code: single or command-dependent meaning, error or warning.
    /// </summary>
    public enum HCommandRCType
    {
        Success,
        SingleError,
        MultipleError,
        SingleWarning,
        MultipleWarning,
        Unknown
    }
}
