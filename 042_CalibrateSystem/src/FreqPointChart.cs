/*
 * A frequency chart control built on CommonPreview. Init stores the limit bands and frequency
 * points, then sets the underlying chart to a linear X axis over the given frequency range and a
 * fixed Y range of -30 to 30. Painting renders the chart into an off-screen bitmap and overlays
 * each band as dashed red lines and the points as dots joined by a green polyline. It then copies
 * the bitmap to the screen. Each paint records every dot's pixel rectangle; mouse clicks hit-test
 * these rectangles to select a point and raise ClickFreqPointEvent with its frequency.
 */
using Algorithm;
using Display;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ViewControl;

namespace CalibrateSystem
{
    public partial class FreqPointChart : CommonPreview
    {
        #region 事件定义
        /// <summary>
        /// Raised with the clicked point's frequency, after that point has been marked selected.
        /// </summary>
        public event Action<float> ClickFreqPointEvent;
        #endregion

        /// <summary>
        /// Fixed Y axis limits sent to the chart each time Init runs.
        /// </summary>
        private const double YMax = 30;
        private const double YMin = -30;

        private float m_StartFreq;
        private float m_EndFreq;

        #region 显示数据

        /// <summary>
        /// Init copies references into these lists, so the FreqPointItem objects stay shared with
        /// the caller and it sees selection and EllipseRect changes.
        /// </summary>
        private List<XuLineItem> m_lstXuLineItem;

        private List<FreqPointItem> m_lstFreqPointItem;

        #endregion

        public FreqPointChart()
            : base()
        {
            m_lstXuLineItem = new List<XuLineItem>();

            m_lstFreqPointItem = new List<FreqPointItem>();
        }

        /// <summary>
        /// Replaces both display lists, then reconfigures the axes; the repaint requested there
        /// draws the new data.
        /// </summary>
        public void Init(float startFreq, float endFreq, string signalName, string signalUnit, List<XuLineItem> lstXuLineItem, List<FreqPointItem> lstFreqPointItem)
        {
            //设置显示数据
            m_lstXuLineItem.Clear();
            m_lstXuLineItem.AddRange(lstXuLineItem);

            m_lstFreqPointItem.Clear();
            m_lstFreqPointItem.AddRange(lstFreqPointItem);

            //设置开始结束频率
            this.ChangeStartEndFreq(startFreq, endFreq, signalName, signalUnit);            
        }

        private void ChangeStartEndFreq(float startFreq, float endFreq, string signalName, string signalUnit)
        {
            m_StartFreq = startFreq;
            m_EndFreq = endFreq;

            //清除通道原先的信号
            base.ChangeSelectLine(new List<Signal>(), true);

            // The new signal gets the truncated end frequency plus one for both size arguments,
            // e.g. 1000.7 gives 1001.
            BlockSignal sig = new BlockSignal((int)endFreq + 1, (int)endFreq + 1, signalName, signalUnit);
            base.ChangeSelectLine(sig, true);

            //暂时显示垂直光标
            m_Chat.SendCmd(109, Display.CURSOR_TYPE.CURSOR_TYPE_SINGLE);

            //显示水平网格线
            m_Chat.SendCmd(561, true);

            //禁止双击显示属性设置模块
            m_Chat.SendCmd(178, false);

            //设置y轴的最值
            //由于计算线损偏差的时候，是以数据的中间点为基准计算的
            //所以在绘制上面，也需要以数据的中间点为基准绘制
            m_Chat.SendCmd(137, YMin, YMax);

            //设置X为线性坐标
            m_Chat.SendCmd(103, 1);

            //设置显示的频率的范围
            m_Chat.SendCmd(118, (double)m_StartFreq, (double)m_EndFreq);

            // Only requests a repaint; drawing happens later in BaseControl_Paint.
            this.Invalidate();
        }

        public void ClearFreqPointItem()
        {
            m_lstFreqPointItem.Clear();
            this.Invalidate();
        }

