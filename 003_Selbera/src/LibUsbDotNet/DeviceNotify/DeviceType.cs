namespace LibUsbDotNet.DeviceNotify
{
    /// <summary>
    ///<para>&#160;Specifies the type of information contained within a device notification event.</para><para>&#160;Specifies the type of information contained within a device notification event.</para> This enumeration
    /// is mirrored from the DEV_BROADCAST_HDR structure in windows.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// These explicit values are compared with native notification data and must keep their
        /// numbers.
        /// </summary>
        Oem = 0x00000000,
        DevNode = 0x00000001,
        Volume = 0x00000002,
        Port = 0x00000003,
        Net = 0x00000004,
        DeviceInterface = 0x00000005,
        Handle = 0x00000006,
    }
}
