/*
 * Holds the per-block rain-flow buffers: strain range and mean arrays sized to the analysis block,
 * plus a buffer of samples left over from the previous block. PrePareAlg must run first because it
 * allocates the arrays; ClearZero would throw on null arrays. GetSourceData then puts the
 * m_LeftDataCount leftover samples in front of each new block.
 */
using System;

// AnalysisRainFlow (023) carries this leftover-sample buffer between blocks.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AnalysisRainFlow")]

namespace Algorithm
{
    class RainFlowResult
    {
        public float[] m_fltStrainRange; //分别表示存储应变幅值，平均值的数组数据
        public float[] m_fltStrainAve;
        /// <summary>
        /// After PrePareAlg its length equals the block size, but GetSourceData reads only the
        /// first m_LeftDataCount entries.
        /// </summary>
        public float[] m_LeftData;
         
        public int m_LeftDataCount;//上一窗口数据分析后剩余的数据，m_LeftDataCount用于记录剩余数据个数

        public RainFlowResult()
        {
            this.m_fltStrainRange = null;
            this.m_fltStrainAve = null;
            
            this.m_LeftData = null;
            this.m_LeftDataCount = 0;
        }

        /// <summary>
        /// 初始化数据缓存
        /// </summary>
        /// <param name="analysisBlockSize"></param>
        public void PrePareAlg(int analysisBlockSize)
        {
            // Each array is reallocated only when it is missing or the block size has changed, so
            // repeated calls with the same size reuse the same buffers.
            if (m_fltStrainRange == null || m_fltStrainRange.Length != analysisBlockSize)
            {
                m_fltStrainRange = new float[analysisBlockSize];
            }
            if (m_fltStrainAve == null || m_fltStrainAve.Length != analysisBlockSize)
            {
                m_fltStrainAve = new float[analysisBlockSize];
            }
            if (m_LeftData == null || m_LeftData.Length != analysisBlockSize)
            {
                m_LeftData = new float[analysisBlockSize];
            }
            // Reused buffers still hold the previous run's values, so they are zeroed and the
            // leftover count is reset.
            ClearZero();
        }

        /// <summary>
        /// 清零
        /// </summary>
        public void ClearZero()
        {
            Array.Clear(m_fltStrainRange, 0, m_fltStrainRange.Length);
            Array.Clear(m_fltStrainAve, 0, m_fltStrainAve.Length);

            Array.Clear(m_LeftData, 0, m_LeftData.Length);
            this.m_LeftDataCount = 0;
        }


        /// <summary>
        /// 将上一次剩余的数据与当前数据合并
        /// </summary>
        /// <param name="sourceData">原始数据</param>
        /// <returns></returns>
        public float[] GetSourceData(float[] sourceData)
        {
            // With no leftover samples the caller's own array is returned rather than a copy, so
            // writes to the result also change sourceData.
            if (m_LeftDataCount == 0)
            {
                return sourceData;
            }
            // For example, 3 leftover samples and a 100-sample block give a 103-element array with
            // the leftovers first, which keeps the samples in time order.
            float[] finalData = new float[m_LeftDataCount + sourceData.Length];
            Array.Copy(m_LeftData, 0, finalData, 0, m_LeftDataCount);

            Array.Copy(sourceData, 0, finalData, m_LeftDataCount, sourceData.Length);
            return finalData;
        }
    }
}
