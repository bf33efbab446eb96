using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 获取和设置时间接口
    /// </summary>
    public interface ISystemDateTimeModifiable
    {
        /// <summary>
        /// 获取校表器当前系统时间
        /// </summary>
        /// <returns>当前系统时间</returns>
        iResponse<DateTime> GetSystemDateTime();

        /// <summary>
        /// 设置校表器当前系统时间
        /// </summary>
        /// <param name="dateTime">日期和时间</param>
        /// <returns>执行响应</returns>
        iResponse SetSystemDateTime(DateTime dateTime);
    }
}
