/*
 * Converts a bound value into a float font size for WPF bindings, falling back to
 * StyleInitDefine.nFontSize when the value is null or its text does not parse as a float; the
 * conversion is one-way.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace ParamCommonControl
{
    //字体大小绑定时的数据转换
    internal class FontSizeConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            float checkValue = 0.0f;
            // The parse only screens the value; for example "12.5" passes and is converted again
            // below, while "abc" returns the default size.
            if (value == null || !float.TryParse(value.ToString(), out checkValue))
            {
                return StyleInitDefine.nFontSize;
            }
            return System.Convert.ToSingle(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotSupportedException();
        }
    }
}
