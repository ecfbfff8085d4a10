/*
 * Shows 3D point and line series on a WPF chart control, and switches between the chart and a
 * no-data text. Draw and Clear run their work through the control's Dispatcher. Draw copies the
 * axis ranges from CoordRange, turns each SectionData into a point series and each SectionLine
 * into a pointed-line series, and assigns them all as one list. ChangeDirection switches between
 * two fixed camera setups, and the small classes at the end carry the input data.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using TallaVio;

namespace ViewControl
{
    /// <summary>
    /// Viewer3DChart.xaml 的交互逻辑
    /// </summary>
    public partial class Viewer3DChart : UserControl, IChartDraw
    {
        public Viewer3DChart()
        {
            InitializeComponent();
        }

        #region IViewer3D 成员

        public void Draw(List<SectionData> data, List<SectionLine> lines, CoordRange range)
        {

            // Dispatcher.Invoke runs synchronously on the UI thread, so Draw returns only after
            // the delegate has finished.
            this.Dispatcher.Invoke(new Action(delegate
            {
                this.chart.Visibility = System.Windows.Visibility.Visible;
                this.tbNoData.Visibility = Visibility.Collapsed;

                this.dataComponent.XMax = range.XMax;
                this.dataComponent.XMin = range.XMin;
                this.dataComponent.YMax = range.YMax;
                this.dataComponent.YMin = range.YMin;
                this.dataComponent.ZMax = range.ZMax;
                this.dataComponent.ZMin = range.ZMin;

                this.coordinateTable.ZParts = range.ZParts;
                this.coordinateTable.ZTexts = range.ZTexts;

                // Point series come first, then line series, all in one list.
                var dataSeries = new List<ID3DataSeries>();
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        var series = new D3DataSeries();
                        series.Color = item.Color;
                        series.ShapeType = ShapeType.Point;

                        var points = new List<ID3DataPoint>();
                        // A null Data list gives a series with no points instead of skipping the
                        // series.
                        if (item.Data != null)
                        {
                            foreach (var pItem in item.Data)
                            {
                                points.Add(new D3DataPoint(pItem.X, pItem.Y, pItem.Z));
                            }
                        }

                        series.Points = points;

                        dataSeries.Add(series);
                    }
                }

                if (lines != null)
                {
                    foreach (var item in lines)
                    {
                        var series = new PointedLineDataSeries();
                        series.LineColor = item.LineColor;
                        series.PointColor = item.PointColor;
                        series.ShapeType = ShapeType.PointedLine;

                        var points = new List<ID3DataPoint>();
                        if (item.Data != null)
                        {
                            foreach (var pItem in item.Data)
                            {
                                points.Add(new D3DataPoint(pItem.X, pItem.Y, pItem.Z));
                            }
                        }

                        series.Points = points;

                        dataSeries.Add(series);
                    }
                }

                // Any exception from assigning the series is swallowed, and Draw returns normally.
                try
                {
                    this.chart.DataSeriesCollection = dataSeries;
                }
                catch
                {
                    // 防止过快设置数据这种异常出现
                }
            }));
        }

        /// <summary>
        /// Vertical uses one fixed camera position, look direction and up vector; any other value
        /// uses the second set.
        /// </summary>
        public void ChangeDirection(ChartDirection direction)
        {
            if (direction == ChartDirection.Vertical)
            {
                Point3D position = new Point3D(594.264769560861, -759.287719539386, 557.243757999909);
                Vector3D lookDir = new Vector3D(-397.690928891488, 1016.0933295703, -511.673264726615);
                Vector3D upDir = new Vector3D(0.159773234521066, -0.408217804447391, 0.898794046299169);

                chart.SetCameraInfo(position, lookDir, upDir);
            }
            else
            {
                Point3D position = new Point3D(527.541969436468, 1041.38083848139, 1156.62464967355);
                Vector3D lookDir = new Vector3D(-317.880885831702, -810.725329523422, -1093.83251967465);
                Vector3D upDir = new Vector3D(0.788201946164463, 0.364232755414261, 0.496056641872574);

                chart.SetCameraInfo(position, lookDir, upDir);
            }
        }

        /// <summary>
        /// Hides the chart and shows the message text; a null text leaves the message empty.
        /// </summary>
        public void Clear(string text = null)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                this.chart.Visibility = System.Windows.Visibility.Collapsed;
                this.tbNoData.Visibility = Visibility.Visible;

                this.tbNoData.Text = text;
            }));
        }
        #endregion
    }

    public class SectionData
    {
        public int ID { get; set; }

        public System.Windows.Media.Color Color { get; set; }

        public List<D3DPoint> Data { get; set; }
    }

    public class SectionLine
    {
        public System.Windows.Media.Color PointColor { get; set; }

        public System.Windows.Media.Color LineColor { get; set; }

        public List<D3DPoint> Data { get; set; }
    }

    /// <summary>
    /// Holds the axis bounds copied into dataComponent, plus the Z division count and labels for
    /// coordinateTable.
    /// </summary>
    public class CoordRange
    {
        public float XMin { get; set; }
        public float XMax { get; set; }
        public float YMin { get; set; }
        public float YMax { get; set; }

        public float ZMin { get; set; }
        public float ZMax { get; set; }

        public int ZParts { get; set; }

        public string[] ZTexts { get; set; }
    }

    public struct D3DPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
