/*
 * One-way WPF converter that returns Visible only for a non-empty string and Collapsed for
 * anything else. ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace ParamCommonControl
{
    class ToolTipVisibleConverter:IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;
            // A null value fails this type test, so null gives Collapsed, as do values of any
            // other type.
            if (value is string)
            {
                string str = value as string;

                if (!string.IsNullOrEmpty(str))
                {
                    result = Visibility.Visible;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
