/*
 * Shows three CommonPreview charts for setting baselines on the calculated Hopkinson signals and
 * keeps their cursors moving together. When the view loads after the WaveSnapshot step, each chart
 * is zoomed to its cut-off window from IndexCutff and switched to time cursors. When the view
 * unloads, the cursor span of each chart is averaged over X1 or X2 to fill the three Baselines
 * entries, which SaveWaveHeaderAligningSignalData then stores. InitUI has to run before loading,
 * because Loaded checks the step it records; Dispose tears down the charts and their hosts.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PreviewControl;
using FenbeVel;
using Algorithm;
using Display;
using ViewControl.Properties;

namespace ViewControl.Views
{
    /// <summary>
    /// BaselineSetView.xaml 的交互逻辑
    /// </summary>
    public partial class BaselineSetView : UserControl
    {
        /// <summary>
        /// The three charts are positional: rows 0, 1 and 2 of IndexCutff and Baselines map to
        /// m_RuSheChart, m_FanSheChart and m_TouSheChart in that order.
        /// </summary>
        private CommonPreview m_RuSheChart  = null;
        private CommonPreview m_FanSheChart = null;
        private CommonPreview m_TouSheChart = null;
        private HopkinsonModel hopkinson = null;
        /// <summary>
        /// The step the workflow came from; set by InitUI and checked on Loaded.
        /// </summary>
        private HopkinsonStep m_LastHopkinsonStep;
        public BaselineSetView(HopkinsonModel hopkinsonModel, IQuery iQuery)
        {
            InitializeComponent();
            hopkinson = hopkinsonModel;
            CreateChart(iQuery);
            this.Loaded += BaselineSetView_Loaded;
        }

        /// <summary>
        /// Each chart fills its WinForms panel and is initialised with the same query object.
        /// </summary>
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

        private void RemoveAllCursorPosChangedEvent()
        {
            m_RuSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            m_FanSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            m_TouSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
        }

        /// <summary>
        /// 添加所有的
        /// </summary>
        private void AddAllCursorPosChangedEvent()
        {
            m_RuSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
            m_FanSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
            m_TouSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
        }

        /// <summary>
        /// Returns the charts other than the one given; a chart that is not one of the three yields
        /// all three.
        /// </summary>
        private List<CommonPreview> GetNeedSetChart(CommonPreview commonPreview)
        {
            List<CommonPreview> retVal = new List<CommonPreview>();
            if(m_RuSheChart != commonPreview)
            {
                retVal.Add(m_RuSheChart);
            }
            if (m_FanSheChart != commonPreview)
            {
                retVal.Add(m_FanSheChart);
            }
            if (m_TouSheChart != commonPreview)
            {
                retVal.Add(m_TouSheChart);
            }
            return retVal;
        }
        
        /// <summary>
        /// 一个图形游标发生移动，其他两个游标需要联动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChartCursorPosChangedEvent(object sender = null, CursorPosChangedArgs e = null)
        {
            // Handlers stay removed while the other charts are moved, so cursor changes made here
            // do not re-enter this method; they are attached again at the end.
            RemoveAllCursorPosChangedEvent();

            CursorInfo cursorInfo = default(CursorInfo);
            // The source chart is found through the event's chat, whose m_Parent is the
            // CommonPreview, and its cursor state is copied unchanged to the other two.
            CommonPreview commonPreview = e.m_Chat.m_Parent as CommonPreview;
            commonPreview.GetCursorData(out cursorInfo);

            //获取所有需要设置的窗体，并且设置游标
            List<CommonPreview> lChart = GetNeedSetChart(commonPreview);
            foreach(CommonPreview common in lChart)
            {
                common.ChangeCursorSelectPos(cursorInfo);
            }


            AddAllCursorPosChangedEvent();
        }

        /// <summary>
        /// 进入窗口时设置波形的放大缩小窗口
        /// </summary>
        /// <param name="commonPreview"></param>
        /// <param name="minIndex"></param>
        /// <param name="maxIndex"></param>
        /// <param name="sample"></param>
        /// <param name="isIncident"></param>
        private void SetTimeArea(CommonPreview commonPreview, long minIndex, long maxIndex, float sample, bool isIncident)
        {
            // The incident flag picks which calculated signal the chart shows; in both cases the
            // view is then centred with SCALE_CENTRE.
            if(isIncident)
            {
                Signal signal = hopkinson.IncidentCalSignal;
                commonPreview.ChangeSelectLine(signal, signal.IsRealTime());
                ExtFun.SendCmd(commonPreview.GetChat(), (int)COMMAND_TYPE.COMMAND_SCALE, SCALE_TYPE.SCALE_CENTRE, null);
            }
            else
            {
                Signal signal = hopkinson.PenetrableCalSignal;
                commonPreview.ChangeSelectLine(signal, signal.IsRealTime());
                ExtFun.SendCmd(commonPreview.GetChat(), (int)COMMAND_TYPE.COMMAND_SCALE, SCALE_TYPE.SCALE_CENTRE, null);
            }
            //直接用时间窗口
            minIndex = minIndex + hopkinson.DataPos.nTotalDataPos;
            maxIndex = maxIndex + hopkinson.DataPos.nTotalDataPos;
            // Both indices were shifted by DataPos.nTotalDataPos above, and dividing by the sample
            // rate turns them into seconds. Example: 1000 to 3000 with nTotalDataPos 500 at 100000
            // samples per second gives 0.015 s to 0.035 s.
            double tmpStart = minIndex / sample;
            double tmpEnd = maxIndex / sample;

            // The start and end times set the range loaded into the chart.
            PreviewInfo pi = new PreviewInfo();
            pi.InstantIndex = 0;
            pi.StartTime = tmpStart;
            pi.EndTime = tmpEnd;
            //黄色游标放置在末尾
            pi.YellowLinePos = tmpEnd;
            ExtFun.SendCmd(commonPreview.GetChat(), (int)COMMAND_TYPE.COMMAND_LOAD_MAXMINCHAT, new ChatMaxMinEventArgs(pi), null);
            //切换到时间游标
            ExtFun.SendCmd(commonPreview.GetChat(), (int)COMMAND_TYPE.COMMAND_CLICK_CURSOR, CURSOR_TYPE.CURSOR_TIME, null);
            //y游标全部隐藏
            ExtFun.SendCmd(commonPreview.GetChat(), (int)COMMAND_TYPE.COMMAND_TAG_CHANGE, false, null);
            //设置为可设置模式，不然会变成可截取模式
            ExtFun.SendCmd(commonPreview.GetChat(), (int)COMMAND_TYPE.COMMAND_IDENTIFYINFO_VIEWMODE, 2, true);
            //刷新一下界面，让所有的效果显示出来
            ExtFun.SendCmd(commonPreview.GetChat(), (int)COMMAND_TYPE.COMMAND_DRAWCHANGE, null, null);
            //重绘一下界面，避免还没有拉伸前，基线显示不出来
            ExtFun.SendCmd(commonPreview.GetChat(), (int)COMMAND_TYPE.COMMAND_RECALC, false, null);
        }

        private void UpdateControls(CalculateMethod method)
        {
            // IncidenceTransmission hides gbReflex, IncidenceReflect hides gbPenetrable, and any
            // other method shows both.
            gbReflex.Visibility = method == CalculateMethod.IncidenceTransmission ? Visibility.Collapsed : Visibility.Visible;
            gbPenetrable.Visibility = (method == CalculateMethod.IncidenceReflect) ? Visibility.Collapsed : Visibility.Visible;
        }
        /// <summary>
        /// 设置流程随着进入窗口时进行该功能，模拟在page2的时候进入
        /// </summary>
        public void InitUI(HopkinsonStep lastStep)
        {
            // Only records the step; the charts are configured on Loaded, which compares it with
            // WaveSnapshot.
            m_LastHopkinsonStep = lastStep;
        }
        /// <summary>
        /// 窗口加载之后的数据初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaselineSetView_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateControls(hopkinson.CalculateMethod);
            // Without both calculated signals the charts are left unconfigured and no cursor
            // handlers are attached.
            if (null == hopkinson.IncidentCalSignal || null == hopkinson.PenetrableCalSignal)
            {
                return;
            }

            // Handlers stay detached while the charts are configured, so cursor changes made
            // during set-up are not mirrored between charts.
            RemoveAllCursorPosChangedEvent();

            if (m_LastHopkinsonStep == HopkinsonStep.WaveSnapshot)
            {
                // Rows 0 and 1 of IndexCutff both show the incident calculated signal; row 2 shows
                // the penetrable one.
                SetTimeArea(m_RuSheChart, hopkinson.IndexCutff[0, 0], hopkinson.IndexCutff[0, 1], hopkinson.SampleFreq, true);
                SetTimeArea(m_FanSheChart, hopkinson.IndexCutff[1, 0], hopkinson.IndexCutff[1, 1], hopkinson.SampleFreq, true);
                SetTimeArea(m_TouSheChart, hopkinson.IndexCutff[2, 0], hopkinson.IndexCutff[2, 1], hopkinson.SampleFreq, false);
                ChangeXDigitalCount(hopkinson.m_XDigitalCount);
                ChangeYDigitalCount(hopkinson.m_YDigialCount);
            }

            AddAllCursorPosChangedEvent();
        }

        /// <summary>
        /// 回退页面前需要进行一定的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Same guard as on load: no baselines are computed without both calculated signals.
            if (null == hopkinson.IncidentCalSignal || null == hopkinson.PenetrableCalSignal)
            {
                return;
            }

            //需要更新基线
            int nwndSel = 0;
            double uValue1 = 0,uValue2 = 0;
            long llSelectBeginOldVal,llSelectEndOldVal,llSelectBeginOldRightVal,llSelectBeginNewRightVal,llSelectEndOldRightVal,llSelectEndNewRightVal;
            CURSOR_TYPE nSelCurType;
            CommonChart.GetCursorData(m_RuSheChart.GetChat(), out nwndSel, out uValue1, out uValue2, out llSelectBeginOldVal,
                                out llSelectBeginOldRightVal, out llSelectBeginNewRightVal, out llSelectEndOldRightVal, out llSelectEndNewRightVal,
                                out nSelCurType);
            // Each baseline averages the samples between the begin cursor's old and new right
            // positions, both offset by llSelectBeginOldVal; the first two charts read X1 and the
            // third reads X2.
            hopkinson.Baselines[0] = GetAvg(hopkinson.X1, llSelectBeginOldVal + llSelectBeginOldRightVal, llSelectBeginOldVal + llSelectBeginNewRightVal);
            CommonChart.GetCursorData(m_FanSheChart.GetChat(), out nwndSel, out uValue1, out uValue2, out llSelectBeginOldVal,
                                out llSelectBeginOldRightVal, out llSelectBeginNewRightVal, out llSelectEndOldRightVal, out llSelectEndNewRightVal,
                                out nSelCurType);
            hopkinson.Baselines[1] = GetAvg(hopkinson.X1, llSelectBeginOldVal + llSelectBeginOldRightVal, llSelectBeginOldVal + llSelectBeginNewRightVal);
            CommonChart.GetCursorData(m_TouSheChart.GetChat(), out nwndSel, out uValue1, out uValue2, out llSelectBeginOldVal,
                                out llSelectBeginOldRightVal, out llSelectBeginNewRightVal, out llSelectEndOldRightVal, out llSelectEndNewRightVal,
                                out nSelCurType);
            hopkinson.Baselines[2] = GetAvg(hopkinson.X2, llSelectBeginOldVal + llSelectBeginOldRightVal, llSelectBeginOldVal + llSelectBeginNewRightVal);

            // Called once all three Baselines entries have been updated.
            hopkinson.SaveWaveHeaderAligningSignalData();
        }
        /// <summary>
        /// 获取基线
        /// </summary>
        /// <param name="data"></param>
        /// <param name="lpos1"></param>
        /// <param name="rpos1"></param>
        /// <returns></returns>
        private float GetAvg(float[] data,long lpos1,long rpos1)
        {
            // The two positions may arrive in either order, so they are sorted and the span is
            // their difference; an empty span gives 0. Example: 1200 and 1100 with nTotalDataPos
            // 1000 average data[100] through data[199] over 100 samples.
            long lpos = lpos1 < rpos1 ? lpos1 : rpos1;
            long rpos = lpos1 < rpos1 ? rpos1 : lpos1;
            long dif = rpos - lpos;
            if(1 > dif)
            {
                return 0;
            }
            float sum = 0;
            for(int i = 0; i < dif;++i)
            {
                // Positions are absolute, so DataPos.nTotalDataPos, the same offset SetTimeArea
                // adds, is subtracted to index the array.
                sum += data[lpos - hopkinson.DataPos.nTotalDataPos + i];
            }
            return sum / dif;
        }
        /// <summary>
        /// 修改标线X方向的点位个数
        /// </summary>
        /// <param name="digitalCount"></param>
        public void ChangeXDigitalCount(int digitalCount)
        {
            // The same count goes to all three charts.
            ExtFun.SendCmd(m_RuSheChart.GetChat(), (int)COMMAND_TYPE.COMMAND_IDENTIFYINFO_XDIGITALCOUNT, digitalCount, null);
            ExtFun.SendCmd(m_FanSheChart.GetChat(), (int)COMMAND_TYPE.COMMAND_IDENTIFYINFO_XDIGITALCOUNT, digitalCount, null);
            ExtFun.SendCmd(m_TouSheChart.GetChat(), (int)COMMAND_TYPE.COMMAND_IDENTIFYINFO_XDIGITALCOUNT, digitalCount, null);
        }
        /// <summary>
        /// 修改标线Y方向的点位个数
        /// </summary>
        /// <param name="digitalCount"></param>
        public void ChangeYDigitalCount(int digitalCount)
        {
            ExtFun.SendCmd(m_RuSheChart.GetChat(), (int)COMMAND_TYPE.COMMAND_IDENTIFYINFO_YDIGITALCOUNT, digitalCount, null);
            ExtFun.SendCmd(m_FanSheChart.GetChat(), (int)COMMAND_TYPE.COMMAND_IDENTIFYINFO_YDIGITALCOUNT, digitalCount, null);
            ExtFun.SendCmd(m_TouSheChart.GetChat(), (int)COMMAND_TYPE.COMMAND_IDENTIFYINFO_YDIGITALCOUNT, digitalCount, null);
        }
        /// <summary>
        /// 控件析构
        /// </summary>
        public void Dispose()
        {
            // Handlers are removed first, while all three charts still exist.
            RemoveAllCursorPosChangedEvent();

            m_RuShePanel.Controls.Clear();
            // Each panel is emptied and its host disposed before its chart is closed and the field
            // cleared; the same sequence repeats for the other two charts.
            m_RuSheHost.Dispose();
            m_RuSheHost.Child = null;
            if (null != m_RuSheChart)
            {
                m_RuSheChart.CloseChat();
                m_RuSheChart = null;
            }

            m_FanShePanel.Controls.Clear();
            m_FanSheHost.Dispose();
            m_FanSheHost.Child = null;
            if (null != m_FanSheChart)
            {
                m_FanSheChart.CloseChat();
                m_FanSheChart = null;
            }

            m_TouShePanel.Controls.Clear();
            m_TouSheHost.Dispose();
            m_TouSheHost.Child = null;
            if (null != m_TouSheChart)
            {
                m_TouSheChart.CloseChat();
                m_TouSheChart = null;
            }
        }
    }
}
