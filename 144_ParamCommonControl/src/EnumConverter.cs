/*
 * Converts values in both directions for a WPF binding. Convert unboxes the incoming value as an
 * int, and ConvertBack casts it to Display.CHART_STYLE. The target type, the parameter and the
 * culture are ignored in both directions.
 */
using System;
using System.Windows.Data;

namespace ParamCommonControl
{
    public class EnumConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int nret = (int)value;
            return nret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Display.CHART_STYLE type = (Display.CHART_STYLE)value;
            return type;
        }
        #endregion
    }
}
