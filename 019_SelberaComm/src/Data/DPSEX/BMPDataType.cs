using System;
using System.Security.Permissions;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// Type of BMP data.
    /// </summary>
    [Serializable]
    public enum BMPDataType
    {
        /// <summary>
        /// Bitmap data that belongs to the manufacturer, kept apart from user data.
        /// </summary>
        ManufacturerData,
        UserData,
    }
}
