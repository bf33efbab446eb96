/*
 * Holds one temperature-compensation point: an index, a temperature, and upper, lower and middle
 * pressure values in a single unit. Upper, Lower and Middle build a new Pressure from the raw
 * number and Unit on each read. Points sort by Index and are equal only when every field matches.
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
    /// One temperature-compensation point: at Temperature, the upper, lower and middle pressures.
    /// </summary>
    [Serializable]
    public class TemperatureCompensationData : IComparable<TemperatureCompensationData>
    {
        /// <summary>
        /// Temperature comes second here but last in the three-field constructor.
        /// </summary>
        public TemperatureCompensationData(int index, double temperature, double upperValue, double lowerValue, double middleValue, Unit unit)
        {
            Index = index;
            Temperature = temperature;
            UpperValue = upperValue;
            LowerValue = lowerValue;
            MiddleValue = middleValue;
            Unit = unit;
        }

        /// <summary>
        /// A point read in the three-field layout, which has no middle pressure.
        /// </summary>
        public TemperatureCompensationData(int index, double upperValue, double lowerValue, double temperature, Unit unit)
            : this(index, temperature, upperValue, lowerValue, double.NaN, unit)
        {
        }

        public int Index { get; set; }
        public double Temperature { get; set; }
        public double UpperValue { get; set; }
        public double LowerValue { get; set; }
        public double MiddleValue { get; set; }
        public Unit Unit { get; set; }

        public Pressure Upper { get { return new Pressure(UpperValue, Unit); } }
        public Pressure Lower { get { return new Pressure(LowerValue, Unit); } }
        public Pressure Middle { get { return new Pressure(MiddleValue, Unit); } }

        public bool IsEmpty()
        {
            // MiddleValue is not checked, so a three-field point with a NaN middle (index 0, 25
            // degrees, upper 100, lower 0) is not empty.
            return Index < 0 || double.IsNaN(Temperature) || double.IsNaN(UpperValue) || double.IsNaN(LowerValue);
        }

        /// <summary>
        /// Points sort by index; the resume steps sort both lists before comparing.
        /// </summary>
        public int CompareTo(TemperatureCompensationData other) { return Index.CompareTo(other.Index); }

        public override bool Equals(object obj)
        {
            var o = obj as TemperatureCompensationData;
            // double.Equals treats NaN as equal to NaN, so two three-field points with NaN middles
            // still compare equal.
            return o is object && Index == o.Index && Temperature.Equals(o.Temperature) && UpperValue.Equals(o.UpperValue)
                && LowerValue.Equals(o.LowerValue) && MiddleValue.Equals(o.MiddleValue) && Equals(Unit, o.Unit);
        }

        /// <summary>
        /// Hashing by Index alone agrees with Equals, since equal points share their index.
        /// </summary>
        public override int GetHashCode() { return Index; }
        public static bool operator ==(TemperatureCompensationData a, TemperatureCompensationData b) { return a is null ? b is null : a.Equals(b); }
        public static bool operator !=(TemperatureCompensationData a, TemperatureCompensationData b) { return !(a == b); }
    }
}
