using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力类型修改接口
    /// </summary>
    public interface IPressureTypeModifiable
    {
        /// <summary>
        /// 获取压力类型
        /// </summary>
        /// <returns></returns>
        iResponse<PressureType> GetPressureType();

        /// <summary>
        /// 修改压力类型
        /// </summary>
        /// <param name="type">压力类型</param>
        /// <returns></returns>
        iResponse SetPressureType(PressureType type);
    }
}
