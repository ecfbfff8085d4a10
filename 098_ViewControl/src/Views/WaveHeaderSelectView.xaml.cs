/*
 * Shows three charts for the incident, reflected and transmitted waves, lets the user place a
 * start cursor on each, and writes the chosen heads back into the shared HopkinsonModel when the
 * view unloads. On load, and only when the previous step was BaselineSet, each chart is reset to
 * that wave's cut window from IndexCutff. Moving a cursor on any chart converts the incident
 * chart's cursor to a time, delays it with GetT2 and GetT3, and moves the other two cursors to
 * match. InitUI has to be called before loading, since the load handler reads the step it records.
 */
using System.Windows;
using System.Windows.Controls;
using PreviewControl;
using Display;
using Algorithm;

namespace ViewControl.Views
{
    /// <summary>
    /// WaveHeaderSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class WaveHeaderSelectView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// WinForms preview controls hosted in panels; Dispose closes them and sets these fields to
        /// null.
        /// </summary>
        private CommonPreview m_RuSheChart = null; // 入射波
        private CommonPreview m_FanSheChart = null; // 反射波
        private CommonPreview m_TouSheChart = null; // 透射波

        private HopkinsonModel hopkinson = null;

        /// <summary>
        /// Previous step recorded by InitUI; the load handler resets the chart windows only when
        /// this is BaselineSet.
        /// </summary>
        private HopkinsonStep m_LastHopkinsonStep = HopkinsonStep.SignalSelect;
        
        public WaveHeaderSelectView(HopkinsonModel hopkinsonModel, IQuery iQuery)
        {
            InitializeComponent();

            // The model is shared with the rest of the workflow, not copied; Unloaded writes
            // cursor results into it.
            hopkinson = hopkinsonModel;
            this.CreateChart(iQuery);
            // Events are attached here but charts are configured only in Loaded, once the model's
            // signals exist.
            Loaded += BaselineSetView_Loaded;
            Unloaded += UserControl_Unloaded;
        }

        private void CreateChart(IQuery iQuery)
        {
            m_RuSheChart = new CommonPreview();
            m_RuSheChart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_RuSheChart.InitChat(iQuery);
            m_RuShePanel.Controls.Add(m_RuSheChart);

            m_FanSheChart = new CommonPreview();
            m_FanSheChart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_FanSheChart.InitChat(iQuery);
            m_FanShePanel.Controls.Add(m_FanSheChart);

            m_TouSheChart = new CommonPreview();
            m_TouSheChart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_TouSheChart.InitChat(iQuery);
            m_TouShePanel.Controls.Add(m_TouSheChart);
        }
        /// <summary>
        /// Unsubscribes all three charts so that cursor moves made in code do not re-enter the
        /// handler.
        /// </summary>
        private void RemoveAllCursorPosChangedEvent()
        {
            m_RuSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            m_FanSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            m_TouSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
        }
        private void AddAllCursorPosChangedEvent()
        {
            m_RuSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
            m_FanSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
            m_TouSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
        }
        /// <summary>
        /// Runs for a cursor move on any chart, but always starts from the incident chart, so a
        /// manual move on the other two charts is overwritten.
        /// </summary>
        private void ChartCursorPosChangedEvent(object sender = null, CursorPosChangedArgs e=null)
        {
            // ChangeCursorSelectPos below moves cursors; with the handlers removed those moves
            // cannot call back into this method.
            this.RemoveAllCursorPosChangedEvent(); 
            
            // 获取入射波数据
            CursorInfo cursorInfo = new CursorInfo();
            // Filled from the incident chart and later reused for the other two charts with only
            // nLeft1 changed.
            m_RuSheChart.GetCursorData(out cursorInfo);
            int nColorIndex = 0;
            double dLeft1 = 0, dRight2 = 0;
            long lcursorLMM, lchatMinXIndex, lchatMaxIndex, lCursorLMMOffset, lCursorMMOffset;
            CURSOR_TYPE tempType;
            // lcursorLMM is the chart's sample offset; adding the cursor's nSelectLeft1 gives an
            // absolute sample index.
            CommonChart.GetCursorData(m_RuSheChart.GetChat(), out nColorIndex, out dLeft1, out dRight2,
                    out lcursorLMM, out lchatMinXIndex, out lchatMaxIndex,
                    out lCursorLMMOffset, out lCursorMMOffset, out tempType);

            // 光标信息
            double t1 = (lcursorLMM + cursorInfo.nSelectLeft1) / hopkinson.SampleFreq;
            // Example: at 1,000,000 samples per second a cursor at sample 10000 gives t1 0.01, and
            // a 0.0004 delay gives t2 0.0104.
            double t2 = hopkinson.GetT2(t1);
            double t3 = hopkinson.GetT3(t1);

            // Converts the delayed times back to samples relative to each chart's own offset.
            CommonChart.GetCursorData(m_FanSheChart.GetChat(), out nColorIndex, out dLeft1, out dRight2,
                    out lcursorLMM, out lchatMinXIndex, out lchatMaxIndex,
                    out lCursorLMMOffset, out lCursorMMOffset, out tempType);
            // In the example t2 maps to sample 10400; with a reflected chart offset of 9800 the
            // cursor goes to 600.
            long lcursorLMM2 = (long)(t2 * hopkinson.SampleFreq) - lcursorLMM;
            CommonChart.GetCursorData(m_TouSheChart.GetChat(), out nColorIndex, out dLeft1, out dRight2,
                    out lcursorLMM, out lchatMinXIndex, out lchatMaxIndex,
                    out lCursorLMMOffset, out lCursorMMOffset, out tempType);
            long lcursorLMM3 = (long)(t3 * hopkinson.SampleFreq) - lcursorLMM;

            cursorInfo.nLeft1 = lcursorLMM2;
            m_FanSheChart.ChangeCursorSelectPos(cursorInfo);

            cursorInfo.nLeft1 = lcursorLMM3;
            m_TouSheChart.ChangeCursorSelectPos(cursorInfo);

            // Handlers are restored only after both cursors have been placed.
            this.AddAllCursorPosChangedEvent();
        }

