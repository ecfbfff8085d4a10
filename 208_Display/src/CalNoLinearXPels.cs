/*
 * Converts a pixel back to a sample index by inverting the linear pixel mapping and dividing by
 * the sample spacing. The minimum X is used as is, without the offset adjustment the linear base
 * applies.
 */
using ObdeVio;

namespace Display
{
    public class CalNoLinearXPels:CalLinearXPels
                                                                                        
    {
        #region 虚方法
        /// <summary>
        /// 通過畫素位置尋找對應的索引
        /// </summary>
        /// <param name="nXPels"></param>
        /// <param name="nYPels"></param>
        /// <returns>索引</returns>
        public override long                GetDataPositionFromPels(
            int                             nXPels,
            int                             nYPels)
        {            
            if (m_LineCoordData.m_Position.ScreenDataCount <= 1)
            {
                return 0;
            }

            long lCount       = m_LineCoordData.m_Position.ScreenDataCount;
          
            double dbX              = (nXPels - m_Information.m_lGraphBaseLineX) / m_Information.m_dbSingleRatioX;
          
            // Example: X value 12, minimum 2 and spacing 0.5 give index 20. A negative index
            // returns 0, and anything at or past the last sample clamps to it.
            long   lDataPos         = (long)((dbX - m_Scale.m_dbSingleMinX)/m_LineCoordData.m_dbDelta);
            long   lEndDataPos      = lCount - 1;
            if (lDataPos < 0)
            {
                return 0;
            }           
            if (lDataPos >= lEndDataPos)
            {
                lDataPos        = lEndDataPos;                
            } 
            return lDataPos;            
        }        
        #endregion
    }
}
