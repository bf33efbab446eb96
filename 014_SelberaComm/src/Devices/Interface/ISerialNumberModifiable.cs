using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 修改设备出厂编号接口
    /// </summary>
    public interface ISerialNumberModifiable
    {
        /// <summary>
        /// 获取设备出厂编号
        /// </summary>
        /// <returns>带编号字符串数据</returns>
        iResponse<string> GetSerialNumber();

        /// <summary>
        /// 设置设备出厂编号
        /// </summary>
        /// <param name="code">带编号字符串数据</param>
        /// <returns>执行响应</returns>
        iResponse SetSerialNumber(string code);
    }
}
