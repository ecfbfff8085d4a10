/*
 * Picks the DataTemplate for each SensorProperty by its Type: ReadOnlyCombox gets ComboxStyle,
 * Combox gets EidtComboxStyle, and every other type gets TextBoxStyle. Items that are not
 * SensorProperty fall back to the base selector. VisibilityConverter turns a bool binding into
 * Visible or Collapsed and converts in one direction only.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Data;

namespace ParamSetup
{
    /// <summary>
    /// 通道属性样式选择器
    /// </summary>
    public class SensorStyleSelector : DataTemplateSelector
    {
        public DataTemplate ComboxStyle { get; set; }
        public DataTemplate EidtComboxStyle { get; set; }
        public DataTemplate TextBoxStyle { get; set; }
        public override DataTemplate SelectTemplate(object item,
                                   DependencyObject container)
        {
            SensorProperty sensorProperty = item as SensorProperty;
            if (sensorProperty == null)
            {
                // Items of any other type get the base DataTemplateSelector's choice.
                return base.SelectTemplate(item, container);
            }
            else if (sensorProperty.Type == PropertyType.ReadOnlyCombox)
            {
                return this.ComboxStyle;
            }
            else if (sensorProperty.Type == PropertyType.Combox)
            {
                return this.EidtComboxStyle;
            }
            else
            {
                return this.TextBoxStyle;
            }
        }//for getting the DataTemplate of SensorProperty items from TemplateSelector
    }
    class VisibilityConverter:IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if (value is bool)
                {
                    // true maps to Visible and false to Collapsed, so a hidden element takes no
                    // layout space.
                    return (bool)value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                else
                    return false;
            }
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target conversion is supported; any binding that writes back to its
            // source reaches this exception.
            throw new NotSupportedException();
        }

        #endregion
    }
}
