/*
 * Lets the user edit a narrow-band channel's breadth, start frequency and end frequency through
 * three text boxes. A click on a parameter grid hides every box, shows the one for the clicked
 * element and sets isEdit. Return or focus loss then passes the box to
 * SignalSourceParam.GetWPFChannel, which yields the bound channel, a parsed value and a flag, and
 * the value is stored only when the flag is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ParamCommonControl;

namespace ParamSetup
{
    /// <summary>
    /// ChannelNarrowBand.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelNarrowBand : UserControl, IHide
    {
        public ChannelNarrowBand()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by all three boxes: a grid click sets it, and it is cleared only after a channel
        /// is found; while it is set, a focus loss leaves the box visible.
        /// </summary>
        bool isEdit = false;

        #region 收回

        public void HideAll()
        {
            // Raises the event first so listeners can hide text boxes outside this control; this
            // control is passed as the argument.
            if (HideAllControlTextboxBesideItesSelf != null)
            {
                HideAllControlTextboxBesideItesSelf(this);
            }

            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtStartFrequency);
            CtlHelper.HideTextBox(txtEndFrequency);
        }

        #endregion

        public event Action<object> HideAllControlTextboxBesideItesSelf;

        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hiding everything before showing the sender keeps at most one of this control's
            // boxes open.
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

            // Return reuses the focus-loss handler, passing null event args, which that handler
            // never reads.
            txtBreadth_LostFocus(sender, null);
        }

        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            // If no click-started edit is active, the box is hidden at once; otherwise it stays
            // shown.
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }

            float value = 0;

            bool middle = false;
            var data = SignalSourceParam.GetWPFChannel(sender, out value, out middle);
            if (data == null)
            {
                // With no channel, isEdit keeps its current value.
                return;
            }

            // When the flag is false the property is given its own current value, so the stored
            // number stays the same.
            if (middle)
            {
                data.Breadth = value;
            }
            else
            {
                data.Breadth = data.Breadth;
            }

            isEdit = false;
        }

        private void StartFrequencyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // Same Return handling as for breadth.
            txtStartFrequency_LostFocus(sender, null);
        }

        private void txtStartFrequency_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }

            float value = 0;

            bool middle = false;
            var data = SignalSourceParam.GetWPFChannel(sender, out value, out middle);
            if (data == null)
            {
                return;
            }

            if (middle)
            {
                data.StartFrequency = value;
            }
            else
            {
                data.StartFrequency = data.StartFrequency;
            }

            isEdit = false;
        }

        private void EndFrequencyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // Same Return handling as for breadth.
            txtEndFrequency_LostFocus(sender, null);
        }

        private void txtEndFrequency_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }

            float value = 0;

            bool middle = false;
            var data = SignalSourceParam.GetWPFChannel(sender, out value, out middle);
            if (data == null)
            {
                return;
            }

            if (middle)
            {
                data.EndFrequency = value;
            }
            else
            {
                data.EndFrequency = data.EndFrequency;
            }

            isEdit = false;
        }



    }
}
