/*
 * Lets a maintainer edit four channel parameters in place: breadth, period, up time and down time.
 * A click on a cell hides every textbox, raising an event for listeners first, and then shows the
 * clicked one. Pressing Enter or leaving a textbox commits it through
 * SignalSourceParam.GetWPFChannel, and a valid number is stored in the matching channel property.
 * The isEdit flag links each click to the next commit, which clears it.
 */
namespace ParamSetup
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ParamCommonControl;
    using System.Windows;

    public partial class ChannelItemSquarePlus : UserControl, IHide
    {
        /// <summary>
        /// Set by a click on a parameter cell and cleared by a completed commit; while it is set, a
        /// commit leaves the textbox visible.
        /// </summary>
        private bool isEdit;

        public ChannelItemSquarePlus()
        {
            // Runs before InitializeComponent, so the flag is already false before any handler
            // wired in the markup can fire.
            InitializeChannelItem(this);
            InitializeComponent();
        }

        /// <summary>
        /// 行在界面建立前的初始状态：不在编辑中
        /// </summary>
        private static void InitializeChannelItem(ChannelItemSquarePlus item)
        {
            item.isEdit = false;
        }

        /// <summary>
        /// Raised by HideAll with this item as the argument.
        /// </summary>
        public event Action<object> HideAllControlTextboxBesideItesSelf;

        /// <summary>
        /// Hides all.
        /// </summary>
        public void HideAll()
        {
            // Listeners are notified first, then this item's four textboxes are hidden.
            if (this.HideAllControlTextboxBesideItesSelf != null)
                this.HideAllControlTextboxBesideItesSelf(this);
            CtlHelper.HideTextBox(this.txtBreadth);
            CtlHelper.HideTextBox(this.txtPeriod);
            CtlHelper.HideTextBox(this.txtUpTime);
            CtlHelper.HideTextBox(this.txtDownTime);
        }

        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hiding everything first means that only the clicked textbox is shown afterwards.
            HideAll();
            CtlHelper.ShowTextBox(sender);
            this.isEdit = true;
        }

        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits; other keys reach the textbox unchanged.
            if (e.Key != Key.Return)
                return;
            // Reuses the focus-loss commit; null is passed because that handler never reads its
            // event argument.
            this.txtBreadth_LostFocus(sender, null);
        }

        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            // The textbox is hidden only when no click-started edit is pending.
            if (!this.isEdit)
                CtlHelper.HideTextBox(sender);
            var value = 0f;
            var isValid = false;
            // Resolves the channel behind the sender and reports through value and isValid whether
            // its text parsed as a number.
            var now = SignalSourceParam.GetWPFChannel(sender, out value, out isValid);
            // Without a channel it returns before isEdit is cleared, so the flag keeps its state.
            if (now == null)
                return;
            // Invalid text leaves the stored breadth at its current value.
            if (isValid)
                now.Breadth = value;
            else
                now.Breadth = now.Breadth;
            // After this, the next focus loss without a new click hides the textbox.
            this.isEdit = false;
        }

        private void PeriodKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            this.txtPeriod_LostFocus(sender, null);
        }

        private void txtPeriod_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same commit sequence as breadth, applied to the period.
            if (!this.isEdit)
                CtlHelper.HideTextBox(sender);
            var value = 0f;
            var isValid = false;
            var now = SignalSourceParam.GetWPFChannel(sender, out value, out isValid);
            if (now == null)
                return;
            if (isValid)
                now.Period = value;
            else
                now.Period = now.Period;
            this.isEdit = false;
        }

        private void UpTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            this.UpTime_LostFocus(sender, null);
        }

        private void UpTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same commit sequence, applied to the up time.
            if (!this.isEdit)
                CtlHelper.HideTextBox(sender);
            var value = 0f;
            var isValid = false;
            var now = SignalSourceParam.GetWPFChannel(sender, out value, out isValid);
            if (now == null)
                return;
            if (isValid)
                now.UpTime = value;
            else
                now.UpTime = now.UpTime;
            this.isEdit = false;
        }

        private void DownTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            this.DownTime_LostFocus(sender, null);
        }

        private void DownTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same commit sequence, applied to the down time.
            if (!this.isEdit)
                CtlHelper.HideTextBox(sender);
            var value = 0f;
            var isValid = false;
            var now = SignalSourceParam.GetWPFChannel(sender, out value, out isValid);
            if (now == null)
                return;
            if (isValid)
                now.DownTime = value;
            else
                now.DownTime = now.DownTime;
            this.isEdit = false;
        }
    }
}
