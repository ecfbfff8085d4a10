/*
 * Negates a boolean in both directions for WPF bindings, so the target shows the inverse of its
 * source and writes the inverse back.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class ConvertToRevert : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool: null throws NullReferenceException and any other
            // type throws InvalidCastException.
            return !(bool)value ;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConvertToRevert()
        {

        }
    }
}
