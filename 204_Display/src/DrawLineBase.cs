/*
 * Draws chart line decorations: a filled direction polygon with no-data spans masked out,
 * reference lines, single-point squares, and point markers (rectangle, circle, triangle, star).
 * The instance helpers read the public fields m_Graph, m_SingleLineArea and m_PelsPosition without
 * null checks, so those fields must be set before the helpers are called. GetPenBrush and
 * GetIsDrawSharpAndSharpType choose the pen, brush and marker style from the selection state, and
 * DrawLineAndSharp uses them to draw. GetPenBrush creates a new pen and brush on each call, and
 * DisposePenBrush can release them.
 */
using System;
using System.Drawing.Drawing2D;
using Display;
using System.Drawing;

namespace Display
{
	public class DrawLineBase : IDrawLine
	{
		public MiddleData m_MiddleData;

		public GraphAttribute m_Graph;

		public SingleLineArea m_SingleLineArea;

		public PelsPosition m_PelsPosition;

		/// <summary>
		/// Caps how many no-data spans are merged into the exclusion region; any span past this
		/// index is left unmasked.
		/// </summary>
		private const int MaxClipRegionCount = 4000;

		public DrawLineBase()
		{
		}

		/// <summary>
		/// Needs at least 3 points to form a fillable polygon. Each no-data Point holds a start x
		/// in X and an end x in Y, and becomes a full-height strip that is excluded from the fill.
		/// </summary>
		protected void DrawDirection(Graphics g, SolidBrush brush)
		{
			if (this.m_PelsPosition.m_aLineDirectionPelsData != null)
			{
				if (this.m_PelsPosition.m_aLineDirectionPelsData.Length >= 3)
				{
					int fGraphTop = this.m_SingleLineArea.GetFGraphTop();
					int fGraphBottom = this.m_SingleLineArea.GetFGraphBottom();
					Region region = null;
					if (this.m_PelsPosition.m_aNoDataPelsData != null && this.m_PelsPosition.m_aNoDataPelsData.Length > 0)
					{
						// For example, 5000 spans give length 4000, so only the first 4000 strips
						// are unioned.
						int length = (this.m_PelsPosition.m_aNoDataPelsData.Length > MaxClipRegionCount ? MaxClipRegionCount : this.m_PelsPosition.m_aNoDataPelsData.Length);
						for (int i = 0; i < length; i++)
						{
							Point point = this.m_PelsPosition.m_aNoDataPelsData[i];
							if (region == null)
							{
								// A span (100,130) becomes a strip at x 100 that is 30 pixels wide
								// and runs from fGraphTop to fGraphBottom.
								region = new Region(new Rectangle(point.X, fGraphTop, point.Y - point.X, fGraphBottom - fGraphTop));
							}
							else
							{
								region.Union(new Region(new Rectangle(point.X, fGraphTop, point.Y - point.X, fGraphBottom - fGraphTop)));
							}
						}
					}
					// Graphics.Clip returns a copy, so saving it here lets the exclusion apply
					// only to the fill below.
					Region clip = g.Clip;
					if (region != null)
					{
						g.ExcludeClip(region);
					}
					GraphicsPath graphicsPath = new GraphicsPath();
					graphicsPath.AddLines(this.m_PelsPosition.m_aLineDirectionPelsData);
					g.FillPath(brush, graphicsPath);
					// The clip is restored before the edges are drawn, so the near-vertical edges
					// also appear inside no-data strips.
					g.Clip = clip;
					Pen pen = new Pen(brush);
					this.DrawNearPointLine(g, pen, this.m_PelsPosition.m_aLineDirectionPelsData);
					pen.Dispose();
				}
			}
		}

