/*
 * Surrounds an element on a Canvas with eight drag thumbs, four at the corners and four along the
 * edges, and resizes the element as they are dragged. The constructor builds the thumbs through
 * CreateThumb, which wires both drag events and adds each to the visual collection.
 * ThumbDragStarted records the pointer position, Canvas offset and actual size once per drag;
 * ThumbDragDelta measures total pointer travel from that record and recomputes size, and for left
 * or top thumbs the offset, so it depends on a start having run for the same drag. Widths and
 * heights never go below 10.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace FlowDesigner
{
    /// <summary>
    /// Resizing adorner
    /// </summary>
    public class ResizingAdorner : Adorner
    {
        /// <summary>
        /// Thumb thickness.
        /// </summary>
        private const int ThumbThickness = 5;

        /// <summary>
        /// Visual controls.
        /// </summary>
        private VisualCollection visualChildren;

        /// <summary>
        /// Thumbs.
        /// </summary>
        private ResizeThumb[] thumbs;

        /// <summary>
        /// Element.
        /// </summary>
        private FrameworkElement element;

        /// <summary>
        /// Mouse position.
        /// </summary>
        private Point mouseStartPosition;

        /// <summary>
        /// Element position.
        /// </summary>
        private Point elementStartPosition;

        /// <summary>
        /// Element size.
        /// </summary>
        private Size elementStartSize;

        /// <summary>
        /// Initializes a new instance of the ResizingAdorner class.
        /// </summary>
        /// <param name="adornedElement">The adorned element.</param>
        public ResizingAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // Null when the adorned element is not a FrameworkElement; every handler then returns
            // without doing anything.
            this.element = adornedElement as FrameworkElement;
            this.visualChildren = new VisualCollection(this);
            this.thumbs = new ResizeThumb[8];

            // ArrangeOverride places thumbs by index: 0 to 3 are the corners (top-left, top-right,
            // bottom-left, bottom-right) and 4 to 7 the edges (left, top, right, bottom).
            this.thumbs[0] = this.CreateThumb(Position.Top | Position.Left, Cursors.SizeNWSE);
            this.thumbs[1] = this.CreateThumb(Position.Top | Position.Right, Cursors.SizeNESW);
            this.thumbs[2] = this.CreateThumb(Position.Bottom | Position.Left, Cursors.SizeNESW);
            this.thumbs[3] = this.CreateThumb(Position.Bottom | Position.Right, Cursors.SizeNWSE);
            this.thumbs[4] = this.CreateThumb(Position.Left, Cursors.SizeWE);
            this.thumbs[5] = this.CreateThumb(Position.Top, Cursors.SizeNS);
            this.thumbs[6] = this.CreateThumb(Position.Right, Cursors.SizeWE);
            this.thumbs[7] = this.CreateThumb(Position.Bottom, Cursors.SizeNS);
        }

        /// <summary>
        /// Create a thumb.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="cursor">The cursor.</param>
        /// <returns>The thumb.</returns>
        private ResizeThumb CreateThumb(FlowDesigner.Position position, Cursor cursor)
        {
            ResizeThumb thumb = new ResizeThumb();

            thumb.Position = position;
            thumb.DragStarted += new DragStartedEventHandler(this.ThumbDragStarted);
            thumb.DragDelta += new DragDeltaEventHandler(this.ThumbDragDelta);
            thumb.Cursor = cursor;

            // Adding here is what makes the thumb a visual child; VisualChildrenCount and
            // GetVisualChild read this collection.
            this.visualChildren.Add(thumb);

            return thumb;
        }

        /// <summary>
        /// Thumb drag started.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragStartedEventArgs"/> instance containing the event data.</param>
        private void ThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            if (this.element == null)
            {
                return;
            }

            ResizeThumb thum = (ResizeThumb)sender;

            // Later deltas are measured against this snapshot from MouseUtil rather than from the
            // offsets carried by the drag events.
            this.mouseStartPosition = MouseUtil.GetMousePosition(this.element);
            // Canvas.GetLeft and Canvas.GetTop read the attached offsets, which are NaN when never
            // set, so left and top resizing rely on the element having them.
            this.elementStartPosition = new Point(Canvas.GetLeft(this.element), Canvas.GetTop(this.element));
            // ActualWidth and ActualHeight give the rendered size even when Width and Height were
            // never set.
            this.elementStartSize = new Size(this.element.ActualWidth, this.element.ActualHeight);
        }

        /// <summary>
        /// Thumb drag delta.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragDeltaEventArgs"/> instance containing the event data.</param>
        private void ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.element == null)
            {
                return;
            }

            ResizeThumb thumb = (ResizeThumb)sender;
            Point mp = MouseUtil.GetMousePosition(this.element);
            // Travel since drag start, not since the last event, so each delta recomputes from the
            // snapshot and repeated events do not compound.
            double dx = mp.X - this.mouseStartPosition.X;
            double dy = mp.Y - this.mouseStartPosition.Y;

            // Position is tested bit by bit, so a corner thumb hits one horizontal and one
            // vertical branch. Example: start width 100, Left 50, dx 20 gives width 80 and Left
            // 70, keeping the right edge at 150.
            if ((thumb.Position & Position.Left) == Position.Left)
            {
                this.SetElementWidth(this.elementStartSize.Width - dx);
                Canvas.SetLeft(this.element, this.elementStartPosition.X + dx);
            }
            else if ((thumb.Position & Position.Right) == Position.Right)
            {
                this.SetElementWidth(this.elementStartSize.Width + dx);
            }

            // Mirrors the horizontal case: a top thumb shrinks height by dy and moves Top down by
            // dy, holding the bottom edge still; a bottom thumb only changes height.
            if ((thumb.Position & Position.Top) == Position.Top)
            {
                this.SetElementHeight(this.elementStartSize.Height - dy);
                Canvas.SetTop(this.element, this.elementStartPosition.Y + dy);
            }
            else if ((thumb.Position & Position.Bottom) == Position.Bottom)
            {
                this.SetElementHeight(this.elementStartSize.Height + dy);
            }
        }

        /// <summary>
        /// Set element width.
        /// </summary>
        /// <param name="width">The width.</param>
        private void SetElementWidth(double width)
        {
            if (this.element == null)
            {
                return;
            }

            // The floor of 10 keeps the width from reaching zero or going negative, which WPF
            // rejects for Width.
            if (width < 10)
            {
                width = 10;
            }

            this.element.Width = width;
        }

        /// <summary>
        /// Set element height.
        /// </summary>
        /// <param name="height">The height.</param>
        private void SetElementHeight(double height)
        {
            if (this.element == null)
            {
                return;
            }

            // Same floor of 10 as for the width.
            if (height < 10)
            {
                height = 10;
            }

            this.element.Height = height;
        }

        /// <summary>
        /// Override arrange.
        /// </summary>
        /// <param name="finalSize">The size.</param>
        /// <returns>The size.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Desired size puts every thumb inside the element's bounds; for w 100 and h 60, thumb
            // 3 lands at (95, 55) and thumb 4, the left strip, at (0, 5) with height 50.
            double w = this.AdornedElement.DesiredSize.Width;
            double h = this.AdornedElement.DesiredSize.Height;

            this.thumbs[0].Arrange(new Rect(0, 0, ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness));
            this.thumbs[1].Arrange(new Rect(w - ResizingAdorner.ThumbThickness, 0, ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness));
            this.thumbs[2].Arrange(new Rect(0, h - ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness));
            this.thumbs[3].Arrange(new Rect(w - ResizingAdorner.ThumbThickness, h - ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness));
            // Edge strips fill w - 10 or h - 10 between the corners; the floor of 10 in
            // SetElementWidth and SetElementHeight keeps those lengths non-negative after a
            // resize.
            this.thumbs[4].Arrange(new Rect(0, ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness, h - ResizingAdorner.ThumbThickness * 2));
            this.thumbs[5].Arrange(new Rect(ResizingAdorner.ThumbThickness, 0, w - ResizingAdorner.ThumbThickness * 2, ResizingAdorner.ThumbThickness));
            this.thumbs[6].Arrange(new Rect(w - ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness, ResizingAdorner.ThumbThickness, h - ResizingAdorner.ThumbThickness * 2));
            this.thumbs[7].Arrange(new Rect(ResizingAdorner.ThumbThickness, h - ResizingAdorner.ThumbThickness, w - ResizingAdorner.ThumbThickness * 2, ResizingAdorner.ThumbThickness));

            return finalSize;
        }

        /// <summary>
        /// Override visual children count.
        /// </summary>
        protected override int VisualChildrenCount
        {
            // WPF reaches the eight thumbs through this and GetVisualChild for rendering and
            // input; without them the thumbs would not appear.
            get
            {
                return this.visualChildren.Count;
            }
        }

        /// <summary>
        /// Override GetVisualChild.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The the visual.</returns>
        protected override Visual GetVisualChild(int index)
        {
            return this.visualChildren[index];
        }
    }
}
