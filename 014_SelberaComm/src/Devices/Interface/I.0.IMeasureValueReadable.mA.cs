/*
 * Reads the current measurement in milliamps, returned as a Current inside an iResponse.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Domain.Electricity;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：当前测量值读取接口
    /// </summary>
    public interface IMeasureValueReadable_mA
    {
        iResponse<Current> GetMeasureValue_mA();
    }
}
