/*
 * Halves a bound double for WPF positioning and falls back to 200 when the input is not a positive
 * double; it converts one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PreviewControl
{
    public class PositionConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            double outValue = 200;
            if (value is double)
            {
                double inValue = (double)value;
                // Zero, negative, NaN or non-double input keeps 200; for example, 300 gives 150.
                if (inValue > 0)
                {
                    outValue = inValue / 2;
                }
            }

            return outValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
