/*
 * Computes a shock response spectrum from one block of samples. The caller first sets the window,
 * the spectrum parameters, the sample rate and the block size, then calls BeginCalc to allocate
 * the result arrays and configure AddWindow. After that, each CalSrs call removes the block's
 * mean, applies the window, and runs a two-pole recursive filter at each natural frequency. For
 * each frequency it records peak responses while the input block is driven through the filter and
 * during a free-decay tail that follows the block.
 */
using System;

namespace Algorithm
{
    public class SrsAlg
    {
        /// <summary>
        /// Per-frequency results, each of length m_nDataCount. m_pSRS holds the larger of m_pMSR
        /// (peak absolute response during the block) and m_pRSR (peak absolute response in the
        /// decay tail). m_pPSR and m_pNSR hold the positive and negative peaks.
        /// </summary>
        public float[] m_pSRS = null;
        public float[] m_pPSR = null;
        public float[] m_pNSR = null;
        public float[] m_pMSR = null;
        public float[] m_pRSR = null;
        /// <summary>
        /// FFT分块的大小
        /// </summary>
        private int m_nFFTBlockSize;
        private WIN_TYPE m_winType;
        private AddWindow m_AddWindow;
        private float m_startWinWidth;
        private float m_endWinWidth;
        /// <summary>
        /// 准备进行分析的数据
        /// </summary>
        private float[] m_ppfltSrcData;
        /// <summary>
        /// 数据长度
        /// </summary>
        private int m_nDataCount;
        /// <summary>
        /// 阻尼比
        /// </summary>
        private float m_fltdampRatio;
        /// <summary>
        /// 频程
        /// </summary>
        private float m_fltOctave;
        /// <summary>
        /// 低频直线的频率
        /// </summary>
        private float m_fltlowFrequency;
        /// <summary>
        /// 采样的频率
        /// </summary>
        private float m_fltSampleFrequency;
        public SrsAlg()
        {
            m_AddWindow = new AddWindow();
        }
        /// <summary>
        /// 设置窗口信息
        /// </summary>
        public void SetWindowType(int win_type, float startWinWidth, float endWinWidth)
        {
            m_winType = (WIN_TYPE)win_type;
            m_startWinWidth = startWinWidth;
            m_endWinWidth = endWinWidth;
        }
        /// <summary>
        /// 设置冲击谱参数
        /// </summary>
        public void setSRSParam(int count, float m_dampRatio, float m_Octave, float m_lowFrequency)
        {
            m_nDataCount = count;
            m_fltdampRatio = m_dampRatio;
            m_fltOctave = m_Octave;
            m_fltlowFrequency = m_lowFrequency;
        }
        /// <summary>
        /// 设置频率
        /// </summary>
        public void SetFreq(float freq)
        {
            m_fltSampleFrequency = freq;
        }
        /// <summary>
        /// 设置块大小
        /// </summary>
        public void SetBlockSize(int fftBlockSize)
        {
            m_nFFTBlockSize = fftBlockSize;
        }

        /// <summary>
        /// Must run after all setters, because the array sizes, block size and sample rate are read
        /// here and passed on to AddWindow. Each call allocates fresh arrays.
        /// </summary>
        public void BeginCalc()
        {
            m_pSRS = new float[m_nDataCount];
            Array.Clear(m_pSRS, 0, m_nDataCount);
            m_pPSR = new float[m_nDataCount];
            Array.Clear(m_pPSR, 0, m_nDataCount);
            m_pNSR = new float[m_nDataCount];
            Array.Clear(m_pNSR, 0, m_nDataCount);
            m_pRSR = new float[m_nDataCount];
            Array.Clear(m_pRSR, 0, m_nDataCount);
            m_pMSR = new float[m_nDataCount];
            Array.Clear(m_pMSR, 0, m_nDataCount);

            m_ppfltSrcData = new float[m_nFFTBlockSize];
            Array.Clear(m_ppfltSrcData, 0, m_nFFTBlockSize);

            WindowParam windowParam = new WindowParam();
            windowParam.m_nWinType = m_winType;
            windowParam.m_fltStartWinWidth = m_startWinWidth;
            windowParam.m_fltEndWinWidth = m_endWinWidth;
            m_AddWindow.SetAttribute(windowParam, m_nFFTBlockSize, m_fltSampleFrequency);
        }

        /// <summary>
        /// fltTimeData must hold at least m_nFFTBlockSize samples, and BeginCalc must already have
        /// run so that m_ppfltSrcData and the window coefficients exist.
        /// </summary>
        public void CalSrs(float[] fltTimeData)
        {
            float fltAverage = 0.0f;

            /* Compute the mean value */
            for (int i = 0; i < m_nFFTBlockSize; i++)
                fltAverage += fltTimeData[i];
            // Subtracting the block mean keeps a constant offset from driving the oscillators as a
            // step input.
            fltAverage /= m_nFFTBlockSize;

            /* Remove mean value and apply window */
            for (int i = 0; i < m_nFFTBlockSize; i++)
            {
                m_ppfltSrcData[i] = (fltTimeData[i] - fltAverage) * m_AddWindow.m_fltCoief[i];
            }

            SRSAnalysis(m_ppfltSrcData);
        }

