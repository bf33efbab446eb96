using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力控制模块的工作模式修改接口
    /// </summary>
    public interface IPressureControlModeModifiable
    {
        /// <summary>
        /// 获取控压模块工作模式
        /// </summary>
        /// <returns>工作模式</returns>
        iResponse<PressureControlMode> GetPressureControlMode();

        /// <summary>
        /// 改变控压模块工作模式
        /// </summary>
        /// <param name="mode">工作模式</param>
        iResponse SetPressureControlMode(PressureControlMode mode);

        /// <summary>
        /// 改变压力状态为控压
        /// </summary>
        /// <returns></returns>
        iResponse ChangeToPressureControl();

        /// <summary>
        /// 改变压力状态为进入测量
        /// </summary>
        /// <returns></returns>
        iResponse ChangeToPressureMeasure();
    }
}
