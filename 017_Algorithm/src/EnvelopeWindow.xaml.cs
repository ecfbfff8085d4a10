/*
 * Edits an envelope analysis group: the frequency width, line count and lower/upper band limits,
 * plus which source signals feed it, with a preview of the resulting destination signal. Init must
 * run before the window is used. It clones the group's parameters, fills the controls while their
 * handlers are detached, loads the signal list, then attaches the handlers. Checking a source
 * signal creates and links an envelope algorithm, and unchecking deletes it; either way the group
 * is updated and the output redrawn. SignalIndex and lsDes are shared by GetDesSignal, ShowOutPut,
 * showperback and the previous/next buttons to page through several destination signals of one
 * source.
 */
using ObdeVio;
using FenbeVel;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms.Integration;

namespace Algorithm
{
    /// <summary>
    /// EnvelopeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EnvelopeWindow : Window,IDisposable,IMath
    {
        public EnvelopeWindow()
        {
            InitializeComponent();
        }

        #region 成员和属性

        /// <summary>
        /// Position in lsDes of the destination signal on show. ShowOutPut raises it to 0 when
        /// negative, and GetDesSignal lowers it to lsDes.Count - 1 when too large.
        /// </summary>
        int SignalIndex = 0;//索引

        /// <summary>
        /// Widths offered in cmbFreqWidth. CheckSignalSampleFreq multiplies the chosen one by 2.56
        /// to get the sample rate it needs, e.g. 1000 needs at least 2560.
        /// </summary>
        readonly int[] AvaliableFreqWidths = { 25, 1000, 2000, 5000, 10000, 20000, 40000, 100000 };
        readonly int[] AvaliableLineCounts = { 100, 200 ,400, 1000, 2000, 5000,10000 };//获得能选线数


        EnvelopeGroup m_EnvelopeGroup;//包络Group对象
        /// <summary>
        /// Copied once in Init before any edits, so IsNeedSet can tell whether the group's
        /// parameters changed while the window was open.
        /// </summary>
        EnvelopeParam m_CloneParam;//构造方法时候克隆的参数，用于判断是否更改了Param配置
        ILookupSignal m_ilookupSignal;//锁定信号计算类
        List<Signal> m_lstSignal = new List<Signal>();//当前选输入中的信号列表
        Signal m_CurSignal;//当前信号
        List<Signal> lsDes = new List<Signal>();//目标信号列表
        bool m_IsConsiderLink = false;//是否考虑组合关系,标志位

        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one.
        /// Only the signal on show recolours ColorBlock, and setting null drops the subscription
        /// entirely.
        /// </summary>
        Signal CurDesSignal
        {
            get { return m_CurSignal; }
            set
            {
                if (m_CurSignal != null)
                    m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                m_CurSignal = value;
                if (m_CurSignal != null)
                    m_CurSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }

        }


        #endregion 成员与属性

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Detaches the handlers this window holds on its own controls and on the current
            // signal, then the parameter-control handlers through DelEvent.
            mathLeftView.Dispose();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            mathLeftView.btnback.Click -= new RoutedEventHandler(btnback_Click);
            mathLeftView.btnpre.Click -= new RoutedEventHandler(btnpre_Click);
            if (m_CurSignal != null)
                m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            DelEvent();
        }
        /// <summary>
        /// 上一个目标信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            // May drop to -1 for a moment; ShowOutPut raises it back to 0 before it is used.
            SignalIndex--;
            ShowOutPut();
        }
        /// <summary>
        /// 下一个目标信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            // May pass the last destination for a moment; GetDesSignal lowers it to the last valid
            // index.
            SignalIndex++;
            ShowOutPut();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="_EnvelopeGroup"></param>
        /// <param name="_ilookupSignal"></param>
        /// <param name="iProject"></param>
        public void Init(Group _EnvelopeGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Removing first means a repeated Init does not attach the same handlers twice.
            // Removing a handler that was never attached does nothing.
            DelEvent();
            // The group must really be an EnvelopeGroup; otherwise the field is null and reading
            // m_Param below throws.
            this.m_EnvelopeGroup = _EnvelopeGroup as EnvelopeGroup;
            dhPreview.SetGroup(_EnvelopeGroup);
            this.m_IsConsiderLink = isConsiderLink;
            this.m_ilookupSignal = _ilookupSignal;
            // Taken before InitUI and AddEvent, so nothing done in this window has reached the
            // group's parameters yet.
            m_CloneParam = m_EnvelopeGroup.m_Param.Clone();
            // Runs while the parameter handlers are detached, so filling the controls does not
            // write the same values back into the group.
            InitUI();
            InitializeSignal();
            AddEvent();

            ShowOutPut();
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
        /// <summary>
        /// 初始化信号列表
        /// </summary>
        private void InitializeSignal()
        {
            SignalValidation signalValidation = new SignalValidation(m_EnvelopeGroup);
            // Gives the validator a way to ask this window for the destination signal currently on
            // show.
            signalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            mathLeftView.InitSignals(m_EnvelopeGroup, m_ilookupSignal, signalValidation, m_IsConsiderLink , ItemTypeEnum.CheckBox, true);
            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
        }
        /// <summary>
        /// 界面初始化
        /// </summary>
        private void InitUI()
        {
            cmbLineCount.ItemsSource = AvaliableLineCounts;
            cmbFreqWidth.ItemsSource = AvaliableFreqWidths;
            // The stored int is matched by value against the array items. A value that is not in
            // the list leaves the box with no selection.
            cmbFreqWidth.SelectedItem = m_EnvelopeGroup.m_Param.m_FreqWidth;
            cmbLineCount.SelectedItem = m_EnvelopeGroup.m_Param.m_LineCount;
            txtDownFreq.Value = m_EnvelopeGroup.m_Param.m_DownFreq;
            txtUpFreq.Value = m_EnvelopeGroup.m_Param.m_UpFreq;
        }

        /// <summary>
        /// 信号列表选择触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // A source is refused while the lower limit is not below the upper limit. The box is
            // unchecked again and nothing is added to the group.
            if (this.txtDownFreq.Value >= this.txtUpFreq.Value)
            {
                MessageBox.Show(MultiLanguage.GetText(39011));
                cb.IsChecked = false;
                return;
            }
            // Each list checkbox carries its Signal in Tag.
            Signal tmp = (e.Source as CheckBox).Tag as Signal;
            m_lstSignal.Add(tmp);
            // If no algorithm is created, the signal is still kept in m_lstSignal but is linked to
            // nothing.
            EnvelopeAlgorithm pAlgorithm = this.m_EnvelopeGroup.CreateEnvelopeAlgorithm();
            if (pAlgorithm != null)
            {
                pAlgorithm.LinkSignal(tmp);
            }
            // The group is updated before ShowOutPut so the new destination signals exist when the
            // preview looks them up.
            m_EnvelopeGroup.UpdateGroup();
            ShowOutPut();
            DesGroupAutoCreateAlg();
            CheckSignalSampleFreq();
        }
        /// <summary>
        /// 检查采样频率
        /// </summary>
        private void CheckSignalSampleFreq()
        {
            // With no sources there is nothing to check, so any old warning is cleared.
            if (m_lstSignal.Count == 0)
            {
                txtInfo.Text = "";
                return;
            }
            // Only the first selected source's sample rate is tested.
            float fs = m_lstSignal[0].GetSampleFreq();
            // Falls back to the stored width when the combo has no selection. E.g. width 5000
            // needs 12800; a source sampled at 10240 is below that, so warning 39010 is shown.
            float freqwidth = (float)((cmbFreqWidth.SelectedItem != null ? float.Parse(cmbFreqWidth.SelectedItem.ToString()) : m_EnvelopeGroup.m_Param.m_FreqWidth) * 2.56);
            if (fs < freqwidth)
            {
                txtInfo.Text = MultiLanguage.GetText(39010);
                return;
            }
            else
            {
                txtInfo.Text = "";
            }
        }
        /// <summary>
        /// 取消信号选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            // Mirrors Signal_Checked: the source's algorithm is deleted and it leaves m_lstSignal,
            // then the group, preview, linked groups and sample-rate warning are refreshed.
            Signal tmp = (e.Source as CheckBox).Tag as Signal;
            m_EnvelopeGroup.DelAlgBySignal(tmp);
            m_lstSignal.Remove(tmp);
            m_EnvelopeGroup.UpdateGroup();
            ShowOutPut();
            DesGroupAutoCreateAlg();
            CheckSignalSampleFreq();
        }
        /// <summary>
        /// 信号列表点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        /// <summary>
        /// 信号信息改变时更新颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // The block takes the colour of the signal that raised the change. Only the signal in
            // CurDesSignal is subscribed.
            this.mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 获取目标信号包络
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Maps the source selected in the list to the destination signals the group built from
            // it.
            Signal source = this.mathLeftView.GetListBoxCurrentSelectSignal();
            this.lsDes = m_EnvelopeGroup.GetDesSignalBySource(source);
            if (this.lsDes == null || this.lsDes.Count == 0)
            {
                // With no destinations, returns whatever CurDesSignal holds; after ShowOutPut has
                // cleared it, that is null.
                return (this.CurDesSignal);
            }
            // E.g. 3 destinations and index 5: the index becomes 2.
            if (SignalIndex > this.lsDes.Count - 1)
            {
                SignalIndex = this.lsDes.Count - 1;
            }
            // With a single destination, paging is meaningless, so the index is reset to 0.
            if (this.lsDes.Count == 1)
            {
                this.CurDesSignal = (this.lsDes[0]);
                SignalIndex = 0;
            }
            else if (SignalIndex < this.lsDes.Count)
            {
                // Picks the destination at the current index, which the steps above kept within
                // the list's upper end.
                this.CurDesSignal = this.lsDes[SignalIndex];
            }
            return (this.CurDesSignal);
        }

        /// <summary>
        /// 显示输出
        /// </summary>
        private void ShowOutPut()
        {
            // Hidden first; showperback shows the paging controls again only when there is more
            // than one destination.
            this.mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Hidden;
            // Cleared so a source without destinations shows an empty preview instead of the
            // previous signal. This also drops the colour subscription.
            this.CurDesSignal = null;
            if (SignalIndex < 0)
            {
                SignalIndex = 0;
            }
            this.GetDesSignal();
            // Called even with null, so the preview is emptied in that case.
            this.dhPreview.SetSignal(this.CurDesSignal);
            this.mathLeftView.Refresh();
            showperback();
            if (this.CurDesSignal == null)
            {
                return;
            }
            // The title is set only when there is a destination signal; otherwise the previous
            // text stays.
            this.mathLeftView.m_signaltitle.Text = m_EnvelopeGroup.m_AlgorithmQuery.GetSignalTypeName(this.CurDesSignal.GetSignalType());
        }

        /// <summary>
        /// 显示前后切换按钮
        /// </summary>
        private void showperback()
        {
            // Previous is disabled at the first destination and Next at the last. E.g. with 3
            // destinations and index 2, only Previous is enabled.
            if (this.lsDes != null && this.lsDes.Count > 1)
            {
                mathLeftView.btnpre.IsEnabled = true;
                mathLeftView.btnback.IsEnabled = true;
                if (SignalIndex >= this.lsDes.Count - 1)
                {
                    mathLeftView.btnback.IsEnabled = false;
                }
                if (SignalIndex <= 0)
                {
                    mathLeftView.btnpre.IsEnabled = false;
                }
                mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
            }
            else
            {
                // The final state is Collapsed, so the paging grid also takes no layout space.
                mathLeftView.m_perbackgrid.Visibility = Visibility.Hidden;
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
            }
        }

        #region 添加、删除和设置参数
        /// <summary>
        /// 删除事件
        /// </summary>
        private void DelEvent()
        {
            // Each parameter handler is removed one by one, so Init can attach them again without
            // doubles.
            btnClose.Click -= new RoutedEventHandler(btnClose_Click);
            btnOK.Click -= new RoutedEventHandler(btnOK_Click);
            cmbLineCount.SelectionChanged -= new SelectionChangedEventHandler(cmbLineCount_SelectionChanged);
            cmbFreqWidth.SelectionChanged -= new SelectionChangedEventHandler(cmbFreqWidth_SelectionChanged);
            txtUpFreq.ValueChanged -= new RoutedEventHandler(txtUpFreq_ValueChanged);
            txtDownFreq.ValueChanged -= new RoutedEventHandler(txtDownFreq_ValueChanged);
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
            btnOK.Click += new RoutedEventHandler(btnOK_Click);
            cmbLineCount.SelectionChanged += new SelectionChangedEventHandler(cmbLineCount_SelectionChanged);
            txtUpFreq.ValueChanged += new RoutedEventHandler(txtUpFreq_ValueChanged);
            txtDownFreq.ValueChanged += new RoutedEventHandler(txtDownFreq_ValueChanged);
            cmbFreqWidth.SelectionChanged += new SelectionChangedEventHandler(cmbFreqWidth_SelectionChanged);
        }

        /// <summary>
        /// 上限频率改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtUpFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The value is truncated to an int, and values of 0 or below are ignored and never
            // sent to the group.
            int val = (int)(this.txtUpFreq.Value);
            if (val <= 0)
            {
                return;
            }
            // On an invalid band the box is put back to the group's stored upper limit, and the
            // group is left unchanged.
            if (this.txtDownFreq.Value >= this.txtUpFreq.Value)
            {
                MessageBox.Show(MultiLanguage.GetText(39011));
                txtUpFreq.Value = m_EnvelopeGroup.m_Param.m_UpFreq;
                return;
            }
            m_EnvelopeGroup.SetUpFreq(val);
        }

        /// <summary>
        /// 下限频率改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDownFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Same rules as the upper limit: truncated, ignored when 0 or below, and put back to
            // the stored lower limit when not below the upper.
            int val = (int)(this.txtDownFreq.Value);
            if (val <= 0)
            {
                return;
            }
            if (txtDownFreq.Value >= txtUpFreq.Value)
            {
                MessageBox.Show(MultiLanguage.GetText(39011));
                txtDownFreq.Value = m_EnvelopeGroup.m_Param.m_DownFreq;
                return;
            }
            m_EnvelopeGroup.SetDownFreq(val);
        }

        /// <summary>
        /// 分析频宽改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFreqWidth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbFreqWidth.SelectedItem == null)
                return;
            // Items come from an int array, so the unboxing cast holds. The sample-rate warning is
            // rechecked because the rate needed scales with the width.
            m_EnvelopeGroup.SetFreqWidth((int)cmbFreqWidth.SelectedItem);
            CheckSignalSampleFreq();
        }

        /// <summary>
        /// 线数变动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbLineCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbLineCount.SelectedItem == null)
                return;

            // The line count goes straight into the group; no sample-rate check depends on it.
            m_EnvelopeGroup.SetLineCount((int)cmbLineCount.SelectedItem);
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Parameter changes were already written to the group as they were made. The caller
            // uses IsNeedSet to learn whether they differ from the start.
            this.Close();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 窗体移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only from a 20-pixel strip along the top of the window.
            Rect rectTop = new Rect(0, 0, this.Width, 20);
            if (rectTop.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }

        }

        /// <summary>
        /// 取消按钮关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 锁定时候自动创建算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Linked groups get their algorithms only when Init was told to consider links.
            if (m_EnvelopeGroup != null && this.m_IsConsiderLink) 
            {
                m_EnvelopeGroup.DesGroupAutoCreateAlg();
            }
        }

        #endregion 事件结束

        #region 其他方法

        /// <summary>
        /// 外部传入参数信号
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }

        /// <summary>
        /// 设置组参数，比如切换窗口的时候
        /// </summary>
        public void SetGroupParam()
        {

        }

        /// <summary>
        /// 确认按钮按下时，改否触发算法运行计划
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Before Init both fields are null, so the result is false. Afterwards it is true only
            // when the current parameters differ from the copy taken in Init.
            if (m_EnvelopeGroup != null && m_CloneParam != null)
            {
                if (!m_CloneParam.IsSameParam(m_EnvelopeGroup.m_Param))
                {
                    return true;
                }
            }
            return false;
        }



        #endregion 其他方法
    }
}
