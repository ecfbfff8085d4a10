/*
 * Plots measured samples as red dots and a fitted calibration curve as a green line over a dashed
 * 5×5 grid with labelled, arrowed axes. SetData checks the input arrays and keeps only the samples
 * whose status flag is true. It records the X and Y ranges and, when m_fltCalCoef is already
 * assigned, samples the curve at LinePointCount positions. OnPaint renders everything into a
 * cached bitmap and copies it to the screen. The cache is rebuilt only when it is missing or its
 * size no longer matches the client area; SetData discards it, but does not itself trigger a
 * repaint.
 */
using ObdeVio;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;

namespace PreviewControl
{
    /// <summary>
    /// 简易视图曲线控件
    /// </summary>
    public class LineControl : System.Windows.Forms.UserControl
    {
        // 视图两侧的距离
        private PointF offsetpoint;

        public Brush m_descriptionBrush;     // 描述字体画笔;
        // 视图区域中代表数据点的个数（x坐标所包含的数据点的个数）
        private const int LinePointCount = 100;
        // 视图区域垂直或者水平方向等分线的条数
        private const int GridLineCount = 5;
        // rect区域绘网格时需要与边框距离
        private float m_clientx = 0;
        private float m_clienty = 0;
        private Brush m_textBrush;      // 刻度值画笔
        private Pen m_pengrid;          // 画空间直线用的小画笔
        private Pen m_PenLine;          // 曲线画笔

        /// <summary>
        /// Holds only the samples flagged true, in input order. After any accepted SetData it is an
        /// empty array rather than null, so OnPaint then draws no dots but still draws the curve.
        /// </summary>
        private PointF[] points;         // 曲线数据                

        private Color m_clrViewBack;     // 背景色
        private Font font;              // 视窗中的字体
        private Color m_scaleColor;    // 刻度线颜色

        /// <summary>
        /// The fully rendered chart. Caption and data changes appear only after this is discarded
        /// or the control is resized.
        /// </summary>
        private Bitmap m_Bitmap;         // 缓存位图
        // 曲线达到的最大x值
        private float m_dbMaxX = 0;
        // 曲线达到的最小x值
        private float m_dbMinX = 0;
        // 曲线达到的最大Y值
        private float m_dbMaxY = 0;
        // 曲线达到的最小Y值
        private float m_dbMinY = 0;

        private string m_Standard = string.Empty;//标准值
        private string m_Real = string.Empty;//实际输出值 

        public int Count = 11;
        public float Step = 1.0f;
        /// <summary>
        /// Used only to widen a zero X span when no sample is valid. For example, x = {5, 5}
        /// becomes {105, 5}.
        /// </summary>
        private const int ChaZhi = 100;    // 两个坐标间隔值
        /// <summary>
        /// Index k multiplies X^k. Mode 0 reads only indices 0 and 1; the polynomial mode reads
        /// indices 0..power. It must be assigned before SetData, or no curve samples are built.
        /// </summary>
        public float[] m_fltCalCoef; // 构象线系数  

        /// <summary>
        /// Curve samples start at the minimum X and step by span/100. With X from 0 to 50, the
        /// samples sit at 0, 0.5, …, 49.5.
        /// </summary>
        private PointF[] CalPoints;     // 横纵坐标的值，横坐标为数值，但是排列的时候加入间距值100
        /// <summary>
        /// The left margin leaves room for the Y tick labels drawn at x = 5, and m_top is also
        /// reused to size the bottom margin.
        /// </summary>
        private float m_left = 0;   // rect区域左坐标值
        private float m_top = 0;    // rect区域上坐标值

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 显示视图曲线控件释放资源
        /// </summary>
        /// <param name="disposing">逻辑值</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Only the designer container is released here.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器需要初始化的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LineControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CommonPreview";
            this.Size = new System.Drawing.Size(435, 156);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LineControl()
        {
            // These margins feed the plot-area size computed in OnPaint. At the default 435×156
            // size, the plot area is 365×96.
            m_left = 50;
            m_top = 20;
            m_scaleColor = Color.White;
            m_clrViewBack = Color.Black;
            font = new Font("微软雅黑", 9);
            m_textBrush = new SolidBrush(Color.White);
            m_descriptionBrush = new SolidBrush(Color.FromArgb(253, 255, 230));
            m_pengrid = new Pen(System.Drawing.Color.FromArgb(255, 255, 255), 1);
            //设置虚线
            m_pengrid.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            m_pengrid.DashOffset = 300;    //偏移300个长度

            m_PenLine = new Pen(System.Drawing.Color.Green);
            m_Bitmap = null;

            InitializeComponent();
            // Runs after InitializeComponent so the designer size is in effect. Integer division
            // gives 435 / 2 = 217.
            offsetpoint.X = this.ClientRectangle.Width / 2;
            offsetpoint.Y = 0;
            //设置双缓冲
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.Count = 11;
            this.Step = 1;

            // The axis captions are fetched by numeric id; ResetControlParam can replace them
            // later.
            m_Standard = MultiLanguage.GetText(7148);
            m_Real = MultiLanguage.GetText(22608);
        }

