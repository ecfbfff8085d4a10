/*
 * A WinForms user control that draws a Campbell chart. On each paint it draws the axes and grid
 * from a WinChartStyle, then the data held in a DataCollection, into an off-screen bitmap, and
 * copies that bitmap to the screen. The public ICampbell properties write straight into the style
 * or the data collection, and several of them call Invalidate so the next paint shows the change.
 * Mouse button and move events are passed on to subscribers through plain Action events, while the
 * wheel scales the cycle multiple itself. Instances meant for display are built with
 * CreateCommonChart, which turns on the double-buffered user-paint styles that the constructor
 * does not set.
 */
using Display;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;

namespace CampbellChatControl
{
    public class WinCampbellControl : UserControl, ICampbell
    {
        /// <summary>
        /// Container created in InitializeComponent. Dispose releases it only when disposing is
        /// true, that is, on an explicit Dispose and not during finalization.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Off-screen buffer the chart is drawn into on every paint. CreateBitmap keeps it the size
        /// of the client area and replaces it when that size changes.
        /// </summary>
        private Bitmap ControlBitmap;
        /// <summary>
        /// Axis, grid, label and range settings used both by painting and by the ICampbell setters,
        /// reached through the WindChartStyle property.
        /// </summary>
        private WinChartStyle m_ChartStyle;

        private bool isRefresh = true;
   
        //阶次精度
        private float offset = 1;
        private string title = "";
        /// <summary>
        /// Starting values for the titles returned by YAxisTitle and XAxisTitle until their setters
        /// run. The setters also copy any new title into the chart style.
        /// </summary>
        private string ytitle = "Frequency(Hz)";
        private string xtitle = "r/min";

        /// <summary>
        /// 数据区
        /// </summary>
        private DataCollection dc;

        /// <summary>
        /// 保存的最大周次数量
        /// </summary>
        private int m_MaxCycleDataCount = 0;
        


        /// <summary>
        /// Releases the designer container before the base control's own resources. base.Dispose
        /// runs on both the disposing and the finalizing path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        public event Action<MouseEventArgs> MouseDownEvent;

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        public event Action<MouseEventArgs> MouseMoveEvent;

        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        public event Action<MouseEventArgs> MouseUpEvent;

        /// <summary>
        /// 键盘按下事件
        /// </summary>
        public event Action<KeyEventArgs> KeyDownEvent;

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Name = "WinCampbellControl";
            this.Load += new System.EventHandler(this.WinCampbellControl_Load);
            this.SizeChanged += new System.EventHandler(this.WinCampbellControl_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.WinCampbellControl_Paint);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Connects the mouse handlers that pass events on, and creates a fresh chart style and an
        /// empty data collection so painting works before any data is set.
        /// </summary>
        public WinCampbellControl()
        {
            InitializeComponent();
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(WinCampbellControl_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(WinCampbellControl_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(WinCampbellControl_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(WinCampbellControl_MouseWheel);

            this.m_ChartStyle = new WinChartStyle();
            this.dc = new DataCollection();
        }

        /// <summary>
        /// SetStyle is protected, so the styles are applied here inside the class. With
        /// ResizeRedraw every resize repaints the whole control. With AllPaintingInWmPaint the
        /// separate background erase is skipped, so copying the bitmap is the only drawing step.
        /// </summary>
        public static WinCampbellControl CreateCommonChart()
        {
            WinCampbellControl wP = new WinCampbellControl();
            wP.SetStyle(ControlStyles.ResizeRedraw, true);
            wP.SetStyle(ControlStyles.UserPaint, true);
            //控件的绘图是在在WM_PAINT消息中去处理。
            wP.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            //为true时使用双缓冲，通过如下代码可以自己的控件，但也使用双缓冲。 
            wP.SetStyle(ControlStyles.DoubleBuffer, true);

            // This colour is what DelAll clears the bitmap to until the StyleParam setter replaces
            // it.
            wP.BackColor = Color.White;
            return wP;
        }


        /// <summary>
        /// 鼠标滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinCampbellControl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Zooming is off while design mode is set through SetDesigner(true). An upward notch
            // doubles CycleMultiple and a downward one halves it, for example 1 → 2 → 4 or 1 →
            // 0.5. A Delta of zero also takes the halving branch.
            if (WindChartStyle.IsDesign == false)
            {
                if (e.Delta > 0)
                {
                    WindChartStyle.CycleMultiple = WindChartStyle.CycleMultiple * 2;
                }
                else
                {
                    WindChartStyle.CycleMultiple = WindChartStyle.CycleMultiple / 2;
                }
                // Queues a repaint so the new multiple is drawn.
                Invalidate();
            }
        }

        private void WinCampbellControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Raised only when there is a subscriber. The handler receives the original WinForms
            // arguments unchanged. Mouse up and mouse move below work the same way.
            if (MouseDownEvent != null)
            {
                MouseDownEvent(e);
            }
        }

        void WinCampbellControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (MouseUpEvent != null)
            {
                MouseUpEvent(e);
            }
        }

