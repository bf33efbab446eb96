using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：语种设置接口
    /// </summary>
    public interface ILanguageModifiable
    {
        /// <summary>
        /// 获取设备语种
        /// </summary>
        /// <returns></returns>
        iResponse<Languages> GetLanguage();

        /// <summary>
        /// 设置设备语种
        /// </summary>
        /// <param name="language">设备语种</param>
        /// <returns></returns>
        iResponse SetLanguage(Languages language);
    }
}
