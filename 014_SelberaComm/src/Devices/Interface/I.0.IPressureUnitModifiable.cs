using Selbera.Comm.Core.Interface;
using Selbera.Domain;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力单位修改接口
    /// </summary>
    public interface IPressureUnitModifiable
    {
        /// <summary>
        /// 获取压力单位
        /// </summary>
        /// <returns></returns>
        iResponse<Unit> GetPressureUnit();

        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <param name="unit">单位</param>
        /// <returns></returns>
        iResponse SetPressureUnit(Unit unit);
    }
}
