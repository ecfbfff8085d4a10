/*
 * Binding converter that shows an element only for tree items of type SignalInfo. Any other type,
 * or a value that is not a TreeItemType, collapses it, the reverse of
 * OtherNodeTypeVisibleConverter for TreeItemType values.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace GalnoDor
{
    internal class SignalVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility vis = Visibility.Collapsed;
            if (value is TreeItemType)
            {
                TreeItemType type = (TreeItemType)value;
                if (type == TreeItemType.SignalInfo)
                {
                    vis = Visibility.Visible;
                }
            }
            return vis;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: converting back throws.
            throw new NotImplementedException();
        }
    }
}
