/*
 * Draws the X-axis tick labels and hit-tests their first and last label rectangles. Labels and
 * their rectangles come from two parallel lists in m_PelsPosition, matched by position. A hit on
 * the first or last rectangle returns the owning line area's index, not a tick index, and -1 means
 * no hit. Both hit tests also return -1 when a reference is missing, the axis is hidden or there
 * are no rectangles.
 */
namespace Display
{
    using System.Drawing;

    /// <summary>
    /// 绘制X轴坐标数值
    /// </summary>
    public class DrawCoordValueX : DrawCoordValueBase
    {
        /// <summary>
        /// 绘制坐标数值
        /// </summary>
        public override void DrawCoordValue(Graphics graph)
        {
            // The label list is walked and indexes the rectangle list by the same position, so the
            // rectangle list must hold at least as many entries as there are labels.
            if (!m_PelsPosition.m_bShowXCoord)
            {
                return;
            }

            if (m_PelsPosition.m_vecXCoordValue.Count == 0)
            {
                return;
            }

            // 坐标值画刷
            SolidBrush brushCoordX = new SolidBrush(m_Graph.m_clrCoordX);

            string strValue = "";

            // 指定当前刻度绘制
            for (int i = 0; i < m_PelsPosition.m_vecXCoordValue.Count; i++)
            {
                Rectangle rectNext = m_PelsPosition.m_vecXCoordPels[i];
                // Each label is drawn unrotated with its top-left corner at the top-left corner of
                // its rectangle.
                int nLeft = rectNext.Left;

                Rectangle rectFormer = m_PelsPosition.m_vecXCoordPels[i];
                int nTop = rectFormer.Top;

                strValue = m_PelsPosition.m_vecXCoordValue[i];
                graph.DrawString(strValue, m_Graph.m_lfCoordX, brushCoordX, nLeft, nTop);
            }

            brushCoordX = null;
        }

        /// <summary>
        /// 获取最大刻度索引
        /// </summary>
        public override int GetMaxCoordIndex(Point point)
        {
            int nIndex = -1;
            if ((m_Graph == null) || (m_PelsPosition == null) || (m_SingleLineArea == null))
            {
                return nIndex;
            }

            if (!m_PelsPosition.m_bShowXCoord)
            {
                return nIndex;
            }

            if (m_PelsPosition.m_vecXCoordPels.Count == 0)
            {
                return nIndex;
            }

            // The last rectangle is tested only when there are two or more, so a single tick
            // counts as the minimum but never as the maximum. With 5 rectangles, index 4 is
            // tested.
            int i = m_PelsPosition.m_vecXCoordPels.Count;
            if (i >= 2)
            {
                Rectangle rect = m_PelsPosition.m_vecXCoordPels[i - 1];
                if (rect.Contains(point))
                {
                    // A hit yields the line area's own index, which lets the caller tell which
                    // line the pointer is over.
                    nIndex = m_SingleLineArea.GetLineIndex();
                }
            }

            return nIndex;
        }

        /// <summary>
        /// 获取最小刻度索引
        /// </summary>
        public override int GetMinCoordIndex(Point point)
        {
            int nIndex = -1;
            if ((m_Graph == null) || (m_PelsPosition == null) || (m_SingleLineArea == null))
            {
                return nIndex;
            }

            if (!m_PelsPosition.m_bShowXCoord)
            {
                return nIndex;
            }

            if (m_PelsPosition.m_vecXCoordPels.Count == 0)
            {
                return nIndex;
            }

            // The first rectangle is tested whenever the list is non-empty, including when it
            // holds only one entry.
            Rectangle rect = m_PelsPosition.m_vecXCoordPels[0];
            if (rect.Contains(point))
            {
                nIndex = m_SingleLineArea.GetLineIndex();
            }

            return nIndex;
        }
    }
}
