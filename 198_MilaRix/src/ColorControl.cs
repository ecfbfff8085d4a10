/*
 * Draws a heat-map chart of several data paths on a Windows Forms control, with a vertical color
 * scale on the right and a movable column cursor. ColorControl owns the data and an offscreen
 * bitmap, and on every paint it builds a new DrawColor. It works out the x and y ranges and passes
 * them to DrawColor, which draws the color bar and then one row of colored cells per path.
 * DrawView records the frame corners in XSListPoint, and the cursor drawing and mouse hit-testing
 * read them back, so DrawView must run before either. After each redraw, the values at the
 * selected column are gathered into WpfLeftGraphParam items and published through
 * SelectLineChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// Paints the color scale and the per-path rows onto a Graphics, using the owning control's
    /// current size for layout. It keeps the frame corners of the last DrawView in XSListPoint.
    /// </summary>
    public class DrawColor
    {
        /// <summary>
        /// Gap in pixels between stacked path rows, also used as a small label offset.
        /// </summary>
        private const int OFFSTEP = 3;
        private const int TOPSTEP = 20;
        private const int RIGHTSTEP = 20;
        /// <summary>
        /// Upper limit on a path row's height, and the total vertical margin taken from the control
        /// height by DrawView.
        /// </summary>
        private const int MAXHEIGHTCOLORBAR = 40;
        private ColorControl m_ColorControl;

        /// <summary>
        /// Frame corners of the row block written by DrawView: [0] top-left, [1] top-right, [2]
        /// bottom-left, [3] bottom-right.
        /// </summary>
        public List<PointF> XSListPoint
        {
            get { return m_xsListPoint; }
            set { m_xsListPoint = value; }
        }  
        /// <summary>
        /// CMap
        /// </summary>
        public int[,] CMap
        {
            get { return cmap; }
            set { cmap = value; }
        }    
        private Font tickFont = new Font("宋体", 9, FontStyle.Regular);
        private Color tickColor = Color.Black;
        private int[,] cmap;
        private List<PointF> m_xsListPoint = new List<PointF>();
        public DrawColor(ColorControl colorcontrol)
        {
            m_ColorControl = colorcontrol;
        }
        /// <summary>
        /// Maps value linearly onto a 1-based CMap row, so ymin gives row 1 and ymax gives row m.
        /// Values outside the range are clamped to the first or last row. Example: m=64, ymin=0,
        /// ymax=10, value=2.5 gives (160+7.5)/10=16.75, which rounds to 17 and reads CMap row 16.
        /// Columns 0..3 of that row are passed to Color.FromArgb as alpha, red, green and blue.
        /// </summary>
        private Color AddColor(float value, float ymin, float ymax)       
        {            int m = CMap.GetLength(0);
        int cindex = (int)Math.Round((m * (value - ymin) + (ymax - value)) / (ymax - ymin));
        if (cindex < 1)
        {
            cindex = 1;
        }
        if (cindex > m)
        {
            cindex = m;
        }
        Color color = Color.FromArgb(CMap[cindex - 1, 0], CMap[cindex - 1, 1], CMap[cindex - 1, 2], CMap[cindex - 1, 3]);
        return color;
       }
        /// <summary>
        /// 绘制右边刻度谱图，添加刻度
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ymin"></param>
        /// <param name="ymax"></param>
        /// <param name="str"></param>
        public void AddColorBar(Graphics g, float ymin, float ymax, string str)
        {
            Pen blackPen = new Pen(Color.Black, 1);
            SolidBrush brush = new SolidBrush(tickColor);
            StringFormat titleStringFormat = new StringFormat();
            titleStringFormat.Alignment = StringAlignment.Near;
            SizeF sfval1 = g.MeasureString(ymax.ToString(), tickFont);
            float startpointx, startpointy, width, height;
            // 255 evenly spaced levels from ymin to ymax, stepping by per=(ymax-ymin)/254. Each
            // level's value is kept in Z.
            Point3[] point = new Point3[255];
            PointF[] pt = new PointF[4];
            float per = (ymax - ymin) / (255 - 1);
            // The bar is 20 px wide and sits left of the right edge by the width of the ymax label
            // plus 20. It starts 20 px from the top and leaves 20 px at the bottom, so the tick
            // labels to its right fit inside the control.
            startpointx = m_ColorControl.Width - sfval1.Width - RIGHTSTEP;
            startpointy = TOPSTEP;
            width = RIGHTSTEP;
            height = m_ColorControl.Height - 2 * startpointy;
            for (int i = 0; i < 255; i++)
            {
                point[i] = new Point3(startpointx, startpointy, ymin + i * per, 1);
            }
            /**caculate color**/
            for (int i = 0; i < 254; i++)
            {
                Color altitudeColor = AddColor(point[i].Z, ymin, ymax);
                brush = new SolidBrush(altitudeColor);
                float first = startpointy + height - (point[i].Z - ymin) * height / (ymax - ymin);
                float second = startpointy + height - (point[i + 1].Z - ymin) * height / (ymax - ymin);
                pt[0] = new PointF(startpointx, second);
                pt[1] = new PointF(startpointx + width, second);
                pt[2] = new PointF(startpointx + width, first);
                pt[3] = new PointF(startpointx, first);
                g.FillPolygon(brush, pt);
            }
            g.DrawRectangle(blackPen, startpointx, startpointy, width, height);
            g.DrawString(str, tickFont, Brushes.Black, startpointx, startpointy - sfval1.Height, titleStringFormat);
            /**add y tick**/
            float tickLength = 0.1f * width;
            float yminRound = float.Parse(Math.Round(ymin, 2).ToString());
            float ymaxRound = float.Parse(Math.Round(ymax, 2).ToString());
            // Seven ticks from the rounded ymin to the rounded ymax in six equal steps. The +0.01
            // tolerance keeps float accumulation from dropping the top tick. Example: ymin=-1,
            // ymax=11 gives ticks at -1, 1, 3, 5, 7, 9, 11.
            for (float runner = yminRound; runner <= ymaxRound + 0.01; runner += (ymaxRound - yminRound) / 6)
            {
                float curPosition = startpointy + height - (runner - ymin) * height / (ymax - ymin);
                g.DrawLine(blackPen, startpointx + width, curPosition, startpointx + width - tickLength, curPosition);
                g.DrawString(Math.Round(runner, 2).ToString(), tickFont, Brushes.Black, new PointF(startpointx + width + 5, curPosition - sfval1.Height / 2), titleStringFormat);
            }
            //坐标轴PEN的释放
            blackPen.Dispose();
        }

        /// <summary>
        /// Draws one horizontal strip per path. Strip i, cell j is colored from that path's
        /// yDatas[j]. The column index decides the position, not the x value. Reads tpaData[0], so
        /// the list must be non-empty.
        /// </summary>
        public void DrawView(Graphics g, List<TPAGraphData> tpaData,float xmin,float xmax,float ymin,float ymax)
        {
            Pen blackpen = new Pen(Color.Black);
            SolidBrush sb = new SolidBrush(Color.White);
            SizeF sfval1 = g.MeasureString(ymax.ToString(), tickFont);
            StringFormat titleStringFormat = new StringFormat();
            titleStringFormat.Alignment = StringAlignment.Near;
            float xstart, ystart;
            PointF[] pt = new PointF[4];
            // Column count comes from the first path's xDatas. Every path is laid out as if it had
            // this many samples.
            int NUM = tpaData[0].xDatas.Length;
            // The division is integer division, and the result is capped at 40. Example:
            // Height=300 and 4 paths give 260/4=65, minus 3 is 62, capped to 40.
            float height = (m_ColorControl.Height - MAXHEIGHTCOLORBAR) / tpaData.Count - OFFSTEP;
            if (height > MAXHEIGHTCOLORBAR)
            {
                height = MAXHEIGHTCOLORBAR;
            }           
            // Leaves room on both sides for labels sized like the ymax text. If the control is too
            // narrow, the width falls back to 10 px.
            float width = m_ColorControl.Width - 2 * (sfval1.Width + OFFSTEP*9 + 10);
            if(width < 0)
            {
                width = 10;
            }
            xstart = sfval1.Width + 36;
            // Centers the block of strips vertically in the area below the 20 px top margin. Even
            // and odd counts use different formulas. For an odd count, (Count-1)/2 is an exact
            // integer division, so the middle strip is centered.
            if(tpaData.Count > 0 && tpaData.Count % 2 == 0)
            {
                ystart = 20f + (m_ColorControl.Height - MAXHEIGHTCOLORBAR - tpaData.Count * (height + OFFSTEP)) / 2;
            }
            else
            {
                ystart = 20 + (m_ColorControl.Height - MAXHEIGHTCOLORBAR) / 2 - (tpaData.Count - 1) / 2 * (height + OFFSTEP) - height / 2;
            }
            // Bottom edge of the last strip. The trailing gap is subtracted so yend touches the
            // frame.
            float yend = ystart + tpaData.Count * (height + OFFSTEP) - OFFSTEP;
            //添加Ｘ非均匀采样轴刻度线
            float tickLength1 = 0.1f * height;
            float persStep = width / NUM;
            for (int i = 0; i < tpaData.Count; i++)        //遍历PATH
            {
                for (int j = 0; j < tpaData[i].xDatas.Length; j++)    //遍历一条PATH上的所有点
                {
                    float curStep = xstart + (j * persStep);
                    pt[0] = new PointF(curStep, ystart + i * (height + OFFSTEP));
                    pt[1] = new PointF(curStep + persStep, ystart + i * (height + OFFSTEP));
                    pt[2] = new PointF(curStep + persStep, ystart + height + i * (height + OFFSTEP));
                    pt[3] = new PointF(curStep, ystart + height + i * (height + OFFSTEP));
                    Color altitudeColor = AddColor(tpaData[i].yDatas[j], ymin, ymax);   //给图定颜色
                    sb = new SolidBrush(altitudeColor);
                    g.FillPolygon(sb, pt);
                }
                //写PATH的名字
                sfval1 = g.MeasureString(tpaData[i].m_Name, tickFont);
                g.DrawString(tpaData[i].m_Name, tickFont, Brushes.Black, new PointF(xstart - sfval1.Width - OFFSTEP, ystart + i * (height + OFFSTEP) + height / 2 - OFFSTEP), titleStringFormat);
                g.DrawRectangle(blackpen, xstart, ystart + i * (height + OFFSTEP), width, height);
            }
            // Records the frame corners that XSelectLine and CursorPoint read by index.
            XSListPoint.Add(new PointF(xstart, ystart));
            XSListPoint.Add(new PointF(xstart + width, ystart));
            XSListPoint.Add(new PointF(xstart, yend));
            XSListPoint.Add(new PointF(xstart + width, yend));
            int kdtcout = 0;
            // Seven x ticks from xmin to xmax in six steps, each labeled with its value rounded to
            // 2 places below yend.
            for (float runner = xmin; runner <= xmax; runner += (xmax - xmin) / 6)
            {
                string runnerval = Math.Round(runner, 2).ToString();
                sfval1 = g.MeasureString(runnerval, tickFont);
                float curStep = xstart + (runner - xmin) * width / (xmax - xmin);
                g.DrawLine(blackpen, curStep, yend, curStep, yend + tickLength1);
                g.DrawString(runnerval, tickFont, Brushes.Black, new PointF(curStep - sfval1.Width / 2, yend + tickLength1), titleStringFormat);
                // kdtcout reaches 6 after six ticks. Only a seventh tick, if the loop reaches it,
                // also gets the "(Hz)" unit label underneath.
                if (kdtcout < 6)
                {
                    kdtcout++;
                }
                else
                {
                    g.DrawString("(Hz)", tickFont, Brushes.Black, new PointF(curStep - sfval1.Width / 2, yend + tickLength1 + sfval1.Height), titleStringFormat);
                }               
            }
            //坐标轴PEN的释放
            blackpen.Dispose();
        }
    }

