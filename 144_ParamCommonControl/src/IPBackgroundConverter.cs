/*
 * Maps a nullable connection state to one of three gradient brushes from the application
 * resources, for use as a bound background. The conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ParamCommonControl
{
    public class IPBackgroundConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            LinearGradientBrush lgbBrush = null;
            // The unboxing cast throws if the bound value is neither null nor a bool.
            bool? isConnectionState = (bool?)value;
            // Null selects the red brush, true selects green and false selects yellow.
            // FindResource throws if a key is missing.
            if (isConnectionState == null)
            {
                lgbBrush = (LinearGradientBrush)Application.Current.FindResource("LinearGradientRed");
            }
            else if (isConnectionState.Value)
            {
                lgbBrush = (LinearGradientBrush)Application.Current.FindResource("LinearGradientGreen");
            }
            else
            {
                lgbBrush = (LinearGradientBrush)Application.Current.FindResource("LinearGradientYellow");
            }
            return lgbBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back always yields null.
            return null;
        }
    }
}
