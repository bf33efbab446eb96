using Selbera.Comm.Core.Interface;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力设定值修改接口
    /// </summary>
    public interface IPressureSetValueModifiable
    {
        /// <summary>
        /// Get and Set use the same Pressure type, so a target that was read can be passed back
        /// unchanged.
        /// </summary>
        iResponse<Pressure> GetTargetPressure();

        /// <summary>
        /// 设置压力目标值
        /// </summary>
        /// <param name="p">压力值</param>
        /// <returns></returns>
        iResponse SetTargetPressure(Pressure p);
    }
}