        /// <summary>
        /// Walks the frequencies in order and writes one entry per frequency into each result
        /// array.
        /// </summary>
        private void SRSAnalysis(float[] pData)
        {
            float fltSampleFreq, dltSampleTime;
            float omega, damp, omegaD, dampTerm, phase;
            float a1, a2, b0, b1, b2;
            float resp, resp1, resp2;
            float maxAbs, maxNeg, maxPos;
            float lowFreq, natFreq, octave;
            float residualMax;
            int freqCount, freqIndex, sampleIndex, residualCount, residualIndex;

            fltSampleFreq = m_fltSampleFrequency;
            dltSampleTime = 1f / fltSampleFreq;
            damp = m_fltdampRatio;
            lowFreq = m_fltlowFrequency;
            freqCount = m_nDataCount;

            octave = m_fltOctave;
            // Parameters at or near zero fall back to defaults: one frequency per octave, 5%
            // damping, and a 0.1 Hz starting frequency.
            if (octave < 1.0E-6)
                octave = 1f;
            if (damp <= 1.0E-6f)
                damp = 0.05f;
            if (lowFreq <= 1.0E-6f)
                lowFreq = 0.1f;

            for (freqIndex = 0; freqIndex < freqCount; freqIndex++)
            {
                // Frequencies are spaced geometrically. For example, with lowFreq 10 and octave 3,
                // index 3 gives 10·2^(3/3) = 20 Hz.
                natFreq = lowFreq * (float)(Math.Pow(2.0, freqIndex / octave));

                omega = (float)(2 * Math.PI * natFreq);
                // Damping must stay below 1. Otherwise the square-root argument is zero or
                // negative, and phase or omegaD becomes zero or NaN.
                omegaD = omega * (float)Math.Sqrt(1f - damp * damp);
                dampTerm = damp * omega * dltSampleTime;
                phase = omegaD * dltSampleTime;
                // a1 and a2 feed back the two previous outputs. b0 to b2 weight the current input
                // and the two previous inputs.
                a1 = (float)(2 * Math.Exp(-dampTerm) * Math.Cos(phase));
                a2 = (float)(-Math.Exp(-2 * dampTerm));
                b0 = 1 - (float)(Math.Exp(-dampTerm) * Math.Sin(phase) / phase);
                b1 = (float)(2 * Math.Exp(-dampTerm) * (Math.Sin(phase) / phase - Math.Cos(phase)));
                b2 = (float)(Math.Exp(-dampTerm) * (Math.Exp(-dampTerm) - Math.Sin(phase) / phase));

                // If no response reaches +1e-6, maxPos keeps this sentinel value of -1e20 until it
                // is reset to zero below.
                maxAbs = -1E+20f;
                maxNeg = 1E+20f;
                maxPos = maxAbs;
                resp2 = 0;
                resp1 = 0;

                // Starts at index 2 because the filter reads two samples back. The previous
                // outputs start at zero, and with two or fewer samples maxAbs remains -1e20.
                for (sampleIndex = 2; sampleIndex < m_nFFTBlockSize; sampleIndex++)
                {
                    resp = b0 * pData[sampleIndex] + b1 * pData[sampleIndex - 1] + b2 * pData[sampleIndex - 2] + a1 * resp1 + a2 * resp2;

                    if (Math.Abs(resp) > maxAbs)
                        maxAbs = Math.Abs(resp);
                    if (resp >= 1E-06f && resp > maxPos)
                        maxPos = resp;
                    if (resp <= -1E-06f && resp < maxNeg)
                        maxNeg = resp;

                    resp2 = resp1;
                    resp1 = resp;
                }

                // If no sample fell to -1e-6 or below, maxNeg still holds its 1e20 start value and
                // is reported as zero.
                if (maxNeg >= 1E-06f)
                    maxNeg = 0.0f;
                if (maxPos <= -1E-06f)
                    maxPos = 0.0f;
                m_pMSR[freqIndex] = maxAbs;

                // The tail lasts about 1.2 periods. For example, at 1000 Hz sampling and 20 Hz,
                // (int)(1.2·1000/20) gives 60 samples.
                residualCount = (int)(1.2 * fltSampleFreq / natFreq);
                residualMax = 0;
                for (residualIndex = 0; residualIndex < residualCount; residualIndex++)
                {
                    // After the block ends the input is treated as zero, so only the feedback
                    // terms remain. The oscillator rings down from the last two outputs of the
                    // block.
                    resp = a1 * resp1 + a2 * resp2;

                    if (Math.Abs(resp) > residualMax)
                        residualMax = Math.Abs(resp);
                    if (resp >= 1E-06f && resp > maxPos)
                        maxPos = resp;
                    if (resp <= -1E-06f && resp < maxNeg)
                        maxNeg = resp;

                    resp2 = resp1;
                    resp1 = resp;
                }

                m_pRSR[freqIndex] = residualMax;
                // The spectrum value is the larger of the primary peak and the residual peak. The
                // signed peaks, by contrast, were tracked across both phases.
                m_pSRS[freqIndex] = maxAbs > residualMax ? maxAbs : residualMax;
                m_pNSR[freqIndex] = maxNeg;
                m_pPSR[freqIndex] = maxPos;
            }
        }
    }
}
