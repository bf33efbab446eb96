using Selbera.Comm.Core.Interface;

using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：获取压力控制模块测量数据（压力数据）
    /// </summary>
    public interface IPressureControllerDataReadable_PressureData
    {
        /// <summary>
        /// 获取压力控制模块测量数据（压力数据）
        /// </summary>
        /// <returns>压力控制模块测量数据（压力数据）</returns>
        iResponse<PressureControllerData_PressureData> GetPressureControllerData_PressureData();
    }
}
