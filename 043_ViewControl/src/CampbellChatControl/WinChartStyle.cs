/*
 * Holds the axis ranges, margins, pens and font for a chart of speed in r/min against frequency in
 * Hz, and draws its frame, grid, order lines, amplitude legend and axis labels. WinControl must be
 * set before drawing, and AddChartStyle must run before NormalizePoint or TransZData are used with
 * data, because AddAxisContent sizes WinRectangle from the control and measured label widths. The
 * y range is derived from the x range, so setting Xmin and Xmax moves both axes.
 * DataCollection.AddSymbols then uses the same instance to place amplitude circles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace CampbellChatControl
{
    /// <summary>
    /// 坎贝尔谱图形
    /// </summary>
    public class WinChartStyle
    {
        #region 枚举
        #endregion
        #region 常量
        /// <summary>
        /// Pixel diameter of the legend circle; the legend prints the amplitude that AddSymbols
        /// would draw at this size.
        /// </summary>
        private const int OrginalCycleSize = 50;
        private const int RTOFSIXTY = 60;
        #endregion
        #region 变量声明
        /// <summary>
        /// x轴的最大、小值，及刻度
        /// </summary>
        public int XTickCtunts = 4;

        /// <summary>
        /// With the default 0..10 range, Ymin reads 0 and Ymax reads 10 * 5 / 60.
        /// </summary>
        private float xmin = 0.0f;
        private float xmax = 10.0f;
        /// <summary>
        /// y轴的最大、小值，及刻度
        /// </summary>
        private float ymin = 0.0f;
        private float ymax = 10.0f;
        /// <summary>
        /// Number of y intervals; the grid draws YTickCtunts + 1 labels.
        /// </summary>
        public int YTickCtunts = 4;
        /// <summary>
        /// 图形标题、X轴、Y轴标题
        /// </summary>
        private string title;
        private string xLabel;
        private string yLabel;
        /// <summary>
        /// 是否显示x、y方向的网格
        /// </summary>
        private bool isXGrid = true, isYGrid = true;
        /// <summary>
        /// x、y方向刻度步长
        /// </summary>
        private float xTick = 2.0f, yTick = 2.0f;
        /// <summary>
        /// 图形四边与控件四边间距
        /// </summary>
        private float leftOffset = 20, bottomOffset = 15, rightOffset = 10, topOffset = 15;
        /// <summary>
        /// 图形坐标轴数字是否显示为整数
        /// </summary>
        private int xdigital = 2, ydigital = 2;
        private int uporder = 8;//缺省为8阶次
        private Color m_LabelColor;
        private LineStyle m_GridStyle;
        private LineStyle m_AxisStyle;
        private bool m_IsDesign;
        /// <summary>
        /// Shared with DataCollection.AddSymbols, so changing it recolours both the order lines and
        /// the amplitude circles.
        /// </summary>
        public Pen OrderLinePen = new Pen(Color.Red,0.3f);
        /// <summary>
        /// Default scale factor passed to TransZData; the CycleMultiple setter keeps it in range.
        /// </summary>
        private float m_CycleMultiple = 2f;
        private float m_ManualOrderRate = 1.0f;

        private Font m_TickFont = new Font("Arial Narrow", 10, FontStyle.Regular);
        #endregion

        #region 属性
        public float ManualOrderRate
        {
            get { return m_ManualOrderRate; }
            set { m_ManualOrderRate = value; }
        }

        public bool IsDesign
        {
            get { return m_IsDesign; }
            set { m_IsDesign = value; }
        }
        /// <summary>
        /// 圆的倍数值
        /// </summary>
        public float CycleMultiple
        {
            get { return m_CycleMultiple; }
            set 
            {
                // Clamped to [0.001, 1000], e.g. 5000 becomes 1000 and 0 becomes 0.001, so the
                // circle scale is never zero or negative.
                m_CycleMultiple = value;
                if (m_CycleMultiple>1000)
                {
                    m_CycleMultiple = 1000;
                }
                if (m_CycleMultiple<0.001)
                {
                    m_CycleMultiple = 0.001f;
                }
            }
        }
        public LineStyle AxisStyle
        {
            get
            {
                return m_AxisStyle;
            }

            set
            {
                m_AxisStyle = value;
            }
        }
        public LineStyle GridStyle
        {
            get
            {
                return m_GridStyle;
            }

            set
            {
                m_GridStyle = value;
            }
        }
        /// <summary>
        /// 标签颜色
        /// </summary>

        public Color LabelColor
        {
            get
            {
                return m_LabelColor;
            }

            set
            {
                m_LabelColor = value;
            }
        }
        /// <summary>
        /// 常规状态下阶次设置（1n=60rpm ）
        /// </summary>
        public int UpOrder
        {
            get
            {
                return uporder;
            }
            set
            {
                uporder = value;
            }
        }

        public int XDigital
        {
            get
            {
                return xdigital;
            }
            set
            {
                xdigital = value;
            }
        }

        public int YDigital
        {
            get
            {
                return ydigital;
            }
            set
            {
                ydigital = value;
            }
        }

        public float Xmin
        {
            get
            {
                return xmin;
            }
            set
            {
                xmin = value;
            }
        }

        public float Xmax
        {
            get
            {
                return xmax;
            }
            set
            {
                xmax = value;
            }
        }
        /// <summary>
        /// 1阶次频率值：1r/min=1/60 Hz
        /// </summary>
        public float Ymin
        {
            get
            {
                // Recomputed from Xmin on every read, so the value read is always Xmin / 60, the
                // frequency of order 1 at Xmin.
                ymin =Xmin/ 60;
                return ymin;
            }
            set
            {
                ymin = value;
            }
        }
        /// <summary>
        /// 5阶次频率值：1r/min=1/60 Hz
        /// </summary>
        public float Ymax
        {
            get
            {
                // Recomputed from Xmax on every read: order 5 at Xmax, e.g. Xmax 3000 gives 250
                // Hz.
                ymax = 5 * Xmax / 60; 
                return ymax;
            }
            set
            {
                ymax = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public string XLabel
        {
            get
            {
                return xLabel;
            }
            set
            {
                xLabel = value;
            }
        }

        public string YLabel
        {
            get
            {
                return yLabel;
            }
            set
            {
                yLabel = value;
            }
        }

        public float XTick
        {
            get
            {
                // Step between x grid lines, e.g. 0..3000 with 4 intervals gives 750.
                xTick = (Xmax - Xmin) / XTickCtunts;
                return xTick;
            }
        }

        public float YTick
        {
            get
            {
                // Step between y grid lines, derived from the same Ymin and Ymax getters.
                yTick = (Ymax - Ymin) / YTickCtunts;
                return yTick;
            }
        }

        public bool IsXGrid
        {
            get
            {
                return isXGrid;
            }
            set
            {
                isXGrid = value;
            }
        }

        public bool IsYGrid
        {
            get
            {
                return isYGrid;
            }
            set
            {
                isYGrid = value;
            }
        }
        #endregion
        #region 外部接口
        /// <summary>
        /// 滤掉小数点后面几位数字
        /// </summary>
        public double SetDigital(double value,int n)
        {
            // Math.Round defaults to rounding halves to even, and n must lie in 0..15 or it
            // throws.
            double returnvalue =   System.Math.Round(value,n);
            return returnvalue;
        }
        #endregion
        #region 窗体控件
        /// <summary>
        /// Only the grid and axis styles are created here; LabelColor stays default until set.
        /// </summary>
        public WinChartStyle() 
        {
            title = "Title";
            xLabel = "r/min";
            yLabel = "Frequency(Hz)";
            m_GridStyle = new LineStyle();
            m_AxisStyle = new LineStyle();
        }
        public Control WinControl
        {
            get
            {
                return winControl;
            }

            set
            {
                winControl = value;
            }
        }

        private Control winControl; //使用该图形类的控件

        /// <summary>
        /// Plot frame in control pixels, rebuilt on every AddAxisContent call.
        /// </summary>
        public Rectangle WinRectangle { get; set; }
        #endregion
        #region 绘图
        internal void AddChartStyle(Graphics g)
        {
            // Layout and chrome only; data circles are drawn separately by
            // DataCollection.AddSymbols.
            AddAxisContent(g);
        }
        /// <summary>
        /// 椭圆空闲区域的位图
        /// </summary>
        public Bitmap EllipseBitmap
        {
            get;
            set;
        }
        /// <summary>
        /// 创建位图
        /// </summary>
        void CreatEllipseBitmap()
        {
            // The bitmap is recreated only when missing or when its size differs from
            // WinRectangle, and the old one is disposed first.
            if (EllipseBitmap == null || (EllipseBitmap.Height != WinRectangle.Height || EllipseBitmap.Width != WinRectangle.Width))
            {
                if (EllipseBitmap != null)
                {
                    EllipseBitmap.Dispose();
                    EllipseBitmap = null;
                }
                EllipseBitmap = new Bitmap(WinRectangle.Width, WinRectangle.Height);
            }
        }
        /// <summary>
        /// 添加坐标刻度及网格
        /// </summary>
        void AddAxisContent(Graphics g)
        {
            // The left margin is the measured width of the rounded Ymax plus three padding digits,
            // so it widens as the y labels grow.
            Pen axisPen = new Pen(this.AxisStyle.LineColor, 0.6f);
            double dobYMax = this.SetDigital(this.Ymax, this.YDigital);
            string sYMAX = dobYMax.ToString() + "000";
            SizeF sf = g.MeasureString(sYMAX, m_TickFont); ;//y轴刻度占用空间
            leftOffset = sf.Width;
            string sYMINDelta = "0.0625X";
            SizeF sfYMINDelta = g.MeasureString(sYMINDelta, m_TickFont);//控件右边何图框右边显示空间
            // The right margin leaves room for order labels plus extra space for the legend box
            // drawn at the control's right edge.
            rightOffset = sfYMINDelta.Width+70;
            topOffset = sfYMINDelta.Height;
            bottomOffset = sfYMINDelta.Height *2+2;//控件底边和框底边之间的空间，用来显示x轴英文标签
            // Clamped to at least 1 pixel so a very small control still yields a valid rectangle
            // and bitmap.
            int winW = Math.Max(1, (int)(WinControl.Width  - rightOffset-leftOffset));
            int winH = Math.Max(1, (int)(WinControl.Height  - bottomOffset-topOffset));
            WinRectangle = new Rectangle((int)leftOffset, (int)topOffset, winW, winH);
            g.DrawRectangle(axisPen, WinRectangle);
            // Must follow the WinRectangle assignment, because the bitmap is sized from it.
            CreatEllipseBitmap();
            string s = "";
            Brush txtBrush = new SolidBrush(LabelColor);
            StringFormat stringformat = new StringFormat();
            stringformat.Alignment = StringAlignment.Center;
            Pen tickPen = new Pen(this.GridStyle.LineColor);
            tickPen.DashStyle = DashStyle.Custom;
            // Grid lines use a fixed long-short-short dash pattern; only their colour comes from
            // GridStyle.
            tickPen.DashPattern = new float[] { 15, 3, 3, 3, 3, 3 };
            if (IsYGrid)
            {
                float x = Xmin;
                // Runs XTickCtunts + 1 times; the first and last lines coincide with the frame, so
                // only inner lines are drawn, while every step gets a label.
                for (int i = 0; i <= XTickCtunts; i++)
                {
                    PointF st = NormalizePoint(new PointF(x, Ymin));
                    PointF et = NormalizePoint(new PointF(x, Ymax));
                    double xD = SetDigital(x, this.XDigital);
                    s = xD.ToString();
                    if (i > 0 && i < XTickCtunts)
                    {
                        g.DrawLine(tickPen, st, et);
                    }
                    g.DrawString(s, m_TickFont, txtBrush, st, stringformat);
                    x += XTick;
                }
            }
            if (IsXGrid)
            {
                float y = Ymin;
                for (int i = 0; i <= YTickCtunts; i++)
                {
                    PointF st = NormalizePoint(new PointF(Xmin, y));
                    PointF et = NormalizePoint(new PointF(Xmax, y));
                    double yD = SetDigital(y, this.YDigital);
                    s = yD.ToString();
                    if (i > 0 && i < YTickCtunts)
                    {
                        g.DrawLine(tickPen, st, et);
                    }
                    SizeF strSize = g.MeasureString(s, m_TickFont);
                    // Centres each y label on the left frame edge at its grid height.
                    g.DrawString(s, m_TickFont, txtBrush, st.X - strSize.Width / 2,
                        st.Y - strSize.Height / 2, stringformat);
                    y += YTick;
                }
            }
            //阶次点线
            float tmp = 0;
            // Orders start at 0 and step by ManualOrderRate while below UpOrder, so the step has
            // to be positive for the loop to finish; step 1 with UpOrder 8 gives orders 1 to 7.
            for (float i = 0; i < this.UpOrder; i+=ManualOrderRate)//垂直方向
            {
                // Every order line starts at Xmin on its own order frequency, i * Xmin / 60, so
                // each line lies on y = i * x / 60.
                PointF pt = new PointF(Xmin, i * Xmin / 60);//阶次1对应的y值，* Xmin  /60
                PointF st = NormalizePoint(pt);
                // Order 0 is skipped because its line would lie flat on the bottom edge.
                if (i > 0)
                {
                    PointF et;
                    s = i.ToString() + "X";
                    SizeF strSize = g.MeasureString(s, m_TickFont);//文本占用的矩形区域
                    // Orders below 5 reach Xmax within the y range, since Ymax is order 5 at Xmax;
                    // the label goes at the right edge.
                    if (i < 5)
                    {
                        tmp = Xmax * i / 60;
                        et = NormalizePoint(new PointF(Xmax, (float)(tmp)));
                        g.DrawString(s, m_TickFont, txtBrush, et.X +strSize.Width/2
                            , et.Y-strSize.Height/2, stringformat);
                    }
                    else
                    {
                        // Higher orders hit the top edge first, at x = Ymax * 60 / i, e.g. Ymax
                        // 250 and order 8 give 1875 r/min; the label sits above that point.
                        tmp = Ymax * 60 / i;
                        et = NormalizePoint(new PointF((float)(tmp), Ymax));
                        g.DrawString(s, m_TickFont, txtBrush, et.X, et.Y-strSize.Height, stringformat);
                    }
                   g.DrawLine(this.OrderLinePen, st, et);
                }
            }

            //说明标尺
            //定义矩形范围及坐标位置
            Rectangle rect = new Rectangle(WinControl.Width - 66, 0, 65, 100);
            // The legend shows 100 / scale because AddSymbols draws diameter = amplitude * scale /
            // 2, so a 50-pixel circle stands for 100 / scale; a scale of 3.2 prints 31.25.
            g.DrawRectangle(axisPen, rect);
            //由坎贝尔图反转到数据值域
            double newHeight = TransZData(WinRectangle.Height, Ymax, Ymin, this.CycleMultiple);
            //实数值转为可计算代表值
            float xz = (float)(100d / newHeight);
            //文本换行用
            SizeF strSizet = g.MeasureString("X", m_TickFont);
            //绘制标签文字
            g.DrawString("幅值比例", m_TickFont, txtBrush, rect.X + rect.Width / 2, 0, stringformat);
            //绘制一个椭圆
            g.DrawEllipse(OrderLinePen, rect.X + 7, strSizet.Height, OrginalCycleSize, OrginalCycleSize);
            //绘制说明标签
            g.DrawString(SetDigital(xz, 3).ToString(),
                m_TickFont, txtBrush, rect.X + rect.Width / 2, OrginalCycleSize + strSizet.Height + 2, stringformat);

            //绘制坐标轴标签
            //设置文本横坐标
            PointF labelLoc = NormalizePoint(new PointF(Xmax / 2, Ymin));
            //转换为控件内坐标
            g.DrawString(this.XLabel, m_TickFont, txtBrush, labelLoc.X, labelLoc.Y + bottomOffset / 2, stringformat);
            // The y label is centred at mid-height of the y range.
            labelLoc = NormalizePoint(new PointF(Xmin, Ymax / 2));
            // Resets before translating and rotating, so any transform on g is dropped, and resets
            // again afterwards so later drawing is not rotated.
            g.ResetTransform();
            g.TranslateTransform(0, labelLoc.Y);
            // A 270-degree rotation makes the y label read bottom to top along the left margin.
            g.RotateTransform(270);
            //绘制纵坐标标签         
            g.DrawString(this.YLabel, m_TickFont, txtBrush, 0, 0, stringformat);
            g.ResetTransform();
        }
        /// <summary>
        /// 添加右上角的阶次点数，及点径和圆径
        /// </summary>
        private void DrawTopRight(WinChartStyle cs, Graphics g)
        {
        }
        /// <summary>
        /// 坎贝尔幅值可视化
        /// </summary>
        public double TransZData(int Height, double dobYMax, double dobYMin, float m_cyclemulti)
        {
            double value = 0;
            // Equal limits return 0, which gives zero-size circles instead of dividing by zero.
            if (!object.Equals(dobYMax, dobYMin))
            {
                // Pixels per unit of y multiplied by the circle factor, e.g. 2 * 400 / (250 - 0) =
                // 3.2.
                value = m_cyclemulti * Height / (dobYMax - dobYMin);
            }
            return value;
        }
        /// <summary>
        /// 将控件坐标转换为显示坐标
        /// </summary>
        public PointF NormalizePoint(PointF pt)
        {
            // A control with no width or height is given 270 by 250; the mapping itself uses
            // WinRectangle, not the control size.
            if (WinControl.Width <= 0)
            {
                WinControl.Width = 270;
            }
            if (WinControl.Height <= 0)
            {
                WinControl.Height = 250;
            }
            PointF ret = new PointF();
            // Linear map into the frame, e.g. x 1500 in 0..3000 with frame X 40 and width 600
            // gives 340.
            ret.X = (pt.X - Xmin) * WinRectangle.Width / (Xmax - Xmin) + WinRectangle.Location.X;
            // The y axis is flipped because screen y grows downward, e.g. y 125 in 0..250 with
            // frame top 15 and height 400 gives 215.
            ret.Y = WinRectangle.Location.Y + WinRectangle.Height - 
                (pt.Y - Ymin) * WinRectangle.Height / (Ymax - Ymin);
            return ret;
        }
#endregion
    }
}
