/*
 * Dialog that lets the user look over a signal's result and change it, either by stepping through
 * a supplied list of automatic results or by computing new results over a time window picked by
 * hand. SetParam must run before the dialog is used, because every handler reads the signal, the
 * result lists and the minimum amplitude that it stores. In auto mode the time chart is limited to
 * the current result's time range and the FFT chart shows the spectrum at the result's time. In
 * hand mode the whole signal is shown, and the visible window of the time chart, reported through
 * TimeChartXCoorChanged, is what btnCal_Click analyses. A 3D chart can also show block-by-block
 * spectra over that window. Confirming writes the chosen result back to the WpfSignalResult and
 * sets IsOK before the window closes.
 */
using Algorithm;
using BRARENIA;
using ObdeVio;
using Display;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ViewControl;

namespace MilaRix
{
    /// <summary>
    /// ModifyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyWindow : Window
    {
        /// <summary>
        /// Decimal digits shown on each of the three 3D chart axes.
        /// </summary>
        private const int ThreeDChartDigitalCount = 3;
        /// <summary>
        /// Refresh3DChart draws nothing when the visible window holds fewer whole analysis blocks
        /// than this, and it caps the count at ThreeDChartMaxBlockCount.
        /// </summary>
        private const int ThreeDChartMinBlockCount = 2;
        private const int ThreeDChartMaxBlockCount = 256;

        private CommonPreview m_TimeChart;
        private CommonPreview m_FFTChart;
        private WpfSignalResult m_WpfSignalResult;

        private ModifyParam m_ModifyParam;
        private FFTCal m_FFTCal;

        /// <summary>
        /// Position in m_lstAutoResultInfo. It changes only through the previous and next buttons,
        /// whose enabled state keeps it inside the list.
        /// </summary>
        private int m_AutoResultIndex;
        private List<ResultInfo> m_lstAutoResultInfo;

        /// <summary>
        /// -1 until a manual calculation returns at least one result, then 0. It is read only while
        /// m_lstHandResultInfo is non-empty.
        /// </summary>
        private int m_HandResultIndex;
        /// <summary>
        /// Minimum amplitude from SetParam. It is passed both to the manual calculation and to
        /// SetResult in hand mode.
        /// </summary>
        private float m_MinAmp;
        /// <summary>
        /// Last visible time window reported by the time chart. It stays null until the chart first
        /// changes, and while it is null the manual calculation and the 3D chart do nothing.
        /// </summary>
        private PreviewInfo m_PreviewInfo;
        private List<ResultInfo> m_lstHandResultInfo;

        /// <summary>
        /// Becomes true only when the user confirms, so after the window closes it tells whether a
        /// result was written back.
        /// </summary>
        public bool IsOK { get; set; }

        public ModifyWindow()
        {
            InitializeComponent();
            m_HandResultIndex = -1;
            IsOK = false;

            m_ModifyParam = new ModifyParam();
            m_FFTCal = new FFTCal();
            m_lstHandResultInfo = new List<ResultInfo>();

            cmbMode.ItemsSource = m_ModifyParam.GetListMode();
            cmbAnalysisBlockSize.ItemsSource = m_ModifyParam.GetListAnalysisBlockSize();

            InitChart();
            Init3DChart();
            // Closed releases the chart hosts and detaches handlers. Dragging the window is
            // handled by the mouse handler.
            Closed += ModifyWindow_Closed;
            MouseLeftButtonDown += WindowBorder_MouseLeftButtonDown;
        }

        private void Init3DChart()
        {
            m_threeChart.ViewType = ObdeVio.AxisStyle.XYZ;
            m_threeChart.XDigits = ThreeDChartDigitalCount;
            m_threeChart.YDigits = ThreeDChartDigitalCount;
            m_threeChart.ZDigits = ThreeDChartDigitalCount;

            // Five colours, running from blue to red, used by the 3D chart for its colour scale.
            m_threeChart.Pigments = new List<System.Windows.Media.Color>
            {
                System.Windows.Media.Colors.Blue,
                System.Windows.Media.Colors.Cyan,
                System.Windows.Media.Colors.Lime,
                System.Windows.Media.Colors.Yellow,
                System.Windows.Media.Colors.Red
            };
            m_threeChart.XAxisTitle = ObdeVio.MultiLanguage.GetText(2455);
            m_threeChart.YAxisTitle = ObdeVio.MultiLanguage.GetText(2454);
            m_threeChart.InfoFormat = ObdeVio.MultiLanguage.GetText(2457);
        }

        private void Refresh3DChart()
        {
            // The 3D chart is built only while its checkbox is ticked. ck3DChart_Click calls this
            // again when the box is ticked.
            if (!ck3DChart.IsChecked.Value)
            {
                return;
            }
            if (m_PreviewInfo == null)
            {
                return;
            }
            List<List<System.Windows.Media.Media3D.Point3D>> xyzPoints = new List<List<System.Windows.Media.Media3D.Point3D>>();
            Signal iSignal = m_WpfSignalResult.GetSignal();
            int analysisBlockSize = m_ModifyParam.GetAnalysisBlockSize();
            float freqSample = iSignal.GetSampleFreq();
            // Converts the visible window from seconds to samples. For example, a window from 1.0
            // s to 3.0 s at 10240 Hz gives a start of 10240 and a size of 20480 samples.
            long sampleStart = (long)(m_PreviewInfo.StartTime * freqSample);
            long size = (long)((m_PreviewInfo.EndTime - m_PreviewInfo.StartTime) * freqSample);
            // Only whole blocks are used. With the numbers above and a block size of 1024, that
            // gives 20 blocks, and any remainder is dropped.
            int blockCount = (int)(size / analysisBlockSize);
            if (blockCount < ThreeDChartMinBlockCount)
            {
                return;
            }
            if (blockCount > ThreeDChartMaxBlockCount)
            {
                blockCount = ThreeDChartMaxBlockCount;
            }
            m_threeChart.XDataCount = blockCount;
            float[] data = null;
            float[] covertData = null;
            long curSampleStart = sampleStart;

            // Points taken from each block's spectrum. For a block size of 1024, 1024 / 2.56 =
            // 400, so 401 points are drawn.
            int drawCount = (int)(analysisBlockSize / 2.56) + 1;
            for (int i = 0; i < blockCount; i++)
            {
                // Blocks are read one after another from the window start. The start is advanced
                // before the empty-data check, so an empty read still moves on to the next block.
                iSignal.ReadSerialDataFromFile(0, curSampleStart, analysisBlockSize, ref data, ref covertData, false);
                curSampleStart += analysisBlockSize;
                if (data == null || data.Length == 0)
                {
                    continue;
                }
                // The time is taken after the start has been advanced, so each block is plotted at
                // the time where it ends.
                float time = curSampleStart / freqSample;
                m_FFTCal.CalFFT(data);
                // Each call adds one time slice: one point per frequency index, with x = time, y =
                // frequency from GetXData and z = the data array after CalFFT.
                FillData(data, m_FFTCal.GetXData(), time, xyzPoints, drawCount);
            }
            // xyzPoints is built fresh on every refresh, so the chart always shows only the
            // current window.
            m_threeChart.UpdateView(xyzPoints);
        }

        private void FillData(float[] data, float[] freqData, float time, List<List<System.Windows.Media.Media3D.Point3D>> xyzPoints, int count)
        {
            try
            {
                // The first slice creates one inner list per frequency index. Later slices append
                // to those lists in the same order.
                if (xyzPoints.Count == 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        List<System.Windows.Media.Media3D.Point3D> item = new List<System.Windows.Media.Media3D.Point3D>
                        {
                          new System.Windows.Media.Media3D.Point3D(time,freqData[i],data[i])
                        };
                        xyzPoints.Add(item);
                    }
                }
                else
                {
                    // When an inner list already holds XDataCount points or more, enough of its
                    // oldest points are removed that it holds XDataCount - 1 before the append.
                    // For example, with XDataCount 4 and 4 points, rmCount is 0, one point is
                    // removed and one is added, leaving 4.
                    int rmCount = xyzPoints[0].Count - m_threeChart.XDataCount;
                    if (rmCount >= 0)
                    {
                        xyzPoints.ForEach(F => { F.RemoveRange(0, rmCount + 1); });
                    }
                    for (int i = 0; i < count; i++)
                    {
                        xyzPoints[i].Add(new System.Windows.Media.Media3D.Point3D(time, freqData[i], data[i]));
                    }
                }
            }
            catch
            {
            }
        }

