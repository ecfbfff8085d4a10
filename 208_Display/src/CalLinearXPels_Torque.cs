/*
 * Maps a pixel to an index among the already plotted pixel points of a torque slider chart,
 * scanning the points' X pixels instead of using axis scale values.
 */
using System;

namespace Display
{
    public class CalLinearXPels_Torque  :   CalLinearXPels                                                          
    {
        public PelsPosition      m_PelsPosition;
        
        /// <summary>
        /// 通過畫素位置尋找對應的索引
        /// 只限適用於扭力滑塊圖
        /// </summary>
        /// <param name="nXPels"></param>
        /// <param name="nYPels"></param>
        /// <returns>索引</returns>
        public override long                GetDataPositionFromPels(
            int                             nXPels,
            int                             nYPels)
        {

            // With no point array, or fewer than two points, index 0 is returned; a cursor left of
            // the first point or right of the last clamps to that end.
            if (m_PelsPosition.m_aLinePelsData == null)
            {
                return 0;
            }
            int ncount = m_PelsPosition.m_aLinePelsData.Length;
            //边界情况
            if (ncount <= 1)
            {
                return 0;
            }
            if (nXPels <= m_PelsPosition.m_aLinePelsData[0].X)
            {
                return 0;
            }
            if (nXPels >= m_PelsPosition.m_aLinePelsData[ncount - 1].X)
            {
                return ncount - 1;
            }
            long index = 0;
            // From the second point on, the first point within 3 pixels of the cursor wins,
            // otherwise the first segment whose X range holds the cursor. Example: points at 10,
            // 20, 30 and cursor 25: i=1 is 5 away and 25 > 20, so it continues; i=2 is 5 away but
            // 25 lies in [20,30], giving index 2.
            for (int i = 1; i < ncount; i++)
            {
                int ifRed = Math.Abs(nXPels - m_PelsPosition.m_aLinePelsData[i].X);
                if (ifRed <= 3)
                {
                    index = i;
                    break;
                }
                if (nXPels < m_PelsPosition.m_aLinePelsData[i - 1].X || nXPels > m_PelsPosition.m_aLinePelsData[i].X)
                {
                    continue;
                }
                index = i;
                break;
            }
            
            return index;
        }
    }
}
