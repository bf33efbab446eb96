using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Electricity;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力校准数据恢复接口 方法2：AD校准+分档量程校准+多点修正测温修正
    /// </summary>
    public interface IPressureCalDataResumable_AD_RS_MT
    {
        /// <summary>
        /// AD校准
        /// </summary>
        /// <returns></returns>
        iResponse AD_ResumeAD(Comm.Data.Common.ADData data);

        /// <summary>
        /// 分档量程校准
        /// </summary>
        /// <returns></returns>
        iResponse RS_ResumeRangeSettingData(RangeSettingData rsData);

        /// <summary>
        /// 多点修正测温修正
        /// </summary>
        /// <returns></returns>
        iResponse MT_ResumeMultiTemperatureCalData(int pPow, int tPow, string[] coeArray);

        /// <summary>
        /// 写入所有压力校准数据
        /// </summary>
        /// <param name="allData"></param>
        /// <returns></returns>
        iResponse ResumeAllPressureCalData_AD_RS_MT(AllPressureCalData_AD_RS_MT allData);

        /// <summary>
        /// 获取所有压力校准数据
        /// </summary>
        /// <returns></returns>
        iResponse<AllPressureCalData_AD_RS_MT> GetAllPressureCalData_AD_RS_MT();
    }
}
