using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace DemarcateChat
{
    /// <summary>
    /// 标准值命名以及示值转换器
    /// </summary>
    class MultiTextBlockConverter:IMultiValueConverter
    {
        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty"/>.<see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding"/>.<see cref="F:System.Windows.Data.Binding.DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Reuses the text box converter's rule and inverts it, so a text block and a text box
            // bound to the same values are never both visible.
            MultiTextBoxConverter oTextBoxConvert = new MultiTextBoxConverter();
            var result = oTextBoxConvert.Convert(values, null, null, null);
            Visibility visibility = Visibility.Visible;
            // The text box converter always returns a Visibility, so this branch is always taken;
            // the Visible default only guards that assumption.
            if (result != null && result is Visibility)
            {
                // Visible maps to Collapsed and anything else to Visible; Hidden is never
                // produced.
                visibility = ((Visibility)result) == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
            return visibility;
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a TwoWay binding with this converter throws on write-back.
            throw new NotSupportedException();
        }
    }
}
