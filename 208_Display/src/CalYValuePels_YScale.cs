/*
 * Builds the Y-axis scale labels and their pixel rectangles from the scale pixel points, drawing
 * the text rotated so that its measured width runs vertically. GetYValuePels clears the shared
 * m_PelsPosition lists first, so they stay empty if there is no window handle. It then fills them
 * through GetAllDataRect and passes them to CheckYShowScale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Display
{
    public class CalYValuePels_YScale : CalYValuePels
    {
        public override void GetYValuePels()
        {
            m_PelsPosition.m_vecYCoordValue.Clear();
            m_PelsPosition.m_vecYCoordPels.Clear();

            if (m_hWnd.Equals(IntPtr.Zero) == true)
            {
                return;
            }

            Graphics graph = Graphics.FromHwnd(m_hWnd);

            if (graph == null)
            {
                return;
            }

            GetAllDataRect(graph, ref m_PelsPosition.m_vecYCoordValue, ref m_PelsPosition.m_vecYCoordPels);

            CheckYShowScale(graph, ref m_PelsPosition.m_vecYCoordValue, ref m_PelsPosition.m_vecYCoordPels);

            graph.Dispose();
        }

        protected void GetAllDataRect(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)
        {
            vData.Clear();
            vRect.Clear();

            int vYSize = m_PelsPosition.m_aCoordScalePelsY.Count;

            // At least two scale points are needed, one for the minimum label and one for the
            // maximum.
            if (vYSize < 2)
            {
                return;
            }

            Rectangle rect = new Rectangle();

            string strData = null;
            double dbY;

            for (int n = 0; n < vYSize; n++)
            {
                if (n == 0)
                {
                    dbY = m_Scale.m_dbSingleMinY;
                    strData = m_GetStringValue.GetValue(dbY, m_Condition.m_nDigitsY, 0);
                    vData.Add(strData);

                    CalScaleValueRect(graph, strData, m_PelsPosition.m_aCoordScalePelsY[n], m_LineArea.GetLineIndex(), out rect);
                    // The minimum label's rectangle moves toward smaller Y by half its height, and
                    // the maximum's moves toward larger Y. Middle labels stay centred on their
                    // scale point.
                    rect.Y -= rect.Height / 2;
                    vRect.Add(rect);
                }
                else if (n < vYSize - 1)
                {
                    // Middle labels take their values from the scale values, while the two ends
                    // take the single min and max.
                    dbY = m_PelsPosition.m_aCoordScaleY[n];
                    strData = m_GetStringValue.GetValue(dbY, m_Condition.m_nDigitsY, 0);
                    vData.Add(strData);

                    CalScaleValueRect(graph, strData, m_PelsPosition.m_aCoordScalePelsY[n], m_LineArea.GetLineIndex(), out rect);
                    vRect.Add(rect);
                }
                else
                {
                    dbY = m_Scale.m_dbSingleMaxY;
                    strData = m_GetStringValue.GetValue(dbY, m_Condition.m_nDigitsY, 0);
                    vData.Add(strData);

                    CalScaleValueRect(graph, strData, m_PelsPosition.m_aCoordScalePelsY[n], m_LineArea.GetLineIndex(), out rect);
                    rect.Y += rect.Height / 2;
                    vRect.Add(rect);
                }
            }
        }

        protected void CalScaleValueRect(Graphics graph, string strData, Point ipPos, int nLineIndex, out Rectangle rect)
        {
            rect = new Rectangle();

            // Each line index steps the axis further left by one maximum label width.
            int nOffset = m_PelsPosition.m_nYCoordValueUnitMaxWidth * nLineIndex;

            SizeF size = graph.MeasureString(strData, m_Graph.m_lfCoordY);

            // Width and height come from the measured height and width, swapped for vertical text.
            // For example, point (100, 200), offset 30 and a 40 by 12 measure give X 58, Y 180,
            // width 12 and height 40.
            rect.X = (int)Math.Ceiling((double)(ipPos.X - nOffset - size.Height));
            rect.Y = (int)Math.Ceiling((double)(ipPos.Y - size.Width / 2f));
            rect.Width = (int)size.Height;
            rect.Height = (int)Math.Ceiling((double)size.Width);
        }

        public CalYValuePels_YScale() : base()
        {
        }
    }
}