		/// <summary>
		/// Draws only segments whose endpoints are less than 1 pixel apart in x. For example,
		/// (10.2,5)-(10.7,40) is drawn, but (10,5)-(11,5) is skipped.
		/// </summary>
		protected void DrawNearPointLine(Graphics graph, Pen pen, PointF[] linePels)
		{
			for (int i = 0; i < linePels.Length - 1; i++)
			{
				PointF pointF = linePels[i];
				PointF pointF2 = linePels[i + 1];
				if (Math.Abs(pointF.X - pointF2.X) < 1f)
				{
					graph.DrawLine(pen, pointF, pointF2);
				}
			}
		}

		/// <summary>
		/// Pairs reference line i with m_ReferenceLineInfo[i] for its colour, so the two lists must
		/// stay index-aligned. Each line uses a new pen of width m_BoldLine, with a custom dash
		/// pattern when m_LineStyle is above 0. Lines with fewer than two points are skipped.
		/// </summary>
		protected void DrawReferenceLine(Graphics graph)
		{
			if (this.m_MiddleData != null)
			{
				if (this.m_MiddleData.m_DrawReferenceLine)
				{
					for (int i = 0; i < this.m_PelsPosition.m_ReferenceLinePels.Count; i++)
					{
						if (this.m_PelsPosition.m_ReferenceLinePels[i].Length > 1)
						{
							Pen onePen = new Pen(this.m_MiddleData.m_ReferenceLineInfo[i].LineColor, this.m_Graph.m_BoldLine);
							if (this.m_Graph.m_LineStyle > 0)
							{
								LineStyle lineStyle = new LineStyle();
								onePen.DashStyle = DashStyle.Custom;
								onePen.DashPattern = lineStyle.GetLineStyle(this.m_Graph.m_LineStyle);
							}
							graph.DrawLines(onePen, this.m_PelsPosition.m_ReferenceLinePels[i]);
						}
					}
				}
			}
		}

		/// <summary>
		/// With one point, this fills a 4x4 square centred on it; a point at (50,20) gives the
		/// rectangle (48,18,4,4). With more points, it draws a segment to the next point, or the
		/// same square if both points coincide. In that case nPartStartPos+1 must be a valid index.
		/// </summary>
		protected void DrawOnePointRect(Graphics g, Pen pen, Point[] pPels, int nPartStartPos, int nCheckCount)
		{
			if (nCheckCount > 0)
			{
				bool drawSquare = false;
				if (nCheckCount == 1)
				{
					drawSquare = true;
				}
				else if (pPels[nPartStartPos].X != pPels[nPartStartPos + 1].X || pPels[nPartStartPos].Y != pPels[nPartStartPos + 1].Y)
				{
					g.DrawLine(pen, pPels[nPartStartPos].X, pPels[nPartStartPos].Y, pPels[nPartStartPos + 1].X, pPels[nPartStartPos + 1].Y);
				}
				else
				{
					drawSquare = true;
				}
				if (drawSquare)
				{
					SolidBrush brush = new SolidBrush(pen.Color);
					Rectangle rect = new Rectangle(pPels[nPartStartPos].X - 2, pPels[nPartStartPos].Y - 2, 4, 4);
					g.FillRectangle(brush, rect);
				}
			}
		}

