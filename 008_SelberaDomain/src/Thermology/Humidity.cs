/*
 * Holds a humidity reading as a double and a Unit. The constructor checks the unit against
 * HumidityUnitCollection and replaces any unit outside it with Unit.unknown. Ordering, equality
 * and arithmetic all work on the raw values without any unit conversion, and each throws
 * CalculateException when either side is empty (a NaN value or an empty unit). CompareTo is built
 * on < and >, while Equals screens out empty values first so that it returns false instead of
 * throwing.
 */
using System;
using Selbera.Exceptions.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Domain.Thermology
{
	/// <summary>
	/// Summary description for Humidity.
	/// </summary>
    [Serializable]
    public struct Humidity : IPhysicalQuantity, IComparable, IFormattable, IComparable<Humidity>, IEquatable<Humidity>
    {
        private double _value;
        private Unit _unit;

        /// <summary>
        /// Sets the unit to HumidityUnit.RH by default; Empty, +, - and Abs also give their results
        /// in this unit.
        /// </summary>
        public Humidity(double value)
            : this(value, HumidityUnit.RH)
        {
            
        }

        /// <summary>
        /// Only the unit is validated here; a NaN value is stored as given and makes the result
        /// empty.
        /// </summary>
        public Humidity(double value,[UnitType(typeof(HumidityUnit))]Unit unit)
		{
            this._value = value;

            //unit判定
            if (HumidityUnitCollection.Units.Contains(unit))
                this._unit = unit;
            else
                this._unit = Unit.unknown;
		}

        #region Properties

        public double Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        public Unit Unit
        {
            get { return this._unit; }
            set { this._unit = value; }
        }

        /// <summary>
        /// 空の湿度オブジェクトを生成する。
        /// </summary>
        public static Humidity Empty
        {
            // NaN value with the default RH unit, so IsEmpty reports it through the NaN check.
            get { return new Humidity(Double.NaN); }
        }

        #endregion

        #region Operators

        #region Overrides of ValueTypeOperators by Selbera.Domain
        /// <summary>
        /// Compares if thisValue is less than other. 
        /// </summary>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator <(Humidity left, Humidity right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            // Units are neither compared nor converted, so 40 in one humidity unit counts as less
            // than 50 in any other unit.
            return left.Value < right.Value;
        }
        /// <summary>
        ///  Compares if thisValue is less or same than other. 
        /// </summary>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator <=(Humidity left, Humidity right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            return left.Value <= right.Value;
        }

        /// <summary>
        /// Same or Not
        /// </summary>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator ==(Humidity left, Humidity right)
        {
            // Unlike TimeU, == throws for an empty operand instead of returning false, so
            // CompareTo with Empty throws too. The 1E-6 tolerance is absolute: 50.0000005
            // equals 50.
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            return Math.Abs(left._value - right.Value) < 1E-6;
        }
        /// <summary>
        /// Same or Not
        /// </summary>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator !=(Humidity left, Humidity right)
        {
            // Negates ==, so it throws for an empty operand just as == does.
            return !(left == right);
        }
        /// <summary>
        ///  Compares if thisValue is greater than other. 
        /// </summary>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator >(Humidity left, Humidity right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            return left.Value > right.Value;
        }
        /// <summary>
        /// Compares if thisValue is greater or same than other. 
        /// </summary>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static bool operator >=(Humidity left, Humidity right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            return left.Value >= right.Value;
        }

        //演算

        /// <summary>
        /// 減算
        /// </summary>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static Humidity operator -(Humidity left,Humidity right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            // The result always takes the default RH unit, whatever units the operands had: 60
            // minus 45 gives 15 in RH.
            return new Humidity(left.Value - right.Value);
        }

        /// <summary>
        /// 加算
        /// </summary>
        /// <exception cref="CalculateException">left、rightが空データの時発生</exception>
        public static Humidity operator +(Humidity left, Humidity right)
        {
            if (left.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty()) throw new CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            // Adds the values directly with no unit conversion, and the sum is given in the
            // default RH unit.
            return new Humidity(left.Value + right.Value);
        }

        //Math
        public static Humidity Abs(Humidity value)
        {
            // Drops the argument's unit and returns RH. An empty argument gives NaN, which stays
            // empty rather than throwing.
            return new Humidity(Math.Abs(value.Value));
        }
        #endregion
        

        #endregion

        #region IComparable Members

        /// <summary>
        /// Any argument that is not a Humidity, null included, returns -1. A Humidity argument goes
        /// through &lt; and &gt;, which throw when either side is empty.
        /// </summary>
        public int CompareTo(object value)
        {
            if (value is Humidity)
            {
                Humidity temp = (Humidity)value;
                if (this < temp) return -1;
                else if (this > temp) return 1;
                else return 0;
            }
            else
            {
                return -1;
            }
        }

        public int CompareTo(Humidity value)
        {
            // Exact < and > decide the order, so values that == treats as equal can still return
            // -1 or 1: 50 against 50.0000005 gives -1.
            if (this < value) return -1;
            else if (this > value) return 1;
            else return 0;
        }

        #endregion

        #region IEquatable<Humidity>メンバ

        public bool Equals(Humidity obj)
        {
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is Humidity)
            {
                Humidity temp = (Humidity)obj;
                // Checked first so that the throwing == is never reached with an empty value; as a
                // result Empty.Equals(Empty) is false.
                if (temp.IsEmpty() || this.IsEmpty()) return false;
                return temp == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Equality allows a tolerance, so only a constant hash agrees with it.
            return 0;
        }

        #endregion
        

        #region  IPhysicalQuantity Members
        /// <summary>
        /// 空オブジェクトと判定するときに使う。
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Empty when the value is NaN or the unit reports IsEmpty, so a real number with an
            // empty unit is also empty.
            return (Double.IsNaN(this.Value) || this.Unit.IsEmpty());
        }
        /// <summary>
        /// Humidity.Empty[空オブジェクト]の判定。
        /// </summary>
        /// <returns></returns>
        public static bool IsEmpty(Humidity value)
        {
            return value.IsEmpty();
        }
        #endregion
        

        public override string ToString()
        {
            // Joins the value and the unit with one space, formatting the value in the current
            // culture. An empty value prints rather than throws, which the exception messages in
            // the operators depend on.
            return this._value.ToString() + " " + this._unit.ToString();
        }

        public string ToString(IFormatProvider provider)
        {
            return this._value.ToString(provider) + " " + this._unit.ToString();
        }

        public string ToString(string format)
        {
            return this._value.ToString(format) + " " + this._unit.ToString();
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return this._value.ToString(format,provider) + " " + this._unit.ToString();
        }
    }
}
