/*
 * A lower and upper bound sharing one unit, with NaN bounds or an empty unit marking it as empty.
 */
using System;

namespace Selbera.Domain
{
    /// <summary>
    /// 任意物理量的范围：下限、上限及其单位
    /// </summary>
    [Serializable]
    public struct PhysicalQuantityRange : IPhysicalQuantityRange
    {
        public PhysicalQuantityRange(double lowerValue, double upperValue, Unit unit)
            : this()
        {
            LowerValue = lowerValue;
            UpperValue = upperValue;
            Unit = unit;
        }

        public double UpperValue { get; set; }

        public double LowerValue { get; set; }

        public Unit Unit { get; set; }

        /// <summary>
        /// 空
        /// </summary>
        public static PhysicalQuantityRange Empty
        {
            get { return new PhysicalQuantityRange(double.NaN, double.NaN, Unit.unknown); }
        }

        public bool IsEmpty()
        {
            // Empty as soon as either bound is NaN, as in Empty itself, or the unit has no display
            // name.
            return double.IsNaN(LowerValue) || double.IsNaN(UpperValue) || Unit.IsEmpty();
        }

        public double GetSpan()
        {
            // The absolute value makes reversed bounds give the same span: 10 and -5 give 15 in
            // either order.
            return Math.Abs(UpperValue - LowerValue);
        }

        public bool IsDoubleRange()
        {
            // Both bounds must lie strictly across zero: -1..1 is true, 0..10 is false.
            return LowerValue < 0 && UpperValue > 0;
        }
    }
}
