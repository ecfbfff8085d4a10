/*
 * Lets the user edit a fixed sine channel's amplitude (Breadth), phase and frequency in place.
 * Clicking a parameter cell hides this control's edit boxes, asks sibling controls to hide theirs
 * and shows the clicked box. Enter or loss of focus parses the box through
 * WPFChannel.GetWPFChannel and writes the value to the channel. The isEdit flag, shared by all
 * three fields, decides whether the box is hidden at that moment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParamCommonControl.DemoVirtual;
using Common;

namespace ParamCommonControl
{
    /// <summary>
    /// ChannelItemSinFixed.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItemSinFixed : UserControl,IHide
    {
        /// <summary>
        /// Set by a click on a parameter cell and cleared only after a value has been written;
        /// while it is true, a commit leaves the edit box visible.
        /// </summary>
        bool isEdit = false;
        public ChannelItemSinFixed()
        {
            InitializeComponent();
        }

        #region IHide Members

        public void HideAll()
        {
            // Raised before the local boxes are hidden so that listeners can hide the edit boxes
            // of sibling controls; skipped when nothing is subscribed.
            if (HideAllControlTextboxBesideItesSelf != null)
            {
                HideAllControlTextboxBesideItesSelf(this);
            }
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtPhasic);
            CtlHelper.HideTextBox(txtFrequency);
        }

        /// <summary>
        /// 隐藏控件同级其它控件的文本框
        /// </summary>
        public event Action<Object> HideAllControlTextboxBesideItesSelf;

        #endregion
        #region 幅值
        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideAll();
            CtlHelper.ShowTextBox(sender);
            // Marks an edit as in progress so that the next commit does not hide this box.
            isEdit = true;
        }

        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            // Enter reuses the lost-focus path; that handler does not read its event args, so null
            // is passed.
            BreadthLostFocus(sender, null);
        }

        private void BreadthLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            Single value = 0;
            // Finds the channel bound to the sender and parses its text into value; a null result
            // means there is nothing to write, so the box state and isEdit stay unchanged.
            WPFChannel item = WPFChannel.GetWPFChannel(sender, out value);
            if (null == item)
            {
                return;

            }
            item.Breadth = value;
            isEdit = false;
        }
        #endregion
        #region 相位
        private void PhasicKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            PhasicLostFocus(sender, null);
        }

        private void PhasicLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            Single value = 0;
            WPFChannel item = WPFChannel.GetWPFChannel(sender, out value);
            if (null == item)
            {
                return;

            }
            item.Phasic = value;
            isEdit = false;
        }
        #endregion
        #region 频率
        private void FrequencyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            FrequencyLostFocus(sender, null);
        }

        private void FrequencyLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            Single value = 0;
            WPFChannel item = WPFChannel.GetWPFChannel(sender, out value);
            // Unlike amplitude and phase, a negative frequency is rejected; for example, -5 leaves
            // the channel unchanged and isEdit still set.
            if (null == item || value < 0)
            {
                return;
            }
            item.Frequency = value;
            isEdit = false;
        }
        #endregion
    }
}
