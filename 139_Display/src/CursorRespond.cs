/*
 * Turns mouse presses, drags and arrow keys on a chart line into numbered Command objects, which
 * it passes to the owning Chat through ReceiveOperateID. The setters supply the drawing helper,
 * pixel position, line area, parent Chat and condition, and the handlers need them before they
 * run. LButtonDown decides what a press grabs: a cursor pair, a side cursor or the active cursor.
 * It then sets the drag flag, and MouseMove moves whatever was grabbed. With nothing held,
 * MouseMove only changes the mouse pointer shape, and LButtonUp clears the drag state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Display
{
	/// <summary>
	/// 数据光标操作类
	/// </summary>
	public class CursorRespond : IRespond
	{
		/// <summary>
		/// Set by a press that grabbed something and cleared by LButtonUp; MouseMove moves cursors
		/// only while it is true.
		/// </summary>
		bool m_selectdrag;

		/// <summary>
		/// Holds the value the Chat writes back for a side-frequency press; it is nonzero when a
		/// side cursor was hit, and LButtonUp resets it to 0.
		/// </summary>
		int m_nSideCursorIndex;

		/// <summary>
		/// Offset from the press point to the held pair's reference cursor, so the pair does not
		/// jump to the mouse. For example, pressing at X 215 with the reference cursor at X 200
		/// stores 15, and the pair then trails the mouse by 15 pixels.
		/// </summary>
		int m_nPelsDelta;

		IDrawCursor m_DrawCursor;

		/// <summary>
		/// Pair hit by the press: 0 is measured against cursor 0, 1 against cursor 2, and -1 means
		/// no pair is held.
		/// </summary>
		int m_nPairCursorIndex;

		CURSOR m_Cursor;

		PelsPosition m_PelsPosition;

		SingleLineArea m_LineArea;

		Condition m_Condition;

		Chat m_Chat;

        public bool m_bIsXYRecorder;

		public CursorRespond()
		{
			m_nPelsDelta = 0;
			// -1 means no cursor pair is being dragged.
			m_nPairCursorIndex = -1;
		}

		public void SetDrawCursor(IDrawCursor DrawCursor)
		{
			m_DrawCursor = DrawCursor;
		}

		public void SetPelsPosition(PelsPosition pelsposition)
		{
			m_PelsPosition = pelsposition;
		}

		public void SetLineArea(SingleLineArea LineArea)
		{
			m_LineArea = LineArea;
		}

		public void SetParent(Chat parent)
		{
			m_Chat = parent;
		}

		public void SetCondition(Condition condition)
		{
			m_Condition = condition;
			// The condition's cursor is cached here; the handlers use m_Cursor without checking it
			// for null, so this must run before any input arrives.
			m_Cursor = m_Condition.m_Cursor;
		}



		public override bool LButtonDown(Point point, IntPtr pWnd)
		{
			if (m_LineArea == null || m_DrawCursor == null || m_Chat == null)
			{
				return false;
			}

			// Every press starts with no pair held.
			m_nPairCursorIndex = -1;

			if (m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_DOUBLE
				|| m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_FOUR
				|| m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_THREE)
			{
				//检测该指定点是否已经落在同时激活的光标点击范围内
				int nCursorIndex = m_DrawCursor.GetNearestCursor(point.X);

				// A press that is not near a single cursor line can still fall inside a pair's
				// span, so the pair is looked up only in that case.
				if (nCursorIndex == -1)
				{
					m_nPairCursorIndex = m_DrawCursor.GetCursorPairIndex(point);

					if (m_nPairCursorIndex == 0)
					{
						m_nPelsDelta = point.X - m_Cursor.GetCursorPels(0).X;
					}
					else if (m_nPairCursorIndex == 1)
					{
						m_nPelsDelta = point.X - m_Cursor.GetCursorPels(2).X;
					}

					// Grabbing a pair skips the single-cursor placement below.
					if (m_nPairCursorIndex != -1)
					{
						m_selectdrag = true;
						return true;
					}
				}

				// A press on an inactive cursor sends that cursor's line and index, then still
				// goes on to the placement below.
				if (nCursorIndex >= 0 && !m_Cursor.IsActiveCursor(nCursorIndex))
				{
					//操作只对当前的Chat窗口有效
					m_Chat.ReceiveOperateID(new Command(110, m_LineArea.GetLineIndex(), nCursorIndex, 0));
					m_selectdrag = true;
				}
			}

			if (m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ)
			{
				Point Graphpt = Point.Empty;
				Graphpt.X = point.X - m_LineArea.m_SingleRect.Left;
				Graphpt.Y = point.Y - m_LineArea.m_SingleRect.Top;
				Command cmd = new Command(156);
				cmd.m_wParam = Graphpt;
				m_Chat.ReceiveOperateID(cmd);
				// The Chat writes its answer back into m_wParam, so it is read after the call. A
				// nonzero result ends the press here without placing a cursor.
				m_nSideCursorIndex = (int)cmd.m_wParam;

				if (m_nSideCursorIndex != 0)
				{
					return true;
				}
			}

			if (m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_NONE)
			{
				return false;
			}

			// The graph box runs from the front graph's left edge to the back graph's right edge,
			// and from the back graph's top to the front graph's bottom.
			Rectangle Graph = new Rectangle(m_LineArea.GetFGraphLeft(), 
				m_LineArea.GetBGraphTop(),
				m_LineArea.GetBGraphRight() - m_LineArea.GetFGraphLeft(),
				m_LineArea.GetFGraphBottom() - m_LineArea.GetBGraphTop());
			if (!Graph.Contains(point))
			{
				return false;
			}

			Point ipPos = Point.Empty;
			ipPos.X = point.X;
			ipPos.Y = point.Y;
			// Command positions are relative to the line area's rectangle. A press at (250, 80)
			// with the rectangle at (50, 30) sends (200, 50).
			ipPos.X -= m_LineArea.m_SingleRect.Left;
			ipPos.Y -= m_LineArea.m_SingleRect.Top;

			CURSOR_MOVE Location_Move = new CURSOR_MOVE();
			Location_Move.ipPos = ipPos;
			// False here and true in MouseMove separate placing a cursor from dragging it.
			Location_Move.bCursorMove = false;
			Location_Move.nCursorIndex = m_Cursor.GetActiveCursorIndex();

			Command SetCursor
				= new Command(130, m_LineArea.GetLineIndex(),
				Location_Move, m_LineArea.m_SingleRect);

			m_Chat.ReceiveOperateID(SetCursor);

			m_selectdrag = true;
			return true;
		}

		public override bool RButtonDown(Point point, IntPtr pWnd)
		{
			return false;
		}

		public override bool LButtonDblClk(Point point, IntPtr pWnd)
		{
			return false;
		}

		public override bool MouseMove(Point point, IntPtr pWnd)
		{
			if (m_Chat == null)
			{
				return false;
			}

			// While the pixel position's direction flag is set, mouse moves are not handled at
			// all.
			if (m_PelsPosition.m_bDirection)
			{
				return false;
			}

			if (m_selectdrag)
			{
				Rectangle rect = new Rectangle(m_LineArea.GetFGraphLeft(), m_LineArea.GetBGraphTop(),
					m_LineArea.GetBGraphRight() - m_LineArea.GetFGraphLeft(),
					m_LineArea.GetFGraphBottom() - m_LineArea.GetBGraphTop());

				if (!rect.Contains(point))
				{
					return false;
				}

				Point ipPos = Point.Empty;
				ipPos.X = point.X;
				ipPos.Y = point.Y;
				ipPos.X -= m_LineArea.m_SingleRect.Left;
				ipPos.Y -= m_LineArea.m_SingleRect.Top;

				// For a held pair, the target is the mouse X minus the stored offset. It is sent
				// only while that shifted point stays inside the graph, so the pair stops at the
				// edges; the move counts as handled either way.
				if (m_nPairCursorIndex != -1)
				{
					if (rect.Contains(new Point(point.X - m_nPelsDelta,
						point.Y)))
					{
						Command SetCursor;
						SetCursor = new Command(131, -1, ipPos.X - m_nPelsDelta,
							m_nPairCursorIndex);

						m_Chat.ReceiveOperateID(SetCursor);
					}
					return true;
				}

				//操作该Chat窗口有效
				CURSOR_MOVE Location_Move = new CURSOR_MOVE();

				Location_Move.ipPos = ipPos;
				Location_Move.bCursorMove = true;
				Location_Move.nCursorIndex = m_Cursor.GetActiveCursorIndex();
				Command MoveCursor = new Command(130, m_LineArea.GetLineIndex(),
					Location_Move, m_LineArea.m_SingleRect);
				m_Chat.ReceiveOperateID(MoveCursor);
				ReCalStatInfo();

				// During a drag the pointer becomes the XY-recorder arrow from the embedded
				// resource, or otherwise a horizontal resize arrow.
				Control Chatowner = m_Chat.m_Parent;
				if (Chatowner != null)
				{
					if (m_bIsXYRecorder)
					{
						Chatowner.Cursor = new Cursor(
							new MemoryStream(OperatorRespond.Source.CursorFiles.Resource.XYRecorderArrowCursor));
					}
					else
					{
						Chatowner.Cursor = Cursors.SizeWE;
					}
				}
				return true;
			}

			// In XY-recorder mode, hovering within 3 pixels of cursor 0 on both axes only changes
			// the pointer, using window coordinates and not graph-relative ones.
			if (m_bIsXYRecorder)
			{
				if (m_Cursor.GetCursorCount() <= 0)
				{
					return false;
				}

				if (Math.Abs(point.X - m_Cursor.GetCursorPels(0).X) < 3
					&& Math.Abs(point.Y - m_Cursor.GetCursorPels(0).Y) < 3)
				{
					Control Chatowner = m_Chat.m_Parent;
					if (Chatowner != null)
					{
						Chatowner.Cursor = new Cursor(
							new MemoryStream(OperatorRespond.Source.CursorFiles.Resource.XYRecorderArrowCursor));
					}
				}
				return false;
			}

			// The side index is nonzero only between a side-cursor press and release, so this
			// sends the relative point plus that index while the button stays down.
			if (m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ
				&& m_nSideCursorIndex != 0)
			{
				Point Graphpt = Point.Empty;
				Graphpt.X = point.X - m_LineArea.m_SingleRect.Left;
				Graphpt.Y = point.Y - m_LineArea.m_SingleRect.Top;
				Command cmd = new Command(155);
				cmd.m_wParam = Graphpt;
				cmd.m_lParam = m_nSideCursorIndex;
				m_Chat.ReceiveOperateID(cmd);
			}

			if (m_DrawCursor == null)
			{
				return false;
			}

			// Multi-cursor hovering gives pointer feedback only and never counts as handled.
			if (m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_DOUBLE
				|| m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_FOUR
				|| m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_THREE)
			{
				Rectangle rect = new Rectangle(m_LineArea.GetFGraphLeft(), m_LineArea.GetBGraphTop(),
					m_LineArea.GetBGraphRight(), m_LineArea.GetFGraphBottom());

				if (!rect.Contains(point))
				{
					return false;
				}

				//检测该指定点是否已经落在同时激活的光标点击范围内
				int nPairCursorIndex  = m_DrawCursor.GetNearestCursor(point.X);

				if (nPairCursorIndex  != -1)
				{
					Control Chatowner;
					Chatowner = m_Chat.m_Parent;

					if( Chatowner != null )
					{
						Chatowner.Cursor = Cursors.SizeWE;
					}
				}
				return false;
			}

			// A single cursor is matched on X alone, within 3 pixels.
			if (m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_SINGLE
				&& Math.Abs(point.X - m_Cursor.GetCursorPels(0).X) < 3)
			{
				Control Chatowner = m_Chat.m_Parent;
				if (Chatowner != null)
				{
					Chatowner.Cursor = Cursors.SizeWE;
				}
			}
			return false;
		}

		public override bool LButtonUp(Point point, IntPtr pWnd)
		{
			// Release clears every piece of drag state, whatever the press grabbed.
			m_nSideCursorIndex = 0;
			if (m_selectdrag)
			{
				m_selectdrag = false;
			}
			m_nPairCursorIndex = -1;
			return false;
		}

		public override bool KeyDown(Keys key, IntPtr pWnd)
		{
			if (m_Chat == null)
			{
				return false;
			}

			// Keys are ignored unless the condition marks this line active.
			if (!m_Condition.m_bActiveLine)
			{
				return false;
			}

			bool bRedraw = false;
			// Shift cases match combined key values, so the key must carry its modifier bits; Left
			// and Shift+Left send different commands, and Up does nothing.
			switch (key)
			{
				case Keys.Enter:
					{
						Command SetCursor;
						SetCursor = new Command(185, 0, 0, 0);

						m_Chat.ReceiveOperateID(SetCursor);

						bRedraw = true;
						break;
					}
				case Keys.Left:
					{
						Command Move_L;
						Move_L = new Command(132, m_LineArea.GetLineIndex(), 0, 0);

						m_Chat.ReceiveOperateID(Move_L);

						bRedraw = true;
						ReCalStatInfo();
						break;
					}
				case Keys.Up:
					{
						break;
					}
				case Keys.Right:
					{
						Command Move_H;

						Move_H = new Command(133, m_LineArea.GetLineIndex(), 0, 0);

						m_Chat.ReceiveOperateID(Move_H);

						bRedraw = true;
						ReCalStatInfo();
						break;
					}
				case Keys.Shift | Keys.Left:
					{
						Command unreal_move;

						unreal_move = new Command(134, m_LineArea.GetLineIndex(), 0, 0);

						m_Chat.ReceiveOperateID(unreal_move);

						bRedraw = true;
						ReCalStatInfo();
						break;
					}
				case Keys.Shift | Keys.Right:
					{
						Command move_r;

						move_r = new Command(135, m_LineArea.GetLineIndex(), 0, 0);

						m_Chat.ReceiveOperateID(move_r);

						bRedraw = true;
						ReCalStatInfo();
						break;
					}
			}

			// True tells the caller a redraw is needed.
			return bRedraw;
		}


		private void ReCalStatInfo()
		{

		}

		public override bool KeyUp(Keys key, IntPtr pWnd)
		{
			return false;
		}
    }
}
