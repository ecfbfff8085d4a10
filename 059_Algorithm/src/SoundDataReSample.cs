/*
 * Low-pass filters a sample array with a windowed-sinc FIR and, when downsampling, keeps every
 * m_fRate-th filtered sample. SetParams must run before CalResample, because it derives the rate
 * and builds the coefficient array and the shift register that filter reuses. CalResample filters
 * a clone, so the caller's array is not changed. Before any SetParams call both frequencies are 0,
 * so CalResample returns its input as is.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 声音数据重采样
    /// </summary>
    public class SoundDataReSample
    {
        /// <summary>
        /// The filter length is m_K times the integer part of the rate, for example 20*3 = 60 taps
        /// at rate 3.
        /// </summary>
        public const int m_K = 20; // 抗混叠滤波器的滤波器个数/2

        private float m_fSampleFreq;     // 源信号采样频率
        private float m_fReSampleFreq;   // 重采样后数据的采样频率
        /// <summary>
        /// CalRate stores the larger frequency divided by the smaller one here, or 1 for a negative
        /// target, so the value can be fractional, such as 2.75625 for 44100 to 16000.
        /// </summary>
        private float m_fRate;           // 抽取或者插值的倍率，为正整数

        private float[] m_pFilterCoef;   // 滤波器系数 
        private int m_nFilterLen;        // 滤波器系数的长度
        /// <summary>
        /// Shift register owned by this instance, sized in SetParams and cleared at the start of
        /// each filter call.
        /// </summary>
        private float[] m_pFilterTmp;    // 滤波存储空间

        /// <summary>
        /// 设置采样参数
        /// </summary>
        /// <param name="fSampleFreq">
        /// 源信号数据采样频率
        /// </param>
        /// <param name="fReSampleFreq">
        /// 重采样之后的频率
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetParams(float fSampleFreq, float fReSampleFreq)
        {
            double dWn = 0.0f;

            // The coefficients are rebuilt only when a frequency changes, so repeated calls with
            // the same pair keep the existing arrays.
            if (fSampleFreq != m_fSampleFreq || fReSampleFreq != m_fReSampleFreq)
            {
                m_fSampleFreq = fSampleFreq;
                m_fReSampleFreq = fReSampleFreq;
                m_fRate = CalRate(fSampleFreq, fReSampleFreq);
                // The rate is truncated here, so 44100 to 16000 gives (int)2.75625 = 2 and 40
                // taps.
                this.m_nFilterLen = m_K * (int)m_fRate;

                this.m_pFilterCoef = new float[m_nFilterLen];
                this.m_pFilterTmp = new float[m_nFilterLen];

                // The cutoff is 1/rate of Nyquist, so rate 3 passes the lowest third of the band.
                dWn = (1.0) / this.m_fRate;
                this.desFIR(m_pFilterCoef, dWn, m_nFilterLen, m_fRate);
            }
        }

        /// <summary>
        /// 确定滤波器系数函数
        /// </summary>
        /// <param name="fFilterCoef"></param>
        /// <param name="dWn"></param>
        /// <param name="nFilterLen"></param>
        /// <param name="fRate"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void desFIR(float[] fFilterCoef, double dWn, int nFilterLen, float fRate)
        {
            double[] pHd = null;    // 理想滤波器系数
            double[] pWindow = null;// 窗值
            double dWindFactor = 0.0f;

            pHd = new double[nFilterLen];
            pWindow = new double[nFilterLen];
            // Window value 0.5-0.5cos(2πi/N) is 0 at i=0 and reaches 1 at i=N/2.
            dWindFactor = 2 * Math.PI / nFilterLen;

            // 计算理想滤波器的单位冲击响应h(n)
            for (int i = 0; i < nFilterLen; ++i)
            {
                // The centre tap (N-1)/2 uses integer division, giving 29 for N=60; there the sinc
                // term would divide by zero, so its limit dWn is used instead.
                if (i != (nFilterLen - 1) / 2)
                {
                    // Ideal low-pass response sin((i-c)·Wn·π)/(π(i-c)) for offset i-c from the
                    // centre.
                    pHd[i] = Math.Sin((i - (nFilterLen - 1) / 2) * dWn * Math.PI) / (Math.PI * (i - (nFilterLen - 1) / 2));
                }
                else
                {
                    pHd[i] = dWn;
                }

                // DBKF Window
                pWindow[i] = 0.5 - 0.5 * Math.Cos(dWindFactor * i);
            }

            for (int i = 0; i < nFilterLen; i++)
            {
                // Each coefficient is the window times the ideal response, scaled by fRate.
                fFilterCoef[i] = (float)(pWindow[i] * pHd[i] * fRate);
            }
            pHd = null;
            pWindow = null;
        }

        /// <summary>
        /// 对信号进行FIR滤波
        /// </summary>
        private void filter(float[] fFilterCoef, float[] fNeedFilterData, int nOrigDataCount, int nFilterLen)
        {
            int i = 0, j = 0;
            float fResult = 0.0f;
            // 等待滤波数据的长度
            int nDataCount = nOrigDataCount;

            // 移位寄存器初始化
            for (i = 0; i < nFilterLen; ++i)
            {
                // Clearing the register means each call starts with no history, so the first N-1
                // outputs mix in zeros.
                this.m_pFilterTmp[i] = 0.0f;
            }

            // 进行滤波
            i = 0;
            while (true)
            {
                // 判断数据是否处理完
                if (0 == nDataCount)
                {
                    break;
                }

                --nDataCount;

                // 进行移位
                for (j = 0; j < nFilterLen - 1; ++j)
                {
                    // Each sample shifts the whole register left by one, which costs O(N) per
                    // input sample.
                    this.m_pFilterTmp[j] = this.m_pFilterTmp[j + 1];
                }

                // 移位寄存器的最后一位填入待滤波数据
                this.m_pFilterTmp[nFilterLen - 1] = fNeedFilterData[i++];

                // 使用滤波器卷积得到滤波值
                fResult = 0.0f;
                for (j = 0; j <= nFilterLen - 1; ++j)
                {
                    // y[n] = Σ h[j]·x[n-j], with the newest sample held at the last index. The
                    // output can overwrite input i-1 because that sample has already been copied
                    // into the register.
                    fResult += fFilterCoef[j] * this.m_pFilterTmp[nFilterLen - 1 - j];
                }

                // 填入到对应位置
                fNeedFilterData[i - 1] = fResult;
            }
        }

        /// <summary>
        /// 重采样后的数据
        /// </summary>
        /// <param name="fData"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public float[] CalResample(float[] fData)
        {
            int j = 0;
            int k = 0;
            int nDataCount = 0;
            float[] fReData = null;

            if (m_fSampleFreq == m_fReSampleFreq)
            {
                // 如果频率相同直接退回
                return fData;
            }

            // The filter runs on a copy of the caller's array.
            fData = (float[])fData.Clone();
            // The filter runs over the full length with the coefficients from SetParams.
            this.filter(m_pFilterCoef, fData, fData.Length, m_nFilterLen);

            if (m_fSampleFreq > m_fReSampleFreq)
            {
                // 降采样到m_fRate,fRate为大于0的正整数
                nDataCount = (int)(fData.Length / m_fRate);
                // For example, 1000 samples at rate 3 give 333 outputs.
                fReData = new float[nDataCount];

                //采样，抽取
                for (k = 0; k < nDataCount; k++)
                {
                    // The step index is truncated, so rate 2.75625 at k=3 picks sample 8.
                    j = (int)(k * m_fRate);
                    // If rounding puts the index past the end, the last filtered sample is
                    // repeated.
                    if (j < fData.Length)
                    {
                        fReData[k] = fData[j];
                    }
                    else
                    {
                        fReData[k] = fData[fData.Length - 1];
                    }
                }
            }
            return fReData;
        }

        /// <summary>
        /// 计算降采样的倍率
        /// </summary>
        /// <param name="fSampleFreq"></param>
        /// <param name="fReSampleFreq"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private float CalRate(float fSampleFreq, float fReSampleFreq)
        {
            // A negative target frequency leaves the rate at 1.
            if (fReSampleFreq < 0)
            {
                return 1;
            }
            // The larger frequency is divided by the smaller, so the rate is at least 1 in both
            // directions.
            if (fSampleFreq > fReSampleFreq)
            {
                // 降采样到m_nFreq,fRate为大于0的正整数
                return fSampleFreq / fReSampleFreq;
            }
            else
            {
                // 升采样到m_nFreq,fRate为大于0的正整数
                return  fReSampleFreq / fSampleFreq;
            }
        }
    }
}
