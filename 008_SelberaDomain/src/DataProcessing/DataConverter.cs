using System;
using System.Globalization;


namespace Selbera.Domain.DataProcessing
{
    /// <summary>
    /// 数据转换
    /// </summary>
    [Serializable]
    public static class DataConverter
    {
        // Methods
        public static int GetIntValue(string str, int defaultValue)
        {
            int num = 0;
            // int.TryParse here uses the current culture and integer style, so null, empty, text
            // with a decimal point such as "12.5", or a value beyond the int range all give
            // defaultValue.
            if (!int.TryParse(str, out num))
            {
                num = defaultValue;
            }
            return num;
        }

        /// <summary>
        /// NumberStyles.Any with the invariant culture lets "1,000" give 1000 and "1.0" give 1,
        /// while "1.5" fails because an integer may carry only zero fractional digits; value is 0
        /// whenever false is returned.
        /// </summary>
        public static bool ICStringToInt32(string icStr, out int value)
        {
            value = 0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            return int.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Same rules as the int version: null or empty returns false before parsing, and value is
        /// 0 after any failure; the double and decimal versions below behave alike.
        /// </summary>
        public static bool ICStringToFloat(string icStr, out float value)
        {
            value = 0f;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            return float.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        public static bool ICStringToDouble(string icStr, out double value)
        {
            value = 0.0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            return double.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        public static bool ICStringToDecimal(string icStr, out decimal value)
        {
            value = decimal.Zero;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            return decimal.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// On null or empty the out value is the current UTC time, but text that does not parse
        /// makes TryParse overwrite it with DateTime.MinValue, so callers must check the returned
        /// flag rather than the value.
        /// </summary>
        public static bool ICStringToDateTime(string icStr, out DateTime value)
        {
            value = DateTime.UtcNow;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            return DateTime.TryParse(icStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        /// <summary>
        /// Returns 0 for null, empty or unparseable text, so a real zero and a failure look the
        /// same.
        /// </summary>
        public static int ICStringToInt32(this string icStr)
        {
            int num = 0;
            if (string.IsNullOrEmpty(icStr))
            {
                return num;
            }
            int.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out num);
            return num;
        }

        public static float ICStringToFloat(string icStr)
        {
            float num = 0f;
            if (string.IsNullOrEmpty(icStr))
            {
                return num;
            }
            float.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out num);
            return num;
        }

        /// <summary>
        /// As ICStringToDouble(string); with throwOnError, text that is no number throws.
        /// </summary>
        public static double ICStringToDouble(string icStr, bool throwOnError)
        {
            // Without throwOnError the call goes to the extension below, which gives 0 for null,
            // empty or bad text.
            return throwOnError ? double.Parse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture) : icStr.ICStringToDouble();
        }

        public static double ICStringToDouble(this string icStr)
        {
            double num = 0.0;
            if (string.IsNullOrEmpty(icStr))
            {
                return num;
            }
            double.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out num);
            return num;
        }

        public static decimal ICStringToDecimal(string icStr)
        {
            decimal num;
            if (string.IsNullOrEmpty(icStr))
            {
                return decimal.Zero;
            }
            decimal.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out num);
            return num;
        }

        /// <summary>
        /// Null or empty returns the current UTC time, while unparseable text returns
        /// DateTime.MinValue, since TryParse replaces the preset value on failure.
        /// </summary>
        public static DateTime ICStringToDateTime(this string icStr)
        {
            DateTime now = DateTime.UtcNow;
            if (string.IsNullOrEmpty(icStr))
            {
                return now;
            }
            DateTime.TryParse(icStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out now);
            return now;
        }

        /// <summary>
        /// The separator is always a dot whatever the thread culture, for example 1.5f gives "1.5".
        /// </summary>
        public static string FloatToICString(float valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Zero or fewer digits skip fixed formatting and give the plain invariant text, so 2.6f
        /// with 0 gives "2.6", not "3"; otherwise 1.5f with 3 gives "1.500".
        /// </summary>
        public static string DecimalToICString(float valueD, int digits)
        {
            if (digits <= 0)
            {
                return FloatToICString(valueD);
            }
            return valueD.ToString(string.Format("F{0}", digits), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One required integer digit and 339 optional places keep the text out of exponent
        /// notation and drop trailing zeros: 1E-10 gives "0.0000000001", 3.0 gives "3" and 2.50
        /// gives "2.5".
        /// </summary>
        public static string DoubleToICString(double valueD)
        {
            return valueD.ToString("0." + new string('#', 339), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Zero or negative digits fall back to the pattern above, so no fixed-place rounding
        /// happens.
        /// </summary>
        public static string DoubleToICString(double valueD, int digits)
        {
            if (digits <= 0)
            {
                return DoubleToICString(valueD);
            }
            return valueD.ToString(string.Format("F{0}", digits), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The scale the decimal carries is kept, so 1.50m gives "1.50" while 1.5m gives "1.5".
        /// </summary>
        public static string DecimalToICString(decimal valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        public static string DecimalToICString(decimal valueD, int digits)
        {
            if (digits <= 0)
            {
                return DecimalToICString(valueD);
            }
            return valueD.ToString(string.Format("F{0}", digits), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The invariant general pattern puts month before day and uses a 24-hour clock, whatever
        /// the thread culture.
        /// </summary>
        public static string DateTimeToICString(DateTime valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null provider falls back to the invariant text above; any other provider formats the
        /// general pattern.
        /// </summary>
        public static string DateTimeToICString(DateTime valueD, IFormatProvider format)
        {
            if (format == null)
            {
                return DateTimeToICString(valueD);
            }
            return valueD.ToString(format);
        }

        /// <summary>
        /// data keeps NaN only for null or empty text; a failed parse sets it to 0, so only the
        /// returned flag separates a failure from a real zero.
        /// </summary>
        public static bool StringToChinaDouble(string str, out double data)
        {
            data = double.NaN;
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            return double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out data);
        }

        /// <summary>
        /// Both null and DBNull.Value map to an empty string, which the ObjectTo parsers below then
        /// fail to parse.
        /// </summary>
        public static string ObjectToString(object obj)
        {
            if ((obj == null) || (obj == DBNull.Value))
            {
                return string.Empty;
            }
            return obj.ToString();
        }

        /// <summary>
        /// The object's text is parsed with the current culture; text that is not a date comes back
        /// unformatted, and null or DBNull gives an empty string.
        /// </summary>
        public static string ObjectToDateTimeString(object obj, string format)
        {
            if ((obj == null) || (obj == DBNull.Value))
            {
                return string.Empty;
            }
            DateTime time = new DateTime();
            if (DateTime.TryParse(obj.ToString(), out time))
            {
                return time.ToString(format);
            }
            return obj.ToString();
        }

        /// <summary>
        /// These ObjectTo parsers use the current culture and default styles, so null and DBNull,
        /// turned into empty text, return false with value 0.
        /// </summary>
        public static bool ObjectToInt32(object obj, out int value)
        {
            value = 0;
            return int.TryParse(ObjectToString(obj), out value);
        }

        public static bool ObjectToDouble(object obj, out double value)
        {
            value = 0.0;
            return double.TryParse(ObjectToString(obj), out value);
        }

        public static bool ObjectToDecimal(object obj, out decimal value)
        {
            value = 0M;
            return decimal.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// TryParse always replaces the preset UTC time, so a false result leaves DateTime.MinValue
        /// in value.
        /// </summary>
        public static bool ObjectToDateTime(object obj, out DateTime value)
        {
            value = DateTime.UtcNow;
            return DateTime.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// NaN fails both comparisons and so gives 0, the same as zero.
        /// </summary>
        public static int GetSign(double value)
        {
            if (value > 0.0)
            {
                return 1;
            }
            if (value < 0.0)
            {
                return -1;
            }
            return 0;
        }

        public static int GetSign(int value)
        {
            if (value > 0)
            {
                return 1;
            }
            if (value < 0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// bas gets a magnitude in [1, 10): -2500 gives -2.5 and 3, and 0.0034 gives 3.4 and -3;
        /// NaN and infinity return unchanged with exp 0.
        /// </summary>
        public static void GetScientificNotation(double num, out double bas, out int exp)
        {
            exp = 0;
            bas = num;
            if (double.IsNaN(num) || double.IsInfinity(num))
            {
                return;
            }
            if (num < 0.0)
            {
                bas = -num;
            }
            // Magnitudes already in [1, 10) and those below 1E-06, zero included, keep bas equal
            // to num and exp 0, so 1E-07 is returned as is.
            if (((bas < 10.0) && (bas >= 1.0)) || (bas < 1E-06))
            {
                if (num < 0.0)
                {
                    bas = -bas;
                }
            }
            else
            {
                // A magnitude of exactly 1 never reaches here, so this test separates magnitudes
                // of 10 and above from those below 1.
                if (bas > 1.0)
                {
                    while (bas >= 10.0)
                    {
                        exp++;
                        bas /= 10.0;
                    }
                }
                else
                {
                    while (bas < 1.0)
                    {
                        exp--;
                        bas *= 10.0;
                    }
                }
                if (num < 0.0)
                {
                    bas = -bas;
                }
            }
        }

        /// <summary>
        /// Fits the number into length characters counting the integer part: 123.456 with length 5
        /// keeps 2 places and gives 123.46, while 12345.6 with length 3 keeps 0 places and gives
        /// 12346, never rounding into the integer digits.
        /// </summary>
        public static double FixedLengthRound(double value, int length)
        {
            if (length <= 0)
            {
                return value;
            }
            // A length that allows more than 15 places makes Math.Round inside RoundDouble46
            // throw.
            int digits = GetDigits(value, length);
            return RoundDouble46(value, digits);
        }

        public static double Truncate(double value)
        {
            return Truncate(value, 0);
        }

        /// <summary>
        /// Cuts toward zero: 2.789 with 2 scales to about 278.9, casts to 278 and gives 2.78, and
        /// -2.789 gives -2.78. The scaled value has to fit an int, and digits must suit
        /// RoundDouble46.
        /// </summary>
        public static double Truncate(double value, int digits)
        {
            double num = Math.Pow(10.0, (double)digits);
            double num2 = value * num;
            double num3 = num2 - ((int)num2);
            if (Math.Abs(num3) < 1E-06)
            {
                num2 = ((int)num2) / num;
            }
            else
            {
                // Rounding to six decimals before the cast lets a scaled value such as 2.9999999
                // count as 3 instead of 2, while 2.97 stays 2.
                num2 = ((int)Math.Round(num2, 6)) / num;
            }
            return RoundDouble46(num2, digits);
        }

        public static double Carry(double value)
        {
            return Carry(value, 0);
        }

        /// <summary>
        /// Rounds up at digits places; values already whole within 1E-06 at that scale stay as they
        /// are.
        /// </summary>
        public static double Carry(double value, int digits)
        {
            // For example 2.31 with 1 scales to about 23.1, whose fraction is not near zero, so 24
            // divided by 10 gives 2.4.
            double num = Math.Pow(10.0, (double)digits);
            double num2 = value * num;
            double num3 = num2 - ((int)num2);
            if (Math.Abs(num3) < 1E-06)
            {
                num2 = ((int)num2) / num;
            }
            else
            {
                // The cast already moves a negative value up, so one is added only to a positive
                // one: minus 1.5 gives minus 1.
                num2 = (((int)num2) + (num2 > 0 ? 1 : 0)) / num;
            }
            return RoundDouble46(num2, digits);
        }

        /// <summary>
        /// Keeps the sign of value: -3.25 gives -0.25, since Truncate moves toward zero.
        /// </summary>
        public static double GetDecimal(double value)
        {
            return (value - Truncate(value));
        }

        /// <summary>
        /// Returns the fewest places after which value times ten to that power lies within 1E-06 of
        /// a whole number, so 2.5 needs 1 and 0.125 needs 3; the length of the current-culture text
        /// of the absolute value caps the loop and is returned if no count matches.
        /// </summary>
        public static int GetDigits(double value)
        {
            string str = Math.Abs(value).ToString();
            int length = str.Length;
            int num3 = 0;
            for (num3 = 0; num3 <= length; num3++)
            {
                double num4 = Math.Pow(10.0, (double)num3);
                double num5 = value * num4;
                double num6 = num5 - Math.Round(num5);
                if (Math.Abs(num6) < 1E-06)
                {
                    return num3;
                }
            }
            return length;
        }

        /// <summary>
        /// Gives length minus the characters before the decimal point of the absolute value in
        /// invariant-culture text, never below zero, for example 123.4 with length 5 gives 2.
        /// </summary>
        public static int GetDigits(double value, int length)
        {
            string str2;
            string str = Math.Abs(value).ToString(CultureInfo.InvariantCulture);
            int num2 = 0;
            if (str.Contains(str2 = "."))
            {
                num2 = length - str.IndexOf(str2);
            }
            else
            {
                num2 = length - str.Length;
            }
            if (num2 < 0)
            {
                num2 = 0;
            }
            return num2;
        }

        /// <summary>
        /// Uses whichever bound has the larger magnitude: -250.5 and 99.25 with length 6 use 250.5
        /// and give 3. The text comes from the current culture, so where the separator is a comma
        /// no dot is found and the whole length is subtracted.
        /// </summary>
        public static int GetDigits(double rangeDown, double rangeUp, int length)
        {
            string str;
            double num = Math.Abs(rangeUp);
            if (Math.Abs(rangeDown) > num)
            {
                num = Math.Abs(rangeDown);
            }
            string str2 = ".";
            string str3 = num.ToString();
            int num2 = 0;
            if (str3.Contains(str = str2))
            {
                num2 = length - str3.IndexOf(str);
            }
            else
            {
                num2 = length - str3.Length;
            }
            if (num2 < 0)
            {
                num2 = 0;
            }
            return num2;
        }

        /// <summary>
        /// Copies size bytes from startIndex into a new array in reverse, leaving the source as is:
        /// [1, 2, 3, 4, 5] with start 1 and size 3 gives [4, 3, 2]. startIndex plus size must not
        /// exceed the array length.
        /// </summary>
        public static byte[] ByteReverse(byte[] value, int startIndex, int size)
        {
            byte[] buffer = new byte[size];
            int index = 0;
            for (int i = (startIndex + size) - 1; i >= startIndex; i--)
            {
                buffer[index] = value[i];
                index++;
            }
            return buffer;
        }

        /// <summary>
        /// The flag is not compared with the host's byte order: true returns BitConverter's bytes
        /// as they are and false reverses them, so on a little-endian host they are little- and
        /// big-endian; the overloads below do the same with 8, 4 or 2 bytes.
        /// </summary>
        public static byte[] GetBytes(double value, bool isLittleEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buffer;
            }
            return ByteReverse(buffer, 0, 8);
        }

        public static byte[] GetBytes(float value, bool isLittleEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buffer;
            }
            return ByteReverse(buffer, 0, 4);
        }

        public static byte[] GetBytes(int value, bool isLittleEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buffer;
            }
            return ByteReverse(buffer, 0, 4);
        }

        public static byte[] GetBytes(long value, bool isLittleEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buffer;
            }
            return ByteReverse(buffer, 0, 8);
        }

        public static byte[] GetBytes(short value, bool isLittleEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buffer;
            }
            return ByteReverse(buffer, 0, 2);
        }

        public static byte[] GetBytes(uint value, bool isLittleEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buffer;
            }
            return ByteReverse(buffer, 0, 4);
        }

        public static byte[] GetBytes(ulong value, bool isLittleEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buffer;
            }
            return ByteReverse(buffer, 0, 8);
        }

        public static byte[] GetBytes(ushort value, bool isLittleEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return buffer;
            }
            return ByteReverse(buffer, 0, 2);
        }

        /// <summary>
        /// Reading mirrors GetBytes: true reads at startIndex in BitConverter's own order, false
        /// reverses the 4 bytes into a new array and reads it from index 0.
        /// </summary>
        public static float ToSingle(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToSingle(value, startIndex);
            }
            return BitConverter.ToSingle(ByteReverse(value, startIndex, 4), 0);
        }

        public static double ToDouble(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToDouble(value, startIndex);
            }
            return BitConverter.ToDouble(ByteReverse(value, startIndex, 8), 0);
        }

        public static short ToInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt16(value, startIndex);
            }
            return BitConverter.ToInt16(ByteReverse(value, startIndex, 2), 0);
        }

        public static int ToInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt32(value, startIndex);
            }
            return BitConverter.ToInt32(ByteReverse(value, startIndex, 4), 0);
        }

        public static long ToInt64(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt64(value, startIndex);
            }
            return BitConverter.ToInt64(ByteReverse(value, startIndex, 8), 0);
        }

