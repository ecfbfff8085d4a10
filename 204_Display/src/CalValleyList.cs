/*
 * Finds the valleys of one curve's Y data and keeps the lowest ones as curve indices in
 * m_Information.m_aValleyList, ordered from lowest to highest Y value. A valley is a point where
 * the curve turns from falling or flat to rising, and long.MaxValue marks an unused slot. CalList
 * rebuilds the whole list, either over the full curve or only between two cursors.
 * CalDataValleyList instead merges valleys found in data appended to the curve's end into the
 * existing list. Both use GetValleyListPos for detection and SortData to order positions together
 * with their values, while SetValleyListCount sets the list's capacity and SetCursor supplies the
 * cursor.
 */
using System;
using DisplayCommon;

namespace Display 
{
    /// <summary>
    /// 计算谷值
    /// </summary>
    public class CalValleyList
    {
        /// <summary>
        /// 曲线的信息（含谷值列表）。
        /// </summary>
        public Information m_Information;

        /// <summary>
        /// 一条曲线的数据结构。
        /// </summary>
        public LineCoordData m_LineCoordData;

        /// <summary>
        /// 光标类。
        /// </summary>
        public CURSOR m_Cursor;

        /// <summary>
        /// 计算谷值列表
        /// </summary>
        public virtual void CalList()
        {
            if (m_Information == null)
            {
                return;
            }
            if (m_LineCoordData == null)
            {
                return;
            }
            // The array length is the number of valleys to keep, so an empty list leaves nothing
            // to compute.
            int nItemCount = m_Information.m_aValleyList.Length;          // 点列表长度
            if (nItemCount == 0)
            {
                return;
            }

            // 将所有项都赋为空值。 
            for (int i = 0; i < nItemCount; i++)
            {
                // long.MaxValue marks an empty slot, so slots stay empty when the curve has no
                // data or fewer valleys than slots.
                m_Information.m_aValleyList[i] = long.MaxValue;
            }

            int nDataCount = m_LineCoordData.Length;                        // 曲线数据长度
            if (nDataCount == 0)
            {
                return;
            }

            // GetValleyListPos replaces this with a new array of valley values through its ref
            // parameter, and CalList does not read those values.
            double[] aCursorPos = null;

            // Only CURSOR_TYPE_DOUBLE limits the search to the range between the two cursors. Any
            // other cursor type searches the whole curve.
            if (m_Cursor.GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
            {
                // 计算列表
                GetValleyListPos(nDataCount, m_LineCoordData.m_aYLineCoordData, ref m_Information.m_aValleyList, ref aCursorPos);
                return;
            }

            // Cursor positions are truncated to int and ordered, so the cursors may come in either
            // order. For example, cursors at 30.7 and 10.2 give begin 10, end 30 and nCurCalCount
            // 21, with both ends included.
            int nCursurBegin = Math.Min((int)m_Cursor.GetCursorPos(0), (int)m_Cursor.GetCursorPos(1));	    // 光标的始位置
            int nCursurEndItem = Math.Max((int)m_Cursor.GetCursorPos(0), (int)m_Cursor.GetCursorPos(1));    // 光标的终位置

            //  按照光标范围,计算需要显示的长度。
            int nCurCalCount = nCursurEndItem - nCursurBegin + 1;
            float[] aYData = new float[nCurCalCount];
            // The search runs on a copy of the cursor span, so the positions it returns are
            // relative to nCursurBegin.
            Array.Copy(m_LineCoordData.m_aYLineCoordData, nCursurBegin, aYData, 0, nCurCalCount);
            
            // 从光标开始位置处计算谷值规则
            GetValleyListPos(nCurCalCount, aYData, ref m_Information.m_aValleyList, ref aCursorPos);

            // 换算为整条曲线上的位置
            for (int i = 0; i < m_Information.m_aValleyList.Length; i++)
            {
                // Only found entries are shifted, because adding the offset to long.MaxValue would
                // overflow. For example, a valley at index 4 of a span beginning at 10 becomes
                // curve index 14.
                if (m_Information.m_aValleyList[i] != long.MaxValue)
                {
                    m_Information.m_aValleyList[i] = m_Information.m_aValleyList[i] + nCursurBegin;
                }
            }
        }

        /// <summary>
        /// 计算谷值点数据（新数据位于曲线末尾），并合并到谷值列表中
        /// </summary>
        /// <param name="aYData">y轴数据</param>
        /// <returns>true：谷值列表有更新，false：没有更新或计算失败</returns>
        public bool CalDataValleyList(ref float[] aYData)
        {
            // Returns false without touching the list when any input is missing.
            if (m_Information == null)
            {
                return false;
            }

            if (m_LineCoordData == null)
            {
                return false;
            }

            if (aYData == null)
            {
                return false;
            }

            // aYData is treated as the last aYData.Length points of m_LineCoordData, which must
            // already contain them, because list entries are later looked up in m_aYLineCoordData.
            if (m_LineCoordData.Length < aYData.Length)
            {
                return false;
            }
            // 计数项
            int nItemCount = m_Information.m_aValleyList.Length;
            if (nItemCount == 0)
            {
                return false;
            }

            // 新数据在整条曲线中的偏移
            int nOffset = m_LineCoordData.Length - aYData.Length;

            // 计算新数据中的谷值
            long[] aNewValleyPos = new long[nItemCount];
            // nOffset maps indices in aYData to curve indices. With a curve of 100 points and 20
            // new ones, nOffset is 80, so a valley at local index 5 becomes 85.
            for (int i = 0; i < nItemCount; i++)
            {
                aNewValleyPos[i] = long.MaxValue;
            }
            double[] aValleyData = new double[nItemCount];
            // aNewValleyPos comes back sorted by ascending value with empty slots at the end, and
            // aValleyData holds the matching Y values taken from aYData.
            GetValleyListPos(aYData.Length, aYData, ref aNewValleyPos, ref aValleyData);

            long[] aValleyList = m_Information.m_aValleyList;
            // Set as soon as any new valley is written into the list, and returned as the result.
            bool bFoundData = false;

            // 换算为整条曲线上的位置
            for (int i = 0; i < nItemCount; i++)
            {
                if (aNewValleyPos[i] != long.MaxValue)
                {
                    aNewValleyPos[i] = aNewValleyPos[i] + nOffset;
                }
            }

            long[] yNewList = new long[nItemCount];
            double[] yLineData = new double[nItemCount];
            for (int i = 0; i < nItemCount; i++)
            {
                if (aNewValleyPos[i] == long.MaxValue)
                {
                    continue;
                }
                double fNewData = aValleyData[i];
                // A position already in the list is skipped, so repeated calls over overlapping
                // data add no duplicates.
                if (Array.IndexOf(aValleyList, aNewValleyPos[i]) >= 0)
                {
                    continue;
                }

                // 查找第一个空项
                int nEmptyItem = 0;
                // The list keeps filled entries first and empty ones after, so the first empty
                // slot's index equals the number of valleys held.
                for (; nEmptyItem < nItemCount; nEmptyItem++)
                {
                    if (aValleyList[nEmptyItem] == long.MaxValue)
                    {
                        break;
                    }
                }

                if (nEmptyItem < nItemCount)
                {
                    // 填入空项后重新排序
                    bFoundData = true;
                    // After inserting, only the filled prefix is re-sorted, using values re-read
                    // from the full curve so that old and new entries are compared on the same
                    // data.
                    aValleyList[nEmptyItem] = aNewValleyPos[i];
                    for (int k = 0; k < nEmptyItem + 1; k++)
                    {
                        yNewList[k] = aValleyList[k];
                        yLineData[k] = m_LineCoordData.m_aYLineCoordData[aValleyList[k]];
                    }
                    SortData(nEmptyItem + 1, ref yNewList, ref yLineData);
                    for (int k = 0; k < nEmptyItem + 1; k++)
                    {
                        aValleyList[k] = yNewList[k];
                    }
                }
                else
                {
                    // 列表已满，与最后一项比较
                    double fLastData = m_LineCoordData.m_aYLineCoordData[aValleyList[nItemCount - 1]];
                    // The list is sorted ascending, so its last entry is the highest valley. A new
                    // valley replaces it only if strictly lower, and an equal value leaves the
                    // list unchanged.
                    if (fNewData >= fLastData)
                    {
                        continue;
                    }
                    bFoundData = true;
                    aValleyList[nItemCount - 1] = aNewValleyPos[i];
                    for (int k = 0; k < nItemCount; k++)
                    {
                        yNewList[k] = aValleyList[k];
                        yLineData[k] = m_LineCoordData.m_aYLineCoordData[aValleyList[k]];
                    }
                    SortData(nItemCount, ref yNewList, ref yLineData);
                    for (int k = 0; k < nItemCount; k++)
                    {
                        aValleyList[k] = yNewList[k];
                    }
                }
            }

            return bFoundData;
        }

        /// <summary>
        /// 从Y方向的数据中计算谷点列表（保留值最小的谷点，按值从小到大排列）。
        /// </summary>
        /// <param name="nDataCount">数据个数</param>
        /// <param name="aYData">Y方向的数据</param>
        /// <param name="AValleyPos">谷点的位置，未找到的项为long.MaxValue</param>
        /// <param name="AValleyData">波谷的对应数据</param>
        /// <returns>谷值列表的长度</returns>
        protected virtual int GetValleyListPos(int nDataCount, float[] aYData, ref long[] AValleyPos, ref double[] AValleyData)
        {
            // The length of AValleyPos sets how many valleys are kept, while nDataCount, not
            // aYData.Length, bounds the scan.
            int nAValleyPos = AValleyPos.Length;
            AValleyData = new double[nAValleyPos];

            // Work buffers in which unfilled slots stay long.MaxValue for positions and 0 for
            // values.
            long[] yValleyPos = new long[nAValleyPos];
            double[] yCurvePoints = new double[nAValleyPos];
            for (int i = 0; i < nAValleyPos; i++)
            {
                yValleyPos[i] = long.MaxValue;
            }

            int nCurCount = 0;                  // 已找到的谷点个数
            bool bRising = false;               // 曲线是否处于上升段
            // fYDataTemp holds the previous point's value as the loop advances.
            double fYDataTemp = aYData.Length > 0 ? aYData[0] : 0;
            for (int i = 1; i < nDataCount; i++)
            {
                double yValleyData = aYData[i - 1];
                double fCurData = aYData[i];

                // A valley is recorded at the first rise after a fall or a flat run, because
                // bRising is false at the start and after any drop, and equal points leave it
                // unchanged. For [3,3,1,1,4] the valley is index 3, the last point of the flat
                // bottom, and a curve that rises from its first point gives a valley at index 0.
                if ((fYDataTemp < fCurData) && !bRising)
                {
                    // 由降转升，i - 1 处为谷点
                    if (nCurCount != nAValleyPos)
                    {
                        yValleyPos[nCurCount] = i - 1;
                        yCurvePoints[nCurCount] = aYData[i - 1];
                        nCurCount++;
                        if (nCurCount == nAValleyPos)
                        {
                            // Once the buffer fills it is sorted ascending, so its last slot holds
                            // the highest kept valley, and later valleys replace it only when
                            // strictly lower. For example, with one slot and data [3,1,2,0,5], the
                            // valley at index 1 (value 1) is replaced by the one at index 3 (value
                            // 0).
                            SortData(nCurCount, ref yValleyPos, ref yCurvePoints);
                        }
                    }
                    else if (yCurvePoints[nCurCount - 1] > yValleyData)
                    {
                        // 替换最大的一项后重新排序
                        yValleyPos[nCurCount - 1] = i - 1;
                        yCurvePoints[nCurCount - 1] = yValleyData;
                        SortData(nCurCount, ref yValleyPos, ref yCurvePoints);
                    }
                }

                // Equal neighbours change neither flag, so a flat run keeps the direction it was
                // entered with.
                if (fYDataTemp > fCurData)
                {
                    bRising = false;
                }
                if (fYDataTemp < fCurData)
                {
                    bRising = true;
                }
                fYDataTemp = fCurData;
            }

            if (nCurCount < nAValleyPos)
            {
                // A full buffer is already sorted, while a partial one is sorted over its filled
                // part only, leaving the empty slots at the end.
                SortData(nCurCount, ref yValleyPos, ref yCurvePoints);
            }

            for (int i = 0; i < nAValleyPos; i++)
            {
                AValleyPos[i] = yValleyPos[i];
                AValleyData[i] = yCurvePoints[i];
            }
            // Returns the capacity, not the number of valleys found; callers tell found entries
            // apart by the long.MaxValue marker.
            return nAValleyPos;
        }
        
        /// <summary>
        /// 把数据按照从小到大的顺序对 pfltData 和 pDataPos 进行排序
        /// </summary>
        /// <param name="nDataCount">数据个数</param>
        /// <param name="pDataPos">数据的坐标</param>
        /// <param name="pfltData">需要排序的数据</param>
        protected void SortData(int nDataCount, ref long[] pDataPos, ref double[] pfltData) 
        {
            
            double fData;
            long nPos;

            // Exchange sort in which each pass leaves the smallest remaining value at index i, and
            // every swap moves a position together with its value. Equal values are swapped too,
            // so the order among ties is not kept, and only the first nDataCount entries are
            // touched.
            for (int i = 0; i < nDataCount; i++) 
            {
                for (int j = i + 1; j < nDataCount; j++) 
                {

                    if (!(pfltData[i] < pfltData[j]))
                    {
                        fData = pfltData[i];
                        nPos = pDataPos[i];
                        pfltData[i] = pfltData[j];
                        pDataPos[i] = pDataPos[j];
                        pfltData[j] = fData;
                        pDataPos[j] = nPos;
                    }
                }
            }
        }

        /// <summary>
        /// 对比波谷列表和波谷值
        /// </summary>
        /// <param name="aValleyPosSrc">谷值数组</param>
        /// <param name="aValleyDataSrc">谷值数据</param>
        /// <param name="aValleyPosObj">新谷值数组</param>
        /// <param name="aValleyDataObj">新谷值数据</param>
        /// <param name="nCount">统计count</param>
        private void CompareValleyList(ref long[] aValleyPosSrc, ref double[] aValleyDataSrc, 
                                       ref long[] aValleyPosObj, ref double[] aValleyDataObj, int nCount)
        {
            // 源长度
            int nSrcLength = aValleyPosSrc.Length;
            // Returns without change when the source is empty or mismatched, or when the target
            // holds fewer than nCount entries.
            if (nSrcLength == 0)
            {
                return;
            }

            if (nSrcLength != aValleyDataSrc.Length)
            {
                return;
            }

            // 目标长度
            int nObjLength = aValleyPosObj.Length;
            if ((nObjLength == 0)
                || (nObjLength != aValleyDataObj.Length)
                || (nObjLength < nCount))
            {
                return;
            }

            // 将新值插入
            for (int i = 0; i < nCount; i++)
            {
                // Each new value is merged into the ascending source so that it keeps its
                // nSrcLength largest values. A value no greater than the smallest is dropped;
                // otherwise the smallest entry is pushed out.
                long n64Obj = aValleyPosObj[i];
                double fDataObj = aValleyDataObj[i];
                if (fDataObj <= aValleyDataSrc[0])
                {
                    continue;
                }

                // 找到最后一个小于新值的项
                int nItemTop = 0;
                // For source values [1,3,5] and a new value 4, nItemTop ends at 1. The shift gives
                // [3,3,5], and writing the new value gives [3,4,5].
                for (int j = 0; j < nSrcLength; j++)
                {
                    if (fDataObj > aValleyDataSrc[j])
                    {
                        nItemTop = j;
                    }
                }

                // 从前往后移动
                for (int k = 0; k < nItemTop; k++)
                {
                    aValleyDataSrc[k] = aValleyDataSrc[k + 1];
                    aValleyPosSrc[k] = aValleyPosSrc[k + 1];
                }
                aValleyDataSrc[nItemTop] = fDataObj;
                aValleyPosSrc[nItemTop] = n64Obj;
            }
        }

        /// <summary>
        /// 设置信息中的波谷列表个数。(这样可以节省内存)
        /// </summary>
        /// <param name="nValleyListCount">参数个数</param>
        public void SetValleyListCount(int nValleyListCount)
        {
            // m_Information must be set. The new array holds zeros rather than the long.MaxValue
            // marker, and CalList overwrites every slot with the marker before searching.
            this.m_Information.m_aValleyList = new long[nValleyListCount];
        }

        /// <summary>
        /// 接受命令，进行操作
        /// </summary>
        /// <param name="cmd">命令</param>
        /// <returns>true：计算成功，false：计算失败</returns>
        public virtual bool ReceiveOperate(Command cmd)
        {
            // The base class handles no command and returns false, and derived classes may
            // override it.
            return false;
        }

        /// <summary>
        /// 设置光标
        /// </summary>
        /// <param name="cursor">光标类</param>
        public void SetCursor(CURSOR cursor)
        {
            // CalList reads the cursor type without a null check, so a cursor must be set before
            // CalList runs.
            m_Cursor = cursor;
        }		
    }
}
