/*
 * Maps X values linearly from the graph baseline as baseline plus value times the pixels-per-unit
 * ratio. The integer and float forms both pass their result through the base boundary adjustment.
 * Picking divides the pixel offset by the same ratio and lets the coordinate data find the nearest
 * statistics point.
 */
namespace Display
{
    public class CalXPels_Density_Stat : CalXPels
    {
        public override int GetXAxisScreenPosition(double dbXValue)
        {
            int nRet = (int)(m_Information.m_lGraphBaseLineX + dbXValue * m_Information.m_dbSingleRatioX);

            base.ModifyXBoundary(ref nRet);
            
            return nRet;
        }

        public override float GetXAxisScreenFltPosition(double dbXValue)
        {
            float nRet = (float)(m_Information.m_lGraphBaseLineX + dbXValue * m_Information.m_dbSingleRatioX);

            base.ModifyXBoundary(ref nRet);

            return nRet;
        }

        public override long GetDataPositionFromPels(int nXPels, int nYPels)
        {
            int nNum;
            double fltDisp;
            double dbXValue;

            nNum = m_LineCoordData.Length;

            // With one point or none, 0 is returned without a lookup.
            if (nNum <= 1)
                return 0;

            fltDisp = m_Information.m_dbSingleRatioX;

            dbXValue = (nXPels - m_Information.m_lGraphBaseLineX) / fltDisp;

            return m_LineCoordData.GetStatNearPos(dbXValue);
        }
    }
}
