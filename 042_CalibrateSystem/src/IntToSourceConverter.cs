/*
 * WPF binding converter that turns a usage flag into an image: the int 1 becomes the used.png
 * bitmap and any other value becomes unused.png, both loaded from the CalibrateSystem assembly's
 * BaseInfoView image folder.
 */
using System;
using System.Windows.Data;using System.Globalization;

namespace CalibrateSystem
{
    /// <summary>
    /// 1-->used.png,x-->unused.png
    /// </summary>
    public class IntToSourceConverter : IValueConverter
    {
        private const int IsUse = 1;
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Media.Imaging.BitmapImage sourceUri = new System.Windows.Media.Imaging.BitmapImage();
            Uri uri;
            // Equals compares against a boxed int, so only an int 1 matches; a long 1, a bool or
            // the string "1" all pick the unused image.
            if (value.Equals(1))
            {
                uri = new Uri(@"/CalibrateSystem;Component/View/BaseInfoView/Images/used.png", UriKind.RelativeOrAbsolute);
            }
            else
            {
                uri = new Uri(@"/CalibrateSystem;Component/View/BaseInfoView/Images/unused.png", UriKind.RelativeOrAbsolute);
            }
            sourceUri = new System.Windows.Media.Imaging.BitmapImage(uri);
            return sourceUri;
        }

        /// <summary>
        /// Returns the converter parameter unchanged rather than mapping the image back to a
        /// number.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return parameter;
        }
    }
}
