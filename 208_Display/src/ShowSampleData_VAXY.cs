/*
 * Draws one sample line into a window from its handle. It builds a line pen from
 * m_GraphAttribute's color, width and optional dash style, then has DrawLineBase choose the point
 * pen and brush and the marker settings from m_LineArea. It draws the points and releases the
 * drawing objects.
 */
#region using

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;



#endregion

namespace Display
{
    /// <summary>
    /// 二维十进绘制机组合线绘制示例数据
    /// </summary>
    public class ShowSampleData_VAXY : ShowSampleData
    {
        #region 字段和属性

        /// <summary>
        /// 数据条件
        /// </summary>
        public Condition m_Condition;

        #endregion

        #region 构造函数和初始化

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowSampleData_VAXY()
        {
        }

        #endregion

        #region 显示示例数据

        /// <summary>
        /// 显示数据
        /// </summary>
        /// <param name="hWnd">窗体句柄</param>
        /// <param name="aLinePels">线数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShowData(IntPtr hWnd, Point[] aLinePels)
        {
            Graphics g = Graphics.FromHwnd(hWnd);			// 图形对象

            if (g == null) return;

            // A null point array ends the call, but the Graphics made from the handle is disposed
            // first.
            if (aLinePels == null)
            {
                g.Dispose();
                return;
            }

            Pen penLine = null;			// 线画笔
            
            if (g != null)
            {
                // 初始化线画笔
                penLine = new Pen(m_GraphAttribute.GetLineColor(),
                    m_GraphAttribute.m_nLineWidth);

                // 是否有停顿
                if (m_GraphAttribute.m_LineStyle > 0)
                {
                    // A style above zero takes its dash pattern from LineStyle for that style
                    // number; zero or less keeps the pen solid.
                    LineStyle cLineStyle = new LineStyle();

                    penLine.DashStyle = DashStyle.Custom;

                    penLine.DashPattern
                        = cLineStyle.GetLineStyle(m_GraphAttribute.m_LineStyle);
                }
            }

            // This flag goes to both DrawLineBase helpers, so the pen and brush choice and the
            // marker choice follow the same case: length 1 gives true, length 5 gives false.
            bool bConLine = aLinePels.Length == 1;	// 两点连成一条线
            
            Brush brushPoint = null;	// 点画刷
            Pen penPoint = null;	// 点画笔
            // 设置画刷和画笔
            DrawLineBase.GetPenBrush(bConLine, penLine,
                m_GraphAttribute, m_LineArea,
                out brushPoint, out penPoint);

            // 让符合条件的点绘制锯齿
            bool bIsDrawSharp = false;
            // Starts as the enum's zero value until the out call sets it.
            SHARP_TYPR eSharpType = default(SHARP_TYPR);
            DrawLineBase.GetIsDrawSharpAndSharpType(bConLine, m_LineArea,
                out bIsDrawSharp, out eSharpType);

            if (g != null)
            {
                // The points are drawn with the pen and brush from GetPenBrush, and line and
                // marker settings come from m_LineArea.
                DrawLineBase.DrawLineAndSharp(aLinePels, g,
                    penPoint, brushPoint,
                    m_LineArea.m_IsDrawLine,
                    bIsDrawSharp, eSharpType, m_LineArea.m_SharpRenderType,
                    m_LineArea.m_SharpSize);

                // 释放画刷和画笔
                DrawLineBase.DisposePenBrush(penPoint, brushPoint);


                // The Graphics is disposed only after drawing and after the point pen and brush
                // are released.
                g.Dispose();
            }
        }

        #endregion
    }
}
