/*
 * Draws a red vertical line at each stored event pixel position, spanning from the graph's top to
 * its bottom in the single-line area.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Display
{
    /// <summary>
    /// 事件标记类
    /// </summary>
    public class DrawEventMark_Impl : DrawEventMark_Base
    {
        public Chat m_Chat;

        #region 画事件标记
        public override void DrawMark(Graphics g, bool isFromControlBitmap)
        {
            // Nothing is drawn without a position set or with an empty event list.
            if (m_PelsPosition == null)
            {
                return;
            }
            if (m_PelsPosition.m_lstEventPos.Count < 1)
            {
                return;
            }

            Pen myPen = new Pen(Color.Red, 1);
            //空出的高度
            int iHeNot = 0;
            // The 25-pixel downward shift applies only when a title is drawn and the target is not
            // the control bitmap.
            if (m_Chat.m_IsDrawTitle && !isFromControlBitmap)
            {
                iHeNot = 25;
            }

            int iY1 = m_SingleLineArea.GetFGraphTop() + iHeNot;
            int iY2 = m_SingleLineArea.GetFGraphBottom() + iHeNot;

            int iPosCount = m_PelsPosition.m_lstEventPos.Count;
            for (int iLoop = 0; iLoop < iPosCount; iLoop++)
            {
                // Each event's pixel value is used directly as the X coordinate.
                int iPelsX = m_PelsPosition.m_lstEventPos[iLoop].m_pels;
                g.DrawLine(myPen, iPelsX, iY1, iPelsX, iY2);
            }
        }
        #endregion
    }
}