		/// <summary>
		/// Each marker sits in a sharpSize box centred on its point; size 8 at (50,20) gives
		/// (46,16,8,8). Fill mode paints with the brush, and any other mode outlines with the pen.
		/// Any type other than RECTANGLE, ROTUNDITY or TRIANGLE draws a star. Compositing quality
		/// is raised for the markers and then put back as it was.
		/// </summary>
		public static void DrawLineAndSharp(Point[] pPels, Graphics g, Pen pen, Brush brush, bool isDrawLine, bool isDrawSharp, SHARP_TYPR sharpType, SHARP_RENDERTYPE sharpRenderType, float sharpSize)
		{
			if (isDrawLine && pPels.Length > 1)
			{
				g.DrawLines(pen, pPels);
			}
			if (!isDrawSharp || sharpType == SHARP_TYPR.Non || pPels.Length < 1)
			{
				return;
			}
			CompositingQuality compositingQuality = g.CompositingQuality;
			if (compositingQuality != CompositingQuality.HighQuality)
			{
				g.CompositingQuality = CompositingQuality.HighQuality;
			}
			float halfSize = sharpSize / 2f;
			if (sharpRenderType == SHARP_RENDERTYPE.Fill)
			{
				for (int i = 0; i < pPels.Length; i++)
				{
					float markerX = pPels[i].X - halfSize;
					float markerY = pPels[i].Y - halfSize;
					if (sharpType == SHARP_TYPR.RECTANGLE)
					{
						g.FillRectangle(brush, markerX, markerY, sharpSize, sharpSize);
					}
					else if (sharpType == SHARP_TYPR.ROTUNDITY)
					{
						g.FillEllipse(brush, markerX, markerY, sharpSize, sharpSize);
					}
					else if (sharpType == SHARP_TYPR.TRIANGLE)
					{
						GraphicsPath trianglePath = DrawLineBase.GetTrianglePath(sharpSize, pPels[i].X, pPels[i].Y);
						g.FillPath(brush, trianglePath);
					}
					else
					{
						GraphicsPath starGraphicsPath = DrawLineBase.GetStarGraphicsPath(sharpSize, pPels[i].X, pPels[i].Y);
						g.FillPath(brush, starGraphicsPath);
					}
				}
			}
			else
			{
				for (int i = 0; i < pPels.Length; i++)
				{
					float x = pPels[i].X - halfSize;
					float y = pPels[i].Y - halfSize;
					if (sharpType == SHARP_TYPR.RECTANGLE)
					{
						g.DrawRectangle(pen, x, y, sharpSize, sharpSize);
					}
					else if (sharpType == SHARP_TYPR.ROTUNDITY)
					{
						g.DrawEllipse(pen, x, y, sharpSize, sharpSize);
					}
					else if (sharpType == SHARP_TYPR.TRIANGLE)
					{
						GraphicsPath trianglePath2 = DrawLineBase.GetTrianglePath(sharpSize, pPels[i].X, pPels[i].Y);
						g.DrawPath(pen, trianglePath2);
					}
					else
					{
						GraphicsPath starGraphicsPath2 = DrawLineBase.GetStarGraphicsPath(sharpSize, pPels[i].X, pPels[i].Y);
						g.DrawPath(pen, starGraphicsPath2);
					}
				}
			}
			if (g.CompositingQuality != compositingQuality)
			{
				g.CompositingQuality = compositingQuality;
			}
		}

		protected void GetIsDrawSharpAndSharpType(bool isSelectLineOrSignlePoint, out bool isDrawSharp, out SHARP_TYPR sharpType)
		{
			DrawLineBase.GetIsDrawSharpAndSharpType(isSelectLineOrSignlePoint, this.m_SingleLineArea, out isDrawSharp, out sharpType);
		}

		/// <summary>
		/// A selected line or single point always gets markers, and ROTUNDITY replaces Non so
		/// DrawLineAndSharp still draws them. Otherwise the area's own settings apply.
		/// </summary>
		public static void GetIsDrawSharpAndSharpType(bool isSelectLineOrSignlePoint, SingleLineArea lineArea, out bool isDrawSharp, out SHARP_TYPR sharpType)
		{
			if (isSelectLineOrSignlePoint)
			{
				isDrawSharp = true;
				if (lineArea.m_SharpType == SHARP_TYPR.Non)
				{
					sharpType = SHARP_TYPR.ROTUNDITY;
					return;
				}
				sharpType = lineArea.m_SharpType;
				return;
			}
			isDrawSharp = lineArea.m_IsDrawSharp;
			sharpType = lineArea.m_SharpType;
		}

		protected void GetPenBrush(bool isSelectLineOrSignlePoint, Pen pen, out Brush drawBrush, out Pen drawPen)
		{
			DrawLineBase.GetPenBrush(isSelectLineOrSignlePoint, pen, this.m_Graph, this.m_SingleLineArea, out drawBrush, out drawPen);
		}

