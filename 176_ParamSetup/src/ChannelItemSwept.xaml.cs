/*
 * A WPF user control for editing the parameters of a swept signal channel: breadth, start
 * frequency, end frequency and swept rate. Clicking a parameter area first closes every open edit
 * box, then shows the textbox for that parameter. Pressing Enter or leaving the textbox writes the
 * parsed value back to the channel that SignalSourceParam.GetWPFChannel resolves from the textbox.
 * The isEdit flag is shared by all four editors and decides whether a commit also hides its
 * textbox. Two other handlers swap a grid's first child with its second, which is then focused.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParamCommonControl;

namespace ParamSetup
{
    /// <summary>
    /// ChannelItemSwept.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItemSwept : UserControl, IHide
    {
        /// <summary>
        /// Set when an edit starts; cleared only after a commit that resolves a channel. While it
        /// is true, a commit leaves the textbox visible.
        /// </summary>
        private bool isEdit;
        /// <summary>
        /// Raised by HideAll with this control as the argument, so that subscribers can close their
        /// own edit boxes.
        /// </summary>
        public event Action<object> HideAllControlTextboxBesideItesSelf;
        public ChannelItemSwept()
        {
            InitializeComponent();
        }

        /// <summary>
        /// HideAll runs before ShowTextBox, so the box just opened is not closed again by the hide
        /// pass.
        /// </summary>
        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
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
            // Enter reuses the focus-loss commit path and passes null for the event args, which
            // the commit never reads.
            txtBreadth_LostFocus(sender, null);
        }

        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool flag = false;
            // value and flag are filled by GetWPFChannel. When flag is false, value is not used.
            var channel = SignalSourceParam.GetWPFChannel(sender, out value, out flag);
            if (channel != null)
            {
                if (flag)
                {
                    channel.Breadth = value;
                }
                else
                {
                    // When the input is not accepted, the current value is assigned back to
                    // itself, so the Breadth setter still runs with the unchanged value.
                    channel.Breadth = channel.Breadth;
                }
                // isEdit is reset only when a channel was found. With no channel, the next commit
                // also skips hiding its textbox.
                isEdit = false;
            }
        }

        private void StartFrequencyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            txtStartFrequency_LostFocus(sender, null);
        }

        private void txtStartFrequency_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool flag = false;
            var channel = SignalSourceParam.GetWPFChannel(sender, out value, out flag);
            if (channel != null)
            {
                if (flag)
                {
                    channel.StartFrequency = value;
                }
                else
                {
                    // Same fallback as Breadth: the setter is re-invoked with the existing start
                    // frequency.
                    channel.StartFrequency = channel.StartFrequency;
                }
                isEdit = false;
            }
        }

        private void EndFrequencyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            txtEndFrequency_LostFocus(sender, null);
        }

        private void txtEndFrequency_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool flag = false;
            var channel = SignalSourceParam.GetWPFChannel(sender, out value, out flag);
            if (channel != null)
            {
                if (flag)
                {
                    channel.EndFrequency = value;
                }
                else
                {
                    // The existing end frequency is reassigned when the input is not accepted.
                    channel.EndFrequency = channel.EndFrequency;
                }
                isEdit = false;
            }
        }

        private void SweptRateKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            txtSweptRate_LostFocus(sender, null);
        }

        private void txtSweptRate_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value = 0;
            bool flag = false;
            var channel = SignalSourceParam.GetWPFChannel(sender, out value, out flag);
            if (channel != null)
            {
                if (flag)
                {
                    channel.SweptRate = value;
                }
                else
                {
                    // The swept rate falls back to its current value in the same way.
                    channel.SweptRate = channel.SweptRate;
                }
                isEdit = false;
            }
        }

        private void GridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The grid's child order is assumed: child 0 is the read-only view and child 1 is the
            // editor that takes focus.
            var grid = sender as Grid;
            (grid.Children[0] as FrameworkElement).Visibility = Visibility.Collapsed;
            (grid.Children[1] as FrameworkElement).Visibility = Visibility.Visible;
            (grid.Children[1] as FrameworkElement).Focus();
        }

        private void ComboBoxMouseLeave(object sender, MouseEventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe == null)
            {
                return;
            }
            // This reverses GridMouseLeftButtonDown. The parent grid's child 0 is shown again, and
            // the element the pointer left is collapsed.
            var grid = fe.Parent as Grid;
            (grid.Children[0] as FrameworkElement).Visibility = Visibility.Visible;
            fe.Visibility = Visibility.Collapsed;
        }

        public void HideAll()
        {
            // The event is raised before this control hides its own four textboxes, so every open
            // edit box in the program closes.
            if (HideAllControlTextboxBesideItesSelf != null)
            {
                HideAllControlTextboxBesideItesSelf(this);
            }
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtStartFrequency);
            CtlHelper.HideTextBox(txtEndFrequency);
            CtlHelper.HideTextBox(txtSweptRate); 
        }

      

    }
}
