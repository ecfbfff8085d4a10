/*
 * Picks a point on a Nyquist curve by Euclidean pixel distance from the cursor to each stored
 * plotted point. It returns the index of the first point within 3 pixels, 0 when the first point
 * is that close, and long.MaxValue when the list is empty or no point is near enough.
 */
using System;
using System.Drawing;

namespace Display
{
    public class CalXPels_XY_NYQUIST : CalLinearXPels
    {
        public PelsPosition m_PelsPosition;

        public override long GetDataPositionFromPels(int nXPels, int nYPels)
        {
            long nRet = long.MaxValue;

            if (m_PelsPosition.m_aLinePelsData.Length == 0)
                return nRet; 
            
            Point p0 = m_PelsPosition.m_aLinePelsData[0];
            double dbXSq = nXPels - p0.X;
            double dbYSq = nYPels - p0.Y;

            int nSave = (int)Math.Sqrt(dbXSq * dbXSq + dbYSq * dbYSq);

            // A distance of 3 or less to the first point selects index 0 at once.
            if (nSave <= 3)
                return 0;

            int nNum = m_PelsPosition.m_aLinePelsData.Length;

            int nRHo;

            // skip zero data
            for (int i = 1; i < nNum; i++)
            {
                dbXSq = nXPels - m_PelsPosition.m_aLinePelsData[i].X;
                dbYSq = nYPels - m_PelsPosition.m_aLinePelsData[i].Y;

                nRHo = (int)Math.Sqrt(dbXSq * dbXSq + dbYSq * dbYSq);

                // nSave keeps the smallest distance seen, starting from the first point's
                // distance.
                if (nRHo < nSave)
                    nSave = nRHo;

                if (nSave <= 3)
                {
                    nRet = i;
                    break;
                }
            }

            return nRet;
        }
    }
}
