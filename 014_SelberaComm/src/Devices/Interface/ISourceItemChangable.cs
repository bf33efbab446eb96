using Selbera.Comm.Data.Common;



namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 转换为电压源（V）
    /// </summary>
    public interface ISourceItemChangable_V
    {
        /// <summary>
        /// 转换为源 V
        /// </summary>
        /// <returns>执行结果</returns>
        iResponse ChangeToSource_V();
    }

    /// <summary>
    /// 转换为电压源（mV）
    /// </summary>
    public interface ISourceItemChangable_mV
    {
        /// <summary>
        /// 转换为源 mV
        /// </summary>
        /// <returns>执行结果</returns>
        iResponse ChangeToSource_mV();
    }
    /// <summary>
    /// 转换为电流源（mA）
    /// </summary>
    public interface ISourceItemChangable_mA
    {
        /// <summary>
        /// 换为源 mA
        /// </summary>
        /// <returns>执行结果</returns>
        iResponse ChangeToSource_mA();
    }
    /// <summary>
    /// 转换为电流源（mA）
    /// </summary>
    public interface ISourceItemChangable_mAByExternalPower
    {
        /// <summary>
        /// 转换为电流源（mA）外供电
        /// </summary>
        /// <returns>结果响应</returns>
        iResponse ChangeToSource_mAByExternalPower();
    }
    /// <summary>
    /// 转换为电流源（mA）
    /// </summary>
    public interface ISourceItemChangable_mAByInnerPower
    {
        /// <summary>
        /// 转换为电流源（mA）内供电
        /// </summary>
        /// <returns>结果响应</returns>
        iResponse ChangeToSource_mAByInnerPower();
    }

    /// <summary>
    /// 转换为热电阻源（OHM）
    /// </summary>
    public interface ISourceItemChangable_OHM
    {
        /// <summary>
        /// 转换为源 OHM
        /// </summary>
        /// <returns>执行结果</returns>
        iResponse ChangeToSource_OHM();
    }
    /// <summary>
    /// 转换为热电阻源（kOHM）
    /// </summary>
    public interface ISourceItemChangable_kOHM
    {
        /// <summary>
        /// 转换为源 kOHM
        /// </summary>
        /// <returns>执行结果</returns>
        iResponse ChangeToSource_kOHM();
    }

    /// <summary>
    /// 转换为源频率
    /// </summary>
    public interface ISourceItemChangable_Hz
    {
        /// <summary>
        /// 将标准源转换为频率
        /// </summary>
        /// <returns>响应</returns>
        iResponse ChangeToSource_Hz();
    }
}
