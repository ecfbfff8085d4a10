/*
 * Provides a WPF value converter that negates a boolean bound value.
 */
namespace Display.Core.Converters
{
    /// <summary>
    /// 自定义转换器InverseBoolConverter,实现bool值到自己的取反
    /// </summary>
    public class InverseBoolConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed bool: null throws NullReferenceException and any other type
            // throws InvalidCastException.
            return !((bool)value);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
