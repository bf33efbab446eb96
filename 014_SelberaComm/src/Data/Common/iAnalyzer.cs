using System;
using System.Globalization;
using System.Linq;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Static helpers that parse instrument strings and round, truncate, round up and format
    /// readings to a display width.
    /// </summary>
    public class iAnalyzer
    {
        #region - Static Method
        /// <summary>
        /// 将字符串直接转换成数值信息
        /// </summary>
        /// <param name="str">字符串信息</param>
        /// <param name="defaultValue">默认的数值</param>
        /// <returns>实际的数值</returns>
        public static int GetIntValue(string str, int defaultValue)
        {
            int result;
            // Null, empty or unparseable text, and numbers outside the int range, fall back to
            // defaultValue. Parsing follows the current culture.
            if (!Int32.TryParse(str, out result))
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 将IC板返回的字符串中转换成数值信息
        /// </summary>
        /// <param name="icStr">数值信息</param>
        /// <param name="value">实际的数值</param>
        /// <returns>解析是否成功</returns>
        public static bool ICStringToDouble(string icStr, out double value)
        {
            value = 0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            // The invariant culture keeps '.' as the decimal point whatever the machine settings.
            // NumberStyles.Any also accepts a thousands separator, so "1,5" reads as 15.
            return double.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// 将数值转换成字符信息，是指icBoard的格式地区
        /// </summary>
        /// <param name="valueD">数值信息</param>
        /// <returns>实际的数值</returns>
        public static string DoubleToICString(double valueD)
        {
            // The invariant culture means the output always uses '.' for the decimal point,
            // matching ICStringToDouble.
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 将CST旧格式的字符串版本信息转换成新的可比较的版本信息
        /// </summary> 
        /// <param name="cstVersion">CST旧系统中的版本格式</param>
        /// <returns>新的iVersion信息，格式为prefix.major.minor.build.revision形式。</returns>
        public static iVersion CSTVersionToiVersion(string cstVersion)
        {
            iVersion iver = iVersion.Empty;
            if (string.IsNullOrEmpty(cstVersion)) return iver;
            cstVersion = cstVersion.Replace("Ver", "V").Trim();

            int ipos = cstVersion.LastIndexOf("V");
            // Without a 'V', the last space, or else the last 'B', separates prefix from numbers.
            // The separator itself is dropped.
            if (ipos < 0) ipos = cstVersion.LastIndexOf(" ");
            if (ipos < 0) ipos = cstVersion.LastIndexOf("B");

            if (ipos < 0) return iVersion.Empty;

            iver.Prefix = cstVersion.Substring(0, ipos).Trim();

            string[] vers = cstVersion.Substring(ipos + 1).Split('.');
            // A single number sets no version fields, and three numbers set only major and minor.
            // Non-numeric parts become -1.
            if (vers.Length > 1)
            {
                iver.MajorVersion = GetIntValue(vers[0], -1);
                iver.MinorVersion = GetIntValue(vers[1], -1);

                if (vers.Length > 3)
                {
                    iver.BuildNumber = GetIntValue(vers[2], -1);
                    iver.Revision = GetIntValue(vers[3], -1);
                }
            }
            return iver;
        }


        /// <summary>
        /// 获取数据的符号信息 -1：表示负数 0：表示0 1：表示为整数
        /// </summary>
        /// <param name="value">数据信息</param>
        /// <returns>符号信息</returns>
        public static int GetSign(double value)
        {
            // NaN fails both comparisons and returns 0.
            if (value > 0) return 1;
            else if (value < 0) return -1;
            else return 0;
        }

        /// <summary>
        /// 获取数据的符号信息 -1：表示负数 0：表示0 1：表示为整数
        /// </summary>
        /// <param name="value">数据信息</param>
        /// <returns>符号信息</returns>
        public static int GetSign(int value)
        {
            if (value > 0) return 1;
            else if (value < 0) return -1;
            else return 0;
        }

        /// <summary>
        /// 从一个double数据解析成科学记数法(Scientific notation)的结果
        /// </summary>
        /// <param name="num">数值</param>
        /// <param name="bas">科学记数法的底数</param>
        /// <param name="exp">指数</param>
        public static void GetScientificNotation(double num, out double bas, out int exp)
        {
            exp = 0;

            bas = num;         // 底数先设置为原始值
            // NaN and infinity return unchanged with exp 0, since infinity would never leave the
            // loops below.
            if (double.IsNaN(num) || double.IsInfinity(num)) return;
            if (num < 0) bas = -num;            // 底数只能存在于大于等于零的情况
            // Values already in [1, 10) and magnitudes below 1e-6, including 0, keep exp 0 and
            // their original value. Without this exit, 0 would loop forever below.
            if ((bas < 10) && (bas >= 1) || (bas < 0.000001))
            {
                if (num < 0) bas = -bas;
                return;
            }

            // Past the exit, bas is either at least 10 or between 1e-6 and 1. Example: 12345 gives
            // about 1.2345 and 4, and 0.00042 gives about 4.2 and -4.
            if (bas > 1)
            {
                while (bas >= 10)
                {
                    exp += 1;
                    bas /= 10;
                }
            }
            else
            {
                while (bas < 1)
                {
                    exp -= 1;
                    bas *= 10;
                }
            }

            // The sign stripped earlier is put back on the base.
            if (num < 0) bas = -bas;
        }
        
        /// <summary>
        ///  将double数据根据指定的长度返回，这个转换 只有数字位数大于指定长度才生效
        /// </summary>       
        /// <param name="value">数值</param>
        /// <param name="length">指定的字符长度</param>
        ///<returns>字符信息</returns> 
        /// <remarks>
        /// 例如指定长度5，12.567  转换成12.567扩展5.567，但是12.5  还是12.5
        /// </remarks>
        public static double FixedLengthRound(double value, int length)
        {
            // length is the display width, and the decimals are whatever is left after the integer
            // digits. Example: 123.4567 with length 5 keeps 2 decimals, giving 123.46.
            if (length <= 0) return value;
            int digits = GetDigits(value, length);
            return Round(value, digits);
        }
        
        /// <summary>
        /// 船用浮点型计算 在 VC++ Builder 中浮点型四舍五入的标准算法
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>四舍五入后的值</returns>
        public static double Round(double value)
        {
            // Math.Round rounds halves to even here: 2.5 gives 2 and 3.5 gives 4.
            return Math.Round(value, (int)0);
        }

        /// <summary>       
        /// 船用浮点型计算 在 VC++ Builder 中浮点型四舍五入的标准算法
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="digits">小数点位数</param>
        /// <returns>四舍五入后的值</returns>
        public static double Round(double value, int digits)
        {
            double mult = Math.Pow(10.0, digits);
            double valueMU = value * mult;         // 值的倍数
            double sub = valueMU - (int)valueMU;
            // When the scaled value sits within 1e-6 of a whole number, rounding first at digits +
            // 3 clears noise far below the kept digit before the final rounding. Other values
            // round once. Both paths round halves to even.
            if (Math.Abs(sub) < 0.000001) return Math.Round(Math.Round(value, digits + 3), digits);
            else
                return Math.Round(value, digits);
        }

        /// <summary>
        ///  船用浮点型计算 在 VC++ Builder 中浮点型强制截取的算法,迁就传统的计算方式
        /// </summary>       
        /// <param name="value">值</param>
        /// <returns>截断后的值</returns>
        public static double Truncate(double value)
        {
            return Truncate(value, 0);
        }

        /// <summary>        
        ///  船用浮点型计算 在 VC++ Builder 中浮点型强制截取的算法,迁就传统的计算方式
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="digits">小数点位数</param>
        /// <returns>截断后的值</returns>
        public static double Truncate(double value, int digits)
        {
            double mult = Math.Pow(10.0, digits);
            double valueMU = value * mult;         // 值的倍数
            double sub = valueMU - (int)valueMU;
            // Near-whole scaled values are cut directly. Others are rounded to six decimals before
            // the int cast, so representation error such as 2.3 * 100 = 229.99999999999997 still
            // gives 230, while 2.3496 at two digits gives 2.34.
            if (Math.Abs(sub) < 0.000001)
                valueMU = (int)valueMU;
            else
                valueMU = (int)Math.Round(valueMU, 6);

            // The final Round clears division noise from results such as 234 / 100.
            return Round(valueMU / mult, digits);
        }


        /// <summary>
        /// 船用浮点型计算 在 VB 中浮点型强制进1的算法
        /// </summary>        
        /// <param name="value">值</param>
        /// <returns>进位后的值</returns>   
        public static double Carry(double value)
        {
            return Carry(value, 0);
        }

        /// <summary>        
        ///  船用浮点型计算 在 VB 中浮点型强制进1的算法
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="digits">小数点位数</param>
        /// <returns>截断后的值</returns>
        public static double Carry(double value, int digits)
        {

            double mult = Math.Pow(10.0, digits);
            double valueMU = value * mult;         // 值的倍数
            double sub = valueMU - (int)valueMU;
            // Any scaled fraction beyond 1e-6 raises the value to the next whole unit up. Example:
            // 2.341 at two digits gives 2.35, while 2.34 stays 2.34; -1.5 at none gives -1.
            if (Math.Abs(sub) < 0.000001)
                valueMU = (int)valueMU;
            else
                valueMU = (int)valueMU + (valueMU > 0 ? 1 : 0);

            return Round(valueMU / mult, digits);
        }

        /// <summary>
        /// 从数据筛选一个数的小数部分
        /// </summary>        
        /// <param name="value">值</param>
        /// <returns>小数部分</returns>  
        public static double GetDecimal(double value)
        {
            return value - Truncate(value);
        }

        /// <summary>
        ///  直接从数值中，获取到实际的保留的浮点数位数
        /// </summary>       
        /// <param name="value">值</param>
        /// <returns>实际的位数</returns>    
        /// <remarks>
        /// 如果获取到的值为5位，则保留4位数字，0：一位； 1 ：两位； 2：三位
        /// </remarks>
        public static int GetDigits(double value)
        {
            // The decimal cast throws OverflowException for NaN, infinity and magnitudes beyond
            // the decimal range. The string length only bounds the search.
            string valueStr = Math.Abs((decimal)(value)).ToString();
            int maxLength = valueStr.Length;
            int temp = 0;

            // Returns the fewest decimal places at which the scaled value is within 1e-6 of a
            // whole number: 12.567 gives 3, 0.5 gives 1 and 7 gives 0.
            for (temp = 0; temp <= maxLength; temp++)
            {
                double mult = Math.Pow(10.0, temp);
                double valueMU = value * mult;         // 值的倍数
                double sub = valueMU - Math.Round(valueMU);
                if (Math.Abs(sub) < 0.000001)
                    return temp;

            }
            return maxLength;
            
        }


        /// <summary>
        ///  将double数据根据指定的长度返回返回实际的字符长度
        /// </summary>       
        /// <param name="value">数值</param>
        /// <param name="length">指定的字符长度</param>
        ///<returns>字符信息</returns> 
        /// <remarks>
        /// 例如指定长度5，12.567  返回3
        /// </remarks>
        public static int GetDigits(double value, int length)
        {
            string valueStr = Math.Abs((decimal)(value)).ToString(CultureInfo.InvariantCulture);
            string pointStr = ".";
            int digits = 0;
            if (valueStr.Contains(pointStr))
                digits = length - valueStr.IndexOf(pointStr);
            else
                digits = length - valueStr.Length;
            // An integer part as wide as length or wider leaves no decimals rather than a negative
            // count.
            if (digits < 0) digits = 0;
            return digits;
        }


        /// <summary>
        ///  将double数据根据指定的长度返回，从上下限中判断
        /// </summary>       
        /// <param name="rangeDown">下限</param>
        /// <param name="rangeUp">上限</param>
        /// <param name="length">指定的字符长度</param>
        ///<returns>字符信息</returns> 
        /// <remarks>
        /// 例如指定长度5，12.567  返回3
        /// </remarks>
        public static int GetDigits(double rangeDown, double rangeUp, int length)
        {
            double valuex = Math.Abs(rangeUp);
            // The larger magnitude of the two limits sets the width so both fit. Example: -150 to
            // 20 with length 5 gives 2 decimals.
            if (Math.Abs(rangeDown) > valuex)
                valuex = Math.Abs(rangeDown);

            string valueStr = Math.Abs((decimal)(valuex)).ToString(CultureInfo.InvariantCulture);
            string pointStr = ".";
            int digits = 0;
            if (valueStr.Contains(pointStr))
                digits = length - valueStr.IndexOf(pointStr);
            else
                digits = length - valueStr.Length;
            if (digits < 0) digits = 0;
            return digits;
        }

        /// <summary>
        /// 根据指定的长度获取最小一个字的数值
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="length">指定的字符长度</param>
        /// <returns>最小一个字的数值</returns>
        public static double GetOneWord(double value, int length)
        {
            // This is one unit in the last displayed place: 12.567 with length 5 gives 10^-3.
            return Math.Pow(0.1, GetDigits(value, length));
        }

        /// <summary>
        /// 根据上下限和指定的长度获取最小一个字的数值
        /// </summary>
        /// <param name="rangeDown">下限</param>
        /// <param name="rangeUp">上限</param>
        /// <param name="length">指定的字符长度</param>
        /// <returns>最小一个字的数值</returns>
        public static double GetOneWord(double rangeDown, double rangeUp, int length)
        {
            return Math.Pow(0.1, GetDigits(rangeDown, rangeUp, length));
        }

        /// <summary>
        /// 强制为符号
        /// </summary>        
        /// <param name="value">值</param>
        /// <returns>转换后的值</returns>   
        public static char GetSignToChar(double value)
        {
            // Zero and NaN both give '+'.
            if (value < 0) return '-';
            else return '+';
        }

        /// <summary>
        /// 强制转换为符号
        /// </summary>        
        /// <param name="value">值</param>
        /// <returns>转换后的值</returns>   
        public static char GetSignToChar(int value)
        {
            if (value < 0) return '-';
            else return '+';
        }

        /// <summary>
        /// 将double数据根据指定的长度返回，这个转换 只有数字位数大于指定长度才生效
        /// </summary>
        /// <remarks>
        /// 例如指定长度5，12.567  转换成12.567扩展5.567，但是12.5  还是12.5
        /// </remarks>
        public static string FixedLengthRoundToString(double value, int length)
        {
            // A length of 0 or less formats the value without rounding.
            if (length <= 0) return DataConverter.DoubleToICString(value);
            int digits = GetDigits(value, length);
            return RoundToString(value, digits);
        }

        /// <summary>
        /// 船用浮点型计算 在 VC++ Builder 中浮点型四舍五入的标准算法
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>四舍五入后的值</returns>
        public static string RoundToString(double value)
        {
            // Halves are rounded to even before the "F0" format, so 2.5 shows as "2".
            return Math.Round(value, (int)0).ToString("F0");
        }

        /// <summary>       
        /// 船用浮点型计算 在 VC++ Builder 中浮点型四舍五入的标准算法
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="digits">小数点位数</param>
        /// <returns>四舍五入后的值</returns>
        public static string RoundToString(double value, int digits)
        {
            double mult = Math.Pow(10.0, digits);
            double valueMU = value * mult;         // 值的倍数
            double sub = valueMU - (int)valueMU;
            // Uses the same near-whole test and double rounding as Round(value, digits).
            if (Math.Abs(sub) < 0.000001)
                return DataConverter.DoubleToICString(Math.Round(Math.Round(value, digits + 3), digits), digits);
            else
                return DataConverter.DoubleToICString(Math.Round(value, digits), digits);
        }

        /// <summary>
        ///  船用浮点型计算 在 VC++ Builder 中浮点型强制截取的算法,迁就传统的计算方式
        /// </summary>       
        /// <param name="value">值</param>
        /// <returns>截断后的值</returns>
        public static string TruncateToString(double value)
        {
            return Truncate(value, 0).ToString("F0");
        }

        /// <summary>        
        ///  船用浮点型计算 在 VC++ Builder 中浮点型强制截取的算法,迁就传统的计算方式
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="digits">小数点位数</param>
        /// <returns>截断后的值</returns>
        public static string TruncateToString(double value, int digits)
        {

            double mult = Math.Pow(10.0, digits);
            double valueMU = value * mult;         // 值的倍数
            double sub = valueMU - (int)valueMU;
            // The steps match Truncate(value, digits), including the six-decimal round before the
            // cut.
            if (Math.Abs(sub) < 0.000001)
                valueMU = (int)valueMU;
            else
                valueMU = (int)Math.Round(valueMU, 6);

            // The "F" format uses the current culture's decimal separator.
            return Round(valueMU / mult, digits).ToString("F" + digits.ToString());
        }


        /// <summary>
        /// 船用浮点型计算 在 VB 中浮点型强制进1的算法
        /// </summary>        
        /// <param name="value">值</param>
        /// <returns>进位后的值</returns>   
        public static string CarryToString(double value)
        {
            return Carry(value, 0).ToString("F0");
        }

        /// <summary>        
        ///  船用浮点型计算 在 VB 中浮点型强制进1的算法
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="digits">小数点位数</param>
        /// <returns>截断后的值</returns>
        public static string CarryToString(double value, int digits)
        {

            double mult = Math.Pow(10.0, digits);
            double valueMU = value * mult;         // 值的倍数
            double sub = valueMU - (int)valueMU;
            if (Math.Abs(sub) < 0.000001)
                valueMU = (int)valueMU;
            else
                valueMU = (int)valueMU + (valueMU > 0 ? 1 : 0);

            // The steps match Carry(value, digits). "F" + digits pads with zeros and uses the
            // current culture's separator: 2.3 at two digits shows "2.30".
            return Round(valueMU / mult, digits).ToString("F" + digits.ToString());
        }

        #endregion

        #region - Reply parsers (AnalyseReturnValueHandler shape): the first reply value
        /// <summary>
        /// "1", "ON" or "TRUE" is true; "0", "OFF" or "FALSE" is false; anything else fails.
        /// </summary>
        public static bool ICStringToBool(string[] returnValue, out bool result)
        {
            string s = First(returnValue).ToUpperInvariant();
            result = s == "1" || s == "ON" || s == "TRUE";
            return result || s == "0" || s == "OFF" || s == "FALSE";
        }

        public static bool ICStringToInt(string[] returnValue, out int result)
        {
            return int.TryParse(First(returnValue), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// A date such as "20240517083000" (yyyyMMddHHmmss), "2024,5,17" or "2024/05/17 08:30:00".
        /// </summary>
        public static bool ICStringToDate(string[] returnValue, out DateTime result)
        {
            return DateTime.TryParseExact(First(returnValue), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) || DateTime.TryParse(First(returnValue).Replace(",", "/"), CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
        }

        /// <summary>
        /// The serial number without its quotes; an empty one fails.
        /// </summary>
        public static bool ICStringToSN(string[] returnValue, out string result)
        {
            result = First(returnValue).Trim('"', ' ');
            return result.Length > 0;
        }

        /// <summary>
        /// The comma-separated items (none for an empty reply).
        /// </summary>
        public static bool ICStringToListString(string[] returnValue, out System.Collections.Generic.List<string> result)
        {
            result = First(returnValue).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToList();
            return true;
        }

        /// <summary>
        /// A member's number or name.
        /// </summary>
        public static bool ICStringToEnum<T>(string[] returnValue, out T result) where T : struct
        {
            return Enum.TryParse(First(returnValue), true, out result) && Enum.IsDefined(typeof(T), result);
        }

        public static bool ICStringToOnOFFLine(string[] returnValue, out OnOFFLineState result)
        {
            return ICStringToEnum(returnValue, out result);
        }

        /// <summary>
        /// "value,unit" or "value unit".
        /// </summary>
        public static bool ICStringToValueAndUnit(string[] returnValue, out ValueAndUnit result)
        {
            string[] parts = First(returnValue).Split(new char[] { ',', ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            double value;
            result = ValueAndUnit.Empty;
            if (parts.Length < 2 || !ICStringToDouble(parts[0], out value)) return false;
            result = new ValueAndUnit(value, parts[1].Trim());
            return true;
        }

        private static string First(string[] returnValue)
        {
            return returnValue != null && returnValue.Length > 0 && returnValue[0] != null ? returnValue[0].Trim() : string.Empty;
        }
        #endregion
    }

}
