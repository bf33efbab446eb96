using System;

namespace Selbera.Domain
{
    /// <summary>
    /// 任意物理量：数值及其单位（单位不限定于某一物理量）
    /// </summary>
    [Serializable]
    public struct PhysicalQuantity : IPhysicalQuantity
    {
        public PhysicalQuantity(double value, Unit unit)
            : this()
        {
            Value = value;
            Unit = unit;
        }

        public double Value { get; set; }

        public Unit Unit { get; set; }

        /// <summary>
        /// 空
        /// </summary>
        public static PhysicalQuantity Empty
        {
            get { return new PhysicalQuantity(double.NaN, Unit.unknown); }
        }

        public bool IsEmpty()
        {
            return double.IsNaN(Value) || Unit.IsEmpty();
        }

        /// <summary>
        /// The value in the number format given, then the unit's symbol ("1.2500 mA").
        /// </summary>
        public string ToString(string format)
        {
            return Value.ToString(format, System.Globalization.CultureInfo.InvariantCulture) + " " + Unit.Symbol;
        }
    }
}
