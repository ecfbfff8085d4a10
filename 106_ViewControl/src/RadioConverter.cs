using System;
using System.Windows;
using System.Windows.Data;

namespace ViewControl
{
    /// <summary>
    /// Returns true when the value's text matches the converter parameter, ignoring case. A null
    /// value gives false, and the parameter must not be null. ConvertBack returns the parameter,
    /// or Binding.DoNothing when the value is false.
    /// </summary>
    public class RadioConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return false;

            var checkValue = value.ToString();
            var targetValue = parameter.ToString();
            return checkValue.Equals(targetValue,
                   StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (false.Equals(value))
                return Binding.DoNothing;
            return parameter;
        }
    }
}
