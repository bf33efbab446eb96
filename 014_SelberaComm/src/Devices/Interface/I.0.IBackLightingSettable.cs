using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：背景灯设置接口
    /// </summary>
    public interface IBackLightingSettable
    {
        /// <summary>
        /// 设置背景灯状态
        /// </summary>
        /// <param name="state">背景灯状态</param>
        /// <returns></returns>
        iResponse SetBackLightingState(OpenCloseState state);

        /// <summary>
        /// 打开背景灯
        /// </summary>
        /// <returns></returns>
        iResponse OpenBackLighting();

        /// <summary>
        /// 关闭背景灯
        /// </summary>
        /// <returns></returns>
        iResponse CloseBackLighting();
    }
}
