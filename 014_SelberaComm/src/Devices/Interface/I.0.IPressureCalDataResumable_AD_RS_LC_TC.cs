/*
 * Restores each stage of method 3 calibration separately: AD, range setting, linear correction,
 * and temperature compensation with an integer reference passed alongside. It can also write all
 * of it in one call. The getter returns the full set, in the shape that the all-in-one method
 * accepts.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Electricity;
using System.Collections.Generic;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力校准数据恢复接口 方法3：AD校准+分档量程校准+线性度修正+温度补偿
    /// </summary>
    public interface IPressureCalDataResumable_AD_RS_LC_TC
    {
        iResponse AD_ResumeAD(Comm.Data.Common.ADData data); // AD校准

        iResponse RS_ResumeRangeSettingData(RangeSettingData rsData); // 分档量程校准

        iResponse LC_ResumeLinearCorrectionData(List<LinearCorrectionData> lcDataList); // 线性度修正

        iResponse TC_ResumeTemperatureCompensationData(List<TemperatureCompensationData> tcDataList, int reference); // 温度补偿

        iResponse ResumeAllPressureCalData_AD_RS_LC_TC(AllPressureCalData_AD_RS_LC_TC allData);

        iResponse<AllPressureCalData_AD_RS_LC_TC> GetAllPressureCalData_AD_RS_LC_TC();
    }
}
