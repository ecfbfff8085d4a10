/*
 * Draws the fit-selection icons, the line-move control on the Y pole and the labelled guide lines
 * onto a graph surface, taking every position from m_PelsPosition and colours from m_Graph. Fit
 * paints five bordered icons. The GetLocal*Fit methods return the rectangles of four of them under
 * the same display condition, so hit tests match what was drawn. Neither side does anything when
 * the zoom-X flag is off or the chart is not an XY chart. The drawing methods only read geometry
 * already stored in m_PelsPosition.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Display
{
	/// <summary>
	///     グラフの詳細なパラメータ管理クラス
	///     右クリックメニューの「詳細設定」より設定できる詳細な設定の名称及び値が保存されている
	/// </summary>
	public partial class DrawInformation : IDrawInformation
	{
		/// <summary>
		/// Wraps the bitmap's GDI icon handle from GetHicon in an Icon via Icon.FromHandle.
		/// </summary>
		private Icon GetIcon(Bitmap bitMap)
		{
			IntPtr ptr = bitMap.GetHicon();
			return Icon.FromHandle(ptr);
		}

		/// <summary>
		/// フィットアイコンを表示する
		/// </summary>
		/// <param name="graph"></param>
		public override void Fit(Graphics graph)
		{
			// Returns without drawing when the position, line-area or graph object is absent;
			// m_Graph supplies the unselected border colour.
			if (m_SingleLineArea == null)
				return;
			if (m_PelsPosition == null)
				return;
			if (m_Graph == null)
				return;

			int left = 0;
			int top = 0;
			int width = 0;
			int height = 0;
			// Border argument shared by all five icon borders; every icon also uses the same
			// m_nFitWidth by m_nFitHeight size.
			int border = 5;
			Color clr = m_Graph.ZoomGrid;

			if (m_PelsPosition.m_bShowZoomX && m_MiddleData.m_nXYChart)
			{
				// The calibration type picks which icon gets a red border: 1 RP fit, 0 line fit, 2
				// cycle fit, 3 Tafel fit, 4 peak analysis; any other value leaves all five in the
				// ZoomGrid colour.
				int calibrationType = m_Condition.m_CalibrationType;
				Color selClr = Color.Red;

				left = m_PelsPosition.m_ipRPFitValue.X;
				top = m_PelsPosition.m_ipRPFitValue.Y;
				width = m_PelsPosition.m_nFitWidth; height = m_PelsPosition.m_nFitHeight;
				DrawBorder(left, top, width, height, border, graph, calibrationType == 1 ? selClr : clr);
				// The icon is drawn at the border's top-left corner after the border, so it sits
				// on top of it.
				graph.DrawIcon(Properties.Resources.rp_fitIcon, left, top);

				left = m_PelsPosition.m_ipLineFitValue.X;
				top = m_PelsPosition.m_ipLineFitValue.Y;
				DrawBorder(left, top, width, height, border, graph, calibrationType == 0 ? selClr : clr);
				graph.DrawIcon(Properties.Resources.line_fitIcon, left, top);

				left = m_PelsPosition.m_ipCycleFitValue.X;
				top = m_PelsPosition.m_ipCycleFitValue.Y;
				DrawBorder(left, top, width, height, border, graph, calibrationType == 2 ? selClr : clr);
				graph.DrawIcon(Properties.Resources.cycle_fitIcon, left, top);

				left = m_PelsPosition.m_ipTafelFitValue.X;
				top = m_PelsPosition.m_ipTafelFitValue.Y;
				DrawBorder(left, top, width, height, border, graph, calibrationType == 3 ? selClr : clr);
				graph.DrawIcon(Properties.Resources.tafel_fitIcon, left, top);

				left = m_PelsPosition.m_ipPeakAnalysisValue.X;
				top = m_PelsPosition.m_ipPeakAnalysisValue.Y;
				DrawBorder(left, top, width, height, border, graph, calibrationType == 4 ? selClr : clr);
				graph.DrawIcon(Properties.Resources.peak_analysisIcon, left, top);
			}
		}

		/// <summary>
		/// RPFitの位置及び大きさを返却する
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public override bool GetLocalRPFit(out Rectangle rect)
		{
			// Each failing guard sets rect to an empty rectangle, because an out parameter must be
			// assigned even when returning false.
			if (m_PelsPosition == null)
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}
			if (m_SingleLineArea == null)
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}
			// Like Fit, which shows the icons only when m_bShowZoomX is set and the chart is an
			// XY chart, this getter checks the same condition, so a rectangle is returned only
			// for an icon that was drawn.
			if (!(m_PelsPosition.m_bShowZoomX && m_MiddleData.m_nXYChart))
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}

			// The rectangle uses the shared fit icon size, matching the area where Fit draws the
			// RP icon.
			Point pt = m_PelsPosition.m_ipRPFitValue;
			int width = m_PelsPosition.m_nFitWidth; int height = m_PelsPosition.m_nFitHeight;
			rect = new Rectangle(pt.X, pt.Y, width, height);
			return true;
		}

		/// <summary>
		/// LineFitの位置及び大きさを返却する
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public override bool GetLocalLineFit(out Rectangle rect)
		{
			if (m_PelsPosition == null)
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}
			if (m_SingleLineArea == null)
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}
			if (!(m_PelsPosition.m_bShowZoomX && m_MiddleData.m_nXYChart))
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}

			// Same as GetLocalRPFit, but uses the line fit icon position.
			Point pt = m_PelsPosition.m_ipLineFitValue;
			int width = m_PelsPosition.m_nFitWidth; int height = m_PelsPosition.m_nFitHeight;
			rect = new Rectangle(pt.X, pt.Y, width, height);
			return true;
		}

		/// <summary>
		/// CycleFitの位置及び大きさを返却する
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public override bool GetLocalCycleFit(out Rectangle rect)
		{
			if (m_PelsPosition == null)
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}
			if (m_SingleLineArea == null)
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}
			if (!(m_PelsPosition.m_bShowZoomX && m_MiddleData.m_nXYChart))
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}

			// Same as GetLocalRPFit, but uses the cycle fit icon position.
			Point pt = m_PelsPosition.m_ipCycleFitValue;
			int width = m_PelsPosition.m_nFitWidth; int height = m_PelsPosition.m_nFitHeight;
			rect = new Rectangle(pt.X, pt.Y, width, height);
			return true;
		}

		/// <summary>
		/// TafelFitの位置及び大きさを返却する
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public override bool GetLocalTafelFit(out Rectangle rect)
		{
			if (m_PelsPosition == null)
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}
			if (m_SingleLineArea == null)
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}
			if (!(m_PelsPosition.m_bShowZoomX && m_MiddleData.m_nXYChart))
			{
				rect = new Rectangle(0, 0, 0, 0);
				return false;
			}

			// Same as GetLocalRPFit, but uses the Tafel fit icon position.
			Point pt = m_PelsPosition.m_ipTafelFitValue;
			int width = m_PelsPosition.m_nFitWidth; 
            int height = m_PelsPosition.m_nFitHeight;
			rect = new Rectangle(pt.X, pt.Y, width, height);
			return true;
		}

		/// <summary>
		/// ライン移動のボタンを表示する
		/// </summary>
		/// <param name="g"></param>
		public override void DrawLineMoveBtn(Graphics g)
		{
			if (!m_PelsPosition.m_bShowYPole)
				return;

			System.Drawing.Drawing2D.SmoothingMode oldMode = g.SmoothingMode;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

			// The four corners form a 4-pixel-wide strip centred on the buttons, running from the
			// top of the up button to the bottom of the down button; an up rect at X 100 with
			// width 10 gives top corners at x 103 and 107.
			PointF[] ptTri = new PointF[4];
			ptTri[0] = new PointF(m_PelsPosition.m_rtLineMoveUp.X + m_PelsPosition.m_rtLineMoveUp.Width / 2.0f - 2, m_PelsPosition.m_rtLineMoveUp.Y);
			ptTri[1] = new PointF(m_PelsPosition.m_rtLineMoveUp.X + m_PelsPosition.m_rtLineMoveUp.Width / 2.0f + 2, m_PelsPosition.m_rtLineMoveUp.Y);
			ptTri[2] = new PointF(m_PelsPosition.m_rtLineMoveDown.X + m_PelsPosition.m_rtLineMoveDown.Width / 2.0f + 2, m_PelsPosition.m_rtLineMoveDown.Bottom);
			ptTri[3] = new PointF(m_PelsPosition.m_rtLineMoveDown.X + m_PelsPosition.m_rtLineMoveDown.Width / 2.0f - 2, m_PelsPosition.m_rtLineMoveDown.Bottom);
			// The gradient runs between the two top corners, so it shades across the strip's width
			// from light to dark gray.
			Brush trigb = new System.Drawing.Drawing2D.LinearGradientBrush(ptTri[0], ptTri[1], Color.LightGray, Color.DarkGray);
			g.FillPolygon(trigb, ptTri);

			// The pole mark is first filled with the axis colour, then overlaid by an inset band
			// in the X coordinate colour.
			g.FillRectangle(new SolidBrush(m_Graph.m_clrAxis), m_PelsPosition.m_rtMarkOnPole);

			RectangleF rcCoodX = new RectangleF();
			// The band is inset by a tenth of the width on each side: a width of 20 gives X + 2
			// and a band width of 16.
			rcCoodX.X = m_PelsPosition.m_rtMarkOnPole.X + m_PelsPosition.m_rtMarkOnPole.Width / 10.0f;
			rcCoodX.Y = m_PelsPosition.m_rtMarkOnPole.Y;
			rcCoodX.Width = m_PelsPosition.m_rtMarkOnPole.Width * 4.0f / 5.0f;
			rcCoodX.Height = m_PelsPosition.m_rtMarkOnPole.Height;
			g.FillRectangle(new SolidBrush(m_Graph.m_clrCoordX), rcCoodX);

			// Restores the caller's smoothing mode so later drawing is unaffected.
			g.SmoothingMode = oldMode;
		}

		/// <summary>
		/// ガイド線を表示する
		/// </summary>
		/// <param name="graph"></param>
		public override void DrawGuideLine(Graphics graph)
		{
			Pen p = new Pen(m_Graph.m_clrGrid, m_Graph.m_BoldGrid);
			// A positive grid line style switches the pen to a custom dash pattern from LineStyle;
			// zero or less keeps a solid line.
			if (m_Graph.m_LineStyleGrid > 0)
			{
				LineStyle ls = new LineStyle();
				p.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
				p.DashPattern = ls.GetLineStyle(m_Graph.m_LineStyleGrid);
			}

			SolidBrush stringA = new SolidBrush(Color.FromArgb(255, 0, 0));
			int bExist;

			// m_lstFVAPels holds consecutive start/end pairs, so Count / 2 lines are drawn and an
			// odd trailing point is ignored; m_lstA needs an entry for each pair.
			for (bExist = 0; bExist < m_PelsPosition.m_lstFVAPels.Count / 2; bExist++)
			{
				Point pt1, pt2, ptTextTmp;
				pt1 = m_PelsPosition.m_lstFVAPels[(bExist * 2) + 0];
				pt2 = m_PelsPosition.m_lstFVAPels[(bExist * 2) + 1];

				GraphUtility.DrawLine(graph, p, pt1.X, pt1.Y, pt2.X, pt2.Y);

				ptTextTmp = new Point();
				// The label anchor is the integer midpoint of the line: (10,20) to (15,40) gives
				// (12,30).
				ptTextTmp.X = pt1.X + (pt2.X - pt1.X) / 2;
				ptTextTmp.Y = pt1.Y + (pt2.Y - pt1.Y) / 2;

				// When the label is empty, only the line is drawn.
				if (m_PelsPosition.m_lstA[bExist] != "")
				{
					GraphUtility.DrawItemTextHorizontal(
						graph
						, m_PelsPosition.m_lstA[bExist]
						, m_Graph.m_lfCoordY
						, stringA
						, ptTextTmp);
				}
			}

			// The second set, taken from m_lstFVSPels with labels in m_lstS, is drawn the same way
			// with the same pen, but in blue text instead of red.
			SolidBrush stringS = new SolidBrush(Color.FromArgb(0, 0, 255));
			for (int i = 0; i < m_PelsPosition.m_lstFVSPels.Count / 2; i++)
			{
				Point pt1, pt2, ptTextTmp;
				pt1 = m_PelsPosition.m_lstFVSPels[(i * 2) + 0];
				pt2 = m_PelsPosition.m_lstFVSPels[(i * 2) + 1];

				GraphUtility.DrawLine(graph, p, pt1.X, pt1.Y, pt2.X, pt2.Y);

				ptTextTmp = new Point();
				ptTextTmp.X = pt1.X + (pt2.X - pt1.X) / 2;
				ptTextTmp.Y = pt1.Y + (pt2.Y - pt1.Y) / 2;

				if (m_PelsPosition.m_lstS[i] != "")
				{
					GraphUtility.DrawItemTextHorizontal(
						graph
						, m_PelsPosition.m_lstS[i]
						, m_Graph.m_lfCoordY
						, stringS
						, ptTextTmp);
				}
			}
		}
	}

}
