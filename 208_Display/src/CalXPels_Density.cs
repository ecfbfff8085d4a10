/*
 * Splits the plot width into equal slots, one per screen data point, and maps between slot indexes
 * and pixels. Drawing scales the X value by the slot width, while picking scans the slot bounds
 * for the one holding the pixel.
 */
namespace Display
{
    public class CalXPels_Density : CalXPels
    {
        public override int GetXAxisScreenPosition(double dbXValue)
        {
            int nRet = 0;
            float fltDisp;
            int nSaveValue = 0;

            nRet = (int)(m_LineCoordData.m_Position.ScreenDataCount);

            // Each slot is the graph width divided by the count, so 400 pixels and 100 points give
            // 4 pixels and X value 10 lands at left + 40.
            fltDisp = m_LineArea.GetGraphWidth() / (float)nRet;

            nSaveValue = m_LineArea.GetFGraphLeft();

            nSaveValue += (int)(dbXValue * fltDisp);

            return nSaveValue;
        }

        public override long GetDataPositionFromPels(int nXPels, int nYPels)
        {
            long nRet = 0;
            int nDataSize = (int)(m_LineCoordData.m_Position.ScreenDataCount);

            if (nDataSize <= 1)
                return 0;

            int nAxisLeft = m_LineArea.GetFGraphLeft();
            float fltDisp = m_LineArea.GetGraphWidth() / ((float)nDataSize);

            int nPos;
            int nNextPos;

            // Pixels left of the graph or past the last slot match no slot and return 0.
            for (int i = 0; i < nDataSize; i++)
            {
                nPos = (int)(nAxisLeft + (fltDisp * i));
                nNextPos = (int)(nAxisLeft + (fltDisp * (i + 1)));

                if (nXPels >= nPos && nXPels < nNextPos)
                {
                    nRet = i;
                    break;
                }
            }

            return nRet;
        }
    }
}
