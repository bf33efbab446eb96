using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 负压读取接口
    /// </summary>
    public interface IVacuumPressureMeasurementReadable
    {
        /// <summary>
        /// 获取负压数据
        /// </summary>
        /// <returns>带负压数据响应</returns>
        iResponse<Pressure> GetVacuumPressure();
    }
}
