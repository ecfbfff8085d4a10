/*
 * Converts a WPF multi-binding into the average of its bound values. It works one way only.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

namespace ParamSetup
{
    /// <summary>
    /// Multi binding converter: average of the bound values
    /// </summary>
    public class MultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Every value must be a boxed double, or Cast throws InvalidCastException. An empty
            // array makes Average throw InvalidOperationException.
            return values.Cast<double>().Average();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
