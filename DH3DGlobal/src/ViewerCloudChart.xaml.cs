using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using ObdeVio;
using TallaVio;

namespace DH3DGlobal
{
    /// <summary>
    /// 云图控件：把按行排列的网格数据(行数 = 数据个数 / 列数)画成2D云图，可叠加背景图片
    /// </summary>
    public partial class ViewerCloudChart : UserControl
    {
        /// <summary>
        /// 颜色轴分段数
        /// </summary>
        private const int ColorAxisParts = 4;

        private ZCloud2DDataSeries m_Data;

        public ViewerCloudChart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// true:第一行数据画在Y最大处(行序反向)；false:第一行画在Y最小处
        /// </summary>
        public bool IsReverse { get; set; }

        /// <summary>
        /// 设置背景图片
        /// </summary>
        public void SetBackPic(string fileName)
        {
            imgBack.Source = new BitmapImage(new Uri(fileName, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 设置云图透明度(0全透明，1不透明)，当前云图立即按新透明度重画
        /// </summary>
        public void SetBackTrp(double opacity)
        {
            if (m_Data != null)
            {
                m_Data.Opacity = opacity;
                chart.DataSeriesCollection = new List<ID3DataSeries> { m_Data };
            }
        }

        /// <summary>
        /// 设置颜色轴：Z范围为zmin到zmax，刻度从zsign标到zmax
        /// </summary>
        public void SetColorAxisProperties(double zmax, double zmin, double zsign)
        {
            dataComponent.ZMax = zmax;
            dataComponent.ZMin = zmin;
            string[] texts = new string[ColorAxisParts + 1];
            for (int i = 0; i <= ColorAxisParts; i++)
            {
                texts[i] = (zsign + (zmax - zsign) * i / ColorAxisParts).ToString("f1");
            }
            coordinateTable.ZParts = ColorAxisParts;
            coordinateTable.ZTexts = texts;
        }

        /// <summary>
        /// 画云图：zData按行排列，每行data.Columns个值，铺满range的X(列)、Y(行)范围
        /// </summary>
        public void Draw(ZCloud2DDataSeries data, float[] zData, Range3D range, DhColor color)
        {
            int columns = data.Columns;
            int rows = zData.Length / columns;
            var points = new List<ID3DataPoint>();
            for (int r = 0; r < rows; r++)
            {
                int row = IsReverse ? rows - 1 - r : r;
                double y = rows > 1 ? range.YMin + (range.YMax - range.YMin) * row / (rows - 1) : range.YMin;
                for (int c = 0; c < columns; c++)
                {
                    double x = columns > 1 ? range.XMin + (range.XMax - range.XMin) * c / (columns - 1) : range.XMin;
                    points.Add(new D3DataPoint(x, y, zData[r * columns + c]));
                }
            }
            data.Points = points;
            // 云图总以2D云图形状生成网格，数据序列自身的形状(点的标记)不参与
            data.ShapeType = ShapeType.ZCloud2D;
            m_Data = data;

            dataComponent.XMax = range.XMax;
            dataComponent.XMin = range.XMin;
            dataComponent.YMax = range.YMax;
            dataComponent.YMin = range.YMin;
            dataComponent.ZMax = range.ZMax;
            dataComponent.ZMin = range.ZMin;
            chart.Visibility = Visibility.Visible;
            chart.DataSeriesCollection = new List<ID3DataSeries> { data };
        }

        /// <summary>
        /// 清除云图
        /// </summary>
        public void Clear()
        {
            m_Data = null;
            chart.DataSeriesCollection = new List<ID3DataSeries>();
            chart.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 按坐标样式切换视角：XY/YX为俯视(YX时X轴朝上)，XYZ/YXZ为两侧斜视。
        /// 视图空间为500×500×300，中心(250,250,150)
        /// </summary>
        public void ChangeDirection(AxisStyle value)
        {
            switch (value)
            {
                case AxisStyle.YX:
                    chart.SetCameraInfo(new Point3D(250, 250, 1400), new Vector3D(0, 0, -1250), new Vector3D(1, 0, 0));
                    break;
                case AxisStyle.XYZ:
                    chart.SetCameraInfo(new Point3D(1100, -600, 900), new Vector3D(-850, 850, -750), new Vector3D(0, 0, 1));
                    break;
                case AxisStyle.YXZ:
                    chart.SetCameraInfo(new Point3D(-600, 1100, 900), new Vector3D(850, -850, -750), new Vector3D(0, 0, 1));
                    break;
                default:
                    chart.SetCameraInfo(new Point3D(250, 250, 1400), new Vector3D(0, 0, -1250), new Vector3D(0, 1, 0));
                    break;
            }
        }
    }
}
