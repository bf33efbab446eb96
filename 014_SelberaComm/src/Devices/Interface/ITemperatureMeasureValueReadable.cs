using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 温度仪表板读数
    /// </summary>
    public interface ITemperatureMeasureValueReadable
    {
        /// <summary>
        /// 获取温度值
        /// </summary>
        /// <returns>带温度值的响应</returns>
        iResponse<Temperature> GetTemperature();

    }
}
