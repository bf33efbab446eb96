using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：蜂鸣蜂鸣状态设置接口
    /// </summary>
    public interface IBuzzerSettable
    {
        /// <summary>
        /// 设置蜂鸣器状态
        /// </summary>
        /// <param name="state">蜂鸣器状态</param>
        /// <returns></returns>
        iResponse SetBuzzerState(OpenCloseState state);

        /// <summary>
        /// 打开蜂鸣器
        /// </summary>
        /// <returns></returns>
        iResponse OpenBuzzer();

        /// <summary>
        /// 关闭蜂鸣器
        /// </summary>
        /// <returns></returns>
        iResponse CloseBuzzer();
    }
}
