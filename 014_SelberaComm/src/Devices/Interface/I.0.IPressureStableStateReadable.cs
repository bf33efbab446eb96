/*
 * Reports pressure stability. GetPressureStableState returns stable, unstable or unknown, while
 * IsPressureStable answers through the plain response alone.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力状态读取接口
    /// </summary>
    public interface IPressureStableStateReadable
    {
        iResponse<PressureStableState> GetPressureStableState();

        /// <summary>
        /// 记录是否稳定
        /// </summary>
        /// <returns></returns>
        iResponse IsPressureStable();
    }
}
