/*
 * Draws one line area's cursor-value box and its axis unit labels onto a GDI+ Graphics surface.
 * The setters store the collaborators in fields: graph attributes, pixel positions, line area,
 * condition and middle data. The draw methods read these fields and return early when a required
 * one is null. SetRectTrackerDisMove and DrawCursorValue share m_PelsPosition.m_ipCursorDisValue
 * as an offset from the line area's top-left corner. One writes that offset from an absolute point
 * and the other turns it back into the box position. DrawUnit draws the X unit, rotated or
 * horizontal, and the Y unit rotated -90°, restoring the Graphics transform after each.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using ObdeVio;

using System.Xml.Linq;


using ViewControl;

namespace Display
{
    public partial class DrawInformation : IDrawInformation
    {
        /// <summary>
        /// m_bDrawcursorValue gates DrawCursorValue and m_bDrawYUnit gates the Y unit in DrawUnit;
        /// the constructor starts every flag as true.
        /// </summary>
        public bool m_bDrawcursorValue;
        public bool m_bDrawMaxMin;
        public bool m_bDrawXUnit;
        public bool m_bDrawYUnit;
        public bool m_bDrawState;
        public bool m_bDrawPeak;
        public bool m_bDrawFz;
        public bool m_bDrawValley;
        /// <summary>
        /// DrawUnit reads the Y-axis name, detail, unit and run name from the entry whose index
        /// equals the line area's GetLineIndex().
        /// </summary>
        public List<OriginDataCondition> m_lstOrigin;
        public List<GraphAttribute> m_lstGraphAttri;
        public List<Information> m_lstInformation;
        protected List<System.Drawing.Rectangle> m_lstLegend;
        public bool m_bSetOnce;

        protected GraphAttribute m_Graph;
        protected PelsPosition m_PelsPosition;
        protected SingleLineArea m_SingleLineArea;
        protected Condition m_Condition;
        protected MiddleData m_MiddleData;
        public Information m_Information;

        public DrawInformation()
        {
            m_bSetOnce = false;
            m_lstInformation = new List<Information>();
            m_lstOrigin = new List<OriginDataCondition>();
            m_lstGraphAttri = new List<GraphAttribute>();
            m_lstLegend = new List<System.Drawing.Rectangle>();
            m_bDrawcursorValue = true;
            m_bDrawMaxMin = true;
            m_bDrawXUnit = true;
            m_bDrawYUnit = true;
            m_bDrawState = true;
            m_bDrawPeak = true;
            m_bDrawFz = true;
            m_bDrawValley = true;
        }

        /// <summary>
        /// The setters only store their argument; the draw methods read these fields on every call,
        /// so the collaborators must be set before drawing.
        /// </summary>
        public void SetGraphAttribute(GraphAttribute Graph)
        {
            m_Graph = Graph;
        }

        public void SetCondition(Condition condition)
        {
            m_Condition = condition;
        }

        public void SetPelsPosition(PelsPosition Pels)
        {
            m_PelsPosition = Pels;
        }

        public void SetLineArea(SingleLineArea SingleLineArea)
        {
            m_SingleLineArea = SingleLineArea;
        }

        public void SetMiddleData(MiddleData middleData)
        {
            m_MiddleData = middleData;
        }

        public override void DrawCursorValue(System.Drawing.Graphics graph)
        {
            if (graph == null)
                return;

            int vectorCount = 0;
            int xMove, yMove, xLengh, yLength, xLeft, height = 0, i;
            string strTemp;

            // These early returns leave m_rtCursor as it was, unlike the hidden case below, which
            // clears it.
            if (m_Graph == null)
                return;
            else if ((m_SingleLineArea == null) || (m_PelsPosition == null))
                return;
            else if (m_PelsPosition.m_bDirection)
                return;

            vectorCount = MaxCursorInfoCount(m_PelsPosition.m_vecCursorValue);

            // When the box is hidden or has no rows, m_rtCursor becomes an empty rectangle, so no
            // stale box area stays recorded.
            if (!m_PelsPosition.m_bShowGraph || vectorCount == 0 || !m_bDrawcursorValue || !m_PelsPosition.m_bShowCursorValue)
            {
                m_rtCursor = new System.Drawing.Rectangle(0, 0, 0, 0);
                return;
            }

            // The stored offset is relative to the line area. An offset of (10,20) with the area
            // at (100,50) gives a box at (110,70), sized m_nTextWidth by m_nTextHeight.
            xMove = m_PelsPosition.m_ipCursorDisValue.X + m_SingleLineArea.m_SingleRect.Left;
            yMove = m_PelsPosition.m_ipCursorDisValue.Y + m_SingleLineArea.m_SingleRect.Top;
            xLengh = xMove + m_PelsPosition.m_nTextWidth;
            yLength = yMove + m_PelsPosition.m_nTextHeight;
            m_rtCursor = new System.Drawing.Rectangle(xMove, yMove, xLengh - xMove, yLength - yMove);

            // If the box lies wholly outside the line area, the offset is rewritten so the box
            // starts at m_FltPoint. The new offset stays in m_PelsPosition, so later draws and
            // drags start from there.
            if (!m_SingleLineArea.m_SingleRect.IntersectsWith(m_rtCursor))
            {
                m_PelsPosition.m_ipCursorDisValue.X = m_SingleLineArea.m_FltPoint.X - m_SingleLineArea.m_SingleRect.Left;
                m_PelsPosition.m_ipCursorDisValue.Y = m_SingleLineArea.m_FltPoint.Y - m_SingleLineArea.m_SingleRect.Top;
                xMove = m_PelsPosition.m_ipCursorDisValue.X + m_SingleLineArea.m_SingleRect.Left;
                yMove = m_PelsPosition.m_ipCursorDisValue.Y + m_SingleLineArea.m_SingleRect.Top;
                xLengh = xMove + m_PelsPosition.m_nTextWidth;
                yLength = yMove + m_PelsPosition.m_nTextHeight;
                m_rtCursor = new System.Drawing.Rectangle(xMove, yMove, xLengh - xMove, yLength - yMove);
            }

            System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(m_Graph.m_clrInfoBack);
            // The title band's height is measured from the first string in the title font;
            // vectorCount > 0 here, so index 0 exists. The rest of the box gets the info
            // background.
            System.Drawing.Rectangle rtTitle = new System.Drawing.Rectangle(m_rtCursor.Left, m_rtCursor.Top, m_rtCursor.Width,
                graph.MeasureString(m_PelsPosition.m_vecCursorValue[0], m_Graph.m_lfInfoTitle).ToSize().Height);
            graph.FillRectangle(new System.Drawing.SolidBrush(m_Graph.m_clrInfoTitleBack), rtTitle);
            System.Drawing.Rectangle rtValue = new System.Drawing.Rectangle(m_rtCursor.Left, m_rtCursor.Top + rtTitle.Height, m_rtCursor.Width, m_rtCursor.Height - rtTitle.Height);
            graph.FillRectangle(backBrush, rtValue);

            // Rows start 3 px inside the box's left edge and stack downward from its top.
            xLeft = m_rtCursor.Left + 3;
            height = m_rtCursor.Top;

            List<System.Drawing.SolidBrush> lstSolidBrush = new List<System.Drawing.SolidBrush>();
            // One brush is made per configured color, and the loop indexes them by row, so
            // m_lstClrCursorValue needs at least vectorCount entries.
            foreach (System.Drawing.Color tempColor in m_Graph.m_lstClrCursorValue)
            {
                lstSolidBrush.Add(new System.Drawing.SolidBrush(tempColor));
            }

            System.Drawing.Color tagColor;
            for (i = 0; i < vectorCount; i++)
            {
                strTemp = m_PelsPosition.m_vecCursorValue[i];
                tagColor = lstSolidBrush[i].Color;
                // Only row 0 can use the title font, and only when its color matches the title
                // color by ARGB value. Every row advances height by its own measured height.
                if (tagColor.ToArgb() == m_Graph.m_clrInfoTitle.ToArgb() && i == 0)
                {
                    DrawInfoToRect(graph, strTemp, m_Graph.m_lfInfoTitle, lstSolidBrush[i], xLeft, height);
                    height += graph.MeasureString(strTemp, m_Graph.m_lfInfoTitle).ToSize().Height;
                }
                else
                {
                    DrawInfoToRect(graph, strTemp, m_Graph.m_lfCursor, lstSolidBrush[i], xLeft, height);
                    height += graph.MeasureString(strTemp, m_Graph.m_lfCursor).ToSize().Height;
                }
            }
        }

        public override void DrawUnit(System.Drawing.Graphics graph)
        {
            if (graph == null)
                return;
            else if (m_Graph == null)
                return;
            try
            {
                string strTemp = "";
                string strDetail = "";
                string strRunName = "";
                int xMove, yMove, i, ab, ad;
                bool bShowXUnit;

                // The X unit is shown only when m_bShowXUnit is on, m_bLineDetach or m_bActiveLine
                // holds, m_bCustomElec is off, and the static MiddleData.m_bVATest is false.
                if (!m_PelsPosition.m_bShowXUnit)
                    bShowXUnit = false;
                else if (!m_MiddleData.m_bLineDetach && !m_Condition.m_bActiveLine)
                    bShowXUnit = false;
                else if (m_MiddleData.m_bCustomElec)
                    bShowXUnit = false;
                else
                    bShowXUnit = !MiddleData.m_bVATest;

                System.Drawing.Drawing2D.Matrix matrixOrg;
                System.Drawing.Drawing2D.Matrix matrixBak;

                if (bShowXUnit)
                {
                    strTemp = string.Format("{0:s}", m_PelsPosition.m_strXInfo);
                    xMove = m_PelsPosition.m_rtXUnit.Left;
                    yMove = m_PelsPosition.m_rtXUnit.Bottom;

                    // The current transform is saved and the text is rotated about the X unit
                    // rectangle's bottom-left corner. It turns -90° unless m_bXUnitUnderside is
                    // set, where a 0° rotation keeps it horizontal. The saved transform is
                    // restored after drawing.
                    matrixBak = new System.Drawing.Drawing2D.Matrix();
                    matrixBak = graph.Transform;
                    matrixOrg = new System.Drawing.Drawing2D.Matrix();
                    if (!m_MiddleData.m_bXUnitUnderside)
                    {
                        matrixOrg.RotateAt(-90, new PointF(xMove, yMove), System.Drawing.Drawing2D.MatrixOrder.Append);
                    }
                    else
                    {
                        matrixOrg.RotateAt(0, new PointF(xMove, yMove), System.Drawing.Drawing2D.MatrixOrder.Append);
                    }
                    graph.Transform = matrixOrg;

                    DrawInfoToRect(graph, strTemp, m_Graph.m_lfCoordX, new System.Drawing.SolidBrush(m_Graph.m_clrCoordX), xMove, yMove);

                    graph.Transform = matrixBak;
                }

                // This return skips only the Y unit; the X unit has already been drawn.
                if (m_bDrawYUnit == false)
                    return;

                strTemp = m_PelsPosition.m_strYInfo;
                xMove = m_PelsPosition.m_rtYUnit.Left;
                yMove = m_PelsPosition.m_rtYUnit.Bottom;

                // Only the entry matching the line area's index is used, then the loop breaks. If
                // no entry matches, the label stays m_strYInfo.
                for (i = 0; i < m_lstOrigin.Count; i++)
                {
                    if (i != m_SingleLineArea.GetLineIndex())
                        continue;

                    // A non-empty detail replaces m_strYInfo. With m_bShowMeaName the label
                    // becomes "Name(Detail) [Unit]"; otherwise it is "Detail [Unit]".
                    if (m_MiddleData.m_bShowDetail && !string.IsNullOrEmpty(m_lstOrigin[i].m_YAxisDataCondition.m_strDetail))
                    {
                        if (m_MiddleData.m_bShowMeaName)
                            strDetail = "(" + m_lstOrigin[i].m_YAxisDataCondition.m_strDetail + ")";
                        else
                            strDetail = m_lstOrigin[i].m_YAxisDataCondition.m_strDetail;

                        // The rotated text's start point moves down by half the detail's combined
                        // width in the two fonts. Widths of 40 and 36 add 38 to yMove.
                        ab = graph.MeasureString(strDetail, m_Graph.m_lfUnitY).ToSize().Width
                            + graph.MeasureString(strDetail, m_Graph.m_lfCoordY).ToSize().Width;
                        yMove += ab / 2;

                        if (m_MiddleData.m_bShowMeaName)
                        {
                            string[] strAryUnit = new string[5];
                            strAryUnit[0] = m_lstOrigin[i].m_YAxisDataCondition.m_strName;
                            strAryUnit[1] = strDetail;
                            strAryUnit[2] = " [";
                            strAryUnit[3] = m_lstOrigin[i].m_YAxisDataCondition.m_strUnit;
                            strAryUnit[4] = "]";
                            strTemp = string.Concat(strAryUnit);
                        }
                        else
                        {
                            strTemp = strDetail + " [" + m_lstOrigin[i].m_YAxisDataCondition.m_strUnit + "]";
                        }
                    }

                    // A non-empty run name is appended as " [RunName]" and moves the start point
                    // down in the same way.
                    if (m_MiddleData.m_bShowRunName && !string.IsNullOrEmpty(m_lstOrigin[i].m_YAxisDataCondition.m_strRunName))
                    {
                        strRunName = " [" + m_lstOrigin[i].m_YAxisDataCondition.m_strRunName + "]";
                        ad = graph.MeasureString(strRunName, m_Graph.m_lfUnitY).ToSize().Width
                            + graph.MeasureString(strRunName, m_Graph.m_lfCoordY).ToSize().Width;
                        yMove += ad / 2;
                        strTemp = strTemp + strRunName;
                    }
                    break;
                }

                matrixBak = new System.Drawing.Drawing2D.Matrix();
                matrixBak = graph.Transform;
                matrixOrg = new System.Drawing.Drawing2D.Matrix();
                // The Y label is always rotated -90° about its start point and drawn in the color
                // from GetLineColor.
                matrixOrg.RotateAt(-90, new PointF(xMove, yMove));
                graph.Transform = matrixOrg;

                graph.DrawString(strTemp, m_Graph.m_lfUnitY, new System.Drawing.SolidBrush(m_Graph.GetLineColor()), xMove, yMove);

                graph.Transform = matrixBak;
            }
            catch (Exception e)
            {
                // Any exception, including one from an unset collaborator, is shown in a message
                // box and written to the error log instead of propagating.
                MessageBox.Show(e.Message);
                ObdeVio.Utility.WriteLog(e.StackTrace + "\r\n" + e.Message, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// This turns an absolute point into the offset DrawCursorValue reads back. Point (130,90)
        /// with the area at (100,50) stores (30,40). It does nothing when either collaborator is
        /// unset.
        /// </summary>
        public override void SetRectTrackerDisMove(System.Drawing.Point ipDisValue)
        {
            int xMove = 0, yMove = 0;

            if (m_PelsPosition != null)
            {
                if (m_SingleLineArea != null)
                {
                    xMove = m_SingleLineArea.m_SingleRect.Left;
                    yMove = m_SingleLineArea.m_SingleRect.Top;
                    m_PelsPosition.m_ipCursorDisValue.X = ipDisValue.X - xMove;
                    m_PelsPosition.m_ipCursorDisValue.Y = ipDisValue.Y - yMove;
                }
            }
        }

        /// <summary>
        /// 指针信息的行数.
        /// </summary>
        internal static int MaxCursorInfoCount(System.Collections.Generic.List<string> vecCursorValue)
        {
            // A null list counts as zero rows, which hides the cursor box.
            return vecCursorValue == null ? 0 : vecCursorValue.Count;
        }

        /// <summary>
        /// 在(x, y)处绘制一行信息文字.
        /// </summary>
        internal static void DrawInfoToRect(System.Drawing.Graphics graph, string strText, System.Drawing.Font font, System.Drawing.Brush brush, int x, int y)
        {
            // (x, y) is the top-left corner of the text's layout.
            graph.DrawString(strText, font, brush, x, y);
        }
    }
}
