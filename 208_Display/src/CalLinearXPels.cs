/*
 * Maps between X data values and screen pixels on a linear axis. A pixel is the graph base line
 * plus the value times the per-unit pixel ratio, clamped by the base class. The reverse mapping
 * turns a pixel back into a sample index.
 */
using ObdeVio;

namespace Display
{
    public class CalLinearXPels:CalXPels
                                                             
    {
        public override int                 GetXAxisScreenPosition(double dbXValue)
        {            
           
            int nx          = (int)( m_Information.m_lGraphBaseLineX + dbXValue * m_Information.m_dbSingleRatioX);                
               
            base.ModifyXBoundary(ref nx);
           
            return nx;
        }
        public override float               GetXAxisScreenFltPosition(double dbXValue)
        {

            float ix        = (float)(m_Information.m_lGraphBaseLineX + dbXValue * m_Information.m_dbSingleRatioX);
            base.ModifyXBoundary(ref ix);
            return ix;
        }
        public override long                GetDataPositionFromPels(int nXPels,int nYPels)
        {
            // With at most one sample on screen there is nothing to choose between, so index 0 is
            // returned.
            if (m_LineCoordData.m_Position.ScreenDataCount <= 1)
            {
                return 0;
            }

            double  dbSingleMinX= m_LineCoordData.ProcessOffset(m_Scale.m_dbSingleMinX);

            long    lDataCount  = m_LineCoordData.m_Position.ScreenDataCount;
            long    lEndDataPos = lDataCount - 1;               

            // Undoes the forward mapping, subtracts the offset-adjusted minimum X and divides by
            // the sample spacing; the result is then clamped to the first and last sample.
            long    lDataPos    =(long)(( (nXPels - m_Information.m_lGraphBaseLineX) / m_Information.m_dbSingleRatioX - dbSingleMinX)/m_LineCoordData.m_dbDelta);

            if (lDataPos < 0)
            {
                lDataPos = 0;
            }
            if (lDataPos >= lDataCount)
            { 
                lDataPos = lEndDataPos;
            }

            return lDataPos;
        }
    }
}
