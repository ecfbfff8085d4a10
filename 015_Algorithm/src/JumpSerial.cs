/*
 * Keeps a bounded series of jump entries, each with a position and a max and min value, with one
 * lock shared by writers and readers. AddJumpData appends entries until there are 2000, then
 * overwrites the slot at a write cursor. When the cursor reaches the end, ReJumpData halves the
 * history by merging neighbouring pairs, which frees room for newer entries. GetMaxJumpValue reads
 * the newest position, and GetJumpData returns a range of positions. Both ignore stale slots past
 * the cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 급변구간 데이타 클래스 
    /// </summary>
    public class JumpSerial
    {
        /// <summary>
        /// Capacity of the list; once it is reached, the list stops growing and slots are reused in
        /// place.
        /// </summary>
        private int m_nMaxCount = 2000;
        private List<JUMPDATA> m_lstJumpData = new List<JUMPDATA>();

        /// <summary>
        /// Index of the next slot to write. After a compaction it points just past the merged
        /// entries, and the slots from there to the end hold older stale data.
        /// </summary>
        private int m_nProcessPos;

        /// <summary>
        /// Guards the list and the cursor in the query and add methods.
        /// </summary>
        private object m_lock = new object();

        /// <summary>
        /// 저장된 데이터가 있는지 확인
        /// </summary>
        public bool IsExistData()
        {
            try
            {
                lock (m_lock)
                {
                    return m_lstJumpData.Count > 0;
                }
            }
            catch (Exception e)
            {
                // If an exception occurs, it is logged and the method reports that no data is
                // stored.
                Utility.WriteLog("JumpData IsExistData " + e.Message + e.StackTrace, Utility.LogLevel.Error); 

                return false;
            }
        }

        /// <summary>
        /// 전체 갯수를 초기화..
        /// </summary>
        public void Reset()
        {
            // Empties the list and rewinds the cursor, so the next add starts filling from index 0
            // again.
            m_lstJumpData.Clear(); 
            m_nProcessPos = 0; 
        }

        /// <summary>
        /// 마지막 급변구간 위치 값을 구한다.
        /// </summary>
        public float GetMaxJumpValue()
        {
            float fltMax;

            lock (m_lock)
            {
                try
                {
                    if (m_lstJumpData.Count != 0)
                    {
                        // Before the list is full, the last entry is the newest. Once it is full,
                        // the newest is the slot just before the cursor, or the last slot if the
                        // cursor has run to the end.
                        if (m_lstJumpData.Count < m_nMaxCount)
                            fltMax = m_lstJumpData[m_lstJumpData.Count - 1].fltPos;
                        else
                            fltMax = m_lstJumpData[m_nProcessPos < m_nMaxCount ? m_nProcessPos - 1 : m_nMaxCount - 1].fltPos;
                }
                    else fltMax = 0.0f;
                }
                catch (Exception e)
                {
                    Utility.WriteLog("GetMaxJumpValue " + e.Message + e.StackTrace, Utility.LogLevel.Error); 

                    return 0.0f;
                }
            }

            return fltMax;
        }

        public void AddJumpData(JUMPDATA[] lstJumpData)
        {
            lock (m_lock)
            {
                try
                {
                    // Each incoming entry goes either to the end of a list that is still growing
                    // or to the cursor slot of a full one. The cursor advances in both cases, so
                    // it equals Count while the list grows.
                    for (int nPos = 0; nPos < lstJumpData.Length; nPos++)
                    {
                        if (m_lstJumpData.Count >= m_nMaxCount)
                        {
                            // With the cursor at 2000 there is no free slot, so the history is
                            // compacted first. The cursor then becomes 1001 and this entry lands
                            // there.
                            if (m_nProcessPos >= m_nMaxCount)
                            {
                                ReJumpData();
                            }

                            m_lstJumpData[m_nProcessPos] = lstJumpData[nPos];
                        }
                        else
                        {
                            m_lstJumpData.Add(lstJumpData[nPos]);
                        }

                        m_nProcessPos++;
                    }
                }
                catch(Exception e)
                {
                    // An exception stops the loop partway, and the entries of the batch added
                    // before it stay stored.
                    Utility.WriteLog("AddJumpData " + e.Message + e.StackTrace, Utility.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// Halves the history in place. Slot 0 is kept, and each pair (1,2), (3,4) up to
        /// (1997,1998) becomes one entry in slots 1 to 999. The merged entry takes the later
        /// member's position, the larger max and the smaller min.
        /// </summary>
        private void ReJumpData()
        {
            int endPos;
            endPos = (m_nMaxCount-2) / 2;

            float fltMax;
            float fltMin;

            int i;
            JUMPDATA compareData  = new JUMPDATA();
            // Writing slot i+1 while reading 2i+1 and 2i+2 does not overwrite unread data, because
            // i+1 never exceeds 2i+1 and later pairs are read from 2i+3 onward.
            for (i = 0; i < endPos; i++)
            {
                fltMax = m_lstJumpData[2*i+1].fltMax;

                if (fltMax < m_lstJumpData[2 * i + 2].fltMax)
                {
                    fltMax = m_lstJumpData[2 * i + 2].fltMax;
                }

                fltMin = m_lstJumpData[2 * i + 1].fltMin;

                if (fltMin > m_lstJumpData[2 * i + 2].fltMin)
                {
                    fltMin = m_lstJumpData[2 * i + 2].fltMin;
                }

                compareData.fltPos = m_lstJumpData[2 * i + 2].fltPos;
                compareData.fltMax = fltMax;
                compareData.fltMin = fltMin;
                m_lstJumpData[i + 1] = compareData;
            }

            // An odd remainder leaves two unpaired tail entries to carry over. With a capacity of
            // 2000 the even branch runs, so only the final entry is carried over.
            if ((m_nMaxCount-2) % 2 != 0)
            {
                m_lstJumpData[endPos + 1] = m_lstJumpData[m_nMaxCount - 2];
                m_lstJumpData[endPos + 2] = m_lstJumpData[m_nMaxCount - 1];

                m_nProcessPos = endPos + 3;
            }
            else
            {
                // For 2000, slot 1000 takes entry 1999 and the cursor becomes 1001.
                m_lstJumpData[endPos+1] = m_lstJumpData[m_nMaxCount-1];

                m_nProcessPos = endPos + 2;
            }
        }

        /// <summary>
        /// Copies out the entries whose position lies between startTime and endTime inclusive, plus
        /// the one entry just before the first match, and returns how many were copied. It returns
        /// zero and an empty array when nothing matches or an error occurs.
        /// </summary>
        public int GetJumpData(float startTime, float endTime, out JUMPDATA[] lstData)
        {
            bool bFind;

            bFind = false;

            int i, j, nStart, nCount;

            lock (m_lock)
            {
                try
                {
                    if (m_lstJumpData.Count == 0)
                    {
                        lstData = new JUMPDATA[0];
                        return 0;
                    }

                    nStart = 0;
                    nCount = 0;

                    // The scan stops at the first position past endTime, so it relies on positions
                    // ascending.
                    if (m_lstJumpData.Count != m_nMaxCount)
                    {
                        for (i = 0; i < m_lstJumpData.Count; i++)
                        {
                            if (m_lstJumpData[i].fltPos >= startTime)
                            {
                                if (m_lstJumpData[i].fltPos > endTime)
                                {
                                    break;
                                }

                                if (bFind == false)
                                {
                                    bFind = true;
                                    nStart = i;
                                }

                                nCount++;
                            }
                        }
                    }
                    else
                    {
                        // A full list is scanned only up to the cursor, because the slots after it
                        // are stale.
                        for (j = 0; j < m_nProcessPos; j++)
                        {
                            if (m_lstJumpData[j].fltPos >= startTime)
                            {
                                if (m_lstJumpData[j].fltPos > endTime)
                                {
                                    break;
                                }

                                if (bFind == false)
                                {
                                    bFind = true;
                                    nStart = j;
                                }

                                nCount++;
                            }
                        }
                    }

                    if (bFind == false)
                    {
                        lstData = new JUMPDATA[0];
                        return 0; 
                    }

                    // The entry before the first match is included so the range starts at a point
                    // before startTime. For example, with positions 0,1,2,3,4 and a range of 1.5
                    // to 3, indexes 2 and 3 match, and the copy covers indexes 1 to 3.
                    if (nStart > 0)
                    {
                        nStart -= 1;
                        nCount += 1;
                    }

                    // The matches are contiguous, so the result is the run that starts at nStart.
                    lstData = new JUMPDATA[nCount];

                    for (i = 0; i < nCount; i++)
                    {
                        lstData[i] = m_lstJumpData[i + nStart];
                    }


                    return nCount;
                }
                catch (Exception e)
                {
                    Utility.WriteLog("GetJumpData " + e.Message + e.StackTrace, Utility.LogLevel.Error);
                    lstData = new JUMPDATA[0];
                    return 0; 
                }
            }
        }
    }
}
