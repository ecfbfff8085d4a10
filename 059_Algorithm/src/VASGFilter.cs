/*
 * Smooths float data in place with Savitzky-Golay coefficients applied over a trailing window of
 * raw inputs. SetSmoothCount obtains the coefficients from native code and clears the window. Cal
 * then overwrites each element in the range with the weighted sum of that sample and the previous
 * m_SmoothCount - 1 inputs. The window lasts across Cal calls until Reset or Dispose, so
 * successive ranges are treated as one stream.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// S-G滤波处理类
    /// </summary>
    class VASGFilter : VABaseFilter
    {
        /// <summary>
        /// 平滑方式
        /// </summary>
        public override int SmoothType
        {
            get
            {
                return SmoothDefine.SGSmooth;
            }
        }
        float[] m_FilterCoief;

        List<float> m_lstBuffer = new List<float>();
        //设置平滑点数
        public override void SetSmoothCount(int smoothCount)
        {
            base.SetSmoothCount(smoothCount);
            float[] filterCoefTemp = new float[30];
            // The native routine writes into a 30-element scratch array and returns its
            // coefficient count; only a positive count replaces m_FilterCoief.
            int realCount = VASmooth.SGfilter(smoothCount, filterCoefTemp);
            if (realCount > 0)
            {
                m_FilterCoief = new float[realCount];
                Array.Copy(filterCoefTemp, 0, m_FilterCoief, 0, realCount);
            }
        }

        //重新设置滤波器
        public override void Reset()
        {
            m_lstBuffer.Clear();
        }

        //计算滤波后的数值
        public override void Cal(float[] inputData, int startIndex, int dataCount)
        {
            // A mismatch between the coefficient count and the window size leaves the data
            // untouched.
            if (m_FilterCoief == null || m_FilterCoief.Length != m_SmoothCount)
            {
                return;
            }
            for (int i = startIndex; i < startIndex + dataCount; i++)
            {
                float fSmooth = Cal(inputData, i);
                inputData[i] = fSmooth;
            }
        }

        private float Cal(float[] inputData, int index)
        {
            float y;
            if (m_lstBuffer.Count == m_SmoothCount)
            {
                m_lstBuffer.RemoveAt(0);
            }
            m_lstBuffer.Add(inputData[index]);

            // Raw values pass through until the window fills; with a window of 5, smoothing starts
            // at the fifth sample of the stream.
            if (m_lstBuffer.Count == m_SmoothCount)
            {
                double dSum = 0;
                for (int i = 0; i < m_SmoothCount; i++)
                {
                    dSum += m_lstBuffer[i] * m_FilterCoief[i];
                }
                y = (float)dSum;
            }
            else
            {
                y = inputData[index];
            }
            return y;
        }

        /// <summary>
        /// 释放
        /// </summary>
         public override void Dispose()
        {
            m_lstBuffer.Clear();
        }
    }
}
