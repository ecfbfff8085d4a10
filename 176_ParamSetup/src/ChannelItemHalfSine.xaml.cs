/*
 * Code-behind for a half-sine channel row whose breadth, period, phase and frequency values are
 * edited in place through text boxes. Clicking a parameter grid first hides every editor, asking
 * other rows to do the same through HideAllControlTextboxBesideItesSelf. It then shows the editor
 * for the clicked grid and marks an edit as in progress. Pressing Enter or losing focus runs one
 * commit path per parameter: SignalSourceParam.GetWPFChannel resolves the channel and the entered
 * value, and the matching property is then set. The isEdit flag, shared by all four commit paths,
 * decides whether a focus loss hides the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParamCommonControl;

namespace ParamSetup
{
    /// <summary>
    /// ChannelItemHalfSine.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItemHalfSine : UserControl, IHide
    {
        public ChannelItemHalfSine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set true by a grid click and cleared only when a commit resolves a channel; while it is
        /// true, a focus loss leaves the text box visible.
        /// </summary>
        bool isEdit = false;

        //全隐藏
        public void HideAll()
        {
            // Raised before this row hides its own boxes, so a handler can hide editors outside
            // this control; this row is passed as the argument.
            if (null != HideAllControlTextboxBesideItesSelf)
            {
                HideAllControlTextboxBesideItesSelf(this);
            }

            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtPeriod);
            CtlHelper.HideTextBox(txtFrequency);
        }

        public event Action<object> HideAllControlTextboxBesideItesSelf;

        //单机
        private void gridParam_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clears any open editor in this row and in other rows before showing the one for the
            // clicked grid.
            HideAll();
            CtlHelper.ShowTextBox(sender);
            isEdit = true;
        }


        #region 宽度
        //回车
        private void BreadthKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // Enter reuses the focus-loss commit; passing null event args works because that
            // handler never reads them.
            txtBreadth_LostFocus(sender, null);
        }

        //键入完毕
        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            // Example: after a grid click isEdit is true, so the first commit keeps the box
            // visible and then clears the flag; a later commit, with isEdit now false, hides the
            // box.
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }

            float value = 0;
            bool bInChanged = false;
            // On a non-null result, bInChanged chooses between writing the parsed value and
            // writing the current property value back.
            SignalSourceParam wpfChannel = SignalSourceParam.GetWPFChannel(sender, out value, out bInChanged);
            if (null == wpfChannel)
            {
                // Returning here skips the reset at the end, so isEdit keeps its current value.
                return;
            }
            else if (bInChanged)
            {
                wpfChannel.Breadth = value;
            }
            else
            {
                // Assigns the property to itself, so its setter runs again with the unchanged
                // value.
                wpfChannel.Breadth = wpfChannel.Breadth;
            }

            isEdit = false;
        }
        #endregion


        #region 周期
        //回车
        private void PeriodKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            txtPeriod_LostFocus(sender, null);
        }

        //键入完毕
        private void txtPeriod_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }

            float value = 0;
            bool bInChanged = false;
            SignalSourceParam wpfChannel = SignalSourceParam.GetWPFChannel(sender, out value, out bInChanged);
            if (null == wpfChannel)
            {
                return;
            }
            else if (bInChanged)
            {
                wpfChannel.Period = value;
            }
            else
            {
                wpfChannel.Period = wpfChannel.Period;
            }

            isEdit = false;
        }
        #endregion


        #region 相位
        //回车
        private void PhasicKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            txtPhasic_LostFocus(sender, null);
        }

        //键入完毕
        private void txtPhasic_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }

            float value = 0;
            bool bInChanged = false;
            SignalSourceParam wpfChannel = SignalSourceParam.GetWPFChannel(sender, out value, out bInChanged);
            if (null == wpfChannel)
            {
                return;
            }
            else if (bInChanged)
            {
                wpfChannel.Phasic = value;
            }
            else
            {
                wpfChannel.Phasic = wpfChannel.Phasic;
            }
            isEdit = false;
        }
        #endregion


        #region 频率
        //回车
        private void FrequencyKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            txtFrequency_LostFocus(sender, null);
        }

        //键入完毕
        private void txtFrequency_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }

            float value = 0;
            bool bInChanged = false;
            SignalSourceParam wpfChannel = SignalSourceParam.GetWPFChannel(sender, out value,out bInChanged);
            if (null == wpfChannel)
            {
                return;
            }
            else if (bInChanged)
            {
                wpfChannel.Frequency = value;
            }
            else
            {
                wpfChannel.Frequency = wpfChannel.Frequency;
            }
            isEdit = false;
        }
        #endregion
    }
}
