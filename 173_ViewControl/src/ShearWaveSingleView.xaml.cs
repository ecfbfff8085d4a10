/*
 * Parameter panel that shows the model's trigger channel and settings in text boxes and writes
 * validated edits back. Each box commits when it loses focus or on Enter: it checks the range,
 * rounds floats to one decimal, and always rewrites the box from the model so rejected input
 * reverts. Trigger value and sample time go to the group, which pushes them to its algorithms, and
 * to the model. Depth and distance go through the model setters that raise DepthAndLchanged, and
 * the calibration value is set on the model field alone. m_ShearWaveSingleModel and
 * m_ShearWaveSpeedGroup must be set before ResetParam or any edit.
 */
namespace ViewControl
{
    using ObdeVio;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class ShearWaveSingleView : UserControl, IParamControl
    {
        public ShearWaveSingleModel m_ShearWaveSingleModel;
        public ShearWaveSingleGroup m_ShearWaveSpeedGroup;

        public ShearWaveSingleView()
        {
            this.InitializeComponent();
        }

        public void AddChildControl(UserControl control)
        {
        }

        /// <summary>
        /// Paired with RemoveEvent, which removes each handler added here.
        /// </summary>
        private void AddEvent()
        {
            this.tbTrigValue.LostFocus += new RoutedEventHandler(this.tbTrigValue_LostFocus);
            this.tbTrigValue.KeyDown += new KeyEventHandler(this.tbTrigValue_KeyDown);
            this.tbSampleTime.LostFocus += new RoutedEventHandler(this.tbSampleTime_LostFocus);
            this.tbSampleTime.KeyDown += new KeyEventHandler(this.tbSampleTime_KeyDown);
            this.tbDepth.KeyDown += new KeyEventHandler(this.tbDepth_KeyDown);
            this.tbDepth.LostFocus += new RoutedEventHandler(this.tbDepth_LostFocus);
            this.tbDistance.KeyDown += new KeyEventHandler(this.tbDistance_KeyDown);
            this.tbDistance.LostFocus += new RoutedEventHandler(this.tbDistance_LostFocus);
            this.tbCalValue.KeyDown += new KeyEventHandler(this.tbCalValue_KeyDown);
            this.tbCalValue.LostFocus += new RoutedEventHandler(this.tbCalValue_LostFocus);
            this.btnAddDepth.Click += new RoutedEventHandler(this.btnAddDepth_Click);
        }

        private void btnAddDepth_Click(object sender, RoutedEventArgs e)
        {
            int depth = this.m_ShearWaveSingleModel.m_nDepth;
            // At depth 0 the step is refused with a message. Otherwise depth drops by one through
            // SetDepth, so DepthAndLchanged fires, and then the box is refreshed.
            if ((depth - 1) < 0)
            {
                MessageBox.Show(MultiLanguage.GetText(0xd1b8));
            }
            else
            {
                this.m_ShearWaveSingleModel.SetDepth(this.m_ShearWaveSingleModel.m_nDepth - 1);
                this.tbDepth.Text = this.m_ShearWaveSingleModel.m_nDepth.ToString();
            }
        }

        public void DisposeControl()
        {
            // Only detaches the handlers.
            this.RemoveEvent();
        }

        private void InitUI()
        {
            // With no model, the boxes keep their current text.
            if (this.m_ShearWaveSingleModel != null)
            {
                // m_TrigSignal is null until SetSourceSignal has found signals, so the channel box
                // stays empty until then.
                this.tbTrigChn.Text = (this.m_ShearWaveSingleModel.m_TrigSignal != null) ? this.m_ShearWaveSingleModel.m_TrigSignal.GetName() : string.Empty;
                this.tbTrigValue.Text = this.m_ShearWaveSingleModel.m_nTrigValue.ToString();
                this.tbSampleTime.Text = this.m_ShearWaveSingleModel.m_fltSampleTime.ToString();
                this.tbDepth.Text = this.m_ShearWaveSingleModel.m_nDepth.ToString();
                this.tbDistance.Text = this.m_ShearWaveSingleModel.m_fltDistance.ToString();
                this.tbCalValue.Text = this.m_ShearWaveSingleModel.m_fltCalValue.ToString();
            }
        }

        public UserControl GetParamControl()
        {
            // The panel itself serves as the parameter control.
            return this;
        }

        public CheckBox GetViewSyncCheckBox()
        {
            // There is no view-sync check box, so callers get null.
            return null;
        }

        private void RemoveEvent()
        {
            this.tbTrigValue.LostFocus -= new RoutedEventHandler(this.tbTrigValue_LostFocus);
            this.tbTrigValue.KeyDown -= new KeyEventHandler(this.tbTrigValue_KeyDown);
            this.tbSampleTime.LostFocus -= new RoutedEventHandler(this.tbSampleTime_LostFocus);
            this.tbSampleTime.KeyDown -= new KeyEventHandler(this.tbSampleTime_KeyDown);
            this.tbDepth.KeyDown -= new KeyEventHandler(this.tbDepth_KeyDown);
            this.tbDepth.LostFocus -= new RoutedEventHandler(this.tbDepth_LostFocus);
            this.tbDistance.KeyDown -= new KeyEventHandler(this.tbDistance_KeyDown);
            this.tbDistance.LostFocus -= new RoutedEventHandler(this.tbDistance_LostFocus);
            this.tbCalValue.KeyDown -= new KeyEventHandler(this.tbCalValue_KeyDown);
            this.tbCalValue.LostFocus -= new RoutedEventHandler(this.tbCalValue_LostFocus);
            this.btnAddDepth.Click -= new RoutedEventHandler(this.btnAddDepth_Click);
        }

        public void ResetParam()
        {
            // Handlers come off first and go back on last, so repeated calls never attach a
            // handler twice. Removing a handler that is not attached does nothing.
            this.RemoveEvent();
            this.InitUI();
            this.AddEvent();
        }

        public void SetChat(Display.Chat chat, CommonControl control)
        {
            // The chart and control arguments are not used; the call only refreshes the panel.
            this.ResetParam();
        }

        public void SetStackPannelsIsEnabled(bool isEnabled)
        {
            // The trigger-channel box is not toggled here.
            this.tbTrigValue.IsEnabled = isEnabled;
            this.tbSampleTime.IsEnabled = isEnabled;
            this.tbDepth.IsEnabled = isEnabled;
            this.btnAddDepth.IsEnabled = isEnabled;
            this.tbDistance.IsEnabled = isEnabled;
            this.tbCalValue.IsEnabled = isEnabled;
        }

        public void SetViewSync(bool bSync)
        {
        }

        private void tbCalValue_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the same way as leaving the box, without moving focus.
            if (e.Key == Key.Return)
            {
                this.tbCalValue_LostFocus(sender, e);
            }
        }

