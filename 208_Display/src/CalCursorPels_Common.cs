/*
 * Turns cursor data positions into screen pixel coordinates for a line display, and moves cursors
 * in response to operation commands. CalCursorPelsData either takes the directional path or clamps
 * each cursor index through the base class, maps data x/y to pixels via m_CalXPels and m_CalYPels,
 * and writes cursor, select and marked-cursor coordinates back into m_Cursor. ReceiveOperate edits
 * cursor indices in m_Cursor by operation ID, most cases then calling FireCursorPosChange; the
 * pixel coordinates come from CalCursorPelsData.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Display;
using Algorithm;

namespace Display
{
	public partial class CalCursorPels_Common : CalCursorPels
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CalCursorPelsData()
		{
			int nCursorCount, nLineCoordCount, nMarkedCount;
			DPOS CursorPos = new DPOS();
			Point CursorPoint = new Point();
			long nSelectPos;

			// Directional data is laid out by jump data rather than by line-coordinate count, so
			// it uses its own calculation.
			if(m_PelsPosition.m_bDirection)
			{
				CalCursorPelsData_Direction();
				return;
			}

			nCursorCount = m_Cursor.GetCursorCount();

			if(m_CalXPels == null) return;
			if(m_CalYPels == null) return;
			if(m_LineCoordData == null) return;
			if(nCursorCount == 0) return;

			nLineCoordCount = m_LineCoordData.Length;
			CursorPoint = Point.Empty;

			// With no line data, every cursor is placed at data origin (0,0); select and marked
			// cursor coordinates are left unchanged on this path.
			if(nLineCoordCount == 0)
			{
				CursorPos.x = 0;
				CursorPos.y = 0;
				for(int i = 0; i < nCursorCount; i ++)
				{
					CursorPoint.X = m_CalXPels.GetXAxisScreenPosition(CursorPos.x);
					CursorPoint.Y = m_CalYPels.GetYAxisScreenPosition(CursorPos.y);

					m_Cursor.SetCursorCoordValue(i, CursorPos, CursorPoint);
				}
				return;
			}

			for(int i = 0; i < nCursorCount; i ++)
			{
				long CursorPosIndex = m_Cursor.GetCursorPos(i);
				// The index is passed by ref and may be adjusted; only when the call returns true
				// is the adjusted index written back to the cursor.
				if(base.GetCursorPosValue(ref CursorPosIndex, out CursorPos))
				{
					m_Cursor.SetCursorPos(i, CursorPosIndex);
				}

				CursorPoint.X = m_CalXPels.GetXAxisScreenPosition(CursorPos.x);
				CursorPoint.Y = m_CalYPels.GetYAxisScreenPosition(CursorPos.y);

				m_Cursor.SetCursorCoordValue(i, CursorPos, CursorPoint);

				// In user-select mode the select point takes x from the select index times the
				// sample spacing and keeps the cursor's y. Example: m_dbDelta 0.5, select index 4
				// gives x = 2.0.
				if(m_Cursor.m_bUserSelect)
				{
					nSelectPos = m_Cursor.GetSelectPos(i);
					CursorPos.x = m_LineCoordData.m_dbDelta * nSelectPos;

					CursorPoint.X = m_CalXPels.GetXAxisScreenPosition(CursorPos.x);
					CursorPoint.Y = m_CalYPels.GetYAxisScreenPosition(CursorPos.y);
				}

				// Without user select, the select coordinates equal the cursor coordinates just
				// computed.
				m_Cursor.SetSelectCoordValue(i, CursorPos, CursorPoint);
			}

			nMarkedCount = m_Cursor.GetMarkedCursorCount();
			for(int i = 0; i < nMarkedCount; i ++)
			{
				CursorPos = m_Cursor.GetMarkedCursorValue(i);

				// A marked cursor whose y cannot be found from its x gets pixel (-1,-1) instead of
				// a mapped point.
				if(base.GetYValueFromX(CursorPos.x, ref CursorPos.y))
				{
					CursorPoint.X = m_CalXPels.GetXAxisScreenPosition(CursorPos.x);
					CursorPoint.Y = m_CalYPels.GetYAxisScreenPosition(CursorPos.y);
				}
				else
				{
					CursorPoint.X = -1;
					CursorPoint.Y = -1;
				}

				m_Cursor.SetMarkedCursorCoordValue(i, CursorPos, CursorPoint);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CalCursorPelsData_Direction()
		{
			// Single-area minimum X; cursor indices count from this origin.
			double fltMinX=0;				
			int    nCursorCount, nLineCoordMaxIndex;
			DPOS   CursorPos = new DPOS();
			Point  CursorPoint = new Point();
			long   nCurCursorPos;

			if(m_CalXPels == null) return;
			if(m_CalYPels == null) return;
			if(m_LineCoordData == null) return;

			nCursorCount = m_Cursor.GetCursorCount();
			if(nCursorCount == 0) return;

			if(m_LineCoordData.m_aLineCoordJumpData == null) return;
			if(m_LineCoordData.m_aLineCoordJumpData.Length == 0) return;

			fltMinX=m_Condition.m_Scale.m_dbSingleMinX;

			// Number of sample steps from the minimum X to the last jump entry, truncated by the
			// int cast. Example: last fltPos 10.0, min X 2.0, delta 0.5 gives 20 - 4 = 16.
			nLineCoordMaxIndex = (int)((m_LineCoordData.m_aLineCoordJumpData[m_LineCoordData.m_aLineCoordJumpData.Length - 1].fltPos / m_LineCoordData.m_dbDelta) - (fltMinX / m_LineCoordData.m_dbDelta));
			CursorPoint = Point.Empty;

			// No usable range: all cursors go to data origin (0,0).
			if(nLineCoordMaxIndex <= 0)
			{
				CursorPos.x = 0;
				CursorPos.y = 0;

				for(int i = 0; i < nCursorCount; i ++)
				{
					CursorPoint.X = m_CalXPels.GetXAxisScreenPosition(CursorPos.x);
					CursorPoint.Y = m_CalYPels.GetYAxisScreenPosition(CursorPos.y);

					m_Cursor.SetCursorCoordValue(i, CursorPos, CursorPoint);
				}
				return;
			}

			for(int i = 0; i < nCursorCount; i ++)
			{
				// Indices at or past the range are pulled back to the last valid step, e.g. 16
				// becomes 15.
				if(m_Cursor.GetCursorPos(i) >= nLineCoordMaxIndex)
				{
					m_Cursor.SetCursorPos(i, nLineCoordMaxIndex - 1);
				}

				nCurCursorPos = m_Cursor.GetCursorPos(i);

				// Data x is rebuilt from the index, e.g. 2.0 + 0.5 * 15 = 9.5; y is always 0 in
				// this mode.
				CursorPos.x = fltMinX + m_LineCoordData.m_dbDelta * nCurCursorPos;
				CursorPos.y = 0;

				CursorPoint.X = m_CalXPels.GetXAxisScreenPosition(CursorPos.x);
				CursorPoint.Y = m_CalYPels.GetYAxisScreenPosition(CursorPos.y);

				m_Cursor.SetCursorCoordValue(i, CursorPos, CursorPoint);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CalCursorPelsWhileSample(float[] aYData)
		{
			// Always returns false and does no work.
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReceiveOperate(Command cmd)
		{
			bool	        fRet=false;
			CURSOR_MOVE     CursorMove;
			Rectangle       ClientRect;
			Point           CursorPoint;
	
			int nLineCoordCount, nCursorIndex, x, y, nOpIndex;
			long nNewPos, nDelta, nActivePos;

			const long nMoveUnit=10;

			const int OPERATE_CURSOR_MOVE = 130;
			const int OPERATE_CURSOR_INTERVAL = 131;
			const int OPERATE_CURSOR_LEFT = 132;
			const int OPERATE_CURSOR_RIGHT = 133;
			const int OPERATE_CURSOR_FAST_LEFT = 134;
			const int OPERATE_CURSOR_FAST_RIGHT = 135;
			const int OPERATE_CURSOR_SET_POS = 136;

			if(m_CalXPels == null) return false;
			if(m_CalYPels == null) return false;
			if(m_LineCoordData == null) return false;
			if(m_Condition == null) return false;
			if(m_LineArea == null) return false;

			// Unknown operation IDs fall through with fRet false and no notification.
			switch(cmd.m_OperateID)
			{
				case OPERATE_CURSOR_MOVE:
				// A payload of the wrong type still fires the change notification but leaves fRet
				// false.
				if(!(cmd.m_wParam is CURSOR_MOVE))
				{
					FireCursorPosChange();
					break;
				}

				fRet =true;
				CursorMove   = (CURSOR_MOVE)cmd.m_wParam;
				ClientRect   = (Rectangle)cmd.m_lParam;
				CursorPoint  = CursorMove.ipPos;

				x = CursorPoint.X;
				y = CursorPoint.Y;
				// The mouse position is shifted by the single area's left/top before being
				// converted to a data index.
				x += m_LineArea.m_SingleRect.Left;
				y += m_LineArea.m_SingleRect.Top;

				if(m_Cursor.GetActiveCursorIndex() != CursorMove.nCursorIndex)
				{
					m_Cursor.ChangeActiveCursor(CursorMove.nCursorIndex);
				}

				nNewPos = m_CalXPels.GetDataPositionFromPels(x, y);
				// long.MaxValue means the pixel has no data position; the active cursor is then
				// left where it is.
				if(nNewPos != long.MaxValue)
				{
					m_Cursor.SetActiveCursorPos(nNewPos);
				}

				FireCursorPosChange();
				break;

				case OPERATE_CURSOR_INTERVAL:
				// Interval moves apply only to the two double-cursor types.
				if(m_Condition.m_Cursor.GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_DOUBLE && m_Condition.m_Cursor.GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_DBL)
				{
					FireCursorPosChange();
					break;
				}

				fRet =true;
				x = (int)cmd.m_wParam + m_LineArea.m_SingleRect.Left;
				nOpIndex = (int)cmd.m_lParam;
				nLineCoordCount = m_LineCoordData.Length;

				// Op index 0 moves cursors 0 and 1 together, op index 1 moves cursors 2 and 3,
				// keeping their gap. Both ends must fall strictly inside (0, count). Example:
				// count 100, cursors 10 and 25, new 90 gives 105, so nothing moves.
				if(nOpIndex == 0)
				{
					nNewPos = m_CalXPels.GetDataPositionFromPels(x, 0);
					nDelta = m_Cursor.GetCursorPos(1) - m_Cursor.GetCursorPos(0);

					if(nNewPos > 0 && nNewPos < nLineCoordCount && nNewPos + nDelta > 0 && nNewPos + nDelta < nLineCoordCount)
					{
						m_Cursor.SetCursorPos(0, nNewPos);
						m_Cursor.SetCursorPos(1, nNewPos + nDelta);
					}
				}
				else if(nOpIndex == 1)
				{
					nNewPos = m_CalXPels.GetDataPositionFromPels(x, 0);
					nDelta = m_Cursor.GetCursorPos(3) - m_Cursor.GetCursorPos(2);

					if(nNewPos > 0 && nNewPos < nLineCoordCount && nNewPos + nDelta > 0 && nNewPos + nDelta < nLineCoordCount)
					{
						m_Cursor.SetCursorPos(2, nNewPos);
						m_Cursor.SetCursorPos(3, nNewPos + nDelta);
					}
				}

				FireCursorPosChange();
				break;

				case OPERATE_CURSOR_LEFT:
				nLineCoordCount = m_LineCoordData.Length;
				if(nLineCoordCount == 0) break;

				nActivePos = m_Cursor.GetActiveCursorPos();
				if(nActivePos == 0) break;

				fRet =true;
				nActivePos --;

				// Clamped to the last index unless delta mode with a nonzero data offset is
				// active.
				if(!(m_bUseDelta && m_LineCoordData.m_dbDataOffset != 0.0) && nActivePos >= nLineCoordCount - 1)
				{
					nActivePos = nLineCoordCount - 1;
				}

				m_Cursor.SetActiveCursorPos(nActivePos);
				FireCursorPosChange();
				break;

				case OPERATE_CURSOR_RIGHT:
				nLineCoordCount = m_LineCoordData.Length;
				if(nLineCoordCount == 0) break;

				nActivePos = m_Cursor.GetActiveCursorPos();

				// At or past the last index the position is set to count-2 so the increment lands
				// on count-1. Example: count 50, position 49 goes to 48 then back to 49.
				if(!(m_bUseDelta && m_LineCoordData.m_dbDataOffset != 0.0) && nActivePos >= nLineCoordCount - 1)
				{
					nActivePos = nLineCoordCount - 2;
				}

				nActivePos ++;
				m_Cursor.SetActiveCursorPos(nActivePos);
				FireCursorPosChange();
				fRet =true;
				break;

				case OPERATE_CURSOR_FAST_LEFT:
				fRet =true;
				nActivePos = m_Cursor.GetActiveCursorPos();
				if(nActivePos != 0)
				{
					// Steps back by 10, stopping at 0; no notification when already at 0.
					if(nActivePos < nMoveUnit)
					{
						m_Cursor.SetActiveCursorPos(0);
					}
					else
					{
						m_Cursor.SetActiveCursorPos(nActivePos - nMoveUnit);
					}

					FireCursorPosChange();
				}
				break;

				case OPERATE_CURSOR_FAST_RIGHT:
				nLineCoordCount = m_LineCoordData.Length;
				if(nLineCoordCount == 0) break;

				nActivePos = m_Cursor.GetActiveCursorPos();
				fRet =true;

				// Steps forward by 10 only while that stays below the last index. Example: count
				// 50, position 42 gives 52, which is not below 49, so the cursor goes to 49.
				if(nActivePos + nMoveUnit < nLineCoordCount - 1)
				{
					nActivePos += nMoveUnit;
					m_Cursor.SetActiveCursorPos(nActivePos);
				}
				else
				{
					m_Cursor.SetActiveCursorPos(nLineCoordCount - 1);
				}

				FireCursorPosChange();
				break;

				case OPERATE_CURSOR_SET_POS:
				// The position is set only when the payload is a boxed long; wParam is cast to int
				// as the cursor index. The notification fires either way.
				if(cmd.m_lParam is long)
				{
					fRet =true;
					nCursorIndex = (int)cmd.m_wParam;
					m_Cursor.SetCursorPos(nCursorIndex, (long)cmd.m_lParam);
				}

				base.FireCursorPosChange();
				break;
			}

			return fRet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CalCursorPels_Common()
		{
			InitializeInstance(this);
		}
	}
}
