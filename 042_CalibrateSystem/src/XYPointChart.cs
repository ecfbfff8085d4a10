/*
 * A chart control that plots a list of XY points as dots joined by a green line, on top of what
 * the CommonPreview base draws. Init or AddXYPointItem loads points and fits the axis ranges to
 * them. Painting asks the chart to map each point to pixels, draws the dot and stores its
 * on-screen rectangle in the item. A mouse click is matched against those stored rectangles,
 * selects the hit point and raises ClickFreqPointEvent with its index. Selecting a point clears
 * the flag on all the others, and the selected point is drawn gold.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;
using Display;
using ViewControl;
using PreviewControl;
using ExtFun = ViewControl.ExtFun;

namespace CalibrateSystem
{
    //XY坐标的点
    public class XYPointItem
    {  
        /// <summary>
        /// Position in chart data units; drawing maps it to pixels.
        /// </summary>
        public float XValue;
        public float YValue;    
        /// <summary>
        /// Pixel rectangle of the dot from the last paint. It stays empty until the point is drawn,
        /// and mouse hit testing uses it.
        /// </summary>
        public RectangleF EllipseRect;   
        public bool IsSelected;

        public XYPointItem()
        {  
            XValue = 0f;
            YValue = 0f;
            EllipseRect = new RectangleF(0f, 0f, 0f, 0f);
            IsSelected = false;
        }
    }

     // XY或YX图表，显示多个频率的点，可变化坐标轴的最大值和最小值
     public class XYPointChart : PreviewControl.CommonPreview
    {
        //鼠标单击Point事件，参数是选中点索引
        public event Action<int> ClickFreqPointEvent;
        private List<XYPointItem> m_lstPointItem;

        public XYPointChart()
        {
            m_lstPointItem = new List<XYPointItem>();
        }

        public void Init(List<XYPointItem> lstFreqPointItem)
        {
            m_lstPointItem.Clear();
            // The list itself is copied, so later changes to the caller's list are not seen, but
            // the XYPointItem objects are shared.
            m_lstPointItem.AddRange(lstFreqPointItem);
            ChangeSelectLine(CreateStatSignal(), true);

            ExtFun.SendCmd(m_Chat, 109, default(CURSOR_TYPE), null);
            ExtFun.SendCmd(m_Chat, 561, true, null);
            ExtFun.SendCmd(m_Chat, 178, false, null);
            SetXYCoordinateValue();
        }

        private void SetXYCoordinateValue()
        {
            // Defaults used only when there are no points: X from 0 to 10, Y from -1000 to 1000.
            double fXMinValue = 0, fXMaxValue = 10, fYMinValue = -1000, fYMaxvalue = 1000;
            if (m_lstPointItem.Count > 0)
            {
                fXMinValue = m_lstPointItem[0].XValue;
                fXMaxValue = m_lstPointItem[0].XValue;
                fYMinValue = m_lstPointItem[0].YValue;
                fYMaxvalue = m_lstPointItem[0].YValue;
                for (int i = 1; i < m_lstPointItem.Count; i++)
                {
                    XYPointItem xyPointItem = m_lstPointItem[i];
                    if (xyPointItem.XValue < fXMinValue)
                        fXMinValue = xyPointItem.XValue;
                    if (xyPointItem.XValue > fXMaxValue)
                        fXMaxValue = xyPointItem.XValue;
                    if (xyPointItem.YValue < fYMinValue)
                        fYMinValue = xyPointItem.YValue;
                    if (xyPointItem.YValue > fYMaxvalue)
                        fYMaxvalue = xyPointItem.YValue;
                }

                // Equal X values would give a zero-width axis, so the range is widened by 10 each
                // way: all points at 5 give -5 to 15.
                if (fXMinValue == fXMaxValue)
                {
                    fXMaxValue += 10;
                    fXMinValue -= 10;
                }
                
                // The Y span is padded by half of itself on each side: 2..6 becomes 0..8. Equal Y
                // values are widened by 10 on each side, as for X.
                double fValue = fYMaxvalue - fYMinValue;
                if (fValue > 0)
                {
                    double fInterval = fValue / 2;
                    fYMaxvalue = fYMaxvalue + fInterval;
                    fYMinValue = fYMinValue - fInterval;
                }
                else
                {
                    fYMaxvalue += 10;
                    fYMinValue -= 10;
                }
            }
            
                
            //设置坐标范围
            ExtFun.SendCmd(m_Chat, 118, fXMinValue, fXMaxValue);
            ExtFun.SendCmd(m_Chat, 137, fYMinValue, fYMaxvalue);
        }

        private Signal CreateStatSignal()
        {
            Signal newSiginal = new Signal();
            newSiginal.ChangeSignalName("Linear");
            newSiginal.SetXUnit("g");
            newSiginal.SetUnit("mv");
            newSiginal.GetAttri().m_StateValid = 0;
            newSiginal.SetMacAndChnID(0, 0, 0, 0, 0);
            newSiginal.SetColor(Color.Blue.ToArgb());    
            newSiginal.SetMaxMinCoordValue(10000, -10000);                //坐标最大最小值
            newSiginal.SetSignalType(17);      //信号类型

            newSiginal.SetSampleFreq(1, 1);          //通道属性
            DataBuffer dataBuffer = new DataBuffer(2);  //设置数据缓存
            newSiginal.SetDataBuffer(dataBuffer);       //设置数据缓存
            newSiginal.SetSerialNumber(new Guid().ToString());
            newSiginal.SetOnLineStatus(false);
            newSiginal.ChangeReadType(true);
            newSiginal.Reset();
            return newSiginal;
        }


        public void ClearPointItem()
        {
            m_lstPointItem.Clear();
            // Repaints without the dots; the axis ranges stay as they were.
            this.Invalidate();
        }

        public void AddXYPointItem(XYPointItem item)
        {
            m_lstPointItem.Add(item);
            // A newly added point becomes the selected one, and the axes are refitted to include
            // it.
            SetSelect(item);
            SetXYCoordinateValue();
        }

        public void SetSelect(XYPointItem item)
        {
            if (item == null)
                return;

            for (int i = 0; i < m_lstPointItem.Count; i++)
            {
                m_lstPointItem[i].IsSelected = false;
            }
            item.IsSelected = true;
            this.Invalidate();
        }

        public void SetSelect(int index)
        {
            // Indices outside the list are ignored.
            if (index >= 0 && m_lstPointItem.Count > index)
            {
                SetSelect(m_lstPointItem[index]);
            }
        }

        protected override void BaseControl_Paint(Object sender, PaintEventArgs e)
        {
            CreateBitmap(); //创建位图   
            Graphics g = Graphics.FromImage(ControlBitmap);      // 将位图中创建绘图对象   
            // Drawing is limited to the region being repainted.
            g.IntersectClip(e.Graphics.Clip);
            if (m_Chat != null)
                m_Chat.DrawAllLine(g);

            // Dots and their line are drawn after the chart lines, so they sit on top.
            DrawXYPoint(g);
            g.Dispose();
            DrawImage(e.Graphics);   // 显示位图
        }

        protected override void BaseControl_MouseDown(Object obj, MouseEventArgs e)
        {
            // Hit testing uses the rectangles from the last paint. The first item in list order
            // whose rectangle holds the click wins, and a click on no dot raises nothing.
            base.BaseControl_MouseDown(obj, e);
            Point point = new Point(e.X, e.Y);
            for (int i = 0; i < m_lstPointItem.Count; i++)
            {
                XYPointItem freqPointItem = m_lstPointItem[i];
                if (freqPointItem.EllipseRect.Contains(point))
                {
                    SetSelect(freqPointItem);
                    if (ClickFreqPointEvent != null)
                        ClickFreqPointEvent(i);
                    return;
                }
            }
        }

        private void DrawXYPoint(Graphics g)
        {
            List<System.Drawing.PointF> lstPointf = new List<System.Drawing.PointF>();
            for (int i = 0; i < m_lstPointItem.Count; i++)
            {
                XYPointItem freqPointItem = m_lstPointItem[i];
                DrawXYPoint(g, freqPointItem, ref lstPointf);
            }

            // A connecting line needs at least two drawn dots; a point that could not be mapped
            // adds no vertex.
            if (lstPointf.Count > 1)
            {
                Pen mypen = new Pen(Brushes.Green, 1);
                g.DrawLines(mypen, lstPointf.ToArray());
            }
        }

        private void DrawXYPoint(Graphics g, XYPointItem freqPointItem, ref List<System.Drawing.PointF> lstPoint)
        {
            // The query takes the point's X and Y in data units and, on success, returns the pixel
            // position in m_wParam as a one-element Point array.
            QueryCommand queryData = new QueryCommand(37);
            queryData.m_wParam = new float[] { freqPointItem.XValue };
            queryData.m_lParam = new float[] { freqPointItem.YValue };
            if (!GetChat().Query(queryData))
                return;

            Chat chat = GetChat();
            if (chat == null)
                return;

            System.Drawing.Point[] pointArray = queryData.m_wParam as System.Drawing.Point[];
            // Without a single mapped pixel the dot is skipped, and the item keeps the EllipseRect
            // from its last paint.
            if (pointArray == null || pointArray.Length != 1)
                return;

            float fWidth = 10; //设置椭圆的长度 
            float fHeight = 10; //设置椭圆的高度
            Brush brush;
            if (freqPointItem.IsSelected)
                brush = Brushes.Gold;
            else
                brush = Brushes.Green;

            Point p = pointArray[0];
            // The 10 by 10 dot has its lower-right corner at the mapped pixel. For a pixel at
            // (100, 50) the rectangle spans 90 to 100 by 40 to 50, and the line vertex is its
            // centre at (95, 45).
            float x = p.X - fWidth;
            float y = p.Y - fHeight;
            g.FillEllipse(brush, x, y, fWidth, fHeight);       
            freqPointItem.EllipseRect = new System.Drawing.RectangleF(x, y, fWidth, fHeight);
            lstPoint.Add(new System.Drawing.PointF(x + fWidth / 2, y + fHeight / 2));
        }

        public override void ForcePaintBitmap()
        {
            // Runs the paint handler directly on the control's own graphics for the whole client
            // area.
            this.BaseControl_Paint(null, new PaintEventArgs(base.CreateGraphics(), base.ClientRectangle));
        }
    }
}
