using System;
using System.Windows.Data;
using System.Windows.Media;

namespace DemarcateChat
{
    /// <summary>
    /// 采值表格字体颜色转换器：正在采值的行为红色，其余行为黑色
    /// </summary>
    class ForeColorConverter : IMultiValueConverter
    {
        /// <summary>
        /// values: 步长/标准值/示值文字，采值状态 (CreateBuChangeAndShiZhiAndDemarcateStateBinding)
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length >= 2 && values[1] is DemarcateState
                && (DemarcateState)values[1] == DemarcateState.Demarcating)
            {
                return Brushes.Red;
            }
            return Brushes.Black;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
