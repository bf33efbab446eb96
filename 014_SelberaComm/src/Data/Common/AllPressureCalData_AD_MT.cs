/*
 * Holds the AD data, the DPS100 calibration points, and the mV and resistance tables of one
 * module. The constructor keeps the references it is given, so the lists stay shared with the
 * caller.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// All calibration data of a module calibrated by AD plus multi-temperature points (DPS100).
    /// </summary>
    [Serializable]
    public class AllPressureCalData_AD_MT
    {
        public AllPressureCalData_AD_MT(ADData ad, DPS100CalPoints calData, List<DPS100CalValues> mVDataList, List<DPS100CalValues> rDataList)
        {
            AD = ad;
            CalData = calData;
            // this. is needed because the parameter has the same name as the property; without it,
            // the parameter would be assigned to itself.
            this.mVDataList = mVDataList;
            RDataList = rDataList;
        }

        public ADData AD { get; set; }
        public DPS100CalPoints CalData { get; set; }
        public List<DPS100CalValues> mVDataList { get; set; }
        public List<DPS100CalValues> RDataList { get; set; }
    }
}
