/*
 * Reads the current resistance measurement on the kilo-ohm function, returned as a Resistance.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Domain.Electricity;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：当前测量值读取接口
    /// </summary>
    public interface IMeasureValueReadable_kOHM
    {
        iResponse<Resistance> GetMeasureValue_kOHM();
    }
}
