/*
 * WPF value converter that turns a TreeItemType into a FontWeight. Project, group and
 * analysis-info rows render bold, and every other item type renders normal. Converting back is not
 * supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

using System.Globalization;

namespace GalnoDor
{
    public class CynoRen : IValueConverter
    {
        System.Windows.FontWeightConverter fontWeightConverter = new FontWeightConverter();
        const string Bold = "Bold";
        const string Normal = "Normal";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed TreeItemType. Any other type makes this unboxing
            // cast throw InvalidCastException, and null throws NullReferenceException.
            TreeItemType itemType = (TreeItemType)value;
            switch (itemType)
            {
                case TreeItemType.Project:
                case TreeItemType.Group:
                case TreeItemType.AnalysisInfo:
                    return (FontWeight)fontWeightConverter.ConvertFromString(Bold);
                default:
                    return (FontWeight)fontWeightConverter.ConvertFromString(Normal);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
