/*
 * Sets the pressure work mode; the driver alias names in PressureWorkMode map onto Mode0 to Mode3.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力工作模式改变接口
    /// </summary>
    public interface IPressureWorkModeChangable
    {
        iResponse SetPressureWorkMode(PressureWorkMode mode);
    }
}
