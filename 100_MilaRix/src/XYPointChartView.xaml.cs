/*
 * Hosts a WinForms XY point chart inside a WPF user control. The constructor creates the chart,
 * applies the white style and docks it to fill the panel. GetChart exposes that chart. Dispose
 * clears the panel, then closes and disposes the chart, and finally disposes the WPF host.
 */
using System.Windows.Controls;
using Algorithm;
using Common;
using Display;
using ViewControl;

namespace MilaRix
{
    public partial class XYPointChartView : UserControl
    {
        private XYPointChart m_Chart = null;
        public XYPointChartView()
        {

            InitializeComponent();
            m_Chart = new XYPointChart();
            m_Chart.InitChat(null);
            ChartStyleParamSet styleParam = new ChartStyleParamSet();
            styleParam.SetStyle(CHART_STYLE.WHITE, true);
            m_Chart.GetChat().SetStyleParam(styleParam.GetStyle());
            m_Panel.Controls.Add(m_Chart);
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
        }
        /// <summary>
        /// 获取图形显示对象
        /// </summary>
        /// <returns></returns>
        public XYPointChart GetChart()
        {
            return m_Chart;
        }

        /// <summary>
        /// 释放图形资源
        /// </summary>
        public void Dispose()
        {
            //释放WIN控件
            m_Panel.Controls.Clear();
            if (null != m_Chart)
            {
                // The chart is closed before it is disposed.
                m_Chart.CloseChat();
                m_Chart.Dispose();
            }
            //释放WPF控件
            m_Host.Dispose();
        }
    }
}
