/*
 * WPF user control that hosts a WinForms XYPointChart inside m_Panel, sets it up and styles it in
 * the constructor and hands it out through GetChart. The explicit Dispose detaches, closes and
 * disposes the chart, then disposes m_Host.
 */
using Display;
using ViewControl;
using Common;
using System.Windows.Controls;

namespace CalibrateSystem
{
    /// <summary>
    /// XYPointChartView.xaml 的交互逻辑
    /// </summary>
    public partial class XYPointChartView : UserControl
    {
        XYPointChart m_Chart;

        public XYPointChartView()
        {
            this.InitializeComponent();

            m_Chart = new XYPointChart();
            m_Chart.InitChat(null);

            ChartStyleParamSet cs = new ChartStyleParamSet();
            cs.SetStyle((CHART_STYLE)2, true);

            // The style is built on a separate ChartStyleParamSet and applied to the inner chart
            // from GetChat after InitChat.
            m_Chart.GetChat().SetStyleParam(cs.GetStyle());

            m_Panel.Controls.Add(m_Chart);

            // Fill docking keeps the chart sized to the panel.
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        public XYPointChart GetChart()
        {
            return m_Chart;
        }

        public void Dispose()
        {
            // The chart is removed before disposal, so the panel no longer holds it.
            m_Panel.Controls.Clear();
            if (m_Chart != null)
            {
                m_Chart.CloseChat();
                m_Chart.Dispose();
            }

            m_Host.Dispose();
        }
    }
}
