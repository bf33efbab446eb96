using Selbera.Comm.Core.Interface;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：大气压读取接口
    /// </summary>
    public interface IAtmosReadable
    {
        /// <summary>
        /// 获取大气压值
        /// </summary>
        /// <returns></returns>
        iResponse<Pressure> GetAtmos();
    }
}
