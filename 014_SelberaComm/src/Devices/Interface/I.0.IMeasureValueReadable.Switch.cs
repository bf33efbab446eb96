/*
 * Reads a switch input's current state as an OpenCloseState, which may be unknown.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：当前测量值读取接口
    /// </summary>
    public interface IMeasureValueReadable_Switch
    {
        iResponse<OpenCloseState> GetMeasureValue_Switch();
    }
}
