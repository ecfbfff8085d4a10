/*
 * Converts between a SolidColorBrush and its Color for WPF data binding, in both directions.
 */
namespace Display.Core.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    public class SolidColorBrushToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush = value as SolidColorBrush;
            if (brush == null)
            {
                // Any input that is not a SolidColorBrush, null included, gives the default Color
                // value.
                return new Color();
            }
            return brush.Color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // A non-null value that is not a Color makes this unboxing cast throw
                // InvalidCastException; null maps back to null.
                Color color = (Color) value;
                return new SolidColorBrush(color);
            }
            return null;
        }
    }
}
