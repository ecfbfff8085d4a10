/*
 * A WPF user control that edits a signal source's Breadth, Period and HoldSpace through
 * click-to-edit textboxes. Clicking a parameter grid hides every textbox, raises an event so other
 * controls can hide theirs, shows the clicked one and sets isEdit. Pressing Enter or leaving a
 * textbox commits: the sender is resolved to its SignalSourceParam along with a parsed float, and
 * the value is stored only when parsing succeeded.
 */
#pragma warning disable CS1591

namespace ParamSetup {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using Microsoft.Win32;
    using ParamCommonControl;

    /// <summary>
    /// ChannelItemSudRandom
    /// </summary>
    public partial class ChannelItemSudRandom : UserControl, ParamCommonControl.IHide {


        /// <summary>
        /// Shared by all three editors; set on click and cleared after a commit, so the first lost
        /// focus after a click leaves the textbox visible.
        /// </summary>
        private bool isEdit;

        /// <summary>
        /// Passes this control as the sender so listeners can skip it while hiding their own
        /// textboxes; the empty delegate makes raising it safe with no subscribers.
        /// </summary>
        public event Action<object> HideAllControlTextboxBesideItesSelf = delegate { };

        public void HideAll() {
            HideAllControlTextboxBesideItesSelf(this);
            txtBreadth.HideTextBox();
            txtPeriod.HideTextBox();
            txtHoldSpace.HideTextBox();
        }

        public ChannelItemSudRandom() {
            InitializeComponent();
        }

        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            HideAll();
            // ShowTextBox is an extension on object, so the sender grid is passed directly.
            sender.ShowTextBox();
            isEdit = true;
        }

        private void BreadthKeyDown(object sender, KeyEventArgs e) {
            if (e.Key != Key.Return) {
                return;
            }

            // Enter reuses the lost-focus commit; the null event args are never read there.
            txtBreadth_LostFocus(sender, null);
        }

        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e) {
            if (isEdit == false) {
                sender.HideTextBox();
            }

            float fl;
            bool res;
            fl = 0;
            res = false;
            // fl holds the parsed number and res tells whether parsing succeeded.
            SignalSourceParam param = SignalSourceParam.GetWPFChannel(sender, out fl, out res);//取得被改变的物体对应的param
            if (param == null) {
                // Returning here leaves isEdit set.
                return;
            }

            if (res == false) {
                // A failed parse writes the current value back, so Breadth stays unchanged.
                param.Breadth = param.Breadth;
            }
            else {
                param.Breadth = fl;
            }

            isEdit = false;
        }

        private void PeriodKeyDown(object sender, KeyEventArgs e) {

            if (e.Key != Key.Return) {
                return;
            }

            txtPeriod_LostFocus(sender, null);
        }

        private void txtPeriod_LostFocus(object sender, RoutedEventArgs e) {
            if (isEdit == false) {
                sender.HideTextBox();
            }

            float fl;
            bool res;
            fl = 0;
            res = false;
            // Same commit steps as Breadth, applied to Period.
            SignalSourceParam param = SignalSourceParam.GetWPFChannel(sender, out fl, out res);
            if (param == null) {
                return;
            }

            if (res == false) {
                param.Period = param.Period;
            }
            else {
                param.Period = fl;
            }

            isEdit = false;
        }

        private void HoldSpaceKeyDown(object sender, KeyEventArgs e) {
            if (e.Key != Key.Return) {
                return;
            }

            txtHoldSpace_LostFocus(sender, null);
        }

        private void txtHoldSpace_LostFocus(object sender, RoutedEventArgs e) {
            if (isEdit == false) {
                sender.HideTextBox();
            }

            float fl;
            bool res;
            fl = 0;
            res = false;
            // Same commit steps as Breadth, applied to HoldSpace.
            SignalSourceParam param = SignalSourceParam.GetWPFChannel(sender, out fl, out res);
            if (param == null) {
                return;
            }

            if (res == false) {
                param.HoldSpace = param.HoldSpace;
            }
            else {
                param.HoldSpace = fl;
            }

            isEdit = false;
        }

    }
}

#pragma warning restore CS1591
