/*
 * Converts a bool binding value into a BitmapImage loaded from a pack URI in the theming assembly,
 * one image for true and another for false. Conversion runs only from bool to image; ConvertBack
 * throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace ParamCommonControl.IOTrig
{
    public class BoolToSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage bitmap = new BitmapImage();
            Uri uri;
            // The unboxing cast throws if value is null or not a bool.
            if ((bool)value)
            {
                uri = new Uri("/LORDELIX.Theming;component/Source/Images/iopositive.png", UriKind.RelativeOrAbsolute);

            }
            else
            {
                uri = new Uri("/LORDELIX.Theming;component/Source/Images/ionagative.png", UriKind.RelativeOrAbsolute);
            }

            bitmap = new BitmapImage(uri);

            return bitmap;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
