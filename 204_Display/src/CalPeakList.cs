/*
 * Finds local peaks in line Y data and keeps the largest of them in m_Information.m_aPeakList, a
 * fixed-size array of line positions in which long.MaxValue marks an empty slot. CalList rebuilds
 * the list from the whole line or, for a double cursor, from the span between the two cursors.
 * CalDataPeakList merges peaks found in a raw data array, aligned to the end of the line, into the
 * existing list. Both detect peaks with GetPeakListPos and order them largest first with SortData.
 * GetStringValue separately turns values into truncated integer text and extracts the
 * sub-millisecond part of a seconds value.
 */
using System;
using System.Linq;

namespace Display
{
    public class GetStringValue
    {
        /// <summary>
        /// The cast to int truncates toward zero, so 3.9 gives "3" and -3.9 gives "-3"; the method
        /// is virtual so subclasses can format differently.
        /// </summary>
        public virtual string GetValue(double dbValue, int nDigits, long pos = 0)
        {
            return ((int)dbValue).ToString();
        }
        /// <summary>
        /// Returns the part of a seconds value below one millisecond, in microseconds: for
        /// 1.2345678 the millisecond value is 234.5678 and the result is about 567.8. Truncation
        /// toward zero keeps the sign of negative inputs.
        /// </summary>
        protected double GetuSecond(double dbValue)
        {
            double fmSecond = (dbValue - (long)dbValue) * 1000; //1m sec 量子化 
            double fuSecond = (fmSecond - (long)fmSecond) * 1000;//1u sec 量子化
            return fuSecond;
        }
    };
    /// <summary>
    /// ピーク情報のクラス
    /// </summary>
    public class CalPeakList
    {
        //ピーク情報
        public Information m_Information = null;
        //ラインカラー情報
        public LineCoordData m_LineCoordData = null;
        //カーソル
        public CURSOR m_Cursor;

