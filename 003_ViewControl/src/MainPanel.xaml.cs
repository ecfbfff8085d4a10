/*
 * Drives a WPF panel that measures a group of three AC signals against three paired electric
 * signals: the user picks a group and phases, and two chart previews show the selected AC and
 * electric waveforms. PrepareSample subscribes to all six signals of the group. Each data event
 * asks ProcessData for synchronized positions and reads every signal into its SignalDeal's overlap
 * block. For the three AC slots it splits each block into cycles to get the DC level, half-cycle
 * and stable RMS voltage, and the frequency, then derives an unbalance value and pairwise phase
 * differences that ShowResult writes to text boxes on the UI thread. Init must run before any
 * other member, and EndSample detaches what PrepareSample attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using Display;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for MainPanel.xaml
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Six signals per group: three AC signals plus three electric signals. PrepareSample and
        /// the data handler only work when all six exist.
        /// </summary>
        private const int TotalSignalCount = 6;

        /// <summary>
        /// Number of signals of each kind (AC or electric), one per phase A, B and C; PrepareSample
        /// loops over it to fill both halves of m_lstSourceSignalDeal.
        /// </summary>
        private const int DigitalCount = 3;

        /// <summary>
        /// Signals currently subscribed to EventDataChanged, in the order AC A, electric A, AC B,
        /// electric B, AC C, electric C, so position k here matches the SignalDeal whose m_Index is
        /// k. EndSample walks this list to unsubscribe.
        /// </summary>
        private List<Signal> SourceSignals = new List<Signal>();
        /// <summary>
        /// Shared settings and selection state: phase flags, selected group index, analysis mode
        /// and the group list. It is set once in Init.
        /// </summary>
        private ACSpecialityGlobal m_Global;

        /// <summary>
        /// Six processing slots: slots 0 to 2 hold the AC signals of phases A to C with m_Index 0,
        /// 2, 4, and slots 3 to 5 hold the electric signals with m_Index 1, 3, 5. Even m_Index
        /// therefore marks an AC slot throughout the calculations.
        /// </summary>
        SignalDeal[] m_lstSourceSignalDeal;

        /// <summary>
        /// 算法
        /// </summary>
        private Algorithm.ProcessData m_ProcessData;
        /// <summary>不平衡度电压
        /// 
        /// </summary>
        private float m_fltUnStableVoltage = 0;

        /// <summary>
        /// 相位差 AB
        /// </summary>
        private float m_fltThetaAB;
        /// <summary>
        /// 相位差 BC
        /// </summary>
        private float m_fltThetaBC;

        /// <summary>
        /// 相位差 CA
        /// </summary>
        private float m_fltThetaCA;
        /// <summary>
        /// 统计
        /// </summary>
        private CalStatInfo m_CalStatInfo = new CalStatInfo();

        /// <summary>
        /// Preview chart for the selected AC signals, hosted in m_Panel1.
        /// </summary>
        public PreviewControl.CommonPreview m_Chart1;

        /// <summary>
        /// Preview chart for the selected electric signals, hosted in m_Panel2.
        /// </summary>
        public PreviewControl.CommonPreview m_Chart2;

        public MainPanel()
        {
            // The checkbox and combo handlers are attached here, before Init sets m_Global, so the
            // handlers depend on Init being called before the user can interact.
            InitializeComponent();
            this.AddEvent();
        }

        /// <summary>
        /// Must be called once after construction. m_Global is stored before InitChart because
        /// CreateCommonPreview reads m_Global.m_IsAnalysis.
        /// </summary>
        public void Init(ACSpecialityGlobal global)
        {
            this.m_Global = global;
            // When the view changes the selected group, GroupChanged resyncs the combo box without
            // triggering a new sample request.
            this.m_Global.m_ACSpecialityView.GroupChanged += GroupChanged;
            this.InitChart();
            // Slots are created empty; PrepareSample later assigns their SourceSignal and m_Index.
            this.m_lstSourceSignalDeal = new SignalDeal[TotalSignalCount];
            for (int i = 0; i < this.m_lstSourceSignalDeal.Length; i++)
            {
                this.m_lstSourceSignalDeal[i] = new SignalDeal();
            }
            this.m_ProcessData = new ProcessData();
            // The combo box binds directly to the global group list, so later Items.Refresh calls
            // pick up changes to that list.
            this.cmbGroups.ItemsSource = this.m_Global.m_lstGroupInfo;
        }

        /// <summary>
        /// 重新加载相关参数
        /// </summary>
        public void ReloadParam()
        {
            // Handlers are detached while the controls are set from m_Global. Otherwise setting
            // IsChecked or SelectedItem would run the checked and selection handlers, which
            // validate, show error boxes, write back to m_Global and restart sampling.
            this.RemoveEvent();
            this.cbPhaseA.IsChecked = this.m_Global.m_bPhaseA;
            this.cbPhaseB.IsChecked = this.m_Global.m_bPhaseB;
            this.cbPhaseC.IsChecked = this.m_Global.m_bPhaseC;
            this.cmbGroups.Items.Refresh();
            this.cmbGroups.SelectedItem = this.m_Global.GetSelectGroupInfo();
            this.AddEvent();
            // A single explicit refresh after the controls are in sync updates both charts and the
            // result text.
            this.ChangeSelectLine();
        }

        /// <summary>
        /// 关闭功能
        /// </summary>
        public void Dispose()
        {
            // Stops data events and resets ProcessData before the buffers are cleared, so no
            // handler can refill them during teardown.
            this.EndSample();
            foreach (SignalDeal signalDeal in this.m_lstSourceSignalDeal)
            {
                signalDeal.m_lstCycleData.Clear();
                signalDeal.m_lstBaseZeroPos.Clear();
            }
            this.RemoveEvent();
            // Each chart is removed from its WinForms panel before it is closed and disposed, and
            // only then is its host disposed.
            this.m_Panel1.Controls.Clear();
            if (this.m_Chart1 != null)
            {
                this.m_Chart1.CloseChat();
                this.m_Chart1.Dispose();
                this.m_Chart1 = null;
            }
            this.m_Host1.Dispose();
            this.m_Panel2.Controls.Clear();
            if (this.m_Chart2 != null)
            {
                this.m_Chart2.CloseChat();
                this.m_Chart2.Dispose();
                this.m_Chart2 = null;
            }
            this.m_Host2.Dispose();
        }

        #region 窗口类必须的实现

        /// <summary>
        /// Applies the same style parameters to both charts and redraws each one.
        /// </summary>
        public void SetStyleParamter(StyleParamter param)
        {
            this.m_Chart1.GetChat().SetStyleParam(param);
            this.m_Chart1.GetChat().ReSetStyleParam();
            this.m_Chart1.Refresh();

            this.m_Chart2.GetChat().SetStyleParam(param);
            this.m_Chart2.GetChat().ReSetStyleParam();
            this.m_Chart2.Refresh();

            FenbeVel.ElriTix.GetColorBrush(param.ClrChartPanel);
            FenbeVel.ElriTix.GetColorBrush(param.ClrTitle); ;
        }
        #endregion

        /// <summary>
        /// 初始化显示控件
        /// </summary>
        private void InitChart()
        {
            #region 初始化预览控件

            // Both charts are built the same way and fill their host panels; they differ only in
            // which signals CommonPreviewChangeSelectLine later gives them.
            this.m_Chart1 = this.CreateCommonPreview();
            this.m_Panel1.Controls.Add(this.m_Chart1);

            #endregion

            #region 初始化滤波控件

            this.m_Chart2 = this.CreateCommonPreview();
            this.m_Panel2.Controls.Add(this.m_Chart2);

            #endregion
        }

        /// <summary>
        /// create a chat
        /// </summary>
        private PreviewControl.CommonPreview CreateCommonPreview()
        {
            PreviewControl.CommonPreview preview = new PreviewControl.CommonPreview();
            // Dock Fill makes the chart take the whole host panel.
            preview.Dock = System.Windows.Forms.DockStyle.Fill;
            preview.InitChat(null);
            // Each chart is set to the double cursor type with the yellow line and reference line
            // hidden. In analysis mode the chart is flagged through m_isAnalysisChat.
            preview.GetChat().SendCmd(OPERATE_ID.OPERATE_CURSORTYPE_CHANGE, CURSOR_TYPE.CURSOR_TYPE_DOUBLE, null);
            preview.GetChat().SendCmd(OPERATE_ID.OPERATE_SHOW_YELLOWLINE, false, null);
            preview.GetChat().SendCmd(OPERATE_ID.OPERATE_SHOW_REFLINE, false, null);
            preview.GetChat().m_isAnalysisChat = this.m_Global.m_IsAnalysis;
            return preview;
        }

        /// <summary>
        /// 改变选中线
        /// </summary>
        private void ChangeSelectLine()
        {
            //首先改变波形选中线
            this.CommonPreviewChangeSelectLine();
            //读取结果
            this.ShowResult();
        }

        /// <summary>
        /// Forwards the same sample description to both charts so they stay in step.
        /// </summary>
        public void PrepareSampleInfo(Algorithm.Sample_Info info)
        {
            this.m_Chart1.GetChat().PrepareSample(info);
            this.m_Chart2.GetChat().PrepareSample(info);
        }

        /// <summary>
        /// Applies one time range to both charts, keeping AC and electric previews aligned.
        /// </summary>
        public void SetTimeArea(Algorithm.PreviewInfo info)
        {
            this.m_Chart1.SetTimeArea(info);
            this.m_Chart2.SetTimeArea(info);
        }

        /// <summary>
        /// 波形选中线改变
        /// </summary>
        public void CommonPreviewChangeSelectLine()
        {
            // Builds the lists shown in the charts from the selected group, keeping only phases
            // whose global flag is set and skipping null signals. With no group selected, both
            // charts receive empty lists.
            WpfGroupInfo actualGroupInfo = this.m_Global.GetSelectGroupInfo();
            List<Signal> lstACSignal = new List<Signal>();
            List<Signal> lstElectricSignal = new List<Signal>();
            if (actualGroupInfo != null)
            {
                if (this.m_Global.m_bPhaseA)
                {
                    if (actualGroupInfo.ACSignalA != null)
                    {
                        lstACSignal.Add(actualGroupInfo.ACSignalA);
                    }
                    if (actualGroupInfo.ElectricSignalA != null)
                    {
                        lstElectricSignal.Add(actualGroupInfo.ElectricSignalA);
                    }
                }
                if (this.m_Global.m_bPhaseB)
                {
                    if (actualGroupInfo.ACSignalB != null)
                    {
                        lstACSignal.Add(actualGroupInfo.ACSignalB);
                    }
                    if (actualGroupInfo.ElectricSignalB != null)
                    {
                        lstElectricSignal.Add(actualGroupInfo.ElectricSignalB);
                    }
                }
                if (this.m_Global.m_bPhaseC)
                {
                    if (actualGroupInfo.ACSignalC != null)
                    {
                        lstACSignal.Add(actualGroupInfo.ACSignalC);
                    }
                    if (actualGroupInfo.ElectricSignalC != null)
                    {
                        lstElectricSignal.Add(actualGroupInfo.ElectricSignalC);
                    }
                }
            }
            if (this.m_Chart1 != null)
            {
                // AC signals go to the first chart and electric signals to the second. The second
                // argument is true only outside analysis mode.
                this.m_Chart1.ChangeSelectLine(lstACSignal, !this.m_Global.m_IsAnalysis);
            }
            if (this.m_Chart2 != null)
            {
                this.m_Chart2.ChangeSelectLine(lstElectricSignal, !this.m_Global.m_IsAnalysis);
            }
        }

        /// <summary>
        /// Unlike CommonPreviewChangeSelectLine, this ignores the phase flags and collects every
        /// non-null signal of the selected group. It returns true only when all six are present, so
        /// a true result guarantees three entries in each list. When no group is selected, the ref
        /// lists are left untouched and false is returned.
        /// </summary>
        private bool GetGroupSignal(ref List<Signal> lstACSignal, ref List<Signal> lstElectricSignal)
        {
            WpfGroupInfo actualGroupInfo = this.m_Global.GetSelectGroupInfo();

            if (actualGroupInfo == null)
            {
                return false;
            }
            lstACSignal = new List<Signal>();
            lstElectricSignal = new List<Signal>();
            if (actualGroupInfo.ACSignalA != null)
            {
                lstACSignal.Add(actualGroupInfo.ACSignalA);
            }
            if (actualGroupInfo.ElectricSignalA != null)
            {
                lstElectricSignal.Add(actualGroupInfo.ElectricSignalA);
            }
            if (actualGroupInfo.ACSignalB != null)
            {
                lstACSignal.Add(actualGroupInfo.ACSignalB);
            }
            if (actualGroupInfo.ElectricSignalB != null)
            {
                lstElectricSignal.Add(actualGroupInfo.ElectricSignalB);
            }
            if (actualGroupInfo.ACSignalC != null)
            {
                lstACSignal.Add(actualGroupInfo.ACSignalC);
            }
            if (actualGroupInfo.ElectricSignalC != null)
            {
                lstElectricSignal.Add(actualGroupInfo.ElectricSignalC);
            }
            if (lstACSignal.Count + lstElectricSignal.Count == TotalSignalCount)
            {
                return true;
            }
            return false;
        }

        #region 事件相关
        /// <summary>
        /// AddEvent and RemoveEvent must stay symmetric. Removing works with a freshly created
        /// delegate because delegates compare equal when their target and method match.
        /// </summary>
        private void AddEvent()
        {
            this.cbPhaseA.Checked += new RoutedEventHandler(cbPhaseA_Checked);
            this.cbPhaseA.Unchecked += new RoutedEventHandler(cbPhaseA_Unchecked);
            this.cbPhaseB.Checked += new RoutedEventHandler(cbPhaseB_Checked);
            this.cbPhaseB.Unchecked += new RoutedEventHandler(cbPhaseB_Unchecked);
            this.cbPhaseC.Checked += new RoutedEventHandler(cbPhaseC_Checked);
            this.cbPhaseC.Unchecked += new RoutedEventHandler(cbPhaseC_Unchecked);
            this.cmbGroups.SelectionChanged += cmbGroups_SelectionChanged;
        }

        private void RemoveEvent()
        {
            this.cbPhaseA.Checked -= new RoutedEventHandler(cbPhaseA_Checked);
            this.cbPhaseA.Unchecked -= new RoutedEventHandler(cbPhaseA_Unchecked);
            this.cbPhaseB.Checked -= new RoutedEventHandler(cbPhaseB_Checked);
            this.cbPhaseB.Unchecked -= new RoutedEventHandler(cbPhaseB_Unchecked);
            this.cbPhaseC.Checked -= new RoutedEventHandler(cbPhaseC_Checked);
            this.cbPhaseC.Unchecked -= new RoutedEventHandler(cbPhaseC_Unchecked);
            this.cmbGroups.SelectionChanged -= cmbGroups_SelectionChanged;
        }
        /// <summary>
        /// Runs when the view reports a group change. The selection handler is detached around the
        /// refresh and reselection, so the change is not treated as a user pick: no validation and
        /// no PrepareSample. Only the charts and results are updated.
        /// </summary>
        private void GroupChanged()
        {
            int nOldIndex = this.cmbGroups.SelectedIndex;
            this.cmbGroups.SelectionChanged -= cmbGroups_SelectionChanged;
            this.cmbGroups.Items.Refresh();
            this.cmbGroups.SelectedItem = this.m_Global.GetSelectGroupInfo();
            this.cmbGroups.SelectionChanged += cmbGroups_SelectionChanged;
            this.ChangeSelectLine();
        }
        /// <summary>
        /// Handles a user pick of a group: validates that it has all six signals, then reselects
        /// the lines and restarts sampling.
        /// </summary>
        void cmbGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<Signal> lstACSignal = null;
            List<Signal> lstElectricSignal = null;
            int nOldIndex = this.m_Global.m_nGroupIndex;
            // SelectedItem can be null, for example while the items are refreshed; that case is
            // ignored.
            if (this.cmbGroups.SelectedItem == null)
            {
                return;
            }
            // The global index is written before GetGroupSignal because that method reads the
            // selection through m_Global.GetSelectGroupInfo.
            this.m_Global.m_nGroupIndex = (this.cmbGroups.SelectedItem as WpfGroupInfo).Index;
            if (!this.GetGroupSignal(ref lstACSignal, ref lstElectricSignal))
            {
                // For an incomplete group, an error box is shown and the previous index and combo
                // selection are restored. The handler is detached while reverting so it does not
                // run again on its own change.
                FenbeVel.DHMsgBox.Show(51246, FenbeVel.DHMsgBoxIcon.Error);
                this.m_Global.m_nGroupIndex = nOldIndex;
                this.cmbGroups.SelectionChanged -= cmbGroups_SelectionChanged;
                this.cmbGroups.SelectedItem = this.m_Global.GetSelectGroupInfo();
                this.cmbGroups.SelectionChanged += cmbGroups_SelectionChanged;
                return;
            }
            this.ChangeSelectLine();
            this.PrepareSample();
        }

        /// <summary>
        /// A phase can only be enabled when the selected group has both its AC and electric signal.
        /// Otherwise an error box is shown and the box is unchecked.
        /// </summary>
        void cbPhaseA_Checked(object sender, RoutedEventArgs e)
        {
            WpfGroupInfo info = this.cmbGroups.SelectedItem as WpfGroupInfo;
            if (info == null || info.ACSignalA == null || info.ElectricSignalA == null)
            {
                // Setting IsChecked to false raises Unchecked, so cbPhaseA_Unchecked runs and
                // stores false in m_Global before this handler returns.
                FenbeVel.DHMsgBox.Show(51245, FenbeVel.DHMsgBoxIcon.Error);
                (sender as CheckBox).IsChecked = false;
                return;
            }
            this.m_Global.m_bPhaseA = (sender as CheckBox).IsChecked ?? false;
            this.ChangeSelectLine();
        }

        /// <summary>
        /// Unchecking needs no validation; the flag is copied to m_Global and the display is
        /// updated.
        /// </summary>
        void cbPhaseA_Unchecked(object sender, RoutedEventArgs e)
        {
            this.m_Global.m_bPhaseA = (sender as CheckBox).IsChecked ?? false;
            this.ChangeSelectLine();
        }

        /// <summary>
        /// Same validation as phase A, checking the phase B AC and electric signals.
        /// </summary>
        void cbPhaseB_Checked(object sender, RoutedEventArgs e)
        {
            WpfGroupInfo info = this.cmbGroups.SelectedItem as WpfGroupInfo;
            if (info == null || info.ACSignalB == null || info.ElectricSignalB == null)
            {
                FenbeVel.DHMsgBox.Show(51245, FenbeVel.DHMsgBoxIcon.Error);
                (sender as CheckBox).IsChecked = false;
                return;
            }
            this.m_Global.m_bPhaseB = (sender as CheckBox).IsChecked ?? false;
            this.ChangeSelectLine();
        }

        /// <summary>
        /// Stores the cleared phase B flag and updates the charts and results.
        /// </summary>
        void cbPhaseB_Unchecked(object sender, RoutedEventArgs e)
        {
            this.m_Global.m_bPhaseB = (sender as CheckBox).IsChecked ?? false;
            this.ChangeSelectLine();
        }

        /// <summary>
        /// Same validation as phase A, checking the phase C AC and electric signals.
        /// </summary>
        void cbPhaseC_Checked(object sender, RoutedEventArgs e)
        {
            WpfGroupInfo info = this.cmbGroups.SelectedItem as WpfGroupInfo;
            if (info == null || info.ACSignalC == null || info.ElectricSignalC == null)
            {
                FenbeVel.DHMsgBox.Show(51245, FenbeVel.DHMsgBoxIcon.Error);
                (sender as CheckBox).IsChecked = false;
                return;
            }
            this.m_Global.m_bPhaseC = (sender as CheckBox).IsChecked ?? false;
            this.ChangeSelectLine();
        }

        /// <summary>
        /// Stores the cleared phase C flag and updates the charts and results.
        /// </summary>
        void cbPhaseC_Unchecked(object sender, RoutedEventArgs e)
        {
            this.m_Global.m_bPhaseC = (sender as CheckBox).IsChecked ?? false;
            this.ChangeSelectLine();
        }

        #endregion

        #region 数据请求和处理相关
        /// <summary>
        /// 准备数据请求
        /// </summary>
        public void PrepareSample()
        {
            // Previous subscriptions are removed first, so a repeated call does not attach the
            // data handler twice to the same signal.
            this.EndSample();

            List<Signal> lstACSignal = null;
            List<Signal> lstElectricSignal = null;
            // Signals are wired up only when the group is complete. Otherwise the slots keep their
            // old signals and only the result display is refreshed.
            bool isSucceed = this.GetGroupSignal(ref lstACSignal, ref lstElectricSignal);
            if (isSucceed)
            {
                this.SourceSignals.Clear();
                for (int i = 0; i < DigitalCount; i++)
                {
                    // For phase i the AC signal goes to slot i with m_Index 2i and the electric
                    // signal to slot i+3 with m_Index 2i+1. For example, phase B (i = 1) gives
                    // slot 1 with m_Index 2 and slot 4 with m_Index 3.
                    lstACSignal[i].EventDataChanged += m_Signal_EventDataChanged;
                    this.m_lstSourceSignalDeal[i].SourceSignal = lstACSignal[i];
                    this.m_lstSourceSignalDeal[i].m_Index = i*2;
                    this.SourceSignals.Add(lstACSignal[i]);

                    lstElectricSignal[i].EventDataChanged += m_Signal_EventDataChanged;
                    this.m_lstSourceSignalDeal[i+ DigitalCount].SourceSignal = lstElectricSignal[i];
                    this.m_lstSourceSignalDeal[i + DigitalCount].m_Index = i * 2+1;
                    this.SourceSignals.Add(lstElectricSignal[i]);
                }
                // Clears per-slot buffers and resizes the overlap blocks now that each slot knows
                // its signal and sample rate.
                this.ResetOverlapBlockData();
            }
            this.ShowResult();
        }

        /// <summary>
        /// Resets the synchronization state and detaches the handler from every subscribed signal.
        /// The list itself is kept, so its count still reads six afterwards.
        /// </summary>
        public void EndSample()
        {
            this.m_ProcessData.Reset();
            for (int i = 0; i < this.SourceSignals.Count; i++)
            {
                this.SourceSignals[i].EventDataChanged -= m_Signal_EventDataChanged;
            }
        }

        /// <summary>
        /// Prepares each slot that has a signal for a fresh run: it clears cycle data and crossing
        /// positions, then resets the overlap block.
        /// </summary>
        private void ResetOverlapBlockData()
        {
            this.m_ProcessData.Reset();

            foreach (SignalDeal signalDeal in this.m_lstSourceSignalDeal)
            {
                if (signalDeal.SourceSignal != null)
                {
                    signalDeal.m_lstCycleData.Clear();
                    signalDeal.m_lstBaseZeroPos.Clear();
                    OverlapBlockData blockData = signalDeal.BlockData;
                    // The block wrap size comes from the signal's sample rate: ten times the rate
                    // in analysis mode and one times otherwise. For example, 10000 gives 100000 or
                    // 10000.
                    if (this.m_Global.m_IsAnalysis)
                    {
                        blockData.SetWrapInfo(((int)(signalDeal.SourceSignal.GetSampleFreq()) * 10), 0, 0);
                    }
                    else
                    {
                        blockData.SetWrapInfo(((int)(signalDeal.SourceSignal.GetSampleFreq())), 0, 0);
                    }
                    
                    blockData.ReSet();
                }
            }
        }

        /// <summary>
        /// 一旦同步信号连续，就能得到强同步和弱同步数据，进行交流电压统计计算
        /// </summary>
        private void m_Signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            try
            {
                // Nothing is processed until all six signals of a group have been registered by
                // PrepareSample.
                if (this.SourceSignals.Count != TotalSignalCount)
                {
                    return;
                }

                int nTrueChannelID = 0;
                bool isSeqData = false;
                // ProcessData returns the synchronized data positions that are ready across all
                // source signals, plus the channel ID to read with.
                List<DATAPOS> lstDealDataRight = this.m_ProcessData.GetSyncPos(this.SourceSignals, out nTrueChannelID, out isSeqData);
                if (lstDealDataRight.Count == 0)//无数据时要退出
                {
                    return;
                }
                // The processed position is the end of the last returned range. For example, a
                // last entry at 4000 with 1000 samples gives 5000, and SetPosCount records this
                // for the channel.
                long nProcessPos = lstDealDataRight[lstDealDataRight.Count - 1].nTotalDataPos + lstDealDataRight[lstDealDataRight.Count - 1].nPerDataCount;
                this.m_ProcessData.SetPosCount(nTrueChannelID, nProcessPos);
                int nDealDataCount = 0;

                // For each ready range, every slot, AC and electric alike, reads that range from
                // its signal and appends it to its overlap block.
                for (int iDataRightIndex = 0; iDataRightIndex < lstDealDataRight.Count; iDataRightIndex++)
                {
                    DATAPOS lstRightData = lstDealDataRight[iDataRightIndex];
                    for (int i = 0; i < this.m_lstSourceSignalDeal.Length; i++)
                    {
                        Signal signal = this.m_lstSourceSignalDeal[i].SourceSignal;
                        if(signal == null)
                        {
                            continue;
                        }
                        OverlapBlockData blockData = this.m_lstSourceSignalDeal[i].BlockData;
                        float[] fltData1 = null;
                        float[] fltData2 = null;
                        signal.ReadSerialDataFromBuffer(nTrueChannelID, lstRightData.nTotalDataPos, lstRightData.nPerDataCount, ref fltData1, ref fltData2);
                        //统计依据电压波形进行的 则我们以实际
                        nDealDataCount = blockData.FillData(lstRightData.nTotalDataPos,fltData1, lstRightData.nPerDataCount);
                    }
                    
                }
                if (nDealDataCount < 1)
                {
                    return;
                }
                //经过计算得到的交流电压，由于交流电压一直在变化，所以有不稳定的问题，因此对交流电压的计算是在滤波过程中进行的。
                for (int i = 0; i < nDealDataCount; i++)
                {
                    for (int n = 0; n < this.m_lstSourceSignalDeal.Length; n++)
                    {
                        SignalDeal signalDeal = this.m_lstSourceSignalDeal[n];
                        if (signalDeal.m_Index % 2 == 0)
                        {
                            this.CalVoltageInfo(signalDeal, i);
                        }

                    }
                    this.CalVoltagePhaseMinus();
                    this.ShowResult();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 计算交流信号源的电压信息
        /// </summary>
        private void CalVoltageInfo(SignalDeal signalDeal, int i)
        {
            // Takes block i of the slot's processed data. The order of steps matters:
            // CalDirectCurrent needs the peak segments from GetPeakCycle, and GetACCycle uses the
            // DC level it produces and then replaces m_lstCycleData with AC cycles.
            OverlapBlockData blockData = signalDeal.BlockData;
            List<float[]> lstFilterData = blockData.GetProcessBlockData();

            float[] data = lstFilterData[i];

            if (this.GetPeakCycle(signalDeal, data))
            {
                this.CalDirectCurrent(signalDeal);
                if (this.GetACCycle(signalDeal, data))
                {
                    this.CalAC(signalDeal);
                }

            }
        }

        /// <summary>
        /// True only when every AC slot (even m_Index) has at least two rising crossings, which is
        /// the minimum CalVoltagePhaseMinus needs to index m_lstBaseZeroPos[0] and [1]. Electric
        /// slots are not checked.
        /// </summary>
        private bool IsCalACResult()
        {
            for (int i = 0; i < this.m_lstSourceSignalDeal.Length; i++)
            {
                if (this.m_lstSourceSignalDeal[i].m_lstBaseZeroPos.Count < 2 && this.m_lstSourceSignalDeal[i].m_Index % 2 == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取波峰周期数据
        /// </summary>
        private bool GetPeakCycle(SignalDeal signalDeal, float[] data)
        {
            // Despite the list name, this collects local maxima: samples not smaller than either
            // neighbour. The first and last samples are never candidates.
            int nHalfCycleCount = 0;
            List<int> lstBaseZeroPos = new List<int>();
            for (int i = 1; i < data.Length - 1; i++)
            {
                if (data[i] >= data[i + 1] && data[i] >= data[i - 1])
                {
                    nHalfCycleCount++;
                    lstBaseZeroPos.Add(i);
                }
            }

            // With fewer than two maxima there is no segment. The slot's previous cycle data and
            // DC level are then left as they were.
            if (lstBaseZeroPos.Count < 2)
            {
                return false;
            }
            signalDeal.m_lstCycleData.Clear();
            // Cuts the data between consecutive maxima. For example, data [0,2,1,3,1] has maxima
            // at 1 and 3, giving one segment [2,1]. A flat top such as [1,3,3,1] yields adjacent
            // maxima and a one-sample segment.
            for (int n = 0; n < lstBaseZeroPos.Count - 1; n++)
            {
                int nNum = lstBaseZeroPos[n + 1] - lstBaseZeroPos[n];
                float[] cycledata = new float[nNum];
                Array.Copy(data, lstBaseZeroPos[n], cycledata, 0, nNum);
                signalDeal.m_lstCycleData.Add(cycledata);
            }
            return true;
        }

        /// <summary>
        /// 获取ac周期数据
        /// </summary>
        private bool GetACCycle(SignalDeal signalDeal, float[] data)
        {
            // The DC level from CalDirectCurrent is the crossing threshold. A rising crossing is
            // recorded at index i when data[i] is at or below it and data[i+1] is above it.
            float fltDC = signalDeal.m_fltDC;
            int nHalfCycleCount = 0;
            signalDeal.m_lstBaseZeroPos.Clear();
            for (int i = 0; i < data.Length - 1; i++)
            {
                if (data[i + 1] > fltDC && data[i] <= fltDC)
                {
                    nHalfCycleCount++;
                    signalDeal.m_lstBaseZeroPos.Add(i);
                }
            }

            // Fewer than two rising crossings means no full cycle; CalAC is skipped and the slot
            // counts as not ready in IsCalACResult and ShowResult.
            if (signalDeal.m_lstBaseZeroPos.Count < 2)
            {
                return false;
            }
            signalDeal.m_nTotalCount = 0;
            signalDeal.m_lstCycleData.Clear();
            // Each segment between consecutive rising crossings is one cycle. m_nTotalCount sums
            // their lengths, which equals the last crossing minus the first. For example,
            // crossings 10, 210, 410 give two cycles and 400 samples.
            for (int n = 0; n < signalDeal.m_lstBaseZeroPos.Count - 1; n++)
            {
                int nNum = signalDeal.m_lstBaseZeroPos[n + 1] - signalDeal.m_lstBaseZeroPos[n];
                float[] cycledata = new float[nNum];
                signalDeal.m_nTotalCount += nNum;
                Array.Copy(data, signalDeal.m_lstBaseZeroPos[n], cycledata, 0, nNum);
                signalDeal.m_lstCycleData.Add(cycledata);
                
            }
            
            //处理获得的交流半个周期的数据，半个交流数据 以电压曲线为准 直接 使用 m_fltDC 数据绝对合理
            float[] fltData = signalDeal.m_lstCycleData[0];
            signalDeal.m_HalfCycleData.Clear();
            // Copies the first cycle up to and including the last sample above DC before a fall
            // below it. For example, with DC 0 and cycle [-0.1, 0.5, 1, 0.4, -0.3, -1], it keeps
            // four samples, ending at 0.4. Without such a fall, every sample but the last is kept.
            for (int i = 0; i < fltData.Length-1; i++)
            {
                signalDeal.m_HalfCycleData.Add(fltData[i]);
                if( fltData[i] > fltDC &&  fltData[i+1] < fltDC)
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// 统计直流
        /// </summary>
        private void CalDirectCurrent(SignalDeal signalDeal)
        {
            // The DC level is the mean of all samples in the peak-to-peak segments: the
            // per-segment m_fltValueSum values added up and divided by the total sample count.
            // Each segment has at least one sample, so the count is never zero here.
            float fltTotalSum = 0;
            int sumCount = 0;
            for (int i = 0; i < signalDeal.m_lstCycleData.Count; i++)
            {
                m_CalStatInfo.CalStat(0, signalDeal.m_lstCycleData[i].Length - 1, signalDeal.m_lstCycleData[i]);
                fltTotalSum += m_CalStatInfo.m_fltValueSum;
                sumCount += signalDeal.m_lstCycleData[i].Length;
            }
            signalDeal.m_fltDC = fltTotalSum / sumCount;
        }
        /// <summary>
        /// 统计交流
        /// </summary>
        private void CalAC(SignalDeal signalDeal)
        {
            // m_CalStatInfo is shared scratch state, so each result field is read right after its
            // CalStat call. The half-cycle voltage is the square root of m_fltValuePPowSum divided
            // by the number of half-cycle samples.
            m_CalStatInfo.CalStat(0, signalDeal.m_HalfCycleData.Count - 1, signalDeal.m_HalfCycleData.ToArray());
            float fltPPowSum = m_CalStatInfo.m_fltValuePPowSum;
            signalDeal.m_fltACVoltage = (float)Math.Sqrt(fltPPowSum/ signalDeal.m_HalfCycleData.Count);
            
            // The stable voltage applies the same formula over all full cycles divided by
            // m_nTotalCount.
            float fltStablePPowSum = 0;
            for (int i = 0; i < signalDeal.m_lstCycleData.Count; i++)
            {
                 m_CalStatInfo.CalStat(0, signalDeal.m_lstCycleData[i].Length - 1, signalDeal.m_lstCycleData[i]);
                 fltStablePPowSum += m_CalStatInfo.m_fltValuePPowSum;

            }
            signalDeal.m_fltStableACVoltage = (float)Math.Sqrt(fltStablePPowSum / signalDeal.m_nTotalCount);
            // Frequency is the cycle count divided by the duration of those cycles in seconds. For
            // example, 3 cycles over 600 samples at 10000 samples per second give 600/10000 = 0.06
            // s and 50.
            signalDeal.m_fltStableFreq = signalDeal.m_lstCycleData.Count / (signalDeal.m_nTotalCount / (float)signalDeal.SourceSignal.GetSampleFreq());
        }

        
        /// <summary>
        /// Runs only when all three AC slots have at least two crossings; otherwise the previous
        /// unbalance and phase values are kept.
        /// </summary>
        private void CalVoltagePhaseMinus()
        {
            if (IsCalACResult())
            {
                SignalDeal signalDeal0 = GetSignalDealByIndex(0);
                SignalDeal signalDeal2 = GetSignalDealByIndex(2);
                SignalDeal signalDeal4 = GetSignalDealByIndex(4);

                float fltACVoltage0 = signalDeal0.m_fltStableACVoltage;
                float fltACVoltage2 = signalDeal2.m_fltStableACVoltage;
                float fltACVoltage4 = signalDeal4.m_fltStableACVoltage;
                // Unbalance is the largest pairwise difference of the three stable voltages. For
                // example, 220, 218 and 223 give differences of 2, 5 and 3, so the result is 5.
                float fltUnStableVoltage = Math.Abs(fltACVoltage0-fltACVoltage2);
                if(fltUnStableVoltage < Math.Abs(fltACVoltage2-fltACVoltage4))
                {
                    fltUnStableVoltage = Math.Abs(fltACVoltage2-fltACVoltage4);
                }
                if(fltUnStableVoltage < Math.Abs(fltACVoltage0-fltACVoltage4))
                {
                    fltUnStableVoltage = Math.Abs(fltACVoltage0-fltACVoltage4);
                }
                this.m_fltUnStableVoltage = fltUnStableVoltage;
                //先求出AB的相位差
                int nTheta1 = signalDeal0.m_lstBaseZeroPos[1] - signalDeal0.m_lstBaseZeroPos[0];
                // The AB phase is B's offset from A's first rising crossing as a fraction of A's
                // first cycle length. When B's first crossing comes before A's, B's second
                // crossing is used so the offset is positive. For example, A at 10 and 210 with B
                // at 80 gives 70/200*360 = 126. With B at 5 and 205 it gives 195/200*360 = 351.
                float fltTheta2 = 0;
                if (signalDeal2.m_lstBaseZeroPos[0] < signalDeal0.m_lstBaseZeroPos[0])
                {
                    fltTheta2 = signalDeal2.m_lstBaseZeroPos[1] - signalDeal0.m_lstBaseZeroPos[0];
                }
                else
                {
                    fltTheta2 = signalDeal2.m_lstBaseZeroPos[0] - signalDeal0.m_lstBaseZeroPos[0];
                
                }
                this.m_fltThetaAB = fltTheta2 / nTheta1 * 360;
                // A single subtraction of 360 brings a value just above one turn back into range.
                if(this.m_fltThetaAB > 360)
                {
                    this.m_fltThetaAB -= 360;
                }

                //先求出BC的相位差
                nTheta1 = signalDeal2.m_lstBaseZeroPos[1] - signalDeal2.m_lstBaseZeroPos[0];
                // BC uses the same scheme with B as the reference and C's crossings, and B's first
                // cycle as the period.
                if (signalDeal4.m_lstBaseZeroPos[0] < signalDeal2.m_lstBaseZeroPos[0])
                {
                    fltTheta2 = signalDeal4.m_lstBaseZeroPos[1] - signalDeal2.m_lstBaseZeroPos[0];
                }
                else
                {
                    fltTheta2 = signalDeal4.m_lstBaseZeroPos[0] - signalDeal2.m_lstBaseZeroPos[0];

                }
                this.m_fltThetaBC = fltTheta2 / nTheta1 * 360;
                if (this.m_fltThetaBC > 360)
                {
                    this.m_fltThetaBC -= 360;
                }
                //先求出CA的相位差
                if (signalDeal0.m_lstBaseZeroPos[0] < signalDeal4.m_lstBaseZeroPos[0])
                {
                    fltTheta2 = signalDeal0.m_lstBaseZeroPos[1] - signalDeal4.m_lstBaseZeroPos[0];
                }
                else
                {
                    fltTheta2 = signalDeal0.m_lstBaseZeroPos[0] - signalDeal4.m_lstBaseZeroPos[0];

                }
                this.m_fltThetaCA = fltTheta2 / nTheta1 * 360;
                if (this.m_fltThetaCA > 360)
                {
                    this.m_fltThetaCA -= 360;
                }
            }
        }

        /// <summary>
        /// Looks a slot up by m_Index, not by array position: index 2 returns slot 1 (phase B AC).
        /// It returns null when no slot has that index.
        /// </summary>
        private SignalDeal GetSignalDealByIndex(int Index)
        {
            for (int i = 0; i < this.m_lstSourceSignalDeal.Length; i++)
            {
                if (this.m_lstSourceSignalDeal[i].m_Index == Index)
                {
                    return this.m_lstSourceSignalDeal[i];
                }
            }

            return null;
        }

        private void ShowResult()
        {
            // Dispatcher.Invoke runs the update on the UI thread and waits for it, so this can be
            // called from the data event handler as well as from control handlers.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    SignalDeal signalDeal = GetSignalDealByIndex(0);
                    // Each phase shows its AC slot's values only when its box is checked and the
                    // slot has at least two crossings; otherwise its four boxes are cleared.
                    if (signalDeal != null && this.cbPhaseA.IsChecked == true && signalDeal.m_lstBaseZeroPos.Count >= 2)
                    {
                        this.tbVoltageA.Text = GetData(signalDeal.m_fltACVoltage);
                        this.tbStableVoltageA.Text = GetData(signalDeal.m_fltStableACVoltage);
                        this.tbDCA.Text = GetData(signalDeal.m_fltDC);
                        this.tbStableFreqA.Text = GetData(signalDeal.m_fltStableFreq);
                    }
                    else
                    {
                        this.tbVoltageA.Text = "";
                        this.tbStableVoltageA.Text = "";
                        this.tbDCA.Text = "";
                        this.tbStableFreqA.Text = "";
                    }
                    signalDeal = GetSignalDealByIndex(2);
                    if (signalDeal != null && this.cbPhaseB.IsChecked == true && signalDeal.m_lstBaseZeroPos.Count >= 2)
                    {
                        this.tbVoltageB.Text = GetData(signalDeal.m_fltACVoltage);
                        this.tbStableVoltageB.Text = GetData(signalDeal.m_fltStableACVoltage);
                        this.tbDCB.Text = GetData(signalDeal.m_fltDC);
                        this.tbStableFreqB.Text = GetData(signalDeal.m_fltStableFreq);
                    }
                    else
                    {
                        this.tbVoltageB.Text = "";
                        this.tbStableVoltageB.Text = "";
                        this.tbDCB.Text = "";
                        this.tbStableFreqB.Text = "";
                    }
                    signalDeal = GetSignalDealByIndex(4);
                    if (signalDeal != null && this.cbPhaseC.IsChecked == true && signalDeal.m_lstBaseZeroPos.Count >= 2)
                    {
                        this.tbVoltageC.Text = GetData(signalDeal.m_fltACVoltage);
                        this.tbStableVoltageC.Text = GetData(signalDeal.m_fltStableACVoltage);
                        this.tbDCC.Text = GetData(signalDeal.m_fltDC);
                        this.tbStableFreqC.Text = GetData(signalDeal.m_fltStableFreq);
                    }
                    else
                    {
                        this.tbVoltageC.Text = "";
                        this.tbStableVoltageC.Text = "";
                        this.tbDCC.Text = "";
                        this.tbStableFreqC.Text = "";
                    }

                    // Unbalance depends only on all three AC slots being ready, not on the phase
                    // checkboxes.
                    bool isCalAC = this.IsCalACResult();
                    if (isCalAC)
                    {
                        this.tbUnBalance.Text = GetData(m_fltUnStableVoltage);
                    }
                    else
                    {
                        this.tbUnBalance.Text = "";
                    }
                    // Each phase difference needs both phases checked and all three AC slots
                    // ready; otherwise its box is cleared.
                    if (this.cbPhaseA.IsChecked == true && this.cbPhaseB.IsChecked == true)
                    {
                        if (isCalAC)
                        {
                            this.tbPhaseDifferAB.Text = GetData(this.m_fltThetaAB);
                        }
                        else
                        {
                            this.tbPhaseDifferAB.Text = "";
                        }
                    }
                    else
                    {
                        this.tbPhaseDifferAB.Text = "";
                    }
                    if (this.cbPhaseB.IsChecked == true && this.cbPhaseC.IsChecked == true)
                    {
                        if (isCalAC)
                        {
                            this.tbPhaseDifferBC.Text = GetData(this.m_fltThetaBC);
                        }
                        else
                        {
                            this.tbPhaseDifferBC.Text = "";
                        }
                    }
                    else
                    {
                        this.tbPhaseDifferBC.Text = "";
                    }
                    if (this.cbPhaseA.IsChecked == true && this.cbPhaseC.IsChecked == true)
                    {
                        if (isCalAC)
                        {
                            this.tbPhaseDifferCA.Text = GetData(this.m_fltThetaCA);
                        }
                        else
                        {
                            this.tbPhaseDifferCA.Text = "";
                        }
                    }
                    else
                    {
                        this.tbPhaseDifferCA.Text = "";
                    }
                }));
        }

        /// <summary>
        /// Rounds to three decimals before formatting with the current culture. For example,
        /// 219.87654 becomes 219.877.
        /// </summary>
        private string GetData(float data)
        {
            return Math.Round(data,3).ToString();
        }
        #endregion
    }
}
