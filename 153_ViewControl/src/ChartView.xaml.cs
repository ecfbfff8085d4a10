/*
 * Shows one series of statistics from a PlaneChannelParam in a chart, chosen through two combo
 * boxes: a measure point and a line. SetParam must run first, because it binds the parameter
 * object, fills both boxes and creates the chart. A change in either box, or the parameter
 * object's RefreshChartView event, calls RefreshChartView. That method maps the selection to a
 * table entry and a series index, fetches the StatData, builds a new Signal, fills it through
 * FillData and hands it to the chart. Dispose detaches from the parameter object and closes the
 * chart.
 */
using System.Collections.Generic;
using Algorithm;
using ObdeVio;
using System;
using System.Windows;
using System.Drawing;
using Common;
using Display;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for ChartView.xaml
    /// </summary>
    public partial class ChartView
    {
        /// <summary>
        /// Bound by SetParam and read by RefreshChartView and Dispose, so both of those need
        /// SetParam to have run.
        /// </summary>
        PlaneChannelParam m_PlaneChannelParam;
        protected PreviewControl.CommonPreview m_Chart = null;//详细数据Chart
        protected Algorithm.Signal m_Signal;//详细数据Signal

        /// <summary>
        /// 构造
        /// </summary>
        public ChartView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_PlaneChannelParam"></param>
        public void SetParam(PlaneChannelParam _PlaneChannelParam)
        {
            // The handlers are detached before InitUI and reattached after it, so clearing the
            // boxes and setting SelectedIndex to 0 does not trigger refreshes while the lists are
            // half built.
            RemoveEvent();
            m_PlaneChannelParam = _PlaneChannelParam;
            m_PlaneChannelParam.RefreshChartView += m_PlaneChannelParam_RefreshChartView;
            InitUI();
            AddEvent();
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        void m_PlaneChannelParam_RefreshChartView()
        {
            RefreshChartView();
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            //创建chart控件
            CreateChart();

            //测点
            cbMeasurePoint.Items.Clear();
            // Each table entry yields two measure points built from its ID and marked with "*": ID
            // 3 gives "7*" and "8*", so ID 0 gives points 1 and 2.
            foreach (var item in m_PlaneChannelParam.m_lstTableParam)
            {
                cbMeasurePoint.Items.Add((item.ID * 2 + 1).ToString() + "*");
                cbMeasurePoint.Items.Add((item.ID * 2 + 2).ToString() + "*");
            }
            cbMeasurePoint.SelectedIndex = 0;

            //线
            cbLine.Items.Clear();
            // RefreshChartView uses the selected position, 0 to 2, to choose the series; the
            // localized text is used only in the signal name.
            cbLine.Items.Add(MultiLanguage.GetText(51477));
            cbLine.Items.Add(MultiLanguage.GetText(51478));
            cbLine.Items.Add(MultiLanguage.GetText(51479));
            cbLine.SelectedIndex = 0;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            cbMeasurePoint.SelectionChanged -= cbMeasurePoint_SelectionChanged;
            cbLine.SelectionChanged -= cbLine_SelectionChanged;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            cbMeasurePoint.SelectionChanged += cbMeasurePoint_SelectionChanged;
            cbLine.SelectionChanged += cbLine_SelectionChanged;
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbLine_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RefreshChartView();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbMeasurePoint_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RefreshChartView();
        }

        /// <summary>
        /// 刷新Chart
        /// </summary>
        private void RefreshChartView()
        {
            // Either box may be empty, for example when the parameter object has no table entries,
            // and then nothing is drawn.
            if (cbLine.SelectedIndex == -1 || cbMeasurePoint.SelectedIndex == -1)
                return;
            var bigIdx = m_PlaneChannelParam.m_BigProjectIdx;//确定预览子项大工程的索引
            var smallIdx = m_PlaneChannelParam.m_SmallProjectIdx;//确定预览子项小工程的索引
            var lineIdx = cbLine.SelectedIndex;//线索引
            var measurePoint = cbMeasurePoint.SelectedItem.ToString();//测点
            // Replacing "*" with a space leaves trailing whitespace, which Convert.ToInt32
            // accepts, so this gives back the point number built in InitUI.
            var measurePointIdx = Convert.ToInt32(measurePoint.Replace('*', ' '));//真实的测点
            var pipelinesPoint = 0;//管线索引
            var changeSecectPoint = 0;//线+3
            if (measurePointIdx % 2 != 0)
            {
                pipelinesPoint = (measurePointIdx - 1) / 2;
                changeSecectPoint = lineIdx;
            }
            else
            {
                pipelinesPoint = (measurePointIdx - 2) / 2;
                changeSecectPoint = lineIdx + 3;
            }
            //计算面向过程服务数据
            var tableParam = m_PlaneChannelParam.GetTableParamById(pipelinesPoint);
            // If the ID matches no table entry, the chart keeps what it showed before.
            if (tableParam == null)
                return;
            StatData statData = tableParam.GetStatData(bigIdx, smallIdx, changeSecectPoint, false);

            //构建signal
            string signalName = measurePoint + "_" + cbLine.SelectedItem.ToString();
            // Each refresh replaces the previous Signal with a new one, sized to the number of
            // values and named from the point text and the line text, for example "7*_" followed
            // by the line name.
            m_Signal = CreateSignal(signalName, statData.m_lstData.Count, MultiLanguage.GetText(51500));
            //填充数据
            FillData(statData.m_lstData);
            //绘制
            m_Chart.ChangeSelectLine(m_Signal, true);
        }

        /// <summary>
        /// 创建signal
        /// </summary>
        /// <param name="signalName"></param>
        /// <param name="blockCount"></param>
        /// <param name="yUnit"></param>
        /// <returns></returns>
        protected Algorithm.Signal CreateSignal(string signalName,int blockCount,string yUnit)
        {
            // Builds an offline signal drawn in red, with a fixed Y range of -10000 to 10000 and
            // an empty data buffer; the serial buffer is sized to blockCount after Reset.
            Algorithm.Signal signal = new Algorithm.Signal();
            signal.GetAttri().m_StateValid = 0;
            signal.SetColor(System.Drawing.Color.Red.ToArgb());
            signal.SetUnit(yUnit);
            signal.SetSampleFreq(1, 1);
            signal.SetMacAndChnID(0, 0, 0, 0, 0);
            signal.SetXUnit("次数");
            signal.ChangeSignalName(signalName);
            signal.SetMaxMinCoordValue(10000, -10000);
            signal.SetSignalType(1);
            signal.SetDataBuffer(new Algorithm.DataBuffer(0));
            signal.SetSerialNumber(new Guid().ToString());
            signal.SetOnLineStatus(false);
            signal.ChangeReadType(true);
            signal.Reset();
            signal.SetSerialBufferSize( blockCount);
            return signal;
        }

        /// <summary>
        /// 创建chart
        /// </summary>
        private void CreateChart()
        {
            // The chart control is created only once and is kept across SetParam calls, while the
            // signal hand-off and the commands below run on every call.
            if (m_Chart == null)
            {
                m_Chart = new PreviewControl.CommonPreview();
                m_Chart.InitChat(null);
                //设置x预览
                ChartStyleParamSet chartParam = new ChartStyleParamSet();
                chartParam.SetStyle(CHART_STYLE.DEFAULT, true);
                m_Chart.GetChat().SetStyleParam(chartParam.GetStyle());
                // The chart is a Windows Forms control, added to m_ChartPanel and docked to fill
                // it.
                m_ChartPanel.Controls.Add(m_Chart);
                m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            m_Chart.ChangeSelectLine(m_Signal, true);
            SendCmd();
        }

        /// <summary>
        /// 发送命令
        /// </summary>
        protected void SendCmd()
        {
            // Sends four display settings to the chart's inner object: automatic scale, a double
            // cursor, and the two flag options that follow.
            ExtFun.SendCmd(m_Chart.GetChat(), (int)CmdExecuter.ExecuterEvent.ESetScaleType, SCALE_TYPE.SCALE_TYPE_AUTO, null);
            ExtFun.SendCmd(m_Chart.GetChat(), (int)CmdExecuter.ExecuterEvent.ESetCursorType, CURSOR_TYPE.CURSOR_TYPE_DOUBLE, null);
            ExtFun.SendCmd(m_Chart.GetChat(), (int)CmdExecuter.ExecuterEvent.ESetXCoorMaxMinRangeMode, false, null);
            ExtFun.SendCmd(m_Chart.GetChat(), (int)CmdExecuter.ExecuterEvent.ESetHistDataCursorMove, true, null);
        }

        /// <summary>
        /// 设置坐标轴
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetXCoorMinMax(double min, double max)
        {
            ExtFun.SendCmd(m_Chart.GetChat(), (int)CmdExecuter.ExecuterEvent.ESetXCoorMaxMinValue, min, max);
        }

        /// <summary>
        /// 向chart中填入数据
        /// </summary>
        /// <param name="data"></param>
        public void FillData(List<float> data)
        {
            // The buffer is reset before saving. An empty list skips the save but still fires the
            // change event, and the X range then runs from 0 to 0; otherwise it runs from 0 to the
            // value count divided by the sample frequency.
            m_Signal.ResetBuffer();
            if (data.Count > 0)
                m_Signal.SaveSerialDataToBuffer(0, 1, data.Count, data.ToArray(), 0, false);
            m_Signal.FireDataChangedEvent(false);
            SetXCoorMinMax(0, data.Count / m_Signal.GetSampleFreq());
        }

        /// <summary>
        /// Drops the current signal and passes null to the chart; FillData uses m_Signal, so it
        /// needs a new signal from RefreshChartView before it runs again.
        /// </summary>
        public void ClearChat()
        {
            m_Signal = null;
            m_Chart.ChangeSelectLine(m_Signal, true);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Detaches from the parameter object given to SetParam, empties the panel, closes and
            // disposes the chart if one exists, then disposes m_Host.
            m_PlaneChannelParam.RefreshChartView -= m_PlaneChannelParam_RefreshChartView;
            m_ChartPanel.Controls.Clear();
            //释放占有内存的信号
            if (m_Chart != null)
            {
                m_Chart.CloseChat();
                m_Chart.Dispose();
                m_Chart = null;
            }
            m_Host.Dispose();
        }
    }
}
