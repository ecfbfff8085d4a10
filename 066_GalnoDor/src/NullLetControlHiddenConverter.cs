/*
 * Binding converter that shows an element only when the bound value is a non-empty string or a
 * float; null and every other type collapse it.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace GalnoDor
{
    //在值改变时，控件隐藏和显示
    internal class NullLetControlHiddenConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility vis = Visibility.Collapsed;
            if (value is String)
            {
                string str = value as string;
                if (!String.IsNullOrEmpty(str))
                {
                    vis = Visibility.Visible;
                }
            }
            else if (value is float)
            {
                // Any float shows the element, zero included.
                vis = Visibility.Visible;
            }
            
            return vis;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion back is not supported, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
