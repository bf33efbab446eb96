using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 关闭设备接口
    /// </summary>
    public interface IShutDownable
    {
        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns>执行响应</returns>
        iResponse ShutDown();
    }
}
