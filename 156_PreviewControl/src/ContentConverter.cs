/*
 * Converts a bound boolean into display text for WPF; true is looked up through MultiLanguage, and
 * anything else gets a fixed string.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PreviewControl
{
    public class ContentConverter : IValueConverter 
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Null, false and non-bool values all take the else branch.
            if (value is bool && (bool)value)
            {
                return ObdeVio.MultiLanguage.GetText(1004);
            }
            else
            {
                return "ON";
            }
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

    }
}
