/*
 * Binding converter that shows an element for every tree item type except SignalInfo. It collapses
 * the element for SignalInfo or for any value that is not a TreeItemType.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace GalnoDor
{
    //转换器将，如果是节点，则可见
    internal class OtherNodeTypeVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility vis = Visibility.Collapsed;
            if (value is TreeItemType)
            {
                TreeItemType type = (TreeItemType)value;
                if (type != TreeItemType.SignalInfo)
                {
                    vis = Visibility.Visible;
                }
            }
            return vis;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws, so only one-way bindings can use this converter.
            throw new NotImplementedException();
        }
    }
}
