namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Percent is 0 and Value is 1 by position.
    /// </summary>
    public enum SlewrateValueType
    {
        /// <summary>
        /// %
        /// </summary>
        Percent,

        /// <summary>
        /// mbar/s
        /// </summary>
        Value
    }
}
