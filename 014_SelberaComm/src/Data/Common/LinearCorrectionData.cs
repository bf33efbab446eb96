/*
 * One linearity point with its index, standard and measured values, and unit. Equals needs exact
 * values, while CompareByDigits needs values equal after rounding. Sorting uses the standard value
 * only, and double.CompareTo puts NaN standards first. The default constructor makes an empty
 * point: index -1, NaN values, unknown unit.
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
    /// One linearity point: the pressure the module measured against the standard's.
    /// </summary>
    [Serializable]
    public class LinearCorrectionData : IComparable<LinearCorrectionData>
    {
        public LinearCorrectionData()
            : this(-1, double.NaN, double.NaN, Unit.unknown)
        {
        }

        public LinearCorrectionData(int index, double standardValue, double measureValue, Unit unit)
        {
            Index = index;
            StandardValue = standardValue;
            MeasureValue = measureValue;
            Unit = unit;
        }

        public int Index { get; set; }
        public double MeasureValue { get; set; }
        public double StandardValue { get; set; }
        public Unit Unit { get; set; }

        /// <summary>
        /// Each read builds a new Pressure from the current value and Unit.
        /// </summary>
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
            // Math.Round rounds midpoints to even by default. With digits 3, measured values
            // 1.2344 and 1.2341 both become 1.234 and match. A null argument throws
            // NullReferenceException.
            return a.Index == b.Index && Equals(a.Unit, b.Unit)
                && Math.Round(a.MeasureValue, digits) == Math.Round(b.MeasureValue, digits)
                && Math.Round(a.StandardValue, digits) == Math.Round(b.StandardValue, digits);
        }

        /// <summary>
        /// Points sort by standard value; the resume steps sort both lists before comparing.
        /// </summary>
        public int CompareTo(LinearCorrectionData other) { return StandardValue.CompareTo(other.StandardValue); }

        public override bool Equals(object obj)
        {
            var o = obj as LinearCorrectionData;
            // double.Equals, unlike ==, treats NaN as equal to NaN, so two default-constructed
            // points are equal here.
            return o is object && Index == o.Index && StandardValue.Equals(o.StandardValue) && MeasureValue.Equals(o.MeasureValue) && Equals(Unit, o.Unit);
        }

        /// <summary>
        /// Points with the same index share a hash; Equals then compares the values and the unit.
        /// </summary>
        public override int GetHashCode() { return Index; }
        public static bool operator ==(LinearCorrectionData a, LinearCorrectionData b) { return a is null ? b is null : a.Equals(b); }
        public static bool operator !=(LinearCorrectionData a, LinearCorrectionData b) { return !(a == b); }
    }
}
