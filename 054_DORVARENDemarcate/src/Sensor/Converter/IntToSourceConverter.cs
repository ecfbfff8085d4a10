/*
 * WPF binding converter that turns a used flag into a status icon: the boxed integer 1 maps to the
 * used.png pack resource in the DemarcateLib assembly, and any other value maps to unused.png.
 */
using System;
using System.Windows.Data;

namespace DORVAREN.Demarcate.Sensor.Converter
{
    public class IntToSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
            Uri uri;
            // Equals on the boxed value only matches an Int32 of 1, so a boxed long 1 gets the
            // unused icon; value must not be null.
            if (value.Equals(1))
            {
                uri = new Uri("/DemarcateLib;Component/Sensor/images/used.png", UriKind.RelativeOrAbsolute);
            }
            else
            {
                uri = new Uri("/DemarcateLib;Component/Sensor/images/unused.png", UriKind.RelativeOrAbsolute);
            }
            image = new System.Windows.Media.Imaging.BitmapImage(uri);
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hands back the converter parameter unchanged.
            return parameter;
        }
    }
}
