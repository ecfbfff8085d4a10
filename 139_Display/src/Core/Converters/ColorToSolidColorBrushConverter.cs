/*
 * WPF binding converter that wraps a Color in a new SolidColorBrush and reads the Color back from
 * a brush; null passes through unchanged both ways.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Display.Core.Converters
{
    public class ColorToSolidColorBrushConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-Color value throws InvalidCastException.
            if (value != null)
                return new SolidColorBrush((Color)value);

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
                return ((SolidColorBrush)value).Color;

            return value;
        }
    }
}
