using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// All calibration data of a module calibrated by AD, range setting and a multi-temperature
    /// polynomial (pressure and temperature powers and the coefficients).
    /// </summary>
    [Serializable]
    public class AllPressureCalData_AD_RS_MT
    {
        public AllPressureCalData_AD_RS_MT(ADData ad, RangeSettingData rangeSetting, int pressurePow, int temperaturePow, string[] coeArray)
        {
            AD = ad;
            RangeSetting = rangeSetting;
            PressurePow = pressurePow;
            TemperaturePow = temperaturePow;
            CoeArray = coeArray;
        }

        public ADData AD { get; set; }
        public RangeSettingData RangeSetting { get; set; }
        public int PressurePow { get; set; }
        public int TemperaturePow { get; set; }
        public string[] CoeArray { get; set; }
    }
}
