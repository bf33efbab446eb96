using Selbera.Comm.Data.Common;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 输出量接口
    /// </summary>
    public interface ISourceValueModifiable
    {
        /// <summary>
        /// 获取源输出量
        /// </summary>
        /// <returns>输出量</returns>
        iResponse<ValueAndUnit> GetSourceValue();

        /// <summary>
        /// 设置源输出量，默认单位 由设备确定
        /// </summary>
        /// <param name="value">value数值</param>
        /// <returns>结果</returns>
        iResponse SetSourceValue(double value);
    }

    /// <summary>
    /// 设置电压量（V）
    /// </summary>
    public interface ISourceValueModifiable_V
    {
        /// <summary>
        /// 获取源输出量（V）
        /// </summary>
        /// <returns>输出量</returns>
        iResponse<Voltage> GetSourceValue_V();

        /// <summary>
        /// 设置源输出量（V）
        /// </summary>
        /// <param name="v">输出量</param>
        /// <returns>执行结果</returns>
        iResponse SetSourceValue_V(Voltage v);
    }

    /// <summary>
    /// 设置电压量（mV）
    /// </summary>
    public interface ISourceValueModifiable_mV
    {
        /// <summary>
        /// 获取源输出量（mV）
        /// </summary>
        /// <returns>输出量</returns>
        iResponse<Voltage> GetSourceValue_mV();

        /// <summary>
        /// 设置源输出量（mV）
        /// </summary>
        /// <param name="mV">输出量</param>
        /// <returns>执行响应</returns>
        iResponse SetSourceValue_mV(Voltage mV);
    }

    /// <summary>
    /// 设置源输出量（mA）
    /// </summary>
    public interface ISourceValueModifiable_mA
    {
        /// <summary>
        /// 获取源输出量（mA）
        /// </summary>
        /// <returns>输出量</returns>
        iResponse<Current> GetSourceValue_mA();

        /// <summary>
        /// 设置源输出量（mA）
        /// </summary>
        /// <param name="mA">输出量</param>
        /// <returns>执行响应</returns>
        iResponse SetSourceValue_mA(Current mA);
    }

    /// <summary>
    /// 设置电阻量（OHM）
    /// </summary>
    public interface ISourceValueModifiable_OHM
    {
        /// <summary>
        /// 获取源输出量（OHM）
        /// </summary>
        /// <returns>输出量</returns>
        iResponse<Resistance> GetSourceValue_OHM();

        /// <summary>
        /// 设置源输出量（OHM）
        /// </summary>
        /// <param name="OHM">输出量</param>
        /// <returns>执行响应</returns>
        iResponse SetSourceValue_OHM(Resistance OHM);
    }

    /// <summary>
    /// 设置电阻量（kOHM）
    /// </summary>
    public interface ISourceValueModifiable_kOHM
    {
        /// <summary>
        /// 获取源输出量（kOHM）
        /// </summary>
        /// <returns>输出量</returns>
        iResponse<Resistance> GetSourceValue_kOHM();

        /// <summary>
        /// 设置源输出量（kOHM）
        /// </summary>
        /// <param name="kOHM">输出量</param>
        /// <returns>执行响应</returns>
        iResponse SetSourceValue_kOHM(Resistance kOHM);
    }

    /// <summary>
    /// 设置源输出频率
    /// </summary>
    public interface ISourceValueModifiable_Hz
    {
        /// <summary>
        /// 获取源输出频率
        /// </summary>
        /// <returns>输出频率</returns>
        iResponse<Frequency> GetSourceValue_Hz();

        /// <summary>
        /// 设置源输出量（Hz）等于0，停止输出
        /// </summary>
        /// <param name="amplitude">源输出电平</param>
        /// <param name="value">设置值</param>
        /// <returns>执行响应</returns>
        iResponse SetSourceValue_Hz(Voltage amplitude, Frequency value);


    }
}
