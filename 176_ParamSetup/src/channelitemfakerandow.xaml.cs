/*
 * A per-channel row control edits two numeric settings of a signal source, breadth and period,
 * through text boxes that appear on click. A click on the grid first hides every open editor,
 * raising an event so other items can do the same. It then shows the clicked box and marks an edit
 * as started. Pressing Enter or losing focus commits: the handler gets the channel parameters and
 * the parsed number from the sender, and stores the value only when parsing succeeded.
 */
namespace ParamSetup
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Runtime.CompilerServices;
    using ParamCommonControl;

    /// <summary>
    /// ChannelItemFakeRandow.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItemFakeRandow : UserControl, IHide
    {
        /// <summary>
        /// Set by a click and cleared after a commit. While it is set, the first commit leaves the
        /// text box visible, so Enter keeps the editor open and the later focus loss hides it.
        /// </summary>
        bool isEdit = false;

        public ChannelItemFakeRandow()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.HideAll();
            CtlHelper.ShowTextBox(sender);
            this.isEdit = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            // Passes a null event argument, which the LostFocus handler never reads.
            this.txtBreadth_LostFocus(sender, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!this.isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float single = 0f;
            bool flag = false;
            SignalSourceParam signalSourceParam = SignalSourceParam.GetWPFChannel(sender, out single, out flag);
            if (signalSourceParam == null)
            {
                return;
            }
            if (flag)
            {
                signalSourceParam.Breadth = single;
            }
            else
            {
                // On a failed parse, the current breadth is written back through its own setter
                // instead of the typed text.
                signalSourceParam.Breadth = signalSourceParam.Breadth;
            }
            // Not reached when no channel is found, so isEdit keeps its value in that case.
            this.isEdit = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PeriodKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.txtPeriod_LostFocus(sender, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txtPeriod_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!this.isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float single = 0f;
            bool flag = false;
            SignalSourceParam signalSourceParam = SignalSourceParam.GetWPFChannel(sender, out single, out flag);
            if (signalSourceParam == null)
            {
                return;
            }
            if (flag)
            {
                signalSourceParam.Period = single;
            }
            else
            {
                signalSourceParam.Period = signalSourceParam.Period;
            }
            this.isEdit = false;
        }

        public event Action<object> HideAllControlTextboxBesideItesSelf;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideAll()
        {
            if (this.HideAllControlTextboxBesideItesSelf != null)
            {
                this.HideAllControlTextboxBesideItesSelf(this);
            }
            CtlHelper.HideTextBox(this.txtBreadth);
            CtlHelper.HideTextBox(this.txtPeriod);
        }
    }
}
