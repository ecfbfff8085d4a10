/*
 * Draws one horizontal chart area's sample line and jump data onto a window handle through GDI+.
 * ShowData strokes a polyline in the graph attribute's colour and width, with an optional custom
 * dash. It redraws the cursor when the cursor lies left of the line. ShowJumpData masks the status
 * and cursor-value boxes, fills the jump shape and links only near-vertical neighbours. Both pass
 * points through ConvertPoints, which shifts them down 25 pixels when a title is drawn and keeps
 * the result in a reused buffer field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DisplayCommon;

namespace Display
{
	public class ShowSampleData
	{
		//一つの横のデータ描画エリアを表現
		public Chat m_Chat;
		public GraphAttribute m_GraphAttribute;
		public SingleLineArea m_LineArea;
		public PelsPosition m_PelsPosition;
		public DrawGraph m_DrawGraph;
		//カーソル
		public CURSOR m_Cursor;


		//単に再描画する場合の線のPels
		protected Point[] m_SampleDataPels;
		//ジャンプした後に再描画する場合の線のPels
		protected PointF[] m_JumpDataPels;

		/// <summary>
		/// このオブジェクトに対応するエリアにデータを表示する
		/// Chat,DrawGraphのスレッドセーフを適切に提供する必要がある
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="aLinePels"></param>
		public virtual void ShowData(IntPtr hWnd, Point[] aLinePels)
		{
			Graphics g = null;
			Pen linePen = null;
			try
			{
				g = Graphics.FromHwnd(hWnd);
				if (g == null)
				{
					return;
				}
				// DrawLines needs at least two points, so shorter input draws nothing. The finally
				// block still disposes the Graphics.
				if (aLinePels == null || aLinePels.Length < 2)
				{
					return;
				}
				linePen = new Pen(m_GraphAttribute.GetLineColor(), m_GraphAttribute.m_BoldLine);
				// A style of zero or less keeps the solid pen. A positive value picks a custom
				// dash pattern from LineStyle.
				if (m_GraphAttribute.m_LineStyle > 0)
				{
					LineStyle styleInfo = new LineStyle();
					linePen.DashStyle = DashStyle.Custom;
					linePen.DashPattern = styleInfo.GetLineStyle(m_GraphAttribute.m_LineStyle);
				}

				g.DrawLines(linePen, ConvertPoints(aLinePels, ref m_SampleDataPels));

				//カーソルが線の左端より左にある場合はカーソルを描き直す
				if (m_Cursor.IsPelsLeftCursorX(aLinePels[0].X) &&
					this.m_DrawGraph != null)
				{
					// The cursor is drawn in unshifted coordinates, so translating by 25 keeps it
					// aligned with the shifted line. ResetTransform then clears the offset.
					if (m_Chat.m_IsDrawTitle)
					{
						//タイトル分下にずらして描画する
						g.TranslateTransform(0, 25);
						this.m_DrawGraph.DrawCursor(g);
						g.ResetTransform();
					}
					else
					{
						this.m_DrawGraph.DrawCursor(g);
					}
				}
			}
			finally
			{
				if (linePen != null)
				{
					linePen.Dispose();
				}
				if (g != null)
				{
					g.Dispose();
				}
			}
		}
		/// <summary>
		/// このオブジェクトに対応するエリアにジャンプデータを表示する
		/// Chat,DrawGraphのスレッドセーフを適切に提供する必要がある
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="aLinePels"></param>
		public virtual void ShowJumpData(IntPtr hWnd, PointF[] aLinePels)
		{
			Graphics g = null;
			try
			{
				g = Graphics.FromHwnd(hWnd);
				if (g == null)
				{
					return;
				}

				int nLeftValue = 0;
				int nRightValue = 0;
				int nTopValue = 0;
				int nBottomValue = 0;
				//システムのステータス表示欄
				nLeftValue = m_LineArea.m_SingleRect.Left + m_PelsPosition.m_ipStatDisValue.X;
				nTopValue = m_LineArea.m_SingleRect.Top + m_PelsPosition.m_ipStatDisValue.Y;
				nRightValue = nLeftValue + m_PelsPosition.m_nStatWidth;
				nBottomValue = nTopValue + m_PelsPosition.m_nStatHeight;
				Rectangle statRect = new Rectangle(nLeftValue, nTopValue,
						nRightValue - nLeftValue, nBottomValue - nTopValue);

				//カーソル値の表示欄
				nLeftValue = m_LineArea.m_SingleRect.Left + m_PelsPosition.m_ipCursorDisValue.X;
				nTopValue = m_LineArea.m_SingleRect.Top + m_PelsPosition.m_ipCursorDisValue.Y;
				nRightValue = nLeftValue + m_PelsPosition.m_nTextWidth;
				nBottomValue = nTopValue + m_PelsPosition.m_nTextHeight;
				Rectangle cursorRect = new Rectangle(nLeftValue, nTopValue,
						nRightValue - nLeftValue, nBottomValue - nTopValue);

				//表示欄には描画しない
				using (Region rgn = new Region(statRect))
				{
					rgn.Union(cursorRect);
					// The fill and the connecting lines below are clipped out of both text boxes.
					g.ExcludeClip(rgn);
				}

				using (Brush graphBrush = new SolidBrush(m_GraphAttribute.GetLineColor()))
				{
					using (Pen linePen = new Pen(graphBrush))
					{
						PointF[] aDirectionPels = m_PelsPosition.m_aLineDirectionPelsData;
						using (GraphicsPath path = new GraphicsPath())
						{
							PointF[] aSumPointF = null;
							if (aDirectionPels != null && aDirectionPels.Length > 0)
							{
								//ジャンプデータと一つにまとめて、一つのセグメントにして描画する
								aSumPointF = new PointF[aLinePels.Length + 2];
								// The two middle direction points bracket the jump points. With
								// six direction points, indices 2 and 3 become the first and last
								// entries, around a copy of aLinePels.
								aSumPointF[0] = aDirectionPels[(aDirectionPels.Length / 2) - 1];
								Array.Copy(aLinePels, 0, aSumPointF, 1, aLinePels.Length);
								aSumPointF[aSumPointF.Length - 1] = aDirectionPels[(aDirectionPels.Length / 2)];
							}
							else
							{
								aSumPointF = aLinePels;
							}
							// The return value is ignored; the path reads m_JumpDataPels, which
							// holds either the shifted copy or aSumPointF itself.
							ConvertPoints(aSumPointF, ref m_JumpDataPels);
							path.AddLines(m_JumpDataPels);
							g.FillPath(graphBrush, path);
							DrawNearPointLine(g, linePen, m_JumpDataPels);
						}
					}
				}
			}
			finally
			{
				if (g != null)
				{
					g.Dispose();
				}
			}
		}
		/// <summary>
		/// 隣り合う点のX座標の差が1未満の箇所（ジャンプ箇所）だけを線で結ぶ
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="pen">Pelsベースの箇所を引くのなら、penもPelsベースで作成しておくこと</param>
		/// <param name="linePels"></param>
		private void DrawNearPointLine(Graphics graph, Pen pen, PointF[] linePels)
		{
			// Only pairs whose X values differ by less than 1 are joined. For
			// (10,5),(10.5,20),(12,20), the first pair (0.5 apart) is drawn and the second (1.5
			// apart) is skipped.
			for (int i = 0; i < linePels.Length - 1; i++)
			{
				PointF pp1 = linePels[i];
				PointF pp2 = linePels[i + 1];

				float ip1X = pp1.X;
				float ip2X = pp2.X;

				//差が1未満の場合だけ結線する
				if (Math.Abs(ip1X - ip2X) < 1)
				{
					graph.DrawLine(pen, pp1, pp2);
				}
			}
		}

		/// <summary>
		/// チャートにタイトルがある場合、座標を下にずらした配列に変換する
		/// タイトルがない場合は、与えられた配列をそのまま使う
		/// </summary>
		/// <param name="points"></param>
		/// <param name="convertPoints"></param>
		/// <returns></returns>
		protected Point[] ConvertPoints(Point[] points, ref Point[] convertPoints)
		{
			//チャートにタイトルがない場合
			if (!m_Chat.m_IsDrawTitle)
			{
				// No copy is made here, so the buffer field and the caller share one array.
				convertPoints = points;
				return points;
			}
			// Null or empty input is returned unchanged, and the buffer is left as it was.
			if (points == null || points.Length == 0)
			{
				return points;
			}
			if (convertPoints == null || convertPoints.Length != points.Length)
			{
				convertPoints = new Point[points.Length];
			}

			//下にオフセットをかける
			const int nyOffset = 25;
			for (int i = 0; i < points.Length; i++)
			{
				Point p1 = points[i];
				// Point is a struct, so only the copy moves and the input array is untouched. For
				// example, (3,7) becomes (3,32).
				p1.Y += nyOffset;
				convertPoints[i] = p1;
			}
			return convertPoints;
		}

		/// <summary>
		/// チャートにタイトルがある場合、座標を下にずらした配列に変換する
		/// タイトルがない場合は、与えられた配列をそのまま使う
		/// </summary>
		/// <param name="points"></param>
		/// <param name="convertPoints"></param>
		/// <returns></returns>
		protected PointF[] ConvertPoints(PointF[] points, ref PointF[] convertPoints)
		{
			//チャートにタイトルがない場合
			if (!m_Chat.m_IsDrawTitle)
			{
				convertPoints = points;
				return points;
			}
			if (points == null || points.Length == 0)
			{
				return points;
			}
			if (convertPoints == null || convertPoints.Length != points.Length)
			{
				convertPoints = new PointF[points.Length];
			}

			//下にオフセットをかける
			const float nyOffset = 25;
			for (int i = 0; i < points.Length; i++)
			{
				PointF p1 = points[i];
				p1.Y += nyOffset;
				convertPoints[i] = p1;
			}
			return convertPoints;
		}
	}
}