        public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt16(value, startIndex);
            }
            return BitConverter.ToUInt16(ByteReverse(value, startIndex, 2), 0);
        }

        public static uint ToUInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt32(value, startIndex);
            }
            return BitConverter.ToUInt32(ByteReverse(value, startIndex, 4), 0);
        }

        public static ulong ToUInt64(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt64(value, startIndex);
            }
            return BitConverter.ToUInt64(ByteReverse(value, startIndex, 8), 0);
        }

        /// <summary>
        /// Current culture and NumberStyles.Float reject thousands separators, and null, empty or
        /// bad text throws; many string rounding overloads below rely on this throwing.
        /// </summary>
        public static double ToDouble(string gValue)
        {
            return double.Parse(gValue, NumberStyles.Float);
        }

        /// <summary>
        /// Parses through double with the invariant culture, so blank or bad text gives 0; the cast
        /// to decimal throws for NaN, infinity or a magnitude beyond decimal's range.
        /// </summary>
        public static decimal ToDecimal(string gValue)
        {
            double data = 0.0;
            if (StringToChinaDouble(gValue, out data))
            {
                return (decimal)data;
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Current culture, throwing on bad input; TryFloat below is the non-throwing form and
        /// leaves f at 0 on failure.
        /// </summary>
        public static float ToFloat(string gValue)
        {
            return float.Parse(gValue);
        }

        public static bool TryFloat(string gValue, out float f)
        {
            return float.TryParse(gValue, out f);
        }

        /// <summary>
        /// Rounds to gDigits places with banker's rounding; a negative count rounds to tens,
        /// hundreds and so on, for example 1250 with minus 2 gives 12.5, rounded to 12, times 100.
        /// </summary>
        public static decimal RoundDecimal(decimal gValue, int gDigits)
        {
            decimal num = gValue;
            try
            {
                if (gDigits < 0)
                {
                    // With minus 2, 1234 scales to 12.34, rounds to 12 and returns as 1200.
                    gValue *= Convert.ToDecimal(Math.Pow(10.0, (double)gDigits));
                    gValue = decimal.Round(gValue, 0);
                    return (gValue * Convert.ToDecimal(Math.Pow(10.0, (double)(gDigits * -1))));
                }
                // decimal.Round throws for more than 28 places, and the catch then returns gValue
                // unrounded.
                return decimal.Round(gValue, gDigits);
            }
            catch
            {
                num = gValue;
            }
            return num;
        }

        public static decimal RoundDecimal(double gValue, int gDigits)
        {
            decimal num;
            try
            {
                // Convert.ToDecimal keeps at most 15 significant digits, so 2.675 is rounded as
                // the decimal 2.675 and gives 2.68.
                num = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                // NaN or infinity fail this conversion again, so the exception leaves the method.
                num = Convert.ToDecimal(gValue);
            }
            return num;
        }

        /// <summary>
        /// Null gValue throws at Trim and blank text gives 0. The inner RoundDecimal catches its
        /// own errors, so this catch runs only when the current-culture conversion fails, and there
        /// it fails again and throws.
        /// </summary>
        public static decimal RoundDecimal(string gValue, int gDigits)
        {
            decimal num = decimal.Zero;
            if (gValue.Trim() == "")
            {
                return num;
            }
            try
            {
                num = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                num = Convert.ToDecimal(gValue);
            }
            return num;
        }

        /// <summary>
        /// Blank digits count as 0; digits text that is not an integer sends control to the catch,
        /// which returns the value unrounded, so "3.456" with "x" gives 3.456.
        /// </summary>
        public static decimal RoundDecimal(string gValue, string gDigits)
        {
            decimal num = decimal.Zero;
            if (gValue.Trim() == "")
            {
                return num;
            }
            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }
            try
            {
                num = RoundDecimal(Convert.ToDecimal(gValue), Convert.ToInt32(gDigits));
            }
            catch
            {
                num = Convert.ToDecimal(gValue);
            }
            return num;
        }

        /// <summary>
        /// Rounds through decimal with banker's rounding, so 2.5 with 0 gives 2 and 0.125 with 2
        /// gives 0.12; NaN or infinity land in the catch and return gValue unchanged.
        /// </summary>
        public static double RoundDouble(double gValue, int gDigits)
        {
            double num = gValue;
            try
            {
                num = Convert.ToDouble(RoundDecimal(Convert.ToDecimal(gValue), gDigits));
            }
            catch (Exception exception)
            {
                string str = exception.ToString();
                num = gValue;
            }
            return num;
        }

        public static double RoundDouble(string gValue, int gDigits)
        {
            double num = 0.0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return num;
                }
                num = ToDouble(gValue);
                return RoundDouble(num, gDigits);
            }
            catch
            {
                num = ToDouble(gValue);
            }
            return num;
        }

        public static double RoundDouble(string gValue, string gDigits)
        {
            double num2 = 0.0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return num2;
                }
                if (gDigits.Trim() == "")
                {
                    gDigits = "0";
                }
                int num = int.Parse(gDigits);
                num2 = ToDouble(gValue);
                return RoundDouble(num2, num);
            }
            catch
            {
                num2 = ToDouble(gValue);
            }
            return num2;
        }

        /// <summary>
        /// Returns current-culture text. Negative digits round the scaled value to one place, not
        /// zero, so minus 2 turns 1234 into 12.34, then 12.3, then "1230"; positive digits use
        /// banker's rounding, so 2.5 with 0 gives "2". Any failure gives an empty string.
        /// </summary>
        public static string Round754(decimal gValue, int gDigits)
        {
            string str = "";
            try
            {
                if (gDigits < 0)
                {
                    gValue *= Convert.ToDecimal(Math.Pow(10.0, (double)gDigits));
                    gValue = decimal.Round(gValue, 1);
                    gValue *= Convert.ToDecimal(Math.Pow(10.0, (double)(gDigits * -1)));
                    str = gValue.ToString("F0");
                }
                else
                {
                    gValue = decimal.Round(gValue, gDigits);
                    str = gValue.ToString("F" + gDigits.ToString());
                }
            }
            catch
            {
                str = "";
            }
            return str;
        }

        /// <summary>
        /// NaN, infinity or a double beyond decimal's range fail the conversion and give an empty
        /// string.
        /// </summary>
        public static string Round754(double gValue, int gDigits)
        {
            string str = "";
            try
            {
                str = Round754(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                str = "";
            }
            return str;
        }

        public static string Round754(string gValue, int gDigits)
        {
            string str = "";
            if (gValue.Trim() == "")
            {
                return str;
            }
            try
            {
                double data = ToDouble(gValue);
                str = Round754(data, gDigits);
            }
            catch
            {
                str = gValue;
            }
            return str;
        }

        /// <summary>
        /// Blank digits count as 0, and value or digits text that fails to parse returns the value
        /// text unchanged.
        /// </summary>
        public static string Round754(string gValue, string gDigits)
        {
            string str = "";
            if (gValue.Trim() == "")
            {
                return str;
            }
            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }
            try
            {
                int num = int.Parse(gDigits);
                double num2 = ToDouble(gValue);
                str = Round754(num2, num);
            }
            catch
            {
                str = gValue;
            }
            return str;
        }

        /// <summary>
        /// Rounds halves away from zero to fixed-point text, then parses the text back.
        /// </summary>
        public static double RoundDouble45(double gValue, int gDigits)
        {
            double num = gValue;
            try
            {
                string str = "";
                if (gDigits < 0)
                {
                    // With minus 2, 1234 scales to 12.34, rounds at one place to 12.3 and returns
                    // 1230, a multiple of ten rather than of a hundred.
                    gValue *= Math.Pow(10.0, (double)gDigits);
                    str = decimal.Round(Convert.ToDecimal(gValue), 1, MidpointRounding.AwayFromZero).ToString("F1");
                    gValue = ToDouble(str);
                    return (gValue * Math.Pow(10.0, (double)(gDigits * -1)));
                }
                // Formatting and parsing back both use the current culture, so the round trip
                // agrees: 2.5 with 0 gives 3, -2.5 gives -3, and 2.675 with 2 gives 2.68.
                str = decimal.Round(Convert.ToDecimal(gValue), gDigits, MidpointRounding.AwayFromZero).ToString("F" + gDigits.ToString());
                num = ToDouble(str);
            }
            catch
            {
                num = gValue;
            }
            return num;
        }

        public static double RoundDouble45(string gValue, int gDigits)
        {
            double num = 0.0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return num;
                }
                num = ToDouble(gValue);
                return RoundDouble45(num, gDigits);
            }
            catch
            {
                num = ToDouble(gValue);
            }
            return num;
        }

        /// <summary>
        /// Digits text that int.Parse rejects gives the unrounded value.
        /// </summary>
        public static double RoundDouble45(string gValue, string gDigits)
        {
            double num2 = 0.0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return num2;
                }
                if (gDigits.Trim() == "")
                {
                    gDigits = "0";
                }
                int num = int.Parse(gDigits);
                num2 = ToDouble(gValue);
                return RoundDouble45(num2, num);
            }
            catch
            {
                num2 = ToDouble(gValue);
            }
            return num2;
        }

        /// <summary>
        /// Text form of RoundDouble45: negative digits give whole-number text from the scaled-back
        /// double, positive ones fixed places rounded away from zero, so 2.345 with 2 gives "2.35";
        /// a failure gives an empty string.
        /// </summary>
        public static string Round45(double gValue, int gDigits)
        {
            string str = "";
            try
            {
                if (gDigits < 0)
                {
                    gValue *= Math.Pow(10.0, (double)gDigits);
                    gValue = ToDouble(decimal.Round(Convert.ToDecimal(gValue), 1, MidpointRounding.AwayFromZero).ToString("F1"));
                    gValue *= Math.Pow(10.0, (double)(gDigits * -1));
                    str = gValue.ToString("F0");
                }
                else
                {
                    str = decimal.Round(Convert.ToDecimal(gValue), gDigits, MidpointRounding.AwayFromZero).ToString("F" + gDigits.ToString());
                }
            }
            catch
            {
                str = "";
            }
            return str;
        }

        public static string Round45(string gValue, int gDigits)
        {
            string str = "";
            if (gValue.Trim() == "")
            {
                return str;
            }
            try
            {
                double data = ToDouble(gValue);
                str = Round45(data, gDigits);
            }
            catch
            {
                str = gValue;
            }
            return str;
        }

        /// <summary>
        /// Blank digits count as 0, and digits or value text that fails to parse is returned
        /// unchanged.
        /// </summary>
        public static string Round45(string gValue, string gDigits)
        {
            string str = "";
            if (gValue.Trim() == "")
            {
                return str;
            }
            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }
            try
            {
                int num = int.Parse(gDigits);
                double num2 = ToDouble(gValue);
                str = Round45(num2, num);
            }
            catch
            {
                str = gValue;
            }
            return str;
        }

        /// <summary>
        /// Rounds the source to the nearest multiple of a step, the format value times gMPL, and
        /// returns text; blank source or gMPL of zero or less give an empty string, and blank
        /// format returns the source.
        /// </summary>
        public static string RoundData(string gSourceDate, string gFormatData, double gMPL)
        {
            string str = "";
            try
            {
                if (gSourceDate.Trim() == "")
                {
                    str = "";
                    return str;
                }
                if (gFormatData.Trim() == "")
                {
                    str = gSourceDate;
                    return str;
                }
                // ToDecimal turns unparseable text into 0, so a bad format value makes a zero
                // step; the division by it throws and the catch returns an empty string.
                decimal d = ToDecimal(gSourceDate);
                decimal num2 = ToDecimal(gFormatData);
                decimal num3 = Convert.ToDecimal(gMPL);
                if (num3 <= decimal.Zero)
                {
                    str = "";
                    return str;
                }
                int num4 = 1;
                if (d < decimal.Zero)
                {
                    num4 = -1;
                }
                num2 *= num3;
                bool flag = false;
                decimal num5 = decimal.One;
                // A whole positive step and the source are both divided by ten to the power of the
                // step's digit count: step 50 has two digits, so 1234 becomes 12.34 and the step
                // 0.5.
                if ((num2 > decimal.Zero) && (decimal.Truncate(num2) == num2))
                {
                    flag = true;
                    string cr = decimal.Truncate(num2).ToString("F0");
                    num5 = Convert.ToDecimal(Math.Pow(10.0, Convert.ToDouble(cr.Length)));
                    d /= num5;
                    num2 /= num5;
                }
                int num6 = 0;
                decimal num7 = num2;
                // Counts the step's decimal places by multiplying by ten until no fraction is
                // left, so 0.05 needs 2; a negative step leaves the count at 0.
                while ((decimal.Truncate(num7) - num7) < decimal.Zero)
                {
                    num7 *= 10M;
                    num6++;
                }
                d /= num2;
                // Math.Round on a decimal rounds halves to even: 12.34 over 0.5 is 24.68, which
                // rounds to 25 and gives 12.5, while 1.25 over 0.5 is 2.5, which rounds to 2 and
                // gives 1.0.
                d = decimal.Truncate(Math.Round(d, 0)) * num2;
                if (!flag)
                {
                    // A fractional step prints with its own places: 3.14159 with step 0.05 is
                    // 62.8318 steps, rounds to 63 and prints "3.15".
                    str = d.ToString("F" + num6.ToString());
                }
                else
                {
                    // The whole-step case scales back and prints without decimals, so 12.5 times
                    // 100 gives "1250".
                    d *= num5;
                    str = d.ToString("F0");
                }
                num4++;
            }
            catch
            {
                str = "";
            }
            return str;
        }

        /// <summary>
        /// If value times ten to digits lies within 1E-06 of its int-truncated part, it is rounded
        /// first at digits plus 3 and then at digits; otherwise once, to even, so 2.5 with 0 gives
        /// 2. digits must be 0 to 15, or 0 to 12 in the first branch, and the scaled value must fit
        /// an int.
        /// </summary>
        public static double RoundDouble46(double value, int digits)
        {
            double num = Math.Pow(10.0, (double)digits);
            double num2 = value * num;
            double num3 = num2 - ((int)num2);
            if (Math.Abs(num3) < 1E-06)
            {
                return Math.Round(Math.Round(value, digits + 3), digits);
            }
            return Math.Round(value, digits);
        }

        /// <summary>
        /// Tries 0 to 6 places, formatting with "F" and parsing back in the current culture, and
        /// returns the first count that reproduces data exactly: 2.5 gives 1, and one third, which
        /// no count reproduces, gives 7.
        /// </summary>
        public static int GetDataDigits(double data, int minDecimalDigits)
        {
            if (minDecimalDigits < 0)
            {
                minDecimalDigits = 0;
            }
            int num = 7;
            int num2 = minDecimalDigits;
            for (int i = 0; i < num; i++)
            {
                if (double.Parse(data.ToString(string.Format("F{0}", i))) == data)
                {
                    num2 = i;
                    break;
                }
                if (i == (num - 1))
                {
                    num2 = num;
                }
            }
            return num2;
        }

        /// <summary>
        /// Gives the power of ten of the leading digit, so 250 gives 2 and 0.05 gives -2; NaN gives
        /// 0, and the value is expected to be positive, since Log10 of zero or a negative is not
        /// finite.
        /// </summary>
        public static int GetDataTop(double gData)
        {
            int num = 0;
            try
            {
                if (!double.IsNaN(gData))
                {
                    num = (int)Math.Floor(Math.Log10(gData));
                }
            }
            catch
            {
                num = 0;
            }
            return num;
        }

        /// <summary>
        /// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static double Round(double value)
        {
            return Math.Round(value, 0);
        }

        /// <summary>
        /// Same steps and rules as RoundDouble46.
        /// </summary>
        public static double Round(double value, int digits)
        {
            double num = Math.Pow(10.0, (double)digits);
            double num2 = value * num;
            double num3 = num2 - ((int)num2);
            if (Math.Abs(num3) < 1E-06)
            {
                return Math.Round(Math.Round(value, digits + 3), digits);
            }
            return Math.Round(value, digits);
        }
    }
}
