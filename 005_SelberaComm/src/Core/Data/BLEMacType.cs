namespace Selbera.Comm.Core.Data
{
    /// <summary>
    /// The address types of a BLE device.
    /// </summary>
    public enum BLEMacType
    {
        /// <summary>
        /// Public address.
        /// </summary>
        Public = 0,

        /// <summary>
        /// Random address.
        /// </summary>
        Random = 1,

        /// <summary>
        /// Unspecified address type.
        /// </summary>
        Unspecified = 2
    }
}
