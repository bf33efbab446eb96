using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 重置设备接口
    /// </summary>
    public interface IResettable
    {
        /// <summary>
        /// 重置设备
        /// </summary>
        /// <returns>执行响应</returns>
        iResponse Reset();

    }
}