        private void InitChart()
        {
            m_TimeChart = ChartHelper.CreateChart();
            m_TimeChart.Dock = System.Windows.Forms.DockStyle.Fill;
            Chat chat = m_TimeChart.GetChat();
            // Only the time chart reports range changes. The FFT chart is redrawn solely through
            // RefreshChart.
            chat.ChatMaxMinChanged += TimeChartXCoorChanged;
            m_TimePanel.Controls.Add(m_TimeChart);

            m_FFTChart = ChartHelper.CreateChart();
            m_FFTChart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_FFTPanel.Controls.Add(m_FFTChart);
        }

        /// <summary>
        /// 时域图横坐标改变触发
        /// </summary>
        private bool TimeChartXCoorChanged(object obj, ChatMaxMinEventArgs args)
        {
            PreviewInfo pInfo = args.m_PreviewInfo;
            // The window is stored in both modes, because the 3D chart and the manual calculation
            // depend on it.
            m_PreviewInfo = pInfo;
            Refresh3DChart();
            // In hand mode the user may view any part of the signal, so no limits are applied.
            if (m_ModifyParam.GetMode() == ModifyParam.HandMode)
            {
                return true;
            }
            ResultInfo result = GetResult(m_AutoResultIndex);
            float startTime, endTime;
            // In auto mode the view is kept inside the current result's time range. For example,
            // with a range of 2–5 s, a request for 1–6 s is narrowed to 2–5 s.
            m_WpfSignalResult.GetMinMaxTime(result, out startTime, out endTime);
            bool isNeedChangeArea = false;

            if (pInfo.StartTime < startTime)
            {
                pInfo.StartTime = startTime;
                isNeedChangeArea = true;
            }
            if (pInfo.EndTime > endTime)
            {
                pInfo.EndTime = endTime;
                isNeedChangeArea = true;
            }
            // The yellow line is only limited from above, at the end of the range.
            if (pInfo.YellowLinePos > endTime)
            {
                pInfo.YellowLinePos = endTime;
                isNeedChangeArea = true;
            }
            // The chart is written back only when a value was actually narrowed. The method
            // returns true on every path.
            if (!isNeedChangeArea)
            {
                return true;
            }
            m_TimeChart.SetTimeArea(pInfo);
            return true;
        }

