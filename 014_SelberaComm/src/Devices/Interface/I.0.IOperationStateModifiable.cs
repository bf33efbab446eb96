using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：运行/待机状态修改接口
    /// </summary>
    public interface IOperationStateModifiable
    {
        /// <summary>
        /// The state read back can be Standby 0, Operate 1 or Unknown -1. Operate() and Standby()
        /// name the two settable states directly.
        /// </summary>
        iResponse<OperateStandbyState> GetOperationState();

        /// <summary>
        /// 设置设备工作状态
        /// </summary>
        /// <param name="state">设备工作状态</param>
        /// <returns></returns>
        iResponse SetOperationState(OperateStandbyState state);

        /// <summary>
        /// 设置设备为运行状态
        /// </summary>
        /// <returns></returns>
        iResponse Operate();

        /// <summary>
        /// 设置设备为待机状态
        /// </summary>
        /// <returns></returns>
        iResponse Standby();
    }
}
