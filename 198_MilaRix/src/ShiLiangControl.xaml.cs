/*
 * Draws a chart of ShiLiangData values on a square canvas sized to the shorter side of chartGrid,
 * with a legend on a second canvas. Every resize of chartGrid and every GetDatas call redraws from
 * scratch. The canvases are cleared, the axis limits from AutoMaxMin are passed to the shared
 * ShiLiangStyle, and then the data and the legend are drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MilaRix
{
    /// <summary>
    /// ShiLiangControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShiLiangControl : UserControl
    {
        private ShiLiangStyle m_shiliangstyle;
        private List<ShiLiangData> m_ListData;
        public ShiLiangControl()
        {
            InitializeComponent();
            m_ListData = new List<ShiLiangData>();
            m_shiliangstyle = new ShiLiangStyle();
            chartGrid.SizeChanged += new SizeChangedEventHandler(chartGrid_SizeChanged);
        }

        private void chartGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AddChart();
        }
        /// <summary>
        ///  添加图形
        /// </summary>
        private void AddChart()
        {
            double Width = chartGrid.ActualWidth;
            double Heigh = chartGrid.ActualHeight;
            // Example: a 400 by 300 grid gives a 300 by 300 canvas.
            double min = Width;
            if (Width > Heigh)
            {
                min = Heigh;
            }
            chartCanvas.Width = min;
            chartCanvas.Height = min;

            chartCanvas.Children.Clear();
            m_shiliangstyle.ChartCanvas = chartCanvas;

            //自动定最大最小值
            double maxY = 0, minY = 1;
            AutoMaxMin(m_ListData, ref maxY, ref minY);
            m_shiliangstyle.RMax = maxY;
            m_shiliangstyle.RMin = minY;

            m_shiliangstyle.SetChartAxes();
            m_shiliangstyle.DataList = m_ListData;

            legendCanvas.Children.Clear();
            m_shiliangstyle.AddShiLiangChart(legendCanvas);
        }
        /// <summary>
        ///  得到数据
        /// </summary>
        /// <param name="data"></param>
        public void GetDatas(List<ShiLiangData> data)
        {
            m_ListData = data;
            AddChart();
        }
        /// <summary>
        ///  释放资源
        /// </summary>
        public void Dispose()
        {
            // Only the drawings are cleared. The data and the resize handler remain, so a later
            // resize draws the chart again.
            chartCanvas.Children.Clear();
            legendCanvas.Children.Clear();
        }
        /// <summary>
        ///  自动获取最大最小值
        /// </summary>
        /// <param name="listdata"></param>
        /// <param name="maxdata"></param>
        /// <param name="mindata"></param>
        public void AutoMaxMin(List<ShiLiangData> listdata, ref double maxdata, ref double mindata)
        {
            // When data exist, the lower bound is always 0 and the upper bound is the largest
            // m_rData. If that largest value is 0, the upper bound becomes 0.01 so the range is
            // not zero. Example: 3, 7 and 5 give a range of 0 to 7.
            if (listdata.Count > 0)
            {
                maxdata = listdata[0].m_rData;
                mindata = 0;
                foreach (var data in listdata)
                {
                    if (data.m_rData > maxdata)
                    {
                        maxdata = data.m_rData;
                    }
                }
                if (object.Equals(maxdata, mindata))
                {
                    maxdata = maxdata + 0.01;
                }
            }
        }
    }
}