        /// <summary>
        /// Points a chart at an aligned signal and shows the window from minIndex to maxIndex
        /// (relative to the data block) as seconds.
        /// </summary>
        private void SetTimeArea(CommonPreview commonPreview, long minIndex, long maxIndex, float sample, bool isIncident)
        {
            Signal csignal;
            if (isIncident)
            {
                // The incident aligned signal is also used for the reflected chart, since both
                // waves come from it.
                csignal = hopkinson.IncidentWaveHeaderAligningSignal;
                commonPreview.ChangeSelectLine(csignal, csignal.IsRealTime());
                commonPreview.GetChat().SendCmd(ChatCmd.CHAT_SET_SCALE_TYPE, SCALE_TYPE.SCALE_TYPE_CURVE);//设置数据模式，删除原来整体的启动 
            }
            else
            {
                csignal = hopkinson.PenetrableWaveHeaderAligningSignal;
                commonPreview.ChangeSelectLine(csignal, csignal.IsRealTime());
                commonPreview.GetChat().SendCmd(ChatCmd.CHAT_SET_SCALE_TYPE, SCALE_TYPE.SCALE_TYPE_CURVE);//设置数据模式，删除原来整体的启动
            }

            // Cut indexes are stored relative to the block, so nTotalDataPos is added back before
            // converting to time.
            minIndex += hopkinson.DataPos.nTotalDataPos;
            maxIndex += hopkinson.DataPos.nTotalDataPos;

            // Example: index 10200 at 1,000,000 samples per second is 0.0102 seconds.
            double dStartPos = minIndex / sample;
            double dEndPos = maxIndex / sample;
            PreviewInfo jifenFormInfo = new PreviewInfo();
            jifenFormInfo.InstantIndex = 0;
            jifenFormInfo.StartTime = dStartPos;
            jifenFormInfo.EndTime = dEndPos;
            jifenFormInfo.YellowLinePos = dEndPos;
            commonPreview.GetChat().SendCmd(ChatCmd.CHAT_CHANGE_TIME_AREA, new ChatMaxMinEventArgs(jifenFormInfo));
            
            //修改游标显示方式为双游标
            commonPreview.GetChat().SendCmd(ChatCmd.CHAT_CHANGE_CURSOR_TYPE, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);

            //改变游标的位置
            CursorInfo cursorInfo = new CursorInfo();
            cursorInfo.cursortype = (int)CURSOR_TYPE.CURSOR_TYPE_LEFTMOVE;
            // Places the movable left cursor at the start of the shown window.
            cursorInfo.nLeft1 = 0;
            commonPreview.ChangeCursorSelectPos(cursorInfo);

            commonPreview.GetChat().SendCmd(ChatCmd.CHAT_SET_CHARTSHELL_VIS, false);//隐藏曲线显示区滚动条
            commonPreview.GetChat().SendCmd(ChatCmd.CHAT_RESET_DEFAULT, null);
            commonPreview.GetChat().SendCmd(ChatCmd.CHAT_SET_CURSOR_VIS, false);//隐藏游标标识杆
        }


