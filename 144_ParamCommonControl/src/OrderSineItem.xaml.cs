/*
 * Code-behind for an item view in which the user edits a channel's amplitude, frequency and order
 * through text boxes whose DataContext is a WPFChannel. Clicking a parameter first hides every
 * open box, in this item and through HideAllControlTextboxBesideItesSelf in its subscribers, then
 * shows the clicked one. Enter or lost focus parses the text with WPFChannel.GetWPFChannel and
 * assigns the property. The isEdit flag, set on click and cleared after an assignment, decides
 * whether lost focus also hides the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ParamCommonControl.DemoVirtual;
using ObdeVio;
namespace ParamCommonControl
{
    /// <summary>
    /// OrderSineItem.xaml 的交互逻辑
    /// </summary>
    public partial class OrderSineItem : UserControl,IHide
    {
        /// <summary>
        /// True from the click that opens a box until a value is assigned to the channel; while
        /// true, a lost-focus event leaves the box visible.
        /// </summary>
        private bool isEdit;
        public OrderSineItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 用文本框显示对应数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideAll();
            CtlHelper.ShowTextBox(sender);
            isEdit = true;
        }

        #region  幅值范围(振幅)
        /// <summary>
        /// 带振幅按键判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            // Enter reuses the lost-focus path; null event args are fine because that handler
            // never reads them.
            txtBreadth_LostFocus(sender, null);
        }
        /// <summary>
        /// 当通道振幅选项失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
           
            float fltVal = 0;
            WPFChannel channel = WPFChannel.GetWPFChannel(sender, out fltVal);
            if(channel == null)
            {
                return;
            }
            // Breadth drops values outside (0, 10000], yet isEdit is cleared anyway, so an
            // out-of-range entry still ends editing.
            channel.Breadth = fltVal;
            isEdit = false;
        }
        #endregion

        

        

        public event Action<object> HideAllControlTextboxBesideItesSelf;//自定义事件

        public void HideAll()
        {
            // Subscribers receive this item as the argument; the null check covers the case of no
            // subscribers.
            if (HideAllControlTextboxBesideItesSelf != null)
            {
                HideAllControlTextboxBesideItesSelf(this);//通知其他Hide
            }
            
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtFrequency);
            CtlHelper.HideTextBox(txtOrder);
        }

        #region 频率
        /// <summary>
        /// 频率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            txtFrequency_LostFocus(sender, null);
        }

        private void txtFrequency_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            
            float fltVal = 0;
            WPFChannel channel = WPFChannel.GetWPFChannel(sender, out fltVal);
            // Frequency throws on negative input, so a negative entry is not assigned and the
            // box stays open.
            if (channel == null || fltVal < 0)
            {
                return;
            }

            channel.Frequency = fltVal;//单频值
            isEdit = false;

        }
        #endregion

        #region 阶次
        /// <summary>
        /// 阶次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtOrder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            txtOrder_LostFocus(sender, null);
        }


        private void txtOrder_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            int fltVal = 0;
            WPFChannel channel = WPFChannel.GetWPFChannel(sender, out fltVal);
            if (channel == null)
            {
                return;
            }
            // Order is held to 1..10: out-of-range input, including 0 from empty or unparseable
            // text, falls back to the current Order, e.g. 12 keeps the old order.
            if (fltVal < 1 || fltVal > 10)
            {
                fltVal = channel.Order;
            }
            channel.Order = fltVal;//阶次
            isEdit = false;

        }
        #endregion
    }
}
