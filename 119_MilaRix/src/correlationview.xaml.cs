/*
 * Shows a correlation chart for the frequency that is currently selected. A WinForms chart is
 * hosted in WPF through a WindowsFormsHost. The chart is cleared and then redrawn both when the
 * selection changes and when the view model raises FreqParameterChanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using PelviFen;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 相关分析视图
    /// </summary>
    public partial class CorrelationView : UserControl
    {
        private WindowsFormsHost m_wfHost = new WindowsFormsHost();
        private EFDDControl m_corrDataChart = new EFDDControl();

        public CorrelationView()
        {
            InitializeComponent();
            // 构造图表
            m_wfHost.Child = m_corrDataChart;
            m_gridChart.Children.Add(m_wfHost);
        }
        /// <summary>
        /// Null when DataContext is not an EFDDViewModel, for example before SetData has run.
        /// </summary>
        internal EFDDViewModel VM { get { return this.DataContext as EFDDViewModel; } }


        private void Freq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chart is always cleared first, so a missing or failed selection leaves it empty.
            ClearChart();
            if (VM.FreqSelecting != null && VM.FreqSelecting.Success)
            {
                // The correlation signal is drawn only between the selection's start and end time
                // positions.
                Algorithm.Signal data = VM.GetCorrData(VM.FreqSelecting);
                DrawCorrData(data, VM.FreqSelecting.TimeStartPos, VM.FreqSelecting.TimeEndPos);
            }
        }

        public void OnFreqParameterChanged(FrequencyNode freqParameterChanged)
        {
            // 重绘图表（三个界面的图表需要同时刷新）
            this.Freq_SelectionChanged(null, null);
        }

        /// <summary>
        /// 设置画布样式参数
        /// </summary>
        public void SetStyleParamter(Display.StyleParamter paramter)
        {
            m_corrDataChart.SetStyleParamter(paramter);
        }

        #region 图表显示
        private void ClearChart()
        {
            // A null line list with -1 bounds draws nothing.
            ControlHelper.AddLineForGrid(m_corrDataChart, null, -1, -1);
        }
        private void DrawCorrData(Algorithm.Signal corrData, int start, int end)
        {
            List<Algorithm.Signal> list = new List<Algorithm.Signal>(1);
            list.Add(corrData);
            ControlHelper.AddLineForGrid(m_corrDataChart, list, start, end);
            m_corrDataChart.AddCursor();
        }
        #endregion

        public void Release()
        {
            // Detaches the chart and disposes the host; the view cannot draw after this.
            m_corrDataChart = null;
            m_wfHost.Child = null;
            m_wfHost.Dispose();
            m_wfHost = null;
            m_gridChart.Children.Clear();
        }
    }
}