        /// <summary>
        /// Hides the reflected group for IncidenceTransmission and the transmitted group for
        /// IncidenceReflect, matching the waves the model zero-fills.
        /// </summary>
        private void UpdateControls(CalculateMethod method)
        {
            this.gbReflex.Visibility = 
                (method == CalculateMethod.IncidenceTransmission) 
                ? Visibility.Collapsed 
                : Visibility.Visible;
            this.gbPenetrable.Visibility =
                (method == CalculateMethod.IncidenceReflect)
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        /// <summary>
        /// Records the step the workflow came from; call it before the view loads.
        /// </summary>
        public void InitUI(HopkinsonStep lastStep)
        {
            m_LastHopkinsonStep = lastStep;
        }

        void BaselineSetView_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateControls(hopkinson.CalculateMethod);
            // With either aligned signal missing, the charts are left untouched and no cursor
            // handlers are attached.
            if (hopkinson.IncidentWaveHeaderAligningSignal == null || hopkinson.PenetrableWaveHeaderAligningSignal == null)
            {
                return;
            }

            // Unsubscribes first so the cursor resets in SetTimeArea do not run the sync handler.
            this.RemoveAllCursorPosChangedEvent();
            
            // 设置时间
            if (m_LastHopkinsonStep == HopkinsonStep.BaselineSet)
            {
                this.SetTimeArea(m_RuSheChart, hopkinson.IndexCutff[0, 0], hopkinson.IndexCutff[0, 1], hopkinson.SampleFreq, true);
                this.SetTimeArea(m_FanSheChart, hopkinson.IndexCutff[1, 0], hopkinson.IndexCutff[1, 1], hopkinson.SampleFreq, true);
                this.SetTimeArea(m_TouSheChart, hopkinson.IndexCutff[2, 0], hopkinson.IndexCutff[2, 1], hopkinson.SampleFreq, false);

                this.ChangeXDigitalCount(hopkinson.m_XDigitalCount);
                this.ChangeYDigitalCount(hopkinson.m_YDigialCount);
            }
            // Reached only when both aligned signals exist; the early return above leaves the
            // charts without cursor handlers.
            this.AddAllCursorPosChangedEvent();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Without both calculated signals the model's cuts are left unchanged.
            if (hopkinson.IncidentCalSignal == null || hopkinson.PenetrableCalSignal == null)
            {
                return;
            }

            int nColorIndex = 0;
            double dLeft1 = 0, dRight2 = 0;
            long lcursorLMM, lchatMinXIndex, lchatMaxIndex, lCursorLMMOffset, lCursorMMOffset;
            CURSOR_TYPE tempType;
            CursorInfo info = new CursorInfo();

            m_RuSheChart.GetCursorData(out info);
            CommonChart.GetCursorData(m_RuSheChart.GetChat(), out nColorIndex, out dLeft1, out dRight2,
                    out lcursorLMM, out lchatMinXIndex, out lchatMaxIndex,
                    out lCursorLMMOffset, out lCursorMMOffset, out tempType);
            // New head is the cursor's absolute sample; the tail is the stored tail turned back
            // into an absolute index, so only the head moves.
            this.UpdateWaveHeadTail(0, lcursorLMM + info.nSelectLeft1,
                hopkinson.IndexCutff[0, 1] + hopkinson.DataPos.nTotalDataPos);

            m_FanSheChart.GetCursorData(out info);
            CommonChart.GetCursorData(m_FanSheChart.GetChat(), out nColorIndex, out dLeft1, out dRight2,
                    out lcursorLMM, out lchatMinXIndex, out lchatMaxIndex,
                    out lCursorLMMOffset, out lCursorMMOffset, out tempType);
            this.UpdateWaveHeadTail(1, lcursorLMM + info.nSelectLeft1,
                hopkinson.IndexCutff[1, 1] + hopkinson.DataPos.nTotalDataPos);

            m_TouSheChart.GetCursorData(out info);
            CommonChart.GetCursorData(m_TouSheChart.GetChat(), out nColorIndex, out dLeft1, out dRight2,
                    out lcursorLMM, out lchatMinXIndex, out lchatMaxIndex,
                    out lCursorLMMOffset, out lCursorMMOffset, out tempType);
            // Transmitted wave is written last; each call can lower the model's common length
            // unless its wave is the ignored one.
            this.UpdateWaveHeadTail(2, lcursorLMM + info.nSelectLeft1,
                hopkinson.IndexCutff[2, 1] + hopkinson.DataPos.nTotalDataPos);
        }

