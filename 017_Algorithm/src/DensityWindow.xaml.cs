/*
 * Drives a dialog that edits one amplitude-analysis group. Each source signal checked in the left
 * list gets its own algorithm, unchecking deletes it, and the controls on the right write block
 * size, bins, analysis type, thresholds, skewness, kurtosis and auto-pick straight into the group.
 * Init must run after construction: it loads the control values while their handlers are off, then
 * attaches them. ShowOutText is the central refresh. It detaches the handlers, picks the output
 * signal at m_desSignalIndex for the selected source, updates the title, paging and thresholds,
 * then reattaches. IsNeedSet compares the live parameters with the copy taken in Init.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;
using System;
using System.Collections.Generic;
using AnalysisInterface;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// 幅值分析算法类
    /// </summary>
    public partial class DensityWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Only the header drag and the threshold binding checks are set up here. m_DensityGroup
        /// stays null until Init, and most handlers dereference it.
        /// </summary>
        public DensityWindow()
        {
            InitializeComponent();
            // EditChannal_MouseLeftButtonDown moves the window only when the press falls inside
            // the top 20-pixel strip.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            ValidateBinding();
        }

        // 成分子声道输出名
        List<string> ls_OutName;

        // 成分组
        DensityGroup m_DensityGroup;

        // 成分拷贝参数
        DensityAlgParam m_CloneParam;

        /// <summary>
        /// Passed to the left view in InitLoad. Init proceeds only when it is non-null.
        /// </summary>
        ILookupSignal m_ilookupSignal;

        // 当前描述声道
        Signal CurDesSignal
        {
            // The setter moves the EventBaseChanged subscription from the old signal to the new
            // one, so at most one described signal updates the colour block. Assigning null just
            // detaches. Dispose detaches whatever is left.
            set
            {
                if (m_CurSignal != null)
                    m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                m_CurSignal = value;
                if (m_CurSignal != null)
                    m_CurSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            get { return m_CurSignal; }
        }

        // 当前声道索引
        int m_desSignalIndex = 0;

        // 当前描述声道
        Signal m_CurSignal = null;

        // 是否考虑联络线
        bool m_IsConsiderLink = false;

        // 显示算法结果
        void ShowOutText()
        {
            // Handlers are off while nbUp and nbLow are written below, so these programmatic
            // writes do not go back into the group. Both exit paths call AddEvent, and AddEvent
            // uses +=, so skipping DelEvent would subscribe every handler twice.
            DelEvent();

            DHAlgorithm alg = null;
            // GetDesSignal repeats this lookup and sets CurDesSignal only when alg has output
            // signals. So once the null check below passes, alg is non-null.
            Signal curSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            if (curSignal != null)
                alg = m_DensityGroup.FindAlgBaseSourceSignal(curSignal);

            int desSignalCount = 0;

            mathLeftView.Refresh();
            // GetDesSignal clamps m_desSignalIndex into range. For example, with 3 outputs an
            // index of 3 becomes 2, and an index of -1 becomes 0.
            GetDesSignal();

            // Reached when no source is selected or it has no outputs. Paging is hidden, the title
            // is cleared, group thresholds are shown unless auto-pick is on, and the preview is
            // given null.
            if (CurDesSignal == null)
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
                mathLeftView.m_signaltitle.Text = string.Empty;
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
                CurDesSignal = null;

                if (!m_DensityGroup.IsAutoPickData())
                {
                    nbUp.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityUp());
                    nbLow.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityDown());
                }

                AddEvent();

                dhPreview.SetSignal(CurDesSignal);
                return;
            }

            desSignalCount = alg.DesSignals.Count;

            // 输出状态信息描述
            string strState = "";
            // Density-stat outputs get one of two texts depending on whether m_nStatType is 0.
            // Every other signal type gets a third text.
            if (CurDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_DENSITY_STAT)
            {
                DensityStatAttri dsa = CurDesSignal.GetAttri() as DensityStatAttri;
                if (dsa.m_nStatType == 0)
                {
                    strState = strState + ObdeVio.MultiLanguage.GetText(227);
                }
                else
                {
                    strState = strState + ObdeVio.MultiLanguage.GetText(226);
                }
            }
            else
            {
                strState = strState + ObdeVio.MultiLanguage.GetText(574);
            }

            mathLeftView.m_signaltitle.Text = strState;

            // Paging is shown only for two or more outputs, then each arrow is disabled at its
            // end. With 3 outputs, index 0 disables "previous" and index 2 disables "next". With a
            // single output both are disabled, but the grid is collapsed anyway.
            if (desSignalCount > 1)
            {
                mathLeftView.btnpre.IsEnabled = true;
                mathLeftView.btnback.IsEnabled = true;
                mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
            }
            else
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
            }

            if (m_desSignalIndex == 0)
            {
                mathLeftView.btnpre.IsEnabled = false;
            }
            if (m_desSignalIndex == desSignalCount - 1)
            {
                mathLeftView.btnback.IsEnabled = false;
            }

            // In manual mode the boxes show the group thresholds. In auto mode they show the
            // values of the selected source's algorithm. If that algorithm is not a
            // DensityAlgorithm, the boxes keep their previous values.
            if (!m_DensityGroup.IsAutoPickData())
            {
                nbUp.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityUp());
                nbLow.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityDown());
            }
            else
            {
                // 输出显示
                DensityAlgorithm algResult = alg as DensityAlgorithm;
                if (algResult != null)
                {
                    nbUp.Value = ExtFun.ToDouble(algResult.GetDensityUp());
                    nbLow.Value = ExtFun.ToDouble(algResult.GetDensityDown());
                }
            }

            AddEvent();

            dhPreview.SetSignal(CurDesSignal);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="_DensityGroup"></param>
        ///  <param name="isConsiderLink">是否考虑联络线</param>
        public void Init(Group _DensityGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // These fields must be set before InitLoad, which reads m_IsConsiderLink and
            // m_ilookupSignal.
            m_IsConsiderLink = isConsiderLink;
            m_ilookupSignal = _ilookupSignal;
            m_DensityGroup = _DensityGroup as DensityGroup;
            // The copy taken at open is later compared with the live parameters in IsNeedSet. A
            // group that is not a DensityGroup leaves no copy and closes the window below.
            m_CloneParam = m_DensityGroup != null ? m_DensityGroup.m_AlgParam.Clone() : null;

            // Both the group and the lookup are required. Otherwise the window closes at once and
            // no handlers are attached.
            if (m_DensityGroup != null && _ilookupSignal != null)
            {
                // InitLoad fills the controls before any handler is attached. DelEvent before
                // AddEvent guarantees a single subscription. InitChat then selects output 0 and
                // refreshes.
                InitLoad();
                DelEvent();
                AddEvent();
                InitChat();
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// 图表展示初始化
        /// </summary>
        private void InitChat()
        {
            // cb_Click(null, null) acts like clicking a source: it resets the output index to 0
            // and runs ShowOutText.
            dhPreview.SetGroup(m_DensityGroup);
            cb_Click(null, null);
        }

        /// <summary>
        /// 获取当前左侧列表选中的描述声道
        /// </summary>
        private Signal GetDesSignal()
        {
            // SignalValidation also holds this method through m_GetDesSignal. Calls from there
            // therefore also change CurDesSignal and m_desSignalIndex.
            DHAlgorithm alg = null;
            // Cleared first so a signal from an earlier selection is not kept. The setter also
            // drops its change subscription.
            CurDesSignal = null;

            Signal curSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            if (curSignal != null)
                alg = m_DensityGroup.FindAlgBaseSourceSignal(curSignal);

            if (alg != null && alg.DesSignals != null && alg.DesSignals.Count > 0)
            {
                int signalCount = alg.DesSignals.Count;
                if (m_desSignalIndex >= signalCount)
                    m_desSignalIndex = signalCount - 1;
                if (m_desSignalIndex < 0)
                    m_desSignalIndex = 0;

                CurDesSignal = alg.DesSignals[m_desSignalIndex];
            }

            return CurDesSignal;
        }

        /// <summary>
        /// 是否是该成分组的输入信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsExistSourceSignal(Signal signal)
        {
            // Returns false before Init, or when the group passed to Init was not a DensityGroup.
            if (m_DensityGroup == null)
                return false;

            return m_DensityGroup.IsExistSourceSignal(signal);
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void InitLoad()
        {
            SignalValidation sigVal = new SignalValidation(m_DensityGroup);
            sigVal.m_GetDesSignal = this.GetDesSignal;
            // The list items are checkboxes. Their Checked and Unchecked events, wired next,
            // create and delete the per-signal algorithms.
            mathLeftView.InitSignals(m_DensityGroup, m_ilookupSignal, sigVal, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);

            // 事件定位
            mathLeftView.SignalChecked += cb_Checked;
            mathLeftView.SignalUnchecked += cb_Unchecked;
            mathLeftView.SignalClick += cb_Click;

            // The block size is shown as the combo text. cbmPoint_SelectionChanged parses the
            // selected item back to an int.
            this.cbmPoint.Text = m_DensityGroup.GetAnalysisBlockSize().ToString();

            // Kept off while loading, so that filling the box does not call SetBins and trigger a
            // refresh.
            nbCount.ValueChanged -= new RoutedEventHandler(nbCount_ValueChanged);
            this.nbCount.Value = m_DensityGroup.GetBins();
            nbCount.ValueChanged += new RoutedEventHandler(nbCount_ValueChanged);

            // 分析类型
            int densityIndex = m_DensityGroup.GetDensityType() - 1;
            if (densityIndex >= 0 && densityIndex < this.uiDensityType.Items.Count)
            {
                this.uiDensityType.SelectedIndex = densityIndex;
            }
            else if (this.uiDensityType.Items.Count > 0)
            {
                this.uiDensityType.SelectedIndex = 0;
            }

            // Both boxes are loaded with their handlers off. Otherwise the Low-below-Up checks in
            // those handlers could reject or store an intermediate pair.
            nbLow.ValueChanged -= new RoutedEventHandler(nbLow_ValueChanged);
            nbUp.ValueChanged -= new RoutedEventHandler(nbUp_ValueChanged);
            this.nbUp.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityUp());
            this.nbLow.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityDown());
            nbLow.ValueChanged += new RoutedEventHandler(nbLow_ValueChanged);
            nbUp.ValueChanged += new RoutedEventHandler(nbUp_ValueChanged);
            this.uiAutoQuzhi.IsChecked = m_DensityGroup.IsAutoPickData();

            uipiandu.IsChecked = m_DensityGroup.IsSelectSkewness();
            uifengdu.IsChecked = m_DensityGroup.IsSelectKurtosis();

            // The paging buttons are subscribed once here, not in AddEvent, so ShowOutText leaves
            // them attached.
            mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            mathLeftView.btnpre.Click += new RoutedEventHandler(btnper_Click);
        }

        /// <summary>
        /// 通道信息发生改变，更新自身信息，更新预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Fires only for the current described signal, because the CurDesSignal setter keeps
            // exactly that one subscription.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// 点击算法输出上一个进行处理的结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnper_Click(object sender, RoutedEventArgs e)
        {
            // No bound check is made here. The arrow is disabled at index 0, and GetDesSignal
            // clamps the index inside ShowOutText.
            m_desSignalIndex--;
            ShowOutText();
        }

        /// <summary>
        /// 点击算法输出下一个进行处理的结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            m_desSignalIndex++;
            ShowOutText();
        }

        /// <summary>
        /// 选择源声道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Click(object sender, RoutedEventArgs e)
        {
            // Selecting another source always starts at its first output.
            m_desSignalIndex = 0;
            ShowOutText();
        }

        /// <summary>
        /// 取消勾选声道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            // The checkbox Tag holds the Signal. Its algorithm is deleted, the group is updated,
            // and the view is refreshed before the link-based step.
            Signal signal = (Signal)((CheckBox)e.OriginalSource).Tag;
            DHAlgorithm alg = m_DensityGroup.FindAlgBaseSourceSignal(signal);

            m_DensityGroup.DeleteAlgorithm(alg);

            m_DensityGroup.UpdateGroup();

            ShowOutText();

            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 声道勾选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            Signal signal = (Signal)((CheckBox)e.OriginalSource).Tag;
            // 幅值分析算法
            DensityAlgorithm densityAlgorithm = m_DensityGroup.CreateDHAlgorithm(6) as DensityAlgorithm;
            densityAlgorithm.LinkSignal(new Signal[] { signal });

            m_DensityGroup.UpdateGroup();

            m_desSignalIndex = 0;

            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Releases the child views, then the drag handler, then the described-signal
            // subscription and the control handlers.
            mathLeftView.Dispose();
            dhPreview.Dispose();

            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);

            if (m_CurSignal != null)
                m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);

            DelEvent();
        }

        // 验证界面绑定，无效则不能退出
        private void ValidateBinding()
        {
            // Binds the threshold boxes to the named properties. Per the comment above, an invalid
            // binding keeps the window from closing.
            WpfExtFun.ValidateBinding(nbLow, "TrigDownValue");
            WpfExtFun.ValidateBinding(nbUp, "TrigUpValue");
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            nbUp.ValueChanged += new RoutedEventHandler(nbUp_ValueChanged);
            uiAutoQuzhi.Click += new RoutedEventHandler(uiAutoQuzhi_Click);

            nbCount.ValueChanged += new RoutedEventHandler(nbCount_ValueChanged);
            nbLow.ValueChanged += new RoutedEventHandler(nbLow_ValueChanged);
            nbLow.LostFocus += new RoutedEventHandler(nbLow_LostFocus);
            nbUp.LostFocus += new RoutedEventHandler(nbLow_LostFocus);

            uiDensityType.SelectionChanged += new SelectionChangedEventHandler(cbmChuang_SelectionChanged);
            cbmPoint.SelectionChanged += new SelectionChangedEventHandler(cbmPoint_SelectionChanged);
            uipiandu.Click += new RoutedEventHandler(uipiandu_Click);
            uifengdu.Click += new RoutedEventHandler(uifengdu_Click);
        }

        /// <summary>
        /// 删除注册事件
        /// </summary>
        private void DelEvent()
        {
            nbUp.ValueChanged -= new RoutedEventHandler(nbUp_ValueChanged);
            uiAutoQuzhi.Click -= new RoutedEventHandler(uiAutoQuzhi_Click);

            nbCount.ValueChanged -= new RoutedEventHandler(nbCount_ValueChanged);
            nbLow.ValueChanged -= new RoutedEventHandler(nbLow_ValueChanged);
            nbLow.LostFocus -= new RoutedEventHandler(nbLow_LostFocus);
            nbUp.LostFocus -= new RoutedEventHandler(nbLow_LostFocus);

            uiDensityType.SelectionChanged -= new SelectionChangedEventHandler(cbmChuang_SelectionChanged);

            cbmPoint.SelectionChanged -= new SelectionChangedEventHandler(cbmPoint_SelectionChanged);
            uipiandu.Click -= new RoutedEventHandler(uipiandu_Click);
            uifengdu.Click -= new RoutedEventHandler(uifengdu_Click);
        }

        #region 控件消息

        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The strip spans the full window width and is 20 pixels tall from the top edge.
            Rect rect = new Rect(0, 0, this.Width, 20);
            {
                if (rect.Contains(e.GetPosition(this)))
                {
                    this.DragMove();
                }
            }
        }

        // 确定退出
        private void Button_Click_Ok(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 峰度
        void uifengdu_Click(object sender, RoutedEventArgs e)
        {
            // CurDesSignal is cleared so its subscription is dropped. ShowOutText then resolves it
            // again from the selection, before UpdateGroup runs.
            m_DensityGroup.SetSelectKurtosis(this.uifengdu.IsChecked.Value);
            CurDesSignal = null;

            ShowOutText();

            m_DensityGroup.UpdateGroup();

            DesGroupAutoCreateAlg();
        }

        // 偏度
        void uipiandu_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the kurtosis handler, but for the skewness flag.
            m_DensityGroup.SetSelectSkewness((bool)this.uipiandu.IsChecked);
            CurDesSignal = null;

            ShowOutText();

            m_DensityGroup.UpdateGroup();

            DesGroupAutoCreateAlg();
        }

        // 自动取值
        void uiAutoQuzhi_Click(object sender, RoutedEventArgs e)
        {
            // The handlers are attached at this point, so writing nbUp and nbLow below also runs
            // nbUp_ValueChanged and nbLow_ValueChanged. Those can store the shown values into the
            // group.
            bool isAutoPick = this.uiAutoQuzhi.IsChecked.Value;
            m_DensityGroup.SetAutoPickData(isAutoPick);

            if (isAutoPick)
            {
                // 上门限低门限进行更新
                DensityAlgorithm densityAlgorithm = m_DensityGroup.FindAlgBaseDesSignal(CurDesSignal) as DensityAlgorithm;
                if (densityAlgorithm == null)
                {
                    this.nbUp.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityUp());
                    this.nbLow.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityDown());
                }
                else
                {
                    this.nbUp.Value = ExtFun.ToDouble(densityAlgorithm.GetDensityUp());
                    this.nbLow.Value = ExtFun.ToDouble(densityAlgorithm.GetDensityDown());
                }
            }
            else
            {
                this.nbUp.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityUp());
                this.nbLow.Value = ExtFun.ToDouble(m_DensityGroup.GetDensityDown());
            }
        }

        // 上门限
        void nbUp_ValueChanged(object sender, RoutedEventArgs e)
        {
            // A new upper value is stored only when the box is valid and strictly above the stored
            // lower. For example, with lower 0, typing -5 leaves the group unchanged while the box
            // still shows -5.
            double ddata = nbUp.Value;
            float fltUp = (float)ddata;

            if (nbUp.IsValid)
            {
                if (m_DensityGroup.m_AlgParam.m_fltStatLow < fltUp)
                {
                    m_DensityGroup.SetDensityUp(fltUp);
                }
            }
        }

        // 鼠标掉失
        void nbUp_LostFocus(object sender, RoutedEventArgs e)
        {
            double ddata = nbUp.Value;
            float fltUp = (float)ddata;

            if (nbUp.IsValid)
            {
                if (m_DensityGroup.m_AlgParam.m_fltStatLow >= fltUp)
                {
                    nbUp.Value = ExtFun.ToDouble(m_DensityGroup.m_AlgParam.m_fltStatLow + 10f);
                }
            }
        }

        // 下门限
        void nbLow_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Mirror of the upper check: a new lower value is stored only when it is strictly
            // below the stored upper.
            double ddata = nbLow.Value;
            float fltDown = (float)ddata;

            if (nbLow.IsValid)
            {
                if (m_DensityGroup.m_AlgParam.m_fltStatUp > fltDown)
                {
                    m_DensityGroup.SetDensityDown(fltDown);
                }
            }
        }

        // 鼠标掉失
        void nbLow_LostFocus(object sender, RoutedEventArgs e)
        {
            // This handler is subscribed to LostFocus of both boxes but reads only nbLow. If the
            // lower value is not below the stored upper, it is reset to upper minus 10. For
            // example, with upper 100, typing 120 gives 90.
            double ddata = nbLow.Value;
            float fltUp = (float)ddata;

            if (nbLow.IsValid)
            {
                if (m_DensityGroup.m_AlgParam.m_fltStatUp <= fltUp)
                {
                    nbLow.Value = ExtFun.ToDouble(m_DensityGroup.m_AlgParam.m_fltStatUp - 10f);

                }
            }
        }

        // 分析点数
        void cbmPoint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int count;
            // A failed parse leaves count at 0.
            int.TryParse(cbmPoint.SelectedItem.ToString(), out count);

            // Bins may not exceed the block size. For example, with 512 bins and a new block size
            // of 256, nbCount becomes 256. This fires nbCount_ValueChanged, which still compares
            // against the old block size, so SetBins(256) and a refresh run before
            // SetAnalysisBlockSize.
            int binCount = (int)this.nbCount.Value;
            if (binCount > count)
            {
                nbCount.Value = count;
            }
            m_DensityGroup.SetAnalysisBlockSize(count);
        }

        // 区间个数
        void nbCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Invalid input is ignored. A count above the block size is pushed down to it, which
            // re-enters this handler with a value that passes. An accepted count is stored, then
            // the view refreshes at output 0.
            int count = (int)this.nbCount.Value;
            int nsbligeBlaJie;

            if (nbCount.IsValid)
            {
                nsbligeBlaJie = m_DensityGroup.GetAnalysisBlockSize();
            }
            else
            {
                return;
            }

            if (count > nsbligeBlaJie)
            {
                nbCount.Value = nsbligeBlaJie;
                return;
            }

            m_DensityGroup.SetBins(count);
            cb_Click(null, null);
        }

        // 分析类型
        void cbmChuang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reverse of the InitLoad mapping: index 0 becomes type 1.
            m_DensityGroup.SetDensityType(this.uiDensityType.SelectedIndex + 1);

            ShowOutText();
        }

        /// <summary>
        /// 声道下新建算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // The group-level step runs only when link lines are considered, as set by Init.
            if (m_IsConsiderLink == true)
            {
                if (m_DensityGroup != null)
                {
                    //创建幅值算法
                    m_DensityGroup.DesGroupAutoCreateAlg();
                }
            }
        }

        #endregion

        #region IMath

        /// <summary>
        /// 设置算法输入声道
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            // Forwarded unchanged to the left view, which owns the signal list.
            mathLeftView.SetInputSignal(sourceSignal);
        }

        /// <summary>
        /// 设置算法设置信息
        /// </summary>
        public void SetGroupParam()
        {
            // 更换参数
            DensityGroup.m_StaticParam = m_DensityGroup.m_AlgParam.Clone();
        }

        /// <summary>
        /// 验证算法
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // 是否改变值了
            bool isChanged = false;
            // Returns true only when both objects exist and IsSameParam reports a difference from
            // the copy taken in Init. Before Init, or for a non-density group, it returns false.
            if (m_CloneParam == null
                || m_DensityGroup == null)
            {
                isChanged = false;
            }
            else
            {
                if (!m_CloneParam.IsSameParam(m_DensityGroup.m_AlgParam))
                {
                    isChanged = true;
                }
            }

            return isChanged;
        }
    }
    #endregion
}
