/*
 * Code-behind for a WPF user control that filters key input on the transfer-factor box, re-raises
 * its measure button click as the control's own MeasureClick event, and lets the host show or hide
 * three panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using FenbeVel;
using ParamSetup;

namespace ParamSetup
{
    /// <summary>
    /// StrainWayView.xaml 的交互逻辑
    /// </summary>
    public partial class StrainWayView : UserControl
    {
        //一个具有EventHandler类型的事件：MeasureClick的定义
        public event EventHandler MeasureClick = null;

        public StrainWayView()
        {
            // Loads the XAML, so the named panels used by SetVisibility exist only after this
            // call.
            InitializeComponent();
        }

        /// <summary>
        /// 调用wpf中的按键过滤函数，只允许输入大于零的数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbTransFactor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            FenbeVel.WpfExtFun.FloatGreaterZeroNumKeys_PreviewKeyDown(sender, e);
        }
        /// <summary>
        /// Raises MeasureClick with this control, not the inner button, as sender; with no
        /// subscribers the click does nothing.
        /// </summary>
        private void btnMeasue_Click(object sender, RoutedEventArgs e)
        {
            //如果事件有订阅者，则触发这个事件
            if (MeasureClick != null)
            {   
                //以当前对象作为首个参数调用的处理事件函数
                MeasureClick(this, e);
            }
        }

        /// <summary>
        /// True maps to Visible and false to Collapsed, so hidden panels take no layout space;
        /// SetVisibility(true, false, false) shows only spLeadResis.
        /// </summary>
        public void SetVisibility(bool isLeadResisVisible, bool isElasticityVisible, bool isPosionVisible)
        {
            spLeadResis.Visibility = isLeadResisVisible ? Visibility.Visible : Visibility.Collapsed;
            spElasticity.Visibility = isElasticityVisible ? Visibility.Visible : Visibility.Collapsed;
            spPosion.Visibility = isPosionVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
