/*
 * Edits four numeric sweep settings of a channel in place, and switches a type selector between
 * its display and edit children. A click on a parameter cell hides every open editor through
 * HideAll, shows the clicked one and sets isEdit. Pressing Enter or leaving a box writes the
 * parsed float into the matching WPFChannel property and clears isEdit. HideAll also raises an
 * event carrying this control, so subscribers can close editors held by other items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParamCommonControl.DemoVirtual;

namespace ParamCommonControl
{
    /// <summary>
    /// ChannelItemSwept.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItemSwept : UserControl, IHide
    {
        /// <summary>
        /// Set by a cell click and cleared after a successful commit; while it is set, a commit
        /// leaves the text box visible.
        /// </summary>
        private bool isEdit = false;//是否编辑的标识

        public ChannelItemSwept()
        {
            InitializeComponent();
        }

        #region Breadth
        /// <summary>
        /// HideAll runs first so that, after ShowTextBox, only the clicked cell's editor stays
        /// open.
        /// </summary>
        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e){
            this.HideAll();
            CtlHelper.ShowTextBox(sender);
            isEdit = true;
        }

        /// <summary>
        /// Enter is routed to the lost-focus handler with a null event argument, so pressing Enter
        /// and leaving the box commit the same way; every other key is ignored.
        /// </summary>
        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            txtBreadth_LostFocus(sender,null);
        }

        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only the hide depends on isEdit; the lookup and assignment below run whether or not
            // the flag was set.
            if (!isEdit)
                CtlHelper.HideTextBox(sender);
                float value = 0;

            // GetWPFChannel resolves the sender to a channel and outputs the float to store. When
            // the channel is null the method returns before clearing isEdit, so the flag stays
            // set.
            WPFChannel wpfChannel = WPFChannel.GetWPFChannel(sender, out value);
            if (wpfChannel == null)
                return;
                wpfChannel.Breadth = value;

            isEdit = false;
        }
        #endregion

        #region Start Frequency
                /// <summary>
                /// Same Enter shortcut as for Breadth, committing through
                /// txtStartFrequency_LostFocus.
                /// </summary>
                private void StartFrequencyKeyDown(object sender, KeyEventArgs e)
                {
                    if (e.Key != Key.Return)
                        return;
                    txtStartFrequency_LostFocus(sender,null);
                }

                /// <summary>
                /// Follows the Breadth commit steps but writes StartFrequency.
                /// </summary>
                private void txtStartFrequency_LostFocus(object sender, RoutedEventArgs e)
                {
                    if (!isEdit)
                        CtlHelper.HideTextBox(sender);
                    float value;
                    WPFChannel wpfChannel = WPFChannel.GetWPFChannel(sender, out value);
                    if (wpfChannel == null)
                        return;
                        wpfChannel.StartFrequency = value;

                    isEdit = false;
                }
        #endregion

        #region End Frequency
                private void EndFrequencyKeyDown(object sender, KeyEventArgs e)
                {
                    if (e.Key != Key.Return)
                        return;
                        txtEndFrequency_LostFocus(sender,null);
                }
                /// <summary>
                /// Follows the Breadth commit steps but writes EndFrequency.
                /// </summary>
                private void txtEndFrequency_LostFocus(object sender, RoutedEventArgs e)
                {
                    if (!isEdit)
                        CtlHelper.HideTextBox(sender);
                    float value;
                    WPFChannel wpfChannel = WPFChannel.GetWPFChannel(sender, out value);
                    if (wpfChannel == null)
                        return;
                    wpfChannel.EndFrequency = value;

                    isEdit = false;
                }
        #endregion

        #region Swept Rate
        private void SweptRateKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            txtSweptRate_LostFocus(sender,null);
        }

        /// <summary>
        /// Follows the Breadth commit steps but writes SweptRate; as there, isEdit is cleared only
        /// when a channel is found.
        /// </summary>
        private void txtSweptRate_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
                CtlHelper.HideTextBox(sender);
                float value;
                WPFChannel wpfChannel = WPFChannel.GetWPFChannel(sender, out value);
                if (wpfChannel == null)
                    return;
                wpfChannel.SweptRate = value;

            isEdit = false;
        }
        #endregion

        #region Type
        /// <summary>
        /// Expects sender to be a Grid whose first child shows the value and whose second child is
        /// the editor; the editor gets focus so it can take input at once.
        /// </summary>
        private void SweptType_ButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.HideAll();
            Grid temp = sender as Grid;
            temp.Children[0].Visibility = Visibility.Hidden;
            temp.Children[1].Visibility = Visibility.Visible;
            temp.Children[1].Focus();
        }

        /// <summary>
        /// Reverses SweptType_ButtonDown when the pointer leaves the editor: the first child of the
        /// parent Grid is shown again and the editor is hidden.
        /// </summary>
        private void cmbType_MouseLeave(object sender, MouseEventArgs e)
        {
            FrameworkElement temp = sender as FrameworkElement;
            if (temp != null)
            {
                Grid parent = temp.Parent as Grid;
                parent.Children[0].Visibility = Visibility.Visible;
                temp.Visibility = Visibility.Hidden;
            }
        }

              
        #endregion
        #region interface

        /// <summary>
        /// Raised by HideAll with this control as the argument, before its own boxes are hidden.
        /// </summary>
        public event Action<object> HideAllControlTextboxBesideItesSelf;
        /// <summary>
        /// 屏蔽掉所有的控件
        /// </summary>
        public void HideAll()
        {
            if (HideAllControlTextboxBesideItesSelf != null)
                HideAllControlTextboxBesideItesSelf(this);

            // All four boxes are hidden, including the one just clicked; the click handler reopens
            // that one afterwards.
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtStartFrequency);
            CtlHelper.HideTextBox(txtEndFrequency);
            CtlHelper.HideTextBox(txtSweptRate);
        }


        #endregion

    }
}
