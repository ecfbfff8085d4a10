/*
 * Draws a vertical scroll bar at the right edge of a panel and tracks how far a list of
 * variable-height rows is scrolled. SetParam supplies the row heights and panel height, and Draw
 * builds the two arrow bitmaps, lays out the buttons, track and thumb, then paints them. The
 * position is held twice: as a count of rows scrolled past (m_DragRowCount) and as the thumb's
 * pixel offset in the track (m_DragLength). Wheel, key and button steps change the row count and
 * derive the offset, while dragging the thumb changes the offset and derives the row count.
 * Rectangles and m_MaxLength come from the last Draw, so hit tests and step clamping use the
 * geometry last painted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ViewControl
{
	internal class VerticalScrollBar
	{
		private float m_PanelHeight;

		/// <summary>
		/// Row heights in content order, held by reference from SetParam, so later changes to the
		/// caller's list show up in the next calculation.
		/// </summary>
		private List<float> m_lstHeight;

		/// <summary>
		/// Number of leading rows scrolled above the top of the panel.
		/// </summary>
		private int m_DragRowCount;

		/// <summary>
		/// Thumb offset in pixels from the top of the track.
		/// </summary>
		private float m_DragLength;

		private Bitmap m_TopButton;

		private Bitmap m_BottomButton;

		private RectangleF m_TopRect;

		private RectangleF m_BottomRect;

		private RectangleF m_MiddleRect;

		private RectangleF m_ScrollRect;

		/// <summary>
		/// Last mouse position seen during a thumb drag; each move scrolls by the vertical change
		/// since this point.
		/// </summary>
		private Point m_MousePoint;

		/// <summary>
		/// Set when a left press lands on the thumb; while set, MouseMove and LeftButtonUp move the
		/// thumb.
		/// </summary>
		private bool m_IsLeftMouseDownOnScrollRect;

		/// <summary>
		/// When set, an 18 px strip at the bottom is left free, which shortens the track and raises
		/// the bottom button.
		/// </summary>
		private bool m_IsDrawSquare;

		/// <summary>
		/// Largest thumb offset, track height minus thumb height, recomputed on each Draw.
		/// </summary>
		private float m_MaxLength;

		/// <summary>
		/// Converts the thumb offset back to content pixels: with a 200 px panel and an 80 px
		/// thumb, an offset of 40 gives 40 * 200 / 80 = 100.
		/// </summary>
		public float RealDragLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.GetRealHeight(this.m_DragLength);
			}
		}

		/// <summary>
		/// Sums the rows already scrolled past, rows 0 to m_DragRowCount - 1, then adds the panel
		/// height, and allows another step only while that is below the content height. For
		/// example, with heights 20, 30, 40, 50, a 60 px panel and one row dragged,
		/// 20 + 60 = 80 &lt; 140, so it returns true.
		/// </summary>
		private bool IsCanDown
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				float totalHeight = 0f;
				for (int i = 0; i < this.m_DragRowCount; i++)
				{
					if (this.m_lstHeight.Count <= i)
					{
						break;
					}
					totalHeight += this.m_lstHeight[i];
				}
				totalHeight += this.m_PanelHeight;
				return totalHeight < this.GetTotalHeight();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VerticalScrollBar()
		{
			// Buttons start null so the first Draw creates them.
			this.m_TopButton = null;
			this.m_BottomButton = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetScrollBarLength()
		{
			// Scrolls back to the top; the thumb rectangle follows on the next Draw.
			this.m_DragRowCount = 0;
			this.m_DragLength = 0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetParam(List<float> lstHeight, float panelHeight)
		{
			// Must be called before Draw or any scroll step, since every height calculation reads
			// these values.
			this.m_lstHeight = lstHeight;
			this.m_PanelHeight = panelHeight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetTotalHeight()
		{
			float totalHeight = 0f;
			foreach (float rowHeight in this.m_lstHeight)
			{
				totalHeight += rowHeight;
			}
			return totalHeight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetScrollBarWidth()
		{
			// Matches the 18 px width of the button bitmaps.
			return 18f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Draw(Graphics g, float panelWidth, float panelHeight, bool isDrawSquare)
		{
			this.m_IsDrawSquare = isDrawSquare;
			// CalGraphicsInfo reads the bitmap sizes, so the buttons must exist first.
			this.CreateButton();
			this.CalGraphicsInfo(g, panelWidth, panelHeight);
			this.DrawScrollBar(g);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateButton()
		{
			this.CreateTopButton();
			this.CreateBottomButton();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateTopButton()
		{
			int width = 18;
			int height = 20;
			// The bitmap is kept across draws and rebuilt only when missing, as on the first Draw
			// or after Dispose.
			if (this.m_TopButton != null && this.m_TopButton.Width == width && this.m_TopButton.Height == height)
			{
				return;
			}
			this.m_TopButton = new Bitmap(width, height);
			Graphics graphics = Graphics.FromImage(this.m_TopButton);
			graphics.Clear(ScrollBarDefine.m_Color);
			graphics.DrawRectangle(ScrollBarDefine.m_Pen, 0, 0, width, height);
			// Up-pointing triangle: base 4 px above the bottom edge, apex at the top centre.
			PointF pointF = new PointF(3f, height - 4);
			PointF pointF2 = new PointF(width - 3, height - 4);
			PointF pointF3 = new PointF(width * 0.5f, 1f);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.Reset();
			graphicsPath.AddLine(pointF, pointF2);
			graphicsPath.AddLine(pointF2, pointF3);
			graphicsPath.AddLine(pointF3, pointF);
			graphics.FillPath(ScrollBarDefine.m_ButtonBrush, graphicsPath);
			graphics.DrawPath(ScrollBarDefine.m_Pen, graphicsPath);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateBottomButton()
		{
			int width = 18;
			int height = 20;
			if (this.m_BottomButton != null && this.m_BottomButton.Width == width && this.m_BottomButton.Height == height)
			{
				return;
			}
			this.m_BottomButton = new Bitmap(width, height);
			Graphics graphics = Graphics.FromImage(this.m_BottomButton);
			graphics.Clear(ScrollBarDefine.m_Color);
			graphics.DrawRectangle(ScrollBarDefine.m_Pen, 0, 0, width, height);
			// Down-pointing triangle: base 4 px below the top edge, apex 1 px above the bottom
			// centre.
			PointF pointF = new PointF(3f, 4f);
			PointF pointF2 = new PointF(width - 3, 4f);
			PointF pointF3 = new PointF(width * 0.5f, height - 1);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddLine(pointF, pointF2);
			graphicsPath.AddLine(pointF2, pointF3);
			graphicsPath.AddLine(pointF3, pointF);
			graphics.FillPath(ScrollBarDefine.m_ButtonBrush, graphicsPath);
			graphics.DrawPath(ScrollBarDefine.m_Pen, graphicsPath);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalGraphicsInfo(Graphics g, float panelWidth, float panelHeight)
		{
			// Fraction of the content that fits in the panel, which sets the thumb's share of the
			// track.
			float rate = this.GetRate();
			float squareHeight = 0f;
			if (this.m_IsDrawSquare)
			{
				squareHeight = 18f;
			}
			// Both buttons sit against the right edge; the track fills the space between them.
			this.m_TopRect = new RectangleF(panelWidth - this.m_TopButton.Width, 0f, this.m_TopButton.Width, this.m_TopButton.Height);
			this.m_BottomRect = new RectangleF(this.m_TopRect.Left, panelHeight - squareHeight - this.m_BottomButton.Height, this.m_BottomButton.Width, this.m_BottomButton.Height);
			this.m_MiddleRect = new RectangleF(panelWidth - this.m_TopButton.Width, this.m_TopButton.Height, this.m_TopButton.Width, panelHeight - squareHeight - this.m_TopButton.Height - this.m_BottomButton.Height);
			// Example: a 200 px panel without the square and 20 px buttons gives a 160 px track;
			// with 400 px of rows the rate is 0.5, so the thumb is 80 px and m_MaxLength is 80.
			float thumbHeight = this.m_MiddleRect.Height * rate;
			this.m_MaxLength = this.m_MiddleRect.Height - thumbHeight;
			// The offset is clamped here because the panel size or row heights may have changed
			// since it was set.
			if (this.m_DragLength > this.m_MaxLength)
			{
				this.m_DragLength = this.m_MaxLength;
			}
			if (this.m_DragLength < 0f)
			{
				this.m_DragLength = 0f;
			}
			this.m_ScrollRect = new RectangleF(this.m_MiddleRect.X, this.m_MiddleRect.Y + this.m_DragLength, this.m_MiddleRect.Width, thumbHeight);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetScrolBarAreaHeight(float realHeight)
		{
			// Multiplying by thumb height over panel height equals track height over total content
			// height; with an 80 px thumb and a 200 px panel, 100 content px map to 40 track px.
			return realHeight * this.m_ScrollRect.Height / this.m_PanelHeight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetRealHeight(float scrollBarAreaHeight)
		{
			return scrollBarAreaHeight * this.m_PanelHeight / this.m_ScrollRect.Height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawScrollBar(Graphics g)
		{
			// Only the buttons and the thumb are painted; the track behind the thumb is left as
			// is.
			g.DrawImage(this.m_TopButton, this.m_TopRect.X, this.m_TopRect.Y);
			g.DrawImage(this.m_BottomButton, this.m_BottomRect.X, this.m_BottomRect.Y);
			RectangleF scrollRect = this.m_ScrollRect;
			g.FillRectangle(ScrollBarDefine.m_Brush, scrollRect.X, scrollRect.Y, scrollRect.Width, scrollRect.Height);
			g.DrawRectangle(ScrollBarDefine.m_Pen, scrollRect.X, scrollRect.Y, scrollRect.Width, scrollRect.Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetRate()
		{
			return this.m_PanelHeight / this.GetTotalHeight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MouseWheel(int wheelLines, bool isUp)
		{
			// The wheel moves by whole rows, the same path as the arrow buttons.
			if (!isUp)
			{
				this.Down(wheelLines);
			}
			else
			{
				this.Up(wheelLines);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsMouseDownOnButton(Point p, ref ButtonKind buttonKind)
		{
			bool onButton = false;
			// The top button is tested first; when neither contains the point, buttonKind is left
			// unchanged.
			if (this.m_TopRect.Contains(p))
			{
				onButton = true;
				buttonKind = ButtonKind.Up;
			}
			else if (this.m_BottomRect.Contains(p))
			{
				onButton = true;
				buttonKind = ButtonKind.Down;
			}
			return onButton;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool DragScrollButton(Point p)
		{
			bool result = false;
			// A press outside the thumb returns false and starts no drag.
			if (this.m_ScrollRect.Contains(p))
			{
				result = true;
				this.m_MousePoint = p;
				this.m_IsLeftMouseDownOnScrollRect = true;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LeftButtonUp(Point p)
		{
			if (this.m_IsLeftMouseDownOnScrollRect)
			{
				// The last movement is applied before the drag flag is cleared.
				this.CalDragLengthAndRowIndex(p);
				this.m_IsLeftMouseDownOnScrollRect = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool MouseMove(Point p)
		{
			if (this.m_IsLeftMouseDownOnScrollRect)
			{
				this.CalDragLengthAndRowIndex(p);
			}
			return this.m_IsLeftMouseDownOnScrollRect;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsKeyNeedDeal(Keys key, ref ButtonKind buttonKind)
		{
			bool result = false;
			// Only the Up and Down arrow keys are reported; any other key leaves buttonKind
			// unchanged.
			if (key == Keys.Up)
			{
				result = true;
				buttonKind = ButtonKind.Up;
			}
			else if (key == Keys.Down)
			{
				result = true;
				buttonKind = ButtonKind.Down;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Up(int rowCount)
		{
			for (int i = 0; i < rowCount; i++)
			{
				// Stops at the first row so the count never goes below zero.
				if (this.m_DragRowCount <= 0)
				{
					break;
				}
				this.m_DragRowCount--;
			}
			this.CalDragLength();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Down(int rowCount)
		{
			for (int i = 0; i < rowCount; i++)
			{
				// IsCanDown is checked before each step, so stepping stops once the end of the
				// content is in view.
				if (!this.IsCanDown)
				{
					break;
				}
				this.m_DragRowCount++;
			}
			this.CalDragLength();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalDragLength()
		{
			// The offset is the track-scaled height of the rows above the top; two 50 px rows with
			// the 0.4 scale above give 40 px, capped at m_MaxLength.
			float rowsHeight = 0f;
			for (int rowIndex = 0; rowIndex < this.m_DragRowCount && rowIndex < this.m_lstHeight.Count; rowIndex++)
			{
				rowsHeight += this.m_lstHeight[rowIndex];
			}
			float dragLength = this.GetScrolBarAreaHeight(rowsHeight);
			if (dragLength > this.m_MaxLength)
			{
				dragLength = this.m_MaxLength;
			}
			this.m_DragLength = dragLength;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalDragLengthAndRowIndex(Point p)
		{
			// The screen delta is added to the offset unscaled, so the thumb follows the mouse
			// pixel for pixel.
			int delta = p.Y - this.m_MousePoint.Y;
			this.CalDragLengthAndRowIndex(delta);
			// Moving the reference point makes the next move add only its own increment.
			this.m_MousePoint = p;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalDragLengthAndRowIndex(int delta)
		{
			float dragLength = this.m_DragLength + delta;
			if (dragLength < 0f)
			{
				dragLength = 0f;
			}
			else if (dragLength > this.m_MaxLength)
			{
				dragLength = this.m_MaxLength;
			}
			this.m_DragLength = dragLength;
			this.CalRowIndex();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalRowIndex()
		{
			int rowIndex = 0;
			float areaHeight = 0f;
			// Row count is one past the first row whose cumulative track height reaches the
			// offset; with rows mapping to 40 px each, an offset of 50 passes row 0 at 40 and
			// reaches row 1 at 80, giving 2, so a partly hidden row counts as scrolled past.
			if (this.m_DragLength > 0f)
			{
				for (int index = 0; index < this.m_lstHeight.Count; index++)
				{
					areaHeight += this.GetScrolBarAreaHeight(this.m_lstHeight[index]);
					if (areaHeight >= this.m_DragLength)
					{
						rowIndex = index + 1;
						break;
					}
				}
			}
			this.m_DragRowCount = rowIndex;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PageUp()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PageDown()
		{
			int rowCount = this.m_DragRowCount;
			while (rowCount < this.m_lstHeight.Count)
			{
				rowCount++;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Each bitmap is nulled after disposal so a later Draw builds a new one.
			if (this.m_TopButton != null)
			{
				this.m_TopButton.Dispose();
				this.m_TopButton = null;
			}
			if (this.m_BottomButton != null)
			{
				this.m_BottomButton.Dispose();
				this.m_BottomButton = null;
			}
		}
	}
}
