/*
 * Holds a carbon dioxide interval as a lower and an upper number that share one unit, and offers
 * containment, span, equality, formatting and unit conversion. Upper and Lower rebuild
 * CarbonDioxide values from the stored numbers on every read. Most other members go through them,
 * so the empty checks and the throwing comparisons of CarbonDioxide apply here. A range counts as
 * empty when either end is empty or when both ends are zero. ToUnit returns a new range in another
 * unit, converting each end through UnitConverter.
 */
using System;

using Selbera.Domain;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain.Concentration
{
    [Serializable]
    public class CarbonDioxideRange : IPhysicalQuantityRange, IFormattable, IEquatable<CarbonDioxideRange>
    {
        private Double _upperValue;
        private Double _lowerValue;
        private Unit _unit;

        /// <summary>
        /// The unit is stored as given without validation; an unknown unit only shows up as an
        /// empty end when Upper or Lower builds a CarbonDioxide from it.
        /// </summary>
        public CarbonDioxideRange(Double down, Double up, [UnitType(typeof(CarbonDioxideUnit))] Unit unit)
        {
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }

        /// <summary>
        /// Only up's unit is kept, and down's value is taken as it is, with no conversion between
        /// the two units.
        /// </summary>
        public CarbonDioxideRange(CarbonDioxide down, CarbonDioxide up)
        {
            _lowerValue = down.Value;
            _upperValue = up.Value;
            _unit = up.Unit;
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

        [UnitType(typeof(CarbonDioxideUnit))]
        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// Built fresh on each read, so _unit goes through CarbonDioxide's unit check every time.
        /// </summary>
        public CarbonDioxide Upper
        {
            get { return new CarbonDioxide(_upperValue, _unit); }
        }

        public CarbonDioxide Lower
        {
            get { return new CarbonDioxide(_lowerValue, _unit); }
        }

        public static CarbonDioxideRange Empty
        {
            get { return new CarbonDioxideRange(Double.NaN, Double.NaN, Unit.unknown); }
        }

        /// <summary>
        /// Both ends go through CarbonDioxide ==, so an empty end on either range throws
        /// CalculateException instead of returning false.
        /// </summary>
        public static bool operator ==(CarbonDioxideRange r1, CarbonDioxideRange r2)
        {
            return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
        }

        public static bool operator !=(CarbonDioxideRange r1, CarbonDioxideRange r2)
        {
            // Written out rather than as !(r1 == r2), with the same result and the same throwing
            // on empty ends.
            return !(r1.Lower == r2.Lower) || !(r1.Upper == r2.Upper);
        }

        public bool Contains(CarbonDioxideRange r)
        {
            // Inclusive at both ends, e.g. (0～5) contains (0～5) and (1～4) but not (1～6); the ends
            // are compared as raw values, without converting units.
            return Lower <= r.Lower && Upper >= r.Upper;
        }

        public bool Contains(CarbonDioxide p)
        {
            return Lower <= p && Upper >= p;
        }

        public Double GetSpan()
        {
            // Empty ranges, including the zero-to-zero range, have span 0; otherwise the order of
            // the ends does not matter, e.g. lower 3 and upper -2 give 5.
            if (IsEmpty()) return 0D;
            return Math.Abs(Upper.Value - Lower.Value);
        }

        public Boolean IsDoubleRange()
        {
            // True only when the range strictly straddles zero, e.g. (-1～2); a range that touches
            // zero, such as (0～2), gives false.
            return Upper.Value > 0D && Lower.Value < 0D;
        }

        public bool Equals(CarbonDioxideRange obj)
        {
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is CarbonDioxideRange)
            {
                CarbonDioxideRange other = (CarbonDioxideRange)obj;
                // Uses CarbonDioxide.Equals on each end, so an empty end makes the ranges unequal
                // instead of throwing.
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
            // Both ends at exactly 0 also count as empty, so ToString, GetSpan and ToUnit treat
            // (0～0) like Empty.
            return Lower.IsEmpty() || Upper.IsEmpty() || (_lowerValue == _upperValue && _lowerValue == 0D);
        }

        public static Boolean IsEmpty(CarbonDioxideRange range)
        {
            return range.IsEmpty();
        }

        public override string ToString()
        {
            // An empty range formats as an empty string rather than as NaN values.
            if (IsEmpty()) return String.Empty;
            return String.Format("({0}～{1}){2}", (_lowerValue == Double.NaN ? "?" : _lowerValue.ToString()), (_upperValue == Double.NaN ? "?" : _upperValue.ToString()), _unit);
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

        public CarbonDioxideRange ToUnit(Unit unit)
        {
            // A unit outside the carbon dioxide collection yields Empty, not an exception; only a
            // known unit with no conversion bridge from the current unit throws.
            if (!CarbonDioxideUnitCollection.Units.Contains(unit)) return Empty;
            // An empty range comes back unchanged, in its old unit, before any bridge check.
            if (IsEmpty()) return this;
            if (!UnitConverter.HasBridge(Upper.Unit, unit)) throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", Upper.Unit.ToString(), unit.ToString()));
            // Lower and Upper are both rebuilt from _unit, so each end is converted from the
            // range's own unit.
            return new CarbonDioxideRange(UnitConverter.Transfer(Lower.Value, Lower.Unit, unit), UnitConverter.Transfer(Upper.Value, Upper.Unit, unit), unit);
        }

        public static CarbonDioxideRange ConvertTo(CarbonDioxideRange range, Unit unit)
        {
            return range.ToUnit(unit);
        }
    }
}
