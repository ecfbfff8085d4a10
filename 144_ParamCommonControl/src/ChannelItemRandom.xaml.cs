/*
 * A user control for editing one breadth value in place. Clicking the parameter grid calls
 * HideAll, which asks the container to close text boxes in other items. It then shows the text box
 * and sets isEdit. Pressing Return or losing focus hides the box again, gets the WPF channel and
 * the parsed value from the sender, and writes the value to Breadth.
 */
using ParamCommonControl.DemoVirtual;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParamCommonControl
{
    public partial class ChannelItemRandom : UserControl,IHide
    {
        /// <summary>
        /// True from the click that opens the text box until a commit writes Breadth. A commit
        /// hides the box only while this flag is set.
        /// </summary>
        bool isEdit = false;
        public ChannelItemRandom()
        {
            InitializeComponent();
        }

        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // HideAll runs before the box is shown, so any text box still open in this item or in
            // a sibling item is closed first.
            HideAll();
            CtlHelper.ShowTextBox(sender);
            isEdit = true;
        }

        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            // Return reuses the focus-lost path and passes null event args, which that path never
            // reads.
            BreadthLostFocus(sender, null);
        }

        private void BreadthLostFocus(object sender, RoutedEventArgs e)
        {
            if (isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float value;
            WPFChannel WpfChannel = WPFChannel.GetWPFChannel(sender, out value);
            // If no channel is found, the method returns with isEdit still true and Breadth
            // unchanged.
            if (WpfChannel == null)
            {
                return;
            }

            WpfChannel.Breadth = value;
            isEdit = false;
        }

        public event Action<object> HideAllControlTextboxBesideItesSelf;
        #region implement interface Ihide
        public void HideAll()
        {
            if(HideAllControlTextboxBesideItesSelf !=null)
            {
                HideAllControlTextboxBesideItesSelf(this);
            }

            CtlHelper.HideTextBox(txtBreadth);
        }
        #endregion
    }
}
