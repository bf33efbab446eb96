/*
 * Converts between a bound number and the text of a text box, and returns a string in both
 * directions. Convert returns the value's ToString, or "0" for null. ConvertBack keeps text that
 * parses as a double and also keeps a lone minus sign; anything else becomes "0".
 */
using System;
using System.Windows.Data;

namespace Selbera.Resources.PublicMethod
{
    [ValueConversion(typeof(double), typeof(string))]
    public class DoubleValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "0";
            try
            {
                return value.ToString();
            }
            catch (Exception ex)
            {
                return "0";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "0";
            try
            {
                double result;

                if (Double.TryParse((string)value, out result))
                {
                    return value.ToString();
                }
                char[] ch = value.ToString().ToCharArray(0,value.ToString().Length);
                // A single "-" is let through so the user can begin typing a negative number. For
                // example, "-" stays "-", while "abc" becomes "0".
                if (ch != null && ch.Length == 1)
                {
                    if (ch[0] == 45 && ch.Length == 1)
                        return value.ToString();
                    else
                        return 0.ToString();
                }
                else
                    return 0.ToString();
            }
            catch (Exception ex)
            {
                // If the value is not a string, the cast in TryParse throws, and the result ends
                // up here as "0".
                return 0.ToString();
            }
        }
    }
}
