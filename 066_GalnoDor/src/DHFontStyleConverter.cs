/*
 * Maps a bound value to a WPF FontStyle: Italic when the value is exactly the string returned once
 * by MultiLanguage.GetText(159), Normal otherwise; converting back is unsupported, so it suits
 * only one-way bindings.
 */
using Algorithm;
using ObdeVio;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace GalnoDor
{
    public class DHFontStyleConverter : IValueConverter
    {
        #region 构造函数
        static DHFontStyleConverter()
        {
            ProjectStr = MultiLanguage.GetText(159);
        }
        #endregion

        #region 成员变量

        private const string Italic = "Italic";
        private const string Normal = "Normal";
        private static string ProjectStr;
        FontStyleConverter fontStyleConverter = new FontStyleConverter();
        #endregion
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Ordinal comparison; a non-string value becomes null via 'as' and so yields Normal,
            // unless the looked-up text is itself null.
            if (string.Equals(ProjectStr, value as string))
            {
                return (FontStyle)fontStyleConverter.ConvertFromString(Italic);
            }
            return (FontStyle)fontStyleConverter.ConvertFromString(Normal);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}
