/*
 * Keeps only statistic-series signals and returns their stat data restricted to the save indexes
 * that all of them share. SetSourceSignal filters the input. Reset or SetPosCount set the counts
 * that each signal's GetStatSaveIndex receives. ProcessData then intersects every index list with
 * the first signal's list and reads GetStatData for the common indexes. When no signal is kept,
 * ProcessData returns false with empty data.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class MultiStatProcessData
    {
        protected List<Signal> m_Signals = new List<Signal>();
        protected int m_InstantIndex;       // 瞬态个数
        protected int m_nSaveIndex;         // 有效保存数据个数.

        public void Reset()
        {
            // Reset stores -1 as the save count, and ProcessData passes it unchanged to
            // GetStatSaveIndex.
            m_nSaveIndex = -1;
            m_InstantIndex = 0;
        }

        public void SetPosCount(int instantIndex, int saveIndex)
        {
            m_nSaveIndex = saveIndex;
            m_InstantIndex = instantIndex;
        }

        /// <summary>
        /// 设置信号,只保留统计序列信号;
        /// </summary>
        /// <param name="signals"></param>
        public virtual void SetSourceSignal(List<Signal> signals)
        {
            // Clearing first means each call replaces the kept signals instead of appending; null
            // entries are skipped.
            m_Signals.Clear();
            for (int i = 0; i < signals.Count; i++)
            {
                if (signals[i] != null)
                {
                    if (signals[i].IsStatSerial())
                    {
                        m_Signals.Add(signals[i]);
                    }

                }
            }
        }


        public bool ProcessData(out List<List<STATDATA>> data)
        {
            List<int> saveCommonIndex;
            List<List<int>> allSaveIndexs;
            int i, j, k;

            bool bRet = false;

            List<STATDATA> tmpData;
            data = new List<List<STATDATA>>();
            if (m_Signals.Count == 0)
            {
                return false;
            }
            allSaveIndexs = new List<List<int>>();
            // 所有的保存索引值
            for (j = 0; j < m_Signals.Count; j++)
            {
                saveCommonIndex = m_Signals[j].GetStatSaveIndex(m_InstantIndex, m_nSaveIndex);
                allSaveIndexs.Add(saveCommonIndex);
            }
            // A single signal needs no intersection, and the result is true only when it returns
            // at least one STATDATA.
            if (m_Signals.Count == 1)
            {
                // 返回数据
                tmpData = m_Signals[0].GetStatData(allSaveIndexs[0]);
                data.Add(tmpData);
                if (tmpData.Count > 0)
                {
                    bRet = true;
                }
                return bRet;
            }
            List<int> commonIndexs = new List<int>();
            List<int> tmpCommonIndexs = allSaveIndexs[0];
            // Holds one forward-only search cursor per signal; slot 0 is unused because the first
            // list is the reference. Since cursors never move back, a point matches only if it
            // appears after that signal's previous match, so all lists are expected in the same
            // order.
            List<int> thisCommonIndexs = new List<int>();
            int curPos;
            int nowPos;
            bool bSave = false;
            for (i = 0; i < allSaveIndexs.Count; i++)
            {
                thisCommonIndexs.Add(0);
            }
            // 以首条曲线的保存点为准,查找所有曲线共有的点
            for (j = 0; j < tmpCommonIndexs.Count; j++)
            {
                curPos = tmpCommonIndexs[j];
                bSave = false;
                // Example: with first [1,3,5], second [3,4,5] and third [1,5], 1 is missing from
                // the second list, and 3 moves the second cursor to 1 but is missing from the
                // third list. Only 5 is found in both, so commonIndexs becomes [5].
                for (i = 1; i < allSaveIndexs.Count; i++)
                {
                    bSave = false;
                    List<int> curSave = allSaveIndexs[i];
                    // 当前指针
                    nowPos = thisCommonIndexs[i];
                    for (k = nowPos; k < curSave.Count; k++)
                    {
                        // 当前的点和首条曲线的点相等,移动下次的指针
                        if (curSave[k] == curPos)
                        {
                            thisCommonIndexs[i] = k + 1;
                            bSave = true;
                            break;
                        }
                    }
                    if (!bSave)
                    {
                        // Once one signal lacks the point, the remaining signals are not checked
                        // and bSave stays false, so the point is dropped.
                        break;
                    }
                }
                // 保存当前的点
                if (bSave)
                {
                    commonIndexs.Add(curPos);
                }
            }
            // The method returns true only if at least one common index exists. Even so, data
            // still gets one list for every signal.
            if (commonIndexs.Count > 0)
            {
                bRet = true;
            }
            // 读出数据
            for (i = 0; i < m_Signals.Count; i++)
            {
                data.Add(m_Signals[i].GetStatData(commonIndexs));
            }
            return bRet;
        }
    }
}
