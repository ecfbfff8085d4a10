/*
 * Holds the ranges, fonts, colors and line styles of a three-dimensional waterfall chart, draws
 * its grid, frame, ticks and labels with GDI+, and turns mouse clicks into row and column indices
 * of the plotted data. Drawing starts at AddChartStyle, which picks a linear or a logarithmic path
 * by the Z axis type. Each path takes the eight corners of the world box from
 * CoordinatesOfChartBox, builds a matrix from XYAngle, and projects points with Transform or
 * LogTransform, passing the owning control and this style along. Linear tick steps are each axis
 * range split into four parts, while the log path walks Z by decades. The selection helpers read
 * screen point arrays supplied by the caller and return indices or points from a DataSeries.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ThreeDGraph
{
    /// <summary>
    /// Instances are deep-copied with the binary formatter in Clone, so every object this class
    /// refers to, apart from fields marked NonSerialized, must itself be serializable, or
    /// Serialize throws. A copy holds no owning control and no pen.
    /// </summary>
    [Serializable]
    public class ChartStyle
    {
        /// <summary>
        /// Every linear tick step is its axis range divided by this count, giving marks at the
        /// minimum, three inner values and the maximum; for X from 0 to 5 the step is 1.25.
        /// </summary>
        private const int TICKNUMBER = 4;
        private const int LOGTICKNUMBER = 6;
        private const int MAX_LOG_PRECISION = -10;
        /// <summary>
        /// Tolerance in screen units for snapping the projected click onto the ends of the front X
        /// edge in the linear branch of DrawSelectLine; the log branch uses a fixed 0.001 instead.
        /// </summary>
        private const float AXISPRECISION = 1E-05f; 

        /// <summary>
        /// Passed into every Transform and LogTransform call together with this style; only the
        /// constructor that takes a control sets it.
        /// </summary>
        [NonSerialized]
        private WaterFallControl m_WaterFallControl;
        /// <summary>
        /// XMin, YMin and ZMin start at 0, so with the defaults below the box spans X 0 to 5, Y 0
        /// to 256 and Z 0 to 6.
        /// </summary>
        private float m_xMin;
        private float m_yMin;
        private float m_yMax;
        private float m_zMin;
        private double m_dBReference;
        private AXIS_Z_TYPE m_AxisZType;
        private LineStyle m_GridStyle;
        private LineStyle m_AxisStyle;
        private bool m_isAnalysis;
        /// <summary>
        /// Compared with Signal.DC and Signal.BDFXQ when labels are drawn: only those two types get
        /// Y tick labels, and BDFXQ also appends an X to every X tick label.
        /// </summary>
        private int m_SignalType;
        private int m_XAxisType;
        private float m_setxmax;
        private float m_setxmin;
        private float m_setzmin;
        private float m_setymin;
        /// <summary>
        /// Default X maximum; with XMin at 0 it makes XTick 1.25 until the range is changed.
        /// </summary>
        private float m_xMax = 5f;
        private float m_xjieciMax = 5f;
        private float m_zMax = 6f;
        private float m_xTick = 1f;
        private float m_yTick = 1f;
        private float m_zTick = 3f;
        private Font m_TickFont = new Font("Arial Narrow", 8f, FontStyle.Regular);
        private Color m_TickColor = Color.Black;
        private string m_xUnit = "X Axis";
        private string m_yUnit = "Y Axis";
        private string m_zUnit = "Z Axis";
        private Font m_LabelFont = new Font("Arial Narrow", 8f, FontStyle.Regular);
        private Color m_LabelColor = Color.Black;
        private float m_XYAngle = 75f;
        /// <summary>
        /// Backs the YMax property, so the Y range defaults to 0 through 256 and YTick to 64; being
        /// an int, the Y maximum can only hold whole numbers.
        /// </summary>
        private int m_MaxLineCount = 256;
        private int? m_SpectrumType = null;
        private bool m_IsXGrid = true;
        private bool m_IsYGrid = true;
        private bool m_IsZGrid = true;
        private int m_xDigital = 3;
        private int m_yDigital = 3;
        private int m_zDigital = 3;
        private bool m_IsOperate = true;
        private double m_jieciOffset = 0.0625;
        private double m_DefaultZMax = 10000d;
        private double m_DefaultZMin = -10000d;
        private Color m_BackColor = Color.White;
        [NonSerialized]
        private Pen m_Pen = new Pen(Color.Black, 1.6f);
        private Color m_signalColor = Color.Red;
        private float m_setzmax = 1f;
        private float m_setymax = 1f;

        /// <summary>
        /// Leaves the owning control, AxisStyle and GridStyle null; every drawing path builds its
        /// pen from one of those styles, so both must be set before AddChartStyle runs on an
        /// instance made here.
        /// </summary>
        public ChartStyle()
        {
        }

        /// <summary>
        /// Keeps the control for projection and gives both styles a fresh LineStyle, so the drawing
        /// paths have styles to read from the start.
        /// </summary>
        public ChartStyle(WaterFallControl wfControl)
        {
            this.m_WaterFallControl = wfControl;
            this.m_GridStyle = new LineStyle();
            this.m_AxisStyle = new LineStyle();
        }

        /// <summary>
        /// 4.0 X轴类型：频率、距离、时间
        /// </summary>
        /// <param name="value"></param>
        public int XAxisType
        {
            get { return m_XAxisType; }
            set
            {
                // Rescaling happens only when the type actually changes. Moving to any positive
                // type multiplies SetXMax and SetXMin by 60 and moving to zero or below divides
                // them by 60, so a SetXMax of 5 becomes 300 and returns to 5 on the way back; XMin
                // and XMax are not touched.
                if (m_XAxisType != value)
                {
                    m_XAxisType = value;
                    if (value > 0)
                    {
                        SetXMax = SetXMax * 60;
                        SetXMin = SetXMin * 60;
                    }
                    else
                    {
                        SetXMax = SetXMax / 60;
                        SetXMin = SetXMin / 60;
                    }
                }
            }
        }

        /// <summary>
        /// 3.3 信号类型    由指令读取
        /// 1. 电压
        /// 2. 电流
        /// 3. 频谱
        /// </summary>
        public int SignalType
        {
            // Read by AddLabels and AddLogLabels to decide whether Y labels appear and whether X
            // labels carry the X suffix.
            get { return this.m_SignalType; }
            set { this.m_SignalType = value; }
        }

        /// <summary>
        /// 设置信号的颜色
        /// </summary>
        public Color SignalColor
        {
            get { return m_signalColor; }
            set { m_signalColor = value; }
        }

        /// <summary>
        /// 3.5 背景颜色
        /// </summary>
        public Color BackColor
        {
            get { return this.m_BackColor; }
            set { this.m_BackColor = value; }
        }

        /// <summary>
        /// 是否在分析中调用
        /// </summary>
        public bool IsAnalysis
        {
            get { return m_isAnalysis; }
            set { m_isAnalysis = value; }
        }
        /// <summary>
        /// 3.3 频谱类别
        /// 1. 播音谱
        /// 2. 带间谱
        /// 3. 近区谱
        /// 4. 噪声谱
        /// 5. 杂波谱
        /// </summary>
        public int? SpectrumType
        {
            get { return this.m_SpectrumType; }
            set { this.m_SpectrumType = value; }
        }

        /// <summary>
        /// 4.2 Z轴坐标系类型
        /// </summary>
        public AXIS_Z_TYPE AxisZType
        {
            get { return this.m_AxisZType; }
            set { this.m_AxisZType = value; }
        }

        public double dBReference
        {
            get { return this.m_dBReference; }
            set { this.m_dBReference = value; }
        }

        public double DefaultZMax
        {
            get { return this.m_DefaultZMax; }
            set
            {
                this.m_DefaultZMax = value;

            }
        }

        public double DefaultZMin
        {
            get { return this.m_DefaultZMin; }
            set
            {
                this.m_DefaultZMin = value;

            }
        }

        public double JieCiOffset
        {
            get { return this.m_jieciOffset; }
            set { this.m_jieciOffset = value; }
        }

        public bool IsMouseAndKeyOperate
        {
            get { return this.m_IsOperate; }
            set { this.m_IsOperate = value; }
        }

        /// <summary>
        /// 3.1 X轴小数位数
        /// </summary>
        public int XDigital
        {
            get { return this.m_xDigital; }
            set { this.m_xDigital = value; }
        }

        /// <summary>
        /// 3.3 Y轴小数位数
        /// </summary>
        public int YDigital
        {
            get { return this.m_yDigital; }
            set { this.m_yDigital = value; }
        }

        /// <summary>
        /// 3.4 Z轴小数位数
        /// </summary>
        public int ZDigital
        {
            get { return this.m_zDigital; }
            set { this.m_zDigital = value; }
        }

        /// <summary>
        /// 4.3 坐标系样式
        /// </summary>
        public LineStyle AxisStyle
        {
            get { return this.m_AxisStyle; }
            set { this.m_AxisStyle = value; }
        }

        /// <summary>
        /// 4.4 网格样式
        /// </summary>
        public LineStyle GridStyle
        {
            get { return this.m_GridStyle; }
            set { this.m_GridStyle = value; }
        }

        /// <summary>
        /// 5.2 坐标标签字体
        /// </summary>
        public Font LabelFont
        {
            get { return this.m_LabelFont; }
            set { this.m_LabelFont = value; }
        }

        /// <summary>
        /// 刻度颜色
        /// </summary>
        public Color LabelColor
        {
            get { return this.m_LabelColor; }
            set { this.m_LabelColor = value; }
        }
        /// <summary>
        /// 5.3 坐标刻度字体
        /// </summary>
        public Font TickFont
        {
            get { return this.m_TickFont; }
            set { this.m_TickFont = value; }
        }

        /// <summary>
        /// 4.4 X网格开关
        /// </summary>
        public bool IsXGrid
        {
            get { return this.m_IsXGrid; }
            set { this.m_IsXGrid = value; }
        }

        /// <summary>
        /// 4.4 Y网格开关
        /// </summary>
        public bool IsYGrid
        {
            get { return this.m_IsYGrid; }
            set { this.m_IsYGrid = value; }
        }

        /// <summary>
        /// 4.4 Z网格开关
        /// </summary>
        public bool IsZGrid
        {
            get { return this.m_IsZGrid; }
            set { this.m_IsZGrid = value; }
        }

        /// <summary>
        /// 5.6 横坐标名称
        /// </summary>
        public string XUnit
        {
            get { return this.m_xUnit; }
            set { this.m_xUnit = value; }
        }

        /// <summary>
        /// 5.5 纵坐标名称
        /// </summary>
        public string YUnit
        {
            get { return this.m_yUnit; }
            set { this.m_yUnit = value; }
        }

        /// <summary>
        /// 5.4 高度坐标名称
        /// </summary>
        public string ZUnit
        {
            get { return this.m_zUnit; }
            set { this.m_zUnit = value; }
        }

        /// <summary>
        /// 4.1 坐标系角度
        /// </summary>
        public float XYAngle
        {
            get { return this.m_XYAngle; }
            set { this.m_XYAngle = value; }
        }

        /// <summary>
        /// 4.6 横坐标最大值
        /// </summary>
        public float XMax
        {
            // Changing XMax or XMin reshapes the box returned by CoordinatesOfChartBox and the
            // step returned by XTick on the next draw.
            get { return this.m_xMax; }
            set { this.m_xMax = value; }
        }

        /// <summary>
        /// 4.5.2 杰茨图横坐标最大值
        /// </summary>
        public float XJieCiMax
        {
            get { return this.m_xjieciMax; }
            set { this.m_xjieciMax = value; }
        }

        /// <summary>
        /// 4.6 横坐标最小值
        /// </summary>
        public float XMin
        {
            get { return this.m_xMin; }
            set { this.m_xMin = value; }
        }

        /// <summary>
        /// 4.6 纵坐标最大值
        /// </summary>
        public int YMax
        {
            // The Y maximum is the line count field, so setting YMax and the default of 256 lines
            // write the same value.
            get { return this.m_MaxLineCount; }
            set { this.m_MaxLineCount = value; }
        }

        /// <summary>
        /// 4.6 纵坐标最小值
        /// </summary>
        public float YMin
        {
            get { return this.m_yMin; }
            set { this.m_yMin = value; }
        }

        /// <summary>
        /// 4.6 高度坐标最大值
        /// </summary>
        public float ZMax
        {
            get { return this.m_zMax; }
            set { this.m_zMax = value; }
        }

        /// <summary>
        /// 4.6 高度坐标最小值
        /// </summary>
        public float ZMin
        {
            get { return this.m_zMin; }
            set { this.m_zMin = value; }
        }

        /// <summary>
        /// 4.6 横坐标间距
        /// </summary>
        public float XTick
        {
            // The step is computed from the current range on every read, not from the value last
            // set: XMin 0 and XMax 5 give 1.25. Equal bounds give zero, and the drawing loops that
            // add this step would then never advance, so XMax must exceed XMin.
            get { return (this.XMax - this.XMin) / TICKNUMBER; }
            set { this.m_xTick = value; }
        }

        /// <summary>
        /// 4.6 纵坐标间距
        /// </summary>
        public float YTick
        {
            // YMax is an int and converts to float for the subtraction; the default 0 to 256 range
            // gives a step of 64.
            get { return (this.YMax - this.YMin) / TICKNUMBER; }
            set { this.m_yTick = value; }
        }

        /// <summary>
        /// 4.6 高度坐标间距
        /// </summary>
        public float ZTick
        {
            // With the default ZMin 0 and ZMax 6 the step is 1.5. The log drawing paths do not use
            // this step for Z; they walk decades instead.
            get { return (this.ZMax - this.ZMin) / TICKNUMBER; }
            set { this.m_zTick = value; }
        }

        /// <summary>
        /// 设置横坐标最大值
        /// </summary>
        public float SetXMax
        {
            // Kept apart from XMax; XAxisType rescales these set values and leaves the drawn range
            // alone.
            get { return this.m_setxmax; }
            set { this.m_setxmax = value; }
        }
        /// <summary>
        /// 设置横坐标最小值
        /// </summary>
        public float SetXMin
        {
            get { return this.m_setxmin; }
            set { this.m_setxmin = value; }
        }

        /// <summary>
        /// 设置高度坐标最大值
        /// </summary>
        public float SetZMax
        {
            get { return this.m_setzmax; }
            set { this.m_setzmax = value; }
        }
        /// <summary>
        /// 设置高度坐标最小值
        /// </summary>
        public float SetZMin
        {
            get { return this.m_setzmin; }
            set { this.m_setzmin = value; }
        }

        /// <summary>
        /// 设置纵坐标最小值
        /// </summary>
        public float SetYMin
        {
            get { return this.m_setymin; }
            set { this.m_setymin = value; }
        }
        /// <summary>
        /// 设置纵坐标最大值
        /// </summary>
        public float SetYMax
        {
            get { return this.m_setymax; }
            set { this.m_setymax = value; }
        }

        /// <summary>
        /// 调用添加样式方法进行初始化坐标系属性
        /// </summary>
        /// <param name="g"></param>
        public void AddChartStyle(Graphics g)
        {
            // GDI+ paints over whatever is already there, so grids go first and the frame, ticks
            // and text land on top. Each linear method has a log twin that reads the same
            // properties but projects with LogSetXYAngle and LogTransform, so a change to one path
            // usually needs the same change in the other.
            if (AxisZType == AXIS_Z_TYPE.AXIS_ZTYPE_LOG)
            {
                AddLogGrids(g);
                AddLogAxes(g);
                AddLogTicks(g);
                AddLogLabels(g);
            }
            else
            {
                AddGrids(g);
                AddAxes(g);
                AddTicks(g);
                AddLabels(g);
            }
        }

        /// <summary>
        /// 小数保留位数
        /// </summary>
        /// <param name="value">浮点数</param>
        /// <param name="n">保留位数</param>
        /// <returns>返回保留后的浮点数</returns>
        public float SetDigital(float value, int n)
        {
            // The float widens to double for Math.Round, which rounds halves to even and throws
            // ArgumentOutOfRangeException when n lies outside 0 to 15, so XDigital, YDigital and
            // ZDigital must stay in that range. For example 2.34567 with n = 2 gives 2.35.
            float temp;
            temp = (float)Math.Round(value, n);
            return temp;

        }

        /// <summary>
        /// 绘制X轴的一条线（竖的一条线）
        /// </summary>
        /// <param name="g"></param>
        /// <param name="n"></param>
        public void DrawXLine(Graphics g, int n, List<Point3[]> xspoints)
        {
            // Takes column n from each row's screen points, so the polyline runs across the rows
            // through one column. The first row is read before the count check, so xspoints must
            // hold at least one row, and every row needs an element at the clamped n.
            PointF[] points = new PointF[xspoints.Count];
            Pen pen = new Pen(LabelColor, 1.6f);
            // Clamps n to the first row's last index: with rows of 100 points, any n of 99 or more
            // draws column 99.
            if (n >= xspoints[0].Length - 1)
            {
                n = xspoints[0].Length - 1;
            }
            // DrawLines needs at least two points, so a single row draws nothing.
            if (xspoints.Count > 1)
            {
                for (int i = 0; i < xspoints.Count; i++)
                {
                    points[i] = new PointF(xspoints[i][n].X, xspoints[i][n].Y);
                }
                g.DrawLines(pen, points);
            }
        }

        /// <summary>
        /// 绘制X轴的一条线（竖的一条线）
        /// </summary>
        /// <param name="setpoint">屏幕点击的点转为世界坐标</param>
        /// <param name="xspoints">鼠标点击段的横切线的屏幕点数组集</param>
        /// <returns>返回数据序列中的一个元素值</returns>
        public int DrawSelectLine(System.Drawing.Point setpoint, List<Point3[]> xspoints)
        {
            int n;
            // Both branches run the same steps and differ only in matrix, projection call and
            // snapping tolerance, so they have to be changed together.
            if (AxisZType != AXIS_Z_TYPE.AXIS_ZTYPE_LOG)
            {
                Matrix3 m = Matrix3.SetXYAngle(XYAngle);
                // Corners 0, 1 and 2 are (XMax,YMax,ZMin), (XMax,YMin,ZMin) and (XMin,YMin,ZMin);
                // once projected, 1 to 0 is the Y edge on the floor at XMax and 2 to 1 is the X
                // edge on the floor at YMin.
                Point3[] vertices = CoordinatesOfChartBox();
                Pen pen = new Pen(LabelColor, 1.6f);
                int i;
                for (i = 0; i < vertices.Length; i++)
                {
                    vertices[i].Transform(m, m_WaterFallControl, this);
                }
                // Treats the click as a point on the floor and slides it along the screen
                // direction of the 1-to-0 edge until its screen Y matches corner 1, giving the
                // screen X of the same world X on the front edge. Example: corner 1 at (300, 400),
                // corner 0 at (350, 300) and a click at (260, 350) give 260 - 50 * 50 / 100 = 235.
                float tempSetx = setpoint.X - (vertices[0].X - vertices[1].X) * (vertices[1].Y - setpoint.Y) / (vertices[1].Y - vertices[0].Y);
                float maxx = vertices[0].X - vertices[1].X + tempSetx;   //极大值
                float minx = vertices[0].X - (vertices[1].X - vertices[2].X);//极小值


                // Snaps the crossing into the span of the front edge, with XMax drawn to the right
                // of XMin: past corner 1 it becomes corner 1, and left of corner 2, or within the
                // tolerance right of it, it becomes corner 2.
                if (tempSetx - vertices[1].X > AXISPRECISION)
                {
                    tempSetx = vertices[1].X;
                }
                if (maxx - vertices[0].X > AXISPRECISION)
                {
                    maxx = vertices[0].X;
                }
                if (tempSetx - vertices[2].X < AXISPRECISION)
                {
                    tempSetx = vertices[2].X;
                }
                if (maxx - minx < AXISPRECISION)
                {
                    maxx = minx;
                }
                // Scales the snapped X into a column index along the first row's screen points,
                // which are taken to run left to right: 101 points from X 100 to 300 and a
                // crossing at 200 give n = (int)(101 * 100 / 200) = 50. The clamp keeps n within 0
                // through Length - 2, so the right end of the axis yields the second-to-last
                // column.
                n = (int)(xspoints[0].Length * (tempSetx - xspoints[0][0].X) / (xspoints[0][xspoints[0].Length - 1].X - xspoints[0][0].X));
                if (n < 0)
                {
                    n = 0;
                }
                else if (n > xspoints[0].Length - 2)
                {
                    n = xspoints[0].Length - 2;
                }

                pen.Dispose();
            }
            else
            {
                Matrix3 m = Matrix3.LogSetXYAngle(XYAngle);
                Point3[] vertices = CoordinatesOfChartBox();
                Pen pen = new Pen(LabelColor, 1.6f);
                int i;
                for (i = 0; i < vertices.Length; i++)
                {
                    // Same corners as the linear branch, but projected with the log matrix and
                    // LogTransform, so the crossing is computed on the log-drawn box.
                    vertices[i].LogTransform(m, m_WaterFallControl, this);
                }
                float tempSetx = setpoint.X - (vertices[0].X - vertices[1].X) * (vertices[1].Y - setpoint.Y) / (vertices[1].Y - vertices[0].Y);
                float maxx = vertices[0].X - vertices[1].X + tempSetx;   //极大值
                float minx = vertices[0].X - (vertices[1].X - vertices[2].X);//极小值


                // Same snapping as the linear branch, with a fixed tolerance of 0.001 screen units
                // in place of AXISPRECISION.
                if (tempSetx - vertices[1].X > 0.001)
                {
                    tempSetx = vertices[1].X;
                }
                if (maxx - vertices[0].X > 0.001)
                {
                    maxx = vertices[0].X;
                }
                if (tempSetx - vertices[2].X < 0.001)
                {
                    tempSetx = vertices[2].X;
                }
                if (maxx - minx < 0.001)
                {
                    maxx = minx;
                }
                n = (int)(xspoints[0].Length * (tempSetx - xspoints[0][0].X) / (xspoints[0][xspoints[0].Length - 1].X - xspoints[0][0].X));
                if (n < 0)
                {
                    n = 0;
                }
                else if (n > xspoints[0].Length - 2)
                {
                    n = xspoints[0].Length - 2;
                }

                pen.Dispose();
            }
            return n;
        }

        /// <summary>
        /// 纵切
        /// </summary>
        /// <param name="data">当前数据</param>
        /// <param name="point">鼠标单击点</param>
        /// <param name="xspoints">当前数据的点数组集合</param>
        /// <returns></returns>
        public int SelectYLine(DataSeries ds, System.Drawing.Point point, List<Point3[]> xspoints)
        {
            // An empty or null point set and an empty series all return 0, the same value as a hit
            // on the first row.
            if (xspoints == null || ds.PointArray.Count < 1 || xspoints.Count < 1)
            {
                return 0;
            }
            int tempn = 0;
            List<Point3[]> data = ds.PointArray;
            int n = 0;
            int index = 0;
            // Tests every point of every row against a square reaching just under 5 pixels each
            // way from the click. The break leaves only the inner loop, so scanning continues and
            // the last row with any hit wins; with no hit n stays 0.
            foreach (Point3[] item in xspoints)
            {
                for (int i = 0; i < item.Length; i++)
                {
                    if (Math.Abs(point.X - item[i].X) < 5 && Math.Abs(point.Y - item[i].Y) < 5)
                    {
                        n = index;
                        break;
                    }
                }
                index++;
            }
            // Outside analysis the screen row is turned into the Index stored on the first point
            // of the matching data row; in analysis the row position itself is returned.
            // ds.PointArray needs at least as many rows as xspoints for data[n] to exist.
            if (IsAnalysis == false)
            {
                tempn = data[n][0].Index;
            }
            else
            {
                tempn = n;
            }

            return tempn;
        }

        /// <summary>
        /// 选取当前数据横序点
        /// </summary>
        /// <param name="n">行序数</param>
        /// <param name="data">当前数据</param>
        /// <returns>根据行序点选取数据的一个元素值</returns>
        public Point3[] SelectXAxisPoint(int n, DataSeries data)
        {
            // Gathers column n from every row into one array with one entry per row, in row order;
            // an empty series gives an empty array.
            List<Point3[]> d = data.PointArray;
            Point3[] a = new Point3[d.Count];
            // A column number at or past the first row's length falls back to column 0. Every
            // row is assumed to be at least as long as the first one.
            if (d.Count > 0 && n >= d[0].Length) { n = 0; }

            for (int i = 0; i < d.Count; i++)
            {
                for (int j = 0; j < d[0].Length; j++)
                {
                    a[i] = d[i][n];
                }
            }

            return a;
        }

        //添加刻度
        private void AddTicks(Graphics g)
        {
            Matrix3 m = Matrix3.SetXYAngle(XYAngle);                        //坐标角度矩阵
            Point3[] vertices = new Point3[2];
            Point3[] points = CoordinatesOfChartBox();                     //世界坐标原点

            Pen pen = new Pen(AxisStyle.LineColor, AxisStyle.Thickness);    //坐标系颜色和坐标轴厚度
            pen.DashStyle = AxisStyle.Pattern;                              //坐标系线模样

            #region 横坐标刻度
            // Walks the X ticks along the floor edge at YMin and ZMin, taken from corner 1. This
            // bound has no tolerance, unlike the grid loops, so a last value that float sums push
            // just past XMax gets no tick.
            for (float value = XMin; value <= XMax; value += XTick)
            {
                // Both ends are the same world point; after projection the line runs from 3 pixels
                // below it to the point itself, so the tick has a fixed screen length whatever the
                // scale or angle.
                vertices[0] = new Point3(value, points[1].Y, points[1].Z, points[1].W, 0);
                vertices[1] = new Point3(value, points[1].Y, points[1].Z, points[1].W, 0);
                ///横坐标刻度长度
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i].Transform(m, m_WaterFallControl, this);
                };
                g.DrawLine(pen, vertices[0].X, vertices[0].Y + 3, vertices[1].X, vertices[1].Y);
            }
            #endregion

            #region Z轴刻度
            // Z ticks sit on the vertical edge at XMin, YMin (corner 2) and reach 3 pixels to the
            // left.
            for (float value = ZMin; value <= ZMax; value += ZTick)
            {
                vertices[0] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                vertices[1] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                ///高度坐标刻度长度
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i].Transform(m, m_WaterFallControl, this);
                };
                g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X - 3, vertices[1].Y);
            }
            #endregion
            pen.Dispose();
        }

        /// <summary>
        /// 添加坐标系图
        /// </summary>
        /// <param name="g">绘图面</param>
        private void AddAxes(Graphics g)
        {
            Matrix3 m = Matrix3.SetXYAngle(XYAngle);       //角度矩阵
            // All eight corners are projected but only 0 to 3 are drawn: the Y edge at XMax, the X
            // edge at YMin, and the Z edge rising at XMin, YMin, joined at corners 1 and 2.
            Point3[] vertices = this.CoordinatesOfChartBox();//四个点的空间坐标（坐标点为格）
            
            Pen pen = new Pen(AxisStyle.LineColor, AxisStyle.Thickness);  //坐标系颜色和坐标轴厚度
            pen.DashStyle = AxisStyle.Pattern;  //坐标系线模样
            //矩阵操作和转换成屏幕的位置
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].Transform(m, m_WaterFallControl, this);
            };
            //画坐标系外框坐标系
            g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
            g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
            g.DrawLine(pen, vertices[2].X, vertices[2].Y, vertices[3].X, vertices[3].Y);

            pen.Dispose();
        }

        /// <summary>
        /// 添加辅助线
        /// </summary>
        /// <param name="g">绘图面</param>
        private void AddGrids(Graphics g)
        {
            Matrix3 m = Matrix3.SetXYAngle(XYAngle);  //角度矩阵
            Point3[] vertices = new Point3[3];  //空间模型数组
            Point3[] points = CoordinatesOfChartBox();//检测设置坐标的大小范围    

            /// 设置网格线的颜色与线型
            Pen pen = new Pen(GridStyle.LineColor, GridStyle.Thickness);
            pen.DashStyle = GridStyle.Pattern;
            if (IsXGrid || IsYGrid || IsZGrid)
            {
                #region X Grids 添加X的网格线
                // Each X grid line is an L: along the floor from YMin to YMax at that X, then up
                // the YMax wall to ZMax. The bound XMax * 1.00001f lets a last value that float
                // sums leave a hair above XMax still draw.
                if (IsXGrid)
                {
                    //用横坐标最小值计算纵切线的位置
                    for (float value = XMin; value <= XMax * 1.00001f; value += XTick)
                    {
                        points = CoordinatesOfChartBox();
                        vertices[0] = new Point3(value, points[1].Y, points[1].Z, points[1].W, 0);
                        vertices[1] = new Point3(value, points[0].Y, points[1].Z, points[1].W, 0);
                        vertices[2] = new Point3(value, points[0].Y, points[3].Z, points[1].W, 0);
                        ///使用矩阵操作和转换成屏幕的位置
                        for (int i = 0; i < vertices.Length; i++)
                        {
                            vertices[i].Transform(m, m_WaterFallControl, this);
                        };

                        g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
                        g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
                    }
                }
                #endregion
                #region Y Grids  添加Y的网格线
                // Y lines run across the floor from XMax to XMin at that Y, then up the XMin wall
                // to ZMax; this loop keeps the exact YMax bound.
                if (IsYGrid)
                {
                    //用纵坐标最小值计算横切线的位置
                    for (float value = YMin; value <= YMax; value += YTick)
                    {
                        points = CoordinatesOfChartBox();
                        vertices[0] = new Point3(points[1].X, value, points[1].Z, points[1].W, 0);
                        vertices[1] = new Point3(points[2].X, value, points[1].Z, points[1].W, 0);
                        vertices[2] = new Point3(points[2].X, value, points[3].Z, points[1].W, 0);
                        for (int i = 0; i < vertices.Length; i++)
                        {
                            vertices[i].Transform(m, m_WaterFallControl, this);
                        };
                        g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
                        g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
                    }
                }
                #endregion
                #region Z Grids  添加Z的网格线
                // Z lines at each height run along the XMin wall from YMin to YMax, then along the
                // YMax wall to XMax, so the two walls meet at (XMin, YMax).
                if (IsZGrid)
                {
                    //用纵坐标的最小值计算横切线的位置
                    for (float value = ZMin; value <= ZMax * 1.00001f; value += ZTick)
                    {
                        points = CoordinatesOfChartBox();
                        vertices[0] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                        vertices[1] = new Point3(points[2].X, points[0].Y, value, points[1].W, 0);
                        vertices[2] = new Point3(points[0].X, points[0].Y, value, points[1].W, 0);
                        for (int i = 0; i < vertices.Length; i++)
                        {
                            vertices[i].Transform(m, m_WaterFallControl, this);
                        };
                        g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
                        g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 坐标比例，顺序逆时针
        /// </summary>
        /// <param name="g">绘图面y</param>
        private void AddLabels(Graphics g)
        {
            Matrix3 m = Matrix3.SetXYAngle(XYAngle);      //角度矩阵
            Point3 v;
            SolidBrush brush = new SolidBrush(LabelColor); //绘图画刷
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;//指定绘图面上的文本对齐位置
            Point3[] points = CoordinatesOfChartBox();    //设置坐标区域间距

            #region X轴标尺
            //横坐标单位标注位置
            for (float value = XMin; value < XMax * 1.00001f; value += XTick)
            {
                string str;
                // Rounds to XDigital places before printing, so 1.23456 with 2 places prints 1.23.
                float temp = SetDigital(value, XDigital);
                str = Convert.ToString(temp);   //按小数位数设置
                if (SignalType == (int)Signal.BDFXQ)
                {
                    str += "X";              //倍多普勒附带X
                }
                v = new Point3(value, points[2].Y, points[2].Z, points[2].W, 0);//标准化屏幕坐标
                v.Transform(m, m_WaterFallControl, this); //对v进行变换
                g.DrawString(str, TickFont, brush, new PointF(v.X, v.Y), stringFormat);//画标注坐标字符串

            }
            // One line of TickFont in height, used below to center Z labels; the Y loop may
            // replace it, but every measurement uses TickFont, so the height stays one line.
            SizeF ts = g.MeasureString("A", TickFont);//测量高度
            #endregion

            #region Y轴标尺
            // Y labels are drawn only for the DC and BDFXQ signal types, at XMax on the floor and
            // centered on each tick's height.
            if (SignalType == (int)Signal.DC || SignalType == (int)Signal.BDFXQ)
            {
                //纵坐标单位标注位置
                for (float value = YMin; value <= YMax * 1.00001f; value += YTick)
                {
                    float m_setYValue = SetDigital(value, YDigital);//按小数设置
                    stringFormat.Alignment = StringAlignment.Far;

                    ts = g.MeasureString(value.ToString(), TickFont);
                    v = new Point3(points[0].X, value, points[0].Z, points[0].W, 0);
                    v.Transform(m, m_WaterFallControl, this);
                    // Far alignment puts the text's right edge at the anchor, so adding the width
                    // of the unrounded value makes the printed, rounded text start close to the
                    // axis point.
                    g.DrawString(m_setYValue.ToString(), TickFont, brush, new PointF(v.X + ts.Width, v.Y - ts.Height / 2), stringFormat);
                }
            }
            #endregion

            #region Z轴标尺
            //高度坐标单位标注位置 
            for (float value = ZMin; value <= ZMax * 1.00001f; value += ZTick)
            {
                float m_setZValue = SetDigital(value, ZDigital);//按小数设置
                stringFormat.Alignment = StringAlignment.Far;

                v = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                v.Transform(m, m_WaterFallControl, this);
                g.DrawString(m_setZValue.ToString(), TickFont, brush, new PointF(v.X, v.Y - ts.Height / 2), stringFormat);
            }
            #endregion

            #region 添加X坐标数据名称
            //添加横坐标数据名称
            stringFormat.Alignment = StringAlignment.Center;

            brush = new SolidBrush(LabelColor);
            Point3[] xUnitPoints = new Point3[2];
            // The X title follows the top edge at YMax, ZMax; two points on it give the screen
            // slope, and the atan of dy/dx keeps the angle between -90 and 90 degrees so the text
            // is never upside down. An edge that is vertical on screen makes dx zero; float
            // division then gives infinity and atan gives plus or minus 90.
            xUnitPoints[0] = new Point3(XMin, points[4].Y, points[4].Z, points[4].W, 0);
            xUnitPoints[1] = new Point3((XMax + XMin) / 2, points[4].Y, points[4].Z, points[4].W, 0);

            xUnitPoints[0].Transform(m, m_WaterFallControl, this);
            xUnitPoints[1].Transform(m, m_WaterFallControl, this);
            float angle = (float)Math.Atan((xUnitPoints[1].Y - xUnitPoints[0].Y) / (xUnitPoints[1].X - xUnitPoints[0].X));
            angle = angle * 180 / (float)Math.PI;
            //旋转图片
            GraphicsState state = g.Save();
            g.TranslateTransform(xUnitPoints[1].X, xUnitPoints[1].Y);
            g.RotateTransform(angle);

            // In the rotated frame the title is centered on the edge's midpoint and lifted one
            // LabelFont height off it.
            g.DrawString(XUnit, LabelFont, brush, new PointF(0f, -LabelFont.Height), stringFormat);
            g.Restore(state);
            #endregion

            #region 添加Y的数据名称
            //添加纵坐标数据名称
            stringFormat.Alignment = StringAlignment.Center;

            brush = new SolidBrush(LabelColor);
            Point3[] yUnitPoints = new Point3[2];
            // The Y title follows the top edge at XMin, ZMax, from YMin to the middle of the Y
            // range, placed and rotated the same way as the X title.
            yUnitPoints[0] = new Point3(points[3].X, YMin, points[3].Z, points[3].W, 0);
            yUnitPoints[1] = new Point3(points[3].X, (YMax + YMin) / 2, points[3].Z, points[3].W, 0);

            yUnitPoints[0].Transform(m, m_WaterFallControl, this);
            yUnitPoints[1].Transform(m, m_WaterFallControl, this);
            angle = (float)Math.Atan((yUnitPoints[1].Y - yUnitPoints[0].Y) / (yUnitPoints[1].X - yUnitPoints[0].X));
            angle = angle * 180 / (float)Math.PI;
            //旋转图片
            state = g.Save();
            g.TranslateTransform(yUnitPoints[1].X, yUnitPoints[1].Y);
            g.RotateTransform(angle);
            g.DrawString(YUnit, LabelFont, brush, new PointF(0f, -LabelFont.Height), stringFormat);
            g.Restore(state);
            #endregion

            #region 添加Z轴数据名称
            //添加纵坐标数据名称
            stringFormat.Alignment = StringAlignment.Center;

            brush = new SolidBrush(LabelColor);
            Point3[] zUnitPoints = new Point3[1];
            // The Z title sits halfway up the vertical edge at XMax, YMax and is turned 270
            // degrees, so it reads from bottom to top.
            zUnitPoints[0] = new Point3(points[0].X, points[0].Y, (ZMin + ZMax) / 2, points[0].W, 0);

            zUnitPoints[0].Transform(m, m_WaterFallControl, this);
            //旋转图片
            state = g.Save();
            g.TranslateTransform(zUnitPoints[0].X, zUnitPoints[0].Y);
            g.RotateTransform(270);
            g.DrawString(ZUnit, LabelFont, brush, new PointF(0f, 0f), stringFormat);
            g.Restore(state);
            #endregion
        }

        private void AddLogTicks(Graphics g)
        {
            Matrix3 m = Matrix3.LogSetXYAngle(XYAngle);                        //坐标角度矩阵
            Point3[] vertices = new Point3[2];
            Point3[] points = CoordinatesOfChartBox();                     //世界坐标原点

            Pen pen = new Pen(AxisStyle.LineColor, AxisStyle.Thickness);    //坐标系颜色和坐标轴厚度
            pen.DashStyle = AxisStyle.Pattern;                              //坐标系线模样

            #region 横坐标刻度
            // X ticks use the same even linear steps as AddTicks but are projected with
            // LogTransform.
            for (float xValue = XMin; xValue <= XMax; xValue += XTick)
            {
                vertices[0] = new Point3(xValue, points[1].Y, points[1].Z, points[1].W, 0);
                vertices[1] = new Point3(xValue, points[1].Y, points[1].Z, points[1].W, 0);
                ///横坐标刻度长度
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i].LogTransform(m, m_WaterFallControl, this);
                };
                g.DrawLine(pen, vertices[0].X, vertices[0].Y + 3, vertices[1].X, vertices[1].Y);
            }
            #endregion

            #region Z轴刻度
            // Z ticks walk decades, not ZTick steps. logNumber is one more than the whole part of
            // log10(ZMax), so ten to that power is the first decade above ZMax: ZMax 500 gives 3
            // and a bound of 1000. ZMax must be positive for this logarithm.
            int precision = 0;
            int logNumber = (int)Math.Log10(ZMax) + 1;

            float zMin = 0.0f;
            // A positive ZMin other than exactly 1E-06f starts the walk at ZMin and sets precision
            // so the next value is the decade after it: ZMin 20 gives precision 2 and ticks at 20,
            // 100 and ZMax. The int cast truncates toward zero, so ZMin 0.05 gives precision 0 and
            // the next tick at 1. Any other ZMin starts the walk at 0.
            if (ZMin != 1E-06f && ZMin > 0)
            {

                zMin = ZMin;
                precision = (int)Math.Log10(ZMin) + 1;
            }
            float value = zMin;
            // The bound is always above ZMax, so the walk reaches a value past ZMax and ends
            // through the branch below unless ZMin itself already exceeds the bound.
            while (value <= (float)Math.Pow(10, logNumber))
            {
                // The first decade past ZMax is replaced by ZMax and drawn last, so the walk ends
                // with a tick at the maximum; ZMin at 1E-06f and ZMax 500 give ticks at 0, 1, 10,
                // 100 and 500.
                if (value > ZMax)
                {
                    value = ZMax;
                    vertices[0] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                    vertices[1] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                    for (int i = 0; i < vertices.Length; i++)
                    {
                        vertices[i].LogTransform(m, m_WaterFallControl, this);
                    };
                    g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X - 3, vertices[1].Y);
                    break;
                }
                vertices[0] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                vertices[1] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                ///高度坐标刻度长度
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i].LogTransform(m, m_WaterFallControl, this);
                };
                g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X - 3, vertices[1].Y);
                precision++;
                // precision - 1 is the exponent of the next tick, so after a start at 0 the values
                // run 1, 10, 100 and on.
                value = (float)(Math.Pow(10, precision - 1));

            }
            #endregion

            pen.Dispose();
        }


        private void AddLogAxes(Graphics g)
        {
            // The same three frame edges as AddAxes, projected with the log matrix and
            // LogTransform.
            Matrix3 m = Matrix3.LogSetXYAngle(XYAngle);       //角度矩阵
            Point3[] vertices = this.CoordinatesOfChartBox();//四个点的空间坐标（坐标点为格）

            Pen pen = new Pen(AxisStyle.LineColor, AxisStyle.Thickness);  //坐标系颜色和坐标轴厚度
            pen.DashStyle = AxisStyle.Pattern;  //坐标系线模样
            //矩阵操作和转换成屏幕的位置
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].LogTransform(m, m_WaterFallControl, this);
            };
            //画坐标系外框坐标系
            g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
            g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
            g.DrawLine(pen, vertices[2].X, vertices[2].Y, vertices[3].X, vertices[3].Y);

            pen.Dispose();
        }


        private void AddLogGrids(Graphics g)
        {
            Matrix3 m = Matrix3.LogSetXYAngle(XYAngle);  //角度矩阵
            Point3[] vertices = new Point3[3];  //空间模型数组
            Point3[] points = CoordinatesOfChartBox();//检测设置坐标的大小范围    

            /// 设置网格线的颜色与线型
            Pen pen = new Pen(GridStyle.LineColor, GridStyle.Thickness);
            pen.DashStyle = GridStyle.Pattern;
            if (IsXGrid || IsYGrid || IsZGrid)
            {
                #region X Grids 添加X的网格线
                if (IsXGrid)
                {
                    //用横坐标最小值计算纵切线的位置
                    for (float value = XMin; value <= XMax; value += XTick)
                    {
                        points = CoordinatesOfChartBox();
                        vertices[0] = new Point3(value, points[1].Y, points[1].Z, points[1].W, 0);
                        vertices[1] = new Point3(value, points[0].Y, points[1].Z, points[1].W, 0);
                        vertices[2] = new Point3(value, points[0].Y, points[3].Z, points[1].W, 0);
                        ///使用矩阵操作和转换成屏幕的位置
                        for (int i = 0; i < vertices.Length; i++)
                        {
                            vertices[i].LogTransform(m, m_WaterFallControl, this);
                        };

                        g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
                        g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
                    }
                }
                #endregion

                #region Y Grids  添加Y的网格线
                if (IsYGrid)
                {
                    //用纵坐标最小值计算横切线的位置
                    for (float value = YMin; value <= YMax; value += YTick)
                    {
                        points = CoordinatesOfChartBox();
                        vertices[0] = new Point3(points[1].X, value, points[1].Z, points[1].W, 0);
                        vertices[1] = new Point3(points[2].X, value, points[1].Z, points[1].W, 0);
                        vertices[2] = new Point3(points[2].X, value, points[3].Z, points[1].W, 0);
                        for (int i = 0; i < vertices.Length; i++)
                        {
                            vertices[i].LogTransform(m, m_WaterFallControl, this);
                        };
                        g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
                        g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
                    }
                }
                #endregion

                #region Z Grids  添加Z的网格线
                if (IsZGrid)
                {
                    //用纵坐标的最小值计算横切线的位置
                    int precision = 0;
                    int logNumber = (int)Math.Log10(ZMax) + 1;

                    float zMin = 0.0f;
                    if (ZMin != 1E-06f && ZMin > 0)
                    {

                        zMin = ZMin;
                        precision = (int)Math.Log10(ZMin) + 1;
                    }
                    float value = zMin;
                    while (value <= (float)Math.Pow(10, logNumber))
                    {
                        if (value > ZMax)
                        {
                            value = ZMax;
                            points = CoordinatesOfChartBox();
                            vertices[0] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                            vertices[1] = new Point3(points[2].X, points[0].Y, value, points[1].W, 0);
                            vertices[2] = new Point3(points[0].X, points[0].Y, value, points[1].W, 0);
                            for (int i = 0; i < vertices.Length; i++)
                            {
                                vertices[i].LogTransform(m, m_WaterFallControl, this);
                            };
                            g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
                            g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
                            break;
                        }
                        points = CoordinatesOfChartBox();
                        vertices[0] = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                        vertices[1] = new Point3(points[2].X, points[0].Y, value, points[1].W, 0);
                        vertices[2] = new Point3(points[0].X, points[0].Y, value, points[1].W, 0);
                        for (int i = 0; i < vertices.Length; i++)
                        {
                            vertices[i].LogTransform(m, m_WaterFallControl, this);
                        };
                        g.DrawLine(pen, vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);
                        g.DrawLine(pen, vertices[1].X, vertices[1].Y, vertices[2].X, vertices[2].Y);
                        precision++;
                        value = (float)(Math.Pow(10, precision - 1));
                    }
                }
                #endregion
            }
        }

        private void AddLogLabels(Graphics g)
        {
            Matrix3 m = Matrix3.LogSetXYAngle(XYAngle);      //角度矩阵
            Point3 v = new Point3();
            SolidBrush brush = new SolidBrush(LabelColor); //绘图画刷
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;//指定绘图面上的文本对齐位置
            Point3[] points = CoordinatesOfChartBox();    //设置坐标区域间距

            #region X轴标尺
            //横坐标单位标注位置
            for (float xValue = XMin; xValue <= XMax; xValue += XTick)
            {
                string str;
                float temp = SetDigital(xValue, XDigital);
                str = Convert.ToString(temp);   //按小数位数设置
                if (SignalType == (int)Signal.BDFXQ)
                {
                    str += "X";              //倍多普勒附带X
                }
                v = new Point3(xValue, points[1].Y, points[1].Z, points[1].W, 0);//标准化屏幕坐标
                v.LogTransform(m, m_WaterFallControl, this); //对v进行变换
                g.DrawString(str, TickFont, brush, new PointF(v.X, v.Y), stringFormat);//画标注坐标字符串

            }
            // Line height of TickFont, used to center Z labels and as the minimum screen gap
            // between a decade label and the ZMax label.
            SizeF ts = g.MeasureString("A", TickFont);//测量高度
            #endregion

            #region Y轴标尺
            if (SignalType == (int)Signal.DC || SignalType == (int)Signal.BDFXQ)
            {
                //纵坐标单位标注位置
                for (float yValue = YMin; yValue <= YMax * 1.00001f; yValue += YTick)
                {
                    float m_setYValue = SetDigital(yValue, YDigital);//按小数设置
                    stringFormat.Alignment = StringAlignment.Far;

                    ts = g.MeasureString(yValue.ToString(), TickFont);
                    v = new Point3(points[0].X, yValue, points[0].Z, points[0].W, 0);
                    v.LogTransform(m, m_WaterFallControl, this);
                    g.DrawString(m_setYValue.ToString(), TickFont, brush, new PointF(v.X + ts.Width, v.Y - ts.Height / 2), stringFormat);
                }
            }
            #endregion

            #region Z轴标尺

            // Z labels follow the decade walk of AddLogTicks with two differences: a negative ZMin
            // takes the place of the first value, and a label that lands within one text height of
            // the ZMax label on screen is left out so the two cannot overlap.
            int precision = 0;
            int logNumber = (int)Math.Log10(ZMax) + 1;

            float zMin = 0.0f;
            if (ZMin != 1E-06f && ZMin > 0)
            {

                zMin = ZMin;
                precision = (int)Math.Log10(ZMin) + 1;
            }
            float value = zMin;
            while (value <= (float)Math.Pow(10, logNumber))
            {
                float zValue = 0;

                // The ZMax label is rounded to ZDigital places and drawn without the overlap test;
                // the decade labels print their raw value.
                if (value > ZMax)
                {
                    value = ZMax;
                    zValue = SetDigital(value, ZDigital);//按小数设置
                    stringFormat.Alignment = StringAlignment.Far;
                    v = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);
                    v.LogTransform(m, m_WaterFallControl, this);
                    g.DrawString(zValue.ToString(), TickFont, brush, new PointF(v.X, v.Y - ts.Height / 2), stringFormat);
                    break;
                }
                // Only true on the first pass with a negative ZMin, since zMin then starts at 0
                // with precision 0; that first label is drawn at ZMin instead of 0. A ZMin between
                // 0 and 1 can also give precision 0 but is positive, so it is not affected.
                if (precision == 0 && ZMin < 0)
                {
                    value = ZMin;
                }
                zValue = value;
                stringFormat.Alignment = StringAlignment.Far;
                points = CoordinatesOfChartBox();
                v = new Point3(points[2].X, points[2].Y, value, points[2].W, 0);

                v.LogTransform(m, m_WaterFallControl, this);
                // Compares screen heights, not values: a decade such as 100 that lands within one
                // text height of the 500 label is skipped, and precision still advances either
                // way.
                if (Math.Abs(v.Y - GetLastTwoXSPoint(m)) < ts.Height)
                {
                    precision++;
                }
                else
                {
                    g.DrawString(zValue.ToString(), TickFont, brush, new PointF(v.X, v.Y - ts.Height / 2), stringFormat);
                    precision++;
                }
                value = (float)(Math.Pow(10, precision - 1));
            }
            #endregion

            #region 添加X坐标数据名称
            //添加横坐标数据名称
            stringFormat.Alignment = StringAlignment.Center;

            brush = new SolidBrush(LabelColor);
            Point3[] xUnitPoints = new Point3[2];
            // Titles are placed as in AddLabels but projected with LogTransform; points was
            // refreshed inside the Z loop but holds the same corners.
            xUnitPoints[0] = new Point3(XMin, points[4].Y, points[4].Z, points[4].W, 0);
            xUnitPoints[1] = new Point3((XMax + XMin) / 2, points[4].Y, points[4].Z, points[4].W, 0);

            xUnitPoints[0].LogTransform(m, m_WaterFallControl, this);
            xUnitPoints[1].LogTransform(m, m_WaterFallControl, this);
            float angle = (float)Math.Atan((xUnitPoints[1].Y - xUnitPoints[0].Y) / (xUnitPoints[1].X - xUnitPoints[0].X));
            angle = angle * 180 / (float)Math.PI;
            //旋转图片
            GraphicsState state = g.Save();
            g.TranslateTransform(xUnitPoints[1].X, xUnitPoints[1].Y);
            g.RotateTransform(angle);

            g.DrawString(XUnit, LabelFont, brush, new PointF(0f, -LabelFont.Height), stringFormat);
            g.Restore(state);
            #endregion

            #region 添加Y的数据名称
            //添加纵坐标数据名称
            stringFormat.Alignment = StringAlignment.Center;

            brush = new SolidBrush(LabelColor);
            Point3[] yUnitPoints = new Point3[2];
            yUnitPoints[0] = new Point3(points[3].X, YMin, points[3].Z, points[3].W, 0);
            yUnitPoints[1] = new Point3(points[3].X, (YMax + YMin) / 2, points[3].Z, points[3].W, 0);

            yUnitPoints[0].LogTransform(m, m_WaterFallControl, this);
            yUnitPoints[1].LogTransform(m, m_WaterFallControl, this);
            angle = (float)Math.Atan((yUnitPoints[1].Y - yUnitPoints[0].Y) / (yUnitPoints[1].X - yUnitPoints[0].X));
            angle = angle * 180 / (float)Math.PI;
            //旋转图片
            state = g.Save();
            g.TranslateTransform(yUnitPoints[1].X, yUnitPoints[1].Y);
            g.RotateTransform(angle);
            g.DrawString(YUnit, LabelFont, brush, new PointF(0f, -LabelFont.Height), stringFormat);
            g.Restore(state);
            #endregion

            #region 添加Z轴数据名称
            //添加纵坐标数据名称
            stringFormat.Alignment = StringAlignment.Center;

            brush = new SolidBrush(LabelColor);
            Point3[] zUnitPoints = new Point3[1];
            zUnitPoints[0] = new Point3(points[0].X, points[0].Y, (ZMin + ZMax) / 2, points[0].W, 0);

            zUnitPoints[0].LogTransform(m, m_WaterFallControl, this);
            //旋转图片
            state = g.Save();
            g.TranslateTransform(zUnitPoints[0].X, zUnitPoints[0].Y);
            g.RotateTransform(270);
            g.DrawString(ZUnit, LabelFont, brush, new PointF(0f, 0f), stringFormat);
            g.Restore(state);
            #endregion
        }


        private float GetLastTwoXSPoint(Matrix3 m)
        {
            // Returns the screen Y of ZMax on the vertical edge at XMin, YMin under the log
            // projection, which is where the ZMax label is drawn; AddLogLabels calls it for each
            // decade to test for overlap.
            Point3[] points = CoordinatesOfChartBox(); //得到坐标系八各顶端的点，为了截取坐标系
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            SetDigital(ZMax, ZDigital);//按小数设置
            stringFormat.Alignment = StringAlignment.Far;
            Point3 v = new Point3(points[2].X, points[2].Y, ZMax, points[2].W, 0);
            v.LogTransform(m, m_WaterFallControl, this);
            return v.Y;
        }

        /// <summary>
        /// 世界坐标系的边界点（长方体图结构）
        /// </summary>
        /// <returns>返回边界点集</returns>
        public Point3[] CoordinatesOfChartBox()
        {
            // A new array is built on each call, so callers can transform the points in place
            // without changing what the next call returns. Corners 0, 1, 2 and 5 lie at ZMin and
            // 3, 4, 6 and 7 at ZMax, each with W = 1; the drawing and selection code picks corners
            // by index, so reordering them moves lines and labels.
            Point3[] vertexes = new Point3[8];
            vertexes[0] = new Point3(XMax, YMax, ZMin, 1f, 0);
            vertexes[1] = new Point3(XMax, YMin, ZMin, 1f, 0);
            vertexes[2] = new Point3(XMin, YMin, ZMin, 1f, 0);
            vertexes[3] = new Point3(XMin, YMin, ZMax, 1f, 0);
            vertexes[4] = new Point3(XMin, YMax, ZMax, 1f, 0);
            vertexes[5] = new Point3(XMin, YMax, ZMin, 1f, 0);
            vertexes[6] = new Point3(XMax, YMax, ZMax, 1f, 0);
            vertexes[7] = new Point3(XMax, YMin, ZMax, 1f, 0);
            return vertexes;
        }


        /// <summary>  
        /// 克隆类型T的有序实例（返回与参数具有树结构的拷贝）  
        /// </summary>  
        /// <typeparam name="T">要复制的实例类型</typeparam>  
        /// <param name="RealObject">要复制的对象</param>  
        /// <returns>返回属性相同的拷贝类</returns>  
        public static T Clone<T>(T RealObject)
        {
            // Serializes into memory and reads it back, so the result is a separate object graph;
            // T and every object it reaches must be serializable or Serialize throws.
            using (Stream objectStream = new MemoryStream())
            {
                //利用 System.Runtime.Serialization序列化与反序列化完成引用对象的复制  
                IFormatter formatter = new BinaryFormatter();
                formatter.Serialize(objectStream, RealObject);
                // Serialize leaves the stream at its end, so it is rewound before Deserialize or
                // there would be nothing left to read.
                objectStream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(objectStream);
            }
        }
    }
}
