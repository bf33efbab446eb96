using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 版本号读取接口
    /// </summary>
    public interface IVersionStringReadable
    {
        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <returns>版本号</returns>
        iResponse<string> GetVersion();
    }
}