/// <summary>
/// Hosts the heat map. It renders into a cached bitmap on every Paint, and a mouse click moves the
/// cursor column.
/// </summary>
public class ColorControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Raised after each redraw with one entry per path, holding the values at the selected
        /// column.
        /// </summary>
        public event Action<List<WpfLeftGraphParam>> SelectLineChanged;
        private Bitmap ControlBitmap = null;
        private DrawColor ds= null;
        private ColorMap cm = null;
        private float xMaxData = 0;
        private float xMinData = 0;
        private float yMaxData = 0;
        private float yMinData = 0;
        private List<TPAGraphData> n_ListTPAData = null;                
        private PointF selectPoint = new PointF();
        /// <summary>
        /// Selected column index. It starts at 0 and is set by XSelectLine on mouse down.
        /// </summary>
        private int nselect = 0;
        private List<WpfLeftGraphParam> m_param = new List<WpfLeftGraphParam>();
        private string _strUnit;
        private System.ComponentModel.IContainer components;
        public ColorControl()
        {
            InitializeComponent();           
            cm = new ColorMap();
            n_ListTPAData = new List<TPAGraphData>();

            selectPoint = new System.Drawing.PointF();
            m_param = new List<WpfLeftGraphParam>();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="AddListData"></param>
        /// <returns></returns>
        public static ColorControl CreatColorControlChart(List<TPAGraphData> AddListData, string unit)
        {
            ColorControl resultControl = new ColorControl();
            resultControl.SetStyle(ControlStyles.ResizeRedraw, true);
            resultControl.SetStyle(ControlStyles.UserPaint, true);
            resultControl.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            resultControl.SetStyle(ControlStyles.DoubleBuffer, true);
            resultControl.BackColor = System.Drawing.Color.White;  //panel背景色
            resultControl.n_ListTPAData = AddListData;
            resultControl._strUnit = unit;
            return resultControl;
        }
        /// <summary>
        /// 自动寻找图原数据的最大值最小值
        /// </summary>
        /// <param name="datalist"></param>
        /// <param name="xmax"></param>
        /// <param name="xmin"></param>
        private void AutoXMinMax(List<TPAGraphData> datalist, out float xMin, out float xMax)
        {
            xMin = 0;
            xMax = 10;
            if (datalist.Count == 0)
                return;
            for (int j = 0; j < datalist[0].xDatas.Length; j++)
            {
                if (j == 0)
                {
                    xMin = datalist[0].xDatas[j];
                    xMax = datalist[0].xDatas[j];
                }
                if (datalist[0].xDatas[j] < xMin)
                {
                    xMin = datalist[0].xDatas[j];
                }
                if (datalist[0].xDatas[j] > xMax)
                {
                    xMax = datalist[0].xDatas[j];
                }

            }
            if (xMin == xMax)
            {
                xMax = xMin + 1;
            }
        }
        /// <summary>
        /// Takes the extremes of yDatas over all paths and then pads the range by 1 on each side.
        /// The default is 0..10 when the list is empty, and the first path must have at least one y
        /// value.
        /// </summary>
        private void AutoYMinMax(List<TPAGraphData> datalist, out float yMin, out float yMax)
        {
            yMin = 0;
            yMax = 10;
            if (datalist.Count == 0)
                return;
            yMin = datalist[0].yDatas[0];
            yMax = datalist[0].yDatas[0];
            for (int i = 0; i < datalist.Count; i++)
            {
                for (int j = 0; j < datalist[i].yDatas.Length; j++)
                {
                    if (datalist[i].yDatas[j] < yMin)
                    {
                        yMin = datalist[i].yDatas[j];
                    }
                    if (datalist[i].yDatas[j] > yMax)
                    {
                        yMax = datalist[i].yDatas[j];
                    }
                }
            }
            yMin = yMin - 1;  //扩展最大最小值
            yMax = yMax + 1;
        }
        /// <summary>
        /// 画图
        /// </summary>
        /// <param name="g"></param>
        private void DrawColorGraph(Graphics g)
        {
            if (n_ListTPAData == null || n_ListTPAData.Count == 0)
            {
                return;
            }
            DelAll(g);
            AutoXMinMax(n_ListTPAData, out xMinData, out xMaxData);
            AutoYMinMax(n_ListTPAData, out yMinData, out yMaxData);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            ds = new DrawColor(this);
            ds.CMap = cm.Mix4();
            ds.AddColorBar(g, yMinData, yMaxData, _strUnit);
            ds.DrawView(g, n_ListTPAData, xMinData, xMaxData, yMinData, yMaxData);
            m_param.Clear();
            CursorPoint(g, n_ListTPAData, nselect,ref m_param);
            if (SelectLineChanged != null)
            {
                SelectLineChanged(m_param);
            }
        }
        /// <summary>
        ///Ctrlpaint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            try
            {
                Graphics g1 = CommonPaint(e);
                if (g1 != null)
                {
                    g1.Dispose();
                }
                e.Graphics.DrawImage(ControlBitmap, 0, 0);
            }
            catch
            {
            }
        }
        /*由于绝大部分图控件都是在这个方法中绘制的，所以抽象出一个通用的方法收口，
         如有其他图型控件需要CommonPaint的话，
         可以通过再控件内部调用CommonPaint(e) 可以通用
       */
        protected System.Drawing.Graphics CommonPaint(System.Windows.Forms.PaintEventArgs e)
        {
            CreateBitmap();
            Graphics g1 = System.Drawing.Graphics.FromImage(ControlBitmap);
            DrawColorGraph(g1);
            return g1;
        }
        /// <summary>
        /// Reuses the cached bitmap while the client size is unchanged. Otherwise it disposes the
        /// old one and allocates a new one at the current size.
        /// </summary>
        private void CreateBitmap()
        {
            if (ControlBitmap == null|| ControlBitmap.Width != this.ClientRectangle.Width ||ControlBitmap.Height != this.ClientRectangle.Height)
            {
                if (ControlBitmap != null)
                {
                    ControlBitmap.Dispose();
                }
                ControlBitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
            }
        }
        public void DelAll(Graphics g)
        {          
            g.Clear(this.BackColor);
        }
        private void ColorControl_Load(object sender, EventArgs e)
        {
            this.Refresh();
        }
        private void ColorControl_SizeChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }
        /// <summary>
        /// 响应选择判断函数
        /// </summary>
        /// <param name="e"></param>
        private void ColorControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            selectPoint = e.Location;
            nselect = XSelectLine(n_ListTPAData, selectPoint);
            this.Refresh();
        }
        /// <summary>
        /// Maps a pixel x to a column of the first path. Clicks right of the frame pick the last
        /// column and clicks left of it pick column 0. Inside the frame the index is proportional:
        /// with the frame from x=100 to x=500 and 200 samples, x=300 gives 200*200/400=100. It uses
        /// ds, so a paint must have happened first.
        /// </summary>
        public int XSelectLine(List<TPAGraphData> tpaData, PointF XiangSuPoint)
        {
            int selectNum = 0;
            if (tpaData.Count > 0)
            {
                if (XiangSuPoint.X > ds.XSListPoint[3].X)
                {
                    selectNum = tpaData[0].xDatas.Length - 1;
                    XiangSuPoint = ds.XSListPoint[3];
                }
                else if (XiangSuPoint.X < ds.XSListPoint[0].X)
                {
                    selectNum = 0;
                    XiangSuPoint = ds.XSListPoint[0];
                }
                else
                {
                    selectNum = (int)(tpaData[0].xDatas.Length * (XiangSuPoint.X - ds.XSListPoint[0].X) / (ds.XSListPoint[1].X - ds.XSListPoint[0].X));
                }
            }
            return selectNum;
        }
        /// <summary>
        /// Adds one entry per path with the x value (taken from the first path), the y value and
        /// the xiangweiData and InspireData values at column n, each formatted to 4 decimals. It
        /// then draws a vertical line at column n's left edge and a small triangle above the frame.
        /// Example: frame 100..500, 200 samples, n=100 puts the line at x=300.
        /// </summary>
        public void CursorPoint(Graphics g, List<TPAGraphData> tpaData, int n, ref List<WpfLeftGraphParam> m_wpfLeftGraphParam)
        {
            Pen blackpen = new Pen(Color.Black);
            if (tpaData.Count > 0)
            {
                for (int i = 0; i < tpaData.Count; i++)
                {
                    WpfLeftGraphParam p = new WpfLeftGraphParam();
                    p.m_FrequencyValue = tpaData[0].xDatas[n].ToString();
                    p.PathDataName = tpaData[i].m_Name;
                    p.ResultData = tpaData[i].yDatas[n].ToString("F4");
                    p.XiangWeiData = tpaData[i].xiangweiData[n].ToString("F4");
                    p.InspiritData = tpaData[i].InspireData[n].ToString("F4");
                    m_wpfLeftGraphParam.Add(p);
                }
                float tempFloat;
                PointF temp = ds.XSListPoint[1];
                tempFloat = (temp.X - ds.XSListPoint[0].X) * n / tpaData[0].xDatas.Length + ds.XSListPoint[0].X;
                g.DrawLine(blackpen, tempFloat, ds.XSListPoint[0].Y, tempFloat, ds.XSListPoint[2].Y);
                g.DrawLine(blackpen, tempFloat, ds.XSListPoint[0].Y, tempFloat - 4, ds.XSListPoint[0].Y - 4);
                g.DrawLine(blackpen, tempFloat, ds.XSListPoint[0].Y, tempFloat + 4, ds.XSListPoint[0].Y - 4);
                g.DrawLine(blackpen, tempFloat - 4, ds.XSListPoint[0].Y - 4, tempFloat + 4, ds.XSListPoint[0].Y - 4);
            }
        }

        #region Windows 窗体设计器生成的代码

    /// <summary>
    /// 清理所有正在使用的资源。
    /// </summary>
    /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region 组件设计器生成的代码

    /// <summary> 
    /// 设计器支持所需的方法 - 不要
    /// 使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorControl";
            this.Load += new System.EventHandler(this.ColorControl_Load);
            this.SizeChanged += new System.EventHandler(this.ColorControl_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorControl_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorControl_MouseDown);
        }

    #endregion
    #endregion
    }
}