        internal void SetParam(WpfSignalResult signalResult, float minAmp, List<ResultInfo> lstResultInfo)
        {
            // Handlers are detached while the combo boxes are set from code, so those assignments
            // do not trigger mode or block-size changes. AddEvent attaches them again at the end.
            RemoveEvent();
            m_MinAmp = minAmp;
            m_lstAutoResultInfo = lstResultInfo;
            m_WpfSignalResult = signalResult;
            // The signal's own result index is used as the starting position in the automatic
            // list.
            m_AutoResultIndex = signalResult.GetResultIndex();

            SetTextBlockResult();
            cmbMode.SelectedItem = m_ModifyParam.GetMode();
            cmbAnalysisBlockSize.SelectedItem = m_ModifyParam.GetAnalysisBlockSize();
            m_threeChart.ChartTitle = signalResult.GetSignal().GetName() + "_FFT";
            m_threeChart.MaxZ = m_WpfSignalResult.GetSignal().GetMaxCoordValue();
            m_threeChart.MinZ = m_WpfSignalResult.GetSignal().GetMinCoordValue();
            SetPreNextEnable();
            // The FFT calculator gets the block size and sample rate here, before ChangeMode draws
            // the FFT chart with it.
            PrepareAlgorithmParam();
            ChangeMode();
            AddEvent();
        }

