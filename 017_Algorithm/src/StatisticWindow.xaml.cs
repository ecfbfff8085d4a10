/*
 * Lets the user edit the settings of one statistic algorithm group and pick which source signals
 * it runs on. `Init` snapshots the group's parameters, fills the speed-signal list, loads the
 * source signals into `mathLeftView` with validation callbacks, and copies the group's values into
 * the controls. After that, each handler writes one control's change straight back into
 * `m_StatGroup`. Block size and seconds are tied together by sample frequency, and
 * `InitSecondAndBlockSize` rewrites both with their handlers detached. `ShowDesText` detaches and
 * re-attaches the form handlers around every refresh, so values set by code are not written back.
 * `IsNeedSet` later compares the snapshot with the live parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using FenbeVel;
using ObdeVio;
using System.Windows.Threading;

namespace Algorithm
{
    /// <summary>
    /// 实时计算窗口
    /// </summary>
    public partial class StatisticWindow : Window, IDisposable, IMath
    {
        //频域计算类型
        private const int FreqCalType = 2;

        //算法组
        private StatGroup m_StatGroup;
        /// <summary>
        /// Copy of the group's parameters taken once in `Init`; `IsNeedSet` compares it with the
        /// live `m_StatParam` to tell whether anything was edited.
        /// </summary>
        private StatAlgParam m_CloneParam;
        //查找信号接口
        private ILookupSignal m_ilookupSignal;
        /// <summary>
        /// Validator returned for the upper and lower frequency boxes; `LoadSignal` sets its `Freq`
        /// to the sample frequency of a signal from the left view.
        /// </summary>
        private RuleValidator Rule;
        //实时统计名称
        private List<string> ls_OutName;
        /// <summary>
        /// Preview images shown in `ImageShow` for calculation types 0, 1 and 2 respectively,
        /// loaded once in `InitImageSource`.
        /// </summary>
        private BitmapImage mathRealData;
        private BitmapImage mathSection;
        private BitmapImage mathFFTTime;
        //是否考虑链接关系
        private bool m_IsConsiderLink;

        /// <summary>
        /// Speed-signal choices: index 0 is always the "None" placeholder, then the time-series
        /// speed sensors. Combo indexes map one-to-one onto this list.
        /// </summary>
        private ObservableCollection<Signal> m_RenneliaSignals;

        //当前结果下标索引
        private int m_desSignalIndex = 0;
        /// <summary>
        /// Output signal chosen by the last `GetDesSignal` call, or null; `ShowDesText` and
        /// `ckboxScale_Click` read it. `m_desSignalIndex` selects which output of the current
        /// algorithm this is.
        /// </summary>
        private Signal m_curDesSignal;

        /// <summary>
        /// 构造函数
        /// </summary>
        public StatisticWindow()
        {
            // Both collections are created before the controls so that the combo binding below has
            // a live collection to track.
            ls_OutName = new List<string>();
            m_RenneliaSignals = new ObservableCollection<Signal>();

            InitializeComponent();

            //隐藏主左视图的滑块
            mathLeftView.gridScale.Visibility = System.Windows.Visibility.Collapsed;

            // The combo is bound to the `ObservableCollection`, so the `Clear`/`Add` calls in
            // `GetAllRenneliaSignals` update its items directly.
            cbRenneliaSignal.ItemsSource = m_RenneliaSignals;

            // Adds the nine powers of two from 2^7 = 128 to 2^15 = 32768. `Math.Pow` returns
            // double, and a whole double such as 128.0 prints as "128", which is why `int.Parse`
            // of `SelectedValue` works in the selection handler.
            for (int i = 7; i < 16; i++)
            {
                uiCbmDataBlock.Items.Add(Math.Pow(2, i));
            }

            // Must run after `InitializeComponent`, because it needs the frequency boxes to exist.
            ValidateBinding();
            InitImageSource();

            //统计结果名称
            ls_OutName.Clear();
            // Ten consecutive text ids give ten result names. `ShowDesText` indexes this list by
            // `StatAttri.m_nDataType`, so data type 3, for example, shows the text of id 5333.
            const int BaseTextID = 5330;
            for (int i = 0; i < 10; i++)
            {
                ls_OutName.Add( MultiLanguage.GetText(BaseTextID + i));
            }
        }

        /// <summary>
        /// Rebuilds the speed-signal list from scratch: the placeholder first, then every signal
        /// found for the speed sensor type that is a time series.
        /// </summary>
        private void GetAllRenneliaSignals()
        {
            m_RenneliaSignals.Clear();

            List<int> m_nTypes = new List<int>();
            m_nTypes.Add(ChannelType.SensorRPM);

            List<Signal> signals = new List<Signal>();

            Signal noneConfig = new Signal();
            // The placeholder at index 0 means "no speed signal"; both `cb_Checked` and
            // `cbRenneliaSignal_SelectionChanged` treat a selected index of 0 that way.
            noneConfig.ChangeSignalName("None");
            m_RenneliaSignals.Add(noneConfig);

            // Fills `signals` through the ref parameter with signals of the listed channel types.
            m_ilookupSignal.FindSignal(m_nTypes, ref signals, true, false);

            for (int i = 0; i < signals.Count; i++)
            {
                // Signals that are not time series are skipped and never offered as speed signals.
                if (!signals[i].IsTimeSerial())
                {
                    continue;
                }

                m_RenneliaSignals.Add(signals[i]);
            }
        }

        private void InitImageSource()
        {
            mathRealData = ImageHelper.GetImage("mathRealData.png");
            mathSection = ImageHelper.GetImage("mathSection.png");
            mathFFTTime = ImageHelper.GetImage("mathFFTTime.png");

        }
        /// <summary>
        /// 销毁所有事件引用
        /// </summary>
        public void Dispose()
        {
            // Disposes the left view, then detaches the form handlers and the left view handlers.
            mathLeftView.Dispose();
            DelEvent();
            DelMathLeftViewEvent();
        }

        /// <summary>
        /// 验证数据绑定
        /// </summary>
        private void ValidateBinding()
        {
            Rule = WpfExtFun.ValidateBinding(nbFreqUp, "FreqUpValue", nbFreqDown, "FreqDownValue");
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="_StatGroup">算法分组</param>
        /// <param name="_ilookupSignal">查找信号</param>
        /// <param name="iProject">工程接口</param>
        /// <param name="isConsiderLink">是否考虑链接关系</param>
        public void Init(Group _StatGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Stored for `LoadSignal` and `DesGroupAutoCreateAlg`, which only auto-creates
            // algorithms when this is true.
            m_IsConsiderLink = isConsiderLink;

            // The `as` cast yields null when the group is not a `StatGroup`; the window is then
            // closed below.
            m_StatGroup = _StatGroup as StatGroup;

            if (m_StatGroup != null)
            {
                // The snapshot is taken only for a valid group, so `m_CloneParam` stays null
                // otherwise and `IsNeedSet` returns false.
                m_CloneParam = m_StatGroup.m_StatParam.Clone();
            }

            m_ilookupSignal = _ilookupSignal;

            if (m_StatGroup == null)
            {
                Close();
                return;
            }

            if (_ilookupSignal == null)
            {
                Close();
                return;
            }

            // Detaches the form handlers so that loading values into the controls does not write
            // them back into the group. They are attached again by `ShowDesText` at the end of
            // `Init`.
            DelEvent();

            // Must run before `LoadSignal`, which selects `m_RenneliaSignals[0]` when the group
            // has no speed signal.
            GetAllRenneliaSignals();

            LoadSignal();

            //加载统计类型
            for (int i = 0; i < 11; i++)
            {
                // Eleven statistic types, 0 to 10; each one's stored flag is copied to the
                // checkbox whose `TabIndex` equals the type number.
                bool isSelect = m_StatGroup.GetStatType(i);
                SetCheckBoxValue(i, isSelect);
            }

            LoadUIValue();

            ShowDesText();

        }


        /// <summary>
        /// //加载数据到界面
        /// </summary>
        private void LoadUIValue()
        {
            //是否有重叠
            if (m_StatGroup.GetOverlap() == 0)
                tbIsOverLap.IsChecked = false;
            else
                tbIsOverLap.IsChecked = true;
            //数据类型
            cmbDataType.SelectedIndex = (int)m_StatGroup.GetDataType();
            //时间
            nbSecond.Value = ObdeVio.ExtFun.ToDouble(ObdeVio.ExtFun.Round(m_StatGroup.GetSecond(), 4).ToString());
            // The block size is read from the `m_nBlockSize` field, while seconds come from
            // `GetSecond`, rounded to four decimals.
            uiCbmDataBlock.Text = m_StatGroup.m_nBlockSize.ToString();
            uicmbOverLap.Text = m_StatGroup.GetOverlap().ToString();
            nbInterval.Value = m_StatGroup.GetInterval();
            nbFreqUp.Value = ObdeVio.ExtFun.ToDouble(m_StatGroup.GetEndFreq());
            nbFreqDown.Value = ObdeVio.ExtFun.ToDouble(m_StatGroup.GetStartFreq());

            // Octave count is loaded for every calculation type, although the controls for it are
            // only meaningful in frequency mode.
            nbOctaveNum.Value = m_StatGroup.GetOctCount();
        }

        /// <summary>
        /// 频率是否启用
        /// </summary>
        private void SetckbFreqEnable()
        {
            // With a speed signal chosen, the frequency-range option is forced off and locked.
            // Without one, the option is only re-enabled and keeps its checked state.
            if (m_StatGroup.GetRenneliaSignal() != null)
            {
                ckbFreq.IsChecked = false;
                ckbFreq.IsEnabled = false;
            }
            else
            {
                ckbFreq.IsEnabled = true;
            }
        }

        /// <summary>
        /// 是否有效源信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsValid(Signal signal)
        {
            // Outside frequency mode every signal is accepted. In frequency mode only octave
            // signals, or FFT signals whose `m_nType` is 0, qualify as sources.
            if (m_StatGroup.GetCalType() != FreqCalType)
            {
                return true;
            }

            if (signal.GetAttri() is OctaveAttri)
            {
                return true;
            }

            FFTAttri attributes = signal.GetAttri() as FFTAttri;

            if (attributes == null)
            {
                return false;
            }

            return attributes.m_nType == 0;
        }

        //查询索引影响下标的获取
        private int QueryIndex()
        {
            // Returns 1 in frequency mode and 0 otherwise; handed to `SignalValidation` as its
            // index query.
            int index = 0;

            if (m_StatGroup.GetCalType() == FreqCalType)
            {
                index = 1;
            }

            return index;
        }

        /// <summary>
        /// 加载源信号
        /// </summary>
        private void LoadSignal()
        {
            // The layout is switched first, so the frequency controls and checkboxes match the
            // calculation type before their values are set below.
            ChangeUILayout(m_StatGroup.GetCalType());

            if (m_StatGroup.GetCalType() == FreqCalType)
            {
                nbFreqDown.Value = ObdeVio.ExtFun.ToDouble(m_StatGroup.GetStartFreq());
                nbFreqUp.Value = ObdeVio.ExtFun.ToDouble(m_StatGroup.GetEndFreq());
                nbOctaveNum.Value = m_StatGroup.GetOctCount();

                // Index 0 of m_RenneliaSignals is always the "None" placeholder added in
                // GetAllRenneliaSignals, so a missing speed signal selects it.
                cbRenneliaSignal.SelectedItem = m_StatGroup.GetRenneliaSignal() == null ? m_RenneliaSignals[0] : m_StatGroup.GetRenneliaSignal();
                SetckbFreqEnable();
            }

            // View handlers are removed while the signal list is rebuilt, so a `SignalChecked` or
            // `SignalUnchecked` raised during `InitSignals` is not handled here. They are re-added
            // right after.
            DelMathLeftViewEvent();

            // The validation object carries this window's `IsValid`, `QueryIndex` and
            // `GetDesSignal` as delegates, so the view's filtering and output lookup depend on the
            // group's current calculation type.
            SignalValidation _signalValidation = new SignalValidation(m_StatGroup);
            _signalValidation.IsSiganlValid = new IsValidHandler(IsValid);

            _signalValidation.QuerySiganlIndex = new QueryIndex(this.QueryIndex);
            _signalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            mathLeftView.InitSignals(m_StatGroup, m_ilookupSignal, _signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);

            AddMathLeftViewEvent();

            // `Rule.Freq` keeps its previous value when the view returns no signal.
            Signal signal = mathLeftView.GetOneSignal();
            if (signal != null)
            {
                Rule.Freq = signal.GetSampleFreq();
            }
        }

        #region 事件处理
        /// <summary>
        /// 算法部分取消选中事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            // Each checkbox's `Tag` holds its signal. The algorithm built on that signal is found
            // and removed from the group, then the display and parent group are refreshed.
            Signal signal = (e.Source as CheckBox).Tag as Signal; //获取所选信号

            DHAlgorithm dhAlg = m_StatGroup.FindAlgBaseSourceSignal(signal);
            m_StatGroup.DeleteAlgorithm(dhAlg);

            ShowDesText();

            // Refreshes the parent group before linked destination groups are regenerated.
            UpdataParent();

            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 算法部分选中事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            // Slot 0 holds the ticked source signal and slot 1 the speed signal, or null when
            // "None" is selected.
            Signal[] signals = new Signal[2];

            Signal renneliaSignal = null;

            Signal signal = (e.Source as CheckBox).Tag as Signal; //获取所选信号

            StatAlgorithm statAlg = m_StatGroup.CreateDHAlgorithm(ALGORITHM_TYPE.STAT_ALGORITHM) as StatAlgorithm;

            signals[0] = signal;

            // Index 0 is the placeholder and -1 means no selection; only a real entry supplies a
            // speed signal.
            if (cbRenneliaSignal.SelectedIndex > 0)
            {
                renneliaSignal = m_RenneliaSignals[cbRenneliaSignal.SelectedIndex];
            }

            signals[1] = renneliaSignal;

            statAlg.LinkSignal(signals);

            ShowDesText();

            UpdataParent();

            // With a non-default data type, the block size is derived from seconds times sample
            // frequency and truncated: 0.5 s at 2048 Hz gives 1024, and 0.0015 s at 1000 Hz gives
            // 1. With the default type, seconds are derived from the block size instead.
            if (m_StatGroup.GetDataType() != default(DataType))
            {
                m_StatGroup.SetAnalysisBlockSize((int)(m_StatGroup.GetSecond() * m_StatGroup.GetSampleFreq()));
            }
            else
            {
                m_StatGroup.SetSecond(m_StatGroup.GetAnalysisBlockSize() / m_StatGroup.GetSampleFreq());
            }

            // Writes both values back to the controls without re-triggering their change handlers.
            InitSecondAndBlockSize();

            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 变量点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            // A click only refreshes the description for the newly selected signal.
            ShowDesText();
        }

        /// <summary>
        /// 设置多复选框的值
        /// </summary>
        /// <param name="tabindex"></param>
        /// <param name="isSelect"></param>
        private void SetCheckBoxValue(int tabindex, bool isSelect)
        {
            // `gridType` holds `UniformGrid` panels of checkboxes, and `TabIndex` is the statistic
            // type number; every checkbox with a matching `TabIndex` is set.
            foreach (var _uniformgrid in gridType.Children)
            {
                foreach (var child in (_uniformgrid as UniformGrid).Children)
                {
                    CheckBox cb = child as CheckBox;
                    if (cb.TabIndex == tabindex)
                    {
                        cb.IsChecked = isSelect;
                    }
                }
            }
        }

        /// <summary>
        /// Clamps `m_desSignalIndex` into range before use: 5 with three outputs becomes 2, and -1
        /// becomes 0. With zero outputs the index ends at 0 and the result is null, as it is when
        /// no algorithm uses the selected signal.
        /// </summary>
        private Signal GetDesSignal()
        {
            m_curDesSignal = null;

            Signal tmpSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            DHAlgorithm _dhAlg = m_StatGroup.FindAlgBaseSourceSignal(tmpSignal);
            if (_dhAlg != null)
            {
                if (m_desSignalIndex >= _dhAlg.DesSignals.Count)
                {
                    m_desSignalIndex = _dhAlg.DesSignals.Count - 1;
                }

                if (m_desSignalIndex < 0)
                {
                    m_desSignalIndex = 0;
                }

                if (_dhAlg.DesSignals.Count > m_desSignalIndex)
                {
                    m_curDesSignal = _dhAlg.DesSignals[m_desSignalIndex];
                }
            }

            return m_curDesSignal;
        }

        /// <summary>
        /// 设置分页按钮是否可用
        /// </summary>
        /// <param name="_count"></param>
        private void SetPerBackButtonStatus(int _count)
        {
            // One output or none hides the pager. Otherwise both buttons are enabled, then
            // "previous" is disabled at index 0 and "next" at the last index; with three outputs
            // and index 2, only "previous" stays enabled.
            if (_count <= 1)
            {
                mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                mathLeftView.btnpre.IsEnabled = true;
                mathLeftView.btnback.IsEnabled = true;
                mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Visible;
            }

            if (m_desSignalIndex == 0)
            {
                mathLeftView.btnpre.IsEnabled = false;
            }

            if (m_desSignalIndex == _count - 1)
            {
                mathLeftView.btnback.IsEnabled = false;
            }
        }

        /// <summary>
        /// 显示算法描述
        /// </summary>
        private void ShowDesText()
        {
            int _count = 0;

            // Form handlers are detached while the view refreshes and the title is set. Because
            // `AddEvent` follows, repeated calls never stack duplicate handlers.
            DelEvent();
            mathLeftView.Refresh();

            Signal tmpSignal = mathLeftView.GetListBoxCurrentSelectSignal();  //获取当前选择的选择
            DHAlgorithm _dhAlg = m_StatGroup.FindAlgBaseSourceSignal(tmpSignal);

            if (m_curDesSignal != null)
            {
                _count = _dhAlg.DesSignals.Count;

                StatAttri tmpAttri = m_curDesSignal.GetAttri() as StatAttri;
                if (tmpAttri != null)
                {
                    // The result name is picked by the output's data type from the ten names
                    // loaded in the constructor.
                    mathLeftView.m_signaltitle.Text = ls_OutName[tmpAttri.m_nDataType];
                }

                SetPerBackButtonStatus(_count);
            }
            else
            {
                // With no current output, the title is cleared and the pager hidden.
                mathLeftView.m_signaltitle.Text = string.Empty;
                mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Handlers are re-attached before `ChangeSignal`, so anything that call changes in the
            // controls is handled normally.
            AddEvent();

            mathLeftView.ChangeSignal();
        }


        /// <summary>
        /// 注册事件
        /// </summary>
        private void AddMathLeftViewEvent()
        {
            // Always paired with `DelMathLeftViewEvent`, which `LoadSignal` calls first, so each
            // handler is attached once.
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            mathLeftView.SignalChecked += new RoutedEventHandler(cb_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(cb_Unchecked);
        }

        private void DelMathLeftViewEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(cb_Checked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(cb_Unchecked);
            mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
        }
        /// <summary>
        /// 删除界面事件
        /// </summary>
        private void DelEvent()
        {
            // Removing with a new delegate instance works because delegates compare by target and
            // method. Removing a handler that was never attached does nothing, so this is harmless
            // when called twice.
            cmbDataType.SelectionChanged -= new SelectionChangedEventHandler(cmbDataType_SelectionChanged);
            uiCbmDataBlock.SelectionChanged -= new SelectionChangedEventHandler(uiCbmDataBlock_SelectionChanged);
            uiCbmDataBlock.KeyDown -= new KeyEventHandler(uiCbmDataBlock_KeyDown);
            uiCbmDataBlock.LostFocus -= new RoutedEventHandler(uiCbmDataBlock_LostFocus);
            mathLeftView.ckboxScale.Click -= new RoutedEventHandler(ckboxScale_Click);
            uicmbOverLap.SelectionChanged -= new SelectionChangedEventHandler(uicmbOverLap_SelectionChanged);
            mathLeftView.btnback.Click -= new RoutedEventHandler(btnback_Click);
            mathLeftView.btnpre.Click -= new RoutedEventHandler(btnpre_Click);
            cbRenneliaSignal.SelectionChanged -= new SelectionChangedEventHandler(cbRenneliaSignal_SelectionChanged);
            ckbFreq.Click -= new RoutedEventHandler(ckbFreq_Click);
            nbSecond.ValueChanged -= new RoutedEventHandler(nbSecond_ValueChanged);
            nbOctaveNum.ValueChanged -= new RoutedEventHandler(nbOctaveNum_ValueChanged);
            nbFreqDown.ValueChanged -= new RoutedEventHandler(nbFreqDown_ValueChanged);
            nbFreqUp.ValueChanged -= new RoutedEventHandler(nbFreqUp_ValueChanged);

            // Each statistic checkbox has its own `Click` subscription, removed here and re-added
            // in `AddEvent`.
            foreach (var _uniformgrid in gridType.Children)
            {
                foreach (var child in (_uniformgrid as UniformGrid).Children)
                {
                    (child as CheckBox).Click -= new RoutedEventHandler(CheckBox_Click);
                }
            }
            nbInterval.ValueChanged -= new RoutedEventHandler(nbInterval_ValueChanged);
        }
        /// <summary>
        /// 加载界面事件
        /// </summary>
        private void AddEvent()
        {
            // Mirrors `DelEvent` one-to-one; `ShowDesText` is the only caller shown, and it always
            // detaches first.
            cmbDataType.SelectionChanged += new SelectionChangedEventHandler(cmbDataType_SelectionChanged);
            nbSecond.ValueChanged += new RoutedEventHandler(nbSecond_ValueChanged);
            uiCbmDataBlock.SelectionChanged += new SelectionChangedEventHandler(uiCbmDataBlock_SelectionChanged);
            uiCbmDataBlock.KeyDown += new KeyEventHandler(uiCbmDataBlock_KeyDown);
            uiCbmDataBlock.LostFocus += new RoutedEventHandler(uiCbmDataBlock_LostFocus);
            mathLeftView.ckboxScale.Click += new RoutedEventHandler(ckboxScale_Click);
            uicmbOverLap.SelectionChanged += new SelectionChangedEventHandler(uicmbOverLap_SelectionChanged);
            mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            cbRenneliaSignal.SelectionChanged += new SelectionChangedEventHandler(cbRenneliaSignal_SelectionChanged);
            ckbFreq.Click += new RoutedEventHandler(ckbFreq_Click);
            nbOctaveNum.ValueChanged += new RoutedEventHandler(nbOctaveNum_ValueChanged);
            nbFreqDown.ValueChanged += new RoutedEventHandler(nbFreqDown_ValueChanged);
            nbFreqUp.ValueChanged += new RoutedEventHandler(nbFreqUp_ValueChanged);

            foreach (var _uniformgrid in gridType.Children)
            {
                foreach (var child in (_uniformgrid as UniformGrid).Children)
                {
                    (child as CheckBox).Click += new RoutedEventHandler(CheckBox_Click);
                }
            }
            nbInterval.ValueChanged += new RoutedEventHandler(nbInterval_ValueChanged);
        }



        /// <summary>
        /// 转速信号变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbRenneliaSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 occurs while the bound list is cleared and refilled; nothing is changed then.
            if (cbRenneliaSignal.SelectedIndex < 0)
            {
                return;
            }

            // "None" clears the group's speed signal and unlocks the frequency-range option.
            if (cbRenneliaSignal.SelectedIndex == 0)
            {
                ckbFreq.IsEnabled = true;
                m_StatGroup.ChangeRenneliaSignal(null);
                return;
            }

            // A real speed signal locks the frequency-range option, stores the signal, and then
            // unchecks the option.
            ckbFreq.IsEnabled = false;

            m_StatGroup.ChangeRenneliaSignal(m_RenneliaSignals[cbRenneliaSignal.SelectedIndex]);
            ckbFreq.IsChecked = false;
        }

        /// <summary>
        /// 倍频程数变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbOctaveNum_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Values that fail binding validation are not written to the group.
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }

            m_StatGroup.SetOctCount((int)nbOctaveNum.Value);
        }

        /// <summary>
        /// 失去焦点 计算当前显示块数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiCbmDataBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text typed into the block size combo is applied only when it parses as a positive
            // integer; empty, non-numeric, zero or negative text is ignored. Seconds are then
            // recomputed as block size divided by sample frequency.
            string _value = uiCbmDataBlock.Text;

            if (string.IsNullOrEmpty(_value))
            {
                return;
            }

            int nBlockSize = 0;

            if (!int.TryParse(_value, out nBlockSize))
            {
                return;
            }

            if (nBlockSize <= 0)
            {
                return;
            }

            m_StatGroup.SetAnalysisBlockSize(nBlockSize);
            m_StatGroup.SetSecond(nBlockSize/m_StatGroup.GetSampleFreq());
            InitSecondAndBlockSize();
        }

        private void uiCbmDataBlock_KeyDown(object sender, KeyEventArgs e)
        {
            // Return applies the typed block size at once; the shared handler ignores its event
            // argument, so null is passed.
            if (e.Key == Key.Return)
            {
                uiCbmDataBlock_LostFocus(sender,null);
            }
        }


        /// <summary>
        /// 数据类型发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cmbDataType.SelectedIndex;

            if (index == -1)
            {
                return;
            }

            // The combo's item order is taken as the `DataType` enum order, so index 1 becomes
            // `(DataType)1`.
            m_StatGroup.SetDataType((DataType)index);
        }


        /// <summary>
        /// 设置数据段拾取时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbSecond_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Rejects zero or negative seconds. If the text form has more than four decimals, the
            // controls are reset from the group instead: "0.12345" has its dot at 1 and length 7 >
            // 6, so it is rejected, while "0.1234" is accepted.
            double dbSecond = 0;
            int nBlockSize;
            string strSecond;

            double dbShowSecond = 0;

            dbSecond = nbSecond.Value;

            if (dbSecond <= 0.0f)
            {
                return;
            }

            strSecond = dbSecond.ToString();

            if (strSecond.Contains("."))
            {
                int index = strSecond.IndexOf(".");
                int decCount = strSecond.Length;
                if (decCount > (index + 1 + 4))
                {
                    InitSecondAndBlockSize();
                    return;
                }
            }

            // Block size follows as seconds times sample frequency, truncated by the int cast;
            // 0.25 s at 1000 Hz gives 250.
            m_StatGroup.SetSecond(dbSecond);

            dbShowSecond = dbSecond * m_StatGroup.GetSampleFreq();

            nBlockSize = (int)dbShowSecond;

            m_StatGroup.SetAnalysisBlockSize(nBlockSize);
            InitSecondAndBlockSize();
        }

        /// <summary>
        /// 频域选择框改变
        /// </summary>
        private void ckbFreq_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate checkbox state is treated as unchecked.
            bool isFreqRange;

            if (ckbFreq.IsChecked == null)
            {
                isFreqRange = false;
            }
            else
            {
                isFreqRange = ckbFreq.IsChecked.Value;
            }

            m_StatGroup.SetFreqRange(isFreqRange);
        }

        /// <summary>
        /// 起始频率丢失焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFreqDown_LostFocus(object sender, RoutedEventArgs e)
        {
            // Sets the lower frequency to one below the stored end frequency, then unsubscribes
            // itself, so it runs once per subscription.
            nbFreqDown.Value =  ObdeVio.ExtFun.ToDouble(m_StatGroup.GetEndFreq() - 1f);
            nbFreqDown.LostFocus -= new RoutedEventHandler(txtFreqDown_LostFocus);
        }

        /// <summary>
        /// 起始频率变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbFreqDown_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }

            // The double box value is narrowed to float for the group.
            m_StatGroup.SetStartFreq((float)nbFreqDown.Value);
        }

        /// <summary>
        /// 结束频率丢失焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFreqUp_LostFocus(object sender, RoutedEventArgs e)
        {
            // Sets the upper frequency to one above the stored start frequency, then unsubscribes
            // itself, so it runs once per subscription.
            nbFreqUp.Value = ObdeVio.ExtFun.ToDouble(m_StatGroup.GetStartFreq() + 1f);
            nbFreqUp.LostFocus -= new RoutedEventHandler(txtFreqUp_LostFocus);
        }

        /// <summary>
        /// 结束频率变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbFreqUp_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }

            m_StatGroup.SetEndFreq((float)nbFreqUp.Value);
        }

        /// <summary>
        /// 上一步按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            // The index may drop below zero here; `GetDesSignal` clamps it back into range.
            m_desSignalIndex--;
            ShowDesText();
        }

        /// <summary>
        /// 下一步按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            // The index may pass the last output here; `GetDesSignal` clamps it to the last one.
            m_desSignalIndex++;
            ShowDesText();
        }

        /// <summary>
        /// 可视化选择框变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckboxScale_Click(object sender, RoutedEventArgs e)
        {
            // The scale setting applies only to the output currently shown; with none shown the
            // click changes nothing.
            CheckBox _img = sender as CheckBox;
            bool value;
            if (m_curDesSignal != null)
            {
                value = _img.IsChecked.Value;
                m_curDesSignal.SetAutoGetScale(value);
            }
        }

        /// <summary>
        /// 更新父节点分组
        /// </summary>
        private void UpdataParent()
        {
            // Propagates the group's changes upward.
            if (m_StatGroup != null)
            {
                m_StatGroup.UpdateGroup();
            }
        }

        /// <summary>
        /// 设置数据段间隔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbInterval_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The numeric value is truncated to an int before it is stored.
            m_StatGroup.SetInterval((int)nbInterval.Value);
        }

        /// <summary>
        /// 设置数据采集块大小
        /// </summary>
        private void uiCbmDataBlock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means nothing is selected, for example while text is typed that matches no item.
            int nBlockSize = 0;

            if (uiCbmDataBlock.SelectedIndex == -1)
            {
                return;
            }

            // Items are the doubles added in the constructor, whose text form is a whole number
            // such as "1024".
            nBlockSize = int.Parse(uiCbmDataBlock.SelectedValue.ToString());

            m_StatGroup.SetAnalysisBlockSize(nBlockSize);
            m_StatGroup.SetSecond(nBlockSize/m_StatGroup.GetSampleFreq());
            InitSecondAndBlockSize();

        }

        /// <summary>
        /// 初始化attribute的时间和采集长度
        /// </summary>
        private void InitSecondAndBlockSize()
        {
            // Both handlers are detached while the two controls are rewritten. Otherwise setting
            // the text or value would re-enter the handlers, recompute the other value and call
            // back here.
            uiCbmDataBlock.SelectionChanged -= new SelectionChangedEventHandler(uiCbmDataBlock_SelectionChanged);
            nbSecond.ValueChanged -= new RoutedEventHandler(nbSecond_ValueChanged);
            uiCbmDataBlock.Text = m_StatGroup.m_nBlockSize.ToString();
            nbSecond.Value = ObdeVio.ExtFun.ToDouble(ObdeVio.ExtFun.Round(m_StatGroup.GetSecond(), 4).ToString());
            uiCbmDataBlock.SelectionChanged += new SelectionChangedEventHandler(uiCbmDataBlock_SelectionChanged);
            nbSecond.ValueChanged += new RoutedEventHandler(nbSecond_ValueChanged);
        }

        /// <summary>
        /// 获取选择值
        /// </summary>
        private string GetSelectValue(ComboBox cmb)
        {
            // Expects the selected item to be a `ComboBoxItem` and returns its content as text.
            ComboBoxItem item = cmb.SelectedItem as ComboBoxItem;
            return item.Content.ToString();
        }

        /// <summary>
        /// 设置重叠方式发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uicmbOverLap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int noverlap = 0;
            // Selected overlap text that is not an integer leaves the group's overlap unchanged.
            string _value = uicmbOverLap.SelectedValue.ToString();
            if (int.TryParse(_value, out noverlap))
            {
                m_StatGroup.SetOverlap(noverlap);
            }
        }

        /// <summary>
        /// 显示那些记录值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = null;

            if (sender is CheckBox)
            {
                cb = sender as CheckBox;
            }

            if (!(sender is CheckBox))
            {
                return;
            }

            if (cb != null)
            {
                // The checkbox's `TabIndex` is the statistic type number, the same mapping used by
                // `SetCheckBoxValue`.
                int curIndex = cb.TabIndex;

                m_StatGroup.SetStatType(curIndex, cb.IsChecked.Value);
                ShowDesText();
            }

            // Runs even when the sender is not a checkbox.
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 计算类型切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRealData_Click(object sender, RoutedEventArgs e)
        {
            // The toggle button's `TabIndex` is the calculation type: 0 real data, 1 section, 2
            // frequency.
            ToggleButton tbtn = sender as ToggleButton;
            //是否从频域切换出去
            bool isChanged = m_StatGroup.GetCalType() == FreqCalType && tbtn.TabIndex != FreqCalType;
            //是否切换到频域
            bool isToFreq = m_StatGroup.GetCalType() != FreqCalType && tbtn.TabIndex == FreqCalType;

            m_StatGroup.SetCalType(tbtn.TabIndex);
            // Lets the group drop links that the new calculation type cannot keep.
            m_StatGroup.AutoDelNotCanLinkGroup();

            ChangeUILayout(tbtn.TabIndex);

            // The signal list is reloaded only when crossing into or out of frequency mode,
            // because `IsValid` and `QueryIndex` change only there. Going from 0 to 1 keeps the
            // list; going from 1 to 2 reloads it.
            if (isChanged || isToFreq)
            {
                LoadSignal();
            }

            ShowDesText();

            UpdataParent();
        }

        //UI布局切换
        private void ChangeUILayout(int index)
        {
            // Sets labels, visible sections, preview image, statistic checkboxes and toggle states
            // for one calculation type; other values change nothing except the frequency-range
            // checkbox.
            switch (index)
            {
                case 0:
                    tbBlock.Text = ObdeVio.MultiLanguage.GetText( 5517);
                    ChangeRealVisible(Visibility.Visible);
                    ChangeOverLapVisible();
                    ChangeSectionVisible(Visibility.Collapsed);
                    ChangeFreq(true);
                    ImageShow.Source = mathRealData;
                    IsEnableCheckBox(true);
                    btnRealData.IsChecked = true;
                    btnSection.IsChecked = false;
                    btnFreq.IsChecked = false;
                    break;
                case 1:
                    tbBlock.Text = ObdeVio.MultiLanguage.GetText(5470);
                    ChangeRealVisible(Visibility.Collapsed);
                    ChangeSectionVisible(Visibility.Visible);
                    ChangeFreq(true);
                    ImageShow.Source = mathSection;
                    IsEnableCheckBox(true);
                    btnRealData.IsChecked = false;
                    btnSection.IsChecked = true;
                    btnFreq.IsChecked = false;
                    break;
                case 2:
                    tbBlock.Text = ObdeVio.MultiLanguage.GetText(5517);
                    ChangeRealVisible(Visibility.Collapsed);
                    ChangeSectionVisible(Visibility.Collapsed);
                    ChangeFreq(false);
                    ImageShow.Source = mathFFTTime;
                    IsEnableCheckBox(false);
                    btnRealData.IsChecked = false;
                    btnSection.IsChecked = false;
                    btnFreq.IsChecked = true;
                    break;
                default:
                    break;
            }

            // The frequency-range checkbox always shows the group's stored flag, whatever the
            // layout.
            ckbFreq.IsChecked = m_StatGroup.GetFreqRange();
        }

        //是否启用uniformgride中勾选
        private void IsEnableCheckBox(bool isEnable)
        {
            // Every checkbox is cleared first. In non-frequency modes types 0 to 8 are shown with
            // their stored flags and types 9 and 10 are hidden. In frequency mode only types 0, 9
            // and 10 are shown with stored flags, and the `sp2` panel is hidden for type 0 and
            // shown for types 9 and 10.
            foreach (var _uniformgrid in gridType.Children)
            {
                foreach (var child in (_uniformgrid as UniformGrid).Children)
                {
                    CheckBox cb = child as CheckBox;
                    int tabIndex = cb.TabIndex;
                    cb.IsChecked = false;
                    cb.Visibility = isEnable ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    if (isEnable)
                    {
                        for (int i = 0; i < 11; i++)
                        {
                            if (i == 9 || i == 10)
                            {
                                continue;
                            }

                            SetCheckBoxValue(i, m_StatGroup.GetStatType(i));
                        }

                        if (tabIndex == 9 || tabIndex == 10)
                        {
                            cb.Visibility = System.Windows.Visibility.Collapsed;
                            cb.IsChecked = false;
                        }

                        continue;
                    }

                    switch (tabIndex)
                    {
                        case 0:
                            sp2.Visibility = System.Windows.Visibility.Collapsed;
                            cb.Visibility = System.Windows.Visibility.Visible;
                            SetCheckBoxValue(tabIndex, m_StatGroup.GetStatType(tabIndex));
                            break;
                        case 9:
                        case 10:
                            cb.Visibility = System.Windows.Visibility.Visible;
                            sp2.Visibility = System.Windows.Visibility.Visible;
                            SetCheckBoxValue(tabIndex, m_StatGroup.GetStatType(tabIndex));
                            break;
                    }
                }
            }
        }

        //重叠设置显示开关
        private void ChangeRealVisible(Visibility Visible)
        {
            // Shows or hides the overlap toggle, its label and its combo together.
            tbIsOverLap.Visibility = Visible;
            uiOverLapper.Visibility = Visible;
            tbOverLap.Visibility = Visible;
            uicmbOverLap.Visibility = Visible;
        }

        //重叠信息是否打开
        private void ChangeOverLapVisible()
        {
            // The overlap toggle is checked exactly when the stored overlap is non-zero.
            if (m_StatGroup.GetOverlap() == 0)
            {
                tbIsOverLap.IsChecked = false;
            }
            else
            {
                tbIsOverLap.IsChecked = true;
            }
        }

        //计算间隔界面
        private void ChangeSectionVisible(Visibility Visible)
        {
            // Interval controls appear only in section mode.
            txtIntervalUnit.Visibility = Visible;
            tbInterval.Visibility = Visible;
            nbInterval.Visibility = Visible;
        }

        //频率范围是否打开
        private void ChangeFreq(bool flag)
        {
            // `true` shows the block size, data count and data type controls and hides the
            // frequency-range option; `false` does the reverse for frequency mode.
            tbBlock.Visibility = flag ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            dataCountGrid.Visibility = flag ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cmbDataType.Visibility = flag ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            ckbFreq.Visibility = flag ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 窗口拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only from a strip 20 units high across the top of the window.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if(rect.Contains(e.GetPosition(this )))
                this.DragMove();
        }

        /// <summary>
        /// 自动创建算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Linked destination groups are regenerated only when a group exists and `Init` was
            // told to consider links.
            if (m_StatGroup == null)
            {
                return;
            }

            if (!m_IsConsiderLink)
            {
                return;
            }

            m_StatGroup.DesGroupAutoCreateAlg();
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            // Passes the source signal through to the left view.
            mathLeftView.SetInputSignal(sourceSignal);
        }

        public void SetGroupParam()
        {
            // Copies the current parameters into the static `StatGroup.m_StaticParam` as a clone.
            StatGroup.m_StaticParam = m_StatGroup.m_StatParam.Clone();
        }

        public bool IsNeedSet()
        {
            // True only when both the group and the snapshot exist and `IsSameParam` reports a
            // difference; every other case returns false.
            bool isNeedSet = false;

            if (m_StatGroup == null)
            {
                isNeedSet = false;
            }
            else
            {
                if (m_CloneParam == null)
                {
                    isNeedSet = false;
                }
                else if (!(m_CloneParam.IsSameParam(m_StatGroup.m_StatParam)))
                {
                    isNeedSet = true;
                }
            }

            return isNeedSet;
        }
        #endregion
    }
}
