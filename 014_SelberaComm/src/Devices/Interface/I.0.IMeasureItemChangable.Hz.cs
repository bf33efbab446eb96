using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Electricity;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：测量项改变接口
    /// </summary>
    public interface IMeasureItemChangable_Hz
    {
        /// <summary>
        /// 改变为频率
        /// </summary>
        /// <returns></returns>
        iResponse ChangeToMeasure_Hz();
    }
}
