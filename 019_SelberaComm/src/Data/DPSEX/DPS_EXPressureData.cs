using System;
using Selbera.Domain;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// A pressure the module measured, as a value and its unit.
    /// </summary>
    [Serializable]
    public class DPS_EXPressureData
    {
        public DPS_EXPressureData(double measureValue, Unit unit)
        {
            MeasureValue = measureValue;
            Unit = unit;
        }

        public double MeasureValue { get; set; }
        public Unit Unit { get; set; }
    }
}
