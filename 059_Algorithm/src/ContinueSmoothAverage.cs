/*
 * Smooths a stream of float samples with a moving average whose window persists across calls.
 * SetParam sizes the window. FilterData first fills the window with incoming samples, leaving them
 * unchanged, and then replaces each later sample with the mean of the last averageCount samples,
 * itself included. Reset empties the window, so the warm-up happens again.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class ContinueSmoothAverage
    {
        /// <summary>
        /// Must run before any filtering, since the window array is only allocated here and in
        /// Reset.
        /// </summary>
        public void SetParam(int averageCount)
        {
            m_AverageCount = averageCount;
            m_BufferSize = 0;
            m_pBufferData = new float[m_AverageCount];
        }

        public void Reset()
        {
            m_BufferSize = 0;
            m_pBufferData = new float[m_AverageCount];
        }

        public void FilterData(float[] data)
        {
            int tempRemainCount = SaveToBuffer(data);
            // Samples consumed by warm-up keep their values. With averageCount 3 and input
            // [1,2,3,4,5], the first three fill the window, then 4 becomes mean(2,3,4)=3 and 5
            // becomes mean(3,4,5)=4, giving [1,2,3,3,4].
            for (int i = tempRemainCount; i < data.Length; i++)
            {
                data[i] = FilterData(data[i]);
            }
        }

        public List<float> FilterData(List<float> data)
        {
            if (data == null || data.Count == 0)
            {
                return data;
            }

            List<float> lstRetData = new List<float>();

            // ToArray copies, so the caller's list is left as it was and a new list is returned;
            // null or empty input comes back as the same instance.
            var filterData = data.ToArray();

            FilterData(filterData);

            lstRetData.AddRange(filterData);

            return lstRetData;
        }

        private int SaveToBuffer(float[] data)
        {
            int tempRemainCount = 0;

            // Returns 0 once the window is full, so later calls filter every sample; a block that
            // exactly fills the remaining room is all stored and none of it is filtered.
            if (m_BufferSize < m_AverageCount)
            {
                int needCount = m_AverageCount - m_BufferSize;
                if (needCount < data.Length)
                {
                    for (int i = 0; i < needCount; ++i)
                    {
                        m_pBufferData[i + m_BufferSize] = data[i];
                    }

                    m_BufferSize = m_AverageCount;
                    tempRemainCount = needCount;
                }
                else
                {
                    for (int i = 0; i < data.Length; ++i)
                    {
                        m_pBufferData[i + m_BufferSize] = data[i];
                    }

                    m_BufferSize += data.Length;
                    tempRemainCount = data.Length;
                }
            }

            return tempRemainCount;
        }

        private float FilterData(float data)
        {
            SwapData(data);

            return CalcType2();
        }

        private void SwapData(float findata)
        {
            for (int i = 0; i < m_AverageCount - 1; ++i)
            {
                m_pBufferData[i] = m_pBufferData[i + 1];
            }

            m_pBufferData[m_AverageCount - 1] = findata;
        }

        private float CalcType2()
        {
            double dSum = 0;
            for (int i = 0; i < m_AverageCount; ++i)
            {
                dSum += m_pBufferData[i];
            }
            dSum /= m_AverageCount;

            return (float)dSum;
        }

        private int m_AverageCount;
        private int m_BufferSize;
        private float[] m_pBufferData;
    }
}
