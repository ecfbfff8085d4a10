/*
 * WPF user control that hosts a WinForms FreqPointChart inside m_Panel, configures it in the
 * constructor and hands it out through GetChart. Dispose must be called explicitly: it detaches
 * the chart from the panel, closes and disposes it, then disposes m_Host.
 */
using System.Windows.Controls;
using Display;
using ViewControl;
using Common;

namespace CalibrateSystem
{
    /// <summary>
    /// FreqPointChartView.xaml 的交互逻辑
    /// </summary>
    public partial class FreqPointChartView : UserControl
    {
        FreqPointChart m_Chart;

        public FreqPointChartView()
        {
            this.InitializeComponent();

            m_Chart = new FreqPointChart();
            m_Chart.InitChat(null);

            ChartStyleParamSet cs = new ChartStyleParamSet();
            // The style is built on a separate ChartStyleParamSet and then applied to the inner
            // chart returned by GetChat, after InitChat has run.
            cs.SetStyle((CHART_STYLE)2, true);
            m_Chart.GetChat().SetStyleParam(cs.GetStyle());
            m_Panel.Controls.Add(m_Chart);
            // Fill docking makes the chart follow the panel's size.
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        public FreqPointChart GetChart()
        {
            return m_Chart;
        }

        public void Dispose()
        {
            // The chart is removed from the panel before it is disposed, so the panel no longer
            // holds a disposed control.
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
