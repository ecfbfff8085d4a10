
/*
 * Lays out and paints a grid of signals with GDI+. Each signal takes two stacked rows: its name in
 * white text, and below it a status bar filled green, yellow or red. The caller sets parentWidth
 * and parentHeight, may call SetAutoRows to choose a column count from the height, then calls
 * DrawAllLine, which sets the row count and runs DrawTable before DrawData. DrawData reads the
 * point arrays and cell width that DrawTable leaves in fields. After a draw, GetCellIndex maps a
 * point back to a signal index, and GetMaxColumn uses the widest name measured.
 */
namespace ViewControl
{
    public class GridManager
    {
        /// <summary>
        /// Size of the drawing surface in pixels; it must be set before drawing, because the table
        /// width and GetMaxRow are derived from it.
        /// </summary>
        public float parentWidth;
        public float parentHeight;
        /// <summary>
        /// Total grid rows, two per row of signals: a name row followed by a status row.
        /// </summary>
        public int rowCount;
        public int colCount;
        public int cellCount;
        private System.Drawing.PointF[] verticalStartPoint;
        private System.Drawing.PointF[] verticalEndPoint;
        private System.Drawing.PointF[] horizontalStartPoint;
        private System.Drawing.PointF[] horizontalEndPoint;
        private int rectStartX;
        private int rectStartY;
        /// <summary>
        /// Widest signal name measured by DrawData; it only grows, so it keeps the maximum across
        /// all draws of this instance.
        /// </summary>
        private float maxStringLenght;
        private float rectWidth;
        private float rectHeight;
        private float cellWidth;
        private float cellHeight;
        private System.Drawing.Brush greenBrush;
        private System.Drawing.Brush yellowBrush;
        private System.Drawing.Brush redBrush;
        private System.Drawing.Brush whiteBrush;
        private System.Drawing.Font font;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawAllLine(System.Drawing.Graphics graph, SignalCalInfo[] lsSignal)
        {
            // With no Graphics, nothing is drawn and cellCount and rowCount keep their previous
            // values.
            if (graph == null)
            {
                return;
            }
            cellCount = lsSignal.Length;
            // Ceiling of signals over columns, doubled. For example, 23 signals in 10 columns
            // gives 23 % 10 = 3 > 0, so 23 / 10 + 1 = 3 rows of signals, which is 6 grid rows.
            rowCount = (lsSignal.Length % colCount > 0 ? lsSignal.Length / colCount + 1 : lsSignal.Length / colCount) * 2;
            DrawTable(graph);
            DrawData(graph, lsSignal);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawTable(System.Drawing.Graphics g)
        {
            // The table is inset 5 px on each side. With parentWidth 510 and 10 columns, rectWidth
            // is 500 and cellWidth is 50; with 6 rows, rectHeight is 6 * 20 = 120.
            rectWidth = parentWidth - 10;
            cellWidth = rectWidth / colCount;
            rectHeight = rowCount * cellHeight;
            g.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black, 1f), rectStartX, rectStartY, rectWidth, rectHeight);
            verticalStartPoint = verticalEndPoint = new System.Drawing.PointF[colCount];
            horizontalStartPoint = horizontalEndPoint = new System.Drawing.PointF[rowCount];
            for (int col = 0; col < colCount; col++)
            {
                verticalStartPoint[col] = new System.Drawing.PointF(rectStartX + cellWidth * col, rectStartX);
                verticalEndPoint[col] = new System.Drawing.PointF(rectStartX + cellWidth * col, rectStartX + rectHeight);
            }
            for (int row = 0; row < rowCount; row++)
            {
                horizontalStartPoint[row] = new System.Drawing.PointF(rectStartX, rectStartY + cellHeight * row);
                horizontalEndPoint[row] = new System.Drawing.PointF(rectStartX + rectWidth, rectStartY + cellHeight * row);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawData(System.Drawing.Graphics g, SignalCalInfo[] lsSignal)
        {
            int signalIndex = 0;
            // Walks the grid two rows at a time: an even row holds names and the odd row after it
            // holds status. The row + 1 test keeps the status row index in range.
            for (int row = 0; row + 1 < horizontalStartPoint.Length; row += 2)
            {
                for (int col = 0; col < verticalStartPoint.Length; col++)
                {
                    // The last row of signals may be only partly filled. Once every signal has
                    // been drawn, the inner loop stops at once on each remaining pass.
                    if (signalIndex >= lsSignal.Length)
                    {
                        break;
                    }
                    System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(verticalStartPoint[col].X + 5, horizontalStartPoint[row].Y + 2, cellWidth - 10, cellHeight - 4);
                    // The measured width feeds maxStringLenght, which GetMaxColumn uses later.
                    System.Drawing.SizeF textSize = g.MeasureString(lsSignal[signalIndex].signalName, font);
                    if (textSize.Width > maxStringLenght)
                    {
                        maxStringLenght = textSize.Width;
                    }
                    g.DrawString(lsSignal[signalIndex].signalName, font, whiteBrush, textRect);
                    // The status bar sits in the row below the name and is inset 1 px horizontally
                    // and 2 px vertically.
                    System.Drawing.RectangleF statusRect = new System.Drawing.RectangleF(verticalStartPoint[col].X + 1, horizontalStartPoint[row + 1].Y + 2, cellWidth - 2, cellHeight - 4);
                    g.FillRectangle(GetBrush(lsSignal[signalIndex].signalStatus), statusRect);
                    signalIndex++;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetCellIndex(System.Drawing.Point point)
        {
            if (point.X < rectStartX || point.Y < rectStartY || point.X > rectWidth || point.Y > rectHeight)
            {
                return -1;
            }
            // Only odd grid rows, the status bars, map to a signal. For example, point (130, 30)
            // gives 30 / 20 = 1.5, which is row 1. The signal row is (int)0.75 = 0 and the column
            // is (int)(125 / 50) = 2, so the index is 2. Clicks on name rows return -1.
            if ((int)(point.Y / cellHeight) % 2 != 0)
            {
                return (int)(point.Y / cellHeight / 2) * colCount + (int)((point.X - 5) / cellWidth);
            }
            return -1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetMaxColumn()
        {
            // Fits the widest name plus 10 px of padding per column. For example, 500 / (40 + 10)
            // = 10 columns. Before any draw, rectWidth is 0, so this returns 0.
            return (int)(rectWidth / (maxStringLenght + 10));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetMaxRow()
        {
            // Counts pairs of grid rows. For example, a parentHeight of 130 gives 130 / 20 / 2 =
            // 3.25, which becomes 3.
            return (int)(parentHeight / cellHeight / 2);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.Drawing.Brush GetBrush(SignalStatus signalStatus)
        {
            switch (signalStatus)
            {
                case SignalStatus.OverLoad:
                    return redBrush;
                case SignalStatus.Attention:
                    return yellowBrush;
                case SignalStatus.Normal:
                // Normal and any unlisted status both get green.
                default:
                    return greenBrush;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetAutoRows(int cellCount)
        {
            int maxRow = System.Math.Max(1, GetMaxRow());
            // Column count is the ceiling of cellCount / maxRow, so all cells fit in the available
            // rows. When the panel is shorter than two cells, one row is assumed.
            colCount = System.Math.Max(1, cellCount % maxRow == 0 ? cellCount / maxRow : cellCount / maxRow + 1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public GridManager()
        {
            // The defaults are 10 columns, a table origin of (5, 5) and 20 px rows. The brushes
            // and font are created once and reused for every draw.
            colCount = 10;
            rectStartX = rectStartY = 5;
            cellHeight = 20;
            greenBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Green);
            yellowBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Yellow);
            redBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
            whiteBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
            font = new System.Drawing.Font("Microsoft YaHei", 8, System.Drawing.FontStyle.Regular);
        }
    }
}
