using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A reading as the device gives it: a number and its unit's text ("kPa", "mA", "SW").
    /// </summary>
    [Serializable]
    public struct ValueAndUnit
    {
        public ValueAndUnit(double value, string unit)
        {
            Value = value;
            Unit = unit;
        }

        public static ValueAndUnit Empty
        {
            get { return new ValueAndUnit(double.NaN, string.Empty); }
        }

        public double Value { get; set; }

        public string Unit { get; set; }

        public override string ToString()
        {
            return Value + " " + Unit;
        }
    }
}
