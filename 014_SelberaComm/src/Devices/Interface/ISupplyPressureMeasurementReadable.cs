using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 正压读取接口
    /// </summary>
    public interface ISupplyPressureMeasurementReadable
    {
        /// <summary>
        /// 获取正压数据
        /// </summary>
        /// <returns>带正压数据响应</returns>
        iResponse<Pressure> GetSupplyPressure();
    }
}
