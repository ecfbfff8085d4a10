/*
 * A chart control that plots paired real and imaginary values as cross markers on top of a chart
 * engine. It also draws a zero line across a stored X range, a legend and an optional result box.
 * Init must run before points are added or cleared, because it creates the two helper signals
 * those methods write into. Each added pair goes into two in-memory lists used for drawing and
 * into the signals' buffers at the same index. Painting renders the chart into an off-screen
 * bitmap and then overlays the markers and text. A mouse click is tested against each real item's
 * stored rectangle and reports the matching index.
 */
using System;
using ViewControl;
using Display;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;
namespace MilaRix
{
    /// <summary>
    /// One plotted point: its X and Y in chart units, a pixel rectangle used for click hit testing,
    /// and a flag that draws its marker gold instead of black.
    /// </summary>
    public class XYPointItem
    {
        public float XValue;
        public float YValue;
        /// <summary>
        /// Read only by BaseControl_MouseDown; with the default zero-size rectangle Contains is
        /// false, so the item can never report a click.
        /// </summary>
        public RectangleF EllipseRect;
        public bool IsSelected;//是否被选中

        public XYPointItem()
        {
            XValue = 0;
            YValue = 0;
            EllipseRect = new RectangleF(0, 0, 0, 0);
            IsSelected = false;
        }
    }
    public class XYPointChart : PreviewControl.CommonPreview
    {
        /// <summary>
        /// The real and imaginary lists grow together in AddXYPointItem, so index i in one matches
        /// index i in the other.
        /// </summary>
        private List<XYPointItem> m_lstPointRealItem;   //存放实部的点
        private List<XYPointItem> m_lstPointImgItem;   //存放虚部的点
        /// <summary>
        /// Raised with the index of the first real point whose rectangle contains the click.
        /// </summary>
        public event Action<int> ClickFreqPointEvent;
        private Signal m_RealSignal;  //辅助的signal，设置曲线样式使用
        private Signal m_ImgSignal;  //辅助的signal，设置曲线样式使用

        /// <summary>
        /// Set by AddRes and cleared by ClearPointItem; gates DrawRes during painting.
        /// </summary>
        private bool m_bShowRes;   //显示结果
        private float m_ResFreq;
        private float m_ResDamp;
        /// <summary>
        /// Ends of the zero line in DrawZero; both stay 0 until SetMaxMinX is called.
        /// </summary>
        private double xMax;
        private double xMin;

        public XYPointChart()
        {
            m_lstPointRealItem = new List<XYPointItem>();
            m_lstPointImgItem = new List<XYPointItem>();
        }

