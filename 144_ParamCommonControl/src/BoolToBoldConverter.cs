/*
 * Maps a bool to a font weight for WPF bindings: true gives Bold and false gives Normal, each made
 * by FontWeightConverter from its name.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl
{
    /// <summary>
    /// bool 转换成 Bold
    /// </summary>
    public class BoolToBoldConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool, because null or any other type makes this cast
            // throw.
            if ((bool)value == true)
                return new FontWeightConverter().ConvertFrom("Bold");
            return new FontWeightConverter().ConvertFrom("Normal");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
