/*
 * Performs Nyquist point picking on a logarithmic-axis layout. It keeps the inherited log
 * conversion for drawing but replaces pixel-to-data lookup with a distance search over stored
 * plotted pixels. The result is the index of the first point within 3 pixels, or long.MaxValue
 * when none qualifies or the list is empty.
 */
using System;
using System.Drawing;

namespace Display
{
    public class CalXPels_XY_NYQUIST_LOG : CalLogXPels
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

            int nSave = (int)(Math.Sqrt(dbXSq * dbXSq + dbYSq * dbYSq));

            // The first point wins at once when the cursor lies within 3 pixels of it.
            if (nSave <= 3)
                return 0;

            int nNum = m_PelsPosition.m_aLinePelsData.Length;

            int nRHo;

            // skip zero data
            for (int i = 1; i < nNum; i++)
            {
                dbXSq = nXPels - m_PelsPosition.m_aLinePelsData[i].X;
                dbYSq = nYPels - m_PelsPosition.m_aLinePelsData[i].Y;

                nRHo = (int)(Math.Sqrt(dbXSq * dbXSq + dbYSq * dbYSq));

                // The running minimum starts from the first point's distance.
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