        /// <summary>
        /// Clears both lists and replaces the signals with fresh ones, then registers them as
        /// selected lines. It also sets a horizontal zoom cursor, enables the mouse switch action
        /// and disables control moving.
        /// </summary>
        public void Init()
        {
            m_lstPointRealItem.Clear();
            m_lstPointImgItem.Clear();
            m_RealSignal = CreateStatSignal(true);
            m_ImgSignal = CreateStatSignal(false);
            List<Signal> lstSignal = new List<Signal>();
            lstSignal.Add(m_RealSignal);
            lstSignal.Add(m_ImgSignal);
            ChangeSelectLine(lstSignal, true);
            ViewControl.ExtFun.SendCmd(m_Chat, (int)Display.CMD_TYPE.CMD_ZOOM_SET_CURSOR_TYPE, Display.ZOOMTYPE.HORIZONTAL, null);
            ExtFun.SendCmd(m_Chat, (int)CMD_TYPE.CMD_MOUSE_SWITCH_ACTION, true, null);
            ExtFun.SendCmd(m_Chat, (int)CMD_TYPE.CMD_CCONTROL_MOVING_ENABLE, false, null);
        }
        /// <summary>
        /// Builds an offline helper signal with an Hz X unit, a ±10000 coordinate range and a fresh
        /// buffer. The colour is red for real and blue for imaginary, and the legend text later
        /// reuses it.
        /// </summary>
        private Signal CreateStatSignal(bool IsReal)
        {
            Signal sig = new Signal();
            sig.ChangeSignalName("");
            sig.SetXUnit("Hz");
            sig.SetUnit("");
            sig.GetAttri().m_StateValid = 0;
            sig.SetMacAndChnID(0, 0, 0, 0, 0);
            sig.SetMaxMinCoordValue(10000, -10000);
            sig.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_SAOAMP);
            sig.SetSampleFreq(1, 1);
            sig.SetDataBuffer(new DataBuffer(2));
            sig.SetSerialNumber(Guid.Empty.ToString());
            sig.SetOnLineStatus(false);
            sig.ChangeReadType(true);
            if (IsReal)
            {
                sig.SetColor(System.Drawing.Color.Red.ToArgb());
            }
            else
            {
                sig.SetColor(System.Drawing.Color.Blue.ToArgb());
            }
            sig.Reset();
            return sig;
        }
        public void SetMaxMinX(double _xMax,double _xMin)
        {
            // The engine command takes the minimum before the maximum, the reverse of this
            // method's parameter order.
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN, _xMin, _xMax);
            xMax = _xMax;
            xMin = _xMin;
        }

        /// <summary>
        /// Empties both lists and signal buffers and hides the result box; Init must have run
        /// first, or the signal fields are null.
        /// </summary>
        public void ClearPointItem()
        {
           
            m_lstPointRealItem.Clear();
            m_lstPointImgItem.Clear();
            m_RealSignal.ResetBuffer();
            m_ImgSignal.ResetBuffer();
            m_bShowRes = false;
            this.Invalidate();
        }

        /// <summary>
        /// The buffer slot is the new list count minus one, so the third pair added lands at index
        /// 2; Y is passed before X.
        /// </summary>
        public void AddXYPointItem(XYPointItem realitem, XYPointItem imgitem)
        {

            m_lstPointRealItem.Add(realitem);
            m_lstPointImgItem.Add(imgitem);
            m_RealSignal.SaveStatDataToBuffer(0, m_lstPointRealItem.Count - 1, realitem.YValue, realitem.XValue, null, false);
            m_ImgSignal.SaveStatDataToBuffer(0, m_lstPointImgItem.Count - 1, imgitem.YValue, imgitem.XValue, null, false);
            m_RealSignal.FireDataChangedEvent(false);
            m_ImgSignal.FireDataChangedEvent(false);
            this.Invalidate();
        }

        /// <summary>
        /// Values are only stored here; DrawRes formats them on the next paint.
        /// </summary>
        public void AddRes(float freq,float damp)
        {
            m_ResFreq = freq;
            m_ResDamp = damp;
            m_bShowRes = true;
            this.Invalidate();
        }

        /// <summary>
        /// Order matters: chart lines are drawn first so markers, the zero line and the text boxes
        /// end up on top. The clip limits drawing to the area being repainted.
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            CreateBitmap();
            Graphics g = Graphics.FromImage(ControlBitmap);
            g.IntersectClip(e.Graphics.Clip);
            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(g);
            }

            DrawXYPoint(g);
            DrawZero(g);

            if (m_bShowRes)
            {
                DrawRes(g);
            }
            g.Dispose();
            DrawImage(e.Graphics);
        }

        /// <summary>
        /// The base handler runs first; the loop returns on the first hit, so among overlapping
        /// rectangles the lowest index wins.
        /// </summary>
        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            base.BaseControl_MouseDown(sender, e);
            Point clickPoint = new Point(e.X, e.Y);
            for (int i = 0; i < m_lstPointRealItem.Count; i++)
            {
                XYPointItem item = m_lstPointRealItem[i];
                if (item.EllipseRect.Contains(clickPoint))
                {
                    if (ClickFreqPointEvent != null)
                    {
                        ClickFreqPointEvent(i);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Draws the real markers, then the imaginary ones, and then a gray legend box 220 pixels
        /// in from the right edge. The legend lines use each signal's colour and are skipped while
        /// that signal is null.
        /// </summary>
        private void DrawXYPoint(Graphics g)
        {
            List<PointF> lstPoint = new List<PointF>();
            for (int i = 0; i < m_lstPointRealItem.Count; i++)
            {
                XYPointItem item = m_lstPointRealItem[i];
                DrawXYPoint(g, item, ref lstPoint);
            }
            List<PointF> lstPoint2 = new List<PointF>();
            for (int i = 0; i < m_lstPointImgItem.Count; i++)
            {
                XYPointItem item = m_lstPointImgItem[i];
                DrawXYPoint(g, item, ref lstPoint2);
            }
            Rectangle rc = new Rectangle(this.Width - 220, 50, 160, 50);
            Brush b = new SolidBrush(Color.Gray);
            Font ft = new Font("Microsoft YaHei", 9f);
            g.FillRectangle(b, rc);
            if(m_RealSignal!=null)
            g.DrawString(ObdeVio.MultiLanguage.GetText(41298), ft,new SolidBrush( Color.FromArgb(m_RealSignal.GetColor())), new Rectangle(this.Width - 210, 55, 160, 40));
            if (m_ImgSignal != null)
            g.DrawString(ObdeVio.MultiLanguage.GetText(41299), ft, new SolidBrush(Color.FromArgb(m_ImgSignal.GetColor())), new Rectangle(this.Width - 210, 70, 160, 40));
        }

        /// <summary>
        /// The box starts at y 90 and overlaps the lower part of the legend box (y 50 to 100).
        /// Values are rounded to five decimals, so 12.3456789 shows as 12.34568.
        /// </summary>
        private void DrawRes(Graphics g)
        {
            Rectangle rc = new Rectangle(this.Width - 220, 90, 160, 50);
            Brush b = new SolidBrush(Color.Gray);
            string sText1 = string.Format(ObdeVio.MultiLanguage.GetText(41271), Math.Round(m_ResFreq, 5));
            string sText2 = string.Format(ObdeVio.MultiLanguage.GetText(41272), Math.Round(m_ResDamp, 5));
            Font ft = new Font("Microsoft YaHei", 9f);
            g.FillRectangle(b, rc);
            g.DrawString(sText1, ft, new SolidBrush(Color.Black), new Rectangle(this.Width - 210, 95, 160, 40));
            g.DrawString(sText2, ft, new SolidBrush(Color.Black), new Rectangle(this.Width - 210, 115, 160, 40));
        }

        /// <summary>
        /// The pels query converts the data point to pixels by replacing m_wParam with a Point
        /// array; if the query fails or the result is not exactly one point, nothing is drawn. The
        /// marker is an X of two 10-pixel diagonals: a pixel at (100,50) gives lines from (95,55)
        /// to (105,45) and from (105,55) to (95,45).
        /// </summary>
        private void DrawXYPoint(Graphics g, XYPointItem freqPointItem, ref List<PointF> lstPoint)
        {
            QueryCommand cmd = new QueryCommand(Display.QUERY_ID.OPERATE_QUERY_PELS);
            cmd.m_wParam = new float[1] { freqPointItem.XValue };
            cmd.m_lParam = new float[] { freqPointItem.YValue };
            if (GetChat().Query(cmd) == false)
                return;

            Chat chat = GetChat();
            if (chat == null)
                return;

            Point[] lstPointObj = cmd.m_wParam as Point[];
            if (lstPointObj == null || lstPointObj.Length != 1)
                return;

            float fRadius = 10;
            Brush PenColor;
            if (freqPointItem.IsSelected)
            {
                PenColor = Brushes.Gold;
            }
            else
            {
                PenColor = Brushes.Black;
            }
            Point pt = lstPointObj[0];
            float xPos = pt.X;
            float yPos = pt.Y;
            Point pt1 = new Point((int)(xPos - fRadius / 2), (int)(yPos + fRadius / 2));
            Point pt2 = new Point((int)(xPos + fRadius / 2), (int)(yPos - fRadius / 2));
            Point pt3 = new Point((int)(xPos + fRadius / 2), (int)(yPos + fRadius / 2));
            Point pt4 = new Point((int)(xPos - fRadius / 2), (int)(yPos - fRadius / 2));
            Pen penLine = new Pen(PenColor, 1.0F);
            g.DrawLine(penLine, pt1, pt2);
            g.DrawLine(penLine, pt3, pt4);
            lstPoint.Add(new PointF(xPos, yPos));
        }

        /// <summary>
        /// Converts (xMin,0) and (xMax,0) to pixels and joins them, which gives a horizontal line
        /// at Y zero across the stored range; with fewer than two points it draws nothing.
        /// </summary>
        private void DrawZero(Graphics g)
        {
            QueryCommand cmd = new QueryCommand(Display.QUERY_ID.OPERATE_QUERY_PELS);
            cmd.m_wParam = new float[2] { (float)xMin,(float)xMax };
            cmd.m_lParam = new float[2] { 0 ,0};
            if (GetChat().Query(cmd) == false)
                return;

            Chat chat = GetChat();
            if (chat == null)
                return;

            Point[] lst = cmd.m_wParam as Point[];
            if (lst.Length <= 1)
                return;
            Pen penLine = new Pen(Brushes.Black, 1.0F);
            g.DrawLines(penLine, lst);
        }
        /// <summary>
        /// 强制重绘
        /// </summary>
        public override void ForcePaintBitmap()
        {
            // Runs the paint handler directly, with the control's own graphics and the whole
            // client area as the clip, instead of waiting for a paint message.
            BaseControl_Paint(null, new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle));
        }
    }
    public enum SweptType
    {
        RepeatPower = 0,
    }
}
