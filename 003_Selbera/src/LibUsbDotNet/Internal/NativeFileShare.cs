#region

using System;

#endregion

namespace LibUsbDotNet.Internal
{
    /// <summary>
    ///<para>Contains the share mode of a file.</para> 
    /// </summary>
    [Flags]
    enum NativeFileShare : uint
    {
        /// <summary>
        /// This is a [Flags] enum: combine members with |. NONE (zero) allows no sharing with later
        /// opens.
        /// </summary>
        NONE = 0x00000000,
        /// <summary>Enables subsequent open operations on an object to request read access. </summary>
        FILE_SHARE_READ = 0x00000001,
        /// <summary>Enables subsequent open operations on an object to request write access. </summary>
        FILE_SHARE_WRITE = 0x00000002,
        /// <summary>Enables subsequent open operations on an object to request delete access. </summary>
        FILE_SHARE_DEELETE = 0x00000004,
    }
}
