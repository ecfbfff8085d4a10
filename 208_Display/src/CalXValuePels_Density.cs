/*
 * Builds the X-axis scale labels and their text rectangles for a density plot. GetXValuePels needs
 * m_Condition, non-empty line data and a window handle, and it measures text with a Graphics taken
 * from that handle. It fills m_PelsPosition's label and rectangle lists, then lets the base checks
 * decide which values and scale lines are shown.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Display
{
    public class CalXValuePels_Density : CalXValuePels
    {
        public override void GetXValuePels()
        {
            Graphics graph = null;

            if (m_Condition == null)
                return;

            if (m_LineCoordData.Length == 0)
                return;

            if (m_hWnd == IntPtr.Zero)
                return;

            graph = Graphics.FromHwnd(m_hWnd);
            if (graph == null)
                return;


            GetAllDataRect(graph, ref m_PelsPosition.m_vecXCoordValue, ref m_PelsPosition.m_vecXCoordPels);

            this.CheckXShowScaleValue(graph);

            CheckXShowScaleLine(graph);

            graph.Dispose();
        }
        protected void GetAllDataRect(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)
        {
            vData.Clear();
            vRect.Clear();
            int nCount = m_LineCoordData.m_aXLineCoordData.Length;
            float fGraphWidth = m_LineArea.GetGraphWidth();
            // Labels are spaced evenly: a 400-pixel graph with Length 8 gives fDelta 50, so label
            // 3 is anchored at the graph's left plus 150, and 4 pixels below its bottom.
            float fDelta = fGraphWidth / m_LineCoordData.Length;
            int nTop = m_LineArea.GetFGraphBottom() + 4;
            // The fresh lists are returned through ref and replace the caller's fields.
            vData = new List<string>();
            vRect = new List<Rectangle>();

            string strData = string.Empty;
            for (int i = 0; i < nCount; i++)
            {
                strData = m_GetStringValue.GetValue(m_LineCoordData.GetXData(i), m_Condition.m_nDigitsX, 0);
                vData.Add(strData);
                Point point = Point.Empty;
                point.X = (int)(m_LineArea.GetFGraphLeft() + fDelta * i);
                point.Y = nTop;

                Rectangle rect = new Rectangle();
                base.CalScaleValueRect(graph, strData, point, out rect);
                vRect.Add(rect);

            }
        }

     
    }
}
