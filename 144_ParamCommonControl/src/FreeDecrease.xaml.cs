/*
 * Code-behind for a user control that edits three channel parameters: breadth, frequency and
 * decrease time. The mouse handler first hides every box through HideAll and raises
 * HideAllControlTextboxBesideItesSelf, then shows the clicked box and sets isEdit. Pressing Enter
 * or losing focus commits the edit. WPFChannel.GetWPFChannel resolves the channel from the sender
 * and returns a float in dv, which is written to the matching property before isEdit is cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParamCommonControl
{
    /// <summary>
    /// FreeDecrease.xaml 的交互逻辑
    /// </summary>
    public partial class FreeDecrease : UserControl, IHide
    {
        /// <summary>
        /// 用来标记是否点击过
        /// </summary>
        private bool isEdit = false;

        public FreeDecrease()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Private backing delegate for the public event, whose add and remove accessors forward
        /// here.
        /// </summary>
        event Action<object> _objs;

        public event Action<object> HideAllControlTextboxBesideItesSelf
        {
            add { this._objs += value; }
            remove { this._objs -= value; }
        }

        public void HideAll()
        {
            if (_objs!=null)
            {
                // Passes this, so subscribers know which control raised the request.
                _objs(this);
            }
            CtlHelper.HideTextBox(this.txtBreadth);
            CtlHelper.HideTextBox(this.txtFrequency);
            CtlHelper.HideTextBox(this.txtDecreaseTime);
        }
        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // HideAll runs before ShowTextBox, so the clicked box is not hidden again straight
            // after being shown.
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
            // Enter reuses the focus handler with null arguments, which works because that handler
            // never reads e.
            txtBreadth_LostFocus(sender, null);
        }

        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            // Just after a click isEdit is true, so Enter commits without hiding the box; a later
            // LostFocus sees false and hides it.
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float dv = 0;
            var wpfCh = DemoVirtual.WPFChannel.GetWPFChannel(sender, out dv);
            // When no channel is found, isEdit stays as it was.
            if (wpfCh == null)
            {
                return;
            }

            wpfCh.Breadth = dv;
            this.isEdit = false;
        }

        private void FrequencyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            FrequencyLostFocus(sender, null);
        }

        private void FrequencyLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float dv = 0;
            var wpfCh = DemoVirtual.WPFChannel.GetWPFChannel(sender, out dv);
            // A negative value is not applied; for example "-5" leaves Frequency unchanged and
            // isEdit still true.
            if (wpfCh == null || dv < 0)
            {
                return;
            }

            wpfCh.Frequency = dv;
            this.isEdit = false;
        }

        private void txtDecreaseTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            txtDecreaseTime_LostFocus(sender, null);
        }

        private void txtDecreaseTime_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            float dv = 0;
            var wpfCh = DemoVirtual.WPFChannel.GetWPFChannel(sender, out dv);
            if (wpfCh == null)
            {
                return;
            }

            // Any value from GetWPFChannel is accepted here, including negatives, unlike
            // Frequency.
            wpfCh.DecreaseTime = dv;
            this.isEdit = false;
        }
    }
}
