/*
 * Shows a damping-validation chart for the selected frequency and lets the user save the modal
 * shape. As with the correlation view, the WinForms chart sits in a WindowsFormsHost and is
 * redrawn both on a selection change and when FreqParameterChanged is raised. The view model
 * returns the signal together with x and y arrays, and these are drawn as helper lines.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using PelviFen;
using System.Drawing;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 阻尼验证，保存模态
    /// </summary>
    public partial class DumpingValidView : UserControl
    {
        private WindowsFormsHost m_wfHost = new WindowsFormsHost();
        private EFDDControl m_dampValidationChart = new EFDDControl();


        public DumpingValidView()
        {
            InitializeComponent();
            // 构造图表
            m_wfHost.Child = m_dampValidationChart;
            m_gridChart.Children.Add(m_wfHost);
        }
        /// <summary>
        /// Null until an EFDDViewModel is set as DataContext.
        /// </summary>
        internal EFDDViewModel VM { get { return this.DataContext as EFDDViewModel; } }

        private void Freq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClearChart();
            // Draws only when a selected frequency exists and its computation succeeded; otherwise
            // the chart stays cleared.
            if (VM.FreqSelecting != null && VM.FreqSelecting.Success)
            {
                float[] x;
                float[] y;
                // The view model fills x and y together with the returned signal, and all three
                // are passed to DrawDampValidation.
                Algorithm.Signal data = VM.GetDampValidation(VM.FreqSelecting,out x, out y);
                DrawDampValidation(data, x, y);
            }
        }

        public void OnFreqParameterChanged(FrequencyNode freqParameterChanged)
        {
            // 重绘图表（三个界面的图表需要同时刷新）
            this.Freq_SelectionChanged(null, null);
        }

        /// <summary>
        /// 保存模态振型
        /// </summary>
        private void Button_Click_SaveModalShape(object sender, RoutedEventArgs e)
        {
            // Saving is done entirely by the shared view model.
            VM.SaveModalShape();
        }


        /// <summary>
        /// 设置画布样式参数
        /// </summary>
        public void SetStyleParamter(Display.StyleParamter paramter)
        {
            m_dampValidationChart.SetStyleParamter(paramter);
        }

        #region 图表显示
        private void ClearChart()
        {
            // Null signal and helper-line arrays draw an empty chart.
            ControlHelper.AddLineForHelpLine(m_dampValidationChart, null, null, null);
        }
        private void DrawDampValidation(Algorithm.Signal signal, float[] x, float[] y)
        {
            List<Algorithm.Signal> list = new List<Algorithm.Signal>(1);
            // The validation signal is drawn in red, separate from the helper lines made from x
            // and y.
            signal.SetColor(Color.Red.ToArgb());
            list.Add(signal);
            ControlHelper.AddLineForHelpLine(m_dampValidationChart, list, x, y);
            m_dampValidationChart.AddCursor();
        }
        #endregion
        public void Release()
        {
            // After this the chart and host are gone, so the view cannot draw again.
            m_dampValidationChart = null;
            m_wfHost.Child = null;
            m_wfHost.Dispose();
            m_wfHost = null;
            m_gridChart.Children.Clear();
        }
    }
}
