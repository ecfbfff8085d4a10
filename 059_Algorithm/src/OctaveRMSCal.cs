/*
 * Computes root-mean-square levels for a fixed set of 23 frequency bands from blocks of audio
 * samples. Init must run first: it sizes every buffer to the FFT block and sets up a Hanning
 * window. Each CalOctaveRMS call runs CalFFT to fill m_pPower, folds m_pPower into m_pBuffer by
 * the averaging mode, then sums bins per band. m_pBuffer and the block count persist between
 * calls, so averaging spans calls until Init resets them.
 */
using System;

namespace Algorithm
{
    class OctaveRMSCal
    {
        //声音平均次数
        private int m_nAvgtimes = 0;
        //倍频程个数
        public int m_nOctaveNum;
        //FFT块大小
        public int m_FFTBlockSize;
        //采样的频率
        public float m_SampleFreq;
        public AVERAGE_TYPE m_AverageType;
        private float[] m_pAmp = null;
        private float[] m_pPower = null;
        public float[] m_pBuffer = null;
        private FFT m_fft = null;
        private fcomplex[] aSpec = null;
        //加窗处理类
        private AddWindow m_AddWindow = null;
        public void Init(float sampleFreq,int fftBlockSize,AVERAGE_TYPE averageType)
        {
            m_nAvgtimes = 0;
            m_SampleFreq = sampleFreq;
            m_FFTBlockSize = fftBlockSize;
            m_AverageType = averageType;
            // The band count is fixed here and does not depend on the sample rate or block size.
            m_nOctaveNum = 23;
            //先释放
            m_pAmp = null;
            m_pPower = null;
            m_pBuffer = null;
            m_fft = null;
            //再开辟对应的长度
            m_pBuffer = new float[m_FFTBlockSize];
            m_pAmp = new float[m_FFTBlockSize];
            m_pPower = new float[m_FFTBlockSize];
            m_fft = new FFT();
            aSpec = new fcomplex[m_FFTBlockSize];
            m_AddWindow = new AddWindow();
            WindowParam wp = new WindowParam();
            wp.m_nWinType = WIN_TYPE.WIN_TYPE_HANNING;
            m_AddWindow.SetAttribute(wp, fftBlockSize, sampleFreq);
        }
        public void CalOctaveRMS(float[] pFreqStart, float[] pFreqEnd, float[] srcData, out float[] desData)
        {
            // Holds 24 entries, but only the first 23 are filled, so the last one stays 0.
            desData = new float[m_nOctaveNum + 1];
            //对数据进行FFT
            CalFFT(srcData);
            switch (m_AverageType)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_NONE:
                    {
                        for (int i = 0; i < m_FFTBlockSize; i++)
                        {
                            m_pBuffer[i] = m_pPower[i];
                        }
                        break;
                    }
                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                default:
                    {
                        for (int i = 0; i < m_FFTBlockSize; i++)
                        {
                            // Running mean: with n earlier blocks, new = old + (x - old)/(n+1),
                            // e.g. old 4, x 10, n 2 gives 6, which is the mean of 4, 4 and 10.
                            m_pBuffer[i] += (m_pPower[i] - m_pBuffer[i]) / (1 + m_nAvgtimes);
                        }
                        break;
                    }
            }
            m_nAvgtimes++;
            // Only bins below block/2.56 are summed, e.g. 400 of 1024; deltaF is then
            // sampleFreq/1024 per bin.
            int nLimitIndex = (int)(m_FFTBlockSize / 2.56f);
            float deltaF = m_SampleFreq / m_FFTBlockSize;
            float fCurrentF = 0;
            for (int i = 0; i < m_nOctaveNum; i++)
            {
                desData[i] = 0.0f;
                for (int j = 0; j < nLimitIndex; j++)
                {
                    fCurrentF = j * deltaF;
                    // A bin that also lies in the overlap with the next band counts half here, so
                    // its power is split between the two bands.
                    if (i < m_nOctaveNum - 1 && fCurrentF <= pFreqEnd[i] && fCurrentF >= pFreqStart[i + 1])
                    {
                        desData[i] += m_pBuffer[j] / 2;
                    }
                    else if (i >= 1 && fCurrentF >= pFreqStart[i] && fCurrentF <= pFreqEnd[i - 1])
                    {
                        desData[i] += m_pBuffer[j] / 2;
                    }
                    else if (fCurrentF > pFreqStart[i] && fCurrentF < pFreqEnd[i])
                    {
                        desData[i] += m_pBuffer[j];
                    }
                    if (fCurrentF > pFreqEnd[i])
                    {
                        break;
                    }
                }
                // Scales the bin sum by the bin width before the square root, then floors each
                // band at 4e-10.
                desData[i] *= deltaF;
                desData[i] = (float)Math.Sqrt(desData[i]);
                if (desData[i] < 4e-10)
                {
                    desData[i] = 4e-10f;
                }
            }
        }
        //声音数据进行FFT
        private void CalFFT(float[] _aData)
        {
            // On any early return m_pPower keeps the previous block's spectrum, and the caller
            // still averages it in.
            if (_aData == null)
            {
                return;
            }
            //计算声音数据的频谱
            if (aSpec == null || aSpec.Length < _aData.Length)
            {
                return;
            }
            // The DC removal, windowing and FFT all work in place on the caller's array.
            if (!CommonFunc.MoveDC(_aData, _aData.Length))//归零
            {
                return;
            }
            if (!m_AddWindow.window(_aData, _aData.Length))//对声音数据加窗
            {
                return;
            }
            if (!m_fft.fft(_aData.Length, _aData))//计算声音的FFT
            {
                return;
            }
            int a = FFT.GetSeparateCount(m_SampleFreq, m_FFTBlockSize, 0.1f);
            m_fft.SetGeZhiCount(a, true);
            m_fft.GetSpec(aSpec);
            m_fft.GetAmple(_aData);
            Spectrum.CalSpectrum(4, _aData, m_FFTBlockSize, 0, m_SampleFreq, 1);
            // Copies m_FFTBlockSize values, so srcData must hold at least the block size.
            Array.Copy(_aData, m_pPower, m_FFTBlockSize);
        }

    }
}
