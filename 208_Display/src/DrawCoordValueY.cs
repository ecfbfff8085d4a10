/*
 * Draws the Y-axis tick labels rotated a quarter turn so they read upward, and hit-tests their
 * first and last label rectangles. Labels and rectangles sit in parallel lists in m_PelsPosition.
 * Each label gets its own rotation about its rectangle's bottom-left corner, and the graphics
 * transform is restored afterwards. The hit tests return the owning line area's index on a hit and
 * -1 otherwise. A subclass draws only the lowest and highest labels, in the line colour.
 */
namespace Display
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    
    /// <summary>
    /// 绘制Y轴坐标数值
    /// </summary>
    public class DrawCoordValueY : DrawCoordValueBase
    {
        /// <summary>
        /// 绘制坐标数值
        /// </summary>
        public override void DrawCoordValue(Graphics graph)
        {
            if (!m_PelsPosition.m_bShowYCoord)
            {
                return;
            }

            if (m_PelsPosition.m_vecYCoordValue.Count == 0)
            {
                return;
            }

            // The current transform is kept because each label replaces it with a fresh rotation
            // rather than composing with it.
            Matrix old = graph.Transform;

            // 坐标值画刷
            SolidBrush brushCoordY = new SolidBrush(m_Graph.m_clrCoordY);

            string strValue = "";

            // 指定当前刻度绘制
            for (int i = 0; i < m_PelsPosition.m_vecYCoordValue.Count; i++)
            {
                // As on the X axis, the rectangle list is indexed by the label position, so it
                // must be at least as long as the label list.
                Rectangle rectNext = m_PelsPosition.m_vecYCoordPels[i];

                int nLeft = rectNext.Left;
                // A negative left edge is clamped so the pivot stays on the drawing surface. For
                // example, a Left of -3 becomes 0.
                if (nLeft < 0)
                {
                    nLeft = 0;
                }

                // The pivot is the rectangle's bottom edge, so after a -90 degree rotation about
                // it the text starts there and runs upward inside the rectangle's height.
                int nTop = rectNext.Top + rectNext.Height;

                Matrix mtm = new Matrix();
                mtm.RotateAt(-90, new PointF(nLeft, nTop));
                // Assigning replaces any earlier transform, which is why each label builds a fresh
                // matrix and the saved one is restored after the loop.
                graph.Transform = mtm;

                strValue = m_PelsPosition.m_vecYCoordValue[i];
                graph.DrawString(strValue, m_Graph.m_lfCoordY, brushCoordY, nLeft, nTop);
            }

            graph.Transform = old;
        }

        /// <summary>
        /// 获取最大刻度索引
        /// </summary>
        public override int GetMaxCoordIndex(Point point)
        {
            int nIndex = -1;
            if ((m_PelsPosition == null) || (m_Graph == null) || (m_SingleLineArea == null))
            {
                return nIndex;
            }

            if (m_PelsPosition.m_bShowYCoord)
            {
                if (m_PelsPosition.m_vecYCoordPels.Count != 0)
                {
                    // The last rectangle is tested only when there are at least two, so with one
                    // tick only GetMinCoordIndex can report a hit.
                    int i = m_PelsPosition.m_vecYCoordPels.Count;
                    if (i >= 2)
                    {
                        Rectangle rect = m_PelsPosition.m_vecYCoordPels[i - 1];
                        if (rect.Contains(point))
                        {
                            nIndex = m_SingleLineArea.GetLineIndex();
                        }
                    }
                }
            }
            else
            {
                // A hidden Y axis never reports a hit, even if rectangles remain in the list.
                return nIndex;
            }

            return nIndex;
        }

        /// <summary>
        /// 获取最小刻度索引
        /// </summary>
        public override int GetMinCoordIndex(Point point)
        {
            int nIndex = -1;
            if ((m_PelsPosition == null) || (m_Graph == null) || (m_SingleLineArea == null))
            {
                return nIndex;
            }

            if (!m_PelsPosition.m_bShowYCoord)
            {
                return nIndex;
            }

            // The first rectangle is tested whenever any exist, so a single tick still counts as
            // the minimum.
            if (m_PelsPosition.m_vecYCoordPels.Count != 0)
            {
                Rectangle rect = m_PelsPosition.m_vecYCoordPels[0];
                if (rect.Contains(point))
                {
                    nIndex = m_SingleLineArea.GetLineIndex();
                }
            }

            return nIndex;
        }
    }

    /// <summary>
    /// 绘制Y轴坐标数值,按YScale划分
    /// </summary>
    public class DrawCoordValueY_YScale :DrawCoordValueY
    {
        /// <summary>
        /// 绘制坐标数值
        /// </summary>
        public override void DrawCoordValue(Graphics graph)
        {
            if (!m_PelsPosition.m_bShowYCoord)
            {
                return;
            }

            // Fewer than two labels draws nothing, because the first and last labels are both
            // drawn and would otherwise be the same one. With 5 labels, only entries 0 and 4
            // appear.
            if (m_PelsPosition.m_vecYCoordValue.Count < 2)
            {
                return;
            }

            Matrix old = graph.Transform;
            Matrix mtm = new Matrix();

            // 坐标值画刷
            SolidBrush brushCoordY = new SolidBrush(m_Graph.GetLineColor());

            string str = "";
            // Unlike the base class, the left edge is not clamped at zero here.
            Rectangle rectFormer = m_PelsPosition.m_vecYCoordPels[0];
            int nLeft = rectFormer.Left;
            int nTop = m_PelsPosition.m_vecYCoordPels[0].Top + m_PelsPosition.m_vecYCoordPels[0].Height;
            str = m_PelsPosition.m_vecYCoordValue[0];
            mtm.RotateAt(-90, new PointF(nLeft, nTop));
            graph.Transform = mtm;
            graph.DrawString(str, m_Graph.m_lfCoordY, brushCoordY, nLeft, nTop);

            // The last label is located through the label count, so the rectangle list must have
            // at least that many entries.
            int nCnt = m_PelsPosition.m_vecYCoordValue.Count;
            Rectangle rectNext = m_PelsPosition.m_vecYCoordPels[nCnt-1];
            nLeft = rectNext.Left;
            nTop = m_PelsPosition.m_vecYCoordPels[nCnt - 1].Top + m_PelsPosition.m_vecYCoordPels[nCnt - 1].Height;
            str = m_PelsPosition.m_vecYCoordValue[nCnt-1];
            // A second matrix supplies the rotation about the last label's own pivot, since the
            // first matrix is rotated about the first label.
            Matrix mtmNew = new Matrix();
            mtmNew.RotateAt(-90, new PointF(nLeft, nTop));
            graph.Transform = mtmNew;
            graph.DrawString(str, m_Graph.m_lfCoordY, brushCoordY, nLeft, nTop);
            // Restoring the saved transform keeps later drawing on this graphics object unrotated.
            graph.Transform = old;

            mtmNew = null;
            brushCoordY = null;
        }
    }
}
