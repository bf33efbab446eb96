using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;
using System;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：设备出厂日期修改接口
    /// </summary>
    public interface IManufactureDateModifiable
    {
        /// <summary>
        /// 获取设备出厂日期
        /// </summary>
        /// <returns></returns>
        iResponse<DateTime> GetManufactureDate();

        /// <summary>
        /// 设置设备出厂日期
        /// </summary>
        /// <param name="date">出厂日期</param>
        /// <returns></returns>
        iResponse SetManufactureDate(DateTime date);
    }
}
