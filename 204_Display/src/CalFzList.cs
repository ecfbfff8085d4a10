/*
 * Finds where the Y-coordinate curve crosses the threshold stored in the shared Information object
 * and writes the crossing indices back into its up and down arrays. CalList first fills both
 * arrays with long.MaxValue, then passes the Y data to GetFzListPos, which looks for points that
 * have five samples wholly on one side of the threshold before them and five on the other side
 * after them. SetFz allocates both arrays and stores the threshold.
 */
using System.Collections.Generic;

namespace Display
{
    public class CalFzList
    {
        public Information m_Information;
        /// <summary>
        /// Number of samples needed on each side of a crossing, and the number of leading slots
        /// GetFzListPos always writes in each array.
        /// </summary>
        private static int m_DataCount = 5;
        public LineCoordData m_LineCoordData;   
        public virtual void CalList()
        {
            int nDataCount;
            if (null == m_Information)
                return;
            if (null == m_LineCoordData)
                return;
            // Any empty array ends the work, so an empty up array also leaves the down array
            // unreset.
            int nCurDataCount = m_Information.m_aFzUpList.Length;
            if (nCurDataCount == 0)
                return;
            int i;
            for (i = 0; i < nCurDataCount; i++)
            {
                m_Information.m_aFzUpList[i] = long.MaxValue;
            }
            nCurDataCount = m_Information.m_aFzDownList.Length;
            if (nCurDataCount == 0)
                return;
            for (i = 0; i < nCurDataCount; i++)
            {
                m_Information.m_aFzDownList[i] = long.MaxValue;
            }
            float[] aYData = m_LineCoordData.m_aYLineCoordData;
            nDataCount = aYData.Length;
            if (nDataCount == 0)
                return;
            // The arrays are passed by ref, but GetFzListPos only writes their elements.
            GetFzListPos(nDataCount, aYData, ref m_Information.m_aFzUpList, ref m_Information.m_aFzDownList);
        }
        /// <summary>
        /// Returns the up array's length, not the number of crossings found.
        /// </summary>
        protected virtual int GetFzListPos(int nDataCount, float[] aYData, ref long[] AFzUpPos, ref long[] AFzDownPos)
        {
            int nMaxCount = AFzUpPos.Length;
            int nCount = 0;
            float nFz = m_Information.m_aFz;
            List<long> FzUpList = new List<long>();
            List<long> FzDownList = new List<long>();
            bool bUp;
            for (int i = 1; i < nDataCount; i++)
            {
                // With 5 samples a side and 20 points, only i from 6 to 13 is tested, so every i±5
                // stays inside the data.
                if (i < m_DataCount + 1 || i > nDataCount - m_DataCount - 2)
                    continue;
                bUp = true;
                for (int j = 1; j < m_DataCount + 1; j++)
                {
                    // An upward crossing needs the five previous samples strictly below the
                    // threshold and the five next ones strictly above; the sample at i is not
                    // compared.
                    if (aYData[i - j] >= nFz || aYData[i + j] <= nFz)
                    {
                        bUp = false;
                    }
                }
                // Matches beyond the up array's length are dropped.
                if (bUp && nCount != nMaxCount)
                {
                    FzUpList.Add(i);
                    nCount++;
                }
            }
            nCount = 0;
            bool bDown;
            for (int i = 1; i < nDataCount; i++)
            {
                if (i < m_DataCount + 1 || i > nDataCount - m_DataCount - 2)
                    continue;
                bDown = true;
                for (int j = 1; j < m_DataCount + 1; j++)
                {
                    // Mirror test for a downward crossing: the five samples before i are above the
                    // threshold and the five after are below.
                    if (aYData[i - j] <= nFz || aYData[i + j] >= nFz)
                    {
                        bDown = false;
                    }
                }
                if (bDown && nCount != nMaxCount)
                {
                    FzDownList.Add(i);
                    nCount++;
                }
            }
            // Found indices fill the front of each array, and slots from the match count up to
            // five become -1. With ten slots and two matches, slots 0–1 hold indices, 2–4 hold -1
            // and 5–9 keep long.MaxValue from CalList.
            for (int i = 0; i < FzUpList.Count; i++)
            {
                AFzUpPos[i] = FzUpList[i];
            }
            for (int i = FzUpList.Count; i < m_DataCount; i++)
            {
                AFzUpPos[i] = -1;
            }
            for (int i = 0; i < FzDownList.Count; i++)
            {
                AFzDownPos[i] = FzDownList[i];
            }
            for (int i = FzDownList.Count; i < m_DataCount; i++)
            {
                AFzDownPos[i] = -1;
            }
            return nMaxCount;
        }
        public void SetFz(float nFz)
        {
            // Fresh ten-slot arrays let CalList record up to ten crossings each way.
            m_Information.m_aFzUpList = new long[10];
            m_Information.m_aFzDownList = new long[10];
            m_Information.m_aFz = nFz;
        }
        /// <summary>
        /// Accepts no commands, and CalInformation.ReceiveOperate does not consult this object.
        /// </summary>
        public virtual bool ReceiveOperate(Command cmd)
        {
            return false;
        }
    }
}
