using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 气压调零接口
    /// </summary>
    public interface IPressureZeroable
    {
        /// <summary>
        /// 气压调零
        /// </summary>
        /// <returns>执行响应</returns>
        iResponse PressureZero();
    }
}
