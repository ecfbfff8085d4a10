/*
 * Turns a bound value into a bitmap: the value 1 gives the positive IO image from the theming
 * resources, and any other value gives the negative image. Converting back throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ParamCommonControl.IOTrig
{
    public class IntToSourceConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage bitmap=new BitmapImage();
            Uri uri;
            // Equals(1) is true only for a boxed int 1, so a long 1 or the string "1" gets the
            // negative image.
            if (value.Equals(1))
            {
                uri = new Uri(@"/LORDELIX.Theming;component/Source/Images/iopositive.png", UriKind.RelativeOrAbsolute);
            }
            else
            {
                uri = new Uri(@"/LORDELIX.Theming;component/Source/Images/ionagative.png", UriKind.RelativeOrAbsolute);
            }

            bitmap = new BitmapImage(uri); 
            return bitmap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
