/*
 * Reads the current measurement of whichever kind is active, returned as a value together with its
 * unit.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：当前测量值读取接口
    /// </summary>
    public interface IMeasureValueReadable
    {
        iResponse<ValueAndUnit> GetMeasureValue();
    }
}