        /// <summary>
        /// Orders the two positions so the model always receives min no greater than max, even when
        /// a cursor lies past the tail.
        /// </summary>
        private void UpdateWaveHeadTail(int waveID, long lpos1, long rpos1)
        {
            long min = lpos1 < rpos1 ? lpos1 : rpos1;
            long max = lpos1 < rpos1 ? rpos1 : lpos1;

            hopkinson.UpdateWaveHeadTail(waveID, min, max);
        }

        // 修改X轴的数字位数
        public void ChangeXDigitalCount(int digitalCount)
        {
            m_RuSheChart.GetChat().SendCmd(ChatCmd.CHAT_SET_X_AXIS_DIGITAL_COUNT, digitalCount);
            m_FanSheChart.GetChat().SendCmd(ChatCmd.CHAT_SET_X_AXIS_DIGITAL_COUNT, digitalCount);
            m_TouSheChart.GetChat().SendCmd(ChatCmd.CHAT_SET_X_AXIS_DIGITAL_COUNT, digitalCount);
        }
        // 修改Y轴的数字位数
        public void ChangeYDigitalCount(int digitalCount)
        {
            m_RuSheChart.GetChat().SendCmd(ChatCmd.CHAT_SET_Y_AXIS_DIGITAL_COUNT, digitalCount);
            m_FanSheChart.GetChat().SendCmd(ChatCmd.CHAT_SET_Y_AXIS_DIGITAL_COUNT, digitalCount);
            m_TouSheChart.GetChat().SendCmd(ChatCmd.CHAT_SET_Y_AXIS_DIGITAL_COUNT, digitalCount);
        }

        /// <summary>
        /// Unhooks cursor events, empties and disposes each host, then closes each chart and clears
        /// its field, in the same order for all three charts.
        /// </summary>
        public void Dispose()
        {
            this.RemoveAllCursorPosChangedEvent();

            this.m_RuShePanel.Controls.Clear();
            this.m_RuSheHost.Dispose();
            this.m_RuSheHost.Child = null;
            if (this.m_RuSheChart != null)
            {
                this.m_RuSheChart.CloseChat();
                this.m_RuSheChart = null;
            }

            this.m_FanShePanel.Controls.Clear();
            this.m_FanSheHost.Dispose();
            this.m_FanSheHost.Child = null;
            if (this.m_FanSheChart != null)
            {
                this.m_FanSheChart.CloseChat();
                this.m_FanSheChart = null;
            }

            this.m_TouShePanel.Controls.Clear();
            this.m_TouSheHost.Dispose();
            this.m_TouSheHost.Child = null;
            if (this.m_TouSheChart != null)
            {
                this.m_TouSheChart.CloseChat();
                this.m_TouSheChart = null;
            }
        }
    }
}