        /// <summary>
        /// ピーク情報（スペクトル情報にて設定したもの）カラーからピーク情報を作成
        /// </summary>
        public virtual void CalList()
        {
            if (m_Information == null || m_LineCoordData == null) return;

            //ピークリストの存在を確認する
            int nPeakListCount = m_Information.m_aPeakList.Length;
            if (nPeakListCount == 0) return;

            //全ピークリストのクリア
            for (int i = 0; i < nPeakListCount; i++)
                m_Information.m_aPeakList[i] = long.MaxValue;

            //ピーク情報の作成
            int nLineLength = MCArray.GetLength(m_LineCoordData.m_aYLineCoordData);
            // The slots were already reset to the sentinel above, so an empty line leaves an
            // all-empty list.
            if (nLineLength == 0) return;

            //カーソルスペクトラムの場合はカーソル幅を考慮する
            double[] aPeak = null;
            if (m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
            {
                // Cursor positions are truncated to int and ordered, so cursors at 120 and 80 give
                // start 80, end 120 and an inclusive length of 41.
                int nCursorStart = Math.Min((int)m_Cursor.GetCursorPos(0), (int)m_Cursor.GetCursorPos(1));
                int nCursorEnd = Math.Max((int)m_Cursor.GetCursorPos(0), (int)m_Cursor.GetCursorPos(1));
                int nLength = nCursorEnd - nCursorStart + 1;
                float[] aLineData = new float[nLength];

                Array.Copy(m_LineCoordData.m_aYLineCoordData, nCursorStart, aLineData, 0, nLength);
                // Peaks are searched in the copied segment, so their positions come back relative
                // to its start.
                GetPeakListPos(nLength, aLineData, ref m_Information.m_aPeakList, ref aPeak);
                for (int i = 0; i < m_Information.m_aPeakList.Length; i++)
                {
                    // Empty slots keep the sentinel; only found positions are shifted back to
                    // whole-line indices, so local 5 becomes 85 in the example above.
                    if (m_Information.m_aPeakList[i] == long.MaxValue) continue;
                    m_Information.m_aPeakList[i] = m_Information.m_aPeakList[i] + nCursorStart;
                }
            }
            else
            {
                GetPeakListPos(nLineLength, m_LineCoordData.m_aYLineCoordData, ref m_Information.m_aPeakList, ref aPeak);
            }

        }
        /// <summary>
        /// ピーク情報（スペクトル情報にて生値設定したもの）カラーからピーク情報を作成
        /// </summary>
        /// <param name="aYData"></param>
        /// <returns></returns>
        public bool CalDataPeakList(ref float[] aYData)
        {
            // Merges peaks of aYData into the current list instead of rebuilding it, and returns
            // true only if the list changed. aYData is aligned to the end of the line: for 1000
            // line points and 200 data points the offset is 800, so data index 10 maps to line
            // index 810.
            if (m_LineCoordData == null || m_Information == null) return false;
            if (aYData == null) return false;

            int nLineLength = MCArray.GetLength(m_LineCoordData.m_aYLineCoordData);
            int nDataLength = aYData.Length;
            if (nLineLength < nDataLength) return false;
            int nPeakListCount = m_Information.m_aPeakList.Length;
            if (nPeakListCount == 0) return false;
            int nOffset = nLineLength - nDataLength;

            //ピーク情報の作成
            long[] aPeakPos = new long[nPeakListCount];
            for (int i = 0; i < nPeakListCount; i++)
                aPeakPos[i] = long.MaxValue;
            double[] aPeak = new double[nPeakListCount];
            GetPeakListPos(aYData.Length, aYData, ref aPeakPos, ref aPeak);
            for (int i = 0; i < nPeakListCount; i++)
            {
                if (aPeakPos[i] == long.MaxValue) continue;
                aPeakPos[i] = aPeakPos[i] + nOffset;
            }

            long[] aPeakList = m_Information.m_aPeakList;
            bool bChanged = false;
            long[] aSortPos = new long[nPeakListCount];
            double[] aSortData = new double[nPeakListCount];
            for (int i = 0; i < nPeakListCount; i++)
            {
                if (aPeakPos[i] == long.MaxValue) continue;
                double dbPeak = aPeak[i];
                // A position already in the list is skipped, so repeated calls with the same data
                // add no duplicates.
                if (Array.IndexOf(aPeakList, aPeakPos[i]) >= 0) continue;

                //空いている位置を探す
                int nSetPos = 0;
                // Takes the first sentinel slot; the entries before it are read as indices into
                // the line data when re-sorting, so they must be valid positions.
                for (; nSetPos < nPeakListCount; nSetPos++)
                {
                    if (aPeakList[nSetPos] == long.MaxValue) break;
                }

                if (nSetPos < nPeakListCount)
                {
                    bChanged = true;
                    aPeakList[nSetPos] = aPeakPos[i];
                    for (int j = 0; j < nSetPos + 1; j++)
                    {
                        aSortPos[j] = aPeakList[j];
                        aSortData[j] = m_LineCoordData.m_aYLineCoordData[aPeakList[j]];
                    }
                    // Re-sorts the filled prefix by the line data's values, largest first, so the
                    // list stays in descending order.
                    SortData(nSetPos + 1, ref aSortPos, ref aSortData);
                    for (int j = 0; j < nSetPos + 1; j++)
                        aPeakList[j] = aSortPos[j];
                }
                else
                {
                    //一番小さいピークより大きい場合のみ入れ替える
                    double dbMin = m_LineCoordData.m_aYLineCoordData[aPeakList[nPeakListCount - 1]];
                    // The full list is sorted descending, so its last entry is the smallest; the
                    // new peak, valued from aYData, replaces it only if strictly larger.
                    if (dbPeak <= dbMin) continue;

                    bChanged = true;
                    aPeakList[nPeakListCount - 1] = aPeakPos[i];
                    for (int j = 0; j < nPeakListCount; j++)
                    {
                        aSortPos[j] = aPeakList[j];
                        aSortData[j] = m_LineCoordData.m_aYLineCoordData[aPeakList[j]];
                    }
                    SortData(nPeakListCount, ref aSortPos, ref aSortData);
                    for (int j = 0; j < nPeakListCount; j++)
                        aPeakList[j] = aSortPos[j];
                }
            }
            return bChanged;
        }

        /// <summary>
        /// 生値より、ピーク情報を作成する。
        /// </summary>
        /// <param name="nDataCount"></param>
        /// <param name="aYData"></param>
        /// <param name="APeakPos"></param>
        /// <param name="APeakData"></param>
        /// <returns></returns>
        protected virtual int GetPeakListPos(int nDataCount, float[] aYData, ref long[] APeakPos, ref double[] APeakData)
        {
            // Keeps at most APeakPos.Length local maxima, largest first. A sample counts as a peak
            // when the series was rising and then falls; flat runs keep the previous direction, so
            // a plateau reports its last sample. APeakData is replaced with a new array.
            int nPeakCount = APeakPos.Length;
            APeakData = new double[nPeakCount];

            int posCount = 0;
            // Starting as rising makes a first sample higher than the second count as a peak,
            // while a series still rising at its end yields no peak there.
            bool bIsUp = true;

            long[] pPeakPosTemp = new long[nPeakCount];
            double[] pPeakDataTemp = new double[nPeakCount];
            for (int i = 0; i < nPeakCount; i++)
                pPeakPosTemp[i] = long.MaxValue;

            // pMaxData holds the previous sample, since it is set to the current one at the end of
            // each pass.
            double pMaxData = aYData.Length > 0 ? aYData[0] : 0;

            long nCount = nDataCount;

            for (int k = 1; k < nCount; k++)
            {
                double pData = aYData[k - 1];
                double now = aYData[k];
                if (pMaxData > now && bIsUp)
                {
                    // Until the slots fill, peaks are appended in scan order and sorted once when
                    // full, so later peaks only have to beat the last, smallest entry. With
                    // [1,3,2,5,4] and two slots, index 1 (3) and index 3 (5) are recorded and
                    // sorted to [3,1].
                    if (posCount != nPeakCount)
                    {
                        pPeakPosTemp[posCount] = k - 1;
                        pPeakDataTemp[posCount] = aYData[k - 1];
                        posCount++;
                        if (posCount == nPeakCount)
                        {
                            SortData(posCount, ref pPeakPosTemp, ref pPeakDataTemp);
                        }
                    }
                    else if (pPeakDataTemp[posCount - 1] < pData)
                    {
                        pPeakPosTemp[posCount - 1] = k - 1;
                        pPeakDataTemp[posCount - 1] = pData;
                        SortData(posCount, ref pPeakPosTemp, ref pPeakDataTemp);
                    }
                }

                if (pMaxData > now)
                {
                    bIsUp = false;
                }
                else if (pMaxData < now)
                {
                    bIsUp = true;
                }

                pMaxData = now;
            }

            // With fewer peaks than slots only the filled part is sorted; the remaining slots keep
            // long.MaxValue with data 0.
            if (posCount < nPeakCount)
            {
                SortData(posCount, ref pPeakPosTemp, ref pPeakDataTemp);
            }

            for (int i = 0; i < nPeakCount; i++)
            {
                APeakPos[i] = pPeakPosTemp[i];
                APeakData[i] = pPeakDataTemp[i];
            }
            // Returns the slot count, not the number of peaks found.
            return nPeakCount;
        }

        /// <summary>
        /// Exchange sort by value, descending, moving each position together with its value and
        /// touching only the first nDataCount entries. Equal values are swapped too, so ties do not
        /// keep their order.
        /// </summary>
        protected void SortData(int nDataCount, ref long[] pDataPos, ref double[] pfltData)
        {
            int bf, i;
            long xSave;
            double dataSave;

            for (bf = 0; bf < nDataCount; bf++)
            {

                for (i = bf + 1; i < nDataCount; i++)
                {
                    if (pfltData[bf] > pfltData[i]) continue;

                    dataSave = pfltData[i];
                    xSave = pDataPos[i];

                    pDataPos[i] = pDataPos[bf];
                    pfltData[i] = pfltData[bf];

                    pDataPos[bf] = xSave;
                    pfltData[bf] = dataSave;
                }

            }

        }

        //大きいほうから、ピークの位置を取得する
        private void ComparePeakList(ref long[] aPeakPosSrc, ref double[] aPeakDataSrc, 
            ref long[] aPeakPosObj, ref double[] aPeakDataObj, int nCount)
        {
            // Keeps aPeakDataSrc ascending with its smallest value at index 0 and inserts each of
            // the first nCount object peaks that beats it, dropping the smallest. For src [1,4,7]
            // and d = 5, nSetPos is 1, 4 shifts down and src becomes [4,5,7]. Mismatched lengths
            // or nCount above the object length leave everything unchanged.
            int nMax = aPeakPosSrc.Length;
            if (nMax == 0 || nMax != aPeakDataSrc.Length)
            {//位置情報とデータ情報の個数が一致しない
                return;
            }

            int nPeakPosObjLen = aPeakPosObj.Length;
            if (nPeakPosObjLen == 0 || nPeakPosObjLen != aPeakDataObj.Length)
            {//位置情報とデータ情報の個数が一致しない
                return;
            }

            if (nPeakPosObjLen < nCount)
            {
                return;
            }
            //大きいものだけを監視する
            //入れ替えソート
            long k;
            double d;

            for (int i = 0; i < nCount; i++)
            {
                k = aPeakPosObj[i];
                d = aPeakDataObj[i];

                if (d <= aPeakDataSrc[0]) continue;

                int nSetPos = 0;
                for (int j = 0; j < nMax; j++)
                {
                    if (d > aPeakDataSrc[j])
                    {
                        nSetPos = j;
                    }
                }

                for (int j = 0; j < nSetPos; j++)
                {
                    aPeakDataSrc[j] = aPeakDataSrc[j + 1];
                    aPeakPosSrc[j] = aPeakPosSrc[j + 1];
                }
                aPeakDataSrc[nSetPos] = d;
                aPeakPosSrc[nSetPos] = k;


            }

        }

        /// <summary>
        /// ピークリストカウントを設定する
        /// </summary>
        /// <param name="nPeakListCount"></param>
        public void SetPeakListCount(int nPeakListCount)
        {
            // The new array holds zeros, not the sentinel; CalList resets the slots to
            // long.MaxValue before searching. m_Information must already be set.
            m_Information.m_aPeakList = new long[nPeakListCount];
        }

        /// <summary>
        /// 上位から操作指示
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public virtual bool ReceiveOperate(Command cmd)
        {
            // The base version handles no command; subclasses may override it.
            return false;
        }

        /// <summary>
        /// カーソルの設定
        /// </summary>
        /// <param name="cursor"></param>
        public void SetCursor(CURSOR cursor)
        {
            // CalList reads this cursor's type and positions on each call.
            m_Cursor = cursor;
        }
    }
}
