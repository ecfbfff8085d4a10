/*
 * Supplies the scatter chart's layout and drawing parts. ScatterLayOut creates XY line controllers
 * and loads both Y and X layout data. It also saves and restores the chart's signal list as an
 * LstSignalInfo child, then passes the node on to the base layout. The builder picks a drawer for
 * each line from its draw type and attaches the hosting ScatterControl only for the general type.
 * DrawLine_Scatter draws dots, with red for the control's maximum point and blue for points in its
 * selection list. The increase and descending drawers keep only points whose X moves the matching
 * way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;

using Display;
using Algorithm;

namespace ViewControl
{
    class ScatterLayOut:Display.LayOut
    {
        protected override Display.BaseLineController CreateLineController()
        {
            // Each created controller shares this layout's middle data object.
            return new XYLineController() { m_MiddleData = this.m_MiddleData };
        }

        protected override void RenewDataBuffer(XmlNode node, Display.BaseLineController line, Display.LayOutDataForWord _layoutData)
        {
            XmlNode dataNode = node.SelectSingleNode("LayOutData");
            if (dataNode != null)
            {
                // Y data is loaded under the Y axis condition and X data under the X axis
                // condition of the line's original data condition; a node without LayOutData
                // leaves the buffer unchanged.
                _layoutData.LoadData(dataNode, line.GetOriginDataCondition().m_YAxisDataCondition);
                _layoutData.LoadXData(dataNode, line.GetOriginDataCondition().m_XAxisDataCondition);
            }
        }

        protected override Display.LayOutDataForWord CreateLayOutDataForWord()
        {
            return new XYLayOutDataForWord();
        }

        public override void SetLayOutXML(XmlNode node, IFindSignal findsignal, ISignalInfoQuery signalinfoquery)
        {
            XmlNode xmlListSignalInfoNode = node.SelectSingleNode("LstSignalInfo");
            if (xmlListSignalInfoNode == null)
            {
                // A node lacking LstSignalInfo restores nothing, not even the base layout.
                return;
            }

            (this.m_chat as ScatterChatView).LoadSignalInfo(xmlListSignalInfoNode);
            // The chart's signal info is loaded before the base layout reads the rest of the node.
            base.SetLayOutXML(node, findsignal, signalinfoquery);
        }

        public override void GetLayOutXML(System.Xml.XmlElement node, Display.ReplaceOnlineSignalInfo replaceInfo, bool bSaveData, bool bWordSave)
        {
            if (this.m_MiddleData == null || this.m_lstSingleLineController == null || this.m_chat == null)
            {
                // If middle data, controllers or chart is missing, nothing is written, including
                // the base layout's part.
                return;
            }

            // The element is created from the node's owner document so it can be appended to node.
            XmlElement xmlListSignalInfoNode = node.OwnerDocument.CreateElement("LstSignalInfo");
            (this.m_chat as ScatterChatView).SaveSignalInfo(xmlListSignalInfoNode);
            node.AppendChild(xmlListSignalInfoNode);

            base.GetLayOutXML(node, replaceInfo, bSaveData, bWordSave);
        }
    }

    /// <summary>
    /// ICreateDrawLine的构建者模式
    /// </summary>
    class CreateDrawLine_Scatter_Builder : Display.ICreateDrawLine_Builder
    {
        /// <summary>
        /// Chooses a drawer from the line's draw type and returns null for any type other than
        /// general, increase or descending.
        /// </summary>
        public override Display.IDrawLine CreateModel(Display.BaseLineController singleline)
        {
            Display.Condition cond = singleline.GetCondition();

            Display.DrawLineBase draw = null;

            if (cond.m_nDrawType == XY_DRAWTYPE.GENERAL)
            {
                DrawLine_Scatter scatterDraw = new DrawLine_Scatter();
                IntPtr handle = singleline.m_CalLineArea.m_hWnd;
                // The line area's window handle is mapped back to its WinForms control; if that is
                // not a ScatterControl, m_Control stays null and DrawLine_Scatter highlights no
                // maximum or selected point.
                ScatterControl tabHost = System.Windows.Forms.Control.FromHandle(handle) as ScatterControl;
                if( tabHost!=null )
                {
                    scatterDraw.m_Control = tabHost;
                }

                scatterDraw.m_Cursor = singleline.GetCursor();
                draw = scatterDraw;
            }
            else if (cond.m_nDrawType == XY_DRAWTYPE.INCREASE)
            {
                draw = new DrawLine_ScatterIncrease();
            }
            else if (cond.m_nDrawType == XY_DRAWTYPE.DESCENDING)
            {
                draw = new DrawLine_ScatterDescending();
            }
            else
            {
                return null;
            }

            // Graph attributes, pixel positions and line area are set for whichever drawer was
            // chosen.
            draw.m_Graph = singleline.GetGraphAttribute();
            draw.m_PelsPosition = singleline.GetPelsPosition();
            draw.m_SingleLineArea = singleline.GetLineArea();
            return draw;
        }
    }

    public class DrawLine_Scatter : DrawLineBase
    {
        /// <summary>
        /// Direction mode fills a shape and returns before any point check; otherwise nothing is
        /// drawn when there are no point pixels.
        /// </summary>
        public override void DrawLine(Graphics graph)
        {
            Pen pen = new Pen(m_Graph.GetLineColor(), m_Graph.m_BoldLine);
            SolidBrush brush = new SolidBrush(m_Graph.GetLineColor());

            if (m_PelsPosition.m_bDirection)
            {
                DrawDirection(graph, brush);
                return;
            }
            else if (m_PelsPosition.m_aLinePelsData == null || m_PelsPosition.m_aLinePelsData.Length == 0)
            {
                return;
            }

            DrawDesultoryLine(graph, pen);
            pen.Dispose();
            pen = null;
        }

        public Display.CURSOR m_Cursor;

        public ScatterControl m_Control;

        /// <summary>
        /// Connects points inside each run that ends at a no-data position, then fills a dot for
        /// each point from the last such position on. E.g. with 10 points and no-data positions 3
        /// and 6, segments join 0-1-2 and 3-4-5, i ends at 6, and dots are drawn for points 6 to 9.
        /// With no positions, i stays 0 and every point gets a dot but no segment.
        /// </summary>
        private void DrawDesultoryLine(Graphics g, Pen pen)
        {
            // A positive line style gives the pen a custom dash pattern for the connecting
            // segments.
            if (m_Graph.m_LineStyle > 0)
            {
                LineStyle linestyle = new LineStyle();
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = linestyle.GetLineStyle(m_Graph.m_LineStyle);
            }

            Color colFocus = m_Graph.GetLineColor();
            Color colDraw = Color.FromArgb(colFocus.A, 255 - m_Graph.GetLineColor().R, 255 - m_Graph.GetLineColor().G, 255 - m_Graph.GetLineColor().B);
            Pen penFocus = new Pen(colDraw, m_Graph.m_BoldLine);
            Point[] pPointList = m_PelsPosition.m_aLinePelsData;
            int i = 0;

            if ((m_PelsPosition.m_lstPelsNoDataPos != null) && (m_PelsPosition.m_lstPelsNoDataPos.Count > 0))
            {
                for (int k = 0; k < m_PelsPosition.m_lstPelsNoDataPos.Count; k++)
                {
                    for (int j = i + 1; j < m_PelsPosition.m_lstPelsNoDataPos[k]; j++)
                    {
                        // Indexes past the pixel array are skipped, so a no-data position beyond
                        // its end draws no extra segment.
                        if (j < pPointList.Length)
                        {
                            g.DrawLine(pen, pPointList[j - 1].X, pPointList[j - 1].Y, pPointList[j].X, pPointList[j].Y);
                        }   
                    }
                    i = m_PelsPosition.m_lstPelsNoDataPos[k];
                }
            }

            // Dot radius is three times the bold width; e.g. width 2 gives radius 6 and a 12 by 12
            // ellipse centred on the point.
            int size = m_Graph.m_BoldLine * 3;

            Brush linebrush = new SolidBrush(pen.Color);


            int pos = 0;
            // pos is the control's maximum point data index, and -1 there means no maximum.
            bool bMax = this.IsExistMaxValue(out pos);

            bool bdrawPoint = this.IsDrawReadEllipse();

            // Without a ScatterControl host there is no selection list, so no point is
            // highlighted.
            List<WpfPoint> lstPoint = m_Control != null ? m_Control.lstPoint : null;
            for (; i < pPointList.Length;i++ )
            {
                Brush finalbrush = linebrush;

                // Red is used only when the control asks for it and a maximum exists, and only for
                // the dot whose pixel index equals that data index.
                if (bdrawPoint)
                {
                    if (bMax)
                    {
                        if (pos == i)
                        {
                            finalbrush = new SolidBrush(Color.Red);
                        }
                    }
                }

                // Blue is applied after red, so a point that is both the maximum and selected
                // shows blue; the selection list is scanned once for each point.
                if (lstPoint != null && lstPoint.Count > 0)
                {
                    WpfPoint sp = lstPoint.Where(s => s.DataIndex == i).FirstOrDefault();
                    if (sp != null)
                    {
                        finalbrush = new SolidBrush(Color.Blue);
                    }
                }

                g.FillEllipse(finalbrush, pPointList[i].X - size, pPointList[i].Y - size, size * 2, size * 2);
            }
        }

        /// <summary>
        /// Fills the direction polygon while leaving out vertical bands with no data. Each no-data
        /// Point holds a start X in X and an end X in Y; e.g. (100, 140) removes a band 40 pixels
        /// wide from graph top to graph bottom.
        /// </summary>
        void DrawDirection(Graphics g, SolidBrush brush)
        {
            // Fewer than three vertices cannot enclose an area, so nothing is filled.
            if (m_PelsPosition.m_aLineDirectionPelsData == null || m_PelsPosition.m_aLineDirectionPelsData.Length < 3)
            {
                return;
            }

            int fGraphTop = m_SingleLineArea.GetFGraphTop();
            int fGraphBottom = m_SingleLineArea.GetFGraphBottom();

            Region disabledRegion = null;
            if (m_PelsPosition.m_aNoDataPelsData != null && m_PelsPosition.m_aNoDataPelsData.Length > 0)
            {
                for (int i = 0; i < m_PelsPosition.m_aNoDataPelsData.Length;i++ )
                {
                    Point point = m_PelsPosition.m_aNoDataPelsData[i];
                    Rectangle rect = new Rectangle(point.X, fGraphTop, point.Y - point.X, fGraphBottom - fGraphTop);
                    if (disabledRegion == null)
                    {
                        disabledRegion = new Region(rect);
                    }
                    else
                    {
                        disabledRegion.Union(new Region(rect));
                    }
                }
            }

            // The current clip is saved and put back after filling so the excluded bands do not
            // affect later drawing.
            Region region = g.Clip;
            if (disabledRegion!=null)
            {
                g.ExcludeClip(disabledRegion);
            }

            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLines(m_PelsPosition.m_aLineDirectionPelsData);
            g.FillPath(brush, gp);

            g.Clip = region;
        }

        /// <summary>
        /// False when no ScatterControl is attached; otherwise the control's isDrawRedEllipse flag.
        /// </summary>
        private bool IsDrawReadEllipse()
        {
            bool bdraw = false;
            if (m_Control != null)
            {
                bdraw = m_Control.isDrawRedEllipse;
            }

            return bdraw;
        }

        /// <summary>
        /// Without a control this returns false with pos 0; otherwise true when the maximum point's
        /// DataIndex is not -1.
        /// </summary>
        private bool IsExistMaxValue(out int pos)
        {
            pos = 0;
            bool bOk = false;
            if (this.m_Control != null)
            {
                bOk = (this.m_Control.m_MaxPoint.DataIndex != -1);
                pos = this.m_Control.m_MaxPoint.DataIndex;
            }

            return bOk;
        }
    }

    /// <summary>
    /// Draws the first point, then each point whose X is not below the previous point's X, compared
    /// with the raw predecessor and not the last drawn one; the radius is the bold width. E.g. X
    /// values 10, 20, 15, 30 draw points 0, 1 and 3.
    /// </summary>
    public class DrawLine_ScatterIncrease : DrawLineBase
    {
        public override void DrawLine(Graphics g)
        {
            Pen pen = new Pen(m_Graph.GetLineColor(), m_Graph.m_nLineWidth);
            int size = m_Graph.m_BoldLine;
            Brush brush = new SolidBrush(pen.Color);
            Point[] p = m_PelsPosition.m_aLinePelsData;
            if (p == null)
            {
                return;
            }
            if (p.Length > 0)
            {
                g.FillEllipse(brush, p[0].X - size, p[0].Y - size, size * 2, size * 2);
            }
                
            for (int i = 1; i < p.Length; i++)
            {
                if (p[i - 1].X <= p[i].X)
                {
                    g.FillEllipse(brush, p[i].X - size, p[i].Y - size, size * 2, size * 2);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of the increase drawer: keeps each point whose X is not above the previous one, so
    /// equal X passes both. E.g. X values 30, 20, 25, 10 draw points 0, 1 and 3.
    /// </summary>
    public class DrawLine_ScatterDescending : DrawLineBase
    {
        public override void DrawLine(Graphics g)
        {
            Pen pen = new Pen(m_Graph.GetLineColor(), m_Graph.m_nLineWidth);
            int size = m_Graph.m_BoldLine;
            Brush brush = new SolidBrush(pen.Color);
            Point[] p = m_PelsPosition.m_aLinePelsData;
            if (p == null)
            {
                return;
            }
            if (p.Length > 0)
            {
                g.FillEllipse(brush, p[0].X - size, p[0].Y - size, size * 2, size * 2);
            }
            for (int i = 1; i < p.Length; i++)
            {
                if (p[i - 1].X >= p[i].X)
                {
                    g.FillEllipse(brush, p[i].X - size, p[i].Y - size, size * 2, size * 2);
                }
            }
        }
    }
}
