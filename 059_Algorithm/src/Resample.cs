/*
 * Converts a sample stream from one rate to another by rational resampling. Both rates are reduced
 * by their greatest common divisor to an up factor and a down step. Each full block is
 * zero-stuffed by the up factor and run through a windowed-sinc low-pass FIR whose delay line
 * persists between blocks, and then one sample in every down step is kept. SetParams must run
 * before Cal: it builds the filter and buffers and records how many samples to expect. Cal takes
 * chunks of any size, holds partial blocks until they fill, and flushes the tail once the expected
 * total has arrived.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class Resample
    {
        /// <summary>
        /// Taps per factor: the filter length is this times the up factor, or times the down step
        /// when the up factor is 1.
        /// </summary>
        public const int m_K = 20;

        /// <summary>
        /// m_nchoudian is source rate divided by the GCD and acts as the keep-one-in-N step;
        /// m_nchazhi is target rate divided by the GCD and is the number of slots each input sample
        /// is spread over; m_nremain counts filtered samples carried into the next block because
        /// they did not fill a whole step.
        /// </summary>
        private int m_nchoudian,m_nchazhi,m_nfilterlen,m_nInsertsize,m_nremain,m_nblocksize;
        private long m_ntotalnum;
        double[] m_pfiltercoef;
        double[] m_pfiltertemp,m_pdatatemp,m_pinsertdata,m_pdatabuffer;

        /// <summary>
        /// m_ncum counts samples received so far and is compared with m_ntotalnum to detect the
        /// last chunk; m_nBufferNum counts samples waiting for a full block; while m_nBOOLOneBlock
        /// is true those waiting samples sit in m_pTimeBuffer rather than already at the front of
        /// m_pTimeDataAnalyse.
        /// </summary>
        private long m_ncum = 0;
        private int m_nBufferNum = 0;
        private bool m_nBOOLOneBlock = true;
        private double[] m_pTimeDataAnalyse,m_pTimeBuffer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Resample()
        {
            // Leaves counters at zero and every array null, so Cal cannot run until SetParams
            // allocates.
            Reset();
            Release();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Clears stream position and the carried decimation phase; the filter delay line and
            // m_pdatabuffer contents are left as they are.
            m_ncum = 0;
            m_nBufferNum = 0;
            m_nBOOLOneBlock = true;
            m_nremain = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Release()
        {
            m_pfiltercoef = null;
            m_pfiltertemp = null;
            m_pdatatemp = null;
            m_pinsertdata = null;
            m_pdatabuffer = null;

            m_pTimeDataAnalyse = null;
            m_pTimeBuffer = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckFreq(float resampleFreq, float sourceFreq, int dataCount)
        {
            // Applies the same reduction and limits as SetParams without allocating. For example,
            // 48000 to 44100 gives a GCD of 300, a down step of 160 and an up factor of 147, which
            // passes when dataCount is at least 160.
            int m_nTotalSumple = GetMaxCommonDivisor(sourceFreq, resampleFreq);

            int m_nChouDian = (int)(sourceFreq / m_nTotalSumple);
            int m_nChaZhi = (int)(resampleFreq / m_nTotalSumple);

            if (m_nChouDian > dataCount)
            {
                return false;
            }

            if (m_nChaZhi > 1000)
            {
                return false;
            }

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetParams(float fSamplefreq, float fResamplefreq, long ntotalnum, int nblocksize = 1024)
        {
            if (ntotalnum <= 0)
            {
                return false;
            }

            if (fResamplefreq < 0.000001 || fSamplefreq < 0.000001)
            {
                return false;
            }

            Reset();

            Release();

            int nCumbo = GetMaxCommonDivisor(fSamplefreq, fResamplefreq);

            m_nchoudian = (int)(fSamplefreq / nCumbo);
            m_nchazhi = (int)(fResamplefreq / nCumbo);

            // For 160/147 the length is 20 × 147 = 2940; the 10000 cap below bounds memory and
            // per-sample cost.
            if (m_nchazhi == 1)
            {
                m_nfilterlen = m_K * m_nchoudian;
            }
            else
            {
                m_nfilterlen = m_K * m_nchazhi;
            }

            if (m_nchoudian > nblocksize)
            {
                return false;
            }
            if (m_nchazhi > 1000)
            {
                return false;
            }

            if (m_nfilterlen > 10000)
            {
                m_nfilterlen = 10000;
            }
            m_pfiltertemp = new double[m_nfilterlen];
            m_pfiltercoef = new double[m_nfilterlen];

            for (int i = 0; i < m_nfilterlen; i++)
            {
                m_pfiltercoef[i] = 0;
                m_pfiltertemp[i] = 0;
            }
            // The cutoff is the tighter of the two anti-alias limits, as a fraction of Nyquist;
            // for 160/147 it is 1/160. The up factor is passed as gain to restore the amplitude
            // lost by zero-stuffing.
            double freq0 = 1.0 / m_nchoudian;
            double freq1 = 1.0 / m_nchazhi;
            double freq = freq0 > freq1 ? freq1 : freq0;

            desFIR(m_pfiltercoef, freq, m_nfilterlen, m_nchazhi);

            m_nInsertsize = nblocksize * m_nchazhi;
            m_nblocksize = nblocksize;

            // Holds one stuffed block plus up to one down step of carried samples, since m_nremain
            // is always below m_nchoudian.
            m_pdatatemp = new double[nblocksize * m_nchazhi + m_nchoudian];
            m_pinsertdata = new double[m_nInsertsize];
            m_pdatabuffer = new double[m_nchoudian];

            m_pTimeDataAnalyse = new double[m_nblocksize];
            m_pTimeBuffer = new double[m_nblocksize];
            m_ntotalnum = ntotalnum;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetBlockSize()
        {
            return m_nblocksize;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetChouDian()
        {
            return m_nchoudian;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetChaZhi()
        {
            return m_nchazhi;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CalCount(int nCount)
        {
            int nFinalCount = 0;
            if (nCount <= m_nblocksize)
            {
                // Output length estimate (n × up + down) / down, with n no smaller than one block.
                // For block 1024 and 147/160: (150528 + 160) / 160 = 941.
                nFinalCount = (m_nblocksize * m_nchazhi + m_nchoudian) / m_nchoudian;
            }
            else
            {
                nFinalCount = (nCount * m_nchazhi + m_nchoudian) / m_nchoudian;
            }

            return nFinalCount;
        }
        /// <summary>
        /// 重采样
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double[] Cal(double[] pdata, int nDataCount, int nOffset)
        {
            if (pdata == null)
            {
                return null;
            }

            // When the whole stream is shorter than one block, samples are only accumulated, and
            // CalcRemainData processes them all once the count reaches the total; earlier calls
            // return null.
            if (m_ntotalnum < m_nblocksize)
            {
                for (int i = 0; i < nDataCount; i++)
                {
                    m_pTimeDataAnalyse[i + m_ncum] = pdata[i + nOffset];
                }
                m_ncum += nDataCount;

                if (m_ncum != m_ntotalnum)
                {
                    return null;
                }
                return CalcRemainData(m_pTimeDataAnalyse, (int)m_ntotalnum);
            }

            // A chunk that overshoots the declared total has its excess trailing samples dropped.
            m_ncum += nDataCount;
            if (m_ncum > m_ntotalnum)
            {
                nDataCount -= (int)(m_ncum - m_ntotalnum);
                m_ncum = m_ntotalnum;
            }

            // A partial block saved by the previous call is moved to the front; after a short
            // chunk the flag is false because the samples were appended in place.
            if (m_nBufferNum > 0 && m_nBOOLOneBlock)
            {
                for (int i = 0; i < m_nBufferNum; i++)
                {
                    m_pTimeDataAnalyse[i] = m_pTimeBuffer[i];
                }
            }

            int finalCount = nDataCount + m_nBufferNum;
            int nremainStart = 0;

            // Too few samples for a block: append them, and flush now only if this was the last
            // chunk.
            if (finalCount < m_nblocksize)
            {
                for (int i = 0; i < nDataCount; i++)
                {
                    m_pTimeDataAnalyse[i + m_nBufferNum] = pdata[i + nOffset];
                }
                m_nBufferNum += nDataCount;

                if (m_ncum == m_ntotalnum)
                {
                    return CalcRemainData(m_pTimeDataAnalyse, finalCount);
                }
                m_nBOOLOneBlock = false;

                return null;
            }

            int nCal = finalCount / m_nblocksize;
            // Room for every full-block output plus one block of slack for rounding and the tail.
            double[] finalData = new double[finalCount * m_nchazhi / m_nchoudian + m_nblocksize];

            for (int j = m_nBufferNum; j < m_nblocksize; j++)
            {
                m_pTimeDataAnalyse[j] = pdata[j - m_nBufferNum + nOffset];
            }
            double[] resampleData2 = CalcResample(m_pTimeDataAnalyse);

            if (resampleData2 != null)
            {
                for (int i = 0; i < resampleData2.Length; i++)
                {
                    finalData[i + nremainStart] = resampleData2[i];
                }
                nremainStart += resampleData2.Length;
            }

            // Later blocks start at (j+1)·block − buffered. With block 1024, 300 buffered and a
            // 2000-sample chunk, the blocks take pdata[0..723] and pdata[724..1747], and 252
            // samples remain.
            for (int j = 0; j < nCal - 1; j++)
            {
                for (int i = 0; i < m_nblocksize; i++)
                {
                    m_pTimeDataAnalyse[i] = pdata[i + (j + 1) * m_nblocksize - m_nBufferNum + nOffset];
                }

                double[] resampleData1 = CalcResample(m_pTimeDataAnalyse);

                if (resampleData1 != null)
                {
                    for (int i = 0; i < resampleData1.Length; i++)
                    {
                        finalData[i + nremainStart] = resampleData1[i];
                    }
                    nremainStart += resampleData1.Length;
                }
            }

            // The unconsumed end of the chunk is kept for the next call, or flushed immediately if
            // the stream is complete.
            int ncumbuffer = finalCount % m_nblocksize;

            if (ncumbuffer > 0)
            {
                for (int i = 0; i < ncumbuffer; i++)
                {
                    m_pTimeBuffer[i] = pdata[nDataCount - ncumbuffer + i + nOffset];
                }

                if (m_ncum == m_ntotalnum)
                {
                    double[] endData = CalcRemainData(m_pTimeBuffer, ncumbuffer);
                    if (endData != null)
                    {
                        for (int i = 0; i < endData.Length; i++)
                        {
                            finalData[i + nremainStart] = endData[i];
                        }
                        nremainStart += endData.Length;
                    }
                }
            }
            m_nBufferNum = ncumbuffer;
            m_nBOOLOneBlock = true;

            // Trims to the samples actually produced; null when nothing was produced.
            if (nremainStart != 0)
            {
                double[] finalData1 = new double[nremainStart];
                for (int i = 0; i < nremainStart; i++)
                {
                    finalData1[i] = finalData[i];
                }
                return finalData1;
            }

            return null;
        }
        /// <summary>
        /// resample
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double[] CalcResample(double[] pdata)
        {
            if (pdata == null)
            {
                return null;
            }

            double[] resultdata = null;

            // Decimation runs across block borders. Carried samples precede the new block, the
            // total is divided into down-length groups, and the leftover is saved. For 1024 × 147
            // = 150528 and down 160: 940 outputs and 128 carried; the next block has 150656,
            // giving 941 outputs and 96 carried.
            int nremainStart = (m_nInsertsize + m_nremain) % m_nchoudian;
            int nLenbuffer = m_nInsertsize + m_nremain - nremainStart;

            for (int i = 0; i < m_nblocksize; i++)
            {
                // Each input sample is followed by up − 1 zeros.
                m_pinsertdata[i * m_nchazhi] = pdata[i];
                for (int j = 1; j < m_nchazhi; j++)
                {
                    m_pinsertdata[i * m_nchazhi + j] = 0;
                }
            }
            // Filters the stuffed block in place; the delay line in m_pfiltertemp continues from
            // the previous block, so there is no seam.
            filter(m_pfiltercoef, m_pfiltertemp, m_pinsertdata, m_nInsertsize, m_nfilterlen - 1);

            if (m_nremain > 0)
            {
                for (int i = 0; i < m_nremain; i++)
                {
                    m_pdatatemp[i] = m_pdatabuffer[i];
                }
                for (int i = 0; i < m_nInsertsize; i++)
                {
                    m_pdatatemp[i + m_nremain] = m_pinsertdata[i];
                }
            }
            else
            {
                for (int i = 0; i < m_nInsertsize; i++)
                {
                    m_pdatatemp[i] = m_pinsertdata[i];
                }
            }

            for (int i = 0; i < nremainStart; i++)
            {
                m_pdatabuffer[i] = m_pdatatemp[i + nLenbuffer];
            }

            int nlen = (m_nInsertsize + m_nremain) / m_nchoudian;
            if (nlen > 0)
            {
                resultdata = new double[nlen];

                for (int i = 0; i < nlen; i++)
                {
                    // Keeps the last sample of each down-length group.
                    resultdata[i] = m_pdatatemp[(i + 1) * m_nchoudian - 1];
                }
            }

            m_nremain = nremainStart;

            return resultdata;
        }
        /// <summary>
        /// CalcRemainData
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double[] CalcRemainData(double[] pdata,int nlen)
        {
            if (pdata == null)
            {
                return null;
            }
            double[] resultdata = null;
            int nlencal = nlen;
            int ninsertlen = nlencal * m_nchazhi;
            if (nlencal <= 0)
            {
                return null;
            }

            for (int i = 0; i < nlencal; i++)
            {
                m_pinsertdata[i * m_nchazhi] = pdata[i];
                for (int j = 1; j < m_nchazhi; j++)
                {
                    m_pinsertdata[i * m_nchazhi + j] = 0;
                }
            }
            filter(m_pfiltercoef, m_pfiltertemp, m_pinsertdata, ninsertlen, m_nfilterlen - 1);

            if (m_nremain > 0)
            {
                for (int i = 0; i < m_nremain; i++)
                {
                    m_pdatatemp[i] = m_pdatabuffer[i];
                }
                for (int i = 0; i < ninsertlen; i++)
                {
                    m_pdatatemp[i + m_nremain] = m_pinsertdata[i];
                }
            }
            else
            {
                for (int i = 0; i < ninsertlen; i++)
                {
                    m_pdatatemp[i] = m_pinsertdata[i];
                }
            }
            int nlen2 = (ninsertlen + m_nremain) / m_nchoudian;

            if (nlen2 > 0)
            {
                resultdata = new double[nlen2];

                for (int i = 0; i < nlen2; i++)
                {
                    resultdata[i] = m_pdatatemp[(i + 1) * m_nchoudian - 1];
                }
            }

            return resultdata;
        }
        /// <summary>
        /// get max Common Divisor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetMaxCommonDivisor(float flt1, float flt2)
        {
            int maxdivisor = 1;
            // Both values are truncated to int before Euclid's algorithm, so fractional parts of
            // the rates are ignored.
            int highA =(int)flt1;
            int lowB = (int)flt2;

            if (flt1 < flt2)
            {
                highA = (int)flt2;
                lowB = (int)flt1;
            }
            int tempMod = 1;
            while (true)
            {
                if ((tempMod = highA % lowB) == 0)
                {
                    maxdivisor = lowB;
                    break;
                }

                highA = lowB;
                lowB = tempMod;
            }

            return maxdivisor;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void desFIR(double[] h, double Wc, int N,int l)
        {
            double wa;
            double[] Hd, temphn;

            // Hann window 0.5 − 0.5·cos(2πi/N), multiplied by an ideal low-pass sinc centred on
            // (N−1)/2 using integer division.
            wa = 2.0 * Math.PI / N;

            temphn = new double[N];
            Hd = new double[N];

            for (int i = 0; i < N; i++)
            {
                temphn[i] = 0.5 - 0.5 * Math.Cos(wa * i);
            }
            for (int i = 0; i < N; i++)
            {
                if (i == (N - 1) / 2)
                {
                    Hd[i] = Wc;
                }
                else
                {
                    // sin(n·Wc·π)/(π·n) with its n = 0 limit Wc set separately above, then scaled
                    // by l so the gain equals the up factor.
                    Hd[i] = Math.Sin((i - (N - 1) / 2) * Wc * Math.PI) / (Math.PI * (i - (N - 1) / 2));
                }
            }
            for (int i = 0; i < N; i++)
            {
                h[i] = (temphn[i] * Hd[i]) * l;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void filter(double[] h, double[] x, double[] pData,int nCount,int nSize)
        {
            double temp;

            for (int i = 0; i < nCount; i++)
            {
                temp = 0;
                x[nSize] = pData[i];
                for (int j = 0; j <= nSize; j++)
                {
                    temp += h[j] * x[nSize - j];
                }
                pData[i] = temp;
                // Shifts the history one place so the next sample can enter at the end; the cost
                // is nCount × (nSize + 1) operations.
                for (int j = 0; j < nSize; j++)
                {
                    x[j] = x[j + 1];
                }
            }
        }
    }

}
