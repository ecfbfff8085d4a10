/*
 * Keeps a bounded rolling buffer of acquired samples, plus the latest single real-time sample.
 * AddData appends samples and, once m_MaxDataCount is reached, drops the oldest one and advances
 * m_StartIndex, so positions stay absolute across evictions. A reader calls GetBufferInfo for the
 * absolute range, then GetData with an absolute index, and each GetData returns the index to pass
 * next time. Every public method takes m_lock, so the writing and reading threads never touch the
 * list at the same time.
 */
using System;
using System.Collections.Generic;

using ObdeVio;

namespace Algorithm
{
    public class OnlineDataManage
    {
        /// <summary>
        /// Buffer capacity: with 250 stored, each further sample evicts the oldest one.
        /// </summary>
        protected int m_MaxDataCount = 250;
        protected List<OneSampleData> m_lstSampleData = new List<OneSampleData>();
        /// <summary>
        /// Absolute position of m_lstSampleData[0]; it rises by one per eviction and returns to
        /// zero only in Reset.
        /// </summary>
        protected long m_StartIndex = 0;
        protected object m_lock = new object();
        protected OneSampleData m_DHData = null;
        public void Reset()
        {
            lock (m_lock)
            {
                m_DHData = null;
                m_StartIndex = 0;
                m_lstSampleData.Clear();
            }
        }

        public bool GetRealTimeData(out OneSampleData data)
        {
            lock(m_lock)
            {
                data = null;
                if (m_DHData == null)
                    return false;
                // Returns a clone so the caller gets its own arrays rather than the stored ones.
                data = m_DHData.Clone();
                return true;
            }
        }

        public void UpdateRealTimeData(OneSampleData data)
        {
            lock(m_lock)
            {
                // The reference is stored as it is, without cloning, so later changes the caller
                // makes to that object show up here.
                m_DHData = data;
            }
        }
        public void AddData(List<OneSampleData> lstData)
        {
            lock (m_lock)
            {
                for (int i = 0; i < lstData.Count; ++i)
                {
                    // Eviction happens once per added sample: with 250 stored and 3 added, the 3
                    // oldest go and m_StartIndex rises by 3.
                    if (m_lstSampleData.Count >= m_MaxDataCount)
                    {
                        m_lstSampleData.RemoveAt(0);
                        ++m_StartIndex;
                    }
                    m_lstSampleData.Add(lstData[i]);
                }
            }
        }

        public void GetBufferInfo(out long pos, out int count)
        {
            lock (m_lock)
            {
                pos = m_StartIndex;
                count = m_lstSampleData.Count;
            }
        }

        public long GetData(long index, int count, out List<OneSampleData> lstdata)
        {
            lock (m_lock)
            {
                // A requested index that was already evicted is moved up to the oldest sample
                // still kept.
                if (index < m_StartIndex)
                    index = m_StartIndex;
                int startPos = (int)(index - m_StartIndex);
                // With m_StartIndex 100, 50 stored, index 140 and count 20, startPos is 40, count
                // is cut to 10 and 150 is returned.
                if (count + startPos > m_lstSampleData.Count)
                    count = m_lstSampleData.Count - startPos;
                lstdata = new List<OneSampleData>();
                for (int i = startPos; i < startPos + count; ++i)
                {
                    lstdata.Add(m_lstSampleData[i].Clone());
                }
                return index + count;
            }
        }

        /// <summary>
        /// Copies the single channel at dataIndex from each requested sample into a flat array,
        /// with the samples' status records alongside. When bCalStrainStress is set, the array is
        /// twice as long and only the even slots are filled, so the odd slots stay zero.
        /// </summary>
        public long GetData(bool bCalStrainStress, int dataIndex, long index, int count, out CMTSSampleStatus[] lstsamplestatus, out float[] sourcedata)
        {
            lock (m_lock)
            {
                if (index < m_StartIndex)
                    index = m_StartIndex;
                int startPos = (int)(index - m_StartIndex);
                // Math.Max keeps count at zero when the index lies past the end of the buffer, so
                // the arrays are empty rather than of negative size.
                if (count + startPos > m_lstSampleData.Count)
                    count = Math.Max(0, m_lstSampleData.Count - startPos);
                lstsamplestatus = new CMTSSampleStatus[count];
                if (bCalStrainStress)
                    sourcedata = new float[count * 2];
                else
                    sourcedata = new float[count];
                for (int i = 0; i < count; ++i)
                {
                    OneSampleData data = m_lstSampleData[i + startPos];
                    lstsamplestatus[i] = data.m_SampleStatus;
                    if (bCalStrainStress)
                        sourcedata[i * 2] = data.m_DHData[dataIndex];
                    else
                        sourcedata[i] = data.m_DHData[dataIndex];
                }
                return index + count;
            }
        }

        public DateTime GetCurrentTime(long pos)
        {
            lock (m_lock)
            {
                // Nothing has ever been stored or evicted, so the current clock time is returned
                // instead.
                if (m_StartIndex + m_lstSampleData.Count == 0)
                    return DateTime.Now;
                // The sample read is the one just before pos: with m_StartIndex 100, pos 105 reads
                // list item 4, which is absolute sample 104.
                pos = pos - m_StartIndex - 1;
                if (pos < 0)
                {
                    pos = 0;
                }
                if (pos >= m_lstSampleData.Count)
                    return DateTime.Now;
                OneSampleData data = m_lstSampleData[(int)pos];
                long time = data.m_SampleStatus.m_Time;
                // m_Time is decoded as a DateTime binary value.
                return DateTime.FromBinary(time);
            }
        }
    }
}
