using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 重启校表器接口
    /// </summary>
    public interface IRestartable
    {
        /// <summary>
        /// 重启
        /// </summary>
        /// <returns>执行响应</returns>
        iResponse Restart();
    }
}
