using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：测量项改变接口
    /// </summary>
    public interface IMeasureItemChangable_Switch
    {
        /// <summary>
        /// 改变为开关量
        /// </summary>
        /// <returns></returns>
        iResponse ChangeToMeasure_Switch();
    }
}
