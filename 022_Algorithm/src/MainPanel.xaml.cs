/*
 * Edits the groups of an AnalysisPcb through a bound collection of WpfPCB views, one per group,
 * and draws a filter chart from the first group's settings. SetInterface must be called first: it
 * stores the analysis and signal lookup, collects strain signals, then rebuilds the views and
 * shared fields from the analysis. The count combo adds or deletes groups, while the elasticity,
 * txtPosion, rank and frequency controls write one value into every group, so all groups share
 * those parameters. Handlers are detached while the UI is filled, and again on unload after
 * pending text is committed.
 */
namespace Algorithm
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for MainPanel.xaml
    /// </summary>
    public partial class MainPanel : UserControl, AnalysisMainForm
    {
        /// <summary>
        /// Measure type a signal must report to be offered as a rosette input in
        /// FillStrainSignalList.
        /// </summary>
        const int MEASURE_TYPE_STRAINMETER = 2; //应变类型
        /// <summary>
        /// 应变砌片最大个数
        /// </summary>
        const int MaxYBHCount = 10;
        /// <summary>
        /// Upper bound of the rank combo, which lists 1 to 10.
        /// </summary>
        const int MAXRANKCOUNT = 10;//最大阶次数目
        /// <summary>
        /// Number of groups created when the analysis has none yet.
        /// </summary>
        const int DefaultGroupCount = 1;
        public MainPanel()
        {
            InitializeComponent();
            Init();
            // Unloading commits the text boxes before teardown, so a value typed without leaving
            // the box is still written.
            Unloaded += new RoutedEventHandler(MainPanel_Unloaded);
        }

        void MainPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            // Calls the LostFocus handlers directly; they ignore sender and event args, so passing
            // null is fine.
            CheckTextBoxValue();
            Dispose();
        }
        /// <summary>
        /// 离开当前界面时，检查输入文本内容是否正确
        /// </summary>
        void CheckTextBoxValue()
        {
            //弹性模量
            txtElasticity_LostFocus(null, null);
            //泊松比
            txtPosion_LostFocus(null, null);
            //上限频率
            txtFreq_LostFocus(null, null);
        }
        #region 字段
        //计算源数据多组托盘组合
        ObservableCollection<WpfPCB> m_lstPCB;
        //根据通道查找相应信号接口
        ILookupSignal m_ILookupSignal;
        //砌片分析接口
        AnalysisPcb m_AnalysisPcb;
        //应变信号列表
        List<Signal> m_lstStrainSignal;

        /// <summary>
        /// Reused for every redraw; ShowChart reconfigures it each time before handing it to the
        /// chart.
        /// </summary>
        IntegralDiffFilter m_aFilter;
        #endregion

        void Init()
        {
            m_aFilter = new IntegralDiffFilter();
            m_lstStrainSignal = new List<Signal>();
            m_lstPCB = new ObservableCollection<WpfPCB>();
            //把类绑定到视图上
            m_YBHItemsControl.ItemsSource = m_lstPCB;
            //填充数据
            List<int> lstItems = new List<int>();
            for (int i = 0; i < MaxYBHCount; i++)
            {
                lstItems.Add(i + 1);
            }
            // Items are boxed ints 1 to 10, which is why the selection handler casts SelectedItem
            // to int.
            cmbYBHCount.ItemsSource = lstItems;
            #region 初始化阶次下拉菜单
            List<int> lstRankItems = new List<int>();
            for (int i = 0; i < MAXRANKCOUNT; i++)
            {
                lstRankItems.Add(i + 1);
            }
            cmbRank.ItemsSource = lstRankItems;
            #endregion
        }

        #region AnalysisMainForm 成员
        /// <summary>
        /// 把具体的Window返回
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// 把相应的数据接口和项目传入
        /// </summary>
        /// <param name="analysis"></param>
        /// <param name="lookupSignal"></param>
        /// <param name="project"></param>
        public void SetInterface(Analysis analysis, ILookupSignal lookupSignal,IProject project)
        {
            m_AnalysisPcb = analysis as AnalysisPcb;
            m_ILookupSignal = lookupSignal;
            // Strain signals must be collected before InitUI, because every WpfPCB is built with
            // this list as its choices.
            FillStrainSignalList();
            InitUI();
        }

        /// <summary>
        /// 初始化UI界面
        /// </summary>
        void InitUI()
        {
            // Handlers are detached so that setting SelectedItem and the text fields below does
            // not fire ChangeYBHCount or rewrite every group.
            RemoveEvent();
            m_lstPCB.Clear();
            //读取分析接口中的托盘组合数据
            PcbGroup pcbGroup = null;
            List<Group> lstPcbGroup = m_AnalysisPcb.Groups;
            // An empty analysis gets one default group, which also adds that group to the analysis
            // through CreateGroup.
            if (lstPcbGroup.Count == 0)
            {
                for (int i = 0; i < DefaultGroupCount; i++)
                {
                    WpfPCB wpfPCB = CreateDefaultWpfPCB();
                    m_lstPCB.Add(wpfPCB);
                    pcbGroup = wpfPCB.m_PcbGroup;
                }
            }
            else
            {
                foreach (PcbGroup pcbData in lstPcbGroup)
                {
                    pcbGroup = pcbData;
                    List<Signal> lstSignal = pcbData.GetSourceSignals();
                    Signal x1Signal = null;
                    Signal x2Signal = null;
                    Signal y1Signal = null;
                    // Source signals are only mapped when exactly three exist, in the order x1,
                    // x2, y1; otherwise the view starts with none selected.
                    if (lstSignal != null && lstSignal.Count == 3)
                    {
                        x1Signal = lstSignal[0];
                        x2Signal = lstSignal[1];
                        y1Signal = lstSignal[2];
                    }
                    WpfPCB wpfPCB = WpfPCB.CreateWpfPCB(m_lstPCB.Count, x1Signal, x2Signal, y1Signal, m_lstStrainSignal, pcbData);
                    m_lstPCB.Add(wpfPCB);
                }
            }
            // pcbGroup ends as the last group seen, so the shared fields show the last group's
            // values; the handlers keep all groups equal anyway.
            if (pcbGroup != null)
            {
                txtElasticity.Text = pcbGroup.GetElasticity().ToString();
                txtPosion.Text = pcbGroup.GetPosition().ToString();
                cmbRank.SelectedItem = pcbGroup.GetRankCount();
                txtFreq.Text = pcbGroup.GetUpFreq().ToString();
            }
            // Selecting the current count while handlers are off keeps the combo in step without
            // adding or removing groups.
            cmbYBHCount.SelectedItem = m_lstPCB.Count;
            ShowChart();
            AddEvent();
        }
        /// <summary>
        /// 找出源数据里的应变数据
        /// </summary>
        void FillStrainSignalList()
        {
            m_lstStrainSignal.Clear();
            List<int> lstChanNo = new List<int>();
            lstChanNo.Add(1);
            List<Signal> lstSignal = new List<Signal>();
            // Looks up signals for channel number 1 only.
            m_ILookupSignal.FindSignal(lstChanNo, ref lstSignal, true, false);
            foreach (Signal signal in lstSignal)
            {
                int measureType = signal.GetMeasureType();
                //应变砌片的物理分量必须是应变计类型
                if (measureType == MEASURE_TYPE_STRAINMETER)
                {
                    m_lstStrainSignal.Add(signal);
                }
            }
        }
        /// <summary>
        /// 创建默认的控制变量
        /// </summary>
        /// <returns></returns>
        WpfPCB CreateDefaultWpfPCB()
        {
            PcbGroup pcbData = m_AnalysisPcb.CreateGroup(GROUP_TYPE.PCB_GROUP) as PcbGroup;
            // The current count is passed as the index, so the new view takes the next position,
            // e.g. 0 when the list is empty.
            WpfPCB wpfPCB = WpfPCB.CreateWpfPCB(m_lstPCB.Count, null, null, null, m_lstStrainSignal, pcbData);
            return wpfPCB;
        }
        /// <summary>
        /// 更改应变砌片的数目
        /// </summary>
        /// <param name="count"></param>
        void ChangeYBHCount(int count)
        {
            int oldCount = m_lstPCB.Count;
            if (oldCount > count)
            {
                // Overflowing items are copied out first so the collection is not changed while it
                // is being indexed.
                List<WpfPCB> lstPCB = new List<WpfPCB>();
                //找出溢出的项
                for (int i = count; i < oldCount; i++)
                {
                    WpfPCB _wpfPCB = m_lstPCB[i];
                    lstPCB.Add(_wpfPCB);
                }
                foreach (WpfPCB _wpfPCB in lstPCB)
                {
                    // Each removed view also deletes its group from the analysis, e.g. going from
                    // 5 to 3 deletes the groups at indexes 3 and 4.
                    m_AnalysisPcb.DelGroup(_wpfPCB.m_PcbGroup);
                    m_lstPCB.Remove(_wpfPCB);
                }
            }
            else if (oldCount < count)
            {
                // New groups are appended at the end, so existing rosettes keep their settings;
                // for example going from 3 to 5 adds two groups that take the shared parameters.
                for (int i = 0; i < count - oldCount; i++)
                {
                    WpfPCB wpfPCB = CreateDefaultWpfPCB();
                    if (oldCount > 0)
                    {
                        // The first existing group supplies the shared values; with no existing
                        // group the defaults from CreateGroup stay.
                        PcbGroup srcGroup = m_lstPCB[0].m_PcbGroup;
                        wpfPCB.m_PcbGroup.SetElasticity(srcGroup.GetElasticity());
                        wpfPCB.m_PcbGroup.SetPosition(srcGroup.GetPosition());
                        wpfPCB.m_PcbGroup.SetRankCount(srcGroup.GetRankCount());
                        wpfPCB.m_PcbGroup.SetUpFreq(srcGroup.GetUpFreq());
                    }
                    m_lstPCB.Add(wpfPCB);
                }
            }
        }
        #endregion
        /// <summary>
        /// 删除事件
        /// </summary>
        void RemoveEvent()
        {
            //砌片选择改变事件
            cmbYBHCount.SelectionChanged -= new SelectionChangedEventHandler(cmbYBHCount_SelectionChanged);
            //阶次选择改变事件
            cmbRank.SelectionChanged -= new SelectionChangedEventHandler(cmbRank_SelectionChanged);
            //弹性模量文本修改事件
            txtElasticity.LostFocus -= new RoutedEventHandler(txtElasticity_LostFocus);
            // Removing a handler that is not attached does nothing, so this can run before
            // AddEvent ever has.
            txtElasticity.KeyDown -= new KeyEventHandler(txtElasticity_KeyDown);
            //泊松比修改事件
            txtPosion.LostFocus -= new RoutedEventHandler(txtPosion_LostFocus);
            txtPosion.KeyDown -= new KeyEventHandler(txtPosion_KeyDown);
            //上限频率文本修改事件
            txtFreq.LostFocus -= new RoutedEventHandler(txtFreq_LostFocus);
            txtFreq.KeyDown -= new KeyEventHandler(txtFreq_KeyDown);
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        void AddEvent()
        {
            //砌片选择改变事件
            cmbYBHCount.SelectionChanged += new SelectionChangedEventHandler(cmbYBHCount_SelectionChanged);
            //阶次选择改变事件
            cmbRank.SelectionChanged += new SelectionChangedEventHandler(cmbRank_SelectionChanged);
            //弹性模量文本修改事件
            txtElasticity.LostFocus += new RoutedEventHandler(txtElasticity_LostFocus);
            // Only InitUI calls this, right after RemoveEvent, so each handler is attached once.
            txtElasticity.KeyDown += new KeyEventHandler(txtElasticity_KeyDown);
            //泊松比修改事件
            txtPosion.LostFocus += new RoutedEventHandler(txtPosion_LostFocus);
            txtPosion.KeyDown += new KeyEventHandler(txtPosion_KeyDown);
            //上限频率文本修改事件
            txtFreq.LostFocus += new RoutedEventHandler(txtFreq_LostFocus);
            txtFreq.KeyDown += new KeyEventHandler(txtFreq_KeyDown);
        }

        #region 组件事件
        void txtFreq_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the value the same way as leaving the box.
            if (e.Key == Key.Return) txtFreq_LostFocus(sender, null);
        }
        void txtFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = txtFreq.Text;
            float freq = 0;
            bool isSuccessfull = float.TryParse(strValue, out freq);
            // Text that does not parse or is negative leaves every group unchanged while the box
            // keeps showing it; zero is accepted.
            if (!isSuccessfull) return;
            else if (freq < 0) return;

            foreach (WpfPCB data in m_lstPCB)
            {
                data.m_PcbGroup.SetUpFreq(freq);
            }
            // The upper frequency feeds the filter, so the chart is redrawn; the elasticity and
            // txtPosion handlers do not redraw.
            ShowChart();
        }
        void txtPosion_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) txtPosion_LostFocus(sender, null);
        }
        void txtPosion_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = txtPosion.Text;
            float position = 0;
            bool isSuccessfull = float.TryParse(strValue, out position);
            // Same rule as the frequency: unparsable or negative input is ignored.
            if (!isSuccessfull) return;
            else if (position < 0) return;

            foreach (WpfPCB data in m_lstPCB)
            {
                data.m_PcbGroup.SetPosition(position);
            }
        }
        void txtElasticity_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) txtElasticity_LostFocus(sender, null);
        }
        void txtElasticity_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = txtElasticity.Text;
            float elasticity = 0;
            bool isSuccessfull = float.TryParse(strValue, out elasticity);
            // Same rule as the frequency: unparsable or negative input is ignored.
            if (!isSuccessfull) return;
            else if (elasticity < 0) return;

            foreach (WpfPCB data in m_lstPCB)
            {
                data.m_PcbGroup.SetElasticity(elasticity);
            }
        }
        void cmbRank_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (WpfPCB data in m_lstPCB)
            {
                // The selected rank is written into every group, keeping the rank shared across
                // rosettes.
                data.m_PcbGroup.SetRankCount(ObdeVio.ExtFun.ToInt(cmbRank.SelectedItem.ToString()));
            }
            ShowChart();
        }
        void cmbYBHCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resizes the groups first so ShowChart sees the new list, and clears the chart if it
            // became empty.
            ChangeYBHCount((int)cmbYBHCount.SelectedItem);
            ShowChart();
        }
        
        /// <summary>
        /// 重新计算波形微分积分界面并显示
        /// </summary>
        void ShowChart()
        {
            // With no groups there is nothing to draw, so the chart is given null instead of a
            // stale filter.
            if (m_lstPCB.Count == 0)
            {
                m_DifferChart.SetIntegralDiffFilter(null);
                return;
            }
            // Reads from the analysis's first group; the handlers keep all groups equal, so it
            // stands for every rosette.
            PcbGroup pcbData = m_AnalysisPcb.Groups[0] as PcbGroup;
            //生成带通滤波器
            m_aFilter.SetBand(1);//带通
            // Rate, cutoff and band must be set before CalCoef, which builds the coefficients from
            // the rank count.
            m_aFilter.SetRate(pcbData.GetSampleFreq());
            m_aFilter.SetFreq1(pcbData.GetUpFreq());
            m_aFilter.CalCoef(pcbData.GetRankCount());//计算滤波参数
            // Phase and min/max are computed here so the chart receives a filter ready to draw.
            m_aFilter.getUnwrapedPhase();
            m_aFilter.GetMaxMin();//求最大最小值显示

            m_DifferChart.SetIntegralDiffFilter(m_aFilter);
        }
        #endregion

        /// <summary>
        /// 释放当前用户控件所有资源
        /// </summary>
        public void Dispose()
        {
            // Handlers go first so nothing fires on the controls while the chart host is torn
            // down.
            RemoveEvent();
            if (chartHost != null)
            {
                // The hosted child is detached before the host itself is disposed.
                chartHost.Child = null;
                chartHost.Dispose();
            }
        }
    }
}