        private void SetTextBlockResult()
        {
            ResultInfo result;
            if (m_ModifyParam.GetMode() == ModifyParam.AutoMode)
            {
                result = GetResult(m_AutoResultIndex);
            }
            else
            {
                // In hand mode the selected manual result is shown. Before any manual calculation,
                // the signal's current result is shown instead.
                if (m_lstHandResultInfo.Count > 0)
                {
                    result = m_lstHandResultInfo[m_HandResultIndex];
                }
                else
                {
                    result = m_WpfSignalResult.GetResult();
                }
            }
            tbResult.Text = result.m_Value.ToString();
        }

        private ResultInfo GetResult(int resultIndex)
        {
            // An index at or past the end of the list returns a placeholder result with value 0
            // and time 0, so the auto-mode text, charts and clamping still work when the list is
            // empty.
            if (m_lstAutoResultInfo.Count <= resultIndex)
            {
                return new ResultInfo(0, "");
            }
            return m_lstAutoResultInfo[resultIndex];
        }

        private void RemoveEvent()
        {
            cmbMode.SelectionChanged -= cmbMode_SelectionChanged;
            cmbAnalysisBlockSize.SelectionChanged -= cmbAnalysisBlockSize_SelectionChanged;

            btnPreResult.Click -= btnPreResult_Click;
            btnNextResult.Click -= btnNextResult_Click;

            ck3DChart.Click -= ck3DChart_Click;

            btnSure.Click -= btnSure_Click;
            btnCancel.Click -= btnCancel_Click;
            btnCal.Click -= btnCal_Click;
        }

        private void AddEvent()
        {
            cmbMode.SelectionChanged += cmbMode_SelectionChanged;
            cmbAnalysisBlockSize.SelectionChanged += cmbAnalysisBlockSize_SelectionChanged;

            btnPreResult.Click += btnPreResult_Click;
            btnNextResult.Click += btnNextResult_Click;

            ck3DChart.Click += ck3DChart_Click;

            btnSure.Click += btnSure_Click;
            btnCancel.Click += btnCancel_Click;
            btnCal.Click += btnCal_Click;
        }

        #region 响应事件

        /// <summary>
        /// 手工计算触发
        /// </summary>
        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            if (m_PreviewInfo == null)
            {
                return;
            }
            Signal signal = m_WpfSignalResult.GetSignal();
            float freqSample = signal.GetSampleFreq();
            // Turns the visible window into a sample range. For example, 0.5–1.5 s at 1000 Hz
            // gives a start of 500 and a size of 1000 samples.
            long timeSampleStart = (long)(m_PreviewInfo.StartTime * freqSample);
            long timeSamleSize = (long)((m_PreviewInfo.EndTime - m_PreviewInfo.StartTime) * freqSample);

