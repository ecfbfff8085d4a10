/*
 * Lets the user pick the block size and overlap for the octave calculation, and shows the selected
 * signals over the analysis time range on an embedded chart. The constructor binds the list boxes
 * and combo boxes directly to lists held by the shared OctaveParam, and the combo handlers write
 * each pick back into that object. Init copies the stored block size and overlap into the combo
 * boxes, then redraws the chart. ShowSignals and ChangeTimeArea send the selected lines and the
 * start and end times to the chart as commands. Dispose detaches the handlers and closes the chart
 * and its host.
 */
using System.Windows;
using System.Windows.Controls;
using Display;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public partial class AlgorithmSetView : BaseView
    {
        /// <summary>
        /// Shared with the caller. The combo handlers write into it, and ShowSignals and
        /// ChangeTimeArea read from it.
        /// </summary>
        private OctaveParam m_OctaveParm;
        private PreviewControl.CommonPreview m_Chart;
        public AlgorithmSetView(OctaveParam octaveParam)
        {
            InitializeComponent();
            m_OctaveParm = octaveParam;
            m_Chart = new PreviewControl.CommonPreview();
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart.InitChat(null);
            m_ChartPanel.Controls.Add(m_Chart);
            m_listBoxSignal.ItemsSource = octaveParam.m_Signals;
            cmbAnalysisBlockSize.ItemsSource = octaveParam.m_lstAnalysisBlockSize;
            cmbOverLap.ItemsSource = octaveParam.m_lstOverlap;
            m_listBoxCenterFreq.ItemsSource = octaveParam.m_Freqs;
        }

        public override void  Init()
        {
            // The handlers are detached while the selections are set from OctaveParam, so this
            // programmatic change is not treated as a user pick. They are attached again at the
            // end.
            RemoveEvent();
            cmbAnalysisBlockSize.SelectedItem = m_OctaveParm.m_AnalysisBlockSize;
            cmbOverLap.SelectedItem = m_OctaveParm.m_Overlap;
            ShowSignals();
            AddEvent();
        }

        public override StepType StepType
        {
        	 get { return ViewControl.StepType.AlgorithmSet; }
        }

        public override void Dispose()
        {
            RemoveEvent();

            // The chart is removed from the panel before it is closed, and the host loses its
            // child before it is disposed.
            m_ChartPanel.Controls.Clear();
            if (m_Chart != null)
            {
                m_Chart.CloseChat();
                m_Chart = null;
            }

            m_ChartHost.Child = null;
            m_ChartHost.Dispose();
        }
        
        //改变分析范围时，更改算法的范围
        public void ChangeTimeArea()
        {
            ExtFun.SendCmd(m_Chart.GetChat(), OPERATE_ID.OPERATE_STARTEND_TIME, m_OctaveParm.m_StartTime, m_OctaveParm.m_EndTime);
        }

        public override void SetStyleParamter(StyleParamter param)
        {
            m_Chart.GetChat().SetStyleParam(param);
            m_Chart.GetChat().ReSetStyleParam();
            m_Chart.Refresh();
        }

        private void AddEvent()
        {
            cmbAnalysisBlockSize.SelectionChanged += cmbAnalysisBlockSize_SelectionChanged;
            cmbOverLap.SelectionChanged += cmbOverLap_SelectionChanged;
        }

        private void RemoveEvent()
        {
            cmbAnalysisBlockSize.SelectionChanged -= cmbAnalysisBlockSize_SelectionChanged;
            cmbOverLap.SelectionChanged -= cmbOverLap_SelectionChanged;
        }



        void cmbOverLap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection cleared to null leaves the stored value unchanged. Otherwise the item is
            // unboxed, so the bound lists must hold boxed int values or the cast throws.
            if (cmbOverLap.SelectedItem == null)
            {
                return;
            }

            m_OctaveParm.m_Overlap = (int)cmbOverLap.SelectedItem;
        }

        void cmbAnalysisBlockSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbAnalysisBlockSize.SelectedItem == null)
            {
                return;
            }

            m_OctaveParm.m_AnalysisBlockSize = (int)cmbAnalysisBlockSize.SelectedItem;
        }

        //点击选择的通道
        private void SignalClick(object sender, RoutedEventArgs e)
        {
            ShowSignals();
        }

        private void ShowSignals()
        {
            var lisSignals = m_OctaveParm.GetSelectSignals();
            m_Chart.ChangeSelectLine(lisSignals, false);
            // Sent after the selected lines are set. ChangeTimeArea then sends the stored start
            // and end times.
            ExtFun.SendCmd(m_Chart.GetChat(), OPERATE_ID.OPERATE_SHOW_ALL_ABTIME, false, null);
            ChangeTimeArea();
        }
    }
}
