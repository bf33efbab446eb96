/*
 * Categories of GPIB device failure, numbered 0 to 3 in order.
 */
namespace Selbera.Comm.Core.CommClient.GPIB
{
public enum GPIBExceptionMessage
{
    Unknown = 0,
    DeviceNotFound,
    DeviceNoDriver,
    DeviceErrorDriver,
}
}