        /// <summary>
        /// 重设窗体参数
        /// </summary>
        /// <param name="newStandard">实际值标识</param>
        /// <param name="newReal">参考值标识</param>
        public void ResetControlParam(string newStandard, string newReal)
        {
            // The cached bitmap is not cleared here, so new captions show only after the next
            // SetData or a resize.
            m_Standard = newStandard;
            m_Real = newReal;
        }

        /// <summary>
        /// 外部调用的接口函数,设置显示的数据和状态
        /// </summary>
        /// <param name="mode">判斷类型：0:线性判断; 1:多项式判断</param>
        /// <param name="power">x的最高次數乘積</param>
        /// <param name="x">扫描时计算出来的实际值数组</param>
        /// <param name="y">扫描时计算出来的标准值数组</param>
        /// <param name="status">状态数组</param>
        public void SetData(int mode, int power, double[] x, float[] y, bool[] status)
        {
            // 如果数据为空，退出函数。
            if ((x == null) || (y == null) || (status == null)) return;

            // Any failed check returns before anything changes, so the previous data and cache
            // stay in place.
            if ((x.Length == 0) || (y.Length == 0)) return;

            if ((status.Length == 0) || (x.Length != y.Length)) return;

            // 状态数组必须与数据数组有相同的长度
            if ((y.Length != status.Length) || (x.Length != status.Length)) return;

            // 清除缓存位图，下次绘制时按新数据重建
            if (m_Bitmap != null)
            {
                // Dropping the cache forces OnPaint to rebuild it from the new data.
                m_Bitmap.Dispose();
                m_Bitmap = null;
            }

            // Starts empty so that, when no status is true, nothing from an earlier call is
            // plotted.
            points = new PointF[0];

            // 点状态数组：标记着哪些点的数据是有效的
            bool[] pointstatus = status.Where(s => s == true).ToArray();

            // The filtered array contains only the true flags, so its length is exactly the number
            // of valid samples.
            if ((pointstatus != null) && (pointstatus.Length > 0))
            {
                // 获得数组 pointstatus 中的合法点个数
                points = new PointF[pointstatus.Length];
                // This write cursor compacts the valid samples into consecutive slots while i
                // walks every input position.
                int tpoint = 0;

                //  开始读取数据
                for (int i = 0; i < x.Length; i++)
                {
                    // Skipped samples leave no gap in points.
                    if (!status[i])
                        continue;

                    //将数据写入队列
                    points[tpoint].X = (float)x[i];
                    points[tpoint].Y = y[i];
                    tpoint++;
                }
            }
            else
            {
                // 横坐标最大跨度
                float dis = (float)x.Max() - (float)x.Min();
                // An equal-X data set would give a zero span and a zero curve step. The largest X
                // is shifted in the caller's own array, which the range below then sees.
                if (dis == 0)
                {
                    // 最大的 x 坐标对应的索引
                    int index = Array.IndexOf(x, x.Max());
                    x[index] += ChaZhi;
                }
            }

            // The ranges cover every sample, including those flagged false. The axes can therefore
            // extend past the plotted dots.
            m_dbMaxX = (float)x.Max();
            m_dbMinX = (float)x.Min();
            m_dbMaxY = y.Max();
            m_dbMinY = y.Min();
            // Example: X from 0 to 50 gives an interval of 0.5.
            double interval = (m_dbMaxX - m_dbMinX) / LinePointCount;

            // Without coefficients, the curve is neither sampled nor drawn.
            if (m_fltCalCoef == null)
                return;

            CalPoints = new PointF[LinePointCount];

            int count;
            // x索引计数器  
            int index2;
            double dbx;

            for (count = 0; count < CalPoints.Length; count++)
            {
                // The last sample is at min + 99·interval, one step short of the maximum X.
                CalPoints[count].X = (float)(m_dbMinX + interval * count);
                // 根据模式进行不同设置
                if (mode == 0)
                    CalPoints[count].Y = m_fltCalCoef[0] + m_fltCalCoef[1] * CalPoints[count].X;
                else
                {
                    // Evaluates the sum of coef[k]·X^k for k = 0..power. With power 2 and
                    // coefficients {1, 0, 2} at X = 3, this gives 1 + 0 + 18 = 19.
                    dbx = 0;
                    for (index2 = 0; index2 <= power; index2++)
                        dbx += m_fltCalCoef[index2] * Math.Pow(CalPoints[count].X, index2);
                    CalPoints[count].Y = (float)dbx;
                }

                // The Y range grows to include the curve, so curve values outside the sample range
                // still fit inside the plot area.
                if (CalPoints[count].Y > m_dbMaxY)
                    m_dbMaxY = CalPoints[count].Y;
                if (CalPoints[count].Y < m_dbMinY)
                    m_dbMinY = CalPoints[count].Y;
            }
        }

