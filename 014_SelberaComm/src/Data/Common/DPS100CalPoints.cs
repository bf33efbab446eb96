/*
 * Holds up to five DPS100 calibration pressures with their unit and a Count. Empty fills the
 * points with NaN in an unknown unit. IsEmpty looks only at the first point and the unit. Equality
 * compares the five points and the unit, but not Count.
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
    /// The DPS100 multi-temperature calibration points: up to five pressures in one unit. Two
    /// sets are equal when every value is.
    /// </summary>
    [Serializable]
    public class DPS100CalPoints : IEquatable<DPS100CalPoints>
    {
        public DPS100CalPoints(double point1Value, double point2Value, double point3Value, double point4Value, double point5Value, Unit unit, double count)
        {
            Point1Value = point1Value;
            Point2Value = point2Value;
            Point3Value = point3Value;
            Point4Value = point4Value;
            Point5Value = point5Value;
            Unit = unit;
            Count = count;
        }

        /// <summary>
        /// Each read builds a new instance, so changing one Empty value never affects another.
        /// </summary>
        public static DPS100CalPoints Empty
        {
            get { return new DPS100CalPoints(double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, Unit.unknown, 0); }
        }

        public double Point1Value { get; set; }
        public double Point2Value { get; set; }
        public double Point3Value { get; set; }
        public double Point4Value { get; set; }
        public double Point5Value { get; set; }
        public Unit Unit { get; set; }
        public double Count { get; set; }

        public bool IsEmpty()
        {
            // The null test comes first, so Unit.IsEmpty is never called on null; NaN in points 2
            // to 5 does not make the set empty.
            return double.IsNaN(Point1Value) || Unit == null || Unit.IsEmpty();
        }

        public bool Equals(DPS100CalPoints other)
        {
            // NaN never equals NaN under ==, so two sets holding a NaN point, such as two Empty
            // values, compare unequal. object.Equals on the units also handles a null unit.
            return other is object && Point1Value == other.Point1Value && Point2Value == other.Point2Value && Point3Value == other.Point3Value
                && Point4Value == other.Point4Value && Point5Value == other.Point5Value && Equals(Unit, other.Unit);
        }

        public override bool Equals(object obj) { return Equals(obj as DPS100CalPoints); }
        /// <summary>
        /// Hashing by the first point stays consistent with Equals, since equal sets share that
        /// value.
        /// </summary>
        public override int GetHashCode() { return Point1Value.GetHashCode(); }
        /// <summary>
        /// `is null` does not call this operator, so the null test cannot recurse.
        /// </summary>
        public static bool operator ==(DPS100CalPoints a, DPS100CalPoints b) { return a is null ? b is null : a.Equals(b); }
        public static bool operator !=(DPS100CalPoints a, DPS100CalPoints b) { return !(a == b); }
    }
}
