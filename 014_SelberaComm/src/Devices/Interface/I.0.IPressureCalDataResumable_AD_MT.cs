/*
 * Restores calibration for the AD plus multipoint method: the AD times, the calibration points
 * with their two value lists, or everything in one call. The getter reads it all back.
 */
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：压力校准数据恢复接口 方法2：AD校准+多点修正
    /// </summary>
    public interface IPressureCalDataResumable_AD_MT
    {
        iResponse AD_ResumeAD(ADTimes times); // AD校准

        iResponse MT_ResumeAllCalData(DPS100CalPoints caldata, List<DPS100CalValues> mVdataList, List<DPS100CalValues> rdataList);

        iResponse ResumeAllPressureCalData_AD_MT(AllPressureCalData_AD_MT allData);

        iResponse<AllPressureCalData_AD_MT> GetAllPressureCalData_AD_MT();
    }
}
