using System;
using System.Windows.Data;

namespace ViewControl
{
    /// <summary>
    /// RadioButton的Converter
    /// </summary>
    public class RadioConverter : IValueConverter
    {
        /// <summary>
        /// A null value gives false. Otherwise compares the value's text with the parameter's text,
        /// ignoring case. The parameter must not be null.
        /// </summary>
        public object Convert(object value, Type targetType,
                                    object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return false;
            string checkValue = value.ToString();
            string targetValue = parameter.ToString();
            ///忽略大小写
            return checkValue.Equals(targetValue,
                    StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The bound source receives the converter parameter when the button is checked; an
        /// unchecked button leaves the source alone.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
                                   object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool && !(bool)value)
            {
                return Binding.DoNothing;
            }
            return parameter;
        }
    }
}
