/*
 * Lets the user edit a sine channel's breadth, phasic and frequency through text boxes that appear
 * on click and commit on Enter or loss of focus. A click on a parameter grid first hides every
 * editor, both here and, through the HideAllControlTextboxBesideItesSelf event, in its listeners.
 * It then shows the clicked box and sets isEdit. Each KeyDown handler passes only Return to its
 * LostFocus handler, which gets the channel and value from SignalSourceParam.GetWPFChannel and
 * writes one field.
 */
using ParamCommonControl;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParamSetup
{
    public partial class ChannelItemSinFixed : UserControl, IHide
    {
        /// <summary>
        /// Set by a click and cleared after a successful commit; while true, a commit leaves its
        /// text box visible.
        /// </summary>
        private bool isEdit;

        /// <summary>
        /// Raised by HideAll with this control as argument, so subscribers can hide editors in
        /// other controls.
        /// </summary>
        public event Action<object> HideAllControlTextboxBesideItesSelf;

        public ChannelItemSinFixed()
        {
            InitializeComponent();
        }

        public void HideAll()
        {
            // Listeners are told before the local boxes are hidden; with no subscriber the event
            // is skipped.
            if (HideAllControlTextboxBesideItesSelf != null) HideAllControlTextboxBesideItesSelf(this);
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtPhasic);
            CtlHelper.HideTextBox(txtFrequency);
        }

        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideAll();
            // Must follow HideAll, which would otherwise hide the box just shown.
            CtlHelper.ShowTextBox(sender);
            isEdit = true;
        }

        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            // Passing null for the routed args works because the LostFocus handler never reads e.
            BreadthLostFocus(sender, null);
        }

        private void BreadthLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool bExist = false;
            var param = SignalSourceParam.GetWPFChannel(sender, out value, out bExist);
            // A null channel returns early, so isEdit keeps its value and the next commit still
            // treats the box as being edited.
            if (param == null) return;
            if (!bExist)
            {
                // With no value reported by GetWPFChannel, the current breadth is written back
                // through its setter instead of value.
                param.Breadth = param.Breadth;
            }
            else
            {
                param.Breadth = value;
            }
            isEdit = false;
        }

        private void PhasicKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            PhasicLostFocus(sender, null);
        }

        private void PhasicLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool bExist = false;
            var param = SignalSourceParam.GetWPFChannel(sender, out value, out bExist);

            if (param == null) return;
            if (!bExist)
            {
                // Same fallback as for breadth: the stored phasic is reassigned when no value was
                // found.
                param.Phasic = param.Phasic;
            }
            else
            {
                param.Phasic = value;
            }
            isEdit = false;
        }

        private void FrequencyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            FrequencyLostFocus(sender, null);
        }

        private void FrequencyLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool bExist = false;
            var param = SignalSourceParam.GetWPFChannel(sender, out value, out bExist);

            if (param == null) return;
            if (!bExist)
            {
                // Same fallback again: the stored frequency is reassigned when no value was found.
                param.Frequency = param.Frequency;
            }
            else
            {
                param.Frequency = value;
            }
            isEdit = false;
        }
    }
}
