using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力控制模块的控压量程修改接口
    /// </summary>
    public interface IPressureControlRangeModifiable
    {
        /// <summary>
        /// 获取控压模块控压量程
        /// </summary>
        /// <returns>控压量程</returns>
        iResponse<PressureRange> GetPressureControlRange();

        /// <summary>
        /// 改变控压模块控压量程
        /// </summary>
        /// <param name="range">控压量程</param>
        /// <returns></returns>
        iResponse SetPressureControlRange(PressureRange range);
    }
}