		/// <summary>
		/// A selection gets red at width m_SelectBoldLine. Otherwise the marker colour is
		/// m_SharpColor, or the pen's colour when that is empty, and the width is copied from the
		/// given pen. Every path allocates new objects.
		/// </summary>
		public static void GetPenBrush(bool isSelectLineOrSignlePoint, Pen pen, GraphAttribute graphAttri, SingleLineArea lineArea, out Brush drawBrush, out Pen drawPen)
		{
			if (isSelectLineOrSignlePoint)
			{
				drawBrush = new SolidBrush(Color.Red);
				drawPen = new Pen(drawBrush, graphAttri.m_SelectBoldLine);
				return;
			}
			if (DrawLineBase.IsColorEqualEmpty(lineArea.m_SharpColor))
			{
				drawBrush = new SolidBrush(pen.Color);
			}
			else
			{
				drawBrush = new SolidBrush(lineArea.m_SharpColor);
			}
			drawPen = new Pen(drawBrush, pen.Width);
		}

		/// <summary>
		/// Compares only the four channel values, not the named-colour state that Color's ==
		/// operator also checks. A colour built from the same ARGB values as Color.Empty therefore
		/// counts as empty.
		/// </summary>
		private static bool IsColorEqualEmpty(Color color)
		{
			return color.B == Color.Empty.B && color.G == Color.Empty.G && color.A == Color.Empty.A && color.R == Color.Empty.R;
		}

		/// <summary>
		/// Setting the parameters to null affects only the local copies, not the caller's
		/// variables.
		/// </summary>
		public static void DisposePenBrush(Pen pen, Brush brush)
		{
			if (pen != null)
			{
				pen.Dispose();
				pen = null;
			}
			if (brush != null)
			{
				brush.Dispose();
				brush = null;
			}
		}

		/// <summary>
		/// Scales a 135x130 design box by sharpSize/135 and links the five tips in pentagram order.
		/// For sharpSize 13.5 the scale is 0.1, giving a top at y-6.5, feet at y+6.5 and x±4.75,
		/// and arms at y-1 and x±6.75.
		/// </summary>
		private static GraphicsPath GetStarGraphicsPath(float sharpSize, int x, int y)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			float scale = sharpSize / 135f;
			PointF pointF3 = new PointF(x - 95f * scale / 2f, y + 130f * scale / 2f);
			PointF pointF = new PointF(x, y - 130f * scale / 2f);
			PointF pointF2 = new PointF(x + 95f * scale / 2f, y + 130f * scale / 2f);
			float y2 = y + 130f * scale / 2f - 75f * scale;
			PointF pointF4 = new PointF(x - 135f * scale / 2f, y2);
			PointF pointF5 = new PointF(x + 135f * scale / 2f, y2);
			graphicsPath.AddLine(pointF3, pointF);
			graphicsPath.AddLine(pointF, pointF2);
			graphicsPath.AddLine(pointF2, pointF4);
			graphicsPath.AddLine(pointF4, pointF5);
			graphicsPath.AddLine(pointF5, pointF3);
			return graphicsPath;
		}

		/// <summary>
		/// Builds an upward triangle of width and height sharpSize centred on (x,y). The third line
		/// returns to the apex, which closes the outline.
		/// </summary>
		private static GraphicsPath GetTrianglePath(float sharpSize, int x, int y)
		{
			float halfSize = sharpSize / 2f;
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF pointF = new PointF(x, y - halfSize);
			PointF pointF2 = new PointF(x - halfSize, y + halfSize);
			PointF pointF3 = new PointF(x + halfSize, y + halfSize);
			graphicsPath.AddLine(pointF, pointF2);
			graphicsPath.AddLine(pointF2, pointF3);
			graphicsPath.AddLine(pointF3, pointF);
			return graphicsPath;
		}
	}
}