        void WinCampbellControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseMoveEvent != null)
            {
                MouseMoveEvent(e);
            }
        }


        /// <summary>
        /// 绘制所有坐标线
        /// </summary>
        /// <param name="g"></param>
        private void DrawAllLines(Graphics g)
        {
            // The bitmap is cleared and the axes drawn first, so the data symbols drawn next sit
            // on top of the grid and are not covered by it.
            DelAll(g);

            //画柱状图
            this.dc.AddSymbols(this.m_ChartStyle, g);
        }

        /// <summary>
        /// 清空所有线画
        /// </summary>

        private void DelAll(Graphics g)
        {
            // Wipes the previous frame, because the same bitmap is reused across paints while the
            // size stays the same.
            g.Clear(this.BackColor);
            this.m_ChartStyle.AddChartStyle(g);
        }

        /// <summary>
        /// 重载控制Paint事件
        /// </summary>
        /// <param name="e"></param>
        private void WinCampbellControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Draws the full chart into ControlBitmap. The returned Graphics belongs to the
                // bitmap and is disposed here once drawing is done.
                Graphics g = CommonPaint(e);

                if (g != null)
                {
                    g.Dispose();
                }

                // Copies the finished frame to the screen in one step. If anything above throws,
                // for instance creating a bitmap for a zero-sized client area, the catch below
                // absorbs it and this frame is not drawn.
                e.Graphics.DrawImage(this.ControlBitmap, 0, 0);
            }
            catch
            {
            }
        }

        private void WinCampbellControl_SizeChanged(object sender, EventArgs e)
        {
            // The chart style receives this control before the synchronous Refresh repaints at the
            // new size.
            m_ChartStyle.WinControl = this;
            Refresh();
        }

        private void WinCampbellControl_Load(object sender, EventArgs e)
        {
            // Forces an immediate first paint once the control has loaded.
            Refresh();
        }


        /// <summary>
        /// Called from the Paint handler, and the caller must dispose the returned Graphics. The
        /// PaintEventArgs are not used here; drawing goes only to the bitmap.
        /// </summary>
        protected Graphics CommonPaint(System.Windows.Forms.PaintEventArgs e)
        {
            //根据控件大小创建位图
            CreateBitmap();

            //创建一个与位图相关联的Graphics对象
            Graphics g = Graphics.FromImage(this.ControlBitmap);

            //绘图设置为高质量平滑(因为生成位图的原因，这两句一定要加上)
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            DrawAllLines(g);
            return g;
        }

        /// <summary>
        /// 根据控件大小创建位图
        /// </summary>
        private void CreateBitmap()
        {
            // A new bitmap is made only when none exists or the client size differs, for example
            // after a resize from 400×300 to 500×300. Otherwise the existing one is reused and
            // drawn over.
            if (ControlBitmap == null || ControlBitmap.Width != this.ClientRectangle.Width ||
                ControlBitmap.Height != this.ClientRectangle.Height)
            {
                if (ControlBitmap != null)
                {
                    // The old bitmap holds GDI resources, so it is released before it is replaced.
                    ControlBitmap.Dispose();
                }
                this.ControlBitmap = new Bitmap(this.ClientRectangle.Width,
                    this.ClientRectangle.Height);
            }
        }

        /// <summary>
        /// Private alias for m_ChartStyle, used by the ICampbell setters and the wheel handler.
        /// </summary>
        private WinChartStyle WindChartStyle
        {
            get
            {
                return this.m_ChartStyle;
            }
            set
            {
                this.m_ChartStyle = value;
            }
        }

        #region ICampbell 成员

        /// <summary>
        /// Setting this replaces the collection that DrawAllLines paints. It does not repaint on
        /// its own.
        /// </summary>
        public DataCollection DataCollection
        {
            get
            {
                return this.dc;
            }

            set
            {
                this.dc = value;
            }
        }

        /// <summary>
        /// 是否用于分析中
        /// </summary>
        public bool IsAnalysis
        {
            get;
            set; 
        }
        /// <summary>
        /// 理论上限
        /// </summary>
        public int UpSpeed
        {
            get;
            set; 
        }
        /// <summary>
        /// 理论下限
        /// </summary>
        public int LowSpeed
        {
            get;
            set; 
        }
        /// <summary>
        /// 阶次上限
        /// </summary>
        public int OrderUpLimit
        {
            get;
            set; 
        }


        /// <summary>
        /// 手动设置的理论上限
        /// </summary>
        public int ManualUpSpeed
        {
            get
            {
                // Backed by the style's Xmax, the upper end of the x axis. The int cast drops any
                // fraction. Setting it repaints.
                return (int)this.WindChartStyle.Xmax;
            }
            set
            {
                this.WindChartStyle.Xmax = value;
                Invalidate();
            }
        }
        /// <summary>
        /// 手动设置理论下限
        /// </summary>
        public int ManualLowSpeed
        {
            get
            {
                // Backed by the style's Xmin, the same way ManualUpSpeed uses Xmax.
                return (int)this.WindChartStyle.Xmin;
            }
            set
            {
                this.WindChartStyle.Xmin = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 手动设置阶次上限
        /// </summary>
        public int ManualOrderUpLimit
        {
            get
            {
                // Stored in the style's UpOrder and repainted on change.
                return this.WindChartStyle.UpOrder;
            }
            set
            {
                this.WindChartStyle.UpOrder = value;
                Invalidate();
            }
        }


        /// <summary>
        /// 阶次精度
        /// </summary>
        public float OrderRate
        {
            get
            {
                // The setter only stores offset. Unlike the manual settings, it does not repaint.
                return offset;
            }
            set
            {
                offset = value;
                
            }
        }
        /// <summary>
        /// 保留小数位
        /// </summary>
        public int YDigits
        {
            get; 
            set; 
        }
        /// <summary>
        /// 图表标题
        /// </summary>
        public String ChartTitle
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
        /// <summary>
        /// Z轴标题
        /// </summary>
        public String ZAxisTitle
        {
            get; 
            set; 
        }
        
        /// <summary>
        /// y轴标题
        /// </summary>
        public String YAxisTitle
        {
            // The getter returns the stored field, which the setter updates along with the chart
            // style.
            get
            {
                return ytitle;
            }
            set
            {
                ytitle = value;
                WindChartStyle.YLabel = value;
                Invalidate();
            }
        }
        /// <summary>
        /// x轴标题
        /// </summary>
        public String XAxisTitle
        {
            get
            {
                return xtitle;
            }
            set
            {
                // CampbellChat sets this through XLabelName with a name built from its signal. The
                // copy passed to the style's XLabel is the one the chart style receives.
                xtitle = value;
                WindChartStyle.XLabel = value;
                Invalidate();
            }
        }
        /// <summary>
        /// 显示格式
        /// </summary>
        public String InfoFormat
        {
            get; 
            set; 
        }
        /// <summary>
        /// 每次更新的周次数量
        /// </summary>
        public int CycleDataCount
        {
            get;
            set; 
        }
        /// <summary>
        /// 最大周次计数
        /// </summary>
        public int MaxCycleDataCount
        {
            get
            {
                return m_MaxCycleDataCount;
            }
        }
        /// <summary>
        /// 周次倍数
        /// </summary>
        public float CycleMultiple
        {
            get
            {
                // The mouse wheel handler doubles or halves this same style value, so a value set
                // here can later be changed by scrolling.
                return WindChartStyle.CycleMultiple;
            }
            set
            {
                WindChartStyle.CycleMultiple = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 手动设置幅值频率精度
        /// </summary>
        public float ManualOrderRate
        {
            get
            {
                // CampbellChat sends this the same rate it uses to space the Y values of each
                // column.
                return WindChartStyle.ManualOrderRate;
            }
            set
            {
                WindChartStyle.ManualOrderRate = value;
                Invalidate();
            }
        }
        #endregion

        #region ICampbell 成员

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="lstCampbellData"></param>
        public void SetData(List<CampbellXYZData> lstCampbellData)
        {
            this.DataCollection.ListOrderData = new List<CampbellXYZData>();
            this.DataCollection.ListOrderData = lstCampbellData;
            // Before the window handle exists there is nothing to invalidate. The data stays in
            // the collection for the first paint.
            if (!IsHandleCreated)
            {
                return;
            }
            // On the UI thread Invalidate is called directly. From another thread the call goes
            // through Invoke, which blocks the caller until the UI thread has run it.
            if (!this.InvokeRequired)
            {
                Invalidate();
                return;
            }
            var action = new Action(() =>
            {
                this.Invalidate(); 
            });
            this.Invoke(action);
             
        }

        /// <summary>
        /// 设置设计状态
        /// </summary>
        /// <param name="bDesign"></param>
        public void SetDesigner(bool bDesign)
        {
            // The wheel handler reads this flag and ignores scrolling while it is true.
            WindChartStyle.IsDesign = bDesign;
        }
        #endregion

        #region ICampbell 成员

        private Display.StyleParamter m_StyleParam;

        /// <summary>
        /// 全局样式参数
        /// </summary>
        public Display.StyleParamter StyleParam
        {
            get
            {
                return m_StyleParam;
            }
            set
            {
                m_StyleParam = value;
                // Applies the parameter set's colours to the background, labels, grid and axes,
                // and sets both tick settings to ViewDefine's scale counts. One Invalidate then
                // covers all the changes.
                this.BackColor = m_StyleParam.ClrChartPanel;
                this.WindChartStyle.LabelColor = m_StyleParam.ClrXAxis;
                this.WindChartStyle.GridStyle.LineColor = m_StyleParam.ClrGrid;
                this.WindChartStyle.AxisStyle.LineColor = m_StyleParam.ClrAxis;
                this.WindChartStyle.XTickCtunts = ViewDefine.X_SCALE_COUNT;
                this.WindChartStyle.YTickCtunts = ViewDefine.Y_SCALE_COUNT;
                this.Invalidate();
            }
        }

        #endregion
    }
}
