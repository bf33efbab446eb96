/*
 * Switches the device to a given pressure range, or resets the range with ResetPressureRange.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力量程改变接口
    /// </summary>
    public interface IPressureRangeChangable
    {
        iResponse ChangeToNewPressureRange(PressureRange range);
        iResponse ResetPressureRange();
    }
}
