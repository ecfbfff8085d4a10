/*
 * Converts a sampled signal from one rate to another by chaining Resample stages. SetParams must
 * run first: it splits the rate ratio into as many decimate-by-10 stages as fit, plus one final
 * stage for any remainder, or builds a single direct stage when the ratio is under 10. Cal then
 * feeds the input through stage 0 and passes each stage's whole output array to the next.
 * CalCount, Reset and Cal all read the stage array, stage count and reduced rate pair that
 * SetParams stored.
 */
using System;

namespace Algorithm
{
    public class ResampleEx
    {
        /// <summary>
        /// Resampling stages in processing order; set to null after a failed SetParams.
        /// </summary>
        private Resample[] m_pResample;
        /// <summary>
        /// Number of chained stages; 0 marks the single direct stage used when the rate ratio is
        /// below 10.
        /// </summary>
        private int m_ntennum;
        /// <summary>
        /// m_nchazhi and m_nchoudian hold the last stage's output and input rates, each divided by
        /// the value from Resample.GetMaxCommonDivisor.
        /// </summary>
        private int m_nchazhi;
        private int m_nchoudian;
        

        // 清理数据，以备另外一组数据使用
        public void Reset()
        { 
            if (m_pResample != null)
            { 
                if (m_ntennum != 0)
                {
                    for (int i=0; i<m_ntennum; i++)
                    {
                        m_pResample[i].Reset();
                    }
                }
                else
                {
                    // In the direct case the array still holds one stage even though m_ntennum is
                    // 0.
                    m_pResample[0].Reset();
                }
            }
        }

        // 计算重采样后的点数
        public int CalCount(int nCount)
        {
            int count = 0;

            if ((m_nchazhi>0) && (m_nchoudian>0))
            {
                if (nCount > 1024)
                {
                    // Scales the count by m_nchazhi/m_nchoudian, and adding m_nchoudian before
                    // dividing gives the floor plus one. For example, 4800 points with a 5/24
                    // ratio gives (5824*5+24)/24 = 1214.
                    count = ((nCount + 1024) * m_nchazhi + m_nchoudian) / m_nchoudian;
                }
                else
                {
                    // Inputs of at most 1024 points are sized as if 2048 were given.
                    count = (2048 * m_nchazhi + m_nchoudian ) / m_nchoudian;
                }
            }
            else
            { 
                count = 0;
            }

            return count;
        }

