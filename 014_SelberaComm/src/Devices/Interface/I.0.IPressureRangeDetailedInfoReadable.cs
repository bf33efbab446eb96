/*
 * Reads detailed information about the device's pressure range, as PressureRangeDetailedInfo.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力量程读取接口
    /// </summary>
    public interface IPressureRangeDetailedInfoReadable
    {
        iResponse<PressureRangeDetailedInfo> GetPressureRangeDetailedInfo();
    }
}