        /// <summary>
        /// Clears the flag on every listed point first, so at most one listed point stays selected;
        /// a null item leaves the current selection untouched.
        /// </summary>
        public void SetSelect(FreqPointItem item)
        {
            if (item == null)
                return;

            for (int i = 0; i < m_lstFreqPointItem.Count; i++)
            {
                m_lstFreqPointItem[i].IsSelected = false;
            }

            item.IsSelected = true;

            this.Invalidate();
        }

        public void SetSelect(float freq)
        {
            FreqPointItem selectItem = null;
            FreqPointItem item;
            for (int i = 0; i < m_lstFreqPointItem.Count; i++)
            {
                item = m_lstFreqPointItem[i];

                // Uses exact float comparison, so the value must equal the one stored in the item;
                // with no match the call does nothing and the previous selection remains.
                if (item.Freq == freq)
                {
                    selectItem = item;
                    break;
                }
            }

            this.SetSelect(selectItem);
        }

        #region 各种绘制接口的重载

        #region 基本控件接口的重载
        /// <summary>
        /// 绘制接口，创建位图
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.CreateBitmap();

            // Everything is drawn into the base bitmap and copied to the screen at the end; the
            // clip restricts drawing to the region being repainted.
            Graphics bufferGraphics = Graphics.FromImage(base.ControlBitmap);
            bufferGraphics.IntersectClip(e.Graphics.Clip);

            // Layer order matters: chart background first, then bands, then dots, so dots stay on
            // top.
            if (m_Chat != null)
            {
                //绘制背景
                m_Chat.DrawAllLine(bufferGraphics);
            }

            //绘制响应线类
            this.DrawXuLine(bufferGraphics);

            //绘制频点
            this.DrawFreqPoint(bufferGraphics);

            bufferGraphics.Dispose();

            base.DrawImage(e.Graphics);
        }

        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            base.BaseControl_MouseDown(sender, e);

            Point pos = new Point(e.X, e.Y);

