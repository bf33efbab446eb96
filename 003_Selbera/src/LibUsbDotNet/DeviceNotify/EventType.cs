/*
 * Names the numeric codes of device notification events; each value is set explicitly, so listing
 * order doesn't change it.
 */
namespace LibUsbDotNet.DeviceNotify
{
    public enum EventType
    {
        CustomEvent = 0x8006,
        DeviceArrival = 0x8000,
        DeviceQueryRemove = 0x8001,
        DeviceQueryRemoveFailed = 0x8002,
        DeviceRemoveComplete = 0x8004,
        DeviceRemovePending = 0x8003,
        DeviceTypeSpecific = 0x8005,
    }
}