        /// <summary>
        /// 重绘控件外观
        /// </summary>
        /// <param name="e">绘图信息变量</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // 横坐标跨度
            float dis = 0;
            // 纵坐标跨度
            float mindisy = 0;

            // 缓存位图与控件大小一致时直接绘制缓存
            if (m_Bitmap == null || m_Bitmap.Width != this.ClientRectangle.Width || m_Bitmap.Height != this.ClientRectangle.Height)
            {
                // The cache is rebuilt only when the client size changes or no bitmap exists.
                // SetData clears m_Bitmap, so new data is drawn on the next paint.
                if (m_Bitmap != null)
                {
                    //释放图形对象
                    m_Bitmap.Dispose();
                }
                //重新创建图形对象
                m_Bitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
                // Everything is drawn into the bitmap; the screen receives it through the
                // DrawImage calls.
                Graphics g = Graphics.FromImage(m_Bitmap);

                //绘图 rect区域的宽度和高度
                m_clientx = this.Width - m_left - 20;
                // These use the control's outer Width and Height rather than the client rectangle
                // used for the bitmap size.
                m_clienty = this.Height - 3 * m_top;

                // 坐标轴箭头的半宽和长度
                int arrowWidth = 5;
                int arrowLength = 10;

                // Any exception while drawing is swallowed. Whatever reached the bitmap before the
                // failure is still shown at the end.
                try
                {
                    Pen linePen = new Pen(m_scaleColor); // 绘制坐标
                    dis = m_dbMaxX - m_dbMinX;
                    mindisy = m_dbMaxY - m_dbMinY;

                    //设置背景色
                    g.Clear(m_clrViewBack);
                    // 绘制坐标轴
                    g.DrawLine(linePen, m_left, m_clienty + m_top, m_clientx + m_left, m_clienty + m_top);
                    // The X axis lies at the bottom of the plot area and the Y axis at its left
                    // edge, meeting at (m_left, m_top + m_clienty).
                    g.DrawLine(linePen, m_left, m_clienty + m_top, m_left, m_top);

                    // 横坐标箭头
                    g.DrawLine(linePen, m_clientx + m_left - arrowLength, m_clienty + m_top + arrowWidth, m_clientx + m_left, m_clienty + m_top);
                    g.DrawLine(linePen, m_clientx + m_left - arrowLength, m_clienty + m_top - arrowWidth, m_clientx + m_left, m_clienty + m_top);

                    // 纵坐标箭头
                    g.DrawLine(linePen, m_left, m_top, m_left + arrowWidth, m_top + arrowLength);
                    g.DrawLine(linePen, m_left, m_top, m_left - arrowWidth, m_top + arrowLength);

                    // 纵坐标刻度值的横向位置与刻度值的偏移
                    float labelX = 5;
                    float labelOffset = 5;

                    // Six steps give tick positions at 0/5 through 5/5 of each axis.
                    for (int len_value1 = 0; len_value1 <= 5; len_value1++)
                    {
                        float lineX = m_left + len_value1 * m_clientx / 5;
                        float lineY = m_top + len_value1 * m_clienty / 5;

                        //画平行于纵坐标的网格直线
                        if (len_value1 > 0)
                        {
                            // Skipped at step 0, where the Y axis already stands.
                            g.DrawLine(m_pengrid, lineX, m_clienty + m_top, lineX, m_top);
                        }

                        //画平行于横坐标的网格直线
                        if (len_value1 < 5)
                        {
                            // Skipped at step 5, where the X axis already lies.
                            g.DrawLine(m_pengrid, m_left, lineY, m_left + m_clientx, lineY);
                        }

                        //横坐标标尺数值
                        float str_X = m_dbMinX + len_value1 * dis / 5;
                        // The X label value is min + i·span/5; for X from 0 to 50 the labels are
                        // 0, 10, …, 50.
                        string str = str_X.ToString();
                        System.Drawing.SizeF sf = g.MeasureString(str, font);
                        float halfWidth = sf.Width / 2;

                        // 旋转绘制横坐标刻度值
                        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
                        PointF rotatepoint = new PointF(lineX - halfWidth, m_clienty + m_top + labelOffset);
                        // The label is rotated 15 degrees about its own origin so long numbers
                        // slant instead of overlapping.
                        m.RotateAt(15, rotatepoint);
                        g.Transform = m;
                        g.DrawString(str, font, m_textBrush, rotatepoint);
                        // Resetting the transform keeps later drawing unrotated.
                        g.ResetTransform();

                        //纵坐标标尺值
                        str = ExtFun.ToString(m_dbMinY + (5 - len_value1) * mindisy / 5, 2, "f");
                        // Screen rows run downward, so step 0 at the top shows the largest value.
                        // For Y from 0 to 10 the labels read 10, 8, …, 0.
                        g.DrawString(str, font, m_textBrush, labelX, lineY - labelOffset);
                    }

                    //画坐标轴名称 标准值和实际值
                    g.DrawString(m_Standard, font, m_textBrush, 0, 5f);
                    g.DrawString(m_Real, font, m_textBrush, m_left + m_clientx / 2, m_clienty + m_top + 25);

                    // Returning here is still inside the rebuild branch, so the cached bitmap is
                    // drawn before leaving.
                    if (points == null)
                    {
                        // Before the first accepted SetData, only the frame, grid and captions are
                        // shown.
                        e.Graphics.DrawImage(m_Bitmap, 0, 0);
                        return;
                    }

                    // 打印标注点
                    for (int point_x = 0; point_x < points.Length; point_x++)
                    {
                        //  转换为屏幕上的坐标，屏幕上相反，+号表示向下
                        float dbx = m_left + (points[point_x].X - m_dbMinX) / dis * m_clientx;
                        // Maps X linearly onto the plot width. The midpoint of the X range lands
                        // at 50 + 0.5·365 = 232.5.
                        float dby = 0;
                        // When every Y value is equal, all dots are placed on the top edge to
                        // avoid dividing by zero.
                        if (mindisy == 0)
                        {
                            dby = m_top;
                        }
                        else
                        {
                            // Y is flipped: the minimum maps to the bottom edge m_top + m_clienty
                            // and the maximum to m_top.
                            dby = m_top + m_clienty - (points[point_x].Y - m_dbMinY) / mindisy * m_clienty;
                        }

                        // 绘制打印点
                        g.FillEllipse(Brushes.Red, dbx - 2, dby - 2, 5, 5);
                    }

                    if (m_fltCalCoef != null)
                    {
                        //绘制曲线线性
                        for (int point_i = 0; point_i < CalPoints.Length - 1; point_i++)
                        {
                            //转换为屏幕上的坐标，屏幕上相反，+号表示向下

                            // 分别取出两个连续的点
                            float dbx = m_left + ((float)point_i) / 100 * m_clientx;

                            // Curve samples are spaced by index, so dividing by 100 matches
                            // LinePointCount and spreads sample i evenly across the width.
                            float dby = 0;
                            if (mindisy == 0)
                            {
                                dby = m_top;
                            }
                            else
                            {
                                dby = m_top + m_clienty - (CalPoints[point_i].Y - m_dbMinY) / mindisy * m_clienty;
                            }

                            // This is the right end of the segment, one sample further along.
                            float ene = m_left + ((float)(point_i + 1)) / 100 * m_clientx;
                            float oo = 0;
                            if (mindisy == 0)
                            {
                                oo = m_top;
                            }
                            else
                            {
                                // Uses the same vertical mapping as the dots, so the curve and the
                                // samples share one scale.
                                oo = m_top + m_clienty - (CalPoints[point_i + 1].Y - m_dbMinY) / mindisy * m_clienty;
                            }

                            // 99 segments join the 100 samples; the last sample ends at 0.99 of
                            // the plot width.
                            g.DrawLine(m_PenLine, dbx, dby, ene, oo);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            // This reached point is always the copy to the screen, whether the cache was just
            // rebuilt or reused.
            e.Graphics.DrawImage(m_Bitmap, 0, 0);
        }
    }
}
