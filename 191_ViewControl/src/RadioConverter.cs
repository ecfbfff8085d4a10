using System;
using System.Windows.Data;
using System.Globalization;
namespace ViewControl
{
    /// <summary>
    /// Two-way bridge between an enum-like value and a RadioButton's IsChecked: a button is checked
    /// when the value's text equals its ConverterParameter.
    /// </summary>
    public class RadioConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            String strValue = value.ToString();
            // ConverterParameter is required; a null parameter throws here.
            string strParam = parameter.ToString();
            return strValue.Equals(strParam, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A button that becomes checked gives its parameter as the new value; one that becomes
        /// unchecked leaves the source alone.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && !(bool)value)
            {
                return Binding.DoNothing;
            }
            return parameter;
        }
    }
}
