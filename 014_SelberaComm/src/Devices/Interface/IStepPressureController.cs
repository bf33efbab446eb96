using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 步进的控制压力
    /// </summary>
    public interface IStepPressureController
    {
        /// <summary>
        /// 设置每步的压力值
        /// </summary>
        /// <param name="stepValue">步进的压力值差，单位Pa</param>
        /// <returns>执行响应</returns>
        iResponse SetStepValue(double stepValue);

        /// <summary>
        /// 增加步进的压力值
        /// </summary>
        /// <returns>执行响应</returns>
        iResponse StepAddPressure();

        /// <summary>
        /// 减少步进的压力值
        /// </summary>
        /// <returns>执行响应</returns>
        iResponse StepLessPressure();
    }
}
