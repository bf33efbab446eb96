/*
 * One row of a DPS100 mV or resistance table. Equality covers its index and all five values, while
 * the hash comes from the index alone, so equal rows always hash alike.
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
    /// One row of a DPS100 multi-temperature table (mV or resistance): its index and five values.
    /// </summary>
    [Serializable]
    public class DPS100CalValues : IEquatable<DPS100CalValues>
    {
        public DPS100CalValues(int index, double point1Value, double point2Value, double point3Value, double point4Value, double point5Value)
        {
            Index = index;
            Point1Value = point1Value;
            Point2Value = point2Value;
            Point3Value = point3Value;
            Point4Value = point4Value;
            Point5Value = point5Value;
        }

        public int Index { get; set; }
        public double Point1Value { get; set; }
        public double Point2Value { get; set; }
        public double Point3Value { get; set; }
        public double Point4Value { get; set; }
        public double Point5Value { get; set; }

        public bool IsEmpty()
        {
            // A negative index or a NaN first value marks an empty row; the other four values are
            // not checked.
            return Index < 0 || double.IsNaN(Point1Value);
        }

        public bool Equals(DPS100CalValues other)
        {
            // The values compare with ==, so a row holding NaN is not equal to any row under this
            // method, itself included.
            return other is object && Index == other.Index && Point1Value == other.Point1Value && Point2Value == other.Point2Value
                && Point3Value == other.Point3Value && Point4Value == other.Point4Value && Point5Value == other.Point5Value;
        }

        public override bool Equals(object obj) { return Equals(obj as DPS100CalValues); }
        /// <summary>
        /// Rows (2, 1.0, ...) and (2, 5.0, ...) both hash to 2; Equals then tells them apart.
        /// </summary>
        public override int GetHashCode() { return Index; }
        public static bool operator ==(DPS100CalValues a, DPS100CalValues b) { return a is null ? b is null : a.Equals(b); }
        public static bool operator !=(DPS100CalValues a, DPS100CalValues b) { return !(a == b); }
    }
}
