using System;

using System.Windows.Data;
using System.Globalization;

namespace DORVAREN.Demarcate.Sensor.Converter
{
    /// <summary>
    /// RadioButton转换类
    /// </summary>
    public class RadioConverter : IValueConverter
    {
        /// <summary>
        /// 属性到绑定的转换
        /// </summary>
        /// <param name="value">绑定的</param>
        /// <param name="targetType">属性类型</param>
        /// <param name="parameter">参数绑定</param>
        /// <param name="culture">区域设置</param>
        /// <returns>返回 output 中的值，并将其从源转换为目标类型</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value shows the button as unchecked. A null parameter would throw on
            // ToString.
            if (value == null)
            {
                return false;
            }
            string checkValue = value.ToString();

            string targetValue = parameter.ToString();

            // The match ignores case. For example, a value of Linear with the parameter "linear"
            // checks the button.
            return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 绑定到属性的转换
        /// </summary>
        /// <param name="value">绑定的</param>
        /// <param name="targetType">属性类型</param>
        /// <param name="parameter">参数绑定</param>
        /// <param name="culture">区域设置</param>
        /// <returns>返回 output 中的值，并将其从源转换为目标类型</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This returns the parameter only when the button becomes checked.
            if (value is bool && (bool)value)
            {
                return parameter;
            }
            return Binding.DoNothing;
        }
    }
}
