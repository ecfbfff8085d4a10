/*
 * Draws a frequency cursor and a set of selected indices over data supplied through Init. The
 * cursor index tempIndex moves on mouse press, left-button drag, or the Left/Right keys, and each
 * move re-renders; Enter adds the cursor index to the selection list and raises Selected. Show
 * chooses which signal rows are printed in the cursor label, reading y as consecutive blocks of
 * x.Length values. Clear resets all state, and drawing maps an index to the screen in proportion
 * to x.Length across ChartWidth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using QUANOFEN;

namespace ModalAnalysis
{
    class SelectionChart : BaseChart
    {
        /// <summary>
        /// Committed selections use a thicker dashed line than the moving cursor.
        /// </summary>
        Pen selectionPen = new Pen(Brushes.Silver, 2) 
        { DashStyle = DashStyles.DashDotDot };
        Pen tempIndexPen = new Pen(Brushes.Silver, 1) 
        { DashStyle = DashStyles.DashDotDot };

        int count = 0;
        double[] x = null, y = null;
        int[] drawingSignals = null; // 要关注的列

        /// <summary>
        /// The list passed to Init is kept by reference, so Add also grows the caller's list.
        /// </summary>
        List<int> indexSet = null;
        int tempIndex = 0;

        /// <summary>
        /// Called with the index that was just added via Enter; it is not raised for duplicates.
        /// </summary>
        public Action<int> Selected;

        public SelectionChart()
        {
            // Focus is needed so the control receives the arrow and Enter keys handled in
            // OnPreviewKeyDown.
            this.Focusable = true;
        }

        public bool Init(int num, double[] xData, double[] yData, 
            List<int> selection)
        {
            count = num;
            x = xData;
            // Resets the cursor when a new, shorter x array would leave it out of range; otherwise
            // the cursor position survives a reload.
            if (x != null && tempIndex >= x.Length)
            {
                tempIndex = 0;
            }
            y = yData;
            indexSet = selection;

            Render();
            return true;
        }

        public void Show(int[] signals)
        {
            this.drawingSignals = signals;
            Render();
        }

        public void Clear(bool refresh = false)
        {
            count = 0;
            x = null;
            y = null;
            drawingSignals = null;
            indexSet = null;
            tempIndex = 0;

            if (refresh)
            {
                Render();
            }
        }

        public void SetGDIColors(System.Drawing.Color background, 
            System.Drawing.Color foreground)
        {
            // Both pens get one shared brush built from the GDI foreground ARGB values.
            selectionPen.Brush = tempIndexPen.Brush =
                new SolidColorBrush(Color.FromArgb(foreground.A, 
                    foreground.R, foreground.G, foreground.B));
            Render();
        }

        protected override void DrawContent(DrawingContext dc)
        {
            // The cursor sits at tempIndex/x.Length of the plot width; e.g. index 50 of 200 points
            // on a 400-wide plot with left margin 40 lands at x 140.
            if (x != null)
            {
                // Draw temp cursor.
                double xv = tempIndex / (double)x.Length * ChartWidth + chartMargin.Left;
                Point p0 = new Point(xv, chartMargin.Top);
                Point p1 = new Point(xv, this.ActualHeight - chartMargin.Bottom);

                dc.DrawLine(tempIndexPen, p0, p1);

                string tag = this.GetCurrentTag();
                FormattedText FT = new FormattedText(
                    tag, System.Globalization.CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    12,
                    tempIndexPen.Brush);

                // Decide the text position.
                double shift = tempIndex < (x.Length / 2) ? 0 : -FT.Width;
                // Labels for cursors in the right half shift left by their own width so the text
                // stays over the chart.
                Point textPos = new Point(xv + shift, 
                    chartMargin.Top - FT.Height);

                dc.DrawText(FT, textPos);
            }
            if (indexSet != null)
            {
                // Each selected index is drawn as a full-height dashed line, using the same
                // index-to-pixel mapping as the cursor.
                for (int i = 0; i < indexSet.Count; i++)
                {
                    double xv = indexSet[i] / (double)x.Length * ChartWidth + chartMargin.Left;
                    Point p0 = new Point(xv, chartMargin.Top);
                    Point p1 = new Point(xv, this.ActualHeight - chartMargin.Bottom);

                    dc.DrawLine(selectionPen, p0, p1);
                }
            }
        }

        public string GetCurrentTag()
        {
            if (drawingSignals == null)
            {
                // With no signals chosen, the label shows only the frequency, without number
                // formatting.
                return string.Format("{0}Hz", x[tempIndex]);
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < drawingSignals.Length; i++)
            {
                // y holds one block of x.Length values per signal, so signal 2 at cursor 5 with
                // 100 points reads y[205]; labels show signal numbers one-based.
                int index = drawingSignals[i] * x.Length + tempIndex;
                sb.AppendFormat("#{0}: {1:N3}", 
                    drawingSignals[i] +1, y[index]);
            }

            return string.Format("{0:N2}Hz:{1}", x[tempIndex], 
                sb.ToString());
        }

        /// <summary>
        /// Find the data index which contains the screen position(x).
        /// </summary>
        bool ScreenToIndex(double pos, ref int index)
        {
            // Positions inside the left or right margin are rejected and leave index unchanged.
            if (pos < chartMargin.Left || 
                (pos + chartMargin.Right) > this.ActualWidth)
            {
                return false;
            }

            double vpos = pos - chartMargin.Left;
            // Truncation maps each pixel to the bin it falls in, and the clamp covers the right
            // edge, where the ratio reaches 1.
            index = (int)(x.Length * (vpos / ChartWidth));
            if (index > x.Length - 1)
            {
                index = x.Length - 1;
            }

            return true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Hovering takes keyboard focus, so the arrow keys work without a click first.
            if (!this.IsFocused)
            {
                this.Focus();
            }

            // Only a left-button drag moves the cursor; plain hovering just takes focus.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (x == null)
                {
                    return;
                }

                int index = 0;
                if (this.ScreenToIndex(e.GetPosition(this).X, 
                    ref index))
                {
                    tempIndex = index;
                    Render();
                }
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (x == null)
            {
                return;
            }

            int index = 0;
            if (this.ScreenToIndex(e.GetPosition(this).X, ref index))
            {
                tempIndex = index;
                Render();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (x == null)
            {
                return;
            }

            switch(e.Key)
            {
                case Key.Left:
                // Left stops at index 0 and Right at the last index, and the chart redraws only
                // when the cursor actually moves.
                if (tempIndex > 0)
                {
                    tempIndex--;
                    this.Render();
                }
                    break;
                case Key.Right:
                    if (tempIndex < x.Length - 1)
                    {
                        tempIndex++;
                        this.Render();
                    }
                    break;
                case Key.Enter:
                    Add(tempIndex);
                    break;
                case Key.Up:
                    break;
            }

            // While data is loaded, every key is marked handled, including unlisted ones, so the
            // preview event does not route further.
            e.Handled = true;
        }

        private void Add(int index)
        {
            // A duplicate index is ignored, with no event and no redraw.
            if (indexSet.Contains(index))
            {
                return;
            }

            indexSet.Add(index);

            if (Selected != null)
            {
                Selected(index);
            }

            this.Render();
        }
    }
}
