/*
 * Two area calculators differ only in which rectangle they store as the line area's single
 * rectangle before both call CalSquareArea. The self variant derives it from the middle data and
 * the current line index, while the other takes the whole client rectangle.
 */
namespace Display
{
    using System.Drawing;
    
    /// <summary>
    /// 自相关处理
    /// </summary>
    public class CalLineArea_SquareSelf : CalLineArea
    {
        /// <summary>
        /// 计算区域
        /// </summary>
        public override void CalArea()
        {
            // Without middle data the method returns early, leaving the previous single rectangle
            // and skipping CalSquareArea.
            if (m_MiddleData == null)
            {
                return;
            }

            int indexLine = m_LineArea.GetLineIndex();
            Rectangle rect = CalSingleLineAllArea(m_MiddleData.m_nTotalLine, m_MiddleData.m_nVertical, indexLine);
            m_LineArea.m_SingleRect = rect;

            CalSquareArea();
        }
    }

    /// <summary>
    /// 下采样类
    /// </summary>
    public class CalLineArea_Square : CalLineArea
    {
        /// <summary>
        /// 计算区域 -- 和下采用
        /// </summary>
        public override void CalArea()
        {
            // No middle data is needed here, so no null check precedes this.
            m_LineArea.m_SingleRect = m_LineArea.m_rtClientRect;
            
            CalSquareArea();
        }
    }
}