            // The hand result list is filled through ref. Selection moves to the first result only
            // when at least one was found.
            m_WpfSignalResult.CalResult(timeSamleSize, timeSampleStart, m_MinAmp, ref m_lstHandResultInfo);
            if (m_lstHandResultInfo.Count > 0)
            {
                m_HandResultIndex = 0;
            }
            // false keeps the time view the user chose, and only the FFT chart is redrawn at the
            // selected manual result.
            RefreshChart(false);
            SetTextBlockResult();
            SetTextBlockIndex();
        }

        /// <summary>
        /// 模式改变
        /// </summary>
        private void cmbMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (cmbMode.SelectedItem == null)
            {
                return;
            }
            // The mode is stored as the display string, which the rest of the class compares with
            // AutoMode and HandMode.
            m_ModifyParam.SetMode(cmbMode.SelectedItem.ToString());
            SetTextBlockResult();
            ChangeMode();
        }

        /// <summary>
        /// 设置前一个、下一个是否能点
        /// </summary>
        private void SetPreNextEnable()
        {
            btnPreResult.IsEnabled = IsCanPre(m_AutoResultIndex);
            btnNextResult.IsEnabled = IsCanNext(m_AutoResultIndex);
        }
        private bool IsCanPre(int resultIndex)
        {
            bool isEnable = false;
            // Example with 3 results: at index 0 only next is enabled, at index 2 only previous is
            // enabled, and at index 1 both are. With an empty list, both are disabled.
            if (m_lstAutoResultInfo.Count > 0
                && resultIndex != 0)
            {
                isEnable = true;
            }
            return isEnable;
        }

        private bool IsCanNext(int resultIndex)
        {
            bool isEnable = false;
            if (m_lstAutoResultInfo.Count > 0
                && resultIndex != m_lstAutoResultInfo.Count - 1)
            {
                isEnable = true;
            }
            return isEnable;
        }
        /// <summary>
        /// 设置结果索引和结果数
        /// </summary>
        private void SetTextBlockIndex()
        {
            string text = "";
            if (m_ModifyParam.GetMode() == ModifyParam.AutoMode)
            {
                int totalCount = m_lstAutoResultInfo.Count;
                if (totalCount > 0)
                {
                    // The position is shown one-based, for example "2/5" for index 1 out of 5.
                    // When the list is empty, the text is cleared.
                    text = (m_AutoResultIndex + 1) + "/" + totalCount.ToString();
                }
            }
            else
            {
                int totalCount = m_lstHandResultInfo.Count;
                if (totalCount > 0)
                {
                    text = (m_HandResultIndex + 1) + "/" + totalCount.ToString();
                }
            }
            tbIndex.Text = text;
        }

        /// <summary>
        /// 改变模式
        /// </summary>
        private void ChangeMode()
        {
            // Both controls are hidden first, then the one that belongs to the current mode is
            // shown.
            maxValueGroupBox.Visibility = btnCal.Visibility = Visibility.Collapsed;
            if (m_ModifyParam.GetMode() == ModifyParam.AutoMode)
            {
                maxValueGroupBox.Visibility = Visibility.Visible;
            }
            else if (m_ModifyParam.GetMode() == ModifyParam.HandMode)
            {
                btnCal.Visibility = Visibility.Visible;
            }
            // true makes hand mode show the whole signal on the time chart, so the user can choose
            // a window from all of it.
            RefreshChart(true);
            SetTextBlockIndex();
        }

        /// <summary>
        /// 刷新图像。如果是手工计算模式，且列表中的对象数为0，不会刷新结果时域图，其他情况均会刷新
        /// </summary>
        /// <param name="isNeedRefreshHandTimeChart">当前是手工计算模式后是否要刷新时域图</param>
        private void RefreshChart(bool isNeedRefreshHandTimeChart)
        {
            Signal signal = m_WpfSignalResult.GetSignal();
            int analysisBlockSize = m_ModifyParam.GetAnalysisBlockSize();
            if (m_ModifyParam.GetMode() == ModifyParam.AutoMode)
            {
                ResultInfo result = GetResult(m_AutoResultIndex);
                float sampleStartTime;
                float sampleEndTime;
                m_WpfSignalResult.GetMinMaxTime(result, out sampleStartTime, out sampleEndTime);

                ChartHelper.RefreshTimeChart(m_TimeChart, signal, sampleStartTime, sampleEndTime);
                ChartHelper.RefreshFFTChart(m_FFTChart, signal, result.m_Time, analysisBlockSize, m_FFTCal);
            }
            else if (m_ModifyParam.GetMode() == ModifyParam.HandMode)
            {
                if (isNeedRefreshHandTimeChart)
                {
                    // The full range runs from 0 to the signal's sample time.
                    ChartHelper.RefreshTimeChart(m_TimeChart, signal, 0, m_WpfSignalResult.GetSampleTime());
                }
                // With no manual results there is no time for the spectrum, so the FFT chart keeps
                // whatever it last showed.
                if (m_lstHandResultInfo.Count > 0)
                {
                    ChartHelper.RefreshFFTChart(m_FFTChart, signal, m_lstHandResultInfo[m_HandResultIndex].m_Time,
                    analysisBlockSize, m_FFTCal);
                }
            }
        }

        /// <summary>
        /// 分析块大小改变
        /// </summary>
        private void cmbAnalysisBlockSize_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (cmbAnalysisBlockSize.SelectedItem == null)
            {
                return;
            }
            // The calculator is updated before the redraw, so the FFT chart uses the new block
            // size.
            m_ModifyParam.SetAnalysisBlockSize(cmbAnalysisBlockSize.SelectedItem.ToString().ToInt());
            PrepareAlgorithmParam();
            RefreshChart(false);
        }

        /// <summary>
        /// 上一个
        /// </summary>
        private void btnPreResult_Click(object sender, RoutedEventArgs e)
        {
            // The previous button is disabled at index 0, so the index does not go below zero
            // here. The index text, result text and charts then follow the new position.
            m_AutoResultIndex--;
            SetPreNextEnable();
            SetTextBlockIndex();
            SetTextBlockResult();
            RefreshChart(false);
        }

        /// <summary>
        /// 下一个
        /// </summary>
        private void btnNextResult_Click(object sender, RoutedEventArgs e)
        {
            // The next button is disabled at the last index, so the index stays inside the
            // automatic list.
            m_AutoResultIndex++;
            SetPreNextEnable();
            SetTextBlockIndex();
            SetTextBlockResult();
            RefreshChart(false);
        }

        /// <summary>
        /// 3d图
        /// </summary>
        private void ck3DChart_Click(object sender, RoutedEventArgs e)
        {
            // The 3D chart area is shown or hidden to match the checkbox. When it is shown, the
            // chart is rebuilt for the current window.
            m_ThreeDChartGrid.Visibility = ck3DChart.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            Refresh3DChart();
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            // In auto mode the result at the current index is written back together with that
            // index.
            if (m_ModifyParam.GetMode() == ModifyParam.AutoMode)
            {
                m_WpfSignalResult.SetResult(m_AutoResultIndex, m_lstAutoResultInfo[m_AutoResultIndex]);
            }
            else if (m_lstHandResultInfo.Count > 0)
            {
                // In hand mode a result is written back, with the minimum amplitude, only if the
                // manual calculation produced one. IsOK is true even when nothing is written.
                m_WpfSignalResult.SetResult(m_HandResultIndex, m_lstHandResultInfo[m_HandResultIndex], m_MinAmp);
            }
            Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        private void ModifyWindow_Closed(object sender, EventArgs e)
        {
            // Handlers are detached and the range-change subscription is removed before the charts
            // are closed and their hosts disposed.
            RemoveEvent();
            m_TimePanel.Controls.Clear();
            if (m_TimeChart != null)
            {
                Chat chat = m_TimeChart.GetChat();
                chat.ChatMaxMinChanged -= TimeChartXCoorChanged;
                m_TimeChart.CloseChat();
            }
            m_TimeHost.Dispose();
            m_FFTPanel.Controls.Clear();
            if (m_FFTChart != null)
            {
                m_FFTChart.CloseChat();
            }
            m_FFTHost.Dispose();
        }

        /// <summary>
        /// 使窗口可移动
        /// </summary>
        private void WindowBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The top 20 pixels of the window act as a title bar. A left click there starts a
            // drag, and a click elsewhere does nothing.
            Rect titleRect = new Rect(0, 0, Width, 20);
            if (titleRect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        #endregion

        private void PrepareAlgorithmParam()
        {
            // Gives the FFT calculator the current block size and the signal's sample rate. It
            // must run after m_WpfSignalResult is set and again whenever the block size changes.
            m_FFTCal.SetParam(m_ModifyParam.GetAnalysisBlockSize(),
                 m_WpfSignalResult.GetSignal().GetSampleFreq());
        }

    }
}
