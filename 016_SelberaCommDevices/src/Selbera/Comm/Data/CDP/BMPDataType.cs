/*
 * Names two kinds of data: manufacturer data and user data.
 */
using System;

namespace Selbera.Comm.Data.CDP
{
    [Serializable]
    public enum BMPDataType
    { 
        ManufacturerData,
        UserData
    }
}
