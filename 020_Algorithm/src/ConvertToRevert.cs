/*
 * WPF binding converter that negates a boolean in both directions, so a view can bind to the
 * opposite of a flag and write the opposite back.
 */
using System;
using System.Windows.Data;
namespace Algorithm
{

    /// <summary>
    /// 转化转换器
    /// </summary>
    public class ConvertToRevert : IValueConverter
    {
        public object Convert(object value,
                            Type targetType,
                            object parameter,
                            System.Globalization.CultureInfo culture)
        {
            // Throws for null or non-boolean input.
            return !(bool)value;
        }

       public object ConvertBack(object value,
                               Type targetType,
                               object parameter,
                               System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }
	
}
