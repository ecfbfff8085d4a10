/*
 * Plots frequency-domain lines and keeps a cursor index into their samples, plus a FreqSelection
 * list of picked frequencies. Draw hands the lines to the base chart, then sizes the selection
 * layer to the originPoint and endpoint pixel corners computed in DrawAxes. It also records the
 * first line's sample count. count doubles as an emptiness flag: Int32.MaxValue means the last
 * Draw had no lines. Mouse positions, offsets and Select all work through currentIndex, while the
 * selection layer's IndexSelected and IndexUnSelected events add and remove FreqSelection nodes.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Media;

namespace QUANOFEN
{
    public class DBDataChat : SerialDataChat
    {
        /// <summary>
        /// Overlay that reports clicked indexes through IndexSelected and IndexUnSelected; Init
        /// gives it the plot's pixel corners and the sample count.
        /// </summary>
        private FreqSelectionLayer selectionLayer;
        private DBDataReadLayer dataReadLayer;
        /// <summary>
        /// Sample count of the first drawn line, or Int32.MaxValue after a Draw with no lines; it
        /// stays 0 until the first Draw.
        /// </summary>
        private int count;
        /// <summary>
        /// Cursor sample index, kept within [0, count) by the CurrentIndex setter.
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// Picked frequencies; while this is null, both selection handlers return without doing
        /// anything.
        /// </summary>
        public ObservableCollection<FreqencyNode> FreqSelection { get; set; }

        /// <summary>
        /// True only after Draw was given an empty list; before any Draw, count is 0 and this is
        /// false.
        /// </summary>
        public bool IsEmpty
        {
            get { return Int32.MaxValue.Equals(count); }
        }

        public DBDataChat()
        {
            selectionLayer = new FreqSelectionLayer();
            selectionLayer.Attach(this);
            // Hooked here so clicks on the selection layer edit FreqSelection through the two
            // handlers below.
            selectionLayer.IndexSelected += OnIndexSelected;
            selectionLayer.IndexUnSelected += OnIndexUnSelected;
            dataReadLayer = new DBDataReadLayer();
            dataReadLayer.Attach(this);
        }
      
        public override void Draw(List<SerialData> drawingLines, List<Pen> drawingPengs, string unitXText = "s", string unitYText = "mv", double zoomY = 1)
        {
            // With no lines nothing is redrawn; count is only set to the empty marker so the
            // cursor methods stop.
            if (0 < drawingLines.Count)
            {
                base.Draw(drawingLines, drawingPengs, unitXText, unitYText, zoomY);
                // Runs after base.Draw so the layer gets the pixel corners of the new layout; only
                // the first line's sample count sizes the layer and the cursor range.
                selectionLayer.Init(originPoint.X, endpoint.X, originPoint.Y, endpoint.Y, drawingLines[0].Count);
                count = drawingLines[0].Count;
                dataReadLayer.Render();
            }
            else
            {
                count = Int32.MaxValue;
            }
        }

        public override void ClearData()
        {
            // Before the first Draw both lists are null, and nothing is cleared, errorMsg
            // included.
            if (lines == null || pens == null)
                return;
            // Unlike the base version this also clears any error text, so Render draws an empty
            // chart rather than the message.
            errorMsg = string.Empty;
            lines.Clear();
            pens.Clear();
            dataReadLayer.Clear();
            Render();
            // Redraws the selection marks; FreqSelection itself is not emptied here, so its
            // entries remain.
            RefreshSelection();
        }

        /// <summary>
        /// Besides drawing the frame, sets chartWidth, chartHeigth, originPoint and endpoint, which
        /// Draw, GetCurretX and UpdateIndexBy later use to map between pixels and sample indexes.
        /// </summary>
        protected override void DrawAxes(DrawingContext drawingContext)
        {
            Pen axisPen = new Pen(chartGridColor, 1);
            Pen gridPen = new Pen(chartGridColor, 1);
            gridPen.DashStyle = DashStyles.DashDotDot;

            /// Determine the size of the chart drawing area.
            chartWidth = ActualWidth - chartMargin.Left - chartMargin.Right;
            chartHeigth = ActualHeight - chartMargin.Top - chartMargin.Bottom;

            //坐标原点
            originPoint = new Point(chartMargin.Left, ActualHeight - chartMargin.Bottom);
            endpoint = new Point(ActualWidth - chartMargin.Right, chartMargin.Top);

            /// X and Y axis values (converted from data points to pixel points).
            double xGridStep = chartWidth / (numGrids - 1);
            // With numGrids 5 and a 400 px width the step is 100, so the last position lands
            // exactly on the right margin.
            double yGridStep = chartHeigth / (numGrids - 1);

            // Draw vertical border lines (only the first and last grid positions)
            Pen p = null;
            // Only the first and last of the numGrids positions draw anything; inner positions hit
            // continue, so the result is just the outer frame.
            for (int i = 0; i < numGrids; i++)
            {
                if (i == 0 || i == numGrids - 1)
                    p = axisPen;
                else
                {
                    p = gridPen;
                    continue;
                }

                Point gridPoint1 = new Point(chartMargin.Left + xGridStep * i, chartMargin.Top);
                Point gridPoint2 = new Point(chartMargin.Left + xGridStep * i, ActualHeight - chartMargin.Bottom);
                drawingContext.DrawLine(p, gridPoint1, gridPoint2);


                // Draw horizontal border lines
                gridPoint1 = new Point(chartMargin.Left, chartMargin.Top + yGridStep * i);
                // The same i gives the horizontal edges: i = 0 is the top margin and the last i is
                // the bottom.
                gridPoint2 = new Point(ActualWidth - chartMargin.Right, chartMargin.Top + yGridStep * i);
                drawingContext.DrawLine(p, gridPoint1, gridPoint2);
            }            
        }
        public void RefreshSelection()
        {
            selectionLayer.Refresh(FreqSelection, ChartOutline.Brush);
        }

        private void OnIndexSelected(int index)
        {
            if (FreqSelection == null)
                return;
            double f = 0;
            double real = 0;
            // Only the first line is read, because every path through the loop body ends in break,
            // so f is the first line's x value at index. An existing node with the same index
            // stops the add, so FreqSelection never holds two nodes with one index.
            foreach (SerialData line in lines)
            {
                f = 0;
                real = 0;
                line.GetData(index, ref f, ref real);
                bool hasIndex = false;
                foreach (FreqencyNode info in FreqSelection)
                {
                    if (info.Index == index)
                    {
                        hasIndex = true;
                        break;
                    }
                }
                if (hasIndex)
                    break;
                FreqencyNode newInfo = new FreqencyNode() { Index = index, Freqency = f };
                FreqSelection.Add(newInfo);
                break;
            }
        }

        private void OnIndexUnSelected(int indexDeleting)
        {
            if (FreqSelection == null)
                return;
            // Removes only the first node with a matching index; an unknown index leaves the
            // collection unchanged.
            FreqencyNode removing = null;
            foreach (FreqencyNode info in FreqSelection)
            {
                if (info.Index == indexDeleting)
                {
                    removing = info;
                    break;
                }
            }
            if (removing == null)
                return;
            FreqSelection.Remove(removing);
        }
        //current属性Index setter
        public int CurrentIndex
        {
            get { return currentIndex; }
            set
            {
                // A value is accepted only if the chart holds data and 0 <= value < count;
                // negatives and values past the end are dropped silently, keeping the old index.
                if (value != currentIndex && false == IsEmpty)
                {
                    int i = value;
                    if (i >= 0)
                    {
                        if (i >= count)
                            return;
                        currentIndex = i;
                    }
                }
            }
        }

        public string GetCurrentTag()
        {
            if (lines == null || lines.Count < 1)
                return null;
            // For two lines with values 1.5 and 2 at the cursor this gives "50Hz:#1: 1.500#2:
            // 2.000": entries are joined with no separator, and the Hz value is the x of the last
            // line read.
            StringBuilder values = new StringBuilder();
            double x2 = 0, y2 = 0;
            for (int i = 0; i < lines.Count; ++i)
            {
                SerialData line = lines[i];
                line.GetData(currentIndex, ref x2, ref y2);
                values.AppendFormat("#{0}: {1:N3}", i + 1, y2);
            }
            return string.Format("{0}Hz:{1}", x2, values.ToString());
        }

        public double GetCurretX()
        {
            if (IsEmpty)
                return 0;
            // With count 1000, chartWidth 400 and originPoint.X 50, index 250 gives
            // 250/1000*400+50 = 150; the double cast keeps 250/1000 from truncating to 0.
            return (double)currentIndex / count * chartWidth + originPoint.X;
        }

        public void MoveIndex(int offset)
        {
            if (IsEmpty)
                return;
            // Out-of-range results are rejected by the setter, so from index 0 an offset of -1
            // leaves the cursor at 0.
            CurrentIndex += offset;
        }

        public void UpdateIndexBy(Point mousePosition)
        {
            if (mousePosition.X < originPoint.X || mousePosition.X > endpoint.X)
            {
                return;
            }
            if (IsEmpty)
                return;
            // Inverse of GetCurretX: x 250 with origin 50, width 400 and count 1000 gives 500. A
            // click exactly on endpoint.X maps to count, which the setter rejects.
            CurrentIndex = Convert.ToInt32(count * ((mousePosition.X - originPoint.X) / chartWidth));
        }

        public void Select()
        {
            // Hands the cursor index to the selection layer to mark.
            selectionLayer.Select(currentIndex);
        }
    }
}
