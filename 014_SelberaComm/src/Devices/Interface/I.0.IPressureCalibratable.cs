/*
 * Calibration session: PCal_Start opens it, and the Cal methods take a reference pressure at the
 * Z, M or F point, or at the lower, middle or upper point. PCal_Stop's flag decides whether the
 * results are saved, and PCal_SafeStopAndSave stops and saves.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：校准接口
    /// </summary>
    public interface IPressureCalibratable
    {
        iResponse PCal_Start();
        iResponse PCal_Cal(PressureCalItem item, Pressure pressure);
        iResponse PCal_Stop(bool isSave);
        iResponse PCal_SafeStopAndSave();
        iResponse PCal_CalLower(Pressure p);
        iResponse PCal_CalMiddle(Pressure p);
        iResponse PCal_CalUpper(Pressure p);
        /// <summary>
        /// 完成校准后，不点保存直接退出校准才能使用，防止正检误保存
        /// 点保存就不用使用
        /// </summary>
        /// <returns></returns>
        iResponse PCal_CancelCal();
    }
}
