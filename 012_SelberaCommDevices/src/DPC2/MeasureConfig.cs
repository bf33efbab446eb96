/*
 * Holds, in one serializable value, the range set for each measurement kind: thermocouple and RTD
 * temperature, electricity, ACM, pressure channels A, B, differential and atmospheric, and ambient
 * temperature.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPC2
{
    [Serializable]
    public struct MeasureConfig
    {
        public TemperatureRange   TemperatureRangeTC;
        public TemperatureRange   TemperatureRangeRTD;
        public PhysicalQuantityRange  ElectricityRange;
        public PhysicalQuantityRange  ACMRange;
        public PressureRange      PressureRangeA;
        public PressureRange      PressureRangeB;
        public PressureRange      PressureRangeDiff;
        public PressureRange      PressureRangeAtm;
        public TemperatureRange   TemperatureRangeAtm;
    }
}
