/*
 * Labels the x axis with the numeric values of its scale ticks. GetXValuePels goes straight to
 * CalPels, which clears the shared label lists in m_PelsPosition and gets a Graphics for m_hWnd.
 * GetAllDataRect then formats each chosen tick through m_GetStringValue with m_nDigitsX digits and
 * computes its rectangle. Finally, the lists are passed to CheckXShowScale.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DisplayCommon;

namespace Display
{
    //电极没有x坐标，采用时间和其他变量的公用部分CalXValue_Common
    public class CalXValuePels_VA_Common : CalXValuePels_Common   //x坐标数字转换
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        override public void GetXValuePels()
        {
            CalPels();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CalPels()
        {
            Graphics graph;
            // Clearing comes first, so a missing window or Graphics leaves the axis with no labels
            // instead of stale ones.
            m_PelsPosition.m_vecXCoordValue.Clear();
            m_PelsPosition.m_vecXCoordPels.Clear();

            if (m_hWnd == IntPtr.Zero)
            {
                return;
            }

            graph = Graphics.FromHwnd(m_hWnd);

            if (null == graph)
            {
                return;
            }

            GetAllDataRect(graph, ref m_PelsPosition.m_vecXCoordValue, ref m_PelsPosition.m_vecXCoordPels);

            // Runs only after the label lists are complete, on the same Graphics, which is
            // disposed afterwards.
            CheckXShowScale(graph, ref m_PelsPosition.m_vecXCoordValue,
                ref m_PelsPosition.m_vecXCoordPels);

            graph.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetAllDataRect(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)
        {
            int coordCount;                   //m_aCoordScaleX的数据量
            double coord;
            string str;
            Rectangle rect = new Rectangle();
            vData.Clear();
            vRect.Clear();

            // Fewer than two ticks, or no tick pixel positions, leave both output lists empty.
            if (m_PelsPosition.m_aCoordScaleX.Count < 2)
            {
                return;
            }

            if (null == m_PelsPosition.m_aCoordScalePelsX)
            {
                return;
            }

            if (0 == m_PelsPosition.m_aCoordScalePelsX.Count)
            {
                return;
            }

            coordCount = m_PelsPosition.m_aCoordScaleX.Count;
            coord = 0.0;
            str = "";

            //存储坐标和数值
            if (coordCount == 2)
            {
                // With exactly two ticks, both ends are labelled, since skipping the ends as below
                // would leave the axis with no numbers at all.
                for (int index = 0; index < coordCount; index++)
                {
                    coord = m_PelsPosition.m_aCoordScaleX[index];
                    str = m_GetStringValue.GetValue(coord, m_Condition.m_nDigitsX, 0);
                    vData.Add(str);
                    CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[index],
                        out rect);
                    vRect.Add(rect);
                }

                return;
            }

            for (int index = 0; index < coordCount; index++)
            {
                // With more ticks, the two end ticks are skipped, unless the chart is an XY chart
                // with a cycle-type x axis, in which case every tick including both ends is
                // labelled. Labels and rectangles are appended in step, so entry i of vData
                // belongs with entry i of vRect.
                if (!m_MiddleData.m_nXYChart || m_Condition.m_nXType != AXIS_X_TYPE.AXIS_XTYPE_CYCLE)
                {
                    if (index == 0 || index == coordCount - 1)
                    {
                        continue;
                    }
                }

                coord = m_PelsPosition.m_aCoordScaleX[index];
                str = m_GetStringValue.GetValue(coord, m_Condition.m_nDigitsX, 0);
                vData.Add(str);
                CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[index],
                    out rect);
                vRect.Add(rect);
            }
        }
    }
}
