/*
 * Turns one block of samples into an amplitude spectrum and supplies the matching frequency axis.
 * SetParam must run first: it stores the block size and sample rate, prepares the window for that
 * size and rebuilds the axis. CalFFT later uses those stored values rather than the length of its
 * input. CalFFT overwrites the caller's array in place through DC removal, windowing, FFT,
 * amplitude extraction and a final spectrum pass. It returns false as soon as one stage fails.
 */
using ObdeVio;
using Algorithm;

namespace MilaRix
{
     class FFTCal
    {

        private FFT m_FFT;
        private AddWindow m_AddWindow;
        private WindowParam m_WindowParam;
        private fcomplex[] aSpec;
        float[] m_XData;
        int m_AnalysisBlockSize;
        float m_SampleFreq;
        /// <summary>
        /// This value is nonzero, which makes CalFFT remove the DC part and pass true to
        /// SetGeZhiCount. Nothing shown changes it.
        /// </summary>
        float m_fltGeZhi = 1.0f;


        public FFTCal()
        {
            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            m_WindowParam = new WindowParam();
            // The window type is fixed to rectangular here, and the same type is passed to
            // Spectrum.CalSpectrum at the end of CalFFT.
            m_WindowParam.m_nWinType = WIN_TYPE.WIN_TYPE_RECTANGLE;
            aSpec = new fcomplex[0];
            m_XData = new float[0];
        }

        public void SetParam(int analysisBlockSize, float fltSampleFreq)
        {
            m_AnalysisBlockSize = analysisBlockSize;
            m_SampleFreq = fltSampleFreq;
            m_AddWindow.SetAttribute(m_WindowParam, analysisBlockSize, fltSampleFreq);
            CheckXData();
        }

        private void CheckXData()
        {
            if (m_XData.Length != m_AnalysisBlockSize)
            {
                m_XData = new float[m_AnalysisBlockSize];
            }

            // Bin spacing is the sample rate divided by the block size. At 1024 Hz with 1024
            // points that is 1 Hz, so the axis reads 0, 1, 2 ... 1023.
            float fltFBin = m_SampleFreq / m_AnalysisBlockSize;

            for (int index = 0; index < m_XData.Length; index++)
            {
                m_XData[index] = index * fltFBin;
            }
        }

        public float[] GetXData()
        {
            return m_XData;
        }

        public bool CalFFT(float[] yData)
        {
            if (yData == null)
            {
                return false;
            }

            // The spectrum buffer only grows, and it is reused across calls of equal or smaller
            // size.
            if (aSpec == null || aSpec.Length < yData.Length)
            {
                aSpec = new fcomplex[yData.Length];
            }

           
            if (m_fltGeZhi != 0)
            {
                if (!CommonFunc.MoveDC(yData, yData.Length))
                {
                    return false;
                }
            }
            if (!m_AddWindow.window(yData, yData.Length))
            {
                return false;
            }
            if (!m_FFT.fft(yData.Length, yData))
            {
                return false;
            }
           


            int count = FFT.GetSeparateCount(m_SampleFreq, m_AnalysisBlockSize, m_fltGeZhi);
            m_FFT.SetGeZhiCount(count, m_fltGeZhi != 0);

            m_FFT.GetSpec(aSpec);
            // GetAmple writes the amplitudes back into yData, which is why callers read the result
            // from their own array.
            m_FFT.GetAmple(yData);
            
            Spectrum.CalSpectrum(0, yData, m_AnalysisBlockSize, 0, m_SampleFreq, (int)m_WindowParam.m_nWinType);
          

            return true;
        }
    }
}
