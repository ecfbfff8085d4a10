/*
 * Computes screen positions for two kinds of extra cursor markers on a line plot, both relative to
 * the data index of cursor 0. CalDBLCursorPels places markers at whole multiples of that index and
 * stores a distortion value on the cursor. CalSideFreqCursorPels places an even number of markers
 * evenly around cursor 0, clamping the cursor and the spacing so the markers stay inside the data.
 * ReceiveOperate routes numbered commands to the setup, hit-test and respacing methods; any other
 * command goes to the base class. The position arrays must be allocated by their setup commands
 * before CalCursorPelsData runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using ViewControl;
using Algorithm;

using Display;

namespace Display
{
	public class CalDBLCursorPels : CalCursorPels_Common
	{
		/// <summary>
		/// Data indices of the cursor 0 position and its multiples; slot 0 holds the cursor 0 index
		/// itself.
		/// </summary>
		public long[]					m_aHarmonicPos;
		/// <summary>
		/// Screen points for the multiples only, so list entry k belongs to m_aHarmonicPos[k + 1];
		/// must be non-null before CalCursorPelsData.
		/// </summary>
		public List<Point>				m_aHarmonicPels;
		public MiddleData				m_MiddleData;
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHarmonicCount(int nHarmoniCount)
		{
			// Reallocating discards every earlier position.
			m_aHarmonicPos = new long[nHarmoniCount];

			for ( int n = 0; n < nHarmoniCount; n++ )
			{
				m_aHarmonicPos[n] = 0;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void CalCursorPelsData()
		{
			base.CalCursorPelsData();

            int nCounts = m_aHarmonicPos.Length;
			long lPos	= 0;

			// Cleared before the zero-count return, so no stale points stay drawn.
			m_aHarmonicPels.Clear();

			if ( nCounts == 0 )
			{
				return;
			}

			long lFundPos = m_Cursor.GetCursorPos(0);
			int nDataCount = m_LineCoordData.Length;
			Point pels = Point.Empty;
			double dbMinX = m_Condition.m_Scale.m_dbSingleMinX;

			m_aHarmonicPos[0] = lFundPos;

			// Slot n is the cursor index times n + 1; cursor 100 with count 4 gives 100, 200, 300,
			// 400. The loop stops at the first index past the data, and the later slots keep their
			// old values.
			for ( int n = 1; n < nCounts; n++ )
			{
				lPos = lFundPos * ( 1 + n );
                if (lPos >= nDataCount)
                {
                    break;
                }

                m_aHarmonicPos[n] = lPos;

				DPOS coord = new DPOS();
				coord.x = nDataCount > lPos ? m_LineCoordData.GetXData(lPos) : dbMinX;
				coord.y = m_LineCoordData.m_aYLineCoordData[lPos];

				pels.X = m_CalXPels.GetXAxisScreenPosition(coord.x);
				pels.Y = m_CalYPels.GetYAxisScreenPosition(coord.y);

				m_aHarmonicPels.Add(pels);
			}

			// Runs even when the loop stopped early, using the full Y data, the requested count
			// and the cursor index.
			m_Cursor.m_dbDistortion = CalStatInfo.CalWaveformDistortion(nDataCount, m_LineCoordData.m_aYLineCoordData, nCounts, (int)lFundPos);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CalCursorPelsWhileSample(float[] aYData)
		{
            // Returning false means nothing is recalculated while sampling.
            return false;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReceiveOperate(Command cmd)
		{
			switch ( cmd.m_OperateID )
			{
			// Command 166 with an int parameter sets the count; any other parameter type goes to
			// the base class.
			case 166:
				if ( cmd.m_wParam is int )
				{
					SetHarmonicCount( (int)( cmd.m_wParam ) );
					break;
				}
				return base.ReceiveOperate(cmd);

			default:
				return base.ReceiveOperate(cmd);
			}

			return true;
		}

	}
}

namespace Display
{
	public class CalSideFreqCursorPels : CalCursorPels_Common
	{
		/// <summary>
		/// Upper limit for m_nSideCount, set to twice the per-side count.
		/// </summary>
		public int						m_nMaxSideCount = 0;
		/// <summary>
		/// Current marker count, kept even, with half of the markers on each side of the cursor.
		/// </summary>
		public int						m_nSideCount    = 0;
		public int[]					m_aSidePos      = null;
		/// <summary>
		/// Distance in data indices between neighbouring markers.
		/// </summary>
		public int						m_nSpace        = 0;
		public Point[]					m_aSidePels     = null;
		public DbPOS[]					m_aSideCoordData= null;
        public MiddleData m_MiddleData;
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetArrayProperty(int count)
		{
			m_aSidePos      = new int[count];
			m_aSidePels     = new Point[count];
			m_aSideCoordData= new DbPOS[count];
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void CalCursorPelsData()
		{
			int nDataCount = 0;
			int nSampleCount = 0;

			DPOS moveCoord = new DPOS();
			Point moveScreen = Point.Empty;

			long lCursorPos = 0;

			if ( m_CalXPels == null || m_CalYPels == null || m_LineCoordData == null )
			{
				return;
			}

			nSampleCount = m_Cursor.GetCursorCount();

			if ( nSampleCount == 0 )
			{
				return;
			}

			nDataCount = m_LineCoordData.Length;

			if ( nDataCount == 0 )
			{
				return;
			}

			// Too many markers: the count drops to the largest even number below the data length.
			// With 10 points this gives 8 markers, spacing 1 and the cursor at 4.
			if ( m_nSideCount > nDataCount - 1 )
			{
				m_nSideCount = ( nDataCount - 1 ) / 2 * 2;
				m_nSpace = 1;
				ResetArrayProperty( m_nSideCount );
				m_Cursor.SetCursorPos( 0, m_nSideCount / 2 );
			}

			if ( m_aSidePos == null )
			{
				m_Cursor.SetCursorPos( 0, nDataCount / 2 );
			}

			if ( m_Cursor.GetCursorPos(0) >= nDataCount )
			{
				m_Cursor.SetCursorPos( 0, nDataCount - 1 - m_nSideCount / 2 );
			}

			if ( m_Cursor.GetCursorPos(0) <= 0 )
			{
				m_Cursor.SetCursorPos( 0, m_nSideCount / 2 );
			}

			lCursorPos = m_Cursor.GetCursorPos(0);

			moveCoord.x = m_LineCoordData.GetXData( lCursorPos );
			moveCoord.y = m_LineCoordData.m_aYLineCoordData[lCursorPos];
			moveScreen.X = m_CalXPels.GetXAxisScreenPosition(moveCoord.x);
			moveScreen.Y = m_CalYPels.GetYAxisScreenPosition(moveCoord.y);

			m_Cursor.SetCursorCoordValue( 0, moveCoord, moveScreen );

			// The default spacing is one thirtieth of the data length, at least 1; 300 points give
			// 10.
			if ( m_aSidePos == null || m_aSidePels == null )
			{
				m_nSpace = nDataCount / 30;
				if ( m_nSpace == 0 )
				{
					m_nSpace = 1;
				}
				ResetArrayProperty( m_nSideCount );
			}

			// Narrows the spacing so the left half fits. With cursor 20, 8 markers and spacing 10,
			// the span 20 - 40 is negative, so the spacing becomes 20 / 4 = 5.
			if ( lCursorPos - m_nSideCount / 2 * m_nSpace < 0 )
			{
				m_nSpace = (int)lCursorPos / ( m_nSideCount / 2 );
			}

			if ( lCursorPos + m_nSpace * m_nSideCount / 2 > nDataCount - 1 )
			{
				m_nSpace = ( nDataCount - 1 - (int)lCursorPos ) / ( m_nSideCount / 2 );
			}

			// A spacing of 0 means the cursor sits too close to an edge even for spacing 1, so the
			// cursor is moved inward and its coordinate is computed again.
			if ( m_nSpace == 0 )
			{
				m_nSpace = 1;

				if ( lCursorPos - m_nSideCount / 2 * m_nSpace < 0 )
				{
					m_Cursor.SetCursorPos( 0, m_nSideCount / 2 * m_nSpace );
				}
				else
				{
					m_Cursor.SetCursorPos( 0, nDataCount - m_nSideCount / 2 * m_nSpace );
				}

				lCursorPos = m_Cursor.GetCursorPos(0);

				moveCoord.x = m_LineCoordData.GetXData( lCursorPos );
				moveCoord.y = m_LineCoordData.m_aYLineCoordData[lCursorPos];
				moveScreen.X = m_CalXPels.GetXAxisScreenPosition(moveCoord.x);
				moveScreen.Y = m_CalYPels.GetYAxisScreenPosition(moveCoord.y);

				m_Cursor.SetCursorCoordValue( 0, moveCoord, moveScreen );
			}

			for ( int n = 0; n < m_nSideCount; n++ )
			{
				// The right half is shifted by one more step so no marker lands on the cursor.
				// With cursor 50, 4 markers and spacing 10 the markers are 30, 40, 60, 70.
				m_aSidePos[n] = (int)( lCursorPos + ( n - m_nSideCount / 2 ) * m_nSpace );
				if ( n >= m_nSideCount / 2 )
				{
					m_aSidePos[n] += m_nSpace;
				}
				// Markers outside the data are skipped and keep their previous coordinates and
				// points.
				if ( m_aSidePos[n] < 0 || m_aSidePos[n] >= nDataCount )
				{
					continue;
				}

				m_aSideCoordData[n].x = m_LineCoordData.GetXData( m_aSidePos[n] );
				m_aSideCoordData[n].y = m_LineCoordData.m_aYLineCoordData[m_aSidePos[n]];

				m_aSidePels[n].X = m_CalXPels.GetXAxisScreenPosition(m_aSideCoordData[n].x);
				m_aSidePels[n].Y = m_CalYPels.GetYAxisScreenPosition(m_aSideCoordData[n].y);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public int HoldSideIndex(Point point)
		{
			// Returns 0 when nothing is hit. Otherwise it returns a signed offset: for 4 markers,
			// slots 0 to 3 map to -2, -1, 1, 2.
			int nIndex = 0;

			if ( m_aSidePels == null )
			{
				return 0;
			}

			// Adds the area's top-left corner so the point matches the coordinates stored in
			// m_aSidePels.
			point.X += m_LineArea.m_SingleRect.Left;
			point.Y += m_LineArea.m_SingleRect.Top;

			for ( int n = 0; n < m_aSidePels.Length; n++ )
			{
				// Only X is compared, within under 3 pixels; the first match wins.
				if ( Math.Abs( point.X - m_aSidePels[n].X ) < 3 )
				{
					nIndex = n - m_nSideCount / 2;
					if ( nIndex >= 0 )
					{
						nIndex++;
					}
					break;
				}
			}

			return nIndex;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetSpace(int index, Point point)
		{
			int nDataCount = 0;

			long lCursorPos = 0;
			long lValue = 0;

			int nCursor = m_Cursor.GetCursorCount();

			if ( nCursor == 0 )
			{
				return;
			}

			lCursorPos = m_Cursor.GetCursorPos( 0 );

			point.X += m_LineArea.m_SingleRect.Left;
			point.Y += m_LineArea.m_SingleRect.Top;

			nDataCount = m_LineCoordData.Length;

			lValue = m_CalXPels.GetDataPositionFromPels(point.X, point.Y);
			if ( lValue == long.MaxValue )
			{
				return;
			}

			// These checks skip a point that lies on the wrong side for the signed offset, or
			// closer to the cursor than one data index per step.
			if ( index < 0 && lCursorPos - lValue < Math.Abs( index ) )
			{
				return;
			}

			if ( index > 0 && lValue - lCursorPos < index )
			{
				return;
			}

			if ( index == 0 )
			{
				return;
			}

			// With cursor 100, a point at index 130 and offset 2, the new spacing is 15.
			int nSpaceTmp = Math.Abs( (int)( lCursorPos - lValue ) / index );

			// A wider spacing removes marker pairs until the markers fit. A narrower one adds
			// pairs, up to the maximum, while they still fit.
			if ( nSpaceTmp > m_nSpace )
			{
				while ( lCursorPos + nSpaceTmp * m_nSideCount / 2 > nDataCount - 1 || lCursorPos - nSpaceTmp * m_nSideCount / 2 < 0 )
				{
					m_nSideCount -= 2;
				}
			}
			else
			{
				while ( m_nSideCount < m_nMaxSideCount
					&& lCursorPos + nSpaceTmp * ( 1 + m_nSideCount / 2 ) < nDataCount - 1
					&& lCursorPos - ( 1 + nSpaceTmp * m_nSideCount / 2 ) > 0 )
				{
					m_nSideCount += 2;
				}
			}

			m_nSpace = nSpaceTmp;

			// The arrays are reallocated only when the marker count has changed.
			if ( m_nSideCount != m_aSidePos.Length )
			{
				ResetArrayProperty( m_nSideCount );
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReceiveOperate(Command cmd)
		{
			switch ( cmd.m_OperateID )
			{
			case 165:
				if ( cmd.m_wParam is int )
				{
					// Command 165 sets the per-side count, allocates arrays for the maximum count
					// and recomputes the markers at once.
					m_Condition.m_nSideFreqCount = (int)( cmd.m_wParam );
					m_nMaxSideCount = (int)( cmd.m_wParam ) * 2;
					ResetArrayProperty( m_nMaxSideCount );
					m_nSideCount    = m_nMaxSideCount;
					CalCursorPelsData();
					break;
				}
				return base.ReceiveOperate(cmd);

			case 155:
				if ( cmd.m_wParam is Point )
				{
					// lParam carries the signed marker offset that HoldSideIndex returns.
					ResetSpace((int)cmd.m_lParam, (Point)cmd.m_wParam);
					break;
				}
				return base.ReceiveOperate(cmd);

			case 156:
				if ( cmd.m_wParam is Point )
				{
					Point point = (Point)( cmd.m_wParam );
					// The hit result replaces the point in wParam, which returns it to the caller.
					cmd.m_wParam = HoldSideIndex(point);
					break;
				}
				return base.ReceiveOperate(cmd);

			default:
				return base.ReceiveOperate(cmd);
			}

			return true;
		}
	}
}
