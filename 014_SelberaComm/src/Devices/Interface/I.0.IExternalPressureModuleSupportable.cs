using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：外部标准压力模块支持接口
    /// </summary>
    public interface IExternalPressureModuleSupportable
    {
        /// <summary>
        /// 获取外部压力模块的连接状态
        /// </summary>
        /// <returns></returns>
        iResponse<OnOFFLineState> GetModuleConnectState_EPM();

        /// <summary>
        /// 判断连接模块是否在线
        /// </summary>
        /// <returns></returns>
        iResponse IsEPMOnLine();

        /// <summary>
        /// 获取模块压力值
        /// </summary>
        /// <returns></returns>
        iResponse<Pressure> GetPressure_EPM();

        /// <summary>
        /// 获取模块的压力单位
        /// </summary>
        /// <returns></returns>
        iResponse<Unit> GetPressureUnit_EPM();

        /// <summary>
        /// 设置模块的压力单位
        /// </summary>
        /// <param name="unit">压力单位</param>
        /// <returns></returns>
        iResponse SetPressureUnit_EPM(Unit unit);

        /// <summary>
        /// 获取模块的量程信息
        /// </summary>
        /// <returns></returns>
        iResponse<PressureRange> GetPressureRange_EPM();

        /// <summary>
        /// 获取模块的详细量程信息
        /// </summary>
        /// <returns></returns>
        iResponse<PressureRangeDetailedInfo> GetPressureRangeDetailedInfo_EPM();

        /// <summary>
        /// 置零
        /// </summary>
        /// <returns></returns>
        iResponse PressureZero_EPM();
    }
}
