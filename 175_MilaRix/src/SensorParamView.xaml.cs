/*
 * Shows the sensor parameters from a ShockManager in a data grid and enables only the ones in the
 * manager's checked-signal list. Position and sensor-id text boxes write their value back to the
 * row's WpfSensorParam when Enter is pressed or focus is lost, and only if the text passes
 * validation. When the control unloads, the manager checks the parameters and any message it
 * returns is shown as a warning box. The unload handler uses m_ShockManager, so SetParam must run
 * first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using System.Collections.Generic;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// SensorParamView.xaml 的交互逻辑
    /// </summary>
    public partial class SensorParamView : UserControl, IShockView
    {
        private ShockManager m_ShockManager;

        public SensorParamView()
        {
            InitializeComponent();
            Unloaded += SensorParamView_Unloaded;
        }

        private void SensorParamView_Unloaded(object sender, RoutedEventArgs e)
        {
            var strMsg = m_ShockManager.CheckSensorParams();
            if (!string.IsNullOrEmpty(strMsg))
            {
                WpfUtil.WinMsgBox(strMsg, DHMsgBoxIcon.Warning);
            }
        }

        public void SetParam(ShockManager shockManager)
        {
            m_ShockManager = shockManager;
            List<WpfSensorParam> lstSensorParams = shockManager.GetSensorParams();
            List<WpfSensorParam> lstChecked = shockManager.GetCheckedSignalSensorParam();
            bool bIsChecked;
            foreach (var item in lstSensorParams)
            {
                // Every parameter's IsEnable is set on each call, so a parameter that is no longer
                // in the checked list is disabled again.
                bIsChecked = false;
                if (lstChecked.Contains(item))
                {
                    bIsChecked = true;
                }
                item.IsEnable = bIsChecked;
            }

            m_DataGrid.ItemsSource = lstSensorParams;
        }

        public void Dispose()
        {
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        #region tool

        private void Position_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reuses the lost-focus path, so both ways of leaving the field commit the value
            // the same way.
            if (e.Key == Key.Return)
                this.Position_LostFocus(sender, e);
        }

        private void Position_LostFocus(object sender, RoutedEventArgs e)
        {
            var element = sender as TextBox;
            if (null == element)
                return;

            string strValue = element.Text;
            // Text that fails IsPositionRight is ignored, and the bound parameter keeps its old
            // position.
            if (!WpfSensorParam.IsPositionRight(strValue))
                return;
            if (null == element.DataContext)
                return;
            var wpfSensorParam = element.DataContext as WpfSensorParam;
            wpfSensorParam.Position = strValue;
        }

        private void SensorId_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.SensorId_LostFocus(sender, e);
        }

        private void SensorId_LostFocus(object sender, RoutedEventArgs e)
        {
            var element = sender as TextBox;
            if (null == element)
                return;

            string strValue = element.Text;
            if (!WpfSensorParam.IsSensorIdRight(strValue))
                return;
            if (null == element.DataContext)
                return;
            var wpfSensorParam = element.DataContext as WpfSensorParam;
            // The text is converted with ExtFun.ToInt only after IsSensorIdRight has accepted it.
            wpfSensorParam.SensorId = ExtFun.ToInt(strValue);
        }
        #endregion tool
    }
}
