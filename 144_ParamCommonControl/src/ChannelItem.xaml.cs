/*
 * Lets one channel row edit its breadth, period, phasic and hold-space values in place. A left
 * click hides every open text box, here and, through the event, in other items, and then shows the
 * clicked one. Pressing Enter or losing focus reads the box through WPFChannel.GetWPFChannel and
 * writes the number into the matching model property. The isEdit flag is set by the click and
 * cleared after a write, and it decides whether the box hides on the next focus loss.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParamCommonControl.DemoVirtual;

namespace ParamCommonControl
{
    public partial class ChannelItem : UserControl, IHide
    {
        // Hides the other TextBox if the current TextBox is opened
        public event Action<object> HideAllControlTextboxBesideItesSelf;
        //标记处于编辑状态，如果lostfocus将不隐藏显示区域
        private bool isEdit = false;


        public ChannelItem()
        {
            InitializeComponent();
        }

        #region 响应按下、离开事件系列
        /// <summary>
        /// 响应左击显示的sender，显示对应区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // HideAll hides this item's text boxes, so it runs before ShowTextBox; if it ran
            // after, it would hide them again.
            HideAll();
            CtlHelper.ShowTextBox(sender);

            // This is set after showing, so the first focus loss that follows keeps the box open;
            // the write in the LostFocus handler then clears it.
            isEdit = true;
        }


        /// <summary>
        /// 按下回车键也退出编辑状态,振幅Breath
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            // The LostFocus handler never reads its args, so null is passed. Enter writes the
            // value while isEdit is still true, so the box stays shown. The later real focus loss
            // then finds isEdit false, hides the box and writes the same value again.
            txtBreadth_LostFocus(sender, null);
        }
        /// <summary>
        /// 同样振幅Breath
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            // The hide comes before the model lookup, so the box closes here even when no model
            // comes back below.
            if (isEdit == false)
                CtlHelper.HideTextBox(sender);
            //获得输入值
            float value = 0;
            WPFChannel model = WPFChannel.GetWPFChannel(sender, out value);
            // With no model the flag is left as it was, so an edit started by a click keeps
            // skipping the hide on later focus losses until a write succeeds.
            if (model == null)
                return;
            model.Breadth = value;
            isEdit = false;
        }

        /// <summary>
        /// 周期Period
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PeriodKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers the write; other keys are left for the text box.
            if (e.Key != Key.Return)
                return;
            PeriodLostFocus(sender, null);
        }
        /// <summary>
        /// Breath计算性质的LostFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PeriodLostFocus(object sender, RoutedEventArgs e)
        {
            // This follows the same hide-then-write flow as the breadth handler, but the value
            // goes to Period.
            if (isEdit == false)
                CtlHelper.HideTextBox(sender);

            //获得输入值
            float value = 0;
            WPFChannel model = WPFChannel.GetWPFChannel(sender, out value);
            if (model == null)
                return;
            model.Period = value;
            isEdit = false;
        }
        /// <summary>
        /// 相位Phasic
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhasicKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            PhasicLostFocus(sender, null);
        }
        /// <summary>
        /// Break计算性质的LostFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhasicLostFocus(object sender, RoutedEventArgs e)
        {
            if (isEdit == false)
                CtlHelper.HideTextBox(sender);

            //获得输入值
            float value = 0;
            WPFChannel model = WPFChannel.GetWPFChannel(sender, out value);
            if (model == null)
                return;
            model.Phasic = value;
            isEdit = false;
        }
        /// <summary>
        /// 留空Hold Space
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HoldSpaceKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            HoldSpaceLostFocus(sender, null);
        }
        /// <summary>
        /// 同样留空Hold Space
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HoldSpaceLostFocus(object sender, RoutedEventArgs e)
        {
            if (isEdit == false)
                CtlHelper.HideTextBox(sender);
            //获得输入值
            float value = 0;
            WPFChannel model = WPFChannel.GetWPFChannel(sender, out value);
            if (model == null)
                return;
            model.HoldSpace = value;
            isEdit = false;
        }

        /// <summary>
        /// 隐藏所有控件
        /// </summary>
        public void HideAll()
        {
            // The event passes this item as its argument; with no subscribers, only this item's
            // own boxes are hidden.
            if (HideAllControlTextboxBesideItesSelf != null)
            {
                HideAllControlTextboxBesideItesSelf(this);
            }
            // All four of this item's editors are hidden, whichever one was open.
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtPeriod);
            CtlHelper.HideTextBox(txtPhasic);
            CtlHelper.HideTextBox(txtHoldSpace);

        }
        #endregion

    }
}