        // 取得重采样参数（所有重采样参数只需要初始化一次）
        public bool SetParams(float fSamplefreq, float fResamplefreq, Int64 ntotalnum)
        {
            // Cleared first so that a failed call leaves no stages from earlier settings.
            m_pResample = null;

            // 参数检查
            if ((ntotalnum <= 0) || (fSamplefreq < 0.000001) || (fResamplefreq < 0.000001))
            {
                return false;
            }

            // 先计算内抽率最大可能性（10的次数）
            int nRate = (int)(fSamplefreq / fResamplefreq);
            int nMaxDec = 0;
            int nTempRate = nRate;
            bool bSmaller = true;
            while (bSmaller)
            {
                nTempRate = nTempRate / 10;
                if (nTempRate < 1)
                {
                    bSmaller = false;
                    continue;
                }

                nMaxDec++;
            }

            float fsample;
            float fresample;

            // 抽取率小于10，直接用同一个采样器
            if (0 == nMaxDec)
            {
                m_ntennum = nMaxDec;
                m_pResample = new Resample[1];
                m_pResample[0] = new Resample();

                // 抽取率之间有一个公约数
                int nD = Resample.GetMaxCommonDivisor(fSamplefreq, fResamplefreq);
                m_nchoudian = (int)(fSamplefreq / nD);
                m_nchazhi = (int)(fResamplefreq / nD);

                bool bRet = m_pResample[0].SetParams(fSamplefreq, fResamplefreq, ntotalnum, 1024);
                if (false == bRet)
                {
                    m_pResample = null;
                    return false;
                }

                return true;
            }

            int nMod = nRate % (int)(Math.Pow(10, nMaxDec) + 0.000001);
            int nMul = nRate / (int)(Math.Pow(10, nMaxDec) + 0.000001);
            // True only when nRate is exactly a power of ten, such as 100, so the tenfold stages
            // alone reach the target rate.
            bool bExact = (nMod == 0) && (nMul == 1);

            // 抽取率正好为10的整数次方时，不需要最后一级
            if (bExact)
            {
                m_ntennum = nMaxDec;
            }
            else
            {
                m_ntennum = nMaxDec + 1;
            }

            m_pResample = new Resample[m_ntennum];
            fsample = fSamplefreq;
            fresample = fSamplefreq / 10.0f;
            Int64 ntempnum = ntotalnum;
            bool bStep = true;

            // 每一级按10倍抽取
            for (int p = 0; p < nMaxDec; p++)
            {
                // Stage p receives about ntotalnum/10^p points, because each earlier stage kept
                // one point in ten.
                ntempnum = ntotalnum / (Int64)(Math.Pow(10, p) + 0.000001);
                m_pResample[p] = new Resample();
                bStep = m_pResample[p].SetParams(fsample, fresample, ntempnum, 1024);
                if (false == bStep)
                {
                    m_pResample = null;
                    m_ntennum = 0;
                    return false;
                }

                // Each stage's output rate becomes the next stage's input rate.
                fsample = fresample;
                fresample = fsample / 10.0f;
            }

            // 计算最大公共约数
            int nD1 = Resample.GetMaxCommonDivisor(fsample * 10.0f, fresample * 10.0f);
            m_nchoudian = (int)(fsample * 10.0f / nD1);
            m_nchazhi = (int)(fresample * 10.0f / nD1);

            if (bExact)
            {
                return true;
            }

            // 最后一项进行数据采样
            m_pResample[nMaxDec] = new Resample();
            ntempnum = ntotalnum / (Int64)(Math.Pow(10, nMaxDec) + 0.000001);

            bool bFinal;
            bFinal = m_pResample[nMaxDec].SetParams(fsample, fResamplefreq, ntempnum, 1024);

            int nTemp = Resample.GetMaxCommonDivisor(fsample, fResamplefreq);
            m_nchoudian = (int)(fsample / nTemp);
            m_nchazhi = (int)(fResamplefreq / nTemp);

            if (false == bFinal)
            {
                m_pResample = null;
                m_ntennum = 0;
            }

            return bFinal;
        }

        // 执行重采样
        public double[] Cal(double[] pdata, int nDataCount, int nOffset)
        {
            double[] pRet = null;

            if (pdata != null)
            { 
                // One stage covers both the direct case and a single exact tenfold step.
                if ((0 == m_ntennum) || (1 == m_ntennum))
                {
                    pRet = m_pResample[0].Cal(pdata, nDataCount, nOffset);
                    return pRet;
                }
                else
                { 
                    // 多次逐步采样
                    double[][] pdatatemp = new double[m_ntennum][];

                    //  第一次
                    pdatatemp[0] = m_pResample[0].Cal(pdata, nDataCount, nOffset);
                    if (pdatatemp[0] == null)
                    {
                        return null;
                    }

                    int p = 1;
                    // Middle stages start at offset 0 on the previous stage's full output; the
                    // last stage runs after the loop.
                    while(p < m_ntennum-1)
                    {
                        pdatatemp[p] = m_pResample[p].Cal(pdatatemp[p-1], pdatatemp[p-1].Length, 0);
                        if (pdatatemp[p] == null)
                        {
                            return null;
                        }
                        p++;
                    }

                    
                    pRet = m_pResample[m_ntennum-1].Cal(pdatatemp[m_ntennum-2], pdatatemp[m_ntennum-2].Length, 0);
                }
            }
            

            return pRet;
        }
    } 
}
