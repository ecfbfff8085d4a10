/*
 * Converts between a bound value and a radio button's checked state by comparing the value's text
 * with the converter parameter, ignoring case; unchecking writes nothing back, and checking writes
 * the parameter back.
 */
using System;
using System.Windows.Data;

namespace ViewControl
{
    public class RadioConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            // For example, a value whose text is "Result" and a parameter "result" give true; a
            // null value always gives false.
            string checkvalue = value.ToString();
            string targetvalue = parameter.ToString();
            return checkvalue.Equals(targetvalue,
                   StringComparison.InvariantCultureIgnoreCase);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source unchanged when a button is unchecked.
            if (value is bool && !(bool)value)
            {
                return Binding.DoNothing;
            }
            return parameter;
        }
    }
}
