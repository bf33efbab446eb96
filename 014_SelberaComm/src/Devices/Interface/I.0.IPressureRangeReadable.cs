/*
 * Reads the device's pressure range as a PressureRange wrapped in an iResponse.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力量程读取接口
    /// </summary>
    public interface IPressureRangeReadable
    {
        iResponse<PressureRange> GetPressureRange();
    }
}
