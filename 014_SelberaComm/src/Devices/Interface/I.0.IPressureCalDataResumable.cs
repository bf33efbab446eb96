/*
 * Writes a complete set of pressure calibration data back to a device, and reads the whole set out
 * again.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力校准数据恢复接口
    /// </summary>
    public interface IPressureCalDataResumable
    {
        iResponse ResumeAllPressureCalData(AllPressureCalData allData);
        iResponse<AllPressureCalData > GetAllPressureCalData();
    }
}
