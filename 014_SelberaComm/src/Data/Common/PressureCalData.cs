using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// One calibration point: which point, and the standard's and the device's pressure there.
    /// </summary>
    [Serializable]
    public class PressureCalData
    {
        /// <summary>
        /// No point read yet: NaN pressures in no unit.
        /// </summary>
        public PressureCalData()
            : this(PressureCalItem.Z, double.NaN, double.NaN, Unit.unknown)
        {
        }

        public PressureCalData(PressureCalItem calItem, double standardValue, double measureValue, Unit unit)
        {
            CalItem = calItem;
            StandardValue = standardValue;
            MeasureValue = measureValue;
            Unit = unit;
        }

        public PressureCalItem CalItem { get; set; }
        public double StandardValue { get; set; }
        public double MeasureValue { get; set; }
        public Unit Unit { get; set; }

        public Pressure Standard { get { return new Pressure(StandardValue, Unit); } }
        public Pressure Measure { get { return new Pressure(MeasureValue, Unit); } }
    }
}
