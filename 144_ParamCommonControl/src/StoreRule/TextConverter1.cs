/*
 * Two one-way converters map a bound object to localized label text according to its runtime type.
 */
using System;
using System.Windows.Data;
using ObdeVio;
using ParamCommonControl.DelayTrig;
using ParamCommonControl.IOTrig;

namespace ParamCommonControl.StoreRule
{
    /// <summary>
    /// DelayTrigView, IntervalView and IOOutputTrig each map to their own text; any other value,
    /// including null, yields an empty string.
    /// </summary>
    class TextConverter1 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strRes = "";
            // Tests are `is` checks in order, so a subclass of an earlier type gets that type's
            // text.
            if (value is DelayTrigView)
            {
                strRes = MultiLanguage.GetText(1618);
            }
            else if (value is IntervalView)
            {
                strRes = MultiLanguage.GetText(1622);
            }
            else if (value is IOOutputTrig)
            {
                strRes = ObdeVio.MultiLanguage.GetText(31201);
            }
            return strRes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// IOInputTrig gets its own text; every other value, including null, falls to the shared
    /// default text.
    /// </summary>
    class TextConverter2 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strRes = "";
            if (value is IOInputTrig)
            {
                strRes = MultiLanguage.GetText(31212);
            }
            else
            {
                strRes = MultiLanguage.GetText(522);
            }
            return strRes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
