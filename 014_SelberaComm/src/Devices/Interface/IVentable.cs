using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 直空泵通风的接口
    /// </summary>
    public interface IVentable
    {
        /// <summary>
        /// 通风
        /// </summary>
        /// <returns>执行响应</returns>
        iResponse Vent();

        /// <summary>
        /// 完全通风
        /// </summary>
        /// <param name="maxWaitingTime">最大等待时间</param>
        /// <returns>执行响应</returns>
        iResponse TotalVent(TimeSpan maxWaitingTime);
    }
}
