/*
 * Draws GDI+ cursor overlays on a graph. The overlays are vertical cursor lines, small bracket
 * markers, labelled title tabs at the top edge, arrow, peak and XY glyphs at cursor points, and
 * lines for marked cursors. Most methods read cursor positions from m_Cursor through
 * GetCursorCount and GetCursorPels, the vertical extent from m_SingleLineArea, and colors, widths
 * and line styles from m_Graph. A shared rule draws the second cursor of a pair, or the second
 * pair of four, with the second color. The XY arrow mode replaces the Graphics transform once per
 * cursor and resets it after its loop.
 */
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// Each method takes an already prepared Graphics and draws in the graph's pixel coordinates.
    /// </summary>
    public class CDrawCursor_Part:DrawCursorBase
    {
        /// <summary>
        /// Draws one vertical line per cursor from the top edge to the graph bottom, using only
        /// each cursor's X. For the single, double, four and three types, the top is lowered by the
        /// height of "I" in the cursor number font, so the line starts below the tab that
        /// DrawCursorTitle draws there. For example, a top of 40 with a text height of 14 starts
        /// the line at 54.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawCursorCaulis(Graphics g)
        {
            string sz = null;
            Font lf = null;
            SizeF sizef;
            Pen pen1 = null, pen2 = null;
            int n, x, y0, nCount;
            LineStyle ls1 = null;
            LineStyle ls2 = null;
            CURSOR_TYPE nType;
            float y;

            // The measured height of "I" equals the title tab height used for the single type.
            sz = "I";
            lf = m_Graph.m_lfCursorNum;
            sizef = g.MeasureString(sz, lf);
            pen1 = new Pen(m_Graph.m_clrCursor1, m_Graph.m_BoldCursor1);
            // A line style above zero swaps in a custom dash pattern from LineStyle; zero or less
            // keeps the pen's default solid style.
            if (m_Graph.m_LineStyleCursor1 > 0)
            {
                ls1 = new LineStyle();
                pen1.DashStyle = DashStyle.Custom;
                pen1.DashPattern = ls1.GetLineStyle(m_Graph.m_LineStyleCursor1);
            }
            pen2 = new Pen(m_Graph.m_clrCursor2, m_Graph.m_BoldCursor2);
            if (m_Graph.m_LineStyleCursor2 > 0)
            {
                ls2 = new LineStyle();
                pen2.DashStyle = DashStyle.Custom;
                pen2.DashPattern = ls2.GetLineStyle(m_Graph.m_LineStyleCursor2);
            }
            nType = m_Cursor.GetCursorType();
            if (nType == CURSOR_TYPE.CURSOR_TYPE_SINGLE || nType == CURSOR_TYPE.CURSOR_TYPE_DOUBLE || nType == CURSOR_TYPE.CURSOR_TYPE_FOUR || nType == CURSOR_TYPE.CURSOR_TYPE_THREE)
            {
                y = m_SingleLineArea.GetFGraphTop() + sizef.Height;
            }
            else
                y = m_SingleLineArea.GetFGraphTop();
            y0 = m_SingleLineArea.GetFGraphBottom();
            nCount = m_Cursor.GetCursorCount();
            for (n = 0; n < nCount; n++)
            {
                x = m_Cursor.GetCursorPels(n).X;
                // With two cursors, index 1 uses pen2. With four, indices 2 and 3 use it. Every
                // other count draws all lines with pen1, so three cursors all share the first
                // color.
                if ((nCount == 2 && n == 1) || (nCount == 4 && n > 1))
                    g.DrawLine(pen2, x, y, x, y0);
                else
                    g.DrawLine(pen1, x, y, x, y0);
            }
            pen1 = null;
            pen2 = null;
        }


        /// <summary>
        /// Draws two open rectangles per cursor, each 14 pixels wide and 4 tall, centred on the
        /// cursor's X. One sits just above the graph top and one hangs just below the bottom, both
        /// drawn with 1-pixel solid pens in the cursor group color. With more than two cursors, it
        /// also writes letter labels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawCursorVernier(Graphics g)
        {
            Pen pen1 = null, pen2 = null, pen;
            int h;
            int w;
            Rectangle rtFGraph0;
            int y;
            int x = 0, i = 0, nCount;
            Font _font = null;
            SolidBrush _brush = null;
            int offsetT;
            SizeF s1;
            Point p1;

            pen1 = new Pen(m_Graph.m_clrCursor1, 1);
            pen1.DashStyle = DashStyle.Solid;
            pen2 = new Pen(m_Graph.m_clrCursor2, 1);
            pen2.DashStyle = DashStyle.Solid;
            w = 7;
            h = 4;
            nCount = m_Cursor.GetCursorCount();
            for (i = 0; i < nCount; i++)
            {
                if ((nCount == 2 && i == 1) || (nCount == 4 && i > 1))
                    pen = pen2;
                else
                    pen = pen1;
                p1 = m_Cursor.GetCursorPels(i);
                x = p1.X;
                y = m_SingleLineArea.GetFGraphTop();
                // For example, x = 100 and top = 40 give corners (93,36) and (107,40), so the
                // rectangle's bottom edge lies on the graph top. The four DrawLine calls trace its
                // outline.
                rtFGraph0 = new Rectangle(x - w, y - h, 2 * w, h);
                g.DrawLine(pen, rtFGraph0.Left, rtFGraph0.Top, rtFGraph0.Right, rtFGraph0.Top);
                g.DrawLine(pen, rtFGraph0.Right, rtFGraph0.Top, rtFGraph0.Right, rtFGraph0.Bottom);
                g.DrawLine(pen, rtFGraph0.Right, rtFGraph0.Bottom, rtFGraph0.Left, rtFGraph0.Bottom);
                g.DrawLine(pen, rtFGraph0.Left, rtFGraph0.Bottom, rtFGraph0.Left, rtFGraph0.Top);
                y = m_SingleLineArea.GetFGraphBottom();
                // The lower rectangle starts at the graph bottom and extends 4 pixels downward.
                rtFGraph0 = new Rectangle(x - w, y, 2 * w, h);
                g.DrawLine(pen, rtFGraph0.Left, rtFGraph0.Top, rtFGraph0.Right, rtFGraph0.Top);
                g.DrawLine(pen, rtFGraph0.Right, rtFGraph0.Top, rtFGraph0.Right, rtFGraph0.Bottom);
                g.DrawLine(pen, rtFGraph0.Right, rtFGraph0.Bottom, rtFGraph0.Left, rtFGraph0.Bottom);
                g.DrawLine(pen, rtFGraph0.Left, rtFGraph0.Bottom, rtFGraph0.Left, rtFGraph0.Top);
            }
            pen1 = null;
            pen2 = null;
            // Three cursors get only the "A" label. Four also get L/R labels above each cursor.
            // Every label is shifted 4 pixels left of the cursor X.
            if (nCount > 2)
            {
                _brush = new SolidBrush(Color.FromArgb(0, 0, 0));
                // A fixed 10-point font chosen by family name, independent of the fonts stored in
                // m_Graph.
                _font = new Font("微软雅黑", 10);
                offsetT = 4;
                p1 = m_Cursor.GetActiveCursorPels();
                x = p1.X;
                y = m_SingleLineArea.GetFGraphBottom();
                g.DrawString("A", _font, _brush, x - offsetT, y);
                if (nCount == 4)
                {
                    s1 = g.MeasureString("L", _font);
                    // Subtracting the measured text height places the bottom of the L/R labels on
                    // the graph top.
                    y = (int)(m_SingleLineArea.GetFGraphTop() - s1.Height);
                    x = m_Cursor.GetCursorPels(0).X;
                    g.DrawString("L", _font, _brush, x - offsetT, y);
                    x = m_Cursor.GetCursorPels(1).X;
                    g.DrawString("R", _font, _brush, x - offsetT, y);
                    x = m_Cursor.GetCursorPels(2).X;
                    g.DrawString("L", _font, _brush, x - offsetT, y);
                    x = m_Cursor.GetCursorPels(3).X;
                    g.DrawString("R", _font, _brush, x - offsetT, y);
                }
                _font = null;
                _brush = null;
            }
        }

        /// <summary>
        /// Draws a half-transparent tab at the graph top for each cursor. Depending on the cursor
        /// type, the tab carries a name (I, II or III) and, for the double and four types, a
        /// direction letter (L or R). It finishes with a red bar just above the top edge over the
        /// active cursor. It returns without drawing anything when there are no cursors.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawCursorTitle(Graphics g)
        {
            string szI, szII, szIII, szR, szL, szName, szDir;
            Font lfCursorNum = null, lfCursorDir = null;
            Brush brush, brush1;
            SizeF sizef, sizef1, sizef2, sizeName;
            RectangleF rt = new RectangleF();
            RectangleF rtActive;
            int nCount, y0, i;
            Matrix oldmatrix, matrix;
            Point p1;
            CURSOR_TYPE Cur_nType;

            nCount = m_Cursor.GetCursorCount();
            if (nCount == 0) return;
            brush = new SolidBrush(Color.Black);
            // Alpha 128 makes the fill half transparent. This first-color brush stays in use for
            // the three and peak types.
            brush1 = new SolidBrush(Color.FromArgb(128, m_Graph.m_clrCursor1));
            szI = "I";
            szII = "II";
            szR = "R";
            szL = "L";
            szIII = "III";
            lfCursorNum = m_Graph.m_lfCursorNum;
            lfCursorDir = m_Graph.m_lfCursorDir;
            sizef = g.MeasureString(szI, lfCursorNum);
            sizef1 = g.MeasureString(szII, lfCursorNum);
            sizef2 = g.MeasureString(szR, lfCursorDir);
            // The result is discarded, so this measurement has no effect on the layout.
            g.MeasureString(szL, lfCursorDir);
            // Default tab size is two thirds of the "II" width plus the "R" width, at the height
            // of "II". For example, widths of 18 and 8 give a tab 20 wide. The single and peak
            // types replace it with the size of "I".
            rt.Size = new SizeF(sizef1.Width * 2 / 3f + sizef2.Width, sizef1.Height);
            y0 = m_SingleLineArea.GetFGraphTop();
            Cur_nType = m_Cursor.GetCursorType();
            switch (Cur_nType)
            {
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                    rt.Size = sizef;
                    p1 = m_Cursor.GetCursorPels(0);
                    rt.Location = new PointF(p1.X - rt.Width / 2, y0);
                    g.FillRectangle(brush1, rt);
                    g.DrawString(szI, lfCursorNum, brush, new PointF(p1.X - sizef.Width / 2, y0));
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    for (i = 0; i < nCount; i++)
                    {
                        // Even indices get I/L in the first color; odd indices get II/R in the
                        // second.
                        szName = (i % 2 == 0) ? szI : szII;
                        szDir = (i % 2 == 0) ? szL : szR;
                        if (i % 2 == 0)
                            brush1 = new SolidBrush(Color.FromArgb(128, m_Graph.m_clrCursor1));
                        else
                            brush1 = new SolidBrush(Color.FromArgb(128, m_Graph.m_clrCursor2));
                        p1 = m_Cursor.GetCursorPels(i);
                        rt.Location = new PointF(p1.X - rt.Width / 2, y0);
                        g.FillRectangle(brush1, rt);
                        sizeName = g.MeasureString(szName, lfCursorNum);
                        // Shifting the name left by two thirds of its width leaves room to its
                        // right for the direction letter, which is drawn starting at p1.X.
                        g.DrawString(szName, lfCursorNum, brush, p1.X - sizeName.Width * 2 / 3f, y0);
                        // Moves the direction letter down by the height difference between the two
                        // fonts, aligning its bottom with the name. The new matrix replaces the
                        // current transform for this one DrawString, and the saved transform is
                        // then put back.
                        matrix = new Matrix();
                        matrix.Translate(0, sizef.Height - sizef2.Height);
                        oldmatrix = g.Transform;
                        g.Transform = matrix;
                        g.DrawString(szDir, lfCursorDir, brush, p1.X, y0);
                        g.Transform = oldmatrix;
                    }
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    for (i = 0; i < nCount; i++)
                    {
                        // Integer division pairs the indices: 0 gives I/L, 1 gives I/R, 2 gives
                        // II/L and 3 gives II/R. The first pair uses the first color, the second
                        // pair the second color.
                        szName = (i / 2 == 0) ? szI : szII;
                        szDir = (i % 2 == 0) ? szL : szR;
                        if (i / 2 == 0)
                            brush1 = new SolidBrush(Color.FromArgb(128, m_Graph.m_clrCursor1));
                        else
                            brush1 = new SolidBrush(Color.FromArgb(128, m_Graph.m_clrCursor2));
                        p1 = m_Cursor.GetCursorPels(i);
                        rt.Location = new PointF(p1.X - rt.Width / 2, y0);
                        g.FillRectangle(brush1, rt);
                        sizeName = g.MeasureString(szName, lfCursorNum);
                        g.DrawString(szName, lfCursorNum, brush, p1.X - sizeName.Width * 2 / 3f, y0);
                        matrix = new Matrix();
                        matrix.Translate(0, sizef.Height - sizef2.Height);
                        oldmatrix = g.Transform;
                        g.Transform = matrix;
                        g.DrawString(szDir, lfCursorDir, brush, p1.X, y0);
                        g.Transform = oldmatrix;
                    }
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                    for (i = 0; i < nCount; i++)
                    {
                        // Indices 1 and 2 become II and III; every other index keeps I. All tabs
                        // use the first-color brush and carry no direction letter.
                        szName = szI;
                        if (i == 1) szName = szII;
                        else if (i == 2) szName = szIII;
                        p1 = m_Cursor.GetCursorPels(i);
                        rt.Location = new PointF(p1.X - rt.Width / 2, y0);
                        g.FillRectangle(brush1, rt);
                        sizeName = g.MeasureString(szName, lfCursorNum);
                        g.DrawString(szName, lfCursorNum, brush, p1.X - sizeName.Width * 2 / 3f, y0);
                    }
                    break;
                // Peak and any unlisted type get empty tabs the size of "I".
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                default:
                    for (i = 0; i < nCount; i++)
                    {
                        rt.Size = sizef;
                        p1 = m_Cursor.GetCursorPels(i);
                        rt.Location = new PointF(p1.X - rt.Width / 2, y0);
                        g.FillRectangle(brush1, rt);
                    }
                    break;
            }
            // A 4-pixel red bar whose bottom lies on the graph top, centred on the active cursor.
            // Its width is whatever width the chosen case left in rt.
            rtActive = new RectangleF(m_Cursor.GetActiveCursorPels().X - rt.Width / 2, m_SingleLineArea.GetFGraphTop() - 4, rt.Width, 4);
            g.FillRectangle(Brushes.Red, rtActive);
            brush = null;
            brush1 = null;
        }
        /// <summary>
        /// At each cursor point, draws an 18-pixel horizontal shaft with an arrowhead at both ends.
        /// When MiddleData.m_bCursorArrowClr is set, it uses the cursor group colors under the same
        /// pair rule; otherwise every arrow uses the graph line color. The integer m_nCursorStyle
        /// is cast directly to DashStyle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawCursorArrow(Graphics g)
        {
            Pen pen = null, pen1, pen2, penCur;
            int a, b, c, x, y, nCount, n;
            Point p1;

            pen = new Pen(m_Graph.GetLineColor(), m_Graph.m_nCursorWidth);
            pen.DashStyle = (DashStyle)m_Graph.m_nCursorStyle;
            pen1 = new Pen(m_Graph.m_clrCursor1, m_Graph.m_nCursorWidth);
            pen1.DashStyle = (DashStyle)m_Graph.m_nCursorStyle;
            pen2 = new Pen(m_Graph.m_clrCursor2, m_Graph.m_nCursorWidth);
            pen2.DashStyle = (DashStyle)m_Graph.m_nCursorStyle;

            a = 9;
            b = 5;
            c = 4;
            nCount = m_Cursor.GetCursorCount();
            for (n = 0; n < nCount; n++)
            {
                p1 = m_Cursor.GetCursorPels(n);
                x = p1.X;
                y = p1.Y;
                if (MiddleData.m_bCursorArrowClr)
                {
                    if ((nCount == 2 && n == 1) || (nCount == 4 && n > 1))
                        penCur = pen2;
                    else
                        penCur = pen1;
                }
                else
                    penCur = pen;
                // Each head runs from 5 pixels in from the end and 4 pixels above, to the tip at x
                // ± 9, then to a point 5 pixels in and 5 pixels below.
                g.DrawLine(penCur, x - a, y, x + a, y);
                g.DrawLine(penCur, x - b, y - c, x - a, y);
                g.DrawLine(penCur, x - a, y, x - b, y + b);
                g.DrawLine(penCur, x + b, y - c, x + a, y);
                g.DrawLine(penCur, x + a, y, x + b, y + b);
            }
            pen1 = null;
            pen2 = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawCursorPolar(Graphics g)
        {

        }
        /// <summary>
        /// When m_MiddleData.m_bCursorArrow is set, draws a filled, rotated arrow at every cursor.
        /// Otherwise it draws an 18-pixel cross inside a diamond whose corners are 9 pixels from
        /// the point on each axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawCursorXY(Graphics g)
        {
            Pen pen = null;
            SolidBrush brush;
            Point p1;
            int i, x, y, a;
            float m_Angle;

            pen = new Pen(m_Graph.GetLineColor(), m_Graph.m_nCursorWidth);
            brush = new SolidBrush(m_Graph.GetLineColor());
            pen.DashStyle = (DashStyle)m_Graph.m_nCursorStyle;
            a = 9;
            int n = m_Cursor.GetCursorCount();

            if (m_MiddleData.m_bCursorArrow)
            {
                // The active cursor's arrow value sets the rotation in degrees for every cursor,
                // not just the active one.
                m_Angle = (float)m_Cursor.GetActiveArrowValue();
                for (i = 0; i < n; i++)
                {
                    p1 = m_Cursor.GetCursorPels(i);
                    x = p1.X;
                    y = p1.Y;
                    ApplyTransform(g, brush, m_Angle, x, y);
                }
                // ApplyTransform leaves the last cursor's matrix on g. Resetting to identity keeps
                // later drawing on this Graphics unrotated.
                g.ResetTransform();
            }
            else
            {
                for (i = 0; i < n; i++)
                {
                    p1 = m_Cursor.GetCursorPels(i);
                    x = p1.X;
                    y = p1.Y;
                    g.DrawLine(pen, x - a, y, x + a, y);
                    g.DrawLine(pen, x, y - a, x, y + a);
                    g.DrawLine(pen, x - a, y, x, y - a);
                    g.DrawLine(pen, x, y - a, x + a, y);
                    g.DrawLine(pen, x + a, y, x, y + a);
                    g.DrawLine(pen, x, y + a, x - a, y);
                }
            }
            pen = null;
        }
        /// <summary>
        /// Translates the origin to (x,y) and then appends a rotation about that same point, so
        /// DrawArrow's origin-relative polygon lands on the cursor. For example, at 90 degrees the
        /// tip (0,-16) maps to (x+16, y). The matrix replaces g.Transform entirely rather than
        /// combining with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyTransform(Graphics g, Brush brush, float m_Angle, float x, float y)
        {
            Matrix matrix = new Matrix();
            matrix.Translate(x, y);
            matrix.RotateAt(m_Angle, new PointF(x, y), MatrixOrder.Append);
            g.Transform = matrix;
            DrawArrow(g, brush);
        }
        /// <summary>
        /// A filled kite with its tip at (0,-16), a notch at the origin and wings at (±9,5). Under
        /// the ApplyTransform matrix, an angle of zero points it straight up from the cursor point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawArrow(Graphics g, Brush brush)
        {
            Point[] points = new Point[4];
            points[0] = new Point(-9, 5);
            points[1] = new Point(0, 0);
            points[2] = new Point(9, 5);
            points[3] = new Point(0, -16);
            g.FillPolygon(brush, points);
        }
        /// <summary>
        /// At each cursor point, draws an 18-pixel horizontal line crossed by an X. The X arms run
        /// from 4 pixels up-left (or down-left) of the point to 5 pixels down-right (or up-right),
        /// so the cross sits slightly right of the point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawCursorPeak(Graphics g)
        {
            Pen pen = null;
            int n, x = 0, y = 0, a, b, cx, nCount;
            Point p1;

            pen = new Pen(m_Graph.GetLineColor(), m_Graph.m_nCursorWidth);
            pen.DashStyle = (DashStyle)m_Graph.m_nCursorStyle;
            cx = 9;
            a = 5;
            b = 4;
            nCount = m_Cursor.GetCursorCount();
            for (n = 0; n < nCount; n++)
            {
                p1 = m_Cursor.GetCursorPels(n);
                x = p1.X;
                y = p1.Y;
                g.DrawLine(pen, x - cx, y, x + cx, y);
                g.DrawLine(pen, x - b, y - b, x + a, y + a);
                g.DrawLine(pen, x - b, y + b, x + a, y - a);
            }
            pen = null;
        }

        /// <summary>
        /// Draws full-height vertical lines for marked cursors, using the first cursor color, width
        /// and line style. Unlike DrawCursorCaulis, the line starts at the graph top with no label
        /// offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawMarkedCursor(Graphics g)
        {
            int k;
            int x0 = 0, y0 = 0;
            float y1 = 0;
            Pen pen = null;
            LineStyle ls1;
            Point p1;

            if (m_Graph.m_LineStyleCursor1 > 0)
            {
                pen = new Pen(m_Graph.m_clrCursor1, m_Graph.m_BoldCursor1);
                ls1 = new LineStyle();
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = ls1.GetLineStyle(m_Graph.m_LineStyleCursor1);
            }
            else pen = new Pen(m_Graph.m_clrCursor1, m_Graph.m_BoldCursor1);
            y1 = m_SingleLineArea.GetFGraphTop();
            y0 = m_SingleLineArea.GetFGraphBottom();
            // The marked-cursor count is read again on every iteration.
            for (k = 0; k < m_Cursor.GetMarkedCursorCount(); k++)
            {
                p1 = m_Cursor.GetMarkedCursorPels(k);
                x0 = p1.X;
                // An X of -1 means the marked cursor is skipped and no line is drawn.
                if (x0 == -1) continue;
                g.DrawLine(pen, x0, y1, x0, y0);
            }
            pen = null;
        }
    }
}
