using System;

namespace Algorithm
{
    /// <summary>
    /// 概率密度计算：把一块数据按 [下限, 上限] 等分为 nBins 个区间计数，
    /// 再给出计数、概率、概率密度、累积概率(及其百分数)
    /// </summary>
    public class ProbabilityDensity
    {
        private int m_nBins = 1;
        private float m_fltUp;
        private float m_fltLow;
        /// <summary>是否以每块数据的最小、最大值作为统计范围</summary>
        private bool m_bAuto;
        private float m_fltMin;
        private float m_fltMax;
        private long[] m_lCounts = new long[1];
        private long m_lTotal;

        /// <summary>
        /// 设置区间数与统计上下限；bAuto 为真时统计范围取每块数据的最小、最大值
        /// </summary>
        public void SetDensityParam(int nBins, float fltUp, float fltLow, bool bAuto)
        {
            m_nBins = Math.Max(1, nBins);
            m_fltUp = fltUp;
            m_fltLow = fltLow;
            m_bAuto = bAuto;
            m_lCounts = new long[m_nBins];
        }

        /// <summary>
        /// 对 data 的前 nCount 个数据计数；超出范围的数据计入两端区间
        /// </summary>
        public void SetProbabilityData(float[] data, int nCount)
        {
            nCount = Math.Min(nCount, data.Length);
            m_fltMin = m_fltLow;
            m_fltMax = m_fltUp;
            if (m_bAuto && nCount > 0)
            {
                m_fltMin = float.MaxValue;
                m_fltMax = float.MinValue;
                for (int i = 0; i < nCount; i++)
                {
                    m_fltMin = Math.Min(m_fltMin, data[i]);
                    m_fltMax = Math.Max(m_fltMax, data[i]);
                }
            }
            Array.Clear(m_lCounts, 0, m_lCounts.Length);
            m_lTotal = nCount;
            double width = GetBinWidth();
            for (int i = 0; i < nCount; i++)
            {
                int index = width > 0 ? (int)Math.Floor((data[i] - m_fltMin) / width) : 0;
                index = Math.Max(0, Math.Min(m_nBins - 1, index));
                m_lCounts[index]++;
            }
        }

        public float GetMin()
        {
            return m_fltMin;
        }

        public float GetMax()
        {
            return m_fltMax;
        }

        private double GetBinWidth()
        {
            return ((double)m_fltMax - m_fltMin) / m_nBins;
        }

        /// <summary>各区间的数据个数</summary>
        public bool GetDensityTotal(float[] fdata)
        {
            return Fill(fdata, i => m_lCounts[i]);
        }

        /// <summary>各区间的概率</summary>
        public bool GetProbabilityStat(float[] fdata)
        {
            return Fill(fdata, i => Probability(i));
        }

        public bool GetProbabilityStatPercent(float[] fdata)
        {
            return Fill(fdata, i => Probability(i) * 100);
        }

        /// <summary>各区间的概率密度(概率除以区间宽度)</summary>
        public bool GetProbalilityConsist(float[] fdata)
        {
            double width = GetBinWidth();
            return Fill(fdata, i => width > 0 ? Probability(i) / width : 0);
        }

        public bool GetProbalilityConsistPercent(float[] fdata)
        {
            double width = GetBinWidth();
            return Fill(fdata, i => width > 0 ? Probability(i) / width * 100 : 0);
        }

        /// <summary>累积概率(到该区间为止)</summary>
        public bool GetCumulateConsist(float[] fdata)
        {
            double sum = 0;
            return Fill(fdata, i => sum += Probability(i));
        }

        public bool GetCumulateConsistPercent(float[] fdata)
        {
            double sum = 0;
            return Fill(fdata, i => (sum += Probability(i)) * 100);
        }

        private double Probability(int i)
        {
            return m_lTotal > 0 ? (double)m_lCounts[i] / m_lTotal : 0;
        }

        private bool Fill(float[] fdata, Func<int, double> value)
        {
            if (fdata == null || fdata.Length < m_nBins)
                return false;
            for (int i = 0; i < m_nBins; i++)
                fdata[i] = (float)value(i);
            return true;
        }
    }
}
