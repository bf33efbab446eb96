using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 通风压力
    /// </summary>
    public interface IVentPressureModifiable
    {
        /// <summary>
        /// 获取通风压力
        /// </summary>
        /// <returns> 绝对压力响应</returns>
        iResponse<Pressure> GetVentPressure();

        /// <summary>
        /// 设置通风压力
        /// </summary>
        /// <param name="p">绝对通风压力  标准大气压为 0 Pa</param>
        /// <returns>执行响应</returns>
        iResponse SetVentPressure(Pressure p);
    }
}
