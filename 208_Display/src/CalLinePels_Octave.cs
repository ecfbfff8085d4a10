using System;
using System.Drawing;



namespace Display
{
	//class for computing Line data and its associated context such as position  with respect to other Line x, y co-ordinate axes etc.
	public class CalLinePels_Octave : CalCommonLinePels
	{
		// Input x and y data arrays are passed. It can compute the corresponding data object coordinates stored in m_PelsPosition.
		public override void CalLinePelsData()
		{
			// If any axis or input is missing, the previous pixel arrays are left untouched.
			if (m_CalXPels == null)
			{
				return;
			}
			if (m_CalYPels == null)
			{
				return;
			}
			if (m_PelsPosition == null)
			{
				return;
			}
			if (m_LineCoordData == null)
			{
				return;
			}
			else
			{
				if (m_LineArea == null)
				{
					return;
				}

				int NumPels = m_LineCoordData.Length ;

				if (NumPels < 1)
				{
					// With no samples, both arrays are still replaced with empty ones, so stale
					// points from an earlier call are never drawn.
					m_PelsPosition.m_aLinePelsData = new Point[0];
					m_PelsPosition.m_bInverseColorCollection = new bool[0];
				}
				else
				{                
                    m_PelsPosition.m_aLinePelsData = new Point[NumPels];
                    m_PelsPosition.m_bInverseColorCollection = new bool[NumPels];
					Point[] aPoints = m_PelsPosition.m_aLinePelsData;
                    
					for (int i = 0; i < NumPels; i++)
					{
                        if (m_LineCoordData.m_aYLineCoordData[i] < 0)
                        {
                            m_PelsPosition.m_bInverseColorCollection[i] = true;
                        }
						// The X position comes from the sample index i, not from any stored x
						// value, so points are evenly spaced by position in the series.
						aPoints[i].X = m_CalXPels.GetXAxisScreenPosition( i);            
                        // Height uses the magnitude, so -3 and 3 plot at the same screen Y; the
                        // sign survives only in the inverse colour flag set above.
                        aPoints[i].Y = m_CalYPels.GetYAxisScreenPosition(Math.Abs(m_LineCoordData.m_aYLineCoordData[i]));
					}
				}
			}
		}
	}
}
