
/*
 * Maps a pixel back to a sample index on a linear axis by a nearest-X lookup instead of a
 * fixed-spacing division.
 */
namespace Display
{
    public class CalLinearXPels_Block:CalLinearXPels                                                
    {
        #region 虚方法
        public override long                GetDataPositionFromPels(
            int                             nXPels,
            int                             nYPels)
        {
            long                lDataPos;
           

            if (m_LineCoordData.m_Position.ScreenDataCount <= 1)
            {
                return 0;
            }

            double dbX          = (nXPels - m_Information.m_lGraphBaseLineX) / m_Information.m_dbSingleRatioX;

             // The line data picks the sample from the X value rather than from m_dbDelta, and
             // returns it through lDataPos.
             m_LineCoordData.GetNearXDataPos(dbX,out lDataPos);
               
            return lDataPos;
        }
        #endregion
    }
}
