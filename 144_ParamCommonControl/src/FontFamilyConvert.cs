/*
 * Converts a bound value into a FontFamily for WPF bindings, falling back to
 * StyleInitDefine.mFontFamily when the value is null or is not a string; the conversion is
 * one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ParamCommonControl
{
    //字体绑定时的数据转换
    internal class FontFamilyConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value of any non-string type, even one whose ToString would name a font, takes the
            // default family.
            if (value == null || value.GetType() != typeof(string))
            {
                return new FontFamily(StyleInitDefine.mFontFamily);
            }

            return new FontFamily(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported; a TwoWay binding fails here.
            throw new NotSupportedException();
        }
    }
}
