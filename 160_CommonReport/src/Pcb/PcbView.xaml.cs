/*
 * Builds a PCB strain report view from the active run of a project: it gathers YBH items (E1, E2,
 * diagonal and related signals) and differential source/result pairs from two analyses, shows the
 * chosen YBH rows in a grid, and plots them on a chart supplied for the selected standard.
 * SetParam must be called first, because it stores the project, the shared CommonChart and the
 * DataPreview and then runs Init followed by SetSinal. Grid, standard and combo box events rebuild
 * the rows and redraw through SetSinal or SetLiWeiYiSignal. FillData reads the same lists and
 * charts to fill the export parameters and to write six fixed-name bitmaps into a temp folder.
 * Dispose releases the hosted WinForms charts and the current standard view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using Channel;
using Common;
using FenbeVel;
using Display;
using ExportDataPlugin;
using Point = System.Windows.Point;
using ViewControl;
using PreviewControl;

namespace CommonReport.Pcb
{
    /// <summary>
    /// PcbView.xaml 的交互逻辑
    /// </summary>
    public partial class PcbView : UserControl,IDisposable,IReport
    {
        #region 变量定义

        /// <summary>
        /// Compared with Group.GroupType only in FillSignalByAnalysisMath; groups of any other type
        /// are ignored there.
        /// </summary>
        private const int YbhGroupType = 3;
        private const int DifferentialGroupType = 2;

        /// <summary>
        /// Compared with DHAlgorithm.GetAlgorithmType() only in FillSignalByAnalysisPcb, which
        /// classifies each algorithm on its own rather than by group.
        /// </summary>
        private const int YBHAlgType = 0;       //0 表示应变花
        private const int DifferentialAlgType = 1;       //1 表示差分

        /// <summary>
        /// Most strain signals drawn into the first strain image; any signals beyond this count go
        /// into the second image.
        /// </summary>
        private const int MaxCount = 16;

        private IProject m_Project;

        /// <summary>
        /// Shared time-domain chart from the host; CreateCommonControlImg clears and reuses it for
        /// every strain, diagonal and differential image.
        /// </summary>
        private CommonChart m_CommonChart;
        private DataPreview dataPreview;        //控件
        /// <summary>
        /// Six image paths in a fixed order set by CreateFolder; FillData addresses them by index 0
        /// to 5, so the order must not change.
        /// </summary>
        private List<string> lstFileName;
        private List<YBHItem> m_lstYBHItem;
        private List<DifferentialItem> m_lstDifferentialItem;

        /// <summary>
        /// Distinct E1 signals of all YBH items, in item order; each grid row's combo box is filled
        /// from this list and YBHSignalSelectionChanged indexes into it by SelectedIndex.
        /// </summary>
        private List<Signal> ybhE1Signals;
        private List<Signal> liSignals;
        private List<Signal> weiYiSignals;

        /// <summary>
        /// Holds the YBH row count, the grid rows and the report rows; it is also handed to the
        /// standard-specific view, which shares it.
        /// </summary>
        private ReportParam m_ReportParam;

        private XYCommonChart m_LiWeiYiChart;
        private PcbCommonChart m_PcbChart;
        /// <summary>
        /// The standard-specific panel created together with m_PcbChart; both are replaced as a
        /// pair whenever the standard changes.
        /// </summary>
        private IPcbView m_IPcbView;
            
        #endregion

        #region 构造函数

        public PcbView()
        {
            // The temp folder and image paths are prepared at construction, so FillData can assume
            // lstFileName is never null.
            InitializeComponent();
            CreateFolder();

            //初始化参数
            m_lstYBHItem = new List<YBHItem>();
            m_lstDifferentialItem = new List<DifferentialItem>();
            ybhE1Signals = new List<Signal>();
            liSignals = new List<Signal>();
            weiYiSignals = new List<Signal>();
            m_ReportParam = new ReportParam();

            //初始化控件属性
            ybhDataGrid.ItemsSource =m_ReportParam.lstWPFYBH;

            // The standard selector is shown only when the static PcbHelper flag allows more than
            // one standard.
            m_SelectStandardPanel.Visibility = PcbHelper.m_IsSupportMultiStandard ? Visibility.Visible : Visibility.Collapsed;
            //设置默认指标
            var analysisRule=AnalysisRule.PcbThickness;
            // The index is set before the handler is attached, so this assignment does not trigger
            // cmbStandard_SelectionChanged, and ChangeStandard runs once, explicitly, below.
            cmbStandard.SelectedIndex =(int) analysisRule;
            //生成指标控件
            ChangeStandard(analysisRule);
            //注册事件，切换指标
            cmbStandard.SelectionChanged +=cmbStandard_SelectionChanged;
 
            //初始化折线图
            m_LiWeiYiChart = new XYCommonChart();
            // Gives the Li/WeiYi chart the same white style as the standard charts before it is
            // docked into the first split container.
            ChangeStyle(m_LiWeiYiChart.GetChat());
            m_LiWeiYiChart.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Controls.Add(m_LiWeiYiChart);

            ValidBinding();
        }

        /// <summary>
        /// The selected index is cast straight to AnalysisRule, so the combo box entries must
        /// follow the enum order. After the chart and panel are replaced, SetSinal redraws the
        /// current selection onto the new chart.
        /// </summary>
        void cmbStandard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nIndex =cmbStandard.SelectedIndex;
            if (nIndex == -1)
            {
                return;
            }

            ChangeStandard((AnalysisRule) nIndex);
            SetSinal();
        }

        /// <summary>
        /// Disposes the previous chart and panel first so that only one standard's controls stay
        /// hosted. PcbHelper then creates a matching chart and view; the chart is docked into the
        /// second split container and the view receives the shared ReportParam and that chart
        /// before being placed in row 1 of the standard panel.
        /// </summary>
        private void ChangeStandard(AnalysisRule analysisRule)
        {
            //清除上一个控件
            DisposePcbChart();
            DisposePcbView();

            IPcbView pcbView;
            PcbCommonChart pcbCommonChart;
            PcbHelper.CreatePcbCommonChart(analysisRule,out pcbCommonChart, out pcbView);

            //更新当前指标控件
            m_IPcbView = pcbView;
            m_PcbChart=pcbCommonChart;

            //波形图属性
            ChangeStyle(pcbCommonChart.GetChat());
            pcbCommonChart.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.Controls.Add(pcbCommonChart);

            pcbView.SetParam(m_ReportParam, pcbCommonChart);
            pcbView.GetUserControl().SetValue(Grid.RowProperty, 1);
            m_StandardPanel.Children.Add(pcbView.GetUserControl());

        }

        /// <summary>
        /// Applies the white style preset to a chart's underlying Chat object; used for the
        /// Li/WeiYi chart and for every standard chart.
        /// </summary>
        private void ChangeStyle(Chat chat)
        {
            ChartStyleParamSet chartParam = new ChartStyleParamSet();
            chartParam.SetStyle(CHART_STYLE.WHITE, true);
            chat.SetStyleParam(chartParam.GetStyle());
        }
        private void ValidBinding()
        {
            // Attaches validation to the YBH count box for the YbhGroupCount binding;
            // txtYBH_ValueChanged ignores changes while this validation reports errors.
            WpfExtFun.ValidateBinding(txtYBH, "YbhGroupCount");
        }

        private void CreateFolder()
        {
            // GetTempPath may or may not end with a separator, so one is added when missing before
            // the subfolder name is appended.
            string tempPath = Path.GetTempPath();
            if (!tempPath.EndsWith("\\"))
            {
                tempPath += "\\";
            }
            string folder = tempPath + "ReportPCB\\";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string fileType = ".bmp";

            //粒微移图片
            string img0 = folder + "imgLiWeiYi" + fileType;

            //应变1图片
            string img1 = folder + "imgStrain1_Time" + fileType;

            //应变2图片
            string img2 = folder + "imgStrain2_Time" + fileType;

            //对角差图片
            string img3 = folder + "imgDiagonal_Time" + fileType;

            //微分差图片
            string img4 = folder + "imgE1Differ_Time" + fileType;

            string pcb = folder + "imgPcb1" + fileType;

            // Index 0 is the Li/WeiYi image, 1 and 2 the two strain images, 3 the diagonal image,
            // 4 the differential image and 5 the PCB chart image, matching their use in FillData.
            lstFileName = new List<string>() { img0, img1, img2, img3, img4, pcb };
        }

        #endregion

        #region 加载Project
        /// <summary>
        ///  设置数据
        /// </summary>
        /// <param name="_IProject"></param>
        /// <param name="commonChart"></param>
        /// <param name="dataPreview"></param>
        public void SetParam(IProject _IProject, CommonChart commonChart,DataPreview dataPreview)
        {
            // The project, chart and preview are stored before Init because Init, SetSinal and
            // later FillData all read them.
            m_Project = _IProject;
            this.dataPreview = dataPreview;
            m_CommonChart = commonChart;
            
            Init();
            //表格和折线图显示数据
            SetSinal();
        }

        /// <summary>
        /// Clears every collected list and rebuilds it from the active run. The math analysis is
        /// read before the PCB analysis because the PCB pass numbers its groups after the highest
        /// group index the math pass produced. If there is no active run, it returns with the lists
        /// empty and leaves the grid and the Li/WeiYi combo boxes untouched.
        /// </summary>
        private void Init()
        {
            m_lstYBHItem.Clear();
            m_lstDifferentialItem.Clear();

            liSignals.Clear();
            weiYiSignals.Clear();

            ybhE1Signals.Clear();

            IRun iRun = m_Project.GetActiveIRun();
            if(iRun==null)
            {
                return;
            }

            //获取粒微移
            List<int> typeChannel = new List<int> { 1 };
            // The same channel type query fills both lists, so the Li and WeiYi combo boxes offer
            // the same signals.
            iRun.FindSignal(typeChannel, ref liSignals, false, false);
            iRun.FindSignal(typeChannel, ref weiYiSignals, false, false);

            //根据分析获取信号,若黑匣子报告，则需要通过分析算法获取信号
            FillSignalByAnalysisMath(iRun);


            //根据分析获取信号
            FillSignalByAnalysisPcb(iRun);

            //添加E1
            foreach (var item in m_lstYBHItem)
            {
                // Items without an E1 signal are skipped, and the Contains check keeps each E1
                // only once even if several items share it.
                var e1 = item.m_E1;
                if (e1 == null )
                {
                    continue;
                }

                if (!ybhE1Signals.Contains(e1))
                {
                    ybhE1Signals.Add(e1);
                }
            }

            //初始化表格
            InitYBHDataGrid();

            //初始化折线图
            InitLiWeiYi();

        }

        /// <summary>
        /// Returns null when there are no source or no result signals. Otherwise each role is
        /// filled with the first result signal whose boolean flag of that name is true; roles with
        /// no flagged signal stay null, so callers must check m_E1, m_E2 and m_Diagonal before use.
        /// </summary>
        private YBHItem CreateYBHItem(int groupIndex, List<Signal> lstSource, List<Signal> lstDes)
        {
            if (lstSource == null || lstSource.Count == 0)
            {
                return null;
            }

            if (lstDes == null || lstDes.Count == 0)
            {
                return null;
            }

            //创建模型
            YBHItem item = new YBHItem(groupIndex, lstSource);

            Signal e1 = GetDesSignalByDataType(lstDes, "IsE1");
            item.m_E1 = e1;

            Signal e2= GetDesSignalByDataType(lstDes, "IsE2");
            item.m_E2 = e2;

            Signal q1 = GetDesSignalByDataType(lstDes, "IsQ1");
            item.m_Q1 = q1;

            Signal q2 = GetDesSignalByDataType(lstDes, "IsQ2");
            item.m_Q2 = q2;

            Signal tmax = GetDesSignalByDataType(lstDes, "IsTMax");
            item.m_TMax = tmax;

            Signal angle = GetDesSignalByDataType(lstDes, "IsAngle");
            item.m_Angle = angle;

            Signal diagonal = GetDesSignalByDataType(lstDes, "IsDiagonal");
            item.m_Diagonal = diagonal;

            return item;
        }

        /// <summary>
        /// Accepts only one-to-one algorithms: exactly one source and exactly one result signal,
        /// otherwise null, so every DifferentialItem has both signals set.
        /// </summary>
        private DifferentialItem CreateDifferentialItem(List<Signal> lstSource, List<Signal> lstDes)
        {
            if (lstSource == null || lstSource.Count != 1)
            {
                return null;
            }
            if (lstDes == null || lstDes.Count != 1)
            {
                return null;
            }

            return new DifferentialItem { m_SourceSignal = lstSource[0], m_DifferentialSignal = lstDes[0] };
        }

        /// <summary>
        ///  填充信号
        /// </summary>
        /// <param name="activeRun"></param>
        private void FillSignalByAnalysisMath(IRun activeRun)
        {

            // Looks up the analysis with this fixed identifier; a run without it simply adds no
            // items here.
            Analysis analysis = activeRun.GetAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            if (analysis == null)
            {
                return;
            }

            // The group index advances once per YBH group, even when none of its algorithms
            // produced an item. Example: group types 3, 2, 3 give the two YBH groups indexes 0 and
            // 1, and all items from one group share that group's index.
            int ybhGroupIndex = 0;
            for (int i = 0; i < analysis.Groups.Count; i++)
            {
                Group group = analysis.Groups[i];
                int nGroupType = group.GroupType;
                List<DHAlgorithm> lstAlgorthim = group.Algorithms;
                //应变花计算通过组的算法来计算
                if (nGroupType == YbhGroupType)
                {
                    for (int j = 0; j < lstAlgorthim.Count; j++)
                    {
                        DHAlgorithm algorithm = lstAlgorthim[j];
                        List<Signal> lstSourceSignal = algorithm.SourceSignals;
                        List<Signal> lstDesSignal = algorithm.DesSignals;
                        YBHItem item=CreateYBHItem(ybhGroupIndex, lstSourceSignal, lstDesSignal);
                       if(item!=null)
                       {
                           m_lstYBHItem.Add(item);
                       }
                        
                    }
                    ybhGroupIndex++;

                }
                else if(nGroupType==DifferentialGroupType)
                {
                    // Each algorithm of a differential group is paired separately; algorithms that
                    // are not one-to-one are dropped by CreateDifferentialItem.
                    for (int j = 0; j < group.Algorithms.Count; j++)
                    {
                        DHAlgorithm algorithm = lstAlgorthim[j];
                        List<Signal> lstSourceSignal = algorithm.SourceSignals;
                        List<Signal> lstDesSignal = algorithm.DesSignals;
                        DifferentialItem item = CreateDifferentialItem(lstSourceSignal, lstDesSignal);
                        if (item != null)
                        {
                            m_lstDifferentialItem.Add(item);
                        }
                    }
               
                }
            }
        }

        private void FillSignalByAnalysisPcb(IRun activeRun)
        {

            // Second analysis, read after the math analysis; items from both are appended to the
            // same lists.
            Analysis analysis = activeRun.GetAnalysis("D5644EA6-EAA1-41FB-B610-9790D06A7ABE");
            if (analysis == null)
            {
                return;
            }

            // Indexes continue after those already taken by the first analysis, so items from the
            // two analyses never share a group index.
            int ybhGroupIndex = m_lstYBHItem.Count == 0 ? 0 : m_lstYBHItem.Max(x => x.m_GroupIndex) + 1;
            // Example: if the math pass produced items in groups 0 and 1, numbering here starts at
            // 2.
            for (int i = 0; i < analysis.Groups.Count; i++)
            {
                Group group = analysis.Groups[i];
                List<DHAlgorithm> lstAlgorthim = group.Algorithms;
                //应变花计算通过组的算法来计算
                foreach (DHAlgorithm algorithm in lstAlgorthim)
                {
                    int nAlgorithmType = algorithm.GetAlgorithmType();

                    List<Signal> lstSourceSignal = algorithm.SourceSignals;
                    List<Signal> lstDesSignal = algorithm.DesSignals;

                    if (nAlgorithmType == YBHAlgType)
                    {
                        // Unlike the math pass, each accepted YBH algorithm gets its own group
                        // index, and the index only advances when an item was actually created.
                        var item = CreateYBHItem(ybhGroupIndex, lstSourceSignal, lstDesSignal);
                        if(item!=null)
                        {
                            m_lstYBHItem.Add(item);
                            ybhGroupIndex++;
                        }
                       
                    }
                    else if (nAlgorithmType == DifferentialAlgType)
                    {

                        var item = CreateDifferentialItem(lstSourceSignal, lstDesSignal);
                        if (item != null)
                        {
                            m_lstDifferentialItem.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid rows from the YBH items. The requested count is clamped to the number
        /// of items, and only items with both E1 and E2 become rows, numbered from 1; the loop
        /// stops once the row number equals the count. Example: YBHCount 2 with items A(E1,E2),
        /// B(E1 only), C(E1,E2) gives rows A=1 and C=2. Because items without E2 are still counted
        /// in the clamp, fewer rows than YBHCount can result.
        /// </summary>
        private void InitYBHDataGrid()
        {
            m_ReportParam.lstWPFYBH.Clear();
            if (m_ReportParam.YBHCount <= 0 || m_lstYBHItem.Count <= 0)
            {
                return;
            }

            if (m_ReportParam.YBHCount > m_lstYBHItem.Count)
            {
                m_ReportParam.YBHCount = m_lstYBHItem.Count;
            }

            //应变对数
            txtYBH.Value = m_ReportParam.YBHCount;

            int index = 1;
            foreach (var item in m_lstYBHItem)
            {
                Signal e1 = item.m_E1;
                Signal e2 = item.m_E2;
                if (e1 != null && e2 != null)
                {
                  
                    var model = new WPFYBH();
                    model.Index = index;
                    model.m_GroupIndex = item.m_GroupIndex;
                    model.m_YBHE1Siganl = e1;
                    model.m_YBHE2Signal = e2;
                    model.SignalName = e1.GetName();
                    // Each row's E1 choice list is the shared ybhE1Signals list, which
                    // YBHSignalSelectionChanged relies on when it maps the combo index back to a
                    // signal.
                    model.SetParm(ybhE1Signals);

                    m_ReportParam.lstWPFYBH.Add(model);
                    if (index == m_ReportParam.YBHCount)
                    {
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a row's E1 combo box: the selected index is taken as a position in ybhE1Signals,
        /// and the row is bound back through the combo's DataContext. The E2 signal and group index
        /// come from the first YBH item whose E1 is that same signal object; if none matches, E2
        /// becomes null and the group index 0. SetSinal then redraws with the new selection.
        /// </summary>
        private void YBHSignalSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comBoBox = sender as ComboBox;
            if (comBoBox == null)
            {
                return;
            }

            int Index = comBoBox.SelectedIndex;
            if (Index == -1)
            {
                return;
            }

            WPFYBH wpfYBH = comBoBox.DataContext as WPFYBH;
            if (wpfYBH == null)
            {
                return;
            }
            // Guards against an index beyond the shared list, e.g. SelectedIndex 3 when only three
            // E1 signals exist.
            if (ybhE1Signals.Count < (Index + 1))
            {
                return;
            }

            //选应变信号
            var e1Signal = ybhE1Signals[Index];
            wpfYBH.m_YBHE1Siganl = e1Signal;
            wpfYBH.SignalName = e1Signal.GetName();
            //获取应变
            int nGroupIndex = 0;
            Signal e2Signal = null;
            foreach (var item in m_lstYBHItem)
            {
               if(item.m_E1==e1Signal)
               {
                   nGroupIndex = item.m_GroupIndex;
                   e2Signal = item.m_E2;
                   break;
               }
            }

            //更新显示数据
            wpfYBH.m_YBHE2Signal = e2Signal;
            wpfYBH.m_GroupIndex = nGroupIndex;


            SetSinal();

        }

        #endregion

        #region 保存数据

        private AnalysisRule GetCurrentRule()
        {
            // Relies on the combo box order matching AnalysisRule, as in
            // cmbStandard_SelectionChanged.
            return (AnalysisRule)cmbStandard.SelectedIndex;
        }

        /// <summary>
        ///  设置报告数据
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool FillData(ExportUserSelTmpParam param)
        {
            bool isSuccess = false;
            //描述pcb数据
            if(m_ReportParam.YBHCount<=0)
            {
                return isSuccess;
            }


            //选择指标
            var analysisRule =GetCurrentRule();

            //IPC规范,自动计算
            if(analysisRule==AnalysisRule.PcbThickness && m_ReportParam.lstWPFReport.Count>0)
            {
                param.m_StrainValue = 0;
                param.m_PcbThickness = m_ReportParam.lstWPFReport[0].fltThickness;
            }
            else
            {
                if(m_PcbChart is PcbStrainValueChart)
                {
                    param.m_StrainValue = (m_PcbChart as PcbStrainValueChart).GetStrainValue();
                }
                else
                {
                    param.m_StrainValue = 0;
                }
                
                param.m_PcbThickness = 0;
            }
            // Every report row's thickness is exported, whichever standard is chosen.
            param.lstPCBHouDu =m_ReportParam.lstWPFReport.Select(s=>s.fltThickness).ToList();
            //获取应变组数据
            List<int> ybhGroupIndexs = new List<int>();
            // Only groups that appear in the grid rows are exported, in row order and without
            // duplicates.
            GetYBHGroupIndexs(ref ybhGroupIndexs);

            Dictionary<int, Dictionary<List<Signal>, List<Signal>>> lstDicSourceDesSignal = new Dictionary<int, Dictionary<List<Signal>, List<Signal>>>();
            // For each grid group, the first item with non-empty source and YBH signals is stored
            // under its group index and the search stops, so each group contributes one item;
            // since the indexes are distinct, Add never meets a duplicate key.
            foreach (int groupIndex in ybhGroupIndexs)
            {
                foreach (var item in m_lstYBHItem)
                {
                    if (item.m_GroupIndex != groupIndex)
                    {
                        continue;
                    }
                    //源通道
                    List<Signal> lstSourceSiganl = new List<Signal>();
                    item.m_lstSourceSignal.ForEach(F => lstSourceSiganl.Add(F));

                    List<Signal> lstDesSignal = new List<Signal>();
                    lstDesSignal.AddRange(item.GetYBHSignal());

                    //保存应变应变对图片通道
                    if (lstSourceSiganl != null && lstSourceSiganl.Count > 0)
                    {
                        if (lstDesSignal != null && lstDesSignal.Count > 0)
                        {
                            Dictionary<List<Signal>, List<Signal>> dic = new Dictionary<List<Signal>, List<Signal>>();
                            dic.Add(lstSourceSiganl, lstDesSignal);
                            lstDicSourceDesSignal.Add(item.m_GroupIndex, dic);
                            break;
                        }
                    }
                }
            }

            if (lstDicSourceDesSignal == null || lstDicSourceDesSignal.Count == 0)
            {
                return isSuccess;
            }

            //获取微分差通道数据
            var lstDicDifferSourceDesSignal = GetDifferSourceAndDesSignal();

            // The source list of the first dictionary entry supplies the sample rate and the saved
            // signals, which is safe only because the emptiness check above returned early.
            var lstSaveSignal = lstDicSourceDesSignal.Values.ToList()[0].Keys.ToList()[0];

            param.lstFileName = lstFileName;//图片名称
            param.lstLiSignal = liSignals;//粒图
            param.lstWeiYiSignal = weiYiSignals;//微异图
            param.m_SampleFreq = lstSaveSignal[0].GetSampleFreq();//曲线采样率
            param.m_SaveSignal = lstSaveSignal;
            param.dicSourceDesSignal = lstDicSourceDesSignal;//应变原通道-应变目标通道
            param.lstDicDifferSourceDesSignal = lstDicDifferSourceDesSignal;//微分原通道-微分目标通道
            param.m_dbBeginTime = dataPreview.UserStartTime;//报告数据时间区间
            param.m_dbEndTime = dataPreview.UserEndTime;//报告数据时间区间
            param.TotalTime = dataPreview.GetSignalTotalTime();//总时间长度
            // Total sample count is the total time times the first saved signal's sample rate;
            // e.g. 10 s at 1000 Hz gives 10000.
            param.TotalCount = dataPreview.GetSignalTotalTime() * lstSaveSignal[0].GetSampleFreq();//总数据个数

            //仪器号
            param.m_InstrumentName = GetInstrumentName();
            param.PassOrFail = m_PcbChart.GetPassOrFail();
            #region 获取图片


            //微异图
            m_CommonChart.Size= m_LiWeiYiChart.Size;
            CreateXYCommonChartImg(m_LiWeiYiChart, lstFileName[0]);

            List<Signal> lstAllLineSignal = new List<Signal>();
            // Collects the distinct source signals of every exported group, keeping first-seen
            // order; these become the strain image curves.
            foreach (int Key in lstDicSourceDesSignal.Keys)
            {
                var dic = lstDicSourceDesSignal[Key];
                foreach (var Key1 in dic.Keys)
                {
                    var lstSignal = Key1;
                    foreach (Signal signal in lstSignal)
                    {
                        if (!lstAllLineSignal.Contains(signal))
                        {
                            lstAllLineSignal.Add(signal);
                        }
                    }
                }

            }

            //应变变1
            var lstStrainSignl_1 = new List<Signal>();
            //应变变2
            var lstStrainSignl_2 = new List<Signal>();

            int c = lstAllLineSignal.Count;
            // Example: 20 signals put indexes 0 to 15 into the first image and the other 4 into
            // the second; 16 or fewer all go into the first.
            if (c > MaxCount)
            {

                for (int i = 0; i < c; i++)
                {
                    Signal s = lstAllLineSignal[i];
                    if (i >= 0 && i <= 15)
                    {
                        lstStrainSignl_1.Add(s);
                    }
                    else
                    {
                        lstStrainSignl_2.Add(s);
                    }
                }
            }
            else
            {
                lstStrainSignl_1 = lstAllLineSignal;
            }

            CreateCommonControlImg(lstStrainSignl_1, lstFileName[1]);
            //只有当信号过多会生成图片
            if (lstStrainSignl_2.Count > 0)
            {
                CreateCommonControlImg(lstStrainSignl_2, lstFileName[2]);
            }

            //保存应变三通道对角差图片
            List<Signal> lstDiagonalSignl = new List<Signal>();
            // Diagonal signals come from every YBH item, not only the groups shown in the grid,
            // and they are not deduplicated.
            foreach (YBHItem item in m_lstYBHItem)
            {
                Signal signl = item.m_Diagonal;
                if (signl != null)
                {
                    lstDiagonalSignl.Add(signl);
                }
            }
            CreateCommonControlImg(lstDiagonalSignl, lstFileName[3]);

            //保存微分通道图片
            List<Signal> lstE1MassSignl = new List<Signal>();
            // Only differential items whose source carries a true boolean IsE1 flag are drawn; a
            // missing flag or a non-bool value just skips the item, and each differential signal
            // is added once.
            foreach (DifferentialItem item in m_lstDifferentialItem)
            {
                Signal signal = item.m_SourceSignal;
                object param1 = null;
                if (!signal.GetParamValue("IsE1", null, out param1))
                {
                    continue;
                }
                if (!(param1 is bool))
                {
                    continue;
                }

                bool IsE1 = (bool)param1;
                if (!IsE1)
                {
                    continue;
                }

                Signal masterSignl = item.m_DifferentialSignal;
                if (masterSignl != null && !lstE1MassSignl.Contains(masterSignl))
                {
                    lstE1MassSignl.Add(masterSignl);
                }

            }
            CreateCommonControlImg(lstE1MassSignl, lstFileName[4]);//微分通道

            //保存PCB曲线图片
            CreateXYCommonChartImg(m_PcbChart, lstFileName[5]);   //pcb曲线

            #endregion

            isSuccess = true;//获取数据成功
            return isSuccess;
        }

        /// <summary>
        /// Draws the given signals on the shared chart and saves it as a bitmap. It does nothing
        /// when the list is empty or the chart, preview or Chat is missing, so that image file is
        /// simply not written.
        /// </summary>
        private void CreateCommonControlImg(List<Signal> lstSignal, string imgName)
        {
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            if (m_CommonChart == null || dataPreview == null)
            {
                return;
            }

            Chat chat = m_CommonChart.GetChat();
            if (chat == null)
            {
                return;
            }

            // One default cursor is created per signal so the cursor list has the same length as
            // the signal list passed to ShowMultiLine.
            List<CursorInfo> lstCursor = new List<CursorInfo>();
            foreach (Signal signal in lstSignal)
            {
                lstCursor.Add(new CursorInfo());
            }

            // Lines from the previous image are removed first, because the same chart is reused
            // for every image.
            m_CommonChart.DelAllLine();
            m_CommonChart.ShowMultiLine(lstSignal, lstCursor, null);

            // Limits the drawing to the time range and instant index currently set in the data
            // preview, matching the exported begin and end times.
            PreviewInfo info = new PreviewInfo();
            info.InstantIndex = dataPreview.GetIntantIndex();
            info.StartTime = dataPreview.UserStartTime;
            info.EndTime = dataPreview.UserEndTime;
            info.YellowLinePos = dataPreview.GetYellowLinePos();

            m_CommonChart.SetTimeArea(info);

            ExtFun.SendCmd(chat, 111, SCALE_TYPE.SCALE_TYPE_DEFAULT, null);

            // An existing file with the same name is deleted before saving the new image.
            if (File.Exists(imgName))
            {
                File.Delete(imgName);
            }
            
            m_CommonChart.ExportImage.Save(imgName);
        }

        /// <summary>
        /// Forces the XY chart to paint into its bitmap before its ExportImage is saved, replacing
        /// any earlier file of that name.
        /// </summary>
        private void CreateXYCommonChartImg(XYCommonChart chart,string pcbImg)
        {
            if (File.Exists(pcbImg))
            {
            
                File.Delete(pcbImg);
            }

            chart.ForcePaintBitmap();

            chart.ExportImage.Save(pcbImg);

        }

        /// <summary>
        /// Returns an empty string when there is no active run or the run gives no instrument
        /// information; otherwise the name is looked up from the record and device ids.
        /// </summary>
        private string GetInstrumentName()
        {
            string instrumentName = "";
            var run = m_Project.GetActiveIRun();
            if (run != null)
            {
                int deviceId;
                int recordId;
                if (run.GetInstrumentInfo(out recordId, out deviceId))
                {
                    instrumentName = IniCfgQuery.GetInstrumentName(recordId, deviceId);
                }
            }

            return instrumentName;
        }

        /// <summary>
        /// Returns one single-entry dictionary per differential item, in item order; keeping each
        /// pair separate means two items with the same source do not collide as they would in one
        /// dictionary's Add.
        /// </summary>
        private List<Dictionary<Signal, Signal>> GetDifferSourceAndDesSignal()
        {

            var lstResult = new List<Dictionary<Signal, Signal>>();
            foreach (var item in m_lstDifferentialItem)
            {
                Dictionary<Signal, Signal> dic = new Dictionary<Signal, Signal>();
                dic.Add(item.m_SourceSignal, item.m_DifferentialSignal);
                lstResult.Add(dic);
            }

            return lstResult;
        }

        /// <summary>
        /// 选择通过组类型，选择信号
        /// </summary>
        /// <param name="lstDesSignal"></param>
        /// <param name="nDataType"></param>
        /// <returns></returns>
        private Signal GetDesSignalByDataType(List<Signal> lstDesSignal, string nDataType)
        {
            Signal resultSingal = null;
            for (int j = 0; j < lstDesSignal.Count; j++)
            {
                Signal signal = lstDesSignal[j];
                if (signal == null)
                {
                    continue;
                }

                object param = null;
                if (!signal.GetParamValue(nDataType, null, out param))
                {
                    continue;
                }
                bool IsE1 = (bool)param;
                if (IsE1)
                {
                    resultSingal = signal;
                    break;
                }
            }

            return resultSingal;
        }

        /// <summary>
        /// Appends the distinct group indexes of the grid rows, in row order, to the caller's list;
        /// the list is not cleared first.
        /// </summary>
        private void GetYBHGroupIndexs(ref List<int> ybhIndex)
        {
            foreach (var item in m_ReportParam.lstWPFYBH)
            {
                if(item==null)
                {
                    continue;
                }

                int groupindex = item.m_GroupIndex;

                if (!ybhIndex.Contains(groupindex))
                {
                    ybhIndex.Add(item.m_GroupIndex);
                }
            }
        }

        /// <summary>
        /// Builds two parallel pairs of lists from the grid rows: each E1 that is the source of
        /// some differential item, with that item's differential signal at the same position, and
        /// the same for E2. Each signal appears once, and rows whose signal has no differential
        /// pair are left out. All four lists are empty when the YBH count is zero.
        /// </summary>
        private void GetCurrentSignal(out List<Signal> lstE1, out List<Signal> lstE1Differ,
                                    out List<Signal> lstE2,out List<Signal> lstE2Differ)
        {
            lstE1 = new List<Signal>();
            lstE1Differ = new List<Signal>();
            lstE2 = new List<Signal>();
            lstE2Differ = new List<Signal>();

            if(m_ReportParam.YBHCount<=0)
            {
                return;
            }

            var lstDic =GetDifferSourceAndDesSignal();

            foreach (var item in m_ReportParam.lstWPFYBH)
            {
                var e1 = item.m_YBHE1Siganl;
                if (e1 == null)
                {
                    continue;
                }

                foreach (var dic in lstDic)
                {
                    if (dic.ContainsKey(e1))
                    {
                        if (!lstE1.Contains(e1))
                        {
                            lstE1.Add(e1);
                            lstE1Differ.Add(dic[e1]);
                            break;
                        }
                    }
                }
            }

            foreach (var item in m_ReportParam.lstWPFYBH)
            {
                var e2 = item.m_YBHE2Signal;
                if (e2 == null)
                {
                    continue;
                }

                foreach (var dic in lstDic)
                {
                    if (dic.ContainsKey(e2))
                    {
                        if (!lstE2.Contains(e2))
                        {
                            lstE2.Add(e2);
                            lstE2Differ.Add(dic[e2]);
                            break;
                        }
                    }
                }
            }

            

        }

        #endregion

        #region 显示波形
        /// <summary>
        /// Redraws the standard chart from the grid selection. It needs at least one paired E1 and
        /// equal lengths in each pair of lists; E2 may be empty. Position and range come from the
        /// preview using the first E1 signal's sample rate, and drawing is skipped when that range
        /// is too large.
        /// </summary>
        private void SetSinal()
        {
            List<Signal> lstE1, lstE1Differ, lstE2, lstE2Differ;
            GetCurrentSignal(out lstE1, out lstE1Differ, out lstE2, out lstE2Differ);
            if (lstE1==null|| lstE1Differ==null ||lstE1.Count==0 || lstE1.Count != lstE1Differ.Count)
            {
                return;
            }

            if(lstE2==null|| lstE2Differ==null ||lstE2.Count!=lstE2Differ.Count)
            {
                return;
            }

            int nIndex = 0;
            double dStart = 0;
            double dEnd = 0;
            double dataCount = 0;
            bool isScrip = IsGetPosition(lstE1[0], out nIndex,out dStart,out dEnd,out dataCount);
            if (isScrip)
            {
                List<Signal> lstCommon = new List<Signal>();
                // Differential signals go in as the first series list and the strain signals as
                // the second, in E1-then-E2 order, so their positions line up one to one.
                lstCommon.AddRange(lstE1Differ);
                lstCommon.AddRange(lstE2Differ);

                List<Signal> lstPcb = new List<Signal>();
                lstPcb.AddRange(lstE1);
                lstPcb.AddRange(lstE2);
                //显示曲线
                m_PcbChart.ShowXYLine(lstCommon, lstPcb, nIndex, dStart, dEnd);

                //显示表格数据
                m_PcbChart.SetE1E2Data(lstE1, lstE2, nIndex, dStart, dEnd);

                // Every redraw sets X axis type 1; comBoXType_SelectionChanged changes it only
                // when the user picks another entry.
                m_PcbChart.SetXLogType(1);

                foreach (Signal signal in lstE1)
                {
                    // A rectangle is drawn for every plotted strain signal, identified by its
                    // serial number.
                    m_PcbChart.DrawRect(signal.GetSerialNumber());
                }

                foreach (Signal signal in lstE2)
                {
                    m_PcbChart.DrawRect(signal.GetSerialNumber());
                }
            }
        }

        /// <summary>
        ///  计算各个要素
        /// </summary>
        /// <param name="nIstantIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        /// <param name="dataCount"></param>
        /// <returns></returns>
        private bool IsGetPosition(Signal signal, out int nIstantIndex,out double dbStart,out double dbEnd,out double dataCount)
        {
            nIstantIndex = 0;
            dbStart = 0;
            dbEnd = 0;
            dataCount = 0;

            bool isScrip = false;
            //计算区域
            if (dataPreview != null && signal != null)
            {
                nIstantIndex = dataPreview.GetIntantIndex();
                dbStart = dataPreview.UserStartTime;
                dbEnd = dataPreview.UserEndTime;

                float sampleFreg = signal.GetSampleFreq();
                // Math.Abs keeps the count positive even if start and end are given in reverse
                // order.
                dataCount = sampleFreg * Math.Abs(dbEnd - dbStart);

                isScrip = true;


                //避免显示信号出现宕机
                if (dataCount > 1048576)
                {
                    isScrip = false;
                }
            }


            return isScrip;
        }

        /// <summary>
        /// Ignored while validation errors are present or when the value equals the current count;
        /// the equality check also ends the echo raised when InitYBHDataGrid writes the clamped
        /// count back.
        /// </summary>
        private void txtYBH_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(txtYBH).Count > 0)
            {
                return;
            }

            int nCount = (int)txtYBH.Value;
            if (m_ReportParam.YBHCount == nCount)
            {
                return;
            }

            // The count is stored before rebuilding because InitYBHDataGrid reads and may clamp
            // it.
            m_ReportParam.YBHCount = nCount;
            InitYBHDataGrid();
            SetSinal();
        }
        #endregion


        #region 粒微移折线图
        /// <summary>
        /// Handlers are removed before the combo boxes are cleared and refilled, so Items.Clear and
        /// the default selection raise no redraws on half-built lists; removing them first also
        /// keeps repeated SetParam calls from attaching them twice. After they are re-attached, the
        /// chart is drawn once explicitly.
        /// </summary>
        private void InitLiWeiYi()
        {
            RemoveLiWeiYiEvent();

            InitComboBox(liSignals, comBoLi);
            InitComboBox(weiYiSignals, comBoWeiYi);

            SetLiWeiYiDefault();

            AddLiWeiYiEvent();

            SetLiWeiYiSignal();
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddLiWeiYiEvent()
        {
            //添加事件
            comBoLi.SelectionChanged += new SelectionChangedEventHandler(comBoLi_SelectionChanged);
            comBoWeiYi.SelectionChanged += new SelectionChangedEventHandler(comBoWeiYi_SelectionChanged);
        }

        private void RemoveLiWeiYiEvent()
        {
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method.
            comBoLi.SelectionChanged -= new SelectionChangedEventHandler(comBoLi_SelectionChanged);
            comBoWeiYi.SelectionChanged -= new SelectionChangedEventHandler(comBoWeiYi_SelectionChanged);
        }

        private void InitComboBox(List<Signal> lstSignal, ComboBox comBoBox)
        {
            comBoBox.Items.Clear();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            foreach (Signal signal in lstSignal)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = signal.GetName();
                // The signal is kept in Tag so SetLiWeiYiSignal can read it back from the selected
                // item.
                item.Tag = signal;

                comBoBox.Items.Add(item);
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        private void SetLiWeiYiDefault()
        {
            // Defaults are set only when both lists have signals; otherwise nothing is selected
            // and SetLiWeiYiSignal draws nothing.
            if(liSignals.Count>0 && weiYiSignals.Count>0)
            {
                comBoLi.SelectedIndex = 0;
                comBoWeiYi.SelectedIndex = 0;
            }
        }

        void comBoWeiYi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetLiWeiYiSignal();
        }

        void comBoLi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetLiWeiYiSignal();
        }

        /// <summary>
        /// Draws the selected WeiYi signal against the selected Li signal on the XY chart, using
        /// the Li signal's sample rate for the range check; it returns quietly if either box has no
        /// selection or its Tag is not a Signal.
        /// </summary>
        private void SetLiWeiYiSignal()
        {
            var liItem = comBoLi.SelectedItem as ComboBoxItem;
            var weiyiItem = comBoWeiYi.SelectedItem as ComboBoxItem;
            if (liItem == null || weiyiItem == null)
            {
                return;
            }

            Signal liSignal = liItem.Tag as Signal;
            Signal weiyiSignal = weiyiItem.Tag as Signal;
            if (liSignal == null || weiyiSignal == null)
            {
                return;
            }

            int nIndex = 0;
            double dStart = 0;
            double dEnd = 0;
            double dataCount = 0;
            bool isScrip = IsGetPosition(liSignal, out nIndex,out dStart, out dEnd, out dataCount);
            if (isScrip)
            {
                m_LiWeiYiChart.ShowXYLine(new List<Signal>() { weiyiSignal }, new List<Signal>() { liSignal }, nIndex, dStart, dEnd);
            }
        }

        #endregion

        private void DisposePcbChart()
        {
            // The container is cleared before the chart is closed and disposed, so no disposed
            // control stays hosted; nulling the field lets the next ChangeStandard or Dispose call
            // skip it.
            splitContainer2.Controls.Clear();
            if (m_PcbChart != null)
            {
                m_PcbChart.CloseChat();
                m_PcbChart.Dispose();
                m_PcbChart = null;
            }
        }

        private void DisposePcbView()
        {
            if(m_IPcbView!=null)
            {
                // The view's control is removed from the panel before disposal, and the field is
                // nulled so a repeated call does nothing.
                m_StandardPanel.Children.Remove(m_IPcbView.GetUserControl());
                m_IPcbView.Dispose();
                m_IPcbView = null;
            }
        }

        /// <summary>
        /// 释放Com控件
        /// </summary>
        public void Dispose()
        {
            // Each WinForms chart is taken out of its split container and closed before its
            // hosting element is disposed; the report lists are emptied and the standard view
            // removed last.
            splitContainer1.Controls.Clear();
            if (m_LiWeiYiChart != null)
            {
                m_LiWeiYiChart.CloseChat();
                m_LiWeiYiChart.Dispose();
            }

            winHost1.Dispose();
            
            DisposePcbChart();
            winHost2.Dispose();

            if(m_ReportParam!=null)
            {
                m_ReportParam.lstWPFReport.Clear();
                m_ReportParam.lstWPFYBH.Clear();
            }
            //清除PCB指标
            DisposePcbView();
        }

        private void comBoXType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected index is passed directly as the X axis type of the current standard
            // chart; nothing happens if no chart exists.
            int nIndex = comBoXType.SelectedIndex;
            if (nIndex == -1)
            {
                return;
            }

            if (m_PcbChart!=null)
            {
                m_PcbChart.SetXLogType(nIndex);
            }
        }

        public UserControl GetUserControl()
        {
            // Returns this control so a caller can host it as a plain UserControl.
            return this;
        }
    }
}
