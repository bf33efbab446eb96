/*
 * Reads the current resistance measurement in ohms, returned as a Resistance inside an iResponse.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Domain.Electricity;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：当前测量值读取接口
    /// </summary>
    public interface IMeasureValueReadable_OHM
    {
        iResponse<Resistance> GetMeasureValue_OHM();
    }
}
