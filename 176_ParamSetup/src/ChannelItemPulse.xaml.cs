/*
 * A WPF control for editing three pulse-channel values: breadth, period and hold space. Clicking a
 * parameter area hides every editor, tells listeners to hide theirs, then shows the text box for
 * the clicked area. Pressing Enter or leaving a box commits it through the matching LostFocus
 * handler, which gets the bound parameter object and the parsed number from the sender. The isEdit
 * flag is shared by the click handler and all three commit handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParamCommonControl;

namespace ParamSetup
{
    /// <summary>
    /// ChannelItemPulse.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItemPulse : UserControl, IHide
    {
        #region
        /// <summary>
        /// Raised by HideAll with this control as the argument, so a listener can hide other
        /// controls' text boxes.
        /// </summary>
        public event Action<Object> HideAllControlTextboxBesideItesSelf;

        public void HideAll()
        {
            if (HideAllControlTextboxBesideItesSelf != null)
            {
                HideAllControlTextboxBesideItesSelf(this);
            }
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtPeriod);
            CtlHelper.HideTextBox(txtHoldSpace);
        }
        #endregion

        public ChannelItemPulse()
        {
            InitializeComponent();
        }

        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hiding first means only one editor is visible once the clicked one is shown.
            HideAll();
            CtlHelper.ShowTextBox(sender);
            // While set, the first commit after a click leaves the text box visible; each commit
            // that finds a parameter object clears it.
            isEdit = true;
        }

        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            // Passing null is harmless because the handler never reads the event args.
            txtBreadth_LostFocus(sender, null);
            
        }

        bool isEdit=false;
        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool isOk = false;
            SignalSourceParam SourceParam = SignalSourceParam.GetWPFChannel(sender, out value, out isOk);
            // A null parameter object skips the commit and leaves isEdit unchanged.
            if (null == SourceParam) return;
            if (isOk)
            {
                SourceParam.Breadth = value;
            }
            else
            {
                // On a failed parse, the setter runs again with the stored value instead of the
                // rejected input.
                SourceParam.Breadth = SourceParam.Breadth;
            }
            isEdit = false;
        }

        private void PeriodKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            PeriodLostFocus(sender,null);
        }

        private void PeriodLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool isOk = false;
            SignalSourceParam SourceParam = SignalSourceParam.GetWPFChannel(sender, out value, out isOk);
            if (null == SourceParam) return;
            if (isOk)
            {
                SourceParam.Period = value;
            }
            else
            {
                SourceParam.Period = SourceParam.Period;
            }
            isEdit = false;
        }
        private void HoldSpaceKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            HoldSpaceLostFocus(sender,null);
        }

        private void HoldSpaceLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool isOk = false;
            SignalSourceParam SourceParam = SignalSourceParam.GetWPFChannel(sender, out value, out isOk);

            // Unlike the other two handlers, this one nests the commit instead of returning early,
            // with the same effect.
            if (SourceParam!=null)
            {
                if (isOk)
                {
                    SourceParam.HoldSpace = value;
                }
                else
                {
                    SourceParam.HoldSpace = SourceParam.HoldSpace;
                }
                isEdit = false;
            }
        }
    }
}
