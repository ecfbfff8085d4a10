using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace DemarcateChat
{
    /// <summary>
    /// 标准值以及当前示值的绑定TextBox转换器
    /// </summary>
    class MultiTextBoxConverter : IMultiValueConverter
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
            // Collapsed is the fallback for missing, too few or wrongly typed values, including
            // DependencyProperty.UnsetValue during binding setup.
            Visibility visibility = Visibility.Collapsed;
            if(values != null 
                && values.Length >= 2 
                && values[0] is String
                && values[1] is DemarcateState)
            {
                string strContent = values[0].ToString();
                DemarcateState oDemarcateState = (DemarcateState)values[1];
                // Shown only on the standard value row and only once that row no longer needs
                // collection; every other row stays collapsed.
                if(strContent == WPFDemarcateParam.StandardValue && oDemarcateState != DemarcateState.NoDemarcate)
                {
                    visibility = Visibility.Visible;
                }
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
            throw new NotSupportedException();
        }
    }
}
