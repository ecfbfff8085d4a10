/*
 * Draws each visible note mark as a circled crosshair at its pixel point, a leader line to its
 * note box, the filled and outlined box, and the note text. A mark is skipped when its data
 * position lies outside the screen range in m_position, or when its pixel point lies outside the
 * background graph bounds. Smoothing is set to high quality for the drawing and then restored.
 */
using System.Drawing;

using Algorithm;

namespace Display
{
    /// <summary>
    /// 描绘标注项
    /// </summary>
    public class DrawNoteMark_General : DrawNoteMarkBase
    {
        /// <summary>
        /// 描绘标注项
        /// </summary>
        /// <param name="g">GDI+绘图类</param>
        public override void DrawMark(Graphics g)
        {
            // The caller's mode is saved here so it can be put back at the end.
            System.Drawing.Drawing2D.SmoothingMode oldMode = g.SmoothingMode;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // 定义钢笔、画刷
            Pen p_axisPen = new Pen(m_Graph.m_clrAxis);
            // Alpha 128 makes the box background half transparent.
            Brush m_noteBKBrush = new SolidBrush(Color.FromArgb(128, m_Graph.m_clrNoteBack));
            // This is the RGB inverse of the note colour with its alpha kept. For example, ARGB
            // (255, 200, 30, 0) becomes (255, 55, 225, 255).
            Color noteOppColor = Color.FromArgb(m_Graph.m_clrNote.A, 255 - m_Graph.m_clrNote.R,
                255 - m_Graph.m_clrNote.G, 255 - m_Graph.m_clrNote.B);
            Brush noteOppBrush = new SolidBrush(noteOppColor);
            Brush m_noteBrush = new SolidBrush(m_Graph.m_clrNote);
            Brush m_pBrush = null;

            RectangleF currentStrSize = new RectangleF();
            // All bound checks use strict comparisons, so a mark lying exactly on an edge is still
            // drawn.
            foreach (NoteMark nMark in m_lstNoteMark)
            {
                //画标注框的条件
                //标注位置不在视图内，则不画
                if (nMark.m_NotePos < m_position.ScreenStartPos ||
                    nMark.m_NotePos > m_position.ScreenEndPos)
                {
                    continue;
                }
                //标注位置不在视图内，则不画
                if (nMark.m_ipPelsValue.X < m_SingleLineArea.GetBGraphLeft())
                {
                    continue;
                }
                //标注位置不在视图内，则不画
                if (nMark.m_ipPelsValue.X > m_SingleLineArea.GetBGraphRight())
                {
                    continue;
                }
                //标注位置不在视图内，则不画
                if (nMark.m_ipPelsValue.Y < m_SingleLineArea.GetBGraphTop())
                {
                    continue;
                }
                //标注位置不在视图内，则不画
                if (nMark.m_ipPelsValue.Y > m_SingleLineArea.GetBGraphBottom())
                {
                    continue;
                }

                currentStrSize = nMark.m_NoteArea;
                m_pBrush = m_noteBKBrush;
                // An active mark fills its box with the inverted colour instead of the translucent
                // background.
                if (nMark.m_bActive)
                {
                    m_pBrush = noteOppBrush;
                }

                //画圆
                g.DrawEllipse(p_axisPen, nMark.m_ipPelsValue.X - 4, nMark.m_ipPelsValue.Y - 4, 8, 8);
                //画交叉
                g.DrawLine(p_axisPen, new Point(nMark.m_ipPelsValue.X, nMark.m_ipPelsValue.Y - 6),
                    new Point(nMark.m_ipPelsValue.X, nMark.m_ipPelsValue.Y + 6));
                // The cross arms reach 6 pixels each way, beyond the circle's radius of 4. For
                // example, at (100, 50) this arm spans X 94 to 106.
                g.DrawLine(p_axisPen, new Point(nMark.m_ipPelsValue.X - 6, nMark.m_ipPelsValue.Y),
                    new Point(nMark.m_ipPelsValue.X + 6, nMark.m_ipPelsValue.Y));
                //画线
                g.DrawLine(p_axisPen, nMark.m_ipPelsValue.X, nMark.m_ipPelsValue.Y,
                    currentStrSize.X, currentStrSize.Y);
                //画标注框
                g.FillRectangle(m_pBrush, currentStrSize);
                // The box is filled before its outline is drawn. The leader line ends at the box's
                // top-left corner, which is also where the text starts.
                g.DrawRectangle(p_axisPen, currentStrSize.X, currentStrSize.Y, currentStrSize.Width, currentStrSize.Height);
                //写字
                g.DrawString(nMark.m_NoteText, m_Graph.m_lfNote, m_noteBrush, nMark.m_NoteArea.X, nMark.m_NoteArea.Y);
            }

            p_axisPen = null;
            m_noteBKBrush = null;
            noteOppBrush = null;
            m_noteBrush = null;

            g.SmoothingMode = oldMode;
        }

    }
}
