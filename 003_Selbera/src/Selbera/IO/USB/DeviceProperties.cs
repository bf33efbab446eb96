namespace Selbera.IO.USB
{
    /// <summary>
    /// Driver kind of one USB interface, taken from its compatible IDs.
    /// </summary>
    public enum USBsType
    {
        HIDKeyboard,
        HIDDevice,
        WinUSB,
    }

    /// <summary>
    /// One present USB interface as Find reports it. A struct, so an unset value reads VID 0.
    /// </summary>
    public struct DeviceProperties
    {
        public int VID;
        public int PID;
        public string CompatibleIds;
        public string ClassGuid;
        public string COMPort;
        public string DeviceClass;
        public string DeviceDescription;
        public string DeviceLocation;
        public string DeviceManufacturer;
        public string DevicePath;
        public string DevicePhysicalObjectName;
        public string DeviceType;
        public string FriendlyName;
        public USBsType USBType;
    }
}
