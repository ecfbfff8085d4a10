/*
 * One-way WPF converter that shows an element only for a ForceTypeModel whose ForceType is
 * MEASUER_FORCE; null or any other value collapses it.
 */
using System.Windows;
using System.Windows.Data;

namespace MilaRix
{
    public class ForceTypeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ForceTypeModel forceTypeModel = value as ForceTypeModel;
            if (forceTypeModel != null && forceTypeModel.ForceType == PelviFen.ForceType.MEASUER_FORCE)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings must be one-way.
            throw new System.NotImplementedException();
        }
    }
}
