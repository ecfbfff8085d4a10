/*
 * Fills the shared peak list with the indices of the largest y values in the whole line, largest
 * first, using the descending sort in the inherited GetPeakListPos. Unlike the octave parent, it
 * counts every point and does not subtract the octave invalid data count.
 */
using System;

using Algorithm;


namespace Display
{
    public class CalPeakList_Density : CalPeakListOct
    {
        //--------------------------------------------------------------------
        // 기    능 : 생성자
        // 인    수 : 없음
        // 반    환 : 없음
        //--------------------------------------------------------------------
        public CalPeakList_Density()
        {
        }

        //--------------------------------------------------------------------
        // 기    능 : 주파수 인덱스 데이터를 계산해 구조체 Information 에 저장
        // 인    수 : 없음
        // 반    환 : 없음
        //--------------------------------------------------------------------
        public override void CalList()
        {
            int nDataCount;
            int i;
            float[] aOct_PointValue;
            double[] aPeakData;


            if (m_Information == null)
                return;

            if (m_LineCoordData == null)
                return;

            if (this.m_Information.m_aPeakList.Length == 0)
                return;

            // Every slot starts at long.MaxValue, so slots left over when there are fewer points
            // than slots keep it. For example, 3 points and 5 slots leave slots 3 and 4 at
            // long.MaxValue.
            for (i = 0; i < this.m_Information.m_aPeakList.Length; i++)
            {
                this.m_Information.m_aPeakList[i] = long.MaxValue;
            }

            nDataCount = m_LineCoordData.Length;

            if (nDataCount <= 0)
            {
                return;
            }

            aOct_PointValue = new float[nDataCount];

            // Only the first nDataCount y values are copied, so m_aYLineCoordData must hold at
            // least that many or Array.Copy throws.
            Array.Copy(m_LineCoordData.m_aYLineCoordData, aOct_PointValue, nDataCount);

            aPeakData = null;
            // The peak values come back in aPeakData and are dropped; only the positions written
            // into m_aPeakList are kept.
            GetPeakListPos(nDataCount, aOct_PointValue,
                ref m_Information.m_aPeakList, ref aPeakData);


            return;

        }
    }
}
