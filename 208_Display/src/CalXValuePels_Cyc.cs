/*
 * Builds the x-axis labels for a cycle-count axis. When the cycle grid is shown, each scale tick
 * that falls on the last step of a cycle is labelled with that cycle's number; otherwise the work
 * is handed to CalPels. GetXValuePels clears the shared label lists in m_PelsPosition, gets a
 * Graphics for m_hWnd, fills the lists through GetAllDataRect_Cyc and then passes them to
 * CheckXShowScale. GetCycIndex maps a raw x value back to a cycle number using the same spacing
 * rule.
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
    /********************周期数****************************/
    public class CalXValuePels_Cyc : CalXValuePels_Common   //x坐标数字转换
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        override public void GetXValuePels()
        {
            Graphics graph;

            // Without the cycle grid, the axis is labelled like a plain value axis through
            // CalPels.
            if (false == m_MiddleData.m_bShowCycGrid)
            {
                CalPels();
                return;
            }

            // The lists are emptied before the window check, so a missing window leaves the axis
            // with no labels rather than stale ones.
            m_PelsPosition.m_vecXCoordValue.Clear();
            m_PelsPosition.m_vecXCoordPels.Clear();

            if (m_hWnd == IntPtr.Zero)
            {
                return;
            }

            // The Graphics object is only passed on to the label-rectangle calls and is disposed
            // once both passes are done.
            graph = Graphics.FromHwnd(m_hWnd);

            if (null == graph)
            {
                return;
            }

            GetAllDataRect_Cyc(graph, ref m_PelsPosition.m_vecXCoordValue,
                ref m_PelsPosition.m_vecXCoordPels);

            CheckXShowScale(graph, ref m_PelsPosition.m_vecXCoordValue,
                ref m_PelsPosition.m_vecXCoordPels);

            graph.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetAllDataRect_Cyc(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)  //在外部算出每点数字在id处应显示的坐标
        {
            int coordCount;                   //m_aCoordScaleX的数据量
            double coord;
            double delta;
            double cycCoord;
            string str;
            Rectangle rect = new Rectangle();

            int index;
            int nCoordMax;
            int nScaleModulus;         //坐标倍数
            int indexreverse;
            string strreverse;

            vData.Clear();
            vRect.Clear();

            // At least two ticks and a non-empty pixel list are required; otherwise both output
            // lists stay empty.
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

            //起点
            coord = m_Scale.m_dbSingleMinX;
            // One delta of x is one step, and a cycle spans nScaleModulus steps (twice m_nOrderUp)
            // and is labelled at its last step. For example, m_nOrderUp 2 gives a modulus of 4; a
            // start of 7 * delta rounds to 7, 7 % 4 == 3, so the label is 7 / 4 + 1 = 2.
            delta = m_LineCoordData.m_dbDelta;
            cycCoord = coord / delta;
            nCoordMax = (int)Math.Round(cycCoord, 0);    //四舍五入
            nScaleModulus = m_Condition.m_CycleMachine.m_nOrderUp * 2;      //坐标倍数
            index = nCoordMax / nScaleModulus;
            index++;

            // The start tick gets a label when the axis begins at zero (label "0") or sits on a
            // cycle's last step. Its rectangle is moved right so it does not begin left of the
            // plot area.
            if (coord == 0 || nCoordMax % nScaleModulus == nScaleModulus - 1)
            {
                if (coord == 0)
                {
                    index = 0;
                }

                str = index.ToString();
                vData.Add(str);
                CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[0], out rect);

                if (rect.Left < m_LineArea.m_SingleRect.Left)
                {
                    rect.X = m_LineArea.m_SingleRect.Left;
                }

                vRect.Add(rect);
            }

            //中间点
            for (indexreverse = 0; indexreverse < coordCount; indexreverse++)
            {
                // The first and last ticks are handled outside the loop with clamping, so the loop
                // labels only interior ticks that land on a cycle's last step.
                if (indexreverse == 0 || indexreverse == coordCount - 1)
                {
                    continue;
                }

                coord = m_PelsPosition.m_aCoordScaleX[indexreverse];
                cycCoord = coord / delta;
                nCoordMax = (int)Math.Round(cycCoord, 0);    //四舍五入

                if (nCoordMax % nScaleModulus != nScaleModulus - 1)
                {
                    continue;
                }

                index = nCoordMax / nScaleModulus;
                index++;
                str = index.ToString();
                vData.Add(str);
                CalScaleValueRect(graph, str,
                    m_PelsPosition.m_aCoordScalePelsX[indexreverse],
                    out rect);
                vRect.Add(rect);
            }

            //终点
            coord = m_Scale.m_dbSingleMaxX;
            cycCoord = coord / delta;
            nCoordMax = (int)Math.Round(cycCoord, 0);    //四舍五入

            // The end tick uses the axis maximum. If it is labelled, its rectangle is shifted left
            // so it ends inside the plot area.
            if (nCoordMax % nScaleModulus != nScaleModulus - 1)
            {
                return;
            }

            index = nCoordMax / nScaleModulus;
            index++;
            strreverse = index.ToString();
            vData.Add(strreverse);
            CalScaleValueRect(graph, strreverse,
                m_PelsPosition.m_aCoordScalePelsX[coordCount - 1], out rect);

            if (rect.Right > m_LineArea.m_SingleRect.Right)
            {
                rect.X = m_LineArea.m_SingleRect.Right - rect.Width;
            }

            vRect.Add(rect);
        }

        //周期数：没有经过换算的坐标值算出编号，做对应
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool GetCycIndex(double time, out int index)
        {
            // Searches cycle numbers 0 through m_nCyclesNormal for one whose position, (2 *
            // m_nOrderUp * cycIndex - 1) * delta, equals time within 0.00001. For example,
            // m_nOrderUp 2 and delta 0.5 place cycle 2 at 3.5, the same position
            // GetAllDataRect_Cyc labels "2". Cycle 0 maps to -delta.
            double cyccoord;
            int coordCount;
            double delta;
            index = 0;                      //周期数坐标为0
            coordCount = m_Condition.m_CycleMachine.m_nCyclesNormal;
            int indexnumber = m_Condition.m_CycleMachine.m_nOrderUp * 2;
            delta = m_LineCoordData.m_dbDelta;

            for (int cycIndex = 0; cycIndex <= coordCount; cycIndex++)
            {
                cyccoord = indexnumber * cycIndex * delta - delta;

                if (Math.Abs(time - cyccoord) < 0.00001)
                {
                    index = cycIndex;
                    return true;
                }
            }

            // With no match, index stays 0 and false is returned, so callers must check the result
            // rather than the index.
            return false;
        }
    }
}
