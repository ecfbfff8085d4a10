/*
 * Maps a bound value to the used or unused icon from the assembly's Source/Images resources: a
 * boxed int equal to 1 gives used.png, anything else gives unused.png.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ParamCommonControl
{
    public class IntToSourceConverter : IValueConverter
    {
        private const int IsUse = 1;

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage source = new BitmapImage();

            Uri uri;
            // Equals compares against a boxed int, so a value of another numeric type, or the
            // string "1", selects the unused icon.
            if (value.Equals(IsUse))
            {
                uri = new Uri(@"/ParamCommonControl;Component/Source/Images/used.png", UriKind.RelativeOrAbsolute);
            }
            else
            {
                uri = new Uri(@"/ParamCommonControl;Component/Source/Images/unused.png", UriKind.RelativeOrAbsolute);
            }

            source = new BitmapImage(uri);

            return source;
        }

        /// <summary>
        /// Returns the converter parameter unchanged; the image is never turned back into a number.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return parameter;
        }

        #endregion
    }
}
