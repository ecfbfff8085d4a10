/*
 * Builds the X-axis tick labels and the screen rectangle of each one. The entry point gets a
 * Graphics from m_hWnd and fills m_PelsPosition.m_vecXCoordValue and m_vecXCoordPels in place with
 * formatted values and their rectangles. It then passes both lists to the base class's
 * CheckXShowScale and disposes the Graphics. Labels are the axis minimum m_Scale.m_dbSingleMinX,
 * the interior values of m_aCoordScaleX and the maximum m_dbSingleMaxX. Each is placed at the
 * pixel of the same index in m_aCoordScalePelsX, with the end labels pulled inside
 * m_LineArea.m_SingleRect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Display
{
    /// <summary>
    /// 计算横坐标请求数据占屏幕区域宽度比
    /// 1.先计算最左的参数值区长度
    /// 2.然后计算横坐标数据区长度
    /// </summary>
    public class CalXValuePels_Common : CalXValuePels
    {
        //计算横坐标请求数据占屏幕区域宽度比

        public override void GetXValuePels()
        {
            CalPels();
        }


        //计算横坐标显示区域的占比
        protected  void CalPels()
        {
            //清空数据
            m_PelsPosition.m_vecXCoordValue.Clear();
            m_PelsPosition.m_vecXCoordPels.Clear();

            // The lists are cleared before this check, so a zero handle or a missing Graphics
            // leaves both empty.
            if (m_hWnd == IntPtr.Zero)
            {
                return;
            }

            //定义图形
            Graphics graph = Graphics.FromHwnd( m_hWnd );

            if (graph == null)
            {
                return;
            }

            // The field lists are passed by ref, so CheckXShowScale receives exactly the
            // rectangles built here.
            GetAllDataRect_SameAssign(graph, ref m_PelsPosition.m_vecXCoordValue, ref m_PelsPosition.m_vecXCoordPels);

            //获取横坐标中显示的那些比例
            base.CheckXShowScale(graph, ref m_PelsPosition.m_vecXCoordValue, ref m_PelsPosition.m_vecXCoordPels);

            graph.Dispose();
        }

        //计算请求数据占屏幕区域宽度比
        protected  void GetAllDataRect(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)
        {
            int nCount;
            string str;
            double dbValue;
            Rectangle rectValue = new Rectangle();

            //清空数据
            vData.Clear();
            vRect.Clear();

            // At least two scale values are needed, because the first and last slots hold the axis
            // minimum and maximum; an early return leaves both lists empty.
            if (m_PelsPosition.m_aCoordScaleX.Count < 2)
            {
                return;
            }

            //确定横坐标点的个数
            if (m_PelsPosition.m_aCoordScalePelsX == null)
            {
                return;
            }

            if (m_PelsPosition.m_aCoordScalePelsX.Count == 0)
            {
                return;
            }

            // m_aCoordScalePelsX must have at least as many entries as m_aCoordScaleX, because the
            // same index is used in both.
            nCount = m_PelsPosition.m_aCoordScaleX.Count;

            //先确定最左侧数据的显示区间
            dbValue = m_Scale.m_dbSingleMinX;
            str = m_GetStringValue.GetValue(dbValue, m_Condition.m_nDigitsX, 0);

            vData.Add(str);

            base.CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[0], out rectValue);

            // Only the left edge is clamped: a rectangle starting at 45 in an area starting at 50
            // moves to X = 50 and keeps its width.
            if (rectValue.Left < m_LineArea.m_SingleRect.Left)
            {
                rectValue.X = m_LineArea.m_SingleRect.Left;
            }

            vRect.Add(rectValue);

            //确定其他数据显示区间
            for (int index = 0; index < nCount; ++index)
            {
                // Index 0 and the last index are skipped because those labels come from m_Scale's
                // minimum and maximum; with two scale values this loop adds nothing.
                if (index == nCount - 1 || index == 0)
                {
                    continue;
                }

                dbValue = m_PelsPosition.m_aCoordScaleX[index];
                str = m_GetStringValue.GetValue(dbValue, m_Condition.m_nDigitsX, 0);

                vData.Add(str);

                base.CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[index], out rectValue);

                vRect.Add(rectValue);
            }

            //确定最右侧数据的显示区间
            dbValue = m_Scale.m_dbSingleMaxX;
            str = m_GetStringValue.GetValue(dbValue, m_Condition.m_nDigitsX, 0);

            vData.Add(str); 

            //获取点位值区域显示矩形块坐标
            base.CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[nCount - 1], out rectValue);

            //对横坐标点的显示区域进行调整，超出的部分进行修正
            if (rectValue.Right > m_LineArea.m_SingleRect.Right)
            {
                // The rectangle is shifted rather than shrunk: with area right 600 and width 40, a
                // rectangle ending at 620 gets X = 560.
                rectValue.X = m_LineArea.m_SingleRect.Right - rectValue.Width;
            }

            vRect.Add(rectValue);
        }

        //计算请求数据占屏幕区域宽度比，首尾数据限定在显示区域内
        protected void GetAllDataRect_SameAssign(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)
        {
            int nCount;
            string str;
            double dbValue;
            Rectangle rectValue = new Rectangle();

            //清空数据
            vData.Clear();
            vRect.Clear();

            // Steps match GetAllDataRect, and both lists end with one entry per scale value in
            // matching order.
            if (m_PelsPosition.m_aCoordScaleX.Count < 2)
            {
                return;
            }

            //确定横坐标点的个数
            if (m_PelsPosition.m_aCoordScalePelsX == null)
            {
                return;
            }

            if (m_PelsPosition.m_aCoordScalePelsX.Count == 0)
            {
                return;
            }

            nCount = m_PelsPosition.m_aCoordScaleX.Count;

            //求数据显示最左侧坐标
            dbValue = m_Scale.m_dbSingleMinX;
            str = m_GetStringValue.GetValue(dbValue, m_Condition.m_nDigitsX, 0);

            vData.Add(str);

            CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[0], out rectValue);

            // Only the first label is clamped on the left and only the last on the right; interior
            // rectangles stay as CalScaleValueRect returns them.
            if (rectValue.Left < m_LineArea.m_SingleRect.Left)
            {
                rectValue.X = m_LineArea.m_SingleRect.Left;
            }

            vRect.Add(rectValue);

            //确定其他数据显示区间
            for (int index = 0; index < nCount; ++index)
            {
                if (index == nCount - 1 || index == 0)
                {
                    continue;
                }

                dbValue = m_PelsPosition.m_aCoordScaleX[index];
                str = m_GetStringValue.GetValue(dbValue, m_Condition.m_nDigitsX, 0);

                vData.Add(str);

                CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[index], out rectValue);

                vRect.Add(rectValue);
            }

            //求数据显示最右侧点位坐标
            dbValue = m_Scale.m_dbSingleMaxX;
            str = m_GetStringValue.GetValue(dbValue, m_Condition.m_nDigitsX, 0);

            vData.Add(str);

            // The last label sits at the pixel of index nCount - 1, although its text comes from
            // m_dbSingleMaxX rather than from m_aCoordScaleX.
            CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsX[nCount - 1], out rectValue);

            //对横坐标点的显示区域进行调整，超出的部分进行修正
            if (rectValue.Right > m_LineArea.m_SingleRect.Right)
            {
                rectValue.X = m_LineArea.m_SingleRect.Right - rectValue.Width;
            }

            vRect.Add(rectValue);
        }

    };
}
