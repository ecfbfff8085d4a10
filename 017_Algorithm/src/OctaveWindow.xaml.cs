/*
 * Hosts the settings window for octave analysis: it reads its starting state from an OctaveGroup
 * passed to Init, shows that state in the controls, and writes each control change straight back
 * into the group. Init runs in a fixed order: it loads the signal list, copies the parameters into
 * the controls, and only then attaches the change handlers, so the initial assignments do not echo
 * back into the group. ReInitOctave rebuilds the octave, frequency-range and weighting controls
 * from the group. It detaches their handlers for the duration so that its own assignments do not
 * re-enter it. Checking or unchecking a signal creates or deletes that signal's algorithm in the
 * group and refreshes the preview. A parameter clone taken at Init lets IsNeedSet report whether
 * anything was changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;
using PreviewControl;
using AnalysisInterface;
using Algorithm;

namespace Algorithm
{
    /// <summary>
    /// OctaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OctaveWindow : Window, IDisposable, IMath
    {

        /// <summary>
        /// 列表分析频率格式转换
        /// </summary>
        private List<string> ls_OutName;
        /// <summary>
        /// Holds one array of displayed centre frequencies per octave type, in the order the
        /// constructor adds them; ReInitOctave indexes it with the integer value of the group's
        /// octave type.
        /// </summary>
        private List<double[]> ls;     //列表分析倍频格式转换

        /// <summary>
        /// The group being edited; every handler reads from and writes to it, and Init closes the
        /// window when the group passed in is not an OctaveGroup.
        /// </summary>
        private OctaveGroup m_OctaveGroup;
        //参数变化要复原,考虑到可能直接关闭参数窗口
        private OctaveAlgParam m_CloneParam;
        /// <summary>
        /// Source of selectable signals, passed through to mathLeftView when the signal list is
        /// built.
        /// </summary>
        ILookupSignal m_ilookupSignal;
        private Signal m_CurSignal;
        /// <summary>
        /// When false, DesGroupAutoCreateAlg does nothing, so parameter changes made here do not
        /// trigger the group's automatic algorithm creation.
        /// </summary>
        private bool m_IsConsiderLink;
        /// <summary>
        /// Read once from the ini file in the constructor; it decides whether the statistics area
        /// is shown and which weighting items IsThirdOctave shows.
        /// </summary>
        private bool m_bPeldetroFourSoftware;
        /// <summary>
        /// Static, so every OctaveWindow shares one map from reference-name text to a default dB
        /// value and a unit text; each constructor clears and refills it through InitDB.
        /// </summary>
        private static Dictionary<string, Tuple<double, string>> m_DicRefMeterageDB;

        /// <summary>
        /// Destination signal currently shown in the preview; the setter moves the EventBaseChanged
        /// subscription from the old signal to the new one so that only one signal at a time drives
        /// the colour block.
        /// </summary>
        private Signal CurDesSignal
        {
            get
            {
                return m_CurSignal;
            }
            set
            {
                // Unsubscribing before reassigning keeps a signal that is no longer shown from
                // updating this window's colour block.
                if (m_CurSignal != null)
                {
                    //注销事件
                    m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                m_CurSignal = value;
                if (m_CurSignal != null)
                {
                    //添加事件
                    m_CurSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
        }
        /// <summary>
        /// Reads the feature switches from the hardware ini file, fills the fixed lists, and loads
        /// the dB reference map. Group-specific state is set later, in Init.
        /// </summary>
        public OctaveWindow()
        {
            // Both lists must exist before InitializeComponent, because ReInitOctave later indexes
            // ls.
            ls_OutName = new List<string>();
            ls = new List<double[]>();
            InitializeComponent();
            // Lets the window be dragged by its top strip; see EditChannal_MouseLeftButtonDown.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            CommonIniFile commonIniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // The window-type selector stays as the markup left it unless the IsWindowTypeEnable
            // key is non-zero.
            if (commonIniFile.ReadInt("SystemParameter", "IsWindowTypeEnable", 0) != 0)
            {
                uiWindowType.IsEnabled = true;
            }
            if (commonIniFile.ReadInt("SystemParameter", "IsFreqValueNotAddWeight", 0) != 0)
            {
                cbFreqValueNotAddWeight.Visibility = Visibility.Visible;
            }
            else
            {
                cbFreqValueNotAddWeight.Visibility = Visibility.Collapsed;
            }

            m_bPeldetroFourSoftware = commonIniFile.ReadInt("SystemParameter", "PeldetroFourSoftware", 0) != 0;
            // The statistics area is shown only when the PeldetroFourSoftware switch is on.
            spStat.Visibility = canStat.Visibility = m_bPeldetroFourSoftware ? Visibility.Visible : Visibility.Collapsed;
            // Fills the dB reference combo; SetDBEnable relies on its last entry being the one
            // that allows a free dB value.
            ViewControl.ParamControlUtil.InitDBMeterage(cmbDBRefMeterage);
            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;
            mathLeftView.txtUnit.Visibility = Visibility.Collapsed;
            int sixthoctave = 32;
            // The five arrays must be added in this order, since the octave type's integer value
            // selects one of them in ReInitOctave.
            ls.Add(ConstOctaveDefine.m_dbShowOctaveCenterFreq);
            ls.Add(ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq);
            ls.Add(ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq);
            ls.Add(ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq);
            ls.Add(ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq);
            List<int> lsFrame = new List<int>();
            // Block sizes are powers of two: starting at 32 and doubling ten times gives 64, 128,
            // 256 and so on up to 32768.
            for (int i = 1; i <= 10; ++i)
            {
                sixthoctave *= 2;
                lsFrame.Add(sixthoctave);
            }
            // Items are boxed ints, which cmbBlockSize_SelectionChanged casts back with (int).
            cmbBlockSize.ItemsSource = lsFrame;
            uiOverLap.ItemsSource = MathDefine.OverLaps;
            InitDB();
        }

        /// <summary>
        /// Creates the shared reference dictionary once for the type; InitDB only clears and
        /// refills it.
        /// </summary>
        static OctaveWindow()
        {
            m_DicRefMeterageDB = new Dictionary<string, Tuple<double, string>>();
        }

        /// <summary>
        /// Parses the localized text 2204 as '|'-separated entries of 'name,value,unit' and fills
        /// the shared dictionary with them.
        /// </summary>
        private void InitDB()
        {
            // The dictionary is static, so clearing it first keeps a second window from adding
            // duplicate keys, which would make Add throw.
            m_DicRefMeterageDB.Clear();
            string dbtext = MultiLanguage.GetText(2204);
            string[] dbPairArray = dbtext.Split('|');
            foreach (string item in dbPairArray)
            {
                string[] arrItem = item.Split(',');
                m_DicRefMeterageDB.Add(arrItem[0], new Tuple<double, string>(arrItem[1].ToDouble(), arrItem[2]));
            }
        }

        /// <summary>
        /// Detaches the handlers that AddEvents and AddOctaveEvent attached and drops the
        /// subscription on the current destination signal, so the group and signals no longer call
        /// into this window.
        /// </summary>
        public void Dispose()
        {
            mathLeftView.Dispose();
            dhPreview.Dispose();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            // The field is read directly here, which leaves m_CurSignal unchanged while removing
            // its handler.
            if (m_CurSignal != null)
            {
                m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            rbReal.Click -= new RoutedEventHandler(rbReal_Click);
            rbAvg.Click -= new RoutedEventHandler(rbAvg_Click);
            uiWindowType.SelectionChanged -= new SelectionChangedEventHandler(uiWindowType_SelectionChanged);
            uiXianAvg.Click -= new RoutedEventHandler(uiXianAvg_Click);
            uiIndexAvg.Click -= new RoutedEventHandler(uiIndexAvg_Click);
            uiPeakAvg.Click -= new RoutedEventHandler(uiPeakAvg_Click);
            uiOverLap.SelectionChanged -= new SelectionChangedEventHandler(uiOverLap_SelectionChanged);
            uiOverLap.KeyDown -= new KeyEventHandler(cmbOverlap_KeyDown);
            uiOverLap.LostFocus -= new RoutedEventHandler(cmbOverlap_LostFocus);
            nbExponeValue.ValueChanged -= new RoutedEventHandler(nbExpValue_ValueChanged);
            nbAveCount.ValueChanged -= new RoutedEventHandler(nbAveCount_ValueChanged);
            cmbBlockSize.SelectionChanged -= new SelectionChangedEventHandler(cmbBlockSize_SelectionChanged);
            this.RemoveOctaveEvent();
        }



        /// <summary>
        /// cmbBlockSize选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbBlockSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when ReInitOctave assigns a block size the list does not
            // contain, and that case is skipped.
            if (cmbBlockSize.SelectedItem == null)
                return;
            m_OctaveGroup.SetAnalysisBlockSize((int)cmbBlockSize.SelectedItem);
        }

        /// <summary>
        /// 初始化受外部控制。
        /// </summary>
        /// <param name="_OctaveGroup"></param>
        public void Init(Group _OctaveGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            m_ilookupSignal = _ilookupSignal;
            this.m_OctaveGroup = _OctaveGroup as OctaveGroup;
            // If the cast fails or no signal lookup is given, the window closes instead of running
            // with a null group.
            if (m_OctaveGroup == null || m_ilookupSignal == null)
            {
                Close();
                return;
            }
            // Snapshot of the starting parameters; IsNeedSet compares the group's live parameters
            // against it.
            m_CloneParam = m_OctaveGroup.m_AlgParam.Clone();
            dhPreview.SetGroup(m_OctaveGroup);
            m_comAmp1.Items.Clear();
            // Adds the two localized texts 5267 and 5268; the source-spectrum index stored in the
            // group selects one of them.
            for (int textId = 5267; textId < 5269; textId++)
            {
                m_comAmp1.Items.Add(MultiLanguage.GetText(textId));
            }
            //加载
            InitLoadSignal();
            Evaluate();
            ShowText();
            ShowAverIsEnable();
            ReInitOctave();
            //添加事件
            AddEvents();
        }


        /// <summary>
        /// 显示是否上次设置了平均值
        /// </summary>
        private void ShowAverIsEnable()
        {
            foreach (object obj in mathLeftView.InputCheckList.Items)
            {
                StackPanel sp = obj as StackPanel;
                // Each list entry is expected to be a StackPanel whose first child is the toggle
                // carrying the Signal in its Tag; entries of any other shape are skipped.
                if (sp == null || sp.Children.Count == 0)
                    continue;
                ToggleButton item = sp.Children[0] as ToggleButton;
                if (item == null || !item.IsChecked.Value)
                    continue;
                Signal sg = item.Tag as Signal;
                //有sg且这个输入是块序列的
                if (sg != null && sg.IsBlcokSerial())
                {
                    //sg是顺序序列，使能为实，去掉平均
                    rbAvg.IsEnabled = false;
                    rbAvg.IsChecked = false;
                    rbReal.IsChecked = true;
                    // The group is updated too, not just the radio buttons, so the stored
                    // parameters match what is shown.
                    m_OctaveGroup.SetAverage(false);
                    DesGroupAutoCreateAlg();
                    IsShowAvg(false);
                    // Returns on the first block-serial signal, so a later checked signal cannot
                    // re-enable averaging; when nothing is checked, rbAvg keeps its previous
                    // state.
                    return;
                }
                rbAvg.IsEnabled = true;
            }
        }

        /// <summary>
        /// 数据计算
        /// </summary>
        private void Evaluate()
        {
            //频程的数据选择
            if (m_OctaveGroup.IsAverageFFT())
            {
                rbAvg.IsChecked = true;
                IsShowAvg(true);
            }
            else
            {
                rbReal.IsChecked = true;
                IsShowAvg(false);
            }
            //参数默认窗函数
            uiWindowType.SelectedIndex = (int)m_OctaveGroup.GetWinType();
            // The exponent box is hidden first and shown again only for the index averaging type,
            // so peak, linear and unknown types all leave it collapsed.
            IsVisibleExpvalue(false);
            switch (m_OctaveGroup.GetAverageType())
            {
                case AVERAGE_TYPE.AVERAGE_TYPE_INDEX://指数
                    uiIndexAvg.IsChecked = true;
                    IsVisibleExpvalue(true);
                    nbExponeValue.Value = m_OctaveGroup.m_AlgParam.m_ExpValue.ToDouble();
                    break;
                case AVERAGE_TYPE.AVERAGE_TYPE_PEAK: //峰值保持
                    uiPeakAvg.IsChecked = true;
                    break;
                case AVERAGE_TYPE.AVERAGE_TYPE_XIANXING://线性
                    uiXianAvg.IsChecked = true;
                    break;
                default:
                    break;
            }
            uiOverLap.Text = m_OctaveGroup.GetOverlap().ToString();
            nbAveCount.Value = m_OctaveGroup.GetAverageCount();
            cbMaxValue.IsChecked = m_OctaveGroup.GetMaxValue();
            cbTenValue.IsChecked = m_OctaveGroup.GetTenValue();
            cbIsDBAmp.IsChecked = m_OctaveGroup.GetIsDbAmp();
            nbdB.Value = m_OctaveGroup.GetDBValue();
            cmbDBRefMeterage.SelectedItem = m_OctaveGroup.GetDBRefMeterage();
            // Enables the dB value box only when the restored reference is the last combo entry.
            SetDBEnable(cmbDBRefMeterage, nbdB);
            //频率值叠加并计权时采用能量叠加算法
            cbFreqValueNotAddWeight.IsChecked = m_OctaveGroup.GetFreqValueNotAddWeight();
        }


        #region 添加事件
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvents()
        {
            nbAveCount.ValueChanged += new RoutedEventHandler(nbAveCount_ValueChanged);
            uiPeakAvg.Click += new RoutedEventHandler(uiPeakAvg_Click);
            uiOverLap.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);
            uiXianAvg.Click += new RoutedEventHandler(uiXianAvg_Click);
            nbExponeValue.ValueChanged += new RoutedEventHandler(nbExpValue_ValueChanged);
            uiWindowType.SelectionChanged += new SelectionChangedEventHandler(uiWindowType_SelectionChanged);
            uiIndexAvg.Click += new RoutedEventHandler(uiIndexAvg_Click);
            uiOverLap.KeyDown += new KeyEventHandler(cmbOverlap_KeyDown);
            uiOverLap.SelectionChanged += new SelectionChangedEventHandler(uiOverLap_SelectionChanged);
            cmbBlockSize.SelectionChanged += new SelectionChangedEventHandler(cmbBlockSize_SelectionChanged);
            rbReal.Click += new RoutedEventHandler(rbReal_Click);
            rbAvg.Click += new RoutedEventHandler(rbAvg_Click);
        }


        /// <summary>
        /// 是否在参数框内定像数改变
        /// </summary>
        void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            string strCon = uiOverLap.Text; 
            int overLap;
            if (int.TryParse(strCon, out overLap))
            {
                // Example: "150" parses but exceeds 99, so the box is reset to the group's current
                // overlap and nothing is stored.
                if (string.IsNullOrEmpty(strCon) || overLap > 99 || overLap < 0)
                {
                    uiOverLap.Text = m_OctaveGroup.GetOverlap().ToString();
                }
                else
                {
                    //与上一次相同则跳出
                    if (m_OctaveGroup.GetOverlap() == overLap)
                        return;
                    m_OctaveGroup.SetOverlap(overLap);
                }
            }
            else
            {
                overLap = 0;
                uiOverLap.Text = m_OctaveGroup.GetOverlap().ToString();
            }
        }


        /// <summary>
        /// 在参数框按回车键加载图像数改变
        /// </summary>
        void cmbOverlap_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the same way as losing focus; other keys are ignored.
            if(e.Key == Key.Return)
            {
                this.cmbOverlap_LostFocus(sender, e);
            }
        }


        #region 各控件改变处理
        private void nbAveCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Values that fail validation are not written, so the group keeps the last valid
            // count.
            if (!System.Windows.Controls.Validation.GetHasError(nbAveCount))
                m_OctaveGroup.SetAverageCount((int)nbAveCount.Value);
        }
        #endregion
        /// <summary>
        /// Re-attaches the handlers that ReInitOctave detaches; it must pair with RemoveOctaveEvent
        /// so that each handler is attached only once.
        /// </summary>
        private void AddOctaveEvent()
        {
            uiOctave.SelectionChanged += new SelectionChangedEventHandler(uiOctave_SelectionChanged);
            uiWeightType.SelectionChanged += new SelectionChangedEventHandler(uiWeightType_SelectionChanged);
            uiStartWidth.SelectionChanged += new SelectionChangedEventHandler(uiStartWidth_SelectionChanged);
            uiEndWidth.SelectionChanged += new SelectionChangedEventHandler(uiEndWidth_SelectionChanged);
            m_comAmp1.SelectionChanged += new SelectionChangedEventHandler(m_comAmp_SelectionChanged);
        }


        /// <summary>
        /// 先去掉添加倍频程控件事件,不然会进入很多事件处理,浪费时间
        /// </summary>
        private void RemoveOctaveEvent()
        {
            uiOctave.SelectionChanged -= new SelectionChangedEventHandler(uiOctave_SelectionChanged);
            uiWeightType.SelectionChanged -= new SelectionChangedEventHandler(uiWeightType_SelectionChanged);
            uiStartWidth.SelectionChanged -= new SelectionChangedEventHandler(uiStartWidth_SelectionChanged);
            uiEndWidth.SelectionChanged -= new SelectionChangedEventHandler(uiEndWidth_SelectionChanged);
            m_comAmp1.SelectionChanged -= new SelectionChangedEventHandler(m_comAmp_SelectionChanged);
        }


        private void nbExpValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            // An invalid entry is overwritten with the stored exponent, so the box never stays out
            // of step with the group.
            if (nbExponeValue.IsValid)
            {
                m_OctaveGroup.SetExvalue((float)nbExponeValue.Value);
            }
            else
            {
                nbExponeValue.Value = m_OctaveGroup.m_AlgParam.m_ExpValue.ToDouble();
            }
        }

        /// <summary>
        /// 源谱划分ComboBox选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_comAmp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The source-spectrum change can alter the frequency lists, so the octave controls are
            // rebuilt from the group afterwards.
            m_OctaveGroup.SetSpectrumType(m_comAmp1.SelectedIndex);
            ReInitOctave();
        }


        /// <summary>
        /// 功能：把参数通知到上级设置
        /// </summary>
        private void UpdataParent()
        {
            // Null-guarded because Dispose and other paths can run when Init closed the window
            // without a group.
            if (m_OctaveGroup != null)
                m_OctaveGroup.UpdateGroup();//通知到上级修改参数           
        }

        /// <summary>
        /// 初始化信号控件
        /// </summary>
        private void InitLoadSignal()
        {
            // The validation object gets GetDesSignal as a callback, so it can ask this window for
            // the signal currently shown.
            SignalValidation sv = new SignalValidation(m_OctaveGroup);
            sv.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            //展示可选
            mathLeftView.InitSignals(m_OctaveGroup, m_ilookupSignal, sv, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            //注册类的CheckBox点击事件
            mathLeftView.SignalChecked += new RoutedEventHandler(cb_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(cb_Unchecked);
            mathLeftView.SignalClick += new RoutedEventHandler(cb_Click);
        }

        /// <summary>
        /// 是否显示平均值
        /// </summary>
        /// <param name="isShow"></param>
        private void IsShowAvg(bool isShow)
        {
            // The four averaging controls are always shown or hidden together.
            if (isShow)
            {
                canAvg.Visibility = Visibility.Visible;
                spAvg.Visibility = Visibility.Visible;
                tbAveCount.Visibility = Visibility.Visible;
                nbAveCount.Visibility = Visibility.Visible;
            }
            else
            {
                spAvg.Visibility = Visibility.Collapsed;
                nbAveCount.Visibility = Visibility.Collapsed;
                canAvg.Visibility = Visibility.Collapsed;
                tbAveCount.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示指数
        /// </summary>
        /// <param name="flag"></param>
        private void IsVisibleExpvalue(bool flag)
        {
            nbExponeValue.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            tbexpvalue.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion


        /// <summary>
        /// 获取需要显示的信号。
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Resetting first drops the subscription on the previous signal, so a failed lookup
            // leaves no stale signal subscribed.
            CurDesSignal = null;
            Signal sourceSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            if (sourceSignal == null) return CurDesSignal;
            var alg = m_OctaveGroup.FindAlgBaseSourceSignal(sourceSignal);
            if (alg == null) return CurDesSignal;//对方没有。
            if (alg.DesSignals == null) return CurDesSignal;//对方没有
            if (alg.DesSignals.Count > 0)
            {
                CurDesSignal = alg.DesSignals[0];
            }
            return CurDesSignal;

        }



        private void ShowText()
        {
            // The return value is not used here; the call updates CurDesSignal, which the preview
            // then shows, or clears to empty when it is null.
            GetDesSignal();
            mathLeftView.Refresh();
            if (dhPreview != null)
            {
                dhPreview.SetSignal(CurDesSignal);
            }
        }


        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Runs when the shown destination signal reports a change; only its colour is mirrored
            // into the colour block.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// checkbox选择发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox's Tag carries the Signal it stands for.
            Signal signal = ((CheckBox)e.OriginalSource).Tag as Signal;
            // A new algorithm is created in the group and linked to the checked signal; if the
            // group returns no OctaveAlgorithm, nothing is linked and the parent is not notified,
            // but the preview refresh still runs.
            OctaveAlgorithm alg = m_OctaveGroup.CreateDHAlgorithm(5) as OctaveAlgorithm;
            if (alg != null)
            {
                alg.LinkSignal(new Signal[] { signal });
                UpdataParent();
            }
            DesGroupAutoCreateAlg();
            ShowText();
            // Rechecked because the new signal may be block-serial, which forces real-time mode.
            ShowAverIsEnable();
        }


        /// <summary>
        /// checkbox信号点击，显示信号阵列的每个信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Click(object sender, RoutedEventArgs e)
        {
            // A click only changes the list selection, so only the preview is refreshed.
            ShowText();
        }

        /// <summary>
        /// checkbox取消选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            Signal signal = ((CheckBox)e.OriginalSource).Tag as Signal;
            // Finds the algorithm built on the unchecked signal and deletes it from the group
            // before notifying the parent.
            DHAlgorithm alg = m_OctaveGroup.FindAlgBaseSourceSignal(signal);
            m_OctaveGroup.DeleteAlgorithm(alg);
            UpdataParent();
            DesGroupAutoCreateAlg();
            ShowText();
            // Removing a block-serial signal may allow averaging again, so the averaging state is
            // re-evaluated.
            ShowAverIsEnable();
        }


        /// <summary>
        /// 重叠率改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiOverLap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 occurs while the text is being edited by hand; the typed value is
            // committed in cmbOverlap_LostFocus instead.
            if (uiOverLap.SelectedIndex == -1)
            {
                return;
            }
            // Writes only when the value differs, since the typed-text path may already have
            // stored it.
            if (m_OctaveGroup.GetOverlap() != (int)uiOverLap.SelectedItem)
            {
                this.m_OctaveGroup.SetOverlap((int)uiOverLap.SelectedItem);
            }
        }

        /// <summary>
        /// 峰值平均选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiPeakAvg_Click(object sender, RoutedEventArgs e)
        {
            // Peak and linear averaging take no exponent, so the exponent box is hidden.
            this.m_OctaveGroup.SetAverageType(AVERAGE_TYPE.AVERAGE_TYPE_PEAK);
            IsVisibleExpvalue(false);
        }


        /// <summary>
        /// 指数平均选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiIndexAvg_Click(object sender, RoutedEventArgs e)
        {
            m_OctaveGroup.SetAverageType(AVERAGE_TYPE.AVERAGE_TYPE_INDEX);
            IsVisibleExpvalue(true);
        }

        /// <summary>
        /// 线性平均选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiXianAvg_Click(object sender, RoutedEventArgs e)
        {
            m_OctaveGroup.SetAverageType(AVERAGE_TYPE.AVERAGE_TYPE_XIANXING);
            IsVisibleExpvalue(false);
        }

        /// <summary>
        /// 倍频程结束点阶梯改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiEndWidth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new end index changes only the group; ReInitOctave then reloads the range controls
            // from it.
            this.m_OctaveGroup.SetEndFreqIndex(uiEndWidth.SelectedIndex);
            ReInitOctave();
        }


        /// <summary>
        /// 倍频程起点阶梯改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiStartWidth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_OctaveGroup.SetStartFreqIndex(uiStartWidth.SelectedIndex);
            ReInitOctave();
        }

        /// <summary>
        /// uiOctave改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiOctave_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = uiOctave.SelectedIndex;
            // The combo's index is cast directly to OCTAVE_TYPE, so the combo items must follow
            // the enum order, which is also the order of the ls arrays.
            this.m_OctaveGroup.SetOctaveType((OCTAVE_TYPE)index);
            ReInitOctave();
        }


        /// <summary>
        /// 根据分析算法参数设置，调整控件显示，达到用界面来管理参数的改变。
        /// </summary>
        private void ReInitOctave()
        {
            RemoveOctaveEvent();
            int octaveIndex = (int)m_OctaveGroup.GetOctaveType();
            //频率上限，下限
            int index1 = m_OctaveGroup.m_AlgParam.m_OctaveLowIndex;
            int index2 = m_OctaveGroup.m_AlgParam.m_OctaveHighIndex;
            if (m_OctaveGroup.GetOctaveType() == OCTAVE_TYPE.TYPE_THIRD_OCTAVE)
            {
                IsThirdOctave(true);
            }
            else
            {
                IsThirdOctave(false);
            }
            //初始化倍频线      
            uiStartWidth.Items.Clear();
            // Both range combos list the full array for the current octave type; the stored low
            // and high indices then select positions within it.
            WpfExtFun.SetRange<double>(uiStartWidth.Items, ls[octaveIndex], 0, ls[octaveIndex].Length);
            uiStartWidth.SelectedIndex = index1;
            uiEndWidth.Items.Clear();
            WpfExtFun.SetRange<double>(uiEndWidth.Items, ls[octaveIndex], 0, ls[octaveIndex].Length);
            uiEndWidth.SelectedIndex = index2;
            uiOctave.SelectedIndex = (int)m_OctaveGroup.GetOctaveType();
            //加权模式
            if (m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_A)
            {
                // Combo positions 12, 13 and 14 map to three weight types out of enum order; every
                // other position equals the enum value. uiWeightType_SelectionChanged uses the
                // inverse of this mapping, and the two must stay in step.
                uiWeightType.SelectedIndex = 12;
            }
            else if (m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_V)
            {
                uiWeightType.SelectedIndex = 13;
            }
            else if (m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_K2)
            {
                uiWeightType.SelectedIndex = 14;
            }
            else
            {
                uiWeightType.SelectedIndex = (int)m_OctaveGroup.GetWeightType();
            }
            //参数默认窗函数
            uiWindowType.SelectedIndex = (int)m_OctaveGroup.GetWinType();
            // If the stored block size is not in the list, SelectedItem stays null and the
            // block-size handler ignores it.
            cmbBlockSize.SelectedItem = m_OctaveGroup.GetAnalysisBlockSize();
            // The range combos' text is set after their indices, so the displayed frequencies come
            // from the group rather than from the list item.
            uiStartWidth.Text = m_OctaveGroup.GetStartFreq().ToString();
            uiEndWidth.Text= m_OctaveGroup.GetEndFreq().ToString();

            m_comAmp1.SelectedIndex = m_OctaveGroup.GetSpectrumType();
            // Re-attached last, so that only user changes made after the rebuild reach the
            // handlers.
            AddOctaveEvent();
        }

        /// <summary>
        /// Enables the numeric box only when the last combo item is selected. For example, with
        /// five items only index 4 enables it; no selection (-1) disables it.
        /// </summary>
        public void SetDBEnable(ComboBox cmb,FenbeVel.NumericBox dbNumericBox)
        {
            int index = cmb.SelectedIndex;
            bool isEnable = false;
            if (index != -1)
            {
                if (index == cmb.Items.Count - 1)
                {
                    isEnable = true;
                }
            }
            dbNumericBox.IsEnabled = isEnable;
        }

        private void uiWindowType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo index is cast straight to WIN_TYPE, so the combo items must follow that
            // enum's order.
            this.m_OctaveGroup.SetWinType((WIN_TYPE)uiWindowType.SelectedIndex);
        }


        /// <summary>
        /// 是否倍频
        /// </summary>
        /// <param name="flag"></param>
        private void IsThirdOctave(bool flag)
        {
            bool bShow = flag && !m_bPeldetroFourSoftware;
            cbiwk.Visibility = flag && m_bPeldetroFourSoftware ? Visibility.Visible : Visibility.Collapsed;
            cbiwd.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbiwf.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbiwc.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbiwe.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbiwj.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbiwm.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbiwa.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbiwv.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbiwk2.Visibility = flag && m_bPeldetroFourSoftware ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// 计权方式改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiWeightType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Inverse of the mapping in ReInitOctave: positions 12 to 14 map to special weight
            // types, and any other position is cast directly.
            if (uiWeightType.SelectedIndex == 12)
            {
                m_OctaveGroup.SetWeightType(WEIGHT_TYPE.WEIGHT_TYPE_A);
            }
            else if (uiWeightType.SelectedIndex == 13)
            {
                m_OctaveGroup.SetWeightType(WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_V);
            }
            else if (uiWeightType.SelectedIndex == 14)
            {
                m_OctaveGroup.SetWeightType(WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_K2);
            }
            else
            {
                m_OctaveGroup.SetWeightType((WEIGHT_TYPE)uiWeightType.SelectedIndex);
            }

            //1/3倍频处理
            if (m_OctaveGroup.GetOctaveType() == OCTAVE_TYPE.TYPE_THIRD_OCTAVE)
            {
                ThirdOctaveSetDefaultFreq();
            }
            ReInitOctave();
        }

        /// <summary>
        /// 倍频频率类型转换
        /// </summary>
        private void ThirdOctaveSetDefaultFreq()
        {
            if (m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_C ||
                m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_D ||
                m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_E ||
                m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_J ||
                m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_K)
            {
                m_OctaveGroup.SetStartFreqIndex(7);
                m_OctaveGroup.SetEndFreqIndex(43);
            }
            else if (m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_F)
            {
                m_OctaveGroup.SetStartFreqIndex(0);
                m_OctaveGroup.SetEndFreqIndex(23);
            }
            else if (m_OctaveGroup.GetWeightType() == WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_K2)
            {
                m_OctaveGroup.SetStartFreqIndex(17);
                m_OctaveGroup.SetEndFreqIndex(36);
            }
        }

        /// <summary>
        /// 平均是否选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbAvg_Click(object sender, RoutedEventArgs e)
        {
            // The group is updated before auto-creation, so any recalculation uses the new
            // averaging mode.
            m_OctaveGroup.SetAverage(true);
            DesGroupAutoCreateAlg();
            IsShowAvg(true);
        }

        /// <summary>
        /// 均值是否选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbReal_Click(object sender, RoutedEventArgs e)
        {
            m_OctaveGroup.SetAverage(false);
            DesGroupAutoCreateAlg();
            IsShowAvg(false);
        }

        /// <summary>
        /// 点击设置窗口并拖动设置窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses inside a strip 20 pixels high across the full window width start a
            // drag, so clicks on the controls below work normally.
            Rect r = new Rect(0, 0, this.Width, 20);
            if (r.Contains(e.GetPosition(this)))
                this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 自动创建alg,先判定下是否是当前界面自己的group,如果是界面本身管理的group则才自动创建alg来计算并显示
        /// 否则不行
        /// 现象是:先创建某个通道a的octave界面,可修改octave参数，调整平均类型等计算，这时在界面a再创建b通道的octave校准页面,
        /// 操作界面b修改一些无操作等，这时原来通道a的界面图像也发生了变化。
        /// 原因是rbAvg_Click事件调用了DesGroupAutoCreateAlg函数
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            //先定判下必要存在的状态，是否当前窗口管理的
            if (m_OctaveGroup == null || false == this.m_IsConsiderLink)
            {
                return;
            }
            m_OctaveGroup.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 功能：按照约定流程安装功能部件。
        /// step 1.先展示信号（首先是建立视图，计算视图是否发生重新建立视图的过程），继而才能显示信号。
        /// 
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            if (this.mathLeftView != null)
            {
                this.mathLeftView.SetInputSignal(sourceSignal);
            }
        }


        /// <summary>
        /// 设置Group的静态参数。
        /// </summary>
        public void SetGroupParam()
        {
            // Stores a clone of the current parameters in the static OctaveGroup field, so they
            // are shared by every group that reads it.
            OctaveGroup.m_StaticParam = this.m_OctaveGroup.m_AlgParam.Clone();
        }



        /// <summary>
        /// 检查设置和初始化的参数是否发生变化，决定下次启动是是否采用读取参数！
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            bool value = false;
            do
            {
                if (m_OctaveGroup == null)
                {
                    break;
                }
                if (m_CloneParam == null)
                {
                    break;
                }

                if (!m_CloneParam.IsSameParam(m_OctaveGroup.m_AlgParam))
                {
                    value = true;
                    break;
                }
            } while (false);
            return value;
        }


        private void cbMaxValue_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value assumes a two-state checkbox; a null state would throw.
            bool isAble = cbMaxValue.IsChecked.Value;
            m_OctaveGroup.SetMaxValue(isAble);
            // Unlike the dB and weighting checkboxes, these two also notify the parent and trigger
            // auto-creation after the change.
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        private void cbTenValue_Click(object sender, RoutedEventArgs e)
        {
            bool isAble = cbTenValue.IsChecked.Value;
            m_OctaveGroup.SetTenValue(isAble);
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        private void cbIsDBAmp_Click(object sender, RoutedEventArgs e)
        {
            bool isAble = cbIsDBAmp.IsChecked.Value;
            m_OctaveGroup.SetIsDbAmp(isAble);
        }

        private void cmbDBRefMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Enablement is updated before the -1 check, so a cleared selection still disables the
            // dB box.
            SetDBEnable(cmbDBRefMeterage, nbdB);
            int index = cmbDBRefMeterage.SelectedIndex;
            if (index == -1)
            {
                return;
            }
            string dbMeterage = cmbDBRefMeterage.SelectedItem.ToString();
            // The selected text must be a key of the shared dictionary, or the indexer throws; its
            // default value and unit fill the dB box and the unit label.
            nbdB.Value = m_DicRefMeterageDB[dbMeterage].Item1;
            tbdBUnit.Text = m_DicRefMeterageDB[dbMeterage].Item2;
            // Stores the value read back from the box, then the reference name, so the group holds
            // the pair shown.
            m_OctaveGroup.SetDBValue(nbdB.Value);
            m_OctaveGroup.SetDBRefMeterage(dbMeterage);
        }

        private void nbdB_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Takes the value from the sender rather than from nbdB, so the handler works for
            // whichever NumericBox raises it.
            double value = (sender as NumericBox).Value;
            m_OctaveGroup.SetDBValue(value);
        }

        private void cbFreqValueNotAddWeight_Click(object sender, RoutedEventArgs e)
        {
            bool isAble = cbFreqValueNotAddWeight.IsChecked.Value;
            // The group records the checkbox state directly; the control is shown only when the
            // IsFreqValueNotAddWeight ini key is set.
            m_OctaveGroup.SetFreqValueNotAddWeight(isAble);
        }
    }
}