        private void tbCalValue_LostFocus(object sender, RoutedEventArgs e)
        {
            float num;
            string str = (sender as System.Windows.Controls.TextBox).Text;
            // Accepts 0.1 to 10, checked before rounding. For example, 0.14 passes and is stored
            // as 0.1, while 0.05 is rejected and the box shows the old value again.
            if (((!string.IsNullOrEmpty(str) && float.TryParse(str, out num)) && (num >= 0.1)) && (num <= 10f))
            {
                // Sets the field directly, so no event is raised and the group's algorithms are
                // not updated here.
                this.m_ShearWaveSingleModel.m_fltCalValue = (float)Math.Round((double)num, 1);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(0xd1b7));
            }
            (sender as System.Windows.Controls.TextBox).Text = this.m_ShearWaveSingleModel.m_fltCalValue.ToString();
        }

        private void tbDepth_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbDepth_LostFocus(sender, e);
            }
        }

        private void tbDepth_LostFocus(object sender, RoutedEventArgs e)
        {
            int num;
            string str = (sender as System.Windows.Controls.TextBox).Text;
            // Accepts whole numbers 0 to 100. A value such as 5.5 fails int.TryParse and is
            // rejected.
            if (((!string.IsNullOrEmpty(str) && int.TryParse(str, out num)) && (num >= 0)) && (num <= 100))
            {
                this.m_ShearWaveSingleModel.SetDepth(num);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(0xd1b5));
            }
            (sender as System.Windows.Controls.TextBox).Text = this.m_ShearWaveSingleModel.m_nDepth.ToString();
        }

        private void tbDistance_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbDistance_LostFocus(sender, e);
            }
        }

        private void tbDistance_LostFocus(object sender, RoutedEventArgs e)
        {
            float num;
            string str = (sender as System.Windows.Controls.TextBox).Text;
            // Accepts 0 to 100, checked before rounding, so 99.96 passes and is stored as 100.
            if (((!string.IsNullOrEmpty(str) && float.TryParse(str, out num)) && (num >= 0f)) && (num <= 100f))
            {
                this.m_ShearWaveSingleModel.SetDistance((float)Math.Round((double)num, 1));
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(0xd1b6));
            }
            (sender as System.Windows.Controls.TextBox).Text = this.m_ShearWaveSingleModel.m_fltDistance.ToString();
        }

        private void tbSampleTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbSampleTime_LostFocus(sender, e);
            }
        }

        private void tbSampleTime_LostFocus(object sender, RoutedEventArgs e)
        {
            float num;
            string str = (sender as System.Windows.Controls.TextBox).Text;
            // The lower bound is strict: typing 0.1 is rejected, while 0.14 passes and is stored
            // as 0.1.
            if (((!string.IsNullOrEmpty(str) && float.TryParse(str, out num)) && (num > 0.1f)) && (num <= 10f))
            {
                // The group is updated first so its algorithms get the new value, then the model,
                // both with the same rounded value.
                this.m_ShearWaveSpeedGroup.SetSampleTime((float)Math.Round((double)num, 1));
                this.m_ShearWaveSingleModel.m_fltSampleTime = (float)Math.Round((double)num, 1);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(0xd1b4));
            }
            (sender as System.Windows.Controls.TextBox).Text = this.m_ShearWaveSingleModel.m_fltSampleTime.ToString();
        }

        private void tbTrigValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbTrigValue_LostFocus(sender, e);
            }
        }

        private void tbTrigValue_LostFocus(object sender, RoutedEventArgs e)
        {
            int num;
            string str = (sender as System.Windows.Controls.TextBox).Text;
            // Accepts integers 1 to 1000 (0x3e8); 0 and negative values are rejected.
            if (((!string.IsNullOrEmpty(str) && int.TryParse(str, out num)) && (num > 0)) && (num <= 0x3e8))
            {
                // Written to the group, which pushes it to its algorithms, and to the model, so
                // the box and the model's saved settings match.
                this.m_ShearWaveSpeedGroup.SetTrigValue(num);
                this.m_ShearWaveSingleModel.m_nTrigValue = num;
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(0xd1b3));
            }
            (sender as System.Windows.Controls.TextBox).Text = this.m_ShearWaveSingleModel.m_nTrigValue.ToString();
        }
    }
}
