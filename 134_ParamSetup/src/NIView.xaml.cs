/*
 * Shows and edits the NI acquisition settings held by the INIControl that the hardware controller
 * supplies: connection status, sampling mode, sample rate, record length, trigger, and per-channel
 * input settings. SetParam must run first to supply the controllers. InitUI then copies the stored
 * HardwareSampleInfo into the controls and into a grid of WpfNI rows. Edit handlers change only
 * those rows and controls, and they raise IsModifyParam. When Set is pressed, CheckParamValid
 * checks the edits and btnSetParam_Click writes them back into HardwareSampleInfo and each
 * ChannelInfo, asks the NI control to apply them, and reloads the view. DisposeControl offers to
 * apply pending edits when the view is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using Channel;
using Algorithm;
using System.ComponentModel;
using System.Collections.ObjectModel;
using FenbeVel;
using ObdeVio;
using ParamSetup;
using MSOffice;

namespace ParamSetup
{
    /// <summary>
    /// NIView.xaml 的交互逻辑
    /// </summary>
    public partial class NIView : UserControl,IParamSetup,IChat,INotifyPropertyChanged
    {
        /// <summary>
        /// Set in SetParam. Every handler that reads or applies settings uses these, so SetParam
        /// must run before InitUI.
        /// </summary>
        private Common.IHardWareCtrl m_HardWareCtrl = null;
        private Common.IMainController m_MainController = null;
        private Common.INIControl m_NIControl = null;
        /// <summary>
        /// Upper limit on the record length, in sample points. CheckParamValid enforces it only in
        /// triggered modes, where the record length is used.
        /// </summary>
        private int MaxDataCount = 2070000;//单通道最大采样点数

        public List<string> ShowContinueSampleFreqList { get; set; }
        public List<string> ShowTrigSampleFreqList { get; set; }
        /// <summary>
        /// One row per channel that appears in both the stored channel list and the online
        /// output-channel list. The grid binds to this collection directly.
        /// </summary>
        private ObservableCollection<WpfNI> ShowChannels = null;
        /// <summary>
        /// Marks unsaved edits. Every edit handler sets it, and InitUI clears it. DisposeControl
        /// reads it to decide whether to offer saving.
        /// </summary>
        public bool IsModifyParam = false;
        /// <summary>
        /// Set only when a row's PFI binding changes. It decides whether btnSetParam_Click also
        /// pushes the channel-to-PFI bindings to HeatFlowParamHelper.
        /// </summary>
        public bool IsChangePFIID = false;
        public NIView()
        {
            InitializeComponent();
            ShowChannels = new ObservableCollection<WpfNI>();
            // Entries use the "K"/"M" suffix form so that FromFreqString and ToFrequenceString can
            // convert them back and forth.
            ShowContinueSampleFreqList = new List<string> { "50K", "100K" };
            ShowTrigSampleFreqList = new List<string> { "50K", "500K", "1M", "5M", "10M", "15M" };
            // Set before AddEvent attaches the unit handler, so this does not run the
            // record-length conversion.
            cmbUnit.SelectedIndex = 0;
        }

        public void SetParam(Common.IMainController maincontroller, Common.IHardWareCtrl hardctrl)
        {
            this.m_MainController = maincontroller;
            this.m_HardWareCtrl = hardctrl;
            // All later reads and writes of sample settings go through this NI control.
            this.m_NIControl = hardctrl.GetNIControl();
            IsChangePFIID = false;
        }

        #region -------------------------------UI----------------------------------
        /// <summary>
        /// The isLoad argument is not read. Handlers are detached while the controls are filled, so
        /// the mode and unit handlers do not reset the sample rate or rewrite the record length.
        /// The modified flag is cleared last, which also clears any flag raised by handlers that
        /// stayed attached during filling.
        /// </summary>
        public void InitUI(bool isLoad)
        {
            RemoveEvent();
            InitUIView();
            AddEvent();//init完成后添加事件
            this.IsModifyParam = false;
        }

        private void InitUIView()
        {
            bool bUseNi;
            string strTargetHost;
            int nTargetPort;
            // Returns whether NI is in use, and fills in the target host and port through out
            // parameters.
            bUseNi = m_NIControl.GetStatus(out strTargetHost, out nTargetPort);

            cbUseNI.IsChecked = bUseNi;
            txtTargetHostIP.Text = strTargetHost;
            txtTargetPort.Text = nTargetPort.ToString();

            HardwareSampleInfo hardInfo = m_NIControl.GetHardwareSampleInfo();
            // The stored mode is one-based and the combo index is zero-based. A stored mode of 2
            // selects index 1, which is continuous sampling. btnSetParam_Click adds the 1 back.
            cmbDHSampleMode.SelectedIndex = hardInfo.m_nDHSampleMode - 1;
            // Must run before the rate is selected. It swaps in the rate list for the current
            // mode, and the stored rate has to match a string in that list.
            InitSampleRate();
            // Formats the stored rate the way the lists do. For example, 1000000 becomes "1M" and
            // 500000 becomes "500K", so it can be selected by value.
            string sampleRate = ToFrequenceString(m_NIControl.GetHardwareSampleInfo().m_dSampleRate);
            cmbSampleRate.SelectedItem = sampleRate;
           
            
            cmbTriggerType.SelectedIndex = hardInfo.m_nTriggerType;
            
            tbTriggerDelay.Text = hardInfo.m_dTriggerDelay.ToString();
            
            cmbUnit.SelectedIndex = hardInfo.m_nUnitIndex;
            switch (cmbUnit.SelectedIndex)
            {
                case 0:
                    // Unit 0 shows the record length in milliseconds: points divided by rate,
                    // times 1000. For example, 50000 points at 50000 Hz show as 1000.
                    tbNumOfRecord.Text = ((hardInfo.m_nNumOfRecord / hardInfo.m_dSampleRate) * 1000).ToString();
                    break;
                case 1:
                    tbNumOfRecord.Text = hardInfo.m_nNumOfRecord.ToString();
                    break;
            }

            List<HardChannel> hardlist = m_MainController.GetOnLineGroupChannelManage().GetAllOutDataChannel();
            ShowChannels.Clear();
            foreach (ChannelInfo tmp2 in hardInfo.m_lstChannelInfo)
            {
                // Channels with slot -1 get no row.
                if (tmp2.m_nSlotNumber == -1)
                    continue;
                int chnid = tmp2.m_nChannelID;
                // A channel also needs a matching channel ID in the online output-channel list.
                // Otherwise it is left out of the grid.
                HardChannel tmphard = hardlist.Find(F => F.m_nChannelID == chnid);
                if (tmphard == null)
                    continue;
                WpfNI wniChn = WpfNI.CreateWPFNI(tmp2, tmphard);
                this.ShowChannels.Add(wniChn);
            }

            datagrid.ItemsSource = ShowChannels;
            SetHeadDetail();
        }

        private void SetHeadDetail()
        {
            if (ShowChannels.Count == 0)
                return;
            WpfNI currentchannel=null;
            if (datagrid.SelectedItem == null)
            {
                currentchannel = ShowChannels[0];
            }
            else
            {
                currentchannel = datagrid.SelectedItem as WpfNI;
            }
        }

        /// <summary>
        /// Parses rate strings such as "500K", "1M" or "50Khz", case-insensitively. An "HZ" suffix
        /// is removed first. Then "K" multiplies by 1000 and "M" by 1000000, so "15M" gives
        /// 15000000. A bare number is returned as it is. Parsing goes through Convert.ToSingle, so
        /// text that is not a number throws.
        /// </summary>
        public double FromFreqString(string frequence)
        {
            string sRate = frequence.ToUpper();
            if (sRate.EndsWith("HZ"))
                sRate = sRate.Replace("HZ", string.Empty);
           
            if (sRate.EndsWith("K"))
                return Convert.ToSingle(sRate.Replace("K", string.Empty)) * 1000;

            if (sRate.EndsWith("M"))
                return Convert.ToSingle(sRate.Replace("M", string.Empty)) * 1000 * 1000;
            return Convert.ToSingle(sRate);
        }

        /// <summary>
        /// The inverse of FromFreqString. Values below 1000 stay plain. Values below 1000000 get
        /// "K", so 50000 becomes "50K". Larger values get "M", so 5000000 becomes "5M".
        /// </summary>
        public string ToFrequenceString(double frequence)
        {
            if (frequence < 1000)
                return frequence.ToString();

            double fRate = frequence / 1000;
            if (fRate < 1000)
                return fRate + "K";
            return string.Format("{0}M", (fRate / 1000));
        }
        #endregion


        #region------------------剔除事件------------------------

        /// <summary>
        /// Paired with AddEvent around InitUIView. Only these two handlers are detached.
        /// </summary>
        private void RemoveEvent()
        {
            cmbDHSampleMode.SelectionChanged -= new SelectionChangedEventHandler(cmbDHSampleMode_SelectionChanged);
            cmbUnit.SelectionChanged -= new SelectionChangedEventHandler(cmbUnit_SelectionChanged);
        }
        #endregion


        #region------------------添加事件------------------------

        private void AddEvent()
        {
            cmbDHSampleMode.SelectionChanged += new SelectionChangedEventHandler(cmbDHSampleMode_SelectionChanged);      
            cmbUnit.SelectionChanged += new SelectionChangedEventHandler(cmbUnit_SelectionChanged);
        }
        #endregion

        #region --------------------------------------------------------采样率、通道相关事件------------------------------

        #endregion


        #region---公共函数--从"1K"转换成"1000"

        /// <summary>
        /// Combo index 1 means continuous sampling. It gets the short continuous rate list and
        /// hides every trigger and record-length control. Every other index gets the triggered rate
        /// list and shows those controls.
        /// </summary>
        private void InitSampleRate()
        {
            int nSampleMode = cmbDHSampleMode.SelectedIndex;//1为连续采样 其余为触发采样

            bool isAlone = (nSampleMode == 1 );
            if (nSampleMode == 1)
            {
                cmbSampleRate.ItemsSource = ShowContinueSampleFreqList;
            }
            else
            {
                cmbSampleRate.ItemsSource = ShowTrigSampleFreqList;
            }

            cmbTriggerType.Visibility = tbTriggertype.Visibility = lbNumRec.Visibility = tbNumOfRecord.Visibility
                = cmbUnit.Visibility = lbTriggerDelay.Visibility = tbTriggerDelay.Visibility = (isAlone ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// The old selection may not exist in the new list, so the first entry is chosen. That is
        /// "50K" in both lists.
        /// </summary>
        private void cmbDHSampleMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InitSampleRate();
            cmbSampleRate.SelectedIndex = 0;
            IsModifyParam = true;
        }

        /// <summary>
        /// Converts the stored record length, not the text currently shown, into the chosen unit,
        /// using the currently selected rate. For example, 100000 points at "1M" show as 100 in
        /// milliseconds. A rate must be selected, because SelectedItem is converted to a string.
        /// </summary>
        private void cmbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            int unitIndex=cmb.SelectedIndex ;
            HardwareSampleInfo hardInfo = m_NIControl.GetHardwareSampleInfo();
            double dbRate = FromFreqString(cmbSampleRate.SelectedItem.ToString());
            switch (unitIndex)
            {
                case 0:
                    tbNumOfRecord.Text = ((hardInfo.m_nNumOfRecord / dbRate) * 1000).ToString(); 
                    break;
                case 1:
                    tbNumOfRecord.Text = hardInfo.m_nNumOfRecord.ToString();
                    break;
            }
            IsModifyParam = true;
        }
        #endregion
        #region---------------------通道参数控件事件---------------------
        /// <summary>
        /// Compares the parsed value with the committed ChannelInfo value, not with the row's
        /// current value. A new value is put on the row and copied to the other channel in the same
        /// slot. Text that does not parse, or that equals the committed value, puts the committed
        /// value back on the row.
        /// </summary>
        private void tbVerticalRange_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            WpfNI ni=textbox.DataContext as WpfNI;
            string currentText = (sender as TextBox).Text;
            float value;
            if (float.TryParse(textbox.Text, out value))
            {
                if (ni.m_ChannelInfo.m_dVerticalRange != value)
                {
                    ni.VerticalRange = value;
                    WpfNI othChn = GetSameSlotNIChn(ni);
                    if (othChn != null)
                        othChn.VerticalRange = value;
                    IsModifyParam = true;
                    return;
                }
            }
            ni.VerticalRange = ni.m_ChannelInfo.m_dVerticalRange;
        }

        /// <summary>
        /// Return commits the same way as leaving the box.
        /// </summary>
        private void tbVerticalRange_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbVerticalRange_LostFocus(sender, e);
            }
        }

        private void cmbVerticalRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            WpfNI ni = cmb.DataContext as WpfNI;
            // Combo items are parsed as whole numbers, so every entry must be integer text.
            int verticalrange =int.Parse( cmb.SelectedItem.ToString());
            if (ni.VerticalRange != verticalrange)
            {
                ni.VerticalRange = verticalrange;
                IsModifyParam = true;
            }
            
        }

        /// <summary>
        /// Same commit-or-revert rule as the vertical range, except the offset is not copied to the
        /// channel that shares the slot.
        /// </summary>
        private void tbVerticalOffset_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            WpfNI ni = textbox.DataContext as WpfNI;
            string currentText = (sender as TextBox).Text;
            float value;
            if (float.TryParse(textbox.Text, out value))
            {
                if (ni.m_ChannelInfo.m_dVerticalOffset != value)
                {
                    ni.VerticalOffset = value;
                    IsModifyParam = true;
                    return;
                }
            }
            ni.VerticalOffset = ni.m_ChannelInfo.m_dVerticalOffset;
        }

        private void tbVerticalOffset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbVerticalOffset_LostFocus(sender, e);
            }
        }


        /// <summary>
        /// The combo index is stored as the coupling code. It is only marked modified when the code
        /// actually changes.
        /// </summary>
        private void cmbVerticalCoupling_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            WpfNI ni = cmb.DataContext as WpfNI;
            int vertical = cmb.SelectedIndex;
            if (ni.VerticalCoupling != vertical)
            {
                ni.VerticalCoupling = vertical;
                IsModifyParam = true;
            }
        }

        /// <summary>
        /// Accepts any number that differs from the committed attenuation. Otherwise the committed
        /// value is put back.
        /// </summary>
        private void tbProbeAttenuation_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            WpfNI ni = textbox.DataContext as WpfNI;
            string currentText = (sender as TextBox).Text;
            float value;
            if (float.TryParse(textbox.Text, out value))
            {
                if (ni.m_ChannelInfo.m_dProbeAttenuation != value)
                {
                    ni.ProbeAttenuation = value;
                    IsModifyParam = true;
                    return;
                }
            }
            ni.ProbeAttenuation = ni.m_ChannelInfo.m_dProbeAttenuation;
        }

        private void tbProbeAttenuation_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbProbeAttenuation_LostFocus(sender, e);
            }
        }

        private void cmbInputImpedance_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            WpfNI ni = cmb.DataContext as WpfNI;
            // The cast requires the combo items to be boxed ints, such as 50 or 1000000, which the
            // header menu also uses.
            int impedance = (int)cmb.SelectedItem;
            if (ni.InputImpedance != impedance)
            {
                ni.InputImpedance = impedance;
                IsModifyParam = true;
            }
        }

        /// <summary>
        /// Like the vertical range, a changed bandwidth limit is also copied to the other channel
        /// in the same slot.
        /// </summary>
        private void tbInputFrequencyMax_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            WpfNI ni = textbox.DataContext as WpfNI;
            string currentText = (sender as TextBox).Text;
            float value;
            if (float.TryParse(textbox.Text, out value))
            {
                if (ni.m_ChannelInfo.m_dInputFrequencyMax != value)
                {
                    ni.InputFrequencyMax = value;
                    WpfNI othChn = GetSameSlotNIChn(ni);
                    if (othChn != null)
                        othChn.InputFrequencyMax = value;
                    IsModifyParam = true;
                    return;
                }
            }
            ni.InputFrequencyMax = ni.m_ChannelInfo.m_dInputFrequencyMax;
        }

        private void tbInputFrequencyMax_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbInputFrequencyMax_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Clicking toggles the row. Turning one row on clears the flag on every other row, so
        /// clicks here leave at most one trigger channel. Turning a row off leaves no trigger
        /// channel, which CheckParamValid rejects for trigger types other than 2.
        /// </summary>
        private void ImageTrigChn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image image = sender as Image;
            WpfNI ni = image.DataContext as WpfNI;
            ni.TrigChn = !ni.TrigChn;
            if (ni.TrigChn)
            {
                foreach (WpfNI tmpwpf in ShowChannels)
                {
                    if (tmpwpf == ni)
                        continue;
                    tmpwpf.TrigChn = false;
                }

            }
            IsModifyParam = true;
        }

        /// <summary>
        /// Parsed as double, unlike the float fields above. It still uses the same rule: revert
        /// unless the value differs from the committed level.
        /// </summary>
        private void tbTriggerLevel_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            WpfNI ni = textbox.DataContext as WpfNI;
            string currentText = (sender as TextBox).Text;
            double value;
            if (double.TryParse(textbox.Text, out value))
            {
                if (ni.m_ChannelInfo.m_dTriggerLevel != value)
                {
                    ni.TriggerLevel = value;
                    IsModifyParam = true;
                    return;
                }
            }
            ni.TriggerLevel = ni.m_ChannelInfo.m_dTriggerLevel;
        }

        private void tbTriggerLevel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbTriggerLevel_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Toggles between slope 1 and slope 0. Any stored value other than 1 becomes 1.
        /// </summary>
        private void ImageSlope_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image image = sender as Image;
            WpfNI ni = image.DataContext as WpfNI;
            if (ni.TriggerSlope == 1)
            {
                ni.TriggerSlope = 0;
            }
            else
            {
                ni.TriggerSlope = 1;
            }
            IsModifyParam = true;
        }

        #endregion
        #region -------------------采样参数控件事件---------------------

        /// <summary>
        /// 检查参数的合法性
        /// </summary>
        /// <returns></returns>
        private bool CheckParamValid()
        {
            // Every failed check shows a message, and most of them also rewrite the offending
            // input. Record-length and delay problems let the later checks still run.
            // Trigger-channel problems return at once.
            HardwareSampleInfo hardInfo = m_NIControl.GetHardwareSampleInfo();
            bool isValid = true;
            //采样率
            double dbRate = FromFreqString(cmbSampleRate.SelectedItem.ToString());
            //采样数
            int intRecords = 0;

            switch (cmbUnit.SelectedIndex)
            {
                case 0:
                    // Milliseconds are converted to points as ms × rate / 1000 and truncated. For
                    // example, 20 ms at 500K gives 10000 points. Text that is not a number throws
                    // here.
                    intRecords = (int)(double.Parse(tbNumOfRecord.Text) * dbRate / 1000);
                    break;
                case 1:
                    if(!int.TryParse(tbNumOfRecord.Text,out intRecords))
                    {
                        tbNumOfRecord.Text = "0";
                        isValid = false;
                        DHMsgBox.Show(MultiLanguage.GetText(52600), DHMsgBoxIcon.Information, null, false,9);
                    }
                    break;
            }

            // Continuous mode, index 1, skips every check below, so only the unit parse can fail
            // in that mode.
            if (cmbDHSampleMode.SelectedIndex != 1)
            {
                if (intRecords > MaxDataCount && (cmbDHSampleMode.SelectedIndex != 1))
                {
                    isValid = false;
                    switch (cmbUnit.SelectedIndex)
                    {
                        case 0:
                            // Shows the limit in the chosen unit. At "1M", 2070000 points show as
                            // 2070 ms.
                            tbNumOfRecord.Text = ((MaxDataCount / dbRate) * 1000).ToString();
                            break;
                        case 1:
                            tbNumOfRecord.Text = MaxDataCount.ToString();
                            break;
                    }
                    DHMsgBox.Show(MultiLanguage.GetText(52580), DHMsgBoxIcon.Information, null, false,9);
                    intRecords = MaxDataCount;    
                }
                // The delay is entered in milliseconds and converted to points the same way. It
                // must be smaller than the record length. For example, 10 ms at 1M is 10000
                // points, which fails against a 5000-point record, and the delay is reset to 0.
                double dTriggerDelayPoint = (float.Parse(tbTriggerDelay.Text.ToString()) * dbRate) / 1000;
                if (dTriggerDelayPoint >= intRecords && (cmbDHSampleMode.SelectedIndex != 1))
                {
                    isValid = false;
                    tbTriggerDelay.Text = "0";
                    DHMsgBox.Show(MultiLanguage.GetText(52596), DHMsgBoxIcon.Information, null, false,9);
                }

                // Trigger type 2 skips the trigger-channel checks. Every other type needs a
                // trigger channel, and the first flagged row is taken.
                if (cmbTriggerType.SelectedIndex != 2)
                {
                    WpfNI currentTrigger = null;
                    foreach (WpfNI wpfni in ShowChannels)
                    {
                        if (wpfni.TrigChn)
                        {
                            currentTrigger = wpfni;
                            break;
                        }
                    }
                    if (currentTrigger == null)
                    {
                        DHMsgBox.Show(MultiLanguage.GetText(52597), DHMsgBoxIcon.Information, null, false,9);
                        isValid = false;
                        return isValid;
                    }
                    if (cmbTriggerType.SelectedIndex == 0)
                    {
                        // For type 0 the level must lie within ±VerticalRange of the trigger
                        // channel. Out-of-range levels are clamped to the nearer bound. For
                        // example, 7 with range 5 becomes 5, and -7 becomes -5.
                        if (Math.Abs(currentTrigger.TriggerLevel) > currentTrigger.VerticalRange)
                        {
                            DHMsgBox.Show(MultiLanguage.GetText(52598), DHMsgBoxIcon.Information, null, false,9);
                            currentTrigger.TriggerLevel = currentTrigger.TriggerLevel > 0 ? currentTrigger.VerticalRange : -currentTrigger.VerticalRange;
                            isValid = false;
                            return isValid;
                        }
                    }
                    else if (cmbTriggerType.SelectedIndex == 1)
                    {
                        // For type 1 the limit is a fixed ±2.5 regardless of range, and an
                        // out-of-range level is reset to 0.
                        if (Math.Abs(currentTrigger.TriggerLevel) > 2.5)
                        {
                            DHMsgBox.Show(MultiLanguage.GetText(52599), DHMsgBoxIcon.Information, null, false,9);
                            currentTrigger.TriggerLevel = 0;
                            isValid = false;
                            return isValid;
                        }
                    }
                }

            }
          
            return isValid;
        }

        /// <summary>
        /// 设置采样参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetParam_Click(object sender, RoutedEventArgs e)
        {
            bool isValid = CheckParamValid();
            if (!isValid)
            {
                return;
            }
            // Three parallel lists with one entry per shown row, in grid order. They are used only
            // if a PFI binding changed.
            List<int> NI_Machine_ID = new List<int>();
            List<int> NI_Mac_chn_ID = new List<int>();
            List<int> NI_PFI_IDs=new List<int>();

            double dbRate = FromFreqString(cmbSampleRate.SelectedItem.ToString());

            HardwareSampleInfo hardInfo = m_NIControl.GetHardwareSampleInfo();
            // Converts back from the zero-based combo index to the stored one-based mode.
            hardInfo.m_nDHSampleMode = cmbDHSampleMode.SelectedIndex + 1;
            hardInfo.m_nTriggerType = cmbTriggerType.SelectedIndex;
            hardInfo.m_dTriggerDelay = double.Parse(tbTriggerDelay.Text);
            hardInfo.m_dSampleRate = dbRate;
            hardInfo.m_nUnitIndex = cmbUnit.SelectedIndex;
            // The record length is written only for triggered modes. In continuous mode the stored
            // value is left as it was.
            if (cmbDHSampleMode.SelectedIndex != 1)
            {
                switch (cmbUnit.SelectedIndex)
                {
                    case 0:
                        hardInfo.m_nNumOfRecord = (int)(double.Parse(tbNumOfRecord.Text) * dbRate / 1000);
                        break;
                    case 1:
                        hardInfo.m_nNumOfRecord = int.Parse(tbNumOfRecord.Text);
                        break;
                }
            }

            foreach (WpfNI wpfni in ShowChannels)
            {
                // Copies each row's edited values into its ChannelInfo. Until this point, row
                // edits stay separate from the committed values that the LostFocus handlers revert
                // to.
                wpfni.m_ChannelInfo.m_dVerticalRange = wpfni.VerticalRange;
                wpfni.m_ChannelInfo.m_dVerticalOffset = wpfni.VerticalOffset;
                wpfni.m_ChannelInfo.m_VerticalCoupling = wpfni.VerticalCoupling;
                wpfni.m_ChannelInfo.m_dProbeAttenuation = wpfni.ProbeAttenuation;
                wpfni.m_ChannelInfo.m_dInputFrequencyMax = wpfni.InputFrequencyMax;
                wpfni.m_ChannelInfo.m_nInputImpedance = wpfni.InputImpedance;
                wpfni.m_ChannelInfo.m_bTrigChn = wpfni.TrigChn;
                wpfni.m_ChannelInfo.m_dTriggerLevel = wpfni.TriggerLevel;
                wpfni.m_ChannelInfo.m_nTriggerSlope = wpfni.TriggerSlope;
                // Combo index 0 is stored as PFI ID -1, and index n as n-1.
                wpfni.m_ChannelInfo.m_nPFIID = wpfni.BindPFIIndex -1;
                wpfni.m_ChannelInfo.m_dSampleRateMin = dbRate;
                // The measure-type combo index is stored with 151 added, so index 2 is stored as
                // 153.
                wpfni.m_ChannelInfo.m_nMeasureType = wpfni.MeasureType+151;
                wpfni.m_ChannelInfo.m_nSensorType = wpfni.SensorType;

                NI_Machine_ID.Add(wpfni.m_HardChannel.m_nMachineID);
                NI_Mac_chn_ID.Add(wpfni.m_HardChannel.m_nMacChnID);
                NI_PFI_IDs.Add(wpfni.m_ChannelInfo.m_nPFIID);
            }
            // Called without arguments, after the sample info and channel fields above have been
            // written.
            m_NIControl.SetNIOutDataChannelParam();

            // Reloads every control from the stored settings and clears IsModifyParam. It runs
            // before the PFI push, which uses the lists collected above.
            InitUI(true);
            if(IsChangePFIID)
                MSOffice.HeatFlowParamHelper.FillNIChannelBindChannel(NI_Machine_ID, NI_Mac_chn_ID, NI_PFI_IDs);
            IsChangePFIID = false;
        }
       

        #endregion

        #region IParamSetup 成员

        public void UpdateDataSource(object sender, Algorithm.DataChangedEventArgs args)
        {
        }

        public void RefreshChat()
        {
        }

        public void WaitChatRefresh()
        {
        }

        public bool PrepareSample(Sample_Info sampleinfo)
        {
            // Always reports ready after the call.
            this.SetIsCanModifyParam();
            return true;
        }

        public bool EndSample()
        {
            return true;
        }

        public void StartReCal(List<string> ListRunNumber)
        {
        }

        public void EndReCal(List<string> ListRunNumber)
        {
        }

        #endregion

        #region IParamSetup 成员
        public void GetMinContinueDataCount(ref int nBlockSize)
        {
        }

        private void SetIsCanModifyParam()
        {
        }
        private bool _IsCanModifyParam = true;
        private bool IsCanModifyParam
        {
            get
            {
                return this._IsCanModifyParam;
            }
            set
            {
                if (this._IsCanModifyParam != value)
                {
                    this._IsCanModifyParam = value;
                }
            }
        }

        /// <summary>
        /// The view returns itself as the control to host.
        /// </summary>
        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// With unsaved edits, a Question box is shown. A positive answer runs the same path as the
        /// Set button. That path does not use its sender and event arguments, so passing null is
        /// harmless. If validation fails, nothing is applied.
        /// </summary>
        public void DisposeControl()
        {
            if (IsModifyParam)
            {
                if (DHMsgBox.Show(MultiLanguage.GetText(52576), DHMsgBoxIcon.Question, null, false, 9))
                    btnSetParam_Click(null,null);
            }
        }
        #endregion


        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // The event is raised only when at least one handler is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Applies the "use NI" checkbox, host and port to the NI control, then reloads the view on
        /// success. A connection failure shows the same message as a port that is not a number. The
        /// tip is hidden on both paths.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            int nPort;
            if (!int.TryParse(txtTargetPort.Text, out nPort))
            {
                DHMsgBox.Show(52565, DHMsgBoxIcon.Error, null, false,9);
                return;
            }
            m_MainController.ShowTip(MultiLanguage.GetText(52535), false);
            m_MainController.StopSample(false);
            // Sampling is stopped before the connection settings change. A port that is not a
            // number is reported before sampling is stopped.
            bool bRet = m_NIControl.SetStatus(cbUseNI.IsChecked == true,txtTargetHostIP.Text, nPort);
            if (bRet)
            {
                InitUI(true);
            }
            else
            {
                DHMsgBox.Show(52565, DHMsgBoxIcon.Error, null, false,9);
            }
            m_MainController.HideTip();
        }

        private void cmbTriggerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsModifyParam = true;
        }


        private void cmbSampleRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsModifyParam = true;
        }

        /// <summary>
        /// Accepts any non-negative number and only marks the setting modified. The value is saved
        /// only by Set. Anything else restores the stored delay.
        /// </summary>
        private void tbTriggerDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            string currentText = (sender as TextBox).Text;
            float f;
            if (float.TryParse(currentText, out f) && f >= 0)
            {
                IsModifyParam = true;
                return;
            }

            (sender as TextBox).Text = m_NIControl.GetHardwareSampleInfo().m_dTriggerDelay.ToString();
           
        }

        /// <summary>
        /// Any key press marks the settings modified, not only Return.
        /// </summary>
        private void tbTriggerDelay_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbTriggerDelay_LostFocus(sender, null);
            }
            IsModifyParam = true;
        }

        /// <summary>
        /// Only checks that the text is a non-negative number. The range against the sample rate
        /// and the limit is checked by CheckParamValid. Bad text is replaced with the stored point
        /// count.
        /// </summary>
        private void tbNumOfRecord_LostFocus(object sender, RoutedEventArgs e)
        {
            string currentText = (sender as TextBox).Text;
            float f;

            if (float.TryParse(currentText, out f) && f >= 0)
            {
                IsModifyParam = true;
                return;
            }
            (sender as TextBox).Text = m_NIControl.GetHardwareSampleInfo().m_nNumOfRecord.ToString();
        }

        private void tbNumOfRecord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbNumOfRecord_LostFocus(sender, null);
            }
            IsModifyParam = true;
        }

        /// <summary>
        /// Unchecking turns NI off at once with the current host and port, without waiting for the
        /// refresh button. The view is reloaded only if the NI control accepts the change.
        /// </summary>
        private void cbUseNI_Unchecked(object sender, RoutedEventArgs e)
        {
            bool bRet = m_NIControl.SetStatus(false, txtTargetHostIP.Text, int.Parse(txtTargetPort.Text));
            if (bRet)
            {
                InitUI(true);
            }
        }

        /// <summary>
        /// Expects each header to be a Grid with the Label as child 0 and its Popup as child 1.
        /// Clicking toggles the popup.
        /// </summary>
        public void Label_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Popup popup = (((sender as Label).Parent) as Grid).Children[1] as Popup;
            popup.IsOpen = !popup.IsOpen;
        }

        public void Label_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering only opens the popup. Closing it is left to the leave and move handlers.
            Popup popup = (((sender as Label).Parent) as Grid).Children[1] as Popup;
            if (!popup.IsOpen)
                popup.IsOpen = true;
        }

        public void Header_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The popup content's parent is the Popup itself. Leaving it closes the popup.
            Popup popup = (((sender as ItemsControl).Parent)) as Popup;
            if (popup != null)
                popup.IsOpen = false;
        }

        /// <summary>
        /// Uses the pointer position relative to the header label.
        /// </summary>
        public void Container_MouseMove(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == null)
                return;
            Label label = grid.Children[0] as Label;
            
            Popup popup = grid.Children[1] as Popup;
            
            Point point=e.GetPosition(label);
            // Closes when the pointer is above the label, or beside it on the left or right within
            // the label's height. Any point over the label or below its bottom edge keeps the
            // popup open.
            if (point.X < 0 && point.Y < label.ActualHeight || point.Y < 0 || (
                point.X > label.ActualWidth && point.Y < label.ActualHeight))
                popup.IsOpen = false;
            else
                popup.IsOpen = true;

        }

        /// <summary>
        /// Header menu for vertical range. range10 sets 5, range2 sets 1, and any other item sets
        /// 0. The value goes to every selected row, or to all rows when none is selected.
        /// </summary>
        private void cmbVerticalRangeHeader_Click(object sender, RoutedEventArgs e)
        {
            Double range = 0;
            MenuItem item = e.OriginalSource as MenuItem;
            if (item == range10)
                range = 5;
            else if (item == range2)
                range = 1;
            IList selecteditems = datagrid.SelectedItems;
            WpfNI niChn ;
            if (selecteditems.Count == 0)
            {
                foreach (WpfNI tmp in ShowChannels)
                {
                    tmp.VerticalRange = range;
                }
            }
            else
            {
                foreach (object tmp in selecteditems)
                {
                    niChn= tmp as WpfNI;
                    niChn.VerticalRange = range;
                }
            }
            IsModifyParam = true;
        }

        /// <summary>
        /// Header menu for coupling: AC 0, DC 1, GND 2. It follows the same rule: selected rows, or
        /// all rows when none is selected.
        /// </summary>
        private void cmbVerticalCouplingHeader_Click(object sender, RoutedEventArgs e)
        {
            int coupling = 0;
            MenuItem item = e.OriginalSource as MenuItem;
            if (item == couplingAC)
                coupling = 0;
            else if (item == couplingDC)
                coupling = 1;
            else if (item == couplingGND)
                coupling = 2;
            IList selecteditems = datagrid.SelectedItems;
            WpfNI niChn;
            if (selecteditems.Count == 0)
            {
                foreach (WpfNI tmp in ShowChannels)
                {
                    tmp.VerticalCoupling = coupling;
                }
            }
            else
            {
                foreach (object tmp in selecteditems)
                {
                    niChn = tmp as WpfNI;
                    niChn.VerticalCoupling = coupling;
                }
            }
            IsModifyParam = true;
        }

        /// <summary>
        /// Header menu for impedance: 1000000 or 50, else 0. The values are ints, matching the cast
        /// in cmbInputImpedance_SelectionChanged.
        /// </summary>
        private void cmbInputImpedanceHeader_Click(object sender, RoutedEventArgs e)
        {
            int inputimpedance = 0;
            MenuItem item = e.OriginalSource as MenuItem;
            if (item == inputImpedance1M)
                inputimpedance = 1000000;
            else if (item == inputImpedance50)
                inputimpedance = 50;
            IList selecteditems = datagrid.SelectedItems;
            WpfNI niChn;
            if (selecteditems.Count == 0)
            {
                foreach (WpfNI tmp in ShowChannels)
                {
                    tmp.InputImpedance = inputimpedance;
                }
            }
            else
            {
                foreach (object tmp in selecteditems)
                {
                    niChn = tmp as WpfNI;
                    niChn.InputImpedance = inputimpedance;
                }
            }
            IsModifyParam = true;
        }

        /// <summary>
        /// Header menu for trigger slope: up is 1, down is 0. It uses the same codes as the slope
        /// toggle.
        /// </summary>
        private void cmbTriggerSlopeHeader_Click(object sender, RoutedEventArgs e)
        {
            int triggerslope = 0;
            MenuItem item = e.OriginalSource as MenuItem;
            if (item == upSlope)
                triggerslope = 1;
            else if (item == downSlope)
                triggerslope = 0;
            IList selecteditems = datagrid.SelectedItems;
            WpfNI niChn;
            if (selecteditems.Count == 0)
            {
                foreach (WpfNI tmp in ShowChannels)
                {
                    tmp.TriggerSlope = triggerslope;
                }
            }
            else
            {
                foreach (object tmp in selecteditems)
                {
                    niChn = tmp as WpfNI;
                    niChn.TriggerSlope = triggerslope;
                }
            }
            IsModifyParam = true;
        }

        /// <summary>
        /// Also raises IsChangePFIID, so that Set pushes the new bindings to HeatFlowParamHelper.
        /// </summary>
        private void cmbBindPFI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            WpfNI ni = cmb.DataContext as WpfNI;
            int pfiindex = cmb.SelectedIndex;
            if (ni.BindPFIIndex != pfiindex)
            {
                ni.BindPFIIndex = pfiindex;
                IsModifyParam = true;
                IsChangePFIID = true;
            }
        }

        private void cmbMeasureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            WpfNI ni = cmb.DataContext as WpfNI;
            int measuretype = cmb.SelectedIndex;
            if (ni.MeasureType != measuretype)
            {
                ni.MeasureType = measuretype;
                IsModifyParam = true;
            }
        }

        /// <summary>
        /// Items measuretype0 to measuretype5 give codes 0 to 5. They apply to selected rows, or to
        /// all rows when none is selected. The 151 offset is added only when the settings are
        /// applied.
        /// </summary>
        private void cmbMeasureTypeHeader_Click(object sender, RoutedEventArgs e)
        {
            int measuretype = 0;
            MenuItem item = e.OriginalSource as MenuItem;
            if (item == measuretype0)
                measuretype = 0;
            else if (item == measuretype1)
                measuretype = 1;
            else if (item == measuretype2)
                measuretype = 2;
            else if (item == measuretype3)
                measuretype = 3;
            else if (item == measuretype4)
                measuretype = 4;
            else if (item == measuretype5)
                measuretype = 5;
            IList selecteditems = datagrid.SelectedItems;
            WpfNI niChn;
            if (selecteditems.Count == 0)
            {
                foreach (WpfNI tmp in ShowChannels)
                {
                    tmp.MeasureType = measuretype;
                }
            }
            else
            {
                foreach (object tmp in selecteditems)
                {
                    niChn = tmp as WpfNI;
                    niChn.MeasureType = measuretype;
                }
            }
            IsModifyParam = true;
        }

        /// <summary>
        /// The combo index is stored as the sensor type directly, without an offset.
        /// </summary>
        private void cmbSensorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            WpfNI ni = cmb.DataContext as WpfNI;
            int sensortype = cmb.SelectedIndex;
            if (ni.SensorType != sensortype)
            {
                ni.SensorType = sensortype;
                IsModifyParam = true;
            }
        }

        /// <summary>
        /// Finds the first other row in the same slot, judged by a different channel name. Returns
        /// null when the channel is alone in its slot.
        /// </summary>
        private WpfNI GetSameSlotNIChn(WpfNI currentchn)
        {
            WpfNI othChn = null;
            foreach (WpfNI chn in ShowChannels)
            {
                if (chn.m_ChannelInfo.m_nSlotNumber == currentchn.m_ChannelInfo.m_nSlotNumber &&
                    chn.m_ChannelInfo.m_ChnName != currentchn.m_ChannelInfo.m_ChnName)
                {
                    othChn = chn;
                    break;
                }
            }
            return othChn;
        }

    }
}
