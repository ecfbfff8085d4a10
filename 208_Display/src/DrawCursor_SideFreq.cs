/*
 * Draws sideband cursors. After the null and zero-count checks it calls DrawCursorCaulis, then
 * DrawCursorSide. At the X of each point in m_CalCursorPels.m_aSidePels, DrawCursorSide draws a
 * half-transparent label box, a letter with a small index, and a vertical line. The first half of
 * the m_nSideCount points are marked L and the rest R, with indexes counting outward from the
 * centre.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Display{
    
    /// <summary>
    /// 边带频率光标
    /// </summary>
    public class DrawCursor_SideFreq : CDrawCursor_Part
    {
        #region 成员变量
        /// <summary>
        /// 边频光标点位消息
        /// </summary>
        public CalSideFreqCursorPels m_CalCursorPels;
        #endregion

		#region 方法
		#region 光标绘图函数
        public override void DrawCursor(Graphics g)
        {
            if (g == null) return;
            if ((m_SingleLineArea == null) || (m_Graph == null)) return;
            int shuliang = m_Cursor.GetCursorCount();
            if (shuliang == 0)
                return;
            DrawCursorCaulis(g);
            DrawCursorSide(g);
        }

        /// <summary>
        /// 画各边频光标的标签与竖线
        /// </summary>
        protected void DrawCursorSide(Graphics g)
        {
            // Only the array is checked, and m_nSideCount drives the loop, so the count must not
            // exceed the array length.
            if (m_CalCursorPels.m_aSidePels == null)
                return;
            Pen pen = new Pen(Color.FromArgb(128, m_Graph.m_clrCursor1), m_Graph.m_nCursorWidth);
            int top = m_SingleLineArea.GetFGraphTop();
            int bottom = m_SingleLineArea.GetFGraphBottom();
            Brush textBrush = new SolidBrush(Color.Black);
            string rightText = "R";
            string leftText = "L";
            Font noteFont = m_Graph.m_lfNote;
            Font indexFont = m_Graph.m_lfCursorDir;
            SizeF noteSize = g.MeasureString(rightText, noteFont);
            SizeF indexSize = g.MeasureString(rightText, indexFont);
            RectangleF rect = new RectangleF();
            // Both sizes are measured on "R", even for L labels. The box is four fifths of the
            // letter width plus one index width, and one note-font line tall.
            rect.Size = new SizeF(noteSize.Width * 4f / 5f + indexSize.Width, noteSize.Height);
            // With a count of 5, half is 2, so the middle point is marked R.
            int half = m_CalCursorPels.m_nSideCount / 2;
            for (int i = 0; i < m_CalCursorPels.m_nSideCount; i++)
            {
                Brush backBrush = new SolidBrush(Color.FromArgb(128, m_Graph.m_clrCursor1));
                float x = m_CalCursorPels.m_aSidePels[i].X;
                rect.Location = new PointF(x - rect.Width / 2f, top);
                g.FillRectangle(backBrush, rect);

                string text = (i >= half) ? rightText : leftText;
                // The letter is shifted left by two thirds of its width, which leaves room right
                // of x for the index.
                g.DrawString(text, noteFont, textBrush, x - g.MeasureString(text, noteFont).Width * 2f / 3f, top);

                Matrix matrix = new Matrix();
                // Shifting down by the difference in font heights puts the smaller index level
                // with the bottom of the letter. Assigning Transform replaces any earlier
                // transform, and that transform is restored after the index is drawn.
                matrix.Translate(0f, noteSize.Height - indexSize.Height);
                Matrix oldTransform = g.Transform;
                g.Transform = matrix;
                // With a count of 4 (half 2), the points read L2, L1, R1, R2.
                if (i >= half)
                    text = (i - half + 1).ToString();
                else
                    text = Math.Abs(i - half).ToString();
                g.DrawString(text, indexFont, textBrush, x, top);
                g.Transform = oldTransform;

                // The line starts just below the label box and runs to the bottom of the graph.
                g.DrawLine(pen, x, top + rect.Height, x, bottom);
            }
        }
        #endregion
		#endregion
    }
}
