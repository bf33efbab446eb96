namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：设备类型修改接口
    /// </summary>
    public interface IDevTypeModifiable
    {
        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        iResponse<string> GetDevType();

        /// <summary>
        /// 设置设备类型
        /// </summary>
        /// <param name="type">新类型</param>
        /// <returns></returns>
        iResponse SetDevType(string type);
    }
}
