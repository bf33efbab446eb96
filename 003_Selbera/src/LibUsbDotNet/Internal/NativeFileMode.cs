/*
 * Mirrors the Win32 CreateFile creation-disposition values, typed uint to match the native
 * parameter.
 */
#region



#endregion

namespace LibUsbDotNet.Internal
{
    enum NativeFileMode : uint
    {
        CREATE_NEW = 1,
        CREATE_ALWAYS = 2,
        OPEN_EXISTING = 3,
        OPEN_ALWAYS = 4,
        TRUNCATE_EXISTING = 5,
    }
}
