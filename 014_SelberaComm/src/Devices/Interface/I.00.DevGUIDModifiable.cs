using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：设备GUID修改接口
    /// </summary>
    public interface IDevGUIDModifiable
    {
        /// <summary>
        /// 获取设备GUID
        /// </summary>
        /// <returns></returns>
        iResponse<DeviceGUID> GetDevGuid();

        /// <summary>
        /// 设置设备GUID
        /// </summary>
        /// <param name="guid">新GUID</param>
        /// <returns></returns>
        iResponse SetDevGuid(DeviceGUID guid);
    }
}
