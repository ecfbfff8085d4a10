/*
 * Hosts a static-status view that pairs a table of channel values with a waveform chart, working
 * either in live measurement mode or in analysis mode over a recorded file, as chosen in SetParam.
 * Selected signals and checked MTS status items are wrapped in channel objects (m_BaseChannels,
 * m_MTSChannels) whose m_Index points into each sample's data arrays. The refresh methods read
 * samples from the AnalysisMTS buffer or file and push them into these channels, and the table
 * then draws them. In measurement mode m_lastPos records how far the buffer has been read, while
 * analysis mode reads one page at a time through m_PageSelectView. For strain-rosette (YBH)
 * display, source signal data is passed through DHAlgorithm objects to get the derived values, and
 * SetParam and RefreshUI must run before the methods that use the parameter object, controller and
 * m_Table they set up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using WinFormsTable = System.Windows.Forms;
using System.Xml;
using Common;
using Display;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for MainPanel.xaml
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Receives the mouse and key events forwarded from the table. It must be assigned before
        /// the table raises any of them, since the forwarding handlers call it without a null
        /// check.
        /// </summary>
        public StaticStatusControl StaticStatusControl { get; set; }
        #region XML节点
        /// <summary>
        /// Root element name of the layout file written by SaveLayOut and checked by LoadLayOut;
        /// the constants below name the child elements of the selected signal list.
        /// </summary>
        const string XML_ROOT = "StaticStatusChat";
        const string SignalInfos = "SignalInfos";
        const string SignalInfo = "SignalInfo";
        const string SignalType = "SignalType";
        const string SignalSerialNum = "SignalSerialNum";
        #endregion

        #region 成员变量
        /// <summary>
        /// 界面参数
        /// </summary>
        StaticStatusParam m_StaticStatusParam;

        /// <summary>
        /// 主站
        /// </summary>
        List<BaseChannel> m_MTSChannels;

        /// <summary>
        /// 信号
        /// </summary>
        List<BaseChannel> m_BaseChannels;

        /// <summary>
        /// 上层控制器
        /// </summary>
        IMainController m_MainController;

        /// <summary>
        /// 当前表格界面
        /// </summary>
        BaseTable m_Table;

        /// <summary>
        /// 是否是分析模块下的界面
        /// </summary>
        bool m_IsAnalysis;

        /// <summary>
        /// 查询信号接口
        /// </summary>
        Algorithm.ILookupSignal m_ILookupSignal;

        /// <summary>
        /// 波形图
        /// </summary>
        PreviewControl.CommonPreview m_Chart;

        /// <summary>
        /// 已选择的信号
        /// </summary>
        List<Algorithm.Signal> m_lstSelectSignal;

        /// <summary>
        /// 上一次选择的信号
        /// </summary>
        List<Algorithm.Signal> m_lstLastSelectSignal;

        /// <summary>
        /// 已选择的应变换算法
        /// </summary>
        List<Algorithm.DHAlgorithm> m_lstYBHAlgorithm;

        /// <summary>
        /// 定时器
        /// </summary>
        SignalEventTime m_Timer;

        /// <summary>
        /// 当前需要显示的通道
        /// </summary>
        List<BaseChannel> m_lstShowChannel;

        /// <summary>
        /// 计量时最近读取通道数据位置
        /// </summary>
        Int64 m_lastPos;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainPanel()
        {
            // InitializeComponent must run first because InitChart adds the chart to m_Panel, a
            // control created from the XAML.
            InitializeComponent();
            InitChart();
            m_BaseChannels = new List<BaseChannel>();
            m_MTSChannels = new List<BaseChannel>();
            m_lstShowChannel = new List<BaseChannel>();
            m_lstSelectSignal = new List<Algorithm.Signal>();
            m_lstLastSelectSignal = new List<Algorithm.Signal>();
            m_lstYBHAlgorithm = new List<Algorithm.DHAlgorithm>();
            // The timer is given this panel instance; the panel flags it later with
            // SetIsDeal(true) after channel or data changes.
            m_Timer = new SignalEventTime(this);
        }
        #endregion
        /// <summary>
        /// Creates the preview chart, makes it fill m_Panel and sends it setup commands whose enum
        /// arguments select a single cursor and an absolute-time X calibration, plus one boolean
        /// setting.
        /// </summary>
        private void InitChart()
        {
            m_Chart = new PreviewControl.CommonPreview();
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart.InitChat(null);
            ExtFun.SendCmd(m_Chart.GetChat(), 109, Display.CURSOR_TYPE.CURSOR_TYPE_SINGLE,null);
            ExtFun.SendCmd(m_Chart.GetChat(), 178, false,null);
            ExtFun.SendCmd(m_Chart.GetChat(), 105, Display.CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE, null);
            m_Panel.Controls.Add(m_Chart);
        }
        #region 公共函数
        /// <summary>
        /// 设置运行参数
        /// </summary>
        /// <param name="loadParam">数据加载参数</param>
        /// <param name="isAnalysis">是否是分析模块界面</param>
        public void SetParam(Algorithm.ILookupSignal ilookUpSignal, IMainController iMainController, StaticStatusParam loadParam, bool isAnalysis)
        {
            // Stores the collaborators, then rebuilds m_lstYBHAlgorithm from every analysis group
            // named "YBH". In analysis mode the algorithms come from the active run's analysis
            // manager, otherwise from the online analysis manager; if analysis mode has no active
            // run the list stays empty.
            m_ILookupSignal = ilookUpSignal;
            m_MainController = iMainController;
            m_StaticStatusParam = loadParam;
            m_IsAnalysis = isAnalysis;

            // Unsubscribing before AddEvent keeps the page handler attached only once, even when
            // SetParam is called repeatedly.
            RemoveEvent();

            Algorithm.IAnalysisManage pIAnalysisManage = null;
            if (m_IsAnalysis)
            {
                Algorithm.IRun pIRun = m_MainController.GetIProject().GetActiveIRun();
                if (pIRun != null)
                    pIAnalysisManage = pIRun.GetAnalysisManage();
            }
            else
            {
                pIAnalysisManage = m_MainController.GetOnlineAnalysisTime().m_AnalysisManage;
            }
            // Cleared before the scan so algorithms from an earlier call do not remain;
            // ResetSignalBaseChannel can later add more algorithms taken from strain-rosette
            // signals.
            m_lstYBHAlgorithm.Clear();
            if (pIAnalysisManage != null)
            {
                List<Algorithm.AnalysisInfo> lstAnalysisInfo = pIAnalysisManage.GetAnalysisInfo();
                //将计算应变的遍历出来
                for (int i = 0; i < lstAnalysisInfo.Count; i++)
                {
                    // An analysis object is fetched for each method type listed by
                    // GetAnalysisInfo; only groups named exactly "YBH" contribute algorithms, and
                    // all other groups are skipped.
                    Algorithm.Analysis pAnalysis = pIAnalysisManage.GetAnalysisByCreate(lstAnalysisInfo[i].MethodType);
                    for (int j = 0; j < pAnalysis.Groups.Count; j++)
                    {
                        string strGroupName = pAnalysis.Groups[j].GroupName;
                        if (pAnalysis.Groups[j].GroupName != "YBH")
                            continue;

                        foreach (Algorithm.DHAlgorithm algorithm in pAnalysis.Groups[j].Algorithms)
                        {
                            m_lstYBHAlgorithm.Add(algorithm);
                        }
                    }
                }
            }
           AddEvent();
        }
        private void AddEvent()
        {
            this.m_PageSelectView.PageIndexChanged += m_PageSelectView_PageIndexChanged;
        }
        private void RemoveEvent()
        {
            this.m_PageSelectView.PageIndexChanged -= m_PageSelectView_PageIndexChanged;
        }
        void chn_SignalInfoChanged()
        {
            // Raised by a base channel when its signal information changes; it only flags the
            // timer. It is subscribed in ResetSignalBaseChannel and removed in the dispose
            // methods.
            m_Timer.SetIsDeal(true);
        }

        /// <summary>
        /// 保存上一次的选择信号
        /// </summary>
        public void SetLastSelectSignal()
        {
            // Copies the items rather than the list reference, so later edits to m_lstSelectSignal
            // leave this snapshot unchanged.
            m_lstLastSelectSignal.Clear();
            m_lstSelectSignal.ForEach((F) => { m_lstLastSelectSignal.Add(F); });
        }
        /// <summary>
        /// 获取已选中的应变片
        /// </summary>
        /// <returns></returns>
        public List<Algorithm.Signal> GetSelectSignal()
        {
            // Returns the live list, so a caller that modifies it changes the panel's selection
            // directly.
            return m_lstSelectSignal;
        }
        /// <summary>
        /// 获取刷新应变片前已选择的应变片
        /// </summary>
        /// <returns></returns>
        public List<Algorithm.Signal> GetLastSelectSignal()
        {
            return m_lstLastSelectSignal;
        }
        /// <summary>
        /// RefreshMTSChannel
        /// </summary>
        public void ResetMTSChannel()
        {
            // Rebuilds the MTS channels from the checked status items that have a SIGID. Item 0 of
            // WpfMTSStatusItems is skipped, and each channel's m_Index is its item position minus
            // one: item 3 becomes index 2, the slot it reads in each sample's m_MTSStatus array.
            DisposeMTSChannels();
            for (int i = 1; i < m_StaticStatusParam.WpfMTSStatusItems.Count; i++)
            {
                WpfMTSStatus wpfMTSStatus = m_StaticStatusParam.WpfMTSStatusItems[i];
                if (string.IsNullOrEmpty(wpfMTSStatus.SIGID) ||
                    !wpfMTSStatus.IsChecked)
                    continue;

                // Each MTS channel gets a new signal whose only identity is the SIGID, set as its
                // serial number.
                Algorithm.Signal signal = new Algorithm.Signal();
                signal.SetSerialNumber(wpfMTSStatus.SIGID);
                BaseChannel chn = new MTSChannel(signal, true, wpfMTSStatus, m_IsAnalysis);
                chn.m_Index = i - 1;
                chn.SetMaxBuffCount(m_StaticStatusParam.m_MaxBuffCount);
                m_MTSChannels.Add(chn); 
            }
            // The new channels are filled at once with the current real-time value and the sampled
            // status history; RefreshType.MTSChannel limits both refreshes to MTS channels.
            RefreshRealSampleData(RefreshType.MTSChannel);
            SetSampleStatusData(RefreshType.MTSChannel);
            m_Timer.SetIsDeal(true);
        }
        /// <summary>
        /// 当信号刷新是调用此函数更新选择的信号
        /// </summary>
        public void ResetSignalBaseChannel()
        {
            // Rebuilds one channel per selected signal. Strain-rosette signals become YBHChannel
            // objects and all other signals become plain BaseChannel objects.
            DisposeBaseChannels();
            for (int i = 0; i < m_lstSelectSignal.Count; i++)
            {
                Algorithm.Signal signal = m_lstSelectSignal[i];
                BaseChannel chn;

                if (signal.GetSignalType() != Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER)
                {
                    chn = new BaseChannel(signal, false, m_IsAnalysis);
                }
                else
                {
                    object objOut;
                    // A strain-rosette signal carries its algorithm under the "YBHAnalysis"
                    // parameter. The algorithm is added to m_lstYBHAlgorithm once (the Contains
                    // check prevents duplicates) so that RefreshSampleStatusData can compute its
                    // values.
                    signal.GetParamValue("YBHAnalysis", null, out objOut);
                    Algorithm.DHAlgorithm ybhAlgorithm = (Algorithm.DHAlgorithm)objOut;
                    if (ybhAlgorithm != null)
                    {
                        if (!m_lstYBHAlgorithm.Contains(ybhAlgorithm))
                            m_lstYBHAlgorithm.Add(ybhAlgorithm);
                    }

                    chn = new YBHChannel(signal, false, m_IsAnalysis);
                }
                // Subscribed here and removed in DisposeBaseChannels, which runs at the start of
                // every rebuild, so each base channel has exactly one subscription.
                chn.SignalInfoChanged += chn_SignalInfoChanged;
                chn.SetMaxBuffCount(m_StaticStatusParam.m_MaxBuffCount);
                m_BaseChannels.Add(chn);
            }
            
            // Channel data is refilled only when every channel's index was found, or in YBH mode,
            // where the values come from the algorithms rather than from m_Index.
            bool isChanged = RefreshBaseChannelIdx();
            //当信道改变了，同时需要刷新
            if (isChanged || m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YBH)
            {
                RefreshRealSampleData(RefreshType.TimeChannel);
                SetSampleStatusData(RefreshType.TimeChannel);
            }

            m_Timer.SetIsDeal(true);
        }

        /// <summary>
        /// In analysis mode the sampled history is always reloaded and, when a base sample is set,
        /// re-based through ChangeBaseValue. In measurement mode the whole buffer is reread
        /// (NeedAll true) only when the trigger condition's collect mode is non-zero; with mode 0
        /// nothing is loaded.
        /// </summary>
        public void SetSampleStatusData(RefreshType type)
        {
            if (m_IsAnalysis)
            {
                RefreshSampleStatusData(type);
                if (m_StaticStatusParam.m_IsSetBaseValue
                    && m_StaticStatusParam.m_BaseValueIndex != -1)
                {
                    ChangeBaseValue();
                }
            }
            else
            {
                if (m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode != 0)
                {
                    RefreshSampleStatusData(type, true);
                }
            }
        }

        /// <summary>
        /// 重新赋值Index
        /// </summary>
        /// <returns></returns>
        public bool RefreshBaseChannelIdx()
        {
            // Looks up each channel's source signal in AnalysisMTS to find its slot in the sample
            // data arrays. It returns false at the first signal that is not found, which leaves
            // that channel and all later ones with their earlier indexes; an empty channel list
            // returns true.
            foreach (BaseChannel chn in m_BaseChannels)
            {
                int _Index;
                if (m_StaticStatusParam.AnalysisMTS.FindSignalDataIndex(chn.GetSourceSignal(), out _Index))
                {
                    chn.m_Index = _Index;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 添加右侧选中的信号
        /// </summary>
        /// <param name="lstAddSignal"></param>
        /// <returns></returns>
        public void AddSignal(List<Algorithm.Signal> lstAddSignal)
        {
            // Signals that are already selected are skipped, so adding the same signal twice has
            // no effect.
            foreach (Algorithm.Signal item in lstAddSignal)
            {
                if (!m_lstSelectSignal.Contains(item))
                {
                    m_lstSelectSignal.Add(item);
                }
            }
            //如果是拼接数据不能按mtsCH排序
            if (m_StaticStatusParam.m_DisplayDataType != DisplayDataType.YBH)
            {
                m_lstSelectSignal.Sort(Algorithm.Signal.SortSignal);
            }

            ResetSignalBaseChannel();
        }
        /// <summary>
        /// 删除右侧选中的信号
        /// </summary>
        /// <param name="lstDelSignal"></param>
        /// <returns></returns>
        public void RemoveSignal(List<Algorithm.Signal> lstDelSignal)
        {
            // Matching signals are collected first and then removed one by one, and signals that
            // were not selected are ignored. The channels are then rebuilt from the remaining
            // selection.
            List<Algorithm.Signal> lstTemp = new List<Algorithm.Signal>();
            foreach (var item in lstDelSignal)
            {
                if (m_lstSelectSignal.Contains(item))
                {
                    lstTemp.Add(item);
                }
            }
            while (lstTemp.Count > 0)
            {
                m_lstSelectSignal.Remove(lstTemp[0]);
                lstTemp.RemoveAt(0);
            }

            //如果是拼接数据不能按mtsCH排序
            if (m_StaticStatusParam.m_DisplayDataType != DisplayDataType.YBH)
            {
                m_lstSelectSignal.Sort(Algorithm.Signal.SortSignal);
            }
            ResetSignalBaseChannel();
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshUI(bool bNeedClearChannel = true)
        {
            // Shows a tip while the table is rebuilt for the current mode, then updates the chart
            // line and flags the timer. Any exception is swallowed, but HideTip runs in the
            // finally block so the tip is never left on screen.
            try
            {

                m_MainController.ShowTip(MultiLanguage.GetText(50878), false);
                if (m_IsAnalysis)
                {
                    RefreshAnalysisUI(bNeedClearChannel);
                }
                else
                {
                    // Measurement mode has no paging, and its incremental read position and stored
                    // sample values are reset before the new table is built.
                    m_PageSelectView.Visibility = Visibility.Collapsed;
                    ResetMeasureLastPos();
                    RefreshMeasureUI(bNeedClearChannel);
                }
                ChangeSelectLine();
                m_Timer.SetIsDeal(true);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                m_MainController.HideTip();
            }
        }
        /// <summary>
        /// Replaces the current table with one that matches the display type: TimeTableControl for
        /// RealData, YLTable for YLData and YBHTable for YBH. For any other type the old table has
        /// already been disposed and m_Table stays null. Both modes use this method.
        /// </summary>
        private void RefreshMeasureUI(bool bNeedClearChannel = true)
        {

            DisposeCurrentTable();

            DisplayDataType type = m_StaticStatusParam.m_DisplayDataType;
            BaseTable table = null;
            if (type == DisplayDataType.RealData)
            {
                table = new TimeTableControl();
            }
            else if (type == DisplayDataType.YLData)
            {
                table = new YLTable();
            }
            else if (type == DisplayDataType.YBH)
            {
                table = new YBHTable();
            }

            if (table == null) return;

            // The table receives the shared parameter object, the mode and the page view before
            // its input events are wired.
            table.SetParam(m_StaticStatusParam, m_IsAnalysis, m_PageSelectView);

            table.MsGridMouseMoveEvent += iTable_MouseMoveEvent;
            table.MsGridMouseDownEvent += iTable_MouseDownEvent;
            table.MsGridMouseUpEvent += iTable_MouseUpEvent;
            table.MsGridKeyDownEvent += iTable_KeyDownEvent;
            m_Table = table;

            // Channels are disposed only when requested; with bNeedClearChannel false the existing
            // channels survive the table change.
            if (bNeedClearChannel)
            {
                DisposeChannels();
            }

            // Selecting another line in the table calls ChangeSelectLine to update the chart;
            // DisposeCurrentTable removes this handler again.
            table.SelecLineChanged += ChangeSelectLine;
            m_ScrollViewer.Content = table;
        }

        /// <summary>
        /// This handler and the next three pass grid input from the table to StaticStatusControl
        /// unchanged.
        /// </summary>
        void iTable_MouseDownEvent(System.Windows.Forms.MouseEventArgs obj)
        {
            StaticStatusControl.FireMouseDownEvent(obj);
        }

        void iTable_MouseMoveEvent(System.Windows.Forms.MouseEventArgs obj)
        {
            StaticStatusControl.FireMouseMoveEvent(obj);
        }

        void iTable_MouseUpEvent(System.Windows.Forms.MouseEventArgs obj)
        {
            StaticStatusControl.FireMouseUpEvent(obj);
        }
        void iTable_KeyDownEvent(System.Windows.Forms.KeyEventArgs obj)
        {
            StaticStatusControl.FireKeyDownEvent(obj);
        }

        /// <summary>
        /// Recomputes the shown file positions from the file's sample count when channels are being
        /// cleared or no positions exist yet. It then rebuilds the table, clears channel data and
        /// sizes the page view to the number of shown samples.
        /// </summary>
        private void RefreshAnalysisUI(bool bNeedClearChannel = true)
        {
            if (bNeedClearChannel || m_StaticStatusParam.m_lstShowPos.Count == 0)
            {
                Int64 pos;
                Int32 count;
                m_StaticStatusParam.AnalysisMTS.GetFileInfo(out pos, out count);
                m_StaticStatusParam.ResetShowPos(count);
            }

            this.RefreshMeasureUI(bNeedClearChannel);
            this.ClearData();
            this.InitPageInfo(m_StaticStatusParam.GetTotalShowCount());
        }

        /// <summary>
        /// Only analysis mode uses paging. Each page holds m_MaxBuffCount samples, and the total
        /// count decides how many pages the view offers.
        /// </summary>
        public void InitPageInfo(int count)
        {
            if (!m_IsAnalysis)
                return;

            m_PageSelectView.Visibility = Visibility.Visible;
            m_PageSelectView.SetMaxColumnCount(m_StaticStatusParam.m_MaxBuffCount);
            m_PageSelectView.SetTotalCount(count, true);
        }

        /// <summary>
        /// The pageIndex argument is not used, because GetAnalysisAllSampleData reads the current
        /// page from m_PageSelectView. Nothing is loaded while there are no base channels.
        /// </summary>
        public void m_PageSelectView_PageIndexChanged(int pageIndex)
        {
            if (m_BaseChannels.Count == 0)
                return;
            ClearData();
            RefreshSampleStatusData(RefreshType.All);
            if (m_StaticStatusParam.m_IsSetBaseValue
                && m_StaticStatusParam.m_BaseValueIndex != -1)
            {
                ChangeBaseValue();
            }
            m_Table.DrawSampleStatusColumn();
        }
        /// <summary>
        /// Updates the real-time value row and, when sampling is active or in analysis mode, the
        /// sampled status columns. Each part is redrawn only when its read reported valid data, and
        /// all drawing happens between FixedDraw and UnFixedDraw.
        /// </summary>
        public void RefreshTableValue()
        {
            m_Table.FixedDraw();
            bool bvalidate = RefreshRealSampleData(RefreshType.All);
            if (bvalidate)
            {
                m_Table.RefreshRealValue();
            }

            if (m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode != 0 || m_IsAnalysis)
            {
                bvalidate = RefreshSampleStatusData(RefreshType.All);
                if (bvalidate)
                {
                    m_Table.DrawSampleStatusColumn();
                }
            }
            m_Table.UnFixedDraw();
        }

        /// <summary>
        /// Appends one sampled status to every MTS channel. The sample is ignored when its status
        /// array is null or its length differs from the configured MTS selection, since the m_Index
        /// values assume that layout.
        /// </summary>
        private void AddMTSStatus(string[] _MTSStatus, Algorithm.CMTSSampleStatus m_SampleStatus)
        {
            List<Algorithm.MTSChn> lstMTSChn = m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_SelMTSID;
            if (_MTSStatus == null || lstMTSChn.Count != _MTSStatus.Length)
            {
                return;
            }

            for (int i = 0; i < m_MTSChannels.Count; i++)
            {

                m_MTSChannels[i].AddMTSValue(m_SampleStatus, _MTSStatus[m_MTSChannels[i].m_Index]);
            }
        }
        /// <summary>
        /// Channels without a data index (-1) are skipped. RealData reads one float per channel at
        /// m_Index, while YLData stores two floats per channel, so channel index 3 reads elements 6
        /// and 7.
        /// </summary>
        private void AddTimeStatus(float[] m_DHData, Algorithm.CMTSSampleStatus m_SampleStatus, int Pos)
        {
            for (int i = 0; i < m_BaseChannels.Count; i++)
            {
                int _index = m_BaseChannels[i].m_Index;
                if (_index == -1)
                    continue;

                if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.RealData)
                {
                    m_BaseChannels[i].AddSignalValue(m_SampleStatus, m_DHData[_index], Pos);
                }
                else if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData)
                {
                    m_BaseChannels[i].AddStrainSignalValue(m_SampleStatus, m_DHData[_index * 2], m_DHData[_index * 2 + 1], Pos);
                }
            }
        }
        /// <summary>
        /// Reads the sampled data for the current mode and appends it to the channels, returning
        /// false when nothing was read. For non-YBH types each sample is split into MTS status and
        /// channel values, filtered by Type. For YBH the values come from the algorithms, and
        /// MTS-only refreshes or an empty algorithm list return true without adding anything.
        /// </summary>
        public bool RefreshSampleStatusData(RefreshType Type, bool NeedAll = false)
        {
            List<int> lstPos;

            //取样数据
            List<Algorithm.OneSampleData> lstData = GetAllSampleData(out lstPos, NeedAll);

            if (lstData == null || lstData.Count == 0)
            {
                return false;
            }

            //如果选中了某个信号 则需要加载数据
            if (m_Table.SelectChannel != null)
            {
                // The selected channel's chart data is reloaded only when the line is shown and
                // the channel is not an MTS channel.
                if (m_StaticStatusParam.m_IsShowLine)
                {
                    if (!m_Table.SelectChannel.m_IsMTS)
                    {
                        RefreshSelectSignalValue(m_Table.SelectChannel);
                    }
                }
            }

            // pos steps through lstPos in step with lstData, giving each sample's buffer or file
            // position.
            int pos = 0;
            if (m_StaticStatusParam.m_DisplayDataType != DisplayDataType.YBH)
            {               
                foreach (var item in lstData)
                {
                    Algorithm.CMTSSampleStatus m_SampleStatus = item.m_SampleStatus;
                    string[] _MTSStatus = item.m_MTSStatus;
                    float[] m_DHData = item.m_DHData;

                    //方便比较，将采样后的状态拷贝到界面内
                    if (Type != RefreshType.TimeChannel && m_MTSChannels.Count > 0)
                    {
                        AddMTSStatus(_MTSStatus, m_SampleStatus);
                    }
                    if (Type != RefreshType.MTSChannel && m_BaseChannels.Count > 0)
                    {
                        AddTimeStatus(m_DHData, m_SampleStatus, lstPos[pos]);
                    }

                    pos++;
                }
            }
            else
            {
                if (m_lstYBHAlgorithm.Count == 0 || Type == RefreshType.MTSChannel)
                {
                    return true;
                }
                // m_lstSelYBHAlgorithm is rebuilt so that it holds only the algorithms that
                // produced a value for at least one displayed YBH channel.
                m_StaticStatusParam.m_lstSelYBHAlgorithm.Clear();
                foreach (var ybhAlgorithm in m_lstYBHAlgorithm)
                {
                    // GetYBHData returns one array per destination signal with one value per
                    // sample, so arrValue[k] belongs to lstData[k] and to position lstPos[k].
                    Dictionary<Algorithm.Signal, float[]> dicIdxYBHValue = GetYBHData(ybhAlgorithm, lstData);
                    if (dicIdxYBHValue == null) continue;
                    for (int i = 0; i < m_BaseChannels.Count; i++)
                    {
                        YBHChannel ybhChn = m_BaseChannels[i] as YBHChannel;
                        if (ybhChn == null) continue;

                        float[] arrValue;
                        bool bGetValue = dicIdxYBHValue.TryGetValue(ybhChn.GetSourceSignal(), out arrValue);
                        if (!bGetValue) continue;
                        if (!m_StaticStatusParam.m_lstSelYBHAlgorithm.Contains(ybhAlgorithm))
                        {
                            m_StaticStatusParam.m_lstSelYBHAlgorithm.Add(ybhAlgorithm);
                        }
                        for (int k = 0; k < lstData.Count; k++)
                        {
                            Algorithm.CMTSSampleStatus m_SampleStatus = lstData[k].m_SampleStatus;
                            ybhChn.AddSignalValue(m_SampleStatus, arrValue[k], lstPos[k]);
                        }
                    }
                }
            }

            lstData = null;
            lstPos = null;
            return true;
        }

        /// <summary>
        /// 刷新实时数据
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public bool RefreshRealSampleData(RefreshType Type)
        {
            // Fetches the latest real-time sample, which exists only in measurement mode, and
            // writes it into each channel's current value. Returns false when there is no sample
            // or its channel data is empty, and true otherwise, including in YBH mode with no
            // algorithms.
            Algorithm.OneSampleData oneData;
            bool bFlg = GetRealSampleData(out oneData);

            if (!bFlg)
                return bFlg;

            Algorithm.CMTSSampleStatus m_SampleStatus = oneData.m_SampleStatus;
            string[] _MTSStatus = oneData.m_MTSStatus;
            float[] m_DHData = oneData.m_DHData;
            if (m_DHData == null || m_DHData.Length == 0)
                return false;

            if (Type != RefreshType.TimeChannel)
            {
                // Real MTS values are written only when the status count equals the configured MTS
                // channel count.
                if (_MTSStatus != null && _MTSStatus.Length == m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_SelMTSID.Count)
                {
                    for (int i = 0; i < m_MTSChannels.Count; i++)
                    {
                        // Skips any channel whose index falls outside the received status array.
                        if (m_MTSChannels[i].m_Index < _MTSStatus.Length)
                            m_MTSChannels[i].RealValue.Value = _MTSStatus[m_MTSChannels[i].m_Index];
                    }
                }
            }
            
            if (Type != RefreshType.MTSChannel)
            {
                if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.RealData)
                {
                    for (int i = 0; i < m_BaseChannels.Count; i++)
                    {
                        if (m_BaseChannels[i].m_Index == -1)
                            continue;
                        m_BaseChannels[i].SetRealValue(m_DHData[m_BaseChannels[i].m_Index]);
                    }
                }
                else if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData)
                {
                    for (int i = 0; i < m_BaseChannels.Count; i++)
                    {
                        if (m_BaseChannels[i].m_Index == -1)
                            continue;
                        // YLData holds two values per channel, read as a pair from m_Index * 2 and
                        // m_Index * 2 + 1.
                        m_BaseChannels[i].SetRealValue(m_DHData[m_BaseChannels[i].m_Index * 2], m_DHData[m_BaseChannels[i].m_Index * 2 + 1]);
                    }
                }
                else if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YBH)
                {
                    if (m_lstYBHAlgorithm.Count == 0)
                        return true;

                    // The single sample is wrapped in a list so it can go through the same
                    // GetYBHData path as the history; element 0 of each result array is that
                    // sample's value.
                    List<Algorithm.OneSampleData> lstOneSampleData = new List<Algorithm.OneSampleData>() { oneData };
                    foreach (var ybhAlgorithm in m_lstYBHAlgorithm)
                    {
                        Dictionary<Algorithm.Signal, float[]> dicYBHIndexValue = GetYBHData(ybhAlgorithm, lstOneSampleData);
                        if (dicYBHIndexValue == null) continue;

                        foreach (var chn in m_BaseChannels)
                        {
                            YBHChannel ybhChn = chn as YBHChannel;
                            if (ybhChn == null) continue;

                            float[] arrValue;
                            bool bGetValue = dicYBHIndexValue.TryGetValue(ybhChn.GetSourceSignal(), out arrValue);
                            if (!bGetValue) continue;

                            Algorithm.CMTSSampleStatus sampleStatus = oneData.m_SampleStatus;
                            ybhChn.RealValue.Value = arrValue[0].ToString();
                        }
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Analysis mode reads the current page from the file. Measurement mode reads the buffer:
        /// without NeedAll it continues from m_lastPos, so bufferStart 100, bufferCount 50 and
        /// m_lastPos 120 read 30 samples from 120, while m_lastPos at or below 100 reads all 50
        /// from 100. It returns null once m_lastPos reaches bufferStart + bufferCount.
        /// </summary>
        private List<Algorithm.OneSampleData> GetAllSampleData(out List<int> lstPos, bool NeedAll = false)
        {
            lstPos = new List<int>();

            Int64 bufferStart;
            int bufferCount;
            List<Algorithm.OneSampleData> lstData;
            if (m_IsAnalysis)
            {
                GetAnalysisAllSampleData(out lstData, out lstPos, NeedAll);
            }
            else
            {
                m_StaticStatusParam.AnalysisMTS.GetBufferInfo(out bufferStart, out bufferCount);
                if (!NeedAll)
                {
                    if (m_lastPos >= bufferStart + bufferCount)
                        return null;

                    Int64 startPos = m_lastPos > bufferStart ? m_lastPos : bufferStart;
                    int count = m_lastPos > bufferStart ? (int)(bufferStart + bufferCount - m_lastPos) : bufferCount;
                    Int64 lastPos = m_StaticStatusParam.AnalysisMTS.ReadDataFromBuffer(m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData, startPos, count, out lstData);
                    for (int i = 0; i < lstData.Count; i++)
                    {
                        lstPos.Add((int)(startPos + i));
                    }
                    // The position returned by ReadDataFromBuffer becomes the start of the next
                    // incremental read; ResetMeasureLastPos sets it back to 0.
                    m_lastPos = lastPos;
                }
                else
                {
                    // NeedAll rereads the whole buffer but still moves m_lastPos, so a following
                    // incremental read starts after it.
                    Int64 lastPos = m_StaticStatusParam.AnalysisMTS.ReadDataFromBuffer(m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData, bufferStart, bufferCount, out lstData);
                    for (int i = 0; i < lstData.Count; i++)
                    {
                        lstPos.Add((int)(bufferStart + i));
                    }
                    m_lastPos = lastPos;
                }
            }
            return lstData;
        }
        /// <summary>
        /// Reads the single sample at pos, from the file in analysis mode or from the buffer
        /// otherwise. When the read returns no data the result is a new empty OneSampleData rather
        /// than null, so callers must check its m_DHData.
        /// </summary>
        private Algorithm.OneSampleData GetBaseOneSampleData(int pos)
        {
            Algorithm.OneSampleData oneData = new Algorithm.OneSampleData();
            List<Algorithm.OneSampleData> lstData;
            if (m_IsAnalysis)
            {
                long ret = m_StaticStatusParam.AnalysisMTS.ReadDataFromFile(m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData, pos, 1, 
                    out lstData);
                if (ret > 0)
                {
                    oneData = lstData[0];
                }
            }
            else
            {
                long ret = m_StaticStatusParam.AnalysisMTS.ReadDataFromBuffer(m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData, pos, 1, 
                    out lstData);
                if (ret > 0)
                {
                    oneData = lstData[0];
                }
            }
            return oneData;
        }
        /// <summary>
        /// Analysis多页读取
        /// </summary>
        private void GetAnalysisAllSampleData(out List<Algorithm.OneSampleData> lstData, out List<int> lstPos, bool NeedAll)
        {
            lstData = new List<Algorithm.OneSampleData>();
            lstPos = new List<int>();
            int curpage = m_PageSelectView.GetCurrentPage();
            int pageIdx = m_StaticStatusParam.m_MaxBuffCount;

            List<int> lstRealIdx = new List<int>();
            if (NeedAll)
            {
                m_StaticStatusParam.m_lstShowPos.ForEach(F => lstRealIdx.Add(F.Pos));
            }
            else
            {
                m_StaticStatusParam.m_lstShowPos.ForEach(F =>
                {
                    if (F.IsShow) lstRealIdx.Add(F.Pos);
                });
            }

            List<int> lstNeedIdx = new List<int>();

            int start = (curpage - 1) * pageIdx;
            int end = curpage * pageIdx;
            // The loop stops at the end of the position list or once a full page has been
            // collected.
            for (int i = start; i < end; i++)
            {
                // 当已经取到最后一个下标时，则退出
                if (i >= lstRealIdx.Count || lstNeedIdx.Count >= pageIdx) break;
                lstNeedIdx.Add(lstRealIdx[i]);
            }

            // An empty page leaves both output lists empty; GetAnalysisPosAndCount needs at least
            // one index.
            if (lstNeedIdx.Count == 0) return;

            // 转成「开始-连续的个数」的形势
            List<AnalysisPosAndCount> lstPosAndCount = GetAnalysisPosAndCount(lstNeedIdx);

            // Each run is read with one file call. lstPos assumes each call returns
            // posAndCount.Count samples, which keeps positions aligned with lstData.
            foreach (var posAndCount in lstPosAndCount)
            {
                List<Algorithm.OneSampleData> lstSubData;
                m_StaticStatusParam.AnalysisMTS.ReadDataFromFile(m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData, posAndCount.Pos, posAndCount.Count, out lstSubData);
                lstData.AddRange(lstSubData);
                for (int i = 0; i < posAndCount.Count; i++)
                {
                    lstPos.Add(posAndCount.Pos + i);
                }
            }
        }

        /// <summary>
        /// Turns a list of positions into (start, count) runs of consecutive values. For example
        /// [3,4,5,8,9] gives (3,3) and (8,2), and [3,4,7] gives (3,2) and (7,1). The list must not
        /// be empty, since lstIdx[0] is read first.
        /// </summary>
        private List<AnalysisPosAndCount> GetAnalysisPosAndCount(List<int> lstIdx)
        {
            List<AnalysisPosAndCount> lstPosAndCount = new List<AnalysisPosAndCount>();

            int startIdx = lstIdx[0];
            bool isSameZj = true;
            int tempCount = 1;
            if (lstIdx.Count == 1)
            {
                AnalysisPosAndCount posAndCount = new AnalysisPosAndCount();
                posAndCount.Pos = startIdx;
                posAndCount.Count = tempCount;
                lstPosAndCount.Add(posAndCount);
            }
            else
            {
                for (int i = 1; i < lstIdx.Count; i++)
                {
                    if (lstIdx[i] - lstIdx[i - 1] == 1)
                    {
                        isSameZj = true;
                        tempCount++;
                    }
                    else
                    {
                        isSameZj = false;
                    }

                    // A run is closed when the sequence breaks, or at the last element when that
                    // element still continues the run.
                    if (!isSameZj || (i == lstIdx.Count - 1 && isSameZj))
                    {
                        AnalysisPosAndCount posAndCount = new AnalysisPosAndCount();
                        posAndCount.Pos = startIdx;
                        posAndCount.Count = tempCount;
                        lstPosAndCount.Add(posAndCount);

                        // After a break that is not at the end, the breaking value starts a new
                        // run of length one.
                        if (i < lstIdx.Count - 1)
                        {
                            startIdx = lstIdx[i];
                            tempCount = 1;
                        }
                    }

                    // A break at the last element leaves that value on its own, so it is added as
                    // a separate run of one.
                    if (!isSameZj && i == lstIdx.Count - 1)
                    {
                        AnalysisPosAndCount posAndCount = new AnalysisPosAndCount();
                        posAndCount.Pos = lstIdx[i];
                        posAndCount.Count = 1;
                        lstPosAndCount.Add(posAndCount);
                    }
                }
            }

            return lstPosAndCount;
        }

        /// <summary>
        /// 计量实时数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool GetRealSampleData(out Algorithm.OneSampleData data)
        {
            // Analysis mode returns false with an empty sample, since real-time data exists only
            // while measuring.
            data = new Algorithm.OneSampleData();

            bool isOk = false;
            //分析不读取实时数据
            if (!m_IsAnalysis)
            {
                isOk = m_StaticStatusParam.AnalysisMTS.GetRealData(m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData, out data);
            }

            return isOk;
        }

        /// <summary>
        /// Re-bases the displayed history against the sample at m_BaseValueIndex. For YBH with
        /// algorithms, the base sample is subtracted from the source data before the algorithms
        /// run. Otherwise each channel's backup values are reduced by the base value and passed
        /// through GetValue. When m_IsSetBaseValue is false the subtracted base is 0, which gives
        /// the unshifted values.
        /// </summary>
        public void ChangeBaseValue()
        {
            int chgBaseValueIndex = m_StaticStatusParam.m_BaseValueIndex;
            //当参数个数为0时，无需更新数据
            if (m_StaticStatusParam.m_BaseValueIndex == -1 || m_BaseChannels.Count == 0)
            {
                return;
            }
            // An empty result passes this null check; the m_DHData checks below and in
            // GetAllYBHChangedData catch it instead.
            Algorithm.OneSampleData oneData = GetBaseOneSampleData(chgBaseValueIndex);
            if (oneData == null)
                return;

            if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YBH && m_lstYBHAlgorithm.Count != 0)
            {
                List<int> lstPos;
                // In measurement mode this incremental read also advances m_lastPos.
                List<Algorithm.OneSampleData> lstData = GetAllSampleData(out lstPos, false);
                if (lstData == null || lstData.Count == 0)
                {
                    return;
                }
                m_StaticStatusParam.m_lstSelYBHAlgorithm.Clear();
                //如果是已经选中的应变片 则重新计算
                foreach (Algorithm.DHAlgorithm ybhAlgorithm in m_lstYBHAlgorithm)
                {
                    Dictionary<Algorithm.Signal, float[]> dicYBHIndexValue = GetAllYBHChangedData(ybhAlgorithm, lstData, oneData);

                    for (int j = 0; j < m_BaseChannels.Count; j++)
                    {
                        YBHChannel ybhChn = m_BaseChannels[j] as YBHChannel;
                        if (ybhChn == null || dicYBHIndexValue == null) continue;

                        float[] arrValue;
                        bool bGetValue = dicYBHIndexValue.TryGetValue(ybhChn.GetSourceSignal(), out arrValue);
                        if (!bGetValue) continue;

                        if (!m_StaticStatusParam.m_lstSelYBHAlgorithm.Contains(ybhAlgorithm))
                        {
                            m_StaticStatusParam.m_lstSelYBHAlgorithm.Add(ybhAlgorithm);
                        }
                        // Existing values are cleared so the re-based series replaces the
                        // channel's history instead of extending it.
                        ybhChn.ClearData();
                        for (int k = 0; k < lstData.Count; k++)
                        {
                            Algorithm.CMTSSampleStatus m_SampleStatus = lstData[k].m_SampleStatus;
                            ybhChn.AddSignalValue(m_SampleStatus, arrValue[k], lstPos[k]);
                        }
                    }
                }

                lstData = null;
                lstPos = null;
            }
            else
            {
                float[] m_DHData = oneData.m_DHData;
                if (m_DHData == null || m_DHData.Length == 0)
                    return;
                
                //如果是普通试验数据就直接算
                for (int i = 0; i < m_BaseChannels.Count; i++)
                {
                    // For example a backup value of 105.0 with a base of 100.0 is shown as
                    // GetValue(5.0); the two YLData outputs are shifted separately.
                    if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData)
                    {
                        //X输出
                        float baseValue = m_DHData[m_BaseChannels[i].m_Index * 2];
                        float baseValue2 = m_DHData[m_BaseChannels[i].m_Index * 2 + 1];
                        if (!m_StaticStatusParam.m_IsSetBaseValue)
                        {
                            baseValue = 0;
                            baseValue2 = 0;
                        }
                        for (int j = 0; j < m_BaseChannels[i].SignalValues.Count; j++)
                        {
                            m_BaseChannels[i].SignalValues[j].Value = m_BaseChannels[i].GetValue(m_BaseChannels[i].SignalValues[j].m_BackUpValue - baseValue);
                            m_BaseChannels[i].SignalValues[j].Value2 = m_BaseChannels[i].GetValue(m_BaseChannels[i].SignalValues[j].m_BackUpValue2 - baseValue2);
                        }              
                    }
                    else
                    {
                        float baseValue = m_DHData[m_BaseChannels[i].m_Index];
                        if (!m_StaticStatusParam.m_IsSetBaseValue)
                        {
                            baseValue = 0;
                        }
                        for (int j = 0; j < m_BaseChannels[i].SignalValues.Count; j++)
                        {
                            //应变显示要根据备份数据重新计算
                            m_BaseChannels[i].SignalValues[j].Value = m_BaseChannels[i].GetValue(m_BaseChannels[i].SignalValues[j].m_BackUpValue - baseValue);
                        }
                    }
                }
            }
            m_Table.DrawSampleStatusColumn();
        }

        /// <summary>
        /// For each source signal found in AnalysisMTS, extracts one column from the samples:
        /// element idx of every sample's m_DHData, in sample order. Signals that are not found are
        /// left out, so the dictionary can be empty.
        /// </summary>
        private Dictionary<Algorithm.Signal, float[]> GetAllYBHSourceData(List<Algorithm.Signal> lstSourceSignal,
            List<Algorithm.OneSampleData> lstOneSampleData)
        {
            var dicIndexYBHSourceValue = new Dictionary<Algorithm.Signal, float[]>();

            int idx;
            foreach (Algorithm.Signal sourceSignal in lstSourceSignal)
            {
                bool bFind = m_StaticStatusParam.AnalysisMTS.FindSignalDataIndex(sourceSignal, out idx);
                if (!bFind) continue;

                //由原始数据转成算法输入的数据
                float[] arrSingalValue = new float[lstOneSampleData.Count];
                for (int j = 0; j < lstOneSampleData.Count; j++)
                {
                    arrSingalValue[j] = lstOneSampleData[j].m_DHData[idx];
                }
                dicIndexYBHSourceValue.Add(sourceSignal, arrSingalValue);
            }

            return dicIndexYBHSourceValue;
        }
        /// <summary>
        /// Runs the algorithm on the extracted source columns through its "MTSYBHData" parameter.
        /// Returns null when no source signal was found or when the output is not a signal-to-array
        /// dictionary; callers skip the algorithm in both cases.
        /// </summary>
        private Dictionary<Algorithm.Signal, float[]> GetYBHData(Algorithm.DHAlgorithm ybhAlgorithm, List<Algorithm.OneSampleData> lstOneSampleData)
        {
            var dicIndexValue = GetAllYBHSourceData(ybhAlgorithm.SourceSignals, lstOneSampleData);
            if (dicIndexValue.Count == 0) return null;

            object objOut;
            ybhAlgorithm.GetParamValue("MTSYBHData", dicIndexValue, out objOut);

            var dicIndexYBHValue = objOut as Dictionary<Algorithm.Signal, float[]>;
            return dicIndexYBHValue;
        }

        /// <summary>
        /// Works like GetYBHData but first subtracts the base sample's value from each source
        /// column, so 105.0 against a base of 100.0 becomes 5.0. Returns null when the base sample
        /// has no data or no source signal is found.
        /// </summary>
        private Dictionary<Algorithm.Signal, float[]> GetAllYBHChangedData(Algorithm.DHAlgorithm ybhAlgorithm,
            List<Algorithm.OneSampleData> lstOneSampleData, Algorithm.OneSampleData baseOneSampleData)
        {
            int idx = 0;
            var dicIndexValue = new Dictionary<Algorithm.Signal, float[]>();
            foreach (Algorithm.Signal sourceSignal in ybhAlgorithm.SourceSignals)
            {
                float[] arrChangedSignalValue = new float[lstOneSampleData.Count];
                bool bFind = m_StaticStatusParam.AnalysisMTS.FindSignalDataIndex(sourceSignal, out idx);
                if (!bFind) continue;

                float[] arrBaseSignalValue = baseOneSampleData.m_DHData;
                if (arrBaseSignalValue == null || arrBaseSignalValue.Length == 0)
                    return null;

                float baseValue = arrBaseSignalValue[idx];
                if (!m_StaticStatusParam.m_IsSetBaseValue)
                {
                    baseValue = 0;
                }
                for (int j = 0; j < lstOneSampleData.Count; j++)
                {
                    arrChangedSignalValue[j] = lstOneSampleData[j].m_DHData[idx] - baseValue;
                }
                dicIndexValue.Add(sourceSignal, arrChangedSignalValue);
            }
            if (dicIndexValue.Count == 0) return null;
            object objOut;
            ybhAlgorithm.GetParamValue("MTSYBHData", dicIndexValue, out objOut);
            var dicIndexYBHValue = objOut as Dictionary<Algorithm.Signal, float[]>;
            return dicIndexYBHValue;
        }
        /// <summary>
        /// Creates the chart signals on first use: the first load signal always, and the second
        /// only for YLData, where it holds the second output value.
        /// </summary>
        private void CreateLoadSignal(BaseChannel chn)
        {
            if (chn.GetLoadSignal() == null)
            {
                chn.CreateLoadSignal(m_StaticStatusParam.AnalysisMTS);
            }
            if (chn.GetLoadSignal2() == null && m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData)
            {
                chn.CreateLoadSignal2(m_StaticStatusParam.AnalysisMTS);
            }
        }
        /// <summary>
        /// Fills the selected channel's load signals with its full history so the chart can draw
        /// it. Nothing is done when source data is shown, because the chart then uses the source
        /// signal directly. Measurement mode reads the current buffer range, and analysis mode
        /// reads the whole file into position 0 onward.
        /// </summary>
        private void RefreshSelectSignalValue(BaseChannel chn)
        {
            if (m_StaticStatusParam.m_IsShowSourcData)
            {
                return;
            }

            CreateLoadSignal(chn);
            if (!m_IsAnalysis)
            {
                Int64 start;
                int count;
                m_StaticStatusParam.AnalysisMTS.GetBufferInfo(out start, out count);

                if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.RealData)
                {
                    Algorithm.CMTSSampleStatus[] arrStatus;
                    float[] arrData;
                    m_StaticStatusParam.AnalysisMTS.ReadDataFromBuffer(chn.GetSourceSignal(), false, start, count, out arrStatus, out arrData);

                    // Samples are written one at a time at position start + i, so load signal
                    // positions match buffer positions.
                    for (int i = 0; i < arrData.Length; i++)
                    {
                        chn.GetLoadSignal().SaveSerialDataToBuffer(0, start + i, 1, new float[] { arrData[i] },0,false);
                    }
                    chn.GetLoadSignal().FireDataChangedEvent(false);
                }
                else if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData)
                {
                    Algorithm.CMTSSampleStatus[] arrStatus;
                    float[] arrData;
                    m_StaticStatusParam.AnalysisMTS.ReadDataFromBuffer(chn.GetSourceSignal(), true, start, count, out arrStatus, out arrData);
                    // YLData arrays interleave the two outputs, so half the length is the sample
                    // count; even elements go to the first load signal and odd ones to the second.
                    for (int i = 0; i < arrData.Length / 2; i++)
                    {
                        chn.GetLoadSignal().SaveSerialDataToBuffer(0, start + i, 1, new float[] { arrData[i * 2] },0,false);
                        chn.GetLoadSignal2().SaveSerialDataToBuffer(0, start + i, 1, new float[] { arrData[i * 2 + 1] },0,false);
                    }
                    chn.GetLoadSignal().FireDataChangedEvent(false);
                    chn.GetLoadSignal2().FireDataChangedEvent(false);
                }
                else
                {
                    object objOut;
                    chn.GetSourceSignal().GetParamValue("YBHAnalysis", null, out objOut);
                    // Without an algorithm attached to the signal there is nothing to compute, and
                    // the load signal keeps its earlier data.
                    if (!(objOut is Algorithm.DHAlgorithm))
                    {
                        return;
                    }
                    Algorithm.DHAlgorithm ybhAlgorithm = objOut as Algorithm.DHAlgorithm;

                    Dictionary<Algorithm.Signal, float[]> dic = new Dictionary<Algorithm.Signal, float[]>();
                    foreach (Algorithm.Signal item in ybhAlgorithm.SourceSignals)
                    {
                        Algorithm.CMTSSampleStatus[] arrStatus;
                        float[] arrData;
                        m_StaticStatusParam.AnalysisMTS.ReadDataFromBuffer(item, false, (int)start, count, out arrStatus, out arrData);
                        dic.Add(item, arrData);
                    }
                    object objOut2;
                    ybhAlgorithm.GetParamValue("MTSYBHData", dic, out objOut2);
                    Dictionary<Algorithm.Signal, float[]> dicYBH = objOut2 as Dictionary<Algorithm.Signal, float[]>;

                    float[] arrYBH;
                    if (!dicYBH.TryGetValue(chn.GetSourceSignal(), out arrYBH))
                        return;
                    for (int i = 0; i < arrYBH.Length; i++)
                    {
                        chn.GetLoadSignal().SaveSerialDataToBuffer(0, start + i, 1, new float[] { arrYBH[i] },0,false);
                    }
                    chn.GetLoadSignal().FireDataChangedEvent(false);
                }
            }
            else
            {
                Int64 pos;
                int count;
                m_StaticStatusParam.AnalysisMTS.GetFileInfo(out pos, out count);
                if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.RealData)
                {
                    Algorithm.CMTSSampleStatus[] arrStatus;
                    float[] arrData;
                    m_StaticStatusParam.AnalysisMTS.ReadDataFromFile(chn.GetSourceSignal(), false, pos, count, out arrStatus, out arrData);
                    // In analysis mode the whole series is written in one call starting at
                    // position 0.
                    chn.GetLoadSignal().SaveSerialDataToBuffer(0, 0, arrData.Length, arrData, 0,false);
                    chn.GetLoadSignal().FireDataChangedEvent(false);
                }
                else if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData)
                {
                    Algorithm.CMTSSampleStatus[] arrStatus;
                    float[] arrData;
                    m_StaticStatusParam.AnalysisMTS.ReadDataFromFile(chn.GetSourceSignal(), true, pos, count, out arrStatus, out arrData);
                    float[] arrX = new float[arrData.Length / 2];
                    float[] arrY = new float[arrData.Length / 2];
                    for (int i = 0; i < arrData.Length / 2; i++)
                    {
                        arrX[i] = arrData[i * 2];
                        arrY[i] = arrData[i * 2 + 1];
                    }
                    chn.GetLoadSignal().SaveSerialDataToBuffer(0, 0, arrX.Length, arrX, 0,false);
                    chn.GetLoadSignal2().SaveSerialDataToBuffer(0, 0, arrY.Length, arrY, 0,false);
                    chn.GetLoadSignal().FireDataChangedEvent(false);
                    chn.GetLoadSignal2().FireDataChangedEvent(false);
                }
                else
                {
                    object objOut;
                    chn.GetSourceSignal().GetParamValue("YBHAnalysis", null, out objOut);
                    if (!(objOut is Algorithm.DHAlgorithm))
                    {
                        return;
                    }
                    Algorithm.DHAlgorithm ybhAlgorithm = objOut as Algorithm.DHAlgorithm;
                    Dictionary<Algorithm.Signal, float[]> dic = new Dictionary<Algorithm.Signal, float[]>();
                    foreach (Algorithm.Signal item in ybhAlgorithm.SourceSignals)
                    {
                        Algorithm.CMTSSampleStatus[] arrStatus;
                        float[] arrData;
                        m_StaticStatusParam.AnalysisMTS.ReadDataFromFile(item, false, (int)pos, count, out arrStatus, out arrData);
                        dic.Add(item, arrData);
                    }
                    object objOut2;
                    ybhAlgorithm.GetParamValue("MTSYBHData", dic, out objOut2);
                    Dictionary<Algorithm.Signal, float[]> dicYBH = objOut2 as Dictionary<Algorithm.Signal, float[]>;

                    float[] arrYBH;
                    if (!dicYBH.TryGetValue(chn.GetSourceSignal(), out arrYBH))
                        return;
                    chn.GetLoadSignal().SaveSerialDataToBuffer(0, 0, arrYBH.Length, arrYBH, 0,false);
                    chn.GetLoadSignal().FireDataChangedEvent(false);
                }
            }
        }
        /// <summary>
        /// 更新曲线数据
        /// </summary>
        public void ChangeSelectLine(int index=0)
        {

            // Shows the selected channel's curve in the chart and keeps the row layout in step
            // with m_IsShowLine. The chart is cleared when there is no table or channel, or when
            // measuring with collect mode 0 and source data hidden. An index of 0 shows the first
            // load signal, and any other value shows the second, which holds the second YLData
            // output.
            if (m_Table == null ||
                m_BaseChannels.Count == 0 ||
                (!m_IsAnalysis && m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode == 0 &&
                !m_StaticStatusParam.m_IsShowSourcData))
            {
                m_Chart.ChangeSelectLine(new List<Algorithm.Signal>(), false);
                return;
            }
            if (!m_StaticStatusParam.m_IsShowLine)
            {
                // Saves the ratio of the two row heights before collapsing, so star heights 2 and
                // 1 store 2, and showing the line again restores the same split.
                m_StaticStatusParam.m_ShowLineHeight = m_FirstRow.Height.Value / m_ThirdRow.Height.Value;
                m_FirstRow.Height = new GridLength(1, GridUnitType.Star);
                m_ThirdRow.Height = new GridLength(1, GridUnitType.Auto);
                m_GridSplitter.Visibility = m_Host.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                m_FirstRow.Height = new GridLength(m_StaticStatusParam.m_ShowLineHeight, GridUnitType.Star);
                m_ThirdRow.Height = new GridLength(1, GridUnitType.Star);
                m_GridSplitter.Visibility = m_Host.Visibility = Visibility.Visible;
            }

            BaseChannel chn = m_Table.SelectChannel;
            // Without a valid selection, the first strain channel is picked for YLData and the
            // first base channel otherwise; if no strain channel exists, the method returns below.
            if (chn == null || chn.GetSourceSignal() == null)
            {
                if (m_BaseChannels.Count > 0)
                {
                    if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData)
                    {
                        var ylChn = m_BaseChannels.Find(F => F.m_bIsStrain == true);
                        m_Table.SelectChannel = ylChn;
                        chn = ylChn;
                    }
                    else
                    {
                        BaseChannel _chn = m_BaseChannels[0];
                        m_Table.SelectChannel = _chn;
                        chn = _chn;
                    }
                }
                else
                {
                    return;
                }

            }
            if (chn == null)
                return;
            // The chart's current X range is queried first so that SetCoorValue can keep it where
            // it still fits.
            var query= new Display.QueryCommand(Display.QUERY_ID.OPERATE_QUERY_XMAXMIN);
            bool isGetCoorValue = m_Chart.GetChat().Query(query);
            double dbMin = 0;
            double dbMax = 0;

            if (isGetCoorValue)
            {
                dbMin = (double)query.m_wParam;
                dbMax = (double)query.m_lParam;
            }

            if (m_StaticStatusParam.m_IsShowSourcData)
            {
                m_Chart.ChangeSelectLine(chn.GetSourceSignal(), false);
            }
            else
            {
                RefreshSelectSignalValue(chn);
                if (index == 0)
                {
                    m_Chart.ChangeSelectLine(chn.GetLoadSignal(), true);
                }
                else
                {
                    m_Chart.ChangeSelectLine(chn.GetLoadSignal2(), true);
                }
            }

            // m_IsShowSourcData is passed as the isChangeShowType argument.
            SetCoorValue(m_StaticStatusParam.m_IsShowSourcData, isGetCoorValue, dbMin, dbMax,chn);
        }
        /// <summary>
        /// Sets the chart's X range after a line change. In measurement mode with source data
        /// shown, automatic scaling is used. Otherwise the queried range is kept when the channel
        /// has data and the range overlaps the channel's data range; in other cases the channel's
        /// own minimum and maximum are used.
        /// </summary>
        private void SetCoorValue(bool isChangeShowType, bool isGetCoorValue, double dbMin, double dbMax,BaseChannel chn)
        {
            bool isValidSignal = chn.IsExistData();
            if (m_IsAnalysis)
            {
                if(m_StaticStatusParam.m_IsShowSourcData)
                {
                        if (isValidSignal)
                        {
                            if (!isChangeShowType)
                            {
                                if (isGetCoorValue)
                                {
                                    ChangeXCoorMinMax(dbMin, dbMax);
                                }
                            }
                        }
                        else
                        {
                            // With no data, the X range falls back to 0 to 10.
                            ChangeXCoorMinMax(0, 10);
                        }
                }
                else
                {
                    if (!isChangeShowType)
                    {
                        if (isValidSignal)
                        {
                            if (isGetCoorValue)
                            {
                                ChangeXCoorMinMax(dbMin, dbMax);
                            }
                            else
                            {
                                //数据加载出来但显示原始值 未显示坐标轴 则显示
                                float xMax, xMin;
                                chn.GetXMaxMin(out xMin, out xMax);
                                ChangeXCoorMinMax(ObdeVio.ExtFun.ToDouble(xMin), ObdeVio.ExtFun.ToDouble(xMax));
                            }
                        }
                        else
                        {
                            float xMax, xMin;
                            chn.GetXMaxMin(out xMin, out xMax);
                            ChangeXCoorMinMax(ObdeVio.ExtFun.ToDouble(xMin), ObdeVio.ExtFun.ToDouble(xMax));
                        }
                    }
                    else
                    {
                        float xMax, xMin;
                        chn.GetXMaxMin(out xMin, out xMax);
                        ChangeXCoorMinMax(ObdeVio.ExtFun.ToDouble(xMin), ObdeVio.ExtFun.ToDouble(xMax));
                    }
                }
            }
            else
            {
                if (m_StaticStatusParam.m_IsShowSourcData)
                {
                    ExtFun.SendCmd(m_Chart.GetChat(), 112, Display.SCALE_TYPE.SCALE_TYPE_AUTO
                    , null);
                }
                else
                {
                    float xMax;
                    float xMin;
                    chn.GetXMaxMin(out xMin, out xMax);
                    if (!isChangeShowType)
                    {
                        if (isValidSignal)
                        {
                            if (isGetCoorValue)
                            {
                                // With no overlap, such as a queried 10 to 20 against data 30 to
                                // 50, the chart switches to the data range; an overlapping range
                                // such as 25 to 35 is kept.
                                if (dbMin > xMax || xMin > dbMax)
                                {
                                    ChangeXCoorMinMax(ObdeVio.ExtFun.ToDouble(xMin), ObdeVio.ExtFun.ToDouble(xMax));
                                }
                                else
                                {
                                    ChangeXCoorMinMax(dbMin, dbMax);
                                }
                            }
                            else
                            {
                                ChangeXCoorMinMax(ObdeVio.ExtFun.ToDouble(xMin), ObdeVio.ExtFun.ToDouble(xMax));
                            }
                        }
                        else
                        {
                            ChangeXCoorMinMax(ObdeVio.ExtFun.ToDouble(xMin), ObdeVio.ExtFun.ToDouble(xMax));
                        }
                    }
                    else
                    {
                        ChangeXCoorMinMax(ObdeVio.ExtFun.ToDouble(xMin), ObdeVio.ExtFun.ToDouble(xMax));
                    }
                }
            }
        }
        private void ChangeXCoorMinMax(double minTime, double maxTime)
        {
            ExtFun.SendCmd(m_Chart.GetChat(), OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN, minTime, maxTime);
        }
        /// <summary>
        /// Recomputes a YBH channel from the full recorded data of its algorithm's source signals
        /// and stores the result in the channel's source signal. Only the first algorithm whose
        /// destination signals include the channel is used, and the method returns if any source
        /// signal cannot be resolved through FindSourceSignal.
        /// </summary>
        private void ResetYBHChannelData(BaseChannel chn)
        {
            YBHChannel ybhChn = chn as YBHChannel;
            if (ybhChn == null)
                return;

            foreach (Algorithm.DHAlgorithm ybhAlgorithm in m_lstYBHAlgorithm)
            {
                if (!ybhAlgorithm.DesSignals.Contains(ybhChn.GetSourceSignal())) continue;

                var lstSourceSignal = new List<Algorithm.Signal>();
                Algorithm.Signal signal;
                foreach (Algorithm.Signal sourceSignal in ybhAlgorithm.SourceSignals)
                {
                    if (m_StaticStatusParam.AnalysisMTS.FindSourceSignal(sourceSignal, out signal))
                    {
                        lstSourceSignal.Add(signal);
                    }
                    else
                    {
                        return;
                    }
                }

                var dicIndexValue = new Dictionary<Algorithm.Signal, float[]>();
                float[] arrRet = null;
                foreach (Algorithm.Signal sourceSignal in lstSourceSignal)
                {
                    Int64 dataCount = sourceSignal.GetTotalDataCount();
                    float[] arrSingalValue = null;
                    // Each resolved source signal is read completely, from position 0 for
                    // GetTotalDataCount samples.
                    sourceSignal.ReadSerialDataFromFile(0, 0, dataCount, ref arrSingalValue, ref arrRet);
                    dicIndexValue.Add(sourceSignal, arrSingalValue);
                }
                if (dicIndexValue.Count == 0) return;
                object objOut;
                ybhAlgorithm.GetParamValue("MTSYBHData", dicIndexValue, out objOut);

                var dicIndexYBHValue = objOut as Dictionary<Algorithm.Signal, float[]>;

                float[] arrYBHValue = null;
                if (!dicIndexYBHValue.TryGetValue(ybhChn.GetSourceSignal(), out arrYBHValue))
                    break;

                ybhChn.GetSourceSignal().SaveSerialDataToBuffer(0, 0, arrYBHValue.Length, arrYBHValue, 0,true);
                ybhChn.GetSourceSignal().FireDataChangedEvent(false);
                break;
            }
        }
        /// <summary>
        /// Maps a storage key built from each signal's channel group, machine, machine channel,
        /// data index and type back to the signal. Dictionary.Add throws if two signals produce
        /// equal keys.
        /// </summary>
        private Dictionary<Chn_StoreInfo, Algorithm.Signal> GetChnStoreInfo(List<Algorithm.Signal> lstSignal)
        {
            var dicIdIndex = new Dictionary<Chn_StoreInfo, Algorithm.Signal>();
            foreach (var signal in lstSignal)
            {
                Chn_StoreInfo tempInfo = new Chn_StoreInfo();
                tempInfo.m_GroupChannelID = signal.GetAttri().m_nChannelGroupID;
                tempInfo.m_MachineID = signal.GetAttri().m_MachineID;
                tempInfo.m_MacChnID = signal.GetAttri().m_MacChnID;
                tempInfo.m_DataIndex = (UInt16)signal.GetDataIndex();
                tempInfo.m_SignalType = (UInt16)signal.GetSignalType();
                dicIdIndex.Add(tempInfo, signal);
            }
            return dicIdIndex;
        }

        /// <summary>
        /// Runs the algorithm over every shown position of the analysis data; each source signal's
        /// values are read by GetDHData for all entries of m_lstShowPos.
        /// </summary>
        private Dictionary<Algorithm.Signal, float[]> GetYBHData(Algorithm.DHAlgorithm ybhAlgorithm)
        {
            var dicSignalDHData = new Dictionary<Algorithm.Signal, float[]>();
            foreach (Algorithm.Signal sourceSignal in ybhAlgorithm.SourceSignals)
            {
                List<float> lstSignalValue;
                GetDHData(sourceSignal, 0, m_StaticStatusParam.m_lstShowPos.Count, out lstSignalValue);
                dicSignalDHData.Add(sourceSignal, lstSignalValue.ToArray());
            }

            if (dicSignalDHData.Count == 0) return null;

            object objOut;
            ybhAlgorithm.GetParamValue("MTSYBHData", dicSignalDHData, out objOut);

            var dicIndexYBHValue = objOut as Dictionary<Algorithm.Signal, float[]>;
            return dicIndexYBHValue;
        }

        /// <summary>
        /// Reads readCount shown positions from startIdx for one signal. The parameter object
        /// splits them into contiguous file runs, and the runs' values are concatenated in order.
        /// </summary>
        public void GetDHData(Algorithm.Signal chn, int startIdx, int readCount, out List<float> lstData)
        {
            lstData = new List<float>();
            List<AnalysisPosAndCount> lstPosAndCount = m_StaticStatusParam.GetAnalysisPosAndCount(startIdx, readCount);
            foreach (var posAndCount in lstPosAndCount)
            {
                Algorithm.CMTSSampleStatus[] arrStatus;
                float[] arrData;
                m_StaticStatusParam.AnalysisMTS.ReadDataFromFile(chn, false, posAndCount.Pos, posAndCount.Count, out arrStatus, out arrData);
                lstData.AddRange(arrData);
            }
        }

        public BaseTable GetTable()
        {
            return m_Table;
        }

        /// <summary>
        /// Drops selected signals that report themselves invalid, together with their channels and
        /// any YBH algorithm left with no destination signals. ChangeSelectLine runs when there is
        /// no table or selection, so the chart does not keep showing a removed signal.
        /// </summary>
        private void RemoveUnValidSignal()
        {
            var lstRemoveSignal = m_lstSelectSignal.FindAll(F => !F.IsSignalValid());
            if (lstRemoveSignal.Count == 0) return;

            m_lstYBHAlgorithm.RemoveAll(F => F.DesSignals.Count == 0);

            foreach (var removeSignal in lstRemoveSignal)
            {
                m_BaseChannels.RemoveAll(F => F.GetSourceSignal() == removeSignal);
            }
            m_lstSelectSignal.RemoveAll(F => !F.IsSignalValid());
            if (m_Table == null || m_Table.SelectChannel == null)
            {
                ChangeSelectLine();
            }
        }
        /// <summary>
        /// Keeps only the MTS channels whose SIGID still appears among the status items. Every
        /// entry is cast to MTSChannel, which holds because ResetMTSChannel creates only that type.
        /// </summary>
        private void RemoveUnValidMTS()
        {
            var lst = m_StaticStatusParam.WpfMTSStatusItems.ToList();
            m_MTSChannels.RemoveAll(F =>
            {
                bool bRet = true;
                foreach (WpfMTSStatus wpfStatus in lst)
                {
                    if(wpfStatus.SIGID == (F as MTSChannel).m_WpfMTSStatus.SIGID)
                    {
                        bRet = false;
                    }
                }

                return bRet;
            });       
        }
        /// <summary>
        /// Builds the list the table shows: MTS channels first (except in YBH mode), then the base
        /// channels, limited to strain channels for YLData.
        /// </summary>
        public void SetDataSource()
        {
            RemoveUnValidSignal();
            RemoveUnValidMTS();
            if (m_Table == null) return;

            m_lstShowChannel.Clear();
            if (m_StaticStatusParam.m_DisplayDataType != DisplayDataType.YBH)
            {
                m_lstShowChannel.AddRange(m_MTSChannels);
            }

            if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData)
            {
                m_lstShowChannel.AddRange(m_BaseChannels.FindAll(F => F.m_bIsStrain == true));
            }
            else
            {
                m_lstShowChannel.AddRange(m_BaseChannels);
            }
            m_Table.SetDataSource(m_lstShowChannel);
        }
        
        /// <summary>
        /// 清除所有表格数据
        /// </summary>
        public void ClearData()
        {
            // Clears the table and the stored values of every channel, while the channels
            // themselves remain.
            if (m_Table != null)
            {
                m_Table.ClearAll();
            }
            foreach (var item in m_MTSChannels)
            {
                item.ClearData();
            }
            foreach (var item in m_BaseChannels)
            {
                item.ClearData();
            }
        }
        public List<SignalValue> GetAllSampleStatus()
        {
            // Returns the first base channel's value list itself, not a copy, or null when there
            // is no channel or no value yet.
            if (m_BaseChannels.Count == 0 || m_BaseChannels[0].SignalValues.Count == 0)
            {
                return null;
            }
            return m_BaseChannels[0].SignalValues;
        }

        public void PrepareSample()
        {
            // Sends the current trigger condition as XML through the MTS query interface, then
            // resets the incremental read position and stored values for a new run.
            Algorithm.PlaneTrigCondition cond = m_StaticStatusParam.AnalysisMTS.GetTrigCondition();

            m_MainController.GetMTSQuery().DownLoadMTSParam(cond.ConvertToXML());
            ResetMeasureLastPos();
        }
        private void ResetMeasureLastPos()
        {
            // With m_lastPos at 0, the next incremental read starts at the beginning of the
            // buffer.
            m_lastPos = 0;

            foreach (var item in m_MTSChannels)
            {
                item.SignalValues.Clear();
            }
            foreach (var item in m_BaseChannels)
            {
                item.SignalValues.Clear();
            }
        }
        #endregion
        #region 私有函数
        /// <summary>
        /// Detaches the table from the scroll viewer and removes each handler added in
        /// RefreshMeasureUI before disposing it, so the old table no longer calls into this panel.
        /// </summary>
        private void DisposeCurrentTable()
        {
            if (m_Table == null)
                return;

            m_ScrollViewer.Content = null;
            m_Table.SelecLineChanged -= ChangeSelectLine;
            m_Table.MsGridMouseMoveEvent -= iTable_MouseMoveEvent;
            m_Table.MsGridMouseDownEvent -= iTable_MouseDownEvent;
            m_Table.MsGridMouseUpEvent -= iTable_MouseUpEvent;
            m_Table.MsGridKeyDownEvent -= iTable_KeyDownEvent;
            m_Table.Dispose();
            m_Table = null;
        }

        private void DisposeChannels()
        {
            // MTS channels are disposed before base channels, and both lists end up empty.
            DisposeMTSChannels();
            DisposeBaseChannels();
        }

        private void DisposeMTSChannels()
        {
            foreach (BaseChannel chn in m_MTSChannels)
            {
                chn.SignalInfoChanged -= chn_SignalInfoChanged;
                chn.Dispose();
            }
            m_MTSChannels.Clear();
        }

        private void DisposeBaseChannels()
        {
            foreach (BaseChannel chn in m_BaseChannels)
            {
                chn.SignalInfoChanged -= chn_SignalInfoChanged;
                chn.Dispose();
            }
            m_BaseChannels.Clear();
        }
        #endregion
        /// <summary>
        /// Releases the chart, host, table, channels, page handler and timer; the chart is closed
        /// before it is disposed.
        /// </summary>
        public void Dispose()
        {
            m_Panel.Controls.Clear();
            if (m_Chart != null)
            {
                m_Chart.CloseChat();
                m_Chart.Dispose();
                m_Chart = null;
            }
            m_Host.Dispose();
            DisposeCurrentTable();
            DisposeChannels();
            RemoveEvent();
            m_Timer.DisposeTimer();
        }

        public SignalEventTime GetTimer()
        {
            return m_Timer;
        }

        #region 界面布局保存恢复
        /// <summary>
        /// Rewrites the layout file from scratch: the old file is deleted, then a new document with
        /// the parameter section and the selected signal list is saved.
        /// </summary>
        public void SaveLayOut()
        {
            string path = CommonDefine.StaticStatusParamPath;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            //创建根节点内容
            XmlElement root;
            XmlDocument doc = Utility.NewXmlDoc(XML_ROOT, out root);
            SaveLayOut(root);
            doc.Save(path);
        }
        private void SaveLayOut(XmlElement elment)
        {
            //统一保存其他界面参数
            XmlElement staticParam = elment.OwnerDocument.CreateElement("StaticStatusParam");
            m_StaticStatusParam.SaveLayOut(staticParam);
            elment.AppendChild(staticParam);

            //保存已选择的信号
            XmlElement lstSignalInfoEle = elment.OwnerDocument.CreateElement(SignalInfos);
            // Each selected signal is stored by type and serial number, the two values LoadLayOut
            // later passes to FindSignal.
            foreach (var item in m_lstSelectSignal)
            {
                XmlElement chnElement = elment.OwnerDocument.CreateElement(SignalInfo);
                chnElement.AddChild(SignalType, item.GetSignalType());
                chnElement.AddChild(SignalSerialNum, item.GetSerialNumber());
                lstSignalInfoEle.AppendChild(chnElement);
            }
            elment.AppendChild(lstSignalInfoEle);
        }
        /// <summary>
        /// Restores the parameter section and, when a lookup is given, appends each stored signal
        /// that FindSignal can resolve to m_lstSelectSignal. The list is not cleared first, and
        /// signals that cannot be found are skipped.
        /// </summary>
        public void LoadLayOut(Algorithm.ILookupSignal findsignal)
        {
            string path = CommonDefine.StaticStatusParamPath;
            if (!File.Exists(path)) return;

            //加载界面配置

            XmlNode root = Utility.GetXmlNode(path, XML_ROOT);
            if (root == null) return;

            XmlNode node = root.SelectSingleNode("StaticStatusParam");
            if (node != null)
            {
                m_StaticStatusParam.LoadLayOut(node);
            }

            if (findsignal == null) return;

            node = root.SelectSingleNode(SignalInfos);
            if (node != null)
            {
                XmlNodeList lstSignalInfo = node.SelectNodes(SignalInfo);
                if (lstSignalInfo != null && lstSignalInfo.Count > 0)
                {
                    for (int i = 0; i < lstSignalInfo.Count; i++)
                    {
                        // The locals SignalInfo and SignalSerialNum hide the constants of the same
                        // names, so the element names are read through MainPanel.
                        XmlNode SignalInfo = lstSignalInfo[i];
                        string SignalSerialNum = "";
                        int iSignalType = 0;
                        ObdeVio.ExtFun.GetValue(SignalInfo, MainPanel.SignalType, ref iSignalType);
                        ObdeVio.ExtFun.GetValue(SignalInfo, MainPanel.SignalSerialNum, ref SignalSerialNum);
                        Algorithm.Signal signal = findsignal.FindSignal(iSignalType, SignalSerialNum);
                        if (signal != null)
                        {
                            m_lstSelectSignal.Add(signal);
                        }
                    }
                }
            }
        }

        #endregion

        public void CustomMouseWheel(object sender, WinFormsTable.MouseEventArgs e)
        {
            // Passes the wheel event to the current table, which must already exist.
            m_Table.CustomMouseWheel(sender, e);
        }


        public void SetStyleParamter(StyleParamter param)
        {
            // Applies the style to the chart, resets its style state and redraws it.
            this.m_Chart.GetChat().SetStyleParam(param);
            this.m_Chart.GetChat().ReSetStyleParam();
            m_Chart.Refresh();

            FenbeVel.ElriTix.GetColorBrush(param.ClrChartPanel);
            FenbeVel.ElriTix.GetColorBrush(param.ClrTitle);
        }


        public bool SaveStaticData(string fileName)
        {
            // This save method and SaveFatigueData both hand off to the current table and return
            // its result.
            return m_Table.SaveStaticData(fileName);
        }

        public bool SaveFatigueData(string fileName)
        {
            return m_Table.SaveFatigueData(fileName);
        }
    }
}