            FreqPointItem item;
            // Only the first dot whose rectangle contains the click is handled. It is selected
            // even when no handler is attached, and the loop then just ends. Rectangles come from
            // the last paint, so before any paint all are empty and nothing is hit.
            for (int i = 0; i < m_lstFreqPointItem.Count; i++)
            {
                item = m_lstFreqPointItem[i];
                if (item.EllipseRect.Contains(pos))
                {
                    //设置选中
                    this.SetSelect(item);

                    //调用外部函数，通知更新试验。
                    if (ClickFreqPointEvent == null)
                        break;

                    ClickFreqPointEvent(item.Freq);
                    return;
                }
            }
        }
        #endregion
        #region 私有绘制函数

        /// <summary>
        /// 绘制响应线
        /// </summary>
        private void DrawXuLine(Graphics g)
        {
            XuLineItem item;
            for (int i = 0; i < m_lstXuLineItem.Count; i++)
            {
                item = m_lstXuLineItem[i];

                float startFreq = item.StartFreq;
                float endFreq = item.EndFreq;
                float xuLineUpValue = item.XuLineUpValue;

                //上面的曲线
                float[] xDataUp = new float[2] { startFreq, endFreq };
                // Each band becomes two dashed segments over the same frequency span: one at the
                // upper value and one at its negation.
                float[] yDataUp = new float[2] { xuLineUpValue, xuLineUpValue };

                this.DrawXuLine(g, xDataUp, yDataUp);

                //下面的曲线
                float[] yDataBottom = new float[2] { -xuLineUpValue, -xuLineUpValue };

                this.DrawXuLine(g, xDataUp, yDataBottom);
            }
        }

        /// <summary>
        /// Converts data coordinates to pixels through an OPERATE_QUERY_PELS query, which returns
        /// the pixels in m_wParam as a Point array; any result other than exactly two points draws
        /// nothing.
        /// </summary>
        private void DrawXuLine(Graphics g, float[] xDatas, float[] yDatas)
        {
            if (xDatas == null || yDatas == null || xDatas.Length != yDatas.Length || xDatas.Length == 0)
                return;

            //获取坐标
            QueryCommand qcmd = new QueryCommand(QUERY_ID.OPERATE_QUERY_PELS);
            qcmd.m_wParam = xDatas;
            qcmd.m_lParam = yDatas;

            //绘制
            if (!this.GetChat().Query(qcmd))
                return;

            Display.Chat chat = this.GetChat();
            if (chat == null)
                return;

            // A dash pattern of 3 on and 3 off at pen width 1, i.e. 3-pixel dashes.
            Pen pen = new Pen(Color.Red, 1f);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            pen.DashPattern = new float[2] { 3f, 3f };

            Point[] points = qcmd.m_wParam as Point[];
            if (points == null || points.Length != 2)
                return;

            Point point0 = points[0];
            Point point1 = points[1];

            PointF pointF0 = new PointF(point0.X, point0.Y);
            PointF pointF1 = new PointF(point1.X, point1.Y);

            g.DrawLine(pen, pointF0, pointF1);
        }

        /// <summary>
        /// 绘制所有频点(限在第一条线的绘图区内)，并以直线依次连接各点
        /// </summary>
        private void DrawFreqPoint(Graphics g)
        {
            // The first line controller's plot area serves as the clamping bounds for every dot.
            BaseChat chat = this.GetChat() as BaseChat;
            if (chat == null || chat.GetAllLineController().Count == 0)
                return;

            SingleLineArea singleLineArea = chat.GetAllLineController()[0].GetLineArea();
            List<PointF> lstPoint = new List<PointF>();
            for (int i = 0; i < m_lstFreqPointItem.Count; i++)
            {
                this.DrawFreqPoint(g, m_lstFreqPointItem[i], singleLineArea, ref lstPoint);
            }

            // Points are joined in list order, not sorted by frequency; a lone point gets no line,
            // because DrawLines needs at least two.
            if (lstPoint.Count > 1)
            {
                g.DrawLines(new Pen(Brushes.Green, 1), lstPoint.ToArray());
            }
        }

        /// <summary>
        /// 绘制频点
        /// </summary>
        private void DrawFreqPoint(Graphics g, FreqPointItem freqPointItem, SingleLineArea singleLineArea, ref List<PointF> lstPoint)
        {
            //获取坐标
            QueryCommand qcmd = new QueryCommand(QUERY_ID.OPERATE_QUERY_PELS);
            // Single-element arrays convert just this point; the query must return exactly one
            // pixel point.
            qcmd.m_wParam = new float[] { freqPointItem.Freq };
            qcmd.m_lParam = new float[] { freqPointItem.Value };

            //绘制
            if (!this.GetChat().Query(qcmd))
                return;

            Display.Chat chat = this.GetChat();
            if (chat == null)
                return;

            Point[] points = qcmd.m_wParam as Point[];
            if (points == null || points.Length != 1)
                return;

            //绘制直径为10像素的点
            float width = 10;
            float height = 10;

            Brush brush;
            if (freqPointItem.IsSelected)
                brush = Brushes.Gold;
            else
                brush = Brushes.Green;

            Point point0 = points[0];

            //如果超出界限，则以界限为准
            int left = singleLineArea.GetFGraphLeft();
            int right = singleLineArea.GetFGraphRight();
            int top = singleLineArea.GetFGraphTop();
            int bottom = singleLineArea.GetFGraphBottom();

            // The dot's top-left corner is the mapped pixel minus the dot size, clamped into the
            // plot area. For example, pixel (100, 50) gives a 10×10 dot at (90, 40); if the area's
            // left edge is 95, X becomes 95.
            float drawX = point0.X - width;
            if (drawX < left)
                drawX = left;
            if (drawX > right)
                drawX = right;

            float drawY = point0.Y - height;
            if (drawY < top)
                drawY = top;
            if (drawY > bottom)
                drawY = bottom;

            g.FillEllipse(brush, drawX, drawY, width, height);

            //保存点的位置信息
            freqPointItem.EllipseRect = new RectangleF(drawX, drawY, width, height);

            // The polyline vertex is the dot's centre, e.g. (95, 45) for a dot at (90, 40).
            lstPoint.Add(new PointF(drawX + width / 2, drawY + height / 2));
        }
        #endregion

        #endregion

        /// <summary>
        /// Paints through the base class's paint handler with a new Graphics covering the whole
        /// client area.
        /// </summary>
        public override void ForcePaintBitmap()
        {
            base.BaseControl_Paint(null, new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle));
        }
    }
}
