/*
 * Provides the parameter panel for the wrest-shake chart, whose IParamControl members do nothing
 * beyond returning the control itself, along with a converter that inverts bool values.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Display;
using System.Windows.Data;

namespace ViewControl
{
    public partial class WrestShakeView : UserControl, IParamControl
    {
        public WrestShakeView()
        {
            InitializeComponent();
        }
        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
           
        }

        public void ResetParam()
        {
        }

        public void SetViewSync(bool bSync)
        {
        }

        public void AddChildControl(UserControl control)
        {
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            // No view-sync box exists, so callers get null.
            return null;
        }

        public void DisposeControl()
        {
        }
    }
    class CheckedConverter : IValueConverter
    {
        #region IValueConverter 成员

        /// <summary>
        /// A bool is negated and any other value, including null, becomes false, so true gives
        /// false and "x" gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = false;
            if (value is bool)
            {
                result = !(bool)value;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack applies the same negation, so a two-way binding round-trips a bool
            // unchanged.
            bool result = false;
            if (value is bool)
            {
                result = !(bool)value;
            }
            return result;
        }

        #endregion

    }
}
