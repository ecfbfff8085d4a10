/*
 * Shows temperature and humidity as two line charts, fed from parallel float lists. The
 * constructor builds one red line view per chart. SetDatas turns the lists into points, stores
 * them on those views and then calls ReSetChartLines, which clears each chart, adds its single
 * view back and sets the axis captions.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using QUANOFEN;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// ArtsRecords.xaml 的交互逻辑
    /// </summary>
    public partial class ArtsRecords : DHWindow
    {
        /// <summary>
        /// The views live as long as the window; SetDatas replaces only their SourceData.
        /// </summary>
        private View refViewTemperature;
        private View refViewShidu;

        public ArtsRecords()
        {
            InitializeComponent();
            refViewTemperature = new View();
            refViewTemperature.ViewType = ViewType.Line;
            refViewTemperature.Color = Brushes.Red;

            refViewShidu = new View();
            refViewShidu.ViewType = ViewType.Line;
            refViewShidu.Color = Brushes.Red;
        }

        public void SetDatas(List<float> temperatureDatas, List<float> shiDuDatas, List<float> time)
        {
            // Each series starts with a point at (0,0), so the drawn line always begins at the
            // origin. Three samples give four points.
            List<DataPoint> temperatureDatasPoint = new List<DataPoint>() { new DataPoint() { Point = new Point(0,0) } };
            List<DataPoint> shiDuDatasPoint = new List<DataPoint>() { new DataPoint() { Point = new Point(0, 0) } };

            // The loop runs to time.Count, so both data lists need at least that many values or
            // the indexer throws. Values past that count are ignored.
            for (int i = 0; i < time.Count; i++)
            {
                temperatureDatasPoint.Add(new DataPoint()
                {
                    Point = new Point() { X = time[i], Y = temperatureDatas[i] }
                });
                shiDuDatasPoint.Add(new DataPoint()
                {
                    Point = new Point() { X = time[i], Y = shiDuDatas[i] }
                });
            }

            refViewTemperature.SourceData = temperatureDatasPoint;
            refViewShidu.SourceData = shiDuDatasPoint;

            ReSetChartLines();
        }

        private void ReSetChartLines()
        {
            // Clearing first means a second SetDatas call replaces the old lines instead of adding
            // another line to each chart.
            dHXYChartTemperature.ClearLines();
            dHXYChartShidu.ClearLines();

            dHXYChartTemperature.AddLine(refViewTemperature);
            dHXYChartShidu.AddLine(refViewShidu);
            dHXYChartTemperature.YAxieText = "温度℃";
            dHXYChartTemperature.XAxieText = "时间(分)";

            dHXYChartShidu.YAxieText = "湿度(%)";
            dHXYChartShidu.XAxieText = "时间(分)";
        }

        public void IsEqual(double max, double min)
        {
            max *= 1.1;
            min *= 0.9;
        }
    }
}
