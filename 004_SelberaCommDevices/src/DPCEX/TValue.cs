using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// Double<BR></BR>
    /// Represents an double precision floating-point number with resolution
    /// </summary>
    [Serializable]
    public struct TValue : IComparable, IConvertible
    {
        /// <summary>
        /// Serves both as the upper clamp for Decimals and as the marker for an undefined
        /// resolution. A value explicitly given 15 decimals is therefore also treated as unrounded.
        /// </summary>
        private const int UNDEFINEDDECIMALS = 15;
        private double _value;
        private int _decimals;

        /// <summary>
        /// Use this property instead of RawNumber, get be Rounded value in Decimals
        /// </summary>
        public double Value
        {
            get
            {
                return ToDouble();
            }
            // Setting Value resets the resolution to undefined and discards the earlier Decimals,
            // so reading Value back returns the raw number.
            set
            {
                _value = value;
                this.Decimals = TValue.UNDEFINEDDECIMALS;
            }
        }

        /// <summary>
        /// Value Rounds by Decimals
        /// </summary>
        public int Decimals
        {
            get
            {
                return this._decimals;
            }
            set
            {
                // Out-of-range input is clamped, not rejected: -2 becomes 0, and 20 becomes 15,
                // which means undefined.
                if (value < 0)
                    this._decimals = 0;
                else if (value > TValue.UNDEFINEDDECIMALS)
                    this._decimals = TValue.UNDEFINEDDECIMALS;
                else
                    this._decimals = value;
            }
        }

        /// <summary>
        /// Is Undefined Decimals
        /// </summary>
        [XmlAttribute()]
        public bool UndefinedResolution
        {
            get { return Decimals == UNDEFINEDDECIMALS; }            
        }


        /// <summary>
        /// Direct double value
        /// </summary>
        [XmlIgnore()]
        public double RawNumber
        {
            get { return this._value; }
        }

        /// <summary>
        /// True for NaN and for either infinity. Such values skip rounding and short-circuit the
        /// arithmetic operators.
        /// </summary>
        public bool IsIllegalValue
        {
            get
            {
                if (!(Double.IsNaN(_value)))
                {
                    return (Double.IsInfinity(_value));
                }
                return true;
            }
        }

        public bool IsNaN
        {
            get
            {
                return Double.IsNaN(this._value);
            }
        }

        public bool IsInfinity
        {
            get
            {
                return Double.IsInfinity(_value);
            }
        }

        /// <summary>
        /// Undefined NaN
        /// </summary>
        public static readonly TValue Undefined = new TValue(Double.NaN);


        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Float value</param>
        public TValue(double value)
            : this(value, UNDEFINEDDECIMALS)  { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Float Value</param>
        /// <param name="decimals">Decimals</param>
        public TValue(double value, int decimals)
        {
            this._value = value;
            this._decimals = decimals < 0 ? 0 : decimals > TValue.UNDEFINEDDECIMALS ? TValue.UNDEFINEDDECIMALS : decimals;
        }

        public TValue(string value)
        {
            // Both fields are assigned before this is passed by ref, as a struct constructor
            // requires; Parse then overwrites them.
            this._value = 0.0;
            this._decimals = TValue.UNDEFINEDDECIMALS;
            TValue.Parse(ref this, value);
        }

        public TValue(string value,string resolution)
        {
            this._value = 0.0;
            this._decimals = TValue.UNDEFINEDDECIMALS;
            TValue.Parse(ref this, value);
            // Takes the decimals from the second string, not from the value text: ("3.14159",
            // "0.01") keeps raw 3.14159 but reads as 3.14.
            this.Decimals = TValue.Parse(resolution).Decimals;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Show String
        /// </summary>
        /// <returns></returns>
        override public string ToString()
        {
            return this.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Formats one step of the resolution, 10^-Decimals, with Decimals zeros after the current
        /// culture's separator: 3 decimals give "0.001", and an undefined resolution gives "".
        /// </summary>
        public string ToPrecisionString()
        {
            if (this.UndefinedResolution)
            {
                return "";
            }
            else
            {
                string t = "";
                if (Decimals > 0)
                {
                    t = new string('0', this.Decimals);                    
                }
                return (1.0 / Math.Pow(10.0, (double)this.Decimals)).ToString("0."+t,CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Precision Value
        /// </summary>
        /// <returns>ex 100.000f -> 0.001</returns>
        public double ToPrecision()
        {
            if (this.UndefinedResolution)
            {
                return 0.0;
            }
            else
                return (1.0 / Math.Pow(10.0, (double)this.Decimals));
            
        }

        /// <summary>
        /// Revised Value
        /// </summary>
        /// <returns></returns>
        public double ToDouble()
        {
            if (this.UndefinedResolution)
            {
                return _value;
            }
            else if (this.IsIllegalValue)
            {
                return _value;
            }
            else
            {
                // Scales, rounds to a whole number and scales back: 3.14159 with 2 decimals
                // becomes 314.159, rounds to 314, and returns 3.14. Math.Round uses its default
                // midpoint rule here, sending exact halves to the even neighbour.
                double div = Math.Pow(10.0, (double)this.Decimals);
                long cal = (long)Math.Round((double)(_value * div), 0);

                return (double)(cal / div);

            }
        }

        public float ToFloat()
        {
            return (float)(this.ToDouble());
        }

        public Int32 ToInt32()
        {
            // Convert.ToInt32 works on the already rounded double, rounds halves to even, and
            // throws OverflowException outside the Int32 range.
            return (Convert.ToInt32((double)this)); 
        }


        #region IComparable Member

        /// <summary>
        /// Null sorts below every value (the method returns 1), and a non-TValue argument throws
        /// ArgumentException. Rounded values are compared, so 1.004 and 1.0, both with 2 decimals,
        /// are equal. NaN follows Double.CompareTo: it equals NaN and sorts below every number.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            if (!(obj is TValue))
            {
                throw new ArgumentException();
            }

            TValue val = (TValue)obj;
            return ToDouble().CompareTo(val.ToDouble());
        }

        #endregion

        /// <summary>
        /// Equals ignores Decimals and compares only the rounded numbers, whereas == also requires
        /// equal Decimals. So 1.2 with 1 decimal and 1.20 with 2 decimals are Equal but not ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is TValue) && (this.CompareTo(obj) == 0);
        }

        public override int  GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region Operators

        public static implicit operator double(TValue value) 
        {
            return value.ToDouble();
        }

        public static implicit operator float(TValue value)
        {
            return value.ToFloat();
        }
        
        public static implicit operator TValue(double value)
        {
            // A plain double converts with undefined resolution (15). In later arithmetic the
            // other operand's smaller decimals therefore prevail.
            return new TValue(value);
        }

        public static implicit operator TValue(string value)
        {
            // Goes through Parse, so the decimals follow the digits written: "2.50" becomes 2.5
            // with 2 decimals.
            return TValue.Parse(value);
        }

        /// <summary>
        /// An illegal left operand wins over an illegal right one. Otherwise the raw numbers are
        /// added and the result takes the smaller Decimals. For example, 1.004 with 2 decimals plus
        /// 2.0 with 1 decimal keeps raw 3.004 with 1 decimal, which reads as 3.0.
        /// </summary>
        public static TValue operator +(TValue a, TValue b)
        {
            if (a.IsIllegalValue)
            {
                return (a);
            }
            else if (b.IsIllegalValue)
            {
                return (b);
            }
            return new TValue(a._value + b._value) { Decimals = a.Decimals < b.Decimals ? a.Decimals : b.Decimals };
        }

        public static TValue operator -(TValue a, TValue b)
        {
            if (a.IsIllegalValue)
            {
                return (a);
            }
            else if (b.IsIllegalValue)
            {
                return (b);
            }
            return new TValue(a._value - b._value) { Decimals = a.Decimals < b.Decimals ? a.Decimals : b.Decimals }; 
        }

        public static TValue operator *(TValue a, TValue b)
        {
            if (a.IsIllegalValue)
            {
                return (a);

            }
            else if (b.IsIllegalValue)
            {
                return (b);
            }
            else
            {
                TValue temp = new TValue( a._value * b._value , a.Decimals < b.Decimals ? a.Decimals : b.Decimals );
                return temp;
            }
            
        }

        public static TValue operator /(TValue a, TValue b)
        {
            if (a.IsIllegalValue)
            {
                return (a);
            }
            else if (b.IsIllegalValue)
            {
                return (b);
            }
            else
            {
                // Follows the same rules as the other operators, with the decimals clamped by the
                // constructor. By IEEE rules a legal zero divisor yields infinity or NaN, which
                // later operations pass along as illegal.
                TValue temp = new TValue(a._value / b._value, a.Decimals < b.Decimals ? a.Decimals : b.Decimals);
                return temp;
            }
        }

        public static bool operator ==(TValue a, TValue b)
        {
             // Requires matching Decimals and equal rounded numbers; the implicit double
             // conversion rounds each side before Math.Round sees it. Two NaN values are never ==
             // because double equality is false for NaN, although Equals treats them as equal.
             if (a.Decimals == b.Decimals &&
                 Math.Round(a, a.Decimals) == Math.Round(b, b.Decimals))
                 return true; 
             return false; 
        }

        public static bool operator !=(TValue a, TValue b) 
        { 
            // The exact negation of ==, so NaN values are always !=.
            if (a.Decimals != b.Decimals || 
                !(Math.Round(a, a.Decimals) == Math.Round(b, b.Decimals))) 
                return true; 
            return false;      
        }

        
        #endregion

        #region IConvertible Member

        public TypeCode GetTypeCode()
        {
            // Reports Double. Each typed conversion below starts from the rounded value and uses
            // Convert, which throws OverflowException when the target type cannot hold it.
            return TypeCode.Double;            
        }

        public string ToString( IFormatProvider provider )
        {
            // NaN prints as an empty string and both infinities as a dash string, so this text
            // does not parse back to the same value; Parse reads the empty string as 0.
            if (Double.IsNaN(_value))
            {
                return "";
            }
            else if (Double.IsNegativeInfinity(_value))
            {
                return "------";
            }
            else if (Double.IsPositiveInfinity(_value))
            {
                return "------";
            }
            else if (this.UndefinedResolution)
            {
                return _value.ToString(provider);
            }
            else
            {
                // Decimals fix the digits after the separator, trailing zeros included: 2.5 with 3
                // decimals prints "2.500".
                string t = "";
                if (Decimals > 0)
                {
                    t = new string('0', this.Decimals);
                }
                return this.ToDouble().ToString("0."+t,provider);
            }
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            // Convert.ToBoolean is true for any nonzero value, and it sees the rounded value:
            // 0.004 with 2 decimals converts to false.
            return Convert.ToBoolean((double)this);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException("Invalid Cast Decimal Char");
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte((double)this);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return Convert.ToByte((double)this);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16((double)this);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16((double)this);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32((double)this);
            
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32((double)this);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64((double)this);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64((double)this);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle((double)this);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return (double)this;

        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal((double)this);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException("Decimal DateTime");
        }

        object IConvertible.ToType(Type type, IFormatProvider provider)
        {
            // Any conversion not covered by the typed methods above throws InvalidCastException.
            throw new InvalidCastException();
        }

        #endregion


        #region Utils

        /// <summary>
        /// Do not use Round function before round command
        /// FormatByResolution( float val ,resolution 0~15)
        /// </summary>
        /// <param name="val">Value</param>
        /// <param name="resolution">Resolution range from 0 to 15</param>
        /// <returns></returns>

        public static double RoundToDouble(double val, int resolution)
        {
            // Builds a temporary TValue, so the resolution is clamped to 0 through 15, and 15
            // returns val unrounded. 2.345678 with resolution 3 gives 2.346.
            TValue tVal = new TValue(val, resolution);
            return tVal.ToDouble();
        }
        public static double RoundToFloat(double val, int resolution)
        {
            TValue tVal = new TValue(val, resolution);
            // The rounded value is narrowed to float and widened back, so the returned double is
            // the float approximation of the rounded number.
            return tVal.ToFloat();
        }

        public static double RoundToFloat(float val, int resolution)
        {
            TValue tVal = new TValue((double)val, resolution);
            return tVal.ToFloat();
        }

        public static string FormatByResolution(double val, int resolution)
        {
            TValue tVal = new TValue(val, resolution);
            return tVal.ToString();
        }

        public static TValue Parse(string val)
        {
            TValue result = default(TValue);
            return TValue.Parse(ref result, val);
        }

        private static TValue Parse(ref TValue V, string val)
        {
            // Null or empty text gives 0 with 0 decimals instead of throwing.
            if ((val == null) || (val.Length < 1))
            {
                V.Decimals = 0;
                V._value = 0;
                return V;
            }

            // Both '.' and ',' count as decimal separators and are rewritten to the current
            // culture's separator before parsing, so "1,5" and "1.5" both give 1.5 with 1 decimal.
            // A leading separator gets a 0 in front, so ".25" becomes "0.25".
            string sDecFormSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            string tVal = "";
            // Text equal to the culture's NaN symbol passes through unchanged and yields NaN with
            // 0 decimals.
            if (val == Double.NaN.ToString())
            {
                tVal = val;
            }
            else
            {
                for (int i = 0; i < val.Length; i++)
                {
                    if ((val[i] == '.') || (val[i] == ','))
                    {
                        if (i == 0)
                        {
                            tVal += "0";  
                        }
                        tVal += sDecFormSep;
                    }
                    else
                    {
                        tVal += val[i];
                    }
                }
            }

            // Text that Double.Parse rejects, such as digits grouped with separators, throws
            // FormatException here.
            V._value = Double.Parse(tVal);
            // Exponent notation gives no count of digits after the separator. The parsed number is
            // therefore reprinted in fixed notation with up to 20 fraction digits, and the
            // decimals are counted from that: "1.5E-3" becomes "0.0015", which gives 4.
            if (tVal.IndexOf("E") > 0 || tVal.IndexOf("e") > 0)
            {
                tVal = V.RawNumber.ToString("0.####################");
            }

            int dot = tVal.IndexOf(sDecFormSep);

            if (dot < 0)
            {
                V.Decimals = 0;
                return V;
            }
            else if (dot == 0)
            {                
                V.Decimals = tVal.Length - 1;
                return V;
            }
            else
            {
                // Every character after the separator counts, trailing zeros included, so "12.340"
                // gives 3. Counts above 15 clamp to 15, which reads as undefined resolution.
                V.Decimals = tVal.Length - dot - 1;
                return V;
            }
            
        }
        #endregion
    }
}
