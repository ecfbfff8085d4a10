using System;

using Algorithm;


namespace Display
{
    /// <summary>
    /// Lists the largest Y values of an octave curve together with their indexes.
    /// </summary>
    public class CalPeakListOct : CalPeakList
    {
        //--------------------------------------------------------------------
        // 기    능 : 생성자
        // 인    수 : 없음
        // 반    환 : 없음
        //--------------------------------------------------------------------
        public CalPeakListOct()
        {
        }


        //--------------------------------------------------------------------
        // 기    능 : 주파수 인덱스 데이터를 계산해 구조체 Information 에 저장
        // 인    수 : 없음
        // 반    환 : 없음
        //--------------------------------------------------------------------
        public override void CalList()
        {
            float[] aOct_PointValue;
            double[] aPeakData;
            int nDataCount;
            int i;


            if (m_LineCoordData == null)
                return;

            if (m_Information == null)
                return;

            // The length of the peak list that the caller allocated sets how many peaks are
            // reported.
            int nPeakList = m_Information.m_aPeakList.Length;
            if (nPeakList == 0)
            {
                return;
            }

            // Every slot is first set to long.MaxValue as an "unused" marker, so slots stay marked
            // when the data is shorter than the list or the method returns early.
            for (i = 0; i < nPeakList; i++)
            {
                m_Information.m_aPeakList[i] = long.MaxValue;
            }

            nDataCount = m_LineCoordData.Length;

            // Trailing octave bands reported as invalid are left out. For example, 30 points with
            // 3 invalid leaves 27 points to rank.
            nDataCount -= m_LineCoordData.GetOctaveInvalidDataCount();
            if (nDataCount <= 0)
            {
                return;
            }

            aOct_PointValue = new float[nDataCount];

            Array.Copy(m_LineCoordData.m_aYLineCoordData, aOct_PointValue, nDataCount);

            aPeakData = null;
            GetPeakListPos(nDataCount, aOct_PointValue,
                ref m_Information.m_aPeakList, ref aPeakData);


            return;

        }


        //--------------------------------------------------------------------
        // 기    능 : 주파수 인덱스 데이터를 계산해 Double형 배열 안에 저장
        // 인    수 : nDataCount - 캔퍼스의 point당 데이터 개수
        //            aYData     - 측정된 y값
        //            APeakPos   - y값이 peak한 index 저장
        //            APeakData  - peak된 y값 저장
        // 반    환 : Peak 개수
        //--------------------------------------------------------------------
        protected override int GetPeakListPos(int nDataCount, float[] aYData, ref long[] APeakPos, ref double[] APeakData)
        {
            // Sorts indexes by Y in descending order and copies the first N, where N is the length
            // of APeakPos. APeakData is always replaced with a new array of that length.
            int nPeakCount;					    // Peak 개수
            float attributePeek;					// Peak 값
            int nPeakPos;						// Peek 위치
            float[] aPeakCalData;               // 임시 피크 저장 장소
            int[] aPosition;

            int n1, n2;



            nPeakCount = APeakPos.Length;
            APeakData = new double[nPeakCount];
            aPeakCalData = new float[nDataCount];
            aPosition = new int[nDataCount];


            // The sort works on copies so aYData keeps its order, and aPosition follows each value
            // back to its original index.
            for (n1 = 0; n1 < nDataCount; n1++)
            {
                aPosition[n1] = n1;
                aPeakCalData[n1] = aYData[n1];
            }
            //-------------------------------------------------------------------------
            // y 값을 큰 순서대로 정렬
            //-------------------------------------------------------------------------
            for (n1 = 0; n1 < nDataCount; n1++)
            {
                // Selection sort, O(n²). The strict "<" never swaps equal values, so among equal
                // values the lower index stays first.
                for (n2 = n1 + 1; n2 < nDataCount; n2++)
                {
                    if (aPeakCalData[n1] < aPeakCalData[n2])
                    {
                        attributePeek = aPeakCalData[n1];
                        nPeakPos = aPosition[n1];
                        aPeakCalData[n1] = aPeakCalData[n2];
                        aPosition[n1] = aPosition[n2];
                        aPeakCalData[n2] = attributePeek;
                        aPosition[n2] = nPeakPos;
                    }
                }
            }

            // 주파수의 peak 위치 저장
            Array.Copy(aPosition, APeakPos, Math.Min(nDataCount, nPeakCount));

            // 주파수의 peak
            Array.Copy(aPeakCalData, APeakData, Math.Min(nDataCount, nPeakCount));

            // Returns the slot count, not the number of slots actually filled.
            return nPeakCount;
        }
    }
}
