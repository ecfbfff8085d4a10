/*
 * Runs the parameter panel of the wavelet view: it gets a WaveletChat and its owning
 * WaveletControl through SetChat, then sends user edits as ExtFun.SendCmd(chat, 140, key, value)
 * with string keys such as "WaveletType", "DoWavelet", "NoiseFall", "ZF" and "ChangeBoundary".
 * Data flows back through the chat's WaveletDataChanged event, which refills the inputs and resets
 * the analysis toggle, and through BoundaryChanged, which sets the six nb boxes. zfInfo is shared
 * by the ZF controls and resent whenever it changes. SetChat must run before the list handlers,
 * because FillListBox and the save and delete buttons reach the project through m_WaveletControl.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using FenbeVel;
using Algorithm;

using Display;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// WaveletView.xaml 的交互逻辑
    /// </summary>
    public partial class WaveletView : UserControl, IParamControl
    {
        /// <summary>
        /// Stays null until SetChat gets a WaveletChat; most handlers do nothing while it is null.
        /// </summary>
        WaveletChat chat;
        WaveletControl m_WaveletControl;
        /// <summary>
        /// The last result from OnWaveletDataChanged, kept so that ViewSetUp can rebuild the noise
        /// rows when the noise view is chosen.
        /// </summary>
        WaveletEventArgs waveletArgs;
        ZFInfo zfInfo = new ZFInfo();
        /// <summary>
        /// Bound to m_NosiseSignalListBox and rebuilt only by FillListBox.
        /// </summary>
        ObservableCollection<WpfOutSignal> m_Signals;

        public WaveletView()
        {
            InitializeComponent();

            expParaSetup.Header = MultiLanguage.GetText(751);
            tbPointsCount.Text = MultiLanguage.GetText(5010);
            tbWaveletType.Text = MultiLanguage.GetText(18002);
            tbWaveletDeep.Text = MultiLanguage.GetText(18003);
            btnAnalysis.Content = MultiLanguage.GetText(2);

            expViewSetup.Header = MultiLanguage.GetText(18004);
            rbtnCurve.Content = MultiLanguage.GetText(18005);
            rbtnNoise.Content = MultiLanguage.GetText(18006);
            rbtnZF.Content = MultiLanguage.GetText(18007);

            // Both controls bind to the same zfInfo, so edits made through their bindings raise
            // the PropertyChanged handler below.
            stkpZF.DataContext = nbShowCount.DataContext = zfInfo;
            zfInfo.PropertyChanged += (d, e) =>
            {
                // Sends the whole ZFInfo object under "ZF", not only the property that changed.
                ExtFun.SendCmd(chat, 140, "ZF", zfInfo);
            };

            m_Signals = new ObservableCollection<WpfOutSignal>();

            m_NosiseSignalListBox.ItemsSource = m_Signals;
        }

        #region IParamControl 成员

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            WaveletChat wChat = chat as WaveletChat;
            // Handlers are attached only while no chat is held, so calling again with the same
            // chat does not subscribe twice. A different chat passed later is stored but gets no
            // handlers.
            if (this.chat == null && wChat != null)
            {
                wChat.WaveletDataChanged += new EventHandler<WaveletEventArgs>(OnWaveletDataChanged);
                wChat.BoundaryChanged += new Action<BoundaryChangeData, bool>(OnBoundaryChangedFromView);
            }
            // Stored even when the cast fails, and a null chat then makes most handlers skip their
            // work.
            this.chat = wChat;

            m_WaveletControl = control as WaveletControl;
            // If a chat is set, ReloadParam selects the first wavelet type and fills the noise
            // list through m_WaveletControl.
            ReloadParam();
        }

        /// <summary>
        /// These IParamControl members do nothing in this panel, and GetViewSyncCheckBox returns
        /// null.
        /// </summary>
        public void ResetParam()
        {
        }

        public void SetViewSync(bool bSync)
        {
        }

        public void AddChildControl(UserControl control)
        {
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
            WaveletChat wChat = this.chat;
            if (wChat != null)
            {
                // Removing with new delegate instances works because delegates compare equal when
                // their target and method match. this.chat itself is left set.
                wChat.WaveletDataChanged -= new EventHandler<WaveletEventArgs>(OnWaveletDataChanged);
                wChat.BoundaryChanged -= new Action<BoundaryChangeData, bool>(OnBoundaryChangedFromView);
            }
        }

        #endregion

        #region 处理Chat的事件

        /// <summary>
        /// Chart indices run in the opposite order to the control names: chart 1 sets nb6 and chart
        /// 6 sets nb1. NumericBox_ValueChanged uses the inverse mapping, and other indices are
        /// ignored.
        /// </summary>
        private void OnBoundaryChangedFromView(BoundaryChangeData data, bool final)
        {
            switch (data.ChartIndex)
            {
                case 1: nb6.Value = data.MaxValue; break;
                case 2: nb5.Value = data.MaxValue; break;
                case 3: nb4.Value = data.MaxValue; break;
                case 4: nb3.Value = data.MaxValue; break;
                case 5: nb2.Value = data.MaxValue; break;
                case 6: nb1.Value = data.MaxValue; break;
            }
        }

        void OnWaveletDataChanged(object sender, WaveletEventArgs e)
        {
            waveletArgs = e;

            nbPointCount.Value = e.DataLength;
            // The filter name is lower-cased so that it can match ParaTypes entries such as "db4".
            cmbParaType.SelectedItem = e.Filter.ToString().ToLower();
            cmbAnalysisLevel.SelectedItem = e.Deep;
            cmbStatLevel.SelectedItem = e.StatDeep;
            nbShowCount.Value = e.DiagramCount;

            // Setting IsChecked from code does not raise Click, so the handler is called directly.
            // It runs its unchecked branch, which unlocks the parameters and sends "SourceChart".
            btnAnalysis.IsChecked = false;
            btnAnalysis_Click(null, null);
        }

        /// <summary>
        /// The nb ValueChanged handlers are detached while the six noise rows are reset and
        /// attached again at the end, so no ChangeBoundary is sent from an nb box during the
        /// rebuild.
        /// </summary>
        void UpdateNoiseControls(WaveletEventArgs e)
        {
            nb6.ValueChanged -= new RoutedEventHandler(NumericBox_ValueChanged);
            nb5.ValueChanged -= new RoutedEventHandler(NumericBox_ValueChanged);
            nb4.ValueChanged -= new RoutedEventHandler(NumericBox_ValueChanged);
            nb3.ValueChanged -= new RoutedEventHandler(NumericBox_ValueChanged);
            nb2.ValueChanged -= new RoutedEventHandler(NumericBox_ValueChanged);
            nb1.ValueChanged -= new RoutedEventHandler(NumericBox_ValueChanged);

            // A row is visible only when Deep is greater than its offset. For example, Deep = 3
            // shows sn6, sn5 and sn4 and collapses sn3 to sn1.
            sn6.Visibility = e.Deep > 0 ? Visibility.Visible : Visibility.Collapsed;
            sn5.Visibility = e.Deep > 1 ? Visibility.Visible : Visibility.Collapsed;
            sn4.Visibility = e.Deep > 2 ? Visibility.Visible : Visibility.Collapsed;
            sn3.Visibility = e.Deep > 3 ? Visibility.Visible : Visibility.Collapsed;
            sn2.Visibility = e.Deep > 4 ? Visibility.Visible : Visibility.Collapsed;
            sn1.Visibility = e.Deep > 5 ? Visibility.Visible : Visibility.Collapsed;

            // sn6 belongs to the deepest level and gets the label d{Deep}. Each row ranges from 0
            // to GetMaxAbs(offset) and starts at that maximum. With Deep = 3 the labels are d3, d2
            // and d1, and the hidden rows get d0, d-1 and d-2.
            sn6.Minimum = 0;
            sn6.Maximum = e.GetMaxAbs(0);
            sn6.Value = sn6.Maximum;
            tb6.Text = string.Format("d{0}", e.Deep);

            sn5.Minimum = 0;
            sn5.Maximum = e.GetMaxAbs(1);
            sn5.Value = sn5.Maximum;
            tb5.Text = string.Format("d{0}", e.Deep - 1);

            sn4.Minimum = 0;
            sn4.Maximum = e.GetMaxAbs(2);
            sn4.Value = sn4.Maximum;
            tb4.Text = string.Format("d{0}", e.Deep - 2);

            sn3.Minimum = 0;
            sn3.Maximum = e.GetMaxAbs(3);
            sn3.Value = sn3.Maximum;
            tb3.Text = string.Format("d{0}", e.Deep - 3);

            sn2.Minimum = 0;
            sn2.Maximum = e.GetMaxAbs(4);
            sn2.Value = sn2.Maximum;
            tb2.Text = string.Format("d{0}", e.Deep - 4);

            sn1.Minimum = 0;
            sn1.Maximum = e.GetMaxAbs(5);
            sn1.Value = sn1.Maximum;
            tb1.Text = string.Format("d{0}", e.Deep - 5);

            nb6.ValueChanged += new RoutedEventHandler(NumericBox_ValueChanged);
            nb5.ValueChanged += new RoutedEventHandler(NumericBox_ValueChanged);
            nb4.ValueChanged += new RoutedEventHandler(NumericBox_ValueChanged);
            nb3.ValueChanged += new RoutedEventHandler(NumericBox_ValueChanged);
            nb2.ValueChanged += new RoutedEventHandler(NumericBox_ValueChanged);
            nb1.ValueChanged += new RoutedEventHandler(NumericBox_ValueChanged);
        }

        #endregion
        #region 初始化控件的值和内容

        void ReloadParam()
        {
            if (chat == null)
                return;

            // Selecting index 0 ("haar") raises cmbWaveletType_SelectionChanged, which sends the
            // initial wavelet type.
            cmbWaveletType.ItemsSource = WaveletDefine.WaveletTypes;
            cmbWaveletType.SelectedIndex = 0;

            FillListBox();  //填充噪声列表
        }

        void FillListBox()
        {
            // The list is cleared first, so with no active run it stays empty.
            m_Signals.Clear();

            // 根据 工程和数据组 ID 查再波信号
            IProject pro = m_WaveletControl.GetIProject();
            IRun run = pro.GetActiveIRun();
            if (run == null)
                return;

            // Asks the active run for the signals of group 74, then keeps only those whose channel
            // group ID is 500 or more.
            List<int> groupID = new List<int>() { 74 };
            List<Signal> signals = new List<Signal>();
            run.FindSignal(groupID, ref signals, true, false);

            for (int i = 0; i < signals.Count; ++i)
            {
                Signal sig = signals[i];
                if (sig.GetChannelGroupID() >= 500)
                    m_Signals.Add(new WpfOutSignal(sig));
            }
        }
        #endregion

        #region 小波分析的事件

        private void nbPointCount_ValueChanged(object sender, RoutedEventArgs e)
        {
        }

        private void cmbWaveletType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (chat != null)
            {
                int index = cmbWaveletType.SelectedIndex;
                // Haar has no subtype row, so its name is sent at once. Other families fill
                // cmbParaType from the matching ParaTypes row and select its first entry, and
                // cmbParaType_SelectionChanged then sends that subtype, for example "coif1".
                if (index == 0)//haar没有子类
                {
                    cmbParaType.Visibility = Visibility.Collapsed;
                    ExtFun.SendCmd(chat, 140, "WaveletType", cmbWaveletType.SelectedItem);
                }
                else
                {
                    cmbParaType.Visibility = Visibility.Visible;
                    cmbParaType.ItemsSource = WaveletDefine.ParaTypes[index];
                    cmbParaType.SelectedIndex = 0;
                }
            }
        }

        private void cmbParaType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (chat != null)
            {
                ExtFun.SendCmd(chat, 140, "WaveletType", cmbParaType.SelectedItem);
            }
        }

        private void cmbAnalysisLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (chat != null)
            {
                ExtFun.SendCmd(chat, 140, "AnalysisLevel", cmbAnalysisLevel.SelectedItem);
            }
        }

        #endregion

        #region 显示的事件

        /// <summary>
        /// Checked starts an analysis: it locks the parameter expander, enables the view options,
        /// sends "DoWavelet" and selects the curve view. Unchecked clears all three view radio
        /// buttons and sends "SourceChart" to show the source chart again.
        /// </summary>
        private void btnAnalysis_Click(object sender, RoutedEventArgs e)
        {
            if (chat != null)
            {
                if (btnAnalysis.IsChecked == true)
                {
                    btnAnalysis.Content = MultiLanguage.GetText(18031);
                    expViewSetup.IsEnabled = true;
                    expParaSetup.IsEnabled = false;

                    ExtFun.SendCmd(chat, 140, "DoWavelet", null);
                    rbtnCurve.IsChecked = true;
                }
                else
                {
                    btnAnalysis.Content = MultiLanguage.GetText(18010);
                    expViewSetup.IsEnabled = false;
                    expParaSetup.IsEnabled = true;

                    rbtnCurve.IsChecked = false;
                    rbtnNoise.IsChecked = false;
                    rbtnZF.IsChecked = false;

                    ExtFun.SendCmd(chat, 140, "SourceChart", null);
                }
            }
        }

        /// <summary>
        /// Dispatches on the control's Name, so renaming a control in XAML stops its command
        /// without any error. Each radio button and its frequency checkbox share one command, which
        /// carries the checkbox state.
        /// </summary>
        private void ViewSetUp(object sender, RoutedEventArgs e)
        {
            if (chat == null)
                return;

            ToggleButton cb = sender as ToggleButton;
            if (cb != null)
            {
                switch (cb.Name)
                {
                    case "rbtnCurve":
                    case "cbCurveFre":
                        ExtFun.SendCmd(chat, 140, "CurveAnalysis", cbCurveFre.IsChecked.Value);
                        break;
                    case "rbtnNoise":
                    case "cbNoiseFre":
                        {
                            // The noise rows are rebuilt from the last data when there is any, and
                            // all six are then set to their maximum before "NoiseFall" is sent.
                            // Without earlier data, the maxima already in the rows are used.
                            WaveletChat wChat = chat;
                            if (wChat != null && waveletArgs != null)
                                UpdateNoiseControls(waveletArgs);
                            sn6.Value = sn6.Maximum;
                            sn5.Value = sn5.Maximum;
                            sn4.Value = sn4.Maximum;
                            sn3.Value = sn3.Maximum;
                            sn2.Value = sn2.Maximum;
                            sn1.Value = sn1.Maximum;
                            ExtFun.SendCmd(chat, 140, "NoiseFall", cbNoiseFre.IsChecked.Value);
                        }
                        break;
                    case "rbtnZF":
                        ExtFun.SendCmd(chat, 140, "ZF", zfInfo);
                        break;
                }
            }
        }

        #endregion

        #region 致放采样的事件

        private void SignalType_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is used so that one handler can serve a group of radio buttons. The
            // button's TabIndex becomes the signal type, and types 2 and 3 enable the part-signal
            // group.
            RadioButton btn = e.OriginalSource as RadioButton;
            if (btn != null)
            {
                int index = btn.TabIndex;

                zfInfo.SignalType = index;
                if (index == 2 || index == 3)//分量或基
                    gbPartSignal.IsEnabled = true;
                else
                    gbPartSignal.IsEnabled = false;
            }
        }

        private void rbtnAnalysisSignal_Click(object sender, RoutedEventArgs e)
        {
            // Only the shared zfInfo changes here; any command comes from its PropertyChanged
            // handler.
            zfInfo.OperateType = 0;
        }

        private void rbtnReFrameSignal_Click(object sender, RoutedEventArgs e)
        {
            zfInfo.OperateType = 1;
        }

        private void nbShowCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The value is cast to int, which drops any fraction, before "ZF" is sent.
            zfInfo.ShowCount = (int)nbShowCount.Value;
            ExtFun.SendCmd(chat, 140, "ZF", zfInfo);
        }

        private void cmbStatLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The level is stored as the selected position, not the selected item, so -1 is stored
            // when nothing is selected.
            zfInfo.StatLevel = cmbStatLevel.SelectedIndex;
            ExtFun.SendCmd(chat, 140, "ZF", zfInfo);
        }

        private void tbnSaveData_Click(object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(chat, 140, "SD", cbNoiseFre.IsChecked.Value);
        }

        #endregion

        #region 处理噪声控件的值改变事件

        void NumericBox_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox nb = sender as NumericBox;
            if (nb == null)
                return;

            BoundaryChangeData data = new BoundaryChangeData();

            // This is the inverse of OnBoundaryChangedFromView: nb6 is chart 1 and nb1 is chart 6.
            // An unknown name leaves ChartIndex at its default.
            switch (nb.Name)
            {
                case "nb6": data.ChartIndex = 1; break;
                case "nb5": data.ChartIndex = 2; break;
                case "nb4": data.ChartIndex = 3; break;
                case "nb3": data.ChartIndex = 4; break;
                case "nb2": data.ChartIndex = 5; break;
                case "nb1": data.ChartIndex = 6; break;
            }
            data.MaxValue = nb.Value;

            ExtFun.SendCmd(chat, 140, "ChangeBoundary", data);
        }

        #endregion

        private void btnSaveNoiseData_Click(object sender, RoutedEventArgs e)
        {
            // Takes the calculated signal and the noise samples from the chat, and stops with a
            // warning if either is missing, no samples exist or there is no active run.
            Signal calSignal = chat.GetCalSignal();
            float[] noiseData = chat.GetNoiseData();
            IRun run = m_WaveletControl.GetIProject().GetActiveIRun();
            if (calSignal == null || noiseData == null || noiseData.Length == 0 || run == null)
            {
                WpfUtil.WinMsgBox(18034, DHMsgBoxIcon.Warning);
                return;
            }
    
            Signal outSignal;
            // Creates an output group and signal from calSignal, and gives up quietly if none is
            // returned. Old data is then cleared before the new data is written.
            run.CreateOutDataGroupAndSignal(calSignal, out outSignal);
            if (outSignal == null)
                return;

            run.ClearOutSignalData(outSignal);
            // The floats are packed as raw bytes, four per sample, so 1000 samples give a
            // 4000-byte buffer. The sample count is passed along with the buffer, and the list is
            // refilled to show the new signal.
            byte[] buf = new byte[noiseData.Length * sizeof(float)];
            Buffer.BlockCopy(noiseData, 0, buf, 0, buf.Length);
            run.WriteOutSignalData(outSignal, 0, 0, noiseData.Length, buf);
            FillListBox();

            WpfUtil.WinMsgBox(18035, DHMsgBoxIcon.Warning);
        }

        private void btnDeletNoiseeData_Click(object sender, RoutedEventArgs e)
        {
            IRun run = m_WaveletControl.GetIProject().GetActiveIRun();
            if (run == null)
            {
                WpfUtil.WinMsgBox(18037, DHMsgBoxIcon.Warning);
                return;
            }

            // The selected items are copied into a separate list first, so the deletion loop works
            // on a fixed list. A warning is shown when nothing is selected, and the list is
            // refilled after deleting.
            List<WpfOutSignal> sigs = new List<WpfOutSignal>();
            for (int i = 0; i < m_NosiseSignalListBox.SelectedItems.Count; ++i)
                sigs.Add(m_NosiseSignalListBox.SelectedItems[i] as WpfOutSignal);
            if (sigs.Count == 0)
            {
                WpfUtil.WinMsgBox(18036, DHMsgBoxIcon.Warning);
                return;
            }
            foreach(var sig in sigs)
                run.DelOutDataGroupAndSignal(sig.OutSignal);
            FillListBox();
        }
    }
}
