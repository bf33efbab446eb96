/*
 * Defines single-field structs for native interop; sequential layout with one-byte packing keeps
 * each struct exactly its field's size.
 */
using System.Runtime.InteropServices;

namespace LibUsbDotNet.Internal.LibUsb
{
    /// <summary>
    /// With one ushort field this struct is two bytes; the int-based ones below are four.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BusQueryID
    {
        public ushort IDType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Config
    {
        public int ID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Debug
    {
        public int Level;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DeviceProperty
    {
        public int ID;
    }
}
