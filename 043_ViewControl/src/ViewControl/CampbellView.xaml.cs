/*
 * Provides the WPF parameter panel for a Campbell chart view. It reads the chart's manual speed
 * range, order limit, order resolution and cycle multiple into its controls, and it writes user
 * edits back through the chart's setters. SetChat or ResetParam calls ReloadParam, which fills the
 * controls while every handler is detached and then attaches them again, so loading values never
 * echoes them back to the chart. The chart's ManualRateEvent rebuilds the resolution choices, and
 * DisposeControl detaches everything. Speed edits are checked against each other, so edits made
 * here cannot put the lower speed above the upper one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Algorithm;
using Display;
using FenbeVel;
using System.Collections.ObjectModel;

namespace ViewControl
{
    /// <summary>
    /// CampbellView.xaml 的交互逻辑
    /// </summary>
    public partial class CampbellView : UserControl, IParamControl
    {
        List<string> lstorder = new List<string>();

        private CampbellChatView chat;
        private const int MaxSpeed = 300000;
        /// <summary>
        /// Local copy of the chart's cycle multiple. ReloadParam refreshes it, and the plus and
        /// minus buttons double or halve it before sending it back.
        /// </summary>
        private float m_cycleMultiple = 1.0f;
        /// <summary>
        /// Backs cbResolution. Because it is an ObservableCollection, clearing and refilling it
        /// updates the list without setting ItemsSource again.
        /// </summary>
        ObservableCollection<float> lstOrderResolution = new ObservableCollection<float>();
        public CampbellView()
        {
            InitializeComponent();
            cbResolution.ItemsSource = lstOrderResolution;
        }

        #region IParamControl 成员

        public UserControl GetParamControl()
        {
            return this;
        }

        //设置图
        public void SetChat(Chat chat, CommonControl control)
        {
            // If chat is not a CampbellChatView, the field becomes null and ReloadParam returns
            // without touching the controls or attaching any handlers.
            this.chat = chat as CampbellChatView;
            ReloadParam();
        }

        //重装参数
        public void ResetParam()
        {
            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {

        }

        public void AddChildControl(UserControl control)
        {
        }
        /// <summary>
        /// This panel offers no sync checkbox, and SetViewSync and AddChildControl do nothing here.
        /// </summary>
        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
            // Detaching ManualRateEvent also removes the chart's delegate reference to this panel.
            DeleteEvents();
        }
        #endregion

        private void ReloadParam()
        {
            if (chat == null)
            {
                return;
            }
            // Detaching first keeps repeated reloads from attaching each handler twice. It also
            // stops the assignments below from firing handlers that would write the same values
            // back to the chart.
            DeleteEvents();
            txtSpeedUp.Value = chat.GetManualUpSpeedValue();
            txtLowSpeed.Value = chat.GetManualLowSpeedValue();
            cbbOrderUp.Text = chat.GetManualUpOrderLimit().ToString();
            m_cycleMultiple = chat.GetCycleMultiple();
            // The resolution list is rebuilt before its Text is set, so the chart's current rate
            // can match one of the new items.
            IsResolutionVisible();
            cbResolution.Text = chat.GetManualOrderRate().ToString();
            AddEvent();
        }

        private void IsResolutionVisible()
        {
            lstOrderResolution.Clear();
            // Walks the powers of two from 1/16 up to 1 and keeps only steps at or above the
            // chart's order offset. With an offset of 0.2 the list becomes 0.25, 0.5, 1, in that
            // order.
            for (int i = 4; i >= 0; i--)    
            {
                float dReasolutionValue = 1f / (float)Math.Pow(2.0, i);
                if (dReasolutionValue >= chat.GetOrderOffset())   
                {
                    lstOrderResolution.Add(dReasolutionValue);
                }
            }
        }

        private void AddEvent()
        {
            txtSpeedUp.ValueChanged += txtSpeedUp_ValueChanged;
            txtLowSpeed.ValueChanged += txtLowSpeed_ValueChanged;
            cbbOrderUp.SelectionChanged += cbbOrderUp_SelectionChanged;
            cbResolution.SelectionChanged += cbResolution_SelectionChanged;
            cbbOrderUp.KeyDown += cbbOrderUp_KeyDown;
            cbbOrderUp.LostFocus += cbbOrderUp_LostFocus;
            btnPlus.Click += btnPlus_Click;
            btnMinus.Click += btnMinus_Click;
            chat.ManualRateEvent += new Action(chat_ManualRateEvent);
        }

        /// <summary>
        /// Removing a delegate that was never added does nothing, so this is safe to call before
        /// the first AddEvent. If chat is not set, only the control handlers are removed.
        /// </summary>
        private void DeleteEvents()
        {
            if (chat != null)
            {
                chat.ManualRateEvent -= new Action(chat_ManualRateEvent);
            }
            txtSpeedUp.ValueChanged -= txtSpeedUp_ValueChanged;
            txtLowSpeed.ValueChanged -= txtLowSpeed_ValueChanged;
            cbbOrderUp.SelectionChanged -= cbbOrderUp_SelectionChanged;
            cbResolution.SelectionChanged -= cbResolution_SelectionChanged;
            cbbOrderUp.KeyDown -= cbbOrderUp_KeyDown;
            cbbOrderUp.LostFocus -= cbbOrderUp_LostFocus;
            btnPlus.Click -= btnPlus_Click;
            btnMinus.Click -= btnMinus_Click;
        }

        private void chat_ManualRateEvent()
        {
            IsResolutionVisible();
        }

        private void cbbOrderUp_LostFocus(object sender, RoutedEventArgs e)
        {
            int line;
            // Text that is not a whole number is ignored, and the chart keeps its previous limit.
            if (!Int32.TryParse(cbbOrderUp.Text.ToString(), out line))
            {
                return;
            }
            chat.SetManualUpOrderLimit(line);
        }

        private void cbbOrderUp_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return commits the typed limit at once. The handler does not read its arguments,
                // so null is passed for both.
                cbbOrderUp_LostFocus(null, null);
            }
        }

        private void cbResolution_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Object obj = cbResolution.SelectedValue;
            float Frequent;
            // The items are floats, so their string form parses back to a float. With no selection
            // nothing changes.
            if (obj == null || !float.TryParse(obj.ToString(), out Frequent))
            {
                return;
            }
            chat.SetManualOrderRate(Frequent);
        }

        void txtLowSpeed_ValueChanged(object sender, RoutedEventArgs e)
        {
            string nSpeed = txtLowSpeed.Text;
            int speed;
            if (string.IsNullOrEmpty(nSpeed) || !int.TryParse(nSpeed, out speed))
            {
                return;
            }
            // Rejects negative values and any value above the current upper speed. With an upper
            // speed of 3000, typing 4000 is ignored.
            if (speed > chat.GetManualUpSpeedValue() || speed < 0)
            {
                return;
            }
            chat.SetManualLowSpeed(speed);
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            // Each press halves the multiple, for example 1 to 0.5 to 0.25, and sends the new
            // value to the chart.
            m_cycleMultiple = m_cycleMultiple / 2.0f;
            chat.SetCycleMultiple(m_cycleMultiple);
        }

        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            // Each press doubles the multiple, for example 1 to 2 to 4.
            m_cycleMultiple = m_cycleMultiple * 2.0f;
            chat.SetCycleMultiple(m_cycleMultiple);
        }

        void txtSpeedUp_ValueChanged(object sender, RoutedEventArgs e)
        {
            string nSpeed = txtSpeedUp.Text;
            int speed;
            if (string.IsNullOrEmpty(nSpeed) || !int.TryParse(nSpeed, out speed))
            {
                return;
            }
            // Mirrors the lower-speed check. With a lower speed of 1000, an upper value of 500 is
            // ignored, which keeps the range ordered.
            if (speed < 0 || speed < chat.GetManualLowSpeedValue())
            {
                return;
            }
            chat.SetManualUpSpeed(speed);
        }

        private void cbbOrderUp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only ComboBoxItem entries are handled here; text typed into the box is committed by
            // the key and focus handlers.
            ComboBoxItem cbi = cbbOrderUp.SelectedItem as ComboBoxItem;
            if (cbi == null)
            {
                return;
            }
            int nSelectLimit;
            Int32.TryParse(cbi.Content.ToString(), out nSelectLimit);
            chat.SetManualUpOrderLimit(nSelectLimit);
        }
    }
}
