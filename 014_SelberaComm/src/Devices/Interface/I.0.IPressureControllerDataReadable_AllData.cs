using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：获取控压模块测量数据（全数据）
    /// </summary>
    public interface IPressureControllerDataReadable_AllData
    {
        /// <summary>
        /// 获取控压模块测量数据（全数据）
        /// </summary>
        /// <returns>控压模块测量数据（全数据）</returns>
        iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData();
    }
}
