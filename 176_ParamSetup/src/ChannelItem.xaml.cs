/*
 * Code-behind for a control that edits one channel's signal parameters in text boxes. Clicking a
 * parameter grid closes any open text boxes, both in this item and, through the event, in any
 * other items that subscribe, then shows the clicked box and starts an edit. Pressing Enter or
 * leaving a box passes it to SignalSourceParam.GetWPFChannel and stores the returned value in the
 * matching property of the returned object. One isEdit flag is shared by all four parameters.
 */
namespace ParamSetup
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using ParamCommonControl;

    /// <summary>
    /// ChannelItem.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItem : UserControl, IHide
    {
        public ChannelItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by a grid click and cleared when a lost-focus handler finishes; while it is true,
        /// that handler leaves the text box visible.
        /// </summary>
        private bool isEdit = false;

        /// <summary>
        /// Backing delegate for the event below. HideAll passes this item as the argument, so
        /// subscribers can tell which item started the hide.
        /// </summary>
        private Action<object> hideAllHandler;
        public event Action<object> HideAllControlTextboxBesideItesSelf
        {
            add { hideAllHandler += value; }
            remove { hideAllHandler -= value; }
        }

        /// <summary>
        /// Notify the other items and hide all TextBox
        /// </summary>
        public void HideAll()
        {
            // Skipped when there are no subscribers, because invoking a null delegate throws
            // NullReferenceException.
            if (hideAllHandler != null)
            {
                hideAllHandler(this);
            }
            // Hides this item's own breadth, period and hold-space boxes after the subscribers
            // have run.
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtPeriod);
            CtlHelper.HideTextBox(txtHoldSpace);
        }

        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs before ShowTextBox, so the box being opened is not hidden again by the HideAll
            // pass.
            HideAll();
            CtlHelper.ShowTextBox(sender);
            isEdit = true;
        }

        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // Enter goes through the lost-focus path with null event args. Trace: a click sets
            // isEdit to true, so Enter stores the value but leaves the box open and clears isEdit.
            // The later real LostFocus then hides the box and reads the text a second time.
            this.txtBreadth_LostFocus(sender, null);
        }

        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            // The box is hidden only when focus is lost outside an edit started by a grid click.
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float fValue = 0;
            bool isWriteSucceess = false;
            var ssParam = ParamCommonControl.SignalSourceParam.GetWPFChannel(sender, out fValue, out isWriteSucceess);
            // A null result returns here before isEdit is cleared, so the edit flag stays set.
            if (ssParam == null)
            {
                return;
            }
            // When the read reports failure, fValue is not stored and the property is given its
            // own current value instead.
            if (isWriteSucceess)
            {
                ssParam.Breadth = fValue;
            }
            else
            {
                ssParam.Breadth = ssParam.Breadth;
            }
            isEdit = false;
        }

        private void PeriodKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            // Same Enter-to-commit path as for breadth, but it writes Period.
            PeriodLostFocus(sender, null);
        }

        private void PeriodLostFocus(object sender, RoutedEventArgs e)
        {
            if (isEdit == false)
            {
                CtlHelper.HideTextBox(sender);
            }
            float fValue = 0;
            bool isWriteSucceess = false;
            var ssParam = ParamCommonControl.SignalSourceParam.GetWPFChannel(sender, out fValue, out isWriteSucceess);
            if (ssParam == null)
            {
                return;
            }
            if (isWriteSucceess)
            {
                ssParam.Period = fValue;
            }
            else
            {
                ssParam.Period = ssParam.Period;
            }
            isEdit = false;
        }

        private void PhasicKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // Same Enter-to-commit path, but it writes Phasic.
            PhasicLostFocus(sender, null);
        }

        private void PhasicLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float fValue = 0;
            bool isWriteSucceess = false;
            var ssParam = ParamCommonControl.SignalSourceParam.GetWPFChannel(sender, out fValue, out isWriteSucceess);
            if (ssParam == null)
            {
                return;
            }
            if (isWriteSucceess)
            {
                ssParam.Phasic = fValue;
            }
            else
            {
                ssParam.Phasic = ssParam.Phasic;
            }
            isEdit = false;
        }

        private void HoldSpaceKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // Same Enter-to-commit path, but it writes HoldSpace.
            HoldSpaceLostFocus(sender, null);
        }

        private void HoldSpaceLostFocus(object sender, RoutedEventArgs e)
        {
            if (isEdit == false)
            {
                CtlHelper.HideTextBox(sender);
            }

            float fValue = 0;
            bool isWriteSucceess = false;
            var ssParam = ParamCommonControl.SignalSourceParam.GetWPFChannel(sender, out fValue, out isWriteSucceess);
            if (ssParam == null)
            {
                return;
            }
            if (isWriteSucceess)
            {
                ssParam.HoldSpace = fValue;
            }
            else
            {
                ssParam.HoldSpace = ssParam.HoldSpace;
            }
            // Cleared last, so a later lost focus with no new grid click hides the box.
            isEdit = false;
        }
    }
}
