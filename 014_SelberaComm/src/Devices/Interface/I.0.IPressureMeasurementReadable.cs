/*
 * Reads the current measured pressure, returned as a Pressure inside an iResponse.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力测量值读取接口
    /// </summary>
    public interface IPressureMeasurementReadable
    {
        iResponse<Pressure> GetPressure();
    }
}
