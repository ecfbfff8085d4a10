/*
 * Smooths a float array in place with a moving average over the last m_SmoothCount samples,
 * optionally dropping the window's largest and/or smallest value before averaging. The public Cal
 * walks the requested range and writes each filtered value back. The private Cal keeps the window
 * of raw samples in m_lstBuffer, which persists across calls until Reset or SetParam clears it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    /// <summary>
    /// 滑动平均滤波器
    /// </summary>
    class SlidingFilter : BaseFilter
    {
        List<float> m_lstBuffer = new List<float>();
        float[] m_Data;

        public override void SetParam(int smoothCount, bool delmaxmin, bool delmax, bool delmin)
        {
            base.SetParam(smoothCount, delmaxmin, delmax, delmin);
            m_Data = new float[smoothCount];
        }

        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            m_lstBuffer.Clear();
        }

        /// <summary>
        /// 滑动滤波计算
        /// </summary>
        /// <param name="inputData">输入数据</param>
        /// <param name="startIndex">开始索引</param>
        /// <param name="dataCount">数据长度</param>
        public override void Cal(float[] inputData, int startIndex, int dataCount)
        {
            for (int i = startIndex; i < startIndex + dataCount; i++)
            {
                float value = Cal(inputData, i);
                inputData[i] = value;
            }
        }

        private float Cal(float[] inputData, int index)
        {
            float result = 0;
            float sum;
            int smothCount;
            result = inputData[index];

            //计算当前缓存值
            m_lstBuffer.Add(result);
            // Until the window is full, the raw sample is returned unchanged.
            if (m_lstBuffer.Count != m_SmoothCount)
            {
                return result;
            }

            sum = m_lstBuffer.Sum();

            smothCount = m_lstBuffer.Count;

            // Rejection needs m_bDelMaxMin plus the individual flag; e.g. window {1,5,3} with both
            // removed gives (9-5-1)/1 = 3.
            if (m_bDelMaxMin)
            {
                if (m_bDelMax)
                {
                    sum -= m_lstBuffer.Max();
                    smothCount--;
                }
                if (m_bDelMin)
                {
                    sum -= m_lstBuffer.Min();
                    smothCount--;
                }
            }

            // Guards against dividing by zero when rejection removes every sample, e.g. a window
            // of 2 with both removed; the raw sample is kept then.
            if (smothCount > 0)
            {
                result = sum / smothCount;
            }
            // Dropping the oldest sample slides the window by one, so the next call again fills it
            // to m_SmoothCount.
            m_lstBuffer.RemoveAt(0);

            return result;
        }



        public override void Dispose()
        {
            m_lstBuffer.Clear();
        }
    }
}
