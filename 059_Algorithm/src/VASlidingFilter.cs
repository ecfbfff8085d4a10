/*
 * Smooths float data in place with a centred window, which the native Slidingfilter routine
 * reduces to one value. SetSmoothCount splits the window into m_BeforeCount earlier and
 * m_AfterCount later samples; for 5 this is 2 and 2, and for 4 it is 1 and 2. The earlier part
 * comes from m_lstBuffer, which holds already smoothed outputs and lasts across Cal calls until
 * Reset or Dispose. The current and later samples are read raw from the array.
 */
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 滑动滤波处理类
    /// </summary>
    class VASlidingFilter : VABaseFilter
    {
        /// <summary>
        /// 平滑方式
        /// </summary>
        public override int SmoothType
        {
            get
            {
                return SmoothDefine.AveSmooth;
            }
        }

        int m_BeforeCount = 0;
        int m_AfterCount = 0;

        List<float> m_lstBuffer = new List<float>();
        float[] m_Data;

        //设置平滑点数
        public override void SetSmoothCount(int smoothCount)
        {
            base.SetSmoothCount(smoothCount);
            this.m_BeforeCount = (smoothCount - 1) / 2;
            this.m_AfterCount = smoothCount - 1 - (smoothCount - 1) / 2;
            this.m_Data = new float[smoothCount];
        }

        //重新设置滤波器
        public override void Reset()
        {
            m_lstBuffer.Clear();
        }

        //计算滤波后的数值
        public override void Cal(float[] inputData, int startIndex, int dataCount)
        {
            for (int i = startIndex; i < startIndex + dataCount; i++)
            {
                float fSmooth = Cal(inputData, i);
                inputData[i] = fSmooth;
            }
        }

        /// <summary>
        /// 获取某索引位置上的滤波值
        /// </summary>
        /// <param name="inputData">待滤数据</param>
        /// <param name="index">待滤索引</param>
        /// <returns>滤波值</returns>
        private float Cal(float[] inputData, int index)
        {
            float y = inputData[index];
            // Until m_BeforeCount outputs are buffered, the sample passes through raw; after that
            // the buffer keeps this size, dropping its oldest entry as each new output is added.
            if (m_lstBuffer.Count == m_BeforeCount)
            {
                for (int i = 0; i < m_lstBuffer.Count; i++)
                {
                    m_Data[i] = m_lstBuffer[i];
                }

                // The look-ahead checks the whole array length rather than the range end, so it
                // may read past dataCount; near the array's end the value passes through raw. With
                // 5 points at index 10, m_Data holds outputs 8 and 9, then inputs 10, 11 and 12.
                if (index + m_AfterCount < inputData.Length)
                {
                    for (int i = 0, j = m_BeforeCount; j < m_SmoothCount; i++, j++)
                    {
                        m_Data[j] = inputData[index + i];
                    }

                    VASmooth.Slidingfilter(m_SmoothCount, m_Data, ref y);
                }

                if (m_lstBuffer.Count > 0)
                    m_lstBuffer.RemoveAt(0);
            }
            if (m_BeforeCount > 0)
                m_lstBuffer.Add(y);

            return y;
        }

        //释放
        public override void Dispose()
        {
            m_lstBuffer.Clear();
        }
    }
}
