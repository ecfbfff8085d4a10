/*
 * Builds the X-axis labels and their pixel rectangles for a chart whose values sit centred in
 * equal-width slots, one per data point, across the graph area. GetXValuePels opens a Graphics for
 * the window handle and fills the shared m_PelsPosition value and rectangle lists through
 * GetAllDataRect. It then runs the two overridden checks, which hide the final entry from the
 * base-class checks and then put it back. The Graphics is disposed at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Display
{
    public class CalXValuePels_Octave: CalXValuePels
    {
        public override void GetXValuePels()
        {
            if (m_hWnd.Equals(IntPtr.Zero) == true)
            {
                return;
            }

            // A zero handle was already rejected above, so this only runs for a real window.
            Graphics graph = Graphics.FromHwnd(m_hWnd);
            if (graph == null)
            {
                return;
            }

            // The ref arguments let GetAllDataRect replace the m_PelsPosition lists with the new
            // lists it creates.
            GetAllDataRect(graph, ref m_PelsPosition.m_vecXCoordValue, ref m_PelsPosition.m_vecXCoordPels);

            CheckXShowScaleValue(graph);
            CheckXShowScaleLine(graph);

            graph.Dispose();
        }

        private void GetAllDataRect(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)
        {
            vData.Clear();
            vRect.Clear();

            int nXSize = m_LineCoordData.Length;

            if (nXSize == 0)
            {
                return;
            }

            int nLineMaxWidth = m_LineArea.GetFGraphRight() - m_LineArea.GetFGraphLeft() + 1;
            // Each data point gets an equal share of the inclusive pixel width; for example, left
            // 0 and right 100 give width 101, and four points give an interval of 25.25.
            float fInterval = nLineMaxWidth / (float)nXSize;
            // Labels sit 4 pixels below the graph bottom.
            int nYPos = m_LineArea.GetFGraphBottom() + 4;

            double fCurXData;
            Point ptPos;

            vData = new List<string>(nXSize);
            vRect = new List<Rectangle>(nXSize);

            Rectangle rect = Rectangle.Empty;
            string strData;

            for (int n = 0; n < nXSize; n++)
            {
                fCurXData = m_LineCoordData.GetXData(n);
                strData = m_GetStringValue.GetValue(fCurXData, m_Condition.m_nDigitsX, 0);

                vData.Add(strData);

                ptPos = Point.Empty;
                // Labels are centred in their slots: with an interval of 25.25, n = 0 gives
                // 12.625, which truncates to 12.
                ptPos.X = (int)(m_LineArea.GetFGraphLeft() + fInterval * (0.5 + n));
                ptPos.Y = nYPos;

                base.CalScaleValueRect(graph, strData, ptPos, out rect);
                vRect.Add(rect);
            }
        }

        protected override void CheckXShowScaleValue(Graphics g)
        {
            List<string> vData = m_PelsPosition.m_vecXCoordValue;

            if (vData == null)
            {
                return;
            }

            if (vData.Count == 0)
            {
                return;
            }

            List<Rectangle> vRect = m_PelsPosition.m_vecXCoordPels;

            if (vRect == null)
            {
                return; 
            }

            if (vRect.Count == 0)
            {
                return; 
            }

            // The last label and rectangle are saved so the base check runs without them, then
            // they are appended back unchanged.
            string strLast = vData[vData.Count - 1];
            Rectangle rectLast = vRect[vRect.Count - 1];

            int delete_index;

            //remove last one
            delete_index = vData.Count - 1; 
            vData.RemoveAt(delete_index);

            delete_index = vRect.Count - 1;
            vRect.RemoveAt(delete_index);

            base.CheckXShowScaleValue(g);

            vData.Add(strLast);
            vRect.Add(rectLast);
        }

        protected override void CheckXShowScaleLine(Graphics g)
        {
            List<Point> vPoint = m_PelsPosition.m_aCoordScalePelsX;
            Point ptPos;

            // With two or fewer scale points the base line check is not called at all.
            if (vPoint.Count > 2)
            {
                ptPos = vPoint[vPoint.Count - 1];

                vPoint.RemoveAt(vPoint.Count - 1);
                base.CheckXShowScaleLine(g);

                vPoint.Add(ptPos);
            }
        }

        public CalXValuePels_Octave(): base()
        {
        }
    }
}
