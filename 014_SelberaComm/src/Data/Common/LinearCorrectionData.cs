using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// One linearity point: the pressure the module measured against the standard's.
    /// </summary>
    [Serializable]
    public class LinearCorrectionData
    {
        public LinearCorrectionData()
            : this(-1, double.NaN, double.NaN, Unit.unknown)
        {
        }

        public LinearCorrectionData(int index, double measureValue, double standardValue, Unit unit)
        {
            Index = index;
            MeasureValue = measureValue;
            StandardValue = standardValue;
            Unit = unit;
        }

        public int Index { get; set; }
        public double MeasureValue { get; set; }
        public double StandardValue { get; set; }
        public Unit Unit { get; set; }

        public Pressure Measure { get { return new Pressure(MeasureValue, Unit); } }
        public Pressure Standard { get { return new Pressure(StandardValue, Unit); } }

        public bool IsEmpty()
        {
            return Index < 0 || double.IsNaN(MeasureValue) || double.IsNaN(StandardValue);
        }

        /// <summary>
        /// Same point when index and unit match and both values agree to the given decimals.
        /// </summary>
        public static bool CompareByDigits(LinearCorrectionData a, LinearCorrectionData b, int digits)
        {
            return a.Index == b.Index && Equals(a.Unit, b.Unit)
                && Math.Round(a.MeasureValue, digits) == Math.Round(b.MeasureValue, digits)
                && Math.Round(a.StandardValue, digits) == Math.Round(b.StandardValue, digits);
        }
    }
}
