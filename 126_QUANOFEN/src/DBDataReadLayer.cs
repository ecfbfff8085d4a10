/*
 * Overlays a dashed vertical read-out line and a text label on a DBDataChat host; the label is the
 * chart's current tag. A left click, or a drag with the left button held, puts the line at the
 * pointer. Left and Right arrows step the chart's index with MoveIndex and move the line to the
 * chart's X for that index, and Enter calls the chart's Select. Pointer and arrow input both end
 * in ShowTempLine, which ignores positions outside the plot's horizontal span, updates the chart's
 * index, fetches the tag and re-renders. Clear sets currentX to NaN, which hides the line.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace QUANOFEN
{
    class DBDataReadLayer : FeatureLayer
    {
        /// <summary>
        /// The handlers below use this without a null check, so the layer expects to be attached to
        /// a DBDataChat.
        /// </summary>
        DBDataChat DDC { get { return host as DBDataChat; } }

        public DBDataReadLayer()
        {
            dataLinePen = new Pen(Brushes.Silver, 1);
            dataLinePen.DashStyle = DashStyles.DashDotDot;
            this.Focusable = true;
        }

        public override void Attach(BaseChat chart)
        {
            base.Attach(chart);

            if (null != host)
            {
                host.MouseMove += new MouseEventHandler(OnMouseMove_DataRead);
                host.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown_Select);
                host.AddHandler(UIElement.PreviewKeyDownEvent, new RoutedEventHandler(OnPreviewKeyDown_Select));
            }
        }

        public override void Detach()
        {
            if (null != host)
            {
                host.MouseMove -= new MouseEventHandler(OnMouseMove_DataRead);
                host.RemoveHandler(UIElement.PreviewKeyDownEvent, new RoutedEventHandler(OnPreviewKeyDown_Select));
            }

            base.Detach();
        }
        public void Clear()
        {
            currentX = double.NaN;
            Render();
        }

        private void OnMouseMove_DataRead(object sender, MouseEventArgs e)
        {
            if (DDC.Count < 1)
            {
                return;
            }

            // The layer takes keyboard focus on any pointer movement over a non-empty chart, even
            // with no button pressed.
            if(!this.IsFocused)
            {
                this.Focus();
            }

            if (MouseButtonState.Pressed == e.LeftButton)
            {
                mousePos = e.GetPosition(this);
                ShowTempLine(mousePos);
            }
        }

        private void OnMouseLeftButtonDown_Select(object sender, MouseButtonEventArgs e)
        {
            if (MouseButtonState.Pressed == e.LeftButton)
            {
                mousePos = e.GetPosition(this);
                ShowTempLine(mousePos);
            }
        }

        private void OnPreviewKeyDown_Select(object sender, RoutedEventArgs e)
        {
            if(DDC.Count < 1)
            {
                return;
            }

            KeyEventArgs ke = e as KeyEventArgs;

            if (null == ke)
            {
                return;
            }

            switch (ke.Key)
            {
                case Key.Return:
                    DDC.Select();
                    break;
                case Key.Left:
                    DDC.MoveIndex(-1);
                    // Only X is replaced; mousePos keeps its last Y, which ShowTempLine does not
                    // use for its range check.
                    mousePos.X = DDC.GetCurretX();
                    ShowTempLine(mousePos);
                    break;
                case Key.Right:
                    DDC.MoveIndex(1);
                     mousePos.X = DDC.GetCurretX();
                    ShowTempLine(mousePos);
                    break;
                case Key.Up:
                    break;
                case Key.Down:
                    break;
            }

            // Once data is present, every key is marked handled, including Up, Down and unlisted
            // keys, so none of them routes further.
            ke.Handled = true;
        }

        void ShowTempLine(Point location)
        {
            // Positions left of LeftBottom.X or right of RigthTop.X are ignored, and the previous
            // line and label stay.
            if (location.X < DDC.LeftBottom.X || location.X > DDC.RigthTop.X)
            {
                return;
            }

            currentX = location.X;

            DDC.UpdateIndexBy(location);
            msg = DDC.GetCurrentTag();
            Render();
        }

        protected override void DrawContent(System.Windows.Media.DrawingContext drawingContext)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }

            if (double.IsNaN(currentX))
            {
                return;
            }

            Point ptStart = new Point(currentX, DDC.RigthTop.Y);
            Point ptEnd = new Point(currentX, DDC.LeftBottom.Y);

            drawingContext.DrawLine(dataLinePen, ptStart, ptEnd);

            FormattedText text = new FormattedText(msg, System.Globalization.CultureInfo.InvariantCulture,
                                FlowDirection.LeftToRight, new Typeface("Verdana"), 12, dataLinePen.Brush);

            // In the left half of the layer the label starts at the line; in the right half it
            // ends there. With ActualWidth 600, a line at 400 gets dx = -text.Width.
            double dx = currentX < this.ActualWidth / 2 ? 0 : 0 - text.Width;
            // Subtracting the text height puts the label just above the plot's top edge.
            Point loc = new Point(currentX + dx, DDC.RigthTop.Y - text.Height);
            drawingContext.DrawText(text, loc);
        }

        string msg;
        Pen dataLinePen;
        Point mousePos;
        double currentX;
    }
}
