/*
 * Holds a voltage interval as a value type: lower and upper numbers in one unit, with containment,
 * span, equality, formatting and conversion. The constructor that takes two Voltage values brings
 * both ends into one unit. It converts the upper end into the lower end's unit when the units
 * differ, or produces empty fields when no conversion exists. Upper and Lower rebuild Voltage
 * values on each read, and comparison, equality and emptiness all go through them. ToUnit converts
 * both ends and feeds them back through that same constructor.
 */
using System;

using Selbera.Domain;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Electricity
{
    [Serializable]
    public struct VoltageRange : IPhysicalQuantityRange, IFormattable, IEquatable<VoltageRange>
    {
        private Double _upperValue;
        private Double _lowerValue;
        private Unit _unit;

        /// <summary>
        /// Stores the numbers and the unit as given, without checking the unit.
        /// </summary>
        public VoltageRange(Double down, Double up, Unit unit)
        {
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }

        public VoltageRange(Voltage down, Voltage up)
        {
            // When the units match, the values are copied directly, e.g. 1 V and 5 V give (1～5) V.
            if (down.Unit == up.Unit)
            {
                _lowerValue = down.Value;
                _upperValue = up.Value;
                _unit = up.Unit;
            }
            else
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit))
                {
                    // Only the upper end is converted, into down's unit, so a range from 500 mV to
                    // 2 V is stored in millivolts.
                    var tmp = up.ToUnit(down.Unit);
                    _lowerValue = down.Value;
                    _upperValue = tmp.Value;
                    _unit = tmp.Unit;
                }
                else
                {
                    // With no bridge between the two units, the range gets NaN ends and the
                    // unknown unit, the same fields that Empty uses.
                    _lowerValue = Double.NaN;
                    _upperValue = Double.NaN;
                    _unit = Unit.unknown;
                }
            }
        }
        #region IPhysicalQuantityRange Members

        public Double UpperValue
        {
            get { return _upperValue; }
            set { _upperValue = value; }
        }

        public Double LowerValue
        {
            get { return _lowerValue; }
            set { _lowerValue = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value;}
        }

        public Voltage Upper
        {
            get { return new Voltage(_upperValue, _unit);}
        }

        public Voltage Lower
        {
            get { return new Voltage(_lowerValue, _unit); }
        }

        public static VoltageRange Empty
        {
            get { return new VoltageRange(Double.NaN, Double.NaN, Unit.unknown); }
        }

        public static bool operator ==(VoltageRange r1, VoltageRange r2)
        {
            // Delegates to Voltage ==, so that operator's handling of empty ends governs this one
            // too.
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }

        public static bool operator !=(VoltageRange r1, VoltageRange r2)
        {
            return !(r1.Lower == r2.Lower) || !(r1.Upper == r2.Upper);
        }

        public bool Contains(VoltageRange r)
        {
            // Inclusive at both ends through Voltage <= and >=, e.g. (0～10) contains (2～10) and
            // the point 10.
            return Lower <= r.Lower && Upper >= r.Upper;
        }

        public bool Contains(Voltage p)
        {
            return Lower <= p && Upper >= p;
        }

        public Double GetSpan()
        {
            // Empty ranges, including (0～0), give 0; otherwise the result is the absolute
            // difference, e.g. lower -3 and upper 2 give 5.
            if (IsEmpty()) return 0D;
            return Math.Abs(Upper.Value - Lower.Value);
        }

        public Boolean IsDoubleRange()
        {
            // True only when the range strictly crosses zero, e.g. (-5～5); (0～5) gives false.
            return Upper.Value > 0D && Lower.Value < 0D;
        }

        public bool Equals(VoltageRange obj)
        {
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is VoltageRange)
            {
                VoltageRange other = (VoltageRange)obj;
                // Compares the ends with Voltage.Equals rather than with ==.
                return Lower.Equals(other.Lower) && Upper.Equals(other.Upper);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Equality converts units and allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }

        #endregion

        public bool IsEmpty()
        {
            // Besides empty ends, both ends at exactly 0 count as empty, so (0～0) formats as an
            // empty string and has span 0.
            return Lower.IsEmpty() || Upper.IsEmpty() || (_lowerValue == _upperValue && _lowerValue == 0D);
        }

        public static Boolean IsEmpty(VoltageRange range)
        {
            return range.IsEmpty();
        }

        public override string ToString()
        {
            if (IsEmpty()) return String.Empty;
            // The default overload lets String.Format render the raw doubles with the current
            // culture.
            return String.Format("({0}～{1}){2}", _lowerValue, _upperValue, _unit);
        }

        public string ToString(IFormatProvider provider)
        {
            if (IsEmpty()) return String.Empty;
            return String.Format("({0}～{1}){2}", _lowerValue.ToString(provider), _upperValue.ToString(provider), _unit);
        }

        public string ToString(string format)
        {
            if (IsEmpty()) return String.Empty;
            return String.Format("({0}～{1}){2}", _lowerValue.ToString(format), _upperValue.ToString(format), _unit);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            if (IsEmpty()) return String.Empty;
            return String.Format("({0}～{1}){2}", _lowerValue.ToString(format, provider), _upperValue.ToString(format, provider), _unit);
        }

        public VoltageRange ToUnit(Unit unit)
        {
            // A unit outside the voltage collection gives Empty; a known unit with no bridge from
            // the upper end's unit throws CalculateException.
            if (!VoltageUnitCollection.Units.Contains(unit)) return Empty;
            // An empty range comes back unchanged, in its old unit.
            if (IsEmpty()) return this;
            if (!UnitConverter.HasBridge(Upper.Unit, unit)) throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", Upper.Unit.ToString(), unit.ToString()));
            // Each end is converted by Voltage.ToUnit and rebuilt through the two-Voltage
            // constructor, which stores the values directly when the converted units match.
            return new VoltageRange(Lower.ToUnit(unit), Upper.ToUnit(unit));
        }

        public static VoltageRange ConvertTo(VoltageRange range, Unit unit)
        {
            return range.ToUnit(unit);
        }
    }
}
