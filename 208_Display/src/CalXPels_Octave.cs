/*
 * Converts between X pixel positions and data indices for an evenly spaced plot, where each
 * m_LineCoordData entry gets an equal slice of the graph width starting at the left edge. Both
 * methods return 0 when the data or the line area is missing or the data is empty.
 */
using System.Windows.Forms;


namespace Display
{
    public class CalXPels_Octave : CalXPels
    {
        public override int GetXAxisScreenPosition(double dbXValue)
        {
            int nDataNum, nXPels;
            float fPelsPerData;

            if (m_LineCoordData == null)
            {
                return 0;
            }

            if (m_LineArea == null)
            {
                return 0;
            }

            nDataNum = m_LineCoordData.Length;
            if (nDataNum < 1)
            {
                return 0;
            }
            nXPels = m_LineArea.GetFGraphLeft();

            // E.g. width 300 with 10 entries gives 30 pixels per entry, so value 2.5 lands at left
            // + 75; the fractional pixel is truncated toward zero.
            fPelsPerData = (float)(m_LineArea.GetGraphWidth()) / nDataNum;

            nXPels += (int)(fPelsPerData * dbXValue);

            return nXPels;
        }

        public override long GetDataPositionFromPels(int nXPels, int nYPels)
        {
            int i, nXPels1, nXPels2, nDataNum;
            double fPelsPerData;

            if (m_LineCoordData == null)
            {
                return 0;
            }

            if (m_LineArea == null)
            {
                return 0;
            }

            if ((nDataNum = m_LineCoordData.Length) < 1)
            {
                return 0;
            }

            // Pixels left of the graph map to index 0 and pixels right of it to the last index;
            // otherwise the slots are scanned in order.
            if (nXPels < m_LineArea.GetFGraphLeft())
            {
                return 0;
            }

            if (nXPels > m_LineArea.GetFGraphRight())
            {
                return nDataNum - 1;
            }

            long nIndex;
            int nBase;

            nBase = m_LineArea.GetFGraphLeft();

            fPelsPerData = (double)m_LineArea.GetGraphWidth() / nDataNum;

            nIndex = 0;

            for (i = 0; true; i++)
            {
                if (i >= nDataNum)
                {
                    break;
                }

                nXPels1 = (int)(nBase + fPelsPerData * i);
                nXPels2 = (int)(nBase + fPelsPerData * (i + 1));
                if (nXPels >= nXPels1)
                {
                    if (nXPels < nXPels2)
                    {
                        nIndex = i; return nIndex;
                    }
                }
            }

            // Reached only when no slot contains the pixel, in which case index 0 is returned.
            return nIndex;
        }        
    }
}
