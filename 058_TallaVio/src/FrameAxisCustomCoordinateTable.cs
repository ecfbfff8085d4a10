/*
 * Draws the axis frame of a 3D chart. On each update it clears its children, optionally places
 * billboard tick labels along X and Y, and then adds one arrow for the Y axis and one for the X
 * axis. CreateTexts supplies the label positions: it splits an axis length into equal steps, maps
 * each step offset to a 3D point through a delegate, and formats the matching data value with
 * DigitalCount decimals. Size, Range, Origin and Chart are read from the D3CoordinateTable base
 * after its own Update has run. The per-axis tick counts are plain fields behind properties, while
 * the label toggle and the decimal count are dependency properties.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using DHModeling.Toolkit;

namespace TallaVio
{
    /// <summary>
    /// 坐标网格挂件控件。
    /// </summary>
    public class FrameAxisCustomCoordinateTable : D3CoordinateTable
    {
        #region Member

        private const double Thickness = 1;
        private const double ArrowThickness = 4;
        private const double DrawingUnit = 125;
        /// <summary>
        /// Chart seen by the last Update or ForceUpdate; it is kept in step with the base Chart
        /// property.
        /// </summary>
        private D3Chart currentChart;

        private Brush LineBrush = Brushes.Black;
        /// <summary>
        /// Number of label steps along X (default 4). CombineXTexts passes Size.Length divided by
        /// this as the step, so 4 steps give offsets 0, L/4, L/2, 3L/4 and L, which is five labels
        /// in the usual case.
        /// </summary>
        private int xunitcount = 4;
        int yunitcount = 4;
        int zunitcount = 4;

        #endregion

        #region PublicProperty

        /// <summary>
        /// X轴坐标刻度数量。
        /// </summary>
        public int XunitCount
        {
            get { return xunitcount; }
            set
            {
                xunitcount = value;
            }
        }

        /// <summary>
        /// Y轴坐标刻度数量。
        /// </summary>
        public int YunitCount
        {
            get { return yunitcount; }
            set
            {
                yunitcount = value;
            }
        }

        /// <summary>
        /// Z轴坐标刻度数量。
        /// </summary>
        public int ZunitCount
        {
            get { return zunitcount; }
            set
            {
                zunitcount = value;
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// 刻度文字合并显示。
        /// </summary>
        public bool CombineTextsEnable
        {
            // Registered without metadata, so the value defaults to false and Draw skips the tick
            // labels until it is set to true.
            get { return (bool)GetValue(CombineTextsEnableProperty); }
            set { SetValue(CombineTextsEnableProperty, value); }
        }

        /// <summary>
        /// 标识 CombineTextsEnable 依赖属性
        /// </summary>
        public static readonly DependencyProperty CombineTextsEnableProperty =
            DependencyProperty.Register(
            "CombineTextsEnable",
            typeof(bool),
            typeof(FrameAxisCustomCoordinateTable),
                null);


        /// <summary>
        /// 刻度值小数位数。
        /// </summary>
        public int DigitalCount
        {
            // Defaults to 3 through the registration metadata. The value is spliced into an N
            // format specifier, so 3 renders 1234.5 as "1,234.500" in a culture that uses comma
            // group separators.
            get { return (int)GetValue(DigitalCountProperty); }
            set { SetValue(DigitalCountProperty, value); }
        }

        /// <summary>
        /// 标识 DigitalCount 依赖属性
        /// </summary>
        public static readonly DependencyProperty DigitalCountProperty =
            DependencyProperty.Register(
            "DigitalCount",
            typeof(int),
            typeof(FrameAxisCustomCoordinateTable),
                new FrameworkPropertyMetadata(3));

        #endregion

        #region Override Method

        /// <summary>
        /// 更新坐标网格。
        /// </summary>
        public override void Update()
        {
            TraceLog.Trace("正在更新坐标网格......");
            // The base update runs before anything is drawn, because Draw reads Size, Range and
            // Origin from the base.
            base.Update();
            // Adopts the base Chart on the first call or whenever the base now points at a
            // different chart; Draw runs in every case.
            if (currentChart == null || //首次创建图表
                Chart != null && currentChart != Chart) //图表发生变更
            {
                currentChart = Chart;
            }
            Draw();
            TraceLog.Trace("更新坐标网格数据成功。");
        }

        /// <summary>
        /// 组合XY平面。
        /// </summary>
        protected virtual void CombineXYSurface()
        {
            // 绘制出 Y 轴
            ArrowVisual3D yAxisVisual = new ArrowVisual3D();
            yAxisVisual.Fill = LineBrush;
            yAxisVisual.Diameter = ArrowThickness;
            // The shaft starts 4 units behind the XY plane and ends 20 units past Size.Width,
            // which leaves the head beyond the highest Y label offset.
            yAxisVisual.Point1 = new Point3D(0, 0, -ArrowThickness);
            yAxisVisual.Point2 = new Point3D(0, Size.Width + 20, 0);
            Children.Add(yAxisVisual);
        }

        /// <summary>
        /// 组合XZ平面。
        /// </summary>
        protected virtual void CombineXZSurface()
        {
            // 绘制出 X 轴
            ArrowVisual3D xAxisVisual = new ArrowVisual3D();
            xAxisVisual.Fill = LineBrush;
            xAxisVisual.Diameter = ArrowThickness;
            xAxisVisual.Point1 = new Point3D(0, -ArrowThickness, 0);
            // The X arrow is shifted 4 units down in Y so it does not overlap the Y arrow, and it
            // reaches 20 units past Size.Length.
            xAxisVisual.Point2 = new Point3D(Size.Length + 20, -ArrowThickness, 0);
            Children.Add(xAxisVisual);
        }

        #endregion

        #region CreateMethod

        private void Draw()
        {
            // Clearing first keeps repeated updates from stacking duplicate labels and arrows.
            Children.Clear();
            // Labels are added before the arrows, and only when the dependency property is true.
            if (CombineTextsEnable) CombineTexts();
            CombineXYSurface();
            CombineXZSurface();
        }

        private void CombineTexts()
        {
            CombineXTexts();
            CombineYTexts();
        }

        private void CombineXTexts()
        {
            Dictionary<Point3D, string> dictionary =
                CreateTexts(Range.XMin, Range.XMax, Size.Length, Size.Length / xunitcount,
                delegate(double d)
                {
                    // Each X label sits at offset d along X from Origin and 30 units below it in
                    // Y.
                    return Origin + new Vector3D(d, -30, 0);
                });
            AddTexts(dictionary, Brushes.White);
        }

        private void CombineYTexts()
        {
            Dictionary<Point3D, string> dictionary =
                CreateTexts(Range.YMin, Range.YMax, Size.Width, Size.Width / yunitcount,
                delegate(double d)
                {
                    // Each Y label sits at offset d along Y from Origin and 30 units to the left
                    // in X.
                    return Origin + new Vector3D(-30, d, 0);
                });
            AddTexts(dictionary, Brushes.White);
        }

        private void CombineZTexts()
        {
            Dictionary<Point3D, string> dictionary =
                CreateTexts(Range.ZMin, Range.ZMax, Size.Height, Size.Height / zunitcount,
                delegate(double d)
                {
                    return Origin + new Vector3D(-30, -30, d);
                });
            AddTexts(dictionary, Brushes.DarkBlue);
        }

        private Dictionary<Point3D, string> CreateTexts(double m_min, double m_max,
            double length, double unit, System.Func<double, Point3D> adjust)
        {
            Dictionary<Point3D, string> points = new Dictionary<Point3D, string>();
            // Number of steps, recovered from the length and the step size. For example, length
            // 500 and unit 125 give 4 steps, so values advance by (max - min) / 4 and the loop
            // emits 5 labels at offsets 0, 125, 250, 375 and 500.
            double everyscale = length / unit;
            double xunit = (m_max - m_min) / everyscale;
            for (int i = 0; i < everyscale + 1; i++)
            {
                string text = string.Format("{0:N" + DigitalCount.ToString() + "}", m_min + i * xunit);
                Point3D point = adjust(unit * i);
                // Assigning through the indexer makes a duplicate position overwrite the earlier
                // text instead of throwing, as Add would.
                points[point] = text;
            }
            return points;
        }

        private void AddTexts(Dictionary<Point3D, string> dictionary, Brush b)
        {
            foreach (Point3D point in dictionary.Keys)
            {
                BillboardTextVisual3D viTextVisual3D = new BillboardTextVisual3D();
                // Text is always black; the brush argument only sets the label background.
                viTextVisual3D.Foreground = Brushes.Black;
                viTextVisual3D.Background = b;
                viTextVisual3D.Position = point;
                viTextVisual3D.Padding = new Thickness(3);
                viTextVisual3D.Text = dictionary[point];
                Children.Add(viTextVisual3D);
            }
        }
        #endregion

        /// <summary>
        /// Unlike Update, this clears the children before the base update and always adopts the
        /// current Chart before redrawing.
        /// </summary>
        public override void ForceUpdate()
        {
            TraceLog.Trace("正在更新坐标网格......");
            Children.Clear();
            base.Update();
            currentChart = Chart;
            Draw();
            TraceLog.Trace("更新坐标网格数据成功。");
        }
    }
}
