/*
 * Holds the AD data, the range setting, and the linearity and temperature compensation lists of
 * one module, with an integer Reference kept as given. Nothing is checked or copied: null
 * arguments and the caller's list instances are stored as they are.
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
    /// All calibration data of a module calibrated by AD, range setting, linearity correction and
    /// temperature compensation.
    /// </summary>
    [Serializable]
    public class AllPressureCalData_AD_RS_LC_TC
    {
        public AllPressureCalData_AD_RS_LC_TC(ADData ad, RangeSettingData rangeSetting, List<LinearCorrectionData> linearCorrectionDataList, List<TemperatureCompensationData> temperatureCompensationDataList, int reference)
        {
            AD = ad;
            RangeSetting = rangeSetting;
            LinearCorrectionDataList = linearCorrectionDataList;
            TemperatureCompensationDataList = temperatureCompensationDataList;
            Reference = reference;
        }

        public ADData AD { get; set; }
        public RangeSettingData RangeSetting { get; set; }
        /// <summary>
        /// The items are LinearCorrectionData, whose CompareTo orders them by standard value, so
        /// List.Sort puts this list in rising standard order.
        /// </summary>
        public List<LinearCorrectionData> LinearCorrectionDataList { get; set; }
        public List<TemperatureCompensationData> TemperatureCompensationDataList { get; set; }
        public int Reference { get; set; }
    }
}
